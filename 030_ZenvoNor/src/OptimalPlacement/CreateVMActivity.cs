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
        public CreateVMActivity(Machine vm, string alternativeVMName, Manager host, DiskPartition storage, Scenario[] templates, ScenarioImage[] images, ServerGroup serverGroup, ServerDefinition serverDefinition, MachineProfile machineProfile, bool autoOn, CostReservationTicket reservedTicket, DiskPartition[] rdmStorages, DiskVolume[] rdmVolumes)
            : base(CreateVirtualMachine.TARGET_VM)
        {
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

        /// <summary>The machine the part created (its return value).</summary>
        public Machine CreatedMachine
        {
            get { return this[CreateVirtualMachine.INSTANCE_VM] as Machine; }
        }
    }
}
