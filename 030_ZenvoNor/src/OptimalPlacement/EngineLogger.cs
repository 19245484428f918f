/*
 * Writes debug-log lines tagged with the class and method that called Log. LoggerBase fixes one
 * level per instance and leaves the DebugLog sink to subclasses. Each subclass creates one static
 * DebugLog for its log name and exposes ready-made static instances, one per level. Log formats
 * the message, prefixes it with the caller's method signature, and writes each text line as its
 * own entry. Formatting and writing errors are caught inside Log rather than passed to the caller.
 */
using System;
using System.Reflection;
using System.Diagnostics;

namespace ZenvoNor.OptimalPlacement
{
    public abstract class LoggerBase
    {
        protected abstract DebugLog DebugLog { get; }

        internal LoggerBase(DLevel level)
        {
            this.level = level;
        }

        private DLevel level;

        static private string AfterLastDot(string s) { return s.Substring(s.LastIndexOf(".")+1); }
        /// <summary>
        /// Lists parameter names only, without types; e.g. a method Lock(String jobId, ServerGroup
        /// group) becomes "Lock(jobId,group)".
        /// </summary>
        static private string MethodString(MethodBase mb)
        {
            string s = mb.Name + "(";
            string separator = string.Empty;
            foreach (ParameterInfo t in mb.GetParameters())
            {
                s += separator + t.Name;
                separator = ",";
            }
            s += ")";
            return s;
        }

        /// <summary>
        /// depth counts stack frames from this method: 0 is CallerMethod, 1 is Log, 2 is the code
        /// that called Log. Any failure to resolve the frame returns a placeholder instead of
        /// throwing.
        /// </summary>
        static private string CallerMethod(int depth)
        {
            try
            {
                var st = new System.Diagnostics.StackFrame(depth);
                return MethodString(st.GetMethod());
            }
            catch { }
            return "UnknownMethod";
        }

        /// <summary>
        /// Same frame counting as CallerMethod; gives the declaring type's short name without its
        /// namespace, or a placeholder on failure.
        /// </summary>
        static private string CallerClass(int depth)
        {
            try
            {
                var st = new System.Diagnostics.StackFrame(depth);
                return st.GetMethod().DeclaringType.Name;
            }
            catch { }
            return "UnknownClass";
        }

        public void Log(string format, params object[] args)
        {
            // Depth 2 is used because these helpers are called directly from Log, so it skips both
            // the helper and Log.
            string classname = LoggerBase.CallerClass(2);
            string methodname = LoggerBase.CallerMethod(2);
            string s;

            try
            {
                // Without arguments the text is used as is, so braces in it are not parsed; e.g.
                // Log("{x}") writes "{x}" instead of failing in string.Format.
                s = (args.Length == 0) ? (format) : (string.Format(format, args));
                // Splitting writes a multi-line message as separate entries; only the first one
                // carries the "method : " prefix.
                foreach (string l in string.Format("{0} : {1}", methodname, s).Split('\n'))
                {
                    DebugLog.PutDebugLog(classname, level, true, l);
                }
            }
            catch (Exception e)
            {
                // On any failure the exception message is written at ERROR level instead, and a
                // failure of that write is ignored.
                s = e.Message;
                try { DebugLog.PutDebugLog(classname, DLevel.ERROR, true, s); }
                catch { }
            }
        }
    }

    public class EngineLogger : LoggerBase
    {
        const string logName = "Engine.%d.log";

        public static readonly EngineLogger Error = new EngineLogger(DLevel.ERROR);
        public static readonly EngineLogger Warning = new EngineLogger(DLevel.WARNING);
        public static readonly EngineLogger Info = new EngineLogger(DLevel.INFO);
        public static readonly EngineLogger Trace1 = new EngineLogger(DLevel.DEBUG);
        public static readonly EngineLogger Trace5 = new EngineLogger(DLevel.DEBUG_DUMP);

        protected override DebugLog DebugLog { get { return debugLog; } }
        /// <summary>
        /// Every EngineLogger instance, whatever its level, writes through this one shared
        /// DebugLog.
        /// </summary>
        private static DebugLog debugLog = new DebugLog(null, ProcID.PROC_ID_ResourceEventMonitor, logName, null);

        public EngineLogger(DLevel level) : base(level) { }
    }

    public class MonitorLogger : LoggerBase
    {
        const string logName = "PlacementEvent.%d.log";

        public static readonly MonitorLogger Error = new MonitorLogger(DLevel.ERROR);
        public static readonly MonitorLogger Warning = new MonitorLogger(DLevel.WARNING);
        public static readonly MonitorLogger Info = new MonitorLogger(DLevel.INFO);
        public static readonly MonitorLogger Debug = new MonitorLogger(DLevel.DEBUG);
        public static readonly MonitorLogger Trace = new MonitorLogger(DLevel.DEBUG_DUMP);

        protected override DebugLog DebugLog { get { return debugLog; } }
        /// <summary>
        /// MonitorLogger has its own shared sink under a different log name, with the same process
        /// id as EngineLogger.
        /// </summary>
        private static DebugLog debugLog = new DebugLog(null, ProcID.PROC_ID_ResourceEventMonitor, logName, null);

        public MonitorLogger(DLevel level) : base(level) { }
    }

    public class EngineParameterLogger : LoggerBase
    {
        const string logName = "EngineParameter.%d.log";

        public static readonly EngineParameterLogger Info = new EngineParameterLogger(DLevel.INFO);

        protected override DebugLog DebugLog { get { return debugLog; } }
        /// <summary>
        /// This logger exposes only the Info level, all written through this one sink.
        /// </summary>
        private static DebugLog debugLog = new DebugLog(null, ProcID.PROC_ID_ResourceEventMonitor, logName, null);

        public EngineParameterLogger(DLevel level) : base(level) { }
    }
}
