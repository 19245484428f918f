/*
 * Runs an IWatcher as an activity. Execute hands the watcher a fresh auto-reset handle, starts it,
 * blocks until the handle is signaled, and then maps the watcher's state to a result. Cancel is
 * passed on to the watcher as an abort.
 */
using System.Threading;
using ZenvoNor.ActionSequence;
using ZenvoNor.Provider;
using System;

namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    public class WaitActivity : Activity
    {
        private IWatcher watcher;
        private string description;

        public WaitActivity(IWatcher watcher, string description)
        {
            this.watcher = watcher;
            // A null or empty description falls back to the resource text, which is used in every
            // status message.
            this.description = (string.IsNullOrEmpty(description)) ? 
                Resource.WaitActivity_Description : description;
        }

        #region Activity members

        public override ActivityResult Execute()
        {
            EngineLogger.Trace1.Log("called : Id = " + this.Id);
            this.Status = string.Format(Resource.WaitActivity_Start, description);

            // Assigned before Start so the handle is in place when the watcher runs; WaitOne below
            // has no timeout, so Execute returns only once the handle is signaled.
            watcher.WaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);

            watcher.Start();
            watcher.WaitHandle.WaitOne();
            watcher.WaitHandle.Close();

            // Abort is checked first, so an aborted watcher gives cancel even if it also holds an
            // exception.
            if (watcher.Aborted)
            {
                this.Status = string.Format(Resource.WaitActivity_Canceled, description);
                return ActivityResult.cancel;
            }
            if (watcher.Exception != null)
            {
                this.exception = watcher.Exception;
                this.Status = string.Format(Resource.WaitActivity_Failed, description, watcher.Exception.Message);
                return ActivityResult.failure;
            }
            this.Status = string.Format(Resource.WaitActivity_Finished, description);
            return ActivityResult.success;
        }

        /// <summary>
        /// 中止
        /// </summary>
        public override void Cancel()
        {
            // Execute reports cancel once its wait returns with Aborted set.
            if (watcher != null) watcher.Abort();
        }

        #endregion

        #region NickName

        public override string NickName
        {
            get { return "wait"; }
        }

        #endregion
    }
}
