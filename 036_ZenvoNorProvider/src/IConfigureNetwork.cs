/*
 * Operation contract exposing a machine, network device, datacenter and network profile list; only
 * getters are declared.
 */
using System.Collections.Generic;
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IConfigureNetwork : IOperation
    {
        Machine Machine { get; }
        NetworkDevice NetworkDevice { get; }
        PhysicalGroup Datacenter { get; }
        IList<NetworkProfile> NetworkProfiles { get; }
    }
}
