/*
 * Aligns the CMDB's NetworkDevice and DevicePort models for one SwitchBlade manager with what the
 * switch reports through protocol. First, a matching switch among the unknown devices is set to
 * Normal and connected to the manager. Next, the manager's switches are synced: a missing switch
 * is created with its ports, an existing one has its ports refreshed, and switches the hardware no
 * longer reports are marked delete-pending or removed. Creation and the Normal change run under a
 * static lock and are re-checked inside a fresh transaction. Each step releases its own
 * reservations in finally.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.SwitchBlade
{
	/// <summary>
	/// CollectSwitchBase クラスは、SwitchBladeOperationBase クラスから派生し、
	/// ネットワーク関連の操作を行うオペレーションのNetworkDeviceモデル情報の収
	/// 集をおこないます。
	/// </summary>
	public class CollectSwitchBase : SwitchBladeOperationBase
	{
		/// <summary>
		/// CollectSwitchBase クラスのインスタンスを初期化します。
		/// </summary>
		public CollectSwitchBase(Manager manager)
			: base(manager)
		{
		}

		/// <summary>
		/// 実際の処理をおこないます。
		/// </summary>
		protected override void Worker()
		{
			// Both steps call protocol.GetSwitchBlade, so the protocol must exist first;
			// DeleteProtocol runs in finally.
			CreateProtocol(Manager);

			try
			{
				// The order matters as written: updateNetworkDevice may connect an unknown switch
				// to the manager before collectNetworkDevice lists the manager's switches.
				updateNetworkDevice();
				collectNetworkDevice();
			}
			finally
			{
				DeleteProtocol();
			}
		}

		/// <summary>
		/// NetworkDeviceモデル情報の更新をおこないます。
		/// </summary>
		private void updateNetworkDevice()
		{
			List<NetworkDevice> devices;
			List<Guid> reservedManagedObjects = new List<Guid>();

			SwitchBladeInfo device = protocol.GetSwitchBlade();

			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				// Every unknown switch is reserved, not only the one matching this manager. A
				// failed reservation is only logged.
				devices = getUnknownSwitchs(session);

				foreach (NetworkDevice nd in devices)
				{
					if (reserveModel(nd.Identifier, OWNER))
					{
						reservedManagedObjects.Add(nd.Identifier);

						SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
							String.Format(CultureInfo.CurrentCulture, Resources.TraceReserve,
								typeof(NetworkDevice).Name,
								NetworkOperationBase.getDeviceString(nd))
									);
					}
					else
					{
						SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
							String.Format(CultureInfo.CurrentCulture, Resources.ErrorNotReserve,
								typeof(NetworkDevice).Name,
								NetworkOperationBase.getDeviceString(nd))
									);

					}
				}
			}

			try
			{
				SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG,
					device.Name + " " + device.Model + " " + device.Description);

				// First a cheap check on the earlier snapshot. Then, under the lock, a fresh read
				// of unknown switches confirms the device is still unknown before it is changed.
				if (containsNetworkDevice(device.Name, Manager.IpAddress, devices))
				{
					// lockInstance is static, so every instance of this class shares this section
					// within the process.
					lock (lockInstance)
					{
						using (Transaction session = Cmdb.Default.GetTransaction())
						{
							ZenvoNor.ConfigurationManagement.Dao.NetworkDevice deviceDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();

							List<NetworkDevice> currentDevices = getUnknownSwitchs(session);
							if (containsNetworkDevice(device.Name, Manager.IpAddress, currentDevices))
							{
								NetworkDevice networkDevice = ConvertNetworkDevice(device);
								// The target comes from the first snapshot, not from
								// currentDevices. Only type, function type and the two statuses
								// are copied from the converted switch info.
								NetworkDevice target = getNetworkDevice(device.Name, Manager.IpAddress, devices);
								target.Type = networkDevice.Type;
								target.FunctionType = networkDevice.FunctionType;
								target.ManagedStatus = ManagedStatus.Normal;
								target.ManagedSubStatus = ManagedSubStatus.Normal;
								deviceDao.Update(target, false);
								deviceDao.Connect(Manager, target, "");

								// The update and the connection to this manager are committed
								// together; if the re-check fails, nothing is written.
								session.Commit();
							}
						}
					}
				}
			}
			finally
			{
				ReleaseReserveModels(reservedManagedObjects);
			}
		}

		/// <summary>
		/// NetworkDeviceモデル情報の収集をおこないます。
		/// </summary>
		private void collectNetworkDevice()
		{
			List<NetworkDevice> devices;
			List<Guid> reservedManagedObjects = new List<Guid>();

			SwitchBladeInfo device = protocol.GetSwitchBlade();

			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				devices = getSwitchs(session, Manager);
			}

			// The returned list decides which existing switches may be changed below, and finally
			// passes it to ReleaseReserveModels.
			reservedManagedObjects = GetReserveModels(devices);

			try
			{
				SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG,
						device.Name + " " + device.Model + " " + device.Description);

				// A switch that is reported but not yet stored is created only after a second
				// lookup under the lock, so concurrent runs do not both create it.
				if (!containsNetworkDevice(device.Name, Manager.IpAddress, devices))
				{
					lock (lockInstance)
					{

						using (Transaction session = Cmdb.Default.GetTransaction())
						{
							ZenvoNor.ConfigurationManagement.Dao.NetworkDevice deviceDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();

							devices = getSwitchs(session, Manager);
							if (!containsNetworkDevice(device.Name, Manager.IpAddress, devices))
							{
								NetworkDevice networkDevice = ConvertNetworkDevice(device);

								createSwitch(session, Manager, networkDevice);
								collectDevicePort(session, networkDevice);
							}

							// The commit runs even when the re-check found the switch already
							// present; in that case nothing was written.
							session.Commit();
						}
					}
				}
				else
				{
					// For a stored switch, ports are re-synced and delete-pending is cleared, but
					// only if this run holds it in the reserved list.
					NetworkDevice networkDevice = getNetworkDevice(device.Name, Manager.IpAddress, devices);

					if (reservedManagedObjects.Contains(networkDevice.Identifier))
					{
						using (Transaction session = Cmdb.Default.GetTransaction())
						{
							ZenvoNor.ConfigurationManagement.Dao.NetworkDevice deviceDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();

							collectDevicePort(session, networkDevice);
							changeDeletePending(session, networkDevice, false);

							session.Commit();
						}
					}

					// After this removal, devices holds only this manager's switches that the
					// hardware no longer reports.
					devices.Remove(networkDevice);
				}

				// Each leftover switch is handled and committed in its own transaction; switches
				// not in the reserved list are left untouched.
				foreach (NetworkDevice networkDevice in devices)
				{
					using (Transaction session = Cmdb.Default.GetTransaction())
					{
						ZenvoNor.ConfigurationManagement.Dao.NetworkDevice deviceDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();

						if (reservedManagedObjects.Contains(networkDevice.Identifier))
						{
							SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
								String.Format(CultureInfo.CurrentCulture, Resources.WarningCollect,
									typeof(NetworkDevice).Name,
									NetworkOperationBase.getDeviceString(networkDevice))
										);

							notifyMessage(
								String.Format(CultureInfo.CurrentCulture, Resources.UsualDosentExist, networkDevice.Name)
									);

							// A Normal switch is only flagged delete-pending, together with all
							// its ports; a switch in any other state is removed.
							if (networkDevice.ManagedStatus == ManagedStatus.Normal)
							{
								changeDeletePending(session, networkDevice, true);
								SetDeletePending(session, networkDevice);
							}
							else
							{
								removeNetworkDevice(session, networkDevice);
							}

						}

						session.Commit();
					}
				}
			}
			finally
			{
				ReleaseReserveModels(reservedManagedObjects);
			}
		}

		/// <summary>
		/// DevicePortモデルの収集をおこないます。
		/// </summary>
		/// <param name="session">
		/// Transaction クラスのインスタンス。
		/// </param>
		/// <param name="device">
		/// DevicePortをもつ機器を示す NetworkDevice クラスのインスタンス。
		/// </param>
		private void collectDevicePort(Transaction session, NetworkDevice device)
		{
			ZenvoNor.ConfigurationManagement.Dao.DevicePort deviceDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DevicePort>();
			List<DevicePort> ports;
			// Stored ports are matched to the switch's LAN endpoints by the device's IP address
			// and the port name.
			List<LANEndPoint> LANEndPoints = protocol.GetLANEndPoint();

			ports = getDevicePorts(session, device);

			foreach (LANEndPoint lanEndpoint in LANEndPoints)
			{
				SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG,
					lanEndpoint.PortName + " " + lanEndpoint.PortStatus + " " + lanEndpoint.PortType);

				// A reported port with no stored match is created from the endpoint; a matched
				// port has its delete-pending flag cleared.
				if (!containsDevicePort(device.IpAddress, lanEndpoint.PortName, ports))
				{
					DevicePort port = ConvertDevicePort(lanEndpoint);
					createDevicePort(session, device, port);
				}
				else
				{
					DevicePort port = getDevicePort(device.IpAddress, lanEndpoint.PortName, ports);
					// Removing matched ports leaves only the ports the switch no longer reports,
					// which the next loop removes.
					ports.Remove(port);
					changeDeletePending(session, port, false);
				}
			}

			foreach (DevicePort port in ports)
			{
				SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
					String.Format(CultureInfo.CurrentCulture, Resources.WarningCollect,
						typeof(DevicePort).Name,
						NetworkOperationBase.getPortString(port))
							);

				// Ports are removed directly, without the delete-pending stage used for switches.
				removeDevicePort(session, port);
			}
		}

		/// <summary>
		/// 機器のすべてのポートに削除保留を設定します。
		/// </summary>
		/// <param name="session">
		/// Transaction クラスのインスタンス。
		/// </param>
		/// <param name="device">
		/// NetworkDevice クラスのインスタンス。
		/// </param>
		private void SetDeletePending(Transaction session, NetworkDevice device)
		{
			// Every port of the device is flagged in the caller's session; the caller commits.
			List<DevicePort> ports = getDevicePorts(session, device);

			foreach (DevicePort port in ports)
			{
				changeDeletePending(session, port, true);
			}
		}

		/// <summary>
		/// Shared by all instances; it guards the check-then-update section in updateNetworkDevice
		/// and the check-then-create section in collectNetworkDevice.
		/// </summary>
		private static object lockInstance = new object();
	}
}
