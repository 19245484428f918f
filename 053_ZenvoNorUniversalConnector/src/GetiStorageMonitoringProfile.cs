/*
 * Builds the iStorage monitoring profile from MonitoringProfileUtility helpers. It returns null
 * when iStorage monitoring is disabled or no profile is found. Otherwise it writes the sysmon
 * manager address and port into the profile's extended parameters under two fixed keys.
 */
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// iStorage監視設定情報を取得するデータコントラクトクラスです。
	/// </summary>
	internal class GetiStorageMonitoringProfile : OperationContract<MonitoringProfile>
	{
		private const string MANAGER_NAME = "SysmonPerfManagerName";
		private const string PORT_NO = "SysmonPerfPortNo";
		/// <summary>
		/// 使用する権限を返します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Admin; }
		}

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public GetiStorageMonitoringProfile()
		{
		}

		/// <summary>
		/// GetiStorageMonitoringProfile操作を実行します。
		/// </summary>
		protected override MonitoringProfile InvokeImpl()
		{
			// The enabled check runs first, so neither the profile nor the sysmon values are
			// fetched when monitoring is off.
			if (!MonitoringProfileUtility.IsEnableiStoragMonitoring()) {
				return null;
			}
			var sysmonSettingProfile = MonitoringProfileUtility.GetiStoragMonitoringProfile();
			// A missing profile is passed back as null without setting the two parameters.
			if (sysmonSettingProfile != null) {
				sysmonSettingProfile.ExtendedParameters[MANAGER_NAME] = MonitoringProfileUtility.GetiStoragMonitoringSysmonIP();
				sysmonSettingProfile.ExtendedParameters[PORT_NO] = MonitoringProfileUtility.GetiStoragMonitoringSysmonPort();
			}
			return sysmonSettingProfile;
		}
	}
}
