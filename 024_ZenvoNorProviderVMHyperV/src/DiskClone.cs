/*
 * Clones a virtual machine by copying disk image files. The constructor stores the customization
 * profile and passes everything else to CloneVMBase. The disk overrides handle two cases:
 * CreateSystemVHD either converts or copies the system disk, and CreateVHD copies each data disk.
 * Both first pass the target path through the scope's CheckVHDPath by reference. The path actually
 * written can therefore differ from the one given, and the caller receives it back through the ref
 * argument. PreCheck asks for a power check only when the source VM has no snapshots.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// VMディスクからの仮想マシン複製
    /// </summary>
    internal class DiskClone : CloneVMBase, IFullCloneVM
    {
        /// <summary>
        /// The customization profile is the only state this class adds; every other constructor
        /// argument is handed to the base.
        /// </summary>
        private CustomProfile customProfile;    // カスタマイズプロファイル
        public CustomProfile CustomProfile { get { return this.customProfile; } }

        /// <summary>
        ///  I:仮想マシン複製
        /// </summary>
        /// <param name="manager">ホスト</param>
        /// <param name="vm">作成対象VM.</param>
        /// <param name="template">テンプレート</param>
        /// <param name="sourceVM">複製元VM</param>
        /// <param name="customProfile">カスタマイズプロファイル</param>
        /// <param name="machineProfile">仮想マシンプロファイル</param>
        /// <param name="vmServerManager">仮想マシンサーバー</param>
        /// <param name="vmServerMachine">仮想マシンサーバーのマシン情報</param>
        /// <param name="datastore">データストア</param>
        public DiskClone(Manager manager, Machine vm, Scenario template, Machine sourceVM,
                        CustomProfile customProfile,
                        MachineProfile machineProfile,
                        Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)

            : base(manager, vm, template, sourceVM, machineProfile, vmServerManager, vmServerMachine, datastore)
        {
            this.customProfile = customProfile;
        }

        /// <summary>
        /// OverRide：VM起動状態のチェック
        /// </summary>
        /// <param name="vm"></param>
        internal override void PreCheck(HyperVVM vm)
        {
            // The power check applies only to a VM without snapshots; when snapshots exist,
            // PowerCheck is skipped entirely.
            if (!vm.HasSnapshots())
            {
                PowerCheck(vm);
            }
        }

        #region VHD作成

        /// <summary>
        /// OverRide：データディスクVHDの複製
        /// </summary>
        /// <param name="NewVHDPath"></param>
        /// <param name="OriginalPath"></param>
        internal override void CreateVHD(
            ref string NewVHDPath,
            string OriginalPath)
        {
            // VHD作成パス取得
            tvm.Scope.CheckVHDPath(ref NewVHDPath);

            //コピー
            CopyFile(tvm.Scope, NewVHDPath, OriginalPath);
        }

        /// <summary>
        /// OverRide：システムディスクVHDの作成
        /// </summary>
        /// <param name="NewVHDPath"></param>
        /// <param name="SystemDisk"></param>
        /// <param name="type"></param>
        internal override void CreateSystemVHD(
            ref string NewVHDPath,
            DiskPartition SystemDisk,
            DiskType type)
        {
            VHDType vhdtype, diskVhdType;

            // The source disk's VHD type is read first because DetermineCreateMethod weighs it
            // together with the requested DiskType.
            diskVhdType = GetDiskType(SystemDisk);

            // The stored partition name is resolved to a real file path, and that path is the
            // source for both the conversion and the copy.
            string InPath = Converter.GetReallyPath(SystemDisk.Name);

            // VHD変換可否チェック
            Boolean conversion = HyperVMachineOperation.DetermineCreateMethod(type, out vhdtype, diskVhdType);

            // When conversion is true, the disk is rewritten as vhdtype through
            // ConverVirtualHardDisk; otherwise the file is copied unchanged. Each branch resolves
            // NewVHDPath before writing.
            if (conversion)
            {
                // VHD作成パス取得
                tvm.Scope.CheckVHDPath(ref NewVHDPath);

                //ConvertVirtualHardDiskで変換してコピー
                ConverVirtualHardDisk(tvm.Scope, InPath, NewVHDPath, vhdtype);
            }
            else
            {
                // VHD作成パス取得
                tvm.Scope.CheckVHDPath(ref NewVHDPath);
                //コピー
                CopyFile(tvm.Scope, NewVHDPath, InPath);
            }
        }
        #endregion

        #region 機械実装

        /// <summary>
        /// Fixed values reported for every machine cloned by this class: ManagedStatus.ALT and
        /// subtype tobe_the_format_of_file.
        /// </summary>
        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.ALT; }
        }

        protected override MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.tobe_the_format_of_file; }
        }

        #endregion

    }
}
