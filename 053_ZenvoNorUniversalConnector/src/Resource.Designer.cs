// The strongly-typed resource class of the universal connector (ZenvoNor.UniversalConnector.Resource): the
// tree had neither it nor its Resource.resx; both are written from the names the connector's code reads.
namespace ZenvoNor.UniversalConnector {
    using System.Globalization;
    using System.Resources;

    internal class Resource {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resource() {
        }

        internal static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new ResourceManager("ZenvoNor.UniversalConnector.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Account {
            get { return ResourceManager.GetString("Account", resourceCulture); }
        }

        internal static string ActionAdd {
            get { return ResourceManager.GetString("ActionAdd", resourceCulture); }
        }

        internal static string ActionChange {
            get { return ResourceManager.GetString("ActionChange", resourceCulture); }
        }

        internal static string ActionConnect {
            get { return ResourceManager.GetString("ActionConnect", resourceCulture); }
        }

        internal static string ActionCopy {
            get { return ResourceManager.GetString("ActionCopy", resourceCulture); }
        }

        internal static string ActionCreate {
            get { return ResourceManager.GetString("ActionCreate", resourceCulture); }
        }

        internal static string ActionDelete {
            get { return ResourceManager.GetString("ActionDelete", resourceCulture); }
        }

        internal static string ActionDestroy {
            get { return ResourceManager.GetString("ActionDestroy", resourceCulture); }
        }

        internal static string ActionDisconnect {
            get { return ResourceManager.GetString("ActionDisconnect", resourceCulture); }
        }

        internal static string ActionEdit {
            get { return ResourceManager.GetString("ActionEdit", resourceCulture); }
        }

        internal static string ActionExport {
            get { return ResourceManager.GetString("ActionExport", resourceCulture); }
        }

        internal static string ActionImport {
            get { return ResourceManager.GetString("ActionImport", resourceCulture); }
        }

        internal static string ActionMessageWithStatus {
            get { return ResourceManager.GetString("ActionMessageWithStatus", resourceCulture); }
        }

        internal static string ActionMessageWithTarget {
            get { return ResourceManager.GetString("ActionMessageWithTarget", resourceCulture); }
        }

        internal static string ActionMessageWithTwoTargets {
            get { return ResourceManager.GetString("ActionMessageWithTwoTargets", resourceCulture); }
        }

        internal static string ActionMessageWithoutTarget {
            get { return ResourceManager.GetString("ActionMessageWithoutTarget", resourceCulture); }
        }

        internal static string ActionMove {
            get { return ResourceManager.GetString("ActionMove", resourceCulture); }
        }

        internal static string ActionRead {
            get { return ResourceManager.GetString("ActionRead", resourceCulture); }
        }

        internal static string ActionRegister {
            get { return ResourceManager.GetString("ActionRegister", resourceCulture); }
        }

        internal static string ActionRelease {
            get { return ResourceManager.GetString("ActionRelease", resourceCulture); }
        }

        internal static string ActionRemove {
            get { return ResourceManager.GetString("ActionRemove", resourceCulture); }
        }

        internal static string ActionSet {
            get { return ResourceManager.GetString("ActionSet", resourceCulture); }
        }

        internal static string ActionUnmanage {
            get { return ResourceManager.GetString("ActionUnmanage", resourceCulture); }
        }

        internal static string ActionUnread {
            get { return ResourceManager.GetString("ActionUnread", resourceCulture); }
        }

        internal static string ActionUpdate {
            get { return ResourceManager.GetString("ActionUpdate", resourceCulture); }
        }

        internal static string AddLicense {
            get { return ResourceManager.GetString("AddLicense", resourceCulture); }
        }

        internal static string Administrator {
            get { return ResourceManager.GetString("Administrator", resourceCulture); }
        }

        internal static string AllResource {
            get { return ResourceManager.GetString("AllResource", resourceCulture); }
        }

        internal static string AllResourceAndSystem {
            get { return ResourceManager.GetString("AllResourceAndSystem", resourceCulture); }
        }

        internal static string ArgumentExceptionDuplicated {
            get { return ResourceManager.GetString("ArgumentExceptionDuplicated", resourceCulture); }
        }

        internal static string ArgumentExceptionExistSameFirewallProfile {
            get { return ResourceManager.GetString("ArgumentExceptionExistSameFirewallProfile", resourceCulture); }
        }

        internal static string ArgumentExceptionExistSameInterface {
            get { return ResourceManager.GetString("ArgumentExceptionExistSameInterface", resourceCulture); }
        }

        internal static string ArgumentExceptionExistSameRouting {
            get { return ResourceManager.GetString("ArgumentExceptionExistSameRouting", resourceCulture); }
        }

        internal static string ArgumentExceptionExistSameVirtualBridgeDefinition {
            get { return ResourceManager.GetString("ArgumentExceptionExistSameVirtualBridgeDefinition", resourceCulture); }
        }

