/*
 * Writes the converter's trace and error lines through one shared DebugLog instance, each
 * formatted as "[method] header:text" with a header taken from LogHeader. Start and End bracket a
 * method's work, at Trace level unless a level is given. Information always logs at Device level,
 * and Error and Exception log at Error level.
 */
namespace ZenvoNor.CmdbConverter
{
    using ZenvoNor;
    using System;

    public class LogWriter
    {
        private static DebugLog debugLog = new DebugLog(null, ProcID.Undefined, "CmdbConverter%d.log", "CMDB");
        private const string moduleName = "CmdbConverter";

        /// <summary>
        /// Every entry point funnels through here, so all lines go under the module name
        /// CmdbConverter.
        /// </summary>
        private static void DebugLog(string strMsg, LogLevel traceLevel)
        {
            debugLog.PutDebugLog("CmdbConverter", traceLevel, true, strMsg, new object[0]);
        }

        /// <summary>
        /// <para>Error Log</para>
        /// 	<para>Log level: Error</para>
        /// </summary>
        public static void Exception(string methodName, Exception ex)
        {
            DebugLog(string.Format(null, "[{0}] {1}:Message={2}", new object[] { methodName, LogHeader.EXCEPTION, ex.Message }), LogLevel.Error);
            // An exception that was never thrown has a null StackTrace, in which case only the
            // message line is written.
            if (ex.StackTrace != null)
            {
                DebugLog(string.Format(null, "[{0}] {1}:StackTrace={2}", new object[] { methodName, LogHeader.EXCEPTION, ex.StackTrace }), LogLevel.Error);
            }
        }

        internal static void End(string methodName, LogLevel traceLevel)
        {
            DebugLog(string.Format(null, "[{0}] {1}", new object[] { methodName, LogHeader.END }), traceLevel);
        }

        /// <summary>
        /// Overloads without a level log at Trace, so they can be filtered apart from the
        /// Device-level lines written by the converter steps.
        /// </summary>
        internal static void End(string methodName)
        {
            End(methodName, LogLevel.Trace);
        }

        /// <summary>
        /// <para>Error Log</para>
        /// 	<para>Log level: Error</para>
        /// </summary>
        public static void Error(string methodName, string message)
        {
            DebugLog(string.Format(null, "[{0}] {1}:Message={2}", new object[] { methodName, LogHeader.ERROR, message }), LogLevel.Error);
        }

        internal static void Information(string methodName, string message)
        {
            DebugLog(string.Format(null, "[{0}] {1}:{2}", new object[] { methodName, LogHeader.INFORMATION, message }), LogLevel.Device);
        }

        internal static void Start(string methodName)
        {
            Start(methodName, string.Empty, LogLevel.Trace);
        }

        internal static void Start(string methodName, string message, LogLevel traceLevel)
        {
            DebugLog(string.Format(null, "[{0}] {1}:{2}", new object[] { methodName, LogHeader.START, message }), traceLevel);
        }
    }
}
