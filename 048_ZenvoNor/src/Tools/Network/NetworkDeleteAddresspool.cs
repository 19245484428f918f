/*
 * Implements network delete-addresspool, which removes a named address range from the address
 * pools of a named network and saves the changed setting. ParseParams reads the network and range
 * names and an optional -ipversion filter into fields. Invoke loads the network,
 * SetDeletedIpRangeList edits that object's pools in place, and the same NetworkSetting is then
 * written back with the network's tag. Because the edit happens on the fetched object, the update
 * call has to come after SetDeletedIpRangeList.
 */
namespace ZenvoNor.Tools.Network
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;

    /// <summary>
    /// network delete-addresspool コマンドの処理です。
    /// </summary>
    [Command("network delete-addresspool", Help = "COMMANDNetworkDeleteAddresspool", Description = "TargetNetworkDeleteAddresspool")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 4, Options = new[] { "-ipversion" })]
    internal class NetworkDeleteAddresspool : CommandBase
    {
        private const string NETWORKNAME = "NetworkName";
        private const string RANGENAME = "RangeName";
        private const string IPVERSION = "-ipversion";
        // setIpVersion stays false unless -ipversion was given; while it is false, ipVersion is
        // ignored and every pool is searched.
        private bool setIpVersion;
        private IpVersionType ipVersion;
        private string networkName = string.Empty;
        private string rangeName = string.Empty;

        /// <summary>
        /// コマンド引数チェック
        /// </summary>
        /// <param name="args">コマンド引数</param>
        /// <returns>true:OK/false:NG</returns>
        protected override bool ParseParams(string[] args)
        {
            // 引数チェック
            if (CommandParams.Length != 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // The positional values are exactly the network name and then the range name;
            // -ipversion is read from OptionParamTable instead.
            this.networkName = CommandParams[0];
            this.rangeName = CommandParams[1];

            // "-ipversion [ipv4 | ipv6]"(Optional)
            if (OptionParamTable.ContainsKey(IPVERSION))
            {
                // The option must carry exactly one value, so a bare -ipversion or one with two
                // values is rejected.
                if (OptionParamTable[IPVERSION].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, IPVERSION);
                    return false;
                }
                else if (!NetworkUtility.CompareString(OptionParamTable[IPVERSION][0], "ipv4") && !NetworkUtility.CompareString(OptionParamTable[IPVERSION][0], "ipv6"))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, IPVERSION, OptionParamTable[IPVERSION][0]);
                    return false;
                }

                this.setIpVersion = true;
                // Only ipv4 or ipv6 can reach this line, so any value that does not match ipv4
                // under CompareString maps to IPv6.
                this.ipVersion = (NetworkUtility.CompareString(OptionParamTable[IPVERSION][0], "ipv4")) ? IpVersionType.IPv4 : IpVersionType.IPv6;
            }

            return true;
        }

        /// <summary>
        /// ネットワークアダプター情報削除メイン処理
        /// </summary>
        /// <returns>処理結果</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // ネットワークアダプター情報取得
            NetworkSetting network = NetworkUtility.GetNetworkSetting(this.networkName);
            if (network == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, NETWORKNAME, this.networkName));
            }

            // アドレスレンジ削除
            SetDeletedIpRangeList(network);

            // The pools were changed on this object by SetDeletedIpRangeList, so sending it back
            // stores the removal; the tag passed along is fetched by the network's identifier.
            Context.Instance.Proxy.UpdateNetworkSetting(network, Context.Instance.Proxy.GetTagByNetworkId(network.Network.Identifier));

            Logger.CompleteMessage();
            return null;
        }

        /// <summary>
        /// 削除対象アドレスのスレンチリストを作成します。
        /// </summary>
        /// <param name="network">ネットワークアダプター情報</param>
        private void SetDeletedIpRangeList(NetworkSetting network)
        {
            // A network with no pools fails early with the same not-found message used when no
            // range matches.
            if (network.IpAddressPools.Count < 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound2, RANGENAME, this.rangeName, network.Network.Name));
            }

            // removeResult records whether any pool lost a range, so the error at the end fires
            // only when the name matched in no searched pool.
            bool removeResult = false;
            foreach (IpAddressPool pool in network.IpAddressPools)
            {
                // Without -ipversion every pool is searched, so a range name present in both an
                // IPv4 and an IPv6 pool is removed from both; with -ipversion ipv6 only the IPv6
                // pool changes.
                if (!this.setIpVersion || pool.IpVersion == this.ipVersion)
                {
                    // The ranges are copied into a List because the pool holds an array; the
                    // pool's array is replaced only when a range was removed, so pools without a
                    // match are left as they were.
                    var fixedList = new List<IpAddressRange>(pool.IpAddressRanges);
                    // At most one range per pool is removed, namely the one GetIpAddressRange
                    // returns for the name.
                    IpAddressRange range = NetworkUtility.GetIpAddressRange(this.rangeName, fixedList);
                    if (range != null)
                    {
                        fixedList.Remove(range);
                        removeResult = true;

                        // DhcpPool内のIpRange更新
                        pool.IpAddressRanges = fixedList.ToArray();
                    }
                }
            }

            // Reached with removeResult false when no searched pool contained the name, for
            // example when the range exists only in the IPv4 pool but -ipversion ipv6 was given.
            if (!removeResult)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound2, RANGENAME, this.rangeName, network.Network.Name));
            }
        }
    }
}
