/*
 * Represents a resource pool entity. On top of ManagedEntity it adds vApp import and typed access
 * to the pool's owner, config and child-pool properties. ImportVApp starts an import into this
 * pool and returns an HttpNfcLease for the caller to drive. Instances are built from a reference,
 * from a property-collector result, or in bulk through CreateArray and the Connection factory.
 */
using System;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// ---------------------------------------------------------------------------
    /// <summary>
    /// Non Instantiable:
    ///  ResourcePool
    /// </summary>
    /// ---------------------------------------------------------------------------
    public class ResourcePool : ManagedEntity
    {
        /// <summary>
        /// folder and host are optional, and null is sent as a null reference rather than rejected.
        /// The returned lease reference is asserted non-null and wrapped with the reference-only
        /// HttpNfcLease constructor, which does not call UpdateProperties. Lease properties are
        /// therefore filled by later reads, such as the RefreshAll calls in WaitForReady.
        /// </summary>
        internal HttpNfcLease ImportVApp(ImportSpec spec, Folder folder, HostSystem host)
        {
            ManagedClass.Info.Log("called");

            ManagedObjectReference leaseRef = null;
            try
            {
                ManagedObjectReference folderRef = ((folder != null) ? (folder.Self) : (null));
                ManagedObjectReference hostRef = ((host != null) ? (host.Self) : (null));
                leaseRef = Conn.VimService.ImportVApp(this.Self, spec, folderRef, hostRef);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Failures are logged and wrapped in an OperationException. Unlike
                // HostStorageSystem, there is no separate WebException path.
                ManagedClass.Trace.Log("VMware ImportVApp API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }

            ManagedClass.Trace.AssertNotNull(leaseRef, "leaseRef");

            return new HttpNfcLease(Conn, leaseRef);
        }

        public static new string CLASS
        {
            get
            {
                return "ResourcePool";
            }
        }

        // -----------------------------------------------------------------------
        public ResourcePool(
                Connection conn,
                ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        public ResourcePool(
                Connection conn,
                ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        // オーバーライド
        protected override System.Collections.Generic.Dictionary<string, Type> CreatePropertyTable()
        {
            System.Collections.Generic.Dictionary<string, Type> h = base.CreatePropertyTable();
            // owner holds a single reference, and resourcePool holds the array of child pool
            // references that ResourcePools exposes.
            h.Add("owner", typeof(ManagedObjectReference));
            h.Add("config", typeof(ResourceConfigSpec));
            h.Add("resourcePool", typeof(ManagedObjectReference[]));
            return h;
        }

        // static 関数
        public static ResourcePool[] CreateArray(
                    Connection conn,
                    ManagedObjectReference[] mors)
        {
            // Makes one conn.CreateResourcePool call per reference, keeping the same length and
            // order. A null mors throws ArgumentNullException.
            return Array.ConvertAll(mors, new Converter<ManagedObjectReference, ResourcePool>(conn.CreateResourcePool));
        }

        public static ResourcePool[] CreateArray(
                    Connection conn,
                    ObjectContent[] ocs)
        {
            return Array.ConvertAll(ocs, new Converter<ObjectContent, ResourcePool>(conn.CreateResourcePool));
        }

        // owner
        public static string PROP_Owner { get { return "owner"; } }
        public ManagedObjectReference Owner
        {
            get
            {
                object obj = GetProperty("owner");
                return (ManagedObjectReference)obj;
            }
        }

        public ManagedObjectReference RefreshOwner()
        {
            object obj = Refresh("owner");
            return (ManagedObjectReference)obj;
        }

        public void TouchOwner()
        {
            Touch("owner");
        }

        // config
        public static string PROP_Config { get { return "config"; } }
        /// <summary>
        /// Casts the GetProperty result to ResourceConfigSpec. A null stays null, and a value of
        /// another type throws InvalidCastException.
        /// </summary>
        public ResourceConfigSpec Config
        {
            get
            {
                object obj = GetProperty("config");
                return (ResourceConfigSpec)obj;
            }
        }

        public ResourceConfigSpec RefreshConfig()
        {
            object obj = Refresh("config");
            return (ResourceConfigSpec)obj;
        }

        public void TouchConfig()
        {
            Touch("config");
        }

        // resourcePool
        public static string PROP_ResourcePools { get { return "resourcePool"; } }
        /// <summary>
        /// Returns raw references only. Passing them with a Connection to CreateArray turns them
        /// into ResourcePool objects.
        /// </summary>
        public ManagedObjectReference[] ResourcePools
        {
            get
            {
                object obj = GetProperty("resourcePool");
                return (ManagedObjectReference[])obj;
            }
        }

        public ManagedObjectReference[] RefreshResourcePools()
        {
            object obj = Refresh("resourcePool");
            return (ManagedObjectReference[])obj;
        }

        public void TouchResourcePools()
        {
            Touch("resourcePool");
        }
    }
}