        internal static string ArgumentExceptionMessage {
            get { return ResourceManager.GetString("ArgumentExceptionMessage", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageAccountDisabled {
            get { return ResourceManager.GetString("ArgumentExceptionMessageAccountDisabled", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageAccountNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageAccountNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageAlreadyRegistered {
            get { return ResourceManager.GetString("ArgumentExceptionMessageAlreadyRegistered", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageAlreadyRunning {
            get { return ResourceManager.GetString("ArgumentExceptionMessageAlreadyRunning", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageCannotChangeAlreadySet {
            get { return ResourceManager.GetString("ArgumentExceptionMessageCannotChangeAlreadySet", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageCannotChangeTenantId {
            get { return ResourceManager.GetString("ArgumentExceptionMessageCannotChangeTenantId", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageCannotConnectLDAP {
            get { return ResourceManager.GetString("ArgumentExceptionMessageCannotConnectLDAP", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageDPMCannotSpecified {
            get { return ResourceManager.GetString("ArgumentExceptionMessageDPMCannotSpecified", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageDataIsTooLong {
            get { return ResourceManager.GetString("ArgumentExceptionMessageDataIsTooLong", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageDefinitionNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageDefinitionNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageDiskVolumeNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageDiskVolumeNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageDontDiscovered {
            get { return ResourceManager.GetString("ArgumentExceptionMessageDontDiscovered", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageExistsDuplicate {
            get { return ResourceManager.GetString("ArgumentExceptionMessageExistsDuplicate", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageExistsOtherSubSystem {
            get { return ResourceManager.GetString("ArgumentExceptionMessageExistsOtherSubSystem", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageExistsServer {
            get { return ResourceManager.GetString("ArgumentExceptionMessageExistsServer", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageFileNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageFileNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageGeneralGroupNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageGeneralGroupNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageGroupNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageGroupNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageHostDuplicated {
            get { return ResourceManager.GetString("ArgumentExceptionMessageHostDuplicated", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageHostNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageHostNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageHostNotVM {
            get { return ResourceManager.GetString("ArgumentExceptionMessageHostNotVM", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageInputDataAreShort {
            get { return ResourceManager.GetString("ArgumentExceptionMessageInputDataAreShort", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageInputDataIsInvalid {
            get { return ResourceManager.GetString("ArgumentExceptionMessageInputDataIsInvalid", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageInsufficientDefinition {
            get { return ResourceManager.GetString("ArgumentExceptionMessageInsufficientDefinition", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageInsufficientServer {
            get { return ResourceManager.GetString("ArgumentExceptionMessageInsufficientServer", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageInvalidDpmSetting {
            get { return ResourceManager.GetString("ArgumentExceptionMessageInvalidDpmSetting", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageInvalidGroupType {
            get { return ResourceManager.GetString("ArgumentExceptionMessageInvalidGroupType", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageInvalidModelType {
            get { return ResourceManager.GetString("ArgumentExceptionMessageInvalidModelType", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageIpAddressDefinitionNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageIpAddressDefinitionNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageLockedAccount {
            get { return ResourceManager.GetString("ArgumentExceptionMessageLockedAccount", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageLogicalInPool {
            get { return ResourceManager.GetString("ArgumentExceptionMessageLogicalInPool", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageLostOrDeletePending {
            get { return ResourceManager.GetString("ArgumentExceptionMessageLostOrDeletePending", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageMachineAlreadyRunning {
            get { return ResourceManager.GetString("ArgumentExceptionMessageMachineAlreadyRunning", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageMachineNotExistInGroup {
            get { return ResourceManager.GetString("ArgumentExceptionMessageMachineNotExistInGroup", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageMachineNotFoundInGroup {
            get { return ResourceManager.GetString("ArgumentExceptionMessageMachineNotFoundInGroup", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageModelNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageModelNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageNoMoreData {
            get { return ResourceManager.GetString("ArgumentExceptionMessageNoMoreData", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageNoPermission {
            get { return ResourceManager.GetString("ArgumentExceptionMessageNoPermission", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageNotExecuteGroup {
            get { return ResourceManager.GetString("ArgumentExceptionMessageNotExecuteGroup", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageNotFoundKey {
            get { return ResourceManager.GetString("ArgumentExceptionMessageNotFoundKey", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageNotFountInformation {
            get { return ResourceManager.GetString("ArgumentExceptionMessageNotFountInformation", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageNotManaged {
            get { return ResourceManager.GetString("ArgumentExceptionMessageNotManaged", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageNotSpecifyShadareAndRelease {
            get { return ResourceManager.GetString("ArgumentExceptionMessageNotSpecifyShadareAndRelease", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageNotSupportedDecimal {
            get { return ResourceManager.GetString("ArgumentExceptionMessageNotSupportedDecimal", resourceCulture); }
        }

        internal static string ArgumentExceptionMessagePolicyNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessagePolicyNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessagePositionTagNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessagePositionTagNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageProfileAlreadyUpdate {
            get { return ResourceManager.GetString("ArgumentExceptionMessageProfileAlreadyUpdate", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageProfileAlreadyUsed {
            get { return ResourceManager.GetString("ArgumentExceptionMessageProfileAlreadyUsed", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageProfileNotExistOrAlreadyDeleted {
            get { return ResourceManager.GetString("ArgumentExceptionMessageProfileNotExistOrAlreadyDeleted", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSame {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSame", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageServerAlreadyLogical {
            get { return ResourceManager.GetString("ArgumentExceptionMessageServerAlreadyLogical", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageServerDefinitionNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageServerDefinitionNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageServerNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageServerNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageServerNotLogical {
            get { return ResourceManager.GetString("ArgumentExceptionMessageServerNotLogical", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageServerNotPhysical {
            get { return ResourceManager.GetString("ArgumentExceptionMessageServerNotPhysical", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageServerNotVM {
            get { return ResourceManager.GetString("ArgumentExceptionMessageServerNotVM", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageServerSame {
            get { return ResourceManager.GetString("ArgumentExceptionMessageServerSame", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSoftwareNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSoftwareNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifiedFileNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifiedFileNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifiedFileNotImport {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifiedFileNotImport", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifiedValueOnlyOne {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifiedValueOnlyOne", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyCanNotMultuValue {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyCanNotMultuValue", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyCanNotValue {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyCanNotValue", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyCannotDiscovered {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyCannotDiscovered", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyDuplicated {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyDuplicated", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyExceedLowerValue {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyExceedLowerValue", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyExceedUpperValue {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyExceedUpperValue", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyFormulaInvalidTarget {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyFormulaInvalidTarget", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyInvalidMachineName {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyInvalidMachineName", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyNotFoundorInUsed {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyNotFoundorInUsed", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyNotPermitValue {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyNotPermitValue", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyNotSmartGroup {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyNotSmartGroup", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyNotUsed {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyNotUsed", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyNotValue {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyNotValue", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyPathNotView {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyPathNotView", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageSpecifyTargetInvalidView {
            get { return ResourceManager.GetString("ArgumentExceptionMessageSpecifyTargetInvalidView", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageTargetDuplicated {
            get { return ResourceManager.GetString("ArgumentExceptionMessageTargetDuplicated", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageTargetNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageTargetNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageTypeError {
            get { return ResourceManager.GetString("ArgumentExceptionMessageTypeError", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageUnmatchedPassword {
            get { return ResourceManager.GetString("ArgumentExceptionMessageUnmatchedPassword", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageUserNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageUserNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageVMFSNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageVMFSNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionMessageVMServerNotFound {
            get { return ResourceManager.GetString("ArgumentExceptionMessageVMServerNotFound", resourceCulture); }
        }

        internal static string ArgumentExceptionNoSettingPfc {
            get { return ResourceManager.GetString("ArgumentExceptionNoSettingPfc", resourceCulture); }
        }

        internal static string ArgumentExceptionNonAdministrator {
            get { return ResourceManager.GetString("ArgumentExceptionNonAdministrator", resourceCulture); }
        }

        internal static string AssignLogicalMachine {
            get { return ResourceManager.GetString("AssignLogicalMachine", resourceCulture); }
        }

        internal static string Backup {
            get { return ResourceManager.GetString("Backup", resourceCulture); }
        }

        internal static string CancelJob {
            get { return ResourceManager.GetString("CancelJob", resourceCulture); }
        }

        internal static string CancelRequestForRedundancyOperation {
            get { return ResourceManager.GetString("CancelRequestForRedundancyOperation", resourceCulture); }
        }

        internal static string ChangeDeviceStatus {
            get { return ResourceManager.GetString("ChangeDeviceStatus", resourceCulture); }
        }

        internal static string ChangeMachineStatus {
            get { return ResourceManager.GetString("ChangeMachineStatus", resourceCulture); }
        }

        internal static string ChangeUserAccountStatus {
            get { return ResourceManager.GetString("ChangeUserAccountStatus", resourceCulture); }
        }

        internal static string ChangeUserPassword {
            get { return ResourceManager.GetString("ChangeUserPassword", resourceCulture); }
        }

        internal static string ControllerAccount {
            get { return ResourceManager.GetString("ControllerAccount", resourceCulture); }
        }

        internal static string CreateRoleInfo {
            get { return ResourceManager.GetString("CreateRoleInfo", resourceCulture); }
        }

        internal static string CreateUserAccount {
            get { return ResourceManager.GetString("CreateUserAccount", resourceCulture); }
        }

        internal static string CreateUserGroup {
            get { return ResourceManager.GetString("CreateUserGroup", resourceCulture); }
        }

        internal static string DefaultOrganization {
            get { return ResourceManager.GetString("DefaultOrganization", resourceCulture); }
        }

        internal static string DefaultOwner {
            get { return ResourceManager.GetString("DefaultOwner", resourceCulture); }
        }

        internal static string DefaultTimeZoneCode {
            get { return ResourceManager.GetString("DefaultTimeZoneCode", resourceCulture); }
        }

        internal static string Degrade {
            get { return ResourceManager.GetString("Degrade", resourceCulture); }
        }

        internal static string DeleteLicense {
            get { return ResourceManager.GetString("DeleteLicense", resourceCulture); }
        }

        internal static string DeleteRoleInfo {
            get { return ResourceManager.GetString("DeleteRoleInfo", resourceCulture); }
        }

        internal static string DeleteUserAccount {
            get { return ResourceManager.GetString("DeleteUserAccount", resourceCulture); }
        }

        internal static string DeleteUserGroup {
            get { return ResourceManager.GetString("DeleteUserGroup", resourceCulture); }
        }

        internal static string DestMachine {
            get { return ResourceManager.GetString("DestMachine", resourceCulture); }
        }

        internal static string DestinationGroup {
            get { return ResourceManager.GetString("DestinationGroup", resourceCulture); }
        }

        internal static string Disable {
            get { return ResourceManager.GetString("Disable", resourceCulture); }
        }

        internal static string DisplayTopologyInformation {
            get { return ResourceManager.GetString("DisplayTopologyInformation", resourceCulture); }
        }

        internal static string Enable {
            get { return ResourceManager.GetString("Enable", resourceCulture); }
        }

        internal static string ErrorTagTypeSetting {
            get { return ResourceManager.GetString("ErrorTagTypeSetting", resourceCulture); }
        }

        internal static string EventCatalogFile {
            get { return ResourceManager.GetString("EventCatalogFile", resourceCulture); }
        }

        internal static string ExceptionMessageCannotCopyWithName {
            get { return ResourceManager.GetString("ExceptionMessageCannotCopyWithName", resourceCulture); }
        }

        internal static string ExecuteExceptionAddedDiskVolumeInGroupModelHostDelete {
            get { return ResourceManager.GetString("ExecuteExceptionAddedDiskVolumeInGroupModelHostDelete", resourceCulture); }
        }

        internal static string ExecuteExceptionAlreadyDeleted {
            get { return ResourceManager.GetString("ExecuteExceptionAlreadyDeleted", resourceCulture); }
        }

        internal static string ExecuteExceptionAlreadyRegisteredIsolatedVlanType {
            get { return ResourceManager.GetString("ExecuteExceptionAlreadyRegisteredIsolatedVlanType", resourceCulture); }
        }

        internal static string ExecuteExceptionAlreadyRegisteredNicToNetworkName {
            get { return ResourceManager.GetString("ExecuteExceptionAlreadyRegisteredNicToNetworkName", resourceCulture); }
        }

        internal static string ExecuteExceptionAlreadyRegisteredRoleToSameResource {
            get { return ResourceManager.GetString("ExecuteExceptionAlreadyRegisteredRoleToSameResource", resourceCulture); }
        }

        internal static string ExecuteExceptionAssignedDiskVolumeDelete {
            get { return ResourceManager.GetString("ExecuteExceptionAssignedDiskVolumeDelete", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotActInRole {
            get { return ResourceManager.GetString("ExecuteExceptionCannotActInRole", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotBackupRestore {
            get { return ResourceManager.GetString("ExecuteExceptionCannotBackupRestore", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotChange {
            get { return ResourceManager.GetString("ExecuteExceptionCannotChange", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotChangeForInitUser {
            get { return ResourceManager.GetString("ExecuteExceptionCannotChangeForInitUser", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotDelete {
            get { return ResourceManager.GetString("ExecuteExceptionCannotDelete", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotDeleteByUsed {
            get { return ResourceManager.GetString("ExecuteExceptionCannotDeleteByUsed", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotDeleteInGroup {
            get { return ResourceManager.GetString("ExecuteExceptionCannotDeleteInGroup", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotDeletePrimaryNIC {
            get { return ResourceManager.GetString("ExecuteExceptionCannotDeletePrimaryNIC", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotDeleteRole {
            get { return ResourceManager.GetString("ExecuteExceptionCannotDeleteRole", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotEditRoleForAllResource {
            get { return ResourceManager.GetString("ExecuteExceptionCannotEditRoleForAllResource", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotReleaseOrChangeRoleSetting {
            get { return ResourceManager.GetString("ExecuteExceptionCannotReleaseOrChangeRoleSetting", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotSpecifiedSameMachine {
            get { return ResourceManager.GetString("ExecuteExceptionCannotSpecifiedSameMachine", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotSpecifiedSameMachineAndModel {
            get { return ResourceManager.GetString("ExecuteExceptionCannotSpecifiedSameMachineAndModel", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotTakeSnapshotBeyondMaxCount {
            get { return ResourceManager.GetString("ExecuteExceptionCannotTakeSnapshotBeyondMaxCount", resourceCulture); }
        }

        internal static string ExecuteExceptionCannotTakeSnapshotSoSkipped {
            get { return ResourceManager.GetString("ExecuteExceptionCannotTakeSnapshotSoSkipped", resourceCulture); }
        }

        internal static string ExecuteExceptionChangeLDAPPassword {
            get { return ResourceManager.GetString("ExecuteExceptionChangeLDAPPassword", resourceCulture); }
        }

        internal static string ExecuteExceptionChangePassword {
            get { return ResourceManager.GetString("ExecuteExceptionChangePassword", resourceCulture); }
        }

        internal static string ExecuteExceptionCreateUserAccount {
            get { return ResourceManager.GetString("ExecuteExceptionCreateUserAccount", resourceCulture); }
        }

        internal static string ExecuteExceptionDeleteUserAccount {
            get { return ResourceManager.GetString("ExecuteExceptionDeleteUserAccount", resourceCulture); }
        }

        internal static string ExecuteExceptionDeletePolicy {
            get { return ResourceManager.GetString("ExecuteExceptionDeletePolicy", resourceCulture); }
        }

        internal static string ExecuteExceptionDeletePolicyInAliveMonitor {
            get { return ResourceManager.GetString("ExecuteExceptionDeletePolicyInAliveMonitor", resourceCulture); }
        }

        internal static string ExecuteExceptionDisableLoginUser {
            get { return ResourceManager.GetString("ExecuteExceptionDisableLoginUser", resourceCulture); }
        }

        internal static string ExecuteExceptionDiskVolumeSharedError {
            get { return ResourceManager.GetString("ExecuteExceptionDiskVolumeSharedError", resourceCulture); }
        }

        internal static string ExecuteExceptionDoOnlyAdministrator {
            get { return ResourceManager.GetString("ExecuteExceptionDoOnlyAdministrator", resourceCulture); }
        }

        internal static string ExecuteExceptionHostNeedsAccessDirectly {
            get { return ResourceManager.GetString("ExecuteExceptionHostNeedsAccessDirectly", resourceCulture); }
        }

        internal static string ExecuteExceptionIsChildNode {
            get { return ResourceManager.GetString("ExecuteExceptionIsChildNode", resourceCulture); }
        }

        internal static string ExecuteExceptionIsExistPoolAndRunningGroup {
            get { return ResourceManager.GetString("ExecuteExceptionIsExistPoolAndRunningGroup", resourceCulture); }
        }

        internal static string ExecuteExceptionIsHostRunning {
            get { return ResourceManager.GetString("ExecuteExceptionIsHostRunning", resourceCulture); }
        }

        internal static string ExecuteExceptionIsRunning {
            get { return ResourceManager.GetString("ExecuteExceptionIsRunning", resourceCulture); }
        }

        internal static string ExecuteExceptionLDAPCertification {
            get { return ResourceManager.GetString("ExecuteExceptionLDAPCertification", resourceCulture); }
        }

        internal static string ExecuteExceptionMaxRegistered {
            get { return ResourceManager.GetString("ExecuteExceptionMaxRegistered", resourceCulture); }
        }

        internal static string ExecuteExceptionMessageAccountMayBeDeleted {
            get { return ResourceManager.GetString("ExecuteExceptionMessageAccountMayBeDeleted", resourceCulture); }
        }

        internal static string ExecuteExceptionMessageExistSameNameInFile {
            get { return ResourceManager.GetString("ExecuteExceptionMessageExistSameNameInFile", resourceCulture); }
        }

        internal static string ExecuteExceptionMessageSpecifiedFileFormatIllegal {
            get { return ResourceManager.GetString("ExecuteExceptionMessageSpecifiedFileFormatIllegal", resourceCulture); }
        }

        internal static string ExecuteExceptionMessageSpecifiedFileReadFailed {
            get { return ResourceManager.GetString("ExecuteExceptionMessageSpecifiedFileReadFailed", resourceCulture); }
        }

        internal static string ExecuteExceptionMessageVMServerCannotConnect {
            get { return ResourceManager.GetString("ExecuteExceptionMessageVMServerCannotConnect", resourceCulture); }
        }

        internal static string ExecuteExceptionMessageVMServerNotAuthenticate {
            get { return ResourceManager.GetString("ExecuteExceptionMessageVMServerNotAuthenticate", resourceCulture); }
        }

        internal static string ExecuteExceptionMessageVMServerNotResponding {
            get { return ResourceManager.GetString("ExecuteExceptionMessageVMServerNotResponding", resourceCulture); }
        }

        internal static string ExecuteExceptionNameUsedSmartGroup {
            get { return ResourceManager.GetString("ExecuteExceptionNameUsedSmartGroup", resourceCulture); }
        }

        internal static string ExecuteExceptionNotAction {
            get { return ResourceManager.GetString("ExecuteExceptionNotAction", resourceCulture); }
        }

        internal static string ExecuteExceptionNotAvailable {
            get { return ResourceManager.GetString("ExecuteExceptionNotAvailable", resourceCulture); }
        }

        internal static string ExecuteExceptionNotExecuteOperationForLogical {
            get { return ResourceManager.GetString("ExecuteExceptionNotExecuteOperationForLogical", resourceCulture); }
        }

        internal static string ExecuteExceptionNotExistViewPrivilege {
            get { return ResourceManager.GetString("ExecuteExceptionNotExistViewPrivilege", resourceCulture); }
        }

        internal static string ExecuteExceptionNotFoundController {
            get { return ResourceManager.GetString("ExecuteExceptionNotFoundController", resourceCulture); }
        }

        internal static string ExecuteExceptionNotFoundFirewall {
            get { return ResourceManager.GetString("ExecuteExceptionNotFoundFirewall", resourceCulture); }
        }

        internal static string ExecuteExceptionNotFoundVtnSetting {
            get { return ResourceManager.GetString("ExecuteExceptionNotFoundVtnSetting", resourceCulture); }
        }

        internal static string ExecuteExceptionNotRunning {
            get { return ResourceManager.GetString("ExecuteExceptionNotRunning", resourceCulture); }
        }

        internal static string ExecuteExceptionNotSame {
            get { return ResourceManager.GetString("ExecuteExceptionNotSame", resourceCulture); }
        }

        internal static string ExecuteExceptionNotUnique {
            get { return ResourceManager.GetString("ExecuteExceptionNotUnique", resourceCulture); }
        }

        internal static string ExecuteExceptionNotUnregistered {
            get { return ResourceManager.GetString("ExecuteExceptionNotUnregistered", resourceCulture); }
        }

        internal static string ExecuteExceptionNotUsed {
            get { return ResourceManager.GetString("ExecuteExceptionNotUsed", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolCannotMoveGroupForConsumed {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolCannotMoveGroupForConsumed", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolCannotMoveGroupForParent {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolCannotMoveGroupForParent", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolCannotMoveGroupForSetting {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolCannotMoveGroupForSetting", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolCannotRemoveResource {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolCannotRemoveResource", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolNotAssignedForChild {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolNotAssignedForChild", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolNotAssignedForConsumed {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolNotAssignedForConsumed", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolNotAssignedForParent {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolNotAssignedForParent", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolNotAssignedForSetting {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolNotAssignedForSetting", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolNotDeletableForChild {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolNotDeletableForChild", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolNotDeletableForConsumed {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolNotDeletableForConsumed", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolNotFoundResource {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolNotFoundResource", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolNotSetGroup {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolNotSetGroup", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolNotSetGroupForChild {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolNotSetGroupForChild", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolOverLimitResource {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolOverLimitResource", resourceCulture); }
        }

        internal static string ExecuteExceptionResourcePoolUnderLimitResource {
            get { return ResourceManager.GetString("ExecuteExceptionResourcePoolUnderLimitResource", resourceCulture); }
        }

        internal static string ExecuteExceptionRunning {
            get { return ResourceManager.GetString("ExecuteExceptionRunning", resourceCulture); }
        }

        internal static string ExecuteExceptionRunningMachineRelease {
            get { return ResourceManager.GetString("ExecuteExceptionRunningMachineRelease", resourceCulture); }
        }

        internal static string ExecuteExceptionRunningNotExecute {
            get { return ResourceManager.GetString("ExecuteExceptionRunningNotExecute", resourceCulture); }
        }

        internal static string ExecuteExceptionStorageSystemNotFound {
            get { return ResourceManager.GetString("ExecuteExceptionStorageSystemNotFound", resourceCulture); }
        }

        internal static string ExecuteExceptionTargetLicenseInsufficient {
            get { return ResourceManager.GetString("ExecuteExceptionTargetLicenseInsufficient", resourceCulture); }
        }

        internal static string ExecuteExceptionTargetMachine {
            get { return ResourceManager.GetString("ExecuteExceptionTargetMachine", resourceCulture); }
        }

        internal static string ExecuteExceptionTopologyPopupDeletePending {
            get { return ResourceManager.GetString("ExecuteExceptionTopologyPopupDeletePending", resourceCulture); }
        }

        internal static string ExecuteExceptionUnsharedDiskVolume {
            get { return ResourceManager.GetString("ExecuteExceptionUnsharedDiskVolume", resourceCulture); }
        }

        internal static string ExecuteExceptionUserNotAuthority {
            get { return ResourceManager.GetString("ExecuteExceptionUserNotAuthority", resourceCulture); }
        }

        internal static string ExecutionLimited {
            get { return ResourceManager.GetString("ExecutionLimited", resourceCulture); }
        }

        internal static string FailedAddUserAccount {
            get { return ResourceManager.GetString("FailedAddUserAccount", resourceCulture); }
        }

        internal static string FailedDeleteChildLogOnUser {
            get { return ResourceManager.GetString("FailedDeleteChildLogOnUser", resourceCulture); }
        }

        internal static string FailedTakeCustomProperty {
            get { return ResourceManager.GetString("FailedTakeCustomProperty", resourceCulture); }
        }

        internal static string FailedToCopyGroup {
            get { return ResourceManager.GetString("FailedToCopyGroup", resourceCulture); }
        }

        internal static string FailedToGetVersion {
            get { return ResourceManager.GetString("FailedToGetVersion", resourceCulture); }
        }

        internal static string FailedToLogin {
            get { return ResourceManager.GetString("FailedToLogin", resourceCulture); }
        }

        internal static string FailedXmlDeserializationMessage {
            get { return ResourceManager.GetString("FailedXmlDeserializationMessage", resourceCulture); }
        }

        internal static string Fault {
            get { return ResourceManager.GetString("Fault", resourceCulture); }
        }

        internal static string FormatError {
            get { return ResourceManager.GetString("FormatError", resourceCulture); }
        }

        internal static string GroupPool {
            get { return ResourceManager.GetString("GroupPool", resourceCulture); }
        }

        internal static string IPAddressIsRegisteredInDuplicate {
            get { return ResourceManager.GetString("IPAddressIsRegisteredInDuplicate", resourceCulture); }
        }

        internal static string InvalidOperationExceptionLDAPCertification {
            get { return ResourceManager.GetString("InvalidOperationExceptionLDAPCertification", resourceCulture); }
        }

        internal static string LicenseException {
            get { return ResourceManager.GetString("LicenseException", resourceCulture); }
        }

        internal static string LicenseExceptionLog {
            get { return ResourceManager.GetString("LicenseExceptionLog", resourceCulture); }
        }

        internal static string LockOut {
            get { return ResourceManager.GetString("LockOut", resourceCulture); }
        }

        internal static string LogOff {
            get { return ResourceManager.GetString("LogOff", resourceCulture); }
        }

        internal static string LogOn {
            get { return ResourceManager.GetString("LogOn", resourceCulture); }
        }

        internal static string MachineAccount {
            get { return ResourceManager.GetString("MachineAccount", resourceCulture); }
        }

        internal static string MainteOff {
            get { return ResourceManager.GetString("MainteOff", resourceCulture); }
        }

        internal static string MainteOn {
            get { return ResourceManager.GetString("MainteOn", resourceCulture); }
        }

        internal static string MainteVmOff {
            get { return ResourceManager.GetString("MainteVmOff", resourceCulture); }
        }

        internal static string MainteVmOn {
            get { return ResourceManager.GetString("MainteVmOn", resourceCulture); }
        }

        internal static string MasterVmSetOnlyDiffAndDiskTemplate {
            get { return ResourceManager.GetString("MasterVmSetOnlyDiffAndDiskTemplate", resourceCulture); }
        }

        internal static string NoMonitoringData {
            get { return ResourceManager.GetString("NoMonitoringData", resourceCulture); }
        }

        internal static string NotExecuteManageMachine {
            get { return ResourceManager.GetString("NotExecuteManageMachine", resourceCulture); }
        }

        internal static string NotExecuteRegisterMachine {
            get { return ResourceManager.GetString("NotExecuteRegisterMachine", resourceCulture); }
        }

        internal static string NotLockedOut {
            get { return ResourceManager.GetString("NotLockedOut", resourceCulture); }
        }

        internal static string OSSetting {
            get { return ResourceManager.GetString("OSSetting", resourceCulture); }
        }

        internal static string OSType {
            get { return ResourceManager.GetString("OSType", resourceCulture); }
        }

        internal static string OperationException {
            get { return ResourceManager.GetString("OperationException", resourceCulture); }
        }

        internal static string OrParamFormat {
            get { return ResourceManager.GetString("OrParamFormat", resourceCulture); }
        }

        internal static string Password {
            get { return ResourceManager.GetString("Password", resourceCulture); }
        }

        internal static string PrivateVLAN {
            get { return ResourceManager.GetString("PrivateVLAN", resourceCulture); }
        }

        internal static string ResetExecuteStatus {
            get { return ResourceManager.GetString("ResetExecuteStatus", resourceCulture); }
        }

        internal static string ResetHardwareStatus {
            get { return ResourceManager.GetString("ResetHardwareStatus", resourceCulture); }
        }

        internal static string ResetHw {
            get { return ResourceManager.GetString("ResetHw", resourceCulture); }
        }

        internal static string ResetJob {
            get { return ResourceManager.GetString("ResetJob", resourceCulture); }
        }

        internal static string ResetNotifyHw {
            get { return ResourceManager.GetString("ResetNotifyHw", resourceCulture); }
        }

        internal static string ResourceManagementId {
            get { return ResourceManager.GetString("ResourceManagementId", resourceCulture); }
        }

        internal static string Restore {
            get { return ResourceManager.GetString("Restore", resourceCulture); }
        }

        internal static string SendTestMailBody {
            get { return ResourceManager.GetString("SendTestMailBody", resourceCulture); }
        }

        internal static string SendTestMailSubject {
            get { return ResourceManager.GetString("SendTestMailSubject", resourceCulture); }
        }

        internal static string SetMaintenanceMode {
            get { return ResourceManager.GetString("SetMaintenanceMode", resourceCulture); }
        }

        internal static string SetPolicyToGroup {
            get { return ResourceManager.GetString("SetPolicyToGroup", resourceCulture); }
        }

        internal static string SetRoleInfoToGroup {
            get { return ResourceManager.GetString("SetRoleInfoToGroup", resourceCulture); }
        }

        internal static string SetRoleInfoToUser {
            get { return ResourceManager.GetString("SetRoleInfoToUser", resourceCulture); }
        }

        internal static string SharedPool {
            get { return ResourceManager.GetString("SharedPool", resourceCulture); }
        }

        internal static string SourceGroup {
            get { return ResourceManager.GetString("SourceGroup", resourceCulture); }
        }

        internal static string SourceMachine {
            get { return ResourceManager.GetString("SourceMachine", resourceCulture); }
        }

        internal static string StatusShared {
            get { return ResourceManager.GetString("StatusShared", resourceCulture); }
        }

        internal static string StatusUnshared {
            get { return ResourceManager.GetString("StatusUnshared", resourceCulture); }
        }

        internal static string System {
            get { return ResourceManager.GetString("System", resourceCulture); }
        }

        internal static string TargetAliveMonitorSetting {
            get { return ResourceManager.GetString("TargetAliveMonitorSetting", resourceCulture); }
        }

        internal static string TargetAliveMonitorTab {
            get { return ResourceManager.GetString("TargetAliveMonitorTab", resourceCulture); }
        }

        internal static string TargetApplicationUpdate {
            get { return ResourceManager.GetString("TargetApplicationUpdate", resourceCulture); }
        }

        internal static string TargetCategory {
            get { return ResourceManager.GetString("TargetCategory", resourceCulture); }
        }

        internal static string TargetCustomTab {
            get { return ResourceManager.GetString("TargetCustomTab", resourceCulture); }
        }

        internal static string TargetDatastore {
            get { return ResourceManager.GetString("TargetDatastore", resourceCulture); }
        }

        internal static string TargetDatastoreSettingTab {
            get { return ResourceManager.GetString("TargetDatastoreSettingTab", resourceCulture); }
        }

        internal static string TargetLBSettingTab {
            get { return ResourceManager.GetString("TargetLBSettingTab", resourceCulture); }
        }

        internal static string TargetDependency {
            get { return ResourceManager.GetString("TargetDependency", resourceCulture); }
        }

        internal static string TargetDependencySetting {
            get { return ResourceManager.GetString("TargetDependencySetting", resourceCulture); }
        }

        internal static string TargetDevice {
            get { return ResourceManager.GetString("TargetDevice", resourceCulture); }
        }

        internal static string TargetDiskArray {
            get { return ResourceManager.GetString("TargetDiskArray", resourceCulture); }
        }

        internal static string TargetDiskForRDM {
            get { return ResourceManager.GetString("TargetDiskForRDM", resourceCulture); }
        }

        internal static string TargetDiskVolume {
            get { return ResourceManager.GetString("TargetDiskVolume", resourceCulture); }
        }

        internal static string TargetEsmproSetting {
            get { return ResourceManager.GetString("TargetEsmproSetting", resourceCulture); }
        }

        internal static string TargetEventConfirm {
            get { return ResourceManager.GetString("TargetEventConfirm", resourceCulture); }
        }

        internal static string TargetEventStatus {
            get { return ResourceManager.GetString("TargetEventStatus", resourceCulture); }
        }

        internal static string TargetFile {
            get { return ResourceManager.GetString("TargetFile", resourceCulture); }
        }

        internal static string TargetFirewall {
            get { return ResourceManager.GetString("TargetFirewall", resourceCulture); }
        }

        internal static string TargetFirewallProfile {
            get { return ResourceManager.GetString("TargetFirewallProfile", resourceCulture); }
        }

        internal static string TargetGeneralTab {
            get { return ResourceManager.GetString("TargetGeneralTab", resourceCulture); }
        }

        internal static string TargetGroup {
            get { return ResourceManager.GetString("TargetGroup", resourceCulture); }
        }

        internal static string TargetHardwarePartsStatus {
            get { return ResourceManager.GetString("TargetHardwarePartsStatus", resourceCulture); }
        }

        internal static string TargetHbaData {
            get { return ResourceManager.GetString("TargetHbaData", resourceCulture); }
        }

        internal static string TargetHomePosition {
            get { return ResourceManager.GetString("TargetHomePosition", resourceCulture); }
        }

        internal static string TargetHost {
            get { return ResourceManager.GetString("TargetHost", resourceCulture); }
        }

        internal static string TargetHostMachineAccount {
            get { return ResourceManager.GetString("TargetHostMachineAccount", resourceCulture); }
        }

        internal static string TargetHostProfile {
            get { return ResourceManager.GetString("TargetHostProfile", resourceCulture); }
        }

        internal static string TargetHostProfileTab {
            get { return ResourceManager.GetString("TargetHostProfileTab", resourceCulture); }
        }

        internal static string TargetImage {
            get { return ResourceManager.GetString("TargetImage", resourceCulture); }
        }

        internal static string TargetLogicalNetwork {
            get { return ResourceManager.GetString("TargetLogicalNetwork", resourceCulture); }
        }

        internal static string TargetMachine {
            get { return ResourceManager.GetString("TargetMachine", resourceCulture); }
        }

        internal static string TargetMachineAccount {
            get { return ResourceManager.GetString("TargetMachineAccount", resourceCulture); }
        }

        internal static string TargetMachineOperationHistory {
            get { return ResourceManager.GetString("TargetMachineOperationHistory", resourceCulture); }
        }

        internal static string TargetMachineProfile {
            get { return ResourceManager.GetString("TargetMachineProfile", resourceCulture); }
        }

        internal static string TargetMachineProfileTab {
            get { return ResourceManager.GetString("TargetMachineProfileTab", resourceCulture); }
        }

        internal static string TargetManagementServer {
            get { return ResourceManager.GetString("TargetManagementServer", resourceCulture); }
        }

        internal static string TargetModel {
            get { return ResourceManager.GetString("TargetModel", resourceCulture); }
        }

        internal static string TargetMonitorProfile {
            get { return ResourceManager.GetString("TargetMonitorProfile", resourceCulture); }
        }

        internal static string TargetNetworkDevice {
            get { return ResourceManager.GetString("TargetNetworkDevice", resourceCulture); }
        }

        internal static string TargetNetworkSetting {
            get { return ResourceManager.GetString("TargetNetworkSetting", resourceCulture); }
        }

        internal static string TargetNetworkTab {
            get { return ResourceManager.GetString("TargetNetworkTab", resourceCulture); }
        }

        internal static string TargetNicData {
            get { return ResourceManager.GetString("TargetNicData", resourceCulture); }
        }

        internal static string TargetOsService {
            get { return ResourceManager.GetString("TargetOsService", resourceCulture); }
        }

        internal static string TargetPerformanceTab {
            get { return ResourceManager.GetString("TargetPerformanceTab", resourceCulture); }
        }

        internal static string TargetPolicy {
            get { return ResourceManager.GetString("TargetPolicy", resourceCulture); }
        }

        internal static string TargetPrivilegeSetting {
            get { return ResourceManager.GetString("TargetPrivilegeSetting", resourceCulture); }
        }

        internal static string TargetRack {
            get { return ResourceManager.GetString("TargetRack", resourceCulture); }
        }

        internal static string TargetReportFile {
            get { return ResourceManager.GetString("TargetReportFile", resourceCulture); }
        }

        internal static string TargetResource {
            get { return ResourceManager.GetString("TargetResource", resourceCulture); }
        }

        internal static string TargetResourcePool {
            get { return ResourceManager.GetString("TargetResourcePool", resourceCulture); }
        }

        internal static string TargetScript {
            get { return ResourceManager.GetString("TargetScript", resourceCulture); }
        }

        internal static string TargetServiceProfile {
            get { return ResourceManager.GetString("TargetServiceProfile", resourceCulture); }
        }

        internal static string TargetSmartGroup {
            get { return ResourceManager.GetString("TargetSmartGroup", resourceCulture); }
        }

        internal static string TargetSoftware {
            get { return ResourceManager.GetString("TargetSoftware", resourceCulture); }
        }

        internal static string TargetSoftwareDistributionHistory {
            get { return ResourceManager.GetString("TargetSoftwareDistributionHistory", resourceCulture); }
        }

        internal static string TargetSoftwareTab {
            get { return ResourceManager.GetString("TargetSoftwareTab", resourceCulture); }
        }

        internal static string TargetStorageTab {
            get { return ResourceManager.GetString("TargetStorageTab", resourceCulture); }
        }

        internal static string TargetSubResourcePool {
            get { return ResourceManager.GetString("TargetSubResourcePool", resourceCulture); }
        }

        internal static string TargetTemplate {
            get { return ResourceManager.GetString("TargetTemplate", resourceCulture); }
        }

        internal static string TargetTenant {
            get { return ResourceManager.GetString("TargetTenant", resourceCulture); }
        }

        internal static string TargetVMPlaceGroup {
            get { return ResourceManager.GetString("TargetVMPlaceGroup", resourceCulture); }
        }

        internal static string TargetVMPlaceSetting {
            get { return ResourceManager.GetString("TargetVMPlaceSetting", resourceCulture); }
        }

        internal static string TargetVMPlaceTab {
            get { return ResourceManager.GetString("TargetVMPlaceTab", resourceCulture); }
        }

        internal static string TargetVMServer {
            get { return ResourceManager.GetString("TargetVMServer", resourceCulture); }
        }

        internal static string Template {
            get { return ResourceManager.GetString("Template", resourceCulture); }
        }

        internal static string ThisResource {
            get { return ResourceManager.GetString("ThisResource", resourceCulture); }
        }

        internal static string UpdateEnvironmentSettings {
            get { return ResourceManager.GetString("UpdateEnvironmentSettings", resourceCulture); }
        }

        internal static string UpdateRoleInfo {
            get { return ResourceManager.GetString("UpdateRoleInfo", resourceCulture); }
        }

        internal static string UpdateRunningGroupOfHost {
            get { return ResourceManager.GetString("UpdateRunningGroupOfHost", resourceCulture); }
        }

        internal static string UpdateRunningMachineToPool {
            get { return ResourceManager.GetString("UpdateRunningMachineToPool", resourceCulture); }
        }

        internal static string UpdateUserAccount {
            get { return ResourceManager.GetString("UpdateUserAccount", resourceCulture); }
        }

        internal static string UpdateUserGroup {
            get { return ResourceManager.GetString("UpdateUserGroup", resourceCulture); }
        }

        internal static string VirtualNetwork {
            get { return ResourceManager.GetString("VirtualNetwork", resourceCulture); }
        }

        internal static string WSManAccount {
            get { return ResourceManager.GetString("WSManAccount", resourceCulture); }
        }

        internal static string resx {
            get { return ResourceManager.GetString("resx", resourceCulture); }
        }
    }
}
