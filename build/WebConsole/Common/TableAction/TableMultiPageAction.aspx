<%@ Page Language="C#" Inherits="Common_TableAction_TableMultiPageAction" %>
