/*
 * Formats diagnostic log lines and hands each one to a single shared DebugLog instance. Every
 * method builds a string of the form "[method] header:..." from a LogHeader constant and passes
 * it, with a level, to the private DebugLog method. That method splits the string on newlines and
 * writes each piece separately under the fixed module name. Exception logging writes the caller,
 * the message, SqlException details when the exception is one, and the stack trace, in that order.
 */
using System;
using System.Data.SqlClient;

using PvmLogWrapper;

namespace ZenvoNor
{
    public class LogWriter
    {
        private const string moduleName = "CmdbApi";
        /// <summary>
        /// Created once when the type is first used, and shared by every method of this class.
        /// </summary>
        static DebugLog debugLog = new DebugLog(null, ProcID.CMDBAPI, "CmdbApi%d.log", "CMDBAPI");

        // ****************************************************
        // UT正解に比較するためにPvmLogに比較対象を出力する。
        private static void DebugLog(string strMsg, LogLevel traceLevel)
        {
            // Splitting on '\n' writes each line of a multi-line message, such as a stack trace,
            // as its own entry. With CRLF text, every piece except the last keeps a trailing '\r'.
            string[] lineMsg = strMsg.Split('\n');
            foreach (string msg in lineMsg)
            {
                debugLog.PutDebugLog(moduleName, traceLevel, true, msg);
            }
        }

        /// <summary>
        /// 開始ログ
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        internal static void Start(string methodName)
        {
            // Logs the start marker at Trace5 with an empty message, so the line ends right after
            // the colon.
            Start(methodName, string.Empty, LogLevel.Trace5);
        }

        /// <summary>
        /// 開始ログ
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="message">メッセージ</param>
        /// <param name="traceLevel">トレースレベル</param>
        internal static void Start(string methodName, string message, LogLevel traceLevel)
        {
            DebugLog(string.Format("[{0}] {1}:{2}", methodName, LogHeader.START, message), traceLevel);
        }

        /// <summary>
        /// 終了ログ
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="traceLevel">トレースレベル</param>
        internal static void End(string methodName, LogLevel traceLevel)
        {
            DebugLog(string.Format("[{0}] {1}", methodName, LogHeader.END), traceLevel);
        }

        /// <summary>
        /// 終了ログ
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        internal static void End(string methodName)
        {
            End(methodName, LogLevel.Trace5);
        }

        /// <summary>
        /// Exceptionログ出力
        /// </summary>
        /// <param name="callerName"></param>
        /// <param name="methodName"></param>
        /// <param name="ex"></param>
        public static void Exception(string callerName, string methodName, Exception ex)
        {
            // The caller line is written only when a caller name is given; the message line
            // follows in either case.
            if (callerName != null)
            {
                DebugLog(string.Format("[{0}] {1}:Caller={2}", methodName, LogHeader.EXCEPTION, callerName), LogLevel.Error);
            }
            DebugLog(string.Format("[{0}] {1}:Message={2}", methodName, LogHeader.EXCEPTION, ex.Message), LogLevel.Error);

            // For a SqlException, the per-error details are logged after the message and before
            // the stack trace.
            SqlException sqlEx = ex as SqlException;
            if (sqlEx != null)
            {
                SqlException(callerName, methodName, sqlEx);
            }

            // StackTrace is null for an exception that was created but never thrown, so that line
            // is skipped in that case.
            if (ex.StackTrace != null)
            {
                DebugLog(string.Format("[{0}] {1}:StackTrace={2}", methodName, LogHeader.EXCEPTION, ex.StackTrace), LogLevel.Error);
            }

        }

