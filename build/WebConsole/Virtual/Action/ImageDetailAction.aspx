<%@ Page Language="C#" Inherits="Virtual_Action_ImageDetailAction" %>
