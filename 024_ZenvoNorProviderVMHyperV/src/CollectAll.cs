/*
 * Collects information for every registered manager. It reads the full manager list from the
 * configuration store, moves progress to 10 and passes the list, with the value 90, to the
 * inherited InvokeCollectManagers.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using Manager = ZenvoNor.Model.Manager;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// all ハイパーバイザ情報を収集するオペレーションです。
    /// </summary>
    internal class CollectAll : HyperVCollectOperation , ICollectAll
    {
        public CollectAll()
        {
        }

        /// <summary>
        /// スレッドのメイン処理です。
        /// </summary>
        protected override void WorkerImpl()
        {
            List<Manager> vms = DaoUtility.GetAllManagers();
            // Progress is set to 10 before the collection call starts.
            base.ProgressPercentage = 10;
            InvokeCollectManagers(vms, 90, false);
        }
    }
}
