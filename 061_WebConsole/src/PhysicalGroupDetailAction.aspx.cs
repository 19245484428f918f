/*
 * Serves AJAX requests for one group's detail view. Page_Load reads the action, id, selected and
 * maxRow request values and runs the matching operation through manager objects that
 * TALTANORUtility.GetManagerByType looks up by interface name. It then writes a single JSON object
 * to the response. Except for the two delete actions and regularlyupdate, every request also
 * rebuilds the group's machine table, which is sorted and saved under the id machinelisttable,
 * along with a name and description table, the group type and a shortened node name.
 * RegularlyUpdate later reads the saved table back to get the current page rows and the page size.
 */
using System;
using System.Collections;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

using WebConsole.Web.Util;
using Resources;
using WebConsole.Perspective.Resource;
using WebConsole.Business;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Serialize.TagCloud;
using WebConsole.Web.Util;

using log4net;

public partial class Resource_Machine_Action_PhysicalGroupDetailAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Machine_Action_PhysicalGroupDetailAction).Name);

    /// <summary>
    /// Handles the Load event of the Page control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Every case adds keys to this table, and the table is serialized once at the end.
        // Hashtable.Add throws on a duplicate key, so a key that both a case and the common block
        // below would add must stay on exclusive paths.
        Hashtable serializerData = new Hashtable();
        // The group manager is resolved for every request, although only the jobreset, errorreset,
        // maintenance and ignore cases use it.
        IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);

        // get the serialization result for different request
        List<MachineDetail> machinelist = null;
        // A missing action parameter gives null, which matches no case label and falls to default.
        // The common block below then still builds the full detail response.
        String action = Request["action"];

        switch (action)
        {
            // Polling returns early with its own JSON and skips the machine table rebuild that the
            // other actions share.
            case "regularlyupdate" :
                Response.Write(JsonSerializer.GetInstance().ToJson(RegularlyUpdate()));
                return;
            case "show":
                // Only show adds the node path and the page-size combo box. The table and group
                // data are added by the common block after the switch.
                serializerData.Add("nodepath", InitNodepath(Request["id"]));
                serializerData.Add("displayCountCombBox", TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBox", Request["maxRow"], "Resource", "Machine.PhysicalGroup.List.PageSizes"));
                break;
            case "delete":
                // The parent id is looked up before the delete call runs and is sent back as Id.
                // When the group has no parent, getParentObjecId returns the machine root node id
                // instead.
                serializerData.Add("Id", getParentObjecId(TALTANORUtility.StringToGuid(Request["id"])));
                DeletePhysicalGroupById(getGroupId(Request["id"]));
                break;
            case "deleteSmartGroup":
                serializerData.Add("Id", getParentObjecId(TALTANORUtility.StringToGuid(Request["id"])));
                DeleteSmartGroupById(getGroupId(Request["id"]));
                break;
            case "copySmartGroup":
                ISmartGroupManager smartGroupManager = (ISmartGroupManager)TALTANORUtility.GetManagerByType(typeof(ISmartGroupManager).Name);
                // CopySmartGroup takes an array, so the single id is wrapped in a one-element
                // array.
                smartGroupManager.CopySmartGroup(new Guid[] { TALTANORUtility.StringToGuid(Request["id"]) });
                break;
            case "unmanaged":
                SetSelectedMachineUnManaged();
                break;
            case "poweron" :
                // Each power case passes a string that must match a case label in
                // SetSelectedMachinePowerState, because an unmatched string does nothing there.
                // The string that method returns is discarded here.
                SetSelectedMachinePowerState("poweron");
                break;
            case "restart" :
                SetSelectedMachinePowerState("restart");
                break;
            case "suspend" :
                SetSelectedMachinePowerState("suspend");
                break;
            case "poweroff" :
                SetSelectedMachinePowerState("poweroff");
                break;
            case "collectGroup":
                // The four collect cases differ only in the CollectTargetMap set they request. All
                // of them use the default priority.
                TALTANORUtility.CollectGroup(Request["id"], CollectTargetMap.MachineAllSets, CollectPriority.Default);
                break;
            case "collectGroupForMachineBasic":
                TALTANORUtility.CollectGroup(Request["id"], CollectTargetMap.MachineBasicSets, CollectPriority.Default);
                break;
            case "collectGroupForSoftware":
                TALTANORUtility.CollectGroup(Request["id"], CollectTargetMap.Software, CollectPriority.Default);
                break;
            case "collectGroupForSensor":
                TALTANORUtility.CollectGroup(Request["id"], CollectTargetMap.CurrentSensor, CollectPriority.Default);
                break;
            case "jobreset":
                // GetSelectMachineGuid turns the comma-separated selected parameter into the ids
                // that are reset.
                groupManager.ResetExecuteStatus(GetSelectMachineGuid());
                break;
            case "errorreset":
                groupManager.ResetHardwareStatus(GetSelectMachineGuid());
                break;
            case "maintenance":
                // The selection is checked against the "on" state before maintenance mode is
                // switched. If the check fails, the exception is thrown before any JSON is
                // written.
                if (MachineUtility.ValidateSelectedMachineStatus(GetSelectMachineGuid(), "on"))
                {
                    groupManager.SetMaintenanceMode(GetSelectMachineGuid(), MaintenanceStatus.On);
                }
                else
                {
                    throw new TALTANORWebException(Messages.Msg_Error_InvalidateSelect_Mode);
                }
                break;
            case "ignore":
                if (MachineUtility.ValidateSelectedMachineStatus(GetSelectMachineGuid(), "off"))
                {
                    groupManager.SetMaintenanceMode(GetSelectMachineGuid(), MaintenanceStatus.Off);
                }
                // Do not refresh page and return immediately when there isn't matched machine
                else
                {
                    throw new TALTANORWebException(Messages.Msg_Error_InvalidateSelect_Mode); ;
                }
                break;
            case "refreshMachine":
                MachineUtility.RefreshMachine(Request["selected"], CollectTargetMap.MachineBasicSets, CollectPriority.Default, true);     
                break;            
            case "searchbytag":
                // The tag search fills machinelist itself and may add tag-cloud entries to
                // serializerData. That is why the common block skips the group lookup for this
                // action.
                machinelist = TagCloudUtility.SearchMachine<MachineDetail>(serializerData, TALTANORUtility.StringToGuid(Request["id"]), Request[TagCloudUtility.TAGCLOUD_ID + ".selectedtags"],
                    TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Machine.PhysicalGroup.List.PageSizes"), TagCloudUtility.NodeType.unKnow);
                break;
            case "getTaltanorAppMachineName":
                // filter by the selected machine id type of name is sscapp
                string[] machineIds = TALTANORUtility.StringSplit(Request["selected"]);
                // The id and actionType parameters are echoed back next to the names. The common
                // block below still runs and adds the group tables to the same response.
                serializerData.Add("TaltanorAppName", MachineUtility.GetMachineNameByMachineIdTypeTaltanorApp(machineIds));
                serializerData.Add("Sscid", Request["id"]);
                serializerData.Add("actionType", Request["actionType"]);
                break;
            default :
                break;
        }

        // if selected tag cloud, we should hide machine list
        if(!"delete".Equals(Request["action"]) && !"deleteSmartGroup".Equals(Request["action"]))
        {
            // For every action except searchbytag, the list comes from the group's own membership,
            // chosen by group type in GetAllDataByPhysicalGroupId.
            if (!"searchbytag".Equals(Request["action"]))
            {
                Hashtable groupMachineData = GetAllDataByPhysicalGroupId(getGroupId(Request["id"]), serializerData);
                machinelist = (List<MachineDetail>)groupMachineData["MachineCollection"];
            }

            // The page size comes from the maxRow parameter together with the
            // Machine.PhysicalGroup.List.PageSizes setting. The same arguments are used for the
            // combo box in the show case.
            TALTANORTableView machinelistview = CreateMachineListView(machinelist,
                TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Machine.PhysicalGroup.List.PageSizes"));
            // Saving the view under machinelisttable is what lets RegularlyUpdate find the current
            // page rows and maxRows on later polls.
            TALTANORUtility.SaveDetailTableView(machinelistview, "machinelisttable", true);
            // new Guid throws on a null or malformed id. So a request that reaches this block must
            // carry a valid group id.
            serializerData.Add("baseInformationTable", InitBaseInfoTable(getPhysicalGroup(new Guid(Request["id"]))));
            serializerData.Add("machinelisttable", machinelistview);

            // Id is added only on this non-delete path. The delete cases add their own Id above,
            // so the key is never added twice.
            serializerData.Add("Id", Request["id"]);

            // set to page hidden field for split jquery which type is physical ur smart group
            PhysicalGroup physicalGroup = getPhysicalGroup(new Guid(Request["id"]));
            serializerData.Add("physicalGroupType", WebConsole.Web.Util.MachineUtility.GetPhysicalGroupStringType(physicalGroup));
            // check whether the physical group supports modification
            if (physicalGroup.NodeCapability.Equals(NodeCapability.ModifySupported))
            {
                serializerData.Add("modifySupported", true);
            }

            //replace by indicate name value
            serializerData.Add("shortGroupName", GetShortGroupName(Session["selectedTreeNodeId"] as string));
        }
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));

    }

    /// <summary>
    /// Builds the machine table through MachineUtility and then attaches a row sorter before
    /// returning it. Page_Load and RegularlyUpdate both call this, so polled tables are sorted the
    /// same way as the first response.
    /// </summary>
    private TALTANORTableView CreateMachineListView(List<MachineDetail> machines, int maxRows)
    {
        TALTANORTableView tableView = MachineUtility.InitMachineListTable(machines, maxRows, true);

        // sorting
        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        // The sorter and the model are linked in both directions, and both links are set before
        // Sort(0, true) sorts on the first column.
        sorter.SetModel(tableView.tableModel);
        tableView.tableModel.SetSorter(sorter);
        tableView.tableModel.Sort(0, true);

        return tableView;
    }

    /// <summary>
    /// Gets the short name of the group.
    /// </summary>
    /// <param name="selectedNode">The selected node id.</param>
    /// <returns></returns>
    private string GetShortGroupName(string selectedNode)
    {
        // Looks the group up by the node id and shortens its name through the tag cloud droplet's
        // SetEllipsis.
        IPhysicalGroupManager manager = (IPhysicalGroupManager)TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name);
        PhysicalGroup physicalGroup = manager.QueryResource(new Guid(selectedNode));
        TALTANORTagCloudDroplet droplet = new TALTANORTagCloudDroplet();
        return droplet.SetEllipsis(physicalGroup.Name);
    }

    /// <summary>
    /// Gets the selected machine GUID.
    /// </summary>
    /// <returns></returns>
    private Guid[] GetSelectMachineGuid()
    {
        // Splits the selected parameter on commas, so "a,b" yields two ids. A missing parameter
        // makes Split throw a NullReferenceException.
        string MachineId = Request["selected"];
        string[] machineIds = MachineId.Split(',');
        return TALTANORUtility.StringArrayToGuidArray(machineIds);
    }

    /// <summary>
    /// Gets the Guid of the PhysicalGroup
    /// </summary>
    /// <param name="targetObjectId">Target object id</param>
    /// <returns>PhysicalGroup Guid</returns>
    private Guid getGroupId(string targetObjectId)
    {
        // The Guid.Empty start value is replaced at once. The result is simply what StringToGuid
        // returns for the string.
        Guid groupId = new Guid();

        groupId = TALTANORUtility.StringToGuid(targetObjectId);

        return groupId;
    }

    /// <summary>
    /// Sets the selected machine un managed.
    /// </summary>
    private void SetSelectedMachineUnManaged()
    {
        Guid[] ids = TALTANORUtility.StringToGuidArray(Request["selected"]);
        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        // Moves every selected machine to the Discovered managed status. Guid.Empty is passed as
        // the second argument.
        manager.ChangeMachinesManagedStatus(ids, Guid.Empty, ManagedStatus.Discovered);
    }

    /// <summary>
    /// Sets the selected machine power state.
    /// </summary>
    /// <param name="setPowerState">State of the set power.</param>
    /// <returns></returns>
    private string SetSelectedMachinePowerState(string setPowerState)
    {
        // The true flag limits the query to managed machines, so unmanaged ones in the selection
        // are left out of the power call. The returned string is the manager's result, or null
        // when setPowerState matches no case.
        List<Machine> machineCollection = GetSelectedMachine(Request["selected"], true);
        Guid[] ids = new Guid[machineCollection.Count];
        for (int i = 0; i < machineCollection.Count; i++)
        {
            ids[i] = machineCollection[i].Identifier;
        }

        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        switch (setPowerState)
        {
            case "poweron" :
                return manager.StartupMachine(ids);
            case "restart" :
                return manager.RebootMachine(ids);
            case "suspend" :
                return manager.SuspendMachine(ids);
            case "poweroff" :
                return manager.ShutdownMachine(ids);
            default :
                break;
        }

        return null;
    }

    /// <summary>
    /// Gets the selected machine.
    /// </summary>
    /// <param name="selected">The selected id string.</param>
    /// <param name="onlyManaged">if set to <c>true</c> [only managed].</param>
    /// <returns></returns>
    private List<Machine> GetSelectedMachine(string selected, bool onlyManaged)
    {
        List<Machine> machineCollection = new List<Machine>();
        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        // The empty list created above is replaced by the manager's result.
        machineCollection = manager.QuerySelectedMachine(selected, onlyManaged);
        return machineCollection;
    }

    /// <summary>
    /// Gets all data by physical id.
    /// </summary>
    /// <param name="PhysicalGroupId">The physical group id.</param>
    /// <param name="serializerData">The serializer data.</param>
    /// <returns></returns>
    private Hashtable GetAllDataByPhysicalGroupId (Guid PhysicalGroupId, Hashtable serializerData)
    {
        // Rack and UserSetting groups are both read as resourceGroupNode, and SmartGroup is read
        // as resourceSmartGroup. Any other type leaves the list null, which is still stored under
        // MachineCollection, the key Page_Load reads back. serializerData is passed so that
        // GetMachineList can add its own entries to the response.
        Hashtable machinelistForGroup = new Hashtable();
        List<MachineDetail> machinelist = null;

        switch (TagCloudUtility.GetPhysicalGroupType(PhysicalGroupId))
        {
            case PhysicalGroupType.Rack:
            case PhysicalGroupType.UserSetting:
                machinelist = TagCloudUtility.GetMachineList(PhysicalGroupId, serializerData, TagCloudUtility.NodeType.resourceGroupNode);
                break;
            case PhysicalGroupType.SmartGroup:
                machinelist = TagCloudUtility.GetMachineList(PhysicalGroupId, serializerData, TagCloudUtility.NodeType.resourceSmartGroup);
                break;
        }
        machinelistForGroup.Add("MachineCollection", machinelist);
        return machinelistForGroup;
    }

    /// <summary>
    /// Deletes the physical group by id.
    /// </summary>
    /// <param name="PhysicalGroupId">The physical group id.</param>
    private void DeletePhysicalGroupById(Guid PhysicalGroupId)
    {
        IPhysicalGroupManager manager = (IPhysicalGroupManager)TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name);
        PhysicalGroup physicalGroup = manager.GetParentResourceByPhysicalGroupId(PhysicalGroupId);

        // Removes the group through the physical group manager by its id.
        manager.DeleteResource(PhysicalGroupId);
    }

    /// <summary>
    /// Deletes the smart group by id.
    /// </summary>
    /// <param name="groupId">The group id.</param>
    private void DeleteSmartGroupById(Guid groupId)
    {
        ISmartGroupManager manager = (ISmartGroupManager)TALTANORUtility.GetManagerByType(typeof(ISmartGroupManager).Name);
        // Smart groups are deleted through their own manager rather than through DeleteResource.
        manager.DeleteSmartGroup(groupId);
    }

    /// <summary>
    /// Gets the parent object id.
    /// </summary>
    /// <param name="groupId">The group id.</param>
    /// <returns></returns>
    private string getParentObjecId(Guid groupId)
    {
        IPhysicalGroupManager manager = (IPhysicalGroupManager)TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name);
        PhysicalGroup physicalGroup = manager.GetParentResourceByPhysicalGroupId(groupId);

        // A null parent or an empty parent id both fall back to the machine root tree node id.
        if (physicalGroup == null || physicalGroup.Identifier.Equals(Guid.Empty))
        {
            return TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeMachineRoot);
        }
        
        // The "N" format gives 32 hex digits with no hyphens. For example,
        // 1b4e28ba-2fa1-11d2-883f-0016d3cca427 becomes 1b4e28ba2fa111d2883f0016d3cca427.
        return physicalGroup.Identifier.ToString("N");
    }

    /// <summary>
    /// Gets the physical group.
    /// </summary>
    /// <param name="groupId">The group id.</param>
    /// <returns></returns>
    private PhysicalGroup getPhysicalGroup(Guid groupId)
    {
        IPhysicalGroupManager manager = (IPhysicalGroupManager)TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name);
        return manager.QueryResource(groupId);
    }

    /// <summary>
    /// Gets the machine detail list by group id.
    /// </summary>
    /// <param name="groupId">The group id.</param>
    /// <returns></returns>
    private MachineDetailCollection getMachineDetailListByGroupId(Guid groupId)
    {
        IMachineManager manager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        return manager.EnumerateMachineDetailByPhysicalGroupId(groupId);
    }

    /// <summary>
    /// Inits the nodepath.
    /// </summary>
    /// <param name="targetObjectId">The target object id.</param>
    /// <returns></returns>
    private TALTANORMenu InitNodepath(string targetObjectId)
    {
        return TALTANORUtility.GetNodepath(targetObjectId);
    }

    /// <summary>
    /// Inits the base information table.
    /// </summary>
    /// <param name="group">The physical group.</param>
    /// <returns></returns>
    private TALTANORObjectTableView InitBaseInfoTable(PhysicalGroup group)
    {
        // Wraps the group in BaseInfoTableModel, which turns it into rows when the view is
        // rendered.
        BaseInfoTableModel tableModel = new BaseInfoTableModel();
        tableModel.SetObject(group);
        return new TALTANORObjectTableView() { tableModel = tableModel };
    }

    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Builds two rows from a PhysicalGroup: label and value for the name, then for the
        /// description. Only the first row's two cells are given a 50% width.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            if (obj is PhysicalGroup)
            {
                PhysicalGroup group = obj as PhysicalGroup;
                List<TALTANORTableCell> properCells = new List<TALTANORTableCell>();

                TALTANORTableCell properHeadCell1 = TALTANORTableCell.CreateTextCell(Messages.Text_Name);
                properHeadCell1.width = "50%";
                properCells.Add(properHeadCell1);

                TALTANORTableCell properValueCell1 = TALTANORTableCell.CreateTextCell(group.Name);
                properValueCell1.width = "50%";
                properCells.Add(properValueCell1);

                TALTANORTableRow properRow1 = TALTANORUtility.CreateTALTANORTableRow(properCells);

                TALTANORTableCell properHeadCell2 = TALTANORTableCell.CreateTextCell(Messages.Text_Description);
                properCells.Add(properHeadCell2);

                TALTANORTableCell properValueCell2 = TALTANORTableCell.CreateTextCell(group.Description);
                properCells.Add(properValueCell2);

                TALTANORTableRow properRow2 = TALTANORUtility.CreateTALTANORTableRow(properCells);

                return new TALTANORTableRow[] { properRow1, properRow2 };

            }
            // Any object other than a PhysicalGroup gives null rather than an empty row array.
            return null;
        }
    }


    #region Regularly Update
    /// <summary>
    /// Regularlies the update.
    /// According physicalGroup Guid to Get Machine list and refresh machine list.
    /// Write machine list to json for pollingm physical group detail update.
    /// </summary>
    /// <returns></returns>
    private Hashtable RegularlyUpdate()
    {
        // When the saved view shows no rows on the current page, tableView stays null and is
        // passed to GetAutoUpdateInfo as null. Otherwise the list is rebuilt with the same
        // group-type mapping as GetAllDataByPhysicalGroupId. Entries that GetMachineList adds to
        // returnData are not part of the returned value.
        Hashtable returnData = new Hashtable();
        String tableViewId = "machinelisttable";
        TALTANORTableRow[] currentPageRows = TALTANORUtility.GetCurrentPageRows(tableViewId);
        TALTANORTableView preTableView = TALTANORUtility.GetDetailTableView(tableViewId);
        TALTANORTableView tableView = null;

        if (currentPageRows != null && currentPageRows.Length > 0)
        {
            List<MachineDetail> machinelist = null;
            Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);

            switch (TagCloudUtility.GetPhysicalGroupType(groupId))
            {
                case PhysicalGroupType.Rack:
                case PhysicalGroupType.UserSetting:
                    machinelist = TagCloudUtility.GetMachineList(groupId, returnData, TagCloudUtility.NodeType.resourceGroupNode);
                    break;
                case PhysicalGroupType.SmartGroup:
                    machinelist = TagCloudUtility.GetMachineList(groupId, returnData, TagCloudUtility.NodeType.resourceSmartGroup);
                     break;
            }
            // Reusing the saved view's maxRows keeps the polled table at the page size the client
            // last used. This depends on the view that Page_Load saved.
            tableView = CreateMachineListView(machinelist, preTableView.maxRows);
        }

        // GetAutoUpdateInfo receives the table id, the rebuilt view or null, and the current page
        // rows. The Hashtable it returns is the whole polling response.
        return TALTANORUtility.GetAutoUpdateInfo(tableViewId, tableView, currentPageRows);
    }
    #endregion
}
