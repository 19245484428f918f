/*
 * Reads the current SEL erase progress of one machine over IPMI and exposes it through
 * ErasureStatus. Worker sends the Clear SEL command with the status request, stores the returned
 * progress and logs it. The NonNotify flag on the attribute makes PimOperationBase.DoNotify false,
 * so event-history notification is skipped.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.OutOfBand;
using ZenvoNor.Provider.Pim.Properties;
using ZenvoNor;
using System.Threading;

namespace ZenvoNor.Provider.Pim
{
    using Resources = ZenvoNor.Provider.Pim.Properties.Resources;
    [OperationAttribute(OperationProcFlags = OperationProcType.NonNotify)]
    public class GetErasureStatus : PimOperationBase
    {
        private ErasureProgress _erasureStatus;

        public ErasureProgress ErasureStatus { get { return _erasureStatus; } }

        public GetErasureStatus(Manager manager, Machine machine)
            : base(manager, machine, true, new OutBandConnector(machine))
        {
        }

        protected override void Worker()
        {
            try
            {
                PimProviderLog.TraceOperation(Name,
                    string.Format(Resources.TraceStart, TargetName, Owner, InvokeType));

                OutBandConnector connector = (OutBandConnector)Connectors[ConnectType.OutBand];
                // The check is a string comparison against the static DefaultOwner, so changing
                // DefaultOwner changes which callers keep IPMI tracing.
                if (Owner != PimOperationBase.DefaultOwner)
                    //「後始末」以外のオペレーションでは、PimIpmiClientのログビューアへのトレース出力を行わない。
                    connector.IsTrace = false;
                connector.Execute(ExecuteType.All,
                    delegate()
                    {
                        // The field is assigned inside the delegate. If Execute fails before this
                        // line, it keeps its previous value, which starts as the enum's default.
                        _erasureStatus = connector.Ipmi.Storage.ClearSel(ClearControl.Status);
                    });
                PimProviderLog.TraceInfo(Name, string.Format("ErasureProgress: {0}", _erasureStatus));
                PimProviderLog.TraceOperation(Name, string.Format(Resources.TraceEnd, TargetName));
            }
            catch (ThreadAbortException)
            {
                PimProviderLog.TraceInfo(Name, string.Format(Resources.TraceOperationCanceled, OperationName, TargetName));
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(PimUtility.GetMethodName(), ex);
            }
        }
    }
}
