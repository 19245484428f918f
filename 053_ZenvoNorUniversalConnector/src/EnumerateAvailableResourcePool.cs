/*
 * Chooses which resource pools are offered for a server group, based on two flags. isAssign
 * selects the pools a group or machine may be assigned. Otherwise the code returns pools the group
 * already owns or pools inherited from its parent, depending on the top group's subtype and where
 * the assigned pools come from. Every "nothing found" path returns null internally, and InvokeImpl
 * turns that into an empty list.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.UniversalConnector;
using System.Globalization;
using ResourcePoolCompoundDao = ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
	internal class EnumerateAvailableResourcePool : OperationContract < List<ResourcePoolCompound>>
	{
		protected override UserAccountType Authority { get { return UserAccountType.User; } }
		private Guid groupId;
		/// <summary>
		/// isAssign chooses between the assignment candidates and the pools the group can currently
		/// use.
		/// </summary>
		private bool isAssign;
		/// <summary>
		/// isMachine is only read when isAssign is true and a group id is given.
		/// </summary>
		private bool isMachine;

		public EnumerateAvailableResourcePool(Guid groupId, bool isAssign, bool isMachine)
		{
			this.groupId = groupId;
			this.isAssign = isAssign;
			this.isMachine = isMachine;
		}

		protected override List<ResourcePoolCompound> InvokeImpl()
		{
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				List<ResourcePoolCompound> results = GetAvailableResourcePools(session);
				return results != null ? results : new List<ResourcePoolCompound>();
			}
		}

		private List<ResourcePoolCompound> GetAvailableResourcePools(Transaction session)
		{
			ResourcePoolCompoundDao daoRPC = session.GetDao<ResourcePoolCompoundDao>();
			ServerGroupDao daoGroup = session.GetDao<ServerGroupDao>();
			
			// An empty group id means the top level: it yields the top-level candidates when
			// assigning, and nothing otherwise.
			if (this.groupId == Guid.Empty)
			{
				if (!isAssign)
				{
					Logger.DebugLogging(DLevel.DEBUG, "groupId=empty, isAssign=false");
					return null;
				}
				return ResourcePoolUtility.GetAvailableResourcePoolsForTop(daoRPC, daoGroup);
			}
			ServerGroup group = daoGroup.Read(this.groupId);
			if (group == null)
			{
				Logger.DebugLogging(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "Group not found : {0}", groupId.ToString()));
				return null;
			}
			if (isAssign)
			{
				if (isMachine)
				{
					return ResourcePoolUtility.GetAvailableResourcePoolsForMachine(group, daoRPC, daoGroup);
				}
				return ResourcePoolUtility.GetAvailableResourcePools(group, daoRPC, daoGroup);
			}
			// The non-assign path needs the group's top group; with no top group the result is
			// empty.
			ServerGroup toppest = daoGroup.ReadTop(group);
			if (toppest == null )
			{
				return null;
			}
			// Under a top group whose subtype is not Sub, pools always come from the parent.
			if (toppest.SubType != ServerGroupSubType.Sub)
			{
				return ResourcePoolUtility.GetAvailableResourcePoolsFromParent(group, daoRPC, daoGroup);
			}
			List<ResourcePoolCompound> assignedResourcePools = new List<ResourcePoolCompound>(daoRPC.EnumerateAssigned(group));
			// If the group's assigned pools were set on an upper group, the parent's pools are
			// returned instead of the group's own list.
			if (ResourcePoolUtility.IsSpecifiedResourcePoolOfUpperGroup(group, assignedResourcePools, daoGroup))
			{
				return ResourcePoolUtility.GetAvailableResourcePoolsFromParent(group, daoRPC, daoGroup);
			}
			// A Sub group with no assigned pools also falls back to its parent. Only a Sub group
			// with its own assigned pools returns them directly.
			if (assignedResourcePools.Count <=0)
			{
				return ResourcePoolUtility.GetAvailableResourcePoolsFromParent(group, daoRPC, daoGroup);
			}
			return assignedResourcePools;
		}
	}
}
