using System;
using System.Collections.Generic;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// XenAPI Cache Class
    /// </summary>
    public class ApiCache
    {
        #region private fields

        /// <summary>
        /// cache of Host_cpu
        /// </summary>
        private Dictionary<string, Host_cpu> dicHostCpu;

        /// <summary>
        /// cache of Host
        /// </summary>
        private Dictionary<string, Host> dicHost;

        /// <summary>
        /// cache of Host_metrics
        /// </summary>
        private Dictionary<string, Host_metrics> dicHostMetrics;

        /// <summary>
        /// cache of Network
        /// </summary>
        private Dictionary<string, Network> dicNetwork;
        
        /// <summary>
        /// cache of PBD
        /// </summary>
        private Dictionary<string, PBD> dicPbd;

        /// <summary>
        /// cache of PIF
        /// </summary>
        private Dictionary<string, PIF> dicPif;

        /// <summary>
        /// cache of Pool
        /// </summary>
        private Dictionary<string, Pool> dicPool;

        /// <summary>
        /// cache of SR
        /// </summary>
        private Dictionary<string, SR> dicSr;

        /// <summary>
        /// cache of VBD
        /// </summary>
        private Dictionary<string, VBD> dicVbd;

        /// <summary>
        /// cache of VDI
        /// </summary>
        private Dictionary<string, VDI> dicVdi;
        
        /// <summary>
        /// cache of VIF
        /// </summary>
        private Dictionary<string, VIF> dicVif;

        /// <summary>
        /// cache of VM
        /// </summary>
        private Dictionary<string, XenAPI.VM> dicVm;

        /// <summary>
        /// cache of VM_guest_metrics
        /// </summary>
        private Dictionary<string, VM_guest_metrics> dicVmGuestMetrics;

        /// <summary>
        /// cache of VM_metrics
        /// </summary>
        private Dictionary<string, VM_metrics> dicVmMetrics;

        /// <summary>
        /// XenAPI Session
        /// </summary>
        private Session session;

        #endregion

        #region internal properties

        /// <summary>
        /// Gets all Host_cpu.
        /// </summary>
        internal Dictionary<string, Host_cpu> DicHostCpu
        {
            // Each list is loaded lazily on first access and then reused for the life of this
            // instance. Later changes on the server are not seen without a new ApiCache.
            get
            {
                if (dicHostCpu == null)
                {
                    // If the fetch fails, nothing is cached. Later reads then retry the fetch.
                    dicHostCpu = GetAllApi<Host_cpu>(Host_cpu.get_all_records);
                }

                return dicHostCpu;
            }
        }

        /// <summary>
        /// Gets all Host.
        /// </summary>
        internal Dictionary<string, Host> DicHost
        {
            get
            {
                if (dicHost == null)
                {
                    // This loads every host record in one call. A single lookup still pays for the
                    // whole list.
                    dicHost = GetAllApi<Host>(Host.get_all_records);
                }

                return dicHost;
            }
        }

        /// <summary>
        /// Gets all Host_metrics.
        /// </summary>
        internal Dictionary<string, Host_metrics> DicHostMetrics
        {
            get
            {
                if (dicHostMetrics == null)
                {
                    dicHostMetrics = GetAllApi<Host_metrics>(Host_metrics.get_all_records);
                }

                return dicHostMetrics;
            }
        }

        /// <summary>
        /// Gets all Network.
        /// </summary>
        internal Dictionary<string, Network> DicNetwork
        {
            get
            {
                if (dicNetwork == null)
                {
                    dicNetwork = GetAllApi<Network>(Network.get_all_records);
                }

                return dicNetwork;
            }
        }

        /// <summary>
        /// Gets all PBD.
        /// </summary>
        internal Dictionary<string, PBD> DicPbd
        {
            get
            {
                if (dicPbd == null)
                {
                    dicPbd = GetAllApi<PBD>(PBD.get_all_records);
                }

                return dicPbd;
            }
        }

        /// <summary>
        /// Gets all PIF.
        /// </summary>
        internal Dictionary<string, PIF> DicPif
        {
            get
            {
                if (dicPif == null)
                {
                    dicPif = GetAllApi<PIF>(PIF.get_all_records);
                }

                return dicPif;
            }
        }

        /// <summary>
        /// Gets all Pool.
        /// </summary>
        internal Dictionary<string, Pool> DicPool
        {
            get
            {
                if (dicPool == null)
                {
                    dicPool = GetAllApi<Pool>(Pool.get_all_records);
                }

                return dicPool;
            }
        }

        /// <summary>
        /// Gets all SR.
        /// </summary>
        internal Dictionary<string, SR> DicSr
        {
            get
            {
                if (dicSr == null)
                {
                    dicSr = GetAllApi<SR>(SR.get_all_records);
                }

                return dicSr;
            }
        }

        /// <summary>
        /// Gets all VBD.
        /// </summary>
        internal Dictionary<string, VBD> DicVbd
        {
            get
            {
                if (dicVbd == null)
                {
                    dicVbd = GetAllApi<VBD>(VBD.get_all_records);
                }

                return dicVbd;
            }
        }

        /// <summary>
        /// Gets all VDI.
        /// </summary>
        internal Dictionary<string, VDI> DicVdi
        {
            get
            {
                if (dicVdi == null)
                {
                    dicVdi = GetAllApi<VDI>(VDI.get_all_records);
                }

                return dicVdi;
            }
        }

        /// <summary>
        /// Gets all VIF.
        /// </summary>
        internal Dictionary<string, VIF> DicVif
        {
            get
            {
                if (dicVif == null)
                {
                    dicVif = GetAllApi<VIF>(VIF.get_all_records);
                }

                return dicVif;
            }
        }

        /// <summary>
        /// Gets all VM.
        /// </summary>
        internal Dictionary<string, XenAPI.VM> DicVm
        {
            get
            {
                if (dicVm == null)
                {
                    // This loads every VM record in one call, which can be the largest of these
                    // lists on a busy pool.
                    dicVm = GetAllApi<XenAPI.VM>(XenAPI.VM.get_all_records);
                }

                return dicVm;
            }
        }

        /// <summary>
        /// Gets all VM_guest_metrics.
        /// </summary>
        internal Dictionary<string, VM_guest_metrics> DicVmGuestMetrics
        {
            get
            {
                if (dicVmGuestMetrics == null)
                {
                    dicVmGuestMetrics = GetAllApi<VM_guest_metrics>(VM_guest_metrics.get_all_records);
                }

                return dicVmGuestMetrics;
            }
        }

        /// <summary>
        /// Gets all VM_metrics.
        /// </summary>
        internal Dictionary<string, VM_metrics> DicVmMetrics
        {
            get
            {
                if (dicVmMetrics == null)
                {
                    dicVmMetrics = GetAllApi<VM_metrics>(VM_metrics.get_all_records);
                }

                return dicVmMetrics;
            }
        }

        /// <summary>
        /// Gets the Session.
        /// </summary>
        internal Session Session
        {
            // The cache holds the session but does not own or close it. The session must stay
            // valid until every list that will be read has been loaded.
            get { return session; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the ApiCache class.
        /// </summary>
        /// <param name="session">XenAPI Session.</param>
        internal ApiCache(Session session)
        {
            // Nothing is fetched here. All server calls are deferred until a property is first
            // read.
            Logger.TraceAll.Log("Create API cache.");
            this.session = session;
        }

        /// <summary>
        /// Gets all record of XenAPI.
        /// </summary>
        /// <typeparam name="T">Any XenAPI Object.</typeparam>
        /// <returns>specified Object Dictionary.</returns>
        internal Dictionary<string, T> GetDictionary<T>() where T : XenObject
        {
            // The type is matched exactly against each cached type. The 'as' cast always succeeds
            // for a matched type because the dictionary's value type equals T.
            if (typeof(T) == typeof(Host_cpu))
            {
                return DicHostCpu as Dictionary<string, T>;
            }

            if (typeof(T) == typeof(Host))
            {
                return DicHost as Dictionary<string, T>;
            }

            if (typeof(T) == typeof(Host_metrics))
            {
                return DicHostMetrics as Dictionary<string, T>;
            }

            if (typeof(T) == typeof(Network))
            {
                return DicNetwork as Dictionary<string, T>;
            }

            if (typeof(T) == typeof(PBD))
            {
                return DicPbd as Dictionary<string, T>;
            }

            if (typeof(T) == typeof(PIF))
            {
                return DicPif as Dictionary<string, T>;
            }

            if (typeof(T) == typeof(Pool))
            {
                return DicPool as Dictionary<string, T>;
            }

            if (typeof(T) == typeof(SR))
            {
                return DicSr as Dictionary<string, T>;
            }

            if (typeof(T) == typeof(VBD))
            {
                return DicVbd as Dictionary<string, T>;
            }

            if (typeof(T) == typeof(VDI))
            {
                return DicVdi as Dictionary<string, T>;
            }

            if (typeof(T) == typeof(VIF))
            {
                return DicVif as Dictionary<string, T>;
            }

            if (typeof(T) == typeof(XenAPI.VM))
            {
                return DicVm as Dictionary<string, T>;
            }

            if (typeof(T) == typeof(VM_guest_metrics))
            {
                return DicVmGuestMetrics as Dictionary<string, T>;
            }

            if (typeof(T) == typeof(VM_metrics))
            {
                return DicVmMetrics as Dictionary<string, T>;
            }

            // A XenObject type with no cache field, including a subclass of a listed type, ends
            // here.
            throw new ArgumentException("Unsupported Type.");
        }

        /// <summary>
        /// Gets all record of XenAPI.
        /// </summary>
        /// <typeparam name="T">Any XenAPI Object</typeparam>
        /// <returns>specified Object list.</returns>
        internal List<T> GetList<T>() where T : XenObject
        {
            // A new list is built on every call, so callers may modify it without affecting the
            // cache. The records themselves are the same cached objects.
            if (typeof(T) == typeof(Host_cpu))
            {
                return ConvertFromDicToList(DicHostCpu) as List<T>;
            }
            
            if (typeof(T) == typeof(Host))
            {
                return ConvertFromDicToList(DicHost) as List<T>;
            }
            
            if (typeof(T) == typeof(Host_metrics))
            {
                return ConvertFromDicToList(DicHostMetrics) as List<T>;
            }
            
            if (typeof(T) == typeof(Network))
            {
                return ConvertFromDicToList(DicNetwork) as List<T>;
            }
            
            if (typeof(T) == typeof(PBD))
            {
                return ConvertFromDicToList(DicPbd) as List<T>;
            }
            
            if (typeof(T) == typeof(PIF))
            {
                return ConvertFromDicToList(DicPif) as List<T>;
            }
            
            if (typeof(T) == typeof(Pool))
            {
                return ConvertFromDicToList(DicPool) as List<T>;
            }
            
            if (typeof(T) == typeof(SR))
            {
                return ConvertFromDicToList(DicSr) as List<T>;
            }
            
            if (typeof(T) == typeof(VBD))
            {
                return ConvertFromDicToList(DicVbd) as List<T>;
            }
            
            if (typeof(T) == typeof(VDI))
            {
                return ConvertFromDicToList(DicVdi) as List<T>;
            }
            
            if (typeof(T) == typeof(VIF))
            {
                return ConvertFromDicToList(DicVif) as List<T>;
            }
            
            if (typeof(T) == typeof(XenAPI.VM))
            {
                return ConvertFromDicToList(DicVm) as List<T>;
            }
            
            if (typeof(T) == typeof(VM_guest_metrics))
            {
                return ConvertFromDicToList(DicVmGuestMetrics) as List<T>;
            }
            
            if (typeof(T) == typeof(VM_metrics))
            {
                return ConvertFromDicToList(DicVmMetrics) as List<T>;
            }

            // Types without a cache field are rejected the same way as in GetDictionary.
            throw new ArgumentException("Unsupported Type.");
        }

        /// <summary>
        /// Gets all object.
        /// </summary>
        /// <typeparam name="T">Any XenAPI Object</typeparam>
        /// <param name="method">XenAPI Get all Method.</param>
        /// <returns>specified Object Dictionary.</returns>
        private Dictionary<string, T> GetAllApi<T>(GetAllRecord<T> method) where T : XenObject
        {
            Logger.TraceAll.Log(typeof(T) + " start. exec  " + method + "\n");

            // When the call throws a Failure, it is logged and rethrown, so nothing is cached and
            // the next read retries.
            Dictionary<XenRef<T>, T> ret = new Dictionary<XenRef<T>, T>();

            try
            {
                // This is a single round trip returning every record of type T, keyed by opaque
                // reference.
                ret = method(session);
                Logger.TraceAll.Log("get all record.");
            }
            catch (Failure fail)
            {
                Logger.TraceAll.Log(XenApiUtilities.CreateErrorMessage(fail));
                throw;
            }

            Dictionary<string, T> dic = Convert<T>(ret);

            Logger.TraceAll.Log(typeof(T) + " end.");
            return dic;
        }
        
        /// <summary>
        /// Converts Dictionary with XenRef key to dictionary with string key.
        /// </summary>
        /// <typeparam name="T">Any Object.</typeparam>
        /// <param name="dic">The dictionary record with XenRef key.</param>
        /// <returns>The dictionary with string key.</returns>
        private static Dictionary<string, T> Convert<T>(Dictionary<XenRef<T>, T> dic) where T : XenObject
        {
            Dictionary<string, T> ret = new Dictionary<string, T>();
            foreach (KeyValuePair<XenRef<T>, T> pair in dic)
            {
                // The XenRef key is stored in its string form. Add would throw on a duplicate key,
                // but a dictionary returned by the server has unique keys.
                ret.Add(pair.Key, pair.Value);
            }

            return ret;
        }

        /// <summary>
        /// Converts Dictionary to list.
        /// </summary>
        /// <typeparam name="T">Any object</typeparam>
        /// <param name="dic">The dictionary record.</param>
        /// <returns>The list.</returns>
        private static List<T> ConvertFromDicToList<T>(Dictionary<string, T> dic) where T : XenObject
        {
            List<T> ret = new List<T>();

            // The list follows the dictionary's enumeration order, which is not guaranteed to be
            // stable.
            foreach (KeyValuePair<string, T> pair in dic)
            {
                ret.Add(pair.Value);
            }

            return ret;
        }

        /// <summary>
        /// Get the reference of XenAPI object which has specific UUID.
        /// </summary>
        /// <typeparam name="T">Any XenAPI Object</typeparam>
        /// <param name="uuid">uuid of XenAPI object.</param>
        /// <returns>XenAPI reference of object which has specific UUID.</returns>
        internal XenRef<T> GetByUuid<T>(string uuid) where T : XenObject
        {
            // Reading the dictionary loads the whole list on first use, then the search is a
            // linear scan by UUID.
            foreach (KeyValuePair<string, T> pair in GetDictionary<T>())
            {
                if (IsSame<T>(uuid, pair.Value))
                {
                    // The first match wins, and a new XenRef is built from the cached key string.
                    return new XenRef<T>(pair.Key);
                }
            }

            // Null means no cached record has this UUID.
            return null;
        }

        /// <summary>
        /// Compares UUID of XenAPI object.
        /// </summary>
        /// <typeparam name="T">Any XenAPI Object</typeparam>
        /// <param name="uuid">uuid of XenAPI object.</param>
        /// <param name="xenObject">XenAPI object.</param>
        /// <returns>When the same UUID returns true.</returns>
        private bool IsSame<T>(string uuid, T xenObject) where T : XenObject
        {
            // Each branch casts to the concrete type to reach its uuid field. The comparison is an
            // ordinal string equality, so letter case matters.
            if (typeof(T) == typeof(Host_cpu))
            {
                return (xenObject as Host_cpu).uuid == uuid;
            }
            
            if (typeof(T) == typeof(Host))
            {
                return (xenObject as Host).uuid == uuid;
            }
            
            if (typeof(T) == typeof(Host_metrics))
            {
                return (xenObject as Host_metrics).uuid == uuid;
            }
            
            if (typeof(T) == typeof(Network))
            {
                return (xenObject as Network).uuid == uuid;
            }
            
            if (typeof(T) == typeof(PBD))
            {
                return (xenObject as PBD).uuid == uuid;
            }
            
            if (typeof(T) == typeof(PIF))
            {
                return (xenObject as PIF).uuid == uuid;
            }
            
            if (typeof(T) == typeof(Pool))
            {
                return (xenObject as Pool).uuid == uuid;
            }
            
            if (typeof(T) == typeof(SR))
            {
                return (xenObject as SR).uuid == uuid;
            }
            
            if (typeof(T) == typeof(VBD))
            {
                return (xenObject as VBD).uuid == uuid;
            }
            
            if (typeof(T) == typeof(VDI))
            {
                return (xenObject as VDI).uuid == uuid;
            }
            
            if (typeof(T) == typeof(VIF))
            {
                return (xenObject as VIF).uuid == uuid;
            }
            
            if (typeof(T) == typeof(XenAPI.VM))
            {
                return (xenObject as XenAPI.VM).uuid == uuid;
            }
            
            if (typeof(T) == typeof(VM_guest_metrics))
            {
                return (xenObject as VM_guest_metrics).uuid == uuid;
            }
            
            if (typeof(T) == typeof(VM_metrics))
            {
                return (xenObject as VM_metrics).uuid == uuid;
            }
            
            // Types not in this list cannot be looked up by UUID even if the cache could hold
            // them.
            throw new ArgumentException("Unsupported Type.");
        }

        /// <summary>
        /// Gets all XenAPI object that spcified type.
        /// </summary>
        /// <typeparam name="T">Any XenAPI Object.</typeparam>
        /// <returns>All XenAPI objects list.</returns>
        internal List<XenRef<T>> GetAllReference<T>() where T : XenObject
        {
            List<XenRef<T>> list = new List<XenRef<T>>();
            // The references are rebuilt from the cached string keys. Their order follows
            // dictionary enumeration.
            foreach (KeyValuePair<string, T> pair in GetDictionary<T>())
            {
                list.Add(new XenRef<T>(pair.Key));
            }

            return list;
        }

        /// <summary>
        /// XenAPI's get all records method.
        /// </summary>
        /// <typeparam name="T">Any XenAPI Object.</typeparam>
        /// <param name="session">XenAPI Session.</param>
        /// <returns>All records keyed by reference.</returns>
        private delegate Dictionary<XenRef<T>, T> GetAllRecord<T>(Session session) where T : XenObject;
    }
}
