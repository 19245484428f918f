namespace ZenvoNor.Provider.VCNSProvider
{
    using System;
    using System.Collections.Generic;

    using ZenvoNor;
    using ZenvoNor.Core;
    using ZenvoNor.Model;
    using ZenvoNor.Provider.VCNSProvider.Operation.Collect;
    using ZenvoNor.Provider.VCNSProvider.Operation.SubSystem;

    using ZenvoNor.Provider.VCNSProvider.Operation.VXLAN;

    /// <summary>
    /// Represents the VCNS provider module.
    /// </summary>
    [Module("VCNSProvider", RequiredLicenses = OptionLicenses.Kaiten)]
    public class VCNSProvider : ProviderBase, IAddManagerFactory, IModifyManagerFactory, IRemoveManagerFactory, ICollectAllFactory, ICollectManagerFactory, IRefreshAllFactory, IRefreshHardwareFactory, IConfigureNetworkFactory
    {
        #region ProviderBase 멤버

        /// <summary>
        /// Check Target Manager Type.
        /// </summary>
        /// <param name="manager">Target Manager.</param>
        /// <returns>
        /// Return True or False.
        /// True = It is VCNS Provider Type., False = It is not VCNS Provider Type.
        /// </returns>
        public override bool IsResponsible(Manager manager)
        {
            // A null manager is never handled by this provider, so no exception is raised here.
            if (manager == null)
            {
                return false;
            }

            // Only managers of type VCNS are routed to this provider.
            return manager.Type == ManagerType.VCNS;
        }

        #endregion

        #region Factories

        #region IAddManagerFactory 멤버

        /// <summary>
        /// Add Manager Class Instance.
        /// </summary>
        /// <param name="manager">Target Manager.</param>
        /// <returns>Operation instance.</returns>
        public IAddManager AddManager(Manager manager)
        {
            // Each call returns a new operation instance; the factories hold no state.
            return new AddManager(manager);
        }

        #endregion

        #region IModifyManagerFactory 멤버

        /// <summary>
        /// Modify Management Class Instance.
        /// </summary>
        /// <param name="manager">Target Manager.</param>
        /// <param name="updatePassword">Is it necessary or not for password updating?.</param>
        /// <returns>Operation instance.</returns>
        public IModifyManager ModifyManager(Manager manager, bool updatePassword)
        {
            // Whether the stored password is rewritten depends on the flag passed through here.
            return new ModifyManager(manager, updatePassword);
        }

        #endregion

        #region IRemoveManagerFactory 멤버

        /// <summary>
        /// Remove Management Class Instance.
        /// </summary>
        /// <param name="manager">Target Manager.</param>
        /// <returns>Operation instance.</returns>
        public IRemoveManager RemoveManager(Manager manager)
        {
            return new RemoveManager(manager);
        }

        #endregion

        #region ICollectAllFactory 멤버

        /// <summary>
        /// Collect All Operation Class Instance.
        /// </summary>
        /// <returns>Operation instance.</returns>
        public ICollectAll CollectAll()
        {
            return new CollectAll();
        }

        #endregion

        #region ICollectManagerFactory 멤버

        /// <summary>
        /// Collect Manager Operation Class Instance.
        /// </summary>
        /// <param name="manager">Target Manager.</param>
        /// <returns>Operation instance.</returns>
        public ICollectManager CollectManager(Manager manager)
        {
            // The provider-level collect passes true for the second flag, while ConfigureNetwork
            // passes false for it when it collects after changing wires.
            return new CollectManager(manager, true, true);
        }

        #endregion

        #region IRefreshAllFactory 멤버

        /// <summary>
        /// Refresh All Operation Class Instance.
        /// </summary>
        /// <returns>Operation instance.</returns>
        public IRefreshAll RefreshAll()
        {
            return new RefreshAll();
        }

        #endregion

        #region IRefreshHardwareFactory 멤버

        /// <summary>
        /// Refresh Hardware Operation Class Instance.
        /// </summary>
        /// <param name="hardware">Target Hardware Object.</param>
        /// <returns>Operation instance.</returns>
        public IRefreshHardware RefreshHardware(ZenvoNor.Model.ModelBase hardware)
        {
            // The hardware object is passed as the base model type, so any model kind can reach
            // this operation.
            return new RefreshHardware(hardware);
        }
        #endregion

        #region IConfigureNetworkFactory 멤버

        /// <summary>
        /// Create  Configure Network Opeartion Class Instiance.
        /// </summary>
        /// <param name="manager">Target Manager Object.</param>
        /// <param name="machine">Target Virtual Machine Object.</param>
        /// <param name="device">Target NetworkDevice Object.</param>
        /// <param name="datacenter">Target Datacenter Object.</param>
        /// <param name="profiles">Target NetworkProfile Objectt.</param>
        /// <returns>Target Manager Instance.</returns>
        public IConfigureNetwork ConfigureNetwork(Manager manager, Machine machine, NetworkDevice device, PhysicalGroup datacenter, IList<NetworkProfile> profiles)
        {
            // Machine and device are forwarded but not kept by ConfigureNetwork.
            return new ConfigureNetwork(manager, machine, device, datacenter, profiles);
        }
        #endregion

        #endregion
    }
}
