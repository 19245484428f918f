/*
 * Extends the v20110902 resource pool conversion. After the base class converts a pool,
 * SetProperties adds host systems, datastores, LUNs and port groups. It does so only when the pool
 * is the root resource pool and the response is the v20121020 ResourcePoolCompound. Every other
 * pool, and every older response type, passes through unchanged.
 */
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models.Base;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Models.Responses.v20120304;
using ZenvoNor.WebConnector.Models.Responses.v20121020;


namespace ZenvoNor.WebConnector.Logics.Impl.v20121020
{
	/// <summary>
	/// /environment-pools に使用するビジネスロジック
	/// </summary>
	internal class ResourcePoolLogic : v20110902.ResourcePoolLogic
	{
		/// <summary>
		/// ResourcePoolCompoundを変換する
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="c"></param>
		/// <param name="subs"></param>
		/// <param name="includeResourcePool"></param>
		/// <param name="assignedGroups"></param>
		/// <returns></returns>
		internal override T ConvertResourcePoolCompound<T>( Model.ResourcePoolCompound c, IEnumerable<Model.ResourcePoolCompound> subs, bool includeResourcePool, Dictionary<System.Guid, StringCollection> assignedGroups )
		{
			// The base call does the general conversion, including includeResourcePool and
			// assignedGroups handling.
			var r = base.ConvertResourcePoolCompound<T>( c, subs, includeResourcePool, assignedGroups );
			SetProperties(r, c, subs, includeResourcePool );
			return r;
		}

		/// <summary>
		/// プロパティを設定する
		/// </summary>
		/// <param name="r"></param>
		/// <param name="pool"></param>
		/// <param name="subs"></param>
		/// <param name="includeResourcePool"></param>
		internal virtual void SetProperties( Models.Responses.v20110902.ResourcePoolCompound r, Model.ResourcePoolCompound pool, IEnumerable<Model.ResourcePoolCompound> subs, bool includeResourcePool )
		{
			// Both tests must pass; a sub-pool, or a T of an older response type, gets none of the
			// lists below.
			if ( pool.IsRootResourcePool() && r is Models.Responses.v20121020.ResourcePoolCompound )
			{
				IDatastoreLogic dsLogic = LogicFactory.Get<IDatastoreLogic>();
				INetworkLogic netLogic = LogicFactory.Get<INetworkLogic>();
				IVmsLogic vmsLogic = LogicFactory.Get<IVmsLogic>();
				var rt = r as Models.Responses.v20121020.ResourcePoolCompound;
				// All four lists are enumerated from the pool itself, each through its own logic
				// taken from LogicFactory.
				rt.HostSystems = vmsLogic.EnumerateHostSystemSimples( pool );
				rt.Datastores = dsLogic.EnumerateDatastores( pool );
				rt.LUNs = dsLogic.EnumerateLUNs( pool );
				rt.PortGroups = netLogic.EnumeratePortGroups( pool );
			}
		}
	}
}
