/*
 * Changes the status of one or more servers from a space-separated mode string. The mode words are
 * validated first and turned into the target hardware, execution, maintenance and sub-status
 * values. The servers are then locked and updated one per transaction. When the target hardware
 * status is Normal, each server is locked and updated separately and its license is checked
 * afterwards. A failed license check rolls the server back and aborts the operation. The servers
 * that were changed are collected and written to the operation history and the information log
 * once the work is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// 文字列配列から物理サーバの状態を取得し変更を行います
	/// </summary>
	internal class ChangeMachineStatus : OperationContract<object>
	{
		/// <summary>
		/// Key under which the constructor stores the ids in ParameterList; ValidateParameter reads
		/// them back under the same key.
		/// </summary>
		private const string machineIdsParamKey = "machineIds";
		/// <summary>対象の物理サーバのIdentifier一覧</summary>
		private System.Guid[] machineIds;
		/// <summary>物理マシン名称格納リスト</summary>
		private List<string> machineNameList;
		/// <summary>実行モード</summary>
		private string changeMachineStatusMode = "";
		/// <summary>変更対象リソース名格納リスト</summary>
		private List<string> resourceList = new List<string>();
		/// <summary>現在の対象サーバ</summary>
		private Machine currentMachine;
		/// <summary>現在の対象サーバに関連するサーバ</summary>
		private Machine currentRelatedMachine;
		/// <summary>ライセンスチェックが必要かのフラグ(変更結果用)</summary>
		private bool checkLicense;
		/// <summary>Degradeの強制解除が必要かのフラグ(変更結果用)</summary>
		private bool resetDegradeStatus;
		/// <summary>Faultの強制解除が必要かのフラグ(変更結果用)</summary>
		private bool resetFaultStatus;
		/// <summary>変更結果(機器状態)</summary>
		private HardwareStatus changeHwStatus;
		/// <summary>変更結果(メンテナンス状態)</summary>
		private Dictionary<MaintenanceOwner, bool> changeMainteOwner;
		/// <summary>変更結果(動作状態)</summary>
		private ExecuteStatus changeExecStatus;
		/// <summary>変更結果(サブ状態)</summary>
		private ManagedSubStatus changeManagedSubStatus;
		/// <summary>変更ログ出力用(変更した全サーバをマシンIdentifier：マシン情報で格納する)</summary>
		private Dictionary<Guid, ModelBase> logTargetList = new Dictionary<Guid, ModelBase>();

		protected override UserAccountType Authority
		{
			get { return UserAccountType.Operators; }
		}
		protected override bool UseEvent
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="machineIds">対象の物理サーバのIdentifier一覧</param>
		/// <param name="mode">実行モード</param>
		public ChangeMachineStatus(System.Guid[] machineIds, string mode)
		{
			// The mode string is kept in a field, not in ParameterList, and is parsed only in
			// ValidateParameter.
			this.changeMachineStatusMode = mode;
			ParameterList[machineIdsParamKey] = machineIds;
		}

		/// <summary>
		/// パラメータレンジのチェック
		/// </summary>
		protected override void ValidateParameter()
		{
			base.ValidateParameter();
			this.machineIds = ParameterList[machineIdsParamKey] as System.Guid[];

			//(4)物理サーバ状態設定モードの妥当性チェック
			CheckMachineStatus checkMacStatus = new CheckMachineStatus(changeMachineStatusMode);
			// Empty entries are dropped, so repeated spaces do not produce empty mode words; for
			// example "a  b" gives ["a", "b"].
			string[] changeModes = changeMachineStatusMode.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

			Logger.DebugLogging(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "Mode : {0}", String.Join(" ", changeModes)));

			// 大文字にして渡す
			List<string> changeModeList = new List<string>();
			foreach (string setMode in changeModes)
			{
				// Upper-cased words are passed both to CheckMode and to SetMachineStatus, so mode
				// matching is case-insensitive from the caller's view; ["a", "b"] becomes ["A",
				// "B"].
				changeModeList.Add(setMode.ToUpper());
			}
			checkMacStatus.CheckMode(changeModeList);

			//(4)モード毎の、物理サーバ状態設定の取得
			CheckMachineStatusResult result = new CheckMachineStatusResult
			{
				ExecuteStatus = ExecuteStatus.None,
				HardwareStatus = HardwareStatus.None,
				MaintenanceOwner = new Dictionary<MaintenanceOwner, bool>(),
				ManagedSubStatus = ManagedSubStatus.None,
				ResetDegradeHardwareStatus = false,
				ResetFaultHardwareStatus = false
			};
			// SetMachineStatus fills the result object passed in and returns the resource names
			// that are later joined into the information log.
			resourceList = checkMacStatus.SetMachineStatus(changeModeList, result);

			// 結果を退避
			this.changeExecStatus = result.ExecuteStatus;
			// These fields hold the targets for every server in this run; InvokeImpl and the
			// per-machine update read them, so ValidateParameter must run before InvokeImpl.
			this.changeHwStatus = result.HardwareStatus;
			this.changeMainteOwner = result.MaintenanceOwner;
			this.changeManagedSubStatus = result.ManagedSubStatus;
			this.resetDegradeStatus = result.ResetDegradeHardwareStatus;
			this.resetFaultStatus = result.ResetFaultHardwareStatus;
		}

		/// <summary>
		/// 物理サーバの状態を更新します。
		/// </summary>
		protected override object InvokeImpl()
		{
			// The name list is recreated on each invocation, so names from an earlier run never
			// reach the log.
			machineNameList = new List<string>();

			// All updates run while a lock is held on the UniversalConnectorServer type object, so
			// they are serialized with any other code that locks the same object.
			lock (typeof(UniversalConnectorServer))
			{
				// Only a change to Normal takes the per-machine path with the license check; any
				// other target, including None, goes through the batch update.
				if (changeHwStatus == HardwareStatus.Normal)
				{
					// 正常への変更の場合、状態更新後にライセンスチェックを行う。
					UpdateMachineAndLisenceCheck();
				}
				else
				{
					// 状態を更新する
					UpdateMachineStatus();
				}
			}

			// The log is written after the lock is released and covers every server that
			// logTargetList and machineNameList collected.
			WriteManagemetLog();
			return null;
		}
		/// <summary>
		/// 物理サーバ状態を更新
		/// </summary>
		/// <param name="session">トランザクション</param>
		/// <param name="machineId">物理サーバのIdentifier</param>
		/// <param name="relatedMachineId">関連マシンのIdentifier。関連サーバが無い場合は引数にGuid.Emptyを指定する</param>
		private void UpdateMachineStatus(ConfigurationManagement.Transaction session, Guid machineId, Guid relatedMachineId)
		{
			// Resets the per-machine state that UpdateMachineAndLisenceCheck reads after this
			// call, namely whether a license check is needed and the pre-change snapshots used for
			// rollback.
			checkLicense = false;
			currentMachine = new Machine();
			currentRelatedMachine = null;

			// START DB UPDATE

			bool isUpdateRequired = false; // 更新要否
			bool isUpdated = false; // 更新実施のマーク

			var machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
			Machine machine = machineDao.Read(machineId);
			if (machine == null)
			{
				// A missing server, or one whose execute status is Failed, is left unchanged:
				// nothing is committed or logged, and the parts status is not updated.
				return;
			}

			if (machine.ExecuteStatus == ExecuteStatus.Failed)
			{
				return;
			}

			// Snapshot taken before any change, so a failed license check can restore the earlier
			// hardware, execute, maintenance and event policy values.
			currentMachine.Copy(machine);

			// HWステータス (機器状態)
			if (resetFaultStatus && machine.HardwareStatus == HardwareStatus.Fault)
			{
				isUpdateRequired = true;
			}
			if (resetDegradeStatus && machine.HardwareStatus == HardwareStatus.Degrade)
			{
				isUpdateRequired = true;
			}
			// An explicit hardware target is applied only when neither reset flag is set and it
			// differs from the current value. With a reset flag, only a server that is actually in
			// Fault or Degrade gets the new value.
			if (!resetFaultStatus && !resetDegradeStatus
				&& changeHwStatus != HardwareStatus.None && changeHwStatus != machine.HardwareStatus)
			{
				isUpdateRequired = true;
			}
			if (isUpdateRequired)
			{
				machine.HardwareStatus = changeHwStatus;
				isUpdated = true;
				if (machine.HardwareStatus == HardwareStatus.Normal)
				{
					// Only a change that lands on Normal asks for a license check; a server that
					// is already Normal needs no update and so sets no check.
					checkLicense = true;
				}
			}

			// ExecuteStatus (動作状態)
			if (changeExecStatus != ExecuteStatus.None && changeExecStatus != machine.ExecuteStatus)
			{
				machine.ExecuteStatus = changeExecStatus;
				isUpdated = true;
			}

			// MaintenanceOwner (メンテナンス状態)
			MaintenanceStatus changeMainteStatus = MaintenanceStatus.None;
			if (changeMainteOwner.ContainsKey(MaintenanceOwner.SystemProvisioning))
			{
				// True in the dictionary means set maintenance and false means clear it; the
				// comparison masks the server's owner flags down to SystemProvisioning only.
				MaintenanceOwner targetOwner = this.changeMainteOwner[MaintenanceOwner.SystemProvisioning] ? MaintenanceOwner.SystemProvisioning : MaintenanceOwner.None;
				if ((machine.MaintenanceOwner & MaintenanceOwner.SystemProvisioning) != targetOwner)
				{
					if (this.changeMainteOwner[MaintenanceOwner.SystemProvisioning])
					{
						// メンテナンス設定
						machine.SetMaintenance(MaintenanceOwner.SystemProvisioning);
						changeMainteStatus = MaintenanceStatus.Setting;
					}
					else
					{
						// メンテナンス解除
						machine.UnSetMaintenance(MaintenanceOwner.SystemProvisioning);
						changeMainteStatus = MaintenanceStatus.Resetting;
					}

					isUpdated = true;
					// イベントポリシー処理が有効になっている場合は、イベントポリシー抑止を解除
					if (machine.RunningStatus == RunningStatus.Operating && machine.MaintenanceStatus == MaintenanceStatus.Resetting
						&& machine.EventPolicyStatus != EventPolicyStatus.Inhibit)
					{
						// イベントポリシー抑止処理(メンテ解除後)
						machine.EventPolicyStatus = EventPolicyStatus.InhibitAfterMaintenance;
					}
				}
			}

			// ManagedSubStatus (サブ状態)
			if (changeManagedSubStatus != ManagedSubStatus.None && (changeManagedSubStatus & machine.ManagedSubStatus) == changeManagedSubStatus)
			{
				machine.ManagedSubStatus = machine.ManagedSubStatus & ~changeManagedSubStatus;
				isUpdated = true;
			}

			if (isUpdated)
			{
				// DB更新
				machineDao.Update(machine);
				// The related server's maintenance is changed only when this server's
				// SystemProvisioning maintenance actually changed, and it is snapshotted first so
				// it can be rolled back.
				if (relatedMachineId != Guid.Empty && changeMainteStatus != MaintenanceStatus.None)
				{
					Machine relatedMachine = machineDao.Read(relatedMachineId);
					currentRelatedMachine = new Machine();
					currentRelatedMachine.Copy(relatedMachine);
					if (changeMainteStatus == MaintenanceStatus.Setting)
					{
						relatedMachine.SetMaintenance(MaintenanceOwner.SystemProvisioning);
					}
					else
					{
						relatedMachine.UnSetMaintenance(MaintenanceOwner.SystemProvisioning);
					}
					machineDao.Update(relatedMachine);
				}

				// One commit covers both this server and its related server.
				session.Commit();

				// DB Update完了後、ログ用のリストに格納する。
				machineNameList = GenerateMachineNameList(machineNameList, machine.Name);
				// The dictionary keeps the first server object recorded for each identifier, so a
				// server updated twice is logged once.
				if (logTargetList.ContainsKey(machine.Identifier) == false)
				{
					logTargetList.Add(machine.Identifier, machine);
				}
			}

			//(25)機器状態 (ハードウェア構成品の機器状態変更チェックを行い、
			//              機器状態がDegradeの場合は、ハードウェア構成品に
			//              機器状態(Degrade)を設定する処理を呼出す)
			MachineUtility.UpdateHardwarePartsStatus(machine, null);
		}

		/// <summary>
		/// 物理サーバ状態を更新
		/// </summary>
		private void UpdateMachineStatus()
		{
			// ロック対象の機器状態が禁止の場合、ロック対象のマシン情報取得（ロック対象リソースが仕掛り物（機器状態＝禁止）になっているので先にロック対象情報を取得する必要あり）
			Dictionary<Guid, Guid> lockMachines = new Dictionary<Guid, Guid>();
			// The first pass only reads each server and its related server so the full set of ids
			// to lock is known. ReadMachine throws if a server or a logical server's physical host
			// is missing, and a duplicate id in machineIds makes Dictionary.Add throw
			// ArgumentException.
			using (ConfigurationManagement.Transaction session = ConfigurationManagement.Cmdb.Default.GetTransaction())
			{
				var machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();

				foreach (Guid machineId in machineIds)
				{
					Machine relatedMachine = null;
					Machine machine = ReadMachine(session, machineId, out relatedMachine);

					if (relatedMachine != null)
					{
						lockMachines.Add(machine.Identifier, relatedMachine.Identifier);
					}
					else
					{
						lockMachines.Add(machine.Identifier, Guid.Empty);
					}
				}
			}

			// ロック対象を抽出（LINQ extension）
			Guid[] unionMachineIds = lockMachines.Keys.Concat(lockMachines.Values.Where(i => i != Guid.Empty)).Distinct().ToArray();
			Model.Reservation[] reservedMachines = LockResource(unionMachineIds);

			try
			{
				// ロック後、DBの情報を取得し直し、機器状態判定→状態更新を行う
				foreach (var pair in lockMachines)
				{
					// After locking, each server gets its own transaction, so a server already
					// committed stays committed even if a later one throws.
					using (ConfigurationManagement.Transaction session = ConfigurationManagement.Cmdb.Default.GetTransaction())
					{
						UpdateMachineStatus(session, pair.Key, pair.Value);
					} // using
				}
			}
			finally
			{
				// The lock is released even when an update throws.
				if (reservedMachines != null)
				{
					UnlockResource(reservedMachines);
				}
			}
		}

		/// <summary>
		/// ロック対象探索を行っていない状態で機器状態更新後のライセンスチェックを行う。
		/// </summary>
		private void UpdateMachineAndLisenceCheck()
		{
			// Each server is locked, updated and license-checked in turn; a license failure throws
			// and stops processing of the remaining servers.
			foreach (Guid machineId in machineIds)
			{
				Model.Reservation[] lockMachines = null;
				Guid relatedMachineId = Guid.Empty;
				try
				{
					using (ConfigurationManagement.Transaction session = ConfigurationManagement.Cmdb.Default.GetTransaction())
					{
						Machine relatedMachine = null;
						Machine machine = ReadMachine(session, machineId, out relatedMachine);
						if (relatedMachine != null)
						{
							relatedMachineId = relatedMachine.Identifier;
						}

						List<Guid> lockMachineList = new List<Guid>();
						lockMachineList.Add(machineId);
						if (relatedMachineId != Guid.Empty)
						{
							lockMachineList.Add(relatedMachineId);
						}

						// The lock is taken inside the read transaction, and the update then
						// reuses that same session.
						lockMachines = LockResource(lockMachineList.ToArray());
						UpdateMachineStatus(session, machineId, relatedMachineId);
					} // using

					// checkLicense and the currentMachine and currentRelatedMachine snapshots were
					// set by the UpdateMachineStatus call just above for this server only.
					if (checkLicense == false)
					{
						continue;
					}

					using (ConfigurationManagement.Transaction session = ConfigurationManagement.Cmdb.Default.GetTransaction())
					{
						var machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
						// A fresh transaction reads the committed state so ConfirmLicense sees the
						// server already counted as Normal.
						Machine machine = machineDao.Read(machineId);
						//(7)物理サーバの機器状態が正常への変更の場合は、ライセンスが有効か確認
						//(8)物理サーバ台数が上限数を上回っていないか確認
						try
						{
							MachineUtility.ConfirmLicense(session, machine);
						}
						catch (Exception ex)
						{
							machine.HardwareStatus = currentMachine.HardwareStatus;
							machine.ExecuteStatus = currentMachine.ExecuteStatus;
							// All maintenance owners are cleared before the snapshot's owners are
							// set again, so the owner flags end up equal to the snapshot.
							// ManagedSubStatus is not part of this restore.
							machine.UnSetMaintenance(machine.MaintenanceOwner);
							machine.SetMaintenance(currentMachine.MaintenanceOwner);
							machine.EventPolicyStatus = currentMachine.EventPolicyStatus;
							machineDao.Update(machine);

							if (currentRelatedMachine != null)
							{
								Machine relatedMachine = machineDao.Read(currentRelatedMachine.Identifier);
								relatedMachine.UnSetMaintenance(relatedMachine.MaintenanceOwner);
								relatedMachine.SetMaintenance(currentRelatedMachine.MaintenanceOwner);
								machineDao.Update(relatedMachine);
							}

							session.Commit();

							//(26)機器状態 (ハードウェア構成品の機器状態変更チェックを行い、
							//              機器状態がDegradeの場合は、ハードウェア構成品に
							//              機器状態(Degrade)を設定する処理を呼出す)
							MachineUtility.UpdateHardwarePartsStatus(machine, null);

							// 正常に更新できなかった場合、物理サーバ名称からライセンスチェックした対象を除外する
							machineNameList.Remove(machine.Name);

							WriteManagemetLog();
							InformationLog(EventData, EventHistoryLevel.Error, string.Format(CultureInfo.CurrentCulture,
								Resource.LicenseExceptionLog, (this.EventData.EventHistory != null ? this.EventData.EventHistory.TargetInformation : ""),
								(String.IsNullOrEmpty(machine.Name) ? "" : machine.Name), ex.Message));
							Logger.DebugLogging(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, " Machine is {0} License Error",
								machine.Name));
							throw new ExecuteException(string.Format(CultureInfo.CurrentCulture, Resource.LicenseException, machine.Name, ex.Message));
						}
					} // using
				}
				finally
				{
					if (lockMachines != null)
					{
						// The lock is released in finally, including when a license error is
						// thrown.
						UnlockResource(lockMachines);
					}
				}
			}
		}

		/// <summary>
		/// 物理サーバ名称リスト作成
		/// </summary>
		/// <param name="targetList">対象の物理サーバ名称リスト</param>
		/// <param name="machineName">Dao読み込みした物理サーバ名称</param>
		/// <returns>物理サーバ名称リスト</returns>
		private List<string> GenerateMachineNameList(List<string> targetList, string machineName)
		{
			// Keeps names unique while preserving first-seen order, and adds to and returns the
			// same list instance.
			if (targetList.Contains(machineName))
			{
				return targetList;
			}

			targetList.Add(machineName);
			return targetList;
		}

		/// <summary>
		/// 操作履歴詳細更新
		/// </summary>
		private void WriteManagemetLog()
		{
			// ・変更に成功した機器に対し、機器状態変更ログを出力。
			// (ログ出力は配列に格納した値を参照）
			if (EventData.EventHistory != null)
			{
				// リソースログ
				DataAccess.ManagementLog.CreateOperationTarget(this.EventData.EventHistory, new List<ModelBase>(logTargetList.Values), GetChangeStatusType());
			}

			// An empty list is skipped for the information log only; the resource log above is
			// still written when event history exists.
			if (machineNameList.Count <= 0)
			{
				// 物理サーバが無い場合はログを出力しない（例外や物理サーバに紐付かない操作履歴の場合）
				return;
			}

			// ChangeMachineStatus {0} : Machine {1}
			InformationLog(EventHistoryLevel.None, string.Format(CultureInfo.CurrentCulture,
				Resource.ChangeMachineStatus, (this.EventData.EventHistory != null ? this.EventData.EventHistory.TargetInformation : ""),
				string.Join(", ", resourceList.ToArray()), string.Join(", ", machineNameList.ToArray())));
			Logger.DebugLogging(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "ChangeMachineStatus {0} : Machine {1}",
				string.Join(", ", resourceList.ToArray()), string.Join(", ", machineNameList.ToArray())));
		}

		/// <summary>
		/// 操作履歴の対象ステータスタイプを判定、共通で使用。
		/// </summary>
		/// <returns>ステータスタイプ</returns>
		private StatusType GetChangeStatusType()
		{
			// Flags are combined from the two targets; for example, execute None and hardware
			// Normal give StatusType.HardwareStatus. Maintenance and sub-status changes add no
			// flag.
			return (changeExecStatus == ExecuteStatus.None ? StatusType.None : StatusType.ExecuteStatus) |
				(changeHwStatus == HardwareStatus.None ? StatusType.None : StatusType.HardwareStatus);
		}

		/// <summary>
		/// For a logical server, the physical server it resolves to is required and its absence
		/// throws. For any other server, the logical server it resolves to is optional and may come
		/// back null, which means there is no related server.
		/// </summary>
		private Machine ReadMachine(ConfigurationManagement.Transaction session, System.Guid identifier, out Machine relatedMachine)
		{
			var machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
			Machine machine = machineDao.Read(identifier);
			if (machine == null)
			{
				throw new System.ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
			}
			relatedMachine = null;
			if ((machine.MachineSubType & MachineSubType.Logical) == MachineSubType.Logical)
			{
				relatedMachine = machineDao.ReadPhysical(machine);
				if (relatedMachine == null)
				{
					throw new System.ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
				}
			}
			else
			{
				relatedMachine = machineDao.ReadLogical(machine);
			}
			return machine;
		}
	}
}
