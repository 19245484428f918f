/*
 * Turns a machine's chassis identify LED on over the out-of-band IPMI connection, tied to the
 * LED_ON feature. It follows the same pattern as LEDTurnOffRequest. If the BMC rejects the
 * force-on request with a completion-code error, a warning is logged and the default identify
 * command is sent instead. That one kind of refusal therefore does not fail the operation.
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
    [ClassFeatureQualifierAttribute(
           TALTANORSupportFeatures.LED_ON)]
    [OperationAttribute(RetryFlags = RetryType.Session,
        ConnectionProcFlags = ConnectionProcType.UpdateStatus)]
    public class LEDTurnOnRequest : PimOperationBase, ILEDTurnOnRequest
    {
        public Machine SupportCheckMachine
        {
            get { return Machine; }
        }

        public LEDTurnOnRequest(Manager manager, Machine machine)
            : base(manager, machine, true, new OutBandConnector(machine))
        { }

        protected override void Worker()
        {
            try
            {
                PimProviderLog.TraceOperation(Name,
                    string.Format(Resources.TraceStart, TargetName, Owner, InvokeType));

                OutBandConnector connector = (OutBandConnector)Connectors[ConnectType.OutBand];
                connector.Execute(ExecuteType.All,
                    delegate()
                    {
                        try
                        {
                            // Only PimIpmiCmpCodeException triggers the fallback; any other
                            // exception from this call leaves the delegate unhandled.
                            connector.Ipmi.Chassis.ChassisIdentify(LedControl.ForceOn);
                        }
                        catch (PimIpmiCmpCodeException ex)
                        {
                            PimProviderLog.TraceWarn(Name, string.Format(Resources.TraceWarn,
                                PimUtility.GetMethodName(), OperationName, TargetName, "<<<< LedControl.ForceOn"), ex);
                            // LedControl.Default is the second attempt. If it also fails, that
                            // exception reaches the outer catch and is parsed and rethrown.
                            connector.Ipmi.Chassis.ChassisIdentify(LedControl.Default);
                        }
                    });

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
