using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace ZenvoNor.Provider.PFCProvider.Adapter
{
    /// <summary>
    /// HTTP client base of the PFC adapter: one exchange at a time, CreateHttpRequest, then
    /// SendRequest, then ReadResponse, then DeleteHttpRequest.
    /// </summary>
    public class HttpClientProtocol : IDisposable
    {
        private const string USER_AGENT = "PFCProvider";

        private HttpWebRequest webRequest;

        public HttpClientProtocol()
        {
            webRequest = null;
        }

        ~HttpClientProtocol()
        {
            Dispose();
        }

        protected void CreateHttpRequest(RequestData requestData)
        {
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(OnRemoteCertificateValidationCallback);
                webRequest = (HttpWebRequest)WebRequest.Create(requestData.SendUri);
                webRequest.Method = requestData.MethodType.ToString();
                webRequest.AllowWriteStreamBuffering = true;
                webRequest.PreAuthenticate = true;
                webRequest.Headers.Add(HttpRequestHeader.Authorization, "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(string.Format("{0}:{1}", requestData.Account, requestData.Password))));
                webRequest.Accept = "application/xml";
                webRequest.ContentType = "application/xml;charset=\"UTF-8\"";
                webRequest.UserAgent = USER_AGENT;
                webRequest.KeepAlive = false;
                webRequest.Proxy = null;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(Resources.ErrorCreateHttpRequest, ex);
            }
        }

        protected void DeleteHttpRequest()
        {
            webRequest = null;
        }

        protected void SendRequest(RequestData requestData)
        {
            if (string.IsNullOrEmpty(requestData.BodyMessage))
            {
                return;
            }
            try
            {
                byte[] msgBytes = System.Text.Encoding.UTF8.GetBytes(requestData.BodyMessage);
                webRequest.ContentLength = msgBytes.Length;
                using (Stream stream = webRequest.GetRequestStream())
                {
                    stream.Write(msgBytes, 0, msgBytes.Length);
                }
            }
            catch (Exception ex)
            {
                throw Translate(ex);
            }
        }

        protected string ReadResponse()
        {
            try
            {
                using (HttpWebResponse httpWebResp = (HttpWebResponse)webRequest.GetResponse())
                {
                    if (httpWebResp.StatusCode >= HttpStatusCode.BadRequest)
                    {
                        throw new WebApiException((int)httpWebResp.StatusCode, new WebException(httpWebResp.StatusDescription));
                    }
                    using (StreamReader reader = new StreamReader(httpWebResp.GetResponseStream(), System.Text.Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (WebApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw Translate(ex);
            }
        }

        /// <summary>
        /// A reply with an HTTP status becomes WebApiException; no reply (timeout, refused, name
        /// resolution) becomes ConnectionException; the rest keep their kind with this provider's message.
        /// </summary>
        private static Exception Translate(Exception ex)
        {
            WebException we = ex as WebException;
            if (we != null)
            {
                HttpWebResponse webResp = we.Response as HttpWebResponse;
                if (webResp != null)
                {
                    return new WebApiException((int)webResp.StatusCode, we);
                }
                return new ConnectionException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorHttpRequest_WebException, we.Message), we);
            }
            if (ex is ObjectDisposedException)
            {
                return new ObjectDisposedException(Resources.ErrorHttpRequest_ObjectDisposedException, ex);
            }
            if (ex is InvalidOperationException)
            {
                return new InvalidOperationException(Resources.ErrorHttpRequest_InvalidOperationException, ex);
            }
            if (ex is NotSupportedException)
            {
                return new NotSupportedException(Resources.ErrorHttpRequest_NotSupportedException, ex);
            }
            return new Exception(string.Format(CultureInfo.CurrentCulture, Resources.ErrorHttpRequest_UnknownException, ex.Message), ex);
        }

        private bool OnRemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        public void Dispose()
        {
            DeleteHttpRequest();
            GC.SuppressFinalize(this);
        }
    }
}
