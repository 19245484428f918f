using System;

namespace ZenvoNor.Gui.Logger
{
    /// <summary>
    /// Log of one class of a console tool (from <see cref="LogManager.GetLogger"/>); format and
    /// arguments as string.Format.
    /// </summary>
    public interface ILogger
    {
        /// <summary>Whether an entry names the calling method.</summary>
        bool OutputMethodName { get; set; }

        void Trace(string format, params object[] args);
        void Debug(string format, params object[] args);
        void Info(string format, params object[] args);
        void Warn(string format, params object[] args);
        void Error(string format, params object[] args);
        /// <summary>Writes the message as an error, followed by the exception.</summary>
        void Exception(Exception exception, string format, params object[] args);
    }
}
