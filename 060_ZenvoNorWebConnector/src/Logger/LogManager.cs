namespace ZenvoNor.WebConnector.Logger
{
    /// <summary>
    /// ログ出力機能管理クラス
    /// <para>ログ出力機能を取得する。また、取得したいログ出力情報の元になる DebugLog を指定できる</para>
    /// </summary>
    public class LogManager
    {
        /// <summary>
        /// ログ出力機能の根幹となるログ出力機能
        /// </summary>
        private ILogger Logger { get; set; }

        /// <summary>
        /// デフォルトのログ出力機能
        /// </summary>
        public static LogManager Default = new LogManager(new PvmLogger());

        /// <summary>
        /// ログ出力機能を作るためのログ出力機能を指定したログ出力機能を作成する。
        /// </summary>
        /// <param name="logger">ログ出力機能を作るためのログ出力機能</param>
        public LogManager(ILogger logger)
        {
            this.Logger = logger;
        }

        /// <summary>
        /// ログ出力機能を取得する。
        /// </summary>
        /// <returns>ログ出力機能</returns>
        public ILogger Get()
        {
            // A new WebLogger per call captures the current request's prefix; it is built on the
            // shared base logger.
            return new WebLogger((LoggerBase)this.Logger);
        }
    }
}
