<%@ Page Language="C#" Inherits="BaseInfoAction" %>
