using System.Threading;

/*
 * [Caltetix.SystemMonitor.Performance.APIGetPerfInfo]
 * 
 * 各システムから性能取得情報を取得するクラス。
 * 
 **/


namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// ノードの使用可能な性能情報を取得するクラス
    /// </summary>
    public class APIGetPerfInfo
    {
        /// <summary>
        /// SysmonServerManagerを保持する
        /// </summary>
        public SysmonServerProxy SysmonServer;
        
        /// <summary>
        /// イベントを保持する
        /// </summary>
        public ManualResetEvent Event;

        /// <summary>
        /// 外部に公開配列 
        /// </summary>
        public PerformanceIndicator[] PerfInfos;

        /// <summary>
        /// 使用可能な性能情報を取得するクラスのコンストラクタ
        /// </summary>
        public APIGetPerfInfo(SysmonServerProxy sysmonServer, ManualResetEvent resetEvent)
        {
            // PerfInfos is filled in by the worker thread and read only after Event is set.
            SysmonServer = sysmonServer;
            Event = resetEvent;
        }
    }
}
