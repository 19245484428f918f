/*
 * Performs a full clone through CloneAndCustomize. This class supplies only the source machine
 * lookup and the managed status and subtype recorded for the result. The timeout is read under
 * "FullClone" with 3600 passed as the second value.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    public class DiskCloneVM : CloneAndCustomize, IFullCloneVM
    {
        protected override string OperationName
        {
            get { return "Disk Clone"; }
        }

        public ZenvoNor.Model.Machine SourceVM
        {
            get { return sourceVM; }
        }

        /// <summary>
        /// Returned by the SourceVM property, which FindMasterVirtualMachine uses to find the
        /// master on conn.
        /// </summary>
        protected ZenvoNor.Model.Machine sourceVM;

        public DiskCloneVM(Manager manager, Machine vm, Scenario template, Machine SourceVM,
            MachineProfile machineProfile, CustomProfile customProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore) :
                base(manager, vm, template, machineProfile, customProfile, vmServerManager, vmServerMachine, datastore, false, VMwareOperation.GetTimeout("FullClone", 3600))
        {
            this.sourceVM = SourceVM;
        }

        protected override VirtualMachine FindMasterVirtualMachine()
        {
            return FindVirtualMachine(conn, SourceVM);
        }

        protected override ZenvoNor.ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.ManagedOnly; } //, SourceVM's ManagedStatus = ManagedOnly or Managed
        }

        protected override ZenvoNor.MachineSubType MachineMachineSubType
        {
            // Recorded as FULL_CLONE_VM, the same subtype FullCloneVM records.
            get { return MachineSubType.FULL_CLONE_VM; }
        }
    }
}
