namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// 性能情報のステータスを表します
	/// </summary>
	public enum PfmInfStatus
	{
		/// <summary>
		/// 正常
		/// </summary>
		Normal = 0,

		/// <summary>
		/// リソースに使われている配下リソースの一部がErrorになっている
		/// </summary>
		PartError = 1,

		/// <summary>
		/// リソースエラー
		/// </summary>
		Error = 2,
	}
}
