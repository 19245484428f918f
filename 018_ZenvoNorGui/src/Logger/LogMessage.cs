using System;

namespace ZenvoNor.Gui.Logger
{
    /// <summary>
    /// One log entry: time, level, the logger's name, process and thread, and the formatted text.
    /// </summary>
    public class LogMessage
    {
        public DateTime DateTime { get; private set; }
        public LogLevel Level { get; private set; }
        public string LoggerName { get; private set; }
        public int ProcessId { get; private set; }
        public string ThreadDescription { get; private set; }
        public string Message { get; private set; }

        public LogMessage(LogLevel level, string loggerName, int processId, string threadDescription, string format, params object[] args)
        {
            DateTime = DateTime.Now;
            Level = level;
            LoggerName = loggerName;
            ProcessId = processId;
            ThreadDescription = threadDescription;
            // Without arguments the text is taken as it is, so braces in it need no escaping.
            Message = (args == null || args.Length == 0) ? format : string.Format(format, args);
        }

        public override string ToString()
        {
            return string.Format("{0:yyyy/MM/dd HH:mm:ss.fff} {1} [{2}] [{3}] {4} {5}",
                DateTime, Level.ToLogString(), ProcessId, ThreadDescription, LoggerName, Message);
        }
    }
}
