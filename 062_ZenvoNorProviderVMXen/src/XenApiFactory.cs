/*
 * Keeps a process-wide registry of factory objects, one per Xen session (keyed by the session's
 * uuid) or per API cache (keyed by the cache's hash code), so callers holding the same session or
 * cache share one instance. GetInstance creates the entry on first request under a lock on the
 * static dictionary. Releace removes the entry, so the next GetInstance with that key builds a
 * fresh instance. Each instance builds its per-object-type factories only on first property
 * access. It hands them the cache when one was supplied, otherwise the session, together with a
 * reference to itself. Entries stay in the dictionary until they are explicitly released.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.Xen
{
    public class XenApiFactory
    {
        /// <summary>
        /// Static registry shared by every instance; every lookup, insert and removal in the shown
        /// code happens inside lock(factories). Session keys and cache keys live in the same
        /// dictionary.
        /// </summary>
        protected static Dictionary<String, XenApiFactory> factories =
            new Dictionary<String, XenApiFactory>();

        /// <summary>
        /// Only one of session and cache is set, depending on which constructor ran; the properties
        /// test cache for null to decide which one to pass on.
        /// </summary>
        private XenAPI.Session session;
        private ApiCache cache;
        /// <summary>
        /// The same string under which this instance is stored in factories.
        /// </summary>
        private string key;

        /// <summary>
        /// Each sub-factory field stays null until its property is first read; after that the
        /// created object is returned on every later read.
        /// </summary>
        private NetworkFactory network = null;
        private HostFactory host = null;
        private HostCpuFactory hostCpu = null;
        private HostMetricsFactory hostMetrics = null;
        private PBDFactory pbd = null;
        private PIFFactory pif = null;
        private PoolFactory pool = null;
        private SRFactory sr = null;
        private VBDFactory vbd = null;
        private VDIFactory vdi = null;
        private VIFFactory vif = null;
        private VMGuestMetricsFactory vmGuestMetrics = null;
        private VMMetricsFactory vmMetrics = null;
        private VMFactory vm = null;

        /// <summary>
        /// Session-backed instance: cache stays null, so every property builds its sub-factory from
        /// the session. The constructor is protected, so other code goes through GetInstance.
        /// </summary>
        protected XenApiFactory(XenAPI.Session session, String key)
        {
            this.key = key;
            this.session = session;
        }

        /// <summary>
        /// Cache-backed instance: cache is non-null, so every property builds its sub-factory from
        /// the cache and the session field is never read.
        /// </summary>
        protected XenApiFactory(ApiCache cache, String key)
        {
            this.key = key;
            this.cache = cache;
        }

        /// <summary>
        /// The check and the insert both sit inside one lock, so two threads asking for sessions
        /// with the same uuid, say "a", get the same instance rather than two. The first call
        /// creates and logs it, and the second returns the stored one.
        /// </summary>
        internal static XenApiFactory GetInstance(XenAPI.Session session)
        {
            string key = GetKey(session);
            lock (XenApiFactory.factories)
            {
                if (!factories.ContainsKey(key))
                {
                    Logger.TraceAll.Log("GetInstance Factory session Key:" + key);
                    factories[key] = new XenApiFactory(session, key);
                }

                return factories[key];
            }
        }

        /// <summary>
        /// The key is the cache's hash code written as a decimal string. The same cache object maps
        /// to the same entry as long as its hash code does not change.
        /// </summary>
        internal static XenApiFactory GetInstance(ApiCache cache)
        {
            string key = GetKey(cache);
            lock (XenApiFactory.factories)
            {
                if (!factories.ContainsKey(key))
                {
                    Logger.TraceAll.Log("GetInstance Factory cache Key:" + key);
                    factories[key] = new XenApiFactory(cache, key);
                }

                return factories[key];
            }
        }

        /// <summary>
        /// Resolves a session for the manager through SessionManager, passing cancelLock along,
        /// then reuses the session overload. Whether an existing instance is returned depends on
        /// the uuid of the session handed back.
        /// </summary>
        internal static XenApiFactory GetInstance(Model.Manager manager, object cancelLock)
        {
            return GetInstance(SessionManager.Instance.GetSession(manager, cancelLock));
        }

        internal static void Releace(XenAPI.Session session)
        {
            Releace(GetKey(session));
        }

        internal static void Releace(ApiCache cache)
        {
            Releace(GetKey(cache));
        }

        /// <summary>
        /// Removing a key that is not registered does nothing. Code that already holds the removed
        /// instance keeps using it, along with its cached sub-factories.
        /// </summary>
        private static void Releace(string key)
        {
            lock (XenApiFactory.factories)
            {
                if (factories.ContainsKey(key))
                {
                    Logger.TraceAll.Log("Releace Factory Key:" + key);
                    factories.Remove(key);
                }
            }
        }

        private static string GetKey(XenAPI.Session session)
        {
            return session.uuid;
        }

        private static string GetKey(ApiCache cache)
        {
            return cache.GetHashCode().ToString();
        }

        /// <summary>
        /// All the properties below follow this pattern: create on first read from cache if
        /// present, else from session, then return the stored object.
        /// </summary>
        internal NetworkFactory Network
        {
            get
            {
                if (network == null)
                {
                    network = (cache == null) ? new NetworkFactory(this.session, this) : new NetworkFactory(this.cache, this);
                }

                return network;
            }
        }

        internal HostFactory Host
        {
            get
            {
                if (host == null)
                {
                    host = (cache == null) ? new HostFactory(this.session, this) : new HostFactory(this.cache, this);
                }

                return host;
            }
        }

        internal HostCpuFactory HostCpu
        {
            get
            {
                if (hostCpu == null)
                {
                    hostCpu = (cache == null) ? new HostCpuFactory(this.session, this) : new HostCpuFactory(this.cache, this);
                }

                return hostCpu;
            }
        }

        internal HostMetricsFactory HostMetrics
        {
            get
            {
                if (hostMetrics == null)
                {
                    hostMetrics = (cache == null) ? new HostMetricsFactory(this.session, this) : new HostMetricsFactory(this.cache, this);
                }

                return hostMetrics;
            }
        }

        internal PBDFactory PBD
        {
            get
            {
                if (pbd == null)
                {
                    pbd = (cache == null) ? new PBDFactory(this.session, this) : new PBDFactory(this.cache, this);
                }

                return pbd;
            }
        }

        internal PIFFactory PIF
        {
            get
            {
                if (pif == null)
                {
                    pif = (cache == null) ? new PIFFactory(this.session, this) : new PIFFactory(this.cache, this);
                }

                return pif;
            }
        }

        internal PoolFactory Pool
        {
            get
            {
                if (pool == null)
                {
                    pool = (cache == null) ? new PoolFactory(this.session, this) : new PoolFactory(this.cache, this);
                }

                return pool;
            }
        }

        internal SRFactory SR
        {
            get
            {
                if (sr == null)
                {
                    sr = (cache == null) ? new SRFactory(this.session, this) : new SRFactory(this.cache, this);
                }

                return sr;
            }
        }

        internal VBDFactory VBD
        {
            get
            {
                if (vbd == null)
                {
                    vbd = (cache == null) ? new VBDFactory(this.session, this) : new VBDFactory(this.cache, this);
                }

                return vbd;
            }
        }

        internal VDIFactory VDI
        {
            get
            {
                if (vdi == null)
                {
                    vdi = (cache == null) ? new VDIFactory(this.session, this) : new VDIFactory(this.cache, this);
                }

                return vdi;
            }
        }

        internal VIFFactory VIF
        {
            get
            {
                if (vif == null)
                {
                    vif = (cache == null) ? new VIFFactory(this.session, this) : new VIFFactory(this.cache, this);
                }

                return vif;
            }
        }

        internal VMGuestMetricsFactory VMGuestMetrics
        {
            get
            {
                if (vmGuestMetrics == null)
                {
                    vmGuestMetrics = (cache == null) ? new VMGuestMetricsFactory(this.session, this) : new VMGuestMetricsFactory(this.cache, this);
                }

                return vmGuestMetrics;
            }
        }

        internal VMMetricsFactory VMMetrics
        {
            get
            {
                if (vmMetrics == null)
                {
                    vmMetrics = (cache == null) ? new VMMetricsFactory(this.session, this) : new VMMetricsFactory(this.cache, this);
                }

                return vmMetrics;
            }
        }

        /// <summary>
        /// Last sub-factory, built the same way; once created, it is reused for as long as this
        /// instance lives.
        /// </summary>
        internal VMFactory VM
        {
            get
            {
                if (vm == null)
                {
                    vm = (cache == null) ? new VMFactory(this.session, this) : new VMFactory(this.cache, this);
                }

                return vm;
            }
        }
    }
}
