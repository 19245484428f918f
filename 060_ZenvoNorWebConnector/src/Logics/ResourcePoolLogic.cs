using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using StringCollection = ZenvoNor.WebConnector.Models.Base.StringCollection;
using WebResponse = ZenvoNor.WebConnector.Models.Responses;
using WebRequest = ZenvoNor.WebConnector.Models.Requests.v20141225;

namespace ZenvoNor.WebConnector.Logics
{
	/// <summary>
	/// Resource pools (/resource-pools): a root pool is named by its name, a sub pool by "root/sub".
	/// Reads come from the CMDB, changes go through the connector.
	/// </summary>
	public class ResourcePoolLogic : LogicBase, IResourcePoolLogic
	{
		#region Enumerate and get (web models)

		public WebResponse::v20110902.ResourcePoolCompounds EnumerateResourcePoolCompoundByGroup(string groupPath)
		{
			var conv = LogicFactory.Get<Impl.v20110902.ResourcePoolLogic>();
			return ConvertResourcePoolCompounds<WebResponse::v20110902.ResourcePoolCompounds, WebResponse::v20110902.ResourcePoolCompound>(EnumerateAssignedResourcePool(groupPath), conv);
		}

		public WebResponse::v20141225.ResourcePoolCompounds EnumerateResourcePoolCompoundByGroup2(string groupPath)
		{
			var conv = LogicFactory.Get<Impl.v20141225.ResourcePoolLogic>();
			return ConvertResourcePoolCompounds<WebResponse::v20141225.ResourcePoolCompounds, WebResponse::v20141225.ResourcePoolCompound>(EnumerateAssignedResourcePool(groupPath), conv);
		}

		public WebResponse::v20110902.ResourcePoolCompounds EnumerateResourcePoolCompound()
		{
			var conv = LogicFactory.Get<Impl.v20110902.ResourcePoolLogic>();
			return ConvertResourcePoolCompounds<WebResponse::v20110902.ResourcePoolCompounds, WebResponse::v20110902.ResourcePoolCompound>(EnumerateRootResourcePoolCompound(), conv);
		}

		public WebResponse::v20141225.ResourcePoolCompounds EnumerateResourcePoolCompound2()
		{
			var conv = LogicFactory.Get<Impl.v20141225.ResourcePoolLogic>();
			return ConvertResourcePoolCompounds<WebResponse::v20141225.ResourcePoolCompounds, WebResponse::v20141225.ResourcePoolCompound>(EnumerateRootResourcePoolCompound(), conv);
		}

		public WebResponse::v20110902.ResourcePoolCompound GetResourcePoolCompound(string resourcePoolPath)
		{
			return GetResourcePoolCompoundInternal<WebResponse::v20110902.ResourcePoolCompound>(resourcePoolPath, true, LogicFactory.Get<Impl.v20110902.ResourcePoolLogic>());
		}

		public WebResponse::v20121020.ResourcePoolCompound GetResourcePoolCompound2(string resourcePoolPath)
		{
			return GetResourcePoolCompoundInternal<WebResponse::v20121020.ResourcePoolCompound>(resourcePoolPath, true, LogicFactory.Get<Impl.v20121020.ResourcePoolLogic>());
		}

		public WebResponse::v20140410.ResourcePoolCompound GetResourcePoolCompound3(string resourcePoolPath)
		{
			return GetResourcePoolCompoundInternal<WebResponse::v20140410.ResourcePoolCompound>(resourcePoolPath, true, LogicFactory.Get<Impl.v20140410.ResourcePoolLogic>());
		}

		public WebResponse::v20141225.ResourcePoolCompoundDetail GetResourcePoolCompound4(string resourcePoolPath, bool includeResourcePool = true)
		{
			return GetResourcePoolCompoundInternal<WebResponse::v20141225.ResourcePoolCompoundDetail>(resourcePoolPath, includeResourcePool, LogicFactory.Get<Impl.v20141225.ResourcePoolLogic>());
		}

		internal T ConvertResourcePoolCompounds<T, E>(IEnumerable<ResourcePoolCompound> pools, Impl.v20110902.ResourcePoolLogic conv)
			where T : List<E>, new()
			where E : WebResponse::v20110902.ResourcePoolCompound, new()
		{
			return pools.OrderBy(e => e.Name)
				.Select(e => conv.CreateResourcePoolCompoundFromCmdbModel<E>(e, EnumerateSubResourcePoolCompound(e), true))
				.ToCollection<T, E>();
		}

