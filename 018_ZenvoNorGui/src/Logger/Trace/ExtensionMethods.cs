/*
 * Maps between System.Diagnostics trace types and the application's LogLevel. Several values
 * collapse into one, so a round trip can change the value. For example, Critical becomes Error,
 * and Start becomes Off and then Verbose.
 */
using System.Diagnostics;

namespace ZenvoNor.Gui.Logger.Trace
{
    public static class TraceEventTypeExtensions
    {
        /// <summary>
        /// Critical and Error both become Error, so converting back cannot restore Critical.
        /// </summary>
        public static LogLevel ToLogLevel(this TraceEventType eventType)
        {
            switch (eventType)
            {
            case TraceEventType.Critical:
                return LogLevel.Error;
            case TraceEventType.Error:
                return LogLevel.Error;
            case TraceEventType.Warning:
                return LogLevel.Warn;
            case TraceEventType.Information:
                return LogLevel.Info;
            case TraceEventType.Verbose:
                return LogLevel.Debug;
            // Start, Stop, Suspend, Resume and Transfer have no log level and become Off.
            default:
                return LogLevel.Off;
            }
        }
    }

    public static class LogLevelExtensions
    {
        /// <summary>
        /// Any level other than Error, Warn or Info becomes Verbose, including Debug and Off. For
        /// example, Off becomes Verbose here but becomes SourceLevels.Off in ToSourceLevels.
        /// </summary>
        public static TraceEventType ToTraceEventType(this LogLevel level)
        {
            switch (level)
            {
            case LogLevel.Error:
                return TraceEventType.Error;
            case LogLevel.Warn:
                return TraceEventType.Warning;
            case LogLevel.Info:
                return TraceEventType.Information;
            default:
                return TraceEventType.Verbose;
            }
        }

        /// <summary>
        /// Off is kept as SourceLevels.Off, which turns the source off entirely. Debug and any
        /// unlisted level become Verbose.
        /// </summary>
        public static SourceLevels ToSourceLevels(this LogLevel level)
        {
            switch (level)
            {
            case LogLevel.Error:
                return SourceLevels.Error;
            case LogLevel.Warn:
                return SourceLevels.Warning;
            case LogLevel.Info:
                return SourceLevels.Information;
            case LogLevel.Off:
                return SourceLevels.Off;
            default:
                return SourceLevels.Verbose;
            }
        }
    }
}
