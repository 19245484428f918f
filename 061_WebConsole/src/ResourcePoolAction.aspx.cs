/*
 * Serves an AJAX-style page that takes an "action" and a group id from the request, gathers
 * resource pool data through manager interfaces, and writes a JSON-serialized Hashtable back to
 * the response. Each view builder follows one path: fetch an array from a manager, build row ids,
 * hand both to a nested table model, sort, wrap the model in a table view, pass it to
 * SaveDetailTableView under a fixed key, and store it in the Hashtable. The nested models turn one
 * object plus a column index into a display cell with a sort value. One piece of state is shared
 * across calls: the updateTime field is set while the machine table is built, so it must be built
 * before "resourceUpdateTime" is added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenvoNor;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Business;
using Resources;
using MachineUtility = WebConsole.Web.Util.MachineUtility;
using NetworkUtility = WebConsole.Web.Util.NetworkUtility;
using ResourcePool = ZenvoNor.Model.ResourcePool;


public partial class Operating_Action_GroupTabAction_ResourcePoolAction : TALTANORPage
{
    /// <summary>
    /// Holds the data timestamp sent as "resourceUpdateTime". It stays at DateTime.MinValue until
    /// CreateUpdateTime runs inside CreateResourceTableView, so any code that writes it must run
    /// after the resource table is built in the same request.
    /// </summary>
    private DateTime updateTime = DateTime.MinValue;

    /// <summary>
    /// Picks the action from Request["action"], fills serializerData by calling the builders below,
    /// and always ends by writing the Hashtable as JSON. An unknown or missing action falls through
    /// to default, which writes an empty Hashtable. An exception thrown by any branch skips the
    /// final write.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        //get group id
        Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);

        //get action name
        string action = Request["action"];

        // Hashtable.Add throws ArgumentException on a duplicate key, so each key may be added only
        // once per request across all the helpers a branch calls.
        Hashtable serializerData = new Hashtable();

        // The action strings are matched exactly and case-sensitively, so "show" and "Show" are
        // different.
        switch (action)
        {
            // show resourcepool details page
            case "show":
                // "show" and "loadData" build the same full page. They differ only in the
                // isRealData flag passed to the group manager: false here, true for "loadData".
                ResourcePoolSummary resourcePoolSummaryShow = GetResourcePoolSummary(groupId, false);
                initResourcePoolPage(resourcePoolSummaryShow, groupId, serializerData);
                break;
            // show group page
            case "loadData":
                ResourcePoolSummary resourcePoolSummaryLoadData = GetResourcePoolSummary(groupId, true);
                initResourcePoolPage(resourcePoolSummaryLoadData, groupId, serializerData);
                break;
            // performance page auto refresh
            case "loadRealData":
                // The auto-refresh path sends only the totals table, the machine table and the
                // timestamp, not the whole page.
                ResourcePoolSummary resourcePoolSummary = GetResourcePoolSummary(groupId, true);

                serializerData.Add("resourcepooltotaltable", InitResourcePoolTotalTable(resourcePoolSummary));
                serializerData.Add("resourcelist", InitResourceTable(resourcePoolSummary.MachineSummaryList, groupId));
                // Must follow the InitResourceTable call above, because that call sets updateTime
                // through CreateUpdateTime. Placed earlier, it would send DateTime.MinValue.
                serializerData.Add("resourceUpdateTime", updateTime);
                break;

            // Deletes the selected sub-pools first and then rebuilds the sub-pool list, so the
            // returned table reflects the deletion.
            case "deleteselected":
                DeleteSubResourcePools();
                IGroupManager gm = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                Dictionary<ResourcePoolCompound, ServerGroup> resourcePool = gm.GetResourcePool(groupId);
                ResourcePoolCompound resourcePoolparent = null;
                // Keeps whichever key comes last in enumeration as the parent pool. With a single
                // entry that is simply the group's pool. With an empty dictionary the parent stays
                // null.
                foreach (ResourcePoolCompound resourcePoolkey in resourcePool.Keys)
                {
                    resourcePoolparent = resourcePoolkey;
                }

                // A null parent falls back to Guid.Empty, and the sub-pool table is then built for
                // that id.
                serializerData.Add("subresourcepoollist", initSubResourcePoolTable(resourcePoolparent == null ? Guid.Empty : resourcePoolparent.Identifier));
                break;
            //init networkinfo
           case "initNetworkInfo":
                // Returns only the network table, without the page-size combo box that
                // InitNetworkInfo also adds.
                serializerData.Add("networkinfoTable", InitNetworkInfoTable(groupId));
                break;
            // The datastore id comes from Request["datastoreId"], separate from the group id in
            // Request["id"].
            case "initDatastoreInfo":
                InitDatastoreInfo(TALTANORUtility.StringToGuid(Request["datastoreId"]), serializerData);
                break;
            // Saves the form values and then rebuilds the datastore list. InitDataStoreListTable
            // reads Request["id"] itself, so the request must still carry the group id.
            case "saveDatastoreInfo":
                SaveDatastoreInfo(TALTANORUtility.StringToGuid(Request["datastoreId"]));
                serializerData.Add("datastorelisttable", InitDataStoreListTable());
                break;
            // Updates one LUN tag and then returns the refreshed LUN table that EditLunTag adds
            // itself.
            case "luntagedit":
                EditLunTag(serializerData);
                break;
            // show performance page
            case "checkMonitorProfile":
                // Only checks that a resource pool monitoring profile exists. On success nothing
                // is added, and an empty JSON object is written.
                IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;

                MonitoringProfile monitoringProfile = profileManager.GetResourcePoolMonitoringProfile();

                // check profile is Exit
                if (monitoringProfile == null || monitoringProfile.MonitoringSettings == null)
                {
                    // Thrown when the profile or its MonitoringSettings is missing. Because it
                    // leaves Page_Load, the Response.Write below is not reached.
                    throw new TALTANORWebException(Performance.Msg_Error_InvalidMonitorProfile);
                }
                break;
            default:
                break;
        }

        // Serializes every entry added by the chosen branch. The same JSON serializer instance is
        // used for every action.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Builds the full page in a fixed order, each part under its own Hashtable key. The machine
    /// table must come before "resourceUpdateTime" so that updateTime has been set. The pool id and
    /// name are sent last for later client calls.
    /// </summary>
    private void initResourcePoolPage(ResourcePoolSummary resourcePoolSummary, Guid groupId, Hashtable serializerData)
    {
        // base info
        serializerData.Add("basicInfoTable", InitBaseInfoTable(resourcePoolSummary.ResourcePoolCompound));

        // total info
        serializerData.Add("resourcepooltotaltable", InitResourcePoolTotalTable(resourcePoolSummary));

        //Sub Resource Pool
        serializerData.Add("subresourcepoolpagesizes", TALTANORUtility.CreatePageSizeSelectComboBox("subresourcepoolpagesizescombobox", Request["subresourcepoolpagesizes"], "Operting", "GroupTab.SubResourcePoolList.PageSizes"));
        // Sub-pools are listed for the compound's own identifier, not for the group id from the
        // request.
        serializerData.Add("subresourcepoollist", initSubResourcePoolTable(resourcePoolSummary.ResourcePoolCompound.Identifier));

        // Resource
        serializerData.Add("resourcepagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("resourcepagesizescombobox", Request["resourcepagesizes"], "Operting", "GroupTab.ResourceList.PageSizes"));
        // Besides building the machine table, this call sets updateTime as a side effect, which
        // the "resourceUpdateTime" entry below depends on.
        serializerData.Add("resourcelist", InitResourceTable(resourcePoolSummary.MachineSummaryList, groupId));

        // network
        InitNetworkInfo(serializerData, groupId);
		
		// update time
        serializerData.Add("resourceUpdateTime", updateTime);

        // DataStore
        serializerData.Add("datastorelisttable", InitDataStoreListTable());

        // lun
        serializerData.Add("lunpagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("lunpagesizescombobox", null, "Operting", "GroupTab.LunTotalInfo.PageSizes"));
        // The combo box is built from Request["maxRow"], the same request value that
        // InitLunListTable and InitNetworkInfoTable read for their page sizes.
        serializerData.Add("lunlistpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("lunlistpagesizecombobox", Request["maxRow"], "Operting", "GroupTab.LunListTnfo.PageSizes"));
        serializerData.Add("lunlisttable", InitLunListTable(groupId));
        // Identifier and Name come from the same ResourcePoolCompound used for the base info
        // table.
        serializerData.Add("resourcepoolId", resourcePoolSummary.ResourcePoolCompound.Identifier);
        serializerData.Add("resourcepoolName", resourcePoolSummary.ResourcePoolCompound.Name);

    }

    /// <summary>
    /// Adds the network page-size combo box and the network table together. Used only by the full
    /// page build.
    /// </summary>
    private void InitNetworkInfo(Hashtable serializerData, Guid groupId)
    {
        //network
        serializerData.Add("networkpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("portgrouppagesizecomboboxx", Request["maxRow"], "Operting", "Group.PortGroupList.PageSizes"));
        serializerData.Add("networkinfoTable", InitNetworkInfoTable(groupId));
    }

    /// <summary>
    ///     Get ResourcePoolSummary data
    /// </summary>
    /// <param name="groupId">Group id</param>
    /// <param name="isRealData">If load real data</param>
    /// <returns>ResourcePoolSummary</returns>
    private ResourcePoolSummary GetResourcePoolSummary(Guid groupId, Boolean isRealData)
    {
        // Every data helper gets its manager the same way, by passing the interface's type name to
        // TALTANORUtility.GetManagerByType and casting with "as". A lookup that does not yield
        // that interface leaves gm null.
        IGroupManager gm = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        return gm.GetResourcePoolSummary(groupId, isRealData);
    }

    /// <summary>
    ///     Create Resource Pool Total Create based on ResourcePool 
    /// </summary>
    /// <param name="resourcePool">Resource Pool</param>
    /// <returns>Key Value View</returns>
    private TALTANORObjectTableView InitBaseInfoTable(ResourcePoolCompound resourcePool)
    {
        // A key/value table with no row ids or paging, unlike the column tables elsewhere in the
        // page.
        TALTANORObjectTableView basicInfoTableView = new TALTANORObjectTableView();

        BaseInfoTableModel basicInfoModel = new BaseInfoTableModel();

        // BaseInfoTableModel.ConvertToRows receives this object and produces the name, type, vCPU
        // unit and description rows.
        basicInfoModel.SetObject(resourcePool);

        basicInfoTableView.tableModel = basicInfoModel;

        return basicInfoTableView;
    }

    /// <summary>
    ///     Create Resource Pool Total Box based on resourcePoolSummary
    /// </summary>
    /// <param name="resourcePoolSummary"> ResourcePoolSummary </param>
    /// <returns>Resource Pool Total Box</returns>
    private TALTANORTableView InitResourcePoolTotalTable(ResourcePoolSummary resourcePoolSummary)
    {
        // Threshold settings are fetched per resource type for the pool.
        // ResourcePoolTotalTableModel indexes them by each row's type when it draws progress
        // cells.
        IGroupManager gm = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfo = gm.GetResourceSummaryThreshold(resourcePoolSummary.ResourcePoolCompound.Identifier);
        ResourcePool[] resourcePools = resourcePoolSummary.ResourcePoolCompound.ResourcePools;
        // The model is created with seven columns. Its ConvertToCell handles columns 0 to 5 and
        // returns null for column 6.
        ResourcePoolTotalTableModel resourcePoolTotalTableModel = new ResourcePoolTotalTableModel(7, this, resourcePoolInfo);
        // GroupUitlity orders the pool's ResourcePool entries into ResourceCapacity rows. Their
        // display order is kept, because this table is not sorted afterwards.
        ResourceCapacity[] resourceCapacitys = GroupUitlity.SortingResoucePoolType(resourcePools);
        
        // Row ids are built from the same sorted array, so the ids line up index by index with the
        // rows.
        resourcePoolTotalTableModel.SetObjects(resourceCapacitys, GetResourceCapacityRowIds(resourceCapacitys));

        TALTANORTableView resourcePoolTotalTableView = new TALTANORTableView();
        resourcePoolTotalTableView.tableModel = resourcePoolTotalTableModel;

        // The view is passed to SaveDetailTableView under "resourcepooltotaltable", the same key
        // used for it in the JSON.
        TALTANORUtility.SaveDetailTableView(resourcePoolTotalTableView, "resourcepooltotaltable");

        return resourcePoolTotalTableView;
    }

    /// <summary>
    ///     Get resourceCapacitys arrays rowIds 
    /// </summary>
    /// <param name="resourceCapacitys">Resource Capacity</param>
    /// <returns>string[]</returns>
    private string[] GetResourceCapacityRowIds(ResourceCapacity[] resourceCapacitys)
    {
        // One id per capacity, in array order.
        string[] rowIds = new string[resourceCapacitys.Length];
        
        /// <summary>
        /// row Id is different from Group page
        /// If row Id is same, error will occur when sorting.
        /// </summary>
        for (int i = 0; i < resourceCapacitys.Length; i++)
        {
            // Adds the index because several capacities can share one pool identifier. For a pool
            // id X, rows 0 and 1 get "X_row_0" and "X_row_1", so each id is unique within the
            // table.
            rowIds[i] = TALTANORUtility.GuidToString(resourceCapacitys[i].resourcePool.Identifier) + "_row_" + i.ToString();
        }

        return rowIds;
    }

    /// <summary>
    /// Reads the page size from Request["subresourcepoolpagesizes"] under the
    /// "GroupTab.SubResourcePoolList.PageSizes" setting, builds the paged view, and saves it under
    /// "subresourcepooltable".
    /// </summary>
    private TALTANORTableView initSubResourcePoolTable(Guid resourcePoolGuid)
    {
        // Page Size
        int subResourcePoolMaxRow = TALTANORUtility.GetCurrentPageSize(Request["subresourcepoolpagesizes"],
                                                   "Operting",
                                                   "GroupTab.SubResourcePoolList.PageSizes");

        TALTANORTableView subResourcePoolTableView = CreateSubResourcePoolTableView(resourcePoolGuid, subResourcePoolMaxRow);

        TALTANORUtility.SaveDetailTableView(subResourcePoolTableView, "subresourcepooltable");

        return subResourcePoolTableView;
    }

    /// <summary>
    ///     Create subResourcePool table view
    /// </summary>
    /// <param name="resourcePoolGuid">resource Pool Guid</param>
    /// <param name="subResourcePoolMaxRow">page size</param>
    /// <returns>subResourcePool table view</returns>
    private TALTANORTableView CreateSubResourcePoolTableView(Guid resourcePoolGuid, int subResourcePoolMaxRow)
    {
        // One SubResourcePool per sub-pool returned by the group manager, each paired with its
        // server group, which may be null.
        SubResourcePool[] subResourcePools = GetSubResourcePool(resourcePoolGuid);

        SubResourcePoolTableModel tableModel = new SubResourcePoolTableModel(7);

        // Row ids are built from the same array, so the nth id belongs to the nth sub-pool.
        tableModel.SetObjects(subResourcePools, GetSubResourcePoolRowIds(subResourcePools));

        // Sorts by column 0, the name. The name cell sets its own text as the sort value, so the
        // order is by display name.
        tableModel.Sort(0, true);

        TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(tableModel, subResourcePoolMaxRow);

        return tableView;
    }

    /// <summary>
    /// Turns the manager's dictionary of sub-pool compound to server group into an array. Its order
    /// is the dictionary's enumeration order until the table sorts it.
    /// </summary>
    private SubResourcePool[] GetSubResourcePool(Guid resourcePoolGuid)
    {
        IGroupManager gm = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // The value for a key can be null when the sub-pool is not applied to a group.
        // CreateApplyGroupCell handles that case.
        Dictionary<ResourcePoolCompound, ServerGroup> resourcePool = gm.EnumerateSubResourcePool(resourcePoolGuid);
        List<SubResourcePool> subResourcePoolList = new List<SubResourcePool>();

        foreach (ResourcePoolCompound resourcePoolCompoundKey in resourcePool.Keys)
        {
            SubResourcePool subResourcePool = new SubResourcePool();
            subResourcePool.resourcePoolCompound = resourcePoolCompoundKey;
            subResourcePool.serverGroup = resourcePool[resourcePoolCompoundKey];
            subResourcePoolList.Add(subResourcePool);
        }

        return subResourcePoolList.ToArray();
    }

    /// <summary>
    /// Each row id is the GuidToString form of the sub-pool's identifier, the same form
    /// CreateNameCell embeds in its link.
    /// </summary>
    private string[] GetSubResourcePoolRowIds(SubResourcePool[] subResourcePools)
    {
        List<string> rowIdList = new List<string>();

        foreach (SubResourcePool subResourcePool in subResourcePools)
        {
            rowIdList.Add(TALTANORUtility.GuidToString(subResourcePool.resourcePoolCompound.Identifier));
        }

        return rowIdList.ToArray();
    }

    /// <summary>
    /// Request["selected"] is split into strings, converted to Guids, and sent to the group manager
    /// in one delete call.
    /// </summary>
    private void DeleteSubResourcePools()
    {
        string[] ids = TALTANORUtility.StringSplit(Request["selected"]);

        IGroupManager gm = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        gm.DeleteResourcePool(TALTANORUtility.StringArrayToGuidArray(ids));
    }

    /// <summary>
    ///     Get ResourcePoolSummary MachineSummaryList 
    ///     Return Resource list
    /// </summary>
    /// <param name="machineSummarys">Machine Summary List</param>
    /// <returns>Resource list</returns>
    private TALTANORTableView InitResourceTable(Dictionary<MachineDetail, MachineSummary> machineSummarys, Guid groupId)
    {
        // Page Size
        int resourceMaxRow = TALTANORUtility.GetCurrentPageSize(Request["resourcepagesizes"],
                                                   "Operting",
                                                   "GroupTab.ResourceList.PageSizes");

        // The view is built from the dictionary of machine details to summaries, paged at
        // resourceMaxRow.
        TALTANORTableView resourceTableView = CreateResourceTableView(machineSummarys, resourceMaxRow, groupId);

        // Saved under "resourceperformancetable", while the JSON key for the same view is
        // "resourcelist".
        TALTANORUtility.SaveDetailTableView(resourceTableView, "resourceperformancetable");

        return resourceTableView;
    }

    /// <summary>
    ///     Create resource table view
    /// </summary>
    /// <param name="machineSummarys">    Machine Summary List </param>
    /// <param name="resourceMaxRow"> Page   size   </param>
    /// <param name="groupId"> Group ID </param>
    /// <returns>Resource Table</returns>
    private TALTANORTableView CreateResourceTableView(Dictionary<MachineDetail, MachineSummary> machineSummarys, int resourceMaxRow, Guid groupId)
    {
        // Flattens the dictionary into MachineSummaryInfo pairs. The summary for a machine may be
        // null, which the table model checks column by column.
        MachineSummaryInfo[] summaryinfos = GetResources(machineSummarys);
        VMResourceInfoTableModel resourceTableModel = new VMResourceInfoTableModel(this, 10, groupId);
        // Row ids are the machine identifiers in the same order as summaryinfos.
        resourceTableModel.SetObjects(summaryinfos, GetResourceRowIds(summaryinfos));

        resourceTableModel.Sort(0, true);

        TALTANORTableView resourceTableView = TALTANORUtility.CreateTALTANORTableView(resourceTableModel, resourceMaxRow);

        // Called after the model is built so that updateTime reflects the same summaries shown in
        // the table.
        CreateUpdateTime(summaryinfos);

        return resourceTableView;
    }

    /// <summary>
    /// Create update time
    /// </summary>
    private void CreateUpdateTime(MachineSummaryInfo[] summaryinfos)
    {
        // Takes the time from the first summary only, that is, the first entry in dictionary
        // enumeration order. The checks guard against an empty list and a missing summary or
        // QuickStats.
        if (summaryinfos.Length > 0 && summaryinfos[0].Summary != null && summaryinfos[0].Summary.QuickStats != null)
        {
            updateTime = summaryinfos[0].Summary.QuickStats.GetTime;
        }
        else
        {
            // Falls back to the current time in UTC, so an empty pool still reports a timestamp
            // rather than DateTime.MinValue.
            updateTime = DateTime.Now.ToUniversalTime();
        }
    }

    /// <summary>
    ///     Get machine data
    /// </summary>
    /// <param name="machineSummarys"> machine summary dictionary </param>
    /// <returns> machine array </returns>
    private MachineSummaryInfo[] GetResources(Dictionary<MachineDetail, MachineSummary> machineSummarys)
    {
        // One entry per dictionary key. Only the key's Machine is kept, not the rest of the
        // MachineDetail.
        List<MachineSummaryInfo> machineList = new List<MachineSummaryInfo>();

        foreach (MachineDetail key in machineSummarys.Keys)
        {
            MachineSummaryInfo summaryinfo = new MachineSummaryInfo();
            summaryinfo.Machine = key.Machine;
            summaryinfo.Summary = machineSummarys[key];
            machineList.Add(summaryinfo);
        }

        return machineList.ToArray();
    }

    /// <summary>
    /// Each row id is the GuidToString form of the machine identifier, so a row can be matched back
    /// to its machine.
    /// </summary>
    private string[] GetResourceRowIds(MachineSummaryInfo[] summaryinfos)
    {
        string[] rowIds = new string[summaryinfos.Length];

        for (int i = 0; i < summaryinfos.Length; i++)
        {

            rowIds[i] = TALTANORUtility.GuidToString(summaryinfos[i].Machine.Identifier);
        }

        return rowIds;
    }

    /// <summary>
    ///		Init DataStore List Table
    /// </summary>
    private TALTANORTableView InitDataStoreListTable()
    {
        // Reads the group id from the request directly rather than taking a parameter, so callers
        // must run within a request that carries "id".
        Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);

        IGroupManager gm = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // Every datastore returned by EnumerateStoragePool is passed to the model, including
        // entries whose Datastore is null.
        DatastoreDetail[] datastorelist = gm.EnumerateStoragePool(groupId);
        DataStoreListTableModel datastoreListTableModel = new DataStoreListTableModel(8);

        datastoreListTableModel.SetObjects(datastorelist, GetDataStoreListTableRowIds(datastorelist));
        TALTANORTableView datastoreListTableView = new TALTANORTableView();
        datastoreListTableView.tableModel = datastoreListTableModel;

        TALTANORUtility.SaveDetailTableView(datastoreListTableView, "datastorelisttable");

        return datastoreListTableView;
    }

    /// <summary>
    /// Row ids come from each entry's Datastore identifier.
    /// </summary>
    private string[] GetDataStoreListTableRowIds(DatastoreDetail[] datastorelist)
    {
        List<string> rowIds = new List<string>();
        for (int i = 0; i < datastorelist.Length; i++)
        {
            DiskPartition datastore = datastorelist[i].Datastore;
            // An entry with a null Datastore gets no id. DataStoreListTableModel also returns null
            // cells for such entries.
            if (datastore != null)
            {
                rowIds.Add(TALTANORUtility.GuidToString(datastore.Identifier));
            }
        }
        return rowIds.ToArray();
    }

    /// <summary>
    /// Init networkInfo table
    /// </summary>
    private TALTANORTableView InitNetworkInfoTable(Guid groupId)
    {
        // No page size is applied to the network table until the model exists, and the model is
        // created only when the manager returns an array.
        IGroupManager gm = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        VlanDetail[] networks = gm.EnumerateNetworkPool(groupId);
        TALTANORTableView networkTableView = new TALTANORTableView();
        // When the pool returns null networks, an empty TALTANORTableView with no model is saved and
        // returned.
        if (networks != null)
        {
            VirtualNetworkInfoTableModel networkTableModel = new VirtualNetworkInfoTableModel(8);
            // Gives the model three parallel arrays: the VLAN details, their composite row ids,
            // and a per-row flag for disabling the checkbox.
            networkTableModel.SetObjects(networks, GetNetworkRowIds(networks), GetNetworkDisableCheckboxFlags(networks));
            int maxRow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Operting", "Group.PortGroupList.PageSizes");
            networkTableView = TALTANORUtility.CreateTALTANORTableView(networkTableModel, maxRow);
            // Sorts by column 0, the port group name, after the paged view has been created around
            // the model.
            networkTableView.tableModel.Sort(0, true);
        }

        // Saved under "networkInfolist-content", while the JSON key for the same view is
        // "networkinfoTable".
        TALTANORUtility.SaveDetailTableView(networkTableView, "networkInfolist-content");

        return networkTableView;
    }

    /// <summary>
    /// Builds a row id from the device VLAN and the logical network, either of which may be null.
    /// </summary>
    private string[] GetNetworkRowIds(VlanDetail[] networks)
    {
        List<string> rowIdList = new List<string>();

        for (int i = 0; i < networks.Length; i++)
        {
            // Starts from the empty Guid, so a row with no DeviceVlan still has a VLAN part in its
            // id.
            String rowId = TALTANORUtility.GuidToString(Guid.Empty);
            if (networks[i].DeviceVlan != null)
            {
                rowId = TALTANORUtility.GuidToString(networks[i].DeviceVlan.Identifier);
            }
            // Appends "|" and the network Guid in its default ToString form. With no DeviceVlan
            // but a network N, the id is GuidToString(Guid.Empty) + "|" + N. With no network, the
            // id has no "|" part.
            if (networks[i].Network != null)
            {
                rowId = rowId + "|" + networks[i].Network.Identifier;
            }
            rowIdList.Add(rowId);
        }

        return rowIdList.ToArray();
    }

    /// <summary>
    /// One flag per VLAN in array order, matching GetNetworkRowIds index by index. True marks a
    /// checkbox that should be disabled.
    /// </summary>
    private bool[] GetNetworkDisableCheckboxFlags(VlanDetail[] networks)
    {
        List<bool> rowIdList = new List<bool>();

        foreach (VlanDetail network in networks)
        {
            // The checkbox is enabled only when DeviceVlan exists and its PortGroupType includes
            // the VirtualMachine flag. A type of VirtualMachine combined with another flag still
            // passes the bitwise test, giving false.
            rowIdList.Add(network.DeviceVlan == null || !((network.DeviceVlan.PortGroupType & NetworkType.VirtualMachine)==NetworkType.VirtualMachine));
        }

        return rowIdList.ToArray();
    }

    /// <summary>
    /// Init datastore info
    /// </summary>
    private void InitDatastoreInfo(Guid datastoreId, Hashtable serializerData)
    {
        // Queries the datastore with Guid.Empty as the first argument and the requested datastore
        // id as the second.
        IVMManager vmManage = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        DatastoreDetail datastoreDetail = vmManage.QueryDatastoreDetail(Guid.Empty, datastoreId);
        // When the detail has no Datastore, the name, limits and tag are left out and only an
        // "errorMsg" key is added.
        if (datastoreDetail.Datastore != null)
        {
           serializerData.Add("datastoreName", datastoreDetail.Datastore.Name);
           // DesiredMax is the limit shown beside disk usage in the list, and Capacity is the
           // limit shown beside the VM count.
           serializerData.Add("DesiredMax", datastoreDetail.Datastore.DesiredMax);
           serializerData.Add("capacity", datastoreDetail.Datastore.Capacity);
           serializerData.Add("tags", datastoreDetail.Tag);
        }
        else
        {
            serializerData.Add("errorMsg", "");
        }
    }

    /// <summary>
    /// Reads the current detail, overwrites the two limits and the tag from form fields, and writes
    /// the whole detail back through UpdateDatastoreDetail.
    /// </summary>
    private void SaveDatastoreInfo(Guid datastoreId)
    {
        IVMManager vmManage = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        DatastoreDetail datastoreDetail = vmManage.QueryDatastoreDetail(Guid.Empty, datastoreId);
        // Creates an empty DiskPartition when none is attached, so the assignments below do not
        // hit a null Datastore.
        if (datastoreDetail.Datastore == null)
        {
            DiskPartition datastore = new DiskPartition();
            datastoreDetail.Datastore = datastore;
        }

        // txt_UseageMax feeds DesiredMax and txt_VMCountMax feeds Capacity. The list shows
        // Capacity as the VM-count limit, not as a size.
        datastoreDetail.Datastore.DesiredMax = TALTANORUtility.ParseStringToInt(Request["txt_UseageMax"]);
        datastoreDetail.Datastore.Capacity = TALTANORUtility.ParseStringToInt(Request["txt_VMCountMax"]);
        // The tag is saved exactly as sent, which may be null when the field is absent.
        datastoreDetail.Tag = Request["txt_Tag"];
        vmManage.UpdateDatastoreDetail(datastoreDetail);
    }

    /// <summary>
    ///  Creat LunList As  TALTANORTableView 
    /// </summary>
    /// <param name="groupid">ResourcePool id</param>
    /// <returns> TALTANORTableView  </returns>
    private TALTANORTableView InitLunListTable(Guid groupid)
    {
        // The LUN model is created with seven columns, 0 to 6.
        LunListTable LunListTable = new LunListTable(7);
        IGroupManager gm = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // The array can be null. GetLUNtablelistRowID turns null into an empty id array.
        LunSetting[] luninfo = gm.EnumerateLunSetting(groupid);
        
        int maxRow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Operting",
            "GroupTab.LunListTnfo.PageSizes");

        // Sorts by column 0, the LUN name, before wrapping the model in a paged view.
        LunListTable.SetObjects(luninfo, GetLUNtablelistRowID(luninfo));
        LunListTable.Sort(0, true);

        TALTANORTableView lunlistcontent = TALTANORUtility.CreateTALTANORTableView(LunListTable, maxRow);

        TALTANORUtility.SaveDetailTableView(lunlistcontent, "lunlisttable");

        return lunlistcontent;
    }

    /// <summary>
    /// Creat LunList  RowID 
    /// </summary>
    /// <param name="lunInfo">lun list</param>
    /// <returns>LunList RowID </returns>
    private string[] GetLUNtablelistRowID(LunSetting[] lunInfo)
    {
        List<string> rowIds = new List<string>();

        // A null array yields an empty id array rather than an exception.
        if (lunInfo != null)
        {
            foreach (LunSetting lun in lunInfo)
            {
                rowIds.Add(TALTANORUtility.GuidToString(lun.DiskPartitionId));
            }
        }

        return rowIds.ToArray();
    }

    /// <summary>
    /// Edit Lun Tag 
    /// </summary>
    /// <param name="serializerData">Hashtable detail data</param>
    private void EditLunTag(Hashtable serializerData)
    {
        // Reads the LUN id, the new tag and the group id from the request. The group id is used
        // only to rebuild the table afterwards.
        string editLunId = Request["editLunId"];
        string tagName = Request["tagName"];
        string groupid = Request["id"];

        // Null or empty tags both become string.Empty, so clearing the field clears the tag.
        if (string.IsNullOrEmpty(tagName))
        {
            tagName = string.Empty;
        }
        IGroupManager gm = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        // Builds a fresh LunSetting with only the partition id and the tag set, and passes it to
        // UpdateLunSetting.
        LunSetting setting = new LunSetting();
        setting.DiskPartitionId = TALTANORUtility.StringToGuid(editLunId);
        setting.TagName = tagName;
        gm.UpdateLunSetting(setting);

        // Rebuilds the LUN table after the update so the client receives the new tag.
        serializerData.Add("lunlisttable", InitLunListTable(TALTANORUtility.StringToGuid(groupid)));
    }

    /// <summary>
    /// Base info table model.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BaseInfoTableModel()
        {
        }

        /// <summary>
        /// Produces four text rows in a fixed order: name, type, vCPU unit and description. The
        /// object must be a ResourcePoolCompound, since the "as" cast to null would fail at the
        /// first member access.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            ResourcePoolCompound resourcePool = obj as ResourcePoolCompound;

            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();

            TALTANORTableRow nameRow = TALTANORTableRow.CreatTextRow(Messages.Text_Name, resourcePool.Name);
            rows.Add(nameRow);

            string resourcePoolTypeMessage = GetResourceMessageByType(resourcePool.ResourcePoolType);
            TALTANORTableRow typeRow = TALTANORTableRow.CreatTextRow(Messages.Text_Type, resourcePoolTypeMessage);
            rows.Add(typeRow);

            TALTANORTableRow unitRow = null;
            // When the allocation type is VcpuSpeed, the value is shown with the MHz unit. For any
            // other type the bare number is shown, so a value of 500 shows as "500" + " " +
            // Text_Unit_MHz only in the VcpuSpeed case.
            if (resourcePool.ResourcePoolSetting.Type.Equals( ZenvoNor.VcpuAllocationType.VcpuSpeed ))
            {
                unitRow = TALTANORTableRow.CreatTextRow(Messages.Text_vCPUUnit, resourcePool.ResourcePoolSetting.VcpuAllocationValue.ToString() + " " + Messages.Text_Unit_MHz);
            }
            else
            {
                unitRow = TALTANORTableRow.CreatTextRow(Messages.Text_vCPUUnit, resourcePool.ResourcePoolSetting.VcpuAllocationValue.ToString());
            }
            
            rows.Add(unitRow);

            TALTANORTableRow descriptionRow = TALTANORTableRow.CreatTextRow(Messages.Text_Description, resourcePool.Description);
            rows.Add(descriptionRow);

            return rows.ToArray();
        }

        /// <summary>
        /// Maps the pool type to a localized label.
        /// </summary>
        private string GetResourceMessageByType(ResourcePoolType resourcePoolType)
        {
            switch (resourcePoolType)
            {
                case ResourcePoolType.Dedicated :
                    return Messages.Text_ResourcePoolType_Dedicated;

                case ResourcePoolType.Shared:
                    return Messages.Text_ResourcePoolType_Shared;

                // Any type other than Dedicated or Shared is labeled as Shared.
                default:
                    return Messages.Text_ResourcePoolType_Shared;
            }
        }
    }

    /// <summary>
    ///     ResourcePoolTotalTableModel
    /// </summary>
    private class ResourcePoolTotalTableModel : TALTANORTableModel
    {
        /// <summary>
        /// The page reference is used for localized resources and passed to progress-cell creation.
        /// </summary>
        Operating_Action_GroupTabAction_ResourcePoolAction page;
        /// <summary>
        /// Threshold settings keyed by resource type, used by the in-use, reserved and used
        /// columns.
        /// </summary>
        Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfo;
        public ResourcePoolTotalTableModel(int columnCount, Operating_Action_GroupTabAction_ResourcePoolAction page, Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfo)
            : base(columnCount)
        {
            this.page = page;
            this.resourcePoolInfo = resourcePoolInfo;
        }

        /// <summary>
        /// Draws one cell of a ResourceCapacity row. Columns 0 to 5 are name, capacity, in use,
        /// free, reserved and used. The last four show a percentage of Capacity.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            ResourceCapacity rep = obj as ResourceCapacity;
            // gray share pool LogicalDisk
            if (rep.resourcePool.Type.Equals(ResourceType.Capacity))
            {
                // Rows of type Capacity produce no cell in any column.
                return null;
            }
            // rate is overwritten in every column that uses it.
            float rate = float.Epsilon;
            string convertValue = "";
            string sloopName = "";
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(rep.type);
                    cell.title = rep.type;
                    break;
                case 1:
                    // capacity
                    convertValue = GroupUitlity.ChangeMBToGBByType(rep.resourcePool.Type, rep.resourcePool.Capacity);
                    cell = TALTANORTableCell.CreateNumberCell(convertValue + " " + rep.units);
                    cell.css = "right";
                    break;
                case 2:
                    // inuse
                    convertValue = GroupUitlity.ChangeMBToGBByType(rep.resourcePool.Type, rep.resourcePool.CurrentlyConsumed);
                    rate = TALTANORUtility.GetRatePercent(rep.resourcePool.CurrentlyConsumed, rep.resourcePool.Capacity);
                    sloopName = convertValue + " " + rep.units;
                    // The dictionary indexer throws KeyNotFoundException when the thresholds have
                    // no entry for this row's type. The same lookup appears in the reserved and
                    // used columns.
                    cell = TALTANORUtility.CreateResourcePoolProgressCell(rate, sloopName, page, resourcePoolInfo[rep.resourcePool.Type]);
                    break;
                case 3:
                    // free
                    string format_F0 = page.GetLocalResourceObject("Text_Format_F0") as string;
                    long free = rep.resourcePool.Capacity - rep.resourcePool.CurrentlyConsumed;
                    // Free is clamped at zero. With Capacity 100 and CurrentlyConsumed 120, free
                    // is -20 and becomes 0, so the cell shows zero free and GetRatePercent(0,
                    // 100).
                    free = free < 0 ? 0 : free;
                    convertValue = GroupUitlity.ChangeMBToGBByType(rep.resourcePool.Type, free);
                    rate = TALTANORUtility.GetRatePercent(free, rep.resourcePool.Capacity);

                    // The free column uses a plain progress cell with the page's Text_Format_F0
                    // string and a width argument of 50, without thresholds.
                    cell = TALTANORTableCell.CreateProgressCell(string.Format(format_F0, rate), 50, convertValue + " " + rep.units);
                    break;
                case 4:
                    // reserved
                    convertValue = GroupUitlity.ChangeMBToGBByType(rep.resourcePool.Type, rep.resourcePool.Reserved);
                    rate = TALTANORUtility.GetRatePercent(rep.resourcePool.Reserved, rep.resourcePool.Capacity);
                    sloopName = convertValue + " " + rep.units;
                    cell = TALTANORUtility.CreateResourcePoolProgressCell(rate, sloopName, page, resourcePoolInfo[rep.resourcePool.Type]);
                    break;
                case 5:
                    // used
                    convertValue = GroupUitlity.ChangeMBToGBByType(rep.resourcePool.Type, rep.resourcePool.Used);
                    rate = TALTANORUtility.GetRatePercent(rep.resourcePool.Used, rep.resourcePool.Capacity);
                    sloopName = convertValue + " " + rep.units;
                    cell = TALTANORUtility.CreateResourcePoolProgressCell(rate, sloopName, page, resourcePoolInfo[rep.resourcePool.Type]);
                    break;
                // Column 6 and any higher index fall through and return null.
                default:
                    break;
            }

            return cell;
        }
    }

    /// <summary>
    ///  Subreource pool class
    /// </summary>
    private class SubResourcePool
    {
        /// <summary>
        /// Pairs a sub-pool compound with the server group it is applied to. serverGroup may be
        /// null.
        /// </summary>
        private ResourcePoolCompound resourcePoolCompoundField;

        private ServerGroup serverGroupField;

        public ResourcePoolCompound resourcePoolCompound
        {
            get
            {
                return this.resourcePoolCompoundField;
            }
            set
            {
                this.resourcePoolCompoundField = value;
            }
        }

        public ServerGroup serverGroup
        {
            get
            {
                return this.serverGroupField;
            }
            set
            {
                this.serverGroupField = value;
            }
        }
    }

    /// <summary>
    /// Subreource pool model
    /// </summary>
    private class SubResourcePoolTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="columnCount">columnCount</param>
        public SubResourcePoolTableModel(int columnCount) : base(columnCount)
        {
        }

        /// <summary>
        /// Columns 0 to 6 are name, VM hosts, vCPU, memory, storage, applied group and an edit
        /// link. Only the name and group columns set sort values here.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            SubResourcePool subResourcePool = obj as SubResourcePool;

            switch (column)
            {
                case 0:
                    cell = CreateNameCell(subResourcePool);
                    // Sorting by column 0 compares the displayed name text.
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    //VM Hosts
                    cell = CreateResourcePoolCell(subResourcePool.resourcePoolCompound.ResourcePools, ResourceType.ComputerSystem, "");
                    break;
                case 2:
                    //vCPU
                    cell = CreateResourcePoolCell(subResourcePool.resourcePoolCompound.ResourcePools, ResourceType.Vcpu, "");
                    break;
                case 3:
                    //Memory
                    cell = CreateResourcePoolCell(subResourcePool.resourcePoolCompound.ResourcePools, ResourceType.Memory, " " + Messages.Text_Unit_MB);
                    break;
                case 4:
                    //Storage
                    cell = CreateResourcePoolCell(subResourcePool.resourcePoolCompound.ResourcePools, ResourceType.LogicalDisk, " " + Messages.Text_Unit_GB);
                    break;
                case 5:
                    //Apply to Group
                    cell = CreateApplyGroupCell(subResourcePool);
                    break;
                case 6:
                    //property
                    cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:subResourcePoolEditClick('" + subResourcePool.resourcePoolCompound.Identifier.ToString("N") + "')", Images.Img_Property, Messages.Button_Edit);
                    cell.css = "center";
                    break;
            }

            return cell;
        }

        /// <summary>
        /// Links the sub-pool name to a client-side call that receives the same GuidToString form
        /// used for the row id.
        /// </summary>
        private TALTANORTableCell CreateNameCell(SubResourcePool subResourcePool)
        {
            TALTANORTableCell cell = TALTANORTableCell.CreateLinkCell(subResourcePool.resourcePoolCompound.Name, "javascript:showSubResourcePoolPage('" + TALTANORUtility.GuidToString(subResourcePool.resourcePoolCompound.Identifier) + "')");

            return cell;
        }

        /// <summary>
        /// Create subresourcepool table cell
        /// </summary>
        private TALTANORTableCell CreateResourcePoolCell(ResourcePool[] resourcePools, ResourceType type, string unit)
        {
            // Starts as the Symbol_None placeholder, which is returned when the array is null or
            // has no pool of the requested type.
            TALTANORTableCell resourcePoolCell = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None);

            if (resourcePools != null)
            {
                // Returns on the first pool whose Type matches. Any later pool of the same type is
                // ignored.
                foreach (ResourcePool rp in resourcePools)
                {
                    if (type.Equals(rp.Type))
                    {
                        // ReArrangement LogicalDisk unit GB
                        if (type.Equals(ResourceType.LogicalDisk))
                        {
                           // Storage is converted through GetStorageGBVale and the GB unit is
                           // appended after the "consumed/capacity" pair.
                           return  resourcePoolCell = TALTANORTableCell.CreateNumberCell(GetStorageGBVale(rp) + unit);
                        }
                        else
                        {
                            // Other types show raw numbers. Memory with 2048 consumed of 4096
                            // becomes "2048" + Symbol_Slash + "4096" + " " + Text_Unit_MB.
                            return resourcePoolCell = TALTANORTableCell.CreateNumberCell(rp.CurrentlyConsumed + Messages.Symbol_Slash + rp.Capacity + unit);
                        }
                    }
                }
            }
            return resourcePoolCell;
        }

        /// <summary>
        /// Builds "consumed/capacity" with both values run through GroupUitlity.ChangeMBToGBByType
        /// for LogicalDisk. The caller appends the unit.
        /// </summary>
        private string GetStorageGBVale(ResourcePool resourcePool)
        {
            StringBuilder storage = new StringBuilder("");
            storage.Append( GroupUitlity.ChangeMBToGBByType(ResourceType.LogicalDisk, resourcePool.CurrentlyConsumed) );
            storage.Append( Messages.Symbol_Slash );
            storage.Append( GroupUitlity.ChangeMBToGBByType(ResourceType.LogicalDisk, resourcePool.Capacity) );

            return storage.ToString();
        }

        /// <summary>
        /// Create apply group cell
        /// </summary>
        private TALTANORTableCell CreateApplyGroupCell(SubResourcePool subResourcePool)
        {
            // Every branch below assigns this cell before it is returned.
            TALTANORTableCell applyGroupCell = null ;

            if (subResourcePool.serverGroup != null)
            {
                string actionUrl = "";
                // General and Category groups link to a perspective change that opens the group
                // itself, using its identifier for both Guid arguments.
                if (subResourcePool.serverGroup.Type.Equals(ServerGroupType.General) ||
                    subResourcePool.serverGroup.Type.Equals(ServerGroupType.Category))
                {
                    actionUrl = TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating", subResourcePool.serverGroup.Identifier, subResourcePool.serverGroup.Identifier);
                    applyGroupCell = TALTANORTableCell.CreateLinkCell(subResourcePool.serverGroup.Name, actionUrl);
                }
                else if (subResourcePool.serverGroup.Type == ServerGroupType.Physical ||
                         subResourcePool.serverGroup.Type == ServerGroupType.VM ||
                         subResourcePool.serverGroup.Type == ServerGroupType.VMServer)
                {
                    // Physical, VM and VMServer groups open their parent group in the Operating
                    // perspective and then the model property page. Both ids are written in "N"
                    // format.
                    actionUrl = "javascript:changePerspectiveAndOpenDetailView('Operating','" + subResourcePool.serverGroup.ParentGroupId.ToString("N") + "', openModelPropertyPage, true, {id:'" + subResourcePool.serverGroup.Identifier.ToString("N") + "', groupId:'" + subResourcePool.serverGroup.ParentGroupId.ToString("N") + "'})";
                    applyGroupCell = TALTANORTableCell.CreateLinkCell(subResourcePool.serverGroup.Name, actionUrl);
                }
                else
                {
                    // Any other group type is shown as plain, unlinked text.
                    applyGroupCell = TALTANORTableCell.CreateTextCell(subResourcePool.serverGroup.Name);
                }
                applyGroupCell.SetSortValue(applyGroupCell.text);
            }
            else
            {
                // When no group is applied, Symbol_None is shown with an empty sort value.
                applyGroupCell = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None);
                applyGroupCell.SetSortValue("");
            }

            return applyGroupCell;
        }
    }

    /// <summary>
    ///  VMResource Info TableModel
    /// </summary>
    private class VMResourceInfoTableModel : TALTANORTableModel
    {
        /// <summary>
        /// The page supplies the localized format strings. groupId is written into the performance
        /// link.
        /// </summary>
        Operating_Action_GroupTabAction_ResourcePoolAction page;
        Guid groupId;

        public VMResourceInfoTableModel(Operating_Action_GroupTabAction_ResourcePoolAction page, int columnCount, Guid groupId) : base(columnCount)
        {
            this.page = page;
            this.groupId = groupId;
        }

        /// <summary>
        /// Columns 0 to 9 are name, status, power, CPU, CPU usage, memory, memory usage, uptime, a
        /// performance link and a datastore settings link. When summary data is missing, the
        /// numeric columns show an empty cell with a sort value of -1, -1F or TimeSpan.Zero.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            MachineSummaryInfo summaryinfo = obj as MachineSummaryInfo;
            Machine machine = summaryinfo.Machine;
            MachineSummary summary = summaryinfo.Summary;

            // The three formats are looked up for every cell, whichever column is asked for. The
            // memory usage column formats with Text_Format_F0, not Text_Format_F0_MB.
            object format_F0_MHz = page.GetLocalResourceObject("Text_Format_F0_MHz");
            object format_F0 = page.GetLocalResourceObject("Text_Format_F0");
            object format_F0_MB = page.GetLocalResourceObject("Text_Format_F0_MB");

            // The default cell is the one column 8 fills in directly, and it is what any other
            // column index returns.
            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateLinkCell(machine.Name, TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Resource", machine.Identifier, machine.Identifier));
                    cell.SetSortValue(machine.Name);
                    cell.title = machine.Name;
                    break;
                case 1:
                    cell = MachineUtility.CreateMachineSummaryStatusCell(machine);
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    cell = MachineUtility.CreateMachinePowerStatusCell(machine);
                    cell.SetSortValue(cell.text);
                    break;
                case 3:
                    // CPU
                    if (summary != null && summary.PhysicalCpu != null)
                    {
                        // Total CPU is clock speed times logical processors. 2400 and 8 give
                        // 19200, which is formatted as a string through Text_Format_F0 and sorted
                        // as the int 19200.
                        int cpuTotal = summary.PhysicalCpu.MaxClockSpeed * summary.PhysicalCpu.NumLogicalProcessors;

                        cell = TALTANORTableCell.CreateNumberCell(String.Format((string)format_F0, cpuTotal.ToString()));
                        cell.SetSortValue(cpuTotal);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateNumberCell("");
                        // -1 keeps rows without CPU data together, below every real total in
                        // ascending order.
                        cell.SetSortValue( -1 );
                    }
                    break;
                case 4:
                    // CPU Usage
                    if (summary != null && summary.QuickStats != null && !Single.IsNaN(summary.QuickStats.CpuUsage) && !Single.IsNaN(summary.QuickStats.CpuUsageMHz))
                    {
                        cell = TALTANORTableCell.CreateProgressCell(String.Format((string)format_F0, summary.QuickStats.CpuUsage), 50, String.Format((string)format_F0, summary.QuickStats.CpuUsageMHz));
                        cell.SetSortValue(summary.QuickStats.CpuUsageMHz);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateNumberCell("");
                        // -1F is used because the usage values, tested with Single.IsNaN, are
                        // floats. A NaN in either usage value also leads to the empty cell.
                        cell.SetSortValue( -1F );
                    }
                    break;
                case 5:
                    // MemoryGB

                    if (summary != null && summary.Memory != null)
                    {
                        cell = TALTANORTableCell.CreateNumberCell(String.Format((string)format_F0, summary.Memory.VirtualQuantity));
                        cell.SetSortValue(summary.Memory.VirtualQuantity);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateNumberCell("");
                        cell.SetSortValue(-1);
                    }
                    break;
                case 6:
                    // MemoryUsage
                    if (summary != null && summary.QuickStats != null && !Single.IsNaN(summary.QuickStats.MemoryUsage) && !Single.IsNaN(summary.QuickStats.MemoryUsageMB))
                    {
                        cell = TALTANORTableCell.CreateProgressCell(String.Format((string)format_F0, summary.QuickStats.MemoryUsage), 50, String.Format((string)format_F0, summary.QuickStats.MemoryUsageMB));
                        cell.SetSortValue(summary.QuickStats.MemoryUsageMB);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateNumberCell("");
                        cell.SetSortValue(-1F);
                    }
                    break;
                case 7:
                    // Uptime
                    if (summary != null && summary.MachineBasic != null)
                    {
                        cell = TALTANORTableCell.CreateNumberCell(TALTANORUtility.GetTimeSpan(summary.MachineBasic.Uptime));
                        cell.SetSortValue(summary.MachineBasic.Uptime);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateNumberCell("");
                        cell.SetSortValue(TimeSpan.Zero);
                    }
                    break;
                case 8:
                    //Performance
                    if (machine != null)
                    {
                        // Column 8 looks up the machine's server definition through the machine
                        // manager each time the cell is drawn. The performance view receives the
                        // server's identifier, not the machine's.
                        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
                        ServerDefinition server = machineManager.GetServerDefinitionByMachineId(machine.Identifier);
                        Guid guid = server.Identifier;

                        // Fills the pre-created cell as an image whose onclick opens the
                        // performance graph in hostSum mode. The host and group ids are passed in
                        // "N" format in both the parameters and actionParameters objects.
                        cell.type = "image";
                        cell.onclick = "javascript:openSettingView('Operating/PerformanceGraph.aspx','Operating/Action/PerformanceGraphAction.aspx',{parameters:{'mode':'hostSum','hostid':'" + guid.ToString("N") + "','groupid':'" + groupId.ToString("N") + "'},actionParameters:{'mode':'hostSum','hostid':'" + guid.ToString("N") + "','groupid':'" + groupId.ToString("N") + "'}})";
                        cell.src = Images.Img_ShowPerfInfo;
                        cell.alt = Messages.MenuItem_Performance_HostSummary;
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(Messages.Symbol_None);
                        cell.css = "center";
                    }
                    break;
                case 9:
                    // Lun Bind setting
                    cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:openDataStoreSetting('" + TALTANORUtility.GuidToString(machine.Identifier) + "')", Images.Img_Property, Messages.Text_DatastoreSetting);
                    cell.css = "center";
                    break;
                default:
                    break;
            }

            return cell;
        }
    }

    /// <summary>
    ///  DataStoreListTableModel
    /// </summary>
    private class DataStoreListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Eight columns, 0 to 7: name, size, usage, free, usage percent against its limit, VM
        /// count against its limit, tag and an edit link.
        /// </summary>
        public DataStoreListTableModel(int columnCount) : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            DatastoreDetail dStore = obj as DatastoreDetail;
            DiskPartition dataStore = new DiskPartition();
            // An entry with no Datastore yields null for every column, matching
            // GetDataStoreListTableRowIds, which gives such entries no row id.
            if (dStore.Datastore == null) return null;

            dataStore = dStore.Datastore;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(dataStore.Name);
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    // A negative Size marks an unknown value and is shown as Symbol_None with a
                    // sort value of -1D.
                    if (dataStore.Size < 0)
                    {
                        cell = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None);
                        cell.SetSortValue(-1D);
                    }
                    else
                    {
                        // Size is divided by 1024 and shown with two decimals. A Size of 20480
                        // shows as "20.00" and sorts as 20.0.
                        double capacity = (double)dataStore.Size / (double)(1024);
                        cell = TALTANORTableCell.CreateNumberCell(capacity.ToString("F2"));
                        cell.SetSortValue(capacity);
                    }
                    break;
                case 2:
                    if (dataStore.Usage < 0)
                    {
                        cell = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None);
                        cell.SetSortValue(-1);
                    }
                    else
                    {
                        double useage = (double)dataStore.Usage / (double)(1024);
                        cell = TALTANORTableCell.CreateNumberCell(useage.ToString("F2"));
                        cell.SetSortValue(useage);
                    }
                    break;
                case 3:
                    // Free is Size minus Usage divided by 1024. A negative result, for example
                    // when Usage is unknown and Size is negative, shows as Symbol_None.
                    double free = (double)(dataStore.Size - dataStore.Usage) / (double)(1024);
                    if (free < 0)
                    {
                        cell = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None);
                        cell.SetSortValue(-1);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateNumberCell(free.ToString("F2"));
                        cell.SetSortValue(free);
                    }
                    break;
                case 4:
                    // DesiredMax is the usage-percent limit written by SaveDatastoreInfo. A
                    // negative limit shows as Symbol_None.
                    string limitDisk = dataStore.DesiredMax < 0 ? Messages.Symbol_None : dataStore.DesiredMax.ToString();

                    if (dataStore.Size <= 0 || dataStore.Usage < 0)
                    {
                        cell = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None + Messages.Symbol_Slash + limitDisk);
                        cell.SetSortValue(-1);
                    }
                    else
                    {
                        // Usage as a whole percent of Size. Usage 512 and Size 2048 give 25, shown
                        // as "25" + Symbol_Slash + limit. A zero or negative Size is handled by
                        // the branch above.
                        double diskUsage = (double)(dataStore.Usage * 100) / (double)dataStore.Size;
                        cell = TALTANORTableCell.CreateNumberCell(diskUsage.ToString("F0") + Messages.Symbol_Slash + limitDisk);
                        cell.SetSortValue(diskUsage);
                    }
                    break;
                case 5:
                    // Capacity holds the VM-count limit. A negative value is shown as "0".
                    string limitVMCount = dataStore.Capacity < 0 ? "0" : dataStore.Capacity.ToString();

                    if (dStore.VMCount <= 0)
                    {
                        cell = TALTANORTableCell.CreateNumberCell("0/" + limitVMCount);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateNumberCell(dStore.VMCount.ToString("F0") + Messages.Symbol_Slash + limitVMCount);
                    }

                    // Rows with no VMs sort as -1, below any row with one or more VMs.
                    int sortValueVMCount = dStore.VMCount <= 0 ? -1 : dStore.VMCount;
                    cell.SetSortValue(sortValueVMCount);
                    break;
                case 6:
                    string tag = dStore.Tag;
                    cell = TALTANORTableCell.CreateTextCell(tag);
                    cell.title = tag;
                    cell.SetSortValue(tag);
                    break;
                case 7:
                    cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:openEditDatastorePage('" + TALTANORUtility.GuidToString(dataStore.Identifier) + "')", Images.Img_Property, Messages.Button_Edit);
                    cell.css = "center";
                    break;
                default:
                    break;
            }

            return cell;
        }
    }

    /// <summary>
    /// VirtualNetworkInfo Table Model
    /// </summary>
    private class VirtualNetworkInfoTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public VirtualNetworkInfoTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Columns 0 to 7 are port group name, port group type, switch, VLAN type, VLAN id, network
        /// name, network group and an edit link. Fields of a missing DeviceVlan or Network show as
        /// empty text.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            // The object must be a VlanDetail, because a failed "as" cast would throw at the first
            // member access.
            VlanDetail vlanDetail = obj as VlanDetail;

            switch (column)
            {
                case 0:
                    if (vlanDetail.DeviceVlan != null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(vlanDetail.DeviceVlan.Name);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    if (vlanDetail.DeviceVlan != null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(NetworkUtility.NetworkTypeToString(vlanDetail.DeviceVlan.PortGroupType));
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    cell = TALTANORTableCell.CreateTextCell(vlanDetail.SwitchName);
                    cell.SetSortValue(cell.text);
                    break;
                case 3:
                    if (vlanDetail.DeviceVlan != null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(NetworkUtility.VlanTypeToString(vlanDetail.DeviceVlan.Type));
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 4:
                    // The VLAN id cell is built by NetworkUtility even when DeviceVlan is null,
                    // and no sort value is set here.
                    cell = NetworkUtility.CreateVlanIdCell(vlanDetail.DeviceVlan);
                    break;
                case 5:
                    string networkName = "";
                    if (vlanDetail.Network != null)
                    {
                        networkName = vlanDetail.Network.Name;
                    }
                    cell = TALTANORTableCell.CreateTextCell(networkName);
                    cell.SetSortValue(cell.text);
                    break;
                case 6:
                    string groupName = "";
                    // The group name is read from the network's ExtendedParameters under
                    // "GroupName" and left empty when the key is absent.
                    if (vlanDetail.Network != null && vlanDetail.Network.ExtendedParameters.ContainsKey("GroupName"))
                    {
                        groupName = vlanDetail.Network.ExtendedParameters["GroupName"];
                    }
                    cell = TALTANORTableCell.CreateTextCell(groupName);
                    cell.SetSortValue(cell.text);
                    break;
                case 7:
                    // The edit link is offered only for rows with a logical network. It passes the
                    // network id in GuidToString form.
                    if (vlanDetail.Network != null)
                    {
                        cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:logicNetworkEditClick('" + TALTANORUtility.GuidToString(vlanDetail.Network.Identifier) + "')", Images.Img_Property, Messages.Button_Edit);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    cell.css = "center";
                    break;
                default:
                    break;
            }

            return cell;
        }

    }

    /// <summary>
    ///  LunList Total Table Model
    /// </summary>
    private class LunListTable : TALTANORTableModel
    {
        /// <summary>
        /// Seven columns, 0 to 6: name, disk array, size, status, tenant, tag and an edit image.
        /// </summary>
        public LunListTable(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            LunSetting lu = obj as LunSetting;

            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(lu.Name);
                    cell.SetSortValue(cell.text);
                    cell.title = lu.Name;
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(lu.DiskArrayName);
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    // Size is cast to long and converted from MB to GB for display, while sorting
                    // uses the unconverted Size.
                    cell = TALTANORTableCell.CreateNumberCell(TALTANORUtility.ChangeUnitMBToGB((long)lu.Size));
                    cell.SetSortValue(lu.Size); 
                    break;
                case 3:
                    cell = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetLunStatusString(lu.LunStatus));
                    cell.SetSortValue(cell.text);
                    break;
                case 4:
                    cell = TALTANORTableCell.CreateTextCell(lu.TenantName);
                    cell.SetSortValue(cell.text);
                    break;
                case 5:
                    // The tag is passed as both the text and the second argument of
                    // CreateTextCell.
                    cell = TALTANORTableCell.CreateTextCell(lu.TagName, lu.TagName);
                    cell.SetSortValue(cell.text);
                    break;
                case 6:
                    cell = TALTANORTableCell.CreateImageCell(Images.Img_Property, Messages.Text_Property);
                    // The onclick passes the LUN's DiskPartitionId in the same GuidToString form
                    // used for its row id. The edit is then handled by the "luntagedit" action
                    // through EditLunTag.
                    cell.onclick = string.Format("javascript:editLunTag('{0}');", TALTANORUtility.GuidToString(lu.DiskPartitionId));
                    break;
            }

            return cell;
        }

    }
}