		internal T GetResourcePoolCompoundInternal<T>(string resourcePoolPath, bool includeResourcePool, Impl.v20110902.ResourcePoolLogic conv)
			where T : WebResponse::v20110902.ResourcePoolCompound, new()
		{
			var pool = FindResourcePoolCompound(resourcePoolPath);
			if (pool == null)
			{
				throw new HttpResourcePoolNotFoundException(resourcePoolPath, !resourcePoolPath.Contains("/"));
			}
			// A sub pool has no pools below it.
			var subs = pool.IsRootResourcePool() ? EnumerateSubResourcePoolCompound(pool) : null;
			return conv.CreateResourcePoolCompoundFromCmdbModel<T>(pool, subs, includeResourcePool);
		}

		#endregion

		#region Find (CMDB models)

		public Guid GetResourcePoolId(ServerGroup group, string resourcePoolPath)
		{
			var pool = GetAvailableResourcePool(group.Identifier, resourcePoolPath, false);
			if (pool == null)
			{
				throw new HttpResourcePoolNotFoundException(resourcePoolPath, !resourcePoolPath.Contains("/"));
			}
			return pool.Identifier;
		}

		public ResourcePoolCompound GetResourcePool(Guid poolId)
		{
			using (var session = Cmdb.Default.GetTransaction())
			{
				var pool = ReadResourcePoolCompound(session, poolId);
				if (pool == null)
				{
					throw new HttpResourcePoolNotFoundException(poolId);
				}
				return pool;
			}
		}

		/// <summary>
		/// "root" for a root pool, "root/sub" for a sub pool; null for no pool.
		/// </summary>
		public string GetResourcePoolPath(Guid poolId)
		{
			if (poolId.IsEmpty())
			{
				return null;
			}
			var pool = GetResourcePool(poolId);
			return pool.IsRootResourcePool() ? pool.Name : string.Format("{0}/{1}", GetResourcePool(pool.ParentId).Name, pool.Name);
		}

		/// <summary>
		/// The pool of that path among those the connector offers to the group (to a category, when isCategory).
		/// </summary>
		public ResourcePoolCompound GetAvailableResourcePool(Guid groupId, string resourcePoolPath, bool isCategory)
		{
			var pools = Client.EnumerateAvailableResourcePool(groupId, isCategory) ?? new ResourcePoolCompound[0];
			return pools.FirstOrDefault(e => GetResourcePoolPath(e.Identifier) == resourcePoolPath);
		}

		public ResourcePoolCompound FindResourcePoolCompound(string resourcePoolPath)
		{
			var names = resourcePoolPath.Split(new[] { '/' }, 2);
			return names.Length == 1 ? FindRootResourcePoolCompound(names[0]) : FindSubResourcePoolCompound(names[0], names[1]);
		}

		public ResourcePoolCompound FindRootResourcePoolCompound(string rootName)
		{
			return EnumerateRootResourcePoolCompound().FirstOrDefault(e => e.Name == rootName);
		}

		/// <summary>
		/// The sub pool of that name under the root pool of rootName; under any root pool when rootName is null.
		/// </summary>
		public ResourcePoolCompound FindSubResourcePoolCompound(string rootName, string subName)
		{
			using (var session = Cmdb.Default.GetTransaction())
			{
				var pools = session.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>().Enumerate().ToList();
				var roots = pools.Where(e => e.IsRootResourcePool() && (rootName == null || e.Name == rootName)).Select(e => e.Identifier).ToList();
				var sub = pools.FirstOrDefault(e => !e.IsRootResourcePool() && e.Name == subName && roots.Contains(e.ParentId));
				return sub == null ? null : LoadResourcePools(session, sub);
			}
		}

		public ResourcePoolCompound FindResourcePoolCompound(ServerGroup group)
		{
			return EnumerateRootResourcePoolCompound().FirstOrDefault(e => e.OwnerId == group.Identifier);
		}

		public IEnumerable<ResourcePoolCompound> EnumerateSubResourcePoolCompound(ResourcePoolCompound parent)
		{
			using (var session = Cmdb.Default.GetTransaction())
			{
				return session.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>().Enumerate()
					.Where(e => e.ParentId == parent.Identifier)
					.OrderBy(e => e.Name)
					.Select(e => LoadResourcePools(session, e))
					.ToList();
			}
		}

