/*
 * Builds a linked clone whose disks are delta disks on top of a snapshot of the master VM, through
 * the CreateFromVMScenario pipeline. CheckSourceVMState takes the first snapshot object built from
 * the master's snapshot data. It requires that snapshot to be powered off with a non-empty device
 * list and stores its configuration, which GetMasterConfigInfo returns later.
 * GetVirtualMachineConfig lets the base build the config spec, then turns each virtual disk change
 * into creation of a new delta disk on the target datastore. Managers below vSphere 4.0 are
 * refused, and the CMDB records the VM as a managed linked clone.
 */
using ZenvoNor.Provider.VM.VMware;
using Model = ZenvoNor.Model;
using VimApi;
using System;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// リンククローン作成
    /// </summary>
    public class DifferentialCloneVM : CreateFromVMScenario, ILinkedCloneVM
    {
        /// <summary>
        /// Assigned only in CheckSourceVMState. GetMasterConfigInfo returns it as is, so it is null
        /// if that check has not run.
        /// </summary>
        VirtualMachineConfigInfo masterSnapshotConfig;

        /// <summary>
        /// 操作名
        /// </summary>
        protected override string OperationName { get { return "Differential Clone"; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="VM"></param>
        /// <param name="Template"></param>
        /// <param name="SourceVM"></param>
        /// <param name="machineProfile"></param>
        /// <param name="VMServerManager"></param>
        /// <param name="VMServerMachine"></param>
        /// <param name="datastore"></param>
        public DifferentialCloneVM(Model.Manager manager, Model.Machine VM, Model.Scenario Template, Model.Machine SourceVM, Model.MachineProfile machineProfile, Model.Manager VMServerManager, Model.Machine VMServerMachine, Model.DiskPartition datastore)
            : base(manager, VM, Template, SourceVM, machineProfile, null, VMServerManager, VMServerMachine, datastore, VMwareOperation.GetTimeout("LinkedCloneVM", 3600))
        {
        }


        /// <summary>
        /// 引数の妥当性チェック
        /// </summary>
        protected override void ValidateArguments()
        {
            base.ValidateArguments();
            // A network profile and a datastore are both required. Missing either one raises
            // OperationException.
            if (NetworkProfileModel == null)
            {
                throw new OperationException(Resource.VNetDefNoSpecified);
            }
            if (Datastore == null)
            {
                throw new OperationException(Resource.DatastoreNotSpecified);
            }

            VMwareOperation.Trace.Log("ok : ");

        }

        /// <summary>
        /// クローン元のマネージャのバージョンをチェックする
        /// </summary>
        /// <param name="conn"></param>
        protected override void CheckManagerVersion(Connection conn)
        {
            // VMware vSphere 4.0未満
            if (conn.ValidateManagerVersion40Under(conn.ServiceContent.about))
            {
                // The base check is not called, so this version rule is the only one applied.
                throw new NotSupportedException(string.Format(Resource.NotSuportVersion, conn.ServiceContent.about.version));
            }
        }

        /// <summary>
        ///            クローン元の仮想マシンの状態をチェックする
        /// </summary>
        protected override void CheckSourceVMState()
        {
            // The base state check is not called. A master without a snapshot is rejected here,
            // and so is one whose snapshot data yields a null or empty object list.
            if (!masterVM.IsSnapshoted)
            {
                throw new OperationException(string.Format(Resource.VmHasNoSnapshot, masterVM.Name));
            }

            VirtualMachineSnapshotObject[] sourceSnapshots = VirtualMachineSnapshotObject.CreateSnapshotObject(srcConn, masterVM.Snapshot);
            if (sourceSnapshots == null || sourceSnapshots.Length == 0)
            {
                throw new OperationException(string.Format(Resource.VmHasNoSnapshot, masterVM.Name));
            }

            // Only the first snapshot object is used, and any further entries are ignored.
            VirtualMachineSnapshotObject sorceSnapshotInfo = sourceSnapshots[0];

            if (sorceSnapshotInfo.PowerState != VirtualMachinePowerState.poweredOff)
            {
                throw new OperationException(string.Format(Resource.SnapshotPowerStatusOff, sorceSnapshotInfo.Name));
            }

            VirtualMachineSnapshot sourceSnapshot = sourceSnapshots[0].Snapshot;
            sourceSnapshot.RefreshAll();
            if (sourceSnapshot.Config == null)
            {
                throw new OperationException("Internal Error : Snapshot.Config.");
            }
            // The refreshed snapshot configuration becomes the source for the config spec.
            masterSnapshotConfig = sourceSnapshot.Config;

            if (masterSnapshotConfig.hardware == null || masterSnapshotConfig.hardware.device == null || masterSnapshotConfig.hardware.device.Length == 0)
            {
                throw new OperationException(string.Format(Resource.SnapshotHasNoDisk, masterVM.Name));
            }
        }

        /// <summary>
        /// スナップショットを取得
        /// </summary>
        /// <returns></returns>
        protected override VirtualMachineConfigInfo GetMasterConfigInfo()
        {
            return masterSnapshotConfig;
        }

        /// <summary>
        /// 複製する仮想マシンの情報を取得し、Disk用に編集する
        /// </summary>
        protected override void GetVirtualMachineConfig()
        {
            base.GetVirtualMachineConfig();
            
            // This must follow the base call, because it rewrites confSpec.deviceChange as the
            // base built it.
            ChangeToDeltaDisk();
  
        }

        private void ChangeToDeltaDisk()
        {
            // 仮想ディスクを差分ディスクの作成に置き換える
            var deviceChanges = confSpec.deviceChange;
            // deviceChange must be non-null, since Array.ForEach throws ArgumentNullException on a
            // null array. Inside the lambda, return only skips to the next element.
            Array.ForEach(deviceChanges, spec =>
            {
                // 仮想ディスク以外には関与しない
                var disk = spec.device as VirtualDisk;
                if (disk == null)
                {
                    return; // continue
                }

                // データストア
                var ds_url = "[" + this.ds.DatastoreInfo.name + "]";

                // Delta Disk作成
                var newDeltaDisk = VirtualDiskObject.CreateNewDeltaDisk(disk, disk, ds_url);
                // The datastore prefix has the form "[name]"; a datastore named ds1 gives "[ds1]".
                // The disk is passed as both of the first two arguments to CreateNewDeltaDisk. A
                // null result leaves this change exactly as the base built it.
                if (newDeltaDisk == null)
                {
                    return; // continue
                }

                // The change now creates a new delta file and adds the device. The Specified flags
                // must be set, or the XML serializer omits fileOperation and operation.
                spec.device = newDeltaDisk;
                spec.fileOperation = VirtualDeviceConfigSpecFileOperation.create;
                spec.fileOperationSpecified = true;
                spec.operation = VirtualDeviceConfigSpecOperation.add;
                spec.operationSpecified = true;
            });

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
            // The CMDB entry is recorded as a managed linked clone.
            get { return MachineSubType.linkedClone; }
        }

    }
}
