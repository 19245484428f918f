/*
 * Shuts down a machine's OS and then confirms power-off with a PowerOffWatcher built from the
 * machine's shutdown polling timeout. Execute finishes at once if the watcher reports the goal
 * already reached: IsPermissiveOK in permissive mode, IsAlreadyOK otherwise. If not, it runs the
 * safe or normal shutdown operations, and AfterShutdownOperations decides the result. A
 * TargetNotRespondingException from a failed manager, an unusable watcher, or a watcher failure
 * that matches the failed managers can turn a failure into success or into a fixed wait.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    internal class ShutdownUnit : PowerOperationUnitBase
	{
        public ShutdownUnit(Machine machine, bool isSafe, bool isPermissive, PowerControlTargetBase caller)
            : this(machine, isSafe, isPermissive, caller, true) { }

        public ShutdownUnit(Machine machine, bool isSafe, bool isPermissive, PowerControlTargetBase caller, bool recordHistory)
            : base(machine, caller, recordHistory)
        {
            this.isSafe = isSafe;
            this.isPermissive = isPermissive;
        }

        protected sealed override string PowerControlType { get { return Resource.PowerControlType_Shutdown; } }
        protected sealed override bool ExecutableManagementServer { get { return false; } }

        protected sealed override void Execute()
        {
            try
            {
                Trace("{0}({1}) : Start.", PowerControlType, Machine.Name);

                startTime = DateTime.Now;
                powerOffWatcher = new PowerOffWatcher(this, Machine, PowerControlSettings.GetShutdownPollingTimeout(Machine));

                if (isPermissive)
                {
                    Trace("Permissive mode");
                    if (powerOffWatcher.IsPermissiveOK)
                    {
                        // permissiveOK later makes PostProcessOnSuccess use the watcher's
                        // PermissiveOKResult as the power status and skip RecordShutdown.
                        permissiveOK = true;
                        UnitCompleted(false, null);
                        return;
                    }
                }
                else
                {
                    if (powerOffWatcher.IsAlreadyOK)
                    {
                        UnitCompleted(false, null);
                        return;
                    }
                }

                // Only non-VM machines get 80 as the target here.
                if (!IsVM(Machine))
                {
                    TargetProgressPercentage = 80;
                }

                TryPrimaryOperations(
                    (isSafe ? OperationFactory.SafeShutdown(Machine) : OperationFactory.Shutdown(Machine)),
                    new PrimaryOperationsCompletedDelegate(AfterShutdownOperations));
            }
            catch (Exception e)
            {
                UnitCompleted(false, e);
            }
        }

        /// <summary>
        /// Cancellation ends the unit as canceled with no exception. An error still counts as
        /// success only if some failed manager reported TargetNotRespondingException and either the
        /// watcher is unusable or CheckPowerStatus returns true. With no error, the unit ends at
        /// once if Machine.PowerStatus already reads PowerOff, and otherwise waits for power-off.
        /// </summary>
        private void AfterShutdownOperations(bool canceled, Exception exception)
        {
            try
            {
                if (canceled)
                {
                    UnitCompleted(true, null);
                    return;
                }

                if (exception != null)
                {
                    if (!FailedWithTargetNotResponding())
                    {
                        UnitCompleted(false, exception);
                        return;
                    }

                    // With no way to poll, a non-responding target is treated as already shut
                    // down, and a detail notice says so.
                    if (!powerOffWatcher.IsAvailable)
                    {
                        NotifyDetail(Resource.Shutdown_AlreadyDoneBecauseNotResponding, Machine.Name);
                        UnitCompleted(false, null);
                        return;
                    }

                    // CheckPowerStatus decides the outcome: true gives success, and false reports
                    // the original shutdown exception.
                    UnitCompleted(false, ((powerOffWatcher.CheckPowerStatus()) ? null : exception));
                    return;
                }

                if (Machine.PowerStatus == ZenvoNor.PowerStatus.PowerOff)
                {
                    UnitCompleted(false, null);
                    return;
                }

                WaitForCompletionOfPowerOff();
            }
            catch (Exception e)
            {
                UnitCompleted(false, e);
            }
        }

        /// <summary>
        /// Scans every exception in FailedManagers. A single TargetNotRespondingException is enough
        /// to return true, and an empty map gives false.
        /// </summary>
        private bool FailedWithTargetNotResponding()
        {
            foreach (Exception exception in FailedManagers.Values)
            {
                if (exception is TargetNotRespondingException) { return true; }
            }
            return false;
        }

        private void WaitForCompletionOfPowerOff()
        {
            if (!powerOffWatcher.IsAvailable)
            {
                // The unusable-watcher case falls back to a fixed wait measured with startTime,
                // and no completion callback is passed.
                NotifyDetail(Resource.Shutdown_CannotWaitUntilPowerOff, Machine.Name);
                WaitFixedTime(PowerControlSettings.GetShutdownWaitTimeAfterOSOff(Machine, startTime));
                return;
            }

            // Finished is subscribed before Start, so a result raised during Start still reaches
            // FinishedPowerOffWatcher. Per-check progress handlers are attached only for non-VM
            // machines.
            powerOffWatcher.Finished += FinishedPowerOffWatcher;
            TargetProgressPercentage = 100;
            if (!IsVM(Machine))
            {
                powerOffWatcher.EveryChecked += WatcherChecked;
            }
            powerOffWatcher.Start();
        }

        private void FinishedPowerOffWatcher(object sender, EventArgs args)
        {
            try
            {
                // An aborted watcher, as after Cancel, ends the unit as canceled.
                if (powerOffWatcher.Aborted)
                {
                    UnitCompleted(true, null);
                    return;
                }

                if (powerOffWatcher.Exception != null)
                {
                    if (AcceptFailureOfPowerOffWatcher())
                    {
                        WaitFixedTime(PowerControlSettings.GetShutdownWaitTimeAfterOSOff(Machine, startTime));
                        return;
                    }

                    UnitCompleted(false, powerOffWatcher.Exception);
                    return;
                }

                UnitCompleted(false, null);
            }
            catch (Exception e)
            {
                UnitCompleted(false, e);
            }
        }

        /// <summary>
        /// The watcher failure is accepted only under three conditions. There must be failed
        /// managers, the watcher must not have timed out, and every manager in ManagerAndException
        /// must also be in FailedManagers with an exception of exactly the same runtime type. For
        /// example, TargetNotRespondingException in both places passes, while a different type or
        /// an absent manager rejects. An empty ManagerAndException passes. On acceptance, a warning
        /// lists each manager's product name and message.
        /// </summary>
        private bool AcceptFailureOfPowerOffWatcher()
        {
            if (FailedManagers.Count <= 0) { return false; }
            if (powerOffWatcher.Exception is System.TimeoutException) { return false; }

            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<Manager, Exception> pair in powerOffWatcher.ManagerAndException)
            {
                if (!FailedManagers.ContainsKey(pair.Key.Type)) { return false; }
                if (pair.Value.GetType() != FailedManagers[pair.Key.Type].GetType()) { return false; }

                builder.AppendFormat("[{0}] {1} ", pair.Key.ProductName, pair.Value.Message);
            }

            NotifyWarning(Resource.Shutdown_FailedToGetPowerStatus, Machine.Name, builder.ToString().Trim());
            return true;
        }

        protected sealed override void PostProcessOnSuccess()
        {
            UpdateMachineStatus(permissiveOK ? powerOffWatcher.PermissiveOKResult : ZenvoNor.PowerStatus.PowerOff, OperatingSystemStatus.NotActive);
            UpdateManagerStatus();

            // A permissive early finish ran no shutdown operations, so no shutdown is recorded.
            if (!permissiveOK)
            {
                RecordShutdown();
            }
        }

        private PowerOffWatcher powerOffWatcher;
        private bool isSafe;
        private bool isPermissive;
        private bool permissiveOK = false;
        private DateTime startTime;

        public sealed override void Cancel()
        {
            base.Cancel();

            // The watcher is null until Execute builds it.
            if (powerOffWatcher != null) { powerOffWatcher.Abort(); }
        }
    }
}
