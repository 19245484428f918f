using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.Net;
using System.Globalization;

namespace ZenvoNor.Provider.VCNSProvider
{
    /// <summary>
    /// This class provides CMDB process common functions.
    /// </summary>
    public class CmdbUtility
    {
        // Inisialize thread-lock object
        private static object cmdbLockObject = new object();

        /// <summary>
        /// Logs the error before throwing, so the failure is in the debug log even if the caller
        /// swallows the exception.
        /// </summary>
        private static void CheckParameter(ModelBase model)
        {
            if (model == null)
            {
                Logger.MessageLog(ProviderUtility.GetMethodName(), DLevel.ERROR, "Model is null.");
                throw new ArgumentNullException(string.Format(Resources.ErrorArgumentException, "Model is null"));
            }
        }

        /// <summary>
        /// Gets a list of instances of virtual center server model.
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <returns>A list of instances of virtual center server model.</returns>
        public static List<Manager> EnumerateManager(Transaction session)
        {
            ConfigurationManagement.Dao.Manager dao = session.GetDao<ConfigurationManagement.Dao.Manager>();
            // Only managers of type LUMIX_CENTER are listed. An empty result gives an empty list,
            // not null.
            return new List<Manager>(dao.Enumerate(ManagerType.LUMIX_CENTER));
        }

        /// <summary>
        /// Create the virtual center server model on database.
        /// </summary>
        /// <param name="manager">Virtual center server model data for creation.</param>
        /// <param name="session">Database transaction session.</param>
        /// <param name="vc">VirtualCenter connection information model.</param>
        public static void CreateManager(Transaction session, Manager manager, Manager vc)
        {
            CheckParameter(manager);

            ConfigurationManagement.Dao.Manager dao = session.GetDao<ConfigurationManagement.Dao.Manager>();
            // The manager row must exist before Connect can link it to vc, so Create comes first.
            dao.Create(manager);
            // Links the new manager to exactly one virtual center; vc is not checked for null
            // here.
            dao.Connect(manager, new List<Manager> { vc });
        }

        /// <summary>
        /// Delete the virtual center server model on database.
        /// </summary>
        /// <param name="manager">Virtual center server model for deletion.</param>
        /// <param name="session">Database transaction session.</param>
        public static void DeleteManager(Transaction session, Manager manager)
        {
            CheckParameter(manager);

            // Delete VirtualNetworkScope
            DeleteVirtualNetworkScope(session, manager);

            // The static lock makes the read-then-delete pair atomic against the other guarded
            // methods in this process only. A record that is already gone is skipped, not an
            // error.
            lock (cmdbLockObject)
            {
                ConfigurationManagement.Dao.Manager dao = session.GetDao<ConfigurationManagement.Dao.Manager>();
                if (dao.Read(manager.Identifier) != null)
                {
                    dao.Delete(manager);
                }
            }
        }

        /// <summary>
        /// Update the virtual center server model on database.
        /// </summary>
        /// <param name="manager">Virtual center server model data for update.</param>
        /// <param name="updatePassword">Flag value of password update.</param>
        /// <param name="session">Database transaction session.</param>
        public static void UpdateManager(
            Transaction session,
            Manager manager,
            bool updatePassword)
        {
            CheckParameter(manager);

            lock (cmdbLockObject)
            {
                ConfigurationManagement.Dao.Manager dao = session.GetDao<ConfigurationManagement.Dao.Manager>();

                // A missing record is logged as a warning by host name and the update is skipped
                // without an exception.
                if (dao.Read(manager.Identifier) == null)
                {
                    // Target class does not exist in CMDB.
                    Logger.DebugLog(
                        ProviderUtility.GetMethodName(),
                        DLevel.WARN,
                        string.Format(CultureInfo.CurrentCulture, Resources.WarningNotFoundModelFromDatabase, manager.HostName));
                    return;
                }

                // updatePassword is passed through unchanged; this method does not touch the
                // password itself.
                dao.Update(manager, updatePassword);
            }
        }

