<%@ Page Language="C#" Inherits="Operation_Action_CategoryDetailAction" %>
