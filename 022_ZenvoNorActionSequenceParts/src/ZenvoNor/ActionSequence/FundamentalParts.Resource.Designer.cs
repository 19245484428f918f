namespace ZenvoNor.ActionSequence {
    internal partial class Resource {

        internal static string ReleaseIPAddress_PartsDescription {
            get {
                return ResourceManager.GetString("ReleaseIPAddress_PartsDescription", resourceCulture);
            }
        }

        internal static string RemoveTemporaryDirectory_Param_Input {
            get {
                return ResourceManager.GetString("RemoveTemporaryDirectory_Param_Input", resourceCulture);
            }
        }

        internal static string RemoveTemporaryDirectory_PartsDescription {
            get {
                return ResourceManager.GetString("RemoveTemporaryDirectory_PartsDescription", resourceCulture);
            }
        }

        internal static string ReplicaNameIsOver {
            get {
                return ResourceManager.GetString("ReplicaNameIsOver", resourceCulture);
            }
        }

        internal static string RequestDownloadFile_Param_Contents {
            get {
                return ResourceManager.GetString("RequestDownloadFile_Param_Contents", resourceCulture);
            }
        }

        internal static string RequestDownloadFile_Param_Ticket {
            get {
                return ResourceManager.GetString("RequestDownloadFile_Param_Ticket", resourceCulture);
            }
        }

        internal static string RequestDownloadFile_PartsDescription {
            get {
                return ResourceManager.GetString("RequestDownloadFile_PartsDescription", resourceCulture);
            }
        }

        internal static string Reset_RequestOnly {
            get {
                return ResourceManager.GetString("Reset_RequestOnly", resourceCulture);
            }
        }

        internal static string ResetTarget_PartsDescription {
            get {
                return ResourceManager.GetString("ResetTarget_PartsDescription", resourceCulture);
            }
        }

        internal static string RevertSnapshot {
            get {
                return ResourceManager.GetString("RevertSnapshot", resourceCulture);
            }
        }

        internal static string RevertSnapshot_PartsDescription {
            get {
                return ResourceManager.GetString("RevertSnapshot_PartsDescription", resourceCulture);
            }
        }

        internal static string RunScenario_NotSupport {
            get {
                return ResourceManager.GetString("RunScenario_NotSupport", resourceCulture);
            }
        }

        internal static string ScanDatastore_Fail {
            get {
                return ResourceManager.GetString("ScanDatastore_Fail", resourceCulture);
            }
        }

        internal static string ScanDatastore_Param_DATASTOREINFO {
            get {
                return ResourceManager.GetString("ScanDatastore_Param_DATASTOREINFO", resourceCulture);
            }
        }

        internal static string ScanDatastore_Param_ISIGNORENOTSUPPORTED {
            get {
                return ResourceManager.GetString("ScanDatastore_Param_ISIGNORENOTSUPPORTED", resourceCulture);
            }
        }

        internal static string ScanDatastore_Param_VMSERVERMACHINE {
            get {
                return ResourceManager.GetString("ScanDatastore_Param_VMSERVERMACHINE", resourceCulture);
            }
        }

        internal static string ScanDatastore_PartsDescription {
            get {
                return ResourceManager.GetString("ScanDatastore_PartsDescription", resourceCulture);
            }
        }

        internal static string Search_Abort {
            get {
                return ResourceManager.GetString("Search_Abort", resourceCulture);
            }
        }

        internal static string Search_AbortCount {
            get {
                return ResourceManager.GetString("Search_AbortCount", resourceCulture);
            }
        }

        internal static string Search_AddError {
            get {
                return ResourceManager.GetString("Search_AddError", resourceCulture);
            }
        }

        internal static string Search_AddPhase1 {
            get {
                return ResourceManager.GetString("Search_AddPhase1", resourceCulture);
            }
        }

        internal static string Search_AddPhase2 {
            get {
                return ResourceManager.GetString("Search_AddPhase2", resourceCulture);
            }
        }

        internal static string Search_AddPhase3 {
            get {
                return ResourceManager.GetString("Search_AddPhase3", resourceCulture);
            }
        }

        internal static string Search_CantConnectStorage {
            get {
                return ResourceManager.GetString("Search_CantConnectStorage", resourceCulture);
            }
        }

        internal static string Search_ChangePhase1 {
            get {
                return ResourceManager.GetString("Search_ChangePhase1", resourceCulture);
            }
        }

        internal static string Search_CheckTypeA {
            get {
                return ResourceManager.GetString("Search_CheckTypeA", resourceCulture);
            }
        }

        internal static string Search_CheckTypeA2 {
            get {
                return ResourceManager.GetString("Search_CheckTypeA2", resourceCulture);
            }
        }

        internal static string Search_CheckTypeA3 {
            get {
                return ResourceManager.GetString("Search_CheckTypeA3", resourceCulture);
            }
        }

        internal static string Search_CheckTypeB {
            get {
                return ResourceManager.GetString("Search_CheckTypeB", resourceCulture);
            }
        }

        internal static string Search_CheckTypeD {
            get {
                return ResourceManager.GetString("Search_CheckTypeD", resourceCulture);
            }
        }

        internal static string Search_CheckTypeOff {
            get {
                return ResourceManager.GetString("Search_CheckTypeOff", resourceCulture);
            }
        }

        internal static string Search_CheckTypeOn {
            get {
                return ResourceManager.GetString("Search_CheckTypeOn", resourceCulture);
            }
        }

        internal static string Search_CreateVMPhase1 {
            get {
                return ResourceManager.GetString("Search_CreateVMPhase1", resourceCulture);
            }
        }

        internal static string Search_DeletePending {
            get {
                return ResourceManager.GetString("Search_DeletePending", resourceCulture);
            }
        }

        internal static string Search_DeletePhase1 {
            get {
                return ResourceManager.GetString("Search_DeletePhase1", resourceCulture);
            }
        }

        internal static string Search_DeletePhase2 {
            get {
                return ResourceManager.GetString("Search_DeletePhase2", resourceCulture);
            }
        }

        internal static string Search_DeleteVMPhase1 {
            get {
                return ResourceManager.GetString("Search_DeleteVMPhase1", resourceCulture);
            }
        }

        internal static string Search_Error {
            get {
                return ResourceManager.GetString("Search_Error", resourceCulture);
            }
        }

        internal static string Search_ErrorMax {
            get {
                return ResourceManager.GetString("Search_ErrorMax", resourceCulture);
            }
        }

        internal static string Search_ErrorMaxForVM {
            get {
                return ResourceManager.GetString("Search_ErrorMaxForVM", resourceCulture);
            }
        }

        internal static string Search_ErrorMin {
            get {
                return ResourceManager.GetString("Search_ErrorMin", resourceCulture);
            }
        }

        internal static string Search_ErrorMultiGroup {
            get {
                return ResourceManager.GetString("Search_ErrorMultiGroup", resourceCulture);
            }
        }

        internal static string Search_ErrorMultiGroupPool {
            get {
                return ResourceManager.GetString("Search_ErrorMultiGroupPool", resourceCulture);
            }
        }

        internal static string Search_ErrorOwnGroup {
            get {
                return ResourceManager.GetString("Search_ErrorOwnGroup", resourceCulture);
            }
        }

        internal static string Search_ErrorOwnGroupPool {
            get {
                return ResourceManager.GetString("Search_ErrorOwnGroupPool", resourceCulture);
            }
        }

        internal static string Search_ErrorPoweronMultiGroup {
            get {
                return ResourceManager.GetString("Search_ErrorPoweronMultiGroup", resourceCulture);
            }
        }

        internal static string Search_ErrorPoweronOwnGroup {
            get {
                return ResourceManager.GetString("Search_ErrorPoweronOwnGroup", resourceCulture);
            }
        }

        internal static string Search_ErrorShutdownMultiGroup {
            get {
                return ResourceManager.GetString("Search_ErrorShutdownMultiGroup", resourceCulture);
            }
        }

        internal static string Search_ErrorShutdownOwnGroup {
            get {
                return ResourceManager.GetString("Search_ErrorShutdownOwnGroup", resourceCulture);
            }
        }

        internal static string Search_FaildToGetPSFromLS {
            get {
                return ResourceManager.GetString("Search_FaildToGetPSFromLS", resourceCulture);
            }
        }

        internal static string Search_FailedToGetMachineInfo {
            get {
                return ResourceManager.GetString("Search_FailedToGetMachineInfo", resourceCulture);
            }
        }

        internal static string Search_FailedToGetModelGroup {
            get {
                return ResourceManager.GetString("Search_FailedToGetModelGroup", resourceCulture);
            }
        }

        internal static string Search_FailedToGetModelInfo {
            get {
                return ResourceManager.GetString("Search_FailedToGetModelInfo", resourceCulture);
            }
        }

        internal static string Search_FailedToStore {
            get {
                return ResourceManager.GetString("Search_FailedToStore", resourceCulture);
            }
        }

        internal static string Search_FailToGetGroupFromModel {
            get {
                return ResourceManager.GetString("Search_FailToGetGroupFromModel", resourceCulture);
            }
        }

        internal static string Search_Faulted {
            get {
                return ResourceManager.GetString("Search_Faulted", resourceCulture);
            }
        }

        internal static string Search_Inprocess {
            get {
                return ResourceManager.GetString("Search_Inprocess", resourceCulture);
            }
        }

        internal static string Search_LockFail {
            get {
                return ResourceManager.GetString("Search_LockFail", resourceCulture);
            }
        }

        internal static string Search_Maintenance {
            get {
                return ResourceManager.GetString("Search_Maintenance", resourceCulture);
            }
        }

        internal static string Search_Managed {
            get {
                return ResourceManager.GetString("Search_Managed", resourceCulture);
            }
        }

        internal static string Search_MaxCount {
            get {
                return ResourceManager.GetString("Search_MaxCount", resourceCulture);
            }
        }

        internal static string Search_MinCount {
            get {
                return ResourceManager.GetString("Search_MinCount", resourceCulture);
            }
        }

        internal static string Search_NoMachineInOwnGroupPool {
            get {
                return ResourceManager.GetString("Search_NoMachineInOwnGroupPool", resourceCulture);
            }
        }

        internal static string Search_NotExist {
            get {
                return ResourceManager.GetString("Search_NotExist", resourceCulture);
            }
        }

        internal static string Search_NotExistTemplate {
            get {
                return ResourceManager.GetString("Search_NotExistTemplate", resourceCulture);
            }
        }

        internal static string Search_NotExistUnsedSrvdef {
            get {
                return ResourceManager.GetString("Search_NotExistUnsedSrvdef", resourceCulture);
            }
        }

        internal static string Search_NothaveHBA {
            get {
                return ResourceManager.GetString("Search_NothaveHBA", resourceCulture);
            }
        }

        internal static string Search_NotMatchSrvDef {
            get {
                return ResourceManager.GetString("Search_NotMatchSrvDef", resourceCulture);
            }
        }

        internal static string Search_NotModelGroup {
            get {
                return ResourceManager.GetString("Search_NotModelGroup", resourceCulture);
            }
        }

        internal static string Search_PowerOff {
            get {
                return ResourceManager.GetString("Search_PowerOff", resourceCulture);
            }
        }

        internal static string Search_PowerOn {
            get {
                return ResourceManager.GetString("Search_PowerOn", resourceCulture);
            }
        }

        internal static string Search_PoweronMultiGroup {
            get {
                return ResourceManager.GetString("Search_PoweronMultiGroup", resourceCulture);
            }
        }

        internal static string Search_PoweronOwnGroup {
            get {
                return ResourceManager.GetString("Search_PoweronOwnGroup", resourceCulture);
            }
        }

        internal static string Search_PowerPhase1 {
            get {
                return ResourceManager.GetString("Search_PowerPhase1", resourceCulture);
            }
        }

        internal static string Search_ReplacePhase1 {
            get {
                return ResourceManager.GetString("Search_ReplacePhase1", resourceCulture);
            }
        }

        internal static string Search_ReplacePhase2 {
            get {
                return ResourceManager.GetString("Search_ReplacePhase2", resourceCulture);
            }
        }

        internal static string Search_ReplacePhase3 {
            get {
                return ResourceManager.GetString("Search_ReplacePhase3", resourceCulture);
            }
        }

        internal static string Search_ServerConditionError {
            get {
                return ResourceManager.GetString("Search_ServerConditionError", resourceCulture);
            }
        }

        internal static string Search_ServerListError {
            get {
                return ResourceManager.GetString("Search_ServerListError", resourceCulture);
            }
        }

        internal static string Search_ShutdownMultiGroup {
            get {
                return ResourceManager.GetString("Search_ShutdownMultiGroup", resourceCulture);
            }
        }

        internal static string Search_ShutdownOwnGroup {
            get {
                return ResourceManager.GetString("Search_ShutdownOwnGroup", resourceCulture);
            }
        }

        internal static string Search_VMSError {
            get {
                return ResourceManager.GetString("Search_VMSError", resourceCulture);
            }
        }

        internal static string SetDataCenter_Fail {
            get {
                return ResourceManager.GetString("SetDataCenter_Fail", resourceCulture);
            }
        }

        internal static string SetDataCenter_NotSupport {
            get {
                return ResourceManager.GetString("SetDataCenter_NotSupport", resourceCulture);
            }
        }

        internal static string SetDataCenter_Param_DATACENTER {
            get {
                return ResourceManager.GetString("SetDataCenter_Param_DATACENTER", resourceCulture);
            }
        }

        internal static string SetDataCenter_PartsDescription {
            get {
                return ResourceManager.GetString("SetDataCenter_PartsDescription", resourceCulture);
            }
        }

        internal static string SetDegradedStatus_ParamDescription_Machine {
            get {
                return ResourceManager.GetString("SetDegradedStatus_ParamDescription_Machine", resourceCulture);
            }
        }

        internal static string SetDegradedStatus_PartsDescription {
            get {
                return ResourceManager.GetString("SetDegradedStatus_PartsDescription", resourceCulture);
            }
        }

        internal static string SetDeviceVlan_ParamDescription_Machine {
            get {
                return ResourceManager.GetString("SetDeviceVlan_ParamDescription_Machine", resourceCulture);
            }
        }

        internal static string SetDeviceVlan_ParamDescription_ServerGroup {
            get {
                return ResourceManager.GetString("SetDeviceVlan_ParamDescription_ServerGroup", resourceCulture);
            }
        }

        internal static string SetDeviceVlan_PartsDescription {
            get {
                return ResourceManager.GetString("SetDeviceVlan_PartsDescription", resourceCulture);
            }
        }

        internal static string SetDeviceVlan_Warning_CouldNotConnect {
            get {
                return ResourceManager.GetString("SetDeviceVlan_Warning_CouldNotConnect", resourceCulture);
            }
        }

        internal static string SetDeviceVlan_Warning_CouldNotDisconnect {
            get {
                return ResourceManager.GetString("SetDeviceVlan_Warning_CouldNotDisconnect", resourceCulture);
            }
        }

        internal static string SetDeviceVlan_Warning_NotFoundDeviceVLAN {
            get {
                return ResourceManager.GetString("SetDeviceVlan_Warning_NotFoundDeviceVLAN", resourceCulture);
            }
        }

        internal static string SetFaultedStatus_ParamDescription_Machine {
            get {
                return ResourceManager.GetString("SetFaultedStatus_ParamDescription_Machine", resourceCulture);
            }
        }

        internal static string SetFaultedStatus_PartsDescription {
            get {
                return ResourceManager.GetString("SetFaultedStatus_PartsDescription", resourceCulture);
            }
        }

        internal static string SetHba_NotSupport {
            get {
                return ResourceManager.GetString("SetHba_NotSupport", resourceCulture);
            }
        }

        internal static string SetHba_ParamDescription_DiskController {
            get {
                return ResourceManager.GetString("SetHba_ParamDescription_DiskController", resourceCulture);
            }
        }

        internal static string SetHba_ParamDescription_Hba {
            get {
                return ResourceManager.GetString("SetHba_ParamDescription_Hba", resourceCulture);
            }
        }

        internal static string SetHba_PartsDescription {
            get {
                return ResourceManager.GetString("SetHba_PartsDescription", resourceCulture);
            }
        }

        internal static string SetMaintenanceStatus_NotSupport {
            get {
                return ResourceManager.GetString("SetMaintenanceStatus_NotSupport", resourceCulture);
            }
        }

        internal static string SetMaintenanceStatus_ParamDescription_DiskMoveOption {
            get {
                return ResourceManager.GetString("SetMaintenanceStatus_ParamDescription_DiskMoveOption", resourceCulture);
            }
        }

        internal static string SetMaintenanceStatus_ParamDescription_Machine {
            get {
                return ResourceManager.GetString("SetMaintenanceStatus_ParamDescription_Machine", resourceCulture);
            }
        }

        internal static string SetMaintenanceStatus_ParamDescription_MachineStatusMode {
            get {
                return ResourceManager.GetString("SetMaintenanceStatus_ParamDescription_MachineStatusMode", resourceCulture);
            }
        }

        internal static string SetMaintenanceStatus_ParamDescription_MaintenanceOnwer {
            get {
                return ResourceManager.GetString("SetMaintenanceStatus_ParamDescription_MaintenanceOnwer", resourceCulture);
            }
        }

        internal static string SetMaintenanceStatus_ParamDescription_MaintenanceOnwerSet {
            get {
                return ResourceManager.GetString("SetMaintenanceStatus_ParamDescription_MaintenanceOnwerSet", resourceCulture);
            }
        }

        internal static string SetMaintenanceStatus_PartsDescription {
            get {
                return ResourceManager.GetString("SetMaintenanceStatus_PartsDescription", resourceCulture);
            }
        }

        internal static string SetManagerConnectionStatus_TimeOut {
            get {
                return ResourceManager.GetString("SetManagerConnectionStatus_TimeOut", resourceCulture);
            }
        }

        internal static string SetManagerConnectionStatus_Warning {
            get {
                return ResourceManager.GetString("SetManagerConnectionStatus_Warning", resourceCulture);
            }
        }

        internal static string SetReadyStatus_ParamDescription_Machine {
            get {
                return ResourceManager.GetString("SetReadyStatus_ParamDescription_Machine", resourceCulture);
            }
        }

        internal static string SetReadyStatus_PartsDescription {
            get {
                return ResourceManager.GetString("SetReadyStatus_PartsDescription", resourceCulture);
            }
        }

        internal static string SetStatus_InsufficientLicenses {
            get {
                return ResourceManager.GetString("SetStatus_InsufficientLicenses", resourceCulture);
            }
        }

        internal static string SetStatus_PartsDescription {
            get {
                return ResourceManager.GetString("SetStatus_PartsDescription", resourceCulture);
            }
        }

        internal static string SetVirtualMachine_AddRdmCheck {
            get {
                return ResourceManager.GetString("SetVirtualMachine_AddRdmCheck", resourceCulture);
            }
        }

        internal static string SetVirtualMachine_CannotSetCost {
            get {
                return ResourceManager.GetString("SetVirtualMachine_CannotSetCost", resourceCulture);
            }
        }

        internal static string SetVirtualMachine_Fail {
            get {
                return ResourceManager.GetString("SetVirtualMachine_Fail", resourceCulture);
            }
        }

        internal static string SetVirtualMachine_NotSupport {
            get {
                return ResourceManager.GetString("SetVirtualMachine_NotSupport", resourceCulture);
            }
        }

        internal static string SetVirtualMachine_Param_MachineProfile {
            get {
                return ResourceManager.GetString("SetVirtualMachine_Param_MachineProfile", resourceCulture);
            }
        }

        internal static string SetVirtualMachine_Param_TARGET_VM {
            get {
                return ResourceManager.GetString("SetVirtualMachine_Param_TARGET_VM", resourceCulture);
            }
        }

        internal static string SetVirtualMachine_PartsDescription {
            get {
                return ResourceManager.GetString("SetVirtualMachine_PartsDescription", resourceCulture);
            }
        }

        internal static string SetVirtualMachine_SetCostOK_FailOperation {
            get {
                return ResourceManager.GetString("SetVirtualMachine_SetCostOK_FailOperation", resourceCulture);
            }
        }

        internal static string SetVirtualMachineNetwork_Fail {
            get {
                return ResourceManager.GetString("SetVirtualMachineNetwork_Fail", resourceCulture);
            }
        }

        internal static string SetVirtualMachineNetwork_InvalidMachine {
            get {
                return ResourceManager.GetString("SetVirtualMachineNetwork_InvalidMachine", resourceCulture);
            }
        }

        internal static string SetVirtualMachineNetwork_NotSupport {
            get {
                return ResourceManager.GetString("SetVirtualMachineNetwork_NotSupport", resourceCulture);
            }
        }

        internal static string SetVirtualMachineNetwork_NoVirtualNetworkDefinition {
            get {
                return ResourceManager.GetString("SetVirtualMachineNetwork_NoVirtualNetworkDefinition", resourceCulture);
            }
        }

        internal static string SetVirtualMachineNetwork_NoVMNic {
            get {
                return ResourceManager.GetString("SetVirtualMachineNetwork_NoVMNic", resourceCulture);
            }
        }

        internal static string SetVirtualMachineNetwork_PartsDescription {
            get {
                return ResourceManager.GetString("SetVirtualMachineNetwork_PartsDescription", resourceCulture);
            }
        }

        internal static string SetVirtualNetwork_Part_ServerDefinition {
            get {
                return ResourceManager.GetString("SetVirtualNetwork_Part_ServerDefinition", resourceCulture);
            }
        }

        internal static string SetVirtualNetwork_Part_SrcVMServer {
            get {
                return ResourceManager.GetString("SetVirtualNetwork_Part_SrcVMServer", resourceCulture);
            }
        }

        internal static string SetVirtualNetwork_PartsDescription {
            get {
                return ResourceManager.GetString("SetVirtualNetwork_PartsDescription", resourceCulture);
            }
        }

        internal static string SetVirtualTenantNetwork_Error_NotSupport {
            get {
                return ResourceManager.GetString("SetVirtualTenantNetwork_Error_NotSupport", resourceCulture);
            }
        }

        internal static string SetVirtualTenantNetwork_Fail {
            get {
                return ResourceManager.GetString("SetVirtualTenantNetwork_Fail", resourceCulture);
            }
        }

        internal static string SetVirtualTenantNetwork_ParamDescription_Model {
            get {
                return ResourceManager.GetString("SetVirtualTenantNetwork_ParamDescription_Model", resourceCulture);
            }
        }

        internal static string SetVirtualTenantNetwork_PartsDescription {
            get {
                return ResourceManager.GetString("SetVirtualTenantNetwork_PartsDescription", resourceCulture);
            }
        }

        internal static string SetVMCostAtRunning_CannotGetDefaultCost {
            get {
                return ResourceManager.GetString("SetVMCostAtRunning_CannotGetDefaultCost", resourceCulture);
            }
        }

        internal static string SetVMCostAtRunning_CapacityOver {
            get {
                return ResourceManager.GetString("SetVMCostAtRunning_CapacityOver", resourceCulture);
            }
        }

        internal static string SetVMCostAtRunning_PartsDescription {
            get {
                return ResourceManager.GetString("SetVMCostAtRunning_PartsDescription", resourceCulture);
            }
        }

        internal static string SetVMCostAtRunning_VMNoRelation {
            get {
                return ResourceManager.GetString("SetVMCostAtRunning_VMNoRelation", resourceCulture);
            }
        }

        internal static string Shutdown_AlreadyDoneBecauseNotResponding {
            get {
                return ResourceManager.GetString("Shutdown_AlreadyDoneBecauseNotResponding", resourceCulture);
            }
        }

        internal static string Shutdown_CannotWaitUntilPowerOff {
            get {
                return ResourceManager.GetString("Shutdown_CannotWaitUntilPowerOff", resourceCulture);
            }
        }

        internal static string Shutdown_FailedToGetPowerStatus {
            get {
                return ResourceManager.GetString("Shutdown_FailedToGetPowerStatus", resourceCulture);
            }
        }

        internal static string ShutdownTarget_PartsDescription {
            get {
                return ResourceManager.GetString("ShutdownTarget_PartsDescription", resourceCulture);
            }
        }

        internal static string SnapshotControlBase_ParamSNAPSHOT {
            get {
                return ResourceManager.GetString("SnapshotControlBase_ParamSNAPSHOT", resourceCulture);
            }
        }

        internal static string SnapshotControlBase_ParamVM {
            get {
                return ResourceManager.GetString("SnapshotControlBase_ParamVM", resourceCulture);
            }
        }

        internal static string SnapshotDeleteAllOperationFailed {
            get {
                return ResourceManager.GetString("SnapshotDeleteAllOperationFailed", resourceCulture);
            }
        }

        internal static string SnapshotOperationFailed {
            get {
                return ResourceManager.GetString("SnapshotOperationFailed", resourceCulture);
            }
        }

        internal static string Startup_CannotWaitUntilOSOn {
            get {
                return ResourceManager.GetString("Startup_CannotWaitUntilOSOn", resourceCulture);
            }
        }

        internal static string Startup_WaitUntilOSOn {
            get {
                return ResourceManager.GetString("Startup_WaitUntilOSOn", resourceCulture);
            }
        }

        internal static string StartupTarget_PartsDescription {
            get {
                return ResourceManager.GetString("StartupTarget_PartsDescription", resourceCulture);
            }
        }

        internal static string SuspendTarget_PartsDescription {
            get {
                return ResourceManager.GetString("SuspendTarget_PartsDescription", resourceCulture);
            }
        }

        internal static string SyncLDAPUser_ParamDescription_SyncLDAPUserInfo {
            get {
                return ResourceManager.GetString("SyncLDAPUser_ParamDescription_SyncLDAPUserInfo", resourceCulture);
            }
        }

        internal static string SyncLDAPUser_PartsDescription {
            get {
                return ResourceManager.GetString("SyncLDAPUser_PartsDescription", resourceCulture);
            }
        }

        internal static string SyncLogicalMachineProfile_PartsDescription {
            get {
                return ResourceManager.GetString("SyncLogicalMachineProfile_PartsDescription", resourceCulture);
            }
        }

        internal static string SyncLogicalMachineProfile_Warn_NotfoundHba {
            get {
                return ResourceManager.GetString("SyncLogicalMachineProfile_Warn_NotfoundHba", resourceCulture);
            }
        }

        internal static string SyncLogicalMachineProfile_Warn_UpdateSetting {
            get {
                return ResourceManager.GetString("SyncLogicalMachineProfile_Warn_UpdateSetting", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_DeploykindNotOnline {
            get {
                return ResourceManager.GetString("SysDeploymentServer_DeploykindNotOnline", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_deploylineUnknown {
            get {
                return ResourceManager.GetString("SysDeploymentServer_deploylineUnknown", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_DpmNonRegistered {
            get {
                return ResourceManager.GetString("SysDeploymentServer_DpmNonRegistered", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_FailedToRegisterMachineToImage {
            get {
                return ResourceManager.GetString("SysDeploymentServer_FailedToRegisterMachineToImage", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_noList {
            get {
                return ResourceManager.GetString("SysDeploymentServer_noList", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_NoScenarioDeploylineNothingConcerned {
            get {
                return ResourceManager.GetString("SysDeploymentServer_NoScenarioDeploylineNothingConcerned", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_NotFoundDifferenceDistribution {
            get {
                return ResourceManager.GetString("SysDeploymentServer_NotFoundDifferenceDistribution", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_NotFoundGroup {
            get {
                return ResourceManager.GetString("SysDeploymentServer_NotFoundGroup", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_NotFoundServerDefinition {
            get {
                return ResourceManager.GetString("SysDeploymentServer_NotFoundServerDefinition", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_NotReleaseDistribution {
            get {
                return ResourceManager.GetString("SysDeploymentServer_NotReleaseDistribution", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_PartsDescription {
            get {
                return ResourceManager.GetString("SysDeploymentServer_PartsDescription", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_SoftwareIsNotSpecified {
            get {
                return ResourceManager.GetString("SysDeploymentServer_SoftwareIsNotSpecified", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_StatusDescription_EndDistribute {
            get {
                return ResourceManager.GetString("SysDeploymentServer_StatusDescription_EndDistribute", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_StatusDescription_FailDistribute {
            get {
                return ResourceManager.GetString("SysDeploymentServer_StatusDescription_FailDistribute", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_StatusDescription_FailDistributeAndContinue {
            get {
                return ResourceManager.GetString("SysDeploymentServer_StatusDescription_FailDistributeAndContinue", resourceCulture);
            }
        }

        internal static string SysDeploymentServer_StatusDescription_StartDistribute {
            get {
                return ResourceManager.GetString("SysDeploymentServer_StatusDescription_StartDistribute", resourceCulture);
            }
        }

        internal static string SysDeploymentServerGroupAll_Fail {
            get {
                return ResourceManager.GetString("SysDeploymentServerGroupAll_Fail", resourceCulture);
            }
        }

        internal static string SysDeploymentServerGroupAll_LockError {
            get {
                return ResourceManager.GetString("SysDeploymentServerGroupAll_LockError", resourceCulture);
            }
        }

        internal static string SysDeploymentServerGroupAll_NotRunningMachine {
            get {
                return ResourceManager.GetString("SysDeploymentServerGroupAll_NotRunningMachine", resourceCulture);
            }
        }

        internal static string SysDeploymentServerGroupAll_PartsDescription {
            get {
                return ResourceManager.GetString("SysDeploymentServerGroupAll_PartsDescription", resourceCulture);
            }
        }

        internal static string SysDeploymentServerGroupSequential_NotRunningMachine {
            get {
                return ResourceManager.GetString("SysDeploymentServerGroupSequential_NotRunningMachine", resourceCulture);
            }
        }

        internal static string SysDeploymentServerGroupSequential_PartsDescription {
            get {
                return ResourceManager.GetString("SysDeploymentServerGroupSequential_PartsDescription", resourceCulture);
            }
        }

        internal static string Target_Machine {
            get {
                return ResourceManager.GetString("Target_Machine", resourceCulture);
            }
        }

        internal static string Target_NotSupported {
            get {
                return ResourceManager.GetString("Target_NotSupported", resourceCulture);
            }
        }

        internal static string TemplateIdIsAlreadyExist {
            get {
                return ResourceManager.GetString("TemplateIdIsAlreadyExist", resourceCulture);
            }
        }

        internal static string TemplateIsAlreadyExist {
            get {
                return ResourceManager.GetString("TemplateIsAlreadyExist", resourceCulture);
            }
        }

        internal static string TemplateIsAlreadyProcessing {
            get {
                return ResourceManager.GetString("TemplateIsAlreadyProcessing", resourceCulture);
            }
        }

        internal static string TotalInvestigation_GUICheckNotRecover {
            get {
                return ResourceManager.GetString("TotalInvestigation_GUICheckNotRecover", resourceCulture);
            }
        }

        internal static string TotalInvestigation_GUICheckRecover {
            get {
                return ResourceManager.GetString("TotalInvestigation_GUICheckRecover", resourceCulture);
            }
        }

        internal static string TotalInvestigation_ParamDescription_ActionType {
            get {
                return ResourceManager.GetString("TotalInvestigation_ParamDescription_ActionType", resourceCulture);
            }
        }
    }
}
