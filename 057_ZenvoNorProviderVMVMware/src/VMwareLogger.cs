/*
 * Routes the provider's logging to per-purpose debug log files. VMwareLogger exposes one
 * LoggerAdapter per level, and each adapter forwards a message to the matching method of
 * Logger.Out. Logger.Out is the logger registered for the current thread, or the Common logger
 * otherwise. Logger finds the calling method from the stack, can raise trace levels by a
 * thread-local shift, prefixes the thread's job id, and writes through DebugLog or to standard
 * error. Thread-static registration must be undone with Unregister, and a LevelShift should be
 * disposed to reset the shift.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using ZenvoNor;
using VimApi;


namespace ZenvoNor.Provider.VM.VMware
{
    internal class VMwareLogger
    {
        internal static LoggerAdapter Error = new LoggerAdapter(DLevel.ERR);
        internal static LoggerAdapter Warning = new LoggerAdapter(DLevel.WARNING);
        internal static LoggerAdapter Info = new LoggerAdapter(DLevel.INFO);
        internal static LoggerAdapter Trace1 = new LoggerAdapter(DLevel.VS_TRACE1);
        internal static LoggerAdapter Trace2 = new LoggerAdapter(DLevel.VS_TRACE2);
        internal static LoggerAdapter Trace3 = new LoggerAdapter(DLevel.VS_TRACE3);
        internal static LoggerAdapter Trace4 = new LoggerAdapter(DLevel.VS_TRACE4);
        internal static LoggerAdapter Trace5 = new LoggerAdapter(DLevel.VS_TRACE5);

        /// <summary>
        /// Returns the text after the last dot, so "A.B.C" gives "C"; with no dot, LastIndexOf
        /// returns -1 and the whole string is returned.
        /// </summary>
        public static string AfterLastDot(string s) { return s.Substring(s.LastIndexOf(".") + 1); }
    }

    public sealed class LoggerAdapter
    {
        DLevel level;

        internal LoggerAdapter(DLevel level)
        {
            this.level = level;
        }

        /// <summary>
        /// Passes skipFrame 3 so that the stack frame named in the log is the caller of this Log
        /// method, because Output, the Logger level method and Log occupy frames 0 to 2. Returns
        /// the logged text, or the bare message if the level matches none of the branches.
        /// </summary>
        public string Log(string message)
        {
            if (level == DLevel.ERR)
            {
                return Logger.Out.Error(3, message);
            }
            if (level == DLevel.WARNING)
            {
                return Logger.Out.Warning(3, message);
            }
            if (level == DLevel.INFO)
            {
                return Logger.Out.Info(3, message);
            }
            if (level == DLevel.VS_TRACE1)
            {
                return Logger.Out.Trace1(3, message);
            }
            if (level == DLevel.VS_TRACE2)
            {
                return Logger.Out.Trace2(3, message);
            }
            if (level == DLevel.VS_TRACE3)
            {
                return Logger.Out.Trace3(3, message);
            }
            if (level == DLevel.VS_TRACE4)
            {
                return Logger.Out.Trace4(3, message);
            }
            if (level == DLevel.VS_TRACE5)
            {
                return Logger.Out.Trace5(3, message);
            }
            return message;
        }

        public void AssertNotNull(object obj, string name)
        {
            if (obj != null)
            {
                return;
            }
            // The exception carries the generic Resource.InternalError text, while the specific
            // "is null" message goes only to the log.
            string message = name + " is null";
            Log(message);
            throw new OperationException(Resource.InternalError);
        }

        /// <summary>
        /// Throws with the string that Log returns, normally "Class.Method(params).message", so the
        /// exception text names the calling method.
        /// </summary>
        public void Fail(string message)
        {
            string logMessage = Log(message);
            throw new OperationException(logMessage);
        }

        /// <summary>
        /// Compares with actual.Equals, so actual must be non-null. On a mismatch, the logged text,
        /// which includes actual, becomes the exception message.
        /// </summary>
        public void AssertEquals(object actual, object expected, string pair)
        {
            // Object.Equals
            if (actual.Equals(expected))
            {
                return;
            }

            string message = pair + " ain't equal : " + actual;
            string logMessage = Log(message);
            throw new OperationException(logMessage);
        }
    }

    public sealed class Logger
    {
        private DebugLog debugLog;

        /// <summary>
        /// A thread's registered logger takes precedence; otherwise every thread shares Common.
        /// </summary>
        internal static Logger Out
        {
            get
            {
                if (logger != null)
                {
                    return logger;
                }
                return Common;
            }
        }

        internal static Logger Common = new Logger(
            ProcID.PID_MCS_VMWARE, "VMwareProvider%d.log");

        internal static Logger Information = new Logger(
            ProcID.PID_MCS_VMWARE, "VMwareProviderInfo%d.log");

        internal static Logger Event = new Logger(
            ProcID.PID_EVENTSAMPLER_PROV, "VMwareProviderEvent%d.log");

        internal static Logger EsxEvent = new Logger(
            ProcID.PID_EVENTSAMPLER_PROV, "VMwareProviderEsxEvent%d.log");
                
        internal static Logger ScriptResponse = new Logger(
            ProcID.PID_MCS_VMWARE, "VMwareScriptResponse%d.log");

        private Logger(ProcID id, string fileName)
        {
            debugLog = new DebugLog(null, id, fileName);
        }

        /// <summary>
        /// ThreadStatic gives each thread its own logger, job id and level shift, so concurrent
        /// operations can write to different files without interfering with each other.
        /// </summary>
        [ThreadStatic]
        private static Logger logger;

        [ThreadStatic]
        internal static string JobId;

        internal static void Register(Logger logger, VMwareOperation operation)
        {
            Register(logger);
            JobId = operation.JobId;
        }

        /// <summary>
        /// Resets the shift but leaves JobId untouched; the overload that takes an operation sets
        /// JobId afterwards.
        /// </summary>
        internal static void Register(Logger logger)
        {
            Logger.logger = logger;
            logLevelShift = 0;
        }

        /// <summary>
        /// Clears all three thread-static values; a thread left registered keeps writing to its
        /// logger under its job id.
        /// </summary>
        internal static void Unregister()
        {
            logger = null;
            JobId = null;
            logLevelShift = 0;
        }

        /// <summary>
        /// Logs each line of e.ToString() as a separate Error entry and returns the full text. A
        /// null exception logs nothing and returns an empty string.
        /// </summary>
        internal string Exception(int skipFrame, Exception e)
        {
            if (e == null)
            {
                return string.Empty;
            }

            string message = e.ToString();
            string[] lines = message.Split('\n');
            foreach (string line in lines)
            {
                Error(skipFrame, line);
            }
            return message;
        }

        [ThreadStatic]
        private static int logLevelShift;

        /// <summary>
        /// Sets the thread's shift on construction and sets it back to zero on Dispose rather than
        /// to any earlier value, so nested shifts do not restore the outer one.
        /// </summary>
        public class LevelShift : IDisposable
        {
            public LevelShift(int shift)
            {
                logLevelShift = shift;
            }

            public void Dispose()
            {
                logLevelShift = 0;
            }
        }

        #region Error

        internal string Error(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.ERR, MethodInfo.GetCurrentMethod(), skipFrame, format, args);
        }
        internal string Warning(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.WARNING, MethodInfo.GetCurrentMethod(), skipFrame, format, args);
        }
        internal string Info(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.INFO, MethodInfo.GetCurrentMethod(), skipFrame, format, args);
        }
        internal string Trace1(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.VS_TRACE1, MethodInfo.GetCurrentMethod(), skipFrame, format, args);
        }
        internal string Trace2(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.VS_TRACE2, MethodInfo.GetCurrentMethod(), skipFrame, format, args);
        }
        internal string Trace3(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.VS_TRACE3, MethodInfo.GetCurrentMethod(), skipFrame, format, args);
        }
        internal string Trace4(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.VS_TRACE4, MethodInfo.GetCurrentMethod(), skipFrame, format, args);
        }
        internal string Trace5(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.VS_TRACE5, MethodInfo.GetCurrentMethod(), skipFrame, format, args);
        }

        /// <summary>
        /// A skip of 4 covers Output, Error, Exception(int, e) and this overload, so frame 4 is
        /// this method's caller.
        /// </summary>
        internal string Exception(Exception e)
        {
            return Exception(4, e);
        }

        /// <summary>
        /// A skip of 2 lands on this overload itself. Output then sees that this frame has the same
        /// class and name as the Error method it was given, and steps one frame further to the real
        /// caller.
        /// </summary>
        internal string Error(string format, params object[] args)
        {
            return Error(2, format, args);
        }
        internal string Warning(string format, params object[] args)
        {
            return Warning(2, format, args);
        }
        internal string Info(string format, params object[] args)
        {
            return Info(2, format, args);
        }
        internal string Trace1(string format, params object[] args)
        {
            return Trace1(2, format, args);
        }
        internal string Trace2(string format, params object[] args)
        {
            return Trace2(2, format, args);
        }
        internal string Trace3(string format, params object[] args)
        {
            return Trace3(2, format, args);
        }
        internal string Trace4(string format, params object[] args)
        {
            return Trace4(2, format, args);
        }
        internal string Trace5(string format, params object[] args)
        {
            return Trace5(2, format, args);
        }

        #endregion

        private string Output(
            DLevel level, MethodBase callerMethod,
            int skipFrame, string format, params object[] args)
        {
            string line = null;
            // Null or empty text, or text made only of line breaks, writes nothing and yields an
            // empty string.
            if (string.IsNullOrEmpty(format))
            {
                return string.Empty;
            }
            line = format.Trim('\n', '\r');
            if (string.IsNullOrEmpty(line))
            {
                return string.Empty;
            }

            // get calling method
            MethodBase realCalledMethod = null;
            try
            {
                realCalledMethod = new System.Diagnostics.StackFrame(skipFrame).GetMethod();

                // When the frame at skipFrame is the level method itself, as with the two-argument
                // overloads, this moves one frame up. If the stack lookup fails, the method stays
                // null, which later gives empty class and method names.
                if ((GetClassName(realCalledMethod) == GetClassName(callerMethod))
                    && (realCalledMethod.Name == callerMethod.Name))
                {
                    realCalledMethod = new System.Diagnostics.StackFrame(skipFrame + 1).GetMethod();
                }
            }
            catch
            {
                // nop
            }

            if (logLevelShift != 0)
            {
                // The shift applies only to levels numerically at or above VS_TRACE1, and the
                // shifted value is capped at VS_TRACE5's value.
                if ((int)level >= (int)DLevel.VS_TRACE1)
                {
                    int levelId = (int)level;

                    int maxLevel = (int)DLevel.VS_TRACE5;

                    levelId += logLevelShift;
                    if (maxLevel < levelId)
                    {
                        levelId = maxLevel;
                    }
                    level = (DLevel)levelId;
                }
            }

            string className = GetClassName(realCalledMethod);
            string methodName = GetMethodName(realCalledMethod);

            return Output(JobId, className, level, methodName, line, args);
        }

        internal string Output(
            string jobId, string className, DLevel level, string methodName,
            string format, params object[] args)
        {

            // format
            string line = Format(format, args);

            // trace
            try
            {
                // There are three layouts: only the text when the method name is empty,
                // "Method(params) : text" without a job id, and "[jobId] Method(params) : text"
                // with one. Without a DebugLog, output falls back to standard error. Any exception
                // while writing is swallowed, so a logging failure does not propagate to the
                // caller.
                if (debugLog.IsNotNull())
                {
                    if (string.IsNullOrEmpty(methodName))
                    {
                        debugLog.PutDebugLog(className, level, true, string.Format("{0}", line));
                    }
                    else if (string.IsNullOrEmpty(jobId))
                    {
                        debugLog.PutDebugLog(className, level, true, string.Format("{0} : {1}", methodName, line));
                    }
                    else   // We include "Execution ID" at logging.
                    {
                        debugLog.PutDebugLog(className, level, true, string.Format("[{0}] {1} : {2}", jobId, methodName, line));
                    }
                }
                else
                {
                    System.Console.Error.WriteLine("[" + level + "] " + className + "." + methodName + " : " + line);
                }
            }
            catch
            {
                // nop
            }

            // The return value is built even when writing failed. For example, class
            // ManagedObjectPack, method RefreshAll() and text "called" give
            // "ManagedObjectPack.RefreshAll().called".
            return className + "." + methodName + "." + line;
        }

        private string GetClassName(MethodBase mb)
        {
            if (mb == null)
            {
                return string.Empty;
            }

            // name of declaring type
            try
            {
                // Uses the declaring type's simple name, falling back to the reflected type when
                // there is no declaring type.
                if (mb.DeclaringType != null)
                    return mb.DeclaringType.Name;
                else
                    return mb.ReflectedType.Name;
            }
            catch
            {
                // nop
            }
            return string.Empty;
        }

        private string GetMethodName(MethodBase mb)
        {
            if (mb == null)
            {
                return string.Empty;
            }

            try
            {
                string paramString;

                {
                    List<string> parameters = new List<string>();
                    foreach (ParameterInfo pi in mb.GetParameters())
                    {
                        parameters.Add(pi.Name);
                    }
                    paramString = string.Join(",", parameters.ToArray());
                }

                // Lists parameter names only, so Refresh(string type, string[] names) becomes
                // "Refresh(type,names)".
                return string.Format("{0}({1})", mb.Name, paramString);
            }
            catch
            {
                // nop
            }
            return string.Empty;
        }

        private string Format(string format, params object[] args)
        {
            // Without args the text is used verbatim, so braces in a plain message need no
            // escaping. With args, a format error yields an empty string instead of throwing.
            if (args == null || args.Length == 0)
            {
                return format;
            }
            try
            {
                return string.Format(format, args);
            }
            catch
            {
                // nop
            }
            return string.Empty;
        }
    }
}
