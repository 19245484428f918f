
/*
 * Clones a VM from a hardware profile by creating new, empty virtual hard disks; only the size and
 * type are taken, either from the source disk or from the system disk settings. It turns on
 * boot-order changing for the shared clone flow and leaves the pre-clone check empty. Fixed disks
 * are created between PreLock and PostLock with a six-hour timeout, and every other disk type is
 * created as dynamic.
 */
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// HW Profile クローンを行うビジネスロジッククラス
    /// </summary>
    internal class HWProfileClone : CloneVMBase, ICloneFromVMScenario, ICloneEmptyVM, ICloneVM
    {
        public HWProfileClone(Model.Manager manager,
                              Model.Machine vm,
                              Scenario template,
                              Machine sourceVM,
                              MachineProfile machineProfile,
                              Model.Manager vmServerManager,
                              Model.Machine vmServerMachine,
                              DiskPartition datastore)
                              : base(manager, vm, template, sourceVM, machineProfile, vmServerManager, vmServerMachine, datastore)
        {
            // HW Profile cloneの場合は、設定変更する。
            ChangeBootOrder = true;
        }

        /// <summary>
        /// クローン前チェック
        /// </summary>
        internal override void PreCheck(HyperVVM vm)
        {
        }

        internal override void CreateVHD(ref string NewVHDPath, string OriginalPath)
        {
            // Only the size and type of the original disk are read; Size divided by 1024 twice
            // gives the megabyte count, so 10737418240 becomes 10240.
            VHDInfo info = Scope.GetVirtualHardDiskInfo(OriginalPath);
            if (info == null)
            {
                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VHD, OriginalPath));
            }
            Trace.Log("Checking VHD Info: {0}", OriginalPath);
            CreateVHD(ref NewVHDPath, info.Size / 1024 / 1024, info.VHDType);
        }

        private void CreateVHD(ref string NewVHDPath, ulong mb_size, VHDType type)
        {
            uint result;
            // VHDのタイプで処理を分ける
            if (type == VHDType.Fixed)
            {
                PreLock();

                // 360 * 60 * 1000 is 21600000 ms, or six hours, and it is set before the
                // fixed-disk job is started and waited on.
                Timeout = 360 * 60 * 1000;
                result = TargetScope.CreateFixedVirtualHardDisk(ref NewVHDPath, mb_size, out job);

                // WaitForJobCompleted uses the returned code and the job from the out parameter,
                // so it must follow the create call. ConfirmFileExists then checks the path handed
                // back through ref.
                WaitForJobCompleted(result);

                ConfirmFileExists(TargetScope, NewVHDPath);

                PostLock();
            }
            else
            {
                result = TargetScope.CreateDynamicVirtualHardDisk(ref NewVHDPath, mb_size, out job);

                WaitForJobCompleted(result);

                ConfirmFileExists(TargetScope, NewVHDPath);
            }
        }

        /// <summary>
        /// VM作成時にSystemDiskを作成
        /// </summary>
        internal override void CreateSystemVHD(ref string NewVHDPath, DiskPartition SystemDisk, DiskType type)
        {
            TargetScope.CheckDiskSizeMB(SystemDisk.Size, SystemDisk.DeviceFilePath);

            VHDType vhdType = VHDType.Unknown;
            // Fixed is tested first, so a value with both the Fixed and Dynamic flags yields a
            // fixed disk. With neither flag the type stays Unknown, and CreateVHD builds a dynamic
            // disk.
            if ((type & DiskType.Fixed) == DiskType.Fixed)
            {
                vhdType = VHDType.Fixed;
            }
            else if ((type & DiskType.Dynamic) == DiskType.Dynamic)
            {
                vhdType = VHDType.Dynamic;
            }
            // SystemDisk.Size is passed as mb_size without conversion, unlike the byte-to-megabyte
            // division in the other overload.
            CreateVHD(ref NewVHDPath, (ulong)SystemDisk.Size, vhdType);
        }

        protected override MachineSubType MachineMachineSubType => MachineSubType.VM;

        protected override ManagedStatus MachineManagedstatus => ManagedStatus.Managed;

    }
}
