/*
 * Deletes load balancer groups under a named load balancer. ParseParams stores the load balancer
 * name and an optional group name in fields, and Invoke then uses them. Invoke finds the load
 * balancer by type and case-insensitive name, then collects the group IDs to delete: every group
 * under it when no group name is given, otherwise the first matching one. It sends those IDs in
 * one DeleteLoadBalancerGroup call.
 */
namespace ZenvoNor.Tools.Network
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ZenvoNor.Model;
    using System.Globalization;

    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 2)]
    [CommandAttribute("lbgroup delete",
        Help = "COMMANDLbGroupDelete", Description = "TargetLbGroupDelete")]
    internal class LbGroupDelete : CommandBase
    {
        private const string PARAM_LBNAME = "LBName";
        private const string PARAM_LBGROUPNAME = "LBGroupName";

        /// <summary>
        /// An empty LbGroupName means every group under the load balancer is selected;
        /// GetTargetLbGroupList checks for this.
        /// </summary>
        private string LbName = string.Empty;
        private string LbGroupName = string.Empty;

        protected override bool ParseParams(string[] args)
        {
            // An empty load balancer name is rejected with the NotOmissible message instead of
            // matching anything.
            if (String.IsNullOrEmpty(CommandParams[0]))
            {
                this.ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture, Resource.NotOmissible, PARAM_LBNAME);
                return false;
            }
            this.LbName = CommandParams[0];
            if (CommandParams.Length >= 2)
            {
                // A second parameter given as empty is an error, unlike leaving it out, which
                // selects all groups.
                if (String.IsNullOrEmpty(CommandParams[1]))
                {
                    this.ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture, Resource.NotOmissible, PARAM_LBGROUPNAME);
                    return false;
                }
                this.LbGroupName = CommandParams[1];
            }

            return true;
        }

        protected override string Invoke()
        {
            Logger.StartMessage();

            // LB を特定する
            NetworkDevice targetLoadBalancer = this.GetTargetLoadBalancer();
            if(targetLoadBalancer == null)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound3, this.LbName));
            }

            // DeleteLoadBalancerGroup で削除するLoadBalancerGroupのID一覧を取得する
            List<Guid> targetLbGroupIdList = this.GetTargetLbGroupList(targetLoadBalancer);
            // The command throws before any delete call, so an unknown group name or a load
            // balancer without groups changes nothing.
            if (0 >= targetLbGroupIdList.Count)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound3, PARAM_LBGROUPNAME));
            }

            Context.Instance.Proxy.DeleteLoadBalancerGroup(
                targetLbGroupIdList.ToArray(),
                targetLoadBalancer.Identifier);

            Logger.CompleteMessage();

            return null;
        }

        private NetworkDevice GetTargetLoadBalancer()
        {
            NetworkDevice targetLoadBalancer = null;
            NetworkDevice[] ndList = Context.Instance.Proxy.EnumerateNetworkDevice().ToArray();
            foreach (NetworkDevice nd in ndList)
            {
                // Both type and name must match, and the loop stops at the first hit. Names
                // differing only in case resolve to whichever device the proxy lists first.
                if ((nd.Type == NetworkDeviceType.LoadBalancer) &&
                        (string.Equals(nd.Name, this.LbName, StringComparison.CurrentCultureIgnoreCase)))
                {
                    targetLoadBalancer = nd;
                    break;
                }
            }

            return targetLoadBalancer;
        }

        private List<Guid> GetTargetLbGroupList(NetworkDevice lb)
        {
            List<Guid> targetLbGList = new List<Guid>();
            LoadBalancerGroup[] lbgList = Context.Instance.Proxy.EnumerateLoadBalancerGroupByLoadBalancerId(
                lb.Identifier).ToArray();
            foreach (LoadBalancerGroup lbg in lbgList)
            {
                // LbGroup指定が無い場合は判定はしない（LB配下のLBグループを全て取得）
                if (string.IsNullOrEmpty(this.LbGroupName))
                {
                    targetLbGList.Add(lbg.Identifier);
                }
                else if (string.Equals(lbg.Name, this.LbGroupName, StringComparison.CurrentCultureIgnoreCase))
                {
                    targetLbGList.Add(lbg.Identifier);
                    // Stopping at the first name match returns at most one ID. For example, groups
                    // named "web" and "Web" yield only the first one listed.
                    break;
                }
            }

            return targetLbGList;
        }
    }
}
