/*
 * Factory contract building an IDeleteVSRS from a manager, a network device and a group.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteVSRSFactory : IOperationFactory
    {
        IDeleteVSRS DeleteVSRS(Manager manager, NetworkDevice device, LoadBalancerGroup group);
    }
}
