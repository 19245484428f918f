namespace ZenvoNor.Provider.SLBProvider
{
    using System;
    using System.Globalization;
    using ZenvoNor;

    /// <summary>
    /// This class defines debug log.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// A new log file name.
        /// </summary>
        private const string SLB_LOGFILENAME = "SLBProvider%d.log";

        /// <summary>
        /// A static reference of debug log.
        /// </summary>
        private static DebugLog debugLoggerInstance = null;

        /// <summary>
        /// Initializes static members of the Logger class.
        /// </summary>
        static Logger()
        {
            try
            {
                // A failure to open the log file is swallowed, which leaves the instance null.
                // Every log method then returns at once, so logging can never stop the provider
                // from loading.
                debugLoggerInstance = new DebugLog(null, ProcID.SLB, SLB_LOGFILENAME, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// This method writes text into a debug log.
        /// </summary>
        /// <param name="methodName">Name of the method which put the Log.</param>
        /// <param name="level">Specifies the level of the log.</param>
        /// <param name="msg">Contains log message as a string.</param>
        static public void DebugLog(string methodName, DLevel level, string msg)
        {
            if (debugLoggerInstance == null)
            {
                return;
            }

            // The shared instance is used as the lock, so lines from concurrent operations are
            // written one call at a time and stay together.
            lock (debugLoggerInstance)
            {
                try
                {
                    // Braces are doubled because the message is treated as a format string. For
                    // example, "a{b}" is written as "a{{b}}" and comes out as "a{b}" in the log.
                    debugLoggerInstance.PutDebugLog(methodName, level, true, msg.Replace("{","{{").Replace("}","}}"));
                }
                catch
                {
            }
        }
        }


        /// <summary>
        /// This method writes message text into a debug log.
        /// </summary>
        /// <param name="methodName">Name of the method which put the Log.</param>
        /// <param name="level">Specifies the level of the log.</param>
        /// <param name="msg">Contains log message as a string.</param>
        static public void MessageLog(string methodName, DLevel level, string msg)
        {
            if (debugLoggerInstance == null)
            {
                return;
            }

            lock (debugLoggerInstance)
            {
                try
                {
                    // Splitting on '\n' writes each line as its own entry. A "\r\n" ending leaves
                    // a trailing '\r' on each piece.
                    string[] strArray = msg.Split('\n');
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        debugLoggerInstance.PutDebugLog(
                            methodName, level, true, strArray[i].Replace("{", "{{").Replace("}", "}}"));
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// This method writes exception text into a debug log.
        /// </summary>
        /// <param name="methodName">Name of the method which put the Log.</param>
        /// <param name="level">Specifies the level of the log.</param>
        /// <param name="ex">Type of exception.</param>
        static public void ExceptionLog(string methodName, DLevel level, Exception ex)
        {
            if (debugLoggerInstance == null)
            {
                return;
            }

            lock (debugLoggerInstance)
            {
                try
                {
                    string messsage = ex.ToString();
                    string[] strArray = messsage.Split('\n');

                    for (int i = 0; i < strArray.Length; i++)
                    {
                        debugLoggerInstance.PutDebugLog(
                            methodName, level, true, strArray[i].Replace("{", "{{").Replace("}", "}}"));
                    }

                    string st = ex.StackTrace;
                    // The stack trace is skipped when it equals the whole ToString text, which
                    // avoids writing the same lines twice. A null stack trace throws here, and the
                    // catch block then ends the method after only the message lines are written.
                    if (st.CompareTo(messsage) == 0)
                    {
                        return;
                    }

                    strArray = st.Split('\n');
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        debugLoggerInstance.PutDebugLog(
                            methodName, level, true, strArray[i].Replace("{", "{{").Replace("}", "}}"));
                    }
            }
                catch
                {
                }
            }
        }

        /// <summary>
        /// This method writes a start log.
        /// </summary>
        /// <param name="methodName">Name of the method which put the Log.</param>
        /// <param name="msg">Contains log message as a string.</param>
        /// <param name="time">Indicates time of starting a log.</param>
        static public void StartLog(string methodName, string msg, out System.DateTime time)
        {
            // The start time is taken before the log is written, so the time spent writing the
            // start entry counts toward the elapsed time.
            time = System.DateTime.Now;
            DebugLog(methodName, DLevel.INFO, msg);
        }

        /// <summary>
        /// This method writes an end log.
        /// </summary>
        /// <param name="methodName">Name of the method which put the Log.</param>
        /// <param name="msg">Contains log message as a string.</param>
        /// <param name="time">Indicates time of ending a log.</param>
        static public void EndLog(string methodName, string msg, System.DateTime time)
        {
            string strLogLine = string.Empty;
            System.DateTime timeNow = System.DateTime.Now;
            System.TimeSpan timeSpan = timeNow - time;

            DebugLog(methodName, DLevel.INFO, msg);

            // The elapsed TimeSpan is formatted with the current culture into the ProcessTime
            // label. For example, a 1.5 second span is shown as "00:00:01.5000000".
            strLogLine = "     >>>>> " + string.Format(CultureInfo.CurrentCulture, Resources.ProcessTime, timeSpan);
            DebugLog(methodName, DLevel.INFO, strLogLine);
        }
    }
}
