/*
 * Reconciles one physical machine's configuration-database record with what an EsmproServerRest
 * client reports for it. Refresh reads the machine and its server definition and stores the
 * machine in the Machine field. With no server definition it strips ESMPRO ownership from the
 * machine's parts; otherwise it fetches server info and hands it to UpdateServerInfo and
 * UpdateMachineSubType. Those helpers read both the Machine field and the client's fields, so they
 * only work after Refresh has loaded Machine and the client has fetched data.
 * ReservationAndRefresh wraps Refresh in a reservation and skips the machine when the reservation
 * cannot be made. Each writing step runs in its own transaction and commits only when something
 * changed.
 */
namespace ZenvoNor.Provider.ESMPRO {
	using System;
	using System.Collections.Generic;
	using System.Web.Script.Serialization;
	using ZenvoNor.ConfigurationManagement;
	using Dao = ZenvoNor.ConfigurationManagement.Dao;
	using ZenvoNor.InformationCollect;
	using Utility = ZenvoNor.InformationCollect.Utility;
	using System.Reflection;
	using ZenvoNor.Model;

	//====================================================================
	/// <summary>
	/// Esmpro情報採取処理クラス 
	/// </summary>
	internal class EsmproCollectors {
		/// <summary>
		/// Set by Refresh from the database copy, not from the argument; every private helper reads
		/// it, so they must only run after Refresh has loaded it.
		/// </summary>
		private Machine Machine = null;						//!< 対象Machine

		/// <summary>
		/// Owner recorded on the reservation that ReservationAndRefresh creates before a refresh
		/// and deletes after it.
		/// </summary>
		private const string OwnerName = "EsmproProvider";	//!< 予約用OwnerName

		/// <summary>
		/// Client shared by all methods: GetServerInfo fills its fields (osName, productName, uuid,
		/// partsList, EsmManaged and so on), and UpdateServerInfo removes entries from partsList
		/// while matching.
		/// </summary>
		private EsmproServerRest esmpro = null;				//!< EsmproClientWrapper

		/// <summary>
		/// Set to Basic only at the end of UpdateServerInfo; if that method did not run or threw,
		/// the field keeps its earlier value.
		/// </summary>
		private CollectTargetMap collectTargetCompleted;	//!< 採取完了情報収集種別
		/// <summary>
		/// 採取完了情報収集種別プロパティ
		/// </summary>
		public CollectTargetMap CollectTargetCompleted {
			get {
				return this.collectTargetCompleted;
			}
		}

		//--------------------------------------------------------------------
		//!synchronized task to update log
		public delegate void notifyMessageMethod(string messageFormat, params object[] args);
		/// <summary>
		/// Starts as an empty anonymous delegate, so invoking it works even when the default
		/// constructor was used and no logger was added.
		/// </summary>
		private notifyMessageMethod PutUsualLog = delegate { };

		//====================================================================
		//!default constructor
		public EsmproCollectors() 
		{
			this.esmpro = new EsmproServerRest();
		}
		//====================================================================
		//!constructor
		/// <summary>
		/// コンストラクタ(ログ出力専用)
		/// </summary>
		//====================================================================
		public EsmproCollectors(notifyMessageMethod method)
		{
			this.esmpro = new EsmproServerRest();
			// Combines the caller's logger with the empty default, so user-facing messages reach
			// the caller.
			PutUsualLog += method;
		}

		//====================================================================
		/// <summary>
		/// Initialize the Esmpro provider
		/// </summary>
		public bool Initialize()
		{
			// The result is whatever the client's IsConnect reports when passed false; no other
			// state is set here.
			return this.esmpro.IsConnect(false);
		}

		//====================================================================
		//!close Esmpro info collector
		public void Close()
		{
			// Disposes the shared client, so this instance should not be used for refreshing
			// afterwards.
			this.esmpro.Dispose();
		}

