// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.36.cs serves, with its signatures and its usings; generated from that piece.
namespace ZenvoNor.UniversalConnector {
    #region using

    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using System.Text;
    using System.Threading;
    using ZenvoNor.Core;
    using ZenvoNor.DataAccess;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;
    using Model = ZenvoNor.Model;
    using BackupRestoreOptionDetail = ZenvoNor.Model.BackupRestoreOptionDetail;
    using System.Net;
    using System.Globalization;

    #endregion
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        string CreateSnapshot(Guid[] machineIds, Model.Snapshot snapshot);

        [OperationContract]
        string CreateSnapshotWithInfo(Guid[] machineIds, Model.Snapshot snapshot, Dictionary<string, int> info);

        [OperationContract]
        Model.Snapshot QuerySnapshot(Guid machineId, string snapshotName);

        [OperationContract]
        IEnumerable<Model.Snapshot> EnumerateSnapshotByMachineId(Guid machineId);

        [OperationContract]
        string UpdateSnapshot(Guid machineId, string oldSnapshotName, Model.Snapshot newSnapshot);

        [OperationContract]
        string DeleteSnapshot(Guid machineId, List<string> snapshotNameList);

        [OperationContract]
        string RevertToSnapshot(Guid machineId, string snapshotName);

        [OperationContract]
        string RevertToSnapshotWithInfo(Guid machineId, string snapshotName, Dictionary<string, int> info);

        [OperationContract]
        string AddImage(Guid softwareId, Model.ScenarioImage scenarioImage, Guid diskPartitionId, Guid vmsMachineId, Guid masterVmId, bool isDefault);

        [OperationContract]
        string DeleteImage(Guid softwareId, IEnumerable<Guid> scenarioImageIds);

        [OperationContract]
        Model.ScenarioImage QueryScenarioImage(Guid scenarioImageId);

        [OperationContract]
        Dictionary<Model.ScenarioImage, int> EnumerateScenarioImageOfTemplate(Guid softwareId);

        [OperationContract]
        void ChangeDefaultImage(Guid softwareId, Guid scenarioImageId);

        [OperationContract]
        void UpdateImage(Model.ScenarioImage scenarioImage, bool isUpdateRootPassword);

        [OperationContract]
        ScenarioImageCollection EnumerateBackupImage();

        [OperationContract]
        void UpdateBackupImage(Model.ScenarioImage scenarioImage);

        [OperationContract]
        void SetBackupImageType(BackupImageType type);

        [OperationContract]
        ScenarioImageCollection EnumerateBackupImageByMachineId(Guid targetId);

        [OperationContract]
        ScenarioImageCollection EnumerateBackupImageBySoftwareId(Guid targetId);

        [OperationContract]
        BackupRestoreOptionDetail GetBackupRestoreOption(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint);

        [OperationContract]
        void UpdateBackupRestoreOption(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint, string backupRestoreOption);

        [OperationContract]
        IEnumerable<Model.DeployHistory> EnumerateDeployHistoryByMachineId(Guid machineId, bool allFlag);

        [OperationContract]
        void DeleteDeployHistory(ElementType targetType, List<Guid> targetIds);

        [OperationContract]
        IEnumerable<DataAccess.SoftwareDetail> EnumerateSoftwareDetail();

        [OperationContract]
        Dictionary<Guid, List<Model.InstalledSoftware>> EnumerateVMMachineInstalledSoftwareByVMServerId(Guid vmsMachineId);

        [OperationContract]
        Dictionary<Guid, List<Model.InstalledSoftware>> EnumerateInstalledSoftwareByMachineIds(Guid[] machineIds);

        [OperationContract]
        IEnumerable<DataAccess.SoftwareDetail> EnumerateSoftwareDetailByDiskPartitionId(Guid diskPartitionId);

        [OperationContract]
        IEnumerable<DataAccess.SoftwareDetail> EnumerateAvailableTemplateByVMServerId(Guid vmserverId);

        [OperationContract]
        IEnumerable<DataAccess.SoftwareDetail> EnumerateAvailableTemplateByGroupId(Guid groupId);

        [OperationContract]
        SoftwareCommandOptionDetail EnumerateCommandOptions(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint);

        [OperationContract]
        void UpdateCommandOptions(Guid targetId, SoftwareCommandOptionDetail softwareCommandOptionDetail);

        [OperationContract]
        Dictionary<Guid, SoftwareCommandOptionDetail> EnumerateOptionBySoftwareIds(IEnumerable<Guid> softwareIds);

        [OperationContract]
        void UpdateFilePermission(List<Model.DeployFilePermission> deployFilePermissionList);

        [OperationContract]
        Model.DeployFilePermission GetFilePermission(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint);

        [OperationContract]
        void SetPermissionMode(PermissionMode permissionMode);

        [OperationContract]
        Dictionary<Guid, Model.ScenarioSetting> EnumerateBackupRestoreSettingByMachineIds(List<Guid> machineIds, ScenarioPoint scenarioPoint);

        [OperationContract]
        IEnumerable<string> EnumerateSysPrepFilePath(ElementType type, Guid targetId);

        [OperationContract]
        List<Model.ScenarioAssignment> EnumerateScenarioAssignment(Guid targetSoftwareId);

        [OperationContract]
        void ReleaseSoftware(List<Model.ScenarioRelation> targetRelationList);

        [OperationContract]
        string ExportTemplate(ExportTemplateSpec spec);

        [OperationContract]
        string ImportTemplate(ImportTemplateSpec spec);

        [OperationContract]
        void ChangeDiskVolumeManagedStatus(ManagedStatus managedStatus, Guid[] targetIdentifier);

        [OperationContract]
        void ChangeDiskVolumeSharedFlag(bool sharedFlag, Guid[] targetIdentifier);

        [OperationContract]
        Model.DiskVolume QueryDiskVolume(Guid diskVolumeIdentifier);

        [OperationContract]
        DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdAndManaged(Guid diskArrayIdentifier, ManagedStatus managedStatus);

        [OperationContract]
        DiskVolumeCollection EnumerateDiskVolumeOfDiskController(Model.DiskController diskController);

        [OperationContract]
        void ChangeDiskArrayManagedStatus(ManagedStatus managedStatus, Guid[] targetIdentifier);

        [OperationContract]
        Model.DiskArray QueryDiskArray(Guid diskArrayIdentifier);

        [OperationContract]
        DiskArrayCollection EnumerateDiskArray();

        [OperationContract]
        Model.DiskArray GetDiskArrayOfDiskVolume(Model.DiskVolume diskVolume);

        [OperationContract]
        Model.DiskArray GetDiskArrayByDiskControllerId(Guid diskControllerIdentifier);

        [OperationContract]
        string CreateDiskArray(Model.DiskArray diskArray, Guid managerId);
    }
}
