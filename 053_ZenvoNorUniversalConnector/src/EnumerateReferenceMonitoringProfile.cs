/*
 * Returns every stored monitoring profile whose TargetId is Guid.Empty; ExportMonitoringProfile
 * serializes exactly this list. Unlike EnumerateAvailableMonitoringProfile, it applies no pool or
 * tenant filter.
 */
using System;
using System.Collections.Generic;
using ObjectModel = System.Collections.ObjectModel;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Operation for enumerate reference MonitoringProfile.
	/// </summary>
	internal class EnumerateReferenceMonitoringProfile : OperationContract<List<MonitoringProfile>>
	{
		protected override UserAccountType Authority
		{ get { return UserAccountType.Operators; } }
		
		/// <summary>
		///  Core processing of this operaiton.
		/// </summary>
		/// <returns>MonitoringProfile List</returns>
		protected override List<MonitoringProfile> InvokeImpl()
		{
			List<MonitoringProfile> list = new List<MonitoringProfile>();
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				Dao.MonitoringProfile dao = tran.GetDao<Dao.MonitoringProfile>();
				foreach (MonitoringProfile profile in dao.Enumerate())
				{
					// Profiles that have a TargetId, which CreateUpdateMonitoringProfile keeps in
					// step by name, are left out.
					if (profile.TargetId == Guid.Empty)
					{
						list.Add(profile);
					}
				}
			}
			return list;
		}
	}
}
