using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.SLBProvider;
using System.Globalization;
using System.Net;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// Utility for CMDB access.
    /// </summary>
    public class CmdbUtility
    {
        /// <summary>
        /// Lock object for CMDB access.
        /// </summary>
        private static object cmdbLockObject = new object();

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public CmdbUtility()
        {
        }

        /// <summary>
        /// Create the manager.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="manager">The manager.</param>
        public void CreateManager(Transaction session, Manager manager)
        {
            Utility.CheckParameter(manager);
            ZenvoNor.ConfigurationManagement.Dao.Manager dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
            dao.Create(manager);
        }

        /// <summary>
        /// Delete the manager.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="manager">The manager.</param>
        public void DeleteManager(Transaction session, Manager manager)
        {
            Utility.CheckParameter(manager);
            ZenvoNor.ConfigurationManagement.Dao.Manager dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
            dao.Delete(manager);
        }

        /// <summary>
        /// Update the manager.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="manager">The manager.</param>
        /// <param name="updatePassword">The updatePassword.</param>
        public void UpdateManager(Transaction session, Manager manager, bool updatePassword)
        {
            Utility.CheckParameter(manager);
            // An unknown manager is skipped silently, unlike devices and groups, which throw on
            // update. Callers cannot tell from this method whether anything was written.
            if (GetManager(session, manager.Identifier) == null) return;

            // The lock is static, so updates from every instance in this process are serialized.
            // It does not coordinate with other processes.
            lock (cmdbLockObject)
            {
                ZenvoNor.ConfigurationManagement.Dao.Manager dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                dao.Update(manager, updatePassword);
            }
        }

        /// <summary>
        /// Get the manager collection.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="managerType">The manager type.</param>
        /// <returns>The manager collection.</returns>
        public List<Manager> GetManagers( Transaction session, ManagerType managerType )
        {
            ZenvoNor.ConfigurationManagement.Dao.Manager dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
            List<Manager> collection = new List<Manager>(dao.Enumerate(managerType));
            return collection;
        }

        /// <summary>
        /// Get the Manager by identifier.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="id">The identifier.</param>
        /// <returns>The manager.</returns>
        public Manager GetManager(Transaction session, Guid id)
        {
            ZenvoNor.ConfigurationManagement.Dao.Manager dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
            return dao.Read(id);
        }

        /// <summary>
        /// Get the manager.
        /// </summary>
        /// <param name="managerName">The managerName.</param>
        /// <param name="managerIp">The managerIp.</param>
        /// <param name="managerPort">The managerPort.</param>
        /// <param name="searchManagers">The search managers.</param>
        /// <returns>The manager.</returns>
        public Manager GetManager(string managerName, IPAddress managerIp, int managerPort, List<Manager> searchManagers)
        {
            return searchManagers.Find(delegate(Manager manager)
            {
                // A manager matches when the port is equal and either the host name (ignoring case
                // in the current culture) or the IP address agrees. One shared field is enough,
                // even if the other differs. The method returns null when nothing matches or the
                // list is empty.
                return (manager.HostName.Equals(managerName, StringComparison.CurrentCultureIgnoreCase) || manager.IpAddress.Equals(managerIp)) && managerPort == manager.PortNo;
            });
        }

        /// <summary>
        /// Contains the management software.
        /// </summary>
        /// <param name="managerName">The managerName.</param>
        /// <param name="managerIp">The managerIp.</param>
        /// <param name="managerPort">The managerPort.</param>
        /// <param name="searchManagers">The search managers.</param>
        /// <returns>Presence ratio.</returns>
        public bool ContainsManager(string managerName, IPAddress managerIp, int managerPort, List<Manager> searchManagers)
        {
            return searchManagers.Exists(delegate(Manager manager)
            {
                // Uses the same rule as GetManager by name, address and port. It returns false for
                // an empty list.
                return (manager.HostName.Equals(managerName, StringComparison.CurrentCultureIgnoreCase) || manager.IpAddress.Equals(managerIp)) && managerPort == manager.PortNo;
            });
        }

        /// <summary>
        /// Create the model.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="manager">The manager.</param>
        /// <param name="device">The device.</param>
        public void CreateNetworkDevice(Transaction session, Manager manager, NetworkDevice device)
        {
            Utility.CheckParameter(manager);
            Utility.CheckParameter(device);
            ZenvoNor.ConfigurationManagement.Dao.NetworkDevice dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
            // The device is stored before it is linked to its manager, because the link refers to
            // the stored device.
            dao.Create(device);
            dao.Connect(manager, device, "");
        }

        /// <summary>
        /// Delete the model.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="device">The device.</param>
        public void DeleteNetworkDevice(Transaction session, NetworkDevice device)
        {
            Utility.CheckParameter(device);
            ZenvoNor.ConfigurationManagement.Dao.NetworkDevice dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
            dao.Delete(device);
        }

        /// <summary>
        /// Update the model.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="device">The device.</param>
        public void UpdateNetworkDevice(Transaction session, NetworkDevice device)
        {
            Utility.CheckParameter(device);
            // Updating a device that is not in the store is an error here. The exception carries
            // the device name formatted in the current culture.
            if (GetNetworkDevice(session, device.Identifier) == null)
            {
                throw new CmdbOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorUpdateOperation, device.Name));
            }

            lock (cmdbLockObject)
            {
                ZenvoNor.ConfigurationManagement.Dao.NetworkDevice dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
                dao.Update(device);
            }
        }

        /// <summary>
        /// Get the model collection.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="manager">The manager.</param>
        /// <returns>The device collection.</returns>
        public List<NetworkDevice> GetNetworkDevices(Transaction session, Manager manager)
        {
            Utility.CheckParameter(manager);
            ZenvoNor.ConfigurationManagement.Dao.NetworkDevice dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
            List<NetworkDevice> collection = new List<NetworkDevice>(dao.Enumerate(manager));
            return collection;
        }

        /// <summary>
        /// Get the model collection.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="lbGroup">The lbGroup.</param>
        /// <returns>The device collection.</returns>
        public List<NetworkDevice> GetNetworkDevices(Transaction session, LoadBalancerGroup lbGroup)
        {
            Utility.CheckParameter(lbGroup);
            ZenvoNor.ConfigurationManagement.Dao.NetworkDevice dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
            List<NetworkDevice> collection = new List<NetworkDevice>(dao.Enumerate(lbGroup));
            return collection;
        }

        /// <summary>
        /// Get the device by identifier.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="id">The identifier.</param>
        /// <returns>The device.</returns>
        public NetworkDevice GetNetworkDevice(Transaction session, Guid id)
        {
            ZenvoNor.ConfigurationManagement.Dao.NetworkDevice dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
            return dao.Read(id);
        }

        /// <summary>
        /// Get the device by name.
        /// </summary>
        /// <param name="deviceName">The device Name.</param>
        /// <param name="deviceIp">The device Ip.</param>
        /// <param name="searchDevices">The device collection.</param>
        /// <returns>The device.</returns>
        public NetworkDevice GetNetworkDevice(string deviceName, IPAddress deviceIp, List<NetworkDevice> searchDevices)
        {
            return searchDevices.Find(delegate(NetworkDevice device)
            {
                // A null deviceName or deviceIp acts as a wildcard for that field. With both null,
                // the first device in the list matches. The name comparison is case-insensitive by
                // ToUpper, and it throws if a listed device has a null Name while deviceName is
                // set.
                return (deviceName == null || device.Name.ToUpper() == deviceName.ToUpper()) && (deviceIp == null || device.IpAddress.Equals(deviceIp)); 
            });
        }

        /// <summary>
        /// keeps the device.
        /// </summary>
        /// <param name="deviceName">The device Name.</param>
        /// <param name="deviceIp">The device Ip.</param>
        /// <param name="searchDevices">The device collection.</param>
        /// <returns>Presence ratio.</returns>
        public bool ContainsNetworkDevice(string deviceName, IPAddress deviceIp, List<NetworkDevice> searchDevices)
        {
            return searchDevices.Exists(delegate(NetworkDevice device)
            {
                // Uses the same wildcard rule as GetNetworkDevice by name and address, and returns
                // false for an empty list.
                return (deviceName == null || device.Name.ToUpper() == deviceName.ToUpper()) && (deviceIp == null || device.IpAddress.Equals(deviceIp));
            });
        }

        /// <summary>
        /// Change delete the ManagedSubStatus。
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="device">The device.</param>
        /// <param name="setFlg">The setFlg.</param>
        public void ChangeDeletePending(Transaction session, NetworkDevice device, bool setFlg)
        {
            Utility.CheckParameter(device);
            // The flag change and the write happen under one lock. Two concurrent calls on this
            // process cannot interleave between reading the status and storing it.
            lock (cmdbLockObject)
            {
                ZenvoNor.ConfigurationManagement.Dao.NetworkDevice dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
                // Only the pending-deletion bit changes, and all other sub-status bits are kept.
                // Setting or clearing it twice gives the same result.
                device.ManagedSubStatus = ChangeManagedSubStatus(device.ManagedSubStatus, setFlg);
                dao.Update(device);
            }
        }

        /// <summary>
        /// Create the load balancer group.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="device">The device.</param>
        /// <param name="lbGroup">The lbGroup.</param>
        public void CreateLBGroup(Transaction session, NetworkDevice device, LoadBalancerGroup lbGroup)
        {
            Utility.CheckParameter(device);
            Utility.CheckParameter(lbGroup);
            ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>();
            dao.Create(lbGroup);

            LoadBalancerGroupCollection lbGroups = new LoadBalancerGroupCollection();
            // The DAO links a device to a collection of groups, so the single new group is wrapped
            // in one. The group is stored first so that the link refers to an existing row.
            lbGroups.Add(lbGroup);

            dao.Connect(device, lbGroups);
        }

        /// <summary>
        /// Delete the load balancer group.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="lbGroup">The lbGroup.</param>
        public void DeleteLBGroup(Transaction session, LoadBalancerGroup lbGroup)
        {
            Utility.CheckParameter(lbGroup);
            ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>();
            dao.Delete(lbGroup);
        }

        /// <summary>
        /// Update the load balancer group.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="lbGroup">The lbGroup.</param>
        public void UpdateLBGroup(Transaction session, LoadBalancerGroup lbGroup)
        {
            Utility.CheckParameter(lbGroup);
            // Updating a group that is not in the store is an error, matching the rule for
            // devices.
            if (GetLBGroup(session, lbGroup.Identifier) == null)
            {
                throw new CmdbOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorUpdateOperation, lbGroup.Name));
            }

            lock (cmdbLockObject)
            {
                ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>();
                dao.Update(lbGroup);
            }
        }

        /// <summary>
        /// Get the load balancer group collection.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="device">The device.</param>
        /// <returns>The load balancer group collection.</returns>
        public List<LoadBalancerGroup> GetLBGroups(Transaction session, NetworkDevice device)
        {
            Utility.CheckParameter(device);
            ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>();
            List<LoadBalancerGroup> collection = new List<LoadBalancerGroup>(dao.Enumerate(device));
            return collection;
        }

        /// <summary>
        /// Get the load balancer group by identifier.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="id">The identifier.</param>
        /// <returns>The load balancer group.</returns>
        public LoadBalancerGroup GetLBGroup(Transaction session, Guid id)
        {
            ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>();
            return dao.Read(id);
        }

        /// <summary>
        /// Get the lbGroup.
        /// </summary>
        /// <param name="vsName">The vsName.</param>
        /// <param name="vsIpAddress">The vsIpAddress.</param>
        /// <param name="vsPort">The vsPort.</param>
        /// <param name="loadBalanceType">The loadBalanceType.</param>
        /// <param name="forwardType">The forwardType.</param>
        /// <param name="sessionType">The sessionType.</param>
        /// <param name="protocolType">The protocolType.</param>
        /// <param name="segment">The segment.</param>
        /// <param name="netMask">The netMask.</param>
        /// <param name="rsPort">The rsPort.</param>
        /// <param name="weight">The weight.</param>
        /// <param name="rangeNetMask">The rangeNetMask.</param>
        /// <param name="clientIpAddressFrom">The clientIpAddressFrom.</param>
        /// <param name="clientIpAddressTo">The clientIpAddressTo.</param>
        /// <param name="clientUrl">The clientUrl.</param>
        /// <param name="clientType">The clientType.</param>
        /// <param name="searchGroups">The search load balancer groups.</param>
        /// <returns>The load balancer group.</returns>
        public LoadBalancerGroup GetLBGroup(string vsName, IPAddress vsIpAddress, string vsPort, LoadBalanceType loadBalanceType,
            ForwardType forwardType, SessionType sessionType, ProtocolType protocolType, IPAddress segment, IPAddress netMask,
            int rsPort, int weight, IPAddress rangeNetMask, IPAddress clientIpAddressFrom, IPAddress clientIpAddressTo, Uri clientUrl,
            ClientContentType clientType, List<LoadBalancerGroup> searchGroups)
        {
            // Returns the first group in list order that passes the full comparison, or null when
            // none does.
            return searchGroups.Find(delegate(LoadBalancerGroup lbGroup)
            {
                return IsSameLoadBalancerGroup(
                    vsName, vsIpAddress, vsPort, loadBalanceType, forwardType, sessionType, protocolType, segment, netMask,
                    rsPort, weight, rangeNetMask, clientIpAddressFrom, clientIpAddressTo, clientUrl, clientType, lbGroup);
            });
        }

        /// <summary>
        /// Get the lbGroup.
        /// </summary>
        /// <param name="vsName">The vsName.</param>
        /// <param name="vsIpAddress">The vsIpAddress.</param>
        /// <param name="vsPort">The vsPort.</param>
        /// <param name="loadBalanceType">The loadBalanceType.</param>
        /// <param name="forwardType">The forwardType.</param>
        /// <param name="sessionType">The sessionType.</param>
        /// <param name="protocolType">The protocolType.</param>
        /// <param name="searchGroups">The search load balancer groups.</param>
        /// <returns>The load balancer group.</returns>
        public LoadBalancerGroup GetLBGroup(string vsName, IPAddress vsIpAddress, string vsPort, LoadBalanceType loadBalanceType, ForwardType forwardType, SessionType sessionType, ProtocolType protocolType, List<LoadBalancerGroup> searchGroups)
        {
            // Returns the first group that passes the shorter identity-only comparison, or null.
            return searchGroups.Find(delegate(LoadBalancerGroup lbGroup)
            {
                return IsSameLoadBalancerGroup(vsName, vsIpAddress, vsPort, loadBalanceType, forwardType, sessionType, protocolType, lbGroup);
            });
        }

        /// <summary>
        /// Keeps the lbGroup.
        /// </summary>
        /// <param name="vsName">The vsName.</param>
        /// <param name="vsIpAddress">The vsIpAddress.</param>
        /// <param name="vsPort">The vsPort.</param>
        /// <param name="loadBalanceType">The loadBalanceType.</param>
        /// <param name="forwardType">The forwardType.</param>
        /// <param name="sessionType">The sessionType.</param>
        /// <param name="protocolType">The protocolType.</param>
        /// <param name="segment">The segment.</param>
        /// <param name="netMask">The netMask.</param>
        /// <param name="rsPort">The rsPort.</param>
        /// <param name="weight">The weight.</param>
        /// <param name="rangeNetMask">The rangeNetMask.</param>
        /// <param name="clientIpAddressFrom">The clientIpAddressFrom.</param>
        /// <param name="clientIpAddressTo">The clientIpAddressTo.</param>
        /// <param name="clientUrl">The clientUrl.</param>
        /// <param name="clientType">The clientType.</param>
        /// <param name="searchGroups">The search groups.</param>
        /// <returns>Presence ratio.</returns>
        public bool ContainsLBGroup(string vsName, IPAddress vsIpAddress, string vsPort, LoadBalanceType loadBalanceType, ForwardType forwardType, SessionType sessionType, ProtocolType protocolType, IPAddress segment, IPAddress netMask,
            int rsPort, int weight, IPAddress rangeNetMask, IPAddress clientIpAddressFrom, IPAddress clientIpAddressTo, Uri clientUrl, ClientContentType clientType, List<LoadBalancerGroup> searchGroups)
        {
            // Uses the same full comparison as the matching GetLBGroup overload, and returns false
            // for an empty list.
            return searchGroups.Exists(delegate(LoadBalancerGroup lbGroup)
            {
                return IsSameLoadBalancerGroup(vsName, vsIpAddress, vsPort, loadBalanceType, forwardType, sessionType, protocolType, segment, netMask,
                    rsPort, weight, rangeNetMask, clientIpAddressFrom, clientIpAddressTo, clientUrl, clientType, lbGroup);
            });
        }

        /// <summary>
        /// Keeps the load balancer group.
        /// </summary>
        /// <param name="vsName">The vsName.</param>
        /// <param name="vsIpAddress">The vsIpAddress.</param>
        /// <param name="vsPort">The vsPort.</param>
        /// <param name="loadBalanceType">The loadBalanceType.</param>
        /// <param name="forwardType">The forwardType.</param>
        /// <param name="sessionType">The sessionType.</param>
        /// <param name="protocolType">The protocolType.</param>
        /// <param name="searchGroups">The search groups.</param>
        /// <returns>Presence ratio.</returns>
        public bool ContainsLBGroup(string vsName, IPAddress vsIpAddress, string vsPort, LoadBalanceType loadBalanceType, ForwardType forwardType, SessionType sessionType,
            ProtocolType protocolType, List<LoadBalancerGroup> searchGroups)
        {
            // Uses the same identity-only comparison as the matching GetLBGroup overload.
            return searchGroups.Exists(delegate(LoadBalancerGroup lbGroup)
            {
                return IsSameLoadBalancerGroup(vsName, vsIpAddress, vsPort, loadBalanceType, forwardType, sessionType, protocolType, lbGroup);
            });
        }

        /// <summary>
        /// Is Same LoadBalancer group?
        /// </summary>
        /// <param name="vsName">The vsName.</param>
        /// <param name="vsIpAddress">The vsIpAddress.</param>
        /// <param name="vsPort">The vsPort.</param>
        /// <param name="loadBalanceType">The loadBalanceType.</param>
        /// <param name="forwardType">The forwardType.</param>
        /// <param name="sessionType">The sessionType.</param>
        /// <param name="protocolType">The protocolType.</param>
        /// <param name="segment">The segment.</param>
        /// <param name="netMask">The netMask.</param>
        /// <param name="rsPort">The rsPort.</param>
        /// <param name="weight">The weight.</param>
        /// <param name="rangeNetMask">The rangeNetMask.</param>
        /// <param name="clientIpAddressFrom">The clientIpAddressFrom.</param>
        /// <param name="clientIpAddressTo">The clientIpAddressTo.</param>
        /// <param name="clientUrl">The clientUrl.</param>
        /// <param name="clientType">The clientType.</param>
        /// <param name="lbGroup">The lbGroup.</param>
        private bool IsSameLoadBalancerGroup(
            string vsName, IPAddress vsIpAddress, string vsPort, LoadBalanceType loadBalanceType, ForwardType forwardType, SessionType sessionType, ProtocolType protocolType,
            IPAddress segment, IPAddress netMask, int rsPort, int weight, IPAddress rangeNetMask, IPAddress clientIpAddressFrom, IPAddress clientIpAddressTo, Uri clientUrl, ClientContentType clientType, LoadBalancerGroup lbGroup)
        {
            // Two groups match only when every stage below passes. The name test is
            // case-insensitive by ToUpper in the current culture. The address test uses
            // IPAddress.Equals. A null vsName or a group with a null VirtualServerName throws
            // NullReferenceException here instead of returning false.
            if ( lbGroup.VirtualServerName.ToUpper() == vsName.ToUpper() && lbGroup.VirtualIpAddress.Equals(vsIpAddress) )
            {
                // A protected group keeps its VirtualPort in a form that Utility.SplitPortNo
                // reduces before comparing. An unprotected group compares the stored string as it
                // is. Both paths are exact, case-sensitive string comparisons against vsPort.
                if ( (lbGroup.ProtectFlag ? 
                    (Utility.SplitPortNo(lbGroup.VirtualPort) == vsPort) : (lbGroup.VirtualPort == vsPort)) 
                    && lbGroup.LoadBalanceType == loadBalanceType && lbGroup.ForwardType == forwardType
                    && lbGroup.SessionType == sessionType && lbGroup.VirtualProtocol == protocolType )
                {
                    // When the caller passes IPAddress.None as netMask, segment is reduced with
                    // the group's own NetMask before comparing. A caller holding only a host
                    // address can then match the stored segment. Any other netMask value means
                    // segment is used exactly as given, and netMask itself takes no further part.
                    IPAddress compSegment = netMask.Equals(IPAddress.None) ? Utility.GetNetworkAddress(segment, lbGroup.NetMask) : segment;
                    if (lbGroup.Segment.Equals(compSegment) && lbGroup.DefaultRealServerPort == rsPort)
                    {
                        // Weight only counts for CPU-load balancing, and even then only when the
                        // group does not set CpuLoadCapacity. For every other balance type, a
                        // different weight still matches.
                        if (lbGroup.LoadBalanceType != LoadBalanceType.CpuLoad ||
                            lbGroup.CpuLoadCapacity || lbGroup.DefaultRealServerCapacity == weight)
                        {
                            // The client range is compared only for source-IP sessions. Both ends
                            // must agree under Utility.IsEqualIpAddress.
                            if (lbGroup.SessionType != SessionType.SourceIpAddress || (Utility.IsEqualIpAddress(lbGroup.ClientIpAddressFrom, clientIpAddressFrom) && (Utility.IsEqualIpAddress(lbGroup.ClientIpAddressTo, clientIpAddressTo))))
                            {
                                // The client URL is compared only for URL-path sessions.
                                if (lbGroup.SessionType != SessionType.UrlPath || Utility.IsEqualUri(lbGroup.ClientUrl, clientUrl))
                                {
                                    // The content type is compared only for HTTP-content sessions.
                                    // Each session type therefore adds at most one extra
                                    // criterion, and the criteria of the other types are ignored.
                                    if (lbGroup.SessionType != SessionType.HttpContent || lbGroup.ClientContentType == clientType)
                                    {
                                        return true;
                                    }//if HttpContent
                                }//if UrlPath
                            }//if SourceIpAddress
                        }//if CPU load
                    }//if Segment or port
                }//if port or LoadBalanceType
            }//if vsName or vsIpAddress
            // Reached when any stage fails. Each nested test only runs after the ones around it
            // have passed.
            return false;
        }

        /// <summary>
        /// Is Same LoadBalancer group?
        /// </summary>
        /// <param name="vsName">The vsName.</param>
        /// <param name="vsIpAddress">The vsIpAddress.</param>
        /// <param name="vsPort">The vsPort.</param>
        /// <param name="loadBalanceType">The loadBalanceType.</param>
        /// <param name="forwardType">The forwardType.</param>
        /// <param name="sessionType">The sessionType.</param>
        /// <param name="protocolType">The protocolType.</param>
        /// <param name="lbGroup">The lbGroup.</param>
        private bool IsSameLoadBalancerGroup(string vsName, IPAddress vsIpAddress, string vsPort, LoadBalanceType loadBalanceType, ForwardType forwardType, SessionType sessionType, ProtocolType protocolType, LoadBalancerGroup lbGroup)
        {
            // A shorter match on the virtual server's identity and type alone. Unlike the full
            // overload, the port always goes through Utility.SplitPortNo, whatever ProtectFlag
            // says. The segment, real-server port, weight and client criteria are not checked, so
            // two groups that differ only in those count as the same here.
            return (lbGroup.VirtualServerName.ToUpper() == vsName.ToUpper() && lbGroup.VirtualIpAddress.Equals(vsIpAddress))
                && Utility.SplitPortNo(lbGroup.VirtualPort) == vsPort && lbGroup.LoadBalanceType == loadBalanceType
                && lbGroup.ForwardType == forwardType && lbGroup.SessionType == sessionType && lbGroup.VirtualProtocol == protocolType;
        }

        /// <summary>
        /// Change delete the ManagedSubStatus。
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="lbGroup">The lbGroup.</param>
        /// <param name="setFlg">The setFlg.</param>
        public void ChangeDeletePending(Transaction session, LoadBalancerGroup lbGroup, bool setFlg)
        {
            Utility.CheckParameter(lbGroup);
            lock (cmdbLockObject)
            {
                ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>();
                // This is the same flag update as for devices, and it is likewise done under the
                // shared lock.
                lbGroup.ManagedSubStatus = ChangeManagedSubStatus(lbGroup.ManagedSubStatus, setFlg);
                dao.Update(lbGroup);
            }
        }

        /// <summary>
        /// Conect the load balancer group relation.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="lbGroup">The lbGroup.</param>
        /// <param name="serverDef">The serverDef.</param>
        /// <param name="ipDef">The ipDef.</param>
        public void ConectLoadBalancerGroupRelation(Transaction session, LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef)
        {
            ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroupRelation lbGroupRelationDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroupRelation>();
            // The existing relation is looked up by the group and the IP definition's
            // ServerDefinitionId. If one is found, the method returns without connecting, so
            // repeated calls with the same inputs add no second link.
            LoadBalancerGroupRelation relation2 = lbGroupRelationDao.Read(lbGroup.Identifier, ipDef.ServerDefinitionId);
            if (relation2 != null)
            {
                return;
            }

            // The relation starts from the group's default real-server port and capacity. It
            // records which NIC and which address index on that NIC the link uses.
            // GetIpAddressDefinition later finds the address again through this NicNumber and
            // IpIndex pair.
            LoadBalancerGroupRelation relation = new LoadBalancerGroupRelation(lbGroup.Identifier, serverDef.Identifier);
            relation.RealServerPort = lbGroup.DefaultRealServerPort;
            relation.Capacity = lbGroup.DefaultRealServerCapacity;
            relation.NicNumber = ipDef.NicNumber;
            relation.IpIndex = ipDef.NicIndex;
            ZenvoNor.ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
            // The link is written through the server-definition DAO, which is given the group, the
            // server definition and the prepared relation together.
            serverDefinitionDao.Connect(lbGroup, serverDef, relation);
        }

        /// <summary>
        /// Disconnects the load balancer group relation.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="lbGroup">The lbGroup.</param>
        /// <param name="serverDef">The serverDef.</param>
        /// <param name="ipDef">The ipDef.</param>
        public void DisconnectLoadBalancerGroupRelation(Transaction session, LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef)
        {
            ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroupRelation lbGroupRelationDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroupRelation>();
            // Does nothing when no relation exists for this group and server definition, so
            // disconnecting twice is harmless. ipDef is not consulted.
            LoadBalancerGroupRelation relation = lbGroupRelationDao.Read(lbGroup.Identifier, serverDef.Identifier);
            if (relation == null)
            {
                return;
            }

            ZenvoNor.ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
            // The DAO disconnects a collection, so the single server definition is wrapped in one.
            ServerDefinitionCollection serverDefCollection = new ServerDefinitionCollection();
            serverDefCollection.Add(serverDef);
            serverDefinitionDao.Disconnect(lbGroup, serverDefCollection);
        }

        /// <summary>
        /// Delete the load balancer group relation.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="lbGroupRelation">The lbGroupRelation.</param>
        public void DeleteLoadBalancerGroupRelation(Transaction session, LoadBalancerGroupRelation lbGroupRelation)
        {
            ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroupRelation dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroupRelation>();
            dao.Delete(lbGroupRelation);
        }

        /// <summary>
        /// Update the load balancer group relation.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="lbGroupRelation">The lbGroupRelation.</param>
        /// <param name="lbGroup">The lbGroup.</param>
        public void UpdateLoadBalancerGroupRelation(Transaction session, LoadBalancerGroupRelation lbGroupRelation, LoadBalancerGroup lbGroup)
        {
            ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroupRelation dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroupRelation>();
            // The relation's port and capacity are overwritten with the group's current defaults.
            // Any value set on this relation alone is lost on update.
            lbGroupRelation.RealServerPort = lbGroup.DefaultRealServerPort;
            lbGroupRelation.Capacity = lbGroup.DefaultRealServerCapacity;
            dao.Update(lbGroupRelation);
        }

        /// <summary>
        /// Get the LoadBalancer group relations.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="lbGroup">The lbGroup.</param>
        /// <returns>The load balancer group relations.</returns>
        public List<LoadBalancerGroupRelation> GetLoadBalancerGroupRelation(Transaction session, LoadBalancerGroup lbGroup)
        {
            ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroupRelation dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroupRelation>();
            // Every relation in the store is read, then filtered in memory to this group. The
            // result is an empty list, never null, when the group has none.
            return new List<LoadBalancerGroupRelation>(dao.Enumerate()).FindAll(delegate(LoadBalancerGroupRelation relation)
            {
                return relation.LoadBalancerGroupId == lbGroup.Identifier;
            });
        }

        /// <summary>
        /// Get the server definition by load balancer group relation.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="lbGroupRelation">The lbGroupRelation.</param>
        /// <returns>The server definition.</returns>
        public ServerDefinition GetServerDefinition(Transaction session, LoadBalancerGroupRelation lbGroupRelation)
        {
            ZenvoNor.ConfigurationManagement.Dao.ServerDefinition dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
            return dao.Read(lbGroupRelation.TargetId);
        }

        /// <summary>
        /// Get the ipAddress definition by server definition and load balancer group relation.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="serverDef">The serverDef.</param>
        /// <param name="lbGroupRelation">The lbGroupRelation.</param>
        /// <returns>The Ipadderss definition.</returns>
        public IpAddressDefinition GetIpAddressDefinition(Transaction session, ServerDefinition serverDef, LoadBalancerGroupRelation lbGroupRelation)
        {
            ZenvoNor.ConfigurationManagement.Dao.IpAddressDefinition dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.IpAddressDefinition>();
            // The address is chosen by NIC number and index within that NIC, the pair recorded
            // when the relation was created. The result is null when the server definition no
            // longer has such an address.
            return new List<IpAddressDefinition>(dao.Enumerate(serverDef)).Find(delegate(IpAddressDefinition findIpDef)
            {
                return findIpDef.NicNumber == lbGroupRelation.NicNumber && findIpDef.NicIndex == lbGroupRelation.IpIndex;
            });
        }

        /// <summary>
        /// Reserves the model.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <param name="owner">The owner.</param>
        /// <returns>True if success.</returns>
        public bool ReserveModel(Guid identifier, string owner)
        {
            ZenvoNor.Model.Reservation relationReserve = new ZenvoNor.Model.Reservation(identifier, owner);
            ZenvoNor.Model.Reservation[] reservations = new ZenvoNor.Model.Reservation[] { relationReserve };
            // Reservations go through a writable mapped-file store rather than the transaction.
            // They are not rolled back with the session.
            ZenvoNor.Reservation reservation = new ZenvoNor.Reservation(MappedFileMode.Writable);
            // False means the reservation was not created. The caller must not treat the model as
            // held.
            if (reservation.TryCreate(reservations))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unreserves all.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public void UnreserveAll(string owner)
        {
            ZenvoNor.Reservation reservation = new ZenvoNor.Reservation(MappedFileMode.Writable);
            // Removes every reservation held by this owner, whichever models they cover.
            reservation.DeleteAll(owner);
        }

        /// <summary>
        /// Unreserves the model.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <param name="owner">The owner.</param>
        public void UnreserveModel(Guid identifier, string owner)
        {
            ZenvoNor.Reservation reservation = new ZenvoNor.Reservation(MappedFileMode.Writable);
            ZenvoNor.Model.Reservation reservationRead = reservation.Read(identifier);
            // Deletes only when a reservation exists and its owner equals the given owner exactly,
            // with case-sensitive ordinal comparison. Otherwise the call does nothing, so one
            // owner cannot release another's hold.
            if (reservationRead != null && reservationRead.Owner == owner)
            {
                ZenvoNor.Model.Reservation[] reservations = new ZenvoNor.Model.Reservation[] { reservationRead };
                reservation.Delete(reservations);
            }
        }

        /// <summary>
        /// Changes the ManagedSubStatus。
        /// </summary>
        /// <param name="status">The ManagedSubStatus</param>
        /// <param name="setFlg">The setFlg.</param>
        private ManagedSubStatus ChangeManagedSubStatus(ManagedSubStatus status, bool setFlg)
        {
            // True sets the pending-deletion bit and false clears it. Example: a status that holds
            // only the flag becomes zero when cleared.
            if (setFlg)
            {
                //flg set
                status |= ManagedSubStatus.Deleting_Pending_Flag;
            }
            else
            {
                //flg unset
                status &= ~ManagedSubStatus.Deleting_Pending_Flag;
            }

            return status;
        }
    }
}
