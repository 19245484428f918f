<%@ Page Language="C#" Inherits="Control_User_Action_UserListAction" %>
