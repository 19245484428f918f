<%@ Page Language="C#" Inherits="Operating_Action_CategoryTabAction_CategoryIntegratedTopologyAction" %>
