namespace Resources {
    using System;
    
    
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    public partial class Messages {

        public static string Tag_OperatingSystemStatus_Unknow {
            get {
                return ResourceManager.GetString("Tag_OperatingSystemStatus_Unknow", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 Off 的本地化字符串。
        /// </summary>
        public static string Tag_PowerStatus_Off {
            get {
                return ResourceManager.GetString("Tag_PowerStatus_Off", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 On 的本地化字符串。
        /// </summary>
        public static string Tag_PowerStatus_On {
            get {
                return ResourceManager.GetString("Tag_PowerStatus_On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Suspend 的本地化字符串。
        /// </summary>
        public static string Tag_PowerStatus_Suspend {
            get {
                return ResourceManager.GetString("Tag_PowerStatus_Suspend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Unknown 的本地化字符串。
        /// </summary>
        public static string Tag_PowerStatus_Unknown {
            get {
                return ResourceManager.GetString("Tag_PowerStatus_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Off 的本地化字符串。
        /// </summary>
        public static string Tag_RunningStatus_Off {
            get {
                return ResourceManager.GetString("Tag_RunningStatus_Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 On 的本地化字符串。
        /// </summary>
        public static string Tag_RunningStatus_On {
            get {
                return ResourceManager.GetString("Tag_RunningStatus_On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 unknown 的本地化字符串。
        /// </summary>
        public static string Tag_RunningStatus_Unknow {
            get {
                return ResourceManager.GetString("Tag_RunningStatus_Unknow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Same parameter name is defined in pram &apos;{0}&apos;and &apos;{1}&apos;.Please modify recommand param name &apos;{2}&apos; to &apos;{3}&apos;. 的本地化字符串。
        /// </summary>
        public static string Text__ErrorMessage_SameParameterName {
            get {
                return ResourceManager.GetString("Text__ErrorMessage_SameParameterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Abort Cause 的本地化字符串。
        /// </summary>
        public static string Text_AbortCause {
            get {
                return ResourceManager.GetString("Text_AbortCause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Above 的本地化字符串。
        /// </summary>
        public static string Text_Above {
            get {
                return ResourceManager.GetString("Text_Above", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Accept 的本地化字符串。
        /// </summary>
        public static string Text_Accept {
            get {
                return ResourceManager.GetString("Text_Accept", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Account 的本地化字符串。
        /// </summary>
        public static string Text_Account {
            get {
                return ResourceManager.GetString("Text_Account", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 &apos;{0}&apos; has no value. Please input value. 的本地化字符串。
        /// </summary>
        public static string Text_ActionParameter_ErrorMsg {
            get {
                return ResourceManager.GetString("Text_ActionParameter_ErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Abnormal Termination 的本地化字符串。
        /// </summary>
        public static string Text_ActionStatus_AbnormalTermination {
            get {
                return ResourceManager.GetString("Text_ActionStatus_AbnormalTermination", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Not Started 的本地化字符串。
        /// </summary>
        public static string Text_ActionStatus_BeforeStart {
            get {
                return ResourceManager.GetString("Text_ActionStatus_BeforeStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Cancel 的本地化字符串。
        /// </summary>
        public static string Text_ActionStatus_Cancel {
            get {
                return ResourceManager.GetString("Text_ActionStatus_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Failure 的本地化字符串。
        /// </summary>
        public static string Text_ActionStatus_Failure {
            get {
                return ResourceManager.GetString("Text_ActionStatus_Failure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Execution 的本地化字符串。
        /// </summary>
        public static string Text_ActionStatus_Inprocess {
            get {
                return ResourceManager.GetString("Text_ActionStatus_Inprocess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Success 的本地化字符串。
        /// </summary>
        public static string Text_ActionStatus_Success {
            get {
                return ResourceManager.GetString("Text_ActionStatus_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Unknown 的本地化字符串。
        /// </summary>
        public static string Text_ActionStatus_Unknown {
            get {
                return ResourceManager.GetString("Text_ActionStatus_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Warning 的本地化字符串。
        /// </summary>
        public static string Text_ActionStatus_Warning {
            get {
                return ResourceManager.GetString("Text_ActionStatus_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Actually Consumed 的本地化字符串。
        /// </summary>
        public static string Text_Actually_Consumed {
            get {
                return ResourceManager.GetString("Text_Actually_Consumed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add vNIC 的本地化字符串。
        /// </summary>
        public static string Text_Add_vNIC {
            get {
                return ResourceManager.GetString("Text_Add_vNIC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add Account 的本地化字符串。
        /// </summary>
        public static string Text_AddAccount {
            get {
                return ResourceManager.GetString("Text_AddAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add note provides customized information 的本地化字符串。
        /// </summary>
        public static string Text_AddCustomSetting {
            get {
                return ResourceManager.GetString("Text_AddCustomSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add Datastore 的本地化字符串。
        /// </summary>
        public static string Text_AddDatastore {
            get {
                return ResourceManager.GetString("Text_AddDatastore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add dependency 的本地化字符串。
        /// </summary>
        public static string Text_AddDependency {
            get {
                return ResourceManager.GetString("Text_AddDependency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add Global Disk Array 的本地化字符串。
        /// </summary>
        public static string Text_AddDiskArray {
            get {
                return ResourceManager.GetString("Text_AddDiskArray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add Server 的本地化字符串。
        /// </summary>
        public static string Text_AddHost {
            get {
                return ResourceManager.GetString("Text_AddHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add LUN 的本地化字符串。
        /// </summary>
        public static string Text_AddLUN {
            get {
                return ResourceManager.GetString("Text_AddLUN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add Network Resource 的本地化字符串。
        /// </summary>
        public static string Text_AddNetwork {
            get {
                return ResourceManager.GetString("Text_AddNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add Physical NIC 的本地化字符串。
        /// </summary>
        public static string Text_AddNIC {
            get {
                return ResourceManager.GetString("Text_AddNIC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add Port Group 的本地化字符串。
        /// </summary>
        public static string Text_AddPortGroup {
            get {
                return ResourceManager.GetString("Text_AddPortGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Location 的本地化字符串。
        /// </summary>
        public static string Text_Address {
            get {
                return ResourceManager.GetString("Text_Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 No name 的本地化字符串。
        /// </summary>
        public static string Text_AddressPoolNoName {
            get {
                return ResourceManager.GetString("Text_AddressPoolNoName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add Restriction 的本地化字符串。
        /// </summary>
        public static string Text_AddRestriction {
            get {
                return ResourceManager.GetString("Text_AddRestriction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add Child Resource Pool 的本地化字符串。
        /// </summary>
        public static string Text_AddSubResourcePool {
            get {
                return ResourceManager.GetString("Text_AddSubResourcePool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add User 的本地化字符串。
        /// </summary>
        public static string Text_AddUser {
            get {
                return ResourceManager.GetString("Text_AddUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add VLAN 的本地化字符串。
        /// </summary>
        public static string Text_AddVLAN {
            get {
                return ResourceManager.GetString("Text_AddVLAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add VM Group 的本地化字符串。
        /// </summary>
        public static string Text_AddVMGroup {
            get {
                return ResourceManager.GetString("Text_AddVMGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Add VM Schedule Group 的本地化字符串。
        /// </summary>
        public static string Text_AddVMSGroup {
            get {
                return ResourceManager.GetString("Text_AddVMSGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Ping 的本地化字符串。
        /// </summary>
        public static string Text_AliveMonitor_Ping {
            get {
                return ResourceManager.GetString("Text_AliveMonitor_Ping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Port 的本地化字符串。
        /// </summary>
        public static string Text_AliveMonitor_Port {
            get {
                return ResourceManager.GetString("Text_AliveMonitor_Port", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 All 的本地化字符串。
        /// </summary>
        public static string Text_All {
            get {
                return ResourceManager.GetString("Text_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 All Event 的本地化字符串。
        /// </summary>
        public static string Text_AllEvent {
            get {
                return ResourceManager.GetString("Text_AllEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Allocated 的本地化字符串。
        /// </summary>
        public static string Text_AllocatedSize {
            get {
                return ResourceManager.GetString("Text_AllocatedSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 -全部- 的本地化字符串。
        /// </summary>
        public static string Text_AllPhysicalSwitchItem {
            get {
                return ResourceManager.GetString("Text_AllPhysicalSwitchItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 All Resource 的本地化字符串。
        /// </summary>
        public static string Text_AllResource {
            get {
                return ResourceManager.GetString("Text_AllResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 All 的本地化字符串。
        /// </summary>
        public static string Text_AllType {
            get {
                return ResourceManager.GetString("Text_AllType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Always use default image as the deployed image 的本地化字符串。
        /// </summary>
        public static string Text_AlwaysUseDefaultImage {
            get {
                return ResourceManager.GetString("Text_AlwaysUseDefaultImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Apply Group 的本地化字符串。
        /// </summary>
        public static string Text_Apply_Group {
            get {
                return ResourceManager.GetString("Text_Apply_Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Apply Status 的本地化字符串。
        /// </summary>
        public static string Text_ApplyStatus {
            get {
                return ResourceManager.GetString("Text_ApplyStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Ascending Order 的本地化字符串。
        /// </summary>
        public static string Text_AscendingOrder {
            get {
                return ResourceManager.GetString("Text_AscendingOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Assign 的本地化字符串。
        /// </summary>
        public static string Text_Assign {
            get {
                return ResourceManager.GetString("Text_Assign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Role 的本地化字符串。
        /// </summary>
        public static string Text_AssignedRole {
            get {
                return ResourceManager.GetString("Text_AssignedRole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Assign Group 的本地化字符串。
        /// </summary>
        public static string Text_AssignServerGroup {
            get {
                return ResourceManager.GetString("Text_AssignServerGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Auto 的本地化字符串。
        /// </summary>
        public static string Text_AutoSelect {
            get {
                return ResourceManager.GetString("Text_AutoSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Auto-update 的本地化字符串。
        /// </summary>
        public static string Text_AutoUpdate {
            get {
                return ResourceManager.GetString("Text_AutoUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Set off ,and auto-update setting status. 的本地化字符串。
        /// </summary>
        public static string Text_AutoUpdateOff_Alt {
            get {
                return ResourceManager.GetString("Text_AutoUpdateOff_Alt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Set on ,and auto-update setting status. 的本地化字符串。
        /// </summary>
        public static string Text_AutoUpdateOn_Alt {
            get {
                return ResourceManager.GetString("Text_AutoUpdateOn_Alt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Backup 的本地化字符串。
        /// </summary>
        public static string Text_Backup {
            get {
                return ResourceManager.GetString("Text_Backup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Backup Information 的本地化字符串。
        /// </summary>
        public static string Text_BackupInformation {
            get {
                return ResourceManager.GetString("Text_BackupInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Backup / restore file may be replaced when  the Deployment Service or vShpereCenter is restarted 的本地化字符串。
        /// </summary>
        public static string Text_BackupRestoreMessage {
            get {
                return ResourceManager.GetString("Text_BackupRestoreMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Basic Information 的本地化字符串。
        /// </summary>
        public static string Text_BaseInfo {
            get {
                return ResourceManager.GetString("Text_BaseInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Belonged Group List 的本地化字符串。
        /// </summary>
        public static string Text_BelongedGroupList {
            get {
                return ResourceManager.GetString("Text_BelongedGroupList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Below 的本地化字符串。
        /// </summary>
        public static string Text_Below {
            get {
                return ResourceManager.GetString("Text_Below", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 AND (All Triggers on) 的本地化字符串。
        /// </summary>
        public static string Text_BindCondition_COMPOUND {
            get {
                return ResourceManager.GetString("Text_BindCondition_COMPOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 No Trigger 的本地化字符串。
        /// </summary>
        public static string Text_BindCondition_WITHOUT {
            get {
                return ResourceManager.GetString("Text_BindCondition_WITHOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Binding 的本地化字符串。
        /// </summary>
        public static string Text_BindStatus_Binding {
            get {
                return ResourceManager.GetString("Text_BindStatus_Binding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Executing Deployment procedure 的本地化字符串。
        /// </summary>
        public static string Text_BindStatus_BindingProcess {
            get {
                return ResourceManager.GetString("Text_BindStatus_BindingProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Executing The Removal of Resource 的本地化字符串。
        /// </summary>
        public static string Text_BindStatus_CancelingProcess {
            get {
                return ResourceManager.GetString("Text_BindStatus_CancelingProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Lacking  Authority 的本地化字符串。
        /// </summary>
        public static string Text_BindStatus_Error {
            get {
                return ResourceManager.GetString("Text_BindStatus_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Removing 的本地化字符串。
        /// </summary>
        public static string Text_BindStatus_UnBinding {
            get {
                return ResourceManager.GetString("Text_BindStatus_UnBinding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Failure Unknown 的本地化字符串。
        /// </summary>
        public static string Text_BindStatus_Unknown {
            get {
                return ResourceManager.GetString("Text_BindStatus_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Boot From 的本地化字符串。
        /// </summary>
        public static string Text_BootDevice {
            get {
                return ResourceManager.GetString("Text_BootDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Boot Device 的本地化字符串。
        /// </summary>
        public static string Text_BootDevice_Title {
            get {
                return ResourceManager.GetString("Text_BootDevice_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Boot Time 的本地化字符串。
        /// </summary>
        public static string Text_BootTime {
            get {
                return ResourceManager.GetString("Text_BootTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 {0} days {1} h {2} m 的本地化字符串。
        /// </summary>
        public static string Text_BootTimeFormat_Day {
            get {
                return ResourceManager.GetString("Text_BootTimeFormat_Day", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 {0} h {1} m 的本地化字符串。
        /// </summary>
        public static string Text_BootTimeFormat_Hours {
            get {
                return ResourceManager.GetString("Text_BootTimeFormat_Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 {0} m 的本地化字符串。
        /// </summary>
        public static string Text_BootTimeFormat_Minutes {
            get {
                return ResourceManager.GetString("Text_BootTimeFormat_Minutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 {0} s 的本地化字符串。
        /// </summary>
        public static string Text_BootTimeFormat_Seconds {
            get {
                return ResourceManager.GetString("Text_BootTimeFormat_Seconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Bridge Name 的本地化字符串。
        /// </summary>
        public static string Text_BridgeName {
            get {
                return ResourceManager.GetString("Text_BridgeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Cannot edit because there are associated resource and scenario 的本地化字符串。
        /// </summary>
        public static string Text_Button_CannotEdit {
            get {
                return ResourceManager.GetString("Text_Button_CannotEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Cancel 的本地化字符串。
        /// </summary>
        public static string Text_Cancel {
            get {
                return ResourceManager.GetString("Text_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Part of server&apos;s setting has changed. The value has been corrected.Please redo. 的本地化字符串。
        /// </summary>
        public static string Text_CannotChange_Detail {
            get {
                return ResourceManager.GetString("Text_CannotChange_Detail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Capacity 的本地化字符串。
        /// </summary>
        public static string Text_Capacity {
            get {
                return ResourceManager.GetString("Text_Capacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Category 的本地化字符串。
        /// </summary>
        public static string Text_Category {
            get {
                return ResourceManager.GetString("Text_Category", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Group List 的本地化字符串。
        /// </summary>
        public static string Text_CategoryGroupList {
            get {
                return ResourceManager.GetString("Text_CategoryGroupList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Certification 的本地化字符串。
        /// </summary>
        public static string Text_CertificationType {
            get {
                return ResourceManager.GetString("Text_CertificationType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Change Folder 的本地化字符串。
        /// </summary>
        public static string Text_Change_DeployFolder {
            get {
                return ResourceManager.GetString("Text_Change_DeployFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Move to other folder 的本地化字符串。
        /// </summary>
        public static string Text_Change_Folder {
            get {
                return ResourceManager.GetString("Text_Change_Folder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Change Icon 的本地化字符串。
        /// </summary>
        public static string Text_Change_Image {
            get {
                return ResourceManager.GetString("Text_Change_Image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Change the status of selecting events 的本地化字符串。
        /// </summary>
        public static string Text_ChangeSelectedEventStatus {
            get {
                return ResourceManager.GetString("Text_ChangeSelectedEventStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Frame 的本地化字符串。
        /// </summary>
        public static string Text_Chassis {
            get {
                return ResourceManager.GetString("Text_Chassis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Depend on server and its configuration,there may be time before connecting. 的本地化字符串。
        /// </summary>
        public static string Text_CheckMonitorTarget_Setting_Hint {
            get {
                return ResourceManager.GetString("Text_CheckMonitorTarget_Setting_Hint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Update procedure is in progress. It may take several minitus. 的本地化字符串。
        /// </summary>
        public static string Text_ChildrenSucceed {
            get {
                return ResourceManager.GetString("Text_ChildrenSucceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Choose Type 的本地化字符串。
        /// </summary>
        public static string Text_chooseType {
            get {
                return ResourceManager.GetString("Text_chooseType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Classication 的本地化字符串。
        /// </summary>
        public static string Text_Classification {
            get {
                return ResourceManager.GetString("Text_Classification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Collapse all 的本地化字符串。
        /// </summary>
        public static string Text_CollapseAll {
            get {
                return ResourceManager.GetString("Text_CollapseAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Collection  Interval  frequency (seconds) 的本地化字符串。
        /// </summary>
        public static string Text_CollectInterval {
            get {
                return ResourceManager.GetString("Text_CollectInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Collected at 的本地化字符串。
        /// </summary>
        public static string Text_CollectSoftTime {
            get {
                return ResourceManager.GetString("Text_CollectSoftTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Command 的本地化字符串。
        /// </summary>
        public static string Text_Command {
            get {
                return ResourceManager.GetString("Text_Command", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 cmd option 的本地化字符串。
        /// </summary>
        public static string Text_Command_Option {
            get {
                return ResourceManager.GetString("Text_Command_Option", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Cmd Option Setting 的本地化字符串。
        /// </summary>
        public static string Text_Command_Option_Setting {
            get {
                return ResourceManager.GetString("Text_Command_Option_Setting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Compare with specified value. 的本地化字符串。
        /// </summary>
        public static string Text_Condition_Absolute {
            get {
                return ResourceManager.GetString("Text_Condition_Absolute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Completed 的本地化字符串。
        /// </summary>
        public static string Text_Condition_Completed {
            get {
                return ResourceManager.GetString("Text_Condition_Completed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Failure 的本地化字符串。
        /// </summary>
        public static string Text_Condition_Failed {
            get {
                return ResourceManager.GetString("Text_Condition_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Execute all the processing at the same time. 的本地化字符串。
        /// </summary>
        public static string Text_Condition_Parallel {
            get {
                return ResourceManager.GetString("Text_Condition_Parallel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Success 的本地化字符串。
        /// </summary>
        public static string Text_Condition_Success {
            get {
                return ResourceManager.GetString("Text_Condition_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Condition Value 的本地化字符串。
        /// </summary>
        public static string Text_ConditionValue {
            get {
                return ResourceManager.GetString("Text_ConditionValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Config File Path 的本地化字符串。
        /// </summary>
        public static string Text_Config_File_Path {
            get {
                return ResourceManager.GetString("Text_Config_File_Path", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Setting 的本地化字符串。
        /// </summary>
        public static string Text_ConfigStatus_Setted {
            get {
                return ResourceManager.GetString("Text_ConfigStatus_Setted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Connect 的本地化字符串。
        /// </summary>
        public static string Text_Connect {
            get {
                return ResourceManager.GetString("Text_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Connect NIC 的本地化字符串。
        /// </summary>
        public static string Text_Connect_NIC {
            get {
                return ResourceManager.GetString("Text_Connect_NIC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Connected VM 的本地化字符串。
        /// </summary>
        public static string Text_ConnectedMachine {
            get {
                return ResourceManager.GetString("Text_ConnectedMachine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Connection Status 的本地化字符串。
        /// </summary>
        public static string Text_ConnectionStatus {
            get {
                return ResourceManager.GetString("Text_ConnectionStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Connected 的本地化字符串。
        /// </summary>
        public static string Text_ConnectionStatus_Connected {
            get {
                return ResourceManager.GetString("Text_ConnectionStatus_Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Disconnected 的本地化字符串。
        /// </summary>
        public static string Text_ConnectionStatus_Disconnected {
            get {
                return ResourceManager.GetString("Text_ConnectionStatus_Disconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Verification Error 的本地化字符串。
        /// </summary>
        public static string Text_ConnectionStatus_Invalid {
            get {
                return ResourceManager.GetString("Text_ConnectionStatus_Invalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Maintenance 的本地化字符串。
        /// </summary>
        public static string Text_ConnectionStatus_MaintenanceMode {
            get {
                return ResourceManager.GetString("Text_ConnectionStatus_MaintenanceMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Not Authenticated 的本地化字符串。
        /// </summary>
        public static string Text_ConnectionStatus_NotAuthenticate {
            get {
                return ResourceManager.GetString("Text_ConnectionStatus_NotAuthenticate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Not Responding 的本地化字符串。
        /// </summary>
        public static string Text_ConnectionStatus_NotResponding {
            get {
                return ResourceManager.GetString("Text_ConnectionStatus_NotResponding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Unknown 的本地化字符串。
        /// </summary>
        public static string Text_ConnectionStatus_Unknown {
            get {
                return ResourceManager.GetString("Text_ConnectionStatus_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Connection Status 的本地化字符串。
        /// </summary>
        public static string Text_ConnStatus {
            get {
                return ResourceManager.GetString("Text_ConnStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Consecutive Period(minutes) 的本地化字符串。
        /// </summary>
        public static string Text_ConsectivePeriod {
            get {
                return ResourceManager.GetString("Text_ConsectivePeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Console Launcher 的本地化字符串。
        /// </summary>
        public static string Text_ConsoleLauncherTitle {
            get {
                return ResourceManager.GetString("Text_ConsoleLauncherTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Remote connection is not available or it&apos;s turned off. The console colud not be opened. 的本地化字符串。
        /// </summary>
        public static string Text_ConsoleNOSupport {
            get {
                return ResourceManager.GetString("Text_ConsoleNOSupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Input Parameter Value 的本地化字符串。
        /// </summary>
        public static string Text_ConstructParameterSetting {
            get {
                return ResourceManager.GetString("Text_ConstructParameterSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Consumed 的本地化字符串。
        /// </summary>
        public static string Text_Consumed {
            get {
                return ResourceManager.GetString("Text_Consumed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Used Space 的本地化字符串。
        /// </summary>
        public static string Text_ConsumedSize {
            get {
                return ResourceManager.GetString("Text_ConsumedSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Content 的本地化字符串。
        /// </summary>
        public static string Text_Content {
            get {
                return ResourceManager.GetString("Text_Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 IP Address 的本地化字符串。
        /// </summary>
        public static string Text_ControllerIPAddress {
            get {
                return ResourceManager.GetString("Text_ControllerIPAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Coordinated OSS 的本地化字符串。
        /// </summary>
        public static string Text_CoordinatedProductName {
            get {
                return ResourceManager.GetString("Text_CoordinatedProductName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Coordinated Registration Date 的本地化字符串。
        /// </summary>
        public static string Text_CoordinatedRegistrationDate {
            get {
                return ResourceManager.GetString("Text_CoordinatedRegistrationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Cost 的本地化字符串。
        /// </summary>
        public static string Text_Cost {
            get {
                return ResourceManager.GetString("Text_Cost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Cost Information 的本地化字符串。
        /// </summary>
        public static string Text_CostInformation {
            get {
                return ResourceManager.GetString("Text_CostInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Quantity 的本地化字符串。
        /// </summary>
        public static string Text_CostValue {
            get {
                return ResourceManager.GetString("Text_CostValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 CPU 的本地化字符串。
        /// </summary>
        public static string Text_CPU {
            get {
                return ResourceManager.GetString("Text_CPU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 CPU (% of total cpu) 的本地化字符串。
        /// </summary>
        public static string Text_CPUConsumption {
            get {
                return ResourceManager.GetString("Text_CPUConsumption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Number of CPUs 的本地化字符串。
        /// </summary>
        public static string Text_CPUCount {
            get {
                return ResourceManager.GetString("Text_CPUCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 CPU Information 的本地化字符串。
        /// </summary>
        public static string Text_CPUInfo {
            get {
                return ResourceManager.GetString("Text_CPUInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 CPU Limit 的本地化字符串。
        /// </summary>
        public static string Text_CPULimit {
            get {
                return ResourceManager.GetString("Text_CPULimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 CPU Reservation 的本地化字符串。
        /// </summary>
        public static string Text_CPUReservation {
            get {
                return ResourceManager.GetString("Text_CPUReservation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 CPU Share 的本地化字符串。
        /// </summary>
        public static string Text_CPUShare {
            get {
                return ResourceManager.GetString("Text_CPUShare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 High（设置CPU分配占比的权重为 2000 权重/VM） 的本地化字符串。
        /// </summary>
        public static string Text_CPUShare_High {
            get {
                return ResourceManager.GetString("Text_CPUShare_High", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 2000 weights/VM 的本地化字符串。
        /// </summary>
        public static string Text_CPUShare_High_Value {
            get {
                return ResourceManager.GetString("Text_CPUShare_High_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Highest (设置CPU分配占比的权重为 4000 权重/VM) 的本地化字符串。
        /// </summary>
        public static string Text_CPUShare_Highest {
            get {
                return ResourceManager.GetString("Text_CPUShare_Highest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 4000 weights/VM 的本地化字符串。
        /// </summary>
        public static string Text_CPUShare_Highest_Value {
            get {
                return ResourceManager.GetString("Text_CPUShare_Highest_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Low（设置CPU分配占比的权重为 500 权重/VM） 的本地化字符串。
        /// </summary>
        public static string Text_CPUShare_Low {
            get {
                return ResourceManager.GetString("Text_CPUShare_Low", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 500 weights/VM 的本地化字符串。
        /// </summary>
        public static string Text_CPUShare_Low_Value {
            get {
                return ResourceManager.GetString("Text_CPUShare_Low_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Lowest (设置CPU分配占比的权重为 250 权重/VM) 的本地化字符串。
        /// </summary>
        public static string Text_CPUShare_Lowest {
            get {
                return ResourceManager.GetString("Text_CPUShare_Lowest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 250 weights/VM 的本地化字符串。
        /// </summary>
        public static string Text_CPUShare_Lowest_Value {
            get {
                return ResourceManager.GetString("Text_CPUShare_Lowest_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Custom (自定义) 的本地化字符串。
        /// </summary>
        public static string Text_CPUShare_Manual {
            get {
                return ResourceManager.GetString("Text_CPUShare_Manual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Normal（设置CPU分配占比的权重为 1000 权重/VM） 的本地化字符串。
        /// </summary>
        public static string Text_CPUShare_Normal {
            get {
                return ResourceManager.GetString("Text_CPUShare_Normal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 1000 weights/VM 的本地化字符串。
        /// </summary>
        public static string Text_CPUShare_Normal_Value {
            get {
                return ResourceManager.GetString("Text_CPUShare_Normal_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 CPU Type 的本地化字符串。
        /// </summary>
        public static string Text_CPUType {
            get {
                return ResourceManager.GetString("Text_CPUType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 CPU Usage 的本地化字符串。
        /// </summary>
        public static string Text_CPUUsage {
            get {
                return ResourceManager.GetString("Text_CPUUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Create 的本地化字符串。
        /// </summary>
        public static string Text_Create {
            get {
                return ResourceManager.GetString("Text_Create", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Creation Date 的本地化字符串。
        /// </summary>
        public static string Text_CreateDate {
            get {
                return ResourceManager.GetString("Text_CreateDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Use Exist disks 的本地化字符串。
        /// </summary>
        public static string Text_CreateDiskByExist {
            get {
                return ResourceManager.GetString("Text_CreateDiskByExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Create new disk 的本地化字符串。
        /// </summary>
        public static string Text_CreateNewDisk {
            get {
                return ResourceManager.GetString("Text_CreateNewDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Create Template 的本地化字符串。
        /// </summary>
        public static string Text_CreateTemplate {
            get {
                return ResourceManager.GetString("Text_CreateTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Critical 的本地化字符串。
        /// </summary>
        public static string Text_Critica {
            get {
                return ResourceManager.GetString("Text_Critica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Current 的本地化字符串。
        /// </summary>
        public static string Text_Current {
            get {
                return ResourceManager.GetString("Text_Current", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Custom 的本地化字符串。
        /// </summary>
        public static string Text_Custom {
            get {
                return ResourceManager.GetString("Text_Custom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Custom Disk Array 的本地化字符串。
        /// </summary>
        public static string Text_CustomDiskArray {
            get {
                return ResourceManager.GetString("Text_CustomDiskArray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Custom Item 的本地化字符串。
        /// </summary>
        public static string Text_CustomObject {
            get {
                return ResourceManager.GetString("Text_CustomObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Resource Item 的本地化字符串。
        /// </summary>
        public static string Text_CustomObjectNode {
            get {
                return ResourceManager.GetString("Text_CustomObjectNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Customize 的本地化字符串。
        /// </summary>
        public static string Text_CustomOther {
            get {
                return ResourceManager.GetString("Text_CustomOther", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 物理交换机 的本地化字符串。
        /// </summary>
        public static string Text_CustomPhySwitch {
            get {
                return ResourceManager.GetString("Text_CustomPhySwitch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Custom Property 的本地化字符串。
        /// </summary>
        public static string Text_CustomProperty {
            get {
                return ResourceManager.GetString("Text_CustomProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Item List 的本地化字符串。
        /// </summary>
        public static string Text_CustomSettingList {
            get {
                return ResourceManager.GetString("Text_CustomSettingList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Datacenter 的本地化字符串。
        /// </summary>
        public static string Text_Datacenter {
            get {
                return ResourceManager.GetString("Text_Datacenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Available Space 的本地化字符串。
        /// </summary>
        public static string Text_Datastore_AvailableSpace {
            get {
                return ResourceManager.GetString("Text_Datastore_AvailableSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Running Status 的本地化字符串。
        /// </summary>
        public static string Text_Datastore_RunningStatus {
            get {
                return ResourceManager.GetString("Text_Datastore_RunningStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 VM Templates 的本地化字符串。
        /// </summary>
        public static string Text_Datastore_TemplateNumber {
            get {
                return ResourceManager.GetString("Text_Datastore_TemplateNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Total Capacity 的本地化字符串。
        /// </summary>
        public static string Text_Datastore_TotalCapacity {
            get {
                return ResourceManager.GetString("Text_Datastore_TotalCapacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Used Space 的本地化字符串。
        /// </summary>
        public static string Text_Datastore_UsedSpace {
            get {
                return ResourceManager.GetString("Text_Datastore_UsedSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 VMs 的本地化字符串。
        /// </summary>
        public static string Text_Datastore_VMNumber {
            get {
                return ResourceManager.GetString("Text_Datastore_VMNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 DataStore Consumption 的本地化字符串。
        /// </summary>
        public static string Text_DataStoreConsumption {
            get {
                return ResourceManager.GetString("Text_DataStoreConsumption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Description 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreDiscription {
            get {
                return ResourceManager.GetString("Text_DatastoreDiscription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Edit Data Store 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreEdit {
            get {
                return ResourceManager.GetString("Text_DatastoreEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 File 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreFileType_File {
            get {
                return ResourceManager.GetString("Text_DatastoreFileType_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Floppy Image 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreFileType_FloppyImage {
            get {
                return ResourceManager.GetString("Text_DatastoreFileType_FloppyImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Folder 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreFileType_Folder {
            get {
                return ResourceManager.GetString("Text_DatastoreFileType_Folder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 ISO Image 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreFileType_IsoImage {
            get {
                return ResourceManager.GetString("Text_DatastoreFileType_IsoImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 VM Template Config 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreFileType_TemplateConfig {
            get {
                return ResourceManager.GetString("Text_DatastoreFileType_TemplateConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Unknown 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreFileType_Unknown {
            get {
                return ResourceManager.GetString("Text_DatastoreFileType_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Virtual Disk 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreFileType_VirtualDisk {
            get {
                return ResourceManager.GetString("Text_DatastoreFileType_VirtualDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 VM Config 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreFileType_VmConfig {
            get {
                return ResourceManager.GetString("Text_DatastoreFileType_VmConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 VM Disk 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreFileType_VmDisk {
            get {
                return ResourceManager.GetString("Text_DatastoreFileType_VmDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 VM Log 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreFileType_VmLog {
            get {
                return ResourceManager.GetString("Text_DatastoreFileType_VmLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 VM NVRAM 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreFileType_VmNvram {
            get {
                return ResourceManager.GetString("Text_DatastoreFileType_VmNvram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 VM Snapshot 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreFileType_VmSnapshot {
            get {
                return ResourceManager.GetString("Text_DatastoreFileType_VmSnapshot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Data Store List 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreList {
            get {
                return ResourceManager.GetString("Text_DatastoreList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Deployment Priority 的本地化字符串。
        /// </summary>
        public static string Text_DatastorePriority {
            get {
                return ResourceManager.GetString("Text_DatastorePriority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Data Store Setting 的本地化字符串。
        /// </summary>
        public static string Text_DatastoreSetting {
            get {
                return ResourceManager.GetString("Text_DatastoreSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Date 的本地化字符串。
        /// </summary>
        public static string Text_Date {
            get {
                return ResourceManager.GetString("Text_Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 DateTime 的本地化字符串。
        /// </summary>
        public static string Text_DateTime {
            get {
                return ResourceManager.GetString("Text_DateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 NULL 的本地化字符串。
        /// </summary>
        public static string Text_DateTime_Null {
            get {
                return ResourceManager.GetString("Text_DateTime_Null", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Day 的本地化字符串。
        /// </summary>
        public static string Text_Day {
            get {
                return ResourceManager.GetString("Text_Day", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 OFF 的本地化字符串。
        /// </summary>
        public static string Text_DedicatedStatus_Off {
            get {
                return ResourceManager.GetString("Text_DedicatedStatus_Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 ON 的本地化字符串。
        /// </summary>
        public static string Text_DedicatedStatus_On {
            get {
                return ResourceManager.GetString("Text_DedicatedStatus_On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Default Gateway 的本地化字符串。
        /// </summary>
        public static string Text_DefaultGateway {
            get {
                return ResourceManager.GetString("Text_DefaultGateway", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Default Image 的本地化字符串。
        /// </summary>
        public static string Text_DefaultImage {
            get {
                return ResourceManager.GetString("Text_DefaultImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Default Image Name 的本地化字符串。
        /// </summary>
        public static string Text_DefaultImageName {
            get {
                return ResourceManager.GetString("Text_DefaultImageName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Specified Image Setting 的本地化字符串。
        /// </summary>
        public static string Text_DefaultImageSetting {
            get {
                return ResourceManager.GetString("Text_DefaultImageSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Default Value 的本地化字符串。
        /// </summary>
        public static string Text_DefaultValue {
            get {
                return ResourceManager.GetString("Text_DefaultValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Prohibited 的本地化字符串。
        /// </summary>
        public static string Text_DefineOnly {
            get {
                return ResourceManager.GetString("Text_DefineOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Degraded 的本地化字符串。
        /// </summary>
        public static string Text_Degraded {
            get {
                return ResourceManager.GetString("Text_Degraded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Degraded or Warning 的本地化字符串。
        /// </summary>
        public static string Text_DegradedOrWarning {
            get {
                return ResourceManager.GetString("Text_DegradedOrWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Delete Account 的本地化字符串。
        /// </summary>
        public static string Text_DeleteAccount {
            get {
                return ResourceManager.GetString("Text_DeleteAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Delete All 的本地化字符串。
        /// </summary>
        public static string Text_DeleteAll {
            get {
                return ResourceManager.GetString("Text_DeleteAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Delete stopped event 的本地化字符串。
        /// </summary>
        public static string Text_DeleteDisabledEvent {
            get {
                return ResourceManager.GetString("Text_DeleteDisabledEvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Delete Disk 的本地化字符串。
        /// </summary>
        public static string Text_DeleteDisk {
            get {
                return ResourceManager.GetString("Text_DeleteDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Delete Resource Association ID 的本地化字符串。
        /// </summary>
        public static string Text_DeleteResourceManagedId {
            get {
                return ResourceManager.GetString("Text_DeleteResourceManagedId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 Delete 的本地化字符串。
        /// </summary>
        public static string Text_DeleteTr {
            get {
                return ResourceManager.GetString("Text_DeleteTr", resourceCulture);
            }
        }
    }
}
