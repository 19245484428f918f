/*
 * Builds and runs a job that applies a set of scenarios to several machines, with per-scenario
 * command, backup and restore options. InvokeImpl must call CreateScenarioList before
 * GetActionOrder, because the first stores the resolved ScenarioCollection in ParameterList and
 * the second reads it back from there. GetActionOrder also checks the Multiplicity and
 * RunningInterval values and fills the threadCountLimit, actionInterval and noOperationMachine
 * fields, which InvokeImpl then copies onto the Job. GetResult turns the finished job into its
 * JobId and, in synchronous mode, rethrows the first action's exception.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using System.Globalization;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Job操作を実行するクラスです。
	/// </summary>
	internal class DistributeSoftwareWithBackupRestoreOption : JobOperation<string>
	{
		/// <summary>
		/// 配布に用いるマシンの識別子を送るときのキーです。
		/// </summary>
		private const string machineIdsParamKey = "machineIds";
		/// <summary>
		/// 配布に用いるシナリオのリストを送るときのキーです。
		/// </summary>
		private const string scenarioParamKey = "scenarioList";
		/// <summary>
		/// コマンドオプションのリストを送るときのキーです。
		/// </summary>
		private const string optionParamKey = "softwareCommandOption";
		/// <summary>
		/// バックアップオプションをおくるときのキーです。
		/// </summary>
		private const string backupOptionParamKey = "backupOption";
		/// <summary>
		/// リストアオプションをおくるときのキーです。
		/// </summary>
		private const string restoreOptionParamKey = "restoreOption";
		/// <summary>
		/// IsReflectResultをおくるときのキーです。
		/// </summary>
		private const string isReflectParamKey = "IsReflectResult";

		/// <summary>
		/// Optional settings read by name; only the "Multiplicity" and "RunningInterval" keys are
		/// consulted.
		/// </summary>
		private Dictionary<string, int> information;

		/// <summary>
		/// Captured once in the constructor and returned through Name.
		/// </summary>
		private string apiName;

		/// <summary>
		/// Both maps are keyed by scenario identifier; CreateScenarioList copies the value onto the
		/// matching backup or restore scenario.
		/// </summary>
		private Dictionary<Guid, string> backupOption;
		private Dictionary<Guid, string> restoreOption;

		/// <summary>
		/// Both are reset to 0 and then filled from information on each GetActionOrder call;
		/// InvokeImpl copies them onto the Job afterwards.
		/// </summary>
		private int threadCountLimit;

		private int actionInterval;

		/// <summary>
		/// <see cref="JobOperation{T}.Authority"/>を参照してください。
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Administrators; }
		}
		/// <summary>
		/// <see cref="JobOperation{T}.CheckRolePermission"/>を参照してください。
		/// </summary>
		protected override bool CheckRolePermission
		{
			get { return true; }
		}
		
		/// <summary>
		/// <see cref="JobOperation{T}.PrivilegeKeyword"/>を参照してください。
		/// </summary>
		protected override string PrivilegeKeyword
		{
			get
			{
				return "distributesoftwaretomachinewithsoftware";
			}
		}

		/// <summary>
		/// <see cref="JobOperation{T}.TargetResourceIdList"/>を参照してください。
		/// </summary>
		protected override List<Guid> TargetResourceIdList
		{
			get
			{
				// Builds a new list from the stored sequence, so each read yields a separate copy.
				return new List<Guid>((IEnumerable<Guid>)this.ParameterList[machineIdsParamKey]);
			}
		}

		/// <summary>
		/// <see cref="JobOperation{T}.TargetResourceType"/>を参照してください。
		/// </summary>
		protected override ElementType TargetResourceType
		{
			get { return ElementType.Machine; }
		}

		/// <summary>
		/// <see cref="JobOperation{T}.Name"/>を参照してください。
		/// </summary>
		protected override string Name
		{
			get
			{
				return apiName;
			}
		}

		/// <summary>
		/// 対象外となったマシン名を格納する変数
		/// </summary>
		private string noOperationMachine = "";
		/// <summary>
		/// The scenario list is not a constructor argument; CreateScenarioList builds it later from
		/// the keys of softwareAndOption.
		/// </summary>
		public DistributeSoftwareWithBackupRestoreOption(
														 IEnumerable<Guid> machineIds,
														 Dictionary<Guid, SoftwareCommandOptionDetail> softwareAndOption,
														 Dictionary<string, int> info,
														 Dictionary<Guid, string> backupOption,
														 Dictionary<Guid, string> restoreOption
														 )
		{
			ParameterList[machineIdsParamKey] = machineIds;
			ParameterList[optionParamKey] = softwareAndOption;
			information = info;
			// The argument 2 is passed to Utility.GetMethodName, and its result becomes the job's
			// Name.
			apiName = Utility.GetMethodName(
											2
											);
			this.backupOption = backupOption;
			this.restoreOption = restoreOption;
		}

		/// <summary>
		/// <see cref="JobOperation{T}.GetActionOrder"/>を参照してください。
		/// </summary>
		/// <returns><see cref="JobOperation{T}.GetActionOrder"/>を参照してください。</returns>
		protected override ActionOrder[] GetActionOrder()
		{
			IEnumerable<Guid> ids = (IEnumerable<Guid>)ParameterList[machineIdsParamKey];
			// A missing options map is treated as empty, so both settings then stay 0.
			if (information == null)
			{
				information = new Dictionary<string, int>();
			}
			ScenarioCollection scenarios = (ScenarioCollection)ParameterList[scenarioParamKey];
			DLevel dLevel = DLevel.Detail;

			// Reset on every call so values from an earlier call cannot carry over when a key is
			// absent.
			this.threadCountLimit = 0;
			this.actionInterval = 0;

			if (information.ContainsKey("Multiplicity"))
			{
				threadCountLimit = information["Multiplicity"];
				// Accepted range is 1 to 100; for example 0 or 101 throws ArgumentException before
				// any database access.
				if (threadCountLimit <= 0 || threadCountLimit > 100)
				{
					throw new ArgumentException(
						string.Format(
							Resource.ArgumentExceptionMessageInputDataIsInvalid,
							threadCountLimit));
				}
			}

			if (information.ContainsKey("RunningInterval"))
			{
				actionInterval = information["RunningInterval"];
				// Accepted range is 0 to 99999, so 0 is allowed here, unlike for Multiplicity.
				if (actionInterval < 0 || actionInterval > 99999)
				{
					throw new ArgumentException(
						string.Format(
							Resource.ArgumentExceptionMessageInputDataIsInvalid,
							actionInterval));
				}
			}
			Logger.DebugLogging(dLevel, "Multiplicity is            : " + threadCountLimit.ToString());
			Logger.DebugLogging(dLevel, "RunningInterval is         : " + actionInterval.ToString());

			int orderNumber = 0;
			List<ActionOrder> orders = new List<ActionOrder>();
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				Dao.Machine machineDao = session.GetDao<Dao.Machine>();
				List<Machine> machines = new List<Machine>();
				
				// A machine is left out only when no scenario list is stored and the machine is
				// not running; its name is then added to noOperationMachine instead of getting an
				// order.
				foreach (Machine machine in machineDao.Enumerate(ids))
				{
					if (scenarios == null && machine.RunningStatus != RunningStatus.Running)
					{
						SetNoOperationMachineName(machine.Name);
					}
					else
					{
						// Called for each machine that is kept, before any order is built.
						MachineUtility.CheckExistLogicalMachine(session, machine);
						machines.Add(machine);
					}
				}

				foreach (Machine machine in machines)
				{
					//———————————— Save as ActionOrder ———————————
					Logger.DebugLogging(DLevel.Info, string.Format(CultureInfo.CurrentCulture
							, "ActionOrder.DistributeSoftwareToMachineWithScenarioOrder: {0}"
							, machine.Name));
					// Orders are numbered from 0 in the order in which the machine DAO enumerates
					// them.
					ActionOrder order = ActionOrder.DistributeSoftwareToMachineWithScenarioOrder(
																Guid.Empty,
																orderNumber,
																machine,
																scenarios );
					
					order.Condition = PolicyActionCondition.BeforeExecution.ToString();
					// Appends the machine name to the order description, for example " (HostA)".
					order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})" , machine.Name);
					orderNumber++;
					orders.Add(order);
				}
			}
			// When every machine was skipped, the exception message lists their names collected by
			// SetNoOperationMachineName.
			if (orders.Count == 0)
			{
				Logger.DebugLogging(DLevel.Info, "Target == null");
				
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotAction, noOperationMachine));
			}
			return orders.ToArray();
		}

		/// <summary>
		/// 対象外となったマシン名を格納する変数に値をセットする
		/// </summary>
		/// <param name="addName">格納するマシン名</param>
		private void SetNoOperationMachineName(string addName)
		{
			// Joins names with ", ": adding "A" and then "B" gives "A, B", with no separator
			// before the first name.
			if (String.IsNullOrEmpty(noOperationMachine))
			{
				noOperationMachine += addName;
			}
			else
			{
				noOperationMachine = noOperationMachine + ", " + addName;
			}
		}

		/// <summary>
		/// <see cref="Operation{T}.InvokeImpl"/>を参照してください。
		/// </summary>
		/// <returns>アクション実行時のジョブに割り振られたGUID</returns>
		protected override string InvokeImpl()
		{
			EventBase[] events = new EventBase[] { this.EventData }; 
			Logger.DebugLogging(DLevel.Info
				, "DistributeSiftwareWithOption : IN");
			
			// Must come before GetActionOrder, which reads the list this stores under
			// scenarioParamKey.
			CreateScenarioList();
			
			// GetActionOrder runs here and fills threadCountLimit, actionInterval and
			// noOperationMachine, which the following lines use.
			Job job = new Job(events, this.GetActionOrder());
			// Machines that were left out are reported in the management log, but the job still
			// runs for the rest.
			if (!String.IsNullOrEmpty(noOperationMachine))
			{
				ManagementLog.InformationLog(this.EventData.ID,
											EventHistoryLevel.None,
											string.Format( CultureInfo.CurrentCulture
															, Resource.ExecuteExceptionNotAction
															, noOperationMachine)
											);
			}
			
			OutputInformationLog();
			job.ThreadCountLimit = threadCountLimit;
			job.ActionInterval = actionInterval;
			// Cleared explicitly after the interval is copied from the validated value.
			job.ActionIntervalDisableTime = null;
			job.DoJob(this.IsSync);
			if (this.Logging)
			{
				Logger.DebugLogging(DLevel.Info
					, "JobId : " + job.JobId);
			}
			Logger.DebugLogging(DLevel.Info
				, "DistributeSiftwareWithOption : OUT");
			return this.GetResult(job);
		}

		/// <summary>
		/// <see cref="Operation{T}.GetResult"/>を参照してください。
		/// </summary>
		/// <param name="job"><see cref="Operation{T}.GetResult"/>を参照してください。</param>
		protected override string GetResult(Job job)
		{
			// Only in synchronous mode, and only the first action frame is checked; its stored
			// exception is rethrown as is.
			if (this.IsSync && job.GetActionFrame().Length > 0)
			{
				Exception happenedException = job.GetActionFrame()[0].HappenedException;
				if (happenedException != null)
				{
					throw happenedException;
				}
			}

			// In asynchronous mode the JobId is returned without looking at any action outcome.
			return job.JobId;
		}

		/// <summary>
		/// 識別子で指定されたシナリオの情報を取得します。
		/// </summary>
		/// <param name="session">CMDBのトランザクション。</param>
		/// <param name="softwareId">シナリオの識別子。</param>
		/// <returns>取得したシナリオ。</returns>
		private Model.Scenario GetScenario(Transaction session, Guid softwareId)
		{
			Dao.Scenario software = session.GetDao<Dao.Scenario>();
			Model.Scenario result = software.Read(softwareId);

			// An unknown scenario ID stops CreateScenarioList before any scenario list is stored.
			if (result == null)
			{
				throw new ArgumentException(Resource.ArgumentExceptionMessageSoftwareNotFound);
			}

			return result;
		}

		/// <summary>
		/// 使用するシナリオのリストを作成します。
		/// </summary>
		private void CreateScenarioList()
		{
			Dictionary<Guid, SoftwareCommandOptionDetail> softwareAndOption
				= (Dictionary<Guid, SoftwareCommandOptionDetail>)this.ParameterList[optionParamKey];
			// Also rejects the case where the constructor was given null for softwareAndOption.
			if (softwareAndOption == null)
			{
				throw new ArgumentException(Resource.ArgumentExceptionMessageSoftwareNotFound);
			}

			ScenarioCollection result = new ScenarioCollection();
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				Model.Scenario scenario;
				SoftwareCommandOptionDetail softwareCommandOption;
				foreach (Guid softwareId in softwareAndOption.Keys)
				{
					scenario = GetScenario(session, softwareId);
					
					// The branches are tested in order, so a scenario whose Type has both install
					// and backup flags gets only the application options.
					if (IsApplicationOrUpdate(scenario))
					{
						softwareCommandOption = softwareAndOption[softwareId];
						// IsReflectResult is stored in text form under the "IsReflectResult"
						// extended parameter.
						scenario.ExtendedParameters[isReflectParamKey] = softwareCommandOption.IsReflectResult.ToString();
						
						//シナリオ内の個々のソフトの取り出し
						foreach (SoftwareImageDetail sid in softwareCommandOption.SoftwareImageDetailList)
						{
							string cmds = sid.CommandOption;
			
							// Null or empty command options are skipped, so no extended parameter
							// is written for that software name.
							if (cmds != null && !cmds.Equals(String.Empty))
							{
								scenario.ExtendedParameters[sid.Name] = cmds;
							}
						}
					}
					else if (IsBackup(scenario))
					{
						// Only the entry whose key equals this scenario's Identifier is copied, as
						// "BackupDescription".
						foreach (Guid uuid in this.backupOption.Keys)
						{
							if (scenario.Identifier != uuid)
							{
								continue;
							}
							scenario.ExtendedParameters["BackupDescription"] = this.backupOption[uuid];
						}
					}
					else if (IsRestore(scenario))
					{
						foreach (Guid uuid in this.restoreOption.Keys)
						{
							if (scenario.Identifier != uuid)
							{
								continue;
							}
							// The restore value is stored as "BackupImageName" for the scenario
							// whose identifier matches the key.
							scenario.ExtendedParameters["BackupImageName"] = this.restoreOption[uuid];
						}
					}
					
					// Each requested scenario is added whether or not any option applied to it.
					result.Add(scenario);
				}
			}

			// The collection is always new and non-null here, which GetActionOrder's null check on
			// scenarios sees.
			ParameterList[scenarioParamKey] = result;
		}


		/// <summary>
		/// アプリケーションインストールかどうかを判定するメソッド。
		/// </summary>
		/// <param name="scenario">アプリケーションインストールかどうかを判定するシナリオ</param>
		/// <returns>アプリケーションインストールかどうか</returns>
		private bool IsApplicationOrUpdate(Model.Scenario scenario)
		{
			bool flg = false;
			// Bit test on the ScenarioType flags: true if either the install flag or the update
			// flag is set.
			if ((scenario.Type & ScenarioType.ApplicationInstallation) != 0 || (scenario.Type & ScenarioType.UpdateApplication) != 0)
			{
				flg = true;
			}
			return flg;
		}

		/// <summary>
		/// バックアップかどうか判定するメソッド。
		/// </summary>
		/// <param name="scenario">バックアップかどうかを判定するシナリオ。</param>
		/// <returns>バックアップかどうか。</returns>
		private bool IsBackup(Model.Scenario scenario)
		{
			bool flg = false;
			// True when the Backup flag is set, even if other flags are also present.
			if ((scenario.Type & ScenarioType.Backup) != 0)
			{
				flg = true;
			}
			return flg;
		}

		/// <summary>
		/// リストアかどうか判定するメソッド。
		/// </summary>
		/// <param name="scenario">リストアかどうかを判定するシナリオ。</param>
		/// <returns>リストアかどうか。</returns>
		private bool IsRestore(Model.Scenario scenario)
		{
			bool flg = false;
			// True when the Restore flag is set.
			if ((scenario.Type & ScenarioType.Restore) != 0)
			{
				flg = true;
			}
			return flg;
		}
	}
}
