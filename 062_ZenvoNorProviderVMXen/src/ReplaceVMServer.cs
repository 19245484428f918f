/*
 * Moves the pool master role from the source host to another host in the same pool, then brings
 * the stored records in line. WorkerImpl holds ReplaceVMServerMutex for the whole run, validates
 * its arguments and does nothing further when the source is not master. Otherwise it opens a local
 * session on the destination and promotes it in one of two ways: by emergency transition when the
 * source is recorded UNAVAILABLE or cannot be reached, or by designate_new_master through a live
 * source. It then logs into the new master with retries, rewrites the master manager record and
 * server types, recovers slaves, rescans SRs, refreshes both host records and collects inventory.
 */
using System;
using System.Net;
using System.Threading;

using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// プール管理情報を更新する処理(ソース新規管理系)
    /// </summary>
    public class ReplaceVMServer : XenMachineOperation, IReplaceVMServer
    {

        public ZenvoNor.Model.Manager DestinationVMServerManager
        {
            get { return destinationVMServerManager; }
        }
        public ZenvoNor.Model.Machine DestinationVMServerMachine
        {
            get { return destinationVMServerMachine; }
        }
        public ZenvoNor.Model.Manager VMServerManager
        {
            get { return vmServerManager; }
        }
        public ZenvoNor.Model.Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }
        Manager destinationVMServerManager;
        Machine destinationVMServerMachine;
        Manager vmServerManager;
        Machine vmServerMachine;

        /// <summary>
        /// Registry key for the number of login attempts on the new master; the constructor
        /// replaces the default of 3 with the registry value.
        /// </summary>
        const string REPLACE_SESSION_RETRY = "ReplaceSessionRetry";
        private int ReplaceSessionRetry = 3;
        /// <summary>
        /// Registry key for the seconds slept before each login attempt on the new master; the
        /// constructor replaces the default of 20 with the registry value.
        /// </summary>
        const string REPLACE_AGENT_WAIT_TIME = "ReplaceAgentWaitTime";
        private int ReplaceAgentWaitTime = 20;

        /// <summary>
        /// DestinationMasterManager is used only by PreCheck, to require that both hosts share one
        /// top manager.
        /// </summary>
        Manager DestinationMasterManager;
        /// <summary>
        /// MasterManager is the pool's top manager record. UpdateDbAfterReplace later gives it the
        /// destination's address, host name and URL.
        /// </summary>
        Manager MasterManager;
        /// <summary>
        /// The local session on the destination host is what MasterIsDeadFailover promotes, so it
        /// must be set before either failover path runs.
        /// </summary>
        XenLocalSession localSession;

        /// <summary>
        /// 新規プール管理情報を更新する処理。
        /// </summary>
        /// <param name="manager">polling_manager</param>
        /// <param name="vmServerManager">入替元VMServerのマネージャ。</param>
        /// <param name="vmServerMachine">入替元VMServerマシン。</param>
        /// <param name="destinationVMServerManager">新規プール内のマシンのマネージャ。</param>
        /// <param name="destinationVMServerMachine">新規プール内のマシン。</param>
        public ReplaceVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, Manager destinationVMServerManager, Machine destinationVMServerMachine)
            : base(manager, null, XenOperation.GetTimeout(KEY_TIMEOUT, 600) * 1000, false)
        {
            this.destinationVMServerMachine = destinationVMServerMachine;
            this.destinationVMServerManager = destinationVMServerManager;
            DestinationMasterManager = DaoUtility.GetTopManager(destinationVMServerMachine);

            this.vmServerMachine = vmServerMachine;
            this.vmServerManager = vmServerManager;
            MasterManager = DaoUtility.GetTopManager(vmServerMachine);

            //リトライ回数と,サービスリスタート後のウエイト時間をレジストリから取得
            ReplaceSessionRetry = (int)XenOperation.registry.GetRegistryValue(REPLACE_SESSION_RETRY, 3);
            ReplaceAgentWaitTime = (int)XenOperation.registry.GetRegistryValue(REPLACE_AGENT_WAIT_TIME, 20);
        }

        /// <summary>
        /// The constructor reads this key with a default of 600, so the base timeout becomes
        /// 600,000.
        /// </summary>
        private static readonly String KEY_TIMEOUT = "ReplaceVMServer";
        protected override void WorkerImpl()
        {
            XenOperation.Trace.Log("start. ");

            ProgressPercentage = 0;

            // Only one replace runs at a time. If the mutex is not acquired within Timeout, the
            // method throws before the try block, so ReleaseMutex is never called for a mutex it
            // does not hold.
            if (!XenOperation.ReplaceVMServerMutex.WaitOne(Timeout, false))
            {
                throw new TimeoutException(Resources.XEN_REPLACE_OPERATION_TIMEOUT);
            }

            try
            {
                //事前チェック
                PreCheck();

                // A slave source has no master role to hand over. The early return still passes
                // through the finally block, which releases the mutex.
                if (!DaoUtility.IsMaster(VMServerMachine))//replaceSource
                {
                    XenOperation.Debug.Log(String.Format("ReplaceSourceVMServer:{0} is slave.", VMServerMachine.Name));
                    XenOperation.Debug.Log("end.");
                    return;
                }

                //Masterと新規プール内のスレーブにログインし,ローカルセッションを確立
                localSession = SessionManager.Instance.LoginSlaveServer(ref this.MasterManager, ref this.destinationVMServerManager, DestinationVMServerMachine, null);
                ProgressPercentage = 30;

                XenOperation.Debug.Log("Executing failover master");

                XenOperation.Debug.Log(String.Format("FailoverSourceMachine:{0} ->  FailoverTargetMachine:{1}", VMServerMachine.Name, DestinationVMServerMachine.Name));

                try
                {
                    try
                    {
                        //まだ古いMasterが生きていて、ステータスがUnknownな場合はダウンしているはずなのでFailover
                        if (VMServerManager.ConnectionStatus == ConnectionStatus.UNAVAILABLE)
                        {
                            MasterIsDeadFailover();
                        }
                        else if (VMServerManager.ConnectionStatus == ConnectionStatus.AVAILABLE)
                        {
                            //古いMasterが生きていて、Slaveになるケース
                            MasterIsLiveReplace();
                        }
                        else
                        {
                            throw new OperationException("MasterConnectedState not anticipated.");
                        }
                    }
                    catch (Exception e)
                    {
                        XenOperation.Error.Log(String.Format("Error in FailoverOperation error:{0},message:{1}", e, e.Message));
                        throw;
                    }
                }
                finally
                {
                    // The old master session and the local session are closed whether promotion
                    // succeeded or not. A failed local logout is ignored so that it cannot hide
                    // the promotion error.
                    SessionManager.Instance.ReleaseSession(this.MasterManager, null);
                    XenOperation.Trace.Log("LocalSession logout.");
                    try
                    {
                        localSession.local_logout();
                    }
                    catch { }
                }

                ProgressPercentage = 70;
                // After promotion the destination restarts its agent, so LoginNewMaster retries
                // and sets Session, which every later step uses.
                LoginNewMaster();

                XenOperation.Trace.Log("The promotion from Slave to Master is completed.");

                // Records are rewritten before slave recovery, so a failure in the block below
                // still leaves the database naming the destination as master.
                UpdateDbAfterReplace();
                try
                {
                    //スレーブ回復処理
                    XenApiUtilities.RecoverSlaves(this.MasterManager, Session, CancelLock, XenOperation.LockRecover);
                    SRscan();
                    PreUpdateVMServerMachine();//ここで落ちても、プーリング更新で拡充可能
                }
                finally
                {
                    XenOperation.Trace.Log("MasterSession logout.");
                    try
                    {
                        // The master session is released and logged out even when recovery or
                        // refresh throws. Errors from the logout itself are swallowed.
                        if (Session != null)
                        {
                            //Sessionの解放
                            XenApiFactory.Releace(Session);
                            Session.logout();
                        }
                    }
                    catch { }
                }

                ProgressPercentage = 80;

                //VMインベントリを取る
                CollectManager collectManager = new CollectManager(this.MasterManager);
                collectManager.Invoke();
            }
            finally
            {
                XenOperation.ReplaceVMServerMutex.ReleaseMutex();
                XenOperation.Trace.Log("end.");
            }
        }

        private void LoginNewMaster()
        {
            XenOperation.Trace.Log("start.");

            //登録したマスターにログイン,サービスリスタートの関係上試行回数ウエイトはconfig参照
            for (int i = 0; i < ReplaceSessionRetry; i++)//ユーザーオペレーションはこの操作をあきらめた時点でNG.
            {
                Thread.Sleep(ReplaceAgentWaitTime * 1000);
                try
                {
                    GetUnManagedSession(this.DestinationVMServerManager);
                    XenOperation.Trace.Log("Success CreateMasterSession to DestinationVMServer.");

                }
                catch //試行回数オーバー
                {
                    XenOperation.Trace.Log("session Error.");
                    continue;
                }
                return;
            }

            //試行回数オーバー・途中でだめなら無限にウエイトしてはいけないので..
            throw new OperationException(String.Format(Resources.XEN_REPLACE_CANNOT_CREATE_NEW_MASTER_SESSION, DestinationVMServerMachine.Name));
        }

        /// <summary>
        /// 旧マスターがダウンするなら,通常フェイルオーバーすればよいが、
        /// 本メソッドを使えば,古いマスターが生きていてSlaveになるケースも同時に捌ける
        /// </summary>
        private void MasterIsLiveReplace()
        {
            XenOperation.Trace.Log("start.");

            bool masterIsLived = false;
            XenSession session = null;

            // A ConnectionException whose inner exception is exactly a WebException is taken to
            // mean the old master is down. Any other failure is rethrown.
            try
            {
                session = SessionManager.Instance.CreateUnManagedSession(MasterManager, CancelLock);
                masterIsLived = true;
            }
            //ダウンしているケースも想定した上で,コネクトに失敗
            catch (ConnectionException ex)
            {
                //InnerExceptionが取得できない場合はシステム例外出力
                if (ex.InnerException == null)
                {
                    throw;
                }
                if (ex.InnerException.GetType() == typeof(System.Net.WebException))
                {
                    XenOperation.Trace.Log("Master is down or connection error.");
                    masterIsLived = false;
                }
                else
                {
                    throw;
                }
            }

            //古いマスターが落ちていない、コネクトに成功した場合
            if (masterIsLived)
            {
                //ソースサーバのXenAPI(supplypool.assignmaster)を利用して、新規プール内のマシンにマスターを指名
                if (!DestinationVMServerMachine.ExtendedParameters.ContainsKey(Converter.EXTENDED_HOST_UUID))
                {
                    throw new ArgumentException("Don't set Machine.extendedParameters[XEN_EXTENDED_HOST_UUID]");
                }
                XenAPI.XenRef<XenAPI.Host> hostRef = XenApiWrapper.GetReference<XenAPI.Host>(session, DestinationVMServerMachine.ExtendedParameters[Converter.EXTENDED_HOST_UUID]);

                if (hostRef == null || !XenApiUtility.IsNotEmptyReference(hostRef))
                {
                    throw new OperationException(String.Format(Resources.XEN_NOT_FOUND_HOST, destinationVMServerMachine.Name));
                }

                DesignateNewMaster(session, hostRef);
                try
                {
                    session.logout();
                }
                catch { }

            }
            //古いマスターが落ちている場合は、emergency_transition_to_masterの実行
            else
            {
                // The source is marked UNAVAILABLE in the database before the emergency path runs,
                // so the records match the failover that follows.
                DaoUtility.UpdateManagerConnectionStatus(VMServerManager, ConnectionStatus.UNAVAILABLE, true);

                MasterIsDeadFailover();
            }
            XenOperation.Trace.Log("end.");
        }


        private void DesignateNewMaster(XenSession session, XenRef<XenAPI.Host> hostRef)
        {
            XenOperation.Trace.Log("start.");

            //新規プールにおいてマスターを設定
            try
            {
                // The call is made directly, with no async task or wait. A XenAPI failure is
                // wrapped in an OperationException carrying the original as its inner exception.
                XenAPI.Pool.designate_new_master(session, hostRef);

            }
            catch (XenAPI.Failure fl)
            {
                //中断できない処理なので、WaitやTaskを使わない
                throw new OperationException(Resources.XEN_ERROR_DESIGNATE_NEW_MASTER, fl);
            }

            XenOperation.Trace.Log("end.");

        }

        /// <summary>
        ///事前チェック
        /// </summary>
        private void PreCheck()
        {
            // These checks run in WorkerImpl after the constructor has already looked up both top
            // managers.
            if (VMServerMachine == null)
            {
                throw new ArgumentException("Invalid parameter.(VMServerMachine)");
            }

            if (VMServerManager == null)
            {
                throw new ArgumentException("Invalid parameter.(VMServerMachine)");
            }

            if (DestinationVMServerMachine == null)
            {
                throw new ArgumentException("Invalid parameter.(DestinationVMServerMachine)");
            }

            if (DestinationVMServerManager == null)
            {
                throw new ArgumentException("Invalid parameter.(DestinationVMServerMachine)");
            }

            // A destination that is already master leaves nothing to promote, so the replace is
            // refused.
            if (DaoUtility.IsMaster(DestinationVMServerMachine))
            {
                throw new ArgumentException(String.Format(Resources.XEN_REPLACE_TARGET_ALREADY_MASTER, DestinationVMServerMachine.Name));
            }

            // Both hosts must resolve to the same top manager identifier, which limits the replace
            // to one pool.
            if (!MasterManager.Identifier.Equals(DestinationMasterManager.Identifier))
            {
                throw new ArgumentException(String.Format(Resources.XEN_REPLACE_NOT_IN_SAME_POOL, DestinationVMServerMachine.Name));
            }
        }

        private void UpdateDbAfterReplace()
        {
            //Modify PoolMasterManager
            DateTime start = DateTime.Now;
            // The Machine lock is taken before Template, the same order PreUpdateVMServerMachine
            // uses. ExtendTimeout receives the time recorded before waiting on the locks.
            lock (XenMutex.Machine)
            {
                lock (XenMutex.Template)
                {
                    ExtendTimeout(start);

                    XenOperation.Trace.Log(String.Format("Modify PoolMasterManager {0} -> {1}", VMServerMachine.Name, DestinationVMServerMachine.Name));
                    // Only the address fields of the existing master manager record change; its
                    // identity is kept and it now points at the destination host.
                    MasterManager.IpAddress = DestinationVMServerManager.IpAddress;
                    MasterManager.HostName = DestinationVMServerManager.HostName;
                    MasterManager.Url = DestinationVMServerManager.Url;

                    XenOperation.Debug.Log("MasterManager Update.");
                    if (MasterManager.IpAddress != null)
                    {
                        XenOperation.Trace.Log(String.Format("IPAddress:{0}", MasterManager.IpAddress.ToString()));
                    }
                    if (MasterManager.HostName != null)
                    {
                        XenOperation.Trace.Log(String.Format("HostName:{0}", MasterManager.HostName));
                    }
                    if (MasterManager.Url != null)
                    {
                        XenOperation.Trace.Log(String.Format("Url:{0}", MasterManager.Url.ToString()));
                    }

                    MasterManager.ConnectionStatus = ConnectionStatus.AVAILABLE;

                    //Managerの状態ソースは想定していない。
                    //params.packageがなかった場合のため、必要
                    lock (XenMutex.XenManager)
                    {
                        CmdbUtility.UpdateManager(MasterManager, true);

                    }

                    //サーバ種別のアップデート
                    VMServerMachine.ExtendedParameters[Converter.KEY_XEN_SERVER_TYPE] = Converter.VALUE_SLAVE;
                    CmdbUtility.UpdateMachine(VMServerMachine);

                    DestinationVMServerMachine.ExtendedParameters[Converter.KEY_XEN_SERVER_TYPE] = Converter.VALUE_POOL_MASTER;
                    CmdbUtility.UpdateMachine(DestinationVMServerMachine);
                }
            }
        }

        private void MasterIsDeadFailover()
        {
            XenOperation.Trace.Log("start.");

            try
            {
                // The transition runs on the local session to the destination. A WebException is
                // reported as a timeout naming the destination; any other error is logged and
                // rethrown unchanged.
                localSession.emergency_transition_to_master();
            }
            catch (WebException)
            {
                throw new TimeoutException(String.Format(Resources.XEN_EMERGENCY_TRANDITION_TO_MASTER_TIMEOUT, destinationVMServerMachine.Name));
            }
            catch
            {
                XenOperation.Error.Log("An error occurred on XenAPI:emergency_transition_to_master. ");
                throw;
            }
            XenOperation.Trace.Log("end.");
        }

        private void SRscan()
        {
            XenOperation.Trace.Log("start.");

            if (Session != null)
            {
                GetUnManagedSession(MasterManager);
            }

            GetFactory();

            XenAPI.XenRef<XenAPI.Task> taskReference = null;
            // NFS SRs are skipped and only logged. Every other disk SR is scanned in turn, and a
            // failed scan is logged without stopping the loop.
            foreach (XenAPI.SR srApi in Factory.SR.GetApiListOnlyDisk())
            {
                String nameStr = String.IsNullOrEmpty(srApi.name_label) ? "" : srApi.name_label;
                if (Factory.SR.IsNFS(srApi))
                {
                    // SRが表示されない問題の回避策
                    XenOperation.Debug.Log(String.Format(Resources.XEN_NFS_SCAN_SKIP, nameStr));
                }
                else
                {
                    try
                    {
                        taskReference = XenAPI.SR.async_scan(Session, Factory.SR.GetReference(srApi));
                        WaitFor(MasterManager, taskReference, false);
                    }
                    catch (System.Exception ex)
                    {
                        XenOperation.Debug.Log(String.Format("SRscan error. SR:({0}) usage is not displayed correctly. error-message:({1})", nameStr, ex.Message));
                    }
                }
            }
            XenOperation.Trace.Log("end.");
        }

        private void PreUpdateVMServerMachine()
        {
            if (Session == null)
            {
                GetUnManagedSession(MasterManager);
            }
            if (Factory == null)
            {
                GetFactory();
            }

            lock (XenMutex.Machine)
            {
                lock (XenMutex.Template)
                {
                    // Both machine fields are reloaded from the database through their managers,
                    // replacing the objects passed to the constructor. A null result simply skips
                    // that host.
                    vmServerMachine = DaoUtility.GetXenHostMachine(VMServerManager);
                    destinationVMServerMachine = DaoUtility.GetXenHostMachine(DestinationVMServerManager);

                    if (VMServerMachine != null)
                    {
                        PreUpdateVMServerMachineCommon(VMServerMachine);
                    }
                    if (DestinationVMServerMachine != null)
                    {
                        PreUpdateVMServerMachineCommon(DestinationVMServerMachine);
                    }
                }
            }
        }

        private void PreUpdateVMServerMachineCommon(Machine machine)
        {
            // A host not found in the pool is left unchanged and is not written back.
            XenAPI.Host hostApi = Factory.Host.GetApi(machine);

            if (hostApi == null)
            {
                return;
            }

            XenAPI.Host_metrics hostMetricApi = Factory.HostMetrics.GetApi(hostApi);
            // The name always comes from the host record, while power and OS status are updated
            // only when host metrics are available.
            machine.Name = hostApi.hostname;

            if (hostMetricApi != null)
            {
                machine.PowerStatus = Mapper.GetPowerStatus(hostMetricApi);
                machine.OperatingSystemStatus = Mapper.GetOperatingSystemStatus(hostMetricApi);
            }
            CmdbUtility.UpdateMachine(machine);
        }
    }
}
