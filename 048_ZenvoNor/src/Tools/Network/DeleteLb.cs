/*
 * Detaches one named load balancer group, or every one with -all, from a server group of the
 * General type, optionally after a y/n prompt. ParseParams reads the group path, then scans the
 * remaining tokens for -all, -i and a single name. Invoke resolves the group and rebuilds the list
 * of load balancer group identifiers that should remain. It sends that list to the proxy as the
 * group's new setting. With -all the list stays empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using LoadBalancerGroup = ZenvoNor.Model.LoadBalancerGroup;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// サーバグループに対して、ロードバランサをデリートするメソッドを持つクラスです。
    /// </summary>
    [CommandAttribute("dellb", Alias = "delete lb")]
    [CommandAttribute("delete lb", Help = "COMMANDDeleteLb", Description = "TargetDeleteLb")]
    [CommandAttribute("deletelb", Alias = "delete lb")]
    [CommandAttribute("del lb", Alias = "delete lb")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 3)]
    internal class DeleteLb : CommandBase

    {
        string groupPath;
        string lbGroupName;
        bool confirm;
        bool allDelete;

        /// <summary>
        /// 引数を解析するメソッドです。
        /// </summary>
        /// <param name="args">解析対象のパラメータ。</param>
        /// <returns>解析に成功した場合は、trueを返します。</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            //dellb GroupName [LBGroupName] [-all] [-i]
            groupPath = "";
            lbGroupName = null;
            confirm = false;
            allDelete = false;

            // The group path has its slashes turned into backslashes and is passed to
            // Utility.CheckView with the group view before being stored.
            groupPath = Utility.CheckView(args[0].Replace("/", "\\"), ViewType.GroupView);
            // Tokens after the path are matched case-insensitively. -all and -i are passed by
            // reference to Utility.CheckFlg, and any other token is taken as the load balancer
            // group name. A second name is an error, so ["G", "A", "B"] fails.
            for (int i = 1; i < args.Length; i++)
            {
                switch (args[i].ToLower(CultureInfo.CurrentCulture))
                {
                    case "-all":
                        Utility.CheckFlg(ref allDelete, args[i]);
                        break;
                    case "-i":
                        Utility.CheckFlg(ref confirm, args[i]);
                        break;
                    default:
                        if (string.IsNullOrEmpty(lbGroupName))
                        {
                            lbGroupName = args[i];
                        }
                        else
                        {
                            ParameterCheckErrorString =
                                string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", "LBGroupName");
                            return false;
                        }
                        break;
                }
            }

            // Exactly one of a name or -all is required: giving both is rejected here, and giving
            // neither is rejected just below.
            if (!string.IsNullOrEmpty(lbGroupName) && allDelete)
            {
                ParameterCheckErrorString =
                    string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "LBGroupName", "-all");
                return false;
            }
            if (string.IsNullOrEmpty(lbGroupName) && !allDelete)
            {
                ParameterCheckErrorString =
                    string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "Parameter", "LBGroupName");
                return false;
            }

            Logger.CompleteMessage();

            return true;
        }

        /// <summary>
        /// メイン処理を実行するメソッドです。
        /// </summary>
        /// <returns>エラーメッセージを返します。</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            //確認
            if (confirm)
            {
                Console.WriteLine(Resource.Confirmation);
                String str = Console.ReadLine();
                if (!str.Equals("y", StringComparison.CurrentCultureIgnoreCase))
                {
                    Console.WriteLine(Resource.Break);
                    return null;
                }
                else
                {
                    Console.WriteLine(Resource.Continue);
                }
            }

            //情報取得
            bool isFound = false;
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            ServerGroup serverGroup;
            try
            {
                // Any failure of the path lookup is reported as an unknown group name.
                serverGroup = proxy.QueryGroupByPath(ViewType.GroupView, groupPath);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "GroupName", groupPath), ex.InnerException);
            }

            // Only General groups are handled; any other type is reported with its actual value.
            if (serverGroup.Type != ServerGroupType.General)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", serverGroup.Type));
            }
            LoadBalancerGroupCollection lbGroups = proxy.EnumerateLoadBalancerGroupByServerGroupId(serverGroup.Identifier);
            var lbGroupIds = new List<Guid>();
            // The kept list holds every attached group whose name differs from the given one,
            // ignoring case. Each match is left out and sets isFound. Example: with A, B and C
            // attached, deleting "b" sends [A, C].
            if (!allDelete)
            {
                foreach (LoadBalancerGroup group in lbGroups)
                {
                    if (group.Name.ToUpper(CultureInfo.CurrentCulture)
                        == lbGroupName.ToUpper(CultureInfo.CurrentCulture))
                    {
                        isFound = true;
                        continue;
                    }
                    lbGroupIds.Add(group.Identifier);
                }
            }

            // In the name case, a name not attached to the group is an error and no update is
            // sent.
            if (!allDelete && !isFound)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "LBGroupName", lbGroupName));
            }
            // With -all the list is still empty here, so the group is left with no load balancer
            // groups.
            proxy.UpdateServerGroupLoadBalancerGroupSetting(serverGroup.Identifier, lbGroupIds.ToArray());
            Logger.CompleteMessage();
            return null;
        }
    }
}
