using System;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// 差分VM複製シナリオを実行するクラスです。
    /// </summary>
    internal class DifferentialClone : CloneVMBase, ILinkedCloneVM
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">Managerオブジェクト</param>
        /// <param name="vm">VMのリソース情報</param>
        /// <param name="template">複製元VM情報オブジェクト</param>
        /// <param name="sourceVM">複製元VMのリソース情報</param>
        /// <param name="machineProfile">CPU,メモリーなどのプロファイル情報</param>
        /// <param name="vmServerManager">VMサーバーオブジェクト</param>
        /// <param name="vmServerMachine">VMサーバーオブジェクト</param>
        /// <param name="datastore">複製先の設定</param>
        public DifferentialClone(Manager manager, Machine vm, Scenario template, Machine sourceVM, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore) :
            base(manager, vm, template, sourceVM, machineProfile, vmServerManager, vmServerMachine, datastore)
        {
            // Differencing disks are never expanded, because their size follows the parent disk.
            this.expandSystemDisk = false;
        }

        /// <summary>
        ///     初期状態のチェックを行います
        /// </summary>
        /// <param name="vm"></param>
        internal override void PreCheck(HyperVVM vm)
        {
            // The power state check runs only when the source VM has no snapshots.
            if (!vm.HasSnapshots())
            {
                //vmが起動している場合は作業をキャンセルする
                PowerCheck(vm);
            }
        }

        /// <summary>
        /// Virtual Hard Diskファイルの複製を行います。
        /// </summary>
        /// <param name="NewVHDPath">複製したVirtual Hard Diskファイルのパス名を格納する</param>
        /// <param name="OriginalPath">複製元Virtual Hard Diskファイルのパス名</param>
        internal override void CreateVHD(ref string NewVHDPath, string OriginalPath)
        {
            // The new disk is a child of OriginalPath. The scope may rewrite NewVHDPath, so the
            // existence check uses the returned value.
            uint retValue = tvm.Scope.CreateDifferencingVirtualHardDisk(ref NewVHDPath, OriginalPath, out job);
            WaitForJobCompleted(retValue);
            ConfirmFileExists(tvm.Scope, NewVHDPath);
        }

        /// <summary>
        /// システムディスクのVirtual Hard Diskファイルを複製します。
        /// </summary>
        /// <param name="NewVHDPath">複製したVirtual Hard Diskファイルのパス名を格納する</param>
        /// <param name="SystemDisk">システムディスク</param>
        /// <param name="type">ディスクタイプ</param>
        internal override void CreateSystemVHD(ref string NewVHDPath, DiskPartition SystemDisk, DiskType type)
        {
            // The disk type argument is ignored, and the system disk is always a differencing
            // child of the source system disk.
            CreateVHD(ref NewVHDPath, Converter.GetReallyPath(SystemDisk.Name));
        }

        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.Identified; }
        }

        protected override MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.Linked; }
        }

    }
}
