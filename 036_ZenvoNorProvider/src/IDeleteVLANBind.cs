/*
 * Has the same members as ICreateVLANBind: a network device, a device VLAN and a device port.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteVLANBind : IOperation
    {
        NetworkDevice NetworkDevice { get; }
        DeviceVlan DeviceVlan { get; }
        DevicePort DevicePort { get; }
    }
}
