/*
 * Operation contract exposing a network device and a load balancer group.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateVSRS : IOperation
    {
        NetworkDevice NetworkDevice { get; }

        LoadBalancerGroup LoadBalancerGroup { get; }
    }
}
