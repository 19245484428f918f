/*
 * Lists VM placement restrictions for VM server groups. With no positional argument, Invoke sets
 * groupMode and ShowGroupInfo collects each VM server group's restriction setting, keyed by full
 * path. With one argument, Invoke resolves that group path, fetches its restriction details
 * through the legacy or the current proxy call, and sorts them. It then prints CSV by default, or
 * the vertical layout through OutputCmdLine when -setting is present. The output methods read
 * placementRestrictionList, specifyGroup and detailList, which only Invoke fills, so they rely on
 * Invoke having run its branch first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools.Util;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.Tools.VM
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Machine = ZenvoNor.Model.Machine;
  /// <summary>
  /// 配置制約情報取得
  /// </summary>
  [Command("vmop show-rule", Help = "COMMANDShowPlacementRestriction", Description = "TargetShowPlacementRestriction")]
  [CommandConstants(MaxParamNumber=3,
                    Options = new string[] { "-setting", "-vertical", "-legacy" })]
  class ShowPlacementRestriction : CommandBase
  {
    private const string rgFormat = "({0})";
    // Placeholder texts printed in the vertical layout when a group or machine lookup returns
    // null.
    private const string groupNotFound = "Not found";
    private const string machineNotFound = "Not Running";
    // Group-mode results keyed by full group path; the SortedList keeps output in path order, and
    // a later entry with the same path replaces the earlier one.
    private SortedList<string, string> placementRestrictionList;
    private TreeNodeItem specifyGroup;
    private List<PlacementRestrictionDetail> detailList;
    private bool groupMode = false;
    // Starts from the LegacyVmop setting; -legacy can only switch it on, never off.
    private bool legacy = Settings.Default.LegacyVmop;
   

    protected override bool ParseParams(string[] args)
    {
      // At most one group path and two options are accepted, so giving -setting, -vertical and
      // -legacy together is rejected.
      if (this.CommandParams.Length > 1 || OptionParamTable.Count > 2)
      {
        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
        return false;
      }

      // -vertical and -setting are flags; an attached value is an error that names the offending
      // option.
      if (OptionParamTable.ContainsKey("-vertical") && OptionParamTable["-vertical"].Length != 0)
      {
        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-vertical");
        return false;
      }

      if (OptionParamTable.ContainsKey("-setting") && OptionParamTable["-setting"].Length != 0)
      {
        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-setting");
        return false;
      }

      if (OptionParamTable.ContainsKey("-vertical"))
      {
        // Copying the empty value of -vertical under -setting makes the two options equivalent, so
        // Invoke only has to check -setting.
        OptionParamTable["-setting"] = OptionParamTable["-vertical"];
      }

      if (OptionParamTable.ContainsKey("-legacy"))
      {
        if (OptionParamTable["-legacy"].Length != 0)
        {
          this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-legacy");
          return false;
        }
        this.legacy = true;
      }

      return true;
    }

    protected override string Invoke()
    {
      // No group path means every VM server group is summarised instead of one group's details.
      if (CommandParams.Length == 0)
      {
        groupMode = true;
        ShowGroupInfo();
      }
      else
      {
        string groupFullPath = CommandParams[0];

        TreeNodeItem[] items = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView);
        // The path is matched only among VM server groups of the group view tree.
        specifyGroup = VmOperationUtility.GetModelNode(items, ServerGroupType.VMServer, groupFullPath);

        // Legacy mode reads restrictions through EnumerateLegacyRestriction; otherwise the
        // per-group detail call is used. Both are keyed by the resolved group's Guid.
        PlacementRestrictionDetail[] details
          = legacy ? Context.Instance.Proxy.EnumerateLegacyRestriction(specifyGroup.Guid)
                   : Context.Instance.Proxy.EnumeratePlacementRestrictionDetailByGroupId(specifyGroup.Guid);
        detailList = new List<PlacementRestrictionDetail>(details);
        // Details are ordered by source host name, then by target host name. A null or empty
        // target counts as an empty string, so for source h1 an entry with no target comes before
        // one targeting h2.
        detailList.Sort(delegate(PlacementRestrictionDetail comp1, PlacementRestrictionDetail comp2)
        {
          int serverCompare = comp1.SourceHostName.CompareTo(comp2.SourceHostName);
          if (serverCompare != 0) return serverCompare;

          string v1name = string.IsNullOrEmpty(comp1.TargetHostName) ? string.Empty : comp1.TargetHostName;
          string v2name = string.IsNullOrEmpty(comp2.TargetHostName) ? string.Empty : comp2.TargetHostName;
          return v1name.CompareTo(v2name);
        });
      }


      // CSV is the default; only -setting, or -vertical mapped onto it, selects the vertical
      // layout.
      if (!OptionParamTable.ContainsKey("-setting"))
      {
        OutputCmdLineToCsv();
      }
      else
      {
        OutputCmdLine();
      }
      return null;
    }

    /// <summary>
    /// グループ一覧情報を取得する
    /// </summary>
    private void ShowGroupInfo()
    {
      this.placementRestrictionList = new SortedList<string, string>();
      foreach (ServerGroup group in Context.Instance.Proxy.EnumerateGroup())
      {
        if (group.Type == ServerGroupType.VMServer)
        {
          // A Container subtype group is listed under its parent group's path, but its restriction
          // is still read from the container itself. A container and its parent therefore share
          // one key, and whichever is enumerated last wins.
          string groupFullPath
              = Context.Instance.Proxy.GetGroupFullPath(group.SubType == ServerGroupSubType.Container ? group.ParentGroupId : group.Identifier);
          placementRestrictionList[groupFullPath] = GetPlacementRestriction(group.Identifier);
        }
      }
    }

    /// <summary>
    /// CSVのコマンドライン出力
    /// </summary>
    private void OutputCmdLineToCsv()
    {
      if (groupMode)
      {
        string groupFormat = "{0},{1}";
        Console.WriteLine(groupFormat, "#GroupName", "Restriction");

        foreach (KeyValuePair<string, string> pair in placementRestrictionList)
        {
          // Backslashes in the path become slashes, so a\b prints as a/b.
          Console.WriteLine(groupFormat, pair.Key.Replace('\\', '/'), pair.Value);
        }
      }
      else
      {
        // The header row is unquoted, while each value row wraps all seven fields in double
        // quotes.
        string detailFormat = "{0},{1},{2},{3},{4},{5},{6}";
        Console.WriteLine(detailFormat, "#GroupName", "Restriction", "SourceName", "TargetName", "Type", "Priority", "Flag");

        string detailValueFormat = "\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}\",\"{6}\"";
        foreach (PlacementRestrictionDetail detail in detailList)
        {
          string sourceName, targetName, flag;
          VmOperationUtility.GetRestrictionItemName(detail, out sourceName, out targetName, out flag);
          
          // Restriction is looked up per row through GetPlacementRestriction, which costs one
          // group query for each detail; the flag text is lowercased.
          Console.WriteLine(detailValueFormat, detail.GroupName, GetPlacementRestriction(detail.GroupId), sourceName, targetName, detail.Type, detail.Priority, flag.ToLower());
        }
      }
    }

    /// <summary>
    /// 縦のコマンド出力
    /// </summary>
    private void OutputCmdLine()
    {
      if (groupMode)
      {
        foreach (KeyValuePair<string, string> pair in placementRestrictionList)
        {
          // Uses the same slash normalisation as the CSV form and prints one line per group.
          Console.WriteLine("  GroupName : {0}     Restriction : {1}", pair.Key.Replace("\\", "/"), pair.Value);
        }
      }
      else
      {
        OutputVertical();
      }
    }

    /// <summary>
    /// 明細を縦出力する
    /// </summary>
    private void OutputVertical()
    {
      // With no details nothing is printed, not even the group name or its restriction.
      if (detailList.Count == 0)
      {
        return;
      }

      // The group name is echoed as typed on the command line, not as the resolved path.
      Console.WriteLine(" * GroupName    : {0}", CommandParams[0]);
      Console.WriteLine();
      Console.WriteLine(" * Restriction  : {0}", GetPlacementRestriction(specifyGroup.Guid));
      Console.WriteLine();
      foreach (PlacementRestrictionDetail detail in detailList)
      {
        string sourcePrefix = legacy ? " * SourceHost" : " * Source";
        string targetPrefix = legacy ? " * TargetHost" : " * Target";

        Console.WriteLine(sourcePrefix);
        // A source flagged as a group is a restriction group. Its name comes from SourceHostName,
        // while its parent group path and member hosts are looked up by SourceId.
        if (VmOperationUtility.HasFlag(detail.Flag, RestrictionFlag.SourceIsGroup))
        {
          // Group
          RestrictionGroup restGroup;
          ServerGroup group;
          ServerDefinition[] defs;
          GetVerticalItems(detail.SourceId, out restGroup, out group, out defs);

          Console.WriteLine("   RestrictionGroupName : {0}", detail.SourceHostName);
          Console.WriteLine("   GroupName            : {0}",
                            group != null ? Context.Instance.Proxy.GetGroupFullPath(group.Identifier) : groupNotFound);
          foreach (ServerDefinition def in defs)
          {
            Console.WriteLine("   HostName             : {0}", def.HostName);
          }
        }
        else
        {
          // Machine
          ServerGroup group = Context.Instance.Proxy.GetGroupByServerDefinitionId(detail.SourceId);
          // Otherwise SourceId is a server definition, resolved to its group and its machine;
          // either may be missing, and then the placeholder text is printed.
          Machine machine = Context.Instance.Proxy.GetMachineByServerDefinitionId(detail.SourceId);

          Console.WriteLine("   HostName             : {0}", detail.SourceHostName);
          Console.WriteLine("   GroupName            : {0}",
                            group != null ? Context.Instance.Proxy.GetGroupFullPath(group.Identifier) : groupNotFound);
          Console.WriteLine("   MachineName          : {0}",
                            machine != null ? machine.Name : machineNotFound);
        }
        Console.WriteLine();
        Console.WriteLine(targetPrefix);
        // The target mirrors the source handling, except that a non-group target with an empty
        // TargetId prints only its heading line.
        if (VmOperationUtility.HasFlag(detail.Flag, RestrictionFlag.TargetIsGroup))
        {
          // Group
          RestrictionGroup restGroup;
          ServerGroup group;
          ServerDefinition[] defs;
          GetVerticalItems(detail.TargetId, out restGroup, out group, out defs);

          Console.WriteLine("   RestrictionGroupName : {0}", detail.TargetHostName);
          Console.WriteLine("   GroupName            : {0}",
                            group != null ? Context.Instance.Proxy.GetGroupFullPath(group.Identifier) : groupNotFound);
          foreach (ServerDefinition def in defs)
          {
            Console.WriteLine("   HostName              : {0}", def.HostName);
          }
        }
        else if(detail.TargetId != Guid.Empty) // foundじゃない場合もある
        {
          // Machine
          ServerGroup group = Context.Instance.Proxy.GetGroupByServerDefinitionId(detail.TargetId);
          Machine machine = Context.Instance.Proxy.GetMachineByServerDefinitionId(detail.TargetId);

          Console.WriteLine("   HostName             : {0}", detail.TargetHostName);
          Console.WriteLine("   GroupName            : {0}",
                            group != null ? Context.Instance.Proxy.GetGroupFullPath(group.Identifier) : groupNotFound);
          Console.WriteLine("   MachineName          : {0}",
                            machine != null ? machine.Name : machineNotFound);
        }
        Console.WriteLine();
        Console.WriteLine(" * RestrictionType      : {0}", detail.Type);
        Console.WriteLine(" * RestrictionPriority  : {0}", detail.Priority);
        // The flag value passes through VmOperationUtility.TrimFlag before being printed in lower
        // case.
        Console.WriteLine(" * RestrictionFlag      : {0}", VmOperationUtility.TrimFlag(detail.Flag).ToString().ToLower());
        Console.WriteLine("-------------------------------------------------------------");
        Console.WriteLine();
      }
    }

    /// <summary>
    /// 縦出力用にグループ、グループのホストを取得する。
    /// </summary>
    /// <param name="itemId">配置制約情報のID</param>
    /// <param name="restGroup">配置制約グループ、見つからない時はnull</param>
    /// <param name="group">グループ、見つからない時はnull</param>
    /// <param name="defs">ホスト、見つからない時は要素数0</param>
    private void GetVerticalItems(Guid itemId, out RestrictionGroup restGroup, out ServerGroup group, out ServerDefinition[] defs)
    {
      // When no restriction group matches itemId, group becomes null and defs an empty array, so
      // callers can print the placeholder and loop over defs without null checks.
      restGroup = Context.Instance.Proxy.GetRestrictionGroupById(itemId);
      group = restGroup != null
        ? Context.Instance.Proxy.QueryGroup(restGroup.ParentGroupId)
        : null;
      defs = restGroup != null
        ? Context.Instance.Proxy.EnumerateServerDefinitionByRestrictionGroup(restGroup.Identifier)
        : new ServerDefinition[0];
    }

    /// <summary>
    /// 配置制約情報を取得する
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns>取得した配置制約情報、取得できなかった場合Disabled固定</returns>
    private string GetPlacementRestriction(Guid groupId)
    {
      // The stored PlacementRestriction extended parameter is returned exactly as stored; only a
      // missing key yields the default.
      ServerGroup targetGroup = Context.Instance.Proxy.QueryGroup(groupId);

      String restriction = "Disabled";
      if (targetGroup.ExtendedParameters.ContainsKey("PlacementRestriction"))
      {
        restriction = targetGroup.ExtendedParameters["PlacementRestriction"];
      }

      return restriction;
    }
  }
}
