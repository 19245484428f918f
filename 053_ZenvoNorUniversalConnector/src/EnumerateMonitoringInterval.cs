/*
 * Returns the interval map from MonitoringProfileUtility.EnumerateMonitoringInterval unchanged,
 * without parameters or a transaction.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Operation that enumerates the IntervalTime for monitoring.
	/// </summary>
	internal class EnumerateMonitoringInterval : OperationContract<Dictionary<string, int>>
	{
		
		protected override UserAccountType Authority
		{ get { return UserAccountType.Operators; } }

		/// <summary>
		///  Core processing of this operaiton.
		/// </summary>
		protected override Dictionary<string, int> InvokeImpl()
		{
			return MonitoringProfileUtility.EnumerateMonitoringInterval();
		}
	}
}
