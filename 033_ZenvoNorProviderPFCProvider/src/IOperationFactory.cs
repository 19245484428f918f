using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.PFCProvider
{
    /// <summary>
    /// set of factory methods that can create all operations for pf controller sub system.
    /// </summary>
    public interface IOperationFactory
    {
        /// <summary>
        /// Create the configure network operation.
        /// </summary>
        /// <param name="manager">The manager which is executing this operation.</param>
        /// <param name="machine">The machine this operation for. </param>
        /// <param name="device">The device this operation for.</param>
        /// <param name="datacenter">the datacenter this operation for.</param>
        /// <param name="profiles">The profiles this operation for.</param>
        /// <returns>A configure network operation.</returns>
        IConfigureNetwork ConfigureNetwork(
            Manager manager, 
            Machine machine, 
            NetworkDevice device, 
            PhysicalGroup datacenter,
            IList<NetworkProfile> profiles);
    }
}
