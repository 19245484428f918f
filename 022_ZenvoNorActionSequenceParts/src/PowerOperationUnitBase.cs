using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using Scenario = ZenvoNor.Model.Scenario;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// One power operation on one machine, run for a <see cref="PowerControlTargetBase"/> part.
    /// Execute tries the machine's operations in turn (TryPrimaryOperations); each step ends by
    /// calling UnitCompleted, which runs PostProcessOnSuccess on success and raises
    /// OperationUnitCompleted once.
    /// </summary>
    public abstract class PowerOperationUnitBase : IPowerOperationUnit
    {
        /// <summary>Called when the primary operations have ended (canceled, or the last exception; null on success).</summary>
        protected delegate void PrimaryOperationsCompletedDelegate(bool canceled, Exception exception);

        /// <summary>Called when a fixed wait has ended.</summary>
        protected delegate void AfterWaitDelegate(bool canceled);

        private readonly Machine machine;
        private readonly PowerControlTargetBase caller;
        private readonly bool recordHistory;
        private readonly ManualResetEvent cancelEvent = new ManualResetEvent(false);
        private readonly Dictionary<ManagerType, Exception> failedManagers = new Dictionary<ManagerType, Exception>();
        private Exception lastFailure;
        private ManagerType succeededManager = ManagerType.Unkown;
        private Queue<IOperation> pendingOperations;
        private IOperation currentOperation;
        private PrimaryOperationsCompletedDelegate primaryCompleted;
        private int completedFlag;
        private bool completed;
        private bool canceled;
        private Exception exception;
        private int progressPercentage;
        private int stepStartPercentage;
        private int targetProgressPercentage = 100;
        private bool isAsync;

        public event EventHandler OperationUnitCompleted;
        public event EventHandler ProgressChanged;

        protected PowerOperationUnitBase(Machine machine, PowerControlTargetBase caller, bool recordHistory)
        {
            if (machine == null) { throw new ArgumentNullException("machine"); }
            this.machine = machine;
            this.caller = caller;
            this.recordHistory = recordHistory;
        }

        #region members the units give

        /// <summary>The operation's name in messages.</summary>
        protected abstract string PowerControlType { get; }

        /// <summary>Whether the operation may run on the management server (TALTANOR) machine.</summary>
        protected virtual bool ExecutableManagementServer { get { return true; } }

        /// <summary>Whether the operation may run on the management server while it runs other jobs.</summary>
        protected virtual bool ExecutableManagementServerBusy { get { return true; } }

        /// <summary>Starts the operation; every path ends in UnitCompleted.</summary>
        protected abstract void Execute();

        /// <summary>Runs once the operation succeeded, before the unit reports completion.</summary>
        protected virtual void PostProcessOnSuccess() { }

        protected virtual string MessageNoOperationsVM()
        {
            return Format(Resource.PowerOperation_NoOperations_VM, PowerControlType, Machine.Name);
        }

        protected virtual string MessageNoOperationsPM()
        {
            return Format(Resource.PowerOperation_NoOperations_PM, PowerControlType, Machine.Name);
        }

        protected string MessageNotSupported()
        {
            return Format(Resource.PowerOperation_NotSupported, PowerControlType, Machine.Name);
        }

        #endregion

        #region IPowerOperationUnit

        public Machine Machine { get { return machine; } }
        public Exception Exception { get { return exception; } }
        public bool Completed { get { return completed; } }
        public bool Canceled { get { return canceled; } }

        public int ProgressPercentage
        {
            get { return progressPercentage; }
            protected set
            {
                int v = Math.Max(0, Math.Min(100, value));
                if (v == progressPercentage) { return; }
                progressPercentage = v;
                EventHandler handler = ProgressChanged;
                if (handler != null) { handler(this, EventArgs.Empty); }
            }
        }

        /// <summary>
        /// Runs the unit: on a pool thread when isAsync, else on the caller's thread. Either way
        /// the end is told by OperationUnitCompleted (a watcher may finish it on another thread).
        /// </summary>
        public void Invoke(bool isAsync)
        {
            this.isAsync = isAsync;
            if (isAsync)
            {
                ThreadPool.QueueUserWorkItem(delegate { Start(); });
            }
            else
            {
                Start();
            }
        }

        public virtual void Cancel()
        {
            canceled = true;
            cancelEvent.Set();
            IOperation op = currentOperation;
            if (op != null && op.CancelSupported && op.IsBusy)
            {
                try { op.Cancel(); }
                catch (Exception e) { Trace("{0}({1}) : Cancel failed. {2}", PowerControlType, Machine.Name, e.Message); }
            }
        }

        #endregion

        private void Start()
        {
            try
            {
                if (IsTaltanorServer(Machine))
                {
                    if (!ExecutableManagementServer)
                    {
                        UnitCompleted(false, new InvalidOperationException(Format(Resource.PowerOperation_CannotExecuteManagementServer, PowerControlType, Machine.Name)));
                        return;
                    }
                    // The management server is busy while a job other than this one runs.
                    if (!ExecutableManagementServerBusy && ZenvoNor.DataAccess.ManagementLog.EnumerateRunningJob().Count > 1)
                    {
                        UnitCompleted(false, new InvalidOperationException(Format(Resource.PowerOperation_CannotExecuteManagementServerBusy, PowerControlType, Machine.Name)));
                        return;
                    }
                }
                Execute();
            }
            catch (Exception e)
            {
                UnitCompleted(false, e);
            }
        }

        #region what the units call

        protected PowerControlTargetBase Caller { get { return caller; } }
        protected bool IsAsync { get { return isAsync; } }

        /// <summary>The manager types whose operation failed, with the failure.</summary>
        protected Dictionary<ManagerType, Exception> FailedManagers { get { return failedManagers; } }

        /// <summary>The manager type whose operation succeeded (Unkown while none did).</summary>
        protected ManagerType SucceededManager { get { return succeededManager; } }

        /// <summary>The progress this step leads to; progress reported inside the step is scaled into it.</summary>
        protected int TargetProgressPercentage
        {
            get { return targetProgressPercentage; }
            set
            {
                stepStartPercentage = progressPercentage;
                targetProgressPercentage = value;
            }
        }

        protected void TryPrimaryOperations(IEnumerable<IOperation> operations)
        {
            TryPrimaryOperations(operations, null);
        }

        /// <summary>
        /// Runs the operations in their order until one succeeds. A NotSupportedException moves on
        /// quietly, any other failure is reported and moves on. completed gets the outcome: no
        /// exception on success, a NotSupportedException when nothing could run, else the last
        /// failure itself. Without completed, the unit ends with that outcome.
        /// </summary>
        protected void TryPrimaryOperations(IEnumerable<IOperation> operations, PrimaryOperationsCompletedDelegate completed)
        {
            primaryCompleted = completed ?? new PrimaryOperationsCompletedDelegate(UnitCompleted);
            pendingOperations = new Queue<IOperation>(operations ?? new IOperation[0]);
            if (pendingOperations.Count == 0)
            {
                primaryCompleted(false, new NotSupportedException(IsVM(Machine) ? MessageNoOperationsVM() : MessageNoOperationsPM()));
                return;
            }
            RunNextOperation();
        }

        private void RunNextOperation()
        {
            if (canceled)
            {
                primaryCompleted(true, null);
                return;
            }

            IOperation op = pendingOperations.Dequeue();
            currentOperation = op;
            NotifyTrace(Resource.PowerOperation_OperationStarted, PowerControlType, Machine.Name, ManagerName(op.Manager));
            op.ProgressChanged += OperationProgressChanged;
            op.MessageNotified += OperationMessageNotified;
            try
            {
                op.Invoke();
            }
            catch (Exception e)
            {
                // Invoke reports its failure through Exception; a throw is taken the same way.
                if (op.Exception == null)
                {
                    OperationFinished(op, e);
                    return;
                }
            }
            OperationFinished(op, op.Exception);
        }

        private void OperationFinished(IOperation op, Exception failure)
        {
            op.ProgressChanged -= OperationProgressChanged;
            op.MessageNotified -= OperationMessageNotified;
            currentOperation = null;

            if (op.Canceled || canceled)
            {
                NotifyTrace(Resource.PowerOperation_OperationCanceled, PowerControlType, Machine.Name, ManagerName(op.Manager));
                primaryCompleted(true, null);
                return;
            }

            ManagerType type = op.Manager != null ? op.Manager.Type : ManagerType.Unkown;
            if (failure == null)
            {
                succeededManager = type;
                NotifyTrace(Resource.PowerOperation_OperationCompleted, PowerControlType, Machine.Name, ManagerName(op.Manager));
                primaryCompleted(false, null);
                return;
            }

            failedManagers[type] = failure;
            if (!(failure is NotSupportedException)) { lastFailure = failure; }
            if (failure is NotSupportedException)
            {
                Trace("{0}({1}) : not supported by {2}. {3}", PowerControlType, Machine.Name, type, failure.Message);
            }
            else
            {
                NotifyWarning(Resource.PowerOperation_OperationFailed, PowerControlType, Machine.Name, ManagerName(op.Manager), failure.Message);
            }

            if (pendingOperations.Count > 0)
            {
                RunNextOperation();
                return;
            }

            Exception last = lastFailure;
            if (last == null)
            {
                primaryCompleted(false, new NotSupportedException(Format(Resource.PowerOperation_AllOperationsNotSupported, PowerControlType, Machine.Name)));
                return;
            }
            NotifyWarning(Resource.PowerOperation_AllOperationsFailed, PowerControlType, Machine.Name);
            primaryCompleted(false, (failure is NotSupportedException) ? last : failure);
        }

        private void OperationProgressChanged(object sender, EventArgs args)
        {
            IOperation op = sender as IOperation;
            if (op != null) { ScaleProgress(op.ProgressPercentage); }
        }

        private void OperationMessageNotified(object sender, MessageEventArgs args)
        {
            if (args != null && args.Message != null) { Notify(args.Level, args.Message); }
        }

        /// <summary>Progress of a child unit, scaled into the current step.</summary>
        protected void UnitProgressChanged(object sender, EventArgs args)
        {
            IPowerOperationUnit unit = sender as IPowerOperationUnit;
            if (unit != null) { ScaleProgress(unit.ProgressPercentage); }
        }

        /// <summary>Each poll of a watcher moves the progress a tenth of the way left to the step's target.</summary>
        protected void WatcherChecked(object sender, EventArgs args)
        {
            if (!PowerControlSettings.ProgressUpdate()) { return; }
            int left = targetProgressPercentage - progressPercentage;
            if (left > 1) { ProgressPercentage = progressPercentage + Math.Max(1, left / 10); }
        }

        private void ScaleProgress(int percentage)
        {
            int value = stepStartPercentage + (targetProgressPercentage - stepStartPercentage) * Math.Max(0, Math.Min(100, percentage)) / 100;
            if (value > progressPercentage) { ProgressPercentage = value; }
        }

        protected void WaitFixedTime(int milliseconds)
        {
            WaitFixedTime(milliseconds, null);
        }

        /// <summary>Waits the given time (a cancel ends it early), then calls after, or ends the unit.</summary>
        protected void WaitFixedTime(int milliseconds, AfterWaitDelegate after)
        {
            if (milliseconds > 0)
            {
                NotifyDetail(Resource.PowerControl_WaitFixedTime, Machine.Name, milliseconds / 1000);
                cancelEvent.WaitOne(milliseconds);
            }
            if (after != null)
            {
                after(canceled);
            }
            else
            {
                UnitCompleted(canceled, null);
            }
        }

        /// <summary>Runs the machine's scenarios of the given point one after another, then ends the unit.</summary>
        protected void ExecuteRunScenarios(ScenarioPoint point)
        {
            List<Scenario> scenarios = new List<Scenario>();
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                scenarios.AddRange(trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Scenario>().Enumerate(Machine, point));
            }

            foreach (Scenario scenario in scenarios)
            {
                if (canceled)
                {
                    UnitCompleted(true, null);
                    return;
                }
                Trace("{0}({1}) : Run scenario {2} ({3}).", PowerControlType, Machine.Name, scenario.Name, point);
                IRunScenario op = OperationFactory.RunScenario(Machine, scenario, null, null);
                currentOperation = op;
                op.Invoke();
                currentOperation = null;
                if (op.Canceled || op.Exception != null)
                {
                    UnitCompleted(op.Canceled, op.Exception);
                    return;
                }
            }
            UnitCompleted(false, null);
        }

        /// <summary>Ends the unit once: runs PostProcessOnSuccess on success, then raises OperationUnitCompleted.</summary>
        protected void UnitCompleted(bool canceled, Exception exception)
        {
            if (Interlocked.Exchange(ref completedFlag, 1) != 0) { return; }

            if (!canceled && exception == null)
            {
                try
                {
                    PostProcessOnSuccess();
                }
                catch (Exception e)
                {
                    exception = e;
                }
            }

            this.canceled = canceled;
            this.exception = exception;
            if (!canceled && exception == null)
            {
                ProgressPercentage = 100;
            }
            Trace("{0}({1}) : End. canceled={2} exception={3}", PowerControlType, Machine.Name, canceled, exception == null ? "" : exception.ToString());
            completed = true;

            EventHandler handler = OperationUnitCompleted;
            if (handler != null) { handler(this, EventArgs.Empty); }
        }

        /// <summary>Writes the machine's power and OS status into the CMDB.</summary>
        protected void UpdateMachineStatus(PowerStatus powerStatus, OperatingSystemStatus operatingSystemStatus)
        {
            Machine.PowerStatus = powerStatus;
            Machine.OperatingSystemStatus = operatingSystemStatus;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>().Update(Machine);
                trans.Commit();
            }
        }

        /// <summary>
        /// The manager installed on this machine (a VM server's manager, say) follows its power:
        /// connected while the machine is on, disconnected while it is off.
        /// </summary>
        protected void UpdateManagerStatus()
        {
            try
            {
                using (Transaction trans = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Manager dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                    Manager manager = dao.Find(Machine);
                    if (manager == null) { return; }
                    ConnectionStatus status = (Machine.PowerStatus == PowerStatus.PowerOn) ? ConnectionStatus.Connected : ConnectionStatus.Disconnected;
                    if (manager.ConnectionStatus == status) { return; }
                    manager.ConnectionStatus = status;
                    dao.Update(manager, false);
                    trans.Commit();
                }
            }
            catch (Exception e)
            {
                NotifyWarning(Resource.PowerOperation_FailedToUpdateConnectionStatus, Machine.Name, e.Message);
            }
        }

        protected void RecordStartup()
        {
            Record(dao => dao.Startup(Machine));
        }

        protected void RecordShutdown()
        {
            Record(dao => dao.Shutdown(Machine));
        }

        protected void RecordSuspend()
        {
            Record(dao => dao.Suspend(Machine));
        }

        protected void RecordShutdownAndStartup()
        {
            Record(dao => { dao.Shutdown(Machine); dao.Startup(Machine); });
        }

        /// <summary>Writes the power history (the machine's access history) unless the unit was made without it.</summary>
        private void Record(Action<ZenvoNor.ConfigurationManagement.Dao.Machine> write)
        {
            if (!recordHistory) { return; }
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                write(trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>());
                trans.Commit();
            }
        }

        protected static bool IsVM(Machine machine)
        {
            return ZenvoNor.DataAccess.Machine.IsVirtualMachine(machine);
        }

        protected static bool IsTaltanorServer(Machine machine)
        {
            return (machine.MachineSubType & MachineSubType.TaltanorApp) == MachineSubType.TaltanorApp;
        }

        public void Trace(string format, params object[] args)
        {
            if (caller != null)
            {
                caller.Logger(DLevel.Trace, format, args);
                return;
            }
            PartsLog.Logger(DLevel.Trace, format, args);
        }

        protected void NotifyTrace(string format, params object[] args)
        {
            Notify(EventHistoryLevel.Trace, Format(format, args));
        }

        protected void NotifyDetail(string format, params object[] args)
        {
            Notify(EventHistoryLevel.Detail, Format(format, args));
        }

        protected void NotifyWarning(string format, params object[] args)
        {
            Notify(EventHistoryLevel.Warning, Format(format, args));
        }

        private void Notify(EventHistoryLevel level, string message)
        {
            if (caller == null)
            {
                Trace("{0}", message);
                return;
            }
            lock (caller)
            {
                caller.StatusDescriptionWithLevel(caller, new MessageEventArgs(message, level, caller.Progress));
            }
        }

        private static string ManagerName(Manager manager)
        {
            if (manager == null) { return string.Empty; }
            return string.IsNullOrEmpty(manager.ProductName) ? manager.Type.ToString() : manager.ProductName;
        }

        private static string Format(string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format ?? string.Empty, args);
        }

        #endregion
    }
}
