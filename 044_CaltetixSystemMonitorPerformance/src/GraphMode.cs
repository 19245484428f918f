namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// グラフの表示モードを表します
	/// </summary>
	public enum GraphMode
	{
        /// <summary>
        /// 履歴
        /// </summary>
		Historical,

        /// <summary>
        /// リアルタイム
        /// </summary>
		Realtime,
	}
}
