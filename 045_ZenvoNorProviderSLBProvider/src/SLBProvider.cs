namespace ZenvoNor.Provider.SLBProvider
{
    using System;
    using ZenvoNor;
    using ZenvoNor.Core;
    using ZenvoNor.Model;

    /// <summary>
    /// Defines a provider of SLB.
    /// </summary>
    [Module("SLBProvider", RequiredLicenses = OptionLicenses.EnterpriseEdition)]
    public class SLBProvider : ProviderBase, IAddManagerFactory, IModifyManagerFactory,
                               IRemoveManagerFactory, ICollectAllFactory, ICollectManagerFactory,
                               ICollectLoadBalancerFactory, IRefreshAllFactory, IRefreshHardwareFactory,
                               ICreateVSRSFactory, IDeleteVSRSFactory, IUpdateVSRSFactory,
                               ICreateVSRSBindFactory, IDeleteVSRSBindFactory, IOperationFactory
    {
        /// <summary>
        /// Determines whether the given manager is supported by this provider.
        /// </summary>
        /// <param name="manager">A manager.</param>
        /// <returns>Returns true if the given manager is supported by this provider.</returns>
        public override bool IsResponsible(Manager manager)
        {
            // A null manager is reported as not handled instead of throwing, so callers can probe
            // every provider without checking for null first.
            if (manager == null)
            {
                return false;
            }

            // Only the manager type is checked, so every SLB manager is claimed by this provider
            // whatever its host, port or version.
            return manager.Type == ManagerType.SLB;
        }

        /// <summary>
        /// Returns a new instance of IAddManager.
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <returns>IAddManger.</returns>
        public IAddManager AddManager(Manager manager)
        {
            // Each factory method returns a new operation object on every call, and nothing is
            // cached, so no state carries over between two requests.
            return new AddManager(manager);
        }

        /// <summary>
        /// Returns a new instance of IModifyManager.
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <param name="updatePassword">Whether the password is updated.</param>
        /// <returns>IModifyManager.</returns>
        public IModifyManager ModifyManager(Manager manager, bool updatePassword)
        {
            // The flag is passed through unchanged, and the operation itself decides whether the
            // stored password is rewritten.
            return new ModifyManager(manager, updatePassword);
        }

        /// <summary>
        /// Returns a new instance of IRemoveManager.
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <returns>IRemoveManager.</returns>
        public IRemoveManager RemoveManager(Manager manager)
        {
            return new RemoveManager(manager);
        }

        /// <summary>
        /// Returns a new instance of ICollectAll.
        /// </summary>
        /// <returns>ICollectAll.</returns>
        public ICollectAll CollectAll()
        {
            // CollectAll, CollectLoadBalancer and RefreshAll take no manager, so the operations
            // they return are not bound to a manager when they are created.
            return new CollectAll();
        }

        /// <summary>
        /// Returns a new instance of ICollectManager.
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <returns>ICollectManager.</returns>
        public ICollectManager CollectManager(Manager manager)
        {
            return new CollectManager(manager);
        }

        /// <summary>
        /// Returns a new instance of ICollectLoadBalancer.
        /// </summary>
        /// <returns>ICollectLoadBalancer.</returns>
        public ICollectLoadBalancer CollectLoadBalancer()
        {
            return new CollectLoadBalancer();
        }

        /// <summary>
        /// Returns a new instance of IRefreshAll.
        /// </summary>
        /// <returns>IRefreshAll.</returns>
        public IRefreshAll RefreshAll()
        {
            return new RefreshAll();
        }

        /// <summary>
        /// Returns a new instance of IRefreshHardware.
        /// </summary>
        /// <param name="device">Device model.</param>
        /// <returns>IRefreshHardware.</returns>
        public IRefreshHardware RefreshHardware(ModelBase device)
        {
            // The device is passed as the base model type, so the refresh operation receives
            // whatever model the caller supplies.
            return new RefreshHardware(device);
        }

        /// <summary>
        /// Returns a new instance of ICreateVSRS.
        /// </summary>
        /// <param name="manager">Manager model.</param>
        /// <param name="device">NetworkDevice model.</param>
        /// <param name="lbGroup">LoadBalancerGroup model.</param>
        /// <returns>ICreateVSRS</returns>
        public ICreateVSRS CreateVSRS(Manager manager, NetworkDevice device, LoadBalancerGroup lbGroup)
        {
            // The manager, device and group are handed over as given, with no null check here, so
            // any argument check has to happen inside the operation.
            return new CreateVSRS(manager, device, lbGroup);
        }

        /// <summary>
        /// Returns a new instance of IDeleteVSRS.
        /// </summary>
        /// <param name="manager">Manager model.</param>
        /// <param name="device">NetworkDevice model.</param>
        /// <param name="lbGroup">LoadBalancerGroup model.</param>
        /// <returns>IDeleteVSRS.</returns>
        public IDeleteVSRS DeleteVSRS(Manager manager, NetworkDevice device, LoadBalancerGroup lbGroup)
        {
            return new DeleteVSRS(manager, device, lbGroup);
        }

        /// <summary>
        /// Returns a new instance of IUpdateVSRS.
        /// </summary>
        /// <param name="manager">Manager model.</param>
        /// <param name="device">NetworkDevice model.</param>
        /// <param name="oldGroup">Old LoadBalancerGroup model.</param>
        /// <param name="newGroup">New LoadBalancerGroup model.</param>
        /// <returns>IUpdateVSRS.</returns>
        public IUpdateVSRS UpdateVSRS(Manager manager, NetworkDevice device, LoadBalancerGroup oldGroup, LoadBalancerGroup newGroup)
        {
            // Both the old and the new group are passed so the operation can compare them.
            // Swapping the two arguments would reverse the change.
            return new UpdateVSRS(manager, device, oldGroup, newGroup);
        }

        /// <summary>
        /// Returns a new instance of ICreateVSRSBind.
        /// </summary>
        /// <param name="manager">Manager model.</param>
        /// <param name="device">NetworkDevice model.</param>
        /// <param name="lbGroup">LoadBalancerGroup model.</param>
        /// <param name="serverDef">ServerDefinition model.</param>
        /// <param name="ipDef">IpAddressDefinition model.</param>
        /// <returns>ICreateVSRSBind.</returns>
        public ICreateVSRSBind CreateVSRSBind(Manager manager, NetworkDevice device, LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef)
        {
            // The bind operation takes the server and the address definition together, so one bind
            // joins one real server address to the group.
            return new CreateVSRSBind(manager, device, lbGroup, serverDef, ipDef);
        }

        /// <summary>
        /// Returns a new instance of IDeleteVSRSBind.
        /// </summary>
        /// <param name="manager">Manager model.</param>
        /// <param name="device">NetworkDevice model.</param>
        /// <param name="lbGroup">LoadBalancerGroup model.</param>
        /// <param name="serverDef">ServerDefinition model.</param>
        /// <param name="ipDef">IpAddressDefinition model.</param>
        /// <returns>IDeleteVSRSBind.</returns>
        public IDeleteVSRSBind DeleteVSRSBind(Manager manager, NetworkDevice device, LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef)
        {
            return new DeleteVSRSBind(manager, device, lbGroup, serverDef, ipDef);
        }
    }
}
