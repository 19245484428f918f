/*
 * Power-cycles a machine that is already on, over an out-of-band connection, and waits for the
 * cycle to finish. Inside connector.Execute, Worker first reads the power state and throws
 * InvalidStateException if it is Off. Otherwise it sets the power-cycle interval and sends the
 * cycle chassis control command. It then hands OperationSuspend a PowerCycleWatcher together with
 * workerResume. workerResume records the On state only when that wait ended without error or
 * cancellation.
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
    /// 電源リセットオペレーション
    /// </summary>
    [ClassFeatureQualifierAttribute(
        TALTANORSupportFeatures.PowerCycle
    )]
    [OperationAttribute(
          RetryFlags = RetryType.Command | RetryType.Session,
          ConnectionProcFlags = ConnectionProcType.UpdateStatus,
          ConnectorProcFlags = ConnectorProcType.UseDeviceInfo
    )]
    public class PowerCycle : PimOperationBase, IPowerCycle, IOperation, ISupportCheckMachine
    {
        /// <summary>
        /// Returns the base class's machine, so a support check looks at the machine that will be
        /// cycled.
        /// </summary>
        public Machine SupportCheckMachine { get { return base.Machine; } }

        public PowerCycle(Manager manager, Machine machine)
            : base(manager, machine, true, 
                      new OutBandConnector(machine)
            )
        {
            base.Timeout = EnvironmentData.PowerCycleTimeout;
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

                connector.Execute(ExecuteType.All, () =>
                {
                    // 電源OFFの場合はエラー扱いにする
                    if (PimUtility.GetPowerStatus(connector.Ipmi) == PowerStatus.Off)
                    {
                        // Before failing, the stored machine status is brought in line with the
                        // Off reading, so it shows Off even though the operation throws.
                        PimUtility.UpdateMachineStatus(base.Machine, PowerStatus.Off);
                        PimProviderLog.TraceError(base.Name, string.Format(Resources.ErrorPowerStateOff,
                                                        base.OperationName,
                                                        base.TargetName));

                        // Thrown inside the Execute lambda, so the interval and cycle commands
                        // below are never sent; if it leaves Execute, the general catch passes it
                        // to ParseException.
                        throw new InvalidStateException(string.Format(Resources.ErrorPowerStateOff,
                                                        base.OperationName,
                                                        base.TargetName));
                    }

                    // The interval is clamped to fit a byte: a configured 300 becomes 255 without
                    // calling Convert.ToByte, while 10 converts to 10. A negative value would
                    // still make Convert.ToByte throw OverflowException.
                    connector.Ipmi.Chassis.SetPowerCycleInterval(
                        (255 < EnvironmentData.PowerCycleInterval) ?
                        (byte)255 : Convert.ToByte(EnvironmentData.PowerCycleInterval));

                    connector.Ipmi.Chassis.ChassisControl(PowerControl.Cycle);
                });

                // 中断は専用の処理を呼びだす
                base.OperationSuspend(new PowerCycleWatcher(
                    base.Manager, base.Machine, base.TimeLeft),
                   this.workerResume);

                PimProviderLog.TraceOperation(base.Name, string.Format(Resources.TraceEnd,
                    base.TargetName));
            }
            catch (ThreadAbortException)
            {
                // ThreadAbortException is caught before Exception, which it derives from, so an
                // abort is reported as a cancellation and never reaches ParseException.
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
            // As in the other power operations, an exception leaves the machine status unchanged,
            // and only a TimeoutException adds the power-confirm-timeout error trace.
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
                // Success here means PowerCycleWatcher finished with no exception and no
                // cancellation, so the machine is recorded as On, the state expected once a cycle
                // has completed.
                PimUtility.UpdateMachineStatus(base.Machine, PowerStatus.On);
            }

            // Called on every path, including timeouts and cancellations, so the base class always
            // receives the final cancel flag and exception.
            base.OperationCompleted(canceled, exception);

            PimProviderLog.TraceInfo(base.Name, string.Format(Resources.TraceCancelState,
                base.TargetName,
                canceled));
        }
    }
}
