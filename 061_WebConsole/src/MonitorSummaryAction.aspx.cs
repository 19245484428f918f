/*
 * Builds the monitor summary page's data: for the "show" action it returns JSON holding the
 * breadcrumb for the selected tree node and a two-column table listing six monitor functions. Each
 * function is described by a small FunctionEntry, and FunctionListTableModel turns each entry into
 * a link cell, which points at the tree node of that function, and a description cell. Any other
 * action writes no response.
 */
using System;
using System.Collections;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using log4net;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;

public partial class Monitor_Action_MonitorSummaryAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Monitor_Action_MonitorSummaryAction).Name);

    protected void Page_Load(object sender, System.EventArgs e)
    {
        System.Collections.Hashtable returnObject = new System.Collections.Hashtable();

        // Any action other than "show" falls through and writes nothing to the response.
        if ("show".Equals(Request["action"]))
        {
            // The breadcrumb is built from the tree node identified by the id request parameter.
            returnObject.Add("nodepath", WebConsole.Web.Util.TALTANORUtility.GetNodepath(Request["id"]));
            returnObject.Add("functionlisttable", InitFunctionListTable());
            Response.Write(JsonSerializer.GetInstance().ToJson(returnObject));
        }
    }

    /// <summary>
    /// Table model for the function list; it expects FunctionEntry objects and two columns.
    /// </summary>
    private class FunctionListTableModel : TALTANORTableModel
    {
        public FunctionListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        //対象リスト設定
        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            // Returned as an empty cell for any column other than 0 or 1.
            TALTANORTableCell result = new TALTANORTableCell();

            FunctionEntry entry = obj as FunctionEntry;

            switch (column)
            {
                // The name is a link cell; its href comes from the entry's link id, which is a
                // tree node id.
                case 0://Name
                    result = new TALTANORTableCell();
                    result.type = "link";
                    result.text = entry.Name;
                    result.href = TALTANORUtility.GetActionSelectedUrl(entry.LinkId);
                    break;
                case 1://Description
                    // The second column is plain text taken from the entry's description.
                    result = TALTANORTableCell.CreateTextCell(entry.Description);
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// Plain holder for one function row: a display name, a description and the id of the tree node
    /// it links to.
    /// </summary>
    private class FunctionEntry
    {
        private String name;
        private String description;
        private String linkId;

        public FunctionEntry()
        {
        }

        public String Name { get { return name; } set { name = value; } }

        public String Description { get { return description; } set { description = value; } }

        public String LinkId { get { return linkId; } set { linkId = value; } }
    }

    /// <summary>
    /// Builds the table from six fixed entries; their order in functionList is the order of the
    /// rows.
    /// </summary>
    private TALTANORTableView InitFunctionListTable()
    {
        TALTANORTableView functionListTableView = new TALTANORTableView();
        // Two columns, the name link and the description, matching
        // FunctionListTableModel.ConvertToCell.
        FunctionListTableModel tableModel = new FunctionListTableModel(2);

        FunctionEntry dashboardEntry = new FunctionEntry();
        // Names come from the shared message resources and descriptions from this page's local
        // resources.
        dashboardEntry.Name = Resources.Messages.TreeNode_Monitor_Dashboard;
        // The "N" format writes the node's Guid as 32 hex digits without hyphens, and that string
        // becomes the link id.
        dashboardEntry.LinkId = MonitorTreeNodeProvider.DashboardNode_Id.ToString("N");
        dashboardEntry.Description = (String)GetLocalResourceObject("Msg_DashboardFunction");

        FunctionEntry operatingLogEntry = new FunctionEntry();
        operatingLogEntry.Name = Resources.Messages.TreeNode_Monitor_OperatingLog;
        operatingLogEntry.LinkId = MonitorTreeNodeProvider.OperatingLogNode_Id.ToString("N");
        operatingLogEntry.Description = (String)GetLocalResourceObject("Msg_OperatingLogFunction");

        FunctionEntry jobHistoryEntry = new FunctionEntry();
        jobHistoryEntry.Name = Resources.Messages.TreeNode_Monitor_JobHistory;
        jobHistoryEntry.LinkId = MonitorTreeNodeProvider.JobNode_Id.ToString("N");
        jobHistoryEntry.Description = (String)GetLocalResourceObject("Msg_JobFunction");

        FunctionEntry eventEntry = new FunctionEntry();
        eventEntry.Name = Resources.Messages.TreeNode_Monitor_Event;
        eventEntry.LinkId = MonitorTreeNodeProvider.EventNode_Id.ToString("N");
        eventEntry.Description = (String)GetLocalResourceObject("Msg_EventFunction");

        FunctionEntry disableEventEntry = new FunctionEntry();
        disableEventEntry.Name = Resources.Messages.TreeNode_Monitor_EventDisableManager;
        disableEventEntry.LinkId = MonitorTreeNodeProvider.EventDisableManagerNode_Id.ToString("N");
        disableEventEntry.Description = (String)GetLocalResourceObject("Msg_DisableEventFunction");

        FunctionEntry taltanorEntry = new FunctionEntry();
        taltanorEntry.Name = Resources.Messages.TreeNode_Monitor_TALTANORManager;
        taltanorEntry.LinkId = MonitorTreeNodeProvider.TALTANORManagerNode_Id.ToString("N");
        taltanorEntry.Description = (String)GetLocalResourceObject("Msg_TALTANORManagerFunction");

        // Dashboard, operating log, job history, event, disable-event and manager entries, in that
        // row order.
        FunctionEntry[] functionList = new FunctionEntry[] { dashboardEntry, operatingLogEntry, jobHistoryEntry, eventEntry, disableEventEntry, taltanorEntry };

        tableModel.SetObjects(functionList);
        // The model is set on the view directly here, not passed through CreateTALTANORTableView.
        functionListTableView.tableModel = tableModel;

        return functionListTableView;
    }
}
