/*
 * Sends a hard reset chassis control command over an out-of-band connection to a machine that is
 * on. Inside connector.Execute, Worker reads the power state first. If the state is Off, it
 * records Off on the machine and throws InvalidStateException instead of resetting. Unlike the
 * other power operations here, it sets no timeout and starts no watcher, so Worker ends as soon as
 * the command has been sent.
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
    /// Hard reset request operation.
    /// </summary>
    [OperationAttribute(
        RetryFlags = RetryType.Session,
        ConnectionProcFlags = ConnectionProcType.UpdateStatus,
        ConnectorProcFlags = ConnectorProcType.UseDeviceInfo
    )]
    [ClassFeatureQualifierAttribute(
        TALTANORSupportFeatures.ResetRequest
    )]
    public class ResetRequest : PimOperationBase, IResetRequest, IOperation, ISupportCheckMachine
    {
        /// <summary>
        /// Gives support checks the base class's machine, the one that will receive the reset.
        /// </summary>
        public Machine SupportCheckMachine { get { return base.Machine; } }

        public ResetRequest(Manager manager, Machine machine)
            : base(manager, machine, true, 
                       new OutBandConnector(machine)
                       )
        {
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
                        // The stored status is set to Off before the throw, so it matches the
                        // reading that caused the failure.
                        PimUtility.UpdateMachineStatus(base.Machine, PowerStatus.Off);
                        PimProviderLog.TraceError(base.Name, string.Format(Resources.ErrorPowerStateOff,
                                                        base.OperationName,
                                                        base.TargetName));

                        // Thrown inside the Execute lambda, so the reset command below is skipped;
                        // if it leaves Execute, the general catch passes it to ParseException.
                        throw new InvalidStateException(string.Format(Resources.ErrorPowerStateOff,
                                                        base.OperationName,
                                                        base.TargetName));
                    }

                    // Nothing waits for the machine after the reset, so success here only means
                    // the command call returned.
                    connector.Ipmi.Chassis.ChassisControl(PowerControl.Reset);
                });

                PimProviderLog.TraceOperation(base.Name, string.Format(Resources.TraceEnd,
                    base.TargetName));
            }
            catch (ThreadAbortException)
            {
                // ThreadAbortException is caught before the general handler, which would otherwise
                // match it, so an abort is reported with OperationCompleted(true).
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
    }
}
