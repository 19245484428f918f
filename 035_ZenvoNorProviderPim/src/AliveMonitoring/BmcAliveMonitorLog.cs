/*
 * Writes BMC alive-monitor trace lines to a DebugLog opened once under the PIMMON process id, and
 * records operation results as event-history entries through ManagementLog. The Trace helpers only
 * shape the text, adding a prefix and sometimes a "method() conjunction message" layout, then pass
 * it to DebugLog, which splits it into lines and writes each one under a lock. If the log cannot
 * be opened, every trace call returns without writing.
 */
using System;
using System.Collections.Generic;
using System.Text;

using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Pim.AliveMonitoring {
    internal static class BmcAliveMonitorLog {
        private const string LOGFILENAME = "AliveMonitorBMC%d.log";

        /// <summary>
        /// Arrow markers; BmcTargetManager passes the same strings as the conjunction argument when
        /// it logs.
        /// </summary>
        public const string IN = "<----";
        public const string OUT = "---->";
        public const string TO = "====>";
        public const string FROM = "<====";
        /// <summary>
        /// Stays null when the constructor below fails, which turns DebugLog into a no-op.
        /// </summary>
        private static DebugLog debugLog = null;

        static BmcAliveMonitorLog() {
            try {
                debugLog = new DebugLog(null, ProcID.PIMMON, LOGFILENAME);
            } catch {
            }
        }

        /// <summary>
        /// Prefixes every line of msg with insMsg. Trailing LFs are dropped first so no empty
        /// prefixed line appears, each line loses its trailing CR, and the final line break is
        /// trimmed. Example: lines "a" and "b" followed by a newline, with "//// ", give "//// a"
        /// and "//// b" on two lines; a null or empty msg gives an empty string.
        /// </summary>
        private static string msgPlus(string msg, string insMsg) {
            List<string> msgList = new List<string>();
            if ( !string.IsNullOrEmpty(msg) ) {
                msgList.AddRange(msg.TrimEnd('\n').Split('\n'));
            }
            StringBuilder ret = new StringBuilder();
            foreach ( string m in msgList ) {
                ret.AppendLine(m.Insert(0, insMsg).TrimEnd('\r'));
            }
            return ret.ToString().TrimEnd("\r\n".ToCharArray());
        }

        public static void TraceInfo(string owner, string msg) {
            DebugLog(owner, DLevel.INFO, msgPlus(msg, ">>>> "));
        }

        /// <summary>
        /// Unlike the two-argument overload, the prefix is added once to the whole formatted
        /// string, so only the first line of a multi-line msg carries it after DebugLog splits it.
        /// </summary>
        public static void TraceInfo(string owner, string method, string conjunction, string msg) {
            DebugLog(owner, DLevel.INFO, string.Format(">>>> {0}() {1} {2}", method, conjunction, msg));
        }

        public static void TraceWarn(string owner, string msg, Exception e = null) {
            DebugLog(owner, DLevel.WARN, msg, e);
        }

        public static void TraceError(string owner, string msg, Exception e = null) {
            DebugLog(owner, DLevel.ERROR, msg, e);
        }

        public static void TraceError(string owner, string method, string conjunction, string msg, Exception e = null) {
            DebugLog(owner, DLevel.ERROR, string.Format("$ {0}() {1} {2}", method, conjunction, msg), e);
        }

        public static void TraceDetail(string owner, string msg, Exception e = null) {
            DebugLog(owner, DLevel.MESSAGE, msgPlus(msg, "//// "), e);
        }

        public static void TraceDetail(string owner, string method, string conjunction, string msg) {
            DebugLog(owner, DLevel.MESSAGE, string.Format("//// {0}() {1} {2}", method, conjunction, msg));
        }

        public static void TraceMethod(string owner, string method) {
            DebugLog(owner, DLevel.METHOD, string.Format("$ {0}()", method));
        }

        public static void TraceMethod(string owner, string method, string conjunction, string msg, Exception e = null) {
            DebugLog(owner, DLevel.METHOD, string.Format("$ {0}() {1} {2}", method, conjunction, msg), e);
        }

        /// <summary>
        /// Creates a PIM event-history entry with fixed provider fields, then completes it with the
        /// given level and message. UpdateEventHistoryFin finds the entry by the number assigned at
        /// the start, so it has to follow Create. An eventBase that is not an EventBase is passed
        /// on as null.
        /// </summary>
        public static void OperationLog(object eventBase, EventHistoryLevel level, string message) {
            EventHistory eventHistory = new EventHistory();
            eventHistory.EventNumber = ManagementLog.AssignEventNumber(EventHistoryNumberType.EVENT_HISTORY);
            eventHistory.EventType = EventHistoryNumberType.EVENT_HISTORY;
            eventHistory.Uuid = Guid.Empty;
            eventHistory.ProviderId = EventHistoryProviderIdType.PROVIDER_PIM.ToString();
            eventHistory.ProviderName = EventHistoryProviderIdType.PROVIDER_PIM.ToString();
            eventHistory.DetailId = "0";
            eventHistory.EventCategory = EventCategory.OTHERS;
            eventHistory.AlertType = 1;
            eventHistory.OwningName = EventHistoryProviderIdType.PROVIDER_PIM.ToString();
            eventHistory.OccurredDate = DateTime.UtcNow;
            eventHistory.AcceptDate = DateTime.UtcNow;
            eventHistory.TargetInformation = EventHistoryProviderIdType.PROVIDER_PIM.ToString();
            eventHistory.Resulted = 1;
            eventHistory.Severity = 1;
            eventHistory.Message = string.Format("[{0}]", EventHistoryProviderIdType.PROVIDER_PIM);
            ManagementLog.Create(eventHistory, eventBase as ZenvoNor.Core.EventBase, EventHistoryLevel.Result);
            ManagementLog.UpdateEventHistoryFin(eventHistory.EventNumber, level, message);
        }

        /// <summary>
        /// The lock keeps the lines of one message together against other callers of this method.
        /// The message and the exception text are split at LF and written as separate entries with
        /// trailing CR and LF removed. Any failure while writing is swallowed.
        /// </summary>
        public static void DebugLog(string methodName, DLevel level, string msg, Exception e = null) {
            if ( debugLog == null ) {
                return;
            }
            lock(debugLog) {
                try {
                    List<string> msgList = new List<string>();
                    if ( !String.IsNullOrEmpty(msg) ) {
                        msgList.AddRange(msg.Split('\n'));
                    }
                    if ( e != null ) {
                        msgList.AddRange(e.ToString().Split('\n'));
                    }
                    foreach ( string m in msgList ) {
                        debugLog.PutDebugLog(methodName, level, true, m.TrimEnd("\r\n".ToCharArray()));
                    }
                } catch {
                }
            }
        }
    }
}
