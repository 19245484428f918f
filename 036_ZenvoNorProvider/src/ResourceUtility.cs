/*
 * Computes capacity, reserved, consumed, merged-consumed and used figures for a tree of resource
 * pool compounds, where a compound with an empty ParentId is the root and all others are sub
 * pools. A root's pools are filled in from stored resource summaries, and storage pools are added
 * from the datastores and LUNs of the machines in its owning server group. A sub pool's figures
 * come from its own capacities, from what its child compounds reserve and consume, from the
 * machines it consumes directly, and from any pending reservations. For entries it cannot size
 * itself, capacity is taken from its ancestors. Every calculation runs inside one Transaction
 * wrapped by DaoSet, which creates each DAO on first use and keeps it. CheckResourcePoolLimit uses
 * a sub pool's summary to refuse a virtual machine when the pool is already over on a resource
 * that the machine uses.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using DiskPartitionType = ZenvoNor.DiskType;

namespace ZenvoNor.Provider
{
    public class ResourceUtility
    {
        #region constants
        /// <summary>
        /// Bounds every walk over the compound tree, both the upward loop over parents and the
        /// downward recursions, so a very deep or looping parent/child chain ends instead of
        /// running on or exhausting the stack.
        /// </summary>
        public const int MaxResourcePoolDepth = 256;
        #endregion

        // The model holds a compound's pools in an array: a pool is added by a longer copy.
        private static Model.ResourcePool[] Append(Model.ResourcePool[] pools, Model.ResourcePool pool)
        {
            // A null array is treated as empty, so the first append on a compound without pools
            // gives a one-element array; two existing pools give a three-element array with the
            // new pool last.
            var list = new List<Model.ResourcePool>(pools ?? new Model.ResourcePool[0]);
            list.Add(pool);
            return list.ToArray();
        }

        #region resource pool
        /// <summary>
        /// Opens its own transaction from Cmdb.Default and disposes it once the summary is built,
        /// so every lookup inside sees one session.
        /// </summary>
        public static ResourcePoolSummary GetResourcePoolSummary(Model.ResourcePoolCompound rpc)
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                return GetResourcePoolSummary(rpc, session);
            }
        }

        public static ResourcePoolSummary GetResourcePoolSummary(Model.ResourcePoolCompound rpc, Transaction session)
        {
            // An empty ParentId marks the root compound; only the root path gathers storage
            // consumption, because the flag passed to it is fixed to true here.
            if (rpc.ParentId != Guid.Empty)
            {
                return GetSubResourcePoolSummary(rpc, session);
            }
            else
            {
                return GetRootResourcePoolSummary(rpc, true, session);
            }
        }

        public static ResourcePoolSummary GetRootResourcePoolSummary(Model.ResourcePoolCompound rpc, bool retrieveStorageConsumed, Transaction session)
        {
            // Runs first and changes rpc in place: it can overwrite every pool's figures, mark the
            // pools Excluded and append storage pools, so the loop below sums the complemented
            // list.
            ComplementRootResourcePool(rpc, retrieveStorageConsumed, session);

            // so compatible to root sub
            ResourceSet capacity = new ResourceSet();
            ResourceSet reserved = new ResourceSet();
            ResourceSet consumed = new ResourceSet();
            ResourceSet mergedCon = new ResourceSet();
            ResourceSet used = new ResourceSet();
            HashSet<string> excluded = new HashSet<string>();

            string resourceName;
            // When the complement step got all three summaries, it marked every pool Excluded, so
            // every resource name of a complemented root lands in the excluded set even though its
            // capacity is still summed.
            foreach (Model.ResourcePool rp in rpc.ResourcePools)
            {
                // default: every resource pool is target

                capacity.AddResourcePool(rp, rp.Capacity);
                reserved.AddResourcePool(rp, rp.Reserved);
                consumed.AddResourcePool(rp, rp.CurrentlyConsumed);
                // For a root, merged consumed is the reserved figure (the capacity handed out to
                // child compounds), not the consumption measured on machines.
                mergedCon.AddResourcePool(rp, rp.Reserved);
                used.AddResourcePool(rp, rp.Used);

                // Same exclusion rule as the rest of the file: a pool with no positive capacity or
                // with the Excluded flag cannot size itself.
                if (rp.Capacity <= 0 || rp.Excluded)
                {
                    resourceName = ResourceSet.GetResourceName(rp);
                    excluded.Add(resourceName);
                }
            }

            return new ResourcePoolSummary(
                rpc, capacity,
                reserved, consumed, mergedCon, used,
                excluded);
        }

        /// <summary>
        /// Builds the figures in a fixed order: pending reservations, own capacities, child
        /// compounds, this compound's own machines, then ancestor capacity for excluded names. It
        /// ends by writing the results back into rpc.ResourcePools, which is the side effect that
        /// ComplementSubResourcePool relies on.
        /// </summary>
        public static ResourcePoolSummary GetSubResourcePoolSummary(Model.ResourcePoolCompound rpc, Transaction session)
        {
            DaoSet dao = new DaoSet(session);

            // Read once and passed down so every LUN below is bucketed with the same range.
            int lunSizeRange = GetLunSizeRange(dao);

            HashSet<Guid> reservedIds = null;
            // creating holds the resources of reservations still pending on this compound;
            // reservedIds receives their ids, and the child loop below adds to the same set.
            ResourceSet creating = ResourcePoolReservation.Instance.GetReserved(rpc, out reservedIds);

            // ResourcePool capacity
            ResourceSet capacity = new ResourceSet();
            HashSet<string> allTargetIds = new HashSet<string>();
            HashSet<string> excluded = new HashSet<string>();
            string resourceName;
            foreach (Model.ResourcePool rp in rpc.ResourcePools)
            {
                resourceName = ResourceSet.GetResourceName(rp);
                allTargetIds.Add(resourceName);
                // Names that cannot be sized here still enter allTargetIds but not capacity; their
                // capacity is filled from ancestors further down.
                if (rp.Capacity <= 0 || rp.Excluded)
                {
                    excluded.Add(resourceName);
                }
                else
                {
                    capacity.AddResourcePool(rp, rp.Capacity);
                }
            }

            ResourceSet reserved = new ResourceSet();
            ResourceSet consumed = new ResourceSet();
            ResourceSet mergedConsumed = new ResourceSet();
            ResourceSet used = new ResourceSet();
            // For each child compound, the consumption of that child's machines is collected in
            // rsR, and their machine ids are added to reservedIds, so the loop over this
            // compound's own machines skips them and they are not counted twice.
            foreach (Model.ResourcePoolCompound child in dao.Rpc.Enumerate(rpc))
            {
                ResourceSet rsR = new ResourceSet();
                // same as this because same Poolable RP
                AddResourcePoolConsumedAndUsed(child, rsR, used, reservedIds, lunSizeRange, dao);
                consumed.Add(rsR);

                // The same rsR then supplies each child's reserved figure (capacity of its sizing
                // pools) and merged consumed figure (the larger of capacity and consumption);
                // target null means every name of the child is considered.
                AddResourcePoolReservedAndMergedConsumed(child, null, rsR, reserved, mergedConsumed, lunSizeRange, dao);
            }

            // This
            ResourceSet rsC = new ResourceSet();
            // Counts machines consumed by this compound itself, once the ones already attributed
            // to a child have been skipped.
            foreach (Model.Machine vm in dao.Machine.EnumerateConsumed(rpc))
            {
                // Machines already counted under a child compound, or listed as pending
                // reservations, are skipped here.
                if (reservedIds.Contains(vm.Identifier))
                {
                    continue;
                }
                Model.ServerDefinition sd = dao.SD.Read(vm);
                if (sd != null && reservedIds.Contains(sd.Identifier))
                {
                    // Creating with server
                    // to include the recently consumed, so sum for reserved, instead of checking recently created.
                    continue;
                }

                AddResourceConsumedAndUsed(vm, lunSizeRange, rsC, used, dao);
            }
            // Pending reservations are counted as consumed here, which is why machines whose
            // server definition is reserved were skipped above.
            rsC.Add(creating);
            consumed.Add(rsC);
            mergedConsumed.Add(rsC);

            // ParentCapacity - This - This.Reserved
            if (excluded.Count > 0)
            {
                // Adds ancestor capacity, less what siblings and ancestors already take, for each
                // excluded name; with nothing excluded, the compound's own capacities stand alone.
                AddResourcePoolCapacityParentAvailable(rpc, excluded, capacity, lunSizeRange, dao);
            }

            ResourcePoolSummary summary = new ResourcePoolSummary(
                rpc, capacity,
                reserved, consumed, mergedConsumed, used,
                excluded);

            // Adjusted
            foreach (Model.ResourcePool rp in rpc.ResourcePools)
            {
                // Write-back: the pools now carry the computed figures, and MaxConsumableResource
                // takes the summary's Remaining for the same resource.
                rp.CurrentlyConsumed = consumed.GetResource(rp);
                rp.Reserved = reserved.GetResource(rp);
                rp.Used = used.GetResource(rp);
                rp.MaxConsumableResource = summary.Remaining.GetResource(rp);
            }

            return summary;
        }
        #endregion

        #region subrp calc
        /// <summary>
        /// Walks upward from rpc. At each parent, the pools named in ancestorTarget either give
        /// their capacity, or, if they cannot size themselves and the parent is not the root, pass
        /// their name up a level. Example: a sub pool has memory capacity 0, its parent root has
        /// memory capacity 64, and one sibling reserves 16 while consuming 10; the root adds 64,
        /// the sibling adds max(10,16)=16 to adjC, and capacity gains 64-16=48.
        /// </summary>
        private static void AddResourcePoolCapacityParentAvailable(Model.ResourcePoolCompound rpc, HashSet<string> target, ResourceSet capacity, int lunSizeRange, DaoSet dao)
        {
            int depth;

            Model.ResourcePoolCompound child = rpc;
            HashSet<string> ancestorTarget = target;
            ResourceSet ancestorCapacity = new ResourceSet();
            ResourceSet adjC = new ResourceSet();
            // Ends at the depth limit, when there is no parent, or when no name needs to go
            // further up.
            for (depth = 0; depth < MaxResourcePoolDepth; depth++)
            {
                Model.ResourcePoolCompound parent = dao.Rpc.GetParent(child);
                if (parent == null)
                {
                    break;
                }

                // A root's pools need their capacity read from the CapacityLimit summary before
                // they can be summed; only capacity is filled here, not consumption.
                if (parent.ParentId == Guid.Empty)
                {
                    ComplementRootResourcePoolCapacity(parent, lunSizeRange, dao);
                }

                HashSet<string> newancestorTarget = new HashSet<string>();
                List<Model.ResourcePool> thisconsume = new List<Model.ResourcePool>();
                string resourceName;
                foreach (Model.ResourcePool rp in parent.ResourcePools)
                {
                    resourceName = ResourceSet.GetResourceName(rp);
                    // Only the names still unsized below are looked at; every matching pool counts
                    // as taken at this level, whether or not it has capacity.
                    if (ancestorTarget.Contains(resourceName))
                    {
                        thisconsume.Add(rp);

                        // if parent is {root} or a pool, add capacity
                        if (rp.Capacity <= 0 || rp.Excluded)
                        {
                            // A complemented root marks all its pools Excluded, so this test lets
                            // a root pool still add its capacity instead of passing its name
                            // further up.
                            if (parent.ParentId != Guid.Empty)
                            {
                                newancestorTarget.Add(resourceName);
                                continue;
                            }
                        }

                        ancestorCapacity.AddResourcePool(rp, rp.Capacity);
                    }
                }

                // Parent capacity is shared with every other child of the parent, so each
                // sibling's reserved or merged share of the target names is charged to adjC. The
                // rs set only holds the sibling's reserved figures and is discarded.
                if (thisconsume.Count > 0)
                {
                    // The compound being walked from is skipped, since its own use is already in
                    // the summary being built.
                    foreach (Model.ResourcePoolCompound sibling in dao.Rpc.Enumerate(parent))
                    {
                        if (sibling.Identifier == child.Identifier)
                        {
                            continue;
                        }
                        ResourceSet rs = new ResourceSet();
                        ResourceSet cns = GetResourcePoolConsumed(sibling, lunSizeRange, dao);
                        AddResourcePoolReservedAndMergedConsumed(sibling, ancestorTarget, cns, rs, adjC, lunSizeRange, dao);
                    }

                    // A sub-pool parent also consumes through its own machines; that direct use is
                    // charged too, while a root parent's own machines are not charged here.
                    if (parent.ParentId != Guid.Empty)
                    {
                        AddResourcePoolThisConsumed(parent, thisconsume, adjC, lunSizeRange, dao);
                    }
                }
                // No name left unsized at this level means capacity was found for all of them, so
                // the walk stops.
                if (newancestorTarget.Count <= 0)
                {
                    break;
                }
                child = parent;
                ancestorTarget = newancestorTarget;
            }

            // Capacity and charges are netted once at the end, so for each name what gets added is
            // everything found upward minus everything siblings and ancestors use.
            ancestorCapacity.Subtract(adjC);
            capacity.Add(ancestorCapacity);
        }

        /// <summary>
        /// Sums the capacity of rpc and its descendants for the given names, looking in a child
        /// only for names the parent could not size.
        /// </summary>
        private static ResourceSet GetResourcePoolCapacity(Model.ResourcePoolCompound rpc, HashSet<string> target, DaoSet dao)
        {
            ResourceSet rs = new ResourceSet();
            AddResourcePoolCapacity(rpc, target, rs, dao, 0);
            return rs;
        }

        /// <summary>
        /// Names that have a sizing pool here add its capacity and stop. Names without one go to
        /// the children, and the recursion repeats one level lower. target null means all names.
        /// Example: a pool with no capacity, whose two children each have capacity 8, yields 16.
        /// </summary>
        private static void AddResourcePoolCapacity(Model.ResourcePoolCompound rpc, HashSet<string> target, ResourceSet capacity, DaoSet dao, int depth)
        {
            HashSet<string> targetChild = new HashSet<string>();
            string resourceName;
            foreach (Model.ResourcePool rp in rpc.ResourcePools)
            {
                resourceName = ResourceSet.GetResourceName(rp);
                // A null target accepts every pool, which is how the top call from
                // GetResourcePoolReserved starts.
                if (target == null || target.Contains(resourceName))
                {
                    if (rp.Capacity <= 0 || rp.Excluded)
                    {
                        targetChild.Add(resourceName);
                    }
                    else
                    {
                        capacity.AddResourcePool(rp, rp.Capacity);
                    }
                }
            }
            if (targetChild.Count <= 0)
            {
                return;
            }
            // The depth check comes after this level's capacity has been added, so the deepest
            // level allowed still contributes.
            if (depth > MaxResourcePoolDepth)
            {
                return;
            }
            foreach (Model.ResourcePoolCompound child in dao.Rpc.Enumerate(rpc))
            {
                AddResourcePoolCapacity(child, targetChild, capacity, dao, depth + 1);
            }
        }

        /// <summary>
        /// Consumption only: used is not tracked and machine ids are not recorded.
        /// </summary>
        private static ResourceSet GetResourcePoolConsumed(Model.ResourcePoolCompound rpc, int lunSizeRange, DaoSet dao)
        {
            ResourceSet rs = new ResourceSet();
            AddResourcePoolConsumedAndUsed(rpc, rs, null, null, lunSizeRange, dao);
            return rs;
        }

        /// <summary>
        /// 指定ResourcePoolのConsumedを計算する
        /// </summary>
        /// <param name="rpc"></param>
        /// <param name="consumed"></param>
        /// <param name="used"></param>
        /// <param name="consumedIds"></param>
        /// <param name="lunSizeRange"></param>
        /// <param name="dao"></param>
        private static void AddResourcePoolConsumedAndUsed(Model.ResourcePoolCompound rpc, ResourceSet consumed, ResourceSet used, HashSet<Guid> consumedIds, int lunSizeRange, DaoSet dao)
        {
            // First adds pending reservations for rpc and all its descendants, collecting their
            // ids so the machines behind them are not counted a second time below.
            HashSet<Guid> creatingIds = new HashSet<Guid>();
            AddResourcePoolConsumedCreating(rpc, consumed, creatingIds, dao, 0);

            // Only machines consumed by rpc are enumerated here; what its descendants hold enters
            // only through the reservations added above.
            foreach (Model.Machine vm in dao.Machine.EnumerateConsumed(rpc))
            {
                if (consumedIds != null)
                {
                    consumedIds.Add(vm.Identifier);
                }
                Model.ServerDefinition sd = dao.SD.Read(vm);
                // A machine whose server definition is still being created is already inside the
                // reservation figure.
                if (sd != null && creatingIds.Contains(sd.Identifier))
                {
                    // Creating with server 
                    continue;
                }

                AddResourceConsumedAndUsed(vm, lunSizeRange, consumed, used, dao);
            }
        }

        /// <summary>
        /// Recursion over the whole subtree; each level adds its own reservations before the depth
        /// check, so the deepest level allowed is still counted.
        /// </summary>
        private static void AddResourcePoolConsumedCreating(Model.ResourcePoolCompound rpc, ResourceSet consumed, HashSet<Guid> creatingIds, DaoSet dao, int depth)
        {
            HashSet<Guid> ids;
            consumed.Add(ResourcePoolReservation.Instance.GetReserved(rpc, out ids));
            foreach (Guid id in ids)
            {
                creatingIds.Add(id);
            }

            if (depth > MaxResourcePoolDepth)
            {
                return;
            }
            foreach (Model.ResourcePoolCompound child in dao.Rpc.Enumerate(rpc))
            {
                AddResourcePoolConsumedCreating(child, consumed, creatingIds, dao, depth + 1);
            }
        }

        /// <summary>
        /// Adds the machine's full resource set to consumed, and to used when used is supplied,
        /// limited by power state.
        /// </summary>
        private static void AddResourceConsumedAndUsed(Model.Machine vm, int lunSizeRange, ResourceSet consumed, ResourceSet used, DaoSet dao)
        {
            ResourceSet rs = GetResource(vm, lunSizeRange, dao);
            consumed.Add(rs);

            if (used != null)
            {
                // A running machine uses everything it is given. A stopped one only keeps its
                // disk, so only its datastore size counts as used.
                if (vm.PowerStatus == PowerStatus.Running)
                {
                    used.Add(rs);
                }
                else
                {
                    // The datastore figure is read before Resources is cleared; reversing these
                    // two lines would lose it.
                    used.AddDatastore(rs.GetDatastore());
                    rs.Resources.Clear();
                    used.Add(rs);
                }
            }
        }

        /// <summary>
        /// Public entry that reads the LUN size range from the same session before computing the
        /// machine's resource set.
        /// </summary>
        public static ResourceSet GetResource(Model.Machine vm, Transaction session)
        {
            DaoSet dao = new DaoSet(session);
            return GetResource(vm, GetLunSizeRange(dao), dao);
        }

        /// <summary>
        /// Turns one machine into a resource set: one VM, positive CPU and memory quantities,
        /// datastore size for each non-raw vdisk, and one LUN per raw vdisk that has a backing
        /// partition. Tags on the backing partition duplicate the figures under each tag keyword.
        /// </summary>
        private static ResourceSet GetResource(Model.Machine vm, int lunSizeRange, DaoSet dao)
        {
            ResourceSet rs = new ResourceSet();

            // Each machine counts as exactly one VM, whatever its other parts.
            rs.AddVM(1);

            foreach (Model.Parts vcpu in dao.Parts.Enumerate(vm, PartsType.Cpu))
            {
                if (vcpu.Quantity > 0)
                {
                    rs.AddVcpu(vcpu.Quantity);
                }
            }

            foreach (Model.Parts memory in dao.Parts.Enumerate(vm, PartsType.Memory))
            {
                if (memory.Quantity > 0)
                {
                    rs.AddMemory(memory.Quantity);
                }
            }

            foreach (Model.DiskPartition vdisk in dao.DP.Enumerate(vm))
            {
                if (vdisk.Size <= 0)
                {
                    continue;
                }
                Model.DiskPartition lun = null;
                List<Model.Tag> tags = null;
                // Only the first child partition of a vdisk is used, as its backing LUN and as the
                // source of tags.
                foreach (Model.DiskPartition child in dao.DP.Enumerate(vdisk))
                {
                    lun = child;
                    tags = new List<Model.Tag>(dao.Tag.Enumerate(child.Identifier));
                    break;
                }
                // A non-raw vdisk counts by its size even without a backing partition. A raw vdisk
                // counts only when a backing LUN exists, and then as a count of 1 in its size
                // bucket, not as bytes.
                if (!IsRaw(vdisk))
                {
                    rs.AddDatastore(vdisk.Size);
                    if (tags != null)
                    {
                        foreach (Model.Tag tag in tags)
                        {
                            rs.AddTaggedDatastore(tag.Keyword, vdisk.Size);
                        }
                    }
                }
                else if (lun != null)
                {
                    // The LUN is counted in its size bucket; for example, with range 10, a LUN of
                    // size 25600 falls in bucket "20".
                    string unit = GetAllocationUnit(lun, lunSizeRange);
                    rs.AddLun(unit, 1);
                    if (tags != null)
                    {
                        foreach (Model.Tag tag in tags)
                        {
                            rs.AddTaggedLun(tag.Keyword, unit, 1);
                        }
                    }
                }
            }

            return rs;
        }

        /// <summary>
        /// Top-level split for one child compound. Pools of target names that have capacity add it
        /// to reserved, and the larger of capacity and consumption to mergedConsumed. Pools that
        /// cannot size themselves send their names down. Each handled name is removed from
        /// consumed, so what is left unmatched goes into mergedConsumed as is.
        /// </summary>
        private static void AddResourcePoolReservedAndMergedConsumed(Model.ResourcePoolCompound rpc, HashSet<string> target, ResourceSet consumed, ResourceSet reserved, ResourceSet mergedConsumed, int lunSizeRange, DaoSet dao)
        {
            HashSet<string> newtarget = new HashSet<string>();
            List<Model.ResourcePool> excluded = new List<Model.ResourcePool>();
            string resourceName;
            foreach (Model.ResourcePool rp in rpc.ResourcePools)
            {
                resourceName = ResourceSet.GetResourceName(rp);
                if (target == null || target.Contains(resourceName))
                {
                    // Removing the consumption of an unsized name keeps it out of the leftover add
                    // below; it is charged instead through the compound's own machines and through
                    // its children.
                    if (rp.Capacity <= 0 || rp.Excluded)
                    {
                        newtarget.Add(resourceName);
                        excluded.Add(rp);
                        consumed.RemoveResourcePool(rp);
                    }
                    else
                    {
                        reserved.AddResourcePool(rp, rp.Capacity);
                        // Example: capacity 8 with consumption 10 gives merged 10; with
                        // consumption 5 it gives merged 8, because a reservation is charged in
                        // full even when only partly used.
                        mergedConsumed.AddResourcePool(rp, GetGreaterResourceValue(rp, consumed, rp.Capacity));
                        consumed.RemoveResourcePool(rp);
                    }
                }
            }
            // Whatever the consumed set still holds belongs to names that have no pool on this
            // compound, and it is charged as merged consumed unchanged.
            mergedConsumed.Add(consumed);

            // If every target name had a sizing pool here, the children's reservations are already
            // inside this compound's capacity and need no visit.
            if (newtarget.Count <= 0)
            {
                return;
            }

            // The compound's own machines consume the unsized names directly, which is the special
            // case described on AddResourcePoolThisConsumed.
            AddResourcePoolThisConsumed(rpc, excluded, mergedConsumed, lunSizeRange, dao);

            foreach (Model.ResourcePoolCompound child in dao.Rpc.Enumerate(rpc))
            {
                // The recursive overload is used from here on; it computes each descendant's
                // consumption itself instead of taking it from the caller.
                AddResourcePoolReservedAndMergedConsumed(child, newtarget, reserved, mergedConsumed, lunSizeRange, dao, 0);
            }
        }

        /// <summary>
        /// Recursive form of the split above. It reads consumption only when some target pool has
        /// capacity. Unlike the top-level form, it adds no leftover consumption for names without a
        /// pool.
        /// </summary>
        private static void AddResourcePoolReservedAndMergedConsumed(Model.ResourcePoolCompound rpc, HashSet<string> target, ResourceSet reserved, ResourceSet mergedConsumed, int lunSizeRange, DaoSet dao, int depth)
        {
            List<Model.ResourcePool> rps = new List<Model.ResourcePool>();
            List<Model.ResourcePool> excluded = new List<Model.ResourcePool>();
            HashSet<string> childtarget = new HashSet<string>();
            string resourceName;
            foreach (Model.ResourcePool rp in rpc.ResourcePools)
            {
                resourceName = ResourceSet.GetResourceName(rp);
                if (target == null || target.Contains(resourceName))
                {
                    if (rp.Capacity <= 0 || rp.Excluded)
                    {
                        excluded.Add(rp);
                        childtarget.Add(resourceName);
                    }
                    else
                    {
                        rps.Add(rp);
                    }
                }
            }
            if (rps.Count > 0)
            {
                // Consumption is read once for this compound and compared against every sizing
                // pool.
                ResourceSet consumed = GetResourcePoolConsumed(rpc, lunSizeRange, dao);
                foreach (Model.ResourcePool rp in rps)
                {
                    // { allocated => Reserved } Not Minimum resource consumed.
                    reserved.AddResourcePool(rp, rp.Capacity);
                    mergedConsumed.AddResourcePool(rp, GetGreaterResourceValue(rp, consumed, rp.Capacity));
                }
            }

            if (childtarget.Count <= 0) // reserved all
            {
                return;
            }

            // capacity reserved(childexcluded)
            AddResourcePoolThisConsumed(rpc, excluded, mergedConsumed, lunSizeRange, dao);

            // Checked after this level has been charged, so the deepest level allowed still
            // contributes.
            if (depth > MaxResourcePoolDepth)
            {
                return;
            }
            foreach (Model.ResourcePoolCompound child in dao.Rpc.Enumerate(rpc))
            {
                AddResourcePoolReservedAndMergedConsumed(child, childtarget, reserved, mergedConsumed, lunSizeRange, dao, depth + 1);
            }
        }

        // *there is a special case: Consumed < Capacity for the resource pool on the boundary of the capacity reserved child.
        private static void AddResourcePoolThisConsumed(Model.ResourcePoolCompound rpc, List<Model.ResourcePool> target, ResourceSet consumed, int lunSizeRange, DaoSet dao)
        {
            // An empty list means no unsized name, so the compound's own consumption is not read
            // at all.
            if (target.Count <= 0)
            {
                return;
            }
            // Only entries that exist in the computed set are added; a pool whose name this
            // compound's machines never use adds nothing.
            ResourceSet thisconsumed = GetResourcePoolThisConsumed(rpc, lunSizeRange, dao);
            long value;
            foreach (Model.ResourcePool rp in target)
            {
                if (thisconsumed.TryGetValue(rp, out value))
                {
                    consumed.AddResourcePool(rp, value);
                }
            }
        }

        /// <summary>
        /// Counts pending reservations on rpc plus the machines whose own consumed-compound list
        /// includes rpc. Machines whose server definition is among the pending ids are skipped,
        /// because the reservation already counts them.
        /// </summary>
        private static ResourceSet GetResourcePoolThisConsumed(Model.ResourcePoolCompound rpc, int lunSizeRange, DaoSet dao)
        {
            ResourceSet rs = new ResourceSet();
            HashSet<Guid> reservedIds = null;
            rs.Add(ResourcePoolReservation.Instance.GetReserved(rpc, out reservedIds));

            foreach (Model.Machine vm in dao.Machine.EnumerateConsumed(rpc))
            {
                // A machine listed as consumed by rpc is skipped unless rpc appears among the
                // compounds it consumes directly.
                if (!IsConsumedTargetResourcePool(vm, rpc, dao))
                {
                    continue;
                }
                Model.ServerDefinition sd = dao.SD.Read(vm);
                if (sd != null && reservedIds.Contains(sd.Identifier))
                {
                    continue;
                }
                rs.Add(GetResource(vm, lunSizeRange, dao));
            }
            return rs;
        }

        /// <summary>
        /// Linear scan of the machine's consumed compounds, matched by Identifier; true on the
        /// first hit.
        /// </summary>
        private static bool IsConsumedTargetResourcePool(Model.Machine vm, Model.ResourcePoolCompound target, DaoSet dao)
        {
            foreach (Model.ResourcePoolCompound rpc in dao.Rpc.EnumerateConsumed(vm))
            {
                if (rpc.Identifier == target.Identifier)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the larger of the set's entry for rp and value; a missing entry gives value.
        /// Example: an entry of 12 with value 8 gives 12, and an entry of 5 gives 8.
        /// </summary>
        private static long GetGreaterResourceValue(Model.ResourcePool rp, ResourceSet rs, long value)
        {
            long cvalue;
            if (!rs.TryGetValue(rp, out cvalue))
            {
                return value;
            }
            else if (cvalue <= value)
            {
                return value;
            }
            return cvalue;
        }

        #endregion

        #region complement
        /// <summary>
        /// Fills a root's pools from three stored summaries. If any one is missing, it returns with
        /// the pools untouched. The order matters: figures from the summaries come first, storage
        /// pools are appended next, reserved (summed from children) is applied after that so the
        /// storage pools get it too, and the processor-clock pool is overwritten last from the vCPU
        /// pool.
        /// </summary>
        public static void ComplementRootResourcePool(Model.ResourcePoolCompound rpc, bool retrieveStorageConsumed, Transaction session)
        {
            DaoSet dao = new DaoSet(session);
            int lunSizeRange = GetLunSizeRange(dao);

            Model.ResourceSummary rsCapacity = dao.Rpc.GetResourceSummary(rpc.Identifier, SummaryType.CapacityLimit);
            if (rsCapacity == null)
            {
                return;
            }
            Model.ResourceSummary rsCurrent = dao.Rpc.GetResourceSummary(rpc.Identifier, SummaryType.ResourceValue);
            if (rsCurrent == null)
            {
                return;
            }
            Model.ResourceSummary rsUsed = dao.Rpc.GetResourceSummary(rpc.Identifier, SummaryType.Used);
            if (rsUsed == null)
            {
                return;
            }

            Model.ResourcePool vcpu = null;
            // Every existing pool is marked Excluded, so sub pools never treat a root pool as one
            // they size themselves; the capacity-passing code above tests for the root explicitly.
            foreach (Model.ResourcePool rp in rpc.ResourcePools)
            {
                // exclude StorageLimit
                rp.Excluded = true;
                rp.Capacity = GetCapacitySummaryValue(rsCapacity, rp.Type, rpc.ResourcePoolSetting);
                rp.CurrentlyConsumed = GetSummaryValue(rsCurrent, rp.Type);
                rp.Used = GetSummaryValue(rsUsed, rp.Type);
                // Uses whatever Reserved the pool held before this call; it is recomputed once the
                // reserved figures from the children are known.
                rp.MaxConsumableResource = GetRemain(rp.Capacity, rp.Reserved);
                if (rp.Type == ResourceType.Vcpu)
                {
                    vcpu = rp;
                }
            }

            // Each call appends new storage pools to rpc.ResourcePools without checking for ones
            // already there.
            ComplementRootResourcePoolStorages(rpc, retrieveStorageConsumed, lunSizeRange, dao);

            // A root's reserved figure is the capacity its child compounds claim, found by walking
            // down past children that cannot size a name.
            ResourceSet rsReserved = GetResourcePoolReserved(rpc, dao);
            foreach (Model.ResourcePool rp in rpc.ResourcePools)
            {
                rp.Reserved = rsReserved.GetResource(rp);
                rp.MaxConsumableResource = GetRemain(rp.Capacity, rp.Reserved);
            }
            // vcpu, overwritten
            Model.ResourcePool vcpu2 = GetResourcePool(rpc, ResourceType.ProcessorClockGhz);
            // When the root has no Vcpu pool, vcpu stays null and both processor figures become 0.
            if (vcpu2 != null)
            {
                Model.ResourcePoolSetting setting = rpc.ResourcePoolSetting;
                vcpu2.Reserved = GetProcessorReserved(vcpu, setting);
                vcpu2.CurrentlyConsumed = GetProcessorConsumed(vcpu, setting);
                vcpu2.MaxConsumableResource = GetRemain(vcpu2.Capacity, vcpu2.Reserved);
            }
        }

        /// <summary>
        /// Adds one StorageLimit pool per datastore tag and one StorageLun pool per size bucket,
        /// both marked Excluded. With no LUNs and no tagged datastores, nothing is added.
        /// </summary>
        private static void ComplementRootResourcePoolStorages(Model.ResourcePoolCompound rpc, bool retrieveStorageConsumed, int lunSizeRange, DaoSet dao)
        {
            ResourcePoolStorageSet storages = GetResourcePoolStorages(rpc, dao);
            if (storages == null)
            {
                return;
            }
            if (storages.Luns.Count <= 0 && storages.TaggedDatastores.Count <= 0)
            {
                return;
            }

            // When the flag is false, each tag's consumption falls back to the summed Usage of its
            // datastores.
            ResourceSet rsConsumed = retrieveStorageConsumed ?
                GetStorageConsumed(rpc, storages, dao) : null;

            Model.ResourcePool ds;
            foreach (string tag in storages.TaggedDatastores.Keys)
            {
                ds = new Model.ResourcePool();
                ds.Type = ResourceType.StorageLimit;
                ds.Excluded = true;
                ds.AllocationCondition = tag;
                double capacity = 0;
                long used = 0;
                foreach (Model.DiskPartition lun in storages.TaggedDatastores[tag])
                {
                    // DesiredMax is a percentage of each datastore's size. Example: sizes 1000 at
                    // 80 and 500 at 100 give 800+500=1300.
                    capacity += (double)lun.Size * ((double)lun.DesiredMax / 100);
                    used += lun.Usage;
                }
                // Casting truncates any fractional part of the summed capacity.
                ds.Capacity = (long)capacity;
                ds.CurrentlyConsumed = rsConsumed != null ? rsConsumed.GetTaggedDatastore(tag) : used;
                ds.Used = used;
                rpc.ResourcePools = Append(rpc.ResourcePools, ds);
            }

            string unit;
            foreach (Model.ResourcePool lun in GetLunResourcePools(storages, lunSizeRange))
            {
                lun.Excluded = true;
                unit = lun.AllocationUnits;
                // Pools with no allocation unit are skipped rather than appended.
                if (String.IsNullOrEmpty(unit))
                {
                    continue;
                }
                rpc.ResourcePools = Append(rpc.ResourcePools, lun);
            }
        }

        /// <summary>
        /// Capacity-only form of the root complement, used while walking ancestors. Consumption,
        /// used and reserved are left as they are, and the same storage pools are appended, with
        /// capacity only.
        /// </summary>
        private static void ComplementRootResourcePoolCapacity(Model.ResourcePoolCompound rpc, int lunSizeRange, DaoSet dao)
        {
            Model.ResourceSummary rsCapacity = dao.Rpc.GetResourceSummary(rpc.Identifier, SummaryType.CapacityLimit);
            if (rsCapacity == null)
            {
                return;
            }

            foreach (Model.ResourcePool rp in rpc.ResourcePools)
            {
                // exclude StorageLimit
                rp.Excluded = true;
                rp.Capacity = GetCapacitySummaryValue(rsCapacity, rp.Type, rpc.ResourcePoolSetting);
            }

            // Storage pools depend on the server group's machines; without any, the root keeps
            // only its summary-based pools.
            ResourcePoolStorageSet storages = GetResourcePoolStorages(rpc, dao);
            if (storages == null)
            {
                return;
            }
            if (storages.Luns.Count <= 0 && storages.TaggedDatastores.Count <= 0)
            {
                return;
            }

            Model.ResourcePool ds;
            foreach (string tag in storages.TaggedDatastores.Keys)
            {
                ds = new Model.ResourcePool();
                ds.Type = ResourceType.StorageLimit;
                ds.Excluded = true;
                ds.AllocationCondition = tag;
                double capacity = 0;
                foreach (Model.DiskPartition lun in storages.TaggedDatastores[tag])
                {
                    capacity += (double)lun.Size * ((double)lun.DesiredMax / 100);
                }
                ds.Capacity = (long)capacity;
                rpc.ResourcePools = Append(rpc.ResourcePools, ds);
            }

            foreach (Model.ResourcePool lun in GetLunResourcePools(storages, lunSizeRange))
            {
                lun.Excluded = true;
                if (String.IsNullOrEmpty(lun.AllocationUnits))
                {
                    continue;
                }
                rpc.ResourcePools = Append(rpc.ResourcePools, lun);
            }
        }

        // to know reserved on server creation. not root
        public static void ComplementSubResourcePool(Model.ResourcePoolCompound rpc, Transaction session)
        {
            // The summary itself is discarded; the call is made for the figures
            // GetSubResourcePoolSummary writes back into rpc.ResourcePools.
            GetSubResourcePoolSummary(rpc, session);
        }

        // calc resource

        private static long GetCapacitySummaryValue(Model.ResourceSummary rs, ResourceType type, Model.ResourcePoolSetting rps)
        {
            // Maps a resource type to its capacity in the summary; types not listed give 0.
            switch (type)
            {
                case ResourceType.Vcpu:

                    // For every allocation type except Clock, vCPU capacity is cores times the
                    // allocation value; for example, 16 cores with value 4 give 64.
                    if (rps.Type != VcpuAllocationType.Clock)
                    {
                        return rs.CpuCores * rps.VcpuAllocationValue;
                    }
                    else
                    {
                        // With Clock, capacity is CpuSpec divided by the allocation value; a value
                        // of 0 returns 0 to avoid dividing by zero.
                        if (rps.VcpuAllocationValue == 0)
                        {
                            return 0;
                        }
                        return rs.CpuSpec / rps.VcpuAllocationValue;
                    }
                case ResourceType.ProcessorClockGhz: 
                    return rs.CpuSpec;
                case ResourceType.ComputerSystem:
                case ResourceType.VirtualMachine:
                    return rs.MachineNumber;
            }

            // Storage, disk and memory capacities; StorageLimit shares LogicalDisk's StorageSize
            // figure.
            switch (type)
            {
                case ResourceType.StorageCapacity:
                    return rs.MachineCapacity;
                case ResourceType.LogicalDisk:
                case ResourceType.StorageLimit:
                    return rs.StorageSize;
                case ResourceType.Memory:
                    return rs.MemorySpec;
            }

            return 0;
        }

        private static long GetSummaryValue(Model.ResourceSummary rs, ResourceType type)
        {
            switch (type)
            {
                // Vcpu and ProcessorClockGhz both read CpuQuantity; for the root, the clock figure
                // is replaced later from the vCPU pool.
                case ResourceType.Vcpu:
                    return rs.CpuQuantity;
                case ResourceType.ProcessorClockGhz: 
                    return rs.CpuQuantity;
                case ResourceType.ComputerSystem:
                case ResourceType.VirtualMachine:
                    return rs.MachineNumber;
            }

            switch (type)
            {
                case ResourceType.StorageCapacity:
                    return rs.MachineCapacity;
                case ResourceType.LogicalDisk:
                case ResourceType.StorageLimit:
                    return rs.StorageSize;
                case ResourceType.Memory:
                    return rs.MemoryQuantity;
            }

            return 0;
        }

        /// <summary>
        /// Sums, over each direct child, the capacity that child or its descendants claim for every
        /// name.
        /// </summary>
        private static ResourceSet GetResourcePoolReserved(Model.ResourcePoolCompound rpc, DaoSet dao)
        {
            ResourceSet rs = new ResourceSet();
            foreach (Model.ResourcePoolCompound child in dao.Rpc.Enumerate(rpc))
            {
                AddResourcePoolCapacity(child, null, rs, dao, 0);
            }
            return rs;
        }

        /// <summary>
        /// Returns the first pool of the type, or null when none matches.
        /// </summary>
        private static Model.ResourcePool GetResourcePool(Model.ResourcePoolCompound rpc, ResourceType type)
        {
            foreach (Model.ResourcePool rp in rpc.ResourcePools)
            {
                if (rp.Type == type)
                {
                    return rp;
                }
            }

            return null;
        }

        /// <summary>
        /// Zero under Ratio allocation; otherwise reserved vCPUs times the allocation value. For
        /// example, 10 vCPUs reserved with value 2 give 20.
        /// </summary>
        private static long GetProcessorReserved(Model.ResourcePool vcpu, Model.ResourcePoolSetting setting)
        {
            if (vcpu == null || setting == null)
            {
                return 0;
            }

            if (setting.Type == VcpuAllocationType.Ratio)
            {
                return 0; // programing specification -> total-reserved(by ratio)
            }

            return vcpu.Reserved * setting.VcpuAllocationValue;
        }

        private static long GetProcessorConsumed(Model.ResourcePool vcpu, Model.ResourcePoolSetting setting)
        {
            if (vcpu == null || setting == null)
            {
                return 0;
            }

            if (setting.Type == VcpuAllocationType.Ratio)
            {
                return 0;
            }

            return vcpu.CurrentlyConsumed * setting.VcpuAllocationValue;
        }

        /// <summary>
        /// Clamps at zero: capacity 100 with 30 reserved gives 70, while capacity 20 with 30
        /// reserved gives 0.
        /// </summary>
        private static long GetRemain(long capacity, long reserved)
        {
            if (capacity <= reserved)
            {
                return 0;
            }
            return capacity - reserved;
        }

        /// <summary>
        /// Refreshes consumed and used on the storage pools already present on a root compound,
        /// using the same storage discovery as the complement step. Other pool types are left
        /// unchanged.
        /// </summary>
        public static void ComplementRootResourcePoolStorageConsumed(Model.ResourcePoolCompound rpc, Transaction session)
        {
            DaoSet dao = new DaoSet(session);

            ResourcePoolStorageSet storages = GetResourcePoolStorages(rpc, dao);
            if (storages == null)
            {
                return;
            }

            ResourceSet rsConsumed = GetStorageConsumed(rpc, storages, dao);

            string tag;
            foreach (Model.ResourcePool rp in rpc.ResourcePools)
            {
                // Used is reset before summing, so repeated calls do not add up.
                if (rp.Type == ResourceType.StorageLimit)
                {
                    rp.Used = 0;
                    tag = rp.AllocationCondition;
                    if (String.IsNullOrEmpty(tag))
                    {
                        // A StorageLimit pool without a tag stands for all datastores: it takes
                        // the untagged datastore total and the Usage of every datastore found.
                        rp.CurrentlyConsumed = rsConsumed.GetDatastore();
                        foreach (Model.DiskPartition ds in storages.Datastores)
                        {
                            rp.Used += ds.Usage;
                        }
                    }
                    else
                    {
                        // A tag with no datastores in the storage set keeps used at 0.
                        rp.CurrentlyConsumed = rsConsumed.GetTaggedDatastore(tag);
                        List<Model.DiskPartition> taggedDatastores;
                        if (storages.TaggedDatastores.TryGetValue(tag, out taggedDatastores))
                        {
                            foreach (Model.DiskPartition ds in taggedDatastores)
                            {
                                rp.Used += ds.Usage;
                            }
                        }
                    }
                }
                else if (rp.Type == ResourceType.StorageLun)
                {
                    // no lun allocation between vm and rp
                    string unit = rp.AllocationUnits;
                    // Pools with no allocation unit are skipped and keep their previous figures.
                    if (String.IsNullOrEmpty(unit))
                    {
                        continue;
                    }
                    tag = rp.AllocationCondition;
                    // LUN figures are counts per tag and size bucket, and used is simply equal to
                    // consumed.
                    rp.CurrentlyConsumed = rsConsumed.GetLun(tag, unit);
                    rp.Used = rp.CurrentlyConsumed;
                }
            }
        }
        #endregion

        #region plan

        #region  storage
        /// <summary>
        /// Finds the storage behind a compound's tree: the root's owning server group, the machines
        /// of its server definitions, and their datastore and RDM partitions. Returns null when the
        /// root or the server group cannot be read.
        /// </summary>
        private static ResourcePoolStorageSet GetResourcePoolStorages(Model.ResourcePoolCompound rpc, DaoSet dao)
        {
            // A sub pool resolves its root through ReadTop, so all compounds of one tree see the
            // same storage.
            Model.ResourcePoolCompound rootrpc = rpc.ParentId == Guid.Empty ? rpc : dao.Rpc.ReadTop(rpc);
            if (rootrpc == null)
            {
                return null;
            }

            Model.ServerGroup sg = dao.SG.Read(rootrpc.OwnerId);
            if (sg == null)
            {
                return null;
            }

            HashSet<string> dsnames = new HashSet<string>();
            List<Model.Machine> vms = new List<Model.Machine>();
            // Server definitions without a machine are skipped, but the datastore names configured
            // for the others are collected before any partition is looked at.
            foreach (Model.ServerDefinition sd in dao.SD.Enumerate(sg))
            {
                if (sd.MachineId == Guid.Empty)
                {
                    continue;
                }
                Model.Machine vm = dao.Machine.Read(sd.MachineId);
                if (vm == null)
                {
                    continue;
                }
                vms.Add(vm);
                foreach (string dsname in dao.DS.EnumerateDatastoreNames(sd))
                {
                    dsnames.Add(dsname);
                }
            }

            ResourcePoolStorageSet storages = new ResourcePoolStorageSet();
            HashSet<Guid> dps = new HashSet<Guid>();
            // Partitions are gathered only from the machines collected above.
            foreach (Model.Machine vm in vms)
            {
                foreach (Model.DiskPartition dp in dao.DP.Enumerate(vm))
                {
                    // A partition shared by several machines is classified once.
                    if (dps.Contains(dp.Identifier))
                    {
                        continue;
                    }
                    // A datastore counts only if its name is configured on some server definition
                    // of the group; RDM partitions are taken whatever their name.
                    if (IsDatastore(dp) && dsnames.Contains(dp.Name))
                    {
                        storages.AddDatastore(dp, dao.Tag.Enumerate(dp.Identifier));
                    }
                    else if (IsRdm(dp))
                    {
                        storages.AddLun(dp, dao.Tag.Enumerate(dp.Identifier));
                    }
                    dps.Add(dp.Identifier);
                }
            }

            return storages;
        }

        #region method - could use hidden method?
        /// <summary>
        /// Measures storage consumption for the machines a compound consumes. Datastore-backed
        /// vdisks add their size, overall and per tag. RDM-backed vdisks add one LUN, but only
        /// below the root. At the root, every LUN in the set that is assigned or attached is
        /// counted instead.
        /// </summary>
        private static ResourceSet GetStorageConsumed(Model.ResourcePoolCompound rpc, ResourcePoolStorageSet storages, DaoSet dao)
        {
            ResourceSet consumed = new ResourceSet();

            // Holds the vdisks already counted as LUN consumers, so a vdisk yielded again is not
            // counted twice.
            HashSet<Guid> consumingVdisks = new HashSet<Guid>();
            // At the root, LUNs are counted from the storage set itself rather than through
            // vdisks.
            bool serverGroup = (rpc.ParentId == Guid.Empty);
            int lunSizeRange = GetLunSizeRange(dao);

            foreach (Model.DiskPartition vdisk in EnumerateConsumedVdisk(rpc, dao))
            {
                if (consumingVdisks.Contains(vdisk.Identifier))
                {
                    continue;
                }
                // Only the first child partition that belongs to the storage set is considered;
                // partitions outside the set are passed over.
                foreach (Model.DiskPartition lun in dao.DP.Enumerate(vdisk))
                {
                    if (!storages.Contains(lun))
                    {
                        continue;
                    }
                    // Untagged datastores stop after the overall figure; tagged ones also add the
                    // size under each tag.
                    if (IsDatastore(lun))
                    {
                        consumed.AddDatastore(vdisk.Size);
                        List<string> datastoreTags = storages.GetTags(lun);
                        if (datastoreTags == null || datastoreTags.Count <= 0)
                        {
                            break;
                        }
                        foreach (string tag in datastoreTags)
                        {
                            consumed.AddTaggedDatastore(tag, vdisk.Size);
                        }
                    }
                    else if (!serverGroup && IsRdm(lun))
                    {
                        // The LUN is counted in its size bucket and under its tags.
                        consumed.AddLun(lun, storages.GetTags(lun), lunSizeRange);
                        consumingVdisks.Add(vdisk.Identifier);
                    }
                    // Stops after the first matching partition, so a vdisk never counts twice.
                    break;
                }
            }

            // allocated luns are also consumed, even if no consumed vdisk.
            if (serverGroup)
            {
                // Assigned or attached LUNs count as consumed even when no consumed vdisk reaches
                // them.
                foreach (Model.DiskPartition lun in storages.Luns)
                {
                    if (IsLunConsumed(lun))
                    {
                        consumed.AddLun(lun, storages.GetTags(lun), lunSizeRange);
                    }
                }
            }

            return consumed;
        }

        /// <summary>
        /// Lazily yields the vdisks with positive size found in the VdiskGroup volumes of each
        /// machine the compound consumes; other volume types are skipped.
        /// </summary>
        private static IEnumerable<Model.DiskPartition> EnumerateConsumedVdisk(Model.ResourcePoolCompound rpc, DaoSet dao)
        {
            foreach (Model.Machine vm in dao.Machine.EnumerateConsumed(rpc))
            {
                foreach (Model.DiskVolume vdiskgroup in dao.DV.Enumerate(vm))
                {
                    if (vdiskgroup.Type != DiskVolumeType.VdiskGroup)
                    {
                        continue;
                    }
                    foreach (Model.DiskPartition vdisk in dao.DP.Enumerate(vdiskgroup))
                    {
                        if (vdisk.Size <= 0)
                        {
                            continue;
                        }
                        yield return vdisk;
                    }
                }
            }
        }

        /// <summary>
        /// Builds StorageLun pools: one group for the untagged LUN list, with a null condition,
        /// then one group for each tag's list, with the tag as condition.
        /// </summary>
        public static List<Model.ResourcePool> GetLunResourcePools(ResourcePoolStorageSet storages, int lunSizeRange)
        {
            List<Model.ResourcePool> list = new List<Model.ResourcePool>();

            list.AddRange(GetLunResourcePools(storages.Luns, null, lunSizeRange));

            foreach (KeyValuePair<string, List<Model.DiskPartition>> kvp in storages.TaggedLuns)
            {
                list.AddRange(GetLunResourcePools(kvp.Value, kvp.Key, lunSizeRange));
            }

            return list;
        }

        /// <summary>
        /// Groups LUNs by size bucket, one pool per bucket. Capacity counts the LUNs and consumed
        /// counts those assigned or attached. Example: buckets "20", "20", "50" with one "20"
        /// attached give pool "20" with capacity 2 and consumed 1, and pool "50" with capacity 1
        /// and consumed 0.
        /// </summary>
        private static ICollection<Model.ResourcePool> GetLunResourcePools(List<Model.DiskPartition> luns, string tag, int range)
        {
            Dictionary<string, Model.ResourcePool> pools = new Dictionary<string, Model.ResourcePool>();
            string unit;
            Model.ResourcePool pool;
            foreach (Model.DiskPartition lun in luns)
            {
                unit = GetAllocationUnit(lun, range);
                if (!pools.TryGetValue(unit, out pool))
                {
                    pool = new Model.ResourcePool();
                    pool.Type = ResourceType.StorageLun;
                    pool.AllocationUnits = unit;
                    pool.AllocationCondition = tag;
                    pool.Capacity = 0;
                    pool.Reserved = 0;
                    pool.CurrentlyConsumed = 0;
                    pool.Used = 0;
                    pools[unit] = pool;
                }
                // Capacity is a LUN count here, not a size.
                pool.Capacity += 1;
                if (IsLunConsumed(lun))
                {
                    pool.CurrentlyConsumed += 1;
                    pool.Used = pool.CurrentlyConsumed;
                }
            }
            return pools.Values;
        }
        #endregion
        #endregion
        #endregion

        #region allocation

        // to know reserved on server creation. not root
        public static void CheckResourcePoolLimit(Model.ResourcePoolCompound rpc, Model.Machine machine)
        {
            // Only virtual machines are checked; any other machine type returns without a check.
            if (!IsVM(machine))
            {
                return;
            }

            // GetSubRpSummary also get root, but we check only sub here.

            ResourcePoolSummary summary;
            ResourceSet rsVM;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The compound is read again from the store, so the check works on current figures
                // rather than the caller's object.
                Dao.ResourcePoolCompound dao = session.GetDao<Dao.ResourcePoolCompound>();
                Model.ResourcePoolCompound targetrpc = dao.Read(rpc.Identifier);
                // Missing or root compounds are not checked; only sub pools are limited here.
                if (targetrpc == null || targetrpc.ParentId == Guid.Empty)
                {
                    return;
                }
                summary = GetResourcePoolSummary(targetrpc, session);
                rsVM = GetResource(machine, session);
            }

            // The transaction is already closed here; the comparison uses only the name-to-value
            // maps taken from the summary and the machine.
            var capacity = summary.AdjustedCapacity.GetNameAndValues();
            var consumed = summary.AdjustedMergedConsumed.GetNameAndValues();
            var vmconsuming = rsVM.GetNameAndValues();
            List<string> notavail = new List<string>();
            // The machine's set only picks which names to test; its amounts are not added, so a
            // name fails when the adjusted merged consumption alone already exceeds the adjusted
            // capacity.
            foreach (var consume in consumed)
            {
                // target
                if (!vmconsuming.ContainsKey(consume.Key))
                {
                    continue;
                }
                // not consumebale
                if (consume.Value <= 0)
                {
                    continue;
                }

                long cap;
                // A name with no capacity entry is treated as capacity 0, so any positive
                // consumption of it fails.
                if (!capacity.TryGetValue(consume.Key, out cap))
                {
                    cap = 0;
                }

                // Example: adjusted capacity 48 against merged consumption 50 fails, while 50
                // against 50 passes.
                if (cap < consume.Value)
                {
                    notavail.Add(consume.Key);
                }
            }
            if (notavail.Count > 0)
            {
                // All failing names are logged and then reported together, joined by commas, in
                // one OperationException.
                Logger.Error("rp over : name={0}, acapacity={1}, mconsumed={2}, vm={3}", summary.Name, summary.AdjustedCapacity, summary.MergedConsumed, rsVM);
                throw new OperationException(string.Format(Resource.ResourcePool_NotEnoughResources, rpc.Name, string.Join(",", notavail)));
            }
        }
        #endregion

        #region utility

        /// <summary>
        /// Flag test: true only when every bit of MachineType.Virtual is set; the three partition
        /// tests below work the same way.
        /// </summary>
        private static bool IsVM(Model.Machine machine)
        {
            return ((machine.Type & MachineType.Virtual) == MachineType.Virtual);
        }

        private static bool IsDatastore(Model.DiskPartition dp)
        {
            return ((dp.Type & DiskPartitionType.Datastore) == DiskPartitionType.Datastore);
        }

        private static bool IsRdm(Model.DiskPartition dp)
        {
            return ((dp.Type & DiskPartitionType.Rdm) == DiskPartitionType.Rdm);
        }

        private static bool IsRaw(Model.DiskPartition dp)
        {
            return ((dp.Type & DiskPartitionType.Raw) == DiskPartitionType.Raw);
        }

        /// <summary>
        /// Only AssignedToVm and Attached count as consumed; any other status leaves the LUN free.
        /// </summary>
        private static bool IsLunConsumed(Model.DiskPartition lun)
        {
            return lun.LunStatus == LunStatus.AssignedToVm || lun.LunStatus == LunStatus.Attached;
        }

        /// <summary>
        /// Reads the "LunSizeRange" parameter. Falls back to 10 when it is missing or does not
        /// parse; any parsed value, including 0 or a negative one, is returned as is.
        /// </summary>
        private static int GetLunSizeRange(DaoSet dao)
        {
            Model.GeneralParameter gp = dao.GP.Read("LunSizeRange");
            int defaultRange = 10;
            if (gp != null)
            {
                int range;
                if (!int.TryParse(gp.Value, out range))
                {
                    return defaultRange;
                }
                return range;
            }
            return defaultRange;
        }

        public static string GetAllocationUnit(Model.DiskPartition dp, int range)
        {
            // Integer division truncates to a multiple of range, after dividing the size by 1024.
            // Example: size 25600 with range 10 gives 25600/1024=25, 25/10=2, 2*10=20, so "20".
            // range must be non-zero.
            return (((dp.Size / 1024 / range) * range).ToString());
        }
        #endregion

        #region dao set
        /// <summary>
        /// Shares one transaction among the helpers and creates each DAO on first use, so a long
        /// calculation asks the session for each type only once.
        /// </summary>
        private class DaoSet
        {
            #region fields
            private Transaction session;
            private Dao.ResourcePoolCompound rpc;
            private Dao.Machine machine;
            private Dao.Parts parts;
            private Dao.DiskVolume dv;
            private Dao.DiskPartition dp;
            private Dao.ServerGroup sg;
            private Dao.ServerDefinition sd;
            private Dao.DatastoreSetting ds;
            private Dao.GeneralParameter gp;
            private Dao.Tag tag;
            #endregion

            #region properties
            public Dao.ResourcePoolCompound Rpc
            {
                get
                {
                    return GetDao<Dao.ResourcePoolCompound>(ref rpc);
                }
            }

            public Dao.Machine Machine
            {
                get
                {
                    return GetDao<Dao.Machine>(ref machine);
                }
            }


            public Dao.Parts Parts
            {
                get
                {
                    return GetDao<Dao.Parts>(ref parts);
                }
            }

            public Dao.DiskVolume DV
            {
                get
                {
                    return GetDao<Dao.DiskVolume>(ref dv);
                }
            }

            public Dao.DiskPartition DP
            {
                get
                {
                    return GetDao<Dao.DiskPartition>(ref dp);
                }
            }

            public Dao.ServerGroup SG
            {
                get
                {
                    return GetDao<Dao.ServerGroup>(ref sg);
                }
            }

            public Dao.ServerDefinition SD
            {
                get
                {
                    return GetDao<Dao.ServerDefinition>(ref sd);
                }
            }

            public Dao.DatastoreSetting DS
            {
                get
                {
                    return GetDao<Dao.DatastoreSetting>(ref ds);
                }
            }

            public Dao.GeneralParameter GP
            {
                get
                {
                    return GetDao<Dao.GeneralParameter>(ref gp);
                }
            }

            public Dao.Tag Tag
            {
                get
                {
                    return GetDao<Dao.Tag>(ref tag);
                }
            }
            #endregion

            #region constructor
            public DaoSet(Transaction session)
            {
                this.session = session;
            }
            #endregion

            #region util
            /// <summary>
            /// The ref field keeps the created DAO; a null cache triggers session.GetDao, and a
            /// non-null one is returned from then on.
            /// </summary>
            private TDao GetDao<TDao>(ref TDao cache)
            {
                if (cache != null)
                {
                    return cache;
                }
                cache = session.GetDao<TDao>();
                return cache;
            }
            #endregion
        }
        #endregion
    }
}
