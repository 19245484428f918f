/*
 * Extends the XenAPI session with a cached validity check. A session that passed a check within
 * the configured survival time is taken as valid; otherwise a Pool.get_all call is made as a
 * probe, with a bounded number of attempts. Both the probe and logout can be serialized on a lock
 * object supplied by the caller, so other code holding the same lock cannot run at the same time
 * as them.
 */
using System;
using XenAPI;
using CookComputing.XmlRpc;
using System.Net;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// Class of extended XenAPI.Session
    /// </summary>
    public class XenSession : XenAPI.Session
    {
        /// <summary>
        /// Logger of ERROR level.
        /// </summary>
        internal static Logger Error
        {
            get { return Logger.Error; }
        }

        /// <summary>
        /// Logger of WARNING level.
        /// </summary>
        internal static Logger Warning
        {
            get { return Logger.Warning; }
        }

        /// <summary>
        /// Logger of INFO level.
        /// </summary>
        internal static Logger Info
        {
            get { return Logger.Info; }
        }

        /// <summary>
        /// Logger of DEBUG level.
        /// </summary>
        internal static Logger Debug
        {
            get { return Logger.Debug; }
        }

        /// <summary>
        /// Logger of TRACE level.
        /// </summary>
        internal static Logger Trace
        {
            get { return Logger.TraceAll; }
        }

        /// <summary>
        /// Time of the last successful probe, or of construction. It is compared with survival,
        /// which is a number of seconds read from settings.
        /// </summary>
        private DateTime lastValidates;
        private double survival;

        /// <summary>
        /// Number of probe attempts IsValid makes; it stays 3 when the constructor is given zero or
        /// a negative count.
        /// </summary>
        private int retryFrequency=3;
        /// <summary>
        /// Default instance constructor.
        /// </summary>
        /// <param name="timeout">timeout[ms]</param>
        /// <param name="host">host</param>
        /// <param name="port">port</param>
        public XenSession(int timeout, string host, int port,int isValidRetry)
            : base(timeout, host, port)
        {
            // When proxies are disabled in settings, the session's proxy is replaced by a WebProxy
            // with no address, so requests are not routed through a default proxy.
            if (!Settings.Default.UseProxy)
            {
                this.proxy.Proxy = new WebProxy();
            }
            
            // Counting construction as a validation means IsValid returns true without a server
            // call during the first survival period.
            lastValidates = DateTime.Now;
            survival      = Settings.Default.SessionSurvivalTime;
            if (isValidRetry > 0)
            {
                retryFrequency = isValidRetry;
            }
        }

        /// <summary>
        /// Check if session is valid.
        /// </summary>
        /// <returns>
        /// truw if session is valid, otherwise false.
        /// </returns>
        public bool IsValid(object CancelLock)
        {
            Trace.Log("start.");

            // For example, with a survival of 60 and a last check 45 s ago, IsValid returns true
            // with no request; at 75 s the probe runs.
            TimeSpan elapsed = DateTime.Now - lastValidates;
            if (elapsed.TotalSeconds < survival)
            {
                Trace.Log(string.Format("session is in survival time. ({0}/{1})", elapsed.TotalSeconds, survival) );
                return true;
            }

            bool sessionCheckResult = false;
            for (int i = 0; i < retryFrequency; i++)
            {
                try
                {
                    // The result of Pool.get_all is discarded. Success alone marks the session
                    // valid and restarts the survival period.
                    if (CancelLock == null)
                    {
                        Pool.get_all(this);
                    }
                    else
                    {
                        lock (CancelLock)
                        {
                            Pool.get_all(this);
                        }
                    }

                    Trace.Log("session is still valid.");
                    lastValidates = DateTime.Now;
                    sessionCheckResult = true;
                    break;
                }
                catch (Failure)
                {
                }
                catch (WebException)
                {
                }
                catch (XmlRpcException)
                {
                }

                // Failure, WebException and XmlRpcException are swallowed so the next attempt
                // runs; any other exception leaves IsValid at once.
                if (i < retryFrequency)
                {
                    Debug.Log("session check is retried.");
                }
            }

            if (!sessionCheckResult)
            {
                Debug.Log("session is already invalid.");
            }
            return sessionCheckResult;
        }

        public void logout(object cancelLock)
        {
            if (cancelLock == null)
            {
                // Without a lock object, the base logout runs directly; with one, it waits for any
                // IsValid probe holding the same lock.
                base.logout();
                return;
            }

            lock (cancelLock)
            {
                base.logout();
            }
        }
    }
}