		//====================================================================
		/// <summary>
		/// Esmpro情報採取
		/// </summary>
		/// 
		/// <exception cref="NoServerException">指定したマシンがCMDBに存在しない</exception>
		/// <exception cref="ArgumentException">機器情報が正しくない</exception>
		/// <exception cref="ConfigurationManagementException">機器情報の更新に失敗した</exception>
		/// <exception cref="DatabaseException">機器情報の更新に失敗した</exception>
		/// <exception cref="CommunicationException">ESMPROから情報を取得できなかった</exception>
		/// <exception cref="EsmproAuthException">ESMPROの認証情報取得に失敗した</exception>
		//====================================================================
		public void Refresh (Machine machine) {
			string methodName = MethodBase.GetCurrentMethod().Name;
			EsmproProvider.PutDebugLog(methodName, DLevel.TRACE, MethodBase.GetCurrentMethod().ReflectedType.Name);
			// Machines with either virtual mask bit are left untouched, including their parts.
			if (((machine.Type & (MachineType.VirtualPrimaryMask | MachineType.VirtualSecondaryMask)) != 0)) {
				EsmproProvider.PutDebugLog(methodName, DLevel.DEBUG, "VM skipped. Name={0} Guid={1}", machine.Name, machine.Identifier);
				return;
			}
			
			ServerDefinition serverDefinition = null;
			// This transaction only reads and is never committed; the machine is reloaded by
			// identifier so later updates act on the stored record rather than the caller's copy.
			using (Transaction tx = Cmdb.Default.GetTransaction()) {
				EsmproProvider.PutDebugLog(methodName, DLevel.INFO, "Name={0} Guid={1}", machine.Name, machine.Identifier);

				Dao.Machine dao = tx.GetDao<Dao.Machine>();
				this.Machine = dao.Read(machine.Identifier);
				// A machine missing from the database raises NoServerException before any ESMPRO
				// query is made.
				if (this.Machine == null) {
					throw new NoServerException();
				}
				Dao.ServerDefinition sdao = tx.GetDao<Dao.ServerDefinition>();
				serverDefinition = sdao.Read(this.Machine);
			}
			// Without a server definition, nothing is queried from the client; ESMPRO-owned parts
			// are released by CleanupParts instead.
			if (serverDefinition == null) {
				EsmproProvider.PutDebugLog(methodName, DLevel.WARN, Resource.ServerNotRunning, this.Machine.Name);
				// The update message goes to the usual log only when CleanupParts actually changed
				// something.
				if (this.CleanupParts()) {
					this.PutUsualLog(Resource.ServerUpdateMessage, this.Machine.Name);
					EsmproProvider.PutDebugLog(methodName, DLevel.NOTICE, "Machine={0} updated", this.Machine.Name);
				}
				return;
			}

			// Server info is applied only when the fetch reports success. The subtype step below
			// depends only on EsmManaged being non-zero, not on this result.
			if (this.esmpro.GetServerInfo(this.Machine)) {
				this.UpdateServerInfo();
			}
			if (this.esmpro.EsmManaged != 0) {
				this.UpdateMachineSubType();
			}
		}

