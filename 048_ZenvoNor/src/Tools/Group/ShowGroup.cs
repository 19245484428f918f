/*
 * Prints server-group information to the console as a command-line tool, reading all data through
 * Context.Instance.Proxy. ParseParams validates the arguments and sets the display flags, the
 * model filter list and the target group path. Invoke depends on those fields, so parsing has to
 * happen first. Invoke picks the starting tree nodes, then calls ShowGroupInfo, ShowMachine and
 * ShowModel for each one, and walks the subgroups of categories with SearchGroup. The display
 * helpers write bracketed sections such as [Property], [VLAN], [LB], [OS], [Software], [HOST-n]
 * and [Model-n], and log the group's non-public fields at debug level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Group
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using LoadBalancerGroup = ZenvoNor.Model.LoadBalancerGroup;
    using Manager = ZenvoNor.Model.Manager;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using Policy = ZenvoNor.Model.Policy;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using Utility = ZenvoNor.Tools.Util.Utility;
	/// <summary>
	/// グループ情報を表示するクラス。
	/// Class to display group information. 
	/// </summary>
	[Command("show group", Help = "COMMANDShowGroup", Description = "TargetShowGroup")]
	[Command("ls group", Alias = "show group")]
	[Command("showgroup", Alias = "show group")]
	[Command("lsgroup", Alias = "show group")]
	[CommandConstants(MinParamNumber = 1, Options = new string[] { "-group", "-model", "-path" })]
	class ShowGroup : CommandBase
	{
		// Model names given with -model, used by ShowModel as a filter. An empty list means every
		// model is shown. ShowModel removes names from it while looping and restores a copy at the
		// end, so every general group sees the same filter.
		List<string> modelList = new List<string>();
		// The single positional argument. It stays null when omitted, which ParseParams allows
		// only together with -path. Invoke treats "/" as a request for the root-level nodes.
		private string groupPath;
		// With no option all three of showGroup, showModel and showMachine stay true, so
		// properties, machines and models are all printed. Each option switches some of them off.
		private bool showGroup = true;
		private bool showModel = true;
		private bool showMachine = true;
		// When true, ShowGroupInfo prints only the bare path, with its first two characters
		// removed. The other sections are already disabled by -path.
		private bool showPath = false;

		/// <summary>
		/// コマンドのパラメータをチェック・パースするメソッド。 <br />
		/// Check and parse parameters of commands.
		/// </summary>
		/// <param name="args">操作するオプションパラメーター<br />Option parameters to be operated</param>
		/// <returns>パラメータのチェック・パース処理の結果。<br />Result of processing for parameter check and parse</returns>
		/// <seealso cref="CommandBase.ParseParams"/>
		protected override bool ParseParams(string[] args)
		{
			// More than one positional argument is an error. The zero-argument case is decided
			// after the options are read, because it depends on -path.
			if (CommandParams.Length > 1)
			{
				ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "GroupName");
				return false;
			}

			// Each conflicting pair is checked from both sides. Only the option met first in the
			// key order reports the error, because the method returns at once.
			foreach (string param in OptionParamTable.Keys)
			{
				switch (param)
				{
					// -group keeps only the group's own sections: machine and model listings are
					// turned off.
					case "-group":
						if (OptionParamTable.ContainsKey("-model"))
						{
							ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-group", "-model");
							return false;
						}
						showMachine = false;
						showModel = false;
						break;
					// -model leaves only the path header and the model sections. The given names
					// are appended to the filter list.
					case "-model":
						if (OptionParamTable.ContainsKey("-group"))
						{
							ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-model", "-group");
							return false;
						}
						showGroup = false;
						showMachine = false;
						modelList.AddRange(OptionParamTable["-model"]);
						break;
					// -path cannot be combined with either other option and turns off every detail
					// section, leaving only path lines.
					case "-path":
						if (OptionParamTable.ContainsKey("-group"))
						{
							ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-path", "-group");
							return false;
						}
						if (OptionParamTable.ContainsKey("-model"))
						{
							ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-path", "-model");
							return false;
						}
						showPath = true;
						showGroup = false;
						showMachine = false;
						showModel = false;
						break;
					// Any other key is reported with its name and parsing fails.
					default:
						ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, "Parameter", param);
						return false;
				}
			}

			// グループ名が省略された場合
			// -pathスイッチが指定されていない場合、エラー
			if (CommandParams.Length == 0)
			{
				// A missing group name is allowed only with -path. Invoke then lists the top
				// nodes, because groupPath stays null.
				if (!showPath)
				{
					ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "GroupName");
					return false;
				}
				return true;
			}

			// グループ名が指定された場合
			groupPath = CommandParams[0];
			return true;
		}

		/// <summary>
		/// コマンドを実行するメソッド。 <br />
		/// Method to execute commands.
		/// </summary>
		/// <returns>コマンドの処理結果。<br />Result of command processing</returns>
		/// <seealso cref="CommandBase.Invoke"/>
		protected override string Invoke()
		{
			// Starting nodes for the display loop. It is filled in one of three ways depending on
			// groupPath.
			List<TreeNodeItem> targetItemList = new List<TreeNodeItem>();
			int number;
			// ルート直下の情報を表示する
			if (groupPath == "/")
			{
				// For "/", every group-view node is scanned and only those with an empty ParentId
				// are kept, i.e. the roots.
				foreach (TreeNodeItem nodeItem in Context.Instance.Proxy.EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType.GroupView))
				{
					if (nodeItem.ParentId == Guid.Empty)
					{
						targetItemList.Add(nodeItem);
					}
				}
			}
				// パスの指定が省略された場合
			else if (groupPath == null)
			{
				// Only reachable with -path and no name. The proxy supplies the top-level nodes
				// directly.
				targetItemList.AddRange(Context.Instance.Proxy.EnumerateTreeNodeItemTop(ZenvoNor.DataAccess.ViewType.GroupView));
			}
			else
			{
				// Resolves the slash-separated path to a single node. An unknown path throws
				// ArgumentException naming the path.
				TreeNodeItem item = Utility.GetTargetTreeNodeItem(ZenvoNor.DataAccess.ViewType.GroupView, groupPath, out number);
				if (item == null)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "GroupName", groupPath));
				}
				targetItemList.Add(item);
				// Only category and general groups can be the target. Any other node type throws
				// with its type in the message.
				if (targetItemList.ToArray()[0].GroupType != ServerGroupType.Category
					&& targetItemList.ToArray()[0].GroupType != ServerGroupType.General)
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", targetItemList.ToArray()[0].GroupType));
				}
			}

			foreach (TreeNodeItem nodeItem in targetItemList)
			{
				// A category prints its own info and is then walked recursively, but only when a
				// path was given. For the null-path listing only the top nodes themselves are
				// printed.
				if (nodeItem.GroupType == ServerGroupType.Category)
				{
					ShowGroupInfo(Context.Instance.Proxy.QueryGroup(nodeItem.Guid));
					if (groupPath != null)
					{
						SearchGroup(nodeItem.Guid);
					}
				}
				// General groups print their info, then machines and models as the flags allow.
				// Each section fetches the group again with QueryGroup.
				if (nodeItem.GroupType == ServerGroupType.General)
				{
					ShowGroupInfo(Context.Instance.Proxy.QueryGroup(nodeItem.Guid));
				}
				if (showMachine && nodeItem.GroupType == ServerGroupType.General)
				{
					ShowMachine(Context.Instance.Proxy.QueryGroup(nodeItem.Guid));
				}
				if (showModel && nodeItem.GroupType == ServerGroupType.General)
				{
					ShowModel(Context.Instance.Proxy.QueryGroup(nodeItem.Guid));
				}
			}
			// All output is written directly to the console, so there is no result string to
			// return.
			return null;
		}

		/// <summary>
		/// パラメーターの指定のパーサです。<para />
		/// Parameters of parser's.
		/// </summary>
		/// <param name="param">コマンドラインからの入力値<para />Of inputted value from command line</param>
		/// <param name="index">コマンドラインから想定外の略式の入力チェック<para />Of unexpected of abbreviated form input check from command line</param>
		/// <param name="list">ショーパラメータのリスト<para />List of show parameters</param>
		/// <returns>入力が不正な場合は false, そうでない場合は true。<br />False in the case of illegal input, otherwise true.</returns>
		private bool GetShowParameter(string[] param, ref int index, List<string> list)
		{
			// Collects the values that follow the option at index, stopping at the next token that
			// starts with "-". Each value is lowercased and duplicates are rejected. index is left
			// on the last value consumed so the caller's loop step lands on the next token.
			// Example: for {"-model","a","b","-path"} with index 0, "a" and "b" are added and
			// index ends at 2.
			if (list == null)
			{
				return false;
			}
			index++;
			while (index < param.Length)
			{
				if (param[index].Substring(0, 1) == "-")
				{
					break;
				}
				if (!CheckDuplicate(list, param[index]))
				{
					return false;
				}
				list.Add(param[index].ToLower(CultureInfo.CurrentCulture));
				index++;
			}
			index--;
			return true;
		}
		/// <summary>
		/// 指定した名称が重複しているかチェックします。 <para />
		/// Checks whether the specified name is duplicated.
		/// </summary>
		/// <param name="list">チェック対象のリスト <para />List of check</param>
		/// <param name="name">チェック対象の名称<para />Name of check</param>
		/// <returns>指定した名称が重複している場合は false, そうでない場合は true。<br />False if the specified name is duplicated, otherwise true.</returns>
		private bool CheckDuplicate(List<string> list, string name)
		{
			// The comparison is case-insensitive only because the list holds lowercased names and
			// the candidate is lowercased too. On a match the error text is set for the caller.
			if (list.Contains(name.ToLower(CultureInfo.CurrentCulture)))
			{
				ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", name);
				return false;
			}
			return true;
		}

		/// <summary>
		/// グループを検索して表示します。 <para />
		/// Search and displays group.
		/// </summary>
		/// <param name="groupId">グループID <para />Group ID</param>
		private void SearchGroup(Guid groupId)
		{
			// Depth-first walk. A category is printed before its children, but a general group is
			// printed after its own subgroups. Subgroups of other types print nothing themselves
			// but are still descended into.
			foreach (ServerGroup group in Context.Instance.Proxy.EnumerateSubgroup(groupId))
			{
				if (group.Type == ServerGroupType.Category)
				{
					ShowGroupInfo(group);
				}
				SearchGroup(group.Identifier);
				if (group.Type == ServerGroupType.General)
				{
					ShowGroupInfo(group);
				}
				if (showMachine && group.Type == ServerGroupType.General)
				{
					ShowMachine(group);
				}
				if (showModel && group.Type == ServerGroupType.General)
				{
					ShowModel(group);
				}
			}
		}

		#region ShowGroup
		/// <summary>
		/// グループ情報を表示します。 <para />
		/// Displays group information.
		/// </summary>
		/// <param name="group">グループ<para />Group</param>
		private void ShowGroupInfo(ServerGroup group)
		{
			// A null group is skipped without output.
			if (group == null)
			{
				return;
			}

			// This local shadows the groupPath field. It is the full path from the proxy with
			// backslashes turned into forward slashes before printing.
			string groupPath = Context.Instance.Proxy.GetGroupFullPath(group.Identifier);
			if (!string.IsNullOrEmpty(groupPath))
			{
				if (showPath)
				{
					Console.WriteLine(groupPath.Replace('\\', '/').Remove(0, 2));
				}
				else
				{
					Console.WriteLine("*operation:" + groupPath.Replace('\\', '/'));
				}
			}
			else
			{
				// An empty path is only logged, and the property sections below still run.
				Logger.DebugLogging("Failed in take of the path. " + group.Name);
			}
			// With -model or -path only the path line above is printed here.
			if (!showGroup)
			{
				return;
			}
			ShowGroupProperty(group);
			// A category shows just [Property]. Network, LB, OS and software sections apply to
			// general groups only.
			if (group.Type == ServerGroupType.Category)
			{
				return;
			}

			ShowNetworkSettingProperty(group);
			ShowLBSettingProperty(group);
			ShowOSSettingProperty(group);
			ShowSoftwareProperty(group);

			Logger.DebugLogging("---------- ");
			// Debug dump through reflection of the non-public instance fields visible on the
			// group's runtime type. It does not reach the console.
			foreach (FieldInfo fieldInfo in group.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
			{
				Logger.DebugLogging(fieldInfo.Name + " : " + fieldInfo.GetValue(group));
			}
		}

		/// <summary>
		/// マシンを表示します。 <para />
		/// Display machine.
		/// </summary>
		/// <param name="group">グループ<para />Group</param>
		private void ShowMachine(ServerGroup group)
		{
			if (group == null)
			{
				return;
			}
			// First block: the hosts defined for the group, numbered [HOST-1], [HOST-2] and so on,
			// in a number format chosen by ShowUtility from the total count.
			List<ServerDefinition> serverDefLst = new List<ServerDefinition>(Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(group.Identifier));
			string hostFormat = ShowUtility.GetShowLengthFormat(serverDefLst.Count);
			int hostCount = 1;
			foreach (ServerDefinition serverDef in serverDefLst)
			{
				Console.WriteLine("[HOST-" + string.Format(hostFormat, hostCount) + "]");
				MachineDetail machineDetail = null;
				// A host with no machine assigned prints blank status, power, address, resource
				// and model values.
				if (serverDef.MachineId != Guid.Empty)
				{
					machineDetail = Context.Instance.Proxy.GetMachineDetailByMachineId(serverDef.MachineId);
				}
				string modelName = GetModelName(machineDetail);
				Console.WriteLine("  Host Name            : " + serverDef.HostName);
				Console.WriteLine("  Status               : " + (machineDetail != null ? machineDetail.Machine.ExecuteStatus.ToString() : string.Empty));
				Console.WriteLine("  Power                : " + (machineDetail != null ? machineDetail.Machine.PowerStatus.ToString() : string.Empty));
				// Blank when either the machine detail or its IP address is null.
				Console.WriteLine("  IP Address           : " + (machineDetail != null ? machineDetail.IpAddress != null ? machineDetail.IpAddress.ToString() : string.Empty : string.Empty));
				Console.WriteLine("  Resource             : " + (machineDetail != null ? machineDetail.Machine.Name : string.Empty));
				Console.WriteLine("  Model                : " + modelName);
				hostCount++;
			}

			// Second block: the machines in the group's pool, numbered separately from the hosts.
			List<MachineDetail> poolMachineDetailLst = new List<MachineDetail>(Context.Instance.Proxy.EnumeratePoolMachineDetailByServerGroupId(group.Identifier, Guid.Empty));
			string poolFormat = ShowUtility.GetShowLengthFormat(poolMachineDetailLst.Count);
			int poolCount = 1;
			foreach (MachineDetail machineDetail in poolMachineDetailLst)
			{
				string modelName = GetModelName(machineDetail);
				Console.WriteLine("[GroupPool-" + string.Format(poolFormat, poolCount) + "]");
				Console.WriteLine("  Resource Name        : " + machineDetail.Machine.Name);
				Console.WriteLine("  Status               : " + machineDetail.Machine.ExecuteStatus.ToString());
				Console.WriteLine("  Power                : " + machineDetail.Machine.PowerStatus.ToString());
				// Removes the text "Unknown, " wherever the enum's string contains it, so only the
				// remaining names are shown.
				Console.WriteLine("  Type                 : " + machineDetail.Machine.Type.ToString().Replace("Unknown, ", ""));
				Console.WriteLine("  MAC Address          : " + machineDetail.Address);
				// Shows "Running" when the machine's RunningStatus is On. Otherwise it shows
				// "Shared" when the machine belongs to more than one pool group, or blank.
				// Example: a stopped machine found in two pool groups shows "Shared".
				Console.WriteLine("  Shared               : " + (machineDetail.Machine.RunningStatus == RunningStatus.On  ? "Running" : new List<ServerGroup>(Context.Instance.Proxy.EnumeratePoolGroupByMachineId(machineDetail.Machine.Identifier)).Count > 1 ? "Shared" : string.Empty));
				Console.WriteLine("  Model                : " + modelName);
				poolCount++;
			}

			Logger.DebugLogging("---------- ");
			foreach (FieldInfo fieldInfo in group.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
			{
				Logger.DebugLogging(fieldInfo.Name + " : " + fieldInfo.GetValue(group));
			}
		}

		/// <summary>
		/// Model名称を取得する。 <br />
		/// Get "Model name".
		/// </summary>
		/// <param name="machineDetail">マシン詳細 - Machine Detail</param>
		/// <returns>
		/// Model名称 - Model name
		/// </returns>
		private static string GetModelName(MachineDetail machineDetail)
		{
			// Returns blank for a null detail, for a container subtype, or for an empty group
			// name. Otherwise it returns the machine's ServerGroupName.
			if (machineDetail != null
				&& machineDetail.ServerGroupSubType != ServerGroupSubType.Container
				&& !string.IsNullOrEmpty(machineDetail.ServerGroupName))
			{
				return machineDetail.ServerGroupName;
			}
			return string.Empty;
		}

		/// <summary>
		/// Modelを表示します。<para />
		/// Display the Model.
		/// </summary>
		/// <param name="group">グループ<para />Group</param>
		private void ShowModel(ServerGroup group)
		{
			if (group == null)
			{
				return;
			}
			// Copy kept because the loop below removes matched names from modelList. The field is
			// restored from it at the end.
			List<string> tempModelList = new List<string>(modelList);

			// 引数が0の場合は、全て表示する
			bool all = modelList.Count == 0 ? true : false;

			ServerGroupCollection serverGroupCollection = Context.Instance.Proxy.EnumerateSubgroup(group.Identifier);
			// Models are listed in culture-aware, case-insensitive name order.
			if (serverGroupCollection.Count > 1)
			{
				serverGroupCollection.Sort(
				delegate(ServerGroup comp1, ServerGroup comp2)
				{
					return string.Compare(comp1.Name, comp2.Name, StringComparison.CurrentCultureIgnoreCase);
				});
			}

			// The number width comes from the full subgroup count, including containers that are
			// skipped below.
			string formatStr = ShowUtility.GetShowLengthFormat(serverGroupCollection.Count);
			int count = 1;
			foreach (ServerGroup subGroup in serverGroupCollection)
			{
				// Containers are never listed and do not use up a model number.
				if (subGroup.SubType == ServerGroupSubType.Container)
				{
					continue;
				}

				if (all == false)
				{
					// With a filter, a model is shown only if its name matches an entry, ignoring
					// case.
					if (modelList.Exists(delegate(string modelName)
					{
						return modelName.Equals(subGroup.Name, StringComparison.CurrentCultureIgnoreCase);
					}
					) == false)
					{
						continue;
					}
				}

				// count is read and then incremented, so the first model shown is [Model-1].
				Console.WriteLine("[Model-" + string.Format(formatStr, count++) + "]");
				ShowModelProperty(subGroup, group.Name);
				ShowSoftwareProperty(subGroup);
				ShowVirtualNetworkProperty(subGroup);

				// Drops the matched name in lowercase form. Anything still in the list after the
				// loop is logged as not found.
				if (modelList.Count > 0)
				{
					modelList.Remove(subGroup.Name.ToLower(CultureInfo.CurrentCulture));
				}

				Logger.DebugLogging("---------- ");
				foreach (FieldInfo fieldInfo in subGroup.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
				{
					Logger.DebugLogging(fieldInfo.Name + " : " + fieldInfo.GetValue(subGroup));
				}
			}
			foreach (string item in modelList)
			{
				Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture, Resource.NotFound2, "ModelName", item, "Group"));
			}
			modelList = tempModelList;
		}

		/// <summary>
		/// グループのプロパティを表示します。<para />
		/// Displays a property of group.
		/// </summary>
		/// <param name="group">グループ<para />Group</param>
		private void ShowGroupProperty(ServerGroup group)
		{
			Console.WriteLine("[Property]");
			// For a category this is its own name. For a group it is the parent's name, fetched by
			// id, or blank when there is no parent.
			Console.WriteLine(" Category Name        : " + (group.Type == ServerGroupType.Category ? group.Name : group.ParentGroupId != Guid.Empty ? Context.Instance.Proxy.QueryGroup(group.ParentGroupId).Name : ""));
			if (group.Type != ServerGroupType.Category)
			{
				Console.WriteLine(" Group Name           : " + group.Name);
				// MachineType is the type of the group's default model, or blank when there is
				// none.
				ServerGroup defaultModel = Utility.GetDefaultModel(group);
				Console.WriteLine(" MachineType          : " + (defaultModel != null ? defaultModel.Type.ToString() : string.Empty));				
				Console.WriteLine(" OperatingSystemType  : " + group.OperatingSystemType); 
				Console.WriteLine(" Priority             : " + group.Priority);
				ShowPolicyName(" {0,-20} : {1}", group);
				// PoolRange.GroupOnly prints "Group". Every other value prints "Group and Shared".
				Console.WriteLine(" PoolServerSearchMode : " + (group.PoolServerSearchMode.Equals(PoolRange.GroupOnly) ? "Group" : "Group and Shared"));
			}

			// Extended parameters are printed as key and value, with the key padded to 20
			// characters.
			foreach (string key in group.ExtendedParameters.Keys)
			{
				Console.WriteLine(" {0,-20} : {1}", key, group.ExtendedParameters[key]);
			}

			// Descriptionの改行コードを空白に置き換える
			Console.WriteLine(" Description          : " + (string.IsNullOrEmpty(group.Description) ? "" : group.Description.Replace("\r\n", " ")));
		}

		/// <summary>
		/// ネットワークのプロパティを表示します。 <para />
		/// Displays properties of network.
		/// </summary>
		/// <param name="group">グループ<para />Group</param>
		private static void ShowNetworkSettingProperty(ServerGroup group)
		{
			// Two buckets keyed by ElementType, used only to separate direct VLAN settings from
			// ordinary networks. Settings without a Network are dropped.
			Dictionary<ElementType, List<NetworkSetting>> networkSettingmap = new Dictionary<ElementType, List<NetworkSetting>>();
			networkSettingmap.Add(ElementType.DeviceVlan, new List<NetworkSetting>());
			networkSettingmap.Add(ElementType.Network, new List<NetworkSetting>());
			NetworkSetting[] networkSettings = Context.Instance.Proxy.EnumerateNetworkSettingByGroupId(group.Identifier);
			foreach (NetworkSetting networkSetting in networkSettings)
			{
				if (networkSetting.Network != null)
				{
					if (networkSetting.Network.DirectFlag)
					{
						networkSettingmap[ElementType.DeviceVlan].Add(networkSetting);
					}
					else
					{
						networkSettingmap[ElementType.Network].Add(networkSetting);
					}
				}
			}
			foreach (NetworkSetting item in networkSettingmap[ElementType.DeviceVlan])
			{
				// A VLAN entry is printed only when it has exactly one VLAN definition. All VLANs
				// are printed before the ordinary networks.
				if (item.VlanDefinitions.Count == 1)
				{
					Console.WriteLine("[VLAN]");
					Console.WriteLine(" VLAN Name           : " + item.Network.Name);
					Console.WriteLine(" VLAN ID             : " + item.VlanDefinitions[0].PrimaryId.ToString());
					Console.WriteLine(" Switch Name         : " + item.VlanDefinitions[0].SwitchName);
					Console.WriteLine(" NIC Number          : " + item.NicNumber);
					Console.WriteLine();
				}
			}
			foreach (NetworkSetting item in networkSettingmap[ElementType.Network])
			{
				Console.WriteLine("[Network]");
				Console.WriteLine(" Network Name        : " + item.Network.Name);
				Console.WriteLine(" NIC Number          : " + item.NicNumber);
				Console.WriteLine();
			}
		}

		/// <summary>
		/// LBのプロパティを表示します。 <para />
		/// Displays properties of LB.
		/// </summary>
		/// <param name="group">グループ<para />Group</param>
		private static void ShowLBSettingProperty(ServerGroup group)
		{
			// For every load-balancer group of the server group, only devices of type LoadBalancer
			// are printed. The group's virtual address, protocol and port repeat for each such
			// device.
			foreach (LoadBalancerGroup loadBalancerGroup in Context.Instance.Proxy.EnumerateLoadBalancerGroupByServerGroupId(group.Identifier))
			{
				foreach (NetworkDevice device in Context.Instance.Proxy.EnumerateNetworkDeviceByLoadBalancerGroupId(loadBalancerGroup.Identifier))
				{
					if (device.Type.Equals(NetworkDeviceType.LoadBalancer))
					{
						Console.WriteLine("[LB]");
						Console.WriteLine(" LB Name             : " + device.Name);
						Console.WriteLine(" LB Group Name       : " + loadBalancerGroup.Name);
						Console.WriteLine(" IPAddress           : " + loadBalancerGroup.VirtualIpAddress.ToString());
						Console.WriteLine(" Protocol            : " + loadBalancerGroup.VirtualProtocol);
						Console.WriteLine(" Port                : " + loadBalancerGroup.VirtualPort.ToString(CultureInfo.CurrentCulture.NumberFormat));
					}
				}
			}
		}

		/// <summary>
		/// OSのプロパティを表示します。 <para />
		/// Displays properties of OS.
		/// </summary>
		/// <param name="group">グループ<para />Group</param>
		private static void ShowOSSettingProperty(ServerGroup group)
		{
			// Without a host profile there is no [OS] section at all.
			CustomProfile profile = Context.Instance.Proxy.GetHostProfile(ElementType.ServerGroup, group.Identifier);

			if (profile == null)
			{
				return;
			}
			Console.WriteLine("[OS]");
			if (profile.OsCustomDefinition != null)
			{
				// Workgroup and domain settings share NetworkName. Other domain types print
				// nothing here.
				if (profile.OsCustomDefinition.DomainType == DomainType.WorkGroup)
				{
					Console.WriteLine(" WorkGroup Name       : " + profile.OsCustomDefinition.NetworkName);
				}
				else if (profile.OsCustomDefinition.DomainType == DomainType.Domain)
				{
					Console.WriteLine(" Domain Name          : " + profile.OsCustomDefinition.NetworkName);
					Console.WriteLine(" Domain Account       : " + profile.OsCustomDefinition.DomainAccount);
					// The password itself is never printed, only "Be Set" or blank.
					string pass = string.IsNullOrEmpty(profile.OsCustomDefinition.DomainPassword) ? "" : "Be Set";
					Console.WriteLine(" Domain Password      : " + pass);
				}
			}
			List<NetworkCustomDefinition> nameServerList = new List<NetworkCustomDefinition>();
			// Only DNS and WINS name-server entries are kept for display.
			if (profile.NetworkCustomDefinitions != null && profile.NetworkCustomDefinitions.Count > 0)
			{
				foreach (NetworkCustomDefinition networkCustomDefinition in profile.NetworkCustomDefinitions)
				{
					if (networkCustomDefinition.NameServerType == NameServerType.Dns || networkCustomDefinition.NameServerType == NameServerType.Wins)
					{
						nameServerList.Add(networkCustomDefinition);
					}
				}
			}
			nameServerList.Sort(
			delegate(NetworkCustomDefinition comp1, NetworkCustomDefinition comp2)
			{
				// Orders by NIC number, then by name-server type, using enum and integer
				// differences. Example: WINS on NIC 1 and DNS on NIC 0 print NIC 0 first.
				return comp1.NicNumber != comp2.NicNumber ? comp1.NicNumber - comp2.NicNumber : comp1.NameServerType - comp2.NameServerType;
			});
			foreach (NetworkCustomDefinition networkCustomDefinition in nameServerList)
			{
				if (networkCustomDefinition.NameServerType == NameServerType.Dns || networkCustomDefinition.NameServerType == NameServerType.Wins)
				{
					string firstIpAddress = networkCustomDefinition.PrimaryIpAddress != null ? networkCustomDefinition.PrimaryIpAddress.ToString() : "";
					string secondIpAddress = networkCustomDefinition.SecondaryIpAddress != null ? networkCustomDefinition.SecondaryIpAddress.ToString() : "";
					// A NIC header line precedes every entry, so a NIC with both DNS and WINS
					// appears twice.
					Console.WriteLine("  NIC#" + networkCustomDefinition.NicNumber.ToString(CultureInfo.CurrentCulture.NumberFormat));
					switch (networkCustomDefinition.NameServerType)
					{
						case NameServerType.Dns:
							Console.WriteLine("  Preferred DNS       : " + firstIpAddress);
							Console.WriteLine("  Alternate DNS       : " + secondIpAddress);
							break;
						case NameServerType.Wins:
							Console.WriteLine("  Preferred Wins      : " + firstIpAddress);
							Console.WriteLine("  Alternate Wins      : " + secondIpAddress);
							break;
					}
				}
			}
		}

		/// <summary>
		/// ソフトウェアを表示します。 <para />
		/// Displays software.
		/// </summary>
		/// <param name="group">グループ<para />Group</param>
		private static void ShowSoftwareProperty(ServerGroup group)
		{
			List<SoftwareDetail> softList = new List<SoftwareDetail>();
			SoftwareDetail[] softArray = Context.Instance.Proxy.EnumerateSoftwareDetailByServerGroupId(group.Identifier);
			// A null or empty software list prints nothing.
			if (softArray == null || softArray.Length <= 0)
			{
				return;
			}
			// Distinct matters because enum values that share a number appear more than once in
			// GetValues. Without it the same scenario section would be printed again.
			foreach (ScenarioPoint point in System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Cast<ScenarioPoint>(Enum.GetValues(typeof(ScenarioPoint))))) // each point once (aliases of other versions)
			{
				// One list is reused for every scenario point, so it is cleared before each fill.
				softList.Clear();
				GetShowSoftware(softArray, softList, point);
				if (softList.Count > 0)
				{
					string softPoint = Utility.GetScenarioPointString(point);
					WriteShowSoftware(softList, softPoint);
				}
			}
		}

		/// <summary>
		/// 指定されたソフトリストから指定されたシナリオのソフトリストを取得する
		/// Sofware list of the scenario that is specified from a specified soft list to acquire.
		/// </summary>
		/// <param name="softArray">ソフト配列 <para />Soft array</param>
		/// <param name="softList">ソフトリスト<para />Soft list</param>
		/// <param name="scenarioPoint">取得したシナリオ<para />Acquired scenario</param>
		private static void GetShowSoftware(SoftwareDetail[] softArray, List<SoftwareDetail> softList, ScenarioPoint scenarioPoint)
		{
			foreach (SoftwareDetail item in softArray)
			{
				if (item.ScenarioPoint.Equals(scenarioPoint))
				{
					softList.Add(item);
				}
			}
		}

		/// <summary>
		/// ソフト情報を表示する。 <para />
		/// Displays the soft information.
		/// </summary>
		/// <param name="softList">ソフトリスト<para />Soft list</param>
		/// <param name="softType">ソフトタイプ<para />Software type</param>
		private static void WriteShowSoftware(List<SoftwareDetail> softList, string softType)
		{
			Console.WriteLine("[Software]");
			Console.WriteLine(" Software Point : " + softType);
			softList.Sort(
				delegate(SoftwareDetail comp1, SoftwareDetail comp2)
				{
					// Ascending priority order. List.Sort does not guarantee an order for entries
					// with equal priority.
					return comp1.Priority - comp2.Priority;
				});

			foreach (SoftwareDetail soft in softList)
			{
				Console.WriteLine("   " + soft.Name);
			}
		}

		/// <summary>
		/// モデルのプロパティを表示する。 <para />
		/// Displays a property of model.
		/// </summary>
		/// <param name="subGroup">サブグループ<para />Sub group</param>
		/// <param name="parentName">親Group名<para />Parent Group name</param>
		private static void ShowModelProperty(ServerGroup subGroup, string parentName)
		{
			// 左詰めで30文字表示
			string showFormat = "  {0,-30} : {1}";
			Console.WriteLine(showFormat, "Group Name", parentName);
			Console.WriteLine(showFormat, "Model Name", subGroup.Name);
			// this version's name of a model's type (ToString gives Mono's pick among other versions' spellings: VmGroup, ManagementServer)
			string[] modelTypes = { nameof(ServerGroupType.Physical), nameof(ServerGroupType.VM), nameof(ServerGroupType.VMServer) };
			// Types from Physical to VMServer are mapped by their offset from Physical into
			// modelTypes, so Physical, VM and VMServer print under those names. Any other type
			// falls back to ToString.
			Console.WriteLine(showFormat, "Model Type", subGroup.Type >= ServerGroupType.Physical && subGroup.Type <= ServerGroupType.VMServer
				? modelTypes[subGroup.Type - ServerGroupType.Physical] : subGroup.Type.ToString());
			Console.WriteLine(showFormat, "Priority", subGroup.Priority);
			ShowPolicyName(showFormat, subGroup);
			// Only VM models show a DPM manager address, and it is blank when none is set.
			if (subGroup.Type == ServerGroupType.VM)
			{
				Console.WriteLine(showFormat, "DPM Manager IPAddress", subGroup.DpmManagerIpAddress != null ? subGroup.DpmManagerIpAddress.ToString() : "");
			}
			if (subGroup.Type == ServerGroupType.VMServer)
			{
				// Stays "None" when there is no resource group or no manager. Otherwise it becomes
				// address/name, where the address is HostName, then IpAddress, then Url. Example:
				// HostName "vc01" with resource "DC1" prints "vc01/DC1". A missing resource prints
				// "vc01/Unknown".
				string dataCenterName = "None";
				if (subGroup.ResourceGroupId != Guid.Empty)
				{
					Manager manager = Context.Instance.Proxy.GetVirtualManagerByDataCenterId(subGroup.ResourceGroupId);
					if (manager != null)
					{
						string dataCenterIpAddress = string.IsNullOrEmpty(manager.HostName) == false ? manager.HostName : (manager.IpAddress != null ? manager.IpAddress.ToString() : manager.Url.ToString());
						string dataCenterNameTemp = "Unknown";
						PhysicalGroup group = Context.Instance.Proxy.QueryResource(subGroup.ResourceGroupId);
						if (group != null)
						{
							dataCenterNameTemp = group.Name;
						}
						dataCenterName = string.Format(CultureInfo.CurrentCulture, "{0}/{1}", dataCenterIpAddress, dataCenterNameTemp);
					}
				}
				Console.WriteLine(showFormat, "DataCenter Name", dataCenterName);
			}

			foreach (string key in subGroup.ExtendedParameters.Keys)
			{
				Console.WriteLine(showFormat, key, subGroup.ExtendedParameters[key]);
			}

			// Descriptionの改行コードを空白に置き換える
			Console.WriteLine(showFormat, "Description", (string.IsNullOrEmpty(subGroup.Description) ? "" : subGroup.Description.Replace("\r\n", " ")));
		}

		/// <summary>
		/// 仮想ネットワークのプロパティを表示する。 <para />
		/// Display properties of the virtual network.
		/// </summary>
		/// <param name="subGroup">サブグループ<para />Sub group</param>
		private static void ShowVirtualNetworkProperty(ServerGroup subGroup)
		{
			// Prints one index and name pair per virtual network definition of the model.
			VirtualNetworkDefinition[] virutalNetworkDefs = Context.Instance.Proxy.GetVirtualNetworkDefinition(subGroup.Identifier).ToArray();
			foreach (VirtualNetworkDefinition virutalNetwork in virutalNetworkDefs)
			{
				Console.WriteLine("  NicIndex           : " + virutalNetwork.NicIndex);
				Console.WriteLine("  VirtualNetworkName : " + virutalNetwork.VirtualNetworkName);
			}
		}

		/// <summary>
		/// ポリシー名称を表示する。 <para />
		/// Displays the policy name.
		/// </summary>
		/// <param name="format">表示フォーマット<para />Display format</param>
		/// <param name="serverGroup">サーバーグループ<para />Server group</param>
		private static void ShowPolicyName(string format, ServerGroup serverGroup)
		{
			PolicyCollection policyCollection = Context.Instance.Proxy.EnumeratePolicyOfGroup(serverGroup.Identifier);

			// The HigherPolicy line appears only for model types. format must take two
			// placeholders, label and value.
			if (Utility.IsModel(serverGroup.Type))
			{
				Console.WriteLine(format, "HigherPolicy", Utility.ConvertToOnOrOff(serverGroup.UseHigherPolicy));
			}
			// Policies are labeled "Policy Name#1", "Policy Name#2" and so on, in the order the
			// proxy returns them.
			int i = 1;
			foreach (Policy policy in policyCollection)
			{
				string policyName = string.Format("{0}#{1}", "Policy Name", i++);
				Console.WriteLine(format, policyName, policy.Name);
			}
		}
		#endregion
	}
}
