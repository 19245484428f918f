using System;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware {
    /// <summary>
    /// <para>Clone the virtual machine.</para>
    /// <para>The virtual machine is cloned from the master Virtual Machine.</para>
    /// </summary>
    public class CopyReplicaVM : CloneOperation, ICopyVM {

		private Machine sourceVM;

        #region ICloneOperation Members
        /// <summary>
		/// <para>Gets the Copy source Machine.</para>
		/// </summary>
		/// <value>The ICopyVirtualMachine.CopySourceMachine.</value>
		public Machine SourceVM {
			get { return this.sourceVM;	}
		}

		/// <summary>
		/// <para>Gets a value indicating whether this instance is replica.</para>
		/// </summary>
		/// <value>Always true. Is the replica.</value>
		public bool IsReplica {
			get { return true; }
		}

		#endregion

        #region Constructor
        /// <summary>
        /// <para>Initializes a new instance of the <see cref="CopyReplicaVM"/> class.</para>
		/// <para>Initializes CopyReplicaVM class with spec of target VM, the source, VM Server Manager, VM Server Machine.</para>
        /// </summary>
		/// <param name="manager">The VC Manager.</param>
		/// <param name="vm">The target VM.</param>
		/// <param name="masterVM">The soucrce VM that cloned by this operation.</param>
		/// <param name="vmServerManager">The manager of VM Server, that executed operations.</param>
		/// <param name="vmServerMachine">The VM Server that executed operations.</param>
		public CopyReplicaVM(Manager manager, Machine vm, Machine masterVM, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore) : base(manager, vm, null,null, vmServerManager, vmServerMachine, datastore, VMwareOperation.GetTimeout("CopyVM",3600)) {
			this.sourceVM = masterVM;
			// Text used to describe the operation, in the form "master --> replica".
			this.paramString = masterVM.Name + " --> " + vm.Name;
			this.masterVmName = masterVM.Name;
        }
        #endregion

        /// <summary>
        /// Do optional parameter checks.
        /// </summary>
        protected override void ValidateArguments() {
            base.ValidateArguments ();
            // The source must itself be a replica-type machine, and a datastore is required, since
            // FindDatastore uses it.
            if (DbUtil.IsReplicaVirtualMachine (this.SourceVM) == false) {
                throw new OperationException (string.Format (Resource.VMCannotCopyReplica, this.SourceVM.Name));
            }
            if (this.Datastore == null) {
                throw new OperationException (Resource.DatastoreNotSpecified);
            }
			VMwareOperation.Trace.Log ("ok : ");
        }

        /// <summary>
        /// <para>Determine whether the same name virtual machine exists.</para>
        /// <para>if it exist then throw OperationException .</para>
        /// </summary>
        /// <param name="conn">The Connection information.</param>
        /// <param name="target">The copy virtual machine.</param>
        /// <returns>true,the specified virtual machine exists.false not exists</returns>
        /// <exception cref="DuplicateNameException">Thrown if it exist same name machine.</exception>
        protected override bool CheckDuplicateVmNameByVC(Connection conn, Machine target) {
            // duplicate checked with use master name
            if (this.CheckSameBaseNameReplica(this.SourceVM) == true) {
                // When the master shares its base name with replicas, the duplicate check runs
                // against the target VM.
                target = this.VM;
            }
            try {
    			return base.CheckDuplicateVmNameByVC (conn, target);
            }
            catch (DuplicateNameException) {   
                // A same-name VM is not an error here: it is reused, registered, snapshotted and
                // recorded as if newly created.
                string msg = string.Format(Resource.FoundVmReused, this.VM.Name);
                VMwareOperation.Trace.Log(msg);
                this.NotifyMessage(msg);
            }
            catch (Exception) {
                throw;
            }
            
            this.RegisterDuplicateNameVm (conn, this.VMServerManager, this.VMServerMachine, false, this.Datastore, true);
            PostVirtualMachineCreated ();
            WriteCMDBWithLock();
            // True tells the caller the VM exists, so no new clone is made.
            return true;
        }

		/// <summary>
		/// <para>Find master virtual machine nd set.</para>
		/// <para>Searches the target virtual machine.Searched for within all of Datastores and Pools.</para>
		/// </summary>
		/// <returns>The virtual machine.</returns>
		/// <exception cref="OperationException">Thrown if it cannot be found.</exception>
		/// <exception cref="SoapException">Thrown VC operation is error notification.</exception>
        protected override VirtualMachine FindMasterVirtualMachine() {
            return FindVirtualMachine (conn, this.sourceVM);
        }

        /// <summary>
        /// <para>Check the source virtual machine state.</para>
        /// <para>Check there is snapshot , search per the condition and set up a ManagedObjectReference.</para>
        /// </summary>
        /// <exception cref="OperationException">if it violate of precondition the exception is thrown. Thrown when the precondition is not satisfied.</exception>
        protected override void CheckSourceVMState() {
            base.CheckSourceVMState();
			// On managers at version 4.0 or below no snapshot is set, so the clone uses the
			// master's current state.
			if (conn.ValidateManagerVersion40Under(conn.ServiceContent.about)) {
				return;
			}
			if (!masterVM.IsSnapshoted) {
				return;
			}
			if (masterVM.Snapshot.rootSnapshotList.Length == 0 || masterVM.Snapshot.rootSnapshotList[0].snapshot == null) {
				return;
			}
			// Cloning from the first root snapshot; SnapshotMor stays null when the master has
			// none.
			SnapshotMor = masterVM.Snapshot.rootSnapshotList[0].snapshot;
        }


        /// <summary>
        /// Specifies the disk transform that can be applied to the virtual disk during relocation.
        /// This can be used to change the format of the clone back
        /// to the "sparse" format that has been in used in the past.
        /// </summary>
        /// <returns>A VirtualMachineRelocateSpec Object.</returns>
        protected override VirtualMachineRelocateSpec CreateRelocateSpec() {
            VirtualMachineRelocateSpec relocateSpec = base.CreateRelocateSpec();

            // A nonzero registry value keeps the base relocate spec unchanged and skips the sparse
            // disk format.
            int DisableThinProvisionReplica = RegistryUtility.TryGetDword("DisableThinProvisionReplica", 0);
            if(DisableThinProvisionReplica != 0)
            {
                return relocateSpec;
            }

            relocateSpec.transform = VirtualMachineRelocateTransformation.sparse;
            relocateSpec.transformSpecified = true;

            return relocateSpec;
        }

        /// <summary>
        /// <para>Create a sub class of the VirtualMachineCloneSpec clone operation paraameter.</para>
        /// </summary>
        /// <returns>The VirtualMachineCloneSpec instance.The operation parameters.</returns>
        /// <exception cref="OperationException">if it violate of precondition the exception is thrown. Thrown when the precondition is not satisfied.</exception>
        protected override VirtualMachineCloneSpec CreateCloneSpec() {
            VirtualMachineCloneSpec spec = new VirtualMachineCloneSpec ();
            spec.location = this.CreateRelocateSpec ();
            // The replica stays powered off so it can be snapshotted in PostVirtualMachineCreated.
            spec.powerOn = false;
            spec.template = false ;
			spec.snapshot = SnapshotMor;
            return spec;
        }

		ManagedObjectReference SnapshotMor = null;

        /// <summary>
        /// <para>Obtains the reference to the specified datastore.</para>
        /// </summary>
		/// <exception cref="OperationException">Thrown if there is no datastore there.</exception>
        protected override void FindDatastore(){
            // The datastore is looked up by name within the target compute resource and host.
            ds = ZenvoNor.Provider.VM.VMware.Datastore.FindByName(this.dstCR, this.dstHost, datastore.Name);
            if (ds == null) {
                throw new OperationException (string.Format (Resource.DatastoreNotFound, this.datastore.Name));
            }
        }

        /// <summary>
		/// <para>Unmount all iso of the created virtual machine after completion of the operation.</para>
		/// <para>If there is no replica snapshot then create snapshot.</para>
        /// </summary>
        protected override void PostVirtualMachineCreated()
        {
            UnmountAllIso(this.createdVM);
			// An existing replica snapshot, such as on a reused VM, is not created again.
			if (CheckReplicaSnapshot (conn, true) == true) {
				return;
			}
            string msg = string.Format(Resource.StartSnaphotVM, this.vm.Name);
            this.NotifyMessage(msg);
			VMwareOperation.Trace.Log (msg);
			// The call blocks until the snapshot task finishes.
			this.task = createdVM.CreateSnapshot (REPLICA_SNAPSHOT_NAME, REPLICA_SNAPSHOT_DESCRIPTION, true, true);
			base.WaitFor (this.task);
        }

        /// <summary>
        /// <para>Return 2.</para>
		/// <para>2:Replica image.</para>
        /// </summary>
		protected override ManagedStatus MachineManagedstatus { get{ return ManagedStatus.ReplicaVM; } }

        /// <summary>
        /// <para>Return 262144.</para>
        ///  <para>262144:Virtual_Replica.</para>
        /// </summary>
		protected override MachineSubType MachineMachineSubType { get{ return MachineSubType.Virtual_Replica; }}
    }
}
