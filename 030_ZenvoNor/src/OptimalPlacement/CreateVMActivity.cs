using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// Creates a virtual machine from templates on the chosen host and datastore through the create part.
    /// </summary>
    public class CreateVMActivity : MachineActivity<CreateVirtualMachine>, ICreateMachineActivity
    {
        private Machine vm;

        public CreateVMActivity(Machine vm, string alternativeVMName, Manager host, DiskPartition storage, Scenario[] templates, ScenarioImage[] images, ServerGroup serverGroup, ServerDefinition serverDefinition, MachineProfile machineProfile, bool autoOn, CostReservationTicket reservedTicket, DiskPartition[] rdmStorages, DiskVolume[] rdmVolumes)
        {
            this.vm = vm;
            this[CreateVirtualMachine.TARGET_VM] = vm;
            this[CreateVirtualMachine.ALTERNATIVE_VMNAME] = alternativeVMName;
            this[CreateVirtualMachine.TARGET_VMS] = host;
            this[CreateVirtualMachine.TARGET_DATASTORE] = storage;
            this[CreateVirtualMachine.TARGET_TEMPLATE_LIST] = templates;
            this[CreateVirtualMachine.TARGETIMAGES] = images;
            this[CreateVirtualMachine.SERVER_GROUP] = serverGroup;
            this[CreateVirtualMachine.TARGET_SERVERDEFINITION] = serverDefinition;
            this[CreateVirtualMachine.MACHINEPROFILE] = machineProfile;
            this[CreateVirtualMachine.AUTO_ON] = autoOn;
            this[CreateVirtualMachine.keyCostReservationTicket] = reservedTicket;
            Label = string.Format("create:{0}-->{1}", vm.Name, host.HostName);
        }

        public override void Refresh(Dictionary<Guid, object> reliable)
        {
            vm = RefreshParameter<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(CreateVirtualMachine.TARGET_VM, vm, reliable);
        }

        protected override void PreProcess()
        {
            ChangeExecuteStatusOnStart(vm);
        }

        protected override void PostProcess(bool canceled, Exception exception)
        {
            ChangeExecuteStatusOnEnd(vm, canceled, exception);
        }

        /// <summary>The machine the part created (its return value).</summary>
        public Machine CreatedMachine
        {
            get { return this[CreateVirtualMachine.INSTANCE_VM] as Machine; }
        }
    }
}
