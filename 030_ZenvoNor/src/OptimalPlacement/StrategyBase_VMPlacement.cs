/*
 * Base for VM placement strategies over an IEngine_VMPlacement engine: subclasses decide which VMs
 * are targets and which hosts are destinations, reserved resources count by default, and CanStart
 * accepts every host.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement
{
    abstract class StrategyBase_VMPlacement<T> : StrategyBase<T>
        where T : IEngine_VMPlacement
    {
        abstract internal bool IsTarget(VirtualMachinePerformance vmPerf);

        abstract internal bool IsDestination(HostMachinePerformance hostPerf);

        protected StrategyBase_VMPlacement()
            : base()
        {
            this.UseReservedResources = true;
        }

        internal virtual bool CanStart(HostMachinePerformance hostPerf)
        {
            return true;
        }
    }
}
