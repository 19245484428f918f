/*
 * Process-wide cache of per-resource-pool monitor thresholds. GetSetting answers from the cache or
 * loads the pool from the database, SetSettings overwrites an entry, and DisableSetting drops one
 * so the next GetSetting reloads it. Every read and write holds a lock on settingTable, and
 * GetSetting first sweeps out entries idle longer than the configured interval. Callers always
 * receive a fresh copy of the thresholds, so changes to a returned dictionary don't reach the
 * cache.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.OptimalPlacement
{
    public class MonitorSettingManager
    {

        #region モニタしきい値取得キャッシュ(シングルトン)

        public static MonitorSettingManager Instance
        {
            get
            {
                return manager;
            }
        }

        /// <summary>
        /// The instance is created during static initialisation, so the constructor's registry read
        /// and log happen once, on first use of the class.
        /// </summary>
        static MonitorSettingManager manager = new MonitorSettingManager();

        private const string regKeyGCInterval = "MonitorSettingGCInterval";
        /// <summary>
        /// This is 7 days in minutes (10080); a registry interval is used only if it is strictly
        /// between 0 and this.
        /// </summary>
        private const int maxPeriod = 7 * 24 * 60;          // 7日までの範囲を指定可能

        private Dictionary<Guid, MonitorSetting> settingTable;      // プールIDとモニタ閾値情報の対応
        private Dictionary<Guid, DateTime> accessTable;             // プールIDと前回アクセス時刻の対応

        private DateTime prevGC;                    // 前回削除時刻
        /// <summary>
        /// The default is 2 days (2880 minutes), kept when the registry value is out of range.
        /// </summary>
        private int gcInterval = 2 * 24 * 60;       // 単位:分

        #endregion

        #region モニタしきい値取得キャッシュ(インスタンスメソッド)

        private MonitorSettingManager()
        {
            // フィールドの初期化
            settingTable = new Dictionary<Guid, MonitorSetting>();
            accessTable = new Dictionary<Guid, DateTime>();

            // GCのインターバルを取得
            int regInterval = MonitorRegistry.GetValue(regKeyGCInterval, gcInterval);
            // prevGC is set here only for an accepted registry value; otherwise it keeps
            // DateTime's default, so the first GetSetting runs a sweep at once.
            if (regInterval > 0 && regInterval < maxPeriod)
            {
                gcInterval = regInterval;
                prevGC = DateTime.UtcNow;
            }

            // GCIntervalのログ
            MonitorLogger.Info.Log("setting gc-interval: {0}min", this.gcInterval);
        }

        public Dictionary<ResourceType, ResourceSummaryThreshold> GetSetting(Guid poolId)
        {
            lock (settingTable)
            {
                // 未使用のエントリを削除
                GCSetting();

                MonitorSetting setting;

                // キャッシュ済みの場合
                if (settingTable.ContainsKey(poolId))
                {
                    setting = settingTable[poolId];
                    accessTable[poolId] = DateTime.UtcNow;
                    // An entry can wrap null thresholds; in that case null is returned, while the
                    // access time is still refreshed.
                    return setting == null ?
                        null : setting.Setting;
                }

                // データベースから取得
                ZenvoNor.Model.ResourcePoolCompound poolFromDb;
                Dictionary<ResourceType, ResourceSummaryThreshold> dataFromDb;
                ResourcePoolMonitorUtility.RetriveSetting(poolId, out poolFromDb, out dataFromDb);

                // リソースプールが存在しない場合
                if (poolFromDb == null)
                {
                    // A missing pool is not cached, so every call for it goes back to the
                    // database.
                    return null;
                }

                // A pool with null threshold data is still cached, so later calls return null
                // without a database read.
                setting = new MonitorSetting(dataFromDb);
                settingTable[poolId] = setting;
                // accessTable更新は空Entryでもスキップさせないため、nullチェックの前に行う。
                accessTable[poolId] = DateTime.UtcNow;

                if (dataFromDb != null)
                {
                    ResourcePoolMonitorUtility.LogSetting(MonitorLogger.Debug, "retrive setting from db for " + poolFromDb.Name, dataFromDb);
                }

                return setting.Setting;
            }
        }

        /// <summary>
        /// The wrapper keeps the caller's dictionary itself rather than a copy, so changes the
        /// caller makes afterwards show up in later GetSetting results.
        /// </summary>
        public void SetSettings(Guid poolId, Dictionary<ResourceType, ResourceSummaryThreshold> setting)
        {
            MonitorSetting monitorSetting = new MonitorSetting(setting);
            lock (settingTable)
            {
                settingTable[poolId] = monitorSetting;
                accessTable[poolId] = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// After removal, the next GetSetting for the pool reloads it from the database.
        /// </summary>
        public void DisableSetting(Guid poolId)
        {
            lock (settingTable)
            {
                if (settingTable.ContainsKey(poolId))
                {
                    settingTable.Remove(poolId);
                }
                if (accessTable.ContainsKey(poolId))
                {
                    accessTable.Remove(poolId);
                }
            }
        }

        // 一定時間アクセスしていなければ削除
        private void GCSetting()
        {
            // Example with 2880 minutes: a sweep runs at most once per 2880 minutes and removes
            // entries idle for more than 2880 minutes, so an idle entry can survive almost twice
            // that long before it goes.
            if ((DateTime.UtcNow - prevGC).TotalMinutes < gcInterval)
            {
                return;
            }

            MonitorLogger.Trace.Log("remove: unused setting");

            List<Guid> removeableKeys = new List<Guid>();

            // 未使用期間が閾値に達したエントリを削除対象とする
            foreach (Guid key in settingTable.Keys)
            {
                // Entries without an access time are never removed by the sweep.
                if (accessTable.ContainsKey(key))
                {
                    DateTime lastAccess = accessTable[key];
                    TimeSpan time = DateTime.UtcNow - lastAccess;
                    
                    if (time.TotalMinutes > gcInterval)
                    {
                        removeableKeys.Add(key);
                    }
                }
            }

            // 削除処理
            foreach (Guid key in removeableKeys)
            {
                if (settingTable.ContainsKey(key))
                {
                    settingTable.Remove(key);
                }
                if (accessTable.ContainsKey(key))
                {
                    accessTable.Remove(key);
                }
            }

            // 前回削除時刻を更新
            prevGC = DateTime.UtcNow;
        }

        #endregion

        #region 非公開クラス

        /// <summary>
        /// Holds one pool's threshold map and hands out copies of it.
        /// </summary>
        class MonitorSetting
        {
            public MonitorSetting(Dictionary<ResourceType, ResourceSummaryThreshold> data)
            {
                this.setting = data;
            }

            private Dictionary<ResourceType, ResourceSummaryThreshold> setting;

            // コピー設定を返す
            public Dictionary<ResourceType, ResourceSummaryThreshold> Setting
            {
                get
                {
                    return CopySetting(setting);
                }
            }

            /// <summary>
            /// Null entries are dropped, and each remaining threshold is rebuilt from its Info,
            /// Warning and Critical values, so the copy shares no threshold objects with the cache.
            /// </summary>
            private Dictionary<ResourceType, ResourceSummaryThreshold> CopySetting(Dictionary<ResourceType, ResourceSummaryThreshold> original)
            {
                if (original == null)
                {
                    return null;
                }

                Dictionary<ResourceType, ResourceSummaryThreshold> settings = new Dictionary<ResourceType, ResourceSummaryThreshold>();

                foreach (ResourceType type in original.Keys)
                {
                    ResourceSummaryThreshold setting = original[type];
                    if (setting != null)
                    {
                        settings[type] = new ResourceSummaryThreshold(
                            setting.Info, setting.Warning, setting.Critical);
                    }
                }

                return settings;
            }
        }
        #endregion
    }
}
