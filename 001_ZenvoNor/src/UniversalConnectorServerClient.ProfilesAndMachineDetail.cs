    
    
    public partial class UniversalConnectorServerClient : System.ServiceModel.ClientBase<IUniversalConnectorServer>, IUniversalConnectorServer {
        
        /// <summary>
        /// Forwards both arguments over the WCF channel that ClientBase creates and opens on first
        /// use. The returned profile is built from the reply, not taken from the argument, so
        /// callers wanting the stored state should keep the result and not the object they passed
        /// in.
        /// </summary>
        public ZenvoNor.Model.CustomProfile CreateHostProfile(ZenvoNor.Model.CustomProfile hostProfile, System.Collections.Generic.Dictionary<string, bool> updatePasswords) {
            return base.Channel.CreateHostProfile(hostProfile, updatePasswords);
        }
        
        /// <summary>
        /// The id array is sent as given. Nothing here checks for null, empty or duplicate ids, so
        /// the service decides how those cases are handled. A service fault reaches the caller as
        /// an exception from this call.
        /// </summary>
        public void DeleteHostProfile(System.Guid[] hostProfileIdList) {
            base.Channel.DeleteHostProfile(hostProfileIdList);
        }
        
        /// <summary>
        /// Follows the same path as CreateHostProfile: the profile and the password flag map are
        /// forwarded unchanged, and the returned profile is the deserialized reply, separate from
        /// the instance sent.
        /// </summary>
        public ZenvoNor.Model.CustomProfile UpdateHostProfile(ZenvoNor.Model.CustomProfile hostProfile, System.Collections.Generic.Dictionary<string, bool> updatePasswords) {
            return base.Channel.UpdateHostProfile(hostProfile, updatePasswords);
        }
        
        /// <summary>
        /// Returns the array exactly as deserialized. A null reply is not replaced with an empty
        /// array here, so callers that iterate the result should guard for null.
        /// </summary>
        public ZenvoNor.Model.MachineProfile[] EnumerateNamedMachineProfile() {
            return base.Channel.EnumerateNamedMachineProfile();
        }
        
        /// <summary>
        /// The argument object is not updated from the reply. Anything the service sets on the
        /// stored profile is visible only on the returned MachineProfile.
        /// </summary>
        public ZenvoNor.Model.MachineProfile CreateNamedMachineProfile(ZenvoNor.Model.MachineProfile machineProfile) {
            return base.Channel.CreateNamedMachineProfile(machineProfile);
        }
        
        /// <summary>
        /// Mirrors DeleteHostProfile for named machine profiles. The array passes straight through,
        /// and the only outcome is normal completion or a thrown exception.
        /// </summary>
        public void DeleteNamedMachineProfile(System.Guid[] machineProfileIdList) {
            base.Channel.DeleteNamedMachineProfile(machineProfileIdList);
        }
        
        public ZenvoNor.Model.MachineProfile UpdateNamedMachineProfile(ZenvoNor.Model.MachineProfile machineProfile) {
            return base.Channel.UpdateNamedMachineProfile(machineProfile);
        }
        
        /// <summary>
        /// Takes no filter and returns every setting the service sends in one reply.
        /// EnumerateReferenceMachineProfileByTargetId narrows this to one target.
        /// </summary>
        public ZenvoNor.Model.MachineProfileSetting[] EnumerateReferenceMachineProfile() {
            return base.Channel.EnumerateReferenceMachineProfile();
        }
        
        public ZenvoNor.Model.MachineProfile GetNamedMachineProfileById(System.Guid namedMachineProfileId) {
            return base.Channel.GetNamedMachineProfileById(namedMachineProfileId);
        }
        
        /// <summary>
        /// The element type and target id are forwarded as a pair. Nothing here checks that the id
        /// belongs to that type, so a mismatch is left to the service.
        /// </summary>
        public ZenvoNor.Model.MachineProfileSetting[] EnumerateReferenceMachineProfileByTargetId(ZenvoNor.ElementType type, System.Guid targetId) {
            return base.Channel.EnumerateReferenceMachineProfileByTargetId(type, targetId);
        }
        
        public ZenvoNor.Model.IpAddressDefinition[] EnumerateIPAddressInfoByMachineId(System.Guid machineIdentifier) {
            return base.Channel.EnumerateIPAddressInfoByMachineId(machineIdentifier);
        }
        
        /// <summary>
        /// Returns the service's string verbatim. This client neither parses it nor throws on its
        /// content, so callers must inspect it themselves. Transport and service faults arrive as
        /// exceptions instead.
        /// </summary>
        public string RebootMachine(System.Guid[] machineIdentifierList) {
            return base.Channel.RebootMachine(machineIdentifierList);
        }
        
        /// <summary>
        /// Differs from RebootMachine only by the info dictionary. Its string keys and int values
        /// are forwarded untouched, and no key names are checked on this side.
        /// </summary>
        public string RebootMachineWithInfo(System.Guid[] machineIdentifierList, System.Collections.Generic.Dictionary<string, int> info) {
            return base.Channel.RebootMachineWithInfo(machineIdentifierList, info);
        }
        
        public string SuspendMachine(System.Guid[] machineIdentifierList) {
            return base.Channel.SuspendMachine(machineIdentifierList);
        }
        
        /// <summary>
        /// Like the other power calls here, one request carries the whole id list. Callers that
        /// need separate handling per machine must split the list before calling.
        /// </summary>
        public string StartupMachine(System.Guid[] machineIdentifierList) {
            return base.Channel.StartupMachine(machineIdentifierList);
        }
        
        /// <summary>
        /// Startup counterpart of RebootMachineWithInfo. The info map travels unchanged, and an
        /// empty or null map is not substituted here.
        /// </summary>
        public string StartupMachineWithInfo(System.Guid[] machineIdentifierList, System.Collections.Generic.Dictionary<string, int> info) {
            return base.Channel.StartupMachineWithInfo(machineIdentifierList, info);
        }
        
        /// <summary>
        /// Returns a string rather than void, as the other power operations do, so the caller
        /// decides from its content what to do next.
        /// </summary>
        public string ShutdownMachine(System.Guid[] machineIdentifierList) {
            return base.Channel.ShutdownMachine(machineIdentifierList);
        }
        
        /// <summary>
        /// Forwards the group id and returns the deserialized detail array. Null is passed through
        /// as received.
        /// </summary>
        public ZenvoNor.Model.PlacementRestrictionDetail[] EnumerateLegacyRestriction(System.Guid groupId) {
            return base.Channel.EnumerateLegacyRestriction(groupId);
        }
        
        /// <summary>
        /// The dictionary keys are PlacementRestriction objects built from the reply. Looking one
        /// up with an instance obtained from another call works only if that type compares by
        /// value, so enumerating the pairs is the dependable way to read the result.
        /// </summary>
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.PlacementRestriction, ZenvoNor.OptimalPlacement.RestrictionErrorType> VerifyPlacementRestriction(System.Guid groupId) {
            return base.Channel.VerifyPlacementRestriction(groupId);
        }
        
        /// <summary>
        /// The parent id and the group type are sent together. The service alone filters by them.
        /// </summary>
        public ZenvoNor.Model.RestrictionGroup[] EnumerateRestrictionGroup(System.Guid parentId, ZenvoNor.RestrictionGroupType type) {
            return base.Channel.EnumerateRestrictionGroup(parentId, type);
        }
        
        public ZenvoNor.Model.RestrictionGroup GetRestrictionGroupById(System.Guid restGroupId) {
            return base.Channel.GetRestrictionGroupById(restGroupId);
        }
        
        public ZenvoNor.Model.ServerDefinition[] EnumerateServerDefinitionByRestrictionGroup(System.Guid groupId) {
            return base.Channel.EnumerateServerDefinitionByRestrictionGroup(groupId);
        }
        
        /// <summary>
        /// Returns object, so the caller gets whatever the reply deserialized to and must cast or
        /// type-test it. The members array is forwarded as is, including empty or null.
        /// </summary>
        public object SetRestrictionGroup(System.Guid id, System.Guid parentId, string name, System.Guid[] members) {
            return base.Channel.SetRestrictionGroup(id, parentId, name, members);
        }
        
        /// <summary>
        /// Returns the same object-typed result as SetRestrictionGroup. Nothing here interprets it,
        /// so any success test must be made by the caller.
        /// </summary>
        public object DeleteRestrictionGroup(System.Guid id) {
            return base.Channel.DeleteRestrictionGroup(id);
        }
        
        /// <summary>
        /// Sends the group id together with the caller's own array of restriction groups. The
        /// result is keyed by Guid, so indexer and TryGetValue lookups are reliable, unlike the
        /// dictionaries here that are keyed by model objects.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.RestrictionType> SelectRestrictionGroupWithVMRelation(System.Guid groupId, ZenvoNor.Model.RestrictionGroup[] restrictionGroups) {
            return base.Channel.SelectRestrictionGroupWithVMRelation(groupId, restrictionGroups);
        }
        
        public object SetPlacementRestriction(ZenvoNor.Model.PlacementRestriction restriction) {
            return base.Channel.SetPlacementRestriction(restriction);
        }
        
        /// <summary>
        /// Takes an array of ids and returns an untyped object, like the other restriction
        /// mutators.
        /// </summary>
        public object DeletePlacementRestriction(System.Guid[] placementRestrictionIds) {
            return base.Channel.DeletePlacementRestriction(placementRestrictionIds);
        }
        
        /// <summary>
        /// Takes a single group and target pair rather than an array, so removing restrictions for
        /// several targets costs one round trip each.
        /// </summary>
        public object DeletePlacementRestrictionByGroupId(System.Guid groupId, System.Guid targetId) {
            return base.Channel.DeletePlacementRestrictionByGroupId(groupId, targetId);
        }
        
        /// <summary>
        /// The keyword is forwarded character for character. No trimming or case folding happens on
        /// this side for this call or for the other home-position calls, so every call must send
        /// exactly the same keyword text.
        /// </summary>
        public object SetHomePosition(System.Guid groupId, System.Guid sourceId, System.Guid targetId, string keyword) {
            return base.Channel.SetHomePosition(groupId, sourceId, targetId, keyword);
        }
        
        /// <summary>
        /// Both the keys and the values are ServerDefinition objects from the reply. As with the
        /// other model-keyed results, read the dictionary by enumeration rather than by looking up
        /// an instance taken from elsewhere.
        /// </summary>
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerDefinition, ZenvoNor.Model.ServerDefinition> ShowHomePosition(System.Guid groupId, string keyword) {
            return base.Channel.ShowHomePosition(groupId, keyword);
        }
        
        /// <summary>
        /// Returns the keyword strings as deserialized. The home-position calls forward keywords
        /// without conversion, so an entry from this array reaches the service unchanged.
        /// </summary>
        public string[] ShowHomePositionKeys(System.Guid groupId) {
            return base.Channel.ShowHomePositionKeys(groupId);
        }
        
        public object DeleteHomePosition(System.Guid groupId, System.Guid hostId, string keyword) {
            return base.Channel.DeleteHomePosition(groupId, hostId, keyword);
        }
        
        /// <summary>
        /// Returns a string that can be read directly, unlike SetHomePosition and
        /// DeleteHomePosition, which return object.
        /// </summary>
        public string ApplyHomePosition(System.Guid groupId, System.Guid targetId, string keyword) {
            return base.Channel.ApplyHomePosition(groupId, targetId, keyword);
        }
        
        /// <summary>
        /// Both paths are plain strings. They are not split, escaped or validated here, so
        /// separator rules are whatever the service applies.
        /// </summary>
        public System.Guid[] EnumerateMachineIdBySmartGroupPath(string groupPath, string smartGroupPath) {
            return base.Channel.EnumerateMachineIdBySmartGroupPath(groupPath, smartGroupPath);
        }
        
        /// <summary>
        /// The parameter keeps its spelling resourcePooolId. The channel call passes arguments by
        /// position, so renaming it here would change nothing on the wire.
        /// </summary>
        public ZenvoNor.Model.MachineProfile[] EnumerateNamedMachineProfileWithEstimated(System.Guid groupId, System.Guid resourcePooolId) {
            return base.Channel.EnumerateNamedMachineProfileWithEstimated(groupId, resourcePooolId);
        }
        
        /// <summary>
        /// Takes several group ids but returns one flat dictionary keyed by ServerDefinition.
        /// Entries for all the groups share that map, and its keys are instances built from the
        /// reply.
        /// </summary>
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerDefinition, ZenvoNor.Model.MachineDetail> EnumerateHostDetailAndMonitoringIp(System.Guid[] groupIdList) {
            return base.Channel.EnumerateHostDetailAndMonitoringIp(groupIdList);
        }
        
        /// <summary>
        /// Single-group form of EnumerateHostDetailAndMonitoringIp, with the same model-keyed
        /// result shape.
        /// </summary>
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerDefinition, ZenvoNor.Model.MachineDetail> EnumerateHostDetailByGroupId(System.Guid groupIdentifier) {
            return base.Channel.EnumerateHostDetailByGroupId(groupIdentifier);
        }
        
        /// <summary>
        /// Maps each machine id to a Parts array as the service sent it. An id that is absent makes
        /// the indexer throw KeyNotFoundException, so TryGetValue is the safer read.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.Parts[]> EnumeratePartsByMachineIds(System.Guid[] machineIds) {
            return base.Channel.EnumeratePartsByMachineIds(machineIds);
        }
        
        public ZenvoNor.DeviceSlotInformation[] EnumerateDeviceSlots(System.Guid machineId) {
            return base.Channel.EnumerateDeviceSlots(machineId);
        }
        
        /// <summary>
        /// The count is an int forwarded without a range check. Zero or negative values reach the
        /// service exactly as given.
        /// </summary>
        public string CreateVirtualMachineWithCount(string vmName, System.Guid serverGroupIdentifier, System.Guid machineVmsIdentifier, System.Guid vmfsIdentifier, int count) {
            return base.Channel.CreateVirtualMachineWithCount(vmName, serverGroupIdentifier, machineVmsIdentifier, vmfsIdentifier, count);
        }
        
        /// <summary>
        /// Eight arguments are passed in the declared order. osNameCode is a raw int and imageFiles
        /// may be any array, and neither is checked here.
        /// </summary>
        public string CreateEmptyMachineToGroup(ZenvoNor.Model.Machine vm, System.Guid serverGroupId, System.Guid machineVmsId, System.Guid vmfsId, System.Guid[] serverDefinitionIds, System.Guid resourcePoolId, int osNameCode, ZenvoNor.Model.DatastoreFile[] imageFiles) {
            return base.Channel.CreateEmptyMachineToGroup(vm, serverGroupId, machineVmsId, vmfsId, serverDefinitionIds, resourcePoolId, osNameCode, imageFiles);
        }
        
        public string CreateEmptyVirtualMachine(ZenvoNor.Model.Machine vm, System.Guid vmsId, ZenvoNor.Model.MachineProfile profile, int osCode) {
            return base.Channel.CreateEmptyVirtualMachine(vm, vmsId, profile, osCode);
        }
        
        /// <summary>
        /// Returns nothing. The caller observes only normal completion or an exception from the
        /// channel.
        /// </summary>
        public void ReadHardwarePartsStatus(System.Guid machineId) {
            base.Channel.ReadHardwarePartsStatus(machineId);
        }
        
        /// <summary>
        /// The result is keyed by Guid. Machines missing from the reply are simply absent, so look
        /// them up with TryGetValue.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UniversalConnector.MachineProcessor> GetMachinesSocketInfo(System.Guid[] machineIds) {
            return base.Channel.GetMachinesSocketInfo(machineIds);
        }
        
        public ZenvoNor.Model.VirtualMachineFormat[] GetVirtualMachineFormatByMachineId(System.Guid machineId) {
            return base.Channel.GetVirtualMachineFormatByMachineId(machineId);
        }
        
        /// <summary>
        /// Takes the same machine id as GetVirtualMachineFormatByMachineId. The two calls are
        /// independent requests, so needing both costs two round trips.
        /// </summary>
        public ZenvoNor.Model.VirtualMachineFormat[] GetVirtualMachineFormatForAllocateByMachineId(System.Guid machineId) {
            return base.Channel.GetVirtualMachineFormatForAllocateByMachineId(machineId);
        }
        
        public ZenvoNor.Model.VirtualMachineFormat GetVirtualMachineFormatByType(ZenvoNor.FileExtensionType type) {
            return base.Channel.GetVirtualMachineFormatByType(type);
        }
        
        /// <summary>
        /// The whole ServerGroup object is serialized, not just an id. The service therefore sees
        /// the field values that object holds when the call is made.
        /// </summary>
        public ZenvoNor.Model.VirtualMachineFormat[] GetVirtualMachineFormatByGroup(ZenvoNor.Model.ServerGroup serverGroup, System.Guid resourcePoolId) {
            return base.Channel.GetVirtualMachineFormatByGroup(serverGroup, resourcePoolId);
        }
        
        public ZenvoNor.Model.VirtualMachineFormat[] GetVirtualMachineFormatForAllocateByGroup(ZenvoNor.Model.ServerGroup serverGroup, System.Guid resourcePoolId) {
            return base.Channel.GetVirtualMachineFormatForAllocateByGroup(serverGroup, resourcePoolId);
        }
        
        /// <summary>
        /// Converts raw file contents into a MachineProfile, which is the same type as
        /// ImportVirtualMachine's profile parameter. This client adds nothing between the two
        /// calls.
        /// </summary>
        public ZenvoNor.Model.MachineProfile ConvertToMachineProfileFromFile(ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType type) {
            return base.Channel.ConvertToMachineProfileFromFile(fileContents, type);
        }
        
        /// <summary>
        /// Takes no input and returns a string. The import and export calls take ticket strings,
        /// which this class forwards without obtaining, caching or checking them itself.
        /// </summary>
        public string GetTicketForFileTransfer() {
            return base.Channel.GetTicketForFileTransfer();
        }
        
        /// <summary>
        /// Seven arguments go out in order in a single request, the ticket among them. Large
        /// fileContents arrays count against the message size limits set on the configured binding.
        /// </summary>
        public string ImportVirtualMachine(ZenvoNor.Model.Machine vm, System.Guid vmServerMachineId, ZenvoNor.Model.DirectoryContents dirContents, ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType type, ZenvoNor.Model.MachineProfile machineProfile, string fileUploadTicket) {
            return base.Channel.ImportVirtualMachine(vm, vmServerMachineId, dirContents, fileContents, type, machineProfile, fileUploadTicket);
        }
        
        /// <summary>
        /// folderFullPath is forwarded unchanged. Which file system it refers to, and how it is
        /// validated, is decided by the service.
        /// </summary>
        public string ExportVirtualMachine(System.Guid machineId, ZenvoNor.FileExtensionType type, string folderFullPath, string fileDownloadTicket) {
            return base.Channel.ExportVirtualMachine(machineId, type, folderFullPath, fileDownloadTicket);
        }
        
        /// <summary>
        /// Uses the same argument list, in the same order, as ImportAndAssignVirtualMachine.
        /// Switching a call between the two changes only which service operation runs.
        /// </summary>
        public string ImportVirtualMachineToGroup(ZenvoNor.Model.Machine vm, System.Guid serverGroupId, System.Guid vmServerMachineId, System.Guid datastoreId, System.Guid[] serverDefinitionIds, System.Guid resourcePoolId, ZenvoNor.Model.DirectoryContents dirContents, ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType type, string fileUploadTicket) {
            return base.Channel.ImportVirtualMachineToGroup(vm, serverGroupId, vmServerMachineId, datastoreId, serverDefinitionIds, resourcePoolId, dirContents, fileContents, type, fileUploadTicket);
        }
        
        /// <summary>
        /// Several of the ten arguments are Guids, which are interchangeable in type, so passing
        /// them in the wrong order still compiles. Check the order against the parameter names.
        /// </summary>
        public string ImportAndAssignVirtualMachine(ZenvoNor.Model.Machine vm, System.Guid serverGroupId, System.Guid vmServerMachineId, System.Guid datastoreId, System.Guid[] serverDefinitionIds, System.Guid resourcePoolId, ZenvoNor.Model.DirectoryContents dirContents, ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType type, string fileUploadTicket) {
            return base.Channel.ImportAndAssignVirtualMachine(vm, serverGroupId, vmServerMachineId, datastoreId, serverDefinitionIds, resourcePoolId, dirContents, fileContents, type, fileUploadTicket);
        }
        
        public ZenvoNor.Model.CustomProfile GetHostProfileByModel(System.Guid hostId, System.Guid modelId) {
            return base.Channel.GetHostProfileByModel(hostId, modelId);
        }
        
        public ZenvoNor.Model.OsServiceSetting[] EnumerateOsServiceSettingByMachineId(System.Guid machineId) {
            return base.Channel.EnumerateOsServiceSettingByMachineId(machineId);
        }
        
        /// <summary>
        /// Returns nothing, so a caller that wants to confirm the change must read it back with
        /// EnumerateOsServiceSettingByMachineId.
        /// </summary>
        public void UpdateOsServiceSetting(ZenvoNor.Model.OsServiceSetting setting) {
            base.Channel.UpdateOsServiceSetting(setting);
        }
        
        /// <summary>
        /// Two Guids of the same type. Swapping oldId and newId compiles without warning and sends
        /// the reverse request.
        /// </summary>
        public string UpdateServerManager(System.Guid oldId, System.Guid newId) {
            return base.Channel.UpdateServerManager(oldId, newId);
        }
        
        /// <summary>
        /// The isUuid flag and both strings are forwarded as is. oldValue and newValue are not
        /// compared here, so identical values still make a round trip.
        /// </summary>
        public string UpdateMachineNotifySubSystem(ZenvoNor.Model.Machine machine, bool isUuid, string oldValue, string newValue) {
            return base.Channel.UpdateMachineNotifySubSystem(machine, isUuid, oldValue, newValue);
        }
        
        /// <summary>
        /// The modes argument is one string. It is not split or validated on this side.
        /// </summary>
        public ZenvoNor.UniversalConnector.CheckMachineStatusResult CheckMachineStatus(string modes) {
            return base.Channel.CheckMachineStatus(modes);
        }
        
        public string SetMaintenanceOwner(ZenvoNor.UniversalConnector.SetMaintenanceOwnerSpec spec) {
            return base.Channel.SetMaintenanceOwner(spec);
        }
        
        /// <summary>
        /// Sends no data and returns nothing, so a completed call shows only that a round trip
        /// succeeded. If the channel has faulted, this and later calls throw until the client is
        /// aborted and replaced.
        /// </summary>
        public void Ping() {
            base.Channel.Ping();
        }
        
        public string GetPvmProductVersion() {
            return base.Channel.GetPvmProductVersion();
        }
        
        /// <summary>
        /// Returns the service's string without parsing, so any version comparison is left to the
        /// caller.
        /// </summary>
        public string GetProductVersion() {
            return base.Channel.GetProductVersion();
        }
        
        /// <summary>
        /// The jobId string is forwarded unchanged, and the result groups JobInfo arrays under
        /// string keys chosen by the service.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, ZenvoNor.UniversalConnector.JobInfo[]> GetJobList(string jobId) {
            return base.Channel.GetJobList(jobId);
        }
        
        /// <summary>
        /// The keys array is forwarded without trimming, deduplication or an empty check.
        /// </summary>
        public void AddLicenseKeys(string[] licenseKeys) {
            base.Channel.AddLicenseKeys(licenseKeys);
        }
        
        /// <summary>
        /// The Guid keys and bool values are sent as the caller built them. Duplicate keys cannot
        /// occur because the Dictionary type forbids them.
        /// </summary>
        public void UpdateRefreshAllTarget(System.Collections.Generic.Dictionary<System.Guid, bool> managerRefreshInfo) {
            base.Channel.UpdateRefreshAllTarget(managerRefreshInfo);
        }
        
        public ZenvoNor.Model.Manager[] EnumerateFailureManager() {
            return base.Channel.EnumerateFailureManager();
        }
        
        public ZenvoNor.Model.DeviceVlan[] EnumerateVlan() {
            return base.Channel.EnumerateVlan();
        }
        
        /// <summary>
        /// days is an int with no range check, and the search map's entries are forwarded as given.
        /// Filtering therefore happens only on the service.
        /// </summary>
        public ZenvoNor.UniversalConnector.JobDetail[] EnumerateJobDetail(System.Guid guid, System.DateTime dateTime, int days, System.Collections.Generic.Dictionary<string, string> search) {
            return base.Channel.EnumerateJobDetail(guid, dateTime, days, search);
        }
        
        /// <summary>
        /// searchString is sent raw, with no escaping or trimming, together with the
        /// running-machine flag.
        /// </summary>
        public ZenvoNor.Model.MachineDetailCollection Search(string searchString, bool isRunningMachine) {
            return base.Channel.Search(searchString, isRunningMachine);
        }
        
        public ZenvoNor.DataAccess.TreeNodeItem[] EnumerateTreeNodeItemTop(ZenvoNor.DataAccess.ViewType viewType) {
            return base.Channel.EnumerateTreeNodeItemTop(viewType);
        }
        
        public ZenvoNor.DataAccess.TreeNodeItem[] EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType viewType) {
            return base.Channel.EnumerateTreeNodeItemAll(viewType);
        }
        
        /// <summary>
        /// Each call is a separate request, so walking a tree level by level costs one round trip
        /// per node that is expanded.
        /// </summary>
        public ZenvoNor.DataAccess.TreeNodeItem[] EnumerateChildTreeNodeItem(ZenvoNor.DataAccess.ViewType viewType, System.Guid targetIdentifier) {
            return base.Channel.EnumerateChildTreeNodeItem(viewType, targetIdentifier);
        }
        
        public ZenvoNor.UniversalConnector.ManagementServerInformation[] EnumerateManagementServer() {
            return base.Channel.EnumerateManagementServer();
        }
        
        public void CreateManagementServer(ZenvoNor.UniversalConnector.ManagementServerInformation managementServerInformation) {
            base.Channel.CreateManagementServer(managementServerInformation);
        }
        
        /// <summary>
        /// The updatePassword flag travels alongside the information object, and no other check or
        /// change is made here.
        /// </summary>
        public void UpdateManagementServer(ZenvoNor.UniversalConnector.ManagementServerInformation managementServerInformation, bool updatePassword) {
            base.Channel.UpdateManagementServer(managementServerInformation, updatePassword);
        }
        
        /// <summary>
        /// Identifies servers by name strings rather than Guids, unlike most delete calls here, so
        /// exact spelling matters.
        /// </summary>
        public void DeleteManagementServer(string[] managementServerNameList) {
            base.Channel.DeleteManagementServer(managementServerNameList);
        }
        
        public void CollectManagementServerInformation() {
            base.Channel.CollectManagementServerInformation();
        }
        
        public ZenvoNor.Model.GroupMachineSummary GetGroupMachineSummary() {
            return base.Channel.GetGroupMachineSummary();
        }
        
        public ZenvoNor.OsNameInformation[] EnumerateOsNameInformation(ZenvoNor.OperatingSystemType type) {
            return base.Channel.EnumerateOsNameInformation(type);
        }
        
        public ZenvoNor.TimeZoneInformation[] EnumerateTimeZones() {
            return base.Channel.EnumerateTimeZones();
        }
        
        /// <summary>
        /// The display string is matched by the service. No normalization happens here, so it must
        /// match the service's text.
        /// </summary>
        public ZenvoNor.TimeZoneInformation GetTimeZoneByDisplay(string display) {
            return base.Channel.GetTimeZoneByDisplay(display);
        }
        
        public System.Collections.Generic.Dictionary<string, string> GetViewSummary(ZenvoNor.DataAccess.ViewType viewType) {
            return base.Channel.GetViewSummary(viewType);
        }
        
        public System.Collections.Generic.Dictionary<string, string> GetConsoleInfo(System.Guid machineIdentifier) {
            return base.Channel.GetConsoleInfo(machineIdentifier);
        }
        
        /// <summary>
        /// Three Guids of one type are passed by position. Swapping source and destination compiles
        /// and reverses the request.
        /// </summary>
        public void UpdateRunningGroupOfHost(System.Guid sourceServerGroupIdentifier, System.Guid destinationServerGroupIdentifier, System.Guid serverDefinitionIdentifier) {
            base.Channel.UpdateRunningGroupOfHost(sourceServerGroupIdentifier, destinationServerGroupIdentifier, serverDefinitionIdentifier);
        }
        
        public void UpdateRunningMachineToPool(System.Guid serverGroupIdentifier, System.Guid machineIdentifier, bool sharedPool) {
            base.Channel.UpdateRunningMachineToPool(serverGroupIdentifier, machineIdentifier, sharedPool);
        }
        
        /// <summary>
        /// Keyed by the ViewType enum, whose values compare by value, so lookups are reliable. A
        /// view absent from the reply needs TryGetValue.
        /// </summary>
        public System.Collections.Generic.Dictionary<ZenvoNor.DataAccess.ViewType, string> GetMachineViewPath(System.Guid machineId) {
            return base.Channel.GetMachineViewPath(machineId);
        }
        
        /// <summary>
        /// The service's bool is returned directly. A false result and a thrown exception are
        /// separate outcomes and need separate handling.
        /// </summary>
        public bool CheckPassword(ZenvoNor.ElementType modelType, System.Guid targetId, string oldPassword) {
            return base.Channel.CheckPassword(modelType, targetId, oldPassword);
        }
        
        public ZenvoNor.UniversalConnector.GroupConfigInfo GetGroupConfigInfoByGroupId(System.Guid groupId) {
            return base.Channel.GetGroupConfigInfoByGroupId(groupId);
        }
        
        public ZenvoNor.UniversalConnector.ModelGroupConfigInfo[] EnumerateModelGroupConfigInfoByGroupId(System.Guid groupId) {
            return base.Channel.EnumerateModelGroupConfigInfoByGroupId(groupId);
        }
        
        public ZenvoNor.UniversalConnector.HostConfigInfo[] EnumerateHostConfigInfoByGroupId(System.Guid groupId) {
            return base.Channel.EnumerateHostConfigInfoByGroupId(groupId);
        }
        
        public ZenvoNor.Model.SELInformation GetSELInformation(System.Guid machineIdentifier) {
            return base.Channel.GetSELInformation(machineIdentifier);
        }
        
        public string ClearSELRecord(System.Guid machineIdentifier) {
            return base.Channel.ClearSELRecord(machineIdentifier);
        }
        
        public ZenvoNor.Model.SensorCategoryInformation[] EnumerateSensor(System.Guid machineIdentifier) {
            return base.Channel.EnumerateSensor(machineIdentifier);
        }
        
        public void SetSensorConfiguration(System.Guid machineIdentifier, ZenvoNor.Model.SensorConfiguration[] configuration) {
            base.Channel.SetSensorConfiguration(machineIdentifier, configuration);
        }
        
        /// <summary>
        /// A null from the service passes through unchanged, so callers must check HasValue before
        /// reading the wattage.
        /// </summary>
        public double? GetWattage(System.Guid machineIdentifier) {
            return base.Channel.GetWattage(machineIdentifier);
        }
        
        /// <summary>
        /// The strings and the port are forwarded without validation, and nothing comes back beyond
        /// completion or an exception.
        /// </summary>
        public void LogOnSysmonPfm(string sysmonService, string userName, string password, int port) {
            base.Channel.LogOnSysmonPfm(sysmonService, userName, password, port);
        }
        
        /// <summary>
        /// The query array goes out in one request and the series array comes back as deserialized.
        /// </summary>
        public Caltetix.SystemMonitor.Performance.PerformanceDataSeries[] GetDataFromSysmonPfm(Caltetix.SystemMonitor.Performance.QuerySpec[] querySpec) {
            return base.Channel.GetDataFromSysmonPfm(querySpec);
        }
        
        public Caltetix.SystemMonitor.Performance.PerformanceIndicator[] EnumeratePerformanceIndicator(string sysmonService) {
            return base.Channel.EnumeratePerformanceIndicator(sysmonService);
        }
        
        public ZenvoNor.Model.ManagerCollection EnumerateVirtualTop() {
            return base.Channel.EnumerateVirtualTop();
        }
        
        public ZenvoNor.Model.PhysicalGroupCollection EnumerateDataCenterByManagerId(System.Guid virtualCenterIdentifier) {
            return base.Channel.EnumerateDataCenterByManagerId(virtualCenterIdentifier);
        }
        
        /// <summary>
        /// Returns the collection type as deserialized, with no conversion or null substitution
        /// here.
        /// </summary>
        public ZenvoNor.Model.MachineCollection EnumerateVMServerByDataCenterId(System.Guid dataCenterIdentifier) {
            return base.Channel.EnumerateVMServerByDataCenterId(dataCenterIdentifier);
        }
        
        public void CreateDataCenter(ZenvoNor.Model.PhysicalGroup dataCenter, System.Guid managerIdentifier) {
            base.Channel.CreateDataCenter(dataCenter, managerIdentifier);
        }
        
        public string AddVMServer(ZenvoNor.Model.Manager vmsManager, System.Guid dataCenterIdentifier) {
            return base.Channel.AddVMServer(vmsManager, dataCenterIdentifier);
        }
        
        public string DeleteVMServers(System.Guid[] vmsMachineIdentifierList) {
            return base.Channel.DeleteVMServers(vmsMachineIdentifierList);
        }
        
        /// <summary>
        /// The source and destination data-center ids are both Guids, so reversing them compiles
        /// and sends the opposite move.
        /// </summary>
        public string MoveVMServers(System.Guid[] vmsMachineIdentifierList, System.Guid sourceDataCenterIdentifier, System.Guid destinationDataCenterIdentifier) {
            return base.Channel.MoveVMServers(vmsMachineIdentifierList, sourceDataCenterIdentifier, destinationDataCenterIdentifier);
        }
        
        public ZenvoNor.Model.Manager GetVirtualManagerByDataCenterId(System.Guid dataCenterIdentifier) {
            return base.Channel.GetVirtualManagerByDataCenterId(dataCenterIdentifier);
        }
        
        public ZenvoNor.Model.Manager GetVirtualManagerByVMServerMachineId(System.Guid vmServerMachineIdentifier) {
            return base.Channel.GetVirtualManagerByVMServerMachineId(vmServerMachineIdentifier);
        }
        
        public ZenvoNor.Model.Manager GetVirtualManagerByVMMachineId(System.Guid vmMachineIdentifier) {
            return base.Channel.GetVirtualManagerByVMMachineId(vmMachineIdentifier);
        }
        
        public ZenvoNor.Model.PlacementRestriction[] EnumeratePlacementRestriction() {
            return base.Channel.EnumeratePlacementRestriction();
        }
        
        public ZenvoNor.Model.PlacementRestrictionDetail[] EnumeratePlacementRestrictionDetailByGroupId(System.Guid groupID) {
            return base.Channel.EnumeratePlacementRestrictionDetailByGroupId(groupID);
        }
        
        /// <summary>
        /// Takes a group and a host id and returns the service's string for the caller to
        /// interpret.
        /// </summary>
        public string ApplyOptimizedPlacementRule(System.Guid groupId, System.Guid hostId) {
            return base.Channel.ApplyOptimizedPlacementRule(groupId, hostId);
        }
        
        public string ConnectVirtualMachineServer(System.Guid[] vmsMachineIds) {
            return base.Channel.ConnectVirtualMachineServer(vmsMachineIds);
        }

        public string ReconstructImage(System.Guid[] scenarioImageIds) {
            return base.Channel.ReconstructImage(scenarioImageIds);
        }
        
        public string GetDefaultImageName(System.Guid machineId, System.Guid softwareId) {
            return base.Channel.GetDefaultImageName(machineId, softwareId);
        }
        
        public ZenvoNor.DataAccess.SoftwareDetail GetSoftwareDetailByScenarioImageId(System.Guid scenarioImageId) {
            return base.Channel.GetSoftwareDetailByScenarioImageId(scenarioImageId);
        }
        
        /// <summary>
        /// Returns an array of pairs rather than a dictionary, so repeated Protocol entries are
        /// possible and the order is kept as received.
        /// </summary>
        public System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, ZenvoNor.ProtocolStatus>[] EnumerateTargetProtocolByAccount(System.Guid machineId, ZenvoNor.ConnectType type) {
            return base.Channel.EnumerateTargetProtocolByAccount(machineId, type);
        }
        
        public ZenvoNor.Model.MachineAccount QueryMachineAccount(System.Guid machineAccountId) {
            return base.Channel.QueryMachineAccount(machineAccountId);
        }
        
        /// <summary>
        /// The parent id and the connect type are forwarded together, and a single account or null
        /// comes back as the service sent it.
        /// </summary>
        public ZenvoNor.Model.MachineAccount QueryMachineAccountByParentId(System.Guid parentId, ZenvoNor.ConnectType type) {
            return base.Channel.QueryMachineAccountByParentId(parentId, type);
        }
        
        public ZenvoNor.Model.MachineAccount[] EnumerateMachineAccount() {
            return base.Channel.EnumerateMachineAccount();
        }
        
        public ZenvoNor.Model.MachineAccount[] EnumerateMachineAccountByParentId(System.Guid parentId) {
            return base.Channel.EnumerateMachineAccountByParentId(parentId);
        }
        
        public ZenvoNor.Model.MachineAccount[] EnumerateMachineAccountRelatedHost() {
            return base.Channel.EnumerateMachineAccountRelatedHost();
        }
        
        public ZenvoNor.Model.MachineAccount[] EnumerateMachineAccountByGroup(System.Guid groupId) {
            return base.Channel.EnumerateMachineAccountByGroup(groupId);
        }
        
        /// <summary>
        /// The id array and the scope enum are forwarded. The result is keyed by Guid, so ids the
        /// service omits are simply absent.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineSummary> EnumerateMachineSummary(System.Guid[] machineIdentifiers, ZenvoNor.MachineSummaryScope scope) {
            return base.Channel.EnumerateMachineSummary(machineIdentifiers, scope);
        }
        
        /// <summary>
        /// Sends whole Machine objects rather than ids, so request size grows with the objects'
        /// contents. The result is still keyed by Guid.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineSummary> EnumerateMachineSummarySpec(ZenvoNor.Model.Machine[] machineList) {
            return base.Channel.EnumerateMachineSummarySpec(machineList);
        }
        
        /// <summary>
        /// Takes no filter and returns a Guid-keyed map in a single reply.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineSettings> EnumerateMachineSettings() {
            return base.Channel.EnumerateMachineSettings();
        }
        
        public ZenvoNor.Model.MachineSettings GetMachineSettingsByMachineId(System.Guid machineId) {
            return base.Channel.GetMachineSettingsByMachineId(machineId);
        }
        
        /// <summary>
        /// Returns nothing. Read back with GetMachineSettingsByMachineId to see the stored values.
        /// </summary>
        public void UpdateMachineSpecSetting(ZenvoNor.Model.MachineSpec machineSpec) {
            base.Channel.UpdateMachineSpecSetting(machineSpec);
        }
        
        public ZenvoNor.Model.GroupMachineSummary GetGroupMachineSummaryById(System.Guid nodeId) {
            return base.Channel.GetGroupMachineSummaryById(nodeId);
        }
        
        public ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailBySmartGroupIdAndManagedStatus(System.Guid smartGroupId, ZenvoNor.ManagedStatus managedStatus) {
            return base.Channel.EnumerateMachineDetailBySmartGroupIdAndManagedStatus(smartGroupId, managedStatus);
        }
        
        public ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailBySmartGroupIdAndMachineType(System.Guid smartGroupId, ZenvoNor.MachineType machineType) {
            return base.Channel.EnumerateMachineDetailBySmartGroupIdAndMachineType(smartGroupId, machineType);
        }
        
        public ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailBySmartSearchAndManagedStatus(System.Guid parentGroupId, ZenvoNor.Model.SmartGroupCondition smartSearch, ZenvoNor.ManagedStatus managedStatus) {
            return base.Channel.EnumerateMachineDetailBySmartSearchAndManagedStatus(parentGroupId, smartSearch, managedStatus);
        }
        
        /// <summary>
        /// A null runningStatus is sent as null, which differs from every RunningStatus value, so
        /// the service can tell that no status was given.
        /// </summary>
        public ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailBySmartSearchAndMachineType(ZenvoNor.Model.SmartGroupCondition smartSearch, ZenvoNor.MachineType machineType, ZenvoNor.RunningStatus? runningStatus) {
            return base.Channel.EnumerateMachineDetailBySmartSearchAndMachineType(smartSearch, machineType, runningStatus);
        }
        
        /// <summary>
        /// The id array is forwarded unchanged, and the detail array comes back as deserialized, in
        /// the service's order.
        /// </summary>
        public ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailByMachineIds(System.Guid[] machineIds) {
            return base.Channel.EnumerateMachineDetailByMachineIds(machineIds);
        }
        
        public ZenvoNor.Model.MachineDetail[] EnumerateReplicaMachineDetailByScenarioImageId(System.Guid scenarioImageId) {
            return base.Channel.EnumerateReplicaMachineDetailByScenarioImageId(scenarioImageId);
        }
        
        public ZenvoNor.Model.MachineDetail GetMasterReplicaMachineDetailByScenarioImageId(System.Guid scenarioImageId) {
            return base.Channel.GetMasterReplicaMachineDetailByScenarioImageId(scenarioImageId);
        }
        
        /// <summary>
        /// The int comes straight from the service. Nothing is cached, so each call makes a new
        /// request.
        /// </summary>
        public int GetDifferentialCloneInstalledCount(System.Guid scenarioImageId) {
            return base.Channel.GetDifferentialCloneInstalledCount(scenarioImageId);
        }
        
        /// <summary>
        /// The scenario image id is forwarded, and the detail array is returned without filtering
        /// or null substitution.
        /// </summary>
        public ZenvoNor.Model.MachineDetail[] EnumerateDifferentialCloneVMByScenarioImageId(System.Guid scenarioImageId) {
            return base.Channel.EnumerateDifferentialCloneVMByScenarioImageId(scenarioImageId);
        }
    }
