/*
 * Collects configuration and running state from Xen pools and hosts and writes it to the
 * configuration database through CmdbUtility. Each operation first probes the shared replace mutex
 * and refuses to run while it is held. It then gets a session from SessionManager, locks
 * XenMutex.Machine and, on most paths, XenMutex.Template, builds an ApiCache, converts it to a
 * structure and writes that structure. CollectAll and RefreshAll walk every manager and drop
 * conversion or update failures per manager. CollectGroup and RefreshMachine pass failures to the
 * caller, and CollectManager does either depending on the manager type.
 */
using System;
using System.Collections.Generic;
using v65 = ZenvoNor.Model;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// 情報収集処理基底クラス
    /// </summary>
    internal abstract class XenCollectOperation : XenManagerOperation
    {
        /// <summary>
        /// タイムアウト値を指定して初期化します。
        /// </summary>
        /// <param name="manager">仮想インフラ</param>
        /// <param name="timeout">タイムアウト値</param>
        public XenCollectOperation(v65.Manager manager, int timeout)
            : base(manager, timeout, true)
        {
            // 処理なし
        }

        /// <summary>
        /// タイムアウト値を指定して初期化します。
        /// </summary>
        /// <param name="timeout">タイムアウト値</param>
        public XenCollectOperation(int timeout) : base(null, timeout, true)
        {
            // 処理なし
        }

        /// <summary>
        /// 更新排他ロック取得処理
        /// </summary>
        internal void CheckReplaceMutex()
        {
            // The mutex is held only for the check itself. Waiting up to 100 ms and releasing at
            // once tests that no replace is running; it does not reserve the mutex for the whole
            // collection.
            lock (this.CancelLock)
            {
                // If another owner keeps the mutex past 100 ms, the operation fails with
                // OperationException before any session or database work begins.
                if (!XenOperation.ReplaceVMServerMutex.WaitOne(100, false))
                {
                    throw new OperationException(Resources.XEN_EXCUTING_REPLACE_OPERATION);
                }
                // Released on the thread that acquired it, as Mutex requires; the collection that
                // follows runs without holding it.
                XenOperation.ReplaceVMServerMutex.ReleaseMutex();
            }
        }
    }

    /// <summary>
    /// 全体情報収集
    /// </summary>
    internal class CollectAll : XenCollectOperation, ICollectAll
    {
        /// <summary>
        /// タイムアウト設定キー
        /// </summary>
        private static readonly string KEY_TIMEOUT = "CollectAllTimeout";

        /// <summary>
        /// リソース管理情報
        /// </summary>
        private VMManagerStructure structure;

        /// <summary>
        /// リソース管理情報を取得します。
        /// </summary>
        public VMManagerStructure Structure
        {
            // Holds the structure from the last successful Convert; because each loop pass
            // overwrites it, a failing manager leaves the previous one in place.
            get { return this.structure; }
        }

        /// <summary>
        /// 情報収集操作クラスを初期化します。
        /// </summary>
        public CollectAll()
            : base(null, XenOperation.GetTimeout(KEY_TIMEOUT, 3600) * 1000)
        {
            // 処理なし
        }

        /// <summary>
        /// Worker Threadで作動する処理
        /// </summary>
        protected override void WorkerImpl()
        {
            XenOperation.Debug.Log("start.");

            //更新排他ロック取得
            this.CheckReplaceMutex();

            this.ProgressPercentage = 0;

            //全ての仮想インフラを取得する
            List<v65.Manager> managerList = this.GetAllManagers();

            //Xen ServerのConvert処理
            XenAPI.Session session;
            DateTime start;
            // These flags are shared across loop passes; each pass resets them to false before
            // Enter, so a finally only exits a lock taken in that same pass.
            bool isMachineLockTaken;
            bool isTemplateLockTaken;
            // An empty manager list skips the loop entirely, so the divisions by managerList.Count
            // never run with zero and progress goes straight to 100.
            foreach (v65.Manager manager in managerList)
            {
                // GetSession is outside the try/catch below, so a session failure ends the whole
                // run instead of skipping just this manager.
                session = SessionManager.Instance.GetSession(manager, this.CancelLock);

                // Captured before waiting on the locks and passed to ExtendTimeout once they are
                // held, so the time spent blocked is measured from here.
                start = DateTime.Now;
                // Read用のSessionを取得するSQLが処理している可能性があるので処理前にロックを掛ける
                isMachineLockTaken = false;
                try
                {
                    // Machine is always entered before Template, here and in the other collectors;
                    // keeping one order prevents two operations from each holding one lock while
                    // waiting for the other.
                    System.Threading.Monitor.Enter(XenMutex.Machine, ref isMachineLockTaken);
                    isTemplateLockTaken = false;
                    try
                    {
                        // If this Enter does not complete, the outer finally still releases
                        // Machine because its flag was already set.
                        System.Threading.Monitor.Enter(XenMutex.Template, ref isTemplateLockTaken);

                        this.ExtendTimeout(start);

                        XenOperation.Trace.Log("Lock CollectAll Start");

                        // Any failure converting or writing this manager is swallowed, so the
                        // remaining managers are still processed and the run still finishes.
                        try
                        {
                            // Liveキャッシュの生成
                            ApiCache cache = new ApiCache(session);

                            // Convert reads from the cache built on this manager's session; its
                            // result replaces structure on every pass.
                            this.structure = XenManager.Convert(manager, cache);
                            // Integer division: with 3 managers, 100 / 3 / 2 is 16, so each
                            // manager adds 32 and the loop ends at 96 before the final 100.
                            this.ProgressPercentage += 100 / managerList.Count / 2;
                            CmdbUtility.UpdateVMManager(manager, this.structure, this.NotifyMessage);
                            // If Convert or the update throws, the remaining share is never added
                            // for that manager; the assignment to 100 after the loop still
                            // completes the bar.
                            this.ProgressPercentage += 100 / managerList.Count / 2;
                        }
                        catch
                        {
                            // 処理なし
                        }
                        XenOperation.Trace.Log("Lock CollectAll end");
                    }
                    finally
                    {
                        // Exit runs only when Enter set the flag, so a lock this thread never
                        // obtained is never released.
                        if (isTemplateLockTaken)
                        {
                            System.Threading.Monitor.Exit(XenMutex.Template);
                        }
                    }
                }
                finally
                {
                    if (isMachineLockTaken)
                    {
                        System.Threading.Monitor.Exit(XenMutex.Machine);
                    }
                }
            }

            this.ProgressPercentage = 100;

            XenOperation.Debug.Log("end.");
        }
    }

    /// <summary>
    /// グループ情報収集
    /// </summary>
    internal class CollectGroup : XenCollectOperation, ICollectGroup
    {
        /// <summary>
        /// タイムアウト設定キー
        /// </summary>
        private static readonly string KEY_TIMEOUT = "CollectGroupTimeout";

        /// <summary>
        /// 物理グループ
        /// </summary>
        private v65.PhysicalGroup group;

        /// <summary>
        /// データセンター
        /// </summary>
        private DatacenterStructure structure;

        /// <summary>
        /// 物理グループを取得します。
        /// </summary>
        public v65.PhysicalGroup Group
        {
            get
            {
                return this.group;
            }
        }

        /// <summary>
        /// データセンターを取得します。
        /// </summary>
        public DatacenterStructure Structure
        {
            get
            {
                return this.structure;
            }
        }

        /// <summary>
        /// 物理グループを指定して初期化します。
        /// </summary>
        /// <param name="manager">仮想インフラ</param>
        /// <param name="group">物理グループ</param>
        public CollectGroup(v65.Manager manager, v65.PhysicalGroup group)
            : base(manager, XenOperation.GetTimeout(KEY_TIMEOUT, 3600) * 1000)
        {
            // group starts as the caller's group; after a successful run WorkerImpl replaces it
            // with the model produced by the datacenter conversion.
            this.group = group;
        }

        /// <summary>
        /// Worker Threadで作動する処理
        /// </summary>
        protected override void WorkerImpl()
        {
            XenOperation.Debug.Log("start.");

            //更新排他ロック取得
            this.CheckReplaceMutex();

            this.ProgressPercentage = 0;

            // A single session for this.Manager; unlike in the looping collectors, a failure here
            // goes straight to the caller.
            XenAPI.Session session = SessionManager.Instance.GetSession(this.Manager, this.CancelLock);

            DateTime start = DateTime.Now;
            // Read用のSessionを取得するSQLが処理している可能性があるので処理前にロックを掛ける
            bool isMachineLockTaken = false;
            bool isTemplateLockTaken;
            try
            {
                System.Threading.Monitor.Enter(XenMutex.Machine, ref isMachineLockTaken);
                isTemplateLockTaken = false;
                try
                {
                    // Same Machine-then-Template order as the other collectors, each released in
                    // its own finally.
                    System.Threading.Monitor.Enter(XenMutex.Template, ref isTemplateLockTaken);

                    this.ExtendTimeout(start);

                    XenOperation.Trace.Log("Lock CollectGroup start");
                    // Datacenter情報の処理
                    try
                    {
                        // Liveキャッシュの生成
                        ApiCache cache = new ApiCache(session);

                        // Any failure here is passed on to the caller.
                        this.structure = XenDatacenter.Convert(cache);

                        // Progress reaches 50 only once Convert succeeds; because failures are
                        // rethrown, 50 is the last value seen when UpdateDatacenter fails.
                        this.ProgressPercentage = 50;
                        // The write uses this.Group, the group passed to the constructor, before
                        // the field is replaced after the locks are released.
                        CmdbUtility.UpdateDatacenter(this.Group, this.structure, this.Manager, this.NotifyMessage);
                    }
                    catch
                    {
                        // Datacenter取得処理の例外は呼び出し元へ送出
                        throw;
                    }

                    XenOperation.Trace.Log("Lock CollectGroup end");
                }
                finally
                {
                    if (isTemplateLockTaken)
                    {
                        System.Threading.Monitor.Exit(XenMutex.Template);
                    }
                }
            }
            finally
            {
                if (isMachineLockTaken)
                {
                    System.Threading.Monitor.Exit(XenMutex.Machine);
                }
            }

            // The group is replaced by the model read from the pool.
            this.group = this.structure.Model;

            // Reached only when both Convert and UpdateDatacenter succeeded, since any exception
            // leaves the method once the finally blocks release the locks.
            this.ProgressPercentage = 100;

            XenOperation.Debug.Log("end.");
        }
    }

    /// <summary>
    /// リソース管理情報収集
    /// </summary>
    internal class CollectManager : XenCollectOperation, ICollectManager
    {
        /// <summary>
        /// タイムアウト設定キー
        /// </summary>
        private static readonly string KEY_TIMEOUT = "CollectManagerTimeout";

        /// <summary>
        /// リソース管理情報
        /// </summary>
        private VMManagerStructure structure;

        /// <summary>
        /// リソース管理情報を取得します。
        /// </summary>
        public VMManagerStructure Structure
        {
            get { return this.structure; }
        }

        /// <summary>
        /// リソース管理情報を指定して初期化します。
        /// </summary>
        /// <param name="manager">リソース管理情報</param>
        public CollectManager(v65.Manager manager)
            : base(manager, XenOperation.GetTimeout(KEY_TIMEOUT, 3600) * 1000)
        {
            // 処理なし
        }

        /// <summary>
        /// Worker Threadで作動する処理
        /// </summary>
        protected override void WorkerImpl()
        {
            XenOperation.Debug.Log("start.");

            //更新排他ロック取得
            this.CheckReplaceMutex();

            this.ProgressPercentage = 0;


            // The branch depends on the manager type. XenServer converts the whole manager, and
            // XenHosts refreshes only the machine the manager is installed on. Any other type does
            // no Xen work and only reports 100.
            if (base.Manager.Type == ZenvoNor.ManagerType.XenServer)
            {
                // As in CollectAll, GetSession is outside the swallowing try/catch, so a session
                // failure reaches the caller.
                XenAPI.Session session = SessionManager.Instance.GetSession(this.Manager, this.CancelLock);

                DateTime start = DateTime.Now;
                // Read用のSessionを取得するSQLが処理している可能性があるので処理前にロックを掛ける
                bool isMachineLockTaken = false;
                bool isTemplateLockTaken;
                try
                {
                    System.Threading.Monitor.Enter(XenMutex.Machine, ref isMachineLockTaken);
                    isTemplateLockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(XenMutex.Template, ref isTemplateLockTaken);

                        this.ExtendTimeout(start);

                        XenOperation.Trace.Log("Lock CollectManager start");
                        // Conversion and update failures are swallowed in this branch, so it
                        // completes even when nothing was written.
                        try
                        {
                            // Liveキャッシュの生成
                            ApiCache cache = new ApiCache(session);

                            // The result is kept in structure, readable through Structure; a
                            // failed Convert leaves it unset.
                            this.structure = XenManager.Convert(this.Manager, cache);
                            this.ProgressPercentage = 50;
                            CmdbUtility.UpdateVMManager(this.Manager, this.structure, this.NotifyMessage);
                        }
                        catch
                        {
                            // 処理なし
                        }

                        XenOperation.Trace.Log("Lock CollectManager end");
                    }
                    finally
                    {
                        if (isTemplateLockTaken)
                        {
                            System.Threading.Monitor.Exit(XenMutex.Template);
                        }
                    }
                }
                finally
                {
                    if (isMachineLockTaken)
                    {
                        System.Threading.Monitor.Exit(XenMutex.Machine);
                    }
                }
            }
            else if (base.Manager.Type == ZenvoNor.ManagerType.XenHosts)
            {
                // The installed machine is read from the database by InstalledMachineId, and its
                // top manager, not this manager, supplies the session.
                v65.Machine machine = DaoUtility.FindById<v65.Machine, ConfigurationManagement.Dao.Machine>(
                    base.Manager.InstalledMachineId);
                v65.Manager topManager = DaoUtility.GetTopManager(machine);
                XenAPI.Session session = SessionManager.Instance.GetSession(topManager, this.CancelLock);

                // Xen HypervisorのConvert処理
                try
                {
                    // The factory and host API are fetched before the locks are taken, so only the
                    // cache build, conversion and write are serialized with other collectors.
                    XenApiFactory factory = XenApiFactory.GetInstance(session);
                    XenAPI.Host hostApi = factory.Host.GetApi(machine);

                    DateTime start = DateTime.Now;
                    // Read用のSessionを取得するSQLが処理している可能性があるので処理前にロックを掛ける
                    bool isMachineLockTaken = false;
                    bool isTemplateLockTaken;
                    try
                    {
                        System.Threading.Monitor.Enter(XenMutex.Machine, ref isMachineLockTaken);
                        isTemplateLockTaken = false;
                        try
                        {
                            System.Threading.Monitor.Enter(XenMutex.Template, ref isTemplateLockTaken);

                            this.ExtendTimeout(start);

                            XenOperation.Trace.Log("Lock CollectManager start");
                            // Liveキャッシュの生成
                            ApiCache cache = new ApiCache(session);

                            // Only this one host is converted into a VM server structure; this
                            // branch does not set the Structure property.
                            VMServerMachineStructure vmsStructure = XenHostMachine.Convert(cache, hostApi);
                            this.ProgressPercentage = 50;
                            // Failures in this branch are rethrown by the enclosing catch, unlike
                            // in the XenServer branch.
                            CmdbUtility.UpdateVMServer(machine, vmsStructure, this.NotifyMessage);

                            XenOperation.Trace.Log("Lock CollectManager end");
                        }
                        finally
                        {
                            if (isTemplateLockTaken)
                            {
                                System.Threading.Monitor.Exit(XenMutex.Template);
                            }
                        }
                    }
                    finally
                    {
                        if (isMachineLockTaken)
                        {
                            System.Threading.Monitor.Exit(XenMutex.Machine);
                        }
                    }
                }
                catch
                {
                    // 例外は呼び出し元へ送出
                    throw;
                }
            }

            // Also reached directly for manager types other than XenServer and XenHosts.
            this.ProgressPercentage = 100;

            XenOperation.Debug.Log("end.");
        }
    }

    /// <summary>
    /// 稼動情報収集
    /// </summary>
    internal class RefreshAll : XenCollectOperation, IRefreshAll
    {
        /// <summary>
        /// タイムアウト設定キー
        /// </summary>
        private static readonly string KEY_TIMEOUT = "RefreshAllTimeout";

        /// <summary>
        /// リソース管理情報
        /// </summary>
        private VMManagerStructure structure;

        /// <summary>
        /// リソース管理情報を取得します。
        /// </summary>
        public VMManagerStructure Structure
        {
            get { return this.structure; }
        }

        /// <summary>
        /// 稼働情報の更新操作クラスを初期化します。
        /// </summary>
        public RefreshAll()
            : base(XenOperation.GetTimeout(KEY_TIMEOUT, 3600) * 1000)
        {
            // 処理なし
        }

        /// <summary>
        /// Worker Threadで作動する処理
        /// </summary>
        protected override void WorkerImpl()
        {
            XenOperation.Debug.Log("start.");

            //更新排他ロック取得
            this.CheckReplaceMutex();

            this.ProgressPercentage = 0;

            //全ての仮想インフラを取得する
            List<v65.Manager> managerList = this.GetAllManagers();

            //Xen ServerのConvert処理
            XenAPI.Session session;
            DateTime start;
            bool isMachineLockTaken;
            bool isTemplateLockTaken;
            // With an empty list the loop does nothing and progress goes straight to 100.
            foreach (v65.Manager manager in managerList)
            {
                // 稼働情報収集の対象外の仮想インフラは処理しない
                if (manager.RefreshAllTarget == false)
                {
                    // Managers with RefreshAllTarget false are logged and skipped but still count
                    // toward progress. With 4 managers a skip adds 25, while a processed manager
                    // adds 12 + 12 = 24.
                    XenOperation.Trace.Log("Skip.(Manager is not RefreshAllTarger. ) -> Target:[" +
                        DaoUtility.GetHostName(manager) + "]");
                    this.ProgressPercentage += 100 / managerList.Count;
                    continue;
                }

                // GetSession sits outside the try/catch, so a session failure for a target manager
                // ends the whole run.
                session = SessionManager.Instance.GetSession(manager, this.CancelLock);

                start = DateTime.Now;
                // Read用のSessionを取得するSQLが処理している可能性があるので処理前にロックを掛ける
                isMachineLockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(XenMutex.Machine, ref isMachineLockTaken);
                    isTemplateLockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(XenMutex.Template, ref isTemplateLockTaken);

                        this.ExtendTimeout(start);

                        XenOperation.Trace.Log("Lock RefreshAll start");

                        // Conversion and update failures are swallowed per manager, as in
                        // CollectAll.
                        try
                        {
                            // Liveキャッシュの生成
                            ApiCache cache = new ApiCache(session);

                            // structure ends up holding the last successfully converted target
                            // manager.
                            this.structure = XenManager.Convert(manager, cache);
                            this.ProgressPercentage += 100 / managerList.Count / 2;
                            CmdbUtility.UpdateVMManager(manager, this.structure, this.NotifyMessage);
                            this.ProgressPercentage += 100 / managerList.Count / 2;
                        }
                        catch
                        {
                            // 処理なし
                        }

                        XenOperation.Trace.Log("Lock RefreshAll end");
                    }
                    finally
                    {
                        if (isTemplateLockTaken)
                        {
                            System.Threading.Monitor.Exit(XenMutex.Template);
                        }
                    }
                }
                finally
                {
                    if (isMachineLockTaken)
                    {
                        System.Threading.Monitor.Exit(XenMutex.Machine);
                    }
                }
            }

            // Reached even when every manager was skipped or failed.
            this.ProgressPercentage = 100;

            XenOperation.Debug.Log("end.");
        }
    }

    /// <summary>
    /// 個別稼働情報収集
    /// </summary>
    internal class RefreshMachine : XenCollectOperation, IRefreshMachine
    {
        /// <summary>
        /// タイムアウト設定キー
        /// </summary>
        private static readonly string KEY_TIMEOUT = "RefreshMachineTimeout";

        /// <summary>
        /// 取得完了した情報
        /// </summary>
        private ZenvoNor.CollectTargetMap collectTargetCompleted;

        /// <summary>
        /// 取得要求された情報
        /// </summary>
        private ZenvoNor.CollectTargetMap collectTargetRequest;

        /// <summary>
        /// 物理マシン
        /// </summary>
        private v65.Machine machine;

        /// <summary>
        /// 仮想サーバ情報
        /// </summary>
        private VMStructure vmStructure = null;

        /// <summary>
        /// 専有物理マシン情報
        /// </summary>
        private VMServerMachineStructure vmsStructure = null;

        /// <summary>
        /// XenOperationFactory
        /// </summary>
        private XenApiFactory localfactory;

        /// <summary>
        /// XenSession
        /// </summary>
        private XenAPI.Session xenSession;
        
        /// <summary>
        /// 専有マシン予約フラグ
        /// </summary>
        private bool reserveMachineRequest;

        /// <summary>
        /// 物理情報取得情報
        /// </summary>
        private ZenvoNor.CollectTargetMap collectableInformation;
        
        /// <summary>
        /// 取得完了した情報を取得または設定します。
        /// </summary>
        public ZenvoNor.CollectTargetMap CollectTargetCompleted
        {
            // Set by WorkerImpl only after a fully successful run, copied from the collectable map
            // given to the constructor.
            get { return this.collectTargetCompleted; }
            set { this.collectTargetCompleted = value; }
        }

        /// <summary>
        /// 取得要求された情報を取得または設定します。
        /// </summary>
        public ZenvoNor.CollectTargetMap CollectTargetRequest
        {
            get { return this.collectTargetRequest; }
            set { this.collectTargetRequest = value; }
        }

        /// <summary>
        /// 物理マシンを取得します。
        /// </summary>
        public v65.Machine Machine
        {
            get { return this.machine; }
        }

        /// <summary>
        /// 仮想サーバ情報を取得します。
        /// </summary>
        public VMStructure VmStructure
        {
            get { return this.vmStructure; }
        }

        /// <summary>
        /// 専有マシン情報を取得します。
        /// </summary>
        public VMServerMachineStructure VmsStructure
        {
            get { return this.vmsStructure; }
        }

        /// <summary>
        /// XenOperationFactoryを取得します。
        /// </summary>
        public XenApiFactory LocalFactory
        {
            get { return localfactory; }
        }

        /// <summary>
        /// XenSessionを取得します。
        /// </summary>
        public XenAPI.Session XenSession
        {
            get { return xenSession; }
        }

        /// <summary>
        /// 稼動情報取得クラスを初期化します。
        /// </summary>
        /// <param name="machine">物理マシン</param>
        /// <param name="collectTargetRequest">取得情報</param>
        /// <param name="reserveMachineRequest">専有マシン情報予約実施フラグ</param>
        /// <param name="collectableInformation">取得可能物理情報</param>
        public RefreshMachine(v65.Machine machine, ZenvoNor.CollectTargetMap collectTargetRequest, bool reserveMachineRequest, ZenvoNor.CollectTargetMap collectableInformation)
            : base(XenOperation.GetTimeout(KEY_TIMEOUT, 3600) * 1000)
        {
            // The constructor only stores its inputs; no Xen or database work happens until the
            // worker runs.
            this.machine = machine;
            this.collectTargetRequest = collectTargetRequest;
            this.reserveMachineRequest = reserveMachineRequest;
            this.collectableInformation = collectableInformation;
        }

        /// <summary>
        /// Worker Threadで作動する処理
        /// </summary>
        protected override void WorkerImpl()
        {
            XenOperation.Debug.Log("start.");
            this.ProgressPercentage = 0;

            //更新排他ロック取得
            this.CheckReplaceMutex();

            //上位管理サーバを取得
            v65.Manager topManager = DaoUtility.GetTopManager(this.Machine);
            //インスタンスが生存中のSessionを取得
            xenSession = SessionManager.Instance.GetSession(topManager, this.CancelLock);

            // A null session becomes an OperationException here rather than a failure later inside
            // the factory lookup.
            if (xenSession == null)
            {
                XenOperation.Trace.Log("Session is Invalid");
                throw new OperationException("Session is Invalid.");
            }

            // Errors are passed on to the shared handler; collectTargetCompleted is then left
            // unset.
            try
            {
                //SessionからXenOperationFactoryを取得
                GetLocalFactory();

                // ExtendedParameterのキーでハイパーバイザかとどうかを判断
                if (this.Machine.ExtendedParameters.ContainsKey(Converter.EXTENDED_HOST_UUID))
                {
                    //専有物理サーバはVMServer自身を処理する
                    RefreshVMServer();
                }
                else
                {
                    //仮想サーバは仮想マシン情報を処理する
                    RefreshVirtualMachine();
                }

                // Reached only when the refresh returned normally. The completed map becomes the
                // collectable map even if no host or VM matched and nothing was written.
                collectTargetCompleted = collectableInformation;
            }
            catch
            {
                // 共通処理のWorkerImplでStatusをFailedにするため再送出
                throw;
            }

            this.ProgressPercentage = 100;

            XenOperation.Debug.Log("end.");
        }

        /// <summary>
        /// XenOperationFactoryクラス取得処理
        /// </summary>
        private void GetLocalFactory()
        {
            // Built from the session WorkerImpl stored, so this must run after xenSession is
            // assigned.
            localfactory = XenApiFactory.GetInstance(xenSession);
            if (localfactory == null)
            {
                XenOperation.Trace.Log("factory is Invalid");
                throw new OperationException("factory is Invalid.");
            }
        }

        /// <summary>
        /// VMServerマシン情報更新処理
        /// </summary>
        private void RefreshVMServer()
        {
            DateTime start = DateTime.Now;
            // Read用のSessionを取得するSQLが処理している可能性があるので処理前にロックを掛ける
            bool isMachineLockTaken = false;
            try
            {
                // A single-machine refresh takes only XenMutex.Machine. Taking just the first lock
                // of the Machine-then-Template pair keeps the lock order intact.
                System.Threading.Monitor.Enter(XenMutex.Machine, ref isMachineLockTaken);

                this.ExtendTimeout(start);

                // Hosts are matched by comparing the stored host UUID string with each host's
                // uuid. The first match is converted and written, then the loop stops; with no
                // match, vmsStructure stays null and nothing is written.
                foreach (XenAPI.Host hostApi in localfactory.Host.GetApiList())
                {
                    if (machine.ExtendedParameters[Converter.EXTENDED_HOST_UUID] == hostApi.uuid)
                    {
                        XenOperation.Trace.Log("Lock RefreshMachine start");
                        // Liveキャッシュの生成
                        ApiCache cache = new ApiCache(this.xenSession);

                        // The true flag and this.Machine are passed so the conversion is done for
                        // this specific machine.
                        this.vmsStructure = XenHostMachine.Convert(cache, hostApi, this.Machine, true);
                        this.ProgressPercentage = 50;

                        // The machine is re-read by Identifier, so the update applies to the model
                        // just loaded from the database, not to the constructor's instance.
                        v65.Machine model = DaoUtility.FindById<v65.Machine, ConfigurationManagement.Dao.Machine>(this.Machine.Identifier);
                        CmdbUtility.UpdateVMServer(model, this.vmsStructure, true, this.reserveMachineRequest, this.NotifyMessage);

                        XenOperation.Trace.Log("Lock RefreshMachine end");
                        break;
                    }
                }
            }
            finally
            {
                if (isMachineLockTaken)
                {
                    System.Threading.Monitor.Exit(XenMutex.Machine);
                }
            }
        }

        /// <summary>
        /// VirtualMachine情報更新処理
        /// </summary>
        private void RefreshVirtualMachine()
        {
            DateTime start = DateTime.Now;
            // Read用のSessionを取得するSQLが処理している可能性があるので処理前にロックを掛ける
            bool isMachineLockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(XenMutex.Machine, ref isMachineLockTaken);

                this.ExtendTimeout(start);

                // Only VMs are listed. Each uuid string is parsed into a Guid and compared with
                // machine.Uuid, so the comparison ignores letter case.
                foreach (XenAPI.VM vmApi in localfactory.VM.GetApiListOnlyVM())
                {
                    if (machine.Uuid == new Guid(vmApi.uuid))
                    {
                        XenOperation.Trace.Log("Lock RefreshMachine start");
                        // Liveキャッシュの生成
                        ApiCache cache = new ApiCache(this.xenSession);

                        this.vmStructure = XenVMMachine.Convert(cache, vmApi);
                        // Capacity is copied from the machine passed in, replacing whatever
                        // Convert produced, before the write.
                        vmStructure.Model.Capacity = this.Machine.Capacity;
                        this.ProgressPercentage = 50;

                        // The owning manager and a fresh database copy of the machine are passed
                        // to UpdateVM, with XenHosts as the manager type.
                        v65.Manager manager = DaoUtility.GetManager(this.Machine);
                        v65.Machine model = DaoUtility.FindById<v65.Machine, ConfigurationManagement.Dao.Machine>(this.Machine.Identifier);
                        CmdbUtility.UpdateVM(model, this.vmStructure, manager, ZenvoNor.ManagerType.XenHosts, this.reserveMachineRequest, this.NotifyMessage);

                        XenOperation.Trace.Log("Lock RefreshMachine end");
                        break;
                    }
                }
            }
            finally
            {
                if (isMachineLockTaken)
                {
                    System.Threading.Monitor.Exit(XenMutex.Machine);
                }
            }
        }
    }
}
