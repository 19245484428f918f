<%@ Page Language="C#" Inherits="Portal_Action_PortalCreateVMByWizzardAction" %>
