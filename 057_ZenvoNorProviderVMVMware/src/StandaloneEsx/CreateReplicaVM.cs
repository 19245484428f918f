/*
 * Creates a replica VM by copying the disks of a master VM, or of one named snapshot of it, onto a
 * chosen datastore through the FileCopyOperation pipeline. The overrides here feed that pipeline.
 * CheckSourceVMState fills masterSnapshotConfig, and GetMasterConfigInfo and GetCopySrcDevices
 * both return it directly, so that check must have run before either is used. When the requested
 * name is already taken, the duplicate checks catch the DuplicateNameException. They register the
 * VM that already holds the name, write the CMDB, and return true instead of failing. Copied disks
 * are requested as thin unless a registry value turns that off.
 */
using System;
using VimApi;
using ZenvoNor.Provider.VM.VMware;
using Model = ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// 仮想マシンを作成する(複製)
    /// </summary>
    public class CreateReplicaVM : FileCopyOperation, ICreateReplicaVM
    {
        /// <summary>
        /// Snapshot to copy from. When it is null the master VM's live configuration is the copy
        /// source, and the snapshot-specific version checks are skipped.
        /// </summary>
        Model.Snapshot snapshot;
        /// <summary>
        /// Assigned only in CheckSourceVMState and null until then. GetCopySrcDevices dereferences
        /// it without a check.
        /// </summary>
        VirtualMachineConfigInfo masterSnapshotConfig;

        /// <summary>
        /// 作成元VM
        /// </summary>
        public Model.Machine MasterVM
        {
            get { return SourceVM; }
        }

        /// <summary>
        ///  スナップショット
        /// </summary>
        public Model.Snapshot Snapshot
        {
            get { return snapshot; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="vm"></param>
        /// <param name="masterVM"></param>
        /// <param name="snapshot"></param>
        /// <param name="vmServerManager"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datastore"></param>
        public CreateReplicaVM(Model.Manager manager, Model.Machine vm, Model.Machine masterVM, Model.Snapshot snapshot, Model.Manager vmServerManager, Model.Machine vmServerMachine, Model.DiskPartition datastore)
            : base(manager, vm, null, masterVM, null, null, vmServerManager, vmServerMachine, datastore, VMwareOperation.GetTimeout("CreateReplica", 3600))
        {
            // The base receives null for the template, profile and one further slot. The timeout
            // comes from GetTimeout under the key "CreateReplica", with 3600 supplied as the
            // default.
            this.snapshot = snapshot;            
        }

        /// <summary>
        /// 引数の妥当性チェック
        /// </summary>
        protected override void ValidateArguments()
        {
            base.ValidateArguments();
            // A datastore is required because FindDatastore looks the copy target up by its name.
            if (Datastore == null)
            {
                throw new OperationException(Resource.DatastoreNotSpecified);
            }
            
            VMwareOperation.Trace.Log("ok : ");
        }

        /// <summary>
        /// 仮想マシンの作成前に、指定した名前が利用可能かチェックする
        /// VirtualCenter に隠蔽されているか
        /// </summary>
        /// <returns></returns>
        protected override bool CheckDuplicateVmName()
        {
            string info;

            try
            {
                // If the base check returns normally, the name is free. A DuplicateNameException
                // falls through to the reuse path below, and every other exception is rethrown
                // unchanged.
                return base.CheckDuplicateVmName();
            }

            catch (DuplicateNameException)
            {
                info = string.Format(Resource.FoundVmReused, VM.Name);
                VMwareOperation.Trace.Log(info);
                base.NotifyMessage(info);
            }
            catch (Exception)
            {
                throw;
            }


            var messageText = string.Format(Resource.DuplicateVMName, VM.Name);
            // The clash is tolerated only when the machine holding the name is managed by the same
            // VMManager as this operation. No manager, or a different one, raises
            // DuplicateNameException with the DuplicateVMName message.
            var dstManager = DbUtil.GetManagers(DuplicateNameMachine, ManagerType.VMManager);
            if (dstManager == null || dstManager.Count == 0)
                throw new DuplicateNameException(messageText);
            if (Manager.Identifier != dstManager[0].Identifier)
                throw new DuplicateNameException(messageText);
            // Re-points the server manager and machine to the host of the existing VM.
            // Registration and the CMDB write then target that host rather than the one given to
            // the constructor.
            vmServerManager = DbUtil.GetVmsManager(DuplicateNameMachine);
            vmServerMachine = DbUtil.ReadMachine(this.VMServerManager.InstalledMachineId);

            Connection dstConn;
            // 配置先VC
            if (Manager.Type.Equals(ManagerType.VC))
            {
                dstConn = GetConnection(Manager);
            }
            // 配置先スタンドアロン
            else
            {
                dstConn = GetConnection(VMServerManager);
            }
            // The existing VM is registered on the chosen connection and the CMDB is written under
            // lock before true is returned.
            RegisterDuplicateNameVm(dstConn, VMServerManager, VMServerMachine, true, Datastore, true);
            WriteCMDBWithLock();
            return true;
        }
        /// <summary>
        /// 仮想マシンの作成前に、指定した名前が利用可能かチェックする
        /// VirtualCenter に隠蔽されているか
        /// </summary>
        /// <param name="target">複製対象VM</param>
        /// <returns></returns>
        protected override bool CheckDuplicateVmNameByVC(Model.Machine target)
        {
            string info;

            try
            {
                // This follows the same reuse pattern as CheckDuplicateVmName but keeps the server
                // manager and machine as they are. For a non-VC manager it uses the connection
                // held in the dstConn field, which the local variable of the same name shadows.
                return base.CheckDuplicateVmNameByVC(target);
            }
            catch (DuplicateNameException)
            {
                info = string.Format(Resource.FoundVmReused, VM.Name);
                VMwareOperation.Trace.Log(info);
                base.NotifyMessage(info);
            }
            catch (Exception)
            {
                throw;
            }

            Connection dstConn;
            // 配置先VC
            if (Manager.Type.Equals(ManagerType.VC))
            {
                dstConn = GetConnection(Manager);
            }
            // 配置先スタンドアロン
            else
            {
                dstConn = this.dstConn;
            }
            RegisterDuplicateNameVm(dstConn, VMServerManager, VMServerMachine, true, Datastore, true);
            WriteCMDBWithLock();
            return true;
        }

        /// <summary>
        /// クローン元のマネージャのバージョンをチェックする
        /// </summary>
        /// <param name="conn"></param>
        protected override void CheckManagerVersion(Connection conn)
        {
            // The base check always runs first. The extra vSphere 4.0 rule is applied only when a
            // snapshot was given.
            base.CheckManagerVersion(conn);
            if (snapshot == null)
                return;

            if (conn.ValidateManagerVersion40Under(conn.ServiceContent.about))
            {
                throw new NotSupportedException(string.Format(Resource.NotSuportVersion, conn.ServiceContent.about.version));
            }
        }

        /// <summary>
        /// クローン元の仮想マシンの状態をチェックする
        /// </summary>
        protected override void CheckSourceVMState()
        {
            base.CheckSourceVMState();
            //RegistryUtility.TryGetDword("u2Experimental", 0) == 1の場合、スナップショット対象ESXのバージョンを確認しない
            if (dstConn.ValidateManagerVersion40Under(dstConn.ServiceContent.about) && snapshot != null && RegistryUtility.TryGetDword("u2Experimental", 0) == 0)
            {
                throw new NotSupportedException(string.Format(Resource.NotSuportVersion, dstConn.ServiceContent.about.version));
            }

            if (snapshot == null)
            {
                // Without a snapshot the master's current configuration becomes the copy source,
                // and the snapshot checks below are skipped.
                masterSnapshotConfig = masterVM.GetVirtualMachineConfigInfo();
               
                return;
            }

            // The snapshot is looked up by name on the source connection. It must have been taken
            // while the VM was powered off.
            VirtualMachineSnapshotObject sorceSnapshotInfo = VirtualMachineSnapshotObject.FindByName(srcConn, masterVM, Snapshot.Name);

            if (sorceSnapshotInfo.PowerState != VirtualMachinePowerState.poweredOff)
            {
                throw new OperationException(string.Format(Resource.SnapshotPowerStatusOff, sorceSnapshotInfo.Name));
            }

            VirtualMachineSnapshot sourceSnapshot = sorceSnapshotInfo.Snapshot;
            // RefreshAll loads the snapshot's properties so that Config reflects the server before
            // it is read and stored.
            sourceSnapshot.RefreshAll();
            if (sourceSnapshot.Config == null)
            {
                throw new OperationException("Internal Error : Snapshot.Config.");
            }
            masterSnapshotConfig = sourceSnapshot.Config;

            // A snapshot configuration with no hardware or an empty device list is rejected as
            // having no disk.
            if (masterSnapshotConfig.hardware == null || masterSnapshotConfig.hardware.device == null || masterSnapshotConfig.hardware.device.Length == 0)
            {
                throw new OperationException(string.Format(Resource.SnapshotHasNoDisk, masterVM.Name));
            }
            VirtualDisk vdisk;
            // The whole device list is scanned, and non-disk devices drop out of the as-cast. A
            // single disk in independent mode aborts the replica.
            foreach (VirtualDevice vd in masterSnapshotConfig.hardware.device)
            {
                vdisk = vd as VirtualDisk;
                if (vdisk != null && VirtualDiskObject.IsIndependentDiskMode(vdisk))
                {
                    throw new OperationException(string.Format(Resource.CanNotCreateReplicaFromIndependentDisk));
                }
            }
        }

        /// <summary>
        /// VM情報を取得します。
        /// スナップショット使用時は対象情報を返す
        /// </summary>
        /// <returns></returns>
        protected override VirtualMachineConfigInfo GetMasterConfigInfo()
        {
            return masterSnapshotConfig;
        }

        /// <summary>
        /// データストアをみつる
        /// </summary>
        /// <param name="dstCR"></param>
        protected override void FindDatastore(ComputeResource dstCR)
        {
            // The datastore is resolved by name against both the destination compute resource and
            // host, and the result is kept in ds for the copy. A miss raises DatastoreNotFound.
            ds = VMware.Datastore.FindByName(dstCR, dstHost, datastore.Name);
            if (ds == null)
            {
                throw new OperationException(string.Format(Resource.DatastoreNotFound, datastore.Name));
            }
        }

        /// <summary>
        /// ロックする文字列
        /// </summary>
        /// <returns></returns>
        protected override string GetLockString()
        {
            // The key is the source VM's identifier, so replicas of the same master share one lock
            // string. FullCloneVM keys on the template instead.
            return sourceVM.Identifier.ToString();
        }

        /// <summary>
        /// コピー元デバイスを戻す
        /// スナップショット使用時は対象情報を返す
        /// </summary>
        /// <returns></returns>
        protected override VirtualDevice[] GetCopySrcDevices()
        {
            // Returns either the snapshot's devices or the live devices, depending on which
            // configuration CheckSourceVMState stored.
            return masterSnapshotConfig.hardware.device;
        }

        /// <summary>
        /// データストアへのコピー時のディスクタイプを返す。
        /// レジストリに、 DisableThinProvisionReplicaがある場合は以下の処理をおこなわない。
        /// </summary>
        /// <param name="eagerZeroed"></param>
        protected override VirtualDiskType GetCopyDiskType(bool eagerZeroed)
        {
            // Any nonzero DisableThinProvisionReplica value yields unknown. The eagerZeroed
            // argument is not consulted in either branch.
            if(RegistryUtility.TryGetDword("DisableThinProvisionReplica", 0) != 0){
                return VirtualDiskType.unknown;
            }
            // Thin に設定
            return VirtualDiskType.thin;
        }

        /// <summary>
        /// CMDB登録時のManagedStatus
        /// </summary>
        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.managed; }
        }

        /// <summary>
        /// CMDB登録時のMachineSubType
        /// </summary>
        protected override MachineSubType MachineMachineSubType
        {
            // The CMDB entry is recorded as a managed replica.
            get { return MachineSubType.replica; }
        }
    }
}
