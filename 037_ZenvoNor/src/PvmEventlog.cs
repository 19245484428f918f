/*
 * Maps a fixed set of product events to Windows Event Log entries, each with a severity, a numeric
 * event ID and a resource message, and writes them under the source "PVM". Callers go through
 * OutputEventLog or OutputEventLogAndGetMessage. The switch there picks the entry data, and
 * writeEventLog performs the write. Failures at either step go to a debug log file instead of
 * being thrown. That debug logger is one static field shared by every call and created on first
 * use by initLog.
 */
using System;
using System.Diagnostics;

namespace ZenvoNor
{
    public class PvmEventLog : IDisposable
    {
        public enum EventLogID
        {
            PVMStart,
            PVMStartERR,
            PVMStartErrorProcess,
            PVMStopERR,
            PVMStop,
            CorrectAllError,
            LicenseLimitApproaches,
            LicenseLimitExpired
        };

        /// <summary>
        /// Stays null until initLog succeeds; a failed creation leaves it null, so the next logging
        /// call tries again.
        /// </summary>
        static DebugLog logger;

        static bool initLog()
        {
            if (logger != null)
                return true;

            try
            {
                logger = new DebugLog(null, ProcID.CORE, "PvmEventlog%d.log", null);
            }
            catch
            {
                return false;
            }
            return true;
        }

        static void Logger(DLevel level, String msg)
        {
            if (!initLog())
                return;

            // Frame 1 is the method that called Logger, so the caller's name, not Logger's, is
            // written as the entry's method tag.
            StackFrame frame = new StackFrame(1);
            String method = frame.GetMethod().Name;
            try
            {
                // Debug-log failures are swallowed so that a broken log file never stops event
                // output.
                logger.PutDebugLog(method, level, true, msg);
            }
            catch
            {
            }
        }

        static void LoggerOfException(Exception ee)
        {
            if (!initLog())
                return;

            // As in Logger, this records the caller's name, for example writeEventLog or
            // OutputEventLogAndGetMessage.
            StackFrame frame = new StackFrame(1);
            String method = frame.GetMethod().Name;
            try
            {
                logger.PutDebugLog(method, DLevel.ERROR, true, "     Exception! : " + ee.Message);
                if (string.IsNullOrEmpty(ee.StackTrace) == false)
                {
                    // .NET stack traces put three spaces before each "at" frame, so the split
                    // yields one piece per frame, and each piece is logged as its own line.
                    string[] stacktrace = ee.StackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (String s in stacktrace)
                    {
                        logger.PutDebugLog(method, DLevel.ERROR, true, "      stacktrace: " + s);
                    }
                }
            }
            catch
            {
            }
        }

        public static void OutputEventLog(EventLogID eventId, params object[] args)
        {
            OutputEventLogAndGetMessage(eventId, args);
        }

        /// <summary>
        /// Returns the message that was passed to the event log, or null for an ID outside the
        /// enum. If string.Format throws, the exception is logged and null is returned, because
        /// message was never assigned. Write failures are logged inside writeEventLog, and the
        /// message is still returned.
        /// </summary>
        public static string OutputEventLogAndGetMessage(EventLogID eventId, params object[] args)
        {
            string message = null;

            try
            {
                Logger(DLevel.TRACE5, " EventLog output ID:" + eventId);

                EventLogEntryType level = 0;
                int id = 0;

                switch (eventId)
                {
                    case EventLogID.PVMStart:
                        level = EventLogEntryType.Information;
                        id = 0x65;
                        message = Resource.PVMStart;
                        break;
                    case EventLogID.PVMStop:
                        level = EventLogEntryType.Information;
                        id = 0x6a;
                        message = Resource.PVMStop;
                        break;

                    case EventLogID.PVMStartERR:
                        level = EventLogEntryType.Error;
                        id = 0x66;
                        message = Resource.PVMStartERR;
                        break;
                    // Shares event ID 0x66 with PVMStartERR but formats args into its resource
                    // text; if args holds fewer items than the text's placeholders, string.Format
                    // throws and the catch below logs it.
                    case EventLogID.PVMStartErrorProcess:
                        level = EventLogEntryType.Error;
                        id = 0x66;
                        message = string.Format(Resource.PVMStartErrorProcess, args);
                        break;
                    case EventLogID.PVMStopERR:
                        level = EventLogEntryType.Error;
                        id = 0x69;
                        message = Resource.PVMStopERR;
                        break;

                    case EventLogID.CorrectAllError:
                        level = EventLogEntryType.Information;
                        id = 0x825;
                        message = string.Format(Resource.CorrectAllError, args);
                        break;

                    case EventLogID.LicenseLimitApproaches:
                        level = EventLogEntryType.Information;
                        id = 0x6b;
                        message = string.Format(Resource.LicenseLimitApproaches, args);
                        break;
                    // Same ID and level as LicenseLimitApproaches, but the resource text is used
                    // as is and args are ignored.
                    case EventLogID.LicenseLimitExpired:
                        level = EventLogEntryType.Information;
                        id = 0x6b;
                        message = Resource.LicenseLimitExpired;
                        break;

                    // Reached only for an integer cast to EventLogID outside the eight named
                    // values, so nothing is written.
                    default:
                        return null;
                }
                writeEventLog(id, level, message);
            }
            catch (Exception ee)
            {
                LoggerOfException(ee);
            }
            return message;
        }

        private static void writeEventLog(int id, EventLogEntryType level, string message)
        {
            try
            {
                // Writes under event source "PVM" with the chosen entry type and ID; any exception
                // is logged rather than passed to the caller.
                EventLog.WriteEntry("PVM", message, level, id);
            }
            catch (Exception ee)
            {
                LoggerOfException(ee);
            }
        }

        public void Dispose()
        {
            // Calls the virtual overload with true, so a subclass can release its own resources by
            // overriding Dispose(bool).
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
