/*
 * Item selectors passed to GetManagementServerList, numbered from 1.
 */
namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// GetManagementServerList関数の引数で指定する項目値。
    /// </summary>
    public enum ManagementServerDataItem
    {
        Name = 1,
        PerformanceData
    }
}
