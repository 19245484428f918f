/*
 * Drives a dialog that moves VM servers from one data center to another under the same virtual
 * manager. For "show" it returns JSON with the node path, the current data center's name and a
 * one-level tree. The tree's root is the owning manager and its children are that manager's other
 * data centers, sorted by name. For "move" it reads the selected server ids and the source and
 * destination data center ids, and passes them to MoveVMServers. Any other action writes nothing.
 */
using System;


using System.Collections;


using log4net;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using ZenvoNor.DataAccess;
using WebConsole.Perspective.Common;
using WebConsole.Web.Util;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using Manager = ZenvoNor.Model.Manager;
/// <summary>
/// For screen VMServerMoveAction
/// </summary>
public partial class Virtual_Action_VMServerMoveAction : TALTANORPage
{
    /// <summary>
    /// Get Profile of User
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile) this.Context.Profile;
        }
    }

    /// <summary>
    /// Page application.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax) this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// PageLoad
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request["action"];

        //Init a dialog
        if ("show".Equals(action))
        {
            this.InitPage();

            // Returns after "show" so that a dialog request never goes on to run a move.
            return;
        }

        // Move selected  Vm Servers to destination network.
        if ("move".Equals(action))
        {
            this.MoveVMSerevr();
        }
    }

    /// <summary>
    /// Init Page
    /// </summary>
    private void InitPage()
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], Resources.Messages.MenuItem_MoveVMServer, "javascript:return void(0);"));
        IPhysicalGroupManager physicalGroupManager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
        // Here "id" is the data center the servers are currently in. Its identifier is used later
        // to find the manager and to leave this data center out of the tree.
        PhysicalGroup originalDataCenter = physicalGroupManager.QueryResource(TALTANORUtility.StringToGuid(Request["id"]));
        hashtable.Add("originalDataCenter", originalDataCenter.Name);
        TALTANORTree tree = CreateDataCenterTree(originalDataCenter);
        hashtable.Add("tree", tree);
        Response.Write(JsonSerializer.GetInstance().ToJson(hashtable));
    }

    /// <summary>
    /// Create data center tree
    /// </summary>
    /// <param name="originalDataCenter">Original Data Center.</param>
    /// <returns>TALTANORTree.</returns>
    private TALTANORTree CreateDataCenterTree(PhysicalGroup originalDataCenter)
    {
        IVMManager virtualManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        // The tree's root stands for the manager that owns the source data center, so only data
        // centers under that manager are offered as targets.
        Manager manager = virtualManager.GetVirtualManagerByDataCenterId(originalDataCenter.Identifier);

        TALTANORTreeNode rootNode = new TALTANORTreeNode();
        // The root id uses the same "N" format (32 hex digits, no hyphens) as the child ids built
        // in CreateChildNode.
        rootNode.id = Guid.Empty.ToString("N");
        // The label is chosen in this order: IP address, then host name, then the URL. A URL
        // counts once its original string is non-null, even if that string is empty.
        if (manager.IpAddress != null && !string.IsNullOrEmpty(manager.IpAddress.ToString()))
        {
            rootNode.text = manager.IpAddress.ToString();
        }
        else if (!string.IsNullOrEmpty(manager.HostName))
        {
            rootNode.text = manager.HostName;
        }
        else if (manager.Url != null && manager.Url.OriginalString != null)
        {
            rootNode.text = manager.Url.OriginalString;
        }
        else
        {
            rootNode.text = string.Empty;
        }

        // Maps the manager type to a tree node type only to pick the root icon. Manager types not
        // listed keep NodeType.Unknown.
        ZenvoNor.NodeType nodeType = ZenvoNor.NodeType.Unknown;
        ManagerType managerType = manager.Type;
        switch (managerType)
        {
            case ManagerType.VirtualCenter:
                nodeType = ZenvoNor.NodeType.VirtualCenter;
                break;
            case ManagerType.XenManager:
                nodeType = ZenvoNor.NodeType.XenPoolMaster;
                break;
            case ManagerType.HyperVCluster:
                nodeType = ZenvoNor.NodeType.HyperVCluster;
                break;
            case ManagerType.HyperVManager:
                nodeType = ZenvoNor.NodeType.HyperVManager;
                break;
            case ManagerType.StandaloneEsxManager:
                nodeType = ZenvoNor.NodeType.StandaloneEsxManager;
                break;
            case ManagerType.KvmManager:
                nodeType = ZenvoNor.NodeType.KvmManager;
                break;
        }

        rootNode.icon = TALTANORTreeUtil.GetTreeResource(ViewType.VirtualView, nodeType).TreeIcons["Normal"];
        rootNode.action = "javascript:void(0);";

        // Get data center with virtual center ID.
        PhysicalGroupCollection lsDataCenter = virtualManager.EnumerateDataCenterByManagerId(manager.Identifier);
        PhysicalGroup[] sortDataCenter = lsDataCenter.ToArray();
        // Sorts the data centers by their Name property before adding them, so children appear in
        // that order.
        TALTANORUtility.Sort(sortDataCenter, "Name", false);
        foreach (PhysicalGroup dataCenter in sortDataCenter)
        {
            // Leaves out the source data center so it cannot be picked as a destination. For
            // example, if the manager owns A, B and C and B is the source, the children are A and
            // C.
            if (dataCenter.Identifier != originalDataCenter.Identifier)
            {
                this.CreateChildNode(rootNode, dataCenter);
            }
        }

        return new TALTANORTree { rootnode = rootNode };
    }

    /// <summary>
    /// Create Child Node
    /// </summary>
    /// <param name="rootNode">Root Node.</param>
    /// <param name="dataCenter">Data Center.</param>
    private void CreateChildNode(TALTANORTreeNode rootNode, PhysicalGroup dataCenter)
    {
        TALTANORTreeNode node = new TALTANORTreeNode();
        // Each child's id is its data center identifier in "N" format. This is the form a
        // destination id takes in the tree.
        node.id = dataCenter.Identifier.ToString("N");
        node.text = dataCenter.Name;
        node.icon = TALTANORTreeUtil.GetTreeResource(ViewType.VirtualView, ZenvoNor.NodeType.DataCenter).TreeIcons["Normal"];
        node.action = "javascript:void(0);";
        // The node carries the whole data center object in Value, along with the id and label used
        // for display.
        node.Value = dataCenter;
        rootNode.Add(node);
    }

    /// <summary>
    /// Move Vm Servers
    /// </summary>
    private void MoveVMSerevr()
    {
        Guid[] selected = TALTANORUtility.StringToGuidArray(Request["selected"]);
        Guid parentId = TALTANORUtility.StringToGuid(Request["parentid"]);
        // "parentid" is the destination data center and "originalParentId" is the source. Both are
        // handed to MoveVMServers together with the selected server ids.
        Guid originalParentId = TALTANORUtility.StringToGuid(Request["originalParentId"]);
        // An empty or missing selection makes no move call. In every case the move path writes no
        // response.
        if (selected != null && selected.Length > 0)
        {
            IVMManager virtualManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            virtualManager.MoveVMServers(selected, originalParentId, parentId);
        }
    }
}
