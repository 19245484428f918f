/*
 * Backs the virtual-center detail page, answering by the action parameter, with the center id
 * taken from the id parameter. show assembles JSON with the node path, a base-information table,
 * the VXLAN scope list (only when it has rows), the running, unused and master VM lists, the
 * template list and the manager type name. Each list builder stores its table view with
 * SaveDetailTableView under a fixed id. regularlyupdate reads back the stored running-VM rows and
 * rebuilds that list from fresh data only when the current page has rows. collect starts
 * CollectVirtualManagerById and writes no body. deleteTemplate removes the chosen templates and
 * returns only the rebuilt template list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;

using log4net;

using ZenvoNor.Model;
using ZenvoNor.DataAccess;

using WebConsole.Business;
using WebConsole.Serialize;
using ZenvoNor;
using WebConsole.Web.Util;
using Manager = ZenvoNor.Model.Manager;

public partial class Virtual_Action_VirtualCenterDetailAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Virtual_Action_VirtualCenterDetailAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();
        IMachineManager machineManager = (IMachineManager)WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        IVMManager vmManager = (IVMManager)WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(IVMManager).Name);        
        Guid virtualCenterId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["id"]);
        // Used by show and deleteTemplate, each of which loads it from the manager before building
        // the template table.
        SoftwareDetail[] templates = null;       
       

        switch (Request["action"])
        {            
            case "regularlyupdate":
                // Replaces the empty Hashtable with the one RegularlyUpdate returns instead of
                // adding keys to it.
                serializerData = RegularlyUpdate(virtualCenterId);
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            case "show":
                serializerData.Add("nodepath", WebConsole.Web.Util.TALTANORUtility.GetNodepath(Request["id"]));
                serializerData.Add("baseinformationtable", InitBaseInfoTable(virtualCenterId));

                MachineDetailCollection machine = machineManager.EnumerateMachineDetailByManagerId(virtualCenterId);
                // Entry 0 of the dispatched array feeds the running-VM list and entry 1 the
                // unused-VM list. Master VMs are picked separately from the same collection by
                // MachineSubType.Master.
                VirtualMachineDetailCollection[] machines = MachineUtility.DispatchVirtualMachine(machine);
                VirtualMachineDetailCollection vmservers_tmp = MachineUtility.DispatchVirtualMachineBySubType(machine,MachineSubType.Master);
                // The id is parsed again from the request and yields the same value as
                // virtualCenterId.
                IEnumerable<VirtualNetworkScope> vxlanscope = vmManager.EnumerateVxlanScope(WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["id"]));

                InitVXLANscopeInfo(serializerData, vxlanscope);

                InitRunningVMInfo(serializerData, machines[0]);

                InitUnusedVMInfo(serializerData, machines[1]);

                InitMasterVMInfo(serializerData, vmservers_tmp);               

                templates = vmManager.EnumerateTemplateByVitualManagerId(virtualCenterId);                               
                InitTemplateListInfoTable(virtualCenterId, templates, serializerData);

                // Holds the ManagerType enum name, or an empty string when no manager is found for
                // the id.
                serializerData.Add("type", GetManagerType(virtualCenterId));
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            case "collect":
                // No JSON is written here, so the client receives an empty body.
                vmManager.CollectVirtualManagerById(virtualCenterId);
                return;
            case "deleteTemplate":
                // templateid may carry several ids, split by StringSplit. After deletion the
                // templates are read again, so the response lists only what remains.
                string[] templateids = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["templateid"]);
                vmManager.DeleteTemplate(templateids);
                templates = vmManager.EnumerateTemplateByVitualManagerId(virtualCenterId);
                InitTemplateListInfoTable(virtualCenterId, templates, serializerData);

                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Enum.GetName returns null when manager.Type matches no defined ManagerType value.
    /// </summary>
    private string GetManagerType(Guid virtualCenterId)
    {

        ILinkManagerManager linkManagerManager = (ILinkManagerManager)WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name);
        Manager manager = linkManagerManager.QueryManager(virtualCenterId);
        if (manager != null)
        {
            return Enum.GetName(typeof(ManagerType), manager.Type);
        }
        return "";
    }

    /// <summary>
    /// 初始化虚拟中心的基本信息表
    /// </summary>
    private TALTANORObjectTableView InitBaseInfoTable(Guid virtualCenterId)
    {
        // The queried manager goes to BaseInfoTableModel, which gets this page so it can read the
        // global resource labels.
        ILinkManagerManager linkManagerManager = (ILinkManagerManager)WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name);

        Manager manager = linkManagerManager.QueryManager(virtualCenterId);

        BaseInfoTableModel tableModel = new BaseInfoTableModel(this);
        tableModel.SetObject(manager);

        return new TALTANORObjectTableView() { tableModel = tableModel };
    }


    private TALTANORTableView InitRunningVMInfo(Hashtable serializerData,VirtualMachineDetailCollection machines)
    {
        // The first argument is null, so the page size comes from the stored setting for this list
        // and not from the request.
        int maxRow = WebConsole.Web.Util.TALTANORUtility.GetCurrentPageSize(null, "Virtual", "VirtualCenterDetail.RunningVMList.PageSizes");

        TALTANORTableView table = MachineUtility.CreateRunningVMListTable(machines, maxRow);

        serializerData.Add("runningvmlist", table);

        serializerData.Add("runningvmpagesizes", WebConsole.Web.Util.TALTANORUtility.CreatePageSizeSelectComboBox(
                "RunningVMpagesizescombobox", null, "Virtual", "VirtualCenterDetail.RunningVMList.PageSizes"));

        // Saved under runningvmlisttable, the id RegularlyUpdate later reads back; unlike the
        // other three lists, it is saved with true as the third argument.
        TALTANORUtility.SaveDetailTableView(table, "runningvmlisttable", true);

        return table;
    }

    private TALTANORTableView InitVXLANscopeInfo(Hashtable serializerData, IEnumerable<VirtualNetworkScope> VxlanScope)
    {
        TALTANORTableView table = new TALTANORTableView();
        int maxRow = WebConsole.Web.Util.TALTANORUtility.GetCurrentPageSize(null, "Virtual", "VirtualCenterDetail.VXLANscopeList.PageSizes");

        // The request id goes through StringToGuid and back through GuidToString before it is
        // embedded as parentId in each scope link.
        string parentId = WebConsole.Web.Util.TALTANORUtility.GuidToString(WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["id"]));
        table = CreateVXLANscopeListTable(VxlanScope, maxRow, parentId);

        // With no scope rows, none of the VXLAN keys is added, so the client sees them absent
        // rather than as an empty table.
        if (table.tableModel.rows.Length > 0)
        {
            serializerData.Add("VXLANscopelist", table);

            serializerData.Add("VXLANscopepagesizes", WebConsole.Web.Util.TALTANORUtility.CreatePageSizeSelectComboBox(
                    "VXLANscopepagesizescombobox", null, "Virtual", "VirtualCenterDetail.VXLANscopeList.PageSizes"));

            TALTANORUtility.SaveDetailTableView(table, "VXLANscopelisttable", true);
        }

        return table;
    }

    private TALTANORTableView InitUnusedVMInfo(Hashtable serializerData,VirtualMachineDetailCollection machines)
    {
        // Same pattern as the running list: stored page size, table from MachineUtility, a
        // page-size combo box, then the table saved under its own id.
        int maxRow = WebConsole.Web.Util.TALTANORUtility.GetCurrentPageSize(null, "Virtual", "VirtualCenterDetail.UnusedVMList.PageSizes");

        TALTANORTableView table = MachineUtility.CreateUnusedVMListTable(machines, maxRow);

        serializerData.Add("unusedvmlist", table);

        serializerData.Add("unusedvmpagesizes", WebConsole.Web.Util.TALTANORUtility.CreatePageSizeSelectComboBox(
               "UnusedVMpagesizescombobox", null, "Virtual", "VirtualCenterDetail.UnusedVMList.PageSizes"));

        TALTANORUtility.SaveDetailTableView(table, "unusedvmlisttable");

        return table;
    }

    private TALTANORTableView InitMasterVMInfo(Hashtable serializerData,VirtualMachineDetailCollection machines)
    {
        int maxRow = WebConsole.Web.Util.TALTANORUtility.GetCurrentPageSize(null, "Virtual", "VirtualCenterDetail.MasterVMList.PageSizes");

        // machines here is the Master-subtype collection built in show, not an entry of the
        // dispatched array.
        TALTANORTableView table = MachineUtility.CreateMasterVMListTable(machines, maxRow);
        serializerData.Add("mastervmlist", table);
        serializerData.Add("mastervmpagesizes", WebConsole.Web.Util.TALTANORUtility.CreatePageSizeSelectComboBox(
               "MasterVmpagesizescombobox", null, "Virtual", "VirtualCenterDetail.MasterVMList.PageSizes"));
        TALTANORUtility.SaveDetailTableView(table, "mastervmlisttable");

        return table;
    }

    private void InitTemplateListInfoTable(Guid virtualCenterId, SoftwareDetail[] templates, Hashtable serializerData)
    {
        TALTANORTableView TemplateListTable = null;
        // Unlike the other lists, the page size may come from the templatepagesize request
        // parameter, and the same value preselects the combo box.
        TemplateListTable = MachineUtility.CreateTemplateListTableView(templates, true, WebConsole.Web.Util.TALTANORUtility.GetCurrentPageSize(Request["templatepagesize"],"Virtual", "VirtualCenterDetail.TemplateList.PageSizes"), "virtualcenterdetail", virtualCenterId);
        serializerData.Add("templatelist", TemplateListTable);
        serializerData.Add("templatepagesizescombobox", WebConsole.Web.Util.TALTANORUtility.CreatePageSizeSelectComboBox("templatepagesizescombobox", Request["templatepagesize"], "Virtual", "VirtualCenterDetail.TemplateList.PageSizes"));
        TALTANORUtility.SaveDetailTableView(TemplateListTable, "templatelisttable");
    }

    /// <summary>
    /// 获得某个虚拟中心的所有运行中虚拟机的SSCTableView对象。
    /// </summary>

    private TALTANORTableView GetRunningVMsView(Guid virtualCenterId, int maxRows)
    {
        IMachineManager machineManager = (IMachineManager)WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        MachineDetailCollection machines = machineManager.EnumerateMachineDetailByManagerId(virtualCenterId);
        VirtualMachineDetailCollection[] vmServers = MachineUtility.DispatchVirtualMachine(machines);
        return MachineUtility.CreateRunningVMListTable(vmServers[0], maxRows);
    }

    private Hashtable RegularlyUpdate(Guid virtualCenterId)
    {
        string tableId = "runningvmlisttable";

        TALTANORTableRow[] rows = TALTANORUtility.GetCurrentPageRows(tableId);
        TALTANORTableView tableView = TALTANORUtility.GetDetailTableView(tableId);
        TALTANORTableView serializerTable = null;

        // When the saved page rows are null or empty, serializerTable stays null. Otherwise the
        // list is rebuilt with the saved view's maxRows, so the refresh keeps the page size
        // already in use.
        if (rows != null && rows.Length > 0)
        {
            serializerTable = GetRunningVMsView(virtualCenterId, tableView.maxRows);
        }

        return TALTANORUtility.GetAutoUpdateInfo(tableId, serializerTable, rows);
    }

    private TALTANORTableView CreateVXLANscopeListTable(IEnumerable<VirtualNetworkScope> vxlanScope, int maxRow, string parentid)
    {

        // The enumerable is copied into a list so it can be counted and turned into matching
        // arrays of objects and ids; a null input behaves like an empty one.
        List<VirtualNetworkScope> lsvxlanscope = new List<VirtualNetworkScope>();

        if (vxlanScope != null)
        {
            foreach(VirtualNetworkScope i in vxlanScope)
            { lsvxlanscope.Add(i); }
        }

        // Two columns: the scope name link (column 0) and its data centers (column 1).
        VirtualNetworkScopeTableModel tableModel = new VirtualNetworkScopeTableModel(2,parentid);

        if (lsvxlanscope.Count>0) { tableModel.SetObjects(lsvxlanscope.ToArray(), GetVirtualNetworkScopeTableModelIds(lsvxlanscope)); }

        // Sorts on column 0, whose sort value ConvertToCell sets to the scope name.
        tableModel.Sort(0, true);
        TALTANORTableView table = TALTANORUtility.CreateTALTANORTableView(tableModel, maxRow);

        return table;
    }

    /// <summary>
    /// Ids come out in list order, so the id at index i belongs to the scope at index i of the
    /// array passed to SetObjects.
    /// </summary>
    private string[] GetVirtualNetworkScopeTableModelIds(List<VirtualNetworkScope> lsvirnetscope)
    {
        List<String> lsids = new List<string>();

        foreach (VirtualNetworkScope virnetscope in lsvirnetscope)
        {
            lsids.Add(WebConsole.Web.Util.TALTANORUtility.GuidToString(virnetscope.Identifier));
        }

        return lsids.ToArray();
    }
	
    /// <summary>
    /// 虚拟中心详细 基本信息表模型
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Kept so ConvertToRows can read global resource strings through the page.
        /// </summary>
        TALTANORPage page;

        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// Returns four fixed two-cell rows: address, product name, connection status and version,
        /// each label read from the Messages global resources.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            Manager manager = obj as Manager;

            TALTANORTableCell labelcell = new TALTANORTableCell();
            TALTANORTableCell cell = new TALTANORTableCell();
            // Only the first row sets explicit widths, 30% for the label and 70% for the value;
            // the later rows use CreateTextCell cells.
            cell.width = "70%";

            TALTANORTableRow row1 = new TALTANORTableRow(1);
            labelcell.text = (string)page.GetGlobalResourceObject("Messages", "Text_Address");
            labelcell.type = "text";
            labelcell.width = "30%";
            String value = "";
            // The address falls back in order: IpAddress if set, else a non-empty HostName, else
            // Url, else an empty cell. A manager with no IP and HostName "vc01" shows "vc01".
            if (manager.IpAddress != null)
            {
                value = manager.IpAddress.ToString();
            }
            else if (manager.HostName != null && !"".Equals(manager.HostName))
            {
                value = manager.HostName;
            }
            else if (manager.Url != null)
            {
                value = manager.Url.ToString();
            }
            cell.text = value;
            cell.type = "text";

            row1.cells = new TALTANORTableCell[] { labelcell, cell };

            TALTANORTableRow row2 = new TALTANORTableRow(1);

            labelcell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_ProductName"));
            cell = TALTANORTableCell.CreateTextCell(manager.ProductName);

            row2.cells = new TALTANORTableCell[] { labelcell, cell };

            TALTANORTableRow row3 = new TALTANORTableRow(1);

            labelcell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_ConnectionStatus"));
            cell = TALTANORTableCell.CreateTextCell(ManagerUtility.GetManagerConnectionStatusText(manager.ConnectionStatus));

            row3.cells = new TALTANORTableCell[] { labelcell, cell };

            TALTANORTableRow row4 = new TALTANORTableRow(1);

            labelcell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Version"));
            cell = TALTANORTableCell.CreateTextCell(manager.Version);

            row4.cells = new TALTANORTableCell[] { labelcell, cell };



            return new TALTANORTableRow[] { row1, row2, row3, row4 };
        }
    }

    /// <summary>
    /// VXLANScope列表模型
    /// </summary>
    private class VirtualNetworkScopeTableModel : TALTANORTableModel
    {
        //virtualCenterId
        private string parentId;
        /// <summary>
        /// columnCount is 2 from CreateVXLANscopeListTable; parentId is kept for the links built in
        /// column 0.
        /// </summary>
        public VirtualNetworkScopeTableModel(int columnCount,string parentId)
            : base(columnCount)
        {
            this.parentId = parentId;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            VirtualNetworkScope virnetscope = obj as VirtualNetworkScope;

            switch (column)
            {               
                case 0://ScopeName
                    // The link opens the scope detail view and passes the scope Identifier and
                    // parentId in both its view and action parameters.
                    string url = "javascript:openSettingView('Virtual/VXLANScopeDetail.aspx', 'Virtual/Action/VXLANScopeDetailAction.aspx', { parameters : { action : 'show', id : '" + virnetscope.Identifier + "', parentId :'" + parentId + "' }, actionParameters : { action : 'show', id : '" + virnetscope.Identifier + "', parentId : '" + parentId + "' } });";
                    cell = TALTANORTableCell.CreateLinkCell(virnetscope.Name,url);
                    cell.SetSortValue(virnetscope.Name);
                    break;
                case 1://DataCenter
                    string datacentername = "";
                    // Each data center becomes its own link cell inside a container cell, and
                    // every name but the last gets a trailing comma. Data centers A, B, C give
                    // cells "A,", "B,", "C", and the sort value is the last text built, "C". A
                    // null list leaves an empty default cell, as do columns other than 0 and 1.
                    if (virnetscope.DatacenterList!=null)
                    {
                        TALTANORTableCell[] cells = new TALTANORTableCell[virnetscope.DatacenterList.Count];
                        for (int i = 0; i < virnetscope.DatacenterList.Count; i++)
                        {
                            if (virnetscope.DatacenterList.Count == 1)
                            {
                                datacentername = virnetscope.DatacenterList[i].Name;
                            }
                            else
                            {
                                if (i != (virnetscope.DatacenterList.Count-1))
                                {
                                    datacentername = virnetscope.DatacenterList[i].Name + ",";
                                }
                                else
                                {
                                    datacentername = virnetscope.DatacenterList[i].Name;
                                }
                            }
                            TALTANORTableCell datacenter = TALTANORTableCell.CreateLinkCell(datacentername, WebConsole.Web.Util.TALTANORUtility.GetActionSelectedUrlByGuid(virnetscope.DatacenterList[i].Identifier));
                            cells[i] = datacenter;
                        }
                        cell.type = "container";
                        cell.cells = cells;
                        cell.SetSortValue(datacentername);
                    }
                    break;                
            }

            return cell;
        }
    }
}
