/*
 * Runs a system deployment, one machine at a time, for every running machine in a server group and
 * all of its nested subgroups. Invoke collects the machines through EnumLogicalServer and
 * EnumerateSubGroup. For each machine it builds a new SysDeploymentServer part, locks it, marks
 * the machine Processing through SetPvmStatus, runs the deployment, unlocks it and then marks it
 * Normal or Error. The part currently running is kept in a field so Cancel can reach it, and
 * Progress comes from the shared completed and total counters.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// システムデプロイメントサーバ群一斉展開を実行するためのクラスです。
	/// </summary>
	public class SysDeploymentServerGroupSequential : PartBase
	{
		private const string SERVERGROUP = "ServerGroup";
		private const string MACHINE = "Machine";
		private const string SERVERDEFINITION = "ServerDefinition";
		private const string OPTION = "Option";
		private const string SCENARIO = "Scenario";
		private const string DEPLOYLINE = "DeployLine";
		private const string DEPLOYKIND = "DeployKind";
		private const string ISOSIMAGE = "IsOSImage";
		private const string ISDATALUNEXIST = "IsDataLunExist";
		/// <summary>
		/// Number of machines found for the group; it is the divisor for Progress and is nonzero
		/// whenever the loop body runs.
		/// </summary>
		private int InstallCount;
		private int CompleteCount;
		/// <summary>
		/// Deployment part for the machine now being processed; Cancel forwards to it while this is
		/// set.
		/// </summary>
		private SysDeploymentServer sysDeploymentServer;

		/// <summary>
		/// SysDeploymentServerGroupSequentialクラスのインスタンスを初期化します。
		/// </summary>
		public SysDeploymentServerGroupSequential()
		{
			this.PartsDescription = Resource.SysDeploymentServerGroupSequential_PartsDescription;
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ServerGroup)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(OPTION, typeof(bool)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(SCENARIO, typeof(ScenarioCollection)));

			// The whole server group is locked for update while this part runs, and each machine
			// is locked again by its own deployment part.
			LockTarget.AddLockTargetKey(SERVERGROUP, ASLockManager.LockAction.Update, true);

			this.Weight = 10;
		}

		/// <summary>
		/// 指定されたサーバグループのシステムデプロイメントサーバ群一斉展開を実行します。
		/// </summary>
		public override void Invoke()
		{
			ServerGroup serverGroup = PartsParams[SERVERGROUP] as ServerGroup;
			if (serverGroup == null)
			{
				this.ThrowArgumentNullException(SERVERGROUP);
			}

			// This is a direct cast, so a missing or non-boolean Option value throws instead of
			// getting a default.
			bool option = (bool)PartsParams[OPTION];

			ScenarioCollection scenarios = PartsParams[SCENARIO] as ScenarioCollection;

			List<Machine> machineList = new List<Machine>();

			// A data-access or argument failure while listing machines ends the part with a
			// failure status; a group with no running machines is not a failure and just gives no
			// iterations.
			if (this.EnumLogicalServer(serverGroup, machineList) == false)
			{
				this.ThrowFailStatusException(Resource.SysDeploymentServerGroupSequential_NotRunningMachine);
			}

			this.InstallCount = machineList.Count;

			if (this.IsCanceled)
			{
				ThrowCancelException();
			}

			Machine pvmMachine = null;

			// A cancel between machines stops the loop and leaves the remaining machines
			// untouched; the check after the loop then raises the cancel exception.
			foreach (Machine machine in machineList)
			{
				if (this.IsCanceled)
				{
					break;
				}

				Dictionary<string, object> args = new Dictionary<string, object>();
				args.Add(MACHINE, machine);
				args.Add(SERVERGROUP, null);
				args.Add(SERVERDEFINITION, DataAccess.ServerDefinition.Read(machine));
				args.Add(OPTION, option);
				args.Add(SCENARIO, scenarios);
				// A non-empty scenario collection requests the RAID kind and the normal line;
				// otherwise both fall back to their defaults.
				if (scenarios != null && scenarios.Count > 0)
				{
					args.Add(DEPLOYKIND, AS_DEPLOY_KIND.AS_DEPLOY_RAID.ToString());
					args.Add(DEPLOYLINE, AS_DEPLOY_LINE.AS_DEPLOY_NORMAL.ToString());
				}
				else
				{
					args.Add(DEPLOYKIND, AS_DEPLOY_KIND.AS_DEPLOY_DEFAULT.ToString());
					args.Add(DEPLOYLINE, AS_DEPLOY_LINE.AS_DEPLOY_DEFAULT.ToString());
				}
				args.Add(ISOSIMAGE, true);
				args.Add(ISDATALUNEXIST, false);

				sysDeploymentServer = new SysDeploymentServer();
				sysDeploymentServer.StatusDescriptionWithLevelEventHandler += new EventHandler(this.UpdateDescriptionWithLevel);

				// マシンをロック
				try
				{
					sysDeploymentServer.SetPartsParameter(JobId, stage, args);
					sysDeploymentServer.Lock();
				}
				catch (Exception)
				{
					// A machine that cannot be locked is reported at debug level and skipped,
					// without being marked Error or counted as completed.
					this.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(Resource.SysDeploymentServerGroupAll_LockError, machine.Name), EventHistoryLevel.Debug, Progress));
					continue;
				}

				try
				{
					pvmMachine = null;
					// SetPvmStatus returns the updated machine record, and that record replaces
					// the original in args before the deployment is invoked; null means the status
					// update failed.
					pvmMachine = SetPvmStatus(machine, ExecuteStatus.Processing);
					if (pvmMachine == null)
					{
						SetPvmStatus(machine, ExecuteStatus.Error);
						continue;
					}

					//Machine更新
					args[MACHINE] = pvmMachine;
					sysDeploymentServer.SetPartsParameter(JobId, stage, args);
					sysDeploymentServer.Invoke();
				}
				catch (Exception e)
				{
					// Any exception from the status change or the deployment is reported, the
					// machine is marked Error and the loop goes on; the finally block still
					// unlocks it.
					this.StatusDescriptionWithLevel(this, new MessageEventArgs(e.Message, EventHistoryLevel.Debug, Progress));
					// pvmMachine is null here if SetPvmStatus threw before assigning, so the
					// current machine is the one marked Error.
					SetPvmStatus(pvmMachine ?? machine, ExecuteStatus.Error);
					continue;
				}
				finally
				{
					// Unlock runs on every path after a successful lock, including the continue
					// statements inside the try.
					sysDeploymentServer.Unlock();
				}

				this.CompleteCount++;
				// This is an integer percentage of finished machines: with 3 machines, one
				// completion gives 33 and the third gives 100.
				this.Progress = CompleteCount * 100 / InstallCount;

				// The field is cleared only when the Normal update succeeds; a failed update marks
				// the machine Error instead.
				if (SetPvmStatus(pvmMachine, ExecuteStatus.Normal) == null)
				{
					SetPvmStatus(pvmMachine, ExecuteStatus.Error);
				}
				else
				{
					sysDeploymentServer = null;
				}
			}

			if (this.IsCanceled)
			{
				ThrowCancelException();
			}
		}

		public override void Cancel()
		{
			// Sets this part's own cancel flag first, which the loop checks between machines, then
			// cancels the deployment in progress if there is one.
			base.Cancel();

			if (sysDeploymentServer != null)
			{
				sysDeploymentServer.Cancel();
			}
		}

		/// <summary>
		/// 指定されたマシンのExecuteStatus更新します。
		/// </summary>
		/// <param name="machine">マシンの情報</param>
		/// <param name="status">ExecuteStatus</param>
		/// <returns>Machine</returns>
		private Machine SetPvmStatus(Machine machine, ExecuteStatus status)
		{
			// Runs a SetStatus part in ExecuteStatus mode for a single machine and returns the
			// Machine it leaves in its parameters. Data-access and argument failures give null,
			// and other exceptions reach the caller.
			try
			{
				Dictionary<string, object> args = new Dictionary<string, object>();
				args.Add("Machines", null);
				args.Add(MACHINE, machine);
				args.Add("Mode", "ExecuteStatus");
				args.Add("Status", status.ToString());

				SetStatus setStatus = new SetStatus();
				setStatus.SetPartsParameter(JobId, stage, args);
				setStatus.CreateDescriptionLogTargetEventHandler += new EventHandler<MachineLogTargetEventArgs>(this.CreateDescriptionLogTarget);
				setStatus.Invoke();

				machine = setStatus.PartsParameters[MACHINE] as Machine;

				return machine;
			}
			catch (DataAccessException)
			{
				return null;
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		/// <summary>
		/// 指定されたサーバグループのサーバー群一斉展開実行可能かどうかを判定する。
		/// </summary>
		/// <param name="serverGroup">サーバグループ</param>
		/// <param name="machineList">Machineリスト</param>
		/// <returns>インストール可能ならtrue、不可ならfalse</returns>
		private bool EnumLogicalServer(ServerGroup serverGroup, List<Machine> machineList)
		{
			ServerGroupCollection serverGroups;

			try
			{
				// Subgroups are gathered depth first and the given group is appended last. For a
				// group R with child A whose child is B, the order is A, B, R, and running
				// machines are listed in that group order.
				serverGroups = new ServerGroupCollection();

				this.EnumerateSubGroup(serverGroup, serverGroups);

				//直下のサーバグループ追加
				serverGroups.Add(serverGroup);
				foreach (ServerGroup group in serverGroups)
				{
					//実行可能な論理サーバー
					foreach (Machine machine in DataAccess.Machine.EnumerateRunning(group))
					{
						machineList.Add(machine);
					}
				}
			}
			catch (DataAccessException)
			{
				// Machines already added stay in machineList, but the caller treats false as a
				// failure and stops.
				return false;
			}
			catch (ArgumentException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// サーバグループを取得する。
		/// </summary>
		/// <param name="group">ServerGroup</param>
		/// <param name="list">ServerGroupCollection</param>
		private void EnumerateSubGroup(ServerGroup group, ServerGroupCollection list)
		{
			// Each child is added and then recursed into at once, so the collection ends up in
			// pre-order; recursion stops at groups with no subgroups.
			ServerGroupCollection serverGroups = DataAccess.ServerGroup.Enumerate(group);

			foreach (ServerGroup sub in serverGroups)
			{
				list.Add(sub);
				EnumerateSubGroup(sub, list);
			}
		}

		/// <summary>
		/// PVMから受信する内容(メッセージ表示レベル込み)をビルトイン・ステータスに表示する。
		/// </summary>
		private void UpdateDescriptionWithLevel(object sender, EventArgs args)
		{
			// Messages are forwarded only when the arguments are MessageEventArgs and the sender
			// is a part; anything else is ignored silently.
			MessageEventArgs messageArgs = args as MessageEventArgs;
			if (messageArgs == null)
			{
				return;
			}

			PartBase part = sender as PartBase;
			if (part == null)
			{
				return;
			}

			this.StatusDescriptionWithLevel(sender, messageArgs);
		}
	}
}
