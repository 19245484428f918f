/*
 * Answers the console's background requests for the placement-restriction editor. Page_Load reads
 * the "action" request value, runs the matching helper and writes one JSON object built from a
 * per-request Hashtable. The show, edit and select actions fill that table with operating trees, a
 * breadcrumb path and stored restriction details. "addrestrictiontolist" instead builds a
 * PlacementRestriction from request fields, masks its flag, checks the type against source and
 * target, and hands it to the restriction manager. Every helper gets its manager by passing the
 * interface name to TALTANORUtility.GetManagerByType.
 */
using System;
using System.Web;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using System.Collections;
using System.Web.Profile;
using WebConsole.Business;
using log4net;
using ZenvoNor;
using ZenvoNor.Model;

public partial class Operating_Action_AddRestrictionAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Restriction flag for using change.
    /// </summary>
    private RestrictionFlag restrictionFlagMask = RestrictionFlag.Force
        | RestrictionFlag.Weak
        | RestrictionFlag.TargetIsGroup
        | RestrictionFlag.SourceIsGroup;


    /// <summary>
    /// The <see cref="ILog">ILog</see> object.
    /// </summary>
    private static ILog logger = LogManager.GetLogger(typeof(Operating_Action_AddRestrictionAction).Name);

    /// <summary>
    /// Get "Profile" context value.
    /// </summary>
    protected new DefaultProfile Profile
    {
        get
        {
            // The cast throws InvalidCastException if the configured profile object is not a
            // DefaultProfile; the new modifier hides the base Profile so code in this page sees
            // the typed object.
            return (DefaultProfile)Context.Profile;
        }
    }

    /// <summary>
    /// Get "ApplicationInstance" context value.
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            // Same pattern as Profile: the cast fails with InvalidCastException unless the running
            // application object is the site's global_asax type.
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }
    /// <summary>
    /// Page load event process.
    /// </summary>
    /// <param name="sender">
    /// Event source.
    /// </param>
    /// <param name="e">
    /// Event parameter.
    /// </param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // One table per request, serialized once at the end; handlers must not add a key that an
        // earlier handler in the same action already added, because Hashtable.Add throws on
        // duplicate keys.
        Hashtable serializerData = new Hashtable();

        // A missing or unknown action falls to default, so the response is just the serialized
        // empty table.
        switch (Request["action"])
        {
            case "show":
                this.InitRestrictionTree(serializerData, "show");
                break;

            case "edit":
                // Edit reuses the show trees with the edit caption and then adds the stored
                // restriction; the two methods add disjoint keys, so the shared table never sees a
                // duplicate Add.
                this.InitRestrictionTree(serializerData, "edit");
                this.EditRestrictionDetail(serializerData);
                break;

            case "selectservergroup":
                this.AddServerGroupTree(serializerData);
                break;

            case "addrestrictiontolist":
                // Adds nothing to the table; when validation throws, the exception leaves
                // Page_Load before Response.Write runs.
                this.AddRestriction();
                break;

            case "vmselectinit":
                this.vmSelectInit(serializerData);
                break;

            case "vmgroupselectinit":
                this.vmGroupSelectInit(serializerData);
                break;

            case "vmsselectinit":
                this.vmsSelectInit(serializerData);
                break;

            case "vmsgroupselectinit":
                this.vmsGroupSelectInit(serializerData);
                break;

            default:
                break;
        }

        // Runs for every action, so even a save or an unknown action returns a JSON body.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Initial restriction tree.
    /// </summary>
    /// <param name="serializerData">
    /// Serializer hashtable.
    /// </param>
    /// <param name="state">
    /// State flag.
    /// </param>
    private void InitRestrictionTree(Hashtable serializerData, string state)
    {
        Guid vmId = TALTANORUtility.StringToGuid(Request["id"]);
        Guid modelId = TALTANORUtility.StringToGuid(Request["modelid"]);

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        // Gives the localized caption for "show" or "edit"; it is passed into the breadcrumb path.
        string viewState = this.GetViewState(state);

        // The breadcrumb and view state are added only when a model id was sent; otherwise the
        // client gets only the trees and the type.
        if (modelId != Guid.Empty)
        {
            ServerGroup group = groupManager.QueryGroupById(modelId);
            string modelName = RestrictionGroupUtility.ReturnModelSttingStr(modelId, Request["id"]);
            // For a group request the path is built from the id and caption alone; otherwise it
            // also carries the group name and the model setting text. The group is queried in both
            // cases but read only in the else branch.
            if ("group" == Request["type"])
            {
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], viewState, "javascript:void(0);"));
            }
            else
            {
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], group.Name, modelName, viewState, "javascript:void(0);"));
            }

            serializerData.Add("viewstate", state);
        }

        TALTANORTree tree = RestrictionGroupUtility.GetChildOperatingTree();
        serializerData.Add("tree", tree);

        // The VMS child tree and the VM group tree are rooted at the request id, while the VMS
        // group tree below uses the model id as its current item.
        TALTANORTree vmsTree = RestrictionGroupUtility.GetChildOperatingTree(vmId, null, RestrictionGroupType.VMS);
        serializerData.Add("vmstree", vmsTree);

        TALTANORTree vmGroupTree = RestrictionGroupUtility.GetRestrictionGroupOperatingTree(vmId, vmId, RestrictionGroupType.VM);
        serializerData.Add("vmgrouptree", vmGroupTree);

        TALTANORTree vmsGroupTree = RestrictionGroupUtility.GetRestrictionGroupOperatingTree(vmId, modelId, RestrictionGroupType.VMS);
        serializerData.Add("vmsgrouptree", vmsGroupTree);

        // Echoes the request type back whether or not the model branch ran.
        serializerData.Add("type", Request["type"]);
    }

    /// <summary>
    /// Get view state value.
    /// </summary>
    /// <param name="state">
    /// State flag.
    /// </param>
    /// <returns>
    /// View state value.
    /// </returns>
    private string GetViewState(string state)
    {
        // Stays null for any state other than "show" or "edit".
        string viewState = null;
        switch (state)
        {
            case "show":
                viewState = (string)GetGlobalResourceObject("Messages", "Text_AddRestriction");
                break;
            case "edit":
                viewState = (string)GetGlobalResourceObject("Messages", "Text_EditRestriction");
                break;
            default:
                break;
        }

        return viewState;
    }

    /// <summary>
    /// Edit restriction detail.
    /// </summary>
    /// <param name="serializerData">
    /// Serializer hashtable.
    /// </param>
    private void EditRestrictionDetail(Hashtable serializerData)
    {
        // The "modelid" value is stored in vmId and used as the group id of the detail lookup,
        // paired with the restriction id.
        Guid vmId = TALTANORUtility.StringToGuid(Request["modelid"]);
        Guid restrictionId = TALTANORUtility.StringToGuid(Request["restrictionid"]);

        IRestrictionManager restrictionManager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;
        PlacementRestrictionDetail restriction = restrictionManager.PlacementRestrictionDetailByGroupId(vmId, restrictionId);

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        serializerData.Add("restrictiondetail", restriction);

        // When SourceIsGroup is clear the source is a single server, so its definition is loaded
        // and the VM tree is rooted at that server's owner group.
        if ((restriction.Flag & RestrictionFlag.SourceIsGroup) != RestrictionFlag.SourceIsGroup)
        {
            TALTANORPrivilegeTree serverTree = RestrictionGroupUtility.GetChildOperatingTree(groupManager.QueryServerDefinitionById(restriction.SourceId).OwnerGroupId, null, RestrictionGroupType.VM);
            serializerData.Add("servergrouptree", serverTree);
        }
    }

    /// <summary>
    /// Add selected vm.
    /// </summary>
    /// <param name="serializerData">
    /// Serializer hashtable.
    /// </param>
    private void AddSelectedVM(Hashtable serializerData)
    {
        // Reads "selectedvmid"; an empty id gives a "selecterror" marker in place of the id and
        // name.
        Guid selectedVMId = TALTANORUtility.StringToGuid(Request["selectedvmid"]);

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        if (selectedVMId != Guid.Empty)
        {
            ServerDefinition vmDefinition = groupManager.QueryServerDefinitionById(selectedVMId);
            // The "N" format writes the Guid as 32 hex digits with no hyphens.
            serializerData.Add("vmid", vmDefinition.Identifier.ToString("N"));
            serializerData.Add("vmname", vmDefinition.HostName);
        }
        else
        {
            serializerData.Add("selecterror", "selecterror");
        }
    }

    /// <summary>
    /// Add server group tree.
    /// </summary>
    /// <param name="serializerData">
    /// Serializer hashtable.
    /// </param>
    private void AddServerGroupTree(Hashtable serializerData)
    {
        string serverGroupId = Request["servergroupid"];

        // Roots a VM-type child tree at the group named by "servergroupid".
        TALTANORPrivilegeTree serverTree = RestrictionGroupUtility.GetChildOperatingTree(TALTANORUtility.StringToGuid(serverGroupId), null, RestrictionGroupType.VM);
        serializerData.Add("servergrouptree", serverTree);
    }

    /// <summary>
    /// Add selected vms.
    /// </summary>
    /// <param name="serializerData">
    /// Serializer hashtable.
    /// </param>
    private void AddSelectedVMS(Hashtable serializerData)
    {
        // Reads the same "selectedvmid" field as AddSelectedVM and writes the same keys, so the
        // client sees identical "vmid"/"vmname" output.
        Guid selectedVMSId = TALTANORUtility.StringToGuid(Request["selectedvmid"]);

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        if (selectedVMSId != Guid.Empty)
        {
            ServerDefinition vmsDefinition = groupManager.QueryServerDefinitionById(selectedVMSId);
            serializerData.Add("vmid", vmsDefinition.Identifier.ToString("N"));
            serializerData.Add("vmname", vmsDefinition.HostName);
        }
        else
        {
            serializerData.Add("selecterror", "selecterror");
        }
    }

    /// <summary>
    /// add restriction
    /// </summary>
    private void AddRestriction()
    {
        IRestrictionManager restrictionManager = TALTANORUtility.GetManagerByType(typeof(IRestrictionManager).Name) as IRestrictionManager;

        PlacementRestriction restriction = new PlacementRestriction();

        // Without a "restrictionid" the identifier is Guid.Empty; otherwise the sent id is kept on
        // the restriction passed to SetPlacementRestriction.
        if (Request["restrictionid"] != null)
        {
            restriction.Identifier = TALTANORUtility.StringToGuid(Request["restrictionid"]);
        }
        else
        {
            restriction.Identifier = Guid.Empty;
        }

        restriction.GroupId = TALTANORUtility.StringToGuid(Request["modelid"]);
        // A missing model id ends the save quietly, with no exception and nothing stored.
        if (restriction.GroupId == Guid.Empty)
        {
            return;
        }

        restriction.SourceId = TALTANORUtility.StringToGuid(Request["vmmachineid"]);

        RestrictionType type;
        // The TryParse result is ignored; on failure type holds default(RestrictionType), the
        // enum's zero value, which then goes through the type checks below like any other value.
        Enum.TryParse<RestrictionType>(Request["type"], out type);
        restriction.Type = type;

        // int.Parse throws if "flag" is absent or not numeric; the mask then clears every bit
        // outside Force, Weak, TargetIsGroup and SourceIsGroup.
        restriction.Flag = this.GetRestrictionFlag(int.Parse(Request["flag"]));
        if (restriction.Type == RestrictionType.Equal || restriction.Type == RestrictionType.NotEqual || restriction.Type == RestrictionType.Hold)
        {
            // Equal and NotEqual demand a group source; Hold accepts either a group or a single
            // server. All three get priority 1 and no target.
            if (restriction.Type != RestrictionType.Hold && (restriction.Flag & RestrictionFlag.SourceIsGroup) != RestrictionFlag.SourceIsGroup)
            {
                throw new ArgumentException();
            }

            restriction.Priority = 1;
        }
        else if (restriction.Type == RestrictionType.Pinned)
        {
            // Only Pinned reads a target and a priority; a missing or non-numeric "priority" makes
            // int.Parse throw.
            restriction.TargetId = TALTANORUtility.StringToGuid(Request["vmsmachineid"]);
            restriction.Priority = int.Parse(Request["priority"]);
        }
        else
        {
            // Any other type value, including the unparsed default, is rejected.
            throw new ArgumentException();
        }

        // The source check runs after the type checks, so a bad type is reported before a missing
        // source.
        if (restriction.SourceId == Guid.Empty)
        {
            throw new ArgumentException();
        }

        // Only reached when the group, type and source all passed the checks above.
        restrictionManager.SetPlacementRestriction(restriction);
    }

    /// <summary>
    /// VM select init.
    /// </summary>
    /// <param name="serializerData">
    /// Serializer hashtable.
    /// </param>
    private void vmSelectInit(Hashtable serializerData)
    {
        TALTANORTree tree = RestrictionGroupUtility.GetChildOperatingTree();
        serializerData.Add("tree", tree);

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // The server tree is added only when a VM id is sent; it is rooted at the owner group of
        // that server's definition.
        if (!string.IsNullOrEmpty(Request["vmId"]))
        {
            Guid ownerGroup = groupManager.QueryServerDefinitionById(TALTANORUtility.StringToGuid(Request["vmId"])).OwnerGroupId;

            TALTANORPrivilegeTree serverTree = RestrictionGroupUtility.GetChildOperatingTree(ownerGroup, null, RestrictionGroupType.VM);
            serializerData.Add("servergrouptree", serverTree);
        }
    }

    /// <summary>
    /// vm group select init.
    /// </summary>
    /// <param name="serializerData">
    /// Serializer hashtable.
    /// </param>
    private void vmGroupSelectInit(Hashtable serializerData)
    {
        Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);

        // The same id serves as both the root and the current item of the VM group tree.
        TALTANORTree vmTree = RestrictionGroupUtility.GetRestrictionGroupOperatingTree(groupId, groupId, RestrictionGroupType.VM);
        serializerData.Add("vmgrouptree", vmTree);
    }

    /// <summary>
    /// vms select init.
    /// </summary>
    /// <param name="serializerData">
    /// Serializer hashtable.
    /// </param>
    private void vmsSelectInit(Hashtable serializerData)
    {
        Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);

        TALTANORTree vmsTree = RestrictionGroupUtility.GetChildOperatingTree(groupId, null, RestrictionGroupType.VMS);
        serializerData.Add("vmstree", vmsTree);
    }

    /// <summary>
    /// vms group select init.
    /// </summary>
    /// <param name="serializerData">
    /// Serializer hashtable.
    /// </param>
    private void vmsGroupSelectInit(Hashtable serializerData)
    {
        Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);
        Guid currentId = TALTANORUtility.StringToGuid(Request["modelid"]);

        // Unlike the VM version, the root comes from "id" and the current item from "modelid".
        TALTANORTree vmsGroupTree = RestrictionGroupUtility.GetRestrictionGroupOperatingTree(groupId, currentId, RestrictionGroupType.VMS);
        serializerData.Add("vmsgrouptree", vmsGroupTree);
    }

    /// <summary>
    /// Get restriction flag.
    /// </summary>
    /// <param name="restrictionFlag">
    /// Restriction flag.
    /// </param>
    /// <returns>
    /// Restriction flag.
    /// </returns>
    private RestrictionFlag GetRestrictionFlag(int restrictionFlag)
    {
        // Bitwise AND with the mask field: a sent value holding Force, Weak and one bit outside
        // the four masked flags comes back as Force|Weak, so stray bits never reach the stored
        // restriction.
        return (RestrictionFlag)(restrictionFlag & (int)restrictionFlagMask);
    }
}
