/*
 * Finds plug-in modules in the DLLs beside the executing assembly, creates the ones whose required
 * licenses are present, registers their event listeners and loads them in dependency order, then
 * unloads them on disposal. Start runs the whole chain. It logs environment and database details,
 * opens a Reservation in host mode with retries, and then records a SystemEvent job whose four
 * actions wrap GetLoadable, LoadModules, InstallEventListeners and StartIModules. The components
 * list holds every created module and loadedModles holds those whose Load succeeded, both newest
 * first. Dispose(bool) walks both lists to unload. One static instance is shared, and all
 * diagnostics go through a lazily created DebugLog whose own failures are swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using System.Threading;
using System.Globalization;
using Microsoft.Win32;
using System.Security.Permissions;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>
    /// manage IModules.
    /// </summary>
    public class ComponentManager : IComponent
    {
        /// <summary>
        /// Set once by the private constructor through getSCMTimeout. It is 90 when the registry
        /// value is absent or cannot be read.
        /// </summary>
        internal int    SCMTimeout;         // service control manager (ServiceBase 側の)
        /// <summary>
        /// Opened in Start with up to ten attempts and disposed only inside the module-unload
        /// branch of Dispose(bool).
        /// </summary>
        private Reservation reserveInstance = null;
        /// <summary>
        /// Every module created by LoadModules, newest first because each one is inserted at index
        /// 0. StartIModules, InstallEventListeners, GetModules and Dispose(bool) all read this
        /// list, and Dispose(bool) sets it to null at the end.
        /// </summary>
        private List<IModule> components = new List<IModule>();
        /// <summary>
        /// Only the modules whose Load returned true, also inserted at index 0. Dispose(bool)
        /// therefore unloads them in the reverse of their load order.
        /// </summary>
        private List<IModule> loadedModles= new List<IModule>();
        /// <summary>
        /// Created on first use by initLog. After a failed creation it stays null, so the next log
        /// call tries again.
        /// </summary>
        private DebugLog logger = null;
        /// <summary>
        /// Guards AddUnhandledException so that repeated Start calls subscribe the handler only
        /// once.
        /// </summary>
        private bool    unhandleException = false;
        /// <summary>
        /// Static values read from the registry by getPvmProductInformation. They stay null if the
        /// key cannot be read, and loggingPVMInfo then prints them as empty text.
        /// </summary>
        private static string pvmVersion;
        private static string pvmProductName;
        /// <summary>
        /// Product root key under HKEY_LOCAL_MACHINE. The version values, the Patch subkeys and the
        /// base\SCMTimeout value are all read below it.
        /// </summary>
        private readonly string regRootPath = @"SOFTWARE\CALTETIX\PVM";
        /// <summary>
        /// Read through the 64-bit registry view by chkNetFramework, whatever the bitness of the
        /// process.
        /// </summary>
        private readonly string regNetFrameworkPath = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";

        /// <summary>
        /// Thrown only by StartIModules when a pass loads nothing. Start catches it separately and
        /// reports the module names it carries.
        /// </summary>
        private class ModuleLoadException : ApplicationException
        {
            private string[] names;

            public string[] Names { get { return names; } }

            /// <summary>
            /// Names holds the modules that were never loaded, in components order.
            /// </summary>
            public ModuleLoadException(string[] names) : base("IModule Load failed")
            {
                this.names = names;
            }
        }

        /// <summary>
        /// Private, so the static instance field holds the only instance.
        /// </summary>
        private ComponentManager()
            : base()
        {
            // Starts with no Disposed subscribers. getSCMTimeout runs here, before Start, so
            // SCMTimeout is ready as soon as Instance is first touched.
            this.Disposed = null;
            getSCMTimeout();
        }

        /// <summary>
        /// Describes one service-start event. CreateEventHistory must run first and AssignJobId
        /// second, because CreateEventAction reads eventHistory and its JobNumber.
        /// </summary>
        private class SystemEvent : EventBase
        {
            public string EventNumber { get { return eventNumber; } }
            public string Description { get { return description; } }
            public string TargetInformation { get { return targetInformation; } }

            /// <summary>
            /// The initializer runs for each instance before the constructor body, so every
            /// SystemEvent takes a new event number.
            /// </summary>
            private string eventNumber = ManagementLog.AssignEventNumber(EventHistoryNumberType.SystemServiceEvent);
            private string description;
            private string targetInformation;
            private EventHistory eventHistory;
            /// <summary>
            /// Starts at 1. Each CreateEventAction call uses it as both the action order and the
            /// child job index, then increments it.
            /// </summary>
            private int actionCount;

            public SystemEvent(string description, string targetInformation)
            {
                this.description = description;
                this.targetInformation = targetInformation;
                actionCount = 1;
                Sender = null;
            }

            public EventHistory EventHistory
            {
                get { return eventHistory; }
            }

            /// <summary>
            /// Returns null before CreateEventHistory has run. Otherwise it assigns the job id on
            /// the first call and returns the same id on every later call.
            /// </summary>
            public string AssignJobId()
            {
                if (eventHistory == null) return null;
                if (string.IsNullOrEmpty(eventHistory.JobNumber))
                {
                    eventHistory.JobNumber = ManagementLog.AssignJobId(this);
                }
                return eventHistory.JobNumber;
            }

            /// <summary>
            /// Event履歴エントリの生成
            /// </summary>
            public void CreateEventHistory()
            {
                // Builds the history entry from the constructor's texts and stamps both dates with
                // one UTC value, so they are equal.
                eventHistory = new EventHistory();
                eventHistory.EventNumber = eventNumber;
                eventHistory.Identifier = Guid.Empty;
                eventHistory.Message = this.description;
                eventHistory.ProviderId = "Componentmanager";
                eventHistory.TargetId = Guid.Empty;
                eventHistory.Uuid = Guid.Empty;
                eventHistory.TargetInformation = this.targetInformation;
                eventHistory.AcceptDate = DateTime.UtcNow;
                eventHistory.OccurredDate = eventHistory.AcceptDate;

                // Registers the entry at Normal level. AssignJobId and CreateEventAction both
                // depend on this entry existing.
                ManagementLog.Create(this.eventHistory, this, EventHistoryLevel.Normal);
            }

            /// <summary>
            /// 後続操作の生成
            /// </summary>
            /// <param name="actionName">操作名（モジュール名等）</param>
            /// <param name="actionSummary">操作の概要説明</param>
            /// <returns>EventActionのインスタンス</returns>
            public EventAction CreateEventAction(string actionName, string actionSummary)
            {
                EventAction eventAction = new EventAction();

                eventAction.ActionName = actionName;
                eventAction.Summary = actionSummary;
                // Start calls this four times, in order. The actions get orders 1, 2, 3 and 4:
                // GetLoadable, LoadModules, InstallEventListeners and StartIModules.
                eventAction.ActionOrder = actionCount;

                // 親子情報の取得
                eventAction.EventHistoryId = eventHistory.Identifier;
                eventAction.EventNumber = eventHistory.EventNumber;
                eventAction.Identifier = Guid.Empty;
                // Derives the child job id from the parent job number and the current count, then
                // advances the count for the next action.
                eventAction.JobNumber = ManagementLog.AssignChildJobId(eventHistory.JobNumber, actionCount++);

                eventAction.PracticeCondition = null;
                eventAction.StartDate = DateTime.UtcNow;
                eventAction.UpdateDate = eventAction.StartDate;

                return eventAction;
            }
        }
        #region private method
        /// <summary>
        /// Returns true when a logger exists or has just been created. Returns false only when
        /// DebugLog creation throws PvmLogException.
        /// </summary>
        private bool initLog()
        {
            if (logger != null) { return true; }

            try
            {
                logger = new DebugLog(null, ProcID.PvmService, "ComponentManager%d.log", null);
            }
            catch (ZenvoNor.PvmLogException)
            {
                return false;
            }

            return true;
        }

        private void Logger(ZenvoNor.DLevel level, string msg)
        {
            // Logging is skipped quietly when the logger cannot be created, and a failed write is
            // swallowed, so logging never breaks the caller.
            if (!initLog()) return;
            string filename = logger.GetMethodName(2);
            try
            {
                logger.PutDebugLog(filename, level, true, msg);
            }
            catch (ZenvoNor.PvmLogException) { }
        }
        /// <summary>
        /// Writes the message and type of the exception, then of one level of inner exception, then
        /// the stack trace piece by piece. All failures are swallowed.
        /// </summary>
        private void LoggerOfException(Exception ee)
        {
            if (!initLog()) return;

            string filename = logger.GetMethodName(2);
            try
            {
                logger.PutDebugLog(filename, DLevel.ERROR, true, "     Exception! : " + ee.Message);
                logger.PutDebugLog(filename, DLevel.ERROR, true, "       type     : " + ee.GetType().Name );
                if (ee.InnerException != null)
                {
                    string message = string.Empty;
                    if (!string.IsNullOrEmpty(ee.InnerException.Message))
                    {
                        message = ee.InnerException.Message;
                    }
                    logger.PutDebugLog(filename, DLevel.ERROR, true, "     InnerException! : " + message);
                    logger.PutDebugLog(filename, DLevel.ERROR, true, "       type     : " + ee.InnerException.GetType().Name );
                }
                if (!string.IsNullOrEmpty(ee.StackTrace))
                {
                    try
                    {
                        // Splitting on three spaces breaks the trace at the indentation in front
                        // of each frame, so frames mostly land on separate log lines. If splitting
                        // fails, the whole trace is written as one line.
                        string[] stacks = ee.StackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string stack in stacks)
                        {
                            logger.PutDebugLog(filename, DLevel.ERROR, true, "      stacktrace: " + stack);
                        }
                    }
                    catch
                    {
                        logger.PutDebugLog(filename, DLevel.ERROR, true, "      stacktrace: " + ee.StackTrace );
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The demand asks for ControlAppDomain permission before the handler is added to the
        /// current AppDomain.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        private void AddUnhandledException()
        {
            if (unhandleException) return;
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledExptionHandler);
            unhandleException = true;
        }
        /// <summary>
        /// Only logs the exception. It does not mark it as handled or change what happens to the
        /// process.
        /// </summary>
        private void UnhandledExptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception ee = (Exception)args.ExceptionObject;
            LoggerOfException(ee);
        }
        #endregion
        /// <summary>
        /// Created eagerly when the class initializes, which also runs the constructor's registry
        /// read.
        /// </summary>
        static ComponentManager instance = new ComponentManager();
        /// <summary>
        /// ComponentManagerの唯一のインスタンスを返す
        /// </summary>
        public static ComponentManager Instance { get { return instance; } }
        /// <summary>
        /// IModuleのロード
        /// </summary>
        public void Start()
        {
            // Start失敗したらExceptionを投げるが、その前にデバッグログには出力しておく
            bool ret_flag = true;
            // Exceptions thrown before ret_flag becomes false are logged, written to the event log
            // as start-error-and-stop, and rethrown. Later exceptions are logged and reported, and
            // Start then returns normally.
            try
            {
                AddUnhandledException();

                Logger(DLevel.INFO, "---- ComponentManager.start : go ----");

                getPvmProductInformation();
                loggingPVMInfo();
                // Only logs which framework release is installed. No result here stops startup.
                chkNetFramework();
                Logger(DLevel.INFO, " SSL Protocol: " + GlobalSettings.GetAvailableSslProtocols());

                // Must run before loggingCMDBInfo, and before the license read in LoadModules,
                // because both use Cmdb.Default.
                Cmdb.Default.Initialize();
                Logger(DLevel.VERB, "done : Cmdb.Default.Initialize()");

                loggingCMDBInfo();

                // From here on, failures, including exhausting the Reservation retries, no longer
                // propagate out of Start.
                ret_flag = false;
                //SystemEventの発行
                int retry = 10;
                // Ten attempts in total with a 10-second sleep between them. If every attempt
                // fails, the wait adds up to about 90 seconds before the last exception is
                // rethrown.
                while (retry > 0)
                {
                    try
                    {
                        reserveInstance = new Reservation(MappedFileMode.Host);
                        Logger(DLevel.VERB, "done : new Reservation()");
                        retry = 0;
                        break;
                    }
                    catch (Exception e)
                    {
                        LoggerOfException(e);
                        retry--;
                        if (retry < 1)
                        {
                            Logger(DLevel.ERROR, "retry over... : Exception of new Reservation(MappedFileMode.Host)");
                            throw;
                        }
                        System.Threading.Thread.Sleep(10000);
                    }
                }

                Logger(DLevel.VERB, "SystemEvent.CreateEventHistory()...");
                // CreateEventHistory and AssignJobId must run in this order, because AssignJobId
                // returns null until the history exists.
                SystemEvent se = new SystemEvent("Start Service", "ServiceModule");
                se.CreateEventHistory();
                string jobId = se.AssignJobId();

                Logger(DLevel.VERB, "jobId=" + jobId);
                // ActionLog: start
                ManagementLog.JobStartLog(EventHistoryLevel.Normal, jobId, 4);

                // LoadableのDLLの取得
                EventAction eventAction = se.CreateEventAction("GetLoadable", "find Dlls");
                Logger(DLevel.VERB, "GetLoadable jobId=" + eventAction.JobNumber);
                ManagementLog.ActionStartLog(EventHistoryLevel.Detail, eventAction.JobNumber, eventAction);
                // Each step below is bracketed by an action start log and an action complete log.
                // When a step throws, its complete log and the final JobCompleteLog are not
                // written.
                string[] dlls = GetLoadable();
                ManagementLog.ActionCompleteLog(EventHistoryLevel.Detail, eventAction.JobNumber);

                // モジュールのロード
                eventAction = se.CreateEventAction("LoadModules", "Get IModules from Dlls");
                Logger(DLevel.VERB, "LoadModules jobId=" + eventAction.JobNumber);
                ManagementLog.ActionStartLog(EventHistoryLevel.Detail, eventAction.JobNumber, eventAction);
                LoadModules(dlls);
                ManagementLog.ActionCompleteLog(EventHistoryLevel.Detail, eventAction.JobNumber);

                // GetModules filters components by type, so the first loop lists only modules that
                // also implement IProvider, and the second loop lists all of them.
                foreach (IProvider pv in GetModules<IProvider>())
                {
                    Logger(DLevel.VERB, "Provider = " + pv);
                }
                foreach (IModule m in GetModules<IModule>())
                {
                    Logger(DLevel.VERB, "Module = " + m);
                }

                // InstallEventListeners
                eventAction = se.CreateEventAction("InstallEventListeners", "Create Listener registry");
                Logger(DLevel.VERB, "InstallEventListeners jobId=" + eventAction.JobNumber);
                ManagementLog.ActionStartLog(EventHistoryLevel.Detail, eventAction.JobNumber, eventAction);
                // Listeners are registered for every created module, including any whose Load
                // later fails.
                InstallEventListeners();
                ManagementLog.ActionCompleteLog(EventHistoryLevel.Detail, eventAction.JobNumber);

                // モジュールのスタート
                eventAction = se.CreateEventAction("StartIModules", "call IModule.Load");
                Logger(DLevel.VERB, "StartIModules jobId=" + eventAction.JobNumber);
                ManagementLog.ActionStartLog(EventHistoryLevel.Detail, eventAction.JobNumber, eventAction);
                // Throws ModuleLoadException when the dependency passes stop making progress.
                StartIModules(eventAction.JobNumber);
                ManagementLog.ActionCompleteLog(EventHistoryLevel.Detail, eventAction.JobNumber);

                // Reached only when every module has loaded. The PVMStart event log entry is
                // written only on this path.
                ManagementLog.JobCompleteLog(EventHistoryLevel.Normal, jobId);

                // service start event
                PvmEventLog.OutputEventLog(PvmEventLog.EventLogID.PVMStart);

                Logger(DLevel.INFO, "---- ComponentManager.start : end ----");
            }
            catch (ModuleLoadException modlex)
            {
                // StartIModules has already recorded the action failure. Here the names are joined
                // with a comma and a space, for example X and Y become "X, Y", and passed to the
                // start-error event. Start then returns without rethrowing.
                LoggerOfException(modlex);
                string modnames = ""; foreach (string modname in modlex.Names) {
                    if (modnames.Length > 0) modnames += ", ";
                    modnames += modname;
                }
                string eventerror = PvmEventLog.OutputEventLogAndGetMessage(PvmEventLog.EventLogID.PVMStartErrorProcess, modnames);
                Logger(DLevel.ERROR, eventerror);
                Logger(DLevel.ERROR, "---- ComponentManager.start : error ----");
            }
            catch (Exception ee)
            {
                // ret_flag is still true only for failures that happen before CMDB initialization
                // finishes.
                LoggerOfException(ee);
                if (ret_flag)
                {
                    PvmEventLog.OutputEventLogAndGetMessage(PvmEventLog.EventLogID.PVMStartErrorAndStop, ee.Message);
                    Logger(DLevel.ERROR, "---- ComponentManager exception end ----");
                    // サービスでException発生時 Dispose()呼ばれる。ログ使ってた時は停止している可能性があるので抜ける
                    throw;
                }
                // A later failure, such as Reservation running out of retries, ends here, and
                // Start returns normally.
                PvmEventLog.OutputEventLog(PvmEventLog.EventLogID.PVMStartERR);
                Logger(DLevel.ERROR, "---- ComponentManager.start : error ----");
            }
        }

        /// <summary>
        /// IModuleのアンロード
        /// </summary>
        public void Stop()
        {
            // Stop does no work of its own: all unloading happens in Dispose.
            Logger(DLevel.INFO, "---- ComponentManager.Stop : start ----");
            Dispose();
        }

        #region IComponent メンバ
        /// <summary>
        /// PVMのバージョン,改版情報の取得
        /// </summary>
        private void getPvmProductInformation()
        {
            try
            {
                // A missing key gives a null RegistryKey, and the call on it throws. The catch
                // logs that exception, and the static fields keep their previous values.
                using (RegistryKey pvmKey = Registry.LocalMachine.OpenSubKey(regRootPath))
                {
                    pvmVersion = ((string)pvmKey.GetValue("Version"));
                    pvmProductName = ((string)pvmKey.GetValue("ProductName"));
                }
            }
            catch (Exception e)
            {
                LoggerOfException(e);
            }
        }


        private string[] pvmPatchHistory()
        {
            try
            {
                // Returns the Patch subkey names. When the key is absent or unreadable it returns
                // an empty array.
                using (RegistryKey pvmKey = Registry.LocalMachine.OpenSubKey(regRootPath + "\\Patch"))
                {
                    if (pvmKey != null) return pvmKey.GetSubKeyNames();
                }
            }
            catch (Exception e)
            {
                LoggerOfException(e);
            }
            return new string[0];
        }

        /// <summary>
        /// init SCMTimeout
        /// </summary>
        private void getSCMTimeout()
        {
            try
            {
                // A missing key, or a value that is not an int, lands in the catch. Either way
                // SCMTimeout ends up as 90.
                using (RegistryKey r = Registry.LocalMachine.OpenSubKey(regRootPath + @"\base"))
                {
                    SCMTimeout = (int)r.GetValue("SCMTimeout", 90);
                }
            }
            catch
            {
                SCMTimeout = 90;
            }
        }

        private void loggingPVMInfo()
        {
            try
            {
                Logger(DLevel.INFO, " OS: " + System.Environment.OSVersion.ToString());
                Logger(DLevel.INFO, " PVM Product: " + pvmProductName + "(" + pvmVersion + ")");
                // Groups patch names four to a log line. For example, six patches a through f
                // produce "[a] [b] [c] [d] " and "[e] [f] ".
                int cnt = 0;
                string patch = null;
                List<string> prLog = new List<String>();
                // patch starts as null, and string concatenation treats null as empty text, so the
                // first name needs no special case.
                foreach (string pnm in pvmPatchHistory())
                {
                    patch += "[" + pnm +"] ";
                    cnt++;
                    if (cnt >= 4)
                    {
                        prLog.Add(patch);
                        cnt = 0;
                        patch = null;
                    }
                }
                // Flushes the last partial group. With an exact multiple of four, patch is already
                // null and nothing is added.
                if (!String.IsNullOrEmpty(patch)) prLog.Add(patch);
                foreach (string x in prLog)
                {
                    Logger(DLevel.INFO, " PVM patch List = " + x);
                }
                Logger(DLevel.INFO, " CurrentCulture: " + System.Globalization.CultureInfo.CurrentCulture.ToString() +
                                     "  CurrentUICulture: " + System.Globalization.CultureInfo.CurrentUICulture.ToString());
                Logger(DLevel.INFO, " InvariantCulture: " + System.Globalization.CultureInfo.InvariantCulture.ToString() +
                                     "  InstalledUICulture: " + System.Globalization.CultureInfo.InstalledUICulture.ToString());

                {
                    // Reports the process bitness from the pointer size: 4 bytes is 32-bit, 8
                    // bytes is 64-bit, and any other size is shown as unknown.
                    string bit = "unknown";
                    switch (IntPtr.Size)
                    {
                        case 4:
                            bit = "32bit";
                            break;
                        case 8:
                            bit = "64bit";
                            break;
                    }
                    Logger(DLevel.INFO, " Program mode: " + bit + "  IntPtr.Size = " + IntPtr.Size.ToString());
                }
            }
            catch (Exception ee)
            {
                LoggerOfException(ee);
            }
        }

        private void chkNetFramework()
        {
            // .NetFramwork-4.5.1以上必須チェック
            int inst_rel = -1;
            int inst_bval = -1;
            try
            {
                // A missing key makes the calls below throw. The catch then logs "not installed"
                // together with the exception message.
                using (RegistryKey net45 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(regNetFrameworkPath))
                {
                    // A value that is not an int throws InvalidCastException here, which also goes
                    // to the catch.
                    inst_rel = (int)net45.GetValue("Release", -1);
                    inst_bval = (int)net45.GetValue("Install", -1);

                    string inst_ver = (string)net45.GetValue("Version", null);
                    // The checks run from newest to oldest. The numbers compared are the Release
                    // values that the log lines name for each version, and the 4.0 case falls back
                    // to the Version string together with Install being 1.
                    if (inst_rel >= 378675)
                    {
                        // 4.5.1
                        Logger(DLevel.INFO, " .NetFramework Ver4.5.1 or later (Release:" + inst_rel + ")");
                        return;
                    }
                    else if (inst_rel == 378389)
                    {
                        // 4.5
                        Logger(DLevel.INFO, " .NetFramework Ver4.5 (Release:" + inst_rel + ")");
                        return;
                    }
                    else if (inst_ver != null && inst_bval == 1 && inst_ver.StartsWith("4.0."))
                    {
                        // 4.0.x
                        Logger(DLevel.INFO, " .NetFramework Ver4.0");
                        return;
                    }
                }
                Logger(DLevel.INFO, " .NetFramework Ver4 (4.0, 4.5, 4.5.1 or later) not installed.");
            }
            catch (Exception e)
            {
                Logger(DLevel.INFO, " .NetFramework Ver4 (4.0, 4.5, 4.5.1 or later) not installed." + e.Message);
            }
        }

        private void loggingCMDBInfo()
        {
            // Every slot starts as "?", so a failure partway through the database queries still
            // logs one line per value. Only index 0 of recs, cmdblog and tmpdblog is ever filled
            // or printed.
            string[] cmdbs = {"?", "?"};
            string[] cmdbLocations = {"?", "?"};

            string[] tmpdbs = {"?", "?"};
            string[] recs = { "?", "?" };

            string[] cmdblog = {"?", "?"};
            string[] tmpdblog = {"?", "?"};


            try
            {
                DatabaseSize dbsz = Cmdb.Default.GetDatabaseSize();
                cmdbLocations[0] = dbsz.DataLocation;
                cmdbLocations[1] = dbsz.SecondaryDataLocation;
                // Sizes are converted to double and printed in the current culture. The log text
                // labels them as MB.
                cmdbs[0] = ((double)dbsz.DataAllocatedSize).ToString();
                cmdbs[1] = ((double)dbsz.SecondaryDataAllocatedSize).ToString();
                cmdblog[0] = ((double)dbsz.LogAllocatedSize).ToString();

                recs[0] = Cmdb.Default.RecoveryModel.ToString();

                DatabaseSize tmpdbsz = Cmdb.Default.GetDatabaseSize(DatabaseName.Tempdb);
                tmpdbs[0] = ((double)tmpdbsz.DataAllocatedSize).ToString();
                tmpdbs[1] = ((double)tmpdbsz.SecondaryDataAllocatedSize).ToString();
                tmpdblog[0] = ((double)tmpdbsz.LogAllocatedSize).ToString();
            }
            catch (Exception e)
            {
                LoggerOfException(e);
            }

            Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, " CMDB  Location[0]: {0}", cmdbLocations[0]));
            Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, " CMDB  Location[1]: {0}", cmdbLocations[1]));
            // The placeholders are out of order on purpose: {3} places the secondary data size
            // right after the primary one.
            Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, " CMDB  dataFile: {0}[MB], {3}[MB]  logFile: {1}[MB]  RecoveryMode: {2}", cmdbs[0],
                cmdblog[0], recs[0], cmdbs[1]));
            Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, " tmpDB dataFile: {0}[MB], {2}[MB]  logFile: {1}[MB]", tmpdbs[0],
                tmpdblog[0], tmpdbs[1]));

            return;
        }

        /// <summary>
        /// 取得されたIModuleを返します。
        /// </summary>
        /// <typeparam name="T">IModuleを継承したクラスの型</typeparam>
        /// <returns>IModuleオブジェクト</returns>
        public IEnumerable<T> GetModules<T>() where T : class
        {
            // Lazily yields each component that is a T. Since it reads components when enumerated,
            // calling it after Dispose meets the null list.
            foreach (IModule item in components)
            {
                T module = item as T;
                if (module != null)
                    yield return module;
            }
        }



        public void Dispose()
        {
            // Subscribers are notified before any module is unloaded.
            if (Disposed != null) Disposed(this, EventArgs.Empty);
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The stop event is written even when no modules were ever loaded.
            Logger(DLevel.INFO, "---- ComponentManager.Dispose ----");
            PvmEventLog.OutputEventLog(PvmEventLog.EventLogID.PVMStop);
            // 起動時に入らなかったら components.Count==0なので入らないように
            if (disposing && (components != null) && (components.Count > 0))
            {
                // Unloaded modules go into ml so the components pass can skip them. A false result
                // from any Unload sets abnormal, which later raises the stop-error event.
                bool abnormal = false;
                List<IModule> ml = new List<IModule>();
                try
                {
                    // Unloading runs newest-loaded first. For example, if A loaded before B, the
                    // list is [B, A] and B unloads first.
                    foreach (IModule item in loadedModles)
                    {
                        if (!unloadModule(item)) abnormal = true;
                        ml.Add(item);
                    }
                    // 起動させたループの中で、外部メソッドでloadedModelesを変更した場合に同南にならない為退避させたリストを使って削除する
                    foreach (IModule item in ml)
                    {
                        if (loadedModles.Contains(item)) loadedModles.Remove(item);
                    }
                }
                catch (Exception e)
                {
                    LoggerOfException(e);
                }

                // The second pass calls Unload on modules that were created but never loaded
                // successfully. Each call has its own try, so one failure does not stop the rest.
                foreach (IModule item in components)
                {
                    try
                    {
                        // loadedModelesでアンロードしたモジュールはスキップする
                        if (ml.Contains(item)) continue;
                        if (! unloadModule(item)) abnormal = true;
                    }
                    catch (Exception e)
                    {
                        LoggerOfException(e);
                    }
                }

                loadedModles.Clear();
                if (abnormal) PvmEventLog.OutputEventLog(PvmEventLog.EventLogID.PVMStopERR);
                // Listeners are removed only after every module has been unloaded.
                ListenerRegistry.DeleteAll();

                if (reserveInstance != null)
                {
                    reserveInstance.Dispose();
                }
            }
            Logger(DLevel.INFO, "PVM service stop.");
            // Shuts the log down last so the unload messages above are still written.
            logger.DoLogShutdown();
            logger.Dispose();
            logger = null;
            reserveInstance = null;
            components = null;
        }

        /// <summary>
        /// Returns false instead of throwing when Unload fails, so one failing module does not
        /// prevent the others from unloading.
        /// </summary>
        private bool unloadModule(IModule item)
        {
            Logger(DLevel.INFO, string.Format(null, "{0}.unload() start...", item.Name));
            try
            {
                item.Unload();
                Logger(DLevel.INFO, string.Format(null, "{0}.unload() fin", item.Name));
                return true;
            }
            catch (Exception e)
            {
                LoggerOfException(e);
                return false;
            }
        }

        /// <summary>
        /// Raised by Dispose() before the module unload begins.
        /// </summary>
        public event EventHandler Disposed;

        public ISite Site
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion
        /// <summary>
        /// 実行アセンブリのディレクトリにある拡張子「.dll」のファイル名の配列として返す
        /// </summary>
        private static string[] GetLoadable()
        {
            //サービスのプログラムが起動している場所
            string outputDirPath = Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location);
            // The "*.dll" pattern can also match longer extensions that begin with .dll. The
            // EndsWith filter keeps only names that end exactly in ".dll", ignoring case.
            return Directory.GetFiles(outputDirPath, "*.dll")
            .Where(f => f.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
            .ToArray();
        }
        /// <summary>
        /// DLLからIModuleを取得する
        /// </summary>
        private void LoadModules(string[] dlls)
        {
            // The license total is read once, in its own transaction, before any DLL is opened. It
            // is then checked against each module's attribute.
            ZenvoNor.Model.License license;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                license = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.License>().GetTotalLicense();
            }


            // Dllを回します
            foreach (string dllfile in dlls)
            {
                try
                {
                    // A native or otherwise non-managed DLL throws BadImageFormatException here
                    // and is skipped with an info message.
                    Assembly assembly = Assembly.LoadFrom(dllfile);

                    //DLLから、クラス「モジュール」だけを取り出します（アブストラクトなクラスを除きます）
                    var modules = GetModulesFromAssembly(assembly);

                    // GetModulesFromAssembly is deferred, so GetTypes runs only when the foreach
                    // below starts. This line is therefore logged even for a DLL whose types then
                    // fail to load.
                    Logger(DLevel.INFO, "Found dll : " + dllfile + " : ver=" + assembly.GetName().Version.ToString());
                    // 取り出したクラスをインスタンス化します
                    foreach (Type type in modules)
                    {
                        object[] attrs = type.GetCustomAttributes(typeof(ModuleAttribute), false);
                        // A module type without exactly one ModuleAttribute throws. That abandons
                        // the rest of this DLL, but modules already inserted from it stay in the
                        // list.
                        if (attrs.Length != 1) throw new Exception("IModule without ModuleAttribute" );
                        ModuleAttribute moduleAttr = (ModuleAttribute)attrs[0];
                        if (moduleAttr.RequiredLicenses != OptionLicenses.None)
                        {
                            Logger(DLevel.INFO, string.Format(null, "  {0}.RequiredLicenses is {1}", moduleAttr.Name, moduleAttr.RequiredLicenses.ToString()));
                            try
                            {
                                // Only LicenseException is caught, and it skips just this type.
                                // Any other exception abandons the whole DLL.
                                license.Confirm(moduleAttr.RequiredLicenses);
                            }
                            catch (LicenseException e)
                            {
                                Logger(DLevel.INFO, e.Message);
                                Logger(DLevel.INFO, "  No license, skipped : " + moduleAttr.Name);
                                continue;
                            }
                        }
                        Logger(DLevel.INFO, "    Found IModule : " + type);
                        IModule m;
                        try
                        {
                            // A static Instance property is tried first. When it cannot be found,
                            // InvokeMember throws MissingMethodException, which derives from
                            // MemberAccessException, and the public parameterless constructor is
                            // used instead.
                            m = (IModule)type.InvokeMember("Instance", BindingFlags.GetProperty, null, null, null, CultureInfo.CurrentCulture);
                        }
                        catch (MemberAccessException)
                        {
                            m = (IModule)type.InvokeMember(null, BindingFlags.CreateInstance, null, null, null, CultureInfo.CurrentCulture);
                        }
                        // Inserting at index 0 reverses discovery order. For example, X from a.dll
                        // and then Y from b.dll gives [Y, X].
                        components.Insert(0, m);
                    }
                }                
                catch (BadImageFormatException be)
                {
                    // Every other exception is logged, and the loop moves on to the next DLL.
                    Logger(DLevel.INFO, "*Skip dll : " + dllfile + " (type is " + be.GetType().Name + ")");                    
                }
                catch (Exception ee)
                {
                    Logger(DLevel.INFO, "IModule dlls search Exception: ");
                    LoggerOfException(ee);
                }
            }
        }

        /// <summary>
        /// Yields the non-abstract types of the assembly that implement IModule. Interfaces count
        /// as abstract, so IModule itself is excluded.
        /// </summary>
        private static IEnumerable<Type> GetModulesFromAssembly(Assembly assembly)
        {
            //アセンブリからすべてのクラスをリストにして回します   
            foreach (Type elem in assembly.GetTypes())
            {
                //「有効」の場合のみyieldしている
                if (IsValidModule(elem, typeof(IModule))) yield return elem;
            }
        }

        /// <summary>abstractなクラスか && IModuleインタフェースを実装したかどうか</summary>
        /// <param name="elem">他のクラス</param>
        /// <param name="baseInterface">IModuleインタフェース</param>
        /// <returns>「IModuleとして動作させていいか?」</returns>
        private static bool IsValidModule(Type elem, Type baseInterface)
        {
            // abstractクラスを除外
            if (elem.IsAbstract) return false;

            // インタフェースを実装したかどうか
            if (!IsImplemented(elem, baseInterface)) return false;

            // Both checks passed: the type is concrete and lists IModule among its interfaces.
            return true;
        }

        /// <summary>指定クラスが特定の型に継承しているかどうか</summary>
        /// <param name="elem">対象のクラス</param>
        /// <param name="baseInterface">これを継承しているかどうかをチェック</param>
        /// <returns>true : 継承している, false : していない</returns>
        private static bool IsImplemented(Type elem, Type baseInterface)
        {
            // GetInterfaces includes interfaces inherited from base types, so a subclass of a
            // module class also qualifies.
            Type[] interfaces = elem.GetInterfaces();
            foreach (Type i in interfaces)
            {
                if (i == baseInterface) return true;
            }
            return false;
        }

        /// <summary>
        /// ModuleとListenerのAttribute対応一覧から、Moduleインスタンス内のメソッドとListenerの紐付けを行う
        /// </summary>
        void InstallEventListeners()
        {
            // Uses components, not loadedModles, because this runs before StartIModules.
            foreach (IModule m in components)
            {
                ListenerRegistry.AddListenersFromModule(m);
            }
        }

        /// <summary>
        /// Moduleインスタンスを順次Loadする
        /// </summary>
        void StartIModules(string jobId)
        {
            // Loads modules in repeated passes. Each pass loads every pending module whose base
            // modules are all loaded, until the loaded count equals the number of components.
            Logger(DLevel.INFO, "---- start startIModules ----");
            // モジュールの、配置順の指定および起動失敗の解消

            // A先にListした上でBをListしたい場合、BのBaseModuleにAをListとして追加をおこなう
            Dictionary<string, string[]> moduleNames = new Dictionary<string, string[]>();
            foreach (IModule m in components)
            {
                // For a duplicate name, only the first module's base list is kept, and a warning
                // is logged.
                if (moduleNames.ContainsKey(m.Name))
                {
                    Logger(DLevel.WARN, " ModuleName miss? (multi found): " + m.Name);
                }
                else
                {
                    moduleNames.Add(m.Name , m.GetBaseModuleName() );
                }
            }

            // loaded tracks module names, which the base-module checks match against. loadedModles
            // is cleared so that it reflects this run only.
            List<string> loaded = new List<string>();
            loadedModles.Clear();
            while (components.Count > loaded.Count)
            {
                // Stays true when a pass loads nothing. Without it, a missing or circular base
                // name would make the while loop run forever.
                bool badLoop = true;
                foreach (IModule m in components)
                {
                    string name = m.Name;
                    if (loaded.Contains(name)) continue;

                    // A null base list means the module has no prerequisites. A base name that
                    // matches no module is never in loaded, so that module can never load.
                    if ( moduleNames[name] != null)
                    {
                        bool checkBase = false;
                        foreach (string b in moduleNames[name]) {
                            // Within one pass, a module loaded earlier in the same pass already
                            // counts. For example, with [B, A] where B needs A, pass one skips B
                            // and loads A, and pass two loads B.
                            if (!loaded.Contains(b))
                            {
                                checkBase = true;
                                string logMsg = string.Format(CultureInfo.CurrentCulture, "  Skip [{0}] : after [{1}]", name, b);
                                Logger(DLevel.DBG, logMsg);
                                break;
                            }
                        }
                        if (checkBase) continue;
                    }
                   
                    try
                    {
                        Logger(DLevel.INFO, name + ".Load()");
                        // A false result leaves the module pending, so it is retried on the next
                        // pass. A thrown exception is handled the same way.
                        if (m.Load() == false)
                        {
                            Logger(DLevel.ERROR, name + ".Load() False");
                            ManagementLog.ActionFailureStatusLog(EventHistoryLevel.Detail, jobId, name + ".Load() False");
                            continue;
                        }
                        loaded.Add(name);
                        loadedModles.Insert(0, m);
                        // Progress uses integer percentage. For example, 1 of 3 loaded gives 33
                        // and 3 of 3 gives 100.
                        ManagementLog.ActionStatusLog(EventHistoryLevel.Detail, jobId, name + ".Load() Success", (loaded.Count * 100 / components.Count));

                        badLoop = false;
                    }
                    catch (Exception ee)
                    {
                        LoggerOfException(ee);
                    }
                }
                if (badLoop)
                {
                    Logger(DLevel.WARN, "  Can not continue...");
                    ManagementLog.ActionFailureLog(EventHistoryLevel.Normal, jobId, "some IModules can not loaded.");
                    // Collects the names of every component that did not load, in components
                    // order, for the exception.
                    List<string> badmods = new List<string>();
                    foreach (IModule m in components)
                    {
                        badmods.Add(m.Name);
                    }
                    foreach (string loadmod in loaded)
                    {
                        badmods.Remove(loadmod);
                    }
                    throw new ModuleLoadException(badmods.ToArray());
                }
            }
            Logger(DLevel.INFO, "---- end of startIModules ----");
        }
    }
}
