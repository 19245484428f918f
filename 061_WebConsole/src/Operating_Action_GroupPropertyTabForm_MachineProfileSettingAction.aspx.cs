/*
 * Answers the group property tab's machine-profile requests with JSON. Page_Load dispatches on
 * "action": saving the profile and then returning the reloaded profile, model list and profile
 * combo boxes; reloading the profile for a group or a model; loading a named profile; and building
 * extended-disk data. Every action works with ElementType.ServerGroup and Guid.Empty as the host
 * catalog id, except a named-profile refresh whose request carries "ishost". Results are always
 * wrapped in one outer table and written once at the end, so an unknown action produces an empty
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Web.Util;


public partial class Operating_Action_GroupPropertyTabForm_MachineProfileSettingAction : TALTANORPage, IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable resultTable = new Hashtable();

        switch (this.Request["action"])
        {
            // Save profile.
            case "savemachineprofile":
                Guid groupId = TALTANORUtility.StringToGuid(this.Request["id"]);
                // Saving happens first, and the InitProfileInfo call below reads back the stored
                // state rather than the request.
                MachineProfileUtility.SetMachineProfile(ElementType.ServerGroup,
                                                        groupId,
                                                        Guid.Empty);
                Hashtable returnHashTable = MachineProfileUtility.InitProfileInfo(ElementType.ServerGroup, groupId, Guid.Empty);

                int modelNum = 0;
                // modelNum is filled through ref with the number of models listed for the group.
                returnHashTable.Add("modelInfo", GroupUitlity.InitModelListForProfileSetting(groupId, ref modelNum));

                // With exactly one model there is nothing to choose, so the client is told to hide
                // the model combo box.
                if (modelNum == 1)
                {
                    returnHashTable.Add("hidemodelcombobox", true);
                }

                MachineProfileSetting[] settings = MachineProfileUtility.GetMachineProfileSettingByTagetId(ElementType.ServerGroup, groupId);
                returnHashTable.Add("namedProfileAndModelProfileComboxInfo", MachineProfileUtility.GetSelectedProfileCombox(settings));
                // The unboxing cast requires InitProfileInfo to have put a Guid under
                // "namedProfileIdentifier"; a missing key gives null, and unboxing null throws.
                returnHashTable.Add("namedProfileComboxInfo", MachineProfileUtility.GetSelectedProfileExceptModelCombox(settings, ((Guid)returnHashTable["namedProfileIdentifier"])));
                resultTable.Add("machineProfileInfo", returnHashTable);
                break;
            //Refresh machine profile.
            case "refreshmachineprofile":
                Guid modelId = TALTANORUtility.StringToGuid(this.Request["modelid"]);
                Hashtable tableHost = new Hashtable();
                // An empty model id falls back to the group id, so the group's own profile is
                // loaded; otherwise the model id is used as the target id with the same
                // ServerGroup type.
                if (Guid.Empty.Equals(modelId))
                {
                    Guid groupid = TALTANORUtility.StringToGuid(this.Request["id"]);
                    tableHost = MachineProfileUtility.InitProfileInfo(ElementType.ServerGroup, groupid, Guid.Empty);
                }
                else
                {
                    tableHost = MachineProfileUtility.InitProfileInfo(ElementType.ServerGroup, modelId, Guid.Empty);
                }

                resultTable.Add("machineProfileInfo", tableHost);
                break;

            //Refresh named machine profile.
            case "refreshNamedMachineProfile":
                resultTable.Add("machineProfileInfo", this.RefreshMachineProfile(TALTANORUtility.StringToGuid(this.Request["profileId"]), TALTANORUtility.StringToGuid(this.Request["id"])));
                break;
            // get external disk Info.
            case "getextenddiskInfo":
                resultTable.Add("extendDiskInfo", this.GetExtendDiskInfo());
                // The raw request count is echoed back unparsed alongside the disk data.
                resultTable.Add("extendDiskNum", this.Request["extendDiskNum"]);
                break;
            case "getbusnumberandpostioninfo":
                resultTable.Add("extendDisk", this.GetBusNumberAndPosition());
                break;
        }

        Response.Write(JsonSerializer.GetInstance().ToJson(resultTable));
    }

    private List<ExtendDiskInfomationList> GetBusNumberAndPosition()
    {
        Guid groupId = TALTANORUtility.StringToGuid(this.Request["id"]);
        return MachineProfileUtility.GetExtendDiskBusNumberAndPosition(ElementType.ServerGroup, groupId, Guid.Empty);
    }

    private ExtendDiskInfo GetExtendDiskInfo()
    {
        ExtendDiskInfo extendDiskInfo = new ExtendDiskInfo();
        int extendDiskNum;
        // If the count is missing or is not an integer, an empty ExtendDiskInfo is returned
        // instead of failing.
        if (!string.IsNullOrEmpty(this.Request["extendDiskNum"]) && int.TryParse(this.Request["extendDiskNum"], out extendDiskNum))
        {
            Guid groupId = TALTANORUtility.StringToGuid(this.Request["id"]);
            extendDiskInfo = MachineProfileUtility.InitExtendDiskInfo(extendDiskNum, ElementType.ServerGroup, groupId, Guid.Empty);
        }

        return extendDiskInfo;
    }

    private Hashtable RefreshMachineProfile(Guid profileId, Guid groupId)
    {
        MachineProfile namedMachineProfile = this.GetMachineProfile(profileId);
        Hashtable tableNames = new Hashtable();

        // A named profile with no name, requested with a non-empty id, is treated as not found:
        // that id is then loaded as an ordinary group-level profile target instead. The request
        // value re-read here is the same one passed in as profileId.
        if (string.IsNullOrEmpty(namedMachineProfile.ProfileName) && TALTANORUtility.StringToGuid(this.Request["profileId"]) != Guid.Empty)
        {
            tableNames = MachineProfileUtility.InitProfileInfo(ElementType.ServerGroup, TALTANORUtility.StringToGuid(this.Request["profileId"]), Guid.Empty);
        }
        else
        {
            tableNames = this.InitMachineProfileInformation(namedMachineProfile, groupId);
        }

        return tableNames;
    }

    private MachineProfile GetMachineProfile(Guid profileId)
    {
        IProfileManager manager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        MachineProfile namedMachineProfile = manager.GetNamedMachineProfileById(profileId);

        return namedMachineProfile;
    }

    private Hashtable InitMachineProfileInformation(MachineProfile profile, Guid currentId)
    {
        Hashtable table = null;
        Guid hostCatalogId = Guid.Empty;
        ElementType targetType = ElementType.ServerGroup;

        // A non-empty "ishost" switches the target to a server definition and uses "modelid" as
        // the host catalog id; otherwise the profile is applied to the group with an empty catalog
        // id.
        if (!string.IsNullOrEmpty(this.Request["ishost"]))
        {
            hostCatalogId = TALTANORUtility.StringToGuid(this.Request["modelid"]);
            targetType = ElementType.ServerDefinition;
        }
        table = MachineProfileUtility.InitProfileInfo(profile, targetType, currentId, hostCatalogId);

        return table;
    }
}
