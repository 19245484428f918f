/*
 * Serves JSON to the page that builds a restricted server group. The "action" request value picks
 * a handler, and each handler fills one shared Hashtable. Page_Load then serializes that table in
 * every case. "show" and "edit" build a node path and a selectable privilege tree, and "edit" also
 * draws the hosts already in the restriction group. "updatetree" and "selectinit" rebuild trees
 * from the items checked in the request. "addVMSGroup" saves the group and returns the still-empty
 * table, as unknown actions also do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Web;
using log4net;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;

public partial class Operating_Action_AddVMSGroupAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Operating_Action_AddVMSGroupAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        // Every handler adds its keys with Hashtable.Add, which throws on a duplicate key. So
        // "edit", which runs InitVMGroup ("nodepath", "type", "tree") and then EditGroupTree
        // ("groupname", "vmsgrouptree" or "selecterror", "edit"), relies on those key sets staying
        // apart.
        Hashtable serializerData = new Hashtable();
        switch (Request["action"])
        {
            case "show":
                InitVMGroup(serializerData);
                break;
            case "edit":
                InitVMGroup(serializerData);
                EditGroupTree(serializerData);
                break;
            case "updatetree":
                AddGroupTree(serializerData);
                break;
            case "selectinit":
                SelectInitTree(serializerData);
                break;
            case "addVMSGroup":
                AddVMSGroup();
                break;
            default:
                break;
        }
        // This runs after every branch, including default and "addVMSGroup", so those requests get
        // the serialization of an empty table.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// When the request has no groupname, the localized Text_AddVMSGroup message is used as the
    /// display name for the node path.
    /// </summary>
    private void InitVMGroup(Hashtable serializerData)
    {
        Guid groupid = TALTANORUtility.StringToGuid(Request["id"]);
        Guid modelid = TALTANORUtility.StringToGuid(Request["modelid"]);
        string text = Request["groupname"];
        if (text == null)
        {
            text = (string)GetGlobalResourceObject("Messages", "Text_AddVMSGroup");
        }
        // When the model id is Guid.Empty, no "nodepath" key is added at all, but "type" and
        // "tree" still are.
        if (modelid != Guid.Empty)
        {
            IGroupManager mgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            ServerGroup smg = mgr.QueryGroupById(modelid);

            string settingStr = RestrictionGroupUtility.ReturnModelSttingStr(modelid, Request["groupid"] );
            // For any type other than "group", the path holds the model group's name and its
            // setting string ahead of the group name. For "group" it holds only the group name.
            if ("group" != Request["type"])
            {
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], smg.Name, settingStr, text, "javascript:void(0);"));
            }
            else
            {
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], text, "javascript:void(0);"));
            }
        }

        serializerData.Add("type", Request["type"]);

        GenerateSelectTree(serializerData, groupid, modelid);
    }

    /// <summary>
    /// Builds the "tree" entry. When restrictiongroupid is present, the ids of that group's servers
    /// are passed to GetServerGroupTreeDict; otherwise null is passed in their place.
    /// </summary>
    private void GenerateSelectTree(Hashtable serializerData, Guid groupId, Guid modelId)
    {
        IRestrictionManager restrictionMgr
                    = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;

        List<string> serverIdList = new List<string>();
        Dictionary<Privilege, bool> serverGroupTreeDict = null;
        string id = Request["restrictiongroupid"];
        if (id != null)
        {
            Guid restrictionGroupId = TALTANORUtility.StringToGuid(id);
            ServerDefinition[] serverDefinitions = restrictionMgr.EnumerateServerDefinitionByRestrictionGroup(restrictionGroupId);
            foreach (ServerDefinition host in serverDefinitions)
            {
                // "N" formats the Guid as 32 hex digits with no hyphens.
                serverIdList.Add(host.Identifier.ToString("N"));
            }
            serverGroupTreeDict = RestrictionGroupUtility.GetServerGroupTreeDict(groupId, serverIdList.ToArray(), modelId);

        }
        else
        {
            serverGroupTreeDict = RestrictionGroupUtility.GetServerGroupTreeDict(groupId, null, modelId);
        }
        TALTANORPrivilegeTree serverGroupTree = RestrictionGroupUtility.InitPrivilegeTree(serverGroupTreeDict);
        serializerData.Add("tree", serverGroupTree);

    }

    private void SelectInitTree(Hashtable serializerData)
    {
        string notUpdateChildrenItem = Request["checkeditemidtemporally"];
        string serverGroupIdStr = Request["id"];
        string modelId = Request["modelid"];
        // Checked items are considered only when both the temporary checked list and the group id
        // are non-empty. Otherwise the tree is built with null checked ids.
        if (!string.IsNullOrEmpty(notUpdateChildrenItem) && !string.IsNullOrEmpty(serverGroupIdStr))
        {

            IRestrictionManager restrictionMgr
                        = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
            string[] checkedIdArray = RestrictionGroupUtility.checkedItemArray(notUpdateChildrenItem);

         
                // A checked list of one entry or fewer gets the plain tree without pre-checked items.
                if (checkedIdArray.Length > 1)
                {
                    UpdateServerGroupTree(serializerData, serverGroupIdStr, checkedIdArray, modelId);
                    // The return stops the fallback call below from running as well, which would
                    // add "tree" a second time and make Hashtable.Add throw.
                    return;
                }
                UpdateServerGroupTree(serializerData, serverGroupIdStr, null, modelId);
        }
        else
        {
        UpdateServerGroupTree(serializerData, serverGroupIdStr, null, modelId);
        }
    }

    /// <summary>
    /// Converts both string ids to Guids and adds the resulting privilege tree under "tree".
    /// </summary>
    private void UpdateServerGroupTree(Hashtable serializerData, string serverGroupIdStr, string[] checkedidArray, string modelId)
    {
        Dictionary<Privilege, bool> serverGroupTreeDict =
       RestrictionGroupUtility.GetServerGroupTreeDict(TALTANORUtility.StringToGuid(serverGroupIdStr), checkedidArray, TALTANORUtility.StringToGuid(modelId));
        TALTANORPrivilegeTree serverGroupTree
            = RestrictionGroupUtility.InitPrivilegeTree(serverGroupTreeDict);
        serializerData.Add("tree", serverGroupTree);
    }

    private void AddGroupTree(Hashtable serializerData)
    {

        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        Dictionary<string, string> vmtreedict = null;
        string checkedItem = Request["checkedItemtext"];
        string checkedItemId = Request["checkedItemid"];
        // Builds an id-to-text dictionary from the checkedItemtext and checkedItemid request
        // values. When GetTreeDict returns null, nothing is added, so the response carries no
        // tree.
        vmtreedict = RestrictionGroupUtility.GetTreeDict(checkedItem, checkedItemId);
        
        if (vmtreedict != null)
        {
            DrawSelectedTree(serializerData, vmtreedict, id);
        }
    }

    /// <summary>
    /// A null tree from GetRestrictionGroupTree is reported as a "selecterror" marker key in place
    /// of "vmsgrouptree".
    /// </summary>
    private void DrawSelectedTree(Hashtable serializerData, Dictionary<string, string> vmtreedict, Guid groupId)
    {
        TALTANORTree tree = RestrictionGroupUtility.GetRestrictionGroupTree(vmtreedict, groupId);
        
        if (tree == null)
        {
            serializerData.Add("selecterror", "selecterror");
            return;
        }
        serializerData.Add("vmsgrouptree", tree);
    }

    /// <summary>
    /// Echoes groupname back and draws the hosts currently in the restriction group. The "edit"
    /// marker is added whether or not any hosts were found.
    /// </summary>
    private void EditGroupTree(Hashtable serializerData)
    {
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        Dictionary<string, string> vmtreedict = new Dictionary<string, string>();
        string restrictiongroupid = Request["restrictiongroupid"];
        IRestrictionManager restrictionMgr
            = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
        string groupname = Request["groupname"];

        serializerData.Add("groupname", groupname);

        ServerDefinition[] hosts = restrictionMgr.EnumerateServerDefinitionByRestrictionGroup(TALTANORUtility.StringToGuid(restrictiongroupid));

        // An empty restriction group skips the tree, so the response has no "vmsgrouptree" or
        // "selecterror" key.
        if (hosts.Length > 0)
        {
            foreach (ServerDefinition id2 in hosts)
            {
                // Keys are host ids in "N" format and values are host names. Dictionary.Add throws
                // if the same identifier appears twice.
                vmtreedict.Add(id2.Identifier.ToString("N"), id2.HostName);
            }
            if (vmtreedict != null)
            {
                DrawSelectedTree(serializerData, vmtreedict, id);
            }
        }
        serializerData.Add("edit", "edit");
    }

    /// <summary>
    /// Parses treeItemid into Guids and asks for the server group id those hosts resolve to. That
    /// id is dropped from the list, and the remaining ids are saved as the restriction group's
    /// members.
    /// </summary>
    private void AddVMSGroup()
    {
        string newgroupname = Request["groupname"];
        string modelid = Request["modelid"];
        string restrictiongroupid = Request["restrictiongroupid"];
        Guid[] ids = null;
        List<Guid> otheridlist = new List<Guid>();

        ids = TALTANORUtility.StringToGuidArray(Request["treeItemid"]);
        Guid serverid = RestrictionGroupUtility.GetServerGroupIdByRestrictionGroupHostsId(ids);


        IGroupManager mgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // For example, ids [A, B, G] with G returned as the server group id leave [A, B] to save.
        foreach (Guid id in ids)
        {
            if ( id != serverid)
            {
                otheridlist.Add(id);
            }
        }
        // Nothing is saved unless both groupname and modelid were sent.
        if (newgroupname != null && modelid != null)
        {
            IRestrictionManager restrictionMgr
        = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
            restrictionMgr.SetRestrictionGroup(TALTANORUtility.StringToGuid(restrictiongroupid),
            TALTANORUtility.StringToGuid(modelid),
            newgroupname,
            otheridlist.ToArray());

        }

    }
}
