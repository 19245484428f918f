/*
 * Item IDs passed to GetData, numbered from 1, with each later member taking the next value.
 */
namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// GetData関数の引数で指定する、取得するデータの項目を表すID値。
    /// </summary>
    public enum DataID
    {
        ServerName = 1,
        ServerGroupName,
        ManagementServerName,
        NodeID,
        NodeStatus,
        OS,
        IPAddress,
        ServerType,
        VMServerName,
        PerformanceData
    }
}
