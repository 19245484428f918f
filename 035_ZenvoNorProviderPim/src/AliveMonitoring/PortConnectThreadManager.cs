/*
 * Runs a pool of PortConnectThread workers that take port targets from a shared PortMonitorQueue,
 * plus one background thread that grows the pool when every worker is blocked. Load creates the
 * minimum set of workers and starts the background thread. Start clears the queue, activates the
 * workers and, when PortMinThreads is below PortMaxThreads, enables the background check;
 * MonitorRequest feeds the queue. Join signals joinEvent, waits up to PortConnectTimeout minutes
 * for the workers to finish, then removes finished spare workers, and UnLoad stops the background
 * thread and every worker. Start and Join alternate through the status field, and
 * _portConnectThreadList is locked wherever it is read or changed.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;

namespace ZenvoNor.Provider.Pim.AliveMonitoring
{
    /// <summary>
    /// ポート監視スレッドマネージャ
    /// </summary>
    internal class PortConnectThreadManager
    {
        // Blocking監視間隔
        const int BLOCKING_THREAD_TIMEOUT = 4000;

        /// <summary>
        /// This event is set only by UnLoad. It sits at index 0 of threadActiveHandles, so setting
        /// it makes the background thread leave its loop.
        /// </summary>
        System.Threading.ManualResetEvent deleteThreadEvent;
        /// <summary>
        /// This queue is shared with every worker, and spare workers created in invoke receive the
        /// same instance.
        /// </summary>
        PortMonitorQueue monitorTargets;
        /// <summary>
        /// Set during Join and passed to every worker as their stop signal; it also wakes the
        /// background thread while it sleeps on an empty queue.
        /// </summary>
        System.Threading.ManualResetEvent joinEvent;
        /// <summary>
        /// Start sets this only when spare threads are allowed, and Join resets it; while it is
        /// unset the background thread stays parked in WaitAny.
        /// </summary>
        System.Threading.ManualResetEvent enableBlockingMonitor;
        List<PortConnectThread> _portConnectThreadList;
        Thread blockingMonitorThread;

        /// <summary>
        /// The order matters: WaitAny returns 0 for deleteThreadEvent, which invoke treats as exit,
        /// and 1 for enableBlockingMonitor.
        /// </summary>
        WaitHandle[] threadActiveHandles;

        private enum ThreadManagerState { None, Start, Join };
        /// <summary>
        /// The field starts as None, so the first Start is accepted. Start needs None and Join
        /// needs Start, which makes repeated calls of either one do nothing.
        /// </summary>
        ThreadManagerState status;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PortConnectThreadManager()
        {
            deleteThreadEvent = new System.Threading.ManualResetEvent(false);
            monitorTargets = new PortMonitorQueue();
            joinEvent = new System.Threading.ManualResetEvent(false);
            this.enableBlockingMonitor = new System.Threading.ManualResetEvent(false);
            this.threadActiveHandles = new WaitHandle[] { this.deleteThreadEvent, this.enableBlockingMonitor };

            this._portConnectThreadList = new List<PortConnectThread>();
        }

        /// <summary>
        /// PortConnectThreadManagerロード
        /// </summary>
        public void Load()
        {
            AliveMonitorLog.DebugLog("PortConThreadMan", DLevel.TRACE, "PortConnectThreadManager Load...");

            // スレッド初期化
            initializeThreads();

            // ブロッキング監視用スレッドのスタート
            if (this.blockingMonitorThread == null)
            {
                // A background thread is created only while none is recorded; a repeated Load only
                // re-initializes the workers.
                this.blockingMonitorThread = new Thread(new ThreadStart(invoke));
                this.blockingMonitorThread.Start();
            }
        }

        /// <summary>
        /// PortConnectThreadManagerアンロード
        /// </summary>
        public void UnLoad()
        {
            AliveMonitorLog.DebugLog("PortConThreadMan", DLevel.TRACE, "PortConnectThreadManager UnLoad...");

            //ブロッキング監視用スレッド終了
            this.deleteBlockingMonitorThread();
        }

        /// <summary>
        /// 初期起動時、スリープ時にスケジューラから呼ばれるメソッド。
        /// 監視スレッドを起動する。
        /// </summary>
        public void Start()
        {
            // The call is ignored unless the previous round has been joined, so the same workers
            // are not activated twice.
            if (this.status != ThreadManagerState.None)
            {
                return;
            }
            this.status = ThreadManagerState.Start;

            // The drain loop below ends when Dequeue returns null with both queues empty, so
            // targets left over from the previous round are thrown away.
            AliveMonitorLog.DebugLog("PortConThreadMan", DLevel.INFO, "PortConnectThreadManager.Start()");
            // スレッドに起動イベントを発行する。

            // 初期化前に残っている監視対象を一掃しておく
            while (this.monitorTargets.Dequeue() != null) { }

            // スレッド初期化
            initializeThreads();

            // Every worker kept or created by initializeThreads is activated here; Load alone
            // never calls Activate.
            lock (this._portConnectThreadList)
            {
                foreach (PortConnectThread t in this._portConnectThreadList)
                {
                    t.Activate();
                }
            }

            // If the minimum is not below the maximum there is no room for spare workers, so the
            // background check stays disabled for this round.
            if (AliveMonitorScheduler.RegularAliveMonitorConfig.PortMinThreads < AliveMonitorScheduler.RegularAliveMonitorConfig.PortMaxThreads)
            {
                // PortConnectの下限Threadと上限Threadが違うなら、Blockingのスレッドを起動する。
                this.enableBlockingMonitor.Set();
            }
        }

        /// <summary>
        /// 一段落して、スケジューラからスレッドを落としてよいと言われたとき。
        /// 監視スレッドを落とし、合流させる。合流できなければ、スレッドを強制終断させる。
        /// </summary>
        public void Join()
        {
            if (this.status != ThreadManagerState.Start)
            {
                return;
            }
            AliveMonitorLog.DebugLog("PortConThreadMan", DLevel.INFO, "PortConnectThreadManager.Join()");

            this.status = ThreadManagerState.Join;
            // スレッドに停止イベントを発行する。
            this.joinEvent.Set();

            // スレッドに監視対象がないか確認する。
            List<WaitHandle> waitList = new List<WaitHandle>();
            lock (this._portConnectThreadList)
            {
                foreach (PortConnectThread t in this._portConnectThreadList)
                {
                    waitList.Add(t.FinishEvent);
                }
            }
            // PortConnectTimeout is in minutes. For example, 2 gives 2 * 60 * 1000 = 120000 ms as
            // the total budget for the whole loop below.
            int waittime = AliveMonitorScheduler.RegularAliveMonitorConfig.PortConnectTimeout * 60 * 1000;
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            do
            {
                stopWatch.Stop();
                // Each pass subtracts the time spent since the previous pass, so the budget
                // shrinks over the passes: after 30000 ms of waiting, 90000 ms of 120000 remain.
                waittime -= (int)stopWatch.ElapsedMilliseconds;
                stopWatch.Reset();
                stopWatch.Start();

                // When the budget is used up, or the workers do not all finish within what is
                // left, every worker is stopped and the list is emptied, which ends the wait.
                if ((waittime <= 0) || (!WaitHandle.WaitAll(waitList.ToArray(), waittime)))
                {
                    lock (this._portConnectThreadList)
                    {
                        deletePortConnectThread();
                        this._portConnectThreadList.Clear();
                    }
                    break;
                }

                // The handle list is rebuilt because the background thread may have added spare
                // workers during the wait. The loop repeats until all current workers report
                // finished at the same moment.
                lock (this._portConnectThreadList)
                {
                    waitList.Clear();
                    foreach (PortConnectThread t in this._portConnectThreadList)
                    {
                        waitList.Add(t.FinishEvent);
                    }
                }
            }
            while (!WaitHandle.WaitAll(waitList.ToArray(), 0));
            // Resetting enableBlockingMonitor parks the background thread at its next WaitAny, and
            // finished spare workers are removed after that.
            this.enableBlockingMonitor.Reset();
            clearSpareThreads();

            this.status = ThreadManagerState.None;
            // joinEvent is reset last, so the workers keep seeing the stop signal until the
            // manager is back at None and ready for the next Start.
            this.joinEvent.Reset();
        }

        /// <summary>
        /// ポートコネクトの監視リクエストを登録する。
        /// </summary>
        /// <param name="target"></param>
        internal void MonitorRequest(IPortTarget target)
        {
            // This only enqueues. The background thread watches the queue's ContainsItemEvent to
            // decide whether a spare worker is needed.
            this.monitorTargets.Enqueue(target);
        }

        /// <summary>
        /// Blocking監視処理
        /// </summary>
        private void invoke()
        {
            // 終了要求が１つでもあったら終了する。
            while (true)
            {
                try
                {
                    // Blocks until UnLoad (index 0, which exits the loop) or until Start enables
                    // the check (index 1).
                    int ret = WaitHandle.WaitAny(this.threadActiveHandles);
                    if (ret == 0)
                    {
                        // deleteThreadEvent => 終断する。
                        break;
                    }

                    // Spare workers whose FinishEvent is already set are stopped and dropped
                    // before counting, so they are not taken as blocked.
                    clearSpareThreads();

                    List<WaitHandle> blockingHandles = new List<WaitHandle>();
                    lock (this._portConnectThreadList)
                    {
                        foreach (var t in this._portConnectThreadList)
                        {
                            blockingHandles.Add(t.BlockEvent);
                        }
                    }

                    // Waits up to 4000 ms for every worker's BlockEvent. If any worker stays
                    // unblocked, this pass ends and the loop starts over.
                    if (WaitHandle.WaitAll(blockingHandles.ToArray(), BLOCKING_THREAD_TIMEOUT))
                    {
                        /*
                         * 全スレッドブロック状態か？
                         */
                        // 今ブロック状態のものを列挙
                        List<WaitHandle> waitfinish = null;
                        lock (this._portConnectThreadList)
                        {
                            // If the list changed while the handles were awaited outside the lock,
                            // those handles no longer cover all workers, so the check restarts.
                            if (this._portConnectThreadList.Count != blockingHandles.Count)
                            {
                                continue;
                            }
                            // When all workers are blocked and their number is below
                            // PortMaxThreads, a spare worker is added only if the queue holds
                            // targets. For example, with Min 2, Max 4, two blocked workers and one
                            // queued target, a third, spare worker is created and activated at
                            // once.
                            if (this._portConnectThreadList.Count < AliveMonitorScheduler.RegularAliveMonitorConfig.PortMaxThreads)
                            {
                                if (this.monitorTargets.ContainsItemEvent.WaitOne(0))
                                {
                                    AliveMonitorLog.DebugLog("BlockMonitorThread", DLevel.INFO, "all threads are blocked. add spare thread.");
                                    var _spareThread = new PortConnectThread(true, this.joinEvent, this.monitorTargets);
                                    this._portConnectThreadList.Add(_spareThread);
                                    _spareThread.Start();
                                    _spareThread.Activate();
                                }
                                else
                                {
                                    AliveMonitorLog.DebugLog("BlockMonitorThread", DLevel.INFO, "all threads are blocked. but monitorTargetQueue is empty. sleep...");
                                    // Blockingモニタを寝かす。
                                    WaitHandle[] handles = { this.monitorTargets.ContainsItemEvent, this.joinEvent, this.deleteThreadEvent };
                                    // Sleeps until a target is queued, Join starts or UnLoad is called; on Join the
                                    // monitor disables itself until the next Start.
                                    int eventNo;
                                    // The lock is released while sleeping so that Join and
                                    // clearSpareThreads can use the list. It is taken again in
                                    // finally so that the enclosing lock statement's own release
                                    // stays balanced.
                                    Monitor.Exit(this._portConnectThreadList);
                                    try
                                    {
                                        eventNo = WaitHandle.WaitAny(handles);
                                    }
                                    finally
                                    {
                                        Monitor.Enter(this._portConnectThreadList);
                                    }
                                    AliveMonitorLog.DebugLog("BlockMonitorThread", DLevel.INFO, "wake up:enqueue or join");
                                    // Index 1 is joinEvent. Index 0 (a new target) and index 2
                                    // (UnLoad) just restart the loop, and after UnLoad the next
                                    // WaitAny returns 0 and ends it.
                                    if (eventNo == 1)
                                    {
                                        AliveMonitorLog.DebugLog("BlockMonitorThread", DLevel.INFO, "monitorTargetQueue is empty && no more enqueue. block monitor sleep...");
                                        this.enableBlockingMonitor.Reset();
                                    }
                                }
                                continue;
                            }
                            else
                            {
                                AliveMonitorLog.DebugLog("BlockMonitorThread", DLevel.INFO, "PortConnectThreads count is max.");
                                // At the maximum no worker can be added. Instead the thread waits,
                                // outside the lock, for any spare worker to finish so the next
                                // pass can clear it.
                                waitfinish = new List<WaitHandle>();
                                foreach (var t in this._portConnectThreadList)
                                {
                                    if (t.IsSpareThread)
                                    {
                                        waitfinish.Add(t.FinishEvent);
                                    }
                                }
                            }
                        }
                        // With no spare workers there is nothing to wait for, and the loop goes
                        // straight to the next pass.
                        if (waitfinish != null && waitfinish.Count > 0)
                        {
                            WaitHandle.WaitAny(waitfinish.ToArray());
                        }
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are logged and the loop continues, so one failed pass does not
                    // end the background thread.
                    AliveMonitorLog.ExceptionLog("BlockMonitorThread", DLevel.ERROR, e);
                }
            }
        }

        /// <summary>
        /// Removes only spare workers that have already finished; regular workers and busy spare
        /// workers stay in the list.
        /// </summary>
        private void clearSpareThreads()
        {
            List<PortConnectThread> deleteThreads;
            lock (this._portConnectThreadList)
            {
                deleteThreads = new List<PortConnectThread>();
                foreach (PortConnectThread t in this._portConnectThreadList)
                {
                    if (t.IsSpareThread && t.FinishEvent.WaitOne(0))
                    {
                        t.Stop();
                        deleteThreads.Add(t);
                    }
                }
                foreach (PortConnectThread t in deleteThreads)
                {
                    this._portConnectThreadList.Remove(t);
                }
            }
        }

        /// <summary>
        /// Keeps the first PortMinThreads regular workers in list order and stops every spare
        /// worker and any extra regular one. It then creates regular workers until the minimum is
        /// reached. For example, with Min 3, four regular workers and one spare, the fourth worker
        /// and the spare are stopped and none is created; with only one regular worker, two are
        /// created. New workers are started here but not activated.
        /// </summary>
        private void initializeThreads()
        {
            lock (this._portConnectThreadList)
            {
                // 監視スレッドの総数をFixedサイズになるようにとスレッドを停止・削除する。
                int n = 0;
                List<PortConnectThread> deleteThreads = new List<PortConnectThread>();
                foreach (var t in this._portConnectThreadList)
                {
                    if (t.IsSpareThread)
                    {
                        t.Stop();
                        deleteThreads.Add(t);
                    }
                    else if (n < AliveMonitorScheduler.RegularAliveMonitorConfig.PortMinThreads)
                    {
                        n++;
                        continue;
                    }
                    else
                    {
                        t.Stop();
                        deleteThreads.Add(t);
                    }
                }
                foreach (PortConnectThread t in deleteThreads)
                {
                    this._portConnectThreadList.Remove(t);
                }

                // スレッド数が不足していたら作る。
                while (n < AliveMonitorScheduler.RegularAliveMonitorConfig.PortMinThreads)
                {
                    var t = new PortConnectThread(false, this.joinEvent, this.monitorTargets);
                    this._portConnectThreadList.Add(t);
                    t.Start();
                    n++;
                }
            }
        }

        /// <summary>
        /// ブロッキング監視スレッド削除
        /// </summary>
        private void deleteBlockingMonitorThread()
        {
            // スレッド削除通知
            this.deleteThreadEvent.Set();
            // PortConnectThreadリストからスレッドを削除
            this.deletePortConnectThread();
            // スレッド終断待ち
            if ((this.blockingMonitorThread != null) && (!this.blockingMonitorThread.Join(8000)))
            {
                // これでも終断できない場合、強制終断
                this.blockingMonitorThread.Abort();
                this.blockingMonitorThread = null;
            }
        }
        /// <summary>
        /// PortConnectThreadリストから全スレッドを削除
        /// </summary>
        private void deletePortConnectThread()
        {
            // Stops every worker, regular or spare, and empties the list; both UnLoad and a Join
            // that runs out of time end up here.
            lock (this._portConnectThreadList)
            {
                foreach (PortConnectThread t in this._portConnectThreadList)
                {
                    t.Stop();
                }
                this._portConnectThreadList.Clear();
            }
        }
    }
}
