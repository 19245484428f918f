/*
 * Serves the main tree panel's JSON: it returns the whole tree model, or on auto-refresh only the
 * differences between the old and rebuilt tree. The selected node is kept in
 * Session["selectedTreeNodeId"] and mirrored into tree.selected, so it survives across requests.
 * On auto-refresh, SetSelectedNode must run on the old tree before SelectTreeNode reads the
 * session for the new tree. That way a selection whose parent was deleted moves up the parent
 * chain instead of falling back to the root.
 */
using ZenvoNor.DataAccess;
using WebConsole;
using WebConsole.Perspective.Common;
using WebConsole.Plugins;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

public partial class Common_MainPage_Action_BodyAction : TALTANORPage
{
    /// <summary>
    /// 页面初始化时自动处理
    /// </summary>        
    protected void Page_Load(object sender, EventArgs e)
    {
        // The tree view and its "TreeModel" entry outlive the request, so later calls reuse a tree
        // unless something forces a rebuild.
        DefaultTreeView defaultTreeView = TALTANORUtility.GetDefaultTreeView();
        //防止用户后退到前一页面(IE有此问题)
        String broswerRefresh = Session["BroswerRefresh"] as String;

        // Auto-refresh is checked first, so it wins even when the session asks for a full refresh;
        // it rebuilds the tree itself.
        if (Request["action"] == "AutoRefreshTree")
        {
            AutoRefreshTree(defaultTreeView);
            return;
        }
        else if (Request["action"] == "RefreshTree"
            || defaultTreeView.Status == default(PerspectiveStatus)
            || defaultTreeView.Status == PerspectiveStatus.Destroy
            || broswerRefresh == "true")
        {
            // An explicit refresh, a view that was never initialised or was destroyed, or a
            // session refresh flag of "true" each rebuild the tree before it is sent.
            defaultTreeView.Init();
            ReturnTree(defaultTreeView);
            return;
        }
        ReturnTree(defaultTreeView);
    }


    /// <summary>
    /// Fixes the selection on the current tree model, then writes the full model as JSON.
    /// </summary>
    private void ReturnTree(DefaultTreeView defaultTreeView)
    {
        TALTANORTree tree = (TALTANORTree)defaultTreeView["TreeModel"];
        SelectTreeNode(tree);
        ReturnTreeModel(tree);
    }

    /// <summary>
    /// With no previous tree to compare, it falls back to a full rebuild and a full response.
    /// </summary>
    private void AutoRefreshTree(DefaultTreeView defaultTreeView)
    {
        TALTANORTree treeOld = (TALTANORTree)defaultTreeView["TreeModel"];
        if (treeOld == null)
        {
            defaultTreeView.Init();
            ReturnTree(defaultTreeView);
            return;
        }
        // The id is read before SetSelectedNode can rewrite the session, so the client is told
        // about any change the adjustment makes.
        String selectTreenodeIdOld = Session["selectedTreeNodeId"] as String;

        // Init replaces the "TreeModel" entry, so treeOld keeps the only reference to the previous
        // tree for the diff.
        defaultTreeView.Init();
        TALTANORTree treeNew = (TALTANORTree)defaultTreeView["TreeModel"];

        List<TALTANORTreeUpdateNode> DiffList = TALTANORTree.GetTreeDiffInfo(treeOld, treeNew);
        SetSelectedNode(DiffList, treeOld);

        SelectTreeNode(treeNew);

        Hashtable jsonTable = new Hashtable();
        jsonTable.Add("treediff", DiffList);
        jsonTable.Add("timeoutprocess", Request["timeoutprocess"]);
        // The selected id is sent only when it differs from the one the client had, or when there
        // was none.
        if (String.IsNullOrEmpty(selectTreenodeIdOld) || !selectTreenodeIdOld.Equals(treeNew.selected))
        {
            jsonTable.Add("selectednode", treeNew.selected);
        }
        Response.Write(JsonSerializer.GetInstance().ToJson(jsonTable));
    }

