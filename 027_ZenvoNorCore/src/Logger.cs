/*
 * Wraps a DebugLog writer for one log file. It exposes Error, Trace1 and Trace5 methods, which tag
 * each entry with the caller's member name. Every message is split into lines before it is
 * written.
 */
using System;
using ZenvoNor;
using System.Runtime.CompilerServices;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Logging class for JobScheduler etc.
    /// </summary>
    internal class Logger
    {        
        private DebugLog logger;
        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public Logger(string filename)
        {
            logger = new DebugLog(null, ProcID.PMK, filename, null);
        }
        #endregion
        
        #region public Log method
        /// <summary>
        /// Export log
        /// </summary>
        /// <param name="e">Exception</param>
        /// <param name="member">Method Name</param>
        public void Error(Exception e, [CallerMemberName]string member = "")
        {
            // e.ToString() includes the stack trace and any inner exceptions, and Output writes
            // each of its lines as a separate entry.
            Output(member, DLevel.ERROR, e.ToString());
        }
        
        public void Trace1(string format, object[] args = null, [CallerMemberName]string member = "")
        {
            Output(member, DLevel.TRACE1, format, args);
        }
        
        public void Trace5(string format, object[] args = null, [CallerMemberName]string member = "")
        {
            Output(member, DLevel.TRACE5, format, args);
        }
        #endregion
        
        private void Output(string method, DLevel level, string format, object[] args = null)
        {
            try
            {
                // Output Log
                string output = args == null ? format : string.Format(format, args);
                // Each line becomes its own entry, and its line-break characters are trimmed away;
                // for example "a\r\nb" is written as "a" and "b". Passing "{0}" stops braces in
                // the text from being read as a format.
                string[] texts = output.Split('\n');
                foreach (string s in texts)
                {
                    logger.PutDebugLog(method, level, true, "{0}", s.Trim('\n', '\r'));
                }
            }
            catch { }
        }
   }
}
