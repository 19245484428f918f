/*
 * Builds the VM-server manager of a host. Convert first fills the manager model from the scope.
 * Setup then adds one virtual switch per switch record and one VM machine per entry in the VM
 * list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVHostManager : VMServerManagerStructure
    {
        private HyperVHostManager(Manager model)
            : base(model)
        { }
        internal static HyperVHostManager Convert(HyperVScope scope, Manager vmServerManager, Dictionary<System.Guid, HyperVVM> vmlist)
        {
            Logger.TraceAll.Log("start");
            // The manager model is filled in before it is wrapped, and the wrapper receives that
            // same instance.
            Converter.SetHostManager(vmServerManager, scope);
            HyperVHostManager self = new HyperVHostManager(vmServerManager);
            return Setup(scope, vmlist, self);
        }
        private static HyperVHostManager Setup(HyperVScope scope, Dictionary<System.Guid, HyperVVM> vmlist, HyperVHostManager self)
        {
            // A null switch list adds no switches.
            if (scope.VirtualSwitchData != null)
            {
                foreach (VirtualSwitchData vs in scope.VirtualSwitchData)
                {
                    self.VirtualSwitchCollection.Add(HyperVVirtualSwitch.Convert(vs));
                }
            }
            // A null VM list, as both shown callers of HyperVHostMachine pass, yields a manager
            // with no VMs. A VM that fails to convert is logged with its element name and left
            // out, while a thread abort is rethrown.
            if (vmlist != null)
            {
                foreach (HyperVVM vm in vmlist.Values)
                {
                    try
                    {
                        self.VMCollection.Add(HyperVVMMachine.Convert(vm));
                    }
                    catch (System.Threading.ThreadAbortException) { throw; }
                    catch (Exception e)
                    {
                        Logger.Warning.Log("VM({0}) not converted: {1}", vm.ElementName, e.Message);
                    }
                }
            }
            return self;
        }
    }
}
