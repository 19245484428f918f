/*
 * Reads a machine's current power state over an out-of-band connection and keeps it for callers.
 * Worker calls PimUtility.GetPowerStatus inside connector.Execute, stores the result in
 * _powerStatus and logs it, and callers read it through the PowerStatus property. Unlike the
 * power-changing operations, it sets no timeout and starts no watcher.
 */
using System;
using System.Threading;

using ZenvoNor.Model;
using ZenvoNor.Provider.Pim.Properties;

namespace ZenvoNor.Provider.Pim
{
    using Resources = ZenvoNor.Provider.Pim.Properties.Resources;
    /// <summary>
    /// 電源状態参照
    /// </summary>
    [OperationAttribute(
        ConnectorProcFlags = ConnectorProcType.UseDeviceInfo
    )]
    public class GetPowerStatus : PimOperationBase, IGetPowerStatus, IOperation
    {
        /// <summary>
        /// Written only inside the Execute lambda in Worker; until that succeeds, PowerStatus
        /// returns the enum's default value.
        /// </summary>
        private PowerStatus _powerStatus;

        public PowerStatus PowerStatus
        {
            get { return this._powerStatus; }
        }

        public GetPowerStatus(Manager manager, Machine machine)
            : base(manager, machine, true,
                // コネクターの生成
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

                // Connector tracing is turned off when the caller is not the default owner; the
                // PowerStatus trace further down is still written in both cases.
                if (base.Owner != PimOperationBase.DefaultOwner)
                {
                    connector.IsTrace = false;
                }

                connector.Execute(ExecuteType.All, () =>
                {
                    // The assignment sits inside the lambda, so the field is set only if Execute
                    // actually runs the action and GetPowerStatus returns.
                    this._powerStatus = PimUtility.GetPowerStatus(connector.Ipmi);
                });
                PimProviderLog.TraceInfo(base.Name, string.Format("PowerStatus: {0}", this._powerStatus));

                PimProviderLog.TraceOperation(base.Name, string.Format(Resources.TraceEnd,
                    base.TargetName));
            }
            catch (ThreadAbortException)
            {
                // Caught ahead of the general handler, since ThreadAbortException derives from
                // Exception; an abort ends as OperationCompleted(true), and the field keeps
                // whatever value it had.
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
