/*
 * Serves the machine profile add and edit screen, choosing what to do from the action request
 * parameter and answering most actions with a JSON-serialized Hashtable. The show and refresh
 * actions use MachineProfileUtility to build profile details, the group and profile combo boxes
 * and a navigation path. The commit actions hand saving to that utility and return early. The disk
 * and network actions look up data for the server group named by the groupId parameter. Each
 * handler adds its keys to a Hashtable created for this request, and Page_Load then writes that
 * table as the response.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebConsole;
using WebConsole.Business;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using System.Collections;
using System.Web.Configuration;
using log4net;
using Resources;
using WebConsole.Web.Util;

public partial class Resource_Profile_Action_AddMachineProfileAction : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Resource_Profile_Action_AddMachineProfileAction).Name);
    /// <summary>
    /// page init event
    /// </summary>
    /// <param name="sender">event sender</param>
    /// <param name="e">event args</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        string strAction = Request["action"];
        // Each key is added once per request, because Hashtable.Add throws ArgumentException on a
        // repeated key; adding a key that a handler has already set would fail the request.
        Hashtable hashData = new Hashtable();

        // An action that is missing or matches no case still reaches the final write, so the
        // client gets the JSON of an empty Hashtable.
        switch (strAction)
        {
            case "showforadd":
                InitInformationForAdd(hashData);
                break;
            case "showforedit":
                InitInformationForEdit(hashData);
                break;
            case "refreshmachineprofile":
                RefreshMachineProfile(hashData);
                break;
            case "addcommit":
                // Returns before the JSON write at the end of Page_Load, so the response body is
                // whatever AddMachineProfile writes.
                WebConsole.Web.Util.MachineProfileUtility.AddMachineProfile();
                return;
            case "editcommit":
                WebConsole.Web.Util.MachineProfileUtility.UpdateMachineProfile(TALTANORUtility.StringToGuid(Request["profileId"]));
                // Writes a single space as the whole body instead of serialized data, then returns
                // before the final JSON write.
                Response.Write(" ");
                return;
            case "refreshNetwork":
                WebConsole.Business.INetworkDeviceManager networkDeviceManager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.INetworkDeviceManager).Name) as WebConsole.Business.INetworkDeviceManager;
                Guid groupId = TALTANORUtility.StringToGuid(Request["groupId"]);
                // Guid.Empty is passed as the second identifier; the per-network-type name arrays
                // become the networkInfo entry, with null passed where a current profile would go.
                Dictionary<NetworkType, string[]> networkVirtualNetworkInfo = networkDeviceManager.EnumerateVirtualNetworkNameByGroupInfo(groupId, Guid.Empty);
                hashData.Add("networkInfo", MachineProfileUtility.InitNetworkInfo(null, networkVirtualNetworkInfo));
                // Writes its own JSON and returns, so the shared write at the end does not add a
                // second JSON body.
                Response.Write(JsonSerializer.GetInstance().ToJson(hashData));
                return;
            case "getextenddiskInfo":
                
                // If extendDiskNum is missing or not an integer, GetExtendDiskInfo returns a
                // default-constructed object, while the raw request value, possibly null, is still
                // echoed as extendDiskNum.
                hashData.Add("extendDiskInfo", GetExtendDiskInfo());
                 hashData.Add("extendDiskNum", Request["extendDiskNum"]);
               break;
            case "getbusnumberandpostioninfo":
                hashData.Add("extendDisk", GetBusNumberAndPosition());
                break;
        }

        Response.Write(JsonSerializer.GetInstance().ToJson(hashData));
    }

    /// <summary>
    /// push extend disk infomation to json
    /// </summary>
    /// <returns></returns>
    private List<ExtendDiskInfomationList> GetBusNumberAndPosition()
    {
      string groupId = Request["groupId"];
      Guid groupGuid = TALTANORUtility.StringToGuid(groupId); 
      // The group comes from the groupId request parameter, and the element type is fixed to
      // ServerGroup.
      return   MachineProfileUtility.GetExtendDiskBusNumberAndPosition(ElementType.ServerGroup, groupGuid, Guid.Empty);
    }
    /// <summary>
    /// push extend info to list 
    /// </summary>
    /// <returns></returns>
    public WebConsole.Web.Util.ExtendDiskInfo GetExtendDiskInfo()
    {
      WebConsole.Web.Util.ExtendDiskInfo exteneDsiks = new WebConsole.Web.Util.ExtendDiskInfo();
      Int32 extendDiskCount;
      // Both checks guard the parse: a null, empty or non-numeric value such as "abc" leaves the
      // default object unchanged, while "3" parses to 3 and is passed as the disk count.
      if (!string.IsNullOrEmpty(Request["extendDiskNum"]) && Int32.TryParse(Request["extendDiskNum"], out extendDiskCount))
      {
         string groupId = Request["groupId"];
         Guid groupGuid = TALTANORUtility.StringToGuid(groupId); 
         exteneDsiks = MachineProfileUtility.InitExtendDiskInfo(extendDiskCount, ElementType.ServerGroup, groupGuid, Guid.Empty);
      }
      return exteneDsiks;
    }
    /// <summary>
    /// init information for add
    /// </summary>
    /// <param name="serializerData">data serializer</param>
    private void InitInformationForAdd(Hashtable serializerData)
    {
        Hashtable machineProfileInformation = InitMachineProfileInformation(null, Guid.Empty);
        // The last nodepath entry is the localized Messages Text_New label, with a link that does
        // nothing when clicked.
        TALTANORMenu nodepath = TALTANORUtility.GetNodepath(Request["id"], (string)GetGlobalResourceObject("Messages", "Text_New"), "javascript:return void(0);");
        serializerData.Add("machineProfileInfo", machineProfileInformation);
        // Passes an empty selection, whereas the edit path passes the profile's tenant id.
        serializerData.Add("selectedgroupCombox", MachineProfileUtility.InitSelectGroupCombox(""));
        serializerData.Add("nodepath", nodepath);
        serializerData.Add("selectedProfileCombox", InitSeletedProfileCombox());
    }

    /// <summary>
    /// init information for edit
    /// </summary>
    /// <param name="serializerData">data serializer</param>
    private void InitInformationForEdit(Hashtable serializerData)
    {
        // The manager may return null for this id, and every later step in this method checks for
        // that.
        MachineProfile profile = this.GetMachineProfile(TALTANORUtility.StringToGuid(Request["profileId"]));
        Guid groupId = Guid.Empty;
        // A group is resolved only for profiles in a Dedicated resource pool, by matching the
        // profile's TenantId against the available server groups; if there is no match, no profile
        // or no Dedicated pool, groupId stays Guid.Empty.
        if (profile != null && profile.ComputerSystemProfile != null && profile.ComputerSystemProfile.ResourcePoolType.Equals(ResourcePoolType.Dedicated))
        {
            ServerGroup[] groups = MachineProfileUtility.GetAvailableGroup();
            ServerGroup group = MachineProfileUtility.GetServerGroupByTenantId(profile.ComputerSystemProfile.TenantId, groups);
            if (group != null)
            {
                groupId = group.Identifier;
            }
        }
        Hashtable machineProfileInformation = InitMachineProfileInformation(profile, groupId);

        TALTANORMenu nodepath = null;
        // Without a profile the nodepath is built from the id alone; otherwise it ends with the
        // profile name.
        if (profile == null)
        {
            nodepath = TALTANORUtility.GetNodepath(Request["id"]);
        }
        else
        {
            nodepath = TALTANORUtility.GetNodepath(Request["id"], profile == null ? "" : profile.ProfileName, "javascript:return void(0);");
        }
        serializerData.Add("machineProfileInfo", machineProfileInformation);
        string selectedGroup = "";
        // TenantId serves both as the selected combo value and as resourcemanagedid; with no
        // profile or system profile, the combo gets an empty selection and resourcemanagedid is
        // left out.
        if (profile != null && profile.ComputerSystemProfile != null)
        {
            selectedGroup = profile.ComputerSystemProfile.TenantId;
            serializerData.Add("resourcemanagedid", profile.ComputerSystemProfile.TenantId);
            // isdeletedgroup is sent only when the profile's extended parameters contain the
            // isDeletedGroup key.
            if (profile.ComputerSystemProfile.ExtendedParameters != null && profile.ComputerSystemProfile.ExtendedParameters.ContainsKey("isDeletedGroup"))
            {
                serializerData.Add("isdeletedgroup", profile.ComputerSystemProfile.ExtendedParameters["isDeletedGroup"]);
            }
        }
        serializerData.Add("selectedgroupCombox", MachineProfileUtility.InitSelectGroupCombox(selectedGroup));
        serializerData.Add("nodepath", nodepath);
        serializerData.Add("selectedProfileCombox", InitSeletedProfileCombox());
    }

    /// <summary>
    /// refresh machineprofile
    /// </summary>
    /// <param name="serializerData">data serializer</param>
    private void RefreshMachineProfile(Hashtable serializerData)
    {
        // Unlike the edit path, the group comes straight from the groupId request parameter rather
        // than from the profile's tenant, and no nodepath is sent.
        MachineProfile machineProfile = GetMachineProfile(TALTANORUtility.StringToGuid(Request["profileId"]));
        Hashtable machineProfileInformation = InitMachineProfileInformation(machineProfile, TALTANORUtility.StringToGuid(Request["groupId"]));

        serializerData.Add("machineProfileInfo", machineProfileInformation);
        serializerData.Add("selectedgroupCombox", MachineProfileUtility.InitSelectGroupCombox(""));
        serializerData.Add("selectedProfileCombox", InitSeletedProfileCombox());
    }

    /// <summary>
    ///Get machine profile
    /// </summary>
    /// <param name="profileId">profile id</param>
    /// <returns>MachineProfile</returns>
    private MachineProfile GetMachineProfile(Guid profileId)
    {
        // The manager is looked up by interface name on every call; the as cast gives null if the
        // lookup returns some other type.
        IProfileManager manager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        MachineProfile newMachineProfile = manager.GetNamedMachineProfileById(profileId);
        return newMachineProfile;
    }

    /// <summary>
    /// Init machine profile information
    /// </summary>
    /// <param name="profile">machine profile</param>
    private Hashtable InitMachineProfileInformation(MachineProfile profile, Guid groupId)
    {

        // Like the disk helpers, this passes ServerGroup as the element type and Guid.Empty as the
        // last identifier.
        Hashtable machineProfile = MachineProfileUtility.InitProfileInfo(profile, ElementType.ServerGroup, groupId, Guid.Empty);
        return machineProfile;
    }

    /// <summary>
    /// init selected profile combox
    /// </summary>
    /// <returns>TALTANORMenu</returns>
    private TALTANORMenu InitSeletedProfileCombox()
    {

        // Lists all named machine profiles and builds the combo from them on every show, edit and
        // refresh request.
        return MachineProfileUtility.GetNamedMachineProfileCombox(MachineProfileUtility.GetNamedMachineProfileList());
    }
}
