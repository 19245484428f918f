/*
 * Creates an IRunScenario from a manager, machine, scenario, custom profile and server group.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IRunScenarioFactory : IOperationFactory
    {
        IRunScenario RunScenario(Manager manager, Machine machine, Scenario scenario, CustomProfile customProfile, ServerGroup serverGroup);
    }
}
