/*
 * Carries one performance-data request from PfmStateAdapter to a thread-pool worker and back. The
 * MonitorType picks which of PvmPath, PerfInfo or Method labels the results. The worker calls
 * SysmonServer with the PfmDataGetInfo settings, fills Data and then sets Event.
 */
using System;
using System.Collections;
using System.Threading;

/*
 * [Caltetix.SystemMonitor.Performance.APIGetPerfDataInfo]
 * 
 **/

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// 各実際ノード対する抽象クラス
    /// </summary>
    internal class APIGetPerfDataInfo
    {
        /// <summary>
        /// SysmonServerManagerを保持する
        /// </summary>
        public SysmonServerProxy SysmonServer;

        /// <summary>
        /// 保持の要求がクラスのURIである配列
        /// </summary>
        public string[] PvmPath;

        /// <summary>
        /// 保持の要求がクラスのURIである配列
        /// </summary>
        public string[] PerfInfo;

        /// <summary>
        /// 保持の要求がクラスのURIである配列
        /// </summary>
        public StatisticalMode[] Method;

        /// <summary>
        /// getdataのパラメーターを保持
        /// </summary>
        public PerfDataGetInfo PfmDataGetInfo;

        /// <summary>
        /// データー
        /// </summary>
        public PerformanceDataSeries[] Data;

        /// <summary>
        /// 類型
        /// </summary>
        public MonitorType Type;

        /// <summary>
        /// event
        /// </summary>
        public ManualResetEvent Event;

        /// <summary>
        /// APIGetDataInfoのコンストラクタ関数
        /// </summary>
        public APIGetPerfDataInfo(string[] parameters, PerfDataGetInfo pfmDataGetInfo, SysmonServerProxy sysmonServer, ManualResetEvent resetEvent, MonitorType type)
        {
            Type = type;
            // Any type other than Performance or Node, including Method, discards parameters and
            // leaves both label arrays null.
            switch (Type)
            {
                case MonitorType.Performance:
                    PerfInfo = parameters;
                    break;
                case MonitorType.Node:
                    PvmPath = parameters;
                    break;
            }

            SetField(pfmDataGetInfo, sysmonServer, resetEvent);
        }

        /// <summary>
        /// APIGetDataInfoのコンストラクタ関数
        /// </summary>
        public APIGetPerfDataInfo(StatisticalMode[] meds, PerfDataGetInfo pfmDataGetInfo, SysmonServerProxy sysmonServer, ManualResetEvent resetEvent)
        {
            // Here only Method is set, so the worker sizes and labels its result series by the
            // statistical modes.
            Method = meds;
            Type = MonitorType.Method;
            SetField(pfmDataGetInfo, sysmonServer, resetEvent);
        }

        /// <summary>
        /// Both constructors share this, so every request carries its query settings, the server
        /// proxy and the event the worker sets.
        /// </summary>
        private void SetField(PerfDataGetInfo pfmDataGetInfo, SysmonServerProxy sysmonServer, ManualResetEvent resetEvent)
        {
            PfmDataGetInfo = pfmDataGetInfo;
            SysmonServer = sysmonServer;
            Event = resetEvent;
        }
    }

    /// <summary>
    /// GetPerfData fills Targets with one GraphTarget per indicator; the worker passes all four
    /// fields unchanged to the remote ChangeSetting call.
    /// </summary>
    public class PerfDataGetInfo
    {
        /// <summary>
        /// 集合現目標
        /// </summary>
        public ArrayList Targets;

        /// <summary>
        /// 開始時間
        /// </summary>
        public DateTime StartTime;

        /// <summary>
        /// 集合期間
        /// </summary>
        public TimeSpan Period;

        /// <summary>
        /// プロット距離
        /// </summary>
        public TimeSpan PlotSpan;
    }
}
