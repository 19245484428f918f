/*
 * Lists pools under a group and creates or updates root pools and sub-pools for the newer API
 * versions. The two listing classes mirror the version split of the plain listing operations and
 * differ only in the group-filtered logic call and the response model. Both update classes follow
 * the same order: check URL parameters and body, validate the body, log it, and look up the
 * target. They then run a conflict check that throws HttpResourcePoolConflictException, create
 * (201) or update (200), and read the pool back with GetResourcePoolCompound4 so the response
 * shows what was stored. Each helper gets its own logic instances from LogicFactory instead of
 * sharing fields.
 */
using System.Net;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Requests.v20141225;
using ZenvoNor.WebConnector.Models.Responses.v20141225;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.Model;
using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;

namespace ZenvoNor.WebConnector.Api.ResourcePools
{
	/// <summary>
	/// リソースプール情報取得（v2012-10-20～v2014-04-10）
	/// </summary>
	[SupportedVersion(ApiVersion.v20121020,ApiVersion.v20140410)]
	class EnumerateResourcePoolByGroup : WebOperationBase<object>
	{
		/// <summary>
		/// 親グループパス
		/// </summary>
		public string Group { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="group">親グループパス</param>
		public EnumerateResourcePoolByGroup(string group)
		{
			Group = group;
		}

		/// <summary>
		/// Group goes to the logic call as given, with no blank check, so the logic layer decides
		/// how a missing group is handled.
		/// </summary>
		internal override object InvokeImpl()
		{
			var resourcePoolLogic = LogicFactory.Get<IResourcePoolLogic>();

			// v20110902のモデルでレスポンスを返す
			return new Models.Responses.v20110902.ResourcePoolList
			{
				ResourcePools = resourcePoolLogic.EnumerateResourcePoolCompoundByGroup(Group)
			};
		}
	}

	/// <summary>
	/// リソースプール情報取得（v2014-12-25～）
	/// </summary>
	[SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
	class EnumerateResourcePoolByGroup2 : EnumerateResourcePoolByGroup
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="group">親グループパス</param>
		public EnumerateResourcePoolByGroup2(string group) : base(group)
		{
			
		}

		/// <summary>
		/// This overrides the whole method so that the v20141225 response model and the ByGroup2
		/// logic call are always used together.
		/// </summary>
		internal override object InvokeImpl()
		{
			var resourcePoolLogic = LogicFactory.Get<IResourcePoolLogic>();

			// v20141225以降のモデルでレスポンスを返す
			return new Models.Responses.v20141225.ResourcePoolList
			{
				ResourcePools = resourcePoolLogic.EnumerateResourcePoolCompoundByGroup2(Group)
			};
		}
	}

	/// <summary>
	/// リソースプールの部分リソースプール作成/情報更新
	/// </summary>
	[SupportedVersion(ApiVersion.v20141225,ApiVersion.v20160708)]
	class UpdateOrCreateSubResourcePool : WebOperationBase<ResourcePoolCompoundDetail>
	{
		/// <summary>
		/// リソースプール名
		/// </summary>
		public string RootPool { get; set; }

		/// <summary>
		/// 部分リソースプール名
		/// </summary>
		public string SubPool { get; set; }

		/// <summary>
		/// リソースプールリソース/部分リソースプールをあわせたフルパス
		/// </summary>
		public string PoolFullPath => $"{RootPool}/{SubPool}";

