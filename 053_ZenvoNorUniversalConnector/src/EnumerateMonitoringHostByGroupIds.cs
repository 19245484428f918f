/*
 * Builds the MonitoringHost list for the given group Identifiers. Inside one transaction it loads
 * the monitoring IP map and all custom properties once. For each stored group, it takes the server
 * definition and profile pairs from the batch collector DAO. Pairs whose UsedFlag is set are
 * converted through MonitoringProfileUtility.CreateMonitoringHost, and every conversion shares the
 * preloaded maps.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using System.Net;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Operation that enumerates the Host to be monitored.
	/// </summary>
	internal class EnumerateMonitoringHostByGroupIds : OperationContract<List<MonitoringHost>>
	{
		private const string KEY_GROUPIDS = "groupIds";

		protected override UserAccountType Authority
		{ get { return UserAccountType.Operators; }}
		
		protected override bool UseEvent
		{ get { return true; }}
		
		/// <summary>
		/// Initializes a new instance of the EnumerateMonitoringHostByGroupIds class.
		/// </summary>
		/// <param name="groupIds">List of Group Id.</param>
		public EnumerateMonitoringHostByGroupIds(List<Guid> groupIds)
		{
			this.ParameterList[KEY_GROUPIDS] = groupIds;
		}
		
		/// <summary>
		///  Core processing of this operaiton.
		/// </summary>
		/// <returns>List of MonitoringHost.</returns>
		protected override List<MonitoringHost> InvokeImpl()
		{
			// The Identifier list is read back from ParameterList, where the constructor stored
			// it.
			List<Guid> ids = (List<Guid>)this.ParameterList[KEY_GROUPIDS];

			List<MonitoringHost> monitoringHosts = new List<MonitoringHost>();
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				var groupDao = tran.GetDao<Dao.ServerGroup>();
				var batchDao = tran.GetDao<Dao.BatchCollector>();
				// The IP map and properties are loaded once before the loop, so every host
				// creation reuses the same lookups instead of querying per host.
				Dictionary<Guid, IPAddress> ipMap = batchDao.GetDefinitionWithMonitoringIpAddress();
				Dictionary<Guid, Dictionary<string, string>> properties = MonitoringProfileUtility.GetAllCustomProperties(tran, this.EventData);

				foreach (Guid groupId in ids)
				{
					ServerGroup group = groupDao.Read(groupId);
					// Unknown group Identifiers are skipped. The result is not deduplicated across
					// groups, so a host returned for two groups is added twice.
					if (group == null)
					{
						continue;
					}
					
					foreach (KeyValuePair<ServerDefinition, MonitoringProfile> pair in batchDao.GetMonitoringHosts(group))
					{
						//Usable is true, then add.
						if (pair.Key.UsedFlag)
						{
							monitoringHosts.Add(MonitoringProfileUtility.CreateMonitoringHost(tran, pair.Key, pair.Value, ipMap, properties));
						}
					}
				}
			}
			return monitoringHosts;
		}
	}
}
