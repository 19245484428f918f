<%@ Page Language="C#" Inherits="Virtual_Action_VMPerformanceTab_ResourceInfoAction" %>
