/*
 * Converts a resource pool compound into the v20110902 response. Group assignments for the root
 * and every sub pool are fetched in one GetAssignedGroups call, and that dictionary is shared
 * through the recursive conversion. Each pool lists its latest resource pools of a named type plus
 * its LUN summaries as Resource entries, with the unused amount clamped at zero. Sub pools are
 * converted one level deep, since the recursion passes no subs and false.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.WebConnector.Logics.Impl.v20110902
{
    using Resource = ZenvoNor.WebConnector.Models.Responses.v20110902.Resource;
    using Resources = ZenvoNor.WebConnector.Models.Responses.v20110902.Resources;

    internal partial class ResourcePoolLogic : LogicBase, ILogic
    {
        public virtual T CreateResourcePoolCompoundFromCmdbModel<T>(
            Model.ResourcePoolCompound root,
            IEnumerable<Model.ResourcePoolCompound> subs,
            bool includeResourcePool)
            where T : Models.Responses.v20110902.ResourcePoolCompound, new()
        {
            // Delegates with sub pools included.
            return this.ConvertResourcePoolCompound<T>(
                root, subs, true);
        }

        public T ConvertResourcePoolCompound<T>(
            ZenvoNor.Model.ResourcePoolCompound c,
            IEnumerable<ZenvoNor.Model.ResourcePoolCompound> subs,
            bool includeResourcePool)
            where T : ZenvoNor.WebConnector.Models.Responses.v20110902.ResourcePoolCompound, new()
        {
            var resourcePoolLogic = this.LogicFactory.Get<IResourcePoolLogic>();

            // The root id comes first and the sub ids follow, so one call covers every pool this
            // conversion will need.
            var ids = new List<Guid>();
            ids.Add(c.Identifier);
            if (subs != null)
            {
                ids.AddRange(subs.Select(e => e.Identifier));
            }

            var assignedGroups = resourcePoolLogic.GetAssignedGroups(ids);
            return this.ConvertResourcePoolCompound<T>(
                c, subs, includeResourcePool, assignedGroups);
        }

        /// <summary>
        /// The pool as the API shows it: name, type, assigned groups, over-commit, its resources
        /// (and LUNs), and its sub pools when includeResourcePool.
        /// </summary>
        internal virtual T ConvertResourcePoolCompound<T>(
            ZenvoNor.Model.ResourcePoolCompound c,
            IEnumerable<ZenvoNor.Model.ResourcePoolCompound> subs,
            bool includeResourcePool,
            Dictionary<Guid, Models.Base.StringCollection> assignedGroups)
            where T : ZenvoNor.WebConnector.Models.Responses.v20110902.ResourcePoolCompound, new()
        {
            var resourcePoolLogic = this.LogicFactory.Get<IResourcePoolLogic>();
            var r = new T();
            r.Name = c.Name;
            r.Type = c.ResourcePoolType.ToString();
            r.OverCommit = c.OverCommit;
            Models.Base.StringCollection groups;
            // A pool with no assigned groups gets an empty collection rather than null.
            r.Groups = assignedGroups.TryGetValue(c.Identifier, out groups) ? groups : new Models.Base.StringCollection();
            r.Resources = new Resources();
            // Types that GetResourceName maps to null are filtered out, and the name is computed
            // again when each pool is converted.
            foreach (var pool in resourcePoolLogic.GetLatestResourcePools(c).Where(e => this.GetResourceName(e.Type) != null))
            {
                r.Resources.Add(this.ConvertResourcePool(this.GetResourceName(pool.Type), pool));
            }
            foreach (var lun in resourcePoolLogic.GetLunSummary(c))
            {
                r.Resources.Add(this.ConvertLunSummary(lun));
            }
            if (includeResourcePool && subs != null)
            {
                r.SubResourcePools = new ResourcePoolCompounds();
                foreach (var sub in subs)
                {
                    // Each sub is converted with no subs and false, so it lists none of its own;
                    // the same assignedGroups dictionary supplies its groups.
                    r.SubResourcePools.Add(this.ConvertResourcePoolCompound<T>(sub, null, false, assignedGroups));
                }
            }
            return r;
        }

        internal Resource ConvertResourcePool(string name, Model.ResourcePool src)
        {
            var item = new Resource();
            item.Name = name;
            item.Unit = this.GetResourceUnit(src.Type);
            item.Capacity = src.Capacity;
            item.Reserved = src.Reserved;
            item.Consumed = src.CurrentlyConsumed;
            item.ActuallyUsed = src.Used;
            // Clamped at zero: capacity 100 with 120 consumed gives 0 instead of -20.
            item.Unused = Math.Max(0, src.Capacity - src.CurrentlyConsumed);
            return item;
        }

        internal Resource ConvertLunSummary(Model.LunSummary src)
        {
            var item = new Resource();
            item.Name = "LUN";
            // The unit carries the LUN size, e.g. a size of 10 gives "10GB".
            item.Unit = string.Format("{0:D}GB", src.LunSize);
            item.Capacity = src.Capacity;
            item.Reserved = src.Reserved;
            item.Consumed = src.CurrentlyConsumed;
            item.ActuallyUsed = src.Used;
            item.Unused = Math.Max(0, src.Capacity - src.CurrentlyConsumed);
            return item;            
        }
        
        /// <summary>
        /// vCPU and VM have a name here but no unit in GetResourceUnit, so their Unit is null.
        /// </summary>
        internal string GetResourceName(ResourceType resourceType)
        {
            switch (resourceType) {
            case ResourceType.Processor:    return "CPU";
            case ResourceType.Vcpu:         return "vCPU";
            case ResourceType.Memory:       return "Memory";
            case ResourceType.LogicalDisk:  return "Storage";
            case ResourceType.ComputerSystem : return "VM";
            default:                        return null;
            }
        }

        internal string GetResourceUnit(ResourceType resourceType)
        {
            switch (resourceType)
            {
            case ResourceType.Processor:    return "MHz";
            case ResourceType.Memory:       return "MB";
            case ResourceType.LogicalDisk:  return "MB";
            default:                        return null;
            }
        }
    }
}
