/*
 * Wraps a vSphere cluster and walks from it to the objects it holds. Static finders fetch cluster
 * records with only the name and host properties. A scan fills the datastore list, attaches the
 * parent datacenter, then builds, batch-refreshes and scans each host, passing on the network-only
 * flag. Objects already in the shared ManagedObjectPack are reused instead of recreated. After a
 * refresh, the datacenter's distributed switches update their port objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PV = ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    public class ClusterComputeResource : ComputeResourceBase
    {
        /// <summary>
        /// Set by Scan(pack, bool) before the base scan runs and read by ScanNext, which hands it
        /// to every HostSystem.Scan; the one-argument Scan leaves the last value in place.
        /// </summary>
        private bool isOnlyNetwork = false;

        /// <summary>
        /// Any exception is logged and turned into an empty array, so callers see a failed query
        /// the same way as a connection with no clusters.
        /// </summary>
        static VimApi.ObjectContent[] RetrieveAll(Connection conn, string[] properties)
        {
            try
            {
                return conn.RetrieveClusterComputeResource(properties);
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("conn.RetrieveClusterComputeResource() failed : " + e);
                return new VimApi.ObjectContent[0];
            }
        }

        /// <summary>
        /// Only name and host are requested, so other properties must be fetched later.
        /// </summary>
        public static ClusterComputeResource[] FindAll(Connection conn)
        {
            ManagedClass.Verbose.Log("called");

            string[] proeprties = new string[] { PROP_Name, PROP_Host };
            return CreateArray(conn, RetrieveAll(conn, proeprties));
        }

        public static ClusterComputeResource FindByName(Connection conn, string name, bool ignoreCase)
        {
            ManagedClass.Verbose.Log("called : " + name);

            string[] proeprties = new string[] { PROP_Name, PROP_Host };

            VimApi.ObjectContent[] list = RetrieveAll(conn, proeprties);
            VimApi.ObjectContent found = FindByName(list, name, ignoreCase);
            if (found != null)
                return new ClusterComputeResource(conn, found);
            return null;
        }

        /// <summary>
        /// Starts an asynchronous add-host operation and returns a Task wrapping the server's task
        /// reference.
        /// </summary>
        internal Task AddHost(string host, string user, string password, string thumbprint)
        {
            VimApi.HostConnectSpec conn = new VimApi.HostConnectSpec();
            conn.hostName = host;
            conn.userName = user;
            conn.password = password;
            conn.sslThumbprint = thumbprint;

            VimApi.ManagedObjectReference mor = null;
            try
            {
                mor = Conn.VimService.AddHost_Task(Self, conn, true, null, null);
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new PV::OperationException(message, e);
            }

            ManagedClass.Trace.AssertNotNull(mor, String.Format(Resource.VimApiNullReturnError, Task.CLASS, "AddHost_Task"));

            return new Task(Conn, mor);
        }

        /// <summary>
        /// The key starts with an asterisk and is not in the property table; the value is assigned
        /// only by ScanNext, not read from the server.
        /// </summary>
        public HostSystem[] HostSystems
        {
            get { return (HostSystem[])GetProperty("*HostSystems"); }
            private set { SetProperty("*HostSystems", value); }
        }

        public Datastore[] DatastoreObjects
        {
            get { return (Datastore[])GetProperty("*DatastoreObjects"); }
            private set { SetProperty("*DatastoreObjects", value); }
        }

        public Datacenter DatacenterObject
        {
            get { return (Datacenter)GetProperty("*DatacenterObject"); }
            private set { SetProperty("*DatacenterObject", value); }
        }

        /// <summary>
        /// Returns without change when there is no parent datacenter. A datacenter already in the
        /// pack is reused, so clusters under it share one instance; a new one is added to the pack
        /// before it is refreshed and scanned, so later clusters in the same pack take the first
        /// branch and it is scanned once.
        /// </summary>
        internal void SetParentDatacenter(ManagedObjectPack pack)
        {
            Datacenter dc = Datacenter.GetParentDatacenter(this);
            if (dc == null)
                return;

            Logger.Information.Trace5("called : " + dc.Self.Value);

            if (pack.Contains(dc.Self))
            {
                DatacenterObject = (Datacenter)pack.Get(dc.Self);
            }
            else
            {
                pack.Add(dc);
                DatacenterObject = dc;
                dc.RefreshDatastores();
                if (!dc.Conn.ValidateManagerVersion40Under(dc.Conn.ServiceContent.about))
                {
                    dc.RefreshNetworkFolder();
                }
                dc.Scan(pack, true);
            }

            return;
        }

        /// <summary>
        /// HostのScanが始まる前準備を行う
        /// コレクト時に時間のかかる部分の開始
        /// </summary>
        /// <param name="pack"></param>
        protected override void PreScan(ManagedObjectPack pack)
        {
            // Runs only when file collection is enabled and the cluster lists datastores.
            if (RegistryUtility.EnableCollectFile && Datastores != null)
            {
                Datastore[] datastores = Datastore.CreateArray(Conn, Datastores);
                // Browserを取得するために事前にデータを取る
                ManagedObjectPack tmp = new ManagedObjectPack(Conn);
                // A separate pack lets the info and browser properties of all datastores come back
                // in one Refresh before each datastore is scanned into the main pack.
                Array.ForEach<Datastore>(datastores,  (Datastore m) => tmp.Add(m) );
                tmp.Refresh(Datastore.CLASS, new string[] { Datastore.PROP_DatastoreInfo, Datastore.PROP_Browser });
                foreach (Datastore sub in datastores)
                    sub.Scan(pack);
            }
            return;
        }

        public void Scan(ManagedObjectPack pack, bool isOnlyNetowrk)
        {
            isOnlyNetwork = isOnlyNetowrk;
            this.Scan(pack);
        }

        /// <summary>
        /// Datastores and the parent datacenter go into the pack before the hosts. The hosts share
        /// a temporary pack so their VM, datastore, parent and network properties arrive in one
        /// Refresh before each host is scanned; with no hosts, HostSystems becomes an empty array.
        /// </summary>
        protected override void ScanNext(ManagedObjectPack pack)
        {
            Logger.Information.Trace5("called : " + this.Self.Value);

            DatastoreObjects = Datastore.GetInstances(pack, Conn, Datastores);
            SetParentDatacenter(pack);

            List<HostSystem> hosts = new List<HostSystem>();
            if (Host != null && Host.Length != 0)
            {
                Array.ForEach<VimApi.ManagedObjectReference>(Host, (VimApi.ManagedObjectReference mor) => hosts.Add(new HostSystem(Conn, mor) ) );
            }

            ManagedObjectPack hostPack = new ManagedObjectPack(Conn);
            hosts.ForEach(m => hostPack.Add(m));
            hostPack.Refresh(HostSystem.CLASS, new string[] { HostSystem.PROP_VM, HostSystem.PROP_Datastores, ManagedEntity.PROP_Parent, HostSystem.PROP_Networks });
            foreach (HostSystem m in hosts)
            {
                m.Scan(pack,isOnlyNetwork);
            }

            HostSystems = hosts.ToArray();

            Logger.Information.Trace5("end");
        }

        protected override void PostRefresh(ManagedObjectPack pack)
        {
            // Without a datacenter object there are no switches to update.
            if (DatacenterObject == null)
                return;
            foreach (DistributedVirtualSwitchBase m in DatacenterObject.DvSwitchObjects)
            {
                m.UpdateDvPortObjects();
            }
        }

        public static string CLASS { get { return "ClusterComputeResource"; } }

        public ClusterComputeResource(Connection conn, VimApi.ManagedObjectReference mor) : base(conn, mor) { }

        public ClusterComputeResource(Connection conn, VimApi.ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        /// <summary>
        /// Adds no entries; the base table is used unchanged.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> properties = base.CreatePropertyTable();
            return properties;
        }

        /// <summary>
        /// Array.ConvertAll throws on a null array instead of returning an empty one.
        /// </summary>
        public static ClusterComputeResource[] CreateArray(Connection conn, VimApi.ManagedObjectReference[] mors)
        {
            return Array.ConvertAll(mors, conn.CreateClusterComputeResource);
        }

        public static ClusterComputeResource[] CreateArray(Connection conn, VimApi.ObjectContent[] ocs)
        {
            return Array.ConvertAll(ocs, conn.CreateClusterComputeResource);
        }
    }
}
