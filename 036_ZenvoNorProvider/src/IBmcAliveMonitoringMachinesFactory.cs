/*
 * Factory contract with IAliveMonitoringMachinesFactory's parameters, returning an
 * IBmcAliveMonitoringMachines instead.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IBmcAliveMonitoringMachinesFactory : IOperationFactory
    {
        IBmcAliveMonitoringMachines BmcAliveMonitoringMachines(Machine[] machines, AliveMonitoringTargetType targetType);
    }
}
