/*
 * Sends one REST request described by a RequestData through the inherited HTTP helper methods and
 * keeps the reply text in ResponseMessage, which callers read after SendRestRequest returns.
 */
namespace ZenvoNor.Provider.PFCProvider.Adapter
{
    /// <summary>
    /// HttpClient 実行クラス
    /// </summary>
    public class PFCAdapter : HttpClientProtocol
    {
        /// <summary>応答メッセージ文字列</summary>
        public string ResponseMessage { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PFCAdapter()
        {
            ResponseMessage = string.Empty;
        }

        /// <summary>
        /// ネットワーク構成定義をリクエストメッセージの電文を作成と操作対象PFCへに送信します。
        /// PFCから返却される応答メッセージを保持します。
        /// </summary>
        /// <param name="request">ネットワーク構成定義</param>
        public void SendRestRequest(RequestData request)
        {
            // It's necessary to clear "ResponseMessage".
            ResponseMessage = string.Empty;

            // The steps run in a fixed order: create the request, send it, read the response, then
            // DeleteHttpRequest last. An exception from any step skips the rest and leaves
            // ResponseMessage empty.
            this.CreateHttpRequest(request);

            Logger.DebugLog(ProviderUtility.GetMethodName(),
                            DLevel.TRACE,
                            string.Format("--> Send message: type={0}, URI={1}, Body={2}", request.MethodType, request.SendUri, request.BodyMessage));
            
            // リクエスト送信
            this.SendRequest(request);

            // レスポンス電文読み出し
            ResponseMessage = ReadResponse();

            Logger.DebugLog(ProviderUtility.GetMethodName(),
                           DLevel.TRACE,
                           string.Format("<-- Response message: {0}", ResponseMessage));

            // 通信終了処理
            this.DeleteHttpRequest();
        }
    }
}
