/*
 * Serves the AJAX requests behind moving groups, categories and hosts in the operating tree,
 * picking a handler from the action query value and writing JSON straight to the response. For a
 * group or category move, the page first gets a tree of category and organization nodes that
 * leaves out the node being moved and everything under it, then posts the chosen parent to the
 * group manager. For a host move, a tree is built from per-request fields holding non-container VM
 * groups, the general groups above them and every category above those. Only VM and general nodes
 * in that tree are enabled. The host submit can redirect the target to a container child before
 * moving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.DataAccess;
using ServerGroup = ZenvoNor.Model.ServerGroup;

public partial class Operating_Action_GroupMoveAction : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Any action value not listed here, including a missing one, falls to the default branch
        // and performs a group move using the selected and parentid values.
        switch (Request["action"])
        {
            // Group and category moves share one handler; which caption and type entry the client
            // gets is decided in InitPage from the group's own Type, not from the action name.
            case "showpageformovegroup":
            case "showpageformovecategory":
                InitPage();
                break;

            case "showpageformovehost":
                InitPageforMoveHost();
                break;

            case "submitformovehost":
                MoveHosts();
                break;

            default:
                MoveGroup();
                break;
        }
       
    }
    #region 移动分组
    /// <summary>
    /// 初始化页面
    /// </summary>
    private void InitPage()
    {
        Hashtable json = new Hashtable();
        var group = GetServerGroup(Request["id"]);
        Guid parentGroupId = group.ParentGroupId;
        //按照图片要求设置trip上分组关系字符信息
        if (parentGroupId.Equals(Guid.Empty))
        {
            // An empty parent id means the group sits directly under the root, so the origin label
            // is the root caption rather than a group name.
            json.Add("origin", Resources.Messages.TreeNode_Operating_Root);
        }
        else
        {
            // The parent is looked up only to show its name as the origin of the move.
            var groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            var parentGroup = groupManager.QueryGroupById(group.ParentGroupId);
                json.Add("origin", parentGroup.Name);
        }
        // Only general groups get a type entry; for any other type the JSON has no type key and
        // the path uses the category move caption.
        if (group.Type.Equals(ServerGroupType.General))
        {
            json.Add("type", "general");
            json.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], (string)GetLocalResourceObject("GroupMoveCaption"), "javascript:return void(0);"));
        }
        else
        {
            json.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], (string)GetLocalResourceObject("CategoryMoveCaption"), "javascript:return void(0);"));
        }
        TALTANORTree tree = GetChildOperatingTree();
        // The "N" format gives 32 hex digits without hyphens, the same form as the tree node ids,
        // so the client can match the current parent against the tree.
        json.Add("parentid", group.ParentGroupId.ToString("N"));
        json.Add("tree", tree);
        Response.Write(JsonSerializer.GetInstance().ToJson(json));
    }
    private void MoveGroup()
    {
        // selected is the group being moved and parentid the node picked in the tree, where the
        // root node's id is the empty Guid.
        Guid selected = TALTANORUtility.StringToGuid(Request["selected"]);
        Guid parentId = TALTANORUtility.StringToGuid(Request["parentid"]);
        IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
        // Nothing is written back, so the client receives an empty body for this action.
        groupManager.MoveTreeNode(ViewType.GroupView, selected, parentId);
    }
    /// <summary>
    /// 根据分组ID获取ServerGroup
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns></returns>
    private ServerGroup GetServerGroup(string groupId)
    {
        // The request's string id is converted to a Guid before the lookup.
        Guid groupIdGuid = TALTANORUtility.StringToGuid(groupId);
        IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
        return groupManager.QueryGroupById(groupIdGuid);
    }
    private ServerGroupCollection GetTopServerGroup()
    {
        ServerGroupCollection allTopGroup = null;
        IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
        allTopGroup = groupManager.EnumerateGroupTop();
        return allTopGroup;
    }
    /// <summary>
    /// 创建服务器树
    /// </summary>
    /// <returns></returns>
    private TALTANORTree GetChildOperatingTree()
    {
        // The root gets the empty Guid as id and a plain string as Value, while every other node
        // carries its source TALTANORNode.
        TALTANORTreeNode rootNode = new TALTANORTreeNode();
        rootNode.id = Guid.Empty.ToString("N");
        rootNode.text = Resources.Messages.TreeNode_Operating_Root;
        rootNode.icon = Resources.Images.Img_Operating;
        rootNode.action = "javascript:void(0);";
        rootNode.Value = "root";
        CreateAllCategoryNodes(rootNode);
        return new TALTANORTree()
        {
            rootnode = rootNode
        };
    }
    /// <summary>
    /// 创建所有的CategoryNode
    /// </summary>
    /// <param name="rootNode"></param>
    private void CreateAllCategoryNodes(TALTANORTreeNode rootNode)
    {
        // The id of the group being moved; it and its whole subtree are kept out of the tree.
        var selected = TALTANORUtility.StringToGuid(Request["id"]);
        ITreeProviderManager treeProviderManager = (ITreeProviderManager)TALTANORUtility.GetManagerByType(typeof(ITreeProviderManager).Name);
        // Starts from the top-level nodes of the operation tree.
        TALTANORNode[] tops = treeProviderManager.EnumerateTreeNode(NodeType.OperationTop);
        if (tops != null && tops.Length > 0)
        {
            foreach (var top in tops)
            {
                // At the top level only category and organization groups are shown; nodes of other
                // types are dropped together with their children.
                if (top.NodeType == NodeType.CategoryGroup || top.NodeType == NodeType.OrganizationGroup)
                {
                    // Skipping the moved node also skips its descendants, so a group can never be
                    // offered as a new parent under itself.
                    if (top.Identifier != selected)
                    {

                        TALTANORTreeNode outNode = CreateTreeNodeByTreeNodeItem(top);
                        rootNode.Add(outNode);
                        if (top.ChildNodes != null && top.ChildNodes.Count > 0)
                        {
                            GenerateChildCategoryNodes(top.ChildNodes, outNode, selected);
                        }

                    }
                }
            }
        }
    }
    /// <summary>
    /// Recurses depth-first but keeps only CategoryGroup nodes below the top level, so organization
    /// groups deeper down and their subtrees are not shown.
    /// </summary>
    private void GenerateChildCategoryNodes(List<TALTANORNode> children, TALTANORTreeNode parent, Guid exclusionId)
    {
        foreach (var child in children)
        {
            if (child.NodeType == NodeType.CategoryGroup)
            {
                // The same exclusion as at the top level, applied at each depth so the moved node
                // is cut off wherever it sits.
                if (child.Identifier != exclusionId)
                {
                    TALTANORTreeNode outNode = CreateTreeNodeByTreeNodeItem(child);
                    parent.Add(outNode);
                    if (child.ChildNodes != null && child.ChildNodes.Count > 0)
                    {
                        GenerateChildCategoryNodes(child.ChildNodes, outNode, exclusionId);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null for a null input; otherwise copies id, name and the source node into a tree
    /// node and picks the tenant icon for organization groups.
    /// </summary>
    public static TALTANORTreeNode CreateTreeNodeByTreeNodeItem(TALTANORNode taltanorNode)
    {
        TALTANORTreeNode node = new TALTANORTreeNode();
        if (taltanorNode == null) return null;
            node.id = taltanorNode.Identifier.ToString("N");
            node.text = taltanorNode.Name;
            node.Value = taltanorNode;
            if (taltanorNode.NodeType == NodeType.OrganizationGroup)
            {
                node.icon = Resources.Images.Img_Tenant;
            }
            else
            {
                node.icon = Resources.Images.Img_Category;
            }

            node.action = "javascript:void(0);";
        return node;
    }

    #endregion


    #region 迁移ホスト
    private void InitPageforMoveHost()
    {
        Hashtable json = new Hashtable();
        // The path caption comes from the global Messages resource, unlike the local resources
        // used for group moves.
        json.Add("nodepath", TALTANORUtility.GetNodepath(Request["groupid"], (string)GetGlobalResourceObject("Messages", "MenuItem_ChangeGoup"), "javascript:return void(0);"));
        var group = GetServerGroup(Request["groupid"]);
        // origin shows the name of the group the hosts currently belong to.
        json.Add("origin", group.Name);
        TALTANORTree tree = CreateHostMoveToTree();    
        json.Add("tree", tree);
        Response.Write(JsonSerializer.GetInstance().ToJson(json));
    }
    /// <summary>
    /// Per-request state: GetAllValidServerGroup fills these fields and CreateTree reads
    /// allServerGroup through GetChidren. allServerGroup is the flat list of every group that may
    /// appear in the host target tree.
    /// </summary>
    private List<ServerGroup> allServerGroup=new List<ServerGroup>();
    private ServerGroupCollection allVMModel = new ServerGroupCollection();
    private ServerGroupCollection allGeneralGroup=new ServerGroupCollection();
    private ServerGroupCollection allCategory = new ServerGroupCollection();

    private TALTANORTree CreateHostMoveToTree()
    {
        // Must run before CreateTree, because CreateTree finds children only in the list this call
        // fills.
        GetAllValidServerGroup();
        TALTANORTreeNode rootNode = new TALTANORTreeNode();
        rootNode.id = Guid.Empty.ToString("N");
        rootNode.text = Resources.Messages.TreeNode_Operating_Root;
        rootNode.icon = Resources.Images.Img_Operating;
        rootNode.action = "javascript:void(0);";
        rootNode.Value = "root";
        // The root is disabled so it cannot be picked as a host target.
        rootNode.enable = false;
        CreateTree(rootNode);
        return new TALTANORTree()
        {
            rootnode = rootNode
        };
    }
    /// <summary>
    /// 获取所有的VM类型分组包含的groups
    /// </summary>
    private void GetAllValidServerGroup()
    {
        IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
        
        ServerGroupCollection allVMServerGroup = groupManager.EnumerateGroupByType(ServerGroupType.VM);
        //排除container，因为它被找包含所以不能选择
        
        foreach (var model in allVMServerGroup)
        {
            if (model.SubType != ServerGroupSubType.Container)
            {
                allVMModel.Add(model);
            }
        }
        allGeneralGroup = groupManager.EnumerateGroupByType(ServerGroupType.General);
       allCategory = groupManager.EnumerateGroupByType(ServerGroupType.Category);
        Dictionary<Guid, ServerGroup> dic= GetAllValidGeneralGroup(allVMServerGroup?.ToList());
       Dictionary<Guid, ServerGroup> dic2= GetAllValidCategory(dic.Values);
        // Only groups added here can appear in the tree; children are found by matching
        // ParentGroupId against this list.
        allServerGroup.AddRange(allVMModel);
        allServerGroup.AddRange(dic.Values);
        allServerGroup.AddRange(dic2.Values);
       
    }
    /// <summary>
    /// The parameter hides the field with the same name, so this loop sees the list passed in,
    /// containers included. For each VM group it keeps the general group that is its parent. The
    /// ContainsKey check and the dictionary keep each parent once. For example, two VM groups under
    /// the same general group G add G only once, and a VM group whose parent is not a general group
    /// adds nothing.
    /// </summary>
    private Dictionary<Guid, ServerGroup> GetAllValidGeneralGroup(List<ServerGroup> allVMModel) {
        Dictionary<Guid, ServerGroup> dic = new Dictionary<Guid, ServerGroup>();
        foreach (ServerGroup model in allVMModel)
        {
            foreach (ServerGroup general in allGeneralGroup)
            {
               
                if (!dic.ContainsKey(general.Identifier))
                {
                    if (general.Identifier == model.ParentGroupId)
                    {
                        dic.Add(general.Identifier, general);
                        break;
                    }
                }
            }
        }
        return dic;
    }
    /// <summary>
    /// Collects the category parent of each general group and then climbs the categories above it.
    /// For example, with G under C2, C2 under C1 and C1 at the root, it adds C2 and then C1, and
    /// stops because C1's parent is empty.
    /// </summary>
    private Dictionary<Guid, ServerGroup> GetAllValidCategory(ICollection<ServerGroup> allValidGeneralGroup)
    {
        Dictionary<Guid, ServerGroup> dic = new Dictionary<Guid, ServerGroup>();
        foreach (ServerGroup general in allValidGeneralGroup)
        {
            foreach (ServerGroup cate in allCategory)
            {
                
                // A category already collected is skipped, so a second general group under C2 does
                // not walk C2's ancestors again.
                if (!dic.ContainsKey(cate.Identifier))
                {
                    if (cate.Identifier == general.ParentGroupId)
                    {
                        dic.Add(cate.Identifier, cate);
                        if (cate.ParentGroupId != Guid.Empty)
                        {
                            GetValidParentCategory(cate, dic);

                        }
                        break;

                    }
                }
            
            }
        }
        return dic;
    }

    /// <summary>
    /// 递归获取分组的父分组，注意验证是否有父存在
    /// </summary>
    /// <param name="child"></param>
    /// <param name="validServerGroupDictionary"></param>
    private void GetValidParentCategory(ServerGroup child, Dictionary<Guid, ServerGroup> validServerGroupDictionary)
    {
        // Climbing stops when the parent is empty, when the parent is already collected, or when
        // the parent is not among the categories.
        foreach (ServerGroup cate in allCategory)
        {
            if (!validServerGroupDictionary.ContainsKey(cate.Identifier))
            {
                if (cate.Identifier == child.ParentGroupId)
                {
                    validServerGroupDictionary.Add(cate.Identifier, cate);
                    if (cate.ParentGroupId != Guid.Empty)
                    {
                        GetValidParentCategory(cate, validServerGroupDictionary);
                    }
                    break;

                }
            }

        }
    }

    /// <summary>
    /// Builds the tree depth-first from the root's empty Guid. A collected group is reached only
    /// through a chain of collected parents, so one whose parent was not collected never appears.
    /// </summary>
    protected void CreateTree(TALTANORTreeNode root)
    {
        if (root == null) return;
        // The node id in "N" form is turned back into a Guid to look up its children.
        ServerGroup[] categories = GetChidren(TALTANORUtility.StringToGuid(root.id));
        // Siblings are sorted by Name before they are added, which sets their display order.
        TALTANORUtility.Sort(categories, "Name", false);
        if (categories != null && categories.Length > 0)
        {
                       
            foreach (ServerGroup serverGroup in categories)
            {

                TALTANORTreeNode node = CreateHostMoveToTreeNode(serverGroup);
              
                    root.Add(node);
                    // Recursion continues from each new node's own id.
                    CreateTree(node);
               
               
               
                
            }
        }
     }
    /// <summary>
    /// Scans the whole flat list for each node, returning an empty array rather than null when
    /// there are no children.
    /// </summary>
    private ServerGroup[] GetChidren(Guid parentIdentifier)
    {
        List<ServerGroup> list = new List<ServerGroup>();
      foreach (ServerGroup sg in allServerGroup)
        {
            if (sg.ParentGroupId == parentIdentifier) {
                list.Add(sg);
            }
        }
      return list.ToArray();
        
    }
    /// <summary>
    /// 移动ホスト时TreeNode创建方法
    /// </summary>
    /// <param name="serverGroup"></param>
    /// <returns></returns>
    private TALTANORTreeNode CreateHostMoveToTreeNode(ServerGroup serverGroup)
    {
        TALTANORTreeNode node = new TALTANORTreeNode();
        node.id = serverGroup.Identifier.ToString("N");
        node.text = serverGroup.Name;
        node.Value = serverGroup;
        // Categories get the category icon, or the tenant icon for the Organization subtype; VM
        // and general groups share the general-group icon.
        if (serverGroup.Type == ServerGroupType.Category)
        {
            node.icon = Resources.Images.Img_Category;
            if (serverGroup.SubType == ServerGroupSubType.Organization)
            {
                node.icon = Resources.Images.Img_Tenant;
            }
        }
        else
        {
            node.icon = Resources.Images.Img_GeneralGroup;
        }
        // Only VM and general groups can be chosen as targets; category nodes stay disabled.
        if (serverGroup.Type == ServerGroupType.VM || serverGroup.Type == ServerGroupType.General )
        {
            node.enable = true;
        }
        else {
            node.enable = false;
        }
        
        node.action = "javascript:void(0);";
        return node;
    }
    private void MoveHosts()
    {
        // Several hosts can be moved at once; selected holds one or more ids.
        Guid[] selected = TALTANORUtility.StringToGuidArray(Request["selected"]);
        Guid parentId = TALTANORUtility.StringToGuid(Request["parentid"]);
        IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
        ServerGroupCollection all = groupManager.EnumerateGroup();
        bool isNeedFind = true;
        //ParentID可能是Container类型的Group
        foreach (ServerGroup model in all)
        {
            
            // A target that exists and is not a general group, such as a VM group or a container,
            // is used as it is.
            if (parentId == model.Identifier && model.Type !=ServerGroupType.General)
            {
                isNeedFind = false;
                break;
            }
        }
        // For a general group, or for an id not found among the groups, the first container whose
        // parent is the target becomes the real target. If there is none, the original id is kept.
        if (isNeedFind)
        {
            foreach (ServerGroup model in all)
            {
                
                if (model.SubType == ServerGroupSubType.Container && model.ParentGroupId == parentId)
                {
                    parentId = model.Identifier;
                    break;
                }
            }
        }
        groupManager.MoveHost(selected, parentId);
        Hashtable json = new Hashtable();
        //返回目标分组的家族展开
        ServerGroup target = groupManager.QueryGroupById(parentId);
        // The target's parent is returned so the client can expand it. When the hosts went into a
        // container, this is the general group the user picked.
        json.Add("targetId", target.ParentGroupId.ToString("N"));
        Response.Write(JsonSerializer.GetInstance().ToJson(json));

    }


    #endregion
}
