namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// AP INDEXの種類を表現する
    /// </summary>
    public enum ListType
    {
        /// <summary>
        /// 管理サーバ
        /// </summary>
        ManagementServer = 1,

        /// <summary>
        /// サーバグループ
        /// </summary>
        ServerGroup,
 
        /// <summary>
        /// サーバ
        /// </summary>
        Server
    }
}
