/*
 * Has the same members as ICreateVSRS: a network device and a load balancer group.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteVSRS : IOperation
    {
        NetworkDevice NetworkDevice { get; }

        LoadBalancerGroup LoadBalancerGroup { get; }
    }
}
