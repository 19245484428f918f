/*
 * Reboots a machine as a chain of asynchronous steps, each started from the previous step's
 * completion callback. Outside the IsTaltanorServer branch, Execute issues the reboot or
 * quick-reboot operations. AfterRebootOperations then either finishes, or waits a fixed time and
 * runs the RebootComplete scenarios, or falls back. A timeout on a VM falls back to a reset, and
 * other failures to a shutdown followed by a startup. A failed reset falls back further, to
 * power-off and startup. Sub-units are kept in fields so that Cancel can reach them.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// マシンを再起動するクラスです。
    /// </summary>
    class RebootUnit : PowerOperationUnitBase
    {
        ShutdownUnit shutdownUnit;
        StartupUnit startupUnit;
        ResetUnit resetUnit;
        PowerOffUnit powerOffUnit;
        /// <summary>
        /// Quick reboots never fall back; any outcome of the quick operations ends the unit.
        /// </summary>
        bool isQuick;
        /// <summary>
        /// Error that triggered the current fallback; it is reported instead of a fallback's
        /// NotSupportedException, so the caller sees the earlier cause.
        /// </summary>
        Exception temporaryException;

        /// <summary>
        /// <see cref="RebootUnit" /> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="machine">再起動するマシンを表す <see cref="Machine" /> オブジェクト。</param>
        /// <param name="isQuick">クイック再起動を行うかどうかを示す値。</param>
        /// <param name="caller">呼び出し元。<see cref="PowerControlTargetBase" /> を継承している場合は、Snapshot を保存する。</param>
        public RebootUnit(Machine machine, bool isQuick, PowerControlTargetBase caller)
            : this(machine, isQuick, caller, true)
        {
        }

        /// <summary>
        /// <see cref="RebootUnit" /> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="machine">再起動するマシンを表す <see cref="Machine" /> オブジェクト。</param>
        /// <param name="isQuick">クイック再起動を行うかどうかを示す値。</param>
        /// <param name="caller">呼び出し元。<see cref="PowerControlTargetBase" /> を継承している場合は、Snapshot を保存する。</param>
        /// <param name="recordHistory">パワー制御の履歴を DB に保存するかどうかを示す値。</param>
        public RebootUnit(Machine machine, bool isQuick, PowerControlTargetBase caller, bool recordHistory)
            : base(machine, caller, recordHistory)
        {
            this.isQuick = isQuick;
        }

        #region implements
        protected sealed override string PowerControlType
        {
            get { return Resource.PowerControlType_Reboot; }
        }

        protected sealed override bool ExecutableManagementServerBusy
        {
            get { return false; }
        }

        /// <summary>
        /// For an TALTANOR server only the reboot request is issued, and no completion handler is
        /// passed, so none of the shutdown, reset or power-off fallbacks below can follow.
        /// </summary>
        protected sealed override void Execute()
        {
            try
            {
                Trace("{0}({1}) : Start.", PowerControlType, Machine.Name);

                if (IsTaltanorServer(Machine))
                {
                    // TALTANOR の場合は RebootRequest のみを実行する
                    TryPrimaryOperations(OperationFactory.RebootRequest(Machine));
                    return;
                }

                // 再起動処理を実行
                IReboot[] rebootOperationList;
                if (!isQuick)
                {
                    rebootOperationList = OperationFactory.Reboot(Machine);
                }
                else
                {
                    rebootOperationList = OperationFactory.QuickReboot(Machine);
                }

                // AfterRebootOperations is passed as the completion callback, which is how the
                // fallback chain starts.
                TryPrimaryOperations(rebootOperationList, AfterRebootOperations);
            }
            catch (Exception ex)
            {
                UnitCompleted(false, ex);
            }
        }

        private void AfterRebootOperations(bool canceled, Exception exception)
        {
            try
            {
                if (isQuick)
                {
                    UnitCompleted(canceled, exception);
                    return;
                }

                // Cancellation, InvalidStateException and CmdbOperationException end the unit as
                // they are, with no fallback.
                if (canceled || exception is InvalidStateException || exception is CmdbOperationException)
                {
                    UnitCompleted(canceled, exception);
                    return;
                }

                // 再起動はできなかったが VM の可能性があるのであれば Reset を試みる
                if (exception is TimeoutException)
                {
                    // A timeout on a VM is retried as a reset; on any other machine the timeout is
                    // final.
                    if (IsVM(Machine))
                    {
                        TryReset();
                    }
                    else
                    {
                        UnitCompleted(canceled, exception);
                    }
                    return;
                }

                // 再起動できなかったので Shutdown + Startup を試みる
                if (exception != null)
                {
                    // For example, if the reboot fails with an operation error and shutdown then
                    // reports NotSupportedException, the unit completes with this saved reboot
                    // error.
                    temporaryException = exception;
                    TryShutdown();
                    return;
                }

                // Reached only after a clean reboot: it waits the configured reboot wait time for
                // this machine, and then AfterWaitTime runs the RebootComplete scenarios.
                WaitFixedTime(PowerControlSettings.GetRebootWaitTimeAfterOSOn(Machine), AfterWaitTime);
            }
            catch (Exception ex)
            {
                UnitCompleted(false, ex);
            }
        }

        private void AfterWaitTime(bool canceled)
        {
            try
            {
                if (canceled)
                {
                    // A cancel during the wait completes as canceled, with no error.
                    UnitCompleted(true, null);
                    return;
                }

                ExecuteRunScenarios(ScenarioPoint.RebootComplete);
            }
            catch (Exception ex)
            {
                UnitCompleted(false, ex);
            }
        }
        #endregion

        private void TryShutdown()
        {
            // Progress restarts at 0, with a target of 50 for the shutdown and 100 for the startup
            // that follows, so the two share the range.
            ProgressPercentage = 0;

            shutdownUnit = new ShutdownUnit(Machine, false, false, Caller, false);
            shutdownUnit.OperationUnitCompleted += CompletedShutdown;
            shutdownUnit.ProgressChanged += UnitProgressChanged;

            TargetProgressPercentage = 50;
            // IsAsync is passed through, so the sub-unit runs in the same mode as this unit.
            shutdownUnit.Invoke(IsAsync);
        }

        private void CompletedShutdown(object sender, EventArgs args)
        {
            try
            {
                if (shutdownUnit.Canceled || shutdownUnit.Exception != null)
                {
                    // A shutdown timeout on a VM also falls back to a reset instead of ending.
                    if (shutdownUnit.Exception is TimeoutException && IsVM(Machine))
                    {
                        TryReset();
                        return;
                    }
                    // A NotSupportedException from shutdown is replaced by the saved reboot error.
                    UnitCompleted(shutdownUnit.Canceled, shutdownUnit.Exception is NotSupportedException ? temporaryException : shutdownUnit.Exception);
                    return;
                }

                // Shutdown succeeded, so startup brings the machine back; the field is
                // overwritten, and Cancel reaches the new unit.
                startupUnit = new StartupUnit(Machine, false, Caller, false);
                startupUnit.OperationUnitCompleted += CompletedStartup;
                startupUnit.ProgressChanged += UnitProgressChanged;

                TargetProgressPercentage = 100;
                startupUnit.Invoke(IsAsync);
            }
            catch (Exception ex)
            {
                UnitCompleted(false, ex);
            }
        }

        private void CompletedStartup(object sender, EventArgs args)
        {
            try
            {
                // A startup timeout on a VM leads to a reset; any other result, success included,
                // ends the unit.
                if (startupUnit.Exception is TimeoutException && IsVM(Machine))
                {
                    TryReset();
                    return;
                }

                UnitCompleted(startupUnit.Canceled, startupUnit.Exception);
            }
            catch (Exception ex)
            {
                UnitCompleted(false, ex);
            }
        }

        private void TryReset()
        {
            ProgressPercentage = 0;
            // Warns with the machine name before the reset starts.
            NotifyWarning(Resource.Reboot_TimeoutedAndTryReset, Machine.Name);

            resetUnit = new ResetUnit(Machine, Caller, false, false, false);
            resetUnit.OperationUnitCompleted += CompletedReset;
            resetUnit.ProgressChanged += UnitProgressChanged;

            TargetProgressPercentage = 50;
            resetUnit.Invoke(IsAsync);
        }

        private void CompletedReset(object sender, EventArgs args)
        {
            try
            {
                if (resetUnit.Canceled)
                {
                    UnitCompleted(resetUnit.Canceled, null);
                    return;
                }
                // A failed reset is saved in temporaryException, and power-off is tried instead.
                if (resetUnit.Exception != null)
                {
                    temporaryException = resetUnit.Exception;
                    this.TryPowerOff();
                    return;
                }

                // After a successful reset, the machine is started again.
                TryStartupForRetry();
            }
            catch (Exception ex)
            {
                UnitCompleted(false, ex);
            }
        }

        private void TryPowerOff()
        {
            ProgressPercentage = 0;

            powerOffUnit = new PowerOffUnit(Machine, Caller, false);
            powerOffUnit.OperationUnitCompleted += CompletedPowerOff;
            powerOffUnit.ProgressChanged += UnitProgressChanged;

            TargetProgressPercentage = 50;
            powerOffUnit.Invoke(IsAsync);
        }

        private void CompletedPowerOff(object sender, EventArgs args)
        {
            try
            {
                if (powerOffUnit.Canceled || powerOffUnit.Exception != null)
                {
                    // A NotSupportedException from power-off reports the saved reset error
                    // instead.
                    UnitCompleted(powerOffUnit.Canceled, powerOffUnit.Exception is NotSupportedException ? temporaryException : powerOffUnit.Exception);
                    return;
                }

                TryStartupForRetry();
            }
            catch (Exception ex)
            {
                UnitCompleted(false, ex);
            }
        }

        private void TryStartupForRetry()
        {
            startupUnit = new StartupUnit(Machine, false, Caller, false);
            startupUnit.OperationUnitCompleted += CompletedStartupForRetry;
            startupUnit.ProgressChanged += UnitProgressChanged;

            TargetProgressPercentage = 100;
            startupUnit.Invoke(IsAsync);
        }

        private void CompletedStartupForRetry(object sender, EventArgs args)
        {
            // End of every fallback chain: the retry startup's outcome becomes the unit's outcome,
            // with no further fallback.
            UnitCompleted(startupUnit.Canceled, startupUnit.Exception);
        }

        protected sealed override void PostProcessOnSuccess()
        {
            UpdateManagerStatus();
            RecordShutdownAndStartup();
        }

        public sealed override void Cancel()
        {
            // Cancels this unit first and then each sub-unit created so far; the startupUnit field
            // holds only the latest startup unit.
            base.Cancel();

            if (shutdownUnit != null)
            {
                shutdownUnit.Cancel();
            }
            if (startupUnit != null)
            {
                startupUnit.Cancel();
            }
            if (resetUnit != null)
            {
                resetUnit.Cancel();
            }
            if (powerOffUnit != null)
            {
                powerOffUnit.Cancel();
            }
        }
    }
}
