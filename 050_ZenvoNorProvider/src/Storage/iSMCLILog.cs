/*
 * Static logging front end that sends every message to one shared DebugLog instance created in the
 * static constructor. Each Trace* method picks a DLevel and forwards to the four-argument
 * DebugLog. That method splits the message and the exception text into lines and writes each line
 * separately under a lock on the shared instance. TraceInfo and TraceDetail first prefix every
 * line through msgPlus. If the logger cannot be built, every call returns without writing.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZenvoNor.Provider.Storage
{
    internal static class iSMCLILog
    {
        private const string LOGFILENAME = "PvmiSMCLI%d.log";

        // for Trace
        public const string IN = "<----";
        public const string OUT = "---->";
        public const string TO = "====>";
        public const string FROM = "<====";

        private static DebugLog debugLog;

        static iSMCLILog()
        {
            try
            {
                // A failed construction is swallowed, so debugLog stays null and DebugLog later
                // treats logging as switched off instead of failing the type initializer.
                debugLog = new DebugLog(null, ProcID.iSMCLI, LOGFILENAME, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Prefixes each line of msg. Example: msg "a\r\nb\n" with "&gt;&gt;&gt;&gt; " loses the
        /// final '\n', splits into "a\r" and "b", and each gets the prefix with its '\r' trimmed.
        /// The trailing newline is then cut, giving "&gt;&gt;&gt;&gt; a", a newline, then
        /// "&gt;&gt;&gt;&gt; b". A null or empty msg returns "", which DebugLog then skips.
        /// </summary>
        private static string msgPlus(string msg, string insMsg)
        {
            List<string> logMsgs = new List<string>();
            if (!string.IsNullOrEmpty(msg))
            {
                logMsgs.AddRange(msg.TrimEnd('\n').Split('\n'));
            }
            StringBuilder ret = new StringBuilder();
            foreach (string logMsg in logMsgs)
            {
                ret.AppendLine(logMsg.Insert(0, insMsg).TrimEnd('\r'));
            }
            return ret.ToString().TrimEnd("\r\n".ToCharArray());
        }

        public static void Trace(string owner, string msg)
        {
            DebugLog(owner, DLevel.API, msg, null);
        }

        public static void Trace(string owner, string msg, Exception e)
        {
            DebugLog(owner, DLevel.API, msg, e);
        }

        public static void TraceInfo(string owner, string msg)
        {
            DebugLog(owner, DLevel.TRACE_TAIL, msgPlus(msg, ">>>> "), null);
        }

        public static void TraceWarn(string owner, string msg)
        {
            DebugLog(owner, DLevel.WARN, msg, null);
        }

        public static void TraceWarn(string owner, string msg, Exception e)
        {
            DebugLog(owner, DLevel.WARN, msg, e);
        }

        public static void TraceError(string owner, string msg)
        {
            DebugLog(owner, DLevel.ERROR, msg, null);
        }

        public static void TraceError(string owner, string msg, Exception e)
        {
            DebugLog(owner, DLevel.ERROR, msg, e);
        }

        public static void TraceDetail(string owner, string msg)
        {
            DebugLog(owner, DLevel.REPETI_DETAIL, msgPlus(msg, "//// "), null);
        }

        public static void TraceDetail(string owner, string msg, Exception e)
        {
            // The exception text is folded into the message so that its lines get the same prefix,
            // which is why null is passed as the exception. e is dereferenced directly, so it must
            // not be null.
            DebugLog(owner, DLevel.REPETI_DETAIL, msgPlus(msg + Environment.NewLine + e.ToString(), "//// "), null);
        }

        public static void TraceMethod(string owner, string method)
        {
            DebugLog(owner, DLevel.API, string.Format("$ {0}()", method), null);
        }

        /// <summary>
        /// Example: method "Open", conjunction OUT and msg "ok" produce "$ Open() ----&gt; ok".
        /// </summary>
        public static void TraceMethod(string owner, string method, string conjunction, string msg)
        {
            DebugLog(owner, DLevel.API, string.Format("$ {0}() {1} {2}", method, conjunction, msg), null);
        }

        // *******************
        // ***** Debug *****
        // *******************
        /// <summary>
        /// Debug log is written out.
        /// </summary>
        /// <param name="methodName">Method Name of Debug Log</param>
        /// <param name="level">Debug Level</param>
        /// <param name="msg">Debug Message</param>
        public static void DebugLog(string methodName, DLevel level, string msg)
        {
            DebugLog(methodName, level, msg, null);
        }
        /// <summary>
        /// Debug log is written out.
        /// </summary>
        /// <param name="methodName">Method Name of Debug Log</param>
        /// <param name="level">Debug Level</param>
        /// <param name="e">Exception</param>
        public static void DebugLog(string methodName, DLevel level, Exception e)
        {
            DebugLog(methodName, level, null, e);
        }

        /// <summary>
        /// Debug log is written out.
        /// </summary>
        /// <param name="methodName">Method Name of Debug Log</param>
        /// <param name="level">Debug Level</param>
        /// <param name="msg">Debug Message</param>
        /// <param name="e">Exception</param>
        public static void DebugLog(string methodName, DLevel level, string msg, Exception e)
        {
            // This is null only when construction failed in the static constructor.
            if (debugLog == null)
            {
                return;
            }

            List<string> logMsgs;

            // Locking the shared instance keeps the lines of one call together when several
            // threads log at once.
            lock (debugLog)
            {
                // Any failure is swallowed so logging never throws into callers. The lines of that
                // call that were not yet written are dropped.
                try
                {
                    logMsgs = new List<string>();
                    if (!string.IsNullOrEmpty(msg))
                    {
                        // The split is on '\n' only. The '\r' left over from CRLF text is removed
                        // when each line is written.
                        logMsgs.AddRange(msg.Split('\n'));
                    }
                    if (e != null)
                    {
                        logMsgs.AddRange(e.ToString().Split('\n'));
                    }
                    foreach (string logMsg in logMsgs)
                    {
                        debugLog.PutDebugLog(methodName, level, true, logMsg.TrimEnd("\r\n".ToCharArray()));
                    }
                }
                catch
                {
                    // No processing
                }
            }
        }
    }
}
