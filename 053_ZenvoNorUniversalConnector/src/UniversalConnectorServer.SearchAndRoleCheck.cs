/*
 * Looks up machines in the configuration database, records or updates machine accounts, and
 * deletes policies. The nested Target search methods and GetMachineDetailList each open a Cmdb
 * transaction, pick a Dao.Machine query from the SearchCondition, and filter the results. The
 * Target methods return null unless exactly one machine remains. The modifying methods call
 * RoleUtility.CheckApiExecutionAuthority before writing and commit their transaction. They then
 * write a management log entry through the activeEventList entry for the current thread, so an
 * event must already be registered for that thread. The attribute classes and enums mark API
 * methods with job and role-restriction metadata.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Ovf;
using ZenvoNor.Model;
using System.ServiceModel;
using ManagementLog = ZenvoNor.DataAccess.ManagementLog;
using ReserveResource = ZenvoNor.DataAccess.ReserveResource;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Universal Connector WCF サーバー実装クラス
	/// </summary>
	public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
	{
		#region Sub Class
		/// <summary>
		/// ターゲット識別クラス
		/// </summary>
		public partial class Target : ITargetIdentifier
		{

		/// <summary>
		/// 対象機器検索 <br />
		/// ホスト名から検索し、HostNameとIDを取得して返す <br />
		/// ServerDefinitionを検索する為高負荷 <br />
		/// 一時点で1インスタンスへの複数リクエストの通信は発生しないと仮定して高負荷処理を実装する
		/// </summary>
		/// <param name="searchCondition">検索条件</param>
		/// <returns>対象機器情報</returns>
		private Machine SearchMachineByHostName(SearchCondition searchCondition)
		{
			string methodName = Utility.GetMethodName(2);
			Logger.StartLogging(methodName);

			// machines holds the raw host-name query result, while machineCollection keeps only
			// the candidates that also pass the server-definition and group checks below.
			List<Machine> machines = null;
			MachineCollection machineCollection = new MachineCollection();
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				Dao.Machine daoMachine = transaction.GetDao<Dao.Machine>();
				Dao.ServerDefinition daoServerDefinition = transaction.GetDao<Dao.ServerDefinition>();
				Dao.ServerGroup daoServerGroup = transaction.GetDao<Dao.ServerGroup>();
				Stopwatch sw;

				try
				{
					sw = Stopwatch.StartNew();
					// Option[0] is used as the host name. If Option is null or empty, the
					// exception is caught below and the method returns null.
					machines = new List<Machine>(daoMachine.FindByHostName(searchCondition.Option[0]));
					sw.Stop();
					Logger.DebugLogging(DLevel.INFO, "Dao.Machine.FindByHostName : " +sw.ElapsedMilliseconds.ToString() + "[mSec]");

					Logger.SearchConditionLogging(searchCondition);
					{
						// Returning here leaves the using block, so the transaction is disposed
						// without any further queries.
						if (machines == null || machines.Count == 0)
						{
							Logger.DebugLogging(DLevel.WARN, "Failed to Search : Could not find target.");
							return null;
						}
						Logger.DebugLogging(DLevel.INFO, "Succeeded to Search : Machine Count(" + machines.Count.ToString() + ")");

						string serverGroup = "";
						foreach (var machine_ in machines)
						{
							Logger.MachineLogging( machine_);

							// serverGroup is reset for each candidate so a group path found for an
							// earlier machine never prefixes a later machine's log line.
							serverGroup = "";
							Logger.DebugLogging(DLevel.INFO, "Dao.ServerDefinition.Read(Machine)");
							// A machine with no server definition is skipped rather than failing
							// the whole search.
							ServerDefinition serverDefinition = daoServerDefinition.Read(machine_);
							if (serverDefinition == null)
							{
								Logger.DebugLogging(DLevel.INFO, "Failed to Read ServerDefinition of Machine.");
								continue;
							}
							Logger.ServerDefinitionLogging(serverDefinition);

							// The host name from FindByHostName is checked again against the
							// server definition, ignoring case. For example, an Option[0] of
							// "web01" matches a definition HostName of "WEB01", and a definition
							// with any other host name drops the machine.
							if (serverDefinition.HostName.ToUpper() == searchCondition.Option[0].ToUpper())
							{
								// Group filtering applies only when this instance has a
								// serverGroupName. Otherwise every host-name match is kept.
								if (!string.IsNullOrEmpty(this.serverGroupName))
								{
									string ownerGroupName = "";
									// A missing owner or running group leaves its name empty. An
									// empty name can never equal the non-empty serverGroupName, so
									// that side of the test fails.
									ServerGroup ownerGroup = daoServerGroup.Read(serverDefinition.OwnerGroupId);
									if(ownerGroup != null){
										ownerGroupName = daoServerGroup.GetFullPath(ownerGroup);
									}

									ServerGroup runningGroup = daoServerGroup.Read(serverDefinition.RunningGroupId);
									if(runningGroup != null){
										serverGroup = daoServerGroup.GetFullPath(runningGroup);
									}

									// The machine is kept if either its owner group's full path or
									// its running group's full path equals serverGroupName,
									// ignoring case. It is dropped only when both differ.
									if ((ownerGroupName.ToUpper() != this.serverGroupName.ToUpper()) && (serverGroup.ToUpper() != this.serverGroupName.ToUpper())) {
										continue;
									}
									// The backslash makes the log line below read as the group
									// path followed by the host name.
									serverGroup += "\\";
								}

								Logger.DebugLogging(DLevel.INFO, "Match HostName : " + serverGroup + serverDefinition.HostName + " (" + serverDefinition.Identifier + ")");
								Logger.DebugLogging(DLevel.INFO, "Match Machine  : " + machine_.Name + " (" + machine_.Identifier + ")");

								machineCollection.Add(machine_);
							}
						}
					}

				}
				catch (Exception e)
				{
					// Any exception from the DAO calls or from reading Option is logged and turned
					// into a null result, so callers see it the same as "not found".
					Logger.ExceptionLogging(e);
					return null;
				}
			}

			// Zero matches and more than one match both yield null. Only a unique match is
			// returned.
			if (machineCollection.Count == 0)
			{
				Logger.DebugLogging(DLevel.WARN, "Could not find machine by HostName(" + searchCondition.Option[0] + ").");
				return null;
			}

			if (machineCollection.Count != 1)
			{
				Logger.DebugLogging(DLevel.ERROR, "Could not specify machine by HostName(" + searchCondition.Option[0] + ").");
				return null;
			}

			// CompleteLogging is reached only on the success path. The null returns above skip it.
			Logger.CompleteLogging(methodName);
			return machineCollection[0];
		}

		/// <summary>
		/// 対象機器検索 <br />
		/// Uuid、IPaddressの順で見て、見つからなかったらもう１テーブル見る
		/// </summary>
		/// <param name="searchCondition">検索条件</param>
		/// <returns>対象機器情報</returns>
		private Machine SearchMachineByOther(SearchCondition searchCondition)
		{
			Stopwatch sw;
			string methodName = Utility.GetMethodName(2);
			Logger.StartLogging(methodName);

			List<Machine> machines = null;
			try
			{
				using (Transaction transaction = Cmdb.Default.GetTransaction())
				{
					Logger.SearchConditionLogging(searchCondition);

					Dao.Machine daoMachine = transaction.GetDao<Dao.Machine>();
					sw = Stopwatch.StartNew();
					// Lookups are tried in priority order: a non-empty UUID first, then a single
					// IP address, then the general Search with the whole condition. Only one
					// branch runs.
					if (searchCondition.Uuid.HasValue && searchCondition.Uuid != Guid.Empty)
					{
						machines = new List<Machine>();
						// The UUID is passed as its byte array through CreateUuidList. A returned
						// machine with an empty Identifier is treated as no match.
						var machine = daoMachine.ReadByUuidList(
								ZenvoNor.Utility.CreateUuidList(
									searchCondition.Uuid.Value.ToByteArray()));
						if (machine != null && machine.Identifier != Guid.Empty)
						{
							machines.Add(machine);
						}
						sw.Stop();
						Logger.DebugLogging(DLevel.INFO, "Dao.Machine.ReadByUuidList : " + sw.ElapsedMilliseconds.ToString() + "[mSec]");
					}
					else if (searchCondition.IpAddressMin != null && searchCondition.IpAddressMin.Equals(searchCondition.IpAddressMax))
					{
						machines = new List<Machine>(daoMachine.Find(searchCondition.IpAddressMin));
						sw.Stop();
						Logger.DebugLogging(DLevel.INFO, "Dao.Machine.Find(IpAddress) : " + sw.ElapsedMilliseconds.ToString() + "[mSec]");
					}
					else
					{
						// Ranges, status filters and options all go through the general Search.
						machines = new List<Machine>(daoMachine.Search(searchCondition));
						sw.Stop();
						Logger.DebugLogging(DLevel.INFO, "Dao.Machine.Search : " + sw.ElapsedMilliseconds.ToString() + "[mSec]");
					}
				}
			}
			catch (Exception e)
			{
				Logger.ExceptionLogging(e);
				return null;
			}

			if (machines == null || machines.Count == 0)
			{
				Logger.DebugLogging(DLevel.INFO, "Failed to Search : Could not find target.");
				return null;
			}

			// More than one candidate is ambiguous. Each one is logged and null is returned,
			// matching the zero-result case.
			if (machines.Count != 1)
			{
				Logger.DebugLogging(DLevel.INFO, "Failed to Search : Could not specify target.");
				foreach (var machine_ in machines)
				{
					Logger.MachineLogging(machine_);
				}
				return null;
			}

			Logger.CompleteLogging(methodName);
			return machines[0];
		}
		}
		#endregion // Sub Class


		/// <summary>
		/// Orders ScenarioRelation items by ascending Priority, so lower Priority values sort
		/// first.
		/// </summary>
		internal class ScenarioPriorityCompare : IComparer<ScenarioRelation>
		{
			// 比較メソッド
			public int Compare(ScenarioRelation x, ScenarioRelation y)
			{
				return x.Priority.CompareTo(y.Priority);
			}
		}

		#region Attribute Class
		/// <summary>
		/// API属性
		/// </summary>
		[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
		public class APIAttribute : Attribute
		{
			/// <summary>機能概略</summary>
			private string outline;
			/// <summary>機能概略</summary>
			public string Outline { get { return this.outline; } set { this.outline = value; } }
			/// <summary>ジョブ有無</summary>
			public bool IsJob { get { return this.isJob; } set { this.isJob = value; } }
			/// <summary>
			/// isJob defaults to true, so an API attribute that does not set IsJob marks its method
			/// as a job. The account methods below set it to false.
			/// </summary>
			private bool isJob = true;
		}

		/// <summary>
		/// RoleとAPIの制限対象のElementが合致した場合のみ実行を許可する属性
		/// </summary>
		[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
		public class RoleEffectiveAttribute : Attribute
		{
			/// <summary>ロールの確認方法</summary>
			public RoleCheckMethod RoleCheckMethod { get; set; }
			/// <summary>対象Element IDを渡す引数の位置</summary>
			public int ElementIdParameter { get; set; }
			/// <summary>実行を許可するロール種別</summary>
			public RoleType[] PermittedRoleType { get; set; }
			/// <summary>ロールの適用範囲</summary>
			public RoleScopeAppliance Scope { get; set; }
		}

		/// <summary>
		/// RoleEffective属性のロール確認方法
		/// </summary>
		public enum RoleCheckMethod
		{
			/// <summary>対象Elementのロールで確認する</summary>
			Primary,
		}

		/// <summary>
		/// RoleEffective属性のロール適用範囲
		/// </summary>
		public enum RoleScopeAppliance
		{
			/// <summary>サーバ機器</summary>
			Server,
		}

		/// <summary>
		/// ロールマネジメントでフィルタしないAPIの場合の属性
		/// </summary>
		[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
		public class NotRoleFilterAttribute : Attribute
		{
		}
		#endregion // Attribute Class

		/// <summary>
		/// TryInvokeAdministrators/TryInvokeOperators が実行する処理
		/// </summary>
		protected delegate object ModifyCommand();

		/// <summary>
		/// マシンアカウント情報登録
		/// </summary>
		/// <param name="machineAccount">登録対象となるマシンアカウント情報</param>
		/// <returns>処理結果</returns>
		[UniversalConnectorServer.API(Outline = "RegisterMachineAccount", IsJob = false)]
		public object RegisterMachineAccount(MachineAccount machineAccount)
		{
			// Each failed check overwrites errParamName, so when several fields are invalid only
			// the last one is reported. For example, an empty UserName together with an empty
			// Hostname reports "Hostname". Hostname is rejected only when it equals the empty
			// string.
			string errParamName = "";
			if (machineAccount != null)
			{
				if (string.IsNullOrEmpty(machineAccount.UserName))
				{
					errParamName = "UserName";
				}
				if (machineAccount.Password == null)
				{
					errParamName = "Password";
				}
				if (machineAccount.Hostname == string.Empty)
				{
					errParamName = "Hostname";
				}
			}
			// The authority check runs before any invalid argument is reported, so permission is
			// evaluated even for a request that will be rejected.
			RoleUtility.CheckApiExecutionAuthority( Utility.GetMethodName(2),
													new List<Guid>() {RoleUtility.TARGET_SYSTEM_ID }, ElementType.DISABLE, UserAccountType.EXECUTE_USER);

			if (!string.IsNullOrEmpty(errParamName))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, errParamName));
			}

			setHostnameTypeAndPassword(machineAccount);

			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				Dao.MachineAccount daoMachineAccount = transaction.GetDao<Dao.MachineAccount>();

				daoMachineAccount.Register(machineAccount);
				// The registration is committed explicitly before the transaction is disposed, and
				// the log entry is written only after that.
				transaction.Commit();
			}

			// The event for the log entry is looked up by the managed thread id, so this must run
			// on the thread that registered the event.
			UniversalConnectorEvent activeEvent = activeEventList[System.Threading.Thread.CurrentThread.ManagedThreadId];
			ManagementLog.InformationLog(activeEvent.ID, EventHistoryLevel.DEBUG ,
								ActionLog.GetMessageWithTarget(activeEvent.EventHistory, Resource.TargetMachineAccount , machineAccount.Name , ActionLog.Add ));
			return true;
		}


		/// <summary>
		/// マシンアカウント情報更新
		/// </summary>
		/// <param name="spec">更新条件</param>
		/// <returns>処理結果</returns>
		[UniversalConnectorServer.API(Outline = "UpdateMachineAccount", IsJob = false)]
		public object UpdateMachineAccount(UpdateMachineAccountSpec spec)
		{
			string errParamName = "";
			if (spec.Account != null)
			{
				// As in RegisterMachineAccount, the last failing check decides which parameter
				// name is reported. UserName and Hostname are rejected only when they equal the
				// empty string.
				if (spec.Account.UserName == string.Empty)
				{
					errParamName = "UserName";
				}
				if (spec.Account.Hostname == string.Empty)
				{
					errParamName = "Hostname";
				}
			}
			RoleUtility.CheckApiExecutionAuthority( Utility.GetMethodName(2),
												new List<Guid>() {RoleUtility.TARGET_SYSTEM_ID }, ElementType.DISABLE, UserAccountType.EXECUTE_USER);

			if (!string.IsNullOrEmpty(errParamName))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, errParamName));
			}
			setHostnameTypeAndPassword(spec.Account);

			MachineAccount machineAccountForLog = null;
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				Dao.MachineAccount daoMachineAccount = transaction.GetDao<Dao.MachineAccount>();
				if (spec != null && spec.Account != null)
				{
					// The stored record is read before Register overwrites it, so the log names
					// the account as it was before the update.
					machineAccountForLog = daoMachineAccount.Read(spec.Account);
					daoMachineAccount.Register(spec.Account);
				}

				transaction.Commit();
			}

			// If no stored account was found, the update is still committed but no edit log entry
			// is written.
			if (machineAccountForLog != null)
			{
				UniversalConnectorEvent activeEvent = activeEventList[System.Threading.Thread.CurrentThread.ManagedThreadId];
				ManagementLog.InformationLog(activeEvent.ID, EventHistoryLevel.DEBUG ,
										ActionLog.GetMessageWithTarget(activeEvent.EventHistory, Resource.TargetMachineAccount , machineAccountForLog.Name , ActionLog.Edit ));
			}
			return true;
		}

		#region Machine Search
		/// <summary>
		/// リソース情報表示でマシンを検索する
		/// </summary>
		/// <param name="searchString">取得条件</param>
		/// <param name="isRunningMachine">実行機器があれば、権限チェック対象に含める場合<c>true</c>、含めない場合<c>false</c></param>
		/// <returns>リソース一覧</returns>
		[UniversalConnectorServer.API(Outline = "GetMachineDetailList")]
		public object GetMachineDetailList(string searchString, bool isRunningMachine)
		{
			SummaryStatus summaryStatus = 0;
			MachineDetailCollection machineDetailCollection = new MachineDetailCollection();
			// The string is split on single spaces, so consecutive spaces produce empty entries.
			// Those are dropped in the loop below.
			string[] splitSearchString = searchString.Split(' ');

			if (splitSearchString.Length < 1)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "searchString"));
			}

			List<string> condition = new List<string>();
			foreach (var item in splitSearchString)
			{
				if (!string.IsNullOrEmpty(item))
				{
					condition.Add(item);
				}
			}
			// A string made only of spaces, such as "  ", leaves no conditions and returns an
			// empty collection without querying the database.
			if (condition.Count == 0)
			{
				return machineDetailCollection;
			}
			{

				bool isLog = true;
				if (!this.isDebugLog)
				{
					// Outside debug mode, logging is turned off for a search that contains both
					// "Error" and "Warning" exactly as written when isRunningMachine is false.
					// This Contains test is case-sensitive, while the keyword matching below
					// ignores case.
					if (condition.Contains("Error") && condition.Contains("Warning") && !isRunningMachine)
					{
						isLog = false;
					}
				}

				if (isLog && !this.isDebugLog)
				{
					Logger.StartLogging("Search");
				}

				IPAddress ipAddress;
				Guid uuid = Guid.Empty;
				SearchCondition seachCondition = new SearchCondition();
				List<string> option = new List<string>();
				// Each token is classified in order: MAC address, UUID, IP address, status
				// keyword, otherwise a free option. Only the first MAC address and the first UUID
				// are kept. The first two IP addresses become the range minimum and maximum, and
				// any further ones are ignored.
				foreach (var inputCondition in condition)
				{
					if (Utility.IsMACAddress(inputCondition))
					{
						if (isLog)
						{
							Logger.DebugLogging(DLevel.INFO, "Address       : " + inputCondition);
						}
						if (!string.IsNullOrEmpty(seachCondition.Address))
						{
							if (isLog)
							{
								Logger.DebugLogging(DLevel.INFO, "Address is already there." + inputCondition);
							}
						}
						else
						{
							seachCondition.Address = inputCondition;
						}
					}
					else if (Utility.IsUuid(inputCondition, out uuid))
					{
						if (isLog)
						{
							Logger.DebugLogging(DLevel.INFO, "Uuid          : " + inputCondition);
						}
						// The nullable Uuid matches "is Guid" only when it already has a value, so
						// a second UUID token is only logged.
						if (seachCondition.Uuid is Guid)
						{
							if (isLog)
							{
								Logger.DebugLogging(DLevel.INFO, "Uuid is already there." + inputCondition);
							}
						}
						else
						{
							seachCondition.Uuid = new Guid(inputCondition);
						}
					}
					else if (Utility.IsIPAddress(inputCondition, out ipAddress))
					{
						if (isLog)
						{
							Logger.DebugLogging(DLevel.INFO, "IpAddress     : " + inputCondition);
						}
						if (seachCondition.IpAddressMin == null)
						{
							seachCondition.IpAddressMin = ipAddress;
						}
						else if (seachCondition.IpAddressMax == null)
						{
							seachCondition.IpAddressMax = ipAddress;
						}
						else
						{
							if (isLog)
							{
								Logger.DebugLogging(DLevel.INFO, "IpAddress is already there." + inputCondition);
							}
						}
					}
					else if (inputCondition.ToLower() == "normal".ToLower())
					{
						summaryStatus |= SummaryStatus.Normal;
					}
					else if (inputCondition.ToLower() == "error".ToLower())
					{
						summaryStatus |= SummaryStatus.Error;
					}
					else if (inputCondition.ToLower() == "warning".ToLower())
					{
						summaryStatus |= SummaryStatus.Warning;
					}
					else if (inputCondition.ToLower() == "maintenance".ToLower())
					{
						summaryStatus |= SummaryStatus.Maintenance;
					}
					else if (inputCondition.ToLower() == "execute".ToLower())
					{
						summaryStatus |= SummaryStatus.Executing;
					}
					else if (inputCondition.ToLower() == "pool".ToLower())
					{
						summaryStatus |= SummaryStatus.Pool;
					}
					else if (inputCondition.ToLower() == "discovered".ToLower())
					{
						summaryStatus |= SummaryStatus.Discovered;
					}
					else
					{
						if (isLog)
						{
							Logger.DebugLogging(DLevel.INFO, "Option        : " + inputCondition);
						}
						option.Add(inputCondition);
					}
				}
				if (seachCondition.IpAddressMin != null && seachCondition.IpAddressMax == null)
				{
					seachCondition.IpAddressMax = seachCondition.IpAddressMin;
				}
				// Option is assigned only when free tokens exist. Otherwise it keeps whatever
				// value SearchCondition starts with.
				if (option.Count > 0)
				{
					seachCondition.Option = new string[option.Count];
					seachCondition.Option = option.ToArray();
				}

				if (isLog)
				{
					Logger.DebugLogging(DLevel.INFO, "summaryStatus is " + summaryStatus.ToString());
				}

				// The status filter is derived as follows. No keyword with isRunningMachine gives
				// All. No keyword without isRunningMachine gives 0. Keywords with isRunningMachine
				// are used as given. Keywords without isRunningMachine also get Pool and
				// Discovered. For example, "error" with isRunningMachine false becomes
				// Error|Pool|Discovered.
				if (summaryStatus == 0)
				{
					if (isRunningMachine)
					{
						seachCondition.SummaryStatus = SummaryStatus.All;
					}
					else
					{
						seachCondition.SummaryStatus = summaryStatus;
					}
				}
				else
				{
					if (isRunningMachine)
					{
						seachCondition.SummaryStatus = summaryStatus;
					}
					else
					{
						seachCondition.SummaryStatus = summaryStatus | SummaryStatus.Pool | SummaryStatus.Discovered;
					}
				}

				if (isLog)
				{
					Logger.SearchConditionLogging(seachCondition);
				}

				MachineCollection machineCollection = new MachineCollection();
				using (Transaction transaction = Cmdb.Default.GetTransaction())
				{
					Dao.Machine daoMachine = transaction.GetDao<Dao.Machine>();
					Stopwatch sw;
					sw = Stopwatch.StartNew();

					// The direct UUID and single-IP lookups are used only when SummaryStatus is 0,
					// which means no status keyword was given and isRunningMachine is false. Every
					// other case goes through Search.
					if (seachCondition.SummaryStatus == 0)
					{
						if (seachCondition.Uuid.HasValue && seachCondition.Uuid != Guid.Empty)
						{
							var machine = daoMachine.ReadByUuidList(
												ZenvoNor.Utility.CreateUuidList(
													seachCondition.Uuid.Value.ToByteArray()));
							if (machine != null && machine.Identifier != Guid.Empty)
							{
								machineCollection.Add(machine);
							}
							sw.Stop();
							if (isLog)
							{
							Logger.DebugLogging(DLevel.INFO, "Dao.Machine.ReadByUuidList : " + sw.ElapsedMilliseconds.ToString() + "[mSec]");
							}
						}
						else if (seachCondition.IpAddressMin != null && seachCondition.IpAddressMin.Equals(seachCondition.IpAddressMax))
						{
							foreach (var tmp in daoMachine.Find(seachCondition.IpAddressMin))
							{
								machineCollection.Add(tmp);
							}
							sw.Stop();
							if (isLog)
							{
							Logger.DebugLogging(DLevel.INFO, "Dao.Machine.Find : " + sw.ElapsedMilliseconds.ToString() + "[mSec]");
							}
						}
						else
						{
							foreach (var tmp in daoMachine.Search(seachCondition))
							{
								machineCollection.Add(tmp);
							}
							sw.Stop();
							if (isLog)
							{
							Logger.DebugLogging(DLevel.INFO, "Dao.Machine.Search : " + sw.ElapsedMilliseconds.ToString() + "[mSec]");
							}
						}
					}
					else
					{
						foreach (var tmp in daoMachine.Search(seachCondition))
						{
							machineCollection.Add(tmp);
						}
						sw.Stop();
						if (isLog)
						{
						Logger.DebugLogging(DLevel.INFO, "Dao.Machine.Search : " + sw.ElapsedMilliseconds.ToString() + "[mSec]");
						}
					}

					if (isLog)
					{
					Logger.DebugLogging(DLevel.INFO, "MachineCollection Count       : " + machineCollection.Count.ToString());
							Logger.MachineCollectionLogging(machineCollection);
					Logger.DebugLogging(DLevel.INFO, "CollectMachineDetail");
					}



					// CollectMachineDetail receives the still-open transaction, so the details are
					// read within the same transaction as the machine query. Its result replaces
					// the empty collection created at the start.
					machineDetailCollection = CollectMachineDetail(transaction, machineCollection);
					if (isLog)
					{
						Logger.DebugLogging(DLevel.INFO, "MachineDetailCollection Count : " + machineDetailCollection.Count.ToString());
						Logger.MachineCollectionLogging(machineDetailCollection);
					}
				}
				// Start and complete search logs are paired. Both depend on the same isLog and
				// isDebugLog values, which do not change during the call.
				if (isLog && !this.isDebugLog)
				{
					Logger.CompleteLogging("Search");
				}

				return machineDetailCollection;
			}
		}
		#endregion // Machine Search

		#region Policy Manegement
		/// <summary>
		/// ポリシー削除
		/// </summary>
		/// <param name="policy">削除するポリシー</param>
		/// <returns>処理結果</returns>
		private object DeletePolicyFromCmdb(Policy policy)
		{
			// A null policy and a policy with an empty Identifier are both rejected with the same
			// "policy" argument message.
			if (policy == null)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "policy"));
			}
			if (policy.Identifier == Guid.Empty)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "policy"));
			}
			// This call passes an extra true argument and a frame depth of 3, unlike the account
			// methods, which use 2.
			RoleUtility.CheckApiExecutionAuthority( Utility.GetMethodName(3),
													new List<Guid>() {RoleUtility.TARGET_SYSTEM_ID }, ElementType.DISABLE, UserAccountType.EXECUTE_USER, true);
			Transaction transaction = null;
			Dao.Policy daoPolicy = null;
			Dao.GeneralParameter daoConfig = null;

			// Locking on the type object serialises policy deletions across every server instance
			// in the process. The resource reservation and the transaction are both released
			// inside the lock.
			lock (typeof(UniversalConnectorServer))
			{
				using (ReserveResource reserveResource = new ReserveResource(policy))
				using (transaction = Cmdb.Default.GetTransaction())
				{
					daoPolicy = transaction.GetDao<Dao.Policy>();
					daoConfig = transaction.GetDao<Dao.GeneralParameter>();
					Dao.PolicyRelation daoPolicyRelation = transaction.GetDao<Dao.PolicyRelation>();
					// A policy still referenced by any relation cannot be deleted. The whole
					// relation table is scanned to find such a reference.
					foreach (var relation in daoPolicyRelation.Enumerate())
					{
						if (relation.PolicyId == policy.Identifier)
						{
							throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionDeletePolicy));
						}
					}
					BmcAliveMonitoringConfiguration config = new BmcAliveMonitoringConfiguration();
					// The BMC alive-monitoring policy name is read from the general parameters. A
					// missing parameter becomes an empty string, which skips the in-use check.
					var parameter = daoConfig.Read(BmcAliveMonitoringConfiguration.GetName(() => config.BmcMonitoringPolicy));
					config.BmcMonitoringPolicy = (parameter == null ? "" : parameter.Value);
					if (!string.IsNullOrEmpty(config.BmcMonitoringPolicy))
					{
						// The policy name is compared exactly, with case. A policy in use for BMC
						// alive monitoring is refused.
						if (policy.Name == config.BmcMonitoringPolicy)
						{
							throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionDeletePolicyInAliveMonitor));
						}
					}
					daoPolicy.Delete(policy);

					// ポリシー情報キャッシュクリア
					ZenvoNor.DataAccess.Policy.ClearPolicyCache(policy.Name);
					transaction.Commit();
				}
			}

			// The delete log entry is written after the lock is released, using the event
			// registered for the current thread.
			UniversalConnectorEvent activeEvent = activeEventList[System.Threading.Thread.CurrentThread.ManagedThreadId];
			ManagementLog.InformationLog(activeEvent.ID, EventHistoryLevel.DEBUG ,
									ActionLog.GetMessageWithTarget(activeEvent.EventHistory, Resource.TargetPolicy , policy.Name , Resource.ActionDelete ));
			return true;
		}
		#endregion // Policy Manegement
	}
}
