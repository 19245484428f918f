/*
 * Backs the page that edits one dependency setting and its server-to-server dependency rows, and
 * branches on the "action" request value. Page_Load first reads the setting id into a field that
 * the helpers use. "show" returns the dependency table, the setting's flags, a page-size selector
 * and the breadcrumb. "delete" and "submit" change rows and return the reloaded table, "set" saves
 * the name and flags, and "addDependency" returns the group-and-host tree used to pick both ends
 * of new rows. Host tree ids are built as parent id, hyphen, host id, and SaveDependencyData
 * splits them the same way to recover the hosts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Web.Util;
using System.Web;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;

public partial class Operating_Action_DependencyAction : TALTANORPage
{
    /// <summary>
    /// 稼动依存関係ID
    /// </summary>
    private Guid dependencySettingId = Guid.Empty;

    /// <summary>
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serialize = new Hashtable();
        // Must run before the switch, because every branch reads the id through its
        // helpers.
        dependencySettingId = TALTANORUtility.StringToGuid(HttpContext.Current.Request["id"]);
        switch (Request["action"])
        {
            case "show":
                // The table is loaded before the setting itself, and both reads use the same id.
                InitializeDependencyTable(serialize);

                IEnvironmentSettingManager manager = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;

                DependencySetting dependencySetting = manager.GetDependencySettingById(dependencySettingId);
                // A null setting leaves out the name and flag keys, while the table and other keys
                // are still added.
                InitDependencySetting(serialize, dependencySetting);
                TALTANORUtility.UpdateTablePositionInSession(dependencySettingId);
                // An empty string is passed as the current size here, rather than a request value.
                serialize.Add("relationpagesizecombobox", TALTANORUtility.CreatePageSizeSelectComboBox("relationpagesizecombobox", string.Empty, "Operting", "dependency.PageSizes"));
                serialize.Add("nodepath", GetNodePath(dependencySetting));
                break;
            case "delete":
                // The table is reloaded after the delete so the client receives the remaining
                // rows, even when no ids were posted.
                DeleteDeoenDency();
                InitializeDependencyTable(serialize);
                break;
            case "submit":
                SaveDependencyData();
                InitializeDependencyTable(serialize);
                break;
            case "set":
                // Adds nothing to the table, so the response for "set" is an empty JSON table.
                UpdateDependency();
                break;
            case "addDependency":
                InitRelationTree(serialize);


                break;
        }
        Response.Write(JsonSerializer.GetInstance().ToJson(serialize));
    }

    /// <summary>
    /// 获取当前依存关系的导入路径
    /// </summary>
    /// <returns></returns>
    private TALTANORMenu GetNodePath(DependencySetting dependencySetting)
    {
        // The breadcrumb is built for "rootId", and its link reopens the dependency list view with
        // that id as both page and action parameter. The appended last item shows this setting's
        // name and does nothing when clicked.
        string id = Request["rootId"];
        string scriptId = EncodeScriptValue(id);
        // The id is placed inside a JavaScript string literal in a javascript: URL, so it is
        // encoded first.
        string action = "javascript:openSettingView('Operating/DependencyList.aspx','Operating/Action/DependencyListAction.aspx',{parmeters:{'action':'show',id: '" + scriptId + "'}, actionParameters:{'action':'show',id: '" + scriptId + "'}});";
        TALTANORMenu nodepath = TALTANORUtility.GetNodepath(id, Resources.Messages.MenuItem_Dependency, action);
        TALTANORMenuItem path = new TALTANORMenuItem();
        path.name = dependencySetting.Name;
        path.action = "javascript:return void(0);";
        nodepath.Add(path);
        return nodepath;
    }

    /// <summary>
    /// 将值编码为javascript: URL中的字符串字面量内容
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static string EncodeScriptValue(string value)
    {
        return HttpUtility.JavaScriptStringEncode(value ?? string.Empty).Replace("%", "\\u0025");
    }

    /// <summary>
    /// 初始化Dependency Table数据
    /// </summary>
    /// <param name="serializerData"></param>
    private void InitializeDependencyTable(Hashtable serializerData)
    {
        IEnvironmentSettingManager envSettingManager = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;

        // Rows are fetched only for the setting id from the current request.
        IEnumerable<ServerDependency> serverDependencys = envSettingManager.EnumerateServerDependency(dependencySettingId);

        serializerData.Add("relationlisttable", InitDependencyTable(serverDependencys));
    }
    /// <summary>
    /// 初始化Dependency Setting数据
    /// </summary>
    /// <param name="serializerData"></param>
    /// <param name="dependencySetting"></param>
    private void InitDependencySetting(Hashtable serializerData, DependencySetting dependencySetting)
    { 
        if(dependencySetting!=null)
        {
            serializerData.Add("dependname", dependencySetting.Name);
            // Each DependencyOperationType value is sent as a dictionary of four booleans, one per
            // operation, under enabledtype, autotype and weaktype.
            serializerData.Add("enabledtype",GetOperationStatus(dependencySetting.Enabled));
            serializerData.Add("autotype",GetOperationStatus(dependencySetting.AutoDependency));
            serializerData.Add("weaktype", GetOperationStatus(dependencySetting.WeakDependency));
        }
    
    }

    /// <summary>
    /// 获取指定属性生操作类型
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private Dictionary<string, bool> GetOperationStatus(DependencyOperationType type)
    {
        return new Dictionary<string, bool>
        {
            { "startup", (type & DependencyOperationType.Startup) == DependencyOperationType.Startup },
            { "shutdown", (type & DependencyOperationType.Shutdown) == DependencyOperationType.Shutdown },
            { "reboot",(type & DependencyOperationType.Reboot) == DependencyOperationType.Reboot },
            { "evacuatevm", (type & DependencyOperationType.Evacuate) == DependencyOperationType.Evacuate}
        };
    }
    /// <summary>
    /// 修改Dependency数据
    /// </summary>
    private void UpdateDependency()
    {
        IEnvironmentSettingManager setting = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        DependencySetting dependencySetting = setting.GetDependencySettingById(dependencySettingId);
        // All four fields are overwritten from the request, so an unchecked operation clears its
        // flag and a missing "dependname" sets the name to null.
        dependencySetting.Name = Request["dependname"];
        // These prefixes differ from the keys sent by "show": "enable", "auto" and "weak" read
        // fields such as "enablestartup" or "weakevacuatevm".
        dependencySetting.Enabled = GetOperationTypeInfo("enable");
        dependencySetting.AutoDependency = GetOperationTypeInfo("auto");
        dependencySetting.WeakDependency = GetOperationTypeInfo("weak");
        setting.UpdateDependencySetting(dependencySetting);

    }

    /// <summary>
    /// 获取使用与稼动方式关系状态
    /// </summary>
    /// <param name="status"></param>
    /// <returns></returns>
    private DependencyOperationType GetOperationTypeInfo(string status)
    {
        DependencyOperationType type = DependencyOperationType.None;
        // Any non-empty value sets the bit. For example, with "autostartup" and "autoreboot"
        // posted, GetOperationTypeInfo("auto") returns Startup | Reboot.
        if (!string.IsNullOrEmpty(Request[status + "startup"]))
        {
            type |= DependencyOperationType.Startup;
        }
        if (!string.IsNullOrEmpty(Request[status + "shutdown"]))
        {
            type |= DependencyOperationType.Shutdown;
        }
        if (!string.IsNullOrEmpty(Request[status + "reboot"]))
        {
            type |= DependencyOperationType.Reboot;
        }
        if (!string.IsNullOrEmpty(Request[status + "evacuatevm"]))
        {
            type |= DependencyOperationType.Evacuate;
        }

        return type;
    }

    /// <summary>
    /// 删除依存关系
    /// </summary>
    private void DeleteDeoenDency()
    {
        // An empty or missing list deletes nothing.
        if (string.IsNullOrEmpty(Request["deleteids"]))
        {
            return;
        }
        string[] deleteids = Request["deleteids"].Split(',');
        List<Guid> dependencyids = new List<Guid>();
        for (int i = 0; i < deleteids.Length; i++)
        {
            // Each comma-separated item is converted on its own, so "a,b" yields two ids, and a
            // trailing comma yields an empty item that is converted as well.
            dependencyids.Add(TALTANORUtility.StringToGuid(deleteids[i]));
        }
        IEnvironmentSettingManager setting = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        setting.DeleteServerDependency(dependencyids.ToArray());
    }

    /// <summary>
    /// 保存添加的操作关系数据
    /// </summary>
    private void SaveDependencyData()
    {
        List<string> sourceData = new List<string>();
        List<string> desData = new List<string>();
        if (!string.IsNullOrEmpty(Request["relationleft"]))
        {
            sourceData.AddRange(Request["relationleft"].Split(','));
        }
        if (!string.IsNullOrEmpty(Request["relationright"]))
        {
            desData.AddRange(Request["relationright"].Split(','));
        }

        IEnvironmentSettingManager setting = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        // Both sides are reduced to host ids, and group entries picked in the tree are dropped.
        List<ServerDependency> source = GetDependencyList(sourceData);
        List<ServerDependency> des = GetDependencyList(desData);
        List<ServerDependency> collection = new List<ServerDependency>();
        // Every source host is paired with every destination host, and all the pairs are created
        // in one call. Two sources and three destinations create six rows, each tied to the
        // current setting id, and an empty side creates none.
        foreach (ServerDependency serverDependencySource in source)
        {
            foreach (ServerDependency serverDependencyDes in des)
            {
                ServerDependency serverDependency = new ServerDependency();
                serverDependency.SourceId = serverDependencySource.Identifier;
                serverDependency.DestinationId = serverDependencyDes.Identifier;
                serverDependency.DependencySettingId = dependencySettingId;
                collection.Add(serverDependency);
            }

        }
        setting.CreateServerDependency(collection.ToArray());
        
    }
    /// <summary>
    /// 获取左边的Server引用
    /// </summary>
    /// <param name="dependencyData"></param>
    /// <returns></returns>
    private List<ServerDependency> GetDependencyList(List<string> dependencyData)
    {
        List<ServerDependency> sourcesServerDependency = new List<ServerDependency>();
        string[] sentData = null;
        for (int i = 0; i < dependencyData.Count; i++)
        {
            // Group ids in the tree begin with "Group", while host ids are two hex "N" strings
            // joined by a hyphen and cannot contain that word, so this test keeps only hosts.
            if (!dependencyData[i].Contains("Group"))
            {
                ServerDependency serverDependency = new ServerDependency();
                sentData = dependencyData[i].Split('-');
                // A host id of the form parent-host splits into the parent group at index 0 and
                // the host at index 1. The "N" format has no hyphens of its own, so the split
                // always gives exactly these two parts.
                serverDependency.Identifier = TALTANORUtility.StringToGuid(sentData[1]);
                // These objects only carry the host id in Identifier for the pairing in
                // SaveDependencyData.
                sourcesServerDependency.Add(serverDependency);
            }

        }
        return sourcesServerDependency;

    }


    /// <summary>
    /// 初始化右键树
    /// </summary>
    /// <param name="serializerData"></param>
    private void InitRelationTree(Hashtable serializerData)
    {
        IEnvironmentSettingManager dependency = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        TALTANORNode[] nodes = dependency.EnumerateGroupAndHost();
        TALTANORTreeNode treeNode = new TALTANORTreeNode();
        // An empty root node is filled with the top-level groups and hosts as its children.
        CreateTreeByTALTANORNode(ViewType.GroupView, treeNode, nodes);
        serializerData.Add("relationPrivilegeTree", treeNode);
        // The same tree instance is sent under both keys, so both pickers receive one structure.
        serializerData.Add("relationrighttree", treeNode);
    }

    public void CreateTreeByTALTANORNode(ViewType viewType, TALTANORTreeNode treeNode, TALTANORNode[] taltanorNode)
    {
        CreateTreeNodeByTALTANORNode(viewType, treeNode, taltanorNode);
    }

    public void CreateTreeNodeByTALTANORNode(ViewType viewType, TALTANORTreeNode root, TALTANORNode[] chidren)
    {
        // A null or empty child array ends the recursion, and the conditional access on ChildNodes
        // turns a missing child list into null.
        if (chidren != null && chidren.Length > 0)
        {
            foreach (TALTANORNode node in chidren)
            {
                // Works depth-first: each node is attached to its parent and filled with its own
                // children before the next sibling is handled.
                TALTANORTreeNode treeNode = CreateTreeNode(viewType, node);
                if (treeNode != null)
                {
                    TALTANORNode[] chid = node.ChildNodes?.ToArray();
                    root.Add(treeNode);
                    CreateTreeNodeByTALTANORNode(viewType, treeNode, chid);
                }
            }
        }
    }

    private TALTANORTreeNode CreateTreeNode(ViewType viewType, TALTANORNode taltanorNode)
    {
        TALTANORTreeNode node = new TALTANORTreeNode();
        if (taltanorNode.NodeType != NodeType.Host)
        {
            // Every non-host node gets "Group" followed by its id. Hosts get their parent's id, a
            // hyphen and their own id, both in "N" form, which GetDependencyList relies on when it
            // splits at the hyphen.
            node.id = "Group" + taltanorNode.Identifier.ToString("N");
        }
        else
        {
            node.id = taltanorNode.ParentId.ToString("N") + "-" + taltanorNode.Identifier.ToString("N");
        }
        node.text = taltanorNode.Name;
        node.Value = taltanorNode.FullPath;
        node.title = taltanorNode.Name;
        node.icon = GetSrcPathByType(taltanorNode.NodeType);
        // Set when the PartsStatusNotified bit is present in the node's status flags.
        node.hasStatusChange = (taltanorNode.NodeStatus & NodeStatus.PartsStatusNotified) == NodeStatus.PartsStatusNotified;
        node.action = "JavaScript:void(0)";

        return node;
    }

    private string GetSrcPathByType(NodeType type)
    {
        string path = string.Empty;
        // Node types not listed here get an empty icon path.
        switch (type)
        {
            case NodeType.Host:
                path = "Images/Host/host_define.gif";
                break;
            case NodeType.CategoryGroup:
                path = "images/category16.gif";
                break;
            case NodeType.OrganizationGroup:
                path = "images/Tenant16.gif";
                break;
            case NodeType.OperationGroup:
                path = "images/generalgroup16.gif";
                break;
        }
        return path;

    }

    /// <summary>
    /// 初始化依存关系table
    /// </summary>
    /// <param name="dependencyDatas"></param>
    /// <returns></returns>
    private TALTANORTableView InitDependencyTable(IEnumerable<ServerDependency> dependencyDatas)
    {
        List<ServerDependency> dependencyList = new List<ServerDependency>();
        // The enumerable is copied into a list because the model takes an array and GetRowsId
        // needs the same items in the same order.
        foreach (ServerDependency dependency in dependencyDatas)
        {
            dependencyList.Add(dependency);
        }

        DependencyTableModel model = new DependencyTableModel(2);
        // Row ids are the GuidToString form of each dependency's Identifier and are matched to
        // rows by position.
        model.SetObjects(dependencyList.ToArray(), GetRowsId(dependencyList));

        // The page size is resolved from the "maxrow" request value together with the
        // "dependency.PageSizes" setting.
        int selectPageSize = TALTANORUtility.GetCurrentPageSize(Request["maxrow"], "Operting", "dependency.PageSizes");

        TALTANORTableView taltanorTableView = TALTANORUtility.CreateTALTANORTableView(model, selectPageSize);
        // Rows are sorted on the source path column, then the table position is set and the view
        // is saved under "relationlisttable".
        taltanorTableView.tableModel.Sort(0, true);
        TALTANORUtility.SetTablePostion(taltanorTableView, "relationlisttable", 0, true);
        TALTANORUtility.SaveDetailTableView(taltanorTableView, "relationlisttable", true);
        return taltanorTableView;
    }

    private string[] GetRowsId(List<ServerDependency> files)
    {
        List<string> returnData = new List<string>();
        if (files != null)
        {
            foreach (ServerDependency server in files)
            {
                returnData.Add(TALTANORUtility.GuidToString(server.Identifier));
            }
        }
        return returnData.ToArray();
    }
    #region dependency table model
    /// <summary>
    /// dependency model
    /// </summary>
    private class DependencyTableModel : TALTANORTableModel
    {
        public DependencyTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            ServerDependency dependencys = obj as ServerDependency;
            switch (column)
            {
                // Column 0 shows and sorts by the source path and column 1 by the destination
                // path; any other column returns a new, empty cell.
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(dependencys.SourcePath, dependencys.SourcePath);
                    cell.SetSortValue(dependencys.SourcePath);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(dependencys.DestinationPath, dependencys.DestinationPath);
                    cell.SetSortValue(dependencys.DestinationPath);
                    break;
            }
            return cell;
        }
    }

    #endregion
}
