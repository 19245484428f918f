/*
 * Clones an existing VM into a new, unregistered machine on a named datastore, supplying the
 * source, the datastore and the post-creation steps to CloneOperation. The source VM is looked up
 * on the connection, and the datastore is looked up by name on the destination compute resource
 * and host. A missing datastore argument or an unknown datastore name ends the operation with an
 * OperationException.
 */
using System;
using VimApi;

using ZenvoNor.Model;


using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.Provider.VM.VMware
{
    public class CopyVM : CloneOperation, ICopyVM
    {
        // Fields
        private Machine sourceVM;

        // Properties
        public Machine SourceVM
        {
            get { return sourceVM; }
        }

        /// <summary>
        /// Always false, so callers see this operation as a plain copy.
        /// </summary>
        public bool IsReplica
        {
            get { return false; }
        }

        public CopyVM(Manager manager,
            Machine vm, Machine masterVM, Manager vmServerManager, Machine vmServerMachine,
            DiskPartition datastore)
            : base(manager, vm, null, null, vmServerManager, vmServerMachine, datastore,
            VMwareOperation.GetTimeout("CopyVM", 3600))
        {
            sourceVM = masterVM;
            // Reads as "source --> target", e.g. "web01 --> web02".
            paramString = masterVM.Name + " --> " + vm.Name;
            masterVmName = masterVM.Name;
        }

        protected override void ValidateArguments()
        {
            base.ValidateArguments();

            if (Datastore == null)
            {
                throw new OperationException(Resource.DatastoreNotSpecified);
            }

            VMwareOperation.Trace.Log("ok : ");
        }

        protected override VirtualMachine FindMasterVirtualMachine()
        {
            return FindVirtualMachine(conn, sourceVM); 
        }

        protected override void FindDatastore()
        {
            ds = ZenvoNor.Provider.VM.VMware.Datastore.FindByName(dstCR, dstHost, datastore.Name);
            if (ds == null)
            {
                throw new OperationException(String.Format(Resource.DatastoreNotFound, datastore.Name));
            }
        }

        protected override void PostVirtualMachineCreated()
        {
            // ISO images are unmounted from the copy before the base post-creation work runs.
            UnmountAllIso(createdVM);
            base.PostVirtualMachineCreated();
        }

        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.UNREGISTERED; }
        }

        protected override MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.NONE; }
        }
    }
}
