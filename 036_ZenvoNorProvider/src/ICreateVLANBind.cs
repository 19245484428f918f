/*
 * Operation contract exposing a network device, a device VLAN and a device port, all read-only.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateVLANBind : IOperation
    {
        NetworkDevice NetworkDevice { get; }
        DeviceVlan DeviceVlan { get; }
        DevicePort DevicePort { get; }
    }
}
