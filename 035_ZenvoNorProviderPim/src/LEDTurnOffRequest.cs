/*
 * Forces a machine's chassis identify LED off over the out-of-band IPMI connection. The class
 * feature qualifier ties the class to the CANCEL_LED_ON feature, and the operation attribute
 * requests session retry and a status update on connection. Cancellation by thread abort completes
 * the operation as canceled. Any other failure is passed through ParseException and rethrown.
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
            TALTANORSupportFeatures.CANCEL_LED_ON)]
    [OperationAttribute(RetryFlags = RetryType.Session,
        ConnectionProcFlags = ConnectionProcType.UpdateStatus)]
    public class LEDTurnOffRequest : PimOperationBase, ILEDTurnOffRequest
    {
        /// <summary>
        /// Returns the same object as Machine.
        /// </summary>
        public Machine SupportCheckMachine
        {
            get { return Machine; }
        }

        public LEDTurnOffRequest(Manager manager, Machine machine)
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
                        // Unlike LEDTurnOnRequest, no fallback is tried here, so a completion-code
                        // error from the BMC goes straight to the outer catch.
                        connector.Ipmi.Chassis.ChassisIdentify(LedControl.ForceOff);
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