		/// <summary>
		/// 部分リソースプール情報
		/// </summary>
		public Models.Requests.v20141225.UpdateOrCreateSubResourcePool Request { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="rootPool">リソースプール名</param>
		/// <param name="subPool">部分リソースプール名</param>
		/// <param name="req">部分リソースプール情報</param>
		public UpdateOrCreateSubResourcePool(string rootPool, string subPool, Models.Requests.v20141225.UpdateOrCreateSubResourcePool req)
		{
			RootPool = rootPool;
			SubPool = subPool;
			Request = req;
		}

		internal override ResourcePoolCompoundDetail InvokeImpl()
		{
			// Checks run in this order: root name, sub name, then body. A request that is missing
			// several of them reports only the first.
			if (RootPool.IsBlank())
			{
				throw new HttpBadRequestException("Missing rootPool parameter.");
			}
			if (SubPool.IsBlank())
			{
				throw new HttpBadRequestException("Missing subPool parameter.");
			}
			if (Request == null)
			{
				throw new HttpBadRequestException("Missing request body.");
			}

			// 部分リソースプール情報のバリデーションを行う
			SubResourcePoolValidator.Validate(Request);

			Logger.Info("PoolName: {0}/{1}", RootPool, SubPool);
			Logger.Info("new Name: {0}/{1}", RootPool, Request.Name);
			Logger.Info("Type: {0}", Request.Type);
			Logger.Info("Group: {0}", Request.Group);
			Logger.Info("OverCommit: {0}", Request.OverCommit);
			if (Request.Resources.IsNotEmpty())
			{
				foreach (var resource in Request.Resources.AsSafeEnumerable())
				{
					Logger.Info("Resource: Name={0}, Capacity={1}, Unit={2}", resource.Name, resource.Capacity, resource.Unit);
				}
			}

			// 部分リソースプールを更新/作成する
			var resourcePoolLogic = LogicFactory.Get<IResourcePoolLogic>();
			// The parent must already exist as a root pool; otherwise a not-found error ends the
			// request before any conflict check or write.
			var rootPool = resourcePoolLogic.FindRootResourcePoolCompound(RootPool);
			if (rootPool == null)
			{
				throw new HttpResourcePoolNotFoundException(RootPool, true);
			}

			// A null result means the sub-pool is new under this root. The conflict check runs
			// before the branch, so both create and update are guarded.
			var subPool = resourcePoolLogic.FindSubResourcePoolCompound(RootPool, SubPool);
			this.EnsureResourcePool(rootPool, subPool);
			if (subPool == null)
			{
				Logger.Info("Create sub resource pool: {0}", PoolFullPath);
				resourcePoolLogic.CreateSubResourcePool(rootPool, SubPool, Request);
				// The 201 status is set only after CreateSubResourcePool returns; if that call
				// throws, the status is not changed here.
				HttpStatusCode = HttpStatusCode.Created;
			}
			else
			{
				Logger.Info("Update sub resource pool: {0}", PoolFullPath);
				resourcePoolLogic.UpdateSubResourcePool(rootPool, subPool, Request);
				// Takes the stored name of the sub-pool that was found, so PoolFullPath for the
				// final read is built from that record's name rather than the URL text.
				SubPool = subPool.Name;
				HttpStatusCode = HttpStatusCode.OK;
			}

			// 更新/作成で指定した名称の部分プール情報を返す
			return resourcePoolLogic.GetResourcePoolCompound4(PoolFullPath,false);
		}

		/// <summary>
		/// リソースプールの整合性を確認する
		/// </summary>
		/// <param name="rootPool">ルート</param>
		/// <param name="subPool">部分</param>
		private void EnsureResourcePool(ResourcePoolCompound rootPool,ResourcePoolCompound subPool)
		{
			IResourcePoolLogic resourcePoolLogic = LogicFactory.Get<IResourcePoolLogic>();
			IGroupLogic groupLogic = LogicFactory.Get<IGroupLogic>();

			// Looks up the sub-pool name from the URL in two places: as a root pool name, and as a
			// sub-pool name with a null root argument.
			var existingRootPool = resourcePoolLogic.FindRootResourcePoolCompound(SubPool);
			var existingSubPool = resourcePoolLogic.FindSubResourcePoolCompound(null, SubPool);
			// Rules: a root pool with this name is always a conflict. A sub-pool with this name
			// conflicts only when its ParentId differs from this root's Identifier, so updating a
			// sub-pool that already sits in the same root passes.
			if (existingRootPool != null)
			{
				// 新しい部分リソースプール名がルートリソースプールに存在
				var existingParentGroup = groupLogic.GetGroup(existingRootPool.OwnerId);
				Logger.Error("Root resource pool already exists: {0} ({1}), Parent={2} ({3})", existingRootPool.Name, existingRootPool.Identifier, existingParentGroup.Name, existingParentGroup.Identifier);
				throw new HttpResourcePoolConflictException(existingRootPool.Name, existingParentGroup);
			}
			else if (existingSubPool != null  && (existingSubPool.ParentId != rootPool.Identifier))
			{
				// 新しい部分リソースプール名がほかの部分リソースプールに存在
				var existingParentPool = resourcePoolLogic.GetResourcePool(existingSubPool.ParentId);
				Logger.Error("Sub resource pool already exists in other pool: {0} ({1}), Parent={2} ({3})", existingSubPool.Name, existingSubPool.Identifier, existingParentPool.Name, existingParentPool.Identifier);
				throw new HttpResourcePoolConflictException(existingSubPool.Name, existingParentPool);
			}
		}
	}

