/*
 * Answers a request for a resource pool detail page and returns JSON. Page_Load picks an operation
 * from the "action" request parameter and fills one Hashtable with named results. It then writes
 * that Hashtable to the response through the JsonSerializer singleton. The "show" action builds
 * four tables from IGroupManager: base info, resource capacity, machine profiles with estimated VM
 * counts, and sub-pools. The divide and edit actions hand table building to
 * SubResourcePoolUtility, and the submit actions build a ResourcePoolCompound from request fields
 * and pass it to the manager. The static allTagMaxValue list is shared by every request in the
 * application domain and is replaced with a fresh list before each divide or edit call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;

using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Business;
using ZenvoNor;
using ZenvoNor.Model;

public partial class Operating_Action_GroupTabAction_SubResourcePoolAction : TALTANORPage
{
    /// <summary>
    /// Every branch that returns normally ends with the same serialization, so the create, update
    /// and checkMonitorProfile actions, and any unknown action, respond with the serialized form of
    /// an empty Hashtable. An exception thrown in a branch leaves the method before Response.Write
    /// runs.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // The keys added here become the property names the client reads from the JSON.
        // Hashtable.Add throws ArgumentException on a duplicate key, so each key can be added only
        // once per request.
        Hashtable serializerData = new Hashtable();

        // Parsed once and used by the show, divide, create and edit branches. The deleteselected
        // branch parses the same parameter again on its own.
        Guid resourcePoolId = TALTANORUtility.StringToGuid(Request["resourcePoolId"]);
        Guid subPoolId = Guid.Empty;
        Guid currentGroupId = TALTANORUtility.StringToGuid(Request["id"]);


        // A missing or unmatched value falls through to the default case and produces no data.
        string actionType = Request["action"];
        switch (actionType)
        {
            case "show":
                ShowResourcePoolInformation(resourcePoolId, serializerData);
                // Stores the raw request string, not the parsed Guid, so the client gets back
                // exactly the text it sent.
                serializerData.Add("resourcepoolid", Request["resourcePoolId"]);
                break;
            case "showdividesubresourcepool":
                // The static list is replaced with an empty one, and that same instance is handed
                // to InitDivideInformation as datastoreTagInfo.
                allTagMaxValue = new List<DataStorageTag>();
                InitDivideInformation(resourcePoolId, allTagMaxValue, serializerData);
                break;
            case "createSubResourcePoolSubmit":
                CreateSubResourcePool(resourcePoolId);
                break;
            case "showeditsubresourcepool":
                allTagMaxValue = new List<DataStorageTag>();
                // The sub-pool id is read only by the edit and update branches. Every other branch
                // leaves subPoolId as Guid.Empty.
                subPoolId = TALTANORUtility.StringToGuid(Request["subPoolId"]);
                InitSubResourcePoolEdit(resourcePoolId, subPoolId, serializerData, allTagMaxValue);
                break;
            case "updateSubResourcePoolSubmit":
                subPoolId = TALTANORUtility.StringToGuid(Request["subPoolId"]);
                UpdateSubResourcePool(subPoolId);
                break;
            case "deleteselected":
                DeleteSubResourcePools();
                Guid poolId = TALTANORUtility.StringToGuid(Request["resourcePoolId"]);
                // The list is rebuilt after the deletion so the response no longer contains the
                // removed pools. The rebuild also re-caches the table view under
                // "subresourcepooltable".
                serializerData.Add("subresourcepoollist", initSubResourcePoolTable(poolId));
                break;
            case "checkMonitorProfile":
                IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
                MonitoringProfile monitoringProfile = profileManager.GetResourcePoolMonitoringProfile();
                // This branch only validates. It throws TALTANORWebException when there is no
                // profile or the profile has no MonitoringSettings, and on success it adds nothing
                // to the response.
                if (monitoringProfile == null || monitoringProfile.MonitoringSettings == null)
                {
                    throw new TALTANORWebException(Resources.Performance.Msg_Error_InvalidMonitorProfile);
                }
                break;
            default:
                break;
        }

        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    #region Method For Resource Pool Information
    /// <summary>
    /// Adds these keys to serializerData: basicInfoTable, isprivate, resourcePool, enabledvmcount,
    /// nodepath, resourcepoolName, subresourcepoolpagesizes and subresourcepoollist.
    /// </summary>
    private void ShowResourcePoolInformation(Guid poolId, Hashtable serializerData)
    {
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Dictionary<ResourcePoolCompound, ServerGroup> resourcePoolDic = manager.GetResourcePool(poolId);
        // Each call walks the dictionary again: index 0 holds the pool key and index 1 holds its
        // group. An empty dictionary yields null for both, and casting null succeeds.
        ResourcePoolCompound resourcePool = (ResourcePoolCompound)GetResourcePoolFromDictionary(resourcePoolDic)[0];
        ServerGroup serverGroup = (ServerGroup)GetResourcePoolFromDictionary(resourcePoolDic)[1];
        serializerData.Add("basicInfoTable", InitBaseInfoTable(resourcePool, serverGroup));

        // True only for ResourcePoolType.Dedicated. Shared and any other type give false.
        serializerData.Add("isprivate", (resourcePool.ResourcePoolType == ResourcePoolType.Dedicated));
        serializerData.Add("resourcePool", InitResourcePoolTable(resourcePool));
        serializerData.Add("enabledvmcount", InitEnableVMCountTable(poolId, serverGroup));

        // Topology pages build the path from "parentId". All other pages use "id" with
        // "javascript:void(0)" as the link target.
        if (Request["frompage"] == "topology")
        {
            serializerData.Add("nodepath", TopologyPopupUtility.GetNodepath(Request["parentId"], resourcePool.Name));
        }
        else
        {
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], resourcePool.Name, "javascript:void(0)"));
        }
        serializerData.Add("resourcepoolName", resourcePool.Name);

        // Uses the same request parameter and settings keys as initSubResourcePoolTable, so the
        // combobox selection and the table page size come from the same value.
        serializerData.Add("subresourcepoolpagesizes", TALTANORUtility.CreatePageSizeSelectComboBox("subresourcepoolpagesizescombobox", Request["subresourcepoolpagesizes"], "Operting", "GroupTab.SubResourcePoolList.PageSizes"));

        serializerData.Add("subresourcepoollist", initSubResourcePoolTable(poolId));
    }

    /// <summary>
    /// Returns a two-element array with the pool at [0] and its group at [1]. The loop overwrites
    /// both slots on each entry, so when there are several entries the last one enumerated wins. An
    /// empty dictionary leaves both slots null.
    /// </summary>
    private Object[] GetResourcePoolFromDictionary(Dictionary<ResourcePoolCompound, ServerGroup> poolDic)
    {
        // Get a bulk of resourcePool information from the dictionary.
        object[] poolObject = new object[2];
        foreach (ResourcePoolCompound resourcePool in poolDic.Keys)
        {
            poolObject[0] = resourcePool;
            poolObject[1] = poolDic[resourcePool];
        }
        return poolObject;
    }
    /// <summary>
    /// The group is passed to the model's constructor and the pool through SetObject. ConvertToRows
    /// later receives the pool and reads the group from its field.
    /// </summary>
    private TALTANORObjectTableView InitBaseInfoTable(ResourcePoolCompound resourcePool, ServerGroup group)
    {
        // Create tableModel and return tableView.
        BaseInfoTableModel tableModel = new BaseInfoTableModel(group, this);
        tableModel.SetObject(resourcePool);

        TALTANORObjectTableView tableView = new TALTANORObjectTableView();
        tableView.tableModel = tableModel;
        return tableView;
    }

    /// <summary>
    /// Produces four label/value rows in a fixed order: name, type, assigned server group,
    /// description. A null pool or null group turns the affected values into empty strings instead
    /// of failing.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private ServerGroup group;
        private TALTANORPage page;
        public BaseInfoTableModel(ServerGroup group, TALTANORPage page)
        {
            this.group = group;
            this.page = page;
        }

        public override TALTANORTableRow[] ConvertToRows(Object obj)
        {
            ResourcePoolCompound resourcePool = obj as ResourcePoolCompound;
            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();

            // Create a row about resource pool name in the first row
            string resourcePoolName = resourcePool != null ? resourcePool.Name : "";
            TALTANORTableRow nameRow = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Name, resourcePoolName);
            rows.Add(nameRow);

            // Second row, holding the pool type as localized text.
            string resourcePoolType = resourcePool != null ? GetResourceMessageByType(resourcePool.ResourcePoolType) : "";
            TALTANORTableRow typeRow = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Type, resourcePoolType);
            rows.Add(typeRow);

            // Create a row about server group in the third row
            string serverGroupName = group != null ? group.Name : "";
            TALTANORTableRow serverGroupRow = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_AssignServerGroup, serverGroupName);
            rows.Add(serverGroupRow);

            // Create a row about resource pool description in the fourth row
            string description = resourcePool != null ? resourcePool.Description : "";
            TALTANORTableRow descriptionRow = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Description, description);
            rows.Add(descriptionRow);

            return rows.ToArray();
        }

        /// <summary>
        /// Only Dedicated gets its own text. Shared and any value not listed both show the Shared
        /// text.
        /// </summary>
        private string GetResourceMessageByType(ResourcePoolType resourcePoolType)
        {
            switch (resourcePoolType)
            {
                case ResourcePoolType.Dedicated:
                    return Resources.Messages.Text_ResourcePoolType_Dedicated;
                case ResourcePoolType.Shared:
                    return Resources.Messages.Text_ResourcePoolType_Shared;
                default:
                    return Resources.Messages.Text_ResourcePoolType_Shared;
            }
        }
    }

    /// <summary>
    /// The threshold dictionary, keyed by ResourceType, goes to the model so the progress cells can
    /// use per-type thresholds. The model is given 6 columns, matching the cases in
    /// ResourcePoolTableModel.
    /// </summary>
    private TALTANORTableView InitResourcePoolTable(ResourcePoolCompound resourcePool)
    {
        // Create table model and return tableView.
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfo = manager.GetResourceSummaryThreshold(resourcePool.Identifier);

        ResourcePoolTableModel tableModel = new ResourcePoolTableModel(6, this, resourcePoolInfo);
        // RemovevCPUAndCapacity returns the same object it receives, so this also changes
        // ResourcePools on the pool object held by ShowResourcePoolInformation.
        resourcePool = RemovevCPUAndCapacity(resourcePool);
        // SetObjects receives the capacities and row ids built from the same array, so each id
        // lines up with its object by index.
        ResourceCapacity[] resourceCapaitys = GroupUitlity.SortingResoucePoolType(resourcePool.ResourcePools);
        tableModel.SetObjects(resourceCapaitys, GetResourceCapacityRowIds(resourceCapaitys));

        TALTANORTableView view = new TALTANORTableView();
        view.tableModel = tableModel;
        return view;
    }

    /// <summary>
    /// Keeps every pool whose type is neither Capacity nor Processor. For example, [Memory,
    /// Processor, Capacity, LogicalDisk] becomes [Memory, LogicalDisk]. A null ResourcePools
    /// becomes an empty array.
    /// </summary>
    private ResourcePoolCompound RemovevCPUAndCapacity(ResourcePoolCompound resourcePools)
    {
        // This is an alias, not a copy, so the caller's object is modified in place.
        ResourcePoolCompound tmpResourcePool = resourcePools;
        List<ResourcePool> resourceArray = new List<ResourcePool>();
        if (resourcePools != null && resourcePools.ResourcePools != null)
        {
            foreach (ResourcePool resourcePool in resourcePools.ResourcePools)
            {
                if (!resourcePool.Type.Equals(ResourceType.Capacity) && !resourcePool.Type.Equals(ResourceType.Processor))
                {
                    resourceArray.Add(resourcePool);
                }
            }
        }

        tmpResourcePool.ResourcePools = resourceArray.ToArray();
        return tmpResourcePool;
    }

    /// <summary>
    /// Column layout: 0 type label, 1 total capacity, 2 currently consumed, 3 still available, 4
    /// reserved, 5 used. Columns 2, 4 and 5 are threshold-aware progress cells, and column 3 is a
    /// plain progress cell.
    /// </summary>
    private class ResourcePoolTableModel : TALTANORTableModel
    {
        private TALTANORPage page;
        private Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfo;
        public ResourcePoolTableModel(int columnCount, TALTANORPage page, Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfo)
            : base(columnCount)
        {
            this.page = page;
            this.resourcePoolInfo = resourcePoolInfo;
        }

        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell cell = null;
            ResourceCapacity resourceCapcity = obj as ResourceCapacity;
            if (resourceCapcity == null)
            {
                return cell;
            }
            // Read from the page's local resources and used only to format the percentage in
            // column 3.
            string textFormat = page.GetLocalResourceObject("Text_Format_F0") as string;
            // Every case that uses percent assigns it before use, so this starting value never
            // reaches a cell.
            float percent = float.Epsilon;
            string currentlyConsumedValue = "";
            string percentText = "";

            switch (column)
            {
                case 0:
                    // The type label is compared with localized message text. A Storage row with
                    // an AllocationCondition shows the condition in parentheses, as "Storage(X)".
                    if (resourceCapcity.type == Resources.Messages.Text_Storage && !string.IsNullOrEmpty(resourceCapcity.resourcePool.AllocationCondition))
                    {
                        string type = resourceCapcity.type + "(" + resourceCapcity.resourcePool.AllocationCondition + ")";
                        cell = TALTANORTableCell.CreateTextCell(type);
                        cell.title = type;
                    }
                    else if (resourceCapcity.type == Resources.Messages.Text_LUN)
                    {
                        string type = resourceCapcity.type;
                        // With units A and condition B the label becomes "LUN(A,B)". With only
                        // units it becomes "LUN(A)". Without units the label stays "LUN", even
                        // when a condition is set.
                        if (!string.IsNullOrEmpty(resourceCapcity.resourcePool.AllocationUnits))
                        {
                            type = type + "(" + resourceCapcity.resourcePool.AllocationUnits;
                            if (!string.IsNullOrEmpty(resourceCapcity.resourcePool.AllocationCondition))
                            {
                                type = type + "," + resourceCapcity.resourcePool.AllocationCondition + ")";
                            }
                            else
                            {
                                type = type + ")";
                            }
                        }
                        cell = TALTANORTableCell.CreateTextCell(type);
                        cell.title = type;
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(resourceCapcity.type);
                        cell.title = resourceCapcity.type;
                    }
                    break;
                case 1:
                    // Capacity is converted with ChangeMBToGBByType, which depends on the pool
                    // type, and the entry's units are appended after a space.
                    currentlyConsumedValue = GroupUitlity.ChangeMBToGBByType(resourceCapcity.resourcePool.Type, resourceCapcity.resourcePool.Capacity);
                    cell = TALTANORTableCell.CreateNumberCell(currentlyConsumedValue + " " + resourceCapcity.units);
                    cell.css = "right";
                    break;
                case 2:
                    currentlyConsumedValue = GroupUitlity.ChangeMBToGBByType(resourceCapcity.resourcePool.Type, resourceCapcity.resourcePool.CurrentlyConsumed);
                    // Consumed as a percentage of capacity. The threshold indexer throws
                    // KeyNotFoundException if GetResourceSummaryThreshold returned no entry for
                    // this type.
                    percent = TALTANORUtility.GetRatePercent(resourceCapcity.resourcePool.CurrentlyConsumed, resourceCapcity.resourcePool.Capacity);
                    percentText = currentlyConsumedValue + " " + resourceCapcity.units;
                    cell = TALTANORUtility.CreateResourcePoolProgressCell(percent, percentText, page, resourcePoolInfo[resourceCapcity.resourcePool.Type]);
                    break;
                case 3:
                    {
                        // Available is capacity minus consumed, clamped at zero. For example,
                        // capacity 100 and consumed 120 gives -20, which becomes 0, so both the
                        // value and the percentage show 0.
                        long allowConsumed = resourceCapcity.resourcePool.Capacity - resourceCapcity.resourcePool.CurrentlyConsumed;
                        allowConsumed = allowConsumed < 0 ? 0 : allowConsumed;
                        currentlyConsumedValue = GroupUitlity.ChangeMBToGBByType(resourceCapcity.resourcePool.Type, allowConsumed);
                        percent = TALTANORUtility.GetRatePercent(allowConsumed, resourceCapcity.resourcePool.Capacity);
                        // The bar width is fixed at 50 and no threshold is applied here, unlike
                        // the other progress columns.
                        cell = TALTANORTableCell.CreateProgressCell(string.Format(textFormat, percent), 50, currentlyConsumedValue + " " + resourceCapcity.units);
                        break;
                    }
                case 4:
                    // Same pattern as the consumed column, applied to the reserved amount.
                    currentlyConsumedValue = GroupUitlity.ChangeMBToGBByType(resourceCapcity.resourcePool.Type, resourceCapcity.resourcePool.Reserved);
                    percent = TALTANORUtility.GetRatePercent(resourceCapcity.resourcePool.Reserved, resourceCapcity.resourcePool.Capacity);
                    percentText = currentlyConsumedValue + " " + resourceCapcity.units;
                    cell = TALTANORUtility.CreateResourcePoolProgressCell(percent, percentText, page, resourcePoolInfo[resourceCapcity.resourcePool.Type]);
                    break;
                case 5:
                    // Same pattern, applied to the used amount.
                    currentlyConsumedValue = GroupUitlity.ChangeMBToGBByType(resourceCapcity.resourcePool.Type, resourceCapcity.resourcePool.Used);
                    percent = TALTANORUtility.GetRatePercent(resourceCapcity.resourcePool.Used, resourceCapcity.resourcePool.Capacity);
                    percentText = currentlyConsumedValue + " " + resourceCapcity.units;
                    cell = TALTANORUtility.CreateResourcePoolProgressCell(percent, percentText, page, resourcePoolInfo[resourceCapcity.resourcePool.Type]);
                    break;
                default:
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// Each row id is the pool identifier string followed by "_row_" and the array index, for
    /// example "&lt;id&gt;_row_0". The index suffix keeps ids unique within the table even when
    /// identifiers repeat.
    /// </summary>
    private string[] GetResourceCapacityRowIds(ResourceCapacity[] resourceCapacitys)
    {
        string[] rowids = new string[resourceCapacitys.Length];
        for (int i = 0; i < resourceCapacitys.Length; i++)
        {
            rowids[i] = TALTANORUtility.GuidToString(resourceCapacitys[i].resourcePool.Identifier) + "_row_" + i;
        }
        return rowids;
    }
    #endregion

    #region Methods for Sub-Resource Pool Information
    /// <summary>
    /// This method is static, so it reads the page size from HttpContext.Current.Request instead of
    /// the page's Request property. The built view is cached under "subresourcepooltable" before
    /// being returned.
    /// </summary>
    private static TALTANORTableView initSubResourcePoolTable(Guid resourcePoolGuid)
    {
        int subResourcePoolMaxRow = WebConsole.Web.Util.TALTANORUtility.GetCurrentPageSize(HttpContext.Current.Request["subresourcepoolpagesizes"], "Operting", "GroupTab.SubResourcePoolList.PageSizes");
        // Create tableView.
        TALTANORTableView tableView = CreateSubResourcePoolTableView(resourcePoolGuid, subResourcePoolMaxRow);
        // Cache tableView
        TALTANORUtility.SaveDetailTableView(tableView, "subresourcepooltable");

        return tableView;
    }

    /// <summary>
    /// Seven columns. Sort(0, true) orders the rows by column 0, whose sort value is the pool name
    /// text. The finished view is paged to subResourcePoolMaxRow rows.
    /// </summary>
    private static TALTANORTableView CreateSubResourcePoolTableView(Guid resourcePoolGuid, int subResourcePoolMaxRow)
    {
        // Create table model and return tableView.
        SubResourcePool[] subResourcePools = GetSubResourcePool(resourcePoolGuid);

        SubResourcePoolTableModel tableModel = new SubResourcePoolTableModel(7);
        tableModel.SetObjects(subResourcePools, GetSubResourcePoolRowIds(subResourcePools));
        tableModel.Sort(0, true);

        TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(tableModel, subResourcePoolMaxRow);
        return tableView;
    }

    /// <summary>
    /// Each entry maps a sub-pool to its assigned server group. The group may be null, which
    /// CreateApplyGroupCell handles.
    /// </summary>
    private static SubResourcePool[] GetSubResourcePool(Guid resourcePoolGuid)
    {
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Dictionary<ResourcePoolCompound, ServerGroup> resourcePools = manager.EnumerateSubResourcePool(resourcePoolGuid);
        List<SubResourcePool> subResourcePoolList = new List<SubResourcePool>();

        foreach (ResourcePoolCompound resourcePoolCompound in resourcePools.Keys)
        {
            SubResourcePool subResourcePool = new SubResourcePool();
            subResourcePool.resourcePoolCompound = resourcePoolCompound;
            subResourcePool.serverGroup = resourcePools[resourcePoolCompound];
            subResourcePoolList.Add(subResourcePool);
        }

        return subResourcePoolList.ToArray();
    }

    /// <summary>
    /// Row ids are the sub-pool identifiers converted with GuidToString, in the same order as the
    /// array passed to SetObjects.
    /// </summary>
    private static string[] GetSubResourcePoolRowIds(SubResourcePool[] subResourcePools)
    {
        List<string> result = new List<string>();
        foreach (SubResourcePool subResourcePool in subResourcePools)
        {
            result.Add(TALTANORUtility.GuidToString(subResourcePool.resourcePoolCompound.Identifier));
        }
        return result.ToArray();
    }

    /// <summary>
    /// "selected" holds the ids to delete, split by TALTANORUtility.StringSplit. All of them go to the
    /// manager in a single call.
    /// </summary>
    private static void DeleteSubResourcePools()
    {
        string[] selectedIds = TALTANORUtility.StringSplit(HttpContext.Current.Request["selected"]);
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // All parsed ids are sent in a single DeleteResourcePool call.
        manager.DeleteResourcePool(TALTANORUtility.StringArrayToGuidArray(selectedIds));
    }

    /// <summary>
    /// Columns: 0 name link, 1 computer systems, 2 vCPU, 3 memory in MB, 4 logical disk in GB, 5
    /// assigned group, 6 edit icon.
    /// </summary>
    private class SubResourcePoolTableModel : TALTANORTableModel
    {
        public SubResourcePoolTableModel(int columnCount) : base(columnCount) { }

        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell cell = null;
            SubResourcePool subResourcePool = obj as SubResourcePool;

            switch (column)
            {
                case 0:
                    cell = CreateNameCell(subResourcePool);
                    // The name text is the sort value that Sort(0, true) uses.
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    cell = CreateResourcePoolCell(subResourcePool.resourcePoolCompound.ResourcePools, ResourceType.ComputerSystem, "");
                    break;
                case 2:
                    cell = CreateResourcePoolCell(subResourcePool.resourcePoolCompound.ResourcePools, ResourceType.Vcpu, "");
                    break;
                case 3:
                    cell = CreateResourcePoolCell(subResourcePool.resourcePoolCompound.ResourcePools, ResourceType.Memory, " " + Resources.Messages.Text_Unit_MB);
                    break;
                case 4:
                    cell = CreateResourcePoolCell(subResourcePool.resourcePoolCompound.ResourcePools, ResourceType.LogicalDisk, " " + Resources.Messages.Text_Unit_GB);
                    break;
                case 5:
                    cell = CreateApplyGroupCell(subResourcePool);
                    break;
                case 6:
                    // The edit link passes the identifier formatted with "N", which is 32 hex
                    // digits without hyphens.
                    cell = TALTANORTableCell.CreateImageLinkCell("",
                        "javascript:subResourcePoolEditClick('" + subResourcePool.resourcePoolCompound.Identifier.ToString("N") + "')",
                        Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                    cell.css = "center";
                    break;
            }

            return cell;
        }

        private TALTANORTableCell CreateNameCell(SubResourcePool subResourcePool)
        {
            TALTANORTableCell cell = TALTANORTableCell.CreateLinkCell(subResourcePool.resourcePoolCompound.Name,
                "javascript:showSubResourcePoolPage('" + TALTANORUtility.GuidToString(subResourcePool.resourcePoolCompound.Identifier) + "')");
            return cell;
        }

        /// <summary>
        /// Starts with a None-symbol cell. The first pool whose Type matches replaces it and
        /// returns immediately, so later matches are ignored. Non-disk types show raw
        /// "consumed/capacity" plus the unit; for example, Memory with 2048 of 4096 shows 2048, the
        /// slash symbol, then "4096 MB". A null array or no match keeps the None cell.
        /// </summary>
        private TALTANORTableCell CreateResourcePoolCell(ResourcePool[] resourcePools, ResourceType type, string unit)
        {
            TALTANORTableCell cell = TALTANORTableCell.CreateNumberCell(Resources.Messages.Symbol_None);

            if (resourcePools != null)
            {
                foreach (ResourcePool resourcePool in resourcePools)
                {
                    if (type.Equals(resourcePool.Type))
                    {
                        if (type.Equals(ResourceType.LogicalDisk))
                        {
                            return cell = TALTANORTableCell.CreateNumberCell(GetStorageGBVale(resourcePool) + unit);
                        }
                        else
                        {
                            TALTANORTableCell tableCell = TALTANORTableCell.CreateNumberCell(resourcePool.CurrentlyConsumed +
                                Resources.Messages.Symbol_Slash + resourcePool.Capacity + unit);
                            cell = tableCell;
                            return tableCell;
                        }
                    }
                }
            }

            return cell;
        }

        /// <summary>
        /// Converts both consumed and capacity as LogicalDisk values and joins them with the slash
        /// symbol. The caller appends the GB unit.
        /// </summary>
        private string GetStorageGBVale(ResourcePool resourcePool)
        {

            StringBuilder storageValue = new StringBuilder("");
            storageValue.Append(GroupUitlity.ChangeMBToGBByType(ResourceType.LogicalDisk, resourcePool.CurrentlyConsumed));
            storageValue.Append(Resources.Messages.Symbol_Slash);
            storageValue.Append(GroupUitlity.ChangeMBToGBByType(ResourceType.LogicalDisk, resourcePool.Capacity));
            return storageValue.ToString();
        }

        /// <summary>
        /// General and Category groups get a change-perspective URL to themselves. Physical, VM and
        /// VMServer groups get a script that opens the parent group and then this group's property
        /// page. Any other type is plain text. A null group shows the None symbol with an empty
        /// sort value.
        /// </summary>
        private TALTANORTableCell CreateApplyGroupCell(SubResourcePool subResourcePool)
        {
            TALTANORTableCell cell = null;
            if (subResourcePool.serverGroup != null)
            {
                /*
                 * Parameter [path] are as follow
                 * Category or General -> subResourcePool.serverGroup.Identifier
                 * Others -> subResourcePool.serverGroup.ParentGroupId
                 */
                string path = "";
                if ( ServerGroupType.General.Equals(subResourcePool.serverGroup.Type)
                  || ServerGroupType.Category.Equals(subResourcePool.serverGroup.Type) )
                {
                    path = TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating",
                        subResourcePool.serverGroup.Identifier, subResourcePool.serverGroup.Identifier);
                    cell = TALTANORTableCell.CreateLinkCell(subResourcePool.serverGroup.Name, path);
                }
                else if ( subResourcePool.serverGroup.Type == ServerGroupType.Physical
                       || subResourcePool.serverGroup.Type == ServerGroupType.VM
                       || subResourcePool.serverGroup.Type == ServerGroupType.VMServer)
                {
                    // ParentGroupId appears twice in the script, once as the perspective target
                    // and once as groupId. Both ids are formatted with "N".
                    path = "javascript:changePerspectiveAndOpenDetailView('Operating','" +
                           subResourcePool.serverGroup.ParentGroupId.ToString("N") +
                           "', openModelPropertyPage, true, {id:'" +
                           subResourcePool.serverGroup.Identifier.ToString("N") +
                           "', groupId:'" + subResourcePool.serverGroup.ParentGroupId.ToString("N") + "'})";
                    cell = TALTANORTableCell.CreateLinkCell(subResourcePool.serverGroup.Name, path);
                }
                else
                {
                    cell = TALTANORTableCell.CreateTextCell(subResourcePool.serverGroup.Name);
                }
                cell.SetSortValue(cell.text);
            }
            else
            {
                cell = TALTANORTableCell.CreateNumberCell(Resources.Messages.Symbol_None);
                cell.SetSortValue("");
            }

            return cell;
        }
    }

    /// <summary>
    /// Pairs one sub-pool with its assigned server group, which may be null, so that both can be
    /// rendered as one table row.
    /// </summary>
    private class SubResourcePool
    {
        private ResourcePoolCompound resourcePoolCompoundField;
        private ServerGroup serverGroupField;

        public ResourcePoolCompound resourcePoolCompound
        {
            get { return this.resourcePoolCompoundField; }
            set { this.resourcePoolCompoundField = value; }
        }

        public ServerGroup serverGroup
        {
            get { return this.serverGroupField; }
            set { this.serverGroupField = value; }
        }
    }
    #endregion

    #region Methods for Enable VM Count Table
    /// <summary>
    /// A four-column table of machine profiles with estimated counts for this pool. When no group
    /// is assigned, Guid.Empty is passed as the group id.
    /// </summary>
    private TALTANORTableView InitEnableVMCountTable(Guid poolId, ServerGroup group)
    {
        // Get Machine Profile and save them as table model
        EnableVMCountTableModel tableModel = new EnableVMCountTableModel(4);
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        MachineProfile[] machineProfile = null;
        if (group != null)
        {
            machineProfile = manager.EnumerateNamedMachineProfileWithEstimated(group.Identifier, poolId);
        }
        else
        {
            machineProfile = manager.EnumerateNamedMachineProfileWithEstimated(Guid.Empty, poolId);
        }
        tableModel.SetObjects(machineProfile, GetEnableVMCountRowIds(machineProfile));
        TALTANORTableView tableView = new TALTANORTableView();
        tableView.tableModel = tableModel;
        return tableView;
    }

    /// <summary>
    /// Columns: 0 profile name, 1 pool type, 2 profile summary, 3 estimated VM count. Columns 0 to
    /// 2 sort by their text.
    /// </summary>
    private class EnableVMCountTableModel : TALTANORTableModel
    {
        public EnableVMCountTableModel(int columnCount) : base(columnCount) { }

        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell cell = null;
            MachineProfile profile = obj as MachineProfile;
            if (profile == null) { return cell; }

            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(profile.ProfileName);
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(ResourceTypeToString(profile.ComputerSystemProfile.ResourcePoolType));
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    string profileSummary = MachineProfileUtility.GetMachineProfileSummaryInformation(profile);
                    cell = TALTANORTableCell.CreateTextCell(profileSummary, profileSummary);
                    cell.SetSortValue(cell.text);
                    break;
                case 3:
                    cell = CreateEnabledVMCount(profile);
                    break;
            }
            return cell;
        }

        /// <summary>
        /// Shared maps to Text_Public and Dedicated to Text_Private. Any other value gives an empty
        /// string.
        /// </summary>
        private string ResourceTypeToString(ResourcePoolType type)
        {
            string poolType = "";
            switch(type)
            {
                case ResourcePoolType.Shared:
                    poolType = Resources.Messages.Text_Public;
                    break;
                case ResourcePoolType.Dedicated:
                    poolType = Resources.Messages.Text_Private;
                    break;
            }
            return poolType;
        }

        /// <summary>
        /// Shows the "Estimated" extended parameter when it is present. A row without that key gets
        /// an empty text cell, and a row with an empty value keeps Int32.MinValue as its sort
        /// value. Only a non-empty estimate uses the cell text as its sort value.
        /// </summary>
        private TALTANORTableCell CreateEnabledVMCount(MachineProfile profile)
        {
            TALTANORTableCell cell = null;
            object sortValue = Int32.MinValue;

            if( profile.ComputerSystemProfile != null && 
                profile.ComputerSystemProfile.ExtendedParameters != null && 
                profile.ComputerSystemProfile.ExtendedParameters.ContainsKey("Estimated"))
            {
                cell = TALTANORTableCell.CreateNumberCell(profile.ComputerSystemProfile.ExtendedParameters["Estimated"]);
                if (!string.IsNullOrEmpty(profile.ComputerSystemProfile.ExtendedParameters["Estimated"])) 
                {
                    sortValue = cell.text;
                }
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell("");
            }

            cell.SetSortValue(sortValue);
            return cell;
        }
    }

    /// <summary>
    /// Row ids are the machine profile identifiers, in array order.
    /// </summary>
    private string[] GetEnableVMCountRowIds(MachineProfile[] machineProfile)
    {
        string[] rowids = new string[machineProfile.Length];
        for (int i = 0; i < machineProfile.Length; i++)
        {
            rowids[i] = TALTANORUtility.GuidToString(machineProfile[i].Identifier);
        }
        return rowids;
    }
    #endregion

    #region Divide Sub-Resource Pool
    /// <summary>
    /// This field is static, so it is shared by all requests and page instances in the application
    /// domain. The divide and edit branches each assign it a new list before using it.
    /// </summary>
    private static List<DataStorageTag> allTagMaxValue = new List<DataStorageTag>();

    /// <summary>
    /// Adds "resourcetable" and "assignmentgoupcombobox". serializerData itself is also passed to
    /// CreateResourceTable, and the combobox is built with Guid.Empty as the selected group.
    /// </summary>
    private void InitDivideInformation(Guid poolId, List<DataStorageTag> datastoreTagInfo, Hashtable serializerData)
    {
        serializerData.Add("resourcetable", SubResourcePoolUtility.CreateResourceTable(poolId, datastoreTagInfo, serializerData));
        serializerData.Add("assignmentgoupcombobox", SubResourcePoolUtility.CreateAssginmentServerGroupCombobox(poolId, Guid.Empty, null));
    }

    /// <summary>
    /// Holds a LUN size, a tag and a max value, each property marked Serialize(true), an attribute
    /// from WebConsole.Serialize.
    /// </summary>
    private class LunInfo
    {
        private long MaxValueField;
        private long LunSizeField;
        private string LunTagField;

        [Serialize(true)]
        public long LunSize
        {
            get { return this.LunSizeField; }
            set { this.LunSizeField = value; }
        }

        [Serialize(true)]
        public string LunTag
        {
            get { return this.LunTagField; }
            set { this.LunTagField = value; }
        }

        [Serialize(true)]
        public long MaxValue
        {
            get { return this.MaxValueField; }
            set { this.MaxValueField = value; }
        }
    }
    #endregion

    #region Edit Sub-Resource Pool
    /// <summary>
    /// The only call that receives serializerData before the "seletecServerGroup" lookup is
    /// CreateResourceTableForEditSubResourcePool. When that key is present, its value is cast to
    /// string and preselected in the group combobox; otherwise Guid.Empty is used.
    /// </summary>
    private void InitSubResourcePoolEdit(Guid poolId, Guid subPoolId, Hashtable serializerData, List<DataStorageTag> datastoreInfo)
    {
        serializerData.Add("resourcetable", SubResourcePoolUtility.CreateResourceTableForEditSubResourcePool(subPoolId, serializerData, datastoreInfo));
        TALTANORMenu combobox = null;
        string selectedServerGroupId = null;
        if (serializerData.ContainsKey("seletecServerGroup"))
        {
            selectedServerGroupId = (string)serializerData["seletecServerGroup"];
        }

        if (selectedServerGroupId != null)
        {
            combobox = SubResourcePoolUtility.CreateAssginmentServerGroupCombobox(poolId, TALTANORUtility.StringToGuid(selectedServerGroupId), null);
        }
        else
        {
            combobox = SubResourcePoolUtility.CreateAssginmentServerGroupCombobox(poolId, System.Guid.Empty, null);
        }

        serializerData.Add("assignmentgoupcombobox", combobox);
    }

    /// <summary>
    /// Builds a new sub-pool through SetResourcePoolCompound and copies the parent's
    /// ResourcePoolType onto it. It is then created under the parent's Identifier with the group
    /// chosen in "groupList_select".
    /// </summary>
    private void CreateSubResourcePool(Guid id)
    {
        // Get controller from given type
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ResourcePoolCompound subResourcePool = new ResourcePoolCompound();
        subResourcePool = SubResourcePoolUtility.SetResourcePoolCompound(subResourcePool);
        // Assigned after SetResourcePoolCompound, so the request's name and description replace
        // anything that helper set.
        subResourcePool.Name = Request["subResourcePoolName"];
        subResourcePool.Description = Request["subResourcePool_desc"];

        Guid groupId = GetSelectedGroupID();
        ResourcePoolCompound resourcePool = SubResourcePoolUtility.GetResourcePoolCompound(id);

        subResourcePool.ResourcePoolType = resourcePool.ResourcePoolType;
        // The Identifier of the looked-up parent is passed, not the raw id argument.
        manager.CreateSubResourcePool(resourcePool.Identifier, subResourcePool, groupId);
    }

    private void UpdateSubResourcePool(Guid selectedSubPoolID)
    {
        ResourcePoolCompound subResourcePool = new ResourcePoolCompound();

        // Get controller from given type
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // The loop keeps the last key enumerated. If the dictionary is empty, the new
        // ResourcePoolCompound created above is updated instead.
        Dictionary<ResourcePoolCompound, ServerGroup> resourcePoolDictionary = manager.GetSubResourcePool(selectedSubPoolID);

        foreach (ResourcePoolCompound resourcePool in resourcePoolDictionary.Keys)
        {
            subResourcePool = resourcePool;
        }

        // SetResourcePoolCompound is applied to the fetched object, and then the name and
        // description from the request overwrite its fields.
        subResourcePool = SubResourcePoolUtility.SetResourcePoolCompound(subResourcePool);
        subResourcePool.Name = Request["subResourcePoolName"];
        subResourcePool.Description = Request["subResourcePool_desc"];

        Guid groupId = GetSelectedGroupID();
        manager.UpdateSubResourcePool(subResourcePool, groupId);
    }

    /// <summary>
    /// Parses "groupList_select" with TALTANORUtility.StringToGuid. What an empty or unparsable value
    /// yields depends on that helper.
    /// </summary>
    private Guid GetSelectedGroupID()
    {
        return TALTANORUtility.StringToGuid(Request["groupList_select"]);
    }
    #endregion
}
