/*
 * Keeps per-machine hardware part states in static in-memory caches and combines them with rows
 * read through the configuration database's data access objects. Changes from callers, or from
 * event-log events mapped to part/state pairs by StatusSettingEvent_*.xml rule files (cached
 * behind a reader-writer lock), are written only to the cache and to a three-entry history per
 * machine. Each change then queues a request that HardwareStatusInfoQueueWorker drains to set or
 * clear the machine's HardwarePartsDegraded sub-status bit. Reads look at the cache first and use
 * database rows only for part names the cache lacks. SaveHardwarePartsStatus must run periodically
 * to persist cached states, and the worker must be started with a nonzero limit before any
 * requests are accepted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using System.Threading;
using System.Globalization;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// ハードウェアパーツ状態制御クラス.
    /// ハードウェアパーツの状態を管理する.
    /// </summary>
    public class HardwarePartsStatusSetting : DataAccessBase<ZenvoNor.Model.HardwarePartsStatus, ZenvoNor.Model.HardwarePartsStatusCollection>
    {
        #region 変数領域
        /// <summary>
        /// ハードウェアパーツの定義情報（Key）
        /// </summary>
        internal static List<HardwareParts> partsNameList = new List<HardwareParts>();
        /// <summary>
        /// ハードウェアパーツの定義情報（Value）
        /// </summary>
        internal static List<PartsStateState> partsStateNameList = new List<PartsStateState>();

        /// <summary>
        /// 機器のハードウェアパーツの状態一覧
        /// </summary>
        private static Dictionary<Guid, List<HardwarePartsStatus>> partsStatusList
            = new Dictionary<Guid, List<HardwarePartsStatus>>();

        /// <summary>
        /// ハードウェアパーツの状態の履歴（機器ごとに新しいものを3個だけ残して溜め込む。永続化はしない。）
        /// </summary>
        private static Dictionary<Guid, List<HardwarePartsStatusHistory>> partsStatusHistoryList
            = new Dictionary<Guid, List<HardwarePartsStatusHistory>>();

        /// <summary>
        /// Upper bound on history entries kept per machine by updateHistoryList. When a fourth
        /// entry would be added, the oldest one is dropped first.
        /// </summary>
        private const int historyMaxCount = 3;

        /// <summary>
        /// Microsoft Windows のレジストリ のルート パス
        /// </summary>
        private const string regRootPath = @"SOFTWARE\CALTETIX\PVM";

        /// <summary>
        /// 配布制御のイベント連動ルール用のキャッシュ用オブジェクト
        /// </summary>
        /// <remarks>
        /// 作成した配布制御のXMLコード(HardwarePartsStatusUpdateRules.cs)をキャッシュしておく。
        /// (ファイルから読み込んで、オブジェクト変換するコストは高いため)
        /// </remarks>
        private static ReaderWriterLock rwRuleCacheLock = new ReaderWriterLock();

        /// <summary>
        /// 配布制御のイベント連動ルール用のキャッシュリスト
        /// </summary>
        private class EventRuleData
        {
            string providerId;  // イベントプロバイダIDは同じイベントIDでも使われる場合がある
            string eventId;     // 文字列のまま扱う
            /// <summary>
            /// Maps part name to state string, built from a rule's PartsStatusKey/PartsStatusValue
            /// pairs. ReadPartsStatusDefinition hands this exact instance back to its callers, so
            /// it is shared by every caller that looks up the same provider/event pair.
            /// </summary>
            Dictionary<string, string> rule;

            public EventRuleData(string providerId, string eventId, Dictionary<string, string> rule)
            {
                this.ProviderId = providerId;
                this.EventId = eventId;
                this.Rule = rule;
            }

            public string ProviderId { get => providerId; set => providerId = value; }
            public string EventId { get => eventId; set => eventId = value; }
            public Dictionary<string, string> Rule { get => rule; set => rule = value; }
        }

        /// <summary>
        /// 配布制御のイベント連動ルール用のキャッシュ用オブジェクト
        /// </summary>
        private static List<EventRuleData> rulesCacheList = new List<EventRuleData>();

        //-------------------
        // 同値更新 スキップ用
        //-------------------

        private static DateTime partsNameFileTimeStamp
            = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);

        /// <summary>
        /// Write times last seen for HardwarePartsName.xml and HardwarePartsStateName.xml. Both
        /// start at the minimum value, so the first ReadDefinitionFiles call normally sees a
        /// difference and loads both files.
        /// </summary>
        private static DateTime partsStateNameFileTimeStamp
            = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);

        #endregion

        //------------
        // disable用
        //------------
        private static bool disablePartsStatus = false;

        /// <summary>
        /// 汎用パラメータの情報を取得します（ハードウェア状態の汎用パラメータが設定されているかも含む）
        /// </summary>
        public static void CheckGeneralParameter()
        {
            // Any exception, including the parameter being absent, lands in the catch below. In
            // that case disablePartsStatus keeps its previous value, which is false unless an
            // earlier call set it.
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.GeneralParameter genParam
                        = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>();

                    ZenvoNor.Model.GeneralParameter param = genParam.Read("DisableHardwarePartsStatus");

                    // Only the exact string "1" disables updates; any other value, such as "0" or
                    // "true", re-enables them. While the flag is true, both
                    // UpdateHardwarePartsStatus overloads and UpdateHardwarePartsStatusByEvent
                    // return at once, and the re-registration step of MoveHardwarePartsStatus has
                    // no effect.
                    disablePartsStatus = param.Value == "1" ? true : false;
                    LogWriter.DebugLogRaw(
                        string.Format("DisableHardwarePartsStatus = {0}", disablePartsStatus.ToString()));
                }
            }
            catch (Exception)
            {
                // パラメータが見つからない場合
                LogWriter.DebugLogRaw("DisableHardwarePartsStatus not defined.");
            }
        }

        #region 定義ファイル（定義メソッド）

        /// <summary>
        /// ハードウェアパーツの定義ファイルを読み込みます。
        /// </summary>
        /// <remarks>
        /// ファイルが更新されていた場合のみ、読み込みを行います。
        /// </remarks>
        /// <returns>成功すればtrue</returns>
        public static bool ReadDefinitionFiles()
        {
            // Reloads the two definition files only when their write time changed. Returns false
            // only when the conf directory cannot be determined; parse failures are logged by
            // readXMLFile and swallowed here.
            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                LogWriter.DebugLogRaw("--- ReadDefinitionFiles START --- ");
        
                // ディレクトリの読み込み
                string dir = null;

                // An empty or null directory path is the only case that makes this method return
                // false.
                dir = ZenvoNor.Utility.GetConfDirectoryPath();

                if (string.IsNullOrEmpty(dir))
                {
                    LogWriter.ErrorLogRaw("Directory Read Error!");
                    return false;
                }

                // ハードウェアパーツ名の定義ファイル
                FileInfo fi = new FileInfo(Path.Combine(dir, "HardwarePartsName.xml"));
                // パーツ状態の定義
                FileInfo state = new FileInfo(Path.Combine(dir, "HardwarePartsStateName.xml"));

                // Reload only when the write time differs from the recorded one. The timestamp is
                // stored before parsing, so a file that fails to deserialize is not retried until
                // it is written again. Until then the previous list contents stay in place.
                if (partsNameFileTimeStamp != fi.LastWriteTime)
                {
                    partsNameFileTimeStamp = fi.LastWriteTime;

                    try
                    {
                        // readXMLFile logs and rethrows any failure. The empty catch below
                        // swallows it so that the state-name file is still checked.
                        Hardware newinfo = (Hardware)readXMLFile(fi, typeof(Hardware));

                        // Clear and AddRange run under the list's own lock, so other code that
                        // locks partsNameList sees either the old or the new contents, not a
                        // half-filled list.
                        lock (partsNameList)
                        {
                            partsNameList.Clear();
                            partsNameList.AddRange(newinfo.Parts);
                        }
                    }
                    catch
                    {
                        // XMLの読み込みに失敗した場合は何もしない
                    }
                }

                // Same reload rule as for the part-name file: the timestamp is recorded first, and
                // on a failed parse the old state-name list is kept.
                if (partsStateNameFileTimeStamp != state.LastWriteTime)
                {
                    partsStateNameFileTimeStamp = state.LastWriteTime;

                    try
                    {
                        PartsState newinfo = (PartsState)readXMLFile(state, typeof(PartsState));

                        lock (partsStateNameList)
                        {
                            partsStateNameList.Clear();
                            partsStateNameList.AddRange(newinfo.State);
                        }
                    }
                    catch
                    {
                        // XMLの読み込みに失敗した場合は何もしない
                    }
                }
                // Reached even when one or both files failed to parse; callers only learn about a
                // missing directory.
                return true;
            }
            finally
            {
                sw.Stop();
                LogWriter.DebugLogRaw(string.Format("--- ReadDefinitionFiles END (ProcessingTime:{0}) --- ",sw.Elapsed));
            }
        }
        /// <summary>
        /// Deserializes one file into the given type with DTD processing prohibited and no external
        /// resolver. Every exception is logged according to its kind and rethrown. XmlSerializer
        /// reports malformed content as InvalidOperationException, which ReadPartsStatusDefinition
        /// and ReadAllPartsStatusUpdateRule treat as a broken file to skip.
        /// </summary>
        private static Object readXMLFile( FileInfo fi, Type type)
        {
            LogWriter.DebugLogRaw("    [Read] " + fi.Name);

            Object ret = null;
            // 取得したファイルの項目のデータを読み込みます
            try
            {
                XmlSerializer xs = new XmlSerializer(type);

                // FileMode.Open throws FileNotFoundException when the file is absent. That
                // exception derives from IOException, so it is logged by the IOException branch
                // and rethrown.
                using (FileStream fs = new FileStream(fi.FullName, FileMode.Open))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    using (XmlReader xr = XmlReader.Create(fs, settings))
                    {
                        ret = xs.Deserialize(xr);
                    }
                }

                return ret;
            }
            catch (InvalidOperationException ioe)
            {
                LogWriter.ErrorLogRaw("Deserialize error! : " + fi.Name);
                LogWriter.Exception("ReadDefinitionFiles", ioe);
                throw;
            }
            catch (IOException ie)
            {
                LogWriter.ErrorLogRaw(fi.Name + "can not read!");
                LogWriter.Exception("ReadDefinitionFiles", ie);
                throw;
            }
            catch (Exception e)
            {
                LogWriter.ErrorLogRaw("The error occurred when reading " + fi.Name + " .");
                LogWriter.Exception("ReadDefinitionFiles", e);
                throw;
            }
        }
        #endregion

        #region 状態管理（機器に対するメソッド）

        /// <summary>
        /// ハードウェアパーツの状態を全て取得します。
        /// </summary>
        /// <param name="machineId">機器ID</param>
        /// <returns>機器のハードウェアパーツ状態一覧</returns>
        public static List<HardwarePartsStatus> EnumerateHardwarePartsStatus(Guid machineId)
        {
            // Returns every known part state for the machine. Cached entries come first as clones,
            // followed by database rows for part names the cache does not hold.
            LogWriter.DebugLogRaw("--- EnumerateHardwarePartsStatus START --- ");
     
            Stopwatch sw = Stopwatch.StartNew();

            // Declared outside the try so the finally block can log how many entries were
            // returned.
            List<HardwarePartsStatus> result = new List<HardwarePartsStatus>();

            try
            {
                // キャッシュから読み込む
                List<HardwarePartsStatus> hpsl = new List<HardwarePartsStatus>();

                // The dictionary lock only covers the lookup. The per-machine list is locked
                // separately below while it is copied, so other machines' lists are not blocked.
                lock (partsStatusList)
                {
                    if (partsStatusList.ContainsKey(machineId))
                    {
                        hpsl = partsStatusList[machineId];
                    }
                }

                if (hpsl != null && hpsl.Count > 0)
                {
                    lock (hpsl)
                    {
                        foreach (HardwarePartsStatus hps in hpsl)
                        {
                            HardwarePartsStatus tmpHps = hps.Clone();
                            result.Add(tmpHps);
                        }
                    }
                }

                // DBから読み込む
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus hardwarePartsStatusDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus>();
                    ZenvoNor.Model.Machine machine = machineDao.Read(machineId);

                    // For a machine unknown to the database, only the cached entries are returned,
                    // and that list may be empty.
                    if (machine != null)
                    {                    
                        // Database rows only add part names that are not already in the result, so
                        // a cached state takes precedence over a stored one. Example: cache
                        // Disk=Fail and DB rows Disk=Ready, Fan=Ready give Disk=Fail from the
                        // cache plus Fan=Ready from the DB.
                        foreach (ZenvoNor.Model.HardwarePartsStatus status in hardwarePartsStatusDao.Enumerate(machine))
                        {
                            bool found = false;

                            foreach (HardwarePartsStatus item in result)
                            {
                                if (status.HardwarePartsName.Equals(item.Name))
                                {
                                    found = true;
                                    break;
                                }
                            }

                            if (!found)
                            {
                                result.Add(new HardwarePartsStatus(status));
                            }
                        }
                    }
                }

                return result;
            }
            finally
            {
                sw.Stop();
                LogWriter.DebugLogRaw(string.Format("Enumerated Status {0} (ProcessingTime:{1})", result.Count, sw.Elapsed));
                LogWriter.DebugLogRaw("--- EnumerateHardwarePartsStatus END --- ");
            }
        }

        /// <summary>
        /// ハードウェアパーツの状態を取得します。
        /// </summary>
        /// <param name="machineId">読み込む機器の指定</param>
        /// <param name="partsStatusName">ハードパーツの状態名オブジェクト</param>
        /// <returns>ハードウェアパーツの状態。</returns>
        public static HardwarePartsStatus ReadHardwarePartsStatus(Guid machineId, string partsStatusName)
        {
            // Finds one part's state by exact name, first in the cache and then in the database.
            // Returns null when the part is not found, the machine is unknown or any error occurs.
            Stopwatch sw = Stopwatch.StartNew();

            try
            {
                // キャッシュから読み込む
                List<HardwarePartsStatus> hpsl = new List<HardwarePartsStatus>();

                lock (partsStatusList)
                {
                    if (partsStatusList.ContainsKey(machineId))
                    {
                        hpsl = partsStatusList[machineId];
                    }
                }

                if (hpsl != null && hpsl.Count > 0)
                {
                    lock (hpsl)
                    {
                        foreach (HardwarePartsStatus hps in hpsl)
                        {
                            // The first cached entry whose name matches exactly (case-sensitive)
                            // is cloned and returned. The database is consulted only when no
                            // cached entry matches.
                            if (hps.Name.Equals(partsStatusName))
                            {
                                return hps.Clone();
                            }
                        }
                    }
                }

                // DBから読み込む
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus hardwarePartsStatusDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus>();
                    ZenvoNor.Model.Machine machine = machineDao.Read(machineId);

                    // An unknown machine yields null, just like an unknown part name.
                    if (machine == null)
                    {
                        return null;
                    }

                    foreach (ZenvoNor.Model.HardwarePartsStatus status in hardwarePartsStatusDao.Enumerate(machine))
                    {
                        if (status.HardwarePartsName.Equals(partsStatusName))
                        {
                            return new HardwarePartsStatus(status);
                        }
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any error from the cache or the DB is logged and turned into null. Callers such
                // as UpdateHardwarePartsStatus therefore cannot tell a failure from a missing
                // part.
                LogWriter.ErrorLogRaw("ReadHardwarePartsStatus Error!");
                LogWriter.Exception("ReadHardwarePartsStatus", ex);
                return null;
            }
            finally
            {
                sw.Stop();
                // Timing is logged only for lookups that take more than one second, to keep the
                // debug log small on the frequent fast path.
                if (sw.ElapsedMilliseconds > 1000)
                {
                    LogWriter.DebugLogRaw(string.Format("--- ReadHardwarePartsStatus END --- (ProcessingTime:{0})", sw.Elapsed));
                }
            }
        }

        /// <summary>
        /// ハードウェアパーツの状態を取得します。
        /// </summary>
        /// <param name="machineId">読み込む機器の指定</param>
        /// <param name="partsStatusName">ハードパーツの状態名オブジェクト</param>
        /// <returns>ハードウェアパーツの状態。</returns>
        public static HardwarePartsStatus ReadHardwarePartsStatus(Guid machineId, HardwarePartsStatusName partsStatusName)
        {
            // The enum member's name is used as the part name string.
            return ReadHardwarePartsStatus(machineId, partsStatusName.ToString());
        }

        /// <summary>
        /// ハードウェアパーツの状態を設定します
        /// </summary>
        /// <param name="machineId">機器ID</param>
        /// <param name="partsName">ハードウェアパーツ名</param>
        /// <param name="status">パーツ状態</param>
        public static void UpdateHardwarePartsStatus(
            Guid machineId,
            HardwarePartsStatusName partsName,
            HardwarePartsState status)
        {
            // Both enum values are converted to their member names and passed to the string
            // overload, so all of its filters apply.
            UpdateHardwarePartsStatus(
                machineId, 
                partsName.ToString(),
                status.ToString());
        }

        /// <summary>
        /// ハードウェアパーツの状態を設定します。
        /// </summary>
        /// <param name="machineId">対象機器ID</param>
        /// <param name="partsName">パーツ名</param>
        /// <param name="status">パーツ状態</param>
        public static void UpdateHardwarePartsStatus(Guid machineId, string partsName, string status)
        {
            // disablePartsStatus is set by CheckGeneralParameter. While it is true, nothing is
            // cached, recorded in history or queued.
            if( disablePartsStatus )
            {
                return;
            }

            try
            {
                LogWriter.DebugLogRaw("--- UpdateHardwarePartsStatus START --- ");

                Stopwatch sw = Stopwatch.StartNew();

                // A Fail report is dropped when the part is currently UtilityShutdown or Unknown,
                // so those states are not overwritten by Fail. When there is no current state, or
                // reading it failed and gave null, Fail is applied.
                if (status.Equals(HardwarePartsState.Fail.ToString()))
                {
                    HardwarePartsStatus hps = ReadHardwarePartsStatus(machineId, partsName);
                    if (hps != null)
                    {
                        if (hps.PartsState == HardwarePartsState.UtilityShutdown || hps.PartsState == HardwarePartsState.Unknown)
                        {
                            LogWriter.DebugLogRaw(
                                string.Format(
                                    "[TargetMachine] {0} [parts] {1} : is '{2}' now.",
                                    machineId.ToString(),
                                    partsName,
                                    hps.PartsState.ToString()
                                ));
                            LogWriter.DebugLogRaw("PartsStatus is not updated to Degrade(Conditional).");
                            return;
                        }
                    }
                }
                else if (status.Equals(HardwarePartsState.Unknown.ToString()))
                {
                    // An Unknown report is only applied over an existing state that is not Normal.
                    // It is dropped when there is no current state, when the read failed, or when
                    // the current state is Normal. Example: Disk=Fail then Unknown becomes
                    // Unknown; Disk=Normal then Unknown stays Normal.
                    HardwarePartsStatus hps = ReadHardwarePartsStatus(machineId, partsName);
                    if (hps == null)
                    {
                        LogWriter.DebugLogRaw(
                            string.Format(
                                "[TargetMachine] {0} [parts] {1} : is not exist.",
                                machineId.ToString(),
                                partsName
                            ));
                        LogWriter.DebugLogRaw("PartsStatus is not updated to Investigate.");
                        return;
                    }

                    if (hps.PartsState == HardwarePartsState.Normal)
                    {
                        LogWriter.DebugLogRaw(
                            string.Format(
                                "[TargetMachine] {0} [parts] {1} : is '{2}' now.",
                                machineId.ToString(),
                                partsName,
                                hps.PartsState.ToString()
                            ));
                        LogWriter.DebugLogRaw("PartsStatus is not updated to Investigate.");
                        return;
                    }
                }

                // キャッシュが未生成の場合は生成
                List<HardwarePartsStatus> hpslList = new List<HardwarePartsStatus>();

                // The cache lock is held only long enough to find or create the machine's list.
                // Changes to an existing list are made below under that list's own lock.
                lock (partsStatusList)
                {
                    // First state for this machine, so a one-entry list is built. An entry whose
                    // Disabled flag is set is not cached, not recorded in history and not queued.
                    if (!partsStatusList.ContainsKey(machineId))
                    {
                        // 状態キャッシュの追加
                        HardwarePartsStatus hps = new HardwarePartsStatus(machineId, partsName, status);

                        // ログ出力を無効にするパーツ・状態ではログ出力しない
                        if (hps.Disabled)
                        {
                            LogWriter.DebugLogRaw("--- HardwareStatus disabled ---");
                            LogWriter.DebugLogRaw(string.Format("    [TargetMachine ] {0}", machineId.ToString()));
                            LogWriter.DebugLogRaw(string.Format("    [HardwareStatus] {0}", partsName));
                            LogWriter.DebugLogRaw(string.Format("    [Status        ] {0}", status));
                            return;
                        }

                        List<HardwarePartsStatus> hpslItem = new List<HardwarePartsStatus>();
                        hpslItem.Add(hps);
                        partsStatusList.Add(machineId, hpslItem);

                        // 状態履歴を追加する
                        HardwarePartsStatusHistory history = new HardwarePartsStatusHistory(machineId, partsName, status, "",
                            "Register HardwareStatus", DateTime.UtcNow);
                        // Every registration, whether a new list, a changed entry or an added
                        // entry, appends to the capped history and then requests a sub-status
                        // recalculation.
                        updateHistoryList(machineId, history);
                        sw.Stop();
                        LogWriter.DebugLogRaw(string.Format("--- HardwareStatus registered (ProcessingTime:{0}) --- ", sw.Elapsed));
                        LogWriter.DebugLogRaw(string.Format("    [TargetMachine ] {0}", machineId.ToString()));
                        LogWriter.DebugLogRaw(string.Format("    [HardwareStatus] {0}", partsName));
                        LogWriter.DebugLogRaw(string.Format("    [Status        ] {0}", status));
                        // Called while the cache lock is still held. requestUpdateSubStatus takes
                        // the queue lock, so the lock order here is cache then queue, the same as
                        // in MoveHardwarePartsStatus and ClearHardwarePartsStatus.
                        requestUpdateSubStatus(machineId, partsName, status);
                        return;
                    }

                    // The list reference is used after the cache lock is released. Changes below
                    // are serialized by locking the list object itself.
                    hpslList = partsStatusList[machineId];
                }

                // 状態キャッシュリストの追加（パーツ単位のリストは存在している場合の処理）
                lock (hpslList)
                {
                    foreach (HardwarePartsStatus hps in hpslList)
                    {
                        // An existing entry for the part is overwritten in place; this path does
                        // not check Disabled. The names are compared ordinally and
                        // case-sensitively.
                        if (string.Equals(hps.Name, partsName))
                        {
                            hps.Status = status;

                            // 状態履歴を追加する
                            HardwarePartsStatusHistory history = new HardwarePartsStatusHistory(machineId, partsName, status, "",
                                "Register HardwareStatus", DateTime.UtcNow);
                            updateHistoryList(machineId, history);

                            sw.Stop();
                            LogWriter.DebugLogRaw(string.Format("--- HardwareStatus registered (ProcessingTime:{0}) --- ", sw.Elapsed));
                            LogWriter.DebugLogRaw(string.Format("    [TargetMachine ] {0}", machineId.ToString()));
                            LogWriter.DebugLogRaw(string.Format("    [HardwareStatus] {0}", partsName));
                            LogWriter.DebugLogRaw(string.Format("    [Status        ] {0}", status));
                            requestUpdateSubStatus(machineId, partsName, status);
                            return;
                        }
                    }

                    // 状態キャッシュの追加
                    HardwarePartsStatus newhps = new HardwarePartsStatus(machineId, partsName, status);
                    // ログ出力を無効にするパーツ・状態ではログ出力しない
                    if (newhps.Disabled)
                    {
                        LogWriter.DebugLogRaw("--- HardwareStatus disabled ---");
                        LogWriter.DebugLogRaw(string.Format("    [TargetMachine ] {0}", machineId.ToString()));
                        LogWriter.DebugLogRaw(string.Format("    [HardwareStatus] {0}", partsName));
                        LogWriter.DebugLogRaw(string.Format("    [Status        ] {0}", status));
                        return;
                    }

                    hpslList.Add(newhps);

                    // 状態履歴を追加する
                    HardwarePartsStatusHistory hssHistory = new HardwarePartsStatusHistory(machineId, partsName, status, "",
                        "Register HardwareStatus", DateTime.UtcNow);
                    updateHistoryList(machineId, hssHistory);

                    sw.Stop();
                    LogWriter.DebugLogRaw(string.Format("--- HardwareStatus registered (ProcessingTime:{0}) --- ", sw.Elapsed));
                    LogWriter.DebugLogRaw(string.Format("    [TargetMachine ] {0}", machineId.ToString()));
                    LogWriter.DebugLogRaw(string.Format("    [HardwareStatus] {0}", partsName));
                    LogWriter.DebugLogRaw(string.Format("    [Status        ] {0}", status));
                    requestUpdateSubStatus(machineId, partsName, status);
                }
            }
            catch(Exception ex)
            {
                LogWriter.ErrorLogRaw("UpdateHardwareStatus Error!");
                LogWriter.Exception("UpdateHardwareStatus", ex);
                return;
            }
        }

        /// <summary>
        /// 機器パーツ状態を状態変更履歴に格納する
        /// </summary>
        /// <param name="targetId">機器ID</param>
        /// <param name="history">変更履歴</param>
        private static void updateHistoryList(Guid targetId, HardwarePartsStatusHistory history)
        {
            // 機器状態変更履歴のリスト更新
            List<HardwarePartsStatusHistory> histories = new List<HardwarePartsStatusHistory>();
            // Creates the machine's history list with this first entry. For an existing list, the
            // dictionary lock is released and the list is trimmed and appended under its own lock.
            lock (partsStatusHistoryList)
            {
                if (!partsStatusHistoryList.ContainsKey(targetId))
                {
                    // 存在しない場合は新規に生成する
                    histories.Add(history);
                    partsStatusHistoryList.Add(targetId, histories);
                    return;
                }

                histories = partsStatusHistoryList[targetId];
            }
            // パーツ状態の履歴のキャッシュを更新する（パーツ単位のリストは存在している場合の処理）
            lock (histories)
            {
                // Keeps at most historyMaxCount entries, oldest first: [h1,h2,h3] plus h4 becomes
                // [h2,h3,h4]. The cap applies to the machine as a whole, not to each part, so
                // frequent changes to one part push older entries of other parts out.
                if (histories.Count >= historyMaxCount)
                {
                    // 上限に達している場合は一番古いものを削除する
                    histories.RemoveAt(0);
                }
                histories.Add(history);
            }
        }

        /// <summary>
        /// ハードウェアパーツの状態を設定します。(設定するハードウェアパーツの状態は、イベントIDで判定します)
        /// </summary>
        /// <param name="machineId">対象機器ID</param>
        /// <param name="providerId">イベントログのプロバイダID</param>
        /// <param name="eventId">イベントログのイベントID</param>
        public static void UpdateHardwarePartsStatusByEvent(Guid machineId, string providerId, string eventId)
        {
            // Same disable switch as UpdateHardwarePartsStatus, checked here so that rule lookup
            // is skipped as well.
            if (disablePartsStatus)
            {
                return;
            }

            LogWriter.DebugLogRaw("--- UpdateHardwarePartsStatusByEvent START --- ");

            Stopwatch sw = Stopwatch.StartNew();

            // 設定書からパーツ名と、設定するパーツ状態を取得

            Dictionary<string, string> statusList = ReadPartsStatusDefinition(providerId, eventId);

            if (statusList == null || statusList.Count == 0)
            {
                // 空だったら何もせず終了。
                return;
            }
            else
            {
                // ハードウェアパーツの状態を設定
                foreach (KeyValuePair<string, string> state in statusList)
                {
                    // Each pair goes through the string overload, so the Fail/Unknown filters and
                    // the Disabled check apply to each part separately. The order follows the
                    // dictionary's enumeration order.
                    UpdateHardwarePartsStatus(machineId, state.Key, state.Value);
                }
            }

            sw.Stop();
            LogWriter.DebugLogRaw(string.Format("--- UpdateHardwarePartsStatusByEvent END --- (ProcessingTime:{0})",sw.Elapsed ));

            return;
        }

        /// <summary>
        /// ハードウェアパーツの状態の変更履歴を取得します
        /// </summary>
        /// <param name="partsStatus">パーツ状態</param>
        /// <returns>ハードウェアパーツの状態の変更履歴</returns>
        public static List<HardwarePartsStatusHistory> EnumerateHardwarePartsStatusHistory(HardwarePartsStatus partsStatus)
        {
            LogWriter.DebugLogRaw("--- EnumerateHardwarePartsStatusHistory START --- ");

            // Only Name is validated here; the matching below uses TargetId and HardwarePartsName.
            // A null or empty Name throws ArgumentException, and a null partsStatus throws
            // NullReferenceException on this access.
            if (string.IsNullOrEmpty(partsStatus.Name))
            {
                throw new ArgumentException("partsStatus");
            }

            Stopwatch sw = Stopwatch.StartNew();

            List<HardwarePartsStatusHistory> result = new List<HardwarePartsStatusHistory>();

            lock (partsStatusHistoryList)
            {
                // Linear scan over the machine keys; the break below stops after the one matching
                // machine.
                foreach (var item in partsStatusHistoryList)
                {
                    if (item.Key == partsStatus.TargetId)
                    {
                        foreach (var item2 in item.Value)
                        {
                            // partsStatus.HardwarePartsName is turned into a string with ToString
                            // and compared ordinally with each history entry's part name.
                            if (item2.HardwarePartsName.Equals(partsStatus.HardwarePartsName.ToString()))
                            {
                                HardwarePartsStatusHistory tmpHps = item2.Clone();
                                result.Add(tmpHps);
                            }
                        }
                        break;
                    }
                }
            }

            sw.Stop();
            LogWriter.DebugLogRaw(string.Format("--- EnumerateHardwarePartsStatusHistory END --- (count:{0} ProcessingTime:{1})", result.Count, sw.Elapsed));
            return result;
        }

        /// <summary>
        /// 機器指定で、機器のハードウェアパーツの状態の変更履歴を取得します
        /// </summary>
        /// <param name="machineId">機器ID</param>
        /// <returns>ハードウェアパーツの状態の変更履歴</returns>
        public static List<HardwarePartsStatusHistory> EnumerateHardwarePartsStatusHistoryAll(Guid machineId)
        {
            // Returns clones of every history entry for the machine, at most historyMaxCount,
            // oldest first. An unknown machine gives an empty list.
            LogWriter.DebugLogRaw("--- EnumerateHardwarePartsStatusHistoryAll START --- ");

            List<HardwarePartsStatusHistory> result = new List<HardwarePartsStatusHistory>();

            Stopwatch sw = Stopwatch.StartNew();
            lock (partsStatusHistoryList)
            {
                foreach (var item in partsStatusHistoryList)
                {
                    if (item.Key == machineId)
                    {
                        foreach (var temp in item.Value)
                        {
                            HardwarePartsStatusHistory tmpHps = temp.Clone();
                            result.Add(tmpHps);
                        }
                        break;
                    }
                }
            }

            sw.Stop();
            LogWriter.DebugLogRaw(string.Format("--- EnumerateHardwarePartsStatusHistoryAll END --- (count {0} ProcessingTime:{1})",result.Count, sw.Elapsed));
            return result;
        }

        /// <summary>
        /// 機器の削除等に対するメンテナンス
        /// データベースと現状態に対して、存在しない機器の情報を削除する
        /// </summary>
        public static void MaintenanceHardwarePartsStatusData()
        {
            // Removes cached states, history and stored rows that belong to machines no longer in
            // the database.
            LogWriter.DebugLogRaw("--- MaintenanceHardwarePartsStatusData START --- ");

            Stopwatch sw = Stopwatch.StartNew();
            int removeCountCache = 0;
            int removeCountHistory = 0;
            int removeCountDB = 0;

            // One transaction covers the whole pass, so the row deletions below take effect only
            // at Commit. The cache and history removals happen immediately and are not tied to the
            // commit.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus hardwarePartsStatusDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus>();
                ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatusHistory hardwarePartsStatusHistoryDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatusHistory>();

                List<Guid> machines = new List<Guid>();
                // IDs of machines that still exist. Any ID outside this list is treated as a
                // deleted machine. List.Contains is linear, so each check costs time proportional
                // to the number of machines.
                foreach (ZenvoNor.Model.Machine m in machineDao.Enumerate())
                {
                    machines.Add(m.Identifier);
                }

                //--------------------
                // 現状態リスト
                //--------------------

                // 削除対象を記憶（削除中にリストを回すことが出来ないため）
                List<Guid> deleteCacheMachineIdList = new List<Guid>();

                // 現状態リストから削除
                List<Guid> cacheMachineIdList = null;
                lock (partsStatusList)
                {
                    // Keys are copied under the lock so that other threads can keep changing the
                    // cache while deletion candidates are chosen.
                    cacheMachineIdList = new List<Guid>(partsStatusList.Keys);
                }

                foreach (Guid machineId in cacheMachineIdList)
                {
                    if (!machines.Contains(machineId))
                    {
                        deleteCacheMachineIdList.Add(machineId);
                    }
                }

                // Each removal checks ContainsKey again under the lock, because
                // SaveHardwarePartsStatus or another call may have removed the entry since the
                // snapshot.
                foreach (Guid machineId in deleteCacheMachineIdList)
                {
                    lock (partsStatusList)
                    {
                        if (partsStatusList.ContainsKey(machineId))
                        {
                            lock (partsStatusList[machineId])
                            {
                                partsStatusList[machineId].Clear();
                            }
                            partsStatusList.Remove(machineId);

                            ++removeCountCache;
                        }
                    }

                    //--------------------
                    // 状態履歴リスト
                    //--------------------
                    lock (partsStatusHistoryList)
                    {
                        // History removal uses the same candidate list, so it covers machine IDs
                        // that were in the status cache when the snapshot was taken.
                        if (partsStatusHistoryList.ContainsKey(machineId))
                        {
                            lock (partsStatusHistoryList[machineId])
                            {
                                partsStatusHistoryList[machineId].Clear();
                            }
                            partsStatusHistoryList.Remove(machineId);

                            ++removeCountHistory;
                        }
                    }
                }

                //--------------------
                // 状態情報DB
                //--------------------
                foreach (ZenvoNor.Model.HardwarePartsStatus status in hardwarePartsStatusDao.Enumerate())
                {
                    // Database rows whose target machine no longer exists are deleted, whether or
                    // not that machine had cached entries.
                    if (!machines.Contains(status.TargetId))
                    {
                        hardwarePartsStatusDao.Delete(status);
                        ++removeCountDB;
                    }
                }
                transaction.Commit();
            }
            sw.Stop();
            LogWriter.DebugLogRaw(string.Format("--- MaintenanceHardwarePartsStatusData END --- " +
                "(ProcessingTime:{0},RemovedParts:{1},RemovedHistory:{2},RemovedDB:{3})",
                sw.Elapsed,
                removeCountCache.ToString(),
                removeCountHistory.ToString(),
                removeCountDB.ToString())
                );
        }

        /// <summary>
        /// ハードウェアパーツの状態をDBに保存する
        /// </summary>
        /// <param name="partMilliSeconds">ハードウェア状態情報保存処理の実行スレッドの排他を実行する時間</param>
        public static void SaveHardwarePartsStatus(int partMilliSeconds)
        {
            // Flushes the cache to the database in passes that each last roughly partMilliSeconds.
            // Each flushed machine's cache entry is dropped once its pass commits. Returns early
            // if a commit fails.
            LogWriter.DebugLogRaw("--- SaveHardwarePartsStatus START --- ");

            Stopwatch sw = Stopwatch.StartNew();

            //-----------
            // 現状態DB
            //-----------
            List<ZenvoNor.Model.HardwarePartsStatus> hps = new List<ZenvoNor.Model.HardwarePartsStatus>();

            // All existing rows are loaded once at the start so each cached entry can be matched
            // to a row to update. Rows created later in this call are appended to the same list,
            // so a machine cached again during the call updates its rows instead of creating them
            // twice.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus hpsDB = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus>();

                foreach (ZenvoNor.Model.HardwarePartsStatus status in hpsDB.Enumerate())
                {
                    hps.Add(status);
                }
            }

            // Repeats passes until the cache is empty. Each pass uses its own transaction and
            // holds the cache lock for the whole pass.
            while (partsStatusList.Count > 0)
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus hpsDB = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus>();

                    // Measures the time budget for a single pass.
                    Stopwatch swMilliSec = Stopwatch.StartNew();

                    lock (partsStatusList)
                    {
                        List<Guid> removeCacheKey = new List<Guid>();

                        // （機器Id　をKEYにした）パーツリストを回す
                        foreach (KeyValuePair<Guid, List<HardwarePartsStatus>> pair in partsStatusList)
                        {
                            // パーツリストを回す
                            lock (partsStatusList[pair.Key])
                            {

                                foreach (HardwarePartsStatus part in pair.Value)
                                {
                                    // パーツリストからハードウェアパーツ情報を取得
                                    bool isFound = false;
                                    foreach (ZenvoNor.Model.HardwarePartsStatus hpsItem in hps)
                                    {
                                        // A row matches on target machine and part name. Its
                                        // status and update date are then copied from the cache
                                        // entry, with UpTime marked as UTC.
                                        if (hpsItem.TargetId == part.TargetId && hpsItem.HardwarePartsName == part.Name)
                                        {
                                            isFound = true;
                                            hpsItem.Status = part.Status;
                                            hpsItem.UpdateDate = DateTime.SpecifyKind(part.UpTime.Value, DateTimeKind.Utc);
                                            hpsDB.Update(hpsItem);
                                            break;
                                        }
                                    }
                                    // No stored row exists for this machine and part, so one is
                                    // created and remembered for later passes.
                                    if (!isFound)
                                    {
                                        ZenvoNor.Model.HardwarePartsStatus newhps = new ZenvoNor.Model.HardwarePartsStatus();
                                        newhps.TargetId = part.TargetId;
                                        newhps.HardwarePartsName = part.Name;
                                        newhps.Status = part.Status;
                                        newhps.UpdateDate = DateTime.SpecifyKind(part.UpTime.Value, DateTimeKind.Utc);
                                        hpsDB.Create(newhps);
                                        hps.Add(newhps);
                                    }
                                }

                                // 機器のパーツ・状態一覧リストにて、対象機器を削除
                                removeCacheKey.Add(pair.Key);
                                // The list is emptied now, but its key is removed only after the
                                // commit succeeds; see the loop below.
                                partsStatusList[pair.Key].Clear();

                                // ハードウェアパーツ状態情報保存処理の実行スレッドの排他の制御
                                if (swMilliSec.ElapsedMilliseconds > partMilliSeconds)
                                {
                                    break;
                                }
                            }
                        }

                        try
                        {
                            // Writes every update and create of this pass as one unit.
                            transaction.Commit();

                            LogWriter.DebugLogRaw(string.Format("[SaveHardwarePartsStatus] Saved to DB : {0} machine.", removeCacheKey.Count));
                        }
                        catch
                        {
                            // On a commit failure the count of machines in the pass is logged and
                            // the method returns at once. Those lists were already emptied above,
                            // and the remaining cache is left for a later call.
                            LogWriter.ErrorLogRaw(string.Format(
                                "[DB Error!!] Lost {0} data from cache...", removeCacheKey.Count));
                            return;
                        }

                        // DB保存が成功したらハードウェア状態リストキャッシュの削除を行う
                            int removeCache = 0;
                            foreach (Guid key in removeCacheKey)
                            {
                                // A key whose list is still empty is dropped. A list that gained
                                // entries after being emptied (an updater holding the list
                                // reference) is removed and re-added with the same list, so those
                                // entries stay cached for the next pass.
                                if (partsStatusList[key].Count == 0)
                                {
                                    partsStatusList.Remove(key);
                                    removeCache++;
                                }
                                else
                                {
                                    // DB保存中に機器リストが更新されていた場合（Keyが最後に移動してしまう）
                                    List<HardwarePartsStatus> dupmList = partsStatusList[key];
                                    partsStatusList.Remove(key);
                                    partsStatusList.Add(key, dupmList);
                                    LogWriter.DebugLogRaw("PartsStatusList was updated while saving to DB. (MachineId : " + key.ToString() + " )");
                                }
                            }
                            LogWriter.DebugLogRaw(string.Format(
                            "[SaveHardwarePartsStatus] Cache Removed / Remaining ( {0} / {1} )",
                                                            removeCache.ToString(),
                                                            partsStatusList.Count.ToString()));
                    }
                }
                // The one-second pause between passes releases the cache lock so updates and reads
                // can proceed. If the cache is already empty, the loop and the sleep are skipped.
                Thread.Sleep(1000);
            }
            sw.Stop();
            LogWriter.DebugLogRaw(string.Format("--- SaveHardwarePartsStatus END --- (ProcessingTime:{0})", sw.Elapsed));
        }
        #endregion

        #region ハードウェアパーツ状態情報処理
        /// <summary>
        /// Decides whether one queued request must change the machine's HardwarePartsDegraded bit
        /// and, if so, writes the change. Returns false only when an InvalidOperationException
        /// occurs while reserving or updating the machine, which makes the worker queue a retry.
        /// Every no-op and missing-machine case returns true.
        /// </summary>
        private static bool updateManagedSubStatus(Guid machineId, string parts, string status)
        {
            ManagedSubStatus targetBit = ManagedSubStatus.HardwarePartsDegraded;
            // An empty part or status cannot affect the bit, so the request counts as handled.
            if (String.IsNullOrEmpty(parts) || String.IsNullOrEmpty(status))
            {
                return true;
            }

            // This first read decides whether a write is needed at all, without reserving the
            // machine or opening a transaction.
            ZenvoNor.Model.Machine machine = Machine.Read(machineId);

            if (machine == null)
            {
                LogWriter.DebugLogRaw(String.Format("Machine does not exist. machineId = {0}", machineId));
                return true;
            }

            bool setFlag = false;
            // Any status other than the literal strings "Ready" and "Unknown" counts as degraded
            // and sets the bit if it is clear. Example: "Fail" with the bit clear sets it; "Fail"
            // with the bit already set returns without writing.
            if ((status != "Ready") && (status != "Unknown"))
            {
                if ((machine.ManagedSubStatus & targetBit) == targetBit)
                {
                    return true;
                }
                setFlag = true;
            }
            else
            {
                // A Ready or Unknown report clears the bit only when the bit is set and
                // IsClearPartsStatusNotified finds no other part of the machine in a degraded
                // state.
                if ((machine.ManagedSubStatus & targetBit) == 0)
                {
                    return true;
                }
                if (!IsClearPartsStatusNotified(machineId))
                {
                    return true;
                }
            }

            try
            {
                // The machine is reserved and then read again inside the transaction, so the bit
                // change is applied to its current row rather than to the earlier copy.
                using (ReserveResource rsrc = new ReserveResource(machine))
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

                    machine = machineDao.Read(machineId);
                    if (machine == null)
                    {
                        LogWriter.DebugLogRaw(String.Format("Machine does not exist. machineId = {0}", machineId));
                        return true;
                    }

                    // Only the Degraded bit is changed here; HardwarePartsFatal and the other
                    // sub-status bits keep their values.
                    if (setFlag)
                    {
                        machine.ManagedSubStatus |= targetBit;
                    }
                    else
                    {
                        machine.ManagedSubStatus &= ~targetBit;
                    }

                    machineDao.Update(machine);

                    transaction.Commit();
                }
            }
            catch (InvalidOperationException e)
            {
                LogWriter.DebugLogRaw(String.Format("updateManagedSubStatus fail. Machine={0}, Error={1}",
                   machine.Name, e.Message));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when no part of the machine, cached or stored, has a non-empty status other
        /// than "Ready" or "Unknown". For requests from UpdateHardwarePartsStatus, the cache is
        /// updated before queuing, so the triggering part is already seen with its new status.
        /// </summary>
        private static bool IsClearPartsStatusNotified(Guid machineId)
        {
            List<HardwarePartsStatus> hwList = HardwarePartsStatusSetting.EnumerateHardwarePartsStatus(machineId);

            foreach (HardwarePartsStatus hw in hwList)
            {
                // Entries with an empty name or status are ignored. Example: Disk=Ready and
                // Fan=Fail give false, so the Degraded bit stays set.
                if ((!String.IsNullOrEmpty(hw.Name)) && (!String.IsNullOrEmpty(hw.Status)) && (hw.Status != "Ready") && (hw.Status != "Unknown"))
                {
                    LogWriter.DebugLogRaw(String.Format("Found [{0}] state in [{1}]", hw.Status, hw.Name));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Non-retry form used after each status change. It queues even when the same machine and
        /// part are already waiting, because the worker keeps only the newest request for each
        /// pair.
        /// </summary>
        private static void requestUpdateSubStatus(Guid machineId, string parts, string status)
        {
            requestUpdateSubStatus(machineId, parts, status, false);
        }

        private static void requestUpdateSubStatus(Guid machineId, string parts, string status, bool retry)
        {
            // MaxHardwareStatusInfoQueueCount stays 0 until HardwareStatusInfoQueueWorker starts.
            // Requests made before that, or while the limit is 0, are dropped.
            if (MaxHardwareStatusInfoQueueCount == 0)
            {
                return;
            }
            // Count is read before the lock is taken, and requests over the limit are logged and
            // dropped. Because the test is greater-than, the queue can reach the limit plus one:
            // with a limit of 100, a 101st item is still accepted.
            if (hardwareStatusInfoQueue.Count > MaxHardwareStatusInfoQueueCount)
            {
                LogWriter.DebugLogRaw
                (String.Format
                    ("hardwareStatusInfoQueue in {0} items!", hardwareStatusInfoQueue.Count));
                return;
            }

            HardwareStatusInformation newHwItem = new HardwareStatusInformation(machineId, parts, status);

            lock (hardwareStatusInfoQueue)
            {
                // A retry is skipped when any request for the same machine and part is already
                // queued, since that newer request will be processed anyway.
                if (retry)
                {
                    foreach (HardwareStatusInformation curHwItem in hardwareStatusInfoQueue)
                    {
                        if ((curHwItem.MachineID == machineId) && (curHwItem.PartsName == parts))
                        {
                            return;
                        }
                    }
                }
                hardwareStatusInfoQueue.Enqueue(newHwItem);
                // Pulse wakes the worker if it is blocked in Monitor.Wait on this same object.
                Monitor.Pulse(hardwareStatusInfoQueue);
            }
        }

        /// <summary>
        /// One queued sub-status request: the machine, the part name and the status string the part
        /// changed to.
        /// </summary>
        internal class HardwareStatusInformation
        {
            public Guid MachineID;
            public string PartsName;
            public string Status;
            public HardwareStatusInformation(Guid id, string parts, string status)
            {
                MachineID = id;
                PartsName = parts;
                Status = status;
            }
        }

        /// <summary>
        /// Queue length limit, set only by HardwareStatusInfoQueueWorker. A value of 0 means no
        /// requests are accepted.
        /// </summary>
        private static int MaxHardwareStatusInfoQueueCount;

        /// <summary>
        /// Shared by all producers and the worker. It is also the monitor object used for Wait and
        /// Pulse, so every access goes through lock on it.
        /// </summary>
        private static Queue<HardwareStatusInformation> hardwareStatusInfoQueue = new Queue<HardwareStatusInformation>();

        /// <summary>
        /// Runs forever on the caller's thread. It waits for requests, drains the whole queue at
        /// once keeping only the newest request per machine and part, and applies each through
        /// updateManagedSubStatus, queuing a retry on failure. ThreadAbortException is logged and
        /// rethrown; any other exception is logged and the loop continues.
        /// </summary>
        public static void HardwareStatusInfoQueueWorker(int maxQueueCount)
        {
            MaxHardwareStatusInfoQueueCount = maxQueueCount;
            LogWriter.DebugLogRaw(String.Format("HardwareStatusInfoQueueWorker Start. MaxQueueCount={0}",MaxHardwareStatusInfoQueueCount));
            List<HardwareStatusInformation> nextList;
            while (true)
            {
                try
                {
                    lock (hardwareStatusInfoQueue)
                    {
                        // The worker waits only when the queue is empty. The Count check happens
                        // under the lock, so a Pulse sent while the worker was busy is not needed
                        // to see items already queued.
                        if (hardwareStatusInfoQueue.Count == 0)
                        {
                            Monitor.Wait(hardwareStatusInfoQueue);
                        }
                        nextList = new List<HardwareStatusInformation>();
                        while (hardwareStatusInfoQueue.Count != 0)
                        {
                            HardwareStatusInformation target = hardwareStatusInfoQueue.Dequeue();
                            bool exist = false;
                            // An item is kept only if no later item for the same machine and part
                            // is still behind it in the queue. Example: [A/Disk/Fail,
                            // A/Disk/Ready, B/Fan/Fail] leaves [A/Disk/Ready, B/Fan/Fail].
                            foreach (HardwareStatusInformation curHwItem in hardwareStatusInfoQueue)
                            {
                                if ((curHwItem.MachineID == target.MachineID) && (curHwItem.PartsName == target.PartsName))
                                {
                                    exist = true;
                                    break;
                                }
                            }
                            if (!exist)
                            {
                                nextList.Add(target);
                            }
                        }
                    }
                    // If nothing was collected, the loop returns to the top to wait again.
                    if (nextList.Count == 0)
                    {
                        continue;
                    }
                    // Requests are applied outside the queue lock, so producers are not blocked by
                    // database work.
                    foreach (HardwareStatusInformation item in nextList)
                    {
                        // A false result goes back through the retry path, which drops it when a
                        // request for the same pair is already waiting.
                        if (!updateManagedSubStatus(item.MachineID, item.PartsName, item.Status))
                        {
                            // Retry Once.
                            requestUpdateSubStatus(item.MachineID, item.PartsName, item.Status, true);
                        }
                    }
                    // If new requests arrived while this batch was applied, the worker pauses
                    // three seconds before draining again, so bursts are handled in larger
                    // batches. Otherwise it loops straight back to wait.
                    if (hardwareStatusInfoQueue.Count == 0)
                    {
                        continue;
                    }
                    Thread.Sleep(3000);   // 次回処理まで3秒待機。
                }
                catch (ThreadAbortException)
                {
                    LogWriter.ErrorLogRaw("ThreadAbortException(at wait/Dequeue)...");
                    // Rethrown so the abort ends the thread instead of being absorbed by the
                    // general catch below.
                    throw;
                }
                catch (Exception ex) 
                { 
                   LogWriter.Exception("HardwareStatusInfoQueueWorker", ex); 
                }
            }
        }
        #endregion

        #region 処理用メソッド

        /// <summary>
        /// ハードウェアパーツ状態の変更ルールを取得します
        /// </summary>
        /// <param name="providerId">プロバイダID</param>
        /// <param name="eventId">イベントID</param>
        /// <returns></returns>
        /// <remarks>
        /// 配布制御のイベント連動ルール用のキャッシュリストを使用して、
        /// パーツ状態更新ルールファイル群の情報を取得する。
        /// </remarks>
        public static Dictionary<string, string> ReadPartsStatusDefinition(string providerId, string eventId)
        {
            // Looks up the cache under the reader lock. On a miss it takes the writer lock, scans
            // every StatusSettingEvent_*.xml file and caches a non-empty result. The returned
            // dictionary is the cached instance, so callers must not modify it.
            LogWriter.DebugLogRaw("--- ReadPartsStatusDefinition START --- ");

            rwRuleCacheLock.AcquireReaderLock(Timeout.Infinite);

            // イベントに対応するルールの一致が見つかるかどうか
            foreach (var cache in rulesCacheList)
            {
                // Provider and event IDs are compared as exact, case-sensitive strings.
                if (cache.ProviderId.Equals(providerId) && cache.EventId.Equals(eventId))
                {
                    LogWriter.DebugLogRaw("Read from cache.");
                    LogWriter.DebugLogRaw("--- ReadPartsStatusDefinition END --- ");
                    rwRuleCacheLock.ReleaseReaderLock();
                    return cache.Rule;
                }
            }

            // Cache miss: the reader lock is released before the writer lock is acquired. The
            // finally below releases the writer lock on every exit path, including the early
            // returns.
            rwRuleCacheLock.ReleaseReaderLock();

            // ここから先は必ずlock内を通るので注意
            rwRuleCacheLock.AcquireWriterLock(Timeout.Infinite);

            HardwarePartsStatusUpdateRulesEventListEventPartsStatus[] allStasuses = null;
            Dictionary<string, string> ret = new Dictionary<string, string>();

            // ディレクトリの読み込み
            try
            {
                string dir = null;

                dir = ZenvoNor.Utility.GetConfDirectoryPath();

                // null is returned when the directory is unknown. Nothing is cached, so the next
                // call scans again.
                if (string.IsNullOrEmpty(dir))
                {
                    LogWriter.ErrorLogRaw("Directory Read Error!");
                    return null;
                }

                DirectoryInfo di = new DirectoryInfo(dir);
                // Every matching rule file in the conf directory is read on each cache miss.
                FileInfo[] fis = di.GetFiles("StatusSettingEvent_*.xml");

                // 設定書を読み、プロバイダIDとイベントメッセージが一致する物を探す
                foreach (FileInfo fi in fis)
                {
                    try
                    {
                        HardwarePartsStatusUpdateRules statusUpdateRules
                            = (HardwarePartsStatusUpdateRules)readXMLFile(fi, typeof(HardwarePartsStatusUpdateRules));
                        // イベントプロバイダ（OS標準のプロバイダ）のデータに絞る
                        {
                            // Only files whose Target is exactly "default" are used; all others
                            // are skipped.
                            if (!(statusUpdateRules.Target == "default"))
                            {
                                // default以外（グループ定義等）は読まない
                                continue;
                            }
                         
                        }

                        // Inside a file, the inner break stops at the first matching event, but
                        // scanning continues through later lists and later files. A match found
                        // later therefore replaces an earlier one.
                        foreach (HardwarePartsStatusUpdateRulesEventList list in statusUpdateRules.EventList)
                        {
                            if (list.provider.Equals(providerId))
                            {
                                foreach (HardwarePartsStatusUpdateRulesEventListEvent eventDef in list.Event)
                                {
                                    if (eventDef.EventId.Equals(eventId))
                                    {
                                        allStasuses = eventDef.PartsStatus;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // 壊れたファイルは読まない
                    }
                    catch (Exception)
                    {
                        // その他致命的なエラー
                        return null;
                    }
                }

                // No rule matches, so an empty map is returned and not cached. Every later call
                // for this pair scans the files again.
                if (allStasuses == null)
                {
                    LogWriter.DebugLogRaw(string.Format("Provider[{0}] EventID[{1}] is not defined.", providerId, eventId));
                    return ret;
                }

                foreach (var item in allStasuses)
                {
                    // Add throws ArgumentException on a duplicate PartsStatusKey. That exception
                    // escapes to the caller after the writer lock is released in finally.
                    ret.Add(item.PartsStatusKey, item.PartsStatusValue);
                }

                // Only non-empty results reach the cache. Cached entries are never refreshed, so
                // later edits to the rule files are not seen for pairs already cached.
                rulesCacheList.Add(new EventRuleData(providerId, eventId, ret));

                return ret;
            }
            finally
            {
                rwRuleCacheLock.ReleaseWriterLock();
                LogWriter.DebugLogRaw("--- ReadPartsStatusDefinition END --- ");
            }
        }

        /// <summary>
        /// ハードウェアパーツ状態情報を移動する
        /// </summary>
        /// <param name="srcMachineId">移動元の機器ID</param>
        /// <param name="destMachineId">移動先の機器ID</param>
        public static void MoveHardwarePartsStatus(Guid srcMachineId, Guid destMachineId)
        {
            // Moves a machine's part states to another machine. Cached entries are re-registered
            // for the destination, and stored rows are copied into the destination's cache only
            // for parts not already moved from the cache. The source rows are then deleted, and
            // Ready is queued for every source part so its Degraded bit can be cleared. History is
            // not moved.
            Stopwatch sw = Stopwatch.StartNew();

            LogWriter.DebugLogRaw("--- MoveHardwarePartsStatus START --- ");
            LogWriter.DebugLogRaw(string.Format("[srcMachine ] {0}", srcMachineId.ToString()));
            LogWriter.DebugLogRaw(string.Format("[destMachine] {0}", destMachineId.ToString()));

            try
            {
                // キャッシュから読み込む
                List<HardwarePartsStatus> hpslSrc = new List<HardwarePartsStatus>();

                lock (partsStatusList)
                {
                    if (partsStatusList.ContainsKey(srcMachineId))
                    {
                        hpslSrc = partsStatusList[srcMachineId];
                    }
                }

                List<string> canotMovePartNames = new List<string>();

                if (hpslSrc != null && hpslSrc.Count > 0)
                {
                    List<HardwarePartsStatus> copyParts = new List<HardwarePartsStatus>();

                    lock (hpslSrc)
                    {
                        foreach (HardwarePartsStatus hps in hpslSrc)
                        {
                            // Entries are retargeted in place and collected. Their names mark
                            // parts whose stored rows must not overwrite them later.
                            hps.TargetId = destMachineId;
                            copyParts.Add(hps);
                            canotMovePartNames.Add(hps.Name);
                        }
                    }

                    lock (partsStatusList)
                    {
                        if (partsStatusList.ContainsKey(srcMachineId))
                        {
                            lock (partsStatusList[srcMachineId])
                            {
                                foreach (HardwarePartsStatus hps in partsStatusList[srcMachineId])
                                {
                                    requestUpdateSubStatus(srcMachineId, hps.Name, "Ready");
                                }
                            }
                            // The source machine's cache key is removed after Ready has been
                            // queued for each of its parts.
                            partsStatusList.Remove(srcMachineId);
                        }
                    }

                    LogWriter.DebugLogRaw("  * Move Cache data.");
                    // Re-registration goes through UpdateHardwarePartsStatus, so the Fail/Unknown
                    // filters, the Disabled check, history and sub-status queuing all apply to the
                    // destination.
                    foreach (HardwarePartsStatus target in copyParts)
                    {
                        // 一時キャッシュの追加
                        UpdateHardwarePartsStatus(target.TargetId, target.HardwarePartsName, target.PartsState);
                    }
                }

                // DBからデータを読み込む
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus hardwarePartsStatusDao
                        = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus>();
                    ZenvoNor.Model.Machine machine = machineDao.Read(srcMachineId);

                    if (machine != null)
                    {
                        LogWriter.DebugLogRaw("  * Move CMDB data.");
                        foreach (ZenvoNor.Model.HardwarePartsStatus status
                            in hardwarePartsStatusDao.Enumerate(machine))
                        {
                            // 移動先に対象のパーツが無い場合コピーしに行く
                            if (!canotMovePartNames.Contains(status.HardwarePartsName))
                            {
                                // Stored state is copied into the destination's cache, not written
                                // to the database; SaveHardwarePartsStatus persists it later.
                                HardwarePartsStatusSetting.UpdateHardwarePartsStatus(destMachineId, status.HardwarePartsName, status.Status);
                            }

                            //移動元のDBのデータを削除
                            hardwarePartsStatusDao.Delete(status);
                            requestUpdateSubStatus(srcMachineId, status.HardwarePartsName, "Ready");
                        }
                    }
                    // Commits the deletion of the source rows.
                    transaction.Commit();
                }
                return;
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed. Cache changes already made remain even when the
                // database step fails.
                LogWriter.Exception("MoveHardwarePartsStatus", e);
            }
            finally
            {
                sw.Stop();
                LogWriter.DebugLogRaw(string.Format("--- MoveHardwarePartsStatus END --- (ProcessingTime:{0})", sw.Elapsed));
            }
        }

        /// <summary>
        /// ハードウェアパーツ状態情報の全クリア
        /// </summary>
        /// <param name="machineId">クリアする機器の機器ID</param>
        public static void ClearHardwarePartsStatus(Guid machineId)
        {
            // Removes every cached and stored state for the machine and queues Ready for each part
            // removed. The machine's history is kept.
            Stopwatch sw = Stopwatch.StartNew();

            LogWriter.DebugLogRaw(string.Format("--- ClearHardwarePartsStatus START --- (machineID : {0})", machineId.ToString()));

            try
            {
                //キャッシュのクリア
                lock (partsStatusList)
                {
                    if (partsStatusList.ContainsKey(machineId))
                    {
                        lock (partsStatusList[machineId])
                        {
                            foreach (HardwarePartsStatus hps in partsStatusList[machineId])
                            {
                                // Ready is queued before the list is emptied, so the worker can
                                // clear the Degraded bit once no degraded part remains.
                                requestUpdateSubStatus(machineId, hps.Name, "Ready");
                            }
                            partsStatusList[machineId].Clear();
                        }
                        partsStatusList.Remove(machineId);
                    }
                }

                // DBのクリア
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus hardwarePartsStatusDao
                        = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus>();
                    ZenvoNor.Model.Machine machine = machineDao.Read(machineId);

                    if (machine != null)
                    {
                        foreach (ZenvoNor.Model.HardwarePartsStatus status in hardwarePartsStatusDao.Enumerate(machine))
                        {
                            hardwarePartsStatusDao.Delete(status);
                            // Ready is also queued for each deleted row, so a part present in both
                            // the cache and the database is queued twice. The worker keeps only
                            // one of those requests.
                            requestUpdateSubStatus(machineId, status.HardwarePartsName, "Ready");
                        }
                    }
                    transaction.Commit();
                }
            }
            catch (Exception e)
            {
                LogWriter.Exception("ClearHardwarePartsStatus", e);
            }
            finally
            {
                sw.Stop();
                LogWriter.DebugLogRaw(string.Format("--- ClearHardwarePartsStatus END --- (ProcessingTime:{0})", sw.Elapsed));
            }
        }

        /// <summary>
        /// ハードウェアパーツ状態情報の項目削除
        /// </summary>
        /// <param name="machineId">状態情報を削除する機器の機器ID</param>
        /// <param name="partsNames">削除する状態情報のパーツ名(アイテム名)の一覧</param>
        public static void DeleteHardwarePartsStatus(Guid machineId, string[] partsNames)
        {
            // Removes the named parts from the cache and from the database, then queues Ready for
            // every requested name, whether or not the part existed.
            Stopwatch sw = Stopwatch.StartNew();

            LogWriter.DebugLogRaw(string.Format("--- DeleteHardwarePartsStatus START --- (machineID : {0})", machineId.ToString()));

            try
            {
                // キャッシュの削除
                lock (partsStatusList)
                {
                if (partsStatusList.ContainsKey(machineId))
                {
                    lock (partsStatusList[machineId])
                    {
                        // Matches are collected first because a List cannot be modified while it
                        // is being enumerated.
                        List<HardwarePartsStatus> deleteItem = new List<HardwarePartsStatus>();

                        foreach (HardwarePartsStatus hps in partsStatusList[machineId])
                        {
                            foreach (string parts in partsNames)
                            {
                                if (hps.Name.Equals(parts))
                                {
                                    deleteItem.Add(hps);
                                    break;
                                }
                            }
                        }

                        foreach (HardwarePartsStatus delete in deleteItem)
                        {
                            // The machine's key stays in the cache even when its list becomes
                            // empty; SaveHardwarePartsStatus later removes keys whose lists are
                            // empty.
                            partsStatusList[machineId].Remove(delete);
                            LogWriter.DebugLogRaw("Deleted HardwarePartsStatus (" + delete.Name + ")");
                        }
                    }
                 }
                }


                // DBの削除
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus hardwarePartsStatusDao
                        = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus>();
                    ZenvoNor.Model.Machine machine = machineDao.Read(machineId);

                    if (machine != null)
                    {
                        List<ZenvoNor.Model.HardwarePartsStatus> deleteItem = new List<ZenvoNor.Model.HardwarePartsStatus>();

                        foreach (ZenvoNor.Model.HardwarePartsStatus status
                            in hardwarePartsStatusDao.Enumerate(machine))
                        {
                            foreach (string parts in partsNames)
                            {
                                if (status.HardwarePartsName.Equals(parts))
                                {
                                    deleteItem.Add(status);
                                    break;
                                }
                            }
                        }

                        foreach (ZenvoNor.Model.HardwarePartsStatus delete in deleteItem)
                        {
                            hardwarePartsStatusDao.Delete(delete);
                            LogWriter.DebugLogRaw("Deleted HardwarePartsStatus (" + delete.HardwarePartsName + ")");
                        }
                    }

                    transaction.Commit();
                } 
                
                // Ready is queued only after the commit succeeds. An exception before this point
                // skips every Ready request.
                foreach (string parts in partsNames)
                {
                    requestUpdateSubStatus(machineId, parts, "Ready");
                }
            }
            catch (Exception e)
            {
                LogWriter.Exception("DeleteHardwarePartsStatus", e);
            }
            finally
            {
                sw.Stop();
                LogWriter.DebugLogRaw(string.Format("--- DeleteHardwarePartsStatus END --- (ProcessingTime:{0})", sw.Elapsed));
            }
        }

        /// <summary>
        /// 指定した機器を正常な状態（PartsState.Normal）にする
        /// </summary>
        /// <param name="machineId">正常化対象の機器ID</param>
        public static void ResetHardwarePartsStatus(Guid machineId)
        {
            // Sets every cached and stored part of the machine to Normal. It clears both
            // HardwarePartsDegraded and HardwarePartsFatal directly in the machine row, without
            // going through the sub-status queue.
            Stopwatch sw = Stopwatch.StartNew();
            LogWriter.DebugLogRaw(string.Format("--- ResetHardwarePartsStatus START --- (machineID : {0})", machineId.ToString()));

            try
            {
                // The cache lock is held across the database work, so other cache users wait until
                // the transaction finishes.
                lock (partsStatusList)
                {
                    // キャッシュの修正
                    if (partsStatusList.ContainsKey(machineId))
                    {
                        lock (partsStatusList[machineId])
                        {
                            foreach (HardwarePartsStatus hps in partsStatusList[machineId])
                            {
                                if (hps.PartsState != HardwarePartsState.Normal)
                                {
                                    LogWriter.DebugLogRaw(string.Format("    {0} / {1}", hps.HardwarePartsName, hps.Status));
                                    // Assigning PartsState changes the cached entry in place; this
                                    // change is persisted by the next SaveHardwarePartsStatus.
                                    hps.PartsState = HardwarePartsState.Normal;
                                }
                            }
                        }
                    }

                    // DBの修正
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                        ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus hardwarePartsStatusDao
                            = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.HardwarePartsStatus>();
                        ZenvoNor.Model.Machine machine = machineDao.Read(machineId);
                        bool changed = false;

                        if (machine != null)
                        {
                            LogWriter.DebugLogRaw(string.Format("    Machine = {0}", machine.Name));
                            foreach (ZenvoNor.Model.HardwarePartsStatus status
                                in hardwarePartsStatusDao.Enumerate(machine))
                            {
                                // Stored rows are compared by string against the Normal member
                                // name, and only rows that differ are updated.
                                if (!string.Equals(status.Status, HardwarePartsState.Normal.ToString()))
                                {
                                    LogWriter.DebugLogRaw(string.Format("    {0} / {1}", status.HardwarePartsName, status.Status));
                                    status.Status = HardwarePartsState.Normal.ToString();
                                    hardwarePartsStatusDao.Update(status);
                                    changed = true;
                                }
                            }
                            // Both bits are cleared together when either is set, and the other
                            // sub-status bits are kept.
                            if (((machine.ManagedSubStatus & ManagedSubStatus.HardwarePartsDegraded) == ManagedSubStatus.HardwarePartsDegraded)
                            || ((machine.ManagedSubStatus & ManagedSubStatus.HardwarePartsFatal) ==ManagedSubStatus.HardwarePartsFatal))
                            {
                                machine.ManagedSubStatus &= ~(ManagedSubStatus.HardwarePartsDegraded
                                                            | ManagedSubStatus.HardwarePartsFatal);
                                machineDao.Update(machine);
                                changed = true;
                            }

                            // Commits only if a row or the machine changed. Otherwise the
                            // transaction is disposed without a commit.
                            if (changed)
                            {
                                transaction.Commit();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.Exception("ResetHardwarePartsStatus", e);
            }
            finally
            {
                sw.Stop();
                LogWriter.DebugLogRaw(string.Format("--- ResetHardwarePartsStatus END --- (ProcessingTime:{0})", sw.Elapsed));
            }
        }

        /// <summary>
        /// パーツに紐づく状態から、追加するイベントログのタイプを判定する。
        /// </summary>
        /// <param name="providerId">イベントプロバイダID</param>
        /// <param name="eventId">イベントID</param>
        /// <returns>最も深刻度が高いものを返す</returns>
        public static EventLogEntryType ConvertEventType(string providerId, string eventId)
        {
            // Maps the states a rule would set to an event-log entry type by severity.
            // UtilityShutdown gives Error at once, Fail or Fatal give Warning, and anything else,
            // including no rule or unreadable rules, gives Information.
            Dictionary<string, string> hardwarePartsStatus = ReadPartsStatusDefinition(providerId, eventId);

            bool isWarning = false;

            if (hardwarePartsStatus != null)
            {
                foreach (string status in hardwarePartsStatus.Values)
                {
                    // Enum.IsDefined with a string needs an exact, case-sensitive member name, so
                    // unknown state strings are ignored. Example: {Disk: Fail, Fan: Normal} gives
                    // Warning; {Psu: UtilityShutdown} gives Error.
                    if (Enum.IsDefined(typeof(HardwarePartsState), status))
                    {
                        HardwarePartsState state = (HardwarePartsState)Enum.Parse(typeof(HardwarePartsState), status);

                        switch (state)
                        {
                            case HardwarePartsState.NotDefined:
                            case HardwarePartsState.Normal:
                            case HardwarePartsState.Unknown:
                                break; // 正常、不明は影響を与えない

                            case HardwarePartsState.Fail:
                            case HardwarePartsState.Fatal:
                                isWarning = true;
                                    break;

                            case HardwarePartsState.UtilityShutdown:
                                return EventLogEntryType.Error; //最も優先度を上げる。
                        }
                    }
                }
            }

            if (isWarning)
            {
                return EventLogEntryType.Warning;
            }
            else
            {
                return EventLogEntryType.Information;
            }
        }

        /// <summary>
        /// HardwareStatusの状態を判定して、それに応じたHardwarePartsStateを返す
        /// </summary>
        /// <param name="hwStatus">hardwarestatus</param>
        /// <returns>機器ハードウェアステータス</returns>
        public static HardwarePartsState ToConvert(HardwareStatus hwStatus)
        {
            // Fatal maps to Fatal, Warning to UtilityShutdown, Normal to Normal, and any other
            // value to NotDefined.
            if (hwStatus == HardwareStatus.Fatal)
            {
                return HardwarePartsState.Fatal;
            }
            else if (hwStatus == HardwareStatus.Warning)
            {
                return HardwarePartsState.UtilityShutdown;
            }
            else if (hwStatus == HardwareStatus.Normal)
            {
                return HardwarePartsState.Normal;
            }
            else
            {
                return HardwarePartsState.NotDefined;
            }
        }
        #endregion

        #region テスト用メソッド

        /// <summary>
        /// シナリオテストの手順にて要求されているイベント結果を確認する仕様
        /// 全部のイベントの状態をもっておく必要があるので以下を作成。
        /// </summary>
        [Obsolete("テスト用のメソッドなので使わないでください")]
        public static Dictionary<string, Dictionary<string, string>> ReadAllPartsStatusUpdateRule()
        {
            // Builds a map of provider to (event ID to description) from every rule file, without
            // the Target filter and without the cache. A provider that appears in more than one
            // list, or an event ID repeated within a list, makes Add throw ArgumentException,
            // which the general catch turns into a null result.
            Dictionary<string, Dictionary<string, string>> ret
                = new Dictionary<string, Dictionary<string, string>>();

            // ディレクトリの読み込み。
            string dir = null;

            dir = ZenvoNor.Utility.GetConfDirectoryPath();

            // null is returned when the conf directory is unknown, the same as for a fatal read
            // error.
            if (string.IsNullOrEmpty(dir))
            {
                LogWriter.ErrorLogRaw("Directory Read Error!");
                return null;
            }

            DirectoryInfo di = new DirectoryInfo(dir);
            // The file set is the same as the one ReadPartsStatusDefinition scans.
            FileInfo[] fis = di.GetFiles("StatusSettingEvent_*.xml");

            // 設定書の数だけ回して、全部取得する。
            foreach (FileInfo fi in fis)
            {
                try
                {
                    HardwarePartsStatusUpdateRules statusUpdateRules
                        = (HardwarePartsStatusUpdateRules)readXMLFile(fi, typeof(HardwarePartsStatusUpdateRules));

                    foreach (HardwarePartsStatusUpdateRulesEventList list in statusUpdateRules.EventList)
                    {
                        Dictionary<string, string> eventIdAndDescription = new Dictionary<string,string>();
                        foreach (HardwarePartsStatusUpdateRulesEventListEvent eventDef in list.Event)
                        {
                            eventIdAndDescription.Add(eventDef.EventId,eventDef.EventDescription);
                        }

                        ret.Add(list.provider, eventIdAndDescription);
                    }
                }
                catch (InvalidOperationException)
                {
                    // 壊れたファイルは読まない
                }
                catch (Exception)
                {
                    // その他致命的なエラー
                    return null;
                }
            }

            return ret;
        }
        #endregion

        /// <summary>
        /// ハードウェアパーツ表示名の取得
        /// </summary>
        /// <param name="partsName">パーツ名(KEY)</param>
        /// <returns>ハードウェアパーツ表示名</returns>
        public static string GetDisplayName(string partsName)
        {
            // Returns the display name for a part key from the list loaded by ReadDefinitionFiles.
            // When no key matches, or the match has no entry for the chosen culture, the key
            // itself is returned.
            foreach (HardwareParts parts in partsNameList)
            {
                // Japanese text is chosen when the current culture's parent is "ja", as for ja-JP.
                // Every other culture, including neutral "ja" whose parent is the invariant
                // culture, uses the "en" entry.
                if (parts.Key.Equals(partsName))
                {
                    // OSは日本語、日本語設定
                         if (CultureInfo.CurrentCulture.Parent.Name.Equals("ja")) {
                            foreach (HardwarePartsDisplayName displayName in parts.DisplayName) {
                                if (displayName.CultureInfo.Equals("ja")) {
                                    return displayName.Value;
                                }
                            }
                         }
                        // 上記以外
                         else {
                            foreach (HardwarePartsDisplayName displayName in parts.DisplayName) {
                                if (displayName.CultureInfo.Equals("en")) {
                                    return displayName.Value;
                                }
                            }
                         }
                    // Only the first matching key is examined; if it lacks the wanted culture
                    // entry, the loop ends and partsName is returned.
                    break;
                }
            }

            // The debug line is written both for an unknown key and for a known key without the
            // wanted culture entry.
            LogWriter.DebugLogRaw(string.Format("{0} is not found in partsNameList.", partsName));
            return partsName;
        }
    }

}