		//====================================================================
		/// <summary>
		/// サーバ情報の更新
		/// </summary>
		//====================================================================
		private void UpdateServerInfo() {
			string methodName = MethodBase.GetCurrentMethod().Name;
			EsmproProvider.PutDebugLog(methodName, DLevel.TRACE, MethodBase.GetCurrentMethod().ReflectedType.Name);
			// All reconciliation below shares one transaction; commitrequest records whether any
			// write happened, so Commit runs only then.
			using (Transaction tx = Cmdb.Default.GetTransaction()) {
				bool commitrequest = false;

				Dao.Machine machineDao = tx.GetDao<Dao.Machine>();
				Dao.Parts partsDao = tx.GetDao<Dao.Parts>();
				Dao.PartsGroup partsGroupDao = tx.GetDao<Dao.PartsGroup>();

				// OperatingSystem
				if (!string.IsNullOrEmpty(this.esmpro.osName) && ((Machine.Type & MachineType.ManagementBlade) == 0)) {
					// OS reconciliation is skipped when the client gives no OS name or the machine
					// is a management blade. Only the first stored OperatingSystem entry is
					// compared and renamed; a new one is created when none exists.
					InstalledSoftware os = null;
					Dao.InstalledSoftware osDao = tx.GetDao<Dao.InstalledSoftware>();
					foreach (InstalledSoftware s in osDao.Enumerate(Machine)) {
						if (s.Type == SoftwareType.OperatingSystem) {
							os = s;
							if (s.Name != this.esmpro.osName) {
								EsmproProvider.PutDebugLog(methodName, DLevel.NOTICE, "{0} Update {1} -> {2}",
									"OperatingSystem", s.Name, this.esmpro.osName);
								os.Name = this.esmpro.osName;
								osDao.Update(os);
								commitrequest = true;
							}
							break;
						}
					}
					if (os == null) {
						EsmproProvider.PutDebugLog(methodName, DLevel.NOTICE, "{0} Create {1}",
							"OperatingSystem", this.esmpro.osName);
						os = new InstalledSoftware();
						os.Name = this.esmpro.osName;
						os.TargetId = Machine.Identifier;
						os.Type = SoftwareType.OperatingSystem;
						osDao.Create(os);
						commitrequest = true;
					}
				}

				//ProductName
				if (!string.IsNullOrEmpty(this.esmpro.productName) && !Machine.ProtectFlag) {
					// Treats a missing product name as empty before comparing; the whole block is
					// skipped for protected machines or when the client gives no name.
					if (Machine.ProductName == null) {
						Machine.ProductName = "";
					}
					if (Machine.ProductName != this.esmpro.productName) {
						EsmproProvider.PutDebugLog(methodName, DLevel.NOTICE, "{0} Update {1} -> {2}",
							"ProductName", Machine.ProductName, this.esmpro.productName);
						Machine.ProductName = this.esmpro.productName;
						machineDao.Update(Machine);
						commitrequest = true;
					}
				}

				//uuid
				if (this.esmpro.uuid != Guid.Empty && !Machine.ProtectFlag) {
					// A UUID is only filled in when none is stored yet; a stored UUID that differs
					// is never overwritten, only reported through the usual log.
					if (Machine.Uuid == Guid.Empty) {
						EsmproProvider.PutDebugLog(methodName, DLevel.NOTICE, "{0} Update {1} -> {2}",
							"UUID", Machine.Name, this.esmpro.uuid.ToString());
						Machine.Uuid = this.esmpro.uuid;
						machineDao.Update(Machine);
						commitrequest = true;
					} else if (!Utility.EqualsUuid(Machine.Uuid, this.esmpro.uuid)) {
						// 登録済UUIDと異なる場合はメッセージログを記録する
						this.PutUsualLog(Resource.ServerInvalidMessage, this.Machine.Name);
						EsmproProvider.PutDebugLog(methodName, DLevel.NOTICE, "{0} invalid {1}:{2}", "UUID", Machine.Uuid.ToString(), this.esmpro.uuid.ToString());
					}
				}

				// Parts
				if (this.esmpro.partsList != null) {

					// On a management blade without a management controller, only NICs are kept in
					// the collected list. The list is copied first, so removals do not change the
					// collection being enumerated.
					if (((Machine.Type & MachineType.ManagementBlade) != 0) &&
						((Machine.Type & MachineType.ManagementController) == 0)) {
						Parts[] localList = new Parts[this.esmpro.partsList.Count];
						this.esmpro.partsList.CopyTo(localList, 0);
						foreach (Parts parts in localList) {
							if (parts.Type != PartsType.Nic) {
								this.esmpro.partsList.Remove(parts);
							}
						}
					}

					// Stored Memory, Hdd and Nic parts are matched against the collected list:
					// Memory by Name, Product, Version and Spec, Hdd by Name and Spec, Nic by
					// Address. Each match removes the collected entry, so after this loop
					// partsList holds only parts not yet stored. For example, a stored Hdd named A
					// with spec 100 matches a collected Hdd with the same name and spec, and the
					// collected one is dropped.
					foreach (Parts dparts in partsDao.Enumerate(Machine)) {
						if (dparts.Type == PartsType.Memory || dparts.Type == PartsType.Hdd || dparts.Type == PartsType.Nic) {
							bool detect = false;
							foreach (Parts eparts in this.esmpro.partsList) {
								if (dparts.Type == eparts.Type) {
									if (dparts.Type == PartsType.Memory &&
										dparts.Name == eparts.Name &&
										dparts.Product == eparts.Product &&
										dparts.Version == eparts.Version &&
										dparts.Spec == eparts.Spec) {
										// Each removal is followed by break, so enumeration never
										// continues over the changed list.
										this.esmpro.partsList.Remove(eparts);
										detect = true;
										break;
									} else if (dparts.Type == PartsType.Hdd &&
										dparts.Name == eparts.Name &&
										dparts.Spec == eparts.Spec) {
										this.esmpro.partsList.Remove(eparts);
										detect = true;
										break;
									} else if (dparts.Type == PartsType.Nic &&
										dparts.Address == eparts.Address) {
										this.esmpro.partsList.Remove(eparts);
										detect = true;
										break;
									}
								}
							}
							if (detect) {
								// A matched part gains the EsmPro bit once; the NIC at Location
								// "1" never receives it here.
								if ((dparts.Type != PartsType.Nic || dparts.Location != "1") && (dparts.ManagedSubStatus & ManagedSubStatus.EsmPro) == 0) {
									dparts.ManagedSubStatus = dparts.ManagedSubStatus | ManagedSubStatus.EsmPro;
									partsDao.Update(dparts);
									commitrequest = true;
									EsmproProvider.PutDebugLog(methodName, DLevel.DEBUG, "{0} Update Guid={1} SubType={2}", dparts.Type.ToString(), dparts.Identifier, dparts.ManagedSubStatus.ToString());
								}
							} else {
								// Unmatched NICs are never deleted here, only logged: at FATAL for
								// Location "1" and at ERROR otherwise.
								if (dparts.Type == PartsType.Nic) {
									if (dparts.Location == "1") {
										EsmproProvider.PutDebugLog(methodName, DLevel.FATAL, "PrimaryNIC={0} nonexistent, Machine={1}", dparts.Address, this.Machine.Name);
									} else {
										EsmproProvider.PutDebugLog(methodName, DLevel.ERROR, "NIC={0} nonexistent, Machine={1}", dparts.Address, this.Machine.Name);
									}
								} else {
									// Unmatched Memory or Hdd parts are deleted, except on a
									// management blade without a management controller, whose
									// non-NIC entries were filtered from the collected list above
									// and so could never match.
									if (((this.Machine.Type & MachineType.ManagementBlade) == 0) ||
										((this.Machine.Type & MachineType.ManagementController) != 0)) {
										EsmproProvider.PutDebugLog(methodName, DLevel.DEBUG, "{0} Delete for Update Guid={1}", dparts.Type.ToString(), dparts.Identifier);
										partsDao.Delete(dparts);
										commitrequest = true;
									}
								}
							}
						}
					}
					// Leftover collected parts are new ones: each is created as Registered with
					// the SomeInformation and EsmPro bits, then all are connected to the machine's
					// first Physical parts group.
					if (this.esmpro.partsList.Count > 0) {
						foreach (Parts parts in this.esmpro.partsList) {
							parts.ManagedStatus = ManagedStatus.Registered;
							parts.ManagedSubStatus = ManagedSubStatus.SomeInformation | ManagedSubStatus.EsmPro;
							partsDao.Create(parts);
							EsmproProvider.PutDebugLog(methodName, DLevel.DEBUG, "{0} Create Guid={1}", parts.Type.ToString(), parts.Identifier);
						}

						PartsGroup appropriatePartsGroup = null;
						foreach (PartsGroup App in partsGroupDao.Enumerate(Machine, PartsGroupType.Physical)) {
							appropriatePartsGroup = App;
							break;
						}
						// When the machine has no Physical group yet, one is created and connected
						// to the machine before the new parts are attached to it.
						if (appropriatePartsGroup == null) {
							appropriatePartsGroup = new PartsGroup();
							appropriatePartsGroup.Type = PartsGroupType.Physical;
							appropriatePartsGroup.ManagedStatus = ManagedStatus.Registered;
							partsGroupDao.Create(appropriatePartsGroup);
							PartsGroupCollection appropriatePartsGroupreg = new PartsGroupCollection();
							appropriatePartsGroupreg.Add(appropriatePartsGroup);
							partsGroupDao.Connect(this.Machine, appropriatePartsGroupreg);
							EsmproProvider.PutDebugLog(methodName, DLevel.DEBUG, "PartsGroup Create Guid={0}", appropriatePartsGroup.Identifier);
						}
						partsDao.Connect(appropriatePartsGroup, this.esmpro.partsList);
						commitrequest = true;
					}
				}

				//PartsGroup(CPU)
				if (this.esmpro.CpuSocketCount > 0) {
					// Every Physical group of the machine gets the reported socket count; a count
					// of zero or less leaves them untouched.
					foreach (PartsGroup pg in partsGroupDao.Enumerate(Machine, PartsGroupType.Physical)) {
						if (pg.CpuSockets != this.esmpro.CpuSocketCount) {
							pg.CpuSockets = this.esmpro.CpuSocketCount;
							partsGroupDao.Update(pg);
							commitrequest = true;
							EsmproProvider.PutDebugLog(methodName, DLevel.DEBUG, "CpuSockets Update={0}, Guid={1}", pg.CpuSockets, pg.Identifier);
						}
					}
				}

				// When no write was requested, the transaction is disposed without Commit.
				if (commitrequest) {
					tx.Commit();

					// partsList now holds only the newly created parts, so this logs just the NICs
					// that were added.
					if (this.esmpro.partsList != null)
					foreach (Parts parts in this.esmpro.partsList) {
						if (parts.Type == PartsType.Nic) {
							EsmproProvider.PutDebugLog(methodName, DLevel.NOTICE, "NIC={0} added", parts.Address);
						}
					}

					//正常採取
					this.PutUsualLog(Resource.ServerUpdateMessage, this.Machine.Name);
					EsmproProvider.PutDebugLog(methodName, DLevel.NOTICE, "Machine={0} updated", this.Machine.Name);
				}
				// Marked complete whenever the method gets this far, even when nothing changed.
				this.collectTargetCompleted = CollectTargetMap.Basic;
			}
		}

