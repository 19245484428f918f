/*
 * Central logging helper for the data access layer, built on three shared static loggers: a debug
 * log and an error log, both written through PutDebugLog, and a usual log for operational entries.
 * The static fields initialise in declaration order, so moduleName must stay above the loggers
 * whose file names are built from it. Start and End write bracketing entries at level F unless a
 * level is given. Exception writes one summary line to the debug log, then the type, the message
 * and each stack frame to the error log. Method-scoped entries share the "[name] ..." form, so
 * entries from one method can be matched up.
 */
namespace ZenvoNor.DataAccess
{
    using System;
    using System.Globalization;
    using System.Linq;
    using ZenvoNor.Model;

    /// <summary>
    /// ログを出力するクラスです。
    /// </summary>
    internal static class LogWriter
    {
        #region フィールド定義

        /// <summary>
        /// アセンブリ名
        /// </summary>
        private static string moduleName = "DataAccess";

        /// <summary>
        /// debugLog
        /// </summary>
        private static DebugLog debugLog = new DebugLog(null, ProcID.PVMComponents, string.Concat(moduleName, @"%d.log"), moduleName);

        /// <summary>
        /// usualLog
        /// </summary>
        private static UsualLog usualLog = new UsualLog(ProcID.PVMComponents);
        /// <summary>
        /// errorLog
        /// </summary>
        private static DebugLog errorLog = new DebugLog(
            null, ProcID.PVMComponents, string.Concat(moduleName, @"Error%d.log"), moduleName);

        #endregion

        #region メソッド

        #region privateメソッド

        /// <summary>
        /// Debugログを出力
        /// </summary>
        /// <param name="strMsg">ログメッセージ</param>
        /// <param name="traceLevel">トレースレベル</param>
        private static void DebugLog(string strMsg, LogLevel traceLevel)
        {
            // Every debug entry is tagged with moduleName and passed with true as the third
            // argument, the same as error entries below.
            debugLog.PutDebugLog(moduleName, traceLevel, true, strMsg);
        }

        /// <summary>
        /// Errorログを出力する
        /// </summary>
        /// <param name="strMsg">ログメッセージ</param>
        /// <param name="traceLevel">トレースレベル</param>
        private static void ErrorLog(string strMsg, LogLevel traceLevel)
        {
            // This is the same call as the debug writer, but it goes to errorLog, whose file name
            // is moduleName followed by "Error".
            errorLog.PutDebugLog(moduleName, traceLevel, true, strMsg);
        }

        #endregion

        #region internalメソッド

        /// <summary>
        /// メソッド開始ログ
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        internal static void Start(string methodName)
        {
            // With the defaults, Start("Read") writes "[Read] ", then LogHeader.START, a colon and
            // an empty message, at level F.
            Start(methodName, string.Empty, LogLevel.F);
        }

        /// <summary>
        /// メソッド開始ログ
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="message">メッセージ</param>
        /// <param name="traceLevel">メッセージレベル</param>
        internal static void Start(string methodName, string message, LogLevel traceLevel)
        {
            // string.Format with a null provider formats with the current culture.
            DebugLog(
                string.Format(
                    null, "[{0}] {1}:{2}", methodName, LogHeader.START, message),
                    traceLevel);
        }

        /// <summary>
        /// メソッド終了ログ
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="traceLevel">トレースレベル</param>
        internal static void End(string methodName, LogLevel traceLevel)
        {
            DebugLog(
                string.Format(
                    null, "[{0}] {1}", methodName, LogHeader.END),
                    traceLevel);
        }

        /// <summary>
        /// メソッド終了ログ
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        internal static void End(string methodName)
        {
            // The one-argument End logs at F, the same level as the one-argument Start, so both
            // ends of a call appear together when filtering by level.
            End(methodName, LogLevel.F);
        }

