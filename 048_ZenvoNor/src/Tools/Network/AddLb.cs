/*
 * Attaches one more load balancer group, chosen by name, to a server group of the General type.
 * ParseParams stores the group path and the load balancer group name. Invoke then reads, through
 * the shared proxy, the group's current load balancer groups and all known ones. It sends back the
 * full list of identifiers, the old ones plus the new one, so existing attachments are kept. Names
 * are compared case-insensitively in the current culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using LoadBalancerGroup = ZenvoNor.Model.LoadBalancerGroup;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    /// <summary>
    /// グループに対して、ロードバランサをセットするメソッドを持つクラスです。
    /// </summary>
    [CommandAttribute("addlb", Alias = "add lb")]
    [CommandAttribute("add lb", Help = "COMMANDAddLb", Description = "TargetAddLb")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 2)]
    internal class AddLb : CommandBase
    {
        string groupPath;
        string lbGroupName;

        /// <summary>
        /// 引数を解析するメソッドです。
        /// </summary>
        /// <param name="args">解析対象のパラメータ。</param>
        /// <returns>解析に成功した場合は、trueを返します。</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            groupPath = "";
            lbGroupName = null;

            // Forward slashes become backslashes, so "a/b" and "a\b" name the same group path.
            // args[0] and args[1] are read directly, since the command declares exactly two
            // parameters.
            groupPath = args[0].Replace("/", "\\");
            lbGroupName = args[1];
            if (string.IsNullOrEmpty(lbGroupName))
            {
                ParameterCheckErrorString =
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.NotFound,
                        "LBGroupName",
                        lbGroupName);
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

            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            ServerGroup serverGroup = proxy.QueryGroupByPath(ViewType.GroupView, groupPath);
            // Only General groups may carry load balancer groups here; any other type stops the
            // command with an exception that names the actual type.
            if (serverGroup.Type != ServerGroupType.General)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", serverGroup.Type));
            }
            LoadBalancerGroupCollection lbGroups = proxy.EnumerateLoadBalancerGroupByServerGroupId(serverGroup.Identifier);
            LoadBalancerGroupCollection allLbGroups = proxy.EnumerateLoadBalancerGroup();
            var lbGroupIds = new List<Guid>();
            bool isLbGroupFound = false;
            // Every group already attached is copied into lbGroupIds, because the update call is
            // given the whole list. If the requested name is already among them, the command fails
            // instead of adding it twice.
            foreach (LoadBalancerGroup group in lbGroups)
            {
                if (group.Name.ToUpper(CultureInfo.CurrentCulture)
                    == lbGroupName.ToUpper(CultureInfo.CurrentCulture))
                {
                    //サーバグループに指定済みのLBグループは、エラーとする
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.AlreadyRegistered,
                          "LBGroupName", lbGroupName, groupPath));

                }
                lbGroupIds.Add(group.Identifier);
            }

            //全LBグループを列挙し、入力された名前とマッチした場合追加
            foreach (LoadBalancerGroup group in allLbGroups)
            {
                // Only the first name match is added, then the loop stops. Example: with A and B
                // attached and a request for "c" where C exists, the ids sent are [A, B, C].
                if (group.Name.ToUpper(CultureInfo.CurrentCulture)
                    == lbGroupName.ToUpper(CultureInfo.CurrentCulture))
                {
                    lbGroupIds.Add(group.Identifier);
                    isLbGroupFound = true;
                    break;
                }
            }
            // A name that matches no load balancer group at all is an error, and nothing is sent.
            if (!isLbGroupFound)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "LBGroupName", lbGroupName));
            }

            proxy.UpdateServerGroupLoadBalancerGroupSetting(serverGroup.Identifier, lbGroupIds.ToArray());
            Logger.CompleteMessage();
            return null;
        }

    }
}
