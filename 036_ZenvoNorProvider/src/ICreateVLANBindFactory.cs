/*
 * Factory contract building an ICreateVLANBind from a manager, a network device, a VLAN and a
 * port.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateVLANBindFactory : IOperationFactory
    {
        ICreateVLANBind CreateVLANBind(Manager manager, NetworkDevice device, DeviceVlan vlan, DevicePort port);
    }
}