		public IEnumerable<ResourcePool> GetLatestResourcePools(ResourcePoolCompound c)
		{
			using (var session = Cmdb.Default.GetTransaction())
			{
				return session.GetDao<ConfigurationManagement.Dao.ResourcePool>().Enumerate(c).ToList();
			}
		}

		public ZenvoNor.UniversalConnector.ResourcePoolSummary GetResourcePoolSummary(Guid groupId, bool isSync)
		{
			return Client.GetResourcePoolSummary(groupId, isSync);
		}

		public IEnumerable<LunSummary> GetLunSummary(ResourcePoolCompound pool)
		{
			return Client.EnumerateLunSummary(pool.Identifier) ?? new LunSummary[0];
		}

		/// <summary>
		/// The full paths of the groups each pool is assigned to.
		/// </summary>
		public Dictionary<Guid, StringCollection> GetAssignedGroups(IEnumerable<Guid> poolIds)
		{
			var groupLogic = LogicFactory.Get<IGroupLogic>();
			var r = new Dictionary<Guid, StringCollection>();
			using (var session = Cmdb.Default.GetTransaction())
			{
				var dao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
				foreach (var id in poolIds.Distinct())
				{
					var groups = dao.EnumerateAssigned(new ResourcePoolCompound { Identifier = id });
					r[id] = groups.Select(e => groupLogic.GetGroupFullPath(session, e.Identifier)).OrderBy(e => e).ToCollection<StringCollection, string>();
				}
			}
			return r;
		}

		internal IEnumerable<ResourcePoolCompound> EnumerateRootResourcePoolCompound()
		{
			using (var session = Cmdb.Default.GetTransaction())
			{
				return session.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>().Enumerate()
					.Where(e => e.IsRootResourcePool())
					.Select(e => LoadResourcePools(session, e))
					.ToList();
			}
		}

		internal IEnumerable<ResourcePoolCompound> EnumerateAssignedResourcePool(string groupPath)
		{
			var group = LogicFactory.Get<IGroupLogic>().GetServerGroup(groupPath);
			using (var session = Cmdb.Default.GetTransaction())
			{
				return session.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>().EnumerateAssigned(group)
					.Select(e => LoadResourcePools(session, e))
					.ToList();
			}
		}

		internal ResourcePoolCompound ReadResourcePoolCompound(Transaction session, Guid poolId)
		{
			var pool = session.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>().Read(poolId);
			return pool == null ? null : LoadResourcePools(session, pool);
		}

		/// <summary>
		/// The pool with its resources and its vCPU setting, which the compound's own row does not hold.
		/// </summary>
		internal ResourcePoolCompound LoadResourcePools(Transaction session, ResourcePoolCompound pool)
		{
			pool.ResourcePools = session.GetDao<ConfigurationManagement.Dao.ResourcePool>().Enumerate(pool).ToArray();
			pool.ResourcePoolSetting = session.GetDao<ConfigurationManagement.Dao.ResourcePoolSetting>().Read(pool);
			return pool;
		}

		#endregion

		#region Create, update and delete

		public void CreateResourcePool(ServerGroup parentGroup, string rootName, WebRequest::UpdateOrCreateResourcePool req)
		{
			var pool = new ResourcePoolCompound { Name = rootName, OwnerId = parentGroup.Identifier };
			SetResourcePool(pool, req);
			Logger.Info("CreateResourcePool: {0}, group={1} ({2})", pool.Name, parentGroup.Name, parentGroup.Identifier);
			Client.CreateResourcePool(parentGroup.Identifier, pool, GetAssignedGroupId(req.Group));
			CmdbCache.Purge();
		}

		public void UpdateResourcePool(ResourcePoolCompound originalPool, WebRequest::UpdateOrCreateResourcePool req)
		{
			SetResourcePool(originalPool, req);
			Logger.Info("UpdateResourcePool: {0} ({1})", originalPool.Name, originalPool.Identifier);
			Client.UpdateResourcePool(originalPool, GetAssignedGroupId(req.Group));
			CmdbCache.Purge();
		}

