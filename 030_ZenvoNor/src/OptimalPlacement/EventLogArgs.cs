/*
 * Carries one event log message, with its entry type and id, through an EventArgs, and maps
 * history levels to entry types.
 */
using System;
using System.Diagnostics;


namespace ZenvoNor.OptimalPlacement
{
    public class EventLogArgs : EventArgs
    {
        public string Message { get; private set; }
        public EventLogEntryType Type { get; private set; }
        public int EventLogId { get; private set; }

        public EventLogArgs(string message, EventLogEntryType type, int eventLogId)
        {
            Message = message;
            Type = type;
            EventLogId = eventLogId;
        }

        /// <summary>
        /// Fatal, Error and Warning all map to Warning and every other level maps to Information,
        /// so Error is never returned.
        /// </summary>
        public static EventLogEntryType ConvertType(EventHistoryLevel level)
        {
            switch (level)
            {
                case EventHistoryLevel.Fatal:
                case EventHistoryLevel.Error:
                case EventHistoryLevel.Warning:
                    return EventLogEntryType.Warning;

                default:
                    return EventLogEntryType.Information;
            }
        }
    }
}
