/*
 * Lists the direct child pools of a parent pool, each paired with one server group chosen from the
 * groups assigned to it. A missing parent throws. Each child's summary is filled in before it is
 * added. A child with no assigned group maps to null.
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
	internal class EnumerateSubResourcePool : OperationContract<Dictionary<ResourcePoolCompound, ServerGroup>>
	{
		/// <summary>
		/// The key string differs from the name used by CreateSubResourcePool, but each operation
		/// reads back only its own key.
		/// </summary>
		private const string parentIdParamKey = "parentIdKey";

		protected override UserAccountType Authority { get { return UserAccountType.User; } }

		public EnumerateSubResourcePool(Guid parentId)
		{
			this.ParameterList[parentIdParamKey] = parentId;
		}

		protected override Dictionary<ResourcePoolCompound, ServerGroup> InvokeImpl()
		{
			Dictionary<ResourcePoolCompound, ServerGroup> results = new Dictionary<ResourcePoolCompound, ServerGroup>();
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				ResourcePoolCompoundDao daoRPC = session.GetDao<ResourcePoolCompoundDao>();
				ServerGroupDao daoGroup = session.GetDao<ServerGroupDao>();
				Guid parentId = (Guid)this.ParameterList[parentIdParamKey];
				ResourcePoolCompound parent = daoRPC.Read(parentId);
				if (parent == null)
				{
					throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "ResourcePool"));
				}
				foreach (ResourcePoolCompound rpc in daoRPC.Enumerate(parent))
				{
					ServerGroup described = null;
					// The first assigned group is taken by default, and any group with subtype Sub
					// replaces it, so the last Sub wins. Example: groups A, B (Sub), C (Sub)
					// select C; groups A, D select A.
					foreach (ServerGroup sg in daoGroup.EnumerateAssigned(rpc))
					{
						if (described == null || sg.SubType == ServerGroupSubType.Sub)
						{
							described = sg;
						}
					}
					ResourcePoolUtility.RetrieveSubResourcePoolSummary(session, rpc);
					results.Add(rpc, described);
				}
			}
			return results;
		}
	}
}