		public void CreateSubResourcePool(ResourcePoolCompound rootPool, string subName, WebRequest::UpdateOrCreateSubResourcePool req)
		{
			var pool = new ResourcePoolCompound { Name = subName, ParentId = rootPool.Identifier, OwnerId = rootPool.OwnerId };
			SetSubResourcePool(pool, req);
			Logger.Info("CreateSubResourcePool: {0}/{1}", rootPool.Name, pool.Name);
			Client.CreateSubResourcePool(rootPool.Identifier, pool, GetAssignedGroupId(req.Group));
			CmdbCache.Purge();
		}

		public void UpdateSubResourcePool(ResourcePoolCompound rootPool, ResourcePoolCompound originalPool, WebRequest::UpdateOrCreateSubResourcePool req)
		{
			SetSubResourcePool(originalPool, req);
			Logger.Info("UpdateSubResourcePool: {0}/{1} ({2})", rootPool.Name, originalPool.Name, originalPool.Identifier);
			Client.UpdateSubResourcePool(originalPool, GetAssignedGroupId(req.Group));
			CmdbCache.Purge();
		}

		public void DeleteResourcePool(string resourcePoolPath)
		{
			var pool = FindResourcePoolCompound(resourcePoolPath);
			if (pool == null)
			{
				throw new HttpResourcePoolNotFoundException(resourcePoolPath, !resourcePoolPath.Contains("/"));
			}
			Logger.Info("DeleteResourcePool: {0} ({1})", resourcePoolPath, pool.Identifier);
			Client.DeleteResourcePool(new[] { pool.Identifier });
			CmdbCache.Purge();
		}

		/// <summary>
		/// A blank name keeps the pool's name; type and vCPU allocation come from the request.
		/// </summary>
		private void SetResourcePool(ResourcePoolCompound pool, WebRequest::UpdateOrCreateResourcePool req)
		{
			SetResourcePoolBase(pool, req);
			var setting = pool.ResourcePoolSetting ?? new ResourcePoolSetting { ResourcePoolCompoundId = pool.Identifier };
			setting.Type = (VcpuAllocationType)req.vCPU.Type.ToEnum<WebVcpuAllocationType>("vCPU.Type");
			setting.VcpuAllocationValue = req.vCPU.Value;
			pool.ResourcePoolSetting = setting;
		}

		/// <summary>
		/// The sub pool's resources are carved from its root pool: each requested resource (by the
		/// names the responses use) sets that resource's capacity and reservation.
		/// </summary>
		private void SetSubResourcePool(ResourcePoolCompound pool, WebRequest::UpdateOrCreateSubResourcePool req)
		{
			SetResourcePoolBase(pool, req);
			pool.OverCommit = req.OverCommit;
			var conv = LogicFactory.Get<Impl.v20110902.ResourcePoolLogic>();
			var resources = (pool.ResourcePools ?? new ResourcePool[0]).ToList();
			foreach (var item in req.Resources.AsSafeEnumerable())
			{
				var type = Enum.GetValues(typeof(ResourceType)).Cast<ResourceType>().FirstOrDefault(e => conv.GetResourceName(e) == item.Name);
				if (conv.GetResourceName(type) != item.Name)
				{
					throw new HttpInvalidArgumentException(string.Format("Unknown resource: {0}", item.Name));
				}
				var resource = resources.FirstOrDefault(e => e.Type == type);
				if (resource == null)
				{
					resource = new ResourcePool { Type = type, ResourcePoolCompoundId = pool.Identifier };
					resources.Add(resource);
				}
				resource.Capacity = item.Capacity;
				resource.Reserved = item.Reserved;
			}
			pool.ResourcePools = resources.ToArray();
		}

		private void SetResourcePoolBase(ResourcePoolCompound pool, WebRequest::UpdateOrCreateResourcePoolBase req)
		{
			if (req.Name.IsNotBlank())
			{
				pool.Name = req.Name;
			}
			if (req.Type.IsNotBlank())
			{
				pool.ResourcePoolType = req.Type.ToEnum<ResourcePoolType>("Type");
			}
		}

		/// <summary>
		/// The group a pool is assigned to, by path; none when blank.
		/// </summary>
		private Guid GetAssignedGroupId(string groupPath)
		{
			return groupPath.IsBlank() ? Guid.Empty : LogicFactory.Get<IGroupLogic>().GetServerGroup(groupPath).Identifier;
		}

		#endregion
	}
}
