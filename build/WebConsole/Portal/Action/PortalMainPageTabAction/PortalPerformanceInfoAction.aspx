<%@ Page Language="C#" Inherits="Portal_Action_PortalMainPageTabAction_PortalPerformanceInfoAction" %>
