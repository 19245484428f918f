/*
 * For one server group, maps each pool assigned to it to that pool's estimated allocations. Each
 * pool has its summary data filled in through ResourcePoolUtility before it is added. All reads
 * share one Cmdb transaction. An unknown group id throws rather than returning an empty result.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.UniversalConnector;
using ResourcePoolCompoundDao = ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
	internal class EnumerateResourcePoolwithEstimated : OperationContract<Dictionary<ResourcePoolCompound, List<EstimatedAllocation>>>
	{
		private const string groupIdParamKey = "groupId";

		protected override UserAccountType Authority { get { return UserAccountType.User; } }

		public EnumerateResourcePoolwithEstimated(Guid groupId)
		{
			this.ParameterList[groupIdParamKey] = groupId;
		}

		protected override Dictionary<ResourcePoolCompound, List<EstimatedAllocation>> InvokeImpl()
		{
			Dictionary<ResourcePoolCompound, List<EstimatedAllocation>> results = new Dictionary<ResourcePoolCompound, List<EstimatedAllocation>>();
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				ResourcePoolCompoundDao daoRPC = session.GetDao<ResourcePoolCompoundDao>();
				ServerGroupDao daoGroup = session.GetDao<ServerGroupDao>();
				// The group id is read back from ParameterList, the only place the constructor
				// stores it.
				Guid groupId = (Guid)this.ParameterList[groupIdParamKey];
				ServerGroup group = daoGroup.Read(groupId);
				if (group == null)
				{
					throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageGroupNotFound));
				}
				foreach (ResourcePoolCompound rpc in daoRPC.EnumerateAssigned(group))
				{
					// This fills in summary values on the rpc object itself, so the dictionary
					// keys carry those summaries.
					ResourcePoolUtility.RetrieveResourcePoolSummary(session, rpc);
					List<EstimatedAllocation> allocations = new List<EstimatedAllocation>(daoRPC.EnumerateEstimatedAllocation(rpc));
					// Dictionary.Add throws ArgumentException if the same key is produced twice,
					// so this assumes EnumerateAssigned yields each pool once.
					results.Add(rpc, allocations);
				}
			}
			return results;
		}
	}
}
