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
        private Machine vm;

        public ReconstructVMActivity(Machine vm, ReconstructRequestType type, bool force, MachineProfile machineProfile, List<string> warningMessages, DiskPartition[] rdmStorages, DiskVolume[] rdmVolumes)
        {
            this.vm = vm;
            this[ReconstructVirtualMachine.VM] = vm;
            this[ReconstructVirtualMachine.TYPE] = type;
            this[ReconstructVirtualMachine.FORCE] = force;
            this[ReconstructVirtualMachine.MACHINEPROFILE] = machineProfile;
            this[ReconstructVirtualMachine.WARNINGMESSAGES] = warningMessages;
            Label = string.Format("reconstruct:{0}", vm.Name);
        }

        public override void Refresh(Dictionary<Guid, object> reliable)
        {
            vm = RefreshParameter<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(ReconstructVirtualMachine.VM, vm, reliable);
        }

        protected override void PreProcess()
        {
            ChangeExecuteStatusOnStart(vm);
        }

        protected override void PostProcess(bool canceled, Exception exception)
        {
            ChangeExecuteStatusOnEnd(vm, canceled, exception);
        }
    }
}
