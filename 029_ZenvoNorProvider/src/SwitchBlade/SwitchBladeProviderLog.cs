/*
 * Routes switch-related debug, exception and message logging to one shared NetworkProviderLog,
 * created once and tied to the file name pattern in SWITCHBLADE_LOGFILENAME. Each public method
 * forwards its arguments unchanged to the same-named method of that instance.
 */
using System;
using ZenvoNor;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// <para>スイッチ用ログ出力</para>
    /// </summary>
    public static class SwitchBladeProviderLog
    {
        private const string SWITCHBLADE_LOGFILENAME = "PvmSwitchBlade%d.log";

        /// <summary>
        /// Holds the single log instance shared by all three logging methods.
        /// </summary>
        private static NetworkProviderLog debugLogSwbInstance;

        /// <summary>
        /// Runs once, before the first use of any member of the class, so every logging call uses
        /// the same instance.
        /// </summary>
        static SwitchBladeProviderLog()
        {
            // A constructor exception is caught and discarded, so initializing the class itself
            // never fails; in that case the field stays null.
            try
            {
                debugLogSwbInstance = new NetworkProviderLog(ProcID.NetworkProvider, SWITCHBLADE_LOGFILENAME);
            }
            catch
            {
            }
        }

        /// <summary>
        /// <para>デバッグログ出力</para>
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="level">ログレベル</param>
        /// <param name="msg">メッセージ</param>
        public static void NetDebugLog(string methodName, DLevel level, string msg)
        {
            debugLogSwbInstance.NetDebugLog(methodName, level, msg);
        }

        /// <summary>
        /// <para>例外ログ出力</para>
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="level">ログレベル</param>
        /// <param name="ex">例外</param>
        public static void NetExceptionLog(string methodName, DLevel level, Exception ex)
        {
            debugLogSwbInstance.NetExceptionLog(methodName, level, ex);
        }

        /// <summary>
        /// <para>メッセージログ出力</para>
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="level">ログレベル</param>
        /// <param name="msg">メッセージ</param>
        public static void NetMessageLog(string methodName, DLevel level, string msg)
        {
            debugLogSwbInstance.NetMessageLog(methodName, level, msg);
        }
    }
}
