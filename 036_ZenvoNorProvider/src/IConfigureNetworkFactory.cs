/*
 * Factory contract building an IConfigureNetwork from a manager plus a machine, a device, a
 * datacenter and a profile list.
 */
using System.Collections.Generic;
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IConfigureNetworkFactory : IOperationFactory
    {
        IConfigureNetwork ConfigureNetwork(Manager manager, Machine machine, NetworkDevice networkDevice, PhysicalGroup datacenter, IList<NetworkProfile> networkProfiles);
    }
}
