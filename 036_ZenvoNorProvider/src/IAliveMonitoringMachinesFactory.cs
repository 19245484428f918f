/*
 * Factory contract building an IAliveMonitoringMachines from a machine array and a target type,
 * with no Manager parameter.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IAliveMonitoringMachinesFactory : IOperationFactory
    {
        IAliveMonitoringMachines AliveMonitoringMachines(Machine[] machines, AliveMonitoringTargetType targetType);
    }
}
