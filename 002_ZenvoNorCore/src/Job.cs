/*
 * Builds a job from a set of resource events and requested actions, hands it to every registered
 * IJobListener to run, lock (suspend), continue or cancel, and numbers the job and its child
 * actions through ManagementLog. The constructor wraps each requested action in an ActionFrame
 * that shares one optional Escalation and one trap message. A job must receive its id from
 * AssignJobNumber before DoAction or LockAction will start a frame. Child ids come from a shared
 * counter, always taken under syncChildNumberBase. DoAction and LockAction store the job and the
 * current frame in CallContext, where CurrentJobID and RequestStatus read them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Threading;
using System.Diagnostics;
using System.Resources;
using System.Globalization;
using System.Runtime.Remoting.Messaging;
using System.Reflection;

using ZenvoNor.Model;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Core
{
    public class Job : ILogicalThreadAffinative, IJob
    {
        /// <summary>
        /// Copy of the events passed to the constructor, so later changes to the caller's array do
        /// not reach the job; index 0 supplies the trap message and the value passed to
        /// ManagementLog.AssignJobId.
        /// </summary>
        private List<EventBase> resourceEvents;

        public System.Collections.ObjectModel.ReadOnlyCollection<EventBase> ResourceEvents
        {
            get { return resourceEvents.AsReadOnly(); }
        }

        /// <summary>
        /// One ActionFrame per requested action, in request order; GetActionFrame locks on this
        /// list, and DoAction and LockAction only start frames that are in it.
        /// </summary>
        private List<ActionFrame> actions;

        private int threadCountLimit = 0;

        public int ThreadCountLimit
        {
            get { return threadCountLimit; }

            set
            {
                // The change is logged only once a job id exists, so assignments made before
                // AssignJobNumber are not traced.
                if (!String.IsNullOrEmpty(this.jobId))
                {
                    Logger(DLevel.Trace, String.Format(CultureInfo.CurrentCulture, "[{0}] set ThreadCountLimit = {1}",
                                     this.jobId, value.ToString()));
                }
                this.threadCountLimit = value;
            }
        }

        private int actionInterval = 0;

        public int ActionInterval
        {
            get { return actionInterval; }

            set
            {
                if (!String.IsNullOrEmpty(this.jobId))
                {
                    Logger(DLevel.Trace, String.Format(CultureInfo.CurrentCulture, "[{0}] set ActionInterval = {1}",
                                     this.jobId, value.ToString()));
                }
                this.actionInterval = value;
            }
        }


        private DateTime? actionIntervalDisableTime = null;

        public DateTime? ActionIntervalDisableTime
        {
            get { return actionIntervalDisableTime; }

            set
            {
                if (!String.IsNullOrEmpty(this.jobId))
                {
                    String vstr = "null";
                    if (value != null)
                    {
                        // Shown in local time in the log, while the stored value keeps whatever
                        // kind the caller supplied.
                        vstr = value.Value.ToLocalTime().ToLongDateString() + " " + value.Value.ToLocalTime().ToLongTimeString();
                    }
                    Logger(DLevel.Trace, String.Format(CultureInfo.CurrentCulture, "[{0}] set ActionIntervalDisableTime = {1}",
                                     this.jobId, vstr));
                }
                this.actionIntervalDisableTime = value;
            }
        }


        /// <summary>
        /// Set by each DoJob call; DoJob(ExecutionMode) always sets it to true.
        /// </summary>
        private bool isSync = false;

        public bool IsSync
        {
            get { return isSync; }
        }


        private bool isCanceled = false;

        public bool IsCanceled
        {
            get
            {
                return isCanceled;
            }

            // Cancellation is one-way: any assignment, false included, leaves the flag true.
            // Continue checks it before resuming.
            set
            {
                if (this.isCanceled == false)
                {
                    this.isCanceled = true;
                }
            }
        }


        public bool IsInterrupt
        {
            get;
            set;
        }


        public enum ExecutionMode
        {
            Return1stStageResult
        }

        /// <summary>
        /// Creates the shared log on first use; if that fails the message is dropped, and a
        /// PvmLogException from writing is swallowed, so logging never raises that exception to
        /// callers.
        /// </summary>
        internal static void Logger(DLevel level, string msg)
        {
            if (initLog() == false)
            {
                return;
            }
            string METHOD_NAME = logger.GetMethodName(2);
            try
            {
                logger.PutDebugLog(METHOD_NAME, level, true, msg);
            }
            catch (PvmLogException)
            { }
        }


        /// <summary>
        /// Logger にオブジェクトを登録
        /// </summary>
        /// <returns>初期化結果</returns>
        private static bool initLog()
        {
            // Leaving the logger null after a failed construction means the next Logger call tries
            // to create it again.
            if (logger != null)
            {
                return true;
            }
            try
            {
                logger = new DebugLog(null, ProcID.ActionJob1, "ActionJob%d.log", null);
            }
            catch (PvmLogException)
            {
                return false;
            }
            return true;
        }


        /// <summary>ログオブジェクト</summary>
        private static DebugLog logger;

        private Escalation report;


        /// <summary>
        /// Either argument being null throws before any state is built; an empty resources array is
        /// allowed but then no Escalation can be created.
        /// </summary>
        public Job(EventBase[] resources, params ActionOrder[] requestActions)

        {
            if (resources == null)
            {
                throw new ArgumentNullException("resources");
            }
            if (requestActions == null)
            {
                throw new ArgumentNullException("RequestActions");
            }

            this.resourceEvents = new List<EventBase>();
            this.resourceEvents.AddRange(resources);

            this.actions = new List<ActionFrame>();
            string trapMessage = "";

            // Finds the first Escalation action, but only builds the Escalation when the first
            // resource is a ResourceEvent, whose messages become the trap text for every frame. A
            // later PvmReport or PvmReportEventlog action picks one report mode and ends the scan.
            // Example: [Escalation, PvmReport, X] builds the report at index 0 and sets
            // SetPvmReport at index 1. A report action seen before any report exists is ignored.
            foreach (var routine in requestActions)
            {
                if ((routine.Type == PolicyActionType.Escalation) && (report == null))
                {
                    Logger(DLevel.Trace, "Escalation! : " + routine.Description);
                    ResourceEvent re = (this.resourceEvents.Count > 0) ? this.resourceEvents[0] as ResourceEvent : null;
                    if (re != null)
                    {
                        trapMessage = re.Detail.Messages;
                        report = new Escalation(routine.Action, routine.Parameters, this.resourceEvents.AsReadOnly(), trapMessage);
                    }
                }

                if ((routine.Action == "PvmReport") && (report != null))
                {
                    report.SetPvmReport = true;
                    report.SetPvmReportEventlog = false;
                    break;
                }

                if ((routine.Action == "PvmReportEventlog") && (report != null))
                {
                    report.SetPvmReport = false;
                    report.SetPvmReportEventlog = true;
                    break;
                }
            }

            // Every requested action gets a frame, including the Escalation and report actions;
            // report may still be null here, and trapMessage may still be empty.
            foreach (var routine in requestActions)
            {
                ActionFrame action = new ActionFrame(routine, trapMessage, this, report);
                this.actions.Add(action);
            }

            // A new job starts unlocked, and SuspendTime of DateTime.MinValue means "not
            // suspended"; Continue resets it back to this value.
            this.IsLocked = false;
            this.SuspendTime = DateTime.MinValue;
        }


        /// <summary>
        /// Guards childNumberBase so two callers never get the same child number.
        /// </summary>
        object syncChildNumberBase = new object();

        public ActionFrame[] GetActionFrame()
        {
            lock (this.actions)
            {
                // Returns a snapshot copy, so callers can iterate it while frames are added or
                // read elsewhere.
                return this.actions.ToArray();
            }
        }


        /// <summary>
        /// JobManagerに登録してあるJob一覧の取得
        /// </summary>
        public static IEnumerable<Job> JobList
        {
            // Lazy iterator: the listener registry is read only when enumeration starts, and
            // listeners that are not IJobListener are skipped.
            get
            {
                IEventListener[] listeners = ListenerRegistry.GetInstance(typeof(IJobListener)).Listeners();
                foreach (var lsnr in listeners)
                {
                    IJobListener jlisner = lsnr as IJobListener;
                    if (jlisner == null)
                    {
                        continue;
                    }
                    foreach (var job in jlisner.GetJobList())
                    {
                        yield return job;
                    }
                }
            }
        }

        private string jobId = null;

        public string JobId
        {
            get
            {
                return this.jobId;
            }
            set
            {
                this.jobId = value;
            }
        }


        public bool IsCalledParts
        {
            get;
            set;
        }


        /// <summary>
        /// Assigns the id at most once. A non-null id returns at once, and no id is assigned unless
        /// the assembly that called this method declares at least one type implementing
        /// IJobListener.
        /// </summary>
        public void AssignJobNumber()
        {
            if (this.jobId != null)
            {
                return;
            }

            //  呼び出し先のアセンブリを特定
            Assembly assm = Assembly.GetCallingAssembly();

            //  IJobListenerを検索。一つも見つからなければ何もしない。
            bool found = false;
            foreach (var typ in assm.GetTypes())
            {
                foreach (var typinf in typ.GetInterfaces())
                {
                    if (typinf == typeof(IJobListener))
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            if (found == false)
            {
                return;
            }

            {
                {
                    Object action = null;
                    if (this.resourceEvents.Count > 0)
                    {
                        action = this.resourceEvents[0];
                    }

                    // The first resource event is passed when there is one, otherwise null.
                    this.jobId = ManagementLog.AssignJobId(action);
                }
            }
        }
        /// <summary>
        /// Next child number; each allocation uses the current value and then increments, so the
        /// first child gets 0 and the next 1.
        /// </summary>
        private int childNumberBase = 0;


        /// <summary>
        /// Runs one frame of this job under a fresh child id. A frame that already carries a
        /// non-empty JobId runs again under that id with no other checks and without setting
        /// CallContext.
        /// </summary>
        public void DoAction(ActionFrame action)
        {
            if (!String.IsNullOrEmpty(action.JobId))
            {
                action.DoAction(action.JobId);
                return;
            }

            // Without a job id from AssignJobNumber, frames from another job, and frames whose
            // JobId is an empty string, all return without running anything.
            if (this.jobId == null)
            {
                return;
            }
            if (this.actions.Contains(action) == false)
            {
                return;
            }
            if (action.JobId != null)
            {
                return;
            }


            //  呼び出し先のアセンブリを特定
            Assembly assm = Assembly.GetCallingAssembly();

            //  IJobListenerを検索。一つも見つからなければ何もしない。
            bool found = false;
            foreach (var typ in assm.GetTypes())
            {
                foreach (var typinf in typ.GetInterfaces())
                {
                    if (typinf == typeof(IJobListener))
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            if (found == false)
            {
                return;
            }

            {
                String childJobId;
                lock (this.syncChildNumberBase)
                {
                    childJobId = ManagementLog.AssignChildJobId(this.jobId, this.childNumberBase++);
                }
                // These CallContext slots must be set before the frame runs, because CurrentJobID
                // and RequestStatus read "action" from here while it executes.
                CallContext.SetData("Job", this);
                CallContext.SetData("action", action);
                action.DoAction(childJobId);
            }

        }

        /// <summary>
        /// Allocates a child id for an action started from inside another action and logs it
        /// against the caller's child id, with no checks on the job id.
        /// </summary>
        internal string AssignChildActionInAction(string callerChildJobId, string actionName, string summary)
        {
            String childJobId;
            lock (this.syncChildNumberBase)
            {
                childJobId = ManagementLog.AssignChildJobId(this.jobId, this.childNumberBase++);
            }
            // childNumberBase is read here outside the lock, so the log shows the counter after
            // this increment, e.g. 1 when the id was allocated with 0, unless another thread has
            // advanced it in between.
            Logger(DLevel.Trace, String.Format(CultureInfo.CurrentCulture,
              "[{0}]({1}) add action [{2}]={3} ({4})", callerChildJobId, this.childNumberBase, childJobId, actionName, summary));
            return childJobId;
        }

        /// <summary>
        /// Hands the job to each registered IJobListener in registry order. Only an empty registry
        /// throws; a registry holding no IJobListener does nothing.
        /// </summary>
        public void DoJob(bool isSync)
        {
            this.isSync = isSync;

            IEventListener[] listeners = ListenerRegistry.GetInstance(typeof(IJobListener)).Listeners();
            if (listeners.Length == 0)
            {
                throw new ApplicationException(ZenvoNor.Core.Resource.NoModulePerformsJob);
            }
            foreach (var lsnr in listeners)
            {
                IJobListener lisner = lsnr as IJobListener;
                if (lisner != null)
                {
                    lisner.DoJob(this);
                    Logger(DLevel.Info, "done JobId : " + this.JobId);
                }
            }
        }

        /// <summary>
        /// 遅延アクション用に追加
        /// </summary>
        public void DoJob(ExecutionMode mode)
        {
            // Instead of running the job, locks it with each IJobListener and records the suspend
            // time in UTC; Continue later requires IsLocked to be true.
            this.isSync = true;

            IEventListener[] listeners = ListenerRegistry.GetInstance(typeof(IJobListener)).Listeners();
            if (listeners.Length == 0)
            {
                throw new ApplicationException(ZenvoNor.Core.Resource.NoModulePerformsJob);
            }
            foreach (var lsnr in listeners)
            {
                IJobListener lisner = lsnr as IJobListener;
                if (lisner != null)
                {
                    lisner.Lock(this);
                    this.IsLocked = true;
                    this.SuspendTime = DateTime.UtcNow;

                    Logger(DLevel.Info, "done JobId : " + this.JobId);
                }
            }
        }

        public void Continue(bool isSync)
        {
            // Locks on the job so the locked and canceled checks and the SuspendTime reset happen
            // as one step against other callers that lock the job.
            lock (this)
            {
                if (this.IsLocked == false)
                {
                    Logger(DLevel.Error, "Because the lock processing is not executed, it is not possible to continue.");
                    throw new ApplicationException("Because the lock processing is not executed, it is not possible to continue.");
                }
                else if (this.IsCanceled)
                {
                    Logger(DLevel.Warn, "Job is Canceled.");
                    throw new ZenvoNor.ActionSequence.CancelActionException();
                }
                this.SuspendTime = DateTime.MinValue;
            }
            // Runs outside the lock, so listeners are not called while the job is locked; IsLocked
            // stays true after this.
            DoJob(isSync);
        }

        /// <summary>
        /// Asks each IJobListener to cancel the job; IsCanceled itself is not set here.
        /// </summary>
        public void Cancel()
        {
            IEventListener[] listeners = ListenerRegistry.GetInstance(typeof(IJobListener)).Listeners();
            if (listeners.Length == 0)
            {
                throw new ApplicationException(ZenvoNor.Core.Resource.NoModulePerformsJob);
            }
            foreach (var lsnr in listeners)
            {
                IJobListener lisner = lsnr as IJobListener;
                if (lisner != null)
                {
                    lisner.CancelJob(this);
                    Logger(DLevel.Info, "Canceled JobId : " + this.JobId);
                }
            }
        }

        /// <summary>
        /// Locks one frame under a child id, following the same guards as DoAction. Already-locked
        /// frames return at once.
        /// </summary>
        public void LockAction(ActionFrame action)
        {
            if (action.IsLocked)
            {
                return;
            }
            // Only when IsCalledParts is set does a frame with an existing id lock again under
            // that id; this path also stores the job and frame in CallContext.
            if (this.IsCalledParts && !String.IsNullOrEmpty(action.JobId))
            {
                CallContext.SetData("Job", this);
                CallContext.SetData("action", action);
                action.Lock(action.JobId);
                return;
            }

            if (this.jobId == null)
            {
                return;
            }
            if (this.actions.Contains(action) == false)
            {
                return;
            }
            if (action.JobId != null)
            {
                return;
            }

            //  呼び出し先のアセンブリを特定
            Assembly assm = Assembly.GetCallingAssembly();

            //  IJobListenerを検索。一つも見つからなければ何もしない。
            bool found = false;
            foreach (var typ in assm.GetTypes())
            {
                foreach (var typinf in typ.GetInterfaces())
                {
                    if (typinf == typeof(IJobListener))
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            if (found == false)
            {
                return;
            }

            {
                {
                    String childJobId;
                    {
                        // This path locks on typeof(Job) and on syncChildNumberBase, as AssignChildJobId
                        // does, so these increments of childNumberBase are serialized against DoAction
                        // and AssignChildActionInAction.
                        lock (typeof(Job))
                        {
                            lock (this.syncChildNumberBase)
                            {
                                childJobId = ManagementLog.AssignChildJobId(this.jobId, this.childNumberBase++);
                            }
                        }
                    }
                    // As in DoAction, the job and frame go into CallContext before the frame is
                    // locked.
                    CallContext.SetData("Job", this);
                    CallContext.SetData("action", action);
                    action.Lock(childJobId);
                }
            }
        }

        /// <summary>
        /// ジョブのロック状態の取得、設定
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// ジョブを中断した時刻を取得
        /// </summary>
        public DateTime SuspendTime { get; private set; }


        public string CurrentJobID
        {
            get
            {
                // Returns the running frame's id when called inside DoAction or LockAction,
                // otherwise the job's own id.
                ActionFrame action = CallContext.GetData("action") as ActionFrame;
                if (action == null)
                {
                    return this.jobId;
                }
                return action.JobId;
            }
        }

        public RequestType RequestStatus
        {
            get
            {
                // Busy is the answer whenever there is no current frame or its action has no
                // DescriptionAttribute.
                RequestType stat = RequestType.Busy;
                ActionFrame action = CallContext.GetData("action") as ActionFrame;
                if (action == null)
                {
                    return stat;
                }

                DescriptionAttribute methAtr = ActionOrder.GetMethodAttribute(action.Action.Action);
                if (methAtr == null)
                {
                    return stat;
                }
                return methAtr.RequestStatus;
            }
        }


        /// <summary>
        /// 子JobIdの登録（ActionJob, jobId, childNumberBaseを利用して、番号を連番で発行）
        /// 関数と結果とを関連付ける
        /// </summary>
        /// <param name="asname">登録するaction名</param>
        /// <param name="description">登録する エラー番号</param>
        /// <returns>子JobId</returns>
        public string AssignChildJobId(string asname, string description)
        {
            String childJobId;
            {
                lock (typeof(Job))
                {
                    lock (this.syncChildNumberBase)
                    {
                        childJobId = ManagementLog.AssignChildJobId(this.jobId, this.childNumberBase++);
                    }
                    // EventHistory で EventAction 更新
                    EventAction eventAction = new EventAction();
                    eventAction.ActionName = asname;
                    eventAction.JobNumber = childJobId;
                    eventAction.Summary = description;
                    // StartDate and UpdateDate get the same UTC instant, so a new entry shows no
                    // update yet.
                    eventAction.StartDate = DateTime.UtcNow;
                    eventAction.UpdateDate = eventAction.StartDate;
                    ManagementLog.ActionStartLog(EventHistoryLevel.Notice, childJobId, eventAction);
                }
            }
            return childJobId;
        }
    }
}
