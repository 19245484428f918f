namespace Resources {
    // The Resources.Messages entries that the console's code reads and that none of the generated
    // Messages partials in this folder holds (same form as those).
    public partial class Messages {

        public static string Text_HWType_NetworkApplianceControl {
            get {
                return ResourceManager.GetString("Text_HWType_NetworkApplianceControl", resourceCulture);
            }
        }

        public static string Text_HWType_Unknown {
            get {
                return ResourceManager.GetString("Text_HWType_Unknown", resourceCulture);
            }
        }

        public static string Text_HWType_VmsSocket {
            get {
                return ResourceManager.GetString("Text_HWType_VmsSocket", resourceCulture);
            }
        }

        public static string Text_ID {
            get {
                return ResourceManager.GetString("Text_ID", resourceCulture);
            }
        }

        public static string Text_IPAddress {
            get {
                return ResourceManager.GetString("Text_IPAddress", resourceCulture);
            }
        }

        public static string Text_IPAuto {
            get {
                return ResourceManager.GetString("Text_IPAuto", resourceCulture);
            }
        }

        public static string Text_Icmp {
            get {
                return ResourceManager.GetString("Text_Icmp", resourceCulture);
            }
        }

        public static string Text_ImageName {
            get {
                return ResourceManager.GetString("Text_ImageName", resourceCulture);
            }
        }

        public static string Text_ImagePath {
            get {
                return ResourceManager.GetString("Text_ImagePath", resourceCulture);
            }
        }

        public static string Text_InUse {
            get {
                return ResourceManager.GetString("Text_InUse", resourceCulture);
            }
        }

        public static string Text_Information {
            get {
                return ResourceManager.GetString("Text_Information", resourceCulture);
            }
        }

        public static string Text_IopsControl {
            get {
                return ResourceManager.GetString("Text_IopsControl", resourceCulture);
            }
        }

        public static string Text_IopsGuid {
            get {
                return ResourceManager.GetString("Text_IopsGuid", resourceCulture);
            }
        }

        public static string Text_IopsInitalValue {
            get {
                return ResourceManager.GetString("Text_IopsInitalValue", resourceCulture);
            }
        }

        public static string Text_IopsInitalValueLimit {
            get {
                return ResourceManager.GetString("Text_IopsInitalValueLimit", resourceCulture);
            }
        }

        public static string Text_IopsInitalValueReservation {
            get {
                return ResourceManager.GetString("Text_IopsInitalValueReservation", resourceCulture);
            }
        }

        public static string Text_IopsLimitControl {
            get {
                return ResourceManager.GetString("Text_IopsLimitControl", resourceCulture);
            }
        }

        public static string Text_IopsLimitValue {
            get {
                return ResourceManager.GetString("Text_IopsLimitValue", resourceCulture);
            }
        }

        public static string Text_IopsRecord {
            get {
                return ResourceManager.GetString("Text_IopsRecord", resourceCulture);
            }
        }

        public static string Text_IopsReservationControl {
            get {
                return ResourceManager.GetString("Text_IopsReservationControl", resourceCulture);
            }
        }

        public static string Text_IopsReservationValue {
            get {
                return ResourceManager.GetString("Text_IopsReservationValue", resourceCulture);
            }
        }

        public static string Text_IopsTotal {
            get {
                return ResourceManager.GetString("Text_IopsTotal", resourceCulture);
            }
        }

        public static string Text_IopsTotalLimit {
            get {
                return ResourceManager.GetString("Text_IopsTotalLimit", resourceCulture);
            }
        }

        public static string Text_IopsTotalReservation {
            get {
                return ResourceManager.GetString("Text_IopsTotalReservation", resourceCulture);
            }
        }

        public static string Text_IopsValue {
            get {
                return ResourceManager.GetString("Text_IopsValue", resourceCulture);
            }
        }

        public static string Text_Job {
            get {
                return ResourceManager.GetString("Text_Job", resourceCulture);
            }
        }

        public static string Text_LB {
            get {
                return ResourceManager.GetString("Text_LB", resourceCulture);
            }
        }

        public static string Text_LUN {
            get {
                return ResourceManager.GetString("Text_LUN", resourceCulture);
            }
        }

        public static string Text_LastReconstructTime {
            get {
                return ResourceManager.GetString("Text_LastReconstructTime", resourceCulture);
            }
        }

        public static string Text_LicenseMode {
            get {
                return ResourceManager.GetString("Text_LicenseMode", resourceCulture);
            }
        }

        public static string Text_Limit {
            get {
                return ResourceManager.GetString("Text_Limit", resourceCulture);
            }
        }

        public static string Text_LimitSize {
            get {
                return ResourceManager.GetString("Text_LimitSize", resourceCulture);
            }
        }

        public static string Text_LimitTime {
            get {
                return ResourceManager.GetString("Text_LimitTime", resourceCulture);
            }
        }

        public static string Text_LinkMachine {
            get {
                return ResourceManager.GetString("Text_LinkMachine", resourceCulture);
            }
        }

        public static string Text_List {
            get {
                return ResourceManager.GetString("Text_List", resourceCulture);
            }
        }

        public static string Text_Location {
            get {
                return ResourceManager.GetString("Text_Location", resourceCulture);
            }
        }

        public static string Text_Lockout {
            get {
                return ResourceManager.GetString("Text_Lockout", resourceCulture);
            }
        }

        public static string Text_LogLevel_Detail {
            get {
                return ResourceManager.GetString("Text_LogLevel_Detail", resourceCulture);
            }
        }

        public static string Text_LogLevel_Error {
            get {
                return ResourceManager.GetString("Text_LogLevel_Error", resourceCulture);
            }
        }

        public static string Text_LogLevel_Fatal {
            get {
                return ResourceManager.GetString("Text_LogLevel_Fatal", resourceCulture);
            }
        }

        public static string Text_LogLevel_Normal {
            get {
                return ResourceManager.GetString("Text_LogLevel_Normal", resourceCulture);
            }
        }

        public static string Text_LogLevel_Trace {
            get {
                return ResourceManager.GetString("Text_LogLevel_Trace", resourceCulture);
            }
        }

        public static string Text_LogLevel_Warning {
            get {
                return ResourceManager.GetString("Text_LogLevel_Warning", resourceCulture);
            }
        }

        public static string Text_Logic_Network {
            get {
                return ResourceManager.GetString("Text_Logic_Network", resourceCulture);
            }
        }

        public static string Text_Logical_Machine_Name {
            get {
                return ResourceManager.GetString("Text_Logical_Machine_Name", resourceCulture);
            }
        }

        public static string Text_LunStatus_Clean {
            get {
                return ResourceManager.GetString("Text_LunStatus_Clean", resourceCulture);
            }
        }

        public static string Text_LunStatus_Dirty {
            get {
                return ResourceManager.GetString("Text_LunStatus_Dirty", resourceCulture);
            }
        }

        public static string Text_LunStatus_InUse {
            get {
                return ResourceManager.GetString("Text_LunStatus_InUse", resourceCulture);
            }
        }

        public static string Text_MAC {
            get {
                return ResourceManager.GetString("Text_MAC", resourceCulture);
            }
        }

        public static string Text_MACAddress {
            get {
                return ResourceManager.GetString("Text_MACAddress", resourceCulture);
            }
        }

        public static string Text_Machine {
            get {
                return ResourceManager.GetString("Text_Machine", resourceCulture);
            }
        }

        public static string Text_MachineName {
            get {
                return ResourceManager.GetString("Text_MachineName", resourceCulture);
            }
        }

        public static string Text_MachineNumber {
            get {
                return ResourceManager.GetString("Text_MachineNumber", resourceCulture);
            }
        }

        public static string Text_MachineStatus_Error {
            get {
                return ResourceManager.GetString("Text_MachineStatus_Error", resourceCulture);
            }
        }

        public static string Text_MachineStatus_Unknown {
            get {
                return ResourceManager.GetString("Text_MachineStatus_Unknown", resourceCulture);
            }
        }

        public static string Text_MachineStatus_Warning {
            get {
                return ResourceManager.GetString("Text_MachineStatus_Warning", resourceCulture);
            }
        }

        public static string Text_MachineType {
            get {
                return ResourceManager.GetString("Text_MachineType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} (errors: {1}, warnings: {2}).
        /// </summary>
        public static string Text_MachineWarningErrorNumber {
            get {
                return ResourceManager.GetString("Text_MachineWarningErrorNumber", resourceCulture);
            }
        }

        public static string Text_MaintenanceStatus {
            get {
                return ResourceManager.GetString("Text_MaintenanceStatus", resourceCulture);
            }
        }

        public static string Text_Major {
            get {
                return ResourceManager.GetString("Text_Major", resourceCulture);
            }
        }

        public static string Text_ManagedStatus {
            get {
                return ResourceManager.GetString("Text_ManagedStatus", resourceCulture);
            }
        }

        public static string Text_ManagementStatus {
            get {
                return ResourceManager.GetString("Text_ManagementStatus", resourceCulture);
            }
        }

        public static string Text_ManagerURL {
            get {
                return ResourceManager.GetString("Text_ManagerURL", resourceCulture);
            }
        }

        public static string Text_ManufacturerId {
            get {
                return ResourceManager.GetString("Text_ManufacturerId", resourceCulture);
            }
        }

        public static string Text_Memory {
            get {
                return ResourceManager.GetString("Text_Memory", resourceCulture);
            }
        }

        public static string Text_MemoryLimit {
            get {
                return ResourceManager.GetString("Text_MemoryLimit", resourceCulture);
            }
        }

        public static string Text_MemoryReservation {
            get {
                return ResourceManager.GetString("Text_MemoryReservation", resourceCulture);
            }
        }

        public static string Text_MemoryShare {
            get {
                return ResourceManager.GetString("Text_MemoryShare", resourceCulture);
            }
        }

        public static string Text_MemorySize {
            get {
                return ResourceManager.GetString("Text_MemorySize", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} MB.
        /// </summary>
        public static string Text_MemorySizeFormat_M {
            get {
                return ResourceManager.GetString("Text_MemorySizeFormat_M", resourceCulture);
            }
        }

        public static string Text_MemoryUsage {
            get {
                return ResourceManager.GetString("Text_MemoryUsage", resourceCulture);
            }
        }

        public static string Text_Message {
            get {
                return ResourceManager.GetString("Text_Message", resourceCulture);
            }
        }

        public static string Text_Minor {
            get {
                return ResourceManager.GetString("Text_Minor", resourceCulture);
            }
        }

        public static string Text_Minute {
            get {
                return ResourceManager.GetString("Text_Minute", resourceCulture);
            }
        }

        public static string Text_Model {
            get {
                return ResourceManager.GetString("Text_Model", resourceCulture);
            }
        }

        public static string Text_ModelName {
            get {
                return ResourceManager.GetString("Text_ModelName", resourceCulture);
            }
        }

        public static string Text_Month {
            get {
                return ResourceManager.GetString("Text_Month", resourceCulture);
            }
        }

        public static string Text_Name {
            get {
                return ResourceManager.GetString("Text_Name", resourceCulture);
            }
        }

        public static string Text_Named_Profile {
            get {
                return ResourceManager.GetString("Text_Named_Profile", resourceCulture);
            }
        }

        public static string Text_NetworkProfile_Connection {
            get {
                return ResourceManager.GetString("Text_NetworkProfile_Connection", resourceCulture);
            }
        }

        public static string Text_NetworkProfile_Disconnection {
            get {
                return ResourceManager.GetString("Text_NetworkProfile_Disconnection", resourceCulture);
            }
        }

        public static string Text_NetworkType_ServiceConsole {
            get {
                return ResourceManager.GetString("Text_NetworkType_ServiceConsole", resourceCulture);
            }
        }

        public static string Text_NetworkType_Uplink {
            get {
                return ResourceManager.GetString("Text_NetworkType_Uplink", resourceCulture);
            }
        }

        public static string Text_Reservation {
            get {
                return ResourceManager.GetString("Text_Reservation", resourceCulture);
            }
        }

        public static string Text_ReservationThreshold {
            get {
                return ResourceManager.GetString("Text_ReservationThreshold", resourceCulture);
            }
        }

        public static string Text_ResourceManageStatus_Tooltip {
            get {
                return ResourceManager.GetString("Text_ResourceManageStatus_Tooltip", resourceCulture);
            }
        }

        public static string Text_ResourcePool {
            get {
                return ResourceManager.GetString("Text_ResourcePool", resourceCulture);
            }
        }

        public static string Text_ResourcePoolType_Dedicated {
            get {
                return ResourceManager.GetString("Text_ResourcePoolType_Dedicated", resourceCulture);
            }
        }

        public static string Text_ResourcePoolType_Shared {
            get {
                return ResourceManager.GetString("Text_ResourcePoolType_Shared", resourceCulture);
            }
        }

        public static string Text_Resource_Path {
            get {
                return ResourceManager.GetString("Text_Resource_Path", resourceCulture);
            }
        }

        public static string Text_Restore {
            get {
                return ResourceManager.GetString("Text_Restore", resourceCulture);
            }
        }

        public static string Text_RunningGroup {
            get {
                return ResourceManager.GetString("Text_RunningGroup", resourceCulture);
            }
        }

        public static string Text_RunningStatus {
            get {
                return ResourceManager.GetString("Text_RunningStatus", resourceCulture);
            }
        }

        public static string Text_SERIAL_PREVIOUS_ENDS_ABNORMALLY {
            get {
                return ResourceManager.GetString("Text_SERIAL_PREVIOUS_ENDS_ABNORMALLY", resourceCulture);
            }
        }

        public static string Text_SERIAL_PREVIOUS_ENDS_NORMALLY {
            get {
                return ResourceManager.GetString("Text_SERIAL_PREVIOUS_ENDS_NORMALLY", resourceCulture);
            }
        }

        public static string Text_SERIAL_WHENEVER_PREVIOUS_ENDS {
            get {
                return ResourceManager.GetString("Text_SERIAL_WHENEVER_PREVIOUS_ENDS", resourceCulture);
            }
        }

        public static string Text_Scenario {
            get {
                return ResourceManager.GetString("Text_Scenario", resourceCulture);
            }
        }

        public static string Text_Script {
            get {
                return ResourceManager.GetString("Text_Script", resourceCulture);
            }
        }

        public static string Text_Seconds {
            get {
                return ResourceManager.GetString("Text_Seconds", resourceCulture);
            }
        }

        public static string Text_SecurityIssue {
            get {
                return ResourceManager.GetString("Text_SecurityIssue", resourceCulture);
            }
        }

        public static string Text_SensorType {
            get {
                return ResourceManager.GetString("Text_SensorType", resourceCulture);
            }
        }

        public static string Text_SerialNumber {
            get {
                return ResourceManager.GetString("Text_SerialNumber", resourceCulture);
            }
        }

        public static string Text_SerialNumber_eui {
            get {
                return ResourceManager.GetString("Text_SerialNumber_eui", resourceCulture);
            }
        }

        public static string Text_SerialNumber_naa {
            get {
                return ResourceManager.GetString("Text_SerialNumber_naa", resourceCulture);
            }
        }

        public static string Text_ServiceUnavailable {
            get {
                return ResourceManager.GetString("Text_ServiceUnavailable", resourceCulture);
            }
        }

        public static string Text_Share {
            get {
                return ResourceManager.GetString("Text_Share", resourceCulture);
            }
        }

        public static string Text_ShareStatus {
            get {
                return ResourceManager.GetString("Text_ShareStatus", resourceCulture);
            }
        }

        public static string Text_Shared {
            get {
                return ResourceManager.GetString("Text_Shared", resourceCulture);
            }
        }

        public static string Text_Size {
            get {
                return ResourceManager.GetString("Text_Size", resourceCulture);
            }
        }

        public static string Text_SlotNumber {
            get {
                return ResourceManager.GetString("Text_SlotNumber", resourceCulture);
            }
        }

        public static string Text_Socket {
            get {
                return ResourceManager.GetString("Text_Socket", resourceCulture);
            }
        }

        public static string Text_SocketOrOS {
            get {
                return ResourceManager.GetString("Text_SocketOrOS", resourceCulture);
            }
        }

        public static string Text_Software {
            get {
                return ResourceManager.GetString("Text_Software", resourceCulture);
            }
        }

        public static string Text_SoftwareType_Application {
            get {
                return ResourceManager.GetString("Text_SoftwareType_Application", resourceCulture);
            }
        }

        public static string Text_SoftwareType_Bios {
            get {
                return ResourceManager.GetString("Text_SoftwareType_Bios", resourceCulture);
            }
        }

        public static string Text_SoftwareType_OS {
            get {
                return ResourceManager.GetString("Text_SoftwareType_OS", resourceCulture);
            }
        }

        public static string Text_SoftwareType_Patch {
            get {
                return ResourceManager.GetString("Text_SoftwareType_Patch", resourceCulture);
            }
        }

        public static string Text_SoftwareType_Unknown {
            get {
                return ResourceManager.GetString("Text_SoftwareType_Unknown", resourceCulture);
            }
        }

        public static string Text_Software_Active {
            get {
                return ResourceManager.GetString("Text_Software_Active", resourceCulture);
            }
        }

        public static string Text_SourceImage {
            get {
                return ResourceManager.GetString("Text_SourceImage", resourceCulture);
            }
        }

        public static string Text_SourceSnapshot {
            get {
                return ResourceManager.GetString("Text_SourceSnapshot", resourceCulture);
            }
        }

        public static string Text_SourceVM {
            get {
                return ResourceManager.GetString("Text_SourceVM", resourceCulture);
            }
        }

        public static string Text_Standard {
            get {
                return ResourceManager.GetString("Text_Standard", resourceCulture);
            }
        }

        public static string Text_StartIPAddress {
            get {
                return ResourceManager.GetString("Text_StartIPAddress", resourceCulture);
            }
        }

        public static string Text_Status {
            get {
                return ResourceManager.GetString("Text_Status", resourceCulture);
            }
        }

        public static string Text_Status_Unknown {
            get {
                return ResourceManager.GetString("Text_Status_Unknown", resourceCulture);
            }
        }

        public static string Text_Storage {
            get {
                return ResourceManager.GetString("Text_Storage", resourceCulture);
            }
        }

        public static string Text_StoragePoolName {
            get {
                return ResourceManager.GetString("Text_StoragePoolName", resourceCulture);
            }
        }

        public static string Text_StoragePoolNumber {
            get {
                return ResourceManager.GetString("Text_StoragePoolNumber", resourceCulture);
            }
        }

        public static string Text_StoragePoolRaid {
            get {
                return ResourceManager.GetString("Text_StoragePoolRaid", resourceCulture);
            }
        }

        public static string Text_StoragePoolTag {
            get {
                return ResourceManager.GetString("Text_StoragePoolTag", resourceCulture);
            }
        }

        public static string Text_StorageType_Clarix {
            get {
                return ResourceManager.GetString("Text_StorageType_Clarix", resourceCulture);
            }
        }

        public static string Text_StorageType_NetAppStorage {
            get {
                return ResourceManager.GetString("Text_StorageType_NetAppStorage", resourceCulture);
            }
        }

        public static string Text_StorageType_SMIS {
            get {
                return ResourceManager.GetString("Text_StorageType_SMIS", resourceCulture);
            }
        }

        public static string Text_StorageType_SeldaTor {
            get {
                return ResourceManager.GetString("Text_StorageType_SeldaTor", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} x {1}.
        /// </summary>
        public static string Text_String_CPU_2Params {
            get {
                return ResourceManager.GetString("Text_String_CPU_2Params", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} x {1} ({2} sockets).
        /// </summary>
        public static string Text_String_CPU_3Params {
            get {
                return ResourceManager.GetString("Text_String_CPU_3Params", resourceCulture);
            }
        }

        public static string Text_SubFinishTime {
            get {
                return ResourceManager.GetString("Text_SubFinishTime", resourceCulture);
            }
        }

        public static string Text_SubNetPrefixIPv6 {
            get {
                return ResourceManager.GetString("Text_SubNetPrefixIPv6", resourceCulture);
            }
        }

        public static string Text_SubResourcePool_Datastore {
            get {
                return ResourceManager.GetString("Text_SubResourcePool_Datastore", resourceCulture);
            }
        }

        public static string Text_SubStartTime {
            get {
                return ResourceManager.GetString("Text_SubStartTime", resourceCulture);
            }
        }

        public static string Text_SubnetMask {
            get {
                return ResourceManager.GetString("Text_SubnetMask", resourceCulture);
            }
        }

        public static string Text_Success {
            get {
                return ResourceManager.GetString("Text_Success", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} succeeded.
        /// </summary>
        public static string Text_SuccessMessage {
            get {
                return ResourceManager.GetString("Text_SuccessMessage", resourceCulture);
            }
        }

        public static string Text_SummaryStatus {
            get {
                return ResourceManager.GetString("Text_SummaryStatus", resourceCulture);
            }
        }

        public static string Text_SummaryStatus_Normal {
            get {
                return ResourceManager.GetString("Text_SummaryStatus_Normal", resourceCulture);
            }
        }

        public static string Text_Switch {
            get {
                return ResourceManager.GetString("Text_Switch", resourceCulture);
            }
        }

        public static string Text_SwitchbBlade {
            get {
                return ResourceManager.GetString("Text_SwitchbBlade", resourceCulture);
            }
        }

        public static string Text_SysMon_BmcTargetDown {
            get {
                return ResourceManager.GetString("Text_SysMon_BmcTargetDown", resourceCulture);
            }
        }

        public static string Text_SysMon_BmcTargetUp {
            get {
                return ResourceManager.GetString("Text_SysMon_BmcTargetUp", resourceCulture);
            }
        }

        public static string Text_SysMon_ClusterLanFail {
            get {
                return ResourceManager.GetString("Text_SysMon_ClusterLanFail", resourceCulture);
            }
        }

        public static string Text_SysMon_ClusterLanRecovery {
            get {
                return ResourceManager.GetString("Text_SysMon_ClusterLanRecovery", resourceCulture);
            }
        }

        public static string Text_SysMon_ClusterNodeDown {
            get {
                return ResourceManager.GetString("Text_SysMon_ClusterNodeDown", resourceCulture);
            }
        }

        public static string Text_SysMon_ClusterNodeUp {
            get {
                return ResourceManager.GetString("Text_SysMon_ClusterNodeUp", resourceCulture);
            }
        }

        public static string Text_SysMon_CpuDegeneracyFail {
            get {
                return ResourceManager.GetString("Text_SysMon_CpuDegeneracyFail", resourceCulture);
            }
        }

        public static string Text_SysMon_CpuFail {
            get {
                return ResourceManager.GetString("Text_SysMon_CpuFail", resourceCulture);
            }
        }

        public static string Text_SysMon_CpuLoadFail {
            get {
                return ResourceManager.GetString("Text_SysMon_CpuLoadFail", resourceCulture);
            }
        }

        public static string Text_SysMon_CpuTempFail {
            get {
                return ResourceManager.GetString("Text_SysMon_CpuTempFail", resourceCulture);
            }
        }

        public static string Text_SysMon_CustomizedGroupNotification {
            get {
                return ResourceManager.GetString("Text_SysMon_CustomizedGroupNotification", resourceCulture);
            }
        }

        public static string Text_SysMon_CustomizedMachineNotification {
            get {
                return ResourceManager.GetString("Text_SysMon_CustomizedMachineNotification", resourceCulture);
            }
        }

        public static string Text_SysMon_DiskFail {
            get {
                return ResourceManager.GetString("Text_SysMon_DiskFail", resourceCulture);
            }
        }

        public static string Text_SysMon_DiskRecoveryFail {
            get {
                return ResourceManager.GetString("Text_SysMon_DiskRecoveryFail", resourceCulture);
            }
        }

        public static string Text_SysMon_DiskReplaceFail {
            get {
                return ResourceManager.GetString("Text_SysMon_DiskReplaceFail", resourceCulture);
            }
        }

        public static string Text_SysMon_MemoryDegenerationFail {
            get {
                return ResourceManager.GetString("Text_SysMon_MemoryDegenerationFail", resourceCulture);
            }
        }

        public static string Text_SysMon_MemoryFail {
            get {
                return ResourceManager.GetString("Text_SysMon_MemoryFail", resourceCulture);
            }
        }

        public static string Text_SysMon_NonRecoverableChassisTemp {
            get {
                return ResourceManager.GetString("Text_SysMon_NonRecoverableChassisTemp", resourceCulture);
            }
        }

        public static string Text_SysMon_NonRecoverableFanCoolingDevice {
            get {
                return ResourceManager.GetString("Text_SysMon_NonRecoverableFanCoolingDevice", resourceCulture);
            }
        }

        public static string Text_SysMon_NonRecoverableVoltage {
            get {
                return ResourceManager.GetString("Text_SysMon_NonRecoverableVoltage", resourceCulture);
            }
        }

        public static string Text_SysMon_PredictiveAlertChassisTempFail {
            get {
                return ResourceManager.GetString("Text_SysMon_PredictiveAlertChassisTempFail", resourceCulture);
            }
        }

        public static string Text_SysMon_PredictiveAlertFanCoolingDeviceFail {
            get {
                return ResourceManager.GetString("Text_SysMon_PredictiveAlertFanCoolingDeviceFail", resourceCulture);
            }
        }

        public static string Text_SysMon_PredictiveAlertPowerUnitFail {
            get {
                return ResourceManager.GetString("Text_SysMon_PredictiveAlertPowerUnitFail", resourceCulture);
            }
        }

        public static string Text_SysMon_PredictiveAlertRecoveryChassisTempFail {
            get {
                return ResourceManager.GetString("Text_SysMon_PredictiveAlertRecoveryChassisTempFail", resourceCulture);
            }
        }

        public static string Text_SysMon_PredictiveAlertRecoveryFanCoolingDeviceFail {
            get {
                return ResourceManager.GetString("Text_SysMon_PredictiveAlertRecoveryFanCoolingDeviceFail", resourceCulture);
            }
        }

        public static string Text_SysMon_PredictiveAlertRecoveryPowerUnitFail {
            get {
                return ResourceManager.GetString("Text_SysMon_PredictiveAlertRecoveryPowerUnitFail", resourceCulture);
            }
        }

        public static string Text_SysMon_PredictiveAlertRecoveryVoltageFail {
            get {
                return ResourceManager.GetString("Text_SysMon_PredictiveAlertRecoveryVoltageFail", resourceCulture);
            }
        }

        public static string Text_limitControl {
            get {
                return ResourceManager.GetString("Text_limitControl", resourceCulture);
            }
        }

        public static string Text_reservationControl {
            get {
                return ResourceManager.GetString("Text_reservationControl", resourceCulture);
            }
        }

        public static string Text_MachineStatus_Discovered {
            get {
                return ResourceManager.GetString("Text_MachineStatus_Discovered", resourceCulture);
            }
        }

        public static string Text_MachineStatus_Inprocess {
            get {
                return ResourceManager.GetString("Text_MachineStatus_Inprocess", resourceCulture);
            }
        }

        public static string Text_MachineStatus_Maintenance {
            get {
                return ResourceManager.GetString("Text_MachineStatus_Maintenance", resourceCulture);
            }
        }

        public static string Text_MachineStatus_Normal {
            get {
                return ResourceManager.GetString("Text_MachineStatus_Normal", resourceCulture);
            }
        }

        public static string Text_MachineStatus_Pool {
            get {
                return ResourceManager.GetString("Text_MachineStatus_Pool", resourceCulture);
            }
        }

        public static string Text_MachineSubType_Logical {
            get {
                return ResourceManager.GetString("Text_MachineSubType_Logical", resourceCulture);
            }
        }

        public static string Text_MachineType_Blade {
            get {
                return ResourceManager.GetString("Text_MachineType_Blade", resourceCulture);
            }
        }

        public static string Text_MachineType_HyperV {
            get {
                return ResourceManager.GetString("Text_MachineType_HyperV", resourceCulture);
            }
        }

        public static string Text_MachineType_Kvm {
            get {
                return ResourceManager.GetString("Text_MachineType_Kvm", resourceCulture);
            }
        }

        public static string Text_MachineType_Partition {
            get {
                return ResourceManager.GetString("Text_MachineType_Partition", resourceCulture);
            }
        }

        public static string Text_MachineType_Unitary {
            get {
                return ResourceManager.GetString("Text_MachineType_Unitary", resourceCulture);
            }
        }

        public static string Text_MachineType_Unknown {
            get {
                return ResourceManager.GetString("Text_MachineType_Unknown", resourceCulture);
            }
        }

        public static string Text_MachineType_VMServer {
            get {
                return ResourceManager.GetString("Text_MachineType_VMServer", resourceCulture);
            }
        }

        public static string Text_MachineType_VMware {
            get {
                return ResourceManager.GetString("Text_MachineType_VMware", resourceCulture);
            }
        }

        public static string Text_MachineType_VirtualMachine {
            get {
                return ResourceManager.GetString("Text_MachineType_VirtualMachine", resourceCulture);
            }
        }

        public static string Text_MachineType_Xen {
            get {
                return ResourceManager.GetString("Text_MachineType_Xen", resourceCulture);
            }
        }

        public static string Text_MaintenanceOwnerHintMessage {
            get {
                return ResourceManager.GetString("Text_MaintenanceOwnerHintMessage", resourceCulture);
            }
        }

        public static string Text_MaintenanceStatus_Off {
            get {
                return ResourceManager.GetString("Text_MaintenanceStatus_Off", resourceCulture);
            }
        }

        public static string Text_MaintenanceStatus_On {
            get {
                return ResourceManager.GetString("Text_MaintenanceStatus_On", resourceCulture);
            }
        }

        public static string Text_Manage_StartupRestrained {
            get {
                return ResourceManager.GetString("Text_Manage_StartupRestrained", resourceCulture);
            }
        }

        public static string Text_MonitoringProfileSpecifyNotFound {
            get {
                return ResourceManager.GetString("Text_MonitoringProfileSpecifyNotFound", resourceCulture);
            }
        }

        public static string Text_RequestType_Dump {
            get {
                return ResourceManager.GetString("Text_RequestType_Dump", resourceCulture);
            }
        }

        public static string Text_RequestType_Extend {
            get {
                return ResourceManager.GetString("Text_RequestType_Extend", resourceCulture);
            }
        }

        public static string Text_RequestType_Failover {
            get {
                return ResourceManager.GetString("Text_RequestType_Failover", resourceCulture);
            }
        }

        public static string Text_RequestType_LedTurnOff {
            get {
                return ResourceManager.GetString("Text_RequestType_LedTurnOff", resourceCulture);
            }
        }

        public static string Text_RequestType_LedTurnOn {
            get {
                return ResourceManager.GetString("Text_RequestType_LedTurnOn", resourceCulture);
            }
        }

        public static string Text_RequestType_MoveVM {
            get {
                return ResourceManager.GetString("Text_RequestType_MoveVM", resourceCulture);
            }
        }

        public static string Text_RequestType_OptimizedPlacement {
            get {
                return ResourceManager.GetString("Text_RequestType_OptimizedPlacement", resourceCulture);
            }
        }

        public static string Text_RequestType_PowerCycle {
            get {
                return ResourceManager.GetString("Text_RequestType_PowerCycle", resourceCulture);
            }
        }

        public static string Text_RequestType_PowerOff {
            get {
                return ResourceManager.GetString("Text_RequestType_PowerOff", resourceCulture);
            }
        }

        public static string Text_RequestType_PowerOn {
            get {
                return ResourceManager.GetString("Text_RequestType_PowerOn", resourceCulture);
            }
        }

        public static string Text_RequestType_Reboot {
            get {
                return ResourceManager.GetString("Text_RequestType_Reboot", resourceCulture);
            }
        }

        public static string Text_RequestType_Reconfigure {
            get {
                return ResourceManager.GetString("Text_RequestType_Reconfigure", resourceCulture);
            }
        }

        public static string Text_RequestType_Reconstruct {
            get {
                return ResourceManager.GetString("Text_RequestType_Reconstruct", resourceCulture);
            }
        }

        public static string Text_RequestType_Release {
            get {
                return ResourceManager.GetString("Text_RequestType_Release", resourceCulture);
            }
        }

        public static string Text_RequestType_Replace {
            get {
                return ResourceManager.GetString("Text_RequestType_Replace", resourceCulture);
            }
        }

        public static string Text_RequestType_Reset {
            get {
                return ResourceManager.GetString("Text_RequestType_Reset", resourceCulture);
            }
        }

        public static string Text_RequestType_Revert {
            get {
                return ResourceManager.GetString("Text_RequestType_Revert", resourceCulture);
            }
        }

        public static string Text_RequestType_Shutdown {
            get {
                return ResourceManager.GetString("Text_RequestType_Shutdown", resourceCulture);
            }
        }

        public static string Text_RequestType_Snapshot {
            get {
                return ResourceManager.GetString("Text_RequestType_Snapshot", resourceCulture);
            }
        }

        public static string Text_RequestType_Startup {
            get {
                return ResourceManager.GetString("Text_RequestType_Startup", resourceCulture);
            }
        }

        public static string Text_RequestType_Suspend {
            get {
                return ResourceManager.GetString("Text_RequestType_Suspend", resourceCulture);
            }
        }

        public static string Text_ResourcePoolCapacity {
            get {
                return ResourceManager.GetString("Text_ResourcePoolCapacity", resourceCulture);
            }
        }

        public static string Text_RunningStatus_Off {
            get {
                return ResourceManager.GetString("Text_RunningStatus_Off", resourceCulture);
            }
        }

        public static string Text_RunningStatus_On {
            get {
                return ResourceManager.GetString("Text_RunningStatus_On", resourceCulture);
            }
        }
    }
}
