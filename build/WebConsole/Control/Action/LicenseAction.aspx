<%@ Page Language="C#" Inherits="Control_Action_LicenseAction" %>
