/*
 * Applies a machine profile's requested changes to an existing Hyper-V virtual machine through
 * WMI. WorkerImpl first runs the Analyze methods. They compare the profile with the live VM,
 * validate it, fill the Requested fields and the per-request lists, and report whether the VM has
 * to be off. Under a lock on Scope, the Set methods then turn those lists into serialized setting
 * texts and WMI paths, gathered in modifyResourcesList, removeResourcesList and addResourcesList,
 * which go out as a modify job, a remove job and an add job in that order. NIC connections, port
 * deletions, VHD file deletion, bandwidth, custom properties and the database update follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

using System.Management;
using System.IO;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <include file="VMAPI.xml" path='class[@name="ModifyVM"]/*' />
    public class ModifyVM: HyperVMachineOperation, IModifyVM
    {
        /// <summary>
        /// Configuration key read by HyperVOperation.GetTimeout, with defaultTimeout passed
        /// alongside it. The constructor multiplies whatever GetTimeout returns by 1000, so a
        /// result of 300 reaches the base class as 300000.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "ModifyTimeout";
        private static readonly int defaultTimeout = 300;

        /// <summary>
        /// The Machine model behind the VM property. CollectVM overwrites it with the model
        /// converted from the refreshed Hyper-V VM, so after a completed run the property no longer
        /// returns the object given to the constructor.
        /// </summary>
        private Machine vm;
        private MachineProfile machineprofile;
        /// <summary>
        /// Stays null unless AnalyzeName finds a non-empty requested name that differs from the
        /// VM's current ElementName. SetVMName renames the VM only when this is set.
        /// </summary>
        private string newname;

        /// <summary>
        /// Set by AnalyzeCpu and AnalyzeMemory when a change cannot be applied to a running VM.
        /// AnalyzeMemory can also clear it for an allowed online memory change.
        /// </summary>
        private bool NeedPowerOff;
        /// <summary>
        /// A single flag for the whole run: once one SCSI disk add or one VHDX expansion qualifies
        /// for online work, AnalyzeRequests stops counting any add or modify storage entries as
        /// needing power off. Each entry is still checked on its own, because SetStorageForAdd and
        /// isEnableModifyStorage throw for a running VM when that entry does not qualify.
        /// </summary>
        private bool ModifyDiskSizePowerOn;

        /// <summary>
        /// Zero means "no processor change". AnalyzeCpu resets the quantity to 0 when all four
        /// values already match, and WorkerImpl tests only the quantity before building a processor
        /// setting.
        /// </summary>
        private ulong RequestedProcessorQuantity = 0;
        private uint RequestedProcessorWeight = 0;
        private ulong RequestedProcessorLimit = 0;
        private ulong RequestedProcessorReservation = 0;

        /// <summary>
        /// Same scheme as the processor fields: RequestedMemory 0 means AnalyzeMemory found nothing
        /// to change, so WorkerImpl builds no memory setting.
        /// </summary>
        private ulong RequestedMemory = 0;
        private ulong RequestedLimit = 0;
        private uint RequestedWeight = 0;
        private ulong RequestedReservation = 0;


        /// <summary>
        /// Ethernet setting objects of the VM, read once by GetEthernetByIndex and then reused.
        /// Every 1-based IndexId in the profile therefore refers to the NIC order as read before
        /// any removal in this run.
        /// </summary>
        private List<ManagementObject> niclist;
        /// <summary>
        /// Filled by AnalyzeNIC from the profile's Ethernet entries. UpdateAlways requests join
        /// ModifyNicList alongside Update.
        /// </summary>
        private List<NetworkProfile> AddNicList = new List<NetworkProfile>();
        private List<NetworkProfile> RemoveNicList = new List<NetworkProfile>();
        private List<NetworkProfile> ModifyNicList = new List<NetworkProfile>();
        private List<NetworkProfile> DisconnectNicList = new List<NetworkProfile>();

        /// <summary>
        /// Filled by AnalyzeStorage and its SetStorageFor helpers. CD/DVD entries go to the optical
        /// lists and all other storage goes to the disk lists.
        /// </summary>
        private List<StorageProfile> AddStorageList = new List<StorageProfile>();
        private List<StorageProfile> RemoveStorageList = new List<StorageProfile>();
        private List<StorageProfile> ModifyStorageList = new List<StorageProfile>();
        private List<StorageProfile> DisconnectStorageList = new List<StorageProfile>();
        private List<StorageProfile> AddOpticalDriveList = new List<StorageProfile>();
        private List<StorageProfile> RemoveOpticalDriveList = new List<StorageProfile>();
        private List<StorageProfile> MountOpticalDriveList = new List<StorageProfile>();
        private List<StorageProfile> UmountOpticalDriveList = new List<StorageProfile>();

        /// <summary>
        /// Serialized setting texts queued for the add and modify jobs in WorkerImpl. Each entry is
        /// produced by GetText in CimDtd20 format or taken as returned by a helper.
        /// </summary>
        private List<string> addResourcesList = new List<string>();
        private List<string> modifyResourcesList = new List<string>();
        /// <summary>
        /// WMI paths of settings to detach, sent together as the single remove job.
        /// </summary>
        private List<ManagementPath> removeResourcesList = new List<ManagementPath>();
        /// <summary>
        /// Port paths deleted through Scope.DeletePorts after the add job and the NIC connections.
        /// </summary>
        private List<ManagementPath> removePortList = new List<ManagementPath>();
        /// <summary>
        /// Maps the GUID written into a new NIC's VirtualSystemIdentifiers to the device it should
        /// connect to. SetNICConnection resolves each GUID to the created port after the add job,
        /// because the NIC has no path before then.
        /// </summary>
        private Dictionary<string, string> ConnectionList = new Dictionary<string, string>();
        /// <summary>
        /// Disks detached by Remove requests, not by Disconnect requests. Their files are deleted
        /// only after the remove job, and only when Scope.IsDeleteVirtualDiskFile allows it for the
        /// datastore path.
        /// </summary>
        private List<VMDisk> removeVHDList = new List<VMDisk>();

        /// <summary>
        /// Storage allocation setting texts with new IOPS values, built by isEnableModifyIOPS. They
        /// are sent as their own modify job at the end of SetModifyStorage.
        /// </summary>
        private List<string> ModifyIOPSList = new List<string>();

        /// <summary>
        /// Read from the scope in AnalyzeStorage. SetIsoPath puts it in place of the agent ISO
        /// name, and it may be null or empty at that point.
        /// </summary>
        private string IntegrationServiceSetupDiskName;

        /// <summary>
        /// Starts as a new DatastoreFile and is replaced in AnalyzeStorage. Only its Name is used,
        /// by SetIsoPath, to recognize a request for the agent ISO.
        /// </summary>
        private DatastoreFile agent = new DatastoreFile();

        /// <summary>
        /// Counts the IDE devices this run adds, and those it removes or disconnects.
        /// IsIdeSlotAvailable treats the first as used slots and the second as free ones. Every
        /// CD/DVD removal counts in removeOrDisconnectOnIDECount, whatever its controller type.
        /// </summary>
        private int addOnIDECount = 0;
        private int removeOrDisconnectOnIDECount = 0;

        /// <include file="VMAPI.xml" path='class[@name="ModifyVM"]/method[@name="constructor1"]/*' />
        public ModifyVM(Manager manager, Machine vm, MachineProfile machineProfile)
            : base(manager, vm, HyperVOperation.GetTimeout(ModifyVM.KEY_TIMEOUT, ModifyVM.defaultTimeout) * 1000)
        {
            // Only stores the arguments. All reading of the VM and all validation happen later, in
            // WorkerImpl.
            this.vm = vm;
            this.machineprofile = machineProfile;
        }

        /// <include file="VMAPI.xml" path='class[@name="ModifyVM"]/property[@name="VM"]/*' />
        public Machine VM
        {
            get { return vm; }
        }

        /// <include file="VMAPI.xml" path='class[@name="ModifyVM"]/property[@name="MachineProfile"]/*' />
        public MachineProfile MachineProfile
        {
            get { return machineprofile; }
        }

        /// <summary>
        /// Implementation of IOperation 
        /// </summary>
		protected override void WorkerImpl()
		{
            // Resolves the live VM and reads its power state once. That status feeds AnalyzeMemory
            // and the offline check below.
            CheckVM();
            HyperVVM vm = SearchVM(RequiredVMInfo.Modification);
            ProgressPercentage = 10;
            PowerStatus status = vm.GetPowerStatus();
            // All validation runs here, before the lock and before any setting of the VM is
            // changed. Example: changing a running VM from 2 to 4 processors sets NeedPowerOff, so
            // this returns true and the exception below is thrown with the current status.
            bool isChangeSettingsOffline = AnalyzeRequests(vm, status);
            if (isChangeSettingsOffline && (status != PowerStatus.Off))
            {
                throw new OperationException(String.Format(Resources.MSG_VM_BAD_POWER_STATE, status));
            }

            ProgressPercentage = 20;

            // Everything from here runs while holding the monitor on Scope. Another operation that
            // locks the same Scope object waits until all jobs and the database update below are
            // done.
            PreLock();
            lock (Scope)
            {
                PostLock();

                // The rename is its own job and runs before any resource change.
                SetVMName(vm);

                // A quantity of 0 means AnalyzeCpu found no difference. The setting returned for
                // the requested values is serialized and queued, not applied directly.
                if (RequestedProcessorQuantity != 0)
                {
                    using (ManagementObject procSetting = vm.GetProcessorSetting(RequestedProcessorQuantity, RequestedProcessorWeight, RequestedProcessorLimit, RequestedProcessorReservation))
                    {
                        if (procSetting != null)
                        {
                            modifyResourcesList.Add(procSetting.GetText(TextFormat.CimDtd20));
                        }
                    }
                }
                ProgressPercentage = 30;

                // Same pattern for memory: a null setting from GetMemorySetting leaves nothing
                // queued.
                if (RequestedMemory != 0)
                {
                    using (ManagementObject memSetting = vm.GetMemorySetting(RequestedMemory, RequestedLimit,
                        RequestedWeight, RequestedReservation))
                    {
                        if (memSetting != null)
                        {
                            modifyResourcesList.Add(memSetting.GetText(TextFormat.CimDtd20));
                        }
                    }
                }

                // NIC
                SetModifyNIC(vm);
                // Both calls add to modifyResourcesList before it is sent below.
                // SetMountOpticalDrive can also queue into addResourcesList for empty drives, and
                // those entries only go out with the later add job.
                SetMountOpticalDrive(vm);

                uint rc = 0;

                // One job carries the processor, memory, NIC disconnect and ISO change settings
                // together. Nothing is sent when all of them were unchanged.
                if (modifyResourcesList.Count > 0)
                {
                    rc = vm.ModifyResources(modifyResourcesList.ToArray(), out job);
                    WaitForJobCompleted(rc);
                }

                // On WS2012R2 or later, the VM's virtual NUMA flag is set again after the
                // processor and memory job when the VM reports it enabled.
                if (vm.Scope.IsLaterWS2012R2 && vm.IsVirualNumaEnable)
                    vm.SetVirtualNumaEnable(true);

                // Storage
                SetModifyStorage(vm);

                List<ulong> macList;
                // NIC, optical drive, ISO and disk removals are gathered first and sent as one
                // remove job. macList keeps the removed NICs' addresses so they can be released.
                SetRemoveNIC(vm, out macList);
                SetRemoveOpticalDrive(vm);
                SetUnmountISO(vm);
                SetDisConnectRemoveStorage(vm);

                if (removeResourcesList.Count > 0)
                {
                    rc = vm.RemoveResources(removeResourcesList.ToArray(), out job);
                    WaitForJobCompleted(rc);

                    // Addresses go back to the allocator only after the remove job has been waited
                    // on, and only when the MAC address range feature is on. SetAddNIC allocates
                    // from the allocator under the same condition.
                    if (DaoUtility.isEnableMACAddressRange())
                    {
                        AssignMacAddress.GetInstance().RemovePreallocatedMacs(macList);
                    }
                }
                ProgressPercentage = 60;

                // Additions follow the remove job. IsIdeSlotAvailable counts removed and
                // disconnected IDE devices as free slots, which only holds with this order.
                SetAddNIC(vm);
                SetAddOpticalDrive(vm);
                SetAddStorage(vm);

                if (addResourcesList.Count > 0)
                {
                    rc = vm.AddResources(addResourcesList.ToArray(), out job);
                    WaitForJobCompleted(rc);
                }

                // Connections need the ports created by the add job, so they are resolved only
                // afterwards.
                if (ConnectionList.Count > 0)
                {
                    SetNICConnection(vm);
                }

                if (removePortList.Count > 0)
                {
                    rc = vm.Scope.DeletePorts(removePortList, out job);
                    WaitForJobCompleted(rc);
                }

                // Files are deleted only after the remove job has detached their disks. A file the
                // scope reports as not deletable is kept, and its path is reported.
                if (removeVHDList.Count > 0)
                {
                    HyperVOperation.Debug.Log("Remove vDisk files and vDisk's snapshot files(avhd).");
                    foreach (VMDisk disk in removeVHDList)
                    {
                        if (vm.Scope.IsDeleteVirtualDiskFile(disk.info.DataStorePath))
                        {
                            vm.Scope.DeleteFile(disk.info.Path);
                            vm.Scope.DeleteDatastoreFile(disk.info.Path);
                        }
                        else
                        {
                            this.NotifyMessage(String.Format(Resources.MSG_VIRTUAL_DISK_FILE_ALREADY_USED_IN_PROFILE, disk.info.Path));
                        }
                    }
                }
                ProgressPercentage = 80;

                //set bandwidthcontrol
                foreach (NetworkProfile nf in machineprofile.NetworkProfiles)
                {
                    // Bandwidth is set for every network profile, not only the changed ones,
                    // whenever CheckBandControl accepts its outbound traffic shaping policy.
                    TrafficShapingPolicy tsp = HyperVUtility.GetOutTrafficShapingPolicy(nf);
                    if (CheckBandControl(nf, tsp,this.Scope))
                    {
                        rc = vm.BandwidthControl(nf, out job);
                        WaitForJobCompleted(rc);
                    }

                }
                //exchange savedCustomProperties
                CustomProperty generation;
                CheckGeneration2ByMachineProfile(machineprofile, this.Scope,false,true,out generation);
                // When the profile carries vm.hw.firmware, its converted form is added to
                // savedCustomPropertys before the custom properties are written below.
                CustomProperty fwProperty = this.GetFirmwareProperty();
                if (fwProperty != null) savedCustomPropertys.Add(fwProperty);

                // Any added NIC made AnalyzeRequests demand a stopped VM, so the VM is off here
                // and this start and stop leaves it off again. Without the MAC range feature, the
                // new NICs got no static address in SetAddNIC.
                if (AddNicList.Count != 0 && !DaoUtility.isEnableMACAddressRange())
                {
                    rc = vm.PowerOn(out job);
                    WaitForJobCompleted(rc);
                    rc = vm.PowerOff(out job);
                    WaitForJobCompleted(rc);
                }

                ProgressPercentage = 90;

                vm.UpdateClusterConfig();

                // Custom properties are written first. CollectVM then refreshes the VM and
                // replaces vm, and the database update works from the refreshed state.
                this.SetCustomPropertys(machineprofile, vm);
                this.CollectVM(vm);

                this.UpdateDBCustomPropertys(vm, MachineProfile);
            }
		}

        /// <summary>
        /// Returns null when the profile has no vm.hw.firmware property; otherwise returns the
        /// result of DaoUtility.EnumCustomProperty for it.
        /// </summary>
        private CustomProperty GetFirmwareProperty()
        {
            CustomProperty cp = machineprofile.FindCustomProperty("vm.hw.firmware");
            if (cp == null) return null;
            return DaoUtility.EnumCustomProperty(cp);
        }

        //CMDBonly
        private void CollectVM(HyperVVM hvvm)
        {
            // Refreshes the Hyper-V VM and its datastore data, then loads the stored Machine by
            // the current VM's identifier. It writes the converted state through
            // CmdbUtility.UpdateVM and keeps the converted model as the new vm.
            HyperVOperation.TraceAll.Log("Start Update");
            hvvm.Update();
            hvvm.SetDatastore();
            Machine oldVM = DaoUtility.FindById<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(this.VM.Identifier);
            HyperVVMMachine vmm = HyperVVMMachine.Convert(hvvm);
            CmdbUtility.UpdateVM(oldVM, vmm, ManagerType.Provider_HyperV, this.NotifyMessage);
            vm = vmm.Model;
        }

        private bool AnalyzeRequests(HyperVVM hvvm, PowerStatus status)
        {
            // Without a profile, nothing is analyzed and no power state is required.
            if (machineprofile == null) return false;

            // AnalyzeMemory must come before AnalyzeCpu because it can clear NeedPowerOff for an
            // online memory change. In the reverse order, that reset would cancel a processor
            // count change.
            AnalyzeName(hvvm);
            AnalyzeMemory(hvvm, status);
            AnalyzeCpu(hvvm);
            AnalyzeNIC(hvvm);
            AnalyzeStorage(hvvm);

            // && binds tighter than ||, so storage adds and modifies count only while
            // ModifyDiskSizePowerOn is false. Example: one SCSI disk added to an existing
            // controller sets the flag, and with no other requests this returns false. NIC adds or
            // removes, disk removes, disconnects, and optical drive adds or removes always require
            // power off.
            return (NeedPowerOff || AddNicList.Count != 0 || RemoveNicList.Count != 0
                    || AddStorageList.Count != 0 && !ModifyDiskSizePowerOn || RemoveStorageList.Count != 0
                    || ModifyStorageList.Count != 0 && !ModifyDiskSizePowerOn || DisconnectStorageList.Count != 0
                    || AddOpticalDriveList.Count != 0 || RemoveOpticalDriveList.Count != 0);
        }

        private void AnalyzeName(HyperVVM hvvm)
        {
            if (machineprofile.ComputerSystemProfile != null)
            {
                ComputerSystemProfile cp = machineprofile.ComputerSystemProfile;
                if (cp.Request == ProfileRequest.Update)
                {
                    string name = cp.Name;
                    // Only an Update request whose name is non-empty and differs from the VM's
                    // current name sets newname.
                    if (!String.IsNullOrEmpty(name) && hvvm.ElementName != name)
                    {
                        newname = name;
                        HyperVOperation.Debug.Log("New Name: {0}", name);
                    }
                }
            }

            // Both duplicate name checks run during analysis, before any job is sent.
            if (newname != null)
            {
                CheckDuplicateVmNameWithLock(this.Scope, newname);
                CheckDuplicateVMNameInActual(newname);
            }
        }

        private void AnalyzeCpu(HyperVVM hvvm)
        {
            if (machineprofile.CpuProfile != null)
            {
                ResourceAllocationBase cpu = machineprofile.CpuProfile;
                if (cpu.Request == ProfileRequest.Update)
                {
                    // The profile's weight, limit and reservation are converted into Hyper-V
                    // values. Limit and reservation are computed against the requested processor
                    // count, not the current one.
                    RequestedProcessorQuantity = (ulong)cpu.VirtualQuantity;
                    RequestedProcessorWeight = Converter.CpuShareToHyperV(cpu.Weight, hvvm.Scope);
                    RequestedProcessorLimit = Converter.CPULimitToHyperV(cpu.Limit, hvvm, RequestedProcessorQuantity);
                    RequestedProcessorReservation = Converter.CpuReservationToHyperV(cpu.Reservation, hvvm, RequestedProcessorQuantity);

                    HyperVOperation.Debug.Log("CPU Quantity: {0}, Weight: {1}, Limit: {2},Reservation: {3}",
                        RequestedProcessorQuantity, RequestedProcessorWeight, RequestedProcessorLimit, RequestedProcessorReservation);

                    // When all four values already match, the quantity is zeroed so WorkerImpl
                    // skips the processor setting.
                    if (hvvm.ProcessorVirtualQuantity == RequestedProcessorQuantity
                        && hvvm.ProcessorWeight == RequestedProcessorWeight
                        && hvvm.ProcessorLimit == RequestedProcessorLimit
                        && hvvm.ProcessorReservation == RequestedProcessorReservation)
                    {
                        RequestedProcessorQuantity = 0;
                        HyperVOperation.Debug.Log("No CPU modification");
                    }
                    else
                    {
                        // Only a change in processor count forces power off. Example: a request
                        // with the same count and a new weight leaves NeedPowerOff false, and the
                        // setting is applied to the running VM.
                        if (hvvm.ProcessorVirtualQuantity != RequestedProcessorQuantity)
                        {
                            NeedPowerOff = true;
                        }
                        hvvm.ValidateProcessorParameters(RequestedProcessorQuantity, RequestedProcessorWeight, RequestedProcessorLimit, RequestedProcessorReservation);
                    }
                }
            }
        }

        /// <summary>
        /// A change to memory quantity or limit normally needs power off. The branch further down
        /// lets a running VM on WS2012 or later raise only its limit, provided the requested values
        /// fall within what can be changed online.
        /// </summary>
        private void AnalyzeMemory(HyperVVM hvvm, PowerStatus status)
        {
            if (machineprofile.MemoryProfile != null)
            {
                ResourceAllocationBase mem = machineprofile.MemoryProfile;
                if (mem.Request == ProfileRequest.Update)
                {
                    RequestedMemory = (ulong)mem.VirtualQuantity;
                    if (!this.Scope.IsDynamicMemoryEnabled)
                    {
                        RequestedWeight = hvvm.Scope.MemoryData.WeightMin;
                    }
                    RequestedLimit = Converter.MemoryLimitToHyperV(mem.Limit, hvvm.Scope,hvvm);
                    RequestedWeight = Converter.MemoryShareToHyperV(mem.Weight);
                    RequestedReservation = Converter.MemoryReservationToHyperV(mem.Reservation, hvvm.Scope);
                    HyperVOperation.Debug.Log("Memory Quantity: {0}, Weight: {1}, Limit: {2},Reservation: {3}",
                        RequestedMemory, RequestedWeight, RequestedLimit, RequestedReservation);

                    if (hvvm.MemoryVirtualQuantity != RequestedMemory || hvvm.MemoryLimit != RequestedLimit)
                    {
                        NeedPowerOff = true;
                    }
                    
                    //2012以降のオンライン時に、VirtualQuantity以下のLimitに変更した場合
                    //リクエスト値のLimitが、オンラインの時に設定できる値の場合はオンライン設定
                    //オンラインで設定できない値の場合はエラー
                    if (this.Scope.IsLaterWS2012 && hvvm.MemoryLimit != hvvm.MemoryVirtualQuantity
                        && status == PowerStatus.On && hvvm.MemoryVirtualQuantity == RequestedMemory)
                    {
                        //VirtualQuantity以下のLimitは従来通り
                        if (hvvm.MemoryVirtualQuantity == RequestedLimit)
                        {
                            // Reached only for a running VM on WS2012 or later whose limit differs
                            // from its startup quantity, when the startup quantity stays the same.
                            // Example: quantity 1024, limit 2048, reservation 512 and limitMax
                            // 8192. A request of 1024/4096/512 passes all three checks and clears
                            // NeedPowerOff, while a request with limit 1024 is rejected here.
                            throw new OperationException(String.Format(Resources.MSG_VM_BAD_POWER_STATE, status));
                        }
                        //VirtualQuantity以下のLimitの変更は
                        //オンラインで設定できる値でない場合は、VirtualQuantity以下のLimitと同様にエラー
                        if (RequestedReservation > hvvm.MemoryReservation || RequestedReservation < hvvm.Scope.MemoryData.ReservationMin)
                        {
                            // The requested reservation must lie between the scope's
                            // ReservationMin and the VM's current reservation. With the numbers
                            // above, a reservation of 768 is rejected.
                            throw new OperationException(String.Format(Resources.MSG_MODIFY_VM_MEMORY_RESERVATION_ERROR, RequestedReservation, hvvm.Scope.MemoryData.ReservationMin, hvvm.MemoryReservation));
                        }
                        //DaynamicMemoryの最大値以上を指定することはできない
                        ulong limitMax = hvvm.GetMemoryLimitMax();
                        // The limit may only stay the same or grow, up to GetMemoryLimitMax. With
                        // the numbers above, a limit of 1536 is rejected.
                        if (RequestedLimit < hvvm.MemoryLimit || RequestedLimit > limitMax)
                        {
                            throw new OperationException(String.Format(Resources.MSG_MODIFY_VM_MEMORY_LIMIT_ERROR, RequestedLimit, hvvm.MemoryLimit, limitMax));
                        }
                        //すべてのバリデーションが通ってるのでオンラインで設定する
                        NeedPowerOff = false;
                    }

                    // When all four values are equal there is no change: RequestedMemory becomes 0
                    // and nothing is validated or sent.
                    if(hvvm.MemoryVirtualQuantity == RequestedMemory 
                        && hvvm.MemoryLimit == RequestedLimit 
                        && hvvm.MemoryWeight == RequestedWeight 
                        && hvvm.MemoryReservation == RequestedReservation)
                    {
                        HyperVOperation.Debug.Log("No memory modification");
                        RequestedMemory = 0;
                    }
                    else
                    {
                        // The startup size is always validated. Limit, weight and reservation are
                        // validated only when the scope has dynamic memory enabled.
                        hvvm.ValidateMemorySize(RequestedMemory);

                        if (this.Scope.IsDynamicMemoryEnabled)
                        {
                            hvvm.ValidateMemoryLimit(RequestedLimit, RequestedMemory);
                            hvvm.ValidateMemoryWeight(RequestedWeight);
                            hvvm.ValidateMemoryReservation(RequestedReservation, RequestedMemory, RequestedLimit);
                        }
                    }
                }
                else
                {
                    // For memory, requests other than Update are logged and ignored.
                    HyperVOperation.Debug.Log("Invalid memory request: {0}", mem.Request);
                }
            }
        }

        private void AnalyzeNIC(HyperVVM hvvm)
        {
            if (machineprofile.NetworkProfiles != null)
            {
                foreach (NetworkProfile nic in machineprofile.NetworkProfiles)
                {
                    HyperVOperation.TraceAll.Log("NIC Request: {0}, {1}, {2}, {3}, {4}", nic.Request, nic.Type, nic.IndexId, nic.ConnectedDevice, nic.ActiveState);

                    // Non-Ethernet entries are skipped without error.
                    if (nic.Type != NetworkType.Ethernet)
                    {
                        HyperVOperation.TraceAll.Log("Invalid Network Type: {0}", nic.Type);
                        continue;
                    }

                    switch (nic.Request)
                    {
                        case ProfileRequest.Add:
                            // The cap is 8 NICs, counting existing synthetic NICs plus adds
                            // already accepted. Example: with 6 existing NICs and three adds, the
                            // first two are taken (6 and 7 are below 8) and the third is dropped
                            // with a warning.
                            if (AddNicList.Count + hvvm.SyntheticNICList.Count >= 8)
                            {
                                HyperVOperation.Warning.Log("The specified NIC is greater than the NIC maximum, this resquest is ignored.");
                                continue;
                            }
                            AddNicList.Add(nic);
                            break;
                        case ProfileRequest.Remove:
                            RemoveNicList.Add(nic);
                            break;
                        case ProfileRequest.Update:
                            ModifyNicList.Add(nic);
                            break;
                        case ProfileRequest.Disconnect:
                            DisconnectNicList.Add(nic);
                            break;
                        // For NICs, UpdateAlways is handled exactly like Update; any other request
                        // is ignored.
                        case ProfileRequest.UpdateAlways:
                            ModifyNicList.Add(nic);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void AnalyzeStorage(HyperVVM hvvm)
        {
            if (machineprofile.StorageProfiles != null)
            {
                // The agent and the integration service disk name are read once, and only when the
                // profile has storage entries, before SetIsoPath needs them.
                agent = VmAgentForHypervisor.CreateVmAgentForHypervisorIso();
                IntegrationServiceSetupDiskName = hvvm.Scope.GetIntegrationServiceSetupDiskName();

                foreach (StorageProfile storage in machineprofile.StorageProfiles)
                {
                    HyperVOperation.TraceAll.Log("Disk Request: {0}, {1}, {2}, 0x{3:x}, {4}", storage.Request, storage.Type, storage.Size, storage.Number, storage.Name);

                    // Any of these disk type flags fails the whole operation.
                    if ((storage.DiskType & DiskType.VirtualDisk) == DiskType.VirtualDisk ||
                        (storage.DiskType & DiskType.Independent) == DiskType.Independent ||
                        (storage.DiskType & DiskType.PassThroughDisk) == DiskType.PassThroughDisk)
                    {
                        throw new NotSupportedException(String.Format(Resources.MSG_DISK_TYPE_NOT_SUPPORTED, Converter.ToTALTANORDiskType(storage.DiskType)));
                    }

                    // Removing a shared virtual disk is turned into a disconnect, so its file is
                    // never queued for deletion. This changes the Request on the profile object
                    // itself.
                    if (HyperVVM.IsSharedVirtualDisk(this.Scope, storage.DevicePath) && ProfileRequest.Remove.Equals(storage.Request))
                    {
                        NotifyMessage(EventHistoryLevel.Always,
                            String.Format(Resources.MSG_VM_SHARED_DISK_DELETE_MODIFY, storage.DevicePath));
                        storage.Request = ProfileRequest.Disconnect;
                    }

                    switch (storage.Request)
                    {
                        case ProfileRequest.Add:
                            SetStorageForAdd(hvvm, storage);
                            break;
                        case ProfileRequest.Remove:
                            SetStorageForRemove(hvvm, storage);
                            break;
                        case ProfileRequest.Update:
                            SetStorageForModify(hvvm, storage);
                            break;
                        case ProfileRequest.Disconnect:
                            DisconnectStorageList.Add(storage);

                            // Disconnects count as freed IDE slots only for IDE entries, unlike
                            // optical removals.
                            if (storage.ControllerType == ControllerType.IDE)
                                removeOrDisconnectOnIDECount++;
                            break;
                        // UpdateAlways storage follows the add path, and SetStorageForAdd then
                        // skips its disk size check for it.
                        case ProfileRequest.UpdateAlways:
                            SetStorageForAdd(hvvm, storage);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void SetStorageForAdd(HyperVVM hvvm, StorageProfile storage)
        {
            // Optical drives are queued here whatever the power state, because AnalyzeRequests
            // already demands power off for them.
            if (storage.Type == StorageType.CDDVD)
            {
                SetIsoPath(hvvm, ref storage);
                AddOpticalDriveList.Add(storage);
            }
            else
            {
                // A disk on a SCSI controller, or with controller type All, can be added to a
                // running VM only when a SCSI controller with the requested bus number already
                // exists.
                bool scsiOnline = false;
                if (ControllerType.SCSI.Equals(storage.ControllerType) || ControllerType.All.Equals(storage.ControllerType))
                {
                    if (hvvm.GetSCSIController(storage.BusNumber) != null)
                    {
                        HyperVOperation.Debug.Log("SCSI disk can be added when vm power on. vm name:{0}", hvvm.ElementName);
                        ModifyDiskSizePowerOn = true;
                        scsiOnline = true;
                    }
                }
                // Any disk not cleared for online addition needs the VM off, and this throws
                // during analysis.
                if (!scsiOnline && hvvm.PowerStatus != PowerStatus.Off)
                {
                    throw new OperationException(String.Format(Resources.MSG_VM_BAD_POWER_STATE, hvvm.PowerStatus));
                }

                // Generation2はIDEディスクの変更はWS2012R2では非対応
                if (this.Scope.IsLaterWS2012R2 && hvvm.IsGeneration2 && storage.ControllerType == ControllerType.IDE)
                {
                    NotifyMessage(EventHistoryLevel.Always, Resources.MSG_VM_IDE_DISK_SKIPPED_G2, hvvm.ElementName);
                    return;
                }

                // Non-RDM disks get a size check unless the request is UpdateAlways. RDM disks on
                // a clustered scope must map to a cluster disk that is reported available.
                if ((storage.DiskType & DiskType.RawDeviceMapping) != DiskType.RawDeviceMapping)
                {
                    //クラスタシェアードディスク追加時はノード問わず接続チェックをしない
                    if (!ProfileRequest.UpdateAlways.Equals(storage.Request))
                        hvvm.Scope.CheckDiskSizeMB(storage.Size, storage.DevicePath);
                }
                else
                {
                    if (Scope.Cluster != null)
                    {
                        uint diskNumber;
                        using (ManagementObject disk = this.Scope.GetDiskInVMDriveByUniqueID(storage.UniqueId,out diskNumber))
                        {
                            if (!this.Scope.Cluster.IsAvailableClusterDisk(diskNumber))
                            {
                                throw new OperationException(Resources.MSG_USED_CLUSTER_DISK);
                            }
                        }
                    }
                }

                // Only disks that passed every check are queued. IDE disks also raise
                // addOnIDECount for IsIdeSlotAvailable.
                AddStorageList.Add(storage);
                if (storage.ControllerType == ControllerType.IDE)
                    addOnIDECount++;
            }
        }

        private void SetStorageForRemove(HyperVVM hvvm, StorageProfile storage)
        {
            if (storage.Type == StorageType.CDDVD)
            {
                // Every optical removal counts as a freed IDE slot, whatever its controller type.
                RemoveOpticalDriveList.Add(storage);

                removeOrDisconnectOnIDECount++;
            }
            else
            {
                // Disks cannot be removed from a VM that has snapshots; the whole operation fails.
                if (hvvm.HasSnapshots())
                {
                    throw new OperationException(Resources.MSG_CANNOT_DELETE_DISK_WITH_SNAPSHOT);
                }

                RemoveStorageList.Add(storage);

                if (storage.ControllerType == ControllerType.IDE)
                    removeOrDisconnectOnIDECount++;
            }
        }

        private void SetStorageForModify(HyperVVM hvvm, StorageProfile storage)
        {
            if (storage.Type == StorageType.CDDVD)
            {
                // An Update with an empty name means eject; otherwise the ISO path is resolved and
                // mounted. SetIsoPath can set the name to null, and SetMountOpticalDrive then
                // skips the entry.
                if (String.IsNullOrEmpty(storage.Name))
                {
                    UmountOpticalDriveList.Add(storage);
                }
                else
                {
                    SetIsoPath(hvvm, ref storage);
                    MountOpticalDriveList.Add(storage);
                }
            }
            else
            {
                //Physicalは非対応。
                ManagementObject vdisk;
                // Size or type changes and IOPS changes are decided independently, so one entry
                // may be queued in both lists, either list, or neither.
                if (isEnableModifyStorage(storage, hvvm))
                {
                    ModifyStorageList.Add(storage);
                }
                if (isEnableModifyIOPS(storage, hvvm, out vdisk))
                {
                    ModifyIOPSList.Add(vdisk.GetText(TextFormat.CimDtd20));
                }
            }
        }

        /// <summary>
        /// Runs inside the lock; newname was already fixed during analysis.
        /// </summary>
        private void SetVMName(HyperVVM hvvm)
        {
            // VM Name
            if (newname != null)
            {
                uint rc = hvvm.SetElementName(newname, out job);
                WaitForJobCompleted(rc);
            }
        }

        /// <summary>
        /// Disconnect entries, and Modify entries without an active connection, both detach the
        /// NIC. On WS2012R2 or later, only the port allocation setting is queued for deletion. On
        /// older scopes, a disconnect setting goes to the modify job and the old port path goes to
        /// removePortList. NICs not found by index, or with no current connection, are skipped.
        /// </summary>
        private void SetModifyNIC(HyperVVM hvvm)
        {
            foreach (NetworkProfile nf in DisconnectNicList)
            {
                using (ManagementObject nic = GetEthernetByIndex(nf.IndexId, hvvm))
                {
                    if (nic == null) continue;
                    if (this.Scope.IsLaterWS2012R2)
                    {
                        //WS2012R1はModify解除でない限りPortを削除しない
                        using (ManagementObject portdata 
                            = this.Scope.GetEthernetPortAllocationSettingDataByNic(nic.Path))
                        {
                            if (portdata != null)
                                removePortList.Add(portdata.Path);
                        }
                        continue;
                    }
                    //WS2012R1の既存の処理
                    String currentPort = GetCurrentPort(nic);
                    if (currentPort == null) continue;
                    ManagementPath portPath = null;
                    String xml = hvvm.GetDisconnectNetWorkSetting(nic, out portPath);
                    if (!String.IsNullOrEmpty(xml))
                    {
                        modifyResourcesList.Add(xml);
                    }
                    if (portPath != null)
                    {
                        removePortList.Add(portPath);
                    }
                    
                }
            }
            foreach (NetworkProfile nf in ModifyNicList)
            {
                using (ManagementObject nic = GetEthernetByIndex(nf.IndexId, hvvm))
                {
                    if (nic == null) continue;

                    // A Modify entry with a device name and ActiveState true is connected at once
                    // through ConnectNIC2VS instead of being queued.
                    if (!String.IsNullOrEmpty(nf.ConnectedDevice) & nf.ActiveState)
                    {
                        ConnectNIC2VS(hvvm, this.Manager, nf.ConnectedDevice, nic.Path);
                    }
                    else
                    {
                        if (this.Scope.IsLaterWS2012R2)
                        {
                            //WS2012R1はModify解除でない限りPortを削除しない
                            using (ManagementObject portdata 
                                = Scope.GetEthernetPortAllocationSettingDataByNic(nic.Path))
                            {
                                if (portdata != null)
                                    removePortList.Add(portdata.Path);
                            }
                            continue;
                        }
                        String currentPort = GetCurrentPort(nic);
                        if (currentPort == null) continue;
                        ManagementPath portPath = null;
                        String xml = hvvm.GetDisconnectNetWorkSetting(nic, out portPath);
                        if (!String.IsNullOrEmpty(xml))
                        {
                            modifyResourcesList.Add(xml);
                        }
                        if (portPath != null)
                        {
                            removePortList.Add(portPath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each NIC found by index, queues its setting path for removal, records its MAC
        /// address, and queues its current port for deletion. Indexes that do not resolve are
        /// skipped.
        /// </summary>
        private void SetRemoveNIC(HyperVVM hvvm, out List<ulong> macList)
        {
            macList = new List<ulong>();
            foreach (NetworkProfile nic in RemoveNicList)
            {
                using (ManagementObject ethernet = GetEthernetByIndex(nic.IndexId, hvvm))
                {
                    if (ethernet == null) continue;

                    removeResourcesList.Add(ethernet.Path);
                    // The Address property is a hex string. For example, "0000000000FF" becomes
                    // 255, and SetAddNIC formats such a value back with {0:X012}.
                    ulong mac = Converter.HexNumberToUInt64((String)ethernet["Address"]);
                    macList.Add(mac);

                    String currentPort = GetCurrentPort(ethernet);
                    if (currentPort != null)
                    {
                        removePortList.Add(new ManagementPath(currentPort));
                    }
                }
            }
        }

        /// <summary>
        /// Each added NIC is built from the scope's default synthetic Ethernet port template. The
        /// subtype name depends on whether the scope is WS2012R2 or later.
        /// </summary>
        private void SetAddNIC(HyperVVM hvvm)
        {
            foreach (NetworkProfile nf in AddNicList)
            {
                using (ManagementObject nic 
                    = hvvm.Scope.GetDefaultResource(hvvm.Scope.IsLaterWS2012R2 ? 
                    "Microsoft:Hyper-V:Synthetic Ethernet Port" 
                    : "Microsoft Synthetic Ethernet Port" ))
                {
                    if (nic != null)
                    {
                        // The "B" format gives a braced GUID. Once written into
                        // VirtualSystemIdentifiers, it is the handle SetNICConnection uses to find
                        // this NIC after the add job.
                        String elementid = Guid.NewGuid().ToString("B");
                        // With the MAC range feature on, the address is static and taken from the
                        // allocator, formatted as 12 uppercase hex digits; for example, 255
                        // becomes "0000000000FF".
                        if (DaoUtility.isEnableMACAddressRange())
                        {
                            nic["StaticMacAddress"] = true;
                            ulong mac = AssignMacAddress.GetInstance().Allocate();
                            nic["Address"] = String.Format("{0:X012}", mac);
                        }
                        nic["VirtualSystemIdentifiers"] = new string[] { elementid };

                        addResourcesList.Add(nic.GetText(TextFormat.CimDtd20));
                        // Only active entries with a device name are connected later; others are
                        // added unconnected.
                        if (!String.IsNullOrEmpty(nf.ConnectedDevice) && nf.ActiveState)
                        {
                            ConnectionList.Add(elementid, nf.ConnectedDevice);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads every synthetic Ethernet port setting of the VM after the add job and indexes them
        /// by their first VirtualSystemIdentifiers entry. It then connects each ConnectionList GUID
        /// that is found; GUIDs without a match stay unconnected without a message.
        /// </summary>
        private void SetNICConnection(HyperVVM hvvm)
        {
            if (ConnectionList.Count == 0)
            {
                return;
            }
            Dictionary<string, ManagementPath> eths = new Dictionary<string, ManagementPath>();
            using (ManagementObjectCollection tsList
                = hvvm.GetSpecifiedResourcesByClass("Msvm_SyntheticEthernetPortSettingData"))
            {
                foreach (ManagementObject eth in tsList)
                {
                    using (eth)
                    {
                        string[] ids = eth["VirtualSystemIdentifiers"] as string[];
                        if (ids != null && ids.Length > 0 && !String.IsNullOrEmpty(ids[0]))
                        {
                            eths.Add(ids[0], eth.Path);
                        }
                    }
                }
            }
            foreach (KeyValuePair<string, string> p in ConnectionList)
            {
                ManagementPath ethPath = null;
                if (eths.TryGetValue(p.Key, out ethPath))
                {
                    ConnectNIC2VS(hvvm, this.Manager, p.Value, ethPath);
                }
            }
        }

        /// <summary>
        /// Returns the first entry of the NIC's Connection array, or null when the array is missing
        /// or empty, or its first entry is empty.
        /// </summary>
        private String GetCurrentPort(ManagementObject nic)
        {
            string[] connected = nic["Connection"] as string[];
            if (connected != null && connected.Length > 0)
            {
                string port = connected[0];
                if (!String.IsNullOrEmpty(port))
                {
                    return port;
                }
            }
            return null;
        }

        /// <summary>
        /// Profile indexes are 1-based. Example: with three NICs, index 3 returns niclist[2], while
        /// index 0 or 4 returns null after a log entry.
        /// </summary>
        private ManagementObject GetEthernetByIndex(int index, HyperVVM vm)
        {
            //単体でModifyする場合、niclistは必ずnullなのでGetEthernetListを実行
            //一緒にPowerOn, PowerOffする場合は、niclistはnullでないので、GetEthernetListを実行しない
            if (niclist == null)
            {
                niclist = vm.GetEthernetList();
                HyperVOperation.Debug.Log("NIC Total: {0}", niclist.Count);
            }

            if (index < 1 || niclist.Count < index)
            {
                HyperVOperation.Debug.Log("Unknown NIC index: {0}", index);
                return null;
            }
            return niclist[index - 1];
        }

        /// <summary>
        /// IOPS is handled here only on WS2012R2 or later; on older scopes, a nonzero limit or
        /// reservation just raises a message. On success, vdisk holds the setting with the new
        /// values for the caller to serialize.
        /// </summary>
        private bool isEnableModifyIOPS(StorageProfile storage, HyperVVM hvvm, out ManagementObject vdisk)
        {
            vdisk = null;

            if (hvvm.Scope.IsLaterWS2012R2)
            {
                if ((storage.DiskType & DiskType.RawDeviceMapping) == DiskType.RawDeviceMapping)
                {
                    HyperVOperation.Warning.Log("The specified storage is RDM(Physical). Ignoring the request of modify iops.");
                    return false;
                }

                // The profile may name the parent of a differencing disk. In that case the
                // differencing file's path is used to find the attached setting.
                String path = Converter.GetReallyPath(storage.Name);
                VMDisk vmDisk = GetSpecifiedDisk(hvvm, storage);
                if (vmDisk != null 
                    && (vmDisk.info.Type & VHDInfo.Diff) == VHDInfo.Diff
                    && vmDisk.info.VHDType == VHDType.Differencing
                    && vmDisk.ParentVHDInfo != null && !String.IsNullOrEmpty(vmDisk.info.ParentPath)
                    && vmDisk.info.ParentPath.Equals(path, StringComparison.OrdinalIgnoreCase))
                {
                    //親ディスクの変更の場合はPhysicalPath = 差分VHDのパスを利用
                    path = vmDisk.info.Path;
                }
                // For VHDX files, the path is resolved again through GetCurrentDiskByVhdx before
                // the allocation setting is looked up.
                if (Path.GetExtension(path).Equals(".vhdx",StringComparison.OrdinalIgnoreCase))
                {
                    //VHDXの場合は、データストア上からMicrosoft Virtual XXX Diskのパスを検索
                    path = hvvm.GetCurrentDiskByVhdx(vmDisk,path);
                }
                vdisk = hvvm.GetStorageAllocationSettingData(path);

                if (vdisk != null)
                {
                    int limit = (int)HyperVWMIBase.GetValue<ulong>(vdisk, "IOPSLimit");
                    int reservation = (int)HyperVWMIBase.GetValue<ulong>(vdisk, "IOPSReservation");

                    // Unchanged values return false before any other check, so shared disks and
                    // out-of-range values only fail when something would actually change.
                    if (storage.Limit == limit && storage.Reservation == reservation)
                    {
                        return false;
                    }
                    //共有ディスクは非対応
                    if (HyperVVM.IsSharedVirtualDisk(Scope,storage.DevicePath))
                    {
                        HyperVOperation.Warning.Log("IOPS is not supported because the disk is shared:{0}",storage.DevicePath);
                        throw new OperationException(String.Format(Resources.MSG_VM_SHARED_DISK_MODIFY_IOPS, storage.DevicePath));
                    }
                    // The rules are: reservation not above limit, and neither above 1000000000.
                    // Example: limit 500 with reservation 600 throws, while limit 0 with
                    // reservation 0 passes.
                    if (storage.Reservation > storage.Limit)
                    {
                        HyperVOperation.Error.Log("Reservation is larger than Limit.Reservation:{0}, Limit:{1}", storage.Reservation, storage.Limit);
                        throw new OperationException(String.Format(Resources.MSG_VM_RESERVATION_LARGER_THAN_LIMIT,storage.Reservation,storage.Limit));
                    }
                    if (storage.Reservation > 1000000000L || storage.Limit > 1000000000L)
                    {
                        HyperVOperation.Error.Log("IOPS is larger than the max(1000000000).Reservation:{0}, Limit:{1}", storage.Reservation, storage.Limit);
                        throw new OperationException(String.Format(Resources.MSG_INVALID_IOPS_MAX, 1000000000u));
                    }

                    // The values are set only on the fetched object. They reach Hyper-V when the
                    // caller queues its text into ModifyIOPSList.
                    vdisk["IOPSLimit"] = storage.Limit;
                    vdisk["IOPSReservation"] = storage.Reservation;

                    return true;
                }
                else
                {
                    HyperVOperation.Debug.Log("Disk is not found.{0}", storage.Name);
                    return false;
                }
            }
            else
            {
                if (storage.Limit != 0 || storage.Reservation != 0)
                {
                    this.NotifyMessage(EventHistoryLevel.Always,Resources.MSG_VMS_IOPS_NOT_SUPPORTED);
                }

                return false;
            }
        }

        /// <summary>
        /// Decides whether a disk needs a size or type change and whether the VM's power state
        /// allows it. It returns true only for a non-differencing disk, on a VM without snapshots,
        /// whose size stays the same or grows.
        /// </summary>
        private bool isEnableModifyStorage(StorageProfile storage, HyperVVM hvvm) {
            if ((storage.DiskType & DiskType.RawDeviceMapping) == DiskType.RawDeviceMapping)
            {
                HyperVOperation.Debug.Log("The specified storage is invalid. Ignoring the request of modify storage.");
                return false;
            }

            // The size check runs for every non-RDM modify request, before the disk is even looked
            // up.
            hvvm.Scope.CheckDiskSizeMB(storage.Size, storage.DevicePath);

            VMDisk vmdisk = GetSpecifiedDisk(hvvm, storage);
            if (vmdisk == null)
            {
                HyperVOperation.Debug.Log("The specified storage is invalid. Ignoring the request of modify storage.");
                return false;
            }

            // Profile sizes are in megabytes: 10240 becomes 10737418240 bytes for comparison with
            // the VHD size.
            UInt64 size = (UInt64)storage.Size*1024*1024;
            DiskType typeEnabled = storage.DiskType & DiskType.DiskTypeMask;
            DiskType vdiskType = Converter.ToDiskType(vmdisk.info.VHDType);

            // WS2012R2以降でオンラインでの容量の拡張を許可。
            if (hvvm.Scope.IsLaterWS2012R2 && !String.IsNullOrEmpty(storage.DevicePath)
                && (storage.DevicePath.EndsWith(".vhdx",StringComparison.OrdinalIgnoreCase))
                && ControllerType.SCSI.Equals(storage.ControllerType)
                && ((vdiskType & typeEnabled) == typeEnabled) && size > vmdisk.info.Size)
            {
                // Online expansion needs all of the following: WS2012R2 or later, a .vhdx device
                // path, a SCSI controller, a requested type whose flags the current type contains,
                // and a larger size. Any other change falls to the else branch.
                HyperVOperation.Debug.Log("Disk size can be extended when vm power on. Disk path{0}", storage.DevicePath);
                ModifyDiskSizePowerOn = true;
            }
            else
            {
                // Same size and matching type means nothing to do. Any real change outside the
                // online case needs the VM off.
                if ((vdiskType & typeEnabled) == typeEnabled && vmdisk.info.Size == size)
                {
                    HyperVOperation.Debug.Log("Size and type of disk no change. Ignoring the request of modify storage.");
                    return false;
                }

                if (hvvm.PowerStatus != PowerStatus.Off)
                {
                    throw new OperationException(String.Format(Resources.MSG_VM_BAD_POWER_STATE, hvvm.PowerStatus));
                }
            }

            // 差分ディスク
            if ((vmdisk.info.Type & VHDInfo.Diff) == VHDInfo.Diff && vmdisk.info.VHDType == VHDType.Differencing)
            {
                // 親ディスク、容量変更なし
                if (vmdisk.ParentVHDInfo != null)
                {
                    // For a differencing disk, every parent with a known size must already have
                    // the requested size.
                    foreach (VHDInfo parent in vmdisk.ParentVHDInfo)
                    {
                        if (parent.Size != 0 && parent.Size != size)
                        {
                            HyperVOperation.Debug.Log("Can not change the size of the specified disk({0}).", storage.Name);
                            throw new OperationException(String.Format(Resources.MSG_DISK_SIZE_MODIFY_ERROR_TYPE, storage.Name));
                        }
                    }
                }
                // A differencing disk is never queued. With a matching parent type the request is
                // dropped; otherwise it is rejected as a type change.
                if (checkParentDiskType(vmdisk.ParentVHDInfo, storage.DiskType))
                {
                    return false;
                }
                else
                {
                    HyperVOperation.Debug.Log("Invalid request. The type of differencing system disk({0}) can not be changed.", storage.Name);
                    throw new OperationException(String.Format(Resources.MSG_DISK_TYPE_MODIFY_ERROR_TYPE, storage.Name));
                }
            }

            // Snapshots block any size or type change.
            if (hvvm.HasSnapshots())
            {
                HyperVOperation.Debug.Log("Cannot edit disks on vm with snapshots.");
                throw new OperationException(Resources.MSG_CANNOT_MODIFY_DISK_WITH_SNAPSHOT);
            }

            // Shrinking is rejected. Equal size with a different type, or a larger size, passes.
            if (vmdisk.info.Size > size)
            {
                HyperVOperation.Debug.Log("Invalid disk size change: {0} -> {1}", vmdisk.info.Size, size);
                throw new OperationException(Resources.MSG_INVALID_DISK_SIZE);
            }
            return true;
        }

        /// <summary>
        /// True when some non-differencing parent has a type containing every flag of the requested
        /// type. A null or empty parent list counts as no match.
        /// </summary>
        private bool checkParentDiskType(List<VHDInfo> parentVHDInfo, DiskType diskType)
        {
            if (parentVHDInfo == null || parentVHDInfo.Count == 0)
            {
                return false;
            }

            DiskType typeEnabled = diskType & DiskType.DiskTypeMask;
            foreach (VHDInfo parent in parentVHDInfo)
            {
                if (parent.VHDType != VHDType.Differencing)
                {
                    DiskType parentType = Converter.ToDiskType(parent.VHDType);
                    if ((parentType & typeEnabled) == typeEnabled)
                    {
                        HyperVOperation.TraceAll.Log("Type Match.");
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Re-reads each queued disk, converts its type first and then expands it, each as its own
        /// job. A smaller requested size only raises a message. IOPS changes are sent afterwards as
        /// one modify job.
        /// </summary>
        private void SetModifyStorage(HyperVVM hvvm)
        {
            foreach (StorageProfile storage in ModifyStorageList)
            {
                VMDisk vmdisk = GetSpecifiedDisk(hvvm, storage);
                if (vmdisk == null) continue;

                ulong size = (ulong)storage.Size * 1024 * 1024;
                VHDType newDiskType = Converter.ToVHDType(storage.DiskType);
                if (vmdisk.info.Size == size && vmdisk.info.VHDType == newDiskType) continue;

                if (vmdisk.info.Size > size)
                {
                    HyperVOperation.Debug.Log("Invalid disk size change: {0} -> {1}", vmdisk.info.Size, size);
                    this.NotifyMessage(EventHistoryLevel.Always, Resources.MSG_INVALID_DISK_SIZE);
                }
                else
                {
                    if (vmdisk.info.VHDType != newDiskType)
                    {
                        ChangeDisktype(hvvm, storage, vmdisk, newDiskType);
                    }
                    if (vmdisk.info.Size != size)
                    {
                        HyperVOperation.Debug.Log("Disk expanding: {0} -> {1}", vmdisk.info.Size, size);
                        uint rc = hvvm.Scope.ExpandVirtualHardDisk(vmdisk.info.Path, size, out job);
                        WaitForJobCompleted(rc);
                    }
                }
            }

            if (ModifyIOPSList.Count > 0)
            {
                uint rc = hvvm.ModifyResources(ModifyIOPSList.ToArray(), out job);
                WaitForJobCompleted(rc);
            }
        }

        /// <summary>
        /// Renames the VHD to a temporary name, converts it from there back into the original path
        /// with the new type, and restores the original file on failure. The datastore must hold at
        /// least 1.1 times the value Converter.SetDiskSize gives for the current disk; for example,
        /// a value of 100 requires 110 free.
        /// </summary>
        private void ChangeDisktype(HyperVVM hvvm, StorageProfile storage, VMDisk disk, VHDType newDiskType)
        {
            HyperVOperation.Debug.Log("Disk type changing: {0} -> {1}", disk.info.VHDType, newDiskType);

            VolumeInfo vhdParent 
                = hvvm.GetDatastore(disk.info);

            if (vhdParent.Freespace < Converter.SetDiskSize(disk.info.Size) * 1.1)
            {
                HyperVOperation.Debug.Log("The free space of datastore is not enough to change disk type.");
                throw new OperationException(Resources.MSG_VM_NO_DISKSIZE_ERROR_FOR_CHANGE_DISKTYPE);
            }

            // Example: "D:\vm\disk.VHDX" becomes "D:\vm\disk-temp.vhdx", with the extension
            // lower-cased.
            string tempPath = BulidFileName(disk.info.Path, "-temp");
            if (String.IsNullOrEmpty(tempPath))
            {
                HyperVOperation.Debug.Log("Invalid disk file type: {0}", disk.info.Path);
                this.NotifyMessage(EventHistoryLevel.Always, String.Format(Resources.MSG_PARAMETER_INVALID, disk.info.Path));
                return;
            }

            ManagementBaseObject oldSecurity = null;
            // Paths starting with \\ are moved with FileInfo on this machine. Other paths are
            // renamed through the scope, after the file's security descriptor is saved so the
            // finally block can put it back on the converted file.
            if (disk.info.Path.StartsWith(@"\\"))
            {
                if (!String.IsNullOrEmpty(tempPath))
                {
                    FileInfo file = new FileInfo(disk.info.Path);
                    file.MoveTo(tempPath);
                }
            }
            else
            {
                oldSecurity = hvvm.Scope.GetFileSecurityDescriptor(disk.info.Path);
                hvvm.Scope.ModifyFileName(disk.info.Path, tempPath);
            }

            try
            {
                // The source is the renamed temporary file and the target is the original path, so
                // the converted disk sits at the path the VM settings already use.
                uint rc = hvvm.Scope.ConvertVirtualHardDisk(disk.info.Path, tempPath, newDiskType, out job);
                WaitForJobCompleted(rc);
                HyperVOperation.Debug.Log("Type of virtual machine has been changed.");
            }
            catch (Exception ex)
            {
                HyperVOperation.Debug.Log("Failed to modify the disk({0}) type, return VHD file name ", disk.info.Path);

                //既に変更後のNameで作成された差異ディスクが作られている場合は、そのファイルを消す
                if (hvvm.Scope.IsExistFile(disk.info.Path))
                {
                    // Any file the failed conversion already created at the original path is
                    // deleted, and its absence confirmed, before the temporary file is renamed
                    // back.
                    hvvm.Scope.DeleteFile(disk.info.Path);
                    ConfirmFileNotExist(hvvm.Scope, disk.info.Path);
                }
                //変更前のファイル名に、テンポラリで作成した変更後のファイル名を変更
                hvvm.Scope.ModifyFileName(tempPath, disk.info.Path);
                // After the rename back, the original file is confirmed present, and then the
                // error is rethrown.
                ConfirmFileExists(hvvm.Scope, disk.info.Path);
                //変更をしようとしたらエラーになったのでthrow
                throw ex;
            }
            finally
            {
                // On success, the temporary file is the old copy and is deleted. After a failure
                // it was renamed back, so normally nothing is left to delete.
                if (disk.info.Path.StartsWith(@"\\"))
                {
                    if (File.Exists(tempPath))
                    {
                        File.Delete(tempPath);
                    }
                }
                else
                {
                    //取得したセキュリティを強制的にセットし直す
                    using (ManagementBaseObject result = hvvm.Scope.SetFileSecurity(disk.info.Path, oldSecurity))
                    {
                        // A nonzero return from setting the security descriptor is only logged.
                        UInt32 returnCode = Convert.ToUInt32(result["ReturnValue"]);
                        if (returnCode != 0)
                        {
                            HyperVOperation.Debug.Log("Set File({0}) security Error.ErrorCode:{1}", disk.info.Path, returnCode);
                        }
                    }

                    if (hvvm.Scope.IsExistFile(tempPath))
                    {
                        hvvm.Scope.DeleteFile(tempPath);
                    }
                }
            }
        }
        /// <summary>
        /// Create source name with insertstring added.
        /// </summary>
        private string BulidFileName(string sourceName, string insertString)
        {
            // Keeps the directory and base name, inserts insertString before the extension, and
            // lower-cases the extension.
            String extention = Path.GetExtension(sourceName).ToLower();
            String filename = string.Format(@"{0}\{1}", Path.GetDirectoryName(sourceName), Path.GetFileNameWithoutExtension(sourceName));
            string destName = filename + insertString + extention;
            return destName;
        }

        /// <summary>
        /// Disconnect and remove build the same resource paths and differ only in the message.
        /// SetDisConnectRemoveStorage decides whether files are deleted.
        /// </summary>
        private List<ManagementPath> AddDisConnectDiskResource(VMDisk disk, HyperVVM vm, StorageProfile storage)
        {
            this.NotifyMessage(EventHistoryLevel.Info, Resources.MSG_DISCONNECT_DISK, vm.ElementName, disk.info.DataStorePath);

            return this.AddDiskResource(disk, vm, storage);
        }

        private List<ManagementPath> AddRemoveDiskResource(VMDisk disk, HyperVVM vm, StorageProfile storage)
        {
            this.NotifyMessage(EventHistoryLevel.Info, Resources.MSG_REMOVE_DISK, vm.ElementName, disk.info.DataStorePath);

            return this.AddDiskResource(disk, vm, storage);
        }

        /// <summary>
        /// Disconnected disks are only detached. Removed disks also go to removeVHDList, so their
        /// files are deleted after the remove job. Entries whose disk is not found are skipped.
        /// </summary>
        private void SetDisConnectRemoveStorage(HyperVVM hvvm)
        {
            foreach (StorageProfile storage in DisconnectStorageList)
            {
                VMDisk vdisk = GetSpecifiedDisk(hvvm, storage);
                if (vdisk != null)
                {
                    removeResourcesList.AddRange(AddDisConnectDiskResource(vdisk, hvvm, storage));
                }
            }

            foreach (StorageProfile storage in RemoveStorageList)
            {
                VMDisk vdisk = GetSpecifiedDisk(hvvm, storage);
                if (vdisk != null)
                {
                    removeResourcesList.AddRange(AddRemoveDiskResource(vdisk, hvvm, storage));
                    removeVHDList.Add(vdisk);
                }
            }
        }

        private void SetAddStorage(HyperVVM hvvm)
        {
            // Running position for controller type All. AddExtendDiskAutoDetect returns the next
            // value, so each auto-placed disk starts where the previous one left off.
            uint controllerPosition = 4;
            List<string> resourceExtraInfoList = new List<string>();
            Queue<string> imagePathList = new Queue<string>();
            List<string> savedList = new List<string>();
            List<StorageProfile> AddIOPSList = new List<StorageProfile>();
            // The helpers queue drive texts and image paths, which must stay in the same order as
            // AddIOPSList because SetDriveAndDiskList pairs them by index.
            try
            {
                foreach (StorageProfile storage in AddStorageList)
                {
                    HyperVOperation.Debug.Log("DiskType: {0}, ControllerType: {1}, BusNumber: {2}, Position: {3}, Size: {4}, Location: {5} ",
                        storage.Type, storage.ControllerType, storage.BusNumber, storage.Position, storage.Size, storage.Location);
                    switch (storage.ControllerType)
                    {
                        case ControllerType.All:
                            controllerPosition = AddExtendDiskAutoDetect(hvvm, controllerPosition, resourceExtraInfoList, imagePathList, savedList, storage, AddStorageList);
                            break;
                        case ControllerType.IDE:
                            AddExtendDiskToIDEController(hvvm, resourceExtraInfoList, imagePathList, savedList, storage);
                            break;
                        case ControllerType.SCSI:
                            AddExtendDiskToSCSIController(hvvm, resourceExtraInfoList, imagePathList, savedList, storage);
                            break;
                        default:
                            HyperVOperation.Debug.Log("Invalid controller type : {0}", storage.ControllerType);
                            break;
                    }
                    AddIOPSList.Add(storage);
                }
            }
            catch (Exception e)
            {
                // On failure, image paths queued so far are deleted unless they appear in
                // savedList, and then the error is rethrown.
                foreach (string path in imagePathList)
                {
                    if(!savedList.Contains(path)) hvvm.Scope.DeleteFile(path);
                }
                throw e;
            }
            // The hard disk subtype passed here tells SetDriveAndDiskList that it may delete the
            // queued image files if adding the drives fails.
            SetDriveAndDiskList(hvvm, resourceExtraInfoList, imagePathList, 
                hvvm.Scope.IsLaterWS2012R2 ? 
                    "Microsoft:Hyper-V:Virtual Hard Disk" 
                    : "Microsoft Virtual Hard Disk"
                    ,AddIOPSList);
        }

        /// <summary>
        /// Adds the drives as one job right away. It then builds one disk setting per created drive
        /// and queues it in addResourcesList for WorkerImpl's later add job. Index i pairs the i-th
        /// created drive with the i-th queued image path and the i-th profile in AddIOPSList.
        /// </summary>
        private void SetDriveAndDiskList(HyperVVM hvvm, List<string> resourceExtraInfoList, Queue<string> imagePathList, string resourceSubType, List<StorageProfile> AddIOPSList)
        {
            if (resourceExtraInfoList.Count > 0)
            {
                ManagementPath[] driveList = new ManagementPath[0];
                try
			    {
					uint rc = hvvm.AddResources(resourceExtraInfoList.ToArray(), out driveList, out job);
					WaitForJobCompleted(rc);
			    }
			    catch (Exception ex)
                {
                    // Removing any drives the failed job reported is best effort. A failure here
                    // is only logged, so the original error is what gets rethrown.
                    try
                    {
                        HyperVOperation.Debug.Log("Delete invalid disk drives.");
                        uint rc = hvvm.RemoveResources(driveList, out job);
                        WaitForJobCompleted(rc);
                    }
                    catch
                    {
                        HyperVOperation.Debug.Log("Failed to delete invalid disk drives.");
                    }

                    // Image files are deleted only for hard disk subtypes; for CD/DVD subtypes
                    // they are kept.
                    if (!resourceSubType.Equals("Microsoft Virtual CD/DVD Disk")
                        && !resourceSubType.Equals("Microsoft:Hyper-V:Virtual CD/DVD Disk"))
                    {
                        HyperVOperation.Debug.Log("Delete the invalid VHD files.");
                        foreach (string imagePath in imagePathList)
                        {
                            hvvm.Scope.DeleteFile(imagePath);
                        }
                    }
                    throw ex;
                }
                for (int i = 0; i < driveList.Length; i++)
                {
                    using (ManagementObject disk = Scope.GetDefaultResource(resourceSubType))
                    {
                        // Each dequeue keeps step with i. An empty path leaves the new drive
                        // without a disk setting.
                        String imagePath = imagePathList.Dequeue();
                        if (!String.IsNullOrEmpty(imagePath))
                        {
                            if (Scope.IsLaterWS2012R2)
                            {
                                disk["HostResource"] = new string[] { imagePath };
                                // On WS2012R2 or later, the disk is linked through HostResource
                                // and gets IOPS values. An invalid pair (reservation over limit,
                                // or either above 1000000000) only raises a message, and the disk
                                // is added without IOPS.
                                if (AddIOPSList[i].Reservation > AddIOPSList[i].Limit)
                                {
                                    HyperVOperation.Error.Log("Reservation is larger than Limit.Reservation:{0}, Limit:{1}", AddIOPSList[i].Reservation, AddIOPSList[i].Limit);
                                    this.NotifyMessage(EventHistoryLevel.Always,
                                        String.Format(Resources.MSG_INVALID_IOPS_SETTING
                                        ,String.Format(Resources.MSG_VM_RESERVATION_LARGER_THAN_LIMIT, AddIOPSList[i].Reservation, AddIOPSList[i].Limit)));
                                }
                                else if (AddIOPSList[i].Reservation > 1000000000L || AddIOPSList[i].Limit > 1000000000L)
                                {
                                    HyperVOperation.Error.Log("IOPS is larger than the max(1000000000).Reservation:{0}, Limit:{1}", AddIOPSList[i].Reservation, AddIOPSList[i].Limit);
                                    this.NotifyMessage(EventHistoryLevel.Always, 
                                        String.Format(Resources.MSG_INVALID_IOPS_SETTING
                                        ,String.Format(Resources.MSG_INVALID_IOPS_MAX, 1000000000u)));
                                }
                                else
                                {
                                    disk["IOPSLimit"] = AddIOPSList[i].Limit;
                                    disk["IOPSReservation"] = AddIOPSList[i].Reservation;
                                }
                            }
                            else
                            {
                                // Older scopes link the disk through Connection and take no IOPS,
                                // so nonzero values only raise a message.
                                disk["Connection"] = new string[] { imagePath };
                                if (AddIOPSList[i].Limit != 0 || AddIOPSList[i].Reservation != 0)
                                {
                                    this.NotifyMessage(EventHistoryLevel.Always, Resources.MSG_VMS_IOPS_NOT_SUPPORTED);
                                }
                            }
                            disk["Parent"] = driveList[i];
                            addResourcesList.Add(disk.GetText(TextFormat.CimDtd20));
                        }
                    }
                }
            }
        }

        //Controller種別、BusNumberで、Diskを検索します。
        private VMDisk GetSpecifiedDisk(HyperVVM vm, StorageProfile storage)
        {
            //Hyper-V2012R2のBusNumber対応により、Uuidとポジションで検査
            foreach (VMDisk vd in vm.VMDiskList)
            {
                // All three values must match. The first match wins, and a miss returns null after
                // the profile's disk number is logged in hex.
                if (vd.ControllerID == storage.BusNumber
                    && vd.Uuid == storage.ControllerId 
                    && vd.DeviceID == storage.Position)
                {
                    return vd;
                }
            }

            HyperVOperation.Debug.Log("Missing Disk Number: 0x{0:x}", storage.Number);
            return null;
        }

        //WS2012R1 追加・削除・編集
        //WS2012R2 編集
        private string GetControllerInstanceID(HyperVVM hvvm, VMDisk disk)
        {
            // Finds the IDE or SCSI controller the disk sits on and returns its InstanceID. Any
            // other controller type, a missing controller, or a missing InstanceID gives null.
            ManagementObject controller = null;

            string instanceid = null;

            if (disk.ControllerType == ControllerType.IDE)
            {
                controller = hvvm.GetIDEController(disk.ControllerID);
            }
            else if (disk.ControllerType == ControllerType.SCSI)
            {
                controller = hvvm.GetSCSIController(disk.ControllerID);
            }
            if (controller == null)
            {
                HyperVOperation.Debug.Log("Invalid Disk Controller: 0x{0:X}", disk.VolumeNumber);
                return instanceid;
            }

            instanceid = controller["InstanceID"] as string;

            if (instanceid == null)
            {
                HyperVOperation.Debug.Log("Invalid Disk Controller: 0x{0:X}", disk.VolumeNumber);
            }
            return instanceid;
        }

        /// <summary>
        /// Builds removal paths from the controller InstanceID and the disk's DeviceID: suffix L
        /// for the attached image setting and D for the drive. Example: controller "X" with
        /// DeviceID 1 gives "X\1\L" and "X\1\D". An unknown controller yields an empty list.
        /// </summary>
        private List<ManagementPath> AddDiskResource(VMDisk disk, HyperVVM vm, StorageProfile storage)
        {
            List<ManagementPath> removeResourcesList = new List<ManagementPath>();
            string instanceid = GetControllerInstanceID(vm, disk);
            if (instanceid == null) return removeResourcesList;

            // RDM disks get no image setting lookup, so only the drive path is added.
            if ((storage.DiskType & DiskType.RawDeviceMapping) != DiskType.RawDeviceMapping)
            {
                //StorageAllocationSettingのパス
                string instanceLID = string.Format("{0}\\{1}\\L", instanceid, disk.DeviceID);
                string conditionL = HyperVWMIBase.Condition("InstanceID", instanceLID);

                using (ManagementObject ldisk = vm.Scope.GetSelectedInstance(
                    vm.Scope.IsLaterWS2012R2 ? 
                    "Msvm_StorageAllocationSettingData" : "Msvm_ResourceAllocationSettingData", conditionL))
                {
                    if (ldisk != null)
                    {
                        removeResourcesList.Add(ldisk.Path);
                    }
                }
            }
            // An eject (an Update on CD/DVD with an empty name) returns only the image setting, so
            // the drive stays attached and empty.
            if (storage.Type == StorageType.CDDVD && storage.Request == ProfileRequest.Update
                && String.IsNullOrEmpty(storage.Name))
            {
                return removeResourcesList;
            }
            string instanceDID = string.Format("{0}\\{1}\\D", instanceid, disk.DeviceID);
            string conditionD = HyperVWMIBase.Condition("InstanceID", instanceDID);
            using (ManagementObject ddisk = vm.Scope.GetSelectedInstance("Msvm_ResourceAllocationSettingData", conditionD))
            {
                removeResourcesList.Add(ddisk.Path);
            }
            return removeResourcesList;
        }

        /// <summary>
        /// For each mount request, an existing image setting is edited in place and sent with the
        /// modify job. An empty drive instead gets a new disk setting whose Parent is the drive,
        /// sent with the later add job.
        /// </summary>
        private void SetMountOpticalDrive(HyperVVM hvvm)
        {
            foreach (StorageProfile storage in MountOpticalDriveList)
            {
                if (String.IsNullOrEmpty(storage.Name)) continue;
                VMDisk vdisk = GetSpecifiedDvdDiskOrDvdDrive(hvvm, storage);
                if (vdisk == null)
                {
                    HyperVOperation.Debug.Log("The specified storage is invalid. Ignoring the request of mount optical drive.");
                    continue;
                }
                String controllerInstanceID = GetControllerInstanceID(hvvm, vdisk);
                if (controllerInstanceID == null) continue;

                // Resource types 21 and 31 take the in-place branch and 16 takes the new-disk
                // branch; any other type is left alone.
                if (vdisk.ResourceType == 21
                    || vdisk.ResourceType == 31)
                {
                    //既存のDVDディスクの場合
                    String instanceLID = String.Format("{0}\\{1}\\L", controllerInstanceID, vdisk.DeviceID);
                    String conditionL = HyperVWMIBase.Condition("InstanceID", instanceLID);

                    String classname;
                    String classproperty;
                    if (hvvm.Scope.IsLaterWS2012R2)
                    {
                        classname = "Msvm_StorageAllocationSettingData";
                        classproperty = "HostResource";
                    }
                    else
                    {
                        classname = "Msvm_ResourceAllocationSettingData";
                        classproperty = "Connection";
                    }
                    using (ManagementObject ldisk = hvvm.Scope.GetSelectedInstance(classname, conditionL))
                    {
                        String path = vdisk.info.Path;
                        // Mounting a path that is already in place is skipped; the comparison
                        // ignores case.
                        if (!storage.Name.Equals(path, StringComparison.OrdinalIgnoreCase))
                        {
                            ldisk[classproperty] = new String[] { storage.Name };
                            modifyResourcesList.Add(ldisk.GetText(TextFormat.CimDtd20));
                        }
                    }
                }
                else if (vdisk.ResourceType == 16)
                {
                    //空のドライブにCDやISOをインサートする場合
                    String instanceDID = String.Format("{0}\\{1}\\D", controllerInstanceID, vdisk.DeviceID);
                    String conditionD = HyperVWMIBase.Condition("InstanceID", instanceDID);
                    using (ManagementObject ddisk = hvvm.Scope.GetSelectedInstance("Msvm_ResourceAllocationSettingData", conditionD))
                    {
                        using (ManagementObject drive = Scope.GetDefaultResource(Scope.IsLaterWS2012R2 ? 
                            "Microsoft:Hyper-V:Virtual CD/DVD Disk" 
                            : "Microsoft Virtual CD/DVD Disk"))
                        {
                            if (Scope.IsLaterWS2012R2)
                            {
                                drive["HostResource"] = new String[] { storage.Name };
                            }
                            else
                            {
                                drive["Connection"] = new String[] { storage.Name };
                            }
                            drive["Parent"] = ddisk.Path.Path;
                            addResourcesList.Add(drive.GetText(TextFormat.CimDtd20));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removal includes both the image path and the drive path, because these requests are
        /// Remove rather than Update.
        /// </summary>
        private void SetRemoveOpticalDrive(HyperVVM hvvm)
        {
            foreach (StorageProfile storage in RemoveOpticalDriveList)
            {
                VMDisk vmdisk = GetSpecifiedDvdDiskOrDvdDrive(hvvm, storage);
                if (vmdisk != null)
                {
                    removeResourcesList.AddRange(AddDiskResource(vmdisk, hvvm, storage));
                }
            }
        }

        /// <summary>
        /// Each eject request is an Update with an empty name, so AddDiskResource returns only the
        /// image path and the drive stays.
        /// </summary>
        private void SetUnmountISO(HyperVVM hvvm)
        {
            foreach (StorageProfile storage in UmountOpticalDriveList)
            {
                VMDisk vmdisk = GetSpecifiedDvdDiskOrDvdDrive(hvvm, storage);
                if (vmdisk != null)
                {
                    //物理ドライブ or 空のドライブの場合は何もしない。
                    if (vmdisk.IsPhysicalDVDDrive()) continue;
                    //バーチャルドライブのISOの取り外しの場合
                    removeResourcesList.AddRange(AddDiskResource(vmdisk, hvvm, storage));
                }
            }
        }

        /// <summary>
        /// On a Generation 2 VM under WS2012R2 or later, optical drives use one storage type and
        /// position pair and skip the IDE capacity check. All others must pass IsIdeSlotAvailable;
        /// failing it throws inside the lock, after earlier jobs have already run.
        /// </summary>
        private void SetAddOpticalDrive(HyperVVM hvvm)
        {
            UInt32 storageType;
            UInt32 controllerPosition;

            if (hvvm.Scope.IsLaterWS2012R2 && hvvm.IsGeneration2)
            {
                storageType = 4;
                controllerPosition = 260;
            }
            else
            {
                if (!IsIdeSlotAvailable(hvvm))
                {
                    throw new OperationException(Resources.MSG_INVALID_OPTICAL_DRIVE);
                }
                storageType = 1;
                controllerPosition = 3;
            }

            List<string> resourceExtraInfoList = new List<string>();
            Queue<string> imagePathList = new Queue<string>();
            List<StorageProfile> AddIOPSList = new List<StorageProfile>();
            foreach (StorageProfile storage in AddOpticalDriveList)
            {
                HyperVOperation.Debug.Log("Optical Drive Type: {0}, ControllerType: {1}, BusNumber: {2}, Position: {3}, Size: {4}, Location: {5} ",
                    storage.Type, storage.ControllerType, storage.BusNumber, storage.Position, storage.Size, storage.Location);
                // storageType is threaded through the calls, so each drive sees the value returned
                // for the previous one. Placement also receives AddStorageList, which holds this
                // run's disks.
                storageType = AddOpticalDriveAutoDetect(hvvm, storageType, controllerPosition, resourceExtraInfoList, imagePathList, storage, AddStorageList);
                AddIOPSList.Add(storage);
            }

            SetDriveAndDiskList(hvvm, resourceExtraInfoList, imagePathList, 
                hvvm.Scope.IsLaterWS2012R2? 
                    "Microsoft:Hyper-V:Virtual CD/DVD Disk" 
                    : "Microsoft Virtual CD/DVD Disk"
                    ,AddIOPSList);
        }

        /// <summary>
        /// The first test keeps one of the 4 IDE slots out of reach. Example: 2 drives, 1 IDE disk
        /// added, nothing removed gives 2 &gt; 4-1-1 = 2, which is false. With 1 existing optical
        /// drive and 1 existing IDE disk, the loop test becomes 2 &gt; 4-2-1 = 1, so the method
        /// returns false.
        /// </summary>
        private bool IsIdeSlotAvailable(HyperVVM hvvm)
        {
            /*  IDEの数: マスターオンリー:2（IDE: 1 & 2)、マスター/スレーブ:4（IDE: 1 & 2 + Pri. & Sec.)
                IDEへの追加最大数: オンリー: IDE最大数 - 1 - IDEを接続しているDiskとOptical数
                                  マスター/スレーブ: IDE最大数 - IDEを接続しているDiskとOptical数
             1台以上のVMで、DVDドライブを有効にして作成した時点でDV一つはデフォルトで追加される                            */
            uint count = (uint)AddOpticalDriveList.Count;
            if (count > 0)
            {
                const int maxCount = 4;
                if (count > maxCount - 1 - addOnIDECount + removeOrDisconnectOnIDECount)
                {
                    return false;
                }

                // The per-disk test runs only when the VM has IDE disks. With none, only the first
                // test applies and existing optical drives are not counted.
                int totalCount = hvvm.VMOpticalDriveList.Count;
                foreach (VMDisk disk in hvvm.VMDiskList)
                {
                    if (disk.ControllerType == ControllerType.IDE)
                    {
                        totalCount++;
                        if (count > maxCount - totalCount - addOnIDECount + removeOrDisconnectOnIDECount)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        //WS2012R1
        //Controller種別、BusNumberで、Diskを検索します。
        private VMDisk GetSpecifiedDvdDiskOrDvdDrive(HyperVVM vm, StorageProfile storage)
        {
            foreach (VMDisk vd in vm.VMOpticalDriveList)
            {

                List<string> dvdResources = new List<string>();
                dvdResources.Add("Microsoft Virtual CD/DVD Disk");
                dvdResources.Add("Microsoft Synthetic DVD Drive");
                dvdResources.Add("Microsoft:Hyper-V:Virtual CD/DVD Disk");
                dvdResources.Add("Microsoft:Hyper-V:Synthetic DVD Drive");

                if (dvdResources.Contains(vd.Name)
                    && vd.ControllerID == storage.BusNumber 
                    && vd.DeviceID == storage.Position)
                {
                    return vd;
                }
            }
            this.NotifyMessage(EventHistoryLevel.Always, Resources.MSG_VM_OPTICAL_DRIVE_NOT_FIND, storage.BusNumber, storage.Position);
            return null;
        }

        private void SetIsoPath(HyperVVM hvvm, ref StorageProfile storage)
        {
            // A blank name is normalized to null, which SetMountOpticalDrive skips.
            if (String.IsNullOrWhiteSpace(storage.Name))
            {
                storage.Name = null;
                return;
            }


            // The agent ISO name is replaced with the scope's integration service setup disk name.
            // When that name is missing, only a message is raised, and the name becomes null or
            // empty.
            if (storage.Name.Equals(agent.Name))
            {
                if (String.IsNullOrEmpty(IntegrationServiceSetupDiskName))
                {
                    if (hvvm.Scope.IsLaterWS2016)
                    {
                        this.NotifyMessage(EventHistoryLevel.Always, Resources.MSG_INTEGRATION_SERVICE_INSTALL_WS2016);
                    }
                    else
                    {
                        this.NotifyMessage(EventHistoryLevel.Always, Resources.MSG_INTEGRATION_SERVICE_DISK_SEARCH_ERROR);
                    }
                }
                //IntegrationServiceのディスクパスが無い場合は、空のIDEにインストールイメージ（iso）を設定               
                storage.Name = IntegrationServiceSetupDiskName;
            }
            else
            {
                // Any other name must exist as a file on the scope; otherwise it is reported and
                // cleared.
                if (!hvvm.Scope.IsExistFile(storage.Name))
                {
                    this.NotifyMessage(EventHistoryLevel.Always, Resources.MSG_NOT_FOUND_FILE, storage.Name);
                    storage.Name = null;
                }
            }
        }
    }
}
