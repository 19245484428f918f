/*
 * Maps every allocated or recognized iStorage disk array to the single iStorage monitoring
 * profile. This happens only when iStorage monitoring is enabled and the requested manager list
 * contains the configured sysmon address; otherwise the map comes back empty.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;


namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Operation that enumerates the DiskArray to be monitored.
	/// </summary>
	internal class EnumerateMonitoringDiskArray : OperationContract<Dictionary<DiskArray, MonitoringProfile>>
	{
		private const string KEY_MANAGER = "SysmonPerfManagerName";
		private List<string> managerNameList;
		
		protected override UserAccountType Authority
		{ get { return UserAccountType.Operators; } }
		
		/// <summary>
		/// Initializes a new instance of the EnumerateMonitoringDiskArray class.
		/// </summary>
		/// <param name="managerNameList">List of Manager Ip.</param>
		public EnumerateMonitoringDiskArray(List<string> managerNameList)
		{
			this.managerNameList = managerNameList;
			this.ParameterList[KEY_MANAGER] = managerNameList;
		}
		
		/// <summary>
		///  Core processing of this operaiton.
		/// </summary>
		/// <returns>List of DiskArray.</returns>
		protected override Dictionary<DiskArray, MonitoringProfile> InvokeImpl()
		{
			var returnData = new Dictionary<DiskArray, MonitoringProfile>();
			
			// disable?
			if (!MonitoringProfileUtility.IsEnableiStoragMonitoring())
			{
				return returnData;
			}
			
			// reqested manager is iManager?
			if (!this.managerNameList.Contains(MonitoringProfileUtility.GetiStoragMonitoringSysmonIP()))
			{
				return returnData;
			}
			
			// Create default profile.
			var defaultProfile = MonitoringProfileUtility.GetiStoragMonitoringProfile();
			
			
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				var diskArrayDao = tran.GetDao<Dao.DiskArray>();
				foreach (var diskArray in diskArrayDao.Enumerate(null, ManufacturerId.ManufacturerIdIStorage, ManagedStatus.AllocatedOrRecognized))
				{
					// Dictionary.Add throws ArgumentException if the same DiskArray key is yielded
					// twice.
					returnData.Add(diskArray, defaultProfile);
				}
			}
			return returnData;
		}
	}
}
