/*
 * Keeps one WCF connector client per ASP.NET session under the WcfClient key. The client is
 * created on first use and replaced once it has faulted, is closing or has closed. Replacement
 * requires the user to still be logged on, and it repeats the logon with the stored credentials on
 * the new client so that later calls run under the same account. DropFailedClient aborts the
 * session's client after transport, timeout or XML errors, and CreateWcfClient then sees it as
 * Closed and replaces it on the next call. Channel state changes are only written to the debug
 * log.
 */
using System;
using WebConsole.Web.Util;
using System.ServiceModel;
using log4net;
using System.Web.Configuration;

namespace WebConsole.Business
{
    public class WcfClientFactory
    {
        private static ILog logger = LogManager.GetLogger(typeof(WcfClientFactory).Name);

        public UniversalConnectorServerClient CreateWcfClient()
        {
            // The lock is on this factory instance, so it serializes only callers that share the
            // same factory.
            lock (this)
            {
                System.Web.SessionState.HttpSessionState session = System.Web.HttpContext.Current.Session;
                UniversalConnectorServerClient wcfClient = session["WcfClient"] as UniversalConnectorServerClient;

                if (wcfClient == null)
                {
                    wcfClient = NewWcfClient();

                    session["WcfClient"] = wcfClient;
                }
                else
                {
                    // Clients that are Created, Opening or Opened are reused; only Faulted,
                    // Closing and Closed ones are replaced.
                    if (wcfClient.State == CommunicationState.Faulted || wcfClient.State == CommunicationState.Closed
                        || wcfClient.State == CommunicationState.Closing)
                    {
                        Dispose(wcfClient);

                        // With no logon there are no credentials to repeat, so the caller gets
                        // UnauthorizedAccessException while the session still holds the disposed
                        // client.
                        if (!LoginManager.HasLogon)
                        {
                            throw new UnauthorizedAccessException();
                        }

                        wcfClient = NewWcfClient();
                        // The new client is stored before ReLogOn, so if the logon fails the
                        // session already holds it.
                        session["WcfClient"] = wcfClient;
                        ReLogOn();
                    }
                }

                return wcfClient;
            }
        }

        /// <summary>
        /// Drops the session's client after a call that failed without the connector's answer (a fault is one):
        /// a reply still to come, or strings of the binary session the client never got, would leave it out of
        /// step with the connector. Aborted (Closed), it is replaced and logged on again by CreateWcfClient, as
        /// the sign-in drops its client on a CommunicationException.
        /// </summary>
        public static void DropFailedClient(Exception exception)
        {
            // TimeoutException and XmlException do not derive from CommunicationException, so they
            // are listed separately.
            if ((exception is CommunicationException && !(exception is FaultException)) || exception is TimeoutException || exception is System.Xml.XmlException)
            {
                // Outside a request, or without a session, there is no client to drop and nothing
                // happens.
                System.Web.SessionState.HttpSessionState session = System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Session;
                UniversalConnectorServerClient wcfClient = session == null ? null : session["WcfClient"] as UniversalConnectorServerClient;
                if (wcfClient != null)
                {
                    wcfClient.Abort();
                }
            }
        }

        private void Dispose(UniversalConnectorServerClient wcfClient)
        {
            try
            {
                // Close on a faulted channel throws, so a faulted client is aborted, and a Close
                // that throws also falls back to Abort.
                if (wcfClient.State != CommunicationState.Faulted)
                {
                    wcfClient.Close();
                }
                else
                {
                    wcfClient.Abort();
                }
            }
            catch (Exception)
            {
                wcfClient.Abort();
            }
            finally
            {
                wcfClient = null;
            }
        }

        private UniversalConnectorServerClient NewWcfClient()
        {
            logger.Debug("Wcf Client Creating.");

            UniversalConnectorServerClient wcfClient = new UniversalConnectorServerClient();
            // These handlers only write to the log, and they keep this factory referenced for as
            // long as the client lives.
            wcfClient.InnerChannel.Opening += new EventHandler(InnerChannel_Opening);
            wcfClient.InnerChannel.Opened += new EventHandler(InnerChannel_Opened);
            wcfClient.InnerChannel.Faulted += new EventHandler(InnerChannel_Faulted);
            wcfClient.InnerChannel.Closing += new EventHandler(InnerChannel_Closing);
            wcfClient.InnerChannel.Closed += new EventHandler(InnerChannel_Closed);

            return wcfClient;
        }

        private void InnerChannel_Opening(object sender, EventArgs e)
        {
            logger.Debug("Wcf Client Opening.");
        }

        private void InnerChannel_Opened(object sender, EventArgs e)
        {
            logger.Debug("Wcf Client Opened.");
        }

        private void InnerChannel_Faulted(object sender, EventArgs e)
        {
            logger.Debug("Wcf Client Faulted.");
        }

        private void InnerChannel_Closing(object sender, EventArgs e)
        {
            logger.Debug("Wcf Client Closing.");
        }

        private void InnerChannel_Closed(object sender, EventArgs e)
        {
            logger.Debug("Wcf Client Closed.");
        }

        private void ReLogOn()
        {
            try
            {
                string userName = LoginManager.UserCredential.UserName;
                string password = LoginManager.UserCredential.Password;

                IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
                // The account type returned by the logon replaces the one stored in LoginManager.
                ZenvoNor.UserAccountType userType = userManager.LogOn(userName, password, LoginManager.ClientInfomation);
                LoginManager.UserAccountType = userType;
            }
            catch (CommunicationException)
            {
                throw;
            }
            catch
            {
                throw new UnauthorizedAccessException();
            }
        }
    }
}
