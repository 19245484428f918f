/*
 * Static logging front end over a PvmLogWrapper DebugLog: each public method picks a level and
 * hands the message to Output, which tags it with the calling class name and writes it. Failures
 * never reach callers: if the log cannot be created every call becomes a no-op, and any error
 * while writing is swallowed.
 */
using System;

using PvmLogWrapper;

namespace ZenvoNor.ReportDocument
{
    internal static class Logger
    {
        static Logger()
        {
            try
            {
                debugLog = new DebugLog(null, ProcID.ExportReport, @"ReportDocument%d.log");

            }
            catch
            {
            }
        }

        /// <summary>
        /// This null initializer runs before the static constructor body, so it does not undo the
        /// assignment made there.
        /// </summary>
        private static DebugLog debugLog = null;
        private static String loggerClassName = typeof(Logger).Name;

        public static void Info(String messageFormat, params Object[] args)
        {
            Output(DLevel.DEBUG_LEVEL_NORMAL /* 2 */, messageFormat, args);
        }

        public static void Warning(String messageFormat, params Object[] args)
        {
            Output(DLevel.DEBUG_LEVEL_WARNING /* 1 */, messageFormat, args);
        }

        public static void Error(String messageFormat, params Object[] args)
        {
            Output(DLevel.DEBUG_LEVEL_SYSTEM_ERROR /* 0 */, messageFormat, args);
        }

        public static void Error(Exception e)
        {
            Output(DLevel.DEBUG_LEVEL_SYSTEM_ERROR /* 0 */, e.ToString());
        }

        public static void Trace(String messageFormat, params Object[] args)
        {
            Output(DLevel.DEBUG_LEVEL_INFO /* 3 */, messageFormat, args);
        }

        public static void Verbose(String messageFormat, params Object[] args)
        {
            Output(DLevel.DEBUG_LEVEL_TEST /* 7 */, messageFormat, args);
        }

        private static void Output(
            DLevel level,
            String messageFormat,
            params Object[] args)
        {

            if (debugLog == null)
                return;

            try
            {
                // Frame 1 is the Logger method that called Output, so the name matches
                // loggerClassName and frame 2, the code that called Info, Warning and so on,
                // supplies the class name recorded.
                var frame = new System.Diagnostics.StackFrame(1);
                String className = frame.GetMethod().DeclaringType.Name;

                if (className == loggerClassName)
                {
                    frame = new System.Diagnostics.StackFrame(2);
                    className = frame.GetMethod().ReflectedType.Name;
                }

                // For example, Info("rows={0}", 5) called from class Foo writes "[<level>] rows=5"
                // under Foo; a format string whose placeholders don't fit its args throws and the
                // message is dropped.
                debugLog.PutDebugLog(
                    className, level, true,
                    String.Format("[{0}] {1}", level, String.Format(messageFormat, args)));
            }
            catch
            {
            }
        }

    }
}
