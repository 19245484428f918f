using System;
using System.Globalization;

namespace ZenvoNor
{
    /// <summary>Level of a usual (operations) log entry.</summary>
    public enum ULevel
    {
        ERROR = 0,
        I = 1,
        INFO = I,
        U = 2,
    }

    /// <summary>
    /// The usual log of a process: the operations a person reads ("Usual.log"), next to the debug
    /// logs, one entry a line with its level letter.
    /// </summary>
    public class UsualLog
    {
        private readonly DebugLog log;

        public UsualLog(ProcID procId)
        {
            log = new DebugLog(null, procId, "Usual%d.log", null);
            log.DebugLogLevel = DLevel.ALL;
        }

        /// <summary>
        /// Writes one entry: format with args put in (a doubled brace stands for one), or as given
        /// when it is no format.
        /// </summary>
        public void PutUsualLog(ULevel level, string format, params object[] args)
        {
            string text = format ?? string.Empty;
            try
            {
                text = string.Format(CultureInfo.CurrentCulture, text, args ?? new object[0]);
            }
            catch (FormatException)
            {
            }
            DLevel dlevel = level == ULevel.ERROR ? DLevel.ERROR : DLevel.INFO;
            log.PutDebugLog(level.ToString(), dlevel, true, "{0}", text);
        }
    }
}
