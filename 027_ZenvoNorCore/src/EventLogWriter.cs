/*
 * Runs the EscalationAction event-log queue worker on this thread in an endless loop. After a
 * normal return or any ordinary exception, which is logged, it calls the worker again; only a
 * thread abort makes it return.
 */
namespace ZenvoNor.Core
{
    using System;
    using System.Threading;
    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;


    /// <summary>
    /// This Class write Management Log.
    /// </summary>
    class EventLogWriter : ScheduleThreadBase
    {
        /// <summary>
        /// constructors.
        /// </summary>
        public EventLogWriter()
            : base()
        {
            logFileName = "ManagementLogWriter";
        }

        /// <summary>
        /// Write Windows Event Log.
        /// </summary>
        public void Invoke()
        {
            Logger(DLevel.INFO, "Start WindowsEventLogging...");

            while (true)
            {
                try
                {
                    EscalationAction.EventLogQueueWorkerThread();
                }
                catch (ThreadAbortException)
                {
                    // Resetting the abort lets Invoke return normally instead of the abort
                    // propagating.
                    Thread.ResetAbort();
                    break;
                }
                catch (Exception e)
                {
                    LoggerOfException(e);
                    Logger(DLevel.ERROR, "WindowsEventLogging continue...");
                }
            }
        }
    }
}
