<%@ Page Language="C#" Inherits="Resource_MachineAccountSetting_Action" %>
