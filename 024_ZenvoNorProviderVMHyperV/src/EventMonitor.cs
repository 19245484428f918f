/*
 * Watches a Hyper-V cluster through a WMI event subscription and turns the received cluster events
 * into batched, de-duplicated work, while also tracking cluster, node and shared-volume state for
 * recovery and reporting. MonitorEvents blocks on the watcher and queues each event under a key. A
 * short-lived timer thread then lets a batch gather for a configurable number of seconds before
 * signalling ProcessEvents, which drains the queue and hands each event to a HyperVThread pool.
 * The queue, its key table and the two AutoResetEvents are shared by these threads, with
 * receivedEvents as the lock for both collections. Node recovery moves NodeStatus flags from
 * Failed to Wait to InProcess, and ExecuteCorrectLayout, run by Reconnect or the fix thread,
 * reconciles which host each VM is recorded under.
 */
namespace ZenvoNor.Provider.VM.HyperV
{
    using ZenvoNor.Model;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Management;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// EventMonitorクラス
    /// </summary>
    internal class EventMonitor
    {
        /// <summary>
        /// WMI接続時の失敗状態種別
        /// </summary>
        [Flags]
        internal enum NodeStatus
        {
            /// <summary>
            /// 不明
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// 使用可能
            /// </summary>
            Up = 1,

            /// <summary>
            /// 停止中
            /// </summary>
            Down = 2,
            
            /// <summary>
            /// 障害発生
            /// </summary>
            Failed = 4, // Node Failed

            /// <summary>
            /// 処理中
            /// </summary>
            InProcess = 8,

            /// <summary>
            /// 待機中
            /// </summary>
            Wait = 16,
        }

        /// <summary>
        /// ロガー: Error
        /// </summary>
        internal static Logger Error
        {
            // The six logger properties only forward to Logger's shared instances, so calls in
            // this class read as Debug.Log, Trace.Log and so on, without a prefix.
            get
            {
                return Logger.Error;
            }
        }

        /// <summary>
        /// ロガー: Warning
        /// </summary>
        internal static Logger Warning
        {
            get
            {
                return Logger.Warning;
            }
        }

        /// <summary>
        /// ロガー: Info
        /// </summary>
        internal static Logger Info
        {
            get
            {
                return Logger.Info;
            }
        }

        /// <summary>
        /// ロガー: Debug
        /// </summary>
        internal static Logger Debug
        {
            get
            {
                return Logger.Debug;
            }
        }

        /// <summary>
        /// ロガー: Trace
        /// </summary>
        internal static Logger Trace
        {
            get
            {
                return Logger.Trace;
            }
        }

        /// <summary>
        /// ロガー: TraceAll
        /// </summary>
        internal static Logger TraceAll
        {
            get
            {
                return Logger.TraceAll;
            }
        }

        /// <summary>
        /// The subscription query for WaitForNextEvent: every MSCluster_Event whose EventObjectType
        /// is one of the five listed values. Any other object type is filtered out by WMI and never
        /// reaches the queue.
        /// </summary>
        private static readonly string EVENT_QUERY = string.Format(
            @"SELECT * FROM MSCluster_Event "
            + @"WHERE EventObjectType={0} OR EventObjectType={1} OR EventObjectType={2} OR EventObjectType={3} OR EventObjectType={4}",
            1,
            2,
            4,
            6,
            7);

        /// <summary>
        /// Setting key for how many consecutive Reconnect calls made while the cluster is down pass
        /// before a real reconnect is tried. The value counts calls, not seconds.
        /// </summary>
        private static readonly string KEY_RETRY_CONNECT_INTERVAL = "ConnectRetryInterval";
        private static readonly int defaultRetryConnectInterval = 10;
        /// <summary>
        /// Read once, at type initialization, through HyperVOperation.GetTimeout with 10 passed as
        /// the default. It is shared by every instance of this class.
        /// </summary>
        private static int retryConnectInterval = HyperVOperation.GetTimeout(KEY_RETRY_CONNECT_INTERVAL, defaultRetryConnectInterval);

        /// <summary>
        /// Setting key for the minimum time between two cluster-down reports from Reconnect.
        /// </summary>
        private static readonly string KEY_CLUSTER_DOWN_REPORT_INTERVAL = "ClusterDownReportInterval";
        private static int defaultClusterDownReportInterval = 1;
        /// <summary>
        /// GetTimeout's result is used as the hours argument of TimeSpan. A value of 1 therefore
        /// suppresses repeat cluster-down reports for one hour after SetClusterDown.
        /// </summary>
        private static TimeSpan clusterReportInterval = new TimeSpan(HyperVOperation.GetTimeout(KEY_CLUSTER_DOWN_REPORT_INTERVAL, defaultClusterDownReportInterval), 0, 0);

        /// <summary>
        /// Registry key read by DuplicationEventTimer for how long, in seconds, a batch of events
        /// is left to gather before it is processed.
        /// </summary>
        private readonly string KEY_EXCLUDE_DUPLICATION_EVENT_TIME_RANGE = "ExcludeDuplicationEventTimeRange";
        /// <summary>
        /// Fallback used when the registry read throws. With 2, a batch whose first and last events
        /// are 500 ms apart sleeps a further 1500 ms.
        /// </summary>
        private readonly int DefaultExcludeDuplicationEventTimeRange = 2;

        /// <summary>
        /// Registry key read once by ProcessEvents for the worker count handed to HyperVThread.
        /// </summary>
        private readonly string KEY_EVENT_THREAD_COUNT = "EventThreadCount";
        /// <summary>
        /// Fallback worker count, used when the registry read or the int cast throws.
        /// </summary>
        private readonly int DefaultThreadCount = 10;

        /// <summary>
        /// HyperVクラスタオブジェクト
        /// </summary>
        private HyperVCluster cluster;

        /// <summary>
        /// WMIイベント監視オブジェクト
        /// </summary>
        private ManagementEventWatcher watcher;

        /// <summary>
        /// マスターノード
        /// </summary>
        private string masternode;

        /// <summary>
        /// インスタンス生成処理が完了しているか判定
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// ノード復旧処理を行うスレッド
        /// </summary>
        private Thread fixthread;

        /// <summary>
        /// イベント復旧処理を行うスレッド
        /// </summary>
        private Thread processthread;

        /// <summary>
        /// Per-node NodeStatus flags keyed by node name. Every accessor locks this dictionary, and
        /// CheckDownNodes replaces it wholesale with a new instance.
        /// </summary>
        private Dictionary<string, NodeStatus> nodeList = new Dictionary<string, NodeStatus>();

        // Reconnect用リトライカウント
        private int retryCount = 0;

        // 最終クラスタイベント取得日時
        private static DateTime clusterLastEvent;

        /// <summary>
        /// 受信イベントリスト
        /// </summary>
        private List<ManagementBaseObject> receivedEvents = new List<ManagementBaseObject>();

        /// <summary>
        /// 受信イベント管理テーブル
        /// </summary>
        private Hashtable receivedEventsHash = new Hashtable();

        // ディスク関連
        private Dictionary<string, DateTime> diskLastEvent = new Dictionary<string, DateTime>();
        /// <summary>
        /// Window in which a repeated low-space report for the same CSV name is suppressed.
        /// CheckPausedCsv also uses it to expire the CSV_UNIDENTIFIED entry.
        /// </summary>
        private TimeSpan diskEventInterval = new TimeSpan(24, 0, 0);
        /// <summary>
        /// CSV names already reported as critically low, guarded by locking the list itself. A name
        /// leaves the list once its free space rises above criticalThreshold, and the
        /// CSV_UNIDENTIFIED entry also leaves it when its stamp passes 24 hours.
        /// </summary>
        private List<string> pausedCsv = new List<string>();
        /// <summary>
        /// Last seen fault state per CSV name, so that CheckStatus reports only changes.
        /// </summary>
        private Dictionary<string, CSVStatus> diskStatus = new Dictionary<string, CSVStatus>();

