/*
 * Runs a two-phase VM clone through a VimApi connection. Phase 1 validates arguments and stops
 * early if the VM name already exists. Otherwise it finds and checks the source VM and its host,
 * then the destination host, compute resource and datastore, builds a clone spec, starts the clone
 * task and suspends until it finishes. Phase 2 checks the task result, loads the created VM, runs
 * the PostVirtualMachineCreated and PreWriteCMDB hooks and writes the CMDB under a shared lock.
 * Fields such as conn, masterVM, srcHost, dstHost, dstCR and ds are filled in that fixed order,
 * and later steps read them. Subclasses supply the source VM and may override each step.
 */
using System;
using System.Threading;
using System.Linq;

using VimApi;

using ZenvoNor.Model;
using DiskTypes = ZenvoNor.DiskType;

namespace ZenvoNor.Provider.VM.VMware
{
    public abstract class CloneOperation : CreateBaseOperation
    {
        protected Connection conn = null;
        protected ComputeResource dstCR = null;
        protected VirtualMachineRelocateDiskMoveOptions DiskMoveOptions;
        /// <summary>
        /// Each subclass decides which VM is the clone source; it is called once in phase 1, right
        /// after the duplicate-name check.
        /// </summary>
        protected abstract VirtualMachine FindMasterVirtualMachine();
        protected string paramString = "";
        /// <summary>
        /// Default label for the clone start message until a subclass sets the real source name.
        /// </summary>
        protected string masterVmName = "Source Virtual Machine";

        public CloneOperation(Manager manager, Machine vm, MachineProfile machineProfile, CustomProfile customProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, int timeout)
            : base(manager, vm, machineProfile, customProfile, vmServerManager, vmServerMachine, datastore, timeout)
        {
        }

        protected virtual void GetConnection()
        {
            conn = GetConnection(Manager);
        }

        protected virtual void FindSrcHostSystem()
        {
            // 9.7.5, I06:仮想マシン所属＝ホストシステムのため、ホストシステム未指定・サーバ仮装基盤あり。
            //     (仮想マシンのSetupInfo.RootDirectoryは常にNULLを返却するので、ホストシステムを指定)
            srcHost = new HostSystem(masterVM.Conn, masterVM.Host);
        }

        protected virtual void CheckSrcHostSystemState()
        {
            // HostSystemの状態(接続済み/保守モード/切断)を確認
            srcHost.Refresh(new string[] { ManagedEntity.PROP_Name, HostSystem.PROP_ConnectionState});
            // A disconnected source host is rejected only when ValidateManagerVersion50Under is
            // true. Otherwise the clone goes ahead, and ReregisterTemplate acts on exactly that
            // case: a newer manager with a source host that is not connected.
            if (srcHost.ConnectionState != HostSystemConnectionState.connected &&
                conn.ValidateManagerVersion50Under(conn.ServiceContent.about)
                )
            {
                throw new InvalidStateException(string.Format(Resource.VMServerNotConnected, srcHost.Name));
            }
        }

        protected virtual void FindDstHostSystem()
        {
            dstHost = FindHostSystem(conn, vmServerMachine);
        }

        protected virtual void CheckDstHostSystemState()
        {
            // HostSystemの状態(接続済み/保守モード/切断)を確認
            dstHost.Refresh(new string[] { ManagedEntity.PROP_Name, HostSystem.PROP_ConnectionState, HostSystem.PROP_NetworkInfo });
            // The port group check below runs only once the destination host is known to be
            // connected.
            if (dstHost.ConnectionState != HostSystemConnectionState.connected)
            {
                throw new InvalidVMServerException(string.Format(Resource.VMServerNotConnected, dstHost.Name));
            }
            CreateDstHostNetworkInfoObject(dstHost.Conn);
            CheckExistPortGroup();
        }

        protected virtual void FindComputeResource()
        {
            dstCR = FindComputeResource(conn, VMServerMachine);
            // Loads the compute resource's properties before FindDatastore uses it and
            // CreateRelocateSpec reads RootPool.
            dstCR.RefreshAll();
        }

        protected virtual void FindDatastore()
        {
            var dsMOREF =
                DatastoreRecommender.FindAdequateDatastore(dstCR, vmServerMachine, dstHost, masterVM, datastore, true);
            ds = new Datastore(conn, dsMOREF);
        }

        protected virtual void CheckSourceVMState()
        {
            // 仮想マシンの状態(電源　オン/オフ)を確認
            if (conn.ValidateManagerVersion40Under(conn.ServiceContent.about) == false) return;
            if (masterVM.PowerState != VirtualMachinePowerState.poweredOff)
            {
                VMwareOperation.Verbose.Log(string.Format(Resource.VMPowerStatusOff, masterVM.Name));
                throw new OperationException(string.Format(Resource.VMPowerStatusOff, masterVM.Name));
            }
        }

