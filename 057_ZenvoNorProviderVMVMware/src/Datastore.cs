/*
 * Wraps a vSphere datastore managed object whose properties (info, summary, vm, host, browser) are
 * cached by the base class and read, refreshed or touched by name. Static helpers find datastores
 * by name, either from all datastores on a connection or from a compute resource and then a host.
 * The CreateStorageProfile family turns a host's datastores into StorageProfile records by type:
 * NAS, VMFS (through SCSI topology or plug-store paths, depending on the manager version), VVol
 * (through protocol endpoints) and vSAN (from the summary and the host's disk mapping). Along the
 * way it collects the SCSI LUNs those datastores use. ScanNext starts an ISO-image search on the
 * datastore's browser and keeps the task for the CollectFileTask properties.
 */
using System.Runtime.CompilerServices;
using ZenvoNor.Model;
using VimApi;
using System;
using System.Web.Services.Configuration;
using System.Collections.Generic;
using System.Linq;
using SystemProvisioning = ZenvoNor;

namespace ZenvoNor.Provider.VM.VMware {
    public class Datastore : ManagedObject {

        #region static methods

        // Added for retrieve Datastore's information.
        internal static ObjectContent[] RetrieveAll(Connection conn, string[] properties)
        {
            // Any failure is logged and turned into an empty array, so callers see "nothing found"
            // rather than an exception.
            try
            {
                return conn.RetrieveDatastore(properties);
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("conn.RetrieveDatastore() failed : " + e);
            }
            return new ObjectContent[0];
        }

        public static Datastore[] FindAll(Connection conn)
        {
            ManagedClass.Verbose.Log("called");
            string[] properties = new string[] { PROP_DatastoreInfo };
            ObjectContent[] ocs = RetrieveAll(conn, properties);
            // Returns null rather than an empty array when nothing is retrieved, and this includes
            // the case where retrieval failed.
            if ((ocs == null) || (ocs.Length == 0)) {
                return null;
            }

            return CreateArray(conn, ocs);
        }

        //Added to Use ObjectContent version of FindByName static method
        private static ObjectContent FindByName(ObjectContent[] ocs, string name)
        {
            // Matches the "info" property's DatastoreInfo name case-insensitively, and the first
            // match wins. Entries whose info is missing or of another type are passed over. Any
            // exception raised while inspecting an entry is swallowed, and the next entry is
            // tried.
            if (ocs == null)
            {
                ManagedClass.Trace.Log("unknown name : " + name);
                return null;
            }

            DatastoreInfo info;
            foreach (ObjectContent oc in ocs)
            {
                try
                {
                    ManagedClass.Trace.AssertNotNull(oc, "oc");

                    foreach (DynamicProperty prop in oc.propSet)
                    {
                        if (prop.name != PROP_DatastoreInfo) {
                            continue;
                        }
                        info = prop.val as DatastoreInfo;
                        if (info == null) {
                            continue;
                        }
                        if (string.Compare(name, info.name, true) != 0) {
                            continue;
                        }

                        ManagedClass.Trace.AssertNotNull(oc.obj, "oc.obj");
                        ManagedClass.Verbose.Log("found : " + name);
                        return oc;
                    }
                }
                catch (Exception)
                {
                }
            }
            ManagedClass.Trace.Log("unknown name : " + name);
            return null;
        }

        /// <summary>
        /// Reads multipleHostAccess from the cached summary, which says whether several hosts can
        /// mount this datastore.
        /// </summary>
        internal bool IsSharedStorage
        {
            get
            {
                return this.Summary.multipleHostAccess;
            }
        }

        internal bool IsVSan
        {
            get
            {
                // vSAN is recognised by comparing the summary's file-system type with the name of
                // the vsan enum value, ignoring case. A null summary gives false.
                if (Summary.IsNull()) {
                    return false;
                }
                return string.Equals(this.Summary.type, HostFileSystemVolumeFileSystemType.vsan.ToString(), StringComparison.InvariantCultureIgnoreCase);
            }
        }

        internal long FreeSpaceBytes
        {
            get
            {
                // -1 marks an inaccessible datastore, so callers must test for it before treating
                // the value as a byte count.
                if (this.Summary.accessible == false)
                {
                    return -1L;
                }

                return this.Summary.freeSpace;
            }
        }

