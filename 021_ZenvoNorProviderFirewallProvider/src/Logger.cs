/*
 * Routes all FirewallProvider debug output through one shared DebugLog object, created once in the
 * static constructor with ProcID.FirewallProvider and the FW_LOGFILENAME pattern. Every writing
 * path ends in PutDebugLog while holding a lock on that object, with braces in the text doubled
 * first. Multi-line text is split on '\n' and written as one entry per line. DebugLog, MessageLog
 * and ExceptionLog swallow their own errors, and if construction failed every write does nothing.
 * StartLog, EndLog and SLBExceptionLog only build text and pass it to DebugLog.
 */
using System;
using System.IO;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.Globalization;

namespace ZenvoNor.Provider.FirewallProvider
{
    /// <summary>
    /// デバックログ出力を行うクラス
    /// </summary>
    public static class Logger
    {
        #region フィールド

        /// <summary>
        /// 子プロセスのエラーログファイル出力フォーマット
        /// 例: エラーログフォーマットがFoo%d.logの場合は、
        /// 「Foo{ProcessID}.log」ファイルが生成されます。
        /// </summary>
        private const string FW_LOGFILENAME = "FirewallProvider%d.log";

        // デバックログ出力機能インスタンス
        private static DebugLog debugLoggerInstance;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        static Logger()
        {            
            // If the DebugLog constructor throws, debugLoggerInstance stays null and every writing
            // method returns at its null check, so logging stays off for the life of the process
            // instead of failing callers.
            try
            {
                // デバックログ出力インスタンスを生成する。
                debugLoggerInstance = new DebugLog(
                    null,
                    ProcID.FirewallProvider,
                    FW_LOGFILENAME,
                    null);
            }
            catch
            {
                // デバックログ出力機能で発生した例外は握りつぶします
            }
        }

        #endregion コンストラクタ

        #region パブリック メソッド

        #region デバックログ


        #region DebugLog

        /// <summary>
        /// デバックログ出力 ※ログレベルチェックなし
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="level">ログレベル</param>
        /// <param name="msg">出力メッセージ</param>
        /// <see cref="PvmLogWrapper"/>
        public static void DebugLog(string methodName,
            DLevel level,
            string msg)
        {
            // Null only when the static constructor failed; nothing is written and no error is
            // raised.
            if (debugLoggerInstance == null)
                return;

            // Locking on the shared instance serializes writes from all threads, so the lines of
            // one MessageLog or ExceptionLog call are not interleaved with another Logger call.
            lock (debugLoggerInstance)
            {
                // Each { and } is doubled before the text reaches PutDebugLog, e.g. "id={3}" is
                // passed as "id={{3}}", the escaping composite format strings use for literal
                // braces; a null msg throws here and the catch swallows it.
                try
                {
                    // デバックログを出力する。
                    debugLoggerInstance.PutDebugLog(
                        methodName,
                        level,
                        true,
                        msg.Replace("{", "{{").Replace("}", "}}"));
                }
                catch
                {
                    // デバックログ出力機能で発生した例外は握りつぶします
                }
            }
        }

        #endregion

        #region MessageLog

        /// <summary>
        /// メッセージログ出力
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="level">ログレベル</param>
        /// <param name="msg">出力メッセージ</param>
        /// <see cref="PvmLogWrapper"/>
        public static void MessageLog(string methodName,
            DLevel level,
            string msg)
        {
            if (debugLoggerInstance == null)
                return;

            lock (debugLoggerInstance)
            {
                try
                {
                    // Splitting only on '\n' writes "a\r\nb" as "a\r" and "b"; text with no
                    // newline is one entry, and an empty string still writes one empty entry.
                    string[] msgList = msg.Split('\n');
                    for (int i = 0; i < msgList.Length; i++)
                    {
                        // デバックログを出力する。
                        debugLoggerInstance.PutDebugLog(
                            methodName,
                            level,
                            true,
                            msgList[i].Replace("{", "{{").Replace("}", "}}"));
                    }
                }
                catch
                {
                    // デバックログ出力機能で発生した例外は握りつぶします
                }
            }
        }

        #endregion

        #region ExceptionLog

