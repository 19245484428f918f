/*
 * Drives a remote server-management REST client to register, replace, delete or cancel discovery
 * of the agent entry for a machine, and to turn on OS status watching for it. AgentAutoDiscover is
 * the main path. It checks the address, reads the SNMP community name from the configuration DB,
 * and classifies any existing agent with GetAgent. It then runs either AutoDiscoverRest or
 * AgentReplace. Both resolve the physical machine and its BMC address, post a request, and follow
 * the returned job URL to a result. Credential and address fields are shared state filled by
 * helper calls before each request. Every ProgressMessage assignment is also logged.
 */
using System;
using System.Globalization;

namespace ZenvoNor.ActionSequence.Parts
{
    internal class EsmProvider
    {
        #region private member

        /// <summary>
        /// Names of configuration DB parameters that may override the constructor's retry
        /// arguments; GetMappingRetryValue looks them up by these exact names.
        /// </summary>
        private const string MappingRetryCount = @"MappingRetryCount";
        private const string MappingRetryWait = @"MappingRetryWait";
        /// <summary>
        /// Keys read from the parent server group's extended parameters by
        /// CheckFlagAndGetSettingValue, and used in its warning text when a read fails.
        /// </summary>
        private const string ServerStatusPollingInterval = @"ServerStatusPollingInterval";
        private const string ServerDownDetectionRetryCount = @"ServerDownDetectionRetryCount";

        /// <summary>
        /// Resource and Replace can return this text instead of a job URL. Both callers compare it
        /// ignoring case, set a progress message and return false instead of following a job.
        /// </summary>
        private const string QUERY_RETRY_ERROR = @"QueryRetryError";

        /// <summary>
        /// GetAgent reports the service-style agent only when wsManagementValid equals this value,
        /// and the plain agent only when snmpManagementValid equals SNMPMANAGEMENTVALID.
        /// </summary>
        private const int WSMANMANAGEMENTVALID = 3;
        private const int SNMPMANAGEMENTVALID = 3;

        private int mappingRetryCount;
        private int mappingRetryWait;
        private PartBase partBaseInstance;
        /// <summary>
        /// pollingInterval and detectionRetryCount stay -1 unless read from the parent server
        /// group. setting is true only when the enable flag and both values were read, and it gates
        /// the interval update in SetTaltanorDefaultSetting.
        /// </summary>
        private int pollingInterval = -1;
        private int detectionRetryCount = -1;
        private bool setting;
        /// <summary>
        /// Filled as side effects before requests. The community name is set by AgentAutoDiscover,
        /// the BMC fields by GetBmcInformation and the WS-Man fields by GetWsmanValue. They start
        /// as empty strings, and AutoDiscoverRest sends whatever they hold.
        /// </summary>
        private string snmpCommunityName = "";
        private string bmcIP = "";
        private string bmcUser = "";
        private string bmcPassword = "";
        private string wsmanUser = "";
        private string wsmanPassword = "";
        /// <summary>
        /// beforeMachine is where an existing agent is looked for and whose UUID goes to Replace.
        /// afterMachine is the target of discovery, status settings and the post-cancel check.
        /// </summary>
        private Model.Machine beforeMachine = null;
        private Model.Machine afterMachine = null;
        private string progressMessage;

        // Provider
        private Provider.ESMPRO.EsmproServerRest esmproServerRest = null;

        #endregion

        #region constructor

        /// <summary>
        /// Retry values are resolved first, each falling back to its argument when the DB has no
        /// usable value. The machine's running group and its parent then decide setting and the two
        /// watch values.
        /// </summary>
        public EsmProvider(int argMappingRetryCount, int argMappingRetryWait, PartBase instance, Model.Machine machine, Model.Machine beforeMachine)
        {
            this.mappingRetryCount = GetMappingRetryValue(MappingRetryCount, argMappingRetryCount, instance);
            this.mappingRetryWait = GetMappingRetryValue(MappingRetryWait, argMappingRetryWait, instance);

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            partBaseInstance = instance;
            afterMachine = machine;
            this.beforeMachine = beforeMachine;
            // The out parameters overwrite the fields even when setting ends false. If the polling
            // read succeeded but the retry read failed, pollingInterval keeps the value read and
            // detectionRetryCount stays -1.
            setting = CheckFlagAndGetSettingValue(machine, out pollingInterval, out detectionRetryCount);

            // Each provider owns its own client; EsmLogout disposes it.
            esmproServerRest = new Provider.ESMPRO.EsmproServerRest();
        }

