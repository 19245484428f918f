/*
 * Checks requested VM changes on a standalone ESX host and rejects any NIC add while the VM is
 * powered off; this override checks nothing else.
 */
using System;
using ZenvoNor.Provider.VM.VMware;
using ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// VMwareのVM変更処理クラス。
    /// </summary>
    public class ModifyVM : ModifyVMBase
    {
        public ModifyVM(Manager manager, Machine machine, MachineProfile machineProfile)
            : base(manager, machine, machineProfile, VMwareOperation.GetTimeout("Modify", 320))
        {
        }

        /// <summary>
        /// A null profile means there is nothing to check. A single Add network request on a
        /// powered-off VM throws before any change is made.
        /// </summary>
        protected override void ChangeMachineProfile()
        {
            if (MachineProfile == null)
                return;
            foreach (NetworkProfile networkProfile in MachineProfile.NetworkProfiles)
            {
                if (targetVM.PowerState == VirtualMachinePowerState.poweredOff &&
                    Object.Equals(networkProfile.Request, ProfileRequest.Add))
                {
                    throw new OperationException(Resource.NotSupportedColdAddNic);
                }
            }
        }
    }
}
