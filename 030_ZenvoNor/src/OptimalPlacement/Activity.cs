using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// One step of a placement workflow. A step runs once (Start on a pool thread, Invoke on the
    /// caller's), reports progress, status, messages and event-log entries to whoever holds it
    /// (SetReportingEvent), and can be scheduled after other steps: after their end
    /// (ScheduleAfter), only after their success (ScheduleAfterSuccess), or only after their
    /// failure (ScheduleAfterFailure). A step whose predecessor did not end as required ends with
    /// ActivityResult.none without running.
    /// </summary>
    public abstract class Activity
    {
        public delegate void NotifyDelegate(Activity activity);

        /// <summary>Raised just before Execute runs.</summary>
        public event NotifyDelegate OnStart;
        /// <summary>Raised once the step has ended (run, failed, canceled or skipped).</summary>
        public event NotifyDelegate OnEnd;

        public event EventHandler ProgressChanged;
        public event EventHandler StatusChanged;
        public event EventHandler NotifyMessageHandler;
        public event EventHandler EventLogNotified;
        public event EventHandler<MachineLogTargetEventArgs> CreateDescriptionLogTargetEventHandler;

        private static int lastId;

        private readonly object dependencyLock = new object();
        private readonly List<Activity> predecessors = new List<Activity>();
        private readonly List<Activity> strictPredecessors = new List<Activity>();
        private int remaining;
        private bool blocked;
        private bool ended;

        private readonly string id;
        private int progress;
        private string status;
        private ActivityResult result = ActivityResult.unknown;

        /// <summary>The failure cause of this step, set by Execute.</summary>
        protected Exception exception;

        private EventLogArgs eventLogOnStart;
        private EventLogArgs eventLogOnNormalEnd;
        private EventLogArgs eventLogOnError;

        protected Activity()
        {
            id = Interlocked.Increment(ref lastId).ToString();
            IsCritical = true;
        }

        #region properties
        public string Id
        {
            get { return id; }
        }

        public string JobId { get; private set; }

        public int Stage { get; private set; }

        /// <summary>Short name of the kind of step, used in traces.</summary>
        public virtual string NickName
        {
            get { return "activity"; }
        }

        /// <summary>Text shown to the user for this step.</summary>
        public string Description { get; set; }

        public ActivityResult Result
        {
            get { return result; }
        }

        public Exception Exception
        {
            get { return exception; }
        }

        /// <summary>A failure of a critical step fails the workflow that holds it.</summary>
        public bool IsCritical { get; set; }

        /// <summary>Set when the resources are already locked by the caller.</summary>
        public bool SkipLock { get; set; }

        public bool CancelFlag { get; private set; }

        /// <summary>Number of steps this one waits for.</summary>
        public int DependencyCount
        {
            get { lock (dependencyLock) return predecessors.Count; }
        }

        public int Progress
        {
            get { return progress; }
            protected set
            {
                if (progress == value) return;
                progress = value;
                if (ProgressChanged != null) ProgressChanged(this, EventArgs.Empty);
            }
        }

        public string Status
        {
            get { return status; }
            protected set
            {
                if (status == value) return;
                status = value;
                if (StatusChanged != null) StatusChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region life cycle
        public virtual void Init(string jobId, int stage)
        {
            JobId = jobId;
            Stage = stage;
            lock (dependencyLock)
            {
                remaining = predecessors.Count;
                blocked = false;
                ended = false;
            }
            result = ActivityResult.unknown;
            exception = null;
        }

        public abstract ActivityResult Execute();

        public virtual void Lock() { }

        public virtual void Unlock() { }

        public virtual void Refresh(Dictionary<Guid, object> reliable) { }

        public virtual void Cancel()
        {
            CancelFlag = true;
        }

        public virtual void Cleanup() { }

        /// <summary>Runs this step on a pool thread.</summary>
        public void Start()
        {
            ThreadPool.QueueUserWorkItem(delegate { Invoke(); });
        }

        /// <summary>Runs this step on the calling thread and raises OnEnd.</summary>
        public void Invoke()
        {
            try
            {
                if (OnStart != null) OnStart(this);
                if (CancelFlag)
                {
                    result = ActivityResult.cancel;
                }
                else
                {
                    NotifyEvent(eventLogOnStart);
                    result = Execute();
                }
            }
            catch (Exception e)
            {
                EngineLogger.Trace1.Log("{0} failed : {1}", this, e);
                exception = e;
                result = ActivityResult.failure;
            }
            if (result == ActivityResult.success) NotifyEvent(eventLogOnNormalEnd);
            if (result == ActivityResult.failure) NotifyEvent(eventLogOnError);
            End();
        }

        private void End()
        {
            lock (dependencyLock)
            {
                if (ended) return;
                ended = true;
            }
            if (OnEnd != null) OnEnd(this);
        }
        #endregion

        #region dependency
        /// <summary>
        /// Runs this step after the given one ends. Unless anyResult is set, a canceled
        /// predecessor cancels this step too.
        /// </summary>
        public void ScheduleAfter(Activity preceding, bool anyResult = false)
        {
            AddPredecessor(preceding, ActivityResult.unknown, anyResult);
        }

        /// <summary>Runs this step only after the given one succeeded.</summary>
        public void ScheduleAfterSuccess(Activity preceding)
        {
            AddPredecessor(preceding, ActivityResult.success, false);
        }

        /// <summary>Runs this step once the given one has reported its end, whatever its result.</summary>
        public void ScheduleAfterNotified(Activity preceding, bool anyResult)
        {
            ScheduleAfter(preceding, anyResult);
        }

        /// <summary>
        /// Runs this step only when the given one failed (a retry); otherwise it is skipped. The
        /// given step is then no longer final for its workflow: this retry's result stands for it.
        /// </summary>
        public void ScheduleAfterFailure(Activity preceding)
        {
            if (preceding == null || preceding == this) return;
            preceding.IsCritical = false;
            AddPredecessor(preceding, ActivityResult.failure, true);
        }

        /// <param name="required">the result the predecessor must end with for this step to run (unknown: any)</param>
        private void AddPredecessor(Activity preceding, ActivityResult required, bool anyResult)
        {
            if (preceding == null || preceding == this) return;
            lock (dependencyLock)
            {
                if (predecessors.Contains(preceding)) return;
                predecessors.Add(preceding);
                if (required == ActivityResult.success) strictPredecessors.Add(preceding);
                remaining = predecessors.Count;
            }
            preceding.OnEnd += delegate(Activity finished)
            {
                OnPredecessorEnd(finished, required, anyResult);
            };
        }

        private void OnPredecessorEnd(Activity finished, ActivityResult required, bool anyResult)
        {
            bool startNow;
            lock (dependencyLock)
            {
                if (required != ActivityResult.unknown && finished.Result != required) blocked = true;
                if (required == ActivityResult.unknown && !anyResult && finished.Result == ActivityResult.cancel) CancelFlag = true;
                startNow = (--remaining == 0);
            }
            if (!startNow) return;

            if (blocked)
            {
                EngineLogger.Trace1.Log("{0} is skipped, a preceding activity did not end as required", this);
                result = ActivityResult.none;
                End();
                return;
            }
            Start();
        }

        public virtual void ShowDependency()
        {
            lock (dependencyLock)
            {
                foreach (Activity p in predecessors)
                {
                    System.Console.WriteLine(Id + " after " + p.Id + (strictPredecessors.Contains(p) ? " [success]" : " [any]"));
                }
            }
        }
        #endregion

        #region reporting
        /// <summary>Passes the child's messages, event-log entries and log targets on to the holders of this step.</summary>
        protected void SetReportingEvent(Activity child)
        {
            child.NotifyMessageHandler += (sender, args) => { NotifyMessage(args as MessageEventArgs); };
            child.EventLogNotified += (sender, args) => { NotifyEvent(args as EventLogArgs); };
            child.CreateDescriptionLogTargetEventHandler += (sender, args) => { CreateDescriptionLogTarget(args); };
            child.StatusChanged += (sender, args) => { Status = child.Status; };
        }

        public void NotifyMessage(MessageEventArgs args)
        {
            if (args != null && NotifyMessageHandler != null) NotifyMessageHandler(this, args);
        }

        public void NotifyMessage(EventHistoryLevel level, string messageFormat, params object[] args)
        {
            NotifyMessage(new MessageEventArgs(Format(messageFormat, args), level, Progress));
        }

        public void NotifyEvent(EventLogArgs args)
        {
            if (args != null && EventLogNotified != null) EventLogNotified(this, args);
        }

        public void NotifyEvent(EventLogEntryType type, int eventLogId, string messageFormat, params object[] args)
        {
            NotifyEvent(new EventLogArgs(Format(messageFormat, args), type, eventLogId));
        }

        public void NotifyEvent(EventLogEntryType type, PlacementEventId eventLogId, string messageFormat, params object[] args)
        {
            NotifyEvent(type, (int)eventLogId, messageFormat, args);
        }

        /// <summary>The event-log entry written when this step starts to run.</summary>
        protected void SetEventLogOnStart(EventLogEntryType type, PlacementEventId eventLogId, string messageFormat, params object[] args)
        {
            eventLogOnStart = new EventLogArgs(Format(messageFormat, args), type, (int)eventLogId);
        }

        /// <summary>The event-log entry written when this step succeeds.</summary>
        protected void SetEventLogOnNormalEnd(EventLogEntryType type, PlacementEventId eventLogId, string messageFormat, params object[] args)
        {
            eventLogOnNormalEnd = new EventLogArgs(Format(messageFormat, args), type, (int)eventLogId);
        }

        /// <summary>The event-log entry written when this step fails.</summary>
        protected void SetEventLogOnError(EventLogEntryType type, PlacementEventId eventLogId, string messageFormat, params object[] args)
        {
            eventLogOnError = new EventLogArgs(Format(messageFormat, args), type, (int)eventLogId);
        }

        private static string Format(string messageFormat, object[] args)
        {
            return (args == null || args.Length == 0) ? messageFormat : string.Format(messageFormat, args);
        }

        public void CreateDescriptionLogTarget(MachineLogTargetEventArgs args)
        {
            if (args != null && CreateDescriptionLogTargetEventHandler != null) CreateDescriptionLogTargetEventHandler(this, args);
        }
        #endregion

        public override string ToString()
        {
            return NickName + "#" + Id;
        }
    }

    /// <summary>
    /// A step that runs one action-sequence part. The part's parameters are set through the
    /// indexer before the run; Init hands them to a new part with the job id and stage, and the
    /// part's progress, status, messages and log targets are passed on as this step's own.
    /// PreProcess runs before the part, PostProcess after it whatever the outcome.
    /// </summary>
    public class Activity<TParts> : Activity where TParts : PartBase, new()
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private TParts parts;
        private string label;

        /// <summary>Short text naming this step in traces.</summary>
        public string Label
        {
            get { return label ?? typeof(TParts).Name; }
            set { label = value; }
        }

        public override string NickName
        {
            get { return Label; }
        }

        /// <summary>A parameter handed to the part.</summary>
        public object this[string key]
        {
            get
            {
                object value;
                return parameters.TryGetValue(key, out value) ? value : null;
            }
            set { parameters[key] = value; }
        }

        /// <summary>The part of the current run (set by Init).</summary>
        protected TParts Parts
        {
            get { return parts; }
        }

        public override void Init(string jobId, int stage)
        {
            base.Init(jobId, stage);
            parts = new TParts();
            TParts current = parts;
            current.ProgressEventHandler += (sender, args) => { Progress = current.Progress; };
            current.StatusDescriptionEventHandler += (sender, args) => { Status = current.StatusDescription; };
            current.StatusDescriptionWithLevelEventHandler += (sender, args) => { NotifyMessage(args as MessageEventArgs); };
            current.CreateDescriptionLogTargetEventHandler += (sender, args) => { CreateDescriptionLogTarget(args); };
            current.SetPartsParameter(jobId, stage, parameters);
        }

        public override void Lock()
        {
            parts.Lock();
        }

        public override void Unlock()
        {
            if (parts != null) parts.Unlock();
        }

        public override void Cancel()
        {
            base.Cancel();
            TParts current = parts;
            if (current != null) current.Cancel();
        }

        public override ActivityResult Execute()
        {
            bool canceled = false;
            Exception error = null;
            try
            {
                PreProcess();
                parts.Invoke();
                canceled = parts.IsCanceled;
            }
            catch (CancelException e)
            {
                canceled = true;
                exception = e;
            }
            catch (Exception e)
            {
                error = e;
                throw;
            }
            finally
            {
                PostProcess(canceled, error);
            }
            return canceled ? ActivityResult.cancel : ActivityResult.success;
        }

        /// <summary>Runs before the part.</summary>
        protected virtual void PreProcess() { }

        /// <summary>Runs after the part, also when it was canceled or failed.</summary>
        protected virtual void PostProcess(bool canceled, Exception exception) { }

        /// <summary>
        /// Reads the model held under key again, from reliable when another step already read it
        /// in this refresh, else from the CMDB, and hands the fresh one to the part.
        /// </summary>
        protected TModel RefreshParameter<TModel, TDao>(string key, TModel current, Dictionary<Guid, object> reliable)
            where TModel : ModelBase
            where TDao : ZenvoNor.ConfigurationManagement.Dao.Element<TModel>
        {
            if (current == null) return null;

            object known;
            TModel fresh = null;
            if (reliable != null && reliable.TryGetValue(current.ElementId, out known)) fresh = known as TModel;
            if (fresh == null)
            {
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    fresh = tran.GetDao<TDao>().Read(current.ElementId);
                }
                if (fresh == null) return current;
                if (reliable != null) reliable[current.ElementId] = fresh;
            }
            this[key] = fresh;
            return fresh;
        }
    }
}
