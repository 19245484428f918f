using System;
using System.Threading;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// 操作 (<see cref="IOperation"/>) の標準実装を提供する基底クラスです。
    /// 派生クラスは <see cref="Worker"/> に処理を実装します。Worker が例外なく戻り、操作が中断
    /// (<see cref="OperationSuspend"/>) されていなければ、その時点で操作は完了します。
    /// </summary>
    public abstract class OperationBase : IOperation
    {
        /// <summary>
        /// 中断した操作を再開するときに呼ばれるメソッドを表します。
        /// </summary>
        /// <param name="canceled">ワッチャが中止された (キャンセルされた) 場合は true。</param>
        /// <param name="exception">ワッチャが例外で終わった場合はその例外。</param>
        public delegate void OperationResumeCallback(bool canceled, Exception exception);

        #region private fields

        private readonly Manager manager;
        private readonly bool cancelSupported;
        private readonly object stateLock = new object();

        /// <summary>
        /// The providers' operations (028, 057, 062) hold this lock over steps that a cancel must
        /// not cut; <see cref="Cancel"/> aborts the worker only while holding it.
        /// </summary>
        protected readonly object CancelLock = new object();
        private readonly ManualResetEvent completedEvent = new ManualResetEvent(false);

        private int priority;
        private int progressPercentage;
        private bool started;
        private bool isAsync;
        private bool isBusy;
        private bool completed;
        private bool canceled;
        private bool suspended;
        private bool cancelRequested;
        private bool specialCancelEnabled;
        private Exception exception;
        private Thread workerThread;
        private IWatcher currentWatcher;
        private OperationResumeCallback resumeCallback;
        private int timeout = WatcherTimeout.Default;
        private int startTick;

        #endregion

        /// <summary>
        /// 操作のインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">操作を実行するマネージャ。マネージャを持たない操作では null。</param>
        /// <param name="cancelSupported">キャンセルできる操作であれば true。</param>
        protected OperationBase(Manager manager, bool cancelSupported)
        {
            this.manager = manager;
            this.cancelSupported = cancelSupported;
        }

        #region IOperation members

        public event EventHandler ExecutionStarted;
        public event EventHandler AsyncCompleted;
        public event EventHandler ProgressChanged;
        public event EventHandler<MessageEventArgs> MessageNotified;

        /// <summary>
        /// Registers the message receivers of the calling operation (notifier) on this one too, so
        /// the notices of an operation started inside another reach the caller's receivers (050's
        /// storage operations).
        /// </summary>
        public void CopyNotifiedEvents(OperationBase notifier)
        {
            this.MessageNotified += notifier.MessageNotified;
        }

        public bool CancelSupported
        {
            get { return this.cancelSupported; }
        }

        public bool IsBusy
        {
            get { return this.isBusy; }
        }

        protected bool IsAsync
        {
            get { return this.isAsync; }
        }

        public bool Completed
        {
            get { return this.completed; }
        }

        public bool Canceled
        {
            get { return this.canceled; }
        }

        /// <summary>
        /// 完了した割合を取得します。派生クラスが設定すると <see cref="ProgressChanged"/> が通知されます。
        /// </summary>
        public int ProgressPercentage
        {
            get { return this.progressPercentage; }
            protected set
            {
                this.progressPercentage = value;
                EventHandler handler = this.ProgressChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        public int Priority
        {
            get { return this.priority; }
            set { this.priority = value; }
        }

        public Exception Exception
        {
            get { return this.exception; }
        }

        public Manager Manager
        {
            get { return this.manager; }
        }

        /// <summary>
        /// 呼び出したスレッドで処理を実行し、操作が完了するまで (中断した場合は再開して完了するまで) 待ちます。
        /// 操作の失敗は例外として投げず、<see cref="Exception"/> に残します。
        /// </summary>
        public void Invoke()
        {
            this.Start(false);
            Logger.Trace(Resource.Operation_Invoked, this.GetType().Name, this.GetHashCode());
            this.Run();
            this.completedEvent.WaitOne();
        }

        /// <summary>
        /// 別スレッドで処理を開始し、すぐに戻ります。
        /// </summary>
        public void InvokeAsync()
        {
            this.Start(true);
            Logger.Trace(Resource.Operation_InvokedAsync, this.GetType().Name, this.GetHashCode());
            Thread thread = new Thread(this.Run);
            thread.IsBackground = true;
            this.workerThread = thread;
            thread.Start();
            Logger.Trace(Resource.Operation_StartAsync, this.GetType().Name, thread.ManagedThreadId);
        }

        /// <summary>
        /// 実行中の操作にキャンセルを要求します。待ち合わせ中または中断中であればそのワッチャを中止し、
        /// 特別なキャンセルが有効であれば <see cref="SpecialCancel"/> を呼び、それ以外は処理スレッドを中止します。
        /// </summary>
        public void Cancel()
        {
            if (!this.cancelSupported)
            {
                throw new OperationRequestException(Resource.OperationRequestException_CancelNotSupported);
            }

            IWatcher watcher;
            bool special;
            Thread thread;
            lock (this.stateLock)
            {
                if (!this.isBusy || this.completed)
                {
                    return;
                }
                this.cancelRequested = true;
                watcher = this.currentWatcher;
                special = this.specialCancelEnabled;
                thread = this.workerThread;
            }

            if (watcher != null)
            {
                watcher.Abort();
            }
            else if (special)
            {
                this.SpecialCancel();
            }
            else if (thread != null && thread.IsAlive)
            {
                lock (this.CancelLock)
                {
                    thread.Abort();
                }
            }
        }

        /// <summary>
        /// <see cref="InvokeAsync"/> で開始した操作の完了を待ちます。
        /// </summary>
        public void WaitAsync()
        {
            if (!this.isAsync)
            {
                throw new OperationRequestException(Resource.OperationRequestException_NotAsync);
            }
            this.completedEvent.WaitOne();
        }

        #endregion

        #region members for derived classes

        /// <summary>
        /// 操作の処理本体です。
        /// </summary>
        protected abstract void Worker();

        /// <summary>
        /// 操作全体のタイムアウト (ミリ秒) を取得または設定します。<see cref="WatcherTimeout.Infinite"/> は無制限です。
        /// </summary>
        protected internal int Timeout
        {
            get { return this.timeout; }
            set { this.timeout = value; }
        }

        /// <summary>
        /// 操作の開始からの経過時間 (ミリ秒) を取得します。
        /// </summary>
        protected internal int ElapsedTime
        {
            get
            {
                if (!this.started)
                {
                    return 0;
                }
                int current = Environment.TickCount & int.MaxValue;
                int elapsed = current - this.startTick;
                return (elapsed < 0) ? current + (int.MaxValue - this.startTick) : elapsed;
            }
        }

        /// <summary>
        /// タイムアウトまでの残り時間 (ミリ秒) を取得します。過ぎていれば 0、無制限なら <see cref="WatcherTimeout.Infinite"/> です。
        /// </summary>
        protected internal int TimeLeft
        {
            get
            {
                if (this.timeout == WatcherTimeout.Infinite)
                {
                    return WatcherTimeout.Infinite;
                }
                int left = this.timeout - this.ElapsedTime;
                return (left > 0) ? left : 0;
            }
        }

        /// <summary>
        /// 操作の完了を通知します。2 回目以降の呼び出しは無視されます。
        /// </summary>
        /// <param name="canceled">キャンセルされた場合は true。</param>
        protected void OperationCompleted(bool canceled)
        {
            this.OperationCompleted(canceled, null);
        }

        /// <summary>
        /// 操作の完了を通知します。2 回目以降の呼び出しは無視されます。
        /// </summary>
        /// <param name="canceled">キャンセルされた場合は true。</param>
        /// <param name="exception">失敗した場合はその例外。</param>
        protected void OperationCompleted(bool canceled, Exception exception)
        {
            lock (this.stateLock)
            {
                if (this.completed)
                {
                    return;
                }
                this.completed = true;
                this.canceled = canceled;
                this.exception = exception;
                this.isBusy = false;
                this.suspended = false;
                this.currentWatcher = null;
                this.resumeCallback = null;
            }
            Logger.Trace(Resource.Operation_Completed, this.GetType().Name, this.GetHashCode(), canceled, exception == null ? string.Empty : exception.Message);
            this.completedEvent.Set();

            EventHandler handler = this.AsyncCompleted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 操作中のメッセージを通知します。
        /// </summary>
        protected void NotifyMessage(string messageFormat, params object[] args)
        {
            this.NotifyMessage(EventHistoryLevel.Normal, messageFormat, args);
        }

        /// <summary>
        /// 操作中のメッセージをレベルを指定して通知します。引数がなければ書式はそのまま本文になります。
        /// </summary>
        protected void NotifyMessage(EventHistoryLevel level, string messageFormat, params object[] args)
        {
            string message = (args == null || args.Length == 0) ? messageFormat : string.Format(messageFormat, args);
            EventHandler<MessageEventArgs> handler = this.MessageNotified;
            if (handler != null)
            {
                handler(this, new MessageEventArgs(message, level, this.progressPercentage));
            }
        }

        /// <summary>
        /// ワッチャを開始し、その終了まで処理スレッドを待たせます。待ち合わせ中のキャンセルはワッチャを中止します。
        /// 結果は呼び出し側がワッチャの Aborted と Exception で確かめます。
        /// </summary>
        protected void OperationWait(IWatcher watcher)
        {
            if (watcher == null)
            {
                throw new OperationInternalException(Resource.OperationInternalException_WatcherNotSet);
            }

            using (ManualResetEvent handle = new ManualResetEvent(false))
            {
                watcher.WaitHandle = handle;
                bool abort;
                lock (this.stateLock)
                {
                    this.currentWatcher = watcher;
                    abort = this.cancelRequested;
                }
                Logger.Trace(Resource.Operation_Wait, this.GetType().Name, this.GetHashCode());
                watcher.Start();
                if (abort)
                {
                    watcher.Abort();
                }
                handle.WaitOne();
                lock (this.stateLock)
                {
                    this.currentWatcher = null;
                }
                watcher.WaitHandle = null;
            }
        }

        /// <summary>
        /// 処理スレッドを解放して操作を中断します。ワッチャが終了すると <paramref name="callback"/> が呼ばれて操作が再開します。
        /// Worker はこの呼び出しのあとすぐに戻ります。中断中のキャンセルはワッチャを中止します。
        /// </summary>
        protected void OperationSuspend(IWatcher watcher, OperationResumeCallback callback)
        {
            if (watcher == null)
            {
                throw new OperationInternalException(Resource.OperationInternalException_WatcherNotSet);
            }

            bool abort;
            lock (this.stateLock)
            {
                this.suspended = true;
                this.currentWatcher = watcher;
                this.resumeCallback = callback;
                abort = this.cancelRequested;
            }
            watcher.Finished += this.OnSuspendWatcherFinished;
            Logger.Trace(Resource.Operation_Suspended, this.GetType().Name, this.GetHashCode());
            watcher.Start();
            if (abort)
            {
                watcher.Abort();
            }
        }

        /// <summary>
        /// これ以降のキャンセル要求を、処理スレッドの中止ではなく <see cref="SpecialCancel"/> で処理します。
        /// </summary>
        protected void EnableSpecialCancel()
        {
            lock (this.stateLock)
            {
                this.specialCancelEnabled = true;
            }
        }

        /// <summary>
        /// <see cref="EnableSpecialCancel"/> のあとのキャンセル要求で呼ばれます。
        /// </summary>
        protected virtual void SpecialCancel()
        {
        }

        #endregion

        #region private methods

        private void Start(bool async)
        {
            lock (this.stateLock)
            {
                if (this.started)
                {
                    throw new OperationRequestException(Resource.OperationRequestException_AlreadyStarted);
                }
                this.started = true;
                this.isAsync = async;
                this.isBusy = true;
                this.startTick = Environment.TickCount & int.MaxValue;
            }
        }

        private void Run()
        {
            EventHandler handler = this.ExecutionStarted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            try
            {
                this.Worker();
            }
            catch (ThreadAbortException)
            {
                ResetAbort();
                this.OperationCompleted(true, null);
                return;
            }
            catch (Exception e)
            {
                this.OperationCompleted(false, e);
                return;
            }

            if (!this.suspended)
            {
                this.OperationCompleted(false, null);
            }
        }

        private void OnSuspendWatcherFinished(object sender, EventArgs e)
        {
            IWatcher watcher = (IWatcher)sender;
            watcher.Finished -= this.OnSuspendWatcherFinished;

            OperationResumeCallback callback;
            lock (this.stateLock)
            {
                if (this.completed)
                {
                    return;
                }
                callback = this.resumeCallback;
                this.resumeCallback = null;
                this.currentWatcher = null;
                this.suspended = false;
            }
            Logger.Trace(Resource.Operation_Resumed, this.GetType().Name, this.GetHashCode(), watcher.Aborted);

            try
            {
                if (callback != null)
                {
                    callback(watcher.Aborted, watcher.Exception);
                }
            }
            catch (ThreadAbortException)
            {
                ResetAbort();
                this.OperationCompleted(true, null);
                return;
            }
            catch (Exception ex)
            {
                this.OperationCompleted(false, ex);
                return;
            }

            if (!this.suspended)
            {
                this.OperationCompleted(watcher.Aborted, watcher.Exception);
            }
        }

        private static void ResetAbort()
        {
            try
            {
                Thread.ResetAbort();
            }
            catch (ThreadStateException)
            {
                // The exception was thrown without an abort request; nothing to reset.
            }
        }

        #endregion
    }
}
