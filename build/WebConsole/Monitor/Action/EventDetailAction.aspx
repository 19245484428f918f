<%@ Page Language="C#" Inherits="Monitor_Action_EventDetailAction" %>
