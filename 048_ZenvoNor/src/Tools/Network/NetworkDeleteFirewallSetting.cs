/*
 * Removes from a network setting either one firewall profile, chosen by name or by 1-based
 * position, or the whole firewall assignment, then saves the result through the proxy. ParseParams
 * accepts the network name, an optional profile name and the -order option, and refuses a profile
 * name together with -order. Invoke loads the setting and requires at least one firewall setting.
 * SetDeletedFirewallProfileList then edits FirewallSettings[0] or empties the list, and
 * UpdateNetworkSetting is called with the network's tag.
 */
namespace ZenvoNor.Tools.Network 
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;
    using ZenvoNor.Tools;

    /// <summary>
    /// NetworkDeleteFirewallSettingクラスであります。
    /// </summary>
    [CommandAttribute("network delete-firewallsetting", Help = "COMMANDNetworkDeleteFirewallSetting", Description = "TargetNetworkDeleteFirewallSetting")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 3, Options = new string[] { "-order" })]
    internal class NetworkDeleteFirewallSetting : CommandBase
    {
        /// <summary>
        /// ネットワーク設定名文字列であります
        /// </summary>
        private const string NETWORKNAME = "NetworkName";

        /// <summary>
        /// ファイアーウォールプロファイル文字列であります
        /// </summary>
        private const string PROFILENAME = "ProfileName";

        /// <summary>
        /// ファイアーウォールプロファイル文字列であります
        /// </summary>
        private const string OPTION_ORDER = "-order";

        /// <summary>
        /// ファイアーウォールプロファイル名を格納する変数であります
        /// </summary>
        private string firewallProfileName = string.Empty;

        /// <summary>
        /// NetworkDeleteFirewallSettingコンストラクタです。
        /// </summary>
        public NetworkDeleteFirewallSetting()
        {
        }

        /// <summary>
        /// NW設定名を格納する変数であります
        /// </summary>
        private string networkName;

        /// <summary>
        /// ファイアーウォールプロファイル削除番号
        /// </summary>
        private int orderNumber;

        /// <summary>
        /// 引数を解析するインスタンスメソッドです
        /// </summary>
        /// <param name="args">インスタンスメソッドに渡す値</param>
        /// <returns>解析が成功した場合は true、失敗した場合は false を返します。</returns>
        protected override bool ParseParams(string[] args)
        {
            // At most the network name and one profile name are accepted as positional values.
            if (this.CommandParams.Length > 2)
            {
                this.ParameterCheckErrorString = string.Format(
                                                                CultureInfo.CurrentCulture,
                                                                Resource.ParameterNumberError);
                return false;
            }

            // ネットワーク設定名
            if (this.CommandParams.Length < 1)
            {
                // The network name cannot be omitted.
                this.ParameterCheckErrorString = string.Format(
                                                                CultureInfo.CurrentCulture,
                                                                Resource.NotOmissible,
                                                                NETWORKNAME);
                return false;
            }
            this.networkName = this.CommandParams[0];

            // ファイアーウォールプロファイル名
            if (this.CommandParams.Length == 2)
            {
                // With no second value, firewallProfileName stays empty, which lets -order or
                // whole-assignment removal apply.
                this.firewallProfileName = this.CommandParams[1];
            }

            // ファイアーウォールプロファイル削除番号
            if (this.OptionParamTable.ContainsKey(OPTION_ORDER))
            {
                // -order given without a value is an error.
                if (OptionParamTable[OPTION_ORDER].Length < 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                                                                    CultureInfo.CurrentCulture,
                                                                    Resource.OptionError,
                                                                    OPTION_ORDER);
                    return false;
                }

                // -order指定時は、プロファイル名を指定不可
                if (!string.IsNullOrEmpty(firewallProfileName))
                {
                    // This check depends on firewallProfileName having been set above. Parsing the
                    // positional values after the options would let a name and -order pass
                    // together.
                    this.ParameterCheckErrorString = string.Format(
                                                                    CultureInfo.CurrentCulture,
                                                                    Resource.IllegalValueError,
                                                                    OPTION_ORDER,
                                                                    this.OptionParamTable[OPTION_ORDER][0]);
                    return false;
                }

                int num = 0;
                // The position must be an integer of at least 1. When -order is absent,
                // orderNumber stays 0, which later means removing the whole firewall assignment.
                if (!int.TryParse(this.OptionParamTable[OPTION_ORDER][0], out num) || num < 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                                                                    CultureInfo.CurrentCulture,
                                                                    Resource.IllegalValueError,
                                                                    OPTION_ORDER,
                                                                    this.OptionParamTable[OPTION_ORDER][0]);
                    return false;
                }
                this.orderNumber = num;
            }

            return true;
        }

        /// <summary>
        /// cmdletを実行する
        /// </summary>
        /// <returns>コンソール出力に書き出す値</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // ネットワーク設定の取得
            NetworkSetting networkSetting = NetworkUtility.GetNetworkSetting(networkName);
            // ネットワーク存在チェック
            if (networkSetting == null)
            {
                // An unknown network stops the command before anything changes.
                throw new ArgumentException(string.Format(
                                                           CultureInfo.CurrentCulture,
                                                           Resource.NotDefined,
                                                           NETWORKNAME,
                                                           networkName));
            }
            // ファイアーウォール登録の存在チェック
            if (networkSetting.FirewallSettings.Count <= 0)
            {
                // A network with no firewall setting raises NotDefined, labelled ProfileName and
                // quoting the network name.
                throw new ArgumentException(string.Format(
                                                           CultureInfo.CurrentCulture,
                                                           Resource.NotDefined,
                                                           PROFILENAME,
                                                           networkName));
            }

            // The edits happen in memory, and the update call below saves them.
            SetDeletedFirewallProfileList(networkSetting);

            // ネットワーク設定の更新
            Context.Instance.Proxy.UpdateNetworkSetting(
                                                networkSetting,
                                                Context.Instance.Proxy.GetTagByNetworkId(networkSetting.Network.Identifier));

            Logger.CompleteMessage();
            return null;
        }

        /// <summary>
        /// 削除後のファイアーウォールプロファイルリストの作成を行う関数です。
        /// </summary>
        /// <param name="networkSetting">ネットワーク設定情報</param>
        private void SetDeletedFirewallProfileList(NetworkSetting networkSetting)
        {
            // The first setting's profiles are copied so they can be edited before being written
            // back.
            List<FirewallProfile> list = new List<FirewallProfile>(networkSetting.FirewallSettings[0].FirewallProfiles);
            if (string.IsNullOrEmpty(firewallProfileName))
            {
                // With neither a profile name nor -order, every firewall setting is removed and
                // the copied list is not used.
                if (orderNumber == 0)
                {
                    networkSetting.FirewallSettings.SetItems(new List<FirewallSetting>().ToArray());
                    return;
                }

                // A position past the end raises NotDefined. For example, with 3 profiles, -order
                // 4 throws, while -order 3 removes the last one.
                if (list.Count < orderNumber)
                {
                    throw new ArgumentException(string.Format(
                                                               CultureInfo.CurrentCulture,
                                                               Resource.NotDefined,
                                                               OPTION_ORDER,
                                                               orderNumber));
                }

                // The 1-based position from the command line is turned into a 0-based index.
                list.RemoveAt(orderNumber - 1);
            }
            else
            {
                // The first profile for which NetworkUtility.CompareString returns true is taken.
                // Only that one is removed, even if others also match.
                FirewallProfile target = list.Find(profile => NetworkUtility.CompareString(profile.Name, firewallProfileName));
                if (target == null)
                {
                    // A name with no match raises NotDefined and nothing is saved.
                    throw new ArgumentException(string.Format(
                                                                CultureInfo.CurrentCulture,
                                                                Resource.NotDefined,
                                                                PROFILENAME,
                                                                firewallProfileName));
                }

                list.Remove(target);
            }

            // The shortened list replaces the first setting's profiles.
            networkSetting.FirewallSettings[0].FirewallProfiles.SetItems(list.ToArray());
        }
    }
}
