/*
 * Looks up XenAPI host CPU records and references by reference, uuid or owning host, passing the
 * XenAPI calls to FactoryBase helpers built over either a session or a cache.
 */
using System;
using System.Collections.Generic;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    internal class HostCpuFactory : FactoryBase
    {
        internal HostCpuFactory(Session session, XenApiFactory factory)
            : base(session, factory)
        {
        }

        internal HostCpuFactory(ApiCache cache, XenApiFactory factory)
            : base(cache, factory)
        {
        }

        internal virtual XenAPI.Host_cpu GetApi(XenAPI.XenRef<XenAPI.Host_cpu> reference)
        {
            return this.GetApi<XenAPI.Host_cpu>(XenAPI.Host_cpu.get_record, reference);
        }

        internal XenAPI.Host_cpu GetApi(String uuid)
        {
            return GetApi(GetReference(uuid));
        }

        internal virtual XenAPI.XenRef<XenAPI.Host_cpu> GetReference(String uuid)
        {
            return this.GetReference<XenAPI.Host_cpu>(XenAPI.Host_cpu.get_by_uuid, uuid);
        }

        internal XenAPI.XenRef<XenAPI.Host_cpu> GetReference(XenAPI.Host_cpu api)
        {
            // A null record yields null without any lookup; otherwise the record's uuid is
            // resolved again to get its reference.
            if (api != null)
            {
                return GetReference(api.uuid);
            }
            else
            {
                return null;
            }
        }

        internal List<XenAPI.Host_cpu> GetApiList(XenAPI.Host api)
        {
            // Each reference in the host's host_CPUs goes through GetApi to build the list.
            return this.GetApiList<Host_cpu>(api.host_CPUs, GetApi);
        }

        internal Host_cpu GetOnlyOneApiByHost(Host host)
        {
            if (host != null &&
                host.host_CPUs != null &&
                host.host_CPUs.Count != 0)
            {
                // The first non-null lookup wins, in list order: if the first reference gives null
                // and the second a record, the second is returned.
                foreach (XenAPI.XenRef<XenAPI.Host_cpu> apih in host.host_CPUs)
                {
                    XenAPI.Host_cpu api = GetApi(apih);
                    if (api != null)
                    {
                        return api;
                    }
                }
            }
            // Reached for a null host, a null or empty CPU list, or when every lookup gave null.
            return null;
        }
    }
}
