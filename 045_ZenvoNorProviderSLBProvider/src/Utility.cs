/*
 * Provides shared helpers for the load balancer provider: caller names for logging, a DNS lookup,
 * flag tests, two-way mappings between device text codes and model enums, argument checks that
 * throw ArgumentException, IPv4 mask arithmetic, and splitting of console output and port lists.
 * Every member is static and keeps no state. The text parsers match exact, case-sensitive strings,
 * except the protocol parser. They map anything unknown to a None member, and the reverse mappers
 * map unknown values to an empty string, so a misspelled code becomes a default rather than an
 * error.
 */
namespace ZenvoNor.Provider.SLBProvider
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Net;

    using ZenvoNor.Model;

    /// <summary>
    /// ロードバランサプロバイダユーティリティクラス
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// SINGLE_PORT定数
        /// </summary>
        private const string SINGLE_PORT = "single";

        /// <summary>
        /// MULTIポート定数
        /// </summary>
        private const string MULTI_PORT = "multi";

        /// <summary>
        /// ポート範囲定数
        /// </summary>
        private const string RANGE_PORT = "range";

        /// <summary>
        /// ALLポート定数
        /// </summary>
        private const string ALL_PORT = "all";

        /// <summary>
        /// ラウンドロビン定数
        /// </summary>
        private const string ROUNDROBIN = "rr";

        /// <summary>
        /// 最小接続方式定数
        /// </summary>
        private const string LEASTCONNECTION = "lc";

        /// <summary>
        /// 予測接続時間の短いRS判別方式定数
        /// </summary>
        private const string RESPONSETIME = "sed";

        /// <summary>
        /// 加重最小接続時間定数
        /// </summary>
        private const string WEIGHT_LEASTCONNECTION = "wlc";

        /// <summary>
        /// 設定定数なし定数
        /// </summary>
        private const string NO_SETTING = "none";

        /// <summary>
        /// 送信元IPアドレス定数
        /// </summary>
        private const string SINGLE_IP = "singleip";

        /// <summary>
        /// 送信元IPアドレス範囲指定
        /// </summary>
        private const string RANGE_IP = "rangeip";

        /// <summary>
        /// クッキー定数
        /// </summary>
        private const string COOKIE = "cookie";

        /// <summary>
        /// URL定数（アルミ版では[url]）
        /// </summary>
        private const string URL = "url";

        /// <summary>
        /// 端末タイプ定数（アルミ版では[clienttype]）
        /// </summary>
        private const string CLIENTTYPE = "clienttype";

        /// <summary>
        /// PC定数
        /// </summary>
        private const string PC = "pc";

        /// <summary>
        /// i-mode定数
        /// </summary>
        private const string IMODE = "i-mode";

        /// <summary>
        /// 呼出元メソッド名を取得する
        /// </summary>
        /// <returns>呼出元メソッド名</returns>
        public static string GetMethodName()
        {
            // The result stays an empty string if the frame or its method cannot be read.
            string methodName = string.Empty;

            try
            {
                // 呼出元のMethodNameを取得する
                StackFrame sf = new StackFrame(1);
                System.Reflection.MethodBase mb = sf.GetMethod();
                // Frame 1 is the caller of this method. The result is the name of the type
                // reflected by the caller's method, not the method name, so a call from
                // CollectAll.Worker gives "CollectAll".
                methodName = mb.ReflectedType.Name;
            }
            catch 
            {
                // 発生しない
            }

            return methodName;
        }

        /// <summary>
        /// スタックフレームを指定して呼出元メソッド名を取得する
        /// </summary>
        /// <param name="skipFrames">skipFrames</param>
        /// <returns>呼出元メソッド名</returns>
        public static string GetCallMethodName(int skipFrames)
        {
            // skipFrames counts from this method's own frame: 0 gives Utility itself, 1 the
            // caller, and 2 the caller's caller. An index past the end of the stack leaves the
            // empty string.
            string methodName = string.Empty;

            try
            {
                // 呼出元のMethodNameを取得する
                StackFrame sf = new StackFrame(skipFrames);
                System.Reflection.MethodBase mb = sf.GetMethod();
                methodName = mb.ReflectedType.Name;
            }
            catch
            {
                // 発生しない
            }

            return methodName;
        }

        /// <summary>
        /// 指定した名前のホストのIP情報を取得する
        /// </summary>
        /// <param name="hostName">ホスト名</param>
        /// <returns>指定した名前のホストのIPアドレス</returns>
        public static System.Net.IPAddress GetHostIPAddress(string hostName)
        {
            // A null or empty name fails fast with ArgumentException, before any DNS call.
            if (string.IsNullOrEmpty(hostName))
            {
                throw new ArgumentException(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.ErrorHostName));
            }

            // IPAddress.None stays the result when resolution throws or returns no IPv4 address.
            // Callers must compare the result with None instead of catching an exception.
            IPAddress serverAddress = IPAddress.None;

            try
            {
                // Takes the first IPv4 address in resolver order. IPv6 results are skipped.
                foreach (IPAddress ip in System.Net.Dns.GetHostAddresses(hostName))
                {
                    if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        serverAddress = ip;
                        break;
                    }
                }
            }
            catch 
            {
                // 発生しない
            }
            
            return serverAddress;
        }

        /************************************************************/
        /* ステータス判定処理                                           */
        /************************************************************/
        /// <summary>
        /// 状態取得処理、状態判定処理
        /// </summary>
        /// <param name="status">Managedステータスのサブステータス</param>
        /// <returns>状態判定結果</returns>
        public static bool IsDeletePending(ManagedSubStatus status)
        {
            bool result = false;
            // This is a bit test: it is true when DELETE_PENDING is set, whatever other sub-status
            // flags are also present.
            if((status & ManagedSubStatus.DELETE_PENDING) != 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// InterSecVM用LBフラグ
        /// 　機能種別がInterSecVM用LBかを判定する
        /// </summary>
        /// <param name="type">機能種別</param>
        /// <returns>判定結果</returns>
        public static bool IsInterSecVmlb(FunctionType type)
        {
            // This is a flag test, so a function type that combines SUB_LOADBALANCER_IVM with
            // other bits still counts.
            return (type & FunctionType.SUB_LOADBALANCER_IVM) != 0;
        }

        /************************************************************/
        /* 文字列変換処理                                   */
        /* (文字列をEnumに、Enumを文字列に変換)                     */
        /************************************************************/
        /// <summary>
        /// 文字列からポート設定への変換メソッドを取得する
        /// MULTIorALLorSINGLEorRANGE
        /// </summary>
        /// <param name="type">ポートタイプ</param>
        /// <returns>列挙体</returns>
        public static PortConfigType ToPortType(string type)
        {
            // The match is exact and case-sensitive: "single" maps to SinglePort, but "Single"
            // falls to None.
            switch (type)
            {
                case SINGLE_PORT:
                    return PortConfigType.SinglePort;
                case MULTI_PORT:
                    return PortConfigType.MultiList;
                case RANGE_PORT:
                    return PortConfigType.Range;
                case ALL_PORT:
                    return PortConfigType.AllPort;
                default:
                    return PortConfigType.None;
            }
        }

        /// <summary>
        /// ポートタイプの文字列を返却する
        /// MULTIorALLorSINGLEorRANGE
        /// </summary>
        /// <param name="type">柔軟性最大化機能情報のポートタイプ</param>
        /// <returns>ポートタイプの文字列</returns>
        public static string ToPortType(PortConfigType type)
        {
            // This is the inverse of the string overload. None and any other value give an empty
            // string.
            switch (type)
            {
                case PortConfigType.SinglePort:
                    return SINGLE_PORT;
                case PortConfigType.MultiList:
                    return MULTI_PORT;
                case PortConfigType.Range:
                    return RANGE_PORT;
                case PortConfigType.AllPort:
                    return ALL_PORT;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 転送方式文字列から列挙体への変換メソッドを取得する
        /// </summary>
        /// <param name="type">転送方式文字列</param>
        /// <returns>転送方式列挙体</returns>
        public static ForwardType ToForwardType(string type)
        {
            // Two spellings per forwarding method are accepted. "Route" or "mattype" give Route,
            // and "Masq" or "nattype" give Masq. "nonetype" and anything else give None.
            switch (type)
            {
                case "nonetype":
                    return ForwardType.None;
                case "Route":
                case "mattype":
                    return ForwardType.Route;
                case "Masq":
                case "nattype":
                    return ForwardType.Masq;
                default:
                    return ForwardType.None;
            }
        }

        /// <summary>
        /// フォワードタイプの文字列を返却する
        /// </summary>
        /// <param name="type">柔軟性最大化機能情報のフォワードタイプ</param>
        /// <returns>フォワードタイプの文字列</returns>
        public static string ToForwardType(ForwardType type)
        {
            // This produces the single-letter codes "g" and "m". They are a different vocabulary
            // from the words ToForwardType(string) accepts, so its output does not parse back
            // through that overload.
            switch (type)
            {
                case ForwardType.Route:
                    return "g";
                case ForwardType.Masq:
                    return "m";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// プロトコル文字列からプロトコルタイプへの変換メソッドを取得する
        /// </summary>
        /// <param name="protocol">プロトコル文字列</param>
        /// <returns>プロトコルタイプ</returns>
        public static ProtocolType ToProtocolParameter(string protocol)
        {
            // Upper-casing makes the match case-insensitive, so "tcp" and "Tcp" both give Tcp.
            // protocol must not be null.
            switch (protocol.ToUpper())
            {
                case "TCP":
                    return ProtocolType.Tcp;
                case "UDP":
                    return ProtocolType.Udp;
                default:
                    return ProtocolType.None;
            }
        }

        /// <summary>
        /// プロトコルの文字列を返却する
        /// </summary>
        /// <param name="protocol">柔軟性最大化機能情報のプロトコル</param>
        /// <returns>プロトコルの文字列</returns>
        public static string ToProtocolParameter(ProtocolType protocol)
        {
            // Writes lowercase names, which the string overload accepts back.
            switch (protocol)
            {
                case ProtocolType.Tcp:
                    return "tcp";
                case ProtocolType.Udp:
                    return "udp";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// ロードバランシング方式文字列からロードバランシング方式列挙体
        /// への変換メソッドを取得する
        /// rr,wrr,lc,wlc,lblc,sed,none6パターン
        /// </summary>
        /// <param name="type">柔軟性最大化機能から取得したロードバランシング方式文字列</param>
        /// <returns>ロードバランシング方式列挙体</returns>
        public static LoadBalanceType ToScheduler(string type)
        {
            // Only four codes are mapped: rr, lc, sed and wlc. "wrr", "lblc", "none" and anything
            // else give LoadBalanceType.None.
            switch (type)
            {
                case ROUNDROBIN:
                    return LoadBalanceType.RoundRobin;
                case LEASTCONNECTION:
                    return LoadBalanceType.LeastConnection;
                case RESPONSETIME:
                    return LoadBalanceType.ResponseTime;
                case WEIGHT_LEASTCONNECTION:
                    return LoadBalanceType.WeightLeastConnection;
                default:
                    return LoadBalanceType.None;
            }
        }

        /// <summary>
        /// ロードバランシング方式列挙体からロードバランシング方式文字列
        /// への変換メソッドを取得する
        /// rr,wrr,lc,wlc,lblc,sed,none6パターン
        /// </summary>
        /// <param name="type">ロードバランシング方式列挙体</param>
        /// <returns>ロードバランシング方式列挙体</returns>
        public static string ToScheduler(LoadBalanceType type)
        {
            // Round-trips with the string parser for the four mapped kinds. None gives an empty
            // string.
            switch (type)
            {
                case LoadBalanceType.RoundRobin:
                    return ROUNDROBIN;
                case LoadBalanceType.LeastConnection:
                    return LEASTCONNECTION;
                case LoadBalanceType.ResponseTime:
                    return RESPONSETIME;
                case LoadBalanceType.WeightLeastConnection:
                    return WEIGHT_LEASTCONNECTION;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 文字列をセッションタイプに変換する
        /// none,singleip,rangeip,cookie,url,clienttype
        /// </summary>
        /// <param name="type">文字列</param>
        /// <returns>セッションタイプ</returns>
        public static SessionType ToSessionType(string type)
        {
            // "none" maps to SessionType.Single, the value the IPAddress overload uses for no
            // session setting. Unrecognized text maps to SessionType.None instead.
            switch (type)
            {
                case NO_SETTING:
                    return SessionType.Single;
                case SINGLE_IP:
                    return SessionType.ClientIp;
                case RANGE_IP:
                    return SessionType.ClientNetwork;
                case COOKIE:
                    return SessionType.Cookie;
                case URL:
                    return SessionType.Url;
                case CLIENTTYPE:
                    return SessionType.TerminalType;
                default:
                    return SessionType.None;
            }
        }

        /// <summary>
        /// サブネットマスクか否かを一時的に判定し
        /// サブネットマスクに類するとき送信元IPアドレス範囲指定として
        /// 認識するのが望ましく
        /// サブネットマストでないならセッションは無設定とする。
        /// </summary>
        /// <param name="netmask">サブネットマスクと思われる文字列</param>
        /// <returns>セッションタイプ</returns>
        public static SessionType ToSessionType(System.Net.IPAddress netmask)
        {
            if (netmask != null)
            {
                return SessionType.ClientNetwork;
            }

            return SessionType.Single;
        }

        /// <summary>
        /// 列挙体から文字列に変換する
        /// </summary>
        /// <param name="type">セッションタイプ</param>
        /// <returns>文字列</returns>
        public static string ToSessionType(SessionType type)
        {
            // Single and None both give an empty string, so a "none" read by the string overload
            // is not written back as "none".
            switch (type)
            {
                case SessionType.ClientIp:
                    return SINGLE_IP;
                case SessionType.ClientNetwork:
                    return RANGE_IP;
                case SessionType.Cookie:
                    return COOKIE;
                case SessionType.Url:
                    return URL;
                case SessionType.TerminalType:
                    return CLIENTTYPE;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 端末コンテンツ文字列からクライアントコンテンツ列挙体
        /// への変換メソッドを取得する
        /// pc,i-mode,none3パターン
        /// </summary>
        /// <param name="type">柔軟性最大化機能から取得したクライアントコンテンツタイプ</param>
        /// <returns>クライアントコンテンツ列挙体</returns>
        public static ClientContentType ToClientContentType(string type)
        {
            // The match is exact on "pc" and "i-mode". Anything else, including null, gives None.
            switch (type)
            {
                case PC:
                    return ClientContentType.Pc;
                case IMODE:
                    return ClientContentType.IModel;
                default:
                    return ClientContentType.None;
            }
        }

        /// <summary>
        /// クライアントコンテンツ列挙体から端末コンテンツ文字列
        /// への変換メソッドを取得する。
        /// pc,i-mode,none3パターン
        /// </summary>
        /// <param name="type">クライアントコンテンツ列挙体</param>
        /// <returns>端末コンテンツ文字列</returns>
        public static string ToClientContentType(ClientContentType type)
        {
            switch (type)
            {
                case ClientContentType.Pc:
                    return PC;
                case ClientContentType.IModel:
                    return IMODE;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// パラメータチェック処理
        /// </summary>
        /// <param name="param">パラメータ</param>
        /// <param name="paramName">パラメータ名</param>
        public static void CheckParameter(string param, string paramName)
        {
            // Rejects null and empty strings. Whitespace-only text passes.
            if (string.IsNullOrEmpty(param))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorParameterSetting, paramName));
            }
        }

        /// <summary>
        /// パラメータチェック処理
        /// </summary>
        /// <param name="param">パラメータ</param>
        public static void CheckParameter(SLBModelBase param)
        {
            // Fails on null, an empty Name, the IPAddress.None default from SLBModelBase, or an
            // empty Port. The default Port "0" is accepted.
            if ((param == null) ||
                (string.IsNullOrEmpty(param.Name)) ||
                (param.Ip.Equals(IPAddress.None)) ||
                (string.IsNullOrEmpty(param.Port)))
            {
                // The message names the runtime type of the argument, or SLBModelBase when the
                // argument is null.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorParameterSetting, param == null ? typeof(SLBModelBase) : param.GetType()));
            }
        }

        /// <summary>
        /// パラメータチェック処理
        /// </summary>
        /// <param name="param">パラメータ</param>
        public static void CheckParameter(ModelBase param)
        {
            // A model is valid only when it exists and carries an ElementId. Both failure cases
            // throw the same ArgumentException.
            if ((param != null) &&
                (param.ElementId != null))
            {
                return;
            }

            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorParameterSetting, param == null ? typeof(ModelBase) : param.GetType()));
        }

        /// <summary>
        /// ネットワークアドレスを取得する処理
        /// </summary>
        /// <param name="ip">IPアドレス</param>
        /// <param name="mask">ネットワークマスク</param>
        /// <returns>ネットワークアドレス</returns>
        public static IPAddress GetNetworkAddress(IPAddress ip, IPAddress mask)
        {
            // Both addresses must have the same byte count, because mask bytes are read at the
            // indexes of ip.
            byte[] ips = ip.GetAddressBytes();
            byte[] masks = mask.GetAddressBytes();

            string str_binAND = string.Empty;
            for (int i = ips.GetLowerBound(0); i <= ips.GetUpperBound(0); i++)
            {
                str_binAND += (ips[i] & masks[i]).ToString();
                if (i < ips.GetUpperBound(0))
                {                                                           //【4】最後の"."以外に'.'を設定
                    str_binAND += ".";
                }
            }

            return System.Net.IPAddress.Parse(str_binAND);
        }

        /// <summary>
        /// プレフィックスからネットマスクを算出する
        /// </summary>
        /// <param name="prefix">プレフィックス</param>
        /// <returns>ネットマスク</returns>
        public static System.Net.IPAddress GetNetmaskAddress(int prefix)
        {
            // Builds a 32-character bit string that starts with prefix ones. prefix is expected to
            // be 0 to 32; a negative value throws from the string constructor.
            string bits = new string('1', prefix).PadRight(32, '0');
            int dec;

            // Convert.ToInt32(8bitの文字列, 2);
            dec = Convert.ToInt32(bits.Substring(0, 8), 2);

            string mask = dec.ToString() + ".";

            // Convert.ToInt32("01100011", 2);
            mask += Convert.ToInt32(bits.Substring(8, 8), 2).ToString() + ".";
            mask += Convert.ToInt32(bits.Substring(16, 8), 2).ToString() + ".";
            // Each 8-bit slice becomes one octet. Prefix 20 gives 11111111 11111111 11110000
            // 00000000, which is 255.255.240.0. Prefix 0 gives 0.0.0.0.
            mask += Convert.ToInt32(bits.Substring(24, 8), 2).ToString();

            return System.Net.IPAddress.Parse(mask);
        }

        /// <summary>
        /// 2つのIPアドレスがサブネットの範囲外かどうか判定する
        /// </summary>
        /// <param name="ipAddress1">判定元 1</param>
        /// <param name="ipAddress2">判定元 2</param>
        /// <param name="netMask">サブネットマスク</param>
        /// <returns>範囲内：範囲外</returns>
        public static bool IsRangeOfSegment(IPAddress ipAddress1, IPAddress ipAddress2, IPAddress netMask)
        {
            byte[] ip1 = ipAddress1.GetAddressBytes();
            byte[] ip2 = ipAddress2.GetAddressBytes();
            byte[] mask = netMask.GetAddressBytes();

            if ((ip1[0] & mask[0]) != (ip2[0] & mask[0]))
            {
                return false;
            }
            else if ((ip1[1] & mask[1]) != (ip2[1] & mask[1]))
            {
                return false;
            }
            else if ((ip1[2] & mask[2]) != (ip2[2] & mask[2]))
            {
                return false;
            }
            else if ((ip1[3] & mask[3]) != (ip2[3] & mask[3]))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// コンソールの分別処理
        /// </summary>
        /// <param name="baseString">変換対象文字列</param>
        /// <returns>文字列配列</returns>
        public static string[] SplitConsole(string baseString)
        {
            string[] stringSeparators = new string[] { " ", "\t" };
            // Runs of spaces and tabs collapse, so "eth0   Link\tencap" gives three tokens.
            return baseString.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// ポートタイプ別による、レスポンスからポート番号のみ取得する処理(SplitPort = subsub):
        /// SINGLEPORTは単一ポート番号、MULITPORTは末端ポート番号、
        /// RANGEは開始ポート番号のみ取得する。
        /// </summary>
        /// <param name="baseString">対象文字列</param>
        /// <returns>ポート番号</returns>
        public static string SplitPortNo(string baseString)
        {
            string[] stringSeparators_port = new string[] { " ", ",", ":", "-" };
            // Returns the first token after splitting on space, comma, colon and dash, so "80,443"
            // gives "80" and "1000-2000" gives "1000". Text with no token throws
            // IndexOutOfRangeException.
            return baseString.Split(stringSeparators_port, StringSplitOptions.RemoveEmptyEntries)[0];
        }

        /// <summary>
        /// ポートタイプ別による、レスポンスからポート番号のみ取得する処理(SplitPort = subsub):
        /// SINGLEPORTは単一ポート番号、MULITPORTは末端ポート番号、
        /// RANGEは開始ポート番号のみ取得する。
        /// </summary>
        /// <param name="baseString">対象文字列</param>
        /// <returns>ポート番号</returns>
        public static string GetLastPortNo(string baseString)
        {
            string[] portArray = SplitPortNoList(baseString);
            // Returns the last token of SplitPortNoList: "80,443,8080" gives "8080", and the range
            // "1000-2000" gives "2000".
            return portArray[portArray.GetUpperBound(0)];
        }

        /// <summary>
        /// ポートタイプ別による、レスポンスからポート番号のみ取得する処理(SplitPort = subsub):
        /// SINGLEPORTは単一ポート番号、MULITPORTは末端ポート番号、
        /// RANGEは開始ポート番号のみ取得する。
        /// </summary>
        /// <param name="baseString">対象文字列</param>
        /// <returns>ポート番号</returns>
        public static string[] SplitPortNoList(string baseString)
        {
            string[] stringSeparators_port = new string[] { " ", ",", ":", "-" };
            // Uses the same separators as SplitPortNo. Empty tokens are dropped, so "80, 443"
            // gives two entries.
            return baseString.Split(stringSeparators_port, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// ipがip2と等しいかを判定する
        /// また、ipがnullの場合はAny(0.0.0.0)と判定する
        /// </summary>
        /// <param name="ip">IPアドレス1</param>
        /// <param name="ip2">IPアドレス2</param>
        /// <returns>true：等価 false：不等価</returns>
        public static bool IsEqualIpAddress(IPAddress ip, IPAddress ip2)
        {
            IPAddress i = (ip == null) ? IPAddress.Any : ip;
            IPAddress j = (ip2 == null) ? IPAddress.Any : ip2;

            return i.Equals(j);
        }

        /// <summary>
        /// uriがuri2と等しいかを判定する
        /// また、uriがnullの場合はhttp://wwwと判定する
        /// </summary>
        /// <param name="uri">Uri1</param>
        /// <param name="uri2">Uri2</param>
        /// <returns>true：等価 false：不等価</returns>
        public static bool IsEqualUri(Uri uri, Uri uri2)
        {
            // Each null is replaced with the same fixed URI, so two nulls compare equal, as do a
            // null and that URI given explicitly.
            Uri i = (uri == null) ? new Uri("http://www") : uri;
            Uri j = (uri2 == null) ? new Uri("http://www") : uri2;

            return i.Equals(j);
        }

        /// <summary>
        /// URL文字列リストをURLリストに変換する
        /// </summary>
        /// <param name="urlList">URL文字列リスト</param>
        /// <returns>URLリスト</returns>
        public static List<Uri> ToUrl(List<string> urlList)
        {
            // Null or empty input gives a new empty list, never null.
            if (urlList == null || urlList.Count < 1)
            {
                return new List<Uri>();
            }

            List<Uri> uriList = new List<Uri>();
            string[] lbdataUrl;
            Uri uri;

            foreach (var item in urlList)
            {
                // Each entry must split on single spaces into exactly two parts, the group name
                // and then the URL. Entries with extra spaces or no space are skipped.
                lbdataUrl = item.Split(' ');

                // URL情報はgroup_name(半角スペース区切り)urlの形式で取得できるため、
                // スペースで分割し末尾がURLになるようにしてます。 
                if (lbdataUrl.Length == 2)
                {
                    // Only absolute URIs are kept. Relative or malformed text is dropped silently.
                    if (Uri.TryCreate(lbdataUrl[1], UriKind.Absolute, out uri))
                    {
                        uriList.Add(uri);
                    }
                }
            }

            return uriList;
        }

        /// <summary>
        /// バージョン情報をdouble型に変換する
        /// </summary>
        /// <param name="version">バージョン</param>
        /// <returns>バージョン情報</returns>
        public static double ToVersion(string version)
        {
            double ver;
            // Every character except digits and dots is removed first, so "v3.1" becomes "3.1".
            // The result is parsed with the current culture. If parsing still fails, as with
            // "1.2.3", TryParse leaves 0.
            double.TryParse(System.Text.RegularExpressions.Regex.Replace(version, @"[^0-9.]", ""), out ver);

            return ver;
        }

        /// <summary>
        /// InterSecVM用のロードバランサのバージョン情報を評価して、
        /// 仕様変更されたバージョンであればtrueを返す。
        /// </summary>
        /// <param name="lb">ロードバランサ</param>
        /// <returns>新仕様ならTrue</returns>
        public static bool IsNewSpecificationInterSecVmlb(NetworkDevice lb)
        {
            double version;
            // True only for an InterSecVM load balancer whose OsVersion parses as a number of at
            // least 3. "3.0" qualifies; "2.9" and non-numeric text do not.
            return IsInterSecVmlb(lb.FunctionType) && double.TryParse(lb.OsVersion, out version) && 3 <= version;
        }

        /// <summary>
        /// 改行コードを除いて文字列を分割する
        /// </summary>
        /// <param name="original">元文字列</param>
        /// <returns>文字列配列</returns>
        public static string[] SplitLineFeedCode(string original)
        {
            string[] lineFeedCode = new string[] { "\r\n", "\n" };
            // CRLF is tried before LF, so Windows text is split without trailing carriage returns.
            // When CRLF is present, any lone LF stays inside the pieces.
            foreach (string item in lineFeedCode)
            {
                if (original.Contains(item))
                {
                    return System.Text.RegularExpressions.Regex.Split(original, item);
                }
            }

            // Text without a line break comes back as a single-element array.
            return new string[] { original };
        }

        /// <summary>
        /// 所定のコマンドを含む行を削除する
        /// </summary>
        /// <param name="original">元文字配列</param>
        /// <param name="command">削除コマンド</param>
        /// <returns>文字列配列</returns>
        public static string[] DeleteUnnecessaryLine(string[] original, string command)
        {
            // Null or single-element input is returned unchanged, so its only line is kept even if
            // it contains the command.
            if (original == null ||
                original.Length <= 1)
            {
                return original;
            }

            List<string> committedOn = new List<string>();
            // The last element is always dropped, and every other line containing command is
            // removed. For example, ["show x", "a", "b", "prompt"] with "show" gives ["a", "b"].
            foreach (string item in original.Take(original.Length - 1))
            {
                if (!item.Contains(command))
                {
                    committedOn.Add(item);
                }
            }

            return committedOn.ToArray();
        }
    }
}