        /// <summary>
        /// SqlExceptionログ出力
        /// </summary>
        /// <param name="callerName"></param>
        /// <param name="methodName"></param>
        /// <param name="ex"></param>
        public static void SqlException(string callerName, string methodName, SqlException ex)
        {
            // Failures while reading the error collection or writing the lines are swallowed, so
            // logging a database failure does not throw out of the caller's catch block.
            try
            {
                string msg = string.Format("ErrorCode=[{0}]", ex.ErrorCode);
                DebugLog(string.Format("[{0}] {1}:Message=[{2}]", methodName, LogHeader.EXCEPTION, msg), LogLevel.Error);

                // Writes one line per SqlError, numbered from 1: for two errors the lines carry
                // Index=[1] and Index=[2].
                for (int i = 0; i < ex.Errors.Count; ++i)
                {
                    msg = string.Format("Index=[{0}], Class=[{1}], LineNumber=[{2}], Number=[{3}], Procedure=[{4}], Server=[{5}], Source=[{6}], State=[{7}]",
                                (i + 1),
                                ex.Errors[i].Class,
                                ex.Errors[i].LineNumber,
                                ex.Errors[i].Number,
                                ex.Errors[i].Procedure,
                                ex.Errors[i].Server,
                                ex.Errors[i].Source,
                                ex.Errors[i].State);
                    DebugLog(string.Format("[{0}] {1}:Message=[{2}]", methodName, LogHeader.EXCEPTION, msg), LogLevel.Error);
                }
            }
            catch
            {
                //ログ書き込みの例外は、握りつぶす。
            }
        }

        /// <summary>
        /// Exceptionログ出力
        /// </summary>
        /// <param name="callerName"></param>
        /// <param name="methodName"></param>
        /// <param name="message"></param>
        public static void Exception(string callerName, string methodName, string message)
        {
            // Writes the same caller and message lines as the exception overload, for a failure
            // described only by text, with no stack trace.
            if (callerName != null)
            {
                DebugLog(string.Format("[{0}] {1}:Caller={2}", methodName, LogHeader.EXCEPTION, callerName), LogLevel.Error);
            }
            DebugLog(string.Format("[{0}] {1}:Message={2}", methodName, LogHeader.EXCEPTION, message), LogLevel.Error);
        }

        /// <summary>
        /// Errorログ出力
        /// </summary>
        /// <param name="callerName"></param>
        /// <param name="methodName"></param>
        /// <param name="message"></param>
        public static void Error(string callerName, string methodName, string message)
        {
            if (callerName != null)
            {
                DebugLog(string.Format("[{0}] {1}:Caller={2}", methodName, LogHeader.ERROR, callerName), LogLevel.Error);
            }
            DebugLog(string.Format("[{0}] {1}:Message={2}", methodName, LogHeader.ERROR, message), LogLevel.Error);
        }

        /// <summary>
        /// Informationログ出力
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="message"></param>
        public static void Information(string methodName, string message)
        {
            DebugLog(string.Format("[{0}] {1}:Message={2}", methodName, LogHeader.INFORMATION, message), LogLevel.Information);
        }

        /// <summary>
        /// Warningログ出力
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="message"></param>
        public static void Warning(string methodName, string message)
        {
            DebugLog(string.Format("[{0}] {1}:Message={2}", methodName, LogHeader.WARNING, message), LogLevel.Warning);
        }

        /// <summary>
        /// トレースログ出力
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="message">メッセージ</param>
        /// <param name="level">トレースレベル</param>
        public static void Trace(string methodName, string message, LogLevel level)
        {
            // Unlike the Error, Information and Warning lines, the message is wrapped in brackets,
            // and the level is whatever the caller passes.
            DebugLog(string.Format("[{0}] {1}:Message=[{2}]", methodName, LogHeader.TRACE, message), level);
        }

        /// <summary>
        /// Null or Empty ログ出力
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="name">名称</param>
        public static void IsNull(string methodName, string name)
        {
            // A null name is replaced by an empty string, so the message reads "[ is null.]".
            DebugLog(string.Format("[{0}] {1}:Message=[{2} is null.]", methodName, LogHeader.INFORMATION, name ?? string.Empty), LogLevel.Information);
        }
    }
}
