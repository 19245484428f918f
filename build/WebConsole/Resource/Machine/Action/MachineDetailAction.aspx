<%@ Page Language="C#" Inherits="Resource_Machine_Action_MachineDetailAction" %>
