/*
 * Handles the web application's lifecycle events. On start it configures log4net from a file named
 * in app settings and builds a Spring XML application context, kept in application state under
 * "AppContext". Requests and sessions are logged, and session end closes or aborts a WCF client
 * held in session. Errors are converted, pushed to the handler returned by GetInstance, then
 * drained and written to the client as a JSON array with status 500. Authenticated requests get a
 * principal whose roles come from the forms ticket.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using WebConsole.Serialize;
using WebConsole.Web.Util;

namespace ASP
{
    public partial class global_asax : System.Web.HttpApplication
    {
        /// <summary>
        /// Instance field, so each HttpApplication instance gets its own reference to the "WEBGUI"
        /// logger.
        /// </summary>
        private log4net.ILog logger = log4net.LogManager.GetLogger("WEBGUI");


        protected void Application_Start(object sender, EventArgs e)
        {
            // The setting is joined to the application base directory by plain concatenation, so
            // it holds a path relative to that directory.
            log4net.Config.XmlConfigurator.Configure(new System.IO.FileInfo(AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationManager.AppSettings["log4net-config-file"]));

            // Load spring context
            string springConfigFiles = ConfigurationManager.AppSettings["Configuration"].ToString();
            Spring.Context.IApplicationContext appCtx = new Spring.Context.Support.XmlApplicationContext(new string[] { springConfigFiles });
            // Kept in application state so code serving any request can look up the one shared
            // context under "AppContext".
            Application.Add("AppContext", appCtx);
        }

        protected void Application_End(object sender, EventArgs e)
        {
        }

        protected void Application_Error(object sender, EventArgs e)
        {
            Exception exception = Server.GetLastError();
            // Response.End raises this exception to stop a request, so it is not reported as an
            // error.
            if (exception is System.Threading.ThreadAbortException)
            {
                return;
            }

            if (exception is System.UnauthorizedAccessException)
            {
                // Unauthorized errors, such as those thrown for AJAX requests further down, log
                // the user out and return without writing a JSON body.
                LoginManager.TALTANORLogout();
                return;
            }

            TALTANORException taltanorEx;
            // A null last error still produces a default exception, so the client still receives
            // one JSON entry.
            if (exception == null)
            {
                taltanorEx = new TALTANORException();
            }
            else
            {
                taltanorEx = TALTANORUtility.ConvertToClientException(exception);
            }

            try
            {
                // Push adds to the collection that ExitTaltanorExceptionByJson drains, so anything
                // pushed earlier is sent along with this one.
                TALTANORExceptionHandler.GetInstance().Push(taltanorEx);
                Server.ClearError();
                // Response.End inside this call throws ThreadAbortException, which the next catch
                // rethrows so it is not mistaken for a failure.
                ExitTaltanorExceptionByJson();
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch
            {
                // Any other failure while reporting falls back to an empty 401 response.
                Response.StatusCode = 401;
                Server.ClearError();
                Response.Clear();
                Response.End();
                return;
            }
        }

        protected void Session_Start(object sender, EventArgs e)
        {
            logger.Info(string.Format("Session {0} Start", Session.SessionID));
        }

        protected void Session_End(object sender, EventArgs e)
        {
            //we are getting this from session rather than wcf config from Spring.
            //because session start was blocking outward access to the url
            UniversalConnectorServerClient sc = Session["WcfClient"] as UniversalConnectorServerClient;
            // Close is used while the channel is healthy; a faulted channel can only be aborted,
            // and Abort is also the fallback when Close throws.
            if (sc != null)
            {
                try
                {
                    if (sc.State != CommunicationState.Faulted)
                    {
                        sc.Close();
                    }
                    else
                    {
                        sc.Abort();
                    }
                }
                catch (Exception)
                {
                    sc.Abort();
                }
                finally
                {
                    sc = null;
                }
            }

            Session.Clear();

            logger.Info(string.Format("Session {0} End.", Session.SessionID));
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            logger.Debug(Request.Url + " Request start.");

        }

        protected void Application_EndRequest(object sender, EventArgs e)
        {
            logger.Debug(Request.Url + " Request end.");
        }

        /// <summary>
        /// Ext4 master/model expects exceptions to be in a json array, rather than not.
        /// </summary>
        protected void ExitTaltanorExceptionByJson()
        {
            //Fetch all messages.
            TALTANORException[] list = TALTANORExceptionHandler.GetInstance().ToArray();
            // Clearing after the copy keeps a later error from sending these entries again.
            TALTANORExceptionHandler.GetInstance().Clear();

            //Setup error.
            Response.StatusCode = 500;
            // The array is serialized even when it holds a single exception, giving the client the
            // JSON array it expects.
            string msg = JsonSerializer.GetInstance().ToJson(list);
            Response.Clear();
            Response.Write(msg);
            Response.End();
            return;
        }

        protected void Application_PreRequestHandlerExecute(object sender, EventArgs e)
        {

            try
            {
                // Tags later log lines on this thread with the session id; if the handler has no
                // session state, the NullReferenceException is swallowed.
                log4net.MDC.Set("session", HttpContext.Current.Session.SessionID);
            }
            catch (System.NullReferenceException) { }
        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {
            // Extract the forms authentication cookie
            string cookieName = FormsAuthentication.FormsCookieName;
            HttpCookie authCookie = Context.Request.Cookies[cookieName];

            if (null == authCookie)
            {
                // There is no authentication cookie.
                return;
            }

            FormsAuthenticationTicket authTicket = null;
            try
            {
                // Decrypt throws on malformed or tampered values; that case and a null result both
                // return, leaving Context.User unchanged.
                authTicket = FormsAuthentication.Decrypt(authCookie.Value);
            }
            catch
            {
                return;
            }

            // A ticket that decrypts is turned into roles by splitting UserData on '|', e.g.
            // "admin|viewer" gives two roles, while empty user data gives one empty role name.
            if (null == authTicket)
            {
                // Cookie failed to decrypt.
                return;
            }

            // When the ticket was created, the UserData property was assigned a
            // pipe delimited string of role names.
            string[] roles = authTicket.UserData.Split(new char[] { '|' });

            // Create an Identity object
            System.Web.Security.FormsIdentity id = new FormsIdentity(authTicket);

            // This principal will flow throughout the request.
            System.Security.Principal.GenericPrincipal principal = new System.Security.Principal.GenericPrincipal(id, roles);
            // Attach the new principal object to the current HttpContext object
            Context.User = principal;
        }

        public void FormsAuthentication_OnAuthenticate(Object sender, FormsAuthenticationEventArgs args)
        {
            // Only header names are checked: an x-prototype-version header, in any letter case,
            // marks the request as AJAX.
            string[] headerKeys = HttpContext.Current.Request.Headers.AllKeys;
            bool isAjax = false;
            //Length of headerKeys array can be different for other ajax calls like for favicon.ico too.
            for (int j = 0; j < headerKeys.Length; j++)
            {
                if ("x-prototype-version".Equals(headerKeys[j].ToLower())) { isAjax = true; }
            }

            if (FormsAuthentication.CookiesSupported == true)
            {
                if (isAjax) //Make it applicable only for AJAX based application.
                {
                    string vptlogin = VirtualPathUtility.ToAbsolute("~/Login.aspx");
                    // Calls with no referrer, or sent from the login page itself, are let through.
                    // For example, in a virtual directory "/app", a referrer path of
                    // "/APP/Login.aspx" matches "/app/Login.aspx".
                    if (HttpContext.Current.Request.UrlReferrer == null || vptlogin.ToLower().Equals(HttpContext.Current.Request.UrlReferrer.LocalPath.ToLower()))
                    {
                        return;
                    }
                    HttpCookie authCookie = Context.Request.Cookies[FormsAuthentication.FormsCookieName];
                    if (authCookie == null)
                    {
                        // A missing cookie or an expired ticket throws
                        // UnauthorizedAccessException, which Application_Error turns into a
                        // logout.
                        throw new System.UnauthorizedAccessException();
                    }
                    FormsAuthenticationTicket authTicket = FormsAuthentication.Decrypt(authCookie.Value);
                    if (authTicket.Expired)
                    {
                        throw new System.UnauthorizedAccessException();
                    }
                }
            }
        }
    }
}
