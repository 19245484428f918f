using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using PvmLogWrapper;

namespace ZenvoNor.WBEM
{
    /// <summary>
    /// WbemClient のログユーティリティ。
    /// </summary>
    /// <preliminary/>
    internal static class WbemClientLog
    {
        // ================================================================
        // 
        //  定　数
        // 
        // ================================================================
        #region 定　数

        /// <summary>
        /// ログファイル名
        /// 
        /// 検索用 PvmWbemClient%d.log
        /// </summary>
        private const string LOGFILENAME = "PvmWbemClient%d.log";

        #endregion


        // ================================================================
        // 
        //  プロパティ定数
        // 
        // ================================================================
        #region プロパティ定数

        /// <summary>
        /// 入力
        /// </summary>
        public const string IN = "<----";

        /// <summary>
        /// 出力
        /// </summary>
        public const string OUT = "---->";

        /// <summary>
        /// 送信
        /// </summary>
        public const string TO = "====>";

        /// <summary>
        /// 受信
        /// </summary>
        public const string FROM = "<====";

        #endregion


        // ================================================================
        // 
        //  ロ　グ　情　報
        // 
        // ================================================================
        #region ロ　グ　情　報

        /// <summary>
        /// ログ
        /// </summary>
        private static DebugLog debugLog;

        /// <summary>
        /// ログ
        /// </summary>
        static WbemClientLog()
        {
            try
            {
                // If the logger cannot be created, debugLog stays null and every log call becomes
                // a no-op instead of failing type initialization.
                debugLog = new DebugLog(null, ProcID.PROCID_CASDBMGR, LOGFILENAME, null);
            }
            catch { };
        }

        /// <summary>
        /// <paramref name="msg"/> に <paramref name="insMsg"/> を挿入します。
        /// </summary>
        /// <param name="msg">
        /// 改行コードが入る場合があります
        /// </param>
        private static string msgPlus(string msg, string insMsg)
        {
            List<string> msgs = new List<string>();
            if (!string.IsNullOrEmpty(msg))
            {
                // Trailing newlines are removed first so that no empty prefixed line is produced.
                // Each line gets the prefix, and any '\r' from CRLF input is trimmed.
                msgs.AddRange(msg.TrimEnd('\n').Split('\n'));
            }
            StringBuilder s = new StringBuilder();
            foreach (string m in msgs)
            {
                s.AppendLine((insMsg + m).TrimEnd('\r'));
            }
            // When msg is null or empty, the result is an empty string, not just the prefix.
            return s.ToString().TrimEnd("\r\n".ToCharArray());
        }

        /// <summary>
        /// デバッグログ出力
        /// </summary>
        /// <param name="owner">
        /// 出力元（呼出し元クラス名など）
        /// </param>
        /// <param name="msg">
        /// メッセージ
        /// </param>
        public static void Trace(string owner, string msg)
        {
            DebugLog(owner, DLevel.TRACE, msg, null);
        }

        /// <summary>
        /// デバッグログ出力
        /// </summary>
        /// <param name="owner">
        /// 出力元（呼出し元クラス名など）
        /// </param>
        /// <param name="msg">
        /// メッセージ
        /// </param>
        /// <param name="e">
        /// 例外
        /// </param>
        public static void Trace(string owner, string msg, Exception e)
        {
            DebugLog(owner, DLevel.TRACE, msg, e);
        }

        /// <summary>
        /// デバッグログ出力
        /// </summary>
        /// <param name="owner">
        /// 出力元（呼出し元クラス名など）
        /// </param>
        /// <param name="msg">
        /// メッセージ
        /// </param>
        public static void TraceInfo(string owner, string msg)
        {
            DebugLog(owner, DLevel.INFO, msgPlus(msg, ">>>> "), null);
        }

        /// <summary>
        /// デバッグログ出力
        /// </summary>
        /// <param name="owner">
        /// 出力元（呼出し元クラス名など）
        /// </param>
        /// <param name="msg">
        /// メッセージ
        /// </param>
        public static void TraceWarn(string owner, string msg)
        {
            DebugLog(owner, DLevel.WARNING, msg, null);
        }

        /// <summary>
        /// デバッグログ出力
        /// </summary>
        /// <param name="owner">
        /// 出力元（呼出し元クラス名など）
        /// </param>
        /// <param name="msg">
        /// メッセージ
        /// </param>
        /// <param name="e">
        /// 例外
        /// </param>
        public static void TraceWarn(string owner, string msg, Exception e)
        {
            DebugLog(owner, DLevel.WARNING, msg, e);
        }

        /// <summary>
        /// デバッグログ出力
        /// </summary>
        /// <param name="owner">
        /// 出力元（呼出し元クラス名など）
        /// </param>
        /// <param name="msg">
        /// メッセージ
        /// </param>
        public static void TraceError(string owner, string msg)
        {
            DebugLog(owner, DLevel.FAULT, msg, null);
        }

