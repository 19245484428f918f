/*
 * Creates a new VM or template on a XenServer host through a fixed sequence in WorkerImpl. It
 * opens the session, validates in PreCheck, resolves the source VM and target storage repository,
 * and runs VM.copy or VM.clone as a task. It then pins the result to the host, sets its template
 * flag, runs the backup-snapshot hook, registers it in the CMDB through Collect and optionally
 * customizes it. Subclasses choose the source, the status and sub-type written on registration,
 * the new name, the template flag and copy versus clone. Collect stores the registered machine in
 * vm, which customization and cancel both read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;
using NetworkTypeEnum = ZenvoNor.NetworkType;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// The abstract class of create VM/template operation
    /// </summary>
    public abstract class XenVMCreateOperation : XenMachineOperation
    {
        ///Fields
        protected Scenario template = null;
        /// <summary>
        /// Passed to the CMDB registration in Collect; it is protected so the recycle routines can
        /// replace it with the reused VM's host manager.
        /// </summary>
        protected Manager vmServerManager = null;
        private Machine vmServerMachine = null;
        private DiskPartition datastore = null;
        protected Machine vm = null;
        /// <summary>
        /// When true, PreCheck validates the machine profile and WorkerImpl customizes the new VM
        /// after registration.
        /// </summary>
        protected bool isCustomizeVM = false;
        private MachineProfile machineProfile = null;

        /// <summary>
        /// This valuable is true when OperationProcess already getting Session and Factory.
        /// </summary>
        protected bool AlreadyGetSessionByCreateReplica = false;
        /// <summary>
        /// GetSRReference fills this from the host record only while it is null, so a value set
        /// earlier by a subclass is kept.
        /// </summary>
        protected System.Version productVersion = null;

        #region Property
        /// <summary>
        /// Gets template value.
        /// </summary>
        public Scenario Template
        {
            get { return template; }
        }
        /// <summary>
        /// Gets vmService managerObject.
        /// </summary>
        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }
        /// <summary>
        /// Gets machineObject
        /// </summary>
        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }
        /// <summary>
        /// Gets datastore value.
        /// </summary>
        public DiskPartition Datastore
        {
            get { return datastore; }
        }
        /// <summary>
        /// Gets vm value.
        /// </summary>
        public Machine VM
        {
            get { return vm; }
        }
        /// <summary>
        /// Gets MachineProfile value.
        /// </summary>
        public MachineProfile MachineProfile
        {
            get { return machineProfile; }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Initialize a new VMCreateOperation instance.
        /// </summary>
        /// <remarks>
        /// This method assigns parameters to member fields.
        /// </remarks>
        /// <param name="manager">A manager object.</param>
        /// <param name="machine">A machine object.</param>
        /// <param name="template">A template object.</param>
        /// <param name="machineProfile">A machineProfile object.</param>
        /// <param name="vmServerManager">A vmServerManager object.</param>
        /// <param name="vmServerMachine">A vmServerMachine object.</param>
        /// <param name="datastore">A datastore object.</param>
        /// <param name="timeout">Timeout millisecond</param>
        public XenVMCreateOperation(Manager manager, Machine machine, Scenario template, MachineProfile machineProfile,
            Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, int timeout)
            : base(manager, machine, timeout)
        {
            this.template = template;
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastore = datastore;
            this.machineProfile = machineProfile;
            this.GetMaxNicNumber();
        }

        #endregion
        #region OperationSpecific
        /// <summary>
        /// Implement the create vm/template process.
        /// </summary>
        protected override void WorkerImpl()
        {
            // Progress moves through 0, 10, 20, 80, 90 and 100 as the steps complete; an exception
            // in any step ends the sequence with progress at the last mark reached.
            XenOperation.Debug.Log(String.Format("CreateOperation : start. -> Customize:{0}", isCustomizeVM));

            ProgressPercentage = 0;

            // Skipped when CopyVM's recycle attempt already opened the session and factory.
            if (!AlreadyGetSessionByCreateReplica)
            {
                GetSession();
                GetFactory();
            }

            ProgressPercentage = 10;

            PreCheck();

            ProgressPercentage = 20;

            XenRef<XenAPI.VM> baseVmReference = this.GetBaseVmReference();
            XenRef<XenAPI.SR> srReference = this.GetSRReference(baseVmReference);
            // CreateOperation waits for the task to finish before returning, so the new VM's
            // reference can be read from it right away.
            XenRef<XenAPI.Task> taskReference = this.CreateOperation(baseVmReference, srReference);

            ProgressPercentage = 80;

            XenRef<XenAPI.VM> resultReference = this.Factory.VM.GetReference(taskReference);
            XenAPI.VM resultVM = this.Factory.VM.GetApi(resultReference);

            this.ExecuteSetAffinity(resultReference, resultVM);
            this.CallApiSetTemplate(resultReference);
            this.GetBackUpSnapShot(resultReference);

            // The record is read again because affinity, the template flag and the backup snapshot
            // were changed on the server after the first read, and Collect converts this record.
            resultVM = this.Factory.VM.GetApi(resultReference);

            ProgressPercentage = 90;

            // Collect must come before customization, which modifies the machine that Collect
            // stores in vm.
            Collect(resultVM);

            if (isCustomizeVM)
            {
                CustomizeVirtualMachine(resultVM);
            }

            DestoryTask(Session, taskReference);

            ProgressPercentage = 100;

            XenOperation.Debug.Log("CreateOperation : end.");
        }

        /// <summary>
        /// A null name and an empty name are reported separately, as ArgumentNullException and
        /// ArgumentException. The target host must resolve and be live, with different error
        /// wording for template creation and VM cloning. The machine profile is validated only when
        /// customization is requested.
        /// </summary>
        protected virtual void PreCheck()
        {
            if (this.GetNewVMName() == null)
            {
                throw new ArgumentNullException(String.Format(Resources.XEN_LOG_PARAMETER_NULL, "New VM name"));
            }
            else if (this.GetNewVMName() == "")
            {
                throw new ArgumentException(String.Format(Resources.XEN_LOG_PARAMETER_EMPTY, "New VM name"));
            }
            XenRef<XenAPI.Host> hostReference = this.GetReference<XenAPI.Host>(this.VMServerMachine);
            if (hostReference == null)
            {
                throw new OperationException(String.Format(Resources.XEN_LOG_NOT_FOUND_VMS, this.VMServerMachine.Name));
            }
            if (!GetHostLiveState(hostReference))
            {
                if (IsTemplateForNewVm())
                {
                    throw new OperationException(String.Format(Resources.HOST_NOT_LIVE_NOTCREATETEMPLATE, this.VMServerMachine.Name, this.Template.ManagedName));
                }
                else
                {
                    throw new OperationException(String.Format(Resources.HOST_NOT_LIVE_NOTCLONEVM, this.VMServerMachine.Name, this.Machine.Name));
                }
            }

            if (this.isCustomizeVM)
            {
                this.CheckMachineProfile();
            }
        }

        /// <summary>
        /// Requires a profile with at least one network profile whose Type has the PublicLan bit
        /// set; a Type that combines PublicLan with other flags also passes. Profiles without the
        /// bit are ignored, and every PublicLan profile must name a ConnectedDevice, otherwise its
        /// IndexId appears in the error.
        /// </summary>
        private void CheckMachineProfile()
        {
            if (this.machineProfile == null)
            {
                throw new OperationException(String.Format(Resources.XEN_LOG_PARAMETER_NULL, "MachineProfile"));
            }

            if (this.machineProfile.NetworkProfiles == null || this.machineProfile.NetworkProfiles.Count == 0)
            {
                throw new OperationException(Resources.NETWORK_IS_NOT_SPECIFIED);
            }

            // The profile obtained by Application has both controller.
            // Create list of the connected nic.
            List<Model.NetworkProfile> netPrList = new List<NetworkProfile>();
            foreach (NetworkProfile netPr in this.machineProfile.NetworkProfiles)
            {
                if ((netPr.Type & NetworkTypeEnum.PublicLan) == NetworkTypeEnum.PublicLan)
                {
                    netPrList.Add(netPr);
                }
            }
            if (netPrList == null || netPrList.Count == 0)
            {
                throw new OperationException(Resources.NETWORK_IS_NOT_SPECIFIED);
            }
            foreach (NetworkProfile netPr in netPrList)
            {
                if (String.IsNullOrEmpty(netPr.ConnectedDevice))
                {
                    throw new OperationException(String.Format(Resources.NETWORK_IS_INVALID, netPr.IndexId));
                }
            }
        }

        /// <summary>
        /// Registers the created VM while holding the XenMutex.Machine lock, so registrations by
        /// code sharing that lock cannot interleave. lk records whether Monitor.Enter took the
        /// lock, and the finally block releases it only in that case. ExtendTimeout receives the
        /// time captured before waiting for the lock. The status is overwritten while the sub-type
        /// is ORed in, and the model is kept in vm.
        /// </summary>
        protected virtual void Collect(XenAPI.VM vmRecord)
        {
            DateTime operationTime = DateTime.Now;
            bool lk = false;
            try
            {
                System.Threading.Monitor.Enter(XenMutex.Machine, ref lk);

                ExtendTimeout(operationTime);

                XenOperation.Debug.Log("Lock VMCreateOperation start");

                XenVMMachine vmMachine = XenVMMachine.Convert(this.Session, vmRecord);

                vmMachine.Model.ManagedStatus = this.MachineManagedstatus;
                vmMachine.Model.MachineSubType |= this.MachineMachineSubType;
                vm = vmMachine.Model;
                XenOperation.Trace.Log(String.Format("Set Machine:[{0}] ManagedStatus:[{1}] and SubType:[{2}].",
                    vm.Name, vm.ManagedStatus, vm.MachineSubType));

                // Create a new vm to Cmdb.
                XenOperation.Debug.Log(String.Format("Create VM on DB. -> NewVM:[{0}]", vmRecord.name_label));
                CmdbUtility.CreateVM(vmMachine, this.Manager, this.VMServerManager, NotifyMessage);

                XenOperation.Debug.Log("Lock VMCreateOperation end");
            }
            finally
            {
                if (lk) { System.Threading.Monitor.Exit(XenMutex.Machine); }
            }
        }

        protected abstract XenRef<XenAPI.VM> GetBaseVmReference();

        /// <summary>
        /// The new VM takes the operation's Machine name unless a subclass overrides this.
        /// </summary>
        protected virtual string GetNewVMName()
        {
            return this.Machine.Name;
        }

        protected abstract ManagedStatus MachineManagedstatus
        {
            get;
        }

        protected abstract MachineSubType MachineMachineSubType
        {
            get;
        }

        /// <summary>
        /// The false default makes CallApiSetTemplate explicitly mark the result as a normal VM.
        /// </summary>
        protected virtual bool IsTemplateForNewVm()
        {
            return false;
        }

        private void CallApiSetTemplate(XenRef<XenAPI.VM> resultReference)
        {
            XenOperation.Debug.Log(String.Format("execute XenAPI:VM.set_is_a_template -> IsTemplate:{0}",
                this.IsTemplateForNewVm()));
            XenAPI.VM.set_is_a_template(this.Session, resultReference, this.IsTemplateForNewVm());
            XenOperation.Trace.Log("end.");
        }

        /// <summary>
        /// The new VM's affinity is set to the host resolved from VMServerMachine, the same host
        /// PreCheck found live.
        /// </summary>
        private void ExecuteSetAffinity(XenRef<XenAPI.VM> resultReference, XenAPI.VM resultVM)
        {
            // Set affinity to the new vm.
            XenOperation.Debug.Log(String.Format("Set affinitty. -> Target:[{0}]  Host:[{1}]",
                resultVM.name_label, this.VMServerMachine.Name));
            this.CallApiSetAffinity(resultReference);
        }

        private void CallApiSetAffinity(XenRef<XenAPI.VM> resultReference)
        {
            XenRef<XenAPI.Host> hostRef = this.GetReference<XenAPI.Host>(this.VMServerMachine);
            XenOperation.Debug.Log("execute XenAPI:VM.set_affinity");
            XenAPI.VM.set_affinity(Session, resultReference, hostRef);
            XenOperation.Trace.Log("end.");
        }

        /// <summary>
        /// Resolves the target SR on the VMServerMachine host. Without a Datastore, GetApiMaxEmpty
        /// chooses one for the given VM; otherwise the SR is looked up by name on that host. If
        /// none is found, OperationException carries DATASTORE_NOT_ENOUGH_SPACE in automatic mode
        /// or DATASTORE_NOT_FOUND otherwise. Removable storage raises NotSupportedException.
        /// productVersion is also filled from the host record while it is null.
        /// </summary>
        protected virtual XenRef<XenAPI.SR> GetSRReference(XenRef<XenAPI.VM> vmReference)
        {
            XenAPI.SR datastore = null;
            XenRef<XenAPI.Host> hostReference = this.GetReference<XenAPI.Host>(this.vmServerMachine);
            XenAPI.Host serverHostObject = XenApiWrapper.GetRecord<XenAPI.Host>(this.Session, hostReference, CancelLock);
            if (this.productVersion == null)
            {
                this.productVersion = Mapper.GetManagerProductVersion(serverHostObject);
            }

            XenOperation.Debug.Log(String.Format("Destination host = [{0}]", this.vmServerMachine.Name));

            // Get Datastore
            if (Datastore == null) //  Automatic select.
            {
                datastore = Factory.SR.GetApiMaxEmpty(serverHostObject, vmReference);
            }
            else
            {
                datastore = this.Factory.SR.GetApiByName(serverHostObject, this.Datastore.Name);
            }

            if (datastore == null)
            {
                string message = (this.Datastore == null) ? Resources.DATASTORE_NOT_ENOUGH_SPACE : String.Format(Resources.DATASTORE_NOT_FOUND, this.datastore.Name, this.vmServerMachine.Name);
                throw new OperationException(message);
            }

            XenOperation.Debug.Log(String.Format("Destination datastore = [{0}]", datastore.name_label));

            if (this.Factory.SR.IsRemovableStorage(datastore))
            {
                throw new NotSupportedException(Resources.DATASTORE_ISNOTSUPPORT);
            }

            return this.Factory.SR.GetReference(datastore);
        }

        /// <summary>
        /// IsCopy defaults to true, so async_copy writes the new VM to the resolved SR. A subclass
        /// returning false gets async_clone, which takes no SR and first checks that cloning is
        /// allowed. Both wait for the task before returning it.
        /// </summary>
        protected XenRef<XenAPI.Task> CreateOperation(XenRef<XenAPI.VM> vmReference, XenRef<XenAPI.SR> srReference)
        {
            if (!IsCopy(vmReference, srReference))
            {
                return CallApiClone(vmReference);
            }
            else
            {
                return CallApiCopy(vmReference, srReference);
            }
        }

        protected virtual bool IsCopy(XenRef<XenAPI.VM> vmReference, XenRef<XenAPI.SR> srReference)
        {
            return true;
        }

        private bool IsTemplate(XenRef<XenAPI.VM> vmReference)
        {
            XenAPI.VM vmRecord = XenApiWrapper.GetRecord<XenAPI.VM>(this.Session, vmReference, CancelLock);
            if (vmRecord == null)
            {
                return false;
            }
            return vmRecord.is_a_template;
        }

        private XenRef<XenAPI.Task> CallApiClone(XenRef<XenAPI.VM> vmReference)
        {
            XenOperation.Debug.Log("execute XenAPI:VM.async_clone.");
            CheckOperationEnable(vmReference, XenAPI.vm_operations.clone);
            XenRef<XenAPI.Task> taskReference = XenAPI.VM.async_clone(this.Session, vmReference, this.GetNewVMName());
            WaitFor(this.Manager, taskReference, true);
            return taskReference;
        }

        private XenRef<XenAPI.Task> CallApiCopy(XenRef<XenAPI.VM> vmReference, XenRef<XenAPI.SR> srReference)
        {
            XenOperation.Debug.Log("execute XenAPI:VM.async_copy.");
            XenRef<XenAPI.Task> taskReference = XenAPI.VM.async_copy(this.Session, vmReference, this.GetNewVMName(), srReference);
            WaitFor(this.Manager, taskReference, true);
            return taskReference;
        }

        /// <summary>
        /// The target SR name is the Datastore name, else the name of the new VM's first disk SR,
        /// else an empty string. If the built profile asks for more disks than allowed, a warning
        /// is raised and all storage changes are dropped instead of failing. ModifyVM runs on the
        /// vm that Collect set, and its failure is reported only as a warning, so the created VM is
        /// kept.
        /// </summary>
        protected void CustomizeVirtualMachine(XenAPI.VM resultVM)
        {
            if ((this.MachineProfile == null) || (resultVM == null))
            {
                return;
            }
            string targetSr = string.Empty;
            if (this.datastore != null)
            {
                targetSr = this.datastore.Name;
            }
            else
            {
                List<XenAPI.SR> srs = this.Factory.SR.GetApiListOnlyDisk(resultVM);
                if ((srs != null) && (srs.Count > 0))
                {
                    targetSr = srs[0].name_label;
                }
            }
            this.machineProfile = XenApiUtilities.CreateVMCustomizeMachineProfile(this.Factory, resultVM, this.machineProfile, targetSr);

            // Reject when the number of disks exceeds the maximum number.
            if (!this.AllowedMaxDiskNumber(resultVM, this.MachineProfile, Factory))
            {
                this.NotifyMessage(
                    EventHistoryLevel.Warning,
                    Resources.XEN_OVER_DISKCOUNT,
                    this.VM.Name,
                    this.MaxDiskNumber);
                this.MachineProfile.StorageProfiles.Clear();
            }

            this.CheckExistOverMaxNicRequest(this.machineProfile);

            ModifyVM customizeOp = new ModifyVM(this.Manager, this.vm, this.MachineProfile);
            customizeOp.Invoke();
            if (customizeOp.Exception != null)
            {
                string[] messages = { resultVM.name_label, customizeOp.Exception.Message };
                this.NotifyMessage(EventHistoryLevel.Warning, Resources.XEN_LOG_CUSTOMIZE_FAILED, messages);
                XenOperation.Debug.Log(String.Format(Resources.XEN_LOG_CUSTOMIZE_FAILED, messages));
            }
        }

        /// <summary>
        /// Runs the base cancel, then deletes the created VM only if Collect has already stored it
        /// in vm; a cancel before registration deletes nothing here.
        /// </summary>
        protected override void CancelProcessImpl()
        {
            XenOperation.Debug.Log("start.");
            base.CancelProcessImpl();

            if (this.VM != null)
            {
                IOperation deleteOp = new DeleteVM(this.Manager, this.VM, true);
                deleteOp.Invoke();
            }
            XenOperation.Debug.Log("end.");
        }

        /// <summary>
        /// Hook run on every created VM after its template flag is set; CopyVM overrides it for
        /// replicas.
        /// </summary>
        protected virtual void GetBackUpSnapShot(XenRef<XenAPI.VM> resultVMReference)
        {
            // DO NOTHING.
        }

        #endregion
    }
}
