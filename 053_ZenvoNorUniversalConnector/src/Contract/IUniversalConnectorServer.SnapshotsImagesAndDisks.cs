// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.SnapshotsImagesAndDisks.cs serves, with its signatures and its usings; generated from that piece.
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
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CreateSnapshot(Guid[] machineIds, Model.Snapshot snapshot);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CreateSnapshotWithInfo(Guid[] machineIds, Model.Snapshot snapshot, Dictionary<string, int> info);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.Snapshot QuerySnapshot(Guid machineId, string snapshotName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<Model.Snapshot> EnumerateSnapshotByMachineId(Guid machineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string UpdateSnapshot(Guid machineId, string oldSnapshotName, Model.Snapshot newSnapshot);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteSnapshot(Guid machineId, List<string> snapshotNameList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string RevertToSnapshot(Guid machineId, string snapshotName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string RevertToSnapshotWithInfo(Guid machineId, string snapshotName, Dictionary<string, int> info);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string AddImage(Guid softwareId, Model.ScenarioImage scenarioImage, Guid diskPartitionId, Guid vmsMachineId, Guid masterVmId, bool isDefault);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteImage(Guid softwareId, IEnumerable<Guid> scenarioImageIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.ScenarioImage QueryScenarioImage(Guid scenarioImageId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Model.ScenarioImage, int> EnumerateScenarioImageOfTemplate(Guid softwareId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ChangeDefaultImage(Guid softwareId, Guid scenarioImageId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateImage(Model.ScenarioImage scenarioImage, bool isUpdateRootPassword);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ScenarioImageCollection EnumerateBackupImage();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateBackupImage(Model.ScenarioImage scenarioImage);

        [OperationContract]
        void SetBackupImageType(BackupImageType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ScenarioImageCollection EnumerateBackupImageByMachineId(Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ScenarioImageCollection EnumerateBackupImageBySoftwareId(Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        BackupRestoreOptionDetail GetBackupRestoreOption(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateBackupRestoreOption(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint, string backupRestoreOption);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<Model.DeployHistory> EnumerateDeployHistoryByMachineId(Guid machineId, bool allFlag);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteDeployHistory(ElementType targetType, List<Guid> targetIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DataAccess.SoftwareDetail> EnumerateSoftwareDetail();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, List<Model.InstalledSoftware>> EnumerateVMMachineInstalledSoftwareByVMServerId(Guid vmsMachineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, List<Model.InstalledSoftware>> EnumerateInstalledSoftwareByMachineIds(Guid[] machineIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DataAccess.SoftwareDetail> EnumerateSoftwareDetailByDiskPartitionId(Guid diskPartitionId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DataAccess.SoftwareDetail> EnumerateAvailableTemplateByVMServerId(Guid vmserverId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DataAccess.SoftwareDetail> EnumerateAvailableTemplateByGroupId(Guid groupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        SoftwareCommandOptionDetail EnumerateCommandOptions(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateCommandOptions(Guid targetId, SoftwareCommandOptionDetail softwareCommandOptionDetail);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, SoftwareCommandOptionDetail> EnumerateOptionBySoftwareIds(IEnumerable<Guid> softwareIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateFilePermission(List<Model.DeployFilePermission> deployFilePermissionList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.DeployFilePermission GetFilePermission(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint);

        [OperationContract]
        void SetPermissionMode(PermissionMode permissionMode);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, Model.ScenarioSetting> EnumerateBackupRestoreSettingByMachineIds(List<Guid> machineIds, ScenarioPoint scenarioPoint);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<string> EnumerateSysPrepFilePath(ElementType type, Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<Model.ScenarioAssignment> EnumerateScenarioAssignment(Guid targetSoftwareId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ReleaseSoftware(List<Model.ScenarioRelation> targetRelationList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ExportTemplate(ExportTemplateSpec spec);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ImportTemplate(ImportTemplateSpec spec);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ChangeDiskVolumeManagedStatus(ManagedStatus managedStatus, Guid[] targetIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ChangeDiskVolumeSharedFlag(bool sharedFlag, Guid[] targetIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.DiskVolume QueryDiskVolume(Guid diskVolumeIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdAndManaged(Guid diskArrayIdentifier, ManagedStatus managedStatus);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DiskVolumeCollection EnumerateDiskVolumeOfDiskController(Model.DiskController diskController);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ChangeDiskArrayManagedStatus(ManagedStatus managedStatus, Guid[] targetIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.DiskArray QueryDiskArray(Guid diskArrayIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DiskArrayCollection EnumerateDiskArray();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.DiskArray GetDiskArrayOfDiskVolume(Model.DiskVolume diskVolume);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Model.DiskArray GetDiskArrayByDiskControllerId(Guid diskControllerIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CreateDiskArray(Model.DiskArray diskArray, Guid managerId);
    }
}