        /// <summary>
        /// 自動検出キャンセル用コンストラクタ
        /// </summary>
        /// <param name="instance"></param>
        public EsmProvider(PartBase instance)
        {
            // This form leaves both machines null and setting false, so it only supports calls
            // that need the client and the owning part.
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            partBaseInstance = instance;
            esmproServerRest = new Provider.ESMPRO.EsmproServerRest();
        }

        #endregion

        #region public method
        /// <summary>
        /// ESMPROログアウト
        /// </summary>
        public void EsmLogout()
        {
            if (esmproServerRest == null)
            {
                return;
            }

            // Any exception from Dispose is swallowed, so logout never throws.
            try
            {
                esmproServerRest.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Registers the agent for afterMachine at the given address. When no agent is found for
        /// beforeMachine, it runs a new discovery and then requires an agent to be found for
        /// afterMachine. When one is found, it replaces the existing entry instead. Every failure
        /// path logs and returns false, including any exception.
        /// </summary>
        public bool AgentAutoDiscover(Model.IpAddressDefinition ip)
        {
            try
            {
                ProgressMessage = Resource.EsmPro_ParameterCheck;                

                string ipaddress = null;
                // IPAddress.None is the all-ones broadcast address, and it counts as unspecified
                // just like null.
                if (ip.IpAddress == null || ip.IpAddress == System.Net.IPAddress.None)
                {
                    partBaseInstance.Logger(DLevel.ERROR, "An IP address is not specified.");
                    return false;
                }
                ipaddress = ip.IpAddress.ToString();


                ProgressMessage = Resource.EsmPro_GetSnmp;
                // コミュニティ名を取得
                snmpCommunityName = GetSnmpCommunityName();
                // A missing CommunityName parameter returns null and stops here, but an empty
                // value passes. The name itself is masked in the log.
                if (snmpCommunityName == null)
                {
                    partBaseInstance.Logger(DLevel.ERROR, "GetSnmpCommunityName error.");
                    return false;
                }
                else
                {
                    partBaseInstance.Logger(DLevel.INFO, string.Format("CommunityName is {0}.", "********"));
                }

                // エージェントを取得
                AgentClass existAgent = AgentClass.Unknown;
                // Unknown covers both a failed connection-setting lookup and settings that match
                // neither agent kind, so either case takes the new-registration branch.
                existAgent = GetAgent(beforeMachine);
                if (existAgent == AgentClass.Unknown)
                {
                    // 取得失敗は、新規扱いにし、既存のインバンド装置が重複登録状態なら
                    // 新規登録を促す
                    // AutoDiscover			
                    partBaseInstance.Logger(DLevel.INFO, string.Format("The target[{0}] is not yet registered.", ipaddress));

                    // リトライしない。
                    // ESMPRO/ServerManagerが未登録の場合に、リトライはしない。
                    // ESMPRO/ServerManagerでハングアップをするため。
                    if (AutoDiscoverRest(ipaddress))
                    {
                        // Discovery success alone is not enough. The new entry must be found under
                        // afterMachine, or the call fails.
                        partBaseInstance.Logger(DLevel.INFO, "AutoDiscoverRest is true.(IP:{0})", ipaddress);

                        existAgent = GetAgent(afterMachine);
                        if (existAgent == AgentClass.Unknown)
                        {
                            partBaseInstance.Logger(DLevel.INFO, "Could　not get Agent.(IP:{0})", ipaddress);
                            return false;
                        }
                    }
                    else
                    {
                        partBaseInstance.Logger(DLevel.INFO, "AutoDiscoverREST is false.(IP:{0})", ipaddress);
                        return false;
                    }
                }
                else
                {
                    //すでにエージェントか登録済みの場合は
                    //UUID差し替えによるエージェント登録を行う
                    if (!AgentReplace(ipaddress))
                    {
                        partBaseInstance.Logger(DLevel.ERROR, "AgentReplace is failed.");
                        return false;
                    }
                    partBaseInstance.Logger(DLevel.WARN, "AgentReplace is true.");
                }
                return true;
            }
            catch (ArgumentException ae)
            {
                ExceptionLogger(ae);
            }
            catch (Exception e)
            {
                ExceptionLogger(e);
            }

            // Reached only after an exception has been logged.
            return false;
        }

        /// <summary>
        /// 例外イベントからのエラーログ出力
        /// </summary>
        /// <param name="e"></param>
        private void ExceptionLogger(Exception e)
        {
            // The stack trace is split on runs of three spaces, the indentation before each frame
            // in .NET traces. Each frame therefore becomes its own DEBUG line. A null trace logs
            // no frames.
            partBaseInstance.Logger(DLevel.ERROR, e.GetType().Name + " : " + e.Message);
            string stacktrace = e.StackTrace != null ? e.StackTrace : "";
            string[] trace = stacktrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in trace)
            {
                partBaseInstance.Logger(DLevel.DEBUG, "      stacktrace: " + s);
            }
        }

        /// <summary>
        /// ESM REST APIを実行し、機器を削除する
        /// </summary>
        /// <param name="machine">削除対象マシン</param>
        /// <returns>成否</returns>
        public bool AgentInstanceDelete(Model.Machine machine, Model.Machine afterGuidMachine)
        {
            bool ret = false;
            ProgressMessage = Resource.EsmPro_ParameterCheck;
            if (machine == null)
            {
                partBaseInstance.Logger(DLevel.WARN, "machine is null");
                return false;
            }
            if (afterGuidMachine == null)
            {
                partBaseInstance.Logger(DLevel.WARN, "afterGuidMachine is null");
                return false;
            }
            try
            {
                AgentClass existAgent = GetAgent(machine);
                if (existAgent == AgentClass.Unknown)
                {
                    partBaseInstance.Logger(DLevel.INFO, "The target[{0}] is not registered.",machine.Name);
                    return true;
                }
                else
                {
                    ProgressMessage = Resource.EsmPro_DemandDeleteInband;
                    partBaseInstance.Logger(DLevel.DEBUG, "machine:{0}, afterGuidMachine:{1}, ", machine.Name, afterGuidMachine.Name);
                    ret = esmproServerRest.ReleaseSettings(machine.Uuid.ToString(), afterGuidMachine.Uuid.ToString());
                    partBaseInstance.Logger(DLevel.INFO, "Deleted ServerAgent:{0}", ret.ToString());                    
                }
            }
            catch (Exception e)
            {
                ExceptionLogger(e);
            }
            return ret;
        }
        #endregion

        #region private method

        /// <summary>
        /// ESM API AutoDiscoverRestを呼び出し機器を登録する
        /// </summary>
        /// <param name="ipaddress"></param>
        /// <returns>成否</returns>
        private bool AutoDiscoverRest(string ipaddress)
        {
            try
            {
                // API実行
                ProgressMessage = Resource.EsmPro_DemandAutomaticDiscovery;

                bool wsmanValid = false;
                string jobresultUrl = string.Empty;
                Model.Machine physicalMachine = null;

                // False when there is no WS-Man admin account, or its name or decoded password is
                // empty; the request is still sent with this flag off.
                wsmanValid = GetWsmanValue(afterMachine);

                physicalMachine = IsLogicalMachine(afterMachine) ? GetPhysicalMachine(afterMachine) : afterMachine;
                if (physicalMachine == null)
                {
                    partBaseInstance.Logger(DLevel.ERROR, "PhysicalMachine = null");
                    return false;
                }

                // With getAccount false only bmcIP is refreshed. bmcUser and bmcPassword keep
                // whatever they already held, which is empty unless an earlier call loaded an
                // account.
                GetBmcInformation(physicalMachine, false);
                // The community name is masked here, and neither password is written to the log.
                partBaseInstance.Logger(DLevel.WARN, "TargetAddr = {0}, PhysicalUUID = {1}, AfterUUID = {2}, bmcIP = {3}, bmcUser = {4}, SnmpCommunity = {5}, wsmanUser = {6}", ipaddress, physicalMachine.Uuid.ToString(), afterMachine.Uuid.ToString(), bmcIP, bmcUser, "********", wsmanUser);
                jobresultUrl = esmproServerRest.Resource(ipaddress, physicalMachine.Uuid.ToString(), afterMachine.Uuid.ToString(), bmcIP, bmcUser, bmcPassword, true, snmpCommunityName, wsmanValid, wsmanUser, wsmanPassword);
                if (string.IsNullOrEmpty(jobresultUrl))
                {
                    partBaseInstance.Logger(DLevel.WARN, "jobresultUrl = null");
                    return false;
                }
                if (jobresultUrl.Equals(QUERY_RETRY_ERROR, StringComparison.OrdinalIgnoreCase))
                {
                    ProgressMessage = Resource.EsmPro_SituationConfirmationAutoDiscovery;
                    partBaseInstance.Logger(DLevel.WARN, "Query retry error");
                    return false;
                }

                partBaseInstance.Logger(DLevel.DEBUG, "JobResult start.");
                Provider.ESMPRO.JobResult jobresult = esmproServerRest.JobResult(jobresultUrl);

                if (jobresult == null)
                {
                    partBaseInstance.Logger(DLevel.WARN, "jobresult is null");
                    return false;
                }
                // This comparison is case-sensitive, unlike the retry-error check, so "Success"
                // fails. A null cooperationResult throws and ends in the catch with false.
                if (jobresult.cooperationResult.Equals("success"))
                {
                    partBaseInstance.Logger(DLevel.WARN, "jobresult success(GUID:{0})", jobresult.guid);
                }
                else
                {
                    partBaseInstance.Logger(DLevel.WARN, "jobresult {0}(GUID:{1})", jobresult.cooperationResult, jobresult.guid);
                    return false;
                }
                
                partBaseInstance.Logger(DLevel.DEBUG, "AutoDiscoverRest end.");
                return true;
            }
            catch (ArgumentException ae)
            {
                ExceptionLogger(ae);
            }
            catch (Exception e)
            {
                ExceptionLogger(e);
            }

            return false;
        }

        /// <summary>
        /// Classifies the agent from the machine's connection settings and catches nothing itself.
        /// The WS-Man test runs first, so settings valid for both with a service-type name give
        /// SAS. Contains is case-sensitive, while the SNMP names are compared ignoring case.
        /// </summary>
        public AgentClass GetAgent(Model.Machine machine)
        {
            ProgressMessage = Resource.EsmPro_SearchAgent;
            // ESM API ConnectionSetting呼び出し
            Provider.ESMPRO.ConnectionSetting connectionSetting = esmproServerRest.ConnectionSetting(machine);
            if (connectionSetting == null)
            {
                partBaseInstance.Logger(DLevel.ERROR, "GetAgent error.");
                return AgentClass.Unknown;
            }
            partBaseInstance.Logger(DLevel.WARN, "machine={0}, snmpManagementValid={1}, wsManagementValid={2}, systemMagementType={3}", machine.Name, connectionSetting.snmpManagementValid, connectionSetting.wsManagementValid, connectionSetting.systemManagementType);

            // Example: wsManagementValid 3 with type "ServerAgentService_x" gives SAS. With
            // snmpManagementValid 3 and "serveragentlite", the WS-Man test fails and the SNMP test
            // gives SA.
            if (connectionSetting.wsManagementValid == WSMANMANAGEMENTVALID && connectionSetting.systemManagementType.Contains("ServerAgentService_"))
            {
                return AgentClass.SAS;
            }
            else if(connectionSetting.snmpManagementValid == SNMPMANAGEMENTVALID && ((connectionSetting.systemManagementType.Equals("ServerAgent", StringComparison.OrdinalIgnoreCase)) || (connectionSetting.systemManagementType.Equals("ServerAgentLite", StringComparison.OrdinalIgnoreCase))))
            {
                return AgentClass.SA;
            }                           
            partBaseInstance.Logger(DLevel.ERROR, "GetAgent error.");
            
            return AgentClass.Unknown;
        }

        /// <summary>
        /// TALTANOR 初期設定
        /// </summary>
        /// <param name="esmAgent"></param>
        /// <returns></returns>
        public bool SetTaltanorDefaultSetting(AgentClass esmAgent)
        {
            try
            {
                ProgressMessage = Resource.EsmPro_SetMonitoringVital;
                bool result = true;
                Provider.ESMPRO.ConnectionSetting connectionSetting = esmproServerRest.ConnectionSetting(afterMachine);
                if (connectionSetting == null)
                {
                    partBaseInstance.Logger(DLevel.WARN, "connectionSetting == null");
                    return false;
                }
                partBaseInstance.Logger(DLevel.DEBUG, "osStatusWatch={0}, registerAlertByStatus={1}, osStatusWatchInterval={2}, osStatusWatchRetryCount={3}", connectionSetting.osStatusWatch, connectionSetting.registerAlertByStatus, connectionSetting.osStatusWatchInterval, connectionSetting.osStatusWatchRetryCount);

                // SAS checks the ping-watch flags and passes true as the last argument. Any other
                // kind, Unknown included, checks the status-watch flags and passes false.
                if (esmAgent == AgentClass.SAS)
                {
                    if (connectionSetting.osStatusPingWatch == false || connectionSetting.registerAlertByPingStatus == false)
                    {
                        partBaseInstance.Logger(DLevel.DEBUG, "start ConnectionSetting_osStatusWatch(SAS)");
                        result = esmproServerRest.ConnectionSettingOsStatusWatch(afterMachine, true, true, true);
                    }
                }
                else
                {
                    if (connectionSetting.osStatusWatch == false || connectionSetting.registerAlertByStatus == false)
                    {
                        partBaseInstance.Logger(DLevel.DEBUG, "start ConnectionSetting_osStatusWatch(SA)");
                        result = esmproServerRest.ConnectionSettingOsStatusWatch(afterMachine, true, true, false);
                    }
                }

                // result stays true when both flags were already on, so no warning is raised when
                // no change was needed.
                if (result == false)
                {
                    partBaseInstance.StatusDescriptionWithLevel(this, new MessageEventArgs(Resource.EsmPro_FailedSetMonitoringVital, EventHistoryLevel.W, partBaseInstance.Progress));
                    partBaseInstance.Logger(DLevel.INFO, Resource.EsmPro_FailedSetMonitoringVital);
                }

                if (setting)
                {
                    // result is reused here, so the outcome of the watch step plays no further
                    // part.
                    result = esmproServerRest.ConnectionSetting_osStatusWatchSetting(afterMachine, pollingInterval, detectionRetryCount);
                    partBaseInstance.Logger(DLevel.INFO, "Try to set pollingInterval to {0} and set retryCount to {1}.",
                        pollingInterval, detectionRetryCount);
                    if (result == false)
                    {
                        ProgressMessage = Resource.EsmPro_SetMonitoringInterval;
                        partBaseInstance.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.EsmPro_FailedToSetMonitoringInterval, pollingInterval, detectionRetryCount), EventHistoryLevel.W, partBaseInstance.Progress));
                        partBaseInstance.Logger(DLevel.INFO, "Failed to set pollingInterval/detectionRetryCount.");

                    }
                }
                else
                {
                    partBaseInstance.Logger(DLevel.INFO, "Not set ServerStatusPollingInterval and ServerDownDetectionRetryCount.");
                }
                partBaseInstance.Logger(DLevel.INFO, "SetSsscDefaultSetting complete.");
                return true;
            }
            catch (ArgumentException ae)
            {
                ExceptionLogger(ae);
            }
            catch (Exception e)
            {
                ExceptionLogger(e);
            }
            partBaseInstance.Logger(DLevel.ERROR, "SetTaltanorDefaultSetting is error.");
            return false;
        }

        /// <summary>
        /// 自動検出をキャンセル
        /// </summary>
        /// <returns></returns>
        public bool AgentAutoDiscoverCancel()
        {
            ProgressMessage = Resource.EsmPro_CancelDemandAutomaticDiscovery;
            if (string.IsNullOrEmpty(esmproServerRest.ResponseUrl))
            {
                partBaseInstance.Logger(DLevel.INFO, "jobStatusUrl is null.");
                return false;
            }

            bool result = false;
            try
            {
                result = esmproServerRest.Cancel(esmproServerRest.ResponseUrl);
            }
            catch (Exception e)
            {
                ExceptionLogger(e);
                partBaseInstance.Logger(DLevel.ERROR, "Cancel error:{0}.", e.Message);
                return false;
            }

            if (result)
            {
                partBaseInstance.Logger(DLevel.INFO, "AgentAutoDiscoverCancel complete.");
                // Clearing the message also logs an empty DEBUG line through the setter.
                ProgressMessage = string.Empty;
                return true;
            }
            else
            {
                AgentClass existAgent = AgentClass.Unknown;
                existAgent = GetAgent(afterMachine);
                if (existAgent == AgentClass.Unknown)
                {
                    partBaseInstance.Logger(DLevel.ERROR, "Could not get agent.");
                    return true;
                }
                partBaseInstance.Logger(DLevel.ERROR, "Cancel error.");
                return false;
            }

        }

        /// <summary>
        /// SNMPコミュニティ名を取得
        /// </summary>
        /// <returns></returns>
        public static string GetSnmpCommunityName()
        {
            using (ZenvoNor.ConfigurationManagement.Transaction trans =
                ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.GeneralParameter dao
                    = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>();

                Model.GeneralParameter param = dao.Read("CommunityName");
                if (param == null)
                {
                    return null;
                }
                return param.Value;
            }
        }

        /// <summary>
        /// CMDBから取得したリトライ設定値を返却
        /// </summary>
        /// <param name="valueName"></param>
        /// <param name="defaultValue"></param>
        /// <param name="partBase"></param>
        /// <returns></returns>
        private static int GetMappingRetryValue(string valueName, int defaultValue, PartBase partBase)
        {
            int retryValue = defaultValue;
            try
            {
                using (ZenvoNor.ConfigurationManagement.Transaction trans =
                ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.GeneralParameter dao
                        = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>();

                    Model.GeneralParameter param = dao.Read(valueName);

                    if (param != null)
                    {
                        if (!int.TryParse(param.Value, out retryValue))
                        {
                            retryValue = defaultValue;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                partBase.Logger(DLevel.ERROR, e.GetType().Name + " : " + e.Message);
                string stacktrace = e.StackTrace != null ? e.StackTrace : "";
                string[] trace = stacktrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in trace)
                {
                    partBase.Logger(DLevel.DEBUG, "      stacktrace: " + s);
                }
            }
            partBase.Logger(DLevel.WARN, "{0} is {1}", valueName, retryValue);
            return retryValue;
        }

        /// <summary>
        /// ActionSequenceのESM設定フラグがEnableかチェック
        /// </summary>
        /// <returns></returns>
        private bool CheckFlagAndGetSettingValue(Model.Machine machine, out int polling, out int retry)
        {
            bool enable = false;
            Model.ServerGroup runningServerGroup = DataAccess.ServerGroup.GetRunning(machine);
            Model.ServerGroup parentServerGroup = DataAccess.ServerGroup.GetParent(runningServerGroup);

            polling = -1;
            retry = -1;
            try
            {
                if (!bool.TryParse(parentServerGroup.ExtendedParameters["EnableESMPROSettings"], out enable))
                {
                    partBaseInstance.Logger(DLevel.INFO, "Failed to get EnableESMPROSettings.");
                }
            }
            catch (Exception e)
            {
                ExceptionLogger(e);
            }

            if (enable)
            {
                try
                {
                    // A failed read of either value raises a warning event naming the key and
                    // returns false. No interval update is pushed later as a result.
                    polling = GetSettingValueFromDB(parentServerGroup, ServerStatusPollingInterval);
                }
                catch
                {
                    partBaseInstance.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.DataRead_InformationNotFound, ServerStatusPollingInterval), EventHistoryLevel.W, partBaseInstance.Progress));
                    partBaseInstance.Logger(DLevel.INFO, "Happend Exception in GetSettingValueFromDB().");
                    return false;
                }

                try
                {
                    retry = GetSettingValueFromDB(parentServerGroup, ServerDownDetectionRetryCount);
                    return true;
                }
                catch
                {
                    partBaseInstance.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.DataRead_InformationNotFound, ServerDownDetectionRetryCount), EventHistoryLevel.W, partBaseInstance.Progress));
                    partBaseInstance.Logger(DLevel.INFO, "Happend Exception in GetSettingValueFromDB().");
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// 設定値をCMDBから取得する
        /// </summary>
        /// <param name="serverGroup"></param>
        /// <param name="paramKey"></param>
        /// <returns></returns>
        private int GetSettingValueFromDB(Model.ServerGroup serverGroup, string paramKey)
        {
            int value = int.Parse(serverGroup.ExtendedParameters[paramKey]);
            partBaseInstance.Logger(DLevel.INFO, "{0} value is {1}.", paramKey, value);
            return value;
        }

        /// <summary>
        /// ESMがインストール済みか
        /// </summary>
        /// <returns></returns>
        public static bool IsInstalledESM()
        {
            try
            {
                using (Microsoft.Win32.RegistryKey esmPath = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\ESMSM"))
                {
                    if (esmPath != null)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                PartsLog.Logger(DLevel.ERROR, e.GetType().Name + " : " + e.Message);
                string stacktrace = e.StackTrace != null ? e.StackTrace : "";
                string[] trace = stacktrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in trace)
                {
                    PartsLog.Logger(DLevel.DEBUG, "      stacktrace: " + s);
                }
            }
            
            return false;
        }

        /// <summary>
        /// ESMINSTALLMODEチェック
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        public static bool IsEntryServerManager(Model.Machine machine)
        {
            if (machine == null)
            {
                return false;
            }

            Model.ServerGroup serverGroup = DataAccess.ServerGroup.GetRunning(machine);
            if (serverGroup == null)
            {
                return false;
            }

            Model.ServerGroup parentGroup = DataAccess.ServerGroup.GetParent(serverGroup);
            if (parentGroup == null)
            {
                return false;
            }
            bool IsEntryServerManager;
            if (parentGroup.ExtendedParameters.ContainsKey("IsEntryServerManager")
                && bool.TryParse(parentGroup.ExtendedParameters["IsEntryServerManager"], out IsEntryServerManager))
            {
                return IsEntryServerManager;
            }

            return true; //default 
        }
        
        /// <summary>
        /// ESM API Replaceを呼び出し機器を登録する
        /// </summary>
        /// <param name="ipaddress"></param>
        /// <returns>成否</returns>
        private bool AgentReplace(string ipaddress)
        {
            try
            {

                // API実行
                ProgressMessage = Resource.EsmPro_DemandReplace;

                Model.Machine physicalMachine = null;
                string jobresult_url = string.Empty;

                physicalMachine = IsLogicalMachine(afterMachine) ? GetPhysicalMachine(afterMachine) : afterMachine;
                if (physicalMachine == null)
                {
                    partBaseInstance.Logger(DLevel.ERROR, "PhysicalMachine = null");
                    return false;
                }
                // Only the bmcIP field set by this call is used; the return value is ignored.
                GetBmcInformation(physicalMachine, false);
                jobresult_url = esmproServerRest.Replace(ipaddress, beforeMachine.Uuid.ToString(), beforeMachine.Uuid.ToString(), string.Empty, physicalMachine.Uuid.ToString(), afterMachine.Uuid.ToString(), bmcIP);
                if (string.IsNullOrEmpty(jobresult_url))
                {
                    partBaseInstance.Logger(DLevel.WARN, "jobresultUrl = null");
                    return false;
                }
                if (jobresult_url.Equals(QUERY_RETRY_ERROR,StringComparison.OrdinalIgnoreCase))
                {
                    ProgressMessage = Resource.EsmPro_SituationConfirmationAutoDiscovery;
                    partBaseInstance.Logger(DLevel.WARN, "Query retry error");
                    return false;
                }

                partBaseInstance.Logger(DLevel.WARN, "Replace_JobResult start");
                Provider.ESMPRO.JobResult jobresult = esmproServerRest.JobResult(jobresult_url);
                if (jobresult == null)
                {
                    partBaseInstance.Logger(DLevel.WARN, "jobresult is null");
                    return false;
                }
                else
                {
                    if (jobresult.cooperationResult.Equals("success"))
                    {
                        partBaseInstance.Logger(DLevel.WARN, "jobresult success(GUID:{0})", jobresult.guid);
                        return true;
                    }
                    else
                    {
                        partBaseInstance.Logger(DLevel.WARN, "jobresult {0}(GUID:{1})", jobresult.cooperationResult, jobresult.guid);
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionLogger(e);
            }

            return false;
        }

        /// <summary>
        /// レジストリキーから値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool GetRegistryKey(string key, out int value)
        {
            try
            {
                using (Microsoft.Win32.RegistryKey registrykey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\ActionSequence", false))
                {
                    value = Convert.ToInt32(registrykey.GetValue(key, "invalid value"));
                    return true;
                }
            }
            catch(Exception)
            {
                value = -1;
                return false;
            }
        }

        private bool IsLogicalMachine(Model.Machine machine)
        {
            // Tests only the LogicalPartitioned bit; other sub-type bits set alongside it make no
            // difference.
            return ((machine.MachineSubType & MachineSubType.LogicalPartitioned) == MachineSubType.LogicalPartitioned);
        }

        /// <summary>
        /// Any exception is logged and yields null, which both callers treat as failure, as they do
        /// a null from ReadPhysical.
        /// </summary>
        private Model.Machine GetPhysicalMachine(Model.Machine logicalMachine)
        {
            Model.Machine physicalMachine = null;
            try
            {
                using (ZenvoNor.ConfigurationManagement.Transaction transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    physicalMachine = machineDao.ReadPhysical(logicalMachine);
                }
            }
            catch(Exception e)
            {
                partBaseInstance.Logger(DLevel.ERROR, "Failed to get physical machine from logical machine." + e.Message);
            }
            
            return physicalMachine;
        }
        
        /// <summary>
        /// Resolves the BMC address from the machine's power-control account. Host names go through
        /// DNS, taking the first address returned, and literal IPv4 or IPv6 text is parsed and
        /// normalised. Other hostname types and a missing account leave bmcIP unchanged. With
        /// getAccount true, it also stores a non-empty user name and decoded password. Any failure
        /// clears all three fields and returns an empty string.
        /// </summary>
        public string GetBmcInformation(Model.Machine machine, bool getAccount = false)
        {
            Model.MachineAccount account = null;
            string temp = string.Empty;
            try
            {
                using (ZenvoNor.ConfigurationManagement.Transaction trans = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.MachineAccount dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.MachineAccount>();
                    account = dao.Read(machine.Identifier, ConnectType.PowerControl);
                }
                if (account != null)
                {
                    switch (account.HostnameType)
                    {
                        case HostnameType.DomainName:
                        case HostnameType.Name:
                            // A name that resolves to nothing either throws or yields an empty
                            // array whose [0] throws; both reach the catch.
                            bmcIP = System.Net.Dns.GetHostAddresses(account.Hostname)[0].ToString();
                            break;
                        case HostnameType.IPv6:
                        case HostnameType.IPv4:
                            bmcIP = System.Net.IPAddress.Parse(account.Hostname).ToString();
                            break;
                    }
                    if (getAccount == false)
                    {
                        return bmcIP;
                    }
                    if (!string.IsNullOrEmpty(account.UserName))
                    {
                        bmcUser = account.UserName;
                    }
                    temp = ZenvoNor.Encoding.Decode(account.Password);
                    if (!string.IsNullOrEmpty(temp))
                    {
                        bmcPassword = temp;
                    }
                }
            }
            catch (Exception)
            {
                bmcIP = string.Empty;
                bmcUser = string.Empty;
                bmcPassword = string.Empty;
                partBaseInstance.Logger(DLevel.ERROR, string.Format("Failed to get BMCIP"));
            }
            return bmcIP;
        }
        #region GetWsmanValue

        /// <summary>
        /// Takes the first account profile whose role flags include the WS-Man OS administrator
        /// bit. It returns null when the host profile is missing or no profile has that bit.
        /// </summary>
        private Model.AccountProfile GetWsmanAccount(Model.Machine m)
        {
            //ホスト情報取得
            Model.CustomProfile host = VMOperationUtil.GetHostProfile(m);
            if (host == null)
                return null;

            Model.AccountProfile account = null;
            //WS-MAN OS管理者 特定
            foreach (Model.AccountProfile accountProfile in host.AccountProfiles)
            {
                if ((accountProfile.RoleType & AccountRoleType.WSMANOperationSystemAdministrator) == AccountRoleType.WSMANOperationSystemAdministrator)
                {
                    account = accountProfile;
                    break;
                }
            }
            return account;
        }

        /// <summary>
        /// Returns true only when both the account name and the decoded password are non-empty. If
        /// only the password is missing, wsmanUser is already set when false is returned.
        /// </summary>
        private bool GetWsmanValue(Model.Machine machine)
        {
            string temp = string.Empty;

            Model.AccountProfile account = GetWsmanAccount(machine);
            if (account == null)
            {
                partBaseInstance.Logger(DLevel.DEBUG, "accountProfile = null");
                return false;
            }

            //WS-MAN OS管理者 ユーザー設定
            if (!string.IsNullOrEmpty(account.Name))
            {
                wsmanUser = account.Name;
            }
            else
            {
                return false;
            }

            //WS-MAN OS管理者 パスワード設定
            temp = ZenvoNor.Encoding.Decode(account.Password);

            if (!string.IsNullOrEmpty(temp))
            {
                wsmanPassword = temp;
            }
            else
            {
                return false;
            }
            return true;
        }
        #endregion
        #endregion

        #region enum

        /// <summary>
        /// Undef has the same value 0 as Unknown, so it compares equal to Unknown everywhere.
        /// </summary>
        internal enum AgentClass
        {
            Unknown = 0,
            SA = 1,
            SAS = 2,
            // 022 parts: another version's spelling
            Undef = Unknown,
        }

        #endregion

        #region property
        /// <summary>
        /// The setter writes each new message to the DEBUG log, so partBaseInstance must already be
        /// set. Both constructors assign it before anything sets this property.
        /// </summary>
        public string ProgressMessage
        {
            get
            {
                return this.progressMessage;
            }

            set
            {
                this.progressMessage = value;
                partBaseInstance.Logger(DLevel.DEBUG, progressMessage);
            }
        }

        /// <summary>
        /// Returns the same client instance this provider uses, so calls made through it share its
        /// state, such as the last ResponseUrl.
        /// </summary>
        public Provider.ESMPRO.EsmproServerRest EsmproServerRest 
        {
            get
            {
                return esmproServerRest;
            }
        }
        #endregion
    }
}
