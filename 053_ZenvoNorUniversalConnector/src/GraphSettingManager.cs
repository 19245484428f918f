/*
 * Keeps one process-wide, in-memory list of graph settings, read from and written back to
 * graphsettings.xml in the configuration directory. LoadGraphSettings must run first, because it
 * is the only code that creates the list. It fills the list, removes entries whose user, server
 * group, host or resource pool no longer exists in the database, and starts a daily timer that
 * rewrites the file. Callers then add or overwrite entries with SaveGraphSetting, look them up
 * with GetGraphSetting and remove them with DeleteGraphSetting, and UpdateGraphSetting runs a
 * targeted clean-up when an element of a given type changes. Lookups, updates, clean-ups and saves
 * all take the shared static lock. After a failed load, the first successful save copies the old
 * file to a .bak file before replacing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Linq;
using System.Threading;

using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// グラフ（描画）設定管理機能クラス
    /// </summary>
    class GraphSettingManager
    {

        #region private メンバー変数

        /// <summary>
        /// シングルトンオブジェクトを保持します。
        /// </summary>
        static GraphSettingManager graphSettingManager = new GraphSettingManager();

        /// <summary>
        /// スレッド保護用カスタムオブジェクト。
        /// </summary>
        static object thisLock = new object();

        /// <summary>
        /// グラフ設定情報リスト保持用リスト
        /// </summary>
        private List<GraphSetting> graphSettingList;

        /// <summary>
        /// 永続化XMLファイル名
        /// </summary>
        private string filePath = Path.Combine(Utility.GetConfDirectoryPath(), "graphsettings.xml");

        /// <summary>
        /// XMLファイル読み込み失敗有無
        /// </summary>
        private bool loadFailed = false;

        /// <summary>
        /// XMLファイル定時保存タイマー
        /// </summary>
        private static Timer autoSaveXmlTimer = null;

        /// <summary>
        /// XMLファイル定時保存時刻
        /// </summary>
        private string everyDaySaveTime = "03:00:00";

        /// <summary>
        /// シリアライズ用
        /// </summary>
        private Type Type = typeof(GraphSettings);

        #endregion

        #region privateコンストラクタ

        /// <summary>
        /// Does nothing, so graphSettingList stays null until LoadGraphSettings assigns it; every
        /// other member that walks the list depends on that call having happened.
        /// </summary>
        private GraphSettingManager()
        {
        }
        #endregion

        #region publicプロパティ

        /// <summary>
        /// Returns the single instance created by the static field initializer, so every caller
        /// shares the same list, file path, load-failure flag and timer.
        /// </summary>
        public static GraphSettingManager Instance
        {
            get { return graphSettingManager; }
        }


        #endregion

        #region privateメソッド

        /// <summary>
        /// グラフ設定情報を XMLファイルより読み込みます。
        /// </summary>
        public void LoadGraphSettings()
        {
            // Starts from an empty container, so a missing file and a failed read
            // (LoadGraphSettingXml also returns an empty container on any exception) lead to the
            // same empty list below.
            GraphSettings tmpSettingList = new GraphSettings();
            if (File.Exists(filePath))
            {
                tmpSettingList = this.LoadGraphSettingXml();
            }
            else
            {
                Logger.DebugLogging(DLevel.DEBUG, "graphsettings.xml is not exist");
            }

            // GraphSetting is null when the file is absent, unreadable or holds no entries; in
            // each case the manager starts with an empty list rather than null.
            if (tmpSettingList.GraphSetting != null)
            {
                graphSettingList = new List<GraphSetting>(tmpSettingList.GraphSetting);
            }
            else
            {
                Logger.DebugLogging(DLevel.DEBUG, "graph setting is not exist");
                graphSettingList = new List<GraphSetting>();
            }

            // The database clean-up runs only when there are entries to check, because it opens a
            // transaction each time it is called.
            if (graphSettingList != null && graphSettingList.Count > 0)
            {
                //保持しているグラフ設定情報の保持オブジェクトの存在チェックを行います。
                CheckGraphSettingsObject();
            }

            //XMLへの定時保存設定時刻
            this.everyDaySaveTime = tmpSettingList.EveryDaySaveTime;

            //XMLへの定時保存タイマを起動します。
            StartOnTimeSave();
        }

        /// <summary>
        /// XMLへの定時保存タイマを起動します。
        /// </summary>
        private void StartOnTimeSave()
        {
            TimeSpan dayOneTimeSpan = new TimeSpan(1, 0, 0, 0);

            // everyDaySaveTime has just been replaced by the loaded container's EveryDaySaveTime.
            // It must have three colon-separated integer parts such as "03:00:00"; fewer parts or
            // a non-number throws out of LoadGraphSettings.
            string[] timeArray = this.everyDaySaveTime.Split(':');
            TimeSpan saveTimeTimeSpan = new TimeSpan(int.Parse(timeArray[0]), int.Parse(timeArray[1]), int.Parse(timeArray[2]));
            TimeSpan nextSaveTimeSpan;

            // The current time of day, truncated to whole seconds, so it can be compared with the
            // save time.
            TimeSpan nowTimeSpan = new TimeSpan(System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
            // If today's save time has already passed, the first save moves to tomorrow: save
            // 03:00:00 at now 14:30:00 becomes 27:00:00, and 27:00:00 − 14:30:00 = 12:30:00 until
            // the first save. Equal times give a due time of zero, which fires at once.
            if (saveTimeTimeSpan < nowTimeSpan)
            {
                saveTimeTimeSpan += dayOneTimeSpan;
            }

            nextSaveTimeSpan = saveTimeTimeSpan - nowTimeSpan;

            // Fires first after nextSaveTimeSpan and then every 24 hours. Holding the timer in a
            // static field keeps it referenced; calling LoadGraphSettings again replaces that
            // reference with a new timer.
            autoSaveXmlTimer = new Timer(new TimerCallback(this.SaveGraphSettingsOnTime), null, nextSaveTimeSpan, dayOneTimeSpan);
        }


        /// <summary>
        /// グラフ設定情報を XMLファイルへ書き込みを実行します
        /// </summary>
        private void SaveGraphSettingsOnTime(object state)
        {
            // Runs on a timer thread with state unused; SaveGraphSettings takes the shared lock,
            // so this cannot interleave with other list operations.
            this.SaveGraphSettings();
        }

        /// <summary>
        /// グラフ設定情報XML読み込みメソッドを実行します
        /// </summary>
        private GraphSettings LoadGraphSettingXml()
        {
            FileStream filestream = null;

            try
            {
                // FileMode.Open throws if the file vanished after the Exists check; the catch
                // below handles that like any other read error.
                filestream = File.Open(this.filePath, System.IO.FileMode.Open);

                XmlSerializer xmlSerializer = new XmlSerializer(this.Type);
                // The finally block closes the stream before this value reaches the caller.
                return (GraphSettings)xmlSerializer.Deserialize(filestream);
            }
            catch (Exception e)
            {
                // Setting loadFailed makes the next successful write first copy this unreadable
                // file to .bak, so its content is not simply overwritten.
                this.loadFailed = true;
                Logger.DebugLogging(DLevel.ERROR, e.Message);
            }
            finally
            {
                if (filestream != null)
                {
                    filestream.Close();
                }
            }

            // Reached only after an exception; callers get an empty container whose GraphSetting
            // is null.
            return new GraphSettings();
        }

        /// <summary>
        /// グラフ設定情報を XMLファイルへ書き込みを実行します
        /// </summary>
        public void SaveGraphSettings()
        {
            // The database clean-up runs before the write, so removed references never reach the
            // file. Monitor locks are re-entrant, so CheckGraphSettingsObject taking thisLock
            // again here does not block.
            lock (thisLock)
            {
                //保持しているグラフ設定情報の保持オブジェクトの存在チェックを行います。
                CheckGraphSettingsObject();

                this.SaveGraphSettingXML();
            }
        }

        /// <summary>
        /// グラフ設定情報XML書き込みメソッドを実行します
        /// </summary>
        private void SaveGraphSettingXML()
        {
            GraphSettings graphSettings = new GraphSettings();
            graphSettings.EveryDaySaveTime = this.everyDaySaveTime;
            // The list is copied to an array for the serializer; the array holds the same
            // GraphSetting objects.
            graphSettings.GraphSetting = this.graphSettingList.ToArray();

            FileStream filestream = null;

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(this.Type);
                // The .bak copy happens at most once per failed load, because loadFailed is
                // cleared only after a successful serialize.
                if (this.loadFailed && File.Exists(this.filePath))
                {
                    // The third argument lets the copy replace an existing .bak file.
                    File.Copy(this.filePath, this.filePath + ".bak", true);
                }
                // FileMode.Create truncates or creates the file before any XML is written.
                filestream = new FileStream(this.filePath, System.IO.FileMode.Create);

                xmlSerializer.Serialize(filestream, graphSettings);
                this.loadFailed = false;
            }
            catch (Exception e)
            {
                // Errors are only logged, so callers and the timer callback never see a save
                // failure.
                Logger.DebugLogging(DLevel.ERROR, e.Message);
            }
            finally
            {
                if (filestream != null)
                {
                    filestream.Close();
                }
            }
        }

        /// <summary>
        /// グラフ設定情報の保持オブジェクトを登録します。
        /// </summary>
        /// <param name="graphSettings"></param>
        public void SaveGraphSetting(GraphSetting[] graphSettings)
        {
            // Each incoming setting overwrites the Setting of the first stored entry whose
            // condition matches on all seven fields; unmatched ones are appended. Example: store
            // [A], input [A', B] gives A.Setting = A'.Setting and store [A, B]. The list
            // constructor throws on a null array.
            lock (thisLock)
            {
                //操作対象のグラフ設定情報をリストへ分けて格納する
                List<GraphSetting> addGraphSetting = new List<GraphSetting>(graphSettings);
                List<GraphSetting> changeGraphSetting = new List<GraphSetting>();
                foreach (GraphSetting addGraphSettingItem in addGraphSetting)
                {
                    //グラフ設定情報を保持しているリストと検索条件が当てはまる件数が0件の場合は、
                    //登録処理を行う
                    foreach (GraphSetting graphSettingItem in this.graphSettingList)
                    {
                        // The two-argument overload yields the exact individual comparison: all
                        // seven condition fields must be equal.
                        if (IsSameSettingCondication(graphSettingItem.SettingCondition, addGraphSettingItem.SettingCondition))
                        {
                            //検索条件に合致したグラフ設定情報の場合は、
                            //内容を上書きする。
                            graphSettingItem.Setting = addGraphSettingItem.Setting;
                            changeGraphSetting.Add(addGraphSettingItem);
                            // Stops at the first match, so one incoming item updates at most one
                            // stored entry.
                            break;
                        }
                    }
                }

                if (changeGraphSetting.Count > 0)
                {
                    //更新対象を追加対象リストより除く
                    foreach (GraphSetting changeGraphSettingItem in changeGraphSetting)
                    {
                        // Matched items are dropped from the add list; their condition objects are
                        // never stored, only their Setting values are.
                        addGraphSetting.Remove(changeGraphSettingItem);
                    }
                }

                //登録対象リスト以外をそのまま登録する（更新なし）
                if (addGraphSetting.Count > 0)
                {
                    // Unmatched incoming objects are stored as they are, with no copy made.
                    this.graphSettingList.AddRange(addGraphSetting);
                }
            }
        }

        /// <summary>
        /// 引数で指定した条件に合致するグラフ設定情報を取得します。
        /// </summary>
        /// <param name="settingConditions"></param>
        public GraphSetting GetGraphSetting(SettingCondition[] settingConditions)
        {
            // Element 0 is an individual condition and element 1 a common condition. The first
            // stored entry that exactly matches element 0 is returned at once. Otherwise the
            // result is the last stored common entry with the same GraphID and GUID as element 1,
            // or null if none matches or the array is empty.
            lock (thisLock)
            {
                //共通設定情報を保持するオブジェクト
                GraphSetting commonGraphSettingItem = null;

                if (settingConditions.Length > 0)
                {
                    foreach (GraphSetting graphSettingItem in this.graphSettingList)
                    {
                        if (settingConditions[0] != null &&
                            IsSameSettingCondication(graphSettingItem.SettingCondition, settingConditions[0], false))
                        {
                            //条件付き設定のグラフ設定情報の場合は情報を取得
                            return graphSettingItem;
                        }
                        else if (settingConditions[1] != null &&
                            IsSameSettingCondication(graphSettingItem.SettingCondition, settingConditions[1], true))
                        {
                            // Does not return here, so a later matching common entry replaces an
                            // earlier one, and a later individual match still wins.
                            commonGraphSettingItem = graphSettingItem;
                        }
                    }
                }

                return commonGraphSettingItem;
            }
        }

        /// <summary>
        ///  引数で指定したグラフ設定情報を削除します。
        /// </summary>
        /// <param name="settingConditions"></param>
        public void DeleteGraphSetting(SettingCondition[] settingConditions)
        {
            // Each condition removes at most the first stored entry that matches it exactly; null
            // or unmatched conditions remove nothing.
            lock (thisLock)
            {
                //操作対象のグラフ設定情報を保持するリスト
                List<GraphSetting> outputGraphSetting = new List<GraphSetting>();

                // Matches are collected first and removed afterwards, because removing from
                // graphSettingList inside its own foreach would throw InvalidOperationException.
                foreach (SettingCondition settingCondition in settingConditions)
                {
                    foreach (GraphSetting graphSettingItem in this.graphSettingList)
                    {
                        if (IsSameSettingCondication(graphSettingItem.SettingCondition, settingCondition, false))
                        {
                            //検索条件に合致したグラフ設定情報の場合は、
                            //削除対象リストへ追加
                            outputGraphSetting.Add(graphSettingItem);
                            break;
                        }
                    }
                }

                this.DoDelete(outputGraphSetting);
            }
        }

        /// <summary>
        /// グラフ設定情報締結対象者検索時用のグラフ設定情報を比較するメソッド
        /// </summary>
        /// <param name="settingCondition">検索条件</param>
        /// <param name="compareSettingCondition">締結対象情報</param>
        /// <returns></returns>
        private bool IsSameSettingCondication(SettingCondition settingCondition, SettingCondition compareSettingCondition)
        {
            // Both operands of the OR are the same test, so the result is true only on an exact
            // individual match.
            return IsSameIndividualSettingCondition(settingCondition, compareSettingCondition)
                || IsSameIndividualSettingCondition(settingCondition, compareSettingCondition);
        }

        /// <summary>
        /// isCommonSetting chooses the rule: common matching compares only GraphID and GUID, while
        /// individual matching compares every field.
        /// </summary>
        private bool IsSameSettingCondication(SettingCondition settingCondition, SettingCondition compareSettingCondition, bool isCommonSetting)
        {
            if (isCommonSetting)
            {
                return IsSameCommonSettingCondition(settingCondition, compareSettingCondition);
            }
            return IsSameIndividualSettingCondition(settingCondition, compareSettingCondition);
        }

        private static bool IsSameIndividualSettingCondition(SettingCondition settingCondition, SettingCondition compareSettingCondition)
        {
            // String == is ordinal and case-sensitive, and null differs from "", so blank values
            // must be blank in the same way on both sides.
            return compareSettingCondition != null
                && settingCondition.UserID == compareSettingCondition.UserID
                && settingCondition.HostID == compareSettingCondition.HostID
                && settingCondition.ModelID == compareSettingCondition.ModelID
                && settingCondition.PerfInfo == compareSettingCondition.PerfInfo
                && settingCondition.GraphID == compareSettingCondition.GraphID
                && settingCondition.GUID == compareSettingCondition.GUID
                && settingCondition.ResourcePoolId == compareSettingCondition.ResourcePoolId;
        }

        private static bool IsSameCommonSettingCondition(SettingCondition settingCondition, SettingCondition compareSettingCondition)
        {
            // Only the stored entry must have blank user, host, model, perf and resource pool
            // fields; the query's own values for those fields are ignored.
            return compareSettingCondition != null
                && string.IsNullOrWhiteSpace(settingCondition.UserID)
                && string.IsNullOrWhiteSpace(settingCondition.HostID)
                && string.IsNullOrWhiteSpace(settingCondition.ModelID)
                && string.IsNullOrWhiteSpace(settingCondition.PerfInfo)
                && string.IsNullOrWhiteSpace(settingCondition.ResourcePoolId)
                && settingCondition.GraphID == compareSettingCondition.GraphID
                && settingCondition.GUID == compareSettingCondition.GUID;
        }

        /// <summary>
        /// 保持しているグラフ設定情報の保持オブジェクトの存在チェックを行います。
        /// </summary>
        private void CheckGraphSettingsObject()
        {
            lock (thisLock)
            {
                // Disposed in the finally block even when a lookup throws.
                Transaction transaction = Cmdb.Default.GetTransaction();
                try
                {
                    List<GraphSetting> delSettingItemList = new List<GraphSetting>();
                    Dao.UserAccount userAccountDao = transaction.GetDao<Dao.UserAccount>();
                    Dao.ServerGroup groupDao = transaction.GetDao<Dao.ServerGroup>();
                    Dao.ServerDefinition hostDao = transaction.GetDao<Dao.ServerDefinition>();
                    Dao.ResourcePoolCompound resourcePoolDao = transaction.GetDao<Dao.ResourcePoolCompound>();

                    // 管理者が存在する場合は、ユーザー指定のない個別設定を削除の対象にする
                    bool isExistUser = false;
                    // Set to true when any account of type User has Administrators authority.
                    foreach (UserAccount user in userAccountDao.Enumerate(UserType.User))
                    {
                        if (UserAccountType.Administrators == user.Authority)
                        {
                            isExistUser = true;
                            break;
                        }
                    }

                    // The rules are tried in order and the first one that fires marks the entry.
                    // Resource pool graphs are checked only against their pool and never against
                    // the group or host rules.
                    foreach (GraphSetting graphSettingItem in this.graphSettingList)
                    {
                        // When an administrator exists, individual settings with a blank UserID
                        // are removed. Example: UserID "" and HostID "h1" is not common, so that
                        // entry is removed.
                        if (isExistUser && !IsCommonSetting(graphSettingItem.SettingCondition) && string.IsNullOrWhiteSpace(graphSettingItem.SettingCondition.UserID))
                        {
                            delSettingItemList.Add(graphSettingItem);
                        }
                        //Userが存在しなかった場合のチェック
                        else if (this.IsDeleteByUserCheck(userAccountDao, graphSettingItem))
                        {
                            delSettingItemList.Add(graphSettingItem);
                        }
                        else if (graphSettingItem.SettingCondition.GraphID == "resourcePoolSum")
                        {
                            if (this.IsDeleteByResourcePoolCheck(resourcePoolDao, graphSettingItem))
                            {
                                delSettingItemList.Add(graphSettingItem);
                            }
                        }
                        else if (this.IsDeleteByServerGroupCheck(groupDao, graphSettingItem))
                        {   //ServerGroupが存在しなかった場合のチェック
                            // ホストの場合は、基本情報のオーナーサーバグループがサーバグループの下にいなかったら削除
                            delSettingItemList.Add(graphSettingItem);
                        }
                        else if (this.IsDeleteByHostCheck(hostDao, graphSettingItem))
                        {   //ホストが存在しなかった場合のチェック
                            // ホストの場合は、個別設定にホストの設定があったら削除
                            delSettingItemList.Add(graphSettingItem);
                        }
                    }

                    // Removal happens after the loop, for the same enumeration reason as in
                    // DeleteGraphSetting.
                    this.DoDelete(delSettingItemList);
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// 引数で渡されたグラフ設定情報一覧より、
        /// 引数で渡されたものを削除するメソッド
        /// </summary>
        /// <param name="delSettingItemList"></param>
        private void DoDelete(List<GraphSetting> delSettingItemList)
        {
            if (delSettingItemList.Count > 0)
            {
                foreach (GraphSetting delSettingItem in delSettingItemList)
                {
                    // Removes the first occurrence of each collected item.
                    graphSettingList.Remove(delSettingItem);
                }
            }
        }

        /// <summary>
        /// 要素種別に応じてグラフ設定情報の削除処理を実行します。
        /// </summary>
        public void UpdateGraphSetting(ElementType elementType)
        {
            // Element types other than these three leave the list unchanged.
            switch (elementType)
            {
                case ElementType.UserAccount:
                    //ユーザー情報が削除された場合のグラフ設定情報の削除処理呼び出し
                    DeleteGraphSettingByDeleteUser();
                    break;
                case ElementType.ServerGroup:
                    //サーバグループが削除された場合のグラフ設定情報の削除処理呼び出し
                    DeleteGraphSettingByDeleteServerGroup();
                    break;
                case ElementType.ServerDefinition:
                    //ホストが削除された場合のグラフ設定情報の削除処理呼び出し
                    DeleteGraphSettingByDeleteHost();
                    break;
            }
        }

        /// <summary>
        /// ユーザー情報削除時に削除対象ユーザー情報を
        /// 条件に含むグラフ設定情報を強制削除します。
        /// </summary>
        private void DeleteGraphSettingByDeleteUser()
        {
            lock (thisLock)
            {
                // Same pattern as the other clean-ups: one transaction, collect the entries,
                // remove them afterwards, and dispose in the finally block.
                Transaction transaction = Cmdb.Default.GetTransaction();
                try
                {
                    Dao.UserAccount userAccountDao = transaction.GetDao<Dao.UserAccount>();

                    List<GraphSetting> delSettingItemList = new List<GraphSetting>();
                    foreach (GraphSetting graphSettingItem in this.graphSettingList)
                    {
                        //Userが存在しなかったら、条件付き個別設定のUserGUIDが存在するかチェックして、
                        //存在しなかったらチェック対象にする。
                        if (this.IsDeleteByUserCheck(userAccountDao, graphSettingItem))
                        {
                            delSettingItemList.Add(graphSettingItem);
                        }
                    }
                    this.DoDelete(delSettingItemList);
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
            }
        }


        /// <summary>
        /// Checks only individual settings with a non-empty UserID. A UserID that is not a valid
        /// GUID is looked up as Guid.Empty, and the entry is removed when the read returns null.
        /// </summary>
        private bool IsDeleteByUserCheck(Dao.UserAccount userAccountDao, GraphSetting settingItem)
        {
            if (!string.IsNullOrEmpty(settingItem.SettingCondition.UserID) &&
                !IsCommonSetting(settingItem.SettingCondition))
            {
                UserAccount userAccount = userAccountDao.Read(this.StringToGuid(settingItem.SettingCondition.UserID));
                return userAccount == null;
            }
            return false;
        }

        /// <summary>
        /// サーバグループ削除時に削除対象サーバグループ情報を
        /// 条件に含むグラフ設定情報を強制削除します。
        /// </summary>
        private void DeleteGraphSettingByDeleteServerGroup()
        {
            lock (thisLock)
            {
                Transaction transaction = Cmdb.Default.GetTransaction();
                try
                {
                    Dao.ServerGroup groupDao = transaction.GetDao<Dao.ServerGroup>();

                    List<GraphSetting> delSettingItemList = new List<GraphSetting>();
                    foreach (GraphSetting graphSettingItem in this.graphSettingList)
                    {
                        if (this.IsDeleteByServerGroupCheck(groupDao, graphSettingItem))
                        {
                            delSettingItemList.Add(graphSettingItem);
                        }
                    }
                    this.DoDelete(delSettingItemList);
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Applies to any entry with a non-empty GUID, common or individual. For node, groupnode,
        /// perfsum and drilldown graphs, and for host graphs whose host is gone, the group read
        /// uses Guid.Empty.
        /// </summary>
        private bool IsDeleteByServerGroupCheck(Dao.ServerGroup groupDao, GraphSetting settingItem)
        {
            if (!string.IsNullOrEmpty(settingItem.SettingCondition.GUID))
            {
                Guid groupId = GetServerGroupGuid(settingItem.SettingCondition);
                ServerGroup serverGroup = groupDao.Read(groupId);
                return serverGroup == null;
            }
            return false;
        }

        /// <summary>
        /// ホスト削除時に削除対象ホスト情報を
        /// 条件に含むグラフ設定情報を強制削除します。
        /// </summary>
        private void DeleteGraphSettingByDeleteHost()
        {
            lock (thisLock)
            {
                Transaction transaction = Cmdb.Default.GetTransaction();
                try
                {
                    Dao.ServerDefinition hostDao = transaction.GetDao<Dao.ServerDefinition>();

                    List<GraphSetting> delSettingItemList = new List<GraphSetting>();

                    foreach (GraphSetting graphSettingItem in this.graphSettingList)
                    {
                        if (this.IsDeleteByHostCheck(hostDao, graphSettingItem))
                        {
                            delSettingItemList.Add(graphSettingItem);
                        }
                    }
                    this.DoDelete(delSettingItemList);
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// For individual hostSum and perfInfo settings, GUID holds the host id; the entry is
        /// removed when no ServerDefinition is found for it.
        /// </summary>
        private bool IsDeleteByHostCheck(Dao.ServerDefinition hostDao, GraphSetting settingItem)
        {
            if (!IsCommonSetting(settingItem.SettingCondition) && (settingItem.SettingCondition.GraphID == "hostSum" || settingItem.SettingCondition.GraphID == "perfInfo"))
            {
                ServerDefinition serverDefinition = hostDao.Read(this.StringToGuid(settingItem.SettingCondition.GUID));
                return serverDefinition == null;
            }
            return false;
        }

        /// <summary>
        /// Never throws: null or malformed text yields Guid.Empty.
        /// </summary>
        private Guid StringToGuid(string guidString)
        {
            Guid guid = Guid.Empty;

            try
            {
                guid = new Guid(guidString);
            }
            catch
            {
                guid = Guid.Empty;
            }

            return guid;
        }

        /// <summary>
        /// True when all five scoping fields are blank; GraphID and GUID may hold anything. A null
        /// condition is not common.
        /// </summary>
        private bool IsCommonSetting(SettingCondition settingCondition)
        {
            return settingCondition != null
                && string.IsNullOrWhiteSpace(settingCondition.UserID)
                && string.IsNullOrWhiteSpace(settingCondition.HostID)
                && string.IsNullOrWhiteSpace(settingCondition.ModelID)
                && string.IsNullOrWhiteSpace(settingCondition.PerfInfo)
                && string.IsNullOrWhiteSpace(settingCondition.ResourcePoolId);
        }

        /// <summary>
        /// SettingConditionからサーバグループIDを取得する
        /// </summary>
        /// <param name="settingCondition">SettingCondition</param>
        /// <returns></returns>
        private Guid GetServerGroupGuid(SettingCondition settingCondition)
        {
            Guid groupId = Guid.Empty;
            // For a common setting, GUID is the group id itself.
            if (IsCommonSetting(settingCondition))
            {
                groupId = this.StringToGuid(settingCondition.GUID);
            }
            else
            {
                switch (settingCondition.GraphID)
                {
                    case "hostSum":
                    case "perfInfo":
                        // Host graphs store the host id in GUID, so the group is the host's
                        // OwnerGroupId. This read goes through DataAccess, not the caller's
                        // transaction.
                        ServerDefinition serverDefinition = DataAccess.ServerDefinition.Read(StringToGuid(settingCondition.GUID));
                        if (serverDefinition != null)
                        {
                            groupId = serverDefinition.OwnerGroupId;
                        }
                        break;
                    case "node":
                    case "groupnode":
                    case "perfsum":
                    case "drilldown":
                        // These graph kinds leave the id as Guid.Empty.
                        break;
                    default:
                        // Any other graph kind stores the group id directly in GUID.
                        groupId = this.StringToGuid(settingCondition.GUID);
                        break;
                }
            }
            return groupId;
        }

        /// <summary>
        /// リソースプールの存在により、
        /// グラフ設定情報が削除対象かどうかを判定します。
        /// </summary>
        private bool IsDeleteByResourcePoolCheck(Dao.ResourcePoolCompound resourcePoolDao, GraphSetting settingItem)
        {
            // With a non-empty GUID, the entry is removed when the pool named by ResourcePoolId
            // (parsed, or Guid.Empty on failure) cannot be read.
            if (!string.IsNullOrEmpty(settingItem.SettingCondition.GUID))
            {
                ResourcePoolCompound resourcePool = resourcePoolDao.Read(this.StringToGuid(settingItem.SettingCondition.ResourcePoolId));
                return resourcePool == null;
            }
            // With an empty GUID, the entry is removed only when no resource pools exist at all.
            List<ResourcePoolCompound> resourcePoolCompoundList = new List<ResourcePoolCompound>(resourcePoolDao.Enumerate());
            if (resourcePoolCompoundList == null || resourcePoolCompoundList.Count == 0)
            {
                return true;
            }
            return false;
        }

        #endregion

    }
}
