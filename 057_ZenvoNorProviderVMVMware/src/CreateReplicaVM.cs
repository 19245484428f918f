/*
 * Clones a master machine into a replica, optionally from a named snapshot, using CloneOperation's
 * flow. CheckSourceVMState either refuses snapshot use on managers that
 * ValidateManagerVersion40Under flags, or resolves refSnapshot, which CreateCloneSpec later hands
 * to the clone. If the target name already exists, the existing machine is registered and reused
 * instead of failing. After creation, ISOs are unmounted, and for snapshot-based replicas a
 * replica snapshot is taken unless CheckReplicaSnapshot returns true.
 */
using System;
using VimApi;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    public class CreateReplicaVM : CloneOperation, ICreateReplicaVM
    {
        public ZenvoNor.Model.Machine MasterVM
        {
            get { return sourceVM; }
        }

        public ZenvoNor.Model.Snapshot Snapshot
        {
            get { return snapshot; }
        }

        private ZenvoNor.Model.Machine sourceVM;
        private ZenvoNor.Model.Snapshot snapshot;
        private VirtualMachineSnapshotObject refSnapshot;

        public CreateReplicaVM(Manager manager, Machine vm, Machine masterVM, Snapshot snapshot,
            Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore) :
                base(manager, vm, null, null, vmServerManager, vmServerMachine, datastore,
                VMwareOperation.GetTimeout("CreateReplica", 3600))
        {
            this.sourceVM = masterVM;
            this.snapshot = snapshot;
            // Gives a log label such as "Master --> Replica".
            this.paramString = masterVM.Name + " --> " + vm.Name;
            this.masterVmName = masterVM.Name;
        }

        protected override void ValidateArguments()
        {
            base.ValidateArguments();
            if(this.Datastore == null) {
                throw new OperationException(Resource.DatastoreNotSpecified);
            }

            VMwareOperation.Trace.Log("ok : ");
        }

        /// <summary>
        /// A DuplicateNameException from the base means reuse. The code notifies, registers the
        /// existing machine, runs the post-creation step, writes the CMDB under lock and returns
        /// true. Any other exception is rethrown. A normal base result is returned unchanged.
        /// </summary>
        protected override bool CheckDuplicateVmNameByVC(Connection conn, Machine target)
        {
            try {
                return base.CheckDuplicateVmNameByVC(conn, target);
            }
            catch(DuplicateNameException) {
                var message = string.Format(Resource.FoundVmReused, VM.Name);
                VMwareOperation.Trace.Log(message);
                base.NotifyMessage(message);
            }
            catch(Exception) {
                throw;
            }

            RegisterDuplicateNameVm(conn, VMServerManager, VMServerMachine, true, Datastore, true);

            PostVirtualMachineCreated();

            base.WriteCMDBWithLock();

            return true;
        }

        protected override VirtualMachine FindMasterVirtualMachine()
        {
            return FindVirtualMachine(conn, sourceVM);
        }

        protected override void CheckSourceVMState()
        {
            base.CheckSourceVMState();

            // On a flagged manager, a snapshot replica is refused unless the registry dword
            // u2Experimental is nonzero. Even when it is allowed, refSnapshot stays null, so the
            // clone uses the master's current state.
            if(conn.ValidateManagerVersion40Under(conn.ServiceContent.about)) {
                if(this.snapshot != null) {
                    if(RegistryUtility.TryGetDword("u2Experimental", 0) == 0) {
                        throw new OperationException(string.Format(Resource.NotSuportVersion, conn.ServiceContent.about.version));
                    }
                }
            } else {
                // Without a snapshot, nothing beyond the base check applies.
                if(snapshot == null) return;

                // The named snapshot must be powered off. Missing config, hardware or device data
                // ends the check without error. Any disk in independent mode is rejected.
                refSnapshot = VirtualMachineSnapshotObject.FindByName(conn, this.masterVM, this.Snapshot.Name);
                if(refSnapshot.PowerState != VirtualMachinePowerState.poweredOff) {
                    throw new OperationException(string.Format(Resource.SnapshotPowerStatusOff, refSnapshot.Name));
                }

                var refNativeSnapshot = refSnapshot.Snapshot;
                refNativeSnapshot.RefreshConfig();
                if(refNativeSnapshot.Config == null || refNativeSnapshot.Config.hardware == null ||
                        refNativeSnapshot.Config.hardware.device == null) {
                    return;
                }
                foreach(var dev in refNativeSnapshot.Config.hardware.device) {
                    var disk = dev as VirtualDisk;
                    if(disk != null && VirtualDiskObject.IsIndependentDiskMode(disk)) {
                        throw new OperationException(string.Format(Resource.CanNotCreateReplicaFromIndependentDisk));
                    }
                }
            }
        }

        protected override void CheckDstHostSystemState()
        {
            base.CheckDstHostSystemState();

            // The host version only matters for snapshot-based replicas.
            if(snapshot == null) return;

            dstHost.RefreshProduct();
            if(conn.ValidateManagerVersion40Under(dstHost.Product)) {
                throw new NotSupportedException(string.Format(Resource.NotSuportVersion, dstHost.Product.version));
            }
        }

        protected override VirtualMachineRelocateSpec CreateRelocateSpec()
        {
            var spec = base.CreateRelocateSpec();

            // A nonzero DisableThinProvisionReplica keeps the base relocate spec. Otherwise the
            // disks are transformed to sparse.
            if(RegistryUtility.TryGetDword("DisableThinProvisionReplica", 0) != 0) {
                return spec;
            }

            spec.transform = VirtualMachineRelocateTransformation.sparse;
            spec.transformSpecified = true;
            return spec;
        }

        protected override VirtualMachineCloneSpec CreateCloneSpec()
        {
            // The snapshot is null when refSnapshot was not resolved, either because no snapshot
            // was given or because of the flagged-manager path above.
            return new VirtualMachineCloneSpec() {
                location = CreateRelocateSpec(),
                powerOn = false,
                template = false,
                snapshot = refSnapshot == null ? null : refSnapshot.Snapshot.Self,
            };
        }

        protected override void FindDatastore()
        {
            // The datastore is looked up by name within the destination compute resource and host.
            // A miss throws with that name.
            this.ds = ZenvoNor.Provider.VM.VMware.Datastore.FindByName(this.dstCR, this.dstHost, this.datastore.Name);
            if(this.ds == null) {
                throw new OperationException(string.Format(Resource.DatastoreNotFound, this.datastore.Name));
            }
        }

        protected override void PostVirtualMachineCreated()
        {
            // ISOs are unmounted for every replica, including those without a snapshot, before the
            // snapshot step.
            UnmountAllIso(createdVM);

            if(this.snapshot == null) return;

            if(CheckReplicaSnapshot(this.conn, true)) return;

            var message = string.Format(Resource.StartSnaphotVM, vm.Name);
            base.NotifyMessage(message);
            VMwareOperation.Trace.Log(message);

            this.task = createdVM.CreateSnapshot(REPLICA_SNAPSHOT_NAME, REPLICA_SNAPSHOT_DESCRIPTION, true, true);
            WaitFor(task);
        }

        protected override ZenvoNor.ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.ManagedOnly; } //, SourceVM's ManagedStatus = ManagedOnly or Managed
        }

        protected override ZenvoNor.MachineSubType MachineMachineSubType
        {
            // Replicas are recorded as LINKED_CLONE.
            get { return MachineSubType.LINKED_CLONE; }
        }
    }
}
