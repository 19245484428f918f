using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using System.Threading;

/*
 * [Caltetix.SystemMonitor.Performance]
 * 
 * rm_pfmAPI用のメソッド、構造および列挙体が入っています。
 * 
 **/



namespace Caltetix.SystemMonitor.Performance
{
#if DUPLICATE_PerformanceIndicator
    // duplicate of 060_ZenvoNorWebConnector/src/Caltetix/SystemMonitor/Performance/QuerySpec.cs
    /// <summary>
    /// API用の情報
    /// </summary>
    [CLSCompliant(true)]
    public class PerformanceIndicator
    {
        /// <summary>
        /// パフォーマンスタイトル
        /// </summary>
        private string title;

        /// <summary>
        /// パフォーマンスメトリックID
        /// </summary>
        private int metricId;

        /// <summary>
        /// パフォーマンスタイトル
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        /// <summary>
        /// パフォーマンスメトリックID
        /// </summary>
        public int MetricId
        {
            get
            {
                return metricId;
            }
            set
            {
                metricId = value;
            }
        }
    }
#endif

    /// <summary>
    /// 資源情報のアダプタークラス
    /// </summary>
    public class ResourceAdapter
    {
        /// <summary>
        /// 情報のキャッシュのためのクラスを保持する
        /// </summary>
        CacheManager cache;

        /// <summary>
        /// スレッド内の例外を保持する
        /// </summary>
        ArrayList exceptionList = new ArrayList();

        /// <summary>
        /// 露出させるメソッドを初期化する
        /// </summary>
        public void Init(CacheManager apiResource)
        {
            cache = apiResource;
        }

        /// <summary>
        /// マッピングを追加する
        /// </summary>
        /// <param name="newMap">新たにaddするkey。値はhashtable</param>
        private void AddMapping(IDictionary newMap, IDictionary pvmToPfmPathMap)
        {
            foreach (string key in newMap.Keys)
            {
                // The first entry for a key wins, and later duplicates are ignored.
                if (!pvmToPfmPathMap.Contains(key))
                {
                    pvmToPfmPathMap.Add(key, newMap[key]);
                }
            }
        }

        /// <summary>
        /// サーバーから使用可能資源のマッピング情報を取得する
        /// </summary>
        /// <param name="ApiInfo">APIパフォーマンス情報</param>
        private void GetMappingFromServer(Object ApiInfo)
        {
            try
            {
                System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot("action");
                System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot("Job");
            }
            catch (Exception ex)
            {
                APILogger.Error.WriteLine(ex, "GetMappingFromServer CallContext.FreeNamedDataSlot");
            }

            APIGetResourceInfo getResourceInfo = (APIGetResourceInfo)ApiInfo;
            // An empty map is set before the remote call, so when it fails the rewrite loop below
            // runs on nothing.
            getResourceInfo.map = new Hashtable();
            try
            {
                try
                {
                    //サーバーからマッピングを取得する
                    APILogger.Info.WriteTrace("ResourceManagerInterface.GetPvmToPfmPathMapping", true);
                    getResourceInfo.map = getResourceInfo.manager.GetResource().GetPvmToPfmPathMapping(true);
                    APILogger.Info.WriteTrace("ResourceManagerInterface.GetPvmToPfmPathMapping", false);
                }
                catch (Exception ex)
                {
                    APILogger.Info.WriteLine("fail to call remote method with error:" +ex.Message);
                    string ErrMsg = string.Format(RmpfmAPI.ErrDisconnectService, getResourceInfo.manager.Server);
                    // The error is recorded but processing continues, so the finally block still
                    // sets the event.
                    AddExceptions(new APIConnectionException(ErrMsg));
                }

                //ローカルパスである'root='を実際のサーバー名に取り替える
                IDictionary newMap = new Hashtable();

                foreach (string key in getResourceInfo.map.Keys)
                {
                    //'root='を除く
                    string value = (string)getResourceInfo.map[key];
                    // The first four characters, the length of "Root", are dropped and replaced by
                    // the server name; "Root\\a" on server S becomes "S\\a".
                    value = value.Substring("Root".Length);

                    //'root='を実際のサーバー名に取り替える
                    value = getResourceInfo.manager.Server + value;

                    string[] ss = key.Split(new char[] { ':' });

                    // Keys without a colon are dropped from the rewritten map.
                    if (ss.Length > 1)
                    {
                        string serverName = ss[0];
                        string newKey = key.Substring(serverName.Length + 1);
                        // A key "p:\\x" on server S becomes "p:S\\x", which puts the server name
                        // into the path after the prefix.
                        newKey = serverName + ":" + getResourceInfo.manager.Server + "\\" + newKey.TrimStart(new Char[] { '\\' });
                        //実際のサーバー名から取得したパスが既存の実際のノードと衝突しない場合
                        if (!newMap.Contains(newKey))
                        {
                            //取得したパスを実際のサーバーから取得したパスで行く
                            newMap.Add(newKey, value);
                        }
                    }
                }
                getResourceInfo.map = newMap;
            }
            finally
            {
                if (getResourceInfo != null)
                    //イベントを開く
                    getResourceInfo.manualEvent.Set();
            }
        }