	/// <summary>
	/// リソースプールの更新/作成
	/// </summary>
	[SupportedVersion(ApiVersion.v20141225,ApiVersion.v20160708)]
	class UpdateOrCreateResourcePool : WebOperationBase<ResourcePoolCompoundDetail>
	{
		/// <summary>
		/// リソースプール名
		/// </summary>
		public string RootPool { get; set; }
		
		/// <summary>
		/// リソースプール情報
		/// </summary>
		public Models.Requests.v20141225.UpdateOrCreateResourcePool Request { get; set; }
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="rootPool">リソースプール名</param>
		/// <param name="req">リソースプール情報</param>
		public UpdateOrCreateResourcePool(string rootPool, Models.Requests.v20141225.UpdateOrCreateResourcePool req)
		{
			RootPool = rootPool;
			Request = req;
		}

		internal override ResourcePoolCompoundDetail InvokeImpl()
		{
			// Same order as the sub-pool operation: name, then body, then validation, all before
			// anything is logged.
			if (RootPool.IsBlank())
			{
				throw new HttpBadRequestException("Missing rootPool parameter.");
			}
			if (Request == null)
			{
				throw new HttpBadRequestException("Missing request body.");
			}
			// リソースプール情報のバリデーションを行う
			ResourcePoolValidator.Validate(Request);

			Logger.Info("PoolName: {0}", RootPool);
			Logger.Info("new Name: {0}", Request.Name);
			Logger.Info("ParentGroup: {0}", Request.ParentGroup);
			Logger.Info("Type: {0}", Request.Type);
			Logger.Info("vCPU: {0} {1}", Request.vCPU.Value, Request.vCPU.Type);
			Logger.Info("Group: {0}", Request.Group);

			var resourcePoolLogic = LogicFactory.Get<IResourcePoolLogic>();

			// 親グループを取得
			var parentGroup = GetParentGroup(Request.ParentGroup);

			// 更新対象を取得
			var rootPool = resourcePoolLogic.FindRootResourcePoolCompound(RootPool);

			Logger.Trace("Parent group: {0} ({1})", parentGroup.Name, parentGroup.Identifier);
			if (rootPool != null)
			{
				Logger.Trace("Target pool: {0} ({1}), Owner={2}", rootPool.Name, rootPool.Identifier, rootPool.OwnerId);
			}
			// The conflict check needs both the parent group and the lookup result, because
			// whether the pool is new decides which rules apply.
			this.EnsureResourcePool(parentGroup, rootPool);

			if (rootPool == null)
			{
				Logger.Info("Create resource pool: {0}", RootPool);
				resourcePoolLogic.CreateResourcePool(parentGroup, RootPool, Request);
				HttpStatusCode = HttpStatusCode.Created;
			}
			else
			{
				Logger.Info("Update resource pool: {0}", RootPool);
				resourcePoolLogic.UpdateResourcePool(rootPool, Request);
				// The stored name of the pool that was found replaces the URL value, so the final
				// GetResourcePoolCompound4 reads by that name.
				RootPool = rootPool.Name;
				HttpStatusCode = HttpStatusCode.OK;
			}
			// 作成/更新したルートプール情報を返す
			return resourcePoolLogic.GetResourcePoolCompound4(RootPool,false);
		}

