/*
 * Runs a background maintenance loop that logs host and process statistics, prunes access history,
 * runs a periodic database diagnosis and trims the log and event history tables to a computed
 * maximum. Invoke is the thread body. When notCore is true it first rewrites policy descriptions
 * from replacement XML files and registers standard templates and policies. It then loops forever,
 * sleeping the base-class interval between passes. Each step catches its own exceptions, so one
 * failing step is logged and the pass goes on. Timestamp fields make the diagnosis and
 * access-history steps run only every few hours, and stored memory figures let each pass log the
 * change since the last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Win32;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using Policy = ZenvoNor.DataAccess.Policy;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Thread body for periodic database upkeep. Invoke must be the thread's entry point, and it
    /// only returns when the thread is aborted or an unexpected exception escapes the loop.
    /// </summary>
    public class MaintenanceCmdb : ScheduleThreadBase
    {
        /// <summary>
        /// Upper bounds for the retained log and event counts, used when the registry value is
        /// absent or unreadable.
        /// </summary>
        private const int DEFAULT_LOGCOUNT_LIMIT = 1000000;
        private const int DEFAULT_EVENTCOUNT_LIMIT = 1000000;
        /// <summary>
        /// Retention days above this are clamped to it before counting old records.
        /// </summary>
        private const int DEFAULT_DAYCOUNT_LIMIT = 1000;
        /// <summary>
        /// General-parameter key for the diagnosis period in hours. Zero disables diagnosis;
        /// negative values fall back to 24.
        /// </summary>
        private const string diagnoseIntervalKey = "CmdbDiagnoseInterval";
        private const int defaultDiagnoseInterval = 24;
        /// <summary>
        /// General-parameter key whose boolean value decides whether diagnosis warnings are also
        /// written to the OS event log.
        /// </summary>
        private const string diagnoseToOSEventLog = "CmdbDiagnoseToOSEventLog";
        private const string deleteChargedIntervalKey = "CmdbDeleteChargedInterval";
        private const int defaultDeleteChargedInterval = 24;
        /// <summary>
        /// Key of a general parameter read in getDeleteChargedInterval. The values "manual" and
        /// "disabled" are matched without regard to case, and anything else selects Auto.
        /// </summary>
        public const string UseModeOfAccessHistoryToChargeKey = "CmdbUseModeOfAccessHistoryToCharge";
        private const string deleteAutoChargeDayKey = "CmdbAutoDeleteChargeDay";

        /// <summary>
        /// When true, Invoke rewrites policy words and registers standard policies once before the
        /// loop starts.
        /// </summary>
        private bool notCore;
        /// <summary>
        /// Caps loaded from the registry in the constructor; they bound the history maximums
        /// computed in GetMaxULogEventHistoryCount.
        /// </summary>
        private int limitLogCount;
        private int limitEventCount;

        /// <summary>
        /// Set after the first attempt to create the performance counters, even if that attempt
        /// fails, so creation is never retried.
        /// </summary>
        private bool init_performance_counter;
        private System.Diagnostics.PerformanceCounter pcCpu;
        private System.Diagnostics.PerformanceCounter pcMem;

        /// <summary>
        /// Memory figures from the previous pass. They start at 0, so the first pass logs deltas
        /// equal to the full values.
        /// </summary>
        private long workingSet64;
        private long peakWorkingSet64;
        private long virtualMemorySize64;
        private long peakVirtualMemorySize64;
        private long privateMemorySize64;

        /// <summary>
        /// Last time diagnosis started (UTC). The default value makes the first check run at once.
        /// </summary>
        private System.DateTime checkDateTime;
        /// <summary>
        /// Kept across passes so each Diagnose call receives the previous result.
        /// </summary>
        private ZenvoNor.Model.DiagnoseResult diagnoseResultOfMaintenance;

        /// <summary>
        /// Day count passed to the Auto-mode access-history deletes; getDeleteChargedInterval
        /// overwrites it from configuration.
        /// </summary>
        private int deleteDays = 90;
        /// <summary>
        /// Defaults to Auto (value 0) until a configured value is read; once read, it keeps its
        /// last value if the key later disappears.
        /// </summary>
        private useMode useModeOfAccessHistoryToCharge;
        /// <summary>
        /// Time of the last committed access-history maintenance. It is set only on success, so a
        /// failed run is retried on the next pass.
        /// </summary>
        private DateTime deleteChargedDateTime;
        /// <summary>
        /// Chooses which access-history deletes doCMDBdeleteCharged performs.
        /// </summary>
        private enum useMode : int
        {
            Auto,
            Manual,
            disabled,
        }

        /// <summary>
        /// Sets the base-class scheduling values before any GetInterval call, and loads the history
        /// caps once for the lifetime of the object.
        /// </summary>
        public MaintenanceCmdb(bool notCore)
        {
            // Key and default period, in minutes, that the base class interval logic works with;
            // the loop sleeps the value GetInterval returns.
            intervalKey = "MaintenanceCmdbIntervalKey";
            intervalDafaultMinute = 20;
            logFileName = "MaintenanceCmdb";
            this.notCore = notCore;
            // Only runs here, so registry changes to the caps need a new instance to take effect.
            getLimitLogCount();

        }

        /// <summary>
        /// Reads each cap in its own try block, so one bad value does not reset the other. A
        /// missing key makes OpenSubKey return null and GetValue throw. A value stored as something
        /// other than a DWORD fails the int cast. Both cases fall to the default of 1,000,000.
        /// </summary>
        private void getLimitLogCount()
        {
            try
            {
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\base"))
                {
                    this.limitLogCount = (int)regKey.GetValue("MaintenanceLogLimit", DEFAULT_LOGCOUNT_LIMIT);
                }
            }
            catch
            {
                this.limitLogCount = DEFAULT_LOGCOUNT_LIMIT;
            }

            try
            {
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\base"))
                {
                    this.limitEventCount = (int)regKey.GetValue("MaintenanceEventLimit", DEFAULT_EVENTCOUNT_LIMIT);
                }
            }
            catch
            {
                this.limitEventCount = DEFAULT_EVENTCOUNT_LIMIT;
            }
        }

        /// <summary>
        /// Thread entry point. Runs each maintenance step in a fixed order on every pass, then
        /// sleeps the configured number of minutes.
        /// </summary>
        public void Invoke()
        {
            Logger(DLevel.NOTICE, "start maintenanceCmdb thread");

            try
            {
                // Words are replaced before standard policies are registered, so the existence
                // checks that follow see the renamed descriptions.
                if (notCore)
                {
                    // PVMサーバのときは、StandardActionを再登録
                    ReplacePolicyWord();
                    InitializeStandardPolicies();
                }

                // Each check below handles its own exceptions, so a failure in one does not stop
                // the rest of the pass.
                while (true)
                {
                    checkSystemInformation();
                    checkProcessInfomation();
                    checkGeneralParameter();
                    // Runs before diagnosis; both decide for themselves whether their interval has
                    // elapsed, so most passes return from them early.
                    doCMDBdeleteCharged();
                    checkCMDBDiagnose();
                    try
                    {
                        // DB容量維持メンテナンス
                        try
                        {
                            // Defaults of 50,000 are used when a table's size and day parameters
                            // are missing or zero, or when computing the maximum fails.
                            int logMax = 50000;
                            int eventMax = 50000;
                            int logCount = 0;
                            int eventCount = 0;

                            // Counts come back as 0 when counting fails, and a zero count never
                            // triggers deletion below.
                            GetCurrentHistoryCount(ref logCount, ref eventCount);
                            // Turns the current counts and configured size and day limits into the
                            // number of rows each table may keep.
                            GetMaxHistoryCount(ref logMax, ref eventMax, logCount, eventCount);
                            Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, "LogHistoryMax = {0}  EventHistoryMax = {1}", logMax.ToString(), eventMax.ToString()));

                            // データベース最大保持数を超えた場合に削除を実行
                            if ((logCount > 0 && logCount > logMax * 1.05) || (eventCount > 0 && eventCount > eventMax * 1.05))
                            {
                                // Reached only when a count exceeds its maximum by more than 5%,
                                // which avoids deleting on every pass. For example, with logMax
                                // 100,000, deletion starts once logCount passes 105,000.
                                Logger(DLevel.NOTICE, "======= MaintenanceHistory start");
                                DateTime temp_datetime = DateTime.UtcNow;
                                // Returns the number of deleted rows; the elapsed time is measured
                                // around this call only.
                                int dc = ManagementLog.MaintenanceHistory(logMax, eventMax);
                                DateTime dt = DateTime.UtcNow;
                                TimeSpan ts = dt.Subtract(temp_datetime);
                                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, "Delete History :{0}  time:{1}[mSec]", dc, ts.TotalMilliseconds.ToString(CultureInfo.CurrentCulture)));
                            }
                        }
                        catch (Exception e)
                        {
                            Logger(DLevel.WARN, "DB maintenance error..." + e.Message);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger(DLevel.CRIT, string.Format(CultureInfo.CurrentCulture, "maintenanceCmdb Exception?:{0}", e.GetType().Name));
                        LoggerOfException(e);
                    }

                    // Reads the interval on every pass, so a changed setting applies after the
                    // current sleep. The value is in minutes; 20 sleeps 1,200,000 ms.
                    int interval = GetInterval();
                    Logger(DLevel.INFO, " sleep...(" + interval.ToString() + "[min])");
                    System.Threading.Thread.Sleep(interval * 60 * 1000);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Handles an abort by dropping the counters and closing the log. ResetAbort
                // cancels the re-raise of the abort, so the method then returns normally.
                this.Logger(DLevel.NOTICE, "maintenanceCmdb ThreadAbort");
                this.pcCpu = null;
                this.pcMem = null;
                LoggerClose();
                System.Threading.Thread.ResetAbort();
            }
            catch (Exception e)
            {
                // Any other exception that escapes the loop ends the thread after the log is
                // closed.
                Logger(DLevel.CRIT, string.Format(CultureInfo.CurrentCulture, "maintenanceCmdb Exception!:{0}", e.GetType().Name));
                LoggerOfException(e);
                LoggerClose();
            }
        }

        /// <summary>
        /// Counts both history tables in one transaction and logs how long each count took. On any
        /// failure both counts are set to 0, so the caller skips deletion for that pass.
        /// </summary>
        private void GetCurrentHistoryCount(ref int logCount, ref int eventCount)
        {
            try
            {
                DateTime startTime;
                DateTime endTime;
                TimeSpan logTime;
                TimeSpan eventTime;

                // A count already assigned before a failure is also reset to 0 by the catch block.
                using (Transaction tx = Cmdb.Maintenance.GetTransaction())
                {
                    ManagementLogHistory logDao = tx.GetDao<ManagementLogHistory>();
                    startTime = DateTime.UtcNow;
                    logCount = logDao.GetCount();
                    endTime = DateTime.UtcNow;
                    logTime = endTime.Subtract(startTime);

                    EventHistory eventDao = tx.GetDao<EventHistory>();
                    startTime = DateTime.UtcNow;
                    eventCount = eventDao.GetCount();
                    endTime = DateTime.UtcNow;
                    eventTime = endTime.Subtract(startTime);

                    Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "logHistory = {0} ({1}msec)  eventHistory = {2} ({3}msec)",
                        logCount, logTime.TotalMilliseconds.ToString(), eventCount, eventTime.TotalMilliseconds.ToString()));
                }
            }
            catch (Exception e)
            {
                Logger(DLevel.WARN, "logHistory or eventHistory GetCount Exception!");
                LoggerOfException(e);
                logCount = 0;
                eventCount = 0;
            }
        }

        /// <summary>
        /// Computes the log and event maximums independently. A failure for one table resets only
        /// that table's maximum to 50,000 and leaves the other untouched.
        /// </summary>
        private void GetMaxHistoryCount(ref int logMax, ref int eventMax, int logCount, int eventCount)
        {
            try
            {
                // The bool selects the table: true reads the ULog parameters and counts, false the
                // EventHistory ones.
                GetMaxULogEventHistoryCount(ref logMax, logCount, true);
            }
            catch(Exception e)
            {
                Logger(DLevel.DETAIL, "GetMaxHistoryCount(ULog) Exception! : " + e.Message);
                logMax = 50000;
            }

            try
            {
                GetMaxULogEventHistoryCount(ref eventMax, eventCount, false);
            }
            catch (Exception e)
            {
                Logger(DLevel.DETAIL, "GetMaxHistoryCount(EventHistory) Exception! : " + e.Message);
                eventMax = 50000;
            }
        }

        /// <summary>
        /// Derives how many rows a table may keep from its size limit, its retention days and the
        /// registry cap. It returns early, leaving logMax at the caller's value, when either
        /// parameter is missing or days is zero with no size limit. Example with days 30: logCount
        /// 120,000 and GetPastCount 20,000 give 100,000; a capacity of 90,000 lowers it to 90,000.
        /// The registry cap then applies on top.
        /// </summary>
        private void GetMaxULogEventHistoryCount(ref int logMax, int logCount, bool isULog)
        {
            using (Transaction tx = Cmdb.Maintenance.GetTransaction())
            {
                int capacity;
                int days;
                ZenvoNor.Model.GeneralParameter param = null;

                GeneralParameter dao = tx.GetDao<GeneralParameter>();

                // 容量制限
                param = isULog ? dao.Read("ULogSize") : dao.Read("EventHistorySize");
                // A missing size parameter leaves the caller's default in place.
                if (param == null)
                {
                    return;
                }
                // Convert throws on a non-numeric value; the exception reaches GetMaxHistoryCount,
                // which resets the maximum to 50,000.
                capacity = Convert.ToInt32(param.Value, CultureInfo.CurrentCulture);

                param = isULog ? dao.Read("ULogDay") : dao.Read("EventHistoryDay");
                if (param == null)
                {
                    return;
                }
                days = Convert.ToInt32(param.Value, CultureInfo.CurrentCulture);

                // With a size limit but no day limit, the size alone is used, raised to at least
                // 100. For example, a capacity of 40 becomes 100. The registry cap is not applied
                // on this path.
                if (capacity != 0 && days == 0)
                {
                    if (capacity < 100)
                    {
                        capacity = 100;
                    }
                    logMax = capacity;
                    return;
                }
                // Neither limit is set, so the default maximum stays.
                if (days == 0)
                {
                    return;
                }

                // 保存期限制限
                if (days > DEFAULT_DAYCOUNT_LIMIT)
                {
                    // For example, a configured 5,000 days is counted as 1,000.
                    days = DEFAULT_DAYCOUNT_LIMIT;
                }

                ManagementLogHistory logHistory = null;
                EventHistory eventHistory = null;
                int overLogCount;
                // Only the DAO for the table in question is fetched; the other stays null.
                if (isULog)
                {
                    logHistory = tx.GetDao<ManagementLogHistory>();
                    overLogCount = logHistory.GetPastCount(days);
                }
                else
                {
                    eventHistory = tx.GetDao<EventHistory>();
                    overLogCount = eventHistory.GetPastCount(days);
                }
                Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "Day = {0}  overLogCount = {1}", days.ToString(), overLogCount.ToString()));

                // The GetPastCount result for the day limit is taken off the current row count. A
                // capacity only lowers the result, never raises it.
                logMax = logCount - overLogCount;
                // Capacity 0 means no size limit here, so only the day-based result applies.
                if (capacity != 0 && logMax >= capacity)
                {
                    logMax = capacity;
                }

                // 最大値チェック
                if (isULog)
                {
                    // Final clamp to the registry cap loaded in the constructor.
                    if (logMax > this.limitLogCount)
                    {
                        logMax = this.limitLogCount;
                    }
                }
                else
                {
                    if (logMax > this.limitEventCount)
                    {
                        logMax = this.limitEventCount;
                    }
                }
            }
        }

        /// <summary>
        /// Applies before-to-after description replacements from each replacement XML file to
        /// policy event settings, their actions and template actions. A failure while updating
        /// policies for one file is logged by exception type, and the loop goes on to the next
        /// file; a failure reading a file ends the method through the outer catch.
        /// </summary>
        private static void ReplacePolicyWord()
        {
            try
            {
                // One serializer is reused for every file found.
                XmlSerializer ser = new XmlSerializer(typeof(ArraysOfPolicyXml));

                // More than one file may be returned, and each is applied in turn against the
                // current policies.
                FileInfo[] files = PolicyUtility.GetPolicyTemplateFileInfo("StandardPolicy_ReplaceWord.xml");
                foreach (FileInfo fi in files)
                {
                    JobListener.Logger(DLevel.DETAIL, "reading " + fi.Name + "...");

                    ArraysOfPolicyXml arrayOfPolicyXml;
                    using (FileStream xml = new FileStream(fi.FullName, FileMode.Open))
                        arrayOfPolicyXml = (ArraysOfPolicyXml)ser.Deserialize(xml);

                    // When the same Before word appears twice, the first After value wins and
                    // later ones are logged and ignored.
                    ReplaceWordXml[] replaceWord = arrayOfPolicyXml.ReplaceWordXml;
                    Dictionary<string, string> before_after_dic = new Dictionary<string, string>();
                    foreach (ReplaceWordXml rwx in replaceWord)
                    {
                        if (before_after_dic.ContainsKey(rwx.Before))
                        {
                            JobListener.Logger(DLevel.WARN, "Same ReplaceWord is defined in XML. [" + rwx.Before + "]");
                            continue;
                        }
                        before_after_dic.Add(rwx.Before, rwx.After);
                    }
                    JobListener.Logger(DLevel.INFO, before_after_dic.Count.ToString() + " words that should be replaced are defined in Xml.");
                    try
                    {

                        // Policies, their settings and template orders are enumerated fresh for
                        // each file, so replacements from an earlier file are visible to later
                        // ones.
                        foreach (ZenvoNor.Model.Policy policy in Policy.Enumerate())
                        {
                            // Each setting key maps to its ordered actions, and both the key and
                            // the actions are updated in place.
                            Dictionary<ZenvoNor.Model.PolicySetting, PolicyActionOrder[]> policyActionDictionary = Policy.EnumerateOrder(policy);
                            foreach (KeyValuePair<ZenvoNor.Model.PolicySetting, PolicyActionOrder[]> pair in policyActionDictionary)
                            {
                                // Tracks only action changes; an event description change is saved
                                // by its own UpdateOrder call.
                                bool update = false;
                                // Policy Event Replace
                                if(before_after_dic.ContainsKey(pair.Key.Description))
                                {
                                    // Matches only whole descriptions, not parts of them.
                                    string before = pair.Key.Description;
                                    string after = before_after_dic[pair.Key.Description];
                                    pair.Key.Description = after;
                                    // Saves the new event description with the action order as it
                                    // was before any action replacement below.
                                    Policy.UpdateOrder(pair.Key, pair.Value);
                                    JobListener.Logger(DLevel.NOTICE, "EvemtName of [" + policy.Name + "] was replaced from [" + before + "] to [" + after + "].");
                                }

                                // Policy Action Replace
                                List<PolicyActionOrder> paos = new List<PolicyActionOrder>();
                                // Every action is copied to paos, changed or not, so the second
                                // UpdateOrder writes the complete order.
                                int count = 0;
                                foreach (PolicyActionOrder pao in pair.Value)
                                {
                                    if (before_after_dic.ContainsKey(pao.PolicyAction.Description))
                                    {
                                        pao.PolicyAction.Description = before_after_dic[pao.PolicyAction.Description];
                                        count++;
                                        update = true;
                                    }
                                    paos.Add(pao);
                                }
                                // A second save is issued only when at least one action
                                // description changed; it uses the already-updated setting key.
                                if (update)
                                {
                                    Policy.UpdateOrder(pair.Key, paos.ToArray());
                                    JobListener.Logger(DLevel.NOTICE, "ActionName of Policy:[" + policy.Name + "] Event:[" + pair.Key.Description + "] was replaced. (" + count.ToString() + ") action(s)");
                                }
                            }
                        }

                        //Template Action Replace
                        foreach (PolicyActionOrder template in Policy.EnumerateTemplateOrder())
                        {
                            // Renames a template action when its description matches a Before
                            // word.
                            if (before_after_dic.ContainsKey(template.PolicyAction.Description))
                            {
                                string before = template.PolicyAction.Description;
                                string after = before_after_dic[template.PolicyAction.Description];
                                template.PolicyAction.Description = after;
                                // If the renamed description is still unique, the template is
                                // updated. Otherwise a template with the new name already exists,
                                // so the old one is deleted instead of creating a duplicate.
                                if (Policy.IsUnique(template.PolicyAction))
                                {
                                    JobListener.Logger(DLevel.NOTICE, "TemplateName is changed from [" + before + "] to [" + after + "].");
                                    Policy.UpdateTemplateOrder(template);
                                }
                                else
                                {
                                    JobListener.Logger(DLevel.NOTICE, "Old template [" + before + "] is deleted.");
                                    Policy.DeleteTemplateOrder(template);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Only the exception type name is logged here; the next file is still
                        // processed.
                        JobListener.Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture, "Exception in Replace words:{0}", e.GetType().Name));
                    }
                }
            }
            catch (Exception e)
            {
                JobListener.LoggerOfException(e);
            }
        }

        /// <summary>
        /// Registers action templates and standard policies from template data without touching
        /// policies that already exist by name. Each template and each policy is created in its own
        /// try block, so one failure is logged and the rest continue. Errors before those loops go
        /// to the outer catch and end the method.
        /// </summary>
        private static void InitializeStandardPolicies()
        {
            try
            {
                // Names of the policies already registered, with duplicate names kept once; these
                // are used to skip templates for existing policies.
                List<string> registeredPolicyNames = new List<string>();
                foreach (ZenvoNor.Model.Policy registered in Policy.Enumerate())
                {
                    if (!registeredPolicyNames.Contains(registered.Name))
                    {
                        registeredPolicyNames.Add(registered.Name);
                    }
                }

                // A null or empty array skips template creation but still lets standard policies
                // be registered.
                PolicyActionOrderXml[] paoXmlArray = PolicyUtility.GetActionTemplate();

                PolicyActionOrder[] pactarry;
                // NEC提供ポリシー作成
                if (paoXmlArray != null && paoXmlArray.Length > 0)
                {
                    // Each converted template is created only if its action is unique, so running
                    // this on every start does not duplicate templates.
                    pactarry = PolicyUtility.ConvertFromXml(paoXmlArray);
                    foreach (PolicyActionOrder pao in pactarry)
                    {
                        try
                        {
                            if (Policy.IsUnique(pao.PolicyAction))
                            {
                                Policy.CreateTemplateOrder(pao);
                                JobListener.Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture,
                                    " Create PolicyAction Template : {0}", pao.PolicyAction.Description));
                            }
                        }
                        catch (Exception e)
                        {
                            // Only the exception type is logged, and the loop goes on to the next
                            // template.
                            JobListener.Logger(DLevel.CRIT, string.Format(CultureInfo.CurrentCulture,
                                "create PolicyAction Template DataAccess Exception!:{0}", e.GetType().Name));
                        }
                    }
                }

                // 登録ポリシーの読込み
                Dictionary<string, PolicyXml> dic = PolicyUtility.GetPolicyTemplateData();
                // Keys of the dictionary are policy names; the values hold the template
                // definition.
                foreach (KeyValuePair<string, PolicyXml> policyTemplate in dic)
                {
                    try
                    {
                        // Only "off", in any letter case, skips registration. A null or any other
                        // value goes on to register.
                        if (string.Compare(policyTemplate.Value.InitialRegistering, "off", true) == 0)
                        {
                            JobListener.Logger(DLevel.VERBOSE, "[" + policyTemplate.Key + "] doesn't try registering. " +
                                "(InitialRegistering = '" + policyTemplate.Value.InitialRegistering + "')");
                            continue;
                        }

                        // Existing names are never overwritten, so changes made by users to
                        // registered policies are kept.
                        if (registeredPolicyNames.Contains(policyTemplate.Key))
                        {
                            JobListener.Logger(DLevel.VERBOSE, "[" + policyTemplate.Key + "] is already registered in DB.");
                            continue;
                        }

                        // A new policy gets the default suppress settings first, then the template
                        // content from MakeStandardPolicy.
                        ZenvoNor.Model.Policy policy = new ZenvoNor.Model.Policy();
                        policy.Name = policyTemplate.Key;

                        // DefaultのSuppress Settingsを登録する
                        PolicyUtility.SetDefaultSuppressSettings(policy);

                        // Errors here are logged with the policy name only, and the loop goes on
                        // to the next template.
                        PolicyUtility.MakeStandardPolicy(policyTemplate.Value, policy);
                    }
                    catch (Exception)
                    {
                        JobListener.Logger(DLevel.CRIT, string.Format(CultureInfo.CurrentCulture,
                            "Create Policy Template Exception!:{0}", policyTemplate.Key));
                    }
                }
            }
            catch (Exception e)
            {
                JobListener.LoggerOfException(e);
            }
        }

        /// <summary>
        /// Logs and swallows any exception from the general-parameter check so the pass continues.
        /// </summary>
        private void checkGeneralParameter()
        {
            try
            {
                ManagementLog.CheckGeneralParameter();
            }
            catch (Exception e)
            {
                Logger(DLevel.WARN, string.Format("maintenanceCmdb ManagementLog.CheckGeneralParameter() Exception!?:{0}", e.GetType().Name));
                LoggerOfException(e);
            }
        }

        /// <summary>
        /// Logs total CPU use and available memory through performance counters created on the
        /// first call.
        /// </summary>
        private void checkSystemInformation()
        {
            // Creation is attempted once. If a category is missing or creation throws, the
            // counters stay null and this check is skipped for the life of the object.
            if (!this.init_performance_counter)
            {
                Logger(DLevel.INFO, " Initialize system information.");
                try
                {
                    // Both categories must exist; otherwise neither counter is created.
                    if (System.Diagnostics.PerformanceCounterCategory.Exists("Processor")
                        && System.Diagnostics.PerformanceCounterCategory.Exists("Memory"))
                    {
                        this.pcCpu = new System.Diagnostics.PerformanceCounter("Processor", "% Processor Time", "_Total");
                        this.pcMem = new System.Diagnostics.PerformanceCounter("Memory", "Available MBytes", string.Empty);
                    }
                }
                catch (Exception e)
                {
                    LoggerOfException(e);
                }

                this.init_performance_counter = true;
            }

            // Skips logging when either counter could not be created.
            if (this.pcCpu == null || this.pcMem == null)
            {
                return;
            }

            try
            {
                // The counter reports 0–100, and dividing by 100 suits the P2 format, which
                // multiplies by 100. A reading of 37.5 becomes 0.375 and prints as about 37.50 %.
                // The first NextValue call on this counter returns 0.
                float cpuUsedPercent = this.pcCpu.NextValue() / 100;
                float memoryAvailable = this.pcMem.NextValue();
                Logger(DLevel.NOTICE, string.Format(" Processor Time:{0:P2}  Available MBytes:{1:N0}", cpuUsedPercent, memoryAvailable));
            }
            catch (Exception e)
            {
                LoggerOfException(e);
            }
        }
        /// <summary>
        /// Logs handle count, memory use with the change since the previous pass, and a count of
        /// this process's threads by state.
        /// </summary>
        private void checkProcessInfomation()
        {
            try
            {
                using (System.Diagnostics.Process prc = System.Diagnostics.Process.GetCurrentProcess())
                {
                    this.Logger(DLevel.NOTICE, string.Format(" Process Handle:{0}  EnvironmentVariables.Count:{1}", prc.HandleCount.ToString(), prc.StartInfo.EnvironmentVariables.Count.ToString()));

                    // Reads each figure once so the logged value and the stored value agree.
                    long currentWorkingSet64 = prc.WorkingSet64;
                    long currentPeakWorkingSet64 = prc.PeakWorkingSet64;
                    long currentVirtualMemorySize64 = prc.VirtualMemorySize64;
                    long currentPeakVirturalMemorySize64 = prc.PeakVirtualMemorySize64;
                    long currentPrivateMemorySize64 = prc.PrivateMemorySize64;

                    this.Logger(DLevel.NOTICE, string.Format(" Process workingSet    :{0} ({1})    peak:{2} ({3})", currentWorkingSet64.ToString("N0"), (currentWorkingSet64 - this.workingSet64).ToString("N0"), currentPeakWorkingSet64.ToString("N0"), (currentPeakWorkingSet64 - this.peakWorkingSet64).ToString("N0")));
                    this.Logger(DLevel.NOTICE, string.Format(" Process VirtualMemory :{0} ({1})   peak:{2} ({3})", currentVirtualMemorySize64.ToString("N0"), (currentVirtualMemorySize64 - this.virtualMemorySize64).ToString("N0"), currentPeakVirturalMemorySize64.ToString("N0"), (currentPeakVirturalMemorySize64 - this.peakVirtualMemorySize64).ToString("N0")));
                    this.Logger(DLevel.NOTICE, string.Format(" Process PrivateMemory :{0} ({1})", currentPrivateMemorySize64.ToString("N0"), (currentPrivateMemorySize64 - this.privateMemorySize64).ToString("N0")));
                    // Stored for the next pass's delta; for example, 200,000,000 after 180,000,000
                    // logs a change of 20,000,000.
                    this.workingSet64 = currentWorkingSet64;
                    this.peakWorkingSet64 = currentPeakWorkingSet64;
                    this.virtualMemorySize64 = currentVirtualMemorySize64;
                    this.peakVirtualMemorySize64 = currentPeakVirturalMemorySize64;
                    this.privateMemorySize64 = currentPrivateMemorySize64;

                    // Each thread adds to exactly one counter, and states not listed fall to
                    // other, so the counters add up to the thread count at enumeration time.
                    int ready = 0, initialized = 0, running = 0, standby = 0, terminated = 0, transition = 0, unknown = 0, wait = 0, other = 0;
                    foreach (System.Diagnostics.ProcessThread prd in prc.Threads)
                    {
                        switch (prd.ThreadState)
                        {
                            case System.Diagnostics.ThreadState.Initialized:
                                initialized++;
                                break;
                            case System.Diagnostics.ThreadState.Ready:
                                ready++;
                                break;
                            case System.Diagnostics.ThreadState.Running:
                                running++;
                                break;
                            case System.Diagnostics.ThreadState.Standby:
                                standby++;
                                break;
                            case System.Diagnostics.ThreadState.Terminated:
                                terminated++;
                                break;
                            case System.Diagnostics.ThreadState.Transition:
                                transition++;
                                break;
                            case System.Diagnostics.ThreadState.Unknown:
                                unknown++;
                                break;
                            case System.Diagnostics.ThreadState.Wait:
                                wait++;
                                break;
                            default:
                                other++;
                                break;
                        }
                    }
                    this.Logger(DLevel.NOTICE, string.Format(" Process Thread:{0} init:{1} ready:{2} run:{3} standby:{4} terminated:{5} transition:{6} unknown:{7} wait:{8} other:{9}", prc.Threads.Count.ToString(), initialized.ToString(), ready.ToString(), running.ToString(), standby.ToString(), terminated.ToString(), transition.ToString(), unknown.ToString(), wait.ToString(), other.ToString()));
                }
            }
            catch (Exception e)
            {
                LoggerOfException(e);
            }
        }
        /// <summary>
        /// Runs the database diagnosis at most once per configured number of hours. It logs the
        /// result, records the run as an event, and then calls CleanRelations.
        /// </summary>
        private void checkCMDBDiagnose()
        {
            // An interval of 0 disables diagnosis; the check is repeated on every pass, so
            // enabling it again takes effect without a restart.
            int checkInterval = getDiagnoseInterval();
            if (checkInterval == 0)
            {
                Logger(DLevel.INFO, "Diagnose disable :DiagnoseInterval = 0H");
                return;
            }
            // This step is skipped only when the last run is no more than 10 minutes in the
            // future, less than a year old, and its interval has not yet elapsed. For example,
            // with 24 hours and a last run at 10:00, a pass at 09:00 the next day returns, and one
            // at 10:20 runs. A last run more than 10 minutes in the future, as after a clock
            // change, lets it run at once.
            if (this.checkDateTime < DateTime.UtcNow.AddMinutes(10))
            {
                if (this.checkDateTime > DateTime.UtcNow.AddYears(-1)
                    && this.checkDateTime.AddHours(checkInterval) > DateTime.UtcNow)
                {
                    return;
                }
            }
            // Set before the work starts, so a failed diagnosis is not retried until the next
            // interval.
            checkDateTime = DateTime.UtcNow;

            string name = null;
            ScheduleEvent item = null;
            try
            {
                Logger(DLevel.NOTICE, "==== Start DB Diagnose of Maintenance (" + checkInterval.ToString() + "H)=====");

                // Opens an event-history entry for this run; the finally block closes it whenever
                // it was created.
                item = new ScheduleEvent(Resource.CmdbDiagnose, "Scheduler(" + checkInterval.ToString() + "[H])");
                item.CreateEventHistory();

                name = "Maintenance";
                // Never null when passed to Diagnose. The returned object replaces it and is kept
                // for the next run.
                if (diagnoseResultOfMaintenance == null)
                {
                    diagnoseResultOfMaintenance = new ZenvoNor.Model.DiagnoseResult();
                }
                diagnoseResultOfMaintenance = Cmdb.Maintenance.Diagnose(diagnoseResultOfMaintenance);
                loggedDiagnoseResult(item, name, diagnoseResultOfMaintenance);

                // データベースのコミットされない孤立したデータを削除する
                Cmdb.Maintenance.CleanRelations();
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Still runs the finally block; the abort is raised again after this handler, so
                // Invoke's abort handling follows.
                return;
            }
            catch (Exception e)
            {
                Logger(DLevel.CRIT, "Diagnose (" + name + ") Exception!");
                LoggerOfException(e);
            }
            finally
            {
                // Skipped when the failure happened before the event object was built.
                if (item != null)
                {
                    item.FinishEventHistory(Resource.CmdbDiagnoseComplete);
                }
                Logger(DLevel.NOTICE, "==== end of DB Diagnose =====");
            }
        }

        /// <summary>
        /// Returns the diagnosis interval in hours from general parameters. It falls back to 24
        /// when the key is absent, the value is negative or reading fails.
        /// </summary>
        private int getDiagnoseInterval()
        {
            try
            {
                using (Transaction transact = Cmdb.Maintenance.GetTransaction())
                {
                    GeneralParameter dao = transact.GetDao<GeneralParameter>();
                    foreach (ZenvoNor.Model.GeneralParameter data in dao.Enumerate())
                    {
                        // The first parameter with a matching key decides the result.
                        if (data.ParameterKey.Equals(diagnoseIntervalKey))
                        {
                            int i = 24;
                            // A value that does not parse leaves i at 0, which disables diagnosis
                            // in checkCMDBDiagnose.
                            Int32.TryParse(data.Value, out i);
                            if (i < 0)
                            {
                                i = defaultDiagnoseInterval;
                            }
                            return i;
                        }
                    }
                }
            }
            // エラー発生時
            catch (System.Threading.ThreadAbortException)
            {
                // The abort is raised again after this handler whatever is returned.
                return defaultDiagnoseInterval;
            }
            catch (Exception e)
            {
                Logger(DLevel.WARN, " getDiagnoseInterval error ");
                LoggerOfException(e);
            }
            return defaultDiagnoseInterval;
        }

        /// <summary>
        /// Writes the diagnosis figures to the log, and for each warning also adds an information
        /// entry under the run's event number. The warning can also go to the OS event log.
        /// </summary>
        private void loggedDiagnoseResult(ScheduleEvent item, string name, ZenvoNor.Model.DiagnoseResult data)
        {
            try
            {
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, " DB:{0} DiagnoseResult:===[{1}]===", name, data.IsNormal.ToString()));
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, " Edition:{0}  RecoveryModel:{1}", data.ProductEdition, data.RecoveryModelType.ToString()));
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, " ---- DatabaseName:{0}.mdf ----", data.DatabaseName));
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, " DataName:{0}  DataLocation = {1}", data.DataName, data.DataLocation));
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, "  DataAllocatedSize:{0,6}[MB]  DataUnallocatedSize:{1,6}[MB]  DataUnallocatedRatio:{2,6}", data.DataAllocatedSize.ToString("0.00"), data.DataUnallocatedSize.ToString("0.00"), data.DataUnallocatedRatio.ToString("0.00")));
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, " ---- LogName:{0}.LDF ----", data.LogName));
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, " LogLocation = {0}", data.LogLocation));
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, "  LogAllocatedSize:{0,5}[MB]  LogUnallocatedSize:{1,5}[MB]  LogUnallocatedRatio:{2,6}", data.LogAllocatedSize.ToString("0.00"), data.LogUnallocatedSize.ToString("0.00"), data.LogUnallocatedRatio.ToString("0.00")));
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, "  PreviousLogAllocatedSize:{0,5}[MB]", data.PreviousLogAllocatedSize.ToString("0.00")));
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, " ---- SecondaryDataName:{0}.ndf ----", data.SecondaryDataName));
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, " SecondaryDataLocation = {0}", data.SecondaryDataLocation));
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, "  DataAllocatedSize:{0,5}[MB]  DataUnallocatedSize:{1,5}[MB]  DataUnallocatedRatio:{2,6}", data.SecondaryDataAllocatedSize.ToString("0.00"), data.SecondaryDataUnallocatedSize.ToString("0.00"), data.SecondaryDataUnallocatedRatio.ToString("0.00")));
                Logger(DLevel.NOTICE, " ---- Memory information ----");
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, "  StolenPages:{0}  ReservedPages:{1}  MaxMemorySize:{2,5}[MB]", data.StolenPages.ToString(), data.ReservedPages.ToString(), data.MaxMemorySize.ToString("0.##")));

                // Warnings are optional; without them only the figures above are logged.
                if (data.Warnings != null && data.Warnings.Count > 0)
                {
                    Logger(DLevel.NOTICE, " ---- DiagnoseResult message ----");
                    foreach (KeyValuePair<DiagnoseDatabaseType, string> msg in data.Warnings)
                    {
                        string log = msg.Value;
                        Logger(DLevel.NOTICE, " " + log);
                        // Each warning is recorded under the event number of the ScheduleEvent
                        // opened for this run.
                        ManagementLog.InformationLog(item.EventNumber, EventHistoryLevel.Information, log);

                        bool diagnoseToOSEventLogEnable = false;
                        // Reads the OS event log setting in a new transaction for each warning,
                        // with false used when the parameter is absent.
                        using (Transaction transact = Cmdb.Maintenance.GetTransaction())
                        {
                            GeneralParameter dao = transact.GetDao<GeneralParameter>();
                            diagnoseToOSEventLogEnable = dao.GetParameter(diagnoseToOSEventLog, diagnoseToOSEventLogEnable);
                        }
                        if (diagnoseToOSEventLogEnable)
                        {
                            // Only Data and Log warnings go to the OS event log, with 150 and 160
                            // as the last argument. Other warning types are recorded in history
                            // only.
                            if (msg.Key == DiagnoseDatabaseType.Data)
                            {
                                EscalationAction.RequestEventLogEntry(null, log, System.Diagnostics.EventLogEntryType.Information, 150);
                            }
                            else if (msg.Key == DiagnoseDatabaseType.Log)
                            {
                                EscalationAction.RequestEventLogEntry(null, log, System.Diagnostics.EventLogEntryType.Information, 160);
                            }
                        }
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                return;
            }
            catch (Exception e)
            {
                Logger(DLevel.WARN, "DiagnoseResult(" + name + ") log Exception...?");
                LoggerOfException(e);
            }
        }

        /// <summary>
        /// Returns the access-history interval in hours, with 24 as the fallback. As side effects
        /// it sets the use mode and deleteDays from their keys. The three flags record which keys
        /// have been seen; when the third key is found and the other two are already flagged, the
        /// method returns without reading further parameters.
        /// </summary>
        private int getDeleteChargedInterval()
        {
            // parameter1, parameter2 and parameter3 mark the interval, mode and delete-day keys as
            // found.
            bool parameter1 = false;
            bool parameter2 = false;
            bool parameter3 = false;
            int returnValue = defaultDeleteChargedInterval;
            try
            {
                using (Transaction transact = Cmdb.Maintenance.GetTransaction())
                {
                    GeneralParameter dao = transact.GetDao<GeneralParameter>();
                    foreach (ZenvoNor.Model.GeneralParameter data in dao.Enumerate())
                    {
                        if (data.ParameterKey.Equals(deleteChargedIntervalKey))
                        {
                            // A value that does not parse sets returnValue to 0, which disables
                            // this maintenance in doCMDBdeleteCharged.
                            Int32.TryParse(data.Value, out returnValue);
                            if (returnValue < 0)
                            {
                                returnValue = defaultDeleteChargedInterval;
                            }
                            // Both other keys have already been seen, so nothing else is needed.
                            if ((parameter2 & parameter3) == true) return returnValue;
                            else parameter1 = true;
                        }
                        else if (data.ParameterKey.Equals(UseModeOfAccessHistoryToChargeKey))
                        {
                            // ToLower makes "Manual", "MANUAL" and "manual" equivalent; any
                            // unrecognized value means Auto.
                            if (data.Value.ToLower() == "manual")
                            {
                                this.useModeOfAccessHistoryToCharge = useMode.Manual;
                            }
                            else if (data.Value.ToLower() == "disabled")
                            {
                                this.useModeOfAccessHistoryToCharge = useMode.disabled;
                            }
                            else
                            {
                                this.useModeOfAccessHistoryToCharge = useMode.Auto;
                            }
                            if ((parameter1 & parameter3) == true) return returnValue;
                            else parameter2 = true;
                        }
                        else if (data.ParameterKey.Equals(deleteAutoChargeDayKey))
                        {
                            // A value that does not parse sets deleteDays to 0; only negative
                            // values are reset to 90.
                            Int32.TryParse(data.Value, out deleteDays);
                            if (deleteDays < 0)
                            {
                                deleteDays = 90;
                            }
                            // Returns once the interval and mode keys have also been seen.
                            if ((parameter2 & parameter1) == true) return returnValue;
                            else parameter3 = true;
                        }
                    }
                }
            }
            // エラー発生時
            catch (System.Threading.ThreadAbortException)
            {
                return returnValue;
            }
            catch (Exception e)
            {
                Logger(DLevel.WARN, " getDeleteChargedInterval error ");
                LoggerOfException(e);
            }
            return returnValue;
        }

        /// <summary>
        /// Deletes access-history records in the mode set by configuration, logging summaries
        /// before and after, and commits once at the end. The interval gate works as in
        /// checkCMDBDiagnose. The timestamp advances only after a successful commit, so a failed
        /// run is tried again on the next pass.
        /// </summary>
        private void doCMDBdeleteCharged()
        {
            int checkInterval = getDeleteChargedInterval();
            if (checkInterval == 0)
            {
                Logger(DLevel.INFO, "DeleteCharged disable :DeleteChargedInterval = 0H");
                return;
            }
            // Same timing rules as the diagnosis check: skip while the last success is recent, and
            // run when it is unset, over a year old or more than 10 minutes in the future.
            if (this.deleteChargedDateTime < DateTime.UtcNow.AddMinutes(10))
            {
                if (this.deleteChargedDateTime > DateTime.UtcNow.AddYears(-1)
                    && this.deleteChargedDateTime.AddHours(checkInterval) > DateTime.UtcNow)
                {
                    return;
                }
            }

            try
            {
                // The mode logged here comes from the getDeleteChargedInterval call above, so it
                // reflects the current configuration.
                Logger(DLevel.NOTICE, "==== Start DB Maintenance of AccessHistory (" + checkInterval.ToString() + "H  Mode:" + this.useModeOfAccessHistoryToCharge.ToString() + ")=====");
                using (Transaction transact = Cmdb.Maintenance.GetTransaction())
                {
                    // All deletes below share this transaction and are committed together.
                    MachineAccessHistory dao = transact.GetDao<MachineAccessHistory>();
                    foreach (ZenvoNor.Model.MachineHistorySummary data in dao.EnumerateSummary())
                    {
                        Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, " befor History summary Type:{0}  Total={1}  Available={2}  Unavailable={3}", data.Type.ToString(), data.Total.ToString(), data.Available.ToString(), data.Unavailable.ToString()));
                    }

                    // disabled removes unavailable and old records only, Auto removes records by
                    // age and missing machine then charged ones, and Manual removes only charged
                    // records.
                    if (this.useModeOfAccessHistoryToCharge == MaintenanceCmdb.useMode.disabled)
                    {
                        Logger(DLevel.NOTICE, "start  AccessHistory.DeleteNotAvailable()");
                        dao.DeleteNotAvailable();
                        Logger(DLevel.NOTICE, "start  AccessHistory.DeleteOld()");
                        dao.DeleteOld();
                    }
                    else
                    {
                        // Only Auto uses deleteDays; with deleteDays 90, records are deleted using
                        // the 90-day limit.
                        if (this.useModeOfAccessHistoryToCharge == MaintenanceCmdb.useMode.Auto)
                        {
                            Logger(DLevel.NOTICE, " start AccessHistory.DeleteNoMachine(" + deleteDays.ToString() + "day)");
                            dao.DeleteNoMachine(deleteDays);
                            Logger(DLevel.NOTICE, " start AccessHistory.Delete(" + deleteDays.ToString() + "day)");
                            dao.Delete(deleteDays);
                        }

                        // Runs in both Auto and Manual modes.
                        Logger(DLevel.NOTICE, " start AccessHistory.DeleteCharged()");
                        dao.DeleteCharged();
                    }

                    foreach (ZenvoNor.Model.MachineHistorySummary data in dao.EnumerateSummary())
                    {
                        Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, " after History summary Type:{0}  Total={1}  Available={2}  Unavailable={3}", data.Type.ToString(), data.Total.ToString(), data.Available.ToString(), data.Unavailable.ToString()));
                    }

                    // If anything above throws, Commit is never reached and the timestamp below
                    // stays unchanged.
                    transact.Commit();
                }
                // Marks success so the next run waits a full interval from now.
                this.deleteChargedDateTime = DateTime.UtcNow;
            }
            // エラー発生時
            catch (System.Threading.ThreadAbortException)
            {
                // The finally block still logs the end line, and the abort is raised again after
                // this handler.
                return;
            }
            catch (Exception e)
            {
                Logger(DLevel.CRIT, "DB Maintenance of AccessHistory Exception!");
                LoggerOfException(e);
            }
            finally
            {
                Logger(DLevel.NOTICE, "==== end of DB Maintenance of AccessHistory =====");
            }
        }
    }
}
