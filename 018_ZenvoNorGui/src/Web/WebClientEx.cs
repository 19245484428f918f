/*
 * Adds a per-instance CookieContainer to WebClient and attaches it to each HTTP request. Cookies
 * set by one response are therefore sent on later requests from the same client.
 */
using System;
using System.Net;

namespace ZenvoNor.Gui.Web
{
    /// <summary>
    /// クッキーサポートが追加された WebClient です。
    /// </summary>
    public class WebClientEx : WebClient
    {
        public CookieContainer CookieJar { get; private set; }

        public WebClientEx()
        {
            CookieJar = new CookieContainer();
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest webRequest = base.GetWebRequest(address);
            // Requests that are not HTTP, such as file URIs, get no cookies.
            if (webRequest is HttpWebRequest)
                ((HttpWebRequest)webRequest).CookieContainer = CookieJar;

            return webRequest;
        }
    }
}
