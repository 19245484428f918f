using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Logics
{
	public partial class PhysicalGroupLogic : LogicBase, IPhysicalGroupLogic
	{
		/// <summary>
		/// Only rack and user-setting groups count as resource groups here.
		/// </summary>
		public PhysicalGroup FindParentResourceGroup(Transaction session, System.Guid targetId)
		{
			var r = FindParentGroup(session, targetId,
				new[] { PhysicalGroupType.Rack, PhysicalGroupType.UserSetting });

			return r;
		}

		/// <summary>
		/// Looks only for a datacenter-type ancestor; null when there is none.
		/// </summary>
		public PhysicalGroup FindParentDatacenter(Transaction session, System.Guid targetId)
		{
			var r = FindParentGroup(session, targetId,
				new[] { PhysicalGroupType.Datacenter });
			return r;
		}

		/// <summary>
		/// The nearest group above the target (groups hold their members, and each other, through
		/// the physical group relations) whose type is one of the given; null when there is none.
		/// </summary>
		internal PhysicalGroup FindParentGroup(Transaction session, System.Guid targetId, PhysicalGroupType[] types)
		{
			var dao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
			var visited = new HashSet<System.Guid>();
			var group = GetParent(session, targetId);
			while (group != null && visited.Add(group.Identifier))
			{
				if (types.Contains(group.Type))
				{
					return group;
				}
				group = GetParent(session, group.Identifier);
			}
			return null;
		}

		internal PhysicalGroup GetParent(Transaction session, System.Guid targetId)
		{
			var relation = CmdbCache.Of<Cache.PhysicalGroupRelation>().GetList(session).FirstOrDefault(e => e.TargetId == targetId);
			return relation == null ? null : session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>().Read(relation.PhysicalGroupId);
		}

		/// <summary>
		/// "/" and the names of the group's ancestors and the group itself, separated by "/".
		/// </summary>
		public string GetGroupFullPath(Transaction session, System.Guid groupId)
		{
			var group = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>().Read(groupId);
			if (group == null)
			{
				return null;
			}
			var names = new List<string>();
			var visited = new HashSet<System.Guid>();
			while (group != null && visited.Add(group.Identifier))
			{
				names.Insert(0, group.Name);
				group = GetParent(session, group.Identifier);
			}
			return "/" + string.Join("/", names);
		}
	}
}
