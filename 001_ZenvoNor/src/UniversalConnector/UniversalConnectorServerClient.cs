/*
 * Exposes the IUniversalConnectorServer contract to client code by deriving from WCF's ClientBase,
 * so the caller holds one object that both implements the interface and owns the channel to the
 * service. Each member passes its arguments, unchanged and in the same order, to the matching
 * operation on base.Channel and hands the reply straight back, with no validation, caching, retry
 * or exception handling of its own. WCF opens the channel on the first call if Open was not called
 * first. Faults and communication errors from any call reach the caller directly, and once the
 * channel has faulted, later calls on the same instance fail until it is aborted and replaced.
 * Arguments and results cross the wire by serialization, so objects the caller passes are not
 * changed by the service, and returned objects are new instances built from the reply.
 */
using System;
using System.CodeDom.Compiler;
using System.Security.Permissions;
using System.ServiceModel;

 
    public partial class UniversalConnectorServerClient : System.ServiceModel.ClientBase<IUniversalConnectorServer>, IUniversalConnectorServer
    {

        /// <summary>
        /// Returns the RoleSetting entries the service holds for roleId; culture is sent with the
        /// request and what it affects is up to the service. A null or empty array in the reply is
        /// returned as it is, so callers that iterate the result should handle both.
        /// </summary>
        public ZenvoNor.UniversalConnector.RoleSetting[] EnumerateRoleSettingByRoleId(System.Guid roleId, string culture)
        {
            // This call on base.Channel is where an earlier failure shows up: if the channel has
            // faulted, the call throws here instead of returning a result.
            return base.Channel.EnumerateRoleSettingByRoleId(roleId, culture);
        }

        /// <summary>
        /// Same request shape as EnumerateRoleSettingByRoleId, with roleId and culture in the same
        /// order, so the two methods differ only in which service operation runs.
        /// </summary>
        public ZenvoNor.UniversalConnector.RoleSetting[] EnumerateAvailableRoleSettingByRoleId(System.Guid roleId, string culture)
        {
            return base.Channel.EnumerateAvailableRoleSettingByRoleId(roleId, culture);
        }

        /// <summary>
        /// Sends the role, its privileges and two RoleSetting arrays as one request; the proxy
        /// neither merges nor checks them, so a null array is serialized as null and what null or
        /// empty means is decided by the service.
        /// </summary>
        public void UpdateRoleSetting(ZenvoNor.Model.Role role, ZenvoNor.Model.Privilege[] privilegeList, ZenvoNor.UniversalConnector.RoleSetting[] groupRoleSettings, ZenvoNor.UniversalConnector.RoleSetting[] userRoleSettings)
        {
            base.Channel.UpdateRoleSetting(role, privilegeList, groupRoleSettings, userRoleSettings);
        }

        /// <summary>
        /// Keyed by userAccountId, not a role id, even though it returns the same RoleSetting type
        /// as the role-keyed methods above.
        /// </summary>
        public ZenvoNor.UniversalConnector.RoleSetting[] EnumerateAvailableRole(System.Guid userAccountId, string culture)
        {
            return base.Channel.EnumerateAvailableRole(userAccountId, culture);
        }

        /// <summary>
        /// Takes a roleId and returns RoleSetting values, not user account objects.
        /// </summary>
        public ZenvoNor.UniversalConnector.RoleSetting[] EnumerateAvailableUser(System.Guid roleId, string culture)
        {
            return base.Channel.EnumerateAvailableUser(roleId, culture);
        }

        /// <summary>
        /// Returns UserGroup items for roleId, with culture forwarded unchanged.
        /// </summary>
        public ZenvoNor.UniversalConnector.UserGroup[] EnumerateAvailableUserGroup(System.Guid roleId, string culture)
        {
            return base.Channel.EnumerateAvailableUserGroup(roleId, culture);
        }

        /// <summary>
        /// The boolean is the service's answer for the keyword list; the proxy supplies no default,
        /// so a failed call throws rather than returning false, and callers that want a failure
        /// treated as "not allowed" must catch the exception themselves.
        /// </summary>
        public bool CheckOperationAuthority(ZenvoNor.UniversalConnector.PrivilegeKeyword[] keywordList)
        {
            return base.Channel.CheckOperationAuthority(keywordList);
        }

        /// <summary>
        /// type and targetId travel together, and which combinations are valid is left to the
        /// service.
        /// </summary>
        public ZenvoNor.UniversalConnector.VMSummary[] EnumerateVMSummary(ZenvoNor.ElementType type, System.Guid targetId)
        {
            return base.Channel.EnumerateVMSummary(type, targetId);
        }

        /// <summary>
        /// Only an ElementType is sent; no id narrows the request.
        /// </summary>
        public ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateAvailableGroupNode(ZenvoNor.ElementType type)
        {
            return base.Channel.EnumerateAvailableGroupNode(type);
        }

        /// <summary>
        /// hostCount is an int forwarded without a range check, so zero or negative values reach
        /// the service as given.
        /// </summary>
        public string CreateVMWithProfile(System.Guid groupId, ZenvoNor.Model.ServerDefinition host, int hostCount, string tag, ZenvoNor.Model.ServiceProfile serviceProfile, System.Guid machineProfileId)
        {
            return base.Channel.CreateVMWithProfile(groupId, host, hostCount, tag, serviceProfile, machineProfileId);
        }

        /// <summary>
        /// The widest request in the contract, with sixteen arguments forwarded by position.
        /// Several parameters share a type, such as the three Guid ones and the two int ones, so
        /// swapping two of them still compiles; their order here has to be kept in step with the
        /// interface by hand.
        /// </summary>
        public string CreateEmptyVMWithProfile(System.Guid groupId, ZenvoNor.Model.ServerDefinition host, int hostCount, string tag, bool isManual, int osCodeNumber, ZenvoNor.Model.DatastoreFile[] imageFiles, ZenvoNor.Model.ServiceProfile serviceProfile, System.Guid machineProfileId, System.Guid templeteId, ZenvoNor.Model.NetworkProfile[] networkProfiles, ZenvoNor.Model.CustomProfile customProfile, ZenvoNor.Model.DirectoryContents dirContents, ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType extension, string fileUploadTicket)
        {
            // Arrays and profile objects are serialized as they stand when the call is made;
            // changes the caller makes to them after it returns are not seen by the service.
            return base.Channel.CreateEmptyVMWithProfile(groupId, host, hostCount, tag, isManual, osCodeNumber, imageFiles, serviceProfile, machineProfileId, templeteId, networkProfiles, customProfile, dirContents, fileContents, extension, fileUploadTicket);
        }

        /// <summary>
        /// The dictionary is rebuilt on the client from the reply and keyed by MachineDetail
        /// objects. A lookup with some other MachineDetail instance finds an entry only if that
        /// type overrides Equals and GetHashCode, so iterating the pairs is the dependable way to
        /// read it.
        /// </summary>
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.MachineDetail, ZenvoNor.Model.MachineProfile> EnumerateVMResourceInfo(ZenvoNor.ElementType type, System.Guid targetId)
        {
            return base.Channel.EnumerateVMResourceInfo(type, targetId);
        }

        /// <summary>
        /// Uses the same MachineDetail key as EnumerateVMResourceInfo, so the same lookup rule
        /// applies; each machine is paired with a MachineSummary instead of a MachineProfile.
        /// </summary>
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.MachineDetail, ZenvoNor.Model.MachineSummary> EnumerateVMPerformanceInfo(ZenvoNor.ElementType type, System.Guid targetId)
        {
            return base.Channel.EnumerateVMPerformanceInfo(type, targetId);
        }

        /// <summary>
        /// Returns a single VMSummary for machineId; what comes back for an id the service does not
        /// know is decided by the service.
        /// </summary>
        public ZenvoNor.UniversalConnector.VMSummary GetVMSummary(System.Guid machineId)
        {
            return base.Channel.GetVMSummary(machineId);
        }

        /// <summary>
        /// Returns the MachineProfile array the service offers for groupId.
        /// </summary>
        public ZenvoNor.Model.MachineProfile[] EnumerateAvailableMachineProfile(System.Guid groupId)
        {
            return base.Channel.EnumerateAvailableMachineProfile(groupId);
        }

        public ZenvoNor.Model.ServerGroup GetOrganizationGroup(System.Guid groupId)
        {
            return base.Channel.GetOrganizationGroup(groupId);
        }

        /// <summary>
        /// The whole ServerDefinition object is serialized as the lookup argument, not just an id.
        /// </summary>
        public ZenvoNor.Model.ServiceProfile GetServiceProfile(ZenvoNor.Model.ServerDefinition model)
        {
            return base.Channel.GetServiceProfile(model);
        }

        /// <summary>
        /// Create, Update and Delete below each send the full ServiceProfile object, so the caller
        /// must fill in whatever fields the service uses to identify the profile.
        /// </summary>
        public void CreateServiceProfile(ZenvoNor.Model.ServiceProfile model)
        {
            base.Channel.CreateServiceProfile(model);
        }

        public void UpdateServiceProfile(ZenvoNor.Model.ServiceProfile model)
        {
            base.Channel.UpdateServiceProfile(model);
        }

        public void DeleteServiceProfile(ZenvoNor.Model.ServiceProfile model)
        {
            base.Channel.DeleteServiceProfile(model);
        }

        /// <summary>
        /// The result is keyed by Guid, which compares by value, so lookups by smart-group id work
        /// directly; an id the reply leaves out makes the indexer throw KeyNotFoundException, so
        /// TryGetValue is the careful way to read it.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, int> GetSmartGroupMachineCountByManagedStatus(System.Guid[] smartGroupIds, ZenvoNor.ManagedStatus managedStatus)
        {
            return base.Channel.GetSmartGroupMachineCountByManagedStatus(smartGroupIds, managedStatus);
        }

        /// <summary>
        /// runningStatus is nullable and is sent as null when the caller has no value; how the
        /// service treats null versus a set status is its own rule.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, int> GetSmartGroupMachineCountByMachineType(System.Guid[] smartGroupIds, ZenvoNor.MachineType machineType, ZenvoNor.RunningStatus? runningStatus)
        {
            return base.Channel.GetSmartGroupMachineCountByMachineType(smartGroupIds, machineType, runningStatus);
        }

        public ZenvoNor.Model.SmartGroupCondition GetSmartGroupCondition(System.Guid smartGroupId)
        {
            return base.Channel.GetSmartGroupCondition(smartGroupId);
        }

        /// <summary>
        /// Smart groups are addressed here by a path string instead of a Guid, as in
        /// GetTargetGroup, CreateSmartGroupEx and DeleteSmartGroupEx.
        /// </summary>
        public ZenvoNor.Model.SmartGroupDetail[] EnumerateSmartGroup(string groupPath)
        {
            return base.Channel.EnumerateSmartGroup(groupPath);
        }

        public System.Guid[] GetTargetGroup(string groupPath)
        {
            return base.Channel.GetTargetGroup(groupPath);
        }

        /// <summary>
        /// parentGroupId, the group and its condition go in one request; UpdateSmartGroup below
        /// takes the same three arguments in the same order.
        /// </summary>
        public void CreateSmartGroup(System.Guid parentGroupId, ZenvoNor.Model.PhysicalGroup smartGroup, ZenvoNor.Model.SmartGroupCondition smartGroupCondition)
        {
            base.Channel.CreateSmartGroup(parentGroupId, smartGroup, smartGroupCondition);
        }

        public void UpdateSmartGroup(System.Guid parentGroupId, ZenvoNor.Model.PhysicalGroup smartGroup, ZenvoNor.Model.SmartGroupCondition smartGroupCondition)
        {
            base.Channel.UpdateSmartGroup(parentGroupId, smartGroup, smartGroupCondition);
        }

        public void DeleteSmartGroup(System.Guid smartGroupId)
        {
            base.Channel.DeleteSmartGroup(smartGroupId);
        }

        /// <summary>
        /// Takes a batch of ids; an empty or null array is forwarded without a check.
        /// </summary>
        public void CopySmartGroup(System.Guid[] smartGroupIds)
        {
            base.Channel.CopySmartGroup(smartGroupIds);
        }

        /// <summary>
        /// join, target, formula and values are plain strings passed on without being parsed, so a
        /// malformed expression is only reported when the service replies with a fault.
        /// </summary>
        public void CreateSmartGroupEx(string smartGroupPath, string join, string target, string formula, string[] values)
        {
            base.Channel.CreateSmartGroupEx(smartGroupPath, join, target, formula, values);
        }

        /// <summary>
        /// isLump is forwarded as given; the proxy does not interpret it.
        /// </summary>
        public void DeleteSmartGroupEx(string groupPath, bool isLump)
        {
            base.Channel.DeleteSmartGroupEx(groupPath, isLump);
        }

        /// <summary>
        /// Only the fileName string is sent; the proxy opens no file, so the name is meaningful
        /// only where the service resolves it. ExportSmartGroup below works the same way.
        /// </summary>
        public void ImportSmartGroup(string fileName, string groupPath)
        {
            base.Channel.ImportSmartGroup(fileName, groupPath);
        }

        public void ExportSmartGroup(string fileName, string groupPath)
        {
            base.Channel.ExportSmartGroup(fileName, groupPath);
        }

        /// <summary>
        /// The string reply is returned without being inspected, so callers that need to tell
        /// success from failure must interpret it themselves.
        /// </summary>
        public string CreateSnapshot(System.Guid[] machineIds, ZenvoNor.Model.Snapshot snapshot)
        {
            return base.Channel.CreateSnapshot(machineIds, snapshot);
        }

        /// <summary>
        /// info is a string-to-int dictionary serialized as key/value pairs;
        /// RevertToSnapshotWithInfo takes the same shape.
        /// </summary>
        public string CreateSnapshotWithInfo(System.Guid[] machineIds, ZenvoNor.Model.Snapshot snapshot, System.Collections.Generic.Dictionary<string, int> info)
        {
            return base.Channel.CreateSnapshotWithInfo(machineIds, snapshot, info);
        }

        public ZenvoNor.Model.Snapshot QuerySnapshot(System.Guid machineId, string snapshotName)
        {
            return base.Channel.QuerySnapshot(machineId, snapshotName);
        }

        public ZenvoNor.Model.Snapshot[] EnumerateSnapshotByMachineId(System.Guid machineId)
        {
            return base.Channel.EnumerateSnapshotByMachineId(machineId);
        }

        /// <summary>
        /// oldSnapshotName selects the snapshot and newSnapshot carries the replacement values,
        /// both scoped to machineId.
        /// </summary>
        public string UpdateSnapshot(System.Guid machineId, string oldSnapshotName, ZenvoNor.Model.Snapshot newSnapshot)
        {
            return base.Channel.UpdateSnapshot(machineId, oldSnapshotName, newSnapshot);
        }

        /// <summary>
        /// Deletes several snapshots of one machine in a single call, named by snapshotNameList.
        /// </summary>
        public string DeleteSnapshot(System.Guid machineId, string[] snapshotNameList)
        {
            return base.Channel.DeleteSnapshot(machineId, snapshotNameList);
        }

        public string RevertToSnapshot(System.Guid machineId, string snapshotName)
        {
            return base.Channel.RevertToSnapshot(machineId, snapshotName);
        }

        public string RevertToSnapshotWithInfo(System.Guid machineId, string snapshotName, System.Collections.Generic.Dictionary<string, int> info)
        {
            return base.Channel.RevertToSnapshotWithInfo(machineId, snapshotName, info);
        }

        /// <summary>
        /// Three Guid parameters follow scenarioImage back to back, so passing them out of order
        /// still compiles; their order must match the parameter list.
        /// </summary>
        public string AddImage(System.Guid softwareId, ZenvoNor.Model.ScenarioImage scenarioImage, System.Guid diskPartitionId, System.Guid vmsMachineId, System.Guid masterVmId, bool isDefault)
        {
            return base.Channel.AddImage(softwareId, scenarioImage, diskPartitionId, vmsMachineId, masterVmId, isDefault);
        }

        public string DeleteImage(System.Guid softwareId, System.Guid[] scenarioImageIds)
        {
            return base.Channel.DeleteImage(softwareId, scenarioImageIds);
        }

        public ZenvoNor.Model.ScenarioImage QueryScenarioImage(System.Guid scenarioImageId)
        {
            return base.Channel.QueryScenarioImage(scenarioImageId);
        }

        /// <summary>
        /// Keyed by ScenarioImage objects, so the same equality caveat as EnumerateVMResourceInfo
        /// applies to lookups.
        /// </summary>
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ScenarioImage, int> EnumerateScenarioImageOfTemplate(System.Guid softwareId)
        {
            return base.Channel.EnumerateScenarioImageOfTemplate(softwareId);
        }

        public void ChangeDefaultImage(System.Guid softwareId, System.Guid scenarioImageId)
        {
            base.Channel.ChangeDefaultImage(softwareId, scenarioImageId);
        }

        /// <summary>
        /// isUpdateRootPassword is forwarded alongside the image; the proxy does not check it
        /// against the image's contents.
        /// </summary>
        public void UpdateImage(ZenvoNor.Model.ScenarioImage scenarioImage, bool isUpdateRootPassword)
        {
            base.Channel.UpdateImage(scenarioImage, isUpdateRootPassword);
        }

        public ZenvoNor.Model.ScenarioImageCollection EnumerateBackupImage()
        {
            return base.Channel.EnumerateBackupImage();
        }

        public void UpdateBackupImage(ZenvoNor.Model.ScenarioImage scenarioImage)
        {
            base.Channel.UpdateBackupImage(scenarioImage);
        }

        /// <summary>
        /// Sends a single BackupImageType value with no target id.
        /// </summary>
        public void SetBackupImageType(ZenvoNor.BackupImageType type)
        {
            base.Channel.SetBackupImageType(type);
        }

        public ZenvoNor.Model.ScenarioImageCollection EnumerateBackupImageByMachineId(System.Guid targetId)
        {
            return base.Channel.EnumerateBackupImageByMachineId(targetId);
        }

        public ZenvoNor.Model.ScenarioImageCollection EnumerateBackupImageBySoftwareId(System.Guid targetId)
        {
            return base.Channel.EnumerateBackupImageBySoftwareId(targetId);
        }

        /// <summary>
        /// Reads a BackupRestoreOptionDetail, while UpdateBackupRestoreOption below writes the
        /// option as a string, so a value that is read cannot be sent back without converting it.
        /// </summary>
        public ZenvoNor.Model.BackupRestoreOptionDetail GetBackupRestoreOption(System.Guid targetId, System.Guid softwareId, ZenvoNor.ScenarioPoint scenarioPoint)
        {
            return base.Channel.GetBackupRestoreOption(targetId, softwareId, scenarioPoint);
        }

        public void UpdateBackupRestoreOption(System.Guid targetId, System.Guid softwareId, ZenvoNor.ScenarioPoint scenarioPoint, string backupRestoreOption)
        {
            base.Channel.UpdateBackupRestoreOption(targetId, softwareId, scenarioPoint, backupRestoreOption);
        }

        /// <summary>
        /// allFlag is forwarded unchanged and only changes what the service returns.
        /// </summary>
        public ZenvoNor.Model.DeployHistory[] EnumerateDeployHistoryByMachineId(System.Guid machineId, bool allFlag)
        {
            return base.Channel.EnumerateDeployHistoryByMachineId(machineId, allFlag);
        }

        public void DeleteDeployHistory(ZenvoNor.ElementType targetType, System.Guid[] targetIds)
        {
            base.Channel.DeleteDeployHistory(targetType, targetIds);
        }

        public ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetail()
        {
            return base.Channel.EnumerateSoftwareDetail();
        }

        /// <summary>
        /// Returns a Guid-keyed dictionary of InstalledSoftware arrays; an entry's array may be
        /// empty or null depending on the reply.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.InstalledSoftware[]> EnumerateVMMachineInstalledSoftwareByVMServerId(System.Guid vmsMachineId)
        {
            return base.Channel.EnumerateVMMachineInstalledSoftwareByVMServerId(vmsMachineId);
        }

        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.InstalledSoftware[]> EnumerateInstalledSoftwareByMachineIds(System.Guid[] machineIds)
        {
            return base.Channel.EnumerateInstalledSoftwareByMachineIds(machineIds);
        }

        public ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByDiskPartitionId(System.Guid diskPartitionId)
        {
            return base.Channel.EnumerateSoftwareDetailByDiskPartitionId(diskPartitionId);
        }

        public ZenvoNor.DataAccess.SoftwareDetail[] EnumerateAvailableTemplateByVMServerId(System.Guid vmserverId)
        {
            return base.Channel.EnumerateAvailableTemplateByVMServerId(vmserverId);
        }

        public ZenvoNor.DataAccess.SoftwareDetail[] EnumerateAvailableTemplateByGroupId(System.Guid groupId)
        {
            return base.Channel.EnumerateAvailableTemplateByGroupId(groupId);
        }

        /// <summary>
        /// Returns a single SoftwareCommandOptionDetail, which UpdateCommandOptions accepts back
        /// together with targetId.
        /// </summary>
        public ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail EnumerateCommandOptions(System.Guid targetId, System.Guid softwareId, ZenvoNor.ScenarioPoint scenarioPoint)
        {
            return base.Channel.EnumerateCommandOptions(targetId, softwareId, scenarioPoint);
        }

        public void UpdateCommandOptions(System.Guid targetId, ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail softwareCommandOptionDetail)
        {
            base.Channel.UpdateCommandOptions(targetId, softwareCommandOptionDetail);
        }

        /// <summary>
        /// Results come back keyed by software id; ids missing from the reply have no entry.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail> EnumerateOptionBySoftwareIds(System.Guid[] softwareIds)
        {
            return base.Channel.EnumerateOptionBySoftwareIds(softwareIds);
        }

        public ZenvoNor.Model.DeployFilePermission GetFilePermission(System.Guid targetId, System.Guid softwareId, ZenvoNor.ScenarioPoint scenarioPoint)
        {
            return base.Channel.GetFilePermission(targetId, softwareId, scenarioPoint);
        }

        /// <summary>
        /// Updates a whole list of DeployFilePermission items in one request.
        /// </summary>
        public void UpdateFilePermission(ZenvoNor.Model.DeployFilePermission[] deployFilePermissionList)
        {
            base.Channel.UpdateFilePermission(deployFilePermissionList);
        }

        public void SetPermissionMode(ZenvoNor.PermissionMode permissionMode)
        {
            base.Channel.SetPermissionMode(permissionMode);
        }

        public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.ScenarioSetting> EnumerateBackupRestoreSettingByMachineIds(System.Guid[] machineIds, ZenvoNor.ScenarioPoint scenarioPoint)
        {
            return base.Channel.EnumerateBackupRestoreSettingByMachineIds(machineIds, scenarioPoint);
        }

        public string[] EnumerateSysPrepFilePath(ZenvoNor.ElementType type, System.Guid targetId)
        {
            return base.Channel.EnumerateSysPrepFilePath(type, targetId);
        }

        public ZenvoNor.Model.ScenarioAssignment[] EnumerateScenarioAssignment(System.Guid targetSoftwareId)
        {
            return base.Channel.EnumerateScenarioAssignment(targetSoftwareId);
        }

        /// <summary>
        /// Sends the list of ScenarioRelation objects to release in one call.
        /// </summary>
        public void ReleaseSoftware(ZenvoNor.Model.ScenarioRelation[] targetRelationList)
        {
            base.Channel.ReleaseSoftware(targetRelationList);
        }

        /// <summary>
        /// The whole spec object is sent and the string reply is returned as it stands;
        /// ImportTemplate below is the same.
        /// </summary>
        public string ExportTemplate(ZenvoNor.UniversalConnector.ExportTemplateSpec spec)
        {
            return base.Channel.ExportTemplate(spec);
        }

        public string ImportTemplate(ZenvoNor.UniversalConnector.ImportTemplateSpec spec)
        {
            return base.Channel.ImportTemplate(spec);
        }

        public ZenvoNor.Model.DevicePort[] EnumerateDevicePortByDiskArrayId(System.Guid diskArrayId)
        {
            return base.Channel.EnumerateDevicePortByDiskArrayId(diskArrayId);
        }

        public ZenvoNor.Model.DiskController[] EnumerateDiskControllerByDiskArrayId(System.Guid diskArrayId)
        {
            return base.Channel.EnumerateDiskControllerByDiskArrayId(diskArrayId);
        }

        public ZenvoNor.Model.DiskVolume QueryDiskVolume(System.Guid diskVolumeIdentifier)
        {
            return base.Channel.QueryDiskVolume(diskVolumeIdentifier);
        }

        /// <summary>
        /// Filters by both disk array id and managed status, forwarded in that order.
        /// </summary>
        public ZenvoNor.Model.DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdAndManaged(System.Guid diskArrayIdentifier, ZenvoNor.ManagedStatus managedStatus)
        {
            return base.Channel.EnumerateDiskVolumeByDiskArrayIdAndManaged(diskArrayIdentifier, managedStatus);
        }

        public ZenvoNor.Model.DiskVolumeCollection EnumerateDiskVolumeOfDiskController(ZenvoNor.Model.DiskController diskController)
        {
            return base.Channel.EnumerateDiskVolumeOfDiskController(diskController);
        }

        /// <summary>
        /// The managed status comes before the id array here, the reverse of the order in
        /// EnumerateDiskVolumeByDiskArrayIdAndManaged.
        /// </summary>
        public void ChangeDiskArrayManagedStatus(ZenvoNor.ManagedStatus managedStatus, System.Guid[] targetIdentifier)
        {
            base.Channel.ChangeDiskArrayManagedStatus(managedStatus, targetIdentifier);
        }

        public ZenvoNor.Model.DiskArray QueryDiskArray(System.Guid diskArrayIdentifier)
        {
            return base.Channel.QueryDiskArray(diskArrayIdentifier);
        }

        public ZenvoNor.Model.DiskArrayCollection EnumerateDiskArray()
        {
            return base.Channel.EnumerateDiskArray();
        }

        /// <summary>
        /// The whole DiskVolume object is sent to look up its DiskArray, not just an id.
        /// </summary>
        public ZenvoNor.Model.DiskArray GetDiskArrayOfDiskVolume(ZenvoNor.Model.DiskVolume diskVolume)
        {
            return base.Channel.GetDiskArrayOfDiskVolume(diskVolume);
        }

        public ZenvoNor.Model.DiskArray GetDiskArrayByDiskControllerId(System.Guid diskControllerIdentifier)
        {
            return base.Channel.GetDiskArrayByDiskControllerId(diskControllerIdentifier);
        }

        /// <summary>
        /// The array is created under managerId; the string result is not inspected by the proxy.
        /// </summary>
        public string CreateDiskArray(ZenvoNor.Model.DiskArray diskArray, System.Guid managerId)
        {
            return base.Channel.CreateDiskArray(diskArray, managerId);
        }

        /// <summary>
        /// updatePassword is forwarded with the DiskArray; the proxy does not check it against the
        /// object's contents.
        /// </summary>
        public string UpdateDiskArray(ZenvoNor.Model.DiskArray diskArray, bool updatePassword)
        {
            return base.Channel.UpdateDiskArray(diskArray, updatePassword);
        }

        public string DeleteDiskArray(System.Guid[] diskArrayIds)
        {
            return base.Channel.DeleteDiskArray(diskArrayIds);
        }

        public ZenvoNor.Model.DiskControllerCollection EnumerateDiskControllerByMachineId(System.Guid machineIdentifier)
        {
            return base.Channel.EnumerateDiskControllerByMachineId(machineIdentifier);
        }

        public ZenvoNor.Model.DiskControllerCollection EnumerateDiskControllerByPartsId(System.Guid partsIdentifier)
        {
            return base.Channel.EnumerateDiskControllerByPartsId(partsIdentifier);
        }

        public ZenvoNor.Model.DiskPartitionCollection EnumerateDiskPartitionByServerDefinitionId(System.Guid serverDefinitionIdentifier)
        {
            return base.Channel.EnumerateDiskPartitionByServerDefinitionId(serverDefinitionIdentifier);
        }

        public ZenvoNor.Model.DiskPartitionCollection EnumerateDiskPartitionByDiskVolumeId(System.Guid diskVolumeIdentifier)
        {
            return base.Channel.EnumerateDiskPartitionByDiskVolumeId(diskVolumeIdentifier);
        }

        public ZenvoNor.Model.DiskPartitionCollection EnumerateDiskPartitionByMachineId(System.Guid machineIdentifier)
        {
            return base.Channel.EnumerateDiskPartitionByMachineId(machineIdentifier);
        }

        /// <summary>
        /// rdmToLun is forwarded as given.
        /// </summary>
        public ZenvoNor.Model.DiskPartitionCollection EnumerateDiskPartitionByVirtualMachineId(System.Guid machineIdentifier, bool rdmToLun)
        {
            return base.Channel.EnumerateDiskPartitionByVirtualMachineId(machineIdentifier, rdmToLun);
        }

        public ZenvoNor.UniversalConnector.HostDiskInformation[] EnumerateHostDiskSetting(System.Guid hostIdentifier, System.Guid modelIdentifier)
        {
            return base.Channel.EnumerateHostDiskSetting(hostIdentifier, modelIdentifier);
        }

        /// <summary>
        /// Replaces the disk settings of hostIdentifier with the array sent.
        /// </summary>
        public void UpdateHostDiskSetting(System.Guid hostIdentifier, ZenvoNor.UniversalConnector.HostDiskInformation[] hostDiskInformationList)
        {
            base.Channel.UpdateHostDiskSetting(hostIdentifier, hostDiskInformationList);
        }

        public ZenvoNor.Model.ServerDefinitionCollection EnumerateHostByDiskVolumeId(System.Guid diskVolumeIdentifier)
        {
            return base.Channel.EnumerateHostByDiskVolumeId(diskVolumeIdentifier);
        }

        public ZenvoNor.Model.Parts[] EnumeratePartsByType(ZenvoNor.PartsType type)
        {
            return base.Channel.EnumeratePartsByType(type);
        }

        /// <summary>
        /// Creates several Parts in one request and returns the service's string reply.
        /// </summary>
        public string CreateParts(ZenvoNor.Model.Parts[] parts)
        {
            return base.Channel.CreateParts(parts);
        }

        /// <summary>
        /// The result is keyed by ResourcePoolCompound, so the same equality caveat as the
        /// MachineDetail-keyed methods applies; the other resource-pool methods returning this
        /// dictionary type share it.
        /// </summary>
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> CreateResourcePool(System.Guid groupId, ZenvoNor.Model.ResourcePoolCompound resourcePoolCompound, System.Guid resourceGroupId)
        {
            return base.Channel.CreateResourcePool(groupId, resourcePoolCompound, resourceGroupId);
        }

        /// <summary>
        /// Deletes by a list of compound ids in one call.
        /// </summary>
        public void DeleteResourcePool(System.Guid[] resourcePoolCompoundIdList)
        {
            base.Channel.DeleteResourcePool(resourcePoolCompoundIdList);
        }

        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> UpdateResourcePool(ZenvoNor.Model.ResourcePoolCompound resourcePoolCompound, System.Guid resourceGroupId)
        {
            return base.Channel.UpdateResourcePool(resourcePoolCompound, resourceGroupId);
        }

        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> GetResourcePool(System.Guid id)
        {
            return base.Channel.GetResourcePool(id);
        }

        public ZenvoNor.UniversalConnector.ResourcePoolSummary GetResourcePoolSummary(System.Guid id, bool fullMode)
        {
            return base.Channel.GetResourcePoolSummary(id, fullMode);
        }

        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.EstimatedAllocation[]> EnumerateResourcePoolwithEstimated(System.Guid groupId)
        {
            return base.Channel.EnumerateResourcePoolwithEstimated(groupId);
        }

        /// <summary>
        /// isCategoryCreate is forwarded unchanged alongside groupId.
        /// </summary>
        public ZenvoNor.Model.ResourcePoolCompound[] EnumerateAvailableResourcePool(System.Guid groupId, bool isCategoryCreate)
        {
            return base.Channel.EnumerateAvailableResourcePool(groupId, isCategoryCreate);
        }

        public ZenvoNor.Model.ResourcePoolCompound[] EnumerateAssignAvailableResourcePool(System.Guid groupId)
        {
            return base.Channel.EnumerateAssignAvailableResourcePool(groupId);
        }

        public ZenvoNor.Model.LunSummary[] EnumerateLunSummary(System.Guid targetId)
        {
            return base.Channel.EnumerateLunSummary(targetId);
        }

        public ZenvoNor.Model.LunSetting[] EnumerateLunSetting(System.Guid targetId)
        {
            return base.Channel.EnumerateLunSetting(targetId);
        }

        public ZenvoNor.Model.LunSetting[] EnumerateAvailableRdmLunSetting(System.Guid targetId)
        {
            return base.Channel.EnumerateAvailableRdmLunSetting(targetId);
        }

        /// <summary>
        /// The returned LunSetting is a new object built from the reply; the one passed in is not
        /// updated.
        /// </summary>
        public ZenvoNor.Model.LunSetting UpdateLunSetting(ZenvoNor.Model.LunSetting lunSetting)
        {
            return base.Channel.UpdateLunSetting(lunSetting);
        }

        public ZenvoNor.Model.ResourcePoolCompoundCollection EnumerateResourcePoolCompound()
        {
            return base.Channel.EnumerateResourcePoolCompound();
        }

        public System.Collections.Generic.Dictionary<ZenvoNor.ResourceType, ZenvoNor.ResourceSummaryThreshold> GetResourceSummaryThreshold(System.Guid targetId)
        {
            return base.Channel.GetResourceSummaryThreshold(targetId);
        }

        /// <summary>
        /// Returns the same dictionary type that SetResourcePoolMonitorSetting below takes, so a
        /// setting can be read, edited and sent back.
        /// </summary>
        public System.Collections.Generic.Dictionary<ZenvoNor.ResourceType, ZenvoNor.ResourceSummaryThreshold> GetResourcePoolMonitorSetting(System.Guid targetId)
        {
            return base.Channel.GetResourcePoolMonitorSetting(targetId);
        }

        public void SetResourcePoolMonitorSetting(System.Guid targetId, System.Collections.Generic.Dictionary<ZenvoNor.ResourceType, ZenvoNor.ResourceSummaryThreshold> settings)
        {
            base.Channel.SetResourcePoolMonitorSetting(targetId, settings);
        }

        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> GetResourcePoolByName(string resourcePoolName)
        {
            return base.Channel.GetResourcePoolByName(resourcePoolName);
        }

        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> EnumerateSubResourcePool(System.Guid parentId)
        {
            return base.Channel.EnumerateSubResourcePool(parentId);
        }

        /// <summary>
        /// Creates a sub pool under parentId and returns the pool-to-group mapping from the reply.
        /// </summary>
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> CreateSubResourcePool(System.Guid parentId, ZenvoNor.Model.ResourcePoolCompound subResourcePoolCompound, System.Guid targetGroupId)
        {
            return base.Channel.CreateSubResourcePool(parentId, subResourcePoolCompound, targetGroupId);
        }

        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> GetSubResourcePool(System.Guid subResourcePoolCompound)
        {
            return base.Channel.GetSubResourcePool(subResourcePoolCompound);
        }

        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> UpdateSubResourcePool(ZenvoNor.Model.ResourcePoolCompound subResourcePoolCompound, System.Guid targetGroupId)
        {
            return base.Channel.UpdateSubResourcePool(subResourcePoolCompound, targetGroupId);
        }

        public System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> GetResourcePoolMaxAllocatable(System.Guid rpcId)
        {
            return base.Channel.GetResourcePoolMaxAllocatable(rpcId);
        }

        /// <summary>
        /// Maps each Privilege to a bool for roleId, with Privilege objects as keys, so reading it
        /// by iteration avoids the equality caveat.
        /// </summary>
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.Privilege, bool> EnumeratePrivilege(System.Guid roleId, string culture)
        {
            return base.Channel.EnumeratePrivilege(roleId, culture);
        }

        public System.Collections.Generic.Dictionary<ZenvoNor.Model.Privilege, bool> EnumerateInitPrivilege(ZenvoNor.RoleType type, string culture)
        {
            return base.Channel.EnumerateInitPrivilege(type, culture);
        }

        /// <summary>
        /// The role and its privilege list go in one request; UpdateRole takes the same two
        /// arguments.
        /// </summary>
        public void CreateRole(ZenvoNor.Model.Role role, ZenvoNor.Model.Privilege[] privilegeList)
        {
            base.Channel.CreateRole(role, privilegeList);
        }

        public void DeleteRole(System.Guid[] roleIdList)
        {
            base.Channel.DeleteRole(roleIdList);
        }

        public void UpdateRole(ZenvoNor.Model.Role role, ZenvoNor.Model.Privilege[] privilegeList)
        {
            base.Channel.UpdateRole(role, privilegeList);
        }

        /// <summary>
        /// Copies by roleId; culture is forwarded with it.
        /// </summary>
        public void CopyRole(System.Guid roleId, string culture)
        {
            base.Channel.CopyRole(roleId, culture);
        }

        public ZenvoNor.Model.Role QueryRole(System.Guid roleId, string culture)
        {
            return base.Channel.QueryRole(roleId, culture);
        }

        public ZenvoNor.Model.Role[] EnumerateRole(string culture)
        {
            return base.Channel.EnumerateRole(culture);
        }

        public ZenvoNor.Model.Role[] EnumerateRoleByType(ZenvoNor.RoleType type, string culture)
        {
            return base.Channel.EnumerateRoleByType(type, culture);
        }

        public ZenvoNor.Model.Role[] EnumerateInitRole(string culture)
        {
            return base.Channel.EnumerateInitRole(culture);
        }

        public ZenvoNor.Model.Role[] EnumerateRoleByUserId(System.Guid userId, string culture)
        {
            return base.Channel.EnumerateRoleByUserId(userId, culture);
        }

        /// <summary>
        /// Sends the UserAccount with the roleId it is to be given.
        /// </summary>
        public void CreateUserAccount(ZenvoNor.Model.UserAccount user, System.Guid roleId)
        {
            base.Channel.CreateUserAccount(user, roleId);
        }

        public void DeleteUserAccount(System.Guid userId)
        {
            base.Channel.DeleteUserAccount(userId);
        }

        public ZenvoNor.Model.UserAccountCollection EnumerateUserAccount()
        {
            return base.Channel.EnumerateUserAccount();
        }

        /// <summary>
        /// userName and password are sent as plain parameters of the request; how they are
        /// protected in transit depends on the binding and security mode configured for this
        /// endpoint. The string reply is returned without being inspected.
        /// </summary>
        public string ReflectLDAPUserInformation(string userName, string password)
        {
            return base.Channel.ReflectLDAPUserInformation(userName, password);
        }
    }
