/*
 * Builds an exception for a failed PVM request that carries the response body, the WebException
 * status and the HTTP status. GetDetailMessage picks the message text. A connect failure gets a
 * fixed connection-error text, and an HTTP 500 gets the server's JSON error. In every other case
 * the given message is kept.
 */
using System;
using System.Net;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using ZenvoNor.Gui.Logger;
using ZenvoNor.Gui.Properties;

namespace ZenvoNor.Gui.Web
{
    /// <summary>
    /// PVM サーバーの Ajax リクエスト用の <see cref="Exception"/> の拡張です。
    /// </summary>
    public class PvmAjaxException : Exception
    {
        static private ILogger logger = LogManager.Default.GetLogger(typeof(PvmAjaxException));

        static public WebExceptionStatus GetStatus(Exception e)
        {
            WebException w = e as WebException;
            if (w == null) return WebExceptionStatus.UnknownError;
            return w.Status;
        }

        static public HttpStatusCode GetHttpStatus(Exception e)
        {
            WebException w = e as WebException;
            // Zero is not a named HttpStatusCode value. Here it means there is no HTTP status, for
            // example when the failure is not a WebException or has no HTTP response.
            if (w == null) return 0;
            HttpWebResponse h = w.Response as HttpWebResponse;
            if (h == null) return 0;
            try
            {
                return h.StatusCode;
            }
            catch (ObjectDisposedException)
            {
                // Reading StatusCode on a response that has already been disposed throws, so 0 is
                // returned in its place.
                return 0;
            }
        }

        static public string GetDetailMessage(PvmAjaxResponse res, string message, Exception innerException)
        {
            WebExceptionStatus webStatus = GetStatus(innerException);
            HttpStatusCode httpStatus = GetHttpStatus(innerException);

            if (webStatus == WebExceptionStatus.ConnectFailure)
                return Resources.Msg_Error_ConnectionErrorIIS;

            // With a null innerException, the status is UnknownError and the HTTP status is 0, so
            // a login failure keeps the message it was given. For an HTTP 500, a null JSON error
            // message also falls back to that message.
            if (webStatus == WebExceptionStatus.ProtocolError && httpStatus == HttpStatusCode.InternalServerError)
                return res.GetJsonErrorMessage() ?? message;

            return message;
        }

        /// <summary>エラーが発生した場合の Web エラーステータスを取得します。</summary>
        public WebExceptionStatus Status { get; protected set; }

        /// <summary>エラーが発生した場合の HTTP ステータスを取得します。</summary>
        public HttpStatusCode HttpStatus { get; protected set; }

        /// <summary>エラーレスポンスからの <see cref="PvmAjaxResponse"/> を取得します。</summary>
        public PvmAjaxResponse Response { get; protected set; }

        /// <summary><see cref="PvmAjaxException"/> を初期化します。</summary>
        public PvmAjaxException(Uri baseUri, string path, byte[] result, Exception innerException)
            : this(new PvmAjaxResponse(baseUri, path, result), innerException.Message, innerException) { }

        /// <summary><see cref="PvmAjaxException"/> を初期化します。</summary>
        public PvmAjaxException(PvmAjaxResponse res, string message)
            : this(res, message, null) { }

        /// <summary><see cref="PvmAjaxException"/> を初期化します。</summary>
        public PvmAjaxException(PvmAjaxResponse res, string message, Exception innerException)
            : base(GetDetailMessage(res, message, innerException), innerException)
        {
            Response = res;
            Status = GetStatus(innerException);
            HttpStatus = GetHttpStatus(innerException);
        }
    }
}
