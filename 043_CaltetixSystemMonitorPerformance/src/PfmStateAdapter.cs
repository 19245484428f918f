/*
 * Fetches indicator lists and time series from remote monitoring servers by queuing each request
 * on the thread pool and blocking the caller on a ManualResetEvent for the configured number of
 * minutes. Init must run first to supply the cache and the resource adapter. GetPerformanceData
 * validates each QuerySpec, refreshes the server's path mapping through ResourceAdapter, builds an
 * APIGetPerfDataInfo and waits in ThreadInvoke. The worker GetData drives the remote state
 * manager, turns the returned arrays into PerformanceDataSeries and sets the event. Workers hand
 * failures back through exceptionList, and abandonedWork, guarded by the same lock, marks requests
 * the caller stopped waiting for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using System.Text;
using System.Threading;

/*
 * [Caltetix.SystemMonitor.Performance.PfmStateAdapter]
 * 
 **/


namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// システムの性能データを取得するクラスです。
    /// </summary>
    public class PfmStateAdapter
    {
        /// <summary>
        /// 情報のキャッシュのためのクラスを保持する
        /// </summary>
        CacheManager cache;

        /// <summary>
        /// 情報リソースのためのクラスを保持する
        /// </summary>
        ResourceAdapter resourceAdapter;

        /// <summary>
        /// スレッド内の例外を保持する
        /// </summary>
        ArrayList exceptionList = new ArrayList();

        /// <summary>
        /// タイムアウト後もまだ動作しているワーカーを保持する（exceptionListのロックで保護）
        /// </summary>
        ArrayList abandonedWork = new ArrayList();

        /// <summary>
        /// 露出させるメソッドを初期化する
        /// </summary>
        public void Init(CacheManager apiResource,ResourceAdapter resourceAdapter)
        {
            // Every public method dereferences cache, so calling them before Init ends in a
            // NullReferenceException.
            cache = apiResource;
            this.resourceAdapter = resourceAdapter;
        }

        /// <summary>
        /// 例外を追加する
        /// </summary>
        /// <param name="ex">入力された例外をaddする</param>
        private void AddExceptions(Exception ex)
        {
            // Workers call this from pool threads, so the add takes the list's lock, the same lock
            // ThreadInvoke uses when it clears and reads the list.
            lock (exceptionList)
            {
                exceptionList.Add(ex);

            }
        }

        /// <summary>
        /// QuerySpecのチェック
        /// </summary>
        /// <param name="spec"></param>
        private void CheckQuerySpec(QuerySpec spec)
        {
            //ArgumentNullException
            if (spec.PVMNodePaths == null || spec.PVMNodePaths.Length == 0)
            {
                throw new ArgumentNullException(RmpfmAPI.ErrNullFullPath);
            }
            // Leading and trailing backslashes are stripped in place, which changes the caller's
            // array; a path written \srv\node\ becomes srv\node.
            for (int i = 0; i < spec.PVMNodePaths.Length; i++)
            {
                spec.PVMNodePaths[i] = spec.PVMNodePaths[i].Trim(new Char[] { '\\' });
            }
            if (spec.Indicators == null || spec.Indicators.Length == 0)
            {
                throw new ArgumentNullException(RmpfmAPI.ErrNullPerInfo);
            }
            if (spec.Statistics == null || spec.Statistics.Length == 0)
            {
                throw new ArgumentNullException(RmpfmAPI.ErrNullStatistic);
            }

            RmTime.CheckDateTime(spec.StartTime,RmpfmAPI.ErrWrongDisplayStartTime);
            RmTime.CheckTimeSpan(spec.Period,RmpfmAPI.ErrWrongDisplaySpan);
            // Rejects a period that would carry StartTime plus Period to or past
            // DateTime.MaxValue. The check subtracts instead of adding, so the test itself cannot
            // overflow.
            if (spec.Period >= DateTime.MaxValue - spec.StartTime){
                throw new ArgumentOutOfRangeException(RmpfmAPI.ErrWrongDisplaySpan);
            }
            RmTime.CheckTimeSpan(spec.Interval,RmpfmAPI.ErrWrongPlotSpan);
            // An interval equal to the period passes; only a larger one is rejected, for example a
            // 10-minute interval over a 5-minute period.
            if (spec.Interval > spec.Period){
                throw new ArgumentOutOfRangeException(RmpfmAPI.ErrIntervalLargeThanPeriod);
            }

        }

        /// <summary>
        /// 入力されたサービス名に対する使用可能な性能取得情報を取得する
        /// </summary>
        /// <param name>オンラインしたサービス名</param>
        public PerformanceIndicator[] EnumeratePerformanceIndicator(string server)
        {
            //サーバーを取得する
            SysmonServerProxy serverInstance = cache.SysmonServersManager.GetServer(server);

            // A server name the servers manager does not know is reported as a connection error
            // that carries the name.
            if (serverInstance == null)
            {
                string ErrMsg = string.Format(RmpfmAPI.ErrHaveNotConnect, server);
                throw new APIConnectionException(ErrMsg);
            }
            return GetPerfInfoDatas(serverInstance);
        }

        /// <summary>
        /// 入力された１つのサービスに対する使用可能な性能取得情報を取得する
        /// </summary>
        private PerformanceIndicator[] GetPerfInfoDatas(SysmonServerProxy manager)
        {
            PerformanceIndicator[] perfInfos;
            // The lock on this makes indicator requests and GetPerfData calls on the same adapter
            // run one at a time.
            lock (this)
            {
                //イベントの定義
                ManualResetEvent manualEvent = new ManualResetEvent(false);
                ManualResetEvent[] manualEvents = new ManualResetEvent[1] { manualEvent };
                APIGetPerfInfo apiGetPerfInfo = new APIGetPerfInfo(manager, manualEvent);
                ThreadPool.QueueUserWorkItem(new WaitCallback(GetPerfInfoData), apiGetPerfInfo);

                // TimeOut is configured in minutes and converted to milliseconds; a TimeOut of 3
                // waits 3 × 60000 = 180000 ms for the worker.
                if (!WaitHandle.WaitAll(manualEvents, cache.Configure.TimeOut * APIConst.OneMinute, true))
                {
                    APILogger.Info.WriteLine("Time out occurs when getting data");
                    throw new TimeoutException(RmpfmAPI.ErrGetDataTimeout);
                }
                else
                {
                    // Only the first recorded error is rethrown. Clearing the list drops any
                    // others so they do not surface on a later call.
                    if (exceptionList.Count > 0)
                    {
                        Exception ex = (Exception)this.exceptionList[0];
                        this.exceptionList.Clear();
                        throw ex;
                    }
                    // PerfInfos stays null when the server returned no information list, so
                    // callers can receive null rather than an empty array.
                    perfInfos = apiGetPerfInfo.PerfInfos;
                }
            }
            return perfInfos;
        }

        /// <summary>
        /// サーバーの性能連続値を取得する
        /// </summary>
        /// <param name>使用可能リソースの情報の出力配列</param>
        public PerformanceDataSeries[] GetPerformanceData(QuerySpec[] specs)
        {
            // Each spec is handled on its own: a failing spec is logged and skipped, and its
            // series are simply missing from the result.
            List<PerformanceDataSeries> result = new List<PerformanceDataSeries>();
            int errorCount = 0;
            Exception lastException = null;
            foreach (QuerySpec spec in specs)
            {
                try
                {
                    CheckQuerySpec(spec);
                    result.AddRange(GetPerfData(spec));
                }
                catch (Exception ex)
                {
                    // The node name for the log is read defensively because the failure may come
                    // from the very null or empty path array that CheckQuerySpec rejects.
                    string node = (spec != null && spec.PVMNodePaths != null && spec.PVMNodePaths.Length > 0) ? spec.PVMNodePaths[0] : string.Empty;
                    APILogger.Info.WriteLine("Fail to get performance data of node:" + node + " with error:" + ex.Message);
                    errorCount += 1;
                    lastException = ex;
                }
            }
            // The last error is rethrown only when every spec failed. Three specs with two
            // failures return the good spec's series, while three failures throw the third error.
            // An empty array returns an empty result.
            if (errorCount > 0 && errorCount == specs.Length)
            {
                throw lastException;
            }
            return result.ToArray();
        }

        /// <summary>
        /// サーバーの性能値を取得する
        /// </summary>
        /// <param name>使用可能リソースの情報の出力配列</param>
        public PerformanceDataSeries[] GetPerfData(QuerySpec spec)
        {
            PerformanceDataSeries[] dataSeries;
            lock (this)
            {
                // Only the first node path is used. Text up to the first colon is removed for the
                // server lookup, so p:srv\n becomes srv\n, while GetSysmonPath below still
                // receives the full path with its prefix.
                string fullPath = spec.PVMNodePaths[0];
                string[] ss = fullPath.Split(new char[] { ':' });
                if (ss.Length > 1)
                {
                    fullPath = fullPath.Substring(ss[0].Length + 1);
                }

                //サーバーを取得する
                SysmonServerProxy manager = cache.GetSysmonServer(fullPath);

                //使用可能リソースの情報を更新する
                resourceAdapter.UpdateResources(manager);
                // This translation runs after UpdateResources has reloaded this server's entries
                // in the resource table.
                string sysmonPath = cache.GetSysmonPath(spec.PVMNodePaths[0]);

                //イベントの定義
                ManualResetEvent manualEvent = new ManualResetEvent(false);
                // The spec's Interval becomes PlotSpan, which the worker passes to ChangeSetting
                // and copies into every returned series.
                PerfDataGetInfo pfmDataGetInfo = new PerfDataGetInfo();
                pfmDataGetInfo.StartTime = spec.StartTime;
                pfmDataGetInfo.Period = spec.Period;
                pfmDataGetInfo.PlotSpan = spec.Interval;

                pfmDataGetInfo.Targets = new ArrayList();
                // One target per indicator, all on the same translated path and all using only the
                // first statistic. The indicator order here is the order the worker uses to label
                // results.
                foreach (string pfm in spec.Indicators)
                {
                    GraphTarget target = new GraphTarget(sysmonPath, pfm, StatisticalModeConvertMethod.GetStatisticalMethod(spec.Statistics[0]), true, false, 1.0, new SaveData());
                    pfmDataGetInfo.Targets.Add(target);
                }

                // With Type set to Performance, the indicators label the series and also fix the
                // size of the worker's result array.
                APIGetPerfDataInfo apiGetDataInfo = new APIGetPerfDataInfo(spec.Indicators, pfmDataGetInfo, manager, manualEvent, MonitorType.Performance);

                // A timeout or a recorded worker error surfaces here as an exception, so the loop
                // below runs only after the worker has set Data.
                ThreadInvoke(new APIGetPerfDataInfo[] { apiGetDataInfo }, new ManualResetEvent[] { manualEvent });

                ArrayList list = new ArrayList();

                // The worker filled in only Indicator on each series, so the node path and the
                // first statistic are stamped on here from the spec.
                foreach (PerformanceDataSeries data in apiGetDataInfo.Data)
                {
                    data.PVMNodePath = spec.PVMNodePaths[0] ;
                    data.Statistic = spec.Statistics[0];
                    list.Add(data);
                }
                dataSeries = ((PerformanceDataSeries[])list.ToArray(typeof(PerformanceDataSeries)));
            }
            return dataSeries;
        }


        /// <summary>
        /// Clearing first drops errors left over from earlier calls, so only this batch's workers
        /// can be reported.
        /// </summary>
        private void ThreadInvoke(APIGetPerfDataInfo[] apiGetDataInfos, ManualResetEvent[] manualEvents)
        {
            lock (exceptionList)
            {
                exceptionList.Clear();
            }
            try
            {
                foreach (APIGetPerfDataInfo apiGetDataInfo in apiGetDataInfos)
                {
                    // A NotSupportedException from queuing is rethrown as
                    // ArgumentOutOfRangeException with its own message.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(GetData), apiGetDataInfo);
                }
            }
            catch (NotSupportedException)
            {
                throw new ArgumentOutOfRangeException(RmpfmAPI.ErrThreadPoolNotSupported);
            }

            // A timeout throws without stopping the worker, which may still finish and set Data
            // later; its exception is then not recorded.
            if (!WaitHandle.WaitAll(manualEvents, cache.Configure.TimeOut * APIConst.OneMinute, true))
            {
                lock (exceptionList)
                {
                    foreach (APIGetPerfDataInfo apiGetDataInfo in apiGetDataInfos)
                    {
                        // WaitOne(0) tests the event without blocking. Because the worker removes
                        // its mark and sets the event under this same lock, it has either finished
                        // already or will see the mark.
                        if (!apiGetDataInfo.Event.WaitOne(0, false))
                        {
                            abandonedWork.Add(apiGetDataInfo);
                        }
                    }
                    // Errors from workers that did finish in time are thrown away too, since the
                    // call ends in a timeout.
                    exceptionList.Clear();
                }
                APILogger.Info.WriteLine("Time out occurs when getting data");
                throw new TimeoutException(RmpfmAPI.ErrGetDataTimeout);
            }
            else
            {
                lock (exceptionList)
                {
                    // When several requests fail, only the first error is rethrown and the rest
                    // are cleared with it.
                    if (exceptionList.Count > 0)
                    {
                        Exception ex = (Exception)this.exceptionList[0];
                        exceptionList.Clear();
                        throw ex;
                    }
                }
            }

        }

        /// <summary>
        /// パスの中にサービスを見つける
        /// </summary>
        /// <param name="servers">サーバーの配列</param>
        /// <param name="name">サーバーの名前</param>
        private SysmonServerProxy FindService(SysmonServerProxy[] servers, string name)
        {
            // Returns the first proxy whose Server equals name, or null when none does, including
            // for an empty array.
            foreach (SysmonServerProxy server in servers)
            {
                if (server.Server.Equals(name))
                {
                    return server;
                }
            }
            return null;
        }

        /// <summary>
        /// ノードがあるサーバーを見つける
        /// </summary>
        /// <param name="pvmPath">pvm path</param>
        private Hashtable PickUpServerForService(string[] pvmPath)
        {
            //PVMのパスをSysmonのパスに変換する
            string[] sysmonPath = null;

            // The log line pairs each translated path with the input at the same index, so the two
            // arrays are treated as parallel.
            sysmonPath = cache.GetSysmonPaths(pvmPath);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < sysmonPath.Length; i++)
            {
                sb.Append(sysmonPath[i] + "->" + pvmPath[i]);
                if (i < sysmonPath.Length - 1)
                {
                    sb.Append(",");
                }
            }
            APILogger.Info.WriteLine("Sysmon path->PVM path: {0}", sb.ToString());

            //ノードがあるサービスを見つける
            Hashtable path = new Hashtable();
            // Paths are grouped by their owning server. A path whose lookup throws or returns null
            // is logged and left out, so the table can hold fewer paths than were passed in.
            for (int i = 0; i < pvmPath.Length; i++)
            {
                SysmonServerProxy manager = null;
                try
                {
                    manager = cache.GetSysmonServer(pvmPath[i]);
                }
                catch (Exception ex)
                {
                    APILogger.Info.WriteLine("SysmonServerProxy isn't finded. PvmPath:{0} Exception:{1}", pvmPath[i], ex.Message);
                    continue;
                }
                if (manager == null)
                {
                    APILogger.Info.WriteLine("SysmonServerProxy is null. PvmPath:{0}", pvmPath[i]);
                    continue;
                }

                // For example, paths a and b on server S1 and path c on S2 give two entries: S1
                // holding [a, b] and S2 holding [c], with the translated paths kept in the same
                // order.
                if (!path.Contains(manager.Server))
                {
                    ServicePathContainer container = new ServicePathContainer();
                    container.PvmPaths = new ArrayList();
                    container.SysmonPaths = new ArrayList();
                    container.PvmPaths.Add(pvmPath[i]);
                    container.SysmonPaths.Add(sysmonPath[i]);
                    path.Add(manager.Server, container);
                }
                else
                {
                    ServicePathContainer container = (ServicePathContainer)path[manager.Server];
                    container.PvmPaths.Add(pvmPath[i]);
                    container.SysmonPaths.Add(sysmonPath[i]);
                }
            }
            return path;
        }

        /// <summary>
        /// 指定期間の連続データを取得する
        /// </summary>
        /// <param name>各ノードの情報</param>
        private void GetData(Object stateInfo)
        {
            try
            {
                // Frees the named call-context slots on this pool thread before the remote calls.
                // A failure here is only logged and the work continues.
                System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot("action");
                System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot("Job");
            }
            catch (Exception ex)
            {
                APILogger.Error.WriteLine(ex, "GetData CallContext.FreeNamedDataSlot");
            }

            APIGetPerfDataInfo apiGetDataInfo = (APIGetPerfDataInfo)stateInfo;
            PerformanceStateManagerInterface stateManager = null;

            // The sponsor keeps the remote state manager's lease alive while the call runs. With a
            // TimeOut of 3 it renews every 2 minutes.
            ClientSponsor sponsor = new ClientSponsor();

            try
            {
                SysmonServerProxy manager = apiGetDataInfo.SysmonServer;

                stateManager = manager.GetStateManager();


                sponsor.RenewalTime = TimeSpan.FromMinutes(cache.Configure.TimeOut - 1);
                sponsor.Register((MarshalByRefObject)stateManager);

                PerfDataGetInfo pfmDataGetInfo = apiGetDataInfo.PfmDataGetInfo;
                ArrayList getTargets = pfmDataGetInfo.Targets;
                List<string> strGetTargets = new List<string>();
                List<string> strGetTargetTitles = new List<string>();
                List<string> strGetTargetStatMethods = new List<string>();
                foreach (GraphTarget target in getTargets)
                {
                    strGetTargets.Add(target.NodePath);
                    strGetTargetTitles.Add(target.PfmTitle);
                    strGetTargetStatMethods.Add(target.StatMethod.ToString());
                }
                APILogger.Info.WriteLine("path={0},perf={1},statistic={2},starttime={3},period={4},interval={5}",
                    string.Join(",", strGetTargets), string.Join(",", strGetTargetTitles), string.Join(",", strGetTargetStatMethods),
                    pfmDataGetInfo.StartTime, pfmDataGetInfo.Period, pfmDataGetInfo.PlotSpan);

                APILogger.Info.WriteTrace("PerformanceStateManagerInterface.ChangeSetting", true);
                // ChangeSetting has to come before GetData because it loads the targets and time
                // window. The loop below then reads allData by the same index as the targets.
                stateManager.ChangeSetting(getTargets, pfmDataGetInfo.StartTime, pfmDataGetInfo.Period, pfmDataGetInfo.PlotSpan, false);
                APILogger.Info.WriteTrace("PerformanceStateManagerInterface.ChangeSetting", false);

                APILogger.Info.WriteTrace("PerformanceStateManagerInterface.GetData", true);
                ArrayList allData = stateManager.GetData();
                APILogger.Info.WriteTrace("PerformanceStateManagerInterface.GetData", false);

                // The array is sized from the label array that matches Type, so series i pairs
                // label i with allData[i].
                PerformanceDataSeries[] data = GetReturnObject(apiGetDataInfo);
                for (int i = 0; i < data.Length; i++)
                {
                    PerformanceDataSeries series = new PerformanceDataSeries();
                    series.Interval = pfmDataGetInfo.PlotSpan;
                    series.Period = pfmDataGetInfo.Period;
                    series.StartTime = pfmDataGetInfo.StartTime;
                    // Only the label for the request's Type is filled in; for Performance requests
                    // GetPerfData adds the node path and statistic later.
                    switch (apiGetDataInfo.Type)
                    {
                        case MonitorType.Node:
                            series.PVMNodePath = apiGetDataInfo.PvmPath[i];
                            break;
                        case MonitorType.Performance:
                            series.Indicator = apiGetDataInfo.PerfInfo[i];
                            break;
                        case MonitorType.Method:
                            series.Statistic = apiGetDataInfo.Method[i];
                            break;
                    }
                    data[i] = series;

                    // A null entry and a null or empty Data array both produce an empty DataList,
                    // never a null one.
                    if (allData[i] != null)
                    {
                        Data[] get = (Data[])allData[i];
                        if (get == null || get.Length == 0)
                        {
                            series.DataList = new PerformanceData[0];
                            APILogger.Info.WriteLine("return data is null");
                        }
                        else
                        {
                            // Each sample's Time and Value are copied into a new PerformanceData
                            // in the order the server returned them.
                            PerformanceData[] datas = new PerformanceData[get.Length];
                            for (int j = 0; j < datas.Length; j++)
                            {
                                PerformanceData perf = new PerformanceData();
                                perf.Time = get[j].Time;
                                perf.Value = get[j].Value;
                                datas[j] = perf;
                            }
                            series.DataList = datas;
                        }
                    }
                    else
                    {
                        series.DataList = new PerformanceData[0];
                        APILogger.Info.WriteLine("return data is null");
                    }
                }
                // Data is assigned only after every series is built, so a failure partway through
                // leaves Data null and the error goes to exceptionList instead.
                apiGetDataInfo.Data = data;
            }
            catch (Exception ex)
            {
                APILogger.Error.WriteLine(ex, "PfmStateAdapter.GetData,Message:{0},Detail:{1}");
                lock (exceptionList)
                {
                    // The abandoned check and the add share one lock with ThreadInvoke's marking.
                    // AddExceptions takes the same lock again, which Monitor allows on the owning
                    // thread.
                    if (!abandonedWork.Contains(apiGetDataInfo))
                    {
                        AddExceptions(ex);
                    }
                }
            }
            finally
            {
                // The cleanup is wrapped so that a null stateManager, left when GetStateManager
                // threw, or a failing remote End cannot skip setting the event below.
                try
                {
                    stateManager.End();
                    sponsor.Unregister((MarshalByRefObject)stateManager);
                    sponsor.Close();
                }
                catch
                {
                }
                lock (exceptionList)
                {
                    // The event is set on success and on failure, so the waiter is released as
                    // soon as the worker ends. Removing the mark under the lock keeps
                    // ThreadInvoke's WaitOne(0) test consistent.
                    abandonedWork.Remove(apiGetDataInfo);
                    apiGetDataInfo.Event.Set();
                }
            }
        }

        private PerformanceDataSeries[] GetReturnObject(APIGetPerfDataInfo apiGetDataInfo)
        {
            PerformanceDataSeries[] data = null;
            // The length follows the label array for Type, and the default case sizes by PvmPath.
            switch (apiGetDataInfo.Type)
            {
                case MonitorType.Node:
                    data = new PerformanceDataSeries[apiGetDataInfo.PvmPath.Length];
                    break;
                case MonitorType.Performance:
                    data = new PerformanceDataSeries[apiGetDataInfo.PerfInfo.Length];
                    break;
                case MonitorType.Method:
                    data = new PerformanceDataSeries[apiGetDataInfo.Method.Length];
                    break;
                default:
                    data = new PerformanceDataSeries[apiGetDataInfo.PvmPath.Length];
                    break;
            }
            return data;
        }

        /// <summary>
        /// 使用可能リソースに関連する情報を取得する
        /// </summary>
        private void GetPerfInfoData(Object stateInfo)
        {
            try
            {
                System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot("action");
                System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot("Job");
            }
            catch (Exception ex)
            {
                APILogger.Error.WriteLine(ex, "GetPerfInfoData CallContext.FreeNamedDataSlot");
            }
            APIGetPerfInfo apiGetInfo = (APIGetPerfInfo)stateInfo;
            try
            {
                //Remote Objectから資源情報を取得する
                APILogger.Info.WriteTrace("RemoteServerServiceInterface.GetPerformanceSetting", true);
                // A failure anywhere in this remote read is reported as a disconnection of this
                // server. The original exception is only logged.
                PerformanceSettingInterface svrInterface = apiGetInfo.SysmonServer.GetPerformanceSetting();
                APILogger.Info.WriteTrace("RemoteServerServiceInterface.GetPerformanceSetting", false);

                PerformanceInformation[] perfInfo = svrInterface.PerformanceInformations;
                if (perfInfo != null)
                {
                    int infoCount = perfInfo.Length;
                    PerformanceIndicator[] perfInfos = new PerformanceIndicator[infoCount];
                    for (int i = 0; i < infoCount; i++)
                    {
                        perfInfos[i] = new PerformanceIndicator();
                        perfInfos[i].Title = perfInfo[i].Title;
                        // Only PerformanceIndexName entries carry an ID, taken from their first
                        // entity; every other type gets MetricId 0.
                        if (perfInfo[i].Type ==
                            PerformanceInformationSettingType.PerformanceIndexName)
                        {
                            BuiltinPerformanceInformation info =
                                (BuiltinPerformanceInformation)perfInfo[i].Entities[0];
                            perfInfos[i].MetricId = info.PerformanceIndexID;
                        }
                        else
                        {
                            perfInfos[i].MetricId = 0;
                        }
                    }
                    apiGetInfo.PerfInfos = perfInfos;
                }
            }
            catch (Exception ex)
            {
                APILogger.Error.WriteLine(ex, "PfmStateAdapter.GetPerfInfoData,Message:{0},Detail:{1}");
                string ErrMsg = string.Format(RmpfmAPI.ErrDisconnectService, apiGetInfo.SysmonServer.Server);
                AddExceptions(new APIConnectionException(ErrMsg));
            }
            finally
            {
                // Setting the event in finally releases GetPerfInfoDatas whether the read
                // succeeded or failed.
                if (apiGetInfo != null)
                    apiGetInfo.Event.Set();
            }
        }
    }
}
