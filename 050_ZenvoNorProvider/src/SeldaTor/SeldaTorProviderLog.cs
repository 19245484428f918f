/*
 * Writes debug and usual log entries through two process-wide logger instances that the static
 * constructor creates once. If either constructor throws, its field stays null and the matching
 * method silently does nothing. Errors raised while writing are also swallowed, so logging calls
 * do not throw to their caller.
 */
using ZenvoNor;
using ZenvoNor.Provider.Storage;
using System;
using System.Collections.Generic;
using System.Timers;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    /// CALTETIX StoragePtovider　ログ制御
    /// </summary>
    public static class SeldaTorProviderLog
    {
        /// <summary>
        /// CALTETIX Storage Provider ログファイル名
        /// </summary>
        const string SELDATOR_LOGFILENAME = "PvmiStorage%d.log";

        private static DebugLog debugLogInstance = null;

        private static UsualLog usualLogInstance = null;

        static SeldaTorProviderLog()
        {
            try
            {
                debugLogInstance = new DebugLog(null, ProcID.StorageProvider , SELDATOR_LOGFILENAME);
            }
            catch
            { }

            try
            {
                usualLogInstance = new UsualLog(ProcID.StorageProvider);
            }
            catch
            { }
        }

        public static void DebugLog(string methodName, DLevel level, string msg)
        {
            DebugLog(methodName, level, msg, null);
        }

        public static void DebugLog(string methodName, DLevel level, string msg, Exception e)
        {
            if (debugLogInstance == null)
            {
                return;
            }

            // Locking on the logger instance keeps the lines of one call from interleaving with
            // those of another call of this method.
            lock (debugLogInstance)
            {
                try
                {
                    List<string> msgList = new List<string>();
                    if ((msg != null) && (msg.Length > 0))
                    {
                        // Each newline-separated part becomes its own log entry, and an empty or
                        // null message adds nothing. Splitting on '\n' keeps any '\r' at the end
                        // of a part.
                        msgList.AddRange(msg.Split('\n'));
                    }
                    if (e != null)
                    {
                        // The exception's full ToString text is logged after the message, one
                        // entry per line.
                        msgList.AddRange(e.ToString().Split('\n'));
                    }
                    foreach (string s in msgList)
                    {
                        debugLogInstance.PutDebugLog(methodName, level, true, s);
                    }
                }
                catch
                { }
            }
        }

        public static void UsualLog(ULevel level, string msg)
        {
            if (usualLogInstance != null)
            {
                lock (usualLogInstance)
                {
                    try
                    {
                        usualLogInstance.PutUsualLog(level, msg);
                    }
                    catch
                    { }
                }
            }
        }
    }
}
