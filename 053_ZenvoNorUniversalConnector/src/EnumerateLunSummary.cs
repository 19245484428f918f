/*
 * Lists LUN summaries for an id that is tried first as a server group and then as a resource pool.
 * A group of type Resource reports the LUNs of the pool found by GetResourceCapacity. A group of
 * type Group combines the LUNs of every pool assigned to it. A group of any other type, or an
 * unknown id, returns an empty list.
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
	/// <summary>
	/// オペレーションコントラクト(リソースプールに属する記憶域群情報列挙API)
	/// </summary>
	internal class EnumerateLunSummary : OperationContract<List<LunSummary>>
	{
		private const string targetIdKey = "targetId";
		protected override UserAccountType Authority { get { return UserAccountType.User; } }

		private Guid targetId = Guid.Empty;

		public EnumerateLunSummary(Guid targetId)
		{
			/// リソースプール情報、サーバグループ情報のID
			this.ParameterList[targetIdKey] = targetId;
		}

		protected override List<LunSummary> InvokeImpl()
		{
			// The id is taken back from ParameterList here; the constructor does not set the
			// field.
			targetId = (Guid)ParameterList[targetIdKey];

			List<LunSummary> all = new List<LunSummary>();
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				ResourcePoolCompoundDao daoResourcePool = session.GetDao<ResourcePoolCompoundDao>();
				ServerGroupDao daoGroup = session.GetDao<ServerGroupDao>();

				ServerGroup group = null;

				if ((group = daoGroup.Read(targetId)) != null)
				{
					if (group.Type == ServerGroupType.Resource)
					{
						// A Resource group without a capacity pool returns early with an empty
						// list.
						ResourcePoolCompound rpc = daoResourcePool.GetResourceCapacity(group);
						if (rpc == null)
						{
							return all;
						}
						all.AddRange(daoResourcePool.EnumerateLunSummary(rpc.Identifier));
					}
					else if (group.Type == ServerGroupType.Group)
					{
						// Summaries from the assigned pools are added back to back, with no
						// merging, so a LUN listed under two pools appears twice.
						foreach (ResourcePoolCompound rpc in daoResourcePool.EnumerateAssigned(group))
						{
							all.AddRange(daoResourcePool.EnumerateLunSummary(rpc.Identifier));
						}

					}
				}
				else
				{
					// Only when no group has this id is it read as a pool id; a missing pool gives
					// an empty list.
					ResourcePoolCompound rpc = daoResourcePool.Read(targetId);
					if (rpc == null)
					{
						return all;
					}
					all.AddRange(daoResourcePool.EnumerateLunSummary(targetId));
				}
			}
			return all;
		}
	}
}
