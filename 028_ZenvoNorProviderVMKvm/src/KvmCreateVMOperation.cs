/*
 * Base for operations that create a KVM domain from an existing one and record it in the CMDB.
 * CreateVMByReference looks up the source domain and checks that it is powered off and has a
 * system volume. It then connects to the target server, resolves the pool, rejects a duplicate
 * name and clones the domain without booting it. CreateVMDBCollect later turns the target domain
 * into the machine model that is stored. Subclasses supply the subtype and managed status, and can
 * change disk thickness, backing-store use and extra DB edits through overrides.
 */
using System;
using System.Text;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// VM作成操作を表すクラスの基底クラス。
    /// </summary>
    public abstract class KvmCreateVMOperation : KvmMachineOperation
    {
        private const string KEY_CREATE_VM_WAIT_TIME = "CreateVMWaitTime";
        /// <summary>
        /// Seconds to pause after cloning; the registry value under the key above replaces it.
        /// </summary>
        private const int defaultCreateVMWaitTime = 5;

        protected Model.Machine vm;
        protected Model.Manager vmServerManager;
        private Model.Machine vmServerMachine;
        private Model.DiskPartition datastore;

        /// <summary>
        /// Set by CreateVMByReference and freed in CleanUp; the other steps use it only after
        /// cloning.
        /// </summary>
        private LibvirtDomain targetDomain;
        // Source
        private LibvirtStorageVolume sourceVolume;
        // Target
        private LibvirtStoragePool targetPool;
        // Managed Status/Type
        protected abstract ManagedStatus MachineManagedstatus { get; }
        protected abstract MachineSubType MachineMachineSubType { get; }
        /// <summary>
        /// 作成するVMまたはReplicaを表すModel.Machineオブジェクトを取得/設定する。
        /// </summary>
        public Model.Machine VM
        {
            get { return this.vm; }
            set { vm = value; }
        }
        /// <summary>
        /// 作成先のVM サーバを表すModel.Managerオブジェクトを取得する。
        /// </summary>
        public Model.Manager VMServerManager
        {
            get { return vmServerManager; }
        }
        /// <summary>
        /// 作成先のVM サーバ（サービスプロセッサ）を表すModel.Machineオブジェクトを取得する。
        /// </summary>
        public Model.Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }
        /// <summary>
        /// 作成先のVM データストアを表すModel.DiskPartitionオブジェクトを取得する。
        /// </summary>
        public Model.DiskPartition Datastore
        {
            get { return datastore; }
        }
        /// <summary>
        /// 作成対象領域の情報
        /// </summary>
        internal LibvirtDomain TargetDomain
        {
            get { return this.targetDomain; }
            set { this.targetDomain = value; }
        }
        /// <summary>
        /// 作成対象バックアップディスクを利用する有無の情報
        /// </summary>
        protected virtual bool BackingStore
        {
            // Passed to the clone call; subclasses return true to base the new disk on a backing
            // store.
            get { return false; }
        }
        /// <summary>
        /// 作成元(ソースディスク)情報
        /// </summary>
        internal LibvirtStorageVolume SourceVolume
        {
            get { return this.sourceVolume; }
            set { sourceVolume = value; }
        }
        /// <summary>
        /// 作成先(ターゲットプール)情報
        /// </summary>
        internal LibvirtStoragePool TargetPool
        {
            get { return this.targetPool; }
            set { this.targetPool = value; }
        }

        /// <summary>
        /// Not read or written by any member of this class.
        /// </summary>
        protected bool isRecycled = false;

        /// <summary>
        /// VM作成操作のインスタンスを初期化する。
        /// </summary>
        /// <param name="manager">監視元のVM管理を表すModel.Manager</param>
        /// <param name="vm">作成するVMまたはReplicaを表すModel.Machine</param>
        /// <param name="masterVM">作成元となるMasterVMを表すModel.Machine</param>
        /// <param name="vmServerManager">作成先のVM サーバを表すModel.Manager</param>
        /// <param name="vmServerMachine">作成先のVM サーバ（サービスプロセッサ）を表すModel.Machine</param>
        /// <param name="datastore">作成先のデータストアを表すModel.DiskPartitionオブジェルト</param>
        /// <param name="timeout">タイムアウト時間(ミリ秒)</param>
        protected KvmCreateVMOperation(Model.Manager manager, Model.Machine vm, Model.Machine masterVM, Model.Manager vmServerManager, Model.Machine vmServerMachine, Model.DiskPartition datastore, int timeout)
            : base(manager, masterVM, timeout, true)
        {
            this.vm = vm;
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastore = datastore;
        }

        /// <summary>
        /// Looks up the source domain with the info needed for creation.
        /// </summary>
        protected override void SearchVM()
        {
            SearchVM(RequiredDomainInfo.Create);
        }

        // clone as linked-clone target vm from source snapshot,
        // or clone as thin provisioning target vm from source replica
        // always non-boot target domain
        protected void CreateVMByReference(bool copyNetwork)
        {
            // The source checks come before the target connection and pool, so a running or
            // diskless source fails without contacting the target server.
            SearchVM();
            CheckSourceVM();

            // Replaces TargetConnection with a connection to the destination server; the pool
            // lookup, name check and clone all use it.
            TargetConnection = GetConnection(vmServerManager);

            FindTargetPool();
            CheckDuplicateVMName(this.VM.Name, this.TargetConnection);
            TargetDomain = Domain.Clone(this.VM.Name, TargetConnection, targetPool,
                                        sourceVolume, IsSystemDiskThick(), BackingStore,copyNetwork);
            int sleepTime = GetRegistryInt(KEY_CREATE_VM_WAIT_TIME, defaultCreateVMWaitTime);
            // A value of 0 skips the pause; otherwise it is seconds, e.g. 5 sleeps 5000 ms.
            if (sleepTime != 0)
            {
                System.Threading.Thread.Sleep(sleepTime * 1000);
            }
        }

        /// <summary>
        /// Reads SourceVolume, so it gives a meaningful answer only after FindSourceVolume has set
        /// it; a null volume gives false.
        /// </summary>
        protected virtual bool IsSystemDiskThick()
        {
            TraceAll.Log("Create as thick system disk as source volume.");
            if (SourceVolume != null && (Converter.ToDiskType(SourceVolume) & DiskType.Thick) == DiskType.Thick)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Throws OperationException when the source is not powered off or has no system volume. A
        /// successful run leaves SourceVolume set for the pool check and the clone.
        /// </summary>
        protected virtual void CheckSourceVM()
        {
            // check status
            if (Domain.PowerStatus != PowerStatus.PowerOff)
            {
                throw new OperationException(string.Format(Resources.MSG_VM_NOT_OFF, Domain.Name));
            }

            // check system disk existence
            FindSourceVolume();
            if (SourceVolume == null)
            {
                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_SYSTEM_DISK, Domain.Name));
            }
        }
        
        protected virtual void FindSourceVolume()
        {
            SourceVolume = Domain.GetSystemVolume();
        }
        
        /// <summary>
        /// Both pools must be visible through the target connection, the datastore's pool and the
        /// source volume's pool. The clone refers to the source volume, which needs shared storage.
        /// </summary>
        private void FindTargetPool()
        {
            if (Datastore == null || Datastore.Name == null)
            {
                throw new OperationException(Resources.MSG_NO_GOOD_DATACENTER);
            }

            targetPool = TargetConnection.GetStoragePool(Datastore.Name);
            if (targetPool == null)
            {
                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_POOL, Datastore.Name, vmServerManager.HostName));
            }

            // test source pool is found
            if (TargetConnection.GetStoragePool(SourceVolume.PoolName) == null)
            {
                // as Source Storage Pool & Target Storage Pool are shared-pool
                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_POOL, SourceVolume.PoolName, vmServerManager.HostName));
            }
        }

        /// <summary>
        /// Refreshes the cloned domain and can stop on a duplicate MAC. It runs the ModifyDBValue
        /// hook, converts the domain to a machine model and adds this operation's subtype flag. It
        /// also sets the managed status, then creates the machine in the CMDB. From here on the vm
        /// field points to the new model.
        /// </summary>
        protected void CreateVMDBCollect(bool checkMac)
        {
            targetDomain.Update(RequiredDomainInfo.Create);
            if (checkMac)
            {
                CheckDuplicateMacAddress(TargetDomain, Guid.Empty);
            }
            ModifyDBValue();
            // VM以外にここで(KvmVMMachine)に変換する理由は、
            // MachineProfileの作成順序を利用して順番に作成するためであり、
            // より適切に対応した場合は、ここを見なおす事
            KvmVMMachine vm = KvmVMMachine.Convert(targetDomain);
            // Masterなどの内部フラグも維持しつつVMを示すフラグを付与する
            vm.Model.MachineSubType |= MachineMachineSubType;
            // サブタイプにより適切なManagedStatusを設定する
            vm.Model.ManagedStatus = MachineManagedstatus;
            this.vm = vm.Model;
            
            Trace.Log("Set Machine:[{0}] ManagedStatus:[{1}] and SubType:[{2}].", this.vm.Name, this.vm.MaintenanceStatus, this.vm.MachineSubType);
            
            // debug log before create to db
            Debug.Log("Create VM on DB. -> NewVM:[{0}]", this.vm.Name);
            try
            {
                // A CmdbOperationException here is only logged as a warning. The domain stays
                // created and the operation carries on as if it had succeeded.
                CmdbUtility.CreateVM(vm, Manager, vmServerManager, NotifyMessage);
                if (appliedCustomProperty != null)
                {
                    // The custom property is linked to the new machine's identifier, so it can
                    // only be stored after the CMDB record exists.
                    appliedCustomProperty.TargetId = this.vm.Identifier;
                    DaoUtility.AddCustomProperty(appliedCustomProperty);
                }
                Debug.Log("Lock VMCreateOperation end");
            }
            catch (CmdbOperationException e)
            {
                Warning.Log("Failed to create machine {0} to CMDB.({1})", this.vm.Name, e.Message);
            }
        }

        /// <summary>
        /// Hook run before the domain is converted, so changes to TargetDomain carry into the
        /// stored record; the default does nothing.
        /// </summary>
        protected virtual void ModifyDBValue()
        {
        }

        // override of sysopr.
        protected override void CleanUp()
        {
            if (TargetDomain != null)
            {
                // Frees the target domain handle before the base cleanup, on any outcome where
                // cloning got that far.
                TargetDomain.Free();
            }
            base.CleanUp();
        }

        /// <summary>
        /// Left empty, so cancel and error paths do nothing here beyond CleanUp.
        /// </summary>
        protected override void CancelProcessImpl()
        {
        }

        protected override void ErrorProcessImpl(Exception e)
        {
        }

        // update operation used to update recycled replica
        // erase the recycled machine and update it as snapshot in CMDB
        protected void UpdateSnapshot()
        {
            // recycle
            if (TargetDomain.IsDiskBootEnabled())
            {
                // check vm has already been boot-enabled
                if (TargetDomain.IsBootEnabled())
                {
                    // Replica is enough to boot (enough resoruces).
                    Debug.Log("Recycled replica is bootable.");
                    Debug.Log("Disabling boot.");
                    TargetDomain.DisableBoot();
                }
                else
                {
                    // Replica is not enough to boot (not enough resoruces).
                    Debug.Log("Recycled replica has insufficient memory to boot.");
                }
            }
            else
            {
                Debug.Log("Recycled replica has disk boot disabled. Enabling disk boot.");
                TargetDomain.EnableDiskBoot();

                // check vm has already been boot-enabled
                if (TargetDomain.IsBootEnabled())
                {
                    Debug.Log("Disabling boot.");
                    TargetDomain.DisableBoot();
                }
            }

            // change object name and output CMDB
            Debug.Log("Creating a frozen snapshot in DB.");
            // The extended-parameter value marks the machine as a frozen replica before
            // UpdateMachine stores it.
            VM.ExtendedParameters[KEY_SNAPSHOT] = ":Frozen-Replica";

            CmdbUtility.UpdateMachine(VM);
        }

        protected bool IsMasterOrReplica()
        {
            // The machine is looked up by the target domain's UUID. The result is false when it is
            // not in the database or has none of the Master, Replica or Recycled flags.
            Model.Machine machine = DaoUtility.GetMachineByUuid(TargetDomain.Uuid);
            return machine != null
                    && (machine.MachineSubType.HasFlag(MachineSubType.Master)
                        || machine.MachineSubType.HasFlag(MachineSubType.Replica)
                        || machine.MachineSubType.HasFlag(MachineSubType.Recycled));
        }
    }
}
