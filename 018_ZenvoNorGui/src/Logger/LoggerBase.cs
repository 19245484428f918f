using System;
using System.Diagnostics;
using System.Threading;

namespace ZenvoNor.Gui.Logger
{
    /// <summary>
    /// A named logger: entries at or above its level become <see cref="LogMessage"/>s handed to
    /// PutLogImpl, which by default writes them to the process's trace listeners.
    /// </summary>
    public class LoggerBase : ILogger, ILogConfigurable
    {
        public string Name { get; private set; }
        public LogLevel LogLevel { get; set; }
        public bool OutputMethodName { get; set; }

        protected LoggerBase()
            : this(string.Empty)
        {
        }

        public LoggerBase(string name)
        {
            Name = name;
            LogLevel = LogLevel.Info;
            OutputMethodName = true;
        }

        public virtual void Configure(ILogConfig config)
        {
            if (config != null)
            {
                LogLevel = config.LogLevel;
            }
        }

        public void Trace(string format, params object[] args) { Put(LogLevel.Trace, format, args); }
        public void Debug(string format, params object[] args) { Put(LogLevel.Debug, format, args); }
        public void Info(string format, params object[] args) { Put(LogLevel.Info, format, args); }
        public void Warn(string format, params object[] args) { Put(LogLevel.Warn, format, args); }
        public void Error(string format, params object[] args) { Put(LogLevel.Error, format, args); }

        public void Exception(Exception exception, string format, params object[] args)
        {
            Put(LogLevel.Error, format, args);
            if (exception != null)
            {
                Put(LogLevel.Error, exception.ToString());
            }
        }

        private void Put(LogLevel level, string format, params object[] args)
        {
            if (level < LogLevel || LogLevel == LogLevel.Off)
            {
                return;
            }
            string text = format ?? string.Empty;
            if (args != null && args.Length > 0)
            {
                try
                {
                    text = string.Format(text, args);
                }
                catch (FormatException)
                {
                    text = text + " " + string.Join(", ", args);
                }
            }
            if (OutputMethodName)
            {
                // Frames: this method, the level method, then its caller.
                var method = new StackFrame(2).GetMethod();
                if (method != null)
                {
                    text = method.Name + " : " + text;
                }
            }
            var thread = Thread.CurrentThread;
            PutLogImpl(new LogMessage(level, Name, Process.GetCurrentProcess().Id,
                string.IsNullOrEmpty(thread.Name) ? thread.ManagedThreadId.ToString() : thread.Name, text));
        }

        internal virtual void PutLogImpl(LogMessage log)
        {
            System.Diagnostics.Trace.WriteLine(log.ToString());
        }
    }
}