        /// <summary>
        /// イベント同期用
        /// </summary>
        private AutoResetEvent eventSignal = new AutoResetEvent(false);

        /// <summary>
        /// イベント同期用
        /// </summary>
        private AutoResetEvent timerSignal = new AutoResetEvent(false);

        /// <summary>
        /// イベントキューを処理するスレッド終了かどうか
        /// </summary>
        private bool doProcess = true;

        /// <summary>
        /// クラスタ状態
        /// </summary>
        private NodeStatus clusterState = NodeStatus.InProcess;

        /// <summary>
        /// HyperV Cluster
        /// </summary>
        public HyperVCluster Cluster
        {
            get
            {
                return cluster;
            }
        }

        /// <summary>
        /// マスターノード
        /// </summary>
        public string MasterNode
        {
            get
            {
                return this.masternode;
            }
        }

        /// <summary>
        /// クラスタ監視スレッド
        /// </summary>
        /// <param name="manager">WMIイベント監視対象クラスタ情報</param>
        public EventMonitor(Manager manager)
        {
            // The cluster object supplies the management scope the watcher connects through. Both
            // threads are only created here; fixthread stays Unstarted until StartFixThread needs
            // it.
            cluster = HyperVWMI.Instance.GetCluster(manager);
            fixthread = new Thread(ExecuteCorrectLayout);
            processthread = new Thread(ProcessEvents);

            Debug.Log("Creating Monitor for " + Cluster.Manager.HostName);
            // A connection failure makes Initialize clear its state and rethrow, so the
            // constructor throws before processthread is started or clusterState leaves InProcess.
            InitializeWatcher();

            // イベント処理スレッド開始
            processthread.Start();

            // クラスタ状態初期化
            clusterState = NodeStatus.Up;
        }

        /// <summary>
        /// WMIイベント監視オブジェクトを初期化
        /// </summary>
        /// <returns>成功可否</returns>
        public bool InitializeWatcher()
        {
            // This check sits outside the lock, so a concurrent caller can pass it too. Initialize
            // simply builds a fresh watcher in that case.
            if (isInitialized)
            {
                Debug.Log("isinitialized true: returning.");
                return false;
            }
            lock (this)
            {
                // Initialize sets isInitialized, which keeps the MonitorEvents loop running. The
                // method's return value is whether UpdateMasterNode saw a different master; on the
                // first call masternode is null, so it always returns true.
                this.Initialize();
                return this.UpdateMasterNode();
            }
        }

        /// <summary>
        /// インスタンス化
        /// </summary>
        private void Initialize()
        {
            Debug.Log("Initializing...");

            // The watcher's scope, options and connection are all set up before isInitialized
            // becomes true, so MonitorEvents never waits on a half-configured watcher.
            watcher = new ManagementEventWatcher(EVENT_QUERY);
            watcher.Scope = this.cluster.Scope;
            TimeSpan timeout = new TimeSpan(0, 0, 5);
            // The 5 second timeout makes WaitForNextEvent throw a ManagementException with status
            // Timedout when no event arrives. MonitorEvents treats that as "keep waiting", and it
            // also lets the loop re-check isInitialized regularly. The block size is 1, so events
            // are delivered one at a time.
            watcher.Options = new EventWatcherOptions(null, timeout, 1);

            if (!watcher.Scope.IsConnected)
            {
                Debug.Log("connecting to" + Cluster.Manager.HostName);
                try
                {
                    watcher.Scope.Connect();
                    Debug.Log("isConnected?" + watcher.Scope.IsConnected);
                }
                catch (Exception e)
                {
                    Debug.Log("connecting failed.");
                    // Clear releases the watcher and the cluster scope and resets isInitialized,
                    // so a later InitializeWatcher starts from scratch.
                    Clear();
                    throw e;
                }
            }
            else
            {
                Debug.Log("already connected.");
            }
            isInitialized = true;
            Debug.Log("Initialized.");
        }


        /// <summary>
        /// リソースを開放し、管理ツールからクラスタを削除する。
        /// </summary>
        public void Clear()
        {
            Debug.Log("Clearing scope and watcher.");
            lock (this)
            {
                // The null check lets Clear run repeatedly, for example from RecreateWatcher after
                // a failed Initialize has already cleared.
                if (this.watcher != null)
                {
                    this.watcher.Stop();
                    this.watcher = null;
                }
                this.cluster.Clear();
                // Clearing this flag ends the MonitorEvents loop once its current wait returns,
                // and it allows InitializeWatcher to run again.
                this.isInitialized = false;
            }
        }

