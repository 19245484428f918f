/*
 * Runs a set of child activities as one activity. Schedule adds each child once and subscribes
 * OnChildEnd. Execute starts the children with no dependencies and blocks until OnChildEnd has
 * moved every child from the pending list to the finished list, folding each child's result into
 * the workflow's own. Lock acquires every child's lock with retries, while Unlock, Cancel, Refresh
 * and Cleanup fan out to the children and log per-child errors so one child cannot stop the rest.
 * A single lock object guards the lists against callbacks from ending children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZenvoNor.ActionSequence;
using System.Diagnostics;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    public class Workflow : Activity
    {
        /// <summary>
        /// Seconds between lock passes in Lock.
        /// </summary>
        private const int sleepDuration = 3;

        // for lock
        private object lockObject = new object();
        /// <summary>
        /// Seconds Lock may keep retrying before it gives up with TimeoutException.
        /// </summary>
        private int waitOfLock = Settings.Default.WaitOfLock;

        private List<Activity> activities = new List<Activity>();
        private List<Activity> done = new List<Activity>();
        private ActivityResult myResult;
        /// <summary>
        /// Signaled by OnChildEnd when the pending list becomes empty; Execute waits on it.
        /// </summary>
        private AutoResetEvent waitHandle = new AutoResetEvent(false);

        #region accesser
        public List<Activity> Activities
        {
            get {return activities;}
        }
        public List<Activity> FinishedActivities
        {
            get {return done;}
        }
        public bool IsNotEmpty
        {
            get {return activities.Count != 0;}
        }
        #endregion

        public void Schedule(Activity activity)
        {
            // A child already scheduled is ignored, so its OnEnd handler is not subscribed twice.
            if (activities.Contains(activity)) return;

            activities.Add(activity);
            activity.OnEnd += new NotifyDelegate(OnChildEnd);
            SetReportingEvent(activity);
        }

        public override void Init(string jobId, int stage)
        {
            lock (lockObject)
            {
                base.Init(jobId, stage);
                foreach (Activity activity in activities)
                {
                    activity.Init(jobId, stage);
                }
            }
        }

        #region execution

        public override ActivityResult Execute()
        {
            // With no children, nothing would ever signal the handle, so this returns at once.
            if (activities.Count == 0) return ActivityResult.success;

            // Reset before any child starts, so UpdateMyResult folds results in starting from
            // success.
            myResult = ActivityResult.success;
            // OnChildEnd takes the same lock, so a child that ends while this loop runs cannot
            // remove entries from the list being walked.
            lock (lockObject)
            {
                foreach (Activity activity in activities)
                {
                    if (activity.DependencyCount == 0) activity.Start();
                }
            }
            if (!waitHandle.WaitOne()) myResult = ActivityResult.failure;
            // 既存機能とあわせ
            this.Progress = 100;
            return myResult;
        }
        #endregion

        #region lock/unlock
        public override void Lock()
        {
            List<Activity> targets = new List<Activity>();
            DateTime now = DateTime.Now;
            bool notFirst;
            lock (lockObject)
            {
                notFirst = false;
                // Each pass tries every child not yet locked; a lock or reserve conflict just
                // leaves that child for the next pass 3 seconds later. Example: with WaitOfLock 30
                // and quick lock calls, passes begin near 0, 3, and so on up to 30 seconds, and
                // the check fails at the pass near 33.
                while (!CancelFlag)
                {
                    // タイムアウトチェック
                    if ((DateTime.Now - now).TotalSeconds > waitOfLock)
                    {
                        // Locks already taken in this call are released before the timeout is
                        // thrown.
                        targets.ForEach(Workflow.Unlock);
                        EngineLogger.Trace1.Log("timeout");
                        throw new TimeoutException();
                    }
                    foreach (var activity in activities)
                    {
                        if (targets.Contains(activity)) continue;

                        try
                        {
                            // A child marked SkipLock counts as locked without any call, so it
                            // never blocks the loop.
                            if (!activity.SkipLock) activity.Lock();
                            targets.Add(activity);
                            EngineLogger.Trace5.Log("locked : {0}", activity.ToString());
                        }
                        catch (LockResourceException)
                        {
                            // notFirst limits conflict messages to the first pass.
                            if (!notFirst) EngineLogger.Trace5.Log("the target of this activity is already locked by other parts : {0}", activity.ToString());
                            continue;
                        }
                        catch (ReserveResourceException)
                        {
                            if (!notFirst) EngineLogger.Trace5.Log("the target of this activity is reserved by other parts : {0}", activity.ToString());
                            continue;
                        }
                        catch
                        {
                            // 致命的なロック不能は知らせる
                            targets.ForEach(Workflow.Unlock);
                            throw;
                        }
                    }
                    // Every child, locked or skipped, is now in targets, so the loop ends.
                    if (activities.Count == targets.Count) break;

                    notFirst = true;
                    Thread.Sleep(sleepDuration * 1000);
                }
            }
        }

        public override void Unlock()
        {
            lock (lockObject)
            {
                // Both pending and finished children are released, since a child locked earlier
                // may have moved to done by now.
                activities.ForEach(Workflow.Unlock);
                done.ForEach(Workflow.Unlock);
            }
        }

        private static void Unlock(Activity activity)
        {
            try
            {
                if (!activity.SkipLock) activity.Unlock();
            }
            catch (Exception e)
            {
                EngineLogger.Trace1.Log(e.ToString());
            }

        }
        #endregion

        public void Refresh()
        {
            Refresh(new Dictionary<Guid, Object>());
        }

        public override void Refresh(Dictionary<Guid, Object> reliable)
        {
            Dictionary<Guid, Object> all;
            lock (lockObject)
            {
                // One dictionary is passed to every child, so entries one child adds are seen by
                // the children after it.
                all = (reliable == null) ? new Dictionary<Guid, Object>() : reliable;
                foreach (var activity in activities)
                {
                    activity.Refresh(all);
                }
            }
        }

        public override void Cancel()
        {
            base.Cancel();
            lock (lockObject)
            {
                activities.ForEach(Workflow.Cancel);
            }
        }

        private static void Cancel(Activity activity)
        {
            try
            {
                activity.Cancel();
            }
            catch (Exception e)
            {
                EngineLogger.Trace1.Log(e.ToString());
            }
        }

        #region class methods
        private void OnChildEnd(Activity activity)
        {
            lock (lockObject)
            {
                UpdateMyResult(activity);
                // Moving the child to done keeps it reachable for Unlock and Cleanup after it
                // ends.
                activities.Remove(activity);
                done.Add(activity);
                if (activities.Count == 0) waitHandle.Set();
            }
        }

        private void UpdateMyResult(Activity activity)
        {
            // Example: a cancelled child turns success into cancel. A later failed critical child
            // turns that into failure and stores its exception. A failed non-critical child
            // changes nothing, and once failure is set, a cancel no longer overrides it.
            if (myResult != ActivityResult.failure &&
                activity.Result == ActivityResult.cancel)
            {
                myResult = ActivityResult.cancel;
            }
            if (!activity.IsCritical) return;
            if (activity.Result == ActivityResult.failure)
            {
                myResult = ActivityResult.failure;
                this.exception = activity.Exception;
            }
        }

        public override string ToString()
        {
            string s = "(" + base.ToString();
            foreach (Activity a in activities) s += "\n    " + a.ToString();
            return s + ")";
        }

        public override string NickName
        {
            get { return "wf"; }
        }

        public void Show()
        {
            System.Console.WriteLine(this.ToString());
            this.ShowDependency();
        }

        public override void ShowDependency()
        {
            base.ShowDependency();
            foreach (Activity a in activities)
            {
                a.ShowDependency();
                if (a.IsCritical) System.Console.WriteLine(a.Id + " is final for " + this.Id);
            }
        }

        #endregion

        #region cleanup
        public override void Cleanup()
        {
            base.Cleanup();
            activities.ForEach(Workflow.Cleanup);
            done.ForEach(Workflow.Cleanup);
            waitHandle.Close();
        }

        public static void Cleanup(Activity activity)
        {
            try
            {
                activity.Cleanup();
            }
            catch (Exception e)
            {
                EngineLogger.Trace1.Log(e.ToString());
            }

        }
        #endregion
    }
}
