/*
 * Wraps a single NetworkProviderLog for the NetvisorPro provider behind static methods. The
 * instance is built once in the static constructor from the NetvisorPro process ID and a log file
 * name pattern, and every output method forwards to it. StartLog and EndLog bracket an operation.
 * StartLog writes the current time into the caller's variable and logs the start message. EndLog
 * logs the end message followed by a second line with the time elapsed since that start.
 */
using System;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// NetvisorProProviderのログの実装を行うクラスです。<br/>
    /// </summary>
    public static class NetvisorProProviderLog
    {
        /// <summary>
        /// NETVISORPROのLOGファイル名
        /// </summary>
        private const string NETVISORPRO_LOGFILENAME = "PvmNetvisorpro%d.log";

        /// <summary>
        /// NetvisorProのログインスタンス
        /// </summary>
        private static ZenvoNor.Provider.NetworkProvider.NetworkProviderLog debugLogNvpInstance;

        #region コンストラクタ

        /// <summary>
        /// <see cref="NetvisorProProviderLog"/>クラスの静的フィールドを初期化します。<br/>
        /// </summary>
        static NetvisorProProviderLog()
        {
            // Any exception from constructing the log is caught and ignored, so the type still
            // initializes and the field is left null.
            try
            {
                // Created only once per application domain, because a static constructor runs only
                // once.
                debugLogNvpInstance = new NetworkProviderLog(ProcID.NETVISORPROPROVIDER, NETVISORPRO_LOGFILENAME);
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// デバッグログ出力処理を行います。<br/>
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="level">デバッグレベル</param>
        /// <param name="msg">出力メッセージ</param>
        public static void NetDebugLog(string methodName, DLevel level, string msg)
        {
            // Every debug message, including those from StartLog and EndLog, goes through this
            // instance.
            debugLogNvpInstance.NetDebugLog(methodName, level, msg);
        }

        /// <summary>
        /// デバッグログ出力処理を行います。<br/>
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="level">デバッグレベル</param>
        /// <param name="ex">Exception</param>
        public static void NetExceptionLog(string methodName, DLevel level, Exception ex)
        {
            // Passes the exception object itself, not only its message, to the shared log
            // instance.
            debugLogNvpInstance.NetExceptionLog(methodName, level, ex);
        }

        /// <summary>
        /// デバッグログ出力処理を行います。<br/>
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="level">デバッグレベル</param>
        /// <param name="msg">出力メッセージ</param>
        public static void NetMessageLog(string methodName, DLevel level, string msg)
        {
            // Forwards to the message log of the same instance, separate from the debug log path
            // above.
            debugLogNvpInstance.NetMessageLog(methodName, level, msg);
        }

        /// <summary>
        /// 開始ログ出力および処理時間を計測します。<br/>
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="msg">出力メッセージ</param>
        /// <param name="time">処理時間</param>
        public static void StartLog(string methodName, string msg, ref DateTime time)
        {
            // Writing through ref lets the caller keep the start time in its own field, e.g.
            // ProcessTime, and pass it to EndLog later.
            time = DateTime.Now;
            NetDebugLog(methodName, DLevel.INFO, msg);
        }

        /// <summary>
        /// 終了ログ出力および処理時間を計測します。<br/>
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="msg">出力メッセージ</param>
        /// <param name="time">処理時間</param>
        public static void EndLog(string methodName, string msg, DateTime time)
        {
            // Set after the end message is written, when the elapsed-time line is formatted.
            string strProcessTime = "";
            // The elapsed time is taken before any logging here, so the time spent writing the end
            // log is not counted.
            TimeSpan ts = DateTime.Now - time;

            NetDebugLog(methodName, DLevel.INFO, msg);

            // 処理時間の出力
            strProcessTime = "     >>>>> " + String.Format(
                CultureInfo.CurrentCulture,
                Resources.TraceProcessTime,
                ts);

            // The elapsed TimeSpan goes out as a second INFO line, prefixed with an arrow marker,
            // after the end message.
            NetDebugLog(methodName, DLevel.INFO, strProcessTime);
        }
    }
}