    /// <summary>
    /// Moves the session selection to a surviving ancestor when an ancestor of the selected node
    /// was deleted and the node did not reappear under a newly added subtree.
    /// </summary>
    private void SetSelectedNode(List<TALTANORTreeUpdateNode> updatedNodes, TALTANORTree oldTree)
    {
        //当前选择node id
        String selectedNodeId = Session["selectedTreeNodeId"] as String;

        if (!String.IsNullOrEmpty(selectedNodeId))
        {
            TALTANORTreeNode selectedNode = oldTree.GetTreeNodeById(selectedNodeId);
            // A selection that is not in the old tree is left as is; SelectTreeNode later checks
            // it against the new tree.
            if (selectedNode == null)
            {
                return;
            }

            //获取当前选中node的所有父node
            List<String> parentsList = new List<String>();
            selectedNode.getParentsChain(parentsList);

            //被删除的逻辑父对象ID
            String deletedNodeId = string.Empty;

            //被移动到的逻辑父节点是否存在
            bool moveParentExist = false;

            // A later deleted ancestor in the list overwrites an earlier match. Finding the
            // selected node inside any added subtree stops the scan, because it means the node
            // moved.
            foreach (TALTANORTreeUpdateNode node in updatedNodes)
            {
                //检查是否父node被删除
                if (node.NodeType == TALTANORTreeUpdateNodeType.Deleted &&
                    parentsList.Contains(node.id))
                {
                    deletedNodeId = node.id;
                }

                //检查当前选择的node是否被移动到另外一个父节点下                
                if (node.NodeType == TALTANORTreeUpdateNodeType.Added &&
                    isSelectedNodeMoved(selectedNodeId, node))
                {
                    moveParentExist = true;
                    break;
                }
            }

            //当前选中node所在的父node被删除,且对象未被移动
            if (moveParentExist == false && !deletedNodeId.Equals(string.Empty))
            {
                // Takes the chain entry just after the deleted ancestor, as the inline note
                // describes, to select the nearest surviving parent.
                int parentIndex = parentsList.IndexOf(deletedNodeId);
                //选中最近存活的父节点
                Session["selectedTreeNodeId"] = parentsList[parentIndex + 1];
            }
        }
    }

    /// <summary>
    /// Depth-first search of an added subtree for the old selected id. For example, with id "n7"
    /// and added node "a" whose child "b" has child "n7", it goes a → b → n7 and returns true.
    /// </summary>
    private bool isSelectedNodeMoved(String oldSelectedNodeId , TALTANORTreeNode addedNodes)
    {
        if (oldSelectedNodeId == addedNodes.id)
        {
            return true;
        }

        bool ret = false;

        for (int i = 0; i < addedNodes.children.Count; i++)
        {
            // A child that is not a TALTANORTreeNode becomes null here.
            TALTANORTreeNode currentNode = addedNodes.children[i] as TALTANORTreeNode;

            //回归检查每个子节点
            ret = isSelectedNodeMoved(oldSelectedNodeId , currentNode);

            if (ret == true)
            {
                break;
            }            
        }
        return ret;
    }

    /// <summary>
    /// The client's isOpenOtherObjectDetail parameter is echoed back unchanged beside the tree.
    /// </summary>
    private void ReturnTreeModel(TALTANORTree tree)
    {
        Hashtable jsonTable = new Hashtable();
        jsonTable.Add("tree", tree);
        jsonTable.Add("isOpenOtherObjectDetail", Request["isOpenOtherObjectDetail"]);
        Response.Write(JsonSerializer.GetInstance().ToJson(jsonTable));
    }

    /// <summary>
    /// 选择当前树节点，并在SESSION中记录位置
    /// </summary>
    /// <param name="tree"></param>
    private void SelectTreeNode(TALTANORTree tree)
    {
        // An id passed in the request is used without checking that it exists in the tree. Only
        // the session fallback is validated.
        String treeNodeId = null;
        if (!String.IsNullOrEmpty(Request["treeNodeId"]))
            treeNodeId = Request["treeNodeId"];
        else
        {
            //设置Session中存储的当前被选中的对象
            treeNodeId = Session["selectedTreeNodeId"] as String;


            //Session为空则根节点为被选中节点  
            if (String.IsNullOrEmpty(treeNodeId))
            {
                treeNodeId = tree.rootnode.id;
            }
            else//Session不为空则判断该节点当前是否存在
            {
                TALTANORTreeNode currentNode = tree.GetTreeNodeById(treeNodeId);
                if (currentNode == null)
                    treeNodeId = tree.rootnode.id;
            }
        }

        // Writes the same id to both the tree and the session, so the next auto-refresh compares
        // against this choice.
        Session["selectedTreeNodeId"] = (tree.selected = treeNodeId);
    }
}
