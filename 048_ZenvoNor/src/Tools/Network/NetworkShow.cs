/*
 * Prints either one network with its details or every network without details. Output is CSV rows
 * under printed headers or, with -vertical, the vertical layout of ShowUtility. ParseParams stores
 * the optional network name and the -vertical flag. Invoke picks the all-networks or the
 * single-network path, and both end in ShowNetworkInfo. For a single network it then prints VLAN
 * definitions, address pool ranges, firewall settings with their profiles, and virtual bridges, in
 * that order. In CSV mode each section prints its header before checking for data, so an empty
 * section still shows its header line.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Tools.Util;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.Network
{
    /// <summary>
    /// ネットワーク情報を表示コマンドクラスです。
    /// </summary>
    [CommandAttribute("network show", Help = "COMMANDNetworkShow", Description = "TargetNetworkShow")]
    [CommandConstants(MaxParamNumber = 2, Options = new string[] { "-vertical" })]
    [CommandAttribute("show network", Alias = "network show")]
    [CommandAttribute("ls network", Alias = "network show")]
    class NetworkShow : CommandBase
    {
        #region メンバ変数
        // Empty means no name was given, which Invoke takes as a request for all networks.
        private string networkName = string.Empty;

        private const string NETWORKNAME = "NetworkName";

        private bool isVerticalFormat = false;

        #endregion

        /// <summary>
        /// パラメーターをパースします。
        /// </summary>
        /// <param name="args">パラメータ配列</param>
        /// <returns>issucess</returns>
        protected override bool ParseParams(string[] args)
        {

            // At most one positional value, the network name, is allowed, and zero is also
            // accepted.
            if (CommandParams.Length > 1)
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            if (CommandParams.Length >= 1)
            {
                networkName = CommandParams[0];
            }

            // The flag selects the layout for every section. CSV mode prints headers first;
            // vertical mode passes an empty format name to ShowData and prints no separate header
            // lines.
            isVerticalFormat = OptionParamTable.ContainsKey("-vertical");

            return true;

        }

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        /// <returns>処理結果</returns>
        protected override string Invoke()
        {

            Logger.StartMessage();

            // Listing all networks never prints the detail sections.
            if (string.IsNullOrEmpty(networkName))
            {
                //AllNetwork_showで表示する場合
                ShowNetworkInfo(Context.Instance.Proxy.EnumerateNetworkSetting(), false);
            }
            else
            {

                ShowSpecifyNetworkInfo();

            }

            Logger.CompleteMessage();

            return null;

        }

        #region Showメソッド

        /// <summary>
        /// 指定されたネットワークを表示します。
        /// </summary>
        private void ShowSpecifyNetworkInfo()
        {

            //指定されたネットワーク（名）の情報を取得
            NetworkSetting netSet = NetworkUtility.GetNetworkSetting(networkName);

            //ネットワークが存在していない場合はエラー
            if (netSet == null)
            {
                //指定されたネットワークが存在していません。
                throw new ArgumentException(
                                                string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                                                Resource.NotFound,
                                                                NETWORKNAME,
                                                                networkName)
                                            );

            }

            // Wrapping the single network in a one-element array makes ShowNetworkInfo label it
            // plain Network instead of Network-1.
            ShowNetworkInfo(new NetworkSetting[1] { netSet }, true);

        }

        /// <summary>
        /// ネットワークの情報を表示します。
        /// </summary>
        /// <param name="outputDetail">ネットワークの詳細を出力するフラグ</param>
        private void ShowNetworkInfo(NetworkSetting[] networks, bool outputDetail)
        {

            List<string> header = null;

            // The header is built once and reused for every network row.
            header = ShowUtility.GetFormatHeader(null, ElementType.Network);

            if (!isVerticalFormat)
            {
                ShowUtility.ShowFormatHeader(header);
            }

            int number = 0;
            string networkid = "Network";

            foreach (NetworkSetting netSet in networks)
            {

                // Entries without a Network object are skipped without using a number, so labels
                // stay consecutive. For example, three entries with the middle one empty give
                // Network-1 and Network-2.
                if (netSet.Network != null)
                {
                    Dictionary<string, string> showList = ShowUtility.GetNetworkInfo(netSet.Network);


                    // The label is Network when the array has one entry, otherwise Network-1,
                    // Network-2 and so on.
                    ShowUtility.ShowData(isVerticalFormat ? "" : "CSV",
                                            showList,
                                            header,
                                            networks.Length == 1 ? networkid : string.Format("{0}-{1}", networkid, ++number));

                    if (outputDetail)
                    {
                        ShowVlanDefinitionInfo(netSet.VlanDefinitions);
                        ShowAddressPoolInfo(netSet.IpAddressPools);
                        ShowFirewallSettingInfo(netSet.FirewallSettings);
                        ShowVirtualTenantNetworkInfo(netSet.VirtualTenantNetworkSetting);
                    }
                }
            }

        }

        /// <summary>
        /// VLAN情報を表示します。
        /// </summary>
        private void ShowVlanDefinitionInfo(IList<VlanDefinition> vlanDefinitions)
        {
            List<string> header = ShowUtility.GetFormatHeader(null, ElementType.VlanDefinition);
            if (!isVerticalFormat)
            {
                ShowUtility.ShowFormatHeader(header);
            }

            // Null and empty lists end after the header, with no rows.
            if (vlanDefinitions == null || vlanDefinitions.Count <= 0)
            {
                return;
            }

            int number = 0;
            string vlanid = "VLAN";

            foreach (VlanDefinition vlan in vlanDefinitions)
            {
                Dictionary<string, string> showList = ShowUtility.GetVlanDefinitionInfo(vlan);

                ShowUtility.ShowData(isVerticalFormat ? "" : "CSV",
                                        showList,
                                        header,
                                        string.Format("{0}-{1}", vlanid, ++number));

            }
        }

        /// <summary>
        /// IPアドレスプール情報を表示します。
        /// </summary>
        private void ShowAddressPoolInfo(IList<IpAddressPool> ipPoolList)
        {
            List<string> header = ShowUtility.GetFormatHeader(null, ElementType.IpAddressPool);
            if (!isVerticalFormat)
            {
                ShowUtility.ShowFormatHeader(header);
            }

            if (ipPoolList.Count < 1)
            {
                return;
            }

            // There is one row per IP range, not per pool, numbered across all pools. For example,
            // a pool with two ranges followed by a pool with one gives AddressPool-1, -2 and -3.
            int number = 0;
            string poolid = "AddressPool";

            foreach (IpAddressPool ipPool in ipPoolList)
            {

                foreach (IpAddressRange ipRange in ipPool.IpAddressRanges)
                {
                    Dictionary<string, string> showList = ShowUtility.GetIpRangeInfo(ipRange);

                    ShowUtility.ShowData(isVerticalFormat ? "" : "CSV",
                                            showList,
                                            header,
                                            string.Format("{0}-{1}", poolid, ++number));

                }

            }
        }

        /// <summary>
        /// Firewall情報を表示します。
        /// </summary>
        private void ShowFirewallSettingInfo(IList<FirewallSetting> firewallSettings)
        {
            List<string> header = ShowUtility.GetFormatHeader(null, ElementType.FirewallSetting);
            if (!isVerticalFormat)
            {
                ShowUtility.ShowFormatHeader(header);
            }

            if (firewallSettings == null || firewallSettings.Count < 1)
            {
                return;

            }

            foreach (FirewallSetting settings in firewallSettings)
            {
                Dictionary<string, string> showList = ShowUtility.GetFirewallSettingInfo(settings);

                // Each firewall setting row uses the fixed label Firewall without a number. It is
                // followed directly by that setting's own profiles under their own header.
                ShowUtility.ShowData(isVerticalFormat ? "" : "CSV",
                                        showList,
                                        header,
                                        "Firewall");

                ShowFirewallProfileInfo(settings.FirewallProfiles);

            }
        }

        /// <summary>
        /// Firewall情報を表示します。
        /// </summary>
        private void ShowFirewallProfileInfo(IList<FirewallProfile> profiles)
        {
            const ElementType target = ElementType.FirewallProfile;

            List<string> hostIgnore = new List<string>();
            hostIgnore.Add(ShowUtility.csvMode_Network);
            List<string> header = ShowUtility.GetFormatHeader(null, target, hostIgnore);

            if (!isVerticalFormat)
            {
                ShowUtility.ShowFormatHeader(header);
            }

            if (profiles == null || profiles.Count < 1)
            {
                return;

            }

            int number = 0;

            string ruleid = "FirewallProfile";

            foreach (FirewallProfile profile in profiles)
            {

                Dictionary<string, string> showList = new Dictionary<string, string>();

                // header is passed by reference because in vertical mode
                // SetFirewallProfileShowData rebuilds or replaces it for each profile. The changed
                // header then carries over to the next iteration until it is overwritten again.
                SetFirewallProfileShowData(profile, ref showList, ref header);

                // A null list marks a direct profile with no packet filtering profile. Such a
                // profile prints nothing and uses no number, so labels stay consecutive.
                if (showList != null)
                {
                    ShowUtility.ShowData(isVerticalFormat ? "" : "CSV",
                                            showList,
                                            header,
                                            string.Format("{0}-{1}", ruleid, ++number));

                }

            }
        }

        /// <summary>
        /// 表示するファイヤーウォール情報をセットします。
        /// </summary>
        /// <param name="profile">プロファイル</param>
        /// <param name="showList">表示リスト（参照渡し）</param>
        /// <param name="header">ヘッダー（参照渡し）</param>
        private void SetFirewallProfileShowData(FirewallProfile profile, ref Dictionary<string, string> showList, ref List<string> header)
        {

            //Direct指定がされていない場合
            if (profile.DirectFlag == false)
            {

                //通常のプロファイル情報を取得し、OutPutする
                showList = ShowUtility.GetFirewallProfileInfo(profile);

                //縦では、PacketFilteringProfileも表示するようにする
                if (isVerticalFormat)
                {
                    // This clears and refills the caller's list in place. The vertical header
                    // becomes csvType_FilteringOrder followed by the firewall profile columns.
                    header.Clear();
                    header.Add(ShowUtility.csvType_FilteringOrder);
                    header.AddRange(ShowUtility.GetFormatHeader(null, ElementType.FirewallProfile));
                }

                // Non-direct profiles are finished here; the packet filtering branch below applies
                // only to direct ones.
                return;

            }

            //パケットフィルターを持っていない場合、ありえない
            if (profile.PacketFilteringProfiles == null || profile.PacketFilteringProfiles.Count <= 0)
            {

                // Setting showList to null tells ShowFirewallProfileInfo to skip this profile.
                showList = null;
                return;

            }

            //パケットフィルタリングプロファイルのみ、コントローラー側に設定するので、取得
            PacketFilteringProfile pfp = profile.PacketFilteringProfiles[0];

            // Only the first packet filtering profile is shown, and it takes the profile's number
            // so its row displays that number.
            pfp.Number = profile.Number;

            //ShowList情報を取得
            showList = ShowUtility.GetPacketFilteringProfileInfo(pfp);

            //縦では、ヘッダー情報を差し替える
            if (isVerticalFormat)
            {
                // Unlike the non-direct case, this assigns a new list to header, so the caller's
                // variable now refers to the packet filtering header.
                header = ShowUtility.GetFormatHeader(null, ElementType.PacketFilteringProfile);
            }

        }

        /// <summary>
        /// VirtualTenantNetwork情報を表示します
        /// </summary>
        private void ShowVirtualTenantNetworkInfo(VirtualTenantNetworkSetting vtnSetting)
        {
            List<string> header = ShowUtility.GetFormatHeader(null, ElementType.VirtualTenantNetworkSetting);
            if (!isVerticalFormat)
            {
                ShowUtility.ShowFormatHeader(header);
            }

            // A network without a VTN setting shows only the header.
            if (vtnSetting == null)
            {
                return;
            }

            int number = 0;
            // Bridge rows are labeled Brige-1, Brige-2 and so on, in list order.
            string bridgeid = "Brige";

            foreach (VirtualBridgeDefinition vbd in vtnSetting.VirtualBridgeDefinitions)
            {
                Dictionary<string, string> showList = ShowUtility.GetVirtualBridgeInfo(vbd);

                ShowUtility.ShowData(isVerticalFormat ? "" : "CSV",
                                         showList,
                                         header,
                                         string.Format("{0}-{1}", bridgeid, ++number));
            }

        }

        #endregion

    }
}
