/*
 * Finds a resource pool by name and returns it, with summary data filled in, mapped to its
 * assigned group. If no pool matches, the dictionary is empty; otherwise it has exactly one entry.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.UniversalConnector;
using ResourcePoolCompoundDao = ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound;

namespace ZenvoNor.UniversalConnector
{
	internal class GetResourcePoolByName : OperationContract<Dictionary<ResourcePoolCompound, ServerGroup>>
	{
		private const string resourcePoolNameParamKey = "resourcepoolName";

		protected override UserAccountType Authority { get { return UserAccountType.User; } }

		public GetResourcePoolByName(string resourcePoolName)
		{
			this.ParameterList[resourcePoolNameParamKey] = resourcePoolName;
		}

		protected override Dictionary<ResourcePoolCompound, ServerGroup> InvokeImpl()
		{
			string resourcePoolName = (string)this.ParameterList[resourcePoolNameParamKey];

			Dictionary<ResourcePoolCompound, ServerGroup> results = new Dictionary<ResourcePoolCompound, ServerGroup>();
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				ResourcePoolCompoundDao daoRPC = session.GetDao<ResourcePoolCompoundDao>();

				// Every pool is read and compared in turn, since the lookup is done in memory
				// rather than by a name query.
				foreach (ResourcePoolCompound rpc in daoRPC.Enumerate())
				{
					// Names are compared case-insensitively under the current culture, so "Pool1"
					// and "POOL1" match.
					if (string.Equals(rpc.Name, resourcePoolName, StringComparison.CurrentCultureIgnoreCase))
					{
						ResourcePoolUtility.RetrieveResourcePoolSummary(session, rpc);
						results[rpc] = ResourcePoolUtility.GetAssignedGroup(session, rpc);
						// The scan stops at the first match, so at most one pool is returned even
						// if several names compare equal.
						break;
					}
				}
			}
			return results;
		}
	}
}
