/*
 * Exposes snapshot, scenario image, backup image, deployment history, template, command option,
 * file permission and disk storage operations on the connector server. Most public methods build a
 * per-operation object from their arguments, call its Invoke and return its result, so validation,
 * authorization and errors come from that object. The disk volume and disk array methods work
 * inline instead: each runs a delegate through TryInvokeUsers for reads or TryInvokeAdministrators
 * for changes, and reads or writes through DataAccess helpers or a Cmdb transaction.
 * CreateDiskArray runs in two steps: it registers the array through ActionOrder under a lock on
 * the class type, then starts storage collection for the manager it looked up in the first step.
 */
namespace ZenvoNor.UniversalConnector {
    using BackupRestoreOptionDetail = ZenvoNor.Model.BackupRestoreOptionDetail;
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
    using System.Net;
    using System.Globalization;

    #endregion

    /// <summary>
    /// 共通インターフェーススタブ定義クラスです。
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable {
        #region << Private/Protected Field >>

        /// <summary>
        /// アクセス権情報を返却します。<br />
        /// <br />
        /// [備考]<br />
        /// DB上にアクセス権情報が存在しない場合、SCapImageの情報を取得します。<br />
        /// </summary>
        private Model.DeployFilePermission GetDeployFileInfo(Guid targetId, DataAccess.SoftwareDetail software) {
            // Starts as null. It is returned unchanged when the software is not an application
            // patch, or when neither the per-target lookup nor the image lookup finds a record.
            Model.DeployFilePermission deployFilePermission = null;

            // Bitwise flag test. A Type that combines ApplicationPatch with other flags keeps the
            // ApplicationPatch bit after the AND and passes. A Type without that bit gives zero,
            // which differs from ApplicationPatch, so the method returns null without opening a
            // transaction.
            if ((software.Type & ScenarioType.ApplicationPatch) != ScenarioType.ApplicationPatch) {
                return deployFilePermission;
            }

            // Both lookups share this one transaction and DAO. The transaction is disposed when
            // the block ends, whichever lookup produced the result.
            using (Transaction tran = Cmdb.Default.GetTransaction()) {
                ConfigurationManagement.Dao.DeployFilePermission filePermissionDao = tran.GetDao<ConfigurationManagement.Dao.DeployFilePermission>();
                // First try is the record for this exact target, scenario point and software
                // identifier.
                deployFilePermission = filePermissionDao.Read(targetId, software.ScenarioPoint, software.Identifier);

                if (deployFilePermission == null) {
                    // Fallback: the permission record stored for the software's scenario image.
                    deployFilePermission = filePermissionDao.Read(software.ScenarioImage);

                    if (deployFilePermission != null) {
                        // The image record is turned into a record for this target. Its identifier
                        // is cleared to Guid.Empty and its target and scenario point are
                        // overwritten, so the caller never sees the image's own keys. Only the
                        // in-memory object is changed here; nothing is written back.
                        deployFilePermission.Identifier = Guid.Empty;
                        deployFilePermission.TargetId = targetId;
                        deployFilePermission.ScenarioPoint = software.ScenarioPoint;
                    }
                }
            }

            // The result is one of three things: the per-target record, the rewritten image
            // record, or null.
            return deployFilePermission;
        }


        /// <summary>
        /// パスワードとして妥当かどうかを返します。
        /// </summary>
        private bool IsValidPassword(string password) {
            // Null or empty passwords count as valid. A non-empty password is invalid only when
            // Utility.IsFreeString rejects it against a pattern that allows 0 to 256 characters
            // and no double quote or comma. For example, "a,b" cannot match that pattern because
            // of its comma.
            if (!string.IsNullOrEmpty(password) &&
                !Utility.IsFreeString(password, "^[^\",]{0,256}$")) {
                return false;
            }

            return true;
        }


        #endregion

        #region << Public Method >>

        /// <summary>
        /// ソフトウェアのスナップショットを任意の仮想サーバから作成します。
        /// </summary>
        [API(Outline = "CreateSnapshot")]
        public string CreateSnapshot(Guid[] machineIds, Model.Snapshot snapshot) {
            // Passes null as the info-request argument. CreateSnapshotWithInfo is the same call
            // with the caller's dictionary. Both return the string that the command object's
            // Invoke produces, and any exception from Invoke propagates out of this method.
            CreateSnapshot p_obj = new CreateSnapshot(machineIds, snapshot, null);
            return p_obj.Invoke();
        }

        /// <summary>
        /// ソフトウェアのスナップショットを任意の仮想サーバから作成します。
        /// </summary>
        /// <remarks>
        /// 情報を管理サーバから取得し、Membersに設定します。
        /// </remarks>
        /// <param name="machineIds">仮想サーバ識別子の配列</param>
        /// <param name="snapshot">スナップショット指定情報</param>
        /// <param name="info">情報取得要求を含んだリスト</param>
        /// <returns>ジョブ識別子</returns>
        [API(Outline = "CreateSnapshot")]
        public string CreateSnapshotWithInfo(Guid[] machineIds, Model.Snapshot snapshot, Dictionary<string, int> info) {
            // Same as CreateSnapshot except that the info dictionary reaches the command object.
            // Per the remarks, it asks for information to be gathered from the management server.
            CreateSnapshot p_obj = new CreateSnapshot(machineIds, snapshot, info);
            return p_obj.Invoke();
        }

        /// <summary>
        /// ソフトウェアのスナップショットを任意の仮想サーバから取得します。
        /// </summary>
        public Model.Snapshot QuerySnapshot(Guid machineId, string snapshotName) {
            // Returns whatever QuerySnapshot.Invoke returns for this machine and snapshot name,
            // including null if that is what it yields.
            QuerySnapshot p_obj = new QuerySnapshot(machineId, snapshotName);
            return p_obj.Invoke();
        }

        /// <summary>
        /// ソフトウェアの指定仮想サーバに対するスナップショットを取得します。<br />
        /// </summary>
        public IEnumerable<Model.Snapshot> EnumerateSnapshotByMachineId(Guid machineId) {
            // Thin wrapper. The enumeration comes from the command object as is.
            EnumerateSnapshotByMachineId p_obj = new EnumerateSnapshotByMachineId(machineId);
            return p_obj.Invoke();
        }

        /// <summary>
        /// ソフトウェアのスナップショットを任意の仮想サーバから更新します。
        /// </summary>
        [API(Outline = "UpdateSnapshot")]
        public string UpdateSnapshot(Guid machineId, string oldSnapshotName, Model.Snapshot newSnapshot) {
            // The old name identifies the snapshot to change, and newSnapshot carries the
            // replacement values.
            UpdateSnapshot p_obj = new UpdateSnapshot(machineId, oldSnapshotName, newSnapshot);
            return p_obj.Invoke();
        }

        /// <summary>
        /// ソフトウェアのスナップショットを任意の仮想サーバから削除します。
        /// </summary>
        [API(Outline = "DeleteSnapshot")]
        public string DeleteSnapshot(Guid machineId, List<string> snapshotNameList) {
            // The whole name list goes to a single command object, so all the deletions share one
            // Invoke call and one returned string.
            DeleteSnapshot p_obj = new DeleteSnapshot(machineId, snapshotNameList);
            return p_obj.Invoke();
        }

        /// <summary>
        /// 仮想マシンを以前のスナップショットに復元します。
        /// </summary>
        [API(Outline = "RevertToSnapshot")]
        public string RevertToSnapshot(Guid machineId, string snapshotName) {
            // Passes null info. RevertToSnapshotWithInfo below differs only by forwarding the
            // caller's dictionary.
            RevertToSnapshot p_obj = new RevertToSnapshot(machineId, snapshotName, null);
            return p_obj.Invoke();
        }

        /// <summary>
        /// スナップショットの復元を要求します。
        /// </summary>
        /// <remarks>
        /// スナップショットの復元を行います(情報取得要求付き)。<br />
        /// </remarks>
        /// <param name="machineId">仮想サーバ識別子</param>
        /// <param name="snapshotName">スナップショット名称</param>
        /// <param name="info">情報取得要求を含んだリスト</param>
        /// <returns>ジョブ識別子</returns>
        [API(Outline = "RevertToSnapshot")]
        public string RevertToSnapshotWithInfo(Guid machineId, string snapshotName, Dictionary<string, int> info) {
            RevertToSnapshot p_obj = new RevertToSnapshot(machineId, snapshotName, info);
            return p_obj.Invoke();
        }

        /// <summary>
        /// イメージを追加登録します。
        /// </summary>
        [API(Outline = "AddImage")]
        public string AddImage(Guid softwareId, Model.ScenarioImage scenarioImage,
                               Guid diskPartitionId, Guid vmsMachineId, Guid masterVmId, bool isDefault) {
            // Every identifier and the isDefault flag go to the AddImage command unchanged. This
            // method does no checks of its own.
            AddImage p_obj = new AddImage(softwareId, scenarioImage, diskPartitionId, vmsMachineId, masterVmId, isDefault);
            return p_obj.Invoke();
        }

        /// <summary>
        /// イメージの登録を削除します。
        /// </summary>
        [API(Outline = "DeleteImage")]
        public string DeleteImage(Guid softwareId, IEnumerable<Guid> scenarioImageIds) {
            // All the image identifiers go to one DeleteImage command, which returns one string.
            DeleteImage p_obj = new DeleteImage(softwareId, scenarioImageIds);
            return p_obj.Invoke();
        }

        /// <summary>
        /// ソフトウェアのイメージ情報を取得します。
        /// </summary>
        public Model.ScenarioImage QueryScenarioImage(Guid scenarioImageId) {
            QueryScenarioImage p_obj = new QueryScenarioImage(scenarioImageId);
            return p_obj.Invoke();
        }

        /// <summary>
        /// テンプレートのイメージ情報を取得します。
        /// </summary>
        public Dictionary<Model.ScenarioImage, int> EnumerateScenarioImageOfTemplate(Guid softwareId) {
            // The returned dictionary maps each image to an int, as produced by the command
            // object.
            EnumerateScenarioImageOfTemplate p_obj = new EnumerateScenarioImageOfTemplate(softwareId);
            return p_obj.Invoke();
        }

        /// <summary>
        /// 指定テンプレートのイメージの内、デフォルトとされているイメージを指定のイメージのみに再設定します。
        /// </summary>
        public void ChangeDefaultImage(Guid softwareId, Guid scenarioImageId) {
            // Invoke's outcome is not passed back, so callers learn of failure only through an
            // exception.
            ChangeDefaultImage p_obj = new ChangeDefaultImage(softwareId, scenarioImageId);
            p_obj.Invoke();
        }

        /// <summary>
        /// 指定のイメージに対して、設備仕様および管理者パスワードの変更を行います。
        /// </summary>
        /// <param name="scenarioImage">変更対象のイメージ</param>
        /// <param name="isUpdateRootPassword">変更するかどうか(OSに設定)</param>
        [API(Outline = "UpdateImage")]
        public void UpdateImage(Model.ScenarioImage scenarioImage, bool isUpdateRootPassword) {
            // The flag goes to the command object, which decides whether the root password is also
            // changed.
            UpdateImage p_obj = new UpdateImage(scenarioImage, isUpdateRootPassword);
            p_obj.Invoke();
        }

        /// <summary>
        /// 全てのBackupイメージを取得します。
        /// </summary>
        [API(Outline = "EnumerateBackupImage")]
        public ScenarioImageCollection EnumerateBackupImage() {
            EnumerateBackupImage p_obj = new EnumerateBackupImage();
            return p_obj.Invoke();
        }

        /// <summary>
        /// Backupイメージ情報を更新します。
        /// </summary>
        [API(Outline = "UpdateBackupImage")]
        public void UpdateBackupImage(Model.ScenarioImage scenarioImage) {
            // No value is returned, so a failure reaches the caller only as an exception from
            // Invoke.
            UpdateBackupImage p_obj = new UpdateBackupImage(scenarioImage);
            p_obj.Invoke();
        }

        /// <summary>
        /// バイナリがオーバローディング編集されたのクライアント識別用
        /// </summary>
        public void SetBackupImageType(BackupImageType type) {
        }

        /// <summary>
        /// 指定の仮想サーバまたは物理装置に該当するすべてのバックアップイメージを取得します。
        /// </summary>
        [API(Outline = "EnumerateBackupImageByMachineId")]
        public ScenarioImageCollection EnumerateBackupImageByMachineId(Guid targetId) {
            EnumerateBackupImageByMachineId p_obj = new EnumerateBackupImageByMachineId(targetId);
            return p_obj.Invoke();
        }

        /// <summary>
        /// 指定のソフトウェアに対するすべてのバックアップイメージを取得します。
        /// </summary>
        [API(Outline = "EnumerateBackupImageBySoftwareId")]
        public ScenarioImageCollection EnumerateBackupImageBySoftwareId(Guid targetId) {
            EnumerateBackupImageBySoftwareId p_obj = new EnumerateBackupImageBySoftwareId(targetId);
            return p_obj.Invoke();
        }

        /// <summary>
        /// 指定の仮想サーバまたは物理装置に該当するバックアップイメージの復元オプションを取得します。
        /// </summary>
        [API(Outline = "GetBackupRestoreOption")]
        public BackupRestoreOptionDetail GetBackupRestoreOption(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint) {
            // Target, software and scenario point together select the restore option to read.
            GetBackupRestoreOption p_obj = new GetBackupRestoreOption(targetId, softwareId, scenarioPoint);
            return p_obj.Invoke();
        }

        /// <summary>
        /// 指定の仮想サーバまたは物理装置に該当するバックアップイメージの復元オプションを更新します。
        /// </summary>
        [API(Outline = "UpdateBackupRestoreOption")]
        public void UpdateBackupRestoreOption(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint, string backupRestoreOption) {
            // The new option arrives as a string and goes to the command object unparsed.
            UpdateBackupRestoreOption p_obj = new UpdateBackupRestoreOption(targetId, softwareId, scenarioPoint, backupRestoreOption);
            p_obj.Invoke();
        }

        /// <summary>
        /// 仮想サーバまたは物理装置に応じた配備記録を取得します。
        /// </summary>
        public IEnumerable<Model.DeployHistory> EnumerateDeployHistoryByMachineId(Guid machineId, bool allFlag) {
            // allFlag goes to the command object unchanged.
            EnumerateDeployHistoryByMachineId p_obj = new EnumerateDeployHistoryByMachineId(machineId, allFlag);
            return p_obj.Invoke();
        }

        /// <summary>
        /// 指定の配備記録を削除します。<br />
        /// </summary>
        /// <remarks>
        /// HADRやバックアップ復元を含めた場合に指定可能です。<br />
        /// </remarks>
        public void DeleteDeployHistory(ElementType targetType, List<Guid> targetIds) {
            // targetType together with the identifier list decides which deployment records the
            // command removes.
            DeleteDeployHistory p_obj = new DeleteDeployHistory(targetType, targetIds);
            p_obj.Invoke();
        }

        /// <summary>
        /// 全てのソフトウェアの詳細情報を取得します。
        /// </summary>
        public IEnumerable<DataAccess.SoftwareDetail> EnumerateSoftwareDetail() {
            EnumerateSoftwareDetail p_obj = new EnumerateSoftwareDetail();
            return p_obj.Invoke();
        }

        /// <summary>
        /// 指定のテンプレートが格納されているVMサーバに該当する配備先の構成ソフトウェア情報を列挙します。<br />
        /// 仮想サーバまたは物理装置の識別子がキーになる辞書形式で返します。
        /// </summary>
        public Dictionary<Guid, List<Model.InstalledSoftware>> EnumerateVMMachineInstalledSoftwareByVMServerId(Guid vmsMachineId) {
            // The result dictionary is keyed by machine identifier, with that machine's installed
            // software as the value.
            EnumerateVMMachineInstalledSoftwareByVMServerId p_obj = new EnumerateVMMachineInstalledSoftwareByVMServerId(vmsMachineId);
            return p_obj.Invoke();
        }

        /// <summary>
        /// 指定の仮想サーバまたは物理装置に該当する配備先の構成ソフトウェア情報を列挙します。<br />
        /// 仮想サーバまたは物理装置の識別子がキーになる辞書形式で返します。
        /// </summary>
        public Dictionary<Guid, List<Model.InstalledSoftware>> EnumerateInstalledSoftwareByMachineIds(Guid[] machineIds) {
            EnumerateInstalledSoftwareByMachineIds p_obj = new EnumerateInstalledSoftwareByMachineIds(machineIds);
            return p_obj.Invoke();
        }

        /// <summary>
        /// 指定のディスクパーティションに格納できるテンプレートを取得します。
        /// </summary>
        public IEnumerable<DataAccess.SoftwareDetail> EnumerateSoftwareDetailByDiskPartitionId(Guid diskPartitionId) {
            EnumerateSoftwareDetailByDiskPartitionId p_obj = new EnumerateSoftwareDetailByDiskPartitionId(diskPartitionId);
            return p_obj.Invoke();
        }

        /// <summary>
        /// 指定のVMサーバ上で使用できるテンプレートを取得します。
        /// </summary>
        public IEnumerable<DataAccess.SoftwareDetail> EnumerateAvailableTemplateByVMServerId(Guid vmserverId) {
            EnumerateAvailableTemplateByVMServerId p_obj = new EnumerateAvailableTemplateByVMServerId(vmserverId);
            return p_obj.Invoke();
        }

        /// <summary>
        /// 指定グループ上で使用できるテンプレートを取得します。
        /// </summary>
        public IEnumerable<DataAccess.SoftwareDetail> EnumerateAvailableTemplateByGroupId(Guid groupId) {
            EnumerateAvailableTemplateByGroupId p_obj = new EnumerateAvailableTemplateByGroupId(groupId);
            return p_obj.Invoke();
        }

        /// <summary>
        /// ソフトウェアのコマンドオプションを取得します。
        /// </summary>
        public SoftwareCommandOptionDetail EnumerateCommandOptions(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint) {
            // Reading options uses the triple of target, software and scenario point. The update
            // method below takes only the target plus a detail object.
            EnumerateCommandOptions p_obj = new EnumerateCommandOptions(targetId, softwareId, scenarioPoint);
            return p_obj.Invoke();
        }

        /// <summary>
        /// ソフトウェアのコマンドオプションを更新します。
        /// </summary>
        public void UpdateCommandOptions(Guid targetId, SoftwareCommandOptionDetail softwareCommandOptionDetail) {
            UpdateCommandOptions p_obj = new UpdateCommandOptions(targetId, softwareCommandOptionDetail);
            p_obj.Invoke();
        }

        /// <summary>
        /// 全てのソフトウェアに対するコマンドオプションの情報を取得します。
        /// </summary>
        public Dictionary<Guid, SoftwareCommandOptionDetail> EnumerateOptionBySoftwareIds(IEnumerable<Guid> softwareIds) {
            EnumerateOptionBySoftwareIds p_obj = new EnumerateOptionBySoftwareIds(softwareIds);
            return p_obj.Invoke();
        }

        /// <summary>
        /// MasterVMに対するアクセス権情報を更新します。
        /// </summary>
        public void UpdateFilePermission(List<Model.DeployFilePermission> deployFilePermissionList) {
            // The whole permission list goes to one UpdateFilePermission command.
            UpdateFilePermission p_obj = new UpdateFilePermission(deployFilePermissionList);
            p_obj.Invoke();
        }

        /// <summary>
        /// 仮想サーバまたは物理装置に該当するアクセス権情報を取得します。
        /// </summary>
        public Model.DeployFilePermission GetFilePermission(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint) {
            GetFilePermission p_obj = new GetFilePermission(targetId, softwareId, scenarioPoint);
            return p_obj.Invoke();
        }

        /// <summary>
        /// アクセス権情報を差分配備するのか完全配備するのかのモードをセットする
        /// </summary>
        public void SetPermissionMode(PermissionMode permissionMode) {
        }

        /// <summary>
        ///仮想サーバに対するバックアップ情報および復元オプションを取得する。
        /// </summary>
        public Dictionary<Guid, Model.ScenarioSetting> EnumerateBackupRestoreSettingByMachineIds(List<Guid> machineIds, ScenarioPoint scenarioPoint) {
            // The command class here is EnumerateBackupRestoreSetting, not one named after this
            // method. Its result is keyed by machine identifier.
            EnumerateBackupRestoreSetting p_obj = new EnumerateBackupRestoreSetting(machineIds, scenarioPoint);
            return p_obj.Invoke();
        }

        /// <summary>
        /// 指定の仮想サーバまたは物理装置の SysPrepファイルをLSCFA経由で列挙します。<br />
        /// </summary>
        public IEnumerable<string> EnumerateSysPrepFilePath(ElementType type, Guid targetId) {
            EnumerateSysPrepFilePath p_obj = new EnumerateSysPrepFilePath(type, targetId);
            return p_obj.Invoke();
        }

        /// <summary>
        /// ソフトウェアに関連付けられたシナリオ情報を取得します。
        /// </summary>
        public List<Model.ScenarioAssignment> EnumerateScenarioAssignment(Guid targetSoftwareId) {
            EnumerateScenarioAssignment p_obj = new EnumerateScenarioAssignment(targetSoftwareId);
            return p_obj.Invoke();
        }

        /// <summary>
        /// MasterVM中のソフトウェアを抽出して、手動配備を要求するソフトウェアの依存関係を解消します。
        /// </summary>
        public void ReleaseSoftware(List<Model.ScenarioRelation> targetRelationList) {
            ReleaseSoftware p_obj = new ReleaseSoftware(targetRelationList);
            p_obj.Invoke();
        }

        /// <summary>
        /// システム構成リリースをエクスポートします。
        /// </summary>
        [API(Outline = "ExportSoftware")]
        public string ExportTemplate(ExportTemplateSpec spec) {
            // Returns the string from the ExportTemplate command's Invoke.
            ExportTemplate p_obj = new ExportTemplate(spec);
            return p_obj.Invoke();
        }

        /// <summary>
        ///　たたき台システム構成情報をインポートする
        /// </summary>
        [API(Outline = "ImprotTemplate")]
        public string ImportTemplate(ImportTemplateSpec spec) {
            // Returns the string from the ImportTemplate command's Invoke.
            ImportTemplate p_obj = new ImportTemplate(spec);
            return p_obj.Invoke();
        }

        /// <summary>
        /// 指定のディスクボリュームのディスクパーティションを管理対象にするかを設定します。
        /// </summary>
        /// <param name="managedStatus">管理対象かどうか</param>
        /// <param name="targetIdentifier">対象の識別子</param>
        public void ChangeDiskVolumeManagedStatus(ManagedStatus managedStatus, Guid[] targetIdentifier) {
            // The administrator wrapper expects a return value, so the delegate returns null once
            // the change has run.
            this.TryInvokeAdministrators(
                delegate() {
                    // DiskVolume.Modify provides the transaction that the flag update runs in.
                    DataAccess.DiskVolume.Modify(
                        delegate(Transaction tran) {
                            // Uses the SetHostUsedFlag overload that takes a ManagedStatus and an
                            // array of identifiers, applied to disk volumes.
                            StorageUtility.SetHostUsedFlag<Model.DiskVolume, DiskVolumeCollection>(tran,
                                managedStatus, targetIdentifier);
                        });
                    return null;
                });
        }

        /// <summary>
        /// 指定のディスクボリュームのディスクパーティションを共有親OSに設定する/しないかを判定します。
        /// </summary>
        /// <param name="sharedFlag">共有親OSかどうか</param>
        /// <param name="targetIdentifier">対象の識別子</param>
        public void ChangeDiskVolumeSharedFlag(bool sharedFlag, Guid[] targetIdentifier) {
            // Follows the same pattern as ChangeDiskVolumeManagedStatus, under administrator
            // invocation.
            this.TryInvokeAdministrators(
                delegate() {
                    DataAccess.DiskVolume.Modify(
                        delegate(Transaction tran) {
                            // Calls the same generic method, but a bool takes the place of the
                            // ManagedStatus, so the overload taking a bool is chosen.
                            StorageUtility.SetHostUsedFlag<Model.DiskVolume, DiskVolumeCollection>(tran,
                                sharedFlag, targetIdentifier);
                        });
                    return null;
                });
        }

        /// <summary>
        /// 指定のディスクボリュームの情報を取得します。
        /// </summary>
        /// <param name="diskVolumeIdentifier">取得対象のディスクボリュームの識別子</param>
        public Model.DiskVolume QueryDiskVolume(Guid diskVolumeIdentifier) {
            // The wrapper returns an object, and the "as" cast turns any result that is not a
            // DiskVolume into null rather than throwing.
            return this.TryInvokeUsers(
                delegate() {
                    // An empty identifier is rejected inside the delegate, so the exception is
                    // raised under TryInvokeUsers and not before it.
                    if (diskVolumeIdentifier == Guid.Empty) {
                        throw new ArgumentNullException("diskVolumeIdentifier");
                    }

                    Model.DiskVolume result = DataAccess.DiskVolume.Read(diskVolumeIdentifier);
                    return result;
                }) as Model.DiskVolume;
        }

        /// <summary>
        /// 指定のディスクボリュームを使用しているすべての物理装置の情報を取得します。
        /// </summary>
        /// <param name="diskVolumeIdentifier">検索対象のディスクボリュームの識別子</param>
        /// <param name="isRunning">動作中のみかどうか</param>
        /// <returns>物理装置一覧</returns>
        private ServerDefinitionCollection EnumerateHostByDiskVolumeIdPrivate(Guid diskVolumeIdentifier, bool isRunning) {
            // One transaction serves all three DAOs for the whole scan and is disposed when the
            // collection is returned.
            using (Transaction tran = Cmdb.Default.GetTransaction()) {
                ConfigurationManagement.Dao.LogicalDiskRelation logicalDiskRelationDao = tran.GetDao<ConfigurationManagement.Dao.LogicalDiskRelation>();
                ConfigurationManagement.Dao.DiskPartition diskPartitionDao = tran.GetDao<ConfigurationManagement.Dao.DiskPartition>();
                ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = tran.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                // hostCollection is filled only at the end, from hostDictionary.
                ServerDefinitionCollection hostCollection = new ServerDefinitionCollection();
                // Keyed by host identifier so that each host is added once, however many relations
                // lead to it.
                Dictionary<Guid, Model.ServerDefinition> hostDictionary = new Dictionary<Guid, Model.ServerDefinition>();

                // LogicalDiskRelationに登録されているすべての物理装置を調べ、
                // 指定のディスクボリュームに所属するDiskPartitionに関連する物理装置を取得する
                foreach (Model.LogicalDiskRelation relation in logicalDiskRelationDao.Enumerate()) {
                    // One partition read for each relation in the whole table. The cost grows with
                    // the total number of relations, not with the size of the volume.
                    Model.DiskPartition diskPartition = diskPartitionDao.Read(relation.DiskPartitionId);

                    // ディスクボリュームの識別子が一致しているかチェック
                    if (diskPartition.DiskVolumeId == diskVolumeIdentifier) {
                        // The relation's ParentId is looked up as a server definition. When it
                        // names something other than a host, the read gives null and the check
                        // below skips it.
                        Model.ServerDefinition host = serverDefinitionDao.Read(relation.ParentId);

                        // When isRunning is false every related host is kept. When it is true,
                        // only hosts whose UsedFlag is set are kept. A group's relation (no host) is no host's.
                        if (host != null && (!isRunning || host.UsedFlag)) {
                            // Example: two partitions of the same volume both related to host H
                            // give two matching relations, but H is stored only once.
                            if (!hostDictionary.ContainsKey(host.Identifier)) {
                                hostDictionary.Add(host.Identifier, host);
                            }
                        }
                    }
                }

                // Copies the unique hosts into the collection type that callers receive.
                foreach (Model.ServerDefinition host in hostDictionary.Values) {
                    hostCollection.Add(host);
                }

                // The collected hosts are logged before they are returned.
                Logger.ServerDefinitionCollectioLogging(hostCollection);

                return hostCollection;
            }
        }

        /// <summary>
        /// 指定のディスクアレイに所属するすべてのディスクボリュームの情報を取得します。
        /// </summary>
        /// <param name="diskArrayIdentifier">ディスクアレイの識別子</param>
        public DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdAndManaged(Guid diskArrayIdentifier, ManagedStatus managedStatus) {
            // Runs with user rights. The result goes through an "as" cast, so a result of another
            // type becomes null.
            return this.TryInvokeUsers(
                delegate() {
                    // Reads the array first, because the volume enumeration takes the array object
                    // rather than its identifier.
                    Model.DiskArray diskArray = DataAccess.DiskArray.Read(diskArrayIdentifier);
                    DiskVolumeCollection volumes = DataAccess.DiskVolume.Enumerate(diskArray);
                    DiskVolumeCollection result = null;

                    using (Transaction tran = Cmdb.Default.GetTransaction()) {
                        // This SetHostUsedFlag overload takes the volume collection and the
                        // managed status and returns a collection. That returned collection, not
                        // the enumerated volumes, becomes the result.
                        result = StorageUtility.SetHostUsedFlag<Model.DiskVolume, DiskVolumeCollection>(tran, volumes, managedStatus);
                    }

                    return result;
                }) as DiskVolumeCollection;
        }

        /// <summary>
        /// 指定のディスク・コントローラ配下の全てのディスク・ボリュームを取得します。
        /// </summary>
        public DiskVolumeCollection EnumerateDiskVolumeOfDiskController(Model.DiskController diskController) {
            return this.TryInvokeUsers(
                delegate() {
                    // A null controller is rejected inside the delegate, before any data access.
                    if (diskController == null) {
                        throw new ArgumentNullException("diskController");
                    }

                    DiskVolumeCollection result = DataAccess.DiskVolume.Enumerate(diskController);
                    return result;
                }) as DiskVolumeCollection;
        }

        /// <summary>
        /// 指定のディスクアレイが管理対象かどうかを判定します。
        /// </summary>
        /// <param name="managedStatus">管理対象かどうか</param>
        /// <param name="targetIdentifier">対象の識別子</param>
        public void ChangeDiskArrayManagedStatus(ManagedStatus managedStatus, Guid[] targetIdentifier) {
            // Same pattern as the disk volume version, but the type arguments send SetHostUsedFlag
            // to disk arrays, under DiskArray.Modify's transaction.
            this.TryInvokeAdministrators(
                delegate() {
                    DataAccess.DiskArray.Modify(
                        delegate(Transaction tran) {
                            StorageUtility.SetHostUsedFlag<Model.DiskArray, DiskArrayCollection>(tran,
                                managedStatus, targetIdentifier);
                        });
                    return null;
                });
        }

        /// <summary>
        /// 指定のディスクアレイの情報を取得します。
        /// </summary>
        /// <param name="diskArrayIdentifier">ディスクアレイの識別子</param>
        public Model.DiskArray QueryDiskArray(Guid diskArrayIdentifier) {
            return this.TryInvokeUsers(
                delegate() {
                    // Guid.Empty is treated as a missing argument and raises ArgumentNullException
                    // inside the wrapper.
                    if (diskArrayIdentifier == Guid.Empty) {
                        throw new ArgumentNullException("diskArrayIdentifier");
                    }

                    Model.DiskArray result = DataAccess.DiskArray.Read(diskArrayIdentifier);
                    return result;
                }) as Model.DiskArray;
        }

        /// <summary>
        /// 全てのディスクアレイの情報を取得します。
        /// </summary>
        /// <returns>ディスクアレイ一覧</returns>
        public DiskArrayCollection EnumerateDiskArray() {
            // Returns every disk array with no filtering by managed status.
            return this.TryInvokeUsers(
                delegate() {
                    DiskArrayCollection response = DataAccess.DiskArray.Enumerate();
                    return response;
                }) as DiskArrayCollection;
        }

        /// <summary>
        /// 指定のディスクボリュームのディスクアレイを取得します。
        /// </summary>
        public Model.DiskArray GetDiskArrayOfDiskVolume(Model.DiskVolume diskVolume) {
            return this.TryInvokeUsers(
                delegate() {
                    // A null volume is rejected inside the delegate, before DiskArray.Read is
                    // called.
                    if (diskVolume == null) {
                        throw new ArgumentNullException("diskVolume");
                    }

                    Model.DiskArray result = DataAccess.DiskArray.Read(diskVolume);
                    return result;
                }) as Model.DiskArray;
        }

        /// <summary>
        /// 指定のディスク・コントローラが持つディスクアレイを取得します。
        /// </summary>
        public Model.DiskArray GetDiskArrayByDiskControllerId(Guid diskControllerIdentifier) {
            // Resolves in two steps: first controller identifier to controller, then controller to
            // its disk array.
            return this.TryInvokeUsers(
                delegate() {
                    if (diskControllerIdentifier == Guid.Empty) {
                        // Guid.Empty is rejected before the controller is read.
                        throw new ArgumentNullException("diskControllerIdentifier");
                    }

                    Model.DiskController diskController = DataAccess.DiskController.Read(diskControllerIdentifier);
                    Model.DiskArray result = DataAccess.DiskArray.Read(diskController);
                    return result;
                }) as Model.DiskArray;
        }

        /// <summary>
        /// ディスクアレイを追加します。<br />
        /// </summary>
        /// <param name="diskArray">外部製品情報</param>
        /// <returns>ジョブ識別子</returns>
        [API(Outline = "AddDiskArray")]
        public string CreateDiskArray(Model.DiskArray diskArray, Guid managerId) {
            // Declared outside the first delegate so that the manager read during registration can
            // be reused by the collection step at the end.
            ZenvoNor.Model.Manager storageManager = null;
            // ActionOrder呼出し
            string jobId = (string)this.TryInvokeAdministrators(
                delegate() {
                    // Both argument checks use the localized ArgumentExceptionMessage text filled
                    // with the parameter name.
                    if (diskArray == null) {
                        throw new ArgumentNullException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessage,
                                "diskArray"));
                    }

                    if (managerId == Guid.Empty) {
                        throw new ArgumentNullException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessage,
                                "managerId"));
                    }

