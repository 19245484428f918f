namespace ZenvoNor.WebConnector.Logger
{
    /// <summary>
    /// ログ出力機能に特有の実装
    /// </summary>
    internal class PvmLogger : LoggerBase
    {
        // WebConnector用に新しいログファイルを使用する。
        // WebConnectorからプロセスを起動した場合、上位プロセスのログファイルを引き継ぐので区別するため。
        private const string LogFileName = "WebConnector%d.log";

        /// <summary>
        /// Static, so every PvmLogger writes to one file-backed log.
        /// </summary>
        static readonly DebugLog Logger = new DebugLog(null, ProcID.PROCID_PRVSNINTEGRATE, LogFileName, null);

        /// <summary>
        /// DS_DEBUGLOG_LEVEL の生設定を返します。
        /// </summary>
        /// <remarks>
        /// この値は、ロガー毎に実装が変わる想定で作成しています。
        /// </remarks>
        public override DLevel DebugLogLevel
        {
            // The level is read from the DebugLog on every call.
            get { return Logger.DebugLogLevel; }
        }

        internal override void PutLogImpl(string className, string methodName, DLevel level, string message)
        {
            Logger.PutDebugLog(className, level, true, "{0} : {1}", methodName, message);
        }
    }
}
