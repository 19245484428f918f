/*
 * Deletes a datacenter from the CMDB and then drops the cached host connections of every manager
 * that belonged to it. The manager list is read inside the CMDB lock just before the deletion.
 * Connections are removed after the lock is released.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    ///  データセンター削除処理クラス
    /// </summary>
    /// <remarks>物理サーバがデータセンターに所属している状態では削除できない</remarks>
    public class DeleteDatacenter : KvmManagerOperation, Provider.IDeleteDatacenter
    {
        /// <summary>
        /// 削除対象データセンター
        /// </summary>
        public PhysicalGroup Datacenter
        {
            get { return datacenter; }
        }
        private PhysicalGroup datacenter;
        
        /// <summary>
        ///  コンストラクタ
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="datacenter"></param>
        public DeleteDatacenter(Manager manager, PhysicalGroup datacenter): base(manager)
        {
            this.datacenter = datacenter;
        }

        protected override void WorkerImpl()
        {
            List<Manager> managerList = null;

            lock (KvmMutex.Cmdb)
            {
                managerList = DaoUtility.GetHostManagers(datacenter);
                
                CmdbUtility.DeleteDatacenter(datacenter, NotifyMessage);
            }

            // Marks half progress once the CMDB part is done; the loop below removes the
            // connections.
            ProgressPercentage = 50;

            foreach (var manager in managerList)
            {
                ConnectionManager.Instance.DeleteConnection(manager);
            }           
        }
    }
}
