/*
 * Implements the load balancer group, network device lookup, parts and resource pool operations of
 * the connector server. Load balancer changes run inside TryInvokeAdministrators and hold a lock
 * on the UniversalConnectorServer type object while they validate through a
 * configuration-management transaction, write a management log entry tied to the current thread's
 * event, and run a Job of action orders. After the job, its first recorded exception is rethrown
 * to the caller. Read operations run under TryInvokeUsers and cast its object result back with
 * `as`, so a result of another type comes back as null. Parts and resource pool methods each build
 * one command object per call and return its Invoke result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.ServiceModel;
using System.Threading;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using CMD = ZenvoNor.ConfigurationManagement;
using LoadBalancerGroup = ZenvoNor.Model.LoadBalancerGroup;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    using DeviceVlan = ZenvoNor.Model.DeviceVlan;
    using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
    using Parts = ZenvoNor.Model.Parts;
	/// <summary>
	/// The Class of universal connector Server. 
	/// </summary>
	public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
	{
		/// <summary>
		/// <para>Update LoadBalancerGroup</para>
		/// </summary>
		/// <param name="loadBalancerGroup">LoadBalancerGroup instance</param>
		/// <param name="loadBalancerIdentifier">loadBalancerIdentifier</param>
		[API(Outline = "UpdateLoadBalancerGroup")]
		public void UpdateLoadBalancerGroup(LoadBalancerGroup loadBalancerGroup, Guid loadBalancerIdentifier)
		{
			// The delegate does all the work and returns true as its result. Argument checks also
			// throw from inside it, so they go through TryInvokeAdministrators like any later
			// failure.
			this.TryInvokeAdministrators(
				delegate()
				{	
					// Both the model object and its Identifier must be present because the stored
					// record is looked up by that identifier.
					if (loadBalancerGroup == null)
					{
						throw new ArgumentNullException("loadBalancerGroup");
					}

					// An empty GUID is treated like a missing value and reported with
					// ArgumentNullException, not ArgumentException.
					if (loadBalancerGroup.Identifier == Guid.Empty)
					{
						throw new ArgumentNullException("loadBalancerGroup.Identifier");
					}

					// 操作口座の取得.
					// The acquisition of the event.
					UniversalConnectorEvent universalConnectorEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
					// The event for this call is wrapped in an array and passed to
					// ActionOrder.ModifyLoadBalancerGroup, which ties the job to this request.
					EventBase[] events = new EventBase[] { universalConnectorEvent };

					// Declared outside the transaction because both are still needed after the
					// transaction's using block ends.
					LoadBalancerGroup original = null;
					NetworkDevice netDevice = null;
					// Locking the type object serializes this method with DeleteLoadBalancerGroup
					// and UpdateServerGroupLoadBalancerGroupSetting within this process, so their
					// validation and jobs do not interleave.
					lock (typeof(UniversalConnectorServer))
					{
						// The transaction here only reads and checks data. It is disposed without
						// Commit before the model is changed.
						using (CMD::Transaction transaction = CMD::Cmdb.Default.GetTransaction())
						{
							CMD::Dao.LoadBalancerGroup lbGroupDao = transaction.GetDao<CMD::Dao.LoadBalancerGroup>();
							CMD::Dao.ServerGroup serverGroupDao = transaction.GetDao<CMD::Dao.ServerGroup>();
							CMD::Dao.NetworkDevice netDeviceDao = transaction.GetDao<CMD::Dao.NetworkDevice>();

							// The lookup uses the passed Identifier. Because no stored record
							// exists in the error case, the message shows the passed Name.
							original = lbGroupDao.Read(loadBalancerGroup.Identifier);
							if (original == null)
							{
								throw new System.ArgumentException(
									string.Format(
										System.Globalization.CultureInfo.InvariantCulture,
										ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageSpecifyNotFound,
										loadBalancerGroup.Name));
							}

							// loadBalancerIdentifier is not checked for Guid.Empty, so an empty
							// value simply fails this lookup and throws the invalid-input error.
							netDevice = netDeviceDao.Read(loadBalancerIdentifier);
							if (netDevice == null)
							{
								throw new ArgumentException(
									string.Format(
										System.Globalization.CultureInfo.CurrentCulture,
										ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInputDataIsInvalid,
										loadBalancerIdentifier.ToString("B")));
							}

							// This is a bit test, so a device whose sub-status has Error set
							// alongside other flags is still rejected.
							if ((netDevice.ManagedSubStatus & ManagedSubStatus.Error) == ManagedSubStatus.Error)
							{
								throw new System.ArgumentException(
									string.Format(
										CultureInfo.CurrentCulture,
										ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageLostOrDeletePending,
										netDevice.Name));
							}

							// Every server group linked to the passed group is checked. The first
							// one with at least one running machine stops the update, while groups
							// with no running machines let it continue.
							foreach (ServerGroup serverGroup in serverGroupDao.Enumerate(loadBalancerGroup))
							{
								MachineCollection machines = MachineUtility.EnumerateRunningMachineByGroupId(transaction, serverGroup.Identifier);

								if (machines.Count > 0)
								{
									throw new ExecuteException(
										string.Format(
											CultureInfo.CurrentCulture,
											ZenvoNor.UniversalConnector.Resource.ExecuteExceptionCannotChange,
											serverGroup.Name, loadBalancerGroup.Name));
								}
							}
						}

						// モデルの更新
						// MODEL updated
						original.Cookie = loadBalancerGroup.Cookie;
						// Only the properties listed here are copied from the caller's object onto
						// the stored record. Identifier and any other properties keep their stored
						// values.
						original.DefaultRealServerCapacity = loadBalancerGroup.DefaultRealServerCapacity;
						original.DefaultRealServerPort = loadBalancerGroup.DefaultRealServerPort;
						original.Description = loadBalancerGroup.Description;
						original.LoadBalanceType = loadBalancerGroup.LoadBalanceType;
						original.ManagedStatus = loadBalancerGroup.ManagedStatus;
						original.Name = loadBalancerGroup.Name;
						original.NetMask = loadBalancerGroup.NetMask;
						original.ProtectFlag = loadBalancerGroup.ProtectFlag;
						original.Segment = loadBalancerGroup.Segment;
						original.SessionType = loadBalancerGroup.SessionType;
						original.VirtualIpAddress = loadBalancerGroup.VirtualIpAddress;
						original.VirtualPort = loadBalancerGroup.VirtualPort;
						original.VirtualProtocol = loadBalancerGroup.VirtualProtocol;
						original.VirtualServerName = loadBalancerGroup.VirtualServerName;
						original.ForwardType = loadBalancerGroup.ForwardType;
						original.PersistentTime = loadBalancerGroup.PersistentTime;
						original.ClientIpAddressFrom = loadBalancerGroup.ClientIpAddressFrom;
						original.ClientIpAddressTo = loadBalancerGroup.ClientIpAddressTo;
						original.CpuLoadCapacity = loadBalancerGroup.CpuLoadCapacity;
						original.RangeNetMask = loadBalancerGroup.RangeNetMask;
						original.CookiePersistentTime = loadBalancerGroup.CookiePersistentTime;
						original.ClientUrl = loadBalancerGroup.ClientUrl;
						original.ClientContentType = loadBalancerGroup.ClientContentType;
						original.MaxConnectionCount = loadBalancerGroup.MaxConnectionCount;

						// Log出力
						// Logging
						Logger.DebugLogging(DLevel.Trace, "ActionOrder.ModifyLoadBalancerGroup");

						// Null or empty names become empty strings. The parameter text has the
						// form "Device : X, Load Balancer : Y".
						string net = string.IsNullOrEmpty(netDevice.Name) ? "" : netDevice.Name;
						string lbname = string.IsNullOrEmpty(loadBalancerGroup.Name) ? "" : loadBalancerGroup.Name;
						string param = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Device : {0}, Load Balancer : {1}", net, lbname);
						// The logged message is the event history message, or an empty string when
						// there is no history, followed by the parameter text in parentheses.
						ZenvoNor.DataAccess.ManagementLog.InformationLog(
							universalConnectorEvent.ID,
							EventHistoryLevel.Resource,
							string.Format(
							System.Globalization.CultureInfo.CurrentCulture,
							"{0} ({1})",
							universalConnectorEvent.EventHistory != null ? universalConnectorEvent.EventHistory.Message : "",
							param));

						// Orderの作成
						// make a ActionOrder
						Job job = ActionOrder.ModifyLoadBalancerGroup(Guid.Empty, events, true, netDevice.Identifier, original);
						// Each action frame is checked in order and the first exception found is
						// rethrown. Exceptions from later frames are not reported.
						if (job.GetActionFrame().Length > 0)
						{
							for (int i = 0; i < job.GetActionFrame().Length; i++)
							{
								Exception exception = job.GetActionFrame()[i].HappenedException;
								if (exception != null)
								{
									throw exception;
								}
							}
						}

						// LoadBalancerGroupロギング
						Logger.LoadBalancerGroupLogging(original);

						// This true is only the delegate's result. The public method is void and
						// discards it.
						return true;
					}
				});
		}

		/// <summary>
		/// <para>Delete LoadBalancerGroup.</para>
		/// </summary>
		/// <param name="loadBalancerGroupIdentifierList">LoadBalancerGroup Identifier</param>
		/// <param name="loadBalancerIdentifier">loadBalancerIdentifier</param>
		[API(Outline = "DeleteLoadBalancerGroup")]
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Settled specification in SystemProvisioning, hence left it.")]
		public void DeleteLoadBalancerGroup(Guid[] loadBalancerGroupIdentifierList, Guid loadBalancerIdentifier)
		{
			// Validates the device and every requested group, builds one delete order per group,
			// then runs them all as a single job.
			this.TryInvokeAdministrators(
				delegate()
				{
					if (loadBalancerGroupIdentifierList == null)
					{
						throw new ArgumentNullException("loadBalancerGroupIdentifierList");
					}

					// An empty array is rejected, so no job is ever built with zero orders.
					if (loadBalancerGroupIdentifierList.Length <= 0)
					{
						throw new ArgumentException(
							string.Format(
								CultureInfo.CurrentCulture,
								ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessage,
								"LoadBalancerGroup Length"));
					}

					// Unlike UpdateLoadBalancerGroup, this method rejects an empty device
					// identifier before any lookup.
					if (loadBalancerIdentifier == Guid.Empty)
					{
						throw new ArgumentNullException("loadBalancerIdentifier");
					}

					// 操作口座の取得.
					// The acquisition of the event.
					UniversalConnectorEvent universalConnectorEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
					EventBase[] events = new EventBase[] { universalConnectorEvent };

					// Orders are gathered for all groups before any of them runs. A failed check
					// for any group throws before the Job exists, so either every requested group
					// gets an order or none does.
					List<ActionOrder> actions = new List<ActionOrder>();

					// 割り当てられているサーバグループ情報削除
					// 割り当てられているイメージ情報削除
					// 選択したロードバランサグループ削除
					int priority = 0;

					// Holds the device text for the management log. It is built inside the
					// transaction and used after the transaction is disposed.
					string device = "";
					lock (typeof(UniversalConnectorServer))
					{
						using (CMD::Transaction transaction = CMD::Cmdb.Default.GetTransaction())
						{
							CMD::Dao.LoadBalancerGroup lbGroupDao = transaction.GetDao<CMD::Dao.LoadBalancerGroup>();
							CMD::Dao.NetworkDevice netDeviceDao = transaction.GetDao<CMD::Dao.NetworkDevice>();
							CMD::Dao.ServerGroup serverGroupDao = transaction.GetDao<CMD::Dao.ServerGroup>();

							// The device is read once and its Identifier is shared by every delete
							// order.
							NetworkDevice netDevice = netDeviceDao.Read(loadBalancerIdentifier);
							if (netDevice == null)
							{
								throw new ArgumentException(
									string.Format(
										System.Globalization.CultureInfo.CurrentCulture,
										ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInputDataIsInvalid,
										loadBalancerIdentifier.ToString("B")));
							}

							// Identifiers are processed in input order and duplicates are not
							// filtered, so a repeated identifier produces a second order.
							foreach (Guid identifier in loadBalancerGroupIdentifierList)
							{
								LoadBalancerGroup original = lbGroupDao.Read(identifier);
								if (original == null)
								{
									throw new ArgumentException(
										string.Format(
											System.Globalization.CultureInfo.CurrentCulture,
											ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInputDataIsInvalid,
											identifier.ToString("B")));
								}

								// サーバグループに割り当てられているロードバランサグループは消せない
								foreach (ServerGroup serverGroup in serverGroupDao.Enumerate(original))
								{
									// 例外発生
									throw new ArgumentException(
										string.Format(
											System.Globalization.CultureInfo.CurrentCulture,
											ZenvoNor.UniversalConnector.Resource.ExecuteExceptionCannotChange,
											serverGroup.Name, original.Name));
								}

								// Reaching this line means Enumerate returned no server group for
								// this group, because the loop above throws on its first element.
								Logger.DebugLogging(DLevel.Trace, string.Format(System.Globalization.CultureInfo.CurrentCulture, "ActionOrder.DeleteLoadBalancerGroupOrder: {0}", original.Name));

								// Priority starts at 0 and grows by one for each group. For
								// example, identifiers [A, B, C] get priorities 0, 1 and 2 in that
								// order.
								ActionOrder actionOrder = ActionOrder.DeleteLoadBalancerGroupOrder(Guid.Empty, priority, netDevice.Identifier, original);
								// Each order's Condition is set to the string form of
								// PolicyActionCondition.Always.
								actionOrder.Condition = PolicyActionCondition.Always.ToString();
								string lbname = string.IsNullOrEmpty(original.Name) ? "" : original.Name;
								// The group name, or an empty string, is appended in parentheses
								// so each order's description names its own group.
								actionOrder.Description += string.Format(System.Globalization.CultureInfo.CurrentCulture, " ({0})", lbname);
								priority++;
								actions.Add(actionOrder);
							}

							// A null device name is logged as an empty string.
							string net = string.IsNullOrEmpty(netDevice.Name) ? "" : netDevice.Name;
							device = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Device : {0}", net);
						}

						ZenvoNor.DataAccess.ManagementLog.InformationLog(
							universalConnectorEvent.ID,
							EventHistoryLevel.Resource,
							string.Format(
							System.Globalization.CultureInfo.CurrentCulture,
							"{0} ({1})",
							universalConnectorEvent.EventHistory != null ? universalConnectorEvent.EventHistory.Message : "",
							device));
						// Here the job is built directly from the collected orders and started
						// with DoJob(true). UpdateLoadBalancerGroup instead gets its job from
						// ActionOrder.ModifyLoadBalancerGroup.
						Job job = new Job(events, actions.ToArray());

						// Orderを登録
						// Register to a order.
						job.DoJob(true);
						// As in UpdateLoadBalancerGroup, the first exception recorded in any
						// action frame is rethrown.
						if (job.GetActionFrame().Length > 0)
						{
							for (int i = 0; i < job.GetActionFrame().Length; i++)
							{
								Exception exception = job.GetActionFrame()[i].HappenedException;
								if (exception != null)
								{
									throw exception;
								}
							}
						}

						return true;
					}
				});
		}

		/// <summary>
		/// <para>Query LoadBalancer</para>
		/// </summary>
		/// <param name="loadBalancerGroupIdentifier">LoadBalancerGroup Identifier</param>
		/// <returns>LoadBalancer instance.</returns>
		public LoadBalancerGroup QueryLoadBalancerGroup(Guid loadBalancerGroupIdentifier)
		{
			// TryInvokeUsers returns an object, and the `as` cast turns a result of any other type
			// into null.
			return this.TryInvokeUsers(
				delegate()
				{
					if (loadBalancerGroupIdentifier == Guid.Empty)
					{
						throw new ArgumentNullException("loadBalancerGroupIdentifier");
					}

					// No not-found check is made here. Whatever Read returns is passed to the
					// logger and returned unchanged.
					LoadBalancerGroup output = ZenvoNor.DataAccess.LoadBalancerGroup.Read(
						loadBalancerGroupIdentifier);

					Logger.LoadBalancerGroupLogging(output);

					return output;
				}) as LoadBalancerGroup;
		}

		/// <summary>
		/// <para>Enumerate LoadBalancerGroup</para>
		/// </summary>
		/// <param name="loadBalancerIdentifier">loadBalancerIdentifier</param>
		/// <returns>LoadBalancerGroup collection</returns>
		public LoadBalancerGroupCollection EnumerateLoadBalancerGroupByLoadBalancerId(Guid loadBalancerIdentifier)
		{
			return this.TryInvokeUsers(
				delegate()
				{
					if (loadBalancerIdentifier == Guid.Empty)
					{
						throw new ArgumentNullException("loadBalancerIdentifier");
					}

					// The transaction is used only for reads and is disposed without Commit.
					using (CMD::Transaction transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
					{
						CMD::Dao.NetworkDevice netDeviceDao = transaction.GetDao<CMD::Dao.NetworkDevice>();
						CMD::Dao.LoadBalancerGroup lbGroupDao = transaction.GetDao<CMD::Dao.LoadBalancerGroup>();

						NetworkDevice netDevice = netDeviceDao.Read(loadBalancerIdentifier);
						if (netDevice == null)
						{
							throw new ArgumentException(
								string.Format(
									System.Globalization.CultureInfo.CurrentCulture,
									ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInputDataIsInvalid,
									loadBalancerIdentifier.ToString("B")));
						}

						// An empty collection is returned when the device has no groups or none of
						// them is enabled.
						LoadBalancerGroupCollection output = new LoadBalancerGroupCollection();
						foreach (LoadBalancerGroup item in lbGroupDao.Enumerate(netDevice))
						{
							// Only groups whose ManagedStatus is Enable are returned, and groups
							// with any other status are dropped.
							if (item.ManagedStatus == ManagedStatus.Enable)
							{
								output.Add(item);
							}
						}

						Logger.LoadBalancerGroupCollectionLogging(output);

						return output;
					}
				}) as LoadBalancerGroupCollection;
		}

		/// <summary>
		/// <para>Enumerate LoadBalancer</para>
		/// </summary>
		/// <param name="serverGroupIdentifier">ServerGroup Identifier</param>
		/// <returns>LoadBalancer collection</returns>
		public LoadBalancerGroupCollection EnumerateLoadBalancerGroupByServerGroupId(Guid serverGroupIdentifier)
		{
			return this.TryInvokeUsers(
				delegate()
				{
					if (serverGroupIdentifier == Guid.Empty)
					{
						throw new ArgumentNullException("serverGroupIdentifier");
					}

					// サーバグループを取得
					ServerGroup serverGroup = ZenvoNor.DataAccess.ServerGroup.Read(serverGroupIdentifier);
					if (serverGroup == null)
					{
						throw new ArgumentException(
							string.Format(
								System.Globalization.CultureInfo.CurrentCulture,
								ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInputDataIsInvalid,
								serverGroupIdentifier.ToString("B")));
					}

					// This method has no ManagedStatus filter, unlike
					// EnumerateLoadBalancerGroupByLoadBalancerId and EnumerateLoadBalancerGroup.
					LoadBalancerGroupCollection output = ZenvoNor.DataAccess.LoadBalancerGroup.Enumerate(serverGroup);

					Logger.LoadBalancerGroupCollectionLogging(output);

					return output;
				}) as LoadBalancerGroupCollection;
		}

		/// <summary>
		/// <para>Set ServerGroup and LoadBalancerGroup.</para>
		/// </summary>
		/// <param name="serverGroupIdentifier">ServerGroupId</param>
		/// <param name="loadBalancerGroupIdentifierList">loadBalancerGroupIdList</param>
		[RoleEffective]
		public void UpdateServerGroupLoadBalancerGroupSetting(Guid serverGroupIdentifier, Guid[] loadBalancerGroupIdentifierList)
		{
			// Makes the server group's load balancer links match the requested list by connecting
			// new groups and disconnecting the ones left out.
			this.TryInvokeAdministrators(
				delegate()
				{
					if (serverGroupIdentifier == Guid.Empty)
					{
						throw new ArgumentNullException("serverGroupIdentifier");
					}

					// A null list is rejected, but an empty list is accepted and disconnects every
					// currently linked group.
					if (loadBalancerGroupIdentifierList == null)
					{
						throw new ArgumentNullException("loadBalancerGroupIdentifierList");
					}

					// Authority is checked for this one server group with the Operate account type
					// before any data is read.
					RoleUtility.CheckApiExecutionAuthority(
						Utility.GetMethodName(3),// ManagementControl.API相当のメソッド.
						new List<Guid>() { serverGroupIdentifier },
						ElementType.ServerGroup,
						UserAccountType.Operate,
						true);

					// Set inside the transaction and read after the lock is released, when the
					// event log is written.
					string targetName = string.Empty; // エラーログ、操作口座での使用

					lock (typeof(UniversalConnectorServer))
					{
						using (CMD::Transaction transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
						{
							CMD::Dao.ServerGroup serverGroupDao = transaction.GetDao<CMD::Dao.ServerGroup>();
							CMD::Dao.LoadBalancerGroup lbGroupDao = transaction.GetDao<CMD::Dao.LoadBalancerGroup>();
							CMD::Dao.NetworkDevice netDeviceDao = transaction.GetDao<CMD::Dao.NetworkDevice>();

							// サーバグループを取得
							ServerGroup serverGroup = serverGroupDao.Read(serverGroupIdentifier);

							if (serverGroup == null)
							{
								throw new System.ArgumentException(
									string.Format(
										CultureInfo.CurrentCulture,
										ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInputDataIsInvalid,
										serverGroupIdentifier.ToString("B")));
							}

							Logger.DebugLogging(DLevel.Trace, "Update Group    : " + serverGroup.Name);
							targetName = serverGroup.Name;

							// The reservation covers the whole read, compare, connect, disconnect
							// and commit sequence and is released after Commit.
							using (ReserveResource reserve = new ReserveResource(serverGroup))
							{

								// 現状登録されているLBグループ一覧取得
								List<Guid> lbGrpIdListBefore = new List<Guid>();
								// This is a snapshot of the group identifiers linked before the
								// update and is used to compute both sides of the difference.
								foreach (LoadBalancerGroup lbGrp in lbGroupDao.Enumerate(serverGroup))
								{
									lbGrpIdListBefore.Add(lbGrp.Identifier);
								}

								// 新規に登録するLBグループのリスト
								LoadBalancerGroupCollection lbGrpListNew = new LoadBalancerGroupCollection();
								// Requested identifiers that are already linked go here. They are
								// neither reconnected nor disconnected.
								List<Guid> lbGrpIdListSame = new List<Guid>();

								// For example, stored {A, B} and requested {B, C} leave B alone,
								// connect C and disconnect A.
								foreach (Guid lbGrpIdNew in loadBalancerGroupIdentifierList)
								{
									// すでに登録してある
									if (lbGrpIdListBefore.Contains(lbGrpIdNew))
									{
										lbGrpIdListSame.Add(lbGrpIdNew);
									}
									else
									{
										// Only newly requested identifiers are read and checked.
										// Groups that are already linked skip the not-found and
										// device-error checks.
										LoadBalancerGroup lbGrpNew = lbGroupDao.Read(lbGrpIdNew);
										if (lbGrpNew == null)
										{
											throw new ArgumentException(
												string.Format(
													CultureInfo.CurrentCulture,
													ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageSpecifyNotFound,
													"LoadBalancerGroup"));
										}

										// If any network device of a new group has the Error bit
										// set, the whole request is rejected before anything is
										// connected.
										foreach (NetworkDevice netDevice in netDeviceDao.Enumerate(lbGrpNew))
										{
											if ((netDevice.ManagedSubStatus & ManagedSubStatus.Error) == ManagedSubStatus.Error)
											{
												throw new System.ArgumentException(
													string.Format(
														CultureInfo.CurrentCulture,
														ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageLostOrDeletePending,
														netDevice.Name));
											}
										}

										lbGrpListNew.Add(lbGrpNew);
										Logger.DebugLogging(DLevel.Detail, "new LB Group    : " + lbGrpNew.Name);
									}
								}


								// LBグループの登録
								if (1 <= lbGrpListNew.Count)
								{
									// All new groups are connected in one call, and only after
									// every one of them has passed its checks.
									lbGroupDao.Connect(serverGroup, lbGrpListNew);
								}

								// 削除されるLBグループのリスト
								lbGrpListNew.Clear();
								// The same collection is reused after Clear to hold the groups to
								// disconnect, meaning stored identifiers that were not requested.
								foreach (Guid lbGrpId in lbGrpIdListBefore)
								{
									if (!lbGrpIdListSame.Contains(lbGrpId))
									{
										LoadBalancerGroup lbGrp = lbGroupDao.Read(lbGrpId);
										lbGrpListNew.Add(lbGrp);
										Logger.DebugLogging(DLevel.Detail, "delete LB Group : " + lbGrp.Name);
									}
								}

								// 削除されるLBグループの登録を解除する
								if (1 <= lbGrpListNew.Count)
								{
									// Disconnect runs after Connect within the same transaction,
									// and only when there is something to remove.
									lbGroupDao.Disconnect(serverGroup, lbGrpListNew);
								}

								// Because the collection was cleared and refilled, only the
								// disconnected groups are logged here, not the connected ones.
								Logger.LoadBalancerGroupCollectionLogging(lbGrpListNew);

								// Commit is the final step inside the reservation. An exception
								// thrown earlier leaves the using blocks without reaching it.
								transaction.Commit();
							}
						}
					}

					// 操作口座の取得.
					// The acquisition of the event.
					UniversalConnectorEvent universalConnectorEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];

					// The entry combines the event history with the load balancer setting tab
					// target, the server group name and the update action text.
					ZenvoNor.DataAccess.ManagementLog.InformationLog(
						universalConnectorEvent.ID,
						EventHistoryLevel.Resource,
						ActionLog.GetMessageWithTarget(
							universalConnectorEvent.EventHistory,
							ZenvoNor.UniversalConnector.Resource.TargetLBSettingTab,
							targetName,
							ZenvoNor.UniversalConnector.Resource.ActionUpdate));

					return true;
				});
		}

		/// <summary>
		/// <para>Enumerate NetworkDevice</para>
		/// </summary>
		/// <param name="deviceVlan">device VLAN</param>
		/// <returns>NetworkDevice instance.</returns>
		public NetworkDeviceCollection EnumerateNetworkDeviceByVlanId(DeviceVlan deviceVlan)
		{
			return this.TryInvokeUsers(
				delegate()
				{
					if (deviceVlan == null)
					{
						throw new ArgumentNullException("deviceVlan");
					}

					// An empty VLAN identifier is reported with ArgumentNullException, the same as
					// a null deviceVlan.
					if (deviceVlan.Identifier == Guid.Empty)
					{
						throw new ArgumentNullException("deviceVlan.Identifier");
					}

					// Devices are enumerated from the whole deviceVlan object, not just its
					// Identifier, and the result is logged and returned without filtering.
					NetworkDeviceCollection output = ZenvoNor.DataAccess.NetworkDevice.Enumerate(deviceVlan);

					Logger.NetworkDeviceCollectionLogging(output);

					return output;
				}) as NetworkDeviceCollection;
		}

		/// <summary>
		/// <para>Enumerate LoadBalancerGroup</para>
		/// </summary>
		public LoadBalancerGroupCollection EnumerateLoadBalancerGroup()
		{
			return this.TryInvokeUsers(
				delegate()
				{
					LoadBalancerGroupCollection output = new LoadBalancerGroupCollection();
					// Every stored group is read through the generic data access base, and only
					// those with ManagedStatus Enable are kept.
					foreach (LoadBalancerGroup item in DataAccessBase<LoadBalancerGroup, LoadBalancerGroupCollection>.Enumerate())
					{
						if (item.ManagedStatus == ManagedStatus.Enable)
						{
							output.Add(item);
						}
					}

					Logger.LoadBalancerGroupCollectionLogging(output);

					return output;
				}) as LoadBalancerGroupCollection;
		}

		/// <summary>
		/// <para>Enumerate ServerGroup</para>
		/// </summary>
		/// <param name="loadBalancerGroupIdentifier">LoadBalancerGroup Identifier</param>
		/// <returns>ServerGroup collection</returns>
		public ServerGroupCollection EnumerateServerGroupByLoadBalancerGroupId(Guid loadBalancerGroupIdentifier)
		{
			return this.TryInvokeUsers(
				delegate()
				{
					if (loadBalancerGroupIdentifier == Guid.Empty)
					{
						throw new ArgumentNullException("loadBalancerGroupIdentifier error");
					}

					// The group must exist before its server groups are listed, and a missing one
					// throws the invalid-input error with the identifier in braces format.
					LoadBalancerGroup lbGroup = ZenvoNor.DataAccess.LoadBalancerGroup.Read(loadBalancerGroupIdentifier);
					if (lbGroup == null)
					{
						throw new ArgumentException(
							string.Format(
								System.Globalization.CultureInfo.CurrentCulture,
								ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageInputDataIsInvalid,
								loadBalancerGroupIdentifier.ToString("B")));
					}

					// The server groups are returned without any status filtering.
					ServerGroupCollection output = ZenvoNor.DataAccess.ServerGroup.Enumerate(lbGroup);

					Logger.ServerGroupCollectionLogging(output);

					return output;
				}) as ServerGroupCollection;
		}

		/// <summary>
		/// <para>Enumerate parts by type.</para>
		/// </summary>
		/// <param name="type">parts type.</param>
		/// <returns>List of parts</returns>
		public IEnumerable<Parts> EnumeratePartsByType(PartsType type)
		{
			// Both parts operations build a command object for each call and return whatever its
			// Invoke produces.
			EnumeratePartsByType execute = new EnumeratePartsByType(type);
			return execute.Invoke();
		}

		/// <summary>
		/// <para>Create parts.</para>
		/// </summary>
		/// <param name="parts">List of parts</param>
		public string CreateParts(Parts[] parts)
		{
			CreateParts execute = new CreateParts(parts);
			return execute.Invoke();
		}

		#region Resource Pool

		/// <summary>
		/// CreateResourcePool
		/// </summary>
		/// <param name="groupId">resource group id.</param>
		/// <param name="resourcePoolCompound">ResourcePoolCompound</param>
		/// <param name="resourceGroupId">resource group id.</param>
		/// <returns>ResourcePoolComnpound and ServerGroup dictionary.</returns>
		public Dictionary<ResourcePoolCompound, ServerGroup> CreateResourcePool(Guid groupId, ResourcePoolCompound resourcePoolCompound, Guid resourceGroupId)
		{
			// Every resource pool operation follows the same pattern: it creates a new command
			// object from the arguments and returns its Invoke result.
			CreateResourcePool createResourcePool = new CreateResourcePool(groupId, resourcePoolCompound, resourceGroupId);
			return createResourcePool.Invoke();
		}

		/// <summary>
		/// DeleteResourcePool
		/// </summary>
		/// <param name="resourcePoolCompoundIdList">resource pool compound id list.</param>
		public void DeleteResourcePool(List<Guid> resourcePoolCompoundIdList)
		{
			DeleteResourcePool deleteResourcePool = new DeleteResourcePool(resourcePoolCompoundIdList);
			// The command's Invoke is called and no result is returned to the caller.
			deleteResourcePool.Invoke();
		}

		/// <summary>
		/// UpdateResourcePool
		/// </summary>
		/// <param name="resourcePoolCompound">resource pool compound id.</param>
		/// <param name="resourceGroupId">resource group id.</param>
		/// <returns>ResourcePoolComnpound and ServerGroup dictionary.</returns>
		public Dictionary<ResourcePoolCompound, ServerGroup> UpdateResourcePool(ResourcePoolCompound resourcePoolCompound, Guid resourceGroupId)
		{
			UpdateResourcePool updateResourcePool = new UpdateResourcePool(resourcePoolCompound, resourceGroupId);
			return updateResourcePool.Invoke();
		}

		/// <summary>
		/// GetResourcePool
		/// </summary>
		/// <param name="id">Guid</param>
		/// <returns>ResourcePoolComnpound and ServerGroup dictionary.</returns>
		public Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePool(Guid id)
		{
			GetResourcePool getResourcePool = new GetResourcePool(id);
			return getResourcePool.Invoke();
		}

		/// <summary>
		/// GetResourcePoolSummary
		/// </summary>
		/// <param name="id">Guid</param>
		/// <param name="fullMode">Full mode flag.</param>
		/// <returns>ResourcePoolSummary</returns>
		public ResourcePoolSummary GetResourcePoolSummary(Guid id, bool fullMode)
		{
			GetResourcePoolSummary getResourcePoolSummary = new GetResourcePoolSummary(id, fullMode);
			return getResourcePoolSummary.Invoke();
		}

		/// <summary>
		/// EnumerateResourcePoolwithEstimated
		/// </summary>
		/// <param name="groupId">Guid</param>
		/// <returns>ResourcePoolComnpound and EstimatedAllocation List dictionary.</returns>
		public Dictionary<ResourcePoolCompound, List<EstimatedAllocation>> EnumerateResourcePoolwithEstimated(Guid groupId)
		{
			EnumerateResourcePoolwithEstimated getResourcePool = new EnumerateResourcePoolwithEstimated(groupId);
			return getResourcePool.Invoke();
		}

		/// <summary>
		/// EnumerateAvailableResourcePool
		/// </summary>
		/// <param name="groupId">group id.</param>
		/// <param name="isCategoryCreate">Whether can be created. true.</param>
		/// <returns>List of ResourcePoolComnpound.</returns>
		public List<ResourcePoolCompound> EnumerateAvailableResourcePool(Guid groupId, bool isCategoryCreate)
		{
			// The caller's isCategoryCreate is passed through, and the third constructor argument
			// is false.
			EnumerateAvailableResourcePool getResourcePool = new EnumerateAvailableResourcePool(groupId, isCategoryCreate, false);
			return getResourcePool.Invoke();
		}

		/// <summary>
		/// EnumerateAssignAvailableResourcePool
		/// </summary>
		/// <param name="groupId">group id.</param>
		/// <returns>List of ResourcePoolComnpound.</returns>
		public List<ResourcePoolCompound> EnumerateAssignAvailableResourcePool(Guid groupId)
		{
			// This uses the same command as EnumerateAvailableResourcePool, but with the second
			// and third constructor arguments both fixed to true.
			EnumerateAvailableResourcePool getResourcePool = new EnumerateAvailableResourcePool(groupId, true, true);
			return getResourcePool.Invoke();
		}

		/// <summary>
		/// EnumerateLunSummary
		/// </summary>
		/// <param name="targetId">target id.</param>
		/// <returns>List of LunSummary.</returns>
		public List<LunSummary> EnumerateLunSummary(Guid targetId)
		{
			// Both LUN queries build their command from targetId alone and return its list.
			EnumerateLunSummary enumerateLunSummary = new EnumerateLunSummary(targetId);
			return enumerateLunSummary.Invoke();
		}

		/// <summary>
		/// EnumerateLunSetting
		/// </summary>
		/// <param name="targetId">target id.</param>
		/// <returns>List of LunSetting.</returns>
		public List<LunSetting> EnumerateLunSetting(Guid targetId)
		{
			EnumerateLunSetting enumerateLunSetting = new EnumerateLunSetting(targetId);
			return enumerateLunSetting.Invoke();
		}

		#endregion
	}
}
