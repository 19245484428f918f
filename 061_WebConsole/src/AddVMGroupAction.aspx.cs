/*
 * Answers the page's client requests by reading the "action" parameter, letting one branch fill a
 * shared Hashtable, and writing that table back as JSON. The branches build the server tree, the
 * privilege tree of one server group with its chosen hosts ticked, and the tree of chosen hosts.
 * The "addVMGroup" branch saves a restriction group instead. DrawSelectedTree and
 * UpdateServerGroupTree are shared helpers that add their keys to the table passed in.
 * Hashtable.Add throws on a repeated key, so no two steps of one request may add the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using  ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Business;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using System.Collections;
using log4net;

public partial class Operating_Action_AddVMGroupAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Operating_Action_AddVMGroupAction).Name);

    /// <summary>
    /// 页面的Load事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the chosen branch fills this table, so a missing or unknown action sends back the
        // JSON of an empty table.
        Hashtable serializerData = new Hashtable();
        switch (Request["action"])
        {
            case "show":
                InitVMGroup(serializerData);

                break;
            case "edit":
                // InitVMGroup adds "nodepath", "tree" and "type", and EditGroupTree adds its own
                // keys after it; the two sets don't overlap, which the Hashtable.Add calls need.
                InitVMGroup(serializerData);
                EditGroupTree(serializerData);
                break;
            case "updatetree":
                AddGroupTree(serializerData);
                break;
            case "selectservergroup":
                AddServerGroupTree(serializerData);
                break;
            case "addVMGroup":
                // AddVMGroup adds nothing to the table, so this action is answered with an empty
                // JSON object.
                AddVMGroup();
                break;
            case "selectinit":
                SelectInitTree(serializerData);
                break;
            default:

                break;
        }
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Adds the breadcrumb only when "modelid" parses to a non-empty Guid, then always adds the
    /// full server tree and echoes the request type.
    /// </summary>
    private void InitVMGroup(Hashtable serializerData)
    {
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        Guid modelId = TALTANORUtility.StringToGuid(Request["modelid"]);
        string groupname = Request["groupname"];
        // Only an absent parameter gets the localized default name; an empty string is kept as
        // given.
        if (groupname == null)
        {
            groupname = (string)this.GetGlobalResourceObject("Messages", "Text_AddVMGroup");
        }
        //add
        if (modelId != Guid.Empty)
        {
            IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            ServerGroup modelGroup = groupManager.QueryGroupById(modelId);
            string modelGroupString = RestrictionGroupUtility.ReturnModelSttingStr(modelId, Request["groupid"]);
            //继承
            if ("group" != Request["type"])
            {
                // For any type other than "group", the path also carries the model group's name
                // and the string from ReturnModelSttingStr.
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], modelGroup.Name, modelGroupString, groupname, "javascript:void(0);"));
            }
            else
            {
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], groupname, "javascript:void(0);"));
            }
        }
        //显示server tree树
        TALTANORTree serverTree = RestrictionGroupUtility.GetChildOperatingTree();
        serializerData.Add("tree", serverTree);

        serializerData.Add("type", Request["type"]);
    }
    /// <summary>
    /// Turns the ticked item texts and ids into a dictionary for the selected tree, and finds their
    /// owning server group from the same ids parsed as Guids.
    /// </summary>
    private void AddGroupTree(Hashtable serializerData)
    {
        Dictionary<string, string> serverGroupTree = null;
        String itemText = Request["checkedItemtext"];
        String itemId = Request["checkedItemid"];
        Guid[] checkedItemIds = TALTANORUtility.StringToGuidArray(Request["checkedItemid"]);
        Guid servergroupID = RestrictionGroupUtility.GetServerGroupIdByRestrictionGroupHostsId(checkedItemIds);

        serverGroupTree = RestrictionGroupUtility.GetTreeDict(itemText, itemId);
        if (serverGroupTree != null)
        {
            DrawSelectedTree(serializerData, serverGroupTree, servergroupID);
        }
    }
    /// <summary>
    /// Keeps the earlier ticked hosts only when they belong to the requested server group.
    /// Otherwise it passes null, so that group's tree is drawn with nothing ticked.
    /// </summary>
    private void AddServerGroupTree(Hashtable serializerData)
    {

        string servergroupId = Request["servergroupid"];
        string checkeditemidTemporally = Request["checkeditemidtemporally"];
        IRestrictionManager restrictionManager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
        String[] selectedVmIds = RestrictionGroupUtility.checkedItemArray(checkeditemidTemporally);
        Guid selectedVMParentGroupId = RestrictionGroupUtility.GetServerGroupIdByRestrictionGroupHostsId(selectedVmIds);

        if (TALTANORUtility.StringToGuid(servergroupId) == selectedVMParentGroupId)
        {
            UpdateServerGroupTree(serializerData, servergroupId, selectedVmIds);
        }
        else
        {
            UpdateServerGroupTree(serializerData, servergroupId, null);
        }
    }
    /// <summary>
    /// With no earlier choice the plain server tree is returned. With more than one chosen id, the
    /// tree of their server group is rebuilt with them ticked. With exactly one id nothing is
    /// added, and the reply is empty.
    /// </summary>
    private void SelectInitTree(Hashtable serializerData)
    {
        string checkeditemidTemporally = Request["checkeditemidtemporally"];
        if (!string.IsNullOrEmpty(checkeditemidTemporally))
        {
            IRestrictionManager restrictionManager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
            String[] selectedVmIds = RestrictionGroupUtility.checkedItemArray(checkeditemidTemporally);
            if (selectedVmIds.Length > 1)
            {
                Guid selectedVMParentGroupId = RestrictionGroupUtility.GetServerGroupIdByRestrictionGroupHostsId(selectedVmIds);
                UpdateServerGroupTree(serializerData, selectedVMParentGroupId.ToString("N"), selectedVmIds);
            }
        }
        else
        {

            TALTANORTree serverTree = RestrictionGroupUtility.GetChildOperatingTree();
            serializerData.Add("tree", serverTree);
        }
    }
    /// <summary>
    /// Adds both "tree" and "servergrouptree", so a caller must not have added "tree" already in
    /// the same request.
    /// </summary>
    private void UpdateServerGroupTree(Hashtable serializerData, string serverGroupIdStr, String[] checkedidArray)
    {
        Dictionary<Privilege, bool> serverGroupTreeDict = RestrictionGroupUtility.GetServerGroupTreeDict(TALTANORUtility.StringToGuid(serverGroupIdStr), checkedidArray);

        TALTANORTree serverTree = RestrictionGroupUtility.GetChildOperatingTree();
        serializerData.Add("tree", serverTree);
        TALTANORPrivilegeTree privilegeTree = RestrictionGroupUtility.InitPrivilegeTree(serverGroupTreeDict);
        serializerData.Add("servergrouptree", privilegeTree);
    }
    /// <summary>
    /// Loads the hosts of an existing restriction group, ticks them in their server group's
    /// privilege tree, and draws them as the selected tree. A group with no hosts only gets
    /// "groupname" added.
    /// </summary>
    private void EditGroupTree(Hashtable serializerData)
    {
        string restriictionGroupIdStr = Request["restrictiongroupid"];
        if (restriictionGroupIdStr != null)
        {
            List<String> checkedidList = new List<string>();
            Dictionary<string, string> serverGroupTree = new Dictionary<string, string>();
            IRestrictionManager restrictionManager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
            ServerDefinition[] definitionArray = restrictionManager.EnumerateServerDefinitionByRestrictionGroup(TALTANORUtility.StringToGuid(restriictionGroupIdStr));

            string groupName = Request["groupname"];
            serializerData.Add("groupname", groupName);
            if (definitionArray.Length > 0)
            {
                foreach (ServerDefinition definition in definitionArray)
                {
                    checkedidList.Add(definition.Identifier.ToString("N"));
                    // Ids are formatted with "N" (32 hex digits, no hyphens) to match the ids used
                    // elsewhere, and Dictionary.Add throws if two definitions share an identifier.
                    serverGroupTree.Add(definition.Identifier.ToString("N"), definition.HostName);
                }

                Guid servergroupId = RestrictionGroupUtility.GetServerGroupIdByRestrictionGroupHostsId(checkedidList.ToArray());

                Dictionary<Privilege, bool> serverGroupTreeDict = RestrictionGroupUtility.GetServerGroupTreeDict(servergroupId, checkedidList.ToArray());
                TALTANORPrivilegeTree privilegeTree = RestrictionGroupUtility.InitPrivilegeTree(serverGroupTreeDict);
                serializerData.Add("servergrouptree", privilegeTree);
                serializerData.Add("restrictiongroupid", restriictionGroupIdStr);
                serializerData.Add("edit", "edit");
                if (serverGroupTree != null)
                {
                    DrawSelectedTree(serializerData, serverGroupTree, servergroupId);
                }
            }

        }
    }
    /// <summary>
    /// A null tree is reported under the "selecterror" key instead of "vmgrouptree", so the client
    /// can tell a failed selection from an empty one.
    /// </summary>
    private void DrawSelectedTree(Hashtable serializerData, Dictionary<string, string> vmtreedict, Guid groupId)
    {
        TALTANORTree vmGroupTree = RestrictionGroupUtility.GetRestrictionGroupTree(vmtreedict, groupId);
        if (vmGroupTree == null)
        {
            serializerData.Add("selecterror", "selecterror");
        }
        else
        {
            serializerData.Add("vmgrouptree", vmGroupTree);
        }
    }

    /// <summary>
    /// The posted tree ids may include the server group's own node. Any id equal to the group id
    /// derived from the full list is dropped, so only host ids remain. For example, ids G, H1, H2
    /// with derived group G leave H1 and H2.
    /// </summary>
    private void AddVMGroup()
    {
        string groupname = Request["groupname"];
        string restrictionGroupId = Request["restrictiongroupid"];
        Guid[] selectserverhostIds = null;
        List<Guid> vmhostIds = new List<Guid>();
        selectserverhostIds = TALTANORUtility.StringToGuidArray(Request["treeItemid"]);
        Guid servergroupId = RestrictionGroupUtility.GetServerGroupIdByRestrictionGroupHostsId(selectserverhostIds);
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        if (selectserverhostIds.Length > 0)
        {
            foreach (Guid groupId in selectserverhostIds)
            {
                if (groupId != servergroupId)
                {
                    vmhostIds.Add(groupId);
                }
            }

        }
        // Saving needs at least one host and an existing restriction group id. The group id is
        // derived again from the hosts alone before SetRestrictionGroup is called.
        if (vmhostIds.Count > 0 && restrictionGroupId != null)
        {
            Guid vmgroupId = RestrictionGroupUtility.GetServerGroupIdByRestrictionGroupHostsId(vmhostIds.ToArray());
            IRestrictionManager restrictionManager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
            restrictionManager.SetRestrictionGroup(TALTANORUtility.StringToGuid(restrictionGroupId), vmgroupId, groupname, vmhostIds.ToArray());
        }
    }
}
