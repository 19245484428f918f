namespace Resources {
    
    
    public partial class Messages {
        
        public static string Text_SysMon_PredictiveAlertVoltageFail {
            get {
                return ResourceManager.GetString("Text_SysMon_PredictiveAlertVoltageFail", resourceCulture);
            }
        }
        
        public static string Text_SysMon_RecoveryCpuTempFail {
            get {
                return ResourceManager.GetString("Text_SysMon_RecoveryCpuTempFail", resourceCulture);
            }
        }
        
        public static string Text_SysMon_RecoveryFromCpuLoadFail {
            get {
                return ResourceManager.GetString("Text_SysMon_RecoveryFromCpuLoadFail", resourceCulture);
            }
        }
        
        public static string Text_SysMon_RecoveryFromDiskFail {
            get {
                return ResourceManager.GetString("Text_SysMon_RecoveryFromDiskFail", resourceCulture);
            }
        }
        
        public static string Text_SysMon_RecoveryFromMemoryFail {
            get {
                return ResourceManager.GetString("Text_SysMon_RecoveryFromMemoryFail", resourceCulture);
            }
        }
        
        public static string Text_SysMon_RecoveryShortageMemory {
            get {
                return ResourceManager.GetString("Text_SysMon_RecoveryShortageMemory", resourceCulture);
            }
        }
        
        public static string Text_SysMon_ServiceFail {
            get {
                return ResourceManager.GetString("Text_SysMon_ServiceFail", resourceCulture);
            }
        }
        
        public static string Text_SysMon_ShortageMemory {
            get {
                return ResourceManager.GetString("Text_SysMon_ShortageMemory", resourceCulture);
            }
        }
        
        public static string Text_SysMon_TargetDown {
            get {
                return ResourceManager.GetString("Text_SysMon_TargetDown", resourceCulture);
            }
        }
        
        public static string Text_SysMon_TargetUp {
            get {
                return ResourceManager.GetString("Text_SysMon_TargetUp", resourceCulture);
            }
        }
        
        public static string Text_SysMon_Unknown {
            get {
                return ResourceManager.GetString("Text_SysMon_Unknown", resourceCulture);
            }
        }
        
        public static string Text_SysMon_VMOptimizedPlacementNotification {
            get {
                return ResourceManager.GetString("Text_SysMon_VMOptimizedPlacementNotification", resourceCulture);
            }
        }
        
        public static string Text_SysMon_VmServerNotification {
            get {
                return ResourceManager.GetString("Text_SysMon_VmServerNotification", resourceCulture);
            }
        }
        
        public static string Text_System {
            get {
                return ResourceManager.GetString("Text_System", resourceCulture);
            }
        }
        
        public static string Text_SystemDisk {
            get {
                return ResourceManager.GetString("Text_SystemDisk", resourceCulture);
            }
        }
        
        public static string Text_Tab_LatestJobList {
            get {
                return ResourceManager.GetString("Text_Tab_LatestJobList", resourceCulture);
            }
        }
        
        public static string Text_Tab_LatestLogList {
            get {
                return ResourceManager.GetString("Text_Tab_LatestLogList", resourceCulture);
            }
        }
        
        public static string Text_Tag {
            get {
                return ResourceManager.GetString("Text_Tag", resourceCulture);
            }
        }
        
        public static string Text_Tag_DataStore {
            get {
                return ResourceManager.GetString("Text_Tag_DataStore", resourceCulture);
            }
        }
        
        public static string Text_Tag_DiffrenceDisk {
            get {
                return ResourceManager.GetString("Text_Tag_DiffrenceDisk", resourceCulture);
            }
        }
        
        public static string Text_Tag_DiskUsageSize_LessThan {
            get {
                return ResourceManager.GetString("Text_Tag_DiskUsageSize_LessThan", resourceCulture);
            }
        }
        
        public static string Text_Tag_DiskUsageSize_Range {
            get {
                return ResourceManager.GetString("Text_Tag_DiskUsageSize_Range", resourceCulture);
            }
        }
        
        public static string Text_Tag_ExtendsDisk {
            get {
                return ResourceManager.GetString("Text_Tag_ExtendsDisk", resourceCulture);
            }
        }
        
        public static string Text_Tag_MemorySize_LessThan {
            get {
                return ResourceManager.GetString("Text_Tag_MemorySize_LessThan", resourceCulture);
            }
        }
        
        public static string Text_Tag_MemorySize_Range {
            get {
                return ResourceManager.GetString("Text_Tag_MemorySize_Range", resourceCulture);
            }
        }
        
        public static string Text_Tag_SystemDisk {
            get {
                return ResourceManager.GetString("Text_Tag_SystemDisk", resourceCulture);
            }
        }
        
        public static string Text_TagHint {
            get {
                return ResourceManager.GetString("Text_TagHint", resourceCulture);
            }
        }
        
        public static string Text_TagSet {
            get {
                return ResourceManager.GetString("Text_TagSet", resourceCulture);
            }
        }
        
        public static string Text_Take {
            get {
                return ResourceManager.GetString("Text_Take", resourceCulture);
            }
        }
        
        public static string Text_Tcp {
            get {
                return ResourceManager.GetString("Text_Tcp", resourceCulture);
            }
        }
        
        public static string Text_Template {
            get {
                return ResourceManager.GetString("Text_Template", resourceCulture);
            }
        }
        
        public static string Text_TemplateList {
            get {
                return ResourceManager.GetString("Text_TemplateList", resourceCulture);
            }
        }
        
        public static string Text_TemplateName {
            get {
                return ResourceManager.GetString("Text_TemplateName", resourceCulture);
            }
        }
        
        public static string Text_TemplateType {
            get {
                return ResourceManager.GetString("Text_TemplateType", resourceCulture);
            }
        }
        
        public static string Text_TemplateType_DiskClone {
            get {
                return ResourceManager.GetString("Text_TemplateType_DiskClone", resourceCulture);
            }
        }
        
        public static string Text_TemplateType_DiskClone_Shortening {
            get {
                return ResourceManager.GetString("Text_TemplateType_DiskClone_Shortening", resourceCulture);
            }
        }
        
        public static string Text_TemplateType_FullClone {
            get {
                return ResourceManager.GetString("Text_TemplateType_FullClone", resourceCulture);
            }
        }
        
        public static string Text_TemplateType_FullClone_Shortening {
            get {
                return ResourceManager.GetString("Text_TemplateType_FullClone_Shortening", resourceCulture);
            }
        }
        
        public static string Text_TemplateType_HWProfileClone {
            get {
                return ResourceManager.GetString("Text_TemplateType_HWProfileClone", resourceCulture);
            }
        }
        
        public static string Text_TemplateType_HWProfileClone_Shortening {
            get {
                return ResourceManager.GetString("Text_TemplateType_HWProfileClone_Shortening", resourceCulture);
            }
        }
        
        public static string Text_TemplateType_LinkedClone {
            get {
                return ResourceManager.GetString("Text_TemplateType_LinkedClone", resourceCulture);
            }
        }
        
        public static string Text_TemplateType_LinkedClone_Shortening {
            get {
                return ResourceManager.GetString("Text_TemplateType_LinkedClone_Shortening", resourceCulture);
            }
        }
        
        public static string Text_Tenant_Model {
            get {
                return ResourceManager.GetString("Text_Tenant_Model", resourceCulture);
            }
        }
        
        public static string Text_TenantName {
            get {
                return ResourceManager.GetString("Text_TenantName", resourceCulture);
            }
        }
        
        public static string Text_TertiaryDNS {
            get {
                return ResourceManager.GetString("Text_TertiaryDNS", resourceCulture);
            }
        }
        
        public static string Text_Thead_Memory_Consumed {
            get {
                return ResourceManager.GetString("Text_Thead_Memory_Consumed", resourceCulture);
            }
        }
        
        public static string Text_Thead_ResourcePool_Name {
            get {
                return ResourceManager.GetString("Text_Thead_ResourcePool_Name", resourceCulture);
            }
        }
        
        public static string Text_Thead_Storage_Consumed {
            get {
                return ResourceManager.GetString("Text_Thead_Storage_Consumed", resourceCulture);
            }
        }
        
        public static string Text_Thead_vCPU_Consumed {
            get {
                return ResourceManager.GetString("Text_Thead_vCPU_Consumed", resourceCulture);
            }
        }
        
        public static string Text_Thead_VM_Number_Consumed {
            get {
                return ResourceManager.GetString("Text_Thead_VM_Number_Consumed", resourceCulture);
            }
        }
        
        public static string Text_ThresholdInfor {
            get {
                return ResourceManager.GetString("Text_ThresholdInfor", resourceCulture);
            }
        }
        
        public static string Text_ThresSettingEnable {
            get {
                return ResourceManager.GetString("Text_ThresSettingEnable", resourceCulture);
            }
        }
        
        public static string Text_Time {
            get {
                return ResourceManager.GetString("Text_Time", resourceCulture);
            }
        }
        
        public static string Text_TimeZone {
            get {
                return ResourceManager.GetString("Text_TimeZone", resourceCulture);
            }
        }
        
        public static string Text_Title_DiskArray_Add {
            get {
                return ResourceManager.GetString("Text_Title_DiskArray_Add", resourceCulture);
            }
        }
        
        public static string Text_Title_DiskArray_Edit {
            get {
                return ResourceManager.GetString("Text_Title_DiskArray_Edit", resourceCulture);
            }
        }
        
        public static string Text_To {
            get {
                return ResourceManager.GetString("Text_To", resourceCulture);
            }
        }
        
        public static string Text_Topology_Enlarge {
            get {
                return ResourceManager.GetString("Text_Topology_Enlarge", resourceCulture);
            }
        }
        
        public static string Text_Topology_IntegratedTopology {
            get {
                return ResourceManager.GetString("Text_Topology_IntegratedTopology", resourceCulture);
            }
        }
        
        public static string Text_Topology_OrderControl {
            get {
                return ResourceManager.GetString("Text_Topology_OrderControl", resourceCulture);
            }
        }
        
        public static string Text_Topology_Reduce {
            get {
                return ResourceManager.GetString("Text_Topology_Reduce", resourceCulture);
            }
        }
        
        public static string Text_Topology_ShowDetail {
            get {
                return ResourceManager.GetString("Text_Topology_ShowDetail", resourceCulture);
            }
        }
        
        public static string Text_Topology_Status {
            get {
                return ResourceManager.GetString("Text_Topology_Status", resourceCulture);
            }
        }
        
        public static string Text_Topology_Update {
            get {
                return ResourceManager.GetString("Text_Topology_Update", resourceCulture);
            }
        }
        
        public static string Text_Topology_VM {
            get {
                return ResourceManager.GetString("Text_Topology_VM", resourceCulture);
            }
        }
        
        public static string Text_Topology_VMS {
            get {
                return ResourceManager.GetString("Text_Topology_VMS", resourceCulture);
            }
        }
        
        public static string Text_TopologyModelName {
            get {
                return ResourceManager.GetString("Text_TopologyModelName", resourceCulture);
            }
        }
        
        public static string Text_Total {
            get {
                return ResourceManager.GetString("Text_Total", resourceCulture);
            }
        }
        
        public static string Text_Total_Capacity {
            get {
                return ResourceManager.GetString("Text_Total_Capacity", resourceCulture);
            }
        }
        
        public static string Text_TreeNode_Not_Find {
            get {
                return ResourceManager.GetString("Text_TreeNode_Not_Find", resourceCulture);
            }
        }
        
        public static string Text_Type {
            get {
                return ResourceManager.GetString("Text_Type", resourceCulture);
            }
        }
        
        public static string Text_Type_Disk {
            get {
                return ResourceManager.GetString("Text_Type_Disk", resourceCulture);
            }
        }
        
        public static string Text_Type_vCPU {
            get {
                return ResourceManager.GetString("Text_Type_vCPU", resourceCulture);
            }
        }
        
        public static string Text_Type2 {
            get {
                return ResourceManager.GetString("Text_Type2", resourceCulture);
            }
        }
        
        public static string Text_Udp {
            get {
                return ResourceManager.GetString("Text_Udp", resourceCulture);
            }
        }
        
        public static string Text_Undefine {
            get {
                return ResourceManager.GetString("Text_Undefine", resourceCulture);
            }
        }
        
        public static string Text_UnilizationMax {
            get {
                return ResourceManager.GetString("Text_UnilizationMax", resourceCulture);
            }
        }
        
        public static string Text_Unit_B {
            get {
                return ResourceManager.GetString("Text_Unit_B", resourceCulture);
            }
        }
        
        public static string Text_Unit_GB {
            get {
                return ResourceManager.GetString("Text_Unit_GB", resourceCulture);
            }
        }
        
        public static string Text_Unit_KB {
            get {
                return ResourceManager.GetString("Text_Unit_KB", resourceCulture);
            }
        }
        
        public static string Text_Unit_MB {
            get {
                return ResourceManager.GetString("Text_Unit_MB", resourceCulture);
            }
        }
        
        public static string Text_Unit_MHz {
            get {
                return ResourceManager.GetString("Text_Unit_MHz", resourceCulture);
            }
        }
        
        public static string Text_Unit_TB {
            get {
                return ResourceManager.GetString("Text_Unit_TB", resourceCulture);
            }
        }
        
        public static string Text_UnitName {
            get {
                return ResourceManager.GetString("Text_UnitName", resourceCulture);
            }
        }
        
        public static string Text_Unknown {
            get {
                return ResourceManager.GetString("Text_Unknown", resourceCulture);
            }
        }
        
        public static string Text_UnManage_StartupRestrained {
            get {
                return ResourceManager.GetString("Text_UnManage_StartupRestrained", resourceCulture);
            }
        }
        
        public static string Text_UnShared {
            get {
                return ResourceManager.GetString("Text_UnShared", resourceCulture);
            }
        }
        
        public static string Text_Unused {
            get {
                return ResourceManager.GetString("Text_Unused", resourceCulture);
            }
        }
        
        public static string Text_Update_Error {
            get {
                return ResourceManager.GetString("Text_Update_Error", resourceCulture);
            }
        }
        
        public static string Text_Update_Time {
            get {
                return ResourceManager.GetString("Text_Update_Time", resourceCulture);
            }
        }
        
        public static string Text_UpdateInterval {
            get {
                return ResourceManager.GetString("Text_UpdateInterval", resourceCulture);
            }
        }
        
        public static string Text_UpdatePassword_Label {
            get {
                return ResourceManager.GetString("Text_UpdatePassword_Label", resourceCulture);
            }
        }
        
        public static string Text_UPS {
            get {
                return ResourceManager.GetString("Text_UPS", resourceCulture);
            }
        }
        
        public static string Text_Uptime {
            get {
                return ResourceManager.GetString("Text_Uptime", resourceCulture);
            }
        }
        
        public static string Text_URL {
            get {
                return ResourceManager.GetString("Text_URL", resourceCulture);
            }
        }
        
        public static string Text_Usage {
            get {
                return ResourceManager.GetString("Text_Usage", resourceCulture);
            }
        }
        
        public static string Text_UsageStatus {
            get {
                return ResourceManager.GetString("Text_UsageStatus", resourceCulture);
            }
        }
        
        public static string Text_Use {
            get {
                return ResourceManager.GetString("Text_Use", resourceCulture);
            }
        }
        
        public static string Text_Use_InBand {
            get {
                return ResourceManager.GetString("Text_Use_InBand", resourceCulture);
            }
        }
        
        public static string Text_Used {
            get {
                return ResourceManager.GetString("Text_Used", resourceCulture);
            }
        }
        
        public static string Text_UsedAndCapacity {
            get {
                return ResourceManager.GetString("Text_UsedAndCapacity", resourceCulture);
            }
        }
        
        public static string Text_UseforControl {
            get {
                return ResourceManager.GetString("Text_UseforControl", resourceCulture);
            }
        }
        
        public static string Text_User {
            get {
                return ResourceManager.GetString("Text_User", resourceCulture);
            }
        }
        
        public static string Text_User_Administrator {
            get {
                return ResourceManager.GetString("Text_User_Administrator", resourceCulture);
            }
        }
        
        public static string Text_User_CertificationType_LocalUser {
            get {
                return ResourceManager.GetString("Text_User_CertificationType_LocalUser", resourceCulture);
            }
        }
        
        public static string Text_User_CertificationType_SystemLDAP {
            get {
                return ResourceManager.GetString("Text_User_CertificationType_SystemLDAP", resourceCulture);
            }
        }
        
        public static string Text_User_Operator {
            get {
                return ResourceManager.GetString("Text_User_Operator", resourceCulture);
            }
        }
        
        public static string Text_User_Unknown {
            get {
                return ResourceManager.GetString("Text_User_Unknown", resourceCulture);
            }
        }
        
        public static string Text_User_User {
            get {
                return ResourceManager.GetString("Text_User_User", resourceCulture);
            }
        }
        
        public static string Text_User_UserSetting {
            get {
                return ResourceManager.GetString("Text_User_UserSetting", resourceCulture);
            }
        }
        
        public static string Text_UserDefine {
            get {
                return ResourceManager.GetString("Text_UserDefine", resourceCulture);
            }
        }
        
        public static string Text_UserList {
            get {
                return ResourceManager.GetString("Text_UserList", resourceCulture);
            }
        }
        
        public static string Text_UserOrGroup {
            get {
                return ResourceManager.GetString("Text_UserOrGroup", resourceCulture);
            }
        }
        
        public static string Text_UserSetting {
            get {
                return ResourceManager.GetString("Text_UserSetting", resourceCulture);
            }
        }
        
        public static string Text_UserStatus {
            get {
                return ResourceManager.GetString("Text_UserStatus", resourceCulture);
            }
        }
        
        public static string Text_Uuid {
            get {
                return ResourceManager.GetString("Text_Uuid", resourceCulture);
            }
        }
        
        public static string Text_Value {
            get {
                return ResourceManager.GetString("Text_Value", resourceCulture);
            }
        }
        
        public static string Text_VBridge {
            get {
                return ResourceManager.GetString("Text_VBridge", resourceCulture);
            }
        }
        
        public static string Text_VCPUCount {
            get {
                return ResourceManager.GetString("Text_VCPUCount", resourceCulture);
            }
        }
        
        public static string Text_vCPUUnit {
            get {
                return ResourceManager.GetString("Text_vCPUUnit", resourceCulture);
            }
        }
        
        public static string Text_Version {
            get {
                return ResourceManager.GetString("Text_Version", resourceCulture);
            }
        }
        
        public static string Text_Virtual_ProfileSource {
            get {
                return ResourceManager.GetString("Text_Virtual_ProfileSource", resourceCulture);
            }
        }
        
        public static string Text_Virtual_StartTime {
            get {
                return ResourceManager.GetString("Text_Virtual_StartTime", resourceCulture);
            }
        }
        
        public static string Text_VirtualBridge {
            get {
                return ResourceManager.GetString("Text_VirtualBridge", resourceCulture);
            }
        }
        
        public static string Text_Virtualdisk {
            get {
                return ResourceManager.GetString("Text_Virtualdisk", resourceCulture);
            }
        }
        
        public static string Text_VirtualDiskType {
            get {
                return ResourceManager.GetString("Text_VirtualDiskType", resourceCulture);
            }
        }
        
        public static string Text_VirtualNetwork {
            get {
                return ResourceManager.GetString("Text_VirtualNetwork", resourceCulture);
            }
        }
        
        public static string Text_VirtualNetworkList {
            get {
                return ResourceManager.GetString("Text_VirtualNetworkList", resourceCulture);
            }
        }
        
        public static string Text_VirtualServer {
            get {
                return ResourceManager.GetString("Text_VirtualServer", resourceCulture);
            }
        }
        
        public static string Text_VirtualSwitch {
            get {
                return ResourceManager.GetString("Text_VirtualSwitch", resourceCulture);
            }
        }
        
        public static string Text_Vitrual_StartCumulativeOnTime {
            get {
                return ResourceManager.GetString("Text_Vitrual_StartCumulativeOnTime", resourceCulture);
            }
        }
        
        public static string Text_VLAN {
            get {
                return ResourceManager.GetString("Text_VLAN", resourceCulture);
            }
        }
        
        public static string Text_VLAN_Description {
            get {
                return ResourceManager.GetString("Text_VLAN_Description", resourceCulture);
            }
        }
        
        public static string Text_VLAN_ID {
            get {
                return ResourceManager.GetString("Text_VLAN_ID", resourceCulture);
            }
        }
        
        public static string Text_VLAN_Name {
            get {
                return ResourceManager.GetString("Text_VLAN_Name", resourceCulture);
            }
        }
        
        public static string Text_VLAN_Status {
            get {
                return ResourceManager.GetString("Text_VLAN_Status", resourceCulture);
            }
        }
        
        public static string Text_VLAN_Type {
            get {
                return ResourceManager.GetString("Text_VLAN_Type", resourceCulture);
            }
        }
        
        public static string Text_VLANID {
            get {
                return ResourceManager.GetString("Text_VLANID", resourceCulture);
            }
        }
        
        public static string Text_VLANList {
            get {
                return ResourceManager.GetString("Text_VLANList", resourceCulture);
            }
        }
        
        public static string Text_VLANName {
            get {
                return ResourceManager.GetString("Text_VLANName", resourceCulture);
            }
        }
        
        public static string Text_VlanPortGroup {
            get {
                return ResourceManager.GetString("Text_VlanPortGroup", resourceCulture);
            }
        }
        
        public static string Text_VlanPortGroupDefinition {
            get {
                return ResourceManager.GetString("Text_VlanPortGroupDefinition", resourceCulture);
            }
        }
        
        public static string Text_VlanPortGroupList {
            get {
                return ResourceManager.GetString("Text_VlanPortGroupList", resourceCulture);
            }
        }
        
        public static string Text_VlanPortGroupName {
            get {
                return ResourceManager.GetString("Text_VlanPortGroupName", resourceCulture);
            }
        }
        
        public static string Text_VLANSetting {
            get {
                return ResourceManager.GetString("Text_VLANSetting", resourceCulture);
            }
        }
        
        public static string Text_VLANType {
            get {
                return ResourceManager.GetString("Text_VLANType", resourceCulture);
            }
        }
        
        public static string Text_VlanType_None {
            get {
                return ResourceManager.GetString("Text_VlanType_None", resourceCulture);
            }
        }
        
        public static string Text_VlanType_Private {
            get {
                return ResourceManager.GetString("Text_VlanType_Private", resourceCulture);
            }
        }
        
        public static string Text_VlanType_Trunk {
            get {
                return ResourceManager.GetString("Text_VlanType_Trunk", resourceCulture);
            }
        }
        
        public static string Text_VlanType_Vlan {
            get {
                return ResourceManager.GetString("Text_VlanType_Vlan", resourceCulture);
            }
        }
        
        public static string Text_VM {
            get {
                return ResourceManager.GetString("Text_VM", resourceCulture);
            }
        }
        
        public static string Text_VMAndVMGroup {
            get {
                return ResourceManager.GetString("Text_VMAndVMGroup", resourceCulture);
            }
        }
        
        public static string Text_VMAndVMS {
            get {
                return ResourceManager.GetString("Text_VMAndVMS", resourceCulture);
            }
        }
        
        public static string Text_VMCountMax {
            get {
                return ResourceManager.GetString("Text_VMCountMax", resourceCulture);
            }
        }
        
        public static string Text_VMDelete {
            get {
                return ResourceManager.GetString("Text_VMDelete", resourceCulture);
            }
        }
        
        public static string Text_VMDistributeLevelofStarting {
            get {
                return ResourceManager.GetString("Text_VMDistributeLevelofStarting", resourceCulture);
            }
        }
        
        public static string Text_VMEdit {
            get {
                return ResourceManager.GetString("Text_VMEdit", resourceCulture);
            }
        }
        
        public static string Text_VMFS {
            get {
                return ResourceManager.GetString("Text_VMFS", resourceCulture);
            }
        }
        
        public static string Text_VMFSName {
            get {
                return ResourceManager.GetString("Text_VMFSName", resourceCulture);
            }
        }
        
        public static string Text_VMGroup {
            get {
                return ResourceManager.GetString("Text_VMGroup", resourceCulture);
            }
        }
        
        public static string Text_VMList {
            get {
                return ResourceManager.GetString("Text_VMList", resourceCulture);
            }
        }
        
        public static string Text_VMM {
            get {
                return ResourceManager.GetString("Text_VMM", resourceCulture);
            }
        }
        
        public static string Text_VMMode {
            get {
                return ResourceManager.GetString("Text_VMMode", resourceCulture);
            }
        }
        
        public static string Text_VMName {
            get {
                return ResourceManager.GetString("Text_VMName", resourceCulture);
            }
        }
        
        public static string Text_VMNumber {
            get {
                return ResourceManager.GetString("Text_VMNumber", resourceCulture);
            }
        }
        
        public static string Text_VMOptimizationIsAvailable {
            get {
                return ResourceManager.GetString("Text_VMOptimizationIsAvailable", resourceCulture);
            }
        }
        
        public static string Text_VMOptimizedStartuplable {
            get {
                return ResourceManager.GetString("Text_VMOptimizedStartuplable", resourceCulture);
            }
        }
        
        public static string Text_VMOwner {
            get {
                return ResourceManager.GetString("Text_VMOwner", resourceCulture);
            }
        }
        
        public static string Text_VMPrincipal {
            get {
                return ResourceManager.GetString("Text_VMPrincipal", resourceCulture);
            }
        }
        
        public static string Text_VMResrictionGroup {
            get {
                return ResourceManager.GetString("Text_VMResrictionGroup", resourceCulture);
            }
        }
        
        public static string Text_VMS {
            get {
                return ResourceManager.GetString("Text_VMS", resourceCulture);
            }
        }
        
        public static string Text_VMSAndVMSGroup {
            get {
                return ResourceManager.GetString("Text_VMSAndVMSGroup", resourceCulture);
            }
        }
        
        public static string Text_VMSCapacity {
            get {
                return ResourceManager.GetString("Text_VMSCapacity", resourceCulture);
            }
        }
        
        public static string Text_VmScenario {
            get {
                return ResourceManager.GetString("Text_VmScenario", resourceCulture);
            }
        }
        
        public static string Text_VmScreenshotTitle {
            get {
                return ResourceManager.GetString("Text_VmScreenshotTitle", resourceCulture);
            }
        }
        
        public static string Text_VMServer {
            get {
                return ResourceManager.GetString("Text_VMServer", resourceCulture);
            }
        }
        
        public static string Text_VMServer_Monitoring {
            get {
                return ResourceManager.GetString("Text_VMServer_Monitoring", resourceCulture);
            }
        }
        
        public static string Text_VMServer_Monitoring_Hint {
            get {
                return ResourceManager.GetString("Text_VMServer_Monitoring_Hint", resourceCulture);
            }
        }
        
        public static string Text_VMServerList {
            get {
                return ResourceManager.GetString("Text_VMServerList", resourceCulture);
            }
        }
        
        public static string Text_VMServerName {
            get {
                return ResourceManager.GetString("Text_VMServerName", resourceCulture);
            }
        }
        
        public static string Text_VMServerPowerConfirm {
            get {
                return ResourceManager.GetString("Text_VMServerPowerConfirm", resourceCulture);
            }
        }
        
        public static string Text_VMServerPowerConfirm_Notice {
            get {
                return ResourceManager.GetString("Text_VMServerPowerConfirm_Notice", resourceCulture);
            }
        }
        
        public static string Text_VMSGroup {
            get {
                return ResourceManager.GetString("Text_VMSGroup", resourceCulture);
            }
        }
        
        public static string Text_VMSM {
            get {
                return ResourceManager.GetString("Text_VMSM", resourceCulture);
            }
        }
        
        public static string Text_VMSName {
            get {
                return ResourceManager.GetString("Text_VMSName", resourceCulture);
            }
        }
        
        public static string Text_VMSResrictionGroup {
            get {
                return ResourceManager.GetString("Text_VMSResrictionGroup", resourceCulture);
            }
        }
        
        public static string Text_vNIC {
            get {
                return ResourceManager.GetString("Text_vNIC", resourceCulture);
            }
        }
        
        public static string Text_VolumeNumberAndManagement {
            get {
                return ResourceManager.GetString("Text_VolumeNumberAndManagement", resourceCulture);
            }
        }
        
        public static string Text_VTN {
            get {
                return ResourceManager.GetString("Text_VTN", resourceCulture);
            }
        }
        
        public static string Text_VTNName {
            get {
                return ResourceManager.GetString("Text_VTNName", resourceCulture);
            }
        }
        
        public static string Text_WaitTime {
            get {
                return ResourceManager.GetString("Text_WaitTime", resourceCulture);
            }
        }
        
        public static string Text_Warning {
            get {
                return ResourceManager.GetString("Text_Warning", resourceCulture);
            }
        }
        
        public static string Text_Warning_Capacity_Over60 {
            get {
                return ResourceManager.GetString("Text_Warning_Capacity_Over60", resourceCulture);
            }
        }
        
        public static string Text_Warning_Capacity_Over80 {
            get {
                return ResourceManager.GetString("Text_Warning_Capacity_Over80", resourceCulture);
            }
        }
        
        public static string Text_WarningMachine {
            get {
                return ResourceManager.GetString("Text_WarningMachine", resourceCulture);
            }
        }
        
        public static string Text_Week {
            get {
                return ResourceManager.GetString("Text_Week", resourceCulture);
            }
        }
        
        public static string Text_WindowsUser {
            get {
                return ResourceManager.GetString("Text_WindowsUser", resourceCulture);
            }
        }
        
        public static string Text_WorkGroup {
            get {
                return ResourceManager.GetString("Text_WorkGroup", resourceCulture);
            }
        }
        
        public static string Text_WorkGroup_DomainName {
            get {
                return ResourceManager.GetString("Text_WorkGroup_DomainName", resourceCulture);
            }
        }
        
        public static string Text_WorkGroup_Setting {
            get {
                return ResourceManager.GetString("Text_WorkGroup_Setting", resourceCulture);
            }
        }
        
        public static string Text_Write {
            get {
                return ResourceManager.GetString("Text_Write", resourceCulture);
            }
        }
        
        public static string Text_WsMan {
            get {
                return ResourceManager.GetString("Text_WsMan", resourceCulture);
            }
        }
        
        public static string Text_WWNInfo {
            get {
                return ResourceManager.GetString("Text_WWNInfo", resourceCulture);
            }
        }
        
        public static string Text_Yes {
            get {
                return ResourceManager.GetString("Text_Yes", resourceCulture);
            }
        }
        
        public static string TextUnManagedStatus {
            get {
                return ResourceManager.GetString("TextUnManagedStatus", resourceCulture);
            }
        }
        
        public static string TreeNode_Control_Event {
            get {
                return ResourceManager.GetString("TreeNode_Control_Event", resourceCulture);
            }
        }
        
        public static string TreeNode_Control_Image {
            get {
                return ResourceManager.GetString("TreeNode_Control_Image", resourceCulture);
            }
        }
        
        public static string TreeNode_Control_License {
            get {
                return ResourceManager.GetString("TreeNode_Control_License", resourceCulture);
            }
        }
        
        public static string TreeNode_Control_LinkManager {
            get {
                return ResourceManager.GetString("TreeNode_Control_LinkManager", resourceCulture);
            }
        }
        
        public static string TreeNode_Control_Options {
            get {
                return ResourceManager.GetString("TreeNode_Control_Options", resourceCulture);
            }
        }
        
        public static string TreeNode_Control_Policy {
            get {
                return ResourceManager.GetString("TreeNode_Control_Policy", resourceCulture);
            }
        }
        
        public static string TreeNode_Control_Root {
            get {
                return ResourceManager.GetString("TreeNode_Control_Root", resourceCulture);
            }
        }
        
        public static string TreeNode_Control_User {
            get {
                return ResourceManager.GetString("TreeNode_Control_User", resourceCulture);
            }
        }
        
        public static string TreeNode_Control_Usermgr {
            get {
                return ResourceManager.GetString("TreeNode_Control_Usermgr", resourceCulture);
            }
        }
        
        public static string TreeNode_Monitor_Dashboard {
            get {
                return ResourceManager.GetString("TreeNode_Monitor_Dashboard", resourceCulture);
            }
        }
        
        public static string TreeNode_Monitor_Event {
            get {
                return ResourceManager.GetString("TreeNode_Monitor_Event", resourceCulture);
            }
        }
        
        public static string TreeNode_Monitor_EventDisableManager {
            get {
                return ResourceManager.GetString("TreeNode_Monitor_EventDisableManager", resourceCulture);
            }
        }
        
        public static string TreeNode_Monitor_JobHistory {
            get {
                return ResourceManager.GetString("TreeNode_Monitor_JobHistory", resourceCulture);
            }
        }
        
        public static string TreeNode_Monitor_OperatingLog {
            get {
                return ResourceManager.GetString("TreeNode_Monitor_OperatingLog", resourceCulture);
            }
        }
        
        public static string TreeNode_Monitor_Root {
            get {
                return ResourceManager.GetString("TreeNode_Monitor_Root", resourceCulture);
            }
        }
        
        public static string TreeNode_Monitor_TALTANORManager {
            get {
                return ResourceManager.GetString("TreeNode_Monitor_TALTANORManager", resourceCulture);
            }
        }
    }
}