        /// <summary>
        /// 例外ログ出力
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="level">ログレベル</param>
        /// <param name="ex">発生した例外</param>
        /// <see cref="PvmLogWrapper"/>
        public static void ExceptionLog(string methodName,
            DLevel level,
            Exception ex)
        {
            if (debugLoggerInstance == null)
                return;

            lock (debugLoggerInstance)
            {
                try
                {
                    //////////////////////////////////////////////
                    // 例外のメッセージをログ出力
                    string exceptionString = ex.ToString();
                    // ex.ToString() spans several lines and each becomes its own entry, braces
                    // doubled as in DebugLog; a null ex throws before anything is written and is
                    // swallowed.
                    string[] msgList = exceptionString.Split('\n');

                    for (int i = 0; i < msgList.Length; i++)
                    {
                        // デバックログを出力する。
                        debugLoggerInstance.PutDebugLog(
                            methodName,
                            level,
                            true,
                            msgList[i].Replace("{", "{{").Replace("}", "}}"));
                    }

                    //////////////////////////////////////////////
                    // 例外のスタックトレースをログ出力

                    // 例外の発生したスタックトレース
                    string stackTrace = ex.StackTrace;

                    // スタックトレースが例外のメッセージでログ出力されている場合は、無視
                    if (stackTrace.CompareTo(exceptionString) == 0)
                    {
                        // 正常に、処理を終了する
                        return;
                    }

                    // 例外の発生したスタックトレース
                    msgList = stackTrace.Split('\n');

                    // Reached only when StackTrace differs from ToString(); for an exception that
                    // was never thrown StackTrace is null, the CompareTo above throws, and the
                    // catch ends the method after the ToString lines.
                    for (int i = 0; i < msgList.Length; i++)
                    {
                        // デバックログを出力する。
                        debugLoggerInstance.PutDebugLog(
                            methodName,
                            level,
                            true,
                            msgList[i].Replace("{", "{{").Replace("}", "}}"));
                    }
                }
                catch
                {
                    // デバックログ出力機能で発生した例外は握りつぶします
                }
            }
        }

        #endregion

        #region SLBExceptionLog
        /// <summary>
        /// Maps output in place, so the caller sees the changed text through ref, then logs every
        /// remaining line of strReader at FATAL_ERROR; there is no try here, so a null strReader
        /// throws to the caller.
        /// </summary>
        public static void SLBExceptionLog(string methodName, StringReader strReader, ref string output)
        {
            // Matches are exact and case-sensitive, and "Server " includes its trailing space; any
            // other text is logged unchanged.
            if(output == "Server already exists") 
            {
                output = "既に設定されています。";
                DebugLog(methodName, DLevel.FATAL_ERROR, output);
            }
            else if (output == "Server ")
            {
                output = "コマンドが不正です。";
                DebugLog(methodName, DLevel.FATAL_ERROR, output);
            }
            // Runs on every path, so a recognized string is written twice, once inside its branch
            // and once here.
            DebugLog(methodName, DLevel.FATAL_ERROR, output);

            //コンソールログの取得
            string consoleLine = string.Empty;
            // Reads strReader to its end, leaving it exhausted for the caller.
            while ((consoleLine = strReader.ReadLine()) != null)
            {
                DebugLog(methodName, DLevel.FATAL_ERROR, consoleLine);
            }
        }
        #endregion

        #region StartLog
        /// <summary>
        /// プロセス処理開始ログ
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="msg">メッセージ</param>
        public static void StartLog(string methodName
            , string msg)
        {
            // "[Start]" has the same width as "[End  ]" in EndLog, so start and end entries line
            // up.
            DebugLog(methodName, DLevel.INFO, "[Start]" + msg);
        }

        #endregion

        #region EndLog
        /// <summary>
        /// プロセス処理終了ログ
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="msg">メッセージ</param>
        /// <param name="time">時刻</param>
        public static void EndLog(string methodName
            , string msg
            , string time)
        {
            //処理時間
            string logMsg = "     >>>>> " + String.Format(CultureInfo.CurrentCulture
                , Resources.Trace_System_ProcessTime, time);
            // The elapsed time goes into Resources.Trace_System_ProcessTime after a "     >>>>> "
            // prefix and is written before the end marker.
            DebugLog(methodName, DLevel.INFO, logMsg);
            DebugLog(methodName, DLevel.INFO, "[End  ]" + msg);
        }
        #endregion

        #endregion デバックログ

        #endregion パブリック メソッド
    }
}
