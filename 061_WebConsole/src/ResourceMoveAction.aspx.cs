/*
 * Handles the move-resource dialog. The move action re-parents nodes in the resource view and
 * writes no response. Any other request gets JSON with the current parent (or the root resource
 * label and an empty id when none is found), a target tree filtered by the moved item's type, and
 * extra data for that type. A group's own node is pruned from the tree, "allmachine" adds a table
 * of the machines being moved, and a machine with an empty tree sets nochildnode. The type value
 * (machine, group or allmachine) decides the tree filter, how the old parent is found and whether
 * one id or many are moved.
 */
using log4net;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using MachineUtility = WebConsole.Web.Util.MachineUtility;

public partial class Resource_Machine_Action_ResourceMoveAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState {

    private static ILog logger = LogManager.GetLogger(typeof(Resource_Machine_Action_ResourceMoveAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        if ("move".Equals(Request["action"]))
        {
            MoveResource(Request["parentid"]);
            return;
        }
        Hashtable serializerData = new Hashtable();
        if ("show".Equals(Request["action"]))
        {
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], (string)GetLocalResourceObject("Text_MoveResource"), "javascript:void(0);"));
        }
        //移動前投入先ノードID
        PhysicalGroup parentResource = GetQuondamParent(Request["type"], Request["id"]);
        // Both null and Guid.Empty count as no parent and fall back to the root label.
        if ((parentResource != null) && (parentResource.Identifier != Guid.Empty))
        {
            serializerData.Add("movefromresource", parentResource.Name);
            serializerData.Add("movefromresourceid", parentResource.Identifier.ToString("N"));
        }
        else
        {
            serializerData.Add("movefromresource", Resources.Messages.TreeNode_Resource_Machine);
            serializerData.Add("movefromresourceid", Guid.Empty.ToString("N"));
        }

        // An unlisted type leaves filters null, which is passed to GetChildMachineTree unchanged.
        string[] filters = null;
        switch (Request["type"])
        {
            case "machine":
                filters = new string[] { "UserSetting", "Rack" };
                break;
            case "allmachine":
                filters = new string[] { "UserSetting", "Rack" };
                break;
            case "group":
                filters = new string[] { "UserSetting" };
                break;
            default:
                break;
        }

        TALTANORTree tree = null ;
        tree = MachineUtility.GetChildMachineTree(filters);

        //物理サーバ配下のグループを選択できないように、
        //かつ、ノードが走査できないために、この判定が必要
        if ("group".Equals(Request["type"]))
        { 
            //グループ以下の台数を集計しない
            RemoveSelfNode(tree.rootnode, Request["id"]);
        }
        //物理サーバ配下の台数を集計する
        else if ("allmachine".Equals(Request["type"]))
        { 
            // Starts empty, so the moved-machine table is still built when no ids are given.
            MachineDetailCollection mdc = new MachineDetailCollection();
            if (!string.IsNullOrEmpty(Request["machinesid"]))
            {
                Guid[] machines = TALTANORUtility.StringToGuidArray(Request["machinesid"]);
                IMachineManager mm = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
                if (machines.Length > 0)
                { 
                    mdc = mm.QueryMachines(machines);
                }
            }
            TALTANORTableView machineTableView = MachineUtility.InitMovedMachineListTable(mdc);
            serializerData.Add("machinetable", machineTableView);
        }
        else if (Request["type"].Equals("machine") && (tree.rootnode.children.Count == 0))
        {
            // Only a machine move with an empty target tree gets the nochildnode flag.
            serializerData.Add("nochildnode", "true");
        }
        serializerData.Add("tree", tree);

        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// 取得機器移動前的投入先ID
    /// </summary>
    /// <param name="type">台数タイプ</param>
    /// <param name="id">移動対象ID</param>
    /// <returns>移動前投入先ID</returns>
    private PhysicalGroup GetQuondamParent(string type, string id)
    {
        // The old parent is found differently for each type, and an unlisted type returns null.
        Guid targetId = TALTANORUtility.StringToGuid(id);
        IPhysicalGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
        PhysicalGroup parent = null;
        switch (type)
        {
            case "machine":
                IPhysicalGroupManager mana = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
                // For a machine, the first enclosing group of type Rack or UserSetting is taken,
                // in the order the manager enumerates them; other group types are skipped.
                PhysicalGroupCollection pc = mana.EnumerateResourceByMachineId(targetId);
                foreach (PhysicalGroup pg in pc)
                {
                    if ((pg.Type.Equals(PhysicalGroupType.Rack)) || (pg.Type.Equals(PhysicalGroupType.UserSetting)))
                    {
                        parent = pg;
                        break;
                    }
                }
                break;
            case "group":
                parent = manager.GetParentResourceByPhysicalGroupId(targetId);
                break;
            case "allmachine":
                // For allmachine, the id names the resource itself, so the group returned is the
                // one whose machines are being moved.
                parent = manager.QueryResource(targetId);
                break;
        }
        return parent;
    }

    /// <summary>
    /// Walks the tree depth-first. At each level it recurses into children until one has the id
    /// nodeId, then removes that child with its subtree and stops scanning that level. Ids are
    /// compared as exact strings.
    /// </summary>
    private void RemoveSelfNode(TALTANORTreeNode rootNode, string nodeId)
    {
        foreach (TALTANORTreeNode node in rootNode.children)
        {
            if (node.id.Equals(nodeId))
            {
                rootNode.Remove(node);
                break;
            }
            else
            {
                RemoveSelfNode(node, nodeId);
            }
        }
    }

    private void MoveResource(string newParentId)
    {
        // allmachine moves every id in machinesid with a single MoveTreeNodes call and does
        // nothing when that field is empty. Every other type moves the single moveid node.
        IGroupManager mana = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Guid newparentId = TALTANORUtility.StringToGuid(newParentId);
        if ("allmachine".Equals(Request["type"]))
        {
            //移動対象はリソース配下全部の台数
            if (!string.IsNullOrEmpty(Request["machinesid"]))
            {
                Guid[] movedIds = TALTANORUtility.StringToGuidArray(Request["machinesid"]);
                mana.MoveTreeNodes(ViewType.ResourceView, movedIds, newparentId);
            }
            
        }
        else
        {
            Guid movedId = TALTANORUtility.StringToGuid(Request["moveid"]);
            mana.MoveTreeNode(ViewType.ResourceView, movedId, newparentId);
        }
    }
}
