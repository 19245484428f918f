/*
 * Operation contract exposing only a ScenarioType value, read-only.
 */
namespace ZenvoNor.Provider
{
    public interface ICollectSoftware : IOperation
    {
        ScenarioType ScenarioType { get; }
    }
}
