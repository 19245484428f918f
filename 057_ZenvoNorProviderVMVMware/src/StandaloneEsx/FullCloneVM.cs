/*
 * Creates a full clone by copying every device of the master VM's current configuration onto the
 * datastore through the FileCopyOperation pipeline. A network profile is required, the operation
 * locks on the template's identifier, and the CMDB records the VM as a managed full clone.
 */
using ZenvoNor.Provider.VM.VMware;
using Model = ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    public class FullCloneVM : FileCopyOperation, IFullCloneVM
    {
        protected override string OperationName { get { return "Disk Clone"; } }

        public FullCloneVM(Model.Manager manager, Model.Machine VM, Model.Scenario Template, Model.Machine SourceVM, Model.MachineProfile machineProfile, Model.Manager VMServerManager, Model.Machine VMServerMachine, Model.DiskPartition datastore)
            : base(manager, VM, Template, SourceVM, machineProfile, null, VMServerManager, VMServerMachine, datastore, VMwareOperation.GetTimeout("FullClone", 3600))
        {
        }

        protected override void ValidateArguments()
        {
            base.ValidateArguments();
            if (NetworkProfileModel == null)
            {
                throw new OperationException(Resource.VNetDefNoSpecified);
            }
           
            VMwareOperation.Trace.Log("ok : ");
        }

        protected override string GetLockString()
        {
            // The lock key is the template's identifier, not the source VM's as in
            // CreateReplicaVM.
            return template.Identifier.ToString();
        }

        protected override VirtualDevice[] GetCopySrcDevices()
        {
            // Takes the master's live device list; no snapshot is involved.
            return masterVM.Device;
        }

        /// <summary>
        /// CMDB登録時のManagedStatus
        /// </summary>
        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.managed; }
        }

        /// <summary>
        /// CMDB登録時のMachineSubType
        /// </summary>
        protected override MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.fullClone; }
        }
    }
}
