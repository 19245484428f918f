/*
 * Lists the latest access-history record of each machine in a set as a sortable, paged JSON table,
 * with a page-size selector when the action is show. GetMachineIds decides the set. In the Portal
 * view it collects the machines behind the VMs of a tree node; otherwise it takes the running
 * machines of a server group. initMachineListTable fetches their history details in one call.
 * GetMachineHistory then keeps one record per machine together with a matching row id. The table
 * model renders columns that link into the per-machine history list and the revision detail page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebConsole.Serialize;
using ZenvoNor.Model;
using WebConsole.Business;
using System.ServiceModel;
using Resources;
using WebConsole.Web.Util;
using ZenvoNor;
using ZenvoNor.UniversalConnector;

public partial class Operating_Action_GroupTabAction_MachineOperationHistoryAction : TALTANORPage
{
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Operating_Action_GroupTabAction_MachineOperationHistoryAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();
        string action = Request["action"];
        switch (action)
        {
            case "show":
                serializerData.Add("machineListPageSize", TALTANORUtility.CreatePageSizeSelectComboBox("machineListPageSizeCombox", null, "Operting", "GroupTab.MachineOperationHistory.PageSizes"));
                break;
        }
        // The table is added for every action; only the page-size combo depends on show.
        serializerData.Add("machineHistorys", initMachineListTable());
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private TALTANORTableView initMachineListTable()
    {
        int pageSize = TALTANORUtility.GetCurrentPageSize(null, "Operting", "GroupTab.MachineOperationHistory.PageSizes");

        Guid[] machineIds = this.GetMachineIds();
        WebConsole.Business.IMachineManager manager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

        Dictionary<Guid, MachineAccessHistoryDetail[]> machines = manager.EnumerateMachineAccessHistoryDetailNotGather(true, false, machineIds);

        List<string> rowIds = new List<string>();
        // rowIds is filled in step with the returned array, so index i of both refers to the same
        // machine. Passing both to SetObjects lets each row carry its machine id.
        MachineAccessHistory[] machinehistorys = GetMachineHistory(machines, ref rowIds);

        MachineListTableModel tableModel = new MachineListTableModel(6, Request["viewpage"]);
        tableModel.SetObjects(machinehistorys, rowIds.ToArray());
        // Column 0 sorts by the shown machine name text.
        tableModel.Sort(0, true);

        TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(tableModel, pageSize);
        TALTANORUtility.SaveDetailTableView(tableView, "machineListTable");
        return tableView;
    }

    private Guid[] GetMachineIds()
    {
        List<Guid> ids = new List<Guid>();

        // In the Portal view, the id names a tree node. Its element type is read from the id
        // itself and then used to enumerate that node's VM summaries.
        if ("Portal".Equals(Request["viewpage"]))
        {
            string nodeId = Request["id"];
            ZenvoNor.ElementType nodeType = TALTANORUtility.GetTreeNodeTypeById(nodeId);

            WebConsole.Business.IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            VMSummary[] summaries = manager.EnumerateVMSummary(nodeType, TALTANORUtility.StringToGuid(nodeId));
            foreach (VMSummary vms in summaries)
            {
                // VMs without a detail or without a linked machine are skipped, so the id list can
                // be shorter than the summaries, or empty.
                if (vms.VMDetail != null && vms.VMDetail.Machine != null)
                {
                    ids.Add(vms.VMDetail.Machine.Identifier);
                }
            }
        }
        else
        {
            WebConsole.Business.IMachineManager manager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            // Outside the Portal view, the id is a server group id and only its running machines
            // are listed.
            MachineCollection mcs = manager.EnumerateRunningMachineByServerGroupId(TALTANORUtility.StringToGuid(Request["id"]));

            foreach (Machine machine in mcs)
            {
                ids.Add(machine.Identifier);
            }
        }
        return ids.ToArray();
    }

    /// <summary>
    /// Except the machine is the gather machine, get the backup data
    /// </summary>
    private MachineAccessHistory[] GetMachineHistory(Dictionary<Guid, MachineAccessHistoryDetail[]> machines, ref List<string> rowIds)
    {
        List<MachineAccessHistory> machinehistorys = new List<MachineAccessHistory>();
        foreach (MachineAccessHistoryDetail[] mhds in machines.Values)
        {
            // Null or empty arrays are skipped, so a machine without history gets no row.
            // Otherwise the last element is used; for example, an array holding revisions 1, 2 and
            // 3 in that order yields revision 3.
            if (mhds != null && mhds.Length > 0)
            {
                machinehistorys.Add(mhds[mhds.Length - 1].MachineAccessHistory);
                // The row id is the machine id in N format. It is added in the same step as the
                // record, which keeps the two lists aligned.
                rowIds.Add(mhds[mhds.Length - 1].MachineAccessHistory.MachineId.ToString("N"));
            }
        }

        return machinehistorys.ToArray();
    }
     


    class MachineListTableModel : TALTANORTableModel
    {
        private string viewpage;

        public MachineListTableModel(int columnCount, string viewpage)
            : base(columnCount)
        {
            this.viewpage = viewpage;
        }

        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell cell = null;
            MachineAccessHistory machineHistory = (MachineAccessHistory)obj;
            switch (column)
            {
                case 0:
                    // The name links to the machine's history list page without a frompage, so
                    // MachineHistoryListAction reads id as a machine id and lists all of its
                    // revisions. viewpage comes from the request and is JavaScript-encoded.
                    string onclick = "javascript:openTabPage('Operating/GroupTab/MachineHistoryList.aspx"
                                   + "','Operating/Action/GroupTabAction/MachineHistoryListAction.aspx"
                                    + "',{parameters:{'action':'show','id':'" + machineHistory.MachineId.ToString("N") + "','viewpage': '" + HttpUtility.JavaScriptStringEncode(viewpage) + "'" +
                                    "},actionParameters:{'action':'show','id':'" + machineHistory.MachineId.ToString("N") + "','viewpage': '" + HttpUtility.JavaScriptStringEncode(viewpage) + "'" +
                                    "}})";
                    cell = TALTANORTableCell.CreateLinkCell(machineHistory.MachineName, onclick);
                    cell.SetSortValue(cell.text);
                    cell.title = machineHistory.MachineName;

                    break;
                case 1:
                    cell = TALTANORTableCell.CreateNumberCell(machineHistory.Revision.ToString());
                    cell.SetSortValue(machineHistory.Revision);
                    break;
                case 2:
                    // A missing PowerOn gives an empty cell whose sort value is DateTime.MinValue
                    // ticks, so such rows sort before any real date. Column 3 treats PowerOff the
                    // same way.
                    if (machineHistory.PowerOn != null)
                    {
                        cell = TALTANORTableCell.CreateDateTimeCell(machineHistory.PowerOn);
                        cell.SetSortValue(machineHistory.PowerOn.Value.Ticks);
                    }
                    else
                    {
                        cell = new TALTANORTableCell();
                        cell.SetSortValue(DateTime.MinValue.Ticks);
                    }
                    break;
                case 3:
                    if (machineHistory.PowerOff != null)
                    {
                        cell = TALTANORTableCell.CreateDateTimeCell(machineHistory.PowerOff);
                        cell.SetSortValue(machineHistory.PowerOff.Value.Ticks);
                        cell.title = machineHistory.PowerOff.ToString();
                    }
                    else
                    {
                        cell = new TALTANORTableCell();
                        cell.SetSortValue(DateTime.MinValue.Ticks);
                    }
                    break;
                case 4:
                    // As in the history list, minutes are formatted through a TimeSpan but sorted
                    // by the raw count.
                    cell = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(machineHistory.RevisionPowerOnMinutes)), TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(machineHistory.RevisionPowerOnMinutes)));
                    cell.SetSortValue(machineHistory.RevisionPowerOnMinutes);
                    break;
                case 5:
                    // Opens the detail page for the revision shown in this row. Unlike the link
                    // built in the history list, these parameters carry no pagefrom value.
                    string onclick1 = "javascript:openTabPage('Operating/GroupTab/MachineHistoryDetail.aspx"
                                    + "','Operating/Action/GroupTabAction/MachineHistoryDetailAction.aspx"
                                    + "',{parameters:{'action':'show','id':'" + machineHistory.MachineId.ToString("N") + "','revision':'" + machineHistory.Revision + "','viewpage': '" + HttpUtility.JavaScriptStringEncode(viewpage) + "'" +
                                    "},actionParameters:{'action':'show','id':'" + machineHistory.MachineId.ToString("N") + "','revision':'" + machineHistory.Revision + "'" + ",'viewpage': '" + HttpUtility.JavaScriptStringEncode(viewpage) + "'}})";

                    cell = TALTANORTableCell.CreateImageLinkCell(null, onclick1,
                        Resources.Images.Img_Property,
                        Resources.Messages.Text_LogLevel_Detail);
                    cell.css = "center";
                    break;
            }
            return cell;
        }
    }
}
