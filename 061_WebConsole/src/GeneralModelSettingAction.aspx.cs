/*
 * Handles the AJAX requests of a model (server group) settings screen and answers each one with a
 * JSON object. Page_Load reads `id`, `modeltype` and `action` from the request, loads the group
 * and restores this model's deploy-file permission list from the session. It then runs the one
 * `switch` branch that matches `action`. Each branch reads form fields, calls a manager obtained
 * through TALTANORUtility.GetManagerByType or a utility class, and fills a Hashtable that is
 * serialized to the response at the end. The session list of deploy-file permissions is refilled
 * by the software listing, edited by the permission actions and pruned and saved by the software
 * save, so these actions depend on one another's order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using ZenvoNor.Model;
using log4net;
using WebConsole.Business;
using ZenvoNor;
using ZenvoNor.UniversalConnector;
using ZenvoNor.DataAccess;
using Spring.Context;
using Resources;
using NetworkUtility = WebConsole.Web.Util.NetworkUtility;
using StorageUtility = WebConsole.Web.Util.StorageUtility;
using DiskArray = ZenvoNor.Model.DiskArray;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using Manager = ZenvoNor.Model.Manager;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using Policy = ZenvoNor.Model.Policy;
using ServerGroup = ZenvoNor.Model.ServerGroup;

public partial class Operating_Action_GeneralModelSettingAction : TALTANORPage
{
    /// <summary>
    /// Resource string whose characters are each used as a separator when
    /// GetNetWorkSettingsFromRequest splits the `selected` field into network entries.
    /// </summary>
    private static readonly String SPLIT_VLANS = Messages.Symbol_Comma;

    private static ILog logger = LogManager.GetLogger(typeof(Operating_Action_GeneralModelSettingAction).Name);

    /// <summary>
    /// Kept in the session for each model, so this list is shared only by requests of the same
    /// user for the same model; each software listing (GetExistSoftwareByMachineId) clears and
    /// refills it, and the permission actions read and add to it later.
    /// </summary>
    private List<DeployFilePermission> deployFilePermissionList = new List<DeployFilePermission>();

    /// <summary>
    /// Set in Page_Load before the action switch runs; CheckGroupAndModelTypeforESXLisence reads
    /// it, so that check is only meaningful after that assignment.
    /// </summary>
    private ServerGroupType modelTypeOfGroup;

    /// <summary>
    /// Each request carries exactly one `action`; an absent or unknown action skips every case and
    /// the empty Hashtable is still written as the response.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        string id = this.Request["id"];

        // The stored object itself becomes the field, so Add and Clear calls later in this request
        // change the session copy without writing it back; only the reassignment in UpdateSoftware
        // has to store the list again.
        List<DeployFilePermission> storedPermissions = Session[GetDeployFilePermissionSessionKey()] as List<DeployFilePermission>;
        if (storedPermissions != null)
        {
            deployFilePermissionList = storedPermissions;
        }
        else
        {
            // The first request for a model id stores the empty list, so every later request for
            // the same id shares that one object.
            Session[GetDeployFilePermissionSessionKey()] = deployFilePermissionList;
        }

        // Fetched for every request but used only by the gethostprofile, changeprofile and
        // changeos cases.
        IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;

        // Stays null when `id` is absent or converts to Guid.Empty, so only actions that never
        // touch subGroup can run without a group id.
        ServerGroup subGroup = null;
        if (!string.IsNullOrEmpty(id))
        {
            Guid groupId = TALTANORUtility.StringToGuid(id);

            if (!groupId.Equals(Guid.Empty))
            {
                IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                subGroup = groupManager.QueryGroupById(TALTANORUtility.StringToGuid(id));
            }
        }

        Hashtable serializerHashTable = new Hashtable();

        // A posted `modeltype` is parsed case-insensitively, so "vmserver" yields
        // ServerGroupType.VMServer; an unknown name makes Enum.Parse throw. Without `modeltype`,
        // the group's stored type is used, which needs subGroup to be loaded.
        modelTypeOfGroup = !string.IsNullOrEmpty(Request["modeltype"])
            ? ((ServerGroupType)Enum.Parse(typeof(ZenvoNor.ServerGroupType), Request["modeltype"], true))
            : subGroup.Type;

        IGroupManager groupMgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        string strAction = Request["action"];

        switch (strAction)
        {
            // Builds the whole display of the model. hasResourcePool is sent only when the topmost
            // group is a Category of subtype Organization and the model type is VM.
            case "edit":
				serializerHashTable = InitSerializerHashTableForShow(subGroup, modelTypeOfGroup);
				ServerGroup topGroup = groupMgr.GetTopGroup(TALTANORUtility.StringToGuid(id));
				if(topGroup.Type == ServerGroupType.Category && topGroup.SubType == ServerGroupSubType.Organization && modelTypeOfGroup == ServerGroupType.VM)
				{
					serializerHashTable.Add("hasResourcePool", true);
				}
                break;
            // The checkbox counts as ticked when the field has any non-empty value; an unticked
            // box is not posted, which gives false.
            case "generalsubmit":
                if (!string.IsNullOrEmpty(Request["applygrouppolicy"]))
                {
                    subGroup.UseHigherPolicy = true;
                }
                else
                {
                    subGroup.UseHigherPolicy = false;
                }

                // UpdateModel can change subGroup.Type from the posted `modeltype`, so the VM test
                // below sees the saved type, not the type loaded at the start.
                UpdateModel(subGroup);

                // The node path uses the posted model name, which matches the name just saved
                // whenever that field was not empty.
                serializerHashTable.Add("NodePath", TALTANORUtility.GetNodepath(subGroup.ParentGroupId.ToString("N"), Request["modelname"], "javascript:return void(0);"));

                if (subGroup.Type == ServerGroupType.VM)
                {
                    serializerHashTable.Add("machineProfileInfo", InitMachineProfileInfo());
                }

				ServerGroup existedGroup = groupMgr.GetTopGroup(subGroup.Identifier);
				if (existedGroup.Type == ServerGroupType.Category && existedGroup.SubType == ServerGroupSubType.Organization && modelTypeOfGroup == ServerGroupType.VM)
				{
					serializerHashTable.Add("hasResourcePool", true);
				}
                break;

            // The first call for the dialog posts no type or time. The defaults "0" and
            // "OnlineGroup" are then used and the two combo boxes are added. Later calls that post
            // both values only get the refreshed table.
            case "showexternalsoftwaretable":
                {
                    string type = Request["type"];
                    if (string.IsNullOrEmpty(type))
                    {
                        type = "0";
                        serializerHashTable.Add("softwareTypeComboBox", ScenarioUtility.CreateSoftwareTypeComboBox(type, "softwareTypeComboBox"));
                    }

                    string point = Request["time"];
                    if (string.IsNullOrEmpty(point))
                    {
                        point = "OnlineGroup";

                        serializerHashTable.Add("softTimeComboBox", ScenarioUtility.GetScenarioPointCombobox("softTimeComboBox", "group"));
                    }

                    SoftwareDetail[] softwares = this.GetExternalSoftware(type, point, subGroup);
                    serializerHashTable.Add("ExternalSoftwareListTable", ScenarioUtility.InitExternalSoftwaresTable(softwares));
                }
                break;

            // Saves the posted software and prunes the session permissions first. The listing then
            // clears and rebuilds the permission list from the software that is now stored, so the
            // two calls must stay in this order.
            case "savesoftware":
                this.UpdateSoftware(subGroup.Identifier);
                if (subGroup.Type == ServerGroupType.VM)
                {
                    serializerHashTable.Add("machineProfileInfo", InitMachineProfileInfo());
                }
                GetExistSoftwareByMachineId(serializerHashTable, subGroup.Identifier);
                break;

            // Reads the group id straight from the request, so this case does not need subGroup to
            // be loaded.
            case "editcommandoption":
                Guid serverGroupId = TALTANORUtility.StringToGuid(Request["id"]);
                Guid softwareId = TALTANORUtility.StringToGuid(Request["softwareid"]);
                ScenarioPoint scenarioPoint = (ScenarioPoint)TALTANORUtility.ConvertStringToEnum(typeof(ScenarioPoint), Request["scenarioPointStr"]);
                ScenarioUtility.InitCommandOptionTable(serverGroupId, softwareId, scenarioPoint, serializerHashTable);
                break;

            case "savecommandoption":
                // The new, empty detail is handed to SetSoftwareImageDetailList to fill before it
                // is saved against the group.
                SoftwareCommandOptionDetail commandOption = new SoftwareCommandOptionDetail();
                ScenarioUtility.SetSoftwareImageDetailList(commandOption);
                IScenarioManager senarioGroup = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
                senarioGroup.UpdateCommandOptions(subGroup.Identifier, commandOption);
                break;

            case "savemachineprofile":
                MachineProfileUtility.SetMachineProfile(ElementType.ServerGroup, TALTANORUtility.StringToGuid(id), Guid.Empty);
                serializerHashTable.Add("machineProfileInfo", InitMachineProfileInfo());
                break;

            // isUseLicense is the opposite of the license check. For example, ostype Linux on a VM
            // model makes the check return false, so the license is not used.
            case "savehostprofile":
                Guid profileId = TALTANORUtility.StringToGuid(Request["hostprofilelistcombox"]);
                OperatingSystemType ostype = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), Request["ostype"]);
                bool isUseLicense = !this.CheckGroupAndModelTypeforESXLisence(ostype);
                HostProfileUtility.SetHostProfile(ElementType.ServerGroup, TALTANORUtility.StringToGuid(id), profileId, isUseLicense);
                // InitHostProfileInfo overwrites `ostype` through `ref` with the OS of the stored
                // profile. The hide test below therefore looks at the saved profile's OS rather
                // than the posted one.
                serializerHashTable.Add("hostprofileinfo", InitHostProfileInfo(ref ostype, id, subGroup.ParentGroupId, modelTypeOfGroup));

                // Equivalent to `!CheckGroupAndModelTypeforESXLisence(ostype)`. Each operand is a
                // flag test, so a value that contains the HP-UX, Linux or LinuxIpf bits matches.
                if (((ostype & OperatingSystemType.Hpux) == OperatingSystemType.Hpux
                    || (ostype & OperatingSystemType.Linux) == OperatingSystemType.Linux
                    || (ostype & OperatingSystemType.LinuxIpf) == OperatingSystemType.LinuxIpf) && modelTypeOfGroup != ServerGroupType.VMServer)
                {
                    serializerHashTable.Add("isHideLicense", true);
                }
                break;

            case "gethostprofile":
                {
                    OperatingSystemType ostype1 = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), Request["ostype"]);
                    CustomProfile serverGroupProfile = profileManager.GetHostProfile(ElementType.ServerGroup, TALTANORUtility.StringToGuid(id));
                    // A stored profile made for another OS is dropped, so InitProfileInfo builds
                    // the display for the requested OS with no profile. This case replaces the
                    // whole response table.
                    if (serverGroupProfile != null && serverGroupProfile.OsCustomSetting != null && serverGroupProfile.OsCustomSetting.OperatingSystemType != ostype1)
                    {
                        serverGroupProfile = null;
                    }
                    serializerHashTable = HostProfileUtility.InitProfileInfo(serverGroupProfile, ostype1, ElementType.ServerGroup, TALTANORUtility.StringToGuid(id));
                    if (!this.CheckGroupAndModelTypeforESXLisence(ostype1))
                    {
                        serializerHashTable.Add("isHideLicense", true);
                    }
                }
                break;
            case "changeprofile":
                {
                    // Looks up a named profile (ElementType.CustomProfile), not the model's own
                    // profile. Its OS wins over the posted `ostype`, which is used only when the
                    // profile or its OS setting is missing.
                    CustomProfile profile = profileManager.GetHostProfile(ElementType.CustomProfile, TALTANORUtility.StringToGuid(Request["profileid"]));
                    OperatingSystemType osType = OperatingSystemType.None;
                    if (profile != null && profile.OsCustomSetting != null)
                    {
                        osType = profile.OsCustomSetting.OperatingSystemType;
                    }
                    else
                    {
                        osType = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), Request["ostype"]);
                    }
                    // Unlike gethostprofile, this nests the profile display under one key instead
                    // of replacing the table.
                    serializerHashTable.Add("hostprofile", HostProfileUtility.InitProfileInfo(profile, osType, ElementType.ServerGroup, TALTANORUtility.StringToGuid(id)));
                    if (!this.CheckGroupAndModelTypeforESXLisence(osType))
                    {
                        serializerHashTable.Add("isHideLicense", true);
                    }
                }
                break;
            case "changeos":
                {
                    string osTypeStr = Request["ostype"];
                    // Same profile handling as gethostprofile; both profile combo boxes are also
                    // rebuilt for the new OS with nothing selected (Guid.Empty).
                    OperatingSystemType changedOsType = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), osTypeStr);
                    CustomProfile serverGroupProfile = profileManager.GetHostProfile(ElementType.ServerGroup, TALTANORUtility.StringToGuid(id));
                    if (serverGroupProfile != null && serverGroupProfile.OsCustomSetting != null && serverGroupProfile.OsCustomSetting.OperatingSystemType != changedOsType)
                    {
                        serverGroupProfile = null;
                    }
                    serializerHashTable = HostProfileUtility.InitProfileInfo(serverGroupProfile, changedOsType, ElementType.ServerGroup, TALTANORUtility.StringToGuid(id));
                    serializerHashTable.Add("hostprofilelistcombox", HostProfileUtility.InitHostProfileListCombox(changedOsType, Guid.Empty, TALTANORUtility.StringToGuid(id), ElementType.ServerGroup));
					serializerHashTable.Add("hostprofileandmodellistcombox", HostProfileUtility.InitHostProfileAndModelListCombox(changedOsType, Guid.Empty, TALTANORUtility.StringToGuid(id), ElementType.ServerGroup));
                    if (!this.CheckGroupAndModelTypeforESXLisence(changedOsType))
                    {
                        serializerHashTable.Add("isHideLicense", true);
                    }
                }
				break;
            case "savedeploypermission":
                // Updates the matching session entry, or adds one when a deploy folder was posted.
                // The entry is sent to the server on the next savesoftware.
                Guid scenariuoimageid = TALTANORUtility.StringToGuid(Request["scenarioimageid"]);
                this.SetDeployFilePermission(scenariuoimageid, TALTANORUtility.StringToGuid(id));
                break;
            case "showdeploypermission":
                // Case-insensitive parse; an unknown point name throws. With no matching entry in
                // the list, nothing is added and an empty object is returned.
                ScenarioPoint scenariopoint = (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), Request["scenariopoint"], true);
                Guid ScenarioImageId = TALTANORUtility.StringToGuid(Request["scenarioimageid"]);
                // Reads from this model's session list filled by the last software listing; the first
                // matching image and point is used.
                foreach (DeployFilePermission deployFilePermission in deployFilePermissionList)
                {
                    if (scenariopoint == deployFilePermission.ScenarioPoint
                        && ScenarioImageId == deployFilePermission.ScenarioImageId)
                    {
                        ScenarioUtility.GetDeployPermission(deployFilePermission, serializerHashTable);
                        break;
                    }
                }
                break;
            case "saveoptimization":
		        // Reads its settings from the request itself and saves them onto subGroup.
		        RestrictionGroupUtility.updateOptimizationSetting(subGroup);
                break;
            case "addPolicy":
				// Posted ids are the policies already chosen in the rows. No existing policies are
				// passed (null), and only the last menu of the returned array is sent, for the row
				// being added.
				String[] policyids = null;
				if (!string.IsNullOrEmpty(Request["policyids"]))
				{
					policyids = Request["policyids"].Split(',');
				}
                TALTANORMenu[] addPolicy = ModelUtility.GetPolicyComboxList(null, policyids);
                serializerHashTable.Add("addComboBoxData", addPolicy[addPolicy.Length - 1]);
                break;
            case "refreshPolicy":
				// Same input as addPolicy, but the whole menu array is returned to redraw every
				// policy row.
				String[] policyidsref = null;
				if (!string.IsNullOrEmpty(Request["policyids"]))
				{
					policyidsref = Request["policyids"].Split(',');
				}
                TALTANORMenu[] listPolicy = ModelUtility.GetPolicyComboxList(null, policyidsref);
                serializerHashTable.Add("policylistarray", listPolicy);
                break;
            case "ChangeImage":
                // Takes the first 32 characters, which is the length of a Guid in "N" format; a
                // shorter or missing value throws before conversion.
                Guid templateid = TALTANORUtility.StringToGuid(Request["templateid"].Substring(0, 32));
                TALTANORTableView imagechangetable = ScenarioUtility.InitimageListTableNoLink(templateid);
                serializerHashTable.Add("imagechangetable", imagechangetable);
                break;
            case "openSettingPage":
                Guid serverGroupId1 = TALTANORUtility.StringToGuid(id);
                // Replaces the response table with the datastore-setting dialog for the disk named
                // in `diskname`.
                serializerHashTable = initDatastoreSettingPage(serverGroupId1);
                break;
            case "submitSetting":
                Guid serverGroupId2 = TALTANORUtility.StringToGuid(id);
                // Saves first, then returns the datastore table reread, so it shows the stored
                // result.
                UpdateSetting(serverGroupId2);
                serializerHashTable.Add("datastorelist", StorageUtility.InitVMFSInfoTable(serverGroupId2, ElementType.ServerGroup,ProfileSource.Model));
                break;
            case "destorySetting":
                Guid serverGroupId3 = TALTANORUtility.StringToGuid(id);
                // Deletes the URL-decoded datastore names, then rereads the table the same way as
                // submitSetting.
                DestorySetting(serverGroupId3);
                serializerHashTable.Add("datastorelist", StorageUtility.InitVMFSInfoTable(serverGroupId3, ElementType.ServerGroup, ProfileSource.Model));
                break;
            case "adddisk":
                serializerHashTable.Add("diskarrayComboBox", StorageUtility.InitDiskArrayList());
                break;
            case"changestorage":
                serializerHashTable.Add("profilesource", TALTANORUtility.ConvertEnumTypeToString(ProfileSource.Model));
                Guid diskarrayId = TALTANORUtility.StringToGuid(Request["diskarrayId"]);
                DiskVolume[] diskvolumn = StorageUtility.GetUnusedDiskVolume(diskarrayId, false);

                int currentPageSize = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Operting", "GeneralModelSetting.Storage.PageSizes");
                serializerHashTable.Add("rowsdata", TALTANORUtility.CreatePageSizeSelectComboBox("diskVolumeTableMaxRow", currentPageSize.ToString(), "Operting", "GeneralModelSetting.Storage.PageSizes"));

                TALTANORTableView diskVolumeTable = StorageUtility.InitDiskVolumeListTable(diskvolumn, currentPageSize, false);
                serializerHashTable.Add("diskvolumelisttable", diskVolumeTable);
                DiskArray diskarray = StorageUtility.GetDiskArray(diskarrayId);
                if (diskarray != null)
                {
                    serializerHashTable.Add("diskarraytype", diskarray.Type);
                }
                else
                {
                    // An empty string is sent when no disk array is found, so the client always
                    // receives the key.
                    serializerHashTable.Add("diskarraytype", "");
                }
                // The table is also kept by SaveDetailTableView under the name "diskvoluemtable";
                // that spelling is the key other code must use to find it.
                TALTANORUtility.SaveDetailTableView(diskVolumeTable,"diskvoluemtable");

                break;
            case "editdisk":
                HostDiskInformation disk = StorageUtility.GetHostDisk(ProfileSource.Model);
                // The host address is sent only for disks whose array type is exactly
                // "NetAppStorage". disk and its DiskArray must be non-null here.
                if(disk.DiskArray.Type =="NetAppStorage")
                {
                    serializerHashTable.Add("netappip", disk.HostAddress);
                }
                StorageUtility.InitEditDiskValue(serializerHashTable, disk, ProfileSource.Model);
                serializerHashTable.Add("action","editdisk");
                serializerHashTable.Add("profilesource", TALTANORUtility.ConvertEnumTypeToString(ProfileSource.Model));
                break;
            case "savestorage":
                StorageUtility.SaveStorage(ProfileSource.Model);
                // The returned dictionary must hold both the Model and the Group entries, or the
                // lookups below throw KeyNotFoundException. The 10 and 7 passed with them match
                // those used for the first display.
                Dictionary<ProfileSource, HostDiskInformation[]> hostDiskInfo = 
                    StorageUtility.GetHostDiskInformation(Request["id"], ProfileSource.Model, Guid.Empty);
                TALTANORTableView machineStorageTable = StorageUtility.InitServerGroupStorageTable(hostDiskInfo[ProfileSource.Model], 10);
                serializerHashTable.Add("storagelisttable", machineStorageTable);
                TALTANORUtility.SaveDetailTableView(machineStorageTable, "storagetable");
                TALTANORTableView groupSetting = StorageUtility.InitServerGroupStorageTable(hostDiskInfo[ProfileSource.Group], 7);
                serializerHashTable.Add("groupsettingtable", groupSetting);
                break;
            case "addvmnetwork":
                serializerHashTable.Add("networknic", InitNICCombox());
                serializerHashTable.Add("networkname", NetworkUtility.InitNetworkList(subGroup.Identifier));
                INetworkDeviceManager networkDeviceMgr = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
                // Only general switches and switch blades are offered.
                NetworkDeviceType[] networkDeviceTypes = new NetworkDeviceType[] { NetworkDeviceType.GeneralSwitch, NetworkDeviceType.SwitchBlade };
                NetworkDevice[] networkDevices = networkDeviceMgr.EnumerateManagedNetworkDeviceByType(networkDeviceTypes);
                serializerHashTable.Add("SwitchList", NetworkUtility.InitSwitchList(networkDevices));
                // The VLAN list of the first switch is sent as the starting choice. With no
                // switches, an empty switch type and a VLAN combo built from null are sent
                // instead.
                if (networkDevices != null && networkDevices.Length > 0)
                {
                        DeviceVlanCollection deviceVlans = networkDeviceMgr.EnumerateVLANBySwitchId(networkDevices[0].Identifier);
                        deviceVlans.Sort(TALTANORComparison.CompareDeviceVlanByName);
                        serializerHashTable.Add("VlanList", NetworkUtility.InitVlanListCombox(deviceVlans));
                }
                else
                {
                        serializerHashTable.Add("switchtype", "");
                        serializerHashTable.Add("VlanList", NetworkUtility.InitVlanListCombox(null));
                }
                break;
            case "networkSubmit":
                // Saves the posted NIC assignment, then returns the network table reread from the
                // server.
                SaveNetwork();
                InitNetworkByModelId(serializerHashTable, TALTANORUtility.StringToGuid(id));
                break;
            case "deletenetwork":
                DeleteNetwork();
                InitNetworkByModelId(serializerHashTable, TALTANORUtility.StringToGuid(id));
                break;
            case "updatavlanlistcombox":
                {
                    // The value is split on '/'. Index 0 must be the switch id and index 2 its
                    // name, so it needs at least three parts; for example "…/x/SW1" gives id "…"
                    // and name "SW1".
                    if (Request["switchIdentifier"] != null)
                    {
                        string[] switchInfo = TALTANORUtility.StringSplit(Request["switchIdentifier"], '/');
                        Guid switchId = TALTANORUtility.StringToGuid(switchInfo[0]);
                        string swicthName = switchInfo[2];
                        INetworkDeviceManager networkDevMgr = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
                        DeviceVlanCollection deviceVlans = networkDevMgr.EnumerateVLANBySwitchId(switchId);
                        deviceVlans.Sort(TALTANORComparison.CompareDeviceVlanByName);
                        serializerHashTable.Add("VlanList", NetworkUtility.InitVlanListCombox(deviceVlans));
                    }
                    break;
                }
            // Each restriction action changes data through RestrictionGroupUtility, then redraws
            // the restriction tables for this model with the "model" context.
            case "deleterestrictionlist":
                RestrictionGroupUtility.DeleteRestriction();
                RestrictionGroupUtility.UpdateRestrictionTable(id, subGroup, serializerHashTable, "model");
                break;
            // deletevmgrouplist and deletevmsgrouplist run the same deletion call.
            case "deletevmgrouplist":
                RestrictionGroupUtility.DeleteRestrictionGroupList();
                RestrictionGroupUtility.UpdateRestrictionTable(id, subGroup, serializerHashTable, "model");
                break;
            case "deletevmsgrouplist":
                RestrictionGroupUtility.DeleteRestrictionGroupList();
                RestrictionGroupUtility.UpdateRestrictionTable(id, subGroup, serializerHashTable, "model");
                break;
            case "enabledrule":
                RestrictionGroupUtility.EnabledRule(subGroup.Identifier);
                RestrictionGroupUtility.UpdateRestrictionTable(id, subGroup, serializerHashTable, "model");
                break;
            case "saveperformancemonitor":
                Guid serverGroupId5 = TALTANORUtility.StringToGuid(id);
                // Saves, then rebuilds the monitor display from what is stored.
                UpdateProformanceMonitor(serverGroupId5);
                serializerHashTable.Add("proformanceMonitor", GroupUitlity.initPerformanceMonitor(serverGroupId5, ElementType.ServerGroup));
                break;
            case "getMachineProfile":
                serializerHashTable.Add("machineProfileInfo", InitMachineProfileInfo());
                break;
            case "savealivemonitor":
                Guid groupId1 = TALTANORUtility.StringToGuid(id);
                // Saves the alive-monitor definition, then returns it together with the parent
                // group's enabled flag.
                UpdateInBandSettingInfo(groupId1);
                InitInBandAliveMonitorInfo(serializerHashTable,subGroup);
                break;
            case "getextenddiskInfo":
                serializerHashTable.Add("extendDiskInfo", GetExtendDiskInfo());
                // The posted count is echoed back unparsed, even when GetExtendDiskInfo rejected
                // it.
                serializerHashTable.Add("extendDiskNum", Request["extendDiskNum"]);
                break;
            case "getbusnumberandpostioninfo":
                serializerHashTable.Add("extendDisk", GetBusNumberAndPosition());
                break;
        }
        // Every action ends here. The Hashtable keys become the JSON property names, and Hashtable
        // keeps no key order.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerHashTable));
    }

    /// <summary>
    /// Built from the raw `id` string. Two spellings of the same Guid, such as upper-case and
    /// lower-case hex, therefore get separate session lists.
    /// </summary>
    private string GetDeployFilePermissionSessionKey()
    {
        return "GeneralModelSetting.DeployFilePermission." + Request["id"];
    }

    /// <summary>
    /// An existing entry for the posted point and this image is updated in place. Otherwise a new
    /// entry is made only when `deployfolder` is non-empty, so a request with no folder and no
    /// match changes nothing.
    /// </summary>
    private void SetDeployFilePermission(Guid scenarioImageId, Guid modelId)
    {
        ScenarioPoint scenarioPoint = (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), Request["scenariopoint"], true);
        foreach (DeployFilePermission deployFilePermission in deployFilePermissionList)
        {
            if (scenarioPoint == deployFilePermission.ScenarioPoint
                && scenarioImageId == deployFilePermission.ScenarioImageId)
            {
                ScenarioUtility.SetDeployPermission(deployFilePermission, modelId);
                return;
            }
        }
        if (!string.IsNullOrEmpty(Request["deployfolder"]))
        {
            DeployFilePermission deployFilePermission = new DeployFilePermission();
            deployFilePermission.ScenarioImageId = scenarioImageId;
            deployFilePermission.ScenarioPoint = scenarioPoint;
            ScenarioUtility.SetDeployPermission(deployFilePermission, modelId);
            deployFilePermissionList.Add(deployFilePermission);
        }
    }

    /// <summary>
    /// Reads the group id from the request; Guid.Empty is passed as the machine id, as for the
    /// other model-level profile calls.
    /// </summary>
    private List<ExtendDiskInfomationList> GetBusNumberAndPosition() 
    {
        Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);
        return MachineProfileUtility.GetExtendDiskBusNumberAndPosition(ElementType.ServerGroup, groupId, Guid.Empty);
    }

    /// <summary>
    /// Returns an empty ExtendDiskInfo when `extendDiskNum` is missing or not an integer. For
    /// example "abc" gives the empty object, and "2" gives the information built for two disks.
    /// </summary>
    private ExtendDiskInfo GetExtendDiskInfo()
    {
        ExtendDiskInfo extendDiskInfo = new ExtendDiskInfo();
        int diskNum;
        if(!string.IsNullOrEmpty(Request["extendDiskNum"])&&int.TryParse(Request["extendDiskNum"],out diskNum))
        {
            Guid machineId = TALTANORUtility.StringToGuid(Request["id"]);
            extendDiskInfo = MachineProfileUtility.InitExtendDiskInfo(diskNum, ElementType.ServerGroup, machineId,Guid.Empty);
        }

        return extendDiskInfo;
    }

    /// <summary>
    /// Loads the stored definition for the group, or starts a new one, and always saves it. Only
    /// the exact, case-sensitive value "inband" enables monitoring. When it is disabled, only
    /// EnableDefinition changes, so the earlier targets and port are kept.
    /// </summary>
    private void UpdateInBandSettingInfo(Guid groupId)
    {
        IGroupManager groupMgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        AliveMonitoringDefinition aliveMonitor = groupMgr.GetAliveMonitoringDefinition(groupId, Guid.Empty);
        if (aliveMonitor == null)
        {
            aliveMonitor = new AliveMonitoringDefinition();
        }

        String enableDefinition = Request["enabledefinition"];
        if (!string.IsNullOrEmpty(enableDefinition))
        {
            if ("inband".Equals(enableDefinition))
            {
                aliveMonitor.EnableDefinition = true;

                AliveMonitoringTargetType aliveTargetType = AliveMonitoringTargetType.None;

                // The checked boxes are OR-ed into one flag value. Ticking ping and port gives
                // Ping | PortConnect, and ticking none leaves None.
                if (!string.IsNullOrEmpty(Request["enablepingmonitor"]))
                {
                    aliveTargetType |= AliveMonitoringTargetType.Ping;
                }
                if (!string.IsNullOrEmpty(Request["enableportmonitor"]))
                {
                    aliveTargetType |= AliveMonitoringTargetType.PortConnect;
                }
                if (!string.IsNullOrEmpty(Request["vmsmonitoring"]))
                {
                    aliveTargetType |= AliveMonitoringTargetType.OSState;
                }

                aliveMonitor.MonitoringTargetType = aliveTargetType;
                aliveMonitor.MonitoringPort = Request["monitoringport"];

            }
            else
            {
                aliveMonitor.EnableDefinition = false;
            }
        }
        else
        {
            aliveMonitor.EnableDefinition = false;
        }


        groupMgr.UpdateAliveMonitoringDefinition(aliveMonitor);

    }

    /// <summary>
    /// An empty `performanceenable` means the model keeps its own settings (TakeOverFlag false) and
    /// the fields below are written. Any value sets TakeOverFlag to true and leaves the stored
    /// parameters unchanged.
    /// </summary>
    private void UpdateProformanceMonitor(Guid modelIdentifier)
    {
        IGroupManager groupMgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        MonitoringProfile monitor = groupMgr.GetMonitoringProfile(ElementType.ServerGroup, modelIdentifier);

        if (monitor == null)
        {
            monitor = new MonitoringProfile();
            // Only a newly made profile is cleared; an existing one keeps any parameters that are
            // not overwritten below.
            monitor.ExtendedParameters.Clear();
        }

        if (string.IsNullOrEmpty(Request["performanceenable"]))
        {
            monitor.TakeOverFlag = false;

            GroupUitlity.SetSelectedProfileName(monitor, Request["profilenameSelect"], modelIdentifier, ElementType.ServerGroup);

            monitor.ExtendedParameters["SysmonPerfManagerName"] = Request["sysmonservername"];
            monitor.ExtendedParameters["SysmonPerfPortNo"] = Request["sysmonportnumber"];
            monitor.ExtendedParameters["SysmonPerfAccountName"] = Request["machineaccout"];

            // The password is replaced only when `updatepassword` was posted. The flag is stored
            // as bool.ToString(), that is "True" or "False", so the password parameter is read
            // only when the flag says so.
            if (!string.IsNullOrEmpty(Request["updatepassword"]))
            {
                monitor.ExtendedParameters["SysmonPerfAccountPassword"] = Request["machineaccountpassword"];
                monitor.ExtendedParameters["SysmonPerfUpdatePassword"] = true.ToString();
            }
            else
            {
                monitor.ExtendedParameters["SysmonPerfUpdatePassword"] = false.ToString();
            }
        }
        else
        {
            monitor.TakeOverFlag = true;
        }


        groupMgr.SetMonitoringProfile(ElementType.ServerGroup, modelIdentifier, monitor);
    }

    /// <summary>
    /// Adds the model's own definition, plus whether the parent group's alive monitoring is enabled
    /// (false when the parent has no definition).
    /// </summary>
    private void InitInBandAliveMonitorInfo(Hashtable serializerHashTable, ServerGroup subGroup)
    {
        Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);

        serializerHashTable.Add("InBandAliveMonitor", GroupUitlity.InitBandAliveMonitor(groupId, Guid.Empty));
        bool enableAliveMonitor = false;
        TALTANORWebAliveMonitoringDefinition webDefinition = GroupUitlity.InitBandAliveMonitor(subGroup.ParentGroupId, Guid.Empty);
        if (webDefinition != null)
        {
            enableAliveMonitor = webDefinition.EnableDefinition;
        }
        serializerHashTable.Add("enableAliveMonitor", enableAliveMonitor);
        ServerGroupType type = subGroup.Type;
        // Uses the indexer rather than Add because InitSerializerHashTableForShowGeneralInfo has
        // already added "ModelType"; Add would throw ArgumentException on the duplicate key.
        serializerHashTable["ModelType"] = TALTANORUtility.ConvertEnumTypeToString(type);

    }

    private void DestorySetting(Guid targetId)
    {
        IVMManager vMManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        // Each name is URL-decoded separately, after splitting, so an encoded separator inside a
        // name does not split it.
        string[] names = TALTANORUtility.StringSplit(Request["disknames"]);

        for (int i = 0; i < names.Length; i++)
        {
            names[i] = HttpUtility.UrlDecode(names[i]);
        }
        vMManager.DeleteDatastoreSetting(names, targetId, ElementType.ServerGroup);
    }

    private void UpdateSetting(Guid targetId)
    {
        // Positional array handed to GetDatastoreSettings: index 0 is the datastore name, 1 the
        // priority and 2 the destination flag. That order must match what the utility reads.
        string[] names = new string[3];
        names[0] = Request["datastoreName"];
        names[1] = Request["priority"];
        names[2] = Request["destinationvmset"]; 
        DatastoreSetting setting = StorageUtility.GetDatastoreSettings(targetId, names, ElementType.ServerGroup, ProfileSource.Model);
        IVMManager vMManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        vMManager.UpdateDatastoreSetting(ElementType.ServerGroup, targetId, new DatastoreSetting[] { setting });
    }

    private Hashtable initDatastoreSettingPage(Guid targetId)
    {
        Hashtable hash = new Hashtable();
        IVMManager vMManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        // The disk name arrives URL-encoded; the setting it names must exist, because the fields
        // of `setting` are read with no null check.
        string name = HttpUtility.UrlDecode(Request["diskname"]);
        DatastoreSetting setting = vMManager.QueryDatastoreSetting(name, targetId, ElementType.ServerGroup);
        hash.Add("datastorename", setting.Name);
        hash.Add("source", StorageUtility.GetDatastoreSettingSource(ProfileSource.Model));
        hash.Add("destinationvmset", setting.CandidateFlag);
        hash.Add("priorityList", StorageUtility.CreatePriorityCombox(setting.Priority));
        return hash;
    }
	
	/// <summary>
	/// Builds the full edit view. The general information comes first, then the optional tab index,
	/// node path and software tables. Restriction tables are added only for VMServer models, and
	/// the host profile display comes last.
	/// </summary>
	private Hashtable InitSerializerHashTableForShow(ServerGroup subGroup, ServerGroupType modelType)
    {
        Hashtable serializerHashTable = InitSerializerHashTableForShowGeneralInfo(subGroup);
        if (!string.IsNullOrEmpty(Request["tabid"]))
        {
            serializerHashTable.Add("TabIndex", Request["tabid"]);
        }
        serializerHashTable.Add("NodePath", TALTANORUtility.GetNodepath(subGroup.ParentGroupId.ToString("N"), subGroup.Name, "javascript:return void(0);"));

        GetExistSoftwareByMachineId(serializerHashTable, subGroup.Identifier);

        if (modelType == ServerGroupType.VMServer)
        {
            RestrictionGroupUtility.AddRestrictionHashTable(serializerHashTable, subGroup, "model");
            RestrictionGroupUtility.AddVMGroupHashTable(serializerHashTable, subGroup, "model");
            RestrictionGroupUtility.AddVMSGroupHashTable(serializerHashTable, subGroup, "model");
        }

        OperatingSystemType osType = OperatingSystemType.None;
        serializerHashTable.Add("hostprofileinfo", InitHostProfileInfo(ref osType, Request["id"], subGroup.ParentGroupId, modelType));
        // Exact equality, so only an OS type of exactly Linux hides the license here, and only
        // when the model is not a VMServer.
        if (osType == OperatingSystemType.Linux && modelType != ServerGroupType.VMServer)
        {
            serializerHashTable.Add("isHideLicense", true);
        }

        return serializerHashTable;
    }

    /// <summary>
    /// Lists the model's software for the ten scenario points below. The list is split into three
    /// groups sent as the internal, waiting and other tables, and the session permission list is
    /// rebuilt from each group.
    /// </summary>
    private void GetExistSoftwareByMachineId(Hashtable serializerData, Guid modelId)
    {
        IScenarioManager senarioMgr = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        SoftwareDetail[] existSoftwares = senarioMgr.EnumerateSoftwareDetailByServerGroupId(modelId);
        ScenarioPoint[] existPoints = new ScenarioPoint[] { ScenarioPoint.OnlineGroup, ScenarioPoint.OfflineGroup, ScenarioPoint.AfterShutdown,
        ScenarioPoint.OnlineAtReplace, ScenarioPoint.OnlineAtAssign, ScenarioPoint.OnBackupImage, ScenarioPoint.OnRestoreImage, ScenarioPoint.Startup,
        ScenarioPoint.OnApplyConfiguration, ScenarioPoint.OnReleaseConfiguration };
        // Clearing here discards permissions held earlier for this model in this session; the three
        // initDeployFilePermission calls below rebuild it from this model's software only.
        deployFilePermissionList.Clear();

        List<SoftwareDetail>[] lists = ScenarioUtility.GetSoftwareTables(existSoftwares, existPoints);

        serializerData.Add("internalsoftwarelisttable", ScenarioUtility.InitSoftwareTable(lists[0]));
        ScenarioUtility.initDeployFilePermission(deployFilePermissionList, lists[0]);

        serializerData.Add("waitingsoftwarelisttable", ScenarioUtility.InitSoftwareTable(lists[1]));
        ScenarioUtility.initDeployFilePermission(deployFilePermissionList, lists[1]);

        serializerData.Add("othersoftwarelisttable", ScenarioUtility.InitSoftwareTable(lists[2]));
        ScenarioUtility.initDeployFilePermission(deployFilePermissionList, lists[2]);
    }

    /// <summary>
    /// Collects the general tab. Posted `policyids`, `useHigherPolicy` and `disablePolicyRowNumber`
    /// take priority over stored values, so a redraw keeps the user's unsaved choices.
    /// </summary>
    private Hashtable InitSerializerHashTableForShowGeneralInfo(ServerGroup subGroup)
    {
        Hashtable serializerHashTable = new Hashtable();
        // GetParentName falls back to the "Text_None" resource, so this test fails only when that
        // resource lookup gives null. The method is called twice and queries the parent each time.
        if (GetParentName(subGroup) != null)
        {
            serializerHashTable.Add("ParentGroupName", GetParentName(subGroup));
        }

        // Must run before InitInBandAliveMonitorInfo, which overwrites the "ModelType" key added
        // here.
        addDataToHashTableByModelType(subGroup, ref serializerHashTable);
        InitInBandAliveMonitorInfo(serializerHashTable, subGroup);
        Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);
        serializerHashTable.Add("proformanceMonitor", GroupUitlity.initPerformanceMonitor(groupId, ElementType.ServerGroup));

        if (subGroup.Name != null)
        {
            serializerHashTable.Add("ModelName", subGroup.Name);
        }
        if (subGroup.Description != null)
        {
            serializerHashTable.Add("ModelDescription", subGroup.Description);
        }

        // The stored priority starts at 1 and the combo index at 0. Priority 3 gives index 2, and
        // a priority of 0 or less gives 0.
        serializerHashTable.Add("PriorityIndex", subGroup.Priority > 0 ? subGroup.Priority - 1 : 0);
        IGroupManager groupMgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        List<Policy> policies = groupMgr.EnumeratePolicyOfGroup(subGroup.Identifier)?.ToList();
		string[] checkPolicyIds = null;
		if(!string.IsNullOrEmpty(Request["policyids"]))
		{
			checkPolicyIds = Request["policyids"].Split(',');
		}
        TALTANORMenu[] menus = ModelUtility.GetPolicyComboxList(policies, checkPolicyIds);
        serializerHashTable.Add("policylistarray", menus);

        // Posted ids decide the number of policy rows. With none posted, a group with no policies
        // still gets one empty row; otherwise there is one row per stored policy.
        if (checkPolicyIds != null && checkPolicyIds.Length > 0)
        {
            serializerHashTable.Add("policylength", checkPolicyIds.Length);
        }
        else if (policies.Count == 0)
        {
            serializerHashTable.Add("policylength", 1);
        }
        else
        {
            serializerHashTable.Add("policylength", policies.Count);
        }

        if (!string.IsNullOrEmpty(Request["useHigherPolicy"]))
        {
            // bool.Parse accepts "true" or "false" in any letter case; any other non-empty value
            // throws FormatException.
            serializerHashTable.Add("applygrouppolicy", bool.Parse(Request["useHigherPolicy"]));
        }
        else
        {
            serializerHashTable.Add("applygrouppolicy", subGroup.UseHigherPolicy);
        }

        if (!string.IsNullOrEmpty(Request["disablePolicyRowNumber"]))
        {
            serializerHashTable.Add("disablepolicyrow", TALTANORUtility.ParseStringToInt(Request["disablePolicyRowNumber"]));
        }




        return serializerHashTable;
    }

    /// <summary>
    /// VM models return early with the resource pool, DPM, optimization and machine-profile data
    /// only. VMServer models add data center, optimization and datastore data and then fall
    /// through. Every type except VM gets the network and storage tables.
    /// </summary>
    private void addDataToHashTableByModelType(ServerGroup subGroup, ref Hashtable serializerHashTable)
    {
        ServerGroupType type = subGroup.Type;

        serializerHashTable.Add("ModelType", TALTANORUtility.ConvertEnumTypeToString(type));

        if (type.Equals(ServerGroupType.VM))
        {
            serializerHashTable.Add("resourcepool", GroupUitlity.GetResourcePoolInfor(subGroup.Identifier, subGroup.ResourceGroupId, false));
            serializerHashTable.Add("DPMManagerList", GroupUitlity.GetDpmManagerListComboxBySubGroup(subGroup));
            serializerHashTable.Add("optimizedSelected", GroupUitlity.CreateOptimizedCombox(subGroup));
            serializerHashTable.Add("operDistributeData", GroupUitlity.CreateOperDisDataHasNothingCombox(subGroup));

            Hashtable machineProfileInfo = InitMachineProfileInfo();
            serializerHashTable.Add("machineProfileInfo", machineProfileInfo);
            return;
        }
        else if (type.Equals(ServerGroupType.VMServer))
        {
            serializerHashTable.Add("DataCenterList", ModelUtility.InitDataCenterListCombox(subGroup));

            serializerHashTable.Add("OptimizationInfo", InitSerializerHashTableForShowOptimizationInfo(subGroup));

            serializerHashTable.Add("datastorelist", StorageUtility.InitVMFSInfoTable(subGroup.Identifier, ElementType.ServerGroup, ProfileSource.Model));

        }

        InitNetworkByModelId(serializerHashTable, subGroup.Identifier);

        // The dictionary must hold both the Model and Group entries; the model table is drawn with
        // 10 and the group table with 7.
        Dictionary<ProfileSource, HostDiskInformation[]> hostDiskInfo = StorageUtility.GetHostDiskInformation(Request["id"], ProfileSource.Model, Guid.Empty);

        TALTANORTableView serverGroupStorageTable = StorageUtility.InitServerGroupStorageTable(hostDiskInfo[ProfileSource.Model],10);
        serializerHashTable.Add("storagelisttable", serverGroupStorageTable);
        TALTANORUtility.SaveDetailTableView(serverGroupStorageTable, "storagetable");

        TALTANORTableView groupSetting = StorageUtility.InitServerGroupStorageTable(hostDiskInfo[ProfileSource.Group],7);
        serializerHashTable.Add("groupsettingtable", groupSetting);
    }

    /// <summary>
    /// Returns the parent's name, or the localized "Text_None" text when there is no parent id or
    /// the parent is not found.
    /// </summary>
    private string GetParentName(ServerGroup subGroup)
    {
        string parentName = null;
        if (!subGroup.ParentGroupId.Equals(Guid.Empty))
        {
            ServerGroup parent = null;
            IGroupManager groupMgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            parent = groupMgr.QueryGroupById(subGroup.ParentGroupId);
            if (parent != null)
            {
                parentName = parent.Name;
            }

        }
        if (parentName == null)
        {
            parentName = (string)base.GetGlobalResourceObject("Messages", "Text_None");
        }
        return parentName;
    }

    /// <summary>
    /// Copies the posted fields onto subGroup and saves the group and its policy names in one
    /// UpdateServerGroupAndPolicies call.
    /// </summary>
    private void UpdateModel(ServerGroup subGroup)
    {
        IGroupManager groupMgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        // An empty name keeps the stored one, but a description that is posted empty clears it.
        if (!string.IsNullOrEmpty(Request["modelname"]))
        {
            subGroup.Name = Request["modelname"];
        }

        if (Request["modeldescription"] != null)
        {
            subGroup.Description = Request["modeldescription"];
        }
        // A missing priority becomes 1; a non-numeric one makes int.Parse throw.
        subGroup.Priority = Request["priority"] != null ? int.Parse(Request["priority"]) : 1;
        // Parsed case-sensitively here, unlike the case-insensitive parse in Page_Load, so the
        // posted name must match the enum member exactly.
        subGroup.Type = Request["modeltype"] != null
            ? (ServerGroupType)Enum.Parse(typeof(ServerGroupType), Request["modeltype"])
            : subGroup.Type;

        if (subGroup.Type.Equals(ServerGroupType.VM))
        {
            subGroup.ResourceGroupId = TALTANORUtility.StringToGuid(Request["resourcepoollistcombox"]);
            if (!string.IsNullOrEmpty(Request["dpmmanagerlistcombox"]))
            {
                Guid dpmGuid = TALTANORUtility.StringToGuid(Request["dpmmanagerlistcombox"]);
                ILinkManagerManager dpmManager = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager;
                Manager manager = dpmManager.QueryManager(dpmGuid);
                // The address is cleared when no manager is chosen or the chosen one is not found.
                subGroup.DpmManagerIpAddress = manager != null ? manager.IpAddress : null;
            }
            else
            {
                subGroup.DpmManagerIpAddress = null;
            }
            // A missing field leaves BalanceLevel unchanged. An empty one sets it to null, and any
            // other value is stored as given.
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
            groupMgr.SetOptimizedPlacement(subGroup.Identifier, subGroup.ExtendedParameters);
        }
        else if (subGroup.Type.Equals(ServerGroupType.VMServer))
        {

            // The combo value must convert to exactly two Guids, and the second is looked up as
            // the resource. Any other count, or a missing resource, clears ResourceGroupId.
            // Without a posted value, the id is left as it was.
            if (!string.IsNullOrEmpty(Request["datacenterlistcombox"]))
            {
                string[] ids = TALTANORUtility.StringSplit(Request["datacenterlistcombox"]);
                Guid[] guids = TALTANORUtility.StringArrayToGuidArray(ids);
                if (guids != null && guids.Length.Equals(2))
                {
                    IPhysicalGroupManager pGroupManager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
                    PhysicalGroup store = pGroupManager.QueryResource(guids[1]);
                    subGroup.ResourceGroupId = store != null ? store.Identifier : Guid.Empty;
                }
                else
                {
                    subGroup.ResourceGroupId = Guid.Empty;
                }
            }
        }

        IPolicyManager policyMgr = TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager;
        List<String> policyNames = new List<string>();
        int i;
        // Reads policylistcombox0, policylistcombox1 and so on until the first missing or empty
        // index. For example, rows A, Guid.Empty and B give the names [A, B], because Guid.Empty
        // rows are skipped; with row 1 missing, only A is read.
        for (i = 0; !string.IsNullOrEmpty(Request["policylistcombox" + i]); i++)
        {
            Guid policyGuid = TALTANORUtility.StringToGuid(Request["policylistcombox" + i]);
            Guid tempGuid = Guid.Empty;
            if (!tempGuid.Equals(policyGuid))
            {
                Policy policy = policyMgr.QueryPolicy(policyGuid);
                // The manager receives policy names, not ids, so each chosen id must still resolve
                // to a policy.
                policyNames.Add(policy.Name);
            }
        }

        ServerGroupPolicyDetail detail = new ServerGroupPolicyDetail();
        detail.ServerGroup = subGroup;
        detail.PolicyNameList = policyNames.ToArray();
        groupMgr.UpdateServerGroupAndPolicies(detail);
    }

    /// <summary>
    /// Stores the posted software relations, then keeps only the permissions whose image and point
    /// pair is still among them. For example, a permission for image X at OnlineGroup is dropped
    /// when X now appears only at OfflineGroup.
    /// </summary>
    private void UpdateSoftware(Guid modelId)
    {
        IScenarioManager senarioGroup = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        ScenarioRelationCollection relations = new ScenarioRelationCollection();
        ScenarioUtility.SetScenarioRelation(relations, Request["softwareinfo"]);

        senarioGroup.SetSoftwareAll(modelId, relations);

        deployFilePermissionList = deployFilePermissionList.FindAll(filePermission =>
            relations.Exists(scenarioRelation =>
                scenarioRelation.ScenarioImageId == filePermission.ScenarioImageId
                    && scenarioRelation.ScenarioPoint == filePermission.ScenarioPoint));
        // FindAll returns a new list, so the session entry must be replaced; otherwise later
        // requests would still see the unpruned list.
        Session[GetDeployFilePermissionSessionKey()] = deployFilePermissionList;

        // Sends every remaining session permission, including ones added since the last listing,
        // to the server.
        senarioGroup.UpdateFilePermission(deployFilePermissionList.ToArray());
    }

    /// <summary>
    /// Converts the posted type and point, asks for the software that can be added for this model
    /// with the posted `existsofts`, and filters it by software group type.
    /// </summary>
    private SoftwareDetail[] GetExternalSoftware(string type, string point, ServerGroup subGroup)
    {
        ScenarioPoint scenarioPoint = ScenarioUtility.StringTOScenarioPoint(point);
        SoftwareGroupType softwareGroupType = (SoftwareGroupType)TALTANORUtility.ConvertStringToEnum(typeof(SoftwareGroupType), type);
        SoftwareDetail[] softwares = ScenarioUtility.EnumerateSoftwareForModelSetting(subGroup, scenarioPoint, Request["existsofts"]);

        SoftwareDetail[] resultSoftwares = ScenarioUtility.SoftwareFilterForModelAndMachine(softwareGroupType, softwares);

        return resultSoftwares;
    }

    private Hashtable InitMachineProfileInfo()
    {
        Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);
        Hashtable serializerHashTable = MachineProfileUtility.InitProfileInfo(ElementType.ServerGroup, groupId, Guid.Empty);

        MachineProfileSetting[] settings = MachineProfileUtility.GetMachineProfileSettingByTagetId(ElementType.ServerGroup, groupId);

        serializerHashTable.Add("namedProfileAndModelProfileComboxInfo", MachineProfileUtility.GetSelectedProfileCombox(settings));
        // Unboxes the "namedProfileIdentifier" entry of the table built above as a Guid. That
        // entry must be present and hold a Guid, or the cast throws.
        serializerHashTable.Add("namedProfileComboxInfo",
            MachineProfileUtility.GetSelectedProfileExceptModelCombox(settings,(Guid)serializerHashTable["namedProfileIdentifier"]));

        return serializerHashTable;
    }

    /// <summary>
    /// Copies only the seven optimization keys listed below from the group's extended parameters;
    /// other keys are ignored.
    /// </summary>
    private Hashtable InitSerializerHashTableForShowOptimizationInfo(ServerGroup subGroup)
    {
        Hashtable serializerHashTable = new Hashtable();
        Dictionary<string, string> optimization = subGroup.ExtendedParameters;
        serializerHashTable.Add("vmDisLevelofStartData", GroupUitlity.CreateOperDisDataCombox(subGroup));
        if (optimization != null)
        {
            foreach (string key in optimization.Keys)
            {
                switch (key)
                {
                    case "LowLoadBound":
                        serializerHashTable.Add(key, optimization[key]);
                        break;
                    case "DesiredLoadLB":
                        serializerHashTable.Add(key, optimization[key]);
                        break;
                    case "DesiredLoadUB":
                        serializerHashTable.Add(key, optimization[key]);
                        break;
                    case "HighLoadBound":
                        serializerHashTable.Add(key, optimization[key]);
                        break;
                    case "NumReserveMachines":
                        serializerHashTable.Add(key, optimization[key]);
                        break;
                    case "VMOptimizationIsAvailable":
                        serializerHashTable.Add(key, optimization[key]);
                        break;
                    case "OptimizedStartup":
                        serializerHashTable.Add(key, optimization[key]);
                        break;
                }
            }
        }
        return serializerHashTable;
    }
    
    /// <summary>
    /// Builds one NetworkSetting for each posted NIC number and connects them all to the group in
    /// one call. Any non-empty `vlantag` marks them tagged.
    /// </summary>
    private void SaveNetwork()
    {
        Guid serverGroupId = TALTANORUtility.StringToGuid(Request["id"]);
        String[] nicNumbers = TALTANORUtility.StringSplit(Request["NICNumber"]);
        bool tagType = true;
        if (string.IsNullOrEmpty(Request["vlantag"]))
        {
            tagType = false;
        }
        String addType = Request["addType"];
        NetworkSetting[] networkSettings = new NetworkSetting[nicNumbers.Length];

        // With "network", every NIC shares one Network object that carries the chosen id.
        if ("network".Equals(addType))
        {
            Network network = new Network();
            network.Identifier = TALTANORUtility.StringToGuid(Request["networklistcombox"]);
            for (int i = 0; i < nicNumbers.Length; i++)
            {
                networkSettings[i] = new NetworkSetting();
                networkSettings[i].NicNumber = TALTANORUtility.ParseStringToInt(nicNumbers[i]);
                networkSettings[i].Network = network;
                networkSettings[i].TagType = tagType;
            }
        }
        // With "vlan", each NIC gets its own Network named after the VLAN and one port VLAN
        // definition. The VLAN value is read as parts [1] for the number and [2] for the name, and
        // the switch value as [1] for the name and [2] for the type. For example "x/100/V100"
        // gives PrimaryId 100 and name "V100".
        if ("vlan".Equals(addType))
        {
            for (int i = 0; i < nicNumbers.Length; i++)
            {
                String[] switchNames = TALTANORUtility.StringSplit(Request["switchlistcombox"], '/');
                String[] vlans = TALTANORUtility.StringSplit(Request["vlanlistcombox"], '/');
                networkSettings[i] = new NetworkSetting();
                networkSettings[i].Network = new Network();
                networkSettings[i].NicNumber = TALTANORUtility.ParseStringToInt(nicNumbers[i]);
                networkSettings[i].Network.Name = vlans[2];
                networkSettings[i].TagType = tagType;
                VlanDefinition vlanDefinition = new VlanDefinition();
                vlanDefinition.Name = vlans[2];
                vlanDefinition.Type = VlanType.Port;
                vlanDefinition.PrimaryId = TALTANORUtility.ParseStringToInt(vlans[1]);
                vlanDefinition.SwitchName = switchNames[1];
                vlanDefinition.SwitchType = (NetworkDeviceType)TALTANORUtility.ConvertStringToEnum(typeof(NetworkDeviceType), switchNames[2]);
                // Clears any existing definitions so each setting carries exactly the one VLAN
                // built above.
                networkSettings[i].VlanDefinitions.Clear(); networkSettings[i].VlanDefinitions.Add(vlanDefinition);
            }
        }

        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        manager.ConnectNetworkSettingToGroup(serverGroupId, networkSettings);

    }
	private void DeleteNetwork()
    {	
		 Guid serverGroupId = TALTANORUtility.StringToGuid(Request["id"]);
         // Parses every selected network row into one setting per NIC and disconnects them from
         // the group in one call.
         List<NetworkSetting> nSettings = GetNetWorkSettingsFromRequest();
         if (nSettings != null)
         {
             INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
             manager.DisconnectNetworkSettingFromGroup(serverGroupId, nSettings.ToArray());
         }
	}
	
    /// <summary>
    /// Each entry is expected as id/NICs/tag. The first 32 characters of the id are converted, the
    /// NIC numbers are separated by '|' and the tag must be "true" or "false". For example
    /// "…/1|3/true" gives two tagged settings, one for NIC 1 and one for NIC 3.
    /// </summary>
    private List<NetworkSetting> GetNetWorkSettingsFromRequest()
    {
        string networks = Request["selected"];
        string[] networkArray = networks.Split(SPLIT_VLANS.ToCharArray());
        List<NetworkSetting> networkSettings = new List<NetworkSetting>();

        foreach (string str in networkArray)
        {
            string[] networkInfos = str.Split('/');
            Guid networkId = TALTANORUtility.StringToGuid(networkInfos[0].Substring(0, 32));
            string[] nics = networkInfos[1].Split('|');
            foreach (string nic in nics)
            {
                NetworkSetting setting = new NetworkSetting();
                setting.NicNumber = TALTANORUtility.ParseStringToInt(nic);
                setting.Network = new Network();
                setting.Network.Identifier = networkId;
                setting.TagType = bool.Parse(networkInfos[2]);
                networkSettings.Add(setting);
            }
        }
        return networkSettings;
    }

    /// <summary>
    /// Offers NIC numbers 1 through GetNICMaxValue, with the same number as name, id and action. A
    /// maximum of 0 or less gives an empty combo box.
    /// </summary>
    private TALTANORMenu InitNICCombox()
    {
        TALTANORMenu nicCombox = new TALTANORMenu();
        nicCombox.id = "nicNumSelect";

        int max = TALTANORUtility.GetNICMaxValue();
        for (int i = 1; i <= max; i++)
        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.name = i.ToString();
            item.id = i.ToString();
            item.action = i.ToString();

            nicCombox.Add(item);
        }
        return nicCombox;
    }

    private void InitNetworkByModelId(Hashtable serializerHashTable,Guid modelId)
    {
        serializerHashTable.Add("networklist", NetworkUtility.InitNetworkSettingListTable(modelId));
    }

    /// <summary>
    /// Loads the model's stored host profile and returns its OS to the caller through `osType`. The
    /// profile and its OsCustomSetting must exist. The "profileid" entry from InitProfileInfo
    /// selects the current profile in both combo boxes.
    /// </summary>
    private Hashtable InitHostProfileInfo(ref OperatingSystemType osType,  string modelIdentifier, Guid groupId, ServerGroupType machineType)
    {
        IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        Guid modelId = TALTANORUtility.StringToGuid(modelIdentifier);
        Hashtable serializerHashTable = new Hashtable();
        CustomProfile profile = profileManager.GetHostProfile(ElementType.ServerGroup, modelId);
        osType = profile.OsCustomSetting.OperatingSystemType;
        serializerHashTable = HostProfileUtility.InitProfileInfo(profile, osType, ElementType.ServerGroup, modelId);

        serializerHashTable.Add("ostype", ModelUtility.ConvertOsTypeToString(osType));
        serializerHashTable.Add("ostypelistcombox", HostProfileUtility.initOSTypeComboxinOperatingView(osType, machineType));
        serializerHashTable.Add("hostprofilelistcombox", HostProfileUtility.InitHostProfileListCombox(osType, TALTANORUtility.StringToGuid((string)serializerHashTable["profileid"]), modelId, ElementType.ServerGroup));
        serializerHashTable.Add("hostprofileandmodellistcombox", HostProfileUtility.InitHostProfileAndModelListCombox(osType, TALTANORUtility.StringToGuid((string)serializerHashTable["profileid"]), modelId, ElementType.ServerGroup));
        return serializerHashTable;
    }
    /// <summary>
    /// Returns false only when the OS contains the HP-UX, Linux or LinuxIpf flag and the model is
    /// not a VMServer. Callers then hide the license field and do not use the license. For example
    /// Linux on a VM model gives false, and Linux on a VMServer model gives true.
    /// </summary>
    private bool CheckGroupAndModelTypeforESXLisence(OperatingSystemType osType)
    {
        if (((osType & OperatingSystemType.Hpux) == OperatingSystemType.Hpux
                    || (osType & OperatingSystemType.Linux) == OperatingSystemType.Linux
                    || (osType & OperatingSystemType.LinuxIpf) == OperatingSystemType.LinuxIpf))
        {
            if (modelTypeOfGroup != ServerGroupType.VMServer)
            {
                return false;
            }
        }
        return true;
    }
}
