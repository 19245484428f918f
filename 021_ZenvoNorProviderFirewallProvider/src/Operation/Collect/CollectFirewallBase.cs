/*
 * Refreshes one firewall device record by opening SSH, clearing its delete-pending sub-status,
 * reading its model name, closing SSH and writing the device to the CMDB. If the SSH connection
 * fails, the device is instead flagged delete-pending and saved before the connection error is
 * raised, so an unreachable device is marked in the CMDB.
 */
namespace ZenvoNor.Provider.FirewallProvider.Operation.Collect
{
    using System;

    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;

    public class CollectFirewallBase : FirewallOperationBase
    {
        public CollectFirewallBase(NetworkDevice device)
            : base(null, device)
        {
        }

        public void InvokeApi()
        {
            Worker();
        }

        protected override void Worker()
        {
            CollectFirewallDevice();
            UpdateNetworkDeviceToCmdb();
        }

        private void CollectFirewallDevice()
        {
            ConnectFirewall();

            // Runs only after a successful connection. The finally closes the session even if
            // reading product data throws, and that exception then leaves Worker before the CMDB
            // update.
            try
            {
                NetworkDevice.ManagedSubStatus = FirewallUtility.ChangeDeletePending
                    (NetworkDevice.ManagedSubStatus, false);
                NetworkDevice.ModelName = GetProductData();
            }
            finally
            {
                SSHClose();
            }
        }
        
        private void ConnectFirewall()
        {
            try
            {
                SSHOpen();
            }
            catch (Exception ex)
            {
                NetworkDevice.ManagedSubStatus = FirewallUtility.ChangeDeletePending(NetworkDevice.ManagedSubStatus, true);
                UpdateNetworkDeviceToCmdb();

                ThrowConnectionException(string.Format(Resources.Error_Operation_CollectFirewall,
                        ModelStringBuilder.GetNetworkDeiviceString(NetworkDevice)), ex);
            }
        }

        /// <summary>
        /// Commits in its own transaction, so each call stores the device's current in-memory
        /// state.
        /// </summary>
        private void UpdateNetworkDeviceToCmdb()
        {
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                CmdbUtility.UpdateNetworkDevice(transaction, NetworkDevice);
                transaction.Commit();
            }
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.Normal, string.Format(
                Resources.Trace_Cmdb_UpdateNetworkDevice, ModelStringBuilder.GetNetworkDeiviceString(NetworkDevice)));
        }
    }
}
