/*
 * Groups the bookkeeping for one structure-building run against the CMDB. StructureBuilder creates
 * each per-kind builder on first access, hands it the shared CmdbController, and later runs
 * SearchSameStructure or DeleteStructuresFromRecycleBin over only the builders that exist.
 * RecycleBin tracks deleted structures by ElementId: the roots that were sent, and every structure
 * reachable from them. StructureCache merges equivalent structures waiting to be created under one
 * representative and records update targets. RelationCache and CmdbReservedCache index models by
 * ElementId, the latter statically per job id and under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Provider.VM;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM {
    /// <summary>
    /// Acts as a lazy registry of builders; a builder field stays null until its property is first
    /// read.
    /// </summary>
    internal class StructureBuilder {

        /// <summary>
        /// The controller is stored here and assigned to every builder that GetBuilder creates
        /// later.
        /// </summary>
        public StructureBuilder(CmdbController cmdb) {
            this.cmdb = cmdb;
        }

        public VMManagerBuilder VMManager {
            get { return GetBuilder(ref vmm); }
        }

        public DatacenterBuilder Datacenter {
            get { return GetBuilder(ref dc); }
        }

        public VMServerMachineBuilder VMServer {
            get { return GetBuilder(ref vms); }
        }

        public VMServerManagerBuilder VMServerManager {
            get { return GetBuilder(ref vmsm); }
        }

        public VMBuilder VM {
            get { return GetBuilder(ref vm); }
        }

        public PartsBuilder Parts {
            get { return GetBuilder(ref parts); }
        }

        public DiskControllerBuilder DiskController {
            get { return GetBuilder(ref dcon); }
        }

        public DiskVolumeBuilder DiskVolume {
            get { return GetBuilder(ref dv); }
        }

        public DiskImageBuilder DiskImage {
            get { return GetBuilder(ref di); }
        }

        public DatastoreBuilder Datastore {
            get { return GetBuilder(ref ds); }
        }

        public DatastoreFileBuilder DatastoreFile {
            get { return GetBuilder(ref df); }
        }

        public InstalledSoftwareBuilder Software {
            get { return GetBuilder(ref sw); }
        }

        public MachineConfigurationBuilder MachineConfiguration {
            get { return GetBuilder(ref mc); }
        }

        public TemplateBuilder Template {
            get { return GetBuilder(ref tp); }
        }

        public DatacenterSwitchBuilder DatacenterSwitch {
            get { return GetBuilder(ref dsw); }
        }

        public VMServerSwitchBuilder VMServerSwitch {
            get { return GetBuilder(ref vsw); }
        }

        public DeviceVlanBuilder DeviceVlan {
            get { return GetBuilder(ref dvlan); }
        }

        public PrivateVlanBuilder PrivateVlan {
            get { return GetBuilder(ref pvlan); }
        }

        public TrafficShapingPolicyBuilder TrafficShapingPolicy {
            get { return GetBuilder(ref tsp); }
        }

        public PartsTrafficShapingPolicyBuilder PartsTrafficShapingPolicy {
            get { return GetBuilder(ref ptsp); }
        }

        /// <summary>
        /// Takes the backing field by ref so one generic method can fill any of the builder fields.
        /// The first call creates the builder and sets its Cmdb; every later call returns that same
        /// instance.
        /// </summary>
        private TBuilder GetBuilder<TBuilder>(ref TBuilder cache) where TBuilder : ICmdbControllerHolder, new() {
            if (cache != null) {
                return cache;
            }

            cache = new TBuilder();
            cache.Cmdb = cmdb;

            return cache;
        }

        public bool IsPartialUpdate {
            get { return isPartialUpdate; }
            set { isPartialUpdate = value; }
        }

        public bool IsOnlyVMServer {
            get { return isOnlyVMServer; }
            set { isOnlyVMServer = value; }
        }

        /// <summary>
        /// The set is created with the object and has no setter, so callers add switch ids to this
        /// one instance.
        /// </summary>
        public HashSet<Guid> UpdatedDSwitches {
            get { return updatedDSwitches; }
        }

        /// <summary>
        /// Calls only builders already created, in the fixed order of the checks below; a builder
        /// whose property was never read is skipped, so reading a property before this call adds
        /// that builder to the pass.
        /// </summary>
        public void SearchSameStructure() {
            if (vmm != null) {
                vmm.SearchSameStructure();
            }

            if (dc != null) {
                dc.SearchSameStructure();
            }

            if (vms != null) {
                vms.SearchSameStructure();
            }

            if (vmsm != null) {
                vmsm.SearchSameStructure();
            }

            if (vm != null) {
                vm.SearchSameStructure();
            }

            if (parts != null) {
                parts.SearchSameStructure();
            }

            if (dcon != null) {
                dcon.SearchSameStructure();
            }

            if (dv != null) {
                dv.SearchSameStructure();
            }

            if (di != null) {
                di.SearchSameStructure();
            }

            if (ds != null) {
                ds.SearchSameStructure();
            }

            if (df != null) {
                df.SearchSameStructure();
            }

            if (sw != null) {
                sw.SearchSameStructure();
            }

            if (mc != null) {
                mc.SearchSameStructure();
            }
            
            if (tp != null) {
                tp.SearchSameStructure();
            }

            if (dsw != null) {
                dsw.SearchSameStructure();
            }

            if (vsw != null) {
                vsw.SearchSameStructure();
            }

            if (dvlan != null) {
                dvlan.SearchSameStructure();
            }

            if (pvlan != null) {
                pvlan.SearchSameStructure();
            }

            if (tsp != null) {
                tsp.SearchSameStructure();
            }

            if (ptsp != null) {
                ptsp.SearchSameStructure();
            }
        }

        /// <summary>
        /// Uses the same null checks and the same order as SearchSameStructure, so only builders
        /// created so far take part.
        /// </summary>
        public void DeleteStructuresFromRecycleBin() {
            if (vmm != null) {
                vmm.DeleteStructuresFromRecycleBin();
            }

            if (dc != null) {
                dc.DeleteStructuresFromRecycleBin();
            }

            if (vms != null) {
                vms.DeleteStructuresFromRecycleBin();
            }

            if (vmsm != null) {
                vmsm.DeleteStructuresFromRecycleBin();
            }

            if (vm != null) {
                vm.DeleteStructuresFromRecycleBin();
            }

            if (parts != null) {
                parts.DeleteStructuresFromRecycleBin();
            }

            if (dcon != null) {
                dcon.DeleteStructuresFromRecycleBin();
            }

            if (dv != null) {
                dv.DeleteStructuresFromRecycleBin();
            }

            if (di != null) {
                di.DeleteStructuresFromRecycleBin();
            }

            if (ds != null) {
                ds.DeleteStructuresFromRecycleBin();
            }

            if (df != null) {
                df.DeleteStructuresFromRecycleBin();
            }

            if (sw != null) {
                sw.DeleteStructuresFromRecycleBin();
            }

            if (mc != null) {
                mc.DeleteStructuresFromRecycleBin();
            }

            if (tp != null) {
                tp.DeleteStructuresFromRecycleBin();
            }

            if (dsw != null) {
                dsw.DeleteStructuresFromRecycleBin();
            }

            if (vsw != null) {
                vsw.DeleteStructuresFromRecycleBin();
            }

            if (dvlan != null) {
                dvlan.DeleteStructuresFromRecycleBin();
            }

            if (pvlan != null) {
                pvlan.DeleteStructuresFromRecycleBin();
            }

            if (tsp != null) {
                tsp.DeleteStructuresFromRecycleBin();
            }

            if (ptsp != null) {
                ptsp.DeleteStructuresFromRecycleBin();
            }
        }

        private CmdbController cmdb;

        private VMManagerBuilder vmm;

        private DatacenterBuilder dc;

        private VMServerMachineBuilder vms;

        private VMServerManagerBuilder vmsm;

        private VMBuilder vm;

        private PartsBuilder parts;

        private DiskControllerBuilder dcon;

        private DiskVolumeBuilder dv;

        private DiskImageBuilder di;

        private DatastoreBuilder ds;

        private DatastoreFileBuilder df;

        private InstalledSoftwareBuilder sw;

        private MachineConfigurationBuilder mc;

        private TemplateBuilder tp;

        private DatacenterSwitchBuilder dsw;

        private VMServerSwitchBuilder vsw;

        private DeviceVlanBuilder dvlan;

        private PrivateVlanBuilder pvlan;

        private TrafficShapingPolicyBuilder tsp;

        private PartsTrafficShapingPolicyBuilder ptsp;

        private bool isPartialUpdate;

        private bool isOnlyVMServer;

        /// <summary>
        /// Initialized at declaration so UpdatedDSwitches never returns null.
        /// </summary>
        private HashSet<Guid> updatedDSwitches = new HashSet<Guid>();
    }

    /// <summary>
    /// Holds three id-keyed maps: recycleBin for the roots passed to Send, recycleBinAll for every
    /// structure with an id reachable from those roots, and restored for structures taken back out
    /// by Restore.
    /// </summary>
    internal class RecycleBin {
        /// <summary>
        /// A root with an empty ElementId is not recorded as a root, but its descendants with ids
        /// are still recorded. Sending a structure again clears any earlier restored mark on it.
        /// </summary>
        public void Send(IStructure structure) {
            if (structure.ElementId != Guid.Empty) {
                recycleBin[structure.ElementId] = structure;
            }

            foreach (var s in structure.EnumerateAll()) {
                if (s.ElementId != Guid.Empty) {
                    recycleBinAll[s.ElementId] = s;
                    restored.Remove(s.ElementId);
                }
            }
        }

        public void Restore(IStructure structure) {
            Remove(structure, true);
        }

        public void Remove(IStructure structure) {

            Remove(structure, false);
        }

        /// <summary>
        /// The root is dropped from recycleBin first, so the loop below does not mistake it for a
        /// nested root; otherwise the root would stay in recycleBinAll.
        /// </summary>
        private void Remove(IStructure structure, bool restore) {

            recycleBin.Remove(structure.ElementId);

            var rootList = new List<IStructure>();

            // A structure that is still a root in recycleBin was sent on its own, so it is put
            // aside instead of being cleared. Example: Send(A) and then Send(B), where
            // EnumerateAll on A yields B. Restore(A) clears A's entries but collects B.
            foreach (var s in structure.EnumerateAll()) {
                if (s.ElementId != Guid.Empty) {

                    if (recycleBin.ContainsKey(s.ElementId)) {
                        rootList.Add(s);
                        continue;
                    } else {
                        recycleBinAll.Remove(s.ElementId);    

                        if (restore) {
                            restored[s.ElementId] = s;
                        }
                    }
                }
            }


            // Each set-aside root remains deleted, so its whole subtree is written back into
            // recycleBinAll and loses any restored mark, even where the first loop had removed it.
            foreach (var s in rootList) {
                foreach (var item in s.EnumerateAll()) {
                    recycleBinAll[item.ElementId] = item;

                    if (restore) {
                        restored.Remove(item.ElementId);
                    }
                }
            }
        }

        /// <summary>
        /// A structure with an id is matched only by id; if the entry there is not a TStructure,
        /// the cast gives null. A structure without an id is compared, by reference or by isSame,
        /// with each TStructure in recycleBinAll, and the first match in dictionary order is
        /// returned.
        /// </summary>
        public TStructure Search<TModel, TStructure>(TStructure structure, IsSameDelegate<TModel, TStructure> isSame)
            where TModel : ModelBase, new()
            where TStructure : StructureBase<TModel> {

            if (structure.ElementId != Guid.Empty) {
                // 消去リストにあるかを確認
                if (!recycleBinAll.ContainsKey(structure.ElementId)) {
                    return null;
                }

                return recycleBinAll[structure.ElementId] as TStructure;
            }


            foreach (var e in recycleBinAll.Values) {
                var tmp = e as TStructure;

                if (tmp == null) {
                    continue;
                }

                if (structure == tmp || isSame(structure, tmp)) {
                    return tmp;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns only the roots passed to Send, not their descendants, and filters them to the
        /// requested structure type.
        /// </summary>
        public List<TStructure> GetItemsToDelete<TModel, TStructure>()
            where TModel : ModelBase, new()
            where TStructure : StructureBase<TModel> {

            var result = new List<TStructure>();

            foreach (var e in recycleBin.Values) {
                var tmp = e as TStructure;
                if (tmp == null) {
                    continue;
                }

                result.Add(tmp);
            }

            return result;
        }

        /// <summary>
        /// True for structures cleared by Restore, until they are sent again or brought back under
        /// a nested deleted root.
        /// </summary>
        public bool IsRestored(IStructure structure) {
            return restored.ContainsKey(structure.ElementId);
        }

        /// <summary>
        /// Checks all recorded structures, not just roots, so a child of a deleted root also counts
        /// as present.
        /// </summary>
        public bool Contains(Guid id) {
            return recycleBinAll.ContainsKey(id);
        }

        private Dictionary<Guid, IStructure> recycleBin = new Dictionary<Guid, IStructure>();

        private Dictionary<Guid, IStructure> recycleBinAll = new Dictionary<Guid, IStructure>();

        private Dictionary<Guid, IStructure> restored = new Dictionary<Guid, IStructure>();
    }

    /// <summary>
    /// Tracks structures waiting to be created. Equivalent structures share one representative in
    /// createSet, and same maps each seen structure to its current representative.
    /// </summary>
    internal class StructureCache {
        /// <summary>
        /// A structure that already has an entry in same puts its mapped representative back into
        /// createSet, for example after RemoveCreate. Otherwise, a structure with no equivalent
        /// becomes its own representative.
        /// </summary>
        public void AddCreate<TModel, TStructure>(TStructure structure, IsSameDelegate<TModel, TStructure> isSame)
            where TModel : ModelBase, new()
            where TStructure : StructureBase<TModel> {

            if (same.ContainsKey(structure)) {
                createSet.Add(same[structure]);
            } else {
                var result = GetCreate(structure, isSame);
                if (result == null) {
                    same[structure] = structure;
                    createSet.Add(structure);

                    structure.Representative = true;

                } else {
                    // The lower CreatePriority wins, and a tie keeps the existing representative.
                    // Example: existing 3, new 5 gives 5 >= 3, so the new structure maps to the
                    // existing one. Existing 5, new 3 makes the new structure the representative.
                    if (structure.CreatePriority >= result.CreatePriority) {
                        same[structure] = result;
                    } else {
                        // Keys are collected first because the dictionary cannot be changed while
                        // it is being enumerated. Every structure that pointed to the old
                        // representative, including that structure itself, is repointed to the new
                        // one.
                        var keys = new List<IStructure>();

                        foreach (var key in same.Keys) {
                            if (same[key] == result) {
                                keys.Add(key);
                            }
                        }

                        foreach (var key in keys) {
                            same[key] = structure;
                        }

                        same[structure] = structure;

                        createSet.Remove(result);
                        result.Representative = false;
                        createSet.Add(structure);

                        structure.Representative = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only takes the structure out of createSet; its entries in same stay, so a later
        /// AddCreate or GetCreate can still follow them.
        /// </summary>
        public void RemoveCreate(IStructure structure) {
            createSet.Remove(structure);
        }

        /// <summary>
        /// Looks in three steps: the structure itself in createSet, then its mapped representative
        /// if that is still in createSet, then a linear scan with isSame over members of type
        /// TStructure. The scan returns the first match in HashSet order.
        /// </summary>
        public TStructure GetCreate<TModel, TStructure>(TStructure structure, IsSameDelegate<TModel, TStructure> isSame) 
            where TModel : ModelBase, new()
            where TStructure : StructureBase<TModel> {

            if (createSet.Contains(structure)) {
                return structure;
            }

            if (same.ContainsKey(structure) && createSet.Contains(same[structure])) {
                return same[structure] as TStructure;
            }

            foreach (var s in createSet) {
                var s1 = s as TStructure;
                if (s1 == null) {
                    continue;
                }

                if (isSame(structure, s1)) {
                    return s1;
                }
            }


            return null;
        }

        /// <summary>
        /// Returns the current representatives of one type. The order comes from the HashSet and is
        /// not the insertion order.
        /// </summary>
        public List<TStructure> GetCreateList<TModel, TStructure>() 
            where TModel : ModelBase, new()
            where TStructure : StructureBase<TModel> {

            var result = new List<TStructure>();

            foreach (var s in createSet) {
                var s1 = s as TStructure;
                if (s1 == null) {
                    continue;
                }

                result.Add(s1);
            }

            return result;
        }


        /// <summary>
        /// Records target as the existing item that structure updates; a second call for the same
        /// structure replaces the earlier target.
        /// </summary>
        public void AddUpdate<TModel, TStructure>(TStructure target, TStructure structure)
            where TModel : ModelBase, new()
            where TStructure : StructureBase<TModel> {

            updateMap[structure] = target;
        }

        /// <summary>
        /// Checks only a direct entry, unlike GetUpdate, which also follows the representative
        /// mapping.
        /// </summary>
        public bool ContainsUpdate(IStructure structure) {
            return updateMap.ContainsKey(structure);
        }

        /// <summary>
        /// When a structure has no direct entry, the target recorded for its representative is
        /// used. This lets an equivalent duplicate find the update recorded for the structure it
        /// was merged into.
        /// </summary>
        public TStructure GetUpdate<TModel, TStructure>(TStructure structure)
            where TModel : ModelBase, new()
            where TStructure : StructureBase<TModel> {

            if (updateMap.ContainsKey(structure)) {
                return updateMap[structure] as TStructure;
            }

            if (same.ContainsKey(structure) && updateMap.ContainsKey(same[structure])) {
                return updateMap[same[structure]] as TStructure;
            }

            return null;
        }

        private HashSet<IStructure> createSet = new HashSet<IStructure>();

        private Dictionary<IStructure, IStructure> updateMap = new Dictionary<IStructure, IStructure>();

        private Dictionary<IStructure, IStructure> same = new Dictionary<IStructure, IStructure>();
    }

    /// <summary>
    /// Maps source ElementId to a table of destination models keyed by their ElementId. Adding the
    /// same pair again replaces the stored destination object with the newer one.
    /// </summary>
    internal class RelationCache {
        public void Add(ModelBase source, ModelBase destination) {
            Dictionary<Guid, ModelBase> destTable = null;

            if (relationTable.ContainsKey(source.ElementId)) {
                destTable = relationTable[source.ElementId];
            } else {
                destTable = new Dictionary<Guid, ModelBase>();
                relationTable[source.ElementId] = destTable;
            }

            destTable[destination.ElementId] = destination;
        }

        public bool Contains(ModelBase source, ModelBase destination) {
            if (!relationTable.ContainsKey(source.ElementId)) {
                return false;
            }


            return relationTable[source.ElementId].ContainsKey(destination.ElementId);
        }

        /// <summary>
        /// Returns true as soon as Enumerate yields one destination of type TModel, without reading
        /// the rest.
        /// </summary>
        public bool Contains<TModel>(ModelBase source)
            where TModel : ModelBase, new() {
            foreach (var model in Enumerate<TModel>(source)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Yields lazily from the live dictionary; adding a relation for the same source while a
        /// caller is still iterating makes the Dictionary enumerator throw.
        /// </summary>
        public IEnumerable<TModel> Enumerate<TModel>(ModelBase source)
            where TModel : ModelBase, new() {
            if (!relationTable.ContainsKey(source.ElementId)) {
                yield break;
            }

            foreach (var e in relationTable[source.ElementId].Values) {
                var model = e as TModel;

                if (model == null) {
                    continue;
                }

                yield return model;
            }

            yield break;
        }

        private Dictionary<Guid, Dictionary<Guid, ModelBase>> relationTable = new Dictionary<Guid, Dictionary<Guid, ModelBase>>();
    }

    /// <summary>
    /// Carries one flag, DeleteInUse, which is false until set.
    /// </summary>
    internal class BuilderPolicy {
        public bool DeleteInUse {
            get { return deleteInUse; }
            set { deleteInUse = value; }
        }

        private bool deleteInUse;
    }

    /// <summary>
    /// Keeps the element ids reserved by each job id in one process-wide dictionary, and every
    /// access goes through a lock on that dictionary.
    /// </summary>
    public static class CmdbReservedCache 
    {
        /// <summary>
        /// A null jobId is ignored. The first Add for a job creates its set, and repeated ids are
        /// stored only once. The trace logs the number of jobs, not the number of ids.
        /// </summary>
        public static void Add(string jobId, params ModelBase[] models) {
            if (jobId == null) {
                return;
            }
            HashSet<Guid> ids;

            lock (cache) {
                if (!cache.TryGetValue(jobId, out ids)) {
                    ids = new HashSet<Guid>();
                    cache[jobId] = ids;
                }

                foreach (var model in models) {
                    ids.Add(model.ElementId);
                }

                Logger.Cmdb.Trace("JobId={0}, cache={1}", jobId, cache.Count);
            }
        }

        /// <summary>
        /// Removing ids from a job that has none does nothing. Once the job's set becomes empty,
        /// the job entry is dropped, so Get then returns null for it.
        /// </summary>
        public static void Remove(string jobId, params ModelBase[] models) {
            if (jobId == null) {
                return;
            }
            HashSet<Guid> ids;

            lock (cache) {

                if (!cache.TryGetValue(jobId, out ids)) {
                    return;
                }

                foreach (var model in models) {
                    ids.Remove(model.ElementId);
                }

                if (ids.Count <= 0) {
                    cache.Remove(jobId);
                }

                Logger.Cmdb.Trace("JobId={0}, cache={1}", jobId, cache.Count);
            }
        }

        /// <summary>
        /// Returns the same set instance the cache keeps, not a copy, so later Add or Remove calls
        /// for that job change what the caller holds. The lock covers only the lookup.
        /// </summary>
        public static HashSet<Guid> Get(string jobId) {
            if (jobId == null) {
                return null;
            }

            HashSet<Guid> ids;

            lock (cache) {
                return cache.TryGetValue(jobId, out ids) ? ids : null;
            }
        }

        private static Dictionary<string, HashSet<Guid>> cache = new Dictionary<string, HashSet<Guid>>();
    }

}