        /// <summary>
        /// 例外ログ
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="ex">例外</param>
        internal static void Exception(string methodName, System.Exception ex)
        {
            //DEBUG ログエリアへのログ出力
            DebugLog(
                string.Format(
                    null, "[{0}] {1}:Message={2}", methodName, LogHeader.EXCEPTION, ex.Message),
                    LogLevel.E);

            //ERROR ログエリアへのログ出力 Type
            ErrorLog(
                string.Format(
                   null, "[{0}] Type={1}", methodName, ex.GetType().Name),
                   LogLevel.E);

            //ERROR ログエリアへのログ出力 Message
            ErrorLog(
                string.Format(
                    null, "[{0}] Message={1}", methodName, ex.Message),
                    LogLevel.E);

            //ERROR ログエリアへのログ出力 StackTrace
            string stacktrace = "";
            // StackTrace is null for an exception that was never thrown; the empty string then
            // produces no stack entries.
            if (ex.StackTrace != null)
            {
                stacktrace = ex.StackTrace;
            }

            //改行単位に分割
            string[] messages = stacktrace.Split(
                new string[] { "   " },
                StringSplitOptions.RemoveEmptyEntries);
            // The trace is split on runs of three spaces, the indentation .NET puts before each
            // "at" frame. For example, "   at A()\r\n   at B()" yields "at A()\r\n" and "at B()",
            // and each is logged as its own entry; RemoveEmptyEntries drops the empty piece before
            // the first frame.
            foreach (string message in messages)
            {
                //ログ出力
                ErrorLog(
                    string.Format(
                        null, "[{0}]   stacktrace: {1}", methodName, message),
                        LogLevel.E);
            }
        }

        /// <summary>
        /// Debug ログ
        /// </summary>
        /// <param name="log">ログ</param>
        internal static void DebugLogRaw(string log)
        {
            // Every brace is doubled before the text is embedded, so "a{b}" is passed on as "[RAW]
            // a{{b}}"; a null log throws NullReferenceException here.
            log = log.Replace(@"{", @"{{").Replace(@"}", @"}}");

            DebugLog(
              string.Format(
                  null,
                  @"[RAW] {0}",
                  log),
             LogLevel.F);
        }

        /// <summary>
        /// エラー ログ
        /// </summary>
        /// <param name="log">ログ</param>
        internal static void ErrorLogRaw(string log)
        {
            log = log.Replace(@"{", @"{{").Replace(@"}", @"}}");

            // DebugLogRaw logs at F, but raw error text is written at level D.
            ErrorLog(
              string.Format(
                  null,
                  @"[RAW] {0}",
                  log),
             LogLevel.D);
        }

        /// <summary>
        /// 通常ログファイルに出力します。
        /// </summary>
        /// <param name="level">レベル</param>
        /// <param name="type">イベントの種別</param>
        /// <param name="id">InstanceId or MachineId</param>
        internal static void UsualLogEvent(EventHistoryLevel level, string type, string id)
        {
            var msg = string.Format(
                CultureInfo.CurrentCulture,
                "[{0}][{1}]",
                id,
                type);
            // The entry is written at ULevel.I in the form "[id][type]", so machine "M1" with type
            // "Boot" becomes "[M1][Boot]".
            usualLog.PutUsualLog(ULevel.I, msg);
        }

        /// <summary>
        /// 通常ログファイルに出力します。
        /// </summary>
        /// <param name="level">レベル</param>
        /// <param name="type">イベントの種別</param>
        /// <param name="jobId">JobId</param>
        internal static void UsualLog(EventHistoryLevel level, string type, string jobId)
        {
            var msg = string.Format(
                CultureInfo.CurrentCulture,
                "[jobId:{0}][{1}]",
                jobId,
                type);
            // The job id is prefixed with "jobId:", so job "J1" with type "Start" becomes
            // "[jobId:J1][Start]".
            usualLog.PutUsualLog(ULevel.I, msg);
        }

        /// <summary>
        /// 運用ログテーブルの内容を通常ログファイルに出力します。。
        /// </summary>
        /// <param name="log">運用ログの情報を保持するモデルクラス</param>
        internal static void UsualLog(string type, ManagementLogHistory log)
        {
            var msg = string.Format(
                CultureInfo.CurrentCulture,
                "[{0}][{1}]({2}):{3}",
                log.EventIndividualNumber,
                type,
                log.LogLevel,
                log.Message);
            // Operational log rows go out at ULevel.U in the form "[event number][type](log
            // level):message", using the fields of the passed row.
            usualLog.PutUsualLog(ULevel.U, msg);
        }

        #endregion

        #endregion
    }
}
