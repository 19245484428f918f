<%@ Page Language="C#" Inherits="Resource_Software_Action_SoftwareListAction" %>
