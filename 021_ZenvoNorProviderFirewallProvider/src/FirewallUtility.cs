/*
 * Shared helpers for the firewall provider: the name of calling code from the stack, DNS lookups
 * in both directions, the DeletePending bit of a managed sub-status, and two-way conversions
 * between enums and iptables keywords for protocol, target and chain. The enum-to-string
 * conversions feed the command builder, which places their output directly into iptables
 * arguments. Unmatched values become an empty string or a None enum value instead of an exception,
 * and the lookups swallow failures and return fallbacks.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.FirewallProvider
{
    /// <summary>
    /// 汎用的に利用できるメソッド及び定数値を管理する為のクラスです。
    /// </summary>
    public static class FirewallUtility
    {
        #region 定数
        /// <summary>
        /// These are the lower-case protocol names that iptables takes after -p.
        /// </summary>
        private const string PROTOCOL_TCP = "tcp";
        private const string PROTOCOL_UDP = "udp";
        private const string PROTOCOL_ICMP = "icmp";
        /// <summary>
        /// The targets are upper-case, and ToHandlingType(string) upper-cases its input, so these
        /// constants also serve as the case labels for matching.
        /// </summary>
        private const string HANDLING_ACCEPT = "ACCEPT";
        private const string HANDLING_DROP = "DROP";
        private const string HANDLING_REJECT = "REJECT";

        //Chainタイプ
        private const string FORWARD = "FORWARD";
        private const string INPUT = "INPUT";
        private const string OUTPUT = "OUTPUT";
        private const string PREROUTING = "PREROUTING";
        private const string POSTROUTING = "POSTROUTING";
        #endregion

        #region メソッド
        /// <summary>
        /// 実行したメソッド名を取得します。
        /// </summary>
        /// <returns>メソッド名</returns>
        public static string GetMethodName()
        {
            string methodName = string.Empty;
            try
            {
                // Frame 1 is the method that called this one, and the name returned is that
                // method's ReflectedType name. For example, a call from inside FirewallAdapter
                // returns "FirewallAdapter".
                StackFrame stackFrame = new StackFrame(1);
                System.Reflection.MethodBase methodBase = stackFrame.GetMethod();
                methodName = methodBase.ReflectedType.Name;
            }
            catch
            {
            }

            // Any failure during the stack walk leaves the empty string.
            return methodName;
        }

        /// <summary>
        /// 引数で指定したメソッドの、関数名を取得します。
        /// </summary>
        /// <param name="skipFrames">スキップしたいフレーム数</param>
        /// <returns>メソッド名</returns>
        public static string GetCallMethodName(int skipFrames)
        {
            string methodName = string.Empty;
            try
            {
                // skipFrames counts from this method: 0 is GetCallMethodName itself, 1 its caller,
                // and 2 the caller's caller. A count past the stack depth ends in the empty
                // string.
                StackFrame stackFrame = new StackFrame(skipFrames);
                System.Reflection.MethodBase methodBase = stackFrame.GetMethod();
                methodName = methodBase.ReflectedType.Name;
            }
            catch
            {
            }

            return methodName;
        }

        /// <summary>
        /// 指定したホスト名からIPアドレスを取得します。
        /// </summary>
        /// <param name="hostName">ホスト名</param>
        /// <returns>IPアドレスを格納したインスタンス</returns>
        public static IPAddress GetHostIPAddress(string hostName)
        {
            if (string.IsNullOrEmpty(hostName))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.Error_Connection_HostName));
            }

            // IPAddress.None is returned when no IPv4 address is found or the lookup throws, so
            // callers must compare against it instead of expecting an exception.
            IPAddress hostAddress = IPAddress.None;
            try
            {
                IPAddress[] ipAddress = Dns.GetHostAddresses(hostName);
                foreach (IPAddress address in ipAddress)
                {
                    // Only the first IPv4 (InterNetwork) address is taken; IPv6 results are
                    // skipped.
                    if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        hostAddress = address;
                        break;
                    }
                }
            }
            catch
            {
            }

            return hostAddress;
        }

        /// <summary>
        /// IPアドレスからホスト名を取得します。
        /// </summary>
        /// <param name="hostIpAddress">IPアドレス</param>
        /// <returns>ホスト名</returns>
        public static string GetHostName(IPAddress hostIpAddress)
        {
            if (hostIpAddress == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.Error_Connection_IPAddress));
            }

            try
            {
                IPHostEntry hostEntory = Dns.GetHostEntry(hostIpAddress);
                return hostEntory.HostName;
            }
            catch
            {
                // 逆引きが出来無くとも処理を継続する
                return hostIpAddress.ToString();
            }
        }

        /// <summary>
        /// 削除中かどうかを取得します。
        /// </summary>
        /// <param name="status">オブジェクトサブステータス</param>
        /// <returns>true:削除中/false:非削除中</returns>
        public static bool IsDeletePending(ManagedSubStatus status)
        {
            // Only the DeletePending bit is tested; other sub-status bits do not affect the
            // result.
            return ((status & ManagedSubStatus.DeletePending) != 0);
        }

        /// <summary>
        /// 指定したオブジェクトの状態の削除中フラグを変更します。
        /// </summary>
        /// <param name="status">変更元オブジェクトのサブステータス</param>
        /// <param name="enable">true:削除中設定/false:削除中解除</param>
        /// <returns>変更後オブジェクトのサブステータス</returns>
        public static ManagedSubStatus ChangeDeletePending(ManagedSubStatus status, bool enable)
        {
            if (!enable)
            {
                // Clearing masks out only DeletePending and keeps the other bits, and setting ORs
                // it in, so repeating either call gives the same value.
                return (status & ~ManagedSubStatus.DeletePending);
            }

            return (status | ManagedSubStatus.DeletePending);
        }

        /// <summary>
        /// プロトコル名を表す文字列を、プロトコルタイプ列挙型に変換します。
        /// </summary>
        /// <param name="protocol">プロトコル名</param>
        /// <returns>プロトコルタイプ</returns>
        public static ProtocolType ToProtocolType(string protocol)
        {
            // Matching is case-insensitive through ToUpper, so "tcp" and "Tcp" both give TCP.
            // Unknown names give None, and a null argument throws from ToUpper.
            switch (protocol.ToUpper())
            {
                case "TCP": return ProtocolType.TCP;
                case "UDP": return ProtocolType.UDP;
                case "ICMP": return ProtocolType.ICMP;

                default: return ProtocolType.None;
            }
        }

        /// <summary>
        /// プロトコルタイプ列挙型を文字列へ変換します。
        /// </summary>
        /// <param name="protocol">プロトコルタイプ</param>
        /// <returns>プロトコル</returns>
        public static string ToProtocolType(ProtocolType protocol)
        {
            // ALL, None and every other unlisted value map to the empty string.
            switch (protocol)
            {
                case ProtocolType.TCP: return PROTOCOL_TCP;
                case ProtocolType.UDP: return PROTOCOL_UDP;
                case ProtocolType.ICMP: return PROTOCOL_ICMP;

                default: return string.Empty;
            }
        }

        /// <summary>
        /// 通知処理タイプ文字列から、通知処理タイプ列挙型に変換します。
        /// </summary>
        /// <param name="type">通知処理タイプ文字列</param>
        /// <returns>通知処理タイプ</returns>
        public static TrafficHandlingType ToHandlingType(string type)
        {
            // The input is upper-cased and matched against the upper-case constants; unknown names
            // give None.
            switch (type.ToUpper())
            {
                case HANDLING_ACCEPT: return TrafficHandlingType.Accept;
                case HANDLING_DROP: return TrafficHandlingType.Drop;
                case HANDLING_REJECT: return TrafficHandlingType.Reject;

                default: return TrafficHandlingType.None;
            }
        }

        /// <summary>
        /// 通知処理タイプ列挙型から、通知処理タイプ文字列に変換します。
        /// </summary>
        /// <param name="type">通知処理タイプ</param>
        /// <returns>通知処理タイプ文字列</returns>
        public static string ToHandlingType(TrafficHandlingType type)
        {
            switch (type)
            {
                case TrafficHandlingType.Accept: return HANDLING_ACCEPT;
                case TrafficHandlingType.Drop: return HANDLING_DROP;
                case TrafficHandlingType.Reject: return HANDLING_REJECT;

                default: return string.Empty;
            }
        }

        /// <summary>
        /// チェーンタイプ列挙型から、チェーンタイプ文字列に変換します。
        /// </summary>
        /// <param name="type">チェーンのタイプ</param>
        /// <returns>チェーンタイプ文字列</returns>
        public static string ToChainType(ChainType type)
        {
            // Chain names are the upper-case iptables built-in chains; any other value yields the
            // empty string.
            switch(type)
            {
                case ChainType.Forward: return FORWARD;
                case ChainType.Input: return INPUT;
                case ChainType.Output: return OUTPUT;
                case ChainType.Prerouting: return PREROUTING;
                case ChainType.Postrouting: return POSTROUTING;

                default: return string.Empty;
            }
        }

        #endregion
    }

}
