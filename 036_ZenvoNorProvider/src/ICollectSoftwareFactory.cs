/*
 * Factory contract building an ICollectSoftware from a ScenarioType, with no Manager argument.
 */
using ZenvoNor.Provider;

namespace ZenvoNor.Provider
{
    public interface ICollectSoftwareFactory : IOperationFactory
    {
        ICollectSoftware CollectSoftware(ScenarioType scenarioType);
    }
}
