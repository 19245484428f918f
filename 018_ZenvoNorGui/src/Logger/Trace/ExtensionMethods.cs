using System.Diagnostics;

namespace ZenvoNor.Gui.Logger.Trace
{
    public static class TraceEventTypeExtensions
    {
        /// <summary>
        /// Critical and Error both become ERROR, so converting back cannot restore Critical.
        /// </summary>
        public static LogLevel ToLogLevel(this TraceEventType eventType)
        {
            switch (eventType)
            {
            case TraceEventType.Critical:
                return LogLevel.ERROR;
            case TraceEventType.Error:
                return LogLevel.ERROR;
            case TraceEventType.Warning:
                return LogLevel.WARN;
            case TraceEventType.Information:
                return LogLevel.INFO;
            case TraceEventType.Verbose:
                return LogLevel.DEBUG;
            // Start, Stop, Suspend, Resume and Transfer have no log level and become OFF.
            default:
                return LogLevel.OFF;
            }
        }
    }

    public static class LogLevelExtensions
    {
        public static TraceEventType ToTraceEventType(this LogLevel level)
        {
            switch (level)
            {
            case LogLevel.ERROR:
                return TraceEventType.Error;
            case LogLevel.WARN:
                return TraceEventType.Warning;
            case LogLevel.INFO:
                return TraceEventType.Information;
            // Any level without its own case, such as DEBUG, becomes Verbose.
            default:
                return TraceEventType.Verbose;
            }
        }

        public static SourceLevels ToSourceLevels(this LogLevel level)
        {
            switch (level)
            {
            case LogLevel.ERROR:
                return SourceLevels.Error;
            case LogLevel.WARN:
                return SourceLevels.Warning;
            case LogLevel.INFO:
                return SourceLevels.Information;
            // SourceLevels are cumulative, so Warning also lets Error and Critical events through.
            default:
                return SourceLevels.Verbose;
            }
        }
    }
}
