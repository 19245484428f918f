namespace ZenvoNor.ActionSequence {
    internal partial class Resource {
        
        internal static string CreateLogicalMachine_Failed_NotFoundDPM {
            get {
                return ResourceManager.GetString("CreateLogicalMachine_Failed_NotFoundDPM", resourceCulture);
            }
        }
        
        internal static string CreateLogicalMachine_Failed_RunningHost {
            get {
                return ResourceManager.GetString("CreateLogicalMachine_Failed_RunningHost", resourceCulture);
            }
        }
        
        internal static string CreateLogicalMachine_PartsDescription {
            get {
                return ResourceManager.GetString("CreateLogicalMachine_PartsDescription", resourceCulture);
            }
        }
        
        internal static string CreateMachine_NotSupport {
            get {
                return ResourceManager.GetString("CreateMachine_NotSupport", resourceCulture);
            }
        }
        
        internal static string CreateMachineAccount_Already {
            get {
                return ResourceManager.GetString("CreateMachineAccount_Already", resourceCulture);
            }
        }
        
        internal static string CreateMachineAccount_create {
            get {
                return ResourceManager.GetString("CreateMachineAccount_create", resourceCulture);
            }
        }
        
        internal static string CreateMachineAccount_overwrite {
            get {
                return ResourceManager.GetString("CreateMachineAccount_overwrite", resourceCulture);
            }
        }
        
        internal static string CreateMachineAccount_ParamDescription_IsOverwrite {
            get {
                return ResourceManager.GetString("CreateMachineAccount_ParamDescription_IsOverwrite", resourceCulture);
            }
        }
        
        internal static string CreateMasterReplicaUnit_NotSupportFixedReplica {
            get {
                return ResourceManager.GetString("CreateMasterReplicaUnit_NotSupportFixedReplica", resourceCulture);
            }
        }
        
        internal static string CreateSnapshot {
            get {
                return ResourceManager.GetString("CreateSnapshot", resourceCulture);
            }
        }
        
        internal static string CreateSnapshot_PartsDescription {
            get {
                return ResourceManager.GetString("CreateSnapshot_PartsDescription", resourceCulture);
            }
        }
        
        internal static string CreateTemplate_AlreadyCreated {
            get {
                return ResourceManager.GetString("CreateTemplate_AlreadyCreated", resourceCulture);
            }
        }
        
        internal static string CreateTemplate_CannotSetCost {
            get {
                return ResourceManager.GetString("CreateTemplate_CannotSetCost", resourceCulture);
            }
        }
        
        internal static string CreateTemplate_Fail {
            get {
                return ResourceManager.GetString("CreateTemplate_Fail", resourceCulture);
            }
        }
        
        internal static string CreateTemplate_NotSupport {
            get {
                return ResourceManager.GetString("CreateTemplate_NotSupport", resourceCulture);
            }
        }
        
        internal static string CreateTemplate_PartsDescription {
            get {
                return ResourceManager.GetString("CreateTemplate_PartsDescription", resourceCulture);
            }
        }
        
        internal static string CreateTemplate_SourceVMOnFail {
            get {
                return ResourceManager.GetString("CreateTemplate_SourceVMOnFail", resourceCulture);
            }
        }
        
        internal static string CreateTemporaryDirectory_Param_Output {
            get {
                return ResourceManager.GetString("CreateTemporaryDirectory_Param_Output", resourceCulture);
            }
        }
        
        internal static string CreateTemporaryDirectory_PartsDescription {
            get {
                return ResourceManager.GetString("CreateTemporaryDirectory_PartsDescription", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_AddressConflict {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_AddressConflict", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_CannotRegisterHistory {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_CannotRegisterHistory", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_CannotSetCost {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_CannotSetCost", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_CannotSetExecute {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_CannotSetExecute", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_CannotSetMaintenance {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_CannotSetMaintenance", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_CapacityOver {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_CapacityOver", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_CapacityOverRollBackFailed {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_CapacityOverRollBackFailed", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_DatastoreLock {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_DatastoreLock", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_DuplicateName {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_DuplicateName", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_Fail {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_Fail", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_InvalidTemplateSetting {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_InvalidTemplateSetting", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_LinkCloneTypeMixed {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_LinkCloneTypeMixed", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_LockFail {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_LockFail", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_NoRegisterDPMRestoreScneario {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_NoRegisterDPMRestoreScneario", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_NoRegisterMachineToDPM {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_NoRegisterMachineToDPM", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_NotSupport {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_NotSupport", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_PartsDescription {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_PartsDescription", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_VMServerInvalid {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_VMServerInvalid", resourceCulture);
            }
        }
        
        internal static string CreateVirtualMachine_VMServerLock {
            get {
                return ResourceManager.GetString("CreateVirtualMachine_VMServerLock", resourceCulture);
            }
        }
        
        internal static string CreateVLAN_NotSupport {
            get {
                return ResourceManager.GetString("CreateVLAN_NotSupport", resourceCulture);
            }
        }
        
        internal static string CreateVLAN_ParamDescription_DevicePort {
            get {
                return ResourceManager.GetString("CreateVLAN_ParamDescription_DevicePort", resourceCulture);
            }
        }
        
        internal static string CreateVLAN_ParamDescription_DeviceVlan {
            get {
                return ResourceManager.GetString("CreateVLAN_ParamDescription_DeviceVlan", resourceCulture);
            }
        }
        
        internal static string CreateVLAN_ParamDescription_NetworkDevice {
            get {
                return ResourceManager.GetString("CreateVLAN_ParamDescription_NetworkDevice", resourceCulture);
            }
        }
        
        internal static string CreateVLAN_PartsDescription {
            get {
                return ResourceManager.GetString("CreateVLAN_PartsDescription", resourceCulture);
            }
        }
        
        internal static string CreateVLANBind_CannotBindPortToVlan {
            get {
                return ResourceManager.GetString("CreateVLANBind_CannotBindPortToVlan", resourceCulture);
            }
        }
        
        internal static string CreateVLANBind_NotSupport {
            get {
                return ResourceManager.GetString("CreateVLANBind_NotSupport", resourceCulture);
            }
        }
        
        internal static string CreateVLANBind_ParamDescription_DevicePort {
            get {
                return ResourceManager.GetString("CreateVLANBind_ParamDescription_DevicePort", resourceCulture);
            }
        }
        
        internal static string CreateVLANBind_ParamDescription_DeviceVlan {
            get {
                return ResourceManager.GetString("CreateVLANBind_ParamDescription_DeviceVlan", resourceCulture);
            }
        }
        
        internal static string CreateVLANBind_ParamDescription_NetworkDevice {
            get {
                return ResourceManager.GetString("CreateVLANBind_ParamDescription_NetworkDevice", resourceCulture);
            }
        }
        
        internal static string CreateVLANBind_PartsDescription {
            get {
                return ResourceManager.GetString("CreateVLANBind_PartsDescription", resourceCulture);
            }
        }
        
        internal static string CreateVSRSBind_NotSupport {
            get {
                return ResourceManager.GetString("CreateVSRSBind_NotSupport", resourceCulture);
            }
        }
        
        internal static string CustomizeVirtualMachine_Cancel {
            get {
                return ResourceManager.GetString("CustomizeVirtualMachine_Cancel", resourceCulture);
            }
        }
        
        internal static string CustomizeVirtualMachine_Fail {
            get {
                return ResourceManager.GetString("CustomizeVirtualMachine_Fail", resourceCulture);
            }
        }
        
        internal static string CustomizeVirtualMachine_InvalidMachine {
            get {
                return ResourceManager.GetString("CustomizeVirtualMachine_InvalidMachine", resourceCulture);
            }
        }
        
        internal static string CustomizeVirtualMachine_NoDuplicateTemplate {
            get {
                return ResourceManager.GetString("CustomizeVirtualMachine_NoDuplicateTemplate", resourceCulture);
            }
        }
        
        internal static string CustomizeVirtualMachine_NoRegisterDPMRestoreScneario {
            get {
                return ResourceManager.GetString("CustomizeVirtualMachine_NoRegisterDPMRestoreScneario", resourceCulture);
            }
        }
        
        internal static string CustomizeVirtualMachine_NoRegisterTemplate {
            get {
                return ResourceManager.GetString("CustomizeVirtualMachine_NoRegisterTemplate", resourceCulture);
            }
        }
        
        internal static string CustomizeVirtualMachine_NotSupport {
            get {
                return ResourceManager.GetString("CustomizeVirtualMachine_NotSupport", resourceCulture);
            }
        }
        
        internal static string CustomizeVirtualMachine_NotSupportTemplate {
            get {
                return ResourceManager.GetString("CustomizeVirtualMachine_NotSupportTemplate", resourceCulture);
            }
        }
        
        internal static string CustomizeVirtualMachine_PartsDescription {
            get {
                return ResourceManager.GetString("CustomizeVirtualMachine_PartsDescription", resourceCulture);
            }
        }
        
#if DUPLICATE_DataRead_InformationNotFound
        // duplicate of 030_ZenvoNor/src/ActionSequence/Resource.Designer.cs
        internal static string DataRead_InformationNotFound {
            get {
                return ResourceManager.GetString("DataRead_InformationNotFound", resourceCulture);
            }
        }
#endif
        
        internal static string DeleteAllSnapshot {
            get {
                return ResourceManager.GetString("DeleteAllSnapshot", resourceCulture);
            }
        }
        
        internal static string DeleteDataCenter_CannotExecute {
            get {
                return ResourceManager.GetString("DeleteDataCenter_CannotExecute", resourceCulture);
            }
        }
        
        internal static string DeleteDataCenter_Fail {
            get {
                return ResourceManager.GetString("DeleteDataCenter_Fail", resourceCulture);
            }
        }
        
        internal static string DeleteDataCenter_NotSupport {
            get {
                return ResourceManager.GetString("DeleteDataCenter_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeleteDataCenter_Param_DATACENTER {
            get {
                return ResourceManager.GetString("DeleteDataCenter_Param_DATACENTER", resourceCulture);
            }
        }
        
        internal static string DeleteDataCenter_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteDataCenter_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteDatastore_Fail {
            get {
                return ResourceManager.GetString("DeleteDatastore_Fail", resourceCulture);
            }
        }
        
        internal static string DeleteDatastore_Param_DATASTORE {
            get {
                return ResourceManager.GetString("DeleteDatastore_Param_DATASTORE", resourceCulture);
            }
        }
        
        internal static string DeleteDatastore_Param_ENABLEUNMOUNT {
            get {
                return ResourceManager.GetString("DeleteDatastore_Param_ENABLEUNMOUNT", resourceCulture);
            }
        }
        
        internal static string DeleteDatastore_Param_VMSERVERMACHINE {
            get {
                return ResourceManager.GetString("DeleteDatastore_Param_VMSERVERMACHINE", resourceCulture);
            }
        }
        
        internal static string DeleteDatastore_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteDatastore_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteDatastore_TemplateExist {
            get {
                return ResourceManager.GetString("DeleteDatastore_TemplateExist", resourceCulture);
            }
        }
        
        internal static string DeleteDatastore_VMExist {
            get {
                return ResourceManager.GetString("DeleteDatastore_VMExist", resourceCulture);
            }
        }
        
        internal static string DeleteDatastoreFile_Lock_Datastore {
            get {
                return ResourceManager.GetString("DeleteDatastoreFile_Lock_Datastore", resourceCulture);
            }
        }
        
        internal static string DeleteDatastoreFile_Lock_VMServer {
            get {
                return ResourceManager.GetString("DeleteDatastoreFile_Lock_VMServer", resourceCulture);
            }
        }
        
        internal static string DeleteDatastoreFile_NotSupport {
            get {
                return ResourceManager.GetString("DeleteDatastoreFile_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeleteDatastoreFile_Param_DATASTORE {
            get {
                return ResourceManager.GetString("DeleteDatastoreFile_Param_DATASTORE", resourceCulture);
            }
        }
        
        internal static string DeleteDatastoreFile_Param_FILE {
            get {
                return ResourceManager.GetString("DeleteDatastoreFile_Param_FILE", resourceCulture);
            }
        }
        
        internal static string DeleteDatastoreFile_Param_FOLDER {
            get {
                return ResourceManager.GetString("DeleteDatastoreFile_Param_FOLDER", resourceCulture);
            }
        }
        
        internal static string DeleteDatastoreFile_Param_VMSERVER_MANAGER {
            get {
                return ResourceManager.GetString("DeleteDatastoreFile_Param_VMSERVER_MANAGER", resourceCulture);
            }
        }
        
        internal static string DeleteDatastoreFile_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteDatastoreFile_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteDatastoreFile_SettingMachineProfile {
            get {
                return ResourceManager.GetString("DeleteDatastoreFile_SettingMachineProfile", resourceCulture);
            }
        }
        
        internal static string DeleteDatastoreFile_UsedFile {
            get {
                return ResourceManager.GetString("DeleteDatastoreFile_UsedFile", resourceCulture);
            }
        }
        
        internal static string DeleteDiskArray_NotSupport {
            get {
                return ResourceManager.GetString("DeleteDiskArray_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeleteDiskArray_ParamDescription_DiskArray {
            get {
                return ResourceManager.GetString("DeleteDiskArray_ParamDescription_DiskArray", resourceCulture);
            }
        }
        
        internal static string DeleteDiskArray_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteDiskArray_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteDvsVLAN_Fail {
            get {
                return ResourceManager.GetString("DeleteDvsVLAN_Fail", resourceCulture);
            }
        }
        
        internal static string DeleteDvsVLAN_Param_DeviceVlan {
            get {
                return ResourceManager.GetString("DeleteDvsVLAN_Param_DeviceVlan", resourceCulture);
            }
        }
        
        internal static string DeleteDvsVLAN_Param_NetworkDevice {
            get {
                return ResourceManager.GetString("DeleteDvsVLAN_Param_NetworkDevice", resourceCulture);
            }
        }
        
        internal static string DeleteDvsVLAN_Param_PrivateVlan {
            get {
                return ResourceManager.GetString("DeleteDvsVLAN_Param_PrivateVlan", resourceCulture);
            }
        }
        
        internal static string DeleteDvsVLAN_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteDvsVLAN_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteImage_CannnotInvoke {
            get {
                return ResourceManager.GetString("DeleteImage_CannnotInvoke", resourceCulture);
            }
        }
        
        internal static string DeleteImage_CannnotSupportType {
            get {
                return ResourceManager.GetString("DeleteImage_CannnotSupportType", resourceCulture);
            }
        }
        
        internal static string DeleteImage_CannotDeleteDefaultImage {
            get {
                return ResourceManager.GetString("DeleteImage_CannotDeleteDefaultImage", resourceCulture);
            }
        }
        
        internal static string DeleteImage_Fail {
            get {
                return ResourceManager.GetString("DeleteImage_Fail", resourceCulture);
            }
        }
        
        internal static string DeleteImage_ParamImage {
            get {
                return ResourceManager.GetString("DeleteImage_ParamImage", resourceCulture);
            }
        }
        
        internal static string DeleteImage_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteImage_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteImageReferenceVMExist {
            get {
                return ResourceManager.GetString("DeleteImageReferenceVMExist", resourceCulture);
            }
        }
        
        internal static string DeleteInformation_NotSupport {
            get {
                return ResourceManager.GetString("DeleteInformation_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeleteInformation_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteInformation_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteLoadBalancerGroup_NotSupport {
            get {
                return ResourceManager.GetString("DeleteLoadBalancerGroup_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeleteLoadBalancerGroup_ParamDescription_LoadBalancerGroup {
            get {
                return ResourceManager.GetString("DeleteLoadBalancerGroup_ParamDescription_LoadBalancerGroup", resourceCulture);
            }
        }
        
        internal static string DeleteLoadBalancerGroup_ParamDescription_NetworkDeviceId {
            get {
                return ResourceManager.GetString("DeleteLoadBalancerGroup_ParamDescription_NetworkDeviceId", resourceCulture);
            }
        }
        
        internal static string DeleteLoadBalancerGroup_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteLoadBalancerGroup_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteLogicalMachine_ParamDescription_TargetMachine {
            get {
                return ResourceManager.GetString("DeleteLogicalMachine_ParamDescription_TargetMachine", resourceCulture);
            }
        }
        
        internal static string DeleteLogicalMachine_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteLogicalMachine_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteMachine_NotSupport {
            get {
                return ResourceManager.GetString("DeleteMachine_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeleteMachineAccount_Already {
            get {
                return ResourceManager.GetString("DeleteMachineAccount_Already", resourceCulture);
            }
        }
        
        internal static string DeleteMachineAccount_delete {
            get {
                return ResourceManager.GetString("DeleteMachineAccount_delete", resourceCulture);
            }
        }
        
        internal static string DeleteMachineAccount_DeleteAllAccount {
            get {
                return ResourceManager.GetString("DeleteMachineAccount_DeleteAllAccount", resourceCulture);
            }
        }
        
        internal static string DeleteMachineAccount_PartsDescriptionOfAccountIds {
            get {
                return ResourceManager.GetString("DeleteMachineAccount_PartsDescriptionOfAccountIds", resourceCulture);
            }
        }
        
        internal static string DeleteManager_NotSupport {
            get {
                return ResourceManager.GetString("DeleteManager_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeleteManager_ParamDescription_Manager {
            get {
                return ResourceManager.GetString("DeleteManager_ParamDescription_Manager", resourceCulture);
            }
        }
        
        internal static string DeleteManager_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteManager_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeletePendingVirtualMachine {
            get {
                return ResourceManager.GetString("DeletePendingVirtualMachine", resourceCulture);
            }
        }
        
        internal static string DeleteSnapshot {
            get {
                return ResourceManager.GetString("DeleteSnapshot", resourceCulture);
            }
        }
        
        internal static string DeleteSnapshot_ParamTARGETALL {
            get {
                return ResourceManager.GetString("DeleteSnapshot_ParamTARGETALL", resourceCulture);
            }
        }
        
        internal static string DeleteSnapshot_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteSnapshot_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteTemplate_CannnotInvoke {
            get {
                return ResourceManager.GetString("DeleteTemplate_CannnotInvoke", resourceCulture);
            }
        }
        
        internal static string DeleteTemplate_CannnotInvokeImageRegistered {
            get {
                return ResourceManager.GetString("DeleteTemplate_CannnotInvokeImageRegistered", resourceCulture);
            }
        }
        
        internal static string DeleteTemplate_Fail {
            get {
                return ResourceManager.GetString("DeleteTemplate_Fail", resourceCulture);
            }
        }
        
        internal static string DeleteTemplate_NotSupport {
            get {
                return ResourceManager.GetString("DeleteTemplate_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeleteTemplate_ParamTemplate {
            get {
                return ResourceManager.GetString("DeleteTemplate_ParamTemplate", resourceCulture);
            }
        }
        
        internal static string DeleteTemplate_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteTemplate_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteTemplateReferenceVMExist {
            get {
                return ResourceManager.GetString("DeleteTemplateReferenceVMExist", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachine_CannotDeleteMasterReplicaVM {
            get {
                return ResourceManager.GetString("DeleteVirtualMachine_CannotDeleteMasterReplicaVM", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachine_CannotDeleteMasterVM {
            get {
                return ResourceManager.GetString("DeleteVirtualMachine_CannotDeleteMasterVM", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachine_CannotDeleteMgmtVM {
            get {
                return ResourceManager.GetString("DeleteVirtualMachine_CannotDeleteMgmtVM", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachine_Fail {
            get {
                return ResourceManager.GetString("DeleteVirtualMachine_Fail", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachine_InvalidMachine {
            get {
                return ResourceManager.GetString("DeleteVirtualMachine_InvalidMachine", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachine_NotSupport {
            get {
                return ResourceManager.GetString("DeleteVirtualMachine_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachine_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteVirtualMachine_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachine_ReleatedVMScenario {
            get {
                return ResourceManager.GetString("DeleteVirtualMachine_ReleatedVMScenario", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachineServer_CannotDelete_MasterVMManaged {
            get {
                return ResourceManager.GetString("DeleteVirtualMachineServer_CannotDelete_MasterVMManaged", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachineServer_CannotDelete_TemplateExist {
            get {
                return ResourceManager.GetString("DeleteVirtualMachineServer_CannotDelete_TemplateExist", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachineServer_CannotDelete_TemplateLock {
            get {
                return ResourceManager.GetString("DeleteVirtualMachineServer_CannotDelete_TemplateLock", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachineServer_CannotDelete_VMExist {
            get {
                return ResourceManager.GetString("DeleteVirtualMachineServer_CannotDelete_VMExist", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachineServer_CannotDelete_VMLock {
            get {
                return ResourceManager.GetString("DeleteVirtualMachineServer_CannotDelete_VMLock", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachineServer_CannotDelete_VMSRunning {
            get {
                return ResourceManager.GetString("DeleteVirtualMachineServer_CannotDelete_VMSRunning", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachineServer_Fail {
            get {
                return ResourceManager.GetString("DeleteVirtualMachineServer_Fail", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachineServer_NotSupport {
            get {
                return ResourceManager.GetString("DeleteVirtualMachineServer_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachineServer_Param_VMSERVERMACHINE {
            get {
                return ResourceManager.GetString("DeleteVirtualMachineServer_Param_VMSERVERMACHINE", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachineServer_Param_VMSERVERMANAGER {
            get {
                return ResourceManager.GetString("DeleteVirtualMachineServer_Param_VMSERVERMANAGER", resourceCulture);
            }
        }
        
        internal static string DeleteVirtualMachineServer_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteVirtualMachineServer_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteVLAN_NotSupport {
            get {
                return ResourceManager.GetString("DeleteVLAN_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeleteVLAN_ParamDescription_DeviceVlan {
            get {
                return ResourceManager.GetString("DeleteVLAN_ParamDescription_DeviceVlan", resourceCulture);
            }
        }
        
        internal static string DeleteVLAN_ParamDescription_NetworkDevice {
            get {
                return ResourceManager.GetString("DeleteVLAN_ParamDescription_NetworkDevice", resourceCulture);
            }
        }
        
        internal static string DeleteVLAN_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteVLAN_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteVLANBind_CannotRejectPortFromVlan {
            get {
                return ResourceManager.GetString("DeleteVLANBind_CannotRejectPortFromVlan", resourceCulture);
            }
        }
        
        internal static string DeleteVLANBind_NotSupport {
            get {
                return ResourceManager.GetString("DeleteVLANBind_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeleteVLANBind_ParamDescription_DeviceVlan {
            get {
                return ResourceManager.GetString("DeleteVLANBind_ParamDescription_DeviceVlan", resourceCulture);
            }
        }
        
        internal static string DeleteVLANBind_ParamDescription_NetworkDevice {
            get {
                return ResourceManager.GetString("DeleteVLANBind_ParamDescription_NetworkDevice", resourceCulture);
            }
        }
        
        internal static string DeleteVLANBind_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteVLANBind_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeleteVSRSBind_FailedToGettingNetworkDevice {
            get {
                return ResourceManager.GetString("DeleteVSRSBind_FailedToGettingNetworkDevice", resourceCulture);
            }
        }
        
        internal static string DeleteVSRSBind_NotSupport {
            get {
                return ResourceManager.GetString("DeleteVSRSBind_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeleteVSRSBind_ParamDescription_IpAddressDefinition {
            get {
                return ResourceManager.GetString("DeleteVSRSBind_ParamDescription_IpAddressDefinition", resourceCulture);
            }
        }
        
        internal static string DeleteVSRSBind_ParamDescription_LoadBalancerGroup {
            get {
                return ResourceManager.GetString("DeleteVSRSBind_ParamDescription_LoadBalancerGroup", resourceCulture);
            }
        }
        
        internal static string DeleteVSRSBind_ParamDescription_ServerDefinition {
            get {
                return ResourceManager.GetString("DeleteVSRSBind_ParamDescription_ServerDefinition", resourceCulture);
            }
        }
        
        internal static string DeleteVSRSBind_PartsDescription {
            get {
                return ResourceManager.GetString("DeleteVSRSBind_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DeployFile_NotSupport {
            get {
                return ResourceManager.GetString("DeployFile_NotSupport", resourceCulture);
            }
        }
        
        internal static string DeployHistory_FailedToRegisterd {
            get {
                return ResourceManager.GetString("DeployHistory_FailedToRegisterd", resourceCulture);
            }
        }
        
        internal static string DisableVirtualMachineServer_CannotGetVMServerInfo {
            get {
                return ResourceManager.GetString("DisableVirtualMachineServer_CannotGetVMServerInfo", resourceCulture);
            }
        }
        
        internal static string DisableVirtualMachineServer_PartsDescription {
            get {
                return ResourceManager.GetString("DisableVirtualMachineServer_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DisconnectDiskVolumeToMachine_NotFoundDetachTarget {
            get {
                return ResourceManager.GetString("DisconnectDiskVolumeToMachine_NotFoundDetachTarget", resourceCulture);
            }
        }
        
        internal static string DisconnectDiskVolumeToMachine_NotSupport {
            get {
                return ResourceManager.GetString("DisconnectDiskVolumeToMachine_NotSupport", resourceCulture);
            }
        }
        
        internal static string DisconnectDiskVolumeToMachine_ParamDescription_Machine {
            get {
                return ResourceManager.GetString("DisconnectDiskVolumeToMachine_ParamDescription_Machine", resourceCulture);
            }
        }
        
        internal static string DisconnectDiskVolumeToMachine_ParamDescription_MachineProfile {
            get {
                return ResourceManager.GetString("DisconnectDiskVolumeToMachine_ParamDescription_MachineProfile", resourceCulture);
            }
        }
        
        internal static string DisconnectDiskVolumeToMachine_PartsDescription {
            get {
                return ResourceManager.GetString("DisconnectDiskVolumeToMachine_PartsDescription", resourceCulture);
            }
        }
        
        internal static string DisconnectDVSwitch_Fail {
            get {
                return ResourceManager.GetString("DisconnectDVSwitch_Fail", resourceCulture);
            }
        }
        
        internal static string DisconnectDVSwitch_FailedOperation {
            get {
                return ResourceManager.GetString("DisconnectDVSwitch_FailedOperation", resourceCulture);
            }
        }
        
        internal static string DisconnectDVSwitch_IsForceRelease {
            get {
                return ResourceManager.GetString("DisconnectDVSwitch_IsForceRelease", resourceCulture);
            }
        }
    }
}
