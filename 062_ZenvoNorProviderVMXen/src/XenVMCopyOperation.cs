/*
 * Base for operations that make a VM by copying an existing master VM, or one of its named
 * snapshots, through the XenVMCreateOperation create flow. It supplies the copy source through
 * GetBaseVmReference and adds duplicate-name and halted-source checks to PreCheck. Its recycle
 * routine reuses an existing VM instead of copying one. RecycleReplica, set by that routine, makes
 * CancelProcessImpl do nothing, so a reused VM is not deleted.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// The abstract class of copy VM.
    /// </summary>
    public abstract class XenVMCopyOperation : XenVMCreateOperation
    {

        #region Attributes
        private Machine masterVM = null;
        private Snapshot snapshot = null;
        /// <summary>
        /// Caches the copy source. GetBaseVmReference is called from PreCheck and again from
        /// WorkerImpl, and the cache makes both calls return the same reference.
        /// </summary>
        private XenRef<XenAPI.VM> targetReference = null;
        protected string OperationName = null;
        /// <summary>
        /// Set only by the recycle routines and read by CancelProcessImpl.
        /// </summary>
        protected bool RecycleReplica = false;
        #endregion
        #region Properties
        /// <summary>
        /// Gets MasterVM value.
        /// </summary>
        public Machine MasterVM
        {
            get { return masterVM; }
        }
        /// <summary>
        /// Gets SourceVM value.
        /// </summary>
        public Machine SourceVM
        {
            // Returns the same field as MasterVM.
            get { return masterVM; }
        }
        /// <summary>
        /// Gets Snapshot value.
        /// </summary>
        public Snapshot Snapshot
        {
            get { return snapshot; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Initialize a new CreateVm instance.
        /// </summary>
        /// <remarks>
        /// This method assigns parameters to member fields.
        /// </remarks>
        /// <param name="manager">A Manager object.</param>
        /// <param name="vm">A Machine object.</param>
        /// <param name="masterVM">A MasterVM object.</param>
        /// <param name="snapshot">A Snapshot object.</param>
        /// <param name="machineProfile">A MachineProfile object.</param>
        /// <param name="vmServerManager">A Manager object.</param>
        /// <param name="vmServerMachine">A Machine object.</param>
        /// <param name="datastore">A DiskPartition object.</param>
        /// <param name="timeout">millisecond</param>
        public XenVMCopyOperation(Manager manager, Machine vm, Machine masterVM, Snapshot snapshot, MachineProfile machineProfile,
           Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, int timeout)
            :base(manager, vm, null, machineProfile, vmServerManager, vmServerMachine, datastore, timeout)
        {
            this.masterVM = masterVM;
            this.snapshot = snapshot;
        }
        #endregion
        #region override OperationSpecific

        /// <summary>
        /// With no snapshot, the master VM itself is the copy source; with one, the master VM's
        /// snapshot of that name is looked up. A master VM that does not resolve to a non-empty
        /// reference raises OperationException. Later calls return the cached result without
        /// another lookup.
        /// </summary>
        protected override XenRef<XenAPI.VM> GetBaseVmReference()
        {
            if (this.targetReference != null)
            {
                return this.targetReference;
            }

            XenRef<XenAPI.VM> vmReference = Factory.VM.GetReference(this.MasterVM);
            if ((vmReference == null) || (!XenApiUtility.IsNotEmptyReference(vmReference)))
            {
                throw new OperationException(String.Format(Resources.XEN_LOG_NOT_FOUND_VM, this.MasterVM.Name));
            }

            // Linked-clone
            if (this.snapshot == null)
            {
                this.targetReference = vmReference;
                return this.targetReference;
            }
            XenOperation.Trace.Log(String.Format("Create LinkedClone Replica. => TargetSnapshot:[{0}]", this.Snapshot.Name));
            this.targetReference = this.GetSnapShotByName(this.MasterVM, this.Snapshot.Name);
            return this.targetReference;
        }

        /// <summary>
        /// An abstract method implement the pre-actions of create VM.
        /// </summary>
        protected override void PreCheck()
        {
            // Base checks run first. After them, no VM may already carry the new name, and the
            // copy source must be Halted, otherwise OperationException names it. The source
            // checked is the snapshot when one was given.
            base.PreCheck();

            // Check duplicate name.
            if (Factory.VM.HasVmName(GetNewVMName()))
            {
                throw new DuplicateNameException(String.Format(Resources.XEN_LOG_DUPLICATE, "VM name"));
            }

            XenOperation.Debug.Log(String.Format("start {0}. -> MasterVM:[{1}]  NewVM:[{2}]", this.OperationName, this.SourceVM.Name, GetNewVMName()));

            // Check MasterVM status.
            XenRef<XenAPI.VM> sourceReference = this.GetBaseVmReference();
            if (this.GetPowerState(sourceReference) != XenAPI.vm_power_state.Halted)
            {
                throw new OperationException(String.Format(Resources.XEN_VM_NOT_HALTED, Factory.VM.GetApi(sourceReference).name_label));
            }
        }

        /// <summary>
        /// Takes the first non-null VM whose non-null disk SRs all carry the datastore's name,
        /// compared ignoring case. A single SR with another name sets findMatchDS and rejects the
        /// VM, while a VM with no disk SRs is accepted. GetSRReference(null) runs first only for
        /// its checks. On a hit, the VM's host manager replaces vmServerManager when its machine is
        /// registered, RecycleReplica is set and Collect registers the VM; false means no VM
        /// qualified.
        /// </summary>
        protected bool RecycleReplicaVM(List<XenAPI.VM> candidateVmlist)
        {
            if (Datastore == null)
            {
                throw new ArgumentException(Resources.XEN_DATASTORE_NOT_SPECIFIED);
            }
            if (VMServerMachine == null)
            {
                throw new OperationException(String.Format(Resources.XEN_LOG_PARAMETER_NULL, "VMServerMachine"));
            }
            GetSRReference(null);

            XenAPI.VM choosedVM = null;
            foreach (XenAPI.VM vmObj in candidateVmlist)
            {
                if (vmObj == null ) continue;
                List<XenAPI.SR> srList = Factory.SR.GetApiListOnlyDisk(vmObj);
                bool findMatchDS = false;
                foreach (XenAPI.SR diskSrObj in srList)
                {
                    if (diskSrObj != null)
                    {
                        if (String.Compare(Datastore.Name, diskSrObj.name_label, true) != 0)
                        {
                            findMatchDS = true;
                            break;
                        }
                    }
                }

                if (!findMatchDS)
                {
                    choosedVM = vmObj;
                    break;
                }
            }

            if (choosedVM == null)
            {
                return false;
            }

            // The record's opaque_ref is wrapped into a reference because the hook takes a XenRef.
            this.GetBackUpSnapShot(new XenRef<XenAPI.VM>(choosedVM.opaque_ref));

            Machine matchMachine = DaoUtility.GetVirtualMachine(choosedVM);
            if (matchMachine != null)
            {
                Manager targetManager = DaoUtility.GetXenHostManagerByVM(matchMachine);
                if (targetManager != null)
                {
                    vmServerManager = targetManager;
                }
            }

            RecycleReplica = true;
            Collect(choosedVM);
            NotifyMessage(EventHistoryLevel.Information, Resources.SUCCESS_RECYCLE_REPLICA, choosedVM.name_label);
            XenOperation.Debug.Log(String.Format("end recycle-process. -> NewReplica:[{0}]", choosedVM.name_label));
            return true;
        }

        /// <summary>
        /// After a recycle, vm holds an existing VM. Skipping the base keeps its DeleteVM cleanup
        /// from removing that VM, and also skips every other base cancel step.
        /// </summary>
        protected override void CancelProcessImpl()
        {
            // nothing, at recycle replica
            if (!RecycleReplica)
            {
                base.CancelProcessImpl();
            }
        }

        #endregion
    }
}
