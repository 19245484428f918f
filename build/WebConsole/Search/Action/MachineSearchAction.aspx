<%@ Page Language="C#" Inherits="Search_Action_MachineSearchAction" %>