        internal static Datastore FindByName(Connection conn, string name)
        {
            ManagedClass.Verbose.Log("called : " + name);

            string[] properties = new string[] { PROP_DatastoreInfo };
            // Unlike RetrieveAll, this calls the connection directly, so retrieval exceptions
            // reach the caller.
            ObjectContent[] ocs = conn.RetrieveDatastore(properties);
            ObjectContent oc = FindByName(ocs, name);
            if (oc == null) {
                return null;
            }

            return new Datastore(conn, oc);
        }

        /// <summary>
        /// Looks on the compute resource first and asks the host only when that fails and a host is
        /// given. An OperationException from the host lookup is logged and yields null. An empty
        /// name returns null without any lookup.
        /// </summary>
        internal static Datastore FindByName(ComputeResourceBase cr, HostSystem host, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            Datastore result = cr.FindDatastoreByName(name);
            if (result != null)
            {
                return result;
            }

            if (host == null)
            {
                return result;
            }

            try { result = host.FindDatastoreByName(name); }
            catch (ZenvoNor.Provider.OperationException e) { Logger.Out.Trace5(e.Message); }
            return result;
        }

        internal static bool IsNfsDatastore(Datastore ds)
        {
            if (ds == null)
            {
                return false;
            }

            if (ds.DatastoreInfo == null)
            {
                return false;
            }

            // Only NAS-type datastore info counts as NFS here; any other or missing info gives
            // false.
            if (ds.DatastoreInfo is NasDatastoreInfo)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends the partition number to a LUN device path. For example, path "p" and partition 3
        /// give "p:3".
        /// </summary>
        internal static string GetDevicePath(string lunDevicePath, int partitionNumber)
        {
            return string.Format("{0}:{1}", lunDevicePath, partitionNumber);
        }

        /// <summary>
        /// Two datastores are the same when they share a managed object reference. Otherwise they
        /// are the same when both summaries have non-empty names that match case-insensitively.
        /// Null datastores or missing names give false.
        /// </summary>
        internal static bool IsSame(Datastore a, Datastore b)
        {
            if ((a == null) || (b == null)) {
                return false;
            }

            if (a.MorEquals(b.Self)) {
                return true;
            }

            if ((a.Summary == null) || (b.Summary == null)) {
                return false;
            }

            if (string.IsNullOrEmpty(a.Summary.name) || string.IsNullOrEmpty(b.Summary.name)) {
                return false;
            }

            return string.Compare(a.Summary.name, b.Summary.name, true) == 0;
        }

        /// <summary>
        /// Each VM reference is wrapped and added to one ManagedObjectPack, and RefreshAll is
        /// called on the pack before the array is returned. A null or empty vm property gives an
        /// empty array.
        /// </summary>
        internal VirtualMachine[] GetVirtualMachines()
        {
            if ((Vm == null) || (Vm.Length == 0))
            {
                return new VirtualMachine[0];
            }

            List<VirtualMachine> vmList = new List<VirtualMachine>();
            Array.ForEach(Vm, (mor) => vmList.Add(new VirtualMachine(Conn, mor)));
            ManagedObjectPack pack = new ManagedObjectPack(Conn);
            vmList.ForEach(pack.Add);

            pack.RefreshAll();

            return vmList.ToArray();
        }

        internal static StorageProfile CreateStorageProfile(NasDatastoreInfo info)
        {
            Logger.Out.Trace5("in : " + info.name);
            StorageProfile result = new StorageProfile();
            result.Type = SystemProvisioning.StorageType.CommonStorage;
            result.FileSystemType = SystemProvisioning.FileSystemType.Nfs;
            result.Name = info.name;
            if (info.nas == null)
            {
                return result;
            }
            // Capacity is in bytes and divided by 1048576 to get MiB, then cast to int. For
            // example, 10737418240 bytes gives 10240.
            result.Size = (int)(info.nas.capacity / 1048576L);
            result.MountPoint = info.nas.remotePath;
            result.RemoteHostName = info.nas.remoteHost;
            Logger.Out.Trace5("RemoteHost : " + result.RemoteHostName);
            Logger.Out.Trace5("MountPoint : " + result.MountPoint);
            Logger.Out.Trace5("Size [MB]  : " + result.Size);
            return result;
        }

        internal static StorageProfile CreateStorageProfile(DatastoreSummary summary, FileSystemType fileSystem)
        {
            Logger.Out.Trace5("in : " + summary.name);
            StorageProfile result = new StorageProfile();
            result.Type = SystemProvisioning.StorageType.CommonStorage;
            result.FileSystemType = fileSystem;
            result.Name = summary.name;
            result.Size = (int)(summary.capacity / 1048576L);
            Logger.Out.Trace5("Size [MB]  : " + result.Size);
            return result;
        }

        internal static StorageProfile CreateStorageProfile(VvolDatastoreInfo info, ScsiLun scsiLun, HostHostBusAdapter busAdapter, HostPlugStoreTopologyPath topologyPath)
        {
            Logger.Out.Trace5("in : " + info.name);
            StorageProfile result = new StorageProfile();
            result.Type = SystemProvisioning.StorageType.CommonStorage;
            result.FileSystemType = SystemProvisioning.FileSystemType.VVol;
            result.Name = info.name;
            if (info.vvolDS != null)
            {
                result.Size = (int)(info.vvolDS.capacity / 1048576L);
            }
            result.DevicePath = ScsiLunObject.GetDevicePath(busAdapter.device, topologyPath.channelNumber, topologyPath.targetNumber, topologyPath.lunNumber);
            result.IndexId = topologyPath.lunNumber;
            // UniqueId is left null when the LUN's canonical name begins with the adapter's device
            // name; otherwise the canonical name is used.
            result.UniqueId = scsiLun.canonicalName.StartsWith(busAdapter.device) ? null : scsiLun.canonicalName;
            Logger.Out.Trace5("IEA64 : " + result.UniqueId);
            Logger.Out.Trace5("Path  : " + result.DevicePath);
            Logger.Out.Trace5("Size  : " + result.Size);
            return result;
        }

        internal static StorageProfile CreateStorageProfile(VmfsDatastoreInfo info, HostScsiDisk scsiLun, HostScsiDiskPartition partition, HostHostBusAdapter busAdapter, HostScsiTopologyTarget topologyTarget, HostScsiTopologyLun topologyLun)
        {
            Logger.Out.Trace5("in : " + info.name);
            StorageProfile result = new StorageProfile();
            result.Type = SystemProvisioning.StorageType.CommonStorage;
            result.FileSystemType = SystemProvisioning.FileSystemType.Vmfs;
            result.Name = info.name;
            if (info.vmfs != null)
            {
                result.Size = (int)(info.vmfs.capacity / 1048576L);
            }
            // Without a partition the device path names only the LUN. With a partition,
            // GetDevicePath appends ":partition" to that LUN path.
            if (partition == null)
            {
                result.DevicePath = ScsiLunObject.GetDevicePath(busAdapter.device, topologyTarget.target, topologyLun.lun);
            }
            else
            {
                result.DevicePath = GetDevicePath(ScsiLunObject.GetDevicePath(busAdapter.device, topologyTarget.target, topologyLun.lun), partition.partition);
            }
            result.IndexId = topologyLun.lun;
            Logger.Out.Trace5("Path : " + result.DevicePath);
            Logger.Out.Trace5("Size : " + result.Size);
            return result;
        }

        internal static StorageProfile CreateStorageProfile(VmfsDatastoreInfo info, HostScsiDisk scsiLun, HostScsiDiskPartition partition, HostHostBusAdapter busAdapter, HostPlugStoreTopologyPath topologyPath)
        {
            Logger.Out.Trace5("in : " + info.name);
            StorageProfile result = new StorageProfile();
            result.Type = SystemProvisioning.StorageType.CommonStorage;
            result.FileSystemType = SystemProvisioning.FileSystemType.Vmfs;
            result.Name = info.name;
            if (info.vmfs != null)
            {
                result.Size = (int)(info.vmfs.capacity / 1048576L);
            }
            if (partition == null)
            {
                result.DevicePath = ScsiLunObject.GetDevicePath(busAdapter.device, topologyPath.channelNumber, topologyPath.targetNumber, topologyPath.lunNumber);
            }
            else
            {
                result.DevicePath = GetDevicePath(ScsiLunObject.GetDevicePath(busAdapter.device, topologyPath.channelNumber, topologyPath.targetNumber, topologyPath.lunNumber), partition.partition);
            }
            result.IndexId = topologyPath.lunNumber;
            result.UniqueId = scsiLun.canonicalName.StartsWith(busAdapter.device) ? null : scsiLun.canonicalName;
            Logger.Out.Trace5("IEA64 : " + result.UniqueId);
            Logger.Out.Trace5("Path  : " + result.DevicePath);
            Logger.Out.Trace5("Size  : " + result.Size);
            return result;
        }

        /// <summary>
        /// Classifies each datastore in the order NAS, VMFS, VVol, then vSAN; other types are only
        /// logged. Profiles and used LUNs from all datastores are accumulated into shared lists. A
        /// null datastores array gives two empty arrays without touching the host.
        /// </summary>
        internal static StorageProfile[] CreateStorageProfile(HostSystem host, Datastore[] datastores, out ScsiLun[] usedScsiLun)
        {
            List<StorageProfile> result = new List<StorageProfile>();
            List<ScsiLun> lunList = new List<ScsiLun>();

            if (datastores == null)
            {
                usedScsiLun = lunList.ToArray();
                return result.ToArray();
            }

            ComputeResource computeResource = host.GetParentComputeResource();
            // The vSAN host config is looked up once for all datastores. It stays null when the
            // configuration is not a cluster configuration or has no entry whose hostSystem
            // matches this host.
            ClusterConfigInfoEx cluserConfig = computeResource.RefreshConfigurationEx() as ClusterConfigInfoEx;
            VsanHostConfigInfo vSanConfig = cluserConfig.IsNull() ? null : cluserConfig.vsanHostConfig.IsNull() ? null : cluserConfig.vsanHostConfig.FirstOrDefault(c => host.MorEquals(c.hostSystem));

            foreach (Datastore datastore in datastores)
            {
                // The checks use the info's runtime type, and vSAN is tested last through the
                // summary type, so a datastore whose info matches an earlier type is never treated
                // as vSAN.
                if (datastore.DatastoreInfo is NasDatastoreInfo)
                {
                    CreateNasStorageProfile(datastore, ref result);
                    continue;
                }

                if (datastore.DatastoreInfo is VmfsDatastoreInfo)
                {
                    CreateVmfsStorageProfile(host, datastore, ref result, ref lunList);
                    continue;
                }

                if (datastore.DatastoreInfo is VvolDatastoreInfo)
                {
                    CraeteVVolStorageProfile(host, datastore, ref result, ref lunList);
                    continue;
                }

                if (datastore.IsVSan)
                {
                    CraeteVSanStorageProfile(host, vSanConfig, datastore, ref result, ref lunList);
                    continue;
                }
                Logger.Out.Trace1("Not Supported Type : {0}", datastore.Summary.name);
            }

            usedScsiLun = lunList.ToArray();
            return result.ToArray();
        }

        private static void CreateNasStorageProfile(Datastore datastore, ref List<StorageProfile> resultList)
        {
            Logger.Out.Trace5("in");

            NasDatastoreInfo info = datastore.DatastoreInfo as NasDatastoreInfo;
            if ((info == null) || (info.nas == null))
            {
                return;
            }

            resultList.Add(CreateStorageProfile(info));
        }

        private static void CreateVmfsStorageProfile(HostSystem host, Datastore datastore, ref List<StorageProfile> resultList, ref List<ScsiLun> usedScsiLunList)
        {
            Logger.Out.Trace5("in");
            // Only LUNs that are HostScsiDisk are used; others are skipped and not recorded as
            // used. For each disk, every bus adapter reaching it produces profiles. The manager
            // version chooses between the SCSI-topology form and the plug-store-path form.
            ScsiLun[] luns = host.GetScsiLunByDatastore(datastore);
            foreach(ScsiLun lun in luns)
            {
                HostScsiDisk scsiLun = lun as HostScsiDisk;
                if (scsiLun == null)
                {
                    continue;
                }

                HostHostBusAdapter[] busAdapters = host.GetBusAdapterByScsiLun(scsiLun);
                foreach (HostHostBusAdapter busAdapter in busAdapters)
                {
                    if (datastore.Conn.ValidateManagerVersion40Under(datastore.Conn.ServiceContent.about))
                    {
                        CreateVmfsStorageProfileForVI3(host, datastore, busAdapter, scsiLun, ref resultList);
                    }
                    else
                    {
                        CreateVmfsStorageProfileForVI4(host, datastore, busAdapter, scsiLun, ref resultList);
                    }
                }
                // The LUN is recorded once per datastore, however many profiles its adapters
                // produced, including none.
                usedScsiLunList.Add(lun);
            }
        }

        private static void CreateVmfsStorageProfileForVI3(HostSystem host, Datastore datastore, HostHostBusAdapter busAdapter, HostScsiDisk lun, ref List<StorageProfile> resultList)
        {
            Logger.Out.Trace5("in");

            VmfsDatastoreInfo info = datastore.DatastoreInfo as VmfsDatastoreInfo;
            if (info == null)
            {
                return;
            }

            // Only targets that actually expose this LUN produce profiles. Each target yields one
            // profile per extent listed in info.vmfs, or a single profile without a partition when
            // there are no extents. For example, 2 targets and 3 extents give 6 profiles.
            HostScsiTopologyTarget[] targets = host.GetScsiTopologyTargetByBusAdapter(busAdapter);
            foreach (HostScsiTopologyTarget target in targets)
            {
                HostScsiTopologyLun topologyLun = host.GetScsiTopologyLunByScsiLun(target, lun);
                if (topologyLun == null)
                {
                    continue;
                }

                HostVmfsVolume vmfs = info.vmfs;
                if ((vmfs == null) || (vmfs.extent == null) || (vmfs.extent.Length == 0))
                {
                    resultList.Add(CreateStorageProfile(info, lun, null, busAdapter, target, topologyLun));
                    continue;
                }
                foreach (HostScsiDiskPartition partition in vmfs.extent)
                {
                    resultList.Add(CreateStorageProfile(info, lun, partition, busAdapter, target, topologyLun));
                }
            }
        }

        private static void CreateVmfsStorageProfileForVI4(HostSystem host, Datastore datastore, HostHostBusAdapter busAdapter, HostScsiDisk lun, ref List<StorageProfile> resultList)
        {
            Logger.Out.Trace5("in");

            VmfsDatastoreInfo info = datastore.DatastoreInfo as VmfsDatastoreInfo;
            if (info == null)
            {
                return;
            }

            // Each plug-store path from this adapter to the LUN yields one profile per extent in
            // info.vmfs, or one profile without a partition when there are no extents.
            HostPlugStoreTopologyPath[] paths = host.GetPlugStoreTopologyPath(busAdapter, lun);
            foreach (HostPlugStoreTopologyPath path in paths)
            {
                HostVmfsVolume vmfs = info.vmfs;
                if ((vmfs == null) || (vmfs.extent == null) || (vmfs.extent.Length == 0))
                {
                    resultList.Add(CreateStorageProfile(info, lun, null, busAdapter, path));
                    continue;
                }
                foreach (HostScsiDiskPartition partition in vmfs.extent)
                {
                    resultList.Add(CreateStorageProfile(info, lun, partition, busAdapter, path));
                }
            }
        }

        private static void CraeteVSanStorageProfile(HostSystem host, VsanHostConfigInfo vSanConfig, Datastore datastore, ref List<StorageProfile> resultList, ref List<ScsiLun> usedScsiLunList)
        {
            Logger.Out.Trace5("in");

            DatastoreSummary dsSummary = datastore.Summary;
            if (dsSummary.IsNull())
            {
                return;
            }

            // A single profile from the summary is added even when no disk mapping is known. The
            // SSD and non-SSD disks of this host's mapping are then marked as used.
            resultList.Add(CreateStorageProfile(dsSummary, SystemProvisioning.FileSystemType.VSan));

            if (vSanConfig.IsNull() || vSanConfig.storageInfo.IsNull() || vSanConfig.storageInfo.diskMapping.IsNull()) {
                return;
            }

            foreach (VsanHostDiskMapping diskMapping in vSanConfig.storageInfo.diskMapping)
            {
                if (diskMapping.ssd.IsNotNull()) {
                    usedScsiLunList.Add(diskMapping.ssd);
                }

                if (diskMapping.nonSsd.IsNotNull()) {
                    foreach (HostScsiDisk disk in diskMapping.nonSsd) {
                        usedScsiLunList.Add(disk);
                    }
                }
            }
        }

        private static void CraeteVVolStorageProfile(HostSystem host, Datastore datastore, ref List<StorageProfile> resultList, ref List<ScsiLun> usedScsiLunList)
        {
            Logger.Out.Trace5("in");

            VvolDatastoreInfo dsInfo = datastore.DatastoreInfo as VvolDatastoreInfo;
            // Only the protocol-endpoint entry whose key matches this host is used; without one,
            // no profile is produced.
            if (dsInfo.IsNull() || dsInfo.vvolDS.IsNull() || dsInfo.vvolDS.hostPE.IsNull()) {
                return;
            }

            VVolHostPE hostPE = dsInfo.vvolDS.hostPE.FirstOrDefault(p => host.MorEquals(p.key));
            if (hostPE.IsNull() || hostPE.protocolEndpoint.IsNull()) {
                return;
            }

            foreach (HostProtocolEndpoint protocolEndpoint in hostPE.protocolEndpoint)
            {
                // Endpoints without a matching SCSI LUN are skipped. Each LUN found gives one
                // profile per adapter per plug-store path and is recorded as used once.
                ScsiLun scsiLun = host.GetScsiLunByProtocolEndpoint(protocolEndpoint);

                if (scsiLun.IsNull()) {
                    continue;
                }

                foreach (HostHostBusAdapter busAdapter in host.GetBusAdapterByScsiLun(scsiLun))
                {
                    foreach (HostPlugStoreTopologyPath path in host.GetPlugStoreTopologyPath(busAdapter, scsiLun))
                    {
                        resultList.Add(CreateStorageProfile(dsInfo, scsiLun, busAdapter, path));
                    }
                }

                usedScsiLunList.Add(scsiLun);
            }
        }
        #endregion


        public bool ExecuteCollectFileTask
        {
            get
            {
                // True only after ScanNext has created both the browser object and the search
                // task.
                return (CollectFileTask != null) && (BrowserObject != null);
            }
        }

        public bool SuccessCollectFileTask
        {
            get
            {
                // A search that was never started counts as unsuccessful.
                return ExecuteCollectFileTask && CollectFileTask.IsSuccess;
            }
        }

        public Task CollectFileTask;


        public HostDatastoreBrowser BrowserObject;

        #region メソッド
        /// <summary>
        /// Reuses the instance already in the pack for this reference; otherwise it creates a new
        /// one and scans it with the pack. A null reference gives null.
        /// </summary>
        internal static Datastore GetInstance(ManagedObjectPack pack, Connection conn, ManagedObjectReference mor)
        {
            if (mor == null) {
                return null;
            }

            if (pack.Contains(mor)) {
                return (Datastore)pack.Get(mor);
            }

            Datastore instance = new Datastore(conn, mor);
            instance.Scan(pack);
            return instance;
        }

        /// <summary>
        /// Null references are dropped, so the result may be shorter than the input; a null input
        /// gives an empty array.
        /// </summary>
        internal static Datastore[] GetInstances(ManagedObjectPack pack, Connection conn, ManagedObjectReference[] mors)
        {
            List<Datastore> result = new List<Datastore>();
            if (mors == null) {
                return result.ToArray();
            }

            foreach (ManagedObjectReference mor in mors)
            {
                Datastore instance = GetInstance(pack, conn, mor);
                if (instance != null) {
                    result.Add(instance);
                }
            }
            return result.ToArray();
        }

        protected override void ScanNext(ManagedObjectPack pack)
        {
            Logger.Information.Trace5("called : " + Self.Value);

            // Both the browser reference and the datastore info are needed; without either, no
            // search is started and ExecuteCollectFileTask stays false.
            if (Browser == null) {
                return;
            }

            if (DatastoreInfo == null) {
                return;
            }
            
            this.BrowserObject = new HostDatastoreBrowser(Conn, Browser);

            HostDatastoreBrowserUtils utils = new HostDatastoreBrowserUtils(BrowserObject);
            // The search root is the datastore name in square brackets, e.g. "ds1" becomes
            // "[ds1]".
            string vmfsName = string.Format("[{0}]", DatastoreInfo.name);            

            List<FileQuery> qlist = new List<FileQuery>();
            qlist.Add(utils.CreateFileQuery<IsoImageFileQuery>());
            // The search looks only for ISO image files, and its task is kept so the
            // CollectFileTask properties can report on it.
            CollectFileTask = utils.SearchDatastore(vmfsName, qlist.ToArray(), true);


            Logger.Information.Trace5("end");
        }
        #endregion


        public static string CLASS { get { return "Datastore"; } }

        #region Constructor

        public Datastore(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        public Datastore(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            // Fills the property cache from the already-retrieved property set, so FindByName
            // results carry their info without another fetch.
            UpdateProperties(oc.propSet);
        }

        #endregion

        #region Override

        /// <summary>
        /// Registers the vSphere property names and their types on top of the base table. The
        /// accessors below fetch by these same names, so a name added or changed here must also be
        /// changed there.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> table = base.CreatePropertyTable();
            table.Add("info", typeof(DatastoreInfo));
            table.Add("summary", typeof(DatastoreSummary));
            table.Add("vm", typeof(ManagedObjectReference[]));
            table.Add("host", typeof(DatastoreHostMount[]));
            table.Add("browser", typeof(ManagedObjectReference));
            return table;
        }

        #endregion

        #region Array

        /// <summary>
        /// Each element is converted by conn.CreateDatastore, so the result has the same length and
        /// order as the input.
        /// </summary>
        public static Datastore[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            return Array.ConvertAll(mors, conn.CreateDatastore);
        }

        public static Datastore[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll(ocs, conn.CreateDatastore);
        }

        #endregion

        #region info

        public static string PROP_DatastoreInfo { get { return "info"; } }

        /// <summary>
        /// Returns the cached "info" value cast to DatastoreInfo, while RefreshDatastoreInfo
        /// fetches it again. The other property regions follow the same pattern.
        /// </summary>
        public DatastoreInfo DatastoreInfo
        {
            get {
                object value = GetProperty("info");
                return (DatastoreInfo)value;
            }
        }

        public DatastoreInfo RefreshDatastoreInfo()
        {
            object value = Refresh("info");
            return (DatastoreInfo)value;
        }
        
        public void TouchDatastoreInfo()
        {
            Touch("info");
        }
        #endregion

        #region summary

        public static string PROP_Summary { get { return "summary"; } }

        public DatastoreSummary Summary
        {
            get {
                object value = GetProperty("summary");
                return (DatastoreSummary)value;
            }
        }

        public DatastoreSummary RefreshSummary()
        {
            object value = Refresh("summary");
            return (DatastoreSummary)value;
        }
        
        public void TouchSummary()
        {
            Touch("summary");
        }
        #endregion

        #region vm

        public static string PROP_Vm { get { return "vm"; } }

        public ManagedObjectReference[] Vm
        {
            get {
                object value = GetProperty("vm");
                return (ManagedObjectReference[])value;
            }
        }

        public ManagedObjectReference[] RefreshVm()
        {
            object value = Refresh("vm");
            return (ManagedObjectReference[])value;
        }
        
        public void TouchVm()
        {
            Touch("vm");
        }
        #endregion

        #region host

        public static string PROP_Host { get { return "host"; } }

        public DatastoreHostMount[] Host
        {
            get {
                object value = GetProperty("host");
                return (DatastoreHostMount[])value;
            }
        }

        public DatastoreHostMount[] RefreshHost()
        {
            object value = Refresh("host");
            return (DatastoreHostMount[])value;
        }
        
        public void TouchHost()
        {
            Touch("host");
        }
        #endregion

        #region browser

        public static string PROP_Browser { get { return "browser"; } }

        public ManagedObjectReference Browser
        {
            get {
                object value = GetProperty("browser");
                return (ManagedObjectReference)value;
            }
        }

        public ManagedObjectReference RefreshBrowser()
        {
            object value = Refresh("browser");
            return (ManagedObjectReference)value;
        }
        
        public void TouchBrowser()
        {
            Touch("browser");
        }
        #endregion
    }
}