		//====================================================================
		/// <summary>
		/// Reservationで引き抜く処理
		/// </summary>
		/// 
		/// <param name="machine">
		/// 情報収集させる機器
		/// </param>
		//====================================================================
		public void ReservationAndRefresh (Machine machine) {
			string methodName = MethodBase.GetCurrentMethod().Name;
			EsmproProvider.PutDebugLog(methodName, DLevel.TRACE, MethodBase.GetCurrentMethod().ReflectedType.Name);
			using (ZenvoNor.Reservation reservationStore = new ZenvoNor.Reservation(MappedFileMode.Create)) {
				ZenvoNor.Model.Reservation obj = new ZenvoNor.Model.Reservation(machine.Identifier, OwnerName);
				// When TryCreate fails, the machine is skipped with a message instead of being
				// refreshed.
				if (reservationStore.TryCreate(new ZenvoNor.Model.Reservation[] { obj })) {
					try {
						this.Refresh(machine);
					} finally {
						reservationStore.Delete(new ZenvoNor.Model.Reservation[] { obj });
					}
				} else {
					this.PutUsualLog(Resource.ServerSkipMessage, machine.Name);
					EsmproProvider.PutDebugLog(methodName, DLevel.ERROR, "machine refresh is skip. Name={0} Guid={1}", machine.Name, machine.Identifier);
				}
			}
		}

