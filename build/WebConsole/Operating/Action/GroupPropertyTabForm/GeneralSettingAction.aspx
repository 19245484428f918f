<%@ Page Language="C#" Inherits="Operating_Action_GroupPropertyTabForm_GeneralSettingAction" %>
