/*
 * Exposes localized text as read-only static string properties, each fetching one entry by key
 * from the shared ResourceManager with resourceCulture. Every getter passes a literal key
 * identical to its own property name, so callers write Resource.NoDatastoreName instead of
 * repeating key strings. Nothing is stored here: each read does a fresh lookup, so the text
 * follows whatever resourceCulture holds at that moment. Properties are ordered alphabetically by
 * name, ignoring case, and keys sharing a prefix sit together, such as the PowerControlTarget_ and
 * ReconstructVirtualMachine_ runs. All members are static and have only a getter, so no instance
 * is needed and callers cannot assign them.
 */
namespace ZenvoNor.ActionSequence {
    internal partial class Resource {

        /// <summary>
        /// First entry in the alphabetical run; like every property below, its key literal repeats
        /// the property name, so renaming one without the other makes the two differ.
        /// </summary>
        internal static string MoveVirtualMachineServer_PartsDescription {
            get {
                // The culture argument is read at call time, so two reads of this property taken
                // before and after a change to resourceCulture can return different text.
                return ResourceManager.GetString("MoveVirtualMachineServer_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// First of two NetworkProfile_ keys; each getter is independent, so either can be read
        /// without touching the other.
        /// </summary>
        internal static string NetworkProfile_InvalidSetting {
            get {
                // The value is handed back exactly as GetString yields it; no trimming, formatting
                // or default text is applied in this getter.
                return ResourceManager.GetString("NetworkProfile_InvalidSetting", resourceCulture);
            }
        }

        /// <summary>
        /// Separate entry from NetworkProfile_InvalidSetting despite the shared prefix;
        /// "NetworkProfile_I" sorts before "NetworkProfile_N", which fixes their order here.
        /// </summary>
        internal static string NetworkProfile_NotSetting {
            get {
                return ResourceManager.GetString("NetworkProfile_NotSetting", resourceCulture);
            }
        }

        /// <summary>
        /// Has no underscore group; it sits between the NetworkProfile_ and NotFound entries
        /// because, ignoring case, "Ne" precedes "No" and "NoD" precedes "Not".
        /// </summary>
        internal static string NoDatastoreName {
            get {
                return ResourceManager.GetString("NoDatastoreName", resourceCulture);
            }
        }

        /// <summary>
        /// NotFoundOperationForTarget and NotFoundPhysicalMachine are distinct keys; each getter
        /// returns only the entry bound to its own exact name.
        /// </summary>
        internal static string NotFoundOperationForTarget {
            get {
                return ResourceManager.GetString("NotFoundOperationForTarget", resourceCulture);
            }
        }

        /// <summary>
        /// "NotFoundO" sorts before "NotFoundP", which places this entry second of the NotFound
        /// pair.
        /// </summary>
        internal static string NotFoundPhysicalMachine {
            get {
                return ResourceManager.GetString("NotFoundPhysicalMachine", resourceCulture);
            }
        }

        /// <summary>
        /// Opens a run of Notify keys in which each prefix repeats suffixes such as _NotSupport,
        /// _ParamDescription_GroupPath and _PartsDescription.
        /// </summary>
        internal static string NotifyGroupEdit_NotSupport {
            get {
                return ResourceManager.GetString("NotifyGroupEdit_NotSupport", resourceCulture);
            }
        }

        /// <summary>
        /// Within one prefix, _ParamDescription_ sorts before _PartsDescription because "Para"
        /// precedes "Part".
        /// </summary>
        internal static string NotifyGroupEdit_ParamDescription_GroupPath {
            get {
                return ResourceManager.GetString("NotifyGroupEdit_ParamDescription_GroupPath", resourceCulture);
            }
        }

        /// <summary>
        /// Read independently of the other NotifyGroupEdit_ keys; changing this entry's text leaves
        /// the _NotSupport and _ParamDescription_GroupPath entries as they were.
        /// </summary>
        internal static string NotifyGroupEdit_PartsDescription {
            get {
                return ResourceManager.GetString("NotifyGroupEdit_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// NotifyGroupMove_ mirrors the three NotifyGroupEdit_ suffixes with keys of its own, so
        /// text under one prefix never feeds the other.
        /// </summary>
        internal static string NotifyGroupMove_NotSupport {
            get {
                return ResourceManager.GetString("NotifyGroupMove_NotSupport", resourceCulture);
            }
        }

        /// <summary>
        /// Same suffix as NotifyGroupEdit_ParamDescription_GroupPath but a different full key, so
        /// the two lookups return separate entries.
        /// </summary>
        internal static string NotifyGroupMove_ParamDescription_GroupPath {
            get {
                return ResourceManager.GetString("NotifyGroupMove_ParamDescription_GroupPath", resourceCulture);
            }
        }

        /// <summary>
        /// Closes the NotifyGroupMove_ trio; the order NotSupport, ParamDescription,
        /// PartsDescription matches the case-insensitive sort used throughout.
        /// </summary>
        internal static string NotifyGroupMove_PartsDescription {
            get {
                return ResourceManager.GetString("NotifyGroupMove_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// NotifyMachineLocation_ repeats the same three-suffix pattern as the group prefixes
        /// above.
        /// </summary>
        internal static string NotifyMachineLocation_NotSupport {
            get {
                return ResourceManager.GetString("NotifyMachineLocation_NotSupport", resourceCulture);
            }
        }

        /// <summary>
        /// The key ends in _GroupPath even though its prefix is NotifyMachineLocation_; the literal
        /// is used exactly as it stands.
        /// </summary>
        internal static string NotifyMachineLocation_ParamDescription_GroupPath {
            get {
                return ResourceManager.GetString("NotifyMachineLocation_ParamDescription_GroupPath", resourceCulture);
            }
        }

        /// <summary>
        /// "NotifyMachineL" sorts before "NotifyMachineM", placing this trio ahead of the
        /// NotifyMachineMove_ keys.
        /// </summary>
        internal static string NotifyMachineLocation_PartsDescription {
            get {
                return ResourceManager.GetString("NotifyMachineLocation_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// NotifyMachineMove_ has only _NotSupport and _PartsDescription among these properties; no
        /// _ParamDescription_GroupPath getter exists under this prefix.
        /// </summary>
        internal static string NotifyMachineMove_NotSupport {
            get {
                return ResourceManager.GetString("NotifyMachineMove_NotSupport", resourceCulture);
            }
        }

        /// <summary>
        /// Last Notify key; the NotInstalled entry follows because, ignoring case, "Notif" precedes
        /// "Notin".
        /// </summary>
        internal static string NotifyMachineMove_PartsDescription {
            get {
                return ResourceManager.GetString("NotifyMachineMove_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// A standalone key without an underscore group.
        /// </summary>
        internal static string NotInstalled {
            get {
                return ResourceManager.GetString("NotInstalled", resourceCulture);
            }
        }

        /// <summary>
        /// The key literal keeps the lower-case "f" of "forEventlog" exactly as the property name
        /// spells it, so the two stay identical.
        /// </summary>
        internal static string NotSupport_forEventlog {
            get {
                return ResourceManager.GetString("NotSupport_forEventlog", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from PowerOperation_NotSupported and Part_NotSupportedException further down;
        /// each of these getters returns its own entry.
        /// </summary>
        internal static string Operation_NotSupported {
            get {
                return ResourceManager.GetString("Operation_NotSupported", resourceCulture);
            }
        }

        /// <summary>
        /// Sorts after Operation_ because, ignoring case, "Op" precedes "OS".
        /// </summary>
        internal static string OSCustomizationBySoftware_NotFoundSoftware {
            get {
                return ResourceManager.GetString("OSCustomizationBySoftware_NotFoundSoftware", resourceCulture);
            }
        }

        /// <summary>
        /// ParamDescription_ keys carry no prefix in front, unlike keys such as
        /// RegisterMachineByType_ParamDescription_Machine that do.
        /// </summary>
        internal static string ParamDescription_Machine {
            get {
                return ResourceManager.GetString("ParamDescription_Machine", resourceCulture);
            }
        }

        /// <summary>
        /// Second of three unprefixed ParamDescription_ keys, ordered Machine, SubAction,
        /// UpdatePassword.
        /// </summary>
        internal static string ParamDescription_SubAction {
            get {
                return ResourceManager.GetString("ParamDescription_SubAction", resourceCulture);
            }
        }

        /// <summary>
        /// Last unprefixed ParamDescription_ key; the Part_ run follows because "Para" sorts before
        /// "Part".
        /// </summary>
        internal static string ParamDescription_UpdatePassword {
            get {
                return ResourceManager.GetString("ParamDescription_UpdatePassword", resourceCulture);
            }
        }

        /// <summary>
        /// Opens the Part_ run, the longest group sharing a single prefix in this listing.
        /// </summary>
        internal static string Part_ArgumentException {
            get {
                return ResourceManager.GetString("Part_ArgumentException", resourceCulture);
            }
        }

        /// <summary>
        /// Each Part_ getter performs its own lookup; none derives its text from another Part_
        /// entry.
        /// </summary>
        internal static string Part_Contents {
            get {
                return ResourceManager.GetString("Part_Contents", resourceCulture);
            }
        }

        /// <summary>
        /// "Cu" sorts after "Co", placing this key after Part_Contents.
        /// </summary>
        internal static string Part_CustomProfileInfo {
            get {
                return ResourceManager.GetString("Part_CustomProfileInfo", resourceCulture);
            }
        }

        /// <summary>
        /// "Datac" precedes "Datas", so this key comes before both Datastore keys.
        /// </summary>
        internal static string Part_DatacenterInfo {
            get {
                return ResourceManager.GetString("Part_DatacenterInfo", resourceCulture);
            }
        }

        /// <summary>
        /// Part_DatastoreFileInfo sits before Part_DatastoreInfo because "DatastoreF" sorts before
        /// "DatastoreI".
        /// </summary>
        internal static string Part_DatastoreFileInfo {
            get {
                return ResourceManager.GetString("Part_DatastoreFileInfo", resourceCulture);
            }
        }

        /// <summary>
        /// Shorter sibling of Part_DatastoreFileInfo; the two keys share a stem but resolve to
        /// separate entries.
        /// </summary>
        internal static string Part_DatastoreInfo {
            get {
                return ResourceManager.GetString("Part_DatastoreInfo", resourceCulture);
            }
        }

        internal static string Part_DeviceVlanInfo {
            get {
                return ResourceManager.GetString("Part_DeviceVlanInfo", resourceCulture);
            }
        }

        /// <summary>
        /// Follows Part_DeviceVlanInfo since "De" precedes "Du".
        /// </summary>
        internal static string Part_DuplicateInfo {
            get {
                return ResourceManager.GetString("Part_DuplicateInfo", resourceCulture);
            }
        }

        /// <summary>
        /// Part_FileFormat, Part_FileInfo and Part_FileTransferTicket share the "File" stem and
        /// sort by the letter after it.
        /// </summary>
        internal static string Part_FileFormat {
            get {
                return ResourceManager.GetString("Part_FileFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Middle key of the File trio; lookup uses the whole literal, so the shared stem causes no
        /// overlap.
        /// </summary>
        internal static string Part_FileInfo {
            get {
                return ResourceManager.GetString("Part_FileInfo", resourceCulture);
            }
        }

        internal static string Part_FileTransferTicket {
            get {
                return ResourceManager.GetString("Part_FileTransferTicket", resourceCulture);
            }
        }

        /// <summary>
        /// Single-word suffix key; sorts after the File entries because "G" follows "F".
        /// </summary>
        internal static string Part_GroupName {
            get {
                return ResourceManager.GetString("Part_GroupName", resourceCulture);
            }
        }

        /// <summary>
        /// Part_Image and Part_ScenarioImage are separate keys despite the common word in their
        /// names.
        /// </summary>
        internal static string Part_Image {
            get {
                return ResourceManager.GetString("Part_Image", resourceCulture);
            }
        }

        /// <summary>
        /// Part_MachineInfo precedes Part_MachineProfileInfo because "MachineI" sorts before
        /// "MachineP".
        /// </summary>
        internal static string Part_MachineInfo {
            get {
                return ResourceManager.GetString("Part_MachineInfo", resourceCulture);
            }
        }

        /// <summary>
        /// Placed before Part_ManagerInfo since "Mac" sorts before "Man".
        /// </summary>
        internal static string Part_MachineProfileInfo {
            get {
                return ResourceManager.GetString("Part_MachineProfileInfo", resourceCulture);
            }
        }

        internal static string Part_ManagerInfo {
            get {
                return ResourceManager.GetString("Part_ManagerInfo", resourceCulture);
            }
        }

        /// <summary>
        /// Part_NetworkDeviceInfo precedes Part_NotSupportedException because "Ne" sorts before
        /// "No".
        /// </summary>
        internal static string Part_NetworkDeviceInfo {
            get {
                return ResourceManager.GetString("Part_NetworkDeviceInfo", resourceCulture);
            }
        }

        /// <summary>
        /// One of two Part_ keys ending in Exception; both return plain strings from the resource
        /// lookup, not exception objects.
        /// </summary>
        internal static string Part_NotSupportedException {
            get {
                return ResourceManager.GetString("Part_NotSupportedException", resourceCulture);
            }
        }

        /// <summary>
        /// "Sc" sorts before "Se", so this key precedes the two Server keys.
        /// </summary>
        internal static string Part_ScenarioImage {
            get {
                return ResourceManager.GetString("Part_ScenarioImage", resourceCulture);
            }
        }

        /// <summary>
        /// Part_ServerDefinitionInfo precedes Part_ServerGroupInfo because "ServerD" sorts before
        /// "ServerG".
        /// </summary>
        internal static string Part_ServerDefinitionInfo {
            get {
                return ResourceManager.GetString("Part_ServerDefinitionInfo", resourceCulture);
            }
        }

        internal static string Part_ServerGroupInfo {
            get {
                return ResourceManager.GetString("Part_ServerGroupInfo", resourceCulture);
            }
        }

        /// <summary>
        /// "Sn" sorts between "Se" and "Sy", placing this key before the SyncLDAPUser_ pair.
        /// </summary>
        internal static string Part_SnapshotInfo {
            get {
                return ResourceManager.GetString("Part_SnapshotInfo", resourceCulture);
            }
        }

        /// <summary>
        /// The key nests a second prefix, SyncLDAPUser_, inside Part_; the whole literal is one
        /// key, not two joined names.
        /// </summary>
        internal static string Part_SyncLDAPUser_PassWordInfo {
            get {
                return ResourceManager.GetString("Part_SyncLDAPUser_PassWordInfo", resourceCulture);
            }
        }

        /// <summary>
        /// "P" precedes "U", so the PassWordInfo key sits before this UserNameInfo key.
        /// </summary>
        internal static string Part_SyncLDAPUser_UserNameInfo {
            get {
                return ResourceManager.GetString("Part_SyncLDAPUser_UserNameInfo", resourceCulture);
            }
        }

        /// <summary>
        /// Second-to-last Part_ key; "T" sorts before "V".
        /// </summary>
        internal static string Part_TemplateInfo {
            get {
                return ResourceManager.GetString("Part_TemplateInfo", resourceCulture);
            }
        }

        /// <summary>
        /// Last Part_ key; PhysicalMachine_ follows because "Pa" precedes "Ph".
        /// </summary>
        internal static string Part_VmFormat {
            get {
                return ResourceManager.GetString("Part_VmFormat", resourceCulture);
            }
        }

        /// <summary>
        /// The key holds two underscores, Info and NoProfileSkip, and is passed whole as a single
        /// literal.
        /// </summary>
        internal static string PhysicalMachine_Info_NoProfileSkip {
            get {
                return ResourceManager.GetString("PhysicalMachine_Info_NoProfileSkip", resourceCulture);
            }
        }

        /// <summary>
        /// Sits ahead of the PowerControlTarget_ keys because, in this listing, an underscore is
        /// ordered before letters, as with Reboot_ and Reconstruct_ later.
        /// </summary>
        internal static string PowerControl_WaitFixedTime {
            get {
                return ResourceManager.GetString("PowerControl_WaitFixedTime", resourceCulture);
            }
        }

        /// <summary>
        /// Opens the PowerControlTarget_ run, where each suffix such as Canceled, Completed or
        /// Failed maps to its own entry.
        /// </summary>
        internal static string PowerControlTarget_Canceled {
            get {
                return ResourceManager.GetString("PowerControlTarget_Canceled", resourceCulture);
            }
        }

        /// <summary>
        /// Sorts after Canceled since "Ca" precedes "Co".
        /// </summary>
        internal static string PowerControlTarget_Completed {
            get {
                return ResourceManager.GetString("PowerControlTarget_Completed", resourceCulture);
            }
        }

        /// <summary>
        /// Separate entry from PowerControlTarget_FailedMultiple; callers pick one key or the
        /// other, and nothing here chooses between them.
        /// </summary>
        internal static string PowerControlTarget_Failed {
            get {
                return ResourceManager.GetString("PowerControlTarget_Failed", resourceCulture);
            }
        }

        /// <summary>
        /// Longer key that starts with the PowerControlTarget_Failed literal; lookup matches the
        /// full string, so the shorter key never returns this text.
        /// </summary>
        internal static string PowerControlTarget_FailedMultiple {
            get {
                return ResourceManager.GetString("PowerControlTarget_FailedMultiple", resourceCulture);
            }
        }

        /// <summary>
        /// "Fa" sorts before "Fi", so this key follows both Failed keys.
        /// </summary>
        internal static string PowerControlTarget_Finished {
            get {
                return ResourceManager.GetString("PowerControlTarget_Finished", resourceCulture);
            }
        }

        /// <summary>
        /// Precedes PowerControlTarget_NotFound because "NoTa" sorts before "NotF" when case is
        /// ignored.
        /// </summary>
        internal static string PowerControlTarget_NoTargetMachines {
            get {
                return ResourceManager.GetString("PowerControlTarget_NoTargetMachines", resourceCulture);
            }
        }

        internal static string PowerControlTarget_NotFound {
            get {
                return ResourceManager.GetString("PowerControlTarget_NotFound", resourceCulture);
            }
        }

        /// <summary>
        /// "Started" precedes "Timeouted", the last key of this run.
        /// </summary>
        internal static string PowerControlTarget_Started {
            get {
                return ResourceManager.GetString("PowerControlTarget_Started", resourceCulture);
            }
        }

        /// <summary>
        /// The literal Timeouted appears identically in property and key; changing either alone
        /// would make them differ.
        /// </summary>
        internal static string PowerControlTarget_Timeouted {
            get {
                return ResourceManager.GetString("PowerControlTarget_Timeouted", resourceCulture);
            }
        }

        /// <summary>
        /// Opens the PowerControlType_ run; its suffixes are listed in alphabetical order, not in
        /// any order of operation.
        /// </summary>
        internal static string PowerControlType_AcpiShutdown {
            get {
                return ResourceManager.GetString("PowerControlType_AcpiShutdown", resourceCulture);
            }
        }

        internal static string PowerControlType_Dump {
            get {
                return ResourceManager.GetString("PowerControlType_Dump", resourceCulture);
            }
        }

        /// <summary>
        /// PowerCycle precedes PowerOff because "Powerc" sorts before "Powero".
        /// </summary>
        internal static string PowerControlType_PowerCycle {
            get {
                return ResourceManager.GetString("PowerControlType_PowerCycle", resourceCulture);
            }
        }

        /// <summary>
        /// PowerOff comes before PowerOn since "PowerOf" sorts before "PowerOn".
        /// </summary>
        internal static string PowerControlType_PowerOff {
            get {
                return ResourceManager.GetString("PowerControlType_PowerOff", resourceCulture);
            }
        }

        internal static string PowerControlType_PowerOn {
            get {
                return ResourceManager.GetString("PowerControlType_PowerOn", resourceCulture);
            }
        }

        /// <summary>
        /// Reboot precedes Reset because "Reb" sorts before "Res".
        /// </summary>
        internal static string PowerControlType_Reboot {
            get {
                return ResourceManager.GetString("PowerControlType_Reboot", resourceCulture);
            }
        }

        internal static string PowerControlType_Reset {
            get {
                return ResourceManager.GetString("PowerControlType_Reset", resourceCulture);
            }
        }

        /// <summary>
        /// Shutdown, Startup and Suspend sort by their second letter: h, t, u.
        /// </summary>
        internal static string PowerControlType_Shutdown {
            get {
                return ResourceManager.GetString("PowerControlType_Shutdown", resourceCulture);
            }
        }

        /// <summary>
        /// Placed between Shutdown and Suspend by that second-letter order.
        /// </summary>
        internal static string PowerControlType_Startup {
            get {
                return ResourceManager.GetString("PowerControlType_Startup", resourceCulture);
            }
        }

        /// <summary>
        /// Last PowerControlType_ key; PowerCycle keys follow because "PowerCo" sorts before
        /// "PowerCy".
        /// </summary>
        internal static string PowerControlType_Suspend {
            get {
                return ResourceManager.GetString("PowerControlType_Suspend", resourceCulture);
            }
        }

        /// <summary>
        /// The literal PowerCycleSimulateion is used exactly as written in all four keys of this
        /// group; property and key names must stay identical.
        /// </summary>
        internal static string PowerCycleSimulateion_Continue {
            get {
                return ResourceManager.GetString("PowerCycleSimulateion_Continue", resourceCulture);
            }
        }

        /// <summary>
        /// "Finished" sorts after "Continue" and before "Started" within this group.
        /// </summary>
        internal static string PowerCycleSimulateion_Finished {
            get {
                return ResourceManager.GetString("PowerCycleSimulateion_Finished", resourceCulture);
            }
        }

        internal static string PowerCycleSimulateion_Started {
            get {
                return ResourceManager.GetString("PowerCycleSimulateion_Started", resourceCulture);
            }
        }

        /// <summary>
        /// Stoped is spelled the same in property and key; "Sta" sorts before "Sto", placing it
        /// after Started.
        /// </summary>
        internal static string PowerCycleSimulateion_Stoped {
            get {
                return ResourceManager.GetString("PowerCycleSimulateion_Stoped", resourceCulture);
            }
        }

        /// <summary>
        /// One of three _PartsDescription keys for PowerCycleTarget, PowerOffTarget and
        /// PowerOnTarget, each fetched separately.
        /// </summary>
        internal static string PowerCycleTarget_PartsDescription {
            get {
                return ResourceManager.GetString("PowerCycleTarget_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Follows PowerCycleTarget_ because "PowerC" sorts before "PowerO".
        /// </summary>
        internal static string PowerOffTarget_PartsDescription {
            get {
                return ResourceManager.GetString("PowerOffTarget_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Sits before PowerOnTarget_PartsDescription because the underscore after "PowerOn" is
        /// ordered ahead of the "T".
        /// </summary>
        internal static string PowerOn_RequestOnly {
            get {
                return ResourceManager.GetString("PowerOn_RequestOnly", resourceCulture);
            }
        }

        /// <summary>
        /// Last of the three target descriptions; the PowerOperation_ run follows because "PowerOn"
        /// sorts before "PowerOp".
        /// </summary>
        internal static string PowerOnTarget_PartsDescription {
            get {
                return ResourceManager.GetString("PowerOnTarget_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Opens the PowerOperation_ run; AllOperationsFailed and AllOperationsNotSupported are
        /// separate keys sharing the AllOperations stem.
        /// </summary>
        internal static string PowerOperation_AllOperationsFailed {
            get {
                return ResourceManager.GetString("PowerOperation_AllOperationsFailed", resourceCulture);
            }
        }

        /// <summary>
        /// "AllOperationsF" sorts before "AllOperationsN", placing this key second.
        /// </summary>
        internal static string PowerOperation_AllOperationsNotSupported {
            get {
                return ResourceManager.GetString("PowerOperation_AllOperationsNotSupported", resourceCulture);
            }
        }

        /// <summary>
        /// Shorter sibling of the Busy key that follows; each literal is matched in full, so the
        /// two texts stay independent.
        /// </summary>
        internal static string PowerOperation_CannotExecuteManagementServer {
            get {
                return ResourceManager.GetString("PowerOperation_CannotExecuteManagementServer", resourceCulture);
            }
        }

        /// <summary>
        /// Extends the previous key with "Busy"; a prefix key always sorts before its extensions
        /// here.
        /// </summary>
        internal static string PowerOperation_CannotExecuteManagementServerBusy {
            get {
                return ResourceManager.GetString("PowerOperation_CannotExecuteManagementServerBusy", resourceCulture);
            }
        }

        internal static string PowerOperation_FailedToUpdateConnectionStatus {
            get {
                return ResourceManager.GetString("PowerOperation_FailedToUpdateConnectionStatus", resourceCulture);
            }
        }

        /// <summary>
        /// The _PM and _VM keys differ only in their last letters and resolve to two separate
        /// entries.
        /// </summary>
        internal static string PowerOperation_NoOperations_PM {
            get {
                return ResourceManager.GetString("PowerOperation_NoOperations_PM", resourceCulture);
            }
        }

        /// <summary>
        /// "PM" sorts before "VM", placing this key second of the pair.
        /// </summary>
        internal static string PowerOperation_NoOperations_VM {
            get {
                return ResourceManager.GetString("PowerOperation_NoOperations_VM", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from PowerOperation_AllOperationsNotSupported and Operation_NotSupported;
        /// reading one never yields another's text.
        /// </summary>
        internal static string PowerOperation_NotSupported {
            get {
                return ResourceManager.GetString("PowerOperation_NotSupported", resourceCulture);
            }
        }

        /// <summary>
        /// Four Operation keys follow, with suffixes Canceled, Completed, Failed and Started in
        /// that alphabetical order.
        /// </summary>
        internal static string PowerOperation_OperationCanceled {
            get {
                return ResourceManager.GetString("PowerOperation_OperationCanceled", resourceCulture);
            }
        }

        internal static string PowerOperation_OperationCompleted {
            get {
                return ResourceManager.GetString("PowerOperation_OperationCompleted", resourceCulture);
            }
        }

        internal static string PowerOperation_OperationFailed {
            get {
                return ResourceManager.GetString("PowerOperation_OperationFailed", resourceCulture);
            }
        }

        /// <summary>
        /// Last PowerOperation_ key; PrepareFailover_ follows because "Po" sorts before "Pr".
        /// </summary>
        internal static string PowerOperation_OperationStarted {
            get {
                return ResourceManager.GetString("PowerOperation_OperationStarted", resourceCulture);
            }
        }

        /// <summary>
        /// PrepareFailover_ keys share the suffixes Failed, InvalidMachine and PartsDescription
        /// with the RecoverFailover_ keys below, but every full key is unique.
        /// </summary>
        internal static string PrepareFailover_Failed {
            get {
                return ResourceManager.GetString("PrepareFailover_Failed", resourceCulture);
            }
        }

        internal static string PrepareFailover_InvalidMachine {
            get {
                return ResourceManager.GetString("PrepareFailover_InvalidMachine", resourceCulture);
            }
        }

        /// <summary>
        /// Closes the PrepareFailover_ trio; "Pa" sorts after "In".
        /// </summary>
        internal static string PrepareFailover_PartsDescription {
            get {
                return ResourceManager.GetString("PrepareFailover_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Opens the PrepareMachineProfile_ run of seven keys.
        /// </summary>
        internal static string PrepareMachineProfile_AutoDetect {
            get {
                return ResourceManager.GetString("PrepareMachineProfile_AutoDetect", resourceCulture);
            }
        }

        /// <summary>
        /// The literal Cannnot is spelled identically here and in the next key; a property rename
        /// that leaves the key unchanged would make them differ.
        /// </summary>
        internal static string PrepareMachineProfile_CannnotChangeDiskType {
            get {
                return ResourceManager.GetString("PrepareMachineProfile_CannnotChangeDiskType", resourceCulture);
            }
        }

        /// <summary>
        /// "ChangeD" sorts before "ChangeS", so this key follows the DiskType key.
        /// </summary>
        internal static string PrepareMachineProfile_CannnotChangeSpecifiedDisk {
            get {
                return ResourceManager.GetString("PrepareMachineProfile_CannnotChangeSpecifiedDisk", resourceCulture);
            }
        }

        /// <summary>
        /// DifferRdmProfile precedes DifferRdmType because "P" sorts before "T".
        /// </summary>
        internal static string PrepareMachineProfile_DifferRdmProfile {
            get {
                return ResourceManager.GetString("PrepareMachineProfile_DifferRdmProfile", resourceCulture);
            }
        }

        internal static string PrepareMachineProfile_DifferRdmType {
            get {
                return ResourceManager.GetString("PrepareMachineProfile_DifferRdmType", resourceCulture);
            }
        }

        /// <summary>
        /// "Dif" sorts before "Dis", which places this key after both DifferRdm keys.
        /// </summary>
        internal static string PrepareMachineProfile_DiskAlreadyExistOnPosition {
            get {
                return ResourceManager.GetString("PrepareMachineProfile_DiskAlreadyExistOnPosition", resourceCulture);
            }
        }

        /// <summary>
        /// Last PrepareMachineProfile_ key; "N" follows "D".
        /// </summary>
        internal static string PrepareMachineProfile_NotFoundLun {
            get {
                return ResourceManager.GetString("PrepareMachineProfile_NotFoundLun", resourceCulture);
            }
        }

        /// <summary>
        /// PreprocessPowerOff_ follows PrepareMachineProfile_ because "Prepa" sorts before "Prepr".
        /// </summary>
        internal static string PreprocessPowerOff_PartsDescription {
            get {
                return ResourceManager.GetString("PreprocessPowerOff_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// The key holds two underscores, _Shutdown_Failed, and is looked up as one literal.
        /// </summary>
        internal static string PreprocessPowerOff_Shutdown_Failed {
            get {
                return ResourceManager.GetString("PreprocessPowerOff_Shutdown_Failed", resourceCulture);
            }
        }

        /// <summary>
        /// The next key begins with this whole literal; lookup matches the full string, so reading
        /// this one never returns the Promiscuous text.
        /// </summary>
        internal static string PrivateVlanTypeError {
            get {
                return ResourceManager.GetString("PrivateVlanTypeError", resourceCulture);
            }
        }

        /// <summary>
        /// Longer variant of PrivateVlanTypeError and therefore sorted right after it.
        /// </summary>
        internal static string PrivateVlanTypeErrorPromiscuous {
            get {
                return ResourceManager.GetString("PrivateVlanTypeErrorPromiscuous", resourceCulture);
            }
        }

        /// <summary>
        /// ReadyToExportTemplate_ parameter keys use the shorter _Param_ form rather than
        /// _ParamDescription_.
        /// </summary>
        internal static string ReadyToExportTemplate_Param_Files {
            get {
                return ResourceManager.GetString("ReadyToExportTemplate_Param_Files", resourceCulture);
            }
        }

        /// <summary>
        /// "Image" sorts after "Files" and before "Output" within this group.
        /// </summary>
        internal static string ReadyToExportTemplate_Param_Image {
            get {
                return ResourceManager.GetString("ReadyToExportTemplate_Param_Image", resourceCulture);
            }
        }

        internal static string ReadyToExportTemplate_Param_Output {
            get {
                return ResourceManager.GetString("ReadyToExportTemplate_Param_Output", resourceCulture);
            }
        }

        internal static string ReadyToExportTemplate_Param_Template {
            get {
                return ResourceManager.GetString("ReadyToExportTemplate_Param_Template", resourceCulture);
            }
        }

        /// <summary>
        /// Both ReadyToExportTemplate_ and ReadyToImportTemplate_ have _Param_Image,
        /// _Param_Template and _Param_VmImages keys; the prefixes keep each pair separate.
        /// </summary>
        internal static string ReadyToExportTemplate_Param_VmImages {
            get {
                return ResourceManager.GetString("ReadyToExportTemplate_Param_VmImages", resourceCulture);
            }
        }

        /// <summary>
        /// ZipFile sorts last among the export parameters because "Z" follows "V".
        /// </summary>
        internal static string ReadyToExportTemplate_Param_ZipFile {
            get {
                return ResourceManager.GetString("ReadyToExportTemplate_Param_ZipFile", resourceCulture);
            }
        }

        /// <summary>
        /// The export group ends with its _PartsDescription key, sorted after every _Param_ key
        /// because "Para" precedes "Part".
        /// </summary>
        internal static string ReadyToExportTemplate_PartsDescription {
            get {
                return ResourceManager.GetString("ReadyToExportTemplate_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// ReadyToImportTemplate_ follows the export group because "ReadyToE" sorts before
        /// "ReadyToI".
        /// </summary>
        internal static string ReadyToImportTemplate_Param_CustomProfile {
            get {
                return ResourceManager.GetString("ReadyToImportTemplate_Param_CustomProfile", resourceCulture);
            }
        }

        internal static string ReadyToImportTemplate_Param_Image {
            get {
                return ResourceManager.GetString("ReadyToImportTemplate_Param_Image", resourceCulture);
            }
        }

        /// <summary>
        /// "MachineProfile" sorts after "Image" and before "ReplicaVm".
        /// </summary>
        internal static string ReadyToImportTemplate_Param_MachineProfile {
            get {
                return ResourceManager.GetString("ReadyToImportTemplate_Param_MachineProfile", resourceCulture);
            }
        }

        internal static string ReadyToImportTemplate_Param_ReplicaVm {
            get {
                return ResourceManager.GetString("ReadyToImportTemplate_Param_ReplicaVm", resourceCulture);
            }
        }

        /// <summary>
        /// "TempFiles" precedes "Template" because "Tempf" sorts before "Templ" when case is
        /// ignored.
        /// </summary>
        internal static string ReadyToImportTemplate_Param_TempFiles {
            get {
                return ResourceManager.GetString("ReadyToImportTemplate_Param_TempFiles", resourceCulture);
            }
        }

        internal static string ReadyToImportTemplate_Param_Template {
            get {
                return ResourceManager.GetString("ReadyToImportTemplate_Param_Template", resourceCulture);
            }
        }

        internal static string ReadyToImportTemplate_Param_VmImages {
            get {
                return ResourceManager.GetString("ReadyToImportTemplate_Param_VmImages", resourceCulture);
            }
        }

        /// <summary>
        /// Closes the import group; Reboot keys follow because "Rea" sorts before "Reb".
        /// </summary>
        internal static string ReadyToImportTemplate_PartsDescription {
            get {
                return ResourceManager.GetString("ReadyToImportTemplate_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Sits before RebootTarget_PartsDescription because the underscore after "Reboot" is
        /// ordered ahead of the "T".
        /// </summary>
        internal static string Reboot_TimeoutedAndTryReset {
            get {
                return ResourceManager.GetString("Reboot_TimeoutedAndTryReset", resourceCulture);
            }
        }

        internal static string RebootTarget_PartsDescription {
            get {
                return ResourceManager.GetString("RebootTarget_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Reconstruct_ parameter keys end in upper-case FORCE, TYPE and VM; the literals must keep
        /// that case to stay identical to the property names.
        /// </summary>
        internal static string Reconstruct_ParamFORCE {
            get {
                return ResourceManager.GetString("Reconstruct_ParamFORCE", resourceCulture);
            }
        }

        internal static string Reconstruct_ParamTYPE {
            get {
                return ResourceManager.GetString("Reconstruct_ParamTYPE", resourceCulture);
            }
        }

        /// <summary>
        /// Last Reconstruct_ key; the ReconstructVirtualMachine_ run follows because the underscore
        /// sorts ahead of "V".
        /// </summary>
        internal static string Reconstruct_ParamVM {
            get {
                return ResourceManager.GetString("Reconstruct_ParamVM", resourceCulture);
            }
        }

        /// <summary>
        /// Opens the ReconstructVirtualMachine_ run; its five ApplyProfile keys come first and sort
        /// by what follows "ApplyProfile".
        /// </summary>
        internal static string ReconstructVirtualMachine_ApplyProfileFailedModifyVM {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_ApplyProfileFailedModifyVM", resourceCulture);
            }
        }

        /// <summary>
        /// "NoS" sorts before "NotD", placing this key ahead of the two ApplyProfileNot keys.
        /// </summary>
        internal static string ReconstructVirtualMachine_ApplyProfileNoSystemDisk {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_ApplyProfileNoSystemDisk", resourceCulture);
            }
        }

        /// <summary>
        /// ApplyProfileNotDeleteExtendDisk precedes ApplyProfileNotInvoke because "NotD" sorts
        /// before "NotI".
        /// </summary>
        internal static string ReconstructVirtualMachine_ApplyProfileNotDeleteExtendDisk {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_ApplyProfileNotDeleteExtendDisk", resourceCulture);
            }
        }

        internal static string ReconstructVirtualMachine_ApplyProfileNotInvoke {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_ApplyProfileNotInvoke", resourceCulture);
            }
        }

        /// <summary>
        /// Last ApplyProfile key; "T" follows "N".
        /// </summary>
        internal static string ReconstructVirtualMachine_ApplyProfileTwoOrMoreExtendedDisk {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_ApplyProfileTwoOrMoreExtendedDisk", resourceCulture);
            }
        }

        internal static string ReconstructVirtualMachine_DeployHistoryInvalid {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_DeployHistoryInvalid", resourceCulture);
            }
        }

        /// <summary>
        /// The literal Diffrent is used identically in property and key, so both must change
        /// together or not at all.
        /// </summary>
        internal static string ReconstructVirtualMachine_DiffrentTypeTemplate {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_DiffrentTypeTemplate", resourceCulture);
            }
        }

        /// <summary>
        /// Short suffix Fail, separate from the longer ...Fail style keys elsewhere in this
        /// listing.
        /// </summary>
        internal static string ReconstructVirtualMachine_Fail {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_Fail", resourceCulture);
            }
        }

        /// <summary>
        /// The literal Intial is shared by property and key; it sorts before InValid because "Int"
        /// precedes "Inv".
        /// </summary>
        internal static string ReconstructVirtualMachine_IntialStartUpError {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_IntialStartUpError", resourceCulture);
            }
        }

        /// <summary>
        /// The key keeps its upper-case V; the InValidTemplate key that follows extends this
        /// literal but is looked up separately.
        /// </summary>
        internal static string ReconstructVirtualMachine_InValid {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_InValid", resourceCulture);
            }
        }

        internal static string ReconstructVirtualMachine_InValidTemplate {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_InValidTemplate", resourceCulture);
            }
        }

        internal static string ReconstructVirtualMachine_ModelGroupInvalid {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_ModelGroupInvalid", resourceCulture);
            }
        }

        /// <summary>
        /// NoDeployHistory precedes the NotFound keys because "NoD" sorts before "NotF".
        /// </summary>
        internal static string ReconstructVirtualMachine_NoDeployHistory {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_NoDeployHistory", resourceCulture);
            }
        }

        /// <summary>
        /// NotFoundImage and NotFoundTemplate share a stem; "I" sorts before "T".
        /// </summary>
        internal static string ReconstructVirtualMachine_NotFoundImage {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_NotFoundImage", resourceCulture);
            }
        }

        internal static string ReconstructVirtualMachine_NotFoundTemplate {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_NotFoundTemplate", resourceCulture);
            }
        }

        internal static string ReconstructVirtualMachine_NotSupportRevert {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_NotSupportRevert", resourceCulture);
            }
        }

        internal static string ReconstructVirtualMachine_PartsDescription {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// The key ends in upper-case ON and must match the property name in that form.
        /// </summary>
        internal static string ReconstructVirtualMachine_PowerON {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_PowerON", resourceCulture);
            }
        }

        internal static string ReconstructVirtualMachine_RevertNotInvoke {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_RevertNotInvoke", resourceCulture);
            }
        }

        /// <summary>
        /// "Re" sorts before "Ru", placing this key after RevertNotInvoke.
        /// </summary>
        internal static string ReconstructVirtualMachine_Running {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_Running", resourceCulture);
            }
        }

        internal static string ReconstructVirtualMachine_ServerDefInvalid {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_ServerDefInvalid", resourceCulture);
            }
        }

        /// <summary>
        /// Last ReconstructVirtualMachine_ key; RecoverFailover_ follows because "Recon" sorts
        /// before "Recov".
        /// </summary>
        internal static string ReconstructVirtualMachine_TemplateNotRegistered {
            get {
                return ResourceManager.GetString("ReconstructVirtualMachine_TemplateNotRegistered", resourceCulture);
            }
        }

        /// <summary>
        /// RecoverFailover_ repeats the three PrepareFailover_ suffixes under its own prefix, so
        /// each text is stored and changed separately.
        /// </summary>
        internal static string RecoverFailover_Failed {
            get {
                return ResourceManager.GetString("RecoverFailover_Failed", resourceCulture);
            }
        }

        internal static string RecoverFailover_InvalidMachine {
            get {
                return ResourceManager.GetString("RecoverFailover_InvalidMachine", resourceCulture);
            }
        }

        internal static string RecoverFailover_PartsDescription {
            get {
                return ResourceManager.GetString("RecoverFailover_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Single-key Refresh entry, sorted first because "A" precedes "D", "M" and "N".
        /// </summary>
        internal static string RefreshAll_PartsDescription {
            get {
                return ResourceManager.GetString("RefreshAll_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Each Refresh prefix pairs one _ParamDescription_ key with a _PartsDescription key.
        /// </summary>
        internal static string RefreshDiskArray_ParamDescription_DiskArray {
            get {
                return ResourceManager.GetString("RefreshDiskArray_ParamDescription_DiskArray", resourceCulture);
            }
        }

        internal static string RefreshDiskArray_PartsDescription {
            get {
                return ResourceManager.GetString("RefreshDiskArray_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// The parameter suffix here is ReserveMachineRequest, not the prefix name repeated as in
        /// the DiskArray and NetworkDevice pairs.
        /// </summary>
        internal static string RefreshMachine_ParamDescription_ReserveMachineRequest {
            get {
                return ResourceManager.GetString("RefreshMachine_ParamDescription_ReserveMachineRequest", resourceCulture);
            }
        }

        internal static string RefreshMachine_PartsDescription {
            get {
                return ResourceManager.GetString("RefreshMachine_PartsDescription", resourceCulture);
            }
        }

        internal static string RefreshNetworkDevice_ParamDescription_NetworkDevice {
            get {
                return ResourceManager.GetString("RefreshNetworkDevice_ParamDescription_NetworkDevice", resourceCulture);
            }
        }

        /// <summary>
        /// Last Refresh key; Register keys follow because "Ref" sorts before "Reg".
        /// </summary>
        internal static string RefreshNetworkDevice_PartsDescription {
            get {
                return ResourceManager.GetString("RefreshNetworkDevice_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Standalone key without an underscore group.
        /// </summary>
        internal static string RegisterHistoryIsFailed {
            get {
                return ResourceManager.GetString("RegisterHistoryIsFailed", resourceCulture);
            }
        }

        /// <summary>
        /// RegisterMachine_ keys sort before RegisterMachineByType_ because the underscore is
        /// ordered ahead of "B".
        /// </summary>
        internal static string RegisterMachine_MachineTypeLostVM {
            get {
                return ResourceManager.GetString("RegisterMachine_MachineTypeLostVM", resourceCulture);
            }
        }

        internal static string RegisterMachine_PartsDescription {
            get {
                return ResourceManager.GetString("RegisterMachine_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Opens the RegisterMachineByType_ run; ChangeMachineName sorts before every
        /// ParamDescription_ key because "C" precedes "P".
        /// </summary>
        internal static string RegisterMachineByType_ChangeMachineName {
            get {
                return ResourceManager.GetString("RegisterMachineByType_ChangeMachineName", resourceCulture);
            }
        }

        internal static string RegisterMachineByType_ParamDescription_Group {
            get {
                return ResourceManager.GetString("RegisterMachineByType_ParamDescription_Group", resourceCulture);
            }
        }

        /// <summary>
        /// IsAlreadyPower sits between Group and Machine by plain alphabetical order.
        /// </summary>
        internal static string RegisterMachineByType_ParamDescription_IsAlreadyPower {
            get {
                return ResourceManager.GetString("RegisterMachineByType_ParamDescription_IsAlreadyPower", resourceCulture);
            }
        }

        internal static string RegisterMachineByType_ParamDescription_Machine {
            get {
                return ResourceManager.GetString("RegisterMachineByType_ParamDescription_Machine", resourceCulture);
            }
        }

        /// <summary>
        /// MachineSubType precedes MachineType because "MachineS" sorts before "MachineT".
        /// </summary>
        internal static string RegisterMachineByType_ParamDescription_MachineSubType {
            get {
                return ResourceManager.GetString("RegisterMachineByType_ParamDescription_MachineSubType", resourceCulture);
            }
        }

        internal static string RegisterMachineByType_ParamDescription_MachineType {
            get {
                return ResourceManager.GetString("RegisterMachineByType_ParamDescription_MachineType", resourceCulture);
            }
        }

        /// <summary>
        /// Manager comes after both Machine keys since "Mac" sorts before "Man".
        /// </summary>
        internal static string RegisterMachineByType_ParamDescription_Manager {
            get {
                return ResourceManager.GetString("RegisterMachineByType_ParamDescription_Manager", resourceCulture);
            }
        }

        internal static string RegisterMachineByType_PartsDescription {
            get {
                return ResourceManager.GetString("RegisterMachineByType_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// DevicePort precedes DeviceVLAN because "DeviceP" sorts before "DeviceV".
        /// </summary>
        internal static string RegisterPortToVLAN_ParamDescription_DevicePort {
            get {
                return ResourceManager.GetString("RegisterPortToVLAN_ParamDescription_DevicePort", resourceCulture);
            }
        }

        internal static string RegisterPortToVLAN_ParamDescription_DeviceVLAN {
            get {
                return ResourceManager.GetString("RegisterPortToVLAN_ParamDescription_DeviceVLAN", resourceCulture);
            }
        }

        /// <summary>
        /// "N" follows "D", placing this key after both Device keys.
        /// </summary>
        internal static string RegisterPortToVLAN_ParamDescription_NetworkDevice {
            get {
                return ResourceManager.GetString("RegisterPortToVLAN_ParamDescription_NetworkDevice", resourceCulture);
            }
        }

        internal static string RegisterPortToVLAN_PartsDescription {
            get {
                return ResourceManager.GetString("RegisterPortToVLAN_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// RegisterServerToLB_NotMachineType precedes NotNetworkDevice because "NotM" sorts before
        /// "NotN".
        /// </summary>
        internal static string RegisterServerToLB_NotMachineType {
            get {
                return ResourceManager.GetString("RegisterServerToLB_NotMachineType", resourceCulture);
            }
        }

        internal static string RegisterServerToLB_NotNetworkDevice {
            get {
                return ResourceManager.GetString("RegisterServerToLB_NotNetworkDevice", resourceCulture);
            }
        }

        internal static string RegisterServerToLB_PartsDescription {
            get {
                return ResourceManager.GetString("RegisterServerToLB_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// The Warning_ key sorts last in its group since "W" follows "P".
        /// </summary>
        internal static string RegisterServerToLB_Warning_CouldNotConnect {
            get {
                return ResourceManager.GetString("RegisterServerToLB_Warning_CouldNotConnect", resourceCulture);
            }
        }

        /// <summary>
        /// ReleaseDeviceVlan_ follows the Register keys because "Reg" sorts before "Rel".
        /// </summary>
        internal static string ReleaseDeviceVlan_ParamDescription_Machine {
            get {
                return ResourceManager.GetString("ReleaseDeviceVlan_ParamDescription_Machine", resourceCulture);
            }
        }

        internal static string ReleaseDeviceVlan_ParamDescription_ServerGroup {
            get {
                return ResourceManager.GetString("ReleaseDeviceVlan_ParamDescription_ServerGroup", resourceCulture);
            }
        }

        /// <summary>
        /// Closes the ReleaseDeviceVlan_ trio; "Pa" follows "ParamDescription_S" by the "Para"
        /// versus "Part" rule.
        /// </summary>
        internal static string ReleaseDeviceVlan_PartsDescription {
            get {
                return ResourceManager.GetString("ReleaseDeviceVlan_PartsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Opens the ReleaseHba_ group; "ReleaseD" sorts before "ReleaseH".
        /// </summary>
        internal static string ReleaseHba_NotSupport {
            get {
                return ResourceManager.GetString("ReleaseHba_NotSupport", resourceCulture);
            }
        }

        /// <summary>
        /// DiskController precedes Hba because "D" sorts before "H".
        /// </summary>
        internal static string ReleaseHba_ParamDescription_DiskController {
            get {
                return ResourceManager.GetString("ReleaseHba_ParamDescription_DiskController", resourceCulture);
            }
        }

        internal static string ReleaseHba_ParamDescription_Hba {
            get {
                return ResourceManager.GetString("ReleaseHba_ParamDescription_Hba", resourceCulture);
            }
        }

        /// <summary>
        /// Final entry; like every getter here it returns the looked-up string unchanged, with no
        /// caching in this property.
        /// </summary>
        internal static string ReleaseHba_PartsDescription {
            get {
                return ResourceManager.GetString("ReleaseHba_PartsDescription", resourceCulture);
            }
        }
    }
}
