namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// OSの種類を表します
	/// </summary>
	public enum OSType
	{
        /// <summary>
        /// Windows
        /// </summary>
		Windows = 0,

        /// <summary>
        /// Linux
        /// </summary>
		Linux = 1,

        /// <summary>
        /// ESX
        /// </summary>
		ESX = 2,
		
        /// <summary>
        /// Xen
        /// </summary>
		Xen = 3,

		/// <summary>
		/// HyperV
		/// </summary>
		HyperV = 4,

		/// <summary>
		/// "そのほか",
		/// </summary>
		Other = 10,
	}
}
