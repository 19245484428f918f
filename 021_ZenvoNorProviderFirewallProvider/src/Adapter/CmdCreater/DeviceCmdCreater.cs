/*
 * Builds the iptables shell command strings that the firewall adapter sends over SSH. An abstract
 * base declares five command builders (test, filtering rule, address translation, save and product
 * data), and the iptables subclass implements each of them. Rule commands choose append (-A) or
 * delete (-D) from the request's profile request, add the chain name from FirewallUtility, and
 * then add the rule's conditions. Every address is wrapped in single quotes so the remote shell
 * receives it as one argument. The test and product-data commands share the version command, and
 * the save command writes the ruleset to a fixed file.
 */
using System;
using System.Linq;
using System.Text;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.FirewallProvider.Adapter.CmdCreater
{
    #region Base
    /// <summary>
    /// 装置制御コマンド作成基底クラスです。
    /// 継承によって装置ごとのコマンドを作成します。
    /// </summary>
    public abstract class DeviceCmdCreater
    {
        /// <summary>
        /// コマンドの実行テストを行う為のコマンドを生成します。
        /// </summary>
        /// <returns>コマンド</returns>
        public abstract string GetTestExcuteCmd();

        /// <summary>
        /// フィルタリングルールを装置に設定するコマンドを生成します。
        /// </summary>
        /// <param name="rule">設定するパケットフィルタリングルール</param>
        /// <param name="request">プロファイル要求</param>
        /// <returns>コマンド</returns>
        public abstract string GetConfigureFilteringRuleCmd(PacketFilteringRule rule, ConfigureRequest request);

        /// <summary>
        /// アドレス変換ルールを装置に設定するコマンドを生成します。
        /// </summary>
        /// <param name="rule">設定するアドレス変換ルール</param>
        /// <param name="request">プロファイル要求</param>
        /// <returns>コマンド</returns>
        public abstract string GetConfigureTranslationRuleCmd(AddressTranslationRule rule, ConfigureRequest request);

        /// <summary>
        /// 設定情報の保存を実行するコマンドを生成します。
        /// </summary>
        /// <returns>コマンド</returns>
        public abstract string GetSaveConfigDataCmd();

        /// <summary>
        /// 製品タイプを取得するコマンドを生成します。
        /// </summary>
        /// <returns>コマンド</returns>
        public abstract string GetProductDataCmd();
    }
    #endregion

    #region Iptables
    /// <summary>
    /// Iptables装置制御コマンド作成クラスです。
    /// DeviceCmdCreaterを継承しIptables装置のコマンドを作成します。
    /// </summary>
    public class IptablesCmdCreater : DeviceCmdCreater
    {
        #region 定数
        /// <summary>
        /// iptablesのバージョンを表示するコマンド
        /// </summary>
        protected const string IPTABLES_CONTROLFILE = "iptables -V";
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コマンド作成を行うコンストラクタです。
        /// </summary>
        public IptablesCmdCreater()
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// フィルタリングルールを装置に設定するコマンドを生成します。
        /// </summary>
        /// <param name="rule">設定するパケットフィルタリングルール</param>
        /// <param name="request">プロファイル要求</param>
        /// <returns>コマンド</returns>
        public override string GetConfigureFilteringRuleCmd(PacketFilteringRule rule, ConfigureRequest request)
        {
            StringBuilder command = new StringBuilder();

            switch (request.ProfileRequest)
            {
                case ProfileRequest.Create:
                    command.Append("iptables -A ");
                    break;

                case ProfileRequest.Destroy:
                    command.Append("iptables -D ");
                    break;

                // Any profile request other than Create or Destroy throws NotSupportedException
                // before any text is returned, so the caller never receives a partial command.
                default:
                    throw new NotSupportedException(string.Format(Resources.Error_NotSupport_ProfileRequest, request.ProfileRequest));
            }

            command.Append(FirewallUtility.ToChainType(request.ConfigureChain));
            command.Append(" ");
            command.Append(CreateFilteringRuleCmd(rule));

            return command.ToString();
        }


        /// <summary>
        /// パケットフィルタリングルールの条件を生成します。
        /// </summary>
        /// <param name="rule">設定するパケットフィルタリングルール</param>
        /// <returns>条件コマンド文字列</returns>
        private string CreateFilteringRuleCmd(PacketFilteringRule rule)
        {
            // isRange records whether the iprange match was already added for the source address,
            // so a destination range does not add -m iprange a second time.
            bool isRange = false;
            StringBuilder condition = new StringBuilder();

            // The ALL protocol adds no -p option at all.
            if (rule.Protocol != ProtocolType.ALL)
                condition.AppendFormat("-p {0} ", FirewallUtility.ToProtocolType(rule.Protocol));

            // A null or empty address adds no address condition.
            if (!string.IsNullOrEmpty(rule.SourceIpAddress))
            {
                //送信元IPが範囲指定される場合の条件文字列生成
                if (rule.SourceIpAddress.Contains("-"))
                {
                    condition.AppendFormat("-m iprange --src-range {0} ", QuoteArgument(rule.SourceIpAddress));
                    isRange = true;
                }
                else
                {
                    condition.AppendFormat("-s {0} ", QuoteArgument(rule.SourceIpAddress));
                }
            }

            // A port of 0 adds no port condition; nonzero ports are written unquoted, as numbers.
            if (rule.SourcePort != 0)
            {
                condition.AppendFormat("--sport {0} ", rule.SourcePort);
            }

            if (!string.IsNullOrEmpty(rule.DestinationIpAddress))
            {
                //送信先IPが範囲指定される場合の条件文字列生成
                if (rule.DestinationIpAddress.Contains("-"))
                {
                    // When both addresses are ranges the output reads -m iprange --src-range 'a-b'
                    // --dst-range 'c-d', naming the match module only once.
                    if (isRange == false)
                    {
                        condition.Append("-m iprange ");
                    }
                    condition.AppendFormat("--dst-range {0} ", QuoteArgument(rule.DestinationIpAddress));
                }
                else
                {
                    condition.AppendFormat("-d {0} ", QuoteArgument(rule.DestinationIpAddress));
                }
            }

            if (rule.DestinationPort != 0)
            {
                condition.AppendFormat("--dport {0} ", rule.DestinationPort);
            }

            // The jump target is always the last part and has no trailing space, so the command
            // ends with the target name.
            condition.AppendFormat("-j {0}", FirewallUtility.ToHandlingType(rule.Handling));

            return condition.ToString();
        }

        /// <summary>
        /// アドレス変換ルールを装置に設定するコマンドを生成します。
        /// </summary>
        /// <param name="rule">設定するアドレス変換ルール</param>
        /// <param name="request">プロファイル要求</param>
        /// <returns>コマンド</returns>
        public override string GetConfigureTranslationRuleCmd(AddressTranslationRule rule, ConfigureRequest request)
        {
            // Translation commands act on the nat table and use the same Create/Destroy mapping to
            // -A/-D as filtering rules.
            StringBuilder command = new StringBuilder();

            switch (request.ProfileRequest)
            {
                case ProfileRequest.Create:
                    command.Append("iptables -t nat -A ");
                    break;

                case ProfileRequest.Destroy:
                    command.Append("iptables -t nat -D ");
                    break;

                default:
                    throw new NotSupportedException(string.Format(Resources.Error_NotSupport_ProfileRequest, request.ProfileRequest));
            }

            command.Append(FirewallUtility.ToChainType(request.ConfigureChain));
            command.Append(" ");
            // NETMAP matches the rule's public address as the source and maps it onto the private
            // address given to --to.
            command.AppendFormat("-s {0} -j NETMAP --to {1}", QuoteArgument(rule.PublicIpAddress), QuoteArgument(rule.PrivateIpAddress));

            return command.ToString();

        }

        /// <summary>
        /// シェルに渡す引数を単一引用符で囲みます。
        /// </summary>
        /// <param name="value">引数</param>
        /// <returns>引用符で囲んだ引数</returns>
        private static string QuoteArgument(string value)
        {
            // Each embedded single quote is closed, escaped and reopened, so O'x becomes 'O'\''x'.
            // A null value becomes the empty argument ''.
            return "'" + (value ?? string.Empty).Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// 装置のコマンドを実行し正常に実行できているかテストを行うコマンドを作成します。
        /// </summary>
        /// <returns>コマンド</returns>
        public override string GetTestExcuteCmd()
        {
            // The test command and the product-data command are the same version query.
            return IPTABLES_CONTROLFILE;
        }

        /// <summary>
        /// 行った設定を設定ファイルに保存するコマンドを作成します。
        /// </summary>
        /// <returns>コマンド</returns>
        public override string GetSaveConfigDataCmd()
        {
            // The -c option makes iptables-save include packet and byte counters. The shell
            // redirect overwrites the target file, so the remote login needs write access to it.
            return "iptables-save -c > /etc/sysconfig/iptables";
        }

        /// <summary>
        /// 製品タイプを取得する為のコマンドを作成します。
        /// </summary>
        /// <returns>コマンド</returns>
        public override string GetProductDataCmd()
        {
            return IPTABLES_CONTROLFILE;
        }
        #endregion
    }
    #endregion
}
