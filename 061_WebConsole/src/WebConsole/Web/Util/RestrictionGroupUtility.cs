/*
 * Builds the tree and table data for placement-restriction settings and applies the related posted
 * forms. Tree methods read groups, hosts and restriction groups through managers from
 * TALTANORUtility.GetManagerByType and turn them into nodes via GetNodeDetail, each with a
 * javascript: action naming the node's id. Table methods wrap rules or restriction groups in the
 * nested table models, sort on column 0, save the view in session and add it, with a page-size
 * combo box, to a serializer Hashtable. Other methods read HttpContext.Current.Request fields to
 * delete, toggle rules or store optimization parameters. The static groupManager is shared by
 * several tree methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Data;
using log4net;

using ZenvoNor;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using AppResources = Resources;


using WebConsole.Business;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// Summary description for RestrictionGroupUtility
    /// </summary>
    public class RestrictionGroupUtility
    {
        /// <summary>
        /// Group table business
        /// </summary>
        static IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        /// <summary>
        /// Column counts passed to the table models; each must cover the indexes its model's
        /// ConvertToCell switches on: 6 for RestrictionTableModel (0 to 5), 5 for VMGroupTableModel
        /// (0 to 4) and 2 for VMSGroupTableModel (0 and 1).
        /// </summary>
        private const int NUM_RESTRICTION_TABLE_COL = 6;
        private const int NUM_VM_GROUP_TABLE_COL = 5;
        private const int NUM_VMS_GROUP_TABLE_COL = 2;
        /// <summary>
        /// Session keys under which SaveDetailTableView stores each built table view, one key per
        /// table kind.
        /// </summary>
        private const string SESSIONKEY_RESTRICTION_TABLE = "restrictionlisttable";
        private const string SESSIONKEY_VMGROUP_TABLE = "vmgrouplisttable";
        private const string SESSIONKEY_VMSGROUP_TABLE = "vmsgrouplisttable";
        /// <summary>
        /// Resource path and setting keys handed to GetCurrentPageSize and
        /// CreatePageSizeSelectComboBox to look up each table's page-size choices; the path string
        /// is used exactly as spelled.
        /// </summary>
        private const string RESOURCE_PATH_OPERATING = "Operting";
        private const string KEY_RESTRICTION_PAGORBAR = "GeneralModelSetting.RestrictionList.PageSizes";
        private const string KEY_GENERALMODELSETTING_VM_GROUPPAGORBAR = "GeneralModelSetting.VMGroupList.PageSizes";
        private const string KEY_GENERALMODELSETTING_VMS_GROUPPAGORBAR = "GeneralModelSetting.VMSGroupList.PageSizes";
        /// <summary>
        /// Tokens act as keys in the serializer Hashtable, and the page-bar tokens also name the
        /// request field whose posted value the combo box shows as current.
        /// </summary>
        private const string TOKEN_RESTRICTIONLIST = "restrictionlist";
        private const string TOKEN_RESTRICTIONPAGEBAR = "restrictionlistcountcombBox";
        private const string TOKEN_VMGROUPLIST = "vmgrouplist";
        private const string TOKEN_VMGROUPPAGEBAR = "vmgrouplistcountcombBox";
        private const string TOKEN_VMSGROUPLIST = "vmsgrouplist";
        private const string TOKEN_VMSGROUPPAGEBAR = "vmsgrouplistcountcombBox";

        #region IGroupManager
        /// <summary>
        /// Get  Restriction Group Tree
        /// </summary>
        /// <returns></returns>
        public static TALTANORPrivilegeTree GetChildOperatingTree()
        {
            // Only wraps the root built by CreateAllCategoryNodes; all filtering of what appears
            // in the tree happens there.
            TALTANORPrivilegeTree tree = new TALTANORPrivilegeTree();
            tree.rootnode = CreateAllCategoryNodes();
            return tree;
        }
        /// <summary>
        /// Create the Root node 
        /// </summary>
        /// <returns></returns>
        private static TALTANORPrivilegeTreeNode CreateAllCategoryNodes()
        {
            // The root carries the literal "root" as Value, while category, organization and group
            // nodes carry their TALTANORNode, which is how the root is told apart.
            Guid rootId = Guid.Empty;
            TALTANORPrivilegeTreeNode rootNode = GetNodeDetail(rootId.ToString("N"),AppResources.Messages.TreeNode_Operating_Root, AppResources.Images.Img_Operating, "javascript:registerNonMachine();", "root");
            TALTANORPrivilegeTree tree = new TALTANORPrivilegeTree();
            // The tree provider is resolved on each call rather than held in a static field like
            // groupManager.
            ITreeProviderManager treeprovidermanager = TALTANORUtility.GetManagerByType(typeof(ITreeProviderManager).Name) as ITreeProviderManager;
            TALTANORNode[] nodes = treeprovidermanager.EnumerateTreeNode(NodeType.OperationTop);
            // The full group collection is fetched once here and passed down the recursion, so
            // ModelIsVM can test every operation group without querying again.
            ServerGroupCollection EnumerateGroup = groupManager.EnumerateGroup();
            if (nodes != null && nodes.Length > 0)
            {
                foreach (TALTANORNode node in nodes)
                {
                    TALTANORPrivilegeTreeNode treenode = CreateTreeNodeByTreeNodeItem(node);
                    // Category and organization groups are always kept; an operation group is kept
                    // only when some server group of type VM has it as parent; any other node type
                    // is skipped, and because continue comes before the recursion its whole
                    // subtree is dropped too.
                    if (node.NodeType == NodeType.CategoryGroup || node.NodeType == NodeType.OrganizationGroup)
                    {
                        treenode = CreateTreeNodeByTreeNodeItem(node);
                    }
                    else if (node.NodeType == NodeType.OperationGroup && ModelIsVM(node.Identifier, EnumerateGroup))
                    {
                        treenode = CreateTreeNodeByTreeNodeGeneralGroupItem(node);
                    }
                    else
                    {
                        continue;
                    }
                    rootNode.Add(treenode);
                    // Children are visited depth first, only under kept nodes, each kept child
                    // attached below the node just added.
                    if (node.ChildNodes != null && node.ChildNodes.Count > 0)
                    {
                        GenerateChildCategoryNodes(node.ChildNodes.ToArray(), treenode, EnumerateGroup);
                    }
                }
            }
            return rootNode;


        }

        /// <summary>
        /// Recursively tree all the child nodes
        /// </summary>
        /// <param name="children">children nodes array</param>
        /// <param name="parent">parent node</param>
        private static void GenerateChildCategoryNodes(TALTANORNode[] children, TALTANORPrivilegeTreeNode parent,ServerGroupCollection EnumerateGroup)
        {
            // Same filter as the top level; currNode is replaced on each pass, and a skipped
            // child's descendants are never visited, so a VM-holding operation group below a
            // skipped node does not appear.
            TALTANORPrivilegeTreeNode currNode = null;
            foreach (TALTANORNode snode in children)
            {
                if (snode.NodeType == NodeType.CategoryGroup || snode.NodeType == NodeType.OrganizationGroup)
                {
                    currNode = CreateTreeNodeByTreeNodeItem(snode);
                }
                else if (snode.NodeType == NodeType.OperationGroup && ModelIsVM(snode.Identifier, EnumerateGroup))
                {
                    currNode = CreateTreeNodeByTreeNodeGeneralGroupItem(snode);
                }
                else
                {
                    continue;
                }
                parent.Add(currNode);
                if (snode.ChildNodes != null && snode.ChildNodes.Count > 0)
                {
                    // Recursion depth follows the depth of the provider's tree; ChildNodes is
                    // copied to an array before each descent.
                    GenerateChildCategoryNodes(snode.ChildNodes.ToArray(), currNode, EnumerateGroup);
                }
            }

        }
        /// <summary>
        /// Create the tree Node by the node info
        /// </summary>
        /// <param name="taltanorNode">Node Info</param>
        /// <returns></returns>
        private static TALTANORPrivilegeTreeNode CreateTreeNodeByTreeNodeItem(TALTANORNode taltanorNode)
        {
            // A null node gives null instead of a tree node.
            if (taltanorNode == null)
            {
                return null;
            }
         
            Guid nodeId = taltanorNode.Identifier;
            // A category node is built first; for an organization group the node is rebuilt with
            // the tenant image, and the rebuilt node is the one returned, with parentId left as
            // GetNodeDetail made it.
            TALTANORPrivilegeTreeNode node = GetNodeDetail(nodeId.ToString("N"), taltanorNode.Name, AppResources.Images.Img_Category, "javascript:registerNonMachine();", taltanorNode);
            node.parentId = taltanorNode.ParentId.ToString("N");
            if (taltanorNode.NodeType == NodeType.OrganizationGroup)
            {
                node = GetNodeDetail(taltanorNode.Identifier.ToString("N"), taltanorNode.Name, AppResources.Images.Img_Tenant, "javascript:registerNonMachine();", taltanorNode);
            }
            return node;
        }


        private static TALTANORPrivilegeTreeNode CreateTreeNodeByTreeNodeGeneralGroupItem(TALTANORNode taltanorNode)
        {
            if (taltanorNode == null)
            {
                return null;
            }
            // The group id goes into the script in "N" form, 32 hex digits with no hyphens or
            // quotes, so it fits inside the single-quoted argument without encoding.
            string strAction = "javascript:ClickServerGroup('" + taltanorNode.Identifier.ToString("N") + "');";
            TALTANORPrivilegeTreeNode node = GetNodeDetail(taltanorNode.Identifier.ToString("N"), taltanorNode.Name, AppResources.Images.Img_GeneralGroup, strAction, taltanorNode);

            node.parentId = taltanorNode.ParentId.ToString("N");
            return node;
        }
        /// <summary>
        /// Judge the current node include the model
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        private static bool ModelIsVM(Guid groupId)
        {
            // Queries the direct subgroups of groupId and returns true on the first whose Type is
            // VM; a group with no subgroups gives false.
            List<ServerGroup> childGroups = new List<ServerGroup>(groupManager.EnumerateSubGroup(groupId));
            if (childGroups.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (ServerGroup childgroup in childGroups)
                {
                    if (childgroup.Type == ServerGroupType.VM)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        private static bool ModelIsVM(Guid groupId, ServerGroupCollection EnumerateGroup)
        {
            // Looks at direct children only: a group counts when its ParentGroupId equals groupId
            // and its Type is VM. Example: groups {A with parent X and type VM, B with parent Y of
            // another type} give true for X and false for Y. An empty collection returns false at
            // once.
            if (EnumerateGroup.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (ServerGroup childgroup in EnumerateGroup)
                {
                    if (groupId == childgroup.ParentGroupId)
                    {
                        if (childgroup.Type == ServerGroupType.VM)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 根据Tree节点获得Model
        /// </summary>
        /// <param name="rootNode"></param>
        /// <returns></returns>
        private static Privilege GetPrivilege(TALTANORPrivilegeTreeNode rootNode)
        {
            // Turns a tree node back into a Privilege by parsing its id and parentId strings and
            // taking its text; the selected flag is not part of it, so callers keep it as the
            // dictionary value.
            Privilege privewModel = new Privilege();
            privewModel.Identifier = TALTANORUtility.StringToGuid(rootNode.id);
            privewModel.ParentId = TALTANORUtility.StringToGuid(rootNode.parentId);
            privewModel.Name = rootNode.text;
            return privewModel;
        }
        /// <summary>
        /// Create  Details 
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="nodeText"></param>
        /// <param name="nodeIcon"></param>
        /// <param name="nodeAction"></param>
        /// <param name="nodeValue"></param>
        /// <returns></returns>
        private static TALTANORPrivilegeTreeNode GetNodeDetail(string nodeId, string nodeText, string nodeIcon, string nodeAction, object nodeValue)
        {
            // Every node is built with an empty Guid and then takes its string id from nodeId;
            // nodeValue marks its kind, such as "root", "host" or the TALTANORNode itself.
            TALTANORPrivilegeTreeNode node = new TALTANORPrivilegeTreeNode(Guid.Empty);
            node.id = nodeId;
            node.text = nodeText;
            node.icon = nodeIcon;
            node.action = nodeAction;
            node.Value = nodeValue;

            return node;
        }
        /// <summary>
        /// Volume group restriction rule web tree data
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="checkedidArray"></param>
        /// <returns></returns>
        public static Dictionary<Privilege, bool> GetServerGroupTreeDict(Guid groupId, string[] checkedidArray)
        {
            // Builds the host list of a group as a flat dictionary of Privilege keys with each
            // host's checked state, plus one entry for the group itself, in the shape
            // InitPrivilegeTree takes.
            Dictionary<Privilege, bool> dict = new Dictionary<Privilege, bool>();
            IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            // QueryGroupById is dereferenced directly, so groupId must name an existing group.
            TALTANORPrivilegeTreeNode rootNode = GetNodeDetail(groupId.ToString("N"), groupManager.QueryGroupById(groupId).Name, AppResources.Images.Img_GeneralGroup, "javascript:registerNonMachine();", "root");
            // The root's parentId is the fixed string "0000", while each host node takes its
            // owning group's id as parent.
            rootNode.parentId = "0000";
            HostInformation[] hostinfoArray = GroupUitlity.GetHostListInformation(groupId);
            foreach (HostInformation hostinfo in hostinfoArray)
            {
                // Every host of the group is listed with VM actions; a host is selected when its
                // "N" id appears in checkedidArray.
                TALTANORPrivilegeTreeNode hostnode = GetHostNode(hostinfo, checkedidArray, RestrictionGroupType.VM);
                rootNode.Add(hostnode);
                dict.Add(GetPrivilege(hostnode), hostnode.selected);
            }
            // The group's own entry is false only when checkedidArray is null, and true whenever
            // an array was given, even one that matches no host.
            if (checkedidArray == null)
            {
                dict.Add(GetPrivilege(rootNode), false);
            }
            else
            {
                dict.Add(GetPrivilege(rootNode), true);
            }
            return dict;
        }


        /// <summary>
        /// Volume group restriction rule web tree data
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="checkedidArray"></param>
        /// <returns></returns>
        public static Dictionary<Privilege, bool> GetServerGroupTreeDict(Guid groupId, string[] checkedidArray,Guid modelId)
        {
            Dictionary<Privilege, bool> dict = new Dictionary<Privilege, bool>();
            IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            // The root's action here does nothing, unlike the first overload.
            TALTANORPrivilegeTreeNode rootNode = GetNodeDetail(groupId.ToString("N"), groupManager.QueryGroupById(groupId).Name, AppResources.Images.Img_GeneralGroup, "javascript:void(0);", "root");
            rootNode.parentId = "0000";
            HostInformation[] hostinfoArray = GroupUitlity.GetHostListInformation(groupId);
            foreach (HostInformation hostinfo in hostinfoArray)
            {
                // Only hosts running under modelId, or running under no group (RunningGroupId
                // empty), are offered; hosts held by another model are left out. These nodes get
                // VMS actions.
                if (hostinfo.serverDefinition.RunningGroupId == modelId || hostinfo.serverDefinition.RunningGroupId == Guid.Empty)
                {
                    TALTANORPrivilegeTreeNode hostnode = GetHostNode(hostinfo, checkedidArray, RestrictionGroupType.VMS);
                    rootNode.Add(hostnode);
                    dict.Add(GetPrivilege(hostnode), hostnode.selected);
                }
            }
            if (checkedidArray == null)
            {
                dict.Add(GetPrivilege(rootNode), false);
            }
            else
            {
                dict.Add(GetPrivilege(rootNode), true);
            }
            return dict;
        }


        public static TALTANORPrivilegeTree GetChildOperatingTree(Guid groupId, string[] checkedidArray, RestrictionGroupType restrictionGroupType)
        {


            IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            string strAction = null;
            // The root action calls registerNonVMHost for VM, registerNonVMSHost for VMS and does
            // nothing for any other type.
            if (restrictionGroupType == RestrictionGroupType.VM)
            {
                strAction = "javascript:registerNonVMHost();";
            }
            else if (restrictionGroupType == RestrictionGroupType.VMS)
            {
                strAction = "javascript:registerNonVMSHost();";
            }
            else
            {
                strAction = "javascript:void(0);";
            }
            TALTANORPrivilegeTreeNode rootNode = GetNodeDetail(groupId.ToString("N"), groupManager.QueryGroupById(groupId).Name, AppResources.Images.Img_GeneralGroup, strAction, "root");
            // No host filter applies here; each host node's checked state and action come from
            // GetHostNode with the given type.
            HostInformation[] hostinfoArray = GroupUitlity.GetHostListInformation(groupId);
            foreach (HostInformation hostinfo in hostinfoArray)
            {
                TALTANORPrivilegeTreeNode hostnode = GetHostNode(hostinfo, checkedidArray, restrictionGroupType);
                rootNode.Add(hostnode);
            }

            TALTANORPrivilegeTree tree = new TALTANORPrivilegeTree();
            tree.rootnode = rootNode;
            return tree;
        }
        /// <summary>
        /// Get Host Node
        /// </summary>
        /// <param name="hostinfo"></param>
        /// <param name="checkedidArray"></param>
        /// <param name="restrictionGroupType"></param>
        /// <returns></returns>
        private static TALTANORPrivilegeTreeNode GetHostNode(HostInformation hostinfo, string[] checkedidArray, RestrictionGroupType restrictionGroupType)
        {
            // ischecked stays false when checkedidArray is null, so a null array means nothing is
            // preselected.
            bool ischecked = false;
            if (hostinfo == null)
            {
                return null;
            }
            if (checkedidArray != null)
            {
                Guid idGuid = hostinfo.serverDefinition.Identifier;
                // Matching is on Guid.ToString("N"), which yields lowercase hex without hyphens;
                // posted ids in another format, such as uppercase or hyphenated, do not match.
                ischecked = IsChecked(idGuid.ToString("N"), checkedidArray);
            }
            string strAction = null;
            switch (restrictionGroupType)
            {
                case RestrictionGroupType.VM:
                    // The host name goes through JavaScriptStringEncode so quotes or backslashes
                    // in it cannot end the single-quoted argument; the "N" id needs no encoding.
                    strAction = "javascript:registerVM('" + hostinfo.serverDefinition.Identifier.ToString("N") + "','" + HttpUtility.JavaScriptStringEncode(hostinfo.serverDefinition.HostName) + "');";
                    break;
                case RestrictionGroupType.VMS:
                    strAction = "javascript:registerVMS('" + hostinfo.serverDefinition.Identifier.ToString("N") + "','" + HttpUtility.JavaScriptStringEncode(hostinfo.serverDefinition.HostName) + "');";
                    break;
                // Any type other than VM or VMS returns null instead of a node.
                default:
                    return null;
            }


            TALTANORPrivilegeTreeNode hostnode = GetNodeDetail(hostinfo.serverDefinition.Identifier.ToString("N"), hostinfo.serverDefinition.HostName, AppResources.Images.Img_Host_Define, strAction, "host");
            hostnode.selected = ischecked;
            // parentId is the owning group from the server definition, so GetPrivilege later gives
            // the host's Privilege that group as ParentId.
            hostnode.parentId = hostinfo.serverDefinition.OwnerGroupId.ToString("N");
            return hostnode;
        }
        /// <summary>
        /// Determine whether the node i was selected
        /// </summary>
        /// <param name="id"></param>
        /// <param name="checkedidArray"></param>
        /// <returns></returns>
        private static bool IsChecked(string id, string[] checkedidArray)
        {
            // Linear scan with ordinal string equality; an empty array returns false, and
            // duplicate ids in it change nothing.
            foreach (string idItem in checkedidArray)
            {
                if (id == idItem)
                {
                    return true;
                }
            }
            return false;
        }


        public static TALTANORTree GetRestrictionGroupTree(Dictionary<string, string> vmstreedict, Guid groupId)
        {
            // An empty groupId, or an empty vmstreedict, yields null instead of a tree, so callers
            // must handle a missing tree.
            if (groupId == Guid.Empty)
            {
                return null;
            }
            TALTANORTreeNode rootNode = new TALTANORTreeNode();
            if (vmstreedict.Count > 0)
            {
                // The node from GetNodeDetail is a TALTANORPrivilegeTreeNode assigned to a
                // TALTANORTreeNode variable, so it serves as this plain tree's root;
                // QueryGroupById must find the group.
                rootNode = GetNodeDetail(groupId.ToString("N"), groupManager.QueryGroupById(groupId).Name, AppResources.Images.Img_GeneralGroup, "javascript:void(0);", "RestrictionGroup");
                CreateRootRestrictionNode(rootNode, vmstreedict, groupId);
            }
            else
            {
                return null;
            }
            TALTANORTree tree = new TALTANORTree();
            tree.rootnode = rootNode;
            return tree;
        }

        private static void CreateRootRestrictionNode(TALTANORTreeNode rootNode, Dictionary<string, string> vmtreedict, Guid groupId)
        {
            // The dictionary is copied into a list so it can be sorted by display name, since
            // Dictionary enumeration order is no sort order.
            List<KeyValuePair<string, string>> dict = new List<KeyValuePair<string, string>>(vmtreedict);
            dict.Sort(CompareKeyValuePair);

            for (int i = 0; i < dict.Count; i++)
            {
                // An entry keyed by the group's own "N" id is skipped so the group does not list
                // itself among its hosts.
                if (groupId.ToString("N") != dict[i].Key)
                {
                    rootNode.Add(GetRestrictionGroupHostNode(dict[i].Key, dict[i].Value));
                }
            }
        }
        private static int CompareKeyValuePair(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
        {
            // Orders by host name with culture-sensitive string.Compare; values "web02" and
            // "app01" come out as "app01", "web02". Keys are not compared, and List.Sort is not
            // stable, so entries with equal names have no defined order.
            return string.Compare(x.Value, y.Value);
        }

        private static TALTANORPrivilegeTreeNode GetRestrictionGroupHostNode(string id, string name)
        {
            // Host nodes in this tree have a no-op action and the "host" Value.
            TALTANORPrivilegeTreeNode node = GetNodeDetail(id, name, AppResources.Images.Img_Host_Define, "javascript:void(0);", "host");
            return node;
        }
        /// <summary>
        /// Gety Graph data dictionary
        /// </summary>
        /// <param name="checkedItemtext"></param>
        /// <param name="checkedItemid"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetTreeDict(string checkedItemtext, string checkedItemid)
        {
            // Pairs two comma lists position by position into id to text. Example: text
            // "HostA,HostB" with ids "a1,b2" gives {a1: HostA, b2: HostB}. Null or empty input, or
            // lists of different lengths, give null.
            string[] textArray = null;
            string[] idArray = null;
            textArray = checkedItemArray(checkedItemtext);
            idArray = checkedItemArray(checkedItemid);

            if (idArray != null && textArray != null)
            {
                if (textArray.Length != 0 && idArray.Length != 0 && textArray.Length == idArray.Length)
                {
                    Dictionary<string, string> vmstreedict = new Dictionary<string, string>();
                    for (int i = 0; i < textArray.Length; i++)
                    {
                        // Dictionary.Add throws ArgumentException if the same id appears twice in
                        // the id list.
                        vmstreedict.Add(idArray[i], textArray[i]);
                    }
                    return vmstreedict;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Deal with a array of selected nodes
        /// </summary>
        /// <param name="checkedItem"></param>
        /// <returns></returns>
        public static string[] checkedItemArray(string checkedItem)
        {
            // Null or empty input returns null rather than an empty array; callers test for null.
            string[] checkedItemArray = null;
            if (!string.IsNullOrEmpty(checkedItem))
            {
                // Split keeps empty pieces and does no trimming: "a,,b" gives three entries with
                // an empty middle one, "a," gives "a" and "", and spaces around commas stay part
                // of each item.
                checkedItemArray = checkedItem.Split(new char[] { ',' });
            }
            return checkedItemArray;
        }



        public static TALTANORTree GetRestrictionGroupOperatingTree(Guid groupId, Guid serverGroupId, RestrictionGroupType restrictionGroupType)
        {
            // The root is synthetic, with id "0000" and text built from the enum name, so VM gives
            // "VMRestrictionGroup".
            TALTANORTreeNode rootNode = new TALTANORTreeNode();
            IRestrictionManager restrictionManager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
            Guid currentGroupId = Guid.Empty;
            rootNode.id = "0000";
            rootNode.text = restrictionGroupType.ToString() + "RestrictionGroup";
            rootNode.icon = AppResources.Images.Img_GeneralGroup;
            rootNode.Value = "restrictiongroup";
            // VM restriction groups are enumerated with an empty scope id and VMS groups scoped to
            // serverGroupId; any other type uses an empty scope and a no-op root action.
            if (restrictionGroupType == RestrictionGroupType.VM)
            {
                rootNode.action = "javascript:registerNonVMHost();";
                currentGroupId = Guid.Empty;
            }
            else if (restrictionGroupType == RestrictionGroupType.VMS)
            {
                rootNode.action = "javascript:registerNonVMSHost();";
                currentGroupId = serverGroupId;
            }
            else
            {
                rootNode.action = "javascript:void(0);";
                currentGroupId = Guid.Empty;
            }
            RestrictionGroup[] groupInfoArray = restrictionManager.EnumerateRestrictionGroup(currentGroupId, restrictionGroupType);
            // Each restriction group becomes one leaf under the root through GetGroupNode.
            foreach (RestrictionGroup groupInfo in groupInfoArray)
            {
                TALTANORTreeNode groupnode = GetGroupNode(groupInfo, restrictionGroupType);
                rootNode.Add(groupnode);
            }

            TALTANORTree tree = new TALTANORTree();
            tree.rootnode = rootNode;
            return tree;
        }
        /// <summary>
        /// Get Group Node
        /// </summary>
        /// <param name="groupInfo"></param>
        /// <param name="resrictionGroupType"></param>
        /// <returns></returns>
        private static TALTANORTreeNode GetGroupNode(RestrictionGroup groupInfo, RestrictionGroupType resrictionGroupType)
        {
            // A null group gives null; for a type other than VM or VMS the node is returned
            // without an action.
            TALTANORTreeNode groupnode = new TALTANORTreeNode();
            if (groupInfo == null)
            {
                return null;
            }
            groupnode.id = groupInfo.Identifier.ToString("N");
            groupnode.text = groupInfo.Name;
            groupnode.Value = "group";
            groupnode.icon = AppResources.Images.Img_Category;

            if (resrictionGroupType == RestrictionGroupType.VM)
            {
                // The action reuses the node's own id and encoded name, so registerVM receives
                // exactly what the node shows.
                groupnode.action = "javascript:registerVM('" + groupnode.id + "','" + HttpUtility.JavaScriptStringEncode(groupnode.text) + "');";
            }
            else if (resrictionGroupType == RestrictionGroupType.VMS)
            {
                groupnode.action = "javascript:registerVMS('" + groupnode.id + "','" + HttpUtility.JavaScriptStringEncode(groupnode.text) + "');";
            }
            return groupnode;
        }

        #endregion

        #region UserManager
        public static TALTANORPrivilegeTree InitPrivilegeTree(Dictionary<Privilege, bool> systemPrivilegeList)
        {
            TALTANORPrivilegeTree privilegeTree = null;
            IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
            // Only the dictionary argument shapes the result; GetPrivilegeTree does all the
            // building.
            privilegeTree = GetPrivilegeTree(systemPrivilegeList);
            return privilegeTree;
        }
        /// <summary>
        /// GetPrivilegeTree
        /// </summary>
        /// <param name="privilegeList"></param>
        /// <returns></returns>
        private static TALTANORPrivilegeTree GetPrivilegeTree(Dictionary<Privilege, bool> privilegeList)
        {
            TALTANORPrivilegeTree tree = null;
            // The root is built from Guid.Empty and disabled; no id is assigned here, and
            // CreatePrivilegeTreeNode attaches below it the privileges whose ParentId, in "N"
            // form, equals root.id.
            TALTANORPrivilegeTreeNode rootnode = new TALTANORPrivilegeTreeNode(Guid.Empty);
            rootnode.text = "ServerGroup";
            rootnode.action = "javascript:void(0);";
            rootnode.Value = "root";
            rootnode.enable = false;
            rootnode.icon = AppResources.Images.Img_GeneralGroup;
            CreatePrivilegeTreeNode(rootnode, privilegeList);
            tree = new TALTANORPrivilegeTree();
            tree.rootnode = rootnode;
            return tree;
        }
        /// <summary>
        /// Create the Root node 
        /// </summary>
        /// <param name="root"></param>
        /// <param name="privilegeList"></param>
        private static void CreatePrivilegeTreeNode(TALTANORPrivilegeTreeNode root, Dictionary<Privilege, bool> privilegeList)
        {
            // Rebuilds a hierarchy from a flat dictionary: for the given parent it scans every
            // entry, attaches those whose ParentId in "N" form equals the parent's id, and
            // recurses into each new node. Example: entries A with parent root and B with parent A
            // attach A on the first scan and B while recursing into A. Each level rescans the
            // whole dictionary, so cost grows with entries times nodes. A null or empty dictionary
            // adds nothing.
            if (privilegeList != null && privilegeList.Count > 0)
            {
                foreach (KeyValuePair<Privilege, bool> privilegePair in privilegeList)
                {
                    Privilege privilege = privilegePair.Key;
                    if (privilege != null)
                    {
                        if (privilege.ParentId.ToString("N") == root.id)
                        {
                            TALTANORPrivilegeTreeNode node = AddPrivilegeTreeNodeByPrivilege(privilegePair);
                            if (node != null)
                            {
                                root.Add(node);
                            }
                            CreatePrivilegeTreeNode(node, privilegeList);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Get privilege  Tree Node
        /// </summary>
        /// <param name="privilegePair"></param>
        /// <returns></returns>
        private static TALTANORPrivilegeTreeNode AddPrivilegeTreeNodeByPrivilege(KeyValuePair<Privilege, bool> privilegePair)
        {

            // The node is built from the whole pair, then given the privilege's "N" id, its name
            // as text and as Value, and the pair's bool as its selected state.
            TALTANORPrivilegeTreeNode node = new TALTANORPrivilegeTreeNode(privilegePair);
            Privilege privilege = privilegePair.Key;
            node.id = privilege.Identifier.ToString("N");
            node.text = privilege.Name;
            node.selected = privilegePair.Value;
            node.action = "javascript:void(0);";
            node.Value = privilege.Name;

            return node;
        }
        #endregion


        #region "Priview"
        public static string ReturnModelSttingStr(Guid modelId, string groupId)
        {
            // Builds the script that opens the model setting page in edit mode on the restriction
            // tab, sending the same action, id and groupid to both the view and its action page;
            // groupId is encoded because it arrives as free text, modelId is an "N" Guid.
            string modelSetting = "javascript:openSettingView('Operating/GeneralModelSetting.aspx', 'Operating/Action/GeneralModelSettingAction.aspx',{ parameters    : { 'action' : 'edit', 'id' : '" + modelId.ToString("N") + "', 'groupid' : '" + HttpUtility.JavaScriptStringEncode(groupId) + "' , 'tabid':'restriction' },actionParameters: { 'action' : 'edit', 'id' : '" + modelId.ToString("N") + "', 'groupid' : '" + HttpUtility.JavaScriptStringEncode(groupId) + "' , 'tabid':'restriction' } });";
            return modelSetting;
        }
        public static Guid GetServerGroupIdByRestrictionGroupHostsId(string[] checkedidArray)
        {
            // Returns the owning group of the first id that resolves to a server definition,
            // checking ids in array order; ids that resolve to nothing are skipped, and a null or
            // unmatched array gives Guid.Empty.
            if (checkedidArray != null)
            {
                IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                foreach (string hostId in checkedidArray)
                {
                    if (groupManager.QueryServerDefinitionById(TALTANORUtility.StringToGuid(hostId)) != null)
                    {
                        return groupManager.QueryServerDefinitionById(TALTANORUtility.StringToGuid(hostId)).OwnerGroupId;
                    }
                }
                return Guid.Empty;
            }
            else
            {
                return Guid.Empty;
            }
        }
        public static Guid GetServerGroupIdByRestrictionGroupHostsId(Guid[] checkedidArray)
        {
            // Same lookup for ids that are already Guids, with no string parsing.
            if (checkedidArray != null)
            {
                IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                foreach (Guid hostId in checkedidArray)
                {
                    if (groupManager.QueryServerDefinitionById(hostId) != null)
                    {
                        return groupManager.QueryServerDefinitionById(hostId).OwnerGroupId;
                    }
                }
                return Guid.Empty;
            }
            else
            {
                return Guid.Empty;
            }
        }
        #endregion


        #region Operating/GeneralModelSetting/GeneralModelSettingRestrictionPBA.aspx

        /// <summary>
        /// Gets the current set of rules in each table
        /// </summary>
        /// <param name="detailarray"></param>
        /// <returns></returns>
        public static string[] GetRestrictionRowId(PlacementRestrictionDetail[] detailarray)
        {
            // Row ids are the details' "N" ids, index-aligned with detailarray so SetObjects can
            // pair each object with its row id; a null array gives an empty one.
            List<string> rowIdList = new List<string>();
            if (detailarray != null)
            {
                foreach (PlacementRestrictionDetail detailRestriction in detailarray)
                {
                    rowIdList.Add(detailRestriction.Identifier.ToString("N"));
                }
            }
            return rowIdList.ToArray();
        }
        /// <summary>
        /// Gets the current set of VMS group in list
        /// </summary>
        /// <param name="detailList"></param>
        /// <returns></returns>
        private static string[] GetRestrictionGroupRowId(RestrictionGroup[] detailList)
        {
            // Same pairing for restriction groups, but with no null check, so detailList must not
            // be null.
            List<string> rowIdList = new List<string>();
            foreach (RestrictionGroup restrictiongroup in detailList)
            {
                rowIdList.Add(restrictiongroup.Identifier.ToString("N"));
            }
            return rowIdList.ToArray();
        }
        // <summary>
        /// Rule List table
        /// </summary>
        /// <param name="modelId"></param>
        /// <param name="subGroup"></param>
        /// <param name="pageSize"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static TALTANORTableView GetRestrictionTableView(Guid modelId, ServerGroup subGroup, int pageSize, string type)
        {
            IRestrictionManager restrictionManager = null;
            restrictionManager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
            // Returns null when the manager cannot be resolved or no detail array comes back;
            // otherwise the table is built, sorted, stored in session under the restriction key
            // and returned.
            if (restrictionManager != null)
            {
                PlacementRestrictionDetail[] detailarray = null;
                detailarray = restrictionManager.EnumeratePlacementRestrictionDetailByGroupId(modelId);
                if (detailarray != null)
                {
                    // The model gets the parent group's id as groupIdentifier, which fills the
                    // 'id' parameter of the cells' edit links, while each detail's GroupId fills
                    // 'modelid'.
                    RestrictionTableModel model = new RestrictionTableModel(NUM_RESTRICTION_TABLE_COL, subGroup.ParentGroupId.ToString("N"), type);
                    model.SetObjects(detailarray, GetRestrictionRowId(detailarray));
                    TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(model, pageSize);
                    // Sorting on column 0 orders rows by the sort value GetCellVM sets, the source
                    // name.
                    tableView.tableModel.Sort(0, true);
                    TALTANORUtility.SaveDetailTableView(tableView, SESSIONKEY_RESTRICTION_TABLE);
                    return tableView;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        // <summary>
        /// Add Restriction Hash Table
        /// </summary>
        /// <param name="serializerHashTable"></param>
        public static void AddRestrictionHashTable(Hashtable serializerHashTable, ServerGroup subGroup, string type)
        {
            // Page size comes from the restriction page-size setting, and the table is built with
            // subGroup's own id as the model whose rules are listed.
            int pageSize = TALTANORUtility.GetCurrentPageSize(null, RESOURCE_PATH_OPERATING, KEY_RESTRICTION_PAGORBAR);
            TALTANORTableView restrictionTableView = GetRestrictionTableView(subGroup.Identifier, subGroup, pageSize, type);
            // Hashtable.Add throws when the token is already present, so each Add*HashTable method
            // can run only once per hashtable.
            serializerHashTable.Add(TOKEN_RESTRICTIONLIST, restrictionTableView);

            // The combo box receives the page-size value posted in the request field of the same
            // token name, so the current choice is shown.
            TALTANORMenu restrictionSelectCountComboBox = TALTANORUtility.CreatePageSizeSelectComboBox(TOKEN_RESTRICTIONPAGEBAR, HttpContext.Current.Request[TOKEN_RESTRICTIONPAGEBAR], RESOURCE_PATH_OPERATING, KEY_RESTRICTION_PAGORBAR);
            serializerHashTable.Add(TOKEN_RESTRICTIONPAGEBAR, restrictionSelectCountComboBox);
            // The "enabled" entry is a plain string and has the same name as the request field
            // that EnabledRule reads.
            serializerHashTable.Add("enabled", GetPlacementRestriction(subGroup));
        }

        /// <summary>
        /// Get Placement Restriction
        /// </summary>
        /// <param name="subGroup"></param>
        /// <returns></returns>
        private static string GetPlacementRestriction(ServerGroup subGroup)
        {
            string strPlacementRestriction = "Disabled";
            // A group whose extended parameters are null or have no "PlacementRestriction" entry
            // is reported as "Disabled".
            if (subGroup.ExtendedParameters != null && subGroup.ExtendedParameters.ContainsKey("PlacementRestriction"))
            {
                // The stored string is passed on unchanged, so the entry holds whatever the group
                // keeps under that key.
                strPlacementRestriction = subGroup.ExtendedParameters["PlacementRestriction"];
            }

            return strPlacementRestriction;
        }

        /// <summary>
        /// Add Restriction Hash Table
        /// </summary>
        /// <param name="serializerHashTable"></param>
        public static void AddVMGroupHashTable(Hashtable serializerHashTable, ServerGroup subGroup, string type)
        {
            // For VM groups, GetRestrictionGroupTableView uses an empty scope, so the
            // ParentGroupId passed here does not change which rows appear.
            int pageSize = TALTANORUtility.GetCurrentPageSize(null, RESOURCE_PATH_OPERATING, KEY_GENERALMODELSETTING_VM_GROUPPAGORBAR);
            TALTANORTableView vmGroupTableView = GetRestrictionGroupTableView(subGroup.Identifier, subGroup, subGroup.ParentGroupId, RestrictionGroupType.VM, pageSize, type);
            serializerHashTable.Add(TOKEN_VMGROUPLIST, vmGroupTableView);
            TALTANORMenu vmGroupSelectCountComboBox = TALTANORUtility.CreatePageSizeSelectComboBox(TOKEN_VMGROUPPAGEBAR, HttpContext.Current.Request[TOKEN_VMGROUPPAGEBAR], RESOURCE_PATH_OPERATING, KEY_GENERALMODELSETTING_VM_GROUPPAGORBAR);
            serializerHashTable.Add(TOKEN_VMGROUPPAGEBAR, vmGroupSelectCountComboBox);
        }
        /// <summary>
        /// Restriction Group Table
        /// </summary>
        /// <param name="modelId"></param>
        /// <param name="subGroup"></param>
        /// <returns></returns>
        private static TALTANORTableView GetRestrictionGroupTableView(Guid modelId, ServerGroup subGroup, Guid serverGroupId, RestrictionGroupType restrictionGroupType, int pageSize, string type)
        {
            // Chooses model class, column count, scope and session key by type: VM lists every VM
            // restriction group in five columns, VMS lists those scoped to serverGroupId in two
            // columns, and any other type returns null.
            IRestrictionManager restrictionManager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;

            if (restrictionGroupType == RestrictionGroupType.VM)
            {
                RestrictionGroup[] detailList = restrictionManager.EnumerateRestrictionGroup(Guid.Empty, restrictionGroupType);
                VMGroupTableModel model = new VMGroupTableModel(NUM_VM_GROUP_TABLE_COL, subGroup, type);
                model.SetObjects(detailList, GetRestrictionGroupRowId(detailList));
                TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(model, pageSize);
                // Column 0 holds the restriction group name, so rows come out ordered by name.
                tableView.tableModel.Sort(0, true);
                TALTANORUtility.SaveDetailTableView(tableView, SESSIONKEY_VMGROUP_TABLE);
                return tableView;
            }
            else if (restrictionGroupType == RestrictionGroupType.VMS)
            {
                RestrictionGroup[] detailList = restrictionManager.EnumerateRestrictionGroup(serverGroupId, restrictionGroupType);
                VMSGroupTableModel model = new VMSGroupTableModel(NUM_VMS_GROUP_TABLE_COL, subGroup, type);
                model.SetObjects(detailList, GetRestrictionGroupRowId(detailList));
                TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(model, pageSize);
                tableView.tableModel.Sort(0, true);
                TALTANORUtility.SaveDetailTableView(tableView, SESSIONKEY_VMSGROUP_TABLE);
                return tableView;
            }
            else
            {
                return null;
            }
        }


        public static void AddVMSGroupHashTable(Hashtable serializerHashTable, ServerGroup subGroup, string type)
        {
            int pageSize = TALTANORUtility.GetCurrentPageSize(null, RESOURCE_PATH_OPERATING, KEY_GENERALMODELSETTING_VMS_GROUPPAGORBAR);
            // The subgroup's own id is the VMS scope here, whereas AddVMGroupHashTable passes the
            // parent id, which the VM listing does not use.
            TALTANORTableView vmsGroupTableView = GetRestrictionGroupTableView(subGroup.Identifier, subGroup, subGroup.Identifier, RestrictionGroupType.VMS, pageSize, type);
            TALTANORUtility.SaveDetailTableView(vmsGroupTableView, SESSIONKEY_VMSGROUP_TABLE);
            serializerHashTable.Add(TOKEN_VMSGROUPLIST, vmsGroupTableView);
            TALTANORMenu vmsGroupSelectCountComboBox = TALTANORUtility.CreatePageSizeSelectComboBox(TOKEN_VMSGROUPPAGEBAR, HttpContext.Current.Request[TOKEN_VMSGROUPPAGEBAR], RESOURCE_PATH_OPERATING, KEY_GENERALMODELSETTING_VMS_GROUPPAGORBAR);
            serializerHashTable.Add(TOKEN_VMSGROUPPAGEBAR, vmsGroupSelectCountComboBox);
        }
        // <summary>
        /// Restriction Rule Table
        /// </summary>
        public class RestrictionTableModel : TALTANORTableModel
        {
            /// <summary>
            /// ConvertToCell maps column 0 to the rule's source, 1 to its target, 2 to the type
            /// short name, 3 to priority, 4 to flag names and 5 to the edit icon.
            /// </summary>
            private const int REAL_TABLE_COL_CHECKBOX = 0;
            private const int REAL_TABLE_COL_RELATIVE_VM = 1;
            private const int REAL_TABLE_COL_SETTING = 2;
            private const int REAL_TABLE_COL_PRIORITY = 3;
            private const int REAL_TABLE_COL_OBLIGATORY = 4;
            private const int REAL_TABLE_COL_COGWHEEL = 5;

            /// <summary>
            /// Both fields go into every cell's link script: groupIdentifier fills the 'id'
            /// parameter and type the 'type' parameter.
            /// </summary>
            private string groupIdentifier;
            private string type;


            public RestrictionTableModel(int columnCount, string groupid, string type)
                : base(columnCount)
            {
                this.groupIdentifier = groupid;
                this.type = type;


            }

            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {

                // An object that is not a PlacementRestrictionDetail, or a column outside 0 to 5,
                // yields this empty default cell.
                TALTANORTableCell cell = new TALTANORTableCell();
                PlacementRestrictionDetail restrictionDetail = obj as PlacementRestrictionDetail;
                if (restrictionDetail != null)
                {
                    switch (column)
                    {
                        case REAL_TABLE_COL_CHECKBOX:
                            cell = RestrictionGroupUtility.GetCellVM(restrictionDetail, this.groupIdentifier, this.type);
                            break;
                        case REAL_TABLE_COL_RELATIVE_VM:
                            cell = RestrictionGroupUtility.GetCellVMS(restrictionDetail, this.groupIdentifier, this.type);
                            break;
                        case REAL_TABLE_COL_SETTING:
                            cell.text = RestrictionGroupUtility.GetTypeName(restrictionDetail.Type);
                            cell.type = "text";
                            // Text columns sort on the same short text they show, such as "EQ" or
                            // "force weak".
                            cell.SetSortValue(cell.text);
                            break;
                        case REAL_TABLE_COL_PRIORITY:
                            cell = TALTANORTableCell.CreateNumberCell(restrictionDetail.Priority.ToString());
                            cell.SetSortValue(cell.text);
                            break;
                        case REAL_TABLE_COL_OBLIGATORY:
                            cell.text = RestrictionGroupUtility.GetFlagName(restrictionDetail.Flag);
                            cell.type = "text";
                            cell.SetSortValue(cell.text);
                            break;
                        case REAL_TABLE_COL_COGWHEEL:
                            // The edit cell gets the rule's model (GroupId) and the rule's own id
                            // in "N" form, so the edit dialog can load that rule.
                            cell = RestrictionGroupUtility.PropertySetting(restrictionDetail.Type, this.groupIdentifier, restrictionDetail.GroupId.ToString("N"), restrictionDetail.Identifier.ToString("N"), this.type);

                            break;
                    }
                }
                return cell;
            }
        }
        /// <summary>
        /// Get Cell VM 
        /// </summary>
        /// <param name="restrictionDetail"></param>
        /// <param name="groupIdentifier"></param>
        /// <returns></returns>
        private static TALTANORTableCell GetCellVM(PlacementRestrictionDetail restrictionDetail, string groupIdentifier, string type)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            // Bit test on the flags: with SourceIsGroup the source is a restriction group, shown
            // as a category image plus a link opening the VM group editor; otherwise it is one
            // host shown as image and text. Either way the cell text and sort value are the source
            // name.
            if ((restrictionDetail.Flag & RestrictionFlag.SourceIsGroup) == RestrictionFlag.SourceIsGroup)
            {
                cell.type = "container";
                TALTANORTableCell cellIMG = new TALTANORTableCell();
                cellIMG.src = AppResources.Images.Img_Category;
                cellIMG.alt = restrictionDetail.SourceHostName;
                cellIMG.isTextOnRight = "true";
                cellIMG.type = "image";
                TALTANORTableCell cellA = new TALTANORTableCell();
                cellA.type = "link";
                cellA.text = restrictionDetail.SourceHostName;
                // Ids are concatenated as Guids, while the group name and type are passed through
                // JavaScriptStringEncode because they can hold quotes.
                cellA.href = "javascript:openSettingView('Operating/AddVMGroup.aspx','Operating/Action/AddVMGroupAction.aspx',{parameters:{'id':'" + groupIdentifier + "','modelid':'" + restrictionDetail.GroupId + "', 'restrictiongroupid':'" + restrictionDetail.SourceId.ToString("N") + "'},actionParameters:{'action':'edit','id':'" + groupIdentifier + "','modelid':'" + restrictionDetail.GroupId + "' , 'groupname':'" + HttpUtility.JavaScriptStringEncode(restrictionDetail.SourceHostName) + "', 'restrictiongroupid':'" + restrictionDetail.SourceId.ToString("N") + "', 'type':'" + HttpUtility.JavaScriptStringEncode(type) + "'}})";
                cell.cells = new TALTANORTableCell[] { cellIMG, cellA };
                cell.text = restrictionDetail.SourceHostName;
                cell.SetSortValue(cell.text);
                return cell;

            }
            else
            {
                cell = TALTANORTableCell.CreateImageTextCell(restrictionDetail.SourceHostName, AppResources.Images.Img_Host_Define, restrictionDetail.SourceHostName);
                cell.text = restrictionDetail.SourceHostName;
                cell.SetSortValue(cell.text);
                return cell;
            }
        }
        /// <summary>
        /// Get Cell VMS 
        /// </summary>
        /// <param name="restrictionDetail"></param>
        /// <param name="groupIdentifier"></param>
        /// <returns></returns>
        private static TALTANORTableCell GetCellVMS(PlacementRestrictionDetail restrictionDetail, string groupIdentifier, string type)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            // Only pinned rules have a target to show; every other type gets a cell with empty
            // text and no sort value. A pinned rule to a group links to the VMS group editor, and
            // one to a host shows image and text.
            if (restrictionDetail.Type == RestrictionType.Pinned)
            {
                if ((restrictionDetail.Flag & RestrictionFlag.TargetIsGroup) == RestrictionFlag.TargetIsGroup)
                {
                    cell.type = "container";
                    TALTANORTableCell cellIMG = new TALTANORTableCell();
                    cellIMG.src = AppResources.Images.Img_Category;
                    cellIMG.alt = restrictionDetail.TargetHostName;
                    cellIMG.isTextOnRight = "true";
                    cellIMG.type = "image";
                    TALTANORTableCell cellA = new TALTANORTableCell();
                    cellA.type = "link";
                    cellA.text = restrictionDetail.TargetHostName;
                    cellA.href = "javascript:openSettingView('Operating/AddVMSGroup.aspx','Operating/Action/AddVMSGroupAction.aspx',{parameters:{'id':'" + groupIdentifier + "','modelid':'" + restrictionDetail.GroupId + "', 'restrictiongroupid':'" + restrictionDetail.TargetId.ToString("N") + "'},actionParameters:{'action':'edit','id':'" + groupIdentifier + "','modelid':'" + restrictionDetail.GroupId + "' , 'groupname':'" + HttpUtility.JavaScriptStringEncode(restrictionDetail.TargetHostName) + "', 'restrictiongroupid':'" + restrictionDetail.TargetId.ToString("N") + "', 'type':'" + HttpUtility.JavaScriptStringEncode(type) + "'}})";
                    cell.cells = new TALTANORTableCell[] { cellIMG, cellA };
                    cell.text = restrictionDetail.TargetHostName;
                    cell.SetSortValue(cell.text);
                    return cell;
                }
                else
                {
                    cell = TALTANORTableCell.CreateImageTextCell(restrictionDetail.TargetHostName, AppResources.Images.Img_Host_Define, restrictionDetail.TargetHostName);
                    cell.text = restrictionDetail.TargetHostName;
                    cell.SetSortValue(cell.text);
                    return cell;
                }

            }
            else
            {
                cell.text = "";
                return cell;
            }
        }

        // <summary>
        /// Get Type Name
        /// </summary>
        /// <param name="restrictionType">Type</param>
        private static string GetTypeName(RestrictionType restrictionType)
        {
            // Maps through the enum name: Equal gives "EQ", NotEqual "NE", Pinned "Pin", and any
            // other value its own name, so Refused shows "Refused".
            string strType = restrictionType.ToString();
            switch (strType)
            {
                case "Equal":
                    return "EQ";
                case "NotEqual":
                    return "NE";
                case "Pinned":
                    return "Pin";
                default:
                    return strType;
            }
        }

        // <summary>
        /// Get Flag Name
        /// </summary>
        /// <param name="restrictionFlag">Flag</param>
        private static string GetFlagName(RestrictionFlag restrictionFlag)
        {

            // Tests the Force and Weak bits independently: both set gives "force weak", one gives
            // its word, neither gives an empty string; other bits such as SourceIsGroup are
            // ignored.
            List<string> flagNameList = new List<string>();
            if ((restrictionFlag & RestrictionFlag.Force) == RestrictionFlag.Force)
            {
                flagNameList.Add("force");
            }
            if ((restrictionFlag & RestrictionFlag.Weak) == RestrictionFlag.Weak)
            {
                flagNameList.Add("weak");
            }
            return String.Join(" ", flagNameList);

        }
        /// <summary>
        /// Rules Setting
        /// </summary>
        /// <param name="restrictionType"></param>
        /// <param name="groupIdentifier"></param>
        /// <param name="GroupId"></param>
        /// <param name="Identifier"></param>
        /// <returns></returns>
        private static TALTANORTableCell PropertySetting(RestrictionType restrictionType, string groupIdentifier, string GroupId, string Identifier, string type)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            // Only pinned rules get a clickable edit icon; Equal, Refused and every other type get
            // the same cannot-edit image, so the explicit cases give the same result as default.
            switch (restrictionType)
            {
                case RestrictionType.Pinned:
                    cell.type = "image";
                    cell.isTextOnRight = "true";
                    cell.src = AppResources.Images.Img_Property;
                    cell.alt = AppResources.Messages.Button_Edit;
                    // Opens AddRestriction with the parent group id, model id and rule id, all "N"
                    // strings built by the caller; only type is encoded.
                    cell.onclick = "javascript:openSettingView('Operating/AddRestriction.aspx','Operating/Action/AddRestrictionAction.aspx',{parameters:{'id':'" + groupIdentifier + "','modelid':'" + GroupId + "','restrictionid':'" + Identifier + "'},actionParameters:{'action':'edit','restrictionid':'" + Identifier + "','id':'" + groupIdentifier + "','modelid':'" + GroupId + "','type':'" + HttpUtility.JavaScriptStringEncode(type) + "'}})";
                    return cell;
                case RestrictionType.Equal:
                    cell = TALTANORTableCell.CreateImageCell(AppResources.Images.Img_Edit_Error, AppResources.Messages.Text_Button_CannotEdit);
                    return cell;
                case RestrictionType.Refused:
                    cell = TALTANORTableCell.CreateImageCell(AppResources.Images.Img_Edit_Error, AppResources.Messages.Text_Button_CannotEdit);
                    return cell;
                default:
                    cell = TALTANORTableCell.CreateImageCell(AppResources.Images.Img_Edit_Error, AppResources.Messages.Text_Button_CannotEdit);
                    return cell;
            }
        }

        #endregion

        #region Operating/GeneralModelSetting/GeneralModelSettingRestrictionVMPBA.aspx

        // <summary>
        /// VM Relation Table
        public class VMGroupTableModel : TALTANORTableModel
        {
            /// <summary>
            /// Columns: 0 the group name, 1 to 3 markers for an Equal, NotEqual or Hold relation
            /// with the model, 4 the edit icon.
            /// </summary>
            private const int REAL_TABLE_COL_CHECKBOX = 0;
            private const int REAL_TABLE_COL_EQ = 1;
            private const int REAL_TABLE_COL_NE = 2;
            private const int REAL_TABLE_COL_PINNED = 3;
            private const int REAL_TABLE_COL_COGWHEEL = 4;

            /// <summary>
            /// Protected so VMSGroupTableModel's link script can reuse the ids; the three sets are
            /// filled once in the constructor, so the markers show the state when the model was
            /// built.
            /// </summary>
            protected string groupIdentifier;
            protected string modelIdentifier;
            protected ICollection<Guid> eqIds;
            protected ICollection<Guid> neIds;
            protected ICollection<Guid> holdIds;
            private string type;
            public VMGroupTableModel(int columnCount, ServerGroup subGroup, string type)
                : base(columnCount)
            {
                // groupIdentifier is the parent server group and modelIdentifier the subgroup
                // itself, matching the 'id' and 'modelid' parameters of the edit link.
                groupIdentifier = subGroup.ParentGroupId.ToString("N");
                modelIdentifier = subGroup.Identifier.ToString("N");
                // This also runs for VMSGroupTableModel, whose constructor chains here.
                InitVMRelationIds(subGroup.Identifier);
                this.type = type;
            }

            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell = new TALTANORTableCell();
                RestrictionGroup restrictionGroup = obj as RestrictionGroup;
                IRestrictionManager restrictionManager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
                if (restrictionGroup != null)
                {
                    switch (column)
                    {
                        case REAL_TABLE_COL_CHECKBOX:
                            cell = TALTANORTableCell.CreateImageTextCell(restrictionGroup.Name, AppResources.Images.Img_Category, restrictionGroup.Name);
                            cell.SetSortValue(cell.text);
                            break;
                        case REAL_TABLE_COL_EQ:
                            cell = TALTANORTableCell.CreateImageCell(GetSettingState(eqIds, restrictionGroup.Identifier), string.Empty);
                            cell.text = "";
                            // Sorting on the image path puts marked rows apart from unmarked ones,
                            // whose src is empty.
                            cell.SetSortValue(cell.src);
                            break;
                        case REAL_TABLE_COL_NE:
                            cell = TALTANORTableCell.CreateImageCell(GetSettingState(neIds, restrictionGroup.Identifier), string.Empty);
                            cell.text = "";
                            cell.SetSortValue(cell.src);
                            break;
                        case REAL_TABLE_COL_PINNED:
                            cell = TALTANORTableCell.CreateImageCell(GetSettingState(holdIds, restrictionGroup.Identifier), string.Empty);
                            cell.text = "";
                            cell.SetSortValue(cell.src);
                            break;
                        case REAL_TABLE_COL_COGWHEEL:
                            cell.type = "image";
                            cell.src = AppResources.Images.Img_Property;
                            cell.alt = AppResources.Messages.Text_Property;
                            cell.isTextOnRight = "true";
                            cell.onclick = "javascript:openSettingView('Operating/AddVMGroup.aspx','Operating/Action/AddVMGroupAction.aspx',{parameters:{'id':'" + groupIdentifier + "','modelid':'" + modelIdentifier + "', 'restrictiongroupid':'" + restrictionGroup.Identifier.ToString("N") + "'},actionParameters:{'action':'edit','id':'" + groupIdentifier + "','modelid':'" + modelIdentifier + "' , 'groupname':'" + HttpUtility.JavaScriptStringEncode(restrictionGroup.Name) + "' , 'restrictiongroupid':'" + restrictionGroup.Identifier.ToString("N") + "', 'type':'" + HttpUtility.JavaScriptStringEncode(type) + "'}})";
                            break;
                    }
                }
                return cell;
            }

            /// <summary>
            /// VM Relation 
            /// </summary>
            /// <param name="modelId"></param>
            private void InitVMRelationIds(Guid modelId)
            {
                // The sets start empty, so when no VM restriction groups exist the early return
                // leaves every marker column blank.
                eqIds = new HashSet<Guid>();
                neIds = new HashSet<Guid>();
                holdIds = new HashSet<Guid>();
                IRestrictionManager restrictionManager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
                RestrictionGroup[] restrictionVMGroups = restrictionManager.EnumerateRestrictionGroup(Guid.Empty, RestrictionGroupType.VM);
                if (restrictionVMGroups.Length < 1)
                {
                    return;
                }
                Dictionary<Guid, RestrictionType> idTypeDic;
                // The manager returns, per restriction group id, the relation type it has with the
                // model; types other than Equal, NotEqual and Hold are not recorded. Example: {g1:
                // Equal, g2: Hold} marks g1 in column 1 and g2 in column 3.
                idTypeDic = restrictionManager.SelectRestrictionGroupWithVMRelation(modelId, restrictionVMGroups);
                foreach (Guid id in idTypeDic.Keys)
                {
                    switch (idTypeDic[id])
                    {
                        case RestrictionType.Equal:
                            eqIds.Add(id);
                            break;
                        case RestrictionType.NotEqual:
                            neIds.Add(id);
                            break;
                        case RestrictionType.Hold:
                            holdIds.Add(id);
                            break;
                    }

                }

            }
            /// <summary>
            /// GetSetting State
            /// </summary>
            /// <param name="idSet">Identifier</param>
            /// <param name="restrictionId">restrictionId</param>
            private string GetSettingState(ICollection<Guid> idSet, Guid restrictionId)
            {
                // Returns the current-snapshot image path for a member id and an empty string
                // otherwise, including for a null set; the result becomes the cell's image.
                if (idSet == null)
                {
                    return string.Empty;
                }
                if (!idSet.Contains(restrictionId))
                {
                    return string.Empty;
                }
                return AppResources.Images.Img_Snapshot_Current;
            }
        }


        #endregion

        public class VMSGroupTableModel : VMGroupTableModel
        {
            /// <summary>
            /// Two columns only: the restriction group name and the edit icon.
            /// </summary>
            private const int TABLE_COL_CHECKBOX = 0;
            private const int TABLE_COL_COGWHEEL = 1;

            /// <summary>
            /// A separate copy of type, since the base class keeps its own field private.
            /// </summary>
            private string type;
            public VMSGroupTableModel(int columnCount, ServerGroup subGroup, string type)
                : base(columnCount, subGroup, type)
            {
                this.type = type;
            }
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell = new TALTANORTableCell();
                RestrictionGroup restrictionGroup = obj as RestrictionGroup;
                IRestrictionManager restrictionManager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
                if (restrictionGroup != null)
                {
                    switch (column)
                    {
                        case TABLE_COL_CHECKBOX:
                            cell = TALTANORTableCell.CreateImageTextCell(restrictionGroup.Name, AppResources.Images.Img_Category, restrictionGroup.Name);
                            cell.SetSortValue(cell.text);
                            break;
                        case TABLE_COL_COGWHEEL:
                            cell.type = "image";
                            cell.src = AppResources.Images.Img_Property;
                            cell.alt = AppResources.Messages.Text_Property;
                            cell.isTextOnRight = "true";
                            // Same link shape as the VM model, but it opens the VMS group editor
                            // pages.
                            cell.onclick = "javascript:openSettingView('Operating/AddVMSGroup.aspx','Operating/Action/AddVMSGroupAction.aspx',{parameters:{'id':'" + groupIdentifier + "','modelid':'" + modelIdentifier + "', 'restrictiongroupid':'" + restrictionGroup.Identifier.ToString("N") + "'},actionParameters:{'action':'edit','id':'" + groupIdentifier + "','modelid':'" + modelIdentifier + "' , 'groupname':'" + HttpUtility.JavaScriptStringEncode(restrictionGroup.Name) + "', 'restrictiongroupid':'" + restrictionGroup.Identifier.ToString("N") + "', 'type':'" + HttpUtility.JavaScriptStringEncode(type) + "'}})";
                            break;
                    }
                }
                return cell;
            }
        }
        /// <summary>
        /// Delete Data
        /// </summary>
        public static void DeleteRestriction()
        {
            // Ids come from the posted "selected" field and go to the manager in one call; nothing
            // is done when StringToGuidArray returns null.
            Guid[] toBeDeletedRestrictionGroup = GetRestrictionDeleteIds();
            if (toBeDeletedRestrictionGroup != null)
            {
                IRestrictionManager restrictionmanager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
                restrictionmanager.DeletePlacementRestriction(toBeDeletedRestrictionGroup);
            }
        }

        /// <summary>
        /// Delete Data
        /// </summary>
        public static void DeleteRestrictionGroupList()
        {
            Guid[] toBeDeletedRestrictionGroupList = GetRestrictionDeleteIds();
            if (toBeDeletedRestrictionGroupList != null)
            {
                IRestrictionManager restrictionmanager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
                // Restriction groups are deleted one call per id; if a call throws, the ids after
                // it are not deleted.
                foreach (Guid toBeDeletedRestrictionGroup in toBeDeletedRestrictionGroupList)
                {
                    restrictionmanager.DeleteRestrictionGroup(toBeDeletedRestrictionGroup);
                }
            }
        }
        /// <summary>
        /// Delete Data Ids
        /// </summary>
        /// <returns></returns>
        public static Guid[] GetRestrictionDeleteIds()
        {
            // Reads the posted "selected" field of the current request, so it works only inside an
            // HTTP request.
            return TALTANORUtility.StringToGuidArray(HttpContext.Current.Request["selected"]);
        }
        //Enabled Rule
        public static void EnabledRule(Guid modelId)
        {
            // The posted "enabled" value picks the manager call: "Disabled" calls SetEnableRule
            // and "Enabled" calls SetDisableRule for modelId; a missing field or any other value
            // changes nothing.
            string radioEnabled = null;
            radioEnabled = HttpContext.Current.Request["enabled"];
            if (radioEnabled != null)
            {
                IRestrictionManager restrictionManager = null;
                restrictionManager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
                switch (radioEnabled)
                {
                    case "Disabled":
                        restrictionManager.SetEnableRule(modelId);
                        break;
                    case "Enabled":
                        restrictionManager.SetDisableRule(modelId);
                        break;
                }
            }
        }


        /// <summary>
        /// Update Restriction Table
        /// </summary>
        /// <param name="modelIdentifier">Client Page model Identifier</param>
        public static void UpdateRestrictionTable(string modelIdentifier, ServerGroup subGroup, Hashtable toSerializer, string type)
        {
            // Acts only when modelIdentifier parses to a non-empty Guid; the passed subGroup is
            // replaced by a fresh query, and all three tables are added under their distinct
            // tokens.
            if (!string.IsNullOrEmpty(modelIdentifier))
            {

                if (!TALTANORUtility.StringToGuid(modelIdentifier).Equals(Guid.Empty))
                {
                    IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                    subGroup = groupManager.QueryGroupById(TALTANORUtility.StringToGuid(modelIdentifier));
                    AddRestrictionHashTable(toSerializer, subGroup, type);
                    AddVMGroupHashTable(toSerializer, subGroup, type);
                    AddVMSGroupHashTable(toSerializer, subGroup, type);
                }
            }
        }
        //update Optimization Setting
        public static void updateOptimizationSetting(ServerGroup subGroup)
        {
            ServerGroup group = subGroup;
            if (group.ExtendedParameters == null)
            {
                group.ExtendedParameters.Clear();
            }

            // Each form field is copied into the group's extended parameters under a fixed key;
            // setExtendedParameters skips null values, so a field missing from the post leaves the
            // stored entry as it was.
            setExtendedParameters(group.ExtendedParameters, "LowLoadBound", HttpContext.Current.Request["lowloadbound"]);
            setExtendedParameters(group.ExtendedParameters, "DesiredLoadLB", HttpContext.Current.Request["desiredloadlb"]);
            setExtendedParameters(group.ExtendedParameters, "DesiredLoadUB", HttpContext.Current.Request["desiredloadub"]);
            setExtendedParameters(group.ExtendedParameters, "HighLoadBound", HttpContext.Current.Request["highloadbound"]);

            setExtendedParameters(group.ExtendedParameters, "BalanceLevel", HttpContext.Current.Request["operDistributeLevel"]);
            // OptimizedStartup is always written: a checkbox posting "on" gives "Enabled", and
            // anything else, including no field at all, gives "Disabled".
            setExtendedParameters(group.ExtendedParameters, "OptimizedStartup", HttpContext.Current.Request["optimizedStartuplable"] == "on" ? "Enabled" : "Disabled");

            // Only the exact string "true" turns optimization on and also stores the reserve
            // count; otherwise the flag is set to "False" and any stored NumReserveMachines entry
            // is kept.
            if (HttpContext.Current.Request["optimizationAvailable"] == "true")
            {
                setExtendedParameters(group.ExtendedParameters, "VMOptimizationIsAvailable", bool.TrueString);
                setExtendedParameters(group.ExtendedParameters, "NumReserveMachines", HttpContext.Current.Request["machinenuber"]);
            }
            else
            {
                setExtendedParameters(group.ExtendedParameters, "VMOptimizationIsAvailable", bool.FalseString);
            }

            IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            // The whole updated dictionary is handed to SetOptimizedPlacement together with the
            // group's id.
            groupManager.SetOptimizedPlacement(group.Identifier, group.ExtendedParameters);
        }

        public static void setExtendedParameters(Dictionary<string, string> dic,string key,string value)
        {
            // Insert or replace: a null key or value is ignored, an existing key is overwritten
            // and a new key is added. Example: with {"A":"1"}, ("A","2") gives {"A":"2"} and ("B",
            // null) changes nothing.
            if (value != null && key != null)
            {
                if (dic.ContainsKey(key))
                {
                    dic[key] = value;
                }
                else
                {
                    dic.Add(key, value);
                }
            }

        }
    }
}
