/*
 * Registers a KVM host as a VM server in the CMDB. Under the CMDB lock it validates and
 * duplicate-checks the supplied manager, opens a connection to the host and builds a machine
 * structure from it. It then checks for a duplicate VM server and writes the structure through
 * CmdbUtility. After success, VMServerMachine and VMServerManager return the models built from the
 * host, not the constructor arguments. Cancelling deletes the connection kept for the manager.
 */
namespace ZenvoNor.Provider.VM.Kvm
{
    using System;
    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;

    public class AddVMServer : KvmManagerOperation, IAddVMServer, IOperation
    {
        /// <summary>
        /// Holds the caller's manager until WorkerImpl replaces it with the manager model built
        /// from the host, when the structure has one.
        /// </summary>
        private Manager vmServerManager;
        private Machine vmServerMachine;
        private PhysicalGroup datacenter;

        public Manager VMServerManager
        {
            get { return this.vmServerManager; }
        }

        public Machine VMServerMachine
        {
            get { return this.vmServerMachine; }
        }

        public PhysicalGroup Datacenter
        {
            get { return this.datacenter; }
        }

        public AddVMServer(Manager manager, Manager vmServerManager,
                           Machine vmServerMachine, PhysicalGroup datacenter)
            : base(manager)
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datacenter = datacenter;
        }

        /// <summary>
        /// Locks are taken in the order KvmMutex.Cmdb, then the connection. Both duplicate checks
        /// and the CMDB create run within one hold of the CMDB lock.
        /// </summary>
        protected override void WorkerImpl()
        {
            lock (KvmMutex.Cmdb)
            {
                // パラメータチェック
                CheckParams(this.vmServerManager);

                // 重複チェック
                CheckDuplicateManagerHostname(this.vmServerManager, ManagerType.VM);

                this.ProgressPercentage = 20;

                // 配置サーバの情報を取得して必要なオブジェクトを生成
                this.Connection = ConnectionManager.Instance.GetConnection(vmServerManager);
                lock (this.Connection)
                {
                    VMServerMachineStructure vmServerStructure
                      = KvmHostMachine.Convert(this.vmServerManager, this.Connection, null, true);
                    // The host machine itself is marked fully managed, while its own manager model
                    // is only marked Partial.
                    vmServerStructure.Model.ManagedStatus = ManagedStatus.Managed;
                    if (vmServerStructure.VMServerManager != null)
                    {
                        vmServerStructure.VMServerManager.Model.ManagedStatus = ManagedStatus.Partial;
                    }

                    // 重複チェック
                    try
                    {
                        CheckDuplicateVMServer(vmServerStructure.Model);
                    }
                    catch (AddressConflictException)
                    {
                        ConnectionManager.Instance.DeleteConnection(this.vmServerManager);
                        throw;
                    }

                    CmdbUtility.CreateVMServer(vmServerStructure, base.Manager, this.datacenter, new NotifyMessageDelegate(this.NotifyMessage));

                    this.vmServerMachine = vmServerStructure.Model;
                    if (vmServerStructure.VMServerManager != null)
                    {
                        this.vmServerManager = vmServerStructure.VMServerManager.Model;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the connection keyed by vmServerManager. After a successful WorkerImpl this may
        /// be the manager model built from the host rather than the original argument.
        /// </summary>
        protected override void CancelProcessImpl()
        {
            // 登録する情報が存在しなければ特に何かを行う必要はない
            // コネクション関連のキャンセルは仮想マシンと同様
            // ConnectionManagerにて行う
            ConnectionManager.Instance.DeleteConnection(this.vmServerManager);
        }
    }
}
