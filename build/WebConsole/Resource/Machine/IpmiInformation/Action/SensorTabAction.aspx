<%@ Page Language="C#" Inherits="Resource_Machine_IpmiInformation_Action_SensorTabAction" %>
