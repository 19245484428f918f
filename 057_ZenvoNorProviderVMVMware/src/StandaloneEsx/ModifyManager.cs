/*
 * Saves changes to a manager record. For an Esx manager, it first validates the new values, opens
 * and closes a trial connection, and removes the old event monitor and connection. It then
 * re-registers the event monitor after the save; other manager types only get the save. Under the
 * VirtualManager lock, the status is reset to disconnected unless it is Named, and
 * CmdbUtility.UpdateManager stores the record.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.VM.VMware.Esx;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    public class ModifyManager : ManagerOperation, IModifyManager
    {
        /// <summary>
        /// Passed unchanged to CmdbUtility.UpdateManager; this class never reads the password
        /// itself.
        /// </summary>
        private bool updatePassword;

        public bool UpdatePassword
        {
            get { return updatePassword; }
        }

        public ModifyManager(ZenvoNor.Model.Manager manager, bool updatePassword)
            : base(manager, 60)
        {
            this.updatePassword = updatePassword;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + Manager.HostName);
            if (Manager.Type == ZenvoNor.ManagerType.Esx)
            {
                InvalidateUnmodifiedColumns(Manager);
                CheckNotAlreadyExists(Manager, ZenvoNor.ManagerType.Esx);

                ProgressPercentage = 10;
                // A connection is opened with the new settings and closed at once. Any exception
                // from opening it propagates before anything is saved, while a failed disconnect
                // is ignored.
                Connection conn = GetUnmanagedConnection(Manager, false);
                try { conn.Disconnect(); }
                catch { }
                ProgressPercentage = 15;
                // 変更前の接続先のEventMonitorを解除し、接続を解放する
                DisposeOldConnection();
                ProgressPercentage = 20;
            }
            lock (VMwareMutex.VirtualManager)
            {
                // A Named status is kept as it is; every other status is stored as Disconnection.
                if (Manager.ConnectionStatus != ZenvoNor.ConnectionStatus.Named)
                {
                    Manager.ConnectionStatus = ZenvoNor.ConnectionStatus.Disconnection;
                }
                CmdbUtility.UpdateManager(Manager, updatePassword);
            }
            if (Manager.Type == ZenvoNor.ManagerType.Esx)
            {
                EventManage.Instance.AddEventMonitor(Manager);
            }
            ProgressPercentage = 100;

            VMwareOperation.Trace.Log("ok : " + Manager.HostName);
        }

        private void DisposeOldConnection()
        {
            try
            {
                // The stored record for the same identifier is read, so the monitor and connection
                // released here belong to the previous settings rather than the new ones in
                // Manager.
                ZenvoNor.Model.Manager oldManager = GetManager(Manager.Identifier);
                EventManage.Instance.RemoveEventMonitor(oldManager);
                Connection conn = GetConnection(oldManager);
                conn.Release();
            }
            catch (Exception)
            {
                // KeyNotFoundExceptionが発生する場合もあるので例外を破棄
            }
        }

    }
}
