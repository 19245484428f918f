/*
 * Wraps one HttpWebRequest for JSON calls to a web API. A caller first builds the request with
 * CreateHttpRequest, then optionally writes a UTF-8 body with SendRequest, then gets the reply
 * text with ReadResponse, and finally drops the request with DeleteHttpRequest or Dispose. The
 * webRequest field is the only shared state, so these calls must run in that order on one
 * instance. Error responses become WebApiException: for status 500 the JSON error body is parsed
 * and logged, and the exception carries the status description; other codes get a message from a
 * fixed table of 400–405 texts, or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Win32;
using ZenvoNor.InformationCollect;

namespace ZenvoNor.Provider.ESMPRO
{
    /// <summary>
    /// ESMPROWebAPI接続／HTTPクライアント
    /// </summary>
    public class HttpClientProtocol : IDisposable
    {
        /// <summary>レジストリキー(ESMPROルート)</summary>
        private const string REGKEY_ESMPRO_ROOT = @"SOFTWARE\CALTETIX\PVM\InformationCollect\ESMPRO";

        /// <summary>レジストリキー(Config:TimeOut )</summary>
        private const string REGKEY_CONFIG_TIMEOUT = "TimeOut";

        /// <summary>HTTPリクエストクラス</summary>
        private HttpWebRequest webRequest;

        /// <summary>エラーメッセージ</summary>
        private readonly Dictionary<int, string> ErrorMessage = new Dictionary<int, string>()
        {
            { 400, Resource.BadRequest },
            { 401, Resource.Unauthorized },
            { 403, Resource.Forbidden },
            { 404, Resource.NotFound },
            { 405, Resource.MethodNotAllowed }
        };

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public HttpClientProtocol()
        {
            this.webRequest = null;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~HttpClientProtocol()
        {
            // Dispose only clears the request field and suppresses finalization, so running it
            // from the finalizer releases nothing else.
            Dispose();
        }
        #region

        /// <summary>
        /// Httpウエブリクエスト生成
        /// </summary>
        /// <param name="requestData">リクエストデータ</param>
        protected void CreateHttpRequest(RequestData requestData)
        {
            // ServicePointManager is process-wide, so this callback governs every HTTPS connection
            // in the process, not just this request, and it is reassigned on every call.
            ServicePointManager.ServerCertificateValidationCallback = OnRemoteCertificateValidationCallback;
            // The cast to HttpWebRequest assumes SendUri is an http or https URI;
            // WebRequest.Create throws for a malformed or unsupported URI.
            this.webRequest = (HttpWebRequest)WebRequest.Create(requestData.SendUri);
            // The HTTP method is the enum member's name, so members must be spelled as verbs such
            // as GET or POST.
            this.webRequest.Method = requestData.MethodType.ToString();
            //ストリームキャッシュ
            this.webRequest.AllowWriteStreamBuffering = true;
            //渡すメッセージが大きくなるとリクエストを2つ送信するので、無効にする
            webRequest.ServicePoint.Expect100Continue = false;
            //セッションID
            if (!string.IsNullOrEmpty(requestData.SessionId))
            {
                // The session is sent as a JSESSIONID cookie and is omitted when SessionId is null
                // or empty.
                webRequest.Headers.Add(HttpRequestHeader.Cookie, string.Format("JSESSIONID={0}", requestData.SessionId));
            }
            //ContentType(デフォルトにはcharsetが入っていないので、UTF8を指定する。)
            this.webRequest.ContentType = "application/json; charset=utf-8";
            //接続を維持しない
            this.webRequest.KeepAlive = false;
            //プロキシを使用しない
            webRequest.Proxy = null;

            //タイムアウト
            this.webRequest.Timeout = ConnectionParameter.TimeOut;
            //送受信でのタイムアウト
            this.webRequest.ReadWriteTimeout = ConnectionParameter.TimeOut;
        }

        /// <summary>
        /// Httpウエブリクエスト削除
        /// </summary>
        protected void DeleteHttpRequest()
        {
            this.webRequest = null;
        }
        #endregion 

        #region 物理サーバ操作
        /// <summary>
        /// リクエストを送信する
        /// </summary>
        /// <param name="requestData">リクエストデータ</param>
        protected void SendRequest(RequestData requestData)
        {
            // With no body nothing is written and ContentLength stays unset; the request is still
            // sent later by GetResponse inside ReadResponse.
            if (string.IsNullOrEmpty(requestData.BodyMessage))
                return;

            try
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(requestData.BodyMessage);
                // ContentLength counts UTF-8 bytes, not characters, and must be set before
                // GetRequestStream; for example "あ" is one character but three bytes.
                this.webRequest.ContentLength = bytes.Length;
                using (Stream stream = this.webRequest.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Flush();
                }
            }
            catch (WebException ex)
            {
                // Response is null for failures with no HTTP reply, such as timeouts or refused
                // connections, and those fall through to the rethrow.
                HttpWebResponse response = (HttpWebResponse)ex.Response;
                if (response != null)
                {
                    if (response.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        // ThrowInternalServerError always throws, so the lines after it run only
                        // for non-500 statuses.
                        ThrowInternalServerError(response);
                    }

                    // For example, 404 maps to Resource.NotFound, while 409 is not in the table
                    // and yields a null message.
                    int code = (int)response.StatusCode;
                    //Providerで編集したメッセージでExceptionを返却する。
                    throw new WebApiException(code, this.GetErrorMessage(code));
                }
                // A bare throw keeps the original WebException and its stack trace.
                throw;               
            }            
        }

        /// <summary>
        /// リクエストを送信して、レスポンスを取得する。
        /// </summary>
        /// <returns>レスポンスデータ</returns>
        protected string ReadResponse()
        {
            try
            {
                return this.ReadHttpResponse();
            }
            catch (WebApiException)
            {
                // Lets a WebApiException raised in ReadHttpResponse pass through unchanged.
                throw;
            }
            catch (WebException ex)
            {
                // Handled the same way as in SendRequest: error statuses become WebApiException,
                // and failures with no response are rethrown.
                HttpWebResponse response = (HttpWebResponse)ex.Response;
                if (response != null)
                {
                    if (response.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        ThrowInternalServerError(response);
                    }

                    int code = (int)response.StatusCode;
                    //Providerで編集したメッセージでExceptionを返却する。
                    throw new WebApiException(code, this.GetErrorMessage(code));
                }
                throw;
            }
        }
        #endregion


        #region private関数
        /// <summary>
        /// リクエストを送信して、レスポンスを受信する。
        /// </summary>
        /// <returns>レスポンス</returns>
        private string ReadHttpResponse()
        {
            string responseBody = string.Empty;
            // GetResponse normally throws WebException for 4xx and 5xx statuses; the check below
            // covers any response that still arrives with such a code.
            using (HttpWebResponse response = (HttpWebResponse)this.webRequest.GetResponse())
            {
                //4xx or 5xxの場合
                if ((int)response.StatusCode >= 400)
                {
                    if (response.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        ThrowInternalServerError(response);
                    }

                    int code = (int)response.StatusCode;
                    //Providerで編集したメッセージでExceptionを返却する。
                    throw new WebApiException(code, this.GetErrorMessage(code));
                }

                //それ以外のレスポンスコードの場合
                //レスポンスメッセージを読み込み、返却
                Stream stream = response.GetResponseStream();
                // The body is always decoded as UTF-8, whatever charset the response declares.
                StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8);
                responseBody = reader.ReadToEnd();
                reader.Close();
                stream.Close();                
                response.Close();
            }
            return responseBody;
        }

        /// <summary>
        /// Internal Server Error時のException発生処理
        /// </summary>
        /// <param name="response">webレスポンス</param>
        /// <returns>ErrorInformationクラス</returns>
        private ErrorInfo ThrowInternalServerError(HttpWebResponse response)
        {
            // The declared ErrorInfo return value is never produced, because the method always
            // ends by throwing.
            ErrorInfo errorInfo;
            using (var stream = response.GetResponseStream())
            {
                var streamReader = new StreamReader(stream, System.Text.Encoding.UTF8);
                // The 500 response body is expected to be JSON and is read in full before the
                // exception is built.
                errorInfo = JsonConverter.ErrorInformaion(streamReader.ReadToEnd());
                streamReader.Close();
                stream.Close();
            }

            // The parsed errorCode and errorMessage go only to the debug log at FINE level and are
            // not put in the exception.
            EsmproProvider.PutDebugLog(
                MethodBase.GetCurrentMethod().Name,
                ZenvoNor.DLevel.FINE,
                "errorcode={0}, message={1}",
                errorInfo.errorCode, errorInfo.errorMessage);

            // The exception uses the server's status description (for example "Internal Server
            // Error") rather than the parsed error message.
            throw new WebApiException((int)response.StatusCode, response.StatusDescription);
        }

        /// <summary>
        /// レスポンスコードからエラーメッセージを取得する。
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <returns>エラーメッセージ</returns>
        private string GetErrorMessage(int code)
        {
            string message = null;
            // Only codes 400, 401, 403, 404 and 405 have entries; any other code returns null.
            if (!this.ErrorMessage.TryGetValue(code, out message))
            {
                return null;
            }
            return message;
        }

        /// <summary>
        /// 証明書の検証を行う。
        /// </summary>
        /// <param name="sender">イベントハンドラ</param>
        /// <param name="certificate">証明書</param>
        /// <param name="chain">証明書チェーン</param>
        /// <param name="sslPolicyErrors">証明書エラーの情報</param>
        /// <returns>判定結果</returns>
        private bool OnRemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // A connection is accepted only when there are no policy errors, so a name mismatch,
            // an untrusted chain or a missing certificate fails it.
            return sslPolicyErrors == SslPolicyErrors.None;
        }
        #endregion

        #region IDisposableメンバ
        /// <summary>
        /// 開放処理を行う
        /// </summary>
        public void Dispose()
        {            
            // Only the reference is dropped; an in-flight request is not aborted.
            DeleteHttpRequest();
            // Stops the finalizer from running after an explicit Dispose.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
