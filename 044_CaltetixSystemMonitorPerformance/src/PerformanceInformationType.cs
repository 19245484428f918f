namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// パフォーマンス情報の種類を表す列挙型
	/// </summary>
	public enum PerformanceInformationType
	{
		/// <summary>WindowsPerformanceCounter</summary>
		WindowsPerformanceCounter,
		/// <summary>HyperVPerformanceCounter</summary>
		HyperVPerformanceCounter,
		/// <summary>Linux、Ｘｅｎ上のパフォーマンス情報</summary>
		LinuxPerformanceInformation,
		/// <summary>システムプロビジョニング・パフォーマンス・カウンター</summary>
		SystemProvisioningPerformanceCounter
	}
}
