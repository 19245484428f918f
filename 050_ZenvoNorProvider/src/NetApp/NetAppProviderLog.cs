using System;
using System.Collections.Generic;
using ZenvoNor;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// NetAppプロバイダログクラス（staticクラス）
    /// </summary>
    public static class NetAppProviderLog
    {
        /// <summary>
        /// NetAppログファイル名。
        /// </summary>
        private const string NETAPP_LOGFILENAME = "PvmNetApp%d.log";
        static DebugLog debugLogInstance;
        static UsualLog usualLogInstance;

        static NetAppProviderLog()
        {
            try
            {
                debugLogInstance = new DebugLog(null, ProcID.StorageProvider, NETAPP_LOGFILENAME, null);
            }
            catch
            {
            }
            try
            {
                usualLogInstance = new UsualLog(ProcID.StorageProvider);
            }
            catch
            {
            }
        }

        /// <summary>
        /// デバッグログを格納する。
        /// </summary>
        public static void DebugLog(string methodName, DLevel level, string msg)
        {
            DebugLog(methodName, level, msg, (string[])null);
        }

        /// <summary>
        /// デバッグログを格納する。msg は args で書式化される（args が空ならそのまま）。
        /// </summary>
        public static void DebugLog(string methodName, DLevel level, string msg, string[] args)
        {
            if (debugLogInstance == null)
                return;
            lock (debugLogInstance)
            {
                try
                {
                    if (string.IsNullOrEmpty(msg))
                        return;
                    string text = (args != null && args.Length > 0) ? string.Format(msg, args) : msg;
                    foreach (var line in text.Split('\n'))
                    {
                        debugLogInstance.PutDebugLog(methodName, level, true, line);
                    }
                }
                catch { /*エラーは回避*/ }
            }
        }

        /// <summary>
        /// メッセージと例外の内容をデバッグログに出力します。
        /// </summary>
        public static void DebugLog(string methodName, DLevel level, string msg, Exception e)
        {
            DebugLog(methodName, level, e == null ? msg : msg + Environment.NewLine + e.ToString(), (string[])null);
        }

        /// <summary>
        /// 通常ログを格納する。
        /// </summary>
        public static void UsualLog(ULevel level, String msg)
        {
            if (usualLogInstance != null)
            {
                lock (usualLogInstance)
                {
                    try
                    {
                        usualLogInstance.PutUsualLog(level, msg);
                    }
                    catch { /*エラーは回避*/ }
                }
            }
        }
    }
}
