/*
 * Registers a new KVM host manager in the configuration database. Under the shared Cmdb lock it
 * rejects a duplicate host name, stamps the manager with fixed product name and version, marks it
 * managed with no connection status, and wraps it with one placeholder data center before handing
 * it to CmdbUtility.CreateVMManager with this operation's message callback.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// VMホスト(拠点)追加操作クラスです
    /// </summary>
    public class AddManager : KvmManagerOperation, IAddManager
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">VMホスト管理情報</param>
        public AddManager(Model.Manager manager)
            : base(manager)
        {
        }

        /// <summary>
        /// 操作を実装します
        /// </summary>
        protected override void WorkerImpl()
        {
            // RemoveManager takes the same lock, so the duplicate check and the create see one
            // consistent database state.
            lock (KvmMutex.Cmdb)
            {
                // マネージャの重複チェック
                CheckDuplicateManagerHostname();

                Manager.ProductName = Converter.MANAGER_PRODUCT_NAME;
                Manager.Version = Converter.MANAGER_PRODUCT_VERSION;

                var dc = new PhysicalGroup();
                dc.Name = "DefaultDataCenter";
                dc.Type = PhysicalGroupType.Physical_client;
                dc.Uuid = Guid.NewGuid();
                dc.ManagedStatus = ManagedStatus.Managed;

                Manager.ManagedStatus = ManagedStatus.Managed;
                Manager.ConnectionStatus = ConnectionStatus.None;

                // DC情報はダミー情報を生成する。
                var obj = new VMManagerStructure(Manager);
                obj.DatacenterCollection.Add(new DatacenterStructure(dc));

                ProgressPercentage = 70;
                CmdbUtility.CreateVMManager(obj, new NotifyMessageDelegate(this.NotifyMessage));
            }
        }
    }
}