        /// <summary>
        /// Get the VirtualCenter server model connected with specified manager on database. 
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <param name="manager">Manager model.</param>
        /// <returns>Managaer model connected with specified manager.</returns>
        public static Manager GetVirtualCenterServer(Transaction session, Manager manager)
        {
            ConfigurationManagement.Dao.Manager dao = session.GetDao<ConfigurationManagement.Dao.Manager>();
            // Enumerate(manager) lists the managers connected to this one.
            List<Manager> list = new List<Manager>(dao.Enumerate(manager));

            // Only the first connection is used; with no connection the result is null.
            if (list.Count > 0)
            {
                // Virtual Center server has only one target.
                return list[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Get the VirtualCenter server model on database.
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <param name="ip">IP address of the VirtualCenter server.</param>
        /// <returns>Instance of VirtuclCenter server model. If there is no target, returns null.</returns>
        public static Manager GetVirtualCenterServer(Transaction session, IPAddress ip)
        {
            ConfigurationManagement.Dao.Manager dao = session.GetDao<ConfigurationManagement.Dao.Manager>();
            // Only VIRTUAL_CENTER managers are searched. Object.Equals copes with a null IpAddress
            // and compares IPAddress values, not references.
            List<Manager> list = new List<Manager>(dao.Enumerate(ManagerType.VIRTUAL_CENTER));

            return list.Find(manager => Object.Equals(manager.IpAddress, ip));
        }

        /// <summary>
        /// Get the VirtualCenter server model on database.
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <param name="name">ManagerName of the VirtualCenter server.</param>
        /// <returns>Instance of VirtuclCenter server model. If there is no target, returns null.</returns>
        public static Manager GetVirtualCenterServer(Transaction session, String name)
        {
            ConfigurationManagement.Dao.Manager dao = session.GetDao<ConfigurationManagement.Dao.Manager>();
            List<Manager> list = new List<Manager>(dao.Enumerate(ManagerType.VIRTUAL_CENTER));

            // Host names match case-insensitively under the current culture. The first match wins,
            // and a null name matches only a null HostName.
            return list.Find(manager => string.Equals(manager.HostName, name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Connect specifyed manager with virtual center. 
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <param name="manager">LUMIX center model.</param>
        /// <param name="vc">VirtualCenter connection information model.</param>
        public static void ConnectVCenter(Transaction session, Manager manager, Manager vc)
        {
            ConfigurationManagement.Dao.Manager dao = session.GetDao<ConfigurationManagement.Dao.Manager>();
            // Adds one link from manager to vc. Links already present are not removed here.
            dao.Connect(manager, new List<Manager> { vc });
        }

        /// <summary>
        /// Gets the physical group model of data center on database
        /// corresponded to virtual network scope model.
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <param name="vc">VirtualCenter server model.</param>
        /// <returns>A list of instances of data center model.</returns>
        public static List<PhysicalGroup> EnumerateDatacenter(Transaction session, Manager vc)
        {
            ConfigurationManagement.Dao.PhysicalGroup dao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
            // Only DATA_CENTER groups linked to vc are returned.
            return new List<PhysicalGroup>(dao.Enumerate(vc, PhysicalGroupType.DATA_CENTER));
        }

        /// <summary>
        /// Gets the data center model on database corresponded to virtual network scope model.
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <param name="scope">VirtualNetworkScope.</param>
        /// <returns>A list of instances of data center model.</returns>
        public static List<PhysicalGroup> EnumerateDatacenter(Transaction session, VirtualNetworkScope scope)
        {
            ConfigurationManagement.Dao.PhysicalGroup dao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
            return new List<PhysicalGroup>(dao.Enumerate(scope));
        }

        /// <summary>
        /// Get the data center model on database.
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <param name="id">ID of data center model</param>
        /// <returns>Instance of data center model.</returns>
        public static PhysicalGroup GetDatacenter(
            Transaction session,
            Guid id)
        {
            ConfigurationManagement.Dao.PhysicalGroup dao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
            // Returns whatever the DAO read yields for an unknown id; no null check is made here.
            return dao.Read(id);
        }

        /// <summary>
        /// Get the data center model on database.
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <param name="vCenter">VirtualCenter information model.</param>
        /// <param name="dcName">Data center name.</param>
        /// <returns>Instance of data center model. Return null if there is no data center.</returns>
        public static PhysicalGroup GetDatacenter(
            Transaction session,
            Manager vCenter,
            String dcName
            )
        {
            ConfigurationManagement.Dao.PhysicalGroup dao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
            List<PhysicalGroup> list = new List<PhysicalGroup>(dao.Enumerate(vCenter, PhysicalGroupType.DATA_CENTER));

            // Name match is case-insensitive under the current culture. The first match wins, and
            // null is returned when none match.
            return list.Find(dc => string.Equals(dc.Name, dcName, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Updates virtual network scope model connected data center information on CMDB.
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <param name="scope">VirtualNetworkScope model.</param>
        /// <param name="dcList">A list of instances of data center model.</param>
        public static void ChangeConnectDatacenter(Transaction session, VirtualNetworkScope scope, List<PhysicalGroup> dcList)
        {
            ConfigurationManagement.Dao.PhysicalGroup dao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
            List<PhysicalGroup> createList = new List<PhysicalGroup>();
            // delList starts as every data center linked now. Each requested one found in it is
            // kept, and whatever remains is unlinked.
            List<PhysicalGroup> delList = new List<PhysicalGroup>(dao.Enumerate(scope));

            // Gets connection-closed data center.
            foreach (PhysicalGroup dc in dcList)
            {
                // Matches by Identifier, not by reference, so fresh model instances with the same
                // id count as already linked.
                PhysicalGroup data = delList.Find(target => target.Identifier.Equals(dc.Identifier));
                if (data == null)
                {
                    // New created association between the two.
                    createList.Add(dc);
                }
                else
                {
                    // Existing association.
                    delList.Remove(data);
                }
            }

            // Example: linked {A, B}, requested {B, C} gives Disconnect {A} then Connect {C}, and
            // B is left untouched. A requested id listed twice and already linked is kept once;
            // its second copy goes to createList, because the match was removed on the first pass.
            dao.Disconnect(scope, delList);
            dao.Connect(scope, createList);
        }


        /// <summary>
        /// Gets a list of virtual network scope model on database.
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <param name="vc">VirtualCenter server model.</param>
        /// <returns>A list of virtual network scope model.</returns>
        public static List<VirtualNetworkScope> EnumerateVirtualNetworkScope(Transaction session, Manager vc)
        {

            List<VirtualNetworkScope> list = new List<VirtualNetworkScope>();

            ConfigurationManagement.Dao.VirtualNetworkScope dao = session.GetDao<ConfigurationManagement.Dao.VirtualNetworkScope>();
            // Scopes read through this DAO then carry their overlay VLAN settings.
            dao.OverlayVlanSettingFlag = true;

            // Get Scope
            foreach (PhysicalGroup datacenter in EnumerateDatacenter(session, vc))
            {
                // Add Scope
                foreach (VirtualNetworkScope scope in dao.Enumerate(datacenter))
                {
                    // A scope linked to several data centers of the same virtual center is added
                    // only once, keyed by Identifier. The check is a linear scan per scope.
                    if (!list.Exists(target => target.Identifier == scope.Identifier))
                    {
                        list.Add(scope);
                    }
                }
            }

            // With no data centers or no scopes this is an empty list, not null.
            return list;
        }

        /// <summary>
        /// Get the instance of virtual network scope model on database.
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <param name="id">ID of virtual network scope model.</param>
        /// <returns>An instance of virtual network scope model. Return null if there is no scope.</returns>
        public static VirtualNetworkScope GetVirtualNetworkScope(Transaction session, Guid id)
        {
            ConfigurationManagement.Dao.VirtualNetworkScope dao = session.GetDao<ConfigurationManagement.Dao.VirtualNetworkScope>();

            // Get overlayVlanSetting
            dao.OverlayVlanSettingFlag = true;

            return dao.Read(id);
        }

        /// <summary>
        /// Create the virtual network scope model on database.
        /// </summary>
        /// <param name="scope">Instance of virtual network scope model.</param>
        /// <param name="dcList">Instance list of physical group model.</param>
        /// <param name="session">Database transaction session.</param>
        public static void CreateVirtualNetworkScope(Transaction session, VirtualNetworkScope scope, List<PhysicalGroup> dcList)
        {
            CheckParameter(scope);

            ConfigurationManagement.Dao.VirtualNetworkScope dao = session.GetDao<ConfigurationManagement.Dao.VirtualNetworkScope>();

            // The scope row is created before its data center links and overlay VLAN settings,
            // which refer to it.
            dao.Create(scope);
            ConfigurationManagement.Dao.PhysicalGroup dao2 = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
            dao2.Connect(scope, dcList);

            // Each setting gets this scope's Identifier as its TargetId during creation.
            foreach (OverlayVlanSetting setting in scope.VxlanList)
            {
                CreateOverlayVlanSetting(session, setting, scope);
            }
        }

        /// <summary>
        /// Delete the instance of virtual network scope model on database.
        /// </summary>
        /// <param name="scope">Instance of virtual network scope model.</param>
        /// <param name="session">Database transaction session.</param>
        public static void DeleteVirtualNetworkScope(Transaction session, VirtualNetworkScope scope)
        {
            CheckParameter(scope);

            // The existence check and delete run under the shared lock, so a second delete of the
            // same scope is a no-op.
            lock (cmdbLockObject)
            {
                ConfigurationManagement.Dao.VirtualNetworkScope dao = session.GetDao<ConfigurationManagement.Dao.VirtualNetworkScope>();

                if (dao.Read(scope.Identifier) != null)
                {
                    dao.Delete(scope);
                }
            }
        }

        /// <summary>
        /// Delete all associated virtual network scope model on database
        /// with the specified VirtualCenter server model.
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <param name="manager">VirtualCenter model.</param>
        public static void DeleteVirtualNetworkScope(Transaction session, Manager manager)
        {
            // With no connected virtual center there is nothing to delete and the method returns
            // quietly.
            Manager vc = GetVirtualCenterServer(session, manager);
            if (vc == null)
            {
                // There is not target VirtualCenter server.
                return;
            }

            ConfigurationManagement.Dao.VirtualNetworkScope scopeDao = session.GetDao<ConfigurationManagement.Dao.VirtualNetworkScope>();
            lock (cmdbLockObject)
            {
                // The scope list is built under the lock, so it matches what is deleted. Scopes
                // are deleted without a per-item existence check.
                List<VirtualNetworkScope> list = new List<VirtualNetworkScope>(EnumerateVirtualNetworkScope(session, vc));
                list.ForEach(scope => scopeDao.Delete(scope));
            }
        }



        /// <summary>
        /// Create the instance of overlay vlan setting model on database.
        /// </summary>
        /// <param name="vxlan">Instance of overlay vlan setting model.</param>
        /// <param name="session">Database transaction session.</param>
        /// <param name="scope">Instance of virtual network scope model.</param>
        public static void CreateOverlayVlanSetting(
            Transaction session,
            OverlayVlanSetting vxlan,
            VirtualNetworkScope scope)
        {
            // Support flush settings (No target id was specified)
            vxlan.TargetId = scope.Identifier;

            // TargetId is always replaced with the scope's Identifier, so any value the caller set
            // is lost.
            CheckParameter(vxlan);

            ConfigurationManagement.Dao.OverlayVlanSetting dao = session.GetDao<ConfigurationManagement.Dao.OverlayVlanSetting>();
            dao.Create(vxlan);
        }

        /// <summary>
        /// Delete the instance of overlay vlan setting model on database.
        /// </summary>
        /// <param name="vxlan">Instance of overlay vlan setting model.</param>
        /// <param name="session">Database transaction session.</param>
        public static void DeleteOverlayVlanSetting(
            Transaction session,
            OverlayVlanSetting vxlan)
        {
            CheckParameter(vxlan);

            lock (cmdbLockObject)
            {
                ConfigurationManagement.Dao.OverlayVlanSetting dao = session.GetDao<ConfigurationManagement.Dao.OverlayVlanSetting>();

                // A setting already missing from the database is skipped silently.
                if (dao.Read(vxlan.Identifier) != null)
                {
                    dao.Delete(vxlan);
                }
            }
        }

        /// <summary>
        /// Update the instance of overlay vlan setting model on database.
        /// </summary>
        /// <param name="vxlan">Instance of overlay vlan setting model.</param>
        /// <param name="session">Database transaction session.</param>
        /// <param name="scope">Instance of virtual network scope model.</param>
        public static void UpdateOverlayVlanSetting(
            Transaction session,
            OverlayVlanSetting vxlan,
            VirtualNetworkScope scope)
        {
            // Support flush settings (No target id was specified)
            vxlan.TargetId = scope.Identifier;

            // TargetId is reset to the scope before the update, the same as on creation.
            CheckParameter(vxlan);

            lock (cmdbLockObject)
            {
                ConfigurationManagement.Dao.OverlayVlanSetting dao = session.GetDao<ConfigurationManagement.Dao.OverlayVlanSetting>();

                // A missing setting is logged by name as a warning and is not recreated.
                if (dao.Read(vxlan.Identifier) == null)
                {
                    // Target class does not exist in CMDB.
                    Logger.DebugLog(
                        ProviderUtility.GetMethodName(),
                        DLevel.WARN,
                        string.Format(CultureInfo.CurrentCulture, Resources.WarningNotFoundModelFromDatabase, vxlan.Name));
                    return;
                }

                dao.Update(vxlan);
            }
        }

        /// <summary>
        /// Gets a list of device vlan setting model on database.
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <returns>Instance of device vlan setting model list.</returns>
        public static List<DeviceVlan> EnumerateDeviceVlan(Transaction session)
        {
            ConfigurationManagement.Dao.NetworkDevice dao = session.GetDao<ConfigurationManagement.Dao.NetworkDevice>();
            ConfigurationManagement.Dao.DeviceVlan dao2 = session.GetDao<ConfigurationManagement.Dao.DeviceVlan>();

            List<DeviceVlan> list = new List<DeviceVlan>();
            // Only PFSWITCH devices are walked; the VLAN lists of all of them are merged into one
            // list.
            foreach (NetworkDevice device in dao.Enumerate(NetworkDeviceType.PFSWITCH))
            {
                list.AddRange(dao2.Enumerate(device));
            }

            return list;
        }

        /// <summary>
        /// Updates overlay vlan setting model connected with PF-switch control setting information on CMDB.
        /// </summary>
        /// <param name="session">Database transaction session.</param>
        /// <param name="vxlan">Overlay vlan setting model.</param>
        /// <param name="portGroupList">List of instance of PF-switch control setting model.</param>
        public static void ChangeConnectDeviceVlan(Transaction session, OverlayVlanSetting vxlan, List<DeviceVlan> portGroupList)
        {
            ConfigurationManagement.Dao.DeviceVlan dao = session.GetDao<ConfigurationManagement.Dao.DeviceVlan>();
            List<DeviceVlan> createList = new List<DeviceVlan>();
            // Same reconcile as ChangeConnectDatacenter: current links not requested are removed,
            // and requested ones not linked are added.
            List<DeviceVlan> delList = new List<DeviceVlan>(dao.Enumerate(vxlan));

            // Gets connection-closed port group.
            foreach (DeviceVlan portGroup in portGroupList)
            {
                DeviceVlan data = delList.Find(target => target.Identifier.Equals(portGroup.Identifier));
                if (data == null)
                {
                    // New created association between the two.
                    createList.Add(portGroup);
                }
                else
                {
                    // Existing association.
                    delList.Remove(data);
                }
            }

            // Disconnect runs before Connect, so the final links are exactly the requested set.
            dao.Disconnect(vxlan, delList);
            dao.Connect(vxlan, createList);
        }

        /// <summary>
        /// Reserve the instance of model.
        /// </summary>
        /// <param name="identifier">ID of the instance of model.</param>
        /// <param name="owner">Owner key name.</param>
        /// <returns>Result of reserve marker creation.</returns>
        /// <remarks>true:Created it, false:Creation is failed.</remarks>
        public static bool ReserveModel(Guid identifier, string owner)
        {
            // Create the instance of reservation model.
            Model.Reservation[] reservations = new Model.Reservation[] { new Model.Reservation(identifier, owner) };

            // A fresh read-write handle is opened per call and disposed on exit, even when
            // TryCreate throws.
            using (ZenvoNor.Reservation reservation = new ZenvoNor.Reservation(MappedFileMode.READ_WRITE))
            {
                // The result is the TryCreate result, so false means no reservation was made for
                // this identifier.
                return reservation.TryCreate(reservations);
            }
        }

        /// <summary>
        /// Unreserve the instance of model with the owner key name.
        /// </summary>
        /// <param name="owner">Owner key name.</param>
        public static void UnreserveAll(string owner)
        {
            using (ZenvoNor.Reservation reservation = new ZenvoNor.Reservation(MappedFileMode.READ_WRITE))
            {
                // Removes every reservation held by owner. Other owners' reservations stay.
                reservation.DeleteAll(owner);
            }
        }

        /// <summary>
        /// Unreserve the instance of model.
        /// </summary>
        /// <param name="identifier">ID of the instance of model.</param>
        /// <param name="owner">Owner key name.</param>
        public static void UnreserveModel(Guid identifier, string owner)
        {
            using (ZenvoNor.Reservation reservation = new ZenvoNor.Reservation(MappedFileMode.READ_WRITE))
            {
                Model.Reservation ret = reservation.Read(identifier);
                // Only the reservation's own owner can release it, compared by exact ordinal
                // match. With no reservation, nothing is done.
                if (ret != null && ret.Owner == owner)
                {
                    Model.Reservation[] reservations = new Model.Reservation[] { ret };
                    reservation.Delete(reservations);
                }
            }
        }
    }
}
