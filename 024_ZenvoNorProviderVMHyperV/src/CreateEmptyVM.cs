/*
 * Creates a new Hyper-V VM without a source image, sized entirely from a machine profile.
 * WorkerImpl validates the profile and checks the name. Then, holding the target scope's lock
 * after PreLock, it picks the system disk and generation and builds the VM. Cluster registration,
 * custom properties and the DB refresh follow outside the lock. The system disk is a fresh fixed
 * or dynamic VHD made by CreateSystemVHD, and the copy-based CreateVHD overload does nothing.
 */
using System;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Provider.VM.HyperV;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;
using ZenvoNor.Provider;
using System.Management;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal class CreateEmptyVM : CloneVMBase, ICreateEmptyVM
    {
        #region ICreateEmptyVM Members

        private OsNameInformation osNameInfo = null;

        public OsNameInformation OsNameInfo
        {
            get { return osNameInfo; }
        }


        #endregion

        #region constructor

        public CreateEmptyVM(
            Model.Manager manager,
            Model.Machine vm,
            Model.MachineProfile machineProfile,
            OsNameInformation osNameInfo,
            Model.Manager vmServerManager,
            Machine vmServerMachine,
            DiskPartition datastore)
            : base(manager, vm, null, null, machineProfile, vmServerManager, vmServerMachine, datastore)
        {
            this.osNameInfo = osNameInfo;
            this.vmServerManager = vmServerManager;
        }


        #endregion

        protected override void WorkerImpl()
        {
            // Profile validation runs first, so an invalid profile fails before any name check,
            // lock or disk work.
            CheckMachineProfile(this.MachineProfile);
            String configDir = SpecificRootPath();
            CheckDuplicateVmName(this.TargetScope, this.VM.Name);
            // 排他処理
            PreLock();

            CustomProperty customProperty;
            DiskPartition systemDisk;
            HyperVScope scope;
            // PostLock runs once the scope lock is held, and everything from disk selection to VM
            // creation happens inside it, so two creations on the same scope object do not
            // interleave.
            lock (scope = this.TargetScope)
            {
                PostLock();
                systemDisk = GetSystemDisk(this.MachineProfile);
                if (systemDisk == null)
                {
                    HyperVOperation.Debug.Log(Resources.MSG_NOT_FOUND_SYSTEM_DISK);
                    throw new OperationException(Resources.MSG_NOT_FOUND_SYSTEM_DISK);
                }
                // Generation 2 is decided from the profile; any custom property this produces is
                // kept in savedCustomPropertys for later writing.
                isGeneration2 = CheckGeneration2ByMachineProfile(this.MachineProfile, this.TargetScope, false, false, out customProperty);
                if (customProperty != null)
                {
                    savedCustomPropertys.Add(customProperty);
                }
                this.CreateVMByProfile(systemDisk, configDir);
            }
            // Clustered and the cluster cache entry are set only when RegisterVM succeeds, but the
            // heartbeat setting is applied whenever the scope has a cluster.
            if (this.TargetScope.Cluster != null)
            {
                if (this.TargetScope.Cluster.RegisterVM(tvm, false))
                {
                    Clustered = true;
                    this.TargetScope.Cluster.AddVMCacheEntry(tvm);
                }
                SetCheckHeartbeat(this.TargetScope.Cluster, tvm);
            }

            // Works to server custom property setting     
            SetCustomPropertys(this.MachineProfile, tvm);

            // DBをリフレッシュする
            CreateVMDBCollect();
            // Custom properties are written to the DB after the VM record itself has been
            // collected.
            UpdateDBCustomPropertys(tvm, this.MachineProfile);
        }

        private DiskPartition GetSystemDisk(MachineProfile machineProfile)
        {
            // The first storage profile of type System wins; its type and size build a new
            // DiskPartition that takes the datastore's default directory when a datastore was
            // given, and a profile without one throws.
            foreach (StorageProfile storageProfile in machineProfile.StorageProfiles)
            {
                if (storageProfile.Type == StorageType.System)
                {
                    DiskPartition systemDisk = new DiskPartition();
                    systemDisk.Type = storageProfile.DiskType;
                    systemDisk.Size = storageProfile.Size;
                    if (Datastore != null)
                    {
                        systemDisk.DefaultDirectory = Datastore.DefaultDirectory;
                    }
                    return systemDisk;
                }
            }
            throw new OperationException(Resources.MSG_NOT_FOUND_SYSTEM_DISK);
        }

        private void CheckMachineProfile(MachineProfile machineProfile)
        {
            // Each failure is logged and then thrown as ArgumentException; a zero CPU or memory
            // quantity counts as invalid, as does an empty storage list.
            if (machineProfile == null)
            {
                HyperVOperation.Error.Log(string.Format(Resources.MSG_PARAMETER_INVALID, "MachineProfile"));
                throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_INVALID, "MachineProfile"));
            }
            if (machineProfile.CpuProfile == null
                      || machineProfile.CpuProfile.VirtualQuantity == 0)
            {
                HyperVOperation.Error.Log(string.Format(Resources.MSG_PARAMETER_INVALID, "MachineProfile.CpuProfile"));
                throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_INVALID, "MachineProfile.CpuProfile"));
            }
            if (machineProfile.MemoryProfile == null
                      || machineProfile.MemoryProfile.VirtualQuantity == 0)
            {
                HyperVOperation.Error.Log(string.Format(Resources.MSG_PARAMETER_INVALID, "MachineProfile.MemoryProfile"));
                throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_INVALID, "MachineProfile.MemoryProfile"));
            }
            if (machineProfile.StorageProfiles == null
                      || machineProfile.StorageProfiles.Count < 1)
            {
                HyperVOperation.Error.Log(string.Format(Resources.MSG_PARAMETER_INVALID, "MachineProfile.StorageProfiles"));
                throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_INVALID, "MachineProfile.StorageProfiles"));
            }
        }

        internal override void CreateSystemVHD(ref string NewVHDPath
                                    , DiskPartition SystemDisk
                                    , DiskType type)
        {
            // support disk expantion 1/28
            this.TargetScope.CheckDiskSizeMB(SystemDisk.Size, SystemDisk.DeviceFilePath);
            // The size is checked against the disk's device path before the profile disk type is
            // mapped to a VHD type.
            VHDType vDiskType = Converter.ToVHDType(type);

            // SystemDisk.Size is passed on as the megabyte size of the new disk.
            this.CreateVHD(ref NewVHDPath, (UInt64)SystemDisk.Size, vDiskType);

        }

        private void CreateVHD(ref string NewVHDPath
                                            , UInt64 mb_size
                                            , VHDType type)
        {
            UInt32 returnValue;
            // Fixed creation runs between PreLock and PostLock with Timeout raised to 21600000;
            // dynamic creation uses neither and keeps the current Timeout.
            if (type == VHDType.Fixed)
            {
                this.PreLock();
                this.Timeout = 21600000;
                returnValue = this.TargetScope.CreateFixedVirtualHardDisk(ref NewVHDPath, mb_size, out job);
                WaitForJobCompleted(returnValue);

                // In both branches the file's existence is confirmed after the job reports
                // completion.
                ConfirmFileExists(this.TargetScope, NewVHDPath);

                this.PostLock();
                return;
            }
            returnValue = this.TargetScope.CreateDynamicVirtualHardDisk(ref NewVHDPath, mb_size, out job);
            WaitForJobCompleted(returnValue);

            ConfirmFileExists(this.TargetScope, NewVHDPath);
        }

        protected override ZenvoNor.ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.Managed; }
        }

        protected override MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.Normal; }
        }

        #region AbstractOperationImpl Members  for I_UNKNOW CreatedVMState


        internal override void CreateVHD(ref string NewVHDPath, string OriginalPath)
        {
            // Invalid opertoion with Empty VM
        }

        #endregion
    }
}
