/*
 * Clones a Hyper-V virtual machine from an existing source VM on a target scope. WorkerImpl checks
 * the name, locks the target scope and looks up the source VM, then takes one of two paths. With
 * no usable CPU or memory profile, CreateVMByReferenceVM copies NICs, CPU, memory, disks and boot
 * order straight from the source. Otherwise CreateVMByProfile builds the VM from the machine
 * profile and copies only the remaining settings from the source. Each change is a WMI call whose
 * job handle lands in the shared job field and is waited on before the next step. The source
 * (svm), the new VM (tvm) and bootSourceOrderMapping are shared across these steps, and subclasses
 * supply the system VHD.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using System;
using System.Management;

namespace ZenvoNor.Provider.VM.HyperV
{

    /// <summary>
    /// Base for clone operations. Subclasses must implement CreateSystemVHD and may override
    /// PreCheck (empty here) and ChangeDiskSize; everything else runs through WorkerImpl on a
    /// worker supplied by CreateVMBase.
    /// </summary>
    internal abstract class CloneVMBase : CreateVMBase
    {
        /// <summary>
        /// Key for the clone timeout read by HyperVOperation.GetTimeout. The constructor multiplies
        /// the result by 1000 before handing it to the base, so the default 3600 becomes 3600000.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "CloneTimeout";
        private static readonly int defaultTimeout = 3600;

        /// <summary>
        /// Heartbeat-check switch read through GetRegistryInt. Only the value 1 turns the check on;
        /// the default 0 and any other value leave the cluster untouched.
        /// </summary>
        private static readonly string KEY_SET_CHECK_HEARTBEAT = "SetCheckHeartbeat";
        private static readonly int defaultSetCheckHeartbeat = 0;
        /// <summary>
        /// The default -1 marks "not configured". The value read is logged only when it differs
        /// from -1, but it is passed to the cluster either way.
        /// </summary>
        private static readonly string KEY_VM_RESTART_THRESHOLD = "VmRestartThreshold";
        private static readonly int defaultVmRestartThreshold = -1;

        /// <summary>
        /// Stored from the constructor and exposed through Template; no step shown here reads it
        /// otherwise.
        /// </summary>
        protected Scenario template;
        private Machine sourceVM;
        private Machine vmServerMachine;
        private MachineProfile machineProfile;
        /// <summary>
        /// Set only by CreateVMByReferenceVM when the profile lists networks. While it stays null,
        /// the NIC connection methods take network names from the source NICs instead of from the
        /// profile.
        /// </summary>
        private VirtualNetworkDefinition[] vnlist;

        /// <summary>
        /// When true, network boot is moved to the front of the boot order. In the profile path
        /// this also makes the NIC with IndexId 1 emulated on generation-1 VMs and skips copying
        /// the source boot order.
        /// </summary>
        protected bool ChangeBootOrder;
        /// <summary>
        /// Source VM as returned by SearchVM in WorkerImpl. Nearly every later step reads it, so it
        /// must be set before either creation path runs.
        /// </summary>
        private HyperVVM svm;

        /// <summary>
        /// WorkerImpl assigns this only on the profile branch, from the source product name. It is
        /// passed to CreateVM on both paths and decides whether DVD resources and disks target
        /// generation-2 layouts.
        /// </summary>
        protected bool isGeneration2;

        /// <summary>
        /// Called by CreateSystemDisk with a path already chosen by CreateVHDPath. The
        /// implementation may replace that path through ref, and the final value becomes the system
        /// disk path attached to the new VM.
        /// </summary>
        internal abstract void CreateSystemVHD(ref string NewVHDPath, DiskPartition SystemDisk, DiskType type);

        public Scenario Template { get { return template; } }
        public Machine SourceVM { get { return sourceVM; } }
        public Machine VMServerMachine { get { return vmServerMachine; } }
        public MachineProfile MachineProfile { get { return machineProfile; } }

        /// <summary>
        /// Read only by ChangeDiskSize. When false, a requested system-disk enlargement is refused
        /// with a warning instead of running ExpandVirtualHardDisk.
        /// </summary>
        protected bool expandSystemDisk = true;

        /// <summary>
        /// Stores the clone inputs; vm, datastore and the two managers go to the base.
        /// CreatedVHDList starts empty here so later steps can append to it.
        /// </summary>
        public CloneVMBase(Manager manager, Machine vm, Scenario template, Machine sourceVM, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
            : base(manager, vmServerManager, HyperVOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000, vm, datastore)
        {
            this.template = template;
            this.sourceVM = sourceVM;
            this.vmServerMachine = vmServerMachine;
            this.machineProfile = machineProfile;
            CreatedVHDList = new List<string>();
        }

        protected override void WorkerImpl()
        {
            // The root path is resolved before the duplicate-name check and the lock, so it is the
            // same for both creation paths.
            string rootpath = SpecificRootPath();
            // The name check runs before taking the lock. PreLock and PostLock are hooks on either
            // side of the lock.
            CheckDuplicateVmName(TargetScope, VM.Name);

            PreLock();
            // Locking the TargetScope object serializes VM creation on the same scope within this
            // process, covering creation, cluster registration and DB recording as one unit.
            lock (TargetScope)
            {
                PostLock();

                // Asks for settings, global settings, CPU and NIC data, because both paths copy
                // processor, memory, NIC and boot information from the source.
                svm = SearchVM(sourceVM, RequiredVMInfo.Setting | RequiredVMInfo.GlobalSetting |
                    RequiredVMInfo.CPU | RequiredVMInfo.NIC);

                // Falls back to the reference path when there is no profile, no CPU profile, a CPU
                // quantity of 0, or no memory profile. PreCheck runs only on this branch.
                if (machineProfile == null || machineProfile.CpuProfile == null ||
                    machineProfile.CpuProfile.VirtualQuantity == 0 ||
                    machineProfile.MemoryProfile == null)
                {
                    PreCheck(svm);
                    CreateVMByReferenceVM(rootpath);
                }
                else
                {
                    // Generation is detected by comparing the source product name without regard
                    // to case. Any other name gives a generation-1 clone.
                    this.isGeneration2 = sourceVM.ProductName.Equals("Hyper-V Virtual Machine G2", StringComparison.OrdinalIgnoreCase);
                    CustomProperty customProperty;
                    // Checks the generation requirements against the profile and target scope
                    // before anything is created, with the two flags fixed at true and false.
                    CheckGeneration2ByMachineProfile(machineProfile, TargetScope, true, false, out customProperty);

                    // The profile path needs the source system disk as the template for the new
                    // system VHD. Without it the operation fails before any VM is created.
                    DiskPartition systemDisk = HyperVMachineOperation.GetSystemDiskPartition(sourceVM);
                    if (systemDisk == null)
                        throw new OperationException(Resources.MSG_NOT_FOUND_SYSTEM_DISK);
                    CreateVMByProfile(systemDisk, rootpath);
                }

                // Progress reaches 80 only after either creation path has returned without
                // throwing.
                ProgressPercentage = 80;

                // Cluster work happens only when the target scope belongs to a cluster. Clustered
                // is set and the cache entry added only if RegisterVM returns true, but the
                // heartbeat setting is applied whatever that result was.
                if (TargetScope.Cluster != null)
                {
                    if (TargetScope.Cluster.RegisterVM(tvm, false))
                    {
                        Clustered = true;
                        TargetScope.Cluster.AddVMCacheEntry(tvm);
                    }

                    SetCheckHeartbeat(TargetScope.Cluster, tvm);
                }

                // Custom properties are applied to the VM first, then CreateVMDBCollect records
                // it, then the same properties are written to the DB. UpdateDBCustomPropertys runs
                // after the record is collected.
                SetCustomPropertys(MachineProfile, tvm);
                CreateVMDBCollect();

                UpdateDBCustomPropertys(tvm, MachineProfile);
            }
        }

        /// <summary>
        /// Reads the heartbeat switch and threshold on every call, so registry changes take effect
        /// on the next clone without a restart.
        /// </summary>
        protected void SetCheckHeartbeat(HyperVCluster cluster, HyperVVM tvm)
        {
            int check = HyperVOperation.GetRegistryInt(KEY_SET_CHECK_HEARTBEAT, defaultSetCheckHeartbeat);
            HyperVOperation.Debug.Log("SetCheckHeartbeat: {0}", check);
            if (check == 1)
            {
                int restart = HyperVOperation.GetRegistryInt(KEY_VM_RESTART_THRESHOLD, defaultVmRestartThreshold);
                // The threshold is logged only when configured. The cluster call below always
                // receives it, including -1 when nothing was set.
                if (restart != defaultVmRestartThreshold)
                {
                    HyperVOperation.Debug.Log("VmRestartThreshold: {0}", restart);
                }

                cluster.SetCheckHeartbeat(tvm, true, restart);
            }
        }

        /// <summary>
        /// Builds the VM from the machine profile. The order is: create with NICs, check UUID and
        /// MAC, apply CPU and memory in one modify, connect NICs, copy NIC features, boot order,
        /// NUMA, start/stop and integration settings from the source. Then it applies bandwidth,
        /// adds disks and DVDs, copies system-disk IOPS and sets the boot source order. Progress
        /// moves through 15, 20, 40, 60 and 70.
        /// </summary>
        protected void CreateVMByProfile(DiskPartition SystemDisk, string rootpath)
        {
            uint ret;
            ManagementObject newvs;
            List<string> nic_rias = new List<string>();
            List<string> disk_rias = new List<string>();
            List<string> settings = new List<string>();

            string vmname;
            // A name is required here even though CheckDuplicateVmName already ran, and the check
            // happens before any WMI call.
            if (!string.IsNullOrEmpty(VM.Name))
                vmname = VM.Name;
            else
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_NULL, "Name"));

            HyperVOperation.Debug.Log("VM Name: {0}", vmname);

            // Raw device mapping disks are rejected before the VM exists, so nothing has to be
            // rolled back. The check tests only the RDM flag bit.
            if ((this.machineProfile != null) && (this.machineProfile.StorageProfiles != null) && (this.machineProfile.StorageProfiles.Count > 0))
            {
                foreach (StorageProfile pstorage in machineProfile.StorageProfiles)
                {
                    if ((pstorage.DiskType & DiskType.RDM) == DiskType.RDM)
                        throw new NotSupportedException(string.Format(Resources.MSG_DISK_TYPE_NOT_SUPPORTED, Converter.ToTALTANORDiskType(pstorage.DiskType)));
                }
            }

            Dictionary<int, string> emulatedNICConnList = null;
            Dictionary<int, string> syntheticNICConnList = null;
            // The two dictionaries map a per-type NIC position to the network to attach. They are
            // filled together with the NIC resource texts that CreateVM embeds.
            nic_rias = MakeNICResourcesListByMachineProfile(out emulatedNICConnList, out syntheticNICConnList);
            // CreateVM returns the new system object through csmo. The job goes to the shared
            // field and is waited on before the object is used.
            ret = TargetScope.CreateVM(vmname, rootpath, nic_rias.ToArray(), isGeneration2: isGeneration2, csmo: out newvs, job: out this.job);
            WaitForJobCompleted(ret);

            // RegisterVM wraps the new system object as tvm. The raw ManagementObject is disposed
            // right after and is not used again.
            tvm = TargetScope.RegisterVM(newvs);
            newvs.Dispose();

            // UUID uniqueness is always checked. MAC uniqueness is checked only when MAC address
            // range management is off.
            CheckDuplicateUUID(tvm.Uuid);

            if (!DaoUtility.isEnableMACAddressRange())
            {
                CheckDuplicateMAC(tvm);
            }

            ProgressPercentage = 15;

            // SetNetBoot moves network boot first right away. Later the source boot order is
            // copied only when this flag is false, so this order is not overwritten.
            if (this.ChangeBootOrder) SetNetBoot(tvm);

            ProgressPercentage = 20;

            // Repeats the CPU test from WorkerImpl. The quantity doubles as the CPU count passed
            // to the limit and reservation converters, and the source VM goes in as a reference
            // for GetProcessorSetting.
            if (this.machineProfile.CpuProfile != null && this.machineProfile.CpuProfile.VirtualQuantity != 0)
            {
                UInt64 QType = (UInt64)this.machineProfile.CpuProfile.VirtualQuantity;
                uint share = Converter.CpuShareToHyperV(this.machineProfile.CpuProfile.Weight, tvm.Scope);
                UInt64 limit = Converter.CPULimitToHyperV(this.machineProfile.CpuProfile.Limit, tvm, QType);
                UInt64 reserve = Converter.CpuReservationToHyperV(this.machineProfile.CpuProfile.Reservation, tvm, QType);
                // The weight is converted with the target scope, the limit and reservation with
                // the new VM and the CPU count, so the same profile can give different raw values
                // on different hosts.
                HyperVOperation.Debug.Log("CPU Quantity: {0}, Weight: {1}, Limit: {2}, Reservation: {3}", QType, share, limit, reserve);
                using (ManagementObject proc = tvm.GetProcessorSetting(QType, share, limit, reserve, svm))
                {
                    if (proc != null)
                        settings.Add(proc.GetText(TextFormat.CimDtd20));
                }
            }
            else
            {
                HyperVOperation.Debug.Log("Invalid CpuProfile");
            }

            // Memory follows the CPU pattern. When GetMemorySetting returns null nothing is added,
            // and the VM keeps whatever CreateVM gave it.
            if (this.machineProfile.MemoryProfile != null)
            {
                UInt64 QType = (UInt64)this.machineProfile.MemoryProfile.VirtualQuantity;
                UInt64 limit = Converter.MemoryLimitToHyperV(this.machineProfile.MemoryProfile.Limit, tvm.Scope, tvm);
                uint share = Converter.MemoryShareToHyperV(this.machineProfile.MemoryProfile.Weight);
                UInt64 reserve = Converter.MemoryReservationToHyperV(this.machineProfile.MemoryProfile.Reservation, tvm.Scope);
                HyperVOperation.Debug.Log("Memory Quantity: {0}, Weight: {1}, Limit: {2}, Reservation: {3}", QType, share, limit, reserve);
                using (ManagementObject memo = tvm.GetMemorySetting(QType, limit, share, reserve, svm))
                {
                    if (memo != null)
                        settings.Add(memo.GetText(TextFormat.CimDtd20));
                }
            }
            else
            {
                HyperVOperation.Debug.Log("Invalid MemoryProfile");
            }

            // CPU and memory go in one ModifyResources call. If neither setting was produced, no
            // job is started.
            if (settings.Count > 0)
            {
                ret = tvm.ModifyResources(settings.ToArray(), out this.job);
                WaitForJobCompleted(ret);
            }

            ProgressPercentage = 40;

            // NICs are paired with connection entries purely by position within each type. The
            // i-th emulated Ethernet of the new VM uses key i of emulatedNICConnList, and likewise
            // for synthetic NICs.
            List<ManagementObject> mNewEthernets = tvm.GetEmulatedEthernet();
            List<ManagementObject> sNewEthernets = tvm.GetSyntheticEthernet();

            int indexDevice = 0;
            foreach (ManagementObject eth in mNewEthernets)
            {
                string network = null;
                // A missing key leaves network null and an empty string is stored for profiles
                // with no device, so in both cases that NIC stays unconnected.
                emulatedNICConnList.TryGetValue(indexDevice, out network);
                if (!string.IsNullOrEmpty(network))
                    ConnectNIC2VS(tvm, this.VMServerManager, network, eth.Path);
                indexDevice++;
            }

            int indexSynthetic = 0;
            foreach (ManagementObject eth in sNewEthernets)
            {
                string network = null;
                syntheticNICConnList.TryGetValue(indexSynthetic, out network);
                if (!string.IsNullOrEmpty(network))
                    ConnectNIC2VS(tvm, this.VMServerManager, network, eth.Path);
                indexSynthetic++;
            }

            // Everything in this block copies settings from the source VM and is skipped when
            // SearchVM found none.
            if (svm != null)
            {
                if (svm.Scope.IsLaterWS2012 && TargetScope.IsLaterWS2012)
                {
                    // Copy NIC settings
                    List<ManagementObject> mNICs;
                    // Feature settings are read from the source only when both hosts are WS2012 or
                    // later. The out lists hold the source NIC objects in the same order the
                    // settings were read.
                    Dictionary<string, VirtualNICFeatureSetting> mNICSettings = svm.GetEmulatedNICSettings(null, out mNICs);
                    List<ManagementObject> sNICs;
                    Dictionary<string, VirtualNICFeatureSetting> sNICSettings = svm.GetSyntheticNICSettings(null, out sNICs);
                    List<ManagementObject> mNewNICs = tvm.GetEmulatedNICInV2();
                    List<ManagementObject> sNewNICs = tvm.GetSyntheticNICInV2();
                    // When we specify the CPU or memory of a VM in the profile, 
                    // the eth NICs are created at first. (by RQM 258724)
                    // V1 -> eth0>..>eth7
                    // V2 -> synth0>..>synth7>eth0>..>eth7
                    if (mNICs.Count > mNewNICs.Count)
                    {
                        // Worked example: the source has 2 emulated NICs, the target has 0
                        // emulated and 3 synthetic. The loop takes the first min(2, 3) = 2 target
                        // synthetic NICs and moves them to the end of the emulated list. Source
                        // emulated NICs then pair with them and 1 synthetic is left for the source
                        // synthetic NICs.
                        List<ManagementObject> tmpSNewNICs = new List<ManagementObject>();
                        for (int i = 0; i < mNICs.Count - mNewNICs.Count; i++)
                        {
                            if (i >= sNewNICs.Count)
                                break;
                            tmpSNewNICs.Add(sNewNICs[i]);
                        }

                        sNewNICs.RemoveRange(0, tmpSNewNICs.Count);
                        mNewNICs.AddRange(tmpSNewNICs);
                    }
                    // The protected-network flag is copied only when both hosts are 2012 R2 or
                    // later. It is done before the feature settings so each list pairing is the
                    // one built above.
                    if (svm.Scope.IsLaterWS2012R2 && TargetScope.IsLaterWS2012R2)
                    {
                        SetClusterMonitorState(mNICs, mNewNICs);
                        SetClusterMonitorState(sNICs, sNewNICs);
                    }
                    SetNICSettings(mNICs, mNICSettings, mNewNICs);
                    SetNICSettings(sNICs, sNICSettings, sNewNICs);
                }

                // Skipped under ChangeBootOrder so the network-first order set by SetNetBoot is
                // kept.
                if (!ChangeBootOrder)
                {
                    // Boot order
                    ret = tvm.SetBootOrder(svm.BootOrder, out this.job);
                    WaitForJobCompleted(ret);
                }

                // NUMA limits are copied only between WS2012-or-later hosts.
                if (svm.Scope.IsLaterWS2012 && TargetScope.IsLaterWS2012)
                {
                    SetProcessorNUMA(svm.MaxProcessorsPerNumaNode, svm.MaxMemoryBlocksPerNumaNode, svm.MaxNumaNodesPerSocket);
                }

                // Start/Stop
                SetAutomaticAction(svm.StartupAction, svm.HyperVShutdownAction, svm.StartupActionDelay);
                
                // Integration service
                SetIntergrationService(svm.IntergrationServiceStatus);
            }

            // The loop runs only when the profile lists networks. Bandwidth is applied per profile
            // NIC, and only where CheckBandControl accepts the outbound shaping policy.
            if (machineProfile.NetworkProfiles != null)
            foreach (NetworkProfile nic in machineProfile.NetworkProfiles)
            {
                TrafficShapingPolicy shaping = HyperVUtility.GetOutTrafficShapingPolicy(nic);

                if (CheckBandControl(nic, shaping, TargetScope))
                {
                    // Bandwidth
                    ret = tvm.BandwidthControl(nic, out this.job);
                    WaitForJobCompleted(ret);
                }
            }

            ProgressPercentage = 60;

            string SystemDiskPath;
            // Creates or picks the VHD files, attaches the drives, and returns the hard-disk
            // resources still to be added. SystemDiskPath stays null when no persistent profile
            // was found.
            disk_rias = MakeAddDiskResourceList(SystemDisk, rootpath, out SystemDiskPath);

            ProgressPercentage = 70;

            // DVD resources are appended so disks and DVDs are added in one AddResources job.
            disk_rias.AddRange(this.CreateDVDResourcesList(this.machineProfile, this.isGeneration2));
            if (disk_rias.Count > 0)
            {
                ret = tvm.AddResources(disk_rias.ToArray(), out this.job);
                WaitForJobCompleted(ret);
            }

            // IOPS limits of the source system disk are carried over to the new system disk path
            // only between 2012 R2-or-later hosts. A null setting from GetSystemDiskSetting means
            // nothing to copy.
            if (svm != null && svm.Scope.IsLaterWS2012R2 && TargetScope.IsLaterWS2012R2)
            {
                VirtualHardDiskSetting vhdSetting = GetSystemDiskSetting(svm, SystemDisk);
                if (vhdSetting != null && !string.IsNullOrWhiteSpace(SystemDiskPath))
                {
                    vhdSetting.DiskFileName = SystemDiskPath;
                    ret = tvm.ModifyResources(tvm.GetVirtualHardDiskSettingData(vhdSetting), out this.job);
                    WaitForJobCompleted(ret);
                }
            }

            // The boot source order must come after disks and DVDs are attached, because it
            // reorders devices that exist on the new VM.
            SetBootSourceOrderByProfile();
            SetSecureBoot(svm);
        }

        /// <summary>
        /// Finds the source's storage allocation whose file is the given system disk and returns
        /// its IOPS values. It returns null when none match or when the matched entry has both IOPS
        /// values at 0.
        /// </summary>
        private VirtualHardDiskSetting GetSystemDiskSetting(HyperVVM svm, DiskPartition SystemDisk)
        {
            string diskName = Converter.GetReallyPath(SystemDisk.Name);
            VirtualHardDiskSetting vhdSetting = null;
            using(ManagementObjectCollection madrcs = svm.GetSpecifiedResourcesByClass("Msvm_StorageAllocationSettingData"))
            {
                foreach (ManagementObject madrc in madrcs)
                {
                    // Each enumerated object is disposed as soon as it has been checked, whether
                    // or not it matched.
                    using (ManagementObject storageAllocationSettingData = madrc)
                    {
                        string[] hostResource = storageAllocationSettingData["HostResource"] as string[];
                        if (hostResource != null && hostResource.Length > 0 && !string.IsNullOrEmpty(hostResource[0]))
                        {
                            string path = null;
                            string ex = System.IO.Path.GetExtension(hostResource[0]).ToLower();
                            // A .avhdx file is resolved to its parent through GetParentOfAVHD, so
                            // a source running on a checkpoint still matches its base disk.
                            if (ex.Equals(".avhdx"))
                            {
                                path = svm.GetParentOfAVHD(hostResource[0]);
                            }
                            else
                            {
                                path = hostResource[0];
                            }

                            // Paths are compared without regard to case against the resolved name.
                            // If several entries match, the last one processed decides the result.
                            if (path.Equals(diskName, StringComparison.OrdinalIgnoreCase))
                            {
                                vhdSetting = new VirtualHardDiskSetting();
                                vhdSetting.DiskFileName = diskName;
                                vhdSetting.IOPSLimit = HyperVWMIBase.GetValue<UInt64>(storageAllocationSettingData, "IOPSLimit");
                                vhdSetting.IOPSReservation = HyperVWMIBase.GetValue<UInt64>(storageAllocationSettingData, "IOPSReservation");
                                vhdSetting.IOPSAllocationUnits = HyperVWMIBase.GetString(storageAllocationSettingData, "IOPSAllocationUnits");
                                // A disk with no IOPS limit and no reservation gives null, so
                                // CreateVMByProfile skips the extra ModifyResources call.
                                if (vhdSetting.IOPSLimit == 0 && vhdSetting.IOPSReservation == 0)
                                    vhdSetting = null;
                            }
                        }
                    }
                }
            }

            return vhdSetting;
        }

        /// <summary>
        /// Used by the reference path on 2012 R2-or-later generation-2 sources. It rebuilds the new
        /// VM's boot source order in the source's order by translating each source device path into
        /// the matching target device.
        /// </summary>
        private void SetBootSourceOrder()
        {
            if (svm != null && svm.Scope.IsLaterWS2012R2 && svm.IsGeneration2)
            {
                // 完成时机の都合上、配列なのでこの時点ではSSCは実際のBootSourse情報は取得出来ない。
                // Build上では、BootSourceMappingのパス情報に登録しているが、実機上パスが存在しない。
                // よってテンポラリでBootSource情報を作りBootSourceOrder作成する。
                foreach (KeyValuePair<ManagementObject, string> pair in dvdDriveMapping)
                {
                    // Each DVD entry's value is an InstanceID. The allocation with that ID is
                    // looked up first, and then the resource under it at the same AddressOnParent
                    // as the key.
                    using (ManagementObject ad = this.tvm.Scope.GetSelectedInstance("Msvm_ResourceAllocationSettingData", HyperVWMIBase.Condition("InstanceID", pair.Value)))
                    {
                        if (ad != null)
                        {
                            string condi = HyperVWMIBase.Condition("Parent", ad.Path.Path, "AddressOnParent", Convert.ToUInt32(pair.Key["AddressOnParent"]));
                            using (ManagementObject bootadd = this.tvm.Scope.GetSelectedInstance("Msvm_ResourceAllocationSettingData", condi))
                            {
                                if (bootadd != null)
                                {
                                    // Adds DVD pairs to the NIC pairs that SetEmulateNICConnection
                                    // and SetSyntheticNICConnection stored earlier, so both must
                                    // run before this method.
                                    bootSourceOrderMapping.Add(pair.Key.Path.Path, bootadd.Path.Path);
                                }
                            }

                        }
                    }
                }

                List<string> newBootSourceOrder = new List<string>();

                using (ManagementObject selectedTVM = HyperVWMI.GetSettingDataBase(this.tvm.Scope, this.tvm.CSPath))
                {
                    BootSourceOrder bootorder = this.tvm.SetBootSourceMapping(selectedTVM);

                    // Walks the source boot entries in order. Source devices with no translated
                    // target device are left out, which shortens the new list.
                    foreach (KeyValuePair<string, string> pair2 in this.svm.BootSourceOrder.BootSourceMapping)
                    {
                        string sourcePath = pair2.Value;
                        string tDevicePath;
                        if (bootSourceOrderMapping.TryGetValue(sourcePath, out tDevicePath))
                        {
                            KeyValuePair<string, string> targetBootinfo = bootorder.BootSourceMapping.Find(item => (
                                item.Value.Equals(tDevicePath, StringComparison.OrdinalIgnoreCase)));
                            newBootSourceOrder.Add(targetBootinfo.Key);
                        }
                    }

                    // The order is written only when every target boot entry got a place.
                    // Otherwise a warning is raised and the VM keeps its current order.
                    if (newBootSourceOrder.Count != bootorder.BootSourceMapping.Count)
                    {
                        NotifyMessage(EventHistoryLevel.Warning, Resources.MSG_VM_BOOT_SOURCE_ORDER_UNEQUAL, this.tvm.ElementName);
                        return;
                    }

                    try
                    {
                        selectedTVM["BootSourceOrder"] = newBootSourceOrder.ToArray(); 
                        uint ret = HyperVWMIV2.ModifySystemSettings(this.tvm.Scope, selectedTVM, out this.job);
                        this.WaitForJobCompleted(ret);
                    }
                    catch (Exception e)
                    {
                        HyperVOperation.Warning.Log("Failed to set the boot source order of the VM({0}). Error message:{1}", this.tvm.ElementName, e.Message);
                        NotifyMessage(EventHistoryLevel.Warning, Resources.MSG_VM_FAILED_SET_BOOT_ORDER, this.tvm.ElementName);
                    }
                }
            }
        }

        /// <summary>
        /// Profile-path boot order for 2012 R2-or-later generation-2 sources. Example: the source
        /// boots first from a device whose subtype is a DVD drive, and the target entries are [disk
        /// A, network N, DVD D]. The DVD subtype puts D first, the first synthetic disk drive A
        /// follows, and N keeps its place, giving [D, A, N].
        /// </summary>
        private void SetBootSourceOrderByProfile()
        {
            if (svm != null && svm.Scope.IsLaterWS2012R2 && svm.IsGeneration2)
            {
                // ターゲットVMのbootSourceOrderのIDは変わらないと仮定し、
                // ソースVMと同じDeviceの種類を抜き出す。
                List<string> newBootSourceOrder = new List<string>();

                int bootOrderRawCount = 0;
                using (ManagementObject selectedTVM = HyperVWMI.GetSettingDataBase(this.tvm.Scope, this.tvm.CSPath))
                {
                    BootSourceOrder bootorder = this.tvm.SetBootSourceMapping(selectedTVM);
                    bootOrderRawCount = bootorder.BootSourceMapping.Count;

                    // Only the first source boot entry is examined, so the source order must hold
                    // at least one entry.
                    using (ManagementObject sVhdResource = new ManagementObject(
                        this.svm.Scope.Scope, new ManagementPath(this.svm.BootSourceOrder.BootSourceMapping[0].Value), null))
                    {
                        string rawResourceSubType = HyperVWMIBase.GetString(sVhdResource, "ResourceSubType");

                        foreach (KeyValuePair<string, string> pair in bootorder.BootSourceMapping)
                        {
                            using (ManagementObject rVhdResource = new ManagementObject(this.tvm.Scope.Scope, new ManagementPath(pair.Value), null))
                            {
                                string resourceSubType = HyperVWMIBase.GetString(rVhdResource, "ResourceSubType");

                                // Uses an exact, case-sensitive comparison of subtype strings.
                                // Only the first target entry with the same subtype is moved.
                                if (string.Equals(rawResourceSubType, resourceSubType))
                                {
                                    newBootSourceOrder.Add(pair.Key);
                                    // The break right after Remove ends the enumeration before the
                                    // changed list would be read again.
                                    bootorder.BootSourceMapping.Remove(pair);
                                    break;
                                }
                            }
                        }

                        // A disk is put second only when the first device was not already a
                        // synthetic disk drive, so a disk-first source gets no extra disk moved
                        // up.
                        if (!string.Equals(rawResourceSubType, "Microsoft:Hyper-V:Synthetic Disk Drive"))
                        {
                            foreach (KeyValuePair<string, string> pair in bootorder.BootSourceMapping)
                            {
                                using (ManagementObject rVhdResource = new ManagementObject(this.tvm.Scope.Scope, new ManagementPath(pair.Value), null))
                                {
                                    string rTargetResourceSubType = HyperVWMIBase.GetString(rVhdResource, "ResourceSubType");

                                    if (string.Equals("Microsoft:Hyper-V:Synthetic Disk Drive", rTargetResourceSubType))
                                    {
                                        newBootSourceOrder.Add(pair.Key);
                                        bootorder.BootSourceMapping.Remove(pair);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Entries not moved keep their original relative order after the moved ones.
                    foreach (KeyValuePair<string, string> pair in bootorder.BootSourceMapping)
                    {
                        newBootSourceOrder.Add(pair.Key);
                    }

                    // Compared with the count read before any removals, so the new order is
                    // written only when it lists every entry exactly once.
                    if (newBootSourceOrder.Count != bootOrderRawCount)
                    {
                        NotifyMessage(EventHistoryLevel.Warning, Resources.MSG_VM_BOOT_SOURCE_ORDER_UNEQUAL, this.tvm.ElementName);
                        return;
                    }

                    try
                    {
                        selectedTVM["BootSourceOrder"] = newBootSourceOrder.ToArray();
                        uint ret = HyperVWMIV2.ModifySystemSettings(this.tvm.Scope, selectedTVM, out this.job);
                        this.WaitForJobCompleted(ret);
                    }
                    catch (Exception e)
                    {
                        HyperVOperation.Warning.Log("Failed to set the boot source order of the VM({0}). Error message:{1}", this.tvm.ElementName, e.Message);
                        NotifyMessage(EventHistoryLevel.Warning, Resources.MSG_VM_FAILED_SET_BOOT_ORDER, this.tvm.ElementName);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the ClusterMonitored flag from each source NIC to the target NIC at the same
        /// position, with one modify job per NIC. Extra NICs on the longer list are ignored.
        /// </summary>
        private void SetClusterMonitorState(List<ManagementObject> sourceNICList, List<ManagementObject> destNICList)
        {
            int sourceNICIndex = 0;
            foreach (ManagementObject sourceNIC in sourceNICList)
            {
                if (sourceNICIndex >= destNICList.Count)
                    break;
                ManagementObject destNIC = destNICList[sourceNICIndex];
                destNIC["ClusterMonitored"] = HyperVWMIBase.GetValue<bool>(sourceNIC, "ClusterMonitored");
                try
                {
                    uint ret = this.tvm.ModifyResourceSettings(new string[] { destNIC.GetText(TextFormat.CimDtd20) }, out this.job);
                    this.WaitForJobCompleted(ret);
                }
                catch
                {
                    HyperVOperation.Debug.Log("Failed to inherit the 'Protected network' setting of source NIC. Source NIC : {0} Destination NIC : {1}",
                        HyperVWMIBase.GetString(sourceNIC, "InstanceID"),
                        HyperVWMIBase.GetString(destNIC, "InstanceID"));
                }

                sourceNICIndex++;
                if (sourceNICIndex >= destNICList.Count)
                    break;
            }
        }

        /// <summary>
        /// Copies security, bandwidth and offload port features from each source NIC to the target
        /// NIC at the same position. Features already on the target are modified; missing ones
        /// start from the default feature setting and are added. A source NIC with no entry in the
        /// settings map still uses up its target position without changes.
        /// </summary>
        private void SetNICSettings(List<ManagementObject> sourceNICList, Dictionary<string, VirtualNICFeatureSetting> sourceNICSettings, List<ManagementObject> destNICList)
        {
            int sourceNICIndex = 0;
            foreach (ManagementObject sourceNIC in sourceNICList)
            {
                List<string> addFeatureSettings = new List<string>();
                List<string> modifyFeatureSettings = new List<string>();

                if (sourceNICIndex >= destNICList.Count)
                    break;
                ManagementObject destNIC = destNICList[sourceNICIndex];
                string sourceId = HyperVWMIBase.GetString(sourceNIC, "InstanceID");
                if (sourceNICSettings.ContainsKey(sourceId))
                {
                    VirtualNICFeatureSetting sFeatureSetting = sourceNICSettings[sourceId];
                    ManagementPath featureManagementPath;
                    Dictionary<PortFeatureType, ManagementObject> tFeatureSetting = tvm.GetFeatureSettingByNIC(destNIC, out featureManagementPath);
                    // When the target VM is imported via TALTANOR, the default setting isn't created (2014/03/31).
                    //   the custom property setting has been completed since SCVMM2012R2 (2014/04/08)
                    if (tFeatureSetting == null)
                    {
                        // With no features and no feature path, the target NIC has no port
                        // allocation yet. One is created under a fresh GUID and the features are
                        // then read again.
                        if (featureManagementPath == null)
                        {
                            try
                            {
                                using (ManagementObject ms = HyperVWMIV2.GetComputerSystem(tvm.Scope, this.tvm.Name, this.tvm.ElementName))
                                {
                                    ManagementPath newPortPath;
                                    uint ret = this.tvm.AddEthernetPortAllocationSettingData(ms.Path, Guid.NewGuid().ToString(), destNIC.Path, null, out newPortPath, out this.job);
                                    this.WaitForJobCompleted(ret);
                                }
                            }
                            catch
                            {
                                HyperVOperation.Debug.Log("Failed to inherit the network settings of source NIC. Source NIC : {0} Destination NIC : {1}", sourceId, HyperVWMIBase.GetString(destNIC, "InstanceID"));
                                // If the port cannot be created, this source NIC is skipped and
                                // its settings are not copied.
                                continue;
                            }
                        }
                        tFeatureSetting = tvm.GetFeatureSettingByNIC(destNIC, out featureManagementPath);
                    }

                    // Each of the three features takes the modify route when the target already
                    // has it and the add route otherwise. A feature missing on the source is left
                    // alone either way.
                    if (tFeatureSetting.ContainsKey(PortFeatureType.Security))
                    {
                        if (sFeatureSetting.Security != null)
                        {
                            using (ManagementObject security = tFeatureSetting[PortFeatureType.Security])
                            {
                                security["AllowMacSpoofing"] = sFeatureSetting.Security.AllowMacSpoofing;
                                security["EnableDhcpGuard"] = sFeatureSetting.Security.EnableDhcpGuard;
                                security["EnableRouterGuard"] = sFeatureSetting.Security.EnableRouterGuard;
                                security["MonitorMode"] = sFeatureSetting.Security.MonitorMode;
                                security["AllowTeaming"] = sFeatureSetting.Security.AllowTeaming;
                                modifyFeatureSettings.Add(security.GetText(TextFormat.CimDtd20));
                            }
                        }
                    }
                    else
                    {
                        if (sFeatureSetting.Security != null)
                        {
                            // The default setting gives a template of the right class, filled with
                            // the source values and serialized for AddFeatureSettings.
                            string defaultId = HyperVWMIBase.GetPortFeatureId(PortFeatureType.Security);
                            using (ManagementObject security = tvm.GetDefaultFeatureSetting(defaultId))
                            {
                                security["AllowMacSpoofing"] = sFeatureSetting.Security.AllowMacSpoofing;
                                security["EnableDhcpGuard"] = sFeatureSetting.Security.EnableDhcpGuard;
                                security["EnableRouterGuard"] = sFeatureSetting.Security.EnableRouterGuard;
                                security["MonitorMode"] = sFeatureSetting.Security.MonitorMode;
                                security["AllowTeaming"] = sFeatureSetting.Security.AllowTeaming;
                                addFeatureSettings.Add(security.GetText(TextFormat.CimDtd20));
                            }
                        }
                    }

                    if (tFeatureSetting.ContainsKey(PortFeatureType.Bandwidth))
                    {
                        if (sFeatureSetting.Bandwidth != null)
                        {
                            using (ManagementObject bandwidth = tFeatureSetting[PortFeatureType.Bandwidth])
                            {
                                bandwidth["Reservation"] = sFeatureSetting.Bandwidth.Reservation;
                                bandwidth["Limit"] = sFeatureSetting.Bandwidth.Limit;
                                bandwidth["BurstSize"] = sFeatureSetting.Bandwidth.BurstSize;
                                bandwidth["BurstLimit"] = sFeatureSetting.Bandwidth.BurstLimit;
                                modifyFeatureSettings.Add(bandwidth.GetText(TextFormat.CimDtd20));
                            }
                        }
                    }
                    else
                    {
                        if (sFeatureSetting.Bandwidth != null)
                        {
                            string defaultId = HyperVWMIBase.GetPortFeatureId(PortFeatureType.Bandwidth);
                            using (ManagementObject bandwidth = tvm.GetDefaultFeatureSetting(defaultId))
                            {
                                bandwidth["Reservation"] = sFeatureSetting.Bandwidth.Reservation;
                                bandwidth["Limit"] = sFeatureSetting.Bandwidth.Limit;
                                bandwidth["BurstSize"] = sFeatureSetting.Bandwidth.BurstSize;
                                bandwidth["BurstLimit"] = sFeatureSetting.Bandwidth.BurstLimit;
                                addFeatureSettings.Add(bandwidth.GetText(TextFormat.CimDtd20));
                            }
                        }
                    }

                    if (tFeatureSetting.ContainsKey(PortFeatureType.Offload))
                    {
                        if (sFeatureSetting.Offload != null)
                        {
                            using (ManagementObject offload = tFeatureSetting[PortFeatureType.Offload])
                            {
                                offload["VMQOffloadWeight"] = sFeatureSetting.Offload.VMQOffloadWeight;
                                offload["IPSecOffloadLimit"] = sFeatureSetting.Offload.IPSecOffloadLimit;
                                offload["IOVOffloadWeight"] = sFeatureSetting.Offload.IOVOffloadWeight;
                                modifyFeatureSettings.Add(offload.GetText(TextFormat.CimDtd20));
                            }
                        }
                    }
                    else
                    {
                        if (sFeatureSetting.Offload != null)
                        {
                            string defaultId = HyperVWMIBase.GetPortFeatureId(PortFeatureType.Offload);
                            using (ManagementObject offload = tvm.GetDefaultFeatureSetting(defaultId))
                            {
                                offload["VMQOffloadWeight"] = sFeatureSetting.Offload.VMQOffloadWeight;
                                offload["IPSecOffloadLimit"] = sFeatureSetting.Offload.IPSecOffloadLimit;
                                offload["IOVOffloadWeight"] = sFeatureSetting.Offload.IOVOffloadWeight;
                                addFeatureSettings.Add(offload.GetText(TextFormat.CimDtd20));
                            }
                        }
                    }

                    // Add jobs run before modify jobs. An exception in either is logged at debug
                    // level and the method moves on to the next NIC.
                    try
                    {
                        if (addFeatureSettings.Count > 0)
                        {
                            uint ret = tvm.AddFeatureSettings(featureManagementPath, addFeatureSettings.ToArray(), out job);
                            WaitForJobCompleted(ret);
                        }
                        if (modifyFeatureSettings.Count > 0)
                        {
                            uint ret = tvm.ModifyFeatureSettings(modifyFeatureSettings.ToArray(), out job);
                            WaitForJobCompleted(ret);
                        }
                    }
                    catch
                    {
                        HyperVOperation.Debug.Log("Failed to inherit the network settings of source NIC. Source NIC : {0} Destination NIC : {1}", sourceId, HyperVWMIBase.GetString(destNIC, "InstanceID"));
                        continue;
                    }
                }

                sourceNICIndex++;
                if (sourceNICIndex >= destNICList.Count)
                    break;
            }
        }

        /// <summary>
        /// Builds the NIC resource texts for CreateVM and the per-type connection maps used after
        /// creation. Only VirtualSwitch profiles count. Example with ChangeBootOrder on a
        /// generation-1 VM and IndexIds 1, 2, 3: NIC 1 becomes emulated key 0, NIC 2 synthetic key
        /// 0, NIC 3 synthetic key 1.
        /// </summary>
        protected List<string> MakeNICResourcesListByMachineProfile(out Dictionary<int, string> emulatedNICConnList, out Dictionary<int, string> syntheticNICConnList)
        {
            int mNICCount = 0;
            int sNICCount = 0;
            emulatedNICConnList = new Dictionary<int, string>();
            syntheticNICConnList = new Dictionary<int, string>();
            List<string> nic_rias = new List<string>();
            if ((this.machineProfile.NetworkProfiles != null) &&
                (this.machineProfile.NetworkProfiles.Count != 0))
            {
                foreach (NetworkProfile nic_profile in this.machineProfile.NetworkProfiles)
                {
                    if (nic_profile.Type == NetworkType.VirtualSwitch)
                    {
                        HyperVOperation.Debug.Log("NIC {0}: {1}", nic_profile.IndexId, nic_profile.ConnectedDevice);
                        // At most 8 NICs are created. Example: the ninth VirtualSwitch profile
                        // logs specified 9, max 8, ignored 9 up to the total profile count, and
                        // stops the loop.
                        if (object.Equals(mNICCount + sNICCount, 8))
                        {
                            HyperVOperation.Warning.Log("The NIC number specified({0}) is greater than the NIC maximum number({1}),the increased partial(NIC{2}-NIC{3}) is Ignored.",
                          mNICCount + sNICCount + 1 //specified
                          , 8 //max num
                          , mNICCount + sNICCount + 1  //Ignore start
                          , this.machineProfile.NetworkProfiles.Count);                      //Ignore end
                            break;
                        }

                        ManagementObject newNIC;
                        // Only the profile with IndexId 1, and only with ChangeBootOrder on a
                        // generation-1 VM, becomes an emulated NIC. Every other NIC is synthetic.
                        if (this.ChangeBootOrder && nic_profile.IndexId == 1 && !this.isGeneration2)
                        {
                            // The default resource subtype name differs on 2012 R2-or-later
                            // scopes.
                            newNIC = TargetScope.GetDefaultResource(TargetScope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Emulated Ethernet Port" : "Microsoft Emulated Ethernet Port");
                            SetMacAddress(ref newNIC);
                            nic_rias.Add(newNIC.GetText(TextFormat.CimDtd20));
                            if (!string.IsNullOrEmpty(nic_profile.ConnectedDevice))
                            {
                                emulatedNICConnList.Add(mNICCount, nic_profile.ConnectedDevice);
                            }
                            else
                            {
                                // An empty string is still stored, so the key for each position
                                // exists. CreateVMByProfile treats empty as "leave unconnected".
                                emulatedNICConnList.Add(mNICCount, string.Empty);
                            }
                            mNICCount++;
                        }
                        else
                        {
                            newNIC = TargetScope.GetDefaultResource(TargetScope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Synthetic Ethernet Port" : "Microsoft Synthetic Ethernet Port");
                            // Each synthetic NIC gets its own new GUID in braced form as its
                            // VirtualSystemIdentifiers.
                            newNIC["VirtualSystemIdentifiers"] = new string[] { Guid.NewGuid().ToString("B") };
                            SetMacAddress(ref newNIC);
                            nic_rias.Add(newNIC.GetText(TextFormat.CimDtd20));
                            if (!string.IsNullOrEmpty(nic_profile.ConnectedDevice))
                            {
                                syntheticNICConnList.Add(sNICCount, nic_profile.ConnectedDevice);
                            }
                            else
                            {
                                syntheticNICConnList.Add(sNICCount, string.Empty);
                            }
                            sNICCount++;
                        }
                        // Disposed after its text is captured; only the serialized text is sent
                        // on.
                        newNIC.Dispose();
                    }
                }
            }
            else
            {
                HyperVOperation.Debug.Log("The profile of network is invalid");
            }
            return nic_rias;
        }

        /// <summary>
        /// Two phases. First each profile gets a drive slot in tmpDisks while its VHD path is
        /// queued in newVHDQueue and the profile appended to usedStorageProfiles. After the drives
        /// are added, the i-th result path, i-th queued VHD and i-th used profile are combined into
        /// one hard-disk resource, so the three must stay in the same order.
        /// </summary>
        protected List<string> MakeAddDiskResourceList(DiskPartition SystemDisk, string rootpath, out string SystemDiskPath)
        {
            uint ret;
            List<string> disk_rias = new List<string>();
            // Starting controller value given to the SCSI helpers. Each returns the value to use
            // for the next disk, and it is threaded through all of them.
            uint SCSICtrl = 4;
            SystemDiskPath = null;

            List<string> tmpDisks = new List<string>();
            Queue<string> newVHDQueue = new Queue<string>();
            // Paths of VHDs that already existed. They are kept out of rollback, so only files
            // this method created are deleted on failure.
            List<string> presentDisks = new List<string>();
            List<StorageProfile> usedStorageProfiles = new List<StorageProfile>();

            if((machineProfile.StorageProfiles != null) && (machineProfile.StorageProfiles.Count != 0))
            {
                List<StorageProfile> sortedStorageProfiles;
                try
                {
                    // Sorted so the persistent (system) disk is handled first and takes the first
                    // drive slot and queue position.
                    sortedStorageProfiles = SortStorageProfiles(machineProfile.StorageProfiles);

                    foreach (StorageProfile disk in sortedStorageProfiles)
                    {
                        HyperVOperation.Debug.Log("DiskType: {0}, ControllerType: {1}, BusNumber: {2}, Position: {3}, Size: {4}, Location: {5} ",
                            disk.Type, disk.ControllerType, disk.BusNumber, disk.Position, disk.Size, disk.Location);
                        if (disk.Type == StorageType.Persistent)
                        {
                            // System disk
                            string newVHDPath;
                            // An unnamed persistent disk is a new copy of the source system disk.
                            // A named one uses that existing file as-is after the shared-disk
                            // check.
                            if (string.IsNullOrWhiteSpace(disk.Name))
                            {
                                newVHDPath = CreateSystemDisk(disk, rootpath, SystemDisk);
                            }
                            else
                            {
                                newVHDPath = Converter.GetReallyPath(disk.Location) + disk.Name;
                                this.TargetScope.CheckShareVirtualDiskFile(ControllerType.IDE, disk.Location + disk.Name, NotifyMessage);
                                presentDisks.Add(newVHDPath);
                            }
                            SystemDiskPath = newVHDPath;
                            newVHDQueue.Enqueue(newVHDPath);

                            ManagementObject ctrl = null;
                            uint dn = 0;
                            // Generation-2 VMs on 2012 R2 or later get the system disk on a SCSI
                            // controller. Otherwise it goes on IDE controller 0 at the profile's
                            // Position.
                            if (tvm.Scope.IsLaterWS2012R2 && isGeneration2)
                            {
                                SCSICtrl = GetAvailableSCSIController(tvm, SCSICtrl, machineProfile.StorageProfiles, out ctrl, out dn);
                            }
                            else
                            {
                                ctrl = CheckIDEControllerPosition(tvm, 0, 0);
                                dn = (uint)(disk.Position);
                            }

                            // The controller object is disposed after SetDrive has used it; a null
                            // controller is allowed in a using statement.
                            using (ctrl)
                            {
                                SetDrive(tvm, tmpDisks, ctrl, dn);
                            }

                            usedStorageProfiles.Add(disk);
                        }
                        else if (disk.Type == StorageType.Extend)
                        {
                            // The size check is needed only for new, non-host-device extend disks,
                            // because named disks and host devices use storage that already
                            // exists.
                            if (((disk.DiskType & DiskType.HostDevice) != DiskType.HostDevice) && string.IsNullOrWhiteSpace(disk.Name))
                            {
                                this.TargetScope.CheckDiskSizeMB(disk.Size, disk.DevicePath);
                            }

                            switch (disk.ControllerType)
                            {
                                case ControllerType.Automatic:
                                    SCSICtrl = AddExtendDiskAutoDetect(tvm, SCSICtrl, tmpDisks, newVHDQueue, presentDisks, disk, rootpath, machineProfile.StorageProfiles);
                                    break;
                                // IDE
                                case ControllerType.IDE:
                                    // IDE disks are skipped with a warning on generation-2 VMs on
                                    // 2012 R2 or later.
                                    if (tvm.Scope.IsLaterWS2012R2 && tvm.IsGeneration2)
                                    {
                                        NotifyMessage(EventHistoryLevel.Warning, Resources.MSG_VM_IDE_DISK_SKIPPED_G2, tvm.ElementName);
                                    }
                                    else
                                    {
                                        AddExtendDiskToIDEController(tvm, tmpDisks, newVHDQueue, presentDisks, disk, rootpath);
                                    }
                                    break;
                                // SCSI
                                case ControllerType.SCSI:
                                    AddExtendDiskToSCSIController(tvm, tmpDisks, newVHDQueue, presentDisks, disk, rootpath);
                                    break;
                            }

                            usedStorageProfiles.Add(disk);
                        }
                        else
                        {
                            // Other storage types are only logged and left out of
                            // usedStorageProfiles.
                            HyperVOperation.Debug.Log("Ignored Storage Type: {0}", disk.Type);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Rollback deletes only newly created VHDs, then rethrows so the caller still
                    // sees the failure.
                    foreach (string newVHD in newVHDQueue)
                    {
                        if (!presentDisks.Contains(newVHD))
                        {
                            tvm.Scope.DeleteFile(newVHD);
                        }
                    }
                    throw ex;
                }

                if (tmpDisks.Count != 0)
                {
                    ManagementPath[] resultPaths;
                    try
                    {
                        // All drive slots are added in one job. resultPaths returns their paths in
                        // the same order as tmpDisks.
                        ret = tvm.AddResources(tmpDisks.ToArray(), out resultPaths, out job);
                        WaitForJobCompleted(ret);
                    }
                    catch (Exception e)
                    {
                        foreach (string newVHD in newVHDQueue)
                        {
                            if (!presentDisks.Contains(newVHD))
                            {
                                tvm.Scope.DeleteFile(newVHD);
                            }
                        }
                        throw e;
                    }

                    for (int i = 0; i < resultPaths.Length; i++)
                    {
                        string ResSubType;
                        string HostResourcePropName;
                        // 2012 R2-or-later scopes use a different hard-disk subtype and store the
                        // file under HostResource instead of Connection.
                        if (tvm.Scope.IsLaterWS2012R2)
                        {
                            ResSubType = "Microsoft:Hyper-V:Virtual Hard Disk";
                            HostResourcePropName = "HostResource";
                        }
                        else
                        {
                            ResSubType = "Microsoft Virtual Hard Disk";
                            HostResourcePropName = "Connection";
                        }
                        using (ManagementObject vdisk = TargetScope.GetDefaultResource(ResSubType))
                        {
                            // Dequeuing in loop order gives result path i the VHD queued for
                            // profile i.
                            vdisk[HostResourcePropName] = new string[] { newVHDQueue.Dequeue() };
                            vdisk["Parent"] = resultPaths[i];
                            if (tvm.Scope.IsLaterWS2012R2)
                            {
                                // IOPS are validated in order. Example: Reservation 500, Limit 100
                                // warns and sets nothing. Reservation 100, Limit 2000000000 trips
                                // the 1000000000 cap and sets nothing. Reservation 100, Limit 500
                                // sets both values.
                                if (usedStorageProfiles[i].Reservation > usedStorageProfiles[i].Limit)
                                {
                                    HyperVOperation.Error.Log("Reservation is larger than Limit.Reservation:{0}, Limit:{1}",
                                        usedStorageProfiles[i].Reservation, usedStorageProfiles[i].Limit);
                                    NotifyMessage(EventHistoryLevel.Warning, string.Format(Resources.MSG_INVALID_IOPS_SETTING, 
                                        string.Format(Resources.MSG_VM_RESERVATION_LARGER_THAN_LIMIT, usedStorageProfiles[i].Reservation, usedStorageProfiles[i].Limit)));
                                }
                                else if (usedStorageProfiles[i].Reservation > 1000000000 || usedStorageProfiles[i].Limit > 1000000000)
                                {
                                    HyperVOperation.Error.Log("IOPS is larger than the max(1000000000).Reservation:{0}, Limit:{1}",
                                        usedStorageProfiles[i].Reservation,usedStorageProfiles[i].Limit);
                                    NotifyMessage(EventHistoryLevel.Warning, string.Format(Resources.MSG_INVALID_IOPS_SETTING, 
                                        string.Format(Resources.MSG_INVALID_IOPS_MAX,1000000000)));
                                }
                                else
                                {
                                    vdisk["IOPSLimit"] = usedStorageProfiles[i].Limit;
                                    vdisk["IOPSReservation"] = usedStorageProfiles[i].Reservation;
                                }
                            }
                            else if (usedStorageProfiles[i].Limit !=0 || usedStorageProfiles[i].Reservation !=0)
                            {
                                NotifyMessage(EventHistoryLevel.Warning, Resources.MSG_VMS_IOPS_NOT_SUPPORTED);
                            }

                            disk_rias.Add(vdisk.GetText(TextFormat.CimDtd20));
                        }
                    }
                }
            }
            else
            {
                HyperVOperation.Debug.Log("The profile of storage is invalid");
            }
            return disk_rias;
        }

        /// <summary>
        /// Returns a new list, leaving the input as it was, with the first Persistent profile moved
        /// to the front. Example: [Extend A, Persistent P, Extend B, Persistent Q] becomes [P, A,
        /// B, Q]. Only the first persistent profile moves.
        /// </summary>
        private List<StorageProfile> SortStorageProfiles(IList<StorageProfile> storageProfiles)
        {
            List<StorageProfile> result = new List<StorageProfile>();
            foreach (StorageProfile profile in storageProfiles)
            {
                result.Add(profile);
            }

            StorageProfile target = null;
            foreach (StorageProfile profile in storageProfiles)
            {
                if (profile.Type == StorageType.Persistent)
                {
                    target = profile;
                    result.Remove(profile);
                    break;
                }
            }

            if (target != null)
            {
                result.Insert(0, target);
            }

            return result;
        }

        /// <summary>
        /// Sizes are in MB; the expansion call converts to bytes. Example: a 30720 MB source and a
        /// 40960 MB profile expand to 40960 * 1024 * 1024 = 42949672960 bytes. A size of 0 or equal
        /// sizes do nothing, and a smaller size only warns.
        /// </summary>
        internal virtual void ChangeDiskSize(string NewVHDPath, DiskPartition SystemDisk, StorageProfile disk)
        {
            //Extend
            if (disk.Size == 0 || SystemDisk.Size == disk.Size)
                return;

            if (SystemDisk.Size < disk.Size)
            {
                //ExpandVirtualHardDisk PropertyLimit is 2MB - 2040GB
                if (disk.Size > 2088960) // 2040 * 1024 *1024 /1024
                {
                    HyperVOperation.TraceAll.Log("The size({0}MB) expanding for system disk is too big than the maximum size({1}MB).", SystemDisk.Size, disk.Size);
                    NotifyMessage(EventHistoryLevel.Warning, Resources.MSG_INVALID_DISK_SIZE_MAX);
                    return;
                }

                if (expandSystemDisk == true)
                {
                    HyperVOperation.TraceAll.Log("System disk expanding: {0} -> {1}", SystemDisk.Size, disk.Size);

                    // The job goes to the shared field and is waited on, so the disk is at full
                    // size before it is attached.
                    uint ret = TargetScope.ExpandVirtualHardDisk(NewVHDPath, (UInt64)disk.Size * 1024 * 1024, out job);

                    WaitForJobCompleted(ret);
                }
                else
                {
                    HyperVOperation.TraceAll.Log("Can not extend the size of the system disk of differencing type.");
                    NotifyMessage(EventHistoryLevel.Warning, Resources.MSG_VM_EXPAND_SYSTEM_DISK_ERROR);
                    return;
                }
            }
            else
            {
                HyperVOperation.TraceAll.Log("Invalid disk size change: {0} -> {1}", SystemDisk.Size, disk.Size);
                NotifyMessage(EventHistoryLevel.Warning, Resources.MSG_INVALID_DISK_SIZE);
            }
        }

        /// <summary>
        /// Picks a path for the new system VHD under rootpath, or under the scope's default VHD
        /// folder when rootpath is null, then has the subclass create it and resizes it if asked.
        /// The VHD format follows the source system disk file when it has a name, otherwise the
        /// scope default.
        /// </summary>
        private string CreateSystemDisk(StorageProfile disk, string rootpath, DiskPartition SystemDisk)
        {
            string vhdrootpath = rootpath ?? TargetScope.DefaultVirtualHardDiskPath;
            string newVHDPath;
            if (string.IsNullOrEmpty(SystemDisk.Name))
            {
                newVHDPath = tvm.CreateVHDPath(
                           vhdrootpath, null, true, null, TargetScope.GetVirtualHardDiskFormat(null));
            }
            else
            {
                VirtualHardDiskFormat defaultFormat = TargetScope.GetVirtualHardDiskFormat(Converter.GetReallyPath(SystemDisk.Name));
                newVHDPath = tvm.CreateVHDPath(
                    vhdrootpath, null, true, null, defaultFormat);
            }
            // The path may change inside CreateSystemVHD, and the updated value is the one resized
            // and returned.
            CreateSystemVHD(ref newVHDPath, SystemDisk, disk.DiskType);
            ChangeDiskSize(newVHDPath, SystemDisk, disk);
            return newVHDPath;
        }

        /// <summary>
        /// Reference path. The new VM gets as many emulated and synthetic NICs as the source, the
        /// source boot order (network first under ChangeBootOrder), the source CPU and memory
        /// values, and disks laid out like the source's IDE and SCSI controllers. Networks come
        /// from the profile when it lists any, otherwise from the source NICs.
        /// </summary>
        private void CreateVMByReferenceVM(string rootpath)
        {
            uint ret;
            ManagementObject newvs;
            List<string> nic_rias = new List<string>();
            List<string> disk_rias = new List<string>();
            List<string> settings = new List<string>();
            List<VirtualHardDiskSetting> vhdList = new List<VirtualHardDiskSetting>();

            List<ManagementObject> mResources = svm.GetEmulatedEthernet();
            // NIC resources are built only from the source NIC counts; the emulated ones come
            // first in the list passed to CreateVM.
            nic_rias = MakeEmulateNICResourceList(TargetScope, mResources.Count);
            List<ManagementObject> sResources = svm.GetSyntheticEthernet();
            nic_rias.AddRange(MakeSyntheticNICResourceList(TargetScope, sResources.Count));
            ret = TargetScope.CreateVM(this.VM.Name, rootpath, nic_rias.ToArray(), isGeneration2: isGeneration2, csmo: out newvs, job: out this.job);
            WaitForJobCompleted(ret);

            tvm = TargetScope.RegisterVM(newvs);
            newvs.Dispose();

            CheckDuplicateUUID(tvm.Uuid);
            if (!DaoUtility.isEnableMACAddressRange())
            {
                CheckDuplicateMAC(tvm);
            }

            ProgressPercentage = 15;

            // Unlike the profile path, the boot order is always set here, either copied or with
            // network first.
            SetBootOrder(svm);

            ProgressPercentage = 20;

            // CPU
            using (ManagementObject proc = tvm.GetProcessorSetting(svm.ProcessorVirtualQuantity, svm.ProcessorWeight, svm.ProcessorLimit, svm.ProcessorReservation, svm))
            {
                if (proc != null)
                    settings.Add(proc.GetText(TextFormat.CimDtd20));
            }

            // Memory
            using (ManagementObject memo = tvm.GetMemorySetting(svm.MemoryVirtualQuantity, svm.MemoryLimit, svm.MemoryWeight, svm.MemoryReservation, svm))
            {
                if (memo != null)
                    settings.Add(memo.GetText(TextFormat.CimDtd20));
            }

            if (settings.Count > 0)
            {
                ret = tvm.ModifyResources(settings.ToArray(), out this.job);
                WaitForJobCompleted(ret);
            }

            ProgressPercentage = 40;

            // network
            if ((this.machineProfile != null) && (this.machineProfile.NetworkProfiles != null) && (this.machineProfile.NetworkProfiles.Count != 0))
            {
                
                List<VirtualNetworkDefinition> nlist = new List<VirtualNetworkDefinition>();
                // A NetworkProfile of any type becomes an entry keyed by IndexId, which
                // GetVirtualNetwork later matches against the running NIC number.
                foreach (NetworkProfile profile in this.machineProfile.NetworkProfiles)
                {
                    VirtualNetworkDefinition d = new VirtualNetworkDefinition();
                    d.VirtualNetworkName = profile.ConnectedDevice;
                    d.NicIndex = profile.IndexId;
                    nlist.Add(d);
                }
                this.vnlist = nlist.ToArray();

                foreach (VirtualNetworkDefinition nd in this.vnlist)
                {
                    HyperVOperation.Debug.Log("VirtualNetworkInfo: {0}, {1}",nd.NicIndex, nd.VirtualNetworkName);
                }
            }

            ProgressPercentage = 50;

            List<ManagementObject> mNewEthernets = tvm.GetEmulatedEthernet();
            List<ManagementObject> sNewEthernets = tvm.GetSyntheticEthernet();

            // One counter runs across both calls, so emulated NICs are numbered first and
            // synthetic NICs continue after them. Example: 1 emulated and 2 synthetic source NICs
            // get numbers 1, 2 and 3 when looked up in vnlist.
            int nicDefineIndex = 0;
            SetEmulateNICConnection(mResources, mNewEthernets, ref nicDefineIndex);
            SetSyntheticNICConnection(sResources, sNewEthernets, ref nicDefineIndex);

            // Here only feature settings are copied, both hosts must be 2012 R2 or later, and NICs
            // pair by position within each type without the reshuffle used on the profile path.
            if (svm.Scope.IsLaterWS2012R2 && TargetScope.IsLaterWS2012R2)
            {
                // Copy NIC settings
                List<ManagementObject> mNICs;
                Dictionary<string, VirtualNICFeatureSetting> mNICSettings = svm.GetEmulatedNICSettings(null, out mNICs);
                List<ManagementObject> sNICs;
                Dictionary<string, VirtualNICFeatureSetting> sNICSettings = svm.GetSyntheticNICSettings(null, out sNICs);
                List<ManagementObject> mNewNICs = tvm.GetEmulatedNICInV2();
                List<ManagementObject> sNewNICs = tvm.GetSyntheticNICInV2();
                SetNICSettings(mNICs, mNICSettings, mNewNICs);
                SetNICSettings(sNICs, sNICSettings, sNewNICs);
            }

            if (machineProfile != null && machineProfile.NetworkProfiles != null)
            foreach (NetworkProfile nic in machineProfile.NetworkProfiles)
            {
                TrafficShapingPolicy shaping = HyperVUtility.GetOutTrafficShapingPolicy(nic);

                if (CheckBandControl(nic, shaping, TargetScope))
                {
                    // Bandwidth
                    ret = tvm.BandwidthControl(nic, out this.job);
                    WaitForJobCompleted(ret);
                }
            }

            ProgressPercentage = 60;

            // Get disk resource and set
            ManagementObjectCollection IDEResouces = svm.GetSpecifiedResourcesByType(svm.Scope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Emulated IDE Controller" : "Microsoft Emulated IDE Controller");
            try
            {
                // GetVHDPath is passed as a callback, and per-disk settings are collected into
                // vhdList while the resources are built. The finally block disposes the controller
                // collection even if building fails.
                disk_rias = this.MakeAddIDEResourceList(IDEResouces, svm, GetVHDPath, vhdList);
            }
            finally
            {
                if (IDEResouces != null)
                    IDEResouces.Dispose();
            }

            ProgressPercentage = 70;

            ManagementObjectCollection SCSIResouces = svm.GetSpecifiedResourcesByType(svm.Scope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Synthetic SCSI Controller" : "Microsoft Synthetic SCSI Controller");
            try
            {
                disk_rias.AddRange(this.MakeAddSCSIResourceList(SCSIResouces, svm, GetVHDPath, vhdList));
            }
            finally
            {
                if (SCSIResouces != null)
                    SCSIResouces.Dispose();
            }

            if (disk_rias.Count > 0)
            {
                // Drives and disks for both controller types go in one AddResources job.
                ret = tvm.AddResources(disk_rias.ToArray(), out this.job);
                WaitForJobCompleted(ret);
            }

            if (vhdList.Count > 0)
            {
                // The collected per-disk settings are applied only after the disks exist on the
                // new VM.
                ret = tvm.ModifyResources(tvm.GetVirtualHardDiskSettingData(vhdList), out this.job);
                WaitForJobCompleted(ret);
            }

            // Runs after the NIC connection methods, which filled bootSourceOrderMapping with
            // source-to-target NIC paths.
            SetBootSourceOrder();
            SetSecureBoot(svm);
        }

        /// <summary>
        /// Pairs source and target emulated NICs by position, records each pair for
        /// SetBootSourceOrder, and connects the target NIC. Without vnlist the network name comes
        /// from the source NIC; with it, a NIC number missing from the list stays unconnected. The
        /// loop stops when the target list runs out.
        /// </summary>
        private void SetEmulateNICConnection(List<ManagementObject> sourceNICList, List<ManagementObject> destNICList, ref int nicDefineIndex)
        {
            int sourceNICIndex = 0;
            foreach (ManagementObject sourceNIC in sourceNICList)
            {
                nicDefineIndex = nicDefineIndex + 1;
                bootSourceOrderMapping.Add(sourceNIC.Path.Path, destNICList[sourceNICIndex].Path.Path);
                string network = null;
                if (this.vnlist == null)
                {
                    // 2012 R2-or-later sources give the network through the NIC object itself;
                    // older ones through the NIC's Connection property.
                    if (svm.Scope.IsLaterWS2012R2)
                    {
                        network = svm.Scope.GetNetworkNameV2(sourceNIC, null);
                    }
                    else
                    {
                        network = svm.Scope.GetNetworkName((string[])sourceNIC["Connection"], null);
                    }
                }
                else
                {
                    VirtualNetworkDefinition networkDefinition = GetVirtualNetwork(nicDefineIndex);
                    if (networkDefinition != null)
                    {
                        network = networkDefinition.VirtualNetworkName;
                    }
                }

                if (!string.IsNullOrEmpty(network))
                    ConnectNIC2VS(tvm, this.VMServerManager, network, destNICList[sourceNICIndex].Path);

                sourceNICIndex++;
                if (sourceNICIndex >= destNICList.Count)
                    break;
            }
        }

        /// <summary>
        /// Same as SetEmulateNICConnection for synthetic NICs. nicDefineIndex carries on from the
        /// emulated count, so profile numbering spans both types.
        /// </summary>
        private void SetSyntheticNICConnection(List<ManagementObject> sourceNICList, List<ManagementObject> destNICList, ref int nicDefineIndex)
        {
            int sourceNICIndex = 0;
            foreach (ManagementObject sourceNIC in sourceNICList)
            {
                nicDefineIndex = nicDefineIndex + 1;
                bootSourceOrderMapping.Add(sourceNIC.Path.Path, destNICList[sourceNICIndex].Path.Path);
                string network = null;
                if (this.vnlist == null)
                {
                    if (svm.Scope.IsLaterWS2012R2)
                    {
                        network = svm.Scope.GetNetworkNameV2(sourceNIC, null);
                    }
                    else
                    {
                        network = svm.Scope.GetNetworkName((string[])sourceNIC["Connection"], null);
                    }
                }
                else
                {
                    VirtualNetworkDefinition networkDefinition = GetVirtualNetwork(nicDefineIndex);
                    if (networkDefinition != null)
                    {
                        network = networkDefinition.VirtualNetworkName;
                    }
                }

                if (!string.IsNullOrEmpty(network))
                    ConnectNIC2VS(tvm, this.VMServerManager, network, destNICList[sourceNICIndex].Path);

                sourceNICIndex++;
                if (sourceNICIndex >= destNICList.Count)
                    break;
            }
        }

        /// <summary>
        /// Applies the source boot order to the new VM, or the same order with network boot moved
        /// first when ChangeBootOrder is set.
        /// </summary>
        private void SetBootOrder(HyperVVM svm)
        {
            ushort[] bootorders = null;
            if (ChangeBootOrder == false)
            {
                bootorders = svm.BootOrder;
            }
            else
            {
                bootorders = TopNetBoot(svm.BootOrder); 
            }
            uint ret = this.tvm.SetBootOrder(bootorders, out this.job);
            WaitForJobCompleted(ret);
        }

        /// <summary>
        /// Rewrites the given VM's current boot order with network boot first. CreateVMByProfile
        /// calls it on the new VM right after creation.
        /// </summary>
        private void SetNetBoot(HyperVVM hvvm)
        {
            ushort[] newBootOrder = TopNetBoot(hvvm.BootOrder);
            uint ret = hvvm.SetBootOrder(newBootOrder, out this.job);
            WaitForJobCompleted(ret);
        }

        /// <summary>
        /// Boot-order value treated as network boot by TopNetBoot.
        /// </summary>
        private static ushort BOOT_ORDER_PXE = 3;
        /// <summary>
        /// Returns the first definition whose NicIndex equals the number given. Returns null when
        /// vnlist was never built or has no match.
        /// </summary>
        private VirtualNetworkDefinition GetVirtualNetwork(int nicindex)
        {
            if (this.vnlist == null)
            {
                return null;
            }

            foreach (VirtualNetworkDefinition vn in this.vnlist)
            {
                if (vn.NicIndex == nicindex)
                {
                    return vn;
                }
            }

            return null;
        }

        /// <summary>
        /// Puts BOOT_ORDER_PXE first and keeps the other values in order. Example: [2, 3, 0, 1]
        /// becomes [3, 2, 0, 1]; [0, 1] without it becomes [3, 0, 1], and repeated copies collapse
        /// into the single leading one.
        /// </summary>
        private ushort[] TopNetBoot(ushort[] org)
        {
            List<ushort> result = new List<ushort>();
            result.Add(BOOT_ORDER_PXE);

            foreach (ushort n in org)
            {
                if (n != BOOT_ORDER_PXE)
                    result.Add(n);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Hook run only on the reference path, after the source VM is found and before anything is
        /// created. Throwing here stops the clone with nothing created.
        /// </summary>
        internal virtual void PreCheck(HyperVVM vm)
        {
        }

        /// <summary>
        /// Throws OperationException unless the VM is powered off. It is not called anywhere in
        /// this class.
        /// </summary>
        internal static void PowerCheck(HyperVVM vm)
        {
            if (vm.PowerStatus != PowerStatus.PowerOff)
            {
                throw new OperationException(string.Format(Resources.MSG_VM_NOT_OFF
                    , vm.ElementName));
            }
        }
    }
}
