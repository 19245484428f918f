namespace ZenvoNor.Provider {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.Provider.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AddressConflictException_Default {
            get {
                return ResourceManager.GetString("AddressConflictException_Default", resourceCulture);
            }
        }
        
        internal static string ArgumentException_CollectionHasNoElements {
            get {
                return ResourceManager.GetString("ArgumentException_CollectionHasNoElements", resourceCulture);
            }
        }
        
        internal static string ArgumentException_Default {
            get {
                return ResourceManager.GetString("ArgumentException_Default", resourceCulture);
            }
        }
        
        internal static string CertificationException_Default {
            get {
                return ResourceManager.GetString("CertificationException_Default", resourceCulture);
            }
        }
        
        internal static string Cmdb_Busy {
            get {
                return ResourceManager.GetString("Cmdb_Busy", resourceCulture);
            }
        }
        
        internal static string Cmdb_CannotGetValueFromGeneralParameter {
            get {
                return ResourceManager.GetString("Cmdb_CannotGetValueFromGeneralParameter", resourceCulture);
            }
        }
        
        internal static string Cmdb_Connected {
            get {
                return ResourceManager.GetString("Cmdb_Connected", resourceCulture);
            }
        }
        
        internal static string Cmdb_Created {
            get {
                return ResourceManager.GetString("Cmdb_Created", resourceCulture);
            }
        }
        
        internal static string Cmdb_Deleted {
            get {
                return ResourceManager.GetString("Cmdb_Deleted", resourceCulture);
            }
        }
        
        internal static string Cmdb_DeleteGarbageVM {
            get {
                return ResourceManager.GetString("Cmdb_DeleteGarbageVM", resourceCulture);
            }
        }
        
        internal static string Cmdb_Disconnected {
            get {
                return ResourceManager.GetString("Cmdb_Disconnected", resourceCulture);
            }
        }
        
        internal static string Cmdb_End {
            get {
                return ResourceManager.GetString("Cmdb_End", resourceCulture);
            }
        }
        
        internal static string Cmdb_FailedToReserve {
            get {
                return ResourceManager.GetString("Cmdb_FailedToReserve", resourceCulture);
            }
        }
        
        internal static string Cmdb_FakeConnect {
            get {
                return ResourceManager.GetString("Cmdb_FakeConnect", resourceCulture);
            }
        }
        
        internal static string Cmdb_FakeDisconnect {
            get {
                return ResourceManager.GetString("Cmdb_FakeDisconnect", resourceCulture);
            }
        }
        
        internal static string Cmdb_FoundConvertedTemplate {
            get {
                return ResourceManager.GetString("Cmdb_FoundConvertedTemplate", resourceCulture);
            }
        }
        
        internal static string Cmdb_FoundDuplication {
            get {
                return ResourceManager.GetString("Cmdb_FoundDuplication", resourceCulture);
            }
        }
        
        internal static string Cmdb_Marked {
            get {
                return ResourceManager.GetString("Cmdb_Marked", resourceCulture);
            }
        }
        
        internal static string Cmdb_NotDeletedInUse_MasterReplicaVM {
            get {
                return ResourceManager.GetString("Cmdb_NotDeletedInUse_MasterReplicaVM", resourceCulture);
            }
        }
        
        internal static string Cmdb_NotDeletedInUse_MasterVM {
            get {
                return ResourceManager.GetString("Cmdb_NotDeletedInUse_MasterVM", resourceCulture);
            }
        }
        
        internal static string Cmdb_NotDeletedInUse_Template {
            get {
                return ResourceManager.GetString("Cmdb_NotDeletedInUse_Template", resourceCulture);
            }
        }
        
        internal static string Cmdb_NotDeletedLost_VM {
            get {
                return ResourceManager.GetString("Cmdb_NotDeletedLost_VM", resourceCulture);
            }
        }
        
        internal static string Cmdb_NotDeletedLost_VMServer {
            get {
                return ResourceManager.GetString("Cmdb_NotDeletedLost_VMServer", resourceCulture);
            }
        }
        
        internal static string Cmdb_NotUpdatedInUse_VMServerManagerChanged {
            get {
                return ResourceManager.GetString("Cmdb_NotUpdatedInUse_VMServerManagerChanged", resourceCulture);
            }
        }
        
        internal static string Cmdb_PartialUpdate_Missing_Template {
            get {
                return ResourceManager.GetString("Cmdb_PartialUpdate_Missing_Template", resourceCulture);
            }
        }
        
        internal static string Cmdb_PartialUpdate_Missing_VM {
            get {
                return ResourceManager.GetString("Cmdb_PartialUpdate_Missing_VM", resourceCulture);
            }
        }
        
        internal static string Cmdb_PartialUpdate_Missing_VMServer {
            get {
                return ResourceManager.GetString("Cmdb_PartialUpdate_Missing_VMServer", resourceCulture);
            }
        }
        
        internal static string Cmdb_RecoverFromLostOrDeletePending1 {
            get {
                return ResourceManager.GetString("Cmdb_RecoverFromLostOrDeletePending1", resourceCulture);
            }
        }
        
        internal static string Cmdb_RecoverFromLostOrDeletePending2 {
            get {
                return ResourceManager.GetString("Cmdb_RecoverFromLostOrDeletePending2", resourceCulture);
            }
        }
        
        internal static string Cmdb_Request {
            get {
                return ResourceManager.GetString("Cmdb_Request", resourceCulture);
            }
        }
        
        internal static string Cmdb_SkipDeleteGarbageVM {
            get {
                return ResourceManager.GetString("Cmdb_SkipDeleteGarbageVM", resourceCulture);
            }
        }
        
        internal static string Cmdb_SkipDeleteInUse {
            get {
                return ResourceManager.GetString("Cmdb_SkipDeleteInUse", resourceCulture);
            }
        }
        
        internal static string Cmdb_SkipDeleteNotDeletable {
            get {
                return ResourceManager.GetString("Cmdb_SkipDeleteNotDeletable", resourceCulture);
            }
        }
        
        internal static string Cmdb_SkipUpdate {
            get {
                return ResourceManager.GetString("Cmdb_SkipUpdate", resourceCulture);
            }
        }
        
        internal static string Cmdb_Start {
            get {
                return ResourceManager.GetString("Cmdb_Start", resourceCulture);
            }
        }
        
        internal static string Cmdb_StartCreate {
            get {
                return ResourceManager.GetString("Cmdb_StartCreate", resourceCulture);
            }
        }
        
        internal static string Cmdb_StartDelete {
            get {
                return ResourceManager.GetString("Cmdb_StartDelete", resourceCulture);
            }
        }
        
        internal static string Cmdb_StartUpdate {
            get {
                return ResourceManager.GetString("Cmdb_StartUpdate", resourceCulture);
            }
        }
        
        internal static string Cmdb_Unreserved {
            get {
                return ResourceManager.GetString("Cmdb_Unreserved", resourceCulture);
            }
        }
        
        internal static string Cmdb_Updated {
            get {
                return ResourceManager.GetString("Cmdb_Updated", resourceCulture);
            }
        }
        
        internal static string Cmdb_UpdatedDiskVolumeRelation {
            get {
                return ResourceManager.GetString("Cmdb_UpdatedDiskVolumeRelation", resourceCulture);
            }
        }
        
        internal static string CmdbOperationException_Default {
            get {
                return ResourceManager.GetString("CmdbOperationException_Default", resourceCulture);
            }
        }
        
        internal static string CmdbOperationException_WithDetail {
            get {
                return ResourceManager.GetString("CmdbOperationException_WithDetail", resourceCulture);
            }
        }
        
        internal static string CmdbReservationException_Default {
            get {
                return ResourceManager.GetString("CmdbReservationException_Default", resourceCulture);
            }
        }
        
        internal static string ConnectionException_Default {
            get {
                return ResourceManager.GetString("ConnectionException_Default", resourceCulture);
            }
        }
        
        internal static string CostReservation_FailedToReserve {
            get {
                return ResourceManager.GetString("CostReservation_FailedToReserve", resourceCulture);
            }
        }
        
        internal static string CostReservation_FailedToReserveVM {
            get {
                return ResourceManager.GetString("CostReservation_FailedToReserveVM", resourceCulture);
            }
        }
        
        internal static string CostReservation_Reserved {
            get {
                return ResourceManager.GetString("CostReservation_Reserved", resourceCulture);
            }
        }
        
        internal static string CostReservation_ReservedVM {
            get {
                return ResourceManager.GetString("CostReservation_ReservedVM", resourceCulture);
            }
        }
        
        internal static string CostReservation_Unreserved {
            get {
                return ResourceManager.GetString("CostReservation_Unreserved", resourceCulture);
            }
        }
        
        internal static string CostReservation_UnreservedAndReservedVM {
            get {
                return ResourceManager.GetString("CostReservation_UnreservedAndReservedVM", resourceCulture);
            }
        }
        
        internal static string CostReservation_UnreservedButFailedToReserveVM {
            get {
                return ResourceManager.GetString("CostReservation_UnreservedButFailedToReserveVM", resourceCulture);
            }
        }
        
        internal static string CostReservation_UnreservedVM {
            get {
                return ResourceManager.GetString("CostReservation_UnreservedVM", resourceCulture);
            }
        }
        
        internal static string DuplicateNameException_Default {
            get {
                return ResourceManager.GetString("DuplicateNameException_Default", resourceCulture);
            }
        }
        
        internal static string InvalidStateException_Default {
            get {
                return ResourceManager.GetString("InvalidStateException_Default", resourceCulture);
            }
        }
        
        internal static string InvalidTemplateException_Default {
            get {
                return ResourceManager.GetString("InvalidTemplateException_Default", resourceCulture);
            }
        }
        
        internal static string InvalidVMException_Default {
            get {
                return ResourceManager.GetString("InvalidVMException_Default", resourceCulture);
            }
        }
        
        internal static string InvalidVMServerException_Default {
            get {
                return ResourceManager.GetString("InvalidVMServerException_Default", resourceCulture);
            }
        }
        
        internal static string ModelStringFormat {
            get {
                return ResourceManager.GetString("ModelStringFormat", resourceCulture);
            }
        }
        
        internal static string Operation_Completed {
            get {
                return ResourceManager.GetString("Operation_Completed", resourceCulture);
            }
        }
        
        internal static string Operation_Invoked {
            get {
                return ResourceManager.GetString("Operation_Invoked", resourceCulture);
            }
        }
        
        internal static string Operation_InvokedAsync {
            get {
                return ResourceManager.GetString("Operation_InvokedAsync", resourceCulture);
            }
        }
        
        internal static string Operation_Resumed {
            get {
                return ResourceManager.GetString("Operation_Resumed", resourceCulture);
            }
        }
        
        internal static string Operation_StartAsync {
            get {
                return ResourceManager.GetString("Operation_StartAsync", resourceCulture);
            }
        }
        
        internal static string Operation_Suspended {
            get {
                return ResourceManager.GetString("Operation_Suspended", resourceCulture);
            }
        }
        
        internal static string Operation_Wait {
            get {
                return ResourceManager.GetString("Operation_Wait", resourceCulture);
            }
        }
        
        internal static string OperationException_Default {
            get {
                return ResourceManager.GetString("OperationException_Default", resourceCulture);
            }
        }
        
        internal static string OperationFactory_NotFoundCorrespondingVM {
            get {
                return ResourceManager.GetString("OperationFactory_NotFoundCorrespondingVM", resourceCulture);
            }
        }
        
        internal static string OperationFactory_NotFoundDuplicate {
            get {
                return ResourceManager.GetString("OperationFactory_NotFoundDuplicate", resourceCulture);
            }
        }
        
        internal static string OperationInternalException_Default {
            get {
                return ResourceManager.GetString("OperationInternalException_Default", resourceCulture);
            }
        }
        
        internal static string OperationInternalException_WatcherNotSet {
            get {
                return ResourceManager.GetString("OperationInternalException_WatcherNotSet", resourceCulture);
            }
        }
        
        internal static string OperationRequestException_AlreadyStarted {
            get {
                return ResourceManager.GetString("OperationRequestException_AlreadyStarted", resourceCulture);
            }
        }
        
        internal static string OperationRequestException_CancelNotSupported {
            get {
                return ResourceManager.GetString("OperationRequestException_CancelNotSupported", resourceCulture);
            }
        }
        
        internal static string OperationRequestException_Default {
            get {
                return ResourceManager.GetString("OperationRequestException_Default", resourceCulture);
            }
        }
        
        internal static string OperationRequestException_NotAsync {
            get {
                return ResourceManager.GetString("OperationRequestException_NotAsync", resourceCulture);
            }
        }
        
        internal static string ReservationTableCount {
            get {
                return ResourceManager.GetString("ReservationTableCount", resourceCulture);
            }
        }
        
        internal static string ResourceName_Cpu {
            get {
                return ResourceManager.GetString("ResourceName_Cpu", resourceCulture);
            }
        }
        
        internal static string ResourceName_Datastore {
            get {
                return ResourceManager.GetString("ResourceName_Datastore", resourceCulture);
            }
        }
        
        internal static string ResourceName_Lun {
            get {
                return ResourceManager.GetString("ResourceName_Lun", resourceCulture);
            }
        }
        
        internal static string ResourceName_Memory {
            get {
                return ResourceManager.GetString("ResourceName_Memory", resourceCulture);
            }
        }
        
        internal static string ResourceName_TaggedDatastore {
            get {
                return ResourceManager.GetString("ResourceName_TaggedDatastore", resourceCulture);
            }
        }
        
        internal static string ResourceName_TaggedLun {
            get {
                return ResourceManager.GetString("ResourceName_TaggedLun", resourceCulture);
            }
        }
        
        internal static string ResourceName_UnknownLun {
            get {
                return ResourceManager.GetString("ResourceName_UnknownLun", resourceCulture);
            }
        }
        
        internal static string ResourceName_Vcpu {
            get {
                return ResourceManager.GetString("ResourceName_Vcpu", resourceCulture);
            }
        }
        
        internal static string ResourceName_VM {
            get {
                return ResourceManager.GetString("ResourceName_VM", resourceCulture);
            }
        }
        
        internal static string ResourcePool_NotEnoughResources {
            get {
                return ResourceManager.GetString("ResourcePool_NotEnoughResources", resourceCulture);
            }
        }
        
        internal static string ResourcePoolReservation_NotFound {
            get {
                return ResourceManager.GetString("ResourcePoolReservation_NotFound", resourceCulture);
            }
        }
        
        internal static string ResourcePoolReservation_Reserved {
            get {
                return ResourceManager.GetString("ResourcePoolReservation_Reserved", resourceCulture);
            }
        }
        
        internal static string ResourcePoolReservation_Unreserved {
            get {
                return ResourceManager.GetString("ResourcePoolReservation_Unreserved", resourceCulture);
            }
        }
        
        internal static string SuperWatcher_SubWatchers {
            get {
                return ResourceManager.GetString("SuperWatcher_SubWatchers", resourceCulture);
            }
        }
        
        internal static string TargetNotRespondingException_Default {
            get {
                return ResourceManager.GetString("TargetNotRespondingException_Default", resourceCulture);
            }
        }
        
        internal static string Watcher_RegisteredInSuperWatcher {
            get {
                return ResourceManager.GetString("Watcher_RegisteredInSuperWatcher", resourceCulture);
            }
        }
        
        internal static string Watcher_RegisteredInWatcherPolling {
            get {
                return ResourceManager.GetString("Watcher_RegisteredInWatcherPolling", resourceCulture);
            }
        }
        
        internal static string Watcher_Unregistered {
            get {
                return ResourceManager.GetString("Watcher_Unregistered", resourceCulture);
            }
        }
        
        internal static string WatcherPolling_Aborted {
            get {
                return ResourceManager.GetString("WatcherPolling_Aborted", resourceCulture);
            }
        }
        
        internal static string WatcherPolling_Started {
            get {
                return ResourceManager.GetString("WatcherPolling_Started", resourceCulture);
            }
        }
        
        internal static string WatcherPolling_Stopped {
            get {
                return ResourceManager.GetString("WatcherPolling_Stopped", resourceCulture);
            }
        }
        
        internal static string WatcherPolling_Watchers {
            get {
                return ResourceManager.GetString("WatcherPolling_Watchers", resourceCulture);
            }
        }
        
        internal static string CanNotExpandDeltaDisk {
            get {
                return ResourceManager.GetString("CanNotExpandDeltaDisk", resourceCulture);
            }
        }
        
        internal static string CanNotExpandDevice {
            get {
                return ResourceManager.GetString("CanNotExpandDevice", resourceCulture);
            }
        }
        
        internal static string CanNotShrinkDisk {
            get {
                return ResourceManager.GetString("CanNotShrinkDisk", resourceCulture);
            }
        }
        
        internal static string HappenWarning {
            get {
                return ResourceManager.GetString("HappenWarning", resourceCulture);
            }
        }
        
        internal static string SkipCollect {
            get {
                return ResourceManager.GetString("SkipCollect", resourceCulture);
            }
        }
        
        internal static string SkipCollectNoManager {
            get {
                return ResourceManager.GetString("SkipCollectNoManager", resourceCulture);
            }
        }
        
        internal static string VMServerDisconnected {
            get {
                return ResourceManager.GetString("VMServerDisconnected", resourceCulture);
            }
        }
    }
}
