/*
 * Sends a shutdown-command chassis control request to a machine over an out-of-band connection,
 * then waits for the machine to report power off. Worker logs the start and sends the command
 * inside connector.Execute. It then sets progress to 20 and hands OperationSuspend a
 * PowerStatusWatcher that targets PowerStatus.Off, together with workerResume. workerResume is the
 * callback that receives the result of that wait. It records the Off state only when the wait
 * ended without error or cancellation, then reports completion to the base class.
 */
using System;
using System.Threading;

using ZenvoNor.Model;
using ZenvoNor.OutOfBand;
using ZenvoNor.Provider.Pim.Properties;

namespace ZenvoNor.Provider.Pim
{
    using Resources = ZenvoNor.Provider.Pim.Properties.Resources;
    /// <summary>
    /// ACPI shutdown operation.
    /// </summary>
    [OperationAttribute(
        RetryFlags = RetryType.Command | RetryType.Session,
        ConnectionProcFlags = ConnectionProcType.UpdateStatus
    )]
    [ClassFeatureQualifierAttribute(
        TALTANORSupportFeatures.ACPIShutdown,
        typeof(IAcpiShutdown)
    )]
    [ClassFeatureQualifierAttribute(
        TALTANORSupportFeatures.Shutdown,
        typeof(IShutdown)
    )]
    public class AcpiShutdown : PimOperationBase, IShutdown, IAcpiShutdown, IOperation, ISupportCheckMachine
    {
        /// <summary>
        /// Exposes the machine held by the base class so a support check can run against the same
        /// machine this operation drives.
        /// </summary>
        public Machine SupportCheckMachine { get { return base.Machine; } }

        public AcpiShutdown(Manager manager, Machine machine)
            : base(manager, machine, true, 
                      new OutBandConnector(machine)
                      )
        {
            base.Timeout = EnvironmentData.ShutdownTimeout;
        }

        // メイン処理
        protected override void Worker()
        {
            try
            {
                PimProviderLog.TraceOperation(base.Name, string.Format(Resources.TraceStart,
                    base.TargetName,
                    base.Owner,
                    base.InvokeType));

                // The cast expects the OutBand entry in Connectors to be an OutBandConnector,
                // which the constructor supplies; any other type there would raise
                // InvalidCastException, and the general catch would pass it to ParseException.
                OutBandConnector connector = 
                    (OutBandConnector)base.Connectors[ConnectType.OutBand];

                connector.Execute(ExecuteType.All, () =>
                {
                    connector.Ipmi.Chassis.ChassisControl(PowerControl.ShutdownCommand);
                });

                // Progress is set only after Execute has returned from sending the command, and
                // before the wait for power off begins.
                base.ProgressPercentage = 20;

                // 中断は専用の処理を呼びだす
                base.OperationSuspend(new PowerStatusWatcher(
                    base.Manager, base.Machine, PowerStatus.Off,
                    base.TimeLeft),
                    this.workerResume);

                PimProviderLog.TraceOperation(base.Name, string.Format(Resources.TraceEnd,
                    base.TargetName));
            }
            catch (ThreadAbortException)
            {
                // This handler has to stay ahead of the general catch because ThreadAbortException
                // derives from Exception; an abort is logged as a cancellation and reported with
                // OperationCompleted(true) instead of going to ParseException.
                PimProviderLog.TraceInfo(base.Name, string.Format(Resources.TraceOperationCanceled,
                    base.OperationName,
                    base.TargetName));

                base.OperationCompleted(true);

                return;
            }
            catch (Exception ex)
            {
                throw this.ParseException(PimUtility.GetMethodName(), ex);
            }            
        }

        /// <summary>
        /// 中断処理
        /// </summary>
        /// <param name="canceled"></param>
        /// <param name="exception"></param>
        private void workerResume(bool canceled, Exception exception)
        {

            // A non-null exception takes priority over the cancel flag: the machine status is left
            // untouched, and only a TimeoutException gets the power-confirm-timeout error trace.
            if (exception != null)
            {
                if (exception is TimeoutException)
                {
                    PimProviderLog.TraceError(base.Name, string.Format(Resources.ErrorPowerConfirmTimeout,
                        base.OperationName,
                        base.TargetName));
                }
            }
            else if (!canceled)
            {
                // Reached only when the wait finished with no exception and no cancellation, so
                // the stored status becomes Off only after the watcher's wait succeeded.
                PimUtility.UpdateMachineStatus(base.Machine, PowerStatus.Off);
            }

            // Runs on every path through this method, handing both the cancel flag and any
            // exception to the base class.
            base.OperationCompleted(canceled, exception);

            PimProviderLog.TraceInfo(base.Name, string.Format(Resources.TraceCancelState,
                base.TargetName,
                canceled));
        }
    }
}
