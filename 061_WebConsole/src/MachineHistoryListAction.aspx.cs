/*
 * Returns the access history of one machine as JSON: a sortable, paged table of every revision.
 * For the show action it also returns a page-size selector and a base-information block taken from
 * one record. GetData resolves the request id, either through a server definition or directly as a
 * machine id, and fetches the detail arrays once. Page_Load hands that same dictionary to both
 * InitBaseInfoTable and initHistoryListTable, which each flatten it through GetMachineHistory. The
 * list model renders each record as display columns ending in a revision detail link. The base
 * model turns one record into name, UUID and entry-time rows.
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

public partial class Operating_Action_GroupTabAction_MachineHistoryListAction : TALTANORPage
{
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Operating_Action_GroupTabAction_MachineHistoryListAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();
        string action = Request["action"];
        // Data is fetched before the switch so that one service call serves both the base
        // information and the list. The list is built for every action, not only show.
        Dictionary<Guid, MachineAccessHistoryDetail[]> historydetails = this.GetData();
        switch (action)
        {
            case "show":
                // The combo box and GetCurrentPageSize in initHistoryListTable use the same
                // Operting and GroupTab.MachineHistoryList.PageSizes keys.
                serializerData.Add("historyListPageSize", TALTANORUtility.CreatePageSizeSelectComboBox("historyListPageSizeCombox", null, "Operting", "GroupTab.MachineHistoryList.PageSizes"));
                InitBaseInfoTable(serializerData, historydetails);
                break;
        }

        serializerData.Add("machineDetails", initHistoryListTable(historydetails));
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Except the machine is the gather machine, get the backup data
    /// </summary>
    private Dictionary<Guid, MachineAccessHistoryDetail[]> GetData()
    {
        WebConsole.Business.IMachineManager manager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

        List<Guid> machineIds = new List<Guid>();
        // From the host detail page, the id is a server definition id and is mapped to its
        // machine. If no machine is found, the id list stays empty and the service is called with
        // no ids.
        if ("hostdetail".Equals(Request["frompage"]))
        {
            Guid id = TALTANORUtility.StringToGuid(Request["id"]);
            Machine machine = manager.GetMachineByServerDefinitionId(id);
            if (machine != null)
            {
                machineIds.Add(machine.Identifier);
            }
        }
        else
        {
            // From any other page, including when frompage is absent, the id is taken as the
            // machine id itself.
            Guid machineID = TALTANORUtility.StringToGuid(Request["id"]);
            machineIds.Add(machineID);
        }
        Dictionary<Guid, MachineAccessHistoryDetail[]> backUps = manager.EnumerateMachineAccessHistoryDetailNotGather(true, true, machineIds.ToArray());

        return backUps;
    }

    private void InitBaseInfoTable(Hashtable serializerData, Dictionary<Guid, MachineAccessHistoryDetail[]> historys) 
    {
        // The base information uses the last record of the flattened list. For example, with one
        // machine whose array holds revisions 1, 2 and 3 in that order, revision 3 is shown.
        MachineAccessHistory[] machineHistorys = GetMachineHistory(historys);
        BaseInfoTableModel obModel = new BaseInfoTableModel(this);
        if (machineHistorys != null && machineHistorys.Length > 0)
        {
            obModel.SetObject(machineHistorys[machineHistorys.Length - 1]);
        }
        else
        {
            // GetMachineHistory never returns null, so this branch receives an empty array.
            // ConvertToRows turns that array into null through its as cast, leaving every value
            // blank.
            obModel.SetObject(machineHistorys);
        }
        TALTANORObjectTableView objectTableView = new TALTANORObjectTableView();
        objectTableView.tableModel = obModel;
        serializerData.Add("baseInformation", objectTableView);
    }

    private TALTANORTableView initHistoryListTable(Dictionary<Guid, MachineAccessHistoryDetail[]> historys)
    {
        int pageSize = TALTANORUtility.GetCurrentPageSize(null, "Operting", "GroupTab.MachineHistoryList.PageSizes");

        MachineAccessHistory[] machineHistorys = GetMachineHistory(historys);

        // viewpage is stored only so it can be passed on, JavaScript-encoded, in the detail link
        // of column 4.
        HistoryListTableModel tableModel = new HistoryListTableModel(6, Request["viewpage"]);
        tableModel.SetObjects(machineHistorys);
        // Column 0 sorts by the numeric revision rather than its text, so revision 10 sorts after
        // 9, not between 1 and 2.
        tableModel.Sort(0, true);

        TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(tableModel, pageSize);
        TALTANORUtility.SaveDetailTableView(tableView, "historyListTable");
        return tableView;
    }

    /// <summary>
    /// Get the machine's histories.
    /// Except the machine is the gather machine, get the backup data
    /// </summary>
    private MachineAccessHistory[] GetMachineHistory(Dictionary<Guid, MachineAccessHistoryDetail[]> historys)
    {
        List<MachineAccessHistory> machineHistorys = new List<MachineAccessHistory>();

        // Every detail of every machine is kept, not only the latest. For example, machines with 3
        // and 2 details give 5 records, in dictionary order and then array order.
        foreach (MachineAccessHistoryDetail[] mahds in historys.Values)
        {
            if (historys != null && mahds.Length > 0)
            {
                for (int i = 0; i < mahds.Length; i++)
                {
                    machineHistorys.Add(mahds[i].MachineAccessHistory);
                }
            }
        }
        return machineHistorys.ToArray();
    }

    class HistoryListTableModel : TALTANORTableModel
    {
        private string viewpage;

        public HistoryListTableModel(int columnCount, string viewpage)
            : base(columnCount)
        {
            this.viewpage = viewpage;
        }

        /// <summary>
        /// The object is cast directly, so each row object must be a MachineAccessHistory. Every
        /// column sorts by a raw number or by ticks, not by its shown text.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell cell = null;
            MachineAccessHistory hd = (MachineAccessHistory)obj;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateNumberCell(hd.Revision.ToString());
                    cell.SetSortValue(hd.Revision);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateDateTimeCell(hd.RevisionStart);
                    // Sorting uses the ticks of RevisionStart, so dates are ordered by time rather
                    // than by their formatted string.
                    cell.SetSortValue(hd.RevisionStart.Value.Ticks);
                    break;
                case 2:
                    // Minutes are converted to a TimeSpan before formatting, so 90 becomes 1 hour
                    // 30 minutes. Sorting still uses the raw minute count.
                    cell = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(hd.RevisionPowerOnMinutes)), TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(hd.RevisionPowerOnMinutes)));
                    cell.SetSortValue(hd.RevisionPowerOnMinutes);
                    break;
                case 3:
                    cell = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(hd.RevisionRunningMinutes)), TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(hd.RevisionRunningMinutes)));
                    cell.SetSortValue(hd.RevisionRunningMinutes);
                    break;
                case 4:
                    // Guids in N format are 32 hex digits without hyphens and need no escaping.
                    // viewpage is request text and is JavaScript-encoded so that a quote cannot
                    // end the single-quoted literal. The same values go into both parameters and
                    // actionParameters.
                    string onclick = "javascript:openTabPage('Operating/GroupTab/MachineHistoryDetail.aspx"
                                   + "','Operating/Action/GroupTabAction/MachineHistoryDetailAction.aspx"
                                    + "',{parameters:{'action':'show','pagefrom' : 'machinelist','id':'" + hd.MachineId.ToString("N") +
                                         "','revision':'" + hd.Revision + "'" +
                                         ", 'viewpage':'" + HttpUtility.JavaScriptStringEncode(viewpage) + "'" +
                                    "},actionParameters:{'action':'show','pagefrom' : 'machinelist','id':'" + hd.MachineId.ToString("N") +
                                         "','revision':'" + hd.Revision + "'" +
                                         ", 'viewpage':'" + HttpUtility.JavaScriptStringEncode(viewpage) + "'" +
                                    "}})";
                    cell = TALTANORTableCell.CreateImageLinkCell(null, onclick,
                        Resources.Images.Img_Property,
                        Resources.Messages.Text_LogLevel_Detail);
                    cell.css = "center";
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// Builds the three label-and-value rows of the base information block. Labels are read from
    /// the Messages global resources of the page given to the constructor.
    /// </summary>
    class BaseInfoTableModel : TALTANORObjectTableModel
    {
        TALTANORPage page;

        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        public override TALTANORTableRow[] ConvertToRows(Object obj)
        {
            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();

            // obj may be something other than a MachineAccessHistory, such as an empty array. The
            // as cast then yields null, and each row falls back to an empty string or an empty
            // DateTime?.
            MachineAccessHistory pmv = obj as MachineAccessHistory;
            TALTANORTableRow rowName = TALTANORTableRow.CreatTextRow((string)page.GetGlobalResourceObject("Messages", "Text_Name"),
                pmv == null ? "" : pmv.MachineName, "30%", "70%");
            rows.Add(rowName);
            // An empty Guid is shown as blank, and any other UUID is shown in upper case.
            string uuidstr = pmv == null || pmv.MachineUuid == Guid.Empty ? "" : pmv.MachineUuid.ToString().ToUpper();
            TALTANORTableRow rowUuid = TALTANORTableRow.CreatTextRow((string)page.GetGlobalResourceObject("Messages", "Text_Uuid"),
                uuidstr);
            rows.Add(rowUuid);
            TALTANORTableRow rowEntryTime = TALTANORTableRow.CreateDateRow((string)page.GetGlobalResourceObject("Messages", "Text_EnterTime"),
                pmv == null ? new DateTime?() : pmv.Entry);
            rows.Add(rowEntryTime);

            return rows.ToArray();
        }
    }
}
