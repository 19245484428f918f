/*
 * Registers a new datacenter in the CMDB after a name check, giving it a fresh UUID and StandBy
 * status, all under the shared CMDB lock.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    ///  データセンター作成処理
    /// </summary>
    public class CreateDatacenter : KvmManagerOperation, Provider.ICreateDatacenter
    {
        /// <summary>
        /// データセンターモデル
        /// </summary>
        /// <remarks>Nameプロパティの重複チェックに利用</remarks>
        public PhysicalGroup Datacenter
        {
            get { return datacenter; }
        }
        private PhysicalGroup datacenter;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="datacenter"></param>
        public CreateDatacenter(Manager manager, PhysicalGroup datacenter)
            : base(manager)
        {
            this.datacenter = datacenter;
        }

        protected override void WorkerImpl()
        {
            // The name check and the insert share KvmMutex.Cmdb, so another operation holding that
            // lock cannot add the same name between them.
            lock (KvmMutex.Cmdb)
            {
                // CMDBで重複チェックをしていないので、重複名チェック
                CheckDuplicateDataceterName(datacenter);

                // The UUID and status are written onto the caller's datacenter object, so they are
                // also visible through Datacenter afterwards.
                datacenter.Uuid = Guid.NewGuid();
                datacenter.ManagedStatus = ManagedStatus.StandBy;

                CmdbUtility.CreateDatacenter(new DatacenterStructure(Datacenter), Manager, NotifyMessage);
            }
        }
    }
}
