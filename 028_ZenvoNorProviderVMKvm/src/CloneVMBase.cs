/*
 * Clones a powered-off replica into a new KVM domain and can reshape it from a machine profile.
 * The worker takes the semaphore and the storage lock, then creates the clone without copying
 * networks. When a profile is present, it applies CPU count, topology, memory and NICs to the
 * domain XML and commits them in one step. CPU tuning, system-disk IOPS and resize, extra disks
 * and CD drives follow that commit. The machine is then recorded in the CMDB, and ModifyDBValue
 * adjusts CPU share first when the host cannot apply a CPU limit.
 */
using System;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using System.Linq;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// リプリカからVMをクローン作成(タイプ編集可)する基底クラス。
    /// </summary>
    abstract class CloneVMBase : KvmCreateVMOperation
    {
        #region constants

        /// <summary>
        /// Configuration key for the clone timeout; the value read with it is taken as seconds and
        /// turned into milliseconds in the constructor.
        /// </summary>
        internal static readonly string KEY_TIMEOUT = "CloneTimeout";
        /// <summary>
        /// With the default, the base operation gets 21,600 × 1000 = 21,600,000 ms, which is six
        /// hours.
        /// </summary>
        internal static readonly int defaultTimeout = 21600;	// 21,600sec
        #endregion

        protected Model.Scenario template;
        /// <summary>
        /// Holds the profile given to the constructor; nothing in this class reads it.
        /// </summary>
        private Model.CustomProfile customProfile;
        /// <summary>
        /// When null, the clone keeps the source's CPU, memory, network and storage, and only the
        /// domain creation and CMDB record run.
        /// </summary>
        private Model.MachineProfile machineProfile;

        /// <summary>
        /// Model.Scenario protected field 'template' with Get operation
        /// </summary>
        public Model.Scenario Template
        {
            get { return template; }
        }

        /// <summary>
        /// Model.CustomProfile protected field 'customProfile' with Get operation
        /// </summary>
        public Model.CustomProfile CustomProfile
        {
            get { return customProfile; }
        }

        /// <summary>
        /// Model.MachineProfile protected field 'machineProfile' with Get operation
        /// </summary>
        public Model.MachineProfile MachineProfile
        {
            get { return machineProfile; }
        }

        /// <summary>
        /// コピー元リプリカのModel.Machine
        /// </summary>
        public Model.Machine SourceVM
        {
            // The constructor passes sourceVM to the base as its master machine, so the base's
            // Machine is the replica being cloned.
            get { return this.Machine; }
        }

        /// <summary>
        /// リプリカからVMをクローン作成(タイプ編集可)を実行する関数。初期化子でフィールドに初期値を設定する。
        /// </summary>
        /// <param name="manager">Model.Manager</param>
        /// <param name="vm">Model.Machine</param>
        /// <param name="template">template Model.Scenario</param>
        /// <param name="sourceVM">sourceVM Model.Machine</param>
        /// <param name="customProfile">customProfile Model.CustomProfile</param>
        /// <param name="machineProfile">machineProfile Model.MachineProfile</param>
        /// <param name="vmServerManager">vmServerManager Model.Manager</param>
        /// <param name="vmServerMachine">vmServerManager Model.Machine</param>
        /// <param name="datastore">datastore Model.DiskPartition</param>
        public CloneVMBase(Model.Manager manager, Model.Machine vm, Model.Scenario template, Model.Machine sourceVM,
                      Model.CustomProfile customProfile, Model.MachineProfile machineProfile,
                      Model.Manager vmServerManager, Model.Machine vmServerMachine, Model.DiskPartition datastore)
            : base(manager, vm, sourceVM, vmServerManager, vmServerMachine, datastore,
                        GetTimeout(KEY_TIMEOUT,defaultTimeout)*1000/*ms*/)
        {
            // Reads sourceVM.Name and vm.Name, so neither argument may be null.
            Debug.Log("Replica({0}) -> VM({1})", sourceVM.Name, vm.Name);
            this.template = template;
            this.customProfile = customProfile;
            this.machineProfile = machineProfile;
        }

        /// <summary>
        /// Steps run in a fixed order: semaphore, PreLock, storage lock, PostLock, cancel lock,
        /// clone, then profile edits and the CMDB record. The semaphore is released in the finally
        /// block even when a step throws, so a failed clone does not block later operations.
        /// </summary>
        protected override void WorkerImpl()
        {
            WaitForSemaphore();
            try
            {
                PreLock();
                lock (KvmMutex.Storage)
                {
                    PostLock();
                    lock (CancelLock)
                    {
                        // Passing false means the source's network settings are not copied; NICs
                        // come only from the profile's network entries.
                        CreateVMByReference(false);

                        // The domain is refreshed first so the profile edits work on its current
                        // XML.
                        if (machineProfile != null)
                        {
                            // update property from Asssignment
                            TargetDomain.Update(RequiredDomainInfo.Create);
                            SetCpuNum(machineProfile.CpuProfile, TargetDomain);
                            SetCpuTopology(machineProfile, TargetDomain);
                            SetMemory(machineProfile.MemoryProfile, TargetDomain);
                            SetNetwork();
                            // commit as same logic of EditVM
                            TargetDomain.CommitXml();
                            // after commit structure

                            SetCpuTune();
                            // Runs after the XML commit because it looks up the system disk on the
                            // committed domain and resizes its volume.
                            SetStorage();
                            AddCdDrives(machineProfile.StorageProfiles, TargetConnection, TargetDomain);
                        }

                        // Progress is set to 80 before the CMDB record; the rest is left to the
                        // caller.
                        ProgressPercentage = 80;
                        // Passing true runs the duplicate-MAC check on the new domain before it is
                        // written to the CMDB.
                        CreateVMDBCollect(true);
                    }
                }
            }
            finally
            {
                ReleaseSemaphore();
            }
        }

        /// <summary>
        /// Decides whether the clone's system disk is created thick. With no profile or no storage
        /// list the result is false. With a list that has no system-disk entry, the source volume's
        /// type decides through the base method. A system-disk entry decides by its own Thick flag.
        /// </summary>
        protected override bool IsSystemDiskThick()
        {
            bool result = false;
            if (machineProfile != null && machineProfile.StorageProfiles != null)
            {
                // Guarantee system disk redundency
                Model.StorageProfile diskProfile = machineProfile.StorageProfiles.FirstOrDefault(s => s.Type == StorageType.SystemDisk);
                if (diskProfile == null)
                {
                    result = base.IsSystemDiskThick();
                }
                else if ((diskProfile.DiskType & DiskType.Thick) == DiskType.Thick)
                {
                    result = true;
                    TraceAll.Log("System Disk Request: {0}, {1}, {2}, {3}, {4}, {5}", 
                                    diskProfile.Request, diskProfile.Type, diskProfile.Size, 
                                    diskProfile.Number, diskProfile.Location, diskProfile.Name);
                }
            }
            return result;
        }

        /// <summary>
        /// Adds one NIC for each Ethernet entry in the profile, attached to the network named by
        /// ConnectedDevice. Other network types are logged and skipped. Bandwidth limits are
        /// dropped with a warning when the connection does not support them, and the NIC is still
        /// added.
        /// </summary>
        private void SetNetwork()
        {
            if (machineProfile.NetworkProfiles == null)
            {
                return;
            }
            Bandwidth[] bandwidth;
            foreach (Model.NetworkProfile profile in machineProfile.NetworkProfiles)
            {
                TraceAll.Log("NIC Request: {0}, {1}, {2}, {3}", 
                                profile.Request, profile.Type, profile.IndexId, profile.ConnectedDevice);
                if (profile.Type != NetworkType.Ethernet)
                {
                    TraceAll.Log("Invalid Network Type: {0}", profile.Type);
                    continue;
                }
                bandwidth = GetBandwidth(profile, null);
                if (bandwidth != null && !TargetConnection.IsBandwidthSupported())
                {
                    Warning.Log(Resources.MSG_NIC_BANDWIDTH_NOT_SUPPORTED);
                    bandwidth = null;
                }
                TargetDomain.SetXmlAddNic(GetNetwork(profile.ConnectedDevice, TargetConnection), 
                                            GetNicModel(), 
                                            false, bandwidth);
            }
        }

        /// <summary>
        /// The NIC model is taken from the source domain's first NIC, so new NICs match the
        /// replica. A source with no NIC gives null.
        /// </summary>
        private string GetNicModel()
        {
            LibvirtVNic vnic = Domain.GetFirstNic();
            if (vnic == null)
            {
                return null;
            }
            return vnic.Model;
        }

        /// <summary>
        /// Applies the CPU limit only when the host supports CPU tuning and the domain reports a
        /// non-zero rated frequency. An unsupported host logs a warning only when a non-zero limit
        /// was asked for.
        /// </summary>
        private void SetCpuTune()
        {
            if (machineProfile.CpuProfile == null)
            {
                return;
            }
            if (!TargetConnection.IsCpuTuneSupported())
            {
                if (machineProfile.CpuProfile.Limit != 0)
                {
                    Warning.Log("CPU Limit is not supported by libvirt version:{0}",
                                        TargetConnection.LibVersion);
                }
                return;
            }
            if (TargetDomain.CpuRatedFrequency == 0)
            {
                Warning.Log("Failed to get cpu frequency. Skip CPU Tuning.");
                return;
            }
            SetCpuTune(machineProfile.CpuProfile, TargetDomain);
        }

        /// <summary>
        /// With a system-disk entry, it sets a non-zero Limit as total IOPS when throttling is
        /// supported. Except for delta replicas, it then resizes the volume when IsModified reports
        /// a change. Afterwards all profile entries are checked and added as disks.
        /// </summary>
        private void SetStorage()
        {
            if (machineProfile.StorageProfiles == null)
            {
                return;
            }
            Model.StorageProfile systemDiskProfile = machineProfile.StorageProfiles.FirstOrDefault(
                                                        x => x.Type == StorageType.SystemDisk);
            if (systemDiskProfile != null)
            {
                // Shared by the IOPS step and the resize step, so the system disk is looked up at
                // most once.
                LibvirtVDisk vdisk = null;
                if (systemDiskProfile.Limit != 0)
                {
                    if (!TargetConnection.IsIOThrottlingSupported())
                    {
                        Warning.Log(Resources.MSG_DISK_IOPS_NOT_SUPPORTED);
                    }
                    else
                    {
                        vdisk = TargetDomain.GetSystemDisk();
                        vdisk.TotalIops = systemDiskProfile.Limit;
                        Debug.Log("Set iops {0}", systemDiskProfile.Limit);
                        TargetDomain.SetIops(vdisk);
                    }
                }
                // Delta replicas skip the resize, and their profile Name is not overwritten with a
                // path.
                if (MachineMachineSubType != MachineSubType.DeltaReplica)
                {
                    if (vdisk == null)
                    {
                        vdisk = TargetDomain.GetSystemDisk();
                    }
                    // The profile's Name is replaced by the clone's system-disk path, so
                    // IsModified and ResizeVolume act on the new volume and not on the source.
                    systemDiskProfile.Name = vdisk.Path;
                    if (IsModified(systemDiskProfile, vdisk.Path))
                    {
                        Trace.Log("Resizing {0} {1}",
                                            systemDiskProfile.Name, systemDiskProfile.Size);
                        TargetConnection.ResizeVolume(systemDiskProfile.Name, Converter.ToCapacity(systemDiskProfile));
                    }
                }
            }
            CheckStorageProfiles(this.machineProfile.StorageProfiles);
            AddStorage(machineProfile.StorageProfiles, TargetConnection, TargetDomain, Datastore);
        }

        /// <summary>
        /// Sets CPU share from the profile weight, and only when CPU tuning is unsupported, since
        /// the limit is applied in SetCpuTune otherwise. When the converted share equals the
        /// current one, nothing is written.
        /// </summary>
        protected override void ModifyDBValue()
        {
            if (machineProfile == null || machineProfile.CpuProfile == null)
            {
                return;
            }
            if (TargetConnection.IsCpuTuneSupported())
            {
                // We should use the CPU Limit instead of CPU Share.
                return;
            }
            ulong newCpuShare = Converter.ToKvmCpuShare(machineProfile.CpuProfile.Weight);
            if (TargetDomain.CpuShare == newCpuShare)
            {
                TraceAll.Log("No CPU Share modification.");
                return;
            }
            TargetDomain.CpuShare = newCpuShare;
            Debug.Log("CPU Share value(KVM):{0} -> {1}", Domain.CpuShare, newCpuShare);
        }

    }
}
