/*
 * Adds a firewall profile, a firewall device assignment and/or address translation to a named
 * network setting, then writes the changed setting back through the proxy. ParseParams fills the
 * fields from the network name, an optional profile name and the -firewall, -nat and -order
 * options. Invoke resolves each name to a model object and throws ArgumentException when one is
 * missing. DuplicateFirewallCheck then settles which firewall device to use, possibly the only one
 * registered. SetFirewallSetting and SetFirewallProfile edit the first FirewallSettings entry,
 * creating it when absent, before the tag is fetched and the update is sent. Only
 * FirewallSettings[0] is read or changed.
 */
namespace ZenvoNor.Tools.Network
{
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// NetworkAddFirewallSettingクラスであります。
    /// </summary>
    [CommandAttribute("network add-firewallsetting", Help = "COMMANDNetworkAddFirewallSetting", Description = "TargetNetworkAddFirewallSetting")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 7, Options = new string[] { "-firewall", "-nat", "-order" })]
    internal class NetworkAddFirewallSetting : CommandBase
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
        /// エラー確認文字列であります
        /// </summary>
        private const string OPTION_FIREWALL = "-firewall";

        /// <summary>
        /// エラー確認文字列であります
        /// </summary>
        private const string OPTION_NAT = "-nat";

        /// <summary>
        /// エラー確認文字列であります
        /// </summary>
        private const string OPTION_ORDER = "-order";

        /// <summary>
        /// ファイアーウォールプロファイル名を格納する変数であります
        /// </summary>
        private string firewallProfileName = string.Empty;

        /// <summary>
        /// ファイアーウォール名を格納する変数であります
        /// </summary>
        private string firewallName = string.Empty;

        /// <summary>
        /// NetworkAddFirewallSettingコンストラクタです。
        /// </summary>
        public NetworkAddFirewallSetting()
        {
        }

        /// <summary>
        /// ネットワーク設定名を格納する変数であります
        /// </summary>
        private string networkName;

        /// <summary>
        /// ネットワーク地アドレス変換有効フラグ
        /// </summary>
        private bool isNat;

        /// <summary>
        /// ファイアーウォールプロファイル挿入番号
        /// </summary>
        private int orderNumber;

        /// <summary>
        /// 引数を解析するインスタンスメソッドです
        /// </summary>
        /// <param name="args">インスタンスメソッドに渡す値</param>
        /// <returns>解析が成功した場合は true、失敗した場合は false を返します。</returns>
        protected override bool ParseParams(string[] args)
        {
            // At most two positional values are allowed: the network name and the profile name.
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
                // The network name is the one required positional value.
                this.ParameterCheckErrorString = string.Format(
                                                                CultureInfo.CurrentCulture,
                                                                Resource.NotOmissible,
                                                                NETWORKNAME);
                return false;
            }
            this.networkName = this.CommandParams[0];

            // ファイアーウォールプロファイル
            if (this.CommandParams.Length == 2)
            {
                // Without a second value, firewallProfileName stays empty. Invoke then passes a
                // null profile on, and no profile is added.
                this.firewallProfileName = this.CommandParams[1];
            }

            // ファイアーウォール
            if (this.OptionParamTable.ContainsKey(OPTION_FIREWALL))
            {
                // -firewall given without a value is an error. When several values are given, only
                // the first is used.
                if (OptionParamTable[OPTION_FIREWALL].Length < 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                                                                   CultureInfo.CurrentCulture,
                                                                   Resource.OptionError,
                                                                   OPTION_FIREWALL);
                    return false;
                }

                this.firewallName = this.OptionParamTable[OPTION_FIREWALL][0];
            }

            // ネットワークアドレス変換
            if (this.OptionParamTable.ContainsKey(OPTION_NAT))
            {
                // Only the presence of -nat matters.
                this.isNat = true;
            }

            // ファイアーウォールプロファイル挿入番号
            if (this.OptionParamTable.ContainsKey(OPTION_ORDER))
            {
                if (this.OptionParamTable[OPTION_ORDER].Length < 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                                                                   CultureInfo.CurrentCulture,
                                                                   Resource.OptionError,
                                                                   OPTION_ORDER);
                    return false;
                }
                int num = 0;
                // The order must parse as an integer of at least 1. For example, "0", "-2" or
                // "abc" give IllegalValueError with the raw text. When -order is absent,
                // orderNumber stays 0, and SetFirewallProfile treats that as append.
                if (!int.TryParse(this.OptionParamTable[OPTION_ORDER][0], out num) || num <= 0)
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

            // A network name that resolves to nothing stops the command before any change is made.
            NetworkSetting networkSetting = NetworkUtility.GetNetworkSetting(networkName);
            // ネットワーク設定名存在チェック
            if (networkSetting == null)
            {
                throw new ArgumentException(string.Format(
                                                           CultureInfo.CurrentCulture,
                                                           Resource.NotDefined,
                                                           NETWORKNAME,
                                                           networkName));
            }

            // profile stays null when no profile name was given.
            FirewallProfile profile = null;
            if (!string.IsNullOrEmpty(firewallProfileName))
            {
                // ファイアーウォールプロファイル存在チェック
                profile = NetworkUtility.GetFirewallProfile(this.firewallProfileName);
                if (profile == null)
                {
                    throw new ArgumentException(string.Format(
                                                           CultureInfo.CurrentCulture,
                                                           Resource.NotDefined,
                                                           PROFILENAME,
                                                           firewallProfileName));
                }
            }

            // firewall stays null unless -firewall was given. DuplicateFirewallCheck may still
            // fill it in below.
            NetworkDevice firewall = null;
            if (!string.IsNullOrEmpty(firewallName))
            {
                // ファイアーウォール登録とネットワーク設定内のファイアーウォール登録の重複チェック
                firewall = NetworkUtility.GetNetworkDevice(firewallName, NetworkDeviceType.Firewall);
                // A name that does not resolve to a device of type Firewall raises NotFound,
                // quoting the option name and value.
                if (firewall == null)
                {
                    throw new ArgumentException(string.Format(
                                                            CultureInfo.CurrentCulture,
                                                            Resource.NotFound,
                                                            OPTION_FIREWALL,
                                                            firewallName));
                }
            }

            // 重複FW/指定なしFW設定チェック
            DuplicateFirewallCheck(networkSetting, ref firewall);

            // After DuplicateFirewallCheck, a null firewall means the setting already names a
            // firewall and none was given here, so the existing assignment is kept.
            Logger.DebugLogging(string.Format("Target firewall = {0}", firewall == null ? "registered firewall" : firewall.Name));

            // NAT can be requested when no firewall setting exists yet, or when the first one
            // already has translation on. Otherwise NotModified is raised. For example, an
            // existing setting with the flag false plus -nat throws; an existing flag of true plus
            // -nat proceeds.
            if (isNat && networkSetting.FirewallSettings.Count > 0 && !networkSetting.FirewallSettings[0].AddressTranslationFlag)
            {
                throw new ArgumentException(string.Format(
                                                           CultureInfo.CurrentCulture,
                                                           Resource.NotModified,
                                                           Resource.NetworkAddressTranslation));
            }

            // All edits are made to the in-memory networkSetting, and nothing is saved until
            // UpdateNetworkSetting below.
            SetFirewallSetting(networkSetting, firewall, profile);

            // ネットワーク設定タグIDの取得
            string tagId = Context.Instance.Proxy.GetTagByNetworkId(networkSetting.Network.Identifier);

            // Logging happens after the edits and before the update, so the log shows the values
            // that are sent.
            DebugLogging(networkSetting, tagId);

            // ネットワーク設定の更新
            Context.Instance.Proxy.UpdateNetworkSetting(networkSetting, tagId);

            Logger.CompleteMessage();
            return null;
        }

        /// <summary>
        /// ファイアーウォール登録の重複チェックを行う関数です。
        /// </summary>
        /// <param name="networkSetting">ネットワーク設定情報。</param>
        /// <param name="firewall">ファイアーウォール情報。</param>
        private void DuplicateFirewallCheck(NetworkSetting networkSetting, ref NetworkDevice firewall)
        {
            // A setting counts as having no firewall when the list is empty or its first entry has
            // no firewall name.
            if (networkSetting.FirewallSettings.Count <= 0
                || string.IsNullOrEmpty(networkSetting.FirewallSettings[0].FirewallName))
            {
                // ファイアーウォール未登録の場合

                // ファイアーウォールの指定がない場合は、ファイアーウォールの数を確認して１つなら自動選択
                if (string.IsNullOrEmpty(firewallName) && !TryGetSolitaryFirewallName(out firewall))
                {
                    // Raised when -firewall was omitted and the number of registered firewalls is
                    // zero or more than one, so none can be chosen automatically. When a name was
                    // given, TryGetSolitaryFirewallName is not called because of short-circuit
                    // evaluation.
                    throw new ArgumentException(string.Format(
                                                                CultureInfo.CurrentCulture,
                                                                Resource.NotOmissibleFirewall,
                                                                OPTION_FIREWALL));
                }
            }
            else
            {
                // ファイアーウォール登録済の場合
                if (!string.IsNullOrEmpty(firewallName)
                    && NetworkUtility.CompareString(networkSetting.FirewallSettings[0].FirewallName, firewallName))
                {
                    // When a firewall is already registered, a given name is refused if
                    // NetworkUtility.CompareString returns true for it and the registered name.
                    // Otherwise the given firewall replaces the registered one in
                    // SetFirewallSetting.
                    throw new ArgumentException(string.Format(
                                                                CultureInfo.CurrentCulture,
                                                                Resource.AlreadyRegistered2,
                                                                networkSetting.FirewallSettings[0].FirewallName,
                                                                OPTION_FIREWALL,
                                                                firewallName));
                }
            }
        }

        /// <summary>
        /// ファイアーウォールが1つならそのファイアーウォールを取得する関数です。
        /// </summary>
        /// <param name="firewall">ファイアーウォールの設定</param>
        /// <returns>ファイアーウォールが1つなら true を、1つでなければ false を返す</returns>
        private bool TryGetSolitaryFirewallName(out NetworkDevice firewall)
        {
            // The out value is set to null first, so callers see null whenever false is returned.
            firewall = null;
            // Filters every network device returned by the proxy down to those typed as Firewall.
            var firewallList = Context.Instance.Proxy
                                               .EnumerateNetworkDevice()
                                               .FindAll(device => device.Type == NetworkDeviceType.Firewall);

            Logger.DebugLogging(string.Format("Firewall Count = {0}", firewallList.Count));
            // Only exactly one firewall is picked. A count of 0 or 2 and more returns false.
            if (firewallList.Count == 1)
            {
                firewall = firewallList[0];
                return true;
            }

            return false;
        }

        /// <summary>
        /// ファイアーウォール・プロファイルを追加する関数です。
        /// </summary>
        /// <param name="networkSetting">ネットワーク設定情報</param>
        /// <param name="firewall">ファイアーウォール情報</param>
        /// <param name="profile">ファイアーウォール・プロファイル情報</param>
        private void SetFirewallSetting(NetworkSetting networkSetting, NetworkDevice firewall, FirewallProfile profile)
        {
            // ファイアーウォール未登録の場合は、新規に作成する処理。
            if (networkSetting.FirewallSettings.Count <= 0)
            {
                // ファイアーウォール割り当て情報新規作成
                networkSetting.FirewallSettings.SetItems(new FirewallSetting[] { new FirewallSetting() });
                // A newly created entry gets the network id and an empty profile array, so later
                // code can read FirewallProfiles and FirewallSettings[0] without a missing entry.
                networkSetting.FirewallSettings[0].NetworkId = networkSetting.Network.Identifier;
                networkSetting.FirewallSettings[0].FirewallProfiles.SetItems(new FirewallProfile[] { });
            }

            // A null firewall leaves the existing device id and name untouched.
            if (firewall != null)
            {
                networkSetting.FirewallSettings[0].FirewallDeviceId = firewall.Identifier;
                networkSetting.FirewallSettings[0].FirewallName = firewall.Name;
            }

            // This command can only turn translation on, never off.
            if (isNat)
            {
                networkSetting.FirewallSettings[0].AddressTranslationFlag = true;
            }

            // The profile is placed last, after the device and NAT fields are settled.
            SetFirewallProfile(networkSetting, profile);
        }

        /// <summary>
        /// ファイアーウォール・プロファイル設定を行う関数です。
        /// </summary>
        /// <param name="networkSetting">ネットワーク設定情報</param>
        /// <param name="profile">ファイアーウォール・プロファイル情報</param>
        private void SetFirewallProfile(NetworkSetting networkSetting, FirewallProfile profile)
        {
            // 指定がない場合は、プロファイルのみ返す。
            if (profile == null)
            {
                // With no profile, the profile list is left as it is.
                return;
            }

            List<FirewallProfile> list = new List<FirewallProfile>();
            // The current profiles are copied into a new list, edited there, and written back in
            // one SetItems call.
            if (networkSetting.FirewallSettings[0].FirewallProfiles != null)
            {
                list = new List<FirewallProfile>(networkSetting.FirewallSettings[0].FirewallProfiles);
            }

            // プロファイルが登録数を超えている場合は、追加とする。
            if (list.Count <= 0
                || orderNumber <= 0
                || orderNumber > list.Count)
            {
                // Append is used when the list is empty, no order was given (0), or the order is
                // past the end. For example, with 3 profiles, order 5 or no -order makes the new
                // one 4th. Order 2 goes to the else branch and inserts at index 1, pushing the old
                // 2nd and 3rd down.
                list.Add(profile);
            }
            else
            {
                list.Insert(orderNumber - 1, profile);
            }

            // The list contents are replaced with the rebuilt order.
            networkSetting.FirewallSettings[0].FirewallProfiles.SetItems(list.ToArray());
        }

        /// <summary>
        /// デバッグ情報ログメソッドです。
        /// </summary>
        /// <param name="networkSetting">ネットワーク設定情報。</param>
        /// <param name="tagId">ネットワークタグ。</param>
        private void DebugLogging(NetworkSetting networkSetting, string tagId)
        {
            // FirewallSettings[0] exists here because SetFirewallSetting creates one when the list
            // was empty.
            Logger.DebugLogging(string.Format("network name = {0}", networkSetting.Network.Name));
            Logger.DebugLogging(string.Format(" tag = {0}", tagId));
            Logger.DebugLogging(string.Format(" firewall name = {0}", networkSetting.FirewallSettings[0].FirewallName));
            Logger.DebugLogging(string.Format(" nat flag = {0}", networkSetting.FirewallSettings[0].AddressTranslationFlag));
            Logger.DebugLogging(string.Format(" profile count = {0}", networkSetting.FirewallSettings[0].FirewallProfiles == null ? 0 : networkSetting.FirewallSettings[0].FirewallProfiles.Count));
            foreach (FirewallProfile profile in networkSetting.FirewallSettings[0].FirewallProfiles ?? new FirewallProfile[] { })
            {
                // Entries whose Number is not positive are logged as "new" instead of a number.
                Logger.DebugLogging(string.Format(" order = {0}", profile.Number > 0 ? profile.Number.ToString() : "new"));
                Logger.DebugLogging(string.Format(" profile name = {0}", profile.Name));
            }
        }
    }
}