		//====================================================================
		/// <summary>
		/// Esmpro管理種別、エージェント種別に基づきマシンサブタイプの更新
		/// </summary>
		/// 
		/// <exception cref="NoServerException">指定したマシンがCMDBに存在しない</exception>
		/// <exception cref="ArgumentException">機器情報が正しくない</exception>
		/// <exception cref="DatabaseException">機器情報の更新に失敗した</exception>
		//====================================================================
		private void UpdateMachineSubType() {
			string methodName = MethodBase.GetCurrentMethod().Name;
			EsmproProvider.PutDebugLog(methodName, DLevel.TRACE, MethodBase.GetCurrentMethod().ReflectedType.Name);
			if (this.esmpro.EsmAgentType == AgentType.None) {
				return;	//com error等の場合ManagedSubStatus更新防げる
			}

			// The EsmPro bit is set when the machine is Registered and the agent type is not
			// Other; it is cleared when Managed; and it is cleared for agent type Other whatever
			// the status. For example, Registered with agent type Other and the bit already set
			// fails the first branch, skips the second and is cleared by the third.
			bool update = false;
			if (this.esmpro.EsmManaged == ManagedStatus.Registered && this.esmpro.EsmAgentType != AgentType.Other &&
				((this.Machine.MachineSubType & MachineSubType.EsmPro) != MachineSubType.EsmPro)) {
				this.Machine.MachineSubType = this.Machine.MachineSubType | MachineSubType.EsmPro;
				update = true;
			} else if (this.esmpro.EsmManaged == ManagedStatus.Managed &&
				((this.Machine.MachineSubType & MachineSubType.EsmPro) == MachineSubType.EsmPro)) {
				this.Machine.MachineSubType = this.Machine.MachineSubType & ~MachineSubType.EsmPro;
				update = true;
			}
			if (this.esmpro.EsmAgentType == AgentType.Other &&
				((this.Machine.MachineSubType & MachineSubType.EsmPro) == MachineSubType.EsmPro)) {
				this.Machine.MachineSubType = this.Machine.MachineSubType & ~MachineSubType.EsmPro;
				update = true;
			}
			if (update == false) {
				EsmproProvider.PutDebugLog(methodName, DLevel.DEBUG, "Machine={0} SubType={1} EsmManaged={2} EsmAgentType={3}",
					this.Machine.Name, this.Machine.MachineSubType.ToString(), this.esmpro.EsmManaged.ToString(), this.esmpro.EsmAgentType.ToString());
				return;
			}

			// The write uses its own transaction, separate from UpdateServerInfo's, and happens
			// only when a bit actually changed.
			using (Transaction tx = Cmdb.Default.GetTransaction()) {
				Dao.Machine dao = tx.GetDao<Dao.Machine>();
				dao.Update(this.Machine);
				
				tx.Commit();

				EsmproProvider.PutDebugLog(methodName, DLevel.NOTICE, "Machine={0} SubType={1} updated", this.Machine.Name, this.Machine.MachineSubType.ToString());
			}
		}

