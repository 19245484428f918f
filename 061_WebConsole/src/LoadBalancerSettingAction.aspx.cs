/*
 * Handles a request that changes which load balancer groups are attached to a server group and
 * replies with the refreshed list as JSON. Page_Load finds the server group from the id parameter
 * and sends the action parameter to an add or a delete handler. It then serializes the group's
 * load balancer table. Both handlers read the selected ids from the rowsid parameter and merge
 * them with, or subtract them from, the group's current load balancer groups. They then write the
 * whole resulting id set back in one update call.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Resources;
using log4net;

using ZenvoNor.Model;
using ZenvoNor;

using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;

public partial class Operating_Action_GroupPropertyTabForm_LoadBalancerSettingAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(
            typeof(Operating_Action_GroupPropertyTabForm_LoadBalancerSettingAction).Name);

    #region Respond to user operation

    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request["action"];
        string id = Request["id"];
        IGroupManager groupMg = null;
        Hashtable returnData = new Hashtable();
        ServerGroup group = null;

        // Nothing is written to the response unless id parses to a non-empty Guid, a matching
        // server group is found and action is present; otherwise the body stays empty.
        if (!string.IsNullOrEmpty(id))
        {
            Guid groupId = TALTANORUtility.StringToGuid(id);
            if (!groupId.Equals(Guid.Empty))
            {
                groupMg = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                group = groupMg.QueryGroupById(groupId);
            }
        }


        if (group != null && !string.IsNullOrEmpty(action))
        {
            switch (action)
            {

                case "addloadbalancergrouptogroup":
                    addLoadBalancerGroupToGroup(group);
                    break;
                case "deleteloadbalancergroupsubmit":
                    deleteLoadBalancerGroupFromGroup(group);
                    break;
                default:
                    break;
            }

            // An action value that matches no case skips both handlers but still returns the
            // current table, so such a request works as a plain refresh.
            returnData.Add("LbGroupListTable", InitLoadBalancerGroupListTable(group.Identifier));
            Response.Write(JsonSerializer.GetInstance().ToJson(returnData));
        }

    }

    /// <summary>
    /// The new setting is built as the selected ids followed by the ids already attached. The
    /// update call receives this full list, not only the additions.
    /// </summary>
    private void addLoadBalancerGroupToGroup(ServerGroup serverG)
    {
        Guid[] selectedLoadBalancerGroupGuid = getSelectedLbGuid();
        List<Guid> totalLoadBalancerGroupGuidList = new List<Guid>();

        foreach (Guid item in selectedLoadBalancerGroupGuid)
        {
            totalLoadBalancerGroupGuidList.Add(item);
        }

        IGroupManager groupMg = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        LoadBalancerGroupCollection loadBalancerGroups = groupMg.EnumerateLoadBalancerGroupByServerGroupId(serverG.Identifier);

        foreach (LoadBalancerGroup item in loadBalancerGroups)
        {
            // The existing groups are kept, also when nothing is selected.
            totalLoadBalancerGroupGuidList.Add(item.Identifier);
        }
        groupMg.UpdateServerGroupLoadBalancerGroupSetting(serverG.Identifier, totalLoadBalancerGroupGuidList.ToArray());
    }

    /// <summary>
    /// Starts from the ids currently attached and removes each selected id found among them;
    /// selected ids that are not attached are ignored. Example: attached {A,B,C} with selected
    /// {B,D} gives {A,C} as the new full setting.
    /// </summary>
    private void deleteLoadBalancerGroupFromGroup(ServerGroup serverG)
    {
        Guid[] selectedLoadBalancerGroupGuid = getSelectedLbGuid();
        IGroupManager groupMg = null;
        groupMg = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        LoadBalancerGroupCollection loadBalancerRAIDGroup = groupMg.EnumerateLoadBalancerGroupByServerGroupId(serverG.Identifier);
        List<Guid> LBGIdlistInG = new List<Guid>();

        foreach (LoadBalancerGroup groupLb in loadBalancerRAIDGroup)
        {
            LBGIdlistInG.Add(groupLb.Identifier);
        }


        foreach (Guid lbGroupId in selectedLoadBalancerGroupGuid)
        {            
            if (LBGIdlistInG.Contains(lbGroupId))
            {
                LBGIdlistInG.Remove(lbGroupId);

            }
        }



        groupMg.UpdateServerGroupLoadBalancerGroupSetting(serverG.Identifier, LBGIdlistInG.ToArray());

    }

    /// <summary>
    /// Turns the rowsid parameter into Guids through StringSplit and StringArrayToGuidArray. A
    /// missing or empty parameter is replaced by an empty string. When the split yields no items, a
    /// zero-length array is returned and the converter is not called.
    /// </summary>
    private Guid[] getSelectedLbGuid()
    {
        string idsStr = null;
        idsStr = Request["rowsid"];
        if (string.IsNullOrEmpty(idsStr))
        {
            idsStr = "";
        }

        string[] idsStrArray = null;
        idsStrArray = TALTANORUtility.StringSplit(idsStr);

        List<string> scopeIDSet_UI = new List<string>();
        int i;

        for (i = 0; i < idsStrArray.Length; i++)
        {
            scopeIDSet_UI.Add(idsStrArray[i]);
        }
        Guid[] NSSelectedSeverGuids = new Guid[scopeIDSet_UI.Count];

        if (scopeIDSet_UI.Count > 0)
        {

            NSSelectedSeverGuids = TALTANORUtility.StringArrayToGuidArray(scopeIDSet_UI.ToArray());
        }

        return NSSelectedSeverGuids;
    }

    private object InitLoadBalancerGroupListTable(Guid targetObjectId)
    {
        TALTANORTableView loadBalancerGroupListView = new TALTANORTableView();

        LoadBalancerGroupListTableModel LoadBalancerGroupListTableModel = new LoadBalancerGroupListTableModel(7);
        IGroupManager groupMg = null;

        // A model cached in session state is reused only for the add action; every other case
        // rebuilds the model from the group's current load balancer groups. Request["action"] is
        // non-empty here because Page_Load checks it before calling this method.
        if (Session["lbGroupModel"] != null && Request["action"].ToString().Equals(  "addloadbalancergrouptogroup"))
        {
            LoadBalancerGroupListTableModel = Session["lbGroupModel"] as LoadBalancerGroupListTableModel;
        }
        else
        {
            groupMg = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            LoadBalancerGroupCollection loadBalancerGroups = groupMg.EnumerateLoadBalancerGroupByServerGroupId(targetObjectId);
            LoadBalancerGroupListTableModel.SetObjects(loadBalancerGroups.ToArray(),LoadBalancerGroupListTableRowId(loadBalancerGroups.ToArray()));
        }

        loadBalancerGroupListView.tableModel = LoadBalancerGroupListTableModel;
        
        return loadBalancerGroupListView;
    }

    /// <summary>
    /// Looks up each selected id through the group manager and appends the resulting group as a row
    /// of the given model.
    /// </summary>
    private void AddRowsToLoadBalancerTableModel(ref LoadBalancerGroupListTableModel model)
    {
        Guid[] slectedLbGids = getSelectedLbGuid();
        IGroupManager groupMg = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        foreach (Guid gId in slectedLbGids)
        {
            LoadBalancerGroup lg = groupMg.QueryLoadBalancerGroup(gId);
            model.AddRow(lg);
        }
    }

    /// <summary>
    /// Row ids are the group Guids in "N" format, 32 hex digits without hyphens, in the same order
    /// as the groups. A null or empty input yields an empty array.
    /// </summary>
    private string[] LoadBalancerGroupListTableRowId(LoadBalancerGroup[] vloadBalancerGroupList)
    {
        List<string> rowIdList = new List<string>();

        if (vloadBalancerGroupList != null && vloadBalancerGroupList.Length > 0)
        {
            for (int i = 0; i < vloadBalancerGroupList.Length; i++)
            {
                rowIdList.Add(vloadBalancerGroupList[i].Identifier.ToString("N"));
            }
        }
        return rowIdList.ToArray();
    }


    #endregion
}
