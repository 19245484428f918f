<%@ Page Language="C#" Inherits="Control_Action_PolicyAddAction" %>
