/*
 * Exposes remote operations that each validate their text arguments against stored machines,
 * server groups, scenarios and server definitions, then queue a job through ActionOrder and return
 * its JobId. Every public method runs its work inside a delegate passed to TryInvokeOperators and
 * casts the returned object back to a string. Each one fetches the event registered in
 * activeEventList under the calling thread's managed thread id, so that entry must already exist
 * when the delegate runs. The event is passed to the job and its ID tags a management log entry
 * written just before the job is created. The private helpers resolve a target group, its model
 * group or a free server definition for these operations.
 */
using System;
using System.Net;
using System.Threading;
using System.Globalization;
using System.Text.RegularExpressions;
using System.ServiceModel;
using System.Linq;
using ManagementLog = ZenvoNor.DataAccess.ManagementLog;

using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// サーバクラス
	/// </summary>
	public partial class UniversalConnectorServer : IUniversalConnectorServer, System.IDisposable
	{
		#region ソフトウェア配布

		/// <summary>
		/// ソフトウェア名・サーバ名指定ソフトウェア配布
		/// </summary>
		[APIAttribute(Outline = "DistributeSoftwareToMachine")]
		public string DistributeSoftwareToMachineByName(string machineName, string software)
		{
			string result = string.Empty;
			// The delegate's return value is the JobId string, so the cast only holds when the
			// delegate completes and returns job.JobId.
			result = (string)TryInvokeOperators(delegate()
			{
				Logger.DebugLogging(DLevel.WRITELOG, "machineName : " + machineName);
				Logger.DebugLogging(DLevel.WRITELOG, "software : " + software);

				// パラメータのチェック
				if (string.IsNullOrEmpty(machineName))
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
						Resource.ArgumentExceptionMessageServerNotFound, "MachineName"));
				}
				if (string.IsNullOrEmpty(software))
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
						Resource.ArgumentExceptionMessageSoftwareNotFound, "SoftwareName"));
				}

				// Event作成
				UniversalConnectorEvent UCEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
				EventBase[] events = { UCEvent };

				Logger.DebugLogging(DLevel.WRITELOG, "machineName : " + machineName);
				Logger.DebugLogging(DLevel.WRITELOG, "software : " + software);

				// Machine の取得
				Machine machine = null;

				// Machine names are compared case-insensitively by upper-casing both sides with
				// the current culture. The first match whose status is RemoteInstalled wins. A
				// name that only matches machines in other states ends up as the not-found error
				// below.
				foreach (Machine target in DataAccess.Machine.Enumerate())
				{
					if (!string.IsNullOrEmpty(target.Name) && target.Name.ToUpper() == machineName.ToUpper())	// 大文字にして比較
					{
						if (target.ManagedStatus == ManagedStatus.RemoteInstalled)
						{
							machine = target;
							break;
						}
					}
				}

				if (machine == null)
				{
					throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound, "MachineName");
				}

				// 論理マシンのチェック
				MachineUtility.CheckExistLogicalMachine(machine);

				// Model の取得
				ScenarioCollection scenarios = new ScenarioCollection();

				// The list is split on commas only, with no trimming. For "A, B" the second entry
				// is " B" with a leading space, and it only matches a scenario named that way.
				string[] softArray = software.Split(',');
				if(softArray.Length <= 0)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageSoftwareNotFound, "soft"));
				}

				// Each stored scenario is added at most once, because the inner loop breaks on its
				// first match. Scenarios therefore come out in enumeration order, not in the order
				// of the argument. Unknown names are skipped without error. For "A,B,X" with no
				// scenario X, A and B are distributed. The call fails only when no name matches.
				foreach (Model.Scenario scenario in DataAccess.Scenario.Enumerate())
				{
					for (int i=0; i < softArray.Length; i++)
					{
						if (scenario.Name == softArray[i])
						{
							scenarios.Add(scenario);
							Logger.DebugLogging(DLevel.DETAILLOG, "Software Name : " + scenario.Name);
							break;
						}
					}
				}

				if (scenarios.Count == 0)
				{
					throw new ArgumentException(Resource.ArgumentExceptionMessageSoftwareNotFound, "SoftwareName");
				}
				// ログ出力用の文字列作成
				string Log = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Software is {1}", machine.Name, software);

				// ソフトウェア配布情報ログ　入力
				Logger.DebugLogging(DLevel.WRITELOG, string.Format(CultureInfo.CurrentCulture, "ActionOrder.DistributeSoftwareToMachineWithScenario: {0}", Log));
				// The management log line puts the event history message, or an empty string if
				// there is none, before the details in parentheses, for example "msg (Machine is
				// M1, Software is A,B)".
				ManagementLog.InformationLog(UCEvent.ID, EventHistoryLevel.Normal,
					string.Format(CultureInfo.CurrentCulture, "{0} ({1})", (UCEvent.EventHistory != null) ? UCEvent.EventHistory.Message : "", Log));

				// Job の作成
				Job job = ActionOrder.DistributeSoftwareToMachineWithScenario(Guid.Empty, events, false, machine, scenarios);

				Logger.DebugLogging(DLevel.WRITELOG, "JobId : " + job.JobId);
				return job.JobId;
			});
			return result;
		}

		#endregion

		#region 仮想サーバ制御

		/// <summary>
		/// 仮想マシンチェック
		/// </summary>
		/// <param name="group">サーバグループ</param>
		private void CheckVMGroup(ServerGroup group)
		{
			// A pool group passes or fails on its first subgroup alone: if that subgroup is a VM
			// group the loop stops, and otherwise the method throws. A pool with no subgroups
			// passes. Any group that is neither a pool nor a VM group is rejected.
			if (group.Type == ServerGroupType.VirtualPoolGroup)
			{
				foreach (ServerGroup subgr in DataAccess.ServerGroup.Enumerate(group))
				{
					if (subgr.Type == ServerGroupType.VM)
					{
						break;
					}
					throw new ExecuteException(Resource.ExecuteExceptionNotUsed);
				}
			}
			else if (group.Type != ServerGroupType.VM)
			{
				throw new ExecuteException(Resource.ExecuteExceptionNotUsed);
			}
		}

		/// <summary>
		/// 仮想マシン新規作成
		/// </summary>
		[APIAttribute(Outline = "CreateMachineToGroup")]
		public string CreateVMByPath(string serverGroupPath, string vmName, string vmsName, string vmfsName, string netInfo)
		{
			string result = string.Empty;
			result = (string)TryInvokeOperators(delegate()
			{
				Logger.DebugLogging(DLevel.DETAILLOG, "GroupName : " + serverGroupPath);
				Logger.DebugLogging(DLevel.DETAILLOG, "vmName : " + vmName);
				Logger.DebugLogging(DLevel.DETAILLOG, "vmsName : " + vmsName);
				Logger.DebugLogging(DLevel.DETAILLOG, "vmfsName : " + vmfsName);
				Logger.DebugLogging(DLevel.DETAILLOG, "netInfo : " + netInfo);

				// パラメータのチェック
				if (string.IsNullOrEmpty(serverGroupPath))
				{
					throw new ArgumentNullException("serverGroupPath");
				}
				// Only the group path and VM name are required; vmsName, vmfsName and netInfo may
				// be empty and each unlocks an optional check below.
				if (string.IsNullOrEmpty(vmName))
				{
					throw new ArgumentNullException("vmName");
				}

				// vmName文字数チェック
				if (vmName.Length > 80 ||
					Utility.IsFreeString(vmName, "[^ 0-9a-zA-Z\\-_()]"))
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
						Resource.ArgumentExceptionMessageDataIsTooLong, vmName));
				}

				// Event作成
				UniversalConnectorEvent UCEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
				EventBase[] events = { UCEvent };

				Logger.DebugLogging(DLevel.WRITELOG, "serverGroupPath : " + serverGroupPath);
				
				// ServerGroup の取得
				ServerGroup group;
				// A lookup failure with ArgumentException is rethrown as a group-not-found error
				// named GroupName, so callers see that error instead of the lookup's own message.
				try
				{
					group = DataAccess.ServerGroup.GetGroupFromFullPath(serverGroupPath);
					Logger.DebugLogging(DLevel.WRITELOG, "ServerGroup : " + group.Name);
					Logger.DebugLogging(DLevel.WRITELOG, "ServerGroup Type : " + group.Type.ToString());
				}
				catch (ArgumentException )
				{
					throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound,
							"GroupName");
				}

				// 通常グループであれば、エラー
				if (group.Type == ServerGroupType.General)
				{
					throw new ArgumentException(Resource.ArgumentExceptionMessageNotExecuteGroup,
							"GroupName");
				}

				// 仮想マシンチェック
				CheckVMGroup(group);

				// machineVms stays null unless vmsName is given, and the vmfsName check below
				// depends on that value.
				Machine machineVms = null;
				string VMsManager = "";
				// VMSManager名指定がある場合
				if (!string.IsNullOrEmpty(vmsName))
				{
					Logger.DebugLogging(DLevel.WRITELOG, "vmsName : " + vmsName);

					// The manager name is resolved to a Manager, and its InstalledMachineId to the
					// machine that hosts it. Either step failing yields the same
					// VM-server-not-found error.
					Manager vmsManager = GetVMServerManagerInternal(vmsName);

					// VMSManager が存在するかどうか
					if (vmsManager == null)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageVMServerNotFound,
								"VMSName");
					}

					machineVms = DataAccess.Machine.Read(vmsManager.InstalledMachineId);
					if(machineVms == null)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageVMServerNotFound, "VMSName");
					}

					Logger.DebugLogging(DLevel.WRITELOG, string.Format(CultureInfo.CurrentCulture, "machineVms:{0}", machineVms.Name));

					// 新しい仮想マシンがvmnameと同じでないか確認
					foreach (Machine machine in DataAccess.Machine.Enumerate(vmsManager))
					{
						if (!string.IsNullOrEmpty(machine.Name) && machine.Name.ToUpper() == vmName.ToUpper())
						{
							throw new ArgumentException(Resource.ArgumentExceptionMessageExistsServer, "VMName(machineexist)");
						}
					}
					// VMsManager, ServerDefHost and defaultDisk start empty and each gains a ", X
					// is Y" fragment only when its option is used. The log line below joins them
					// as given.
					VMsManager = ", VMS Manager is " + machineVms.Name;

				}
				else
				{
					// 指定がない場合は検索
					foreach (Machine machine in DataAccess.Machine.Enumerate())
					{
						if ((machine.Type & MachineType.VM) == MachineType.VM ||
							(machine.Type & MachineType.LogicalVM) == MachineType.LogicalVM)
						{
							if (!string.IsNullOrEmpty(machine.Name) && machine.Name.ToUpper() == vmName.ToUpper())
							{
								throw new ArgumentException(Resource.ArgumentExceptionMessageExistsServer, "VMName(machineexist)");
							}
						}
					}
				}

				// ServerDefinition の取得
				ServerDefinition serverDef = null;
				string ServerDefHost = "";
				if (!string.IsNullOrEmpty(netInfo))
				{
					Logger.DebugLogging(DLevel.WRITELOG, "netInfo : " + netInfo);

					// netInfo may be a host name or an IP address; the helper searches only unused
					// definitions of the group's model group.
					serverDef = GetServerDefinition(group, netInfo);
					// target server がなければエラー
					if (serverDef == null)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageDefinitionNotFound,
								"NetInfo");
					}

					if (serverDef.UsedFlag)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageAlreadyRunning);
					}
					ServerDefHost = ", Host is " + serverDef.HostName;

					Logger.DebugLogging(DLevel.WRITELOG, string.Format(CultureInfo.CurrentCulture, "ServerDefinition Host:{0}", serverDef.HostName));
				}

				// DiskPartition
				DiskPartition vmfs = null;
				string defaultDisk = "";
				// data store が見える場合
				if (!string.IsNullOrEmpty(vmfsName))
				{
					Logger.DebugLogging(DLevel.WRITELOG, "vmfsName : " + vmfsName);

					// VMS無しの場合
					if (machineVms == null)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageVMServerNotFound, "VMSName");
					}

					// 選択されている VMSManager に所属しているかどうか
					foreach (DiskPartition dp in EnumerateDiskPartitionByMachineIdentifier(machineVms.Identifier, false))
					{
						Logger.DebugLogging(DLevel.DETAILLOG, string.Format(CultureInfo.CurrentCulture, "target DiskPartition VMFS:{0}", dp.Name));
						if (dp.Name == vmfsName)
						{
							vmfs = dp;
							Logger.DebugLogging(DLevel.WRITELOG, string.Format(CultureInfo.CurrentCulture, "DiskPartition VMFS:{0}", dp.Name));
							break;
						}
					}

					if (vmfs == null)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageVMFSNotFound, "DataStoreName");
					}

					defaultDisk = ", Disk is " + vmfs.Name;
				}

				// Machine モデル作成
				Machine newMachine = new Machine();
				newMachine.Name = vmName;
				newMachine.ManagedStatus = ManagedStatus.RemoteInstalled;
				
				Logger.DebugLogging(DLevel.WRITELOG, "Core.ActionOrder.CreateMachineToGroup");

				// ログ出力用の文字列作成
				string Log="";
				Log = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Group is {1}{2}{3}{4}",
					vmName, serverGroupPath, ServerDefHost, VMsManager, defaultDisk);

				// 仮想マシン新規作成情報ログ　入力
				Logger.DebugLogging(DLevel.WRITELOG, string.Format(CultureInfo.CurrentCulture, "ActionOrder.CreateMachineToGroup: {0}", Log));
				ManagementLog.InformationLog(UCEvent.ID, EventHistoryLevel.Normal,
					string.Format(CultureInfo.CurrentCulture, "{0} ({1})",
						(UCEvent.EventHistory != null) ? UCEvent.EventHistory.Message : "", Log));

				// Job の作成
				Job job = ActionOrder.CreateMachineToGroup(Guid.Empty, events, false, group, newMachine,
						serverDef, machineVms, vmfs, false, false, null);

				Logger.DebugLogging(DLevel.WRITELOG, "JobId : " + job.JobId);
				return job.JobId;
			});
			return result;
		}

		/// <summary>
		/// The definition is looked up in the model group: a pool group is searched directly and
		/// any other group through its parent. An empty netInfo or a missing parent throws. The
		/// method returns null when nothing matches.
		/// </summary>
		private ServerDefinition GetServerDefinition(ServerGroup serverGroup, string netInfo)
		{
			ServerDefinition serverDef = null;
			ServerGroup modelGroup = null;

			if (string.IsNullOrEmpty(netInfo))
			{
				throw new ArgumentException(Resource.ArgumentExceptionMessageDefinitionNotFound,
					 "NetInfo");
			}

			// TargetModelGroup の取得
			if (serverGroup.Type != ServerGroupType.VirtualPoolGroup)
			{
				modelGroup = DataAccess.ServerGroup.GetParent(serverGroup);
			}
			else if (serverGroup.Type == ServerGroupType.VirtualPoolGroup)
			{
				modelGroup = serverGroup;
			}
			if (modelGroup == null)
			{
				throw new ArgumentException(Resource.ArgumentExceptionMessageGeneralGroupNotFound,
						 "GroupName");
			}

			IPAddress ipAddress;
			// When netInfo parses as an IP address, only addresses are compared. Otherwise only
			// host names are compared, case-insensitively, so a host name that looks like an
			// address is never matched by name.
			bool TryIpAddress = System.Net.IPAddress.TryParse(netInfo, out ipAddress);

			// ServerDefinition.HostName,IPAddress と　netInfo を比較する。
			foreach (ServerDefinition tempDef in DataAccess.ServerDefinition.EnumerateUnused(modelGroup))
			{
				// HostName が同じかどうか
				if (TryIpAddress == false && !string.IsNullOrEmpty(tempDef.HostName) && tempDef.HostName.ToUpper() == netInfo.ToUpper())
				{
					serverDef = tempDef;
					Logger.DebugLogging(DLevel.WRITELOG, "Host Name : " + tempDef.HostName);
					break;
				}

				// IP が同じかどうか
				if (TryIpAddress == true)
				{
					foreach (IpAddressDefinition def in DataAccess.IPAddressDefinition.Enumerate(tempDef))
					{
						IPAddress defAddress = def.IpAddress;

						Logger.IpAddressDefinitionLogging(def);
						// Both sides are compared in their ToString form, with null addresses
						// skipped. The break only leaves this inner loop; the check after it stops
						// the outer loop.
						if (defAddress != null && defAddress.ToString() == ipAddress.ToString())
						{
							serverDef = tempDef;
							Logger.DebugLogging(DLevel.WRITELOG, "IPAddress : " + netInfo);
							break;
						}
					}

					if (serverDef != null)
					{
						break;
					}
				}
			}
			return serverDef;
		}

		/// <summary>
		/// A pool group is replaced by its subgroup with the smallest Priority value. Any other
		/// group is returned unchanged once its parent is checked. Either way at least one unused
		/// server definition must exist, in the pool itself or in the parent.
		/// </summary>
		private ServerGroup GetModelGroup(ServerGroup serverGroup)
		{
			int priority;

			if (serverGroup.Type == ServerGroupType.VirtualPoolGroup)
			{
				if (DataAccess.ServerDefinition.EnumerateUnused(serverGroup).Count < 1)
				{
					throw new ArgumentException(Resource.ArgumentExceptionMessageInsufficientDefinition, "GroupName");
				}

				// サブグループを取得する
				// 同じ優先度が複数ある場合は、1つ目を採用する方針
				ServerGroupCollection groups = DataAccess.ServerGroup.Enumerate(serverGroup);
				if (groups.Count == 1)
				{
					serverGroup = groups[0];
				}
				else
				{
					// 最小の優先度
					priority = groups[0].Priority + 1;

					// 優先度の一番小さいものを取得
					foreach (ServerGroup group in groups)
					{
						Logger.DebugLogging(DLevel.DETAILLOG, "model group : "
							 + group.Name + " , priority : " + group.Priority);
						if (group.Priority < priority)
						{
							serverGroup = group;
							priority = group.Priority;
						}
					}
				}
				
				Logger.DebugLogging(DLevel.WRITELOG, "target model group : " + serverGroup.Name);
			}
			else
			{
				ServerGroup target = DataAccess.ServerGroup.GetParent(serverGroup);
				if (DataAccess.ServerDefinition.EnumerateUnused(target).Count < 1)
				{
					throw new ArgumentException(Resource.ArgumentExceptionMessageInsufficientDefinition, "GroupName");
				}
			}
			
			return serverGroup;
		}

		/// <summary>
		/// 仮想マシン移動
		/// </summary>
		[APIAttribute(Outline = "MoveFromPoolToGroup")]
		public string MoveVMByPath(string serverGroupPath, string vmName, string netInfo)
		{
			string result = string.Empty;
			result = (string)TryInvokeOperators(delegate()
			{
				Logger.DebugLogging(DLevel.WRITELOG, "GroupName : " + serverGroupPath);
				Logger.DebugLogging(DLevel.WRITELOG, "vmName : " + vmName);
				Logger.DebugLogging(DLevel.WRITELOG, "netInfo : " + netInfo);

				// Event作成
				UniversalConnectorEvent UCEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
				EventBase[] events = { UCEvent };

				// パラメータのチェック
				if (string.IsNullOrEmpty(serverGroupPath))
				{
					throw new ArgumentNullException("serverGroupPath");
				}
				if (string.IsNullOrEmpty(vmName))
				{
					throw new ArgumentNullException("vmName");
				}

				// ServerGroup の取得
				ServerGroup group;
				try
				{
					group = DataAccess.ServerGroup.GetGroupFromFullPath(serverGroupPath);
					Logger.DebugLogging(DLevel.WRITELOG, "ServerGroup : " + group.Name);
					Logger.DebugLogging(DLevel.WRITELOG, "ServerGroup Type : " + group.Type.ToString());
				}
				catch (ArgumentException )
				{
					throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound,
							"GroupName");
				}

				// 通常グループであれば、エラー
				if (group.Type == ServerGroupType.General)
				{
					throw new ArgumentException(Resource.ArgumentExceptionMessageNotExecuteGroup,
							"GroupName");
				}
				
				Logger.DebugLogging(DLevel.WRITELOG, "vmName : " + vmName);

				// Machine の取得
				Machine machine = null;
				// Only RemoteInstalled machines in the shared pool are candidates, matched by name
				// case-insensitively. The first name match must carry the VM flag, or the method
				// throws at once without looking further.
				foreach (Machine target in DataAccess.Machine.EnumerateSharedPool())
				{
					if (target.ManagedStatus == ManagedStatus.RemoteInstalled)
					{
						Logger.DebugLogging(DLevel.DETAILLOG, "SharedPool machine : "
							 + target.Name);
						if (!string.IsNullOrEmpty(target.Name) && target.Name.ToUpper() == vmName.ToUpper())
						{
							machine = target;
							// 仮想かチェック, 仮想でなければ、エラー
							if ((machine.Type & MachineType.VM) == MachineType.VM)
							{
								break;
							}
							throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotVM,
									"VMName");
						}
					}
				}
				// When the pool has no match, running machines are checked so that a VM already in
				// use gets the already-running error instead of the general not-found error.
				if (machine == null)
				{
					foreach (Machine target in DataAccess.Machine.EnumerateRunning())
					{
						if (!string.IsNullOrEmpty(target.Name) && target.Name.ToUpper() == vmName.ToUpper())
						{
							throw new ArgumentException(Resource.ArgumentExceptionMessageMachineAlreadyRunning,
							"VMName(alreadyexecute)");
						}
					}

					throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound,
							"VMName");
				}

				ServerDefinition definition = null;
				// ServerDefinition の取得
				if (!string.IsNullOrEmpty(netInfo))
				{
					Logger.DebugLogging(DLevel.WRITELOG, "netInfo : " + netInfo);

					// The definition is resolved against the group as requested, before
					// GetModelGroup may swap a pool group for its subgroup.
					definition = GetServerDefinition(group, netInfo);
					// target server がなければエラー
					if (definition == null)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageDefinitionNotFound,
								"NetInfo");
					}
					// 該当serverdefinitionが使用中だったらエラー
					if (definition.UsedFlag)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageAlreadyRunning);
					}
				}

				// The job targets the model group, and that group, not the requested one, must
				// pass the VM group check; the log still shows the requested path.
				group = GetModelGroup(group);
				CheckVMGroup(group);

				// ログ出力用の文字列作成
				string Log = "";
				if (definition == null)
				{
					Log = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Group is {1}",
					machine.Name, serverGroupPath);
				}
				else
				{
					Log = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Group is {1}, Host is {2}",
						machine.Name, serverGroupPath, definition.HostName);
				}

				// 仮想マシン移動　情報ログ　入力
				Logger.DebugLogging(DLevel.WRITELOG, string.Format(CultureInfo.CurrentCulture, "ActionOrder.MoveMasterMachineToGroup: {0}", Log));
				ManagementLog.InformationLog(UCEvent.ID, EventHistoryLevel.Normal,
					string.Format(CultureInfo.CurrentCulture, "{0} ({1})",
						(UCEvent.EventHistory != null) ? UCEvent.EventHistory.Message : "", Log));

				// Job の作成
				Job job = ActionOrder.MoveMasterMachineToGroup(
						Guid.Empty, events, false, group, machine, definition, null);

				Logger.DebugLogging(DLevel.WRITELOG, "JobId : " + job.JobId);
				return job.JobId;
			});
			return result;
		}

		/// <summary>
		/// 仮想マシン削除
		/// </summary>
		[APIAttribute(Outline = "DeleteVirtualMachine")]
		public string DeleteVMByPath(string serverGroupPath, string vmName, bool deleteDisk)
		{
			string result = string.Empty;
			result = (string)TryInvokeOperators(delegate()
			{
				Logger.DebugLogging(DLevel.WRITELOG, "GroupName : " + serverGroupPath);
				Logger.DebugLogging(DLevel.WRITELOG, "vmName : " + vmName);
				Logger.DebugLogging(DLevel.WRITELOG, "deleteVDisk : " + deleteDisk.ToString());

				// Event作成
				UniversalConnectorEvent UCEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
				EventBase[] events = { UCEvent };

				Logger.DebugLogging(DLevel.WRITELOG, "serverGroupPath : " + serverGroupPath);

				// ServerGroup の取得
				ServerGroup group = CheckGroupByPath(serverGroupPath, vmName, "GroupName", "HostName");

				// 仮想マシンチェック
				if (group.Type != ServerGroupType.General)
				{
					CheckVMGroup(group);
				}

				// Machine の取得
				Machine machine = null;
				string Log = "";
				// vmName is optional. When it is empty, machine stays null and the delete job
				// receives only the group.
				if (!string.IsNullOrEmpty(vmName))
				{
					Logger.DebugLogging(DLevel.WRITELOG, "vmName : " + vmName);

					machine = CheckMachineByPath(group, vmName);
					// 仮想かチェック、 仮想でなければ、エラー
					const MachineType logicalVM = MachineType.LogicalVM | MachineType.VM;
					// The mask accepts a machine that has either flag set: a machine marked only
					// LogicalVM passes here, while a machine with neither flag is rejected.
					if ((machine.Type & logicalVM) == 0)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageHostNotVM,
								"HostName");
					}
				}

				// ログ出力用の文字列作成
				if (machine == null)
				{
					Log = string.Format(CultureInfo.CurrentCulture, "Group is {0}, deleteVirtualDisk is {1}",
					serverGroupPath, deleteDisk.ToString());
				}
				else
				{
					Log = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Group is {1}, deleteVirtualDisk is {2}",
					machine.Name, serverGroupPath, deleteDisk.ToString());
				}

				// 仮想マシン削除 情報ログ　入力
				Logger.DebugLogging(DLevel.WRITELOG, string.Format(CultureInfo.CurrentCulture, "ActionOrder.DeleteVirtualMachine: {0}", Log));
				ManagementLog.InformationLog(UCEvent.ID, EventHistoryLevel.Normal,
					string.Format(CultureInfo.CurrentCulture, "{0} ({1})",
						(UCEvent.EventHistory != null) ? UCEvent.EventHistory.Message : "", Log));

				// Job の作成
				Job job = ActionOrder.DeleteVirtualMachine(Guid.Empty, events, false,
				group, machine, deleteDisk, false, false);

				Logger.DebugLogging(DLevel.WRITELOG, "JobId : " + job.JobId);
				return job.JobId;
			});
			return result;
		}

		/// <summary>
		/// 優先度 サーバグループよりサブグループを所得
		/// </summary>
		/// <param name="group">サーバグループ</param>
		/// <param name="type">サーバグループタイプ</param>
		/// <returns>一番優先度の高い使用済みグループ</returns>
		private ServerGroup GetGeneralGroup(ServerGroup group, ServerGroupType type)
		{
			Logger.DebugLogging(DLevel.WRITELOG, "group : " + group.Name);
			ServerGroup subgr = null;
			ServerGroup maingr = null;

			foreach (ServerGroup target in DataAccess.ServerGroup.Enumerate(group))
			{
				Logger.DebugLogging(DLevel.DETAILLOG, "Sub Group : " + target.Name);
				Logger.DebugLogging(DLevel.DETAILLOG, "Priority  : " + target.Priority);
				if (target.Type == ServerGroupType.General)
				{
					subgr = GetGeneralGroup(target, type);
					if (subgr != null)
					{
						if (maingr == null)
						{
							maingr = subgr;
						}
						else if (subgr.Priority > maingr.Priority)
						{
							maingr = subgr;
						}
					}
				}
				else
				{
					// Once a subgroup of the right type with running machines is found, the parent
					// is compared with the current choice and the inner loop stops, so each target
					// is weighed at most once.
					foreach (ServerGroup subtarget in DataAccess.ServerGroup.Enumerate(target))
					{
						if (subtarget.Type == type &&
							DataAccess.Machine.EnumerateRunning(subtarget).Count > 0)
						{
							if (maingr == null)
							{
								maingr = target;
								break;
							}
							else if (target.Priority > maingr.Priority)
							{
								maingr = target;
								break;
							}
							else
							{
								break;
							}
						}
					}
				}
			}
			return maingr;
		}

		/// <summary>
		/// 物理マシン移動
		/// </summary>
		[APIAttribute(Outline = "MoveFromGroupToManaged")]
		public string RemoveVMByPath(string serverGroupPath, string vmName)
		{
			string result = string.Empty;
			result = (string)TryInvokeOperators(delegate()
			{
				Logger.DebugLogging(DLevel.WRITELOG, "GroupName : " + serverGroupPath);
				Logger.DebugLogging(DLevel.WRITELOG, "vmName : " + vmName);

				// Event作成
				UniversalConnectorEvent UCEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
				EventBase[] events = { UCEvent };

				Logger.DebugLogging(DLevel.WRITELOG, "serverGroupPath : " + serverGroupPath);
				// ServerGroup の取得
				ServerGroup group = CheckGroupByPath(serverGroupPath, vmName, "GroupName", "HostName");

				// 物理マシンへ以降なら、振り分け直し
				// サブグループが指定された時も、優先度順に所属させる
				if (group.Type == ServerGroupType.General)
				{
					group = GetGeneralGroup(group, ServerGroupType.VM);
					if (group == null)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageInsufficientServer,
						"HostName");
					}
				}
				else	// そうでないとき
				{
					CheckVMGroup(group);
				}

				// Machine の取得
				Machine machine = null;
				if (!string.IsNullOrEmpty(vmName))
				{
					Logger.DebugLogging(DLevel.WRITELOG, "vmName : " + vmName);

					// The machine is looked up in the resolved group, which may differ from the
					// requested path when that path named a general group.
					machine = CheckMachineByPath(group, vmName);
					// 仮想かチェック、 仮想でなければ、エラー
					if ((machine.Type & MachineType.VM) != MachineType.VM)
					{
						throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotVM,
								"HostName");
					}
				}

				// ログ出力用の文字列作成
				string Log = "";
				if (machine == null)
				{
					Log = string.Format(CultureInfo.CurrentCulture, "Group is {0}",
					serverGroupPath);
				}
				else
				{
					Log = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Group is {1}",
					machine.Name, serverGroupPath);
				}

				// 物理マシン移動 情報ログ　入力
				Logger.DebugLogging(DLevel.WRITELOG, string.Format(CultureInfo.CurrentCulture, "ActionOrder.MoveFromGroupToManaged: {0}", Log));
				ManagementLog.InformationLog(UCEvent.ID, EventHistoryLevel.Normal,
					string.Format(CultureInfo.CurrentCulture, "{0} ({1})",
						(UCEvent.EventHistory != null) ? UCEvent.EventHistory.Message : "", Log));

				// Job の作成
				Job job = ActionOrder.MoveFromGroupToPool(Guid.Empty, events, false,
				group, machine, false, false, false, false,
				ModifyMachineType.Physical | ModifyMachineType.VM);

				Logger.DebugLogging(DLevel.WRITELOG, "JobId : " + job.JobId);
				return job.JobId;
			});
			return result;
		}

		#endregion	// 仮想サーバ制御
	}
}
