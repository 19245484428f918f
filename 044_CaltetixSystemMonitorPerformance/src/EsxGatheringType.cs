namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// Esxの取得種別を表します
	/// </summary>
	public enum EsxGatheringType
	{
		/// <summary>
		/// SSH or TELNET
		/// </summary>
		SSH_OR_TELNET,

		/// <summary>
		/// VI SDK 2.0
		/// </summary>
		VI_SDK_2_0,

		/// <summary>
		/// 指定しない
		/// </summary>
		UNKNOWN,
	}
}
