/*
 * Parameterless factory contract that returns an ICollectFirewall operation.
 */
namespace ZenvoNor.Provider
{
    public interface ICollectFirewallFactory : IOperationFactory
    {
        ICollectFirewall CollectFirewall();
    }
}
