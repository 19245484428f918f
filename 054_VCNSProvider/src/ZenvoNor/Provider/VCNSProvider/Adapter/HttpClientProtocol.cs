/*
 * Sends one XML REST request over HttpWebRequest with a hand-built Basic authorization header, and
 * returns the response body as a string. A subclass calls CreateHttpRequest, SendRequest,
 * ReadResponse and DeleteHttpRequest in that order, and all four share the webRequest field.
 * Errors are translated in the same way while writing and reading. A WebException that carries an
 * HTTP response becomes a WebApiException with its status code, and one without a response becomes
 * a ConnectionException. Other exception types are rethrown with resource messages.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ZenvoNor.Provider.VCNSProvider.Adapter
{
    public class HttpClientProtocol : IDisposable
    {
        private const string USER_AGENT = "VCNSProvider";

        /// <summary>
        /// Set only by CreateHttpRequest and cleared by DeleteHttpRequest, so SendRequest and
        /// ReadResponse need CreateHttpRequest to have run first.
        /// </summary>
        private HttpWebRequest webRequest;


        public HttpClientProtocol()
        {
            webRequest = null;
        }
        /// <summary>
        /// The finalizer only runs Dispose, which clears the field.
        /// </summary>
        ~HttpClientProtocol()
        {
            Dispose();
        }


        protected void CreateHttpRequest(RequestData requestData)
        {
            // ServicePointManager holds this callback for the whole process, so it is set again on
            // every request and applies to every HTTPS call in the process.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(OnRemoteCertificateValidationCallback);
            webRequest = (HttpWebRequest)WebRequest.Create(requestData.SendUri);
            webRequest.Method = requestData.MethodType.ToString();
            webRequest.AllowWriteStreamBuffering = true;
            webRequest.PreAuthenticate = true;
            // The credentials are joined as "account:password", encoded with Encoding.Default and
            // then Base64. For example, account "a" and password "b" give "a:b", which becomes
            // "Basic YTpi".
            webRequest.Headers.Add(HttpRequestHeader.Authorization, "Basic " + Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(string.Format("{0}:{1}", requestData.Account, requestData.Password))));
            webRequest.Accept = "application/xml";
            webRequest.ContentType = "application/xml;charset=\"UTF-8\"";
            webRequest.UserAgent = USER_AGENT;
            // Each request opens its own connection and bypasses any proxy.
            webRequest.KeepAlive = false;
            webRequest.Proxy = null;
            // One setting, in milliseconds, bounds both the wait for the response and each stream
            // read or write.
            webRequest.Timeout = Properties.Settings.Default.REST_TIMEOUT;
            webRequest.ReadWriteTimeout = Properties.Settings.Default.REST_TIMEOUT;
        }

        protected void DeleteHttpRequest()
        {
            webRequest = null;
        }

        protected void SendRequest(RequestData requestData)
        {
            // With a null or empty body, nothing is written and ContentLength is left unset.
            if (string.IsNullOrEmpty(requestData.BodyMessage))
            {
                return;
            }
            try
            {
                byte[] msgBytes = System.Text.Encoding.UTF8.GetBytes(requestData.BodyMessage);
                // ContentLength counts UTF-8 bytes, not characters, so "é" counts as 2.
                webRequest.ContentLength = msgBytes.Length;
                webRequest.GetRequestStream().Write(msgBytes, 0, msgBytes.Length);
            }
            catch (WebException ex)
            {
                HttpWebResponse webResp = (HttpWebResponse)ex.Response;
                if (webResp != null)
                {
                    throw new WebApiException((int)webResp.StatusCode, ex);
                }
                throw new ConnectionException(ex.Message, ex);
            }
            catch (ObjectDisposedException ex)
            {
                throw new ObjectDisposedException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorHttpRequest_ObjectDisposedException), ex);
            }
            catch (InvalidOperationException ex)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorHttpRequest_InvalidOperationException), ex);
            }
            catch (NotSupportedException ex)
            {
                throw new NotSupportedException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorHttpRequest_NotSupportedException), ex);
            }
            catch (Exception ex)
            {
                // The last catch keeps only the message, formatted into the resource text, and
                // gives the new exception no inner exception.
                throw new Exception(string.Format(CultureInfo.CurrentCulture, Resources.ErrorHttpRequest_UnknownException, ex.Message));
            }
        }
        protected string ReadResponse()
        {
            try
            {
                return ReadHttpResponse();
            }
            catch (WebApiException)
            {
                // Rethrown unchanged so that the general Exception handler below does not wrap the
                // status code raised in ReadHttpResponse.
                throw;
            }
            catch (WebException ex)
            {
                HttpWebResponse webResp = (HttpWebResponse)ex.Response;
                if (webResp != null)
                {
                    throw new WebApiException((int)webResp.StatusCode, ex);
                }
                throw new ConnectionException(ex.Message, ex);
            }
            catch (ObjectDisposedException ex)
            {
                throw new ObjectDisposedException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorHttpRequest_ObjectDisposedException), ex);
            }
            catch (InvalidOperationException ex)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorHttpRequest_InvalidOperationException), ex);
            }
            catch (NotSupportedException ex)
            {
                throw new NotSupportedException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorHttpRequest_NotSupportedException), ex);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(CultureInfo.CurrentCulture, Resources.ErrorHttpRequest_UnknownException, ex.Message));
            }
        }
        private string ReadHttpResponse()
        {
            string response = string.Empty;
            using (HttpWebResponse httpWebResp = (HttpWebResponse)webRequest.GetResponse())
            {
                // HttpWebRequest usually throws WebException for statuses of 400 and above, which
                // ReadResponse maps. This check handles such a status when a response is returned
                // instead.
                if (httpWebResp.StatusCode >= HttpStatusCode.BadRequest)
                {
                    var result = httpWebResp.StatusCode;
                    httpWebResp.Close();
                    throw new WebApiException((int)result, new Exception());
                }
                Stream httpResponseStream = httpWebResp.GetResponseStream();
                // The body is decoded as UTF-8 whatever charset the response declares.
                System.IO.StreamReader respStreamReader = new System.IO.StreamReader(httpResponseStream, System.Text.Encoding.UTF8);
                response = respStreamReader.ReadToEnd();
                respStreamReader.Close();
                httpResponseStream.Close();
                httpWebResp.Close();
            }
            return response;
        }

        private bool OnRemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Only drops the request reference and stops the finalizer from running.
        /// </summary>
        public void Dispose()
        {
            DeleteHttpRequest();
            GC.SuppressFinalize(this);
        }
    }
}
