namespace ZenvoNor.ActionSequence {
    /// <summary>
    ///    指定されたカルチャと言語を使用するローカライズされた文字列などを検索するための、
    ///   厳密に型指定されたリソース クラス。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して生成されました。
    // メンバーの追加または削除を行うには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.ActionSequence.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対して、
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Accept_RecommendationNotFound {
            get {
                return ResourceManager.GetString("Accept_RecommendationNotFound", resourceCulture);
            }
        }
        
        internal static string Action_Detail_DependencyDestinationNotActive {
            get {
                return ResourceManager.GetString("Action_Detail_DependencyDestinationNotActive", resourceCulture);
            }
        }
        
        internal static string Action_Detail_DependencyMachineFailed {
            get {
                return ResourceManager.GetString("Action_Detail_DependencyMachineFailed", resourceCulture);
            }
        }
        
        internal static string Action_Detail_DependencySourceActive {
            get {
                return ResourceManager.GetString("Action_Detail_DependencySourceActive", resourceCulture);
            }
        }
        
        internal static string Action_Detail_FailedGetStatus1 {
            get {
                return ResourceManager.GetString("Action_Detail_FailedGetStatus1", resourceCulture);
            }
        }
        
        internal static string Action_Detail_FailedGetStatus2 {
            get {
                return ResourceManager.GetString("Action_Detail_FailedGetStatus2", resourceCulture);
            }
        }
        
        internal static string Action_Detail_NotSupportGetStatus {
            get {
                return ResourceManager.GetString("Action_Detail_NotSupportGetStatus", resourceCulture);
            }
        }
        
        internal static string Action_Failed {
            get {
                return ResourceManager.GetString("Action_Failed", resourceCulture);
            }
        }
        
        internal static string Action_FailedSomeMachines {
            get {
                return ResourceManager.GetString("Action_FailedSomeMachines", resourceCulture);
            }
        }
        
        internal static string Action_Machine_AfterDependencyMachineCompleted {
            get {
                return ResourceManager.GetString("Action_Machine_AfterDependencyMachineCompleted", resourceCulture);
            }
        }
        
        internal static string Action_Machine_DependencyAutoTarget {
            get {
                return ResourceManager.GetString("Action_Machine_DependencyAutoTarget", resourceCulture);
            }
        }
        
        internal static string Action_Machine_Failed_Detail {
            get {
                return ResourceManager.GetString("Action_Machine_Failed_Detail", resourceCulture);
            }
        }
        
        internal static string Action_NoTargetMachines {
            get {
                return ResourceManager.GetString("Action_NoTargetMachines", resourceCulture);
            }
        }
        
        internal static string Action_Type_Move {
            get {
                return ResourceManager.GetString("Action_Type_Move", resourceCulture);
            }
        }
        
        internal static string Action_Type_MoveAutoOn {
            get {
                return ResourceManager.GetString("Action_Type_MoveAutoOn", resourceCulture);
            }
        }
        
        internal static string Action_Type_Reboot {
            get {
                return ResourceManager.GetString("Action_Type_Reboot", resourceCulture);
            }
        }
        
        internal static string Action_Type_Shutdown {
            get {
                return ResourceManager.GetString("Action_Type_Shutdown", resourceCulture);
            }
        }
        
        internal static string Action_Type_Startup {
            get {
                return ResourceManager.GetString("Action_Type_Startup", resourceCulture);
            }
        }
        
        internal static string Action_Type_Suspend {
            get {
                return ResourceManager.GetString("Action_Type_Suspend", resourceCulture);
            }
        }
        
        internal static string Action_VM_Failed_HostUnknown {
            get {
                return ResourceManager.GetString("Action_VM_Failed_HostUnknown", resourceCulture);
            }
        }
        
        internal static string ApplyHomePosition_InvalidKeyword {
            get {
                return ResourceManager.GetString("ApplyHomePosition_InvalidKeyword", resourceCulture);
            }
        }
        
        internal static string ApplyHomePosition_NoSolution_SomeVMs {
            get {
                return ResourceManager.GetString("ApplyHomePosition_NoSolution_SomeVMs", resourceCulture);
            }
        }
        
        internal static string ApplyHomePosition_NoSolution_VM {
            get {
                return ResourceManager.GetString("ApplyHomePosition_NoSolution_VM", resourceCulture);
            }
        }
        
        internal static string ApplyHomePosition_NotifyInfo {
            get {
                return ResourceManager.GetString("ApplyHomePosition_NotifyInfo", resourceCulture);
            }
        }
        
        internal static string ApplyHomePosition_TargetGroupIsAlreadyOK {
            get {
                return ResourceManager.GetString("ApplyHomePosition_TargetGroupIsAlreadyOK", resourceCulture);
            }
        }
        
        internal static string ApplyHomePosition_TargetHostIsAlreadyOK {
            get {
                return ResourceManager.GetString("ApplyHomePosition_TargetHostIsAlreadyOK", resourceCulture);
            }
        }
        
        internal static string ApplyHomePosition_TargetHostsAreNotFound {
            get {
                return ResourceManager.GetString("ApplyHomePosition_TargetHostsAreNotFound", resourceCulture);
            }
        }
        
        internal static string ApplyRestriction_NoSolution_SomeVMs {
            get {
                return ResourceManager.GetString("ApplyRestriction_NoSolution_SomeVMs", resourceCulture);
            }
        }
        
        internal static string ApplyRestriction_NoSolution_VM {
            get {
                return ResourceManager.GetString("ApplyRestriction_NoSolution_VM", resourceCulture);
            }
        }
        
        internal static string ApplyRestriction_TargetGroupIsAlreadyOK {
            get {
                return ResourceManager.GetString("ApplyRestriction_TargetGroupIsAlreadyOK", resourceCulture);
            }
        }
        
        internal static string ApplyRestriction_TargetHostIsAlreadyOK {
            get {
                return ResourceManager.GetString("ApplyRestriction_TargetHostIsAlreadyOK", resourceCulture);
            }
        }
        
        internal static string ApplyRestriction_TargetHostIsNotAssigned {
            get {
                return ResourceManager.GetString("ApplyRestriction_TargetHostIsNotAssigned", resourceCulture);
            }
        }
        
        internal static string BindDiskVolume_AutoSelectStoragePool_Array_Tag {
            get {
                return ResourceManager.GetString("BindDiskVolume_AutoSelectStoragePool_Array_Tag", resourceCulture);
            }
        }
        
        internal static string BindDiskVolume_AutoSelectStoragePool_Failed {
            get {
                return ResourceManager.GetString("BindDiskVolume_AutoSelectStoragePool_Failed", resourceCulture);
            }
        }
        
        internal static string BindDiskVolume_AutoSelectStoragePool_Tag {
            get {
                return ResourceManager.GetString("BindDiskVolume_AutoSelectStoragePool_Tag", resourceCulture);
            }
        }
        
        internal static string BindDiskVolume_Execute {
            get {
                return ResourceManager.GetString("BindDiskVolume_Execute", resourceCulture);
            }
        }
        
        internal static string BindDiskVolume_TargetStoragePoolIsNotFound {
            get {
                return ResourceManager.GetString("BindDiskVolume_TargetStoragePoolIsNotFound", resourceCulture);
            }
        }
        
        internal static string Create_CandidateStorage_Datastore {
            get {
                return ResourceManager.GetString("Create_CandidateStorage_Datastore", resourceCulture);
            }
        }
        
        internal static string Create_CandidateStorage_Datastore_Name {
            get {
                return ResourceManager.GetString("Create_CandidateStorage_Datastore_Name", resourceCulture);
            }
        }
        
