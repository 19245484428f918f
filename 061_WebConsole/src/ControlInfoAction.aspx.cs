/*
 * Answers a request for the control summary view by writing one JSON object to the response. With
 * action "show", the object holds the node path and a two-column table. Each table row comes from
 * a fixed string triple of label, description and node id. With action "collectAll", the page asks
 * the link manager service to collect all instead. The nested table model turns each triple into a
 * link cell and a text cell, so CreateSummaryInfo and ConvertToCell must agree on the triple's
 * layout.
 */
using System;
using System.Collections;
using System.Web.UI;
using log4net;
using WebConsole;
using WebConsole.Business;
using WebConsole.Perspective.Resource;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Web.Util;

public partial class Control_Action_ControlInfoAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Control_Action_ControlInfoAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable dataHT = new Hashtable();
        // The literal is compared against the request value, so a missing "action" parameter gives
        // false here instead of throwing.
        if ("show".Equals(Request["action"]))
        {
            dataHT.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
            dataHT.Add("summaryinformationtable", InitSummaryInformationTable());
        }
        else if ("collectAll".Equals(Request["action"]))
        {
            // The service is looked up by its interface name and cast with "as".
            ILinkManagerManager ilmm = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager;
            ilmm.CollectAll();
        }

        // "Id" is added for every action, including an unknown or missing one, so the client
        // always gets the id back (null when no id was sent).
        dataHT.Add("Id", Request["id"]);
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(dataHT));
    }

    private TALTANORTableView InitSummaryInformationTable()
    {
        TALTANORTableView view = new TALTANORTableView();
        // The column count is 2 to match the two cases handled in ConvertToCell.
        SummaryTableModel model = new SummaryTableModel(2);
        model.SetObjects(CreateSummaryInfo());
        view.tableModel = model;

        return view;
    }

    private class SummaryTableModel : TALTANORTableModel
    {
        public SummaryTableModel(int columnCount) : base(columnCount) { }
        /// <summary>
        /// Expects obj to be a string array of at least three items, as built by CreateSummaryInfo.
        /// Item 0 is the link text, item 2 is the node id used to build the link target, and item 1
        /// is the description shown as plain text. Any column other than 0 or 1 returns the blank
        /// cell created on the first line.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            string[] info = obj as string[];
            switch (column)
            {
                case 0:
                    cell = new TALTANORTableCell();
                    cell.type = "link";
                    cell.text = info[0];
                    cell.href = TALTANORUtility.GetActionSelectedUrl(info[2]);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(info[1]);
                    break;
            }

            return cell;
        }
        
    }

    private object[] CreateSummaryInfo()
    {
        // Guid format "N" gives 32 hex digits with no hyphens, which is the id form passed on to
        // GetActionSelectedUrl.
        string[] license = { Resources.Messages.TreeNode_Control_License, (string)this.GetLocalResourceObject("Msg_License_Description"), ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.LicenseNode).ToString("N") };
        string[] user = { Resources.Messages.TreeNode_Control_User, (string)this.GetLocalResourceObject("Msg_User_Description"), ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.UserNode).ToString("N") };
        string[] policy = { Resources.Messages.TreeNode_Control_Policy, (string)this.GetLocalResourceObject("Msg_Policy_Description"), ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.PolicyNode).ToString("N") };
        string[] ication = { Resources.Messages.TreeNode_Control_LinkManager, (string)this.GetLocalResourceObject("Msg_SubSystem_Description"), ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.SubSystemNode).ToString("N") };
        string[] environment = { Resources.Messages.TreeNode_Control_Options, (string)this.GetLocalResourceObject("Msg_Environment_Description"), ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.EnvironmentNode).ToString("N") };

        // The order of this array is the row order in the summary table.
        return new string[][] { license, user, policy, ication, environment };
    }
}
