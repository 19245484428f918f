/*
 * Walks every network device stored in the CMDB and refreshes each one through
 * CollectFirewallBase, under an operation-wide monitor lock and a per-device CMDB lock. Progress
 * advances by an equal integer share per device and is set to 100 at the end. Devices whose CMDB
 * lock cannot be taken are skipped but still counted toward progress.
 */
namespace ZenvoNor.Provider.FirewallProvider.Operation
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;

    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using ZenvoNor.Provider.FirewallProvider.Operation.Collect;

    public class CollectFirewall : FirewallOperationBase, ICollectFirewall
    {
        public CollectFirewall()
            : base(null, null)
        {
        }

        public void InvokeApi()
        {
            Worker();
        }

        protected override void Worker()
        {
            // The Monitor.Enter overload with a ref flag sets acquiredLock only once the lock is
            // held, so the finally exits the monitor exactly when it was entered, even if an
            // exception interrupts the call.
            bool acquiredLock = false;
            try
            {
                Monitor.Enter(OperationLockObject, ref acquiredLock);
                CollectFirewallDevice();
            }
            finally
            {
                if (acquiredLock)
                {
                    Monitor.Exit(OperationLockObject);
                }
            }
        }

        private void CollectFirewallDevice()
        {
            ChoreProcess();
            List<NetworkDevice> list = null;
            // The transaction is only read from and is disposed without Commit.
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                list = CmdbUtility.GetNetworkDevices(transaction);
            }

            // The extra 1 in the divisor leaves room for the final step and avoids dividing by
            // zero on an empty list. Example: 3 devices give 25 each, reaching 75 before the
            // closing 100, while 6 devices give 14 each, reaching 84.
            int percentage = 100 / (list.Count + 1);
            foreach (var device in list)
            {
                if (!CmdbUtility.Lock(device))
                {
                    Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.Normal, string.Format(
                        Resources.Trace_Cmdb_LockFail, ModelStringBuilder.GetNetworkDeiviceString(device)));
                    SetProgressPercentage(FirewallUtility.GetMethodName(), ProgressPercentage + percentage);
                    continue;
                }

                Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.Normal, string.Format(
                    Resources.Trace_Cmdb_LockSuccess, ModelStringBuilder.GetNetworkDeiviceString(device)));

                // Unlocking in finally releases the device even when collection throws. The
                // exception still ends the loop, so later devices are not visited.
                try
                {
                    CollectFirewallData(device);
                }
                finally
                {
                    CmdbUtility.Unlock(device);
                    Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.Normal, string.Format(
                        Resources.Trace_Cmdb_UnlockSuccess, ModelStringBuilder.GetNetworkDeiviceString(device)));
                }

                SetProgressPercentage(FirewallUtility.GetMethodName(), ProgressPercentage + percentage);
            }
            SetProgressPercentage(FirewallUtility.GetMethodName(), 100);
            ChoreProcessed();
        }

        private void CollectFirewallData(NetworkDevice device)
        {
            var action = new CollectFirewallBase(device);
            action.InvokeApi();
        }

        private void ChoreProcess()
        {
            Logger.StartLog(FirewallUtility.GetMethodName(), string.Format(
                Resources.Trace_Operation_StartCollectFirewall));

            stopwatch.Start();
        }

        private void ChoreProcessed()
        {
            stopwatch.Stop();
            NotifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.Usual_Operation_CollectFirewall));
            Logger.EndLog(FirewallUtility.GetMethodName(), string.Format(
                Resources.Trace_Operation_EndCollectFirewall), stopwatch.Elapsed.ToString());
        }
    }
}
