using System;

using ZenvoNor;
using ZenvoNor.Model;
using System.Globalization;

namespace ZenvoNor.Provider.VCNSProvider
{
    /// <summary>
	/// Debug-log(PvmLog) output processor class.
	/// </summary>
    public static class Logger
    {
        //--------------------------------------------------
		// private field
		//--------------------------------------------------

	    /// <summary>
	    /// VCNS Provider logfile name.
	    /// </summary>
	    private const string VCNS_LOGFILENAME = "VCNSProvider%d.log";

	    /// <summary>
	    /// A static instance of debug-logger class.
	    /// </summary>
	    private static DebugLog debugLoggerInstance;

        /// <summary>
        /// A failure here is swallowed and debugLoggerInstance stays null, which turns every log
        /// method into a no-op.
        /// </summary>
        static Logger()
        {
            try
            {
                debugLoggerInstance = new DebugLog(null, ProcID.PRV_VCNS, VCNS_LOGFILENAME, null);
            }
            catch
            {
                // nop.
                // PvmLog was initialized.
            }
        }

		/// <summary>
		/// Debug-Log Output.
		/// </summary>
		/// <remarks>
		/// Output method is only to call the PvmLog Utility class.
		/// Only a simple character string conversion and it does not perform.
		/// (Therefore, the user was considered.)
		/// </remarks> 
		/// <param name="methodName">Name of the method to output the log.</param>
		/// <param name="level">Log level.</param>
		/// <param name="msg">Debug-Log Output message.</param>
        public static void DebugLog(string methodName, DLevel level, string msg)
        {
            // Logging before or without a working logger is silently dropped.
            if (debugLoggerInstance == null)
            {
                return;
            }

            // Locking on the logger instance serializes writes from all threads in this process.
            lock (debugLoggerInstance)
            {
                try
                {
                    // Braces are doubled, the composite-format escape, so "id {0}" is sent as "id
                    // {{0}}" and prints literally if PutDebugLog formats it. A null msg throws
                    // inside the try and is dropped.
                    debugLoggerInstance.PutDebugLog(methodName, level, true, msg.Replace("{", "{{").Replace("}", "}}"));
                }
                catch
                {
                    // PvmLog utility method call was failed. (Not execute)
                }
            }
        }

		/// <summary>
		/// Debug-Log output. (For a plurality of lines)
		/// </summary>
		/// <remarks>
        /// A line feed character by dividing a string that contains line feed characters, 
        /// and print a different line respectively.
		/// (Processing time about a 1ms are slow,. Please be careful also when using heavily)
		/// </remarks>
		/// <param name="methodName">Name of the method to output the log.</param>
		/// <param name="level">Log level.</param>
		/// <param name="msg">Debug-Log Output message.</param>
        public static void MessageLog(string methodName, DLevel level, string msg)
        {
            if (debugLoggerInstance == null)
            {
                return;
            }

            // The lock spans the whole loop, so the lines of one message are not interleaved with
            // other threads.
            lock (debugLoggerInstance)
            {
                try
                {
                    // Divides by line feed code.
                    string[] list = msg.Split('\n');

                    // Output a log for each line.
                    for (int i = 0; i < list.Length; i++)
                    {
                        // The split is on '\n' only, so "a\r\nb" is written as "a\r" and "b".
                        debugLoggerInstance.PutDebugLog(methodName, level, true, list[i].Replace("{", "{{").Replace("}", "}}"));
                    }
                }
                catch
                {
                    // PvmLog utility method call was failed. (Not execute)
                }
            }
        }

        /// <summary>
        /// Debug-Log output. (For Exception)
        /// </summary>
        /// <remarks>
        /// A line feed character by dividing a string that contains line feed characters, 
        /// and print a different line respectively.
        /// (Processing time about a 1ms are slow,. Please be careful also when using heavily)
        /// </remarks>
        /// <param name="methodName">Name of the method to output the log.</param>
        /// <param name="level">Log level.</param>
        /// <param name="ex">Exception to output.</param>
        public static void ExceptionLog(string methodName, DLevel level, Exception ex)
        {
            if (debugLoggerInstance == null)
            {
                return;
            }

            lock (debugLoggerInstance)
            {
                try
                {
                    // ToString normally already contains the type, the message and the stack
                    // trace.
                    string exceptionList = ex.ToString();

                    // Divides by line feed code.
                    string[] list = exceptionList.Split('\n');

                    // Output a log for each line.
                    for (int i = 0; i < list.Length; i++)
                    {
                        debugLoggerInstance.PutDebugLog(methodName, level, true, list[i].Replace("{", "{{").Replace("}", "}}"));
                    }

                    string stacktrace = ex.StackTrace;
                    // The second pass runs only when StackTrace differs from the full text. A null
                    // StackTrace throws here, is caught, and only the first pass is written.
                    if (stacktrace.CompareTo(exceptionList) == 0)
                    {
                        return ;
                    }

                    // Divides by line feed code.
                    list = stacktrace.Split('\n');

                    // Output a log for each line.
                    for (int i = 0; i < list.Length; i++)
                    {
                        debugLoggerInstance.PutDebugLog(methodName, level, true, list[i].Replace("{", "{{").Replace("}", "}}"));
                    }
                }
                catch
                {
                    // PvmLog utility method call was failed. (Not execute)
                }
            }
        }

        /// <summary>
        /// Debug-Log Output. (For after entering the method.)
        /// </summary>
        /// <param name="methodName">Name of the method to output the log.</param>
        /// <param name="msg">Debug-Log Output message.</param>
        public static void StartLog(string methodName, string msg)
        {
            // Logged at INFO level only.
            DebugLog(methodName, DLevel.INFO, msg);
        }

        /// <summary>
        /// Debug-Log Output. (For before exiting the method.)
        /// </summary>
        /// <param name="methodName">Name of the method to output the log.</param>
        /// <param name="msg">Debug-Log Output message.</param>
        /// <param name="timeSpan">Processing time.</param>
        public static void EndLog(string methodName, string msg, TimeSpan timeSpan)
        {
            // Output End info log.
            DebugLog(methodName, DLevel.INFO, msg);

            // Output TimeSpan log.
            DebugLog(methodName, DLevel.INFO, string.Format(CultureInfo.CurrentCulture, Resources.ProcessTime, timeSpan));
        }
    }
}
