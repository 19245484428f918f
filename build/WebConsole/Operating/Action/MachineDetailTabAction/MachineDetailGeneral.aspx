<%@ Page Language="C#" Inherits="Operating_Action_MachineDetailTabAction_MachineDetailGeneral" %>
