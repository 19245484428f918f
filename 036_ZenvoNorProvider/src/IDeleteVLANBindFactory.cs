/*
 * Factory contract with ICreateVLANBindFactory's parameter list, returning an IDeleteVLANBind
 * instead.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteVLANBindFactory : IOperationFactory
    {
        IDeleteVLANBind DeleteVLANBind(Manager manager, NetworkDevice device, DeviceVlan vlan, DevicePort port);
    }
}
