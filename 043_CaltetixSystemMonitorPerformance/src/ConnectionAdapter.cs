/*
 * Runs a logon to one monitoring server on a thread-pool thread while the caller waits with a time
 * limit. It then registers the proxy in the cache's server table only if the proxy reports
 * Connect. The worker signals a ManualResetEvent in its finally block whether the logon succeeded
 * or threw. Logon then reads the result from the proxy's ConnectionStatus.
 */
using System;
using System.Threading;
using AutoResetEvent = System.Threading.AutoResetEvent;
using Hashtable = System.Collections.Hashtable;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// ConnectionAdapter class.
    /// </summary>
    public class ConnectionAdapter
    {
        /// <summary>
        /// Configure data.
        /// </summary>
        private ConfigData config;

        /// <summary>
        /// Cache manager.
        /// </summary>
        private CacheManager cache;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ConnectionAdapter(ConfigData configure, CacheManager cache)
        {
            this.config = configure;
            this.cache = cache;
        }

        /// <summary>
        /// Connect server.
        /// </summary>
        /// <param name="server">Server name.</param>
        public void Logon(string server, string userName, string pwd, int port)
        {
            try
            {
                // A fresh proxy has null credentials, so Set does not take its unchanged-settings
                // shortcut and goes on to build the URI.
                SysmonServerProxy serverProxy = new SysmonServerProxy();

                //Set property.
                serverProxy.Set(userName, pwd, server, port);

                ManualResetEvent logonEvent = new ManualResetEvent(false);
               
                //Parameter set.
                APILogoninfo info = new APILogoninfo(serverProxy, logonEvent);
                
                ManualResetEvent[] logonEvents = new ManualResetEvent[] { logonEvent };
                
                ThreadPool.QueueUserWorkItem(new WaitCallback(ConnectManager), info);
                               
                // The wait is TimeOut minutes converted to milliseconds: TimeOut 3 gives 3 * 60 *
                // 1000 = 180000 ms. On timeout the worker is not stopped and the proxy is never
                // registered.
                if (!WaitHandle.WaitAll(logonEvents, this.config.TimeOut * 60 * 1000 , true))
                {
                    //After session time.
                    APILogger.Info.WriteLine("Timeout occurs when API is logoning.");
                    throw new TimeOutException(RmpfmAPI.ErrLogonTimeout);
                    
                }

                // ConnectManager swallows logon errors, so a failure shows up here only as a
                // status other than Connect.
                if (serverProxy.ConnectionStatus != RmConnectionStatus.Connect)
                {
                    string message = string.Format(RmpfmAPI.ErrLogonFail, serverProxy.Server);
                    throw new APIConnectionException(message);
                }

                // Replaces any proxy already stored under the same server name.
                this.cache.SysmonServersManager.AddServerProxy(serverProxy);
            }
            catch (System.Exception er)
            {
                APILogger.Error.WriteLine(er, "");

                throw;
            }
        }

        /// <summary>
        /// Connect Perfromance Sevice to logon.
        /// </summary>
        private void ConnectManager(Object stateInfo)
        {
            //For release ManualResetEvent.
            APILogoninfo mState = null;

            try
            {
                // Any other state object leaves mState null, so nothing is signalled and the
                // waiting Logon runs until its timeout.
                if ( stateInfo is APILogoninfo )
                {
                    mState = ( APILogoninfo ) stateInfo ;
                    mState.manager.Logon();
                }
            }
            catch ( System.Exception err )
            {
                APILogger.Error.WriteLine(err, "ConnectionAdapter.ConnectManager,Message:{0},Detail:{1}");
            }
            finally
            {
                //Release
                if (mState != null)
                {
                    mState.manualEvent.Set();
                }
            }
        }
    }
}
