/*
 * Builds the image a template needs from a master VM. Linked-clone and disk-clone operation types
 * create a replica VM of the master (from an optional snapshot, on the given manager and
 * datastore) and then record a ScenarioImage linked to that replica. Every other operation type
 * records a dummy image that becomes the template's default. The operation type is derived from
 * the template in the constructor, and Invoke chooses the path. After Invoke, the replicaImage and
 * masterReplica fields hold the newly created objects in place of the inputs. UpdateMasterVM marks
 * the master VM as a template and unmanaged and records exactly what it changed; CleanUp deletes
 * the image and, optionally, the template, then restores only those recorded changes.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// マスター仮想マシンの作成をサポート
    /// </summary>
    internal class CreateMasterReplicaUnit : ReplicaControlUnitBase
    {
        #region Properties

        /// <summary>
        /// マスター仮想マシン情報
        /// </summary>
        public Machine MasterVM
        {
            get { return masterVM; }
        }

        /// <summary>
        /// スナップショット情報
        /// </summary>
        public Snapshot Snapshot
        {
            get { return snapshot; }
        }

        /// <summary>
        /// 仮想化基盤情報
        /// </summary>
        public Manager VmsManager
        {
            get { return vmsManager; }
        }

        /// <summary>
        /// データストア情報
        /// </summary>
        public DiskPartition Datastore
        {
            get { return datastore; }
        }

        /// <summary>
        /// マスターイメージ情報
        /// </summary>
        public ScenarioImage ReplicaImage
        {
            // Before Invoke this is the image passed to the constructor, which supplies the name,
            // description, password and flags. After Invoke it is the newly created image.
            get { return replicaImage; }
        }

        /// <summary>
        /// テンプレート情報
        /// </summary>
        public Scenario Template
        {
            get { return template; }
        }

        /// <summary>
        /// マスターレプリカ仮想マシン情報
        /// </summary>
        public Machine MasterReplica
        {
            // This stays null until CreateMasterReplica runs. It then holds a placeholder carrying
            // the new name, and finally the VM returned by the replica operation.
            get { return masterReplica; }
        }

        /// <summary>
        /// 仮想マシン操作種別
        /// </summary>
        protected OperationType OpType
        {
            get { return opType; }
        }

        #endregion

        #region Fields

        private Machine masterVM;
        private Snapshot snapshot;
        private Manager vmsManager;
        private DiskPartition datastore;
        private ScenarioImage replicaImage;
        private Scenario template;
        private Machine masterReplica;
        private OperationType opType;
        /// <summary>
        /// This starts as the master VM's name but is overwritten by the name builder's out
        /// parameter on the replica path. It is stored as MasterMachineName in both kinds of image.
        /// </summary>
        private string masterVmName;
        private string newReplicaImageName;
        /// <summary>
        /// The image generation number comes from the name builder; dummy images always use 1
        /// instead.
        /// </summary>
        private int newReplicaImageNumber;
        private string newReplicaVmName;
        private bool isNewTemplate;
        private bool isDefaultImage;
        /// <summary>
        /// Set only by UpdateMasterVM when it actually added the Template subtype.
        /// DroppedMasterVMInfo uses it to decide what to undo.
        /// </summary>
        private bool isUpdateMasterVMSubType = false;
        private bool isUpdateMasterVMManagedStatus = false;
        /// <summary>
        /// The managed status that UpdateMasterVM replaced with Unmanaged, restored during cleanup.
        /// </summary>
        private ManagedStatus masterVmOldManagedStatus;
        /// <summary>
        /// This identifier is copied onto both the replica image and the dummy image; the short
        /// constructor passes Guid.Empty.
        /// </summary>
        private readonly Guid ImageUniversalIdentifier;

        #endregion

        #region Methods

        /// <summary>An image of an existing template (CreateImage): not a new template, not its default image.</summary>
        public CreateMasterReplicaUnit(PartBase caller, Machine masterVM, Snapshot snapshot, Manager vmsManager, DiskPartition datastore, Scenario template, ScenarioImage replicaImage)
            : this(caller, masterVM, snapshot, vmsManager, datastore, template, replicaImage, false, false, Guid.Empty)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="caller">呼出し元</param>
        /// <param name="masterVM">マスター仮想マシン情報</param>
        /// <param name="snapshot">スナップショット情報</param>
        /// <param name="vmsManager">仮想化基盤情報</param>
        /// <param name="datastore">データストア情報</param>
        /// <param name="template">テンプレート情報</param>
        /// <param name="replicaImage">マスターイメージ情報</param>
        /// <param name="isNewTemplate">新規テンプレートフラグ</param>
        /// <param name="isDefaultImage">デフォルトイメージフラグ</param>
        /// <param name="imageId">イメージの識別子</param>
        public CreateMasterReplicaUnit(PartBase caller, Machine masterVM, Snapshot snapshot, Manager vmsManager, DiskPartition datastore, Scenario template, ScenarioImage replicaImage, bool isNewTemplate, bool isDefaultImage, Guid imageId)
            : base(caller)
        {
            this.masterVM = masterVM;
            this.snapshot = snapshot;
            this.vmsManager = vmsManager;
            this.datastore = datastore;
            this.template = template;
            this.replicaImage = replicaImage;
            this.isNewTemplate = isNewTemplate;
            this.isDefaultImage = isDefaultImage;
            this.ImageUniversalIdentifier = imageId;
            // The operation type is fixed here from the template. It decides the path Invoke takes
            // and whether IsCreateReplicaImage reports true.
            this.opType = VMOperationUtil.GetOperationType(template);

            // Initialize only writes trace lines and tolerates null inputs.
            Initialize();

            this.masterVmName = this.masterVM.Name;
        }

        /// <summary>
        /// 操作を実施する
        /// </summary>
        public void Invoke()
        {
            // Only LinkedClone, LinkedCreate and DiskClone take the replica path.
            if (IsCreateMasterReplica() == true)
            {
                // The replica path needs the source image for its name and settings, so a missing
                // image fails here before any VM is created.
                if (replicaImage == null)
                {
                    throw new ArgumentNullException(Resource.Part_ScenarioImage);
                }

                // A fixed replica on a linked operation is accepted only when the manager type is
                // VMware or KVM; DiskClone skips this check.
                if (IsLinked() && replicaImage.FixedReplicaFlag == true && IsSupportFixedReplica() == false)
                {
                    throw new NotSupportedException(Resource.CreateMasterReplicaUnit_NotSupportFixedReplica);
                }

                // The replica VM must exist first, because the image takes its path and location
                // from the replica and its size, usage and format from the replica's first disk
                // partition.
                CreateMasterReplica();
                CreateReplicaImage();
            }
            else
            {
                // The dummy image path creates no VM and always updates the template's default
                // image.
                CreateDummyImage();
            }
        }

        /// <summary>
        /// イメージの作成要否
        /// </summary>
        /// <returns>True:要 False:不要</returns>
        public bool IsCreateReplicaImage()
        {
            // This is true for every operation type except HwProfileClone, so it covers more cases
            // than IsCreateMasterReplica.
            return (this.opType != OperationType.HwProfileClone);
        }

        /// <summary>
        /// 作成データのクリア
        /// </summary>
        /// <param name="isDeleteTemplate">テンプレートを消す場合はtrue</param>
        public void CleanUp(bool isDeleteTemplate)
        {
            // Any exception is logged through Error and not rethrown. A failure partway through
            // skips the remaining steps, including restoring the master VM.
            try
            {
                // After Invoke this refers to the newly created image. Delete ignores a null image
                // or one whose identifier is Guid.Empty.
                Delete(this.replicaImage);

                //CreateTemplate済みの場合はテンプレートも削除
                if (isDeleteTemplate == true)
                {
                    Delete(this.template);
                }

                // This runs after the deletions, so the check for other templates that use the
                // master VM happens last.
                DroppedMasterVMInfo();
            }
            catch (Exception e)
            {
                Error(e.Message);
            }
        }

        /// <summary>
        /// MasterVMのManagedStatus情報・テンプレート記録情報の更新
        /// </summary>
        public void UpdateMasterVM()
        {
            if (masterVM == null)
            {
                return;
            }

            // A master VM that is already a template and already unmanaged needs no change, and
            // the restore flags stay false.
            if ((masterVM.MachineSubType & MachineSubType.Template) == MachineSubType.Template)
            {
                // テンプレート記録済みで管理外の場合は何もしない
                if (masterVM.ManagedStatus == ManagedStatus.Unmanaged)
                {
                    return;
                }
            }

            try
            {
                using (Transaction trans = Cmdb.Default.GetTransaction())
                {
                    if ((masterVM.MachineSubType & MachineSubType.Template) != MachineSubType.Template)
                    {
                        // The Template bit is added with a bitwise OR so that other subtype bits
                        // are kept, and the flag records that this unit added it.
                        masterVM.MachineSubType = masterVM.MachineSubType | MachineSubType.Template;
                        this.isUpdateMasterVMSubType = true;
                    }

                    if (masterVM.ManagedStatus != ManagedStatus.Unmanaged)
                    {
                        // The previous status is saved before being overwritten, so
                        // DroppedMasterVMInfo can put it back.
                        this.masterVmOldManagedStatus = masterVM.ManagedStatus;
                        this.isUpdateMasterVMManagedStatus = true;
                        masterVM.ManagedStatus = ManagedStatus.Unmanaged;
                    }

                    trans.GetDao<Dao.Machine>().Update(masterVM);
                    trans.Commit();
                }
            }
            catch (Exception)
            {
                // If the update or commit throws, both flags are cleared so that cleanup does not
                // try to undo it; the exception itself is swallowed.
                this.isUpdateMasterVMSubType = false;
                this.isUpdateMasterVMManagedStatus = false;
            }
        }

        /// <summary>
        /// MasterVMのManagedStatus情報・テンプレート記録情報を破棄する
        /// </summary>
        private void DroppedMasterVMInfo()
        {
            if (masterVM == null)
            {
                return;
            }

            // If UpdateMasterVM changed nothing, there is nothing to restore.
            if ((this.isUpdateMasterVMSubType == false) && (this.isUpdateMasterVMManagedStatus == false))
            {
                return;
            }

            // MasterVMが他のテンプレートに使われているか？
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                if (this.isUpdateMasterVMSubType)
                {
                    // The Template subtype is cleared only when no scenario still names this
                    // machine as its master. For example, one remaining template keeps the bit
                    // set.
                    var scenarios = new System.Collections.Generic.List<Scenario>(trans.GetDao<Dao.Scenario>().EnumerateByMasterMachine(masterVM));
                    if (scenarios.Count == 0)
                    {
                        // 誰も使ってない場合は、SubTypeをOFFに...
                        masterVM.MachineSubType = masterVM.MachineSubType & (~MachineSubType.Template);
                    }
                }

                // The old status is restored only if the VM is still Unmanaged, so a status
                // changed in the meantime is left as it is.
                if ((this.isUpdateMasterVMManagedStatus == true) && (masterVM.ManagedStatus == ManagedStatus.Unmanaged))
                {
                    masterVM.ManagedStatus = this.masterVmOldManagedStatus;
                }

                trans.GetDao<Dao.Machine>().Update(masterVM);
                trans.Commit();
            }
        }

        /// <summary>
        /// 仮想マシンイメージを削除する
        /// </summary>
        /// <param name="image">イメージ</param>
        protected override void Delete(ScenarioImage image)
        {
            // An image with no identifier was never stored, so there is nothing to delete.
            if (image == null || image.Identifier == Guid.Empty)
            {
                return;
            }

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                trans.GetDao<Dao.ScenarioImage>().Delete(image);
                trans.Commit();
            }
        }

        /// <summary>
        /// 仮想マシンを削除する
        /// </summary>
        /// <param name="machine">仮想マシン</param>
        protected override void Delete(Machine machine)
        {
            if (machine == null || machine.Identifier == Guid.Empty)
            {
                return;
            }

            // VM deletion goes through a provider operation rather than a direct DB delete, and it
            // is run by TryOperation.
            IOperation deleteVM = OperationFactory.DeleteVM(machine, true);
            if (deleteVM == null)
            {
                // A null operation from the factory means this provider cannot delete VMs, which
                // is reported as NotSupportedException.
                throw new NotSupportedException(Resource.DeleteVirtualMachine_NotSupport);
            }

            TryOperation(deleteVM);
        }

        /// <summary>
        /// テンプレートを削除する
        /// </summary>
        /// <param name="template">テンプレート</param>
        protected override void Delete(Scenario template)
        {
            if (template == null || template.Identifier == Guid.Empty)
            {
                return;
            }

            // Template deletion also goes through a provider operation; a null result raises
            // NotSupportedException.
            IOperation operation = OperationFactory.DeleteTemplate(template);
            if (operation == null)
            {
                System.NotSupportedException ex = new System.NotSupportedException(Resource.DeleteTemplate_NotSupport);
                throw ex;
            }

            TryOperation(operation);
        }

        /// <summary>
        /// マスターレプリカVM作成要否判定
        /// </summary>
        /// <returns>要の場合はtrue、不要の場合はfalse</returns>
        private bool IsCreateMasterReplica()
        {
            // These three types are the ones that need a replica VM.
            return (opType == OperationType.LinkedClone) || (opType == OperationType.LinkedCreate) || (opType == OperationType.DiskClone);
        }

        /// <summary>
        /// マスターレプリカVMの作成
        /// </summary>
        private void CreateMasterReplica()
        {
            // The names must be built first, because the factory receives masterReplica, which
            // carries the new VM name.
            CreateMasterReplicaData();

            // The operation is stored in the inherited field, and the parameterless TryOperation
            // runs it.
            this.operation = OperationFactory.CreateReplicaVM(this.masterReplica, this.masterVM, this.snapshot, this.vmsManager, this.datastore);
            if (this.operation == null)
            {
                throw new System.NotSupportedException("CreateReplicaVM Operation.");
            }

            TryOperation();

            // The placeholder Machine is replaced by the VM that the replica operation reports it
            // created.
            masterReplica = ((ICreateReplicaVM)this.operation).VM;
        }

        /// <summary>
        /// マスターレプリカVMの作成に使用するデータ作成
        /// </summary>
        private void CreateMasterReplicaData()
        {
            ReplicaNameBuilder builder = new ReplicaNameBuilder();
            int vmGenerationNumber = 1;
            int imageGenerationNumber = 1;

            // For a new template, the name derives from the image name and the master VM. For an
            // existing template, it derives from the template and the image name. Either way,
            // masterVmName is overwritten through the out parameter.
            newReplicaImageName = (isNewTemplate is bool) && (isNewTemplate == true) ?
                builder.CreateImageNameForNewTemplate(replicaImage.Name, masterVM, out masterVmName, out vmGenerationNumber, out imageGenerationNumber) :
                builder.CreateImageNameForExistTemplate(template, replicaImage.Name, out masterVmName, out vmGenerationNumber, out imageGenerationNumber);

            this.newReplicaImageNumber = imageGenerationNumber;
            // The replica VM's name is derived from the new image name, so the two stay paired.
            newReplicaVmName = builder.CreateMasterReplicaVmName(newReplicaImageName);

            masterReplica = new Machine();
            masterReplica.Name = newReplicaVmName;

            Trace3("Image[{0}]GenerationNumber[{1}] ReplicaVM[{2}]", newReplicaImageName, newReplicaImageNumber, newReplicaVmName);
        }

        /// <summary>
        /// マスターイメージ作成
        /// </summary>
        private void CreateReplicaImage()
        {
            ScenarioImage newScenarioImage = CreateReplicaImageData();

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = trans.GetDao<Dao.Machine>();
                Dao.Scenario scenarioDao = trans.GetDao<Dao.Scenario>();
                Dao.ScenarioImage imageDao = trans.GetDao<Dao.ScenarioImage>();

                // The image row is created first so that its identifier can be used for the
                // default-image link and the machine connection below.
                imageDao.Create(newScenarioImage);

                if (isDefaultImage == true)
                {
                    // Only the default image updates the template's ScenarioImageId; other images
                    // are just added.
                    template.ScenarioImageId = newScenarioImage.Identifier;
                    scenarioDao.Update(template);
                }

                // The new image is linked to the replica VM in the same transaction, so all three
                // writes commit together.
                machineDao.Connect(newScenarioImage, masterReplica);
                trans.Commit();
            }

            replicaImage = newScenarioImage;
        }

        /// <summary>
        /// マスターイメージ作成に使用するデータ作成
        /// </summary>
        /// <returns>作成データ</returns>
        private ScenarioImage CreateReplicaImageData()
        {
            ScenarioImage newReplicaImage = new ScenarioImage();
            newReplicaImage.Name = this.newReplicaImageName;
            // The description, password, fixed-replica flag and VM mode are carried over from the
            // source image; the path and location come from the new replica VM.
            newReplicaImage.Description = this.replicaImage.Description;
            newReplicaImage.Path = this.masterReplica.Path;
            newReplicaImage.Location = this.masterReplica.Location;
            newReplicaImage.GenerationNumber = this.newReplicaImageNumber;


            // The snapshot is optional; without one, or without a name, SnapshotName is left
            // unset.
            if (this.snapshot is Snapshot)
            {
                if (this.snapshot.Name != null)
                {
                    newReplicaImage.SnapshotName = this.snapshot.Name;
                }
            }

            newReplicaImage.MasterMachineName = masterVmName;
            newReplicaImage.MasterMachinePassword = replicaImage.MasterMachinePassword;
            newReplicaImage.HostName = vmsManager.HostName;
            newReplicaImage.FixedReplicaFlag = replicaImage.FixedReplicaFlag;
            newReplicaImage.VmMode = replicaImage.VmMode;
            newReplicaImage.UniversalIdentifier = ImageUniversalIdentifier;

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.DiskPartition diskPartitionDao = trans.GetDao<Dao.DiskPartition>();

                // Only the first enumerated partition is used, as the system disk. If none are
                // returned, the size, usage and format keep their defaults.
                var disks = diskPartitionDao.Enumerate(this.masterReplica);
                foreach (DiskPartition disk in disks)
                {
                    newReplicaImage.Size = disk.Size;
                    newReplicaImage.Usage = disk.Usage;
                    newReplicaImage.FormatType = ConvertFormatType(disk.Type);

                    // システムディスクの情報を設定
                    break;
                }
            }

            newReplicaImage.CreateTime = UtcTimeNow();
            // The image is attached to the template by the template's identifier.
            newReplicaImage.ScenarioId = this.template.Identifier;

            return newReplicaImage;
        }

        /// <summary>
        /// ダミーイメージ作成
        /// </summary>
        private void CreateDummyImage()
        {
            ScenarioImage newDummyImage = CreateDummyImageData();

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.ScenarioImage imageDao = trans.GetDao<Dao.ScenarioImage>();
                Dao.Scenario ScenarioDao = trans.GetDao<Dao.Scenario>();

                // Unlike the replica path, the dummy image always becomes the template's default,
                // whatever isDefaultImage says.
                imageDao.Create(newDummyImage);
                template.ScenarioImageId = newDummyImage.Identifier;
                ScenarioDao.Update(template);

                trans.Commit();
            }

            // The dummy replaces the source image, so a later CleanUp deletes the dummy.
            replicaImage = newDummyImage;
        }

        /// <summary>
        /// ダミーイメージ作成に使用するデータ作成
        /// </summary>
        /// <returns>作成データ</returns>
        private ScenarioImage CreateDummyImageData()
        {
            // The dummy image takes its name, location and path from the template and has
            // generation 1. The password is copied only when a source image was given.
            ScenarioImage newDummyImage = new ScenarioImage()
            {
                Name = this.template.Name,
                Location = this.template.Location,
                Path = this.template.Path,
                MasterMachineName = this.masterVmName,
                MasterMachinePassword = this.replicaImage != null ? this.replicaImage.MasterMachinePassword : null,
                HostName = this.vmsManager.HostName,
                GenerationNumber = 1,
                CreateTime = UtcTimeNow(),
                ScenarioId = this.template.Identifier,
                UniversalIdentifier = ImageUniversalIdentifier
            };

            return newDummyImage;
        }

        /// <summary>
        /// ディスク種別
        /// ->フォーマット種別に変換する
        /// </summary>
        /// <param name="type">存在するディスク種別</param>
        /// <returns>フォーマット種別</returns>
        private FormatType ConvertFormatType(DiskType type)
        {
            // Flags are tested in a fixed order and the first match wins. For example, a type with
            // both FatFf and NtfsFf gives FAT, a SwapFf or LinuxFf type gives SWAP, and a type
            // with none of these flags gives NONE.
            if ((type & DiskType.AtaFf) == DiskType.AtaFf)
            {
                return FormatType.EXT3;
            }
            if ((type & DiskType.FatFf) == DiskType.FatFf)
            {
                return FormatType.FAT;
            }
            if ((type & DiskType.NtfsFf) == DiskType.NtfsFf)
            {
                return FormatType.NTFS;
            }
            if ((type & DiskType.SwapFf) == DiskType.SwapFf
                || (type & DiskType.LinuxFf) == DiskType.LinuxFf)
            {
                return FormatType.SWAP;
            }
            if ((type & DiskType.HfsFf) == DiskType.HfsFf)
            {
                return FormatType.HFS;
            }
            if ((type & DiskType.VxFsFf) == DiskType.VxFsFf)
            {
                return FormatType.VXFS;
            }
            else
            {
                return FormatType.NONE;
            }

        }

        /// <summary>
        /// UTCの現在時刻を取得する
        /// </summary>
        /// <returns>現在時刻</returns>
        private DateTime UtcTimeNow()
        {
            // The value is explicitly marked as UTC before being stored as CreateTime.
            return DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            if (this.masterVM is Machine)
            {
                if (this.masterVM.Name != null)
                {
                    Trace3("MasterVM[{0}]", this.masterVM.Name);
                }
            }

            if (this.snapshot is Snapshot)
            {
                if (this.snapshot.Name != null)
                {
                    Trace3("Snapshot[{0}]", this.snapshot.Name);
                }
            }

            if (this.vmsManager is Manager)
            {
                Trace3("VMServer[{0}]", VMOperationUtil.GetHostName(this.vmsManager));
            }

            if (this.datastore is DiskPartition)
            {
                if (this.datastore.Name != null)
                {
                    Trace3("Datastore[{0}]", this.datastore.Name);
                }
            }

            if (this.replicaImage is ScenarioImage)
            {
                if (this.replicaImage.Name != null)
                {
                    Trace3("Image[{0}]", this.replicaImage.Name);
                }
            }

            if (this.template is Scenario)
            {
                if (this.template.ManagedName != null)
                {
                    Trace3("Template[{0}]", this.template.ManagedName);
                }
            }

            Trace3("isNewTemplate[{0}]", this.isNewTemplate);
            Trace3("isDefaultImage[{0}]", this.isDefaultImage);
            Trace3("OperationType[{0}]", this.OpType.ToString());
        }


        /// <summary>
        /// 固定リプリカをサポートするか
        /// </summary>
        /// <returns>固定リプリカをサポートする場合はtrue</returns>
        private bool IsSupportFixedReplica()
        {
            // Only VMware and KVM managers report fixed-replica support.
            if (vmsManager.Type == ManagerType.VMware ||
                vmsManager.Type == ManagerType.KVM
                )
                return true;
            else
                return false;
        }
        /// <summary>
        /// リンククローンの操作かどうか
        /// </summary>
        /// <returns>リンククローンの場合はtrue</returns>
        private bool IsLinked()
        {
            // DiskClone is not counted as linked, so the fixed-replica check in Invoke does not
            // apply to it.
            if (opType == OperationType.LinkedCreate || opType == OperationType.LinkedClone)
                return true;

            return false;
        }

        #endregion
    }
}
