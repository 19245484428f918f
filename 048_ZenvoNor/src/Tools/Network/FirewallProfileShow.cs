/*
 * Lists firewall profiles on the console: all of them, or one named profile followed by its packet
 * filtering rules. ParseParams stores an optional profile name and the -vertical flag in fields
 * that Invoke reads later. Invoke either enumerates every profile through the proxy or looks up
 * one through NetworkUtility, then hands the list to ShowFirewallProfileInfo. That method prints a
 * header and one record per profile in CSV or vertical form. Only the single-profile path goes on
 * to print each profile's rules through ShowPacketFilteringProfileInfo.
 */
namespace ZenvoNor.Tools.Network
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;

    /// <summary>
    /// FirewallProfileShowクラスであります。
    /// </summary>
    [CommandAttribute("firewallprofile show", Help = "COMMANDFirewallProfileShow", Description = "TargetFirewallProfileShow")]
    [CommandConstants(MaxParamNumber = 2, Options = new string[] { "-vertical" })]
    internal class FirewallProfileShow : CommandBase
    {
        /// <summary>
        /// ファイアーウォールプロファイル文字列であります
        /// </summary>
        private const string PROFILENAME = "ProfileName";

        /// <summary>
        /// エラー確認文字列であります
        /// </summary>
        private const string OPTION_VERTICAL = "-vertical";

        /// <summary>
        /// FirewallProfileShowコンストラクタです。
        /// </summary>
        public FirewallProfileShow()
        {
        }

        /// <summary>
        /// ファイアーウォールプロファイル名を格納する変数であります
        /// </summary>
        private string firewallProfileName = string.Empty;

        /// <summary>
        /// 出力形式指定（True:縦形式 / False:CSV形式）
        /// </summary>
        private bool isVerticalFormat;

        /// <summary>
        /// 引数を解析するインスタンスメソッドです
        /// </summary>
        /// <param name="args">インスタンスメソッドに渡す値</param>
        /// <returns>解析が成功した場合は true、失敗した場合は false を返します。</returns>
        protected override bool ParseParams(string[] args)
        {
            // More than one positional value is refused. The error text goes into
            // ParameterCheckErrorString and the method returns false.
            if (this.CommandParams.Length > 1)
            {
                this.ParameterCheckErrorString = string.Format(
                                                                CultureInfo.CurrentCulture,
                                                                Resource.ParameterNumberError);
                return false;
            }

            // ファイアーウォールプロファイル名
            if (this.CommandParams.Length == 1)
            {
                // With no positional value, firewallProfileName stays empty, and Invoke reads that
                // as a request to list every profile.
                this.firewallProfileName = this.CommandParams[0];
            }

            // 出力形式指定
            if (this.OptionParamTable.ContainsKey(OPTION_VERTICAL))
            {
                // Only the option's presence matters. Any values given with -vertical are not
                // read.
                this.isVerticalFormat = true;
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

            // An empty name selects the enumerate-all path, with rule details turned off by
            // passing false.
            if (string.IsNullOrEmpty(firewallProfileName))
            {
                // ファイアーウォールプロファイル全件取得
                ShowFirewallProfileInfo(Context.Instance.Proxy.EnumerateFirewallProfile(), false);
            }
            else
            {
                // ファイアーウォールプロファイルの取得
                FirewallProfile showProfile = NetworkUtility.GetFirewallProfile(this.firewallProfileName);
                // An unknown name raises ArgumentException with the NotDefined message, naming
                // ProfileName and the given value. The completion log message is then not written.
                if (showProfile == null)
                {
                    // ファイアーウォールプロファイルなし
                    throw new ArgumentException(string.Format(
                                                                CultureInfo.CurrentCulture,
                                                                Resource.NotDefined,
                                                                PROFILENAME,
                                                                firewallProfileName));
                }
                // The single profile is wrapped in a one-element array so the same display routine
                // serves both paths. Passing true adds the rule listing.
                ShowFirewallProfileInfo(new FirewallProfile[] { showProfile }, true);
            }

            Logger.CompleteMessage();
            // Nothing is returned, because all output has already been written by ShowUtility.
            return null;
        }

        /// <summary>
        /// ファイアーウォールプロファイル情報を表示する関数です。
        /// <param name="profileList">ファイアーウォールプロファイルリスト</param>
        /// <param name="outputDetail">パケットフィルタリングルール情報表示有無</param>
        /// </summary>
        private void ShowFirewallProfileInfo(IList<FirewallProfile> profileList, bool outputDetail)
        {
            // ヘッダ行取得
            IList<string> outputHeaders = ShowUtility.GetFormatHeader(null, ElementType.FirewallProfile, null);
            // In CSV form the header is printed once before all records. In vertical form it is
            // skipped here, and the headers are still passed to ShowData for each record.
            if (!this.isVerticalFormat)
            {
                // HEADER出力
                ShowUtility.ShowFormatHeader(outputHeaders);
            }

            int count = 0;
            string collectionName = "FirewallProfile";
            // Null entries are skipped and do not advance the counter.
            foreach (FirewallProfile profile in profileList)
            {
                if (profile != null)
                {
                    // 情報表示
                    IDictionary<string, string> outputValues = ShowUtility.GetFirewallProfileInfo(profile);
                    // The mode string is empty for vertical output and "CSV" otherwise. A
                    // one-element list is labelled "FirewallProfile". Longer lists get numbered
                    // labels, and count only grows for non-null entries. For example, in a
                    // three-entry list whose second entry is null, the labels are
                    // FirewallProfile-1 and FirewallProfile-2.
                    ShowUtility.ShowData(
                                        (this.isVerticalFormat ? string.Empty : "CSV"),
                                        outputValues,
                                        outputHeaders,
                                        (profileList.Count == 1 ? collectionName : string.Format("{0}-{1}", collectionName, ++count)));

                    // ファイアーウォールプロファイル情報の表示
                    if (outputDetail)
                    {
                        // A profile's rules are printed right after its own record. In CSV form
                        // this means a rule header block follows each profile.
                        ShowPacketFilteringProfileInfo(profile.PacketFilteringProfiles);
                    }
                }
            }
        }

        /// <summary>
        /// パケットフィルタリングルール情報を表示する関数です。
        /// <param name="ruleList">パケットフィルタリングルールリスト</param>
        /// </summary>
        private void ShowPacketFilteringProfileInfo(IList<PacketFilteringProfile> ruleList)
        {
            // ヘッダ行取得
            IList<string> outputHeaders = ShowUtility.GetFormatHeader(null, ElementType.PacketFilteringProfile, null);
            // The rule header is printed before the emptiness check, so it still appears when a
            // profile has no rules.
            if (!this.isVerticalFormat)
            {
                // HEADER出力
                ShowUtility.ShowFormatHeader(outputHeaders);
            }

            // A null or empty rule list ends the method after the header.
            if (ruleList == null || ruleList.Count <= 0)
            {
                return;
            }

            int count = 0;
            string collectionName = "PacketFilteringRule";
            foreach (PacketFilteringProfile rule in ruleList)
            {
                // 情報表示
                IDictionary<string, string> outputValues = ShowUtility.GetPacketFilteringProfileInfo(rule);
                // Rules are always numbered, even when there is only one, for example
                // "PacketFilteringRule-1".
                ShowUtility.ShowData(
                                    (this.isVerticalFormat ? string.Empty : "CSV"),
                                    outputValues,
                                    outputHeaders,
                                    (string.Format("{0}-{1}", collectionName, ++count)));
            }
        }
    }
}
