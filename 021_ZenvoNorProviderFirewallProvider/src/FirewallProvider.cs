/*
 * Registers the firewall provider module at Professional license level and hands out a new
 * operation object for each collect, refresh, firewall collection or network configuration call.
 * One placeholder Manager is built in the constructor and passed to every network configuration
 * operation.
 */
namespace ZenvoNor.Provider.FirewallProvider
{
    using System;
    using System.Collections.Generic;

    using ZenvoNor.Core;
    using ZenvoNor.Model;
    using ZenvoNor.Provider.FirewallProvider.Operation;

    [Module("FirewallProvider", RequiredLicenses = OptionLicenses.Professional)]
    public class FirewallProvider : ManagerlessProviderBase, ICollectAllFactory, IRefreshAllFactory,
        ICollectFirewallFactory, IConfigureNetworkFactory
    {
        private Manager dummyManager;

        public FirewallProvider()
        {
            dummyManager = new Manager();
            dummyManager.Type = ManagerType.Firewall;
            dummyManager.ProductName = "Firewall Management";
        }

        public ICollectAll CollectAll()
        {
            return new Operation.CollectAll();
        }

        public IRefreshAll RefreshAll()
        {
            return new Operation.RefreshAll();
        }

        public ICollectFirewall CollectFirewall()
        {
            return new Operation.CollectFirewall();
        }

        /// <summary>
        /// Returns null for a missing or non-firewall device, so callers must check for it.
        /// Otherwise the caller's manager, machine and datacenter are ignored, and the operation
        /// gets the provider's own Manager with a null machine and datacenter.
        /// </summary>
        public IConfigureNetwork ConfigureNetwork(Manager manager, Machine machine, NetworkDevice device,
            PhysicalGroup datacenter, IList<NetworkProfile> profiles)
        {
            if (device == null ||
                device.Type != NetworkDeviceType.Firewall)
            {
                return null;
            }

            return new Operation.ConfigureNetwork(dummyManager, null, device, null, profiles);
        }
    }
}
