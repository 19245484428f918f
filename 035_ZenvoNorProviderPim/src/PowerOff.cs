/*
 * Turns a machine's power off with the down chassis control command over an out-of-band
 * connection, then waits until the machine reports PowerStatus.Off. Worker sends the command
 * inside connector.Execute. It then passes OperationSuspend a PowerStatusWatcher built with
 * base.TimeLeft, together with workerResume. workerResume receives the result of that wait, marks
 * the machine Off only on a clean finish, and reports completion to the base class.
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
    /// Power off operation.
    /// </summary>
    [ClassFeatureQualifierAttribute(
        TALTANORSupportFeatures.PowerOff
    )]
    [OperationAttribute(
        RetryFlags=RetryType.Command | RetryType.Session,
        ConnectionProcFlags=ConnectionProcType.UpdateStatus,
        ConnectorProcFlags=ConnectorProcType.vIO
    )]
    public class PowerOff : PimOperationBase, IPowerOff, IOperation, ISupportCheckMachine
    {
        /// <summary>
        /// Gives support checks the same machine the base class holds for this operation.
        /// </summary>
        public Machine SupportCheckMachine { get { return base.Machine; } }

        public PowerOff(Manager manager, Machine machine)
            : base(manager, machine, true, 
                       new OutBandConnector(machine)
                   )
        {
            // PowerOffTimeout is set in the constructor, so it is already in place before Worker
            // starts.
            base.Timeout = EnvironmentData.PowerOffTimeout;   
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

                // Only the command is sent inside Execute; unlike PowerCycle and ResetRequest, the
                // current power state is not read first.
                connector.Execute(ExecuteType.All, () =>
                {
                    connector.Ipmi.Chassis.ChassisControl(PowerControl.Down);
                });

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
                // ThreadAbortException is caught ahead of Exception, which it derives from, so an
                // abort ends as OperationCompleted(true) instead of going to ParseException.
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
            // When the wait ends with an exception, the machine status is left as it was; a
            // TimeoutException also logs the power-confirm-timeout error.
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
                // Reached only with no exception and no cancellation, so Off is stored only once
                // the watcher's wait for PowerStatus.Off has finished without error.
                PimUtility.UpdateMachineStatus(base.Machine, PowerStatus.Off);
            }

            // Reached on every path, so the base class learns the cancel flag and exception even
            // after a timeout.
            base.OperationCompleted(canceled, exception);

            PimProviderLog.TraceInfo(base.Name, string.Format(Resources.TraceCancelState,
                base.TargetName,
                canceled));
        }
    }
}
