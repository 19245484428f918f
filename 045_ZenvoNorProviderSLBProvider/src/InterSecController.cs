/*
 * Builds the shell commands for an InterSec load balancer and hands parsing of their output to
 * InterSecDataReader. Write operations produce sudo LBGroupSet, LBHostSet, LBHostIPSet and
 * LBHostURLSet lines, each ending in -l. Their flags depend on the virtual server's persistence
 * type, scheduler, CPU-load use and the device Version. Every group name, host name, port string
 * or URL passes through QuoteArgument before it is placed in the line. Read commands and the
 * matching ReadConsole overload both branch on Version below or from 3.0, choosing a text dump or
 * a JSON tool, so Version must be set before either is used. Failures are recognized through the
 * VMLB error list given to the base constructor.
 */
using System;
using System.Text;
using System.Net; 
using System.IO; 

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// InterSSecデバイスのコマンドを作成する
    /// </summary>
    public class InterSecController : DeviceController
    {
        #region プロパティ

        /// <summary>
        ///　コンストラクタ
        /// </summary>
        public InterSecController(): base(ErrorCode.VMLB_ERROR_LIST)
        {
            // Runs after the base constructor, replacing its Invalid value.
            this.FunctionType = FunctionType.InterSec; 
        }
        #endregion

        #region InterSecデバイスの操作コマンド取得 

        /// <summary>仮想サーバを作成するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <returns>仮想サーバを作成するコマンド</returns>
        public override string CreateVirtualServer(VirtualServer vs)
        {
            Utility.CheckParameter(vs); 

            StringBuilder cmd = new StringBuilder();

            // The group name is quoted, while the IP address is written unquoted in its text form.
            // -a is "use" or "unuse" depending on AutomaticDiscover.
            cmd.AppendFormat("sudo LBGroupSet -A -g {0} -v {1} -a {2}", QuoteArgument(vs.Name), vs.Ip, vs.AutomaticDiscover ?  "use" : "unuse"); 
            //InterSecでは自動検出機能のON/OFFを、同時にヘルスチェックポート番号をいう形で設定するため、
            //自動検出機能をONにする場合に限り、ヘルスチェックポート番号を設定する
            if (vs.AutomaticDiscover && vs.HealthCheckPort != 0)
            {
                // Added only when discovery is on and the port is non-zero; for example,
                // AutomaticDiscover true with HealthCheckPort 0 produces no -h.
                cmd.AppendFormat(" -h {0}", vs.HealthCheckPort);
            }
            cmd.AppendFormat(" -P {0} -q {1} -p {2} -c {3}", Utility.ToProtocolParameter(vs.Protocol), Utility.ToPortType(vs.PortType), QuoteArgument(vs.Port), vs.UseCpuLoad ? "use" : "unuse");
                
            // -s is left out only when Version is 3.0 or higher and persistence is SourceIP. For
            // example, Version 2.8 with SourceIP still gets -s, while Version 3.0 with SourceIP
            // does not.
            if (Version < 3.0 || vs.PersistentType != SessionType.SourceIP)
            {
                cmd.AppendFormat(" -s {0}", Utility.ToScheduler(vs.Type));

            }

            // The forwarding type is sent only for groups that are not layer 7, as the lower-case
            // enum name.
            if (!IsLayer7LoadBalancing(vs) && vs.ForwardType != ForwardType.None)
            {
                cmd.AppendFormat(" -T {0}", vs.ForwardType.ToString().ToLower());
            }

            if (vs.PersistentType != SessionType.None)
            {
                // -f is written whenever persistence is anything but None.
                cmd.AppendFormat(" -f {0}", Utility.ToSessionType(vs.PersistentType), vs.PersistentTime);


                // The timeout follows the same Version and SourceIP rule as -s above.
                if (Version < 3.0 || vs.PersistentType != SessionType.SourceIP)
                {
                    cmd.AppendFormat(" -t {0}", vs.PersistentTime);
                }
            }

            //固定(クッキー)の場合には、クッキー種別を設定する
            if (vs.PersistentType == SessionType.Cookie)
            {
                // The cookie timeout comes from CookieTimeout, not PersistentTime.
                cmd.AppendFormat(" -C {0}", vs.CookieTimeout); 
            }

            //振り分けタイプがレイヤー７の場合は、最大同時接続数を指定する
            if (IsLayer7LoadBalancing(vs))
            {
                // Layer-7 groups (Cookie, Url or ClientContent persistence) get a connection
                // limit. Cookie persistence therefore adds both -C and -S.
                cmd.AppendFormat(" -S {0}", vs.MaxConnectionCount);
            }
            
            cmd.Append(" -l");

            return cmd.ToString(); 
        }


        /// <summary>仮想サーバを削除するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <returns>仮想サーバを削除するコマンド</returns>
        public override string DeleteVirtualServer(VirtualServer vs)
        {
            Utility.CheckParameter(vs);

            // Only the quoted group name identifies what to delete.
            return string.Format("sudo LBGroupSet -D -g {0} -l", QuoteArgument(vs.Name)); 
        }

        /// <summary>仮想サーバを編集するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <returns>仮想サーバを編集するコマンド</returns>
        public override string EditVirtualServer(VirtualServer vs)
        {
            // Returns an empty string, so no edit command is produced for a virtual server on this
            // device.
            return string.Empty;
        }

        /// <summary>実サーバを追加するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <param name="rs">実サーバ行オブジェクト</param>
        /// <returns>実サーバを追加するコマンド</returns>
        public override string AddRealServer(VirtualServer vs, RealServer rs)
        {
            Utility.CheckParameter(vs);
            Utility.CheckParameter(rs);

            StringBuilder cmd = new StringBuilder();
            // Hosts are always added with -s active and -i unuse. The group and host names are
            // quoted, and the IP address is written as text.
            cmd.AppendFormat("sudo LBHostSet -a -g {0} -n {1} -s active -r {2} -i unuse", QuoteArgument(vs.Name), QuoteArgument(rs.Name), rs.Ip);

            if (IsLayer7LoadBalancing(vs))
            {
                // The real server port is sent only for layer-7 groups.
                cmd.AppendFormat(" -q {0}", QuoteArgument(rs.Port));
            }

            if (vs.PersistentType == SessionType.ClientContent)
            {
                // Any client type other than PC is sent as i-mode.
                cmd.AppendFormat(" -c {0}", rs.ClientType == ClientContentType.PC ? "pc" : "i-mode");
            }

            // The static weight is passed only for WRR without CPU load; in every other case
            // rs.Weight is not sent.
            if (vs.Type == LoadBalanceType.WRR && vs.UseCpuLoad == false)
            {
                cmd.AppendFormat(" -w {0}", rs.Weight);
            }

            cmd.Append(" -l");
            return cmd.ToString(); 
        }

        /// <summary>実サーバを削除するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <param name="rs">実サーバ行オブジェクト</param>
        /// <returns>実サーバを削除するコマンド</returns>
        public override string DeleteRealServer(VirtualServer vs, RealServer rs)
        {
            Utility.CheckParameter(vs);
            Utility.CheckParameter(rs);

            //-gのオプションは、v4.3では5.0のLBHostDel相当の機能を持つため
            return string.Format("sudo LBHostSet -d -g {0} -n {1} -l", QuoteArgument(vs.Name), QuoteArgument(rs.Name)); 

        }

        /// <summary>実サーバを編集するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <param name="rs">実サーバ行オブジェクト</param>
        /// <returns>実サーバを編集するコマンド</returns>
        public override string EditRealServer(VirtualServer vs, RealServer rs)
        {
            // Returns an empty string, so no edit command is produced for a real server on this
            // device.
            return string.Empty;
        }

        /// <summary>アクセス制御設定を行うコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <param name="rs">実サーバ行オブジェクト</param>
        /// <returns>アクセス制御設定を行うコマンド</returns>
        public override string AddClientSetting(VirtualServer vs, RealServer rs)
        {
            Utility.CheckParameter(vs);
            Utility.CheckParameter(rs);

            //仮想サーバでクライアントが指定されていない場合
            StringBuilder cmd = new StringBuilder();
            //クライアント固定(IPアドレス指定)
            if (vs.PersistentType == SessionType.SourceIP && rs.ClientIpAddressFrom != null)
            {
                // The names are quoted, while the address range is written through the IP objects'
                // text form.
                cmd.AppendFormat("sudo LBHostIPSet -a -g {0} -n {1} -f {2} -t {3} -l", QuoteArgument(vs.Name), QuoteArgument(rs.Name), rs.ClientIpAddressFrom, rs.ClientIpAddressTo);                
            }
            //クライアント固定(URL指定)
            else if (vs.PersistentType == SessionType.Url && rs.ClientUrl != null)
            {
                cmd.AppendFormat("sudo LBHostURLSet -a -g {0} -n {1} -u {2} -l", QuoteArgument(vs.Name), QuoteArgument(rs.Name), QuoteArgument(rs.ClientUrl));
            }
            //Cookieの場合は存在しない操作のため、文字列を上書きする
            return cmd.ToString();
        }

        /// <summary>アクセス制御設定を削除するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <param name="rs">実サーバ行オブジェクト</param>
        /// <returns>アクセス制御設定を削除するコマンド</returns>
        public override string DeleteClientSetting(VirtualServer vs, RealServer rs)
        {
            Utility.CheckParameter(vs);
            Utility.CheckParameter(rs);

            StringBuilder cmd = new StringBuilder();

            //仮想サーバでクライアントが指定されていない場合
            //クライアント固定(IPアドレス指定)
            if (vs.PersistentType == SessionType.SourceIP && rs.ClientIpAddressFrom != null)
            {
                // The entry is identified by group, host and from-address only; the to-address is
                // not passed.
                cmd.AppendFormat("sudo LBHostIPSet -d -g {0} -n {1} -f {2} -l", QuoteArgument(vs.Name), QuoteArgument(rs.Name), rs.ClientIpAddressFrom);
            }
            //クライアント固定(URL指定)
            else if (vs.PersistentType == SessionType.Url && rs.ClientUrl != null)
            {
                cmd.AppendFormat("sudo LBHostURLSet -d -g {0} -n {1} -u {2} -l", QuoteArgument(vs.Name), QuoteArgument(rs.Name), QuoteArgument(rs.ClientUrl));
            }
            //Cookieの場合は存在しない操作のため、文字列を上書きする
            return cmd.ToString();
        }


        /// <summary>
        /// プロダクト制御情報を取得するコマンドを作成する。
        /// </summary>
        /// <returns>プロダクト制御情報を取得するコマンド</returns>
        public override string GetProductData()
        {
            return "cat /etc/opt/caltetix/express.id";
        }

        /// <summary>
        /// 仮想サーバ制御情報を取得するコマンドを作成する。
        /// </summary>
        /// <returns>仮想サーバ制御情報を取得するコマンド</returns>
        public override string GetVirtualServerData()
        {
            if (this.Version < 3.0)
            {
                // cat prints the product file first and group.dat after it, which matches the
                // order InterSecDataReader.ReadConsole scans in: product line first, then group
                // rows.
                return "cat /etc/opt/caltetix/express.id /etc/iplb4.d/group.dat";
            }
            else
            {
                // From 3.0 on, this tool's output is parsed as JSON by ReadConsole below.
                return "sudo lbshow_lbsettings2";
            }
        }


        /// <summary>
        /// 実サーバ制御情報を取得するコマンドを作成する。
        /// </summary>
        /// <returns>実サーバ制御情報を取得するコマンド</returns>
        public override string GetRealServerData()
        {
            return "cat /etc/iplb4.d/lbhost.dat";
        }

        /// <summary>
        /// オプション設定を取得する。
        /// </summary>
        /// <param name="vsName">仮想名</param>
        /// <param name="rsName">実サーバ名</param>
        /// <returns>オプション設定を取得するためのコマンド</returns>
        public override string GetOptionSetting(string vsName, string rsName)
        {
            // Each name is quoted inside the path, so the shell treats it as one path segment even
            // if it contains spaces.
            return string.Format("cat /etc/iplb4.d/{0}/{1}/rule.txt", QuoteArgument(vsName), QuoteArgument(rsName));
        }


        /// <summary>
        /// 保留中の設定変更をデバイスに反映するコマンドを作成する。
        /// </summary>
        /// <returns>保留中の設定変更をデバイスに反映するコマンド</returns>
        public override string SaveConfigData()
        {
            return  "sudo LBConfRefresh"; 
        }
        #endregion

        #region InterSecデバイスからの返却文字列解析

        /// <summary>
        /// 仮想サーバと実サーバを取得するため、StringReaderを解析する。
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        /// <returns>仮想サーバと実サーバ情報を持つLoadBalancerTableオブジェクト</returns>
        public override LoadBalancerTable ReadConsole(StringReader reader)
        {
            // Uses the same Version threshold as GetVirtualServerData, so each command's output
            // reaches the parser built for it.
            if (this.Version < 3.0)
            {
                return InterSecDataReader.ReadConsole(reader);
            }
            else
            {
                return InterSecDataReader.ReadJson(reader);
            }
        }

        /// <summary>
        /// 実サーバを取得するため、StringReaderを解析する。
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        /// <param name="lbTable">LoadBalanceTableオブジェクト</param>
        /// <returns>仮想サーバと実サーバ情報を持つLoadBalancerTableオブジェクト</returns>
        public override LoadBalancerTable ReadConsole(StringReader reader, LoadBalancerTable lbTable)
        {
            // Real server rows are attached to groups already present in lbTable, so this call
            // must follow the virtual server read.
            return InterSecDataReader.ReadConsole(reader, lbTable);
        }

        /// <summary>
        /// オプション情報を取得するためStringReaderを解析する。
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        /// <param name="realServer">実サーバオブジェクト</param>
        public override RealServer ReadConsole(StringReader reader, RealServer realServer)
        {
            return InterSecDataReader.ReadConsole(reader, realServer);
        }

        /// <summary>
        /// インターフェース設定情報を取得するためStringReaderを解析する。
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        public override IfconfigTable ReadIfconfig(StringReader reader)
        {
            // Interface settings are not parsed for this device, and callers receive null instead
            // of a table.
            return null;
        }

        /// <summary>
        /// OSのカーネルバージョンを解析する
        /// </summary>
        public override string ReadKernelVersion(StringReader reader)
        {
            return InterSecDataReader.ReadKernelVersion(reader);
        }

        #endregion

        #region 内部メソッド

        /// <summary>
        /// レイヤー７負荷分散かが判定する
        /// </summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        private bool IsLayer7LoadBalancing(VirtualServer vs)
        {
            // Cookie, Url and ClientContent are the persistence types treated as layer 7; None and
            // SourceIP are not.
            return (vs.PersistentType == SessionType.Cookie || vs.PersistentType == SessionType.Url || vs.PersistentType == SessionType.ClientContent);
        }

        /// <summary>
        /// シェルに渡す引数をシングルクォートで囲む
        /// </summary>
        /// <param name="value">引数の値</param>
        /// <returns>クォートされた引数</returns>
        private static string QuoteArgument(object value)
        {
            // A null value yields an empty string, not an empty quoted pair.
            if (value == null)
            {
                return string.Empty;
            }
            // Each embedded single quote becomes '\'' (close quote, escaped quote, reopen), so
            // O'Neil becomes 'O'\''Neil'. ToString is applied first, so ports and URIs are quoted
            // in their text form.
            return "'" + value.ToString().Replace("'", "'\\''") + "'";
        }
       #endregion


    }
}
