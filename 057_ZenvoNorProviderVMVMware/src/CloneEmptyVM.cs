/*
 * Creates a new, empty and unregistered VM from a source VM's hardware profile by customising the
 * creation steps of CreateFromVMScenario. A network profile is required. GetVirtualMachineConfig
 * builds confSpec and checks its port groups. PreWriteCMDB then reads confSpec.firmware: for EFI
 * guests it makes the first NIC the only boot device, and otherwise it copies the source VM's
 * NVRAM to the new VM. A powered-on source VM is only logged and does not stop the operation.
 */
using System;

using ZenvoNor.Model;


using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class CloneEmptyVM : CreateFromVMScenario, ICloneEmptyVM
    {
        /// <summary>
        /// Handed to VMwareOperation.GetTimeout together with the "CloneEmptyVM" key when the base
        /// operation is constructed.
        /// </summary>
        private const int TIMEOUT = 1800;
        /// <summary>
        /// Static, so NVRAM copies are serialised across every CloneEmptyVM instance in the
        /// process, not just within one operation.
        /// </summary>
        private static object LockCopyNVRAM = new object();

        protected override string OperationName { get { return "HW Profile Clone"; } }

        // Constructors
        public CloneEmptyVM(Manager manager,
            Machine VM, Scenario Template, Machine SourceVM, MachineProfile machineProfile,
            Manager VMServerManager, Machine VMServerMachine, DiskPartition datastore)
            : base(manager, VM, Template, SourceVM, machineProfile, null,
            VMServerManager, VMServerMachine, datastore,
            VMwareOperation.GetTimeout("CloneEmptyVM", TIMEOUT))
        {
        }

        protected override void ValidateArguments()
        {
            base.ValidateArguments();

            // A missing network profile stops the operation before any VM is created.
            if (NetworkProfileModel == null)
            {
                throw new OperationException(Resource.VNetDefNoSpecified);
            }

            VMwareOperation.Trace.Log("ok : ");
        }

        protected override void CheckSourceVMState()
        {
            if (masterVM.PowerState == VirtualMachinePowerState.poweredOn)
            {
                VMwareOperation.Verbose.Log(String.Format(Resource.VMPowerStatusOn, sourceVM.Name));
            }
        }

        protected override void PreWriteCMDB()
        {
            // If the guest os firmware is efi, can not copy NVRAM
            if (VMwareEnum.ConvertToGuestOsDescriptorFirmwareType(confSpec.firmware) == GuestOsDescriptorFirmwareType.efi)
            {
                // EFI guests get no NVRAM copy; returning here skips the locked copy below
                // entirely.
                ChangeBootOrderToNicFirst();
                return;
            }

            // sequential execution to copy NVRAM
            lock (LockCopyNVRAM)
            {
                string msg = String.Format(Resource.StartCopyNVRAM, masterVM.Name, createdVM.Name);
                NotifyMessage(msg);
                VMwareOperation.Trace.Log(msg);
                FileManagerUtils fmu = new FileManagerUtils(new FileManager(dstConn, dstConn.ServiceContent.fileManager));
                // WaitFor blocks until the copy task ends, so the lock is held for the whole copy
                // and the next instance waiting on it starts only afterwards.
                Task task = fmu.CopyNVRAM(masterVM, createdVM);
                WaitFor(task);
            }
        }

        protected override void GetVirtualMachineConfig()
        {
            string msg = String.Format(Resource.StartCreateVMConfig, vm.Name);
            NotifyMessage(msg);
            VMwareOperation.Trace.Log(msg);

            // The spec is stored in confSpec, the field PreWriteCMDB later reads for the firmware
            // type; in this class it is set only here.
            confSpec = GetConfigSpec(false);
            CheckExistPortGroup(confSpec);
        }

        // Change boot order to nic first
        private void ChangeBootOrderToNicFirst()
        {
            VirtualEthernetCard[] selectvec = createdVM.GetVirtualDevicesWithoutSnapshot<VirtualEthernetCard>();
            // Sorting by VirtualEthernetCardObject.SortKey makes the choice repeatable: element 0
            // after sorting is the NIC put in the boot order.
            Array.Sort(selectvec, VirtualEthernetCardObject.SortKey());
            // With no NICs the VM's boot options are left untouched and no reconfigure task is
            // started.
            if (selectvec.Length == 0)
            {
                return;
            }

            VirtualMachineBootOptionsBootableEthernetDevice temp = new VirtualMachineBootOptionsBootableEthernetDevice();
            temp.deviceKey = selectvec[0].key;
            VirtualMachineConfigSpec ac = new VirtualMachineConfigSpec();
            ac.bootOptions = new VirtualMachineBootOptions();
            // The boot order holds exactly one entry, so only that NIC is listed as a boot device.
            ac.bootOptions.bootOrder = new VirtualMachineBootOptionsBootableDevice[1] { temp };
            WaitFor(createdVM.Reconfig(ac));
        }

        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.UNREGISTERED; }
        }

        protected override MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.EMPTY_VM; }
        }
    }
}
