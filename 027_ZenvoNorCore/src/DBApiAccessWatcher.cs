/*
 * Periodically writes configuration-database counters to its own log. These are the open
 * transactions for the default and maintenance connections, derived from begin and end counters,
 * and connection attempts split into success, failure and retrying. The interval is read once at
 * start, and the method returns at once if it is below 1. Otherwise it logs and sleeps in an
 * endless loop until the thread is aborted, which closes the log and ends the method.
 */
namespace ZenvoNor.Core
{
    using System;
    using System.Threading;
    using System.Globalization;
    using ZenvoNor;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Core;
    using ZenvoNor.ConfigurationManagement;

    public class DBApiAccessWatcher : ScheduleThreadBase
    {
        /// <summary>
        /// constructors
        /// </summary>
        public DBApiAccessWatcher()
            : base()
        {
            // These fields are not declared here, so they are inherited; this instance sets its
            // log file name, interval key and intervalDafaultMinute of 2.
            logFileName = "CmdbApiAccess";
            intervalKey = "CmdbApiAccessIntervalKey";
            intervalDafaultMinute = 2;
        }

        /// <summary>
        /// main loop.<para />
        /// without end(when job manager service stops, a thread is stopped).
        /// </summary>
        public void Invoke()
        {
            // The value is used as minutes: the log prints it with "min" and the sleep multiplies
            // it by 60 * 1000. It is read once, so a changed setting takes effect only on a new
            // Invoke.
            int intervalMilliSec = GetInterval();

            // log base section
            Logger(DLevel.INFO, "watch start (" + intervalMilliSec.ToString() + "min endless loop)");

            // if intervalMilliSec is less than 1, it will be stopped.
            if (intervalMilliSec < 1)
            {
                return;
            }

            // endless loop. stopped, when the thread is aborted.
            while (true)
            {
                try
                {
                    int tryCount = Cmdb.Default.TryCount;
                    int succeCount = Cmdb.Default.SuccessCount;
                    int failCount = Cmdb.Default.FailureCount;
                    int mainteTryCount = Cmdb.Maintenance.TryCount;
                    int mainteSuccess = Cmdb.Maintenance.SuccessCount;
                    int mainteFailCount = Cmdb.Maintenance.FailureCount;

                    int nowBeginCount = Transaction.BeginCount;
                    int nowEnd = Transaction.EndCount;
                    int nowOperation;

                    int MainteBegin = Transaction.BeginMaintenanceCount;
                    int MainteEnd = Transaction.EndMaintenanceCount;
                    int operationMainte;

                    // Open transactions are begin minus end. The else branch covers a begin
                    // counter that has restarted from 0 while end has not, e.g. begin 5 and end
                    // 2147483640 give 2147483647 - 2147483640 + 5 = 12.
                    if (nowBeginCount >= nowEnd)
                    {
                        // normal
                        nowOperation = nowBeginCount - nowEnd;
                    }
                    else
                    {
                        // nowBeginCount is 0 and is reseted
                        nowOperation = Int32.MaxValue - nowEnd + nowBeginCount;
                    }

                    if (MainteBegin >= MainteEnd)
                    {
                        // normal
                        operationMainte = MainteBegin - MainteEnd;
                    }
                    else
                    {
                        // MainteBegin is 0 and is reseted
                        operationMainte = Int32.MaxValue - MainteEnd + MainteBegin;
                    }
                    Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "Operating=[{0,3}][{1,3}] Begin=[{2,3}][{3,3}] End=[{4,3}][{5,3}]",
                            nowOperation, operationMainte,
                            nowBeginCount, MainteBegin,
                            nowEnd, MainteEnd));

                    // Retrying counts attempts that are neither success nor failure, e.g. Try 10,
                    // Success 7, Failure 1 gives 2.
                    Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "                     Connections[Default]: Try=[{0}], Success=[{1}], Failure=[{2}], Retrying=[{3}]",
                            tryCount, succeCount, failCount, tryCount - succeCount - failCount));
                    Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "                     Connections[Mainte ]: Try=[{0}], Success=[{1}], Failure=[{2}], Retrying=[{3}]",
                            mainteTryCount, mainteSuccess, mainteFailCount, mainteTryCount - mainteSuccess - mainteFailCount));

                    // The sleep ends the try block, so an exception thrown earlier skips it and
                    // the next pass runs at once.
                    Thread.Sleep(intervalMilliSec * 60 * 1000);
                }
                catch (ThreadAbortException)
                {
                    // Closing the log and resetting the abort lets the thread finish by leaving
                    // the loop instead of propagating the abort.
                    Logger(DLevel.INFO, "ThreadAbortException: end...");
                    LoggerClose();
                    Thread.ResetAbort();
                    break;
                }
                catch (Exception e)
                {
                    LoggerOfException(e);
                }
            } // while (true)
        }
    }
}