        /// <summary>
        /// マスタ監視オブジェクトを再作成
        /// </summary>
        /// <returns>成功可否</returns>
        internal bool RecreateWatcher()
        {
            try
            {
                // Returns true whenever no exception escapes, even when InitializeWatcher returns
                // false because the master node did not change.
                Clear();
                InitializeWatcher();
                return true;
            }
            catch (Exception e)
            {
                Debug.Log("exception caught:" + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// マスターノードを更新
        /// </summary>
        /// <returns>成功可否</returns>
        private bool UpdateMasterNode()
        {
            //更新前のマスターノードがある場合
            string new_masternode = this.GetMaster();
            // Returns false only when a master was known before and equals the newly read one. A
            // null result after a known master still counts as a change and is stored.
            if (masternode != null && this.masternode.Equals(new_masternode))
            {
                Debug.Log("Not updating master." + new_masternode);
                return false;
            }
            this.masternode = new_masternode;
            Debug.Log("master updated to:" + this.masternode);
            return true;
        }

        /// <summary>
        /// マスターノード取得。
        /// </summary>
        /// <returns>マスターノード</returns>
        public string GetMaster()
        {
            // Queried live from the cluster on every call. It does not read the cached masternode
            // field.
            return cluster.GetMasterNode();
        }

        /// <summary>
        /// WMIイベント監視を終了する
        /// </summary>
        public void Stop()
        {
            try
            {
                // Only the watcher and the processing thread are stopped here. isInitialized and
                // the fix thread are left as they are.
                this.watcher.Stop();

                // イベント処理スレッドの停止
                this.doProcess = false;
                // ProcessEvents catches the abort, calls ResetAbort and leaves its loop. Setting
                // doProcess first also stops the loop if the abort arrives between iterations.
                this.processthread.Abort();
            }
            catch (Exception e)
            {
                Trace.Log("Exception:" + e.ToString());
            }
        }

        #region イベントキューの操作処理

        /// <summary>
        /// 待機スレッド
        /// </summary>
        /// <param name="eventCreateTime">最新/最古のイベントの生成時間</param>
        private void DuplicationEventTimer(object eventCreateTime)
        {
            try
            {
                // レジストリから重複排除時間(秒)を取得
                int sleepSec = DefaultExcludeDuplicationEventTimeRange;
                try
                {
                    // The registry value is cast to int. Any failure, including a value of another
                    // type, leaves sleepSec at the default.
                    sleepSec
                        = (int)HyperVWMIBase.registry.GetRegistryValue(KEY_EXCLUDE_DUPLICATION_EVENT_TIME_RANGE, DefaultExcludeDuplicationEventTimeRange);
                }
                catch (Exception exception)
                {
                    Debug.Log("Getting time range is failure. error:{0}", exception);
                }

                int loopCount = 0;
                int sleepmsec = 0;
                // Blocks until MonitorEvents queues the first event of a new batch (the list count
                // reaching 1). AutoResetEvent stays set if it was signalled before this wait
                // began, so that signal is not lost.
                timerSignal.WaitOne();
                
                // 1秒周期でループして、3秒間イベント受信がない場合、ループ抜けていたが、
                // リトライ時にイベントが受信し、不要なFixをかけていたため対処
                do
                {
                    // The queue is read here without its lock. If ProcessEvents clears it between
                    // the count check and the indexing, ArgumentOutOfRangeException results, and
                    // the catch below handles it.
                    if (this.receivedEvents.Count > 0)
                    {
                        // 受信したイベントの生成時刻を取得
                        DateTime first_eventCreateTime = DateTime.FromFileTime((long)HyperVWMIBase.GetValue<ulong>(this.receivedEvents[0], WMIEvent.TIME_CREATED));
                        DateTime end_eventCreateTime = DateTime.FromFileTime((long)HyperVWMIBase.GetValue<ulong>(this.receivedEvents[this.receivedEvents.Count - 1], WMIEvent.TIME_CREATED));
                        // Sleeps only for what is left of the window after the spread between
                        // first and last event. For example, with sleepSec 2, a first event at
                        // 10:00:00.000 and a last at 10:00:00.800, it sleeps 1200 ms; with a
                        // spread of 2 s or more it does not sleep.
                        sleepmsec = (sleepSec * 1000) - (int)end_eventCreateTime.Subtract(first_eventCreateTime).TotalMilliseconds;
                        if (sleepmsec > 0)
                        {
                            Thread.Sleep(sleepmsec);
                        }

                        // イベント処理スレッドに通知
                        this.eventSignal.Set();

                        // イベント処理スレッドの更新を待つ
                        timerSignal.WaitOne();
                        loopCount = 0;
                    }
                    else
                    {
                        // Only reached when the queue is empty after a wake-up, for example after
                        // GetDisposeEvents removed entries. Three straight empty seconds end the
                        // thread, and MonitorEvents starts a new one on the next event.
                        Thread.Sleep(1000);
                        loopCount++;
                    }
                
                }while (loopCount < 3);
            }
            catch (ThreadAbortException)
            {
                Trace.Log("The waiting thread is aborted.");
            }
            catch (ArgumentOutOfRangeException)
            {
                // 監視の起動、停止時に例外がでるため、出力はtraceAll
                TraceAll.Log("Ignored exception in event management.");
            }
            catch (Exception exception)
            {
                // 運用中に起きないという前提（雑に握りつぶしているので）のため、debug出力
                Debug.Log("The waiting thread occured exception, when excluding duplication event. error message:{0}", exception);
            }

            // 待機時間中にイベント処理スレッドが待機
            if (this.receivedEvents.Count > 0)
            {
                // Flushes anything still queued when the loop ends or throws, so events are not
                // stranded until the next batch.
                this.eventSignal.Set();
            }
        }

        /// <summary>
        /// 受信したクラスタイベントからテーブルのキーを生成
        /// </summary>
        /// <param name="eventobj">クラスタイベント</param>
        /// <returns>テーブルのキー</returns>
        private string GetHashtableKey(ManagementBaseObject eventobj)
        {
            try
            {
                // Events share a key when class, object name, object type and minor event type all
                // match. For example, two events of one class for object "vm1" with equal type
                // fields both map to "<class>_vm1_<type>_<minor>", and only the later one is kept.
                string hashkey 
                    = eventobj.ClassPath.ClassName
                      + "_" + eventobj[WMIEvent.EVENT_OBJECT_NAME]
                      + "_" + eventobj[WMIEvent.EVENT_OBJECT_TYPE]
                      + "_" + eventobj[WMIEvent.EVENT_TYPE_MINOR];
                return hashkey;
            }
            catch (Exception exception)
            {
                Info.Log("Invalid cluster event was received. error message:{0}", exception.Message);
                // A null key makes MonitorEvents skip the event and leaves GetDisposeEvents's
                // table untouched.
                return null;
            }
        }

        /// <summary>
        /// WMIイベントを処理するスレッド
        /// </summary>
        public void MonitorEvents()
        {
            // Runs on the caller's thread and blocks until isInitialized is cleared or a terminal
            // error occurs. Stale Down entries are settled first so recovered nodes are reported
            // before new events are handled.
            Trace.Log("start.");
            CheckDownNodes();

            // Together with exceptionCount, this tracks a 10 second burst window for unexpected
            // errors.
            DateTime exceptionTime = DateTime.MinValue;
            int exceptionCount = 0;
            Thread threadOfExcludeDuplicationEvents = null;

            while (this.isInitialized) 
            {
                try
                {
                    // 受信したイベントをキューに入れる
                    ManagementBaseObject mbo = watcher.WaitForNextEvent();

                    // 重複排除スレッドが開始されていない、または終了している場合他は重複排除スレッドを開始
                    if (threadOfExcludeDuplicationEvents == null 
                        || (threadOfExcludeDuplicationEvents.ThreadState & System.Threading.ThreadState.Stopped) == System.Threading.ThreadState.Stopped)
                    {
                        try
                        {
                            // 重複排除スレッドを開始
                            threadOfExcludeDuplicationEvents = new Thread(DuplicationEventTimer);
                            threadOfExcludeDuplicationEvents.Start();
                        }
                        catch (Exception exception)
                        {
                            Trace.Log("Excluding duplication event timer thread is error. message:{0}", exception.Message);

                            threadOfExcludeDuplicationEvents = null;
                        }
                    }

                    // イベント重複排除管理テーブルに格納されている既にイベントのキーを取得
                    string hashkey= GetHashtableKey(mbo);
                    // Events without a key are dropped, and the object is not added to the queue.
                    if(string.IsNullOrEmpty(hashkey)){ continue; } // キーが取得できなかった場合

                    // The same lock is taken by ProcessEvents and GetDisposeEvents, so the list
                    // and the hash table always change together.
                    lock (this.receivedEvents)
                    {
                        // 受信イベント重複完了テーブルに存在しているかどうか
                        if (!this.receivedEventsHash.Contains(hashkey))
                        {
                            this.receivedEventsHash.Add(hashkey, mbo);
                            this.receivedEvents.Add(mbo);
                        }
                        // 存在する場合、既にイベント処理系に入ってる可能性があるので、重複時間内の場合、後発のイベントを採用する。
                        else
                        {
                            ManagementBaseObject oldObj = (ManagementBaseObject)this.receivedEventsHash[hashkey];
                            try
                            {
                                // 古い方のイベントを後発のイベントに入れ替える
                                //(キーが同じなので、後発イベントで上書きしているだけのように思えるが、
                                // removeで元のキーを一度完全に消しているため、テーブルのインデックスが変動していると推測)
                                this.receivedEventsHash.Remove(hashkey);
                                this.receivedEventsHash.Add(hashkey, mbo);

                                // 重複排除スレッドがイベントリストからイベントを削除した後に、後発イベントを追加する可能性あるため、
                                // イベントキュー内にあるかどうか確認
                                if (this.receivedEvents.Contains(oldObj))
                                {
                                    this.receivedEvents.Remove(oldObj);
                                    this.receivedEvents.Add(mbo);
                                }
                            }
                            finally
                            {
                                // The superseded object is disposed whether or not it was still in
                                // the list.
                                if (null != oldObj)
                                {
                                    oldObj.Dispose();
                                }
                            }
                        }

                        // タイマーを起動
                        if (this.receivedEvents.Count == 1)
                        {
                            this.timerSignal.Set();
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    Trace.Log("Thread aborted:");
                    // ResetAbort turns the abort into a normal exit, so "exiting." is still
                    // logged.
                    Thread.ResetAbort();
                    break;
                }
                catch (COMException e)
                {
                    Trace.Log("exception in MonitorEvents:" + e.ToString());
                    break;
                }
                catch (UnauthorizedAccessException e)
                {
                    Trace.Log("exception in MonitorEvents:" + e.ToString());
                    break;
                }
                catch (Exception e)
                {
                    // A Timedout status comes from the 5 second watcher timeout when no event
                    // arrived. It is not an error, so the loop simply waits again.
                    if (e is ManagementException)
                    {
                        ManagementException me = e as ManagementException;
                        if (me.ErrorCode == ManagementStatus.Timedout)
                        {
                            continue;
                        }
                        else
                        {
                            Debug.Log("Management Exception: {0}", me.ErrorCode);
                        }
                    }

                    Debug.Log("exception in MonitorEvents:" + e.ToString());
                    // The first error (exceptionTime is MinValue) opens a 10 s window with count
                    // 0. Each further error inside the window increments the count, and at 10 the
                    // loop ends. An error more than 10 s after the window opened starts a new
                    // window. In practice, 11 errors within 10 s stop monitoring.
                    if (DateTime.Now - exceptionTime > new TimeSpan(0, 0, 10))
                    {
                        exceptionTime = DateTime.Now;
                        exceptionCount = 0;
                    }
                    else if (++exceptionCount >= 10)
                    {
                        Warning.Log("Too Many Exceptions! Aborted.");
                        break;
                    }
                }
            }
            Trace.Log("exiting.");
        }

        /// <summary>
        /// イベントキューからイベントを取り出して処理するスレッド
        /// </summary>
        private void ProcessEvents()
        {
            Trace.Log("start.");

            // Reused for each batch and cleared only after every worker of the batch has finished.
            List<ManagementBaseObject> tmpEventList = new List<ManagementBaseObject>();

            // レジストリからマルチスレッド数を取得
            int threadCount = DefaultThreadCount;
            try
            {
                threadCount
                    = (int)HyperVWMIBase.registry.GetRegistryValue(KEY_EVENT_THREAD_COUNT, DefaultThreadCount);
            }
            catch (Exception exception)
            {
                Debug.Log("Getting multi-thread count is failure. error:{0}", exception.Message);
            }

            // WMIイベント処理管理オブジェクトを作成
            HyperVThread hypervThread = new HyperVThread(threadCount);

            while (this.doProcess)
            {
                try
                {
                    // Set by DuplicationEventTimer when a batch's window has passed or its loop
                    // ends with events still queued.
                    this.eventSignal.WaitOne();
                    
                    try
                    {
                        lock (this.receivedEvents)
                        {
                            // イベントリストをイベントキューからクローン
                            tmpEventList.AddRange(this.receivedEvents);

                            // イベントキューをクリア
                            this.receivedEvents.Clear();
                            this.receivedEventsHash.Clear();
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.ToString());
                    }
                    finally 
                    {
                        // This runs in finally so that whatever was copied before an error is
                        // still processed.
                        if (tmpEventList.Count > 0)
                        {
                            this.ProcessEventList(tmpEventList, hypervThread);

                            // イベント処理がすべて終了するのを待つ
                            hypervThread.WaitForThreadComplete(-1);
                            tmpEventList.Clear();
                        }
                        else
                        {
                            Debug.Log("Any object of cluster event was not received.");
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    Debug.Log("Thread aborted.");
                    Thread.ResetAbort();
                    break;
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }
            Trace.Log("exiting.");
        }

        /// <summary>
        /// 処理対象キューの状態をデバッグ出力する
        /// </summary>
        /// <param name="count">キューに現在存在する数</param>
        [System.Diagnostics.Conditional("DEBUG")]
        private void QueueCount(int count)
        {
            // Logs only when the count is a non-zero multiple of 100 that differs from the last
            // one logged. With 100 logged, a later 100 is skipped and 200 is logged. The
            // Conditional attribute removes calls to this method outside DEBUG builds.
            if (count % 100 == 0 && count != QCount)
            {
                TraceAll.Log(count.ToString());
                QCount = count;
            }
        }
        int QCount = 0;

        /// <summary>
        /// 受信したイベントで処理管理オブジェクトを作成し、
        /// イベント処理を実行する
        /// </summary>
        /// <param name="tmpEventList">受信イベントリスト</param>
        /// <param name="hypervThread">WMIイベント処理管理オブジェクト</param>
        private void ProcessEventList(List<ManagementBaseObject> tmpEventList, HyperVThread hypervThread)
        {
            for (int i = 0; i < tmpEventList.Count; i++)
            {
                try
                {
                    // The using disposes each WMI object right after its WMIEvent is created and
                    // queued, so a worker works from the WMIEvent and not from this object.
                    using (ManagementBaseObject mobj = tmpEventList[i])
                    {
                        // WMIイベント管理オブジェクトを作成
                        WMIEvent wmievent = WMIEvent.Create(mobj, this);

                        if (wmievent != null)
                        {
                            // イベント処理を実行
                            hypervThread.StartThread(new Action<object>(ProcessEventThreadStart), new object[]{wmievent, hypervThread});
                        }
                    }
                }
                catch (Exception exception)
                {
                    // A failure on one event is logged, and the loop goes on with the next one.
                    TraceAll.Log("Exception is occurred, when created object of WMIEvent. Error:{0}", exception.Message);
                }
            }
        }

        /// <summary>
        /// WMIイベントのデリゲートにてイベント処理を実行するメソッド
        /// </summary>
        /// <param name="obj">WMIイベント管理オブジェクトとWMIイベント処理管理オブジェクト</param>
        private void ProcessEventThreadStart(object obj)
        {
            // Declared outside the try so the completion signal below can still be sent after
            // ProcessEvent throws.
            HyperVThread hypervThread = null;
            try
            {
                // 渡された引数を取得
                object[] iparam = (object[])obj;

                // WMIイベント管理オブジェクト
                WMIEvent mywmievent = (WMIEvent)iparam[0];

                // WMIイベント処理管理オブジェクト
                hypervThread = (HyperVThread)iparam[1];

                // 処理を開始
                mywmievent.ProcessEvent();
            }
            catch (ThreadAbortException)
            {
                Debug.Log("The thread of WMIEvent is aborted.");
            }
            catch (Exception exception)
            {
                Debug.Log("Exception is occured when deal with WMIEvent. Error message:{0}", exception.Message);
            }

            // 子スレッドの処理を通知
            try
            {
                if (null != hypervThread)
                {
                    // Signals the pool that one worker has finished. Errors inside the event
                    // handling are caught above, so this signal is also sent after a failed
                    // ProcessEvent.
                    hypervThread.threadSignal.Set();
                }
            }
            catch (Exception exception)
            {
                Debug.Log("Fail to call the function of AutoResetEvent.Set(). Error message:{0}", exception.Message);
            }
        }
        #endregion

        #region スレッド管理処理
        /// <summary>
        /// Returns true only when a reconnect was actually attempted and RetryConnect succeeded.
        /// While the cluster is Up or a reconnect is in progress, each call returns false at once
        /// without counting.
        /// </summary>
        public bool Reconnect(string nodename)
        {
            if ((clusterState & NodeStatus.Up) == NodeStatus.Up
                || (clusterState & NodeStatus.InProcess) == NodeStatus.InProcess )
            {
                // 起動している場合も再接続処理を行うが、
                // 復旧フラグは落として、即時リターンする。
                return false;
            }
            else if (++retryCount != retryConnectInterval)
            {
                // リトライ回数に到達していない場合
                return false;
            }
            else 
            {
                Trace.Log("Now retry.");
                // リトライ回数に到達した場合、リトライ
                retryCount = 0;
            }
            // InProcess makes further Reconnect calls return early until ClearClusterInProcess
            // runs below.
            SetClusterInProcess();

            // 再接続処理および、クラスタマスタの再検出を実施
            // ノード復旧処理中でない場合の処理も存在
            // 正常に行えた場合、クラスタリソースを再表示
            // その後、MSCluster_ResourceStateChange&~をフックしてレイアウトを
            // 正しい状態とする
            bool isSuccess = false;
            if (WMIClusterNotRunningEvent.RetryConnect(0, 1, this))
            {
                isSuccess = true;
                // The node is marked Wait before the layout pass, so ExecuteCorrectLayout has at
                // least this node to claim. The pass runs synchronously here, with exceptions
                // rethrown to the caller.
                UpdateWaitNode(nodename);
                ExecuteCorrectLayout(true);
            }
            else if ((DateTime.Now - clusterLastEvent) < clusterReportInterval)
            {
                Trace.Log("Cluster down. Already reported at " + clusterLastEvent);
            }
            else
            {
                WMIClusterNotRunningEvent evnt = new WMIClusterNotRunningEvent(nodename, this);
                evnt.ReportEvent();
            }

            ClearClusterInProcess();
            return isSuccess;
        }

        internal bool IsAlive()
        {
            // Alive means the Up flag is set and the manager's identifier is not the empty Guid.
            // Down and InProcess bits do not count.
            return ((clusterState & NodeStatus.Up) == NodeStatus.Up) && (Cluster.Manager.Identifier != System.Guid.Empty);
        }

        internal void SetClusterDown()
        {
            // Only the Up and Down bits change, so an InProcess bit survives. For example,
            // Up|InProcess (9) becomes Down|InProcess (10).
            clusterState |= NodeStatus.Down;
            clusterState &= ~NodeStatus.Up;
            // This stamp is what Reconnect compares against clusterReportInterval before sending
            // another down report.
            clusterLastEvent = DateTime.Now;
            Trace.Log("Status:" + clusterState + " Time:" + clusterLastEvent);
        }

        internal void SetClusterUp()
        {
            // The opposite of SetClusterDown: Up is set, Down is cleared, and the report stamp is
            // left alone.
            this.clusterState |= NodeStatus.Up;
            this.clusterState &= ~NodeStatus.Down;
            Trace.Log("Status:" + clusterState);
        }

        internal void SetClusterInProcess()
        {
            clusterState |= NodeStatus.InProcess;
            Trace.Log("Status:" + clusterState);
        }

        internal void ClearClusterInProcess()
        {
            clusterState &= ~NodeStatus.InProcess;
            Trace.Log("Status:" + clusterState);
        }

        internal void CheckDownNodes()
        {
            // Only nodes recorded as Down are rechecked, against a single snapshot of node states
            // taken from the cluster.
            Trace.Log("Checking nodes in down status.");
            try
            {
                List<string> downnodes = GetDownNodes();
                List<string> correctnodes = new List<string>();

                // With no Down nodes the cluster is not queried, but the table below is still
                // reset.
                if (downnodes.Count != 0)
                {
                    Dictionary<string, NodeState> states = cluster.GetNodeStates();
                    foreach (string nodename in downnodes)
                    {
                        if (!ValidateUpStatus(nodename, states))
                        {
                            correctnodes.Add(nodename);
                        }
                    }
                }

                // テーブルを作り直す
                this.nodeList = new Dictionary<string, NodeStatus>();
                // 使用不可に戻すべきノードに対する対処
                foreach (string nodename in correctnodes)
                {
                    UpdateDownNode(nodename);
                }
            }
            catch (Exception e)
            {
                Debug.Log("Updating node states failed. {0}", e.Message);
            }
        }
        

        /// <summary>
        /// Returns true only when the node appears in the snapshot as Up, after running
        /// WMINodeUpEvent for it. A missing node and any other state both return false.
        /// </summary>
        internal bool ValidateUpStatus(string nodename, Dictionary<string, NodeState> states)
        {
            NodeState state;
            if (states.TryGetValue(nodename, out state))
            {
                if (state == NodeState.Up)
                {
                    Logger.Info.Log("Node[{0}] has been recovered.", nodename);
                    WMINodeUpEvent evnt = new WMINodeUpEvent(nodename, this);
                    evnt.ProcessEvent();
                    return true;
                }
                else
                {
                    Debug.Log("Node[{0}]:{1}", nodename, state);
                }
            }
            else
            {
                Debug.Log("Node[{0}] not found.", nodename);
            }
            return false;
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can iterate it while the table changes.
        /// </summary>
        internal List<string> GetDownNodes()
        {
            List<string> downnodes = new List<string>();
            lock (this.nodeList)
            {
                foreach (KeyValuePair<string, NodeStatus> entry in this.nodeList)
                {
                    if ((entry.Value & NodeStatus.Down) == NodeStatus.Down)
                    {
                        downnodes.Add(entry.Key);
                    }
                }
            }
            return downnodes;
        }

        /// <summary>
        /// Returns false when the node already has Failed, InProcess or Wait set, so a failure is
        /// acted on once per recovery cycle. Otherwise the state is overwritten with Failed alone;
        /// for example, Down (2) becomes Failed (4), not Down|Failed.
        /// </summary>
        internal bool RegisterFailedNode(string nodename)
        {
            lock (this.nodeList)
            {
                NodeStatus state;
                if (this.nodeList.TryGetValue(nodename, out state))
                {
                    if ((state & (NodeStatus.Failed | NodeStatus.InProcess | NodeStatus.Wait)) != 0)
                    {
                        Debug.Log("Failed Node({0}) has already been reported. State:({1})", nodename, state);
                        return false;
                    }
                    else
                    {
                        this.nodeList[nodename] = NodeStatus.Failed;
                        Debug.Log("Failed Node({0}) reported. NewState:({1}) OldState:({2})",
                            nodename, this.nodeList[nodename], state);
                        return true;
                    }
                }
                else
                {
                    this.nodeList.Add(nodename, NodeStatus.Failed);
                    Debug.Log("Failed Node({0}) reported.", nodename);
                    return true;
                }
            }
        }

        /// <summary>
        /// A null name is ignored. A name that is not in the table is a no-op.
        /// </summary>
        internal void UnregisterNodes(string nodename)
        {
            lock (this.nodeList)
            {
                if (nodename != null)
                {
                    Debug.Log("Unregistering node:" + nodename);
                    this.nodeList.Remove(nodename);
                }
            }
        }

        /// <summary>
        /// Clears Failed and adds Wait while keeping the Up and Down bits. A node not yet in the
        /// table is added as Wait only.
        /// </summary>
        internal void UpdateWaitNode(string nodename)
        {
            lock (this.nodeList)
            {
                NodeStatus state;
                if (this.nodeList.TryGetValue(nodename, out state))
                {
                    this.nodeList[nodename] &= ~NodeStatus.Failed;
                    this.nodeList[nodename] |= NodeStatus.Wait;

                    Debug.Log("Node state updated. Node:({0}) NewState:({1}) OldState:({2})",
                        nodename, this.nodeList[nodename], state);
                }
                else
                {
                    this.nodeList.Add(nodename, NodeStatus.Wait);
                    Debug.Log("Node state updated. Node:({0}) NewState:({1})", nodename, NodeStatus.Wait);
                }
            }
        }

        /// <summary>
        /// Collecting the names and switching them from Wait to InProcess under one lock means each
        /// waiting node is claimed by one caller only. For example, Failed|Wait would be returned,
        /// and its entry becomes InProcess.
        /// </summary>
        internal List<string> GetWaitNodes()
        {
            List<string> waitnodes = new List<string>();

            lock (this.nodeList)
            {
                foreach (KeyValuePair<string, NodeStatus> entry in this.nodeList)
                {
                    if ((entry.Value & NodeStatus.Wait) == NodeStatus.Wait)
                    {
                        waitnodes.Add(entry.Key);
                    }
                }

                foreach (string nodename in waitnodes)
                {
                    NodeStatus state;
                    if (this.nodeList.TryGetValue(nodename, out state))
                    {
                        NodeStatus oldstate = this.nodeList[nodename];
                        this.nodeList[nodename] &= ~NodeStatus.Wait;
                        this.nodeList[nodename] |= NodeStatus.InProcess;
                        Debug.Log("Returning Node:({0}) NewState:({1}) OldState:({2})",
                            nodename, this.nodeList[nodename], oldstate);
                    }
                }
            }
            return waitnodes;
        }

        /// <summary>
        /// Ends the cycle that GetWaitNodes started by clearing InProcess. Names that are no longer
        /// in the table, for example after CheckDownNodes rebuilt it, are skipped.
        /// </summary>
        internal void UpdateProcessedNodes(List<string> nodenames)
        {
            NodeStatus state;
            lock (this.nodeList)
            {
                foreach (string nodename in nodenames)
                {
                    if (this.nodeList.TryGetValue(nodename, out state))
                    {
                        this.nodeList[nodename] &= ~NodeStatus.InProcess;
                        Debug.Log("Node state updated. Node:({0}) NewState:({1}) OldState:({2})",
                            nodename, this.nodeList[nodename], state);
                    }
                }
            }
        }

        /// <summary>
        /// Sets Down and clears Up and Failed, leaving any Wait or InProcess bit as it was.
        /// </summary>
        internal void UpdateDownNode(string nodename)
        {
            lock (this.nodeList)
            {
                NodeStatus state;
                if (this.nodeList.TryGetValue(nodename, out state))
                {
                    this.nodeList[nodename] |= NodeStatus.Down;
                    this.nodeList[nodename] &= ~(NodeStatus.Up | NodeStatus.Failed);
                    Debug.Log("Node state updated. Node:({0}) NewState:({1}) OldState:({2})",
                        nodename, this.nodeList[nodename], state);
                }
                else
                {
                    this.nodeList.Add(nodename, NodeStatus.Down);
                    Debug.Log("Node state updated. Node:({0}) NewState:({1})", nodename, NodeStatus.Down);
                }
            }
        }

        /// <summary>
        /// The mirror of UpdateDownNode: sets Up and clears Down and Failed.
        /// </summary>
        internal void UpdateUpNode(string nodename)
        {
            lock (this.nodeList)
            {
                NodeStatus state;
                if (this.nodeList.TryGetValue(nodename, out state))
                {
                    this.nodeList[nodename] |= NodeStatus.Up;
                    this.nodeList[nodename] &= ~(NodeStatus.Down | NodeStatus.Failed);
                    Debug.Log("Node state updated. Node:({0}) NewState:({1}) OldState:({2})",
                        nodename, this.nodeList[nodename], state);
                }
                else
                {
                    this.nodeList.Add(nodename, NodeStatus.Up);
                    Debug.Log("Node state updated. Node:({0}) NewState:({1})", nodename, NodeStatus.Up);
                }
            }
        }

        public bool InitializeMaster(string nodename)
        {
            // Sends the event with the UpdateMasterNode message type.
            return InitializeMaster(nodename, true, ClusterReportMessageType.UpdateMasterNode);
        }

        /// <summary>
        /// Returns what WMIClusterNotRunningEvent.ProcessEvent returns. Any exception becomes
        /// false.
        /// </summary>
        public bool InitializeMaster(string nodename, bool isSendEvent, ClusterReportMessageType reportMessageType)
        {
            try
            {
                WMIClusterNotRunningEvent evnt = new WMIClusterNotRunningEvent(nodename, this);
                evnt.isSendEvent = isSendEvent;
                evnt.messageType = reportMessageType;
                return evnt.ProcessEvent();
            }
            catch (Exception exc)
            {
                Logger.Debug.Log("InitializeMaster Failed." + exc.ToString());
                return false;
            }
        }

        internal void StartFixThread(string nodename)
        {
            // The node is marked Wait before the thread check. A fix thread that is already
            // running will pick this node up on its next GetWaitNodes call, which is why returning
            // early below loses nothing.
            this.UpdateWaitNode(nodename);

            try
            {

                lock (this.fixthread)
                {
                    Debug.Log("Thread State:" + this.fixthread.ThreadState);

                    if (this.fixthread.IsAlive)
                    {
                        Debug.Log("Already running. Now return.");
                        return;
                    }
                    else if (this.fixthread.ThreadState != ThreadState.Unstarted)
                    {
                        this.fixthread = new Thread(this.ExecuteCorrectLayout);
                    }
                    // Passing false makes ExecuteCorrectLayout swallow its own errors and reset an
                    // abort, instead of rethrowing on the background thread.
                    this.fixthread.Start(false);
                }
            }
            catch (Exception exc)
            {
                Logger.Debug.Log("Exception:" + exc.ToString());
            }
        }

        internal void ExecuteCorrectLayout(object ThrowExceptionFlagObject)
        {
            // The argument must be a boxed bool. Thread.Start passes false, and Reconnect calls
            // this method directly with true.
            bool ThrowExceptionFlag = (bool)ThrowExceptionFlagObject;
            try
            {
                List<string> nodeNames = null;
                // Claims all Wait nodes, runs one cluster-wide layout pass for them, then releases
                // them. Nodes marked Wait while a pass runs cause another iteration, so the loop
                // ends only when none are waiting.
                while((nodeNames = GetWaitNodes()).Count != 0)
                {
                    try
                    {
                        CorrectLayout();
                    }
                    catch (Exception exc)
                    {
                        Debug.Log("Exception from CorrectLayout:" + exc.ToString());
                    }

                    // Runs even when CorrectLayout throws, so claimed nodes never stay InProcess.
                    UpdateProcessedNodes(nodeNames);
                }
                Debug.Log("No more nodes to process.");
            }
            catch (Exception exc)
            {
                Debug.Log("Thread Aborted: {0}", exc.Message);
                // A caller that passes true, such as Reconnect, gets the exception. Otherwise it
                // is logged and, for an abort, cancelled so the thread ends normally.
                if (ThrowExceptionFlag)
                {
                    throw exc;
                }

                if (exc is ThreadAbortException)
                {
                    Thread.ResetAbort();
                }
            }
        }

        private void CorrectLayout()
        {
            // Waits in 5 second steps for as long as any VM resource is Pending. There is no upper
            // limit on the wait.
            while (cluster.GetVMStates().Contains(ResourceState.Pending))
            {
                Debug.Log("Still Pending...");
                Thread.Sleep(5 * 1000);
            }

            // Each VM name returned is checked for a host change. A failure for one VM is logged
            // and the loop moves on to the next.
            List<string> vmnames = cluster.UpdateResourceNodename();

            foreach (string vmname in vmnames)
            {
                try
                {
                    Guid vmUuid = cluster.GetVMUUID(vmname);
                    // VMs without a UUID cannot be matched to a stored machine, so they are
                    // skipped.
                    if (vmUuid == Guid.Empty)
                    {
                        Debug.Log("Skipping update for " + vmname);
                        continue;
                    }

                    Machine machine = null;
                    machine = DaoUtility.GetVMByUuid(cluster.Manager, vmUuid);

                    if (null == machine)
                    {
                        throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VM, vmname));
                    }

                    ResourceProperties vmprops = cluster.GetResourceProperties(vmname);

                    // The resource's current owner node decides the destination scope. A node
                    // without a scope skips the VM without any error.
                    HyperVScope newscope = cluster.GetNodeScope(vmprops.Nodename);

                    if (null == newscope)
                    {
                        continue;
                    }
                    
                    Manager newmanager = DaoUtility.GetHostManagerByScope(newscope);

                    if (null == newmanager)
                    {
                        throw new OperationException(Resources.MSG_NOT_FOUND_MANAGER);
                    }

                    Manager oldmanager = DaoUtility.GetHostManagerByVM(machine);
                    HyperVScope oldscope = cluster.GetNodeScope(oldmanager.HostName);

                    // Source and destination are compared by scope Uuid, not by host name.
                    if (newscope.Uuid.Equals(oldscope.Uuid))
                    {
                        Debug.Log(machine.Name + " is not moved.");
                    }
                    else
                    {
                        // The stored record is moved under the shared HyperVMutex.Cmdb lock,
                        // before the in-memory scopes are updated.
                        lock (HyperVMutex.Cmdb)
                        {
                            Debug.Log(machine.Name + " has been moved from " + oldscope.Hostname + " to " + newscope.Hostname);
                            CmdbUtility.MoveVM(machine, newmanager, newmanager.Type);
                        }

                        HyperVVM vm = new HyperVVM(vmUuid, vmprops.VmID.ToString());
                        // The VM is registered with the new scope before it is removed from the
                        // old one.
                        newscope.RegisterVM(vm);
                        oldscope.UnregisterVM(vm.Uuid);
                    }
                }
                catch (Exception exc)
                {
                    Debug.Log("exception:" + exc.ToString());
                }
            }
            Debug.Log("done");
        }
        #endregion

        /// <summary>
        /// CSVの状態をチェックして
        /// フラグチェックしてイベント登録する
        /// </summary>
        /// <param name="doOutput">上げたか、トレースレベルのログ</param>
        public void CheckDiskUsage(bool doOutput)
        {
            List<VolumeInfo> csvList = cluster.GetCSVInfoList();
            foreach (VolumeInfo volume in csvList)
            {
                // Volumes without a name or with zero total size are skipped entirely: no status
                // check, no threshold check and no database update.
                if (volume.Name == null || volume.TotalSize == 0)
                {
                    Debug.Log(@"Skip: total size for VolumeInfo is 0 or name is null.");
                    continue;
                }

                CheckStatus(volume);

                // Percentage used, truncated to an int. For example, total 1000 and free 150 give
                // (850 / 1000) * 100 = 85.
                int usage = (int)((volume.TotalSize - volume.Freespace) / (double)volume.TotalSize * 100);

                //問題ないCSVの場合
                lock (this.pausedCsv)
                {
                    // A volume reported as critical is reported as no longer critical once its
                    // free space rises above criticalThreshold, and it is then removed so the same
                    // state is not reported again.
                    if (this.pausedCsv.Contains(volume.Name)
                        && (volume.Freespace > WMIEvent.criticalThreshold))
                    {
                        WMIEvent evnt = new WMICSVEvent(this.cluster, volume, WMIEvent.NotPausedCriticalId);
                        evnt.ProcessEvent();
                        this.pausedCsv.Remove(volume.Name);
                    }
                }

                // Scarce when free space is below freeSpaceThreshold or usage is above
                // diskUsageThreshold. Within 24 h of the last report only a trace line is written;
                // after that the stamp is renewed and the event is sent again.
                if ((volume.Freespace < WMIEvent.freeSpaceThreshold) || (usage > WMIEvent.diskUsageThreshold))
                {
                    DateTime dt;
                    if (this.diskLastEvent.TryGetValue(volume.Name, out dt)
                        && (DateTime.Now - dt < this.diskEventInterval))
                    {
                        if (doOutput)
                        {
                            TraceAll.Log("CSV scarce event on CSV[" + volume.Name + "]. Already reported at " + dt);
                        }
                    }
                    else
                    {
                        this.diskLastEvent[volume.Name] = DateTime.Now;
                        WMIEvent evnt = new WMICSVEvent(this.cluster, volume, WMIEvent.DiskScarceId);
                        evnt.ProcessEvent();
                    }
                }
                else if (this.diskLastEvent.ContainsKey(volume.Name))
                {
                    WMIEvent evnt = new WMICSVEvent(this.cluster, volume, WMIEvent.DiskAbundantId);
                    evnt.ProcessEvent();
                    this.diskLastEvent.Remove(volume.Name);
                }
            }

            // 5分に1回の呼ばれる場所なので、ここで更新処理をする
            UpdateDiskUsage(csvList);
            
            // Runs last so that a CSV_UNIDENTIFIED entry expires even when no volume data is
            // available.
            CheckPausedCsv();
            return;
        }
        
        /// <summary>
        /// HostIDから取得されたcsvListからDB内のディスク情報を更新する。
        /// </summary>
        /// <param name="CsvList"></param>
        private void UpdateDiskUsage(List<VolumeInfo> CsvList)
        {
            Dictionary<string, VolumeInfo> readSettings = new Dictionary<string, VolumeInfo>();

            // cluster名の取得
            // ディスク情報取得のためにHostIDからMachine情報を取得し、
            // diskPathを取得
            foreach (VolumeInfo vi in CsvList)
            {
                // DBのパスがディスクパスなので、[cluster名] csv名\　にやる。
                string diskPath = string.Format("[{0}] {1}\\", this.Cluster.ClusterName, vi.Name);
                readSettings.Add(diskPath, vi);
            }

            // HyperVManager内でのみ取得可能
            try
            {
                List<Machine> machines = DaoUtility.GetHostMachines(cluster.Manager);
                if ((machines.Count == 0))
                {
                    // 取得できないこともある（失敗はイベントが挙がっていることが多い）
                    // ので、処理しない
                    return;
                }

                // ディスク情報をDBから取得
                List<DiskPartition> diskInfos = DaoUtility.GetDiskPartitions(machines[0]);
                if (diskInfos == null)
                {
                    Trace.Log("Can not get diskpartitions of machine:{0}", machines[0].Name);
                    return;
                }

                // 更新対象を探す
                VolumeInfo readOut;
                foreach (DiskPartition diskInfo in diskInfos)
                {
                    // DBのパスがディスクパスなので、[cluster名] csv名\　にやる。
                    if (diskInfo.Name != null
                        // ディスク情報のキーとしてパスは不適かと思われるが、
                        // 現状、名前しか取れないので、暫定的にパスで突き合わせる
                        && readSettings.TryGetValue(diskInfo.Name, out readOut))
                    {
                        // Both sizes are converted with Converter.Parse, so they are compared in
                        // the same form as the stored values.
                        int totalsize = Converter.Parse(readOut.TotalSize);
                        int diskUsage = Converter.Parse(readOut.TotalSize - readOut.Freespace);
                        // A row is updated only when its stored size matches the current total and
                        // the used amount has changed. A size mismatch is treated as a different
                        // disk and left alone.
                        if (diskInfo.Size == totalsize && diskInfo.Usage != diskUsage)
                        {
                            // 使用率が違う場合更新
                            diskInfo.Usage = diskUsage;
                            DaoUtility.UpdateDiskPartitions(diskInfo);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Debug.Log(exp.ToString());
            }
        }

        /// <summary>
        /// VolumeInfo　から状態取得、前回チェック時から状態に変化がなかったかどうか確認
        /// スレッドセーフテーブル使用しているので、同期処理コスト高い。
        /// </summary>
        /// <param name="ci"></param>
        internal void CheckStatus(VolumeInfo ci)
        {
            CSVStatus lastFaultState;

            lock (this.diskStatus)
            {
                // A known volume is reported only when its fault state changes, and that event
                // carries both the old and the new state.
                if (this.diskStatus.TryGetValue(ci.Name, out lastFaultState))
                {
                    if (lastFaultState != ci.FaultState)
                    {
                        Debug.Log("CSV[{0}] {1}->{2}", ci.Name, lastFaultState, ci.FaultState);
                        WMICSVStatusEvent evnt = new WMICSVStatusEvent(this.cluster, ci, lastFaultState, WMICSVStatusEvent.ToId(ci.FaultState));
                        evnt.ProcessEvent();
                        this.diskStatus[ci.Name] = ci.FaultState;
                    }
                }
                else
                {
                    Debug.Log("CSV[{0}]:{1}", ci.Name, ci.FaultState);
                    // On first sight a volume is reported only if it is already faulty, and its
                    // state is recorded either way so that later changes can be detected.
                    if (ci.FaultState != CSVStatus.NO_FAULT)
                    {
                        WMICSVStatusEvent evnt = new WMICSVStatusEvent(this.cluster, ci, WMICSVStatusEvent.ToId(ci.FaultState));
                        evnt.ProcessEvent();
                    }
                    this.diskStatus[ci.Name] = ci.FaultState;
                }
            }
        }
        
        /// <summary>
        /// 空き使用中リストからall csv か unturn csvが入っていた場合
        /// 解除するための処理
        /// </summary>
        private void CheckPausedCsv()
        {
            DateTime dt;
            lock (this.pausedCsv)
            {
                // Only the CSV_UNIDENTIFIED entry expires here, 24 hours after RegisterCriticalCsv
                // stamped it. Named CSVs leave the list only through CheckDiskUsage.
                if (pausedCsv.Contains(WMIPausedCriticalEvent.CSV_UNIDENTIFIED))
                {
                    if (diskLastEvent.TryGetValue(WMIPausedCriticalEvent.CSV_UNIDENTIFIED, out dt)
                        && DateTime.Now - dt > diskEventInterval)
                    {
                        Debug.Log("Removing entry.");
                        diskLastEvent.Remove(WMIPausedCriticalEvent.CSV_UNIDENTIFIED);
                        pausedCsv.Remove(WMIPausedCriticalEvent.CSV_UNIDENTIFIED);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// CSV一時停止を検出した場合に、報告が重複しないよう、
        /// 報告済みかどうかを記録しておく。
        /// また、すべてのCSVか未検出CSVの場合は報告した時間を記録しておく。
        /// </summary>
        /// <param name="csv">報告するCSV名</param>
        /// <returns>登録成功可否（既に登録されていたかどうか）</returns>
        internal bool RegisterCriticalCsv(string csv)
        {
            // Returns false for a CSV already recorded, which keeps a second critical report from
            // being sent for it.
            lock (this.pausedCsv)
            {
                if (this.pausedCsv.Contains(csv))
                {
                    Debug.Log("CSV[{0}] has already been reported.",csv);
                    return false;
                }
                else
                {
                    this.pausedCsv.Add(csv);
                    // Only this entry is stamped, because CheckPausedCsv expires it by time. The
                    // stamp shares diskLastEvent with the scarce-report stamps under this constant
                    // as its key.
                    if (csv.Equals(WMIPausedCriticalEvent.CSV_UNIDENTIFIED))
                    {
                        // CSV_UNIDENTIFIEDの場合は、報告した時間を記録しておく。
                        this.diskLastEvent[csv] = DateTime.Now;
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// WMIから情報を取得して、空き容量が少ないcsvのリストを返す
        /// </summary>
        /// <returns>空き容量が少ないcsvのリスト</returns>
        internal List<string> GetCriticalCsv()
        {
            Trace.Log("Start.");
            List<string> result = new List<string>();
            // Read live from the cluster, independently of the cached state used by
            // CheckDiskUsage.
            List<VolumeInfo> csvinfos = cluster.GetCSVInfoList();
            foreach (VolumeInfo volume in csvinfos)
            {
                // 総容量が0場合、情報取れていないので、処理しない。
                if (volume.TotalSize == 0)
                {
                    Debug.Log(@"Skip: total size for VolumeInfo is 0.");
                    continue;
                }

                // Only volumes with free space below criticalThreshold are returned. Volumes with
                // zero total size are skipped, but a null name is not filtered out.
                if (volume.Freespace < WMIEvent.criticalThreshold)
                {
                    result.Add(volume.Name);
                }
            }
            Trace.Log("Return.");
            return result;
        }

        /// <summary>
        /// 2-スキーマ変更対応
        /// 削除してよいと思われるイベントを抽出し、
        /// 別のリストで返却する。
        /// </summary>
        /// <returns>除外してよいイベント</returns>
        internal List<ManagementBaseObject> GetDisposeEvents()
        {
            List<ManagementBaseObject> removeResults = new List<ManagementBaseObject>();

            // Takes the queue lock so that MonitorEvents and ProcessEvents cannot change the list
            // while entries are selected and removed.
            lock (this.receivedEvents)
            {
                if (0 != this.receivedEvents.Count)
                {
                    try
                    {
                        // Walking backwards means removing an entry does not shift any index that
                        // has not been visited yet.
                        for (int index = this.receivedEvents.Count - 1; index >= 0 ; index--)
                        {
                            try
                            {
                                ManagementBaseObject mbo = this.receivedEvents[index];
                                if (IsRemoveEvent(mbo))
                                {
                                    removeResults.Add(mbo);
                                    string key = this.GetHashtableKey(mbo);
                                    // キー情報が取れた場合
                                    if (!string.IsNullOrEmpty(key))
                                    {
                                        this.receivedEventsHash.Remove(key);
                                        this.receivedEvents.Remove(mbo);
                                    }
                                }
                            }
                            catch (Exception inex)
                            {
                                // A failure on one entry is logged and the walk moves on to the
                                // next index.
                                TraceAll.Log("Exception is occurred when divided by event type. error:{0}", inex);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.Log("Select WMI object from event queue is failure. error:" + ex.ToString());
                    }
                }
            }

            return removeResults;
        }

        /// <summary>
        /// 不要イベントの判定処理
        /// </summary>
        /// <param name="mo">イベント情報</param>
        /// <returns>不要である場合、true</returns>
        internal bool IsRemoveEvent(ManagementBaseObject mo)
        {
            try
            {
                // イベントクラス名が"MSCluster_EventResourceStateChange"である場合。
                if ("MSCluster_EventResourceStateChange".Equals(mo.ClassPath.ClassName))
                {
                    string eventObjectName = HyperVWMIBase.GetString(mo, WMIEvent.EVENT_OBJECT_NAME);
                    ResourceProperties properties = Cluster.GetResourceProperties(eventObjectName);

                    // ResourceのTypeがVirtual MachineまたはVirtual Machine Configurationではない場合
                    if (!"Virtual Machine Configuration".Equals(properties.Type)
                        && !"Virtual Machine".Equals(properties.Type))
                    {
                        return false;
                    }

                    // イベントオブジェクトタイプを取得
                    var objectType = (WMIEvent.ClusterObjectType)((int)HyperVWMIBase.GetValue<uint>(mo, WMIEvent.EVENT_OBJECT_TYPE));
                    // Even within qualifying resources, only events whose object type is Resources
                    // and whose new state is Offline, OfflinePending, Online or OnlinePending
                    // return true.
                    if (WMIEvent.ClusterObjectType.Resources.Equals(objectType))
                    {
                        // 新状態を取得
                        var newstate = (WMIEvent.ClusterResourceState)((int)HyperVWMIBase.GetValue<uint>(mo, WMIEvent.EVENT_NEW_STATE));
                        switch (newstate)
                        {
                            // 新状態がOffline、OffinePending、Online、OnlinePending状態の場合
                            case WMIEvent.ClusterResourceState.Offline:
                            case WMIEvent.ClusterResourceState.OfflinePending:
                            case WMIEvent.ClusterResourceState.Online:
                            case WMIEvent.ClusterResourceState.OnlinePending:
                                return true;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any lookup or conversion failure counts as "not removable", so the event stays
                // queued.
                Debug.Log("Exception is occured when remove event is selcted. error:" + ex.ToString());
            }
            return false;
        }
    } // End of EventMonitor
}
