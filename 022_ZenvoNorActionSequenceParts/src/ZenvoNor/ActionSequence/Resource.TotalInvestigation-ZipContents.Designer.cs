namespace ZenvoNor.ActionSequence {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    internal partial class Resource {
        
        internal static string TotalInvestigation_ParamDescription_HWPartsStatusCheckOnly {
            get {
                return ResourceManager.GetString("TotalInvestigation_ParamDescription_HWPartsStatusCheckOnly", resourceCulture);
            }
        }
        
        internal static string TotalInvestigation_ParamDescription_InvestigateParameter {
            get {
                return ResourceManager.GetString("TotalInvestigation_ParamDescription_InvestigateParameter", resourceCulture);
            }
        }
        
        internal static string TotalInvestigation_ParamDescription_Machine {
            get {
                return ResourceManager.GetString("TotalInvestigation_ParamDescription_Machine", resourceCulture);
            }
        }
        
        internal static string TotalInvestigation_ParamDescription_PerfectHWPartsStatusCheck {
            get {
                return ResourceManager.GetString("TotalInvestigation_ParamDescription_PerfectHWPartsStatusCheck", resourceCulture);
            }
        }
        
        internal static string TotalInvestigation_ParamDescription_Result {
            get {
                return ResourceManager.GetString("TotalInvestigation_ParamDescription_Result", resourceCulture);
            }
        }
        
        internal static string TotalInvestigation_PartsDescription {
            get {
                return ResourceManager.GetString("TotalInvestigation_PartsDescription", resourceCulture);
            }
        }
        
        internal static string TotalInvestigation_RecoverCheckNotRecover {
            get {
                return ResourceManager.GetString("TotalInvestigation_RecoverCheckNotRecover", resourceCulture);
            }
        }
        
        internal static string TotalInvestigation_RecoverCheckRecover {
            get {
                return ResourceManager.GetString("TotalInvestigation_RecoverCheckRecover", resourceCulture);
            }
        }
        
        internal static string TotalInvestigation_ResultDetail {
            get {
                return ResourceManager.GetString("TotalInvestigation_ResultDetail", resourceCulture);
            }
        }
        
        internal static string TryPowerOff_ACPI_Shutdown_Timeout {
            get {
                return ResourceManager.GetString("TryPowerOff_ACPI_Shutdown_Timeout", resourceCulture);
            }
        }
        
        internal static string TryPowerOff_PartsDescription {
            get {
                return ResourceManager.GetString("TryPowerOff_PartsDescription", resourceCulture);
            }
        }
        
        internal static string TryPowerOff_Shutdown_Timeout {
            get {
                return ResourceManager.GetString("TryPowerOff_Shutdown_Timeout", resourceCulture);
            }
        }
        
        internal static string TryPowerOff_Warning {
            get {
                return ResourceManager.GetString("TryPowerOff_Warning", resourceCulture);
            }
        }
        
        internal static string TryShutdownAndPowerOff_PartsDescription {
            get {
                return ResourceManager.GetString("TryShutdownAndPowerOff_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UnbindDiskVolume_NotSupport {
            get {
                return ResourceManager.GetString("UnbindDiskVolume_NotSupport", resourceCulture);
            }
        }
        
        internal static string UnbindDiskVolume_ParamDescription_StorageProfile {
            get {
                return ResourceManager.GetString("UnbindDiskVolume_ParamDescription_StorageProfile", resourceCulture);
            }
        }
        
        internal static string UnbindDiskVolume_PartsDescription {
            get {
                return ResourceManager.GetString("UnbindDiskVolume_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UnmountDatastore_Fail {
            get {
                return ResourceManager.GetString("UnmountDatastore_Fail", resourceCulture);
            }
        }
        
        internal static string UnmountDatastore_Param_DATASTORE {
            get {
                return ResourceManager.GetString("UnmountDatastore_Param_DATASTORE", resourceCulture);
            }
        }
        
        internal static string UnmountDatastore_Param_VMSERVERMACHINE {
            get {
                return ResourceManager.GetString("UnmountDatastore_Param_VMSERVERMACHINE", resourceCulture);
            }
        }
        
        internal static string UnmountDatastore_PartsDescription {
            get {
                return ResourceManager.GetString("UnmountDatastore_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UnmountDatastore_TemplateExist {
            get {
                return ResourceManager.GetString("UnmountDatastore_TemplateExist", resourceCulture);
            }
        }
        
        internal static string UnmountDatastore_VMExist {
            get {
                return ResourceManager.GetString("UnmountDatastore_VMExist", resourceCulture);
            }
        }
        
        internal static string Unregister_port_from_vlan {
            get {
                return ResourceManager.GetString("Unregister_port_from_vlan", resourceCulture);
            }
        }
        
        internal static string UnregisterMachine_PartsDescription {
            get {
                return ResourceManager.GetString("UnregisterMachine_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UnregisterMachineByType_ParamDescription_IsFollowSetting {
            get {
                return ResourceManager.GetString("UnregisterMachineByType_ParamDescription_IsFollowSetting", resourceCulture);
            }
        }
        
        internal static string UnregisterMachineByType_ParamDescription_Machine {
            get {
                return ResourceManager.GetString("UnregisterMachineByType_ParamDescription_Machine", resourceCulture);
            }
        }
        
        internal static string UnregisterMachineByType_ParamDescription_MachineSubType {
            get {
                return ResourceManager.GetString("UnregisterMachineByType_ParamDescription_MachineSubType", resourceCulture);
            }
        }
        
        internal static string UnregisterMachineByType_ParamDescription_MachineType {
            get {
                return ResourceManager.GetString("UnregisterMachineByType_ParamDescription_MachineType", resourceCulture);
            }
        }
        
        internal static string UnregisterMachineByType_PartsDescription {
            get {
                return ResourceManager.GetString("UnregisterMachineByType_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UnregisterMachineLoadBalancer_NotMachineType {
            get {
                return ResourceManager.GetString("UnregisterMachineLoadBalancer_NotMachineType", resourceCulture);
            }
        }
        
        internal static string UnregisterMachineLoadBalancer_NotServerDefinition {
            get {
                return ResourceManager.GetString("UnregisterMachineLoadBalancer_NotServerDefinition", resourceCulture);
            }
        }
        
        internal static string UnregisterMachineLoadBalancer_PartsDescription {
            get {
                return ResourceManager.GetString("UnregisterMachineLoadBalancer_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UnregisterPortToVLAN_ParamDescription_DevicePort {
            get {
                return ResourceManager.GetString("UnregisterPortToVLAN_ParamDescription_DevicePort", resourceCulture);
            }
        }
        
        internal static string UnregisterPortToVLAN_ParamDescription_DeviceVLAN {
            get {
                return ResourceManager.GetString("UnregisterPortToVLAN_ParamDescription_DeviceVLAN", resourceCulture);
            }
        }
        
        internal static string UnregisterPortToVLAN_ParamDescription_NetworkDevice {
            get {
                return ResourceManager.GetString("UnregisterPortToVLAN_ParamDescription_NetworkDevice", resourceCulture);
            }
        }
        
        internal static string UnregisterPortToVLAN_PartsDescription {
            get {
                return ResourceManager.GetString("UnregisterPortToVLAN_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UnregisterServerFromLB_NotNetworkDevice {
            get {
                return ResourceManager.GetString("UnregisterServerFromLB_NotNetworkDevice", resourceCulture);
            }
        }
        
        internal static string UnregisterServerFromLB_NotServerDefinition {
            get {
                return ResourceManager.GetString("UnregisterServerFromLB_NotServerDefinition", resourceCulture);
            }
        }
        
        internal static string UnregisterServerFromLB_PartsDescription {
            get {
                return ResourceManager.GetString("UnregisterServerFromLB_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UnsharedDiskVolumeOtherMachine {
            get {
                return ResourceManager.GetString("UnsharedDiskVolumeOtherMachine", resourceCulture);
            }
        }
        
        internal static string UnzipContents_Param_Input {
            get {
                return ResourceManager.GetString("UnzipContents_Param_Input", resourceCulture);
            }
        }
        
        internal static string UnzipContents_Param_Output {
            get {
                return ResourceManager.GetString("UnzipContents_Param_Output", resourceCulture);
            }
        }
        
        internal static string UnzipContents_PartsDescription {
            get {
                return ResourceManager.GetString("UnzipContents_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UpdateMachine_PartsDescription {
            get {
                return ResourceManager.GetString("UpdateMachine_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UpdateMachineAccount_check {
            get {
                return ResourceManager.GetString("UpdateMachineAccount_check", resourceCulture);
            }
        }
        
        internal static string UpdateMachineAccount_DeleteProtocol {
            get {
                return ResourceManager.GetString("UpdateMachineAccount_DeleteProtocol", resourceCulture);
            }
        }
        
        internal static string UpdateMachineAccount_NotExist {
            get {
                return ResourceManager.GetString("UpdateMachineAccount_NotExist", resourceCulture);
            }
        }
        
        internal static string UpdateMachineAccount_TakeOverOldAccount {
            get {
                return ResourceManager.GetString("UpdateMachineAccount_TakeOverOldAccount", resourceCulture);
            }
        }
        
        internal static string UpdateMachineAccount_update {
            get {
                return ResourceManager.GetString("UpdateMachineAccount_update", resourceCulture);
            }
        }
        
        internal static string UpdateOsAuthAccount_ParamDescription_Machine {
            get {
                return ResourceManager.GetString("UpdateOsAuthAccount_ParamDescription_Machine", resourceCulture);
            }
        }
        
        internal static string UpdateOsAuthAccount_PartsDescription {
            get {
                return ResourceManager.GetString("UpdateOsAuthAccount_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UpdateOsServiceSetting_NotFound_OsService {
            get {
                return ResourceManager.GetString("UpdateOsServiceSetting_NotFound_OsService", resourceCulture);
            }
        }
        
        internal static string UpdateOsServiceSetting_ParamDescription_Machine {
            get {
                return ResourceManager.GetString("UpdateOsServiceSetting_ParamDescription_Machine", resourceCulture);
            }
        }
        
        internal static string UpdateOsServiceSetting_PartsDescription {
            get {
                return ResourceManager.GetString("UpdateOsServiceSetting_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UpdateServerManager_NotFoundManagerIp {
            get {
                return ResourceManager.GetString("UpdateServerManager_NotFoundManagerIp", resourceCulture);
            }
        }
        
        internal static string UpdateServerManager_PartsDescription {
            get {
                return ResourceManager.GetString("UpdateServerManager_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UpdateTemplateDefaultImage_PartsDescription {
            get {
                return ResourceManager.GetString("UpdateTemplateDefaultImage_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UpdateTransferFile_Param_Contents {
            get {
                return ResourceManager.GetString("UpdateTransferFile_Param_Contents", resourceCulture);
            }
        }
        
        internal static string UpdateTransferFile_Param_Ticket {
            get {
                return ResourceManager.GetString("UpdateTransferFile_Param_Ticket", resourceCulture);
            }
        }
        
        internal static string UpdateTransferFile_PartsDescription {
            get {
                return ResourceManager.GetString("UpdateTransferFile_PartsDescription", resourceCulture);
            }
        }
        
        internal static string UploadFile_Param_Contents {
            get {
                return ResourceManager.GetString("UploadFile_Param_Contents", resourceCulture);
            }
        }
        
        internal static string UploadFile_Param_ServerDefinition {
            get {
                return ResourceManager.GetString("UploadFile_Param_ServerDefinition", resourceCulture);
            }
        }
        
        internal static string UploadFile_Param_Ticket {
            get {
                return ResourceManager.GetString("UploadFile_Param_Ticket", resourceCulture);
            }
        }
        
        internal static string UploadFile_Param_Type {
            get {
                return ResourceManager.GetString("UploadFile_Param_Type", resourceCulture);
            }
        }
        
        internal static string UploadFile_Param_UploadedContents {
            get {
                return ResourceManager.GetString("UploadFile_Param_UploadedContents", resourceCulture);
            }
        }
        
        internal static string UploadFile_PartsDescription {
            get {
                return ResourceManager.GetString("UploadFile_PartsDescription", resourceCulture);
            }
        }
        
        internal static string VirtualMachine_CannotSetExecute {
            get {
                return ResourceManager.GetString("VirtualMachine_CannotSetExecute", resourceCulture);
            }
        }
        
        internal static string VirtualNetworkControlBase_CannotGetDatacenterInfo {
            get {
                return ResourceManager.GetString("VirtualNetworkControlBase_CannotGetDatacenterInfo", resourceCulture);
            }
        }
        
        internal static string VirtualNetworkControlBase_CreateVlan {
            get {
                return ResourceManager.GetString("VirtualNetworkControlBase_CreateVlan", resourceCulture);
            }
        }
        
        internal static string VirtualNetworkControlBase_DeleteVlan {
            get {
                return ResourceManager.GetString("VirtualNetworkControlBase_DeleteVlan", resourceCulture);
            }
        }
        
        internal static string VirtualNetworkControlBase_ErrorCreateVlan {
            get {
                return ResourceManager.GetString("VirtualNetworkControlBase_ErrorCreateVlan", resourceCulture);
            }
        }
        
        internal static string VirtualNetworkControlBase_ErrorRedundancySetting {
            get {
                return ResourceManager.GetString("VirtualNetworkControlBase_ErrorRedundancySetting", resourceCulture);
            }
        }
        
        internal static string VirtualNetworkControlBase_ErrorSettingSwitch {
            get {
                return ResourceManager.GetString("VirtualNetworkControlBase_ErrorSettingSwitch", resourceCulture);
            }
        }
        
        internal static string VirtualNetworkControlBase_ErrorSwitchSetting {
            get {
                return ResourceManager.GetString("VirtualNetworkControlBase_ErrorSwitchSetting", resourceCulture);
            }
        }
        
        internal static string VirtualNetworkControlBase_ModifyVlan {
            get {
                return ResourceManager.GetString("VirtualNetworkControlBase_ModifyVlan", resourceCulture);
            }
        }
        
        internal static string VirtualNetworkControlBase_NotSupport {
            get {
                return ResourceManager.GetString("VirtualNetworkControlBase_NotSupport", resourceCulture);
            }
        }
        
        internal static string VirtualNetworkControlBase_NotSupportMessage {
            get {
                return ResourceManager.GetString("VirtualNetworkControlBase_NotSupportMessage", resourceCulture);
            }
        }
        
        internal static string VirtualNetworkControlBase_Part_ServerGroup {
            get {
                return ResourceManager.GetString("VirtualNetworkControlBase_Part_ServerGroup", resourceCulture);
            }
        }
        
        internal static string VirtualNetworkControlBase_Part_VMServer {
            get {
                return ResourceManager.GetString("VirtualNetworkControlBase_Part_VMServer", resourceCulture);
            }
        }
        
        internal static string VMOperationUtl_CheckDpmRegistableName_Error {
            get {
                return ResourceManager.GetString("VMOperationUtl_CheckDpmRegistableName_Error", resourceCulture);
            }
        }
        
        internal static string VMOperationUtl_GetOperatingSystemStatus_Fail {
            get {
                return ResourceManager.GetString("VMOperationUtl_GetOperatingSystemStatus_Fail", resourceCulture);
            }
        }
        
        internal static string VMOperationUtl_GetOperatingSystemStatus_NotSupport {
            get {
                return ResourceManager.GetString("VMOperationUtl_GetOperatingSystemStatus_NotSupport", resourceCulture);
            }
        }
        
        internal static string VMOperationUtl_GetPowerStatus_Fail {
            get {
                return ResourceManager.GetString("VMOperationUtl_GetPowerStatus_Fail", resourceCulture);
            }
        }
        
        internal static string VMOperationUtl_GetPowerStatus_NotSupport {
            get {
                return ResourceManager.GetString("VMOperationUtl_GetPowerStatus_NotSupport", resourceCulture);
            }
        }
        
        internal static string WaitForJobComplete_NotSupport {
            get {
                return ResourceManager.GetString("WaitForJobComplete_NotSupport", resourceCulture);
            }
        }
        
        internal static string WaitForJobComplete_Param_Reference {
            get {
                return ResourceManager.GetString("WaitForJobComplete_Param_Reference", resourceCulture);
            }
        }
        
        internal static string WaitForJobComplete_PartsDescription {
            get {
                return ResourceManager.GetString("WaitForJobComplete_PartsDescription", resourceCulture);
            }
        }
        
        internal static string WaitForSysprep_PartsDescription {
            get {
                return ResourceManager.GetString("WaitForSysprep_PartsDescription", resourceCulture);
            }
        }
        
        internal static string ZipContents_Param_Input {
            get {
                return ResourceManager.GetString("ZipContents_Param_Input", resourceCulture);
            }
        }
        
        internal static string ZipContents_Param_Output {
            get {
                return ResourceManager.GetString("ZipContents_Param_Output", resourceCulture);
            }
        }
        
        internal static string ZipContents_PartsDescription {
            get {
                return ResourceManager.GetString("ZipContents_PartsDescription", resourceCulture);
            }
        }
    }
}