		//====================================================================
		/// <summary>
		/// デバイスポート（LANの場合は接続ＯＳＩレイヤによらないネットワークで通信を行う端末装置）判定
		/// </summary>
		/// <param name="s">トランザクション</param>
		/// <param name="nic">VMNIC</param>
		/// 
		/// <exception cref="NoServerException">指定した機器がCMDBに存在しない</exception>
		/// <exception cref="ArgumentException">情報が正しくない</exception>
		/// <exception cref="DatabaseException">情報の取得に失敗した</exception>
		//====================================================================
		private bool IsDevicePortRelated(Transaction s, Parts nic) {
			// Returns true as soon as the NIC has any device port, logging the first port's name
			// or Unknown; returns false when it has none.
			Dao.DevicePort dao = s.GetDao<Dao.DevicePort>();
			foreach (DevicePort d in dao.Enumerate(nic)) {
				EsmproProvider.PutDebugLog("IsDevicePortRelated", DLevel.NOTICE, "DevicePort Related={0}", (d.Name != null) ? d.Name : "Unknown");
				return true;
			}
			return false;
		}

		//====================================================================
		/// <summary>
		/// 不要なパーツの掃除
		/// </summary>
		/// 
		/// <exception cref="NoServerException">指定したマシンがCMDBに存在しない</exception>
		/// <exception cref="ArgumentException">機器情報が正しくない</exception>
		/// <exception cref="DatabaseException">情報の取得に失敗した</exception>
		//====================================================================
		private bool CleanupParts() {
			string methodName = MethodBase.GetCurrentMethod().Name;
			EsmproProvider.PutDebugLog(methodName, DLevel.TRACE, MethodBase.GetCurrentMethod().ReflectedType.Name);
			// Parts without the EsmPro bit are left alone. The return value tells Refresh whether
			// to report an update.
			bool update = false;

			using (Transaction tx = Cmdb.Default.GetTransaction()) {
				Dao.Parts partsDao = tx.GetDao<Dao.Parts>();
				foreach (Parts parts in partsDao.Enumerate(this.Machine)) {
					if ((parts.ManagedSubStatus & ManagedSubStatus.EsmPro) != 0) {
						// Memory and Hdd parts only lose the EsmPro bit and stay stored.
						if (parts.Type == PartsType.Memory || parts.Type == PartsType.Hdd) {
							parts.ManagedSubStatus = parts.ManagedSubStatus & ~ManagedSubStatus.EsmPro;
							partsDao.Update(parts);
							update = true;
							EsmproProvider.PutDebugLog(methodName, DLevel.NOTICE, "{0} Update Guid={1} SubType={2}", parts.Type.ToString(), parts.Identifier, parts.ManagedSubStatus.ToString());
						} else if (parts.Type == PartsType.Nic && parts.Location != "1") {
							//マネージャ経由で削除出来ないため、他プロバイダビットが立っていなければDelete
							parts.ManagedSubStatus = parts.ManagedSubStatus & ~ManagedSubStatus.EsmPro;
							// A non-primary NIC is deleted only when no Provider bits remain after
							// clearing EsmPro, it has no device port and its Location is empty;
							// otherwise it is kept with the bit cleared. The NIC at Location "1"
							// is not touched at all.
							if (((parts.ManagedSubStatus & ManagedSubStatus.Provider) == 0) && IsDevicePortRelated(tx, parts) == false
								&& string.IsNullOrEmpty(parts.Location)) {
								EsmproProvider.PutDebugLog(methodName, DLevel.NOTICE, "NIC Delete={0} Guid={1}", parts.Address, parts.Identifier);
								partsDao.Delete(parts);
							} else {
								EsmproProvider.PutDebugLog(methodName, DLevel.NOTICE, "NIC Update={0} SubType={1}", parts.Address, parts.ManagedSubStatus.ToString());
								partsDao.Update(parts);
							}
							update = true;
						}
					}
				}
				// Commits only when at least one part was updated or deleted.
				if (update) {
					tx.Commit();
				}
			}
			return update;
		}
	}
}
