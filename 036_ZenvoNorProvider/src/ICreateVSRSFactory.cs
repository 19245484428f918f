/*
 * Factory contract building an ICreateVSRS from a manager, a network device and a load balancer
 * group.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateVSRSFactory : IOperationFactory
    {
        ICreateVSRS CreateVSRS(Manager manager, NetworkDevice device, LoadBalancerGroup group);
    }
}
