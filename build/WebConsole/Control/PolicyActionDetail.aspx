<%@ Page Language="C#" Inherits="Control_PolicyActionDetail" %>
