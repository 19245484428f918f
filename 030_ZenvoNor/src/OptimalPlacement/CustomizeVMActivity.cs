using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// Applies a group's definition and profile to a virtual machine through the customize part.
    /// </summary>
    public class CustomizeVMActivity : MachineActivity<CustomizeVirtualMachine>
    {
        public CustomizeVMActivity(Machine vm, ServerGroup serverGroup, ServerDefinition serverDefinition, MachineProfile machineProfile, List<string> warningMessages, DiskPartition[] rdmStorages, DiskVolume[] rdmVolumes)
            : base(CustomizeVirtualMachine.VM)
        {
            this[CustomizeVirtualMachine.VM] = vm;
            this[CustomizeVirtualMachine.SERVERGROUP] = serverGroup;
            this[CustomizeVirtualMachine.SERVERDEFINITION] = serverDefinition;
            this[CustomizeVirtualMachine.MACHINEPROFILE] = machineProfile;
            this[CustomizeVirtualMachine.WARNINGMESSAGES] = warningMessages;
            Label = string.Format("customize:{0}", vm.Name);
        }
    }
}
