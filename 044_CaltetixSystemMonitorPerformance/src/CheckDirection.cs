namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// 監視違反方向を表します
	/// </summary>
	public enum CheckDirection
	{
        /// <summary>
        /// 上限
        /// </summary>
		Upper = 0,

        /// <summary>
        /// 下限
        /// </summary>
		Lower = 1,
	}
}
