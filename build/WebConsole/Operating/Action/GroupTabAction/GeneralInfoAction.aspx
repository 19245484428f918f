<%@ Page Language="C#" Inherits="Operating_Action_GroupTabAction_GeneralInfoAction" %>
