// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.39.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.ServiceModel;
using ZenvoNor.Model;
using ZenvoNor.Core;
using System.Threading;
using System.ServiceModel.Description;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        System.Collections.Generic.IEnumerable<ZenvoNor.Model.DevicePort> EnumerateDevicePortByDiskArrayId(System.Guid diskArrayId);

        [OperationContract]
        System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskController> EnumerateDiskControllerByDiskArrayId(System.Guid diskArrayId);

        [OperationContract]
        ZenvoNor.Model.DiskArrayPath[] GetArrayPath(ZenvoNor.Model.DiskArray array);

        [OperationContract]
        ZenvoNor.Model.DiskArrayPath[] GetMachinePath(ZenvoNor.Model.Machine machine);

        [OperationContract]
        string SetHba(System.Guid diskArrayId, System.Guid diskcontrollerId, ZenvoNor.Model.Parts parts);

        [OperationContract]
        string ReleaseHba(System.Guid diskArrayId, System.Guid diskcontrollerId, ZenvoNor.Model.Parts parts);

        [OperationContract]
        System.Collections.Generic.IEnumerable<DatastoreDetail> EnumerateStoragePool(System.Guid groupId);

        [OperationContract]
        Dictionary<StorageProfile, List<DiskVolume>> EnumerateStoragePoolByDiskArrayId(System.Guid diskArrayId, string poolId, List<string> storagePoolTags);

        [OperationContract]
        Dictionary<StorageProfile, List<DiskVolume>> EnumerateStoragePoolByDiskArrayIdEx(System.Guid diskArrayId, string poolId, List<string> storagePoolTags, Dictionary<string, object> option);

        [OperationContract]
        System.Collections.Generic.IEnumerable<ZenvoNor.Model.StoragePool> EnumerateStoragePoolResource();

        [OperationContract]
        DatastoreDetail QueryDatastoreDetail(Guid vmsMachineId, Guid datastoreId);

        [OperationContract]
        void UpdateDatastoreDetail(DatastoreDetail datastoreDetail);

        [OperationContract]
        IEnumerable<DatastoreDetail> EnumerateDatastoreDetailByVMServerMachineId(Guid vmsMachineId);

        [OperationContract]
        IEnumerable<DatastoreDetail> EnumerateDatastoreDetail(ElementType type, Guid targetId);

        [OperationContract]
        ZenvoNor.Model.DatastoreSetting QueryDatastoreSetting(ElementType type, Guid targetId, string datatoreName);

        [OperationContract]
        void UpdateDatastoreSetting(ElementType type, Guid targetId, List<DatastoreSetting> datastoreSettingList);

        [OperationContract]
        void DeleteDatastoreSetting(ElementType type, Guid targetId, List<string> datastoreNameList);

        [OperationContract]
        HostDiskInformation GetHostDiskSettingByDiskVolumeId(System.Guid diskvolumeId, System.Guid hostId);

        [OperationContract]
        HostDiskInformation GetServerGroupDiskSettingByDiskVolumeId(System.Guid diskvolumeId, System.Guid targetId);

        [OperationContract]
        string CreateDatastore(System.Guid vmsMachineId, StorageProfile storageProfile);

        [OperationContract]
        string CreateDatastoreEx(CreateDatastoreSpec spec);

        [OperationContract]
        string DisconnectDatastore(System.Guid vmsMachineId, System.Guid diskPartitionId, bool enableUnmount);

        [OperationContract]
        string MountDatastore(System.Guid vmsMachineId, StorageProfile storageProfile);

        [OperationContract]
        string UnmountDatastore(System.Guid vmsMachineId, System.Guid diskPartitionId);

        [OperationContract]
        Dictionary<Guid, List<StorageProfile>> EnumerateDatastoreProfile(List<Guid> machineIdList);

        [OperationContract]
        System.String ScanDatastore(List<Guid> machineIdList, bool isSync);

        [OperationContract]
        HostDiskInformation[] EnumerateServerGroupDiskSetting(Guid serverGroupId);

        [OperationContract]
        void UpdateServerGroupDiskSetting(Guid serverGroupId, HostDiskInformation[] hostDiskInformationList);

        [OperationContract]
        ZenvoNor.Model.DiskPartition GetDataStoreByStorageVolumeId(System.Guid volumeId);

        [OperationContract]
        ZenvoNor.Model.DiskPartition GetDataStoreByDiskPartitionId(System.Guid diskPartitionId);

        [OperationContract]
        string ConnectDiskVolumeToMachine(System.Guid machineId, MachineProfile machineProfile);

        [OperationContract]
        string DisconnectDiskVolumeFromMachine(System.Guid machineId, MachineProfile machineProfile);

        [OperationContract]
        string ConnectDiskVolumeToMachines(MachineProfile[] machineProfiles);

        [OperationContract]
        string DisconnectDiskVolumeFromMachines(MachineProfile[] machineProfiles);

        [OperationContract]
        string CreateDiskVolume(StorageProfile storageProfile);

        [OperationContract]
        string UpdateDiskVolume(StorageProfile storageProfile);

        [OperationContract]
        string DeleteDiskVolume(Guid diskArryId, List<Guid> diskVolumeIdList);

        [OperationContract]
        IEnumerable<StorageProfile> GetDiskVolumeProfile(System.Guid diskArrayId, System.Guid diskVolumeId);

        [OperationContract]
        IEnumerable<StorageProfile> GetDiskVolumeProfileEx(System.Guid diskArrayId, System.Guid diskVolumeId, Dictionary<string, object> option);

        [OperationContract]
        Guid[] EnumerateAlreadySettingDiskVolumeId(System.Guid diskArrayId, System.Guid parentId);

        [OperationContract]
        System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> EnumerateDiskVolumeByDiskArray(ZenvoNor.Model.DiskArray array);

        [OperationContract]
        ZenvoNor.Model.DiskVolumeDetail GetDiskVolumeDetail(System.Guid diskVolumeId);

        [OperationContract]
        IEnumerable<DiskPartition> UpdateRdmStorage(Guid vmsMachineId, DiskType diskType, LunStatus lunStatus, Dictionary<string, string> storageInfo);

        [OperationContract]
        IEnumerable<DiskArrayDetail> EnumerateDiskArrayDetail();

        [OperationContract]
        DiskArrayDetail GetDiskArrayDetail(Guid diskArryId);

        [OperationContract]
        IEnumerable<StoragePool> EnumerateStoragePoolForResourceByDiskArrayId(Guid? diskArryId);

        [OperationContract]
        IEnumerable<DiskVolumeDetail> EnumerateDiskVolumeDetailByDiskArrayId(Guid diskArryId, ManagedStatus status);

        [OperationContract]
        IEnumerable<DiskVolumeDetail> EnumerateDiskVolumeDetailByStoragePoolId(Guid storagePoolId, ManagedStatus status);

        [OperationContract]
        StoragePool GetStoragePoolForResource(System.Guid storagePoolId);

        [OperationContract]
        string UpdateStoragePool(StorageProfile storageProfile);

        [OperationContract]
        IEnumerable<StorageTopology> EnumerateStorageTopologyByDiskArray(DiskArray array);

        [OperationContract]
        IEnumerable<StorageTopology> EnumerateStorageTopologyByStoragePool(DiskArray array, string poolId);

        [OperationContract]
        IEnumerable<StorageTopology> EnumerateStorageTopologyByDiskVolume(DiskVolume diskVolume);

        [OperationContract]
        StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskArray(DiskArray array);

        [OperationContract]
        StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByStoragePool(DiskArray array, string poolId);

        [OperationContract]
        StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskVolume(DiskVolume diskVolume);

        [OperationContract]
        IEnumerable<DatastoreFile> EnumerateDatastoreFileByFolderPath(Guid managerId, Guid datastoreId, string folderPath);

        [OperationContract]
        IEnumerable<DatastoreFile> EnumerateDatastoreFileByFolderPathWithRange(Guid managerId, Guid datastoreId, string folderPath, int startIndex, int maxCount, int ticket);

        [OperationContract]
        IEnumerable<DatastoreFile> EnumerateDatastoreFileByFolderPathWithOption(Guid managerId, Guid datastoreId, string folderPath, FileSearchOption option, int ticket);

        [OperationContract]
        int GetTicketForDatastoreFile();

        [OperationContract]
        DatastoreDetail QueryDatastoreDetailByDatastoreId(Guid datastoreId);

        [OperationContract]
        void DeleteDatastoreFile(Guid managerId, Guid datastoreId, string folderPath, DatastoreFile[] datastoreFiles);

        [OperationContract]
        IEnumerable<DatastoreFile> EnumerateISODatastoreFile(Guid hostId, Guid vmModelId, Guid resourcePoolId, Guid vmsMachineId);

        [OperationContract]
        IEnumerable<DatastoreFile> EnumerateISODatastoreFileWithVmAgent(Guid hostId, Guid vmModelId, Guid resourcePoolId, Guid vmsMachineId);

        [OperationContract]
        List<StoragePoolTagSummary> EnumerateStoragePoolTagSummary(DiskArray array);

        [OperationContract]
        List<String> EnumerateStoragePoolTag(DiskArray array);

        [OperationContract]
        void SaveGraphSetting(GraphSetting[] graphSettings);

        [OperationContract]
        void DeleteGraphSetting(SettingCondition[] settingConditions);

        [OperationContract]
        GraphSetting GetGraphSetting(SettingCondition[] settingConditions);

        [OperationContract]
        MonitoringProfile GetMonitoringProfile(ElementType type, Guid targetId);

        [OperationContract]
        MonitoringProfile SetMonitoringProfile(ElementType type, Guid targetId, MonitoringProfile monitorProfile);

        [OperationContract]
        Dictionary<ServerGroup, MonitoringProfile> EnumerateMonitoringGroup(List<string> managerNameList);

        [OperationContract]
        List<MonitoringProfile> EnumerateReferenceMonitoringProfile();

        [OperationContract]
        MonitoringProfile QueryMonitoringProfile(Guid targetProfileId);

        [OperationContract]
        MonitoringProfile CreateMonitoringProfile(MonitoringProfile monitorProfile);

        [OperationContract]
        MonitoringProfile UpdateMonitoringProfile(MonitoringProfile monitorProfile);

        [OperationContract]
        void DeleteMonitoringProfile(List<Guid> monitorProfileIdList);

        [OperationContract]
        void CopyMonitoringProfile(List<Guid> monitorProfileIdList);

        [OperationContract]
        Dictionary<string,int> EnumerateMonitoringSettingNames();

        [OperationContract]
        Dictionary<string,int> EnumerateMonitoringInterval();

        [OperationContract]
        List<MonitoringProfile> EnumerateAvailableMonitoringProfile(Guid targetId, ElementType targetType);

        [OperationContract]
        List<MonitoringHost> EnumerateMonitoringHostByGroupIds(List<Guid> groupIds);

        [OperationContract]
        List<DiskVolumeDetail> EnumerateDiskVolumeDetailByServerDefinitionId(Guid serverDefinitionIdentifier);

        [OperationContract]
        MonitoringProfile GetiStorageMonitoringProfile();

        [OperationContract]
        Dictionary<DiskArray, MonitoringProfile> EnumerateMonitoringDiskArray(List<string> managerNameList);

        [OperationContract]
        DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdsAndManaged(List<Guid> diskArrayIdentifiers, ManagedStatus managedStatus);
    }
}
