/*
 * Answers the host profile tab's requests with a JSON Hashtable and chooses the work by the action
 * parameter. Every request first takes the group's machine type from the Type of its first sub
 * group. "changeprofile" previews a chosen profile, "gethostprofile" loads the stored one, and
 * "savehostprofile" stores the selection and returns refreshed data from InitHostProfileInfo. In
 * all three, a Linux OS type on a group that is not VMServer adds isHideLicense. An unknown action
 * writes an empty Hashtable.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using log4net;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;

public partial class Operating_Action_GroupPropertyTabForm_HostProfileSettingAction : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Operating_Action_GroupPropertyTabForm_HostProfileSettingAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable responseObject = new Hashtable();
        string action = Request["action"];
        Guid serverGroupId = TALTANORUtility.StringToGuid(Request["id"]);
        // Evaluated before the switch, so the sub group query runs even for unrecognised actions.
        ServerGroupType machineType = CheckGroupAndModelTypeforESXLisence(serverGroupId);
        IProfileManager profileM = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        switch (action)
        {
            //when chance the profile or ostype will execute this case
            case "changeprofile":
                Guid profileId = TALTANORUtility.StringToGuid(Request["profileid"]);
                OperatingSystemType opertype = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), Request["ostype"]);
                // Loads the profile by its own id as a CustomProfile element, not the group's
                // stored profile; nothing is saved in this case.
                CustomProfile cusProProfile = profileM.GetHostProfile(ElementType.CustomProfile, profileId);
                responseObject.Add("hostprofile", HostProfileUtility.InitProfileInfo(cusProProfile, opertype, ElementType.ServerGroup, serverGroupId));
                // A bitwise test, so any OS type value that contains all of the Linux bits counts
                // as Linux.
                if (((opertype & OperatingSystemType.Linux) == OperatingSystemType.Linux) && (machineType != ServerGroupType.VMServer))
                {
                    responseObject.Add("isHideLicense", true);
                }
                break;
            //when page load execute this case
            case "gethostprofile":
                OperatingSystemType ostype = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), Request["ostype"]);
                CustomProfile cusProfile = profileM.GetHostProfile(ElementType.ServerGroup, serverGroupId);
                if ((cusProfile != null) && (cusProfile.OsCustomSetting != null))
                {
                    // A stored profile whose OS type differs from the requested one is dropped.
                    // For example, a stored Windows profile viewed as Linux passes null to
                    // InitProfileInfo.
                    if (cusProfile.OsCustomSetting.OperatingSystemType != ostype)
                        cusProfile = null;
                }
                responseObject.Add("hostprofile", HostProfileUtility.InitProfileInfo(cusProfile, ostype, ElementType.ServerGroup, serverGroupId));
                if (((ostype & OperatingSystemType.Linux) == OperatingSystemType.Linux) && (machineType != ServerGroupType.VMServer))
                {
                    responseObject.Add("isHideLicense", true);
                }
                break;
            case "savehostprofile":
                bool redhat = false;
                OperatingSystemType ostyple = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), Request["ostype"]);
                if (((ostyple & OperatingSystemType.Linux) == OperatingSystemType.Linux) && (machineType != ServerGroupType.VMServer))
                {
                    // redhat follows the same condition as isHideLicense and is passed on to
                    // SetHostProfile.
                    redhat = true;
                    responseObject.Add("isHideLicense", true);
                }
                Guid customProfileId = TALTANORUtility.StringToGuid(Request["hostprofilelistcombox"]);
                HostProfileUtility.SetHostProfile(ElementType.ServerGroup, serverGroupId, customProfileId, redhat);
                // Built after SetHostProfile so that the returned data reflects the profile just
                // stored.
                responseObject.Add("hostprofileinfo", InitHostProfileInfo(serverGroupId, machineType));
                break;
        }
        Response.Write(JsonSerializer.GetInstance().ToJson(responseObject));
    }

    /// <summary>
    /// Reloads the group's stored profile and takes the OS type from it, using None when there is
    /// no profile or no OS setting. The combobox builders read "profileid" from the InitProfileInfo
    /// result, and the cast needs that entry to be a string or null.
    /// </summary>
    private Hashtable InitHostProfileInfo(Guid serverGroupId, ServerGroupType machineType)
    {
        IProfileManager profileM = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        CustomProfile profile = profileM.GetHostProfile(ElementType.ServerGroup, serverGroupId);
        OperatingSystemType osType = OperatingSystemType.None;
        if ((profile != null) && (profile.OsCustomSetting != null))
        {
            osType = profile.OsCustomSetting.OperatingSystemType;
        }
        var hostProfileData = HostProfileUtility.InitProfileInfo(profile, osType, ElementType.ServerGroup, serverGroupId);
        hostProfileData.Add("ostypelistcombox", HostProfileUtility.initOSTypeComboxinOperatingView(osType, machineType));
        hostProfileData.Add("hostprofilelistcombox", HostProfileUtility.InitHostProfileListCombox(osType, TALTANORUtility.StringToGuid((string)hostProfileData["profileid"]), serverGroupId, ElementType.ServerGroup));
        hostProfileData.Add("hostprofileandmodellistcombox", HostProfileUtility.InitHostProfileAndModelListCombox(osType, TALTANORUtility.StringToGuid((string)hostProfileData["profileid"]), serverGroupId, ElementType.ServerGroup));
        hostProfileData.Add("ostypeinhostprofile", ModelUtility.ConvertOsTypeToString(osType));
        return hostProfileData;
    }

    /// <summary>
    /// Only the first sub group's Type is used; the result is Unknown when EnumerateSubGroup
    /// returns null or an empty collection.
    /// </summary>
    private ServerGroupType CheckGroupAndModelTypeforESXLisence(Guid serverGroupId)
    {
        IGroupManager groupM = TALTANORUtility.GetManagerByType(typeof (IGroupManager).Name) as IGroupManager;
        ServerGroupCollection serverGroups = groupM.EnumerateSubGroup(serverGroupId);
        ServerGroupType groupType = ServerGroupType.Unknown;
        if ((serverGroups != null) && (serverGroups.Count > 0))
        {
            groupType = serverGroups[0].Type;
        }
        return groupType;
    }

}
