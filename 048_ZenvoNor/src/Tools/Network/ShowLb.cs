/*
 * Lists every load balancer group on every network device of type LoadBalancer. Without options it
 * prints CSV rows under one shared header; with -vertical it prints one block per group, with a
 * header built from that device and group. No positional parameters are accepted, and -vertical is
 * read from the option table filled by the base class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Network
{
    /// <summary>
    /// ShowLb クラスです
    /// </summary>
    [Command("show lb", Help = "COMMANDShowLb", Description = "TargetShowLb")]
    [CommandConstants(MaxParamNumber = 1, Options = new string[] { "-vertical" })]
    [Command("showlb", Alias = "show lb")]
    [Command("ls lb", Alias = "show lb")]
    [Command("lslb", Alias = "show lb")]
    internal class ShowLb : CommandBase
    {
        private bool isVerticalFormat = false;

        /// <summary>
        /// パラメータの解析
        /// </summary>
        /// <param name="args">args</param>
        /// <returns>true:成功,false:失敗</returns>
        protected override bool ParseParams(string[] args)
        {
            // Any positional parameter is an error; only the -vertical option is allowed.
            if (this.CommandParams.Length > 0)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            this.isVerticalFormat = this.OptionParamTable.ContainsKey("-vertical");

            return true;
        }

        /// <summary>
        /// コマンド処理
        /// </summary>
        /// <returns>true:成功,false:失敗</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // The CSV header is built once and printed before any rows; vertical mode replaces it
            // for each group.
            List<string> headerList = ShowUtility.GetFormatHeader(null, ElementType.LoadBalancerGroup, null);
            if (!this.isVerticalFormat)
            {
                ShowUtility.ShowFormatHeader(headerList);
            }

            // number counts groups across all devices, so titles run LoadBalancerGroup-1, -2, …
            // without restarting for each device.
            int number = 0;
            string title = "LoadBalancerGroup";

            foreach (NetworkDevice networkDevice in Context.Instance.Proxy.EnumerateNetworkDevice())
            {
                if (networkDevice.Type != NetworkDeviceType.LoadBalancer)
                {
                    continue;
                }

                foreach (LoadBalancerGroup group in Context.Instance.Proxy.EnumerateLoadBalancerGroupByLoadBalancerId(networkDevice.Identifier))
                {
                    Dictionary<string, string> dic = ShowUtility.GetLoadBalancerGroupInfo(networkDevice, group);

                    if (this.isVerticalFormat)
                    {
                        headerList = ShowUtility.GetVerticalHeader(networkDevice, group);
                    }

                    // An empty format string selects the vertical layout; "CSV" selects one row
                    // per group.
                    ShowUtility.ShowData(this.isVerticalFormat ? "" : "CSV", dic, headerList, string.Format("{0}-{1}", title, ++number));
                }
            }

            Logger.CompleteMessage();
            return null;
        }
    }
}
