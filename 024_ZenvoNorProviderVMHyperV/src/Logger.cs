/*
 * Provides one logger per severity level, and all of them write to a single shared DebugLog file.
 * Log prefixes each entry with the class and method names of its caller, found by walking the
 * stack. BeginOperation and EndOperation take those names as arguments instead.
 */
namespace ZenvoNor.Provider.VM.HyperV
{
    using ZenvoNor;

    /// <summary>
    ///     トレースを行なうロガーを提供します。
    /// </summary>
    internal class Logger
    {
        /// <summary>
        /// Frame 0 is GetFunctionName or GetClassName, frame 1 is Log, so frame 2 is the method
        /// that called Log.
        /// </summary>
        private static readonly int stackFrameDepth = 2;

        public static Logger Error = new Logger(DLevel.ERROR);

        public static Logger Warning = new Logger(DLevel.WARNING);

        public static Logger Info = new Logger(DLevel.INFO);

        public static Logger Debug = new Logger(DLevel.DEBUG);

        public static Logger Trace = new Logger(DLevel.TRACE);

        public static Logger TraceAll = new Logger(DLevel.TRACEALL);

        private static DebugLog debugLog = new DebugLog(null, ProcID.Provider, "HyperVProvider.%d.log", null);


        private DLevel level;

        private static DebugLog DebugLog
        {
            get
            {
                return debugLog;
            }
        }

        internal Logger(DLevel level)
        {
            this.level = level;
        }

        /// <summary>
        ///     ログ出力を行ないます。
        /// </summary>
        /// <param name="message">出力文字列</param>
        /// <param name="args">フォーマット文字列と置換される引数</param>
        public void Log(string message, params object[] args)
        {
            try
            {
                string output;
                // The message is formatted only when arguments are given. A message containing
                // braces but no arguments is therefore written unchanged.
                if (args.Length > 0)
                {
                    output = string.Format(message, args);
                }
                else
                {
                    output = message;
                }
                // Both lookups must be called directly from Log for the depth of 2 to land on the
                // caller.
                string functionName = GetFunctionName(stackFrameDepth);
                string className = GetClassName(stackFrameDepth);
                DebugLog.PutDebugLog(
                    className,
                    level,
                    isIncludeTime: true,
                    logFormat: "{0} : {1}",
                    logParam: new object[] { functionName, output }
                    );
            }
            catch { }
        }

        public void BeginOperation(string className, string MethodName, int timeout)
        {
            LogOperation("Started. (" + timeout + ")", className, MethodName);
        }

        public void EndOperation(string className, string MethodName)
        {
            LogOperation("Ended.", className, MethodName);
        }

        /// <summary>
        /// Uses the names it is given instead of walking the stack. It is not wrapped in a catch,
        /// so logging failures reach the caller.
        /// </summary>
        private void LogOperation(string output, string className, string MethodName)
        {
            DebugLog.PutDebugLog(
                className,
                level,
                isIncludeTime: true,
                logFormat: "{0} : {1}",
                logParam: new object[] { MethodName, output }
                );
        }

        private static string GetFunctionName(int depth)
        {
            try
            {
                System.Diagnostics.StackFrame sf = new System.Diagnostics.StackFrame(depth);
                return sf.GetMethod().Name;
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Any other failure gives an empty name, but an abort is passed on so the thread
                // still stops.
                throw;
            }
            catch { }
            return string.Empty;
        }

        private static string GetClassName(int depth)
        {
            try
            {
                System.Diagnostics.StackFrame sf = new System.Diagnostics.StackFrame(depth);
                return sf.GetMethod().DeclaringType.Name;
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch { }
            return string.Empty;
        }
    }
}
