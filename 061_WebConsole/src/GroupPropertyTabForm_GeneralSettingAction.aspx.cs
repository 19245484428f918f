/*
 * Saves the general settings tab of a server group. It runs only when the request carries action
 * "generalsubmit" and an id that converts to a non-empty Guid naming an existing group.
 * UpdateGroup copies the posted name, mail, description, priority and pool search mode onto the
 * group and resolves the selected policies to their names. SetResourcePoolValue and
 * UpdateScaleOutScaleIn then adjust the group, and a single UpdateServerGroupAndPolicies call
 * stores the group and its policy names together. The parsed machine type passes between these
 * steps through the serverGroupType field.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using log4net;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;

public partial class Operating_Action_GroupPropertyTabForm_GeneralSettingAction : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Operating_Action_GroupPropertyTabForm_GeneralSettingAction).Name);

    /// <summary>
    /// Set in Page_Load and used by SetResourcePoolValue; UpdateGroup uses its own local manager
    /// instead.
    /// </summary>
    private IGroupManager groupM;
    /// <summary>
    /// Machine type parsed in UpdateGroup; it decides which branch SetResourcePoolValue takes.
    /// </summary>
    private ServerGroupType serverGroupType;

    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request["action"];
        string sgId = Request["id"];
        groupM = TALTANORUtility.GetManagerByType(typeof (IGroupManager).Name) as IGroupManager;
        Hashtable dataSerializer = new Hashtable();

        // Any other action, or a missing id, produces no update and an empty response body.
        if (!String.IsNullOrEmpty(sgId) && "generalsubmit".Equals(action))
        {
            Guid serverGId = TALTANORUtility.StringToGuid(sgId);
            if (!serverGId.Equals(Guid.Empty))
            {
                ZenvoNor.Model.ServerGroup serverG = null;
                serverG = groupM.QueryGroupById(serverGId);
                if (serverG != null)
                {
                    UpdateGroup(serverG);
                    // Nothing is ever added to dataSerializer, so the JSON written here carries no
                    // fields.
                    Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer));
                }
            }
        }
    }

    private void UpdateGroup(ZenvoNor.Model.ServerGroup group)
    {
        // The null checks mean fields absent from the post keep their stored values, while fields
        // posted as empty strings overwrite them.
        if (Request["groupname"] != null)
        {
            group.Name = Request["groupname"];
        }
        if (Request["mailto"] != null)
            group.MailTo = Request["mailto"];
        if (Request["groupdescription"] != null)
        {
            group.Description = Request["groupdescription"];
        }
        // Priority is overwritten on every submit, even when the field is missing, so the result
        // then depends on how ParseStringToInt treats null.
        string pri = Request["priority"];
        group.Priority = TALTANORUtility.ParseStringToInt(pri);

        // A missing or empty machineType leaves Unknown, which matches no branch in
        // SetResourcePoolValue, so the pool settings are left as they are.
        ServerGroupType machineType = ServerGroupType.Unknown;
        if (!String.IsNullOrEmpty(Request["machineType"]))
        {
            // The parse ignores case, so "vm" gives VM; an unrecognised name throws before
            // anything is saved.
            machineType = (ServerGroupType)Enum.Parse(typeof(ServerGroupType), Request["machineType"], true);
        }
        serverGroupType = machineType;
       
        if (!string.IsNullOrEmpty(Request["usemachinetype"]))
        {
            group.PoolServerSearchMode = (PoolRange)Enum.Parse(typeof(PoolRange), Request["usemachinetype"], true);
        }
        //save policy setting 
        IPolicyManager policyM = TALTANORUtility.GetManagerByType(typeof (IPolicyManager).Name) as IPolicyManager;
        List<string> policyNameList = new List<string>();
        // Policies arrive as policylistcombox0, policylistcombox1 and so on. The loop stops at the
        // first missing or empty index, so with only 0 and 2 posted, index 2 is never read. An id
        // that converts to Guid.Empty is skipped without ending the loop.
        for (int i = 0; !String.IsNullOrEmpty(Request["policylistcombox" + i]); i++)
        {
            Guid policyId = TALTANORUtility.StringToGuid(Request["policylistcombox" + i]);
            ZenvoNor.Model.Policy policy;
            if (!Guid.Empty.Equals(policyId))
            {
                policy = policyM.QueryPolicy(policyId);
                policyNameList.Add(policy.Name);
            }
        }
        
        // SetResourcePoolValue can call SetOptimizedPlacement at once, so placement is stored
        // before the main group save below.
        SetResourcePoolValue(group, serverGroupType);
        UpdateScaleOutScaleIn(ref group);

        IGroupManager groupM = TALTANORUtility.GetManagerByType(typeof (IGroupManager).Name) as IGroupManager;

        ServerGroupPolicyDetail serverGoupPolicyDetail = new ServerGroupPolicyDetail();
        serverGoupPolicyDetail.DefaultModelType = machineType;
        serverGoupPolicyDetail.ServerGroup = group;
        // The policies are passed by name, not by id.
        serverGoupPolicyDetail.PolicyNameList = policyNameList.ToArray();

        groupM.UpdateServerGroupAndPolicies(serverGoupPolicyDetail);

        // The tab shows the default model's priority (GroupPropertySettingAction): it is saved there too.
        ZenvoNor.Model.ServerGroup defaultModel = ModelUtility.GetDefaultModel(group.Identifier);
        // The default model is written only when one exists, meaning its Identifier is not
        // Guid.Empty, and its priority differs from the value just saved.
        if (defaultModel.Identifier != Guid.Empty && defaultModel.Priority != group.Priority)
        {
            defaultModel.Priority = group.Priority;
            groupM.UpdateGroup(defaultModel, false);
        }
    }

    /// <summary>
    /// A non-empty enablescaleout replaces all four counts and the scale-in mode. Otherwise only
    /// the flag is cleared, and the stored counts and mode stay untouched.
    /// </summary>
    private void UpdateScaleOutScaleIn(ref ZenvoNor.Model.ServerGroup group)
    {
        //ServerGroup's scaleout flag
        if (!string.IsNullOrEmpty(Request["enablescaleout"]))
        {
            group.ScaleOutGroup = true;
            int maxRunningCount = 0;
            // TryParse leaves 0 on failure, so a missing or non-numeric maxrunningcount stores 0.
            int.TryParse(Request["maxrunningcount"], out maxRunningCount);
            group.MaxRunningCount = maxRunningCount;
            group.MinRunningCount = TALTANORUtility.ParseStringToInt(Request["minrunningcount"]);
            group.ScaleInCount = TALTANORUtility.ParseStringToInt(Request["scaleincount"]);
            group.ScaleOutCount = TALTANORUtility.ParseStringToInt(Request["scaleoutcount"]);
            // Any non-empty partialscalein value selects Weak; if it is absent, Force is used.
            if (!string.IsNullOrEmpty(Request["partialscalein"]))
            {
                group.ScaleInMode = ScaleInMode.Weak;
            }
            else
            {
                group.ScaleInMode = ScaleInMode.Force;
            }
        }
        else
        {
            group.ScaleOutGroup = false;
        }
    }

    /// <summary>
    /// Chooses by machine type. VM sets the resource pool, the DPM manager address and an optional
    /// BalanceLevel. Physical and VMServer clear the DPM address and the extended parameters. Every
    /// other type changes nothing. Each handled branch sends the group's current ExtendedParameters
    /// to SetOptimizedPlacement, separately from the later group save.
    /// </summary>
    private void SetResourcePoolValue(ZenvoNor.Model.ServerGroup subGroup, ServerGroupType machineType)
    {
        if (machineType.Equals(ServerGroupType.VM))
        {
            Guid resourceGroupId = TALTANORUtility.StringToGuid(Request["resourcepoollistcombox"]);
            subGroup.ResourceGroupId = (resourceGroupId);
            if (!string.IsNullOrEmpty(Request["dpmmanagerlistcombox"]))
            {
                Guid dpmId = TALTANORUtility.StringToGuid(Request["dpmmanagerlistcombox"]);
                ILinkManagerManager manager = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager;
                ZenvoNor.Model.Manager mgr = manager.QueryManager(dpmId);
                // An id that names no manager stores a null address rather than keeping the old
                // one.
                subGroup.DpmManagerIpAddress = mgr != null ? mgr.IpAddress : null;
            }
            else
            {
                subGroup.DpmManagerIpAddress = null;
            }

            if (subGroup.ExtendedParameters == null)
            {
                subGroup.ExtendedParameters.Clear();
            }

            // If the field is absent, BalanceLevel stays as it was; an empty string stores null;
            // any other value is stored as posted.
            if (Request["operHasNothingDistributeLevel"] != null)
            {
                if (Request["operHasNothingDistributeLevel"] == "")
                {
                    subGroup.ExtendedParameters["BalanceLevel"] = null;
                }
                else
                {
                    subGroup.ExtendedParameters["BalanceLevel"] = Request["operHasNothingDistributeLevel"];
                }
            }

            GroupUitlity.SetOptimizedStartup(subGroup);
            groupM.SetOptimizedPlacement(subGroup.Identifier, subGroup.ExtendedParameters);
        }
        else if (machineType.Equals(ServerGroupType.Physical))
        {
            subGroup.DpmManagerIpAddress = null;
            subGroup.ResourceGroupId = Guid.Empty;
            subGroup.ExtendedParameters.Clear();
            groupM.SetOptimizedPlacement(subGroup.Identifier, subGroup.ExtendedParameters);

        }
        else if (machineType.Equals(ServerGroupType.VMServer))
        {
            // Without datacenterlistcombox the stored ResourceGroupId is kept. When it is present,
            // only a split that gives exactly two ids is used: the second id is looked up as a
            // physical group, and any other shape stores Guid.Empty.
            if (!string.IsNullOrEmpty(Request["datacenterlistcombox"]))
            {
                string[] treeNodes = TALTANORUtility.StringSplit(Request["datacenterlistcombox"]);
                Guid[] nodeIds = TALTANORUtility.StringArrayToGuidArray(treeNodes);
                if (nodeIds != null && nodeIds.Length.Equals(2))//存在多个环境时 第1个表示是环境nodeId 第2个表示是机器群的时候 machines
                {
                    IPhysicalGroupManager pMgr =
                        TALTANORUtility.GetManagerByType(typeof (IPhysicalGroupManager).Name) as IPhysicalGroupManager;
                    PhysicalGroup phyGrp = pMgr.QueryResource(nodeIds[1]);
                    subGroup.ResourceGroupId = (phyGrp != null) ? phyGrp.Identifier : Guid.Empty;
                }
                else
                {
                    subGroup.ResourceGroupId = Guid.Empty;
                }
            }
            // These two are cleared whether or not a datacenter was posted.
            subGroup.DpmManagerIpAddress = null;
            subGroup.ExtendedParameters.Clear();

            groupM.SetOptimizedPlacement(subGroup.Identifier, subGroup.ExtendedParameters);
        }
    }


}
