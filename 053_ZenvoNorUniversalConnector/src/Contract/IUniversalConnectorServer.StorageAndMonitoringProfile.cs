// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.StorageAndMonitoringProfile.cs serves, with its signatures and its usings; generated from that piece.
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
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        System.Collections.Generic.IEnumerable<ZenvoNor.Model.DevicePort> EnumerateDevicePortByDiskArrayId(System.Guid diskArrayId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskController> EnumerateDiskControllerByDiskArrayId(System.Guid diskArrayId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.Model.DiskArrayPath[] GetArrayPath(ZenvoNor.Model.DiskArray array);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.Model.DiskArrayPath[] GetMachinePath(ZenvoNor.Model.Machine machine);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string SetHba(System.Guid diskArrayId, System.Guid diskcontrollerId, ZenvoNor.Model.Parts parts);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ReleaseHba(System.Guid diskArrayId, System.Guid diskcontrollerId, ZenvoNor.Model.Parts parts);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        System.Collections.Generic.IEnumerable<DatastoreDetail> EnumerateStoragePool(System.Guid groupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<StorageProfile, List<DiskVolume>> EnumerateStoragePoolByDiskArrayId(System.Guid diskArrayId, string poolId, List<string> storagePoolTags);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<StorageProfile, List<DiskVolume>> EnumerateStoragePoolByDiskArrayIdEx(System.Guid diskArrayId, string poolId, List<string> storagePoolTags, Dictionary<string, object> option);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        System.Collections.Generic.IEnumerable<ZenvoNor.Model.StoragePool> EnumerateStoragePoolResource();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DatastoreDetail QueryDatastoreDetail(Guid vmsMachineId, Guid datastoreId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateDatastoreDetail(DatastoreDetail datastoreDetail);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DatastoreDetail> EnumerateDatastoreDetailByVMServerMachineId(Guid vmsMachineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DatastoreDetail> EnumerateDatastoreDetail(ElementType type, Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.Model.DatastoreSetting QueryDatastoreSetting(ElementType type, Guid targetId, string datatoreName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateDatastoreSetting(ElementType type, Guid targetId, List<DatastoreSetting> datastoreSettingList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteDatastoreSetting(ElementType type, Guid targetId, List<string> datastoreName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        HostDiskInformation GetHostDiskSettingByDiskVolumeId(System.Guid diskvolumeId, System.Guid hostId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        HostDiskInformation GetServerGroupDiskSettingByDiskVolumeId(System.Guid diskvolumeId, System.Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CreateDatastore(System.Guid vmsMachineId, StorageProfile storageProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CreateDatastoreEx(CreateDatastoreSpec spec);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DisconnectDatastore(System.Guid vmsMachineId, System.Guid diskPartitionId, bool enableUnmount);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string MountDatastore(System.Guid vmsMachineId, StorageProfile storageProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string UnmountDatastore(System.Guid vmsMachineId, System.Guid diskPartitionId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, List<StorageProfile>> EnumerateDatastoreProfile(List<Guid> machineIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        System.String ScanDatastore(List<Guid> machineIdList, bool isSync);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        HostDiskInformation[] EnumerateServerGroupDiskSetting(Guid serverGroupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateServerGroupDiskSetting(Guid serverGroupId, HostDiskInformation[] hostDiskInformationList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.Model.DiskPartition GetDataStoreByStorageVolumeId(System.Guid volumeId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.Model.DiskPartition GetDataStoreByDiskPartitionId(System.Guid diskPartitionId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ConnectDiskVolumeToMachine(System.Guid machineId, MachineProfile machineProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DisconnectDiskVolumeFromMachine(System.Guid machineId, MachineProfile machineProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ConnectDiskVolumeToMachines(MachineProfile[] machineProfiles);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DisconnectDiskVolumeFromMachines(MachineProfile[] machineProfiles);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CreateDiskVolume(StorageProfile storageProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string UpdateDiskVolume(StorageProfile storageProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteDiskVolume(Guid diskArryId, List<Guid> diskVolumeIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<StorageProfile> GetDiskVolumeProfile(System.Guid diskArrayId, System.Guid diskVolumeId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<StorageProfile> GetDiskVolumeProfileEx(System.Guid diskArrayId, System.Guid diskVolumeId, Dictionary<string, object> option);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Guid[] EnumerateAlreadySettingDiskVolumeId(System.Guid diskArrayId, System.Guid parentId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> EnumerateDiskVolumeByDiskArray(ZenvoNor.Model.DiskArray array);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ZenvoNor.Model.DiskVolumeDetail GetDiskVolumeDetail(System.Guid diskVolumeId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DiskPartition> UpdateRdmStorage(Guid vmsMachineId, DiskType diskType, LunStatus lunStatus, Dictionary<string, string> storageInfo);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DiskArrayDetail> EnumerateDiskArrayDetail();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DiskArrayDetail GetDiskArrayDetail(Guid diskArryId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<StoragePool> EnumerateStoragePoolForResourceByDiskArrayId(Guid? diskArryId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DiskVolumeDetail> EnumerateDiskVolumeDetailByDiskArrayId(Guid diskArryId, ManagedStatus status);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DiskVolumeDetail> EnumerateDiskVolumeDetailByStoragePoolId(Guid storagePoolId, ManagedStatus status);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        StoragePool GetStoragePoolForResource(System.Guid storagePoolId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string UpdateStoragePool(StorageProfile storageProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<StorageTopology> EnumerateStorageTopologyByDiskArray(DiskArray array);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<StorageTopology> EnumerateStorageTopologyByStoragePool(DiskArray array, string poolId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<StorageTopology> EnumerateStorageTopologyByDiskVolume(DiskVolume diskVolume);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskArray(DiskArray array);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByStoragePool(DiskArray array, string poolId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskVolume(DiskVolume diskVolume);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DatastoreFile> EnumerateDatastoreFileByFolderPath(Guid managerId, Guid datastoreId, string folderPath);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DatastoreFile> EnumerateDatastoreFileByFolderPathWithRange(Guid managerId, Guid datastoreId, string folderPath, int startIndex, int maxCount, int ticket);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DatastoreFile> EnumerateDatastoreFileByFolderPathWithOption(Guid managerId, Guid datastoreId, string folderPath, FileSearchOption option, int ticket);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        int GetTicketForDatastoreFile();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DatastoreDetail QueryDatastoreDetailByDatastoreId(Guid datastoreId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteDatastoreFile(Guid managerId, Guid datastoreId, string folderPath, DatastoreFile[] datastoreFiles);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DatastoreFile> EnumerateISODatastoreFile(Guid hostId, Guid vmModelId, Guid resourcePoolId, Guid vmsMachineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DatastoreFile> EnumerateISODatastoreFileWithVmAgent(Guid hostId, Guid vmModelId, Guid resourcePoolId, Guid vmsMachineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<StoragePoolTagSummary> EnumerateStoragePoolTagSummary(DiskArray array);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<String> EnumerateStoragePoolTag(DiskArray array);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SaveGraphSetting(GraphSetting[] graphSettings);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteGraphSetting(SettingCondition[] settingConditions);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        GraphSetting GetGraphSetting(SettingCondition[] settingConditions);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MonitoringProfile GetMonitoringProfile(ElementType type, Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MonitoringProfile SetMonitoringProfile(ElementType type, Guid targetId, MonitoringProfile monitorProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<ServerGroup, MonitoringProfile> EnumerateMonitoringGroup(List<string> managerNameList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<MonitoringProfile> EnumerateReferenceMonitoringProfile();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MonitoringProfile QueryMonitoringProfile(Guid targetProfileId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MonitoringProfile CreateMonitoringProfile(MonitoringProfile monitorProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MonitoringProfile UpdateMonitoringProfile(MonitoringProfile monitorProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteMonitoringProfile(List<Guid> monitorProfileIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CopyMonitoringProfile(List<Guid> monitorProfileIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<string,int> EnumerateMonitoringSettingNames();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<string,int> EnumerateMonitoringInterval();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<MonitoringProfile> EnumerateAvailableMonitoringProfile(Guid targetId, ElementType targetType);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<MonitoringHost> EnumerateMonitoringHostByGroupIds(List<Guid> groupIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<DiskVolumeDetail> EnumerateDiskVolumeDetailByServerDefinitionId(Guid serverDefinitionIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MonitoringProfile GetiStorageMonitoringProfile();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<DiskArray, MonitoringProfile> EnumerateMonitoringDiskArray(List<string> managerNameList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdsAndManaged(List<Guid> diskArrayIdentifiers, ManagedStatus managedStatus);
    }
}
