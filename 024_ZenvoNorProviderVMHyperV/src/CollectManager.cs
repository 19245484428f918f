/*
 * Collects information for one manager and chooses its path by the manager's type; any other type
 * does nothing. A local manager collects every host under it, then deletes garbage VMs and reports
 * duplicate VM UUIDs. A single Hyper-V host refreshes its scope, reads its VMs and updates its
 * server record in the store. A failover cluster starts an asynchronous update, brings the stored
 * cluster ID and node list in line with the live cluster, collects the remaining hosts, waits for
 * the update thread, then runs the missing-VM and duplicate-UUID checks. Cancelling also stops the
 * cluster's resource thread once that cluster has been obtained.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using Manager = ZenvoNor.Model.Manager;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using ZenvoNor.ConfigurationManagement.Dao;
using System;
using ZenvoNor.Provider;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// 指定されたハイパーバイザの情報を収集するオペレーションです。
    /// </summary>
    internal class CollectManager : HyperVCollectOperation, ICollectManager, ICollectGroup
    {
        /// <summary>
        /// Registry key read by ClusterWorker; when it is true, waiting events are cleared on the
        /// cluster's master node before the update. The default passed with it is false.
        /// </summary>
        private static readonly string KEY_CLEAR_WAITING_EVENTS = "ClearWaitingEvents";
        private static readonly bool DEFAULT_CLEAR_WAITING_EVENTS = false;

        /// <summary>
        /// Null when the manager-only constructor is used; ClusterWorker then logs only the host
        /// name.
        /// </summary>
        private PhysicalGroup group;
        /// <summary>
        /// Set by ClusterWorker and read by CancelProcessImpl, so a cancel that arrives before
        /// GetCluster returns finds it null and skips aborting the resource thread.
        /// </summary>
        private HyperVCluster cluster;

        /// <summary>
        /// グループ情報
        /// </summary>
        public PhysicalGroup Group { get { return this.group; } }

        /// <param name="manager"></param>
        public CollectManager(Manager manager) : base(manager) { }

        /// <param name="manager"></param>
        /// <param name="group"></param>
        public CollectManager(Manager manager, PhysicalGroup group) : base(manager) { this.group = group; }

        /// <summary>
        /// スレッドのメイン処理です。
        /// </summary>
        protected override void WorkerImpl()
        {
            // Managerの場合
            if (base.Manager.Type == ManagerType.LocalManager)
                ManagerWorker();

            // 単体のHyperVの場合
            else if (base.Manager.Type == ManagerType.Host)
                HostWorker();

            // クラスタの場合
            else if (base.Manager.Type == ManagerType.FailOverClusteringManager)
                ClusterWorker();
        }

        /// <summary>
        /// Runs entirely under HyperVMutex.Cmdb; RemoveNode takes the same lock, and C# locks are
        /// reentrant for the thread that already holds them.
        /// </summary>
        private void ManagerWorker()
        {
            lock (HyperVMutex.Cmdb)
            {
                HyperVOperation.Debug.Log("Called for {0}", this.Manager.HostName);

                List<Manager> hosts = DaoUtility.GetHostManagers(this.Manager);
                base.ProgressPercentage = 10;
                // The returned flag decides whether garbage VMs are deleted below.
                bool finished = InvokeCollectManagers(hosts, 80, false);

                // 停止しているマネージャがあった場合は退避やサーバ構成ゴミ退避を行わない
                if (finished)
                {
                    // Deletion runs only after a finished collection, so stored VMs are compared
                    // against a complete scan.
                    CmdbUtility.DeleteGarbageVM(this.Manager, new NotifyMessageDelegate(NotifyMessage));
                }

                // VM UUID duplication check
                Dictionary<Guid, List<HyperVVM>> dupVMs = HyperVWMI.Instance.CheckDuplicatedUuid();
                // Each entry groups the VMs reported under one UUID and produces one warning log
                // and one notification.
                foreach (Guid key in dupVMs.Keys)
                {
                    List<String> vmNames = new List<string>();
                    foreach (HyperVVM vm in dupVMs[key])
                    {
                        vmNames.Add(String.Format("{0}({1})", vm.ElementName, vm.Scope.Hostname));
                    }
                    // The separator is " ,": for example, vmA on host h1 and vmB on host h2 give
                    // "vmA(h1) ,vmB(h2)".
                    String vmName = String.Join(" ,", vmNames.ToArray());
                    // The log shows the UUID after Converter.GUIDOrderChange, while the
                    // notification carries only the VM names.
                    HyperVOperation.Warning.Log("Duplicated UUID detected: {0}, {1}",
                                   Converter.GUIDOrderChange(key.ToString()), vmName);
                    NotifyMessage((EventHistoryLevel)EventHistoryLevel.Warning,
                                  Resources.MSG_DUPLICATED_VM_UUID, vmName);
                }
            }
        }

        /// <summary>
        /// The event clearing runs before the cluster lock is taken; everything after it, including
        /// the wait for the update thread, runs inside that lock.
        /// </summary>
        private void ClusterWorker()
        {
            if (group == null)
                HyperVOperation.Debug.Log("Called for {0}", this.Manager.HostName);
            else
                HyperVOperation.Debug.Log("Called for DC({0}) of {1} ", this.group.Name, Manager.HostName);

            // クラスタ
            cluster = GetCluster(this.Manager);

            bool clear = HyperVOperation.GetBoolFromRegistry(KEY_CLEAR_WAITING_EVENTS, DEFAULT_CLEAR_WAITING_EVENTS);
            if (clear)
            {
                string masterNode = cluster.GetMasterNode();
                // When there is no master node, the clearing is only logged and skipped, and
                // collection still continues.
                if (masterNode != null)
                {
                    HyperVOperation.Debug.Log("Clear waiting events of cluster. Cluster:{0}", cluster.ClusterName);
                    HyperVUtility.ClearWaitingEventsFromCluster(masterNode);
                }
                else
                {
                    HyperVOperation.Debug.Log("Getting master node from cluster is null. Cluster:{0}", cluster.ClusterName);
                }
            }

            // The asynchronous update thread started here is joined before the lock is released,
            // so the update never outlives this lock.
            lock (cluster)
            {
                //非同期でリソース情報を収集開始
                System.Threading.Thread threadUpdate = cluster.Update(true);
                {
                    //タイムアウトしたノードが存在する場合は、エラーログを通知
                    List<string> unconnected = cluster.GetUnconnectedNodeList();
                    // Each node already reported as unconnected right after the update starts
                    // gives one warning notification.
                    foreach (string servername in unconnected) {
                        NotifyMessage((EventHistoryLevel)EventHistoryLevel.Warning,
                            string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, servername));
                    }
                }

                //クラスタID変更チェック
                String id = Manager.ExtendedParameters["ID"];
                String actualId = cluster.GetClusterID().ToString();
                // The stored ExtendedParameters["ID"] and the live cluster ID are compared as
                // strings. On a mismatch a warning is logged and the stored value is replaced, and
                // UpdateManager below saves the change.
                if (id != actualId)
                {
                    HyperVOperation.Warning.Log("Different Cluster ID: {0} -> {1}", id, actualId);
                    Manager.ExtendedParameters["ID"] =  actualId;
                }
                // Reaching this point marks the cluster manager as connected and records the live
                // version before saving.
                this.Manager.ConnectionStatus = ConnectionStatus.Normal;
                this.Manager.Version = cluster.GetVersion();
                CmdbUtility.UpdateManager(this.Manager, false);

                //クラスタノード変更チェック
                List<string> nodes = cluster.GetNodeList();
                List<Manager> hosts = DaoUtility.GetHostManagers(this.Manager);
                List<Manager> exist = new List<Manager>();
                base.ProgressPercentage = 10;

                //ホスト退避前に保存済みのノードの情報を更新を行う。
                foreach (Manager host in hosts)
                {
                    // List.Remove removes the first exact, case-sensitive match. For example, with
                    // live nodes {A,B,C} and stored hosts {A,D}, A goes into exist, D is removed
                    // with RemoveNode, and B and C stay in nodes as new nodes.
                    if (nodes.Remove(host.HostName))
                        exist.Add(host);
                    else
                        RemoveNode(host);   // 存在しなくなったノードを退避
                }

                // 新規ノードの作成
                //  AvailableStorageの取得に失敗するとノードを登録できないので、リトライする。
                bool success = true;
                // After the loop, nodes holds only live nodes that have no stored host.
                if (nodes.Count > 0)
                {
                    PhysicalGroup datacenter = null;
                    // Only the first datacenter returned is used, and the loop stops at once.
                    foreach (PhysicalGroup dc in DaoUtility.GetDatacenters(this.Manager))
                    {
                        datacenter = dc;
                        break;
                    }

                    if (datacenter == null)
                    {
                        HyperVOperation.Debug.Log("Datacenter not found for {0}", this.Manager.HostName);
                        // Without a datacenter no node can be added, so success is false and the
                        // missing-VM check below is skipped.
                        success = false;
                    }
                    else
                    {
                        foreach (string node in nodes)
                        {
                            // A node without a scope clears success, and the remaining nodes are
                            // still tried.
                            HyperVScope nodescope = cluster.GetNodeScope(node);
                            // nodescopeが取得できない場合は、成功しない
                            if (nodescope == null) {
                                success = false;
                                continue;
                            }

                            try
                            {
                                // The connection is checked before the node is created. An
                                // exception from either call is logged and clears success, and the
                                // loop goes on.
                                nodescope.CheckConnection();
                                AddNode(datacenter, nodescope);
                            }
                            catch (Exception e)
                            {
                                string msg;
                                // Connection failures log only their message; any other exception
                                // logs ToString, including the stack trace.
                                if (e is ConnectionException)
                                    msg = e.Message;
                                else
                                    msg = e.ToString();
                                HyperVOperation.Debug.Log("Failed to create node({0}) scope: {1} ", node, msg);
                                success = false;
                                continue;
                            }
                        }
                    }
                }

                //ゲストOS情報付きでサーバ構成情報を更新する

                bool finished = InvokeCollectManagers(exist, 80, false);
                // Blocks until the update thread started above has ended, so the checks that
                // follow run after it.
                threadUpdate.Join();

                // Garbage VMs are deleted only when every new node was added and the host
                // collection finished.
                if (success)
                {
                    if (finished)
                    {//スケジュール収集以外のマネージャプロパティ画面からの更新では呼ばれない。
                        //VMの存在確認
                        HyperVOperation.TraceAll.Log("VM Conf Offline check");
                        try
                        {
                            List<Machine> missingVMList = DaoUtility.GetMissingVM(this.Manager);
                            // A null or empty list means nothing is missing, and DeleteGarbageVM
                            // is not called.
                            if (missingVMList != null && missingVMList.Count != 0)
                            {
                                Machine missingVM = cluster.FindOfflineVMConfiguration(missingVMList);
                                // Null means no offline configuration matched any missing VM, so
                                // the store's garbage VMs are deleted. Otherwise the named VM is
                                // reported and deletion is skipped for this run.
                                if (missingVM == null)
                                {
                                    //全 VM のスキャンが完了し、削除したVM が見つからなかったので退避
                                    HyperVOperation.TraceAll.Log("Garbaging");
                                    CmdbUtility.DeleteGarbageVM(this.Manager, new NotifyMessageDelegate(NotifyMessage));
                                }
                                else
                                {
                                    //退避対象のVM 名があった場合は退避を行わない(MANAGERの退避処理は他で行われるため)
                                    //リソースの解放でVMの存在が見つからない場合があるので、監査ログにその旨を記載し(退避をスキップ)、
                                    //次回の収集で退避しておらず、VMが見つかった場合は調査用にシステムイベントログを出力。
                                    NotifyMessage((EventHistoryLevel)EventHistoryLevel.Warning,
                                        Resources.MSG_VM_DELETE_SKIP, missingVM.Name);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            //通知は行わず、ログのみ出力する(情報収集操作を正常終了させる)
                            HyperVOperation.Debug.Log("Skipped removing missing vm: " + e.Message);
                        }
                    }
                }

                //VM UUID duplication check
                HyperVOperation.TraceAll.Log("Duplicate check");
                // Runs whatever the values of success and finished, with the same message format
                // as ManagerWorker.
                Dictionary<Guid, List<HyperVVM>> dupVMs = HyperVWMI.Instance.CheckDuplicatedUuid();
                foreach (Guid key in dupVMs.Keys)
                {
                    List<String> vmNames = new List<string>();
                    foreach (HyperVVM vm in dupVMs[key])
                    {
                        vmNames.Add(String.Format("{0}({1})", vm.ElementName, vm.Scope.Hostname));
                    }
                    String vmName = String.Join(" ,", vmNames.ToArray());
                    HyperVOperation.Warning.Log("Duplicated UUID detected: {0}, {1}",
                                   Converter.GUIDOrderChange(key.ToString()), vmName);
                    NotifyMessage((EventHistoryLevel)EventHistoryLevel.Warning,
                                  Resources.MSG_DUPLICATED_VM_UUID, vmName);
                }
            }
        }

        /// <summary>
        /// Builds a manager and a server structure from the node's scope and its collected VM list.
        /// It marks the machine Entering and its VM server manager, if there is one, Monitoring,
        /// then creates it in the store under this cluster manager and the given datacenter.
        /// </summary>
        private void AddNode(PhysicalGroup datacenter, HyperVScope nodescope)
        {
            Dictionary<Guid, HyperVVM> vmlist = nodescope.GetVMList(RequiredVMInfo.Collect);
            Manager manager = Converter.ToManager(nodescope, nodescope.Manager.HostName);
            VMServerMachineStructure vmServer = HyperVHostMachine.Convert(manager, nodescope, vmlist);

            // データセンター管理対象にする
            vmServer.Model.ManagedStatus = ManagedStatus.Entering;
            if (vmServer.VMServerManager != null)
                vmServer.VMServerManager.Model.ManagedStatus = ManagedStatus.Monitoring;

            CmdbUtility.CreateVMServer(vmServer, this.Manager, datacenter, new NotifyMessageDelegate(NotifyMessage));
            HyperVOperation.Debug.Log("New node({0}) was added.", nodescope.Hostname);
        }

        /// <summary>
        /// Called while ClusterWorker holds the cluster lock, so it takes HyperVMutex.Cmdb after
        /// the cluster lock. Code that takes these two locks in the opposite order could deadlock
        /// with it.
        /// </summary>
        private void RemoveNode(Manager node)
        {
            lock (HyperVMutex.Cmdb)
            {
                try
                {
                    // The stored machine is found through the node's InstalledMachineId.
                    Machine machine = DaoUtility.FindById<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(node.InstalledMachineId);
                    CmdbUtility.DeleteVMServer(machine, node, false, new NotifyMessageDelegate(NotifyMessage));
                    HyperVOperation.Debug.Log("Old node({0}) was removed.", node.HostName);
                }
                catch (CmdbOperationException e)
                {
                    // Only a CmdbOperationException is caught and logged, so node reconciliation
                    // goes on; other exceptions leave the worker.
                    HyperVOperation.Warning.Log("Failed to remove {0} from CMDB.({1})", node.HostName, e.Message);
                }
            }
        }

        /// <summary>
        /// A Disconnected host throws before any collection; every other status goes on.
        /// </summary>
        private void HostWorker()
        {
            //切断状態であれば中断する
            if (base.Manager.ConnectionStatus == ConnectionStatus.Disconnected)
            {
                throw new OperationException(string.Format(Resources.MSG_VMS_DISCONNECT_SKIP_COLLECT, base.Manager.HostName, base.Manager.ConnectionStatus));
            }
            HyperVOperation.Debug.Log("Called for {0}", this.Manager.HostName);

            // The scope is stored in the inherited Scope property and locked for the whole update.
            Scope = HyperVOperation.GetScope(this.Manager);
            Dictionary<Guid, HyperVVM> vmlist;
            Machine machine;
            PhysicalGroup datacenter;
            VMServerMachineStructure vmServer;

            lock (Scope)
            {
                //Mutex の取得は外側で行っています
                HyperVOperation.TraceAll.Log("Lock Host Start.");

                // The scope is given this operation's manager before update and CheckScope run.
                Scope.Manager = this.Manager;
                Scope.update();
                CheckScope();

                vmlist = Scope.GetVMList(RequiredVMInfo.Collect);
                machine = DaoUtility.FindById<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(
                    base.Manager.InstalledMachineId);

                // MAC address settings are updated only when the range feature is enabled; the
                // datacenter is looked up through the host's machine, and its managed status is
                // passed along.
                if (DaoUtility.isEnableMACAddressRange())
                {
                    datacenter = DaoUtility.GetDatacenterByMachine(machine);
                    UpdateMacAddressSetting(vmlist, datacenter.ManagedStatus);
                }

                vmServer = HyperVHostMachine.Convert(this.Manager, Scope, vmlist);

                // Progress moves to 50 before the store update.
                base.ProgressPercentage = 50;
                HyperVOperation.TraceAll.Log("Updating CMDB.");
                CmdbUtility.UpdateVMServer(machine, vmServer, new NotifyMessageDelegate(NotifyMessage));
                HyperVOperation.TraceAll.Log("Lock Host Ended.");
            }
        }

        /// <summary>
        /// CancelJob runs first; the resource thread is aborted only for a failover cluster manager
        /// whose cluster was already obtained.
        /// </summary>
        protected override void CancelProcessImpl()
        {
            CancelJob();

            // クラスタ情報収集
            if (this.Manager.Type == ManagerType.FailOverClusteringManager && this.cluster != null) {
                this.cluster.AbortResourceThread();
            }
        }
    }
}
