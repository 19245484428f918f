/*
 * Implements the "vmop set-rule" command, which checks its arguments and then records one VM
 * placement restriction through the proxy. ParseParams must run first, because it sets the
 * restriction type, the option flags and the priority in instance fields that Invoke then reads.
 * Invoke resolves a VM server group, a source and an optional target through GetItemId; the source
 * and target can each be a host path or a parenthesised restriction group name. GetItemId uses
 * GetHostId, GetTargetPath and SearchHostId to find hosts and GetRestrictionGroup to find group
 * names, and IsTargetModel checks what kind of group a found host belongs to.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;

using System.Text.RegularExpressions;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.Tools.VM
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
	/// SetPlacementRestrictionAPIを呼び出し、VM配置規約を設定する。
    /// </summary>
    [Command("vmop set-rule", Help = "COMMANDSetPlacementRestriction", Description = "TargetSetPlacementRestriction")]
    [CommandConstants(
       MinParamNumber = 3,
	   MaxParamNumber = 9,
       Options = new string[] { "-type", "-o", "-priority" })]
    class SetPlacementRestriction : CommandBase
    {
		// Matches a whole argument wrapped in parentheses with no whitespace, such as "(web)", and
		// captures the inner text as groupname. This is how a restriction group is told apart from
		// a host name.
		private const string groupFormat = @"^\((?<groupname>\S*)\)$";
		private const string groupKey = "groupname";
		// Shared by all instances; GetItemId uses it to detect a group name and
		// GetRestrictionGroupName uses it to extract one.
		private static Regex regex = new Regex(groupFormat);
		// Pinned stays in effect when -type is absent, so a call without -type needs three
		// positional parameters.
		private RestrictionType type = RestrictionType.Pinned;
		// Starts at the enum's zero value. ParseParams ORs in Force and Weak, and Invoke later ORs
		// in the group bits, so both must run on the same instance in that order.
		private RestrictionFlag flag;
		// Stays 1 unless -priority is given; only Pinned accepts another value, and that value
		// must be 1 through 4.
		private int priority = 1;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetPlacementRestriction()
            : base()
        {
		}

		/// <summary>
		/// 入力されたコマンドパラメーターが正しいかを判断する。
		/// </summary>
		/// <param name="args">入力されたコマンドパラメータ</param>
		/// <returns>処理結果</returns>
		protected override bool ParseParams(string[] args)
		{
			// Option以外のコマンドパラメーター数をチェック
			if ((CommandParams.Length < 2) || (CommandParams.Length > 3))
            {
                ParameterCheckErrorString =
                    string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                    Resource.ParameterNumberError);
                return false;
            }

			// Optionをチェック
			// -type [Restriction type] のチェック
			if (OptionParamTable.ContainsKey("-type"))
			{
				// -type takes exactly one value, and the match below ignores case, so "EQ" and
				// "eq" both give Equal.
				if (OptionParamTable["-type"].Length != 1)
				{
					ParameterCheckErrorString =
						string.Format(
							System.Globalization.CultureInfo.CurrentCulture,
							Resource.IllegalValueError, "Parameter", "-type");
					return false;
				}
				switch (OptionParamTable["-type"][0].ToLower())
                {
				case "pinned":
					type = RestrictionType.Pinned;
					break;
				case "refused":
					type = RestrictionType.Refused;
					break;
				case "eq":
					type = RestrictionType.Equal;
					break;
				case "ne":
					type = RestrictionType.NotEqual;
					break;
				case "hold":
					type = RestrictionType.Hold;
					break;
				default:
					ParameterCheckErrorString =
						string.Format(
							System.Globalization.CultureInfo.CurrentCulture,
							Resource.InvalidValueError,
							"-type", OptionParamTable["-type"][0]);
					return false;
				}
			}

			// オプションパラメータの整合性チェック
			switch (type)
			{
			// Pinned and Refused need a group, a host and another host. Equal, NotEqual and Hold
			// take only a group and a host, so Invoke leaves the target empty for them.
			case RestrictionType.Pinned:
			case RestrictionType.Refused:
				if (CommandParams.Length != 3)
				{
					ParameterCheckErrorString =
						string.Format(System.Globalization.CultureInfo.CurrentCulture,
										Resource.ParameterNumberError);
					return false;
				}
				break;
			case RestrictionType.Equal:
			case RestrictionType.NotEqual:
			case RestrictionType.Hold:
				if (CommandParams.Length != 2)
				{
					ParameterCheckErrorString =
						string.Format(System.Globalization.CultureInfo.CurrentCulture,
										Resource.ParameterNumberError);
					return false;
				}
				break;
			}

			// -o [option] のチェック
			if (OptionParamTable.ContainsKey("-o"))
			{
				// -o is rejected for every type except Pinned, including Pinned when it comes from
				// the default.
				if (type != RestrictionType.Pinned)
				{
					ParameterCheckErrorString =
						string.Format(
							System.Globalization.CultureInfo.CurrentCulture,
							Resource.InvalidValueError, "Parameter", "-o");
					return false;
				}
				if (OptionParamTable["-o"].Length < 1)
				{
					ParameterCheckErrorString =
						string.Format(
							System.Globalization.CultureInfo.CurrentCulture,
							Resource.IllegalValueError, "Parameter", "-o");
					return false;
				}
				// Every value is checked, and each one ORs its bit into flag, so "-o force weak"
				// sets both.
				for (int i = 0; i < OptionParamTable["-o"].Length; i++)
				{
					switch (OptionParamTable["-o"][i].ToLower())
					{
						case "force":
							flag |= RestrictionFlag.Force;
							break;
						case "weak":
							flag |= RestrictionFlag.Weak;
							break;
						default:
							ParameterCheckErrorString =
								string.Format(
									System.Globalization.CultureInfo.CurrentCulture,
									Resource.InvalidValueError, "-o", OptionParamTable["-o"][i]);
							return false;
					}
				}
			}

			// -priority [priority] のチェック
			if (OptionParamTable.ContainsKey("-priority"))
			{
				if (type != RestrictionType.Pinned)
				{
					ParameterCheckErrorString =
						string.Format(
							System.Globalization.CultureInfo.CurrentCulture,
							Resource.InvalidValueError, "Parameter", "-priority");
					return false;
				}
				if (OptionParamTable["-priority"].Length != 1)
				{
					ParameterCheckErrorString =
						string.Format(System.Globalization.CultureInfo.CurrentCulture,
							Resource.IllegalValueError, "Parameter", "-priority");
					return false;
				}
				// Any parse failure, such as non-numeric text or overflow, is reported as an
				// illegal value instead of being thrown.
				try
				{
					this.priority = int.Parse(OptionParamTable["-priority"][0]);
				}
				catch
				{
					ParameterCheckErrorString =
						string.Format(
							System.Globalization.CultureInfo.CurrentCulture,
							Resource.IllegalValueError, "Parameter", "-priority");
					return false;
				}
				// The allowed range is 1 to 4 inclusive, so 0 and 5 are both rejected.
				if (priority < 1 || 4 < priority)
				{
					ParameterCheckErrorString =
						string.Format(
							System.Globalization.CultureInfo.CurrentCulture,
						Resource.IllegalValueError, "Parameter", "-priority");
					return false;
				}
			}
			return true;
		}
        /// <summary>
		/// パラメーターチェック成功後、VM配置規約を設定する。
        /// </summary>
        /// <returns>実行結果。エラーがなければnullとなる。</returns>
		protected override string Invoke()
		{
			// Slashes become backslashes so a group path can be typed with either separator.
			string groupName = CommandParams[0].Replace('/','\\');
			string host = CommandParams[1];
			// Null when only two parameters were given, which ParseParams allows only for Equal,
			// NotEqual and Hold.
			string otherHost = CommandParams.Length < 3 ? null : CommandParams[2];

			// All group-view nodes are fetched once and passed to every lookup below.
			TreeNodeItem[] holderItems = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView);

			// setコマンドの起点としては仮想マシンサーバーを指すグループを指定する必要がある。
			TreeNodeItem model = VmOperationUtility.GetModelNode(holderItems, ServerGroupType.VMServer, groupName);
			Guid groupId = model.Guid;
			
			bool isSrcGroup = false;
			// The source is resolved with no running ID. A host is therefore looked up by path
			// from the root, and a fallback group name is searched among server restriction
			// groups.
			Guid sourceId = GetItemId(holderItems, Guid.Empty, host, out isSrcGroup);
			if (sourceId == Guid.Empty)
			{
				throw new ArgumentException(
                    string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotFound, "SourceName", host));
			}
			// A single source host must belong to a VM group, and Equal cannot take a single host
			// as its source; either case throws TypeError.
			if (!isSrcGroup)
			{
				ServerGroup group = Context.Instance.Proxy.GetGroupByServerDefinitionId(sourceId);
                Guid groupOwnerId = group.Identifier;
				if (!IsTargetModel(groupOwnerId, ServerGroupType.VM, holderItems) ||
					type == RestrictionType.Equal)
				{
					throw new ArgumentException(
						string.Format(
							System.Globalization.CultureInfo.CurrentCulture,
							Resource.TypeError, "SourceName", host));
				}
			}

			Guid targetId = Guid.Empty;
			bool isDstGroup = false;
			// Without a third parameter the target stays empty and is not flagged as a group.
			if (otherHost == null)
			{
				// type為Equal or Not-Equal 但し、Currentは設定不可
				targetId = Guid.Empty;
				isDstGroup = false;
			}
			else
			{				
				// Passing groupId means a bare host name is searched among the servers of that
				// group's parent group, and a fallback group name is searched among VM restriction
				// groups under groupId.
				targetId = GetItemId(holderItems, groupId, otherHost, out isDstGroup);
				if (targetId == Guid.Empty)
				{
                    throw new ArgumentException(
                        string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotFound, "TargetName", otherHost));
				}
				// A single target host must belong to a VM server group.
				if (!isDstGroup)
				{
					ServerGroup group = Context.Instance.Proxy.GetGroupByServerDefinitionId(targetId);
                    Guid groupOwnerId = group.Identifier;
					if (!IsTargetModel(groupOwnerId, ServerGroupType.VMServer, holderItems))
					{
						throw new ArgumentException(
                            string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.TypeError, "TargetName", otherHost));
					}
				}
			}
			PlacementRestriction restriction = new PlacementRestriction();
			
			// These bits mark SourceId and TargetId as restriction group IDs rather than host IDs.
			if (isSrcGroup) { flag |= RestrictionFlag.SourceIsGroup; }
			if (isDstGroup) { flag |= RestrictionFlag.TargetIsGroup; }

			restriction.Identifier = Guid.Empty;
			restriction.GroupId = groupId;
			restriction.SourceId = sourceId;
			restriction.TargetId = targetId;
			restriction.Type = this.type;
			restriction.Flag = this.flag;
            restriction.Priority = this.priority;

			Context.Instance.Proxy.SetPlacementRestriction(restriction);

			return null;
		}

		// Resolves name to a host ID or a restriction group ID and reports which one through
		// isGroup. For example, "(web)" is flagged as a group at once. A plain "host1" that
		// matches no host falls through to the group search and also ends with isGroup true, with
		// the ID left empty if no group matches.
		internal static Guid GetItemId(TreeNodeItem[] treeNode, Guid runningId, string name, out bool isGroup)
		{
			isGroup = false;
			// 取得対象ノード名がnullの場合は何もせずにリターンする。
			if (name == null)
			{
				return Guid.Empty;
			}
			string inputName = name.Replace('/','\\');
            string[] nameItem = inputName.Split('\\');
            // Only a single segment can be a group name, so "a\(web)" is always treated as a host
            // path.
            if (nameItem.Length == 1)
            {
                isGroup = regex.IsMatch(name);
            }
            else
            {
                isGroup = false;
            }

            Guid id = Guid.Empty;
			if (!isGroup)
			{
				// A path with several segments ignores runningId and is resolved from the root
				// through GetHostId.
				if (runningId != Guid.Empty && nameItem.Length == 1)
				{
					Guid ownerId = Context.Instance.Proxy.GetParentGroup(runningId).Identifier;
					ServerDefinitionCollection hostColl = Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(ownerId);
					id = SearchHostId(nameItem[0], hostColl.ToList());
				}
				else
				{
					id = GetHostId(nameItem, treeNode);
				}
            }
            if (isGroup || id == Guid.Empty)
            {
                // With no running ID, server restriction groups are searched; otherwise virtual machine
                // groups under runningId are searched.
                RestrictionGroup group = GetRestrictionGroup(runningId, runningId == Guid.Empty ? RestrictionGroupType.Server : RestrictionGroupType.VirtualMachine, name);
                if (group != null)
                {
                    id = group.Identifier;
                }
                // Set even when no group was found; callers check the returned ID against
                // Guid.Empty before using isGroup.
                isGroup = true;
            }
            return id;
		}

        // Strips the parentheses from "(web)" to give "web". A name without them, such as a host
        // name that fell back to the group search, is returned unchanged.
        private static string GetRestrictionGroupName(string inputName)
        {
            if (!regex.IsMatch(inputName))
            {
                return inputName;
            }
            Match match = regex.Match(inputName);
            return match.Groups[groupKey].Value;
        }

        // Lists the restriction groups of the given type under parentId and picks the one named by
        // name through VmOperationUtility.SelectRestrictionGroup. The result may be null, and
        // GetItemId checks for that.
        private static RestrictionGroup GetRestrictionGroup(Guid parentId, RestrictionGroupType type, string name)
        {
            string groupName = GetRestrictionGroupName(name);
			RestrictionGroup result =
				VmOperationUtility.SelectRestrictionGroup(
					Context.Instance.Proxy.EnumerateRestrictionGroup(parentId, type),
					groupName);
			return result;
        }

		/// <summary>
		/// 引数に渡されたホスト名なしのフルパスの、末端のノードを探して返却します
		/// </summary>
		/// <param name="fullPath">フルパス(ホスト名不含)を表す配列</param>
		/// <param name="treeNodeItem">全ツリーノード</param>
		/// <returns>末端（最も下位）のノード</returns>
		private static TreeNodeItem GetTargetPath(string[] fullPath, TreeNodeItem[] treeNodeItem)
        {
            // Each segment is searched under the GUID found for the previous one, starting from
            // Guid.Empty at the root. Only the count and node from the last segment remain after
            // the loop, so duplicates are checked at the final level only.
            Guid guid = Guid.Empty;
            int counter = 0;
            TreeNodeItem result = null;
            foreach (string item in fullPath)
            {
                guid = Utility.SearchNode(item, guid, treeNodeItem, out counter, out result);
            }
            if (counter > 1)
            {
                throw new ArgumentException(
                    string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "HostName", result.Name));
            }
            return result;
        }

		// Treats the last segment as the host name and the segments before it as a group path. For
		// example, "a\b\host1" resolves group node a\b and searches host1 among that group's
		// servers, while "host1" alone is searched among all server definitions. A group path that
		// cannot be resolved returns Guid.Empty.
		private static Guid GetHostId(string[] path, TreeNodeItem[] treeNodeAll)
        {
			string lastNode;
			List<ServerDefinition> hostList = null;
            if (path.Length > 1)
            {
                // group路径
				lastNode = path[path.Length - 1];
				string[] pathWithoutLast = new string[path.Length - 1];
                Array.Copy(path, pathWithoutLast, path.Length - 1);
				TreeNodeItem target = GetTargetPath(pathWithoutLast, treeNodeAll);
				if (target == null)
				{
					return Guid.Empty;
				}
				hostList =
					Context.Instance.Proxy.EnumerateServerDefinitionOfGroup(target.Guid).ToList();
			}
			else
			{
				// 根节点
				lastNode = path[0];
				hostList =
					Context.Instance.Proxy.EnumerateServerDefinition().ToList();
			}
			return SearchHostId(lastNode, hostList);
		}

		// Host names are compared ordinally and ignoring case, so "HOST1" matches "host1". No
		// match returns Guid.Empty, and more than one match throws DuplicateSpecify.
		private static Guid SearchHostId(string hostName, List<ServerDefinition> hostList)
		{
			List<ServerDefinition> findResult =
				hostList.FindAll(delegate(ServerDefinition host) {
					return hostName.Equals(host.HostName, StringComparison.OrdinalIgnoreCase);
				});
			// ホスト名検索は必ず１件にならなければならない
			if (findResult == null || findResult.Count == 0)
            {
				return Guid.Empty;
            }
            if (findResult.Count > 1)
            {
                throw new ArgumentException(
					string.Format(
						System.Globalization.CultureInfo.CurrentCulture,
						Resource.DuplicateSpecify,
						"HostName", hostName));
            }
			return findResult[0].Identifier;
		}

        // Judges a group's kind by its first child node if it has one, otherwise by the group's
        // own node, and compares that GroupType with targetModelType. Category and General are
        // refused as target types with TypeError.
        private bool IsTargetModel(Guid ownerId, ServerGroupType targetModelType, TreeNodeItem[] treeNodeAll)
        {
            TreeNodeItem modelNode = null;
            TreeNodeItem owner = null;
            if (targetModelType == ServerGroupType.Category || targetModelType == ServerGroupType.General)
            {
                throw new ArgumentException(
					string.Format(
						System.Globalization.CultureInfo.CurrentCulture,
						Resource.TypeError, "MachineType", targetModelType));
            }
            foreach (TreeNodeItem treeNode in treeNodeAll)
            {
                if (treeNode.Guid == ownerId)
                {
                    owner = treeNode;
                }
                // The loop stops at the first child, so owner may stay unset; it is needed only
                // when the group has no child.
                if (treeNode.ParentId == ownerId)
                {
                    modelNode = treeNode;
                    break;
                }
            }
            if (modelNode == null)
            {
                modelNode = owner;
            }
            return (modelNode.GroupType == targetModelType);
        }
    }
}
