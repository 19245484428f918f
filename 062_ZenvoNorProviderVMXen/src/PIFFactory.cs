/*
 * Resolves XenAPI PIF records and expands the PIF reference list of a host or a network into full
 * records. Both list methods call the base GetApiList with the method group GetApi(XenRef<PIF>) as
 * the per-item fetcher.
 */
using System.Collections.Generic;

using ZenvoNor.Provider.VM.Xen;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// PIFFactory
	/// </summary>
	class PIFFactory : FactoryBase
	{
		// Constructor
        internal PIFFactory(Session session, XenApiFactory factory)
            : base(session, factory)
        {
        }

        internal PIFFactory(ApiCache cache, XenApiFactory factory)
            : base(cache, factory)
        {
        }


		#region Method
		internal virtual PIF GetApi(XenRef<PIF> reference)
		{
			return this.GetApi(PIF.get_record, reference);
		}

		internal PIF GetApi(string uuid)
		{
			return GetApi(GetReference(uuid));
		}

		internal virtual XenRef<PIF> GetReference(string uuid)
		{
			return this.GetReference(PIF.get_by_uuid, uuid);
		}

		internal XenRef<PIF> GetReference(PIF api)
		{
			if ( api != null )
			{
				return GetReference(api.uuid);
			}
			return null;
		}

		/// <summary>
		/// 指定されたホストオブジェクトに対応した物理NIC APIを取得します
		/// </summary>
		/// <param name="api">ホストAPI</param>
		/// <returns>物理NIC APIリスト</returns>
		internal List<PIF> GetApiList(XenAPI.Host api)
		{
			// Each reference in api.PIFs is fetched on its own through GetApi; the host must be
			// non-null because its PIFs field is read directly.
			return GetApiList(api.PIFs, GetApi);
		}

		#endregion


		#region for isDummyPIF

		internal List<PIF> GetApiList(XenAPI.Network api)
		{
			// Same expansion as the host overload, starting from a network's PIFs instead of a
			// host's.
			return GetApiList(api.PIFs, GetApi);
		}

		#endregion

	}
}
