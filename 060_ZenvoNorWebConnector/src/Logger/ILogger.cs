/*
 * Logging contract with one method per severity, each taking a format string and arguments, plus
 * exception logging and object dumps.
 */
using System;

namespace ZenvoNor.WebConnector.Logger
{
    public interface ILogger
    {
        /// <summary>
        /// DebugLogLevel exposes the logger's DLevel, and Enabled tests a given DLevel against it.
        /// </summary>
        DLevel DebugLogLevel { get; }

        bool Enabled(DLevel level);
        void Error(string format, params object[] args);
        void Warn(string format, params object[] args);
        void Info(string format, params object[] args);
        void Trace(string format, params object[] args);
        void Debug(string format, params object[] args);
        void Exception(Exception e, string format, params object[] args);
        void DebugDump(Object obj, string format, params object[] args);
        void Dump(object obj, string format, params object[] args);
        /// <summary>
        /// Unlike the Dump overload above, this one takes an explicit DLevel.
        /// </summary>
        void Dump(object obj, DLevel level, string format, params object[] args);
    }
}
