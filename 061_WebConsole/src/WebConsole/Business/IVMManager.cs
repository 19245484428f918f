/*
 * Declares the virtual machine contract of the web console's business layer, extending
 * IMachineManager so implementers must also provide its members. Callers pass Guid identifiers for
 * machines, VM servers, data centers, datastores, server groups, templates and images. Results
 * come back as model collections, arrays or dictionaries, or as a plain string. Many lookups come
 * in sibling forms that differ only in scope: by virtual manager, data center, VM server, server
 * group, or an ElementType with a target id. The import and create methods share one upload
 * parameter set: directory contents, file contents, extension type and an upload ticket string.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using CustomProperty = ZenvoNor.Model.CustomProperty;
using DatastoreFile = ZenvoNor.Model.DatastoreFile;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;
using System.Collections.Generic;
using Spring;
using Spring.Context;
using WebConsole.Web.Util;
using Scenario = ZenvoNor.Model.Scenario;
using ServiceProfile = ZenvoNor.Model.ServiceProfile;
 
namespace WebConsole.Business
{
    public interface IVMManager : IMachineManager
    {
        /// <summary>
        /// Takes the scenario used as the template, its custom profile and the source machine, then
        /// the VM server and disk partition Guids, snapshot and image names, two positional flags
        /// (FixedReplicaFlag, VmMode) and a root password, and returns a string.
        /// </summary>
        string CreateTemplate(
            Scenario template,
            CustomProfile customProfile,
            Machine machine,
            Guid vmsIdentifier,
            Guid diskPartitionIdentifier,
            string snapshotName,
            string scenarioImageName,
            bool FixedReplicaFlag,
            bool VmMode,
            string rootPassword);

        /// <summary>
        /// Takes one machine Guid and returns a ManagerCollection, so a machine can map to more
        /// than one manager.
        /// </summary>
        ManagerCollection EnumerateManagerByMachineId(Guid machienIdentifier);

        /// <summary>
        /// After the source and destination VM server ids, the machine id array and the datastore
        /// id come eight positional bools: isMigrate, isMove, isFailure, autoPowerOn,
        /// isMigrateWithSuspend, isMoveWithShutdown, isMoveOnlySystemDisk, ignorePlacementRule.
        /// Swapping any two still compiles, so callers must keep this exact order.
        /// </summary>
        string MoveVirtualMachine(Guid srcVMSIdentifier, Guid destVMSIdenditifier, Guid[] machineIdentifier, Guid vmfsIdentifier, bool isMigrate, bool isMove, bool isFailure, bool autoPowerOn, bool isMigrateWithSuspend, bool isMoveWithShutdown, bool isMoveOnlySystemDisk, bool ignorePlacementRule);

        /// <summary>
        /// One deleteDisk flag covers every id in the array, so VMs needing different disk handling
        /// must go in separate calls.
        /// </summary>
        string DeleteVirtualMachine(Guid[] vmIdentifierList, bool deleteDisk);

        ManagerCollection EnumerateVirtualTop();

        /// <summary>
        /// Takes no scope argument, unlike the filtered enumerations below.
        /// </summary>
        MachineDetailCollection EnumerateVirtualMachine();

        /// <summary>
        /// The three template lookups differ only in the scope Guid: virtual manager, data center
        /// or VM server. Each returns a SoftwareDetail array.
        /// </summary>
        SoftwareDetail[] EnumerateTemplateByVitualManagerId(Guid virtualManagerIdentifier);

        SoftwareDetail[] EnumerateTemplateByDatacenterId(Guid datacenterIdentifier);

        SoftwareDetail[] EnumerateTemplateByVMServerId(Guid vmsIdentifier);

        /// <summary>
        /// Takes template identifiers as strings, while the template lookups above return
        /// SoftwareDetail and most other members take Guids, so callers must convert ids before
        /// deleting.
        /// </summary>
        string DeleteTemplate(string[] templateIdentifierList);

        /// <summary>
        /// Goes from a VM's machine Guid to the MachineDetail of the server that hosts it.
        /// </summary>
        MachineDetail GetVMServerMachineByVMMachineId(Guid machineIdentifier);

        /// <summary>
        /// Takes the VM model, the target server group, VM server and datastore ids, an array of
        /// server definition ids and a resource pool id, and returns a string result.
        /// </summary>
        string CreateVirtualMachine(Machine machineVM, Guid serverGroupIdentifier, Guid machineVmsIdentifier, Guid vmfsIdentifier, Guid[] serverDefinitionIdentifiers, Guid resourcePoolId);

        /// <summary>
        /// 表示をしているサーバグループを取得する。
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <returns>ServerGroupCollection object.</returns>
        ServerGroup GetGroupByMachineId(Guid machineIdentifier);

        /// <summary>
        /// 指定ServerGroup IDの完全パスを取得する。
        /// </summary>
        /// <param name="serverGroupIdentifier"></param>
        /// <returns></returns>
        string GetGroupFullPath(Guid serverGroupIdentifier);

        /// <summary>
        /// Filters managers by ManagerType rather than by id.
        /// </summary>
        ManagerCollection EnumerateManagerByManagerType(ManagerType managerType);

        /// <summary>
        /// The parameter is named for a virtual center, and the method returns the data centers as
        /// a PhysicalGroupCollection.
        /// </summary>
        PhysicalGroupCollection EnumerateDataCenterByManagerId(Guid virtualCenterIdentifier);

        /// <summary>
        /// Counterpart of GetVMServerMachineByVMMachineId: takes a VM server machine id and returns
        /// a MachineCollection.
        /// </summary>
        MachineCollection EnumerateMachineByVMServerMachineId(Guid machineIdentifier);

        string GetOSNameByMachineId(Guid machineIdentifier);

        ServerGroup GetGroupByServerDefinitionId(Guid serverDefinitionIdentifier);

        MachineCollection EnumerateMachineByType(MachineType type);
        
        /// <summary>
        /// Virtual Manager情報の同期を行う。
        /// VirtualManagerが増減した場合は、他のオブジェクトも増減する
        /// 
        /// 戻り値には、PlatformDefinitionの増減分も増減するために返す
        /// </summary>
        /// <param name="managerId"></param>
        /// <returns></returns>
        string CollectVirtualManagerById(Guid managerId);

        /// <summary>
        /// Parameterless counterpart of CollectVirtualManagerById, returning a string in the same
        /// way.
        /// </summary>
        string CollectVirtualManager();

        PhysicalGroup GetDataCenterByVMSId(Guid vmsId);

        /// <summary>
        /// The three movable VM server lookups take a VM server id, a data center id, or a host, VM
        /// model group and source VM server triple respectively. Each returns a
        /// MachineDetailCollection.
        /// </summary>
        MachineDetailCollection EnumerateMovableVMS(Guid vmsId);

        MachineDetailCollection EnumerateMovableVMSByDataCenterId(Guid dateCenterId);

        MachineDetailCollection EnumerateMovableVMSByServerGroupId(Guid hostIdentifier, Guid vmModelGroupIdentifier, Guid srcVMServerIdentifier);

        /// <summary>
        /// Diskを持つMachine(ex:PhysicalMachine, VirtualMachine)  のDiskDeviceのListを取得する。
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <returns></returns>
        DiskPartitionCollection EnumerateDiskPartitionByMachineId(Guid machineIdentifier);

        /// <summary>
        /// CreateVirtualMachine画面でDatastoreを表示する
        /// 
        /// rdmToLunはtrueの場合、RDMのときにグループのmodelGroupIdが5(Storage)のcontainer配下を取得する
        /// falseの場合、自身ののlastModelGroupId配下を取得する
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <param name="rdmToLun"></param>
        /// <returns></returns>
        DiskPartitionCollection EnumerateDiskPartitionByVirtualMachineId(Guid machineIdentifier, bool rdmToLun);

        /// <summary>
        /// Shares its signature with the two disk partition lookups above but has no rdmToLun
        /// switch.
        /// </summary>
        DiskPartitionCollection EnumerateDataStoreByMachineId(Guid machineIdentifier);

        /// <summary>
        /// Takes the VM server machine id and returns its DeviceVlanCollection. Compare
        /// GetDeviceVlanList, which scopes by ElementType instead.
        /// </summary>
        DeviceVlanCollection EnumerateDeviceVlanByVMServerId(Guid vmsMachineIdentifier);
        MachineCollection EnumerateVMServerByDataCenterId(Guid dataCenterIdentifier);
        /// <summary>
        /// Resolves the Manager from a VM server's machine id, while
        /// GetVirtualManagerByDataCenterId resolves from a data center.
        /// </summary>
        Manager GetVMServerManagerByVmsMachineId(Guid vmServerMachineIdentifier);

        /// <summary>
        /// CloneVirtualMachineAction
        /// </summary>
        /// <param name="machineName"></param>
        /// <param name="templateIdentifier"></param>
        /// <param name="vmsMachineIdentifier"></param>
        /// <param name="vmfsIdentifier"></param>
        /// <returns></returns>
        string CloneVirtualMachine(string machineName, Guid templateIdentifier, Guid vmsMachineIdentifier, Guid vmfsIdentifier);
        /// <summary>
        /// Takes the VM, the target VM server id, the uploaded directory and file contents, the
        /// file extension type, a machine profile and the upload ticket string, and returns a
        /// string.
        /// </summary>
        string ImportVirtualMachine(
            Machine vm,
            Guid vmServerMachineId,
            DirectoryContents dirContents,
            FileContents[] fileContents,
            FileExtensionType extension,
            MachineProfile machineProfile,
            string fileUploadTicket);
        /// <summary>
        /// Mirror of ImportVirtualMachine: takes a machine id, the extension type, a folder path
        /// and a download ticket string.
        /// </summary>
        string ExportVirtualMachine(
            Guid machineId,
            FileExtensionType extension,
            string folderPath,
            string fileDownloadTicket);
        /// <summary>
        /// Maps a FileExtensionType to the VirtualMachineFormat used for import and export.
        /// </summary>
        VirtualMachineFormat GetVirtualMachineFormatByType(FileExtensionType type);
        /// <summary>
        /// The bool selects whether the root password in templateDetail is applied too; UpdateImage
        /// uses the same pattern.
        /// </summary>
        void UpdateSoftwareDetail(SoftwareDetail templateDetail, bool isUpdateRootPassword);
        /// <summary>
        /// Returns nothing, so a caller has no id or status from this call and must look the data
        /// center up afterwards.
        /// </summary>
        void CreateDataCenter(PhysicalGroup dataCenter, Guid managerIdentifier);

        /// <summary>
        /// DataCenterから仮想Managerを取得する
        /// 
        /// </summary>
        /// <param name="dataCenterIdentifier"></param>
        Manager GetVirtualManagerByDataCenterId(Guid dataCenterIdentifier);

        TimeZoneInformation[] EnumerateTimeZones();

        /// <summary>
        /// Looks a time zone up by its display string rather than an id, so the string must match
        /// what EnumerateTimeZones supplies.
        /// </summary>
        TimeZoneInformation GetTimeZoneByDisplay(string display);

        /// <summary>
        /// Add VM Server to PlatformDefinition.
        /// </summary>
        /// <param name="vmsManager"></param>
        /// <param name="dataCenterIdentifier"></param>
        /// <returns></returns>
        string AddVMServer(Manager vmsManager, Guid dataCenterIdentifier);

        /// <summary>
        /// Delete VM Servers from PlatformDefinition.
        /// </summary>
        /// <param name="vmsMachineIdentifierList"></param>
        /// <returns></returns>
        string DeleteVMServers(Guid[] vmsMachineIdentifierList);

        /// <summary>
        /// PlatformDefinition上のVMServersの配置先DataCenterを変更する。
        /// </summary>
        /// <param name="vmsMachineIdentifierList"></param>
        /// <param name="sourceDataCenterIdentifier"></param>
        /// <param name="destinationDataCenterIdentifier"></param>
        /// <returns></returns>
        string MoveVMServers(Guid[] vmsMachineIdentifierList, Guid sourceDataCenterIdentifier, Guid destinationDataCenterIdentifier);

        /// <summary>
        /// Resolves a Manager from a whole SoftwareDetail object rather than a Guid.
        /// </summary>
        Manager GetVirtualManagerBySoftwareDetail(SoftwareDetail softwareDetail);

        /// <summary>
        /// Connect to virtual machine server.
        /// If login is succeed, the connecting is succeed.
        /// </summary>
        /// <param name="vmsMachineIdentifierList"></param>
        /// <returns></returns>
        string ConnectVirtualMachineServer(Guid[] vmsMachineIdentifierList);

        /// <summary>
        /// Returns the snapshots of one machine as an array; the snapshot methods below name a
        /// snapshot by string.
        /// </summary>
        Snapshot[] EnumerateSnapshotByMachineId(Guid machineId);

        /// <summary>
        /// Maps each ScenarioImage of the template, by software id, to an int value.
        /// </summary>
        Dictionary<ScenarioImage, int> EnumerateScenarioImageOfTemplate(Guid softwareId);

        /// <summary>
        /// テンプレートの指定サーバ上のコンテナから
        /// 指定イメージをスナップショットの一覧から作成した
        /// イメージ名を取得する
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="softwareId"></param>
        /// <returns></returns>
        string GetDefaultImageName(Guid machineId, Guid softwareId);

        /// <summary>
        /// snapshotを作成する
        /// </summary>
        /// <param name="machineIds"></param>
        /// <param name="snapshot"></param>
        /// <returns></returns>
        string CreateSnapshot(Guid[] machineIds, Snapshot snapshot);

        /// <summary>
        /// snapshot削除
        /// </summary>
        /// <param name="vmIdentifier"></param>
        /// <returns></returns>
        string DeleteAllSnapshot(Guid vmIdentifier);

        /// <summary>
        /// スナップショットを削除する
        /// </summary>
        /// <param name="vmIdentifier"></param>
        /// <param name="snapshotNames"></param>
        /// <returns></returns>
        string DeleteSnapshot(Guid vmIdentifier, string[] snapshotNames);

        /// <summary>
        /// スナップショットに状態を復元させる
        /// </summary>
        /// <param name="vmIdentifier"></param>
        /// <param name="snapshotName"></param>
        /// <returns></returns>
        string RevertSnapshot(Guid vmIdentifier, string snapshotName);

        /// <summary>
        /// snapshotのメモ等を修正する
        /// </summary>
        /// <param name="vmIdentifier"></param>
        /// <param name="oldName"></param>
        /// <param name="snapshot"></param>
        /// <returns></returns>
        string UpdateSnapshot(Guid vmIdentifier, string oldName, Snapshot snapshot);

        /// <summary>
        /// Looks one snapshot up by VM id and name, the same pair that RevertSnapshot and
        /// DeleteSnapshot use.
        /// </summary>
        Snapshot QuerySnapshot(Guid vmIdentifier, string snapshotName);

        /// <summary>
        /// Looks up a ScenarioImage by its Guid, the id kind that DeleteImage and the clone queries
        /// take.
        /// </summary>
        ScenarioImage QueryScenarioImage(Guid imageGuid);

        /// <summary>
        /// Takes the owning software id along with the image ids, so all images in one call must
        /// belong to the same template.
        /// </summary>
        string DeleteImage(Guid softwareId, Guid[] scenarioImageIds);
        /// <summary>
        /// Returns the differential clone VMs of one scenario image as a MachineDetail array.
        /// </summary>
        MachineDetail[] EnumerateDifferentialCloneVMByScenarioImageId(Guid imageGuid);
        /// <summary>
        /// Takes the template id, the image, the disk partition, VM server and master VM ids, and
        /// an isDefault flag, and returns a String.
        /// </summary>
        String AddeImage(
            Guid template,
            ScenarioImage ScenarioImage,
            Guid diskPartionIdentifier,
            Guid vmServerIdentifier,
            Guid masterVmId,
            bool isDefault);
        /// <summary>
        /// Returns the master replica's MachineDetail for one scenario image id.
        /// </summary>
        MachineDetail GetMasterReplicaMachineDetailByScenarioImageId(Guid scenarioImageId);
        /// <summary>
        /// Returns an int count for one scenario image id.
        /// </summary>
        int GetDifferetialCloneInstalledCount(Guid scenarioImageid);
        /// <summary>
        /// Takes the software id and the image id together, so the image must belong to that
        /// template.
        /// </summary>
        void ChangeDefaultImage(Guid softwareId, Guid imageId);
        /// <summary>
        /// Get takes a modelId that SetMachineProfile does not, so a profile read under one model
        /// is written back by type and target only.
        /// </summary>
        MachineProfile GetMachineProfile(ElementType type, Guid targetId, Guid modelId);
        void SetMachineProfile(ElementType type, Guid targetId, MachineProfile machineProfile);

        /// <summary>
        /// DeviceVlanを取得する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="targetId"></param>
        /// <param name="modelId"></param>
        /// <returns></returns>
        DeviceVlanCollection GetDeviceVlanList(ElementType type, Guid targetId, Guid modelId);

        /// <summary>
        /// Datastoreを取得する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="targetId"></param>
        /// <param name="modelId"></param>
        /// <returns></returns>
        DiskPartitionCollection GetDatastoreList(ElementType type, Guid targetId, Guid modelId);

        /// <summary>
        /// Applies one MachineProfile to every machine id in the array.
        /// </summary>
        string ChangeMachineConfiguration(Guid[] machineIds, MachineProfile machineProfile);

        /// <summary>
        /// VMを停止し削除する
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="machineIdList"></param>
        /// <param name="isDeleteDisk"></param>
        void DeleteRunningVirtualMachines(Guid groupId, Guid[] machineIdList, bool isDeleteDisk);

        /// <summary>
        /// Lists datastore details for one VM server; QueryDatastoreDetail narrows this to one disk
        /// id.
        /// </summary>
        DatastoreDetail[] EnumerateDatastoreDetailByVMServerMachineId(Guid vmsId);

        DatastoreDetail QueryDatastoreDetail(Guid vmsMachineId, Guid diskId);

        /// <summary>
        /// Takes a whole DatastoreDetail, so callers usually read one first with a query method and
        /// change it.
        /// </summary>
        void UpdateDatastoreDetail(DatastoreDetail datastoreDetail);

        /// <summary>
        /// Scopes by sub group id and ElementType. The setting methods below identify a datastore
        /// by name and target id.
        /// </summary>
        DatastoreDetail[] EnumerateDatastoreSettingInfo(Guid subGroupId, ElementType elementType);

        /// <summary>
        /// Writes an array of settings for one type and target pair; QueryDatastoreSetting and
        /// DeleteDatastoreSetting then find entries by datastore name.
        /// </summary>
        void UpdateDatastoreSetting(ElementType type, Guid targetId, DatastoreSetting[] datastoreSettings);

        DatastoreSetting QueryDatastoreSetting(string datastoreName, Guid targetId, ElementType elementType);

        void DeleteDatastoreSetting(string[] datastoreNames, Guid targetId, ElementType elementType);

        DatastoreDetail QueryDatastoreDetailByDatastoreId(Guid datastoreId);

        /// <summary>
        /// Lists files under folderPath in one datastore, keyed by manager id. The ranged and
        /// option variants further down key by VM server id with a ticket instead.
        /// </summary>
        DatastoreFile[] EnumerateDatastoreFileByFolderPath(Guid managerId, Guid datastoreId, string folderPath);

        /// <summary>
        /// Both lookups map each requested disk partition id to a MachineDetail array and share one
        /// signature. They differ only by the SystemDisk suffix in the name.
        /// </summary>
        Dictionary<Guid, MachineDetail[]> EnumerateVirtualMachineByDiskPartitionId(Guid[] diskpartitionIds);

        Dictionary<Guid, MachineDetail[]> EnumerateVirtualMachineByDiskPartitionIdBySystemDisk(Guid[] diskpartitionIds);

        /// <summary>
        /// Takes the same manager, datastore and folder triple as the listing method, plus the
        /// DatastoreFile entries to delete.
        /// </summary>
        void DeleteDatastoreFile(Guid managerId, Guid datastoreId, string folderPath, DatastoreFile[] files);

        /// <summary>
        /// Takes the new machine model, the source VM id, and the destination VM server and
        /// datastore ids.
        /// </summary>
        void CopyVirtualMachine(Machine CopyMachine, Guid SourceVMId, Guid DestinationVMSId,Guid DatastorageId);

        /// <summary>
        /// Returns templates for a VM server as SoftwareDetail, like EnumerateTemplateByVMServerId,
        /// differing only in the Available part of the name.
        /// </summary>
        SoftwareDetail[] EnumerateAvailableTemplateByVMServerId(Guid vmserverId);

        /// <summary>
        /// These three summaries all scope by an ElementType and target Guid. The resource and
        /// performance forms return dictionaries keyed by MachineDetail.
        /// </summary>
        VMSummary[] EnumerateVMSummary(ElementType type, Guid targetId);

        Dictionary<MachineDetail, MachineProfile> EnumerateVMResourceInfo(ElementType type, Guid targetId);

        Dictionary<MachineDetail, MachineSummary> EnumerateVMPerformanceInfo(ElementType type, Guid targetId);

        /// <summary>
        /// Filters OS name entries by OperatingSystemType. The int osCode parameters below take
        /// such a code.
        /// </summary>
        OsNameInformation[] EnumerateOsNameInformation(OperatingSystemType type);

        /// <summary>
        /// Acts on a whole array of machine ids and returns nothing.
        /// </summary>
        void ForceResetMachine(Guid[] machineIdList);

        DeviceSlotInformation[] EnumerateDeviceSlots(Guid machineId);

        /// <summary>
        /// EnumerateDeviceSlots scopes by machine, while this form uses the type, target and model
        /// triple of the profile methods.
        /// </summary>
        DeviceSlotInformation[] GetDeviceSlotInformation(ElementType type, Guid targetId, Guid modelId);

        void UpdateImage(
            ScenarioImage scenarioImage,
            bool isUpdateRootPassword);

        /// <summary>
        /// Both ISO listings take the same host, VM model, resource pool and VM server ids. They
        /// differ only in the WithVmAgent suffix.
        /// </summary>
        DatastoreFile[] EnumerateISODatastoreFile(Guid hostId, Guid vmModelId, Guid resourcePoolId, Guid vmsMachineId);

        DatastoreFile[] EnumerateISODatastoreFileWithVmAgent(Guid hostId, Guid vmModelId, Guid resourcePoolId, Guid vmsMachineId);

        /// <summary>
        /// Takes the VM, its VM server id, a profile and an int OS code, and returns nothing.
        /// </summary>
        void CreateEmptyVirtualMachine(Machine vm, Guid vmsId, MachineProfile profile, int osCode);

        /// <summary>
        /// Extends CreateVirtualMachine's parameters with an OS name code and image files.
        /// </summary>
        void CreateEmptyMachineToGroup(
            Machine vm, 
            Guid serverGroupId, 
            Guid machineVmsId, 
            Guid vmfsId, 
            Guid[] serverDefinitionIds, 
            Guid resourcePoolId, 
            int osNameCode,
            DatastoreFile[] imageFiles);

        /// <summary>
        /// The widest creation call: a group id, host definition, host count, tag, manual flag, OS
        /// code, image files, service profile, machine profile and template ids, network profiles,
        /// custom profile and the shared upload parameter set.
        /// </summary>
        void CreateEmptyVMWithProfile(
            Guid groupId, 
            ServerDefinition host, 
            int hostCount, 
            string tag,
            bool isManual, 
            int osCodeNumber,
            DatastoreFile[] imageFiles, 
            ServiceProfile serviceProfile,
            Guid machineProfileId, 
            Guid templeteId,
            NetworkProfile[] networkProfiles, 
            CustomProfile customProfile,
            DirectoryContents dirContents, 
            FileContents[] fileContents, 
            FileExtensionType extension,
            string fileUploadTicket);

        /// <summary>
        /// ImportAndAssignVirtualMachine and ImportVirtualMachineToGroup have identical signatures,
        /// so only the method name decides which one runs.
        /// </summary>
        string ImportAndAssignVirtualMachine(
            Machine vm, 
            Guid serverGroupId, 
            Guid vmServerMachineId,
            Guid datastoreId, 
            Guid[] serverDefinitionId, 
            Guid resourcePoolId,
            DirectoryContents dirContents, 
            FileContents[] fileContents, 
            FileExtensionType extension,
            string fileUploadTicket);

        string ImportVirtualMachineToGroup(
            Machine vm,
            Guid serverGroupId,
            Guid vmServerMachineId,
            Guid datastoreId,
            Guid[] serverDefinitionId,
            Guid resourcePoolId,
            DirectoryContents dirContents, 
            FileContents[] fileContents, 
            FileExtensionType extension,
            string fileUploadTicket);

        /// <summary>
        /// Returns an int; the two paged file listings below each take an int ticket.
        /// </summary>
        int GetTicketForDatastoreFile();

        /// <summary>
        /// Pages through a folder: startIndex and maxCount select a slice, for example startIndex
        /// 100 and maxCount 50 asks for the fifty entries after the first hundred.
        /// </summary>
        DatastoreFile[] EnumerateDatastoreFileByFolderPathWithRange(
            Guid vmsId,
            Guid datastoreId,
            string folderPath,
            int startIndex,
            int maxCount,
            int ticket);

        /// <summary>
        /// Uses a FileSearchOption instead of index and count, with the same ticket parameter.
        /// </summary>
        DatastoreFile[] EnumerateDatastoreFileByFolderPathWithOption(
            Guid vmsId,
            Guid datastoreId,
            string path,
            FileSearchOption option,
            int ticket);

        /// <summary>
        /// Returns an IEnumerable rather than an array, so results may be read lazily.
        /// </summary>
        IEnumerable<VirtualNetworkScope> EnumerateVxlanScope(Guid serverId);

        VirtualNetworkScope QueryVirtualNetworkScope(Guid scopeId);

        /// <summary>
        /// Takes one OverlayVlanSetting and returns nothing; DeleteVxlan removes one by Guid.
        /// </summary>
        void CreateVxlan(OverlayVlanSetting vxlanSetting);

        void DeleteVxlan(Guid vxlanId);

        /// <summary>
        /// Returns the custom properties of one VM as an array.
        /// </summary>
        CustomProperty[] EnumerateCustomPropertyOfVirtualMachine(Guid vmId);
    }
}