        protected virtual VirtualMachineRelocateSpec CreateRelocateSpec()
        {
            var relocSpec = new VirtualMachineRelocateSpec();
            relocSpec.datastore = ds.Self;
            // With UnKnown the diskMoveType property is left unset in the spec.
            if (!object.Equals(DiskMoveOptions, VirtualMachineRelocateDiskMoveOptions.UnKnown))
            {
                relocSpec.diskMoveType = VMwareEnum.ToString(DiskMoveOptions);
            }
            relocSpec.host = dstHost.Self;
            relocSpec.pool = dstCR.RootPool;

            // Without a system storage profile, or without a first entry in it, no transform and
            // no disk locators are set.
            if (this.SystemStorageProfleModel == null)
            {
                return relocSpec;
            }
            var storageProfile = this.SystemStorageProfleModel.GetFirstSystemStorageProfile();
            if (storageProfile == null)
            {
                return relocSpec;
            }

            // thin provisionning
            if ((storageProfile.DiskType & DiskTypes.Thin) == DiskTypes.Thin)
            {
                relocSpec.transform = VirtualMachineRelocateTransformation.sparse;
                relocSpec.transformSpecified = true;
                return relocSpec;
            }

            var hasDeviceZeroingDiskModel = this.GetCustomVdiskDeviceZeroed(this.MachineProfile);
            // Per-disk locators are added only when device zeroing is requested and the move does
            // not create child disk backing. Each disk of the master VM gets one locator on the
            // chosen datastore with eagerlyScrub set, and fileName holds only the bracketed
            // datastore name.
            if (hasDeviceZeroingDiskModel && this.DiskMoveOptions != VirtualMachineRelocateDiskMoveOptions.createNewChildDiskBacking)
            {
                var virtualDisks = masterVM.GetVirtualDevicesWithoutSnapshot<VirtualDisk>();
                Func<VirtualDisk, VirtualMachineRelocateSpecDiskLocator> funcSelector = d =>
                    new VirtualMachineRelocateSpecDiskLocator()
                    {
                        datastore = ds.Self,
                        diskBackingInfo = new VirtualDiskFlatVer2BackingInfo()
                        {
                            diskMode = VirtualDiskModeType.persistent.ToString(),
                            eagerlyScrub = true,
                            eagerlyScrubSpecified = true,
                            fileName = string.Format("[{0}]", this.ds.DatastoreInfo.name),
                        },
                        diskId = d.key,
                    };
                var globalDiskLocators = virtualDisks.Select<VirtualDisk, VirtualMachineRelocateSpecDiskLocator>(funcSelector).ToArray();
                relocSpec.disk = globalDiskLocators;
            }

            // thick provisionning
            if ((storageProfile.DiskType & DiskTypes.Thick) == DiskTypes.Thick)
            {
                relocSpec.transform = VirtualMachineRelocateTransformation.flat;
                relocSpec.transformSpecified = true;
                return relocSpec;
            }

            return relocSpec;
        }

        protected virtual VirtualMachineCloneSpec CreateCloneSpec()
        {
            var spec = new VirtualMachineCloneSpec();
            spec.location = CreateRelocateSpec();
            // The clone is created powered off and as an ordinary VM, not a template;
            // CloneAndCustomize powers it on later in PreWriteCMDB.
            spec.powerOn = false;
            spec.template = false;
            return spec;
        }

        protected virtual VirtualMachine GetResultVirtualMachine()
        {
            return GetResultVirtualMachine(task, this.VM.Name);
        }

        protected virtual Manager FindSrcManager()
        {
            // The default passes a null source manager to ReregisterTemplate.
            return null;
        }

        protected virtual void PostVirtualMachineCreated()
        {
            ReregisterTemplate();
        }

        protected virtual void PreWriteCMDB()
        {
            // nop
        }

        // override to use ThreadLock
        protected override void WriteCMDBWithLock()
        {
            var now = DateTime.Now;
            // lockAcquired guards Exit, so an exception raised inside Monitor.Enter never leads to
            // exiting a lock that is not held.
            bool lockAcquired = false;
            try
            {
                System.Threading.Monitor.Enter(VMwareMutex.Machine, ref lockAcquired);
                ExtendTimeout(now);
                WriteCMDB();
            }
            finally
            {
                if (lockAcquired)
                {
                    System.Threading.Monitor.Exit(VMwareMutex.Machine);
                }
            }
        }

        protected override void WorkerImpl(int phase)
        {
            // Any phase other than 1 or 2 does nothing.
            switch (phase)
            {
                case 1:
                    WorkerPhase1();
                    break;

                case 2:
                    WorkerPhase2();
                    break;
            }
        }