        /// <summary>
        /// パスリストの更新情報
        /// </summary>
        /// <param name>サーバー名</param>
        public void UpdateResources(SysmonServerProxy manager)
        {
            lock (this)
            {
                //イベントを新規する
                ManualResetEvent manualEvent = new ManualResetEvent(false);
                APIGetResourceInfo apiGetResourceInfo = new APIGetResourceInfo(manager, manualEvent);

                ManualResetEvent[] manualEvents = new ManualResetEvent[1] { manualEvent };

                lock (exceptionList)
                {
                    exceptionList.Clear();
                }

                ThreadPool.QueueUserWorkItem(new WaitCallback(GetMappingFromServer), apiGetResourceInfo);

                if (!WaitHandle.WaitAll(manualEvents, cache.Configure.TimeOut * APIConst.OneMinute, true))
                {
                    APILogger.Info.WriteLine("Time out occurs when getting resources");
                    throw new TimeoutException(RmpfmAPI.ErrGetDataTimeout);
                }
                else
                {
                    if (exceptionList.Count > 0)
                    {
                        // Only APIConnectionException is ever recorded here, so the cast holds.
                        APIConnectionException ex = (APIConnectionException)exceptionList[0];
                        exceptionList.Clear();
                        throw ex;
                    }
                    else
                    {

                        //リソース表を更新する
                        cache.ResContract.Clear(manager.Server);
                        // Entries for this server are cleared before the fresh mapping is added,
                        // so paths that were removed on the server do not remain.
                        cache.ResContract.AddResources(apiGetResourceInfo.map);
                        apiGetResourceInfo.map.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// スレッド内の例外を外部へ教える
        /// </summary>
        /// <param name>スレッド中に捕獲されたexceptionを伝搬する</param>
        private void AddExceptions(Exception ex)
        {
            lock (exceptionList)
            {
                exceptionList.Add(ex);
            }
        }

    }

    /// <summary>
    /// APIGetResourceInfo種類。これはAPIGetInfoと同じです。
    /// </summary>
    public class APIGetResourceInfo
    {
        /// <summary>
        /// SysmonSeverManagerを保持する
        /// </summary>
        public SysmonServerProxy manager;

        /// <summary>
        /// 戻り値であるマップを保持する
        /// </summary>
        public IDictionary map;

        /// <summary>
        /// スレッドの状態
        /// </summary>
        public ManualResetEvent manualEvent;
       
        /// <summary>
        /// システムリソースからパスを取得するためのコンストラクタ関数
        /// </summary>
        public APIGetResourceInfo(SysmonServerProxy manager, ManualResetEvent manualEvent)
        {
            this.manager = manager;
            this.manualEvent = manualEvent;
        }
    }
}
