/*
 * Collects information for the host managers that belong to one physical group. The group is given
 * to the constructor, and WorkerImpl later passes it to the store lookup. The lookup and the
 * collection run inside one lock on HyperVMutex.Cmdb, so they do not overlap with other work that
 * takes that lock.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using Manager = ZenvoNor.Model.Manager;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// 指定されたグループ配下ハイパーバイザの情報を収集するオペレーションです。
    /// </summary>
    internal class CollectGroup : HyperVCollectOperation, ICollectGroup
    {
        /// <summary>
        /// The group given to the constructor; it is never reassigned, and the Group property
        /// exposes it.
        /// </summary>
        private PhysicalGroup group;
        
        /// <summary>
        /// グループ情報
        /// </summary>
        public PhysicalGroup Group { get { return this.group; } }

        /// <param name="manager"></param>
        /// <param name="group"></param>
        public CollectGroup(Manager manager, PhysicalGroup group) : base(manager)
        {
            this.group = group;
        }

        /// <summary>
        /// スレッドのメイン処理です。
        /// </summary>
        protected override void WorkerImpl()
        {
            // The host list is read and collected under the same lock, so the list cannot change
            // between the lookup and the collection.
            lock (HyperVMutex.Cmdb)
            {
                List<Manager> vms = DaoUtility.GetHostManagers(group);
                base.ProgressPercentage = 10;
                InvokeCollectManagers(vms, 90, false);
            }
        }
    }
}