        internal static string Create_CandidateStorage_Datastore_Tags {
            get {
                return ResourceManager.GetString("Create_CandidateStorage_Datastore_Tags", resourceCulture);
            }
        }
        
        internal static string Create_CandidateStorage_Rdm {
            get {
                return ResourceManager.GetString("Create_CandidateStorage_Rdm", resourceCulture);
            }
        }
        
        internal static string Create_CandidateStorage_Rdm_Tags {
            get {
                return ResourceManager.GetString("Create_CandidateStorage_Rdm_Tags", resourceCulture);
            }
        }
        
        internal static string Create_Datastore_CapacityOver {
            get {
                return ResourceManager.GetString("Create_Datastore_CapacityOver", resourceCulture);
            }
        }
        
        internal static string Create_Datastore_MaxUsageOver {
            get {
                return ResourceManager.GetString("Create_Datastore_MaxUsageOver", resourceCulture);
            }
        }
        
        internal static string Create_DestinationStorage_Datastore {
            get {
                return ResourceManager.GetString("Create_DestinationStorage_Datastore", resourceCulture);
            }
        }
        
        internal static string Create_DestinationStorage_Datastore_Name {
            get {
                return ResourceManager.GetString("Create_DestinationStorage_Datastore_Name", resourceCulture);
            }
        }
        
        internal static string Create_DestinationStorage_Datastore_Tags {
            get {
                return ResourceManager.GetString("Create_DestinationStorage_Datastore_Tags", resourceCulture);
            }
        }
        
        internal static string Create_DestinationStorage_Rdm {
            get {
                return ResourceManager.GetString("Create_DestinationStorage_Rdm", resourceCulture);
            }
        }
        
        internal static string Create_DestinationStorage_Rdm_Tags {
            get {
                return ResourceManager.GetString("Create_DestinationStorage_Rdm_Tags", resourceCulture);
            }
        }
        
        internal static string Create_Detail_NoResourcePools {
            get {
                return ResourceManager.GetString("Create_Detail_NoResourcePools", resourceCulture);
            }
        }
        
        internal static string Create_Detail_NoResourcePoolsEnough {
            get {
                return ResourceManager.GetString("Create_Detail_NoResourcePoolsEnough", resourceCulture);
            }
        }
        
        internal static string Create_Detail_NoSolution {
            get {
                return ResourceManager.GetString("Create_Detail_NoSolution", resourceCulture);
            }
        }
        
        internal static string Create_Detail_NotFoundCandidateStorages {
            get {
                return ResourceManager.GetString("Create_Detail_NotFoundCandidateStorages", resourceCulture);
            }
        }
        
        internal static string Create_Detail_NotFoundDestinationStorage {
            get {
                return ResourceManager.GetString("Create_Detail_NotFoundDestinationStorage", resourceCulture);
            }
        }
        
        internal static string Create_Detail_ResourcePoolNotEnough {
            get {
                return ResourceManager.GetString("Create_Detail_ResourcePoolNotEnough", resourceCulture);
            }
        }
        
        internal static string Create_Failed {
            get {
                return ResourceManager.GetString("Create_Failed", resourceCulture);
            }
        }
        
        internal static string Create_Failed_LunChanged {
            get {
                return ResourceManager.GetString("Create_Failed_LunChanged", resourceCulture);
            }
        }
        
        internal static string Create_Failed_LunLocked {
            get {
                return ResourceManager.GetString("Create_Failed_LunLocked", resourceCulture);
            }
        }
        
        internal static string Create_ResourcePoolNotCandidate {
            get {
                return ResourceManager.GetString("Create_ResourcePoolNotCandidate", resourceCulture);
            }
        }
        
        internal static string Create_SearchSolution {
            get {
                return ResourceManager.GetString("Create_SearchSolution", resourceCulture);
            }
        }
        
        internal static string Create_SearchTarget_VirtualDisk {
            get {
                return ResourceManager.GetString("Create_SearchTarget_VirtualDisk", resourceCulture);
            }
        }
        
        internal static string Create_SearchTarget_VM {
            get {
                return ResourceManager.GetString("Create_SearchTarget_VM", resourceCulture);
            }
        }
        
        internal static string Create_Type_Create {
            get {
                return ResourceManager.GetString("Create_Type_Create", resourceCulture);
            }
        }
        
        internal static string Create_Type_Customize {
            get {
                return ResourceManager.GetString("Create_Type_Customize", resourceCulture);
            }
        }
        
        internal static string Create_Type_Reconstruct {
            get {
                return ResourceManager.GetString("Create_Type_Reconstruct", resourceCulture);
            }
        }
        
        internal static string CreateVM_CannotCreate_SpecifiedDatastoreNotAvailable {
            get {
                return ResourceManager.GetString("CreateVM_CannotCreate_SpecifiedDatastoreNotAvailable", resourceCulture);
            }
        }
        
        internal static string CreateVM_CannotCreate_SpecifiedDatastoreNotFound {
            get {
                return ResourceManager.GetString("CreateVM_CannotCreate_SpecifiedDatastoreNotFound", resourceCulture);
            }
        }
        
        internal static string CreateVM_CannotCreate_SpecifiedHostNotCandidate {
            get {
                return ResourceManager.GetString("CreateVM_CannotCreate_SpecifiedHostNotCandidate", resourceCulture);
            }
        }
        
        internal static string CreateVM_Create {
            get {
                return ResourceManager.GetString("CreateVM_Create", resourceCulture);
            }
        }
        
