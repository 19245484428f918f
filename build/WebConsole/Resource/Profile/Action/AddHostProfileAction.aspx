<%@ Page Language="C#" Inherits="Resource_Profile_Action_AddHostProfileAction" %>
