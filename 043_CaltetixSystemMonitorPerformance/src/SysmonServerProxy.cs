/*
 * Holds one monitoring server's address and credentials, builds a TCP remoting URI from them, and
 * tracks ConnectionStatus through Set, Logon and Logout. Set must run before Logon, because Logon
 * reaches the server through ServiceUri and sends the stored user name and password. Each use of
 * RemoteService calls Activator.GetObject anew, and every remote interface getter goes through it.
 * Status changes during logon and logout happen under a lock on the instance.
 */
using System;
using System.Security;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Messaging;
using ZenvoNor;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// Proxy to connect server service of system monitor.
    /// </summary>
    public class SysmonServerProxy
    {
        #region Fields

        /// <summary>
        /// Server name.
        /// </summary>
        public string Server;

        /// <summary>
        /// Port No.
        /// </summary>
        public int Port;

        /// <summary>
        /// ServiceUri.
        /// </summary>
        public string ServiceUri;

        /// <summary>
        /// UserName.
        /// </summary>
        public string UserName;

        /// <summary>
        /// PassWord.
        /// </summary>
        public string PassWord;

        /// <summary>
        /// Remote Service
        /// </summary>
        private RemoteServerServiceInterface RemoteService
        {
            get
            {
                RemoteServerServiceInterface remoteService = null;

                try
                {
                    // Any failure here is logged at Info level and replaced by an
                    // APIConnectionException carrying ErrDisconnectService, so the original
                    // exception type does not reach the caller.
                    remoteService = (RemoteServerServiceInterface)Activator.GetObject(typeof(RemoteServerServiceInterface), ServiceUri);
                }
                catch (Exception err)
                {
                    APILogger.Info.WriteLine("fail to get remote object with error:" + err.Message);

                    throw new APIConnectionException(RmpfmAPI.ErrDisconnectService);
                }

                // A null proxy is reported the same way as a failed call.
                if (remoteService == null)
                {
                    throw new APIConnectionException(RmpfmAPI.ErrDisconnectService);
                }

                return remoteService;
            }
        }

        /// <summary>
        /// Connection Status.
        /// </summary>
        public RmConnectionStatus ConnectionStatus;

        #endregion

        #region Methods

        /// <summary>
        /// Check input prameters.
        /// </summary>
        /// <param name="userName">UserName.</param>
        /// <param name="passWord">PassWord.</param>
        /// <param name="server">Server.</param>
        /// <param name="port">port.</param>
        private static void Check(string userName, string passWord, string server, int port)
        {
            // Each string is checked against a limit of 256 along with its resource display name;
            // the password passes false as the last argument, where the others pass true.
            RmString.Check(userName, RmpfmAPI.UserName, 256, true);
            RmString.Check(passWord, RmpfmAPI.Password, 256, false);
            RmString.Check(server, RmpfmAPI.HostName, 256, true);

            // Valid ports run from 1 to 65535; 0 or 65536 throws ArgumentException with
            // ErrIllegalPortNo.
            if (port <= 0 || port > ushort.MaxValue)
            {
                throw new ArgumentException(RmpfmAPI.ErrIllegalPortNo);
            }
        }

        /// <summary>
        /// Set deatil logon infomation.
        /// </summary>
        /// <param name="userName">UserName.</param>
        /// <param name="passWord">PassWord.</param>
        /// <param name="server">Host name.</param>
        /// <param name="port">port no.</param>
        public void Set(string userName, string passWord, string server, int port)
        {
            // Validation comes first, so bad arguments throw before any field changes.
            Check(userName, passWord, server, port);

            // Identical settings leave the status and URI untouched.
            if (userName.Equals(UserName) && passWord.Equals(PassWord)
                && server.Equals(Server) && port == Port)
            {
                return;
            }

            // While a logon is in progress or connected, new settings are silently ignored and the
            // old fields stay.
            if (ConnectionStatus == RmConnectionStatus.Trying ||
                ConnectionStatus == RmConnectionStatus.Connect)
            {
                return;
            }

            Server = server;
            Port = port;
            UserName = userName;
            PassWord = passWord;

            ServiceUri = "tcp://" + Server + ":" + Port.ToString() + "/SystemMonitorPerformance/Service";
            // Resetting the status lets the next Logon get past its guard.
            ConnectionStatus = RmConnectionStatus.NotConnested;
        }

        /// <summary>
        /// Logon.
        /// </summary>
        public void Logon()
        {
            APILogger.Info.WriteTrace("ConnectionAdapter.Logon", true);

            // The guard keeps a second logon from starting on the same proxy; it reads the status
            // without taking the lock.
            if (ConnectionStatus == RmConnectionStatus.Trying ||
                ConnectionStatus == RmConnectionStatus.Connect)
            {
                return;
            }

            try
            {
                //コンテキスト情報のリセット
                CallContext.FreeNamedDataSlot("action");
                // Clears the "action" and "Job" call-context slots on this thread before the
                // remote call; a failure is only logged, and the logon goes on.
                CallContext.FreeNamedDataSlot("Job");
            }
            catch (System.Exception err)
            {
                APILogger.Error.WriteLine(err, "Logon CallContext.FreeNamedDataSlot");
            }

            try
            {
                lock (this)
                {
                    // Trying is set before the remote call, so Set and Logon calls made meanwhile
                    // see it and return early.
                    ConnectionStatus = RmConnectionStatus.Trying;
                    byte[] userName = Cryptography.EncodeCryptoString(UserName);
                    byte[] password = Cryptography.EncodeCryptoString(PassWord);

                    APILogger.Info.WriteTrace(string.Format("RemoteServerServiceInterface.Logon(Server:{0})", Server), true);

                    // The remote Logon result decides the status: false gives ConnetedFail and
                    // true gives Connect. Credentials are sent as byte arrays from
                    // Cryptography.EncodeCryptoString.
                    if (!this.RemoteService.Logon(userName, password))
                    {
                        ConnectionStatus = RmConnectionStatus.ConnetedFail;
                    }
                    else
                    {
                        ConnectionStatus = RmConnectionStatus.Connect;
                    }
                    APILogger.Info.WriteTrace(string.Format("RemoteServerServiceInterface.Logon(Result:{0})", this.ConnectionStatus), false);
                }

            }
            catch (Exception err)
            {
                // Every exception, including the APIConnectionException from RemoteService, ends
                // as ConnetedFail and is not rethrown; callers read ConnectionStatus instead.
                lock(this)
                {
                    ConnectionStatus = RmConnectionStatus.ConnetedFail;
                    APILogger.Error.WriteLine(err, "ConnectionAdapter.Logon,Message:{0},Detail:{1}");
                }    
            }
            finally
            {
                APILogger.Info.WriteTrace("ConnectionAdapter.Logon", false);
            }
        }

        /// <summary>
        /// Logout.
        /// </summary>
        public void Logout()
        {
            try
            {
                // Only a Connect status triggers the remote Logout call.
                if (ConnectionStatus == RmConnectionStatus.Connect)
                {
                    byte[] userName;
                    lock (this)
                    {
                        userName = Cryptography.EncodeCryptoString(UserName);

                        ConnectionStatus = RmConnectionStatus.Disconnested;
                        this.RemoteService.Logout(userName);
                    }
                }
            }
            finally
            {
                // Whether the remote logout ran, was skipped or threw, the proxy ends as
                // NotConnested, while any exception still propagates to the caller.
                lock (this)
                {
                    ConnectionStatus = RmConnectionStatus.NotConnested;
                }
            }
        }

        /// <summary>
        /// Get IResourceManager object for calling remote service.
        /// </summary>
        /// <returns>Resource manager interface object.</returns>
        public ResourceManagerInterface GetResource()
        {
            return RemoteService.GetResources();
        }

        /// <summary>
        /// Get IPerformanceStateManager object for calling remote service.
        /// </summary>
        /// <returns>PerformanceStateManager manager interface object.</returns>
        public PerformanceStateManagerInterface GetStateManager()
        {
            // Each getter fetches the remote service again; this one also passes this proxy's
            // server name.
            return RemoteService.GetPerformanceStateManager(this.Server);
        }

        /// <summary>
        /// Get IPerformanceSetting object for calling remote service.
        /// </summary>
        /// <returns>PerformanceSetting manager interface object.</returns>
        public PerformanceSettingInterface GetPerformanceSetting()
        {
            return RemoteService.GetPerformanceSetting();
        }
        #endregion
    }
}
