/*
 * Factory contract with ICreateVSRSBindFactory's parameter list, returning an IDeleteVSRSBind
 * instead.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteVSRSBindFactory : IOperationFactory
    {
        IDeleteVSRSBind DeleteVSRSBind(Manager manager, NetworkDevice device, LoadBalancerGroup group,  ServerDefinition server, IpAddressDefinition ip);
    }
}
