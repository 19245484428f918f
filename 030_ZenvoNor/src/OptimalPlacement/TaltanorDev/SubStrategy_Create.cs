/*
 * Evaluates candidate hosts and per-disk storage for creating a virtual machine, optionally from a
 * template or image that sits on a source host and source storage. The constructor derives scope
 * and preference flags from the template and builds one VirtualDiskData entry per disk profile,
 * setting a contradiction when a profile conflicts with the scope. Callers then pass hosts to
 * AddCandidate, which filters them by scope and computes cached scores. Computing the storage
 * score also records each disk's best storage for that host. SortCandidateHosts then orders hosts
 * by packed, tiered scores, while CheckResult, GetBestStorages and the limit-over queries read the
 * recorded placements.
 */
using System;
using System.Collections.Generic;
using AsResource = ZenvoNor.ActionSequence.Resource;

namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
    /// <summary>
    /// Holds the per-request placement state: the source, the destination disk profiles, the policy
    /// flags and the per-host score caches. Instances are stateful and are built for one creation
    /// request.
    /// </summary>
    class SubStrategy_Create
    {
        private static readonly EngineLogger Trace1 = EngineLogger.Trace1;

        #region Fields

        #region Constants

        #region Priority
        /// <summary>
        /// Upper bound of the priority tier; GetPriorityScore subtracts the manager's priority
        /// level from it, so a lower level yields a higher score.
        /// </summary>
        private const int maxPriorityScore = 127; //0x7F

        #endregion
        #region Datastore
        /// <summary>
        /// Bit positions at which the six datastore sub-scores are shifted into one long in
        /// SetScoreDatastore. Each field sits above the next one's width, so comparing the packed
        /// longs compares priority1 first, then priority2, and so on.
        /// </summary>
        private const int baseDatastoreScore1 = 62; // 0x3E
        private const int baseDatastoreScore2 = 58; // 0x3A
        private const int baseDatastoreScore3 = 57; // 0x39
        private const int baseDatastoreScore4 = 50; // 0x32
        private const int baseDatastoreScore5 = 32; // 0x20
        private const int baseDatastoreScore6 = 0;  // 0x00

        /// <summary>
        /// Widths of the datastore sub-score fields: 1 bit at 62, 4 bits at 58, 1 bit at 57, 7 bits
        /// at 50, 18 bits at 32 and 32 bits at 0. The fields do not overlap, and bit 63 stays
        /// clear, so an unflagged score is never negative.
        /// </summary>
        private const long maxDatastoreScore1 = 0x1L;
        private const long maxDatastoreScore2 = 0xFL;
        private const long maxDatastoreScore3 = 0x1L;
        private const long maxDatastoreScore4 = 0x7FL;
        private const long maxDatastoreScore5 = 0x3FFFFL;
        private const long maxDatastoreScore6 = 0xFFFFFFFFL;
        #endregion
        #region RDM
        /// <summary>
        /// Bit positions for the two RDM sub-scores in SetScoreRdmStorage: shared count at bit 31,
        /// partition size at bit 0.
        /// </summary>
        private const int baseRdmScore1 = 31; // 0x1F
        private const int baseRdmScore2 = 0;  // 0x00

        /// <summary>
        /// Clamp bounds for the RDM fields: 32 bits shifted to bit 31 ends at bit 62, and 31 bits
        /// fills bits 0 to 30, so the packed value stays non-negative.
        /// </summary>
        private const long maxRdmScore1 = 0xFFFFFFFFL;
        private const long maxRdmScore2 = 0x7FFFFFFFL;
        #endregion
        #region Host
        /// <summary>
        /// Bit positions for the host resource sub-scores in CalculateHostResourceScore: fit flags
        /// at 61, memory score at 45, CPU score at 0.
        /// </summary>
        private const int baseHostScore1 = 61; // 0x3D
        private const int baseHostScore2 = 45; // 0x2D
        private const int baseHostScore3 = 0;  // 0x00

        /// <summary>
        /// Bounds for the host fields. The fit flags take 2 bits (61 to 62), the memory score is
        /// capped at 16 bits (45 to 60) and the CPU score at 45 bits (0 to 44). The last two bounds
        /// are passed as the maximum to the memory and CPU score calculations.
        /// </summary>
        private const long maxHostScore1 = 0x03L;
        private const long maxHostScore2 = 0xFFFFL;
        private const long maxHostScore3 = 0x200000000000L - 1;
        #endregion

        #endregion

        // Cache
        private IDataCache_Create cache;
        /// <summary>
        /// Taken from cache.Cmdb in the constructor. It supplies datacenter and manager membership,
        /// datastore settings, permissions and candidate storages.
        /// </summary>
        private CmdbCache_Create cmdb;

        // Source
        private Model.Scenario template;
        private Model.ScenarioImage image;
        private HostMachinePerformance sourceHost;
        private StoragePerformance sourceStorage;
        /// <summary>
        /// One entry per disk profile, filled by InitVirtualDiskDataSet. Each entry also remembers
        /// the best storage chosen per host during GetBestStorageScore.
        /// </summary>
        private VirtualDiskDataSet virtualDiskDataSet = new VirtualDiskDataSet();

        // Destination
        private Model.ServerDefinition vmDefinition;
        private VirtualDiskProfileSet vdiskProfiles;
        /// <summary>
        /// Externally set fallback location. SearchBestStorageForExtendedDisk offers it to extended
        /// disks when the system disk got no storage on the host.
        /// </summary>
        private StoragePerformance systemDiskLocation;

        // Policies
        private bool useTemplate;
        private bool isLinkedClone;
        private bool isLimitedToSameStorage;
        private bool isLimitedToSameHost;
        private bool isLimitedToHostsHaveSameStorage;
        private bool isLimitedToSameDatacenter;
        private bool isLimitedToSameManager;
        private bool isPreferredSameStorage;
        /// <summary>
        /// Full profile size of the system disk. It is kept even for linked clones, whose disk
        /// entry uses the diff size instead, and it is the image cache size charged by
        /// GetRequiredImageCacheSize.
        /// </summary>
        private int systemDiskSize;

        // Result
        private List<HostMachinePerformance> candidateHosts = new List<HostMachinePerformance>();
        /// <summary>
        /// Image cache size needed per datastore Id, computed once. Because the value is cached,
        /// Undo subtracts exactly what Simulate added for the same datastore.
        /// </summary>
        private Dictionary<Guid, int> requiredImageCacheSize = new Dictionary<Guid, int>();
        private bool hasContradiction;
        private string contradictionDetail;
        /// <summary>
        /// Reason text per host rejected by IsAvailable. A second rejection of the same host
        /// overwrites the first.
        /// </summary>
        private Dictionary<HostMachinePerformance, string> excludedHosts = new Dictionary<HostMachinePerformance, string>();

        // Cache Score
        private Dictionary<Guid, int> priorityScores = new Dictionary<Guid, int>();
        /// <summary>
        /// Per-host caches keyed by MachineId. A host's storage score and resource score are
        /// computed once and reused by CompareHosts during sorting.
        /// </summary>
        private Dictionary<Guid, long> bestStorageScores = new Dictionary<Guid, long>();
        private Dictionary<Guid, long> resourceScores = new Dictionary<Guid, long>();

        #endregion

        #region Properties

        // Source
        public Model.Scenario Template { get { return template; } }
        public Model.ScenarioImage Image { get { return image; } }
        /// <summary>
        /// Fallback storage for extended disks when no system disk storage is found on a host. It
        /// is read during storage scoring, so set it before calling AddCandidate.
        /// </summary>
        public StoragePerformance SystemDiskLocation
        {
            get { return systemDiskLocation; }
            set { systemDiskLocation = value; }
        }

        // Result
        public bool HasContradiction { get { return hasContradiction; } }
        public string ContradictionDetail { get { return contradictionDetail; } }
        public VirtualDiskDataSet VirtualDiskDataSet { get { return virtualDiskDataSet; } }
        public List<HostMachinePerformance> CandidateHosts { get { return candidateHosts; } }

        /// <summary>
        /// Reads the placement recorded for the system disk on this host. It returns null when the
        /// profiles contain no system disk.
        /// </summary>
        public StoragePerformance GetBestStorageForSystemDisk(HostMachinePerformance host)
        {
            if (virtualDiskDataSet.SystemDisk == null)
            {
                return null;
            }

            return virtualDiskDataSet.SystemDisk.GetBestStorage(host);
        }

        /// <summary>
        /// Collects the recorded best storage of every disk on this host, skipping nulls. Disks
        /// that share a storage contribute it once, in first-seen order, because duplicates are
        /// detected by Id.
        /// </summary>
        public List<StoragePerformance> GetBestStorages(HostMachinePerformance host)
        {
            List<StoragePerformance> scores = new List<StoragePerformance>();
            HashSet<Guid> ids = new HashSet<Guid>();

            foreach (VirtualDiskData vdiskData in virtualDiskDataSet.All)
            {
                StoragePerformance storage = vdiskData.GetBestStorage(host);
                if (storage != null && !ids.Contains(storage.Id))
                {
                    scores.Add(storage);
                    ids.Add(storage.Id);
                }
            }

            return scores;
        }

        /// <summary>
        /// Image cache space a linked clone from a non-fixed-replica image needs on a datastore. It
        /// is zero when the datastore already holds the image cache; otherwise it equals
        /// systemDiskSize. Any other case returns 0 without touching the cache. Only a positive
        /// size is logged.
        /// </summary>
        public int GetRequiredImageCacheSize(StoragePerformance datastore)
        {
            if (!isLinkedClone)
            {
                return 0;
            }

            if (image == null)
            {
                return 0;
            }

            if (image.FixedReplicaFlag)
            {
                return 0;
            }

            int size = 0;
            if (!requiredImageCacheSize.TryGetValue(datastore.Id, out size))
            {
                size = StorageReservation.Instance.HasImageCache(datastore, image)
                    ? 0
                    : systemDiskSize;
                requiredImageCacheSize[datastore.Id] = size;
                if (0 < size)
                {
                    Trace1.Log("{0} : need image cache ({1}MB)", datastore.Name, size);
                }
            }

            return size;
        }

        public Dictionary<HostMachinePerformance, string> ExcludedHosts
        {
            get { return excludedHosts; }
        }

        /// <summary>
        /// Text naming the creation source for the detail messages, using the image name when an
        /// image is set and the template name otherwise.
        /// </summary>
        public string Source
        {
            get
            {
                if (image == null)
                {
                    return String.Format(AsResource.CreateVM_Source_Template, template.Name);
                }

                return String.Format(AsResource.CreateVM_Source_Image, image.Name);
            }
        }

        #region Delegates

        /// <summary>
        /// Value selectors that let GetLimitOverDatastores run both the capacity check (cost
        /// against capacity) and the usage check (size against desired maximum) with one loop.
        /// </summary>
        private delegate int GetValueDelegate<T>(T data);
        private static GetValueDelegate<VirtualDiskData> GetDiskCost = vdiskData => vdiskData.Cost;
        private static GetValueDelegate<StoragePerformance> GetZeroUsage = datastore => 0;
        private static GetValueDelegate<StoragePerformance> GetDiffUsage = datastore => datastore.EstimatedCost;
        private static GetValueDelegate<StoragePerformance> GetCapacity = datastore => datastore.Capacity;
        private static GetValueDelegate<VirtualDiskData> GetDiskSize = vdiskData => vdiskData.Size;
        private static GetValueDelegate<StoragePerformance> GetEstimatedUsage = datastore => datastore.EstimatedUsage;
        private static GetValueDelegate<StoragePerformance> GetLimitUsage = datastore => datastore.DesiredMaxUsage;
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Passes no source, so useTemplate stays false. All scope and preference flags keep their
        /// false default, and IsAvailable accepts every host.
        /// </summary>
        public SubStrategy_Create(IDataCache_Create cache, VirtualDiskProfileSet vdiskProfiles, Model.ServerDefinition vmDefinition)
            : this(cache, vdiskProfiles, vmDefinition, null, null, null, null)
        { }

        public SubStrategy_Create(IDataCache_Create cache, VirtualDiskProfileSet vdiskProfiles, Model.ServerDefinition vmDefinition,
            Model.Scenario template, Model.ScenarioImage image, HostMachinePerformance sourceHost, StoragePerformance sourceStorage)
        {
            this.cache = cache;
            this.cmdb = cache.Cmdb;
            this.template = template;
            this.image = image;
            this.sourceHost = sourceHost;
            this.sourceStorage = sourceStorage;
            this.vmDefinition = vmDefinition;
            this.vdiskProfiles = vdiskProfiles;

            // A template counts only when the template, the source host and the source storage are
            // all given; otherwise none of the policy flags below are set.
            useTemplate = ((template != null && sourceHost != null) && sourceStorage != null);
            if (useTemplate)
            {
                isLinkedClone = (template.Type & ScenarioType.LinkedClone) == ScenarioType.LinkedClone;
                isLimitedToSameStorage = (template.TargetScope == TargetScope.OnlySameStorage);
                // The scope flags nest. Same storage implies same host, and both imply same
                // datacenter. Datacenter or hosts-sharing-storage scope implies same manager. A
                // linked clone of a fixed-replica image is forced into the hosts-sharing-storage
                // scope.
                isLimitedToSameHost = (template.TargetScope == TargetScope.OnlySameStorage || template.TargetScope == TargetScope.OnlySameHost);
                isLimitedToHostsHaveSameStorage =
                        (template.TargetScope == TargetScope.OnlyHostsHaveSameStoarge ||
                        ((isLinkedClone && image != null) && image.FixedReplicaFlag)
                    );
                isLimitedToSameDatacenter =
                    (isLimitedToSameStorage || isLimitedToSameHost ||
                        (template.TargetScope == TargetScope.InSameDatacenter)
                    );
                isLimitedToSameManager =
                    (isLimitedToHostsHaveSameStorage || isLimitedToSameDatacenter ||
                        (template.TargetScope == TargetScope.InSameManager)
                    );
                isPreferredSameStorage = (template.ScenarioPolicy & ScenarioPolicy.UseBelongingDataStore) == ScenarioPolicy.UseBelongingDataStore;
            }

            Trace1.Log("{0} : image={1},host={2},storage={3},linked={4},limited(s)={5},limited(h)={6},limited(hs)={7},limited(d)={8},limited(m)={9},preferred(s)={10}"
                , (template == null ? "-" : template.Name), (image == null ? "-" : image.Name)
                , (sourceHost == null ? "-" : sourceHost.Name), (sourceStorage == null ? "-" : sourceStorage.Name)
                , isLinkedClone, isLimitedToSameStorage, isLimitedToSameHost, isLimitedToHostsHaveSameStorage
                , isLimitedToSameDatacenter, isLimitedToSameManager, isPreferredSameStorage);

            // Runs last, because disk placement depends on isLimitedToSameStorage and
            // isLinkedClone set above.
            InitVirtualDiskDataSet();
        }

        /// <summary>
        /// Builds a disk entry per profile with its fixed storage, if any. It stops at the first
        /// contradiction, so the set then holds only the profiles before it.
        /// </summary>
        private void InitVirtualDiskDataSet()
        {
            foreach (VirtualDiskProfile profile in vdiskProfiles.All)
            {
                StoragePerformance storage = null;
                if (isLimitedToSameStorage)
                {   //createGuestPolicy.scope=samestorage
                    // A raw profile cannot be placed on the source storage, so it is a
                    // contradiction. No detail text is set in this case.
                    if (profile.IsRaw)
                    {
                        hasContradiction = true;
                        return;
                    }

                    // Under the same-storage scope, a specified datastore, a required location or
                    // required tags must all match the source storage. Each mismatch sets its own
                    // detail message.
                    if (profile.Specified != null && sourceStorage.Id != profile.Specified.Id)
                    {
                        Trace1.Log("specified({0}) contradicts scope({1}).", profile.Specified.Name, sourceStorage.Name);
                        hasContradiction = true;
                        contradictionDetail = DetailNotSourceDatastoreSpecified(profile.Specified);
                        return;
                    }

                    if (profile.HasRequiredLocation && sourceStorage.Name != profile.Location)
                    {
                        Trace1.Log("profile({0}) contradicts scope({1}).", profile.Location, sourceStorage.Name);
                        hasContradiction = true;
                        contradictionDetail = DetailNotSourceDatastoreProfiled(profile);
                        return;
                    }

                    if (profile.HasRequiredTags && !sourceStorage.HasRequiredTags(profile.RequiredTags))
                    {
                        Trace1.Log("profile({0}) contradicts scope({1}).", profile.Condition, sourceStorage.Name);
                        hasContradiction = true;
                        contradictionDetail = DetailNotSourceDatastoreProfiledTag(profile);
                        return;
                    }

                    storage = sourceStorage;
                }
                else
                {   //createGuestPolicy.scope!=samestorage
                    // Outside the same-storage scope, a specified storage wins over a named
                    // location. A location is resolved across the hosts in scope, and a name that
                    // is not found there is a contradiction. A profile with neither leaves storage
                    // null, to be chosen per host later.
                    if (profile.Specified != null)
                    {
                        storage = profile.Specified;
                    }
                    else if (profile.HasRequiredLocation)
                    {
                        storage = GetStorage(profile.Location);
                        if (storage == null)
                        {
                            Trace1.Log("not found storage ({0})", profile.Location);
                            hasContradiction = true;
                            contradictionDetail = String.Format(AsResource.CreateVM_Detail_NotFoundDatastoreProfiled, profile.Location);
                            return;
                        }
                    }
                }

                // Only the system disk carries cost 1; capacity checks count it through
                // GetDiskCost.
                int diskCost = profile.IsSystemDisk ? 1 : 0;
                // For a linked clone the system disk consumes only the diff size from the cache,
                // e.g. a 40000 profile with a diff size of 2000 is placed as 2000.
                int diskSize =
                    (profile.IsSystemDisk && isLinkedClone)
                    ? cache.SystemDiskDiffSize
                    : profile.Size;

                if (profile.IsSystemDisk)
                {
                    systemDiskSize = profile.Size;
                }

                Trace1.Log("{0}({1}) : dst={2},cost={3},size={4}",
                    profile.Type, profile.Code, (storage == null ? string.Empty : storage.Name), diskCost, diskSize);
                virtualDiskDataSet.Add(profile, storage, diskCost, diskSize);
            }
            return;
        }
        #endregion

        #region Check Source (Storage)
        /// <summary>
        /// Returns the first host-visible storage with this name among hosts in the configured
        /// scope. The datacenter check is tried first because a datacenter scope implies the
        /// manager scope too.
        /// </summary>
        private StoragePerformance GetStorage(string storageName)
        {
            foreach (HostMachinePerformance host in cache.AllHosts)
            {
                if (isLimitedToSameDatacenter)
                {
                    if (!BelongsToSameDatacenter(host, sourceHost))
                    {
                        continue;
                    }
                }
                else if (isLimitedToSameManager && !BelongsToSameManager(host, sourceHost))
                {
                    continue;
                }

                StoragePerformance storage = host.GetStorage(storageName);
                if (storage != null)
                {
                    return storage;
                }
            }

            return null;
        }

        private string DetailNotSourceDatastoreSpecified(StoragePerformance specifiedDatastore)
        {
            return String.Format(AsResource.CreateVM_Detail_NotSourceDatastoreSpecified,
                Source, specifiedDatastore.Name, sourceStorage.Name, template.Name);
        }

        private string DetailNotSourceDatastoreProfiled(VirtualDiskProfile profile)
        {
            return String.Format(AsResource.CreateVM_Detail_NotSourceDatastoreProfiled,
                Source, profile.Location, sourceStorage.Name, template.Name);
        }

        private string DetailNotSourceDatastoreProfiledTag(VirtualDiskProfile profile)
        {
            return String.Format(AsResource.CreateVM_Detail_NotSourceDatastoreProfiledTag,
                Source, profile.Condition, sourceStorage.Name, template.Name);
        }
        #endregion

        #region Check Host
        /// <summary>
        /// Ignores hosts already listed or rejected by scope. Scoring runs before the host is
        /// listed, which also records each disk's best storage on that host for later queries.
        /// </summary>
        public void AddCandidate(HostMachinePerformance host)
        {
            if (candidateHosts.Contains(host))
            {
                return;
            }

            if (!IsAvailable(host))
            {
                return;
            }

            CalculateScores(host);
            candidateHosts.Add(host);
        }

        /// <summary>
        /// Applies scope rules in order: source storage reachability and permission (or
        /// reachability of every fixed disk storage), then the narrowest host scope that is set.
        /// The first failure records a reason in excludedHosts.
        /// </summary>
        private bool IsAvailable(HostMachinePerformance host)
        {
            if (!useTemplate)
            {
                return true;
            }

            if (isLimitedToSameStorage)
            {
                if (!host.HasStorage(sourceStorage))
                {
                    Trace1.Log("{0} : not found source storage({1})", host.Name, sourceStorage.Name);
                    excludedHosts[host] = String.Format(AsResource.CreateVM_Detail_HostNotFoundScopeDatastore, Source, host.Name, template.Name, sourceStorage.Name);
                    return false;
                }

                if (!cmdb.IsPermitted(sourceStorage, host))
                {
                    Trace1.Log("{0} : not permitted source storage({1})", host.Name, sourceStorage.Name);
                    excludedHosts[host] = String.Format(AsResource.CreateVM_Detail_HostNotPermittedScopeDatastore, Source, host.Name, template.Name, sourceStorage.Name);
                    return false;
                }
            }
            else
            {
                foreach (VirtualDiskData vdiskData in virtualDiskDataSet.All)
                {
                    if (vdiskData.Storage != null && !host.HasStorage(vdiskData.Storage))
                    {
                        Trace1.Log("{0} : not connected to disk-dst({1}).", host.Name, vdiskData.Storage.Name);
                        excludedHosts[host] = String.Format(AsResource.CreateVM_Detail_HostNotFoundDatastore, host.Name, vdiskData.Storage.Name);
                        return false;
                    }
                }
            }

            // The else-if chain checks only the narrowest applicable scope; wider scopes need no
            // separate check because the flags nest.
            if (isLimitedToSameHost)
            {
                if (host.MachineId != sourceHost.MachineId)
                {
                    Trace1.Log("{0} : not source host({1})", host.Name, sourceHost.Name);
                    excludedHosts[host] = String.Format(AsResource.CreateVM_Detail_HostOutOfScopeHost, Source, host.Name, template.Name, sourceHost.Name);
                    return false;
                }
            }
            else if (isLimitedToHostsHaveSameStorage)
            {
                if (!host.HasStorage(sourceStorage))
                {
                    Trace1.Log("{0} : not connected to source storage({1})", host.Name, sourceStorage.Name);
                    excludedHosts[host] = String.Format(AsResource.CreateVM_Detail_HostOutOfScopeSharedDatastore, Source, host.Name, template.Name, sourceStorage.Name);
                    return false;
                }
            }
            else if (isLimitedToSameDatacenter)
            {
                if (!BelongsToSameDatacenter(host, sourceHost))
                {
                    Trace1.Log("{0} : different datacenter", host.Name);
                    excludedHosts[host] = String.Format(AsResource.CreateVM_Detail_HostOutOfScopeDatacenter, host.Name, template.Name);
                    return false;
                }
            }
            else if (isLimitedToSameManager)
            {
                if (!BelongsToSameManager(host, sourceHost))
                {
                    Trace1.Log("{0} : different manager", host.Name);
                    excludedHosts[host] = String.Format(AsResource.CreateVM_Detail_HostOutOfScopeManager, host.Name, template.Name);
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region GetDatastoreLimitOver

        /// <summary>
        /// Datastores whose disk cost would exceed capacity: Capacity - EstimatedCost must be at
        /// least the summed disk cost. For example, capacity 5 with cost 5 and a system disk of
        /// cost 1 gives 0 &lt; 1, so the datastore is over.
        /// </summary>
        public List<StoragePerformance> GetCapacityOverDatastores(HostMachinePerformance host)
        {
            return GetLimitOverDatastores(
                host,
                GetDiskCost, GetZeroUsage, GetDiffUsage, GetCapacity
            );
        }

        /// <summary>
        /// Datastores whose planned disks plus image cache exceed the desired maximum usage. For
        /// example, limit 1000, usage 700, disks 200+50 and cache 100 give 300 &lt; 350, so the
        /// datastore is over. It yields an empty list when the profiles have a dummy.
        /// </summary>
        public List<StoragePerformance> GetUsageOverDatastores(HostMachinePerformance host)
        {
            if (vdiskProfiles.HasDummy)
            {
                return new List<StoragePerformance>();
            }

            return GetLimitOverDatastores(
                host,
                GetDiskSize, GetRequiredImageCacheSize, GetEstimatedUsage, GetLimitUsage
            );
        }

        /// <summary>
        /// Groups the disks by the best datastore recorded for this host, skipping missing and
        /// non-datastore storages, and sums each group's increments. The cache increment is added
        /// once per datastore, not once per disk.
        /// </summary>
        private List<StoragePerformance> GetLimitOverDatastores(HostMachinePerformance host,
            GetValueDelegate<VirtualDiskData> getIncrementDisk,
            GetValueDelegate<StoragePerformance> getIncrementCache,
            GetValueDelegate<StoragePerformance> getCurrent,
            GetValueDelegate<StoragePerformance> getLimit)
        {
            List<StoragePerformance> overDatastores = new List<StoragePerformance>();

            Dictionary<Guid, StoragePerformance> datastores = new Dictionary<Guid, StoragePerformance>();
            Dictionary<Guid, int> diskIncrements = new Dictionary<Guid, int>();

            foreach (VirtualDiskData vdiskData in virtualDiskDataSet.All)
            {
                StoragePerformance datastore = vdiskData.GetBestStorage(host);
                if (datastore == null || !datastore.IsDatastore)
                {
                    continue;
                }

                datastores[datastore.Id] = datastore;
                diskIncrements[datastore.Id] = (diskIncrements.ContainsKey(datastore.Id) ? diskIncrements[datastore.Id] : 0) + getIncrementDisk(vdiskData);
            }

            foreach (StoragePerformance datastore in datastores.Values)
            {
                if (getLimit(datastore) - getCurrent(datastore) < diskIncrements[datastore.Id] + getIncrementCache(datastore))
                {
                    overDatastores.Add(datastore);
                }
            }

            return overDatastores;
        }

        #endregion

        #region Make Priority (1)

        /// <summary>
        /// Reorders an already accepted host. A later SortCandidateHosts call reorders the whole
        /// list and discards such moves.
        /// </summary>
        public void MoveCandidateHostToHead(HostMachinePerformance host)
        {
            if (!candidateHosts.Contains(host))
            {
                return;
            }

            candidateHosts.Remove(host);
            candidateHosts.Insert(0, host);
        }

        public void MoveCandidateHostToTail(HostMachinePerformance host)
        {
            if (!candidateHosts.Contains(host))
            {
                return;
            }

            candidateHosts.Remove(host);
            candidateHosts.Add(host);
        }

        #endregion

        #region Choose the best host (2)

        /// <summary>
        /// Sorts in descending score order. List.Sort is not stable, so hosts that tie on every key
        /// may end up in any order.
        /// </summary>
        public void SortCandidateHosts()
        {
            candidateHosts.Sort(CompareHosts);
        }

        /// <summary>
        /// Compares descending by priority, then resource pool, then worst disk storage score, then
        /// host resources, then host.Score; each later key only breaks ties of the earlier ones.
        /// </summary>
        private int CompareHosts(HostMachinePerformance host1, HostMachinePerformance host2)
        {
            long score1 = GetPriorityScore(host1);
            long score2 = GetPriorityScore(host2);

            if (score1 > score2)
            {
                return -1;
            }

            if (score1 < score2)
            {
                return 1;
            }

            score1 = GetResourcePoolScore(host1);
            score2 = GetResourcePoolScore(host2);

            if (score1 > score2)
            {
                return -1;
            }

            if (score1 < score2)
            {
                return 1;
            }

            score1 = GetBestStorageScore(host1);
            score2 = GetBestStorageScore(host2);

            if (score1 > score2)
            {
                return -1;
            }

            if (score1 < score2)
            {
                return 1;
            }

            score1 = GetHostResourceScore(host1);
            score2 = GetHostResourceScore(host2);

            if (score1 > score2)
            {
                return -1;
            }

            if (score1 < score2)
            {
                return 1;
            }

            if (host1.Score > host2.Score)
            {
                return -1;
            }

            if (host1.Score < host2.Score)
            {
                return 1;
            }

            return 0;
        }
        #endregion

        #region Check Result

        /// <summary>
        /// Fails on the first disk with no storage recorded for this host. It relies on
        /// GetBestStorageScore having run for the host via AddCandidate.
        /// </summary>
        public bool CheckResult(HostMachinePerformance host, out string errorMessage)
        {
            foreach (VirtualDiskData vdiskData in virtualDiskDataSet.All)
            {
                StoragePerformance storage = vdiskData.GetBestStorage(host);
                if (storage == null)
                {
                    errorMessage = String.Format(AsResource.Create_Detail_NotFoundDestinationStorage, vdiskData.Profile.DestinationStorageString);
                    return false;
                }
            }

            errorMessage = null;
            return true;
        }

        #endregion

        #region Score

        /// <summary>
        /// Fills the per-host score caches so sorting reuses them, and logs the values; the scores
        /// themselves are not stored here.
        /// </summary>
        private void CalculateScores(HostMachinePerformance host)
        {
            if (host == null)
            {
                return;
            }

            int priorityScore = GetPriorityScore(host);
            long resourcePoolScore = GetResourcePoolScore(host);
            long bestStorageScore = GetBestStorageScore(host);
            long hostResourceScore = GetHostResourceScore(host);

            Trace1.Log("{0} : score=({1},{2},{3},{4},{5})",
                host.Name, priorityScore, resourcePoolScore, bestStorageScore, hostResourceScore, host.Score);
        }

        #region Priority score

        private int GetPriorityScore(HostMachinePerformance host)
        {
            int priorityScore = 0;

            if (priorityScores.TryGetValue(host.MachineId, out priorityScore))
            {
                return priorityScore;
            }

            // A lower manager priority level gives a higher score, e.g. level 5 yields 127 - 5 =
            // 122. The result is cached per MachineId.
            priorityScore =
                maxPriorityScore - cache.RestrictionManagers.GetManager(host).GetPriorityLevel(vmDefinition, host.Machine);
            priorityScores[host.MachineId] = priorityScore;

            return priorityScore;
        }

        #endregion

        #region ResourcePool score

        /// <summary>
        /// Not cached; each call asks the cache for the host's resource pool, and a host with no
        /// pool scores 0.
        /// </summary>
        private long GetResourcePoolScore(HostMachinePerformance host)
        {
            Provider.ResourcePoolSummary rp = cache.GetResourcePool(host);
            if (rp == null)
            {
                return 0;
            }

            return rp.Score;
        }
        #endregion

        #region Datastore/RDM score

        /// <summary>
        /// Places the system disk first, then each other disk, preferring co-location. The host's
        /// score is the lowest disk score, Int64.MinValue if any disk has no storage, or
        /// Int64.MaxValue with no disks. Each placement is simulated so later disks see consumed
        /// space and tag limits, then all are undone, leaving storage estimates and pool limits as
        /// before.
        /// </summary>
        private long GetBestStorageScore(HostMachinePerformance host)
        {
            long bestStorageScore = 0;
            if (bestStorageScores.TryGetValue(host.MachineId, out bestStorageScore))
            {
                return bestStorageScore;
            }

            Provider.ResourcePoolSummary rp = cache.GetResourcePool(host);

            Dictionary<VirtualDiskData, StoragePerformance> vdiskDataScores = new Dictionary<VirtualDiskData, StoragePerformance>();

            bestStorageScore = Int64.MaxValue;

            VirtualDiskData vdiskData = virtualDiskDataSet.SystemDisk;
            StoragePerformance systemDiskStorage = null;
            if (vdiskData != null)
            {
                systemDiskStorage = SearchBestStorageForSystemDisk(host, rp, vdiskData);
                if (systemDiskStorage == null)
                {
                    bestStorageScore = Int64.MinValue;
                    EngineLogger.Trace1.Log("{0} : {1}({2}) : best=-", host.Name, vdiskData.Type, vdiskData.Code);
                }
                else
                {
                    bestStorageScore = systemDiskStorage.Score;
                    vdiskData.SetBestStorage(host, systemDiskStorage);
                    Simulate(systemDiskStorage, rp, vdiskData);

                    vdiskDataScores[vdiskData] = systemDiskStorage;
                }
            }

            StoragePerformance storage;
            foreach (VirtualDiskData vdiskData1 in virtualDiskDataSet.All)
            {
                if (vdiskData1 == vdiskData)
                {
                    continue;
                }

                // Extended disks are offered the system disk's chosen storage, or the externally
                // set SystemDiskLocation when the system disk got none on this host.
                storage = SearchBestStorageForExtendedDisk(host, rp, vdiskData1,
                    systemDiskStorage != null ? systemDiskStorage : systemDiskLocation);
                if (storage == null)
                {
                    bestStorageScore = Int64.MinValue;
                    EngineLogger.Trace1.Log("{0} : {1}({2}) : best=-", host.Name, vdiskData1.Type, vdiskData1.Code);
                }
                else
                {
                    if (storage.Score < bestStorageScore)
                    {
                        bestStorageScore = storage.Score;
                    }
                    vdiskData1.SetBestStorage(host, storage);
                    Simulate(storage, rp, vdiskData1);

                    vdiskDataScores[vdiskData1] = storage;
                }
            }

            // Reverses every simulated placement so evaluating one host does not affect the
            // estimates seen when evaluating the next.
            foreach (KeyValuePair<VirtualDiskData, StoragePerformance> vdiskDataScore in vdiskDataScores)
            {
                Undo(vdiskDataScore.Value, rp, vdiskDataScore.Key);
            }

            bestStorageScores[host.MachineId] = bestStorageScore;
            return bestStorageScore;
        }

        /// <summary>
        /// A fixed storage is used as is if the pool's tag limits allow it; otherwise the
        /// best-scoring candidate is chosen.
        /// </summary>
        private StoragePerformance SearchBestStorageForSystemDisk(HostMachinePerformance host, Provider.ResourcePoolSummary rp, VirtualDiskData vdisk)
        {
            if (vdisk.Storage != null)
            {
                if (!CheckTagLimit(vdisk.Storage, rp, vdisk))
                {
                    return null;
                }

                SetScore(vdisk.Storage, host, vdisk);
                return vdisk.Storage;
            }

            return GetBestStorageByScore(host, rp, vdisk);
        }

        private StoragePerformance SearchBestStorageForExtendedDisk(HostMachinePerformance host, Provider.ResourcePoolSummary rp, VirtualDiskData vdisk, StoragePerformance systemDiskStorage)
        {
            if (vdisk.Storage != null)
            {
                if (!CheckTagLimit(vdisk.Storage, rp, vdisk))
                {
                    return null;
                }

                SetScore(vdisk.Storage, host, vdisk);
                return vdisk.Storage;
            }

            // Keeps the extended disk on the system disk's storage when the profile accepts it,
            // tag limits pass, it is not taken as an RDM, and capacity and usage would not
            // overflow. Its score is computed only when still negative, i.e. not yet scored.
            if (systemDiskStorage != null && vdisk.Profile.IsAcceptable(systemDiskStorage)
                && CheckTagLimit(systemDiskStorage, rp, vdisk) && !systemDiskStorage.EstimatedRdmAssigned
                && !systemDiskStorage.EstimatedCapacityOver(vdisk.Cost) && !systemDiskStorage.EstimatedMaxUsageOver(vdisk.Size))
            {
                if (systemDiskStorage.Score < 0)
                {
                    SetScore(systemDiskStorage, host, vdisk);
                }
                return systemDiskStorage;
            }

            return GetBestStorageByScore(host, rp, vdisk);
        }
        /// <summary>
        /// Candidates are the source storage alone under the same-storage scope, otherwise the
        /// CMDB's list for this host and profile. Storages taken as RDM in the current simulation
        /// or blocked by tag limits are dropped; the rest are scored and the highest is returned.
        /// </summary>
        private StoragePerformance GetBestStorageByScore(HostMachinePerformance host, Provider.ResourcePoolSummary rp, VirtualDiskData vdisk)
        {
            List<StoragePerformance> storages = isLimitedToSameStorage
                ? MakeList<StoragePerformance>(sourceStorage)
                : cmdb.GetCandidateStorages(host, vdisk.Profile);

            List<StoragePerformance> cnadidateStorages = new List<StoragePerformance>();
            foreach (StoragePerformance storage in storages)
            {
                if (storage.EstimatedRdmAssigned)
                {
                    continue;
                }

                if (!CheckTagLimit(storage, rp, vdisk))
                {
                    continue;
                }

                SetScore(storage, host, vdisk);

                cnadidateStorages.Add(storage);
            }

            if (cnadidateStorages.Count <= 0)
            {
                return null;
            }

            if (cnadidateStorages.Count > 1)
            {
                cnadidateStorages.Sort(CompareStorages);
            }

            return cnadidateStorages[0];
        }

        /// <summary>
        /// Orders storages by descending Score, so the first element after sorting is the best.
        /// </summary>
        private int CompareStorages(StoragePerformance s1, StoragePerformance s2)
        {
            if (s1.Score != s2.Score)
            {
                return (s1.Score > s2.Score) ? -1 : 1;
            }

            return 0;
        }

        /// <summary>
        /// Without a resource pool there are no tag limits. A datastore is checked against the
        /// profile size, and an RDM LUN against the profile's unit size with a count of one.
        /// </summary>
        private bool CheckTagLimit(StoragePerformance storage, Provider.ResourcePoolSummary rp, VirtualDiskData vdisk)
        {
            if (rp == null)
            {
                return true;
            }

            if (!storage.IsRdm)
            {
                return rp.CheckTagLimitDatastore(storage.Tags, vdisk.Profile.Size);
            }
            else
            {
                return rp.CheckTagLimitLun(storage.Tags, vdisk.Profile.UnitSize.ToString(), 1);
            }
        }

        /// <summary>
        /// Applies a tentative placement. An RDM is marked assigned and one tagged LUN is taken
        /// from the pool. A datastore gains the disk's cost and size, plus the image cache for the
        /// system disk, and the pool's tagged datastore limit is reduced by the size. Undo mirrors
        /// each step.
        /// </summary>
        private void Simulate(StoragePerformance storage, Provider.ResourcePoolSummary rp, VirtualDiskData vdisk)
        {
            if (storage.IsRdm)
            {
                storage.EstimatedRdmAssigned = true;

                if (rp == null)
                {
                    return;
                }

                rp.DecreaseLimitTaggedLun(storage.Tags, vdisk.Profile.UnitSize.ToString(), 1);
            }
            else
            {
                storage.EstimatedCost += vdisk.Cost;
                storage.EstimatedUsage += vdisk.Size;
                if (vdisk.IsSystemDisk)
                {
                    storage.EstimatedUsage += GetRequiredImageCacheSize(storage);
                }

                if (rp == null)
                {
                    return;
                }

                rp.DecreaseLimitTaggedDatastore(storage.Tags, vdisk.Size);
            }
        }

        /// <summary>
        /// Exact inverse of Simulate for the same storage and disk. It must be called with the same
        /// pair, or estimates and pool limits drift.
        /// </summary>
        private void Undo(StoragePerformance storage, Provider.ResourcePoolSummary rp, VirtualDiskData vdisk)
        {
            if (storage.IsRdm)
            {
                storage.EstimatedRdmAssigned = false;

                if (rp == null)
                {
                    return;
                }

                rp.IncreaseLimitTaggedLun(storage.Tags, vdisk.Profile.UnitSize.ToString(), 1);
            }
            else
            {
                storage.EstimatedCost -= vdisk.Cost;
                storage.EstimatedUsage -= vdisk.Size;
                if (vdisk.IsSystemDisk)
                {
                    storage.EstimatedUsage -= GetRequiredImageCacheSize(storage);
                }

                if (rp == null)
                {
                    return;
                }

                rp.IncreaseLimitTaggedDatastore(storage.Tags, vdisk.Size);
            }
        }

        /// <summary>
        /// Wraps the source storage so the same-storage scope can share the candidate loop.
        /// </summary>
        private List<T> MakeList<T>(T element)
        {
            List<T> list = new List<T>();
            list.Add(element);
            return list;
        }

        private void SetScore(StoragePerformance storage, HostMachinePerformance host, VirtualDiskData vdisk)
        {
            if (storage.IsRdm)
            {
                SetScoreRdmStorage(storage);
            }
            else
            {
                SetScoreDatastore(storage, host, vdisk);
            }
        }

        /// <summary>
        /// Packs six sub-scores. They are: fits capacity and usage; configured priority inverted
        /// (priority 3 gives 15 - 3 = 12); preferred source storage; shared count; free capacity in
        /// blocks; and remaining usage. For the system disk the image cache size is added to the
        /// disk size in the overflow checks.
        /// </summary>
        private void SetScoreDatastore(StoragePerformance datastore, HostMachinePerformance host, VirtualDiskData vdisk)
        {
            int requiredSize = vdisk.IsSystemDisk ? GetRequiredImageCacheSize(datastore) : 0;

            int disksize = vdisk.Size + requiredSize;

            bool isStorageUsageOver = datastore.EstimatedCapacityOver(vdisk.Cost);
            bool isDiskUsageOver = datastore.EstimatedMaxUsageOver(disksize);
            bool isLimitDiskSizeOver = datastore.EstimatedDiskSizeOver(disksize);

            long priority1 = (isStorageUsageOver || isDiskUsageOver) ? 0 : 1;

            long priority2 = maxDatastoreScore2 - cmdb.GetDatastoreSetting(datastore, host).Priority;
            if (priority2 > maxDatastoreScore2) priority2 = maxDatastoreScore2;
            if (priority2 < 0) priority2 = 0;

            long priority3 = (isPreferredSameStorage && datastore.Id == sourceStorage.Id) ? 1 : 0;

            long priority4 = datastore.SharedCount;
            if (priority4 > maxDatastoreScore4) priority4 = maxDatastoreScore4;
            if (priority4 < 0) priority4 = 0;

            // Adding 131071 before dividing rounds free capacity up to whole 64MB blocks, so any
            // datastore with positive free capacity scores at least 1 here. The result is clamped to 18 bits.
            long priority5 = (datastore.FreeCapacity + 131071) / 131072; //64(LVM block size) x 1024 x 1024 / 512(Sector size) = 131072
            if (priority5 > maxDatastoreScore5) priority5 = maxDatastoreScore5;
            if (priority5 < 0) priority5 = 0;

            long priority6 = 0;

            // Datastores with room left after the image cache score restUsage + 100 (free usage
            // 500, cache 200 gives 400), so any of them outranks datastores without room, which
            // are capped at 99.
            int restUsage = datastore.FreeUsage - requiredSize;
            if (restUsage >= 0)
            {
                priority6 = restUsage + 100;
                if (priority6 > maxDatastoreScore6) priority6 = maxDatastoreScore6;
            }
            else
            {
                // Without room the free percentage is reduced by the cache's share of the size, in
                // integer arithmetic: 20% free, cache 100, size 1000 gives 20 - 10 = 10, clamped
                // to 0..99.
                priority6 = (requiredSize > 0 && datastore.Size > 0)
                    ? datastore.FreeDiskPercentage - requiredSize * 100 / datastore.Size
                    : datastore.FreeDiskPercentage;

                if (priority6 > 99) priority6 = 99;
                if (priority6 < 0) priority6 = 0;
            }

            datastore.Score =
                (priority1 << baseDatastoreScore1)
              + (priority2 << baseDatastoreScore2)
              + (priority3 << baseDatastoreScore3)
              + (priority4 << baseDatastoreScore4)
              + (priority5 << baseDatastoreScore5)
              + priority6
              ;

            Trace1.Log("{0} ({1}) : score={2}({3},{4},{5},{6},{7},{8})",
                datastore.Name, host.Name, datastore.Score,
                priority1, priority2, priority3, priority4, priority5, priority6);

            // A datastore whose disk-size limit would be exceeded gets a score at or below zero,
            // ranking it after unflagged datastores while keeping the order among flagged ones.
            if (isLimitDiskSizeOver)
            {
                datastore.Score += Int64.MinValue + 1;

                Trace1.Log("{0} ({1}) : score={2} (usage over 100%)",
                 datastore.Name, host.Name, datastore.Score);
            }
        }

        /// <summary>
        /// Scores an RDM once; a non-negative score is kept as is. The score is the shared count in
        /// the high field and the partition size in the low field.
        /// </summary>
        private void SetScoreRdmStorage(StoragePerformance storage)
        {
            if (storage.Score >= 0)
            {
                return;
            }

            long priority1 = storage.SharedCount;
            if (priority1 > maxRdmScore1) priority1 = maxRdmScore1;
            if (priority1 < 0) priority1 = 0;

            long priority2 = storage.DiskPartition.Size;
            if (priority2 > maxRdmScore2) priority2 = maxRdmScore2;
            if (priority2 < 0) priority2 = 0;

            storage.Score =
                (priority1 << baseRdmScore1)
              + priority2
              ;

            Trace1.Log("{0} : score={1}({2},{3})",
                storage.Name, storage.Score, priority1, priority2);
        }
        #endregion

        #region Host score

        /// <summary>
        /// Returns 0 for every host when host resource usage is disabled in the cache, so this key
        /// then never breaks ties. Otherwise the score is cached per MachineId.
        /// </summary>
        private long GetHostResourceScore(HostMachinePerformance host)
        {
            if (!cache.HostResourceUsage)
            {
                return 0;
            }

            long resourceScore = 0;
            if (!resourceScores.TryGetValue(host.MachineId, out resourceScore))
            {
                resourceScore = CalculateHostResourceScore(host);
                resourceScores[host.MachineId] = resourceScore;
            }

            return resourceScore;
        }

        private long CalculateHostResourceScore(HostMachinePerformance host)
        {
            // Reserved resources plus the new VM's reservation minus the host total; a value of
            // zero or below means the VM's reservation still fits.
            long restCpuMHz = host.EstimatedReservedCpuMHz + (long)cache.VMCpuReservation - host.TotalCpuMHz;
            long restMemory = host.EstimatedReservedMemorySize + (long)cache.VMMemoryReservation - host.MemorySize;

            // Fit flags: 3 when both memory and CPU fit, 2 when only memory fits, 1 when only CPU
            // fits, and 0 when neither does.
            long priority1 =
                (restMemory <= 0)
                ? ((restCpuMHz <= 0) ? 0x03L : 0x02L)
                : ((restCpuMHz <= 0) ? 0x01L : 0x00L);

            long priority2 = cache.Cmdb.CalculateMemoryScore(
                host, restMemory, () => cache.VMMemorySize, maxHostScore2);

            long priority3 = cache.Cmdb.CalculateCpuScore(
                host, restCpuMHz, range => host.GetCpuIncrementToStartupVM(cache.VMCost, range), maxHostScore3);

            long totalScore =
                (priority1 << baseHostScore1)
              + (priority2 << baseHostScore2)
              + (priority3 << baseHostScore3);

            Trace1.Log("{0} : score={1}({2},{3},{4})",
                host.Name, totalScore, priority1, priority2, priority3);

            return totalScore;
        }
        #endregion

        #region Datacenter & Manager

        /// <summary>
        /// A host whose datacenter is unknown is treated as not belonging.
        /// </summary>
        private bool BelongsTo(HostMachinePerformance host, Model.PhysicalGroup datacenter)
        {
            Model.PhysicalGroup hostDatacenter = cmdb.GetDatacenter(host.Machine);
            if (hostDatacenter == null)
            {
                return false;
            }

            return (hostDatacenter.Identifier == datacenter.Identifier);
        }

        private bool BelongsTo(HostMachinePerformance host, Model.Manager manager)
        {
            Model.Manager hostManager = cmdb.GetManager(host.Machine);
            if (hostManager == null)
            {
                return false;
            }

            return (hostManager.Identifier == manager.Identifier);
        }

        /// <summary>
        /// Returns false when either host's datacenter is unknown, so such hosts fall outside a
        /// datacenter scope.
        /// </summary>
        private bool BelongsToSameDatacenter(HostMachinePerformance host1, HostMachinePerformance host2)
        {
            Model.PhysicalGroup datacenter1 = cmdb.GetDatacenter(host1.Machine);
            Model.PhysicalGroup datacenter2 = cmdb.GetDatacenter(host2.Machine);

            if (datacenter1 == null || datacenter2 == null)
            {
                return false;
            }

            return (datacenter1.Identifier == datacenter2.Identifier);
        }

        /// <summary>
        /// Resolves the first host's manager and checks the second host against it; an unknown
        /// manager on either side returns false.
        /// </summary>
        private bool BelongsToSameManager(HostMachinePerformance host1, HostMachinePerformance host2)
        {
            Model.Manager manager1 = cmdb.GetManager(host1.Machine);
            if (manager1 == null)
            {
                return false;
            }

            return BelongsTo(host2, manager1);
        }
        #endregion
        #endregion
    }
}
