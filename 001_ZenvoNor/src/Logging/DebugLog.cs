using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Threading;

using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;

namespace ZenvoNor
{
    /// <summary>
    /// The debug log of a process or component: one file (a "%d" in its name stands for the
    /// generation and is dropped from the current file's name), written through log4net, rolled over
    /// by size. An entry is written when its level is at most DebugLogLevel. The folder, level and
    /// size come from HKLM\SOFTWARE\CALTETIX\PVM\LOG (DLogPath, DLogLevel, DLogSize); without them
    /// the log is written to a "log" folder beside the program.
    /// </summary>
    public class DebugLog : IDisposable
    {
        private const int DefaultMaxLogSize = 10 * 1024 * 1024;
        private const int MaxBackups = 5;

        private static readonly object sync = new object();

        /// <summary>How many open DebugLogs write each file; the last Dispose closes it.</summary>
        private static readonly Dictionary<string, int> useCount = new Dictionary<string, int>();

        private readonly ProcID procId;
        private readonly string name;
        private readonly ILogger logger;
        private readonly RollingFileAppender appender;
        private readonly string path;
        private bool disposed;
        private int maxLogSize = DefaultMaxLogSize;

        public DebugLog(PvmLog_RegInfo regInfo, ProcID procId, string fileName)
            : this(regInfo, procId, fileName, null)
        {
        }

        public DebugLog(PvmLog_RegInfo regInfo, ProcID procId, string fileName, string name)
        {
            this.procId = procId;
            this.name = name;
            DebugLogLevel = DLevel.DEBUG;

            string folder = null;
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey((regInfo ?? new PvmLog_RegInfo()).RegistryKey))
                {
                    if (key != null)
                    {
                        folder = key.GetValue("DLogPath") as string;
                        object level = key.GetValue("DLogLevel");
                        if (level != null)
                        {
                            DebugLogLevel = (DLevel)Convert.ToInt32(level, CultureInfo.InvariantCulture);
                        }
                        object size = key.GetValue("DLogSize");
                        if (size != null)
                        {
                            maxLogSize = Convert.ToInt32(size, CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // No registry: the defaults stand.
            }
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
            }
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = procId + "%d.log";
            }
            path = Path.Combine(folder, fileName.Replace("%d", string.Empty));

            lock (sync)
            {
                try
                {
                    Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository(typeof(DebugLog).Assembly);
                    Logger log = (Logger)hierarchy.GetLogger("ZenvoNor.DebugLog." + Path.GetFileName(path));
                    appender = FindAppender(log, path);
                    if (appender == null)
                    {
                        PatternLayout layout = new PatternLayout("%message%newline");
                        layout.ActivateOptions();
                        appender = new RollingFileAppender();
                        appender.Name = path;
                        appender.File = path;
                        appender.AppendToFile = true;
                        appender.RollingStyle = RollingFileAppender.RollingMode.Size;
                        appender.MaxSizeRollBackups = MaxBackups;
                        appender.MaximumFileSize = maxLogSize.ToString(CultureInfo.InvariantCulture);
                        appender.StaticLogFileName = true;
                        appender.LockingModel = new FileAppender.MinimalLock();
                        appender.Layout = layout;
                        appender.ActivateOptions();
                        log.AddAppender(appender);
                        log.Additivity = false;
                        log.Level = Level.All;
                        hierarchy.Configured = true;
                    }
                    logger = log;
                }
                catch (Exception e)
                {
                    throw new PvmLogException("The debug log " + path + " cannot be opened.", e);
                }
                int count;
                useCount.TryGetValue(path, out count);
                useCount[path] = count + 1;
            }
        }

        /// <summary>Entries above this level are not written.</summary>
        public DLevel DebugLogLevel { get; set; }

        /// <summary>Size in bytes at which the file rolls over.</summary>
        public int MaxLogSize
        {
            get { return maxLogSize; }
            set
            {
                maxLogSize = value;
                appender.MaxFileSize = value;
            }
        }

        /// <summary>
        /// Writes one entry: "[time ]level procId [thread] className : text", the text being
        /// logFormat with logParam put in (written as given when it is no format for them).
        /// </summary>
        public void PutDebugLog(string className, DLevel level, bool isIncludeTime, string logFormat, params object[] logParam)
        {
            if (disposed || level > DebugLogLevel)
            {
                return;
            }
            string text = logFormat ?? string.Empty;
            if (logParam != null && logParam.Length > 0)
            {
                try
                {
                    text = string.Format(CultureInfo.CurrentCulture, text, logParam);
                }
                catch (FormatException)
                {
                    text = text + " " + string.Join(" ", Array.ConvertAll(logParam, p => Convert.ToString(p, CultureInfo.CurrentCulture)));
                }
            }
            string line = string.Format(
                CultureInfo.InvariantCulture,
                "{0}{1,-7} {2} [{3}] {4}{5} : {6}",
                isIncludeTime ? DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff ", CultureInfo.InvariantCulture) : string.Empty,
                Label(level),
                procId,
                Thread.CurrentThread.ManagedThreadId,
                name == null ? string.Empty : name + " ",
                className,
                text);
            logger.Log(typeof(DebugLog), ToLog4NetLevel(level), line, null);
        }

