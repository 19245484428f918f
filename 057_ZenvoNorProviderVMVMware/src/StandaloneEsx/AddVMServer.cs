/*
 * Registers a standalone ESX host as a VM server under this operation's manager catalog, then
 * starts event monitoring for it. WorkerImpl first checks that the catalog is a standalone ESX
 * manager and that no other VMS manager already builds the same URL. It then connects to the host,
 * converts its host system into a machine structure, and stores that structure while holding the
 * machine and template mutexes. Once the records are created, the stored models replace the
 * objects given to the constructor, so the public properties return the database copies. Progress
 * is reported at 10, 50 and 100 percent.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// VMサーバ登録
    /// </summary>
    public class AddVMServer : EntityOperation, IAddVMServer
    {
        /// <summary>
        /// 操作の最大実行秒数
        /// </summary>
        private const int TIMEOUT = 60 * 3;
        /// <summary>
        /// VMサーバマネージャ
        /// </summary>
        private Manager vmServerManager;

        /// <summary>
        /// VMサーバマネージャ
        /// </summary>
        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }
        /// <summary>
        /// VMサーバマシン
        /// </summary>
        private Machine vmServerMachine;

        /// <summary>
        /// VMサーバマシン
        /// </summary>
        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }
        /// <summary>
        /// データセンタ
        /// </summary>
        private PhysicalGroup datacenter;

        /// <summary>
        /// データセンタ
        /// </summary>
        public PhysicalGroup Datacenter
        {
            get { return datacenter; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">マネージャカタログ</param>
        /// <param name="vmServerManager">VMサーバマネージャ</param>
        /// <param name="vmServerMachine">VMサーバマシン</param>
        /// <param name="datacenter">データセンタ</param>
        public AddVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
            : base(manager, TIMEOUT)
        {
            // These are only the inputs. WorkerImpl later overwrites vmServerManager and
            // vmServerMachine with the records it creates.
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datacenter = datacenter;
        }

        /// <summary>
        /// 操作本体
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("call : " + vmServerManager.HostName);

            // VMマネージャカタログの存在チェックを行う
            CheckVMSupport();
            // Runs before GetConnection, so a URL that is already in use is rejected without
            // contacting the host.
            CheckNotAlreadyExists(vmServerManager);

            Connection connection = GetConnection(vmServerManager, false);
            // This sets Connected only on the in-memory manager, and only after GetConnection has
            // returned.
            vmServerManager.ConnectionStatus = ConnectionStatus.Connected;

            this.ProgressPercentage = 10;

            HostSystem host = FindHostSystem(connection, vmServerManager);
            // The host system is converted with a fresh HostSystemCollectData into the structure
            // that is stored below.
            VMServerMachineStructure autoVMServerMachineStructure = VMwareHostMachine.Convert(host, vmServerManager, new HostSystemCollectData());
            // 【計算機名】管理状態を認定済に更新する。
            autoVMServerMachineStructure.Model.ManagedStatus = ManagedStatus.Approved;
            // 【VMS管理機能ID】管理状態を認定済に更新する。
            autoVMServerMachineStructure.VMServerManager.Model.ManagedStatus = ManagedStatus.Approved;

            this.ProgressPercentage = 50;
            // The mutexes are taken as Machine then Template, the same relative order used by
            // every other operation in these files.
            lock (VMwareMutex.Machine)
            {
                lock (VMwareMutex.Template)
                {
                    // The check runs inside the locks, so two registrations running at once are
                    // serialized between the check and CreateVMServer.
                    CheckDuplicateHostName(host);
                    CmdbUtility.CreateVMServer(autoVMServerMachineStructure, this.Manager, this.datacenter, this.NotifyMessage);

                    // The inputs are replaced with the models held by the structure after
                    // CreateVMServer, so the properties and the ReadMachine call below use them.
                    vmServerManager = autoVMServerMachineStructure.VMServerManager.Model;
                    vmServerMachine = autoVMServerMachineStructure.Model;

                    // The machine is re-read from the database before the VMServer and VMsManaged
                    // flags are ORed in, so any flags already stored on the record are kept.
                    Machine machine = DbUtil.ReadMachine(vmServerMachine.Identifier);
                    // VMサーバであることを示すフラグ登録
                    machine.Type |= MachineType.VMServer;
                    // VMms管理対象であることを示すフラグ登録
                    machine.Type |= MachineType.VMsManaged;
                    CmdbUtility.UpdateMachine(machine);
                    vmServerMachine = machine;

                    //最後にリビジョンデータ登録
                    // (another version's call, standing nowhere in this one: here EventManage's monitor
                    // starts its own event collector below, and nothing reads a start revision)
                    // host.VimService.UpdateStartRevision(connection.VmSession.Cookie);
                }
            }

            // 監視開始
            EventManage.Instance.AddEventMonitor(vmServerManager);
            this.ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + vmServerManager.HostName);
        }
        /// <summary>
        /// The manager catalog the server is added under must be a registered standalone ESX manager.
        /// </summary>
        private void CheckVMSupport()
        {
            Manager catalog = DbUtil.ReadManager(this.Manager.Identifier);
            // The catalog is read back from the database by identifier, so a record that was
            // deleted, or whose stored type is not VMServerStandalone, rejects the operation even
            // if the in-memory Manager looks valid.
            if (catalog == null || catalog.Type != ManagerType.VMServerStandalone)
            {
                throw new OperationException(Resource.InvalidESXiManager);
            }
        }
        /// <summary>
        /// 既登録する管理先VMマネージャが無いかどうかチェック
        /// </summary>
        /// <param name="newManager">新規</param>
        private void CheckNotAlreadyExists(Manager newManager)
        {
            // データベース上の管理先VMマネージャを全件取り出して照合する
            // ホストがVMSを使用する場合、ポートフォワードを行うため
            // VMSマネージャIDが異なっていてもアドレスは同じになることに注意。
            foreach (Manager item in DbUtil.GetVmsManager(this.Manager))
            {
                // 編集の場合、IDが異なる場合のみチェック
                if (newManager.Identifier != item.Identifier)
                {
                    // The URL of each stored VMS manager with a different identifier is compared
                    // with the URL of the new manager. If either URL is null, that pair is
                    // skipped. Example: two managers with different identifiers but equal URLs
                    // make the operation fail with AlreadyCoop, naming the new URL.
                    Uri uri = VMwareOperation.BuildUrl(item);
                    Uri uri2 = VMwareOperation.BuildUrl(newManager);
                    if (uri != null && uri2 != null)
                    {
                        if (uri.Equals(uri2))
                        {
                            throw new OperationException(string.Format(Resource.AlreadyCoop, uri2));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// ホスト名の重複チェック
        /// </summary>
        /// <param name="host">ホストシステム</param>
        private void CheckDuplicateHostName(HostSystem host)
        {
            // ホスト名なし
            if (string.IsNullOrEmpty(host.Name))
            {
                // If the host reports no name, the duplicate check is skipped entirely.
                return;
            }
            // データベース上の管理先VMマネージャを全件取り出して照合する
            foreach (Manager item in DbUtil.GetVmsManager(this.Manager))
            {
                // Both names are trimmed and then compared with case-sensitive string equality, so
                // "esx01 " matches "esx01" but "ESX01" does not. Stored managers with no host name
                // are skipped.
                if (!string.IsNullOrEmpty(item.HostName) && host.Name.Trim() == item.HostName.Trim())
                {
                    throw new OperationException(string.Format(Resource.AlreadyCoop, host.Name));
                }
            }
        }
    }
}