        /// <summary>
        /// デバッグログ出力
        /// </summary>
        /// <param name="owner">
        /// 出力元（呼出し元クラス名など）
        /// </param>
        /// <param name="msg">
        /// メッセージ
        /// </param>
        /// <param name="e">
        /// 例外
        /// </param>
        public static void TraceError(string owner, string msg, Exception e)
        {
            DebugLog(owner, DLevel.FAULT, msg, e);
        }

        /// <summary>
        /// デバッグログ出力
        /// </summary>
        /// <param name="owner">
        /// 出力元（呼出し元クラス名など）
        /// </param>
        /// <param name="msg">
        /// メッセージ
        /// </param>
        public static void TraceDetail(string owner, string msg)
        {
            DebugLog(owner, DLevel.DEBUG, msgPlus(msg, "//// "), null);
        }

        /// <summary>
        /// デバッグログ出力
        /// </summary>
        /// <param name="owner">
        /// 出力元（呼出し元クラス名など）
        /// </param>
        /// <param name="msg">
        /// メッセージ
        /// </param>
        /// <param name="e">
        /// 例外
        /// </param>
        public static void TraceDetail(string owner, string msg, Exception e)
        {
            // The exception text is folded into the message so that every line gets the "//// "
            // prefix, which is why the exception is not passed separately.
            DebugLog(owner, DLevel.DEBUG, msgPlus(msg + Environment.NewLine + e.ToString(), "//// "), null);
        }

        /// <summary>
        /// メソッドログ出力
        /// </summary>
        /// <param name="owner">
        /// 出力元（呼出し元クラス名など）
        /// </param>
        /// <param name="method">
        /// メソッド名（呼出し元メソッド名など）
        /// </param>
        public static void TraceMethod(string owner, string method)
        {
            DebugLog(owner, DLevel.TRACE, string.Format("$ {0}()", method), null);
        }

        /// <summary>
        /// メソッドログ出力
        /// </summary>
        /// <param name="owner">
        /// 出力元（呼出し元クラス名など）
        /// </param>
        /// <param name="method">
        /// メソッド名（呼出し元メソッド名など）
        /// </param>
        /// <param name="conjunction">
        /// メソッド名とメッセージをつなぐ（例：開始、終了、引数など）
        /// </param>
        /// <param name="msg">
        /// メッセージ
        /// </param>
        public static void TraceMethod(string owner, string method, string conjunction, string msg)
        {
            DebugLog(owner, DLevel.TRACE, string.Format("$ {0}() {1} {2}", method, conjunction, msg), null);
        }

        /// <summary>
        /// デバッグログ出力
        /// </summary>
        /// <param name="methodName">
        /// メソッド名
        /// </param>
        /// <param name="level">
        /// 出力レベル
        /// </param>
        /// <param name="msg">
        /// メッセージ
        /// </param>
        public static void DebugLog(string methodName, DLevel level, string msg)
        {
            DebugLog(methodName, level, msg, null);
        }

        /// <summary>
        /// デバッグログ出力
        /// </summary>
        /// <param name="methodName">
        /// メソッド名
        /// </param>
        /// <param name="level">
        /// 出力レベル
        /// </param>
        /// <param name="e">
        /// 例外
        /// </param>
        public static void DebugLog(string methodName, DLevel level, Exception e)
        {
            DebugLog(methodName, level, null, e);
        }

        /// <summary>
        /// デバッグログ出力
        /// </summary>
        /// <param name="methodName">
        /// メソッド名
        /// </param>
        /// <param name="level">
        /// 出力レベル
        /// </param>
        /// <param name="msg">
        /// メッセージ
        /// </param>
        /// <param name="e">
        /// 例外
        /// </param>
        public static void DebugLog(string methodName, DLevel level, string msg, Exception e)
        {
            // If logger construction failed in the static constructor, the message is silently
            // dropped.
            if (debugLog == null)
            {
                return;
            }
            // The shared DebugLog instance is locked so that the lines of one message are not
            // interleaved with another thread's lines.
            lock (debugLog)
            {
                try
                {
                    List<string> msgs = new List<string>();
                    if (!string.IsNullOrEmpty(msg))
                    {
                        // Each line becomes its own log entry. The '\r' of a CRLF is removed by
                        // the TrimEnd below.
                        msgs.AddRange(msg.Split('\n'));
                    }
                    if (e != null)
                    {
                        msgs.AddRange(e.ToString().Split('\n'));
                    }

                    foreach (string m in msgs)
                    {
                        debugLog.PutDebugLog(methodName, level, true, m.TrimEnd("\r\n".ToCharArray()));
                    }
                }
                catch { }
            }
        }

        #endregion
    }
}
