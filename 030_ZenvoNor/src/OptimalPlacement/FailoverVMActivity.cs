using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// Moves a virtual machine off its failed host to one of the given hosts through the migrate part.
    /// </summary>
    public class FailoverVMActivity : MachineActivity<MigrateVirtualMachine>
    {
        public FailoverVMActivity(Machine vm, Manager[] hosts, bool autoOn)
            : base(MigrateVirtualMachine.TARGET_VM)
        {
            this[MigrateVirtualMachine.TARGET_VM] = vm;
            this[MigrateVirtualMachine.TARGET_VMS_LIST] = hosts;
            this[MigrateVirtualMachine.ISFAILOVER] = true;
            this[MigrateVirtualMachine.AUTO_ON] = autoOn;
            Label = string.Format("failover:{0}-->{1}", vm.Name, string.Join(",", hosts.Select(h => h.HostName)));
        }
    }
}
