/*
 * Validates request models before any device work and interprets command results afterwards. The
 * model methods throw ArgumentException, ArgumentNullException, FormatException or
 * OperationException on the first problem found, and FirewallOperationBase catches these and
 * rethrows its own exceptions. AnalyzeErrorCode takes the return code from the second line of the
 * code text, treats "0" as success and "1" as no match, and otherwise builds a message by scanning
 * console lines for substrings listed in errorList.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.FirewallProvider.Operation
{
    /// <summary>
    /// FirewallProviderのエラーを解析するクラス
    /// </summary>
    public class ErrorAnalyzer
    {
        #region フィールド
        /// <summary>
        /// Compared as whole strings with the line GetReturnCode returns, so "00" or "0 " does not
        /// count as success.
        /// </summary>
        protected const string COMMAND_SUCCESS = "0";
        protected const string COMMAND_ERROR = "255";
        protected const string NO_MATCH_RULE = "1";

        // エラーコードリスト
        private Dictionary<string, string> errorList;

        #endregion フィールド

        #region パブリック メソッド

        /// <summary>
        /// errorList maps a substring to a format string whose {0} receives the console line
        /// containing it; it is read only when a non-success code leaves console lines to scan.
        /// </summary>
        public ErrorAnalyzer(Dictionary<string, string> errorList)
        {
            this.errorList = errorList;
        }

        public void AnalyzeNetworkProfile(NetworkProfile profile)
        {
            // Only null is rejected; the profile's contents are not inspected.
            if (profile == null)
            {
                throw new System.ArgumentNullException(typeof(NetworkDevice).ToString(),
                    string.Format(Resources.Error_Parameter_NoNetworkProfile));
            }
        }

        public void AnalyzeNetworkDevice(NetworkDevice device)
        {
            // Only a null IpAddress is rejected and an empty one passes; a null device throws
            // NullReferenceException here, which CheckNetworkDevice also catches and rewraps.
            if (device.IpAddress == null)
            {
                throw new System.ArgumentNullException(typeof(NetworkDevice).ToString(),
                    string.Format(Resources.Error_Parameter_NoNetworkDevice));
            }

            // A device whose ManagedSubStatus IsDeletePending reports as pending is refused with
            // an OperationException that includes the device string.
            if (FirewallUtility.IsDeletePending(device.ManagedSubStatus))
            {
                throw new OperationException(string.Format(Resources.Error_Parameter_DeletePending,
                    ModelStringBuilder.GetNetworkDeiviceString(device)));
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws: protocol, source address and
        /// port, destination address and port, the ICMP/IGMP port rule, then Handling.
        /// </summary>
        public void AnalyzeFilteringRule(PacketFilteringRule rule)
        {
            // マルチプロトコルは不正
            if (rule.Protocol == ProtocolType.MULTI_PROTOCOL)
            {
                throw new ArgumentException(Resources.Error_Parameter_Protocol);
            }

            // 送信元のIPアドレス、ポート番号の解析
            this.AnalyzeIpAddress(rule.SourceIpAddress);
            this.AnalyzePortNumber(rule.SourcePort);

            // 宛先のIPアドレス、ポート番号の解析
            this.AnalyzeIpAddress(rule.DestinationIpAddress);
            this.AnalyzePortNumber(rule.DestinationPort);

            if (rule.Protocol == ProtocolType.ICMP || rule.Protocol == ProtocolType.IGMP)
            {
                // プロトコルがICMP、IGMPの場合は、ポート番号をチェック
                if (rule.SourcePort != 0 || rule.DestinationPort != 0)
                {
                    // The message shows the first nonzero port, e.g. SourcePort 0 with
                    // DestinationPort 80 reports 80.
                    throw new ArgumentException(
                        string.Format(Resources.Error_Parameter_PortNumber, rule.SourcePort != 0 ? rule.SourcePort : rule.DestinationPort));
                }
            }

            // 処理方法の解析
            if (rule.Handling == TrafficHandlingType.NOT_FILTER)
            {
                throw new ArgumentException(Resources.Error_Parameter_Handling);
            }
        }

        public void AnalyzeTranslationRule(AddressTranslationRule rule)
        {
            // IPアドレスの解析
            this.AnalyzeIpAddress(rule.PrivateIpAddress);
            // Empty or null addresses pass, because AnalyzeIpAddress returns early for them.
            this.AnalyzeIpAddress(rule.PublicIpAddress);
        }

        public void AnalyzeErrorCode(string resultCode, string resultConsole)
        {
            // A null resultCode makes the StringReader constructor throw ArgumentNullException; an
            // empty one throws ArgumentException in GetReturnCode.
            string returnCode = GetReturnCode(resultCode);

            if (returnCode == COMMAND_SUCCESS)
            {
                // 成功
                return;
            }

            // NoMatchRuleException is left to callers: the delete operation treats it as a
            // warning, the create operation as a failure.
            if (returnCode == NO_MATCH_RULE)
            {
                // 特定のルール(削除ルール等)がマッチしない場合（何もしない->警告ログと成功）
                throw new NoMatchRuleException(Resources.Info_Console_NoMatchRule);
            }

            // その他の失敗
            string msg = CreateErrorMessege(resultConsole);

            // エラーメッセージが作成できた場合、またはエラーコードの場合に例外を送出する。
            if (!string.IsNullOrEmpty(msg) || returnCode == COMMAND_ERROR)
            {
                // When no message can be built (an empty console or one with a single line), only
                // the error code still fails; any other nonzero code passes as success.
                throw new OperationException(Resources.Error_Console_ExcutedCommand + msg);
            }
        }
        #endregion パブリック メソッド

        #region private メソッド
        /// <summary>
        /// IPアドレス文字列を解析する。
        /// 不正の場合は、対処する例外へ通知する。
        /// </summary>
        /// <param name="ipAddress"></param>
        private void AnalyzeIpAddress(string ipAddress)
        {
            // 値存在チェック
            if (string.IsNullOrEmpty(ipAddress))
            {
                // Null and empty strings are accepted as no address.
                return;
            }

            // IPアドレス書式解析
            // プレフィックス長
            if (ipAddress.Contains("/"))
            {
                // "/"は存在するはずのため、Nullチェック省略
                string[] ips = ipAddress.Split('/');

                // IPアドレスの解析
                TryIpAddressParse(ips[0]);

                // プレフィックス長数値チェック0～32
                if (Int32.Parse(ips[1]) < 0 || 32 < Int32.Parse(ips[1]))
                {
                    throw new FormatException(String.Format(Resources.Error_Parameter_IPAddress, ipAddress));
                }
            }
            // 範囲指定
            else if (ipAddress.Contains("-"))
            {
                string[] ips = ipAddress.Split('-');

                // 開始IPアドレスの解析
                TryIpAddressParse(ips[0]);

                // 終了IPアドレスの解析
                TryIpAddressParse(ips[1]);
            }
            // IPアドレス文字列単体
            else
            {
                // IPアドレスの解析
                TryIpAddressParse(ipAddress);
            }
        }

        /// <summary>
        /// IPアドレス文字列を変換し、失敗した場合は、対処する例外へ通知する。
        /// </summary>
        /// <param name="ipString"></param>
        private void TryIpAddressParse(String ipString)
        {
            System.Net.IPAddress ipAddress;
            // IPAddress.TryParse accepts both IPv4 and IPv6 text; the parsed value is discarded
            // and only success matters.
            if (!System.Net.IPAddress.TryParse(ipString, out ipAddress))
            {
                throw new FormatException(String.Format(Resources.Error_Parameter_IPAddress, ipString));
            }
        }

        /// <summary>
        /// ポート番号を解析する。不正の場合は例外を送出する。
        /// </summary>
        /// <param name="port"></param>
        private void AnalyzePortNumber(int port)
        {
            // ポート番号数値チェック0～65535
            if (port < 0 || 65535 < port)
            {
                // Both 0 and 65535 are allowed; -1 or 65536 throws.
                throw new ArgumentException(
                    String.Format(Resources.Error_Parameter_PortNumber, port));
            }
        }

        /// <summary>
        /// 戻り値の先頭行からリターンコードを解析する
        /// </summary>
        /// <param name="resultCode">戻り値</param>
        /// <returns>リターンコード</returns>
        private string GetReturnCode(string resultCode)
        {
            // 取得したデータが1行に纏めている場合は、StringReaderにより分割してくれる
            StringReader sr = new StringReader(resultCode);
            if (sr == null)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resources.Error_Console_Read));
            }

            // 開始を表す0行目を空読みする
            string line = sr.ReadLine();
            // An empty resultCode has no first line and is rejected. The first line is skipped and
            // the code is the second line, e.g. "x\n255" gives "255"; a single-line input gives
            // null, which matches none of the codes.
            if (line == null)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resources.Error_Console_Read));
            }

            // 最初の1行を読み込むことで戻り値を取得する
            return line = sr.ReadLine();
        }

        /// <summary>
        /// エラーメッセージ文字列を作成する
        /// </summary>
        /// <param name="resultConsole">コンソールログ</param>
        /// <returns></returns>
        private string CreateErrorMessege(string resultConsole)
        {
            // 取得したデータが1行に纏めている場合は、StringReaderにより分割してくれる
            StringReader sr = new StringReader(resultConsole);
            if (sr == null)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resources.Error_Console_Read));
            }

            // 開始を表す0行目を空読みする
            string line = sr.ReadLine();
            // The first console line is skipped as in GetReturnCode; an empty console yields null.
            if (line == null)
            {
                return null;
            }

            string consoleLine = string.Empty;
            StringBuilder output = new StringBuilder();

            // コンソールログの取得
            while ((consoleLine = sr.ReadLine()) != null)
            {
                // Keys are tried in the dictionary's enumeration order, and the first key found in
                // a line wins, returning at once and dropping the unmatched lines collected so
                // far.
                foreach (string str in errorList.Keys)
                {
                    if (consoleLine.Contains(str))
                    {
                        // Example: with key "denied" and console "h\nok\nperm denied", the result
                        // is errorList["denied"] formatted with "perm denied".
                        return string.Format(CultureInfo.CurrentCulture, errorList[str], consoleLine);
                    }
                }
                // Unmatched lines are joined with no separator, so "a" and "b" become "ab".
                output.Append(consoleLine);
            }

            return output.ToString();			// エラーリストに該当しないエラー
        }

        #endregion private メソッド
    }
}