		/// <summary>
		/// 親グループを取得する
		/// </summary>
		/// <param name="parentGroupPath">親グループのパス</param>
		/// <returns>親グループの情報</returns>
		private ServerGroup GetParentGroup(string parentGroupPath)
		{
			IGroupLogic groupLogic = LogicFactory.Get<IGroupLogic>();
			// The group path is resolved first and then checked by EnsureParentGroup before it is
			// returned, so the caller only gets a group that passed ValidateVMServerModelGroup.
			var parentGroup = groupLogic.GetGroup(parentGroupPath);

			EnsureParentGroup(parentGroupPath, parentGroup);

			return parentGroup;
		}

		/// <summary>
		/// 親グループの整合性を確認する
		/// </summary>
		/// <param name="groupPath">親グループのパス</param>
		/// <param name="parentGroup">親グループの情報</param>
		private void EnsureParentGroup(string groupPath, ServerGroup parentGroup)
		{
			// Both the path and the resolved group go to ValidateVMServerModelGroup. Nothing here
			// inspects a result, so a rejection has to surface as an exception.
			IGroupLogic groupLogic = LogicFactory.Get<IGroupLogic>();

			// ルートプールの登録/更新が可能なグループか調査(VM系のみ登録、更新が可能)
			groupLogic.ValidateVMServerModelGroup(groupPath, parentGroup);
		}

		/// <summary>
		/// リソースプールの整合性を確認する
		/// </summary>
		/// <param name="parentGroup">親グループの情報</param>
		/// <param name="pool">更新対象のリソースプール情報</param>
		private void EnsureResourcePool(ServerGroup parentGroup, ResourcePoolCompound pool)
		{
			IResourcePoolLogic resourcePoolLogic = LogicFactory.Get<IResourcePoolLogic>();
			IGroupLogic groupLogic = LogicFactory.Get<IGroupLogic>();

			// Finds any sub-pool that has the requested root name, and the root pool already
			// attached to the target parent group.
			var existingSubPool = resourcePoolLogic.FindSubResourcePoolCompound(null, RootPool);
			var existingRootPool = resourcePoolLogic.FindResourcePoolCompound(parentGroup);
			// Rules in order. A name taken by a sub-pool conflicts with that sub-pool's parent.
			// Creating while the group already has a root pool conflicts with the group. Updating
			// a pool that another group owns, or moving it into a group that holds a different
			// root pool, conflicts with the current owner. For example, updating pool A owned by
			// G1 with ParentGroup G2 fails the OwnerId test.
			if (existingSubPool != null)
			{
				// 新しいリソースプール名が部分リソースプールに存在
				var existingParentPool = resourcePoolLogic.GetResourcePool(existingSubPool.ParentId);
				Logger.Error("Sub resource pool already exists: {0} ({1}), Parent={2} ({3})", existingSubPool.Name, existingSubPool.Identifier, existingParentPool.Name, existingParentPool.Identifier);
				throw new HttpResourcePoolConflictException(existingSubPool.Name, existingParentPool);
			}
			else if (pool == null)
			{
				// 新規にルートプールを作成する場合、同一グループ内の設定を見る
				if (existingRootPool != null)
				{
					Logger.Error("Root resource pool already assigned: {0} ({1}), Group={2} ({3})", existingRootPool.Name, existingRootPool.Identifier, parentGroup.Name, parentGroup.Identifier);
					throw new HttpResourcePoolConflictException(existingRootPool.Name, parentGroup);
				}
			}
			else if (pool.OwnerId != parentGroup.Identifier || (existingRootPool != null && existingRootPool.Identifier != pool.Identifier))
			{
				// 既存のリソースプールが他のグループに属している、またはグループに別のルートプールが存在する
				var existingParentGroup = groupLogic.GetGroup(pool.OwnerId);
				Logger.Error("Root resource pool already exists in other group: {0} ({1}), Group={2} ({3})", pool.Name, pool.Identifier, existingParentGroup.Name, existingParentGroup.Identifier);
				throw new HttpResourcePoolConflictException(pool.Name, existingParentGroup);
			}
		}
	}
}
