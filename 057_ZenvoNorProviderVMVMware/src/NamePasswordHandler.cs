/*
 * An HTTP handler that sends the given name and password as credentials, keeps cookies, follows
 * redirects and converts the timeout from seconds to milliseconds.
 */
using System.Net.Http;
using System.Net;

namespace ZenvoNor.Provider.VM.VMware
{
    class NamePasswordHandler : WebRequestHandler
    {
        public NamePasswordHandler(string username, string password, int timeout) : base()
        {
            AllowAutoRedirect = true;
            Credentials = new NetworkCredential(username, password);
            CookieContainer = new CookieContainer();
            PreAuthenticate = true;
            ReadWriteTimeout = timeout * 1000;
        }
    }
}
