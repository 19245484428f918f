/*
 * Builds a new virtual machine on a destination host from the configuration of an existing,
 * powered-off source machine, then creates it with a CreateVM call in the destination datacenter's
 * root VM folder. WorkerImpl drives the run: check connections and arguments, skip if the name
 * already exists, connect to the destination and source managers, check the version, verify the
 * source, build and check the config spec, create and reconfigure the machine, fill in MAC
 * addresses if needed, and write the CMDB under a lock. The steps share fields such as dstConn,
 * srcConn, masterVM, dstHost, ds, confSpec and createdVM. Each step sets some of these and later
 * steps read them, so the order in WorkerImpl must be kept when overriding the virtual steps.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using VimApi;

using ZenvoNor.Provider;

using Dto = ZenvoNor.Model;
using ProviderType = ZenvoNor.ScenarioType;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// full clone original vm
    /// </summary>
    public abstract class CreateFromVMScenario : CreateBaseOperation
    {
        /// <summary>
        /// Optional template; a null value counts as a templated source in FindDatastore.
        /// </summary>
        protected Dto.Scenario template = null;
        protected Dto.Machine sourceVM = null;
        /// <summary>
        /// Set by GetDstManagerConnection; srcConn is either a second connection or this same
        /// object, which CheckConnection later compares.
        /// </summary>
        protected Connection dstConn = null;
        protected Connection srcConn = null;
        protected Dto.Manager srcManager = null;
        protected VirtualMachineConfigSpec nicConfig = null;
        protected Datacenter dstDC = null;

        /// <summary>
        /// Built by GetVirtualMachineConfig and consumed by CreateVirtualMachine.
        /// </summary>
        protected VimApi.VirtualMachineConfigSpec confSpec = null;

        public Dto.Scenario Template
        {
            get
            {
                return template;
            }
        }

        public Dto.Machine SourceVM
        {
            get
            {
                return sourceVM;
            }
        }

        public CreateFromVMScenario(
            Dto.Manager manager, 
            Dto.Machine VM, 
            Dto.Scenario Template,
            Dto.Machine SourceVM,       
            Dto.MachineProfile machineProfile,
            Dto.CustomProfile customProfile,
            Dto.Manager VMServerManager,
            Dto.Machine VMServerMachine,
            Dto.DiskPartition datastore,            
            int timeout) 
            : base(manager, VM, machineProfile, customProfile, VMServerManager, VMServerMachine, datastore, timeout)
        {
            template = Template;
            sourceVM = SourceVM;
            // task stays null until CreateVirtualMachine assigns the CreateVM task.
            task = null;
        }

        /// <summary>
        /// Searches the destination vCenter through dstConn, so it can only run after
        /// GetConnection.
        /// </summary>
        protected virtual bool CheckDuplicateVmNameByVC(Dto.Machine target)
        {
            return base.CheckDuplicateVmNameByVC(dstConn, target);
        }

        /// <summary>
        /// With a VirtualCenter manager, the destination is reached through the manager of the
        /// target server machine; otherwise the operation's own manager is used. Each branch checks
        /// the connection status before it opens the connection.
        /// </summary>
        protected virtual void GetDstManagerConnection()
        {
            if (Manager.Type == ManagerType.VMwareVirtualCenter)
            {
                CheckManagerConnectionStatus(VMServerManager);

                dstConn = GetConnection(VMServerManager);
            }
            else
            {
                CheckManagerConnectionStatus();
                dstConn = GetConnection(base.Manager);
            }
        }

        /// <summary>
        /// Throws NotSupportedException when ValidateManagerVersion25Under accepts the server's
        /// about info, and includes the reported version string in the message.
        /// </summary>
        protected virtual void CheckManagerVersion(Connection conn)
        {
            if (conn.ValidateManagerVersion25Under(conn.ServiceContent.about))
            {
                throw new System.NotSupportedException(
                    string.Format(
                        Resource.NotSuportVersion,
                        conn.ServiceContent.about.version));
            }
        }

        /// <summary>
        /// With a VirtualCenter manager, the source manager is looked up in the database from the
        /// source machine and can differ from the destination. Otherwise it reuses dstConn, which
        /// requires GetDstManagerConnection to have run first.
        /// </summary>
        protected virtual void GetSrcManagerConnection()
        {
            if (Manager.Type == ManagerType.VMwareVirtualCenter)
            {
                srcManager = DbUtil.FindManagerByVirtualMachine(SourceVM);

                CheckManagerConnectionStatus(srcManager);

                srcConn = GetConnection(srcManager);
            }
            else
            {
                srcManager = base.Manager;
                CheckManagerConnectionStatus(srcManager);
                srcConn = dstConn;
            }
        }

        /// <summary>
        /// Any power state other than poweredOff, such as poweredOn or suspended, is logged and
        /// then thrown. The state is read from masterVM, but the message uses sourceVM's name.
        /// </summary>
        protected virtual void CheckSourceVMState()
        {
            if (masterVM.PowerState != VirtualMachinePowerState.poweredOff)
            {
                VMwareOperation.Verbose.Log(string.Format(Resource.VMPowerStatusOff, sourceVM.Name));

                throw new OperationException(
                    string.Format(
                        Resource.VMPowerStatusOff,
                        sourceVM.Name));
            }
        }

        protected virtual void FindSourceVirtualMachine()
        {
            masterVM = FindVirtualMachine(srcConn, sourceVM);
            // Refreshes the object so the power state checked next is current, not cached.
            masterVM.RefreshAll();
            CheckSourceVMState();
        }

        protected virtual VirtualMachineConfigInfo GetMasterConfigInfo()
        {
            return masterVM.GetVirtualMachineConfigInfo();
        }

        /// <summary>
        /// Picks the target datastore and stores it in ds, which GetConfigSpec relies on; if the
        /// recommender returns null, it throws.
        /// </summary>
        protected virtual void FindDatastore(ComputeResource dstCR)
        {
            // True when there is no template, or when the template's Type flags include NormalVM.
            bool thisIsTemplated = template == null
                                   || ((template.Type & ProviderType.NormalVM)
                                       == ProviderType.NormalVM);

            ManagedObjectReference dstMor = DatastoreRecommender.FindAdequateDatastore(
                    dstCR,
                    vmServerMachine,
                    dstHost,
                    masterVM,
                    datastore,
                    thisIsTemplated);
            if (dstMor == null)
            {
                throw new OperationException(Resource.CanNotSelectedDS);
            }

            ds = new Datastore(dstConn, dstMor);
        }

        /// <summary>
        /// Gathers the NIC bind table, the master config, the destination compute resource, the
        /// datastore and the disk type, and hands them to CloneEmptyVMConfigSpecBuilder. refDisk
        /// sets ReferAlreadyDisk on the builder; GetVirtualMachineConfig passes true.
        /// </summary>
        protected virtual VirtualMachineConfigSpec GetConfigSpec(bool refDisk)
        {
            // Null when there is no network profile; it is passed to the builder unchanged.
            Dictionary<int, VirtualEthernetCardBindSpec> bindTalbe = GeVirtualNicBindTable();

            VirtualMachineConfigInfo masterConfInfo = GetMasterConfigInfo();
            if (masterConfInfo == null)
            {
                throw new OperationException(
                    string.Format(Resource.CanNotGetVMConfig, masterVM.Name));
            }

            ComputeResource dstCR = FindComputeResource(dstConn, VMServerMachine);
            dstCR.RefreshAll();

            // Must run before ds.RefreshAll, because FindDatastore is what assigns ds.
            FindDatastore(dstCR);

            ds.RefreshAll();

            // Stays unknown when there is no storage profile or neither flag is set.
            VirtualDiskType diskType = VirtualDiskType.unknown;
            if (SystemStorageProfleModel != null)
            {
                Dto.StorageProfile set = SystemStorageProfleModel
                                         .GetFirstSystemStorageProfile();
                if (set != null && (set.DiskType & DiskType.thin)
                    == DiskType.thin)
                {
                    diskType = VirtualDiskType.thin;
                }
                // The thick test comes after the thin test, so a profile with both flags set ends
                // up as thick.
                if (set != null && (set.DiskType & DiskType.thick)
                    == DiskType.thick)
                {
                    diskType = VirtualDiskType.thick;
                }
            }
            // The zeroed flag comes from the machine profile and is applied together with the disk
            // type.
            bool deviceZeroed = GetCustomVdiskDeviceZeroed(MachineProfile);

            CloneEmptyVMConfigSpecBuilder builder = new CloneEmptyVMConfigSpecBuilder(masterConfInfo, dstHost);
            builder.SetDatastore(ds);
            builder.SetVMName(VM.Name);
            builder.SetNicConfig(bindTalbe);
            builder.ReferAlreadyDisk = refDisk;
            builder.SetDiskType(diskType, deviceZeroed);

            return builder.create();
            
        }

        /// <summary>
        /// bind table of the virtual NICs, keyed by NIC index
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, VirtualEthernetCardBindSpec> GeVirtualNicBindTable()
        {
            // Without a network profile there is no table, and the method returns null instead of
            // an empty dictionary.
            if (NetworkProfileModel == null)
            {
                return null;
            }
            // Maps each NIC index to a port group name. Because the source is a dictionary, the
            // Add below cannot meet a duplicate key.
            Dictionary<int, string> bindTable = NetworkProfileModel.GetPortgroupNameDict();
            DvPortgroupInfo[] dvRefs = DvPortgroupInfo.CreateDvPortgroupInfo(
                dstNetoworkInfoObject);

            Dictionary<int, VirtualEthernetCardBindSpec> resultTable = new Dictionary<int, VirtualEthernetCardBindSpec>();
            foreach (var bindInfo in bindTable)
            {
                // Looks for a distributed port group with this name on the destination host's
                // network info.
                DvPortgroupInfo dvNetwork = DvPortgroupInfo.FindByName(bindInfo.Value, dvRefs);
                VirtualEthernetCardBindSpec spec = new VirtualEthernetCardBindSpec();
                spec.Name = bindInfo.Value;
                // When no distributed match exists, the spec carries only the name, for example a
                // standard port group.
                if (dvNetwork != null)
                {
                    spec.DvSwitch = dvNetwork.DvSwitch;
                    spec.DvPortgroup = dvNetwork.DvPortgroup;
                }

                resultTable.Add(bindInfo.Key, spec);
            }

            return resultTable;
        }
        
        /// <summary>
        /// Checks each Ethernet device in the spec against the destination host's networks and
        /// throws for the first port group that is missing. A null spec or null device list passes
        /// without any check.
        /// </summary>
        protected virtual void CheckExistPortGroup(VirtualMachineConfigSpec confSpec)
        {
            if ((confSpec == null)
                || (confSpec.deviceChange == null))
            {
                return;
            }

            Array.ForEach(
                confSpec.deviceChange,
                spec =>
                    {
                        VirtualEthernetCard vd = spec.device as VirtualEthernetCard;
                        if ((vd == null) || (vd.backing == null))
                        {
                            return;
                        }
                        
                        VirtualEthernetCardDistributedVirtualPortBackingInfo info =
                            vd.backing as VirtualEthernetCardDistributedVirtualPortBackingInfo;
                        // Distributed backings always end in this branch, either returning or
                        // throwing, so they never reach the device-name check below.
                        if (info != null)
                        {
                            // A null port or an empty portgroupKey passes without a lookup.
                            if (info.port == null)
                            {
                                return;
                            }
                            if (string.IsNullOrEmpty(info.port.portgroupKey))
                            {
                                // default
                                return;
                            }
                            if (dstNetoworkInfoObject.IsExistPortgroupByKey(
                                    info.port.portgroupKey))
                            {
                                return;
                            }

                            throw new OperationException(
                                string.Format(
                                    Resource.VMSNotHasPortGroup,
                                    this.dstHost.Name,
                                    info.port.portgroupKey));
                        }
                        // Non-distributed backings are matched by device name instead of by key; a
                        // backing of another type, or an empty name, passes.
                        VirtualDeviceDeviceBackingInfo info2 =
                            vd.backing as VirtualDeviceDeviceBackingInfo;
                        if (info2 == null || string.IsNullOrEmpty(info2.deviceName))
                        {
                            return;
                        }

                        if (dstNetoworkInfoObject.IsExistPortgroupByName(
                            info2.deviceName))
                        {
                            return;
                        }
                        throw new OperationException(
                            string.Format(
                                Resource.VMSNotHasPortGroup,
                                dstHost.Name,
                                info2.deviceName));
                    });
        }
        
        /// <summary>
        /// complement mac address with boot enalbe vm
        /// </summary>
        protected virtual void ComplementedMacAddress()
        {
            // Before powering on, boot from network and hard disk is blocked so the new machine
            // stays idle. The power cycle is what lets MAC addresses be assigned.
            bool disableBoot = DisableBootNicAndHDD();

            WaitFor(this.createdVM.PowerOn(), ExpectedPowerOn);
            WaitForMacAddressConfigured(createdVM);
            // Fixed waits after the MAC addresses appear; when boot devices could not be blocked,
            // a further 30 seconds is added.
            System.Threading.Thread.Sleep(5000);

            if (disableBoot == false)
            {
                VMwareLogger.Trace1.Log("Sleep 30 [s]");
                System.Threading.Thread.Sleep(30000);
            }

            WaitForTaskCompletion(createdVM);

            // A failed power-off request is only logged; the next wait still requires the machine
            // to reach poweredOff.
            try
            {
                WaitFor(this.createdVM.PowerOff(), ExpectedPowerOff);
            }
            catch (System.Exception ex)
            {
                VMwareOperation.Trace.Log(ex.Message);
            }
            WaitFor(createdVM, VirtualMachinePowerState.poweredOff);

            // Boot devices are re-enabled only if they were blocked, and a failure here throws.
            if (disableBoot)
            {
                if (!EnableBootNicAndHDD())
                {
                    throw new OperationException(
                        string.Format(
                            Resource.CannotEnableNic,
                            this.createdVM.Name));
                }
            }
        }

        /// <summary>
        /// Sets bios.bootDeviceClasses to deny net and hd. Any exception is logged and reported as
        /// false instead of being thrown.
        /// </summary>
        private bool DisableBootNicAndHDD()
        {
            try
            {
                Task task = createdVM.SetExtraConfig(
                    "bios.bootDeviceClasses",
                    "deny:net,hd");
                if (task != null)
                {
                    WaitFor(task);
                }
            }
            catch (System.Exception ex)
            {
                VMwareLogger.Trace1.Log(string.Format(
                                          "Failed to disabled PXE boot of {0}. reason : {1}."
                    , createdVM.Name, ex.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// "deny:" with an empty list removes the block that DisableBootNicAndHDD set; any
        /// exception gives false.
        /// </summary>
        private bool EnableBootNicAndHDD()
        {
            try
            {
                Task task = createdVM.SetExtraConfig("bios.bootDeviceClasses", "deny:");
                if (task != null)
                {
                    WaitFor(task);
                }
            }
            catch (System.Exception ex)
            {
                VMwareLogger.Trace1.Log(
                    string.Format(
                        "Failed to enabled PXE boot of {0}. reason : {1}.",
                        createdVM.Name,
                        ex.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// determine if the dst connection and src connection are the same.
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckConnection()
        {
            // In the non-VirtualCenter case srcConn is the same object as dstConn, so this returns
            // true.
            return dstConn.Equals(srcConn);
        }

        protected override void WriteCMDBWithLock()
        {
            // The time is taken before Monitor.Enter, so ExtendTimeout receives the moment the
            // lock wait began.
            DateTime t = DateTime.Now;
            bool takenLock = false;
            try
            {
                // The duplicate UUID and MAC check and the CMDB write run under the same
                // VMwareMutex.Machine lock. takenLock makes sure Exit runs only if Enter
                // succeeded.
                Monitor.Enter(VMwareMutex.Machine, ref takenLock);
                ExtendTimeout(t);

                CheckDuplicateUuidAndMac();

                WriteCMDB();
            }
            finally
            {
                if (takenLock)
                {
                    Monitor.Exit(VMwareMutex.Machine);
                }
            }
        }

        protected override void DeleteVMByCancel()
        {
            // Needs createdVM to be set, so it only makes sense after CreateVirtualMachine.
            WaitFor(this.createdVM.Destroy());
        }

        /// <summary>
        /// for delete vm dir
        /// </summary>
        /// <param name="task"></param>
        protected void HandleFault(Task task)
        {
            // Success, no fault, or FileNotFound are all accepted, since a directory that is
            // already gone needs no deletion. Any other fault is logged and thrown with the VM
            // name.
            if (task.State == TaskInfoState.success)
            {
                return;
            }
            if (task.Fault == null)
            {
                return;
            }
            if (task.Fault.fault is VimApi.FileNotFound)
            {
                return;
            }

            string errMessage = string.Format(
                Resource.DeleteDirFailed,
                vm.Name,
                task.Fault.localizedMessage);

            VMwareOperation.Trace.Log(errMessage);
            throw new OperationException(errMessage);
        }

        #region override [worker] function

        /// <summary>
        /// The destination must come first, because the non-VirtualCenter source path copies
        /// dstConn.
        /// </summary>
        protected virtual void GetConnection()
        {
            GetDstManagerConnection();
            GetSrcManagerConnection();
        }

        protected virtual void GetVirtualMachineConfig()
        {
            string message = string.Format(Resource.StartCreateVMConfig, vm.Name);
            base.NotifyMessage(message);
            VMwareOperation.Trace.Log(message);

            // The spec is checked for missing port groups before CreateVirtualMachine runs, so a
            // bad network fails without leaving a machine behind.
            confSpec = GetConfigSpec(true);
            CheckExistPortGroup(confSpec);
        }
        
        protected virtual void CreateVirtualMachine()
        {
            // The VM is placed in dstHost's root resource pool and in the VM root folder of the
            // datacenter that contains dstHost.
            ResourcePool dstResourcePool = dstHost.GetRootResourcePool();
            dstDC = Datacenter.GetParentDatacenter(dstHost);
            if (dstDC == null)
            {
                throw new OperationException(string.Format(
                    Resource.NotFoundDCManagedVMS,
                    VMServerMachine.Name));
            }

            Folder rootFolder = dstDC.GetVmRootFolder();

            string message = string.Format(Resource.StartCreateVM, vm.Name);
            base.NotifyMessage(message);
            VMwareOperation.Trace.Log(message);

            task = rootFolder.CreateVM(confSpec, dstResourcePool, dstHost);
            WaitFor(task);
            // createdVM is taken from the finished task and refreshed for the later reconfigure
            // and MAC steps.
            createdVM = task.GetVirtualMachineResult();
            createdVM.RefreshAll();
        }

        protected virtual void ModifyVirtualMachine()
        {
            // Reconfigures from the machine profile and throws on error.
            ReconfigVirtualMachineByMachineProfile(ErrorProcessType.Exception);
        }

        protected virtual void PostVirtualMachineCreated()
        {
            ModifyVirtualMachine();

            // The power cycle in ComplementedMacAddress runs only when some MAC address is still
            // empty after reconfiguration.
            if (createdVM.IsFilledMacAddress() == false)
            {
                string message = string.Format(Resource.StartComplementMAC, vm.Name);
                base.NotifyMessage(message);
                VMwareOperation.Trace.Log(message);

                ComplementedMacAddress();
            }

            CheckDuplicateMacAddressWithLock();
        }

        /// <summary>
        /// Empty hook that runs just before the CMDB write.
        /// </summary>
        protected virtual void PreWriteCMDB()
        {
        }

        protected override void WorkerImpl()
        {
            // Gives "src --> new"; when sourceVM is null, it gives " --> new".
            string log = sourceVM?.Name;
            log += " --> " + vm.Name;
            VMwareOperation.Trace.Log("called : " + log);

            CheckManagerConnectionStatus(vmServerManager);
            ValidateArguments();

            // An existing name counts as already done: progress jumps to 100 and nothing is
            // created.
            if (CheckDuplicateVmNameWithLock())
            {
                ProgressPercentage = 100;
                VMwareOperation.Trace.Log("ok : " + log);
                return;
            }
            // Progress then moves 5, 30, 50, 70, 80, 90, 95, 100, and ProgressLimit caps each long
            // step before it starts.
            ProgressPercentage = 5;

            GetConnection();
            if (CheckDuplicateVmNameByVC(vm))
            {
                ProgressPercentage = 100;
                VMwareOperation.Trace.Log("ok : " + log);
                return;
            }

            CheckManagerVersion(dstConn);

            FindSourceVirtualMachine();
            ProgressPercentage = 30;

            dstHost = FindHostSystem(dstConn, VMServerManager);
            dstHost.RefreshAll();
            CreateDstHostNetworkInfoObject(dstConn);
            // Only when the source and destination connections differ is the host asked about the
            // master's config-file datastore.
            bool seazoned = CheckConnection();
            if (seazoned == false)
            {
                dstHost.HasConfigFileDatastore(masterVM);
            }

            GetVirtualMachineConfig();
            ProgressPercentage = 50;

            ProgressLimit = 70;
            CreateVirtualMachine();
            ProgressPercentage = 70;
            // UUID duplicates are checked right after creation; MAC duplicates wait until
            // PostVirtualMachineCreated has filled the addresses.
            CheckDuplicateUuidWithLock();

            ProgressPercentage = 80;
            ProgressLimit = 90;
            PostVirtualMachineCreated();
            ProgressPercentage = 90;

            ProgressLimit = 95;
            PreWriteCMDB();
            ProgressPercentage = 95;

            WriteCMDBWithLock();
            ProgressPercentage = 100;

            VMwareOperation.Trace.Log("ok : " + log);
        }

        #endregion override [worker] function

    }
}
