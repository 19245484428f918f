/*
 * Summarizes one resource pool's limits and usage so that requests can be checked against it. The
 * constructor derives Remaining as capacity minus merged consumption, and an adjusted capacity in
 * which tagged datastore and tagged LUN limits are reconciled with the pool's overall limits. That
 * adjustment also records which datastore and LUN limits exist only through tags. Consumption sets
 * are trimmed to the tags and units the capacity knows before they are compared. GetAvailableCount
 * uses the adjusted remaining amounts, while the tag checks and the increase/decrease methods read
 * and change Remaining, so a decrease is seen by later checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public class ResourcePoolSummary
    {
        ResourcePoolCompound rpc;
        public ResourcePoolCompound Model { get { return rpc; } }

        public Guid Id { get { return rpc.Identifier; } }
        public string Name { get { return rpc.Name; } }
		public bool IsRoot { get { return rpc.ParentId == Guid.Empty; } }

        public ResourceSet Capacity { get; private set; }
        public ResourceSet Reserved { get; private set; }
        public ResourceSet Consumed { get; private set; }
        public ResourceSet MergedConsumed { get; private set; }
        public ResourceSet Used { get; private set; }
        public ResourceSet Remaining { get; private set; }
        public HashSet<String> UnlimitedResources { get; private set; }
        public ResourceSet AdjustedCapacity { get; private set; }
        public ResourceSet AdjustedRemaining { get; private set; }
        /// <summary>
        /// Recomputed on every read as a fresh copy of MergedConsumed, trimmed against the
        /// unadjusted Capacity.
        /// </summary>
        public ResourceSet AdjustedMergedConsumed { get { return GetAdjustedConsumed(MergedConsumed); } }
        /// <summary>
        /// Starts at 0 and is settable by callers; nothing in this class reads it.
        /// </summary>
        public Int64 Score { get; set; }

		/// <summary>
		/// Set during construction when tagged datastore limits exist but capacity has no overall
		/// DATASTORE entry; untagged or unmatched datastore requests then fail
		/// CheckTagLimitDatastore.
		/// </summary>
		bool taggedDatastoreOnly = false;
		/// <summary>
		/// LUN units whose capacity came only from tags; a request for such a unit without a
		/// matching tag fails CheckTagLimitLun.
		/// </summary>
		HashSet<string> taggedLunOnly = new HashSet<string>();
		
		public ResourcePoolSummary(ResourcePoolCompound rpc,
                                   ResourceSet capacity,
                                   ResourceSet reserved,
                                   ResourceSet consumed,
                                   ResourceSet mergedConsumed,
                                   ResourceSet used,
                                   HashSet<String> unlimitedResources)
        {
            this.rpc = rpc;
            this.Score = 0;
            this.Capacity = capacity;
            this.Reserved = reserved;
            this.Consumed = consumed;
            this.MergedConsumed = mergedConsumed;
            this.Used = used;
            this.UnlimitedResources = unlimitedResources;
            // Remaining is built from the unadjusted capacity, and the tag checks and limit
            // changes below work on it.
            this.Remaining = new ResourceSet(capacity);
            Remaining.Subtract(mergedConsumed);

            // Must run here: besides building the adjusted set, it fills taggedDatastoreOnly and
            // taggedLunOnly, which the tag checks read later.
            this.AdjustedCapacity = GetAdjustedCapacity(capacity);
            this.AdjustedRemaining = new ResourceSet(this.AdjustedCapacity);
            this.AdjustedRemaining.Subtract(mergedConsumed);
        }
		
        ResourceSet GetAdjustedCapacity(ResourceSet capacity)
        {
            ResourceSet retval = new ResourceSet(capacity);
            AdjustCapacityDatastore(retval);
            AdjustCapacityLun(retval);
            return retval;
        }

        public ResourceSet GetAdjustedConsumed(ResourceSet consumed, ResourceSet capacity)
        {
            ResourceSet retval = new ResourceSet(consumed);
            AdjustConsumedDatastore(retval, capacity);
            AdjustConsumedLun(retval, capacity);
            return retval;
        }
        /// <summary>
        /// Trims against the raw Capacity, not AdjustedCapacity, so LUN units added only from tags
        /// do not count as capacity LUNs here.
        /// </summary>
        public ResourceSet GetAdjustedConsumed(ResourceSet consumed)
        {
            return GetAdjustedConsumed(consumed, Capacity);
        }

        void AdjustCapacityDatastore(ResourceSet capacity)
        {
            // With no tagged datastore limits there is nothing to reconcile, and
            // taggedDatastoreOnly stays false.
            if (capacity.TaggedDatastores.Count <= 0)
            {
                return;
            }
            // Without an overall datastore limit, each tagged value is passed to AddDatastore so
            // the tags themselves make up the datastore capacity.
            if (capacity.Resources.ContainsKey(ResourceType.DATASTORE) == false)
            {
                foreach (Int64 v in capacity.TaggedDatastores.Values)
                {
                    capacity.AddDatastore(v);
                }
				taggedDatastoreOnly = true;
                return;
            }
            Int64 datastoreLimit = capacity.Resources[ResourceType.DATASTORE];
            {
                // The keys are copied first so the dictionary is not written while its own key
                // collection is being enumerated.
                List<string> keys = new List<string>(capacity.TaggedDatastores.Keys);
                foreach (string key in keys)
                {
                    // Clamps each tag to the overall limit, e.g. limit 100 and tag value 150
                    // become 100, while a tag at 80 stays 80.
                    if (capacity.TaggedDatastores[key] > datastoreLimit)
                    {
                        capacity.TaggedDatastores[key] = datastoreLimit;
                    }
                }
            }
        }

        void AdjustCapacityLun(ResourceSet capacity)
        {
            if (capacity.TaggedLuns.Count <= 0)
            {
                return;
            }
            // Sums each unit's limit across all tags, e.g. tag a {u1:30} and tag b {u1:50} give u1
            // = 80.
            Dictionary<string, Int64> perLunCapacity = new Dictionary<string, long>();
            foreach (Dictionary<string, Int64> tlcs in capacity.TaggedLuns.Values)
            {
                foreach (KeyValuePair<string, Int64> tlc in tlcs)
                {
                    Int64 memo;
                    perLunCapacity[tlc.Key] = perLunCapacity.TryGetValue(tlc.Key, out memo) ? memo + tlc.Value : tlc.Value;
                }
            }
            foreach (KeyValuePair<string, Int64> plc in perLunCapacity)
            {
                // Units with no plain LUN limit get the summed tag value as their limit and are
                // marked as tag-only.
                if (capacity.Luns.ContainsKey(plc.Key) == false)
                {
                    capacity.AddLun(plc.Key, plc.Value);
					taggedLunOnly.Add(plc.Key);
                }
            }
            // Clamps every tag's per-unit value to that unit's LUN limit, including units just
            // added, e.g. LUN u1 = 40 turns tag b's 50 into 40.
            foreach (KeyValuePair<string, Int64> clc in capacity.Luns)
            {
                Int64 v = clc.Value;
                foreach (Dictionary<string, Int64> tlcs in capacity.TaggedLuns.Values)
                {
                    if (tlcs.ContainsKey(clc.Key) == true && tlcs[clc.Key] > v)
                    {
                        tlcs[clc.Key] = v;
                    }
                }
            }
        }

        void AdjustConsumedDatastore(ResourceSet consumed, ResourceSet capacity)
        {
            // Trimming happens only when capacity has an overall DATASTORE entry; otherwise
            // consumed tags are kept as they are.
            if (capacity.Resources.ContainsKey(ResourceType.DATASTORE) == false)
            {
                return;
            }
            if (consumed.TaggedDatastores.Count <= 0)
            {
                return;
            }
            // Tags are collected first and removed afterwards, because removing while enumerating
            // the same dictionary throws.
            List<string> removedTags = new List<string>();
            foreach (string key in consumed.TaggedDatastores.Keys)
            {
                // Consumption under a tag that has no tagged limit in capacity is dropped, so it
                // is not compared against anything.
                if (capacity.TaggedDatastores.ContainsKey(key) == false)
                {
                    removedTags.Add(key);
                }
            }
            foreach (string rtag in removedTags)
            {
                consumed.TaggedDatastores.Remove(rtag);
            }
        }

        void AdjustConsumedLun(ResourceSet consumed, ResourceSet capacity)
        {
            // Trimming happens only when capacity has plain LUN limits; otherwise consumed tags
            // are kept unchanged.
            if (capacity.Luns.Count <= 0)
            {
                return;
            }
            if (consumed.TaggedLuns.Count <= 0)
            {
                return;
            }
            List<string> removedTags = new List<string>();
            foreach (string key in consumed.TaggedLuns.Keys)
            {
                Dictionary<string, Int64> unitCapacity;
                if (capacity.TaggedLuns.TryGetValue(key, out unitCapacity) == false)
                {
                    removedTags.Add(key);
                }
                else
                {
                    Dictionary<string, Int64> unitConsumed = consumed.TaggedLuns[key];
                    // Inside a known tag, units without a capacity entry for that tag are dropped;
                    // a tag left with no units is dropped entirely.
                    List<string> removedUnits = new List<string>();
                    foreach (string ukey in unitConsumed.Keys)
                    {
                        if (unitCapacity.ContainsKey(ukey) == false)
                        {
                            removedUnits.Add(ukey);
                        }
                    }
                    foreach (string rukey in removedUnits)
                    {
                        unitConsumed.Remove(rukey);
                    }
                    if (unitConsumed.Count <= 0)
                    {
                        removedTags.Add(key);
                    }
                }
            }
            foreach (string rtag in removedTags)
            {
                consumed.TaggedLuns.Remove(rtag);
            }
        }

        /// <summary>
        /// Returns how many times rs fits into AdjustedRemaining, the smallest quotient over its
        /// positive amounts; shortfalls give 0 and their names are listed in notEnoughResources.
        /// </summary>
        public Int64 GetAvailableCount(ResourceSet rs, out List<string> notEnoughResources)
        {
            Int64 count = Int64.MaxValue;
            notEnoughResources = new List<string>();
            if (IsRoot == true)
            {
                // Root pools are never limited.
                return count;
            }
            Dictionary<string, Int64> avail = AdjustedRemaining.GetNameAndValues();
            Dictionary<string, Int64> consume = GetAdjustedConsumed(rs).GetNameAndValues();
            foreach (var item in consume)
            {
                // Zero or negative amounts place no demand and do not bound the count; if no
                // amount is positive the result stays Int64.MaxValue.
                if (item.Value <= 0)
                {
                    continue;
                }
                Int64 rem;
                if (avail.TryGetValue(item.Key, out rem) == false)
                {
                    // A resource missing from the remaining set counts as zero available, so any
                    // positive demand for it is a shortfall.
                    rem = 0;
                }
                if (rem < item.Value)
                {
                    // The loop keeps going after a shortfall so that every missing resource is
                    // reported, not just the first.
                    count = 0;
                    notEnoughResources.Add(item.Key);
                    continue;
                }
                else if (count <= 0)
                {
                    continue;
                }
                // Integer division, e.g. 10 cpu left and 2 needed gives 5; with 8 memory left and
                // 3 needed gives 2, so the result is 2.
                Int64 cnt = rem / item.Value;
                if (count > cnt)
                {
                    count = cnt;
                }
            }
            return count;
        }

        /// <summary>
        /// Checks whether increment more units fit under every tagged datastore limit in Remaining
        /// that matches one of the tags.
        /// </summary>
        public bool CheckTagLimitDatastore(HashSet<string> tags, Int32 increment)
        {
            if (IsRoot == true)
            {
                return true;
            }
            // A request with no usable tag passes unless the datastore capacity exists only
            // through tags; the same rule applies below when Remaining has no tags or none match.
            if (tags.Count <= 0)
            {
				return !taggedDatastoreOnly;
            }
            Dictionary<string, Int64> remDatastore = Remaining.TaggedDatastores;
            if (remDatastore.Count <= 0)
            {
				return !taggedDatastoreOnly;
            }
            bool haveMatch = false;
            foreach (string tag in tags)
            {
                Int64 v;
                if (remDatastore.TryGetValue(tag, out v))
                {
                    haveMatch = true;
                    // Any single matching tag with too little left rejects the request, even if
                    // other matching tags have room.
                    if (v < increment)
                    {
                        return false;
                    }
                }
            }
            if(haveMatch == false)
            {
				return !taggedDatastoreOnly;
            }
            return true;
        }

        /// <summary>
        /// Same rule as CheckTagLimitDatastore, applied to the given unit inside each matching tag,
        /// with the tag-only test done per unit.
        /// </summary>
        public bool CheckTagLimitLun(HashSet<string> tags, string unit, Int32 increment)
        {
            if (IsRoot == true)
            {
                return true;
            }
            if (tags.Count <= 0)
            {
				return !taggedLunOnly.Contains(unit);
            }
            Dictionary<string, Dictionary<string, Int64>> remLun = Remaining.TaggedLuns;
            if (remLun.Count <= 0)
            {
				return !taggedLunOnly.Contains(unit);
            }
            bool haveMatch = false;
            foreach (string tag in tags)
            {
                Dictionary<string, Int64> rr;
                Int64 w;
                // A tag counts as matching only if it both exists and has an entry for this unit.
                if (remLun.TryGetValue(tag, out rr) && rr.TryGetValue(unit, out w))
                {
                    haveMatch = true;
                    if (w < increment)
                    {
                        return false;
                    }
                }
            }
            if (haveMatch == false)
            {
				return !taggedLunOnly.Contains(unit);
            }
            return true;
        }

        public void IncreaseLimitTaggedDatastore(HashSet<string> tags, Int32 value)
        {
            // Changes Remaining, so later CheckTagLimit calls see the new amount; the helper's
            // name indicates only existing tag entries are changed.
            Remaining.AddTaggedDatastoreIfExists(tags, value);
        }
        public void IncreaseLimitTaggedLun(HashSet<string> tags, string unit, Int32 value)
        {
            Remaining.AddTaggedLunIfExists(tags, unit, value);
        }
        public void DecreaseLimitTaggedDatastore(HashSet<string> tags, Int32 value)
        {
            // Passes the negated value so the same helper handles both directions.
            Remaining.AddTaggedDatastoreIfExists(tags, -value);
        }
        public void DecreaseLimitTaggedLun(HashSet<string> tags, string unit, Int32 value)
        {
            Remaining.AddTaggedLunIfExists(tags, unit, -value);
        }
		
		/// <summary>
		/// Returns the first of the model's pools that matches the target on type, allocation units
		/// and allocation condition, or null if none matches.
		/// </summary>
		public ResourcePool GetResourcePool(ResourcePool target)
        {
            foreach (ResourcePool rp in Model.ResourcePools)
            {
                if (IsSameResource(rp, target))
                {
                    return rp;
                }
            }
            return null;
        }

        private bool IsSameResource(ResourcePool rp1, ResourcePool rp2)
        {
            // All three fields must be equal under ==; no other property is compared.
            if (rp1.Type == rp2.Type && rp1.AllocationUnits == rp2.AllocationUnits && rp1.AllocationCondition == rp2.AllocationCondition)
            {
                return true;
            }
            return false;
        }
    }
}
