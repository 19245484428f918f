/*
 * Wraps another LoggerBase so that each message starts with a prefix for the current request:
 * client endpoint, HTTP method and path. The prefix is worked out once, when the wrapper is built;
 * level checks and output go to the wrapped logger.
 */
using ZenvoNor.WebConnector.Utils;

namespace ZenvoNor.WebConnector.Logger
{
    /// <summary>
    /// ログ出力機能に特有の実装
    /// <para>ログ出力内容にリクエスト情報のプレフィックスを付加したい場合はこれを使用する</para>
    /// </summary>
    /// <remarks>
    /// このクラスの PutLogImpl で ログ出力の前準備としてログメッセージにプレフィックス(クライアントエンドポイント,HTTPメソッド,リクエストパス)
    /// を付加して、baseLogger.PutLogImpl を呼出している。
    /// </remarks>
    internal class WebLogger : LoggerBase
    {
        private LoggerBase baseLogger;
        private string prefix;

        /// <summary>
        /// 指定したログ出力機能を基に新しいログ出力機能を作成する。
        /// </summary>
        /// <param name="baseLogger">基になるログ出力機能</param>
        public WebLogger(LoggerBase baseLogger)
        {
            this.baseLogger = baseLogger;

            // The prefix is fixed here, so a WebLogger keeps the request it was created under for
            // its whole life.
            var clientEndpoint = WcfUtils.GetClientEndPoint();
            var method = WcfUtils.GetHttpMethod();
            var path = WcfUtils.GetRequestPath();
            // 取得に失敗した場合はプレフィックスを付加しない（IISやIISExpress使用時など） #6569
            if (clientEndpoint == null && method == null && path == null)
            {
                // The prefix is empty only when all three values are null; otherwise a missing
                // part prints as blank, e.g. "[] GET /x: ".
                this.prefix = "";
            }
            else
            {
                this.prefix = string.Format("[{0}] {1} {2}: ", clientEndpoint, method, path);
            }
        }

        /// <summary>
        /// DS_DEBUGLOG_LEVEL の生設定を返します。
        /// </summary>
        /// <remarks>
        /// この値は、ロガー毎に実装が変わる想定で作成しています。
        /// </remarks>
        public override DLevel DebugLogLevel
        {
            get { return baseLogger.DebugLogLevel; }
        }

        internal override void PutLogImpl(string className, string methodName, DLevel level, string message)
        {
            // Calls the wrapped PutLogImpl directly, because this logger's own PutLog has already
            // checked the level and holds the shared lock.
            baseLogger.PutLogImpl(className, methodName, level, prefix + message);
        }
    }
}
