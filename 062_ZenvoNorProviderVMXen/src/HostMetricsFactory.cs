/*
 * Resolves XenAPI Host_metrics records from references, UUIDs or a Host, passing
 * Host_metrics.get_record and Host_metrics.get_by_uuid to the FactoryBase helpers.
 */
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// ハイパーバイザーメトリックスFactory
	/// </summary>
	class HostMetricsFactory : FactoryBase
	{
		// Constructor
		internal HostMetricsFactory(Session session, XenApiFactory factory) : base(session, factory) { }
		internal HostMetricsFactory(ApiCache cache, XenApiFactory factory) : base(cache, factory) { }


		// Method
		internal virtual Host_metrics GetApi(XenRef<Host_metrics> reference)
		{
			return this.GetApi(Host_metrics.get_record, reference);
		}

		internal Host_metrics GetApi(string uuid)
		{
			return GetApi(GetReference(uuid));
		}

		internal virtual XenRef<Host_metrics> GetReference(string uuid)
		{
			return this.GetReference(Host_metrics.get_by_uuid, uuid);
		}

		internal XenRef<Host_metrics> GetReference(Host_metrics api)
		{
			if (api != null)
			{
				return GetReference(api.uuid);
			}
			return null;
		}


		internal Host_metrics GetApi(Host host)
		{
			// Follows the host's metrics reference; the host is read directly, so it must be
			// non-null.
			return GetApi(host.metrics);
		}

	}
}
