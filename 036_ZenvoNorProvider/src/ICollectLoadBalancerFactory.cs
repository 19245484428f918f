/*
 * Parameterless factory contract that returns an ICollectLoadBalancer operation.
 */
namespace ZenvoNor.Provider
{
    public interface ICollectLoadBalancerFactory : IOperationFactory
    {
        ICollectLoadBalancer CollectLoadBalancer();
    }
}
