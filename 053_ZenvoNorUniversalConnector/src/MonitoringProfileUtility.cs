/*
 * Static helpers for monitoring profiles. They validate profile settings against fixed tables of
 * metric names, metric IDs and intervals, build the per-host data that a profile is applied with,
 * and merge custom properties. They also read the iStorage monitoring settings from the registry
 * and describe which groups and hosts a profile targets. CheckMonitoringProfile relies on the two
 * table methods, each of which builds a new dictionary on every call. CreateMonitoringHost works
 * inside the caller's transaction with maps the caller supplies, such as the one
 * GetAllCustomProperties returns, and passes those properties through GetVariables. GetTargetList
 * produces the mixed list of groups and hosts that GetTargetName then formats.
 */
using System.Collections;
using ZenvoNor.Model;
using System.Collections.Generic;
using QI = System.Collections.Generic;
using System;
using System.Net;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ManagementLog = ZenvoNor.DataAccess.ManagementLog;
using Microsoft.Win32;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// The class holds no state except the public directAccessList, and every method is static.
    /// </summary>
    class MonitoringProfileUtility
    {
        /// <summary>
        /// Empties the identifiers of settings and their thresholds that are to be written as rows of their own (a copy
        /// of a profile, a target's copy of one): the DAOs make new ones when empty.
        /// </summary>
        public static void ClearIdentifiers(IEnumerable<MonitoringSetting> settings)
        {
            // The settings are changed in place, so the caller's own objects lose their
            // identifiers.
            foreach (MonitoringSetting setting in settings)
            {
                setting.Identifier = Guid.Empty;
                foreach (MonitoringThreshold threshold in setting.MonitoringThresholds)
                {
                    threshold.Identifier = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Registry location and value names for the iStorage monitoring settings, read by the
        /// iStorage getters below.
        /// </summary>
        private const string REGKEY_ISTORAGE_ROOT = @"SOFTWARE\CALTETIX\PVM\SysmonPerf\iStorage";

        private const string REGKEY_ENABLE = "Enable";
        private const string REGKEY_PROFILE_NAME = "MonitoringProfileName";
        private const string REGKEY_SYSMON_IP = "SysmonServerIP";
        private const string REGKEY_SYSMON_PORT = "SysmonServerPort";

        private const int DEFAULT_ENABLE = 0;
        private const string DEFAULT_PROFILE_NAME = "";
        private const string DEFAULT_SYSMON_IP = "127.0.0.1";
        private const string DEFAULT_SYSMON_PORT = "26200";

        /// <summary>
        /// Monitoring名称一覧を返却
        /// </summary>
        /// <returns>Monitoring名称一覧</returns>
        public static Dictionary<string, int> EnumerateMonitoringNames()
        {
            // Maps each accepted metric name to the ID a setting must carry with it.
            // CheckMonitoringProfile rejects a nonzero MetricId whose name is absent or maps to a
            // different ID. Names are matched exactly, including case and spacing, so "CPU
            // Usage(%)" without the space is unknown. A new dictionary is built on each call.
            return new Dictionary<string, int> {
                       { "CPU Usage (%)", 1 },
                       { "CPU System Usage (%)", 2 },
                       { "CPU User Usage (%)", 3 },
                       { "CPU Usage (MHz)", 4 },
                       { "Guest CPU Usage (%)", 11 },
                       { "Guest CPU Usage (MHz)", 12 },
                       { "Host CPU Usage (%)", 13 },
                       { "Host CPU Usage (MHz)", 14 },
                       { "Disk Transfer Rate (Bytes/sec)", 21 },
                       { "Disk IO Count (IO/sec)", 22 },
                       { "Disk Read Transfer Rate (Bytes/sec)", 23 },
                       { "Disk Read Count (IO/sec)", 24 },
                       { "Disk Write Transfer Rate (Bytes/sec)", 25 },
                       { "Disk Write Count (IO/sec)", 26 },
                       { "Disk Space (MB)", 27 },
                       { "Disk Space Ratio (%)", 28 },
                       { "Guest Disk Transfer Rate (Bytes/sec)", 31 },
                       { "Guest Disk IO Count (IO/sec)", 32 },
                       { "Guest Disk Read Transfer Rate (Bytes/sec)", 33 },
                       { "Guest Disk Read Count (IO/sec)", 34 },
                       { "Guest Disk Write Transfer Rate (Bytes/sec)", 35 },
                       { "Guest Disk Write Count (IO/sec)", 36 },
                       { "Guest Disk Usage (MB)", 37 },
                       { "Guest Disk Usage (%)", 38 },
                       { "Network Packet Transfer Rate (Bytes/sec)", 41 },
                       { "Network Packet Reception Rate (Bytes/sec)", 42 },
                       { "Network Packet Transmission Rate (Bytes/sec)", 43 },
                       { "Guest Network Transfer Rate (Bytes/sec)", 51 },
                       { "Physical Memory Space (MB)", 61 },
                       { "Physical Memory Space Ratio (%)", 62 },
                       { "Guest Memory Usage (%)", 71 },
                       { "Guest Memory Usage (MB)", 72 },
                       { "Host Memory Usage (%)", 73 },
                       { "Host Memory Usage (MB)", 74 },
                       { "Current Power (W)", 101 },
                       { "VMNumber.Capacity", 200 },
                       { "VMNumber.Consumed", 201 },
                       { "VMNumber.Consumed (%)", 202 },
                       { "VMNumber.Unused", 203 },
                       { "VMNumber.Unused (%)", 204 },
                       { "VMNumber.Reserved", 205 },
                       { "VMNumber.Reserved (%)", 206 },
                       { "VMNumber.ActuallyConsumed", 207 },
                       { "VMNumber.ActuallyConsumed (%)", 208 },
                       { "CPU.Capacity (MHz)", 209 },
                       { "CPU.Consumed (MHz)", 210 },
                       { "CPU.Consumed (%)", 211 },
                       { "CPU.Unused (MHz)", 212 },
                       { "CPU.Unused (%)", 213 },
                       { "CPU.Reserved (MHz)", 214 },
                       { "CPU.Reserved (%)", 215 },
                       { "CPU.ActuallyConsumed (MHz)", 216 },
                       { "CPU.ActuallyConsumed (%)", 217 },
                       { "vCPUNumber.Capacity", 218 },
                       { "vCPUNumber.Consumed", 219 },
                       { "vCPUNumber.Consumed (%)", 220 },
                       { "vCPUNumber.Unused", 221 },
                       { "vCPUNumber.Unused (%)", 222 },
                       { "vCPUNumber.Reserved", 223 },
                       { "vCPUNumber.Reserved (%)", 224 },
                       { "vCPUNumber.ActuallyConsumed", 225 },
                       { "vCPUNumber.ActuallyConsumed (%)", 226 },
                       { "Memory.Capacity (MB)", 227 },
                       { "Memory.Consumed (MB)", 228 },
                       { "Memory.Consumed (%)", 229 },
                       { "Memory.Unused (MB)", 230 },
                       { "Memory.Unused (%)", 231 },
                       { "Memory.Reserved (MB)", 232 },
                       { "Memory.Reserved (%)", 233 },
                       { "Memory.ActuallyConsumed (MB)", 234 },
                       { "Memory.ActuallyConsumed (%)", 235 },
                       { "Datastore.Capacity (GB)", 236 },
                       { "Datastore.Consumed (GB)", 237 },
                       { "Datastore.Consumed (%)", 238 },
                       { "Datastore.Unused (GB)", 239 },
                       { "Datastore.Unused (%)", 240 },
                       { "Datastore.Reserved (GB)", 241 },
                       { "Datastore.Reserved (%)", 242 },
                       { "Datastore.ActuallyConsumed (GB)", 243 },
                       { "Datastore.ActuallyConsumed (%)", 244 },
            };
        }

        /// <summary>
        /// Monitoring間隔
        /// </summary>
        /// <returns>Monitoring名称間隔</returns>
        public static Dictionary<string, int> EnumerateMonitoringInterval()
        {
            // Values are seconds computed from each label's duration: "00:05" gives 300, "04:00"
            // gives 14400, "1" gives 86400 and "30" gives 2592000. CheckMonitoringProfile looks
            // only at the values, so a setting's Interval must equal one of these eight second
            // counts; the labels are never compared.
            return new Dictionary<string, int> {
                       { "00:01", (int)TimeSpan.FromMinutes(     1).TotalSeconds },
                       { "00:05", (int)TimeSpan.FromMinutes(     5).TotalSeconds },
                       { "00:30", (int)TimeSpan.FromMinutes(    30).TotalSeconds },
                       { "01:00", (int)TimeSpan.FromHours  (     1).TotalSeconds },
                       { "04:00", (int)TimeSpan.FromHours  (     4).TotalSeconds },
                       { "1",     (int)TimeSpan.FromDays   (     1).TotalSeconds },
                       { "7",     (int)TimeSpan.FromDays   (     7).TotalSeconds },
                       { "30",    (int)TimeSpan.FromDays   (    30).TotalSeconds },
            };
        }

        /// <summary>
        /// 監視選択が正しいかチェック
        /// </summary>
        /// <remarks>
        /// 監視対象名称、監視対象ID、監視間隔が定義ファイルに定義されているものが
        /// 利用されているか、監視時間間隔の異なる同一監視対象IDがないかなどのチェックを行う
        /// </remarks>
        /// <param name="settingList">監視設定リスト</param>
        public static bool CheckMonitoringProfile(IList<MonitoringSetting> settingList)
        {
            // A null or empty list counts as valid.
            if (settingList == null || settingList.Count == 0)
            {
                return true;
            }

            // Both tables are built once per call and reused for every setting. metricList
            // collects the nonzero IDs seen so far so that duplicates can be caught.
            Dictionary<string, int> dict       = EnumerateMonitoringNames();
            Dictionary<string, int> intervals  = EnumerateMonitoringInterval();
            List<int>               metricList = new List<int>();

            foreach (MonitoringSetting setting in settingList)
            {
                // 設定された監視IDがなければエラー
                if (string.IsNullOrEmpty(setting.Name))
                    return false;

                // MetricId 0 skips both the name-to-ID check and the duplicate check. Such a
                // setting only needs a non-empty name and a listed interval, so any number of them
                // may share a name.
                if (setting.MetricId != 0)
                {
                    // 不明な名称の監視ならエラー
                    if (dict.ContainsKey(setting.Name) == false)
                        return false;

                    // 名称とIDの辞書に登録されている名称とIDが異なればエラー
                    if (dict[setting.Name] != setting.MetricId)
                        return false;
                }

                // 不明な監視間隔ならエラー
                if (intervals.ContainsValue(setting.Interval) == false)
                {
                    // Example: Interval 600 is not among the listed values (60, 300, 1800, 3600,
                    // 14400, 86400, 604800, 2592000), so the whole list fails.
                    return false;
                }
                // Example: two settings named "CPU Usage (%)" with MetricId 1 each pass the
                // earlier checks. The second then finds 1 already in metricList, and the method
                // returns false. The first failing setting ends the scan.
                if (setting.MetricId != 0)
                {
                    // 同一IDを複数設定していたらエラー
                    if (metricList.Contains(setting.MetricId))
                        return false;

                    metricList.Add(setting.MetricId);
                }
            }
            return true;
        }

        /// <summary>
        /// 監視対象ホスト情報作成
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="serverDefinition">監視対象のサーバ定義</param>
        /// <param name="monitoringProfile">適用される監視プロファイル</param>
        /// <param name="hostIdAndIpList">サーバ定義IDとIPアドレスのリスト</param>
        /// <param name="customProperties">ホスト定義IDとカスタムプロパティ名とカスタムプロパティ値のリスト</param>
        public static MonitoringHost CreateMonitoringHost(
            Transaction session,
            ServerDefinition serverDefinition,
            MonitoringProfile monitoringProfile,
            Dictionary<Guid, IPAddress> hostIdAndIpList,
            Dictionary<Guid, Dictionary<string, string>> customProperties
            )
        {
            // Every lookup below runs in the caller's session; this method neither opens nor
            // disposes a transaction.
            MonitoringHost host = new MonitoringHost();

            // サーバ定義の設定
            host.serverDefinition = serverDefinition;

            // 監視プロファイルの設定
            host.monitoringProfile = monitoringProfile;

            // マシン定義の設定
            host.machineDetail = new List<MachineDetail>(MachineUtility.CollectMachineDetail(session, new List<Guid>() { serverDefinition.MachineId }))[0];
            // The address is cleared first so that a server missing from hostIdAndIpList ends up
            // with a null IP rather than whatever CollectMachineDetail supplied.
            host.machineDetail.IpAddress = null;
            if(hostIdAndIpList.ContainsKey(serverDefinition.Identifier))
            {
                host.machineDetail.IpAddress = hostIdAndIpList[serverDefinition.Identifier];
            }

            // サーバ定義のパスワードを設定
            host.serverDefinition.Password = UserManagement.ReplacePassword(serverDefinition.Password);

            // グループ情報から対象ホストのOSタイプを解決する。
            var serverGroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
            // The group passed to GetOSType is the one named by RunningGroupId, read through the
            // same session.
            host.serverDefinition.OperatingSystem = HostUtility.GetOSType(session, serverDefinition, serverGroupDao.Read(serverDefinition.RunningGroupId));

            // 変数の作成
            host.variables = GetVariables(host.serverDefinition, customProperties);

            return host;
        }

        /// <summary>
        /// カスタムプロパティデータの条件に合うKeyValueList作成
        /// </summary>
        /// <remarks>
        /// 同じプロパティでもマシン定義とグループ定義ととホスト定義に設定されていて、
        /// KeyValueに重複KeyがあったときのProperty優先順
        ///ホスト定義>グループ定義>マシン定義
        /// </remarks>
        /// <param name="serverDefinition">カスタムプロパティを取得を行うサーバ定義</param>
        /// <param name="customProperties">条件に合うグループIDの、カスタムプロパティKeyValueList</param>
        /// <returns>Keyが入力されているValueListがなければnull</returns>
        public static Dictionary<string, string> GetVariables(ServerDefinition serverDefinition,
            Dictionary<Guid, Dictionary<string, string>> customProperties)
        {
            // Layers custom properties in three passes, keyed by MachineId, then OwnerGroupId,
            // then the server's own Identifier. A later pass overwrites an earlier value with the
            // same key, which gives host over group over machine. Example: machine {"port": "80"}
            // and host {"PORT": "8080"} yield {"PORT": "8080"}.
            try
            {
                if (serverDefinition == null || customProperties == null || customProperties.Count == 0)
                {
                    return null;
                }

                Dictionary<string, string> returnValue = new Dictionary<string, string>();
                // Keys are upper-cased with the current culture. Keys that differ only in case
                // therefore collapse into one, and the resulting keys depend on that culture's
                // casing rules.
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;

                if (customProperties.ContainsKey(serverDefinition.MachineId))
                {
                    foreach (KeyValuePair<string, string> srcProperty in customProperties[serverDefinition.MachineId])
                    {
                        // Values are assigned through the indexer rather than Add, so overlapping
                        // keys overwrite each other instead of throwing.
                        returnValue[srcProperty.Key.ToUpper(culture)] = srcProperty.Value;
                    }
                }
                if (customProperties.ContainsKey(serverDefinition.OwnerGroupId))
                {
                    foreach (KeyValuePair<string, string> srcProperty in customProperties[serverDefinition.OwnerGroupId])
                    {
                        returnValue[srcProperty.Key.ToUpper(culture)] = srcProperty.Value;
                    }
                }
                if (customProperties.ContainsKey(serverDefinition.Identifier))
                {
                    foreach (KeyValuePair<string, string> srcProperty in customProperties[serverDefinition.Identifier])
                    {
                        returnValue[srcProperty.Key.ToUpper(culture)] = srcProperty.Value;
                    }
                }

                // An empty merge is reported as null, the same as missing input, so callers must
                // handle null rather than an empty dictionary.
                return returnValue.Count == 0 ? null : returnValue;
            }
            catch (Exception ex)
            {
                // Any failure while merging is logged and turned into a null result instead of
                // being thrown.
                Logger.DebugLogging(DLevel.ERROR, "Failed in take of the CustomProperty. " + ex.Message + " Host : " + serverDefinition.HostName);
                return null;
            }
        }

        /// <summary>
        /// 全カスタムプロパティ定義取得
        /// </summary>
        /// <param name="session">セッション</param>
        /// <param name="eventData">イベントログ出力をするならイベントデータを設定</param>
        public static Dictionary<Guid, Dictionary<string, string>> GetAllCustomProperties(Transaction session, UniversalConnectorEvent eventData)
        {
            // Groups every SystemSettings custom property by its TargetId, giving the ID-keyed map
            // that GetVariables looks up by machine, group and host ID.
            try
            {
                // The DAO comes from the caller's session, and this method does not dispose it.
                var customPropertyDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomProperty>();
                Dictionary<Guid, Dictionary<string, string>> returnValue = new Dictionary<Guid, Dictionary<string, string>>();
                foreach (var customProperty in customPropertyDao.Enumerate(CustomPropertyType.SystemSettings))
                {
                    // A target's inner map is created when its first property is seen.
                    if (returnValue.ContainsKey(customProperty.TargetId) == false)
                    {
                        returnValue[customProperty.TargetId] = new Dictionary<string, string>();
                    }
                    // Add throws when one target has two properties with the same name. The catch
                    // then discards everything gathered so far and returns an empty map.
                    returnValue[customProperty.TargetId].Add(customProperty.Name, customProperty.Value);
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                // A management log entry is written only when eventData is given; the debug log
                // entry is written on every failure.
                if (eventData != null)
                {
                    ManagementLog.InformationLog(eventData.ID, EventHistoryLevel.Operation, Resource.FailedTakeCustomProperty);
                }
                Logger.DebugLogging(DLevel.ERROR, "Failed in take of the CustomProperty. " + ex.Message);
                return new Dictionary<Guid, Dictionary<string, string>>();
            }
        }

        /// <summary>
        /// iStorage監視プロファイル設定有効かの取得
        /// </summary>
        public static bool IsEnableiStoragMonitoring()
        {
            try
            {
                // Any nonzero stored integer means enabled. Zero or the default means disabled,
                // and a failed read also gives false.
                return Convert.ToBoolean(ZenvoNor.Utility.GetIntegerRegistryValue(REGKEY_ISTORAGE_ROOT, REGKEY_ENABLE, DEFAULT_ENABLE));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// iStorage監視プロファイル名取得
        /// </summary>
        public static string GetiStoragMonitoringProfileName()
        {
            return ZenvoNor.Utility.GetStringRegistryValue(REGKEY_ISTORAGE_ROOT, REGKEY_PROFILE_NAME, DEFAULT_PROFILE_NAME);
        }

        /// <summary>
        /// iStorage監視用システムモニタリング設定IP取得
        /// </summary>
        public static string GetiStoragMonitoringSysmonIP()
        {
            // The address is returned as the stored text without being parsed, unlike
            // ResourcePool.SysmonServerIP.
            return ZenvoNor.Utility.GetStringRegistryValue(REGKEY_ISTORAGE_ROOT, REGKEY_SYSMON_IP, DEFAULT_SYSMON_IP);
        }

        /// <summary>
        /// iStorage監視用システムモニタリング設定ポート取得
        /// </summary>
        public static string GetiStoragMonitoringSysmonPort()
        {
            // The port is returned as text, so callers convert it themselves if they need a
            // number.
            return ZenvoNor.Utility.GetStringRegistryValue(REGKEY_ISTORAGE_ROOT, REGKEY_SYSMON_PORT, DEFAULT_SYSMON_PORT);
        }

        /// <summary>
        /// iStorage監視用監視プロファイル取得
        /// </summary>
        public static MonitoringProfile GetiStoragMonitoringProfile()
        {
            string name = GetiStoragMonitoringProfileName();
            // An empty or missing name returns null before any transaction is opened.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            using(var session = Cmdb.Default.GetTransaction())
            {
                var monitoringProfileDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.MonitoringProfile>();
                // Returning from inside the using block still disposes the transaction. A null
                // result means no profile has that name.
                return monitoringProfileDao.FindByName(name);
            }
        }

        /// <summary>
        /// 監視プロファイル適用対象のターゲットリストを取得
        /// </summary>
        /// <param name="groupSettingProfileList">グループ、管理対象に設定された監視プロファイルのリスト</param>
        /// <param name="session">トランザクションセッション</param>
        /// <returns>監視プロファイルが設定されたターゲットといずれかのサーバ定義</returns>
        public static List<object> GetTargetList(List<MonitoringProfile> groupSettingProfileList, Transaction session)
        {
            var returnValue = new List<object>();
            // The result follows the order of the profiles, and a target named by two profiles
            // appears twice.
            foreach (var item in groupSettingProfileList)
            {
                // Profiles with no target are skipped. Each remaining ID is tried as a server
                // group first and only then as a server definition, so an ID found as neither is
                // dropped without logging.
                if (item.TargetId == Guid.Empty)
                    continue;
                // A new DAO is fetched for each item, and both reads share the caller's session.
                var group = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>().Read(item.TargetId);
                if (group != null)
                {
                    returnValue.Add(group);
                    continue;
                }
                var host = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>().Read(item.TargetId);
                if (host != null)
                {
                    returnValue.Add(host);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// ターゲット名取得
        /// </summary>
        /// <param name="targetList">監視プロファイル適用対象のターゲットリスト</param>
        /// <returns>GroupOrModelOrHostとターゲット名とプロファイル適用対象範囲の値</returns>
        public static string GetTargetName(List<object> targetList)
        {
            List<string> codeProfileNameList = new List<string>();
            List<string> modelProfileNameList = new List<string>();
            List<string> hostProfileNameList = new List<string>();
            foreach (var target in targetList)
            {
                // CodeProfile groups go to the group bucket and every other group type goes to the
                // model bucket. Objects that are neither ServerGroup nor ServerDefinition are
                // ignored.
                if (target is ServerGroup)
                {
                    if (((ServerGroup)target).Type == ServerGroupType.CodeProfile)
                    {
                        codeProfileNameList.Add(((ServerGroup)target).Name);
                    }
                    else
                    {
                        modelProfileNameList.Add(((ServerGroup)target).Name);
                    }
                }
                else if (target is ServerDefinition)
                {
                    hostProfileNameList.Add(((ServerDefinition)target).HostName);
                }
            }

            // Buckets are emitted in the fixed order group, model, host, each as label(name,...)
            // with the label text taken from Resource. Example: two CodeProfile groups g1 and g2
            // plus host h1 give the TargetGroup text followed by (g1,g2), a comma, then the
            // TargetHost text followed by (h1). An empty list gives string.Empty.
            var conditionList = new List<string>();
            if (codeProfileNameList.Count != 0)
            {
                conditionList.Add(string.Format("{0}({1})", Resource.TargetGroup, string.Join(",", codeProfileNameList)));
            }
            if (modelProfileNameList.Count != 0)
            {
                conditionList.Add(string.Format("{0}({1})", Resource.TargetModel, string.Join(",", modelProfileNameList)));
            }
            if (hostProfileNameList.Count != 0)
            {
                conditionList.Add(string.Format("{0}({1})", Resource.TargetHost, string.Join(",", hostProfileNameList)));
            }
            // Names within a bucket are joined with commas, and so are the buckets, so a name that
            // itself contains a comma cannot be told apart in the result.
            return conditionList.Count == 0 ? string.Empty : string.Join(",", conditionList);
        }

        // ホスト情報テンプレートにレポートを渡す監視情報コードを設定する
        public static List<int> directAccessList = new List<int>()
        {
            1,                                                  /* CPU Usage(%) */
            2,                                                  /* CPU System Usage(%) */
            3,                                                  /* CPU User Usage(%) */
            4,                                                  /* CPU Usage(MHz) */
            21,                                                 /* Disk IO bytes throughput */
            22,                                                 /* Disk IO commands issued */
            23,                                                 /* Disk Read bytes throughput */
            24,                                                 /* Disk Read Issued */
            25,                                                 /* Disk Write bytes throughput */
            26,                                                 /* Disk Write Issued */
            27,                                                 /* Disk size(MB) */
            28,                                                 /* Disk size(%) */
            41,                                                 /* Network packets transfer rate */
            42,                                                 /* Network packets reception rate */
            43,                                                 /* Network packets transmission rate */
            61,                                                 /* Physical Memory size(MB) */
            62,                                                 /* Physical Memory size(%) */
        };
    }
}
