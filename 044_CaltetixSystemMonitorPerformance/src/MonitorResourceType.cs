namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// 資源の種類を表す
	/// </summary>
	public enum MonitorResourceType
	{
        /// <summary>
        /// ルートの資源
        /// </summary>
		Root = 0,

        /// <summary>
        /// サーバグループ
        /// </summary>
		ServerGroup = 1,

        /// <summary>
        /// サーバ
        /// </summary>
		Server = 2,

        /// <summary>
        /// ディスクアレー
        /// </summary>
		DiskArray = 3,

        /// <summary>
        /// ディスクボリューム
        /// </summary>
		DiskVolume = 4,

        /// <summary>
        /// リソースプールグループ
        /// </summary>
		ResourcePoolGroup = 5,

        /// <summary>
        /// リソースプール
        /// </summary>
		ResourcePool = 6,
	}
}
