/*
 * Lists the profiles without a TargetId that the given target may use. These are every profile
 * whose pool type is not Tenant, plus Tenant pool profiles whose TenantId equals the tenant
 * resolved for the target.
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
	/// Operation for enumerate MonitoringProfile.
	/// </summary>
	internal class EnumerateAvailableMonitoringProfile : OperationContract<List<MonitoringProfile>>
	{
		protected override UserAccountType Authority
		{ get { return UserAccountType.Operators; } }
		/// <summary>
		/// Key under which the constructor stores the target Identifier in ParameterList, and from
		/// which InvokeImpl reads it back.
		/// </summary>
		private string KEY_TARGET = "targetId";
		private ElementType targetType;
		
		/// <summary>
		/// Initializes a new instance of the EnumerateAvailableMonitoringProfile class.
		/// </summary>
		public EnumerateAvailableMonitoringProfile(Guid targetId, ElementType targetType)
		{
			this.ParameterList[KEY_TARGET] = targetId;
			this.targetType = targetType;
		}
		
		/// <summary>
		///  Core processing of this operaiton.
		/// </summary>
		/// <returns>MonitoringProfile List</returns>
		protected override List<MonitoringProfile> InvokeImpl()
		{
			List<MonitoringProfile> list = new List<MonitoringProfile>();
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				// When no tenant is resolved, the result is null and every Tenant pool profile is
				// excluded. Example: tenant "T1" admits a Tenant profile with TenantId "T1" but
				// not one with "t1", since == compares ordinally.
				string tenantId = ProfileUtility.GetTenantIdByTargetId(tran, (Guid)ParameterList[KEY_TARGET], targetType);
				Dao.MonitoringProfile dao = tran.GetDao<Dao.MonitoringProfile>();
				foreach (MonitoringProfile profile in dao.Enumerate())
				{
					//Add profile the target can use.
					if (profile.TargetId == Guid.Empty)
					{
						//In case of common use,
						if (profile.ResourcePoolType != ResourcePoolType.Tenant || 
						    (tenantId != null && 
						     tenantId == profile.TenantId))
						{
							list.Add(profile);	
						}
					}
				}
			}
			return list;
		}
	}
}
