/*
 * Standalone ESX variant of network configuration that talks to the host itself through
 * VmServerManager instead of the base manager. After the base class configures the network,
 * WriteCMDB rescans the host and writes a VM-server record rebuilt from it to CMDB.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "VM", Justification = "Reviewed.")]
    public class ConfigureNetwork : ConfigureNetworkBase
    {
        /// <summary>Test purpose</summary>
        [SuppressMessage("Microsoft.Maintainability", "CS1635:SA1635#Cannot check for documentation headers within an element with conditional directives. : Cannot check for documentation for element 'ConfigureNetwork', due to conditional directives in its file.", Justification = "Reviewed.")]
        internal ConfigureNetwork(Manager manager, Manager vmServerManager, Machine vmServerMachine, NetworkDevice networkDevice, PhysicalGroup datacenter, IList<NetworkProfile> networkProfiles)
            : base(manager, vmServerManager, vmServerMachine, networkDevice, datacenter, networkProfiles, VMwareOperation.GetTimeout("ConfigureNetwork", 600))
        {
        }

        /// <summary>
        /// Gets connection to manager of this operation.
        /// </summary>
        protected override void GetConnection()
        {
            // Sets the base class's conn field, so every later call in the configuration goes
            // directly to the ESX host.
            conn = GetConnection(VmServerManager);
        }

        /// <summary>
        /// The previous implementation of the esx was not to update the host information and Provide Common.
        /// </summary>
        protected override void WriteCMDB()
        {
            // Get it again.
            targetHost.Scan(true, false);
            // The host is scanned again first so the conversion reads the configuration that was
            // just applied.
            VMServerMachineStructure newEsx = null;
            using (new Logger.LevelShift(1))
            {
                // The log level shift applies only to the conversion inside the using block.
                newEsx = VMwareHostMachine.Convert(targetHost, VmServerManager, true, new HostSystemCollectData());
            }
            // Writes the rebuilt host structure onto the VM server's Machine record and reports
            // messages through NotifyMessage.
            CmdbUtility.UpdateVMServer(Machine, newEsx, true, false, this.NotifyMessage);
        }
    }
}
