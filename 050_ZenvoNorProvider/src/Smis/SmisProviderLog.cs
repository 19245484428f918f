/*
 * Wraps one debug logger that writes to PvmSmis.log and one usual logger for the PVMSmis process,
 * both created once in the static constructor. If either constructor throws, its field stays null
 * and the matching logging methods silently do nothing. Write failures are swallowed as well, so
 * these methods never throw to callers.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;

namespace ZenvoNor.Provider.Smis
{
    /// <summary>
    /// LogWrapper class.
    /// </summary>
    public static class SmisProviderLog
    {
        /// <summary>
        /// Log file's name in  EcSPmsg.dll.
        /// </summary>
        private const string SMIS_LOGFILENAME = "PvmSmis.log";
        

        private static DebugLog debugLogInstance;
        private static UsualLog usualLogInstance;
        
        /// <summary>
        /// init.
        /// </summary>
        static SmisProviderLog()
        {
            // Each logger is created in its own try block, so a failure building one leaves the
            // other usable.
            try
            {
                debugLogInstance = new DebugLog(null, ProcID.PVMSmis, SMIS_LOGFILENAME, null);
            }
            catch { }

            try
            {
                usualLogInstance = new UsualLog(ProcID.PVMSmis);
            }
            catch { }
        }

        /// <summary>
        /// DebugLog.
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="level"></param>
        /// <param name="msg"></param>
        public static void DebugLog(string methodName, DLevel level, string msg)
        {
            DebugLog(methodName, level, msg, null);
        }

        /// <summary>
        /// DebugLog.
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="level"></param>
        /// <param name="e"></param>
        public static void DebugLog(string methodName, DLevel level, Exception e)
        {
            DebugLog(methodName, level, null, e);
        }

        /// <summary>
        /// DebugLog.
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="level"></param>
        /// <param name="msg"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static void DebugLog(string methodName, DLevel level, string msg, Exception e)
        {
            if (debugLogInstance == null)
            {
                return;
            }

            List<string> lines;
            // Locking the shared logger keeps the lines of one call together when several threads
            // log at once.
            lock (debugLogInstance)
            {
                try
                {
                    lines = new List<string>();

                    if (!String.IsNullOrEmpty(msg))
                    {
                        // Splitting on '\n' and trimming each line later writes multi-line text as
                        // separate entries: "a\r\nb" splits into "a\r" and "b", which are written
                        // as "a" and "b". Message lines come before exception lines, and an empty
                        // message with a null exception writes nothing.
                        lines.AddRange(msg.Split(new char[]{'\n'}));
                    }

                    if (e != null)
                    {
                        lines.AddRange(e.ToString().Split(new char[] { '\n' }));
                    }

                    foreach (string line in lines)
                    {
                        debugLogInstance.PutDebugLog(methodName, level, true, line.TrimEnd("\r\n".ToCharArray()));
                    }

                }
                catch { }
            }
        }

        /// <summary>
        /// UsualLog.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="msg"></param>
        public static void UsualLog(ZenvoNor.ULevel level, string msg)
        {
            if (usualLogInstance != null)
            {
                lock (usualLogInstance)
                {
                    try
                    {
                        usualLogInstance.PutUsualLog(level, msg);
                    }
                    catch { }
                }
            }
        }
    }
}
