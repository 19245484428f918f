/*
 * Operation contract exposing a network device, a load balancer group, a server definition and an
 * IP address definition.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateVSRSBind : IOperation
    {
        NetworkDevice NetworkDevice { get; }

        LoadBalancerGroup LoadBalancerGroup { get; }

        ServerDefinition ServerDefinition { get; }

        IpAddressDefinition IpAddressDefinition { get; }
    }
}
