/*
 * Keeps one shared pool of logged-in XenAPI sessions, keyed by manager address plus user id, and
 * also builds one-off sessions that never enter the pool. GetSession looks up or creates the
 * pooled session under a lock on the pool, then checks it with IsValid; if the check fails, it
 * releases the session and recreates it. Recreation may first switch the pool master through
 * DaoUtility.ChangeXenManager, which ends the call with an OperationException. Every login derives
 * its address through CreateUri and applies the timeouts that the constructor read from the
 * registry. LoginSlaveServer tries the master's credentials first, then the machine's stored host
 * credentials, and copies working ones back onto the master.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using CookComputing.XmlRpc;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// Singleton: the constructor is private, and callers reach the one object through Instance, so
    /// every caller shares the same pool and timeout settings.
    /// </summary>
    public class SessionManager
    {
        /// <summary>
        /// Registry value names read once in the constructor; when a value is absent, the field
        /// default given alongside it is used.
        /// </summary>
        private const string KEY_XENAPI_TIMEOUT = "XenAPITimeout";
        private const string KEY_XENAPI_LOGIN_TIMEOUT = "XenAPILoginTimeout";
        private const string KEY_ISVALID_RETRY = "IsValidRetry";

        /// <summary>
        /// セッションプール
        /// </summary>
        private Dictionary<string, XenSession> pool;

        /// <summary>
        /// logger
        /// </summary>
        internal static Logger Error { get { return Logger.Error; } }
        internal static Logger Warning { get { return Logger.Warning; } }
        internal static Logger Info { get { return Logger.Info; } }
        internal static Logger Debug { get { return Logger.Debug; } }
        /// <summary>
        /// Trace writes to Logger.TraceAll and carries the start/end messages of every method here.
        /// </summary>
        internal static Logger Trace { get { return Logger.TraceAll; } }

        /// <summary>
        /// API要求のタイムアウト時間
        /// </summary>
        private int XenAPITimeout = 120;

        /// <summary>
        /// ログイン処理のタイムアウト時間
        /// </summary>
        private int XenAPILoginTimeout = 60;

        /// <summary>
        /// 有効チェック不正時のリトライ回数
        /// </summary>
        private int IsValidRetry = 3;

        /// <summary>
        /// private constructor
        /// </summary>
        private SessionManager()
        {
            // Pool of managed sessions keyed by CreateKey output; every read and write of it
            // happens inside lock (pool).
            pool = new Dictionary<string, XenSession>();

            // API request timeout in seconds; SetXenAPITimeout later multiplies it by 1000 for the
            // proxy.
            XenAPITimeout = (int)XenOperation.registry.GetRegistryValue(KEY_XENAPI_TIMEOUT, 120);
            // Clamped to at least 20, the same floor SetXenAPITimeout enforces, so the stored
            // value is always applied: a registry value of 5 becomes 20, while 300 stays 300.
            XenAPITimeout = XenAPITimeout < 20 ? 20 : XenAPITimeout;

            XenAPILoginTimeout = (int)XenOperation.registry.GetRegistryValue(KEY_XENAPI_LOGIN_TIMEOUT, 60);
            // Login timeout in seconds, also floored at 20; CreateSession and
            // CreateUnManagedLocalSession pass it times 1000 to the session constructor, so 60
            // becomes 60000.
            XenAPILoginTimeout = XenAPILoginTimeout < 20 ? 20 : XenAPILoginTimeout;

            IsValidRetry = (int)XenOperation.registry.GetRegistryValue(KEY_ISVALID_RETRY, 3);
            // Retry count handed to each XenSession; zero or negative values become 1, so a
            // registry value of 0 or -2 still allows one attempt.
            IsValidRetry = IsValidRetry > 0 ? IsValidRetry : 1;
        }

        /// <summary>
        /// Instance
        /// </summary>
        private static SessionManager instance = new SessionManager();
        /// <summary>
        /// The instance is built when the type initializes, so the registry is read once per
        /// process and later registry changes are not picked up.
        /// </summary>
        public static SessionManager Instance //プロパティ
        {
            get { return instance; }
        }

        /// <summary>
        /// create and get session.
        /// </summary>
        public XenSession GetSession(Model.Manager manager, object cancelLock)
        {
            // Same as the three-argument overload with UpdateModel set to true, so the manager's
            // stored connection status is kept in step.
            return GetSession(manager, true, cancelLock);
        }

        /// <summary>
        /// create and get session.
        /// </summary>
        public XenSession GetSession(Model.Manager manager, bool UpdateModel, object cancelLock)
        {
            Trace.Log("start.");

            // Stays null only if an exception leaves the method, because both catch blocks
            // rethrow.
            XenSession retSession = null;
            try
            {
                // create session
                String key = CreateKey(CreateUri(manager), manager.UserId);
                // The key is the manager's URI with the user id in its user-name part, so one host
                // logged into by two users gets two pool entries; CreateUri may also write a
                // corrected PortNo back to the manager.
                lock (pool)
                {
                    // CreateManagedSession takes lock (pool) again; C# monitors are re-entrant on
                    // the same thread, so this nested lock does not deadlock, but other GetSession
                    // and ReleaseSession callers wait while the login runs.
                    if (!pool.ContainsKey(key))
                    {
                        CreateManagedSession(manager, cancelLock, false);
                    }

                    // On the first-creation path the key is unchanged, because
                    // CreateManagedSession recomputes it from the same manager fields.
                    pool.TryGetValue(key, out retSession);
                }

                // The validity check runs outside the pool lock, so a slow check on one manager
                // does not hold up lookups for others.
                if (!retSession.IsValid(cancelLock))
                {
                    // 有効チェック不正
                    ReleaseSession(manager, retSession);

                    // Recreation passes IsValidFailed=true, which lets CreateManagedSession switch
                    // the pool master; an OperationException from that switch is not caught below,
                    // so the connection status is left untouched in that case.
                    lock (pool)
                    {
                        // Create session
                        CreateManagedSession(manager, cancelLock, true);

                        pool.TryGetValue(key, out retSession);
                    }
                }

                // Status writes happen only on a change of state: an already Connected manager
                // causes no DAO call, so repeated GetSession calls stay cheap.
                if (UpdateModel)
                {
                    if (manager.ConnectionStatus != ConnectionStatus.Connected)
                    {
                        // ログイン可能
                        DaoUtility.UpdateManagerConnectionStatus(manager, ConnectionStatus.Connected, true);
                        // Runs only on the transition to Connected, resetting the manager's
                        // machines through XenPowerOperation.UpdateMachineStatus with Off and
                        // Disable.
                        XenPowerOperation.UpdateMachineStatus(manager, PowerStatus.Off, OperatingSystemStatus.Disable);
                    }
                }
            }
            catch (CertificationException)
            {
                // An authentication failure marks the manager Disconnected once, then the bare
                // throw rethrows the original exception with its stack intact.
                if (UpdateModel)
                {
                    if (manager.ConnectionStatus != ConnectionStatus.Disconnected)
                    {
                        // ログイン不可
                        DaoUtility.UpdateManagerConnectionStatus(manager, ConnectionStatus.Disconnected, true);
                    }
                }
                throw;
            }
            catch (ConnectionException)
            {
                // A connection failure is handled the same way as an authentication failure; all
                // other exception types pass through without a status change.
                if (UpdateModel)
                {
                    if (manager.ConnectionStatus != ConnectionStatus.Disconnected)
                    {
                        // ログイン不可
                        DaoUtility.UpdateManagerConnectionStatus(manager, ConnectionStatus.Disconnected, true);
                    }
                }
                throw;
            }

            Trace.Log("end.");

            return retSession;
        }

        /// <summary>
        /// release session.
        /// </summary>
        public void ReleaseSession(Model.Manager manager, Session session = null)
        {
            Trace.Log("start.");

            // Computed the same way as in GetSession, so a release finds the entry that GetSession
            // stored for the same manager and user.
            var key = CreateKey(CreateUri(manager), manager.UserId);

            lock (pool)
            {
                // A non-null session is released through XenApiFactory before the pool is checked,
                // so it is released even when the pool no longer holds it.
                if (session != null)
                {
                    XenApiFactory.Releace(session);
                }
                if (pool.ContainsKey(key))
                {
                    // Guards a stale handle: if thread A's invalid session was already replaced in
                    // the pool by thread B's new one, A's release leaves B's entry in place.
                    if (session != null && !ReferenceEquals(session, pool[key]))
                    {
                        // If another session was already created, don't delete it.
                        Trace.Log("end. session was already re-created.");
                        return;
                    }
                    // With session null, the pooled entry is only removed from the dictionary;
                    // XenApiFactory.Releace is not called for it here.
                    pool.Remove(key);
                    Trace.Log("session was released.");
                }
            }

            Trace.Log("end.");
        }

        /// <summary>
        /// create session.
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <exception cref="Provider.CertificationException">invalid userId or password was specified</exception>
        /// <exception cref="Provider.ConnectionException">connettion was impossible</exception>
        /// <exception cref="Provider.OperationException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="InternalException">Login failed</exception>
        private void CreateManagedSession(Model.Manager manager, object cancelLock, Boolean IsValidFailed)
        {
            Trace.Log("start.");

            Uri uri;
            string key;

            lock (pool)
            {
                // Only GetSession's recovery path passes true; a first-time creation never
                // switches the pool master.
                if (IsValidFailed)
                {
                    // スレーブとの通信失敗ならば、プールマスターを切り替え
                    if (DaoUtility.ChangeXenManager(manager))
                    {
                        // After a switch, no session is stored, and the exception propagates out
                        // of GetSession to its caller.
                        throw new Provider.OperationException(Resources.XEN_EXCUTED_POOLMASTER_SWITCH_OPERATION);
                    }
                }
                // update key
                uri = CreateUri(manager);
                // Recomputed from the manager as it stands now, after any switch, rather than
                // reusing the caller's key.
                key = CreateKey(uri, manager.UserId);

                // create session
                pool[key] = CreateSession(manager, cancelLock);
            }

            Trace.Log("end.");
        }

        /// <summary>
        /// create session.
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <exception cref="Provider.CertificationException">invalid userId or password was specified</exception>
        /// <exception cref="Provider.ConnectionException">connettion was impossible</exception>
        /// <exception cref="Provider.OperationException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="InternalException">Login failed</exception>
        private XenSession CreateSession(Model.Manager manager, object cancelLock)
        {
            Trace.Log("start.");

            // create "all trusted" callback because XenServer's certificate is not trusted in default
            ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;

            // check argments
            Uri uri = CreateUri(manager);
            // Both a host and a user id are required; the ArgumentException below is not one that
            // GetSession catches, so it causes no status update.
            if (String.IsNullOrEmpty(uri.Host) || String.IsNullOrEmpty(manager.UserId))
            {
                throw new ArgumentException(Resources.XEN_HOST_PARAMATER_INVALID);
            }

            //create XenSession object
            XenSession session = new XenSession(XenAPILoginTimeout * 1000, uri.Host, uri.Port, IsValidRetry);

            // log on
            try
            {
                // decode password
                String password = Encoding.Decode(manager.Password);

                // login api
                if (cancelLock == null)
                {
                    // With no cancelLock, the login runs unguarded; otherwise it runs while
                    // holding cancelLock, so other code locking the same object waits until the
                    // login returns.
                    session.login_with_password(manager.UserId, password);
                }
                else
                {
                    lock (cancelLock)
                    {
                        session.login_with_password(manager.UserId, password);
                    }
                }

                //get port nummber
                manager.PortNo = uri.Port;
            }
            catch (Failure e)
            {
                // login failed
                ErrorCode ec = XenApiUtilities.GetErrorCode(e);
                // The XenAPI failure text is suffixed with the URI, so the log line names the
                // server that refused.
                string message = XenApiUtilities.CreateErrorMessage(e);
                message = string.Format("{0} {1}", message, uri);
                Error.Log(message);
                // Only SESSION_AUTHENTICATION_FAILED maps to CertificationException; every other
                // XenAPI error code becomes ConnectionException, which decides which catch block
                // the callers use.
                if (ec == ErrorCode.SESSION_AUTHENTICATION_FAILED)
                {
                    throw new Provider.CertificationException(message, e);
                }
                else
                {
                    throw new Provider.ConnectionException(message, e);
                }
            }
            catch (WebException e)
            {
                // connection failed
                string message = string.Format("{0} {1}", Resources.XEN_LOG_CONNECTION_ERROR_SERVER, uri);
                // Transport-level failures are wrapped as ConnectionException so that callers
                // handle only the provider exception types.
                Error.Log(message);
                throw new Provider.ConnectionException(message, e);
            }
            catch (XmlRpcException e)
            {
                // connection failed
                string message = string.Format("{0} {1}", Resources.XMLRPC_UNMARSHAL_FAILED, uri);
                Error.Log(message);
                // An XML-RPC unmarshalling failure is also reported as ConnectionException, with
                // the URI appended to the message.
                throw new Provider.ConnectionException(message, e);
            }

            // Swaps the login timeout for the API timeout, e.g. 60000 ms during login becomes
            // 120000 ms for later calls.
            SetXenAPITimeout(session, XenAPITimeout);
            // return session
            return session;
        }

        /// <summary>
        /// create session.
        /// </summary>
        /// <exception cref="Provider.CertificationException">invalid userId or password was specified</exception>
        /// <exception cref="Provider.ConnectionException">connettion was impossible</exception>
        /// <exception cref="Provider.OperationException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="InternalException">Login failed</exception>
        public XenSession CreateUnManagedSession(Model.Manager manager, object cancelLock)
        {
            // Defaults UpdateModel to true, like the short GetSession overload.
            return CreateUnManagedSession(manager, true, cancelLock);
        }

        /// <summary>
        /// create session.
        /// </summary>
        /// <exception cref="Provider.CertificationException">invalid userId or password was specified</exception>
        /// <exception cref="Provider.ConnectionException">connettion was impossible</exception>
        /// <exception cref="Provider.OperationException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="InternalException">Login failed</exception>
        public XenSession CreateUnManagedSession(Model.Manager manager, Boolean UpdateModel, object cancelLock)
        {
            Trace.Log("start.");

            XenSession retSession = null;
            try
            {
                // The new session is not stored in the pool, and nothing here keeps a reference to
                // it; releasing it is up to the caller.
                retSession = CreateSession(manager, cancelLock);
                if (UpdateModel)
                {
                    if (manager.ConnectionStatus != ConnectionStatus.Connected)
                    {
                        // ログイン可能
                        DaoUtility.UpdateManagerConnectionStatus(manager, ConnectionStatus.Connected, true);
                        XenPowerOperation.UpdateMachineStatus(manager, PowerStatus.Off, OperatingSystemStatus.Disable);
                    }
                }
            }
            catch (CertificationException)
            {
                if (UpdateModel)
                {
                    if (manager.ConnectionStatus != ConnectionStatus.Disconnected)
                    {
                        // ログイン不可
                        DaoUtility.UpdateManagerConnectionStatus(manager, ConnectionStatus.Disconnected, true);
                    }
                }
                throw;
            }
            catch (ConnectionException)
            {
                if (UpdateModel)
                {
                    if (manager.ConnectionStatus != ConnectionStatus.Disconnected)
                    {
                        // ログイン不可
                        DaoUtility.UpdateManagerConnectionStatus(manager, ConnectionStatus.Disconnected, true);
                    }
                }
                throw;
            }

            Trace.Log("end.");

            return retSession;
        }

        /// <summary>
        /// create session.
        /// </summary>
        /// <exception cref="Provider.CertificationException">invalid userId or password was specified</exception>
        /// <exception cref="Provider.ConnectionException">connettion was impossible</exception>
        /// <exception cref="Provider.OperationException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="InternalException">Login failed</exception>
        public XenLocalSession CreateUnManagedLocalSession(Model.Manager manager, object cancelLock)
        {
            return CreateUnManagedLocalSession(manager, true, cancelLock);
        }

        /// <summary>
        /// create session.
        /// </summary>
        /// <exception cref="Provider.CertificationException">invalid userId or password was specified</exception>
        /// <exception cref="Provider.ConnectionException">connettion was impossible</exception>
        /// <exception cref="Provider.OperationException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="InternalException">Login failed</exception>
        public XenLocalSession CreateUnManagedLocalSession(Model.Manager manager, Boolean UpdateModel, object cancelLock)
        {
            // Builds a session that logs in with slave_local_login_with_password, bypassing the
            // pool the same way CreateUnManagedSession does.
            Trace.Log("start.");

            // create "all trusted" callback because XenServer's certificate is not trusted in default
            ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;

            // check argments
            Uri uri = CreateUri(manager);
            if (String.IsNullOrEmpty(uri.Host) || String.IsNullOrEmpty(manager.UserId))
            {
                throw new ArgumentException(Resources.XEN_HOST_PARAMATER_INVALID);
            }

            //create XenSession object
            XenLocalSession session = new XenLocalSession(XenAPILoginTimeout * 1000, uri.Host, uri.Port, cancelLock);

            // log on
            try
            {
                // decode password
                String password = Encoding.Decode(manager.Password);

                // login api
                session.slave_local_login_with_password(manager.UserId, password);

                //get port nummber
                manager.PortNo = uri.Port;

                // The status update sits inside the try here, so an exception it throws reaches
                // the catch blocks below.
                if (UpdateModel)
                {
                    if (manager.ConnectionStatus != ConnectionStatus.Connected)
                    {
                        // ログイン可能
                        DaoUtility.UpdateManagerConnectionStatus(manager, ConnectionStatus.Connected, true);
                        XenPowerOperation.UpdateMachineStatus(manager, PowerStatus.Off, OperatingSystemStatus.Disable);
                    }
                }
            }
            catch (CertificationException)
            {
                if (UpdateModel)
                {
                    if (manager.ConnectionStatus != ConnectionStatus.Disconnected)
                    {
                        // ログイン不可
                        DaoUtility.UpdateManagerConnectionStatus(manager, ConnectionStatus.Disconnected, true);
                    }
                }
                throw;
            }
            catch (WebException e)
            {
                // Marks the manager Disconnected before wrapping the transport error, mirroring
                // what CreateUnManagedSession gets from CreateSession's wrapping.
                if (UpdateModel)
                {
                    if (manager.ConnectionStatus != ConnectionStatus.Disconnected)
                    {
                        // ログイン不可
                        DaoUtility.UpdateManagerConnectionStatus(manager, ConnectionStatus.Disconnected, true);
                    }
                }
                // connection failed
                string message = string.Format("{0} {1}", Resources.XEN_LOG_CONNECTION_ERROR_SERVER, uri);
                Error.Log(message);
                throw new Provider.ConnectionException(message, e);
            }
            catch (XmlRpcException e)
            {
                // An XML-RPC failure is handled the same way: status update first, then a wrapped
                // ConnectionException with the URI.
                if (UpdateModel)
                {
                    if (manager.ConnectionStatus != ConnectionStatus.Disconnected)
                    {
                        // ログイン不可
                       DaoUtility.UpdateManagerConnectionStatus(manager, ConnectionStatus.Disconnected, true);
                    }
                }
                // connection failed
                string message = string.Format("{0} {1}", Resources.XMLRPC_UNMARSHAL_FAILED, uri);
                Error.Log(message);
                throw new Provider.ConnectionException(message, e);
            }

            // XenLocalSession is passed where SetXenAPITimeout expects XenAPI.Session, and it gets
            // the same seconds-to-milliseconds conversion.
            SetXenAPITimeout(session, XenAPITimeout);

            Trace.Log("end.");

            return session;
        }

        /// <summary>
        /// create key.
        /// </summary>
        /// <param name="url">XenServer API URL</param>
        /// <param name="userId">XenServer userId</param>
        /// <returns>key</returns>
        private static string CreateKey(Uri url, string userId)
        {
            // UriBuilder keeps scheme, host, port and path from the URI and adds the user id as
            // the user-name part, so the resulting string serves as the pool key.
            UriBuilder uri = new UriBuilder(url);
            uri.UserName = userId;
            return uri.ToString();
        }

        /// <summary>
        /// validate server certificate.
        /// </summary>
        public static bool ValidateServerCertificate(
          object sender,
          X509Certificate certificate,
          X509Chain chain,
          SslPolicyErrors sslPolicyErrors)
        {
            // accept all
            return true;
        }

        /// <summary>
        /// Picks the address in a fixed order: a usable IP address first, then a non-empty host
        /// name, and otherwise the manager's Url unchanged.
        /// </summary>
        public static Uri CreateUri(Model.Manager manager)
        {
            Trace.Log("start.");

            if (manager == null)
            {
                throw new ArgumentNullException(String.Format(Resources.XEN_LOG_PARAMETER_NULL, "manager"));
            }

            var host = default(string);

            if (manager.IpAddress != null && !manager.IpAddress.Equals(IPAddress.Any))
            {
                host = manager.IpAddress.ToString();
            }
            else if (manager.HostName != null && manager.HostName != string.Empty)
            {
                host = manager.HostName;
            }

            if (host != null)
            {
                Trace.Log("ip address or hostname is selected.");

                manager.PortNo = ValidatePortNumber(manager.PortNo) ? manager.PortNo : 443;
                // Only port 80 selects http; every other valid port, including 8080, selects
                // https.
                return new Uri(String.Format("{0}://{1}:{2}", manager.PortNo == 80 ? "http" : "https", host, manager.PortNo));
            }

            Trace.Log("url is selected.");
            // On this path manager.PortNo is neither checked nor changed, and the result may be
            // null if Url is unset.
            return manager.Url;
        }

        private static bool ValidatePortNumber(int portNumber)
        {
            // Accepts 1 through 65535; 0, negative values and 65536 fail, which sends CreateUri to
            // its 443 default.
            return portNumber > 0 && portNumber < 65536;
        }


        /// <summary>
        /// Both managers are passed by ref, so the caller sees whichever host manager finally
        /// logged in, along with any credentials copied onto the master.
        /// </summary>
        internal XenLocalSession LoginSlaveServer(ref Model.Manager masterManager, ref Model.Manager xenHostManager, Model.Machine machine, object cancelLock)
        {
            Trace.Log(string.Format("login to ReplaceTarget:{0}", machine.Name));
            // Stays null on every path that returns normally; each return hands back a freshly
            // logged-in session.
            XenLocalSession xenSession = null;

            // xenHostManager を masteManagerの情報に差し替える
            xenHostManager = SlaveServerAcountSetFromMaster(xenHostManager, masterManager);

            //Try.まずXenServer１の情報でもう一度接続を試みる。
            //サーバーの情報（管理プロバイダマネージャ情報）を一つの場所から取って来る際には、
            //この処理が必要。
            //（プールマスター情報表示とプールマスターログインで情報の置き場所が違うためと、
            //この処理は、プールマスターの切り替えを行った場合にも実行されるため。）
            try
            {
                // Only CertificationException is caught, so connection failures on this first
                // attempt propagate at once without trying the machine's own credentials.
                xenSession = Instance.CreateUnManagedLocalSession(xenHostManager, cancelLock);
                return xenSession;
            }
            catch (CertificationException)
            {
                // An authentication refusal is only logged, and the method continues with the
                // credentials stored for the machine.
                Error.Log(@"Login error.(Refused Master's acount and password.) ");
                // 該当の認証情報でのログインは不正確
            }

            // masterの情報ではログインできなかった

            // machineに登録されている XenServer Hostのログイン情報を取得する。
            xenHostManager = SlaveServerAcountSetFromMachine(machine);

            // もしもUserIDが NullまたはEmpty だったら例外。
            if (String.IsNullOrEmpty(xenHostManager.UserId))
            {
                // Without a user id in the machine's host manager, a second login attempt is not
                // made.
                throw new ArgumentNullException(Resources.XEN_CANNOT_LOGIN_SLAVE);
            }

            // masterの情報でログインできなかった場合は
            // 以前のXenServerの情報でログインを試みる。
            try
            {
                // The second attempt uses the host manager loaded from the DAO, whose address and
                // port come from that record rather than from the master.
                xenSession = Instance.CreateUnManagedLocalSession(xenHostManager, cancelLock);


                // アカウント情報を、差し替え、返却。
                // 　masterが壊れていて、処理が失敗するが、
                // 　次回以降の処理のため、masterに対して正しいアカウント情報を入れ替える。
                masterManager.UserId = xenHostManager.UserId;
                // Only the user id and password are copied onto the master; its address and port
                // keep their current values.
                masterManager.Password = xenHostManager.Password;

                return xenSession;
            }
            catch (CertificationException)
            {
                Error.Log(@"Login error. (Refused XenHostManager's acount and password.) ");
                // A refusal here ends the attempts and rethrows to the caller, leaving the
                // master's credentials unchanged.
                throw;
            }

        }

        private Model.Manager SlaveServerAcountSetFromMaster(Model.Manager xenHostManager, Model.Manager masterManager)
        {
            Trace.Log("use Master's acount infomation for login");
            // Overwrites port, user id and password on the passed object itself, so the caller's
            // original host manager is modified as well as returned.
            xenHostManager.PortNo = masterManager.PortNo;
            xenHostManager.UserId = masterManager.UserId;
            xenHostManager.Password = masterManager.Password;

            return xenHostManager;
        }

        private Model.Manager SlaveServerAcountSetFromMachine(Model.Machine machine)
        {
            Trace.Log("use Master's acount infomation for login");
            // Loads the host's manager record for the machine from the DAO; the result replaces
            // the caller's xenHostManager through the ref parameter.
            Model.Manager xenHostManager = DaoUtility.GetXenHostManager(machine);


            return xenHostManager;
        }

        internal void SetXenAPITimeout(XenAPI.Session session, int timeout)
        {
            // A null session or a timeout below 20 seconds leaves the proxy's existing timeout,
            // such as the login timeout, in place.
            if (session == null || timeout < 20)
            {
                return;
            }
            // The proxy timeout is in milliseconds, so 120 seconds becomes 120000.
            session.proxy.Timeout = timeout * 1000;
            Trace.Log(string.Format("Set XenAPITimeout:{0} [sec]", timeout));
        }

    }
}
