using ZenvoNor.Model;

namespace ZenvoNor.Provider {
    /// <summary>
    /// 子監視機構の実装基底クラス。
    /// </summary>
    public abstract class SubWatcherBase : WatcherBase, ISubWatcher, IWatcher {

        /// <summary>
        /// 自身に登録する上位監視機構を取得する。
        /// </summary>
        public abstract ISuperWatcher SuperWatcher {
            // Register reads this on every call and hands the result straight to it, so an
            // implementation must return the parent monitor by the time registration happens.
            get;
        }

        /// <summary>
        /// （非推奨）インスタンスを初期化する。
        /// </summary>
        /// <remarks>
        /// 既定のタイムアウト値は 1800000 ミリ秒 ( 30 分 ) です。既定のコンストラクタは現在"非推奨" (タイムアウト値をハードコーディングしているため、テストを行いにくい) です。代わりに、タイムアウト値を明示的に指定可能なコンストラクタ<see cref="SubWatcherBase(int)"/>を使用してください。
        /// </remarks>
        protected SubWatcherBase()
            : this(1800000) {
        }

        /// <summary>
        /// 既定のインスタンスを初期化する。
        /// </summary>
        /// <param name="timeout">
        /// マネージャとの通信を実行する時に使用するタイムアウト値。単位はミリ秒。
        /// </param>
        protected SubWatcherBase(int timeout)
            : base(timeout) {
        }

        /// <summary>
        /// （非推奨）インスタンスを初期化する。
        /// </summary>
        /// <remarks>
        /// 既定のタイムアウト値は 1800000 ミリ秒 ( 30 分 ) です。既定のコンストラクタは現在"非推奨" (タイムアウト値をハードコーディングしているため、テストを行いにくい) です。代わりに、タイムアウト値を明示的に指定可能なコンストラクタ<see cref="SubWatcherBase(ZenvoNor.Model.Manager,int)"/>を使用してください。
        /// </remarks>
        /// <param name="manager">
        /// この監視機構が所属するマネージャー。
        /// </param>
        protected SubWatcherBase(Manager manager)
            : this(manager, 1800000) {
        }

        /// <summary>
        /// インスタンスを初期化する。
        /// </summary>
        /// <param name="manager">
        /// この監視機構が所属するマネージャー。
        /// </param>
        /// <param name="timeout">
        /// マネージャとの通信を実行する時に使用するタイムアウト値。単位はミリ秒。
        /// </param>
        protected SubWatcherBase(Manager manager, int timeout)
            : base(manager, timeout) {
        }

        /// <summary>
        /// Sealed so that no subclass can change how it registers; every sub watcher goes through
        /// its parent monitor.
        /// </summary>
        protected sealed override void Register() {
            // The parent both records and starts this watcher, so starting is not done here.
            SuperWatcher.RegisterAndStart(this);
        }
    }
}
