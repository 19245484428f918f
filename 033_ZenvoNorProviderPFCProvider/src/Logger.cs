using System;
using System.Globalization;
using System.Threading;
using ZenvoNor;

namespace ZenvoNor.Provider.PFCProvider
{
    /// <summary>
    /// Logger class for the PFC provider.
    /// </summary>
    public static class Logger
    {
        #region Private Fields

        /// <summary>
        /// log file name.
        /// </summary>
        private const string PFC_LOGFILENAME = "PFCProvider%d.log";

        /// <summary>
        /// PVM DebugLoginstance.
        /// </summary>
        private static DebugLog debugLoggerInstance;

        #endregion
        
        #region Constructor
        
        /// <summary>
        /// Initializes static members of the <see cref="Logger" /> class.
        /// </summary>
        static Logger()
        {
            // A failure to create the log leaves the instance null, and every logging method then
            // returns quietly.
            try
            {
                debugLoggerInstance = new DebugLog(
                    null,
                    ProcID.PROVIDERMANAGER,
                    PFC_LOGFILENAME,
                    null);
            }
            catch
            {
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Outputs Debuglog.
        /// </summary>
        /// <param name="methodName">method name string.</param>
        /// <param name="level">debug log level.</param>
        /// <param name="msg">The message string. </param>
        public static void DebugLog(string methodName, DLevel level, string msg)
        {
            // Logging is a no-op when the static constructor failed to create the log.
            if (null == debugLoggerInstance)
            {
                return;
            }

            // A lock on the shared instance serialises writes coming from concurrent operations.
            Monitor.Enter(debugLoggerInstance);
            try
            {
                // Braces are doubled, which suggests PutDebugLog formats its message; a literal {
                // therefore survives. For example, "{a}" is passed on as "{{a}}".
                debugLoggerInstance.PutDebugLog(
                    methodName,
                    level,
                    true,
                    msg.Replace("{", "{{").Replace("}", "}}"));
            }
            catch
            {
            }
            finally
            {
                // The lock is always released, even though exceptions raised while writing are
                // swallowed.
                Monitor.Exit(debugLoggerInstance);
            }
        }

        /// <summary>
        /// Outputs log.
        /// </summary>
        /// <param name="methodName">method name string.</param>
        /// <param name="level">debug log level.</param>
        /// <param name="msg">The message string. </param>
        public static void MessageLog(string methodName, DLevel level, string msg)
        {
            if (null == debugLoggerInstance)
            {
                return;
            }

            Monitor.Enter(debugLoggerInstance);
            try
            {
                // Each line is logged as its own entry; a '\r' before the '\n' stays at the end of
                // the preceding line.
                string[] message = msg.Split('\n');
                for (int count = 0; count < message.Length; count++)
                {
                    debugLoggerInstance.PutDebugLog(
                        methodName,
                        level,
                        true,
                        message[count].Replace("{", "{{").Replace("}", "}}"));
                }
            }
            catch
            {
            }
            finally
            {
                Monitor.Exit(debugLoggerInstance);
            }
        }

        /// <summary>
        /// outputs exception log.
        /// </summary>
        /// <param name="methodName">The method name.</param>
        /// <param name="level">The level.</param>
        /// <param name="ex">The exception.</param>
        public static void ExceptionLog(string methodName, DLevel level, Exception ex)
        {
            if (null == debugLoggerInstance)
            {
                return;
            }

            Monitor.Enter(debugLoggerInstance);
            try
            {
                // The text of ex.ToString() already contains the stack trace, so the trace may be
                // logged twice.
                string message = ex.ToString();
                string[] messages = message.Split('\n');
                for (int count = 0; count < messages.Length; count++)
                {
                    debugLoggerInstance.PutDebugLog(
                        methodName,
                        level,
                        true,
                        messages[count].Replace("{", "{{").Replace("}", "}}"));
                }

                // A null StackTrace, for an exception that was never thrown, throws here and is
                // swallowed by the catch.
                string stackTrace = ex.StackTrace;
                // The separate stack-trace pass is skipped only when its text equals the full
                // message.
                if (0 == stackTrace.CompareTo(message))
                {
                    return;
                }

                messages = stackTrace.Split('\n');
                for (int count = 0; count < messages.Length; count++)
                {
                    debugLoggerInstance.PutDebugLog(
                        methodName,
                        level,
                        true,
                        messages[count].Replace("{", "{{").Replace("}", "}}"));
                }
            }
            catch
            {
            }
            finally
            {
                Monitor.Exit(debugLoggerInstance);
            }
        }

        /// <summary>
        /// Starts the log when the operation started.
        /// </summary>
        /// <param name="methodName">The method name.</param>
        /// <param name="msg">The message displayed.</param>
        public static void StartLog(string methodName, string msg)
        {
            DebugLog(methodName, DLevel.TRACE, msg);
        }

        /// <summary>
        /// Ends the log when the operation ended.
        /// </summary>
        /// <param name="methodName">The method name.</param>
        /// <param name="msg">The message displayed.</param>
        /// <param name="timeSpan">The time span.</param>
        public static void EndLog(string methodName, string msg, TimeSpan timeSpan)
        {
            // The elapsed time is written as a second trace entry, using the ProcessTime resource
            // format.
            DebugLog(methodName, DLevel.TRACE, msg);
            DebugLog(
                methodName,
                DLevel.TRACE,
                string.Format(CultureInfo.CurrentCulture, Resources.ProcessTime, timeSpan));
        }

        #endregion
    }
}
