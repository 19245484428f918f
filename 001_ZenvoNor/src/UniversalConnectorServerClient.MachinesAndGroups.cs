#pragma warning disable 1591

    using System.Collections.Generic;
    
    
    public partial class UniversalConnectorServerClient : System.ServiceModel.ClientBase<IUniversalConnectorServer>, IUniversalConnectorServer {
        
        /// <summary>
        /// The call blocks until the channel returns the reply, and the profile handed back is the
        /// object the channel builds from that reply. The element type and both Guids are forwarded
        /// without any check that they refer to anything.
        /// </summary>
        public ZenvoNor.Model.MachineProfile GetMachineProfile(ZenvoNor.ElementType type, System.Guid targetId, System.Guid modelId) {
            return base.Channel.GetMachineProfile(type, targetId, modelId);
        }
        
        /// <summary>
        /// Nothing comes back from this operation, so a caller learns that the profile was not
        /// stored only through an exception thrown by the channel.
        /// </summary>
        public void SetMachineProfile(ZenvoNor.ElementType type, System.Guid targetId, ZenvoNor.Model.MachineProfile machineProfile) {
            base.Channel.SetMachineProfile(type, targetId, machineProfile);
        }
        
        /// <summary>
        /// The Guid array, the string-to-int dictionary and the string result form a shape that
        /// recurs in RevertMachine, ApplyMachineProfile, BackupMachine and RestoreMachine. In each
        /// of them the dictionary is sent as given and the string is returned without being
        /// inspected. An empty array or dictionary is forwarded as it is rather than
        /// short-circuited.
        /// </summary>
        public string ReconstructMachine(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info) {
            return base.Channel.ReconstructMachine(machineIds, info);
        }
        
        public string RevertMachine(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info) {
            return base.Channel.RevertMachine(machineIds, info);
        }
        
        public string ApplyMachineProfile(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info) {
            return base.Channel.ApplyMachineProfile(machineIds, info);
        }
        
        /// <summary>
        /// Differs from ChangeMachineConfigurationWithInfo only by lacking the info dictionary.
        /// Neither overload calls the other: each maps to its own operation on the channel, so a
        /// change to one does not carry over to the other.
        /// </summary>
        public string ChangeMachineConfiguration(System.Guid[] machineIds, ZenvoNor.Model.MachineProfile machineProfile) {
            return base.Channel.ChangeMachineConfiguration(machineIds, machineProfile);
        }
        
        public string ChangeMachineConfigurationWithInfo(System.Guid[] machineIds, ZenvoNor.Model.MachineProfile machineProfile, System.Collections.Generic.Dictionary<string, int> info) {
            return base.Channel.ChangeMachineConfigurationWithInfo(machineIds, machineProfile, info);
        }
        
        /// <summary>
        /// The mode travels as a plain string, so this method forwards any value, including null or
        /// an empty string, without checking it against a set of known modes.
        /// </summary>
        public void ChangeMachineStatus(System.Guid[] machineIds, string mode) {
            base.Channel.ChangeMachineStatus(machineIds, mode);
        }
        
        /// <summary>
        /// The result is a dictionary keyed by Guid whose values are arrays of MachineDetail. The
        /// client neither merges, filters nor reorders the entries the channel returns.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineDetail[]> EnumerateVirtualMachineByDiskPartitionId(System.Guid[] diskpartitionIds) {
            return base.Channel.EnumerateVirtualMachineByDiskPartitionId(diskpartitionIds);
        }
        
        /// <summary>
        /// Has the same parameter and result types as EnumerateVirtualMachineByDiskPartitionId but
        /// invokes a separate operation, so the two cannot be swapped by changing only the method
        /// name at a call site without changing which operation runs.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineDetail[]> EnumerateVirtualMachineByDiskPartitionIdBySystemDisk(System.Guid[] diskpartitionIds) {
            return base.Channel.EnumerateVirtualMachineByDiskPartitionIdBySystemDisk(diskpartitionIds);
        }
        
        /// <summary>
        /// RegisterMachine and RegisterMachineForce take identical arguments in the same order and
        /// differ only in the operation they invoke. The mac and dpmAddress strings are passed on
        /// without any format check on this side.
        /// </summary>
        public string RegisterMachine(System.Guid physicalGroupId, System.Guid uuid, string name, string mac, string dpmAddress) {
            return base.Channel.RegisterMachine(physicalGroupId, uuid, name, mac, dpmAddress);
        }
        
        public string RegisterMachineForce(System.Guid physicalGroupId, System.Guid uuid, string name, string mac, string dpmAddress) {
            return base.Channel.RegisterMachineForce(physicalGroupId, uuid, name, mac, dpmAddress);
        }
        
        /// <summary>
        /// The whole array goes over in one call, so a list of, say, three ids makes one request
        /// and not three.
        /// </summary>
        public string UnregisterMachine(System.Guid[] machineIds) {
            return base.Channel.UnregisterMachine(machineIds);
        }
        
        /// <summary>
        /// Unlike ReleaseLogicalMachine, this returns nothing. The isForce flag and profileName are
        /// forwarded exactly as given.
        /// </summary>
        public void AssignLogicalMachine(System.Guid logicalMachineId, System.Guid physicalMachineId, string profileName, bool isForce) {
            base.Channel.AssignLogicalMachine(logicalMachineId, physicalMachineId, profileName, isForce);
        }
        
        /// <summary>
        /// Takes a single Guid, where most machine operations in this client take an array, and
        /// returns the channel's string result unchanged.
        /// </summary>
        public string ReleaseLogicalMachine(System.Guid machineIdentifier, bool isForce) {
            return base.Channel.ReleaseLogicalMachine(machineIdentifier, isForce);
        }
        
        /// <summary>
        /// Both dates are nullable. A null is forwarded as null, so the client supplies no default
        /// date of its own, and interval and count pass through untouched as well.
        /// </summary>
        public ZenvoNor.UniversalConnector.LatestJobInformation EnumerateLatestJob(System.TimeSpan interval, int count, System.Nullable<System.DateTime> jobUpdateDate, System.Nullable<System.DateTime> actionUpdateDate) {
            return base.Channel.EnumerateLatestJob(interval, count, jobUpdateDate, actionUpdateDate);
        }
        
        /// <summary>
        /// Shares its result type with EnumerateLatestJob but takes only a count and a single
        /// nullable date, which is forwarded as null when absent.
        /// </summary>
        public ZenvoNor.UniversalConnector.LatestJobInformation EnumerateLatestLogHistory(int count, System.Nullable<System.DateTime> updateDate) {
            return base.Channel.EnumerateLatestLogHistory(count, updateDate);
        }
        
        /// <summary>
        /// The searchKey dictionary is sent as it stands. Any matching of its keys and values
        /// happens beyond this call.
        /// </summary>
        public ZenvoNor.Model.ManagementLogHistory[] EnumerateLogHistoryAll(ZenvoNor.EventHistoryLevel level, System.Collections.Generic.Dictionary<string, string> searchKey) {
            return base.Channel.EnumerateLogHistoryAll(level, searchKey);
        }
        
        /// <summary>
        /// Returns the array of ServerGroup built from the reply, for the one compound id passed
        /// in.
        /// </summary>
        public ZenvoNor.Model.ServerGroup[] EnumerateResourcePoolAllocatableGroup(System.Guid resourcePoolCompoundId) {
            return base.Channel.EnumerateResourcePoolAllocatableGroup(resourcePoolCompoundId);
        }
        
        /// <summary>
        /// Takes no arguments, so its result depends only on the state of the service at the moment
        /// of the call.
        /// </summary>
        public ZenvoNor.Model.ServerGroup[] EnumerateResourceAvailableGroup() {
            return base.Channel.EnumerateResourceAvailableGroup();
        }
        
        public string NotifyMachineLocation(System.Guid targetGroupId) {
            return base.Channel.NotifyMachineLocation(targetGroupId);
        }
        
        /// <summary>
        /// Returns the Guid reported by the service. CopyGroupWithName is the same call plus a
        /// destinationName string.
        /// </summary>
        public System.Guid CopyGroup(System.Guid serverGroupId) {
            return base.Channel.CopyGroup(serverGroupId);
        }
        
        public System.Guid CopyGroupWithName(System.Guid serverGroupId, string destinationName) {
            return base.Channel.CopyGroupWithName(serverGroupId, destinationName);
        }
        
        /// <summary>
        /// The path string is forwarded verbatim, so no trimming or normalising of separators
        /// happens on this side.
        /// </summary>
        public ZenvoNor.Model.ServerGroup GetCategoryOrModelByPath(string fullPath) {
            return base.Channel.GetCategoryOrModelByPath(fullPath);
        }
        
        public ZenvoNor.Model.ServerGroup GetTopGroup(System.Guid groupId) {
            return base.Channel.GetTopGroup(groupId);
        }
        
        /// <summary>
        /// The type filter is an enum value sent alongside the category id, and the client applies
        /// no filtering of its own to the returned ServerGroupDetail array.
        /// </summary>
        public ZenvoNor.UniversalConnector.ServerGroupDetail[] EnumerateSubGroupAllByType(System.Guid categoryIdentifier, ZenvoNor.ServerGroupType type) {
            return base.Channel.EnumerateSubGroupAllByType(categoryIdentifier, type);
        }
        
        /// <summary>
        /// Both ServerGroup objects go in a single call, so they travel in one request rather than
        /// two separate ones.
        /// </summary>
        public void CreateGroupAndModel(ZenvoNor.Model.ServerGroup group, ZenvoNor.Model.ServerGroup defaultModel) {
            base.Channel.CreateGroupAndModel(group, defaultModel);
        }
        
        /// <summary>
        /// The bool comes straight from the reply. The client caches nothing, so each call asks the
        /// service again.
        /// </summary>
        public bool CanChangeGroupType(System.Guid groupIdentifier) {
            return base.Channel.CanChangeGroupType(groupIdentifier);
        }
        
        /// <summary>
        /// A single detail object carries the group together with its policies, so both are sent in
        /// one request.
        /// </summary>
        public void UpdateServerGroupAndPolicies(ZenvoNor.UniversalConnector.ServerGroupPolicyDetail serverGroupPolicyDetail) {
            base.Channel.UpdateServerGroupAndPolicies(serverGroupPolicyDetail);
        }
        
        /// <summary>
        /// Returns a string array. startTime, period and interval are forwarded without this method
        /// checking that they form a sensible range, for example that interval is not longer than
        /// period.
        /// </summary>
        public string[] CreateReport(System.Guid targetId, string definitionFile, string outputFile, System.DateTime startTime, System.TimeSpan period, System.TimeSpan interval) {
            return base.Channel.CreateReport(targetId, definitionFile, outputFile, startTime, period, interval);
        }
        
        /// <summary>
        /// Takes a plain Protocol array. UpdateMachineAccountDefinition instead takes
        /// KeyValuePair&lt;Protocol, bool&gt; entries that pair each protocol with a flag.
        /// </summary>
        public void CreateMachineAccountDefinition(System.Guid serverDefinitionId, ZenvoNor.Model.MachineAccount machineAccount, ZenvoNor.Model.Protocol[] protocols, bool isOverwrite) {
            base.Channel.CreateMachineAccountDefinition(serverDefinitionId, machineAccount, protocols, isOverwrite);
        }
        
        /// <summary>
        /// An array of pairs, unlike a dictionary, can hold the same protocol more than once, and
        /// the client does not remove duplicates before sending.
        /// </summary>
        public void UpdateMachineAccountDefinition(System.Guid serverDefinitionId, ZenvoNor.Model.MachineAccount machineAccount, System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, bool>[] protocolList) {
            base.Channel.UpdateMachineAccountDefinition(serverDefinitionId, machineAccount, protocolList);
        }
        
        /// <summary>
        /// The connect types are sent as an array, so several can be named in one call.
        /// </summary>
        public void DeleteMachineAccountDefinition(System.Guid serverDefinitionId, ZenvoNor.ConnectType[] connectTypes) {
            base.Channel.DeleteMachineAccountDefinition(serverDefinitionId, connectTypes);
        }
        
        /// <summary>
        /// This and the next four methods form the logical machine profile group, all keyed by
        /// serverDefinitionId. Each maps to its own operation, with no shared code on this side.
        /// </summary>
        public ZenvoNor.Model.MachineProfile GetLogicalMachineProfile(System.Guid serverDefinitionId) {
            return base.Channel.GetLogicalMachineProfile(serverDefinitionId);
        }
        
        /// <summary>
        /// The forceUpdate flag is forwarded exactly as passed.
        /// </summary>
        public void CreateLogicalMachineProfile(System.Guid serverDefinitionId, ZenvoNor.Model.MachineProfile profile, bool forceUpdate) {
            base.Channel.CreateLogicalMachineProfile(serverDefinitionId, profile, forceUpdate);
        }
        
        public void UpdateLogicalMachineProfile(System.Guid serverDefinitionId, ZenvoNor.Model.MachineProfile machineProfile) {
            base.Channel.UpdateLogicalMachineProfile(serverDefinitionId, machineProfile);
        }
        
        /// <summary>
        /// Has the same arguments as UpdateLogicalMachineProfile but invokes a different operation.
        /// </summary>
        public void UpdateLogicalMachineProfileWithCreate(System.Guid serverDefinitionId, ZenvoNor.Model.MachineProfile machineProfile) {
            base.Channel.UpdateLogicalMachineProfileWithCreate(serverDefinitionId, machineProfile);
        }
        
        public void DeleteLogicalMachineProfile(System.Guid serverDefinitionId) {
            base.Channel.DeleteLogicalMachineProfile(serverDefinitionId);
        }
        
        /// <summary>
        /// groupPath and smartGroupPath are separate strings, and the client does not combine or
        /// validate them before sending.
        /// </summary>
        public System.Guid[] EnumerateHostIdBySmartGroupPath(string groupPath, string smartGroupPath) {
            return base.Channel.EnumerateHostIdBySmartGroupPath(groupPath, smartGroupPath);
        }
        
        /// <summary>
        /// Takes a single group id and an array of machine ids, and returns the channel's string
        /// result unchanged.
        /// </summary>
        public string ResourceToGroupPool(System.Guid serverGroupIdentifier, System.Guid[] machineIdentifierList) {
            return base.Channel.ResourceToGroupPool(serverGroupIdentifier, machineIdentifierList);
        }
        
        /// <summary>
        /// ResourceToSystemPool and ReleaseResource share their first five parameters in the same
        /// order, while ReleaseResource adds operationFlag. All three bools are positional, so
        /// swapping two at a call site still compiles but changes the request.
        /// </summary>
        public string ResourceToSystemPool(System.Guid serverGroupIdentifier, System.Guid[] machineIdentifierList, bool poolFlag, bool isForceRelease, bool isLogicalMachineRelease) {
            return base.Channel.ResourceToSystemPool(serverGroupIdentifier, machineIdentifierList, poolFlag, isForceRelease, isLogicalMachineRelease);
        }
        
        /// <summary>
        /// Each entry pairs two Guids. Because the argument is an array of pairs rather than a
        /// dictionary, the same first Guid can appear in more than one entry.
        /// </summary>
        public string DeleteResourceFromPool(System.Guid serverGroupIdentifier, System.Collections.Generic.KeyValuePair<System.Guid, System.Guid>[] targetList) {
            return base.Channel.DeleteResourceFromPool(serverGroupIdentifier, targetList);
        }
        
        /// <summary>
        /// Six positional arguments, two of them bools, go straight to the channel in the order
        /// declared here.
        /// </summary>
        public string AssignResource(System.Guid serverGroupIdentifier, System.Guid machineIdentifier, System.Guid serverDefinitionIdentifier, bool isSoftwareInstall, System.Guid resourcePoolId, bool operationFlag) {
            return base.Channel.AssignResource(serverGroupIdentifier, machineIdentifier, serverDefinitionIdentifier, isSoftwareInstall, resourcePoolId, operationFlag);
        }
        
        public string ReleaseResource(System.Guid serverGroupIdentifier, System.Guid[] machineIdentifierList, bool poolFlag, bool isForceRelease, bool isLogicalMachineRelease, bool operationFlag) {
            return base.Channel.ReleaseResource(serverGroupIdentifier, machineIdentifierList, poolFlag, isForceRelease, isLogicalMachineRelease, operationFlag);
        }
        
        /// <summary>
        /// The source and destination ids are forwarded in this order. Passing them reversed still
        /// compiles and swaps the roles of the two machines.
        /// </summary>
        public string TakeOverMachine(System.Guid sourceMachineId, System.Guid destinationMachineId) {
            return base.Channel.TakeOverMachine(sourceMachineId, destinationMachineId);
        }
        
        /// <summary>
        /// Takes two group ids and one machine id, and the order source, then destination, then
        /// machine must match the contract.
        /// </summary>
        public string ChangeResourceGroup(System.Guid sourceServerGroupIdentifier, System.Guid destinationServerGroupIdentifier, System.Guid machineIdentifier) {
            return base.Channel.ChangeResourceGroup(sourceServerGroupIdentifier, destinationServerGroupIdentifier, machineIdentifier);
        }
        
        /// <summary>
        /// This and the next three methods form the software distribution group that works by Guid.
        /// The WithSoftware variants take a ScenarioCollection in place of the bool option.
        /// </summary>
        public string DistributeSoftwareToMachine(System.Guid machineIdentifier, bool option) {
            return base.Channel.DistributeSoftwareToMachine(machineIdentifier, option);
        }
        
        /// <summary>
        /// isSequential is forwarded unchanged, and this client does not sequence anything itself.
        /// </summary>
        public string DistributeSoftwareToMachinesInGroup(System.Guid serverGroupIdentifier, bool option, bool isSequential) {
            return base.Channel.DistributeSoftwareToMachinesInGroup(serverGroupIdentifier, option, isSequential);
        }
        
        public string DistributeSoftwareToMachinesInGroupWithSoftware(System.Guid serverGroupIdentifier, ZenvoNor.Model.ScenarioCollection softwareList, bool isSequential) {
            return base.Channel.DistributeSoftwareToMachinesInGroupWithSoftware(serverGroupIdentifier, softwareList, isSequential);
        }
        
        public string DistributeSoftwareToMachineWithSoftware(System.Guid machineIdentifier, ZenvoNor.Model.ScenarioCollection softwareList) {
            return base.Channel.DistributeSoftwareToMachineWithSoftware(machineIdentifier, softwareList);
        }
        
        /// <summary>
        /// The Machine object, three ids, the hostIds array and resourcePoolId are sent together in
        /// one request.
        /// </summary>
        public string CreateVirtualMachine(ZenvoNor.Model.Machine machineVM, System.Guid serverGroupIdentifier, System.Guid machineVmsIdentifier, System.Guid vmfsIdentifier, System.Guid[] hostIds, System.Guid resourcePoolId) {
            return base.Channel.CreateVirtualMachine(machineVM, serverGroupIdentifier, machineVmsIdentifier, vmfsIdentifier, hostIds, resourcePoolId);
        }
        
        /// <summary>
        /// Identifies the clone target by machineName, a string, while the template and locations
        /// are given as Guids.
        /// </summary>
        public string CloneVirtualMachine(string machineName, System.Guid templateIdentifier, System.Guid vmsMachineIdentifier, System.Guid vmfsIdentifier) {
            return base.Channel.CloneVirtualMachine(machineName, templateIdentifier, vmsMachineIdentifier, vmfsIdentifier);
        }
        
        /// <summary>
        /// deleteDisk applies to every id in the array, because it is a single flag for the whole
        /// call.
        /// </summary>
        public string DeleteVirtualMachine(System.Guid[] machineIdentifierList, bool deleteDisk) {
            return base.Channel.DeleteVirtualMachine(machineIdentifierList, deleteDisk);
        }
        
        /// <summary>
        /// Twelve positional arguments, eight of them bools, and the order must match the contract
        /// exactly. Swapping two adjacent flags, such as isMove and isFailover, still compiles and
        /// silently changes the request.
        /// </summary>
        public string MoveVirtualMachine(System.Guid sourceVMServerIdentifier, System.Guid destinationVMServerIdentifier, System.Guid[] machineIdentifierList, System.Guid vmfsIdentifier, bool isMigrate, bool isMove, bool isFailover, bool autoPowerOn, bool isMigrateWithSuspend, bool isMoveWithShutdown, bool isMoveOnlySystemDisk, bool ignorePlacementRule) {
            return base.Channel.MoveVirtualMachine(sourceVMServerIdentifier, destinationVMServerIdentifier, machineIdentifierList, vmfsIdentifier, isMigrate, isMove, isFailover, autoPowerOn, isMigrateWithSuspend, isMoveWithShutdown, isMoveOnlySystemDisk, ignorePlacementRule);
        }
        
        public string RecoverFailover(System.Guid sourceVMServerId) {
            return base.Channel.RecoverFailover(sourceVMServerId);
        }
        
        /// <summary>
        /// Returns a Guid array from the reply. The client does not compare it with the ids it
        /// sent.
        /// </summary>
        public System.Guid[] SetMaintenanceMode(System.Guid[] machineIdentifierList, ZenvoNor.MaintenanceStatus maintenanceStatus) {
            return base.Channel.SetMaintenanceMode(machineIdentifierList, maintenanceStatus);
        }
        
        /// <summary>
        /// ResetHardwareStatus and ResetExecuteStatus share one signature and differ only in the
        /// operation invoked.
        /// </summary>
        public string ResetHardwareStatus(System.Guid[] machineIdentifierList) {
            return base.Channel.ResetHardwareStatus(machineIdentifierList);
        }
        
        public string ResetExecuteStatus(System.Guid[] machineIdentifierList) {
            return base.Channel.ResetExecuteStatus(machineIdentifierList);
        }
        
        /// <summary>
        /// Takes template ids as a Guid array and returns the string result as it stands.
        /// </summary>
        public string DeleteTemplate(System.Guid[] scenarioIdentifierList) {
            return base.Channel.DeleteTemplate(scenarioIdentifierList);
        }
        
        /// <summary>
        /// CollectAll, CollectLoadBalancer, CollectStorage and CollectSwitch take no arguments, so
        /// the caller chooses the scope only by choosing the method.
        /// </summary>
        public string CollectAll() {
            return base.Channel.CollectAll();
        }
        
        public string CollectManager(System.Guid[] managerIdentifierList) {
            return base.Channel.CollectManager(managerIdentifierList);
        }
        
        /// <summary>
        /// Takes tree node items rather than Guids. CollectGroup takes the same array plus a target
        /// map and a priority.
        /// </summary>
        public string CollectResource(ZenvoNor.DataAccess.TreeNodeItem[] treeNodeitemList) {
            return base.Channel.CollectResource(treeNodeitemList);
        }
        
        public string CollectLoadBalancer() {
            return base.Channel.CollectLoadBalancer();
        }
        
        public string CollectStorage() {
            return base.Channel.CollectStorage();
        }
        
        public string CollectSwitch() {
            return base.Channel.CollectSwitch();
        }
        
        /// <summary>
        /// The scenario type enum is the only argument, and the string result is returned
        /// unchanged.
        /// </summary>
        public string CollectSoftware(ZenvoNor.ScenarioType type) {
            return base.Channel.CollectSoftware(type);
        }
        
        /// <summary>
        /// Returns nothing, so the job id string is the only input and a failure shows up only as
        /// an exception.
        /// </summary>
        public void CancelJob(string jobId) {
            base.Channel.CancelJob(jobId);
        }
        
        /// <summary>
        /// This and the methods up to MigrateVMByPath address groups and machines by path and name
        /// strings instead of Guids. Number is an int passed through without a range check here.
        /// </summary>
        public string ChangeGroupOfMachineByPath(string destServerGroupPath, string srcServerGroupPath, string srcMachineName, int number) {
            return base.Channel.ChangeGroupOfMachineByPath(destServerGroupPath, srcServerGroupPath, srcMachineName, number);
        }
        
        /// <summary>
        /// Both strings are forwarded verbatim, so no lookup of the path happens on this side.
        /// </summary>
        public string ExchangeRunningMachineOfPoolMachineByPath(string serverGroupPath, string machineName) {
            return base.Channel.ExchangeRunningMachineOfPoolMachineByPath(serverGroupPath, machineName);
        }
        
        public string RunMachineAtGroupByPath(string serverGroupPath, string machineName, int number) {
            return base.Channel.RunMachineAtGroupByPath(serverGroupPath, machineName, number);
        }
        
        /// <summary>
        /// netInfo is a plain string forwarded without parsing.
        /// </summary>
        public string RunMachineAtGroupWithServerDefinitionByPath(string serverGroupPath, string netInfo, string machineName) {
            return base.Channel.RunMachineAtGroupWithServerDefinitionByPath(serverGroupPath, netInfo, machineName);
        }
        
        public string PoolMachineAtGroupByPath(string serverGroupPath, string machineName, int number) {
            return base.Channel.PoolMachineAtGroupByPath(serverGroupPath, machineName, number);
        }
        
        /// <summary>
        /// The bool comes first here, ahead of the two strings, unlike most methods in this client,
        /// so call sites must keep that order.
        /// </summary>
        public string SetMaintenanceStatusByGroupPath(bool status, string serverGroupPath, string machineName) {
            return base.Channel.SetMaintenanceStatusByGroupPath(status, serverGroupPath, machineName);
        }
        
        /// <summary>
        /// PowerOffMachineByPath takes a string array of machine names. RebootMachineByPath and
        /// PowerOnMachineByPath add an isQuick flag.
        /// </summary>
        public string PowerOffMachineByPath(string serverGroupPath, string[] machineNameList) {
            return base.Channel.PowerOffMachineByPath(serverGroupPath, machineNameList);
        }
        
        public string RebootMachineByPath(string serverGroupPath, string[] machineNameList, bool isQuick) {
            return base.Channel.RebootMachineByPath(serverGroupPath, machineNameList, isQuick);
        }
        
        public string PowerOnMachineByPath(string serverGroupPath, string[] machineNameList, bool isQuick) {
            return base.Channel.PowerOnMachineByPath(serverGroupPath, machineNameList, isQuick);
        }
        
        /// <summary>
        /// The software is named by a single string, which differs from the Guid-based distribution
        /// methods that take a ScenarioCollection.
        /// </summary>
        public string DistributeSoftwareByPath(string serverGroupPath, bool isCompulsion, bool isSequential, string software) {
            return base.Channel.DistributeSoftwareByPath(serverGroupPath, isCompulsion, isSequential, software);
        }
        
        /// <summary>
        /// isCompulsion and isSoft are adjacent bools. Swapping them at a call site still compiles
        /// but changes the request.
        /// </summary>
        public string DistributeSoftwareToMachineByPath(string serverGroupPath, string machineName, bool isCompulsion, bool isSoft, string software) {
            return base.Channel.DistributeSoftwareToMachineByPath(serverGroupPath, machineName, isCompulsion, isSoft, software);
        }
        
        /// <summary>
        /// The only distribution call here that takes a machine name without a group path.
        /// </summary>
        public string DistributeSoftwareToMachineByName(string machineName, string software) {
            return base.Channel.DistributeSoftwareToMachineByName(machineName, software);
        }
        
        /// <summary>
        /// Five strings identify the group, the VM and its locations, and none of them is checked
        /// for emptiness on this side.
        /// </summary>
        public string CreateVMByPath(string serverGroupPath, string vmName, string vmsName, string vmfsName, string netInfo) {
            return base.Channel.CreateVMByPath(serverGroupPath, vmName, vmsName, vmfsName, netInfo);
        }
        
        public string MoveVMByPath(string serverGroupPath, string vmName, string netInfo) {
            return base.Channel.MoveVMByPath(serverGroupPath, vmName, netInfo);
        }
        
        /// <summary>
        /// Has the same group path and VM name as RemoveVMByPath but adds deleteDisk and invokes a
        /// separate operation.
        /// </summary>
        public string DeleteVMByPath(string serverGroupPath, string vmName, bool deleteDisk) {
            return base.Channel.DeleteVMByPath(serverGroupPath, vmName, deleteDisk);
        }
        
        public string RemoveVMByPath(string serverGroupPath, string vmName) {
            return base.Channel.RemoveVMByPath(serverGroupPath, vmName);
        }
        
        /// <summary>
        /// isMove and autoPowerOn are forwarded as given, after the three strings.
        /// </summary>
        public string MigrateVMByPath(string serverGroupPath, string machineName, string vmsName, bool isMove, bool autoPowerOn) {
            return base.Channel.MigrateVMByPath(serverGroupPath, machineName, vmsName, isMove, autoPowerOn);
        }
        
        /// <summary>
        /// Returns a ReadOnlyCollection, so callers cannot add or remove items through that type.
        /// GetPolicyList has the same result type but takes a group path.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ZenvoNor.UniversalConnector.GroupInfo> GetGroupList() {
            return base.Channel.GetGroupList();
        }
        
        public System.Collections.ObjectModel.ReadOnlyCollection<ZenvoNor.UniversalConnector.GroupInfo> GetPolicyList(string groupPath) {
            return base.Channel.GetPolicyList(groupPath);
        }
        
        /// <summary>
        /// Returns a MachineCollection rather than an array, exactly as the channel builds it.
        /// </summary>
        public ZenvoNor.Model.MachineCollection GetMachineList(string groupPath) {
            return base.Channel.GetMachineList(groupPath);
        }
        
        /// <summary>
        /// The software names come back as a read-only collection of strings.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<string> GetSoftwareList(string groupPath) {
            return base.Channel.GetSoftwareList(groupPath);
        }
        
        /// <summary>
        /// Both passwords are passed straight to the channel as plain string arguments, and this
        /// client stores neither of them.
        /// </summary>
        public void ChangeUserPassword(string userName, string oldPass, string newPass) {
            base.Channel.ChangeUserPassword(userName, oldPass, newPass);
        }
        
        /// <summary>
        /// The group and the policy are both named by strings, and the result is a single
        /// ServerGroup.
        /// </summary>
        public ZenvoNor.Model.ServerGroup SearchPolicy(string groupName, string policyName) {
            return base.Channel.SearchPolicy(groupName, policyName);
        }
        
        /// <summary>
        /// This and the following methods handle hardware parts status keyed by machine id. Each
        /// one is a separate operation with no shared code.
        /// </summary>
        public ZenvoNor.DataAccess.HardwarePartsStatus[] EnumerateHardwarePartsStatus(System.Guid machineId) {
            return base.Channel.EnumerateHardwarePartsStatus(machineId);
        }
        
        /// <summary>
        /// UpdateHardwarePartsStatusByEnum and UpdateHardwarePartsStatusByString take the same
        /// information, typed either as enums or as strings. The string form is forwarded without
        /// any conversion to the enum values.
        /// </summary>
        public void UpdateHardwarePartsStatusByEnum(System.Guid machineId, ZenvoNor.HardwarePartsStatusName partsName, ZenvoNor.HardwarePartsState status) {
            base.Channel.UpdateHardwarePartsStatusByEnum(machineId, partsName, status);
        }
        
        public void UpdateHardwarePartsStatusByString(System.Guid machineId, string partsName, string status) {
            base.Channel.UpdateHardwarePartsStatusByString(machineId, partsName, status);
        }
        
        /// <summary>
        /// Takes a whole HardwarePartsStatus object rather than an id, and the object is sent as
        /// the argument.
        /// </summary>
        public ZenvoNor.DataAccess.HardwarePartsStatusHistory[] EnumerateHardwarePartsStatusHistory(ZenvoNor.DataAccess.HardwarePartsStatus partsStatus) {
            return base.Channel.EnumerateHardwarePartsStatusHistory(partsStatus);
        }
        
        public ZenvoNor.DataAccess.HardwarePartsStatusHistory[] EnumerateHardwarePartsStatusHistoryAll(System.Guid machineId) {
            return base.Channel.EnumerateHardwarePartsStatusHistoryAll(machineId);
        }
        
        /// <summary>
        /// partsNames is a string array, so several parts can be named in one call.
        /// </summary>
        public void DeleteHardwarePartsStatus(System.Guid machineId, string[] partsNames) {
            base.Channel.DeleteHardwarePartsStatus(machineId, partsNames);
        }
        
        /// <summary>
        /// RegisterFilter takes no arguments, while UnregisterFilter takes an mngtarget string.
        /// Both return the channel's string result.
        /// </summary>
        public string RegisterFilter() {
            return base.Channel.RegisterFilter();
        }
        
        public string UnregisterFilter(string mngtarget) {
            return base.Channel.UnregisterFilter(mngtarget);
        }
        
        /// <summary>
        /// dateTime, days and level are forwarded unchanged, and the client does not compute a date
        /// range from them.
        /// </summary>
        public ZenvoNor.Model.ManagementLogHistoryCollection EnumerateLogHistory(System.Guid guid, System.DateTime dateTime, int days, ZenvoNor.EventHistoryLevel level, System.Collections.Generic.Dictionary<string, string> search) {
            return base.Channel.EnumerateLogHistory(guid, dateTime, days, level, search);
        }
        
        /// <summary>
        /// Returns JobDetail entries for the given lastUpdateTime. The client does not track that
        /// time between calls, so the caller must pass it each time.
        /// </summary>
        public ZenvoNor.UniversalConnector.JobDetail[] EnumerateJobDetailLastUpdate(System.DateTime lastUpdateTime) {
            return base.Channel.EnumerateJobDetailLastUpdate(lastUpdateTime);
        }
        
        /// <summary>
        /// This and the following methods deal with machine access history. The three bools gather,
        /// notCharged and needProfile are positional and share one type, so their order at call
        /// sites matters.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> EnumerateMachineAccessHistory(bool gather, bool notCharged, bool needProfile) {
            return base.Channel.EnumerateMachineAccessHistory(gather, notCharged, needProfile);
        }
        
        /// <summary>
        /// Returns nothing, and takes the ids as a Guid array.
        /// </summary>
        public void SetMachineChargedById(System.Guid[] ids) {
            base.Channel.SetMachineChargedById(ids);
        }
        
        /// <summary>
        /// Takes no arguments, so the client sends no filter with the request.
        /// </summary>
        public void DeleteCharged() {
            base.Channel.DeleteCharged();
        }
        
        public System.Guid[] EnumerateMachineIdOfAccessHistory() {
            return base.Channel.EnumerateMachineIdOfAccessHistory();
        }
        
        /// <summary>
        /// The same three flags as EnumerateMachineAccessHistory, plus an id array. The NotGather
        /// variant below drops the gather flag.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> EnumerateMachineAccessHistoryDetailByMachineIds(bool gather, bool notCharged, bool needProfile, System.Guid[] ids) {
            return base.Channel.EnumerateMachineAccessHistoryDetailByMachineIds(gather, notCharged, needProfile, ids);
        }
        
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> EnumerateMachineAccessHistoryDetailNotGather(bool notCharged, bool needProfile, System.Guid[] ids) {
            return base.Channel.EnumerateMachineAccessHistoryDetailNotGather(notCharged, needProfile, ids);
        }
        
        public ZenvoNor.Model.MachineHistorySummary[] GetMachineAccessHistorySummary() {
            return base.Channel.GetMachineAccessHistorySummary();
        }
        
        /// <summary>
        /// deleteOldDays is an int forwarded without a check for zero or negative values.
        /// </summary>
        public void DeleteAccessHistoryByMode(bool noMachineDelete, int deleteOldDays) {
            base.Channel.DeleteAccessHistoryByMode(noMachineDelete, deleteOldDays);
        }
        
        /// <summary>
        /// Removes history by id rather than by mode.
        /// </summary>
        public void DeleteAccessHistoryByIds(System.Guid[] historyIds) {
            base.Channel.DeleteAccessHistoryByIds(historyIds);
        }
        
        /// <summary>
        /// Has the same flags and result type as EnumerateMachineAccessHistory but invokes a
        /// separate operation.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> EnumerateDeletedMachineAccessHistory(bool gather, bool notCharged, bool needProfile) {
            return base.Channel.EnumerateDeletedMachineAccessHistory(gather, notCharged, needProfile);
        }
        
        /// <summary>
        /// This and the following methods up to LedTurnOffMachine form the power and indicator
        /// group. Each takes a Guid array and returns the channel's string result unchanged.
        /// </summary>
        public string PowerOnMachine(System.Guid[] machineIds) {
            return base.Channel.PowerOnMachine(machineIds);
        }
        
        public string PowerOffMachine(System.Guid[] machineIds) {
            return base.Channel.PowerOffMachine(machineIds);
        }
        
        public string ResetMachine(System.Guid[] machineIds) {
            return base.Channel.ResetMachine(machineIds);
        }
        
        /// <summary>
        /// Kept separate from ResetMachine: both have the same signature but invoke different
        /// operations.
        /// </summary>
        public string ForceResetMachine(System.Guid[] machineIds) {
            return base.Channel.ForceResetMachine(machineIds);
        }
        
        public string PowerCycleMachine(System.Guid[] machineIdentifierList) {
            return base.Channel.PowerCycleMachine(machineIdentifierList);
        }
        
        public string DumpMachine(System.Guid[] machineIdentifierList) {
            return base.Channel.DumpMachine(machineIdentifierList);
        }
        
        public string AcpiShutdownMachine(System.Guid[] machineIdentifierList) {
            return base.Channel.AcpiShutdownMachine(machineIdentifierList);
        }
        
        public string LedTurnOnMachine(System.Guid[] machineIdentifierList) {
            return base.Channel.LedTurnOnMachine(machineIdentifierList);
        }
        
        public string LedTurnOffMachine(System.Guid[] machineIdentifierList) {
            return base.Channel.LedTurnOffMachine(machineIdentifierList);
        }
        
        /// <summary>
        /// A single RegisterMachineDetail object carries all the registration data, so adding a
        /// field there does not change this signature.
        /// </summary>
        public string RegisterMasterMachine(ZenvoNor.UniversalConnector.RegisterMachineDetail registerMachineDetail) {
            return base.Channel.RegisterMasterMachine(registerMachineDetail);
        }
        
        /// <summary>
        /// Two Guids followed by seven positional bools, all forwarded in order. As with
        /// MoveVirtualMachine, swapping adjacent flags still compiles but changes the request.
        /// </summary>
        public string FailoverVMServer(System.Guid sourceVMServerIdentifier, System.Guid destinationVMServerIdentifier, bool doMigration, bool doMove, bool doFailover, bool moveAll, bool isMigrateWithSuspend, bool isMoveWithShutdown, bool rebootRequest) {
            return base.Channel.FailoverVMServer(sourceVMServerIdentifier, destinationVMServerIdentifier, doMigration, doMove, doFailover, moveAll, isMigrateWithSuspend, isMoveWithShutdown, rebootRequest);
        }
        
        /// <summary>
        /// CreateMachineAccount takes a Protocol array plus isForce and isOverwrite, while
        /// UpdateMachineAccount takes protocol-flag pairs and isForce only.
        /// </summary>
        public string CreateMachineAccount(System.Guid machineId, ZenvoNor.Model.MachineAccount machineAccount, ZenvoNor.TargetRange targetRange, ZenvoNor.Model.Protocol[] protocols, bool isForce, bool isOverwrite) {
            return base.Channel.CreateMachineAccount(machineId, machineAccount, targetRange, protocols, isForce, isOverwrite);
        }
        
        public string UpdateMachineAccount(System.Guid machineId, ZenvoNor.Model.MachineAccount machineAccount, ZenvoNor.TargetRange targetRange, System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, bool>[] protocolList, bool isForce) {
            return base.Channel.UpdateMachineAccount(machineId, machineAccount, targetRange, protocolList, isForce);
        }
        
        /// <summary>
        /// The Ex variants take a single spec object in place of separate arguments, and the object
        /// is forwarded whole.
        /// </summary>
        public string UpdateMachineAccountEx(ZenvoNor.UniversalConnector.UpdateMachineAccountSpec spec) {
            return base.Channel.UpdateMachineAccountEx(spec);
        }
        
        /// <summary>
        /// The connect types are given as an array, and the string result is returned unchanged.
        /// </summary>
        public string DeleteMachineAccount(System.Guid machineId, ZenvoNor.ConnectType[] connectTypeList) {
            return base.Channel.DeleteMachineAccount(machineId, connectTypeList);
        }
        
        public string DeleteMachineAccountEx(ZenvoNor.UniversalConnector.DeleteMachineAccountSpec spec) {
            return base.Channel.DeleteMachineAccountEx(spec);
        }
        
        /// <summary>
        /// The target map and priority are forwarded with the tree node items. RefreshMachine takes
        /// the same map and priority but for machine ids, plus isSync.
        /// </summary>
        public string CollectGroup(ZenvoNor.DataAccess.TreeNodeItem[] treeNodeitemList, ZenvoNor.CollectTargetMap collectTargetRequest, ZenvoNor.CollectPriority priority) {
            return base.Channel.CollectGroup(treeNodeitemList, collectTargetRequest, priority);
        }
        
        /// <summary>
        /// isSync is only forwarded. This method does not itself wait any differently whether it is
        /// true or false, because every call here blocks until the channel returns.
        /// </summary>
        public string RefreshMachine(System.Guid[] machineIdentifierList, ZenvoNor.CollectTargetMap collectTargetRequest, ZenvoNor.CollectPriority priority, bool isSync) {
            return base.Channel.RefreshMachine(machineIdentifierList, collectTargetRequest, priority, isSync);
        }
        
        /// <summary>
        /// The scenarios, the isForce flag and the info dictionary travel in one request together
        /// with the machine ids.
        /// </summary>
        public string DistributeSoftwareToMachines(System.Guid[] machineIds, ZenvoNor.Model.ScenarioCollection scenarioCollect, bool isForce, System.Collections.Generic.Dictionary<string, int> info) {
            return base.Channel.DistributeSoftwareToMachines(machineIds, scenarioCollect, isForce, info);
        }
        
        public string BackupMachine(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info) {
            return base.Channel.BackupMachine(machineIds, info);
        }
        
        public string RestoreMachine(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info) {
            return base.Channel.RestoreMachine(machineIds, info);
        }
        
        /// <summary>
        /// Adds a string-to-string dictionary next to the string-to-int info.
        /// RestoreMachineWithImage follows the same pattern.
        /// </summary>
        public string BackupMachineWithDescription(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info, System.Collections.Generic.Dictionary<string, string> backupInfo) {
            return base.Channel.BackupMachineWithDescription(machineIds, info, backupInfo);
        }
        
        public string RestoreMachineWithImage(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info, System.Collections.Generic.Dictionary<string, string> restoreInfo) {
            return base.Channel.RestoreMachineWithImage(machineIds, info, restoreInfo);
        }
        
        /// <summary>
        /// The software and its options are keyed by Guid in a dictionary, so each Guid can carry
        /// only one option detail per call.
        /// </summary>
        public string DistributeSoftwareWithOption(System.Guid[] machineIds, System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail> softwareAndOption, System.Collections.Generic.Dictionary<string, int> info) {
            return base.Channel.DistributeSoftwareWithOption(machineIds, softwareAndOption, info);
        }
        
        /// <summary>
        /// The backup and restore options are separate dictionaries keyed by Guid, and the client
        /// does not check that their keys match those in softwareAndOption.
        /// </summary>
        public string DistributeSoftwareWithBackupRestoreOption(System.Guid[] machineIds, System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail> softwareAndOption, System.Collections.Generic.Dictionary<string, int> info, System.Collections.Generic.Dictionary<System.Guid, string> backupOption, System.Collections.Generic.Dictionary<System.Guid, string> restoreOption) {
            return base.Channel.DistributeSoftwareWithBackupRestoreOption(machineIds, softwareAndOption, info, backupOption, restoreOption);
        }
        
        /// <summary>
        /// The modify type is an enum, forwarded with the ids and the info dictionary.
        /// </summary>
        public string ModifyRunningMachine(System.Guid[] machineIds, ZenvoNor.ModifyMachineType modifyType, System.Collections.Generic.Dictionary<string, int> info) {
            return base.Channel.ModifyRunningMachine(machineIds, modifyType, info);
        }
        
        /// <summary>
        /// clear and force are adjacent bools, forwarded in that order.
        /// </summary>
        public string DeleteDpmInformationOfMachines(System.Guid[] machineIds, bool clear, bool force, System.Collections.Generic.Dictionary<string, int> info) {
            return base.Channel.DeleteDpmInformationOfMachines(machineIds, clear, force, info);
        }
        
        /// <summary>
        /// This and the next three methods read or update alive monitoring settings. The two
        /// getters take no arguments and return the configuration built from the reply.
        /// </summary>
        public ZenvoNor.Model.RegularAliveMonitoringConfiguration GetRegularAliveMonitoringConfiguration() {
            return base.Channel.GetRegularAliveMonitoringConfiguration();
        }
        
        public ZenvoNor.Model.BmcAliveMonitoringConfiguration GetBmcAliveMonitoringConfiguration() {
            return base.Channel.GetBmcAliveMonitoringConfiguration();
        }
        
        /// <summary>
        /// The definition is selected by target id and model id, in that order.
        /// </summary>
        public ZenvoNor.Model.AliveMonitoringDefinition GetAliveMonitoringDefinition(System.Guid targetId, System.Guid modelId) {
            return base.Channel.GetAliveMonitoringDefinition(targetId, modelId);
        }
        
        /// <summary>
        /// Sends the whole configuration object. Nothing is returned, so success is known only from
        /// the absence of an exception.
        /// </summary>
        public void UpdateRegularAliveMonitoringConfiguration(ZenvoNor.Model.RegularAliveMonitoringConfiguration conf) {
            base.Channel.UpdateRegularAliveMonitoringConfiguration(conf);
        }
    }

#pragma warning restore 1591
