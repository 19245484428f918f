/*
 * Resolves XenAPI Pool records and offers parameterless accessors for the pool in use. GetApi()
 * fetches all pool records and returns the first one, and GetReference() turns that pool back into
 * a reference through its UUID, so both depend on the order of Pool.get_all_records.
 */
using System.Collections.Generic;

using ZenvoNor.Provider.VM.Xen;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// プールFactory
	/// </summary>
	class PoolFactory : FactoryBase
	{
		// Constructor
		internal PoolFactory(Session session, XenApiFactory factory) : base(session, factory) { }
		internal PoolFactory(ApiCache cache, XenApiFactory factory) : base(cache, factory) { }


		// Method
		internal virtual Pool GetApi(XenRef<Pool> reference)
		{
			return this.GetApi(Pool.get_record, reference);
		}

		internal Pool GetApi(string uuid)
		{
			return GetApi(GetReference(uuid));
		}

		internal virtual XenRef<Pool> GetReference(string uuid)
		{
			return this.GetReference(Pool.get_by_uuid, uuid);
		}

		internal XenRef<Pool> GetReference(Pool api)
		{
			if (api != null)
			{
				return GetReference(api.uuid);
			}
			return null;
		}


		#region GetSGApi (SpecificGet) - 現時点は一つのプールのみ使用している

		private List<Pool> GetApiList()
		{
			return this.GetAllApi<Pool>(Pool.get_all_records);
		}


        /// <summary>
        /// プールAPIファクトリからプールAPIオブジェクトを取得
        /// </summary>
        /// <returns>プールAPIオブジェクト</returns>
		internal virtual Pool GetApi()
		{
			List<Pool> apis = GetApiList();
			if (apis == null || apis.Count == 0)
			{
				// A null or empty record list gives null, which GetReference() passes on as a null
				// reference through GetReference(Pool).
				return null;
			}
			// 複数のPoolがあり得るが、暫定対応として先頭を返す
			return apis[0];
		}

		internal XenRef<Pool> GetReference()
		{
			// Costs an all-records fetch plus a get_by_uuid call each time it is used.
			return GetReference(GetApi());
		}

		#endregion

	}
}
