/*
 * Factory contract building an ICreateVSRSBind from a manager, a device, a group, a server and an
 * IP definition.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateVSRSBindFactory : IOperationFactory
    {
        ICreateVSRSBind CreateVSRSBind(Manager manager, NetworkDevice device, LoadBalancerGroup group, ServerDefinition server, IpAddressDefinition ip);
    }
}
