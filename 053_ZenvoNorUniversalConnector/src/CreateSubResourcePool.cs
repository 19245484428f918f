/*
 * Creates a child resource pool under an existing parent pool and assigns it to a server group,
 * all in one Cmdb transaction. The constructor records the parent id, the requested pool and the
 * target group id. ValidateParameter checks the requested name. InvokeImpl holds a lock for the
 * whole read, check, create and commit sequence, then writes the event and pool logs. The result
 * is a single-entry dictionary pairing the stored pool with the group returned by
 * ResourcePoolUtility.AssignResourcePool.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.UniversalConnector;
using ResourcePoolCompoundDao = ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
	internal class CreateSubResourcePool : OperationContract<Dictionary<ResourcePoolCompound, ServerGroup>>
	{
		private const string parentIdParamkey = "ParentId";
		private const string rpcParamKey = "SubResourcePoolCompound";
		protected override UserAccountType Authority { get { return UserAccountType.Operators; }}
		protected override bool UseEvent { get { return true; } }

		private ResourcePoolCompound rpcNew;
		private Guid parentId;
		private Guid targetGroupId;
		
		/// <summary>
		/// Only the parent id and the requested pool go into ParameterList; targetGroupId is kept
		/// only in its field.
		/// </summary>
		public CreateSubResourcePool(Guid parentId, ResourcePoolCompound rpcNew, Guid targetGroupId)
		{
			this.ParameterList[parentIdParamkey] = parentId;
			this.ParameterList[rpcParamKey] = rpcNew;
			this.rpcNew = rpcNew;
			this.parentId = parentId;
			this.targetGroupId = targetGroupId;
		}

		protected override void ValidateParameter()
		{
			base.ValidateParameter();
			// A null or empty name is reported as the literal "Name", because there is no value to
			// show in the message.
			if (!Utility.StringChecke(Utility.StringCheckType.ResourcePoolName, rpcNew.Name))
			{
				throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageDataIsTooLong, string.IsNullOrEmpty(rpcNew.Name) ? "Name" : rpcNew.Name));
			}
		} 

		protected override Dictionary<ResourcePoolCompound, ServerGroup> InvokeImpl()
		{
			ResourcePoolCompound rpc;
			ServerGroup targetGroup;
			// DeleteResourcePool takes the same lock, so within this process the duplicate-name
			// check, the create and the commit cannot interleave with another create or delete.
			lock (typeof(UniversalConnectorServer))
			{
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				CreateAndAssignResourcePool(session, out rpc, out targetGroup);
				session.Commit();
			}
			}
			// Logging runs after the lock is released and only when Commit was reached; any
			// exception thrown earlier skips both log calls.
			this.InformationLog(EventHistoryLevel.Standard, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetSubResourcePool, rpcNew.Name, Resource.ActionCreate));
			ResourcePoolUtility.ResourcePoolCompoundLogging(rpc, "Create");

			return new Dictionary<ResourcePoolCompound, ServerGroup>() { { rpc, targetGroup } };
		}

		/// <summary>
		/// Reads the parent, rejects a duplicate name, and builds a fresh pool that copies only
		/// Name, Description, ResourcePoolType and OverCommit from the request. It then checks each
		/// requested resource against the parent's limits, stores the pool and assigns it to a
		/// group.
		/// </summary>
		private void CreateAndAssignResourcePool(Transaction session, out ResourcePoolCompound rpc, out ServerGroup targetGroup)
		{
			ResourcePoolCompoundDao daoRPC = session.GetDao<ResourcePoolCompoundDao>();
			ResourcePoolCompound parentRPC = daoRPC.Read(this.parentId);
			if (parentRPC == null)
			{
				throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Parent ResourcePool"));
			}
			if (ResourcePoolUtility.ExistsResourcePoolName(rpcNew.Name, daoRPC))
			{
				throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageAlreadyRegistered, rpcNew.Name));
			}
			rpc = new ResourcePoolCompound();
			rpc.ParentId = parentRPC.Identifier;
			rpc.Name = rpcNew.Name;
			rpc.Description = rpcNew.Description;
			rpc.ResourcePoolType = rpcNew.ResourcePoolType;
			rpc.OverCommit = rpcNew.OverCommit;
			// When the request has no resource entries (null or length 0), ResourcePools is never
			// set on the new pool and no parent limits are read.
			if (rpcNew.ResourcePools != null && rpcNew.ResourcePools.Length > 0)
			{
				ResourceSet maxConsumable = ResourcePoolUtility.GetResourcePoolMaxConsumable(session, parentRPC);
				var pools = new List<Model.ResourcePool>();
				foreach (Model.ResourcePool pool in rpcNew.ResourcePools)
				{
					// A negative capacity becomes 0. Pools are a reference type here, so this also
					// changes the caller's object.
					if (pool.Capacity < 0)
					{
						pool.Capacity = 0;
					}
					long maxLimit = 0;
					// Every requested resource must exist in the parent's consumable set;
					// otherwise creation fails.
					if (!maxConsumable.TryGetValue(pool, out maxLimit))
					{
						throw new ExecuteException(string.Format(Culture, Resource.ExecuteExceptionResourcePoolNotFoundResource, parentRPC.Name, ResourceSet.GetResourceName(pool)));
					}
					// Example: the parent allows 100 and the request asks for 150. With OverCommit
					// false this throws; with OverCommit true the 150 is kept.
					if (!rpc.OverCommit && pool.Capacity > maxLimit)
					{
						throw new ExecuteException(string.Format(Culture, Resource.ExecuteExceptionResourcePoolOverLimitResource, ResourceSet.GetResourceName(pool), ResourcePoolUtility.GetDisplayValue(pool.Type, maxLimit)));
					}
					pools.Add(pool);
				}
				rpc.ResourcePools = pools.ToArray();
			}
			daoRPC.Create(rpc);
			// Assignment runs in the same session after Create, so the caller's Commit stores both
			// steps or neither.
			targetGroup = ResourcePoolUtility.AssignResourcePool(session, rpc, parentRPC, targetGroupId);
		}
	}
}
