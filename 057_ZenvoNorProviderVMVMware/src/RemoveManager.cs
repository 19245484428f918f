/*
 * Removes a VMware manager from provisioning. Its event monitor is removed first. Then, while
 * holding the Datacenter, Machine and Template locks in that order, it closes any cached
 * connection and deletes the manager from the CMDB. Progress goes 10, 50, 100, and 10 is reached
 * only when a connection was found.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// VMware仮想化基盤をプロビジョニングから削除する操作を表します。
    /// </summary>
    public class RemoveManager : ManagerOperation, IRemoveManager
    {
        /// <summary>
        /// <see cref="RemoveManager"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">削除される VMware 管理プログラム。</param>
        /// <exception cref="InvalidOperationException">
        /// プロバイダの種別が '<see cref="VMware"/>'と異なります。
        /// </exception>
        public RemoveManager(Manager manager)
            : base(manager, 180)
        { }

        /// <summary>
        /// VMware 管理プログラムをプロビジョニングから削除します。
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + ManagerString);

            //イベント監視削除
            EventManage.Instance.RemoveEventMonitor(Manager);

            // The three locks keep other VMware operations on datacenters, machines and templates
            // out while the manager is deleted; other code taking them should keep this order.
            lock (VMwareMutex.Datacenter)
            lock (VMwareMutex.Machine)
            lock (VMwareMutex.Template)
            {
                // キャッシュから削除する。
                try
                {
                    // Failure to get or close the connection is ignored, so a manager with no open
                    // session is still deleted.
                    Connection connection = GetConnection(Manager);

                    //接続をクローズする。
                    ProgressPercentage = 10;
                    connection.Disconnect();
                }
                catch (Exception)
                {
                    //接続中ではないので削除だけして終わり。
                }
                ProgressPercentage = 50;

                // NotifyMessage is handed in so the delete can report messages through this
                // operation.
                CmdbUtility.DeleteVMManager(Manager, NotifyMessage);

            }
            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + ManagerString);
        }
    }
}
