<%@ Page Language="C#" Inherits="Common_MainPage_Action_LatestJobListAction" %>
