<%@ Page Language="C#" Inherits="Physical_Action_AddSmartGroupAction" %>
