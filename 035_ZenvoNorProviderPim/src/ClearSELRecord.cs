/*
 * Clears a machine's System Event Log over the out-of-band IPMI connection and waits for the erase
 * to finish before completing. Worker sends the initiate-erase command and sets progress to 50. It
 * then suspends the operation on an ErasureStatusWatcher that waits for ErasureProgress.Completed
 * within TimeLeft, with workerResume passed as the resume callback. workerResume logs a timeout
 * specially and finishes the operation with whatever cancel flag and exception it is given.
 */
using System;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.OutOfBand;
using ZenvoNor.Provider.Pim.Properties;
using System.Threading;

namespace ZenvoNor.Provider.Pim
{
    using Resources = ZenvoNor.Provider.Pim.Properties.Resources;
    [OperationAttribute(
        RetryFlags = RetryType.Session,
        ConnectionProcFlags = ConnectionProcType.UpdateStatus
        )]
    public class ClearSELRecord : PimOperationBase, IClearSELRecord
    {
        public ClearSELRecord(Manager manager, Machine machine)
            : base(manager, machine, true, new OutBandConnector(machine))
        {
            this.Timeout = EnvironmentData.ClearSELTimeout;
        }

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
                        // This only starts the erase; completion is detected separately by the
                        // watcher that follows.
                        connector.Ipmi.Storage.ClearSel(ClearControl.InitiateErase);
                    });

                this.ProgressPercentage = 50;
                // Completion is left to workerResume, so on the normal path this Worker never
                // calls OperationCompleted itself.
                OperationSuspend(new ErasureStatusWatcher(Manager, Machine, ErasureProgress.Completed, TimeLeft), workerResume);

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

        private void workerResume(bool canceled, Exception exception)
        {
            if (exception != null)
            {
                // A timeout means the erase was not seen as completed in time. It gets its own
                // error trace, but every exception, timeout or not, is still passed to
                // OperationCompleted.
                if (exception is TimeoutException)
                    PimProviderLog.TraceError(Name, string.Format(Resources.ErrorSELConfirmTimeout, OperationName, TargetName));
            }

            OperationCompleted(canceled, exception);

            PimProviderLog.TraceInfo(Name, string.Format(Resources.TraceCancelState, TargetName, canceled));
        }
    }
}