        internal static string CreateVM_Created {
            get {
                return ResourceManager.GetString("CreateVM_Created", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_AllHostsCapacityOver {
            get {
                return ResourceManager.GetString("CreateVM_Detail_AllHostsCapacityOver", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostAtFault {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostAtFault", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostInMaintenance {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostInMaintenance", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostLocked {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostLocked", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostNetworkNG {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostNetworkNG", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostNotActive {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostNotActive", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostNotFoundDatastore {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostNotFoundDatastore", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostNotFoundImageFile {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostNotFoundImageFile", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostNotFoundScopeDatastore {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostNotFoundScopeDatastore", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostNotManaged {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostNotManaged", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostNotPermittedScopeDatastore {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostNotPermittedScopeDatastore", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostNotRunning {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostNotRunning", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostOutOfScopeDatacenter {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostOutOfScopeDatacenter", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostOutOfScopeHost {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostOutOfScopeHost", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostOutOfScopeManager {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostOutOfScopeManager", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostOutOfScopeSharedDatastore {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostOutOfScopeSharedDatastore", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostRestrainedVmPowerOn {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostRestrainedVmPowerOn", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_HostRestrictionNG {
            get {
                return ResourceManager.GetString("CreateVM_Detail_HostRestrictionNG", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_NoDestinationCandidates {
            get {
                return ResourceManager.GetString("CreateVM_Detail_NoDestinationCandidates", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_NotFoundDatastoreProfiled {
            get {
                return ResourceManager.GetString("CreateVM_Detail_NotFoundDatastoreProfiled", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_NotFoundDatastoreSpecified {
            get {
                return ResourceManager.GetString("CreateVM_Detail_NotFoundDatastoreSpecified", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_NotFoundSourceDatastore {
            get {
                return ResourceManager.GetString("CreateVM_Detail_NotFoundSourceDatastore", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_NotFoundSourceHost {
            get {
                return ResourceManager.GetString("CreateVM_Detail_NotFoundSourceHost", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_NotPermittedDatastoreSpecified {
            get {
                return ResourceManager.GetString("CreateVM_Detail_NotPermittedDatastoreSpecified", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_NotSourceDatastoreProfiled {
            get {
                return ResourceManager.GetString("CreateVM_Detail_NotSourceDatastoreProfiled", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_NotSourceDatastoreProfiledTag {
            get {
                return ResourceManager.GetString("CreateVM_Detail_NotSourceDatastoreProfiledTag", resourceCulture);
            }
        }
        
        internal static string CreateVM_Detail_NotSourceDatastoreSpecified {
            get {
                return ResourceManager.GetString("CreateVM_Detail_NotSourceDatastoreSpecified", resourceCulture);
            }
        }
        
        internal static string CreateVM_HostNotCandidate {
            get {
                return ResourceManager.GetString("CreateVM_HostNotCandidate", resourceCulture);
            }
        }
        
        internal static string CreateVM_HostNotCandidateForTemplate {
            get {
                return ResourceManager.GetString("CreateVM_HostNotCandidateForTemplate", resourceCulture);
            }
        }
        
        internal static string CreateVM_NoAvailableNames {
            get {
                return ResourceManager.GetString("CreateVM_NoAvailableNames", resourceCulture);
            }
        }
        
        internal static string CreateVM_NotCreated {
            get {
                return ResourceManager.GetString("CreateVM_NotCreated", resourceCulture);
            }
        }
        
        internal static string CreateVM_NoTemplates {
            get {
                return ResourceManager.GetString("CreateVM_NoTemplates", resourceCulture);
            }
        }
        
        internal static string CreateVM_Source_Image {
            get {
                return ResourceManager.GetString("CreateVM_Source_Image", resourceCulture);
            }
        }
        
        internal static string CreateVM_Source_Template {
            get {
                return ResourceManager.GetString("CreateVM_Source_Template", resourceCulture);
            }
        }
        
        internal static string CreateVM_TemplateExcluded {
            get {
                return ResourceManager.GetString("CreateVM_TemplateExcluded", resourceCulture);
            }
        }
        
        internal static string CreateVM_VmsGroupOutOfScopeDatacenter {
            get {
                return ResourceManager.GetString("CreateVM_VmsGroupOutOfScopeDatacenter", resourceCulture);
            }
        }
        
        internal static string CreateVM_VmsGroupOutOfScopeHost {
            get {
                return ResourceManager.GetString("CreateVM_VmsGroupOutOfScopeHost", resourceCulture);
            }
        }
        
        internal static string CreateVM_VmsGroupOutOfScopeManager {
            get {
                return ResourceManager.GetString("CreateVM_VmsGroupOutOfScopeManager", resourceCulture);
            }
        }
        
        internal static string Dependency_Failed_Circulated {
            get {
                return ResourceManager.GetString("Dependency_Failed_Circulated", resourceCulture);
            }
        }
        
        internal static string Dependency_Failed_Conflict {
            get {
                return ResourceManager.GetString("Dependency_Failed_Conflict", resourceCulture);
            }
        }
        
        internal static string Dependency_Failed_DuplicateName {
            get {
                return ResourceManager.GetString("Dependency_Failed_DuplicateName", resourceCulture);
            }
        }
        
        internal static string Dependency_Failed_EmptyName {
            get {
                return ResourceManager.GetString("Dependency_Failed_EmptyName", resourceCulture);
            }
        }
        
        internal static string Dependency_Failed_ExceedMaxLength {
            get {
                return ResourceManager.GetString("Dependency_Failed_ExceedMaxLength", resourceCulture);
            }
        }
        
        internal static string Dependency_Failed_SelfDependency {
            get {
                return ResourceManager.GetString("Dependency_Failed_SelfDependency", resourceCulture);
            }
        }
        
        internal static string Dependency_Failed_SettingNotFound {
            get {
                return ResourceManager.GetString("Dependency_Failed_SettingNotFound", resourceCulture);
            }
        }
        
        internal static string Dependency_Failed_TooLongName {
            get {
                return ResourceManager.GetString("Dependency_Failed_TooLongName", resourceCulture);
            }
        }
        
        internal static string Dependency_Format {
            get {
                return ResourceManager.GetString("Dependency_Format", resourceCulture);
            }
        }
        
        internal static string Dependency_Machine_DependencyRelated {
            get {
                return ResourceManager.GetString("Dependency_Machine_DependencyRelated", resourceCulture);
            }
        }
        
        internal static string Dependency_Machine_Destination {
            get {
                return ResourceManager.GetString("Dependency_Machine_Destination", resourceCulture);
            }
        }
        
        internal static string Dependency_Machine_Source {
            get {
                return ResourceManager.GetString("Dependency_Machine_Source", resourceCulture);
            }
        }
        
        internal static string Dependency_Parse_ExceedMaxDepth {
            get {
                return ResourceManager.GetString("Dependency_Parse_ExceedMaxDepth", resourceCulture);
            }
        }
        
        internal static string Engine_Initializing {
            get {
                return ResourceManager.GetString("Engine_Initializing", resourceCulture);
            }
        }
        
        internal static string Engine_Searching {
            get {
                return ResourceManager.GetString("Engine_Searching", resourceCulture);
            }
        }
        
        internal static string EventLog_PartsFailed {
            get {
                return ResourceManager.GetString("EventLog_PartsFailed", resourceCulture);
            }
        }
        
        internal static string EventLog_PartsFinished {
            get {
                return ResourceManager.GetString("EventLog_PartsFinished", resourceCulture);
            }
        }
        
        internal static string EventLog_PartsStart {
            get {
                return ResourceManager.GetString("EventLog_PartsStart", resourceCulture);
            }
        }
        
        internal static string Failover_CannotMove_AllVM {
            get {
                return ResourceManager.GetString("Failover_CannotMove_AllVM", resourceCulture);
            }
        }
        
        internal static string Failover_CannotMove_AllVMAndTemplate {
            get {
                return ResourceManager.GetString("Failover_CannotMove_AllVMAndTemplate", resourceCulture);
            }
        }
        
        internal static string Failover_CannotMove_ForRestriction {
            get {
                return ResourceManager.GetString("Failover_CannotMove_ForRestriction", resourceCulture);
            }
        }
        
        internal static string Failover_CannotMove_Info {
            get {
                return ResourceManager.GetString("Failover_CannotMove_Info", resourceCulture);
            }
        }
        
        internal static string Failover_CannotMove_Locked {
            get {
                return ResourceManager.GetString("Failover_CannotMove_Locked", resourceCulture);
            }
        }
        
        internal static string Failover_CannotMove_NoPlan {
            get {
                return ResourceManager.GetString("Failover_CannotMove_NoPlan", resourceCulture);
            }
        }
        
        internal static string Failover_DependentReboot {
            get {
                return ResourceManager.GetString("Failover_DependentReboot", resourceCulture);
            }
        }
        
        internal static string Failover_HasHoldRestriction {
            get {
                return ResourceManager.GetString("Failover_HasHoldRestriction", resourceCulture);
            }
        }
        
        internal static string Failover_NotFoundInactiveVMAndTemplate {
            get {
                return ResourceManager.GetString("Failover_NotFoundInactiveVMAndTemplate", resourceCulture);
            }
        }
        
        internal static string Failover_NotifyEmergencyHost {
            get {
                return ResourceManager.GetString("Failover_NotifyEmergencyHost", resourceCulture);
            }
        }
        
        internal static string Failover_NotifyEmergencyHostName {
            get {
                return ResourceManager.GetString("Failover_NotifyEmergencyHostName", resourceCulture);
            }
        }
        
        internal static string Failover_OutputVMNames {
            get {
                return ResourceManager.GetString("Failover_OutputVMNames", resourceCulture);
            }
        }
        
        internal static string Failover_Prepare {
            get {
                return ResourceManager.GetString("Failover_Prepare", resourceCulture);
            }
        }
        
        internal static string Failover_ReplaceMaster {
            get {
                return ResourceManager.GetString("Failover_ReplaceMaster", resourceCulture);
            }
        }
        
        internal static string Failover_ReplaceMasterAfterStartup {
            get {
                return ResourceManager.GetString("Failover_ReplaceMasterAfterStartup", resourceCulture);
            }
        }
        
        internal static string Failover_SourceIsAlreadyOK {
            get {
                return ResourceManager.GetString("Failover_SourceIsAlreadyOK", resourceCulture);
            }
        }
        
        internal static string Failover_StartupOutsource {
            get {
                return ResourceManager.GetString("Failover_StartupOutsource", resourceCulture);
            }
        }
        
        internal static string GetMachineStatus_NotSupported {
            get {
                return ResourceManager.GetString("GetMachineStatus_NotSupported", resourceCulture);
            }
        }
        
        internal static string ImmediateVMPlacement_Move_ActiveHost {
            get {
                return ResourceManager.GetString("ImmediateVMPlacement_Move_ActiveHost", resourceCulture);
            }
        }
        
        internal static string ImmediateVMPlacement_Move_StartupHost {
            get {
                return ResourceManager.GetString("ImmediateVMPlacement_Move_StartupHost", resourceCulture);
            }
        }
        
        internal static string ImmediateVMPlacement_Move_WaitHost {
            get {
                return ResourceManager.GetString("ImmediateVMPlacement_Move_WaitHost", resourceCulture);
            }
        }
        
        internal static string LoadBalance_DetectFlood {
            get {
                return ResourceManager.GetString("LoadBalance_DetectFlood", resourceCulture);
            }
        }
        
        internal static string Loadbalance_MasterIsNotActive {
            get {
                return ResourceManager.GetString("Loadbalance_MasterIsNotActive", resourceCulture);
            }
        }
        
        internal static string Loadbalance_ScaleOut {
            get {
                return ResourceManager.GetString("Loadbalance_ScaleOut", resourceCulture);
            }
        }
        
        internal static string Loadbalance_SourceIsAlreadyOK {
            get {
                return ResourceManager.GetString("Loadbalance_SourceIsAlreadyOK", resourceCulture);
            }
        }
        
        internal static string MigrateVM_AgainstEq {
            get {
                return ResourceManager.GetString("MigrateVM_AgainstEq", resourceCulture);
            }
        }
        
        internal static string MigrateVM_AgainstNe {
            get {
                return ResourceManager.GetString("MigrateVM_AgainstNe", resourceCulture);
            }
        }
        
        internal static string MigrateVM_AgainstRestriction {
            get {
                return ResourceManager.GetString("MigrateVM_AgainstRestriction", resourceCulture);
            }
        }
        
        internal static string MigrateVM_CannotShutdownManagementServer {
            get {
                return ResourceManager.GetString("MigrateVM_CannotShutdownManagementServer", resourceCulture);
            }
        }
        
        internal static string MigrateVM_CannotSuspendManagementServer {
            get {
                return ResourceManager.GetString("MigrateVM_CannotSuspendManagementServer", resourceCulture);
            }
        }
        
        internal static string MigrateVM_CapacityOver {
            get {
                return ResourceManager.GetString("MigrateVM_CapacityOver", resourceCulture);
            }
        }
        
        internal static string MigrateVM_FailedEqMember {
            get {
                return ResourceManager.GetString("MigrateVM_FailedEqMember", resourceCulture);
            }
        }
        
        internal static string MigrateVM_NotSupportDependedWithShutdown {
            get {
                return ResourceManager.GetString("MigrateVM_NotSupportDependedWithShutdown", resourceCulture);
            }
        }
        
        internal static string MigrateVM_NotSupportDependedWithSuspend {
            get {
                return ResourceManager.GetString("MigrateVM_NotSupportDependedWithSuspend", resourceCulture);
            }
        }
        
        internal static string MonitorSetting_InvalidRelation {
            get {
                return ResourceManager.GetString("MonitorSetting_InvalidRelation", resourceCulture);
            }
        }
        
        internal static string MonitorSetting_InvalidValue {
            get {
                return ResourceManager.GetString("MonitorSetting_InvalidValue", resourceCulture);
            }
        }
        
        internal static string MonitorSetting_OutOfRange {
            get {
                return ResourceManager.GetString("MonitorSetting_OutOfRange", resourceCulture);
            }
        }
        
        internal static string PartsDescription_Accept {
            get {
                return ResourceManager.GetString("PartsDescription_Accept", resourceCulture);
            }
        }
        
        internal static string PartsDescription_ApplyHomePosition {
            get {
                return ResourceManager.GetString("PartsDescription_ApplyHomePosition", resourceCulture);
            }
        }
        
        internal static string PartsDescription_ApplyRestriction {
            get {
                return ResourceManager.GetString("PartsDescription_ApplyRestriction", resourceCulture);
            }
        }
        
        internal static string PartsDescription_BindDiskVolume {
            get {
                return ResourceManager.GetString("PartsDescription_BindDiskVolume", resourceCulture);
            }
        }
        
        internal static string PartsDescription_CreateVM {
            get {
                return ResourceManager.GetString("PartsDescription_CreateVM", resourceCulture);
            }
        }
        
        internal static string PartsDescription_CustomizeVM {
            get {
                return ResourceManager.GetString("PartsDescription_CustomizeVM", resourceCulture);
            }
        }
        
        internal static string PartsDescription_Failover {
            get {
                return ResourceManager.GetString("PartsDescription_Failover", resourceCulture);
            }
        }
        
        internal static string PartsDescription_ImportVM {
            get {
                return ResourceManager.GetString("PartsDescription_ImportVM", resourceCulture);
            }
        }
        
        internal static string PartsDescription_LoadBalance {
            get {
                return ResourceManager.GetString("PartsDescription_LoadBalance", resourceCulture);
            }
        }
        
        internal static string PartsDescription_MigrateVM {
            get {
                return ResourceManager.GetString("PartsDescription_MigrateVM", resourceCulture);
            }
        }
        
        internal static string PartsDescription_PowerSave {
            get {
                return ResourceManager.GetString("PartsDescription_PowerSave", resourceCulture);
            }
        }
        
        internal static string PartsDescription_PredictiveShutdown {
            get {
                return ResourceManager.GetString("PartsDescription_PredictiveShutdown", resourceCulture);
            }
        }
        
        internal static string PartsDescription_Reboot {
            get {
                return ResourceManager.GetString("PartsDescription_Reboot", resourceCulture);
            }
        }
        
        internal static string PartsDescription_ReconstructVM {
            get {
                return ResourceManager.GetString("PartsDescription_ReconstructVM", resourceCulture);
            }
        }
        
        internal static string PartsDescription_Shutdown {
            get {
                return ResourceManager.GetString("PartsDescription_Shutdown", resourceCulture);
            }
        }
        
        internal static string PartsDescription_Startup {
            get {
                return ResourceManager.GetString("PartsDescription_Startup", resourceCulture);
            }
        }
        
        internal static string PartsDescription_Suspend {
            get {
                return ResourceManager.GetString("PartsDescription_Suspend", resourceCulture);
            }
        }
        
        internal static string PowerControl_PhysicalMachine {
            get {
                return ResourceManager.GetString("PowerControl_PhysicalMachine", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_AgainstEq {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_AgainstEq", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_AgainstFT {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_AgainstFT", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_AgainstNe {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_AgainstNe", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_AgainstRestriction {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_AgainstRestriction", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_AtFault {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_AtFault", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_CapacityOver {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_CapacityOver", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_CpuOver {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_CpuOver", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_CpuReservationOver {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_CpuReservationOver", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_ExecutionTarget {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_ExecutionTarget", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_HasNeRestriction {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_HasNeRestriction", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_InMaintenance {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_InMaintenance", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_Locked {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_Locked", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_MemoryOver {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_MemoryOver", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_MemoryReservationOver {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_MemoryReservationOver", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_NotActive {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_NotActive", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_NotAvailable {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_NotAvailable", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_NotBest {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_NotBest", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_CurrentHost_RestrainedVmPowerOn {
            get {
                return ResourceManager.GetString("PowerControl_VM_CurrentHost_RestrainedVmPowerOn", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_Detail_DisabledSearch {
            get {
                return ResourceManager.GetString("PowerControl_VM_Detail_DisabledSearch", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_Detail_HostNotFound {
            get {
                return ResourceManager.GetString("PowerControl_VM_Detail_HostNotFound", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_Detail_NoDestinationCandidates {
            get {
                return ResourceManager.GetString("PowerControl_VM_Detail_NoDestinationCandidates", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_Detail_NoSolution {
            get {
                return ResourceManager.GetString("PowerControl_VM_Detail_NoSolution", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_Detail_NotManaged {
            get {
                return ResourceManager.GetString("PowerControl_VM_Detail_NotManaged", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_Failed_Detail {
            get {
                return ResourceManager.GetString("PowerControl_VM_Failed_Detail", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_Failed_HostStatusFailed {
            get {
                return ResourceManager.GetString("PowerControl_VM_Failed_HostStatusFailed", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_Failed_HostStatusNotFound {
            get {
                return ResourceManager.GetString("PowerControl_VM_Failed_HostStatusNotFound", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_SearchSolution {
            get {
                return ResourceManager.GetString("PowerControl_VM_SearchSolution", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_SearchSolution_Detail {
            get {
                return ResourceManager.GetString("PowerControl_VM_SearchSolution_Detail", resourceCulture);
            }
        }
        
        internal static string PowerControl_VM_WithoutSearch {
            get {
                return ResourceManager.GetString("PowerControl_VM_WithoutSearch", resourceCulture);
            }
        }
        
        internal static string PowerControl_VMServer {
            get {
                return ResourceManager.GetString("PowerControl_VMServer", resourceCulture);
            }
        }
        
        internal static string PowerSave_CheckNumReserve {
            get {
                return ResourceManager.GetString("PowerSave_CheckNumReserve", resourceCulture);
            }
        }
        
        internal static string PowerSave_DetectComplexRestriction {
            get {
                return ResourceManager.GetString("PowerSave_DetectComplexRestriction", resourceCulture);
            }
        }
        
        internal static string PowerSave_DetectConflictOperation {
            get {
                return ResourceManager.GetString("PowerSave_DetectConflictOperation", resourceCulture);
            }
        }
        
        internal static string PowerSave_DetectDependency {
            get {
                return ResourceManager.GetString("PowerSave_DetectDependency", resourceCulture);
            }
        }
        
        internal static string PowerSave_DetectFlood {
            get {
                return ResourceManager.GetString("PowerSave_DetectFlood", resourceCulture);
            }
        }
        
        internal static string PowerSave_DetectHighLoadMember {
            get {
                return ResourceManager.GetString("PowerSave_DetectHighLoadMember", resourceCulture);
            }
        }
        
        internal static string PowerSave_DetectHoldRestriction {
            get {
                return ResourceManager.GetString("PowerSave_DetectHoldRestriction", resourceCulture);
            }
        }
        
        internal static string PowerSave_DetectLowPriority {
            get {
                return ResourceManager.GetString("PowerSave_DetectLowPriority", resourceCulture);
            }
        }
        
        internal static string PowerSave_DetectSpare {
            get {
                return ResourceManager.GetString("PowerSave_DetectSpare", resourceCulture);
            }
        }
        
        internal static string PowerSave_DetectUnmanaged {
            get {
                return ResourceManager.GetString("PowerSave_DetectUnmanaged", resourceCulture);
            }
        }
        
        internal static string PowerSave_EnterWaitMode {
            get {
                return ResourceManager.GetString("PowerSave_EnterWaitMode", resourceCulture);
            }
        }
        
        internal static string PowerSave_ForceCancel {
            get {
                return ResourceManager.GetString("PowerSave_ForceCancel", resourceCulture);
            }
        }
        
        internal static string PowerSave_FreezeOperation {
            get {
                return ResourceManager.GetString("PowerSave_FreezeOperation", resourceCulture);
            }
        }
        
        internal static string PowerSave_Holded {
            get {
                return ResourceManager.GetString("PowerSave_Holded", resourceCulture);
            }
        }
        
        internal static string PowerSave_NotAllowedShutdown {
            get {
                return ResourceManager.GetString("PowerSave_NotAllowedShutdown", resourceCulture);
            }
        }
        
        internal static string PowerSave_NotEnoughCapacity {
            get {
                return ResourceManager.GetString("PowerSave_NotEnoughCapacity", resourceCulture);
            }
        }
        
        internal static string PowerSave_NumActive {
            get {
                return ResourceManager.GetString("PowerSave_NumActive", resourceCulture);
            }
        }
        
        internal static string PowerSave_SourceIsNotEmpty {
            get {
                return ResourceManager.GetString("PowerSave_SourceIsNotEmpty", resourceCulture);
            }
        }
        
        internal static string PowerSave_SourceIsSpare {
            get {
                return ResourceManager.GetString("PowerSave_SourceIsSpare", resourceCulture);
            }
        }
        
        internal static string PowerSave_SourceWasReserved {
            get {
                return ResourceManager.GetString("PowerSave_SourceWasReserved", resourceCulture);
            }
        }
        
        internal static string PowerSave_TargetHostIsReserved {
            get {
                return ResourceManager.GetString("PowerSave_TargetHostIsReserved", resourceCulture);
            }
        }
        
        internal static string PredictiveShutdown_NotAllowed {
            get {
                return ResourceManager.GetString("PredictiveShutdown_NotAllowed", resourceCulture);
            }
        }
        
        internal static string PredictiveStartup_DetectedStartingHost {
            get {
                return ResourceManager.GetString("PredictiveStartup_DetectedStartingHost", resourceCulture);
            }
        }
        
        internal static string PredictiveStartup_Group {
            get {
                return ResourceManager.GetString("PredictiveStartup_Group", resourceCulture);
            }
        }
        
        internal static string PredictiveStartup_IsNotVMServer {
            get {
                return ResourceManager.GetString("PredictiveStartup_IsNotVMServer", resourceCulture);
            }
        }
        
        internal static string PredictiveStartup_Machine {
            get {
                return ResourceManager.GetString("PredictiveStartup_Machine", resourceCulture);
            }
        }
        
        internal static string PredictiveStartup_NotEnough {
            get {
                return ResourceManager.GetString("PredictiveStartup_NotEnough", resourceCulture);
            }
        }
        
        internal static string PredictiveStartup_NothingToDo {
            get {
                return ResourceManager.GetString("PredictiveStartup_NothingToDo", resourceCulture);
            }
        }
        
        internal static string PredictiveStartup_RunningOtherOperation {
            get {
                return ResourceManager.GetString("PredictiveStartup_RunningOtherOperation", resourceCulture);
            }
        }
        
        internal static string PrepareFailover_Base {
            get {
                return ResourceManager.GetString("PrepareFailover_Base", resourceCulture);
            }
        }
        
        internal static string Reboot_Machine_SkipDependencyAutoStartup {
            get {
                return ResourceManager.GetString("Reboot_Machine_SkipDependencyAutoStartup", resourceCulture);
            }
        }
        
        internal static string Reboot_Machine_SkipInactiveDependencySource {
            get {
                return ResourceManager.GetString("Reboot_Machine_SkipInactiveDependencySource", resourceCulture);
            }
        }
        
        internal static string Reboot_ManagementServer_ExistsOtherTarget {
            get {
                return ResourceManager.GetString("Reboot_ManagementServer_ExistsOtherTarget", resourceCulture);
            }
        }
        
        internal static string Reboot_VM_Reboot_ActiveHost {
            get {
                return ResourceManager.GetString("Reboot_VM_Reboot_ActiveHost", resourceCulture);
            }
        }
        
        internal static string Reboot_VM_Reboot_StartupHost {
            get {
                return ResourceManager.GetString("Reboot_VM_Reboot_StartupHost", resourceCulture);
            }
        }
        
        internal static string Reboot_VM_Reboot_WaitHost {
            get {
                return ResourceManager.GetString("Reboot_VM_Reboot_WaitHost", resourceCulture);
            }
        }
        
        internal static string Reboot_VM_ShutdownAndMove_ActiveHost {
            get {
                return ResourceManager.GetString("Reboot_VM_ShutdownAndMove_ActiveHost", resourceCulture);
            }
        }
        
        internal static string Reboot_VM_ShutdownAndMove_StartupHost {
            get {
                return ResourceManager.GetString("Reboot_VM_ShutdownAndMove_StartupHost", resourceCulture);
            }
        }
        
        internal static string Reboot_VM_ShutdownAndMove_WaitHost {
            get {
                return ResourceManager.GetString("Reboot_VM_ShutdownAndMove_WaitHost", resourceCulture);
            }
        }
        
        internal static string Reboot_VMServer_Base {
            get {
                return ResourceManager.GetString("Reboot_VMServer_Base", resourceCulture);
            }
        }
        
        internal static string Recommendation_NoRecommendation {
            get {
                return ResourceManager.GetString("Recommendation_NoRecommendation", resourceCulture);
            }
        }
        
        internal static string Recommendation_ServerDefinitionIsNotFound {
            get {
                return ResourceManager.GetString("Recommendation_ServerDefinitionIsNotFound", resourceCulture);
            }
        }
        
        internal static string ReplaceMaster_Base {
            get {
                return ResourceManager.GetString("ReplaceMaster_Base", resourceCulture);
            }
        }
        
        internal static string ReserveClient_CouldNotReserveResources {
            get {
                return ResourceManager.GetString("ReserveClient_CouldNotReserveResources", resourceCulture);
            }
        }
        
        internal static string ResourceEvent_RequireScaleout {
            get {
                return ResourceManager.GetString("ResourceEvent_RequireScaleout", resourceCulture);
            }
        }
        
        internal static string ResourcePool_CriticalAsserted {
            get {
                return ResourceManager.GetString("ResourcePool_CriticalAsserted", resourceCulture);
            }
        }
        
        internal static string ResourcePool_CriticalDeasserted {
            get {
                return ResourceManager.GetString("ResourcePool_CriticalDeasserted", resourceCulture);
            }
        }
        
        internal static string ResourcePool_InfoAsserted {
            get {
                return ResourceManager.GetString("ResourcePool_InfoAsserted", resourceCulture);
            }
        }
        
        internal static string ResourcePool_InfoDeasserted {
            get {
                return ResourceManager.GetString("ResourcePool_InfoDeasserted", resourceCulture);
            }
        }
        
        internal static string ResourcePool_WarningAsserted {
            get {
                return ResourceManager.GetString("ResourcePool_WarningAsserted", resourceCulture);
            }
        }
        
        internal static string ResourcePool_WarningDeasserted {
            get {
                return ResourceManager.GetString("ResourcePool_WarningDeasserted", resourceCulture);
            }
        }
        
        internal static string Restriction_Invalid {
            get {
                return ResourceManager.GetString("Restriction_Invalid", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_ArgumentIsEmpty {
            get {
                return ResourceManager.GetString("RestrictionUtil_ArgumentIsEmpty", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_CannotUpdate {
            get {
                return ResourceManager.GetString("RestrictionUtil_CannotUpdate", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_DetectConflictForEqGroup {
            get {
                return ResourceManager.GetString("RestrictionUtil_DetectConflictForEqGroup", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_DetectConflictGroupName {
            get {
                return ResourceManager.GetString("RestrictionUtil_DetectConflictGroupName", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_DetectConflictRestriction {
            get {
                return ResourceManager.GetString("RestrictionUtil_DetectConflictRestriction", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_DetectIntersectForGroup {
            get {
                return ResourceManager.GetString("RestrictionUtil_DetectIntersectForGroup", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_DetectInvalidGroupName {
            get {
                return ResourceManager.GetString("RestrictionUtil_DetectInvalidGroupName", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_DetectInvalidParentForTarget {
            get {
                return ResourceManager.GetString("RestrictionUtil_DetectInvalidParentForTarget", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_DetectLegacy {
            get {
                return ResourceManager.GetString("RestrictionUtil_DetectLegacy", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_DetectOverlap {
            get {
                return ResourceManager.GetString("RestrictionUtil_DetectOverlap", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_DetectSameRelation {
            get {
                return ResourceManager.GetString("RestrictionUtil_DetectSameRelation", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_InvalidType {
            get {
                return ResourceManager.GetString("RestrictionUtil_InvalidType", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_InvalidTypeWithExpect {
            get {
                return ResourceManager.GetString("RestrictionUtil_InvalidTypeWithExpect", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_NotFoundSpecify {
            get {
                return ResourceManager.GetString("RestrictionUtil_NotFoundSpecify", resourceCulture);
            }
        }
        
        internal static string RestrictionUtil_UpdateTargetIsLost {
            get {
                return ResourceManager.GetString("RestrictionUtil_UpdateTargetIsLost", resourceCulture);
            }
        }
        
        internal static string Shutdown_Detail_VMServerDependentOnVM {
            get {
                return ResourceManager.GetString("Shutdown_Detail_VMServerDependentOnVM", resourceCulture);
            }
        }
        
        internal static string Shutdown_SkipNotify {
            get {
                return ResourceManager.GetString("Shutdown_SkipNotify", resourceCulture);
            }
        }
        
        internal static string Shutdown_VMServer_Base {
            get {
                return ResourceManager.GetString("Shutdown_VMServer_Base", resourceCulture);
            }
        }
        
        internal static string Startup_Failed_AutoStart_Dependency {
            get {
                return ResourceManager.GetString("Startup_Failed_AutoStart_Dependency", resourceCulture);
            }
        }
        
        internal static string Startup_Failed_AutoStart_VM {
            get {
                return ResourceManager.GetString("Startup_Failed_AutoStart_VM", resourceCulture);
            }
        }
        
        internal static string Startup_Failed_AutoStart_VMSet {
            get {
                return ResourceManager.GetString("Startup_Failed_AutoStart_VMSet", resourceCulture);
            }
        }
        
        internal static string Startup_VM_Startup_ActiveHost {
            get {
                return ResourceManager.GetString("Startup_VM_Startup_ActiveHost", resourceCulture);
            }
        }
        
        internal static string Startup_VM_Startup_StartupHost {
            get {
                return ResourceManager.GetString("Startup_VM_Startup_StartupHost", resourceCulture);
            }
        }
        
        internal static string Startup_VM_Startup_WaitHost {
            get {
                return ResourceManager.GetString("Startup_VM_Startup_WaitHost", resourceCulture);
            }
        }
        
        internal static string Startup_VMServer_Base {
            get {
                return ResourceManager.GetString("Startup_VMServer_Base", resourceCulture);
            }
        }
        
        internal static string SubResourcePool_CriticalAsserted {
            get {
                return ResourceManager.GetString("SubResourcePool_CriticalAsserted", resourceCulture);
            }
        }
        
        internal static string SubResourcePool_CriticalDeasserted {
            get {
                return ResourceManager.GetString("SubResourcePool_CriticalDeasserted", resourceCulture);
            }
        }
        
        internal static string SubResourcePool_InfoAsserted {
            get {
                return ResourceManager.GetString("SubResourcePool_InfoAsserted", resourceCulture);
            }
        }
        
        internal static string SubResourcePool_InfoDeasserted {
            get {
                return ResourceManager.GetString("SubResourcePool_InfoDeasserted", resourceCulture);
            }
        }
        
        internal static string SubResourcePool_WarningAsserted {
            get {
                return ResourceManager.GetString("SubResourcePool_WarningAsserted", resourceCulture);
            }
        }
        
        internal static string SubResourcePool_WarningDeasserted {
            get {
                return ResourceManager.GetString("SubResourcePool_WarningDeasserted", resourceCulture);
            }
        }
        
        internal static string UnsealHost_Description {
            get {
                return ResourceManager.GetString("UnsealHost_Description", resourceCulture);
            }
        }
        
        internal static string UnsealHost_FailedTarget {
            get {
                return ResourceManager.GetString("UnsealHost_FailedTarget", resourceCulture);
            }
        }
        
        internal static string UnsealHost_KeepReserved {
            get {
                return ResourceManager.GetString("UnsealHost_KeepReserved", resourceCulture);
            }
        }
        
        internal static string UnsealHost_Unsealing {
            get {
                return ResourceManager.GetString("UnsealHost_Unsealing", resourceCulture);
            }
        }
        
        internal static string VMPlacement_FailoverActivity {
            get {
                return ResourceManager.GetString("VMPlacement_FailoverActivity", resourceCulture);
            }
        }
        
        internal static string VMPlacement_LostMachine {
            get {
                return ResourceManager.GetString("VMPlacement_LostMachine", resourceCulture);
            }
        }
        
        internal static string VMPlacement_MemoryCheckIsDisabled {
            get {
                return ResourceManager.GetString("VMPlacement_MemoryCheckIsDisabled", resourceCulture);
            }
        }
        
        internal static string VMPlacement_MigrateActivity {
            get {
                return ResourceManager.GetString("VMPlacement_MigrateActivity", resourceCulture);
            }
        }
        
        internal static string VMPlacement_MigrateAfterStartup {
            get {
                return ResourceManager.GetString("VMPlacement_MigrateAfterStartup", resourceCulture);
            }
        }
        
        internal static string VMPlacement_MigrateWithoutStartup {
            get {
                return ResourceManager.GetString("VMPlacement_MigrateWithoutStartup", resourceCulture);
            }
        }
        
        internal static string VMPlacement_MoveActivity {
            get {
                return ResourceManager.GetString("VMPlacement_MoveActivity", resourceCulture);
            }
        }
        
        internal static string VMPlacement_NotifyMaintenance {
            get {
                return ResourceManager.GetString("VMPlacement_NotifyMaintenance", resourceCulture);
            }
        }
        
        internal static string VMPlacement_NotifyMessage {
            get {
                return ResourceManager.GetString("VMPlacement_NotifyMessage", resourceCulture);
            }
        }
        
        internal static string VMPlacement_QuickMigrationActivity {
            get {
                return ResourceManager.GetString("VMPlacement_QuickMigrationActivity", resourceCulture);
            }
        }
        
        internal static string VMPlacement_SearchIsInterrupted {
            get {
                return ResourceManager.GetString("VMPlacement_SearchIsInterrupted", resourceCulture);
            }
        }
        
        internal static string VMPlacement_ShutdownAfterMigrate {
            get {
                return ResourceManager.GetString("VMPlacement_ShutdownAfterMigrate", resourceCulture);
            }
        }
        
        internal static string VMPlacement_ShutdownWithoutMigrate {
            get {
                return ResourceManager.GetString("VMPlacement_ShutdownWithoutMigrate", resourceCulture);
            }
        }
        
        internal static string VMPlacement_SourceIsNotVMServer {
            get {
                return ResourceManager.GetString("VMPlacement_SourceIsNotVMServer", resourceCulture);
            }
        }
        
        internal static string VMPlacement_StartupVM {
            get {
                return ResourceManager.GetString("VMPlacement_StartupVM", resourceCulture);
            }
        }
        
        internal static string VMPlacement_StartupVMServer {
            get {
                return ResourceManager.GetString("VMPlacement_StartupVMServer", resourceCulture);
            }
        }
        
        internal static string VMPlacement_StorageMigrationActivity {
            get {
                return ResourceManager.GetString("VMPlacement_StorageMigrationActivity", resourceCulture);
            }
        }
        
        internal static string VMPlacement_TargetHostIsNotFound {
            get {
                return ResourceManager.GetString("VMPlacement_TargetHostIsNotFound", resourceCulture);
            }
        }
        
        internal static string WaitActivity_Canceled {
            get {
                return ResourceManager.GetString("WaitActivity_Canceled", resourceCulture);
            }
        }
        
        internal static string WaitActivity_Description {
            get {
                return ResourceManager.GetString("WaitActivity_Description", resourceCulture);
            }
        }
        
        internal static string WaitActivity_Failed {
            get {
                return ResourceManager.GetString("WaitActivity_Failed", resourceCulture);
            }
        }
        
        internal static string WaitActivity_Finished {
            get {
                return ResourceManager.GetString("WaitActivity_Finished", resourceCulture);
            }
        }
        
        internal static string WaitActivity_Start {
            get {
                return ResourceManager.GetString("WaitActivity_Start", resourceCulture);
            }
        }
        
        internal static string WaitStartupHost_Description {
            get {
                return ResourceManager.GetString("WaitStartupHost_Description", resourceCulture);
            }
        }
        
        internal static string WaitStartupHost_Failed {
            get {
                return ResourceManager.GetString("WaitStartupHost_Failed", resourceCulture);
            }
        }
        
        internal static string ABORTED_PREFIX {
            get {
                return ResourceManager.GetString("ABORTED_PREFIX", resourceCulture);
            }
        }
        
        internal static string ABORTED_SUFFIX {
            get {
                return ResourceManager.GetString("ABORTED_SUFFIX", resourceCulture);
            }
        }
        
        internal static string AS_INTERNAL_PROGRESS_START {
            get {
                return ResourceManager.GetString("AS_INTERNAL_PROGRESS_START", resourceCulture);
            }
        }
        
        internal static string ArgumentException {
            get {
                return ResourceManager.GetString("ArgumentException", resourceCulture);
            }
        }
        
        internal static string ArgumentExceptionDetail {
            get {
                return ResourceManager.GetString("ArgumentExceptionDetail", resourceCulture);
            }
        }
        
        internal static string ArgumentNullExceptionMessage {
            get {
                return ResourceManager.GetString("ArgumentNullExceptionMessage", resourceCulture);
            }
        }
        
        internal static string AsLock {
            get {
                return ResourceManager.GetString("AsLock", resourceCulture);
            }
        }
        
        internal static string CANCELED_PREFIX {
            get {
                return ResourceManager.GetString("CANCELED_PREFIX", resourceCulture);
            }
        }
        
        internal static string CANCELED_SUFFIX {
            get {
                return ResourceManager.GetString("CANCELED_SUFFIX", resourceCulture);
            }
        }
        
        internal static string COMMON_EXCEPTION {
            get {
                return ResourceManager.GetString("COMMON_EXCEPTION", resourceCulture);
            }
        }
        
        internal static string COMPLETED_PREFIX {
            get {
                return ResourceManager.GetString("COMPLETED_PREFIX", resourceCulture);
            }
        }
        
        internal static string COMPLETED_SUFFIX {
            get {
                return ResourceManager.GetString("COMPLETED_SUFFIX", resourceCulture);
            }
        }
        
        internal static string CallActionSequence_ParamDescription_AsName {
            get {
                return ResourceManager.GetString("CallActionSequence_ParamDescription_AsName", resourceCulture);
            }
        }
        
        internal static string CallActionSequence_ParamDescription_ParamList {
            get {
                return ResourceManager.GetString("CallActionSequence_ParamDescription_ParamList", resourceCulture);
            }
        }
        
        internal static string CallActionSequence_PartsDescription {
            get {
                return ResourceManager.GetString("CallActionSequence_PartsDescription", resourceCulture);
            }
        }
        
        internal static string CallActionSequence_WarningMessage {
            get {
                return ResourceManager.GetString("CallActionSequence_WarningMessage", resourceCulture);
            }
        }
        
        internal static string CancelException {
            get {
                return ResourceManager.GetString("CancelException", resourceCulture);
            }
        }
        
        internal static string CancelExceptionSimpleType {
            get {
                return ResourceManager.GetString("CancelExceptionSimpleType", resourceCulture);
            }
        }
        
        internal static string CancelReceiveInfomation {
            get {
                return ResourceManager.GetString("CancelReceiveInfomation", resourceCulture);
            }
        }
        
        internal static string DataRead_InformationNotFound {
            get {
                return ResourceManager.GetString("DataRead_InformationNotFound", resourceCulture);
            }
        }
        
        internal static string FailOperationException {
            get {
                return ResourceManager.GetString("FailOperationException", resourceCulture);
            }
        }
        
        internal static string FailOperationExceptionDefaultTitle {
            get {
                return ResourceManager.GetString("FailOperationExceptionDefaultTitle", resourceCulture);
            }
        }
        
        internal static string FailStatusException {
            get {
                return ResourceManager.GetString("FailStatusException", resourceCulture);
            }
        }
        
        internal static string INVALID_CALL {
            get {
                return ResourceManager.GetString("INVALID_CALL", resourceCulture);
            }
        }
        
        internal static string INVALID_XML_PARAMETER {
            get {
                return ResourceManager.GetString("INVALID_XML_PARAMETER", resourceCulture);
            }
        }
        
        internal static string INVOKE_CANCEL {
            get {
                return ResourceManager.GetString("INVOKE_CANCEL", resourceCulture);
            }
        }
        
        internal static string INVOKE_COMPLETE {
            get {
                return ResourceManager.GetString("INVOKE_COMPLETE", resourceCulture);
            }
        }
        
        internal static string INVOKE_FAILED {
            get {
                return ResourceManager.GetString("INVOKE_FAILED", resourceCulture);
            }
        }
        
        internal static string INVOKE_START {
            get {
                return ResourceManager.GetString("INVOKE_START", resourceCulture);
            }
        }
        
        internal static string JOB_ID {
            get {
                return ResourceManager.GetString("JOB_ID", resourceCulture);
            }
        }
        
        internal static string LicenseException {
            get {
                return ResourceManager.GetString("LicenseException", resourceCulture);
            }
        }
        
        internal static string LockError_AddGuidError {
            get {
                return ResourceManager.GetString("LockError_AddGuidError", resourceCulture);
            }
        }
        
        internal static string LockError_EmptyGuid {
            get {
                return ResourceManager.GetString("LockError_EmptyGuid", resourceCulture);
            }
        }
        
        internal static string LockError_NotSupportStage {
            get {
                return ResourceManager.GetString("LockError_NotSupportStage", resourceCulture);
            }
        }
        
        internal static string LockResourceComplete {
            get {
                return ResourceManager.GetString("LockResourceComplete", resourceCulture);
            }
        }
        
        internal static string LockResourceError {
            get {
                return ResourceManager.GetString("LockResourceError", resourceCulture);
            }
        }
        
        internal static string LockResourceId {
            get {
                return ResourceManager.GetString("LockResourceId", resourceCulture);
            }
        }
        
        internal static string LoopProcess_CancelCount {
            get {
                return ResourceManager.GetString("LoopProcess_CancelCount", resourceCulture);
            }
        }
        
        internal static string LoopProcess_ErrorCount {
            get {
                return ResourceManager.GetString("LoopProcess_ErrorCount", resourceCulture);
            }
        }
        
        internal static string LoopProcess_IsThrowException {
            get {
                return ResourceManager.GetString("LoopProcess_IsThrowException", resourceCulture);
            }
        }
        
        internal static string LoopProcess_LoopCondition {
            get {
                return ResourceManager.GetString("LoopProcess_LoopCondition", resourceCulture);
            }
        }
        
        internal static string LoopProcess_SetParentActionFailed {
            get {
                return ResourceManager.GetString("LoopProcess_SetParentActionFailed", resourceCulture);
            }
        }
        
        internal static string LoopProcess_ThreadCountLimit {
            get {
                return ResourceManager.GetString("LoopProcess_ThreadCountLimit", resourceCulture);
            }
        }
        
        internal static string NotRunningAction {
            get {
                return ResourceManager.GetString("NotRunningAction", resourceCulture);
            }
        }
        
        internal static string NotSupportParameter {
            get {
                return ResourceManager.GetString("NotSupportParameter", resourceCulture);
            }
        }
        
        internal static string NotSupportedException {
            get {
                return ResourceManager.GetString("NotSupportedException", resourceCulture);
            }
        }
        
        internal static string NotSupportedExceptionSimpleType {
            get {
                return ResourceManager.GetString("NotSupportedExceptionSimpleType", resourceCulture);
            }
        }
        
        internal static string NothingLockJobId {
            get {
                return ResourceManager.GetString("NothingLockJobId", resourceCulture);
            }
        }
        
        internal static string NothingLockKey {
            get {
                return ResourceManager.GetString("NothingLockKey", resourceCulture);
            }
        }
        
        internal static string REGISTRY_EXCEPTION {
            get {
                return ResourceManager.GetString("REGISTRY_EXCEPTION", resourceCulture);
            }
        }
        
        internal static string ReportActionResult_PartsDescription {
            get {
                return ResourceManager.GetString("ReportActionResult_PartsDescription", resourceCulture);
            }
        }
        
        internal static string RepositoryLock {
            get {
                return ResourceManager.GetString("RepositoryLock", resourceCulture);
            }
        }
        
        internal static string SPECIFIED_SAME_NAME {
            get {
                return ResourceManager.GetString("SPECIFIED_SAME_NAME", resourceCulture);
            }
        }
        
        internal static string STARTED_PREFIX {
            get {
                return ResourceManager.GetString("STARTED_PREFIX", resourceCulture);
            }
        }
        
        internal static string STARTED_SUFFIX {
            get {
                return ResourceManager.GetString("STARTED_SUFFIX", resourceCulture);
            }
        }
        
        internal static string UnLockResourceComplete {
            get {
                return ResourceManager.GetString("UnLockResourceComplete", resourceCulture);
            }
        }
        
        internal static string UnLockResourceError {
            get {
                return ResourceManager.GetString("UnLockResourceError", resourceCulture);
            }
        }
        
        internal static string UnLockResourceId {
            get {
                return ResourceManager.GetString("UnLockResourceId", resourceCulture);
            }
        }
        
        internal static string XML_EXCEPTION {
            get {
                return ResourceManager.GetString("XML_EXCEPTION", resourceCulture);
            }
        }
    }
}
