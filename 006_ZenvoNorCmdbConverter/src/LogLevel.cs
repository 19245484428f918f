namespace ZenvoNor.CmdbConverter
{
    using ZenvoNor;

    /// <summary>
    /// The levels that the converter's LogWriter writes at, from errors to function traces.
    /// </summary>
    public enum LogLevel
    {
        Error = 0,
        Warning = 1,
        Information = 2,
        /// <summary>Steps against the CMDB and the devices it converts.</summary>
        Device = 3,
        /// <summary>Inner steps of an operation.</summary>
        InnerOperate = 4,
        /// <summary>Function start and end.</summary>
        Trace = 5,
        TRACE = Trace,
    }

    /// <summary>
    /// Writes the converter's levels to the shared debug log.
    /// </summary>
    internal static class LogLevelDebugLog
    {
        internal static void PutDebugLog(this DebugLog log, string className, LogLevel level, bool isIncludeTime, string logFormat, params object[] logParam)
        {
            DLevel dlevel;
            switch (level)
            {
                case LogLevel.Error: dlevel = DLevel.ERROR; break;
                case LogLevel.Warning: dlevel = DLevel.WARNING; break;
                case LogLevel.Information: dlevel = DLevel.INFO; break;
                case LogLevel.Device: dlevel = DLevel.DEBUG; break;
                case LogLevel.InnerOperate: dlevel = DLevel.DETAIL; break;
                default: dlevel = DLevel.TRACE; break;
            }
            log.PutDebugLog(className, dlevel, isIncludeTime, logFormat, logParam);
        }
    }
}
