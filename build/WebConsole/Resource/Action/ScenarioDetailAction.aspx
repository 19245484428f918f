<%@ Page Language="C#" Inherits="Resource_Action_ScenarioDetailAction" %>
