/*
 * Removes a host manager from the configuration database under the shared Cmdb lock. The linked
 * host managers are read before the delete, and each one's connection is then dropped from
 * ConnectionManager.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// VMホスト(拠点)削除操作クラスです
    /// </summary>
    public class RemoveManager : KvmManagerOperation, IRemoveManager
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">VMホスト管理情報</param>
        public RemoveManager(Model.Manager manager) : base(manager) { }

        /// <summary>
        /// 操作を実装します
        /// </summary>
        protected override void WorkerImpl()
        {
            lock (KvmMutex.Cmdb)
            {
                // Taken before DeleteVMManager, so the connections to drop come from the records
                // as they stood before removal.
                List<Manager> list = DaoUtility.GetHostManagers(Manager);
                CmdbUtility.DeleteVMManager(Manager, new NotifyMessageDelegate(NotifyMessage));

                ProgressPercentage = 50;
                foreach (var manager in list)
                {
                    ConnectionManager.Instance.DeleteConnection(manager);
                }
            }
        }
    }
}
