<%@ Page Language="C#" Inherits="Resource_Software_ScriptDetailAction" %>
