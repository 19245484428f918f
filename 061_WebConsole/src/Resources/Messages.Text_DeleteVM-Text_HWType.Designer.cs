namespace Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Messages {
        
        public static string Text_DeleteVM {
            get {
                return ResourceManager.GetString("Text_DeleteVM", resourceCulture);
            }
        }

        public static string Text_DeleteVM_Msg {
            get {
                return ResourceManager.GetString("Text_DeleteVM_Msg", resourceCulture);
            }
        }
        
        public static string Text_DependencySetting {
            get {
                return ResourceManager.GetString("Text_DependencySetting", resourceCulture);
            }
        }
        
        public static string Text_DeployFile {
            get {
                return ResourceManager.GetString("Text_DeployFile", resourceCulture);
            }
        }
        
        public static string Text_DeployFolder {
            get {
                return ResourceManager.GetString("Text_DeployFolder", resourceCulture);
            }
        }
        
        public static string Text_DepolyExecute {
            get {
                return ResourceManager.GetString("Text_DepolyExecute", resourceCulture);
            }
        }
        
        public static string Text_DescendingOrder {
            get {
                return ResourceManager.GetString("Text_DescendingOrder", resourceCulture);
            }
        }
        
        public static string Text_Description {
            get {
                return ResourceManager.GetString("Text_Description", resourceCulture);
            }
        }
        
        public static string Text_DesIPAddress {
            get {
                return ResourceManager.GetString("Text_DesIPAddress", resourceCulture);
            }
        }
        
        public static string Text_DesPort {
            get {
                return ResourceManager.GetString("Text_DesPort", resourceCulture);
            }
        }
        
        public static string Text_DestinationAssignment {
            get {
                return ResourceManager.GetString("Text_DestinationAssignment", resourceCulture);
            }
        }
        
        public static string Text_DestinationDatastore {
            get {
                return ResourceManager.GetString("Text_DestinationDatastore", resourceCulture);
            }
        }
        
        public static string Text_DestinationList {
            get {
                return ResourceManager.GetString("Text_DestinationList", resourceCulture);
            }
        }
        
        public static string Text_DestinationVM {
            get {
                return ResourceManager.GetString("Text_DestinationVM", resourceCulture);
            }
        }
        
        public static string Text_DestroySetting {
            get {
                return ResourceManager.GetString("Text_DestroySetting", resourceCulture);
            }
        }
        
        public static string Text_DetailSetting {
            get {
                return ResourceManager.GetString("Text_DetailSetting", resourceCulture);
            }
        }
        
        public static string Text_Device {
            get {
                return ResourceManager.GetString("Text_Device", resourceCulture);
            }
        }
        
        public static string Text_DeviceGroup {
            get {
                return ResourceManager.GetString("Text_DeviceGroup", resourceCulture);
            }
        }
        
        public static string Text_Direction {
            get {
                return ResourceManager.GetString("Text_Direction", resourceCulture);
            }
        }
        
        public static string Text_direction_backward {
            get {
                return ResourceManager.GetString("Text_direction_backward", resourceCulture);
            }
        }
        
        public static string Text_direction_both {
            get {
                return ResourceManager.GetString("Text_direction_both", resourceCulture);
            }
        }
        
        public static string Text_direction_forward {
            get {
                return ResourceManager.GetString("Text_direction_forward", resourceCulture);
            }
        }
        
        public static string Text_direction_none {
            get {
                return ResourceManager.GetString("Text_direction_none", resourceCulture);
            }
        }
        
        public static string Text_Directly_Setting {
            get {
                return ResourceManager.GetString("Text_Directly_Setting", resourceCulture);
            }
        }
        
        public static string Text_DirectoryPermission {
            get {
                return ResourceManager.GetString("Text_DirectoryPermission", resourceCulture);
            }
        }
        
        public static string Text_Disable {
            get {
                return ResourceManager.GetString("Text_Disable", resourceCulture);
            }
        }
        
        public static string Text_DisabledEventHint {
            get {
                return ResourceManager.GetString("Text_DisabledEventHint", resourceCulture);
            }
        }
        
        public static string Text_DisableEvent {
            get {
                return ResourceManager.GetString("Text_DisableEvent", resourceCulture);
            }
        }
        
        public static string Text_DisableEventMonitor {
            get {
                return ResourceManager.GetString("Text_DisableEventMonitor", resourceCulture);
            }
        }
        
        public static string Text_DisableSelectedEvent {
            get {
                return ResourceManager.GetString("Text_DisableSelectedEvent", resourceCulture);
            }
        }
        
        public static string Text_Disk {
            get {
                return ResourceManager.GetString("Text_Disk", resourceCulture);
            }
        }
        
        public static string Text_DiskArray {
            get {
                return ResourceManager.GetString("Text_DiskArray", resourceCulture);
            }
        }
        
        public static string Text_DiskArray_Register {
            get {
                return ResourceManager.GetString("Text_DiskArray_Register", resourceCulture);
            }
        }
        
        public static string Text_DiskArrayNumber {
            get {
                return ResourceManager.GetString("Text_DiskArrayNumber", resourceCulture);
            }
        }
        
        public static string Text_DiskFile {
            get {
                return ResourceManager.GetString("Text_DiskFile", resourceCulture);
            }
        }
        
        public static string Text_DiskInfo {
            get {
                return ResourceManager.GetString("Text_DiskInfo", resourceCulture);
            }
        }
        
        public static string Text_DiskMode_Independent {
            get {
                return ResourceManager.GetString("Text_DiskMode_Independent", resourceCulture);
            }
        }
        
        public static string Text_DiskSize {
            get {
                return ResourceManager.GetString("Text_DiskSize", resourceCulture);
            }
        }
        
        public static string Text_DiskStandardType {
            get {
                return ResourceManager.GetString("Text_DiskStandardType", resourceCulture);
            }
        }
        
        public static string Text_DiskType {
            get {
                return ResourceManager.GetString("Text_DiskType", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Datastore {
            get {
                return ResourceManager.GetString("Text_DiskType_Datastore", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Differencing {
            get {
                return ResourceManager.GetString("Text_DiskType_Differencing", resourceCulture);
            }
        }
        
        public static string Text_DiskType_ExtendedDisk {
            get {
                return ResourceManager.GetString("Text_DiskType_ExtendedDisk", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Lvm {
            get {
                return ResourceManager.GetString("Text_DiskType_Lvm", resourceCulture);
            }
        }
        
        public static string Text_DiskType_None {
            get {
                return ResourceManager.GetString("Text_DiskType_None", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Nonpersistent {
            get {
                return ResourceManager.GetString("Text_DiskType_Nonpersistent", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Nonpersistent_Shortening {
            get {
                return ResourceManager.GetString("Text_DiskType_Nonpersistent_Shortening", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Persistent {
            get {
                return ResourceManager.GetString("Text_DiskType_Persistent", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Persistent_Shortening {
            get {
                return ResourceManager.GetString("Text_DiskType_Persistent_Shortening", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Qcow {
            get {
                return ResourceManager.GetString("Text_DiskType_Qcow", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Qcow2 {
            get {
                return ResourceManager.GetString("Text_DiskType_Qcow2", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Raw {
            get {
                return ResourceManager.GetString("Text_DiskType_Raw", resourceCulture);
            }
        }
        
        public static string Text_DiskType_RawFile {
            get {
                return ResourceManager.GetString("Text_DiskType_RawFile", resourceCulture);
            }
        }
        
        public static string Text_DiskType_RDMP_Hint {
            get {
                return ResourceManager.GetString("Text_DiskType_RDMP_Hint", resourceCulture);
            }
        }
        
        public static string Text_DiskType_RDMPhysics {
            get {
                return ResourceManager.GetString("Text_DiskType_RDMPhysics", resourceCulture);
            }
        }
        
        public static string Text_DiskType_RDMV_Hint {
            get {
                return ResourceManager.GetString("Text_DiskType_RDMV_Hint", resourceCulture);
            }
        }
        
        public static string Text_DiskType_RDMVirtual {
            get {
                return ResourceManager.GetString("Text_DiskType_RDMVirtual", resourceCulture);
            }
        }
        
        public static string Text_DiskType_SystemDisk {
            get {
                return ResourceManager.GetString("Text_DiskType_SystemDisk", resourceCulture);
            }
        }
        
        public static string Text_DiskType_TargetLUN {
            get {
                return ResourceManager.GetString("Text_DiskType_TargetLUN", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Thick {
            get {
                return ResourceManager.GetString("Text_DiskType_Thick", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Thin {
            get {
                return ResourceManager.GetString("Text_DiskType_Thin", resourceCulture);
            }
        }
        
        public static string Text_DiskType_UnKnown {
            get {
                return ResourceManager.GetString("Text_DiskType_UnKnown", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Vhd {
            get {
                return ResourceManager.GetString("Text_DiskType_Vhd", resourceCulture);
            }
        }

        public static string Text_DiskType_Vmdk {
            get {
                return ResourceManager.GetString("Text_DiskType_Vmdk", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Vsan {
            get {
                return ResourceManager.GetString("Text_DiskType_Vsan", resourceCulture);
            }
        }
        
        public static string Text_DiskType_Vvol {
            get {
                return ResourceManager.GetString("Text_DiskType_Vvol", resourceCulture);
            }
        }
        
        public static string Text_DiskUsage {
            get {
                return ResourceManager.GetString("Text_DiskUsage", resourceCulture);
            }
        }
        
        public static string Text_DiskVolume {
            get {
                return ResourceManager.GetString("Text_DiskVolume", resourceCulture);
            }
        }
        
        public static string Text_DiskVolume_Create {
            get {
                return ResourceManager.GetString("Text_DiskVolume_Create", resourceCulture);
            }
        }
        
        public static string Text_DiskVolume_Register {
            get {
                return ResourceManager.GetString("Text_DiskVolume_Register", resourceCulture);
            }
        }
        
        public static string Text_DiskVolumeList {
            get {
                return ResourceManager.GetString("Text_DiskVolumeList", resourceCulture);
            }
        }
        
        public static string Text_DiskVolumeName {
            get {
                return ResourceManager.GetString("Text_DiskVolumeName", resourceCulture);
            }
        }
        
        public static string Text_DiskVolumeNumber {
            get {
                return ResourceManager.GetString("Text_DiskVolumeNumber", resourceCulture);
            }
        }
        
        public static string Text_DiskVolumeNumber2 {
            get {
                return ResourceManager.GetString("Text_DiskVolumeNumber2", resourceCulture);
            }
        }
        
        public static string Text_DistribueSoftwareType {
            get {
                return ResourceManager.GetString("Text_DistribueSoftwareType", resourceCulture);
            }
        }
        
        public static string Text_Distribute {
            get {
                return ResourceManager.GetString("Text_Distribute", resourceCulture);
            }
        }

        public static string Text_DistributeSoftwareDescription {
            get {
                return ResourceManager.GetString("Text_DistributeSoftwareDescription", resourceCulture);
            }
        }

        public static string Text_DistributeSwitch {
            get {
                return ResourceManager.GetString("Text_DistributeSwitch", resourceCulture);
            }
        }
        
        public static string Text_Division {
            get {
                return ResourceManager.GetString("Text_Division", resourceCulture);
            }
        }
        
        public static string Text_DNS_WINS_Setting {
            get {
                return ResourceManager.GetString("Text_DNS_WINS_Setting", resourceCulture);
            }
        }
        
        public static string Text_Domain {
            get {
                return ResourceManager.GetString("Text_Domain", resourceCulture);
            }
        }

        public static string Text_Domain_Account {
            get {
                return ResourceManager.GetString("Text_Domain_Account", resourceCulture);
            }
        }

        public static string Text_Domain_Password {
            get {
                return ResourceManager.GetString("Text_Domain_Password", resourceCulture);
            }
        }
        
        public static string Text_Domain_Suffix {
            get {
                return ResourceManager.GetString("Text_Domain_Suffix", resourceCulture);
            }
        }
        
        public static string Text_Donot_Monitoring {
            get {
                return ResourceManager.GetString("Text_Donot_Monitoring", resourceCulture);
            }
        }
        
        public static string Text_DPM {
            get {
                return ResourceManager.GetString("Text_DPM", resourceCulture);
            }
        }
        
        public static string Text_DPMManagerServer {
            get {
                return ResourceManager.GetString("Text_DPMManagerServer", resourceCulture);
            }
        }
        
        public static string Text_DPMPath {
            get {
                return ResourceManager.GetString("Text_DPMPath", resourceCulture);
            }
        }

        public static string Text_Drop {
            get {
                return ResourceManager.GetString("Text_Drop", resourceCulture);
            }
        }
        
        public static string Text_EditCustomSetting {
            get {
                return ResourceManager.GetString("Text_EditCustomSetting", resourceCulture);
            }
        }

        public static string Text_EditDiskArray {
            get {
                return ResourceManager.GetString("Text_EditDiskArray", resourceCulture);
            }
        }
        
        public static string Text_EditDiskVolume {
            get {
                return ResourceManager.GetString("Text_EditDiskVolume", resourceCulture);
            }
        }
        
        public static string Text_Edition {
            get {
                return ResourceManager.GetString("Text_Edition", resourceCulture);
            }
        }
        
        public static string Text_EditNIC {
            get {
                return ResourceManager.GetString("Text_EditNIC", resourceCulture);
            }
        }
        
        public static string Text_EditRestriction {
            get {
                return ResourceManager.GetString("Text_EditRestriction", resourceCulture);
            }
        }
        
        public static string Text_EditStoragePool {
            get {
                return ResourceManager.GetString("Text_EditStoragePool", resourceCulture);
            }
        }
        
        public static string Text_EditSubResourcePool {
            get {
                return ResourceManager.GetString("Text_EditSubResourcePool", resourceCulture);
            }
        }
        
        public static string Text_EMCard {
            get {
                return ResourceManager.GetString("Text_EMCard", resourceCulture);
            }
        }
        
        public static string Text_EmergencyHost_State1 {
            get {
                return ResourceManager.GetString("Text_EmergencyHost_State1", resourceCulture);
            }
        }
        
        public static string Text_EmergencyHost_State2 {
            get {
                return ResourceManager.GetString("Text_EmergencyHost_State2", resourceCulture);
            }
        }
        
        public static string Text_EmergencyHost_State3 {
            get {
                return ResourceManager.GetString("Text_EmergencyHost_State3", resourceCulture);
            }
        }
        
        public static string Text_Enable {
            get {
                return ResourceManager.GetString("Text_Enable", resourceCulture);
            }
        }
        
        public static string Text_EnabledVMCount {
            get {
                return ResourceManager.GetString("Text_EnabledVMCount", resourceCulture);
            }
        }
        
        public static string Text_EnableEventStatus {
            get {
                return ResourceManager.GetString("Text_EnableEventStatus", resourceCulture);
            }
        }
        
        public static string Text_EnableMonitor {
            get {
                return ResourceManager.GetString("Text_EnableMonitor", resourceCulture);
            }
        }
        
        public static string Text_End_Datetime {
            get {
                return ResourceManager.GetString("Text_End_Datetime", resourceCulture);
            }
        }
        
        public static string Text_EndIPAddress {
            get {
                return ResourceManager.GetString("Text_EndIPAddress", resourceCulture);
            }
        }
        
        public static string Text_EnterTime {
            get {
                return ResourceManager.GetString("Text_EnterTime", resourceCulture);
            }
        }
        
        public static string Text_Eq {
            get {
                return ResourceManager.GetString("Text_Eq", resourceCulture);
            }
        }
        
        public static string Text_EqualGroup {
            get {
                return ResourceManager.GetString("Text_EqualGroup", resourceCulture);
            }
        }
        
        public static string Text_Error {
            get {
                return ResourceManager.GetString("Text_Error", resourceCulture);
            }
        }
        
        public static string Text_Error_NoAuthority {
            get {
                return ResourceManager.GetString("Text_Error_NoAuthority", resourceCulture);
            }
        }
        
        public static string Text_Error_SubSystemNotFound {
            get {
                return ResourceManager.GetString("Text_Error_SubSystemNotFound", resourceCulture);
            }
        }
        
        public static string Text_ErrorCode {
            get {
                return ResourceManager.GetString("Text_ErrorCode", resourceCulture);
            }
        }
        
        public static string Text_ErrorCode_2 {
            get {
                return ResourceManager.GetString("Text_ErrorCode_2", resourceCulture);
            }
        }

        public static string Text_ErrorCode_3 {
            get {
                return ResourceManager.GetString("Text_ErrorCode_3", resourceCulture);
            }
        }
        
        public static string Text_ErrorCode_3_NFS {
            get {
                return ResourceManager.GetString("Text_ErrorCode_3_NFS", resourceCulture);
            }
        }
        
        public static string Text_ErrorCode_4 {
            get {
                return ResourceManager.GetString("Text_ErrorCode_4", resourceCulture);
            }
        }
        
        public static string Text_ErrorMachine {
            get {
                return ResourceManager.GetString("Text_ErrorMachine", resourceCulture);
            }
        }
        
        public static string Text_ErrorMessage_ExceededMaximum {
            get {
                return ResourceManager.GetString("Text_ErrorMessage_ExceededMaximum", resourceCulture);
            }
        }
        
        public static string Text_ErrorMessage_LunSize {
            get {
                return ResourceManager.GetString("Text_ErrorMessage_LunSize", resourceCulture);
            }
        }
        
        public static string Text_ErrorMessage_NoDisplayObject {
            get {
                return ResourceManager.GetString("Text_ErrorMessage_NoDisplayObject", resourceCulture);
            }
        }
        
        public static string Text_ErrorMessage_SamePropertyName {
            get {
                return ResourceManager.GetString("Text_ErrorMessage_SamePropertyName", resourceCulture);
            }
        }
        
        public static string Text_ErrorMessage_StartWithPVM {
            get {
                return ResourceManager.GetString("Text_ErrorMessage_StartWithPVM", resourceCulture);
            }
        }
        
        public static string Text_ErrorMessage_TagName {
            get {
                return ResourceManager.GetString("Text_ErrorMessage_TagName", resourceCulture);
            }
        }
        
        public static string Text_ESMPRO_DefaultValue {
            get {
                return ResourceManager.GetString("Text_ESMPRO_DefaultValue", resourceCulture);
            }
        }
        
        public static string Text_ESMPRO_ExceptionVMAndESXi {
            get {
                return ResourceManager.GetString("Text_ESMPRO_ExceptionVMAndESXi", resourceCulture);
            }
        }
        
        public static string Text_ESMPRO_Interval {
            get {
                return ResourceManager.GetString("Text_ESMPRO_Interval", resourceCulture);
            }
        }
        
        public static string Text_ESMPRO_Label {
            get {
                return ResourceManager.GetString("Text_ESMPRO_Label", resourceCulture);
            }
        }
        
        public static string Text_ESMPRO_RetryCount {
            get {
                return ResourceManager.GetString("Text_ESMPRO_RetryCount", resourceCulture);
            }
        }
        
        public static string Text_ESMPRO_SettingInfor {
            get {
                return ResourceManager.GetString("Text_ESMPRO_SettingInfor", resourceCulture);
            }
        }
        
        public static string Text_ESMPRO_SM {
            get {
                return ResourceManager.GetString("Text_ESMPRO_SM", resourceCulture);
            }
        }
        
        public static string Text_EvacuateVM {
            get {
                return ResourceManager.GetString("Text_EvacuateVM", resourceCulture);
            }
        }
        
        public static string Text_Event {
            get {
                return ResourceManager.GetString("Text_Event", resourceCulture);
            }
        }
        
        public static string Text_Event_Error {
            get {
                return ResourceManager.GetString("Text_Event_Error", resourceCulture);
            }
        }
        
        public static string Text_EventList {
            get {
                return ResourceManager.GetString("Text_EventList", resourceCulture);
            }
        }
        
        public static string Text_EventLog {
            get {
                return ResourceManager.GetString("Text_EventLog", resourceCulture);
            }
        }
        
        public static string Text_EventNumber {
            get {
                return ResourceManager.GetString("Text_EventNumber", resourceCulture);
            }
        }
        
        public static string Text_EventPolicyStatus_Off {
            get {
                return ResourceManager.GetString("Text_EventPolicyStatus_Off", resourceCulture);
            }
        }
        
        public static string Text_EventPolicyStatus_On {
            get {
                return ResourceManager.GetString("Text_EventPolicyStatus_On", resourceCulture);
            }
        }
        
        public static string Text_EventPolicyStatus_Partial {
            get {
                return ResourceManager.GetString("Text_EventPolicyStatus_Partial", resourceCulture);
            }
        }
        
        public static string Text_EventSource {
            get {
                return ResourceManager.GetString("Text_EventSource", resourceCulture);
            }
        }
        
        public static string Text_Exclude {
            get {
                return ResourceManager.GetString("Text_Exclude", resourceCulture);
            }
        }
        
        public static string Text_Execute {
            get {
                return ResourceManager.GetString("Text_Execute", resourceCulture);
            }
        }
        
        public static string Text_ExecuteStatus {
            get {
                return ResourceManager.GetString("Text_ExecuteStatus", resourceCulture);
            }
        }
        
        public static string Text_ExecuteStatus_Abort {
            get {
                return ResourceManager.GetString("Text_ExecuteStatus_Abort", resourceCulture);
            }
        }
        
        public static string Text_ExecuteStatus_Inprocess {
            get {
                return ResourceManager.GetString("Text_ExecuteStatus_Inprocess", resourceCulture);
            }
        }
        
        public static string Text_ExecuteStatus_Wait {
            get {
                return ResourceManager.GetString("Text_ExecuteStatus_Wait", resourceCulture);
            }
        }
        
        public static string Text_Executing_Status {
            get {
                return ResourceManager.GetString("Text_Executing_Status", resourceCulture);
            }
        }
        
        public static string Text_ExpandAll {
            get {
                return ResourceManager.GetString("Text_ExpandAll", resourceCulture);
            }
        }
        
        public static string Text_Extend_Setting {
            get {
                return ResourceManager.GetString("Text_Extend_Setting", resourceCulture);
            }
        }
        
        public static string Text_ExtendDisk {
            get {
                return ResourceManager.GetString("Text_ExtendDisk", resourceCulture);
            }
        }
        
        public static string Text_ExtendDisk_Error {
            get {
                return ResourceManager.GetString("Text_ExtendDisk_Error", resourceCulture);
            }
        }
        
        public static string Text_ExtendDisk_TargetLun {
            get {
                return ResourceManager.GetString("Text_ExtendDisk_TargetLun", resourceCulture);
            }
        }
        
        public static string Text_ExtendsDisk_BusNumber {
            get {
                return ResourceManager.GetString("Text_ExtendsDisk_BusNumber", resourceCulture);
            }
        }
        
        public static string Text_ExtendsDisk_Position {
            get {
                return ResourceManager.GetString("Text_ExtendsDisk_Position", resourceCulture);
            }
        }
        
        public static string Text_ExtendsDisk_Title {
            get {
                return ResourceManager.GetString("Text_ExtendsDisk_Title", resourceCulture);
            }
        }
        
        public static string Text_Failed_GetBasicInfo {
            get {
                return ResourceManager.GetString("Text_Failed_GetBasicInfo", resourceCulture);
            }
        }
        
        public static string Text_Fatal {
            get {
                return ResourceManager.GetString("Text_Fatal", resourceCulture);
            }
        }
        
        public static string Text_FatalOrNonRecoverable {
            get {
                return ResourceManager.GetString("Text_FatalOrNonRecoverable", resourceCulture);
            }
        }
        
        public static string Text_Faulted {
            get {
                return ResourceManager.GetString("Text_Faulted", resourceCulture);
            }
        }
        
        public static string Text_FCSwitch {
            get {
                return ResourceManager.GetString("Text_FCSwitch", resourceCulture);
            }
        }
        
        public static string Text_File {
            get {
                return ResourceManager.GetString("Text_File", resourceCulture);
            }
        }
        
        public static string Text_FileDeployHint {
            get {
                return ResourceManager.GetString("Text_FileDeployHint", resourceCulture);
            }
        }
        
        public static string Text_FileDetailSetting {
            get {
                return ResourceManager.GetString("Text_FileDetailSetting", resourceCulture);
            }
        }
        
        public static string Text_FileName {
            get {
                return ResourceManager.GetString("Text_FileName", resourceCulture);
            }
        }
        
        public static string Text_FileOrFolder {
            get {
                return ResourceManager.GetString("Text_FileOrFolder", resourceCulture);
            }
        }
        
        public static string Text_FilePermission {
            get {
                return ResourceManager.GetString("Text_FilePermission", resourceCulture);
            }
        }
        
        public static string Text_FileSize_4MB {
            get {
                return ResourceManager.GetString("Text_FileSize_4MB", resourceCulture);
            }
        }
        
        public static string Text_FileSize_512KB {
            get {
                return ResourceManager.GetString("Text_FileSize_512KB", resourceCulture);
            }
        }
        
        public static string Text_FinishDateTime {
            get {
                return ResourceManager.GetString("Text_FinishDateTime", resourceCulture);
            }
        }
        
        public static string Text_Firewall {
            get {
                return ResourceManager.GetString("Text_Firewall", resourceCulture);
            }
        }
        
        public static string Text_firewall_profile {
            get {
                return ResourceManager.GetString("Text_firewall_profile", resourceCulture);
            }
        }
        
        public static string Text_FirewallList {
            get {
                return ResourceManager.GetString("Text_FirewallList", resourceCulture);
            }
        }
        
        public static string Text_FireWallType {
            get {
                return ResourceManager.GetString("Text_FireWallType", resourceCulture);
            }
        }
        
        public static string Text_Fixed {
            get {
                return ResourceManager.GetString("Text_Fixed", resourceCulture);
            }
        }
        
        public static string Text_FixedReplica {
            get {
                return ResourceManager.GetString("Text_FixedReplica", resourceCulture);
            }
        }
        
        public static string Text_ForAll {
            get {
                return ResourceManager.GetString("Text_ForAll", resourceCulture);
            }
        }
        
        public static string Text_ForControl {
            get {
                return ResourceManager.GetString("Text_ForControl", resourceCulture);
            }
        }
        
        public static string Text_Format_F0 {
            get {
                return ResourceManager.GetString("Text_Format_F0", resourceCulture);
            }
        }
        
        public static string Text_ForResource {
            get {
                return ResourceManager.GetString("Text_ForResource", resourceCulture);
            }
        }
        
        public static string Text_ForSystem {
            get {
                return ResourceManager.GetString("Text_ForSystem", resourceCulture);
            }
        }
        
        public static string Text_Free {
            get {
                return ResourceManager.GetString("Text_Free", resourceCulture);
            }
        }
        
        public static string Text_From {
            get {
                return ResourceManager.GetString("Text_From", resourceCulture);
            }
        }
        
        public static string Text_FullControl {
            get {
                return ResourceManager.GetString("Text_FullControl", resourceCulture);
            }
        }
        
        public static string Text_General {
            get {
                return ResourceManager.GetString("Text_General", resourceCulture);
            }
        }
        
        public static string Text_Generation {
            get {
                return ResourceManager.GetString("Text_Generation", resourceCulture);
            }
        }
        
        public static string Text_GetInfoError {
            get {
                return ResourceManager.GetString("Text_GetInfoError", resourceCulture);
            }
        }
        
        public static string Text_GetSummary_Failed {
            get {
                return ResourceManager.GetString("Text_GetSummary_Failed", resourceCulture);
            }
        }
        
        public static string Text_Group {
            get {
                return ResourceManager.GetString("Text_Group", resourceCulture);
            }
        }
        
        public static string Text_GroupList {
            get {
                return ResourceManager.GetString("Text_GroupList", resourceCulture);
            }
        }
        
        public static string Text_GroupModel {
            get {
                return ResourceManager.GetString("Text_GroupModel", resourceCulture);
            }
        }
        
        public static string Text_GroupName {
            get {
                return ResourceManager.GetString("Text_GroupName", resourceCulture);
            }
        }
        
        public static string Text_GroupSettingList {
            get {
                return ResourceManager.GetString("Text_GroupSettingList", resourceCulture);
            }
        }
        
        public static string Text_GroupType_Category {
            get {
                return ResourceManager.GetString("Text_GroupType_Category", resourceCulture);
            }
        }
        
        public static string Text_GroupType_General {
            get {
                return ResourceManager.GetString("Text_GroupType_General", resourceCulture);
            }
        }
        
        public static string Text_GroupType_Tenant {
            get {
                return ResourceManager.GetString("Text_GroupType_Tenant", resourceCulture);
            }
        }
        
        public static string Text_Handling {
            get {
                return ResourceManager.GetString("Text_Handling", resourceCulture);
            }
        }
        
        public static string Text_Hardware {
            get {
                return ResourceManager.GetString("Text_Hardware", resourceCulture);
            }
        }
        
        public static string Text_HardwareStatus {
            get {
                return ResourceManager.GetString("Text_HardwareStatus", resourceCulture);
            }
        }
        
        public static string Text_HardwareStatus_Ready {
            get {
                return ResourceManager.GetString("Text_HardwareStatus_Ready", resourceCulture);
            }
        }
        
        public static string Text_Has {
            get {
                return ResourceManager.GetString("Text_Has", resourceCulture);
            }
        }
        
        public static string Text_Has_Tooltip {
            get {
                return ResourceManager.GetString("Text_Has_Tooltip", resourceCulture);
            }
        }
        
        public static string Text_HBA {
            get {
                return ResourceManager.GetString("Text_HBA", resourceCulture);
            }
        }
        
        public static string Text_HBADescription {
            get {
                return ResourceManager.GetString("Text_HBADescription", resourceCulture);
            }
        }
        
        public static string Text_HBANumber {
            get {
                return ResourceManager.GetString("Text_HBANumber", resourceCulture);
            }
        }
        
        public static string Text_HighLoad {
            get {
                return ResourceManager.GetString("Text_HighLoad", resourceCulture);
            }
        }
        
        public static string Text_Hint {
            get {
                return ResourceManager.GetString("Text_Hint", resourceCulture);
            }
        }
        
        public static string Text_HistoryFinishTime {
            get {
                return ResourceManager.GetString("Text_HistoryFinishTime", resourceCulture);
            }
        }
        
        public static string Text_HistoryStartTime {
            get {
                return ResourceManager.GetString("Text_HistoryStartTime", resourceCulture);
            }
        }
        
        public static string Text_Hold {
            get {
                return ResourceManager.GetString("Text_Hold", resourceCulture);
            }
        }
        
        public static string Text_Host {
            get {
                return ResourceManager.GetString("Text_Host", resourceCulture);
            }
        }
        
        public static string Text_Host_Multil {
            get {
                return ResourceManager.GetString("Text_Host_Multil", resourceCulture);
            }
        }
        
        public static string Text_Host_NICNumber {
            get {
                return ResourceManager.GetString("Text_Host_NICNumber", resourceCulture);
            }
        }
        
        public static string Text_HostName {
            get {
                return ResourceManager.GetString("Text_HostName", resourceCulture);
            }
        }
        
        public static string Text_HostNumber {
            get {
                return ResourceManager.GetString("Text_HostNumber", resourceCulture);
            }
        }
        
        public static string Text_HostProfile {
            get {
                return ResourceManager.GetString("Text_HostProfile", resourceCulture);
            }
        }
        
        public static string Text_HostProfile_Expand {
            get {
                return ResourceManager.GetString("Text_HostProfile_Expand", resourceCulture);
            }
        }
        
        public static string Text_HostProfile_Reference {
            get {
                return ResourceManager.GetString("Text_HostProfile_Reference", resourceCulture);
            }
        }
        
        public static string Text_Hour {
            get {
                return ResourceManager.GetString("Text_Hour", resourceCulture);
            }
        }
        
        public static string Text_HWStatus_Degraded {
            get {
                return ResourceManager.GetString("Text_HWStatus_Degraded", resourceCulture);
            }
        }

        public static string Text_HWStatus_Faulted {
            get {
                return ResourceManager.GetString("Text_HWStatus_Faulted", resourceCulture);
            }
        }

        public static string Text_HWStatus_Unknown {
            get {
                return ResourceManager.GetString("Text_HWStatus_Unknown", resourceCulture);
            }
        }

        public static string Text_HWType_DiffClone {
            get {
                return ResourceManager.GetString("Text_HWType_DiffClone", resourceCulture);
            }
        }
    }
}
