/*
 * Returns the monitoring setting names from MonitoringProfileUtility.EnumerateMonitoringNames
 * unchanged, as a string-to-int map, with no parameters and no transaction.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Operation that enumerates the all monitoring names.
	/// </summary>
	internal class EnumerateMonitoringSettingNames : OperationContract<Dictionary<string, int>>
	{
		
		protected override UserAccountType Authority
		{ get { return UserAccountType.Operators; } }

		/// <summary>
		/// Initializes a new instance of the EnumerateMonitoringSettingNames class.
		/// </summary>
		public EnumerateMonitoringSettingNames()
		{
		}
		
		/// <summary>
		///  Core processing of this operaiton.
		/// </summary>
		protected override Dictionary<string, int> InvokeImpl()
		{
			return MonitoringProfileUtility.EnumerateMonitoringNames();
		}
	}
}
