/*
 * Writes this connector's debug log through one shared DebugLog, tagging each line with the
 * calling class and method. Each level has a form that takes an explicit stack-frame skip count
 * and a short form that supplies the count needed to step over the logger's own frames. Both forms
 * end in Output, which finds the caller, formats the message and hands it to DebugLog. Failures
 * inside logging are swallowed, and each method returns the logged text as class.method.message,
 * or an empty string when nothing was logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZenvoNor.FileTransferConnector
{
    internal sealed class Logger
    {
        /// <summary>
        /// シングルトン
        /// </summary>
        private static Logger Common = new Logger(ProcID.FileTransferConnector, "FileTransferConnector%d.log");
        /// <summary>
        /// All callers share this one instance, which the static initializer creates when the type
        /// is first used.
        /// </summary>
        internal static Logger Out { get { return Common; } }

        /// <summary>
        /// ファイル出力
        /// </summary>
        private DebugLog debugLog;

        /// <summary>
        /// ctor
        /// </summary>
        private Logger(ProcID id, string fileName)
        {
            debugLog = new DebugLog(null, id, fileName);
        }

        /// <summary>
        /// Logs ToString one line at a time as ERROR. The lines carry no args, so Format leaves any
        /// braces in them untouched, and Output drops lines that are empty once line breaks are
        /// trimmed. A null exception logs nothing and returns an empty string.
        /// </summary>
        internal string Exception(int skipFrame, Exception e)
        {
            if (e == null)
            {
                return string.Empty;
            }
            string ret = e.ToString();
            var strArray = ret.Split('\n');

            foreach (var item in strArray)
            {
                this.Error(skipFrame, item);
            }

            return ret;
        }

        internal string Error(int skipFrame, string format, params object[] args)
        {
            // GetCurrentMethod names this level method, so Output can tell whether the frame it
            // reaches is still inside the logger.
            return Output(DLevel.ERROR, MethodBase.GetCurrentMethod(), skipFrame, format, args);
        }

        internal string Warning(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.WARN, MethodBase.GetCurrentMethod(), skipFrame, format, args);
        }

        internal string Info(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.INFO, MethodBase.GetCurrentMethod(), skipFrame, format, args);
        }

        internal string Trace1(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.DEBUG1, MethodBase.GetCurrentMethod(), skipFrame, format, args);
        }

        internal string Trace2(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.DEBUG2, MethodBase.GetCurrentMethod(), skipFrame, format, args);
        }

        internal string Trace3(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.DEBUG3, MethodBase.GetCurrentMethod(), skipFrame, format, args);
        }

        internal string Trace4(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.DEBUG4, MethodBase.GetCurrentMethod(), skipFrame, format, args);
        }

        internal string Trace5(int skipFrame, string format, params object[] args)
        {
            return Output(DLevel.DEBUG5, MethodBase.GetCurrentMethod(), skipFrame, format, args);
        }

        /*
         * for FileTransferConnector.dll
         * skipFrame = 2
         */

        internal string Exception(Exception e)
        {
            // Counting from Output, Error(int) is frame 1, Exception(int) is frame 2 and this
            // method is frame 3, so a skip of 4 reaches the caller directly.
            return this.Exception(4, e);
        }

        internal string Error(string format, params object[] args)
        {
            // With a skip of 2, frame 2 from Output is this wrapper itself; Output sees a Logger
            // method with the same name as the level method and steps one frame further to reach
            // the caller. Calling Error(int, …) directly with 2 lands on the caller at once.
            return this.Error(2, format, args);
        }

        internal string Warning(string format, params object[] args)
        {
            return this.Warning(2, format, args);
        }

        internal string Info(string format, params object[] args)
        {
            return this.Info(2, format, args);
        }

        internal string Trace1(string format, params object[] args)
        {
            return this.Trace1(2, format, args);
        }

        internal string Trace2(string format, params object[] args)
        {
            return this.Trace2(2, format, args);
        }

        internal string Trace3(string format, params object[] args)
        {
            return this.Trace3(2, format, args);
        }

        internal string Trace4(string format, params object[] args)
        {
            return this.Trace4(2, format, args);
        }

        internal string Trace5(string format, params object[] args)
        {
            return this.Trace5(2, format, args);
        }

        /// <summary>
        /// Debugログ出力
        /// </summary>
        private string Output(DLevel level, MethodBase callerMethod, int skipFrame, string format, params object[] args)
        {
            string message = null;
            // A missing DebugLog, a null or empty format, or a format made only of line breaks
            // logs nothing and returns an empty string.
            if (debugLog == null)
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(format))
            {
                return string.Empty;
            }
            message = format.Trim('\n', '\r');
            if (string.IsNullOrEmpty(message))
            {
                return string.Empty;
            }

            // スタックフレームから呼び出し元取得
            MethodBase target = null;
            try
            {
                target = new System.Diagnostics.StackFrame(skipFrame).GetMethod();
                // A match with callerMethod on both class name and method name means frame
                // skipFrame is the short wrapper. If the frames cannot be read, target stays null
                // and the line is logged with empty class and method names.
                if (GetClassName(target) == GetClassName(callerMethod) &&
                    target.Name == callerMethod.Name)
                {
                    target = new System.Diagnostics.StackFrame(skipFrame + 1).GetMethod();
                }
            }
            catch // ignore
            {
                ;
            }

            // 出力
            var className = GetClassName(target);
            var methodName = GetMethodName(target);
            var output = Format(message, args);
            try
            {
                debugLog.PutDebugLog(className, level, true, string.Format("{0} : {1}", methodName, output));
            }
            catch // ignore
            {
                ;
            }

            // 返却
            return className + "." + methodName + "." + output;
        }

        /// <summary>
        /// Uses DeclaringType and falls back to ReflectedType; a null input or any failure gives an
        /// empty string.
        /// </summary>
        private string GetClassName(MethodBase mb)
        {
            if (mb == null)
            {
                return string.Empty;
            }
            try
            {
                if (mb.DeclaringType != null)
                {
                    return mb.DeclaringType.Name;
                }
                return mb.ReflectedType.Name;
            }
            catch // ignore
            {
                ;
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds name(paramNames) from the parameter names only; for example, Copy(string src,
        /// string dst) gives "Copy(src,dst)".
        /// </summary>
        private string GetMethodName(MethodBase mb)
        {
            if (mb == null)
            {
                return string.Empty;
            }

            try
            {
                // arguments
                var args = new List<string>();
                var allargs = mb.GetParameters();
                foreach (var item in allargs)
                {
                    args.Add(item.Name);
                }

                // method name
                return string.Format("{0}({1})", mb.Name, string.Join(",", args.ToArray()));
            }
            catch // ignore
            {
                ;
            }
            return string.Empty;
        }

        /// <summary>
        /// Without args the format is returned as it is; with args, a malformed format such as an
        /// unmatched brace turns the line into an empty string.
        /// </summary>
        private string Format(string format, params object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return format;
            }
            try
            {
                return string.Format(format, args);
            }
            catch // ignore
            {
                ;
            }
            return string.Empty;
        }
    }
}