        private void WorkerPhase1()
        {
            VMwareOperation.Trace.Log("called : " + paramString);
            CheckManagerConnectionStatus(vmServerManager);
            ValidateArguments();
            ProgressPercentage = 5;

            GetConnection();

            // Exit phase1 if CheckDuplicateVmNameByVC detects duplication.
            if(CheckDuplicateVmNameByVC(conn, this.VM))
            {
                // On a duplicate name, phase 1 reports 100% and returns without starting a clone
                // task.
                ProgressPercentage = 100;
                VMwareOperation.Trace.Log("ok : " + paramString);
                return;
            }

            masterVM = FindMasterVirtualMachine();
            masterVM.RefreshAll();
            FindSrcHostSystem();
            CheckSrcHostSystemState();
            CheckSourceVMState();
            ProgressPercentage = 30;
            FindDstHostSystem();
            CheckDstHostSystemState();
            FindComputeResource();
            FindDatastore();
            ds.RefreshAll();

            string startMessage = string.Format(Resource.CloneStartMessage, masterVmName);
            NotifyMessage(startMessage);	// event log WARN
            VMwareOperation.Trace.Log(startMessage);
            var spec = CreateCloneSpec();

            // Despite its name, this is the datacenter of the destination host, and the clone is
            // placed in that datacenter's VM root folder.
            var srcDC = Datacenter.GetParentDatacenter(dstHost);	// 仮想マシンの移行先
            var rootFolder = srcDC.GetVmRootFolder();

            task = masterVM.Clone(this.VM.Name, rootFolder.Self, spec);	// Clone task
            VMwareOperation.Trace.Log("Start Clone_Task : " + paramString);
            // Phase 1 ends suspended on the clone task, and phase 2 opens by setting progress to
            // 50.
            ProgressLimit = 50;
            SuspendUntil(task);
            VMwareOperation.Trace.Log("ok : " + paramString);
        }

        private void WorkerPhase2()
        {
            VMwareOperation.Trace.Log("called : " + paramString);
            // キャンセル(abort)可能になっている
            CheckTaskResult(task);

            ProgressPercentage = 50;
            createdVM = GetResultVirtualMachine();
            createdVM.RefreshAll();
            ProgressPercentage = 60;

            // サブクラスからの通知
            PostVirtualMachineCreated();

            ProgressPercentage = 80;

            // CMDBを書き換える前に、サブクラスからの通知
            PreWriteCMDB();

            ProgressPercentage = 90;
            WriteCMDBWithLock();	// SPOSCMDB更新
            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + paramString);
        }

        protected override void ResumeWorkerLog()
        {
            base.ResumeWorkerLog();
            VMwareOperation.Trace.Log(this.OperationName + " : " + paramString);
        }

        protected override void CleanUpOperation()
        {
            // Cleanup reregisters the template only if a clone task was started and the source VM
            // and source host were resolved.
            if (task != null && masterVM != null && srcHost != null)
            {
                ReregisterTemplate();
            }
            base.CleanUpOperation();
        }

        protected override void DeleteVMByCancel()
        {
            // Cancelling destroys the clone created in phase 2 and waits for the destroy task.
            WaitFor(createdVM.Destroy());
        }

        private void CheckExistPortGroup()
        {
            if (this.NetworkProfileModel != null)
            {
                var nicNoAndPortGroupName = this.NetworkProfileModel.GetPortgroupNameDict();
                foreach (string portGroupName in nicNoAndPortGroupName.Values)
                {
                    // Entries named "Unknown Network" are skipped. Any other port group missing on
                    // the destination host aborts the operation before cloning.
                    if (portGroupName != "Unknown Network"
                        && !dstNetoworkInfoObject.IsExistPortgroupByName(portGroupName))
                    {
                        throw new OperationException(string.Format(Resource.VMSNotHasPortGroup, this.dstHost.Name, portGroupName));
                    }
                }
            }
        }

        private void ReregisterTemplate()
        {
            // Returns early for managers where ValidateManagerVersion50Under is true, or when the
            // source host is connected, so the work below only runs for a newer manager with a
            // disconnected source host.
            if (conn.ValidateManagerVersion50Under(conn.ServiceContent.about))
            {
                return;
            }

            if (srcHost.ConnectionState == HostSystemConnectionState.connected)
            {
                return;
            }

            var now = DateTime.Now;
            bool lockAcquired = false;
            try
            {
                // Template reregistration is serialized on VMwareMutex.Template. The time taken
                // before the wait is passed to ExtendTimeout, as in WriteCMDBWithLock.
                System.Threading.Monitor.Enter(VMwareMutex.Template, ref lockAcquired);
                ExtendTimeout(now);
                ReregisterTemplate(masterVM, srcHost, FindSrcManager());
            }
            finally
            {
                if (lockAcquired)
                {
                    System.Threading.Monitor.Exit(VMwareMutex.Template);
                }
            }
        }
    }
}
