/*
 * Turns a machine's power on with the up chassis control command over an out-of-band connection,
 * then waits until the machine reports PowerStatus.On. Worker sends the command inside
 * connector.Execute. It then hands OperationSuspend a PowerStatusWatcher built with base.TimeLeft,
 * together with workerResume. workerResume receives the outcome of that wait, stores On only on a
 * clean finish, and always reports completion to the base class.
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
    /// Power on operation.
    /// </summary>
    [ClassFeatureQualifierAttribute(
        TALTANORSupportFeatures.PowerOn
    )]
    [OperationAttribute(
        RetryFlags = RetryType.Command | RetryType.Session,
        ConnectionProcFlags = ConnectionProcType.UpdateStatus,
        ConnectorProcFlags = ConnectorProcType.vIO
    )]
    public class PowerOn : PimOperationBase, IPowerOn, IOperation, ISupportCheckMachine
    {
        /// <summary>
        /// Lets support checks reach the machine held by the base class.
        /// </summary>
        public Machine SupportCheckMachine { get { return base.Machine; } }

        public PowerOn(Manager manager, Machine machine)
            : base(manager, machine, true,  
                        new OutBandConnector(machine)
            )
        {
            // PowerOnTimeout is assigned in the constructor, so it is set before Worker runs.
            base.Timeout = EnvironmentData.PowerOnTimeout;   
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

                OutBandConnector connector = 
                    (OutBandConnector)base.Connectors[ConnectType.OutBand];

                // No power-state check precedes the up command, so it is sent whatever the
                // machine's current state is.
                connector.Execute(ExecuteType.All, () =>
                {
                    connector.Ipmi.Chassis.ChassisControl(PowerControl.Up);
                });

                // 中断は専用の処理を呼びだす
                base.OperationSuspend(new PowerStatusWatcher(
                    base.Manager, base.Machine, PowerStatus.On,
                    base.TimeLeft),
                    this.workerResume);

                PimProviderLog.TraceOperation(base.Name, string.Format(Resources.TraceEnd,
                    base.TargetName));
            }
            catch (ThreadAbortException)
            {
                // Must precede the general catch because ThreadAbortException derives from
                // Exception; an abort is logged as canceled and completed with
                // OperationCompleted(true).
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
            // An exception from the wait leaves the stored status unchanged; only a
            // TimeoutException gets the power-confirm-timeout error trace.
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
                // Runs only when the wait ended without exception or cancellation, so On is stored
                // only after the watcher's wait for PowerStatus.On has finished without error.
                PimUtility.UpdateMachineStatus(base.Machine, PowerStatus.On);
            }

            // Called on every path, so timeouts and cancellations are reported to the base class
            // the same way as successes.
            base.OperationCompleted(canceled, exception);

            PimProviderLog.TraceInfo(base.Name, string.Format(Resources.TraceCancelState,
                base.TargetName,
                canceled));
        }
    }
}
