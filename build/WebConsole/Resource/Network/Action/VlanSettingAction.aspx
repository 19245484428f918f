<%@ Page Language="C#" Inherits="Resource_Network_Action_VlanSettingAction" %>
