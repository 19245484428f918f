/*
 * Keeps resource amounts in four maps: general amounts by ResourceType, LUN counts by allocation
 * unit, tagged datastore sizes by tag, and tagged LUN counts by tag and then unit. Amounts come
 * from resource pools, machine or storage profiles and disk partitions. AllocationUnits pools go
 * to the LUN maps and tagged DatastoreSize pools go to the tagged datastore map, while untagged
 * datastore size stays in Resources. Sets combine by saturating addition, subtraction floored at
 * zero, and per-key maximum or minimum, and Divide tells how many copies of one set fit in
 * another. Every amount also gets a display name built from the Resource strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvoNor.Model;

namespace ZenvoNor.Provider {
    public class ResourceSet {

        /// <summary>
        /// Aliases for ResourceType members; AddVM, AddVcpu, AddMemory and AddDatastore use TypeVM,
        /// TypeVcpu, TypeMemory and TypeDatastore as their keys into Resources.
        /// </summary>
        public const ResourceType TypeVM = ResourceType.VirtualMachine;
        public const ResourceType TypeCpu = ResourceType.Processor;
        public const ResourceType TypeVcpu = ResourceType.Vcpu;
        public const ResourceType TypeMemory = ResourceType.Memory;
        public const ResourceType TypeDatastore = ResourceType.DatastoreSize;
        public const ResourceType TypeLun = ResourceType.AllocationUnits;
        public const ResourceType TypeCost = ResourceType.Cost;

        /// <summary>
        /// Mapping for ResourceType to amount of resources
        /// </summary>
        public Dictionary<ResourceType, long> Resources { get; set; }

        /// <summary>
        /// Mapping for AllocationUnits to amount of LUNs
        /// </summary>
        public Dictionary<string, long> Luns { get; set; }

        /// <summary>
        /// Mapping for Tag to amount of tagged Datastores
        /// </summary>
        public Dictionary<string, long> TaggedDatastores { get; set; }

        /// <summary>
        /// Mapping for Tag to mapping of AllocationUnits to amount of tagged LUNs
        /// </summary>
        public Dictionary<string, Dictionary<string, long>> TaggedLuns { get; set; }

        public ResourceSet() {
            Resources = new Dictionary<ResourceType, long>();
            Luns = new Dictionary<string, long>();
            TaggedDatastores = new Dictionary<string, long>();
            TaggedLuns = new Dictionary<string, Dictionary<string, long>>();
        }

        /// <summary>
        /// Deep copy: each nested per-tag LUN map is copied separately, so changing amounts in the
        /// copy leaves rs untouched.
        /// </summary>
        public ResourceSet(ResourceSet rs) {
            Resources = new Dictionary<ResourceType, long>(rs.Resources);
            Luns = new Dictionary<string, long>(rs.Luns);
            TaggedDatastores = new Dictionary<string, long>(rs.TaggedDatastores);
            TaggedLuns = new Dictionary<string, Dictionary<string, long>>();
            foreach (var pair in rs.TaggedLuns) {
                this.TaggedLuns[pair.Key] = new Dictionary<string, long>(pair.Value);
            }
        }

        /// <summary>
        /// Sums every pool in the compound, with getValue choosing which amount of each pool is
        /// counted; pools that route to the same key add together.
        /// </summary>
        public ResourceSet(ResourcePoolCompound rpc, Func<ResourcePool, long> getValue)
            : this() {
            AddResourcePool(rpc, getValue);
        }

        /// <summary>
        /// One VM is counted even when vmProfile is null, so a null profile yields a set holding
        /// only VM = 1.
        /// </summary>
        public ResourceSet(MachineProfile vmProfile)
            : this() {
            AddVM(1);
            if (vmProfile == null)
                return;
            AddProfile(vmProfile.CpuProfile, vmProfile.MemoryProfile);
            AddProfile(vmProfile.StorageProfiles);
        }

        /// <summary>
        /// Also counts one VM; a null cpuProfile or memoryProfile is recorded as 0 rather than left
        /// out.
        /// </summary>
        public ResourceSet(ResourceAllocationBase cpuProfile, ResourceAllocationBase memoryProfile)
            : this() {
            AddVM(1);
            AddProfile(cpuProfile, memoryProfile);
        }

        /// <summary>
        /// Counts storage only; no VM entry is added.
        /// </summary>
        public ResourceSet(IList<StorageProfile> storageProfiles)
            : this() {
            AddProfile(storageProfiles);
        }

        public void AddResourcePool(ResourcePoolCompound rpc, Func<ResourcePool, long> getValue) {
            foreach (var rp in rpc.ResourcePools) {
                AddResourcePool(rp, getValue(rp));
            }
        }

        /// <summary>
        /// Routing: a DatastoreSize pool with no condition adds to Resources[DatastoreSize], and
        /// with a condition it adds to that tag only. An AllocationUnits pool with no unit is
        /// ignored; otherwise it adds to Luns or to TaggedLuns[tag][unit]. Any other type adds to
        /// Resources under its own type. All additions saturate at long.MaxValue.
        /// </summary>
        public void AddResourcePool(ResourcePool rp, long value) {
            if (rp.Type == ResourceType.DatastoreSize) {
                var tag = rp.AllocationCondition;
                if (string.IsNullOrEmpty(tag)) {
                    AddDatastore(value);
                    return;
                }
                AddTaggedDatastore(tag, value);
                return;
            }
            if (rp.Type == ResourceType.AllocationUnits) {
                var unit = rp.AllocationUnits;
                if (string.IsNullOrEmpty(unit)) {
                    return;
                }
                var tag = rp.AllocationCondition;
                if (string.IsNullOrEmpty(tag)) {
                    AddLun(unit, value);
                    return;
                }
                AddTaggedLun(tag, unit, value);
                return;
            }
            AddDictionaryValue(Resources, rp.Type, value);
        }

        /// <summary>
        /// A null profile adds 0, which still creates the Vcpu or Memory key, so later IfExists
        /// additions and TryGetValue find it.
        /// </summary>
        private void AddProfile(ResourceAllocationBase cpuProfile, ResourceAllocationBase memoryProfile) {
            AddVcpu(cpuProfile == null ? 0 : cpuProfile.VirtualQuantity);
            AddMemory(memoryProfile == null ? 0 : memoryProfile.VirtualQuantity);
        }

        private void AddProfile(IList<StorageProfile> storageProfiles) {
            foreach (var sp in storageProfiles) {
                var tag = sp.Condition;
                // A non-raw disk with a positive size adds to the untagged datastore total and,
                // when tagged, to its tag as well, so a tagged disk is counted in both places;
                // sizes of 0 or less add nothing.
                if (!IsRaw(sp)) {
                    if (sp.Size > 0) {
                        AddDatastore(sp.Size);
                        if (!string.IsNullOrEmpty(tag)) {
                            AddTaggedDatastore(tag, sp.Size);
                        }
                    }
                    continue;
                }
                // Raw disks with a negative size are skipped, but a raw disk of size 0 still
                // counts as one LUN.
                if (sp.Size < 0) {
                    continue;
                }
                // A raw disk of size 100 with no allocation unit is counted as 1 under the unit
                // "100".
                var unit = string.IsNullOrEmpty(sp.AllocationUnits) ? sp.Size.ToString() : sp.AllocationUnits;
                AddLun(unit, 1);
                if (!string.IsNullOrEmpty(tag)) {
                    AddTaggedLun(tag, unit, 1);
                }
            }
        }

        /// <summary>
        /// A disk counts as raw when the Raw flag is set, whatever other DiskType flags it carries.
        /// </summary>
        private bool IsRaw(StorageProfile sp) {
            return (sp.DiskType & DiskType.Raw) == DiskType.Raw;
        }

        public void AddResource(ResourceType type, long value) {
            AddDictionaryValue(Resources, type, value);
        }

        public void AddVM(long value) {
            AddDictionaryValue(Resources, TypeVM, value);
        }

        public void AddVcpu(long value) {
            AddDictionaryValue(Resources, TypeVcpu, value);
        }

        public void AddMemory(long value) {
            AddDictionaryValue(Resources, TypeMemory, value);
        }

        public void AddDatastore(long value) {
            AddDictionaryValue(Resources, TypeDatastore, value);
        }

        public void AddLun(string unit, long value) {
            AddDictionaryValue(Luns, unit, value);
        }

        public void AddTaggedDatastore(string tag, long value) {
            AddDictionaryValue(TaggedDatastores, tag, value);
        }

        /// <summary>
        /// A new tag gets its unit map with the value set directly; an existing tag adds to that
        /// unit with saturation.
        /// </summary>
        public void AddTaggedLun(string tag, string unit, long value) {
            Dictionary<string, long> luns;
            if (!TaggedLuns.TryGetValue(tag, out luns)) {
                luns = new Dictionary<string, long>();
                luns[unit] = value;
                TaggedLuns[tag] = luns;
                return;
            }
            AddDictionaryValue(luns, unit, value);
        }

        /// <summary>
        /// Update resource sets with LUN and TAGGED LUN.
        /// </summary>
        public void AddLun(DiskPartition lun, List<string> tags, int range) {
            // The unit string comes from ResourceUtility.GetAllocationUnit with the given range.
            // The LUN then counts once in Luns and once under each listed tag, so a tag listed
            // twice counts twice.
            var unit = ResourceUtility.GetAllocationUnit(lun, range);
            AddLun(unit, 1);
            if (tags == null || tags.Count <= 0)
                return;
            foreach (var tag in tags) {
                AddTaggedLun(tag, unit, 1);
            }
        }

        /// <summary>
        /// Unlike AddResourcePool, the IfExists methods only raise amounts whose key is already
        /// present and never create keys, tags or units; a missing key leaves the set unchanged.
        /// </summary>
        public void AddResourcePoolIfExists(ResourcePool rp, long value) {
            if (rp.Type == ResourceType.DatastoreSize) {
                AddDatastoreIfExists(rp.AllocationCondition, value);
                return;
            }
            if (rp.Type == ResourceType.AllocationUnits) {
                if (string.IsNullOrEmpty(rp.AllocationUnits))
                    return;
                AddLunIfExists(rp.AllocationCondition,rp.AllocationUnits, value);
                return;
            }
            AddDictionaryValueIfExists(Resources, rp.Type, value);
        }

        /// <summary>
        /// A tagged datastore amount goes only to its tag, not also to the untagged total as
        /// AddProfile does for storage profiles.
        /// </summary>
        public void AddDatastoreIfExists(string tag, long value) {
            if (string.IsNullOrEmpty(tag)) {
                AddDictionaryValueIfExists(Resources, TypeDatastore, value);
                return;
            }
            AddTaggedDatastoreIfExists(tag, value);
        }

        public void AddTaggedDatastoreIfExists(string tag, long value) {
            AddDictionaryValueIfExists(TaggedDatastores, tag, value);
        }

        public void AddTaggedDatastoreIfExists(ICollection<string> tags, long value) {
            // Shortcut: with no tagged datastores, no tag in the collection can match.
            if (TaggedDatastores.Count <= 0)
                return;
            foreach (var tag in tags) {
                AddTaggedDatastoreIfExists(tag, value);
            }
        }

        /// <summary>
        /// Update resource sets with LUN and TAGGED LUN.
        /// </summary>
        public void AddLunIfExists(string tag, string unit, long value) {
            if (string.IsNullOrEmpty(tag)) {
                AddDictionaryValueIfExists(Luns, unit, value);
                return;
            }
            AddTaggedLunIfExists(tag, unit, value);
        }

        public void AddTaggedLunIfExists(string tag, string unit, long value) {
            Dictionary<string, long> luns;
            if (!TaggedLuns.TryGetValue(tag, out luns))
                return;
            AddDictionaryValueIfExists(luns, unit, value);
        }

        public void AddTaggedLunIfExists(ICollection<string> tags, string unit, long value) {
            if (TaggedLuns.Count <= 0)
                return;
            foreach (var tag in tags) {
                AddTaggedLunIfExists(tag, unit, value);
            }
        }

        /// <summary>
        /// Drops the whole entry for the pool rather than an amount. When a tagged LUN tag is left
        /// with no units, the tag is removed too, so this path never leaves an empty unit map
        /// behind.
        /// </summary>
        public void RemoveResourcePool(ResourcePool rp) {
            if (rp.Type == ResourceType.DatastoreSize) {
                var tag = rp.AllocationCondition;
                if (string.IsNullOrEmpty(tag)) {
                    Resources.Remove(ResourceType.DatastoreSize);
                    return;
                }
                TaggedDatastores.Remove(tag);
                return;
            }
            if (rp.Type == ResourceType.AllocationUnits) {
                var unit = rp.AllocationUnits;
                if (string.IsNullOrEmpty(unit)) {
                    return;
                }
                var tag = rp.AllocationCondition;
                if (string.IsNullOrEmpty(tag)) {
                    Luns.Remove(unit);
                    return;
                }
                Dictionary<string, long> luns;
                if (!TaggedLuns.TryGetValue(tag, out luns)) {
                    return;
                }
                luns.Remove(unit);
                if (luns.Count <= 0) {
                    TaggedLuns.Remove(tag);
                }
                return;
            }
            Resources.Remove(rp.Type);
        }

        public long GetResource(ResourceType type) {
            return GetDictionaryValue(Resources, type);
        }

        /// <summary>
        /// Missing entries read as 0; TryGetValue tells a missing entry apart from a stored 0.
        /// </summary>
        public long GetResource(ResourcePool rp) {
            if (rp.Type == ResourceType.DatastoreSize) {
                return GetDatastore(rp.AllocationCondition);
            }
            if (rp.Type == ResourceType.AllocationUnits) {
                if (string.IsNullOrEmpty(rp.AllocationUnits))
                    return 0;
                return GetLun(rp.AllocationCondition,rp.AllocationUnits);
            }
            return GetResource(rp.Type);
        }

        public long GetDatastore() {
            return GetResource(ResourceType.DatastoreSize);
        }

        public long GetDatastore(string tag) {
            if (!string.IsNullOrEmpty(tag))
                return GetTaggedDatastore(tag);
            return GetDatastore();
        }

        public long GetLun(string unit) {
            return GetDictionaryValue(Luns, unit);
        }

        public long GetLun(string tag, string unit) {
            if (!string.IsNullOrEmpty(tag))
                return GetTaggedLun(tag, unit);
            return GetLun(unit);
        }

        public long GetTaggedDatastore(string tag) {
            return GetDictionaryValue(TaggedDatastores, tag);
        }

        public long GetTaggedLun(string tag, string unit) {
            Dictionary<string, long> luns;
            if (!TaggedLuns.TryGetValue(tag, out luns))
                return 0;
            return GetDictionaryValue(luns, unit);
        }

        /// <summary>
        /// Uses the same routing as GetResource(ResourcePool) but returns false when the entry is
        /// absent; an AllocationUnits pool with no unit always gives false with value 0.
        /// </summary>
        public bool TryGetValue(ResourcePool rp, out long value) {
            value = 0;
            if (rp.Type == ResourceType.DatastoreSize) {
                var tag = rp.AllocationCondition;
                if (!string.IsNullOrEmpty(tag)) {
                    return TaggedDatastores.TryGetValue(tag, out value);
                }
                return Resources.TryGetValue(ResourceType.DatastoreSize, out value);
            }
            if (rp.Type == ResourceType.AllocationUnits) {
                var unit = rp.AllocationUnits;
                if (string.IsNullOrEmpty(unit)) {
                    return false;
                }
                var tag = rp.AllocationCondition;
                if (string.IsNullOrEmpty(tag)) {
                    return Luns.TryGetValue(unit, out value);
                }
                Dictionary<string, long> luns;
                if (!TaggedLuns.TryGetValue(tag, out luns)) {
                    return false;
                }
                return luns.TryGetValue(unit, out value);
            }
            return Resources.TryGetValue(rp.Type, out value);
        }

        public void Add(ResourceSet rs) {
            CalculateValues(rs, Add);
        }

        /// <summary>
        /// Subtract values of target resource set. Same as `Monus'
        /// </summary>
        /// <param name="rs"></param>
        public void Subtract(ResourceSet rs) {
            // Only keys already present here are lowered, never below 0. Keys found only in rs are
            // not added, and entries that reach 0 stay as 0 rather than being removed. Example:
            // Vcpu 4 minus 6 gives 0.
            SubtractValues(Resources, rs.Resources);
            SubtractValues(Luns, rs.Luns);
            SubtractValues(TaggedDatastores, rs.TaggedDatastores);
            Dictionary<string, long> luns;
            foreach (var pair in rs.TaggedLuns) {
                if (!TaggedLuns.TryGetValue(pair.Key, out luns)) {
                    continue;
                }
                SubtractValues(luns, pair.Value);
            }
        }

        public void Max(ResourceSet rs) {
            CalculateValues(rs, Max);
        }

        /// <summary>
        /// Keys present only in this set are left as they are. A key missing here is read as 0, so
        /// taking the Min of a missing key and a positive value stores 0.
        /// </summary>
        public void Min(ResourceSet rs) {
            CalculateValues(rs, Min);
        }

        /// <summary>
        /// Tagged LUN tags that exist only in rs get a new empty unit map first, so every tag of rs
        /// is present here afterwards.
        /// </summary>
        private void CalculateValues(ResourceSet rs, Func<long, long, long> calc) {
            CalculateValues(Resources, rs.Resources, calc);
            CalculateValues(Luns, rs.Luns, calc);
            CalculateValues(TaggedDatastores, rs.TaggedDatastores, calc);
            Dictionary<string, long> luns;
            foreach (var pair in rs.TaggedLuns) {
                if (!TaggedLuns.TryGetValue(pair.Key, out luns)) {
                    luns = new Dictionary<string, long>();
                    TaggedLuns[pair.Key] = luns;
                }
                CalculateValues(luns, pair.Value, calc);
            }
        }

        /// <summary>
        /// Writes calc(current value or 0, target value) for each key of target. Example with Max:
        /// here Memory 2048, target Memory 4096 gives 4096.
        /// </summary>
        private void CalculateValues<T>(Dictionary<T, long> dic, Dictionary<T, long> target, Func<long, long, long> calc) {
            foreach (var pair in target) {
                dic[pair.Key] = calc(GetDictionaryValue(dic, pair.Key), pair.Value);
            }
        }

        private void SubtractValues<T>(Dictionary<T, long> dic, Dictionary<T, long> target) {
            foreach (var pair in target) {
                SubtractDictionaryValue(dic, pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Reads a missing key as a plain insert of value; an existing key adds with saturation.
        /// </summary>
        private void AddDictionaryValue<T>(Dictionary<T, long> dic, T key, long value) {
            long old;
            dic[key] = dic.TryGetValue(key, out old) ? Add(old, value) : value;
        }

        private void AddDictionaryValueIfExists<T>(Dictionary<T, long> dic, T key, long value) {
            long old;
            if (!dic.TryGetValue(key, out old)) {
                return;
            }
            dic[key] = Add(old, value);
        }

        private void SubtractDictionaryValue<T>(Dictionary<T, long> dic, T key, long value) {
            long old;
            if (!dic.TryGetValue(key, out old)) {
                return;
            }
            dic[key] = Subtract(old, value);
        }

        private long GetDictionaryValue<T>(Dictionary<T, long> dic, T key) {
            long r;
            return dic.TryGetValue(key, out r) ? r : 0;
        }

        private long Add(long n1, long n2) {
            // Saturates instead of overflowing: n1 = long.MaxValue - 5 and n2 = 10 gives
            // long.MaxValue. A sum equal to long.MaxValue exactly also takes this branch, with the
            // same result.
            if (long.MaxValue - n1 <= n2) {
                return long.MaxValue;
            }
            return n1 + n2;
        }

        private long Subtract(long n1, long n2) {
            // Monus: 5 minus 8 gives 0, never a negative amount.
            if (n1 <= n2) {
                return 0;
            }
            return n1 - n2;
        }

        private long Max(long n1, long n2) {
            if (n1 > n2) {
                return n1;
            }
            return n2;
        }

        private long Min(long n1, long n2) {
            if (n1 < n2) {
                return n1;
            }
            return n2;
        }

        /// <summary>
        /// Returns how many whole copies of rs fit in this set, the smallest quotient over all four
        /// maps. Example: here Vcpu 8 and Memory 16384, rs Vcpu 2 and Memory 4096 gives min(4, 4) =
        /// 4. If rs also needs Luns["10"] = 1 and this set has 3, the result drops to 3. Any
        /// quotient of 0 returns 0 at once.
        /// </summary>
        public long Divide(ResourceSet rs) {
            var div = DivideDictionary(Resources, rs.Resources);
            if (div <= 0) {
                return 0;
            }
            var div2 = DivideDictionary(Luns, rs.Luns);
            if (div2 <= 0) {
                return 0;
            }
            if (div2 < div) {
                div = div2;
            }
            div2 = DivideDictionary(TaggedDatastores, rs.TaggedDatastores);
            if (div2 <= 0) {
                return 0;
            }
            if (div2 < div) {
                div = div2;
            }
            Dictionary<string, long> luns;
            foreach (var pair in rs.TaggedLuns) {
                // A tag required by rs but absent here returns 0, even if all its amounts in rs
                // are 0, unlike the zero-skipping inside DivideDictionary.
                if (!TaggedLuns.TryGetValue(pair.Key, out luns)) {
                    return 0;
                }
                div2 = DivideDictionary(luns, pair.Value);
                if (div2 <= 0) {
                    return 0;
                }
                if (div2 < div) {
                    div = div2;
                }
            }
            return div;
        }

        /// <summary>
        /// An empty target, or one holding only zero amounts, yields long.MaxValue, so a map that
        /// rs does not use never limits the result, and a wholly empty rs divides to long.MaxValue.
        /// </summary>
        private long DivideDictionary<T>(Dictionary<T, long> dic, Dictionary<T, long> target) {
            var div = long.MaxValue;
            foreach (var pair in target) {
                long resource;
                // Integer division rounds down. A key missing here gives 0 and ends the whole
                // division. A 0 amount in rs requires nothing and is skipped.
                if (pair.Value == 0) {
                    continue;
                }
                // Example: 10 available and 3 needed gives 3.
                var d = dic.TryGetValue(pair.Key, out resource) ? resource / pair.Value : 0;
                if (d <= 0) {
                    return 0;
                }
                if (d < div) {
                    div = d;
                }
            }
            return div;
        }

        /// <summary>
        /// True when no stored amount is positive, including for an empty set; zero entries left by
        /// Subtract still count as zero.
        /// </summary>
        public bool IsZero {
            get {
                return
                    IsZeroAll(Resources) &&
                    IsZeroAll(Luns) &&
                    IsZeroAll(TaggedDatastores) &&
                    IsZeroAll(TaggedLuns);
            }
        }

        private bool IsZeroAll<T>(Dictionary<T, long> dic) {
            foreach (var value in dic.Values) {
                if (value > 0) {
                    return false;
                }
            }
            return true;
        }

        private bool IsZeroAll(Dictionary<string, Dictionary<string, long>> dic) {
            foreach (var mic in dic.Values) {
                if (!IsZeroAll(mic)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Flattens every map into display name to amount, writing Resources, then tagged
        /// datastores, LUNs and tagged LUNs; if two entries format to the same name, the one
        /// written later wins.
        /// </summary>
        public Dictionary<string, long> GetNameAndValues() {
            var dic = new Dictionary<string, long>();
            foreach (var pair in Resources) {
                dic[GetResourceName(pair.Key)] = pair.Value;
            }
            foreach (var pair in TaggedDatastores) {
                dic[GetResourceNameTaggedDatastore(pair.Key)] = pair.Value;
            }
            foreach (var pair in Luns) {
                dic[GetResourceNameLun(pair.Key)] = pair.Value;
            }
            foreach (var pair in TaggedLuns) {
                foreach (var p2 in pair.Value) {
                    dic[GetResourceNameTaggedLun(pair.Key, p2.Key)] = p2.Value;
                }
            }
            return dic;
        }

        /// <summary>
        /// Output looks like (name:value,name:value). The loop leaves a trailing comma that is
        /// removed before the closing bracket, and an empty set prints ().
        /// </summary>
        public override string ToString() {
            var dic = GetNameAndValues();
            if (dic.Count <= 0) {
                return "()";
            }
            var sb = new StringBuilder();
            sb.Append("(");
            foreach (var pair in dic) {
                sb.AppendFormat("{0}:{1},", pair.Key, pair.Value);
            }
            sb.Remove(sb.Length - 1, 1);
            sb.Append(")");
            return sb.ToString();
        }

        public static string GetResourceName(ResourcePool rp) {
            if (rp.Type == ResourceType.DatastoreSize) {
                return GetResourceNameDatastore(rp.AllocationCondition);
            }
            if (rp.Type == ResourceType.AllocationUnits) {
                return GetResourceNameLun(rp.AllocationCondition, rp.AllocationUnits);
            }
            return GetResourceName(rp.Type);
        }

        /// <summary>
        /// Vcpu, Processor, VirtualMachine, DatastoreSize and Memory take names from Resource; any
        /// other type falls back to its enum member name.
        /// </summary>
        public static string GetResourceName(ResourceType type) {
            switch (type) {
                case ResourceType.Vcpu:
                    return Resource.ResourceName_Vcpu;
                case ResourceType.Processor:
                    return Resource.ResourceName_Cpu;
                case ResourceType.VirtualMachine:
                    return Resource.ResourceName_VM;
            }
            switch (type) {
                case ResourceType.DatastoreSize:
                    return Resource.ResourceName_Datastore;
                case ResourceType.Memory:
                    return Resource.ResourceName_Memory;
            }
            return type.ToString();
        }

        public static string GetResourceNameDatastore(string tag) {
            return string.IsNullOrEmpty(tag) ? Resource.ResourceName_Datastore : GetResourceNameTaggedDatastore(tag);
        }

        private static string GetResourceNameTaggedDatastore(string tag) {
            return String.Format(Resource.ResourceName_TaggedDatastore, tag);
        }

        /// <summary>
        /// An empty unit gives the unknown-LUN name whatever the tag.
        /// </summary>
        public static string GetResourceNameLun(string tag, string unit) {
            if (string.IsNullOrEmpty(unit)) {
                return Resource.ResourceName_UnknownLun;
            }
            return string.IsNullOrEmpty(tag) ? GetResourceNameLun(unit) : GetResourceNameTaggedLun(tag, unit);
        }

        private static string GetResourceNameLun(string unit) {
            return String.Format(Resource.ResourceName_Lun, unit);
        }

        /// <summary>
        /// The format string receives unit as argument 0 and tag as argument 1.
        /// </summary>
        private static string GetResourceNameTaggedLun(string tag, string unit) {
            return String.Format(Resource.ResourceName_TaggedLun, unit, tag);
        }

    }
}
