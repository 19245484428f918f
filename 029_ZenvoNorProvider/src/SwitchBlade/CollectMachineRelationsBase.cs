/*
 * Connects one NIC to the management port of the SwitchBlade it sits behind, using the manager's
 * MAC address table. A protocol is created for the manager, the manager's network devices are
 * reserved under OWNER, and the device with the manager's IP address is chosen as the source
 * switch. The MAC table entry that matches the NIC's address leads to a port on that switch. If
 * that port is a management port with no relation to this NIC yet, any NIC parts on the port are
 * disconnected, this NIC is connected, and the port is marked Normal. Reservations and the
 * protocol are released in finally.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.SwitchBlade
{
	/// <summary>
	/// CollectMachineRelationsBase クラスは、SwitchBladeOperationBase クラスから派生し、
	/// ネットワーク関連の操作をおこなうオペレーションのマシン関連モデル情報の収集を行います。
	/// </summary>
	public class CollectMachineRelationsBase : SwitchBladeOperationBase
	{
		/// <summary>
		/// 内部処理に用いる予約者の文字列を示します。このフィールドは定数です。
		/// </summary>
		private const string EXCEPT_RESERVE_OENER = "ASWM";

		/// <summary>
		/// NICを取得または設定します。
		/// </summary>
		private Parts nic;

		/// <summary>
		/// CollectMachineRelationsBase クラスのインスタンスを初期化します。
		/// </summary>
		public CollectMachineRelationsBase(Manager manager, Parts nic)
			: base(manager)
		{
			this.nic = nic;
		}

		/// <summary>
		/// 実際の処理を行います。
		/// </summary>
		protected override void Worker()
		{
			// The protocol is created before the try block because GetMacTable below needs it;
			// DeleteProtocol in finally releases it.
			CreateProtocol(Manager);
			// Holds the identifiers of devices this run may treat as held. The source-switch check
			// below reads it, and finally hands it to ReleaseReserveModels.
			List<Guid> reservedManagedObjects = new List<Guid>();

			try
			{
				using (Transaction session = Cmdb.Default.GetTransaction())
				{
					ZenvoNor.ConfigurationManagement.Dao.Parts partsDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();
					ZenvoNor.ConfigurationManagement.Dao.NetworkDevice deviceDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
					ZenvoNor.ConfigurationManagement.Dao.DevicePort portDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DevicePort>();
					ZenvoNor.ConfigurationManagement.Dao.PortRelation portRelationDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.PortRelation>();

					List<NetworkDevice> devices = new List<NetworkDevice>(deviceDao.Enumerate(Manager));
					// The MAC table is read from the switch once and then scanned below for the
					// NIC's address.
					List<MacTable> macTables = protocol.GetMacTable();

					foreach (NetworkDevice device in devices)
					{
						if (reserveModel(device.Identifier, OWNER))
						{
							reservedManagedObjects.Add(device.Identifier);

							SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
								String.Format(CultureInfo.CurrentCulture, Resources.TraceReserve,
									typeof(NetworkDevice).Name,
									NetworkOperationBase.getDeviceString(device))
								);
						}
						else
						{
							SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
								String.Format(CultureInfo.CurrentCulture, Resources.ErrorNotReserve,
									typeof(NetworkDevice).Name,
									NetworkOperationBase.getDeviceString(device))
								);

							// When reservation fails, the current reservation is read in read-only
							// mode. A device whose owner equals EXCEPT_RESERVE_OENER is still
							// added to the list, so it passes the source-switch check below.
							ZenvoNor.Reservation reservation = new ZenvoNor.Reservation(MappedFileMode.ReadOnly);
							ZenvoNor.Model.Reservation reservated = reservation.Read(device.Identifier);

							if (reservated != null && reservated.Owner == EXCEPT_RESERVE_OENER)
							{
								SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
									String.Format(CultureInfo.CurrentCulture, Resources.WarningNotReserve,
										typeof(NetworkDevice).Name,
										device.Identifier.ToString(),
										reservated.Owner)
									);

								reservedManagedObjects.Add(device.Identifier);
							}
						}
					}

					// Returns without committing when none of the manager's devices has the
					// manager's IP address; finally still releases the reservations.
					if (!containsNetworkDevice(Manager.IpAddress, devices))
					{
						return;
					}

					NetworkDevice sourceDevice = getNetworkDevice(Manager.IpAddress, devices);

					// The source switch is only changed when its status is Normal and its
					// identifier is in the list built above.
					if (sourceDevice.ManagedStatus != ManagedStatus.Normal || !reservedManagedObjects.Contains(sourceDevice.Identifier))
					{
						return;
					}

					List<DevicePort> ports = new List<DevicePort>(portDao.Enumerate(sourceDevice));

					foreach (MacTable macTable in macTables)
					{
						SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG,
							macTable.Id + " " + macTable.PortName + " " + macTable.MacAddress);

						// Both MAC addresses are upper-cased before comparing, and only the table
						// entry is trimmed. A null NIC or a NIC without an address never matches.
						if (nic != null && nic.Address != null && macTable.MacAddress.Trim().ToUpper() == nic.Address.ToUpper())
						{
							if (containsDevicePort(Manager.IpAddress, macTable.PortName, ports))
							{
								DevicePort targetPort = getDevicePort(Manager.IpAddress, macTable.PortName, ports);

								// Only management ports are bound; a match on any other port type
								// is skipped and the scan continues.
								if (targetPort.Type == PortType.Management)
								{
									PortRelation relation = portRelationDao.Read(targetPort.Identifier, nic.Identifier);

									// If a relation already exists, nothing is written, but the
									// session is still committed and the scan stops.
									if (relation == null)
									{
										List<Parts> parts = new List<Parts>(partsDao.Enumerate(targetPort));
										foreach (Parts part in parts)
										{
											// Any NIC part already on the port is disconnected
											// first, so the port is not left bound to a different
											// NIC.
											if (part.Type == PartsType.NIC)
											{
												SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
													String.Format(CultureInfo.CurrentCulture, Resources.WarningCollect,
														typeof(Parts).Name,
														getNICString(part))
													);

												PartsCollection disconnected = new PartsCollection();
												disconnected.Add(part);
												partsDao.Disconnect(targetPort, disconnected);
											}
										}

										PartsCollection connected = new PartsCollection();
										connected.Add(nic);
										partsDao.Connect(targetPort, connected);

										targetPort.ManagedStatus = ManagedStatus.Normal;
										portDao.Update(targetPort);

										SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
											String.Format(CultureInfo.CurrentCulture, Resources.TraceCreateBind,
												typeof(DevicePort).Name,
												NetworkOperationBase.getPortString(targetPort),
												typeof(Parts).Name,
												getNICString(nic)));
									}

									// Commit and break happen at the first matching management
									// port. If no entry matches, the using block ends without a
									// commit.
									session.Commit();

									break;
								}
							}
						}
					}
				}
			}
			finally
			{
				ReleaseReserveModels(reservedManagedObjects);
				DeleteProtocol();
			}
		}
	}
}
