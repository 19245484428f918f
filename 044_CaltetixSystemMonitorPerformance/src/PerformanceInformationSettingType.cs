namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// Performanceの設定種別を表します
	/// </summary>
	public enum PerformanceInformationSettingType
	{
        /// <summary>
        /// 監視方式名
        /// </summary>
		Builtin,

        /// <summary>
        /// カスタム監視方式
        /// </summary>
		Custom,

        /// <summary>
        /// Another name of Builtin: the setting names a built-in performance index (043's PfmStateAdapter).
        /// </summary>
		PerformanceIndexName = Builtin,
	}
}
