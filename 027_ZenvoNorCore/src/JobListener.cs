/*
 * Keeps one process-wide list of active jobs and starts, locks, cancels and reports them for the
 * module host. DoJob first cancels another job that holds a RefreshAll action. It then numbers and
 * lists the job unless an earlier Lock already did, and logs its start. Finally it runs the job on
 * the caller's thread or on a new thread, and the job leaves the list when it finishes. Every read
 * or change of the list happens under a monitor on the list itself. Debug logging is created
 * lazily, and its failures are swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Globalization;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Instance holds the shared object, but every piece of job state is static, so any instance
    /// works on the same list and event.
    /// </summary>
    [ModuleAttribute("JobManager", RequiredLicenses = OptionLicenses.JobManager)]
    public class JobListener : IModule, IJobListener, IEventListener
    {
        public static JobListener Instance
        {
            get { return instance; }
        }

        private static readonly JobListener instance = new JobListener();
        /// <summary>
        /// Serves as both the job registry and the lock object. Each access uses Monitor.Enter with
        /// a lockTaken flag, so Exit is called only when the lock was actually acquired.
        /// </summary>
        private static List<Job> jobs = new List<Job>();

        public string Name
        {
            get { return "JobManager"; }
        }


        public Version Version
        {
            // Reports the version of the assembly that contains this type, not a fixed value.
            get { return GetType().Assembly.GetName().Version; }
        }

        public Type[] GetListenerInterface()
        {
            return new Type[] { typeof(IJobListener) };
        }

        public string[] GetBaseModuleName()
        {
            return new string[] { "aswm" };
        }

        public bool Install()
        {
            return true;
        }

        public bool Uninstall()
        {
            return true;
        }

        public bool Load()
        {
            return true;
        }

        public bool Unload()
        {
            // Works on a snapshot copy, so CancelJob can take the lock and remove entries without
            // changing the collection being iterated.
            Job[] ary = GetJobList();
            Logger(DLevel.INFO, "== start Unload : cancel job(s): " + ary.Length);
            foreach (Job job in ary)
            {
                Logger(DLevel.INFO, "Cancel Processing JobID = " + job.JobId);
                // rest container, ldif job etc... cancel
                CancelJob(job);
            }
            Logger(DLevel.INFO, "== end of Unload");
            return true;
        }

        // debuglog -->
        private static DebugLog logger;
        /// <summary>
        /// Returns false while the DebugLog constructor throws PvmLogException; logger stays null,
        /// so the next call tries again and logging is simply skipped until then.
        /// </summary>
        private static bool initLog()
        {
            if (logger != null) { return true; } // already fin
            try
            {
                logger = new DebugLog(null, ProcID.ASWM, "JobManager%d.log", null);
            }
            catch (PvmLogException)
            {
                return false;
            }
            return true;
        }

        static internal void Logger(DLevel level, string msg)
        {
            if (!initLog())
            {
                return;
            }
            string mName = logger.GetMethodName(2);
            try
            {
                // Log write failures are swallowed so that logging can never interrupt job
                // processing.
                logger.PutDebugLog(mName, level, true, msg);
            }
            catch (PvmLogException) { }
        }

        static internal void LoggerOfException(Exception ee)
        {
            if (!initLog())
            {
                return;
            }
            string methodName = logger.GetMethodName(2);
            try
            {
                logger.PutDebugLog(methodName, DLevel.TRACE, true, "     Exception! : " + ee.Message);
                string trace = "";
                if (ee.StackTrace != null) { trace = ee.StackTrace; }
                // .NET stack trace lines begin with three spaces before "at", so splitting on that
                // separator yields one entry per frame. An exception with no trace yields no
                // entries.
                string[] trace2 = trace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string stacktraceline in trace2)
                {
                    logger.PutDebugLog(methodName, DLevel.TRACE, true, "      stacktrace: " + stacktraceline);
                }

            }
            catch (PvmLogException) { }
        }
        // <-- debuglog

        private class processor
        {
            Job job;
            /// <summary>
            /// Constructed by DoJob on the calling thread before the worker thread exists, and
            /// receives that thread's current principal.
            /// </summary>
            public processor(Job job, System.Security.Principal.IPrincipal principal)
            {
                this.job = job;
                Thread.CurrentPrincipal = principal;
            }

            /// <summary>
            /// Worker thread entry point. An exception from the job is logged rather than rethrown,
            /// so it cannot escape the thread, and the job is removed from the list whether it
            /// succeeded or failed.
            /// </summary>
            public void Invoke()
            {
                try
                {
                    JobListener.Logger(DLevel.INFO, String.Format(null, "[{0}] DoJob start!", job.JobId));
                    JobProceesor.DoJob(job);
                }
                catch (Exception ee)
                {
                    JobListener.LoggerOfException(ee);
                }
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(JobListener.jobs, ref lockTaken);

                    // The job may already be gone, because CancelJob removes locked, suspended
                    // jobs itself.
                    if (JobListener.jobs.Contains(job))
                    {
                        JobListener.jobs.Remove(job);
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(JobListener.jobs);
                    }
                }

            }
        }

        /// <summary>
        /// Starts unsignaled and is shared through the static field; interruptCollectors resets it
        /// just before it cancels a RefreshAll job.
        /// </summary>
        static ManualResetEvent collectorScheduleEvent = new ManualResetEvent(false);

        public ManualResetEvent CollectorScheduleEvent
        {
            get { return collectorScheduleEvent; }
        }
        
        public void DoJob(Job item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // Cancel each Collector effective when there is other working.
            // Cancel each Collector effective when REST container, LDIF input job is executed.
            interruptCollectors(item);

            // An empty JobId marks a job that was never registered. Such a job is numbered, listed
            // and gets a management start log even if it is locked. A locked job that already has
            // an id was registered earlier by Lock and is not added twice.
            bool createLog = string.IsNullOrEmpty(item.JobId);
            if (!item.IsLocked || createLog)
            {
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(JobListener.jobs, ref lockTaken);

                    item.AssignJobNumber();
                    jobs.Add(item);
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(JobListener.jobs);
                    }
                }
            }
            // Only jobs with resource events are logged. additional starts as null, and +=
            // concatenates onto it: ThreadCountLimit 4 with ActionInterval 0 gives "  thread
            // limit:4", and when both are zero it stays null and formats as an empty string.
            if (item.ResourceEvents.Count > 0)
            {
                string additional = null;
                if (item.ActionInterval > 0 || item.ThreadCountLimit > 0)
                {
                    if (item.ThreadCountLimit > 0)
                    {
                        additional += string.Format(CultureInfo.CurrentCulture, "  thread limit:{0}", item.ThreadCountLimit.ToString());
                    }
                    if (item.ActionInterval > 0)
                    {
                        additional += string.Format(CultureInfo.CurrentCulture, "  execute interval:{0}sec", item.ActionInterval.ToString());
                        if (item.ActionIntervalDisableTime != null)
                        {
                            additional += string.Format(CultureInfo.CurrentCulture, " (limit:{0} {1})", item.ActionIntervalDisableTime.Value.ToLocalTime().ToLongDateString(), item.ActionIntervalDisableTime.Value.ToLocalTime().ToLongTimeString());
                        }
                    }
                }
                Logger(DLevel.INFO, string.Format(System.Globalization.CultureInfo.CurrentCulture, "[{0}] Sync:{1}{2}", item.JobId, item.IsSync.ToString(), additional));
                if (!item.IsLocked || createLog)
                {
                    // writing management log
                    ManagementLog.JobStartLog(EventHistoryLevel.INFORMATIONAL, item.JobId, item.GetActionFrame().Length, additional);
                }
            }
            // A synchronous job finishes before DoJob returns, and it is always removed from the
            // list afterwards.
            if (item.IsSync) 
            {
                Logger(DLevel.INFO, String.Format(null, "[{0}] DoJob start!", item.JobId));
                // Synchronous jobs run on the caller's thread. An exception here propagates after
                // the removal below has run.
                try { JobProceesor.DoJob(item); } finally
                {
                    bool lockTaken = false;
                    try
                    {
                        Monitor.Enter(JobListener.jobs, ref lockTaken);

                        if (jobs.Contains(item))
                        {
                            jobs.Remove(item);
                        }
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            Monitor.Exit(JobListener.jobs);
                        }
                    }
                }
                return;
            }
            // An asynchronous job returns at once; its processor removes it from the list when
            // JobProceesor.DoJob ends.
            Logger(DLevel.INFO, String.Format(null, "[{0}] create job Thread", item.JobId));
            
            processor thread = new processor(item, Thread.CurrentPrincipal);
            Thread th = new Thread(new ThreadStart(thread.Invoke));
            th.Start();
        }

        public void CancelJob(Job item)
        {
            CancelJob(item, "Canceled");
        }

        /// <summary>
        /// Does nothing for a job that is not listed. Inside the lock it flags the job, then
        /// cancels each frame that has started but has neither a result nor a cancel yet. Frames of
        /// a suspended job (SuspendTime set) are also unlocked.
        /// </summary>
        public void CancelJob(Job item, string msg)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            bool lockTaken = false;
            try
            {
                Monitor.Enter(JobListener.jobs, ref lockTaken);

                if (!jobs.Contains(item))
                {
                    return;
                }
                item.IsCanceled = true;
                foreach (ActionFrame frame in item.GetActionFrame())
                {
                    if (frame.Started && !frame.Resulted && !frame.Canceled)
                    {
                        frame.CancelAction();
                    }
                    if (frame.IsLocked && item.SuspendTime != DateTime.MinValue)
                    {
                        frame.Unlock();
                    }
                }
                // Only a locked, suspended job that was not called as parts is removed and logged
                // as failed here. Any other job stays listed until its own run finishes and
                // removes it.
                if (item.IsLocked && item.SuspendTime != DateTime.MinValue && item.IsCalledParts == false)
                {
                    jobs.Remove(item);
                    ManagementLog.JobFailedLog(EventHistoryLevel.INFORMATIONAL, item.JobId, msg);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(JobListener.jobs);
                }
            }
        }

        /// <summary>
        /// Scans the other listed jobs and selects the first that contains a RefreshAll action, so
        /// at most one job is cancelled per call. The job passed in is skipped even if it has that
        /// action.
        /// </summary>
        private void interruptCollectors(Job item)
        {
            Job canceledJob = null;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(JobListener.jobs, ref lockTaken);

                foreach (Job j in jobs)
                {
                    if (j != item)
                    {
                        foreach (ActionFrame frame in j.GetActionFrame())
                        {
                            if (frame.Action.Action == "RefreshAll")
                            {
                                // Add cancel target
                                canceledJob = j;
                                break;
                            }
                        }
                        if (canceledJob != null)
                        {
                            break;
                        }
                    }
                }
                // Returning inside the try still runs the finally block, so the lock is released
                // when nothing matches.
                if (canceledJob == null)
                {
                    return;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(JobListener.jobs);
                }
            }

            // The lock is released at this point; CancelJob acquires it again on its own.
            Logger(DLevel.INFO, string.Format("RefreshAll (JobID={0}) cancel.", canceledJob.JobId));
            // Set before cancelling, so the interrupted job can tell this cancel apart from an
            // ordinary one.
            canceledJob.IsInterrupt = true;

            // ensure the process does not stop here even if an exception is occurred related to the reset of the event
            collectorScheduleEvent.Reset();
            try
            {
                CancelJob(canceledJob);
            }
            catch (Exception ee)
            {
                // A failed cancel is only logged, so the new job in DoJob still goes ahead.
                JobListener.LoggerOfException(ee);
            }
        }

        public void GetStatus(Job item)
        {
        }

        /// <summary>
        /// Returns a copy made under the lock; callers may iterate it while jobs are added or
        /// removed.
        /// </summary>
        public Job[] GetJobList()
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(JobListener.jobs, ref lockTaken);

                return jobs.ToArray();
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(JobListener.jobs);
                }
            }
        }

        /// <summary>
        /// True while at least one job is listed, whether it is running, locked or suspended.
        /// </summary>
        public bool IsExecuteJob()
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(JobListener.jobs, ref lockTaken);

                return jobs.Count > 0;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(JobListener.jobs);
                }
            }
        }

        /// <summary>
        /// Counter kept separate from the job list. Every StartPolicyJob must be paired with an
        /// EndPolicyJob, or IsExecutePolicyJob stays true.
        /// </summary>
        private int policyJobCount;

        /// <summary>
        /// Each returns the count after the change, e.g. the first start returns 1 and the matching
        /// end returns 0.
        /// </summary>
        public int StartPolicyJob() { return Interlocked.Increment(ref policyJobCount); }
        public int EndPolicyJob() { return Interlocked.Decrement(ref policyJobCount); }
        public bool IsExecutePolicyJob() { return policyJobCount > 0; }

        /// <summary>
        /// Runs only the first stage of a job and returns at once when the job is already locked.
        /// Only a job without an id is numbered and listed here; DoJob later sees it as locked with
        /// an id and does not add it again.
        /// </summary>
        public void Lock(Job item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item.IsLocked)
            {
                return;
            }
            bool createLog = string.IsNullOrEmpty(item.JobId);
            if (createLog)
            {
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(JobListener.jobs, ref lockTaken);

                    item.AssignJobNumber();
                    jobs.Add(item);
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(JobListener.jobs);
                    }
                }
            }
            if (item.ResourceEvents.Count > 0)
            {
                string additional = null;
                if (item.ActionInterval > 0 || item.ThreadCountLimit > 0)
                {
                    if (item.ThreadCountLimit > 0)
                    {
                        additional += string.Format(CultureInfo.CurrentCulture, "  thread limit:{0}", item.ThreadCountLimit.ToString());
                    }
                    if (item.ActionInterval > 0)
                    {
                        additional += string.Format(CultureInfo.CurrentCulture, "  execute interval:{0}sec", item.ActionInterval.ToString());
                        if (item.ActionIntervalDisableTime != null)
                        {
                            additional += string.Format(CultureInfo.CurrentCulture, " (limit:{0} {1})", item.ActionIntervalDisableTime.Value.ToLocalTime().ToLongDateString(), item.ActionIntervalDisableTime.Value.ToLocalTime().ToLongTimeString());
                        }
                    }
                }
                Logger(DLevel.INFO, string.Format(System.Globalization.CultureInfo.CurrentCulture, "[{0}] Sync:{1}{2}", item.JobId, item.IsSync.ToString(), additional));
                if (createLog)
                {
                    // writing management log
                    ManagementLog.JobStartLog(EventHistoryLevel.INFORMATIONAL, item.JobId, item.GetActionFrame().Length, additional);
                }
            }
            Logger(DLevel.INFO, string.Format("[{0}] First stage start!", item.JobId));
            try
            {
                // Any exception from the first stage is handled below and then always rethrown to
                // the caller.
                JobProceesor.Lock(item);
            }
            catch (Exception ee)
            {
                // A job called as parts with more than one frame and an existing id is rethrown
                // untouched. Its frames stay locked and it stays listed, as the existing comment
                // describes.
                if ((createLog == false) && (item.IsCalledParts) && (item.GetActionFrame().Length > 1))
                {
                    //
                    // Detect error in job from other module. 
                    // Unlock of job is performed by parent module and 
                    // information of is not remove in Joblist in join public method.
                    // 
                    throw;
                }

                //
                // Exception occurred when the process Lock.
                // Release the job request.
                //
                foreach (ActionFrame frame in item.GetActionFrame())
                {
                    if (frame.IsLocked)
                    {
                        //
                        // Unlock exec.
                        //
                        frame.Unlock();
                    }
                }
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(JobListener.jobs, ref lockTaken);

                    // List.Remove just returns false when the job is absent, so no Contains check
                    // is needed.
                    jobs.Remove(item);
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(JobListener.jobs);
                    }
                }
                // The failure entry is written only for a job that this call registered, which
                // matches the start entry it wrote.
                if (createLog)
                {
                    // writing error log
                    ManagementLog.JobFailedLog(EventHistoryLevel.INFORMATIONAL2, item.JobId, ee.Message);
                }
                // Rethrows with the original stack trace intact.
                throw;
            }
        }
    }
}
