namespace WebConsole.Business
{
    using Caltetix.SystemMonitor.Performance;
    using ZenvoNor.UniversalConnector;

    /// <summary>
    /// sysmon操作接口
    /// </summary>
    public interface ISysmonPfmManager
    {
        /// <summary>
        /// 登录Sysmon系统
        /// </summary>
        void LogOnSysmonPfm(string server, string account, string password, int port);
        /// <summary>
        /// 取数据
        /// </summary>
        /// <param name="querySpec"></param>
        /// <returns></returns>
        PerformanceDataSeries[] GetDataFromSysmonPfm(QuerySpec[] querySpec);

        /// <summary>
        /// 按检索条件检索graph详细信息的集合
        /// </summary>
        /// <returns>graph详细信息的集合</returns>
        GraphSetting GetGraphSetting(SettingCondition[] settingConditionList);

        /// <summary>
        /// 保存graphsetting
        /// </summary>
        /// <param name="graphSettingList"></param>
        void SaveGraphSetting(GraphSetting[] graphSettingList);

        /// <summary>
        /// 按检索条件删除graphsetting
        /// </summary>
        /// <param name="settingConditionList"></param>
        void DeleteGraphSetting(SettingCondition[] settingConditionList);
    }
}
