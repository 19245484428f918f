/*
 * Runs and tracks one policy action for its owning Job. DoAction picks a path by action type: it
 * starts a hardware action sequence, sends an escalation report, or sleeps for a dummy wait, and
 * it records start, phase, progress, cancel and end in this frame's fields and in ManagementLog. A
 * sequence runs through an ActionSequenceExecution whose events (progress, descriptions,
 * per-machine start, progress and completion, abort, completion) call back into the private
 * handlers here, which update the phase list and write logs and escalation reports. A run can be
 * acquired in two stages: Lock creates and locks the execution and sets IsLocked, after which
 * DoAction only invokes it, and Unlock releases it and marks the frame resulted. Otherwise
 * DoActionSequence retries the lock once a second, ignoring progress events meanwhile, until it
 * succeeds or the frame is canceled. When the owner job's IsCalledParts is true, the start,
 * cancel, completion and failure log entries written here are skipped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Action frame
    /// </summary>
    public class ActionFrame : IDisposable, System.Runtime.Remoting.Messaging.ILogicalThreadAffinative, IActionFrame
    {
        /// <summary>
        /// Policy action this frame runs. Its Type picks the branch in DoAction and its Parameters
        /// feed the argument dictionaries. The object is also the monitor for the lock statements
        /// that serialize ManagementLog writes between the caller and the execution's event
        /// handlers.
        /// </summary>
        private ActionOrder action;                     // Action

        /// <summary>
        /// Job id used in logs and reports. DoAction and Lock fill it only while it is still null,
        /// so the first id given wins. The JobId setter overwrites it without that check.
        /// </summary>
        private string jobId;       

        #region actionInfomation
        
        /// <summary>
        /// Goes from false to true in DoAction or Lock; the Started setter can only raise it, never
        /// clear it.
        /// </summary>
        private bool started;               // boolean whether is started action
        /// <summary>
        /// Set only by Dispose, and only when the frame was never started, resulted or canceled.
        /// </summary>
        private bool stopped;               // boolean whether is stoped action
        /// <summary>
        /// Once true on a started frame, DoAction returns at once, and CancelAction does nothing if
        /// a job id is set; set at the end of DoAction and by Unlock.
        /// </summary>
        private bool resulted;              // boolean whether is resulted action
        /// <summary>
        /// Set by CancelAction or the Canceled setter; checked before an action runs and on each
        /// lock retry in DoActionSequence.
        /// </summary>
        private bool canceled;              // boolean whether is canceled action
        /// <summary>
        /// Raised when the PvmReportMail escalation leaves warning messages or a sequence sends an
        /// ERROR, WARN or CONFIRM_WARN description; actionComplete then writes a warning log
        /// instead of a completion log.
        /// </summary>
        private bool isOccurredWarning;     // boolean whether occurred warn

        /// <summary>
        /// Latest phase text: "job start" at start, then each description passed through the
        /// three-argument phaseListAdd.
        /// </summary>
        private string phase;               // phase@MachineStatus
        /// <summary>
        /// 0 at start, 100 at the end of DoAction, and the sequence's TotalProgress in between.
        /// </summary>
        private int progress;               // progress rate
        private DateTime makeTime;          // maked action time
        private DateTime startTime;         // start action time
        private DateTime cancelTime;        // cancel action time
        private DateTime endTime;           // end action time

        /// <summary>
        /// True while DoActionSequence keeps failing to get the lock; ProgressChanged ignores
        /// events then and DescriptionChanged drops repeated descriptions. Cleared once the lock is
        /// held and by the Completed and Aborted handlers.
        /// </summary>
        private bool isHold = false;

        /// <summary>
        /// Each entry is a string array: one element for markers such as "job start", "job cancel"
        /// or "job end", two for an "Exception!" entry with its message, three for description,
        /// phase and progress text.
        /// </summary>
        private List<string[]> phaseList = new List<string[]>();            // phase list
        /// <summary>
        /// UTC time at which each phaseList index was appended, keyed by that index.
        /// </summary>
        private Dictionary<int, DateTime> phaseTime = new Dictionary<int, DateTime>();

        /// <summary>
        /// Failure of the run; a CancelActionException here marks a cancel rather than an error in
        /// logs and reports.
        /// </summary>
        private Exception happenedException;                                // store inner exception , if happend exception

        /// <summary>
        /// Failure thrown by Lock, kept apart from the run's own exception.
        /// </summary>
        private Exception happenedExceptionFrom1stStage;

        /// <summary>
        /// Descriptions already seen by DescriptionChanged, guarded by locking the list itself;
        /// repeats are dropped only while the frame is on hold.
        /// </summary>
        private List<string> receivedDescriptionList = new List<string>();
        /// <summary>
        /// get action
        /// </summary>
        public ActionOrder Action { get { return this.action; } }


        /// <summary>
        /// get action name
        /// </summary>
        public string ActionName { get { return this.Action.Action; } }

        /// <summary>
        /// get, set action Id
        /// </summary>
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

        /// <summary>
        /// get, set start action
        /// </summary>
        public bool Started 
        { 
            get { return this.started; }
            set { 
                // Only a false-to-true change is accepted; assigning false leaves the frame
                // started.
                if (value && !this.started) { this.started = true; }
            }
        }
        /// <summary>
        /// get, set stop action
        /// </summary>
        public bool Stopped
        { get { return this.stopped; } }

        /// <summary>
        /// get, set resulted action
        /// </summary>
        public bool Resulted
        {
            get { return this.resulted; }
            // Same one-way rule as Started: once resulted, the flag cannot be cleared through this
            // setter.
            set { if (value && !this.resulted) { this.resulted = value; } }
        }

        /// <summary>
        /// get , set canceled action
        /// </summary>
        public bool Canceled 
        { 
            get { return this.canceled; }
            // Unlike Started and Resulted this setter can clear the flag, and it records no cancel
            // time or phase entry the way CancelAction does.
            set { this.canceled = value;  }
        }

        /// <summary>
        /// get space if action was occured warn
        /// </summary>
        public bool IsOccurredWarning { get { return this.isOccurredWarning; } }

        /// <summary>
        /// get phase
        /// </summary>
        public string Phase { get { return this.phase; } }
        /// <summary>
        /// get progress
        /// </summary>
        public int Progress { get { return this.progress; } }
        /// <summary>
        /// get phase list
        /// </summary>
        public ReadOnlyCollection<string[]> PhaseList
        {
            // Wraps the live list, so callers see entries added later but cannot add their own;
            // the string arrays inside are the same objects, not copies.
            get { return this.phaseList.AsReadOnly(); }
        }
        /// <summary>
        /// <list type="listAdd">
        ///   <item>
        ///   <description>add phase list</description>
        ///   <description>arg1, description -->      description on phaseList</description>
        ///   <description>arg2, phase -->            phase on phaseList (machine status)</description>
        ///   <description>arg3, progress -->         progress rate on phaseList</description>
        ///   </item>
        /// </list>
        /// </summary>
        /// <param name="description">description</param>
        /// <param name="phase">phase</param>
        /// <param name="progress">progres</param>
        private void phaseListAdd(string description, string phase, int progress)
        {
            // The second overload records the first time a phase index is reached and appends the
            // entry.
            this.phase = phase;
            this.progress = progress;

            // Progress is stored as text in the current culture, so an entry looks like
            // ["Copying", "Copying", "40"].
            this.phaseListAdd(new string[] { description, phase, progress.ToString(CultureInfo.CurrentCulture) });
        }
        private void phaseListAdd(string[] message)
        {
            // The entry about to be added takes index Count; with three entries its time goes
            // under key 3. If that key already exists the entry is dropped, which keeps phaseList
            // and phaseTime the same length.
            int ac = this.phaseList.Count;
            if (this.phaseTime.ContainsKey(ac)) { return; }
            this.phaseTime.Add(ac, DateTime.UtcNow);

            this.phaseList.Add(message);
        }
        /// <summary>
        /// get start time
        /// </summary>
        public DateTime StartTime 
        { get { return this.startTime; } }

        /// <summary>
        /// 取消日時
        /// </summary>
        public DateTime CancelTime
        {
            get
            {
                // Stays at DateTime.MinValue, the default, until CancelAction runs.
                return this.cancelTime;
            }
        }

        /// <summary>
        /// get end time
        /// </summary>
        public DateTime EndTime
        { get { return this.endTime; } }

        /// <summary>
        /// get hold status
        /// </summary>
        public bool IsHold
        {
            get
            {
                return this.isHold;
            }
        }
        /// <summary>
        /// get , set happend exception
        /// </summary>
        public Exception HappenedException {
            get { return this.happenedException; }
            set {
                // Keeps the first non-null value set through this property; later sets are
                // ignored. Assignments inside this class write the field directly and are not held
                // to this rule.
                if (this.happenedException == null) { this.happenedException = value; }
            }
        }

        /// <summary>
        /// get , set happend exception on 1st stage
        /// </summary>
        public Exception HappenedExceptionFrom1stStage
        {
            get { return this.happenedExceptionFrom1stStage; }
            set
            {
                // Same first-value-wins rule; Lock sets it just before rethrowing.
                if (this.happenedExceptionFrom1stStage == null) { this.happenedExceptionFrom1stStage = value; }
            }
        }

        #endregion

        /// <summary>
        /// Owning job: supplies IsCalledParts, resource events, sibling frames and child job ids.
        /// </summary>
        private Job job;

        private string resourceEventMessage;

        /// <summary>
        /// Escalation channel; may be null, and each report call checks it first, usually also
        /// requiring SetPvmReport or SetPvmReportEventlog.
        /// </summary>
        private Escalation report;

        /// <summary>
        /// Event history row for the owner job, loaded by GetEventHistory and passed to every
        /// CreateOperationTarget call; stays null if no row is found, so the lookup is tried again
        /// next time.
        /// </summary>
        private EventHistory eh;

        private void GetEventHistory()
        {
            // A loaded row is reused, so at most one successful lookup happens per frame.
            if (this.eh != null)
            {
                return;
            }

            try
            {
                using (Transaction transaction = Cmdb.Maintenance.GetTransaction())
                {
                    ConfigurationManagement.Dao.EventHistory eventHistory = transaction.GetDao<ConfigurationManagement.Dao.EventHistory>();
                    // Looks up by the owner job's JobId, not this frame's jobId, and keeps only
                    // the first row returned.
                    foreach (EventHistory t in eventHistory.EnumerateByJobNumber(this.job.JobId))
                    {
                        eh = t;
                        break;
                    }

                    if (eh == null)
                    {
                        Job.Logger(DLevel.ERROR, "Not found event history. [JobId:" + job.JobId + "]");
                        return;
                    }

                }
            }
            catch (Exception ec)
            {
                // Lookup errors are logged, not thrown, so callers go on with eh still null.
                Job.Logger(DLevel.ERROR, "     Exception! : " + ec.Message);
                string st = ec.StackTrace;
                // A .NET stack trace puts three spaces before each frame line, so splitting on
                // them logs one frame per line; the same pattern recurs in each handler below.
                string[] stackTraceMessageList = st.Split(new String[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var stackTraceMessageItem in stackTraceMessageList)
                {
                    Job.Logger(DLevel.ERROR, "      stacktrace: " + stackTraceMessageItem);
                }
            }

        }

        private EventAction eventAction;

        /// <summary>
        /// action frame initialize
        /// </summary>
        /// <param name="action">action in policy</param>
        /// <param name="resourceEventMessage">resource event message</param>
        /// <param name="job">owner job</param>
        /// <param name="report">escalation</param>
        internal ActionFrame(ActionOrder action, string resourceEventMessage, Job job, Escalation report)
        {
            this.action                 = action;
            this.resourceEventMessage   = resourceEventMessage;

            this.job                    = job;

            this.report                     = report;     // エスカレーション手段

            // Resets the status flags and IsLocked and stamps makeTime; nothing is locked or run
            // until Lock or DoAction is called.
            this.actionFrame();
        }

        private void actionFrame()
        {
            this.makeTime = DateTime.UtcNow;
            this.started = false;
            this.stopped = false;
            this.resulted = false;
            this.canceled = false;
            this.IsLocked = false;
        }

        /// <summary>
        /// Action frame
        /// </summary>
        /// <param name="jobId">Job Id.</param>
        public void DoAction(string jobId)
        {
            try
            {
                // A started frame that already ended or was canceled is not run again. An
                // unstarted canceled frame falls through to the cancel branch below, and a frame
                // started only by Lock goes on to run.
                if (this.started)
                {
                    if (this.resulted || this.canceled)
                    {
                        return;
                    }
                }

                // Lock may have set the id already; the first one given is kept.
                if (this.jobId == null)
                {
                    this.jobId = jobId;
                }

                // After Lock the start bookkeeping and start log are already done, so they are
                // skipped here.
                if (!this.IsLocked)
                {
                    this.startTime = DateTime.UtcNow;
                    this.started = true;
                    this.phase = "job start";
                    this.phaseListAdd(new string[] { this.phase });
                    this.progress = 0;

                    Job.Logger(DLevel.TRACE, "DoAction JobId : " + jobId);

                    Job.Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] action : {1}", jobId, this.action.Action));


                    // lock (this.action) serializes this log write with those made from the
                    // execution's event handlers.
                    if (!job.IsCalledParts)
                    {
                        lock (this.action)
                        {
                            ManagementLog.ActionStartLog(EventHistoryLevel.DEBUG, jobId, this.Convert());
                        }
                    }

                    // Logs which event triggered the job: a ResourceEvent carries its number
                    // directly, and any other first event falls back to the event history row.
                    ReadOnlyCollection<EventBase> readOnlyCollection = job.ResourceEvents;
                    if ((readOnlyCollection != null) && (readOnlyCollection.Count > 0) && (readOnlyCollection[0] != null))
                    {
                        ResourceEvent ev = (readOnlyCollection[0] as ResourceEvent);
                        if (ev != null)
                        {
                            Job.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}] by [{1}]", jobId, ev.EventNumber));
                        }
                        else
                        {
                            GetEventHistory();
                            if (eh != null)
                            {
                                Job.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, "[{0}] by [{1}]", jobId, eh.EventNumber));
                            }
                            
                        }
                    }
                }

                // Cancel requested before the action ran: the action body is skipped, a
                // CancelActionException is stored as the result, the cancel stage is reported, and
                // the frame is closed as resulted with progress 100.
                if (this.canceled)
                {
                    if (!job.IsCalledParts)
                    {
                        lock (this.action)
                        {
                            ManagementLog.ActionCancelLog(EventHistoryLevel.INFO, jobId);
                            ManagementLog.ActionFailureLog(EventHistoryLevel.DEBUG, this.jobId, // 親の場合はジョブのキャンセルでログを出力
                                "Canceled");
                        }
                    }

                    // Written to the field, bypassing the first-value rule of HappenedException.
                    this.happenedException = new CancelActionException(Resource.ActionCancel);

                    Job.Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] is (start-)cancel end...", this.jobId));

                    if (this.report != null && !job.IsCalledParts)
                    {
                        if (this.report.SetPvmReport || this.report.SetPvmReportEventlog)
                        {
                            this.report.Report(this.jobId, Escalation.reportStage.cancel, this.action.Action, this.action.Description, null, this.happenedException);
                        }
                    }

                    this.endTime = DateTime.UtcNow;
                    this.resulted = true;
                    this.progress = 100;
                    this.phaseListAdd(new string[] { "job end" });

                    Job.Logger(DLevel.TRACE, "action end : " + jobId);

                    // The finally block below still runs and records operation targets if Lock
                    // created an execution.
                    return;
                }


                // Set only on the PvmReportMail path; when that report itself throws, it stops the
                // catch block from sending a second cancel or abort report.
                bool flg_called = false;

                try
                {
                    // A sequence's completion is logged by the Completed handler, so the
                    // completion log after the switch is skipped for it.
                    bool sequenceCalled = false;
                    switch (this.action.Type)
                    {
                        case PolicyActionType.ActionSequence:
                            // ハードウェア操作
                            DoActionSequence();
                            sequenceCalled = true;
                            break;

                        case PolicyActionType.Escalation:
                            Job.Logger(DLevel.SYSTEM, string.Format("[{0}] --> Call escalation", this.jobId));
                            // メールやSnmpTrapの発砲
                            if (this.report != null)
                            {
                                // PvmReportMail reports with the action's parameters and the
                                // preceding frame in index order; every other escalation action
                                // reports the eventReceive stage with no parameters.
                                if (this.action.Action == "PvmReportMail")
                                {
                                    Dictionary<string, object> param1 = new Dictionary<string, object>();
                                    foreach (ActionParameter param in this.action.Parameters)
                                    {
                                        // Dictionary.Add throws on a repeated Subindex, which
                                        // lands in the catch below as an action failure.
                                        param1.Add(param.Subindex, param.Parameter);
                                    }

                                    Job.Logger(DLevel.SYSTEM, string.Format(CultureInfo.CurrentCulture, "[{0}] PvmReportMail start", this.jobId));
                                    flg_called = true;

                                    ActionFrame chkFrame = this.chkPreActionFrame();

                                    this.report.Report(this.jobId, Escalation.reportStage.start, this.action.Action, this.action.Description, param1, null, chkFrame);

                                    // Warnings left by the mail report mark the frame, so its
                                    // completion log becomes a warning log.
                                    if (this.report.WarnMessages != null && this.report.WarnMessages.Length > 0)
                                    {
                                        this.isOccurredWarning = true;
                                    }
                                }
                                else
                                {
                                    this.report.Report(this.jobId, Escalation.reportStage.eventReceive, this.action.Action, this.action.Description, null, null);
                                }

                                // Each warning text is logged at CONFIRM_WARN level for both
                                // escalation branches, though only the PvmReportMail branch marks
                                // the frame as warned.
                                if (this.report.WarnMessages != null && this.report.WarnMessages.Length > 0)
                                {
                                    foreach (string w in this.report.WarnMessages)
                                    {
                                        ManagementLog.ActionFailureStatusLog((EventHistoryLevel)ManagementLog.EventNoticeError.CONFIRM_WARN, this.jobId, w);
                                    }
                                }
                            }
                            break;

                        case PolicyActionType.Dummy:

                            // Only a WaitForActionExecute dummy does anything, and it blocks this
                            // thread for the wait.
                            DoDummyAction();
                            break;
                    }
                    
                    // Action types without a case in the switch also reach this completion log.
                    if (!sequenceCalled)
                    {
                        if (!job.IsCalledParts)
                        {
                            lock (this.action)
                            {
                                this.actionComplete(this.jobId);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Written to the field directly, so this failure replaces anything stored
                    // before.
                    this.happenedException = ex;
                    this.phaseListAdd(new string[] { "Exception!", this.happenedException.Message });

                    Job.Logger(DLevel.ERROR, "     Exception! : " + this.happenedException.Message);
                    string st = "";
                    if (this.happenedException.StackTrace != null)
                    {
                        st = this.happenedException.StackTrace;
                    }
                    string[] stackTraceMessageList = st.Split(new String[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var stackTraceMessageItem in stackTraceMessageList)
                    {
                        Job.Logger(DLevel.ERROR, "      stacktrace: " + stackTraceMessageItem);
                    }

                    if (!job.IsCalledParts)
                    {
                        lock (this.action)
                        {
                            // Exact type comparison: only CancelActionException itself counts as a
                            // cancel; a subclass is logged as an error.
                            if (ex.GetType() == typeof(CancelActionException))
                            {
                                ManagementLog.ActionFailureLog(EventHistoryLevel.DEBUG, this.jobId, // 親の場合はジョブのキャンセルでログを出力
                                    "Canceled");
                            }
                            else
                            {
                                ManagementLog.ActionExceptionLog(EventHistoryLevel.ERROR, this.jobId, ex);
                            }
                        }
                        
                        // The execution's argument list goes into the report when a sequence was
                        // created; escalation and dummy actions report null.
                        Dictionary<string, object> paramList = null;
                        if (this.actionExecute != null)
                        {
                            paramList = this.actionExecute.ArgumentList;
                        }

                        if (ex.GetType() == typeof(CancelActionException))
                        {
                            Job.Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] is cancel end...", this.jobId));
                            if (this.report != null && (this.report.SetPvmReport || this.report.SetPvmReportEventlog) && !flg_called)
                            {
                                this.report.Report(this.jobId, Escalation.reportStage.cancel, this.action.Action, this.action.Description, paramList, this.happenedException);
                            }
                        }
                        else
                        {
                            Job.Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] is failed end...", this.jobId));
                            if (this.report != null) /* エスカレーションサービスが1つでも指定されていたら動作; OR の AND なので != null と書いた */
                            {
                                if (this.report.SetPvmReport || this.report.SetPvmReportEventlog)
                                {
                                    if (!flg_called)
                                    {
                                        this.report.Report(this.jobId, Escalation.reportStage.abort, this.action.Action, this.action.Description, paramList, this.happenedException);
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached after success or a caught failure; the frame is closed the same way in
                // both cases.
                this.endTime = DateTime.UtcNow;
                this.resulted = true;
                this.progress = 100;
                this.phaseListAdd(new string[] { "job end" });

                if (job.IsCalledParts)
                {
                    Job.Logger(DLevel.TRACE, string.Format("[{0}] action end : {1}", jobId, action.Action));
                }
                else
                {
                    Job.Logger(DLevel.TRACE, "action end : " + jobId);
                }
            }
            finally
            {
                // Runs even after the early cancel return, so operation targets are recorded
                // whenever an execution exists.
                if (this.actionExecute != null)
                {
                    GetEventHistory();
                    ManagementLog.CreateOperationTarget(eh, JobId,
                                   actionExecute.OperationTargetList(),
                                   registeredOperationTargetList,
                                   StatusType.None);
                }
            }
        }

        private void DoDummyAction()
        {
            // Case-insensitive match; any other dummy action returns at once.
            if (string.Compare(action.Action, "WaitForActionExecute", true) != 0)
            {
                return;
            }

            // Each String parameter overwrites the value, so the last one wins; a value that does
            // not parse leaves 0, which TryParse returns on failure. Example: "90" waits 90
            // seconds, "7200" is capped to 3600.
            int i = 0;
            foreach (ActionParameter param in this.action.Parameters)
            {
                switch (param.Type)
                {
                    case ActionParameterType.String:
                        Int32.TryParse(param.Parameter.ToString(), out i);
                        if (i > 3600)
                        {
                            i = 3600;
                        }

                        Job.Logger(DLevel.SYSTEM, string.Format(CultureInfo.CurrentCulture, "[{0}] parameter ({1}) = {2}", jobId, param.Subindex, param.Parameter.ToString()));
                        break;

                    default:
                        break;
                }
            }

            Job.Logger(DLevel.INFO, string.Format("[{0}] Wait for {1} seconds", jobId, i.ToString()));
            // Progress shows 50 for the whole wait.
            ManagementLog.ActionProgressLog(jobId, 50);
            // Seconds to milliseconds; with the 3600 cap this is at most 3,600,000 ms.
            Thread.Sleep(i * 1000);
        }

        private EventAction Convert()
        {
            // Built once and cached, so later calls return the same object with the startTime and
            // jobId seen on the first call.
            if (this.eventAction != null) { return this.eventAction; }

            EventAction actionResult = new EventAction();

            actionResult.ActionName     = this.action.Action;
            actionResult.ActionOrder    = this.action.Index;
            actionResult.ActionStatus   = EventActionStatus.InProcess;
            actionResult.Identifier     = Guid.Empty;
            actionResult.JobNumber      = this.jobId;
            actionResult.ProgressRate   = 0;
            actionResult.StartDate      = this.startTime;
            actionResult.Summary        = this.action.Description;

            // An action with no description is summarized by its name.
            if (string.IsNullOrEmpty(actionResult.Summary)) { actionResult.Summary = actionResult.ActionName; }

            this.eventAction = actionResult;
            return actionResult;
        }

        /// <summary>
        /// Subscribers here take over progress events: ProgressChanged forwards to them and does
        /// none of its own logging.
        /// </summary>
        private event EventHandler updateProgressFromCallActionSequence;
        /// <summary>
        /// set update progress actionsequence
        /// </summary>
        public event EventHandler UpdateProgressFromCallActionSequence
        {
            add { this.updateProgressFromCallActionSequence += value; }
            remove { this.updateProgressFromCallActionSequence -= value; }
        }

        /// <summary>
        /// Same takeover for plain description events handled by DescriptionChanged.
        /// </summary>
        private event EventHandler descriptionChangedFromCallActionSequence;
        /// <summary>
        /// set description change actionsequence
        /// </summary>
        public event EventHandler DescriptionChangedFromCallActionSequence
        {
            add { this.descriptionChangedFromCallActionSequence += value; }
            remove { this.descriptionChangedFromCallActionSequence -= value; }
        }

        /// <summary>
        /// Same takeover for leveled description events, which then no longer raise
        /// isOccurredWarning here.
        /// </summary>
        private event EventHandler descriptionWithLevelChangedFromCallActionSequence;

        /// <summary>
        /// set description change actionsequence with level
        /// </summary>
        public event EventHandler DescriptionWithLevelChangedFromCallActionSequence
        {
            add { this.descriptionWithLevelChangedFromCallActionSequence += value; }
            remove { this.descriptionWithLevelChangedFromCallActionSequence -= value; }
        }

        /// <summary>
        /// on complete Actionsequences
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void Completed(object sender, EventArgs args)
        {
            try
            {
                // Only events from an ActionSequenceExecution log completion; any other sender
                // just leaves its ToString text in the phase list.
                ActionSequenceExecution actionSequenceExcution = sender as ActionSequenceExecution;
                if (actionSequenceExcution != null)
                {
                    this.phaseListAdd(new string[] { actionSequenceExcution.Description, "Completed", "100" });
                    // A run that already failed, as Aborted records, gets no completion log or
                    // report; this return also skips clearing isHold below.
                    if (this.happenedException != null) { return; }
                    if (!job.IsCalledParts)
                    {
                        lock (this.action)
                        {
                            this.actionComplete(this.jobId);
                        }
                        Job.Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] is completed", this.jobId));
                        // Reports the Complete stage with the execution's arguments, after the
                        // completion log.
                        if (this.report != null && (this.report.SetPvmReport || this.report.SetPvmReportEventlog))
                        {
                            this.report.Report(this.jobId, Escalation.reportStage.Complete, this.action.Action, this.action.Description, this.actionExecute.ArgumentList, this.happenedException);
                        }
                    }
                }
                else
                {
                    this.phaseListAdd(new string[] { sender.ToString() });
                }

                // The run has ended, so progress events are accepted again.
                this.isHold = false;
            }
            catch (Exception ec)
            {
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.Message);
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.GetType().Name);
                string st = "";
                if (ec.StackTrace != null)
                {
                    st = ec.StackTrace;
                }
                string[] stackTraceMessageList = st.Split(new String[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var stackTraceMessageItem in stackTraceMessageList)
                {
                    Job.Logger(DLevel.ERROR, "      stacktrace: " + stackTraceMessageItem);
                }
            }
        }

       

        /// <summary>
        /// on abort Actionsequences
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void Aborted(object sender, EventArgs args)
        {
            try
            {
                ActionSequenceExecution actionSequenceExcution = sender as ActionSequenceExecution;
                if (actionSequenceExcution != null)
                {
                    // The execution's exception becomes the frame's result, replacing any stored
                    // before.
                    this.happenedException = actionSequenceExcution.HappenedException;

                    this.phaseListAdd(new string[] { "Exception!", this.happenedException.Message });

                    string qsender = "[" + this.jobId + "] ";

                    Job.Logger(DLevel.ERROR, qsender + "     Exception! : " + this.happenedException.Message);
                    Job.Logger(DLevel.ERROR, qsender + "     Exception! : " + this.happenedException.GetType().Name);
                    string st = "";
                    if (this.happenedException.StackTrace != null)
                    {
                        st = this.happenedException.StackTrace;
                    }
                    string[] stackTraceMessageList = st.Split(new String[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var stackTraceMessageItem in stackTraceMessageList)
                    {
                        Job.Logger(DLevel.ERROR, qsender + "      stacktrace: " + stackTraceMessageItem);
                    }

                    // Same logging and reporting as the catch in DoAction, but with no
                    // PvmReportMail flag to suppress the report.
                    if (!job.IsCalledParts)
                    {
                        lock (this.action)
                        {
                            // Exact type match, as in DoAction: a CancelActionException is logged
                            // as a cancel, anything else as an error.
                            if (this.happenedException.GetType() == typeof(CancelActionException))
                            {
                                ManagementLog.ActionFailureLog(EventHistoryLevel.DEBUG, jobId, // 親の場合はジョブのキャンセルでログを出力
                                    "Canceled");
                            }
                            else
                            {
                                ManagementLog.ActionExceptionLog(EventHistoryLevel.ERROR, jobId, this.happenedException);
                            }
                        }

                        // 親アクションの場合にも reportが行われないように変更
                        if (this.happenedException.GetType() == typeof(CancelActionException))
                        {
                            Job.Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[jobId:{0}] is cancel end...", jobId));
                            if (this.report != null && (this.report.SetPvmReport || this.report.SetPvmReportEventlog))
                            {
                                this.report.Report(jobId, Escalation.reportStage.cancel, action.Action, action.Description, actionExecute.ArgumentList, happenedException);
                            }
                        }
                        else
                        {
                            Job.Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] is failed end...", jobId));
                            if (this.report != null && (this.report.SetPvmReport || this.report.SetPvmReportEventlog))
                            {
                                this.report.Report(jobId, Escalation.reportStage.abort, action.Action, action.Description, actionExecute.ArgumentList, happenedException);
                            }
                        }
                    }
                }
                else
                {
                    this.phaseListAdd(new string[] { sender.ToString() });
                }

                this.isHold = false;
            }
            catch (Exception ec)
            {
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.Message);
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.GetType().Name);
                string st = "";
                if (ec.StackTrace != null)
                {
                    st = ec.StackTrace;
                }
                string[] stackTraceMessageList = st.Split(new String[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var stackTraceMessageItem in stackTraceMessageList)
                {
                    Job.Logger(DLevel.ERROR, "      stacktrace: " + stackTraceMessageItem);
                }
            }
        }

        /// <summary>
        /// on Progress change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void ProgressChanged(object sender, EventArgs args)
        {

            // While waiting for the lock, progress events are ignored and progress stays at its
            // last value.
            if (this.isHold)
            {
                return;
            }

            try
            {

                // An outside subscriber replaces the handling below, including the phase entry and
                // progress log.
                if (this.updateProgressFromCallActionSequence != null)
                {
                    this.updateProgressFromCallActionSequence(sender, args);
                    return;
                }

                ActionSequenceExecution actionSequenceExcution = sender as ActionSequenceExecution;
                if (actionSequenceExcution != null)
                {
                    // Resource.ProgressUpdate is the format string, filled with job id, current
                    // function and total progress.
                    Job.Logger(DLevel.SYSTEM, string.Format(CultureInfo.CurrentCulture, Resource.ProgressUpdate, this.jobId, actionSequenceExcution.CurrentFunction, actionSequenceExcution.TotalProgress.ToString(CultureInfo.CurrentCulture)));
                    // The description is stored both as entry text and as the current phase, with
                    // TotalProgress as progress.
                    this.phaseListAdd(actionSequenceExcution.Description, actionSequenceExcution.Description, actionSequenceExcution.TotalProgress);
                    ManagementLog.ActionProgressLog(jobId, actionSequenceExcution.TotalProgress);
                }
            }
            catch (Exception ec)
            {
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.Message);
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.GetType().Name);
                string st = "";
                if (ec.StackTrace != null)
                {
                    st = ec.StackTrace;
                }
                string[] stackTraceMessageList = st.Split(new String[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var stackTraceMessageItem in stackTraceMessageList)
                {
                    Job.Logger(DLevel.ERROR, "      stacktrace: " + stackTraceMessageItem);
                }
            }
        }

        /// <summary>
        /// on Description change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void DescriptionChanged(object sender, EventArgs args)
        {
            try
            {
                if (this.descriptionChangedFromCallActionSequence != null)
                {
                    this.descriptionChangedFromCallActionSequence(sender, args);
                    return;
                }

                ActionSequenceExecution actionSequenceExcution = sender as ActionSequenceExecution;
                if (actionSequenceExcution != null)
                {
                    // A null description is treated as empty; description and progress are read
                    // once so the log, phase entry and status log agree.
                    string description = actionSequenceExcution.Description != null ? string.Copy(actionSequenceExcution.Description) : string.Empty;
                    int progress = actionSequenceExcution.TotalProgress;
                    // New descriptions are remembered; a repeat is dropped only while isHold is
                    // true and otherwise is logged again. Example: "Copying" sent twice while
                    // holding is logged once.
                    lock (receivedDescriptionList)
                    {
                        if (!receivedDescriptionList.Contains(description))
                        {
                            receivedDescriptionList.Add(description);
                        }
                        else
                        { // 出力済みのメッセージであればresource logの出力以降の処理を行わない ただしisHoldによって何も処理が行えなかった場合はその限りではない
                            if (this.isHold)
                            {
                                return; 
                            }
                        }
                    }
                    Job.Logger(DLevel.TRACE, string.Format("[{0}] {1}:{2}"
                                                                                            ,jobId
                                                                                            ,description
                                                                                            ,progress.ToString(CultureInfo.CurrentCulture)));
                    this.phaseListAdd(description, description, progress);
                    // Status log at INFO level with the description and progress.
                    lock (this.action)
                    {
                        ManagementLog.ActionStatusLog(EventHistoryLevel.INFO, jobId, description, progress);
                    }
                }
            }
            catch (Exception ec)
            {
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.Message);
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.GetType().Name);
                string st = "";
                if (ec.StackTrace != null)
                {
                    st = ec.StackTrace;
                }
                string[] stackTraceMessageList = st.Split(new String[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var stackTraceMessageItem in stackTraceMessageList)
                {
                    Job.Logger(DLevel.ERROR, "      stacktrace: " + stackTraceMessageItem);
                }
            }
        }

        private void DescriptionWithLevelChanged(object sender, EventArgs args)
        {
            try
            {
                if (this.descriptionWithLevelChangedFromCallActionSequence != null)
                {
                    this.descriptionWithLevelChangedFromCallActionSequence(sender, args);
                    return;
                }

                ActionSequenceExecution actionSequenceExcution = sender as ActionSequenceExecution;
                MessageEventArgs messageEventArgs = args as MessageEventArgs;

                // Both checks come before any logging; a missing one is noted at SYSTEM level and
                // the event is otherwise ignored.
                if (messageEventArgs == null)
                {
                    Job.Logger(DLevel.SYSTEM, string.Format("[{0}] messageEventArgs is null.", jobId));
                    return;
                }

                if (actionSequenceExcution == null)
                {
                    Job.Logger(DLevel.SYSTEM, string.Format("[{0}] actionSequenceExecution is null.", jobId));
                    return;
                }
                
                Job.Logger(DLevel.TRACE, string.Format("[{0}] {1}:{2}", jobId, messageEventArgs.Message, actionSequenceExcution.TotalProgress.ToString(CultureInfo.CurrentCulture)));

                this.phaseListAdd(messageEventArgs.Message, messageEventArgs.Message, actionSequenceExcution.TotalProgress);
                lock (this.action)
                {
                    // The status log uses the message's own level.
                    ManagementLog.ActionStatusLog(messageEventArgs.Level, jobId, messageEventArgs.Message, actionSequenceExcution.TotalProgress);

                    // ERROR, WARN and CONFIRM_WARN all count as warnings; actionComplete then
                    // writes a warning log rather than a completion log.
                    switch (messageEventArgs.Level)
                    {
                        case EventHistoryLevel.ERROR:
                        case EventHistoryLevel.WARN:
                        case EventHistoryLevel.CONFIRM_WARN:
                            this.isOccurredWarning = true;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ec)
            {
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.Message);
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.GetType().Name);
                string st = "";
                if (ec.StackTrace != null)
                {
                    st = ec.StackTrace;
                }
                string[] stackTraceMessageList = st.Split(new String[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var stackTraceMessageItem in stackTraceMessageList)
                {
                    Job.Logger(DLevel.ERROR, "      stacktrace: " + stackTraceMessageItem);
                }
            }
        }

        /// <summary>
        /// cancel action
        /// </summary>
        public void CancelAction()
        {
            // A finished frame that has an id cannot be canceled. An unstarted or running frame
            // can be, and a frame with no id is marked canceled even after it finished.
            if (this.jobId != null && this.started && this.resulted)
            {
                return;
            }

            this.cancelTime = DateTime.UtcNow;
            // DoAction checks this flag before running, and DoActionSequence checks it on each
            // lock retry and then throws CancelActionException.
            this.canceled = true;
            this.phaseListAdd(new string[] { "job cancel" });
            // A created execution is told to cancel as well; otherwise the flag alone stops the
            // action at its next check.
            if (this.actionExecute != null)
            {
                Job.Logger(DLevel.INFO, string.Format("[{0}] job cancel -> AS", this.jobId));
                this.actionExecute.Cancel();
            }

            if (!job.IsCalledParts)
            {
                lock (this.action)
                {
                    ManagementLog.ActionCancelLog(EventHistoryLevel.INFO, jobId);
                }
            }
        }

        private ActionSequenceExecution actionExecute;

        private void DoActionSequence()
        {
            Job.Logger(DLevel.SYSTEM, string.Format(CultureInfo.CurrentCulture, "[{0}] --> Call AS=[{1}]  Instance=[{2}]", this.jobId, this.action.Action, this.action.ResourceId));
            // When Lock already ran, its execution is reused and only Invoke happens below.
            if (!this.IsLocked)
            {
                Dictionary<string, object> paramList = new Dictionary<string, object>();
                foreach (ActionParameter param in this.action.Parameters)
                {
                    Job.Logger(DLevel.SYSTEM, string.Format(CultureInfo.CurrentCulture, "[{0}] parameter ({1}) type:{2}", jobId, param.Subindex, param.Type.ToString()));
                    // Dictionary.Add throws on a repeated Subindex.
                    paramList.Add(param.Subindex, param.Parameter);
                }

                string CustomizeGroupPath = PrepareCustomizeGroupPath(paramList);

                if (this.report != null)
                {
                    if (this.report.SetPvmReport || this.report.SetPvmReportEventlog)
                    {
                        // The start report carries the full parameter list here, while Lock's
                        // start report passes none.
                        this.report.Report(this.jobId, Escalation.reportStage.start, this.action.Action, this.action.Description, paramList, null);
                    }
                }

                Job.Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] CustomizeGroupPath ({1})", jobId, CustomizeGroupPath));
                Job.Logger(DLevel.SYSTEM, string.Format(CultureInfo.CurrentCulture, "[{0}] actionExecute.Lock", this.jobId));

                // Leaves on success; a cancel or any error other than LockException leaves by
                // throwing.
                while (true)
                {
                    if (this.canceled)
                    {
                        throw new CancelActionException("Canceled action.");
                    }
                    try
                    {
                        // Each attempt makes a fresh execution with a full set of handlers,
                        // replacing the one from a failed attempt.
                        this.actionExecute = new ActionSequenceExecution();
                        this.actionExecute.Completed += new EventHandler(this.Completed);
                        this.actionExecute.ProgressChanged += new EventHandler(this.ProgressChanged);
                        this.actionExecute.DescriptionChanged += new EventHandler(this.DescriptionChanged);
                        this.actionExecute.DescriptionWithLevelChanged += new EventHandler(this.DescriptionWithLevelChanged);
                        this.actionExecute.AbortWithException += new EventHandler(this.Aborted);

                        this.actionExecute.MachineStarted           += new EventHandler<MachineActionEventArgs>(this.MachineStarted);
                        this.actionExecute.SummaryUpdated           += new EventHandler<MachineActionEventArgs>(this.UpdateSummary);
                        this.actionExecute.MachineProgressChanged   += new EventHandler<MachineActionEventArgs>(this.MachineProgressChanged);
                        this.actionExecute.MachineCompleted         += new EventHandler<MachineActionEventArgs>(this.MachineCompleted);
                        this.actionExecute.CreateDescriptionLogTargetEventHandler += new EventHandler<MachineLogTargetEventArgs>(this.CreateDescriptionLogTarget);

                        // Throws LockException when the target cannot be locked now; the catch
                        // below turns that into a one-second wait.
                        this.actionExecute.Lock(this.JobId, this.action.Action, paramList, CustomizeGroupPath);

                        // Operation targets are recorded right after a successful lock, before
                        // Invoke.
                        GetEventHistory();
                        ManagementLog.CreateOperationTarget(eh, JobId,
                                       actionExecute.OperationTargetList(),
                                       registeredOperationTargetList,
                                       StatusType.None);
                    }
                    catch (LockException)
                    {
                        // The first failed attempt logs at NOTICE; later ones while holding log at
                        // DEBUG.
                        if (!this.isHold)
                        {
                            Job.Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, "[{0}] Happened LockException.", jobId));
                        }
                        else
                        {
                            Job.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "[{0}] Happened LockException.", jobId));
                        }
                        // Holding makes ProgressChanged ignore events and DescriptionChanged drop
                        // repeats until the lock succeeds.
                        this.isHold = true;

                        System.Threading.Thread.Sleep(1000);
                        continue;
                    }
                    break;
                }
                // Progress events count again once the lock is held.
                this.isHold = false;
            }
            
            Job.Logger(DLevel.SYSTEM, string.Format(CultureInfo.CurrentCulture, "[{0}] actionExecute.Lock -> Invoke", this.jobId));
            // Runs the locked sequence; completion or failure arrives through the Completed and
            // Aborted handlers.
            this.actionExecute.Invoke();
        }

        private string PrepareCustomizeGroupPath(Dictionary<string, object> paramList)
        {
            // Parameter metadata comes from the action's method attribute; without it no group
            // path is built.
            DescriptionAttribute action_desc = ActionOrder.GetMethodAttribute(this.action.Action);

            if (action_desc == null)
            {
                return "";
            }

            // The parameter marked Target is preferred; a TargetSupplement parameter is the
            // fallback.
            int index = action_desc.ParameterUsageList.IndexOf(DescriptionAttribute.Usage.Target);
            if (index == -1)
            {
                index = action_desc.ParameterUsageList.IndexOf(DescriptionAttribute.Usage.TargetSupplement);
            }

            if (index == -1)
            {
                return "";
            }

            string targetKey = action_desc.ParameterNameList[index];
            if (!paramList.ContainsKey(targetKey))
            {
                return "";
            }

            // The value may be a server group or a machine; a machine is mapped to the group it is
            // running in.
            Model.ServerGroup targetCustomizeGroup = paramList[targetKey] as Model.ServerGroup;
            Machine targetCustomizeMachine = paramList[targetKey] as Machine;
            if (targetCustomizeMachine != null)
            {
                targetCustomizeGroup = DataAccess.ServerGroup.GetRunning(targetCustomizeMachine);
            }

            if (targetCustomizeGroup == null)
            {
                return "";
            }

            string CustomizeGroupPath = DataAccess.ServerGroup.GetFullPath(targetCustomizeGroup);
            Job.Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] GetFullPath ({1})", this.jobId, CustomizeGroupPath));
            // Leading backslashes are removed and the rest become semicolons, e.g. \GroupA\GroupB
            // becomes GroupA;GroupB.
            CustomizeGroupPath = CustomizeGroupPath.TrimStart('\\').Replace("\\", ";");

            return CustomizeGroupPath;
        }
        #region IDisposable メンバ

        /// <summary>
        /// 所有するリソースを解放します
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// 所有するリソースを解放します
        /// </summary>
        /// <param name="disposing">非ゼロ の場合は、Dispose メソッドからアクションの呼び出しがあります。 ゼロ の場合は、
        ///              ファイナライザ メソッドからアクションの呼び出しがあります。</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only a frame that never started, finished or was canceled is marked stopped; no
                // execution or lock is released here, since Unlock does that.
                if (!this.started && !this.stopped && !this.resulted && !this.canceled)
                {
                    this.stopped = true;
                }
            }
        }

        #endregion
        private void UpdateSummary(object sender, MachineActionEventArgs args)
        {
            try
            {
                ActionSequenceExecution actionSequenceExcution = sender as ActionSequenceExecution;
                if (actionSequenceExcution == null)
                {
                    return;
                }

                if (string.IsNullOrEmpty(actionSequenceExcution.TargetMachineName))
                {
                    return;
                }

                // Summary is the action description with the target machine name appended, e.g.
                // "Power on" and "srv01" give "Power on (srv01)".
                string targetSummary = this.action.Description + string.Format(CultureInfo.CurrentCulture, " ({0})", actionSequenceExcution.TargetMachineName);
                ManagementLog.ActionLogUpdateSummary(EventHistoryLevel.DEBUG, JobId, targetSummary);
            }
            catch (Exception ec)
            {
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.Message);
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.GetType().Name);
                string st = "";
                if (ec.StackTrace != null)
                {
                    st = ec.StackTrace;
                }
                string[] stackTraceMessageList = st.Split(new String[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var stackTraceMessageItem in stackTraceMessageList)
                {
                    Job.Logger(DLevel.ERROR, "      stacktrace: " + stackTraceMessageItem);
                }
            }
        }
        private void MachineStarted(object sender, MachineActionEventArgs args)
        {
            try
            {
                ActionSequenceExecution actionSequenceExcution = sender as ActionSequenceExecution;
                if (actionSequenceExcution == null)
                {
                    return;
                }

                // Each machine gets one child job, keyed by its ElementId in the execution's
                // table; later start events for it are ignored.
                if (this.actionExecute.assignedActionTable.ContainsKey(args.Machine.ElementId))
                {
                    return;
                }

                // Child summary is the operation name plus machine name, e.g. "Restart (srv01)".
                string summaryToShow = args.OperationName + " (" + args.Machine.Name + ")";

                // The owner job creates the child entry. An empty id means none was made, and
                // later progress and completion events for the machine are then ignored.
                string childActionJobId = job.AssignChildActionInAction(JobId, this.action.Action, summaryToShow);

                if (!string.IsNullOrEmpty(childActionJobId))
                {
                    lock (actionExecute.assignedActionTable)
                    {
                        this.actionExecute.assignedActionTable.Add(args.Machine.ElementId, childActionJobId);
                    }

                    EventAction evAction = new EventAction();

                    evAction.ActionName = action.Action;
                    evAction.Summary = summaryToShow;
                    evAction.JobNumber = childActionJobId;
                    evAction.StartDate = DateTime.UtcNow;
                    evAction.UpdateDate = evAction.UpdateDate;

                    // Writes the child job's start log and an operation target naming only this
                    // machine, with its own empty table.
                    ManagementLog.ActionStartLog(EventHistoryLevel.DEBUG, childActionJobId, evAction);

                    List<ModelBase> machineOnlyList = new List<ModelBase>();
                    machineOnlyList.Add(args.Machine);

                    ManagementLog.CreateOperationTarget(eh, childActionJobId,
                                                             machineOnlyList,
                                                             new Dictionary<Guid, OperationTarget>(),
                                                             StatusType.None);
                }
            }
            catch (Exception ec)
            {
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.Message);
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.GetType().Name);
                string st = "";
                if (ec.StackTrace != null)
                {
                    st = ec.StackTrace;
                }
                string[] stackTraceMessageList = st.Split(new String[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var stackTraceMessageItem in stackTraceMessageList)
                {
                    Job.Logger(DLevel.ERROR, "      stacktrace: " + stackTraceMessageItem);
                }
            }
        }

        private void MachineProgressChanged(object sender, MachineActionEventArgs args)
        {
            try
            {
                // Events for machines without a child job are ignored.
                if (!this.actionExecute.assignedActionTable.ContainsKey(args.Machine.ElementId))
                {
                    return;
                }

                string jobIdForLog = "";
                lock (actionExecute.assignedActionTable)
                {
                    jobIdForLog = actionExecute.assignedActionTable[args.Machine.ElementId];
                }

                // Progress goes to the child job's log, not the frame's.
                ManagementLog.ActionProgressLog(jobIdForLog, args.ProgressPercentage);
            }
            catch (Exception ec)
            {
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.Message);
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.GetType().Name);
                string st = "";
                if (ec.StackTrace != null)
                {
                    st = ec.StackTrace;
                }
                string[] stackTraceMessageList = st.Split(new String[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var stackTraceMessageItem in stackTraceMessageList)
                {
                    Job.Logger(DLevel.ERROR, "      stacktrace: " + stackTraceMessageItem);
                }
            }


        }

        private void MachineCompleted(object sender, MachineActionEventArgs args)
        {
            try
            {
                if (!this.actionExecute.assignedActionTable.ContainsKey(args.Machine.ElementId))
                {
                    return;
                }

                string jobIdForLog = "";
                lock (this.actionExecute.assignedActionTable)
                {
                    jobIdForLog = this.actionExecute.assignedActionTable[args.Machine.ElementId];
                }

                // Checked in order: an exception wins over a cancel, and a cancel over completion;
                // if none of the three is set, nothing is logged.
                if (args.Exception != null)
                {
                    ManagementLog.ActionExceptionLog(EventHistoryLevel.ERROR, jobIdForLog, args.Exception);
                    return;
                }

                if (args.Canceled)
                {
                    ManagementLog.ActionFailureLog(EventHistoryLevel.DEBUG, jobIdForLog, "Canceled");
                    return;
                }

                if (args.Completed)
                {
                    // Uses the frame's isOccurredWarning, so after any warning in the run, child
                    // jobs also complete as warnings.
                    actionComplete(jobIdForLog);
                }
            }
            catch (Exception ec)
            {
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.Message);
                Job.Logger(DLevel.ERROR, "Thread Exception! : " + ec.GetType().Name);
                string st = "";
                if (ec.StackTrace != null)
                {
                    st = ec.StackTrace;
                }
                string[] stackTraceMessageList = st.Split(new String[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var stackTraceMessageItem in stackTraceMessageList)
                {
                    Job.Logger(DLevel.ERROR, "      stacktrace: " + stackTraceMessageItem);
                }
            }
        }

        /// <summary>
        /// First stage of a two-stage run: sets up start state, creates the execution and locks it
        /// in one attempt, and sets IsLocked; DoAction later only invokes it, and Unlock releases
        /// it.
        /// </summary>
        public void Lock(string jobId)
        {
            try
            {
                if (this.jobId == null)
                {
                    this.jobId = jobId;
                }

                // Same start bookkeeping as DoAction, which skips its own when IsLocked is set.
                this.startTime = DateTime.UtcNow;
                this.started = true;
                this.phase = "job start";
                this.phaseListAdd(new string[] { this.phase });
                this.progress = 0;

                Job.Logger(DLevel.TRACE, "Lock JobId : " + jobId);

                Job.Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] action : {1}", jobId, this.action.Action));


                Dictionary<string, object> paramList = new Dictionary<string, object>();
                foreach (ActionParameter param in this.action.Parameters)
                {
                    Job.Logger(DLevel.SYSTEM, string.Format(CultureInfo.CurrentCulture, "[{0}] parameter ({1}) type:{2}", jobId, param.Subindex, param.Type.ToString()));
                    paramList.Add(param.Subindex, param.Parameter);
                }

                string CustomizeGroupPath = PrepareCustomizeGroupPath(paramList);

                if (this.report != null)
                {
                    if (this.report.SetPvmReport || this.report.SetPvmReportEventlog)
                    {
                        this.report.Report(this.jobId, Escalation.reportStage.start, this.action.Action, this.action.Description, null, null);
                    }
                }

                Job.Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] CustomizeGroupPath ({1})", jobId, CustomizeGroupPath));
                Job.Logger(DLevel.SYSTEM, string.Format(CultureInfo.CurrentCulture, "[{0}] actionExecute.Lock", this.jobId));


                this.actionExecute = new ActionSequenceExecution();
                this.actionExecute.Completed += new EventHandler(this.Completed);
                this.actionExecute.ProgressChanged += new EventHandler(this.ProgressChanged);
                this.actionExecute.DescriptionChanged += new EventHandler(this.DescriptionChanged);
                this.actionExecute.DescriptionWithLevelChanged += new EventHandler(this.DescriptionWithLevelChanged);
                this.actionExecute.AbortWithException += new EventHandler(this.Aborted);

                this.actionExecute.MachineStarted               += new EventHandler<MachineActionEventArgs>(this.MachineStarted);
                this.actionExecute.SummaryUpdated               += new EventHandler<MachineActionEventArgs>(this.UpdateSummary);
                this.actionExecute.MachineProgressChanged       += new EventHandler<MachineActionEventArgs>(this.MachineProgressChanged);
                this.actionExecute.MachineCompleted             += new EventHandler<MachineActionEventArgs>(this.MachineCompleted);
                this.actionExecute.CreateDescriptionLogTargetEventHandler += new EventHandler<MachineLogTargetEventArgs>(this.CreateDescriptionLogTarget);

                // Single attempt: a LockException is not retried here but goes to the catch, where
                // it is stored and rethrown.
                this.actionExecute.Lock(this.JobId, this.action.Action, paramList, CustomizeGroupPath);
                // Set only after the lock succeeds, so after a failed Lock, DoAction tries again
                // with its retry loop.
                this.IsLocked = true;


                if (!job.IsCalledParts)
                {
                    lock (this.action)
                    {
                        ManagementLog.ActionStartLog(EventHistoryLevel.DEBUG, jobId, this.Convert());
                    }
                }

            }
            catch (Exception e)
            {
                // Stored as the first-stage failure only if none was stored before, then rethrown
                // to the caller.
                this.HappenedExceptionFrom1stStage = e;
                throw;
            }
            finally
            {
                // Runs on success and failure alike once an execution exists.
                if (this.actionExecute != null)
                {
                    GetEventHistory();
                    ManagementLog.CreateOperationTarget(eh, JobId,
                                   actionExecute.OperationTargetList(),
                                   registeredOperationTargetList,
                                   StatusType.None);
                }
            }

        }

        /// <summary>
        /// True only after Lock succeeded; the constructor starts it at false.
        /// </summary>
        public bool IsLocked { get; private set; }

        public void Unlock()
        {
            if (this.actionExecute != null)
            {
                this.actionExecute.Unlock();
            }

            // Marks the frame finished, so a later DoAction returns at once because Lock already
            // set started.
            this.resulted = true;
        }

        public Dictionary<string, object> Parameters
        {
            get
            {
                // Returns the execution's live dictionary when one exists; otherwise a new empty
                // dictionary each call, so changes to it are not kept.
                if (this.actionExecute != null)
                {
                    return this.actionExecute.ArgumentList;
                }
                else
                {
                    return new Dictionary<string, object>();
                }
            }
        }
        public ReportMessage ReportActionData
        {
            get
            {
                List<ReportMessage.ActionParameterModel> actionParameterList = new List<ReportMessage.ActionParameterModel>();
                DescriptionAttribute desc = ActionOrder.GetMethodAttribute(this.action.Action);

                // Falls back to the owner job's id when this frame has none yet.
                string jobIdForReport = jobId;
                if (String.IsNullOrEmpty(jobIdForReport))
                {
                    jobIdForReport = job.JobId;
                }
                ReportMessage actionData = new ReportMessage(jobIdForReport);
                // An empty EventNumber on the new message is only logged, not treated as an error.
                if (String.IsNullOrEmpty(actionData.EventNumber))
                {
                    Job.Logger(DLevel.SYSTEM, String.Format(CultureInfo.CurrentCulture, "[{0}] ReportActiondata eventNumber is unknown?", jobIdForReport));
                }

                if (desc != null)
                {
                    actionData.ActionSummary = desc.ActionSequenceDescription;
                }
                actionData.ActionDescription = this.action.Description;

                Dictionary<string, object> paramList = null;
                // The execution's arguments are preferred; before an execution exists, the
                // action's own parameters are used.
                if (this.actionExecute != null && this.actionExecute.ArgumentList != null)
                {
                    paramList = this.actionExecute.ArgumentList;
                }
                else
                {
                    paramList = new Dictionary<string, object>();
                    foreach (ActionParameter param in this.action.Parameters)
                    {
                        Job.Logger(DLevel.SYSTEM, string.Format(CultureInfo.CurrentCulture, "[{0}] ReportActiondata: parameter ({1}) type:{2}", jobId, param.Subindex, param.Type.ToString()));
                        paramList.Add(param.Subindex, param.Parameter);
                    }
                }

                foreach (string subIndex in paramList.Keys)
                {
                    // Parameters with an empty name are skipped.
                    if (!String.IsNullOrEmpty(subIndex))
                    {
                        ReportMessage.ActionParameterModel actionParameter =
                            new ReportMessage.ActionParameterModel();
                        actionParameter.ParameterName = subIndex;
                        actionParameter.ModelObject = paramList[subIndex];

                        // The parameter's name is matched in the attribute's name list, and the
                        // same index gives its description.
                        for (int i = 0; desc != null && i < desc.ParameterNameList.Count; i++)
                        {
                            if (desc.ParameterNameList[i] == subIndex)
                            {
                                actionParameter.Discription = desc.ParameterDescriptionList[i];
                                break;
                            }
                        }

                        actionParameterList.Add(actionParameter);
                    }
                }

                // Parameters go out as input before the frame has a result and as output after it.
                if (!this.resulted)
                {
                    actionData.InputParameter = actionParameterList.ToArray();
                }
                else  /*アクション未完了であればtrueなので、それ以外はアウトプットパラメータをログ出力(value)*/
                {
                    actionData.OutputParameter = actionParameterList.ToArray();
                }

                actionData.HappenedException = this.happenedException;

                return actionData;
            }
        }

        private void actionComplete(string jobid)
        {
            // A warning seen anywhere in the run turns the completion into a warning log.
            if (this.isOccurredWarning)
            {
                ManagementLog.ActionWarningLog((EventHistoryLevel)ManagementLog.EventNoticeError.CONFIRM_WARN, jobid);
            }
            else
            {
                ManagementLog.ActionCompleteLog(EventHistoryLevel.DEBUG, jobid);
            }

        }

        private ActionFrame chkPreActionFrame()
        {
            // Finds the frame whose action index is one less than this one, e.g. index 3 finds
            // index 2; returns null for the first action or when no such frame exists, and the
            // first match wins.
            ActionFrame[] actionFrames = job.GetActionFrame();

            foreach (var actionFrame in actionFrames)
            {
                if (actionFrame.action.Index == this.action.Index - 1)
                {
                    return actionFrame;
                }
            }

            return null;
        }

        private void CreateDescriptionLogTarget(object source, MachineLogTargetEventArgs args)
        {
            // Null or empty machine lists are ignored.
            if (args == null || args.Machines == null || args.Machines.Count <= 0)
            {
                return;
            }
            // Copied into a ModelBase list, the element type CreateOperationTarget takes.
            List<ModelBase> machineOnlyList = new List<ModelBase>();
            foreach (var machine in args.Machines)
            {
                machineOnlyList.Add(machine);
            }
            GetEventHistory();
            // Recorded under this frame's JobId with the status type carried by the event.
            ManagementLog.CreateOperationTarget(eh, JobId,
                                                     machineOnlyList,
                                                     registeredOperationTargetList,
                                                     args.ChangedStatusType);
        }
        /// <summary>
        /// Table passed to every CreateOperationTarget call made under this frame's JobId, so those
        /// calls share one table; MachineStarted passes a fresh table for each child job instead.
        /// </summary>
        private Dictionary<Guid, OperationTarget> registeredOperationTargetList = new Dictionary<Guid, OperationTarget>();
    }
}
