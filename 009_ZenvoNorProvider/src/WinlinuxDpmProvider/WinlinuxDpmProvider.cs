/*
 * Turns change notices from the DPM library into refreshed CMDB data and builds the per-operation
 * objects for Web and Blade managers. Load subscribes NoticeEvent to the static notice event. Each
 * notice batch is grouped into one ChangeSet per manager. Then, under a reservation on that
 * manager, it collects server, scenario and installed-software data. Factory methods return null
 * when an operation does not apply to the given machine or request, and a new operation object
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;
using Manager = ZenvoNor.Model.Manager;
using Machine = ZenvoNor.Model.Machine;
using CustomProfile = ZenvoNor.Model.CustomProfile;
using Scenario = ZenvoNor.Model.Scenario;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
	/// <summary>
	/// The module attribute ties this provider to the Winlinux option license. Each factory method
	/// builds a fresh operation object on every call and keeps no state of its own.
	/// </summary>
	[global::ZenvoNor.Core.Module("WinlinuxDpmProvider", RequiredLicenses = OptionLicenses.Winlinux)]
	public class WinlinuxDpmProvider : ProviderBase, IAddManagerFactory, IRemoveManagerFactory, IModifyManagerFactory, IPowerOnRequestFactory, IShutdownFactory, IShutdownRequestFactory, ISafeShutdownFactory, IRebootFactory, IGetOperatingSystemStatusFactory, ICollectAllFactory, ICollectManagerFactory, ICollectSoftwareFactory, IRefreshAllFactory, IRefreshMachinesFactory, ICollectOperationFactory, IRunScenarioFactory, ICreateMachineFactory, IDeleteMachineFactory, ICreateParameterFactory, IWaitForAgentFactory, IDeleteInformationFactory, IMoveGroupFactory, IEditGroupFactory, IMoveMachineFactory, INotifyMachineLocationFactory, IUpdateMachineFactory, IOperationFactory
	{
		/// <summary>
		/// Collects the notices of one batch for a single manager, so each manager is reserved and
		/// collected once per batch rather than once per notice.
		/// </summary>
		class ChangeSet
		{
			/// <summary>
			/// Set by Scenario notices; when collection by notice is on, it triggers a scenario
			/// collection.
			/// </summary>
			public bool ScenarioChanged = false;
			/// <summary>
			/// Set by Machine and Agent notices, and also when a physical machine gets a software
			/// notice; when collection by notice is on, it triggers a full server collection for
			/// the manager.
			/// </summary>
			public bool MachineChanged = false;
			public Manager mgn;
			/// <summary>
			/// Keyed by the CMDB machine, with the raw MAC text from the notice as the value.
			/// Duplicates are filtered by Identifier in SetChangeSoftwareInf, not by the dictionary
			/// key.
			/// </summary>
			public Dictionary<Machine, string> PhysicalMachines = new Dictionary<Machine, string>();
			public Dictionary<Machine, string> VirtualMachines = new Dictionary<Machine, string>();
			/// <summary>
			/// True while either software list has entries. Because NoticeEvent clears
			/// PhysicalMachines after a server collection, this can turn false before the software
			/// step is reached.
			/// </summary>
			public bool InstalledSoftwareChanged
			{
				get { return ((this.PhysicalMachines.Count > 0) || (this.VirtualMachines.Count > 0)); }
			}
			public ChangeSet(Manager mgn)
			{
				this.mgn = mgn;
			}
		}

		#region IProvider メンバ

		public CollectTargetMap CollectableInformation
		{
			get { return (CollectTargetMap.HardwareInformation | CollectTargetMap.BmcInformation | CollectTargetMap.SoftwareInformation | CollectTargetMap.ScenarioInformation); }
		}
		internal static string ProviderName
		{
			get { return "WinlinuxDpmProvider"; }
		}

		public IAddManager AddManager(Manager manager)
		{
			return (new global::ZenvoNor.Provider.WinlinuxDpmProvider.AddManager(manager));
		}
		public IRemoveManager RemoveManager(Manager manager)
		{
			return new RemoveManager(manager);
		}
		public IModifyManager ModifyManager(Manager manager, bool updatePassword)
		{
			return (new ModifyManager(manager, updatePassword));
		}
		/// <summary>
		/// Virtual, logical and connected logical machines get no power-on operation; null tells
		/// the caller it is unsupported.
		/// </summary>
		public IPowerOnRequest PowerOnRequest(Manager manager, Machine machine)
		{
			if (DpmProvider.Utility.IsVirtualMachine(machine.Type) || DpmProvider.Utility.IsLogicalMachine(machine.MachineSubType) || DpmProvider.Utility.IsConnectedLogicalMachine(machine))
			{
				// 仮想マシン or 論理マシンはPowerOnRequest不可
				DpmProviderLog.Trace(DpmProvider.Utility.GetMethodName(), "PowerOnRequest operation is null. Type(" + machine.Type + "), MachineSubType(" + machine.MachineSubType + ")");
				return null;
			}
			return (new PowerOnRequest(manager, machine));
		}
		/// <summary>
		/// Lost VMs and ESXi servers get null here and in ShutdownRequest, SafeShutdown and Reboot.
		/// </summary>
		public IShutdown Shutdown(Manager manager, Machine machine)
		{
			if (DpmProvider.Utility.IsLostVM(machine.Type) || DpmProvider.Utility.IsEsxiServer(machine))
			{
				return null;
			}
			return (new Shutdown(manager, machine));
		}
		public IShutdownRequest ShutdownRequest(Manager manager, Machine machine)
		{
			if (DpmProvider.Utility.IsLostVM(machine.Type) || DpmProvider.Utility.IsEsxiServer(machine))
			{
				return null;
			}
			return (new ShutdownRequest(manager, machine));
		}
		/// <summary>
		/// SafeShutdown hands back the same Shutdown type as Shutdown, so both requests behave
		/// alike in this provider.
		/// </summary>
		public IShutdown SafeShutdown(Manager manager, Machine machine)
		{
			if (DpmProvider.Utility.IsLostVM(machine.Type) || DpmProvider.Utility.IsEsxiServer(machine))
			{
				return null;
			}
			return (new Shutdown(manager, machine));
		}
		public IReboot Reboot(Manager manager, Machine machine)
		{
			if (DpmProvider.Utility.IsLostVM(machine.Type) || DpmProvider.Utility.IsEsxiServer(machine))
			{
				return null;
			}
			return (new Reboot(manager, machine));
		}
		public ICollectAll CollectAll()
		{
			return new CollectAll();
		}
		public ICollectManager CollectManager(Manager manager)
		{
			return new CollectManager(manager);
		}
		public ICollectSoftware CollectSoftware(ScenarioType scenarioType)
		{
			// None or any value carrying the SoftwareConfiguration flag yields a collector. For
			// example, SoftwareConfiguration combined with another flag passes the mask test,
			// while a type lacking that flag returns null.
			if ((scenarioType == ScenarioType.None) || ((scenarioType & ScenarioType.SoftwareConfiguration) == ScenarioType.SoftwareConfiguration))
			{
				return new CollectSoftware(scenarioType);
			}
			return null;
		}
		public IRefreshAll RefreshAll()
		{
			return new RefreshAll();
		}
		public IRefreshMachines RefreshMachines(Machine[] machines, CollectTargetMap collectTargetRequest, bool reserveMachineRequest)
		{
			// When the request asks for none of hardware, software or BMC data, virtual machines
			// are dropped from the list before the manager check.
			if ((collectTargetRequest & (CollectTargetMap.HardwareInformation | CollectTargetMap.SoftwareInformation | CollectTargetMap.BmcInformation)) == 0)
			{
				List<Machine> list = new List<Machine>(machines);
				list.RemoveAll(machine => DpmProvider.Utility.IsVirtualMachine(machine.Type));
				machines = list.ToArray();
			}

			List<Machine> targets = new List<Machine>();
			foreach (Machine machine in machines)
			{
				// Blade servers are never targets. Every other machine is kept only if the CMDB
				// lists at least one Web manager for it; the break stops after the first one
				// found.
				if ((machine.Type & MachineType.BladeServer) == 0)
				{
					using (Transaction transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
					{
						ConfigurationManagement.Dao.Manager dao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();
						foreach (Manager deployManager in dao.Enumerate(machine, ManagerType.Web))
						{
							targets.Add(machine);
							break;
						}
					}
				}
			}

			// An empty target list yields null rather than an operation with nothing to refresh.
			if (targets.Count == 0)
			{
				return null;
			}
			return (new RefreshMachines(targets.ToArray(), collectTargetRequest, reserveMachineRequest));
		}
		public IRunScenario RunScenario(Manager manager, Machine machine, Scenario scenario, CustomProfile customProfile, ServerGroup serverGroup)
		{
			return (new RunScenario(manager, machine, scenario, customProfile, serverGroup));
		}
		public ICreateMachine CreateMachine(Manager manager, Machine machine, bool isAlreadyPower)
		{
			return (new CreateMachine(manager, machine, isAlreadyPower));
		}
		public IDeleteMachine DeleteMachine(Manager manager, Machine machine)
		{
			return (new DeleteMachine(manager, machine));
		}
		public IGetOperatingSystemStatus GetOperatingSystemStatus(Manager manager, Machine machine)
		{
			if (DpmProvider.Utility.IsLostVM(machine.Type))
			{
				return null;
			}
			return (new GetOperatingSystemStatus(manager, machine));
		}
		public ICreateParameter CreateParameter(Manager manager, Machine target, Machine source, CustomProfile customProfile)
		{
			return (new CreateParameter(manager, target, source, customProfile));
		}
		public IWaitForAgent WaitForAgent(Manager manager, Machine machine)
		{
			return (new WaitForAgent(manager, machine));
		}
		public IWaitForAgent WaitForAgent(Manager manager, Machine machine, int timeout)
		{
			return (new WaitForAgent(manager, machine, timeout));
		}
		public IDeleteInformation DeleteInformation(Manager manager, Machine machine)
		{
			return (new DeleteInformation(manager, machine));
		}
		public IMoveGroup MoveGroup(Manager manager, string groupPath, ServerGroup serverGroup)
		{
			return (new MoveGroup(manager, groupPath, serverGroup));
		}
		public IEditGroup EditGroup(Manager manager, string groupPath, ServerGroup serverGroup)
		{
			return (new EditGroup(manager, groupPath, serverGroup));
		}
		public IMoveMachine MoveMachine(Manager manager, Machine machine)
		{
			return (new MoveMachine(manager, machine));
		}
		public INotifyMachineLocation NotifyMachineLocation(Manager manager, Dictionary<string, List<Machine>> machines)
		{
			return (new NotifyMachineLocation(manager, machines));
		}
		public IUpdateMachine UpdateMachine(Manager manager, Machine machine, bool isUuid, string keyValue, string newValue)
		{
			return (new UpdateMachine(manager, machine, isUuid, keyValue, newValue));
		}

		public override bool IsResponsible(Manager manager)
		{
			if (manager.Type == ManagerType.Web || manager.Type == ManagerType.Blade)
			{
				return (true);
			}
			return (false);
		}
		public override bool Load()
		{
			// Unload does not remove this handler; it only uninitializes the library API.
			WinlinuxDpmNoticeEvent.eventHandler += NoticeEvent;
			return (true);
		}
		private void NoticeEvent(object sender, DpmNoticeEventArgs e)
		{
			string methodName = DpmProvider.Utility.GetMethodName();
			// The two settings gate separate work. The first enables server and scenario
			// collection, the second enables fetching software for physical machines as well as
			// virtual ones. With both off, the batch is ignored before any event history is
			// created.
			bool collectByNotice = DpmProviderSetting.CollectByNoticeForWinlinux;
			bool collectInstalledSoftwareByNotice = DpmProviderSetting.CollectInstalledSoftwareByNoticeForWinlinux;

			if (!collectByNotice && !collectInstalledSoftwareByNotice)
			{
				DpmProviderLog.Trace(methodName, "CollectByNotice is 0");
				return;
			}
			DpmMonitorEvent monitorEvent = new DpmMonitorEvent(methodName, "DPM Provider");
			monitorEvent.CreateEventHistory();

			// IPアドレス単位で差分を取る
			try
			{
				List<ChangeSet> changeSets = new List<ChangeSet>();
				foreach (DpmChgInfo chgInfo in e.ChgInfoList)
				{
					// Server-type notices are skipped entirely, and notices whose WebSvName
					// matches no Web manager are dropped too.
					if ((global::ZenvoNor.Provider.DpmProvider.ChangeValue)chgInfo.ChgTgtType == global::ZenvoNor.Provider.DpmProvider.ChangeValue.Server)
					{
						continue;
					}
					Manager mgn = GetManager(chgInfo.WebSvName);
					if (mgn == null)
					{
						continue;
					}

					bool isNew = true;
					// Each manager is added to changeSets only once, so at most one entry matches
					// and the notice is merged into it. Otherwise a new ChangeSet is built from
					// the same type tests.
					for (int i = 0; i < changeSets.Count; i++)
					{
						if (mgn.Identifier == changeSets[i].mgn.Identifier)
						{
							isNew = false;
							if ((global::ZenvoNor.Provider.DpmProvider.ChangeValue)chgInfo.ChgTgtType == global::ZenvoNor.Provider.DpmProvider.ChangeValue.Scenario)
							{
								changeSets[i].ScenarioChanged = true;
							}
							else if ((ChangeValue)chgInfo.ChgTgtType == ChangeValue.Machine || (ChangeValue)chgInfo.ChgTgtType == ChangeValue.Agent)
							{
								changeSets[i].MachineChanged = true;
							}
							else if ((global::ZenvoNor.Provider.DpmProvider.ChangeValue)chgInfo.ChgTgtType == ChangeValue.InstalledSoftware)
							{
								SetChangeSoftwareInf(chgInfo, changeSets[i]);
							}
						}
					}
					if (isNew)
					{
						ChangeSet cs = new ChangeSet(mgn);
						if ((global::ZenvoNor.Provider.DpmProvider.ChangeValue)chgInfo.ChgTgtType == ChangeValue.Scenario)
						{
							cs.ScenarioChanged = true;
						}
						else if ((ChangeValue)chgInfo.ChgTgtType == ChangeValue.Machine || (ChangeValue)chgInfo.ChgTgtType == ChangeValue.Agent)
						{
							cs.MachineChanged = true;
						}
						else if ((global::ZenvoNor.Provider.DpmProvider.ChangeValue)chgInfo.ChgTgtType == ChangeValue.InstalledSoftware)
						{
							SetChangeSoftwareInf(chgInfo, cs);
						}
						changeSets.Add(cs);
					}
				}
				foreach (ChangeSet changeSet in changeSets)
				{
					// The reservation is keyed by the manager identifier and this provider's name.
					// If it cannot be created, the set is skipped with a warning and is not
					// retried.
					using (ZenvoNor.Reservation reservation = new ZenvoNor.Reservation(MappedFileMode.OpenOrCreate))
					{
						ZenvoNor.Model.Reservation reserve = new ZenvoNor.Model.Reservation(changeSet.mgn.Identifier, ProviderName);
						if (reservation.TryCreate(new ZenvoNor.Model.Reservation[] { reserve }))
						{
							try
							{
								// One ManagerOperation and one monitor event serve every step for
								// this manager, so all failures are logged under the same event
								// number.
								ManagerOperation oper = new ManagerOperation(false, monitorEvent);
								if (collectByNotice)
								{
									//サーバ情報更新
									if (changeSet.MachineChanged)
									{
										// Collection failures are logged and the remaining steps
										// still run, so a failed server collection does not block
										// the scenario or software updates.
										try
										{
											oper.CollectDpmServer(changeSet.mgn);
										}
										catch (OperationException ex)
										{
											DataAccess.ManagementLog.InformationLog(monitorEvent.EventNumber, EventHistoryLevel.NotSpecified, ex.Message);
										}
										// Every physical software notice also set MachineChanged,
										// so when collection by notice is on, physical machines
										// are handled by the server collection and removed here.
										// Only virtual machines are left for the software fetch
										// below.
										changeSet.PhysicalMachines.Clear();
									}
									//シナリオ更新
									if (changeSet.ScenarioChanged)
									{
										try
										{
											oper.CollectScenario(changeSet.mgn);
										}
										catch (OperationException ex)
										{
											DataAccess.ManagementLog.InformationLog(monitorEvent.EventNumber, EventHistoryLevel.NotSpecified, ex.Message);
										}
									}
								}
								if (changeSet.InstalledSoftwareChanged)
								{
									//機器及びインストールソフトウェア情報更新
									Dictionary<Machine, string> listMachines = new Dictionary<Machine, string>();
									// Example: with only the software setting on, no server
									// collection runs and both lists are fetched. With only the
									// notice setting on, physical entries were cleared above and
									// just the virtual ones are used. With both on, the first
									// branch runs, but PhysicalMachines is already empty.
									if (collectInstalledSoftwareByNotice)
									{
										foreach (KeyValuePair<Machine, string> keyValuePair in changeSet.PhysicalMachines)
										{
											listMachines.Add(keyValuePair.Key, keyValuePair.Value);
										}
										foreach (KeyValuePair<Machine, string> keyValuePair in changeSet.VirtualMachines)
										{
											listMachines.Add(keyValuePair.Key, keyValuePair.Value);
										}
									}
									else if (collectByNotice)
									{ //インストールソフトウェアを判別して更新しない場合
										foreach (KeyValuePair<Machine, string> keyValuePair in changeSet.VirtualMachines)
										{
											listMachines.Add(keyValuePair.Key, keyValuePair.Value);
										}
									}
									List<DpmTgtData> tgtDataList = new List<DpmTgtData>();
									Dictionary<Guid, DpmTgtData> tgtDataDic = new Dictionary<Guid, DpmTgtData>();
									foreach (KeyValuePair<Machine, string> listMachine in listMachines)
									{
										// Each target carries the notice MAC and the UUID possibly
										// refreshed by SetChangeSoftwareInf, without a power
										// status request. The same DpmTgtData object is kept in
										// tgtDataDic so results can be matched back to the machine
										// identifier.
										DpmTgtData tgtData = new DpmTgtData();
										tgtData.MacAddress = listMachine.Value;
										tgtData.Uuid = listMachine.Key.Uuid.ToString();
										tgtData.GetPowerStatus = false;
										tgtDataList.Add(tgtData);
										tgtDataDic.Add(listMachine.Key.Identifier, tgtData);
									}
									if (tgtDataList.Count > 0)
									{
										try
										{
											// If this fetch throws, the error is logged and the
											// CMDB update below still runs on whatever the target
											// objects hold.
											oper.GetTgtDataList(changeSet.mgn, tgtDataList);
										}
										catch (OperationException ex)
										{
											DataAccess.ManagementLog.InformationLog(monitorEvent.EventNumber, EventHistoryLevel.NotSpecified, ex.Message);
										}
										using (Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction())
										{
											ConfigurationManagement.Dao.Machine dao = tran.GetDao<ConfigurationManagement.Dao.Machine>();
											foreach (KeyValuePair<Guid, DpmTgtData> keyValuePair in tgtDataDic)
											{
												// The machine is read again by identifier inside
												// this transaction rather than reusing the
												// dictionary key. Machines deleted in the meantime
												// are traced by returned server name, or by
												// identifier when no name came back, and then
												// skipped.
												Machine machine = dao.Read(keyValuePair.Key);
												if (machine == null)
												{
													DpmProviderLog.Trace(methodName, string.Format("There is not the machine ({0}) in CMDB", keyValuePair.Value.ServerName ?? keyValuePair.Key.ToString()));
													continue;
												}
												oper.UpdateInstalledSoftware(keyValuePair.Value, machine);
											}
										}
									}
								}
							}
							finally
							{
								// The reservation is released in finally, so an exception in any
								// step still frees the manager for the next batch.
								reservation.Delete(new ZenvoNor.Model.Reservation[] { reserve });
							}
						}
						else
						{
							// IPでIDを作っていしているので、競合しない
							DpmProviderLog.Warning(methodName, "Failed to get reservation manager:" + changeSet.mgn.IpAddress);
						}
					}
				}
			}
			catch (Exception ex)
			{
				DataAccess.ManagementLog.InformationLog(monitorEvent.EventNumber, EventHistoryLevel.NotSpecified, ex.Message);
				DpmProviderLog.Error(methodName, "ERROR Exception :" + ex.Message);
			}
		}

		/// <summary>
		/// Linear scan of Web managers that compares each IP address string with the notice's
		/// server name and returns the first match, or null when none matches.
		/// </summary>
		private Manager GetManager(string MgnIP)
		{
			using (Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction())
			{
				ConfigurationManagement.Dao.Manager dao = tran.GetDao<ConfigurationManagement.Dao.Manager>();
				foreach (Manager mgn in dao.Enumerate(ManagerType.Web))
				{
					if (mgn.IpAddress.ToString() == MgnIP)
					{
						return mgn;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns false when UnInitialize throws, as well as when it reports failure.
		/// </summary>
		public override bool Unload()
		{
			bool ret = false;
			// API Uninitialize
			try
			{
				ret = WinlinuxDpmApi.UnInitialize();
			}
			catch (Exception ex)
			{
				DpmProviderLog.Error(DpmProvider.Utility.GetMethodName(), "ERROR Exception UnInitialize:" + ex.Message);
			}
			return (ret);
		}

		private void SetChangeSoftwareInf(DpmChgInfo chgInfo, ChangeSet chgSet)
		{
			// The lookup tries the UUID from NewValue3 first and falls back to the MAC in
			// NewValue1, upper-cased with dashes turned into colons. For example,
			// aa-bb-cc-dd-ee-ff is searched as AA:BB:CC:DD:EE:FF, while the dictionary keeps the
			// original text.
			Machine machine = DpmProvider.Utility.DiscoverMachineFromDBByUuid(chgInfo.NewValue3);
			if (machine == null)
			{
				machine = DpmProvider.Utility.DiscoverMachineFromDBByMac(chgInfo.NewValue1.ToUpper().Replace('-', ':'));
			}
			if (machine != null)
			{
				if (DpmProvider.Utility.IsVirtualMachine(machine.Type))
				{
					// A machine already listed by Identifier returns early, so a later notice for
					// it neither replaces its MAC nor updates its UUID.
					foreach (KeyValuePair<Machine, string> keyValuePair in chgSet.VirtualMachines)
					{
						if (machine.Identifier == keyValuePair.Key.Identifier)
						{
							return;
						}
					}
					chgSet.VirtualMachines.Add(machine, chgInfo.NewValue1);
				}
				else
				{
					foreach (KeyValuePair<Machine, string> keyValuePair in chgSet.PhysicalMachines)
					{
						if (machine.Identifier == keyValuePair.Key.Identifier)
						{
							return;
						}
					}
					chgSet.PhysicalMachines.Add(machine, chgInfo.NewValue1);
					// A physical machine's software change also marks the server as changed, which
					// ties it to the server collection in NoticeEvent.
					chgSet.MachineChanged = true;
				}
				Guid uuid = new Guid();
				// The UUID is written only to this in-memory Machine when NewValue3 converts. It
				// is later read into the fetch target, and the CMDB record is not saved here.
				if (DpmProvider.Utility.TryConvert(chgInfo.NewValue3, ref uuid))
				{
					machine.Uuid = uuid;
				}
			}
			else
			{
				DpmProviderLog.Trace(DpmProvider.Utility.GetMethodName(), string.Format("There is not the machine ({0}) in CMDB", DpmProvider.Utility.GetStringValidMachineInfo(chgInfo.NewValue3, chgInfo.NewValue1)));
			}
		}
		#endregion
	}
}
