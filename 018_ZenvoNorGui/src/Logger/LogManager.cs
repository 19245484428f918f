using System;
using System.Collections.Generic;

namespace ZenvoNor.Gui.Logger
{
    /// <summary>
    /// Hands out one logger per class name. Each is a <see cref="ReplayLogger"/> over a plain
    /// <see cref="LoggerBase"/>, so an entry at LogLevel.Replay writes the recent history again.
    /// </summary>
    public class LogManager
    {
        public static LogManager Default { get; private set; }

        static LogManager()
        {
            Default = new LogManager();
        }

        private readonly Dictionary<string, LoggerBase> loggers = new Dictionary<string, LoggerBase>();

        public ILogConfig Config { get; private set; }

        public ILogger GetLogger(Type type)
        {
            return GetLogger(type.FullName);
        }

        public ILogger GetLogger(string name)
        {
            lock (loggers)
            {
                LoggerBase logger;
                if (!loggers.TryGetValue(name, out logger))
                {
                    logger = new ReplayLogger(new LoggerBase(name));
                    logger.Configure(Config);
                    loggers[name] = logger;
                }
                return logger;
            }
        }

        /// <summary>Applies the settings to every logger, present and later.</summary>
        public void Configure(ILogConfig config)
        {
            lock (loggers)
            {
                Config = config;
                foreach (var logger in loggers.Values)
                {
                    logger.Configure(config);
                }
            }
        }
    }
}
