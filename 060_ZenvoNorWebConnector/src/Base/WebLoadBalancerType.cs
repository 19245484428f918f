/*
 * Load balancer kinds, with the plain LoadBalancer as the zero default.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebLoadBalancerType : int
    {
        LoadBalancer = 0x00,
        LinuxVirtualServer = 0x01,
        InterSecVMLB = 0x02,
    }
}
