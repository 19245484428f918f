/*
 * Tracks one Hyper-V WMI job, identified by a path inside a management scope, so callers can poll
 * it, wait for it, cancel it or inspect it. Each query opens a fresh ManagementObject on the job
 * path and reads its job-state property. Check caches that value in state, and WaitForCompleted
 * and GetJobState return it afterwards. Check treats Completed, CompletedWithErrors,
 * CompletedWithWarnings and Terminated as finished and every other value as still running.
 * WaitForCompleted loops on Check with sleeps in between. CancelJob asks Hyper-V to terminate an
 * unfinished job, and the error getters read the job's error properties directly.
 */
using System;
using System.Management;
using System.Threading;

using Microsoft.Win32.SafeHandles;
namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// HyperV Job Operation Class
    /// </summary>
    internal class HyperVJob : HyperVWMIBase, IWatcherHelper
    {
        /// <summary>
        /// Path of the job object. Every WMI read reopens it, so nothing about the job is held open
        /// between calls.
        /// </summary>
        private ManagementPath jobpath;
        private ManagementScope scope;
        /// <summary>
        /// Last job state read by SetJobState. Only Check and GetJobState refresh it; CancelJob
        /// does not.
        /// </summary>
        private ushort state;
        /// <summary>
        /// Managed thread id of the thread that built this object, used only to tag the trace
        /// output in Check.
        /// </summary>
        private int id;

        internal ushort State { get { return state; } }
        /// <summary>
        /// Registry value name for the polling interval, in milliseconds, used by WaitForCompleted.
        /// defaultSleepSpan applies when the value is absent.
        /// </summary>
        private static readonly string KEY_SLEEPSPAN = "JobCompleteCheckmsecInterval";
        private static readonly int defaultSleepSpan = 1000;
        /// <summary>
        /// RequestedState value that CancelJob sends to ask for termination.
        /// </summary>
        private const ushort REQUESTED_STATE_TERMINATE = 4;

        internal HyperVJob(ManagementPath jobpath, ManagementScope scope)
        {
            this.jobpath = jobpath;
            this.scope = scope;
            this.id = Thread.CurrentThread.ManagedThreadId;
        }
        internal HyperVJob(string jobpath, ManagementScope scope)
        {
            this.jobpath = new ManagementPath(jobpath);
            this.scope = scope;
            this.id = Thread.CurrentThread.ManagedThreadId;
        }

        #region Implementation of IWatcherHelper
        // Get Return Value of the Job.(public for the Service State Monitor.)
        // Return:true  The job state completed.
        //       :false The job state is still processing.
        public bool Check()
        {
            // Refreshes state from WMI, so each call costs one object read.
            this.SetJobState();
            Trace.Log("{0} ({1:x})", state, id);
            switch (state)
            {
                case Win32JobState.Completed:
                case Win32JobState.CompletedWithErrors:
                case Win32JobState.CompletedWithWarnings:
                case Win32JobState.Terminated:
                    return true;
                case Win32JobState.Running:
                default:
                    return false;
            }
        }
        #endregion
        /// <summary>
        /// A timeout of zero means wait with no limit.
        /// </summary>
        internal ushort WaitForCompleted()
        {
            return WaitForCompleted(0);
        }
        internal ushort WaitForCompleted(int Timeout)
        {
            bool useTimeout = false;
            // The interval between polls is read once per wait.
            int sleepSpan = (int)registry.GetRegistryValue(KEY_SLEEPSPAN, defaultSleepSpan);
            if (Timeout == 0)
            {
                useTimeout = false;
            }
            else
            {
                useTimeout = true;
                Trace.Log("Wait Time: {0}", Timeout);
            }
            // Trace with a 2500 ms timeout, a 1000 ms interval and a job that never ends: it
            // sleeps 1000, then 1000, then 500, leaving Timeout at 0, and the next unfinished
            // check throws TimeoutException. A negative Timeout throws on the first unfinished
            // check without sleeping.
            while (!this.Check())
            {
                int sleep = -1;
                if (useTimeout)
                {
                    if (Timeout > sleepSpan)
                    {
                        sleep = sleepSpan;
                        Timeout = Timeout - sleepSpan;
                    }
                    else if (Timeout > 0)
                    {
                        sleep = Timeout;
                        Timeout = 0;
                    }
                    else
                    {
                        Logger.Debug.Log("Timeout occurred.");
                        throw new TimeoutException(Resources.MSG_TIMEOUT);
                    }
                }
                else
                {
                    sleep = sleepSpan;
                }
                Thread.Sleep(sleep);
            }
            // The state cached by the last Check, which is one of the four finished values.
            return state;
        }
        internal ushort GetJobState()
        {
            SetJobState();
            return state;
        }
        private void SetJobState()
        {
            using (ManagementObject wmiobj = new ManagementObject(this.scope, jobpath, null))
            {
                state = (ushort)wmiobj[PROPERTY_JOB_STATE];
            }
        }
        /// <summary>
        /// Returns 0 without sending any request when the job is already finished. Otherwise
        /// returns the return value of the state-change request.
        /// </summary>
        internal uint CancelJob()
        {
            using (ManagementObject wmiobj = new ManagementObject(this.scope, jobpath, null))
            {
                // Reads the state directly and leaves the cached state untouched.
                switch ((ushort)wmiobj[PROPERTY_JOB_STATE])
                {
                    case Win32JobState.Completed:
                    case Win32JobState.CompletedWithErrors:
                    case Win32JobState.CompletedWithWarnings:
                    case Win32JobState.Terminated:
                        return 0;
                    case Win32JobState.Running:
                    default:
                        // The delegate fills the input parameters of the state-change method with
                        // the terminate request before the call.
                        using (ManagementBaseObject outParams = InvokeMethod(wmiobj, METHOD_REQUEST_STATE_CHANGE, delegate(ManagementBaseObject inParams)
                        {
                            inParams["RequestedState"] = REQUESTED_STATE_TERMINATE;
                            return;
                        }))
                        {
                            uint result = Convert.ToUInt32(outParams[ARGUMENT_RETURN_VALUE]);
                            Logger.Debug.Log("Result of Cancel Request to Hyper-V: {0}", result);
                            return result;
                        }
                }
            }
        }
        /// <summary>
        /// The error description of the job
        /// </summary>
        /// <returns>The error description</returns>
        internal string GetErrorSummaryDescription()
        {
            using (ManagementObject wmiobj = new ManagementObject(this.scope, jobpath, null))
            {
                return (string)wmiobj[PROPERTY_ERROR_SUMMARY_DESCRIPTION];
            }
        }
        /// <summary>
        /// Detail information about the error.
        /// </summary>
        /// <returns>The error description</returns>
        internal string GetErrorDescription()
        {
            using (ManagementObject wmiobj = new ManagementObject(this.scope, jobpath, null))
            {
                return (string)wmiobj[PROPERTY_ERROR_DESCRIPTION];
            }
        }
        /// <summary>
        /// The error code.
        /// </summary>
        /// <returns>The error code</returns>
        internal ushort GetErrorCode()
        {
            using (ManagementObject wmiobj = new ManagementObject(this.scope, jobpath, null))
            {
                return (ushort)wmiobj[PROPERTY_ERROR_CODE];
            }
        }
    }

    /// <summary>
    /// The JobState values of a Hyper-V job (CIM_ConcreteJob) that the job checks tell apart. A job
    /// that ends in error is in state Exception, one killed before its end in state Killed: both
    /// are finished, like Completed and Terminated.
    /// </summary>
    internal static class Win32JobState
    {
        internal const ushort Running = HyperVWMIBase.JOB_STATE_RUNNING;
        internal const ushort Completed = HyperVWMIBase.JOB_STATE_COMPLETED;
        internal const ushort Terminated = HyperVWMIBase.JOB_STATE_TERMINATED;
        internal const ushort CompletedWithWarnings = HyperVWMIBase.JOB_STATE_KILLED;
        internal const ushort CompletedWithErrors = HyperVWMIBase.JOB_STATE_EXCEPTION;
    }
}
