/*
 * Removes a VM server from the configuration database, then stops its event monitor and closes its
 * connection. The deletion runs under the datacenter, machine and template mutexes. The clean-up
 * runs outside them and swallows any exception, so an unreachable host does not fail the operation
 * once the record has been deleted.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// VMサーバ削除
    /// </summary>
    public class RemoveVMServer : EntityOperation, IRemoveVMServer
    {
        /// <summary>
        /// 操作の最大実行秒数
        /// </summary>
        private const int TIMEOUT = 60 * 3 * 1000;

        private Manager vmServerManager;

        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }
        private Machine vmServerMachine;

        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        public RemoveVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
            : base(manager, TIMEOUT)
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
        }
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("call " + this.vmServerManager.HostName);

            lock (VMwareMutex.Datacenter)
            {
                lock (VMwareMutex.Machine)
                {
                    lock (VMwareMutex.Template)
                    {
                        // ESXマネージャをデータベース上から削除
                        CmdbUtility.DeleteVMServer(this.vmServerMachine, this.Manager, this.NotifyMessage);
                        this.ProgressPercentage = 50;
                    }
                }
            }

            // ESXマネージャ以下の配下データの切断
            try
            {
                // The monitor is removed before connecting. If this step throws, the connection is
                // never opened or closed, but progress still reaches 100.
                EventManage.Instance.RemoveEventMonitor(vmServerManager);
                Connection connection = this.GetConnection(vmServerManager);
                connection.Disconnect();
            }
            catch (Exception)
            {
            }

            this.ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + vmServerManager.HostName);
        }
    }
}
