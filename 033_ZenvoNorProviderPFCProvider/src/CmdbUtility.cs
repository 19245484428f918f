using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.PFCProvider
{
	/// <summary>
	/// Utility class of accessing PFC model.
	/// </summary>
	public class CmdbUtility
	{
		/// <summary>
		/// One lock shared by every Update method in this process, so a record's existence check
		/// and its update are never interleaved with another update made through this class.
		/// </summary>
		private static object cmdbLockObject = new object();


		/// <summary>
		/// Validate the model.
		/// </summary>
		/// <param name="model">Model instance.</param>
		/// <exception cref="ArgumentNullException">Model is null.</exception>
		private static void CheckParameter(ModelBase model)
		{
			// Every public entry point that takes a model runs this first, so a null model fails
			// here with ArgumentNullException instead of deeper in a DAO call.
			if (model == null)
			{
				Logger.MessageLog(ProviderUtility.GetMethodName(), ZenvoNor.DLevel.Information,
								  "Model is null.");
				throw new ArgumentNullException(string.Format(CultureInfo.InvariantCulture, Resources.ErrorArgumentException,
															  "Model is null"));
			}
		}


		/// <summary>
		/// Creates a Manager model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="manager">Manager model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateManager(Transaction session, Manager manager)
		{
			// A null manager throws before any DAO is fetched, so nothing is written.
			CheckParameter(manager);

			// Create Manager model.
			var managerDao = session.GetDao<Dao.Manager>();
			managerDao.Create(manager);
		}


		/// <summary>
		/// Deletes a Manager model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="manager">Manager model.</param>
		/// <exception cref="ProviderException">Failed to delete model.</exception>
		public static void DeleteManager(Transaction session, Manager manager)
		{
			CheckParameter(manager);

			// Delete virtual networks.
			EnumerateVirtualTenantNetwork(session, manager).ForEach(vtn =>
			{
				DeleteVirtualTenantNetwork(session, vtn);
			});

			// Delete Manager.
			var managerDao = session.GetDao<Dao.Manager>();
			// Checking first makes the delete idempotent: a manager already gone is skipped
			// without error.
			if (managerDao.Read(manager.Identifier) != null)
				managerDao.Delete(manager);
		}


		/// <summary>
		/// Updates a Manager model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="manager">Manager model.</param>
		/// <param name="updatePassword">Flag of update password property.</param>
		/// <exception cref="ProviderException">Failed to update model.</exception>
		public static void UpdateManager(Transaction session, Manager manager, bool updatePassword)
		{
			CheckParameter(manager);

			// The existence check and the update happen under the same lock, so another update
			// through this class cannot come between them.
			lock (cmdbLockObject)
			{
				// A manager missing from the database is logged as a warning and skipped rather
				// than treated as an error.
				if (GetManager(session, manager.Identifier) == null)
				{
					Logger.DebugLog(ProviderUtility.GetMethodName(), ZenvoNor.DLevel.Warn,
									string.Format(
										CultureInfo.CurrentCulture,
										Resources.WarningNotFoundModelFromDatabase, manager.HostName));
					return;
				}

				var managerDao = session.GetDao<Dao.Manager>();
				// The flag is passed to the DAO so the stored password is only touched when the
				// caller asks for it.
				managerDao.Update(manager, updatePassword);
			}
		}


		/// <summary>
		/// Returns the Manager model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <returns>Manager model list.</returns>
		public static List<Manager> GetManagerList(Transaction session)
		{
			var managerDao = session.GetDao<Dao.Manager>();
			// Only managers of the PhysicalFabricConfigurator type are returned; other manager
			// types in the same database are left out.
			return new List<Manager>(managerDao.Enumerate(ManagerType.PhysicalFabricConfigurator));
		}


		/// <summary>
		/// Returns the Manager model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="id">Manager ID.</param>
		/// <returns>Manager model.</returns>
		public static Manager GetManager(Transaction session, Guid id)
		{
			var managerDao = session.GetDao<Dao.Manager>();
			return managerDao.Read(id);
		}


		/// <summary>
		/// Returns the Manager model.
		/// </summary>
		/// <param name="managerName">Manager host name.</param>
		/// <param name="managerIp">Manager IP address.</param>
		/// <param name="managerPort">Manager port number.</param>
		/// <param name="managerList">Manager model list.</param>
		/// <returns>Manager model.</returns>
		public static Manager GetManager(string managerName, IPAddress managerIp, Int32 managerPort,
										 List<Manager> managerList)
		{
			// A match needs the same port plus either the same host name, ignoring case, or the
			// same IP address. For example, a record with another host name but the same IP and
			// port still matches. Returns the first match, or null when none matches.
			return managerList.Find(manager =>
									((manager.HostName.Equals(managerName, StringComparison.CurrentCultureIgnoreCase) == true
									  || manager.IpAddress.Equals(managerIp)) && (managerPort == manager.PortNo)));
		}


		/// <summary>
		/// Return the Manager model is exists.
		/// </summary>
		/// <param name="managerName">Manager host name.</param>
		/// <param name="managerIp">Manager IP address.</param>
		/// <param name="managerPort">Manager port number.</param>
		/// <param name="managerList">Manager model list.</param>
		/// <returns>True is exists.</returns>
		public static Boolean ContainsManager(string managerName, IPAddress managerIp, Int32 managerPort,
											  List<Manager> managerList)
		{
			// Uses the same matching rule as GetManager, so this is true exactly when GetManager
			// would return a record.
			return managerList.Exists(manager =>
									  ((manager.HostName.Equals(managerName, StringComparison.CurrentCultureIgnoreCase) ==
										true
										|| manager.IpAddress.Equals(managerIp)) && (managerPort == manager.PortNo)));
		}


		/// <summary>
		/// Returns the VirtualTenantNetworkSetting model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="id">VirtualTenantNetworkSetting ID.</param>
		/// <returns>VirtualTenantNetworkSetting model.</returns>
		public static VirtualTenantNetworkSetting GetVirtualTenantNetworkSetting(Transaction session, Guid id)
		{
			VirtualTenantNetworkSetting virtualTenantNetworkSetting;

			var virtualTenantNetworkSettingDao = session.GetDao<Dao.VirtualTenantNetworkSetting>();
			virtualTenantNetworkSetting = virtualTenantNetworkSettingDao.Read(id);

			return virtualTenantNetworkSetting;
		}


		/// <summary>
		/// Enumerates all VirtualTenantNetworkInfo models.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="manager">Manager model.</param>
		/// <returns>Collection of VirtualTenantNetworkInfo model.</returns>
		public static List<VirtualTenantNetworkInfo> EnumerateVirtualTenantNetworkInfo(Transaction session,
																						Manager manager)
		{
			CheckParameter(manager);

			var dao = session.GetDao<Dao.BatchCollector>();
			// The list comes from the batch collector, which gathers each tenant network together
			// with its bridges, routers, external nodes and links.
			return dao.EnumerateVirtualTenantNetworkInfo(manager);
		}


		/// <summary>
		/// Finds VirtualTenantNetworkInfo model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="manager">Manager model.</param>
		/// <param name="name">Querying VirtualTenantNetwork name.</param>
		/// <returns>VirtualTenantNetworkInfo model.</returns>
		/// <exception cref="ArgumentException">Name is null or empty.</exception>
		public static VirtualTenantNetworkInfo GetVirtualTenantNetworkInfo(Transaction session, Manager manager,
																		   String name)
		{
			CheckParameter(manager);

			var dao = session.GetDao<Dao.BatchCollector>();
			// Returns the first tenant network whose info reports the given name, or null when
			// none matches.
			return dao.EnumerateVirtualTenantNetworkInfo(manager).Find(vtn => vtn.ExistsVirtualTenantNetwork(name));
		}


		/// <summary>
		/// Creates the model object hierarchy under specified VirtualTenantNetwork.
		/// </summary>
		/// <param name="session">Transactoin object.</param>
		/// <param name="vtn">VirtualTenantNetworkInfo model.</param>
		/// <param name="manager">Manager model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateVirtualTenantNetworkInfo(Transaction session, VirtualTenantNetworkInfo vtn,
														  Manager manager)
		{
			// A null hierarchy is a no-op, unlike the other Create methods, which throw on null.
			if (vtn == null)
				return;

			CheckParameter(manager);

			// Create VirtualTenantNetwork.
			CreateVirtualTenantNetwork(session, vtn.VirtualTenantNetwork, manager);

			// Create VirtualBridge with Ports and VLANs.
			foreach (var bridge in vtn.VirtualBridgeList)
			{
				CreateVirtualBridgeInfo(session, bridge, vtn.VirtualTenantNetwork);
			}

			// Create VirtualRouter with Ports and Routings.
			foreach (var router in vtn.VirtualRouterList)
			{
				CreateVirtualRouterInfo(session, router, vtn.VirtualTenantNetwork);
			}

			// Create VirtualExternal with VLAN and Port.
			foreach (var external in vtn.VirtualNodeList)
			{
				CreateVirtualExternalInfo(session, external, vtn.VirtualTenantNetwork);
			}

			// Create Link relations.
			foreach (var link in vtn.VirtualLinkList)
			{
				// Links are created after all bridges, routers and external nodes, so the ports
				// they join have already been created.
				CreateVirtualLink(session, link, vtn);
			}
		}


		/// <summary>
		/// Creates the model object hierarchy under the specified VirtualTenantNetwork.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="bridge">VirtualBridgeInfo model.</param>
		/// <param name="vtn">VirtualTenantNetwork model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateVirtualBridgeInfo(Transaction session, VirtualBridgeInfo bridge,
												   VirtualTenantNetwork vtn)
		{
			// The bridge must exist before its VLANs and ports, which are attached to it by its
			// identifier.
			CreateNetworkDevice(session, bridge.Bridge, vtn);

			// Create VLANs.
			foreach (var vlan in bridge.VlanList)
			{
				CreateDeviceVlan(session, vlan, bridge.Bridge);
			}

			// Create DevicePorts.
			foreach (var port in bridge.InterfaceList)
			{
				CreateDevicePort(session, port, bridge.Bridge);
			}
		}


		/// <summary>
		/// Creates the model object hierarchy under the specified VirtualTenantNetwork.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="router">VirtualRouterInfo model.</param>
		/// <param name="vtn">VirtualTenantNetwork model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateVirtualRouterInfo(Transaction session, VirtualRouterInfo router,
												   VirtualTenantNetwork vtn)
		{
			// The router must exist before its ports and routes, which are attached to it by its
			// identifier.
			CreateNetworkDevice(session, router.Router, vtn);

			// Create DevicePorts.
			foreach (var port in router.InterfaceList)
			{
				CreateDevicePort(session, port, router.Router);
			}

			// Create DeviceRoutings.
			foreach (var routing in router.RoutingList)
			{
				CreateDeviceRouting(session, routing, router.Router);
			}
		}


		/// <summary>
		/// Creates the model object hierarchy under specified VirtualTenantNetwork.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="external">VirtualExternalInfo model.</param>
		/// <param name="vtn">VirtualTenantNetwork model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateVirtualExternalInfo(Transaction session, VirtualExternalInfo external,
													 VirtualTenantNetwork vtn)
		{
			// External nodes are stored as logical devices rather than network devices, so they
			// use the LogicalDeviceInfo overloads below.
			CreateLogicalDeviceInfo(session, external.VirtualNode, vtn);

			// Create DevicePorts.
			foreach (var port in external.InterfaceList)
			{
				CreateDevicePort(session, port, external.VirtualNode);
			}
			// An external node carries at most one VLAN, and a null VLAN is simply skipped.
			if (external.Vlan != null)
			{
				CreateDeviceVlan(session, external.Vlan, external.VirtualNode);
			}
		}


		/// <summary>
		/// Creates the model relations of VirtualLink.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="link">VirtualLink model.</param>
		/// <param name="vtn">VirtualTenantNetworkInfo model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateVirtualLink(Transaction session, VirtualLink link,
											 VirtualTenantNetworkInfo vtn)
		{
			// A link the hierarchy cannot turn into a port relation yields null and is skipped
			// without error.
			var relation = vtn.ConstructPortRelation(link);
			if (relation != null)
			{
				ConnectPort(session, relation);
			}
		}


		/// <summary>
		/// Creates a VirtualTenantNetwork model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="vtn">VirtualTenantNetwork model.</param>
		/// <param name="manager">Manager model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateVirtualTenantNetwork(Transaction session, VirtualTenantNetwork vtn, Manager manager)
		{
			CheckParameter(vtn);
			CheckParameter(manager);

			var dao = session.GetDao<Dao.VirtualTenantNetwork>();
			// The network is created before it is connected, so the connect step refers to a
			// stored record.
			dao.Create(vtn);
			dao.Connect(manager, vtn);
		}


		/// <summary>
		/// Deletes a VirtualTenantNetwork model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="vtn">VirtualTenantNetwork model.</param>
		/// <exception cref="ProviderException">Failed to delete model.</exception>
		public static void DeleteVirtualTenantNetwork(Transaction session, VirtualTenantNetwork vtn)
		{
			CheckParameter(vtn);

			// Delete VirtualTenantNetwork.
			var vtnDao = session.GetDao<Dao.VirtualTenantNetwork>();
			// A tenant network that is already gone is skipped, which keeps deletion idempotent.
			if (vtnDao.Read(vtn.Identifier) != null)
				vtnDao.Delete(vtn);
		}


		/// <summary>
		/// Updates a VirtualTenantNetwork model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="vtn">VirtualTenantNetwork model.</param>
		/// <exception cref="ProviderException">Failed to update model.</exception>
		public static void UpdateVirtualTenantNetwork(Transaction session, VirtualTenantNetwork vtn)
		{
			CheckParameter(vtn);

			// The check and the update share one lock, so no other update through this class can
			// run between them.
			lock (cmdbLockObject)
			{
				// A missing network is logged as a warning and skipped, not raised.
				if (GetVirtualTenantNetwork(session, vtn.Identifier) == null)
				{
					Logger.DebugLog(ProviderUtility.GetMethodName(), ZenvoNor.DLevel.Warn,
									string.Format(
										CultureInfo.CurrentCulture,
										Resources.WarningNotFoundModelFromDatabase, vtn.Name));
					return;
				}

				var vtnDao = session.GetDao<Dao.VirtualTenantNetwork>();
				vtnDao.Update(vtn);
			}
		}


		/// <summary>
		/// Returns the VirtualTenantNetwork model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="manager">Manager model.</param>
		/// <returns>VirtualTenantNetwork model list.</returns>
		public static List<VirtualTenantNetwork> EnumerateVirtualTenantNetwork(Transaction session, Manager manager)
		{
			CheckParameter(manager);

			var vtnDao = session.GetDao<Dao.VirtualTenantNetwork>();
			// The DAO's enumeration is copied into a new list, so callers such as DeleteManager
			// can delete records while walking the result.
			var vtnList = new List<VirtualTenantNetwork>(vtnDao.Enumerate(manager));
			return vtnList;
		}


		/// <summary>
		/// Returns the VirtualTenantNetwork model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="id">VirtualTenantNetwork ID.</param>
		/// <returns>VirtualTenantNetwork model.</returns>
		public static VirtualTenantNetwork GetVirtualTenantNetwork(Transaction session, Guid id)
		{
			var vtnDao = session.GetDao<Dao.VirtualTenantNetwork>();
			return vtnDao.Read(id);
		}


		/// <summary>
		/// Creates a NetworkDevice model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="device">NetworkDevice model.</param>
		/// <param name="vtn">VirtualTenantNetwork model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateNetworkDevice(Transaction session, NetworkDevice device, VirtualTenantNetwork vtn)
		{
			CheckParameter(device);
			CheckParameter(vtn);

			// This sets the caller's object, so the device keeps its new parent after the call
			// returns.
			device.ParentId = vtn.Identifier;

			var dao = session.GetDao<Dao.NetworkDevice>();
			dao.Create(device);
		}


		/// <summary>
		/// Deletes a NetworkDevice model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="device">NetworkDevice model.</param>
		/// <exception cref="ProviderException">Failed to delete model.</exception>
		public static void DeleteNetworkDevice(Transaction session, NetworkDevice device)
		{
			CheckParameter(device);

			// Delete NetworkDevice.
			var deviceDao = session.GetDao<Dao.NetworkDevice>();
			// A device that is already gone is skipped without error.
			if (deviceDao.Read(device.Identifier) != null)
				deviceDao.Delete(device);
		}


		/// <summary>
		/// Updates a NetworkDevice model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="device">NetworkDevice model.</param>
		/// <exception cref="ProviderException">Failed to update model.</exception>
		public static void UpdateNetworkDevice(Transaction session, NetworkDevice device)
		{
			CheckParameter(device);
			lock (cmdbLockObject)
			{
				var deviceDao = session.GetDao<Dao.NetworkDevice>();
				// A missing device is logged as a warning and left alone rather than recreated.
				if (deviceDao.Read(device.Identifier) == null)
				{
					Logger.DebugLog(
						ProviderUtility.GetMethodName(), ZenvoNor.DLevel.Warn,
						string.Format(
							CultureInfo.CurrentCulture,
							Resources.WarningNotFoundModelFromDatabase, device.Name));
					return;
				}
				deviceDao.Update(device);
			}
		}


		/// <summary>
		/// Creates a LogicalDeviceInfo model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="device">LogicalDeviceInfo model.</param>
		/// <param name="vtn">VirtualTenantNetwork model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateLogicalDeviceInfo(Transaction session, LogicalDeviceInfo device,
												   VirtualTenantNetwork vtn)
		{
			CheckParameter(device);
			CheckParameter(vtn);

			// This sets the caller's object, so the device keeps its new parent after the call
			// returns.
			device.ParentId = vtn.Identifier;

			var dao = session.GetDao<Dao.LogicalDeviceInfo>();
			dao.Create(device);
		}


		/// <summary>
		/// Deletes a LogicalDeviceInfo model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="device">LogicalDeviceInfo model.</param>
		/// <exception cref="ProviderException">Failed to delete model.</exception>
		public static void DeleteLogicalDeviceInfo(Transaction session, LogicalDeviceInfo device)
		{
			CheckParameter(device);

			// Delete DeviceVlans belong with LogicalDeviceInfo.
			var vlanDao = session.GetDao<Dao.DeviceVlan>();
			// VLANs are removed before the device itself. The enumeration is first copied into a
			// list so that deleting does not change the sequence being read.
			new List<DeviceVlan>(vlanDao.Enumerate(device)).ForEach(vlan =>
			{
				vlanDao.Delete(vlan);
			});

			// Delete LogicalDeviceInfo.
			var deviceDao = session.GetDao<Dao.LogicalDeviceInfo>();
			// A device that is already gone is skipped, so the call can be repeated safely.
			if (deviceDao.Read(device.Identifier) != null)
				deviceDao.Delete(device);
		}


		/// <summary>
		/// Updates a LogicalDeviceInfo model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="device">LogicalDeviceInfo model.</param>
		/// <exception cref="ProviderException">Failed to update model.</exception>
		public static void UpdateLogicalDeviceInfo(Transaction session, LogicalDeviceInfo device)
		{
			CheckParameter(device);
			lock (cmdbLockObject)
			{
				var dao = session.GetDao<Dao.LogicalDeviceInfo>();
				// A missing logical device is logged as a warning and skipped.
				if (dao.Read(device.Identifier) == null)
				{
					Logger.DebugLog(
						ProviderUtility.GetMethodName(), ZenvoNor.DLevel.Warn,
						string.Format(
							CultureInfo.CurrentCulture,
							Resources.WarningNotFoundModelFromDatabase, device.Name));
					return;
				}
				dao.Update(device);
			}
		}


		/// <summary>
		/// Creates a DeviceVlan model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="vlan">DeviceVlan model.</param>
		/// <param name="device">NetworkDevice model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateDeviceVlan(Transaction session, DeviceVlan vlan, NetworkDevice device)
		{
			CheckParameter(vlan);
			CheckParameter(device);

			var dao = session.GetDao<Dao.DeviceVlan>();
			// The VLAN is created before it is connected to its device, which needs a stored
			// record.
			dao.Create(vlan);
			dao.Connect(device, new List<DeviceVlan> { vlan });
		}


		/// <summary>
		/// Creates a DeviceVlan model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="vlan">DeviceVlan model.</param>
		/// <param name="device">LogicalDeviceInfo model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateDeviceVlan(Transaction session, DeviceVlan vlan, LogicalDeviceInfo device)
		{
			CheckParameter(vlan);
			CheckParameter(device);

			var dao = session.GetDao<Dao.DeviceVlan>();
			// The VLAN is created before it is connected to its device, which needs a stored
			// record.
			dao.Create(vlan);
			dao.Connect(device, new List<DeviceVlan> { vlan });
		}


		/// <summary>
		/// Deletes a DeviceVlan model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="vlan">DeviceVlan model.</param>
		/// <exception cref="ProviderException">Failed to delete model.</exception>
		public static void DeleteDeviceVlan(Transaction session, DeviceVlan vlan)
		{
			CheckParameter(vlan);

			// Delete VLAN.
			var vlanDao = session.GetDao<Dao.DeviceVlan>();
			// A VLAN that is already gone is skipped without error.
			if (vlanDao.Read(vlan.Identifier) != null)
				vlanDao.Delete(vlan);
		}


		/// <summary>
		/// Replaces a DeviceVlan model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="oldVlan">Old DeviceVlan model.</param>
		/// <param name="newVlan">New DeviceVlan model.</param>
		/// <param name="device">NetworkDevice model.</param>
		/// <exception cref="ProviderException">Failed to update model.</exception>
		public static void UpdateDeviceVlan(Transaction session, DeviceVlan oldVlan, DeviceVlan newVlan,
											NetworkDevice device)
		{
			// A replace is a delete followed by a create, so the new VLAN may have a different
			// identifier. If the delete throws, nothing new is created.
			DeleteDeviceVlan(session, oldVlan);
			CreateDeviceVlan(session, newVlan, device);
		}


		/// <summary>
		/// Replaces a DeviceVlan model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="oldVlan">Old DeviceVlan model.</param>
		/// <param name="newVlan">New DeviceVlan model.</param>
		/// <param name="device">LogicalDeviceInfo model.</param>
		/// <exception cref="ProviderException">Failed to update model.</exception>
		public static void UpdateDeviceVlan(Transaction session, DeviceVlan oldVlan, DeviceVlan newVlan,
											LogicalDeviceInfo device)
		{
			// Same delete-then-create order as the NetworkDevice overload. A missing old VLAN is
			// skipped and the new one is still created.
			DeleteDeviceVlan(session, oldVlan);
			CreateDeviceVlan(session, newVlan, device);
		}


		/// <summary>
		/// Creates a DevicePort model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="port">DevicePort model.</param>
		/// <param name="device">NetworkDevice model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateDevicePort(Transaction session, DevicePort port, NetworkDevice device)
		{
			CheckParameter(port);
			CheckParameter(device);

			// This sets the caller's object, so the port keeps its new parent after the call
			// returns.
			port.ParentId = device.Identifier;

			var dao = session.GetDao<Dao.DevicePort>();
			dao.Create(port);
		}


		/// <summary>
		/// Creates a DevicePort model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="port">DevicePort model.</param>
		/// <param name="device">LogicalDevicInfo model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateDevicePort(Transaction session, DevicePort port, LogicalDeviceInfo device)
		{
			CheckParameter(port);
			CheckParameter(device);

			// This sets the caller's object, so the port keeps its new parent after the call
			// returns.
			port.ParentId = device.Identifier;

			var dao = session.GetDao<Dao.DevicePort>();
			dao.Create(port);
		}


		/// <summary>
		/// Deletes a DevicePort model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="port">DevicePort model.</param>
		/// <exception cref="ProviderException">Failed to delete model.</exception>
		public static void DeleteDevicePort(Transaction session, DevicePort port)
		{
			CheckParameter(port);

			// Delete port.
			var portDao = session.GetDao<Dao.DevicePort>();
			// A port that is already gone is skipped without error.
			if (portDao.Read(port.Identifier) != null)
				portDao.Delete(port);
		}


		/// <summary>
		/// Updates a DevicePort model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="port">DevicePort model.</param>
		/// <exception cref="ProviderException">Failed to update model.</exception>
		public static void UpdateDevicePort(Transaction session, DevicePort port)
		{
			CheckParameter(port);
			lock (cmdbLockObject)
			{
				var dao = session.GetDao<Dao.DevicePort>();
				// A missing port is logged as a warning and skipped.
				if (dao.Read(port.Identifier) == null)
				{
					Logger.DebugLog(
						ProviderUtility.GetMethodName(), ZenvoNor.DLevel.Warn,
						string.Format(
							CultureInfo.CurrentCulture,
							Resources.WarningNotFoundModelFromDatabase, port.Name));
					return;
				}
				dao.Update(port);
			}
		}


		/// <summary>
		/// Creates a DeviceRouting model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="routing">DeviceRouting model.</param>
		/// <param name="device">NetworkDevice model.</param>
		/// <exception cref="ProviderException">Failed to create model.</exception>
		public static void CreateDeviceRouting(Transaction session, DeviceRouting routing, NetworkDevice device)
		{
			CheckParameter(routing);
			CheckParameter(device);

			var dao = session.GetDao<Dao.DeviceRouting>();
			// The route is created before it is connected to its device, which needs a stored
			// record.
			dao.Create(routing);
			dao.Connect(device, new List<DeviceRouting> { routing });
		}


		/// <summary>
		/// Deletes a DeviceRouting model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="routing">DeviceRouting model.</param>
		/// <exception cref="ProviderException">Failed to delete model.</exception>
		public static void DeleteDeviceRouting(Transaction session, DeviceRouting routing)
		{
			CheckParameter(routing);

			// Delete routing.
			var routingDao = session.GetDao<Dao.DeviceRouting>();
			// A route that is already gone is skipped without error.
			if (routingDao.Read(routing.Identifier) != null)
				routingDao.Delete(routing);
		}


		/// <summary>
		/// Updates a DeviceRouting model.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="routing">DeviceRouting model.</param>
		/// <exception cref="ProviderException">Failed to update model.</exception>
		public static void UpdateDeviceRouting(Transaction session, DeviceRouting routing)
		{
			CheckParameter(routing);
			lock (cmdbLockObject)
			{
				var dao = session.GetDao<Dao.DeviceRouting>();
				// Routes have no name, so the warning identifies the route as destination:gateway.
				if (dao.Read(routing.Identifier) == null)
				{
					Logger.DebugLog(
						ProviderUtility.GetMethodName(), ZenvoNor.DLevel.Warn,
						string.Format(
							CultureInfo.CurrentCulture,
							Resources.WarningNotFoundModelFromDatabase, routing.DestinationAddress + ":" + routing.RoutingGateway));
					return;
				}
				dao.Update(routing);
			}
		}


		/// <summary>
		/// Creates a PortRelation relation.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="relation">PortRelation model.</param>
		/// <exception cref="ProviderException">Failed to create relation.</exception>
		public static void ConnectPort(Transaction session, PortRelation relation)
		{
			var dao = session.GetDao<Dao.PortRelation>();

			// Only creates the relation when neither direction exists yet, so connecting the same
			// pair twice, in either order, leaves one record.
			if (GetPortRelation(session, relation) == null)
				dao.Create(relation);
		}


		/// <summary>
		/// Deletes a PortRelation relation.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="relation">PortRelation model.</param>
		/// <exception cref="ProviderException">Failed to disconnect port.</exception>
		public static void DisconnectPort(Transaction session, PortRelation relation)
		{
			var dao = session.GetDao<Dao.PortRelation>();
			// Deletes the stored record, which may be stored in the reverse direction from the one
			// passed in.
			var link = GetPortRelation(session, relation);
			if (link != null)
				dao.Delete(link);
		}


		/// <summary>
		/// Returns the PortRelation instance.
		/// </summary>
		/// <param name="session">Transaction object.</param>
		/// <param name="relation">PortRelation model.</param>
		/// <returns>PortRelation instance if exists, otherwise null.</returns>
		public static PortRelation GetPortRelation(Transaction session, PortRelation relation)
		{
			var dao = session.GetDao<Dao.PortRelation>();

			// Relations are treated as undirected: (port, target) is looked up first, then
			// (target, port).
			return dao.Read(relation.PortId, relation.TargetId) ?? dao.Read(relation.TargetId, relation.PortId);
		}


		/// <summary>
		/// Reserves a model.
		/// </summary>
		/// <param name="identifier">Reserved model ID.</param>
		/// <param name="owner">Reserve owner.</param>
		/// <returns>True if the specified model has not been created.</returns>
		public static Boolean ReserveModel(Guid identifier, string owner)
		{
			var reservations = new[]
			{
				new Model.Reservation(identifier, owner)
			};
			// A new reservation store is opened for each call and disposed here. Whether this
			// prevents collisions between jobs depends on the store, since no lock in this class
			// covers it.
			using (var dao = new ZenvoNor.Reservation(MappedFileMode.Provider))
			{
				// Returns the store's result for the attempt, so false means the identifier could
				// not be reserved for this owner.
				return dao.TryCreate(reservations);
			}
		}


		/// <summary>
		/// Unreserves all model.
		/// </summary>
		/// <param name="owner">Reserve owner.</param>
		public static void UnreserveAll(String owner)
		{
			using (var dao = new ZenvoNor.Reservation(MappedFileMode.Provider))
			{
				// Removes every reservation held by this owner. Other owners' reservations are
				// untouched.
				dao.DeleteAll(owner);
			}
		}


		/// <summary>
		/// Unreserves a model.
		/// </summary>
		/// <param name="identifier">Reserved model ID.</param>
		/// <param name="owner">Reserve owner.</param>
		public static void UnreserveModel(Guid identifier, string owner)
		{
			using (var dao = new ZenvoNor.Reservation(MappedFileMode.Provider))
			{
				var reservation = dao.Read(identifier);
				// Only the owner of a reservation can release it. A missing reservation, or one
				// held by another owner, is left as it is without error.
				if (reservation != null && reservation.Owner == owner)
				{
					var reservations = new[]
					{
						reservation
					};
					dao.Delete(reservations);
				}
			}
		}
	}
}
