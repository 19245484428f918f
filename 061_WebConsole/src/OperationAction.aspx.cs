/*
 * Handles AJAX actions for the operating summary: a paged table of top-level groups, deleting
 * groups and rebuilding that table, a polling refresh, and the integrated topology for a node.
 * Each branch writes one JSON object to the response. The show and delete branches save the table
 * view under the key categorygrouplisttable, and the polling branch reads the current rows and
 * saved view back under that same key. So polling only builds fresh data once a table has been
 * shown.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using log4net;

public partial class Operating_Action_OperationAction : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Operating_Action_OperationAction).Name);
    protected void Page_Load(object sender, EventArgs e)
    {
        // Both managers are fetched for every request, whichever action is handled.
        IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
        ITreeProviderManager treeProviderManager = (ITreeProviderManager)TALTANORUtility.GetManagerByType(typeof(ITreeProviderManager).Name);
        Hashtable hash = new Hashtable();
        // An action not listed writes nothing to the response.
        switch (Request["action"])
        {
            case "regularlyupdate":
                {
                    hash = RegularlyUpdate(treeProviderManager);
                    Response.Write(JsonSerializer.GetInstance().ToJson(hash));
                }
                break;
            case "show":
                {
                    hash.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                    int pageSize = TALTANORUtility.GetCurrentPageSize(Request["pagesizescombobox"], "Operting", "OperatingSummary.CategoryGroupList.PageSizes");
                    hash.Add("pagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", Request["pagesizescombobox"], "Operting", "OperatingSummary.CategoryGroupList.PageSizes"));
                    TreeNodeItem[] tops = treeProviderManager.EnumerateTreeNodeItemTop(ViewType.GroupView);
                    TALTANORTableView categoryGroupListTableView = GroupUitlity.CreateGroupListTableView(tops, pageSize);
                    // isshowrelation carries the result of the DependencyOperation privilege check
                    // for the current user.
                    hash.Add("isshowrelation", groupManager.CheckOperationAuthority(new PrivilegeKeyword[]{PrivilegeKeyword.DependencyOperation}));
                    hash.Add("categorygrouplist", categoryGroupListTableView);
                    TALTANORUtility.SaveDetailTableView(categoryGroupListTableView, "categorygrouplisttable", true);
                    Response.Write(JsonSerializer.GetInstance().ToJson(hash));
                }
                break;
            case "deletegroup":
                {
                    // groupid may list several ids; they are deleted one at a time, so a failure
                    // partway leaves the earlier deletions done and writes no response.
                    string[] groupIds = TALTANORUtility.StringSplit(Request["groupid"]);
                    foreach (string groupIdStr in groupIds)
                    {
                        groupManager.DeleteGroup(TALTANORUtility.StringToGuid(groupIdStr));
                    }
                    // The table is rebuilt after the deletions so the reply reflects them; unlike
                    // show, no nodepath is returned.
                    int pageSize = TALTANORUtility.GetCurrentPageSize(Request["pagesizescombobox"], "Operting", "OperatingSummary.CategoryGroupList.PageSizes");
                    hash.Add("pagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", Request["pagesizescombobox"], "Operting", "OperatingSummary.CategoryGroupList.PageSizes"));
                    TreeNodeItem[] tops = treeProviderManager.EnumerateTreeNodeItemTop(ViewType.GroupView);
                    TALTANORTableView categoryGroupListTableView = GroupUitlity.CreateGroupListTableView(tops, pageSize);
                    hash.Add("categorygrouplist", categoryGroupListTableView);
                    TALTANORUtility.SaveDetailTableView(categoryGroupListTableView, "categorygrouplisttable");

                    Response.Write(JsonSerializer.GetInstance().ToJson(hash));
                }
                break;

            case "integratedtopology":
                // nodepath and isshowrelation are added only when the request comes from the
                // topology view; otherwise the reply holds just the topology.
                if (Request["from"] == "topology")
                {
                    hash.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                    hash.Add("isshowrelation", groupManager.CheckOperationAuthority(new PrivilegeKeyword[] { PrivilegeKeyword.DependencyOperation }));

                }

                Guid identifier = TALTANORUtility.StringToGuid(Request["id"]);
                hash.Add("taltanorIntegratedTopology", IntegratedTopologyUtility.GetTALTANORIntegratedTopology(identifier, ZenvoNor.IntegratedTopologyNodeType.OperationTop));
                Response.Write(JsonSerializer.GetInstance().ToJson(hash));

                break;
        }

    }
    private Hashtable RegularlyUpdate(ITreeProviderManager treeProviderManager)
    {
        string gripId = "categorygrouplisttable";
        // Uses the same key under which show and delete save the table.
        TALTANORTableRow[] currentRows = TALTANORUtility.GetCurrentPageRows(gripId);
        TALTANORTableView detailTableView = TALTANORUtility.GetDetailTableView(gripId);
        TALTANORTableView newTableView = null;
        // With no current rows the new view stays null and is passed on as null.
        if (currentRows != null && currentRows.Length > 0)
        {
            TreeNodeItem[] tops = treeProviderManager.EnumerateTreeNodeItemTop(ViewType.GroupView);
            // The saved view's maxRows is used as the page size, so the refresh keeps the page
            // size last chosen.
            newTableView = GroupUitlity.CreateGroupListTableView(tops, detailTableView.maxRows);
        }

        return TALTANORUtility.GetAutoUpdateInfo(gripId, newTableView, currentRows);
    }
   

   
}
