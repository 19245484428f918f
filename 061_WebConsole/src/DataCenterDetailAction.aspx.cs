/*
 * Answers the client-side requests of a datacenter detail view: Page_Load reads the "action"
 * request value and sends it to a handler that queries or acts through an IVMManager fetched at
 * the start of each request, or through the physical group manager. Results are collected in a
 * Hashtable and written as JSON, while the machine power, delete, reconnect and refresh actions
 * write nothing. The show action saves the VM server list and the template list with
 * SaveDetailTableView. Regularlyupdate reads the current page rows under the same
 * "vmserverlisttable" name and rebuilds the VM list only when that page has rows.
 */
using System;
using System.Collections;
using log4net;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Collections.Generic;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;

public partial class Virtual_Action_DataCenterDetailAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Virtual_Action_DataCenterDetailAction).Name);

    /// <summary>
    /// Turns a PhysicalGroup into a two-row table of label and value cells (name, then description)
    /// for the basic information panel.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        public BaseInfoTableModel()
        {
        }

        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            if (obj is PhysicalGroup)
            {
                PhysicalGroup physicalGroup = obj as PhysicalGroup;

                List<TALTANORTableCell> cellList = new List<TALTANORTableCell>();
                TALTANORTableCell cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Name);
                // The 30/70 width split is set only on the name row's cells; the description cells
                // carry no width.
                cell.width = "30%";
                cellList.Add(cell);
                TALTANORTableCell resourceName = TALTANORTableCell.CreateTextCell(physicalGroup.Name);
                resourceName.width = "70%";
                cellList.Add(resourceName);
                TALTANORTableRow nameRow = TALTANORUtility.CreateTALTANORTableRow(cellList);

                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Description);
                cellList.Add(cell);
                TALTANORTableCell resourceDescription = TALTANORTableCell.CreateTextCell(physicalGroup.Description);
                cellList.Add(resourceDescription);
                TALTANORTableRow descriptionRow = TALTANORUtility.CreateTALTANORTableRow(cellList);

                return new TALTANORTableRow[] { nameRow, descriptionRow };

            }
            else
            {
                // Any object that is not a PhysicalGroup, including null, gives null instead of
                // rows.
                return null;
            }
        }
    }

    /// <summary>
    /// Set at the start of every Page_Load; every VM handler and InitVMSList depend on it.
    /// </summary>
    private IVMManager vmManager;
    /// <summary>
    /// Hides the base Profile with a typed view of the context profile; the "as" cast gives null if
    /// the profile is of another type.
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return this.Context.Profile as System.Web.Profile.DefaultProfile;
        }
    }
    /// <summary>
    /// Same pattern as Profile: a typed view of the application instance, null if the cast does not
    /// match.
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance as ASP.global_asax;
        }
    }
       

    /// <summary>
    /// Every request picks its work from the "action" parameter. Only regularlyupdate, show,
    /// delete, deleteSelectedTemplate and getTaltanorAppMachineName write a JSON body. The other actions
    /// and any unknown action send back an empty response.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Must run before the switch, because the handlers read this.vmManager rather than looking
        // the manager up themselves.
        this.vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        
        // Stays empty for actions that write no JSON; the JSON actions add their keys and
        // serialize it.
        Hashtable spreadSheetSerializer = new Hashtable();

        string action = this.Request["action"];
        switch (action)
        {
            case "regularlyupdate":
                spreadSheetSerializer = this.RegularlyUpdate();
                Response.Write(JsonSerializer.GetInstance().ToJson(spreadSheetSerializer));
                break;

            case "show":
                // The id is parsed to a Guid for the lookups, but the node path is built from the
                // raw request string.
                Guid id = TALTANORUtility.StringToGuid(this.Request["id"]);
                spreadSheetSerializer.Add("nodepath", TALTANORUtility.GetNodepath(this.Request["id"]));
                spreadSheetSerializer.Add("managertype", this.GetManagerType());
                spreadSheetSerializer.Add("basicinfotable", this.InitBasicInfoTable(this.GetCurrentDataCenter(id)));

                TALTANORTableView vmServerListTable = this.InitVMSList(id);

                // Passes true for the VM server list but no flag for the template list saved
                // further down.
                TALTANORUtility.SaveDetailTableView(vmServerListTable, "vmserverlisttable", true);
                spreadSheetSerializer.Add("vmserverlisttable", vmServerListTable);

                SoftwareDetail[] tempSoftwareDetails = this.vmManager.EnumerateTemplateByDatacenterId(id);
                // The page size comes from the maxPageSize request value through
                // GetCurrentPageSize, with the same section and setting names that the page-size
                // combo box below is built from.
                TALTANORTableView temaplateListTable = MachineUtility.CreateTemplateListTableView(tempSoftwareDetails, true, TALTANORUtility.GetCurrentPageSize(this.Request["maxPageSize"], "Virtual", "DataCenterDetail.TemplateList.PageSizes"), "datacenterdetail", id);
                spreadSheetSerializer.Add("templatelisttable", temaplateListTable);
                spreadSheetSerializer.Add("displaycountcombobox", TALTANORUtility.CreatePageSizeSelectComboBox("displayCountComboBox", this.Request["maxPageSize"], "Virtual", "DataCenterDetail.TemplateList.PageSizes"));

                TALTANORUtility.SaveDetailTableView(temaplateListTable, "templatelisttable");

                Response.Write(JsonSerializer.GetInstance().ToJson(spreadSheetSerializer));
                break;
            case "startup":
                this.StartupSelectedVMServer();
                break;
            case "restart":
                this.RestartSelectedVMServer();
                break;
            case "shutdown":
                this.ShutdownSelectedVMServer();
                break;
            case "delete":
                // The returned value is the datacenter's manager id, or null when the datacenter
                // has no manager.
                spreadSheetSerializer.Add("virtualmanagerid", this.deleteCurrentDataCenter());
                Response.Write(JsonSerializer.GetInstance().ToJson(spreadSheetSerializer));
                break;
            case "updateResourceInfo":
                this.UpdateResourceInfo();
                break;
            case "deleteSelectedTemplate":
                this.DeleteSelectedTemplate();
                // create templatelisttable
                Guid datacenterId = TALTANORUtility.StringToGuid(this.Request["parentId"]);
                SoftwareDetail[] templateDetails = this.vmManager.EnumerateTemplateByDatacenterId(datacenterId);
                TALTANORTableView templateListTable = MachineUtility.CreateTemplateListTableView(templateDetails, true, TALTANORUtility.GetCurrentPageSize(this.Request["maxPageSize"], "Virtual", "DataCenterDetail.TemplateList.PageSizes"), "datacenterdetail", datacenterId);
                spreadSheetSerializer.Add("templatelisttable", templateListTable);
                Response.Write(JsonSerializer.GetInstance().ToJson(spreadSheetSerializer));
                break;
            case "deletevms":
                this.DeleteSelectVMServer();
                break;
            case "refreshMachine":
                // Passes the raw "selected" string unparsed, unlike the other machine actions.
                MachineUtility.RefreshMachine(this.Request["selected"], CollectTargetMap.MachineBasicSets, CollectPriority.Default, true);
                break;
            case "reconnect":
                ReconnectVirtualMachineServer();
                break;
            case "getTaltanorAppMachineName":
                {
                    // The "actionType" request value is echoed back unchanged next to the machine
                    // names.
                    string[] selected = TALTANORUtility.StringSplit(this.Request["selected"]);
                    spreadSheetSerializer.Add("TaltanorAppName", MachineUtility.GetMachineNameByMachineIdTypeTaltanorApp(selected));
                    spreadSheetSerializer.Add("actionType", this.Request["actionType"]);
                    Response.Write(JsonSerializer.GetInstance().ToJson(spreadSheetSerializer));
                    break;
                }


        }


    }


    /// <summary>
    /// Builds the VM server table, with a connection status column, for every machine in the given
    /// physical group; used by both show and regularlyupdate.
    /// </summary>
    private TALTANORTableView InitVMSList(Guid datacenterId)
    {
        MachineDetailCollection machineList = this.vmManager.EnumerateMachineDetailByPhysicalGroupId(datacenterId);        
        TALTANORTableView vmServerListTable = WebConsole.Web.Util.MachineUtility.CreateVMServerListTableIncludeConnectionStatusColumn(machineList);

        return vmServerListTable;
    }

    /// <summary>
    /// reconnect vms
    /// </summary>
    private void ReconnectVirtualMachineServer()
    {

        // Unlike startup, restart and shutdown, this passes the parsed array on without checking
        // it for null or empty.
        Guid[] machineIds = TALTANORUtility.StringToGuidArray(this.Request["selected"]);

        this.vmManager.ConnectVirtualMachineServer(machineIds);

    }

    /// <summary>
    /// delete selected vm
    /// </summary>
    private void DeleteSelectVMServer()
    {
        string[] machineId = TALTANORUtility.StringSplit(this.Request["selected"]);
        // A null or empty selection skips the manager call, so nothing is deleted.
        if (machineId != null && machineId.Length > 0)
        {
            Guid[] machinesArray = TALTANORUtility.StringArrayToGuidArray(machineId);
            this.vmManager.DeleteVMServers(machinesArray);
        }
    }

    /// <summary>
    /// Reads the datacenter id from the request itself and gives the ManagerType name of that
    /// datacenter's manager, or "" when none is found.
    /// </summary>
    private String GetManagerType()
    {
        Guid id = TALTANORUtility.StringToGuid(this.Request["id"]);


        ZenvoNor.Model.Manager manager = vmManager.GetVirtualManagerByDataCenterId(id);


        if (manager != null)
        {
            // Enum.GetName returns null if manager.Type is not a defined ManagerType value.
            return Enum.GetName(typeof(ZenvoNor.ManagerType), manager.Type);
        }

        return "";
    }
    private PhysicalGroup GetCurrentDataCenter(Guid datacenterId)
    {
        IPhysicalGroupManager physicalGroupManager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;

        PhysicalGroup physicGroup = physicalGroupManager.QueryResource(datacenterId);

        return physicGroup;
    }

    /// <summary>
    /// Deletes the datacenter named by the "id" request value and returns its manager's id, or null
    /// when it has none.
    /// </summary>
    private string deleteCurrentDataCenter()
    {
        Guid id = TALTANORUtility.StringToGuid(this.Request["id"]);

        // The manager is looked up before DeleteResource runs on the datacenter.
        ZenvoNor.Model.Manager manager = vmManager.GetVirtualManagerByDataCenterId(id);
        string VMSManagerId = null;

        if (manager != null)
        {
            // Format "N" gives 32 hex digits with no hyphens or braces.
            VMSManagerId = manager.Identifier.ToString("N");
        }

        IPhysicalGroupManager physicalGroupManager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
        physicalGroupManager.DeleteResource(id);

        return VMSManagerId;
    }
    /// <summary>
    /// Create base information table
    /// </summary>
    private TALTANORObjectTableView InitBasicInfoTable(PhysicalGroup physicGroup)
    {

        // Wraps the group in a BaseInfoTableModel; a null group is stored as given.
        BaseInfoTableModel tableModel = new BaseInfoTableModel();
        tableModel.SetObject(physicGroup);

        return new TALTANORObjectTableView { tableModel = tableModel };
    }
    /// <summary>
    /// Startup the selected VMServer
    /// </summary>
    private void StartupSelectedVMServer()
    {

        string[] machineId = TALTANORUtility.StringSplit(this.Request["selected"]);
        if (machineId != null && machineId.Length > 0)
        {
            // Each id string is converted to a Guid before the startup call.
            this.vmManager.StartupMachine(TALTANORUtility.StringArrayToGuidArray(machineId));
        }
    }

    /// <summary>
    /// restart the selected VMServer
    /// </summary>
    private void RestartSelectedVMServer()
    {

        string[] machineId = TALTANORUtility.StringSplit(this.Request["selected"]);
        if (machineId != null && machineId.Length > 0)
        {
            this.vmManager.RebootMachine(TALTANORUtility.StringArrayToGuidArray(machineId));
        }


    }


    /// <summary>
    /// shutdwon the selected VMServer
    /// </summary>
    private void ShutdownSelectedVMServer()
    {

        string[] machineId = TALTANORUtility.StringSplit(this.Request["selected"]);
        if (machineId != null && machineId.Length > 0)
        {
            this.vmManager.ShutdownMachine(TALTANORUtility.StringArrayToGuidArray(machineId));
        }


    }

    /// <summary>
    /// Update Resource Info
    /// </summary>
    private void UpdateResourceInfo()
    {
        // Only the single node named by the "id" request value is collected, wrapped in a
        // one-element array.
        TreeNodeItem[] selectedNodes = new TreeNodeItem[] { TALTANORUtility.GetTreeNodeItemByNodeId(this.Request["id"]) };
        this.vmManager.CollectResource(selectedNodes);
    }

    /// <summary>
    /// delete selected template
    /// </summary>
    private void DeleteSelectedTemplate()
    {
        string[] selectedTemplateId = TALTANORUtility.StringSplit(this.Request["selectedTemplateId"]);
        // The split ids are passed as strings, with no empty check before the delete.
        this.vmManager.DeleteTemplate(selectedTemplateId);


    }

    /// <summary>
    /// regularly update
    /// </summary>
    private Hashtable RegularlyUpdate()
    {

        // The same name that show uses when it saves the VM server list.
        string tableModelName = "vmserverlisttable";

        TALTANORTableRow[] currentPageLower = TALTANORUtility.GetCurrentPageRows(tableModelName);

        TALTANORTableView updatedView = null;
        // When the current page has no rows, no query runs and updatedView stays null; with, say,
        // 10 rows on the page, the list is rebuilt from the "id" datacenter.
        if (currentPageLower != null && currentPageLower.Length > 0)
        {
            updatedView = this.InitVMSList(TALTANORUtility.StringToGuid(this.Request["id"]));

        }

        // Gets the table name, the rebuilt view (or null) and the current page rows.
        return TALTANORUtility.GetAutoUpdateInfo(tableModelName, updatedView, currentPageLower);
    }
}
