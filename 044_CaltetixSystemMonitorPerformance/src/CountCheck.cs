namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// カウント条件を表します
	/// </summary>
	public enum CountCheck
	{
        /// <summary>
        /// カウント条件を満たさない
        /// </summary>
		NoCount = 0,

        /// <summary>
        /// カウント条件を満たす
        /// </summary>
		Count = 1,
	}
}
