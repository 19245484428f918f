/*
 * Answers the group property settings page's requests. Page_Load reads "id" and "action", loads
 * the server group and its default model, runs one switch branch that fills a Hashtable, and
 * writes that table as JSON. The "showpage" branch builds the whole page through
 * GetSerializerHashTableForShowPage, which calls helpers for general data, policies, resource
 * pools, software, network, storage, monitoring, and host and machine profiles; the output changes
 * with the group's model type. Other branches either refresh one part or save a change and return
 * the rebuilt table. The modelType field is shared: showpage sets it through a ref argument and
 * changeos sets it from the default model, before later helpers read it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Profile;
using System.Web.Compilation;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using System.Web.Caching;
using WebConsole.Business;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.DataAccess;
using Spring.Objects.Factory;
using Spring.Context;
using log4net;
using MachineUtility = WebConsole.Web.Util.MachineUtility;
using NetworkUtility = WebConsole.Web.Util.NetworkUtility;
using StorageUtility = WebConsole.Web.Util.StorageUtility;
using LoadBalancerGroup = ZenvoNor.Model.LoadBalancerGroup;
using CustomProperty = ZenvoNor.Model.CustomProperty;
using DeviceVlan = ZenvoNor.Model.DeviceVlan;
using DiskArray = ZenvoNor.Model.DiskArray;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;
using Policy = ZenvoNor.Model.Policy;
using ServerGroup = ZenvoNor.Model.ServerGroup;

public partial class Operating_Action_GroupPropertySettingAction : TALTANORPage
{
	/// <summary>
	/// Logger named after the page class's simple name rather than its full name.
	/// </summary>
	private static readonly ILog logger = LogManager.GetLogger(typeof(Operating_Action_GroupPropertySettingAction).Name);
	/// <summary>
	/// Model type of the group, shared by the helpers within one request. In showpage it is set by
	/// FilterDefaultModel through ref, and in changeos from defaultModel.Type; other branches leave
	/// it at the enum's default value.
	/// </summary>
	private ServerGroupType modelType;

	/// <summary>
	/// 页面核心事件加载，根据页面指定的action进行相应的操作
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	protected void Page_Load(object sender, EventArgs e)
    {
        // "action" selects the switch branch and "id" names the server group as a Guid string; id
        // is read again from Request in several helpers below.
        string action = Request["action"];
        string groupId = Request["id"];
		IGroupManager groupManager = null;
        // Managers come from the Spring application context kept in application state under
        // "AppContext", looked up by the interface's simple name.
        IApplicationContext context = Application["AppContext"] as IApplicationContext;
        groupManager = context.GetObject(typeof(IGroupManager).Name) as IGroupManager;
        ServerGroup group = null;
        ServerGroup defaultModel = null;
        Hashtable hashtable = new Hashtable();
        // The group and its default model are loaded only when id is present and converts to a
        // non-empty Guid; otherwise both stay null and the request ends with no output.
        if (!string.IsNullOrEmpty(groupId))
        {
            Guid groupGuid = TALTANORUtility.StringToGuid(groupId);

            if (!groupGuid.Equals(Guid.Empty))
            {
                group = groupManager.QueryGroupById(TALTANORUtility.StringToGuid(groupId));
                // The restriction, optimization and changeos branches below dereference
                // defaultModel, so they depend on this lookup.
                defaultModel = ModelUtility.GetDefaultModel(TALTANORUtility.StringToGuid(groupId));
            }
        }
        // A missing group, or one with an empty Identifier, ends the request without writing a
        // response.
        if (group != null) {
            if (!group.Identifier.Equals(Guid.Empty)) {
                // With an empty action the switch is skipped, but the still-empty hashtable is
                // serialized and written below.
                if (!string.IsNullOrEmpty(action))
                {
                    switch (action)
                    {
                        case "showpage":
                            // showpage replaces the hashtable with the full page data rather than
                            // adding to it.
                            hashtable = GetSerializerHashTableForShowPage(group);
                            break;
                        case "showexternalsoftwaretable":
                            string softwareType = Request["type"];
                            // On the first request no type is sent, so "0" is used and the
                            // software-type combo box is returned too; later requests that pass
                            // type receive only the table.
                            if (string.IsNullOrEmpty(softwareType))
                            {
                                softwareType = "0";
                                hashtable.Add("softwareTypeComboBox", ScenarioUtility.CreateSoftwareTypeComboBox(softwareType, "softwareTypeComboBox"));
                            }
                            string softTime = Request["time"];
                            // Same pattern for the scenario point: when time is absent,
                            // "OnlineGroup" is used and the point combo box is returned once.
                            if (string.IsNullOrEmpty(softTime))
                            {
                                softTime = "OnlineGroup";
                                hashtable.Add("softTimeComboBox", ScenarioUtility.GetScenarioPointCombobox("softTimeComboBox", "group"));
                            }
                            // The list is filtered by software type and scenario point, and
                            // excludes what the client already lists in "existsofts".
                            SoftwareDetail[] tempSoftware = GetExternalSoftware(softwareType, softTime);
                            hashtable.Add("ExternalSoftwareListTable", ScenarioUtility.InitExternalSoftwaresTable(tempSoftware));
                            break;
                        case "showexternalvlan":
                            hashtable = GetSerializerHashTableForShowExternalVlanInfor(group);
                            break;
                        case "updatavlanlistcombox":
                            // switchIdentifier is a '/'-separated value whose first part is the
                            // switch Guid; the third part is read too, so the value must have at
                            // least three parts or the index throws.
                            if (null != Request["switchIdentifier"])
                            {
                                string[] switchInfo = TALTANORUtility.StringSplit(Request["switchIdentifier"], '/');
                                Guid switchId = TALTANORUtility.StringToGuid(switchInfo[0]);
                                string devicetype = switchInfo[2];
                                INetworkDeviceManager networkDeviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
                                DeviceVlanCollection vlanList = networkDeviceManager.EnumerateVLANBySwitchId(switchId);
                                // VLANs are sorted by name, matching the order showexternalvlan
                                // gives the first switch's list.
                                vlanList.Sort(new Comparison<DeviceVlan>(TALTANORComparison.CompareDeviceVlanByName));
                                hashtable.Add("VlanList", NetworkUtility.InitVlanListCombox(vlanList));
                            }
                            break;
                        case "showexternalloadbalancergrouptable":
                            hashtable = GetSerializerHashTableForShowExternalLbGroupTable(group);
                            break;
                        case "ChangeImage":
                            // Only the first 32 characters of templateid are converted, which is
                            // the length of a Guid written in "N" format without dashes; anything
                            // after them is ignored.
                            Guid templateId = TALTANORUtility.StringToGuid(Request["templateid"].Substring(0,32));
                            TALTANORTableView imageListTable = ScenarioUtility.InitimageListTableNoLink(templateId);
                            hashtable.Add("imagechangetable", imageListTable);
                            break;
                        case "editcommandoption":
                            Guid softwareDetailId = TALTANORUtility.StringToGuid(Request["softwareid"]);
                            // The scenario point string is parsed into the ScenarioPoint enum;
                            // InitCommandOptionTable writes its results straight into hashtable.
                            ScenarioPoint scenarioPoint = (ScenarioPoint)TALTANORUtility.ConvertStringToEnum(typeof(ScenarioPoint), Request["scenarioPointStr"]);
                            ScenarioUtility.InitCommandOptionTable(TALTANORUtility.StringToGuid(groupId), softwareDetailId, scenarioPoint, hashtable);
                            break;
                        // The monitoring settings are saved first and then read back, so the
                        // returned data shows what was stored.
                        case"saveperformancemonitor":
                            Guid modelId = TALTANORUtility.StringToGuid(groupId);
                            this.UpdateProformanceMonitor(modelId);
                            hashtable.Add ("proformanceMonitor", GroupUitlity.initPerformanceMonitor(modelId, ElementType.ServerGroup));
                            break;

                        case "adddisk":
                            // adddisk only supplies the disk array list to pick from.
                            hashtable.Add("diskarrayComboBox", StorageUtility.InitDiskArrayList());
                            break;
                        // Lists the volumes not yet used on the chosen disk array, paged by the
                        // row count taken from maxRow or from the stored
                        // "GroupPropertySetting.Storage.PageSizes" setting under "Operting".
                        case "changestorage":
                            hashtable.Add("profilesource", TALTANORUtility.ConvertEnumTypeToString(ProfileSource.Group));
                            Guid diskarrayId = TALTANORUtility.StringToGuid(Request["diskarrayId"]);
                            DiskVolume[] diskvolumes= StorageUtility.GetUnusedDiskVolume(diskarrayId, false);
                            int currentrow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Operting", "GroupPropertySetting.Storage.PageSizes");
                            hashtable.Add("rowsdata", TALTANORUtility.CreatePageSizeSelectComboBox("diskVolumeTableMaxRow", currentrow.ToString(), "Operting", "GroupPropertySetting.Storage.PageSizes"));
                            TALTANORTableView diskvolumeListTable = StorageUtility.InitDiskVolumeListTable(diskvolumes,currentrow, false);
                            hashtable.Add("diskvolumelisttable", diskvolumeListTable);
                            DiskArray diskarray = StorageUtility.GetDiskArray(diskarrayId);
                            // diskarraytype is always added, as an empty string when the array is
                            // not found, so the client can rely on the key.
                            if (null != diskarray)
                            {
                                hashtable.Add("diskarraytype", diskarray.Type);
                            }
                            else
                            {
                                hashtable.Add("diskarraytype", "");
                            }
                            // The table view is also stored under the key "diskvoluemtable",
                            // spelled as here; any code reading it back must use the same key.
                            TALTANORUtility.SaveDetailTableView(diskvolumeListTable, "diskvoluemtable");

                            break;
                        case "editdisk":

                            // Fetches the host disk being edited for the group profile; a NetApp
                            // array additionally sends its host address as "netappip".
                            HostDiskInformation editdiskInfo = StorageUtility.GetHostDisk(ProfileSource.Group);
                            if (editdiskInfo.DiskArray.Type == "NetAppStorage")
                            {
                                hashtable.Add("netappip", editdiskInfo.HostAddress);
                            }
                            StorageUtility.InitEditDiskValue(hashtable, editdiskInfo, ProfileSource.Group);
                            hashtable.Add("action", "editdisk");
                            hashtable.Add("profilesource", TALTANORUtility.ConvertEnumTypeToString(ProfileSource.Group));

                            break;
                        case "savestorage":

                            // After saving, the storage table is rebuilt from stored data with 10
                            // rows per page and the same "storagetable" key that showpage uses, so
                            // both produce the same table.
                            StorageUtility.SaveStorage(ProfileSource.Group);
                            Dictionary<ProfileSource, HostDiskInformation[]> data = StorageUtility.GetHostDiskInformation(Request["id"], ProfileSource.Group, Guid.Empty);
                            TALTANORTableView storageTableData = StorageUtility.InitServerGroupStorageTable(data[ProfileSource.Group], 10);
                            hashtable.Add("storagelisttable", storageTableData);
                            TALTANORUtility.SaveDetailTableView(storageTableData, "storagetable");

                            break;
                        // The three delete branches and enabledrule rebuild the restriction table
                        // for the default model with the "group" scope; only the delete branches
                        // also return the default model id.
                        case"deleterestrictionlist":
                            RestrictionGroupUtility.DeleteRestriction();
                            RestrictionGroupUtility.UpdateRestrictionTable(TALTANORUtility.GuidToString(defaultModel.Identifier), defaultModel, hashtable, "group");
                            hashtable.Add("defaultModelIdStr", TALTANORUtility.GuidToString(defaultModel.Identifier));
                            break;
                         case"deletevmgrouplist":
                            RestrictionGroupUtility.DeleteRestrictionGroupList();
                            RestrictionGroupUtility.UpdateRestrictionTable(TALTANORUtility.GuidToString(defaultModel.Identifier), defaultModel,  hashtable, "group");
                            hashtable.Add("defaultModelIdStr", TALTANORUtility.GuidToString(defaultModel.Identifier));
                            break;
                         case"deletevmsgrouplist":
                            RestrictionGroupUtility.DeleteRestrictionGroupList();
                            RestrictionGroupUtility.UpdateRestrictionTable(TALTANORUtility.GuidToString(defaultModel.Identifier), defaultModel,  hashtable, "group");
                            hashtable.Add("defaultModelIdStr", TALTANORUtility.GuidToString(defaultModel.Identifier));
                            break;
                         case"enabledrule":
                            RestrictionGroupUtility.EnabledRule(defaultModel.Identifier);
                            RestrictionGroupUtility.UpdateRestrictionTable(TALTANORUtility.GuidToString(defaultModel.Identifier), defaultModel, hashtable, "group");
                            break;
                         case"saveoptimization":
                            RestrictionGroupUtility.updateOptimizationSetting(defaultModel);
                            hashtable.Add("defaultModelIdStr", TALTANORUtility.GuidToString(defaultModel.Identifier));
                            break;
                          case "changeos":
                           // showpage does not run in this request, so modelType is taken from the
                           // default model here before the license check below reads it.
                           Guid groupOrBladeId = TALTANORUtility.StringToGuid(Request["id"]);
                            modelType = defaultModel.Type;
                           string ostype = Request["ostype"];
                           OperatingSystemType operatingtype = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), ostype);
                           var profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
                           CustomProfile customProfile = profileManager.GetHostProfile(ElementType.ServerGroup, groupOrBladeId);
                           // A stored profile for another OS type is dropped, so InitProfileInfo
                           // builds fresh values for the requested OS instead of showing another
                           // OS's settings.
                           if (null != customProfile && null != customProfile.OsCustomSetting)
                           {
                               if (customProfile.OsCustomSetting.OperatingSystemType != operatingtype)
                               {
                                   customProfile = null;
                               }
                           }
                           hashtable = HostProfileUtility.InitProfileInfo(customProfile, operatingtype, ElementType.ServerGroup, groupOrBladeId);
                           // Both profile combos get Guid.Empty where showpage passes the stored
                           // profile id.
                           hashtable.Add("hostprofilelistcombox", HostProfileUtility.InitHostProfileListCombox(operatingtype, Guid.Empty, groupOrBladeId, ElementType.ServerGroup));
                           hashtable.Add("hostprofileandmodellistcombox", HostProfileUtility.InitHostProfileAndModelListCombox(operatingtype, Guid.Empty, groupOrBladeId, ElementType.ServerGroup));
                           // OperatingSystemType is tested as bit flags; the license area is
                           // hidden for Linux unless the group is a VMServer. Unlike showpage,
                           // only the Linux bit is checked here.
                           if ((operatingtype & OperatingSystemType.Linux) == OperatingSystemType.Linux&& modelType != ServerGroupType.VMServer)
                           {
                               hashtable.Add("isHideLicense", true);
                           }   
                           hashtable.Add("osType", ostype);
                           break;
                        case "addPolicy":
                           // policyids is the comma-separated list of policies the client already
                           // shows; it stays null when absent.
                           string[] existPolicyIds = null;
                           if (!string.IsNullOrEmpty(Request["policyids"]))
                           {
                               existPolicyIds = Request["policyids"].Split(new char[] { ',' });
                           }
                           TALTANORMenu[] policyComboBoxList = ModelUtility.GetPolicyComboxList(null, existPolicyIds); 
                           // Only the last menu of the returned array is sent, under
                           // addcomboboxdata.
                           hashtable.Add("addcomboboxdata", policyComboBoxList[(policyComboBoxList.Length-1)]);
                            break;
                        case "refreshPolicy":
                           // C# switch sections share one scope, so refreshPolicy reuses the
                           // variables declared in addPolicy and must assign them here rather than
                           // declare them again.
                           existPolicyIds = null;
                            if (!string.IsNullOrEmpty(Request["policyids"]))
                            {
                                existPolicyIds = Request["policyids"].Split(new char[] { ',' });
                            }
                            policyComboBoxList = ModelUtility.GetPolicyComboxList(null, existPolicyIds);
                            hashtable.Add("policylistarray", policyComboBoxList);
                            break;
                        case "savecustom":
                            // savecustom saves the custom property rows and returns the rebuilt
                            // table.
                            this.SaveCustomSettings(hashtable, TALTANORUtility.StringToGuid(Request["id"]));
                            break;
                        default:
                            // An unknown action returns before Response.Write, so nothing is sent.
                            return;
                    }
                }
                // Every branch that breaks out of the switch, and the empty-action path, reaches
                // this single write of the collected hashtable.
                Response.Write(JsonSerializer.GetInstance().ToJson(hashtable));
            }
        }     
	}
    /// <summary>
    /// 修改性能监视设定
    /// </summary>
    /// <param name="modelIdentifier"></param>
	private void UpdateProformanceMonitor(Guid modelIdentifier)
        {
        // Loads the stored monitoring profile of the group, or starts a new one, applies the form
        // values, and always saves it back.
        var manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        MonitoringProfile monitoringProfile = manager.GetMonitoringProfile(ElementType.ServerGroup, modelIdentifier);
            if (null == monitoringProfile)
            {
                monitoringProfile = new MonitoringProfile();
                // A new profile starts with no extended parameters, so only the keys set below are
                // stored.
                monitoringProfile.ExtendedParameters.Clear();
            }
        // When "performanceenable" is present the group gets its own settings and TakeOverFlag is
        // false; when absent, only TakeOverFlag is set to true and the other stored values stay as
        // they were.
        if (!string.IsNullOrEmpty(Request["performanceenable"]))
        {
            monitoringProfile.TakeOverFlag = false;
            GroupUitlity.SetSelectedProfileName(monitoringProfile, Request["profilenameSelect"],modelIdentifier, ElementType.ServerGroup);
            monitoringProfile.ExtendedParameters["SysmonPerfManagerName"] = Request["sysmonservername"];
            monitoringProfile.ExtendedParameters["SysmonPerfPortNo"] = Request["sysmonportnumber"];
            monitoringProfile.ExtendedParameters["SysmonPerfAccountName"] = Request["machineaccout"];
            // A password is written only when updatemachinepassword is sent; otherwise the stored
            // password parameter is left untouched and the update flag is stored as "False".
            if (!string.IsNullOrEmpty(Request["updatemachinepassword"]))
            {
                monitoringProfile.ExtendedParameters["SysmonPerfAccountPassword"] = Request["machineaccountpassword"];
                // bool.ToString() yields "True" or "False", which is what the parameter stores.
                monitoringProfile.ExtendedParameters["SysmonPerfUpdatePassword"] = true.ToString();
            }
            else
            {
                monitoringProfile.ExtendedParameters["SysmonPerfUpdatePassword"] = false.ToString();
            }
        }
        else
        {
            monitoringProfile.TakeOverFlag = true;                       
        }
        // Saved in both branches, even when only TakeOverFlag changed.
        manager.SetMonitoringProfile(ElementType.ServerGroup, modelIdentifier, monitoringProfile);
  }
 

    /// <summary>
    /// 用来给ShowExternalLbGroupTable()提供SerializerHashTable
    /// </summary>
    /// <param name="serverG"></param>
    /// <returns></returns>
    private Hashtable GetSerializerHashTableForShowExternalLbGroupTable(ServerGroup serverG)
    {
        // The table holds only load-balancer groups not yet attached to this server group.
        Hashtable serializerHashTable = new Hashtable(){
                    {"ExternalLbGroupListTable",InitExternalLoadBalancerGroupListTable(serverG.Identifier)},
                    };
        return serializerHashTable;
    }

    /// <summary>
    /// 用来给showpage提供SerializerHashTable
    /// </summary>
    /// <returns></returns>
    /// <param name="group"></param>
    private Hashtable GetSerializerHashTableForShowPage(ServerGroup group)
    {
        Hashtable serializerHashTable = new Hashtable();
        // tabid is echoed back as TabIndex so the client can reopen the same tab.
        if (!string.IsNullOrEmpty(Request["tabid"]))
        {
            serializerHashTable.Add("TabIndex", Request["tabid"]);
        }
        var groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        serializerHashTable.Add("canchangemodeltype", groupManager.CanChangeGroupType(group.Identifier));
        // FilterDefaultModel returns the group's models other than the default and sets modelType
        // by ref. It must run before the general data, model list, network, storage and profile
        // steps below, because they all read modelType.
        ServerGroupCollection modelListExceptDefaultModel = ModelUtility.FilterDefaultModel(group.Identifier, ref modelType);
        ServerGroup defaultModel = ModelUtility.GetDefaultModel(group.Identifier);
        // The default model's priority is passed in; the general data turns it into a zero-based
        // index.
        InitSerializerHashTableByGeneralData(group, ref serializerHashTable, defaultModel.Priority);
        serializerHashTable.Add("NodePath", TALTANORUtility.GetNodepath(Request["id"]));
        // Only whether a default password exists is reported, as "true"; its value is not sent.
        if (group.DefaultPassword != null)
        {
            serializerHashTable.Add("HasSetAdminPassword", "true");
        }
        serializerHashTable.Add("ModelListTable", InitModelListTable(group, modelListExceptDefaultModel));
        serializerHashTable.Add("GroupModel",TALTANORUtility.ConvertEnumTypeToString(modelType));
        IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        SoftwareDetail[] allSoft = scenarioManager.EnumerateSoftwareDetailByServerGroupId(group.Identifier);
        // These ten scenario points are handed to GetSoftwareTables, which decides how the
        // software splits into the three tables below.
        ScenarioPoint[] grid1SoftTitle ={ScenarioPoint.OnlineGroup,ScenarioPoint.OfflineGroup,ScenarioPoint.AfterShutdown,
                                            ScenarioPoint.OnlineAtReplace,ScenarioPoint.OnlineAtAssign,
                                            ScenarioPoint.OnBackupImage,ScenarioPoint.OnRestoreImage,ScenarioPoint.Startup ,
                                            ScenarioPoint.OnApplyConfiguration,ScenarioPoint.OnReleaseConfiguration};
        // globalDeployFilePermissionList is static and shared by every request. The reset, fill
        // and table building stay inside one lock, so concurrent showpage requests running this
        // block do not interleave on it.
        lock (typeof(ScenarioUtility))
        {
        ScenarioUtility.globalDeployFilePermissionList = new List<DeployFilePermission>();
        ScenarioUtility.initDeployFilePermission(ScenarioUtility.globalDeployFilePermissionList,new List<SoftwareDetail>(allSoft));

        // Result indexes 0, 1 and 2 map to the internal, waiting and other software tables.
        List<SoftwareDetail>[] softwareTables = ScenarioUtility.GetSoftwareTables(allSoft, grid1SoftTitle);
        serializerHashTable.Add("internalsoftwarelisttable", ScenarioUtility.InitSoftwareTable(softwareTables[0]));
        serializerHashTable.Add("waitingsoftwarelisttable", ScenarioUtility.InitSoftwareTable(softwareTables[1]));
        serializerHashTable.Add("othersoftwarelisttable", ScenarioUtility.InitSoftwareTable(softwareTables[2]));
        }

        // Groups other than VM get network and storage tables; VM groups get isHideNetworkSetting
        // instead.
        if (modelType != ServerGroupType.VM)
        {
            serializerHashTable.Add("VlanListTable", NetworkUtility.InitNetworkSettingListTable(group.Identifier));
            Dictionary<ProfileSource, HostDiskInformation[]> data = StorageUtility.GetHostDiskInformation(Request["id"], ProfileSource.Group, Guid.Empty);
            // 10 rows per page and the "storagetable" key, matching the savestorage branch.
            TALTANORTableView storageTableData = StorageUtility.InitServerGroupStorageTable(data[ProfileSource.Group], 10);
            serializerHashTable.Add("storagelisttable", storageTableData);
            TALTANORUtility.SaveDetailTableView(storageTableData, "storagetable");

        }
        else
        {
            serializerHashTable.Add("isHideNetworkSetting", true);
        }
        serializerHashTable.Add("LbGroupListTable", InitLoadBalancerGroupListTable(group.Identifier));
        if (modelType != ServerGroupType.VM)
        {
            serializerHashTable.Add("ESMPROData", GroupUitlity.InitESMPROInfo(group));
        }
        // The same id the group was loaded by, parsed again from the request.
        Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);
        serializerHashTable.Add("InBandAliveMonitor", GroupUitlity.InitBandAliveMonitor(groupId, Guid.Empty));
        serializerHashTable.Add("proformanceMonitor", GroupUitlity.initPerformanceMonitor(groupId, ElementType.ServerGroup));
        // Machine profile data is built only for VM groups.
        if (modelType == ServerGroupType.VM)
        {
            serializerHashTable.Add("machineProfileInfo", InitMachineProfile());
        }
        // ostype starts as None and is replaced by InitHostProfileInfo when a stored OS setting
        // exists; the final value drives OSType and the license check below.
        OperatingSystemType ostype = OperatingSystemType.None;
        serializerHashTable.Add("hostprofileinfo", InitHostProfileInfo(ref ostype, modelType));
        serializerHashTable.Add("OSType", ModelUtility.ConvertOsTypeToString(ostype));

        // The license area is hidden for Linux, HP-UX or Linux IPF, each tested as a flag, except
        // on VMServer groups.
        if ((ostype & OperatingSystemType.Linux) == OperatingSystemType.Linux || (ostype & OperatingSystemType.Hpux) == OperatingSystemType.Hpux || (ostype & OperatingSystemType.LinuxIpf) == OperatingSystemType.LinuxIpf)
        {
            if (modelType != ServerGroupType.VMServer)
            {
                serializerHashTable.Add("isHideLicense", true); 
            }
        }
        // Only VMServer groups pass the group itself to the data center combo box; the others pass
        // null.
        if (modelType == ServerGroupType.VMServer)
        {
            serializerHashTable.Add("DataCenterList", ModelUtility.InitDataCenterListCombox(group));
        }
        else
        {
            serializerHashTable.Add("DataCenterList", ModelUtility.InitDataCenterListCombox(null));
        }

        // Datastores, restrictions, VM and VMS groups and optimization settings are sent only for
        // VMServer groups, all based on the default model.
        if (modelType == ServerGroupType.VMServer)
        {
            serializerHashTable.Add("datastorelist", StorageUtility.InitVMFSInfoTable(group.Identifier, ElementType.ServerGroup, ProfileSource.Group));
            RestrictionGroupUtility.AddRestrictionHashTable(serializerHashTable, defaultModel, "group");
            RestrictionGroupUtility.AddVMGroupHashTable(serializerHashTable, defaultModel, "group");
            RestrictionGroupUtility.AddVMSGroupHashTable(serializerHashTable, defaultModel, "group");
            serializerHashTable.Add("OptimizationInfo", InitSerializerHashTableForShowOptimizationInfo(defaultModel));
            serializerHashTable.Add("defaultModelIdStr", TALTANORUtility.GuidToString(defaultModel.Identifier));    
        }
        // The custom setting table is added for every model type, from the same builder savecustom
        // uses.
        serializerHashTable.Add("customsettinglisttable", MachineUtility.initCustomSettingListTable(groupId));
        return serializerHashTable;
    }
    /// <summary>
    /// Builds the machine profile data for a VM group: profile info, the model list, and two
    /// profile combo boxes based on the stored settings.
    /// </summary>
    private Hashtable InitMachineProfile()
    {
        Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);
        Hashtable machineProfileInfo = MachineProfileUtility.InitProfileInfo(ElementType.ServerGroup, groupId, Guid.Empty);
        int modelCount = 0;
        machineProfileInfo.Add("modelInfo", GroupUitlity.InitModelListForProfileSetting(groupId, ref modelCount));
        // GroupUitlity reports the model count through ref; with exactly one model the client is
        // told to hide the model combo box.
        if (modelCount == 1)
        {
            machineProfileInfo.Add("hidemodelcombobox", true);
        }
        MachineProfileSetting[] modelSettings = MachineProfileUtility.GetMachineProfileSettingByTagetId(ElementType.ServerGroup, TALTANORUtility.StringToGuid(Request["id"]));
        machineProfileInfo.Add("namedProfileAndModelProfileComboxInfo", MachineProfileUtility.GetSelectedProfileCombox(modelSettings));
        // Depends on InitProfileInfo having stored a Guid under "namedProfileIdentifier"; unboxing
        // a missing entry or a value of another type throws.
        machineProfileInfo.Add("namedProfileComboxInfo", MachineProfileUtility.GetSelectedProfileExceptModelCombox(modelSettings, (Guid)machineProfileInfo["namedProfileIdentifier"]));
        return machineProfileInfo;
    }
    /// <summary>
    /// Reads the group's stored host profile and returns it with the OS type, host profile and
    /// profile-and-model combo boxes. osType is set only when an OS setting is stored; otherwise
    /// the caller's value is kept.
    /// </summary>
    private Hashtable InitHostProfileInfo(ref OperatingSystemType osType, ServerGroupType machineType)
    {
        Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);
        var profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        CustomProfile customSetting = profileManager.GetHostProfile(ElementType.ServerGroup, groupId);
        
        if (customSetting != null && customSetting.OsCustomSetting != null)
        {
            osType = customSetting.OsCustomSetting.OperatingSystemType;
        }
        Hashtable ret = HostProfileUtility.InitProfileInfo(customSetting,osType, ElementType.ServerGroup, groupId);
        string osTypeS=ModelUtility.ConvertOsTypeToString(osType);
        ret.Add("ostypelistcombox", HostProfileUtility.initOSTypeComboxinOperatingView(osType,machineType));
        // The profile id that InitProfileInfo stored as a string is converted back to a Guid, so
        // both combo boxes preselect the stored profile; the cast requires a string or null under
        // "profileid".
        ret.Add("hostprofilelistcombox", HostProfileUtility.InitHostProfileListCombox(osType, TALTANORUtility.StringToGuid((string)ret["profileid"]), groupId, ElementType.ServerGroup));
        ret.Add("hostprofileandmodellistcombox", HostProfileUtility.InitHostProfileAndModelListCombox(osType, TALTANORUtility.StringToGuid((string)ret["profileid"]), groupId, ElementType.ServerGroup));
        return ret;
    }
    /// <summary>
    /// Adds the group's general data: parent, name, description, machine type, priority, policies,
    /// mail target, pool mode, scale settings, resource pool data and distribution data.
    /// </summary>
    private void InitSerializerHashTableByGeneralData(ServerGroup group, ref Hashtable serializerHashTable,int priority)
    {
        string parentGroupName = GetParentName(group);
        if (parentGroupName != null)
        {
            serializerHashTable.Add("ParentGroupName", parentGroupName);
        }
        if (group.Name != null)
        {
            serializerHashTable.Add("GroupName", group.Name);
        }
        if (group.Description != null)
        {
            serializerHashTable.Add("GroupDescription", group.Description);
        }
        // The machine type combo uses modelType's enum name, so FilterDefaultModel must already
        // have set it.
        serializerHashTable.Add("machinetype", ModelUtility.InitMachineTypeListCombobox(modelType.ToString()));
        // Priority is 1-based and PriorityIndex 0-based: priority 3 sends "2"; zero or a negative
        // priority sends no key.
        if (priority > 0)
        {
            serializerHashTable.Add("PriorityIndex", (priority-1).ToString());
        }

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // Stored policies of the group; the list is combined with any ids the client sends when
        // the combo boxes are built.
        List<Policy> policylists = groupManager.EnumeratePolicyOfGroup(group.Identifier)?.ToList();
        string[] existPolicyIds = null;
        if (!string.IsNullOrEmpty(Request["policyids"]))
        {
            existPolicyIds = Request["policyids"].Split(new char[] { ',' });
        }
        var policyComboBoxList=ModelUtility.GetPolicyComboxList(policylists,existPolicyIds);
        
            serializerHashTable.Add("policylistarray", policyComboBoxList);



        // Row count for the policy list: the ids the client sent win, otherwise the stored count,
        // with a minimum of 1. For example, "a,b" sent gives 2; nothing sent and 0 stored gives 1;
        // 3 stored gives 3.
        if (existPolicyIds != null && existPolicyIds.Length > 0)
        {
            serializerHashTable.Add("policylength", existPolicyIds.Length);
        }
        else if(policylists.Count==0)
        {
            serializerHashTable.Add("policylength",1);
        }
        else
        {
            serializerHashTable.Add("policylength", policylists.Count);
        }
        // disablePolicyRowNumber is converted to an int and passed back as disablepolicyrow.
        if (!string.IsNullOrEmpty(Request["disablePolicyRowNumber"]))
        {
            serializerHashTable.Add("disablepolicyrow",TALTANORUtility.ParseStringToInt(Request["disablePolicyRowNumber"]));
        }
        if (group.MailTo != null)
        {
            serializerHashTable.Add("MailTo", group.MailTo);
        }
        serializerHashTable.Add("PoolServerMode", group.PoolServerSearchMode.ToString());
        // InitScaleOutScaleIn adds its keys into the same table through ref.
        GroupUitlity.InitScaleOutScaleIn(group, ref serializerHashTable);
        initResourcePoolItemsData(serializerHashTable, group);
        serializerHashTable.Add("operDistributeData", GroupUitlity.CreateOperDisDataHasNothingCombox(group));
    }

    /// <summary>
    /// Both branches add the same three keys. VM groups use the group's ResourceGroupId and pass
    /// the group itself to the DPM and optimization combos; other groups pass Guid.Empty and null.
    /// </summary>
    private void initResourcePoolItemsData(Hashtable dataSerializer, ServerGroup group)
    {
        if (modelType == ServerGroupType.VM)
        {
            Guid resourceGroupId = group.ResourceGroupId;
            TALTANORMenu resourcePool = GroupUitlity.GetResourcePoolInfor(group.Identifier, resourceGroupId, false);
            dataSerializer.Add("resourcepool", resourcePool);
            TALTANORMenu dpmServer = GroupUitlity.GetDpmManagerListComboxBySubGroup(group);
            dataSerializer.Add("dpmserver", dpmServer);
            dataSerializer.Add("optimizedSelected", GroupUitlity.CreateOptimizedCombox(group));
        }
        else
        {
            TALTANORMenu resourcePool = GroupUitlity.GetResourcePoolInfor(group.Identifier, Guid.Empty, false);
            dataSerializer.Add("resourcepool", resourcePool);
            TALTANORMenu dpmServer = GroupUitlity.GetDpmManagerListComboxBySubGroup(null);
            dataSerializer.Add("dpmserver", dpmServer);
            dataSerializer.Add("optimizedSelected", GroupUitlity.CreateOptimizedCombox(null));
        }
    }

    /// <summary>
    /// 用来给showexternalvlan提供SerializerHashTable
    /// </summary>
    /// <param name="group"></param>
    /// <returns></returns>
    private Hashtable GetSerializerHashTableForShowExternalVlanInfor(ServerGroup group)
    {
        // Builds the network list, a list of managed general switches and switch blades, and the
        // VLAN combo for the first switch in that list.
        Hashtable serializerHashTable = new Hashtable();
        INetworkDeviceManager networkDeviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        serializerHashTable.Add("NetworkList", NetworkUtility.InitNetworkList(group.Identifier));
        NetworkDeviceType[] switchTypes = { NetworkDeviceType.GeneralSwitch, NetworkDeviceType.SwitchBlade };
        NetworkDevice[] switchList = networkDeviceManager.EnumerateManagedNetworkDeviceByType(switchTypes);
        serializerHashTable.Add("SwitchList", NetworkUtility.InitSwitchList(switchList));
        // The VLANs of the first switch are sorted by name. With no switches, switchtype is sent
        // empty and the VLAN combo is built from null; switchtype is added only in that case.
        if (switchList != null && switchList.Length > 0)
        {
            DeviceVlanCollection vlanList = networkDeviceManager.EnumerateVLANBySwitchId(switchList[0].Identifier);
            vlanList.Sort(new Comparison<DeviceVlan>(TALTANORComparison.CompareDeviceVlanByName));
            serializerHashTable.Add("VlanList", NetworkUtility.InitVlanListCombox(vlanList));
        }
        else
        {
            serializerHashTable.Add("switchtype", "");
            serializerHashTable.Add("VlanList", NetworkUtility.InitVlanListCombox(null));
        }
        return serializerHashTable;
    }

    /// <summary>
    /// Returns the parent group's name. A root group (empty ParentGroupId) or a parent that cannot
    /// be found falls back to the localized "Text_None" string from the "Messages" global
    /// resources.
    /// </summary>
    private string GetParentName(ServerGroup group)
    {
        string parentName = null;
        if (!group.ParentGroupId.Equals(Guid.Empty))
        {
            // The group manager comes straight from the application context here, as in Page_Load,
            // rather than through GetManagerByType.
            IApplicationContext context = Application["AppContext"] as IApplicationContext;
            IGroupManager groupManager = context.GetObject(typeof(IGroupManager).Name) as IGroupManager;
            ServerGroup parentGroup = groupManager.QueryGroupById(group.ParentGroupId);
            if (parentGroup != null)
            {
                parentName = parentGroup.Name;
            }
        }
        if (parentName == null)
        {
            parentName = (string)GetGlobalResourceObject("Messages", "Text_None");
        }
        return parentName;
    }

    /// <summary>
    /// Returns the first model's type as a string, or null when the list is null or empty.
    /// </summary>
    private string GetGroupType(ServerGroup group, ServerGroupCollection modelListAtGroup)
    {
        string groupType = null;
        if (modelListAtGroup != null && modelListAtGroup.Count > 0)
        {
            groupType = TALTANORUtility.ConvertEnumTypeToString(modelListAtGroup[0].Type);
        }
        return groupType;
    }

    /// <summary>
    /// 用于initModelListTable提供TableView
    /// </summary>
    /// <param name="serverG"></param>
    /// <param name="modelListExceptDefaultModel"></param>
    /// <returns></returns>

    private TALTANORTableView InitModelListTable(ServerGroup serverG,ServerGroupCollection modelListExceptDefaultModel)
    {
       // Row ids are built from the same collection in the same order, so each model lines up with
       // its own row id.
       TALTANORTableView tableView = new TALTANORTableView();
       ModelListTableModel tableModel = new ModelListTableModel(this, serverG.Identifier, 4);

        tableModel.SetObjects(modelListExceptDefaultModel.ToArray(), setRowsId(modelListExceptDefaultModel));
        tableView.tableModel = tableModel;
        return tableView;
    }
    private String[] setRowsId(ServerGroupCollection groupList)
    {
        List<String> rows = new List<string>();
        foreach (ServerGroup group in groupList)
        {
            // "N" format gives 32 hex digits without dashes, the same row id form used for
            // load-balancer groups.
            rows.Add(group.Identifier.ToString("N"));
        }
        return rows.ToArray();
    }
    /// <summary>
    /// 用于InitLoadBalancerGroupListTable提供TableView
    /// </summary>
    /// <param name="targetObjectId"></param>
    /// <returns></returns>
    private TALTANORTableView InitLoadBalancerGroupListTable(Guid targetObjectId)
    {
        // Lists the load-balancer groups attached to the given server group.
        TALTANORTableView tableView = new TALTANORTableView();
        LoadBalancerGroupListTableModel tableModel = new LoadBalancerGroupListTableModel(7);
        IGroupManager groupManager = null;
        groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        LoadBalancerGroupCollection loadBalancerGroupCollection = groupManager.EnumerateLoadBalancerGroupByServerGroupId(targetObjectId);
        tableModel.SetObjects(loadBalancerGroupCollection.ToArray(), LoadBalancerGroupListTableRowId(loadBalancerGroupCollection.ToArray()));
        tableView.tableModel = tableModel;
        return tableView;
    }
    /// <summary>
    /// 用于ShowExternalLbGroupTable()提供TableView
    /// </summary>
    /// <param name="targetObjectId"></param>
    /// <returns></returns>
    private TALTANORTableView InitExternalLoadBalancerGroupListTable(Guid targetObjectId)
    {
        // Returns every load-balancer group not attached to the server group: with all groups {A,
        // B, C} and attached {B}, the table holds A and C. The two empty collections created first
        // are replaced by the manager results.
        TALTANORTableView tableView = new TALTANORTableView();
        LoadBalancerGroupListTableModel tableModel = new LoadBalancerGroupListTableModel(7);
        IGroupManager groupManager = null;
        LoadBalancerGroupCollection loadBalancerGroupCollectionOfServerGroup = new LoadBalancerGroupCollection();
        LoadBalancerGroupCollection loadBalancerGroupCollectionOfAll = new LoadBalancerGroupCollection();
        groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        loadBalancerGroupCollectionOfServerGroup = groupManager.EnumerateLoadBalancerGroupByServerGroupId(targetObjectId);
        loadBalancerGroupCollectionOfAll = groupManager.EnumerateLoadBalancerGroup();
        List<Guid> loadBalancerGroupIdOfServerGroup = new List<Guid>();
        foreach (LoadBalancerGroup lbGroup in loadBalancerGroupCollectionOfServerGroup)
        {
            loadBalancerGroupIdOfServerGroup.Add(lbGroup.Identifier);
        }
        List<LoadBalancerGroup> finalLoadBalancerGroups = new List<LoadBalancerGroup>();
        foreach (LoadBalancerGroup lbGroup in loadBalancerGroupCollectionOfAll)
        {
            // List.Contains scans linearly, so the work grows with attached count times total
            // count.
            if (!loadBalancerGroupIdOfServerGroup.Contains(lbGroup.Identifier))
            {
                finalLoadBalancerGroups.Add(lbGroup);
            }
        }
        tableModel.SetObjects(finalLoadBalancerGroups.ToArray(), LoadBalancerGroupListTableRowId(finalLoadBalancerGroups.ToArray()));
        tableView.tableModel = tableModel;
        return tableView;
    }
     /// <summary>
    /// 得到每一条记录的id
    /// </summary>
    /// <param name="vloadBalancerGroupList"></param>
    /// <returns></returns>
    private String[] LoadBalancerGroupListTableRowId(LoadBalancerGroup[] vloadBalancerGroupList)
    {
        // Builds one "N"-format id per load-balancer group, in array order; a null or empty array
        // gives an empty result.
        List<String> rows = new List<string>();
        if (vloadBalancerGroupList != null && vloadBalancerGroupList.Length > 0)
        {
            for (int i = 0; i < vloadBalancerGroupList.Length; i++)
            {
                rows.Add(vloadBalancerGroupList[i].Identifier.ToString("N"));
            }
        }
        return rows.ToArray();
    }
    /// <summary>
    /// Converts the type string and scenario point, takes the ids of software the client already
    /// lists in "existsofts" for that point, and filters the software of that type to leave those
    /// ids out.
    /// </summary>
    private SoftwareDetail[] GetExternalSoftware(string type, string point)
    {
        IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        ScenarioPoint tempPoint = ScenarioUtility.StringTOScenarioPoint(point);
        SoftwareGroupType tempType = (SoftwareGroupType)TALTANORUtility.ConvertStringToEnum(typeof(SoftwareGroupType), type);
        List<Guid> existSoftId = ScenarioUtility.GetDistributedSoftwareInfo(Request["existsofts"], null, tempPoint);
        SoftwareDetail[] vSoftS = ScenarioUtility.SoftwareFilter(tempType, existSoftId);
        return vSoftS;
    }
    private Hashtable InitSerializerHashTableForShowOptimizationInfo(ServerGroup subGroup)
    {
        // The start-level distribution combo is always added; the load bounds and other parameters
        // follow.
        Hashtable serializerHashTable = new Hashtable();
        Dictionary<string, string> extendedParameters = subGroup.ExtendedParameters;
        serializerHashTable.Add("vmDisLevelofStartData", GroupUitlity.CreateOperDisDataCombox(subGroup));
        if (extendedParameters != null)
        {
            // Only the seven listed keys are copied, under their own names; other parameters are
            // ignored and any missing key is simply absent.
            foreach (string key in extendedParameters.Keys)
            {
                switch (key)
                {
                    case "LowLoadBound":
                        serializerHashTable.Add(key, extendedParameters[key]);
                        break;
                    case "DesiredLoadLB":
                        serializerHashTable.Add(key, extendedParameters[key]);
                        break;
                    case "DesiredLoadUB":
                        serializerHashTable.Add(key, extendedParameters[key]);
                        break;
                    case "HighLoadBound":
                        serializerHashTable.Add(key, extendedParameters[key]);
                        break;
                    case "NumReserveMachines":
                        serializerHashTable.Add(key, extendedParameters[key]);
                        break;
                    case "VMOptimizationIsAvailable":
                        serializerHashTable.Add(key, extendedParameters[key]);
                        break;
                    case "OptimizedStartup":
                        serializerHashTable.Add(key, extendedParameters[key]);
                        break;
                }
            }
        }
        return serializerHashTable;
    }
       /// <summary>
       /// Reads the custom setting rows from the form, with the name in col_1 and the value in
       /// col_2. Rows with an empty name are skipped, the list is saved for the group, and the
       /// rebuilt table is added to serializerData.
       /// </summary>
       public void SaveCustomSettings(Hashtable serializerData, Guid groupId)
    {
        List<CustomProperty> saveData = new List<CustomProperty>();
        int rowsCount = TALTANORUtility.ParseStringToInt(Request["settingCount"]);

        // Rows are found from the keys actually posted rather than by counting 0 to settingCount,
        // so gaps left by removed rows are tolerated.
        foreach (int i in GetCustomSettingRowIndexes(rowsCount))
        {
               string name = Request["customsettingtable_tbody_row_" + i + "_col_1_input"];
                if (!string.IsNullOrEmpty(name))
                {
                    CustomProperty data = new CustomProperty();
                    data.TargetId = groupId;
                    data.TargetType = ElementType.ServerGroup;
                    data.Name = name;
                    
                    data.Value = Request["customsettingtable_tbody_row_" + i + "_col_2_input"];
                    saveData.Add(data);
                }

        }
        // When no row has a name, one entry with null name and value is sent, so the update still
        // carries the group's target id and type.
        if (saveData.Count == 0)
        {
            CustomProperty data = new CustomProperty();
            data.TargetId = groupId;
            data.TargetType = ElementType.ServerGroup;
            data.Name = null;

            data.Value = null;
            saveData.Add(data);
        }
        // Custom properties are saved through the machine manager, with ServerGroup as the target
        // type.
        var systemManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        systemManager.UpdateCustomProperty(saveData);
        serializerData.Add("customsettinglisttable", MachineUtility.initCustomSettingListTable(groupId));
    }

    /// <summary>
    /// Collects the row numbers of posted name inputs, keeping each number at most rowsCount and
    /// returning them sorted without duplicates.
    /// </summary>
    private List<int> GetCustomSettingRowIndexes(int rowsCount)
    {
        const string prefix = "customsettingtable_tbody_row_";
        const string suffix = "_col_1_input";
        List<int> indexes = new List<int>();
        // Request.Params merges query string, form, cookies and server variables, so every source
        // is scanned for matching keys.
        foreach (string key in Request.Params.AllKeys)
        {
            // The length check ensures at least one character lies between the prefix and the
            // suffix; the prefix and suffix match ignores case.
            if (key == null || key.Length <= prefix.Length + suffix.Length
                || !key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                || !key.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }
            int index;
            // NumberStyles.None accepts digits only, with no sign, spaces or separators. With
            // settingCount 5, "..._row_3_col_1_input" gives 3, "row_7" is dropped, and "row_-1"
            // fails to parse. Row 0 is accepted.
            if (int.TryParse(key.Substring(prefix.Length, key.Length - prefix.Length - suffix.Length), System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out index)
                && index <= rowsCount && !indexes.Contains(index))
            {
                indexes.Add(index);
            }
        }
        indexes.Sort();
        return indexes;
    }   
}
