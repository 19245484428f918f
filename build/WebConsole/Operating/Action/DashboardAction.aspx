<%@ Page Language="C#" Inherits="Operating_Action_DashboardAction" %>
