/*
 * Routes diagnostic and operation logging for the SNMP trap handling through one DebugLog and one
 * UsualLog. The static constructor builds both once, and every caller shares them. The four text
 * methods escape braces and may split the text on '\n'. They then write under a lock on the
 * matching logger and swallow all errors, so logging never throws into the caller. OperationLog
 * instead turns an SNMPTrap into an EventHistory record, creates it at Normal level, then finishes
 * it with a final level and message through ManagementLog.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Log manager.
    /// </summary>
    public static class EventManagerLog
    {
        /// <summary>
        /// Log file name.
        /// </summary>
        private const string LOGFILENAME = "PvmMachineEvent%d.log";

        /// <summary>
        /// DebugLog Object.
        /// </summary>
        private static DebugLog debugLog;

        /// <summary>
        /// UsualLog Object.
        /// </summary>
        private static UsualLog usualLog;

        /// <summary>
        /// Constructor.
        /// </summary>
        static EventManagerLog()
        {
            // Each logger is built in its own try, so a failure in one leaves the other working. A
            // logger that fails to build stays null, and its methods below quietly write nothing.
            try
            {
                // DebugLog.

                debugLog = new DebugLog(
                    null,
                    ProcID.ID_SNMP,
                    LOGFILENAME,
                    null);
            }
            catch
            {
            }

            try
            {
                // UsualLog.

                usualLog = new UsualLog(ZenvoNor.ProcID.ID_SNMP);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The log for debug.
        /// </summary>
        /// <param name="methodName">Method name.</param>
        /// <param name="level">DLevel.</param>
        /// <param name="msg">Debug message.</param>
        public static void DebugLog(String methodName, DLevel level, String msg)
        {
            // A null logger means construction failed in the static constructor, so the call does
            // nothing.
            if (null != debugLog)
            {
                // The lock serialises writes from the trap handler threads and the worker thread,
                // which all share this one logger instance.
                lock (debugLog)
                {
                    try
                    {
                        // Braces are doubled as in .NET composite-format escaping, so "a{b}" is
                        // passed as "a{{b}}". A null msg throws inside the try, and nothing is
                        // written.
                        debugLog.PutDebugLog(
                                methodName,
                                level,
                                true,
                                msg.Replace(@"{", @"{{").Replace(@"}", @"}}"));
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// The log for uncontinued error.
        /// </summary>
        /// <param name="methodName">Method name.</param>
        /// <param name="level">DLevel.</param>
        /// <param name="ex">Exception.</param>
        public static void ExceptionLog(string methodName, DLevel level, Exception ex)
        {
            if (null != debugLog)
            {
                lock (debugLog)
                {
                    try
                    {
                        string assert = ex.ToString();
                        // Each line of the exception text, the message and each stack frame,
                        // becomes its own log entry. With "\r\n" line ends, the '\r' stays at the
                        // end of each piece. A null ex throws inside the try and is swallowed.
                        string[] array = assert.Split('\n');

                        for (int i = 0; i < array.Length; i++)
                        {
                            debugLog.PutDebugLog(
                                methodName,
                                level,
                                true,
                                array[i].Replace(@"{", @"{{").Replace(@"}", @"}}"));
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// The log for error message.
        /// </summary>
        /// <param name="methodName">Method name.</param>
        /// <param name="level">DLevel.</param>
        /// <param name="msg">Message.</param>
        public static void MessageLog(String methodName, DLevel level, String msg)
        {
            if (null != debugLog)
            {
                lock (debugLog)
                {
                    try
                    {
                        // Same per-line splitting as ExceptionLog, so a message "first\nsecond"
                        // produces two entries under the same method name and level.
                        string[] array = msg.Split('\n');

                        for (int i = 0; i < array.Length; i++)
                        {
                            debugLog.PutDebugLog(
                                methodName,
                                level,
                                true,
                                array[i].Replace(@"{", @"{{").Replace(@"}", @"}}"));
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// The log for operation.
        /// </summary>
        /// <param name="level">ULevel.</param>
        /// <param name="msg">Operation message.</param>
        public static void UsualLog(ULevel level, String msg)
        {
            if (null != usualLog)
            {
                lock (usualLog)
                {
                    try
                    {
                        // Same brace escaping as DebugLog, written through the usual log with a
                        // level but no method name.
                        usualLog.PutUsualLog(
                                level,
                                msg.Replace(@"{", @"{{").Replace(@"}", @"}}"));
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        ///  write Operation log.
        /// </summary>
        /// <param name="model">Evnet log .</param>
        /// <param name="message">Message.</param>
        /// <param name="providerType">ProviderType.</param>
        public static void OperationLog(SNMPTrap model, string message, EventHistoryProviderIdType providerType)
        {
            // The provider name in brackets, e.g. "[X]" for provider type X, becomes the record's
            // initial message. The caller's message only arrives later through
            // UpdateEventHistoryFin.
            EventHistory eventHistory = convertModelToEventHistory(model, "[" + providerType.ToString() + "]", providerType);
            // The record is always created at Normal level. UpdateEventHistoryFin then refers to
            // it by the EventNumber assigned during conversion, so creation has to come first.
            ManagementLog.Create(eventHistory, model, EventHistoryLevel.Normal);
            ManagementLog.UpdateEventHistoryFin(eventHistory.EventNumber, EventHistoryLevel.Normal, message);
        }

        /// <summary>
        ///  write Operation log.
        /// </summary>
        /// <param name="model">Evnet log .</param>
        /// <param name="message">Message.</param>
        /// <param name="providerType">ProviderType.</param>
        /// <param name="level">EventHistoryLevel.</param>
        public static void OperationLog(SNMPTrap model, string message, EventHistoryProviderIdType providerType, EventHistoryLevel level)
        {
            EventHistory eventHistory = convertModelToEventHistory(model, "[" + providerType.ToString() + "]", providerType);
            // Unlike the three-argument overload, the caller's level is applied here only in the
            // finishing step; creation still uses Normal.
            ManagementLog.Create(eventHistory, model, EventHistoryLevel.Normal);
            ManagementLog.UpdateEventHistoryFin(eventHistory.EventNumber, level, message);
        }

        /// <summary>
        /// convert model to EventHistory.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private static EventHistory convertModelToEventHistory(SNMPTrap model, string message, EventHistoryProviderIdType providerType)
        {
            string providerId = providerType.ToString();
            EventHistory eventHistory = new EventHistory();

            // Each record draws a fresh machine-type event number from ManagementLog, and
            // OperationLog reuses that number for the finishing update.
            eventHistory.EventNumber = ManagementLog.AssignEventNumber(EventHistoryNumberType.MACHINE_NUMBER);
            eventHistory.EventType = EventHistoryNumberType.MACHINE_NUMBER;
            eventHistory.Uuid = model.Uuid;
            eventHistory.ProviderId = providerId; //set the ProviderId
            eventHistory.ProviderName = providerId;
            // DetailId is the decimal text of SpecificTrap, e.g. "0" for a model built by
            // makeTrapModelForOperationLog.
            eventHistory.DetailId = model.SpecificTrap.ToString();
            eventHistory.EventCategory = EventCategory.HARDWARE;
            eventHistory.AlertType = 0;
            eventHistory.OwningName = providerId;
            eventHistory.OccurredDate = model.OccurredDate;
            eventHistory.AcceptDate = model.AcceptDate;
            // When AgentAddress is null, the provider id text stands in as the target.
            // makeTrapModelForOperationLog does not assign AgentAddress.
            eventHistory.TargetInformation = ((null == model.AgentAddress) ? providerId : model.AgentAddress.ToString());
            // Operation records are always written as successful, informational, hardware-category
            // events, whatever the SNMPTrap holds.
            eventHistory.Resulted = (int)EventResultType.SUCCESS;
            eventHistory.Severity = (int)Severity.Information;
            eventHistory.Message = message;

            return eventHistory;
        }

        /// <summary>
        /// make TrapModel for OperationLog.
        /// </summary>
        /// <returns></returns>
        internal static SNMPTrap makeTrapModelForOperationLog()
        {
            // Builds a minimal model for OperationLog when no real trap exists: an empty UUID,
            // SpecificTrap 0, and both dates set to the current UTC time.
            SNMPTrap operationLogEvent = new ZenvoNor.Model.SNMPTrap();

            operationLogEvent.Uuid = Guid.Empty;
            operationLogEvent.SpecificTrap = 0;
            operationLogEvent.OccurredDate = DateTime.UtcNow;
            operationLogEvent.AcceptDate = DateTime.UtcNow;

            return operationLogEvent;
        }
    }
}
