/*
 * Adds one software scenario to a machine, a server group or a host definition found in the group
 * view, at a given scenario point. ParseParams takes the target path from the first argument and
 * reads the -host, -soft and -point value pairs into fields. Invoke then resolves the path, with
 * the host name if one is given, to exactly one tree node and looks up the software's identifier
 * by name. It fetches the software already assigned to that target and rebuilds the whole
 * assignment list with the new entry appended. SetSoftwareAll sends the complete list for the
 * target, so every existing relation is copied into it first.
 */
using System;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Image
{
    using Scenario = ZenvoNor.Model.Scenario;
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Command Class
    /// </summary>
    [Command("addsoftware", Alias = "add software")]
    [Command("add software", Help = "COMMANDAddSoftware", Description = "TargetAddSoftware")]  
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 7)]
    internal class AddSoftware : CommandBase
    {
        /// <summary>
        /// ScenarioPoint
        /// </summary>
        private ScenarioPoint scenarioPoint;
        /// <summary>
        /// path keeps the raw first argument for error messages; renamePath is its backslash form,
        /// extended with the host name, and is what the tree search uses.
        /// </summary>
        private string path;
        private string renamePath;
        private string hostName;
        private string softName;
        /// <summary>
        /// Raw -point text; Invoke maps it to a ScenarioPoint with a helper that depends on the
        /// target kind.
        /// </summary>
        private string point;

        #region パラメータの解析

        /// <summary>
        /// パラメータの解析
        /// </summary>
        /// <param name="args">args</param>
        /// <returns>true:成功,false:失敗</returns>
        protected override bool ParseParams(string[] args)
        {
            // Clearing every field first matters because the duplicate-option checks below treat
            // any non-empty field as already set.
            this.path = "";
            this.renamePath = "";
            this.hostName = "";
            this.softName = "";
            this.point = "";

            this.path = args[0];
            // Forward slashes become backslashes, e.g. "Group1/Sub" becomes "Group1\Sub".
            renamePath = path.Replace("/", @"\");

            // From index 1 the options come as name/value pairs; each case takes its value with
            // ++i, so the loop steps past it.
            for (int i = 1; i < args.Length; i++)
            {
                // An option name in the last slot has no value after it, e.g. args {"G", "-soft"}:
                // at i = 1, Length 2 <= 2, so parsing fails and names "-soft".
                if ((args.Length <= i + 1))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, args[i]);
                    return false;
                }

                // Option names are compared in lower case, so "-HOST" and "-host" are the same
                // option.
                switch (args[i].ToLower(CultureInfo.CurrentCulture))
                {
                    case "-host":
                        // A repeated option is rejected only when the first one gave a non-empty
                        // value.
                        if (!string.IsNullOrEmpty(hostName))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }
                        this.hostName = args[++i];
                        break;
                    case "-soft":
                        if (!String.IsNullOrEmpty(softName))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }
                        this.softName = args[++i];
                        break;
                    case "-point":
                        if (!String.IsNullOrEmpty(point))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }
                        this.point = args[++i];
                        break;
                    // Any other token in an option position fails, including a value that is not
                    // preceded by an option name.
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ValueUnKnown, "Parameter", args[i]);
                        return false;
                }
            }

            // -point is the only required option; -host and -soft may be left empty.
            if (string.IsNullOrEmpty(point))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Parameter", "-point");
                return false;
            }

            return true;
        }
        #endregion

        #region コマンド処理
        /// <summary>
        /// コマンド処理
        /// </summary>
        /// <returns>true:成功,false:失敗</returns>
        protected override string Invoke()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            //Relationの一時保管場所
            ScenarioRelation relation = null;    //戻り値
            int count = 0;                       //TreeNodeの検索用(重複チェック)
            bool host = false;                   //ホスト名の有無(ホスト指定の場合フォルダ確認が必要)
            // With a host name the search path becomes "path\host", e.g. "Group1" plus host
            // "web01" gives "Group1\web01", and the search is told to look for a host entry.
            if (!string.IsNullOrEmpty(hostName))
            {
                //ホストの場合パス最後に￥がなければ付けて入力検査
                if (!renamePath.EndsWith(@"\"))
                {
                    renamePath += @"\";
                }
                //host名をおく
                renamePath += hostName;
                host = true;
            }

            // count receives the number of nodes that match, which is used below to reject
            // ambiguous paths.
            TreeNodeItem Target_TreeNodeItem = ZenvoNor.Tools.Util.Utility.SearchTargetTreeNodeItem(ViewType.GroupView, renamePath, out count, host);
            if (Target_TreeNodeItem == null)
            {
                // Without a host, the path itself was not found; with one, the message names the
                // host that is missing under the path.
                if (host == false)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound3, path));
                }
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound2, "HostName", hostName, path));
            }
            // More than one match means the path is ambiguous, so the command stops instead of
            // picking one.
            if (count > 1)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, Target_TreeNodeItem.Name, path));
            }

            ScenarioRelationCollection result = new ScenarioRelationCollection();
            Guid scenarioId = Guid.Empty;
            Guid elementId = Guid.Empty;

            //ソフトのIDを撮ってくる
            foreach (Scenario scenario in proxy.EnumerateSoftware())
            {
                // The first software whose name matches, ignoring case, is used, and the loop
                // stops there.
                if (scenario.Name.Equals(softName, StringComparison.CurrentCultureIgnoreCase))
                {
                    scenarioId = scenario.Identifier;
                    break;
                }
            }
            // scenarioId still Guid.Empty means no software had that name.
            if (scenarioId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "SoftwareName", softName));
            }

            SoftwareDetail[] details = null;
            //ホスト指定なく実ごもしくはグループ指定の場合
            if (host)
            {
                // The host case is checked first, then machine, then group; each decides how the
                // -point text is converted and which server query lists the current assignments.
                this.scenarioPoint = ZenvoNor.Tools.Util.Utility.GetScenarioPointHost(point);
                elementId = Target_TreeNodeItem.Guid;
                details = proxy.EnumerateSoftwareDetailByServerDefinitionId(elementId);
            }
            else if (Target_TreeNodeItem.MachineType != MachineType.None)
            {
                //マシンの場合
                Machine machine = proxy.QueryMachine(Target_TreeNodeItem.Guid);
                // A machine node must still exist on the server and be in the Managed state before
                // software can be added.
                if (machine == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.MachineNotFound, path));
                }
                if (machine.ManagedStatus != ManagedStatus.Managed)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, path));
                }
                this.scenarioPoint = ZenvoNor.Tools.Util.Utility.GetScenarioPointMachine(point);
                elementId = Target_TreeNodeItem.Guid;
                details = proxy.EnumerateSoftwareDetailByMachineId(elementId);
            }
            else if (Target_TreeNodeItem.GroupType != ServerGroupType.None
               && Target_TreeNodeItem.GroupType != ServerGroupType.Category)
            {
                //グループの場合
                this.scenarioPoint = ZenvoNor.Tools.Util.Utility.GetScenarioPointGroup(point);
                elementId = Target_TreeNodeItem.Guid;
                details = proxy.EnumerateSoftwareDetailByServerGroupId(elementId);
            }
            else
            {
                // A node that is neither a machine nor a group other than a category cannot take
                // software, so it is reported as not found.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, path));
            }

            // Each existing assignment is checked for a clash and then copied unchanged into the
            // new list.
            foreach (SoftwareDetail detail in details)
            {
                // A clash means the same scenario point and the same software name, ignoring case.
                if (detail.ScenarioPoint == scenarioPoint && detail.Name.Equals(softName, StringComparison.CurrentCultureIgnoreCase))
                {
                    // The message names the host when one was given, otherwise the path.
                    if (!string.IsNullOrEmpty(hostName))
                    {
                        // 既にシナリオポイント({0})に、{1}は{2}に登録されています。
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.AlreadyRegistered, "SoftwareName", softName, hostName));
                    }
                    // 既にシナリオポイント({0})に、{1}は{2}に登録されています。
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.AlreadyRegistered, "SoftwareName", softName, path));
                }
                //Relationのリストを作る
                relation = new ScenarioRelation();
                // Point, scenario and priority are copied as they are, so the existing order is
                // kept.
                relation.ScenarioPoint = detail.ScenarioPoint;
                relation.ScenarioId = detail.Identifier;
                relation.Priority = detail.Priority;
                result.Add(relation);
            }
            // The new entry's priority is one more than the number of existing entries, e.g. 3
            // existing gives 4, so it goes last.
            int priority = result.Count + 1;
            relation = new ScenarioRelation();
            // (ElementId writes through to ScenarioId: cleared first, so the scenario stays set)
            relation.ElementId = Guid.Empty;
            relation.ScenarioId = scenarioId;
            relation.Priority = priority;
            relation.ScenarioPoint = scenarioPoint;
            result.Add(relation);

            //ソフトをセットする
            proxy.SetSoftwareAll(elementId, result);

            // Failures are reported only by the exceptions thrown above; success returns null.
            return null;
        }
        #endregion
    }
}
