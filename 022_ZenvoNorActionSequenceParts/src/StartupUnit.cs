/*
 * Starts a machine's OS and waits until a StartupWatcher, built from the startup polling timeout,
 * sees it up. It then waits a fixed time and runs the AfterOsOn scenarios. If the watcher already
 * reports the goal, the unit ends at once. Otherwise it runs the normal or quick startup
 * operations. Quick mode ends with their result. Normal mode waits on success, and on an
 * unexpected exception emulates startup by powering on through a child PowerOnUnit before waiting
 * on the watcher. Each callback wraps its work in a try, so any throw ends the unit with that
 * exception.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    internal class StartupUnit : PowerOperationUnitBase
	{
        public StartupUnit(Machine machine, bool isQuick, PowerControlTargetBase caller)
            : this(machine, isQuick, caller, true) { }

        public StartupUnit(Machine machine, bool isQuick, PowerControlTargetBase caller, bool recordHistory)
            : base(machine, caller, recordHistory)
        {
            this.isQuick = isQuick;
        }

        protected sealed override string PowerControlType { get { return Resource.PowerControlType_Startup; } }

        protected sealed override void Execute()
        {
            try
            {
                Trace("{0}({1}) : Start.", PowerControlType, Machine.Name);

                startTime = DateTime.Now;
                startupWatcher = new StartupWatcher(this, Machine, PowerControlSettings.GetStartupPollingTimeout(Machine));

                if (startupWatcher.IsAlreadyOK)
                {
                    // operationSkipped makes PostProcessOnSuccess set PowerOn and Active status
                    // even though no operation ran.
                    operationSkipped = true;
                    UnitCompleted(false, null);
                    return;
                }

                IStartup[] operations;
                if (!isQuick)
                {
                    operations = OperationFactory.Startup(Machine);
                }
                else {
                    operations = OperationFactory.QuickStartup(Machine);
                }

                TryPrimaryOperations(operations, new PrimaryOperationsCompletedDelegate(AfterStartupOperations));
            }
            catch (Exception e)
            {
                UnitCompleted(false, e);
            }
        }

        private void AfterStartupOperations(bool canceled, Exception exception)
        {
            try
            {
                if (isQuick)
                {
                    // 疎通チェックの必要はない
                    UnitCompleted(canceled, exception);
                    return;
                }

                // Cancellation and these exception kinds are reported as they are, without
                // emulation.
                if (canceled || exception is InvalidStateException || exception is System.TimeoutException || exception is CmdbOperationException)
                {
                    // OSを持つマシンに設定されていない状態で電源操作したなど
                    UnitCompleted(canceled, exception);
                    return;
                }

                if (exception == null)
                {
                    WaitAfterStartup();
                    return;
                }

                // エミュレーション
                temporaryException = exception;
                TryPowerOn();
            }
            catch (Exception e)
            {
                UnitCompleted(false, e);
            }
        }

        private void WaitAfterStartup()
        {
            // The watcher is told which manager succeeded before its state is read. If it then
            // reports IsAlreadyOK or is unavailable, the unit waits the fixed after-OS-on time and
            // then goes to AfterWaitTime.
            startupWatcher.ExcludeStartupSucceeded(SucceededManager);

            if (startupWatcher.IsAlreadyOK || !startupWatcher.IsAvailable)
            {
                WaitFixedTime(PowerControlSettings.GetStartupWaitTimeAfterOSOn(Machine, startTime), new AfterWaitDelegate(AfterWaitTime));
                return;
            }

            startupWatcher.Finished += FinishedStartupWatcher;
            startupWatcher.Start();
            NotifyDetail(Resource.Startup_WaitUntilOSOn, Machine.Name);
        }

        private void TryPowerOn()
        {
            // Progress is reset to 0 and the target set to 20 for the power-on child, and
            // WaitAfterPowerOn later raises the target to 90.
            ProgressPercentage = 0;
            // The child gets no history recording and includes the request operations, but posts
            // no request-only notice.
            powerOnUnit = new PowerOnUnit(Machine, Caller, false, true, false);
            powerOnUnit.OperationUnitCompleted += CompletedPowerOn;
            powerOnUnit.ProgressChanged += UnitProgressChanged;
            TargetProgressPercentage = 20;
            powerOnUnit.Invoke(IsAsync);
        }

        private void CompletedPowerOn(object sender, EventArgs args)
        {
            try
            {
                if (powerOnUnit.Canceled || powerOnUnit.Exception != null)
                {
                    // この時点での NotSupportedException は無視して一時的に起こされた例外を報告する
                    UnitCompleted(powerOnUnit.Canceled, (powerOnUnit.Exception is NotSupportedException) ? temporaryException : powerOnUnit.Exception);
                    return;
                }

                WaitAfterPowerOn();
            }
            catch (Exception e)
            {
                UnitCompleted(false, e);
            }
        }

        private void WaitAfterPowerOn()
        {
            if (!startupWatcher.IsAvailable)
            {
                NotifyDetail(Resource.Startup_CannotWaitUntilOSOn, Machine.Name);
                // This wait uses GetStartupWaitTimeAfterPowerOn and, unlike the other fixed waits
                // in this class, passes no AfterWaitTime callback.
                WaitFixedTime(PowerControlSettings.GetStartupWaitTimeAfterPowerOn(Machine));
                return;
            }

            TargetProgressPercentage = 90;
            // Finished is attached before Start, and per-check progress handlers are attached only
            // for non-VM machines.
            startupWatcher.Finished += FinishedStartupWatcher;
            if (!IsVM(Machine))
            {
                startupWatcher.EveryChecked += WatcherChecked;
            }
            startupWatcher.Start();
            NotifyDetail(Resource.Startup_WaitUntilOSOn, Machine.Name);
        }

        /// <summary>
        /// This handler is shared by the normal wait and the post-power-on wait. On success it
        /// still waits the fixed time computed from startTime before the scenarios run.
        /// </summary>
        private void FinishedStartupWatcher(object sender, EventArgs args)
        {
            try
            {
                if (startupWatcher.Aborted || startupWatcher.Exception != null)
                {
                    UnitCompleted(startupWatcher.Aborted, startupWatcher.Exception);
                    return;
                }

                WaitFixedTime(PowerControlSettings.GetStartupWaitTimeAfterOSOn(Machine, startTime), new AfterWaitDelegate(AfterWaitTime));
            }
            catch (Exception e)
            {
                UnitCompleted(false, e);
            }
        }

        private void AfterWaitTime(bool canceled)
        {
            try
            {
                // A canceled fixed wait ends the unit as canceled, and the AfterOsOn scenarios are
                // not run.
                if (canceled)
                {
                    UnitCompleted(true, null);
                    return;
                }

                ExecuteRunScenarios(ScenarioPoint.AfterOsOn);
            }
            catch (Exception e)
            {
                UnitCompleted(false, e);
            }
        }

        protected sealed override void PostProcessOnSuccess()
        {
            // Status is set to PowerOn and Active only when startup was skipped or emulated
            // through PowerOnUnit. After ordinary startup operations, no machine status is set
            // here.
            if (operationSkipped || powerOnUnit != null)
            {
                UpdateMachineStatus(PowerStatus.PowerOn, OperatingSystemStatus.Active);
            }

            UpdateManagerStatus();
            RecordStartup();
        }

        /// <summary>
        /// powerOnUnit is non-null only once emulation has begun, which both PostProcessOnSuccess
        /// and Cancel rely on.
        /// </summary>
        private PowerOnUnit powerOnUnit;
        private StartupWatcher startupWatcher;
        private bool isQuick;
        private bool operationSkipped = false;
        private Exception temporaryException = null;
        private DateTime startTime;

        public sealed override void Cancel()
        {
            base.Cancel();

            if (powerOnUnit != null) { powerOnUnit.Cancel(); }
            // Both objects are null until their step starts, so Cancel only forwards to what
            // exists.
            if (startupWatcher != null) { startupWatcher.Abort(); }
        }
    }
}
