using System.Diagnostics;

namespace ZenvoNor
{
    internal enum LogHeader
    {
        START,
        END,
        EXCEPTION,
        ERROR,
        INFORMATION,
        WARNING,
        TRACE
    }
    /// <summary>
    /// Log Level
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Values rise with verbosity, from Error = 0 to Trace5 = 7, so ordering comparisons rank
        /// how much detail is logged.
        /// </summary>
        Error = 0,				//!< Error
        Warning,				//!< Warning
        Information,			//!< Information          
        Trace1,					//!< Trace Base
        Trace2,
        Trace3,
        Trace4,
        Trace5,					//!< function Trace
        E = Error,				//!< letter spelling: error
        D = Trace1,				//!< letter spelling: debug (Trace Base)
        F = Trace5,				//!< letter spelling: function trace
    };
}
