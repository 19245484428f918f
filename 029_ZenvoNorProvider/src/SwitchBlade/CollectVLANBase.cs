/*
 * Synchronises the configuration database with the VLANs, untagged port bindings and port MAC
 * addresses that a SwitchBlade switch reports through the protocol object. Worker opens the
 * protocol and runs an update pass that completes reserved VLAN records already held in the
 * database. It then runs a collect pass that adds, confirms, marks for deletion or removes VLAN
 * records, and closes the protocol even on failure. Both passes reserve the manager's switches
 * first, skip switches flagged for maintenance registration or not reserved, and release the
 * reservations in a finally block. Each unit of database work runs in its own short transaction
 * and is committed separately.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;

using DeviceVlanDao = ZenvoNor.ConfigurationManagement.Dao.DeviceVlan;
using ManagerRelationDao = ZenvoNor.ConfigurationManagement.Dao.ManagerRelation;
using DevicePortDao = ZenvoNor.ConfigurationManagement.Dao.DevicePort;
using NetworkDeviceDao = ZenvoNor.ConfigurationManagement.Dao.NetworkDevice;
using PortRelationDao = ZenvoNor.ConfigurationManagement.Dao.PortRelation;
using PartsDao = ZenvoNor.ConfigurationManagement.Dao.Parts;

namespace ZenvoNor.Provider.SwitchBlade
{
	/// <summary>
	/// 機器設定収集の基底クラスです。
	/// </summary>
	public class CollectVLANBase : SwitchBladeOperationBase
	{
		/// <summary>
		/// Binds the operation to the given manager, whose switches, VLANs and relations both
		/// passes read and write.
		/// </summary>
		public CollectVLANBase( Manager manager )
			: base( manager )
		{
		}

		#region Worker

		/// <summary>
		/// OperationのWorkerです。NetworkOperationBaseのWorkerをオーバーライドし、VLAN情報の取得を実装します。
		/// </summary>
		protected override void Worker()
		{
			// The protocol must exist before both passes because each calls protocol.GetVlan;
			// DeleteProtocol in the finally block closes it even when a pass throws.
			this.CreateProtocol( this.Manager );
			// The update pass runs first so that VLAN records it completes and attaches to the
			// manager are already present when the collect pass compares the manager's VLANs with
			// the switch.
			try
			{
				// 機器VLAN更新
				this.updateDeviceVlan();

				// 機器VLAN収集
				this.collectDeviceVlan();
			}
			finally
			{
				this.DeleteProtocol();
			}
		}

		/// <summary>
		/// 機器VLAN更新
		/// </summary>
		private void updateDeviceVlan()
		{
			List<NetworkDevice> switchList;
			using ( Transaction session = Cmdb.Default.GetTransaction() )
			{
				// 機器を取得
				switchList = this.getSwitchs( session, Manager );
			}

			// 予約
			List<Guid> reserveList = this.GetReserveModels( switchList );
			// Only devices whose identifiers appear in reserveList were reserved; the rest are
			// logged as already reserved below.
			try
			{
				foreach ( NetworkDevice device in switchList )
				{
					// Devices with the MaintenanceRegister flag set are skipped without any log
					// entry.
					if ( ( device.ManagedSubStatus & ManagedSubStatus.MaintenanceRegister ) == 0 )
					{
						// 予約出来た
						if ( reserveList.Contains( device.Identifier ) )
						{
							List<DeviceVlan> unknownVlans = null;
							// Unknown device VLANs are re-read for every reserved switch, so each
							// switch sees records updated in the previous iteration.
							using ( Transaction session = Cmdb.Default.GetTransaction() )
							{
								// 未知の機器VLANを取得
								unknownVlans = this.getUnknownDeviceVlans( session, Manager );
							}

							//VLAN取得
							List<Vlan> vlanList = this.protocol.GetVlan();
							//VLAN収集
							foreach ( Vlan vlan in vlanList )
							{
								//未知の機器VLANに含まれている
								if ( this.containsDeviceVlan( vlan.Name, vlan.Id, VlanType.General, unknownVlans ) )
								{
									// Each matching VLAN gets its own transaction, so its changes
									// are committed independently of the other VLANs.
									using ( Transaction session = Cmdb.Default.GetTransaction() )
									{
										DeviceVlanDao deviceVlanDao = session.GetDao<DeviceVlanDao>();
										ManagerRelationDao manageRelationDao = session.GetDao<ManagerRelationDao>();

										// The record is looked up by name only, although the
										// containment check above also compared the id and type.
										DeviceVlan newDeviceVlan = this.getDeviceVlan( vlan.Name, unknownVlans );
										//収集による変更
										if ( newDeviceVlan.ManagedStatus == ManagedStatus.Reserve )
										{
											// Only a record still in Reserve status is
											// overwritten; the collected values are copied onto
											// the existing record, so its Identifier, and
											// therefore the Update target, stays the same.
											DeviceVlan convertVlan = ConvertDeviceVlan( vlan );
											newDeviceVlan.VlanId = convertVlan.VlanId;
											newDeviceVlan.Type = convertVlan.Type;
											newDeviceVlan.ProtectFlag = convertVlan.ProtectFlag;
											newDeviceVlan.ManagedStatus = convertVlan.ManagedStatus;
											newDeviceVlan.ManagedSubStatus = convertVlan.ManagedSubStatus;
											deviceVlanDao.Update( newDeviceVlan );
										}
										//マネージャー配下であることの設定
										ManagerRelation manageRelation = manageRelationDao.Read( Manager.Identifier, newDeviceVlan.Identifier );
										// A relation to the manager is created only when none
										// exists, so repeating the pass does not connect the VLAN
										// again.
										if ( manageRelation == null )
										{
											DeviceVlanCollection deviceVlanCollection = new DeviceVlanCollection();
											deviceVlanCollection.Add( newDeviceVlan );
											deviceVlanDao.Connect( Manager, deviceVlanCollection );
										}

										//マネージャー配下に無い既存のポートとの関連を削除
										this.disconnectDeviceVlanRalation( session, newDeviceVlan, device );

										session.Commit();
									}
								}
							}
						}
						// 予約出来なかった -> 予約済
						else
						{
							// A device that could not be reserved is logged as an error and
							// skipped, and processing continues with the next device.
							SwitchBladeProviderLog.NetDebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
								string.Format( CultureInfo.CurrentCulture, Resources.ErrorNotReserve, typeof( NetworkDevice ).Name, NetworkOperationBase.getDeviceString( device ) ) );
						}
					}
				}
			}
			finally
			{
				// マルチスレッド対策
				this.ReleaseReserveModels( reserveList );
			}
		}

		/// <summary>
		/// VLAN収集
		/// </summary>
		private void collectDeviceVlan()
		{
			List<DeviceVlan> deviceVlanList;
			List<NetworkDevice> switchList;
			// The switch's VLAN list is read once and reused for every reserved device, unlike the
			// update pass.
			List<Vlan> vlanList = this.protocol.GetVlan();

			using ( Transaction session = Cmdb.Default.GetTransaction() )
			{
				// 機器を取得
				switchList = this.getSwitchs( session, Manager );
			}

			// 予約
			List<Guid> reserveList = this.GetReserveModels( switchList );
			try
			{
				foreach ( NetworkDevice device in switchList )
				{
					if ( ( device.ManagedSubStatus & ManagedSubStatus.MaintenanceRegister ) == 0 )
					{
						// 予約出来た
						if ( reserveList.Contains( device.Identifier ) )
						{
							// The manager's device VLANs are read afresh for each device because
							// matched entries are removed from this list below.
							using ( Transaction session = Cmdb.Default.GetTransaction() )
							{
								// VLANを取得
								deviceVlanList = this.getDeviceVlans( session, Manager );
							}

							//VLAN収集
							foreach ( Vlan vlan in vlanList )
							{
								//機器VLANに含まれていない
								if ( !this.containsDeviceVlan( vlan.Name, vlan.Id, VlanType.General, deviceVlanList ) )
								{
									// A VLAN reported by the switch but absent from the database
									// is converted and created, and its untagged port bindings are
									// collected in the same transaction.
									DeviceVlan newDeviceVlan = ConvertDeviceVlan( vlan );
									using ( Transaction session = Cmdb.Default.GetTransaction() )
									{
										// 新規に登録する
										this.createDeviceVlan( session, Manager, newDeviceVlan );

										//VLANの関連ポートを収集
										this.collectVlanBind( session, newDeviceVlan, vlan );


										session.Commit();
									}
								}
								//機器VLANに含まれている
								else
								{
									// Removing the matched record leaves deviceVlanList holding
									// only records the switch no longer reports. Example: the
									// database holds A, B and C and the switch reports A and D; D
									// is created, A is confirmed, and B and C remain for the loop
									// below.
									DeviceVlan deviceVlan = this.getDeviceVlan( vlan.Name, vlan.Id, VlanType.General, deviceVlanList );
									//見つかった場合はVLANリストから消す
									deviceVlanList.Remove( deviceVlan );

									// Passing false to changeDeletePending clears any earlier
									// pending-deletion mark, since the VLAN was seen again.
									using ( Transaction session = Cmdb.Default.GetTransaction() )
									{
										//収集済みへ
										this.changeDeletePending( session, deviceVlan, false );

										//VLANの関連ポートを収集
										this.collectVlanBind( session, deviceVlan, vlan );

										session.Commit();
									}
								}
							}
							//  見つからないVLANは削除待ちにするか削除する
							foreach ( DeviceVlan deviceVlan in deviceVlanList )
							{
								using ( Transaction session = Cmdb.Default.GetTransaction() )
								{
									DeviceVlanDao deviceVlanDao = session.GetDao<DeviceVlanDao>();
									SwitchBladeProviderLog.NetDebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
									string.Format( CultureInfo.CurrentCulture, Resources.WarningCollect, typeof( DeviceVlan ).Name, NetworkOperationBase.getVlanString( deviceVlan ) ) );
									// The user is notified for every VLAN that has disappeared,
									// whichever branch follows.
									this.notifyMessage( string.Format( CultureInfo.CurrentCulture, Resources.UsualDosentExist, deviceVlan.Name ) );

									// On a monitored device the missing VLAN is kept and marked as
									// pending deletion; otherwise the record is removed at once.
									if ( device.ManagedStatus == ManagedStatus.Monitored )
									{
										// 削除待ちへ
										this.changeDeletePending( session, deviceVlan, true );
									}
									else
									{
										// 削除
										this.removeDeviceVlan( session, deviceVlan );
									}
									session.Commit();
								}
							}



							//機器ポートNIC情報収集
							using ( Transaction session = Cmdb.Default.GetTransaction() )
							{
								// Ports are read for every reserved device, but NICs are
								// collected, and the transaction committed, only for monitored
								// devices and only on ports of type Managed.
								List<DevicePort> devicePortList = this.getDevicePorts( session, device );
								//監視状態の機器のみNIC情報収集
								if ( device.ManagedStatus == ManagedStatus.Monitored )
								{
									foreach ( DevicePort devicePort in devicePortList )
									{
										//管理対象ポートの場合
										if ( devicePort.Type == PortType.Managed )
										{
											this.collectNIC( session, devicePort );
										}
									}
									session.Commit();
								}
							}
						}
						// 予約出来なかった -> 予約済
						else
						{
							SwitchBladeProviderLog.NetDebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
								string.Format( CultureInfo.CurrentCulture, Resources.ErrorNotReserve, typeof( NetworkDevice ).Name, NetworkOperationBase.getDeviceString( device ) ) );
						}
					}
				}
			}
			finally
			{
				//マルチスレッド対策
				this.ReleaseReserveModels( reserveList );
			}

		}

		#endregion

		/// <summary>
		/// 機器VLANのポートバインドを収集する。
		/// </summary>
		/// <param name="session"></param>
		/// <param name="vlan">機器VLAN</param>
		/// <param name="swbVlan">SwitchBladeVlanオブジェクト</param>
		private void collectVlanBind( Transaction session, DeviceVlan vlan, Vlan swbVlan )
		{
			// Only the untagged port names are compared with the database.
			string[] portNames = swbVlan.UntaggedPorts;

			// VLANs flagged for maintenance registration keep their current port bindings
			// untouched.
			if ( ( vlan.ManagedSubStatus & ManagedSubStatus.MaintenanceRegister ) != 0 )
			{
				return;
			}

			// スイッチの一覧を取得
			List<NetworkDevice> switchList = this.getSwitchs( session, Manager );
			//機器ポートを取得
			List<DevicePort> devicePortList = this.getDevicePorts( session, vlan );

			//設定されているアンタグポートをCMDBから取得
			foreach ( string portName in portNames )
			{
				// Names are trimmed before every comparison, and blank entries are ignored.
				if ( portName.Trim().Length != 0 )
				{
					SwitchBladeProviderLog.NetDebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, swbVlan.Name + " " + swbVlan.Id + " " + portName );
					//スイッチに配下のポート
					foreach ( NetworkDevice switchDevice in switchList )
					{
						// 機器ポート
						if ( !this.containsDevicePort( switchDevice.IpAddress, portName.Trim(), devicePortList ) )
						{
							//資産情報からポートを取得し、関連を付ける
							DevicePortDao devicePortDao = session.GetDao<DevicePortDao>();
							// A port name missing from the VLAN's current bindings is looked up
							// among all ports recorded for this switch and bound with status
							// Usual.
							List<DevicePort> assetPortList = new List<DevicePort>( devicePortDao.Enumerate( switchDevice ) );
							DevicePort assetPort = this.getDevicePort( switchDevice.IpAddress, portName.Trim(), assetPortList );

							this.connectDeviceVlanRalation( session, vlan, assetPort, BindStatus.Usual );
						}
						else
						{
							// A port already bound is removed from devicePortList, so the list
							// ends up holding only bindings the switch no longer reports.
							DevicePort existPort = this.getDevicePort( switchDevice.IpAddress, portName.Trim(), devicePortList );
							devicePortList.Remove( existPort );
						}
					}
				}
			}

			//残ったポートは削除する
			foreach ( DevicePort devicePort in devicePortList )
			{
				SwitchBladeProviderLog.NetDebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
									string.Format( CultureInfo.CurrentCulture, Resources.WarningCollect, typeof( DevicePort ).Name, NetworkOperationBase.getPortString( devicePort ) ) );
				// Each leftover binding is logged and disconnected from the VLAN.
				this.disconnectDeviceVlanRalation( session, vlan, devicePort );
			}
		}


		/// <summary>
		/// NIC収集
		/// </summary>
		/// <param name="session"></param>
		/// <param name="port"></param>
		private void collectNIC( Transaction session, DevicePort port )
		{
			List<Parts> nicListTemp;
			List<Parts> nicList;
			PortRelation nicRelation = null;
			// The MAC table is fetched from the switch on every call, that is, once per managed
			// port.
			List<MacTable> macTableList = protocol.GetMacTable();
			NetworkDeviceDao networkDeviceDao = session.GetDao<NetworkDeviceDao>();
			PortRelationDao portRelationDao = session.GetDao<PortRelationDao>();
			DevicePortDao devicePortDao = session.GetDao<DevicePortDao>();
			PartsDao partsDao = session.GetDao<PartsDao>();


			//NIC取得
			nicListTemp = this.getNICs( session, port );

			// NIC収集
			// 	NetworkDeviceを取得し、DevicePortをLoadする
			networkDeviceDao.Read( port );
			//	MacTable情報分回す
			foreach ( MacTable macTable in macTableList )
			{
				// 	MacTableのポートがDevicePortの名前と同じ
				if ( macTable.PortName.Equals( port.Name ) )
				{
					// 	予約なし→収集した機器NIC一覧に含まれていない
					if ( !this.containsNIC( macTable.MacAddress.Trim(), nicListTemp ) )
					{
						// A MAC address not yet attached to this port is searched for in the wider
						// NIC list returned by getNICs(session); a MAC address not found there is
						// ignored.
						List<Parts> nicListOfDevicePort = this.getNICs( session );
						if ( this.containsNIC( macTable.MacAddress.Trim(), nicListOfDevicePort ) )
						{
							// 既に資産情報にあるNIC情報の場合
							Parts nic = this.getNIC( macTable.MacAddress.Trim(), nicListOfDevicePort );
							// When the port already has a relation to that NIC, nothing changes.
							nicRelation = portRelationDao.Read( port.Identifier, nic.Identifier );
							//機器ポートが資産情報にない場合
							if ( nicRelation == null )
							{
								// Before the found NIC is connected, every part of type Nic on the
								// port is disconnected, so the port ends up linked to a single
								// NIC.
								nicList = new List<Parts>( partsDao.Enumerate( port ) );

								foreach ( Parts listPort in nicList )
								{
									if ( listPort.Type == PartsType.Nic )
									{
										SwitchBladeProviderLog.NetDebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG,
											string.Format( CultureInfo.CurrentCulture, Resources.WarningCollect, typeof( Parts ).Name, this.getNICString( listPort ) ) );

										PartsCollection partsCollection = new PartsCollection();
										partsCollection.Add( listPort );
										partsDao.Disconnect( port, partsCollection );
									}
								}

								Parts portForPartsTable = this.getNIC( macTable.MacAddress.Trim(), nicListOfDevicePort );
								PartsCollection partsCollection1 = new PartsCollection();
								partsCollection1.Add( portForPartsTable );

								//ポート接続
								partsDao.Connect( port, partsCollection1 );
								// The port is marked Monitored once a NIC is linked, and the
								// change is saved through Update.
								port.ManagedStatus = ManagedStatus.Monitored;
								devicePortDao.Update( port );

								SwitchBladeProviderLog.NetDebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG,
									string.Format( CultureInfo.CurrentCulture, Resources.TraceCreateBind, typeof( DevicePort ).Name, NetworkOperationBase.getPortString( port ), typeof( Parts ).Name, this.getNICString( nic ) ) );
							}
						}
					}
					//機器ポートに含まれている
					else
					{
						// Matched NICs are removed from nicListTemp, so the loop below sees only
						// NICs still linked to the port whose MAC address no longer appears on it.
						Parts nic = this.getNIC( macTable.MacAddress.Trim(), nicListTemp );
						nicListTemp.Remove( nic );
					}
				}
			}

			//残ったNICをログに出力する
			foreach ( Parts listPort in nicListTemp )
			{
				// Leftover NICs are only logged as errors; their links to the port are kept.
				SwitchBladeProviderLog.NetDebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
					string.Format( CultureInfo.CurrentCulture, Resources.WarningCollect, typeof( Parts ).Name, this.getNICString( listPort ) ) );
			}
		}
	}
}
