namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// アクセスプロトコルを表します。
	/// </summary>
	public enum AccessProtocol
	{
        /// <summary>
        /// SSH1
        /// </summary>
		SSH1 = 0x01,

        /// <summary>
        /// SSH2
        /// </summary>
		SSH2 = 0x02,
	}
}
