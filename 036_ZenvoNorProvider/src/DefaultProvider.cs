/*
 * Runs watchers on shared background polling threads. WatcherManager is a process-wide singleton
 * that places each registered watcher into a WatcherPolling, chosen by manager type and load. Each
 * WatcherPolling owns one thread that repeatedly calls Watch on its team, drops expired members
 * and sleeps. WatcherBaseCommon gives every watcher its Start, Abort and finish path: Start runs
 * Init then Register, and finishing raises Finished and sets an optional wait handle. WatcherBase
 * finishes on a Check success, an abort request, an exception or a timeout, while SuperWatcherBase
 * drives its own team of sub-watchers inside one Watch call and finishes when that team empties.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// 監視を管理するクラスです。
    /// </summary>
    public class WatcherManager
    {
        /// <summary>
        /// Registry key from which the pool limits are read once, in the constructor; the third
        /// argument of each read is passed as its default.
        /// </summary>
        const string registryPath = @"SOFTWARE\CALTETIX\PVM\Provider";
        const string registryKeyMaxPollings = "MaxPollingTasks";
        const string registryKeyMaxWatchers = "MaxPollingsPerTask";

        /// <summary>
        /// Single shared instance built by the static field initializer below, so every watcher
        /// registration in the process goes through the same pool.
        /// </summary>
        public static WatcherManager Instance { get { return instance; } }

        /// <summary>
        /// Upper bound on pollingList.Count, and so on pooled polling threads besides the spare
        /// one; 25 is passed as the registry default.
        /// </summary>
        int maxPollings = 25;
        /// <summary>
        /// Target number of watchers per polling. A same-type polling holding this many or more is
        /// no longer picked first, but the full-pool path below can still push it above this
        /// number.
        /// </summary>
        int desiredMaxWatchers = 100;
        /// <summary>
        /// Pollings created on demand; the list itself is locked during the placement search.
        /// </summary>
        List<WatcherPolling> pollingList = new List<WatcherPolling>();
        /// <summary>
        /// Last-resort polling, never added to pollingList. Its ManagerType is never assigned here,
        /// so it stays at the default and can hold watchers of several types.
        /// </summary>
        WatcherPolling sparePolling = new WatcherPolling();

        /// <summary>
        /// Private, so the static instance is the only one; both registry reads happen when that
        /// instance is built during type initialization.
        /// </summary>
        WatcherManager()
        {
            maxPollings = RegistryUtility.GetValue<int>(registryPath, registryKeyMaxPollings, 25);
            desiredMaxWatchers = RegistryUtility.GetValue<int>(registryPath, registryKeyMaxWatchers, 100);
        }

        /// <summary>
        /// すべての監視中止を行います。プロセス停止時に呼びます。
        /// </summary>
        public void AbortAllPolling()
        {
            // Each polling aborts its team and at once runs one watch pass, so watchers act on the
            // request now rather than after the next sleep.
            foreach (WatcherPolling polling in pollingList)
            {
                polling.Abort();
            }
            sparePolling.Abort();
        }

        /// <summary>
        /// プロバイダーから、監視を登録する時に呼ばれます。
        /// </summary>
        /// <param name="watcher">登録する監視</param>
        internal void RegisterWatcher(IWatcher watcher)
        {
            if (watcher == null)
            {
                throw new ArgumentNullException("watcher");
            }

            // The whole placement search holds the list lock, so two concurrent registrations
            // cannot both create a polling past maxPollings or both reuse the same idle one.
            lock (pollingList)
            {
                // すでに作られている同じ種別の監視に入れる
                foreach (WatcherPolling polling in pollingList)
                {
                    // First choice is a polling of the same manager type that already has watchers
                    // but is below desiredMaxWatchers. Example with the default 100: a same-type
                    // polling holding 40 takes the watcher, and one holding 100 is skipped.
                    if (polling.ManagerType == watcher.Manager.Type
                        && polling.WatcherCount > 0 && polling.WatcherCount < desiredMaxWatchers)
                    {
                        polling.RegisterWatcher(watcher);
                        return;
                    }
                }

                // 監視が0個の監視を再利用
                foreach (WatcherPolling polling in pollingList)
                {
                    // Second choice is an emptied polling of any type, which is retyped and
                    // reused. Its worker exits once it sees the empty team, and RegisterWatcher
                    // starts a new thread when isStarted is false.
                    if (polling.WatcherCount == 0)
                    {
                        polling.ManagerType = watcher.Manager.Type;
                        polling.RegisterWatcher(watcher);
                        return;
                    }
                }

                // max数に達していなかったら、新規で作る
                if (pollingList.Count < maxPollings)
                {
                    // Third choice is a new polling, reached only while fewer than maxPollings
                    // exist.
                    WatcherPolling polling = new WatcherPolling();
                    polling.ManagerType = watcher.Manager.Type;
                    pollingList.Add(polling);
                    polling.RegisterWatcher(watcher);
                    return;
                }

                // max数に達している
                // 監視数が最小のものを探す
                WatcherPolling minWatcherPoling = null;
                // The pool is full, so search for the least-loaded polling of the same type;
                // minCount starts at Int32.MaxValue so any match replaces it.
                int minCount = Int32.MaxValue;
                foreach (WatcherPolling polling in pollingList)
                {
                    if (polling.ManagerType == watcher.Manager.Type)
                    {
                        int count = polling.WatcherCount;
                        if (minCount > count)
                        {
                            minWatcherPoling = polling;
                            minCount = count;
                        }
                    }
                }
                // The spare wins when it holds fewer watchers than the best same-type polling. It
                // also wins when no same-type polling exists, since minCount is then still
                // Int32.MaxValue. Example: same-type minimum 120 and spare 30 send the watcher to
                // the spare.
                if (minCount > sparePolling.WatcherCount)
                {
                    minWatcherPoling = sparePolling;
                }

                // minWatcherPoling is set whenever minCount was lowered or the spare was chosen;
                // only otherwise does control leave the lock and reach the spare registration
                // after it.
                if (minWatcherPoling != null)
                {
                    // やっと入る場所が見つかった
                    minWatcherPoling.RegisterWatcher(watcher);
                    return;
                }
            }

            // 入りきらないやつを予備のWatcherPollingに入れる
            sparePolling.RegisterWatcher(watcher);
        }

        /// <summary>
        /// Static initializer for the singleton; it runs the registry reads of the private
        /// constructor at type initialization.
        /// </summary>
        static WatcherManager instance = new WatcherManager();
    }

    /// <summary>
    /// 監視を管理するクラスです。
    /// WatchWorker内でエラーが起きても、監視を再開できるように、
    /// WatchWorkerの外側にあります（WatcherManager参照）。
    /// </summary>
    class WatcherPolling
    {
        const string registryPath = @"SOFTWARE\CALTETIX\PVM\Provider";
        const string registryKeyInterval = "PollingInterval";

        /// <summary>
        /// Worker thread of the current run; replaced by each Start and null until the first one.
        /// </summary>
        System.Threading.Thread watchThread;

        /// <summary>
        /// Sleep between passes in milliseconds; the constructor replaces it with the registry
        /// value in seconds times 1000.
        /// </summary>
        int watchInterval = 3000;

        WatcherTeam<IWatcher> watcherTeam;
        ManagerType managerType = default(ManagerType);
        /// <summary>
        /// Set by Start and cleared by the worker when its team is empty, so RegisterWatcher knows
        /// whether a new thread is needed.
        /// </summary>
        bool isStarted;

        public WatcherPolling()
        {
            // Example: a stored 5 gives 5000 ms, and the default 3 gives 3000 ms.
            this.watchInterval = RegistryUtility.GetValue<int>(registryPath, registryKeyInterval, 3) * 1000;
            this.watcherTeam = new WatcherTeam<IWatcher>();
        }

        public ManagerType ManagerType
        {
            get { return this.managerType; }
            set { this.managerType = value; }
        }

        public bool IsStarted
        {
            get { return this.isStarted; }
        }

        public int WatcherCount
        {
            get
            {
                return this.watcherTeam.Count;
            }
        }

        /// <summary>
        /// Thread body. Each pass watches every member and then drops the expired ones under the
        /// team lock, then sleeps outside the lock so registrations can proceed meanwhile.
        /// </summary>
        void WatchWorker()
        {
            Logger.Trace(Resource.WatcherPolling_Started, this.GetHashCode(), Thread.CurrentThread.ManagedThreadId, this.managerType);
            while (true)
            {
                try
                {
                    Logger.Trace(Resource.WatcherPolling_Watchers,
                        this.GetHashCode(), this.watcherTeam.Count, Thread.CurrentThread.ManagedThreadId, this.managerType);

                    lock (this.watcherTeam)
                    {
                        // An empty team ends the thread. isStarted is cleared inside the same lock
                        // that RegisterWatcher takes, so a watcher added afterwards triggers a
                        // fresh Start instead of joining a thread that is exiting.
                        if (this.watcherTeam.Count == 0)
                        {
                            this.isStarted = false;
                            break;
                        }
                        this.watcherTeam.WatchAll();
                        this.watcherTeam.UnregisterExpiredWatcher();
                    }

                    Thread.Sleep(this.watchInterval);
                }
                catch (ThreadAbortException)
                {
                    // The runtime raises ThreadAbortException again after this block unless the
                    // abort is reset, so the team is aborted and the polling marked stopped before
                    // the thread ends.
                    this.Abort();
                    this.isStarted = false;
                }
                catch (Exception e)
                {
                    // Any other error from a pass is logged and the loop goes on, so one failing
                    // watcher does not end the polling; the sleep is skipped for that pass.
                    Logger.Error(e);
                }
            }

            Logger.Trace(Resource.WatcherPolling_Stopped, this.GetHashCode(), Thread.CurrentThread.ManagedThreadId, this.managerType);
        }

        public void RegisterWatcher(IWatcher watcher)
        {
            lock (this.watcherTeam)
            {
                this.watcherTeam.RegisterWatcher(watcher);
                Logger.Trace(Resource.Watcher_RegisteredInWatcherPolling, watcher.GetHashCode(), this.GetHashCode());
                // Checked under the same lock the worker uses to stop, so a stopped polling is
                // restarted by the registration that finds it idle.
                if (!this.isStarted)
                {
                    this.Start();
                }
            }
        }

        void Start()
        {
            this.watchThread = new Thread(WatchWorker);
            this.watchThread.Start();
            // The caller holds the team lock, so the new worker cannot reach its empty check
            // before this flag is set.
            this.isStarted = true;
        }

        public void Abort()
        {
            lock(this.watcherTeam)
            {
                // AbortAll is followed at once by WatchAll, so each watcher acts on the request
                // now; a WatcherBase finishes as aborted and expires, and the removal then drops
                // it.
                this.watcherTeam.AbortAll();
                this.watcherTeam.WatchAll();
                this.watcherTeam.UnregisterExpiredWatcher();
            }
            // watchThread is null for a polling that never started, such as an unused spare.
            Logger.Trace(Resource.WatcherPolling_Aborted, this.GetHashCode(),
                this.watchThread == null ? "not started" : this.watchThread.ManagedThreadId.ToString(), this.managerType);
        }
    }

    /// <summary>
    /// プロバイダー基底クラスです。各プロバイダーは継承する必要があります。
    /// </summary>
    public abstract class ProviderBase : IProvider, IModule
    {
        #region IProvider members

        /// <summary>
        /// プロバイダの管理対象マネージャ種別であるか検査します。
        /// </summary>
        /// <param name="manager">対象マネージャ</param>
        /// <returns>
        /// 管理対象マネージャとして自プロバイダの責任下に入る種別であれば true を返します。
        /// </returns>
        public abstract bool IsResponsible(Manager manager);

        /// <summary>
        /// Managerベースのプロバイダーであるか否かを返します。
        /// 検査系のプロバイダーのみfalseを返します。
        /// </summary>
        public virtual bool IsManagerBased { get { return true; } }

        #endregion
        #region IModule members

        /// <summary>
        /// このプロバイダの名称
        /// </summary>
        public virtual string Name { get { return this.GetType().Name; } }

        /// <summary>
        /// プロバイダのバージョン
        /// </summary>
        public virtual Version Version { get { return this.GetType().Assembly.GetName().Version; } }

        /// <summary>
        /// プロバイダストアからコピーされた時に呼ばれ、プロバイダの構成要素をインストールする。
        /// </summary>
        public virtual bool Install() { return true; }

        /// <summary>
        /// プロバイダストアから削除される前に呼ばれ、プロバイダの構成要素をアンインストールする。
        /// </summary>
        public virtual bool Uninstall() { return true; }

        /// <summary>
        /// PVM起動後に呼ばれ、プロバイダの構成要素をロードする。
        /// </summary>
        public virtual bool Load() { return true; }

        /// <summary>
        /// PVM終了時に呼ばれ、プロバイダの構成要素をアンロードする。
        /// </summary>
        public virtual bool Unload() { return true; }

        /// <summary>
        /// リスナーインターフェース。
        /// </summary>
        public virtual Type[] GetListenerInterface() { return new Type[]{}; }

        /// <summary>
        /// プロバイダが利用する各構造体の配下構造体を取得するのに使われる。
        /// </summary>
        public virtual string[] GetBaseModuleName() { return new string[]{}; }

        #endregion
    }

    /// <summary>
    /// 種別不問プロバイダーの基底クラスです。
    /// </summary>
    /// <remarks>
    /// 将来、ユーザー定義の監視プロバイダが出てきたときに、これを継承して実装します。
    /// </remarks>
    public abstract class ManagerlessProviderBase : ProviderBase
    {
        /// <summary>
        /// Sealed, so derived managerless providers always report that they are not manager based
        /// and never claim any manager.
        /// </summary>
        public sealed override bool IsManagerBased { get { return false; } }
        public sealed override bool IsResponsible(Manager manager) { return false; }
    }

    /// <summary>
    /// SuperWatcher、Watcher の生成と監視を行う基底クラスです
    /// </summary>
    /// <remarks>
    /// IWatcher の生成と監視の基本的な標準実装を提供します。
    /// </remarks>
    public abstract class WatcherBaseCommon : IWatcher
    {
        public abstract bool IsExpired { get; }

        protected abstract void Register();
        public abstract void Watch();

        /// <summary>
        /// Created in each Init, so Finished is posted to the synchronization context that was
        /// current when Start ran rather than raised on the polling thread.
        /// </summary>
        AsyncOperation asyncOperation;
        event EventHandler finished;
        /// <summary>
        /// Optional; callers that block until the watch ends set it, and every finish signals it.
        /// </summary>
        EventWaitHandle waitHandle = null;

        Manager manager;
        bool isRegistered = false;
        bool aborted = false;
        Exception exception = null;
        /// <summary>
        /// Set by Abort from any thread and read by the subclass's Watch on the polling thread;
        /// WatchFinished clears it.
        /// </summary>
        bool requestAbort = false;

        protected WatcherBaseCommon() : this(null) { }
        /// <summary>
        /// With no manager, a placeholder with an empty identifier and the default type is used, so
        /// WatcherManager can still read Manager.Type and group such watchers together.
        /// </summary>
        protected WatcherBaseCommon(Manager manager)
        {
            if (manager == null)
            {
                this.manager = new Manager();
                this.manager.Identifier = Guid.Empty;
                this.manager.Type = default(ManagerType);
            }
            else
            {
                this.manager = manager;
            }
        }

        #region IWatcher members

        public event EventHandler Finished
        {
            add
            {
                finished += value;
            }
            remove
            {
                finished -= value;
            }
        }

        public EventWaitHandle WaitHandle
        {
            get { return this.waitHandle; }
            set { this.waitHandle = value; }
        }

        public Manager Manager
        {
            get { return this.manager; }
        }

        public bool IsRegistered
        {
            get { return this.isRegistered; }
            set { this.isRegistered = value; }
        }

        public bool Aborted
        {
            get { return this.aborted; }
        }

        public Exception Exception
        {
            get { return this.exception; }
        }

        /// <summary>
        /// Abort要求が出ているかどうか
        /// </summary>
        protected bool RequestAbort
        {
            get { return this.requestAbort; }
        }

        /// <summary>
        /// Serializes concurrent Start calls so the Init and Register of one start never interleave
        /// with another's.
        /// </summary>
        readonly object startLock = new object();
        public void Start()
        {
            lock (this.startLock)
            {
                this.Init();
                this.Register();
            }
        }
        #endregion

        /// <summary>
        /// 監視の初期化を行う仮想メソッドです
        /// Watchが呼ばれる前に1度だけ呼ばれ、初期化のための処理を行います
        /// </summary>
        protected virtual void Init()
        {
            // Reset on every start, so Aborted and Exception describe only the latest run.
            this.aborted = false;
            this.exception = null;
            this.asyncOperation = AsyncOperationManager.CreateOperation(null);
        }

        /// <summary>
        /// Only raises a flag; the subclass's Watch reacts to it on its next pass.
        /// </summary>
        public void Abort()
        {
            this.requestAbort = true;
        }

        protected virtual void WatchFinished(bool aborted, Exception exception)
        {
            this.aborted = aborted;
            this.exception = exception;

            // Cleared so that a later Start is not aborted by a stale request.
            this.requestAbort = false;

            // Posted rather than raised directly, so handlers run through the AsyncOperation
            // captured at Init.
            if (this.finished != null)
            {
                this.asyncOperation.Post(this.RaiseFinished, null);
            }

            // Signalled after the result fields are set, so a waiter released here can read
            // Aborted and Exception.
            if (this.waitHandle != null)
            {
                this.waitHandle.Set();
            }
        }

        private void RaiseFinished(object state)
        {
            if (this.finished != null)
            {
                this.finished(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Watcher を生成して監視を行うクラスです。
    /// </summary>
    /// <remarks>
    /// IWatcher の生成と監視の標準実装です。
    /// </remarks>
    public abstract class WatcherBase : WatcherBaseCommon
    {
        /// <summary>
        /// Milliseconds allowed from the first Watch call; -1 disables the limit.
        /// </summary>
        int timeout;
        int startTick;
        bool watching;
        bool isExpired;

        protected abstract bool Check();

        /// <summary>
        /// Default timeout is 30 * 60 * 1000 = 1,800,000 ms, that is 30 minutes.
        /// </summary>
        protected WatcherBase() : this(30 * 60 * 1000) { }
        protected WatcherBase(int timeout) { this.timeout = timeout; }
        protected WatcherBase(Manager manager) : this(manager, 30 * 60 * 1000) { }
        protected WatcherBase(Manager manager, int timeout) : base(manager) { this.timeout = timeout; }

        public sealed override bool IsExpired { get { return this.isExpired; } }

        int PositiveTickCount
        {
            // Environment.TickCount with the sign bit masked off, always in 0..int.MaxValue, so a
            // wrap shows up as a negative difference in ElapsedTime.
            get { return Environment.TickCount & int.MaxValue; }
        }

        int ElapsedTime
        {
            get
            {
                int currentTick = this.PositiveTickCount;
                int elapsedTime = currentTick - this.startTick;
                // Handles one wrap of the masked counter. Example: startTick = int.MaxValue - 100
                // and currentTick = 50 give a negative difference, so the result is 50 + 100 =
                // 150.
                return (elapsedTime < 0) ? currentTick + (int.MaxValue - this.startTick) : elapsedTime;
            }
        }

        /// <summary>
        /// Sealed so every restart clears the watching and expired flags; startTick is taken again
        /// on the first Watch afterwards.
        /// </summary>
        protected sealed override void Init()
        {
            base.Init();
            this.watching = false;
            this.isExpired = false;
        }

        protected override void Register()
        {
            WatcherManager.Instance.RegisterWatcher(this);
        }

        public sealed override void Watch()
        {
            // Timing starts on the first pass, not at Start, so time spent before the polling
            // first runs this watcher does not count against the timeout.
            if (!this.watching)
            {
                this.watching = true;
                this.startTick = this.PositiveTickCount;
            }

            // An abort request wins over Check: the watcher finishes as aborted without checking
            // once more.
            if (this.RequestAbort)
            {
                this.WatchFinished(true, null);
                return;
            }

            try
            {
                // Success is tested before the timeout, so a check that passes on the last pass
                // still counts as a success.
                if (this.Check())
                {
                    this.WatchFinished(false, null);
                    return;
                }

                // Example with the default: once 1,800,000 ms have passed since the first pass and
                // Check is still false, the TimeoutException goes through the catch below.
                if (this.timeout != -1 && this.ElapsedTime >= this.timeout)
                {
                    throw new TimeoutException();
                }
            }
            catch (Exception e)
            {
                // Check failures and the timeout both end the watch with aborted false and the
                // exception stored for callers.
                this.WatchFinished(false, e);
            }
        }

        protected sealed override void WatchFinished(bool aborted, Exception exception)
        {
            // Being marked expired makes the polling remove the watcher on its next pass. It is
            // set before the waiters are signalled, so a restart by a waiter (Init) is kept.
            this.isExpired = true;
            base.WatchFinished(aborted, exception);
        }
    }

    /// <summary>
    /// SubWatcher を生成して監視を行うクラスです。
    /// </summary>
    public abstract class SuperWatcherBase<TSubWatcher> : WatcherBaseCommon, ISuperWatcher where TSubWatcher : class, ISubWatcher
    {
        protected abstract void CollectInformation();

        /// <summary>
        /// Sub-watchers driven by this watcher's own Watch, not by a polling; locked for every
        /// change and pass.
        /// </summary>
        WatcherTeam<TSubWatcher> subWatcherTeam = new WatcherTeam<TSubWatcher>();
        /// <summary>
        /// Expired when no sub-watcher remains, so the owning polling removes this super watcher
        /// once its team is empty.
        /// </summary>
        public sealed override bool IsExpired { get { return this.subWatcherTeam.Count <= 0; } }

        protected SuperWatcherBase() { }
        protected SuperWatcherBase(Manager manager) : base(manager) { }

        /// <summary>
        /// Exposes the live team members to CollectInformation overrides, which run inside the lock
        /// that Watch holds.
        /// </summary>
        protected ICollection<TSubWatcher> SubWatchers { get { return this.subWatcherTeam.Members; } }

        protected sealed override void Register()
        {
            WatcherManager.Instance.RegisterWatcher(this);
        }

        /// <summary>
        /// One pass either forwards an abort to all sub-watchers or refreshes data through
        /// CollectInformation, then watches and prunes the sub-watchers. It finishes only once the
        /// team is empty.
        /// </summary>
        public sealed override void Watch()
        {
            Logger.Trace(Resource.SuperWatcher_SubWatchers,
                this.GetHashCode(), this.subWatcherTeam.Count, Thread.CurrentThread.ManagedThreadId, this.Manager.Type);

            lock (this.subWatcherTeam)
            {
                var aborted = false;
                if (this.RequestAbort)
                {
                    this.subWatcherTeam.AbortAll();
                    aborted = true;
                }
                else
                {
                    this.CollectInformation();
                }

                // Runs even after an abort, so the sub-watchers can act on the request and expire
                // in this same pass.
                this.subWatcherTeam.WatchAll();
                this.subWatcherTeam.UnregisterExpiredWatcher();

                // aborted is true only when this pass forwarded an abort; sub-watchers that all
                // finished on their own give a normal finish.
                if (this.subWatcherTeam.Count == 0)
                {
                    this.WatchFinished(aborted, null);
                }
            }
        }

        public void RegisterAndStart(ISubWatcher watcher)
        {
            // Sub-watchers of another type are rejected with ArgumentException instead of failing
            // a cast later.
            TSubWatcher typedWatcher = watcher as TSubWatcher;
            if (typedWatcher == null)
            {
                throw new ArgumentException(Resource.ArgumentException_Default, "watcher");
            }
            lock (this.subWatcherTeam)
            {
                this.subWatcherTeam.RegisterWatcher(typedWatcher);
            }
            Logger.Trace(Resource.Watcher_RegisteredInSuperWatcher, watcher.GetHashCode(), this.GetHashCode());
            
            // Each call restarts this super watcher: Init resets its state, and Register hands it
            // to WatcherManager again.
            this.Start();
        }
    }
}