        /// <summary>Writes an entry at a LogLevel (Error, Warning, Information, Trace1 to Trace5).</summary>
        public void PutDebugLog(string className, LogLevel level, bool isIncludeTime, string logFormat, params object[] logParam)
        {
            PutDebugLog(className, ToDLevel(level), isIncludeTime, logFormat, logParam);
        }

        /// <summary>
        /// Name of the method depth frames up from this call: 1 is the method calling
        /// GetMethodName, 2 (the default) the one that called that method.
        /// </summary>
        public string GetMethodName(int depth = 2)
        {
            MethodBase method = new StackFrame(depth).GetMethod();
            return method == null ? string.Empty : method.Name;
        }

        /// <summary>Closes this log; its file is closed when no other DebugLog writes it.</summary>
        public void Dispose()
        {
            lock (sync)
            {
                if (disposed)
                {
                    return;
                }
                disposed = true;
                int count;
                useCount.TryGetValue(path, out count);
                if (count > 1)
                {
                    useCount[path] = count - 1;
                    return;
                }
                useCount.Remove(path);
                Logger log = logger as Logger;
                if (log != null)
                {
                    log.RemoveAppender(appender);
                }
                appender.Close();
            }
        }

        /// <summary>
        /// Ends logging for the process (the service's last call): every debug log file is flushed
        /// and closed. A DebugLog made afterwards opens its file again.
        /// </summary>
        public void DoLogShutdown()
        {
            lock (sync)
            {
                LogManager.GetRepository(typeof(DebugLog).Assembly).Shutdown();
                useCount.Clear();
                disposed = true;
            }
        }

        internal static DLevel ToDLevel(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Error: return DLevel.ERROR;
                case LogLevel.Warning: return DLevel.WARNING;
                case LogLevel.Information: return DLevel.INFO;
                case LogLevel.Trace1: return DLevel.DEBUG;
                case LogLevel.Trace2: return DLevel.DETAIL;
                default: return DLevel.TRACE + (level - LogLevel.Trace3) * 2;
            }
        }

        /// <summary>The name an entry shows for its level: the first name of its value.</summary>
        private static string Label(DLevel level)
        {
            switch (level)
            {
                case DLevel.FATAL: return "FATAL";
                case DLevel.ERROR: return "ERROR";
                case DLevel.ERR_LOG: return "ERROR2";
                case DLevel.TRACETHROW: return "ERROR3";
                case DLevel.WARNING: return "WARNING";
                case DLevel.Lv5: return "NOTICE5";
                case DLevel.NOTICE: return "NOTICE";
                case DLevel.INFO: return "INFO";
                case DLevel.DEBUG0: return "DEBUG0";
                case DLevel.DEBUG1: return "DEBUG1";
                case DLevel.DEBUG: return "DEBUG";
                case DLevel.DEBUG3: return "DEBUG3";
                case DLevel.DETAIL: return "DETAIL";
                case DLevel.DEBUG5: return "DEBUG5";
                case DLevel.TRACE: return "TRACE";
                case DLevel.VERBOSE: return "VERBOSE";
                case DLevel.VS_TRACE3: return "TRACE3";
                case DLevel.VS_TRACE4: return "TRACE4";
                case DLevel.VS_TRACE5: return "TRACE5";
                case DLevel.ALL: return "ALL";
                default: return ((int)level).ToString(CultureInfo.InvariantCulture);
            }
        }

        private static Level ToLog4NetLevel(DLevel level)
        {
            if (level <= DLevel.FATAL) return Level.Fatal;
            if (level < DLevel.WARNING) return Level.Error;
            if (level < DLevel.NOTICE) return Level.Warn;
            if (level <= DLevel.INFO) return Level.Info;
            if (level < DLevel.TRACE) return Level.Debug;
            return Level.Trace;
        }

        private static RollingFileAppender FindAppender(Logger log, string path)
        {
            foreach (IAppender a in log.Appenders)
            {
                RollingFileAppender r = a as RollingFileAppender;
                if (r != null && r.Name == path)
                {
                    return r;
                }
            }
            return null;
        }
    }
}
