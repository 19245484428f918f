using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// Reconstructs (or re-applies the profile of) a virtual machine through the reconstruct part.
    /// </summary>
    public class ReconstructVMActivity : MachineActivity<ReconstructVirtualMachine>
    {
        public ReconstructVMActivity(Machine vm, ReconstructRequestType type, bool force, MachineProfile machineProfile, List<string> warningMessages, DiskPartition[] rdmStorages, DiskVolume[] rdmVolumes)
            : base(ReconstructVirtualMachine.VM)
        {
            this[ReconstructVirtualMachine.VM] = vm;
            this[ReconstructVirtualMachine.TYPE] = type;
            this[ReconstructVirtualMachine.FORCE] = force;
            this[ReconstructVirtualMachine.MACHINEPROFILE] = machineProfile;
            this[ReconstructVirtualMachine.WARNINGMESSAGES] = warningMessages;
            Label = string.Format("reconstruct:{0}", vm.Name);
        }
    }
}
