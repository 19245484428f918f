/*
 * Assembles a Hyper-V host machine from its scope: the machine model, the installed OS, the parts
 * group and the host's VM-server manager. That manager in turn holds the virtual switches and any
 * VMs passed in.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVHostMachine : VMServerMachineStructure
    {
        private HyperVHostMachine(Machine model)
            : base(model)
        { }
        internal static HyperVHostMachine Convert(Manager vmServerManager, HyperVScope scope, Dictionary<System.Guid, HyperVVM> vmlist)
        {
            Logger.Trace.Log("Convert Start: {0}", vmServerManager.HostName);
            Machine machine = Converter.ToMachine(scope);
            HyperVHostMachine structure = new HyperVHostMachine(machine);
            structure.InstalledSoftware = HyperVInstalledSoftware.Convert(scope);
            structure.PartsGroup = HyperVPartsGroup.Convert(scope);
            structure.VMServerManager = HyperVHostManager.Convert(scope, vmServerManager, vmlist);
            Logger.Trace.Log("Convert End: {0}", vmServerManager.HostName);
            return structure;
        }
        internal static HyperVHostMachine Convert(HyperVScope scope)
        {
            // This overload serves cluster nodes. It builds the manager model from the scope's own
            // host name and passes no VM list, so the resulting manager has switches but no VMs.
            Manager vmServerManager = Converter.ToManager(scope, scope.Manager.HostName);
            return Convert(vmServerManager, scope, null);
        }
    }
}
