/*
 * Copies a halted source VM to a new VM on a chosen XenServer storage repository. When a replica
 * is built from a replica source, it first tries to reuse an existing replica instead of copying.
 * WorkerImpl searches for a VM to reuse first by the exact new name, then by the name prefix up to
 * the last hyphen. It falls back to the base create flow when neither search finds a VM on the
 * requested datastore. The PreCheck, GetSRReference and GetBackUpSnapShot overrides add replica
 * rules to that flow: the source must be a replica, the storage repository must support fast clone
 * for the host's product version, and the result gets a protective snapshot.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// Represents a CopyVM operation.
    /// </summary>
    /// <remarks>
    /// If name of a target VM is same as name of a replica, this class executes CopyVM operation.
    /// </remarks>
    public class CopyVM : XenVMCopyOperation, ICopyVM
    {
        /// <summary>
        /// Initializes a new instance of the CopyVM class.
        /// </summary>
        /// <remarks>
        /// This constructor passes parameters to base class.
        /// </remarks>
        /// <param name="manager">A Manager object.</param>
        /// <param name="vm">A Machine object.</param>
        /// <param name="sourceVM">A Machine object for base of clone.</param>
        /// <param name="snapshot">A Snapshot object for base of clone.</param>
        /// <param name="vmServerManager">A Manager object for XenServer.</param>
        /// <param name="vmServerMachine">A Machine object for XenServer.</param>
        /// <param name="datastore">A DiskPartition object for storage.</param>
        /// <param name="isReplica">A created VM type.</param>
        public CopyVM(
            Manager manager, Machine vm, Machine sourceVM, Snapshot snapshot,
            Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool isReplica)
            : base(manager, vm, sourceVM, null, null,
            vmServerManager, vmServerMachine, datastore, XenOperation.GetTimeout(KEY_TIMEOUT, 1 * 60 * 60) * 1000)
        {
            // The timeout is GetTimeout's result for KEY_TIMEOUT with 1 * 60 * 60 = 3600 as its
            // second argument, multiplied by 1000 because the base constructor takes milliseconds,
            // so 3600 becomes 3600000. The snapshot and machine profile reach the base as null, so
            // GetBaseVmReference copies from the source VM itself. OperationName appears in the
            // base PreCheck start log.
            this.OperationName = "CopyVM";
            // This flag decides the registered sub-type, the replica checks in PreCheck, the
            // fast-clone check, the backup snapshot and whether WorkerImpl tries recycling at all.
            this.isReplica = isReplica;
        }

        #region Configure Machine
        /// <summary>
        /// Collect overwrites the status of the registered machine with this value, so every VM
        /// this operation registers ends up Managed.
        /// </summary>
        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.Managed; }
        }

        /// <summary>
        /// Collect ORs this into the converted machine's existing sub-type, so None leaves the
        /// flags as they are and ReplicaVm adds the replica flag.
        /// </summary>
        protected override MachineSubType MachineMachineSubType
        {
            get
            {
                if (IsReplica)
                {
                    return MachineSubType.ReplicaVm;
                }
                return MachineSubType.None;
            }
        }
        #endregion

        #region Check and Get

        /// <summary>
        /// Base checks run first: the new name is set and unused, the host is live and the source
        /// is halted. Then a replica build needs a replica source, and a datastore must be given.
        /// Reading productVersion here fixes it before GetSRReference, which only fills it while it
        /// is still null.
        /// </summary>
        protected override void PreCheck()
        {
            base.PreCheck();

            if (this.IsReplica && !DaoUtility.IsReplicaVM(SourceVM))
            {
                throw new OperationException(String.Format(Resources.XEN_ERROR_CREATE_EDGE_CACHE_NOT_REPLICAVM, SourceVM.Name));
            }

            if (Datastore == null)
            {
                throw new ArgumentException(Resources.XEN_DATASTORE_NOT_SPECIFIED);
            }

            // CopyVM could also be executed from SnapshotReplica, so we need to know XenServer version.
            XenAPI.Host serverHostObject = this.Factory.Host.GetApi(this.VMServerMachine);
            this.productVersion = Mapper.GetManagerProductVersion(serverHostObject);
        }

        /// <summary>
        /// For replicas, the base lookup runs first, so productVersion is filled even on the
        /// recycle path that skips PreCheck. The chosen SR must then support fast clone for that
        /// version, otherwise NotSupportedException names the datastore. Non-replica copies get the
        /// base result unchanged.
        /// </summary>
        protected override XenRef<XenAPI.SR> GetSRReference(XenRef<XenAPI.VM> vmReference)
        {
            XenRef<XenAPI.SR> srRef = base.GetSRReference(vmReference);

            if (!this.IsReplica)
            {
                return srRef;
            }

            if (!Factory.SR.IsFastCloneSupport(srRef, this.productVersion))
            {
                throw new NotSupportedException(String.Format(Resources.XEN_CANNNOT_FASTCLONE_SR, Datastore.Name));
            }

            return srRef;
        }

        /// <summary>
        /// Called on the new VM by the base WorkerImpl and on a reused VM by both recycle methods.
        /// A replica with no snapshots at all gets the backup snapshot created. One that has
        /// snapshots but none named exactly BACKUP_SNAPSHOT_NAME only raises a warning event and
        /// log, and nothing is created.
        /// </summary>
        protected override void GetBackUpSnapShot(XenRef<XenAPI.VM> resultVMReference)
        {
            if (!this.IsReplica)
            {
                return;
            }

            // Get the snapshot backup
            List<XenRef<XenAPI.VM>> snapshotRefList = XenAPI.VM.get_snapshots(Session, resultVMReference);
            if (snapshotRefList == null || snapshotRefList.Count == 0)
            {
                this.CreateBackUpSnapshot(resultVMReference);
                return;
            }

            bool foundBackupSS = false;
            // Records that cannot be read come back null and are skipped; the loop stops at the
            // first snapshot with the backup name.
            foreach (XenRef<XenAPI.VM> refObj in snapshotRefList)
            {
                XenAPI.VM fValue = this.Factory.VM.GetApi(refObj);
                if (fValue != null && fValue.name_label == CopyVM.BACKUP_SNAPSHOT_NAME)
                {
                    foundBackupSS = true;
                    break;
                }
            }

            if (!foundBackupSS)
            {
                this.NotifyMessage(EventHistoryLevel.Warning, Resources.XEN_LOG_NOT_FOUND_FROZENREPLICA, Machine.Name);
                XenOperation.Warning.Log(String.Format(Resources.XEN_LOG_NOT_FOUND_FROZENREPLICA, Machine.Name));
            }
        }

        /// <summary>
        /// GetBackUpSnapShot compares snapshot names against this exact value, so changing it stops
        /// existing backup snapshots from being recognised.
        /// </summary>
        private const string BACKUP_SNAPSHOT_NAME = ":Frozen-Replica";
        private const string BACKUP_SNAPSHOT_DESCRIPTION = "Created for protecting the state of replica.";

        /// <summary>
        /// Snapshots the VM, takes the new snapshot's reference from the finished task, destroys
        /// the task, then sets the description. Any exception is swallowed and only debug-logged,
        /// so a failed backup does not abort the copy or the recycle.
        /// </summary>
        private void CreateBackUpSnapshot(XenRef<XenAPI.VM> resultVMReference)
        {
            XenOperation.Debug.Log(String.Format("Create backup.(snapshot:[{0}]) -> target:[{1}]", CopyVM.BACKUP_SNAPSHOT_NAME, this.GetNewVMName()));
            try
            {
                CheckOperationEnable(resultVMReference, XenAPI.vm_operations.snapshot);
                XenRef<XenAPI.Task> taskRef = XenAPI.VM.async_snapshot(this.Session, resultVMReference, CopyVM.BACKUP_SNAPSHOT_NAME);
                this.WaitFor(this.Manager, taskRef, true);
                // The snapshot reference is read from the task result, so this must come before
                // DestoryTask.
                XenRef<XenAPI.VM> snapshotVMRef = this.Factory.VM.GetReference(taskRef);
                this.DestoryTask(this.Session, taskRef);

                XenAPI.VM.set_name_description(this.Session, snapshotVMRef, CopyVM.BACKUP_SNAPSHOT_DESCRIPTION);
            }
            catch
            {
                XenOperation.Debug.Log(String.Format("Failed in creating the backup.(snapshot:[{0}]) -> target:[{1}]", CopyVM.BACKUP_SNAPSHOT_NAME, this.GetNewVMName()));
            }
        }
        #endregion

        #region OperationSpecific

        /// <summary>
        /// Recycling is tried only for a replica build with a replica source. This path opens the
        /// session and factory itself and sets AlreadyGetSessionByCreateReplica, so base.WorkerImpl
        /// does not open them again if recycling falls through. Because this path skips PreCheck,
        /// the new name is checked here.
        /// </summary>
        protected override void WorkerImpl()
        {
            // progress init
            ProgressPercentage = 0;

            if (this.SourceVM != null && IsReplica && DaoUtility.IsReplicaVM(SourceVM))
            {
                this.GetSession();
                this.GetFactory();
                this.AlreadyGetSessionByCreateReplica = true;

                // RecycleReplica
                if (string.IsNullOrEmpty(this.GetNewVMName()))
                {
                    throw new System.ArgumentException(String.Format(Resources.XEN_LOG_PARAMETER_EMPTY, "New VM name"));
                }
                XenOperation.Debug.Log(String.Format("start recycle-process. -> name:[{0}]", this.GetNewVMName()));
                // Choose matched
                List<XenAPI.VM> nameBasedList = this.Factory.VM.GetApiListByVmName(this.GetNewVMName());
                // First attempt uses VMs whose name equals the new name, chosen by the base
                // overload that compares their disk SR names with the datastore.
                if (nameBasedList != null && nameBasedList.Count != 0 && RecycleReplicaVM(nameBasedList))
                {
                    ProgressPercentage = 100;
                    return;
                }

                // Choose Base-Name Based
                List<Machine> allVM = DaoUtility.GetVirtualMachinesByManager(this.Manager);
                // Second attempt uses registered replicas that share the name prefix, chosen by
                // the private overload that compares each machine's Location with the datastore
                // name.
                List<Machine> sameBaseNameVMList = this.GetSameBaseNameReplica(allVM);
                if (sameBaseNameVMList != null && sameBaseNameVMList.Count != 0 && RecycleReplicaVM(sameBaseNameVMList))
                {
                    ProgressPercentage = 100;
                    return;
                }

                XenOperation.Debug.Log("failed recycle-replica. It shifts to the replica creating.");
            }
            // Reached for non-replica copies or when neither recycle attempt found a VM, so a
            // normal copy is made.
            base.WorkerImpl();

        }

        /// <summary>
        /// Builds the prefix from the new name up to and including its last hyphen. For "web-03"
        /// the last '-' is at index 3, so the prefix is "web-" and every replica machine starting
        /// with it qualifies, "web-backup" included. A name with no hyphen yields an empty list,
        /// which sends WorkerImpl on to a normal copy.
        /// </summary>
        private List<Machine> GetSameBaseNameReplica(List<Machine> allVmList)
        {
            List<Machine> candidateList = new List<Machine>();
            string templateName = this.GetNewVMName();
            int splitter = templateName.LastIndexOf('-');
            if (splitter < 0)
            {
                return candidateList;
            }
            string baseName = templateName.Substring(0, (splitter + 1));

            foreach (Machine vm in allVmList)
            {
                if (vm.Name.StartsWith(baseName) && DaoUtility.IsReplicaVM(vm))
                {
                    candidateList.Add(vm);
                }
            }
            return candidateList;
        }
        /// <summary>
        /// GetSRReference(null) is called only for its checks and its result is discarded: it
        /// throws when the datastore is missing on the host, removable, or, for replicas, not
        /// fast-clone capable. The first candidate whose Location matches the datastore name,
        /// ignoring case, and that still resolves to a XenAPI reference is reused.
        /// </summary>
        private bool RecycleReplicaVM(List<Machine> candidateVmlist)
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

            XenRef<XenAPI.VM> choosedVM = null;
            Machine choosedMachine = null;
            foreach (Machine tmpVM in candidateVmlist)
            {
                if (tmpVM != null &&
                    ! string.IsNullOrEmpty(tmpVM.Location) &&
                    String.Compare(tmpVM.Location, Datastore.Name, true) == 0)
                {
                    choosedVM = Factory.VM.GetReference(tmpVM);
                    if (choosedVM != null)
                    {
                        choosedMachine = tmpVM;
                        break;
                    }
                }
            }

            if (choosedVM == null)
            {
                return false;
            }

            // The reused replica gets the same backup-snapshot handling as a newly copied one.
            this.GetBackUpSnapShot(choosedVM);

            XenAPI.VM targetVM = this.Factory.VM.GetApi(choosedVM);
            if (targetVM == null)
            {
                throw new OperationException(String.Format(Resources.XEN_LOG_API_NOT_FOUND, "VM"));
            }

            // The reused VM may sit on another host, so its host manager replaces vmServerManager,
            // which Collect passes to the CMDB registration.
            Manager targetManager = DaoUtility.GetXenHostManagerByVM(choosedMachine);
            if (targetManager != null)
            {
                vmServerManager = targetManager;
            }

            // Set before Collect so that any cancel from here on skips the base cleanup, which
            // would otherwise delete the reused VM. Collect then registers the VM as this
            // operation's result.
            RecycleReplica = true;
            Collect(targetVM);
            NotifyMessage(EventHistoryLevel.Information, Resources.SUCCESS_RECYCLE_REPLICA, targetVM.name_label);
            XenOperation.Debug.Log(String.Format("end recycle-process. -> NewReplica:[{0}]", targetVM.name_label));
            return true;
        }


        /// <summary>
        /// The timeout is read under this key in the constructor.
        /// </summary>
        private static readonly string KEY_TIMEOUT = "CopyVMTimeout";
        private bool isReplica = false;

        #endregion
        #region Property
        /// <summary>
        /// Gets IsReplica value.
        /// </summary>
        public bool IsReplica
        {
            get { return isReplica; }
        }

        #endregion
    }
}
