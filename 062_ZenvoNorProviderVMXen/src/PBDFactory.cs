/*
 * Resolves XenAPI PBD records from references or UUIDs through FactoryBase, using PBD.get_record
 * and PBD.get_by_uuid; HostFactory and SRFactory reach it as Factory.PBD to read a PBD's host or
 * SR.
 */
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// PBDFactory
	/// </summary>
	class PBDFactory : FactoryBase
	{
		// Constructor
		internal PBDFactory(Session session, XenApiFactory factory) : base(session, factory) { }
		internal PBDFactory(ApiCache cache, XenApiFactory factory) : base(cache, factory) { }


		// Method
		internal virtual PBD GetApi(XenRef<PBD> reference)
		{
			return this.GetApi(PBD.get_record, reference);
		}

		internal PBD GetApi(string uuid)
		{
			return GetApi(GetReference(uuid));
		}

		internal virtual XenRef<PBD> GetReference(string uuid)
		{
			return this.GetReference(PBD.get_by_uuid, uuid);
		}

		internal XenRef<PBD> GetReference(PBD api)
		{
			if ( api != null )
			{
				// The reference is looked up again from the PBD's uuid; a null PBD gives null.
				return GetReference(api.uuid);
			}
			return null;
		}
	}
}
