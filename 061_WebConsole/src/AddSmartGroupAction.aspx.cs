/*
 * Serves the smart-group page's requests: Page_Load picks a handler by the "action" parameter and,
 * once the handler returns, writes the shared Hashtable as JSON, even when nothing was added, as
 * with the create and update handlers. Edit and add put in a node path and the smart group.
 * Search, unmanaged and the machine actions all end in SearchMachine, which parses the
 * "conditions" JSON with the "jointype", lists matching machines under the parent node, sorts the
 * table and adds it with a page-size selector. The root tree node id from GetNodeIdByType(1) is
 * passed to the managers as Guid.Empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebConsole.Perspective.Common;
using WebConsole.Business;
using WebConsole.Web;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using ZenvoNor.Model;
using ZenvoNor;
using WebConsole.Perspective.Resource;


public partial class Physical_Action_AddSmartGroupAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();
        // A missing action is a null string, which matches no case and falls to default, so an
        // empty table is written.
        switch (Request["action"])
        {
            case "add":
                InitAddSmartGroupPage(serializerData);
                break;
            case "edit":
                InitEditSmartGroupPage(serializerData);
                break;
            case "editcomplete":
                UpdateSmartGroup();
                break;
            case "addcomplete":
                CreateSmartGroup();
                break;
            case "search":
                SearchMachine(serializerData);
                break;
            case "unmanaged":
                SetUnManaged(serializerData);
                break;
            case "poweron":
            case "restart":
            case "suspend":
            case "poweroff":
            // "collectResource" is handled inside DoAction like the other machine actions.
            case "collectResource":
            case "jobreset":                
            case "errorreset":
            case "maintenance":
            case "ignore":
            case "refreshMachine":
                DoAction(serializerData);
                break;
            default:
                break;
        }

        // Not reached if a handler throws, for example when the maintenance mode checks in
        // DoAction fail.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void GetSmartGroup(Hashtable serializerData, string id)
    {
        TALTANORSmartGroup smartGroup = null;
        // A null id selects the overload without an id, used by the add path; otherwise the string
        // is converted to a Guid first.
        if (id != null)
        {
            smartGroup = SmartGroupUtility.GetTALTANORSmartGroup(TALTANORUtility.StringToGuid(id));
        }
        else
        {
            smartGroup = SmartGroupUtility.GetTALTANORSmartGroup();
        }

        serializerData.Add("smartgroup", smartGroup);
    }
    private void InitAddSmartGroupPage(Hashtable serializerData)
    {
        // Here "id" is the parent node; the path is given the localized "Text_New" label and a
        // javascript link that does nothing.
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], (String)GetGlobalResourceObject("Messages", "Text_New"), "javascript:return void(0);"));
        GetSmartGroup(serializerData, null);
    }

    private void InitEditSmartGroupPage(Hashtable serializerData)
    {
        // Here "id" names the smart group itself, so both the path and the loaded group come from
        // it.
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
        GetSmartGroup(serializerData, Request["id"]);         
    }

    private void UpdateSmartGroup()
    {
        
        ISmartGroupManager smartgroupmanager = TALTANORUtility.GetManagerByType(typeof(ISmartGroupManager).Name) as ISmartGroupManager;
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        
        // The id must name an existing group, because the assignments below need an object and
        // GetPhysicalGroupById returns null for Guid.Empty.
        PhysicalGroup group = GetPhysicalGroupById(id);
        group.Name = Request["groupname"];
        // Type and managed status are kept from the stored group; only name, node type and
        // capability are set here.
        group.NodeType = NodeType.SmartGroup;
        group.NodeCapability = NodeCapability.ModifySupported;

        // Parsed the same way as in CreateSmartGroup and SearchMachine, so for the same request
        // values the stored conditions match those the machine search uses.
        SmartGroupCondition conditions = SmartGroupUtility.CreateSmartGroupConditionByJosn(Request["conditions"], SmartGroupUtility.ConvertStringToJoinType(Request["jointype"]));
        // String comparison with the root id: the root is sent as Guid.Empty, and any other
        // parentID goes to the Guid constructor, which throws FormatException on text it cannot
        // parse; parentID must be present because Equals is called on it.
        if (Request["parentID"].Equals(TreeNodeIdUtility.GetNodeIdByType(1)))
        {
            smartgroupmanager.UpdateSmartGroup(Guid.Empty, group, conditions);
        }
        else
        {
            smartgroupmanager.UpdateSmartGroup(new Guid(Request["parentID"]), group, conditions);
        }
    }

    private void CreateSmartGroup()
    {
        ISmartGroupManager smartgroupmanager = TALTANORUtility.GetManagerByType(typeof(ISmartGroupManager).Name) as ISmartGroupManager;
        PhysicalGroup group = new PhysicalGroup();
        // Unlike an update, a new group gets its Type and Managed status set explicitly.
        group.Type = PhysicalGroupType.SmartGroup;
        group.Name = Request["groupname"];
        group.ManagedStatus = ZenvoNor.ManagedStatus.Managed;
        group.NodeType = NodeType.SmartGroup;
        group.NodeCapability = NodeCapability.ModifySupported;
        SmartGroupCondition conditions = SmartGroupUtility.CreateSmartGroupConditionByJosn(Request["conditions"], SmartGroupUtility.ConvertStringToJoinType(Request["jointype"]));
        // On create "id" is the parent node; the root maps to Guid.Empty as in UpdateSmartGroup.
        if (Request["id"].Equals(TreeNodeIdUtility.GetNodeIdByType(1)))
        {
            smartgroupmanager.CreateSmartGroup(System.Guid.Empty, group, conditions);
        }
        else
        {
            smartgroupmanager.CreateSmartGroup(new Guid(Request["id"]), group, conditions);
        }
    }

    /// <summary>
    /// IDで取得したPhysicalGroupを返します。
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns></returns>
    private PhysicalGroup GetPhysicalGroupById(Guid groupId)
    {
        // Guid.Empty returns null without querying the manager.
        if (groupId.Equals(System.Guid.Empty))
        {
            return null;
        }
        IPhysicalGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
        PhysicalGroup group = groupManager.QueryResource(groupId);
        return group;
    }
    private void InitMachineList(Hashtable serializerData, SmartGroupCondition conditions)
    {
        // The page size comes from "maxRow" with the same resource keys SearchMachine gives the
        // page-size selector, so the table and the selector agree.
        int pageSize = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Machine.SmartGroup.MachineList.PageSizes");
        ISmartGroupManager manager = TALTANORUtility.GetManagerByType(typeof(ISmartGroupManager).Name) as ISmartGroupManager;

        // On the edit form "id" is the group being edited (see UpdateSmartGroup), so for
        // "editcomplete" the parent comes from "parentID" instead; both values must parse as
        // Guids, the root id included.
        Guid parentID = new Guid(Request["id"]);
        if ("editcomplete".Equals(Request["actiontype"]))
        {
            parentID = new Guid(Request["parentID"]);
        }

        MachineDetail[] details = null;
        // Unlike the create and update paths, the id is parsed and rewritten in "N" form (32 hex
        // digits, no hyphens) before the root check, so the root matches only if GetNodeIdByType
        // returns that form.
        if (parentID.ToString("N").Equals(TreeNodeIdUtility.GetNodeIdByType(1)))
        {
            details = manager.EnumerateMachineDetailBySmartSearchAndManagedStatus(Guid.Empty, conditions);
        }
        else
        {
            details = manager.EnumerateMachineDetailBySmartSearchAndManagedStatus(parentID, conditions);
        }



        // The List constructor throws ArgumentNullException if the manager returns null instead of
        // an array.
        TALTANORTableView result = MachineUtility.InitMachineListTable(new List<MachineDetail>(details), pageSize, true);
        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(result.tableModel);
        result.tableModel.SetSorter(sorter);
        // Rows are sorted on column 0 before the table is serialized and saved.
        result.tableModel.Sort(0, true);
        serializerData.Add("smartSearchMachineListTable", result);
        TALTANORUtility.SaveDetailTableView(result, "smartsearchmachinelisttable");
    }

    private void SetUnManaged(Hashtable serializerData)
    {
        Guid[] machineIds = TALTANORUtility.StringToGuidArray(Request["selected"]);
        IMachineManager manager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        // Selected machines are set to Discovered, with Guid.Empty as the second argument, and the
        // search is then rerun so the response reflects the new status.
        manager.ChangeMachinesManagedStatus(machineIds, Guid.Empty, ZenvoNor.ManagedStatus.Discovered);
        SearchMachine(serializerData);
    }

    private List<Machine> GetMachinesById(string selected)
    {
        IMachineManager manager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        List<Machine> machines = manager.QuerySelectedMachine(selected, true);
        return machines;
    }

    private void DoAction(Hashtable serializerData)
    {
        IMachineManager manager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        IGroupManager groupmanager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // Parsed once here for the power actions; the reset and maintenance cases parse "selected"
        // again through GetSelectMachineGuid, and collectResource and refreshMachine pass the raw
        // string on.
        Guid[] ids = TALTANORUtility.StringToGuidArray(Request["selected"]);
        switch (Request["action"])
        {
            case "poweron":
                manager.StartupMachine(ids);
                break;

            case "restart":
                manager.RebootMachine(ids);
                break;

            case "suspend":
                manager.SuspendMachine(ids);
                break;

            case "poweroff":
                manager.ShutdownMachine(ids);
                break;

            case "collectResource":
                TALTANORUtility.CollectResource(Request["selected"]);
                break;

            case "jobreset":
                groupmanager.ResetExecuteStatus(GetSelectMachineGuid());
                break;

            case "errorreset":
                groupmanager.ResetHardwareStatus(GetSelectMachineGuid());
                break;
        
            case "maintenance":
                // The selection is checked against "on" first; if the check fails a
                // TALTANORWebException is thrown, so neither the mode change nor the refreshed
                // list happens.
                if(WebConsole.Web.Util.MachineUtility.ValidateSelectedMachineStatus(GetSelectMachineGuid(), "on"))
                {                    
                    groupmanager.SetMaintenanceMode(GetSelectMachineGuid(), MaintenanceStatus.On);                    
                }
                else
                {
                    throw new TALTANORWebException(Resources.Messages.Msg_Error_InvalidateSelect_Mode);
                }
                break;

            case "ignore":
                // Same check, with "off", before maintenance mode is switched off.
                if(WebConsole.Web.Util.MachineUtility.ValidateSelectedMachineStatus(GetSelectMachineGuid(), "off"))
                {                    
                    groupmanager.SetMaintenanceMode(GetSelectMachineGuid(), MaintenanceStatus.Off);                    
                }
                else
                {
                    throw new TALTANORWebException(Resources.Messages.Msg_Error_InvalidateSelect_Mode);
                }
                break;


            case "refreshMachine":
                MachineUtility.RefreshMachine(Request["selected"], CollectTargetMap.MachineBasicSets, CollectPriority.Default, true);
                break;
            default:
                break;
        }
        // Every action that Page_Load routes here has a case, and each one ends with the refreshed
        // machine list in the response.
        SearchMachine(serializerData);
    }
    private Guid[] GetSelectMachineGuid()
    {
        string selectMachine = Request["selected"];
        // Splitting on commas turns "a,b" into two strings before conversion; a missing "selected"
        // makes Split throw NullReferenceException.
        string[] ids = selectMachine.Split(',');

        return TALTANORUtility.StringArrayToGuidArray(ids);
    }
    private void SearchMachine(Hashtable serializerData)
    {
        // Added under its own key before the list table, since Hashtable.Add throws on a duplicate
        // key.
        TALTANORMenu pagesizecombobox = TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", Request["maxRow"], "Resource", "Machine.SmartGroup.MachineList.PageSizes");
        serializerData.Add("displayCountCombBox", pagesizecombobox);

        SmartGroupCondition condition = SmartGroupUtility.CreateSmartGroupConditionByJosn(Request["conditions"], SmartGroupUtility.ConvertStringToJoinType(Request["jointype"]));        
        InitMachineList(serializerData, condition);
    }

}