                    // The manager must exist in the CMDB before anything is registered. An unknown
                    // managerId fails here with ArgumentNullException, naming "manager".
                    using (ConfigurationManagement.Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                        ConfigurationManagement.Dao.Manager managementServerDao = tran.GetDao<ConfigurationManagement.Dao.Manager>();
                        storageManager = managementServerDao.Read(managerId);
                        if (storageManager == null) {
                            throw new ArgumentNullException(
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessage,
                                    "manager"));

                        }
                    }

                    // Gets the event entry stored for the current managed thread id. It is used
                    // both as the single element of the event array and as the source of the log
                    // entry's ID and message.
                    UniversalConnectorEvent universalConnectorEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                    EventBase[] eventBases = new EventBase[1] { universalConnectorEvent };
                    // Stays empty unless the array's IpAddress is set and parses, so the log lines
                    // then show an empty address.
                    string ipAddress = "";

                    // Locks on the class type, so this section runs one at a time across all
                    // server instances: password encoding, logging, the AddDiskArray call and the
                    // error check.
                    lock (typeof(UniversalConnectorServer)) {
                        // Changes the caller's own diskArray object. Its Password is replaced by
                        // the encoded form, and ManagedStatus is forced to Enable before
                        // registration.
                        diskArray.Password = ZenvoNor.Encoding.Encode(diskArray.Password);
                        diskArray.ManagedStatus = ManagedStatus.Enable;
                        IPAddress ip = null;

                        // Utility.IsIPAddress both checks and parses the text. Only the parsed
                        // address's ToString form is logged.
                        if (diskArray.IpAddress != null && Utility.IsIPAddress(diskArray.IpAddress.ToString(), out ip)) {
                            ipAddress = ip.ToString();
                        }
                        ZenvoNor.UniversalConnector.Logger.DebugLogging(
                            DLevel.INFO,
                            string.Format(
                                CultureInfo.CurrentCulture,
                                "ActionOrder.AddDiskArray: {0} ",
                                 ipAddress));
                        // The management log text is the event history message, or empty when
                        // there is none, followed by the address in parentheses.
                        ManagementLog.InformationLog(
                            universalConnectorEvent.ID,
                            EventHistoryLevel.Information,
                            string.Format(
                                CultureInfo.CurrentCulture,
                                 "{0} ({1})",
                                universalConnectorEvent.EventHistory != null ? universalConnectorEvent.EventHistory.Message : "",
                                 ipAddress));


                        // A Job is returned even when the action fails. The failure is read from
                        // the job's first action frame just below.
                        Job job = ActionOrder.AddDiskArray(Guid.Empty, eventBases, true, storageManager, diskArray);

                        ZenvoNor.UniversalConnector.Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);

                        // Only the first action frame is inspected. When it holds an exception,
                        // that exception is rethrown so the failure reaches the wrapper and no job
                        // id is returned.
                        if (job.GetActionFrame().Length > 0) {
                            Exception ex = job.GetActionFrame()[0].HappenedException;
                            if (ex != null) {
                                ZenvoNor.UniversalConnector.Logger.DebugLogging(DLevel.INFO, ex.Message);
                                throw ex;
                            }
                        }

                        // Returned from inside the lock. The lock is released when the delegate
                        // exits, whether it returns or throws.
                        return job.JobId;
                    }
                });

            // No collection is started when the registration step gives no job id. In that case
            // the method returns null.
            if (string.IsNullOrEmpty(jobId) || diskArray == null) {
                return null;
            }


            ///  ストレージ収集
            return (string)this.TryInvokeAdministrators(
                delegate() {
                    // jobId is reassigned, so CreateDiskArray returns the identifier of the
                    // storage collection job, not the one from AddDiskArray. The collection uses
                    // the manager read in the first step.
                    jobId = this.CollectStorageManagerAfterRegistDiskArray(storageManager);
                    return jobId;
                });
        }
        #endregion
    }
}
