/*
 * Resolves XenAPI Network records by reference or UUID and lists networks, either all of them
 * through Network.get_all_records or those reachable from one host. The per-host list walks the
 * host's PIFs through Factory.PIF, follows each PIF's network reference and keeps each network
 * once.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Xen;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// ネットワークFactory
	/// </summary>
	class NetworkFactory : FactoryBase
	{
		// Constructor
		internal NetworkFactory(Session session, XenApiFactory factory) : base(session, factory) { }
		internal NetworkFactory(ApiCache cache, XenApiFactory factory) : base(cache, factory) { }


		// Method
		internal virtual XenAPI.Network GetApi(XenRef<XenAPI.Network> reference)
		{
			return this.GetApi(XenAPI.Network.get_record, reference);
		}

		internal XenAPI.Network GetApi(string uuid)
		{
			return GetApi(GetReference(uuid));
		}

		internal virtual XenRef<XenAPI.Network> GetReference(string uuid)
		{
			return this.GetReference(XenAPI.Network.get_by_uuid, uuid);
		}

		internal XenRef<XenAPI.Network> GetReference(XenAPI.Network api)
		{
			if (api != null)
			{
				return GetReference(api.uuid);
			}
			return null;
		}

		private XenAPI.Network GetApi(PIF pif)
		{
			// Fetches the network a PIF is attached to; within this class only GetApiList(Host)
			// calls it.
			return GetApi(pif.network);
		}


        /// <summary>
        /// 指定ホスト サーバが利用可能なネットワークオブジェクトリストを取得します
		/// ネットワークノードが存在しない場合は空のリストを返却します。
        /// </summary>
        /// <param name="api">指定されたホストオブジェクト</param>
        /// <returns>ネットワークAPIリスト</returns>
		internal List<XenAPI.Network> GetApiList(Host api)
		{
			List<XenAPI.Network> retList = new List<XenAPI.Network>();

			foreach(PIF pif in Factory.PIF.GetApiList(api))
			{
				XenAPI.Network network = GetApi(pif);
				if(network == null)
				{
					// A PIF whose network record cannot be fetched is logged and skipped, so one
					// missing network does not end the whole list.
					Logger.TraceAll.Log("Network not found.");
					continue;
				}

				// Several PIFs can lead to one network, so repeats are dropped by List.Contains
				// and the first-seen order is kept.
				if(!retList.Contains(network))
				{
					retList.Add(network);
				}
			}

			return retList;
		}


        /// <summary>
        /// ネットワークオブジェクトリストを取得します
        /// </summary>
        /// <returns>ネットワークAPIリスト</returns>
		internal List<XenAPI.Network> GetApiList()
		{
            return this.GetAllApi<XenAPI.Network>(XenAPI.Network.get_all_records);
		}

	}
}
