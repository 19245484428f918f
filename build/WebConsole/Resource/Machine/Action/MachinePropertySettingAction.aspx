<%@ Page Language="C#" Inherits="Resource_Machine_MachinePropertySettingAction" %>
