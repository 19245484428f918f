/*
 * Wraps the ESMPRO server's REST API on the local machine, using the protocol and port in
 * ConnectionParameter, to read hardware inventory and to manage server registrations. IsConnect
 * logs in and keeps the session id that every later request sends, and Dispose deletes that
 * session, so a connection must come before any other call. Every request goes through
 * SendRestRequest, and JsonConverter builds the request bodies and parses the replies.
 * Registration, replacement, release and NIC collection each start a job and get back a job path,
 * which QueryAutoDiscoveryStatus polls until the job ends. GetServerInfo chains several reads to
 * fill the public uuid, osName, productName and partsList fields with processor, memory and NIC
 * parts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.ESMPRO
{
    public class EsmproServerRest : HttpClientProtocol, System.IDisposable
    {
        /// <summary>
        /// Returned by QueryAutoDiscoveryStatus when a non-collect job is still running after the
        /// retry limit. ReleaseSettings treats it as a failure, while Resource and Replace return
        /// it as a non-empty result.
        /// </summary>
        private const string QUERY_RETRY_ERROR = "QueryRetryError";
        /// <summary>
        /// Status 9 : 未実装
        /// </summary>
        private const int STATUS_UNIMPLEMENT = 9;
        /// <summary>
        /// Session id from the login in IsConnect, sent with every request. An empty value means no
        /// one is logged in, and it also makes Dispose skip the logout request.
        /// </summary>
        private string sessionId = string.Empty;
        /// <summary>
        /// ESMPROサーバUUID
        /// </summary>
        public System.Guid uuid = System.Guid.Empty;
        /// <summary>
        /// Version string from the server-manager data, saved by GetServerInfo once both the name
        /// and the version are present.
        /// </summary>
        private string smVersion = null;
        /// <summary>
        /// ESMPROサーバOS名称
        /// </summary>
        public string osName = null;
        /// <summary>
        /// ESMPROサーバ製品名
        /// </summary>
        public string productName = null;
        /// <summary>
        /// ESMPROサーバパーツリスト
        /// </summary>
        public PartsCollection partsList = null;
        /// <summary>
        /// Job path returned by the last request that started a job. Resource, Replace and
        /// ReleaseSettings clear it after polling. The NIC collection leaves the final result path
        /// here, readable through ResponseUrl.
        /// </summary>
        private string responseUrl = string.Empty;
        /// <summary>
        /// CPU数
        /// </summary>
        private int cpuSocketCount = 0;
        /// <summary>
        /// CPU数
        /// </summary>
        public int CpuSocketCount
        {
            // Counts only the processors that GetServerInfo added as parts; it is reset to zero on
            // each hardware read.
            get { return this.cpuSocketCount; }
        }
        /// <summary>
        /// ESMPRO管理状態
        /// </summary>
        private ManagedStatus esmManaged;
        public ManagedStatus EsmManaged
        {
            // Set by GetServerInfo to NotExist when the server-manager data cannot be read and to
            // Exist otherwise. It is not reset at the start of each call, so it keeps the last
            // outcome.
            get { return this.esmManaged; }
        }
        /// <summary>
        /// ESMPROエージェント種別
        /// </summary>
        private AgentType esmAgentType;
        public AgentType EsmAgentType
        {
            // Filled by GetServerInfo: agentless only when the connection settings report exactly
            // ServerAgentLite, and agent for any other value, including a failed read.
            get { return this.esmAgentType; }
        }
        /// <summary>
        /// レスポンスURL
        /// </summary>
        public string ResponseUrl
        {
            get { return this.responseUrl; }
        }

        /// <summary>
        /// EsmproServerRestクラスのインスタンスを初期化します。
        /// </summary>
        public EsmproServerRest()
            : base()
        {

        }

        /// <summary>
        /// ESMPROに接続できるか確認する
        /// </summary>
        /// <param name="isOnlyConnect"></param>
        /// <returns></returns>
        public bool IsConnect(bool isOnlyConnect = false)
        {
            // Reloads the general connection parameters before the login URL is built. The other
            // methods read the protocol, port and retry values loaded here, so this call has to
            // come first.
            ConnectionParameter.ReadGeneralParameter();
            EsmproProvider.PutDebugLog(MethodBase.GetCurrentMethod().Name, DLevel.debug, ConnectionParameter.GetParameterString());
            var uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/login-session";
            var reqData = new RequestData(MethodType.POST, string.Empty, new Uri(uri, UriKind.Absolute));
            // The login body carries the configured user and password. The request itself has no
            // session id yet, which is why the session id is the empty string.
            reqData.BodyMessage = JsonConverter.Login(ConnectionParameter.User, ConnectionParameter.Password);
            try
            {
                // A session id is parsed from the response and kept for all later requests. Any
                // exception from sending or parsing lands in the catch and yields false.
                this.sessionId = JsonConverter.SessionId(SendRestRequest(reqData));
                return true;
            }
            catch (Exception e)
            {
                var func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);

                return false;
            }
            finally
            {
                // With isOnlyConnect, the session is logged out again whether or not the login
                // succeeded, so the call only tests reachability. Otherwise the session stays open
                // until Dispose.
                if(isOnlyConnect) Dispose();
            }
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~EsmproServerRest(){
            // Finalizer path: runs the same logout as Dispose if a session id is still set.
            Dispose();
        }

        /// <summary>
        /// ESMPRO/ServerManagerを破棄
        /// </summary>
        public void Dispose()
        {
            try
            {
                // With no session there is nothing to log out, but the finally block below still
                // runs and disposes the base.
                if (string.IsNullOrEmpty(this.sessionId)) return;

                var uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/login-session";
                var reqData = new RequestData(MethodType.DELETE, sessionId, new Uri(uri, UriKind.Absolute));
                // Any failure of the logout DELETE is swallowed, so disposal always completes.
                SendRestRequest(reqData);
            }
            catch { }
            finally
            {
                // Clearing the id makes a second Dispose, such as the finalizer after an explicit
                // call, skip the network request.
                sessionId = string.Empty;
                base.Dispose();
            }
        }

        /// <summary>
        /// Exception発生時のデバッグログ出力
        /// </summary>
        /// <param name="e"></param>
        /// <param name="func"></param>
        internal void OutputExceptionDebugLog(Exception e, string func)
        {
            // Null exceptions are ignored, and null Message or Source values are logged as None.
            if (null == e) return;
            // Logging errors are caught and dropped, so reporting one failure never throws a new
            // exception.
            try
            {
                string message = string.Empty;
                string source = string.Empty;

                message = e.Message != null ? e.Message : "None";
                source = e.Source != null ? e.Source : "None";
                EsmproProvider.PutDebugLog(func, DLevel.error, "*** {0} occured! ({1}) Source = {2}", e.GetType().Name, message, source);
                // Only one level of inner exception is logged, not the whole chain.
                if (e.InnerException != null)
                {
                    message = e.InnerException.Message != null ? e.InnerException.Message : "None";
                    source = e.InnerException.Source != null ? e.InnerException.Source : "None";
                    EsmproProvider.PutDebugLog(func, DLevel.error, "*** InnerException = {0} ({1}) Source = {2}", e.InnerException.GetType().Name, message, source);
                }
                if (! string.IsNullOrEmpty(e.StackTrace))
                {
                    // Each stack-trace line is written as its own log entry, split on the platform
                    // newline.
                    string[] stack = e.StackTrace.Trim().Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                    foreach (string line in stack)
                    {
                        EsmproProvider.PutDebugLog(func, DLevel.error, "*** StackTrace = {0}", line);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// コンポーネント一覧取得
        /// </summary>
        /// <returns></returns>
        public List<Components> GetComponentList()
        {
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/components";
            var reqData = new RequestData(MethodType.GET, sessionId, new Uri(uri, UriKind.Absolute));
            // Starts as an empty list and is replaced only by a non-null parsed list, so callers
            // never get null, even when the request fails.
            List<Components> componentList = new List<Components>();
            try
            {
                ComponentInfomation json = JsonConverter.ComponentInfomation(SendRestRequest(reqData));
                if (json != null && json.components != null)
                {
                    componentList = json.components;
                }
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
            }
            return componentList;
        }

        /// <summary>
        /// ESMPRO/SM情報を取得
        /// </summary>
        /// <returns></returns>
        public ServerManagerData GetEsmproServerManagerData()
        {
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/sm";
            var reqData = new RequestData(MethodType.GET, sessionId, new Uri(uri, UriKind.Absolute));
            // Stays null when the request or the parsing throws; GetServerInfo reads null as no
            // server manager being present.
            ServerManagerData smManager = null;
            try
            {
                smManager = JsonConverter.ServerManager(SendRestRequest(reqData));
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
            }
            return smManager;
        }

        /// <summary>
        /// ハードウェア情報を取得
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        public HardwareData GetHardwareData(Machine machine)
        {
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/components/server/hw/{0}";
            // The machine UUID is formatted into the path, and the method returns null on failure.
            var reqData = new RequestData(MethodType.GET, sessionId, new Uri(string.Format(uri, machine.Uuid), UriKind.Absolute));
            HardwareData hardwareData = null;
            try
            {
                hardwareData = JsonConverter.Hardware(SendRestRequest(reqData));
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
            }
            return hardwareData;
        }

        /// <summary>
        /// OS情報(詳細)を取得
        /// </summary>
        /// <param name="machine">マシン</param>
        /// <returns>OS名称</returns>
        public string GetOsName(Machine machine)
        {
            //OS情報(詳細)取得
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/components/server/system-info/{0}";
            var reqData = new RequestData(MethodType.GET, sessionId, new Uri(string.Format(uri, machine.Uuid), UriKind.Absolute));
            // Null on failure; GetServerInfo stores the result as it is, null included.
            string osName = null;
            try
            {
                osName = JsonConverter.OsName(SendRestRequest(reqData));
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
            }
            return osName;
        }

        /// <summary>
        /// エージェント種別を取得
        /// </summary>
        /// <returns></returns>
        public string GetAgentType(Machine machine)
        {
            // Reads the same connection-settings resource as ConnectionSetting but extracts only
            // the management type string, or null on failure.
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/components/server/connection-settings/{0}";
            var reqData = new RequestData(MethodType.GET, sessionId, new Uri(string.Format(uri, machine.Uuid), UriKind.Absolute));
            string type = null;
            try
            {
                type = JsonConverter.SystemMagementType(SendRestRequest(reqData));
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
            }
            return type;
        }

        public List<NetworkInterface> GetNetworkInterfaceData(Machine machine)
        {
            // Returned empty whenever a step fails, so GetServerInfo can loop over the result
            // without a null check.
            var nicList = new List<NetworkInterface>();
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/components/server/networkinterface/{0}";
            var reqData = new RequestData(MethodType.GET, sessionId, new Uri(string.Format(uri, machine.Uuid), UriKind.Absolute));
            try
            {                
                // This first request only starts a collection job and returns its job path, which
                // is kept in responseUrl.
                responseUrl = JsonConverter.ResourceResponse(SendRestRequest(reqData));
                if (string.IsNullOrEmpty(responseUrl)){ throw new OperationException("Response data is null.");}

                // Polls with the collect retry settings. A completed job yields the path of the
                // result data; an exhausted or failed poll yields null, which is raised as an
                // error.
                responseUrl = QueryAutoDiscoveryStatus(responseUrl, true);
                if (string.IsNullOrEmpty(responseUrl)) { throw new OperationException("Job error.");}

                // Fetches the NIC list from the result path through the private overload.
                return GetNetworkInterfaceData(responseUrl);
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
            }
            return nicList;
        }
        /// <summary>
        /// Takes a path relative to the host and port, as returned by the job. Returns the parsed
        /// NIC list, or an empty list on any failure.
        /// </summary>
        private List<NetworkInterface> GetNetworkInterfaceData(string url)
        {
            string func = MethodBase.GetCurrentMethod().Name;

            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + url;
            var reqData = new RequestData(MethodType.GET, sessionId, new Uri(uri, UriKind.Absolute));
            List<NetworkInterface> nicList = new List<NetworkInterface>();
            try
            {
                string json = SendRestRequest(reqData);
                NicInfomation nicInfomation = JsonConverter.NicInfomation(json);
                if(nicInfomation != null && nicInfomation.networkInterface != null)
                {
                    nicList  = nicInfomation.networkInterface;
                }
            }
            catch (Exception ex)
            {
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(ex, func);
            }
            return nicList;
        }

        /// <summary>
        /// サーバの状態を取得
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        public int ServerStatus(Machine machine)
        {
            //URL : https://<host name>:<Port>/esmpro/api/components/server/server-status/{uuid}
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/components/server/server-status/{0}";
            var reqData = new RequestData(MethodType.GET, sessionId, new Uri(string.Format(uri, machine.Uuid.ToString()), UriKind.Absolute));
            // -1 is returned when the request fails with anything other than a WebApiException.
            int serverStatus = -1;
            try
            {
                serverStatus = JsonConverter.ServerStatus(SendRestRequest(reqData));
            }
            catch (WebApiException e)
            {
                // The error code text of a WebApiException is parsed and returned as the status,
                // so API error codes and status values share one return range.
                serverStatus = int.Parse(e.ErrorCode);
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
            }
            return serverStatus;
        }

        /// <summary>
        /// リソース追加
        /// </summary>
        /// <returns>ジョブ結果URL</returns>
        public string Resource(string ipAddress, string beforeGuid, string afterGuid, string bmcIpAddress, string bmcUser, string bmcPassword, bool snmpManagementValid, string snmpCommunity, bool wsManagementValid, string wsmanUser, string wsmanPassword)
        {
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/components/server/resource";
            var reqData = new RequestData(MethodType.POST, sessionId, new Uri(uri, UriKind.Absolute));
            // All registration settings go into one JSON body, including the BMC and WS-Management
            // credentials and the SNMP community.
            reqData.BodyMessage = JsonConverter.ResourceRequest(ipAddress, beforeGuid, afterGuid, bmcIpAddress, bmcUser, bmcPassword,
                snmpManagementValid, snmpCommunity, wsManagementValid, wsmanUser, wsmanPassword);
            string jobStatus = string.Empty;

            try
            {
                // The POST returns a job path rather than a result, and that path is polled with
                // the normal, non-collect retry settings.
                responseUrl = JsonConverter.ResourceResponse(SendRestRequest(reqData));
                if (string.IsNullOrEmpty(responseUrl)) { throw new OperationException("Response data is null."); }
                jobStatus = QueryAutoDiscoveryStatus(responseUrl, false);
                // The job path is cleared once polling ends, whatever the outcome.
                responseUrl = string.Empty;
                if (string.IsNullOrEmpty(jobStatus)) { throw new OperationException("Job error."); }
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
                // Any failure returns null. On success the value is the completed job's URL, or
                // QUERY_RETRY_ERROR if the retry limit ran out.
                return null;
            }
            return jobStatus;
        }

        /// <summary>
        /// ハードウェア置き換え
        /// </summary>
        /// <param name="beforeServerPhysicalGuid">物理マシンUUID(before)</param>
        /// <param name="beforeServerVirtualGuid">仮想マシンUUID(before)</param>
        /// <param name="afterServerPhysicalGuid">物理マシンUUID(after)</param>
        /// <param name="afterServerVirtualGuid">仮想マシンUUID (after)</param>
        /// <returns>ジョブ結果URL</returns>
        public string Replace(string ipAddress, string beforeServerPhysicalGuid, string beforeServerVirtualGuid, string beforeServerBmcIpAddress,
        string afterServerPhysicalGuid, string afterServerVirtualGuid,string afterServerBmcIpAddress)
        {
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/components/server/replace";

            // An empty BMC address on either side is replaced with a fixed all-zero address string
            // before the body is built.
            if (String.IsNullOrEmpty(beforeServerBmcIpAddress))
            {
                beforeServerBmcIpAddress = "0.0.0.0";
            }

            if (String.IsNullOrEmpty(afterServerBmcIpAddress))
            {
                afterServerBmcIpAddress = "0.0.0.0";
            }

            var reqData = new RequestData(MethodType.POST, sessionId, new Uri(uri, UriKind.Absolute));
            reqData.BodyMessage = JsonConverter.ReplaceRequest(ipAddress, beforeServerPhysicalGuid, beforeServerVirtualGuid, beforeServerBmcIpAddress,
            afterServerPhysicalGuid, afterServerVirtualGuid, afterServerBmcIpAddress);
            EsmproProvider.PutDebugLog("Replace", DLevel.detail, "BodyMessage={0}", reqData.BodyMessage);
            string jobStatus = null;

            try
            {
                // Same job flow as Resource: start the job, poll with non-collect settings and
                // clear the job path. The result is the job's URL, QUERY_RETRY_ERROR after
                // exhausted retries, or null on failure.
                responseUrl = JsonConverter.ResourceResponse(SendRestRequest(reqData));
                if (string.IsNullOrEmpty(responseUrl)) { throw new OperationException("Response data is null."); }
                jobStatus = QueryAutoDiscoveryStatus(responseUrl, false);
                responseUrl = string.Empty;
                if (string.IsNullOrEmpty(jobStatus)) { throw new OperationException("Job error."); }
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
                return null;
            }
            return jobStatus;
        }

        /// <summary>
        /// 接続情報を取得
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>        
        public ConnectionSetting ConnectionSetting(Machine machine)
        {
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/components/server/connection-settings/{0}";
            var reqData = new RequestData(MethodType.GET, sessionId, new Uri(string.Format(uri, machine.Uuid.ToString()), UriKind.Absolute));
            // Null when the read fails.
            ConnectionSetting connectionSetting = null;
            try
            {
                connectionSetting = JsonConverter.ConnectionSetting(SendRestRequest(reqData));
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
            }
            return connectionSetting;
        }

        /// <summary>
        /// 接続情報を変更
        /// </summary>
        /// <param name="osStatusWatch">OSステータス監視</param>
        /// <param name="registerAlertByStatus">OS Stop発生時にアラートを通報する</param>
        /// <param name="sasflag">trueの場合Ping監視用の設定を送信する</param>
        /// <returns></returns>
        public bool ConnectionSettingOsStatusWatch(Machine machine, bool osStatusWatch, bool registerAlertByStatus, bool sasflag)
        {
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/components/server/connection-settings/{0}";
            var reqData = new RequestData(MethodType.PUT, sessionId, new Uri(string.Format(uri, machine.Uuid.ToString()), UriKind.Absolute));
            // sasflag picks the ping-monitoring variant of the body; both variants carry the same
            // two flags.
            if (sasflag == true)
            {
                reqData.BodyMessage = JsonConverter.ConnectionSettingOsStatusWatchPing(osStatusWatch, registerAlertByStatus);
            }
            else
            {
                reqData.BodyMessage = JsonConverter.ConnectionSettingOsStatusWatch(osStatusWatch, registerAlertByStatus);
            }

            // True unless the PUT throws; the response body is not examined.
            bool ret = true;

            try
            {
                SendRestRequest(reqData);
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// 接続情報を変更
        /// </summary>
        /// <param name="osStatusWatchInterval">OSステータス監視インターバル</param>
        /// <param name="osStatusWatchRetryCount">OSステータス監視リトライ回数</param>
        /// <returns></returns>
        public bool ConnectionSetting_osStatusWatchSetting(Machine machine, int osStatusWatchInterval, int osStatusWatchRetryCount)
        {
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/components/server/connection-settings/{0}";
            var reqData = new RequestData(MethodType.PUT, sessionId, new Uri(string.Format(uri, machine.Uuid.ToString()), UriKind.Absolute));
            // Only the interval and the retry count are sent, and success means only that the PUT
            // did not throw.
            reqData.BodyMessage = JsonConverter.ConnectionSettingOsStatusWatchSetting(osStatusWatchInterval, osStatusWatchRetryCount);
            bool ret = true;

            try
            {
                SendRestRequest(reqData);
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// 処理を中止する
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool Cancel(string url)
        {
            // url is a path appended straight after the port, such as a job path from ResponseUrl.
            // The DELETE result is parsed into a boolean, false on failure.
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "{0}";
            var reqData = new RequestData(MethodType.DELETE, sessionId, new Uri(string.Format(uri, url), UriKind.Absolute));
            bool result = false;
            try
            {
                result = JsonConverter.Cancel(SendRestRequest(reqData));
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
            }
            return result;
        }

        /// <summary>
        /// リソース削除
        /// </summary>
        /// <param name="deleteGuid">削除するESMPROサーバUUID</param>
        /// <param name="afterGuid">置き換え後のUUID</param>
        /// <returns>成否</returns>
        public bool ReleaseSettings(string deleteGuid, string afterGuid)
        {
            string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + "/esmpro/api/components/server/release-settings/{0}";
            // The UUID to release goes in the path and the replacement UUID in the body.
            var reqData = new RequestData(MethodType.PUT, sessionId, new Uri(string.Format(uri, deleteGuid), UriKind.Absolute));
            reqData.BodyMessage = JsonConverter.RelaseSettings(afterGuid);

            EsmproProvider.PutDebugLog(MethodBase.GetCurrentMethod().Name, DLevel.detail, "BodyMessage={0}", reqData.BodyMessage);
            bool ret = true;
            string jobStatus = null;
            try
            {
                responseUrl = JsonConverter.ResourceResponse(SendRestRequest(reqData));
                if (string.IsNullOrEmpty(responseUrl)) { throw new OperationException("Response data is null."); }
                jobStatus = QueryAutoDiscoveryStatus(responseUrl, false);
                responseUrl = string.Empty;
                // Unlike in Resource and Replace, an exhausted retry counts as a failure here; the
                // marker is compared without regard to case.
                if (string.IsNullOrEmpty(jobStatus) || jobStatus.Equals(QUERY_RETRY_ERROR, StringComparison.OrdinalIgnoreCase)) { throw new OperationException("Job error."); }
            }
            catch (Exception e)
            {
                string func = MethodBase.GetCurrentMethod().Name;
                EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
                this.OutputExceptionDebugLog(e, func);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// RESTリクエストを送信し、レスポンスを取得する
        /// </summary>
        /// <param name="request"></param>
        /// <returns>レスポンスデータ</returns>
        private string SendRestRequest(RequestData request)
        {
            // Builds, sends, reads and then releases the HTTP request on the base class, in this
            // fixed order. The raw response text is logged at debug level and returned for
            // JsonConverter to parse.
            CreateHttpRequest(request);
            EsmproProvider.PutDebugLog(MethodBase.GetCurrentMethod().Name, DLevel.trace, "----> Send request. Method = {0} URL = {1}", request.MethodType, request.SendUri);
            SendRequest(request);
            string response = ReadResponse();
            EsmproProvider.PutDebugLog(MethodBase.GetCurrentMethod().Name, DLevel.debug, "----> Receive response. Data = {0}", response);
            DeleteHttpRequest();
            return response;
        }

        /// <summary>
		/// ジョブ結果取得までのリトライを実施する
		/// </summary>
		/// <param name="url">ssl://ipAddress:port以降の命令部を除いたuri</param>
		private string QueryAutoDiscoveryStatus(string url, bool isCollect = false)
		{
			int retryCount = 0;
			// Collection jobs use their own retry count and wait time; all other jobs use the
			// general ones.
			int maxRetryCount = isCollect ? ConnectionParameter.CollectRetryCount : ConnectionParameter.RetryCount;
			int retryWait = isCollect ? ConnectionParameter.CollectRetryWait : ConnectionParameter.RetryWait;
			// Only running replies advance retryCount; waiting replies sleep and poll again
			// without counting. Example: with a limit of 3, three running replies end the loop
			// even if waiting replies came between them.
			while (maxRetryCount > retryCount)
			{
                JobStatus json = JobStatus(url);
				// A failed status read aborts at once with null rather than being retried.
				if (json == null)
				{
					EsmproProvider.PutDebugLog(MethodBase.GetCurrentMethod().Name, DLevel.error, "Job status error.");
					return null;
				}
				// The status is compared in lower case, so completed, waiting and running match in
				// any casing. Every other value logs the error code and message and returns null.
				switch (json.jobStatus.ToLower())
				{
					case "completed":
						EsmproProvider.PutDebugLog(MethodBase.GetCurrentMethod().Name, DLevel.trace, "Job completed. RetryCount:{0}", retryCount);
						// A completed job yields the URL carried in its status, which callers
						// either fetch as a result path or return as their own result.
						return json.url;

					case "waiting":
						EsmproProvider.PutDebugLog(MethodBase.GetCurrentMethod().Name, DLevel.trace, "Waiting job. RetryCount:{0}", retryCount);
						Thread.Sleep(retryWait);
						break;

					case "running":
						retryCount++;
						EsmproProvider.PutDebugLog(MethodBase.GetCurrentMethod().Name, DLevel.trace, "Running job. RetryCount:{0}", retryCount);
						Thread.Sleep(retryWait);
						break;

					default:
						EsmproProvider.PutDebugLog(MethodBase.GetCurrentMethod().Name, DLevel.error, "Status:{0}/errorCode:{1}/errorMessage:{2}", json.jobStatus, json.errorCode, json.errorMessage);
						return null;
				}
			}
			EsmproProvider.PutDebugLog(MethodBase.GetCurrentMethod().Name, DLevel.error, "Retry error.");
            // After the retry limit, non-collect callers get the QUERY_RETRY_ERROR marker, while
            // collection callers get null.
            if (!isCollect) return QUERY_RETRY_ERROR;
			return null;
		}

		/// <summary>
		/// ジョブ状態取得
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public JobStatus JobStatus(string url)
		{
			// url is a path appended after the port. Null is returned when the request or the
			// parsing fails, which ends polling in QueryAutoDiscoveryStatus.
			string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + url;
			var reqData = new RequestData(MethodType.GET, sessionId, new Uri(uri, UriKind.Absolute));
			JobStatus jobStatus = null;
			try
			{
				jobStatus = JsonConverter.JobStatus(SendRestRequest(reqData));
			}
			catch (Exception e)
			{
				string func = MethodBase.GetCurrentMethod().Name;
				EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
				this.OutputExceptionDebugLog(e, func);
			}
			return jobStatus;
		}

		/// <summary>
		/// 登録結果取得
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public JobResult JobResult(string url)
		{
			// Same path convention as JobStatus; returns the parsed registration result, or null
			// on failure.
			string uri = ConnectionParameter.Protocol + "://localhost:" + ConnectionParameter.Port + url;
			var reqData = new RequestData(MethodType.GET, sessionId, new Uri(uri, UriKind.Absolute));
			JobResult result = null;
			try
			{
				result = JsonConverter.JobResult(SendRestRequest(reqData));
			}
			catch (Exception e)
			{
				string func = MethodBase.GetCurrentMethod().Name;
				EsmproProvider.PutDebugLog(func, DLevel.error, "REST API={0} failed", reqData.SendUri);
				this.OutputExceptionDebugLog(e, func);
			}
			return result;
		}
	
 		/// <summary>
        /// GetServerInfoメイン
        /// </summary>
        /// <param name="machine"></param>
		/// <returns></returns>
		public bool GetServerInfo(Machine machine)
        {
            string func = MethodBase.GetCurrentMethod().Name;
			EsmproProvider.PutDebugLog(func, DLevel.function, MethodBase.GetCurrentMethod().ReflectedType.Name);
            // osName, productName, partsList and uuid are cleared first. cpuSocketCount,
            // esmManaged and esmAgentType are not reset here.
            osName = null;
            productName = null;
            partsList = null;
            this.uuid = Guid.Empty;
            //ESMPRO管理外のサーバグループを除外
            if (machine.PowerStatus == PowerStatus.NotApplicable || machine.OperatingSystemStatus == OperatingSystemStatus.NotApplicable)
            {
                // Machines whose power or OS status is NotApplicable are skipped before any
                // request is sent.
                EsmproProvider.PutDebugLog(func, DLevel.detail, "Skipped. Machine={0}, Power={1}, OS={2}",
                    machine.Name, machine.PowerStatus.ToString(), machine.OperatingSystemStatus.ToString());
                return false;
            }
            try
            {
                //WebAPIを使用してESMPRO/SMの情報を取得
                ServerManagerData smManager = GetEsmproServerManagerData();
                // Missing server-manager data is taken to mean the manager is absent, and
                // esmManaged records that before false is returned.
                if (smManager == null) {
                    EsmproProvider.PutDebugLog(func, DLevel.info, "Not found ESMPRO/SM.");
                    this.esmManaged = ManagedStatus.NotExist;
                    return false;
                }
                this.esmManaged = ManagedStatus.Exist;
                // Data with an empty name or version is rejected, while esmManaged stays Exist.
                if (string.IsNullOrEmpty(smManager.smName) || string.IsNullOrEmpty(smManager.smVersion))
                {
                    EsmproProvider.PutDebugLog(func, DLevel.error, "Invalid ESMPRO/SM data.");
                    return false;
                }
                this.smVersion = smManager.smVersion;

                //コンポーネント一覧取得
                List<Components> compList = GetComponentList();
                //uuid_com = 127ff444-6bdb-11e5-1919-002s22e70005
                //uuid_machine = 0044f27f-db6b-11e5-1919-002s22e70005
                Guid esmpro_uuid;
                // The machine counts as known only if some component GUID parses and appears in
                // the list that Utility.CreateUuidList builds from the machine UUID bytes.
                // Component GUIDs that fail to parse are passed over.
                if (!compList.Exists(com => Guid.TryParse(com.guid, out esmpro_uuid) && Utility.CreateUuidList(machine.Uuid.ToByteArray()).Contains(esmpro_uuid)))
                {
                    EsmproProvider.PutDebugLog(func, DLevel.info, "Not found machine={0}, UUID={1}.", machine.Name, machine.Uuid);
                    return false;
                }

                // From here a fresh parts list and the machine UUID are set, and they stay set
                // even if a later step returns false.
                this.partsList = new PartsCollection();
                this.uuid = machine.Uuid;

                //ハードウェア情報取得
                HardwareData hardData = GetHardwareData(machine);
                if (hardData == null)
                {
                    //戻り値あり　取得失敗
                    EsmproProvider.PutDebugLog(func, DLevel.info, "No hardware data. Skip collect. Machine={0}", machine.Name);
                    return false;
                }

                // Each processor that does not report the unimplemented status and has a name,
                // version and speed becomes one part, named cpu0, cpu1 and so on, and the socket
                // count equals the number added. Example: three entries where the second lacks a
                // version give cpu0 and cpu1 and a count of 2.
                this.cpuSocketCount = 0;
                foreach (PhysicalCPU cpuData in hardData.physicalCPU)
                {
                    if (cpuData.operationalStatus != STATUS_UNIMPLEMENT)
                    {
                        //CPU情報保存
                        if (cpuData.name != null && cpuData.version != null && cpuData.internalSpeed != null)
                        {
                            Parts cpu = new Parts();
                            cpu.Type = PartsType.Processor;
                            cpu.Name = "cpu" + this.cpuSocketCount.ToString();
                            cpu.Product = cpuData.name;
                            cpu.Version = cpuData.version;
                            // Speed is parsed by GetSpecValue and truncated to an int, so a GHz
                            // reading is stored in MHz.
                            cpu.Spec = (int)GetSpecValue(cpuData.internalSpeed);
                            this.partsList.Add(cpu);
                            this.cpuSocketCount++;
                            EsmproProvider.PutDebugLog(func, DLevel.debug, "Processor Product={0} Version={1} Spec={2}", cpu.Product, cpu.Version, cpu.Spec);
                        }
                    }
                }
                // A machine with no usable processor entry is treated as not collected.
                if (this.cpuSocketCount == 0)
                {
                    EsmproProvider.PutDebugLog(func, DLevel.info, "No processor info. Skip collect. Machine={0}", machine.Name);
                    return false;
                }

                // Memory must be present and must parse to a non-zero number.
                if (string.IsNullOrEmpty(hardData.memoryTotalCapacity) || (GetSpecValue(hardData.memoryTotalCapacity) == 0))
                {
                    EsmproProvider.PutDebugLog(func, DLevel.info, "No memory info. Skip collect. Machine={0}", machine.Name);
                    return false;
                }
                Parts mem = new Parts();
                mem.Type = PartsType.Memory;
                mem.Name = "memory";
                // The parsed capacity is divided by 1024 and truncated. For example, a value
                // parsing to 16777216 gives 16384.
                mem.Spec = (int)(GetSpecValue(hardData.memoryTotalCapacity) / 1024);//Mbyteに合わせる
                this.partsList.Add(mem);
                EsmproProvider.PutDebugLog(func, DLevel.debug, "Memory Size={0}", hardData.memoryTotalCapacity);

                this.productName = hardData.productName;

                //OS情報(詳細)取得
                this.osName = GetOsName(machine);

                //エージェント種別取得
                this.esmAgentType = "ServerAgentLite".Equals(GetAgentType(machine)) ? AgentType.agentless : AgentType.agent;
                EsmproProvider.PutDebugLog(func, DLevel.debug, "osName={0} productName={1} esmAgentType={2}", osName,productName,esmAgentType.ToString());

                //NIC情報取得
                List<NetworkInterface> interfaceList = GetNetworkInterfaceData(machine);
                // The virtual MAC list is built before the loop. It is null when the interface
                // list is empty, which IsVirtualNic accepts.
                List<string> vnicAddressList = GetVnicAddressList(interfaceList);

                foreach (NetworkInterface networkInterface in interfaceList)
                {
                    if (!string.IsNullOrEmpty(networkInterface.macAddress))
                    {
                        // MACs are upper-cased so that the duplicate and virtual checks, which
                        // compare exact strings, ignore case.
                        string strMac = networkInterface.macAddress.ToUpper();
                        //MACアドレス変換後の不整合チェック	
                        if (!IsEUI48MacAddress(networkInterface.macAddress.ToUpper()))
                        {
                            EsmproProvider.PutDebugLog(func, DLevel.debug, "Delete not EUI-48 Address={0}", strMac);
                            continue;
                        }
                        //重複NICは除外
                        if (IsDuplicateNic(strMac))
                        {
                            EsmproProvider.PutDebugLog(func, DLevel.debug, "Delete Duplicate Nic Address={0}", strMac);
                            continue;
                        }
                        //仮想NIC除外
                        if (IsVirtualNic(vnicAddressList, strMac))
                        {
                            EsmproProvider.PutDebugLog(func, DLevel.debug, "Delete Virtual Nic Address={0}", strMac);
                            continue;
                        }

                        // A NIC part holds only the address. Entries pass through the format,
                        // duplicate and virtual checks in that order, and the first check that
                        // matches drops the entry.
                        Parts nic = new Parts();
                        nic.Type = PartsType.NIC;
                        nic.Address = strMac;
                        this.partsList.Add(nic);
                        EsmproProvider.PutDebugLog(func, DLevel.debug, "NIC Address={0}", nic.Address);
                    }
                }
                // True means the parts list holds processors, memory and any surviving NICs. A
                // failed NIC read still ends here, with just processors and memory.
                return true;
            }
            catch (Exception e)
            {
                // Any exception thrown while collecting returns false with the details logged, and
                // the fields set so far are kept.
                EsmproProvider.PutDebugLog(func, DLevel.error, "Failed. Machine={0}", machine.Name);
                this.OutputExceptionDebugLog(e, func);
                return false;
            }
        }

        /// <summary>
        /// 製品情報からスペックを取得する。
        /// </summary>
        /// <returns></returns>
        private double GetSpecValue(string spec)
        {
            // Empty input parses as zero, which GetServerInfo treats as missing memory.
            if (string.IsNullOrEmpty(spec))
            {
                return 0;
            }
            string[] delimiter = { " ", "/", ":" };
            // The text is split on spaces, slashes and colons with empty entries dropped, and only
            // the first token is parsed as the number.
            string[] array = spec.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
            if ((array == null) || (array.Length == 0))
            {
                return 0;
            }
            double ret;
            // double.TryParse here follows the current culture's number format, and an unparsable
            // first token gives 0.
            if (!double.TryParse(array[0], out ret))
            {
                return 0;
            }
            //GHzの場合MHzに
            if (Array.IndexOf(array, "GHz") > 0)
            {
                // A GHz token anywhere after the number scales the value to MHz. Example: 2.40 GHz
                // splits into 2.40 and GHz, giving 2400, while 3200 MHz stays 3200.
                ret *= 1000;
            }
            return ret;
        }

        /// <summary>
        /// 物理NICを除外するため仮想NICリストを取得
        /// </summary>
        /// <param name="interfaceList">NIC情報リスト</param>
        /// <returns>仮想NICリスト</returns>
        private List<string> GetVnicAddressList(List<NetworkInterface> interfaceList)
        {
            string func = MethodBase.GetCurrentMethod().Name;

            List<string> mac = null;
            try
            {
                // An empty input yields null instead of an empty list.
                if (interfaceList.Count < 1)
                {
                    EsmproProvider.PutDebugLog(func, DLevel.debug, "Not found nicTotalNumber");
                    return null;
                }

                mac = new List<string>();
                // A MAC is listed as virtual when it has an address and a manufacturer and its
                // adapterType is not 2. adapterType 1 qualifies only when the manufacturer is
                // Microsoft, ignoring case, and any other type value always qualifies. Example:
                // type 1 from another maker is kept as physical, while type 1 from Microsoft is
                // listed.
                foreach (NetworkInterface networkInterface in interfaceList)
                {
                    //管理対象有効で、物理LANで、メーカー名の取得できているNIC情報を照合
                    if (!string.IsNullOrEmpty(networkInterface.macAddress)
                        && networkInterface.adapterType != 2
                        && !string.IsNullOrEmpty(networkInterface.manufacturer)
                        )
                    {
                        //仮想NICチームはMicrosoftよりメーカーを判別する。
                        if (networkInterface.adapterType != 1 || string.Equals(networkInterface.manufacturer, "Microsoft", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Stored upper-cased to match the NIC addresses compared in
                            // GetServerInfo.
                            mac.Add(networkInterface.macAddress.ToUpper());
                            EsmproProvider.PutDebugLog(func, DLevel.debug, "{0} is virtual. Manufacturer={1}", (networkInterface.macAddress), networkInterface.manufacturer);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged at info level and whatever was built so far is returned; a
                // null input lands here and yields null.
                EsmproProvider.PutDebugLog(func, DLevel.info, e.Message);
            }
            return mac;
        }

        //MACアドレスのフォーマットチェック
        private bool IsEUI48MacAddress(string s)
        {
            // Only the group count is checked: six colon-separated parts, or failing that, six
            // hyphen-separated parts. A string with five colons passes and one with no separators
            // fails; the contents of the groups are not examined.
            if (s.Split(':').Length != 6)
            {
                return (s.Split('-').Length == 6);
            }
            return true;
        }

        /// <summary>
        /// 重複NICチェック
        /// </summary>
        /// <param name="mac"></param>
        /// <returns></returns>
        private bool IsDuplicateNic(string mac)
        {
            // Before partsList exists, nothing counts as a duplicate.
            if (partsList == null) { return false; }


            foreach (Parts parts in partsList)
            {
                // Only NIC parts are compared, by exact string, so an address already added
                // earlier in the same collection is dropped.
                if (parts.Type == PartsType.NIC && parts.Address == mac)
                {

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 仮想NICチェック
        /// </summary>
        /// <param name="vnics"></param>
        /// <param name="mac"></param>
        /// <returns></returns>
        private bool IsVirtualNic(List<string> vnics, string mac)
        {
            // A null list, which GetVnicAddressList returns for no interfaces, means no NIC is
            // virtual.
            if (vnics == null) { return false; }

            foreach (string centMac in vnics)
            {
                if (centMac == mac)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
