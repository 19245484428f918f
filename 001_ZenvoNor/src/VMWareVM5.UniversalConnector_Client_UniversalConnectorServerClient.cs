[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public partial class UniversalConnectorServerClient : System.ServiceModel.ClientBase<IUniversalConnectorServer>, IUniversalConnectorServer {
    
    public UniversalConnectorServerClient() {
    }
    
    public UniversalConnectorServerClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    public UniversalConnectorServerClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public UniversalConnectorServerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public UniversalConnectorServerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public ZenvoNor.Model.ResourcePoolCompound GetResourcePoolCompound(System.Guid resourcePoolCompoundId) {
        return base.Channel.GetResourcePoolCompound(resourcePoolCompoundId);
    }
    
    public ZenvoNor.Model.MonitoringProfile GetResourcePoolMonitoringProfile() {
        return base.Channel.GetResourcePoolMonitoringProfile();
    }
    
    public string[] GetPerformanceIndicatorsForReport(string definitionFile, ZenvoNor.ServerGroupType type) {
        return base.Channel.GetPerformanceIndicatorsForReport(definitionFile, type);
    }
    
    public string[] ImportMonitoringProfile(string FileName, bool Overwrite) {
        return base.Channel.ImportMonitoringProfile(FileName, Overwrite);
    }
    
    public bool ExportMonitoringProfile(string FileName) {
        return base.Channel.ExportMonitoringProfile(FileName);
    }
    
    public ZenvoNor.Model.TagCloudCluster GetTagCloudClusterBySmartGroupIdAndManagedStatus(ZenvoNor.Model.TagCloudSpec spec, System.Guid smartGroupId, ZenvoNor.ManagedStatus managedStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories) {
        return base.Channel.GetTagCloudClusterBySmartGroupIdAndManagedStatus(spec, smartGroupId, managedStatus, tagCloudHistories);
    }
    
    public ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByManagedStatus(ZenvoNor.Model.TagCloudSpec spec, ZenvoNor.ManagedStatus managedStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories) {
        return base.Channel.GetTagCloudClusterByManagedStatus(spec, managedStatus, tagCloudHistories);
    }
    
    public ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByPhysicalGroupId(ZenvoNor.Model.TagCloudSpec spec, System.Guid physicalGroupId, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories) {
        return base.Channel.GetTagCloudClusterByPhysicalGroupId(spec, physicalGroupId, tagCloudHistories);
    }
    
    public ZenvoNor.Model.TagCloudCluster GetTagCloudClusterBySmartGroupIdAndMachineType(ZenvoNor.Model.TagCloudSpec spec, System.Guid smartGroupId, ZenvoNor.MachineType machineType, System.Nullable<ZenvoNor.RunningStatus> runningStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories) {
        return base.Channel.GetTagCloudClusterBySmartGroupIdAndMachineType(spec, smartGroupId, machineType, runningStatus, tagCloudHistories);
    }
    
    public ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByManagerId(ZenvoNor.Model.TagCloudSpec spec, System.Guid managerId, ZenvoNor.RunningStatus runningStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories) {
        return base.Channel.GetTagCloudClusterByManagerId(spec, managerId, runningStatus, tagCloudHistories);
    }
    
    public ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByVMServerId(ZenvoNor.Model.TagCloudSpec spec, System.Guid vmServerId, ZenvoNor.RunningStatus runningStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories) {
        return base.Channel.GetTagCloudClusterByVMServerId(spec, vmServerId, runningStatus, tagCloudHistories);
    }
    
    public ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByDataCenterId(ZenvoNor.Model.TagCloudSpec spec, System.Guid dataCenterId, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories) {
        return base.Channel.GetTagCloudClusterByDataCenterId(spec, dataCenterId, tagCloudHistories);
    }
    
    public ZenvoNor.Model.TagCloudCluster GetOperationTagCloudClusterByServerGroupId(ZenvoNor.Model.TagCloudSpec spec, System.Guid serverGroupId, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories) {
        return base.Channel.GetOperationTagCloudClusterByServerGroupId(spec, serverGroupId, tagCloudHistories);
    }
    
    public string GetTagByMachineId(System.Guid machineIdentifier) {
        return base.Channel.GetTagByMachineId(machineIdentifier);
    }
    
    public string GetTagByHostId(System.Guid hostIdentifier) {
        return base.Channel.GetTagByHostId(hostIdentifier);
    }
    
    public void SetTagByMachineId(System.Guid machineIdentifier, string tag) {
        base.Channel.SetTagByMachineId(machineIdentifier, tag);
    }
    
    public void SetTagByHostId(System.Guid hostIdentifier, string tag) {
        base.Channel.SetTagByHostId(hostIdentifier, tag);
    }
    
    public void SetTagByStoragePoolId(System.Guid storagePoolId, string tag) {
        base.Channel.SetTagByStoragePoolId(storagePoolId, tag);
    }
    
    public void SetTagByDiskVolumeId(System.Guid diskVolumeId, string tag) {
        base.Channel.SetTagByDiskVolumeId(diskVolumeId, tag);
    }
    
    public ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateSoftwareTreeNode() {
        return base.Channel.EnumerateSoftwareTreeNode();
    }
    
    public ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateStorageTreeNode() {
        return base.Channel.EnumerateStorageTreeNode();
    }
    
    public ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateMachineTreeNode() {
        return base.Channel.EnumerateMachineTreeNode();
    }
    
    public ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateGroupTreeNode() {
        return base.Channel.EnumerateGroupTreeNode();
    }
    
    public ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateVirtualResourceTreeNode() {
        return base.Channel.EnumerateVirtualResourceTreeNode();
    }
    
    public ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateNetworkTreeNode() {
        return base.Channel.EnumerateNetworkTreeNode();
    }
    
    public ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateCustomObjectTreeNode() {
        return base.Channel.EnumerateCustomObjectTreeNode();
    }
    
    public ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateTreeNode(ZenvoNor.NodeType type) {
        return base.Channel.EnumerateTreeNode(type);
    }
    
    public ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateChildTALTANORNode(System.Guid parentNodeId, ZenvoNor.ElementType type) {
        return base.Channel.EnumerateChildTALTANORNode(parentNodeId, type);
    }
    
    public ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateTopTALTANORNode(ZenvoNor.ElementType type) {
        return base.Channel.EnumerateTopTALTANORNode(type);
    }
    
    public ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateGroupAndHost() {
        return base.Channel.EnumerateGroupAndHost();
    }
    
    public ZenvoNor.UniversalConnector.IntegratedTopology GetIntegratedTopology(System.Guid nodeId, ZenvoNor.IntegratedTopologyNodeType nodeType) {
        return base.Channel.GetIntegratedTopology(nodeId, nodeType);
    }
    
    public ZenvoNor.UniversalConnector.PopupTopology GetPopupTopology(System.Guid nodeId, ZenvoNor.IntegratedTopologyNodeType nodeType) {
        return base.Channel.GetPopupTopology(nodeId, nodeType);
    }
    
    public ZenvoNor.Model.DiskArrayPath[] GetArrayPath(ZenvoNor.Model.DiskArray array) {
        return base.Channel.GetArrayPath(array);
    }
    
    public ZenvoNor.Model.DiskArrayPath[] GetMachinePath(ZenvoNor.Model.Machine machine) {
        return base.Channel.GetMachinePath(machine);
    }
    
    public string SetHba(System.Guid diskArrayId, System.Guid diskcontrollerId, ZenvoNor.Model.Parts parts) {
        return base.Channel.SetHba(diskArrayId, diskcontrollerId, parts);
    }
    
    public string ReleaseHba(System.Guid diskArrayId, System.Guid diskcontrollerId, ZenvoNor.Model.Parts parts) {
        return base.Channel.ReleaseHba(diskArrayId, diskcontrollerId, parts);
    }
    
    public ZenvoNor.UniversalConnector.DatastoreDetail[] EnumerateStoragePool(System.Guid groupId) {
        return base.Channel.EnumerateStoragePool(groupId);
    }
    
    public System.Collections.Generic.Dictionary<ZenvoNor.Model.StorageProfile, ZenvoNor.Model.DiskVolume[]> EnumerateStoragePoolByDiskArrayId(System.Guid diskArrayId, string poolId, string[] storagePoolTags) {
        return base.Channel.EnumerateStoragePoolByDiskArrayId(diskArrayId, poolId, storagePoolTags);
    }
    
    public System.Collections.Generic.Dictionary<ZenvoNor.Model.StorageProfile, ZenvoNor.Model.DiskVolume[]> EnumerateStoragePoolByDiskArrayIdEx(System.Guid diskArrayId, string poolId, string[] storagePoolTags, System.Collections.Generic.Dictionary<string, object> option) {
        return base.Channel.EnumerateStoragePoolByDiskArrayIdEx(diskArrayId, poolId, storagePoolTags, option);
    }
    
    public ZenvoNor.Model.StoragePool[] EnumerateStoragePoolResource() {
        return base.Channel.EnumerateStoragePoolResource();
    }
    
    public ZenvoNor.UniversalConnector.DatastoreDetail QueryDatastoreDetail(System.Guid vmsMachineId, System.Guid datastoreId) {
        return base.Channel.QueryDatastoreDetail(vmsMachineId, datastoreId);
    }
    
    public void UpdateDatastoreDetail(ZenvoNor.UniversalConnector.DatastoreDetail datastoreDetail) {
        base.Channel.UpdateDatastoreDetail(datastoreDetail);
    }
    
    public ZenvoNor.UniversalConnector.DatastoreDetail[] EnumerateDatastoreDetailByVMServerMachineId(System.Guid vmsMachineId) {
        return base.Channel.EnumerateDatastoreDetailByVMServerMachineId(vmsMachineId);
    }
    
    public ZenvoNor.UniversalConnector.DatastoreDetail[] EnumerateDatastoreDetail(ZenvoNor.ElementType type, System.Guid targetId) {
        return base.Channel.EnumerateDatastoreDetail(type, targetId);
    }
    
    public ZenvoNor.Model.DatastoreSetting QueryDatastoreSetting(ZenvoNor.ElementType type, System.Guid targetId, string datatoreName) {
        return base.Channel.QueryDatastoreSetting(type, targetId, datatoreName);
    }
    
    public void UpdateDatastoreSetting(ZenvoNor.ElementType type, System.Guid targetId, ZenvoNor.Model.DatastoreSetting[] datastoreSettingList) {
        base.Channel.UpdateDatastoreSetting(type, targetId, datastoreSettingList);
    }
    
    public void DeleteDatastoreSetting(ZenvoNor.ElementType type, System.Guid targetId, string[] datastoreName) {
        base.Channel.DeleteDatastoreSetting(type, targetId, datastoreName);
    }
    
    public ZenvoNor.UniversalConnector.HostDiskInformation GetHostDiskSettingByDiskVolumeId(System.Guid diskvolumeId, System.Guid hostId) {
        return base.Channel.GetHostDiskSettingByDiskVolumeId(diskvolumeId, hostId);
    }
    
    public ZenvoNor.UniversalConnector.HostDiskInformation GetServerGroupDiskSettingByDiskVolumeId(System.Guid diskvolumeId, System.Guid targetId) {
        return base.Channel.GetServerGroupDiskSettingByDiskVolumeId(diskvolumeId, targetId);
    }
    
    public string CreateDatastore(System.Guid vmsMachineId, ZenvoNor.Model.StorageProfile storageProfile) {
        return base.Channel.CreateDatastore(vmsMachineId, storageProfile);
    }
    
    public string CreateDatastoreEx(ZenvoNor.UniversalConnector.CreateDatastoreSpec spec) {
        return base.Channel.CreateDatastoreEx(spec);
    }
    
    public string DisconnectDatastore(System.Guid vmsMachineId, System.Guid diskPartitionId, bool enableUnmount) {
        return base.Channel.DisconnectDatastore(vmsMachineId, diskPartitionId, enableUnmount);
    }
    
    public string MountDatastore(System.Guid vmsMachineId, ZenvoNor.Model.StorageProfile storageProfile) {
        return base.Channel.MountDatastore(vmsMachineId, storageProfile);
    }
    
    public string UnmountDatastore(System.Guid vmsMachineId, System.Guid diskPartitionId) {
        return base.Channel.UnmountDatastore(vmsMachineId, diskPartitionId);
    }
    
    public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.StorageProfile[]> EnumerateDatastoreProfile(System.Guid[] machineIdList) {
        return base.Channel.EnumerateDatastoreProfile(machineIdList);
    }
    
    public string ScanDatastore(System.Guid[] machineIdList, bool isSync) {
        return base.Channel.ScanDatastore(machineIdList, isSync);
    }
    
    public ZenvoNor.UniversalConnector.HostDiskInformation[] EnumerateServerGroupDiskSetting(System.Guid serverGroupId) {
        return base.Channel.EnumerateServerGroupDiskSetting(serverGroupId);
    }
    
    public void UpdateServerGroupDiskSetting(System.Guid serverGroupId, ZenvoNor.UniversalConnector.HostDiskInformation[] hostDiskInformationList) {
        base.Channel.UpdateServerGroupDiskSetting(serverGroupId, hostDiskInformationList);
    }
    
    public ZenvoNor.Model.DiskPartition GetDataStoreByStorageVolumeId(System.Guid volumeId) {
        return base.Channel.GetDataStoreByStorageVolumeId(volumeId);
    }
    
    public ZenvoNor.Model.DiskPartition GetDataStoreByDiskPartitionId(System.Guid diskPartitionId) {
        return base.Channel.GetDataStoreByDiskPartitionId(diskPartitionId);
    }
    
    public string ConnectDiskVolumeToMachine(System.Guid machineId, ZenvoNor.Model.MachineProfile machineProfile) {
        return base.Channel.ConnectDiskVolumeToMachine(machineId, machineProfile);
    }
    
    public string DisconnectDiskVolumeFromMachine(System.Guid machineId, ZenvoNor.Model.MachineProfile machineProfile) {
        return base.Channel.DisconnectDiskVolumeFromMachine(machineId, machineProfile);
    }
    
    public string ConnectDiskVolumeToMachines(ZenvoNor.Model.MachineProfile[] machineProfiles) {
        return base.Channel.ConnectDiskVolumeToMachines(machineProfiles);
    }
    
    public string DisconnectDiskVolumeFromMachines(ZenvoNor.Model.MachineProfile[] machineProfiles) {
        return base.Channel.DisconnectDiskVolumeFromMachines(machineProfiles);
    }
    
    public string CreateDiskVolume(ZenvoNor.Model.StorageProfile storageProfile) {
        return base.Channel.CreateDiskVolume(storageProfile);
    }
    
    public string UpdateDiskVolume(ZenvoNor.Model.StorageProfile storageProfile) {
        return base.Channel.UpdateDiskVolume(storageProfile);
    }
    
    public string DeleteDiskVolume(System.Guid diskArryId, System.Guid[] diskVolumeIdList) {
        return base.Channel.DeleteDiskVolume(diskArryId, diskVolumeIdList);
    }
    
    public ZenvoNor.Model.StorageProfile[] GetDiskVolumeProfile(System.Guid diskArrayId, System.Guid diskVolumeId) {
        return base.Channel.GetDiskVolumeProfile(diskArrayId, diskVolumeId);
    }
    
    public ZenvoNor.Model.StorageProfile[] GetDiskVolumeProfileEx(System.Guid diskArrayId, System.Guid diskVolumeId, System.Collections.Generic.Dictionary<string, object> option) {
        return base.Channel.GetDiskVolumeProfileEx(diskArrayId, diskVolumeId, option);
    }
    
    public System.Guid[] EnumerateAlreadySettingDiskVolumeId(System.Guid diskArrayId, System.Guid parentId) {
        return base.Channel.EnumerateAlreadySettingDiskVolumeId(diskArrayId, parentId);
    }
    
    public ZenvoNor.Model.DiskVolume[] EnumerateDiskVolumeByDiskArray(ZenvoNor.Model.DiskArray array) {
        return base.Channel.EnumerateDiskVolumeByDiskArray(array);
    }
    
    public ZenvoNor.Model.DiskVolumeDetail GetDiskVolumeDetail(System.Guid diskVolumeId) {
        return base.Channel.GetDiskVolumeDetail(diskVolumeId);
    }
    
    public ZenvoNor.Model.DiskPartition[] UpdateRdmStorage(System.Guid vmsMachineId, ZenvoNor.DiskType diskType, ZenvoNor.LunStatus lunStatus, System.Collections.Generic.Dictionary<string, string> storageInfo) {
        return base.Channel.UpdateRdmStorage(vmsMachineId, diskType, lunStatus, storageInfo);
    }
    
    public ZenvoNor.Model.DiskArrayDetail[] EnumerateDiskArrayDetail() {
        return base.Channel.EnumerateDiskArrayDetail();
    }
    
    public ZenvoNor.Model.DiskArrayDetail GetDiskArrayDetail(System.Guid diskArryId) {
        return base.Channel.GetDiskArrayDetail(diskArryId);
    }
    
    public ZenvoNor.Model.StoragePool[] EnumerateStoragePoolForResourceByDiskArrayId(System.Nullable<System.Guid> diskArryId) {
        return base.Channel.EnumerateStoragePoolForResourceByDiskArrayId(diskArryId);
    }
    
    public ZenvoNor.Model.DiskVolumeDetail[] EnumerateDiskVolumeDetailByDiskArrayId(System.Guid diskArryId, ZenvoNor.ManagedStatus status) {
        return base.Channel.EnumerateDiskVolumeDetailByDiskArrayId(diskArryId, status);
    }
    
    public ZenvoNor.Model.DiskVolumeDetail[] EnumerateDiskVolumeDetailByStoragePoolId(System.Guid storagePoolId, ZenvoNor.ManagedStatus status) {
        return base.Channel.EnumerateDiskVolumeDetailByStoragePoolId(storagePoolId, status);
    }
    
    public ZenvoNor.Model.StoragePool GetStoragePoolForResource(System.Guid storagePoolId) {
        return base.Channel.GetStoragePoolForResource(storagePoolId);
    }
    
    public string UpdateStoragePool(ZenvoNor.Model.StorageProfile storageProfile) {
        return base.Channel.UpdateStoragePool(storageProfile);
    }
    
    public ZenvoNor.Model.StorageTopology[] EnumerateStorageTopologyByDiskArray(ZenvoNor.Model.DiskArray array) {
        return base.Channel.EnumerateStorageTopologyByDiskArray(array);
    }
    
    public ZenvoNor.Model.StorageTopology[] EnumerateStorageTopologyByStoragePool(ZenvoNor.Model.DiskArray array, string poolId) {
        return base.Channel.EnumerateStorageTopologyByStoragePool(array, poolId);
    }
    
    public ZenvoNor.Model.StorageTopology[] EnumerateStorageTopologyByDiskVolume(ZenvoNor.Model.DiskVolume diskVolume) {
        return base.Channel.EnumerateStorageTopologyByDiskVolume(diskVolume);
    }
    
    public ZenvoNor.Model.StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskArray(ZenvoNor.Model.DiskArray array) {
        return base.Channel.EnumerateStorageTopologyHierarchyByDiskArray(array);
    }
    
    public ZenvoNor.Model.StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByStoragePool(ZenvoNor.Model.DiskArray array, string poolId) {
        return base.Channel.EnumerateStorageTopologyHierarchyByStoragePool(array, poolId);
    }
    
    public ZenvoNor.Model.StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskVolume(ZenvoNor.Model.DiskVolume diskVolume) {
        return base.Channel.EnumerateStorageTopologyHierarchyByDiskVolume(diskVolume);
    }
    
    public ZenvoNor.Model.StoragePoolTagSummary[] EnumerateStoragePoolTagSummary(ZenvoNor.Model.DiskArray array) {
        return base.Channel.EnumerateStoragePoolTagSummary(array);
    }
    
    public string[] EnumerateStoragePoolTag(ZenvoNor.Model.DiskArray array) {
        return base.Channel.EnumerateStoragePoolTag(array);
    }
    
    public ZenvoNor.Model.DatastoreFile[] EnumerateDatastoreFileByFolderPath(System.Guid managerId, System.Guid datastoreId, string folderPath) {
        return base.Channel.EnumerateDatastoreFileByFolderPath(managerId, datastoreId, folderPath);
    }
    
    public ZenvoNor.Model.DatastoreFile[] EnumerateDatastoreFileByFolderPathWithRange(System.Guid managerId, System.Guid datastoreId, string folderPath, int startIndex, int maxCount, int ticket) {
        return base.Channel.EnumerateDatastoreFileByFolderPathWithRange(managerId, datastoreId, folderPath, startIndex, maxCount, ticket);
    }
    
    public ZenvoNor.Model.DatastoreFile[] EnumerateDatastoreFileByFolderPathWithOption(System.Guid managerId, System.Guid datastoreId, string folderPath, ZenvoNor.UniversalConnector.FileSearchOption option, int ticket) {
        return base.Channel.EnumerateDatastoreFileByFolderPathWithOption(managerId, datastoreId, folderPath, option, ticket);
    }
    
    public int GetTicketForDatastoreFile() {
        return base.Channel.GetTicketForDatastoreFile();
    }
    
    public ZenvoNor.UniversalConnector.DatastoreDetail QueryDatastoreDetailByDatastoreId(System.Guid datastoreId) {
        return base.Channel.QueryDatastoreDetailByDatastoreId(datastoreId);
    }
    
    public void DeleteDatastoreFile(System.Guid managerId, System.Guid datastoreId, string folderPath, ZenvoNor.Model.DatastoreFile[] datastoreFiles) {
        base.Channel.DeleteDatastoreFile(managerId, datastoreId, folderPath, datastoreFiles);
    }
    
    public ZenvoNor.Model.DatastoreFile[] EnumerateISODatastoreFile(System.Guid hostId, System.Guid vmModelId, System.Guid resourcePoolId, System.Guid vmsMachineId) {
        return base.Channel.EnumerateISODatastoreFile(hostId, vmModelId, resourcePoolId, vmsMachineId);
    }
    
    public ZenvoNor.Model.DatastoreFile[] EnumerateISODatastoreFileWithVmAgent(System.Guid hostId, System.Guid vmModelId, System.Guid resourcePoolId, System.Guid vmsMachineId) {
        return base.Channel.EnumerateISODatastoreFileWithVmAgent(hostId, vmModelId, resourcePoolId, vmsMachineId);
    }
    
    public void SaveGraphSetting(ZenvoNor.UniversalConnector.GraphSetting[] graphSettings) {
        base.Channel.SaveGraphSetting(graphSettings);
    }
    
    public void DeleteGraphSetting(ZenvoNor.UniversalConnector.SettingCondition[] settingConditions) {
        base.Channel.DeleteGraphSetting(settingConditions);
    }
    
    public ZenvoNor.UniversalConnector.GraphSetting GetGraphSetting(ZenvoNor.UniversalConnector.SettingCondition[] settingConditions) {
        return base.Channel.GetGraphSetting(settingConditions);
    }
    
    public ZenvoNor.Model.MonitoringProfile GetMonitoringProfile(ZenvoNor.ElementType type, System.Guid targetId) {
        return base.Channel.GetMonitoringProfile(type, targetId);
    }
    
    public ZenvoNor.Model.MonitoringProfile SetMonitoringProfile(ZenvoNor.ElementType type, System.Guid targetId, ZenvoNor.Model.MonitoringProfile monitorProfile) {
        return base.Channel.SetMonitoringProfile(type, targetId, monitorProfile);
    }
    
    public System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerGroup, ZenvoNor.Model.MonitoringProfile> EnumerateMonitoringGroup(string[] managerNameList) {
        return base.Channel.EnumerateMonitoringGroup(managerNameList);
    }
    
    public ZenvoNor.Model.MonitoringProfile[] EnumerateReferenceMonitoringProfile() {
        return base.Channel.EnumerateReferenceMonitoringProfile();
    }
    
    public ZenvoNor.Model.MonitoringProfile QueryMonitoringProfile(System.Guid targetProfileId) {
        return base.Channel.QueryMonitoringProfile(targetProfileId);
    }
    
    public ZenvoNor.Model.MonitoringProfile CreateMonitoringProfile(ZenvoNor.Model.MonitoringProfile monitorProfile) {
        return base.Channel.CreateMonitoringProfile(monitorProfile);
    }
    
    public ZenvoNor.Model.MonitoringProfile UpdateMonitoringProfile(ZenvoNor.Model.MonitoringProfile monitorProfile) {
        return base.Channel.UpdateMonitoringProfile(monitorProfile);
    }
    
    public void DeleteMonitoringProfile(System.Guid[] monitorProfileIdList) {
        base.Channel.DeleteMonitoringProfile(monitorProfileIdList);
    }
    
    public void CopyMonitoringProfile(System.Guid[] monitorProfileIdList) {
        base.Channel.CopyMonitoringProfile(monitorProfileIdList);
    }
    
    public System.Collections.Generic.Dictionary<string, int> EnumerateMonitoringSettingNames() {
        return base.Channel.EnumerateMonitoringSettingNames();
    }
    
    public System.Collections.Generic.Dictionary<string, int> EnumerateMonitoringInterval() {
        return base.Channel.EnumerateMonitoringInterval();
    }
    
    public ZenvoNor.Model.MonitoringProfile[] EnumerateAvailableMonitoringProfile(System.Guid targetId, ZenvoNor.ElementType targetType) {
        return base.Channel.EnumerateAvailableMonitoringProfile(targetId, targetType);
    }
    
    public ZenvoNor.UniversalConnector.MonitoringHost[] EnumerateMonitoringHostByGroupIds(System.Guid[] groupIds) {
        return base.Channel.EnumerateMonitoringHostByGroupIds(groupIds);
    }
    
    public ZenvoNor.Model.DiskVolumeDetail[] EnumerateDiskVolumeDetailByServerDefinitionId(System.Guid serverDefinitionIdentifier) {
        return base.Channel.EnumerateDiskVolumeDetailByServerDefinitionId(serverDefinitionIdentifier);
    }
    
    public ZenvoNor.Model.MonitoringProfile GetiStorageMonitoringProfile() {
        return base.Channel.GetiStorageMonitoringProfile();
    }
    
    public System.Collections.Generic.Dictionary<ZenvoNor.Model.DiskArray, ZenvoNor.Model.MonitoringProfile> EnumerateMonitoringDiskArray(string[] managerNameList) {
        return base.Channel.EnumerateMonitoringDiskArray(managerNameList);
    }
    
    public ZenvoNor.Model.DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdsAndManaged(System.Guid[] diskArrayIdentifiers, ZenvoNor.ManagedStatus managedStatus) {
        return base.Channel.EnumerateDiskVolumeByDiskArrayIdsAndManaged(diskArrayIdentifiers, managedStatus);
    }
    
    public System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.MonitoringProfile> EnumerateMonitoringResourcePool(string[] managerNameList) {
        return base.Channel.EnumerateMonitoringResourcePool(managerNameList);
    }
    
    public void CreateUserAccountSetting(ZenvoNor.Model.UserAccount user, System.Guid[] groupIds, System.Guid[] roleIds) {
        base.Channel.CreateUserAccountSetting(user, groupIds, roleIds);
    }
    
    public void CreateRoleSetting(ZenvoNor.Model.Role role, ZenvoNor.Model.Privilege[] privilegeList, System.Guid[] userGroupIdList, System.Guid[] userIdList) {
        base.Channel.CreateRoleSetting(role, privilegeList, userGroupIdList, userIdList);
    }
    
    public System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<ZenvoNor.Model.Privilege, bool>> EnumerateUserPrivilege(System.Guid userId, string culture) {
        return base.Channel.EnumerateUserPrivilege(userId, culture);
    }
    
    public void AddRolesToResource(ZenvoNor.Model.RoleRelation relation, System.Guid[] roleIdList) {
        base.Channel.AddRolesToResource(relation, roleIdList);
    }
    
    public void ChangeRolesToResource(ZenvoNor.Model.RoleRelation relation, System.Guid[] roleIdList) {
        base.Channel.ChangeRolesToResource(relation, roleIdList);
    }
    
    public ZenvoNor.UniversalConnector.RoleSetting[] EnumerateAvailableRoleSettingByUserId(System.Guid userId, string culture) {
        return base.Channel.EnumerateAvailableRoleSettingByUserId(userId, culture);
    }
    
    public ZenvoNor.Model.UserAccount QueryUserAccountByName(string userName) {
        return base.Channel.QueryUserAccountByName(userName);
    }
    
    public ZenvoNor.Model.Role[] EnumerateAllRoleByUserId(System.Guid userId, string culture) {
        return base.Channel.EnumerateAllRoleByUserId(userId, culture);
    }
    
    public void UpdateUserAccountSetting(ZenvoNor.Model.UserAccount userAccount, bool updatePassword, System.Guid[] groupIds, ZenvoNor.UniversalConnector.RoleSetting[] roleSettings) {
        base.Channel.UpdateUserAccountSetting(userAccount, updatePassword, groupIds, roleSettings);
    }
}
