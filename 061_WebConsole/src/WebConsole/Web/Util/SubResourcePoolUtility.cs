/*
 * Builds the sub resource pool tables and the client data behind them, then turns the posted form
 * back into resource pools. For a new sub pool, CreateResourceTable reads a group's resource pool
 * and makes one row each for VM count, vCPU and memory, plus a single datastore row. For an edit,
 * CreateResourceTableForEditSubResourcePool reads the parent's maximum allocatable pools for the
 * option lists and the sub pool's own pools for the rows. Both fill a caller-supplied Hashtable
 * with datastore tags, LUN sizes and tags, and store the sorted datastore list in the session. On
 * post, SetResourcePoolCompound rebuilds the pool array from request fields, and the datastore
 * step reads that session list back, so a table must be built in the same session before posting.
 * SubResourcePoolResourceTableModel renders the rows and numbers its input and delete controls
 * with counters that the post handlers depend on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using ZenvoNor;
using ZenvoNor.Model;
using Resources;
using WebConsole.Business;
using WebConsole.Serialize;

namespace WebConsole.Web.Util
{
    /// <summary>
    ///  SubResourcePool util.
    /// </summary>
    public static class SubResourcePoolUtility
    {
        #region resourceTable
        /// <summary>
        /// Define global variable
        /// </summary>
        private static List<DataStorageTag> allDatastoreInfo
        {
            // Returns a new empty list when the session has no entry. That list is not written
            // back to the session, so anything added to it is lost.
            get
            {
                List<DataStorageTag> value = HttpContext.Current.Session["SubResourcePoolUtility.allDatastoreInfo"] as List<DataStorageTag>;
                return value ?? new List<DataStorageTag>();
            }
            set
            {
                // Stores the list reference itself, so later changes the caller makes to the same
                // list are visible here until the property is assigned again.
                HttpContext.Current.Session["SubResourcePoolUtility.allDatastoreInfo"] = value;
            }
        }
        /// <summary>
        /// create subResourcePool model
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="datastoreTag"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static TALTANORTableView CreateResourceTable(Guid groupId, List<DataStorageTag> datastoreTag, Hashtable data)
        {
            // The caller's list goes into the session and is also the list the LogicalDisk branch
            // below appends to. It must not be null.
            allDatastoreInfo = datastoreTag;
            IGroupManager mgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

            // The loop below keeps only the last key in the dictionary's enumeration order. Any
            // ServerGroup values are ignored here.
            Dictionary<ResourcePoolCompound, ServerGroup> dic = mgr.GetResourcePool(groupId);
            ResourcePoolCompound compound = null;

            foreach (var key in dic.Keys)
            {
                compound = key;
            }
            // Sort
            Array.Sort(compound.ResourcePools, new ResourceTypeCompareNew());
            // Memory, VM count and vCPU rows are added here in the order the sort above gives. The
            // datastore row follows them once the loop is done.
            List<ResourceCapacity> list = new List<ResourceCapacity>();

            // Maps each LUN size to every tag seen with that size. Duplicate tags are kept, and a
            // null condition is stored as "". For example, pools (10,"gold"), (10,null) and
            // (20,null) give {10:["gold",""], 20:[""]}.
            Dictionary<long, List<String>> lunSizeAndTag = new Dictionary<long, List<string>>();
            // The list for all lun property.
            List<LunInfo> lunList1 = new List<LunInfo>();
            // The list for all lun size.
            List<String> tmpLsize = new List<string>();

            // Each pool type is handled in its own way. Memory, ComputerSystem and Vcpu become
            // rows now. LogicalDisk and StorageVolume are only gathered here and turned into table
            // data after the loop.
            foreach (ResourcePool pool in compound.ResourcePools)
            {
                ResourceCapacity occpucy = new ResourceCapacity();
                switch (pool.Type)
                {
                    // Processor pools produce no row and no data.
                    case ResourceType.Processor:
                        break;
                    case ResourceType.Memory:
                        occpucy.type = Messages.Text_Memory;
                        occpucy.units = Messages.Text_Unit_MB;
                        occpucy.id = pool.Identifier;
                        occpucy.resourceType = ResourceType.Memory;
                        // A new sub pool has nothing allocated yet. Capacity 0 makes column 1
                        // render an empty input rather than "0".
                        occpucy.Capacity = 0;
                        occpucy.MaxValue = pool.MaxConsumableResource.ToString();
                        list.Add(occpucy);
                        break;
                    case ResourceType.ComputerSystem:
                        occpucy.resourceType = ResourceType.ComputerSystem;
                        occpucy.type = Messages.Text_VMNumber;
                        occpucy.id = pool.Identifier;
                        occpucy.Capacity = 0;
                        occpucy.MaxValue = pool.MaxConsumableResource.ToString();
                        list.Add(occpucy);
                        break;
                    // Each LogicalDisk pool becomes a tag entry with its maximum held both in GB
                    // (for display) and in MB (for the exact lookup made when the form is posted).
                    case ResourceType.LogicalDisk:
                        DataStorageTag tag = new DataStorageTag();
                        tag.MaxValue = TALTANORUtility.ChangeUnitMBToGB(pool.MaxConsumableResource);
                        tag.MaxMBValue = pool.MaxConsumableResource;
                        if (!string.IsNullOrEmpty(pool.AllocationCondition))
                        {
                            tag.Tag = pool.AllocationCondition;
                        }
                        else
                        {
                            // An empty tag marks the untagged datastore. Both sort helpers put it
                            // ahead of tagged entries.
                            tag.Tag = "";
                        }
                        datastoreTag.Add(tag);
                        break;
                    case ResourceType.StorageVolume:
                        LunInfo lun = new LunInfo();
                        // AllocationUnits must hold an integer size string, because long.Parse
                        // throws on anything else.
                        lun.LunSize = long.Parse(pool.AllocationUnits);
                        lun.MaxValue = pool.MaxConsumableResource;
                        if (!string.IsNullOrEmpty(pool.AllocationCondition))
                        {
                            lun.LunTag = pool.AllocationCondition;
                        }
                        else
                        {
                            lun.LunTag = "";
                        }
                        lunList1.Add(lun);

                        string allocationCondition = "";
                        // Groups tags under their size so the size combobox can later offer only
                        // that size's tags.
                        if (!lunSizeAndTag.Keys.Contains(lun.LunSize))
                        {
                            List<String> temp = new List<string>();
                            if (pool.AllocationCondition != null)
                            {
                                allocationCondition = pool.AllocationCondition;
                            }
                            temp.Add(allocationCondition);
                            lunSizeAndTag.Add(lun.LunSize, temp);
                        }
                        else
                        {
                            if (pool.AllocationCondition != null)
                            {
                                allocationCondition = pool.AllocationCondition;
                            }
                            lunSizeAndTag[lun.LunSize].Add(allocationCondition);
                        }
                        break;
                    case ResourceType.Vcpu:
                        occpucy.type = Messages.Text_VCPUCount;
                        occpucy.id = pool.Identifier;
                        occpucy.resourceType = ResourceType.Vcpu;
                        occpucy.Capacity = 0;
                        occpucy.MaxValue = pool.MaxConsumableResource.ToString();
                        list.Add(occpucy);
                        break;
                }
            }
            // Only one datastore row is shown for a new pool. Its tag combobox lists every tag, so
            // the first sorted entry sets the initial maximum and selection.
            List<DataStorageTag> alldataTag = new List<DataStorageTag>();
            // the list for all datastore tags.
            if (datastoreTag.Count > 0)
            {
                // Untagged entries come first, so an untagged datastore, if any, supplies the
                // row's initial values.
                alldataTag = SortDatastoreTag(datastoreTag.ToArray());
                ResourceCapacity occpucy = new ResourceCapacity();
                // The row gets a fresh id because no existing pool stands behind it.
                occpucy.id = Guid.NewGuid();
                occpucy.type = Messages.Text_SubResourcePool_Datastore;
                occpucy.units = Messages.Text_Unit_GB;
                occpucy.resourceType = ResourceType.LogicalDisk;
                occpucy.Capacity = 0;
                occpucy.MaxValue = alldataTag[0].MaxValue;
                occpucy.selectedTag = alldataTag[0].Tag;

                list.Add(occpucy);
            }

            List<LunInfo> alllunlist = new List<LunInfo>();
            // all lun list, contain all properties.
            if (lunSizeAndTag.Count > 0)
            {
                // Rebuilds the dictionary in ascending size order. This order drives both the
                // "lunallsize" array and the size combobox items.
                lunSizeAndTag = lunSizeAndTag.OrderBy(o => o.Key).ToDictionary(o => o.Key, p => p.Value);
                foreach (long lSize in lunSizeAndTag.Keys)
                {
                    tmpLsize.Add(lSize.ToString());
                    // Inside each size, untagged comes first, then the other tags sorted, and one
                    // LunInfo is made per entry.
                    List<string> tagList = SortLunTag(lunSizeAndTag[lSize].ToArray());

                    for (int i = 0; i < tagList.Count; i++)
                    {
                        LunInfo lun = new LunInfo();
                        lun.LunSize = lSize;
                        lun.LunTag = tagList[i];
                        alllunlist.Add(lun);
                    }
                }

                // Copies each maximum from the collected pools onto the matching size and tag
                // pair. When the same pair occurs twice, the later pool's value wins. Example:
                // (10,"gold") max 5 followed by (10,"gold") max 8 leaves 8.
                for (int i = 0; i < alllunlist.Count; i++)
                {
                    for (int j = 0; j < lunList1.Count; j++)
                    {
                        if (alllunlist[i].LunSize == lunList1[j].LunSize && alllunlist[i].LunTag == lunList1[j].LunTag)
                        {
                            alllunlist[i].MaxValue = lunList1[j].MaxValue;
                        }
                    }
                }
            }

            // Tag names in the same order as the "datastoragetagmaxvalue" array, so an index into
            // one matches the other.
            List<string> datastoragetags = new List<string>();
            if (alldataTag.Count > 0)
            {
                for (int i = 0; i < alldataTag.Count; i++)
                {
                    datastoragetags.Add(alldataTag[i].Tag);
                }
            }

            // Hashtable.Add throws if a key already exists, so the caller's table must not already
            // hold any of these four keys.
            data.Add("datastoragealltag", datastoragetags.ToArray());
            data.Add("datastoragetagmaxvalue", alldataTag.ToArray());
            data.Add("alllunlist", alllunlist);
            data.Add("lunallsize", tmpLsize.ToArray());
            // This value is kept in the user's session;
            // GetDataStoreInfoForSubResourcePool reads it back on post to find each tag's MB
            // maximum, so the last table built in this session decides what is found there.
            allDatastoreInfo = alldataTag;

            // The four columns match cases 0 to 3 in ConvertToCell. The sorted datastore list and
            // the size-to-tags map feed its comboboxes.
            SubResourcePoolResourceTableModel model = new SubResourcePoolResourceTableModel(4, alldataTag, lunSizeAndTag);
            // Each row gets an id "lunlistfordivide_N" by position, the same string column 3
            // builds for its delete link.
            model.SetObjects(list.ToArray(), GetSubResourcePoolTypeRowId(list.ToArray()));
            TALTANORTableView taltanorTable = new TALTANORTableView();
            taltanorTable.tableModel = model;

            return taltanorTable;
        }

        /// <summary>
        /// 对datastore进行组合
        /// </summary>
        /// <param name="tagList"></param>
        /// <returns></returns>
        public static List<DataStorageTag> SortDatastoreTag(DataStorageTag[] tagList)
        {
            // Splits entries into untagged (Tag exactly "") and tagged. Untagged keep their input
            // order at the front, and tagged follow in DatastoreTagAsc order.
            List<DataStorageTag> list = new List<DataStorageTag>();
            List<DataStorageTag> list1 = new List<DataStorageTag>();
            //插入默认空值
            for (int i = 0; i < tagList.Length; i++)
            {
                // This is an exact comparison with "", so a null Tag falls into the tagged group
                // and goes through the comparer.
                if (tagList[i].Tag == "")
                {
                    list.Add(tagList[i]);
                }
                else
                {
                    list1.Add(tagList[i]);
                }
            }

            DataStorageTag[] datastoragetagList = list1.ToArray();
            Array.Sort(datastoragetagList, new DatastoreTagAsc());
            for (int i = 0; i < datastoragetagList.Length; i++)
            {
                list.Add(datastoragetagList[i]);
            }
            return list;
        }

        /// <summary>
        /// One id per row, in row order. For three rows the ids are "lunlistfordivide_0",
        /// "lunlistfordivide_1" and "lunlistfordivide_2".
        /// </summary>
        public static string[] GetSubResourcePoolTypeRowId(ResourceCapacity[] resourcePool)
        {
            string[] lunids = new string[resourcePool.Length];
            for (int i = 0; i < resourcePool.Length; i++)
            {
                lunids[i] = "lunlistfordivide_" + i;
            }
            return lunids;
        }
        #endregion
        #region resource_edit_table
        /// <summary>
        /// To create subResourcePool edit table.
        /// </summary>
        /// <param name="subResourcePoolId"></param>
        /// <param name="serializerData"></param>
        /// <returns></returns>
        public static TALTANORTableView CreateResourceTableForEditSubResourcePool(Guid subResourcePoolId, Hashtable serializerData, List<DataStorageTag> allDatastore)
        {
            // As in CreateResourceTable, the caller's list goes into the session and is then
            // appended to by the loop below.
            allDatastoreInfo = allDatastore;
            IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

            // Asks for the maximum the parent can allot to this sub pool. Those pools supply the
            // option lists and maxima, not the rows shown.
            Dictionary<ResourcePoolCompound, ServerGroup> daddydic = groupManager.GetResourcePoolMaxAllocatable(subResourcePoolId);
            // To get subResourcePoolCompound
            ResourcePoolCompound daddycompound = null;

            // Keeps the last key in enumeration order.
            foreach (var key in daddydic.Keys)
            {
                daddycompound = key;
            }
            //All Lun list for daddyPool
            List<LunInfo> maxalllunlist = new List<LunInfo>();
            // lun size list.
            List<String> alllunsize = new List<string>();

            // Maps each LUN size to its tags, built the same way as lunSizeAndTag in
            // CreateResourceTable.
            Dictionary<long, List<String>> maxlunSizeAndTag = new Dictionary<long, List<string>>();
            foreach (ResourcePool pool in daddycompound.ResourcePools)
            {
                switch (pool.Type)
                {
                    case ResourceType.LogicalDisk:
                        DataStorageTag tag = new DataStorageTag();
                        tag.MaxValue = TALTANORUtility.ChangeUnitMBToGB(pool.MaxConsumableResource);
                        tag.MaxMBValue = pool.MaxConsumableResource;
                        if (!string.IsNullOrEmpty(pool.AllocationCondition))
                        {
                            tag.Tag = pool.AllocationCondition;
                        }
                        else
                        {
                            tag.Tag = "";
                        }
                        // Parent datastore maxima are added to the caller's list, which is also
                        // the list held in the session at this point.
                        allDatastore.Add(tag);
                        break;
                    case ResourceType.StorageVolume:
                        LunInfo maxlun = new LunInfo();
                        maxlun.LunSize = long.Parse(pool.AllocationUnits);
                        maxlun.MaxValue = pool.MaxConsumableResource;
                        if (!string.IsNullOrEmpty(pool.AllocationCondition))
                        {
                            maxlun.LunTag = pool.AllocationCondition;
                        }
                        else
                        {
                            maxlun.LunTag = "";
                        }
                        maxalllunlist.Add(maxlun);

                        string allocationCondition = "";
                        if (!maxlunSizeAndTag.Keys.Contains(maxlun.LunSize))
                        {
                            List<string> temp = new List<string>();
                            if (pool.AllocationCondition != null)
                            {
                                allocationCondition = pool.AllocationCondition;
                            }
                            temp.Add(allocationCondition);
                            maxlunSizeAndTag.Add(maxlun.LunSize, temp);
                        }
                        else
                        {
                            if (pool.AllocationCondition != null)
                            {
                                allocationCondition = pool.AllocationCondition;
                            }
                            maxlunSizeAndTag[maxlun.LunSize].Add(allocationCondition);
                        }
                        break;
                }
            }
            List<LunInfo> alllunlist = new List<LunInfo>();
            // 对lun size 进行排序。
            if (maxlunSizeAndTag.Count > 0)
            {
                // Sorts sizes ascending. The same map later feeds the model's size comboboxes.
                maxlunSizeAndTag = maxlunSizeAndTag.OrderBy(o => o.Key).ToDictionary(o => o.Key, p => p.Value);
                foreach (long lSize in maxlunSizeAndTag.Keys)
                {
                    alllunsize.Add(lSize.ToString());
                    List<string> tagList = SortLunTag(maxlunSizeAndTag[lSize].ToArray());

                    for (int i = 0; i < tagList.Count; i++)
                    {
                        LunInfo maxlun = new LunInfo();
                        maxlun.LunSize = lSize;
                        maxlun.LunTag = tagList[i];
                        alllunlist.Add(maxlun);
                    }
                }

                // The later matching pool wins when a size and tag pair repeats.
                for (int i = 0; i < alllunlist.Count; i++)
                {
                    for (int j = 0; j < maxalllunlist.Count; j++)
                    {
                        if (alllunlist[i].LunSize == maxalllunlist[j].LunSize && alllunlist[i].LunTag == maxalllunlist[j].LunTag)
                        {
                            alllunlist[i].MaxValue = maxalllunlist[j].MaxValue;
                        }
                    }
                }
            }

            // Unlike CreateResourceTable, this sorts even when the list is empty and gives an
            // empty result in that case.
            List<DataStorageTag> alldataTag = SortDatastoreTag(allDatastore.ToArray());
            List<string> datastoragetags = new List<string>();
            if (alldataTag.Count > 0)
            {
                for (int i = 0; i < alldataTag.Count; i++)
                {
                    datastoragetags.Add(alldataTag[i].Tag);
                }
            }

            serializerData.Add("datastoragealltag", datastoragetags.ToArray());
            serializerData.Add("datastoragetagmaxvalue", alldataTag.ToArray());
            serializerData.Add("alllunlist", alllunlist);
            // Here "lunallsize" is stored as a List<string>, while CreateResourceTable stores a
            // string array under the same key.
            serializerData.Add("lunallsize", alllunsize);

            allDatastoreInfo = alldataTag;

            #region Deal with resource pool compound.
            // Looks for the entry whose compound id equals the sub pool id. Index 0 holds the
            // compound and index 1 holds its server group, which may be null.
            var poolcomanddaddythis = groupManager.GetSubResourcePool(subResourcePoolId);
            var poolcompond = new object[2];
            foreach (var key in poolcomanddaddythis)
            {
                if (subResourcePoolId.Equals(key.Key.Identifier))
                {
                    poolcompond[0] = key.Key;
                    poolcompond[1] = null;
                    // The server group id goes out only when the sub pool has one. Hashtable.Add
                    // would throw if a second matching entry tried to add it again.
                    if (key.Value != null)
                    {
                        string id = TALTANORUtility.GuidToString(key.Value.Identifier);
                        serializerData.Add("seletecServerGroup", id);
                        poolcompond[1] = key.Value;
                    }
                }
            }
            // A matching entry must exist. Otherwise this cast yields null and the sort below
            // throws.
            ResourcePoolCompound poolComand = (ResourcePoolCompound)poolcompond[0];
            // Sort
            Array.Sort(poolComand.ResourcePools, new ResourceTypeCompareNew());
            // resource property list.
            List<ResourceCapacity> poolpro = changeDataToResourceCapacityForEdit(poolComand.ResourcePools);
            // SubResourcePool Table.
            SubResourcePoolResourceTableModel model = new SubResourcePoolResourceTableModel(4, alldataTag, maxlunSizeAndTag);
            // Rows come from the sub pool's own pools, so existing capacities appear in the
            // inputs. SetSubResourcePoolBasicInfo then adds the name, type, description and
            // overcommit keys.
            model.SetObjects(poolpro.ToArray(), GetSubResourcePoolTypeRowId(poolpro.ToArray()));
            var ssctable = new TALTANORTableView();
            ssctable.tableModel = model;

            //To set baseinfo.
            SetSubResourcePoolBasicInfo(poolComand, serializerData);
            return ssctable;
            #endregion
        }

        /// <summary>
        /// Turns the sub pool's pools into rows in a fixed order: the non-storage rows in array
        /// order, then datastore rows with untagged first, then LUN rows by ascending size with
        /// untagged first within each size.
        /// </summary>
        private static List<ResourceCapacity> changeDataToResourceCapacityForEdit(ResourcePool[] ResourcePools)
        {
            List<ResourceCapacity> list = new List<ResourceCapacity>();
            List<ResourceCapacity> tag = new List<ResourceCapacity>();
            //The lun list from all Lun lists.
            Dictionary<long, List<ResourceCapacity>> lunSizeAndTag = new Dictionary<long, List<ResourceCapacity>>();

            foreach (ResourcePool pool in ResourcePools)
            {
                ResourceCapacity occpucy = new ResourceCapacity();
                switch (pool.Type)
                {
                    case ResourceType.Processor:
                        break;
                    case ResourceType.Memory:
                        occpucy.type = Messages.Text_Memory;
                        occpucy.units = Messages.Text_Unit_MB;
                        occpucy.id = pool.Identifier;
                        occpucy.resourceType = ResourceType.Memory;
                        // Edit rows carry the current allocation, so column 1 shows it unless it
                        // is 0.
                        occpucy.Capacity = pool.Capacity;
                        occpucy.MaxValue = pool.MaxConsumableResource.ToString();
                        list.Add(occpucy);
                        break;
                    case ResourceType.ComputerSystem:
                        occpucy.resourceType = ResourceType.ComputerSystem;
                        occpucy.type = Messages.Text_VMNumber;
                        occpucy.id = pool.Identifier;
                        occpucy.Capacity = pool.Capacity;
                        occpucy.MaxValue = pool.MaxConsumableResource.ToString();
                        list.Add(occpucy);
                        break;
                    // In edit mode every datastore pool gets its own row, unlike the single
                    // datastore row in a new pool.
                    case ResourceType.LogicalDisk:
                        occpucy.resourceType = ResourceType.LogicalDisk;
                        occpucy.type = Messages.Text_SubResourcePool_Datastore;
                        occpucy.units = Messages.Text_Unit_GB;
                        occpucy.id = pool.Identifier;
                        occpucy.Capacity = pool.Capacity;
                        // The maximum is shown in GB, while capacity stays in the pool's own unit
                        // for column 1 to convert.
                        occpucy.MaxValue = TALTANORUtility.ChangeUnitMBToGB(pool.MaxConsumableResource);
                        occpucy.selectedTag = pool.AllocationCondition == null ? "" : pool.AllocationCondition;
                        tag.Add(occpucy);
                        break;
                    case ResourceType.StorageVolume:
                        occpucy.resourceType = ResourceType.StorageVolume;
                        occpucy.type = Messages.Text_LUN;
                        occpucy.id = pool.Identifier;
                        occpucy.Capacity = pool.Capacity;
                        occpucy.MaxValue = pool.MaxConsumableResource.ToString();
                        occpucy.selectedTag = pool.AllocationCondition == null ? "" : pool.AllocationCondition;
                        // The LUN size comes from AllocationUnits and must parse as a long. It
                        // becomes the row's selected size and the key for grouping.
                        occpucy.selectedSize = long.Parse(pool.AllocationUnits);
                        if (!lunSizeAndTag.ContainsKey(occpucy.selectedSize))
                        {
                            List<ResourceCapacity> temp = new List<ResourceCapacity>();
                            temp.Add(occpucy);
                            lunSizeAndTag.Add(occpucy.selectedSize, temp);
                        }
                        else
                        {
                            lunSizeAndTag[occpucy.selectedSize].Add(occpucy);
                        }
                        break;
                    case ResourceType.Vcpu:
                        occpucy.type = Messages.Text_VCPUCount;
                        occpucy.id = pool.Identifier;
                        occpucy.resourceType = ResourceType.Vcpu;
                        occpucy.Capacity = pool.Capacity;
                        occpucy.MaxValue = pool.MaxConsumableResource.ToString();
                        list.Add(occpucy);
                        break;
                }
            }
            // Datastore rows are appended after the memory, VM count and vCPU rows, which keeps
            // those three at the lowest resourceinput indexes.
            list.AddRange(SortTagForEdit(tag));
            if (lunSizeAndTag.Count > 0)
            {
                // LUN groups are added in ascending size order, each sorted by tag.
                lunSizeAndTag = lunSizeAndTag.OrderBy(o => o.Key).ToDictionary(o => o.Key, p => p.Value);
                foreach (long lSize in lunSizeAndTag.Keys)
                {
                    List<ResourceCapacity> tagList = SortTagForEdit(lunSizeAndTag[lSize]);
                    list.AddRange(tagList);
                }
            }
            return list;
        }
        /// <summary>
        /// 对Edit中的Tag进行排序
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static List<ResourceCapacity> SortTagForEdit(List<ResourceCapacity> data)
        {
            // Uses IsNullOrEmpty, so both null and "" tags go to the front in input order. Tagged
            // rows are then ordered by TagCompareAscForEdit.
            List<ResourceCapacity> defaultlist = new List<ResourceCapacity>();
            List<ResourceCapacity> temlist = new List<ResourceCapacity>();
            foreach (ResourceCapacity r in data)
            {
                if (!string.IsNullOrEmpty(r.selectedTag))
                {
                    temlist.Add(r);
                }
                else
                {
                    defaultlist.Add(r);
                }
            }
            ResourceCapacity[] taglist = temlist.ToArray();
            Array.Sort(taglist, new TagCompareAscForEdit());
            defaultlist.AddRange(taglist.ToList());
            return defaultlist;
        }

        /// <summary>
        /// 设置SubResourcePool的基本信息
        /// </summary>
        /// <param name="poolCompound"></param>
        /// <param name="serializerData"></param>
        public static void SetSubResourcePoolBasicInfo(ResourcePoolCompound poolCompound, Hashtable serializerData)
        {
            // Hashtable.Add throws on an existing key, so these four keys must be absent from
            // serializerData.
            serializerData.Add("subResourcePool_Name", poolCompound.Name);
            serializerData.Add("subResourcePool_Type", poolCompound.ResourcePoolType.ToString());
            if (string.IsNullOrEmpty(poolCompound.Description))
            {
                // Replaces a null description with string.Empty on the compound itself, not only
                // in the output.
                poolCompound.Description = string.Empty;
            }
            serializerData.Add("subResourcePool_Desc", poolCompound.Description);
            serializerData.Add("subResourcePool_OverFlag", poolCompound.OverCommit);
        }
        #endregion
        /// <summary>
        /// SubResourcePool table model.
        /// </summary>
        public class SubResourcePoolResourceTableModel : TALTANORTableModel
        {
            /// <summary>
            /// Size-to-tags map used to fill the size comboboxes and, per size, the tag combobox.
            /// </summary>
            private Dictionary<long, List<string>> LunSizeAndTagList;
            /// <summary>
            /// Row index. It goes up only after column 3, so columns 0 to 3 of one row share a
            /// value. It must match the ids from GetSubResourcePoolTypeRowId.
            /// </summary>
            private int rowCount;
            /// <summary>
            /// Index for datastore tag combobox ids. Nothing in this class changes it after
            /// construction.
            /// </summary>
            private int datastorerowCount;
            /// <summary>
            /// Numbers the capacity inputs as resourceinput0, resourceinput1 and so on. It goes up
            /// once per row in column 1.
            /// </summary>
            private int inputCount;
            private List<DataStorageTag> alldatastoreTagMaxValue = new List<DataStorageTag>();
            /// <summary>
            /// Set in column 0 and kept between calls, so it carries over to the next row whenever
            /// column 0 does not assign it.
            /// </summary>
            private string rowType = "";
            private string ValueLabel = Messages.Text_Value;
            public SubResourcePoolResourceTableModel(int columnCount, List<DataStorageTag> alldatastoreTagMaxValue, Dictionary<long, List<string>>
                LunSizeAndTagList)
                : base(columnCount)
            {
                this.alldatastoreTagMaxValue = alldatastoreTagMaxValue;
                this.LunSizeAndTagList = LunSizeAndTagList;
            }
            /// <summary>
            /// Relies on cells being requested row by row, with columns in order 0 to 3. The
            /// counters live only in this instance and are not reset, so a second pass over the
            /// same model continues the numbering.
            /// </summary>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell = new TALTANORTableCell();
                ResourceCapacity data = (ResourceCapacity)obj;

                switch (column)
                {
                    case 0:
                        if (data.resourceType == ResourceType.StorageVolume)
                        {
                            cell.type = "container";
                            TALTANORTableCell celltextsize = TALTANORTableCell.CreateTextCell(data.type);
                            // The size combobox lists every size in the map and marks this row's
                            // size as selected.
                            TALTANORTableCell lunsizeComboboxcell = SubResourcePoolUtility.CreateLunSizeCombBoxCell(rowCount, data.selectedSize, LunSizeAndTagList);
                            lunsizeComboboxcell.displayValue = "subresourcepool";
                            lunsizeComboboxcell.width = "34%";

                            // A tag combobox appears only when this size has a choice to offer.
                            // [""] shows none, while ["gold"] or ["","gold"] show one. The size
                            // must be a key in the map, or the lookup throws.
                            if (LunSizeAndTagList[data.selectedSize].Count > 1 || (LunSizeAndTagList[data.selectedSize].Count == 1 && !string.IsNullOrEmpty(LunSizeAndTagList[data.selectedSize][0])))
                            {
                                TALTANORTableCell luntagComboboxcell = SubResourcePoolUtility.CreateLunTagCombBoxCell(rowCount, data.selectedTag, LunSizeAndTagList[data.selectedSize]);
                                luntagComboboxcell.width = "47.7%";
                                luntagComboboxcell.displayValue = "subresourcepool";
                                cell.cells = new TALTANORTableCell[] { celltextsize, lunsizeComboboxcell, luntagComboboxcell };
                            }
                            else
                            {
                                cell.cells = new TALTANORTableCell[] { celltextsize, lunsizeComboboxcell };
                            }
                            rowType = "lun";
                        }
                        else if (data.resourceType == ResourceType.LogicalDisk)
                        {
                            // A lone untagged datastore leaves nothing to choose, so only the
                            // label is shown.
                            if (alldatastoreTagMaxValue.Count == 1 && string.IsNullOrEmpty(alldatastoreTagMaxValue[0].Tag))
                            {
                                cell = TALTANORTableCell.CreateTextCell(data.type);
                            }
                            else
                            {
                                TALTANORTableCell celltext = TALTANORTableCell.CreateTextCell(data.type);
                                // The combobox is built from every datastore tag, with this row's
                                // tag preselected. The row's id is passed as the last argument.
                                TALTANORTableCell tagcombcell = SubResourcePoolUtility.CreateDatastoreTagCombBoxCell(datastorerowCount, data.selectedTag, alldatastoreTagMaxValue, TALTANORUtility.GuidToString(data.id));
                                tagcombcell.width = "58%";
                                tagcombcell.displayValue = "subresourcepool";
                                cell.type = "container";
                                cell.cells = new TALTANORTableCell[] { celltext, tagcombcell };
                            }
                            rowType = "datastorage";
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell(data.type);
                            if (data.resourceType == ResourceType.Memory)
                            {
                                rowType = "memory";
                            }
                            else if (data.resourceType == ResourceType.ComputerSystem)
                            {
                                rowType = "vmcount";
                            }
                            else if (data.resourceType == ResourceType.Vcpu)
                            {
                                rowType = "vcpu";
                            }
                        }
                        // The row type rides along on column 0's cell for the page to identify the
                        // row.
                        cell.displayValue = rowType;
                        break;
                    case 1:
                        // A capacity of 0 renders as an empty input, and other values are
                        // converted by resource type before display.
                        string capicityvalue = data.Capacity == 0 ? "" : GroupUitlity.ChangeMBToGBByType(data.resourceType, data.Capacity);
                        // SetSubResourcePools reads resourceinput0 to resourceinput2 as VM count,
                        // vCPU and memory. The first three rows must therefore be in that order.
                        cell = TALTANORTableCell.CreateInputCell(capicityvalue, "resourceinput" + inputCount);
                        if (data.resourceType == ResourceType.StorageVolume)
                        {
                            // LUN inputs also carry their size so the posted value can be paired
                            // with it.
                            cell.displayValue = data.selectedSize.ToString();
                        }
                        inputCount++;
                        break;
                    case 2:
                        // Only datastore and memory rows have a unit, so only they get it appended
                        // to the text.
                        if (data.resourceType == ResourceType.LogicalDisk || data.resourceType == ResourceType.Memory)
                        {
                            cell.text = data.MaxValue + " " + data.units;
                        }
                        else
                        {
                            cell.text = data.MaxValue;
                        }
                        cell.type = "number";
                        // The bare maximum goes into displayValue, separate from the text that may
                        // carry a unit.
                        cell.displayValue = data.MaxValue;
                        break;
                    case 3:
                        if(data.resourceType == ResourceType.StorageVolume)
                        {
                            // Uses the same id string as the row, so the delete script can locate
                            // the row. The tag goes into displayValue.
                            string delLunId = "lunlistfordivide_" + rowCount;
                            string luntagdeljs = "javascript:deleteLun('" + delLunId + "')";
                            cell = TALTANORTableCell.CreateLinkCell(Messages.Button_Delete, luntagdeljs);
                            cell.displayValue = data.selectedTag;
                        }
                        else if (data.resourceType == ResourceType.LogicalDisk)
                        {
                            string datastoreId = "lunlistfordivide_" + rowCount;
                            string datastoreTagdel = "javascript:deleteDataStorageTag('" + datastoreId + "')";
                            cell = TALTANORTableCell.CreateLinkCell(Messages.Button_Delete, datastoreTagdel);
                            cell.displayValue = data.selectedTag;
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell("");
                        }
                        // Moves to the next row only after the last column has been made.
                        rowCount++;
                        break;
                }
                return cell;
            }
        }
        /// <summary>
        /// 创建datastore tag combbox
        /// </summary>
        /// <param name="index"></param>
        /// <param name="selectedTag"></param>
        /// <param name="alldataTag"></param>
        /// <param name="rowId"></param>
        /// <returns></returns>
        private static TALTANORTableCell CreateDatastoreTagCombBoxCell(int index, string selectedTag, List<DataStorageTag> alldataTag, string rowId)
        {
            // The id ends in "_" plus the selected tag when one matches. For example, index 0 with
            // "gold" selected gives "datastoretagselect0_gold".
            TALTANORTableCell tagcomboboxcell = new TALTANORTableCell();
            TALTANORMenu tagcombbox = new TALTANORMenu();
            tagcombbox.id = "datastoretagselect" + index;
            foreach (DataStorageTag tag in alldataTag.ToArray())
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.name = tag.Tag;
                // The tag is escaped with JavaScriptStringEncode because it sits inside a quoted
                // script argument.
                item.action = "javascript:onDatastorageTagCombBoxChange(this,'" + HttpUtility.JavaScriptStringEncode(item.name) + "')";
                if (tag.Tag.Equals(selectedTag))
                {
                    item.selected = true;
                    tagcombbox.id = "datastoretagselect" + index + "_" + tag.Tag;
                }
                tagcombbox.Add(item);
            }
            tagcomboboxcell.menu = tagcombbox;
            tagcomboboxcell.type = "combobox";
            return tagcomboboxcell;
        }
        /// <summary>
        /// 创建lunsize combbox.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="selectedSize"></param>
        /// <param name="lunSizeAndTag"></param>
        /// <returns></returns>
        private static TALTANORTableCell CreateLunSizeCombBoxCell(int index, long selectedSize, Dictionary<long, List<string>> lunSizeAndTag)
        {
            // Items follow the map's key order, which the callers have sorted ascending.
            TALTANORTableCell lunsizecomboboxcell = new TALTANORTableCell();
            // Create lun size combobox.
            TALTANORMenu lunsizecombbox = new TALTANORMenu();
            lunsizecombbox.id = "lunsizecombobox" + index;
            foreach (long lunSize in lunSizeAndTag.Keys)
            {
                TALTANORMenuItem luntagItem = new TALTANORMenuItem();
                // Sizes are labelled with a "GB" suffix, and the bare number is what goes to the
                // change script.
                luntagItem.name = lunSize.ToString() + "GB";
                luntagItem.action = "javascript:changeLunComboboxes(this,'" + lunSize.ToString() + "')";

                if (lunSize.Equals(selectedSize))
                {
                    luntagItem.selected = true;
                    // With index 2 and sizes 10 and 20, where 20 is selected, the id becomes
                    // "lunsizecombobox2_20".
                    lunsizecombbox.id += "_" + lunSize;
                }
                lunsizecombbox.Add(luntagItem);
            }
            lunsizecomboboxcell.menu = lunsizecombbox;
            lunsizecomboboxcell.type = "combobox";
            return lunsizecomboboxcell;
        }
        /// <summary>
        /// 创建luntag combbox.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="selectedTag"></param>
        /// <param name="tagList"></param>
        /// <returns></returns>
        private static TALTANORTableCell CreateLunTagCombBoxCell(int index, string selectedTag, List<string> tagList)
        {
            TALTANORTableCell luncomboboxcell = new TALTANORTableCell();
            TALTANORMenu luntagcombbox = new TALTANORMenu();
            luntagcombbox.id = "luntagcombobox" + index;
            //Sort all tags
            List<string> orderfortag = SortLunTag(tagList.ToArray());
            foreach (string luntag in orderfortag)
            {
                TALTANORMenuItem luntagItem = new TALTANORMenuItem();
                // The item id is the tag itself, so an untagged entry gets an empty id.
                luntagItem.id = luntag;
                luntagItem.action = "javascript:onActionLunTagCombBoxChange(this,'" + HttpUtility.JavaScriptStringEncode(luntag) + "')";
                luntagItem.name = luntag;
                if (selectedTag == luntag)
                {
                    luntagItem.selected = true;
                    luntagcombbox.id = luntagcombbox.id + "_" + luntag;
                }
                luntagcombbox.Add(luntagItem);
            }
            luncomboboxcell.menu = luntagcombbox;
            luncomboboxcell.type = "combobox";
            return luncomboboxcell;
        }

        /// <summary>
        /// 对lun的tag进行组合
        /// </summary>
        /// <param name="tagList"></param>
        /// <returns></returns>
        public static List<String> SortLunTag(String[] tagList)
        {
            // Puts entries exactly equal to "" first and the rest after them in default string
            // order. Duplicates are kept. For example, ["b","","a"] gives ["","a","b"].
            List<String> list = new List<string>();
            List<String> list1 = new List<String>();
            //插入默认空值
            for (int i = 0; i < tagList.Length; i++)
            {
                if (tagList[i] == "")
                {
                    list.Add(tagList[i]);
                }
                else
                {
                    list1.Add(tagList[i]);
                }
            }

            string[] strS = list1.ToArray();
            // Array.Sort on strings uses the default comparer, which compares by the current
            // culture.
            Array.Sort(strS);
            for (int i = 0; i < strS.Length; i++)
            {
                list.Add(strS[i]);
            }
            return list;
        }
        /// <summary>
        /// To create server group combobox.
        /// </summary>
        /// <param name="poolId">The Id of resource pool.</param>
        /// <param name="selectedGroupId">The server group id under resource pool.</param>
        /// <returns></returns>
        public static TALTANORMenu CreateAssginmentServerGroupCombobox(Guid poolId, Guid selectedGroupId, ServerGroup[] serverGroups)
        {
            // The manager is fetched even when groups are passed in, but it is used only when they
            // are null.
            IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            if (serverGroups == null)
            {
                serverGroups = manager.EnumurateResourcePoolAllocatableGroup(poolId);
            }
            TALTANORMenu mav = new TALTANORMenu();
            mav.id = "groupList_select";

            // The first item stands for "no server group" and has an empty action, so choosing it
            // posts no group id.
            TALTANORMenuItem nullItem = new TALTANORMenuItem();
            nullItem.action = "";
            nullItem.name = Messages.Text_Not_Setting;
            mav.Add(nullItem);

            for (int i = 0; i < serverGroups.Length; i++)
            {
                ServerGroup group = serverGroups[i];
                TALTANORMenuItem item = new TALTANORMenuItem();
                // The action carries the group's id string, which is the value posted back for the
                // chosen group.
                item.action = TALTANORUtility.GuidToString(group.Identifier);
                item.name = group.Name;

                if (group.Identifier.Equals(selectedGroupId))
                {
                    item.selected = true;
                }
                else
                {
                    item.selected = false;
                }

                mav.Add(item);
            }
            return mav;
        }

        #region Set compound.
        /// <summary>
        /// Not exist but add or exist but update the resource in compound.
        /// </summary>
        /// <param name="compound"></param>
        /// <returns></returns>
        public static ResourcePoolCompound SetResourcePoolCompound(ResourcePoolCompound compound)
        {
            // Copies the current pools into a list, or starts an empty list when the array is
            // null.
            List<ResourcePool> poolsTemp = new List<ResourcePool>();
            if (compound.ResourcePools != null)
            {
                foreach (ResourcePool pool in compound.ResourcePools)
                {
                    //To get tmpPool need not changed.
                    poolsTemp.Add(pool);
                }
            }
            // New added resource info and changed resourceinfo.
            compound.ResourcePools = SetSubResourcePools(poolsTemp).ToArray();
            // The compound's array is replaced. Of the old pools, only the ComputerSystem, Vcpu
            // and Memory ones are reused. Datastore and LUN pools are rebuilt from the request,
            // and pools of any other type do not appear in the result.
            return compound;
        }

        /// <summary>
        /// Set sub resourcePool.
        /// Add or update.
        /// </summary>
        /// <param name="pools"></param>
        /// <returns></returns>
        private static List<ResourcePool> SetSubResourcePools(List<ResourcePool> pools)
        {
            // The position of each type is the index of its form field, so ComputerSystem reads
            // resourceinput0, Vcpu reads resourceinput1 and Memory reads resourceinput2.
            ResourceType[] types = new ResourceType[3] { ResourceType.ComputerSystem, 
                ResourceType.Vcpu, ResourceType.Memory };
            List<ResourcePool> rtnlist = new List<ResourcePool>();
            for (int i = 0; i < types.Length; i++)
            {
                ResourceType type = types[i];
                // The existing pool is reused to keep its other settings. A new pool of that type
                // is made only when none exists.
                ResourcePool tmpPool = GetResourcePoolByType(pools, type);
                if (tmpPool == null)
                {
                    tmpPool = new ResourcePool();
                    tmpPool.Type = type;
                }
                string allocationCapacity = HttpContext.Current.Request["resourceinput" + i];
                // An empty field or "0" marks the type as excluded with no capacity or
                // reservation. Other values must be integers, because long.Parse throws otherwise.
                // For example, "512" gives Capacity 512 and Excluded false.
                if (!string.IsNullOrEmpty(allocationCapacity) && !"0".Equals(allocationCapacity))
                {
                    tmpPool.Capacity = long.Parse(allocationCapacity);
                    tmpPool.Excluded = false;
                }
                else
                {
                    allocationCapacity = "0";
                    tmpPool.Capacity = 0;
                    tmpPool.Reserved = 0;
                    tmpPool.Excluded = true;
                }
                rtnlist.Add(tmpPool);
            }
            // Datastore pools are appended before LUN pools, both after the three basic types.
            GetDataStoreInfoForSubResourcePool(rtnlist);
            GetLunInfoForSubResourcePool(rtnlist);
            return rtnlist;
        }

        private static ResourcePool GetResourcePoolByType(List<ResourcePool> pools, ResourceType type)
        {
            ResourcePool rtn = null;

            for (int i = 0; i < pools.Count; i++)
            {
                // Returns the first non-null pool of the type, or null when there is none.
                if (pools[i] != null && pools[i].Type.Equals(type))
                {
                    rtn = pools[i];
                    break;
                }
            }

            return rtn;
        }

        /// <summary>
        /// Data store resource info for sub resource pool.
        /// </summary>
        /// <param name="tmpPoolList"></param>
        private static void GetDataStoreInfoForSubResourcePool(List<ResourcePool> tmpPoolList)
        {
            // Expects comma-separated "tag|GB" entries, and each entry must contain a "|" or
            // indexing the second part throws. Does nothing when the field is missing or empty.
            string dataStoreList = HttpContext.Current.Request["dataStoreList"];
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["dataStoreList"]))
            {
                string[] dataStores = HttpContext.Current.Request["dataStoreList"].Split(',');
                for (int j = 0; j < dataStores.Length; j++)
                {
                    ResourcePool pool = new ResourcePool();

                    pool.Type = ResourceType.LogicalDisk;
                    string[] dsStores = dataStores[j].Split('|');
                    // UrlDecode turns "+" into a space, so each plus is escaped first to survive
                    // decoding. For example, "a+b" becomes "a%2bb" and then decodes to "a+b".
                    string text = dsStores[0].Replace("+", "%2b");

                    string curtag = HttpUtility.UrlDecode(text);
                    if (!string.IsNullOrEmpty(dsStores[0]))
                    {
                        // An empty tag becomes a null condition. curtag is then "", which still
                        // matches the untagged session entry.
                        pool.AllocationCondition = curtag;
                    }
                    else
                    {
                        pool.AllocationCondition = null;
                    }

                    // To get the max value of Datastore.
                    long maxvalue = 0;
                    // The MB maximum comes from the sorted list the last table build stored in the
                    // session. A tag that is not found leaves the maximum at 0.
                    foreach (var data in allDatastoreInfo)
                    {
                        if (data.Tag == curtag)
                        {
                            maxvalue = data.MaxMBValue;
                            break;
                        }
                    }
                    // inputCapacity unit: GB
                    if (!string.IsNullOrEmpty(dsStores[1]) && !"0".Equals(dsStores[1]))
                    {
                        // To handle the selected full value.
                        if (double.Parse(dsStores[1]) == double.Parse(TALTANORUtility.ChangeUnitMBToGB(maxvalue)))
                        {
                            // When the entry equals the maximum as shown in GB, the exact MB
                            // maximum is used, so the rounded GB display does not lose capacity.
                            pool.Capacity = maxvalue;
                        }
                        else
                        {
                            // Otherwise GB is converted to MB and rounded to even at midpoints.
                            // For example, "1.5" gives 1536.
                            pool.Capacity = (long)Math.Round(double.Parse(dsStores[1]) * 1024, 0);
                        }
                        pool.Excluded = false;
                    }
                    else
                    {
                        // An empty or zero entry excludes the datastore with no capacity or
                        // reservation.
                        dsStores[1] = "0";
                        pool.Capacity = 0;
                        pool.Reserved = 0;
                        pool.Excluded = true;
                    }
                    tmpPoolList.Add(pool);
                }
            }


        }
        /// <summary>
        /// LUN resource info for sub resource pool.
        /// </summary>
        /// <param name="tmpPoolList"></param>
        private static void GetLunInfoForSubResourcePool(List<ResourcePool> tmpPoolList)
        {
            // Expects comma-separated "size|tag|capacity" entries, and each entry needs all three
            // parts or indexing throws.
            string lunSizeList = HttpContext.Current.Request["lunSizeList"];
            if (!string.IsNullOrEmpty(lunSizeList))
            {
                foreach (string lun in lunSizeList.Split(','))
                {
                    string[] lunInfo = lun.Split('|');
                    //size,tag,inputCapacity
                    ResourcePool pool = new ResourcePool();
                    pool.Type = ResourceType.StorageVolume;
                    // The size string is stored unchanged and must later parse as a long when the
                    // pool is read back into a table.
                    pool.AllocationUnits = lunInfo[0];
                    if (!string.IsNullOrEmpty(lunInfo[1]))
                    {
                        // Tags are decoded the same way as datastore tags, and an empty tag
                        // becomes null.
                        pool.AllocationCondition = HttpUtility.UrlDecode(lunInfo[1].Replace("+", "%2b"));
                    }
                    else
                    {
                        pool.AllocationCondition = null;
                    }
                    // Capacity is taken as an integer exactly as posted, with no unit conversion,
                    // and an empty value gives 0.
                    pool.Capacity = string.IsNullOrEmpty(lunInfo[2]) ? 0 : long.Parse(lunInfo[2]);
                    tmpPoolList.Add(pool);
                }
            }
        }
        #endregion

        /// <summary>
        /// 获取ResourcePool compound
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResourcePoolCompound GetResourcePoolCompound(Guid id)
        {
            IGroupManager mgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            // As in CreateResourceTable, the last key in enumeration order is returned. The result
            // is null when the dictionary is empty.
            Dictionary<ResourcePoolCompound, ServerGroup> dic = mgr.GetResourcePool(id);
            ResourcePoolCompound compound = null;
            foreach (var key in dic.Keys)
            {
                compound = key;
            }
            return compound;
        }


    }



}
