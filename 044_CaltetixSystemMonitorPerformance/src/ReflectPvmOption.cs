using System;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
	/// PVMへの通報時、監視時間を分割する際に使用する
	/// </summary>
    [Serializable]
	public struct ReflectPvmOption
	{
		/// <summary>
		/// PVMへの通報時、監視時間を分割して通報するかを表すフラグ
		/// </summary>
		public bool Flag;
		/// <summary>
		/// PVMへの通報時、監視時間指定モードが分のとき分割時間
		/// </summary>
		public TimeSpan TimeSpan;
		/// <summary>
		/// PVMへの通報時、監視時間指定モードが分のとき分割開始時刻存在有無
		/// </summary>
		public bool StartTimeFlag;
		/// <summary>
		/// PVMへの通報時、監視時間指定モードが分のとき分割開始時刻
		/// </summary>
		public DateTime StartTime;
	}
}
