/*
 * Handles one HTTP request for the machine list. It reads the "action" parameter and runs the
 * matching operation: power changes, unmanage, collection, status resets, maintenance mode or tag
 * search. It then rebuilds the machine list table, sorts it, saves it and writes it as JSON
 * together with other collected entries. The "regularlyupdate" action returns early with an
 * auto-update result for the saved table instead. Handlers and the tag cloud lookups add entries
 * to the shared serializerData hashtable, which Page_Load serializes last.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using Spring.Context;
using Spring.Context.Support;
using log4net;

using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.Model;
using System.Collections.Generic;

public class Resource_Machine_Action_MachineListAction : TALTANORPage,IRequiresSessionState
{
    protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; } }
    protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)this.Context.ApplicationInstance; } }
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Machine_Action_MachineListAction).Name);

    /// <summary>
    /// Entries written to the JSON response for this request. Hashtable.Add throws
    /// ArgumentException on a duplicate key, so each key may be added only once per request.
    /// </summary>
    private Hashtable serializerData = new Hashtable();

    protected void Page_Load(object sender, EventArgs e)
    {
        IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
        List<MachineDetail> machines = null;
        // A missing "action" gives null, which matches no case and falls to default, so the
        // request only rebuilds and returns the list.
        string action = Request["action"];

        switch (action)
        {
            case "regularlyupdate":
                // Returning here skips the table rebuild and the save below, so the stored
                // "machinelisttable" view is left as it was.
                Response.Write(JsonSerializer.GetInstance().ToJson(RegularlyUpdate()));
                return;

            case "show":
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                serializerData.Add("displayCountCombBox", TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBox", Request["maxRow"],
                    "Resource", "Machine.List.PageSizes"));
                break;

            case "unmanaged":
                SetSelectedMachineUnManaged();
                break;

            case "poweron":
                SetSelectedMachinePowerState("poweron");
                break;

            case "restart":
                SetSelectedMachinePowerState("restart");
                break;

            case "suspend":
                SetSelectedMachinePowerState("suspend");
                break;

            case "poweroff":
                SetSelectedMachinePowerState("poweroff");
                break;

            case "collectGroup":
                collectGroup();
                break;

            case "jobreset":
                // GetSelectMachineGuid needs a "selected" value; it splits that value without a
                // null check.
                groupManager.ResetExecuteStatus(GetSelectMachineGuid());
                break;

            case "errorreset":
                groupManager.ResetHardwareStatus(GetSelectMachineGuid());
                break;

            case "maintenance":
                // Each branch checks the selected machines against the requested mode first. It
                // calls GetSelectMachineGuid again for the update, which parses "selected" a
                // second time.
                if (MachineUtility.ValidateSelectedMachineStatus(GetSelectMachineGuid(), "on"))
                {
                    groupManager.SetMaintenanceMode(GetSelectMachineGuid(), ZenvoNor.MaintenanceStatus.On);
                }
                else
                {
                    // Throwing here ends the request before any list or JSON is written.
                    throw new TALTANORWebException(Resources.Messages.Msg_Error_InvalidateSelect_Mode);
                }

                break;

            case "ignore":
                if (MachineUtility.ValidateSelectedMachineStatus(GetSelectMachineGuid(), "off"))
                {
                    groupManager.SetMaintenanceMode(GetSelectMachineGuid(), ZenvoNor.MaintenanceStatus.Off);
                }
                else
                {
                    throw new TALTANORWebException(Resources.Messages.Msg_Error_InvalidateSelect_Mode);
                }
                
                break;

            case "refreshMachine":
                // Unlike the reset actions, this passes the raw comma-separated "selected" string
                // instead of parsed Guids.
                MachineUtility.RefreshMachine(Request["selected"], ZenvoNor.CollectTargetMap.MachineBasicSets, ZenvoNor.CollectPriority.Default, true);
                break;
            case "searchbytag":
                // The tag search result becomes the table's rows, and the check below keeps it
                // from being replaced by the full list.
                machines = TagCloudUtility.SearchMachine<MachineDetail>(serializerData, TALTANORUtility.StringToGuid(Request["id"]), Request[TagCloudUtility.TAGCLOUD_ID + ".selectedtags"],
                                                        TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Machine.List.PageSizes"), TagCloudUtility.NodeType.resourceMachineNode);                    
                break;
            case "getTaltanorAppMachineName":
                string[] machineIds = TALTANORUtility.StringSplit(Request["selected"]);
                // Passes the request's "id" and "actionType" back unchanged next to the looked-up
                // names.
                serializerData.Add("TaltanorAppName", MachineUtility.GetMachineNameByMachineIdTypeTaltanorApp(machineIds));
                serializerData.Add("Sscid", Request["id"]);
                serializerData.Add("actionType", Request["actionType"]);
                break;                
            default:
                break;
        }

        // For every other action the list is reloaded after the operation, so the returned table
        // reflects any change the action made.
        if (!("searchbytag".Equals(Request["action"])))
        {
            machines = GetAllManagedMachine();
        }

        TALTANORTableView machinelisttable = MachineUtility.InitMachineListTable(machines, TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Machine.List.PageSizes"), true);
        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(machinelisttable.tableModel);

        machinelisttable.tableModel.SetSorter(sorter);
        // Sorts on column 0 before the table is stored, so the saved page order matches what the
        // client receives.
        machinelisttable.tableModel.Sort(0, true);

        serializerData.Add("machinelisttable", machinelisttable);
        // Stores the view under the same id that RegularlyUpdate reads. A regular update therefore
        // needs an earlier non-update request to have saved a table.
        TALTANORUtility.SaveDetailTableView(machinelisttable, "machinelisttable", true);

        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Get selected machine guid
    /// </summary>
    /// <returns>machine guid</returns>
    private Guid[] GetSelectMachineGuid()
    {
        string selected = Request["selected"];
        // For example "a,b" yields two strings, each converted to a Guid below.
        string[] machineIds = selected.Split(',');

        return TALTANORUtility.StringArrayToGuidArray(machineIds);
    }

    /// <summary>
    /// Collect group selected
    /// </summary>
    /// <returns></returns>
    private string collectGroup()
    {
        ZenvoNor.CollectTargetMap targetMap = ZenvoNor.CollectTargetMap.None;
        // ORs every CollectTargetMap value into one mask, so the collection covers all defined
        // targets.
        foreach (ZenvoNor.CollectTargetMap map in Enum.GetValues(typeof(ZenvoNor.CollectTargetMap)))
        {
            targetMap |= map;
        }

        IMachineManager machineManager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        // Collection starts from the top-level items of the resource view tree, not from the
        // selected machines. Page_Load ignores the returned string.
        ZenvoNor.DataAccess.TreeNodeItem[] target = machineManager.EnumerateTreeNodeItemTop(ZenvoNor.DataAccess.ViewType.ResourceView);
        return machineManager.CollectGroup(target, targetMap, ZenvoNor.CollectPriority.Default);


    }

    /// <summary>
    /// Set machine power state
    /// </summary>
    /// <param name="setPowerState">power state</param>
    /// <returns>Job Id</returns>
    private string SetSelectedMachinePowerState(string setPowerState)
    {
        // Passes true for onlyManaged. The Guids come from the returned machines, not from
        // "selected" directly.
        List<Machine> selectedMachines = GetSelectedMachine(Request["selected"], true);

        Guid[] machineIds = new Guid[selectedMachines.Count];
        for (int i = 0; i < selectedMachines.Count; i++)
        {
            machineIds[i] = selectedMachines[i].Identifier;
        }

        IMachineManager machineManager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);

        switch (setPowerState)
        {
            case "poweron": return machineManager.StartupMachine(machineIds);
            case "restart": return machineManager.RebootMachine(machineIds);
            case "suspend": return machineManager.SuspendMachine(machineIds);
            case "poweroff": return machineManager.ShutdownMachine(machineIds);
            // An unrecognised state calls no manager method and returns null. Page_Load only
            // passes the four handled values.
            default: return null;
        }
    }

    /// <summary>
    /// Set machine unmanaged
    /// </summary>
    private void SetSelectedMachineUnManaged()
    {
        Guid[] machineIds = TALTANORUtility.StringToGuidArray(Request["selected"]);

        IMachineManager machineManager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        // Moves the selected machines back to the Discovered status and passes Guid.Empty as the
        // second argument.
        machineManager.ChangeMachinesManagedStatus(machineIds, Guid.Empty, ZenvoNor.ManagedStatus.Discovered);
    }

    private List<Machine> GetSelectedMachine(string selected, bool onlyManaged)
    {
        List<Machine> machines = new List<Machine>();

        IMachineManager machineManager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        machines = machineManager.QuerySelectedMachine(selected, onlyManaged);
        return machines;
    }

    /// <summary>
    /// Get All Managed Machines
    /// </summary>
    /// <returns>machines</returns>
    private List<MachineDetail> GetAllManagedMachine()
    {
        // Loads the machines under the node given by "id". It also passes serializerData, so the
        // lookup can add its own entries to the response.
        List<MachineDetail> machines = TagCloudUtility.GetMachineList(TALTANORUtility.StringToGuid(Request["id"]), serializerData, 
            TagCloudUtility.NodeType.resourceMachineNode);
        return machines;
    }

    /// <summary>
    /// Auto Update Machine List Table
    /// </summary>
    /// <returns>Json Data</returns>
    private Hashtable RegularlyUpdate()
    {
        string tableID = "machinelisttable";
        TALTANORTableRow[] oldRows = TALTANORUtility.GetCurrentPageRows(tableID);
        TALTANORTableView oldTable = TALTANORUtility.GetDetailTableView(tableID);
        TALTANORTableView machinelisttable = null;

        // When the saved table has no current page rows, no new table is built and
        // GetAutoUpdateInfo receives null. Otherwise the new table reuses the old table's maxRows,
        // so the page size stays the same between updates.
        if (oldRows != null && oldRows.Length > 0)
        {
            List<MachineDetail> machines = GetAllManagedMachine();
            machinelisttable = MachineUtility.InitMachineListTable(machines, oldTable.maxRows,true);
        }

        return TALTANORUtility.GetAutoUpdateInfo(tableID, machinelisttable, oldRows);
    }
}
