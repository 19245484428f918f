/*
 * Maps monitoring-model server groups to their monitoring profile for the requested managers. For
 * each group, the profile read for it must carry a non-empty SysmonPerfManagerName that matches
 * one requested name, ignoring case. Each matching group gets its full path stored under
 * "fullpath" in its ExtendedParameters. It maps to its profile, or to null when that profile is
 * disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;


namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Operation that enumerates group.
	/// </summary>
	internal class EnumerateMonitoringGroup : OperationContract<Dictionary<ServerGroup, MonitoringProfile>>
	{
		private const string managerNameKey = "SysmonPerfManagerName";
		private List<string> managerNameList;
		
		protected override UserAccountType Authority
		{ get { return UserAccountType.Operators; } }
		

		
		/// <summary>
		/// Initializes a new instance of the EnumerateMonitoringGroup class.
		/// </summary>
		/// <param name="managerNameList">List of manager names.</param>
		public EnumerateMonitoringGroup(List<string> managerNameList)
		{
			this.managerNameList = managerNameList;
			this.ParameterList[managerNameKey] = managerNameList;
		}
		/// <summary>
		///  Core processing of this operaiton.
		/// </summary>
		/// <returns>List of ServerGroup.</returns>
		protected override Dictionary<ServerGroup, MonitoringProfile> InvokeImpl()
		{
			Dictionary<ServerGroup, MonitoringProfile> collection = new Dictionary<ServerGroup, MonitoringProfile>();
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				Dao.MonitoringProfile profileDao = tran.GetDao<Dao.MonitoringProfile>();
				Dao.ServerGroup groupDao = tran.GetDao<Dao.ServerGroup>();
				foreach (ServerGroup group in groupDao.EnumerateMonitoringModel())
				{
                    MonitoringProfile profile = profileDao.Read(group);
                    // Groups without a profile, or whose profile has no manager name, are left
                    // out. Example: a profile naming "mgr01" matches a requested "MGR01" because
                    // the comparer is OrdinalIgnoreCase.
                    if (profile != null &&
                        profile.ExtendedParameters != null &&
                        profile.ExtendedParameters.ContainsKey(managerNameKey) &&
                        !String.IsNullOrEmpty(profile.ExtendedParameters[managerNameKey]) &&
                        this.managerNameList.Contains(profile.ExtendedParameters[managerNameKey].ToUpper(), StringComparer.OrdinalIgnoreCase))
                    {
                        string fullpath = String.Empty;
                        // An iSCSI boot group reports the full path of its parent group instead of
                        // its own.
                        if (group.SubType == ServerGroupSubType.IscsiBootGroup)
                        {
                            ServerGroup group2 = groupDao.Read(group.ParentGroupId);
                            fullpath = groupDao.GetFullPath(group2);
                        }
                        else
                            fullpath = groupDao.GetFullPath(group);
                        
                        // The path reaches the caller inside the group object's own
                        // ExtendedParameters rather than as a separate value.
                        group.ExtendedParameters.Add("fullpath", fullpath);
                        
                        // profile disable : profile = null
                        if (!profile.Enabled)
                            profile = null;
                        
                        collection.Add(group, profile);
                    }
				}
			}
		    return collection;
		}
	}
}
