using System.Collections.Generic;

namespace ZenvoNor.Provider.FirewallProvider
{
    /// <summary>
    /// エラーコードを管理する為のクラスです。
    /// </summary>
    public static class ErrorCode
    {
        #region プロパティ

        /// <summary>
        /// Iptablesのエラーを格納するDictionaryを宣言
        /// </summary>
        public static Dictionary<string, string> IPTABLES_ERRORLIST = new Dictionary<string,string>();

        #endregion

        /// <summary>
        /// Iptables用のエラーリストです。
        /// </summary>
        static class Iptables_ErrorList
        {
            /// <summary>
            /// "IP address not reachable"の場合はSSHセッション管理クラスで処理
            /// </summary>
            public const string COMMAND_ERROR = "Temporary failure in name resolution";

            /// <summary>
            /// ipvsadmで引数が足りない
            /// </summary>
            public const string MISSING_ARGUMENT = "missing argument";

            /// <summary>
            /// -Aで仮想サーバーIPアドレスが不正
            /// </summary>
            public const string GROUP_IP_ERR = "illegal virtual server address";

            /// <summary>
            /// -Aで仮想サーバーIPポート番号が不正
            /// </summary>
            public const string GROUP_PORT_ERR = "illegal virtual server address[:port]";

            /// <summary>
            /// -Aで仮想サーバー残存時間が不正
            /// </summary>
            public const string PERSISTENT_TIME_ERR = "invalid timeout value";

            /// <summary>
            /// 実サーバーIPアドレスが不正
            /// </summary>
            public const string LBHOST_IP_ERR = "illegal real server address";

            /// <summary>
            /// 実サーバーIPポート番号が不正
            /// </summary>
            public const string LBHOST_PORT_ERR = "illegal real server address[:port]";

            /// <summary>
            /// 仮想サーバーが既に存在する
            /// </summary>
            public const string DUPLICATE_VS_ERR = "Service already exists";

            /// <summary>
            /// 実サーバーが既に存在する
            /// </summary>
            public const string DUPLICATE_RS_ERR = "Destination already exists";

            /// <summary>
            /// 仮想サーバーが存在しない
            /// </summary>
            public const string NOTFOUND_VS_ERR = "No such service";

            /// <summary>
            /// 実サーバーが存在しない
            /// </summary>
            public const string NOTFOUND_RS_ERR = "No such destination";

            /// <summary>
            /// -aで仮想サーバーが存在しない場合
            /// </summary>
            public const string NOTFOUND_SERVICE = "Service not defined"; 


        }
    }
}
