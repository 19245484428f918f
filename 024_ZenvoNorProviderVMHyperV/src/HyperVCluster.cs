/*
 * Wraps one failover cluster reached through WMI in the root\MSCluster namespace and keeps
 * cluster-wide state for the provider: node scopes, CSV and partition paths, a resource cache, a
 * VmID-to-UUID cache and a resource-to-CSV cache. The constructor connects the scope and, when
 * asked, calls Update, which fills this state in a fixed order and rebuilds the resource cache on
 * a background thread that must finish before the cache is read. Resource and group queries hold
 * ResourceLock or GroupLock as readers, while creations and deletions hold them as writers. Node
 * scopes that fail to connect stay in the node table as null and are retried on demand. VM
 * registration, migration, disk attachment and CSV changes run as WMI method calls on cluster
 * objects, with errors logged and then swallowed or rethrown as provider exceptions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Management;
using System.Security.Cryptography;
using System.Threading;
using System.Linq;

using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Relies on the base class for the WMI class, property and method name constants, and for
    /// helpers such as Condition, GetString, GetValue, InvokeMethod and ManagementErrorException,
    /// which appear here without qualification.
    /// </summary>
    internal class HyperVCluster : HyperVWMIBase
    {
        // --------------------------------
        // member fields
        // --------------------------------
        private string domain = "";
        /// <summary>
        /// Cluster WMI scope. Clear sets it to null, and the Scope property rebuilds it on the next
        /// access. Members that read this field directly instead of going through Scope see null in
        /// between.
        /// </summary>
        private ManagementScope scope;
        /// <summary>
        /// Maps a short node name to its node scope. A null value marks a node that is a cluster
        /// member but whose scope could not be created or initialized; UpdateNodes and GetNodeScope
        /// retry those. Writes happen under a lock on the dictionary itself.
        /// </summary>
        private Dictionary<string, HyperVScope> nodetable;
        private string clustername;
        private string csvpath;
        /// <summary>
        /// Set from the cluster's EnableSharedVolumes value; any nonzero value counts as enabled.
        /// </summary>
        private bool iscsvsupport;
        /// <summary>
        /// CSV root paths, each ending in a backslash. UpdateCSVList replaces the list as a whole,
        /// and GetCSVPath matches paths against these prefixes in list order.
        /// </summary>
        private List<string> csvlist = new List<string>();
        /// <summary>
        /// Cluster disk partition paths, each ending in a backslash, replaced as a whole by
        /// UpdateClusterPartitionList.
        /// </summary>
        private List<string> clusterpartitionlist = new List<string>();
        private Manager clustermanager;
        /// <summary>
        /// Readers hold this while querying cluster resources; CreateResource and DeleteResource
        /// take the writer side. Where it is combined with the ResourceCache monitor, this lock is
        /// always taken first.
        /// </summary>
        private ReaderWriterLock ResourceLock; // for CRUD access on Resources
        /// <summary>
        /// Readers hold this while looking up resource groups; CreateGroup and DeleteGroup take the
        /// writer side around creation and deletion.
        /// </summary>
        private ReaderWriterLock GroupLock; // for CRUD access on Groups
        /// <summary>
        /// Background thread started by Update(true) to rebuild ResourceCache; it is null after
        /// Update(false). The constructor joins it, and GetResourceProperties expects it to have
        /// finished.
        /// </summary>
        private Thread ResourceThread;
        // for ResourceCache
        private Dictionary<string, ResourceProperties> ResourceCache = new Dictionary<string, ResourceProperties>();
        // for VMCache (key:VmID, value:UUID)
        private Dictionary<Guid, Guid> VMCache = new Dictionary<Guid, Guid>();
        //for VM Deletion Queue
        internal List<string> DeleteVM = new List<string>();
        /// <summary>
        /// Cluster group cached by GetMasterNode and fetched again there when the related node
        /// lookup fails.
        /// </summary>
        private ManagementObject clustergroup;

        // for VM Storage Cache
        private Dictionary<string, List<string>> CSVCache = new Dictionary<string, List<string>>();
        
        /// <summary>
        /// Column list for projected resource queries. Inside this class, the name
        /// ResourceProperties used as a value means this array; used as a type, it means the
        /// ResourceProperties type. Both uses appear side by side below.
        /// </summary>
        private static string[] ResourceProperties = new string[]
        { // for ResourceCache
            "Name",
            "Type",
            "PrivateProperties",
        };

        // --------------------------------

        internal ManagementScope Scope
        {
            // Builds the scope on first access or after Clear. It does not call Connect, so
            // ManagementScope connects on the first query made through it.
            get
            {
                if (scope == null)
                {
                    InitializeScope();
                }
                return scope;
            }
        }

        internal string ClusterName
        {
            get
            {
                return clustername;
            }
        }

        /// <summary>
        /// Root path read from SharedVolumesRoot in UpdateClusterName; it stays null until that
        /// read succeeds. IsCSVPath compares paths against it.
        /// </summary>
        internal string CSVPath
        {
            get
            {
                return csvpath;
            }
        }

        internal bool IsCSVSupport
        {
            get
            {
                return iscsvsupport;
            }
        }

        /// <summary>
        /// Manager holding the cluster host name, address and credentials; node scopes copy their
        /// credentials from it.
        /// </summary>
        internal Manager Manager
        {
            get
            {
                return clustermanager;
            }
            set
            {
                clustermanager = value;
            }
        }

        /// <summary>
        /// Partition paths with a trailing backslash; the setter replaces the list outright.
        /// </summary>
        internal List<string> ClusterPartitionList
        {
            get
            {
                return clusterpartitionlist;
            }
            set
            {
                clusterpartitionlist = value;
            }
        }
        
        // --------------------------------
        // constructors
        // --------------------------------
        internal HyperVCluster(Manager manager, bool DoInitialize)
        {
            // Both locks must exist before any query runs, since Update and every lookup helper
            // acquire them.
            ResourceLock = new ReaderWriterLock();
            GroupLock = new ReaderWriterLock();
            clustermanager = manager;
            // Creates the scope from the manager's host name and credentials. Connect is called
            // explicitly below so that connection errors surface in this constructor instead of on
            // a later query.
            InitializeScope();
            try
            {
                scope.Connect();
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A thread abort passes through unchanged instead of being turned into a
                // ConnectionException.
                throw;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Clearing first leaves the object reporting IsConnected false if a caller still
                // holds it after the exception.
                Clear();
                throw new ZenvoNor.Provider.ConnectionException(
                    string.Format(Resources.MSG_CONNECTION_ERROR_CLUSTER, manager.HostName));
            }
            catch (System.UnauthorizedAccessException ex)
            {
                // Access-denied errors become a CertificationException rather than a
                // ConnectionException, so callers can tell rejected credentials from an
                // unreachable host.
                CertificationException e = new CertificationException(
                    string.Format(Resources.MSG_ACCESS_DENIED, manager.HostName), ex);
                Clear();
                throw e;
            }
            catch (ManagementException ex)
            {
                Error.Log("Error: ManagementException ErrorCode: {0}", ex.ErrorCode);
                Clear();
                // InvalidNamespace means the root\MSCluster namespace is not available on the
                // host, so a separate message is used. Every other management error gets the
                // general cluster connection message.
                if (ex.ErrorCode == ManagementStatus.InvalidNamespace)
                {
                    throw new ZenvoNor.Provider.ConnectionException(
                        string.Format(Resources.MSG_CONNECTION_ERROR_MSCLUSTER, manager.HostName), ex);
                }
                throw new ZenvoNor.Provider.ConnectionException(
                    string.Format(Resources.MSG_CONNECTION_ERROR_CLUSTER, manager.HostName), ex);
            }
            catch (Exception ex)
            {
                Clear();
                throw new ZenvoNor.Provider.ConnectionException(
                    string.Format(Resources.MSG_CONNECTION_ERROR_CLUSTER, manager.HostName), ex);
            }

            // A scope that still reports itself not connected after Connect is treated as a failed
            // connection.
            if (!scope.IsConnected)
            {
                Clear();
                throw new ZenvoNor.Provider.ConnectionException(
                    string.Format(Resources.MSG_CONNECTION_ERROR_CLUSTER, manager.HostName));
            }

            // The node table must exist before Update runs, because UpdateNodes fills it and
            // UpdateVMCache reads it.
            nodetable = new Dictionary<string, HyperVScope>();

            // With DoInitialize false, the caller must call Update itself before the node, CSV or
            // cache members hold any data.
            if (DoInitialize)
            {
                try
                {
                    // Update(true) starts the resource cache thread and fills everything else on
                    // this thread. The Join that follows also waits for the cache.
                    Update(true);
                    // waiting for CRUD of ResourceCache finished!
                    ResourceThread.Join();
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // If this thread is aborted while waiting, the cache thread is aborted too.
                    // The runtime raises the ThreadAbortException again at the end of this catch
                    // block, so construction still fails.
                    AbortResourceThread();
                }
            }
        }

        /// <summary>
        /// Refreshes cluster state in a fixed order. The name and domain come first, because
        /// CreateNewScope appends the domain to node names. The CSV and partition lists come next,
        /// then the nodes, whose scopes UpdateVMCache reads. With DoCacheUpdate true, the resource
        /// cache is rebuilt on a background thread that runs alongside these steps. That thread is
        /// returned so the caller can join it; otherwise null is returned.
        /// </summary>
        internal Thread Update(bool DoCacheUpdate)
        {
            if (DoCacheUpdate)
            {
                // Update ResourceCache first to speed-up.
                ResourceThread = new Thread(new ThreadStart(UpdateResourceCache));
                // A background thread does not keep the process alive if it is still running at
                // shutdown.
                ResourceThread.IsBackground = true;
                ResourceThread.Start();
            }
            else
            {
                ResourceThread = null;
            }

            UpdateClusterName();
            UpdateDomain();
            UpdateCSVList();
            UpdateClusterPartitionList();
            UpdateNodes();
            UpdateVMCache();
            UpdateCSVCache();
            return ResourceThread;
        }

        internal void AbortResourceThread()
        {
            // ThreadState is a set of flags, so the Stopped bit is tested with a mask. A thread
            // that has already finished is left alone.
            if (ResourceThread != null && (ResourceThread.ThreadState & ThreadState.Stopped) != ThreadState.Stopped)
            {
                try
                {
                    // Failures to abort are only logged, never rethrown.
                    ResourceThread.Abort();
                }
                catch (Exception ex)
                {
                    Debug.Log("Failed to abort resource thread: {0}", ex);
                }
            }
        }

        /// <summary>
        /// Updates the cached name only when the cluster reports a non-null name that differs from
        /// it. The log entry says whether this is the first value or a rename.
        /// </summary>
        private void UpdateClusterName()
        {
            using (ManagementObject clusterobj = HyperVWMI.GetCluster(this))
            {
                string ClusterObjName = (string)clusterobj[PROPERTY_NAME];
                if (ClusterObjName != null && clustername != ClusterObjName)
                {
                    if (clustername == null)
                    {
                        Debug.Log("Cluster Name: {0}", ClusterObjName);
                    }
                    else
                    {
                        Debug.Log("Cluster name has been changed. New Name: {0}.", ClusterObjName);
                    }

                    clustername = ClusterObjName;
                }

				try
				{
                    // If reading either property throws a ManagementException, the previous values
                    // stay. iscsvsupport is assigned before csvpath is read, so it can change even
                    // when csvpath does not.
                    iscsvsupport = GetValue<uint>(clusterobj, PROPERTY_ENABLE_SHARED_VOLUMES) != 0; //not 0 is enable
                    Debug.Log("Enable CSV : {0}", iscsvsupport);
                    csvpath = GetString(clusterobj, PROPERTY_SHARED_VOLUMES_ROOT);
                    Debug.Log("CSV Root Path: {0}", csvpath);
				}
				catch (ManagementException)
				{
					Debug.Log("Failed to get CSV Path",new object[]{});
				}
            }
        }

        /// <summary>
        /// Derives the domain suffix from a fully qualified name. With an IP address configured, it
        /// asks the cluster for the domain controller that created its network name; otherwise a
        /// dotted host name is used directly. For "node1.a.b" the first dot is at index 5, and
        /// Substring keeps ".a.b" with its leading dot, so a short name plus domain reads
        /// "node1.a.b". A name without dots, or no name at all, leaves domain empty.
        /// </summary>
        private void UpdateDomain()
        {
            string name = null;
            if (clustermanager.IpAddress != null)
            {
                // the DC information will be retrieved not from the IP of DC but the name of DC
                name = GetCreatingDC();
            }
            else if (clustermanager.HostName.Contains("."))
            {
                // FQDN
                name = clustermanager.HostName;
            }
            if (name != null)
            {
                int index = name.IndexOf('.');
                if (index != -1)
                {
                    domain = name.Substring(index);
                    Debug.Log("Domain: {0}", domain);
                    return;
                }
            }
            domain = "";
        }

        /// <summary>
        /// Walks the resources of the cluster group through the group-to-resource association. It
        /// returns the CreatingDC private property of the first network-name resource that has
        /// private properties. It returns null when no such resource is found. Any exception,
        /// including a failed group lookup, is logged and also yields null.
        /// </summary>
        private string GetCreatingDC()
        {
            try
            {
                using (ManagementObject group = this.GetClusterGroup())
                {
                    RelatedObjectQuery rq = new RelatedObjectQuery(
                        group.Path.Path,
                        CLASS_CLUSTER_RESOURCE,
                        CLASS_CLUSTER_RESOURCE_GROUP_TO_RESOURCE,
                        null, null, null, null, false);

                    // The early return inside the loop still passes through the finally below, so
                    // the reader lock is released on that path too.
                    ResourceLock.AcquireReaderLock(Timeout.Infinite);
                    try
                    {
                        foreach (ManagementObject mo in GetInstances(scope, rq))
                        {
                            using (mo)
                            {
                                string type = (string)mo[PROPERTY_TYPE];

                                if (type == RESOURCE_TYPE_NETWORK_NAME)
                                {
                                    using (ManagementBaseObject pp = mo[PROPERTY_PRIVATE_PROPERTIES] as ManagementBaseObject)
                                    {
                                        if (pp != null)
                                        {
                                            return pp[PROPERTY_CREATING_DC] as string;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        ResourceLock.ReleaseReaderLock();
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to get CreatingDC Info: {0}", ex.ToString());

                return null;
            }
        }

        /// <summary>
        /// Holds the group reader lock only for the query itself. The caller owns the returned
        /// object and must dispose it.
        /// </summary>
        private ManagementObject GetClusterGroup()
        {
            GroupLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                return GetClusterGroup(scope);
            }
            finally
            {
                GroupLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Static, so other classes can find the group whose GroupType is 1 through their own
        /// scope. It returns whatever HyperVWMI.GetSelectedInstance yields for that condition.
        /// </summary>
        internal static ManagementObject GetClusterGroup(ManagementScope ClusterScope)
        {
            string condition = Condition("GroupType", 1);

            return HyperVWMI.GetSelectedInstance(ClusterScope, CLASS_CLUSTER_RESOURCE_GROUP, condition);
        }

        /// <summary>
        /// Returns the name of the group whose GroupType is 2. UnregisterVM and
        /// RemoveDiskDependency move disks back into this group, and AddDiskDependency only takes
        /// disks whose group still has this type.
        /// </summary>
        private string GetAvailableStorageGroupName()
        {
            string condition = Condition("GroupType", 2);
            GroupLock.AcquireReaderLock(Timeout.Infinite);
			try
			{
                using (ManagementObject group = HyperVWMI.GetSelectedInstance(Scope, CLASS_CLUSTER_RESOURCE_GROUP, condition))
                {
                    return GetString(group, PROPERTY_NAME);
                }
			}
			finally
			{
                GroupLock.ReleaseReaderLock();
			}
        }

        /// <summary>
        /// Returns the OS version of the first non-null node scope the dictionary yields, or an
        /// empty string when no node is connected. Which node answers is not fixed by this code.
        /// </summary>
        internal string GetVersion()
        {
            foreach (HyperVScope s in nodetable.Values)
            {
                if (s != null)
                {
                    return s.OSVersion;
                }
            }
            Debug.Log("Failed to get the OS version.", new object[] { });
            return string.Empty;
        }
        // --------------------------------
        // member methods
        // --------------------------------

        internal void UpdateNodes()
        {
            // candidates to be removed
            List<string> removelist = new List<string>();

            // copy from the current node table
            foreach (string node in nodetable.Keys)
            {
                // Every known node starts as a removal candidate. Each one the cluster still
                // reports is taken off the list below, so whatever remains afterwards has left the
                // cluster.
                removelist.Add(node);
            }

            // select nodes from the cluster by using CLASS_CLUSTER_NODE
            SelectQuery q = new SelectQuery(CLASS_CLUSTER_NODE);
            // Maps each initialization thread to its scope, so a failure seen after Join can be
            // traced back to its node table entry.
            Dictionary<Thread, HyperVScope> InitScopeList = new Dictionary<Thread, HyperVScope>();

            using (ManagementObjectCollection moc = HyperVWMI.GetInstances(Scope, q))
            {
                foreach (ManagementObject mo in moc)
                {
                    using (mo)
                    {
                        string foundnode = mo[PROPERTY_NAME] as string;
                        if (foundnode == null)
                        {
                            Debug.Log("Failed to get cluster node name", new object[] { });
                            continue;
                        }
                        // A known node keeps its entry. If its scope is null from an earlier
                        // failure, a new scope is created and initialized the same way as for a
                        // new node.
                        if (nodetable.ContainsKey(foundnode))
                        {
                            // remove it form the removelist 
                            removelist.Remove(foundnode);

                            // create a new node scope if the scope is null
                            if (nodetable[foundnode] == null)
                            {
                                // Scopes are created without initialization and initialized on
                                // separate threads started here. Several nodes therefore
                                // initialize in parallel, and all of them are joined at the end of
                                // this method.
                                HyperVScope s = CreateNewScope(foundnode, false);
                                StartInitializeScope(s, InitScopeList);
                                
                                // RegisterNode ignores a null scope, so a node whose creation
                                // failed again keeps its null entry.
                                RegisterNode(foundnode, s);
                            }
                        }
                        else
                        {
                            // new node is found: add it into the table
                            Debug.Log("New Node: {0}", foundnode);
                            // A new node is added even when CreateNewScope returned null. The null
                            // entry then makes it appear in GetUnconnectedNodeList.
                            HyperVScope s = CreateNewScope(foundnode, false);
                            StartInitializeScope(s, InitScopeList);
                            
                            bool lockWasTaken = false;
                            try
                            {
                                // Monitor.Enter with lockWasTaken, paired with the finally below,
                                // behaves like a lock statement on nodetable.
                                Monitor.Enter(nodetable, ref lockWasTaken);
                                nodetable.Add(foundnode, s);
                            }
                            finally
                            {
                                if (lockWasTaken)
                                {
                                    Monitor.Exit(nodetable);
                                }
                            }
                        }
                    }
                }
            }

            // remove node from the nodetable
            foreach(string removenode in removelist)
            {
                Debug.Log("Node removed: {0}", removenode);
                bool lockWasTaken = false;
                try
                {
                    Monitor.Enter(nodetable, ref lockWasTaken);
                    // A live scope is first released through HyperVWMI.Instance.DeleteScope; a
                    // null entry has nothing to release.
                    if (nodetable[removenode] != null)
                    {
                        HyperVWMI.Instance.DeleteScope(nodetable[removenode].Manager);
                    }
                    nodetable.Remove(removenode);
                }
                finally
                {
                    if (lockWasTaken)
                    {
                        Monitor.Exit(nodetable);
                    }
                }
            }
            // Joining happens only after all scopes are in the table, so other threads can already
            // see new entries while their initialization is still running.
            if (InitScopeList.Count != 0)
            {
                TraceAll.Log("Join Start");
                foreach (KeyValuePair<Thread, HyperVScope> InitScope in InitScopeList)
                {
                    InitScope.Key.Join();
                    // InitException is read after Join, when the initialization thread has
                    // finished with it.
                    Exception InitException = InitScope.Value.InitException;
                    if (InitException != null)
                    {
                        bool lockWasTaken = false;
                        try
                        {
                            Monitor.Enter(nodetable, ref lockWasTaken);
                            foreach (KeyValuePair<string, HyperVScope> node in nodetable)
                            {
                                // Entries are matched by scope reference. After a failed
                                // initialization the entry is set back to null, so the node is
                                // retried by the next UpdateNodes or GetNodeScope. The break
                                // leaves the loop right after the write, so the enumerator is
                                // never advanced over the changed dictionary.
                                if (node.Value == InitScope.Value)
                                {
                                    nodetable[node.Key] = null;
                                    Debug.Log("Node({0}) is cleared.", node.Key);
                                    break;
                                }
                            }
                        }
                        finally
                        {
                            if (lockWasTaken)
                            {
                                Monitor.Exit(nodetable);
                            }
                        }
                    }
                }
                TraceAll.Log("Join End");
            }
            else
            {
                Debug.Log("There is no scope need to initialize.", new object[] { });
            }
        }

        /// <summary>
        /// Builds one VolumeInfo per CSV from a query limited to Name and FaultState. A handled
        /// query failure gives an empty list. Any other exception is logged, and the volumes built
        /// so far are returned.
        /// </summary>
        internal List<VolumeInfo> GetCSVInfoList()
        {
            List<VolumeInfo> volumeInfoList = new List<VolumeInfo>();

            try
            {
                SelectQuery q = new SelectQuery(CLASS_CLUSTER_SHARED_VOLUME, null, new string[] { PROPERTY_NAME, PROPERTY_FAULT_STATE });
                List<ManagementObject> list = GetInstances(Scope, q);
                if (list != null)
                {
                    foreach (ManagementObject mo in list)
                    {
                        using (mo)
                        {
                            // GetDiskPartitionInfo fills in sizes, the SCSI address and the disk
                            // identifier from the related partition and disk objects.
                            VolumeInfo vi = GetDiskPartitionInfo(mo);
                            volumeInfoList.Add(vi);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to obtain CSV Info. {0}", ex);
            }
            return volumeInfoList;
        }

        /// <summary>
        /// Returns Physical Disk resources that are CSVs; GetClusterAvailableDisk below uses the
        /// same condition with false. Both return null when the query fails with a handled error,
        /// and the caller must dispose each returned object.
        /// </summary>
        private List<ManagementObject> GetCSVResources()
        {
            string condition = Condition(PROPERTY_TYPE, "Physical Disk", PROPERTY_IS_CLUSTER_SHARED_VOLUME, true);
            SelectQuery q = new SelectQuery(CLASS_CLUSTER_RESOURCE, condition);
            return GetInstances(Scope, q);
        }

        internal List<ManagementObject> GetClusterAvailableDisk()
        {
            string condition = Condition(PROPERTY_TYPE, "Physical Disk", PROPERTY_IS_CLUSTER_SHARED_VOLUME, false);
            SelectQuery q = new SelectQuery(CLASS_CLUSTER_RESOURCE, condition);
            return GetInstances(Scope, q);
        }

        /// <summary>
        /// Returns the quorum resource related to the given cluster object. The result is null when
        /// there is none or the query fails with a handled error.
        /// </summary>
        internal ManagementObject GetQuorumDisk(ManagementObject cluster)
        {
            return GetRelatedInstance(Scope,
                cluster,
                CLASS_CLUSTER_RESOURCE,
                CLASS_CLUSTER_CLUSTER_TO_QUORUM_RESOURCE);
        }

        /// <summary>
        /// Lists the signatures of non-CSV physical disk resources that are neither in use nor the
        /// quorum disk. The quorum signature is read before the lock is taken. Signatures are
        /// compared as decimal strings and then parsed, so "305419896" is added as 305419896.
        /// </summary>
        internal List<UInt32> GetDiskSignatureOfAvailableDisk()
        {
            List<UInt32> disks = new List<uint>();
            string QuorumDiskSignature = GetQuorumDiskSignature();
            ResourceLock.AcquireReaderLock(Timeout.Infinite);

            try
            {
                List<ManagementObject> resources = GetClusterAvailableDisk();

                foreach (ManagementObject resource in resources)
                {
                    // exclude disk in use and free volume as quorum disk on a guest cluster
                    using (resource)
                    {
                        // IsDiskInUse counts a disk as used when one of its partitions has a path
                        // other than its own volume GUID path.
                        if (IsDiskInUse(resource))
                        {
                            continue;
                        }

                        ManagementBaseObject props = (ManagementBaseObject)resource[PROPERTY_PRIVATE_PROPERTIES];
                        using (props)
                        {
                            string signature = props[PROPERTY_DISK_SIGNATURE].ToString();
                            if (!string.IsNullOrEmpty(signature) &&
                                   !signature.Equals(QuorumDiskSignature))
                            {
                                disks.Add(UInt32.Parse(signature));
                            }
                        }
                    }
                }
            }
            finally
            {
                ResourceLock.ReleaseReaderLock();
            }
            return disks;
        }

        /// <summary>
        /// Follows the chain resource → cluster disk → partitions. For each partition, the expected
        /// path is built from its VolumeGuid; Guid.ToString("B") wraps the GUID in braces, giving
        /// \\?\Volume{...}. A partition whose Path differs from that, ignoring case, makes the disk
        /// count as in use. A missing, empty or all-zero GUID returns false at once, even if later
        /// partitions would differ. A disk with no related disk object or no partitions is not in
        /// use.
        /// </summary>
        private bool IsDiskInUse(ManagementObject clusterResource)
        {
            using (ManagementObject mDisk = GetRelatedInstance(Scope,
                clusterResource,
                CLASS_CLUSTER_DISK,
                CLASS_CLUSTER_RESOURCE_TO_DISK))
            {
                if (mDisk != null)
                {
                    using (ManagementObjectCollection partitions = HyperVWMI.GetRelatedInstances(Scope,
                        mDisk,
                        CLASS_CLUSTER_DISKPARTITION,
                        CLASS_CLUSTER_DISK_TO_PARTITION))
                    {
                        if(partitions != null)
                        {
                            foreach (ManagementObject partition in partitions)
                            {
                                using (partition)
                                {
                                    string guidStr = GetString(partition, PROPERTY_VOLUME_GUID);
                                    if (string.IsNullOrEmpty(guidStr))
                                    {
                                        Debug.Log("The GUID of volume is null.", new object[] { });
                                        return false;
                                    }

                                    Guid guid = new Guid(guidStr);
                                    if (Guid.Empty.Equals(guid))
                                    {
                                        return false;
                                    }
                                    string volume = string.Format("\\\\?\\Volume{0}", guid.ToString("B"));
                                    if (!volume.Equals(GetString(partition, PROPERTY_PATH), StringComparison.OrdinalIgnoreCase))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Scans every Physical Disk resource for a DiskSignature equal to Signature and returns
        /// the first match, which the caller must dispose. Non-matching resources are disposed
        /// here. A signature of 0 returns null without any query.
        /// </summary>
        internal ManagementObject GetPhysicalDisk(UInt32 Signature)
        {
            if (Signature != 0)
            {
                string condition = Condition(PROPERTY_TYPE, "Physical Disk");
                ResourceLock.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    using (ManagementObjectCollection resources = HyperVWMI.GetSelectedInstances(Scope, CLASS_CLUSTER_RESOURCE, condition))
                    {
                        foreach (ManagementObject resource in resources)
                        {
                            ManagementBaseObject params_out = (ManagementBaseObject)resource[PROPERTY_PRIVATE_PROPERTIES];
                            using (params_out)
                            {
                                if (GetValue<uint>(params_out, PROPERTY_DISK_SIGNATURE) == Signature)
                                {
                                    return resource;
                                }
                                resource.Dispose();
                            }
                        }
                    }
                }
                finally
                {
                    ResourceLock.ReleaseReaderLock();
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a Physical Disk resource by name. A null or empty name returns null without
        /// querying, and a handled query failure also yields null.
        /// </summary>
        internal ManagementObject GetPhysicalDisk(string PhysicalDiskName)
        {
            ManagementObject physicaldisk;

            if (!string.IsNullOrEmpty(PhysicalDiskName))
            {
                string condition = Condition(PROPERTY_TYPE, "Physical Disk", PROPERTY_NAME, PhysicalDiskName);
                
                ResourceLock.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    physicaldisk =  GetSelectedInstance(Scope, CLASS_CLUSTER_RESOURCE, condition);
                }
                finally
                {
                    ResourceLock.ReleaseReaderLock();
                }
            }
            else
            {
                return null;
            }

            return physicaldisk;
        }

        /// <summary>
        /// Writes DiskRunChkDsk on the disk resource. AddDiskDependency writes 6; the code paths
        /// that move a disk back to the GroupType 2 group write 0.
        /// </summary>
        internal void SetDiskRunChkDsk(ManagementObject Disk, uint value)
        {
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add(PROPERTY_DISK_RUN_CHK_DSK, value);
            SetResourcePrivateProperties(Disk, properties);
        }

        /// <summary>
        /// Returns the quorum resource's DiskSignature as a string. The result is null when the
        /// quorum resource is missing or its type is not Physical Disk.
        /// GetDiskSignatureOfAvailableDisk compares this string as text.
        /// </summary>
        internal string GetQuorumDiskSignature()
        {
            string QuorumDiskSignature = null;

            using (ManagementObject cluster = HyperVWMI.GetSelectedInstance(Scope, CLASS_CLUSTER_CLUSTER, null))
            {
                using (ManagementObject dPartition = GetQuorumDisk(cluster))
                {
                    if (dPartition != null && GetString(dPartition, PROPERTY_TYPE).Equals("Physical Disk"))
                    {
                        using (ManagementBaseObject params_out = (ManagementBaseObject)dPartition[PROPERTY_PRIVATE_PROPERTIES])
                        {
                            QuorumDiskSignature = params_out[PROPERTY_DISK_SIGNATURE].ToString();
                        }
                    }
                }
            }
            return QuorumDiskSignature;
        }

        /// <summary>
        /// Returns the name of the first CSV disk resource whose State equals ResourceState.Failed.
        /// Null means the query failed or no resource has failed. An exception during the scan
        /// returns an empty string instead, so the two outcomes can be told apart.
        /// </summary>
        internal string GetFailedCSVResourceName()
        {
            List<ManagementObject> SharedResources = GetCSVResources();
            if (SharedResources == null)
            {
                Debug.Log("There is no failed CSV resource.", new object[] { });
                return null;
            }

            try
            {
                foreach (ManagementObject cdResource in SharedResources)
                {
                    using (cdResource)
                    {
                        // Failed
                        if (Convert.ToInt32(cdResource[PROPERTY_STATE]) == (int)ResourceState.Failed)
                        {
                            Debug.Log("Failed CSV Resource found: {0}", cdResource[PROPERTY_NAME]);
                            return cdResource[PROPERTY_NAME] as string;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                Debug.Log("CSV Resource Exception: {0}", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Fills a VolumeInfo for one CSV object; a null object gives a VolumeInfo with only an
        /// empty Name. Sizes come from the related partition and are multiplied by 1024*1024, so a
        /// TotalSize of 2048 becomes 2147483648 bytes. The related disk's SCSI port, bus, target
        /// and LUN are narrowed to UInt16. Together with the node that owns the disk resource, they
        /// are used to look up the disk identifier. The reader lock covers the whole chain of
        /// related queries.
        /// </summary>
        private VolumeInfo GetDiskPartitionInfo(ManagementObject mo)
        {
            VolumeInfo result = new VolumeInfo();
            if (mo == null)
            {
                Debug.Log("Failed to get DiskPartition", new object[] { });
                result.Name = string.Empty;
                return result;
            }
            result.Name = mo[PROPERTY_NAME] as string;
            // FaultState is parsed from its text form into a UInt32 before the enum cast, so it
            // does not depend on which boxed numeric type WMI returns.
            result.FaultState = (CSVStatus)UInt32.Parse(mo[PROPERTY_FAULT_STATE].ToString());

            // VolumeInfo.IsoAvailable property is for symbolic link,
            // however, HyperV does not have symbolic link.
            // So set IsoAvailable property always true.
            result.IsoAvailable = true;

            ResourceLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                using (ManagementObject partition = GetRelatedInstance(
                    Scope,
                    mo,
                    CLASS_CLUSTER_DISKPARTITION))
                {
                    if (partition != null)
                    {
                        result.TotalSizeByte = UInt64.Parse(partition[PROPERTY_TOTALSIZE].ToString())*1024UL*1024UL;
                        result.FreespaceByte = UInt64.Parse(partition[PROPERTY_FREESPACE].ToString())*1024UL*1024UL;

                        using (ManagementObject obj = GetRelatedInstance(
                            Scope,
                            partition,
                            CLASS_CLUSTER_DISK,
                            CLASS_CLUSTER_DISK_TO_PARTITION))
                        {
                            result.SCSIBus = (UInt16)GetValue<UInt32>(obj, PROPERTY_SCSI_BUS);
                            result.SCSILogicalUnit = (UInt16)GetValue<UInt32>(obj, PROPERTY_SCSI_LUN);
                            result.SCSIPort = (UInt16)GetValue<UInt32>(obj, PROPERTY_SCSI_PORT);
                            result.SCSITargetId = (UInt16)GetValue<UInt32>(obj, PROPERTY_SCSI_TARGET_ID);

                            // The disk identifier is read through the registry class of the node
                            // that owns the disk resource. Without an owner, UniqueId stays unset
                            // and only a log entry is written.
                            string Node = GetNodeToActiveResource(obj);
                            if (string.IsNullOrEmpty(Node))
                            {
                                Debug.Log("Failed to get owner node by CSV disk. Cluster:{0} CSV disk:{1}", ClusterName, result.Name);
                            }
                            else
                            {
                                // GetNodeScope strips any domain part from Node and may create
                                // that node's scope on demand.
                                using (ManagementClass reg = HyperVWMI.GetRegClass(GetNodeScope(Node)))
                                {
                                    byte[] identifier = HyperVWMI.GetDiskIdentifier(reg, result.SCSIPort, result.SCSIBus, result.SCSITargetId, result.SCSILogicalUnit);
                                    if (identifier != null)
                                    {
                                        DiskIdentifier i = new DiskIdentifier(identifier);
                                        result.UniqueId = i.Identifier;
                                    }
                                    else
                                    {
                                        Info.Log("Get disk identifier is failure from {0}. Disk:{1}", Node, result.Name);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("Failed to get DiskPartition for {0}: {1}", result.Name, mo.Path);
                    }
                }
            }
            finally
            {
                ResourceLock.ReleaseReaderLock();
            }

            return result;
        }

        

        /// <summary>
        /// Finds the cluster resource for a disk through the resource-to-disk association. The
        /// result is null when none exists or on a handled error.
        /// </summary>
        private ManagementObject GetResourceToDisk(ManagementObject disk)
        {
            return GetRelatedInstance(Scope,
                disk,
                CLASS_CLUSTER_RESOURCE,
                CLASS_CLUSTER_RESOURCE_TO_DISK);
        }

        /// <summary>
        /// Walks disk → resource → active node and returns the node's Name. When either link is
        /// missing, it logs an entry and returns null.
        /// </summary>
        internal string GetNodeToActiveResource(ManagementObject disk)
        {
            using (ManagementObject resource = GetResourceToDisk(disk))
            {
                if (resource != null)
                {
                    using (ManagementObject activeNode = GetRelatedInstance(Scope,
                        resource,
                        CLASS_CLUSTER_NODE,
                        CLASS_CLUSTER_NODE_TO_ACTIVE_RESOURCE))
                    {
                        if (activeNode != null)
                        {
                            return GetString(activeNode, PROPERTY_NAME);
                        }
                        else
                        {
                            Debug.Log("The owner node of resource is not found.", new object[] { });
                        }
                    }
                }
                else
                {
                    Debug.Log("Specified disk resource is not existed.", new object[] { });
                }
            }
            return null;
        }

        // --------------------------------
        // Processing of CSV update call for VM Storage Cache
        // --------------------------------
        internal void UpdateCSVCache()
        {
            // Rebuilds the resource-to-CSV cache in two passes and swaps it in only after both
            // finish. The first pass reads each CSV-to-resource association and takes the quoted
            // key out of each object path. A key written as C:\\ClusterStorage\\Volume1 between
            // quotes is then reduced by Replace to C:\ClusterStorage\Volume1. The second pass
            // gives every Physical Disk resource not yet seen an empty list. Any exception is
            // logged and leaves the previous cache in place.
            try
            {
                SelectQuery q = new SelectQuery(CLASS_CLUSTER_CLUSTER_SHARED_VOLUME_TO_RESOURCE);
                Dictionary<string, List<string>> CacheData = new Dictionary<string, List<string>>();
                using (ManagementObjectCollection moc = HyperVWMI.GetInstances(Scope, q))
                {
                    foreach (ManagementObject mo in moc)
                    { 
                        using(mo)
                        {
                            // This local csvpath hides the csvpath field inside the loop; the
                            // field is not changed here.
                            string csvpath = mo[PROPERTY_GROUP_COMPONENT] as string;
                            string resourcename = mo[PROPERTY_PART_COMPONENT] as string;
                            csvpath = QuotedString(csvpath);
                            // collapse the doubled backslashes of the object path
                            csvpath = csvpath.Replace("\\\\", "\\"); 
                            resourcename = QuotedString(resourcename);
                            List<string> CSVList = null;
                            // Each resource gets one list, and each path is stored in it only
                            // once.
                            if(!CacheData.TryGetValue(resourcename, out CSVList))
                            {
                                CSVList = new List<string>();
                            }
                            if(!CSVList.Contains(csvpath))
                            {                                
                                CSVList.Add(csvpath);
                                CacheData[resourcename] = CSVList;
                            }
                            Debug.Log("Resource[{0}]:CSV[{1}]",resourcename, csvpath);
                        }
                    }
                }
                string condition = Condition(PROPERTY_TYPE, "Physical Disk");
                q = new SelectQuery(CLASS_CLUSTER_RESOURCE,condition);
                using (ManagementObjectCollection moc = HyperVWMI.GetInstances(Scope, q))
                {
                    foreach (ManagementObject mr in moc)
                    {
                        using (mr)
                        {
                            string resourcename = mr[PROPERTY_NAME] as string;
                            // A physical disk resource with no CSV still gets an entry, so
                            // GetCSVName finds it without forcing another rebuild.
                            if (!CacheData.ContainsKey(resourcename))
                            {
                                Debug.Log("Resource[{0}]:CSV[Empty]",resourcename);
                                CacheData[resourcename] = new List<string>();
                            }
                        }
                    }
                }

                // The lock is taken on the dictionary currently in the field, and the field is
                // then pointed at the new one.
                lock(CSVCache)
                {
                    CSVCache = CacheData;
                    Trace.Log("CSVCache updated.");
                }
            }
            catch(Exception ex)
            {
                Debug.Log("exception:" + ex.ToString());
            }

        }

        /// <summary>
        /// Looks the resource up in CSVCache. On a miss, the cache is rebuilt once and searched
        /// again. If the resource is still missing, an empty list is stored for it so later calls
        /// are answered from the cache. The returned list is the instance held in the cache, not a
        /// copy.
        /// </summary>
        internal List<string> GetCSVName(string resource)
        {
            List<string> CSVList = null;
            lock (CSVCache)
            {
                if (!CSVCache.TryGetValue(resource, out CSVList))
                {
                    Debug.Log("Resource[{0}] not found in cache.", resource);
                }
            }
            if (CSVList == null)
            {
                // not found, update cache
                UpdateCSVCache();
                lock(CSVCache)
                {
                    if (!CSVCache.TryGetValue(resource, out CSVList))
                    {
                        // get from CSVCache again
                        // if not present, set empty list
                        Debug.Log("Retry failed. Creating an empty list.");
                        CSVList = new List<string>();
                        CSVCache[resource] = CSVList;
                    }
                }
            }
            return CSVList;
        }

        // --------------------------------
        // Processing of Node update call 
        // --------------------------------
        internal void RegisterNode(string nodename, HyperVScope nodescope)
        {
            // A non-null scope replaces any existing entry for the node; a null scope leaves the
            // table unchanged.
            if (nodescope != null)
            {
                lock (nodetable)
                {
                    Debug.Log("New node scope: {0}", nodename);
                    nodetable[nodename] = nodescope;
                }
            }
        }
        
        // --------------------------------
        // Processing of CSV update call
        // --------------------------------
        internal void UpdateCSVList()
        {
            // Rebuilds the CSV root list from each CSV's Name with a trailing backslash added, so
            // "C:\ClusterStorage\Volume1" is stored as "C:\ClusterStorage\Volume1\". GetCSVPath
            // relies on that separator when matching prefixes and removes it from the path it
            // returns.
            List<string> CSVList  = new List<string>();
            SelectQuery q = new SelectQuery(CLASS_CLUSTER_SHARED_VOLUME,null,new string[] {PROPERTY_NAME});
            using (ManagementObjectCollection moc = HyperVWMI.GetInstances(Scope, q))
            {
                foreach (ManagementObject mo in moc)
                {
                    using (mo)
                    {                        
                        string csvPath = PathSupplementation(mo[PROPERTY_NAME] as string);
                        Debug.Log("CSV Path: {0}", csvPath);
                        CSVList.Add(csvPath);
                    }
                }
            }
            csvlist = CSVList;
        }

        //Update VM in Cluster Shared Volume
        internal void UpdateSharedVolumeList(HyperVVM vm)
        {
            // Refreshes the CSV list, then appends partitions of the VM's host machine, taken from
            // the model layer, whose names start with a double backslash. If the machine or its
            // partitions cannot be found, the list holds only the refreshed CSV roots. Appended
            // entries last until the next UpdateCSVList replaces the list.
            UpdateCSVList();
            //add VM storage in Shared Volume
            List<string> FailoverStorage = new List<string>();
            //get all DiskPartition
            Machine target_machine = DaoUtility.GetMachineByHostManager(vm.Scope.Manager);
            if(target_machine == null)
            {
                Trace.Log("Can not get machine by host manager:{0}",vm.Scope.Manager.HostName);
                return;
            }
            List<ZenvoNor.Model.DiskPartition> PartitionList = DaoUtility.GetDiskPartitions(target_machine);
            if(PartitionList == null)
            {
                Trace.Log("Can not get diskpartitions of machine:{0}",target_machine.Name);
                return;
            }
            foreach (ZenvoNor.Model.DiskPartition dp in PartitionList)
            {
                //filter Shared Volume patch
                if(dp.Name.StartsWith(@"\\"))
                {
                    FailoverStorage.Add(dp.Name);
                }
            }
            csvlist.AddRange(FailoverStorage);
        }

        /// <summary>
        /// Rebuilds the partition path list with a trailing backslash added to each path; a null or
        /// empty Path is stored as it is.
        /// </summary>
        private void UpdateClusterPartitionList()
        {
            List<string> PartitionList  = new List<string>();
            SelectQuery q = new SelectQuery(CLASS_CLUSTER_DISKPARTITION);
            using (ManagementObjectCollection moc = HyperVWMI.GetInstances(Scope, q))
            {
                foreach (ManagementObject mo in moc)
                {
                    using (mo)
                    {
                        
                        string partitionPath = PathSupplementation(GetString(mo, PROPERTY_PATH));
                        Debug.Log("Cluster partition path: [{0}]", partitionPath);
                        PartitionList.Add(partitionPath);
                    }
                }
            }
            clusterpartitionlist = PartitionList;
        }

        /// <summary>
        /// Copies the non-null scopes while holding the lock, so callers can iterate the copy
        /// without holding it.
        /// </summary>
        internal List<HyperVScope> GetNodeScopes()
        {
            List<HyperVScope> scopelist = new List<HyperVScope>();

            lock (nodetable)
            {
                foreach (HyperVScope s in nodetable.Values)
                {
                    if(s != null)
                    {
                        scopelist.Add(s);
                    }
                }
            }
            return scopelist;
        }

        /// <summary>
        /// Accepts a short or qualified node name and keeps the part before the first dot, so
        /// "node1.a.b" becomes "node1"; a name starting with a dot is rejected. An entry whose
        /// scope is null is re-created here, with initialization on this thread, and stored only if
        /// creation succeeds. Unknown nodes and failed re-creation both give null.
        /// </summary>
        internal HyperVScope GetNodeScope(string nodename)
        {
            HyperVScope s = null;
            if (nodename == null)
            {
                return null;
            }
            string name;
            int index = nodename.IndexOf(".");
            if (index == 0)
            {
                Debug.Log("Wrong Node Name: {0}", nodename);
                return null;
            }
            else if (index != -1)
            {
                name = nodename.Substring(0, index);
                TraceAll.Log("{0} -> {1}", nodename, name);
            }
            else
            {
                name = nodename;
            }
            if (nodetable.TryGetValue(name, out s))
            {
                if (s == null)
                {
                    s = CreateNewScope(name, true);
                    if (s != null)
                    {
                        lock (nodetable)
                        {
                            nodetable[name] = s;
                        }
                    }
                }
                return s;
            }
            return null;
        }
        
        /// <summary>
        /// Reads QuorumTypeValue from the cluster that the given node scope belongs to. A missing
        /// cluster object throws OperationException. A failed read is passed to
        /// ManagementErrorException and, if that returns, also ends in OperationException.
        /// </summary>
        internal static uint GetClusterMajoritySetting(HyperVScope scope)
        {
            uint QuorumTypeValue = 0;
            using (ManagementObject cluster = HyperVWMI.GetCluster(scope.Cluster))
            {
                if (cluster == null)
                {
                    Debug.Log("Get Cluster_Cluster object error form host({0})", scope.Cluster.Manager.HostName);
                    throw new OperationException(string.Format(
                            Resources.MSG_CONNECTION_ERROR_MSCLUSTER,
                            scope.Cluster.Manager.HostName));
                }
                try
                {
                    QuorumTypeValue = (uint)cluster[PROPERTY_QUORUM_TYPE_VALUE];
                }
                catch (Exception ex)
                {
                    Debug.Log("Get QuorumTypeValue error form host({0}). {1}", scope.Cluster.Manager.HostName, ex.Message);
                    ManagementErrorException(string.Format(Resources.MSG_ERROR_GET_QUORUM_TYPE), ex);
                    throw new OperationException(string.Format(Resources.MSG_ERROR_GET_QUORUM_TYPE));
                }
            }
            return QuorumTypeValue;
        }

        /// <summary>
        /// Maps a model machine to its host manager, then resolves that manager's host name like
        /// the string overload does.
        /// </summary>
        internal HyperVScope GetNodeScope(Machine node)
        {
            Manager Host = DaoUtility.GetHostManagerByHost(node);
            return GetNodeScope(Host.HostName);
        }

        /// <summary>
        /// Lists every node, connected or not, with the domain suffix appended: "node1" becomes
        /// "node1.a.b" when domain is ".a.b".
        /// </summary>
        internal List<string> GetNodeList()
        {
            List<string> nodelist = new List<string>();
            lock (nodetable)
            {
                foreach (string name in nodetable.Keys)
                {
                    nodelist.Add(name + domain);
                }
            }
            return nodelist;
        }

        /// <summary>
        /// Lists nodes whose scope is null, with the domain suffix appended in the same way.
        /// </summary>
        internal List<string> GetUnconnectedNodeList()
        {
            List<string> unconnlist = new List<string>();
            lock (nodetable)
            {
                foreach (KeyValuePair<string, HyperVScope> pair in nodetable)
                {
                    if (pair.Value == null)
                    {
                        unconnlist.Add(pair.Key + domain);
                    }
                }
            }
            return unconnlist;
        }

        /// <summary>
        /// Builds a node Manager from the cluster manager. The host name is the short node name
        /// plus domain, the user ID is domain-qualified by GetUserID, and the password is copied in
        /// its stored form without being decoded here. Any failure is logged and yields null.
        /// Connection and initialization errors log just their message; other errors log the full
        /// exception. With DoInitialize false, the caller starts initialization through
        /// StartInitializeScope.
        /// </summary>
        private HyperVScope CreateNewScope(string newnode, bool DoInitialize)
        {
            Manager m = new Manager();
            m.Type = ManagerType.HyperVNode;
            m.HostName = newnode + domain;
            m.UserId = GetUserID(clustermanager);
            m.Password = clustermanager.Password;

            HyperVScope scope = null;
            try
            {
                scope = HyperVWMI.Instance.GetScope(m, DoInitialize);
                // The node scope keeps a reference back to this cluster; GetClusterMajoritySetting
                // reaches the cluster through it.
                scope.Cluster = this;
            }
            catch (Exception scex)
            {
                string Error;
                if (scex is ConnectionException)
                {
                    Error = scex.Message;
                }
                else if (scex is VMServerInitializingException)
                {
                    Error = scex.Message;
                }
                else
                {
                    Error = scex.ToString();
                }
                Debug.Log("Failed to create node({0}) scope: {1} ", newnode, Error);
            }
            return scope;
        }

        /// <summary>
        /// Registers the scope's initialization thread for UpdateNodes to join. A null thread means
        /// there is nothing to wait for.
        /// </summary>
        private void StartInitializeScope(HyperVScope s, Dictionary<Thread, HyperVScope> InitScopeList)
        {
            if (s != null)
            {
                Thread t = s.GetInitializeThread();
                if (t != null)
                {
                    InitScopeList.Add(t, s);
                }
            }
            else
            {
                Debug.Log("Specified scope is invalid", new object[] { });
            }
        }

        /// <summary>
        /// Only reports whether a scope object exists. It does not probe the connection;
        /// CheckConnection does that.
        /// </summary>
        internal bool IsConnected()
        {
            return (scope != null);
        }

        /// <summary>
        /// Drops the scope so the Scope property builds a new one. Node scopes and caches are left
        /// unchanged.
        /// </summary>
        internal void Clear()
        {
            if (scope != null)
            {
                Debug.Log("Clearing Scope: " + clustermanager.HostName, new object[] { });
                scope = null;
            }
        }

        /// <summary>
        /// Builds a scope for \\&lt;host&gt;\root\MSCluster, for example \\clu1\root\MSCluster. It
        /// decodes the stored password and requests impersonation and packet privacy, which
        /// encrypts each packet.
        /// </summary>
        private void InitializeScope()
        {
            Debug.Log("Creating Scope: " + clustermanager.HostName, new object[] { });
            ConnectionOptions options = new ConnectionOptions();
            options.Username = GetUserID(clustermanager);
            options.Password = ZenvoNor.Encoding.Decode(clustermanager.Password);
            options.Impersonation = ImpersonationLevel.Impersonate;
            options.Authentication = AuthenticationLevel.PacketPrivacy;
            scope = new ManagementScope("\\\\" + clustermanager.HostName + "\\root\\MSCluster",
                options);
        }

        /// <summary>
        /// Returns the user ID in a domain-qualified form where possible. An ID that already
        /// contains a backslash or @ is returned unchanged. Without an IP address, a dotted host
        /// name supplies the domain: host "clu1.a.b" and user "admin" give "a.b\admin", without the
        /// leading dot that UpdateDomain keeps. Otherwise the bare ID is returned. A null manager
        /// or user ID gives null.
        /// </summary>
        internal static string GetUserID(Manager m)
        {
            if (m == null || m.UserId == null)
            {
                Debug.Log("Specified manager is invalid", new object[] { });
                return null;
            }

            if (m.UserId.Contains("\\") || m.UserId.Contains("@"))
            {
                // userId itself contains domain information
                return m.UserId;
            }
            if (m.IpAddress == null && m.HostName.Contains("."))
            {
                // hostname has a qualifier, then make userid in the format of domian\userid
                int index = m.HostName.IndexOf('.');
                string domain = m.HostName.Substring(index + 1);
                return (domain + "\\" + m.UserId);
            }
            // default user ID format
            return m.UserId;
        }

        /// <summary>
        /// Returns true when the full path starts with the CSV root from SharedVolumesRoot,
        /// ignoring case under the current culture. GetFullPath first resolves relative input
        /// against the process's current directory.
        /// </summary>
        internal bool IsCSVPath(string path)
        {
            bool ret = false;
            string fullpath = System.IO.Path.GetFullPath(path);
            if (fullpath.StartsWith(this.csvpath, true, null))
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// Returns true when the normalized path starts with two backslashes, the way UNC share
        /// paths begin.
        /// </summary>
        internal bool IsSMBPath(string path)
        {
            bool ret = false;
            string fullpath = System.IO.Path.GetFullPath(path);
            if (fullpath.StartsWith(@"\\"))
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// Maps a file path to the CSV or share root that holds it, without the trailing separator.
        /// The path is normalized and given a trailing backslash, so
        /// "C:\ClusterStorage\Volume1\vm\a.vhdx" matches the entry "C:\ClusterStorage\Volume1\" and
        /// returns "C:\ClusterStorage\Volume1". The separator on both sides keeps "Volume1" from
        /// matching a path under "Volume10". Empty input, paths on neither a CSV nor a share, and
        /// paths no entry matches all give null.
        /// </summary>
        internal string GetCSVPath(string path)
        {
            string csvpath = null;

            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            
            string testPath = PathSupplementation(System.IO.Path.GetFullPath(path));

            if (IsCSVPath(path) || IsSMBPath(path))
            {
                // The first matching entry in list order wins. csvlist must already have been
                // filled by UpdateCSVList or UpdateSharedVolumeList.
                foreach (string csv in this.csvlist)
                {
                    if (testPath.StartsWith(csv, true, null))
                    {
                        // exclude last separator ('\' or '/')
                        csvpath = csv.Substring(0, csv.Length - 1);
                        break;
                    }
                }
                if (csvpath == null)
                {
                    Warning.Log("{0} contains CSV path, but not recognized as CSV", path);
                }
            }
            return csvpath;
        }

        /// <summary>
        /// Returns true when a Physical Disk resource with State 3 exists. An exception from the
        /// query also returns true, so a failure is treated like a match. A handled failure inside
        /// GetSelectedInstance returns null, and therefore false.
        /// </summary>
        internal bool IsOfflineDisk()
        {
            string condition = Condition(PROPERTY_TYPE, "Physical Disk", PROPERTY_STATE, 3u);
            ResourceLock.AcquireReaderLock(Timeout.Infinite);

            try
            {
                using (ManagementObject resource = GetSelectedInstance(scope,
                        CLASS_CLUSTER_RESOURCE,
                        condition))
                {
                    return resource == null ? false : true;
                }
            }
            catch
            {
                return true;
            }
            finally
            {
                ResourceLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Sends control code 0x1600004 to the VM resource, with the target node's host name as
        /// input. A VM without a cluster resource throws OperationException. A ManagementException
        /// becomes an OperationException with WMI's description appended; other errors are logged
        /// and return false.
        /// </summary>
        internal bool StartMigration(HyperVVM vm, HyperVScope node)
        {
            using (ManagementObject VMResource = GetVMResource(vm, RESOURCE_TYPE_VM))
            {
                if (VMResource == null)
                {
                    Debug.Log("VM({0}) is not clustered.", vm.ElementName);
                    throw new OperationException(string.Format(Resources.MSG_VM_NOT_CLUSTERED, vm.ElementName));
                }

                // The buffer holds the host name as UTF-16 followed by a terminating null
                // character, so "node2" becomes 6 characters, or 12 bytes.
                byte[] inBuffer = System.Text.Encoding.Unicode.GetBytes(node.Hostname + "\0");

                try
                {
                    ExecuteResourceControl(VMResource, 0x1600004, inBuffer);
                }
                catch (ManagementException ex)
                {
                    throw new OperationException(
                        string.Format(Resources.MSG_MIGRATION_ERROR, vm.ElementName) +
                        ex.ErrorInformation[PARAM_DESCRIPTION]);
                }
                catch (Exception ex)
                {
                    Warning.Log("Failed to Migrate VM({0}): {1}", vm.ElementName, ex.ToString());
                    return false;
                }
            }
            Debug.Log("Migration VM({0}) started.", vm.ElementName);
            return true;
        }

        /// <summary>
        /// Cancels only while MigrationState is Setup or DataTransfer. Any other state, a missing
        /// resource or a failed control call returns false.
        /// </summary>
        internal bool CancelMigration(HyperVVM vm)
        {
            using (ManagementObject VMResource = GetVMResource(vm, RESOURCE_TYPE_VM))
            {
                if (VMResource == null)
                {
                    return false;
                }

                // Check MigrationState
                ManagementBaseObject PrivateProperties = VMResource[PROPERTY_PRIVATE_PROPERTIES] as ManagementBaseObject;
                MigrationState State;

                using (PrivateProperties)
                {
                    State = (MigrationState)PrivateProperties[PROPERTY_MIGRATION_STATE];
                    if (State != MigrationState.Setup && State != MigrationState.DataTransfer)
                    {
                        Debug.Log("Wrong condition to cancel the migration: {0}", State);
                        return false;
                    }
                }

                try
                {
                    ExecuteResourceControl(VMResource, CLUSCTL_RESOURCE_VM_CANCEL_MIGRATION, null);
                }
                catch (Exception ex)
                {
                    Debug.Log("Failed to cancel migration VM({0}): {1}", vm.ElementName, ex.ToString());
                    return false;
                }
            }
            Debug.Log("Migration VM({0}) canceled.", vm.ElementName);
            return true;
        }

        /// <summary>
        /// Reads migration state, failure reason and progress from the VM resource's private
        /// properties. GetVMResourceSelected throws OperationException when the resource cannot be
        /// found.
        /// </summary>
        internal MigrationState GetMigrationState(
            HyperVVM vm,
            out MigrationFailureReason FailureReason,
            out uint Progress)
        {
            using (ManagementObject resource = GetVMResourceSelected(
                vm,
                ResourceProperties))
            {
                using (ManagementBaseObject PrivateProperties = resource[PROPERTY_PRIVATE_PROPERTIES] as ManagementBaseObject)
                {
                    MigrationState ret = (MigrationState)PrivateProperties[PROPERTY_MIGRATION_STATE];
                    FailureReason = (MigrationFailureReason)PrivateProperties[PROPERTY_MIGRATION_FAILURE_REASON];
                    Progress = (uint)PrivateProperties[PROPERTY_MIGRATION_PROGRESS];
                    return ret;
                }
            }
        }

        /// <summary>
        /// Finds the VM configuration resource by the VmID parsed from the machine's configuration
        /// path and returns its State. A path without a usable VmID, or a missing resource, throws
        /// OperationException.
        /// </summary>
        internal ResourceState GetVMState(ZenvoNor.Model.Machine vm)
        {
            Guid guid = GetVMGUID(vm);
            if (guid != Guid.Empty)
            {
                using (ManagementObject mo = GetVMResource(guid, vm.Name, RESOURCE_TYPE_VM_CONFIGURATION))
                {
                    if (mo != null)
                    {
                        return (ResourceState)Convert.ToInt32(mo[PROPERTY_STATE]);
                    }
                }
            }
            throw new OperationException(string.Format(Resources.MSG_VM_NOT_CLUSTERED, vm.Name));
        }

        /// <summary>
        /// Moves the VM's whole group to the given node through MoveToNewNode. A VM without a group
        /// throws OperationException. A ManagementException from the move is passed to
        /// ManagementErrorException. The true result only says the move call was made.
        /// </summary>
        internal bool MoveVM(HyperVVM vm, HyperVScope node, int timeout)
        {
            using (ManagementObject group = this.GetVMGroup(vm))
            {
                if (group == null)
                {
                    Debug.Log("VM({0}) not found.", vm.ElementName);
                    throw new OperationException(string.Format(Resources.MSG_VM_NOT_CLUSTERED, vm.ElementName));
                }
                try
                {
                    MoveGroup(group, node.Hostname, timeout);
                }
                catch (ManagementException ex)
                {
                    HyperVWMIBase.ManagementErrorException(string.Format(Resources.MSG_VM_MOVE_ERROR, vm.ElementName), ex);
                }
            }
            Debug.Log("Move VM({0}) started.", vm.ElementName);
            return true;
        }

        /// <summary>
        /// Invokes MoveToNewNode on the group, passing the node name and timeout as parameters.
        /// </summary>
        private void MoveGroup(ManagementObject group, string node, int timeout)
        {
            InvokeMethodNoReturnValue(@group, METHOD_MOVE_TO_NEW_NODE,
                inParams =>
                {
                    inParams[PARAM_NODE_NAME] = node;
                    inParams[PARAM_TIME_OUT] = timeout;
                });
        }

        /// <summary>
        /// Moves a single resource into the named group through MoveToNewGroup.
        /// </summary>
        private void MoveResource(ManagementObject Resource, string Group)
        {
            InvokeMethodNoReturnValue(Resource, METHOD_MOVE_TO_NEW_GROUP,
                inParams =>
                {
                    inParams[PARAM_GROUP] = Group;
                });
        }

        /// <summary>
        /// A VM counts as clustered when a configuration resource with its VmID exists. The
        /// resource found is disposed right away.
        /// </summary>
        internal bool IsClusteredVM(HyperVVM hvvm)
        {
            using (ManagementObject resource = GetVMResource(hvvm,
                    RESOURCE_TYPE_VM_CONFIGURATION))
            {
                if (resource == null)
                {
                    return false;
                }
            }
            TraceAll.Log("{0} is clustered.", hvvm.ElementName);
            return true;
        }
        
        /// <summary>
        /// Finds the VM's configuration resource and returns its group. The resource is disposed
        /// before returning; the group belongs to the caller.
        /// </summary>
        private ManagementObject GetVMGroup(HyperVVM vm)
        {
            using (ManagementObject mo = GetVMResource(vm, RESOURCE_TYPE_VM_CONFIGURATION))
            {
                return GetVMGroup(mo);
            }
        }

        /// <summary>
        /// Returns the group related to any resource object, not only VM configurations;
        /// AddDiskDependency and IsAvailableClusterDisk call it on disk resources. A null resource
        /// gives null.
        /// </summary>
        private ManagementObject GetVMGroup(ManagementObject VMConfigurationResource)
        {
            ManagementObject group = null;
            if (VMConfigurationResource != null)
            {
                GroupLock.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    group = GetRelatedInstance(scope,
                        VMConfigurationResource,
                        CLASS_CLUSTER_RESOURCE_GROUP);
                }
                finally
                {
                    GroupLock.ReleaseReaderLock();
                }
            }
            return group;
        }

        private ManagementObject GetVMResource(HyperVVM vm, string TypeName)
        {
            return GetVMResource(vm.Name, vm.ElementName, TypeName);
        }

        /// <summary>
        /// Selects the resource of the given type whose PrivateProperties.VmID equals the GUID in
        /// its default format: lowercase hex digits with hyphens and no braces. elementname is only
        /// used in the log message.
        /// </summary>
        private ManagementObject GetVMResource(Guid vmguid, string elementname, string TypeName)
        {
            string vmguid_str = vmguid.ToString();
            string condition = Condition(PROPERTY_TYPE, TypeName, "PrivateProperties.VmID", vmguid_str);
            ResourceLock.AcquireReaderLock(Timeout.Infinite);
            ManagementObject o;
            try
            {
                o = GetSelectedInstance(scope, CLASS_CLUSTER_RESOURCE, condition);
            }
            finally
            {
                ResourceLock.ReleaseReaderLock();
            }
            if (o != null)
            {
                return o;
            }
            Debug.Log("Cluster Resource not found for VM({0}).", elementname);

            return null;
        }

        /// <summary>
        /// Resolves the resource name from the VmID through the resource cache, then selects that
        /// resource by name. When properties is non-null, the query projects the columns listed in
        /// the ResourceProperties field. If no name or no resource is found, it throws
        /// OperationException naming the VM, or "VM" when ElementName is null.
        /// </summary>
        internal ManagementObject GetVMResourceSelected(HyperVVM vm,
            string[] properties)
        {
            string vmResourceName = GetResourceName(vm.Name);
            if (string.IsNullOrEmpty(vmResourceName))
            {
                throw new OperationException(string.Format(Resources.MSG_VM_RESOURCE_ERROR, vm.ElementName == null ? "VM" : vm.ElementName));
            }

            string condition = Condition(PROPERTY_NAME, vmResourceName);

            SelectQuery q;
            if (properties == null)
            {
                q = new SelectQuery(CLASS_CLUSTER_RESOURCE, condition);
            }
            else
            {
                q = new SelectQuery(CLASS_CLUSTER_RESOURCE, condition, ResourceProperties);
            }
            ResourceLock.AcquireReaderLock(Timeout.Infinite);
            ManagementObject res = null;
            try
            {
                res = GetInstance(scope, q);
            }
            finally
            {
                ResourceLock.ReleaseReaderLock();
            }

            if(res == null)
            {
                throw new OperationException(string.Format(Resources.MSG_VM_RESOURCE_ERROR, (vm.ElementName == null)? "VM" : vm.ElementName));
            }

            return res;
        }

        // This method must be called after ResourceThread.Join()
        internal ResourceProperties GetResourceProperties(string ResourceName)
        {
            // An empty name returns a default ResourceProperties without touching the cache. A
            // cache miss triggers a query through AddResourceCacheEntryByName.
            if (string.IsNullOrEmpty(ResourceName))
            {
                Debug.Log("The specified resource name is invalid", new object[] { });
                return new ResourceProperties();
            }

            ResourceProperties prop;
            if (ResourceCache.TryGetValue(ResourceName, out prop))
            {
                return prop;
            }
            return AddResourceCacheEntryByName(ResourceName);
        }

        /// <summary>
        /// Runs on the thread that Update starts. Under the reader lock, it reads Name, Type and
        /// PrivateProperties of every cluster resource into a new dictionary, then replaces
        /// ResourceCache with it. An ordinary exception ends the scan, and the entries read up to
        /// that point still replace the cache.
        /// </summary>
        private void UpdateResourceCache()
        {
            try
            {
                Trace.Log("Resource Cache Updating...");
                Dictionary<string, ResourceProperties> Cache = new Dictionary<string, ResourceProperties>();

                SelectQuery q = new SelectQuery(
                    CLASS_CLUSTER_RESOURCE,
                    null,
                    ResourceProperties);

                ResourceLock.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    using (ManagementObjectCollection resList = HyperVWMI.GetInstances(scope, q))
                    {
                        foreach (ManagementObject res in resList)
                        {
                            using (res)
                            {
                                string name;
                                ResourceProperties prop = CreatePropertyEntry(res, out name);
                                // Add throws on a repeated name, which ends the scan through the
                                // Exception catch below.
                                Cache.Add(name, prop);
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // Ignore
                    Debug.Log("Thread Aborted.", new object[] { });
                }
                catch (Exception ex)
                {
                    Debug.Log("Failed to update Resource Cache: {0}", ex);
                }
                finally
                {
                    ResourceLock.ReleaseReaderLock();
                }
                ResourceCache = Cache;
                Trace.Log("Resource Cache Updated");
            }
            catch (Exception e)
            {
                Debug.Log("Failed to exec update thread: {0}", e);
                // An abort lands here because the runtime raises it again at the end of the inner
                // catch, after the finally has released the lock and before the swap. ResetAbort
                // cancels it, so the thread ends normally and the previous cache stays.
                if (e is ThreadAbortException)
                {
                    Thread.ResetAbort();
                }
            }
        }

        /// <summary>
        /// Builds a cache entry from a resource object and returns the resource's name through the
        /// out parameter. Only VM and VM configuration resources carry a VmID. An empty or
        /// malformed VmID, and every other resource type, give Guid.Empty.
        /// </summary>
        private static ResourceProperties CreatePropertyEntry(ManagementObject res, out string name)
        {
            name = res[PROPERTY_NAME] as string;
            string type = res[PROPERTY_TYPE] as string;

            Guid vmguid;
            string vmguid_str = null;

            if (type == RESOURCE_TYPE_VM || type == RESOURCE_TYPE_VM_CONFIGURATION)
            {
                // set VmID only if the resource is related to VM
                using (ManagementBaseObject privates = res[PROPERTY_PRIVATE_PROPERTIES] as ManagementBaseObject)
                {
                    res.Dispose();
                    try
                    {
                        vmguid_str = privates[PROPERTY_VM_ID] as string;
                        privates.Dispose();
                        if (string.IsNullOrEmpty(vmguid_str))
                        {
                            Debug.Log("Failed to get VmID for {0}", name);
                            vmguid = Guid.Empty;
                        }
                        else
                        {
                            vmguid = new Guid(vmguid_str);
                        }
                    }
                    catch (FormatException)
                    {
                        Debug.Log("Failed to convert VMID: {0}", vmguid_str);
                        vmguid = Guid.Empty;
                    }
                    catch (OverflowException)
                    {
                        Debug.Log("Failed to convert VMID: {0}", vmguid_str);
                        vmguid = Guid.Empty;
                    }
                }
            }
            else
            {
                vmguid = Guid.Empty;
            }
            return new ResourceProperties(type, vmguid);
        }

        /// <summary>
        /// Returns the name of the cached VM-type resource (not a configuration resource) whose
        /// VmID matches. On a miss, the cluster is queried and the result is added to the cache.
        /// Guid.Empty returns null.
        /// </summary>
        internal string GetResourceName(Guid vmId)
        {
            if (vmId == Guid.Empty)
            {
                Debug.Log("The specified virtual machine id is invalid", new object[] { });
                return null;
            }
            lock (ResourceCache)
            {
                foreach (KeyValuePair<string, ResourceProperties> entry in ResourceCache)
                {
                    Guid id = entry.Value.VmID;
                    if (id.Equals(vmId) &&
                        entry.Value.Type.Equals(RESOURCE_TYPE_VM))
                    {
                        return entry.Key;
                    }
                }
            }
            return AddResourceCacheEntryByGuid(vmId);
        }

        /// <summary>
        /// Updates the owner node of cached VM resources from the node-to-active-resource
        /// associations and returns the names whose node changed. Node and resource names are the
        /// quoted values in GroupComponent and PartComponent; associations missing either are
        /// skipped. The ResourceLock reader is taken before the ResourceCache monitor, the same
        /// order AddResourceCacheEntryByName uses.
        /// </summary>
        internal List<string> UpdateResourceNodename()
        {
            List<string> update_list = new List<string>();
            SelectQuery q = new SelectQuery(CLASS_CLUSTER_NODE_TO_ACTIVE_RESOURCE);
            ResourceLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                lock (ResourceCache)
                {
                    using (ManagementObjectCollection Results = HyperVWMI.GetInstances(scope, q))
                    {
                        foreach (ManagementObject mo in Results)
                        {
                            using (mo)
                            {
                                string n = mo[PROPERTY_GROUP_COMPONENT] as string;
                                string r = mo[PROPERTY_PART_COMPONENT] as string;
                                mo.Dispose();

                                n = QuotedString(n);
                                r = QuotedString(r);
                                if (string.IsNullOrEmpty(n) || string.IsNullOrEmpty(r))
                                {
                                    continue;
                                }

                                ResourceProperties prop;
                                if (ResourceCache.TryGetValue(r, out prop))
                                {
                                    if (prop.Type == RESOURCE_TYPE_VM &&
                                        prop.Nodename != n)
                                    {
                                        prop.Nodename = n;
                                        // Writing the entry back keeps the change whether
                                        // ResourceProperties is a class or a struct.
                                        ResourceCache[r] = prop;
                                        update_list.Add(r);
                                        Trace.Log("Resource({0}):VmId({1}):Node({2})", r, prop.VmID, prop.Nodename);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                ResourceLock.ReleaseReaderLock();
            }
            Trace.Log("Resource Cache Updated with nodenames");
            return update_list;
        }

        /// <summary>
        /// Returns the text between the first two double quotes, so Name="node1" gives node1. With
        /// fewer than two quotes, it returns null.
        /// </summary>
        private string QuotedString(string value)
        {
            int start = value.IndexOf("\"");
            int end = value.IndexOf("\"", start + 1);
            if (start == -1 || end == -1)
            {
                return null;
            }
            return value.Substring(start + 1, end - 1 - start);
        }

        /// <summary>
        /// Returns the State of every VM configuration resource, in the order the query yields
        /// them, with only State projected.
        /// </summary>
        internal List<ResourceState> GetVMStates()
        {
            Trace.Log("start");
            List<ResourceState> states = new List<ResourceState>();

            string condition = Condition(PROPERTY_TYPE, RESOURCE_TYPE_VM_CONFIGURATION);

            string[] properties = new string[] { PROPERTY_STATE };

            SelectQuery q = new SelectQuery(CLASS_CLUSTER_RESOURCE, condition, properties);

            ResourceLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                using (ManagementObjectCollection resList = HyperVWMI.GetInstances(scope, q))
                {
                    foreach (ManagementObject res in resList)
                    {
                        using (res)
                        {
                            states.Add((ResourceState)Convert.ToInt32(res[PROPERTY_STATE]));
                        }
                    }
                }
            }
            finally
            {
                ResourceLock.ReleaseReaderLock();
            }
            Trace.Log("end");
            return states;
        }

        /// <summary>
        /// Parses the VmID from the configuration file name. The path must end in VMDEF_SUFFIX or
        /// VMDEF_SUFFIX_2016. The text between the last backslash and the suffix is parsed as a
        /// GUID, so "D:\VMs\" followed by G and the suffix yields G. A wrong suffix, an empty name
        /// or an unparseable GUID gives Guid.Empty.
        /// </summary>
        internal Guid GetVMGUID(ZenvoNor.Model.Machine vm)
        {
            if (vm != null)
            {
                string path = vm.Path;
                if (path != null)
                {
                    string suffix = "";
                    if (path.EndsWith(VMDEF_SUFFIX))
                    {
                        suffix = VMDEF_SUFFIX;
                    }
                    else if (path.EndsWith(VMDEF_SUFFIX_2016))
                    {
                        suffix = VMDEF_SUFFIX_2016;
                    }
                    else
                    {
                        Debug.Log("Invalidation configuration is specified. Config file path:{0}", path);
                        return Guid.Empty;
                    }

                    int index = path.LastIndexOf("\\");
                    // The length is the path length minus everything up to and including the last
                    // backslash, minus the suffix. With no backslash, index is -1 and the name
                    // starts at position 0.
                    string tmp = path.Substring(index + 1, path.Length - index - 1 - suffix.Length);

                    if (!string.IsNullOrEmpty(tmp))
                    {
                        try
                        {
                            Guid guid = new Guid(tmp);
                            Trace.Log("{0}: {1}", vm.Name, guid.ToString());
                            return guid;
                        }
                        catch (FormatException)
                        {
                            Logger.Debug.Log("Failed to convert. {0}", tmp);
                        }
                        catch (OverflowException)
                        {
                            Logger.Debug.Log("Failed to convert. {0}", tmp);
                        }
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Returns the UUID cached for VmID. Otherwise it asks the named node's scope and caches
        /// the answer when it is not Guid.Empty, so an empty answer is retried on later calls.
        /// </summary>
        internal Guid GetVMUUID(Guid VmID, string nodename)
        {
            Guid UUID;
            if (VMCache.TryGetValue(VmID, out UUID))
            {
                Debug.Log("{0} -> {1}", VmID, UUID);
            }
            else
            {
                HyperVScope scope = GetNodeScope(nodename);

                // specify VmID highest tolerance
                UUID = scope.GetVMUuidByName(VmID);
                if (UUID != Guid.Empty)
                {
                    lock (VMCache)
                    {
                        VMCache[VmID] = UUID;
                    }
                }
                Debug.Log("{0} -> {1}", PROPERTY_NAME, UUID);
            }
            return UUID;
        }

        /// <summary>
        /// Looks up the resource's cached VmID, then VMCache, then the owning node's scope when the
        /// cache knows that node. An unknown resource or an unknown owner node gives Guid.Empty,
        /// and only non-empty results are cached.
        /// </summary>
        internal Guid GetVMUUID(string resource)
        {
            Guid UUID = Guid.Empty;
            ResourceProperties prop;
            if (ResourceCache.TryGetValue(resource, out prop))
            {
                if (VMCache.TryGetValue(prop.VmID, out UUID))
                {
                    Debug.Log("{0} -> {1}", prop.VmID, UUID);
                    return UUID;
                }

                //specify VmID highest tolerance
                if (prop.Nodename != null)
                {
                    HyperVScope scope = GetNodeScope(prop.Nodename);
                    UUID = scope.GetVMUuidByName(prop.VmID);
                }
                if (UUID != Guid.Empty)
                {
                    lock (VMCache)
                    {
                        VMCache[prop.VmID] = UUID;
                    }
                }
                Debug.Log("{0} -> {1}", PROPERTY_NAME, UUID);
            }
            return UUID;
        }

        /// <summary>
        /// Rebuilds VMCache from every connected node's VmTable, swapping key and value so the VmID
        /// becomes the key. When two nodes report the same VmID, the first one seen is kept and the
        /// duplicate is logged. The new dictionary replaces the old one.
        /// </summary>
        private void UpdateVMCache()
        {
            Dictionary<Guid, Guid> CacheData = new Dictionary<Guid, Guid>();
            foreach (HyperVScope scope in GetNodeScopes())
            {
                if (scope != null)
                {
                    foreach(KeyValuePair<Guid, Guid> entry in scope.VmTable)
                    {
                        try
                        {
                            // Guid.VmID(hvvm.Name) is the key of this VMCache
                            CacheData.Add(entry.Value, entry.Key);
                        }
                        catch (ArgumentException)
                        {
                            Debug.Log("Duplicated VmID: {0}", entry.Value);
                            continue;
                        }
                    }
                }
            }
            VMCache = CacheData;
        }

        /// <summary>
        /// Adds or replaces the entry for the VM's VmID, which is its Name, with its Uuid.
        /// </summary>
        internal void AddVMCacheEntry(HyperVVM vm)
        {
            lock (VMCache)
            {
                // Guid.VmID(hvvm.Name) is the key of this VMCache
                VMCache[vm.Name] = vm.Uuid;
                Debug.Log("VM Entry Added: {0}", vm.ElementName);
            }
        }

        /// <summary>
        /// Removes the entry for VmID; an entry that is already gone is only logged.
        /// </summary>
        internal void DeleteVMCacheEntry(Guid VmID)
        {
            lock (VMCache)
            {
                if (VMCache.Remove(VmID))
                {
                    Debug.Log("VM Entry Removed: {0}", VmID);
                }
                else
                {
                    Debug.Log("VM Entry Already Removed: {0}", VmID);
                }
            }
        }

        /// <summary>
        /// Marks each VM in the table as clustered when a cluster VM resource carries its VmID. Two
        /// VMs with the same Name make Add throw before any query runs. Only true is ever written,
        /// so VMs without a resource keep their current IsClustered value. A failure on one
        /// resource is logged and the scan continues; a handled query failure returns without
        /// changes.
        /// </summary>
        internal void SetClusterInfo(Dictionary<string, HyperVVM> vmtable)
        {
            Dictionary<Guid, HyperVVM> guidvmtable = new Dictionary<Guid, HyperVVM>();
            foreach (HyperVVM hvvm in vmtable.Values)
            {
                guidvmtable.Add(hvvm.Name, hvvm);
            }

            string condition = Condition(PROPERTY_TYPE, RESOURCE_TYPE_VM);

            SelectQuery q = new SelectQuery(CLASS_CLUSTER_RESOURCE, condition);

            ResourceLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                List<ManagementObject> objs = GetInstances(Scope, q);
                if (objs == null)
                {
                    return;
                }
                Guid guid;
                string vmId = null;
                foreach (ManagementObject res in objs)
                {
                    try
                    {
                        guid = Guid.Empty;
                        vmId = null;

                        using (res)
                        using (ManagementBaseObject prop = res[PROPERTY_PRIVATE_PROPERTIES] as ManagementBaseObject)
                        {
                            if (prop != null)
                            {
                                vmId = prop[PROPERTY_VM_ID] as string;
                                if (vmId != null)
                                {
                                    // ConvertToGuid returns Guid.Empty for text it cannot parse,
                                    // which makes the check below skip the resource.
                                    guid = ConvertToGuid(vmId);
                                }
                            }
                        }

                        if (guid == Guid.Empty)
                        {
                            continue;
                        }

                        HyperVVM found;
                        if (guidvmtable.TryGetValue(guid, out found))
                        {
                            TraceAll.Log("Set VM Status for {0}", found.ElementName);
                            found.IsClustered = true;
                        }

                    }
                    catch (Exception)
                    {
                        Debug.Log("Failed to get cluster status of VM({0})", vmId);
                    }
                }
            }
            finally
            {
                ResourceLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Collects the distinct CSV or share roots that hold the VM's definition, snapshots,
        /// virtual disks and their parent disks, in that order. The first location on neither a CSV
        /// nor a share returns false, leaving the list partly filled. Disks with ResourceType 22,
        /// or 17 when the host reports IsLaterWS2012R2, are skipped when their volume is marked as
        /// a raw device mapping; otherwise they make the method return false.
        /// </summary>
        internal bool GetRelatedCSVList(
            HyperVVM vm,
            out List<string> RelatedCSVList)
        {
            RelatedCSVList = new List<string>();

            // Refreshes csvlist first, including the host's share paths, since GetCSVPath matches
            // against it.
            UpdateSharedVolumeList(vm);

            // VM Definition
            string CSVPath = GetCSVPath(vm.ExternalDataRoot);
            if (CSVPath == null)
            {
                Debug.Log("VM Definition is not on CSV");
                return false;
            }
            RelatedCSVList.Add(CSVPath);

            // Snapshot Directory
            CSVPath = GetCSVPath(vm.SnapshotDataRoot);
            if (CSVPath == null)
            {
                Debug.Log("Snapshot Directory is not on CSV");
                return false;
            }
            if (!RelatedCSVList.Contains(CSVPath))
            {
                RelatedCSVList.Add(CSVPath);
            }

            // VHD File
            if (vm.VMDiskList != null)
            {
                foreach (VMDisk vmdisk in vm.VMDiskList)
                {
                    // Skip non-CSV Pass-through disk
                    if (vmdisk.ResourceType == 22 ||
                        (vm.Scope.IsLaterWS2012R2 && vmdisk.ResourceType == 17))
                    {
                        if (!vmdisk.info.VolumeInfo.isRawDeviceMapping)
                        {
                            Debug.Log("Pass-through Disk is not cluster disk.");
                            return false;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    CSVPath = GetCSVPath(vmdisk.info.Path);
                    if (CSVPath == null)
                    {
                        Debug.Log("VHD file is not on CSV");
                        return false;
                    }
                    if (!RelatedCSVList.Contains(CSVPath))
                    {
                        RelatedCSVList.Add(CSVPath);
                    }
                    
                    // Parent VHD
                    if (vmdisk.ParentVHDInfo != null)
                    {
                        foreach (VHDInfo info in vmdisk.ParentVHDInfo)
                        {
                            CSVPath = GetCSVPath(info.Path);
                            if (CSVPath == null)
                            {
                                Debug.Log("Parent VHD file is not on CSV");
                                return false;
                            }
                            if (!RelatedCSVList.Contains(CSVPath))
                            {
                                RelatedCSVList.Add(CSVPath);
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reports IsLaterWS2012 for the first non-null node scope, or false when no node is
        /// connected.
        /// </summary>
        private bool IsLaterWS2012()
        {
            foreach (HyperVScope s in nodetable.Values)
            {
                if (s != null)
                {
                    return s.IsLaterWS2012;
                }
            }
            return false;
        }

        /// <summary>
        /// Create a new ResourceGroup
        /// </summary>
        /// <param name="GroupName">
        /// Base name of the new group
        /// </param>
        /// <param name="type">
        /// Group type of the new group
        /// </param>
        /// <returns>
        /// New ResourceGroup ManagementObject
        /// </returns>
        private ManagementObject CreateGroup(string GroupName, uint type)
        {
            // Makes the name unique, then creates and fetches the group while holding the writer
            // lock. The group is then taken offline before its type is set. The type is passed to
            // CreateGroup itself when a node reports IsLaterWS2012; otherwise SetGroupType sets it
            // after creation. Any failure deletes whatever group was created and rethrows.
            ManagementObject NewGroup = null;

            try
            {
                GroupLock.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    // CheckDuplicateName may append " (2)", " (3)" and so on, and the group is
                    // then fetched by that final name.
                    string NewGroupName = CheckDuplicateName(CLASS_CLUSTER_RESOURCE_GROUP, GroupName);
                    using (ManagementClass mc = HyperVWMI.GetManagementClass(
                        scope,
                        CLASS_CLUSTER_RESOURCE_GROUP))
                    {
                        InvokeMethodNoReturnValue(
                        mc,
                        METHOD_CREATE_GROUP,
                        inParams =>
                        {
                            inParams[PARAM_GROUP_NAME] = NewGroupName;
                            if (IsLaterWS2012())
                            {
                                inParams["GroupType"] = type;
                            }
                        });
                    }
                    NewGroup = HyperVWMI.GetSelectedInstanceByName(
                        scope,
                        CLASS_CLUSTER_RESOURCE_GROUP,
                        NewGroupName);
                }
                finally
                {
                    GroupLock.ReleaseWriterLock();
                }

                // A failure to take the group offline is only logged inside TakeOffline and does
                // not stop creation.
                TakeOffline(NewGroup, 60);

                if (!IsLaterWS2012())
                {
                    InvokeMethodNoReturnValue(
                    NewGroup,
                    METHOD_SET_GROUP_TYPE,
                    inParams =>
                    {
                        inParams["GroupType"] = type;
                    });
                }
                return NewGroup;
            }
            catch (Exception ex)
            {
                Warning.Log("Failed to Create ResourceGroup({0}): {1}", GroupName, ex.ToString());
                // DeleteGroup does nothing for a null group, so a failure before the group existed
                // only rethrows.
                DeleteGroup(NewGroup);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes the group while holding the writer lock. A null group counts as success. A
        /// failure is logged with WMI's description and status, and returns false.
        /// </summary>
        private bool DeleteGroup(ManagementObject ResourceGroup)
        {
            if (ResourceGroup != null)
            {
                GroupLock.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    ResourceGroup.InvokeMethod(METHOD_DELETE_GROUP, null);
                }
                catch (Exception ex)
                {
                    Warning.Log("Failed to delete ResourceGroup: {0}", ex.ToString());
                    if (ex is ManagementException)
                    {
                        Debug.Log("Error Description: {0}", (ex as ManagementException).ErrorInformation[PARAM_DESCRIPTION]);
                        Debug.Log("Error Status: {0}", (ex as ManagementException).ErrorInformation[PARAM_STATUS_CODE]);
                    }
                    return false;
                }
                finally
                {
                    GroupLock.ReleaseWriterLock();
                }
            }
            return true;
        }

        /// <summary>
        /// Makes the name unique, creates the resource in the given group under the writer lock,
        /// then fetches it by that name. Each step takes the lock separately. Any failure is logged
        /// and rethrown.
        /// </summary>
        private ManagementObject CreateResource(string GroupName, string ResourceName, string Type)
        {
            ManagementObject NewResource = null;

            try
            {
                string NewResourceName;
                ResourceLock.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    NewResourceName = CheckDuplicateName(CLASS_CLUSTER_RESOURCE, ResourceName);
                }
                finally
                {
                    ResourceLock.ReleaseReaderLock();
                }
                using (ManagementClass mc = HyperVWMI.GetManagementClass(
                    scope,
                    CLASS_CLUSTER_RESOURCE))
                {
                    ResourceLock.AcquireWriterLock(Timeout.Infinite);
                    try
                    {
                        InvokeMethodNoReturnValue(
                        mc,
                        METHOD_CREATE_RESOURCE,
                        inParams =>
                        {
                            inParams[PARAM_GROUP] = GroupName;
                            inParams[PARAM_RESOURCE_NAME] = NewResourceName;
                            inParams["ResourceType"] = Type;
                        });
                    }
                    finally
                    {
                        ResourceLock.ReleaseWriterLock();
                    }
                }

                ResourceLock.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    NewResource = HyperVWMI.GetSelectedInstanceByName(
                        scope,
                        CLASS_CLUSTER_RESOURCE,
                        NewResourceName);
                }
                finally
                {
                    ResourceLock.ReleaseReaderLock();
                }
            }
            catch (Exception ex)
            {
                Warning.Log("Failed to Create Resource({0}): {1}", ResourceName, ex.ToString());
                throw ex;
            }

            return NewResource;
        }

        /// <summary>
        /// Deletes the resource while holding the writer lock. Failures are only logged, and a null
        /// resource does nothing.
        /// </summary>
        private void DeleteResource(ManagementObject Resource)
        {
            if (Resource != null)
            {
                ResourceLock.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    Resource.InvokeMethod(
                        METHOD_DELETE_RESOURCE,
                        null);
                }
                catch (Exception ex)
                {
                    Warning.Log("Failed to delete Resource: {0}", ex.ToString());
                    if (ex is ManagementException)
                    {
                        Debug.Log("Error Description: {0}", (ex as ManagementException).ErrorInformation[PARAM_DESCRIPTION]);
                        Debug.Log("Error Status: {0}", (ex as ManagementException).ErrorInformation[PARAM_STATUS_CODE]);
                    }
                }
                finally
                {
                    ResourceLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Returns BaseName when no instance has that name; otherwise it returns the first free
        /// "BaseName (n)", counting from 2. With "vm" and "vm (2)" taken, the result is "vm (3)". A
        /// query exception ends the search and returns the last candidate tried.
        /// </summary>
        private string CheckDuplicateName(string ClassName, string BaseName)
        {
            string Name = BaseName;
            int count = 2;

            try
            {
                while (GetSelectedInstanceByName(scope, ClassName, Name) != null)
                {
                    Name = string.Format("{0} ({1})", BaseName, count++);
                }
            }
            catch (Exception) { }

            // count is still 2 only when the very first lookup found nothing.
            if (count != 2)
            {
                // name changed
                Debug.Log("Name changed: {0} -> {1}", BaseName, Name);
            }
            return Name;
        }

        /// <summary>
        /// Returns the DisplayName of the named resource type; RegisterVM puts it in front of the
        /// VM name. Any error, including a missing type, is logged and rethrown.
        /// </summary>
        private string GetResourceDisplayName(string TypeName)
        {
            string DisplayName = null;
            try
            {
                using (ManagementObject result = HyperVWMI.GetSelectedInstanceByName(
                    scope,
                    CLASS_CLUSTER_RESOURCE_TYPE,
                    TypeName))
                {
                    DisplayName = result[PROPERTY_DISPLAY_NAME] as string;
                }
            }
            catch (Exception ex)
            {
                Warning.Log("Failed to get Resource Display Name({0}): {1}", TypeName, ex.ToString());
                throw ex;
            }

            return DisplayName;
        }

        /// <summary>
        /// Re-reads the resource and sets each given entry on its PrivateProperties object. That
        /// object is then stored back into the property, and the resource is written with Put. Only
        /// the listed keys change. Errors are logged and rethrown.
        /// </summary>
        private void SetResourcePrivateProperties(
            ManagementObject Resource,
            Dictionary<string, object> Properties)
        {
            try
            {
                Resource.Get();
                using (ManagementBaseObject pp = Resource[PROPERTY_PRIVATE_PROPERTIES] as ManagementBaseObject)
                {
                    foreach (KeyValuePair<string, object> Property in Properties)
                    {
                        pp[Property.Key] = Property.Value;
                        Debug.Log("{0}: {1}", Property.Key, Property.Value);
                    }
                    Resource[PROPERTY_PRIVATE_PROPERTIES] = pp;
                    Resource.Put();
                }
            }
            catch (Exception ex)
            {
                Warning.Log("Failed to set private properties to resource: {0}", ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Calls ExecuteResourceControl on a resource; the group variant below calls
        /// ExecuteGroupControl instead.
        /// </summary>
        private byte[] ExecuteResourceControl(ManagementObject Resource, int ControlCode, byte[] InputBuffer)
        {
            return ExecuteControl(Resource, ControlCode, InputBuffer, METHOD_EXECUTE_RESOURCE_CONTROL);
        }

        internal static byte[] ExecuteGroupResourceControl(ManagementObject Resource, int ControlCode, byte[] InputBuffer)
        {
            return ExecuteControl(Resource, ControlCode, InputBuffer, METHOD_EXECUTE_GROUP_CONTROL);
        }

        /// <summary>
        /// Invokes the named method with ControlCode and InputBuffer, and returns OutputBuffer as a
        /// byte array, or null when it is absent or not a byte array. On failure it logs the code
        /// in hex (0x1600004 appears as 1600004), adds WMI's description and status when available,
        /// then rethrows.
        /// </summary>
        private static byte[] ExecuteControl(
            ManagementObject mo,
            int ControlCode,
            byte[] InputBuffer,
            string MethodName)
        {
            try
            {   
                using (ManagementBaseObject outputParameters = InvokeMethod(
                    mo,
                    MethodName,
                    inParams =>
                    {
                        inParams[PARAM_CONTROL_CODE] = ControlCode;
                        inParams[PARAM_INPUT_BUFFER] = InputBuffer;
                    }))
                {
                    return outputParameters[PARAM_OUTPUT_BUFFER] as byte[];
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to execute code {0}: {1}", ControlCode.ToString("x"), ex.ToString());
                if (ex is ManagementException)
                {
                    Debug.Log("Error Description: {0}", (ex as ManagementException).ErrorInformation[PARAM_DESCRIPTION]);
                    Debug.Log("Error Status: {0}", (ex as ManagementException).ErrorInformation[PARAM_STATUS_CODE]);
                }
                throw ex;
            }
        }

        /// <summary>
        /// Asks the cluster group for its ID with CLUSCTL_GROUP_GET_ID. The output is UTF-16 text
        /// ending in a null character, which is dropped before parsing: a 36-character GUID arrives
        /// as 37 characters, or 74 bytes. Errors are logged and rethrown.
        /// </summary>
        internal Guid GetClusterID()
        {
            try
            {
                using (ManagementObject group = this.GetClusterGroup())
                {
                    byte[] guidbyte = ExecuteGroupResourceControl(group, CLUSCTL_GROUP_GET_ID, null);

                    string guidstr = System.Text.Encoding.Unicode.GetString(guidbyte);
                    return new Guid(guidstr.Substring(0, guidstr.Length - 1));
                }
            }
            catch (Exception ex)
            {
                Warning.Log("Failed to get Cluster Group ID: {0}", ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Builds the ID that DependsOnSharedVolumes lists for one CSV. It is the resource ID from
        /// CLUSCTL_RESOURCE_GET_ID without its trailing null character, a colon, then the CSV's
        /// VolumeOffset in decimal: ID G with offset 1048576 gives "G:1048576". Errors are logged
        /// and rethrown.
        /// </summary>
        private string GetCSVResourceID(string csv)
        {
            UInt64 Offset = 0;
            try
            {
                using (ManagementObject shared_volume = HyperVWMI.GetSelectedInstanceByName(
                    scope,
                    CLASS_CLUSTER_SHARED_VOLUME,
                    csv))
                {
                    Offset = (UInt64)shared_volume[PROPERTY_VOLUME_OFFSET];
                    Debug.Log("Offset: {0}", Offset);
                    ManagementObject resource;
                    ResourceLock.AcquireReaderLock(Timeout.Infinite);

                    try
                    {
                        resource = HyperVWMI.GetRelatedInstance(
                            scope,
                            shared_volume,
                            CLASS_CLUSTER_RESOURCE);
                    }
                    finally
                    {
                        ResourceLock.ReleaseReaderLock();
                    }
                    using(resource)
                    {
                        byte[] resourceIDbyte = ExecuteResourceControl(resource, CLUSCTL_RESOURCE_GET_ID, null);

                        string resourceIDstr = System.Text.Encoding.Unicode.GetString(resourceIDbyte);
                        string cdresid =  resourceIDstr.Substring(0, resourceIDstr.Length - 1) + ":" + Offset.ToString();
                        Debug.Log("{0} -> {1}", csv, cdresid);
                        return cdresid;
                    }
                }
            }
            catch (Exception ex)
            {
                Warning.Log("Failed to get CSV({0}) resource ID: {1}", csv, ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Makes Resource depend on the named resource; errors propagate to the caller.
        /// </summary>
        private void AddResourceDependency(ManagementObject Resource, string DependedResourceName)
        {
            ResourceDependencyOperation(Resource, DependedResourceName, METHOD_ADD_DEPENDENCY);
        }

        /// <summary>
        /// Removes a dependency. Failures are only logged, so RemoveDiskDependency carries on with
        /// the disk.
        /// </summary>
        private void RemoveResourceDependency(ManagementObject Resource, string DependedResourceName)
        {
            try
            {
                ResourceDependencyOperation(Resource, DependedResourceName, METHOD_REMOVE_DEPENDENCY);
            }
            catch (Exception e)
            {
                Debug.Log("Failed to remove dependency.: {0}", e.ToString());
                if (e is ManagementException)
                {
                    ManagementErrorLog((ManagementException)e);
                }
            }
        }

        /// <summary>
        /// Invokes AddDependency or RemoveDependency with the other resource's name. Errors are
        /// logged and rethrown.
        /// </summary>
        private void ResourceDependencyOperation(ManagementObject Resource, string DependedResourceName, string MethodName)
        {
            try
            {
                InvokeMethodNoReturnValue(
                    Resource,
                    MethodName,
                    inParams =>
                    {
                        inParams[PARAM_RESOURCE] = DependedResourceName;
                    });
            }
            catch (Exception ex)
            {
                Debug.Log("Dependency Operation Failed: {0}", ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Unlike TakeOffline below, failures here are logged and rethrown.
        /// </summary>
        private void BringOnline(ManagementObject Resource, UInt32 timeout)
        {
            try
            {
                InvokeMethodNoReturnValue(Resource, METHOD_BRING_ONLINE,
                    inParams =>
                    {
                        inParams[PARAM_TIME_OUT] = timeout;
                    });
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to bring online: {0}", ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Returns false instead of throwing, so callers that ignore the result carry on even when
        /// the resource did not go offline.
        /// </summary>
        private bool TakeOffline(ManagementObject Resource, UInt32 timeout)
        {
            try
            {
                InvokeMethodNoReturnValue(Resource, METHOD_TAKE_OFFLINE,
                    inParams =>
                    {
                        inParams[PARAM_TIME_OUT] = timeout;
                    });
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to take offline: {0}", ex.ToString());
                if (ex is ManagementException)
                {
                    ManagementErrorLog((ManagementException)ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Takes a VM resource offline with a specific OfflineAction. MoveMouse is tried first, and
        /// its failure is ignored. If the resource's current OfflineAction differs, it is changed
        /// for this call and set back afterwards; a failed restore is only logged. Returns the
        /// result of TakeOffline.
        /// </summary>
        internal bool TakeOffline(
            HyperVVM vm,
            OfflineAction action,
            ManagementObject resource,
            int timeout)
        {
            try
            {
                vm.MoveMouse();
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to move Mouse: {0}", ex);
            }

            using (ManagementBaseObject PrivateProperties = resource[PROPERTY_PRIVATE_PROPERTIES] as ManagementBaseObject)
            {
                // The original value comes from the resource object as the caller loaded it.
                // SetResourcePrivateProperties re-reads the resource before each write.
                OfflineAction OA = (OfflineAction)PrivateProperties[PROPERTY_OFFLINE_ACTION];
                Debug.Log("Original Setting:" + OA);

                Dictionary<string, object> BackupProperties = null;

                // if the original value is not equal to the requested action, change it temporarily
                if (OA != action)
                {
                    BackupProperties = new Dictionary<string, object>();
                    BackupProperties.Add(PROPERTY_OFFLINE_ACTION, action);
                    SetResourcePrivateProperties(resource, BackupProperties);
                }

                bool status = TakeOffline(resource, (uint)timeout);

                // put back the original setting
                try
                {
                    if (BackupProperties != null)
                    {
                        BackupProperties[PROPERTY_OFFLINE_ACTION] = OA;
                        SetResourcePrivateProperties(resource, BackupProperties);
                    }
                }
                catch (Exception ex)
                {
                    Warning.Log("Failed to put back OfflineAction value." + ex.ToString());
                }
                return status;
            }
        }

        /// <summary>
        /// Registers the VM with the cluster. The steps are: an optional duplicate check, the CSV
        /// location check, group creation, the VM and configuration resources, and moving the group
        /// to the VM's current host. Then come cache entries, the VmID and CSV dependency
        /// properties, the VM resource's dependency on the configuration resource, and disk
        /// dependencies via UpdateClusterConfig. Finally the configuration resource is brought
        /// online. Any failure deletes both resources and the group, removes the cache entries and
        /// returns false.
        /// </summary>
        internal bool RegisterVM(HyperVVM vm, bool DoDuplicationCheck)
        {
            if (DoDuplicationCheck)
            {
                if (IsClusteredVM(vm))
                {
                    Warning.Log("VM({0}) is already registered.", vm.ElementName);
                    return false;
                }
            }

            List<string> ExtendedCSVList;

            if (!GetRelatedCSVList(vm, out ExtendedCSVList))
            {
                Debug.Log("All resources are not on CSV nor cluster disk.");
                return false;
            }

            // These value will be used when failed to register.
            ManagementObject Group = null;
            ManagementObject VMResource = null;
            ManagementObject VMConfigurationResource = null;

            string VMResourceDisplayName = null;
            string VMConfigurationResourceDisplayName = null;

            try
            {
                string ElementName = vm.ElementName;
                Group = CreateGroup(ElementName, 0x6F);

                // Each display name is the resource type's DisplayName, a space, then the VM's
                // ElementName.
                VMResourceDisplayName = GetResourceDisplayName(RESOURCE_TYPE_VM) + " " + ElementName;
                VMConfigurationResourceDisplayName =
                    GetResourceDisplayName(RESOURCE_TYPE_VM_CONFIGURATION) + " " + ElementName;

                string GroupName = Group[PROPERTY_NAME] as string;

                VMResource = CreateResource(
                    GroupName,
                    VMResourceDisplayName,
                    RESOURCE_TYPE_VM);
                VMConfigurationResource = CreateResource(
                    GroupName,
                    VMConfigurationResourceDisplayName,
                    RESOURCE_TYPE_VM_CONFIGURATION);

                // The names are read back after creation because CheckDuplicateName may have added
                // a numeric suffix. The cache entries, the dependency and any rollback use these
                // actual names.
                VMResourceDisplayName = GetString(VMResource, PROPERTY_NAME);
                VMConfigurationResourceDisplayName = GetString(
                    VMConfigurationResource,
                    PROPERTY_NAME);

                // The group is moved to the host currently running the VM, and the cache entries
                // below record that host as the owner node.
                MoveGroup(Group, vm.Scope.Hostname, 60);

                AddResourceCacheEntry(
                    VMResourceDisplayName,
                    new ResourceProperties(
                        RESOURCE_TYPE_VM,
                        vm.Name,
                        vm.Scope.Manager.HostName) // specify node name where VM is currently online)

                    );
                AddResourceCacheEntry(
                    VMConfigurationResourceDisplayName,
                    new ResourceProperties(
                        RESOURCE_TYPE_VM_CONFIGURATION,
                        vm.Name,
                        vm.Scope.Manager.HostName)
                    );

                Dictionary<string, object> Properties = new Dictionary<string, object>();
                // Properties keeps this VmID entry when it is reused below, so the configuration
                // resource receives VmID along with the CSV dependencies and the store path.
                Properties.Add(PROPERTY_VM_ID, vm.Name.ToString());
                SetResourcePrivateProperties(VMResource, Properties);

                List<string> DependencyList = new List<string>();
                foreach (string csvpath in ExtendedCSVList)
                {
                    // PathThrough Disk is not stored as format "\\machine\share" 
                    if (csvpath.StartsWith(@"\\"))
                    {
                        continue;
                    }

                    // GetCSVResourceID throws for a CSV it cannot resolve, which rolls the whole
                    // registration back.
                    DependencyList.Add(GetCSVResourceID(csvpath));
                }

                Properties.Add(PROPERTY_DEPENDS_ON_SHARED_VOLUMES, DependencyList.ToArray());
                Properties.Add(PROPERTY_VM_STORE_ROOT_PATH, vm.ExternalDataRoot);
                SetResourcePrivateProperties(VMConfigurationResource, Properties);

                VMConfigurationResourceDisplayName = VMConfigurationResource[PROPERTY_NAME] as string;
                // The VM resource is made dependent on the configuration resource, using the
                // configuration resource's current name.
                AddResourceDependency(VMResource, VMConfigurationResourceDisplayName);

                UpdateClusterConfig(vm, false);
                
                BringOnline(VMConfigurationResource, 60);
            }
            catch (Exception ex)
            {
                // Cleanup runs in reverse order of creation. DeleteResource and DeleteGroup ignore
                // null and only log their own failures, so cleanup continues past each step. Cache
                // entries are removed under whatever names the variables hold when the failure
                // occurs.
                Debug.Log("Failed to register VM({0}): {1}", vm.ElementName, ex.ToString());
                DeleteResource(VMResource);
                DeleteResource(VMConfigurationResource);
                DeleteGroup(Group);

                RemoveResourceCacheEntry(VMResourceDisplayName);
                RemoveResourceCacheEntry(VMConfigurationResourceDisplayName);

                return false;
            }
            finally
            {
                // Objects are disposed on every path, after the rollback has used them.
                if (VMResource != null) VMResource.Dispose();
                if (VMConfigurationResource != null) VMConfigurationResource.Dispose();
                if (Group != null) Group.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Removes the VM's group and everything in it. The group's resources are sorted by type.
        /// The VM and configuration resources are taken offline and deleted. Physical disks are
        /// taken offline, given DiskRunChkDsk 0, moved to the GroupType 2 group and brought online
        /// again. Then the group is deleted. A VM without a group counts as already unregistered.
        /// Errors from the disk steps propagate; otherwise true is returned.
        /// </summary>
        internal bool UnregisterVM(HyperVVM vm)
        {
            ManagementObject Group = GetVMGroup(vm);
            if (Group == null)
            {
                return true;
            }

            ManagementObject VMResource = null;
            ManagementObject VMConfigurationResource = null;
            List<ManagementObject> VMDisksList = new List<ManagementObject>();

            try
            {
                RelatedObjectQuery q = new RelatedObjectQuery(Group.Path.Path, CLASS_CLUSTER_RESOURCE);
                ResourceLock.AcquireReaderLock(Timeout.Infinite);

                try
                {
                    List<ManagementObject> objs = GetInstances(scope, q);
                    if (objs != null)
                    {
                        foreach (ManagementObject obj in objs)
                        {
                            string type = obj[PROPERTY_TYPE] as string;

                            if (type == RESOURCE_TYPE_VM)
                            {
                                VMResource = obj;
                            }
                            else if (type == RESOURCE_TYPE_VM_CONFIGURATION)
                            {
                                VMConfigurationResource = obj;
                            }
                            else if (type == "Physical Disk")
                            {
                                VMDisksList.Add(obj);
                            }
                            else
                            {
                                Debug.Log("Unknown resource type: {0}", type);
                            }
                        }
                    }
                }
                finally
                {
                    ResourceLock.ReleaseReaderLock();
                }

                if (VMResource != null)
                {
                    TakeOffline(VMResource, 60);
                    DeleteResource(VMResource);
                }
                else
                {
                    Debug.Log("{0} Resource is missing.", RESOURCE_TYPE_VM);
                }

                if (VMConfigurationResource != null)
                {
                    TakeOffline(VMConfigurationResource, 60);
                    DeleteResource(VMConfigurationResource);
                }
                else
                {
                    Debug.Log("{0} Resource is missing.", RESOURCE_TYPE_VM_CONFIGURATION);
                }

                if (VMDisksList.Count != 0)
                {
                    string AvailableStorageGroupName = GetAvailableStorageGroupName();
                    foreach (ManagementObject diskresource in VMDisksList)
                    {
                        using (diskresource)
                        {
                            TakeOffline(diskresource, 60);
                            SetDiskRunChkDsk(diskresource, 0);
                            MoveResource(diskresource, AvailableStorageGroupName);
                            BringOnline(diskresource, 60);
                        }
                    }
                }

                if (DeleteGroup(Group))
                {
                    Debug.Log("Unregistered VM({0}) from cluster.", vm.ElementName);
                }
                // The calling thread then sleeps for a wait read from the registry, falling back
                // to DEFAULT_UNREGISTER_WAIT_TIME.
                int InterVal = HyperVScope.GetIntFromRegistry(KEY_UNREGISTER_WAIT_TIME, DEFAULT_UNREGISTER_WAIT_TIME);
                Thread.Sleep(InterVal);
            }
            finally
            {
                // Every fetched object is disposed whether or not the removal succeeded.
                if (VMDisksList != null)
                {
                    VMDisksList.ForEach(obj => obj.Dispose());
                }
                if (Group != null)
                {
                    Group.Dispose();
                }
                if (VMResource != null)
                {
                    VMResource.Dispose();
                }
                if (VMConfigurationResource != null)
                {
                    VMConfigurationResource.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Sets heartbeat checking and, when RestartThreshold is not -1, the restart threshold.
        /// That value is written on the resource and saved by its own Put after
        /// SetResourcePrivateProperties. All errors are swallowed.
        /// </summary>
        internal void SetCheckHeartbeat(HyperVVM tvm, bool SetCheckHeartbeat, int RestartThreshold)
        {
            try 
            {
                // CheckHeartbeat is written as an unsigned value: 1 for on, 0 for off.
                uint Checkheartbeatvalue = 0;

                if (SetCheckHeartbeat)
                {
                    Checkheartbeatvalue = 1;
                }

                Dictionary<string, object> Properties = new Dictionary<string, object>();
                Properties.Add(PROPERTY_CHECK_HEARTBEAT, Checkheartbeatvalue);

                using (ManagementObject VMResource = GetVMResource(tvm, RESOURCE_TYPE_VM))
                {
                    if (VMResource == null)
                    {
                        Debug.Log("Resource not found for VM({0})", tvm.ElementName);
                        return;
                    }

                    SetResourcePrivateProperties(VMResource, Properties);

                    if (RestartThreshold != -1)
                    {
                        Debug.Log("Setting RestartThreshold: {0}", RestartThreshold);
                        // The int is cast to uint. In the default unchecked context, a negative
                        // value other than -1 wraps, so -2 becomes 4294967294.
                        VMResource[PROPERTY_RESTART_THRESHOLD] = (uint)RestartThreshold;
                        VMResource.Put();
                    }
                }
            }
            catch(Exception e)
            {
                Debug.Log("Failed: {0}", e);
                return;
            }
        }

        /// <summary>
        /// Returns the name of the node that owns the VM's configuration resource. The result is
        /// null when no VmID can be parsed from the path, the resource is missing, or it has no
        /// owner.
        /// </summary>
        internal string GetNodeName(ZenvoNor.Model.Machine vm)
        {
            Guid guid = GetVMGUID(vm);
            if (guid != Guid.Empty)
            {
                using (ManagementObject VMResource = GetVMResource(guid, vm.Name, RESOURCE_TYPE_VM_CONFIGURATION))
                {
                    if (VMResource != null)
                    {
                        using (ManagementObject ToLogOwner = GetRelatedInstance(
                            scope,
                            VMResource,
                            CLASS_CLUSTER_NODE,
                            CLASS_CLUSTER_NODE_TO_ACTIVE_RESOURCE))
                        {
                            if (ToLogOwner != null)
                            {
                                return (string)ToLogOwner[PROPERTY_NAME];
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the scope of the node running the VM. The resource name is resolved from the VmID,
        /// owner nodes in the cache are refreshed, and the cached node name is looked up. A VM with
        /// no cached owner node throws OperationException.
        /// </summary>
        internal HyperVScope GetNodesScope(HyperVVM hvvm)
        {
            string ToLogName = GetResourceName(hvvm.Name);

            UpdateResourceNodename();
            ResourceProperties properties = GetResourceProperties(ToLogName);

            if (string.IsNullOrEmpty(properties.Nodename))
            {
                throw new OperationException(string.Format(Resources.MSG_VM_RESOURCE_ERROR, (hvvm.ElementName == null) ? "VM" : hvvm.ElementName));
            }

            return GetNodeScope(properties.Nodename);
        }

        /// <summary>
        /// Returns the name of the node related to the cluster group, caching the group. If the
        /// first lookup fails or finds nothing, the group is fetched again and the lookup is
        /// repeated once; errors in that retry propagate.
        /// </summary>
        public string GetMasterNode()
        {
            if (clustergroup == null)
            {
                clustergroup = GetClusterGroup();
            }

            ManagementObject MasterNode = null;

            try
            {
                MasterNode = HyperVWMI.GetRelatedInstance(scope,
                    clustergroup,
                    CLASS_CLUSTER_NODE);
            }
            catch (Exception e)
            {
                Debug.Log("Couldn't get master." + e.ToString());
            }

            if (MasterNode == null)
            {
                Debug.Log("Retrying to get cluster resource.");
                clustergroup = GetClusterGroup();
                MasterNode = HyperVWMI.GetRelatedInstance(scope,
                    clustergroup,
                    CLASS_CLUSTER_NODE);
            }

            using (MasterNode)
            {
                return GetString(MasterNode, PROPERTY_NAME);
            }
        }

        /// <summary>
        /// Resolves the node that owns the VM, then queries that node's Msvm_ComputerSystem
        /// instances whose ElementName equals the machine's Name. The first match is wrapped in a
        /// HyperVVM. Any exception is logged and gives null, as does a query with no match.
        /// </summary>
        public HyperVVM GetVM(Machine vm, RequiredVMInfo r)
        {
            try
            {
                string nodename = GetNodeName(vm);

                // Get scope for later operation
                HyperVScope scope = GetNodeScope(nodename);

                try
                {
                    // A failed connection check is only logged; the query below runs anyway.
                    scope.CheckConnection();
                }
                catch (Exception e)
                {
                    Debug.Log(scope.Hostname + ": Access denied. Retrying..." + e.ToString());
                }

                // Backslashes and single quotes are escaped for the WQL string literal, so a'b\c
                // becomes a\'b\\c. A null Name queries for an empty ElementName.
                string elementName = (vm.Name ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                SelectQuery q = new SelectQuery(
                        CLASS_MSVM_COMPUTER_SYSTEM,
                        "ElementName = '" + elementName + "'"
                    );

                using (ManagementObjectCollection moc = HyperVWMI.GetInstances(scope.Scope, q))
                {
                    foreach (ManagementObject mo in moc)
                    {
                        using (mo)
                        {
                            return new HyperVVM(mo, scope, r);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("Couldn't get hvvm:" + e.ToString());
            }

            return null;
        }

        /// <summary>
        /// On a COM or access-denied error, the scope is cleared before rethrowing, so the next
        /// Scope access builds a fresh one. Other exceptions pass through without clearing it.
        /// </summary>
        internal void CheckConnection()
        {
            try
            {
                HyperVWMI.CheckConnection(Scope, CLASS_CLUSTER_CLUSTER);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                Clear();
                throw;
            }
            catch (System.UnauthorizedAccessException e)
            {
                Debug.Log("EXCEPTION:" + e.ToString());
                Clear();
                throw;
            }
        }

        /// <summary>
        /// Maps each node name to its State. A node whose name or state cannot be read, or whose
        /// name repeats, is logged and left out.
        /// </summary>
        internal Dictionary<string, NodeState> GetNodeStates()
        {
            Dictionary<string, NodeState> NodeStates = new Dictionary<string, NodeState>();
            SelectQuery q = new SelectQuery(CLASS_CLUSTER_NODE);

            using (ManagementObjectCollection moc = HyperVWMI.GetInstances(Scope, q))
            {
                foreach (ManagementObject mo in moc)
                {
                    try
                    {
                        using (mo)
                        {
                            string nodename = mo[PROPERTY_NAME] as string;
                            NodeState ns = (NodeState)Int32.Parse(mo[PROPERTY_STATE].ToString());
                            Trace.Log("Node[{0}] State[{1}]", nodename, ns);
                            NodeStates.Add(nodename, ns);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Failed to get nodestate." + e.ToString());
                    }
                }
            }
            return NodeStates;
        }
        /// <summary>
        /// Works like GetNodeStates, but reads StatusInformation instead of State.
        /// </summary>
        internal Dictionary<string, NodeStatusInformation> GetNodeStatusInformation()
        {
            Dictionary<string, NodeStatusInformation> NodeStatusInformationList = 
                new Dictionary<string, NodeStatusInformation>();
            SelectQuery q = new SelectQuery(CLASS_CLUSTER_NODE);

            using (ManagementObjectCollection moc = HyperVWMI.GetInstances(Scope, q))
            {
                foreach (ManagementObject mo in moc)
                {
                    try
                    {
                        using (mo)
                        {
                            string nodename = mo[PROPERTY_NAME] as string;
                            NodeStatusInformation si = (NodeStatusInformation)Int32.Parse(mo[PROPERTY_STATUS_INFORMATION].ToString());
                            Trace.Log("Node[{0}] statusInformation[{1}]", nodename, si);
                            NodeStatusInformationList.Add(nodename, si);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Failed to get statusInformation of nodes." + e.ToString());
                    }
                }
            }
            return NodeStatusInformationList;
        }

        // Get number of up nodes
        internal int GetUpNodeCount()
        {
            // Counts nodes reported as Up; nodes left out by GetNodeStates are not counted.
            int count = 0;
            Dictionary<string, NodeState> NodeStates = GetNodeStates();
            foreach (KeyValuePair<string, NodeState> entry in NodeStates)
            {
                if (entry.Value == NodeState.Up)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Parses s as a GUID, returning Guid.Empty for null or malformed text.
        /// </summary>
        private Guid ConvertToGuid(string s)
        {
            Guid guid = Guid.Empty;
            if (s != null)
            {
                try
                {
                    guid = new Guid(s);
                }
                catch (FormatException)
                {
                    Debug.Log("Failed to convert to GUID: {0}", s);
                }
                catch (OverflowException)
                {
                    Debug.Log("Failed to convert to GUID: {0}", s);
                }
            }
            return guid;
        }

        /// <summary>
        /// Returns the first machine whose configuration resource exists and is in any state other
        /// than Online. Machines without a parseable VmID or without a resource are skipped.
        /// Returns null when none match.
        /// </summary>
        internal Machine FindOfflineVMConfiguration(List<Machine> MissingVM)
        {
            Guid guid;
            foreach (Machine tmpvm in MissingVM)
            {
                guid = GetVMGUID(tmpvm);
                if(guid == Guid.Empty)
                {
                    continue;
                }

                ManagementObject ConfigResource = GetVMResource(
                    guid,
                    tmpvm.Name,
                    RESOURCE_TYPE_VM_CONFIGURATION);

                using (ConfigResource)
                {
                    if (ConfigResource == null)
                    {
                        continue;
                    }

                    // Offline, OfflinePending, OnlinePending, Failed
                    // Online is excluded.
                    if (Convert.ToInt32(ConfigResource[PROPERTY_STATE]) != (int)ResourceState.Online)
                    {
                        Debug.Log("Offline VM Configuration Exists: {0} ({1})",
                            tmpvm.Name,
                            (ResourceState)Convert.ToInt32(ConfigResource[PROPERTY_STATE]));
                        return tmpvm;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Brings the cluster configuration in line with the VM's disks. With Update false, every
        /// pass-through disk signature is attached. With Update true, the signatures are compared
        /// with the physical disks already in the VM's group: VM {A, B} against group {B, C}
        /// attaches A and detaches C. DependsOnSharedVolumes is then rebuilt from the current CSV
        /// locations. In both cases, control code 0x1600004 is then sent to the configuration
        /// resource.
        /// </summary>
        internal void UpdateClusterConfig(HyperVVM vm, bool Update)
        {
            // UpdateDisk runs first so the signature list reflects the VM's current disks.
            vm.UpdateDisk();

            // Pass-through Disk
            List<uint> PassThroughDiskList = vm.GetPassThroughDiskSignatureList();

            ManagementObject VMConfigurationResource = GetVMResource(vm, RESOURCE_TYPE_VM_CONFIGURATION);
            ManagementObject VMResource = GetVMResource(vm, RESOURCE_TYPE_VM);
            ManagementObject VMGroup = GetVMGroup(VMConfigurationResource);

            if (Update)
            {
                Dictionary<UInt32, string> AddedPassThroughDiskList = GetRelatedClusterDiskList(VMGroup);
                foreach (uint PassThroughSig in PassThroughDiskList)
                {
                    if (!AddedPassThroughDiskList.ContainsKey(PassThroughSig))
                    {
                        // Attach!
                        AddDiskDependency(
                            PassThroughSig,
                            VMGroup,
                            VMResource,
                            VMConfigurationResource);
                    }
                }
                foreach (uint PassThroughSig in AddedPassThroughDiskList.Keys)
                {
                    if (!PassThroughDiskList.Contains(PassThroughSig))
                    {
                        // Remove!
                        RemoveDiskDependency(
                            AddedPassThroughDiskList[PassThroughSig],
                            VMGroup,
                            VMResource,
                            VMConfigurationResource);
                    }
                }

                // Storage Folder (E.g. VM + Snapshot + VHD)
                List<string> RelatedCSVList;
                // When a location is not on a CSV, the existing dependencies are left as they were
                // and only a log entry is written.
                if (!GetRelatedCSVList(vm, out RelatedCSVList))
                {
                    Debug.Log("All resources are not on CSV nor cluster disk.");
                }
                else
                {
                    List<string> DependencyList = new List<string>();
                    foreach (string csvpath in RelatedCSVList)
                    {
                        // PathThrough Disk is not stored as format "\\machine\share"
                        if (csvpath.StartsWith(@"\\"))
                        {
                            continue;
                        }

                        DependencyList.Add(GetCSVResourceID(csvpath));
                    }

                    Dictionary<string, object> Properties = new Dictionary<string, object>();
                    Properties.Add(PROPERTY_DEPENDS_ON_SHARED_VOLUMES, DependencyList.ToArray());
                    SetResourcePrivateProperties(VMConfigurationResource, Properties);
                }
            }
            else
            {
                // Add
                foreach (uint PassThroughSig in PassThroughDiskList)
                {
                    AddDiskDependency(
                        PassThroughSig,
                        VMGroup,
                        VMResource,
                        VMConfigurationResource);
                }
            }
            ExecuteResourceControl(
                VMConfigurationResource,
                0x1600004,
                null);

        }

        /// <summary>
        /// Maps the DiskSignature of each Physical Disk resource in the group to that resource's
        /// name; resources with signature 0 are left out.
        /// </summary>
        private Dictionary<uint, string> GetRelatedClusterDiskList(ManagementObject vmrg)
        {
            Dictionary<uint, string> RelatedDiskList = new Dictionary<uint, string>();
            RelatedObjectQuery q = new RelatedObjectQuery(
                vmrg.Path.Path,
                CLASS_CLUSTER_RESOURCE,
                CLASS_CLUSTER_RESOURCE_GROUP_TO_RESOURCE,
                null, null, null, null, false);

            ResourceLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                List<ManagementObject> objs = GetInstances(scope, q);
                if (objs != null)
                {
                    ManagementBaseObject PrivateProperties;
                    foreach (ManagementObject obj in objs)
                    {
                        using (obj)
                        {
                            if ("Physical Disk" == GetString(obj, PROPERTY_TYPE))
                            {
                                UInt32 Signature;
                                PrivateProperties = obj[PROPERTY_PRIVATE_PROPERTIES] as ManagementBaseObject;
                                using (PrivateProperties)
                                {
                                    Signature = GetValue<uint>(PrivateProperties, PROPERTY_DISK_SIGNATURE);
                                    if (Signature != 0)
                                    {
                                        RelatedDiskList.Add(
                                            Signature,
                                            GetString(obj, PROPERTY_NAME));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                ResourceLock.ReleaseReaderLock();
            }
            return RelatedDiskList;
        }

        /// <summary>
        /// Returns false only when a cluster resource with this signature exists and its group's
        /// GroupType is not 2. Signature 0 or an unknown disk returns true.
        /// </summary>
        internal bool IsAvailableClusterDisk(UInt32 Signature)
        {
            if (Signature != 0)
            {
                using (ManagementObject physicalDisk = GetPhysicalDisk(Signature))
                {
                    if (physicalDisk != null)
                    {
                        using (ManagementObject VMGroup = GetVMGroup(physicalDisk))
                        {
                            if (GetValue<uint>(VMGroup, "GroupType") != 2)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Attaches a cluster disk to the VM's group. A disk whose group has a GroupType other than
        /// 2 is left alone and logged. Otherwise the disk is taken offline, moved into the VM
        /// group, given DiskRunChkDsk 6 and brought online, and both VM resources are made
        /// dependent on it. An unknown signature does nothing.
        /// </summary>
        private void AddDiskDependency(
            UInt32 Signature,
            ManagementObject vmrg,
            ManagementObject vmr,
            ManagementObject vmcr)
        {
            using (ManagementObject PhysicalDisk = GetPhysicalDisk(Signature))
            {
                if (PhysicalDisk != null)
                {
                    using (ManagementObject Group = GetVMGroup(PhysicalDisk))
                    {
                        if (GetValue<uint>(Group, "GroupType") != 2)
                        {
                            string GroupName = GetString(Group, PROPERTY_NAME);
                            Debug.Log("Specified Physical Disk is used by Another Group({0}).", GroupName);
                            return;
                        }
                    }

                    string ResourceName = GetString(PhysicalDisk, PROPERTY_NAME);
                    string GroupName1 = GetString(vmrg, PROPERTY_NAME);

                    Debug.Log("Adding Cluster Disk({0}) to {1}.",
                        ResourceName, GroupName1);

                    TakeOffline(PhysicalDisk, 60);

                    MoveResource(PhysicalDisk, GroupName1);

                    SetDiskRunChkDsk(PhysicalDisk, 6);

                    BringOnline(PhysicalDisk, 60);

                    AddResourceDependency(vmr, ResourceName);
                    AddResourceDependency(vmcr, ResourceName);
                }
            }
        }

        /// <summary>
        /// Reverses AddDiskDependency. Dependencies are removed from both VM resources first. The
        /// disk is then taken offline, moved to the GroupType 2 group, given DiskRunChkDsk 0 and
        /// brought online. Failures in the last two steps are only logged.
        /// </summary>
        private void RemoveDiskDependency(
            string DiskResourceName,
            ManagementObject vmrg,
            ManagementObject vmr,
            ManagementObject vmcr)
        {
            using (ManagementObject PhysicalDisk = GetPhysicalDisk(DiskResourceName))
            {
                if (PhysicalDisk != null)
                {
                    string Name = GetString(vmrg, PROPERTY_NAME);
                    Debug.Log("Removing Cluster Disk({0}) from {1}.", DiskResourceName, Name);

                    RemoveResourceDependency(vmcr, DiskResourceName);
                    RemoveResourceDependency(vmr, DiskResourceName);

                    TakeOffline(PhysicalDisk, 60);

                    string GroupName = GetAvailableStorageGroupName();
                    MoveResource(PhysicalDisk, GroupName);

                    try
                    {
                        SetDiskRunChkDsk(PhysicalDisk, 0);
                        BringOnline(PhysicalDisk, 60);
                        
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Failed to Bring Online Cluster Disk.: {0}", e.ToString());
                        if (e is ManagementException)
                        {
                            ManagementErrorLog((ManagementException)e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws OperationException when the configured address or host name identifies a single
        /// cluster node. The IP check is used when an address is set, the host name check
        /// otherwise.
        /// </summary>
        internal void IsNodeAddress()
        {
            if(clustermanager.IpAddress != null)
            {
                IsNodeIPAddress();
            }
            else
            {
                IsNodeHostAddress();
            }
        }

        /// <summary>
        /// Confirm whether IP address of local host which changes between each node is
        /// belonged to a node.
        /// </summary>
        /// <exception cref="ZenvoNor.Provider.OperationException" />
        private void IsNodeIPAddress()
        {
            // Scans the IPv4 address lists of every cluster network interface for an exact text
            // match with the manager's address, and remembers that interface's node. Query
            // failures are logged and lead to no exception. The throw sits outside the try, so a
            // match always reaches the caller.
            string nodename = null;
            try
            {
                string addressstr = clustermanager.IpAddress.ToString();
                SelectQuery q = new SelectQuery(CLASS_CLUSTER_NETWORK_INTERFACE);
                using (ManagementObjectCollection objs = HyperVWMI.GetInstances(Scope, q))
                {
                    foreach (ManagementObject mo in objs)
                    {
                        using (mo)
                        {
                            string[] ipaddress = mo[PROPERTY_IPV4_ADDRESSES] as string[];
                            if (ipaddress == null || ipaddress.Length == 0)
                            {
                                continue;
                            }

                            foreach (string ip in ipaddress)
                            {
                                if (addressstr == ip)
                                {
                                    nodename = mo[PROPERTY_NODE] as string;
                                    break;
                                }
                            }
                        }
                        if (nodename != null)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to check node information: {0}", ex);
            }

            // Confirm whether IP address of local host changing between each node is belonged to a node
            if (nodename != null)
            {
                throw new OperationException(string.Format(Resources.MSG_NODE_ADDRESS_SPECIFIED, nodename));
            }
        }

        /// <summary>
        /// Confirm whether the fixed host name of a node to add is belonged to a node.
        /// </summary>
        /// <exception cref="ZenvoNor.Provider.OperationException" />
        private void IsNodeHostAddress()
        {
            // Compares the part of the host name before the first dot with each node name,
            // ignoring case, so "Node1.a.b" matches the node "node1".
            string hostname;
            if (clustermanager.HostName.Contains("."))
            {
                int index = clustermanager.HostName.IndexOf(".");
                hostname = clustermanager.HostName.Substring(0, index);
            }
            else
            {
                hostname = clustermanager.HostName;
            }

            // Confirm whether the fixed host name of a node to add is belonged to a node
            foreach (string name in nodetable.Keys)
            {
                if (String.Compare(hostname, name, true) == 0)
                {
                    throw new OperationException(string.Format(Resources.MSG_NODE_ADDRESS_SPECIFIED, name));
                }
            }
        }

        /// <summary>
        /// Queues a resource name; null is ignored and duplicates are kept.
        /// </summary>
        internal void AddDeleteVMEntry(string resourceName)
        {
            if (resourceName == null)
            {
                return;
            }

            lock (this.DeleteVM)
            {
                this.DeleteVM.Add(resourceName);
            }
        }

        /// <summary>
        /// Removes the first occurrence of the name; a null or absent name changes nothing.
        /// </summary>
        internal void RemoveDeleteVMEntry(string resourceName)
        {
            if (resourceName == null)
            {
                return;
            }

            lock (this.DeleteVM)
            {
                this.DeleteVM.Remove(resourceName);
            }
        }

        /// <summary>
        /// Looks the name up again under the monitor and, on a miss, queries the resource by name
        /// and caches the new entry. Holding the monitor across the query keeps two callers of this
        /// method from adding the same name. Any failure while querying or building the entry is
        /// logged and falls through to an empty ResourceProperties, which is not cached.
        /// </summary>
        private ResourceProperties AddResourceCacheEntryByName(string ResourceName)
        {
            if (!string.IsNullOrEmpty(ResourceName))
            {
                ResourceLock.AcquireReaderLock(Timeout.Infinite);

                try
                {
                    ResourceProperties prop;
                    lock (ResourceCache)
                    {
                        if (ResourceCache.TryGetValue(ResourceName, out prop))
                        {
                            return prop;
                        }

                        string condition = Condition(PROPERTY_NAME, ResourceName);

                        SelectQuery q = new SelectQuery(
                            CLASS_CLUSTER_RESOURCE,
                            condition,
                            ResourceProperties);

                        using (ManagementObject res = HyperVWMI.GetInstance(scope, q))
                        {
                            Debug.Log("Found New Resource: {0}", ResourceName);
                            string name;
                            prop = CreatePropertyEntry(res, out name);
                        }
                        ResourceCache.Add(ResourceName, prop);
                        return prop;
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log("Failed to get Resource: {0}", ex);
                }
                finally
                {
                    ResourceLock.ReleaseReaderLock();
                }
            }

            Warning.Log("Not found. Returning empty property.");
            return new ResourceProperties();
        }

        /// <summary>
        /// Queries the VM resource for vmId, builds its entry and caches it under the resource's
        /// name. An existing entry with the same type and VmID is kept; any other entry under that
        /// name is replaced. Returns the name, or null when the ID is empty, the resource is
        /// missing or the entry cannot be built.
        /// </summary>
        private String AddResourceCacheEntryByGuid(Guid vmId)
        {
            if (vmId == Guid.Empty)
            {
                return null;
            }

            ManagementObject res = GetVMResource(vmId, vmId.ToString(), RESOURCE_TYPE_VM);
            if (res == null)
            {
                return null;
            }

            try
            {
                string name;
                ResourceProperties prop = CreatePropertyEntry(res, out name);

                lock (ResourceCache)
                {
                    ResourceProperties found;
                    if (ResourceCache.TryGetValue(name, out found))
                    {
                        if (found.Type == RESOURCE_TYPE_VM && found.VmID == vmId)
                        {
                            Debug.Log("Already exists: {0}", name);
                        }
                        else
                        {
                            ResourceCache[name] = prop;
                            Debug.Log("Replaced {0}: {1} -> {2}", name, found.VmID, prop.VmID);
                        }
                    }
                    else
                    {
                        Debug.Log("Found New Resource: {0}, ({1})", name, prop.VmID);
                        ResourceCache.Add(name, prop);
                    }
                }
                return name;
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to get Resource: {0}", ex);
            }

            return null;
        }

        /// <summary>
        /// Adds or overwrites the entry; a null name is ignored.
        /// </summary>
        private void AddResourceCacheEntry(string resourceName, ResourceProperties rp)
        {
            if (resourceName == null)
            {
                return;
            }

            lock (ResourceCache)
            {
                Trace.Log("Name:" + resourceName + " VMID:" + rp.VmID + " Node:" + rp.Nodename);
                ResourceCache[resourceName] = rp;
            }
        }

        /// <summary>
        /// Removes the entry. A null name is ignored, so RegisterVM's rollback can call this for
        /// names it never set.
        /// </summary>
        private void RemoveResourceCacheEntry(string resourceName)
        {
            if (resourceName == null)
            {
                return;
            }

            lock (ResourceCache)
            {
                ResourceCache.Remove(resourceName);
            }
        }

        /// <summary>
        /// Wrapping the query in a delegate lets GetInstance and GetInstances catch its errors in
        /// one place.
        /// </summary>
        delegate ManagementObject InstanceWrapper();
        delegate ManagementObjectCollection InstancesWrapper();

        /// <summary>
        /// Returns the delegate's result, or null when HandleException accepts the error.
        /// </summary>
        private static ManagementObject GetInstance(InstanceWrapper a)
        {
            try
            {
                return a();
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return null;
            }
        }

        /// <summary>
        /// Copies the collection into a list and disposes the collection. The listed objects stay
        /// alive, and the caller must dispose them. Null means a handled failure; an empty list
        /// means the query found nothing.
        /// </summary>
        private static List<ManagementObject> GetInstances(InstancesWrapper a)
        {
            List<ManagementObject> list;
            try
            {
                list = new List<ManagementObject>();
                using (ManagementObjectCollection objs = a())
                {
                    foreach (ManagementObject obj in objs)
                    {
                        list.Add(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return null;
            }

            return list;
        }

        /// <summary>
        /// Management, COM and connection errors are logged and swallowed, so the wrappers return
        /// null; every other exception is rethrown.
        /// </summary>
        private static void HandleException(Exception e)
        {
            if (e is ManagementException)
            {
                Debug.Log("Failed: {0}", e);
            }
            else if(e is System.Runtime.InteropServices.COMException)
            {
                Debug.Log("Failed to Connect");
            }
            else if (e is ZenvoNor.Provider.ConnectionException)
            {
                Debug.Log("Failed to Connect");
            }
            else
            {
                throw e;
            }
        }

        /// <summary>
        /// These wrappers route HyperVWMI calls through GetInstance or GetInstances, giving them
        /// the same error handling.
        /// </summary>
        private static ManagementObject GetSelectedInstance(
            ManagementScope scope,
            string ClassName,
            string condition)
        {
            return GetInstance(() =>
            {
                return HyperVWMI.GetSelectedInstance(
                        scope,
                        ClassName,
                        condition);
            });
        }

        private static ManagementObject GetRelatedInstance(
            ManagementScope scope, 
            ManagementObject SrcObject, 
            string ClassName)
        {
            return GetInstance(() =>
            {
                return HyperVWMI.GetRelatedInstance(scope,
                        SrcObject,
                        ClassName);
            });
        }
        private static ManagementObject GetRelatedInstance(
            ManagementScope scope,
            ManagementObject SrcObject,
            string ClassName,
            string RelationShipClass)
        {
            return GetInstance(() =>
            {
                return HyperVWMI.GetRelatedInstance(scope,
                        SrcObject,
                        ClassName,
                        RelationShipClass);
            });
        }

        private static ManagementObject GetSelectedInstanceByName(
            ManagementScope scope, 
            string ClassName, 
            string PropertyName)
        {
            return GetInstance(() =>
            {
                return HyperVWMI.GetSelectedInstanceByName(scope,
                        ClassName,
                        PropertyName);
            });
        }

        /// <summary>
        /// Internal, so other classes can run a single-object query with the same error handling.
        /// </summary>
        internal static ManagementObject GetInstance(ManagementScope scope, WqlObjectQuery q)
        {
            return GetInstance(() =>
            {
                return HyperVWMI.GetInstance(scope, q);
            });
        }

        private static List<ManagementObject> GetInstances(ManagementScope scope, WqlObjectQuery q)
        {
            return GetInstances(() =>
            {
                return HyperVWMI.GetInstances(scope, q);
            });
        }
        
        /// <summary>
        /// Appends a backslash to non-empty input; null and empty strings come back unchanged.
        /// </summary>
        private string PathSupplementation(string inputstr)
        {
            if (string.IsNullOrEmpty(inputstr))
            {
                return inputstr;
            }
            return inputstr + @"\";
        }

        /// <summary>
        /// Finds the available disk with this signature and adds it to the cluster. AddToCluster
        /// returns the path of the new resource, which is then bound, loaded and brought online.
        /// Every failure, including the not-found case raised inside the try, goes to
        /// ManagementErrorException. It is then rethrown as an OperationException whose message is
        /// the add error text followed by the original message.
        /// </summary>
        internal void AddDiskToCluster(uint Signature)
        {
            string condition = Condition(PROPERTY_SIGNATURE, Signature);

            try
            {
                using(ManagementObject OldestAvailableDisk = GetSelectedInstance(Scope, CLASS_CLUSTER_AVAILABLE_DISK, condition))
                {
                    if(OldestAvailableDisk != null)
                    {
                        using (ManagementBaseObject mbosAddToCluster = InvokeMethod(OldestAvailableDisk, METHOD_ADD_TO_CLUSTER))
                        {
                            PropertyDataCollection properties = mbosAddToCluster.Properties;
                            string tmp = properties[PROPERTY_PATH].Value.ToString();

                            using (ManagementObject AddedResource = new ManagementObject(Scope, new ManagementPath(tmp), null))
                            {
                                AddedResource.Get();
                                BringOnline(AddedResource, 60);
                            }
                        }
                    }
                    else
                    {
                        throw new OperationException(Resources.MSG_INVALID_CLUSTER_DISK_ADD);
                    }
                }
            }
            catch (Exception e)
            {
                ManagementErrorException(
                    Resources.MSG_ADD_CLUSTER_DISK_ERROR,
                    e);

                throw new OperationException(
                    string.Format("{0} {1}",
                        Resources.MSG_ADD_CLUSTER_DISK_ERROR,
                        e.Message));

            }
        }

        /// <summary>
        /// Takes the cluster resource of the disk with this signature offline and deletes it. A
        /// missing disk, like every other failure, ends as an OperationException prefixed with the
        /// remove error text.
        /// </summary>
        internal void RemoveDiskFromCluster(uint Signature)
        {
            string condition = Condition(PROPERTY_SIGNATURE, Signature);
            
            try
            {
                using (ManagementObject disk = GetSelectedInstance(Scope, CLASS_CLUSTER_DISK, condition))
                {
                    if(disk != null)
                    {
                        using (ManagementObject RuledResource =
                            GetRelatedInstance(Scope, disk, CLASS_CLUSTER_RESOURCE, CLASS_CLUSTER_RESOURCE_TO_DISK))
                        {
                            TakeOffline(RuledResource, 60);
                            InvokeMethodNoReturnValue(RuledResource, METHOD_DELETE_RESOURCE);
                        }
                    }
                    else
                    {
                        throw new OperationException(Resources.MSG_INVALID_CLUSTER_DISK_REMOVE);
                    }
                }
            }
            catch (Exception e)
            {
                ManagementErrorException(
                    Resources.MSG_REMOVE_CLUSTER_DISK_ERROR, e);

                throw new OperationException(
                    string.Format("{0} {1}",
                        Resources.MSG_REMOVE_CLUSTER_DISK_ERROR,
                        e.Message));
            }
        }

        /// <summary>
        /// Adds the disk's resource to cluster shared volumes by calling the cluster object's
        /// method with the resource's name. Failures are wrapped the same way as in
        /// AddDiskToCluster.
        /// </summary>
        internal void AddResourceToClusterSharedVolumes(uint Signature)
        {
            string condition = Condition(PROPERTY_SIGNATURE, Signature);

            try
            {
                using (ManagementObject Disk = GetSelectedInstance(Scope, CLASS_CLUSTER_DISK, condition))
                {
                    if(Disk != null)
                    {
                        using (ManagementObject Cluster = GetSelectedInstance(Scope, CLASS_CLUSTER_CLUSTER, null))
                        {
                            using (ManagementObject resource =
                                GetRelatedInstance(Scope, Disk, CLASS_CLUSTER_RESOURCE, CLASS_CLUSTER_RESOURCE_TO_DISK))
                            {
                                InvokeMethodNoReturnValue(Cluster,
                                    METHOD_ADD_RESOURCE_TO_CLUSTER_SHARED_VOLUMES,
                                    inParams =>
                                    {
                                        inParams[PARAM_RESOURCE] = GetString(resource, PROPERTY_NAME);
                                    });
                            }
                        }
                    }
                    else
                    {
                        throw new OperationException(Resources.MSG_INVALID_CSV_DISK_ADD);
                    }
                }
            }
            catch (Exception e)
            {
                ManagementErrorException(
                    Resources.MSG_ADD_CSV_DISK_ERROR, e);

                throw new OperationException(
                    string.Format("{0} {1}",
                        Resources.MSG_ADD_CSV_DISK_ERROR,
                        e.Message));
            }

        }

        /// <summary>
        /// Reverses AddResourceToClusterSharedVolumes by calling the removal method with the same
        /// resource name and the same failure wrapping.
        /// </summary>
        internal void RemoveResourceFromClusterSharedVolumes(uint Signature)
        {
            string condition = Condition(PROPERTY_SIGNATURE, Signature);

            try
            {
                using (ManagementObject Disk = GetSelectedInstance(Scope, CLASS_CLUSTER_DISK, condition))
                {
                    if (Disk != null)
                    {
                        using (ManagementObject Cluster = GetSelectedInstance(Scope, CLASS_CLUSTER_CLUSTER, null))
                        {
                            using (ManagementObject resource =
                                GetRelatedInstance(Scope, Disk, CLASS_CLUSTER_RESOURCE, CLASS_CLUSTER_RESOURCE_TO_DISK))
                            {
                                InvokeMethodNoReturnValue(Cluster,
                                    METHOD_REMOVE_RESOURCE_FROM_CLUSTER_SHARED_VOLUMES,
                                    inParams =>
                                    {
                                        inParams[PARAM_RESOURCE] = GetString(resource, PROPERTY_NAME);
                                    });
                            }
                        }
                    }
                    else
                    {
                        throw new OperationException(Resources.MSG_INVALID_CSV_DISK_REMOVE);
                    }
                }
            }
            catch (Exception e)
            {
                ManagementErrorException(
                    Resources.MSG_REMOVE_CSV_DISK_ERROR, e);

                throw new OperationException(
                    string.Format("{0} {1}",
                        Resources.MSG_REMOVE_CSV_DISK_ERROR,
                        e.Message));
            }
        }

        /// <summary>
        /// Follows disk → resource → shared volume for the signature and returns the shared
        /// volume's Name. Failures are reported with the add CSV error text.
        /// </summary>
        internal string GetClusterSharedVolumeName(uint Signature)
        {
            try
            {
                string condition = Condition(PROPERTY_SIGNATURE, Signature);
                using (ManagementObject Disk = GetSelectedInstance(Scope, CLASS_CLUSTER_DISK, condition))
                {
                    using (ManagementObject resource =
                        GetRelatedInstance(Scope, Disk, CLASS_CLUSTER_RESOURCE, CLASS_CLUSTER_RESOURCE_TO_DISK))
                    {
                        using (ManagementObject SharedVolume =
                            GetRelatedInstance(Scope, resource, CLASS_CLUSTER_SHARED_VOLUME, CLASS_CLUSTER_CLUSTER_SHARED_VOLUME_TO_RESOURCE))
                        {
                            return GetString(
                                SharedVolume,
                                PROPERTY_NAME);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ManagementErrorException(
                    Resources.MSG_ADD_CSV_DISK_ERROR, e);

                throw new OperationException(
                    string.Format("{0} {1}",
                        Resources.MSG_ADD_CSV_DISK_ERROR,
                        e.Message));
            }
        }

        /// <summary>
        /// Follows shared volume → partition → disk, starting from the CSV name, and returns the
        /// disk's Signature. Any missing link throws OperationException.
        /// </summary>
        internal uint GetSignatureByClusterSharedVolumeName(string PartitionName)
        {
            using (ManagementObject SharedVolume = GetSelectedInstanceByName(Scope, CLASS_CLUSTER_SHARED_VOLUME, PartitionName))
            {
                if (SharedVolume != null)
                {
                    using (ManagementObject partition = GetRelatedInstance(Scope, SharedVolume, CLASS_CLUSTER_DISKPARTITION, CLASS_CLUSTER_SHARED_VOLUME_TO_PARTITION))
                    {
                        if (partition != null)
                        {
                            using (ManagementObject disk = GetRelatedInstance(Scope, partition, CLASS_CLUSTER_DISK, CLASS_CLUSTER_DISK_TO_PARTITION))
                            {
                                if (disk != null)
                                {
                                    return GetValue<UInt32>(disk, PROPERTY_SIGNATURE);
                                }
                            }
                        }
                    }
                }
            }
            throw new OperationException("Can not find the disk in cluster shared volume by specified datastore name.");
        }

        /// <summary>
        /// Finds the cluster partition whose Path equals PartitionName and returns the related
        /// disk's Signature. If either the partition or the disk is missing, it throws
        /// OperationException.
        /// </summary>
        internal uint GetSignatureByPartitionName(string PartitionName)
        {
            string condition = Condition(PROPERTY_PATH, PartitionName);
            using (ManagementObject partition = GetSelectedInstance(Scope, CLASS_CLUSTER_DISKPARTITION, condition))
            {
                if (partition != null)
                {
                    using (ManagementObject disk = GetRelatedInstance(Scope, partition, CLASS_CLUSTER_DISK, CLASS_CLUSTER_DISK_TO_PARTITION))
                    {
                        if (disk != null)
                        {
                            return GetValue<UInt32>(disk, PROPERTY_SIGNATURE);
                        }
                    }
                }
            }
            throw new OperationException("Can not find the disk in cluster by specified datastore name ");
        }
    }
}
