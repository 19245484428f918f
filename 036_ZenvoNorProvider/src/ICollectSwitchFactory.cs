/*
 * Parameterless factory contract that returns an ICollectSwitch operation.
 */
namespace ZenvoNor.Provider
{
    public interface ICollectSwitchFactory : IOperationFactory
    {
        ICollectSwitch CollectSwitch();
    }
}
