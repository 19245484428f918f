/*
 * Static logging front end that builds its debug and usual log writers once, in the static
 * constructor. If either constructor throws, the error is swallowed and that field stays null, so
 * the matching write method returns without logging. Debug writes split the message and any
 * exception text on '\n' and write each piece as a separate entry while holding a lock on the
 * writer. Errors raised by either writer are swallowed, so logging never throws into callers.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// Clarixプロバイダログクラス（staticクラス）
    /// </summary>
    public static class ClarixProviderLog
    {
        /// <summary>
        /// Clarixログファイル名。
        /// </summary>
        private const string CLARIX_LOGFILENAME = "PvmClarix%d.log";
        /// <summary>
        /// Debugログ情報。
        /// </summary>
        static DebugLog debugLogInstance;
        /// <summary>
        /// Usualログ情報。
        /// </summary>
        static UsualLog usualLogInstance;

        /// <summary>
        /// 静的初期化
        /// </summary>
        static ClarixProviderLog()
        {
            //デバッグログインスタンスを取得する
            try
            {
                debugLogInstance = new DebugLog(null, ProcID.PVMSMCP_PROVIDER_CLARIX, CLARIX_LOGFILENAME, null);
            }
            catch
            {
            }
            //イベントログインスタンスを取得する
            try
            {
                usualLogInstance =
                    new UsualLog(ProcID.PVMSMCP_PROVIDER_CLARIX);
            }
            catch
            {
            }
        }

        /// <summary>
        /// デバッグログを格納する。
        /// </summary>
        /// <param name="methodName">トレースログのファイル名およびメソッド名を指定。</param>
        /// <param name="level">調査資料の種別を指定。</param>
        /// <param name="msg">調査資料情報を指定。</param>
        public static void DebugLog(string methodName, DLevel level, string msg)
        {

            // Passing null for the exception means only the message lines are written.
            DebugLog(methodName, level, msg, null);

        }

        /// <summary>
        /// デバッグログを格納する。
        /// </summary>
        /// <param name="methodName">トレースログのファイル名およびメソッド名を指定。</param>
        /// <param name="level">調査資料の種別を指定。</param>
        /// <param name="msg">調査資料情報を指定。</param>
        /// <param name="e">例外情報</param>
        public static void DebugLog(string methodName, DLevel level, string msg, Exception e)
        {
            if (debugLogInstance == null)
                return;

            // Locking the shared writer keeps the lines of one call together when several threads
            // log at once.
            lock (debugLogInstance) // スレッドセーフで操作します。
            {
                try
                {
                    //改行コードで分割し、１メッセージを出力する。
                    List<string> msgList = new List<string>();
                    // A null or empty msg adds no lines; with an exception, only its text is
                    // written.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        msgList.AddRange(
                          msg.Split('\n'));
                    }
                    if (e != null)
                    {
                        // Exception lines follow the message lines. For example, msg "a\nb" gives
                        // "a", "b", then each line of e.ToString(). Splitting on '\n' alone leaves
                        // a trailing '\r' wherever the text used "\r\n".
                        msgList.AddRange(
                          e.ToString().Split('\n'));
                    }

                    foreach (var line in msgList)
                    {
                        debugLogInstance.PutDebugLog(methodName, level, true, line);
                    }
                }
                catch { /*エラーは回避*/ }
            }
        }

        /// <summary>
        /// 通常ログを格納する。
        /// </summary>
        /// <param name="level">ログ情報の種別を指定。</param>
        /// <param name="msg">システムログ情報を指定。</param>
        public static void UsualLog(ULevel level, String msg)
        {
            // Without a writer the call does nothing, and no error is raised.
            if (usualLogInstance != null)
            {
                lock (usualLogInstance) // スレッドセーフで操作します。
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
