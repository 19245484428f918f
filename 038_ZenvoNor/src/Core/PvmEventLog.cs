/*
 * Maps each EventLogID value to a Windows event entry type, a numeric event id and a resource
 * message, then passes the entry straight to EscalationAction.RawEventlogWriteEntry rather than
 * through its queue. The two convenience overloads both end in the jobId overload, which returns
 * the message text so callers can reuse it. A static DebugLog, created on first use, records each
 * request and any exception. Exceptions raised while building or writing the entry are caught and
 * logged instead of reaching the caller.
 */
using System;
using System.Diagnostics;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Core
{
    public class PvmEventLog : IDisposable
    {

        //
        // original Logging
        //
        private static DebugLog logger = null;


        /// <summary>
        /// Builds the shared logger on first use. If construction throws it returns false and
        /// logger stays null, so the helpers below skip logging and the next call tries again.
        /// </summary>
        private static bool initLog()
        {
            if (logger != null)
                return true;

            try
            {
                logger = new DebugLog(null, ProcID.PMGR, "PvmEventlog%d.log", null);
            }
            catch
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Errors from the write itself are swallowed, so a broken log file never disturbs event
        /// output.
        /// </summary>
        private static void Logger(DLevel level, string msg)
        {
            if (!initLog())
                return;

            // calling method name
            string name = logger.GetMethodName(2);

            try
            {
                logger.PutDebugLog(name, level, true, msg);
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// The stack trace is split on runs of three spaces, the indentation .NET puts before each
        /// "at" frame, so each frame goes to the log as its own NG line after the exception
        /// message.
        /// </summary>
        private static void LoggerOfException(Exception ee)
        {
            if (!initLog())
                return;

            // calling method name
            string name = logger.GetMethodName(2);

            try
            {
                logger.PutDebugLog(name, DLevel.NG, true, "     Exception! : " + ee.Message);
                if (!string.IsNullOrEmpty(ee.StackTrace))
                {
                    string[] strs = ee.StackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string tr in strs)
                        logger.PutDebugLog(name, DLevel.NG, true, "      stacktrace: " + tr);
                }
            }
            catch
            {
            }
            return;
        }


        /// <summary>
        /// Only the switch in OutputEventLogAndGetMessage gives these values an event id and
        /// message. Two pairs share an id: PVMStartERR and PVMStartErrorProcess both use 102, and
        /// the two license values both use 107.
        /// </summary>
        public enum EventLogID
        {
            PVMStart,
            PVMStartERR,
            PVMStartErrorProcess,
            PVMStopERR,
            PVMStop,
            CorrectAllError,
            LicenseLimitApproaches,
            LicenseLimitExpired,
            PVMStartErrorAndStop,
        }

        /// <summary>
        /// EventLog出力
        /// </summary>
        /// <param name="eventId"></param>
        public static void OutputEventLog(EventLogID eventId, params object[] args)
        {
            // The returned message is discarded; callers that need the text use
            // OutputEventLogAndGetMessage.
            PvmEventLog.OutputEventLogAndGetMessage(null, eventId, args);
            return;
        }

        public static string OutputEventLogAndGetMessage(EventLogID eventId, params object[] args)
        {
            return OutputEventLogAndGetMessage(null, eventId, args);
        }

        /// <summary>
        /// jobId is only passed on to RawEventlogWriteEntry for its debug lines. msg is assigned
        /// before the write, so the text comes back even when the write fails or throws. It stays
        /// null if string.Format throws or the id is unknown.
        /// </summary>
        public static string OutputEventLogAndGetMessage(string jobId, EventLogID eventId, params object[] args)
        {
            string msg = null;

            try
            {
                Logger(DLevel.INFO, " EventLog output ID:" + eventId);
                EventLogEntryType type = default(EventLogEntryType);
                int id = 0;
                // Cases that use string.Format take args as the format arguments; the other cases
                // ignore args. For example, PVMStartErrorProcess with args {"svc"} puts "svc" into
                // {0} of that resource string.
                switch (eventId)
                {
                    case EventLogID.PVMStart:
                        type = EventLogEntryType.Information;
                        id = 101;
                        msg = Resource.PVMStart;
                        break;

                    case EventLogID.PVMStop:
                        type = EventLogEntryType.Information;
                        id = 106;
                        msg = Resource.PVMStop;
                        break;

                    case EventLogID.PVMStartERR:
                        type = EventLogEntryType.Error;
                        id = 102;
                        msg = Resource.PVMStartERR;
                        break;

                    case EventLogID.PVMStartErrorProcess:
                        type = EventLogEntryType.Error;
                        id = 102;
                        msg = string.Format(Resource.PVMStartErrorProcess, args);
                        break;

                    case EventLogID.PVMStartErrorAndStop:
                        type = EventLogEntryType.Error;
                        id = 110;
                        msg = string.Format(Resource.PVMStartErrorAndStop, args);
                        break;

                    case EventLogID.PVMStopERR:
                        type = EventLogEntryType.Error;
                        id = 105;
                        msg = Resource.PVMStopERR;
                        break;

                    case EventLogID.CorrectAllError:
                        type = EventLogEntryType.Information;
                        id = 2085;
                        msg = string.Format(Resource.CorrectAllError, args);
                        break;

                    case EventLogID.LicenseLimitApproaches:
                        type = EventLogEntryType.Information;
                        id = 107;
                        msg = string.Format(Resource.LicenseLimitApproaches, args);
                        break;

                    case EventLogID.LicenseLimitExpired:
                        type = EventLogEntryType.Information;
                        id = 107;
                        msg = Resource.LicenseLimitExpired;
                        break;

                    // Reached by an integer cast to EventLogID outside the declared values;
                    // nothing is written.
                    default:
                        return null;
                }
                // The write is synchronous. Its bool result is ignored here. RawEventlogWriteEntry
                // still consults the disable list, except for ids 101, 102, 105 and 106, which it
                // always writes.
                EscalationAction.RawEventlogWriteEntry(jobId, msg, type, id);
            }
            catch (Exception e)
            {
                LoggerOfException(e);
                // eat eventlog exception
            }
            return msg;
        }


        /// <summary>
        /// Nothing is held that needs releasing; the protected overload is empty.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }


        protected virtual void Dispose(Boolean disposing)
        {
            // nop
        }

    }
}
