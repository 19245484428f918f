/*
 * Exposes deleting, listing and reading resource pools as web operations, each class marked with
 * the API version range it serves. Each InvokeImpl checks its required name, gets
 * IResourcePoolLogic from LogicFactory and hands the work to it. It then returns either a response
 * model or null with a status code. The GetResourcePool classes share one InvokeImpl and change
 * only the overridable GetResourcePoolCompound step, so each later class calls a newer numbered
 * logic method. The listing classes instead override InvokeImpl to pick both the logic call and
 * the response model version.
 */
using System.Net;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Requests.v20141225;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Api.ResourcePools
{
	/// <summary>
	/// リソースプール削除
	/// </summary>
	[SupportedVersion(ApiVersion.v20141225,ApiVersion.v20160708)]
	class DeleteResourcePool : WebOperationBase<object>
	{
		/// <summary>
		/// リソースプール名
		/// </summary>
		public string ResourcePool { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="resourcePool">リソースプール名</param>
		public DeleteResourcePool(string resourcePool)
		{
			// The name is stored without checks; the blank check happens only when the operation
			// is invoked.
			ResourcePool = resourcePool;
		}
        
		internal override object InvokeImpl()
		{
			// This check runs before logging and before any logic call, so a blank name ends the
			// request with a bad-request error and nothing is deleted.
			if (ResourcePool.IsBlank())
			{
				throw new HttpBadRequestException("Missing resourcePool parameter.");
			}

			Logger.Info("ResourcePool = {0}", ResourcePool);

			var resourcePoolLogic = LogicFactory.Get<IResourcePoolLogic>();
			resourcePoolLogic.DeleteResourcePool(ResourcePool);

			// There is no body, so the status becomes 204 and the method returns null; this line
			// is reached only when DeleteResourcePool returns without throwing.
			HttpStatusCode = HttpStatusCode.NoContent;

			return null;
		}
	}

	/// <summary>
	/// リソースプール一覧情報取得
	/// </summary>
	[SupportedVersion(ApiVersion.v20110902,ApiVersion.v20140410)]
	class EnumerateResourcePool : WebOperationBase<object>
	{
		internal override object InvokeImpl()
		{
			var resourcePoolLogic = LogicFactory.Get<IResourcePoolLogic>();

			// The list is wrapped in the v20110902 response model imported at the top of the file,
			// which matches this class's older version range.
			return new ResourcePoolList
			{
			    ResourcePools = resourcePoolLogic.EnumerateResourcePoolCompound()
			};
		}
	}

	/// <summary>
	/// リソースプール一覧情報取得
	/// </summary>
	[SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
	class EnumerateResourcePool2 : EnumerateResourcePool
	{
		/// <summary>
		/// This overrides the whole method rather than one step, because both the logic call and
		/// the response model type change for the newer range.
		/// </summary>
		internal override object InvokeImpl()
		{
			var resourcePoolLogic = LogicFactory.Get<IResourcePoolLogic>();

			// v20141225 以降のモデルでレスポンスを返す
			return new Models.Responses.v20141225.ResourcePoolList
			{
			    ResourcePools = resourcePoolLogic.EnumerateResourcePoolCompound2()
			};
		}
	}

	/// <summary>
	/// リソースプール情報取得（v2011-09-02～v2012-03-04）
	/// </summary>
	[SupportedVersion(ApiVersion.v20110902,ApiVersion.v20120304)]
	class GetResourcePool : WebOperationBase<ResourcePoolCompound>
	{
		/// <summary>
		/// リソースプール名
		/// </summary>
		public string ResourcePool { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="resourcePool">リソースプール名</param>
		public GetResourcePool(string resourcePool)
		{
			ResourcePool = resourcePool;
		}

		internal override ResourcePoolCompound InvokeImpl()
		{
			if (ResourcePool.IsBlank())
			{
				throw new HttpBadRequestException("Missing resource pool parameter.");
			}

			IResourcePoolLogic resourcePoolLogic = LogicFactory.Get<IResourcePoolLogic>();

			// The blank check stays in this base method, so every subclass keeps it and only swaps
			// the lookup below.
			return GetResourcePoolCompound(resourcePoolLogic);
		}

		/// <summary>
		/// This is the step that subclasses replace: a GetResourcePool3 instance, for example, ends
		/// up calling GetResourcePoolCompound3, while this base version calls the unnumbered
		/// method.
		/// </summary>
		internal virtual ResourcePoolCompound GetResourcePoolCompound(IResourcePoolLogic resourcePoolLogic)
		{
            return resourcePoolLogic.GetResourcePoolCompound(ResourcePool);
		}
	}

	/// <summary>
	/// リソースプール情報取得（v2012-10-20～v2013-10-13）
	/// </summary>
	[SupportedVersion(ApiVersion.v20121020,ApiVersion.v20131013)]
	class GetResourcePool2 : GetResourcePool
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="resourcePool">リソースプール名</param>
		public GetResourcePool2(string resourcePool) : base(resourcePool)
		{
			
		}

		internal override ResourcePoolCompound GetResourcePoolCompound(IResourcePoolLogic resourcePoolLogic)
		{
            return resourcePoolLogic.GetResourcePoolCompound2(ResourcePool);
		}
	}

	/// <summary>
	/// リソースプール情報取得（v2014-04-10）
	/// </summary>
	[SupportedVersion(ApiVersion.v20140410,ApiVersion.v20140410)]
	class GetResourcePool3 : GetResourcePool2
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="resourcePool">リソースプール名</param>
		public GetResourcePool3(string resourcePool) : base(resourcePool)
		{

		}

		internal override ResourcePoolCompound GetResourcePoolCompound(IResourcePoolLogic resourcePoolLogic)
		{
			return resourcePoolLogic.GetResourcePoolCompound3(ResourcePool);
		}
	}

	/// <summary>
	/// リソースプール情報取得（v2014-12-25～）
	/// </summary>
	[SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
	class GetResourcePool4 : GetResourcePool3
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="resourcePool">リソースプール名</param>
		public GetResourcePool4(string resourcePool) : base(resourcePool)
		{
			
		}

		internal override ResourcePoolCompound GetResourcePoolCompound(IResourcePoolLogic resourcePoolLogic)
		{
			// The true flag differs from the update operations in ResourcePoolsByGroupAndUpdate, which pass false
			// for the same call after writing.
			return resourcePoolLogic.GetResourcePoolCompound4(ResourcePool, true);
		}
	}

}
