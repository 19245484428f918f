/*
 * Updates an existing network record and replaces its dependent records from the caller's
 * NetworkSetting: VLAN definitions, IP address pools (through NetworkUtility), firewall settings,
 * the virtual tenant network setting, router definitions and keyword tags. ValidateParameter
 * checks the input's shape. InvokeImpl then takes a process-wide monitor, reads the network,
 * reserves it with LockResource and applies every change in one transaction that is committed at
 * the end. Nested finally blocks release the reservation and then the monitor. The private helpers
 * share that session and the updateNetworkSetting field, and each deletes its old records before
 * creating new ones, so the input always describes the complete new state.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// OperationContract class that updates the network setting.
    /// </summary>
    class UpdateNetworkSetting : OperationContract<NetworkSetting>
    {
        /// <summary>
        /// Caller-supplied setting; the helpers read FirewallSettings, VirtualTenantNetworkSetting
        /// and RouterDefinitions from it, and it is also the value InvokeImpl returns.
        /// </summary>
        private NetworkSetting updateNetworkSetting;
        /// <summary>
        /// Source text for the network's tags; a null or empty value leaves the network with no
        /// tags, because the old tags are deleted regardless.
        /// </summary>
        private string keyword;

        /// <summary>
        /// Condition under which operation can be performed.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.SystemAdministrator; }      
        }
        
        /// <summary>
        /// Gets if the operation should be logged.
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// Constructs the instance.
        /// </summary>
        /// <param name="networkSetting">the network setting.</param>
        /// <param name="tag">The keyword of a network.</param>
        public UpdateNetworkSetting(NetworkSetting networkSetting, string tag)
        {
            updateNetworkSetting = networkSetting;
            keyword = tag;
        }

        /// <summary>
        /// Validate input parameter.
        /// </summary>
        protected override void ValidateParameter()
        {
            // Each null check comes before the next check dereferences the object, so a missing
            // setting or network is reported as an ArgumentException rather than a
            // NullReferenceException.
            if (updateNetworkSetting == null)
            {
                throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                                                                    "NetworkSetting"));
            }
            if (updateNetworkSetting.Network == null)
            {
                throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                                                                    "Network"));
            }
            // When the name is null or empty, the message names the field "Name" instead of
            // printing the empty value.
            if (!Utility.StringChecke(Utility.StringCheckType.NetworkName, updateNetworkSetting.Network.Name))
            {
                throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessage,
                                                                    String.IsNullOrEmpty(updateNetworkSetting.Network.Name) ? "Name" : updateNetworkSetting.Network.Name));
            }
            // With a VTN setting and no VTN name given, the network name must also pass the
            // VtnName check; a failure is reported with the too-long message.
            if (updateNetworkSetting.ExistVTNSetting)
            {
                if (String.IsNullOrEmpty(updateNetworkSetting.VirtualTenantNetworkSetting.VirtualTenantNetworkName)
                    && !Utility.StringChecke(Utility.StringCheckType.VtnName, updateNetworkSetting.Network.Name))
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageDataIsTooLong,
                                                                        String.IsNullOrEmpty(updateNetworkSetting.Network.Name) ? "Name" : updateNetworkSetting.Network.Name));
                }
            }
        }

        /// <summary>
        /// Invokes the implemenation that updates specified vlan definition, virtual tenant network setting and firewall setting.
        /// </summary>
        /// <returns>The updated network setting information.</returns>
        protected override NetworkSetting InvokeImpl()
        {
            // Monitor.Enter sets lockTaken only once the lock is acquired, so the outer finally
            // exits the monitor only when it is actually held.
            bool lockTaken = false;
            // Starts as null so that the inner finally can still call UnlockResource when an
            // exception occurs before LockResource returns.
            Model.Reservation[] objectIds = null;
            try
            {
                // Locking on the UniversalConnectorServer type object serializes this update
                // against any other code in the process that locks on the same object.
                System.Threading.Monitor.Enter(typeof(UniversalConnectorServer), ref lockTaken);

                objectIds = null;
                try
                {
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.Network networkDao = session.GetDao<ConfigurationManagement.Dao.Network>();
                        ConfigurationManagement.Dao.VlanDefinition vlanDao = session.GetDao<ConfigurationManagement.Dao.VlanDefinition>();
                        ConfigurationManagement.Dao.Tag tagDao = session.GetDao<ConfigurationManagement.Dao.Tag>();
                        ConfigurationManagement.Dao.NetworkDevice deviceDao = session.GetDao<ConfigurationManagement.Dao.NetworkDevice>();
                        ConfigurationManagement.Dao.ServerGroup groupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();

                        // This first read only confirms that the network exists and supplies the
                        // identifier that LockResource reserves.
                        Network network = networkDao.Read(updateNetworkSetting.Network.Identifier);
                        if (network == null)
                        {
                            throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                                                                               "network"));
                        }
                        objectIds = LockResource(network.Identifier);

                        // The record is read again after the reservation, so the edits start from
                        // its state once the lock is held.
                        Network updateNetwork = networkDao.Read(updateNetworkSetting.Network.Identifier);
                        if (updateNetwork == null)
                        {
                            throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                                                                               "network"));
                        }

                        // check network name
                        if (updateNetwork.Name != updateNetworkSetting.Network.Name)
                        {
                            foreach (Network networkTemp in networkDao.Enumerate())
                            {
                                // The duplicate check ignores case and skips records whose
                                // DirectFlag is set; for example, renaming to "web" fails if a
                                // non-direct network named "Web" exists. It runs only when the
                                // name actually changes.
                                if ((!networkTemp.DirectFlag) && (networkTemp.Name.ToLower() == updateNetworkSetting.Network.Name.ToLower()))
                                {
                                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageAlreadyRegistered,
                                                                                       updateNetworkSetting.Network.Name));
                                }
                            }
                            updateNetwork.Name = updateNetworkSetting.Network.Name;
                        }

                        // check network description
                        if (updateNetwork.Description != updateNetworkSetting.Network.Description)
                        {
                            updateNetwork.Description = updateNetworkSetting.Network.Description;
                        }

                        // check network pool type and tenant id
                        if (updateNetwork.TenantId != updateNetworkSetting.Network.TenantId ||
                            updateNetwork.ResourcePoolType != updateNetworkSetting.Network.ResourcePoolType)
                        {
                            // Changing the tenant or the pool type is allowed only when groupDao
                            // returns no server group for this network; otherwise the first group
                            // found is named in the error.
                            List<ServerGroup> hasServerGroup = new List<ServerGroup>();
                            foreach (ServerGroup sgc in groupDao.Enumerate(updateNetwork))
                            {
                                hasServerGroup.Add(sgc);
                            }

                            if (hasServerGroup.Count > 0)
                            {
                                throw new ArgumentException(String.Format(Culture, Resource.ExecuteExceptionCannotChange,
                                    hasServerGroup[0].Name, updateNetwork.Name));
                            }
                            else
                            {
                                // Check TenantId
                                if (updateNetwork.TenantId != updateNetworkSetting.Network.TenantId)
                                {
                                    // delete old relation
                                    ServerGroup oldTenant = ProfileUtility.GetTenant(session, updateNetwork.TenantId);
                                    // The network is detached from its old tenant group only if
                                    // that group exists, and then attached to the new one only if
                                    // it exists.
                                    if (oldTenant != null)
                                    {
                                        groupDao.Detach(oldTenant, updateNetwork.Identifier);
                                    }
                                    // add new relation
                                    ServerGroup newTenant = ProfileUtility.GetTenant(session, updateNetworkSetting.Network.TenantId);
                                    if (newTenant != null)
                                    {
                                        groupDao.Attach(newTenant, updateNetwork.Identifier);
                                    }
                                    // A non-empty tenant id with no matching group is rejected
                                    // after the attach and detach calls; the exception leaves
                                    // InvokeImpl before session.Commit is reached.
                                    if (!String.IsNullOrEmpty(updateNetworkSetting.Network.TenantId) && newTenant == null)
                                    {
                                        // specified a non-existent tenant
                                        throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageGroupNotFound));
                                    }
                                }

                                // Make update parameter
                                updateNetwork.ResourcePoolType = updateNetworkSetting.Network.ResourcePoolType;
                                // The pool type and tenant id are copied only in this branch; when
                                // both are unchanged they keep their stored values.
                                updateNetwork.TenantId = updateNetworkSetting.Network.TenantId;
                            }
                        }
                        // The virtualization type is copied on every update without checks; the
                        // VTN and router helpers below read it from the input.
                        updateNetwork.NetworkVirtualizationType = updateNetworkSetting.Network.NetworkVirtualizationType;

                        // Clearing DirectFlag makes the record count in the duplicate-name check,
                        // which skips direct records.
                        updateNetwork.DirectFlag = false;
                        networkDao.Update(updateNetwork);

                        // vlan remove
                        foreach (VlanDefinition updateVlanDefinition in vlanDao.Enumerate(updateNetwork))
                        {
                            // Every existing VLAN definition is deleted, so whatever
                            // GenerateVLANDefinition yields becomes the network's complete set.
                            vlanDao.Delete(updateVlanDefinition);
                        }

                        // vlan insert
                        foreach (VlanDefinition updateVlanDefinition in NetworkUtility.GenerateVLANDefinition(session, updateNetworkSetting.VlanDefinitions))
                        {
                            // Each generated definition gets this network's identifier before it
                            // is created, which ties it to the updated network.
                            updateVlanDefinition.NetworkId = updateNetwork.Identifier;
                            vlanDao.Create(updateVlanDefinition);
                        }
                        
                        // The pool, firewall, VTN and router steps all use the same session, so
                        // their changes are committed together with the network update.
                        NetworkUtility.GenarateIpAddressPool(session, updateNetwork, updateNetworkSetting.IpAddressPools);
                        UpdateFirewallSetting(session, updateNetwork);
                        UpdateVirtualTenantNetworkSetting(session, updateNetwork);
                        UpdateRouterDefinition(session, updateNetwork);

                        // Old tags are removed on every update, and new ones are created only from
                        // a non-empty keyword.
                        tagDao.Delete(updateNetwork.Identifier);
                        if (!String.IsNullOrEmpty(keyword))
                        {
                            IEnumerable<Tag> tags = Tag.CreateFromKeywords(keyword, updateNetwork.Identifier, ElementType.Network);
                            foreach (Tag tag in tags)
                            {
                                tagDao.Create(tag);
                            }
                        }
                        // Commit is the last step inside the using block; any exception thrown
                        // above skips it.
                        session.Commit();

                    }
                }
                finally
                {
                    // Runs even when the update throws; objectIds is still null if the failure
                    // happened before LockResource returned.
                    UnlockResource(objectIds);
                }
            }
            finally
            {
                if(lockTaken)
                    System.Threading.Monitor.Exit(typeof(UniversalConnectorServer));
            }
            // The event is logged only after both locks are released and only when no exception
            // has occurred.
            InformationLog(EventHistoryLevel.Detail, ActionLog.GetMessageWithTarget(
                EventData.EventHistory,
                Resource.TargetLogicalNetwork,
                updateNetworkSetting.Network.Name,
                Resource.ActionUpdate
                ));
            // Returns the caller's object, not the record that was re-read and updated.
            return updateNetworkSetting;
        }

        /// <summary>
        /// Update the firewall setting information of specified network.
        /// </summary>
        /// <param name="session">A session.</param>
        /// <param name="network">A updated network information.</param>
        private void UpdateFirewallSetting(Transaction session, Network network)
        {
            // Holds the EnableFlag of the last deleted setting in enumeration order, and every new
            // setting receives it; with no old settings it stays false. For example, old flags
            // true then false give false.
            bool enableStatus = false;
            ConfigurationManagement.Dao.FirewallSetting settingDao = session.GetDao<ConfigurationManagement.Dao.FirewallSetting>();
            // The settings are copied into a list before any delete, so the deletes do not run
            // while the DAO's enumeration is still being read.
            new List<FirewallSetting>(settingDao.Enumerate(network)).ForEach(delegate(FirewallSetting remainSetting)
            {
                enableStatus = remainSetting.EnableFlag;
                settingDao.Delete(remainSetting);
            });

            foreach (FirewallSetting settingTemp in NetworkUtility.GenerateFirewallSetting(session, updateNetworkSetting.FirewallSettings))
            {
                if (String.IsNullOrEmpty(settingTemp.FirewallName))
                {
                    // The first generated setting with an empty FirewallName ends the whole
                    // method: settings before it are created, and that one and all after it are
                    // not.
                    return;
                }
                settingTemp.NetworkId = network.Identifier;
                settingTemp.EnableFlag = enableStatus;
                settingDao.Create(settingTemp);
            }
        }

        /// <summary>
        /// Update the virtual tenant information of the specified network.
        /// </summary>
        /// <param name="session">A session</param>
        /// <param name="network">A updated network information.</param>
        private void UpdateVirtualTenantNetworkSetting(Transaction session, Network network)
        {
            ConfigurationManagement.Dao.VirtualTenantNetworkSetting vTenantdao = session.GetDao<ConfigurationManagement.Dao.VirtualTenantNetworkSetting>();
            VirtualTenantNetworkSetting vTenantSetting = vTenantdao.Read(network);

            // The old VTN setting is deleted in every case, so NoVirtualization or a null
            // generated setting leaves the network without one.
            if (vTenantSetting != null)
            {
                vTenantdao.Delete(vTenantSetting);
            }

            if (updateNetworkSetting.Network.NetworkVirtualizationType == NetworkVirtualizationType.NoVirtualization)
            {
                return;
            }
            vTenantSetting = NetworkUtility.GenerateVirtualTenantNetworkSetting(updateNetworkSetting.VirtualTenantNetworkSetting);
            if (vTenantSetting == null)
            {
                return;
            }
            vTenantSetting.NetworkId = network.Identifier;
            vTenantdao.Create(vTenantSetting);
        }

        /// <summary>
        /// Update the router information of the specified network.
        /// </summary>
        /// <param name="session">A session.</param>
        /// <param name="network">A updated network information.</param>
        private void UpdateRouterDefinition(Transaction session, Network network)
        {
            ConfigurationManagement.Dao.RouterDefinition routerDao = session.GetDao<ConfigurationManagement.Dao.RouterDefinition>();

            // Every router definition under this network is removed before the virtualization
            // check, so NoVirtualization leaves none.
            new List<RouterDefinition>(routerDao.EnumerateByParentId(network.Identifier)).ForEach(delegate(RouterDefinition routerDef)
            {
                routerDao.Delete(routerDef);
            });

            if (updateNetworkSetting.Network.NetworkVirtualizationType == NetworkVirtualizationType.NoVirtualization)
            {
                return;
            }
            // ExistVTNSetting is passed so that the generator knows whether a VTN setting
            // accompanies the routers; each generated router is then parented to this network.
            foreach (RouterDefinition router in NetworkUtility.GenerateRouterDefinitions(session, updateNetworkSetting.RouterDefinitions, updateNetworkSetting.ExistVTNSetting))
            {
                router.ParentId = network.Identifier;
                routerDao.Create(router);
            }
        }
    }
}
