/*
 * Serves the requests behind one host's settings screen. Page_Load reads the "action" request
 * value and picks a branch. The branch reads request fields, calls manager interfaces fetched
 * through TALTANORUtility.GetManagerByType, fills a Hashtable and writes it to the response as
 * JSON. Most helpers read the host id from Request["id"] and the group id from Request["groupid"]
 * themselves, so every call within one request sees the same target. The modelType field is filled
 * by GetModelType inside the branches that need it, before the helpers that read it run. Deploy
 * file permissions live in the user's session between requests: InitSoftwareTab rebuilds them, the
 * show and save permission actions read and change them, and SetSoftwareToHost trims them and
 * stores them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using System.Net;

using WebConsole.Web.Util;
using WebConsole.Serialize;
using WebConsole.Business;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.DataAccess;
using MachineUtility = WebConsole.Web.Util.MachineUtility;
using NetworkUtility = WebConsole.Web.Util.NetworkUtility;
using StorageUtility = WebConsole.Web.Util.StorageUtility;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using CustomProperty = ZenvoNor.Model.CustomProperty;
using DiskArray = ZenvoNor.Model.DiskArray;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using ServerGroup = ZenvoNor.Model.ServerGroup;


public partial class Operating_Action_HostSettingAction : TALTANORPage
{
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Operating_Action_HostSettingAction).Name);

    /// <summary>
    /// Type of the first model group under the host's owner group, as returned by GetModelType. It
    /// holds the enum default until a branch assigns it, so InitGeneralTab, and anything else that
    /// reads it, only gets a meaningful value after that assignment in the same request.
    /// </summary>
    private ServerGroupType modelType;

    /// <summary>
    /// Deploy permissions kept in the ASP.NET session under "deployFilePermissionList". The
    /// property is static, but it reaches the session through HttpContext.Current, so each user has
    /// their own list. The getter hands back the list object that is stored in the session, which
    /// means Clear and Add on the result change the stored list directly. The setter is only needed
    /// when a new list object replaces the old one.
    /// </summary>
    private static List<DeployFilePermission> deployFilePermissionList
    {
        get
        {
            List<DeployFilePermission> list = HttpContext.Current.Session["deployFilePermissionList"] as List<DeployFilePermission>;
            // The list is missing on the first access in a session, or when the stored value is
            // not a List<DeployFilePermission>, because the "as" cast then yields null. In that
            // case an empty list is created and stored, so callers never have to check for null.
            if (list == null)
            {
                list = new List<DeployFilePermission>();
                HttpContext.Current.Session["deployFilePermissionList"] = list;
            }
            return list;
        }
        set
        {
            HttpContext.Current.Session["deployFilePermissionList"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the host profile branches (gethostprofile, changeprofile, changeos, changemodel)
        // use this manager, but it is fetched once, before the switch, for all of them.
        IProfileManager hostProfileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;

        
        // The action value picks exactly one branch. A missing or unknown value ends in the
        // default branch, and the response body stays empty.
        String action = Request["action"];

        switch (action)
        {
            case "show":

                InitPage();

                break;

            case "editcommandoption":

                // The command option table for one software item at one scenario point. The
                // scenario point name in "scenarioPointStr" is turned into the enum, and the row
                // id is passed on as a Guid.
                Hashtable dataSerializer1 = new Hashtable();

                Guid softwareId = TALTANORUtility.StringToGuid(Request["softwareid"]);
                ScenarioPoint scenarioPoint = (ScenarioPoint)TALTANORUtility.ConvertStringToEnum( typeof(ScenarioPoint), Request["scenarioPointStr"]);

                ScenarioUtility.InitCommandOptionTable( TALTANORUtility.StringToGuid( Request["id"] ), softwareId, scenarioPoint, dataSerializer1 );

                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer1));

                break;
            case "savecommandoption":

                // The response is an empty Hashtable, which serves as an acknowledgement. The
                // options themselves are collected from the posted form by
                // ScenarioUtility.SetSoftwareImageDetailList and then saved against the row id.
                Hashtable dataSerializer2 = new Hashtable();
                SoftwareCommandOptionDetail commandOptions = new SoftwareCommandOptionDetail();
                Guid id = TALTANORUtility.StringToGuid(Request["id"]);

                ScenarioUtility.SetSoftwareImageDetailList(commandOptions);

                IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
                scenarioManager.UpdateCommandOptions(id, commandOptions); 


                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer2));
                break;

            case "savehost":

                // SaveHost writes its own JSON response, and writes nothing when the host cannot
                // be found.
                this.SaveHost();
                break;

            case "savenetwork":

                // Only moves the monitoring flag between IP definitions. No response body is
                // written.
                this.SaveManagementIP();
                break;

            case "savesoftware":

                // The order matters here. modelType is read first. SetSoftwareToHost then saves
                // the posted relations and trims the permission list. InitSoftwareTab then
                // rebuilds the software tables and the permission list from what was saved, so the
                // client sees the stored result rather than its own request.
                Hashtable dataSerializer3 = new Hashtable();
                modelType = GetModelType();
                this.SetSoftwareToHost();
                
                this.InitSoftwareTab(dataSerializer3);
                // Only VM hosts carry a machine profile, so only for them is that block refreshed
                // after the software changes.
                if (modelType.Equals(ServerGroupType.VM))
                {

                    dataSerializer3.Add("machineProfileInfo", this.InitMachineProfileInfo());
                }

                OperatingSystemType osType = OperatingSystemType.None;
                // InitHostProfileInfo passes the profile's OS type back through osType. The
                // license field is then hidden for Linux on any model type other than VMServer.
                // The test here is plain equality with Linux, while savehostprofile also tests the
                // Hpux and LinuxIpf flags.
                dataSerializer3.Add("hostprofile", this.InitHostProfileInfo(out osType, modelType));
                if (osType == OperatingSystemType.Linux && modelType != ServerGroupType.VMServer)
                {
                    dataSerializer3.Add("isHideLicense", true);
                }

                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer3));

                break;
            case "savestorage":


                // The storage change is saved first, and the tables below are then built from the
                // saved state.
                StorageUtility.SaveStorage(ProfileSource.Host);
                Hashtable hashStroage = new Hashtable();
                Guid guid = TALTANORUtility.StringToGuid(Request["modelid"]);
                // The model id from the request is passed by ref. CreateModelComboboxForStorageTab
                // overwrites it with the host's running model, or with the first usable model of
                // the group, and it is that model whose disks are then read.
                CreateModelComboboxForStorageTab(hashStroage, ref guid);
                Dictionary<ProfileSource, HostDiskInformation[]> hostInfo = StorageUtility.GetHostDiskInformation(Request["id"], ProfileSource.Host, guid);

                TALTANORTableView storageTALTANORTableViewer = StorageUtility.InitStorageTable(hostInfo[ProfileSource.Host], 11);

                hashStroage.Add("storagelisttable", storageTALTANORTableViewer);

                // The host table is also kept as a detail view under "storagetable", the same name
                // InitPage uses, so later requests can find the view that is now on screen.
                TALTANORUtility.SaveDetailTableView(storageTALTANORTableViewer, "storagetable");

                hashStroage.Add("ModelInfo", StorageUtility.InitStorageTable(hostInfo[ProfileSource.Model], 9));
                hashStroage.Add("GroupInfo", StorageUtility.InitStorageTable(hostInfo[ProfileSource.Group], 9));
                // "haveAssigned" is added to the table only by CreateModelComboboxForStorageTab,
                // when the host has a MachineId. Only then is the table of disks from the Unknown
                // source sent too.
                if (hashStroage.ContainsKey("haveAssigned"))
                {
                    hashStroage.Add("NoSettingInfo", StorageUtility.InitStorageTable(hostInfo[ProfileSource.Unknown], 9));
                }                

                Response.Write(JsonSerializer.GetInstance().ToJson(hashStroage));

                break;

            case "nicsettingsubmit":

                // The NIC changes are applied first. The whole network tab (NIC table, empty IP
                // table and management IP list) is then rebuilt, so deleted or new addresses show
                // up at once.
                this.NICSettingSubmit();
                Hashtable dataSerializer10 = InitNetworkTab(new Hashtable());
                string jsonData10 = JsonSerializer.GetInstance().ToJson(dataSerializer10);
                Response.Write(jsonData10);

                break;

            case "shownicsettingform":

                Hashtable dataSerializer12 = new Hashtable();

                // The form offers only NIC numbers that the host does not use yet. For that it
                // needs every IP definition the host has.
                IpAddressDefinitionCollection ipListForNICNumber = GetIpList();
                dataSerializer12.Add("nicnumberlist", this.InitNICNumberListCombox(ipListForNICNumber));

                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer12));

                break;

            case "editnicinfo":
                // EditNICInfo reads "nicNumber" and returns that NIC's IP rows, together with a
                // NIC combobox that holds only that number.
                Hashtable dataSerializer13 = EditNICInfo();
                string jsonData13 = JsonSerializer.GetInstance().ToJson(dataSerializer13);
                Response.Write(jsonData13);

                break;

            case "deletenic":

                Hashtable deleteNICHashTable = new Hashtable();
                // deleteNIC fills the table passed in, both with its deletions and with the
                // rebuilt network tab.
                deleteNIC(deleteNICHashTable);
                Response.Write(JsonSerializer.GetInstance().ToJson(deleteNICHashTable));

                break;

            case "addsoft":

                Hashtable addSoftwareData = new Hashtable();
                // When the dialog first opens, it sends no type and no time. The code then uses
                // software type "0" and scenario point "PreOnlineServerDef", and also sends the
                // two comboboxes. Later filter requests send both values and get back only the
                // software table.
                string softwareType = Request["type"];
                if (string.IsNullOrEmpty(softwareType))
                {
                    softwareType = "0";
                    addSoftwareData.Add("softwareTypeComboBox", ScenarioUtility.CreateSoftwareTypeComboBox(softwareType, "softwareTypeComboBox"));
                }

                string softwareTime = Request["time"];
                if (string.IsNullOrEmpty(softwareTime))
                {
                    softwareTime = "PreOnlineServerDef";
                    addSoftwareData.Add("softTimeComboBox", ScenarioUtility.GetScenarioPointCombobox("softTimeComboBox", "host"));
                }

                // Software already handed out at the chosen point is filtered out of the list. The
                // list of handed-out software comes from Request["existsofts"], inside
                // GetExternalSoftware.
                SoftwareDetail[] externalSoftwares = GetExternalSoftware(softwareType, softwareTime);
                addSoftwareData.Add("addsoftwaretable", ScenarioUtility.InitExternalSoftwaresTable(externalSoftwares));

                Response.Write(JsonSerializer.GetInstance().ToJson(addSoftwareData));

                break;

            case "showdeploypermission":

                Hashtable getDeployPermissionHashTable = new Hashtable();
                // Enum.Parse is called with ignoreCase set to true, so "preonlineserverdef"
                // matches too. A missing or unknown name makes it throw.
                ScenarioPoint scenariopoint = (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), Request["scenariopoint"], true);
                Guid scenarioImageId = TALTANORUtility.StringToGuid(Request["scenarioimageid"]);

                // The first session entry whose scenario point and image id both match is loaded
                // into the response. When no entry matches, an empty object is sent.
                foreach (DeployFilePermission deployFilePermission in deployFilePermissionList)
                {
                    if (scenariopoint == deployFilePermission.ScenarioPoint && scenarioImageId == deployFilePermission.ScenarioImageId)
                    {
                        ScenarioUtility.GetDeployPermission(deployFilePermission, getDeployPermissionHashTable);
                        break;
                    }
                }

                Response.Write(JsonSerializer.GetInstance().ToJson(getDeployPermissionHashTable));                

                break;
            case "savedeploypermission":
                Guid scenarioImageId1 = TALTANORUtility.StringToGuid(Request["scenarioimageid"]);
                // The permission is only changed in the session list. It reaches the store later,
                // through SetSoftwareToHost. No response is written.
                SetDeployFilePermission(scenarioImageId1, TALTANORUtility.StringToGuid(Request["id"]));
               
                break;

            case "adddisk":

                Hashtable dataserializerDiskArray = new Hashtable();

                // A new disk starts with the disk array list and with the IP combobox of
                // InitNetAppStorageComboBox. The empty address means no IP item is preselected.
                dataserializerDiskArray.Add("diskarrayComboBox", StorageUtility.InitDiskArrayList());
                InitNetAppStorageComboBox(dataserializerDiskArray, "");

                Response.Write(JsonSerializer.GetInstance().ToJson(dataserializerDiskArray));

                break;
            case "editdisk":

                Hashtable hostDisk = new Hashtable();
                // The disk being edited comes from the Host profile source. Only arrays whose Type
                // is "NetAppStorage" get the IP combobox, preset to the disk's HostAddress.
                HostDiskInformation editDisk = StorageUtility.GetHostDisk(ProfileSource.Host);
                if (editDisk.DiskArray.Type == "NetAppStorage")
                {
                    InitNetAppStorageComboBox(hostDisk, editDisk.HostAddress);
                }
                StorageUtility.InitEditDiskValue(hostDisk, editDisk, ProfileSource.Host);
                // "action" and "profilesource" tell the shared client dialog that it is editing a
                // disk at host level, not adding one.
                hostDisk.Add("action", "editdisk");
                hostDisk.Add("profilesource", TALTANORUtility.ConvertEnumTypeToString(ProfileSource.Host));

                Response.Write(JsonSerializer.GetInstance().ToJson(hostDisk));

                break;

            case "changestorage":

                Hashtable gotData2 = new Hashtable();
                gotData2.Add("profilesource", TALTANORUtility.ConvertEnumTypeToString(ProfileSource.Host));
                Guid diskArrayId = TALTANORUtility.StringToGuid(Request["diskarrayId"]);
                // Lists the volumes of the chosen disk array that are not in use yet. The rows per
                // page come from Request["maxRow"] or from the stored
                // "HostPropertySetting.Storage.PageSizes" setting, through GetCurrentPageSize.
                DiskVolume[] diskVolumeArray = StorageUtility.GetUnusedDiskVolume(diskArrayId, true);
                int maxRow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Operting", "HostPropertySetting.Storage.PageSizes");

                gotData2.Add("rowsdata", TALTANORUtility.CreatePageSizeSelectComboBox("diskVolumeTableMaxRow", 
                    maxRow.ToString(), "Operting", "HostPropertySetting.Storage.PageSizes"));
                TALTANORTableView diskvoluemtable = StorageUtility.InitDiskVolumeListTable(diskVolumeArray, maxRow, false);
                gotData2.Add("diskvolumelisttable", diskvoluemtable);
                DiskArray diskArray = StorageUtility.GetDiskArray(diskArrayId);
                // When the array id matches no array, "diskarraytype" is sent as an empty string,
                // so the key is always present for the client.
                if (diskArray != null)
                {
                    gotData2.Add("diskarraytype", diskArray.Type);
                }
                else
                {
                    gotData2.Add("diskarraytype", "");
                }

                TALTANORUtility.SaveDetailTableView(diskvoluemtable, "diskvoluemtable");
                Response.Write(JsonSerializer.GetInstance().ToJson(gotData2));
                
                break;

            case "ChangeImage":

                Hashtable gotData = new Hashtable();
                // Only the first 32 characters of "templateid" are turned into a Guid. That is the
                // length of a Guid in "N" format, so any suffix is dropped. A value shorter than
                // 32 characters makes Substring throw.
                Guid templateid = TALTANORUtility.StringToGuid(Request["templateid"].Substring(0, 32));

                TALTANORTableView imagechangetable = ScenarioUtility.InitimageListTableNoLink(templateid);
                gotData.Add("imagechangetable", imagechangetable);
                Response.Write(JsonSerializer.GetInstance().ToJson(gotData));

                break;


            case "savemachineprofile":

                // The chosen model from "modelList" is stored as the machine profile of this host.
                // The profile block is then rebuilt, so the screen shows the stored result.
                MachineProfileUtility.SetMachineProfile(ElementType.ServerDefinition, TALTANORUtility.StringToGuid(Request["id"]), 
                    TALTANORUtility.StringToGuid(Request["modelList"]));

                Hashtable machineInfo = new Hashtable();
                machineInfo.Add("machineProfileInfo", this.InitMachineProfileInfo());
                Response.Write(JsonSerializer.GetInstance().ToJson(machineInfo));

                break;
            case "saveperformancemonitor":
                Hashtable proformanceMonitorhashTable = new Hashtable();
                Guid hostId = TALTANORUtility.StringToGuid(Request["id"]);
                // The monitoring profile is saved first. The response then shows the profile as
                // stored, read back through GroupUitlity.initPerformanceMonitor.
                UpdateProformanceMonitor(hostId);
                proformanceMonitorhashTable.Add("proformanceMonitor", GroupUitlity.initPerformanceMonitor(hostId, ElementType.ServerDefinition));
                Response.Write(JsonSerializer.GetInstance().ToJson(proformanceMonitorhashTable));
                break;

            case "refreshmachineprofile":
                Hashtable gotMachineInfo = new Hashtable();
                // Rebuilds the machine profile block without saving anything.
                // InitMachineProfileInfo uses Request["modelid"] when it is present.
                gotMachineInfo.Add("machineProfileInfo", this.InitMachineProfileInfo());
                Response.Write(JsonSerializer.GetInstance().ToJson(gotMachineInfo));

                break;
            case "savelogicalmachineprofile":

                // SaveLogicalMachineProfile writes the response itself, including the empty reply
                // for hosts that have no named logical profile.
                SaveLogicalMachineProfile();

                break;

            #region Resource distribution function
            case "openSettingPage":

                Guid hostid = TALTANORUtility.StringToGuid(Request["id"]);
                // Fills the datastore setting dialog for the datastore named in "diskname". The
                // name is URL-decoded inside initDatastoreSettingPage.
                Hashtable dataSerializer99 = initDatastoreSettingPage(hostid);
                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer99));
                break;

            case "submitSetting":

                Guid hostsettingid = TALTANORUtility.StringToGuid(Request["id"]);
                // The setting is saved first, and the host's datastore table is then rebuilt from
                // the Host profile source.
                UpdateSetting(hostsettingid);
                Hashtable dataSerializer5 = new Hashtable();
                dataSerializer5.Add("datastorelist",StorageUtility.InitVMFSInfoTable(hostsettingid, ElementType.ServerDefinition, ProfileSource.Host));
                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer5));

                break;
            case "destorySetting":

                Guid hostdestoryid = TALTANORUtility.StringToGuid(Request["id"]);
                // Datastore settings named in "disknames" are deleted, and the same datastore
                // table is then sent back.
                DestorySetting(hostdestoryid);
                Hashtable dataSerializer9 = new Hashtable();
                dataSerializer9.Add("datastorelist", StorageUtility.InitVMFSInfoTable(hostdestoryid,ElementType.ServerDefinition,ProfileSource.Host));
                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer9));
                break;
            #endregion

            case "gethostprofile":

                Hashtable hostProfileData = new Hashtable();
                modelType = GetModelType();
                Guid profileHostId = TALTANORUtility.StringToGuid(Request["id"]);
                // Guid.Empty means the client sent no model to fall back to.
                Guid cancelModelId = Guid.Empty;
                if (!string.IsNullOrEmpty(Request["modelidforcancle"]))
                {
                    cancelModelId = TALTANORUtility.StringToGuid(Request["modelidforcancle"]);
                }

                CustomProfile selectedProfile = null;
                OperatingSystemType requestOsType = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), Request["ostype"]);
                // When "isAssigned" is exactly "false" (bool.Parse ignores case and throws on any
                // other text), the profile is the one of the model named in "modelidforcancle", or
                // null when none is given. When "isAssigned" is missing or true, the host's own
                // current profile is used, with Guid.Empty as the model.
                if (!string.IsNullOrEmpty(Request["isAssigned"]) && !(bool.Parse(Request["isAssigned"])))
                {
                    if (cancelModelId != Guid.Empty)
                    {
                        selectedProfile = hostProfileManager.GetHostProfile(ElementType.ServerGroup, cancelModelId);
                    }
                }
                else
                {
                    selectedProfile = hostProfileManager.GetHostProfileByModel(profileHostId, Guid.Empty);
                }

                // A profile for a different OS is thrown away, and InitProfileInfo then builds
                // empty settings for the requested OS. Example: the host's profile is for Windows
                // and the user switches the OS combobox to Linux, so selectedProfile becomes null.
                if (selectedProfile != null && selectedProfile.OsCustomSetting != null && selectedProfile.OsCustomSetting.OperatingSystemType != requestOsType)
                {
                    selectedProfile = null;
                }

                // The result of InitProfileInfo becomes the whole response table. That is why the
                // license flag is added to it directly, not nested under a key.
                hostProfileData = HostProfileUtility.InitProfileInfo(selectedProfile, requestOsType, ElementType.ServerDefinition, profileHostId);
                if (requestOsType == OperatingSystemType.Linux && modelType != ServerGroupType.VMServer)
                {
                    hostProfileData.Add("isHideLicense", true);
                }

                Response.Write(JsonSerializer.GetInstance().ToJson(hostProfileData));
                break;

            case "changeprofile":

                Hashtable dataSerializer = new Hashtable();

                Guid targetId1 = TALTANORUtility.StringToGuid(Request["id"]);

                modelType = GetModelType();

                Guid profileId = TALTANORUtility.StringToGuid(Request["profileid"]);
                OperatingSystemType srcOsType = OperatingSystemType.None;

                // The named profile picked in the combobox. Its own OS type wins over the "ostype"
                // request value, which is only used when the profile or its OS settings are
                // missing.
                CustomProfile customProfile = hostProfileManager.GetHostProfile(ElementType.CustomProfile, profileId);
                if (customProfile != null && customProfile.OsCustomSetting != null)
                {
                    srcOsType = customProfile.OsCustomSetting.OperatingSystemType;
                }
                else
                {
                    srcOsType = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), Request["ostype"]);
                }

                dataSerializer.Add("hostprofile", HostProfileUtility.InitProfileInfo(customProfile, srcOsType, ElementType.ServerDefinition, targetId1));

                if (srcOsType == OperatingSystemType.Linux && modelType != ServerGroupType.VMServer)
                {
                    dataSerializer.Add("isHideLicense", true);
                }
                
                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer));

                break;

            case "savehostprofile":

                Hashtable dataSerializer14 = new Hashtable();
                modelType = GetModelType();
                Guid savehostid = TALTANORUtility.StringToGuid(Request["id"]);
                // "hostprofilelistcombox" holds the named profile the user picked. When it turns
                // into Guid.Empty, SetHostProfile builds the profile from the posted form fields
                // instead.
                Guid savemodelid = TALTANORUtility.StringToGuid(Request["hostprofilelistcombox"]);
                bool isClearLicense = false;

                OperatingSystemType hostOsType = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), Request["ostype"]);
                // Linux hosts on any model type but VMServer have no license, so the product id is
                // cleared before saving.
                if (hostOsType == OperatingSystemType.Linux && modelType != ServerGroupType.VMServer)
                {
                    isClearLicense = true;
                }
                // The model id from "modelcomboboxinhostprofile" is used only when no named
                // profile was picked. SetHostProfile uses it to read the profile the form values
                // are written into.
                SetHostProfile(ElementType.ServerDefinition, savehostid,
                    TALTANORUtility.StringToGuid(Request["modelcomboboxinhostprofile"]), isClearLicense, savemodelid);

                OperatingSystemType osType2 = OperatingSystemType.None;
                dataSerializer14.Add("hostprofileinfo", InitHostProfileInfo(out osType2, modelType));

                // Each test means all bits of that flag are set in osType2. Hpux, Linux and
                // LinuxIpf hosts all hide the license unless the model type is VMServer. This is
                // wider than the plain Linux test in the other branches.
                if ((osType2 & OperatingSystemType.Hpux) == OperatingSystemType.Hpux ||
                    (osType2 & OperatingSystemType.Linux) == OperatingSystemType.Linux ||
                    (osType2 & OperatingSystemType.LinuxIpf) == OperatingSystemType.LinuxIpf)
                {
                    if (modelType != ServerGroupType.VMServer)
                    {
                        dataSerializer14.Add("isHideLicense", true);
                    }
                }

                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer14));

                break;

            case "changeos":

                Hashtable dataSerializer15 = new Hashtable();
                modelType = GetModelType();

                Guid osHostId = TALTANORUtility.StringToGuid(Request["id"]);
               
                // For an assigned host, the current model is taken from RunningGroupId.
                ServerDefinition serverDefiniton = GetServerDefinition();
                String osTypeStr = Request["ostype"];
                OperatingSystemType os = (OperatingSystemType)
                    TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType),
                    osTypeStr);

                IGroupManager groupManager = TALTANORUtility.GetManagerByType(
                    typeof(IGroupManager).Name) as IGroupManager;
                ServerGroupCollection modelListAtGroup = groupManager.EnumerateSubGroup(
                    TALTANORUtility.StringToGuid(Request["groupid"]));

                TALTANORMenu modelListCombox = new TALTANORMenu();
                Guid modelId = Guid.Empty;
                bool isHideDefaultModel = false;
                bool isAssigned = true;
                // For an unassigned host, the model combobox lists only the group's models for the
                // new OS, and the first item becomes the model. InitModelListComboboxInHostProfile
                // puts non-container models before the not-assigning item, so the first item is
                // the first matching real model. When there is none, it is the not-assigning item,
                // whose action is the container's id.
                if (!string.IsNullOrEmpty(Request["isAssigned"]) && !(bool.Parse(Request["isAssigned"])))
                {
                    modelListCombox = InitModelListInHostProfile(modelListAtGroup, Guid.Empty, os, false, ref isHideDefaultModel);
                    if (modelListCombox != null && modelListCombox.menuitems != null && modelListCombox.menuitems.Length > 0)
                    {
                        modelId = TALTANORUtility.StringToGuid(modelListCombox.menuitems[0].action);
                    }
                    isAssigned = false;
                }
                else
                {
                    modelId = serverDefiniton.RunningGroupId;
                    isAssigned = true;
                }

                CustomProfile customProfileByModel = hostProfileManager.GetHostProfileByModel(osHostId, modelId);

                // The model's profile may be for another OS. An assigned host then gets empty
                // settings (null). An unassigned one falls back to the profile stored on the
                // chosen model itself.
                if (customProfileByModel != null && customProfileByModel.OsCustomSetting != null && customProfileByModel.OsCustomSetting.OperatingSystemType != os)
                {
                    if (isAssigned)
                    {
                        customProfileByModel = null;
                    }
                    else
                    {
                        customProfileByModel = hostProfileManager.GetHostProfile(ElementType.ServerGroup, modelId);
                    }

                }

                dataSerializer15 = HostProfileUtility.InitProfileInfo(
                    customProfileByModel, os, ElementType.ServerDefinition, osHostId);


                // Both profile comboboxes are rebuilt for the new OS with no profile preselected
                // (Guid.Empty), since profiles for the old OS no longer apply.
                dataSerializer15.Add("hostprofilelistcombox", HostProfileUtility.InitHostProfileListCombox(os, Guid.Empty, osHostId, ElementType.ServerDefinition));
                dataSerializer15.Add("hostprofileandmodellistcombox", HostProfileUtility.InitHostProfileAndModelListCombox(os, Guid.Empty, osHostId, ElementType.ServerDefinition));

                if (os == OperatingSystemType.Linux && modelType != ServerGroupType.VMServer)
                {
                    dataSerializer15.Add("isHideLicense", true);
                }

                dataSerializer15.Add("modelcomboboxinhostprofile", modelListCombox);
                // InitModelListInHostProfile sets isHideDefaultModel when the only model left for
                // this OS is the container. The client then hides the combobox.
                if (isHideDefaultModel)
                {
                    dataSerializer15.Add("hidemodelcombobox", true);
                }

                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer15));

                break;

            case "changemodel":


                modelType = GetModelType();

                Guid hostidinhostprofile = TALTANORUtility.StringToGuid(Request["id"]);
                Guid modelidinhostprofile = TALTANORUtility.StringToGuid(Request["model"]);
                // The OS type from the request is used only to judge whether the model's profile
                // fits. The type written into the response comes from the profile that is finally
                // chosen.
                OperatingSystemType ostypeForModel = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), Request["ostype"]);

                // Use model's HostProfile.
                CustomProfile customProfileInhostProfile = hostProfileManager.GetHostProfileByModel(hostidinhostprofile, modelidinhostprofile);
                // If does not use Model's profiles, select profile from selected model.
                if (customProfileInhostProfile != null && customProfileInhostProfile.OsCustomSetting != null
                    && customProfileInhostProfile.OsCustomSetting.OperatingSystemType != ostypeForModel)
                {
                    customProfileInhostProfile = hostProfileManager.GetHostProfile(ElementType.ServerGroup, modelidinhostprofile);
                }
                Hashtable hostprofile = HostProfileUtility.InitProfileInfo(customProfileInhostProfile, customProfileInhostProfile.OsCustomSetting.OperatingSystemType, 
                    ElementType.ServerDefinition, hostidinhostprofile);

                if (customProfileInhostProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.Linux 
                    && modelType != ServerGroupType.VMServer)
                {
                    hostprofile.Add("isHideLicense", true);
                }
               
                Response.Write(JsonSerializer.GetInstance().ToJson(hostprofile));

                break;

            case "savealivemonitor":

                Hashtable dataSerializer16 = new Hashtable();

                Guid id1 = TALTANORUtility.StringToGuid(Request["id"]);
                // UpdateInBandSettingInfo saves the posted alive monitor settings first.
                // InitInBandSettingInfo then reads them back into the response.
                UpdateInBandSettingInfo(id1);
                InitInBandSettingInfo(dataSerializer16);
                
                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer16));

                break;
            case "changeinbandmodel":

                Hashtable dataSerializer15_1 = new Hashtable();

                // Rebuilds the in-band block for the model now chosen in Request["modelid"],
                // without saving anything.
                InitInBandSettingInfo(dataSerializer15_1);

                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer15_1));
                break;


            case "getextenddiskInfo":

                Hashtable dataSerializer17 = new Hashtable();

                dataSerializer17.Add("extendDiskInfo", this.GetExtendDiskInfo());
                // The requested disk count is echoed back unchanged, so the client can match the
                // reply to its request.
                dataSerializer17.Add("extendDiskNum", Request["extendDiskNum"]);
                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer17));

                break;

            case "getbusnumberandpostioninfo":

                Hashtable dataSerializer18 = new Hashtable();
                dataSerializer18.Add("extendDisk", this.GetBusNumberAndPosition());
                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer18));

                break;


            case "getmodelsetting":

                Hashtable dataSerializer20 = new Hashtable();
                // Storage that is set on the model chosen in Request["modelid"], taken from the
                // Model source only.
                dataSerializer20.Add("ModelInfo", this.GetStorageInfoAtModel());

                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer20));

                break;

            #region Custom Setting
            case "savecustom":
                Hashtable dataSerializer21 = new Hashtable();
                // SaveCustomSettings saves the custom property rows and adds the rebuilt table to
                // dataSerializer21.
                SaveCustomSettings(dataSerializer21, TALTANORUtility.StringToGuid(Request["id"]));
                Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer21));
                break;
            #endregion

            default:

                break;
        }
    }

    #region Deploy Permission

    /// <summary>
    /// Save DeployFilePermission
    /// </summary>
    /// <param name="scenarioImageId">ScenarioImageId</param>
    /// <param name="hostId">Host identifier</param>
    private void SetDeployFilePermission(Guid scenarioImageId, Guid hostId)
    {
        // Updates the permission entry that matches this scenario point and image. The entry lives
        // in the session list, so changing it in place is enough and nothing has to be added.
        ScenarioPoint scenariopoint = (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), Request["scenariopoint"], true);

        foreach (DeployFilePermission deployFilePermission in deployFilePermissionList)
        {
            if (scenariopoint == deployFilePermission.ScenarioPoint && scenarioImageId == deployFilePermission.ScenarioImageId)
            {
                ScenarioUtility.SetDeployPermission(deployFilePermission, hostId);
                return;
            }
        }

        // A new entry is created only when a deploy folder was posted, so opening and saving an
        // empty dialog does not add entries. An existing entry is updated whether or not a folder
        // was posted.
        if (!string.IsNullOrEmpty(Request["deployfolder"]))
        {
            DeployFilePermission permission = new DeployFilePermission();
            permission.ScenarioImageId = scenarioImageId;
            permission.ScenarioPoint = scenariopoint;
            
            ScenarioUtility.SetDeployPermission(permission, hostId);           
            deployFilePermissionList.Add(permission);
        }
    }

    #endregion

    #region Disk Setting
    private List<ExtendDiskInfomationList> GetBusNumberAndPosition()
    {

        // "modelid" is optional. Without it the lookup gets Guid.Empty, which leaves the choice of
        // model to MachineProfileUtility.
        Guid hostId = TALTANORUtility.StringToGuid(Request["id"]);
        Guid modelId = Guid.Empty;
        if (!string.IsNullOrEmpty(Request["modelid"]))
        {
            modelId = TALTANORUtility.StringToGuid(Request["modelid"]);
        }
        return MachineProfileUtility.GetExtendDiskBusNumberAndPosition(ElementType.ServerDefinition, hostId, modelId);
    }

    private ExtendDiskInfo GetExtendDiskInfo()
    {
        // Without a count, or with one that int.TryParse cannot read, an empty ExtendDiskInfo is
        // returned and no lookup is done.
        ExtendDiskInfo extendDisk = new ExtendDiskInfo();
        
        int extendDiskNum;
        if (!string.IsNullOrEmpty(Request["extendDiskNum"])
                && int.TryParse(Request["extendDiskNum"], out extendDiskNum))
        {
            Guid hostId = TALTANORUtility.StringToGuid(Request["id"]);
            Guid modelId = Guid.Empty;
            if (!string.IsNullOrEmpty(Request["modelid"]))
            {
                modelId = TALTANORUtility.StringToGuid(Request["modelid"]);
            }            
            extendDisk = MachineProfileUtility.InitExtendDiskInfo(extendDiskNum, ElementType.ServerDefinition, hostId, modelId);
        }
        return extendDisk;
    }
    #endregion

    #region ALiveMonitor
    private void InitInBandSettingInfo(Hashtable dataSerializer)
    {
        if (dataSerializer != null)
        {
            // Three ids are in play. The group-level alive definition (groupId with Guid.Empty)
            // decides whether in-band monitoring is on at all. The host-level definition is looked
            // up by host and model.
            Guid hostId = TALTANORUtility.StringToGuid(Request["id"]);
            Guid groupId = TALTANORUtility.StringToGuid(Request["groupid"]);
            Guid modelId = Guid.Empty;
            bool enableEditModel = true;
            bool enabledAlive = false;
            TALTANORWebAliveMonitoringDefinition aliveMonitor = GroupUitlity.InitBandAliveMonitor(groupId, Guid.Empty);

            if (aliveMonitor != null)
            {
                enabledAlive = aliveMonitor.EnableDefinition;
            }

            // The group's flag is sent as it is, so the client can show the block as off whatever
            // the host's own settings are.
            dataSerializer.Add("enableAliveMonitor", enabledAlive);

            ServerGroupType groupType = ServerGroupType.Unknown;
            if (!string.IsNullOrEmpty(Request["modelid"]))
            {
                modelId = TALTANORUtility.StringToGuid(Request["modelid"]);
            }
            TALTANORMenu inbandModelList = null;

            // Only when monitoring is on does the model list hold real models. When it is off, a
            // null collection is passed, which yields an empty menu with no not-assigning item,
            // and modelId stays as the request gave it.
            if (enabledAlive)
            {
                inbandModelList = InitInBandModelList(ref enableEditModel, ref modelId, dataSerializer, true);
            }
            else
            {
                inbandModelList = InitInbandModelListComboBox(null, ref modelId, false);
            }
            // GetModelType works from the host's owner group, not from Request["groupid"], so
            // ModelType can differ from the group in the request.
            groupType = GetModelType();

            dataSerializer.Add("InBandModelList", inbandModelList);
            dataSerializer.Add("ModelType", groupType.ToString());
            // modelId may by now have been changed by InitInbandModelListComboBox (to the first
            // model when it was empty), so the host definition sent matches the item shown as
            // selected.
            dataSerializer.Add("InBandAliveMonitor", GroupUitlity.InitBandAliveMonitor(hostId, modelId));

            // Editing the model is allowed only when monitoring is on and InitInBandModelList did
            // not block it, as it does for assigned hosts or when no models exist.
            dataSerializer.Add("enableEditModel", enableEditModel && enabledAlive);
        }
    }

    private void UpdateInBandSettingInfo(Guid hostId)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        // When no model is posted, the definition is looked up with Guid.Empty as the model.
        String modelUUID = Request["modelId"];
        Guid modelId = Guid.Empty;
        if (!string.IsNullOrEmpty(modelUUID))
        {
            modelId = TALTANORUtility.StringToGuid(modelUUID);
        }

        AliveMonitoringDefinition alive = groupManager.GetAliveMonitoringDefinition(hostId, modelId);

        // With no stored definition, a new one is filled in and handed to
        // UpdateAliveMonitoringDefinition.
        if (alive == null)
        {
            alive = new AliveMonitoringDefinition();
        }

        String isEnableDefinitionUUID = Request["enabledefinition"];

        // Only "inband" turns monitoring on. Each checkbox that is present adds its flag: ping and
        // port posted give Ping | PortConnect, and adding "vmsmonitoring" also sets OSState. Any
        // other value, or none at all, only turns EnableDefinition off. The stored target types
        // and port then stay as they were.
        if (!string.IsNullOrEmpty(isEnableDefinitionUUID))
        {
            if ("inband".Equals(isEnableDefinitionUUID))
            {
                alive.EnableDefinition = true;

                AliveMonitoringTargetType monitorType = AliveMonitoringTargetType.None;
                if (!string.IsNullOrEmpty(Request["enablepingmonitor"]))
                {
                    monitorType = monitorType | AliveMonitoringTargetType.Ping;
                }

                if (!string.IsNullOrEmpty(Request["enableportmonitor"]))
                {
                    monitorType = monitorType | AliveMonitoringTargetType.PortConnect;
                }

                if (!string.IsNullOrEmpty(Request["vmsmonitoring"]))
                {
                    monitorType = monitorType | AliveMonitoringTargetType.OSState;
                }

                alive.MonitoringTargetType = monitorType;
                // The port is stored as the raw posted string, with no parsing.
                alive.MonitoringPort = Request["monitoringport"];
            }
            else
            {
                alive.EnableDefinition = false;
            }
        }
        else
        {
            alive.EnableDefinition = false;
        }

        groupManager.UpdateAliveMonitoringDefinition(alive);
    }
    #endregion

    #region Network
    /// <summary>
    /// Show network tab page message.
    /// </summary>
    private Hashtable InitNetworkTab(Hashtable dataSerializer)
    {
        // The same list serves both the NIC grouping and the management IP combobox. InitManageIP
        // sorts it in place, but only after GetNICList has grouped it, so the NIC groups keep the
        // manager's order.
        IpAddressDefinitionCollection ipList = GetIpList();
        IpAddressDefinitionCollection[] nicList = GetNICList(ipList);
        dataSerializer.Add("nicinfolisttable", GroupUitlity.InitNICListTable(nicList));
        // The IP table starts out empty (null rows). Rows only appear when a NIC is opened,
        // through EditNICInfo.
        dataSerializer.Add("iplisttable", InitIPListTable(null));
        TALTANORMenu ManageIP = InitManageIP(ipList);
        dataSerializer.Add("manageiplist", ManageIP);
        return dataSerializer;
    }
    #endregion

    #region Software
    private Hashtable InitSoftwareTab(Hashtable softwareInfoHashTable)
    {
        Guid serverId = TALTANORUtility.StringToGuid(Request["id"]);
        //manager interface declare
        IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        // Every software item tied to this host, at all scenario points.
        SoftwareDetail[] scenarioArray = scenarioManager.EnumerateSoftwareDetailByServerDefinitionId(serverId);

        // Fixed display order of the 14 scenario points. GetSoftwareTables uses it to sort the
        // software into the three tables below.
        ScenarioPoint[] scenarioDisplayOrders = new ScenarioPoint[]{ScenarioPoint.PreOnlineServerDef,
                                  ScenarioPoint.DefaultOnlineServerDef, ScenarioPoint.PostOnlineServerDef,
                                  ScenarioPoint.PreOfflineServerDef, ScenarioPoint.DefaultOfflineServerDef,
                                  ScenarioPoint.PostOfflineServerDef, ScenarioPoint.AfterShutdown,
                                  ScenarioPoint.OnlineAtReplace, ScenarioPoint.OnlineAtAssign,
                                  ScenarioPoint.OnBackupImage, ScenarioPoint.OnRestoreImage,
                                  ScenarioPoint.Startup, ScenarioPoint.OnApplyConfiguration,
                                  ScenarioPoint.OnReleaseConfiguration };

        // The permission list is kept in the user's session. It is emptied here and rebuilt from
        // the three software tables that follow.
        deployFilePermissionList.Clear();

        List<SoftwareDetail>[] scenarioTables = ScenarioUtility.GetSoftwareTables(scenarioArray, scenarioDisplayOrders);

        // Each table's permissions are added right after that table is built. All three use the
        // session list that was just emptied, so afterwards it holds exactly one set of entries
        // per software item on the screen.
        softwareInfoHashTable.Add("internalsoftwaretable", ScenarioUtility.InitSoftwareTable(scenarioTables[0]));
        ScenarioUtility.initDeployFilePermission(deployFilePermissionList, scenarioTables[0]);


        softwareInfoHashTable.Add("waitingsoftwaretable", ScenarioUtility.InitSoftwareTable(scenarioTables[1]));
        ScenarioUtility.initDeployFilePermission(deployFilePermissionList, scenarioTables[1]);

        softwareInfoHashTable.Add("othersoftwaretable", ScenarioUtility.InitSoftwareTable(scenarioTables[2]));
        ScenarioUtility.initDeployFilePermission(deployFilePermissionList, scenarioTables[2]);

        return softwareInfoHashTable;
    }

    private string[] GetRowId(SoftwareDetail[] scenarioList)
    {
        // One 32-digit "N" format Guid string per item, in input order.
        string[] rowIds = new string[scenarioList.Length];

        for (int i = 0; i < scenarioList.Length; i++)
        {
            rowIds[i] = scenarioList[i].Identifier.ToString("N");
        }

        return rowIds;
    }

    private SoftwareDetail[] GetExternalSoftware(string type, string point)
    {
        // The scenario point name and software type strings are turned into enums before the
        // filter runs. The type string is read with ConvertStringToEnum, so "0" stands for the
        // value of that enum.
        ScenarioPoint scenarioPoint = ScenarioUtility.StringTOScenarioPoint(point);
        SoftwareGroupType softwareGroupType = (SoftwareGroupType)TALTANORUtility.ConvertStringToEnum(typeof(SoftwareGroupType), type);
        List<Guid> distributedSoftwares = ScenarioUtility.GetDistributedSoftwareInfo(Request["existsofts"], null, scenarioPoint);
        SoftwareDetail[] softwares = ScenarioUtility.SoftwareFilter(softwareGroupType, distributedSoftwares);

        return softwares;
    }
    #endregion

    #region General
    /// <summary>
    /// Expects modelType to be set already, because the extra fields depend on whether the host
    /// sits under a VMServer or a VM model.
    /// </summary>
    private Hashtable InitGeneralTab(Hashtable dataSerializer)
    {
        ServerDefinition serverDefiniton = GetServerDefinition();
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        
        if (serverDefiniton != null)
        {
            dataSerializer.Add("hostname", serverDefiniton.HostName);
            dataSerializer.Add("productkey", serverDefiniton.ProductKey);

            dataSerializer.Add("generaldisplayData", CreateFontPriorityCombox(serverDefiniton.Priority));
            string tagValue = groupManager.GetTagByHostId(serverDefiniton.Identifier);
            dataSerializer.Add("tag", tagValue);
            // A VMServer host shows the three emergency host states. The keep policy box is
            // checked when the KeepReserved bit is set, whatever the other bits are.
            if (modelType == ServerGroupType.VMServer)
            {
                dataSerializer.Add("isVMServer", "true");
                dataSerializer.Add("setEmergencyHostState", CreateEmergencyHostCombox(serverDefiniton.OptimizedPlacementFlag));
                if ((serverDefiniton.OptimizedPlacementFlag & OptimizedPlacementFlag.KeepReserved) == OptimizedPlacementFlag.KeepReserved)
                {
                    dataSerializer.Add("setEmergencyKeepPolicy", "true");
                }            
            }
            else if (modelType == ServerGroupType.VM)
            {
                dataSerializer.Add("isVM", "true");
                // A VM counts as auto-startup only when the flag is exactly AutoStartup. SaveHost
                // writes exactly None or AutoStartup for VM hosts, so this matches what it stores.
                if (serverDefiniton.OptimizedPlacementFlag == OptimizedPlacementFlag.AutoStartup)
                {
                    dataSerializer.Add("setAutoStartup", "true");
                }
            }

            // The password itself is never sent. The client only learns that one is set.
            if (!string.IsNullOrEmpty(serverDefiniton.Password))
            {
                dataSerializer.Add("hasSetPassword", "true");
            }
        }

        return dataSerializer;
    }

    private TALTANORMenu CreateEmergencyHostCombox(OptimizedPlacementFlag flag)
    {
        // A separate page instance gives access to the "Messages" global resources for the item
        // labels.
        TALTANORPage taltanor = new TALTANORPage();
        TALTANORMenu combox = new TALTANORMenu();
        combox.id = "emergencyhoststate";
        // Only the Reserved and Opened bits count. Opened alone counts as None. Example: Reserved
        // | KeepReserved masks to Reserved, so item 2 is selected. Opened alone becomes None, so
        // item 1 is selected.
        OptimizedPlacementFlag tempFlag = flag & (OptimizedPlacementFlag.Reserved | OptimizedPlacementFlag.Opened);
        if (tempFlag == OptimizedPlacementFlag.Opened)
        {
            tempFlag = OptimizedPlacementFlag.None;
        }

        // Three items with ids 1 to 3, labelled Text_EmergencyHost_State1 to 3. Each is selected
        // when its flag value from GetEmergencyHostStateFromId equals the masked flag.
        for (int i = 1; i <= 3; i++)
        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.id = combox.id + i.ToString();
            item.action = i.ToString();
            item.name = (string)taltanor.GetGlobalResourceObject("Messages", "Text_EmergencyHost_State" + i);
            item.selected = tempFlag == GetEmergencyHostStateFromId(i);

            combox.Add(item);
        }

        return combox;
    }
    /// <summary>
    /// Maps combobox ids to placement flags: 1 is None, 2 is Reserved, 3 is Reserved | Opened.
    /// CreateEmergencyHostCombox uses it to pick the selected item, and SaveHost to store the
    /// choice. Any other id, including a missing value, gives None.
    /// </summary>
    private OptimizedPlacementFlag GetEmergencyHostStateFromId(int value)
    {
        switch (value)
        {
            case 1:
                return OptimizedPlacementFlag.None;
            case 2:
                return OptimizedPlacementFlag.Reserved;
            case 3:
                return OptimizedPlacementFlag.Reserved|OptimizedPlacementFlag.Opened;
            default:
                return OptimizedPlacementFlag.None;
        }
    }

    private TALTANORMenu CreateFontPriorityCombox(int defaultPriority)
    {
        TALTANORPage taltanor = new TALTANORPage();
        TALTANORMenu combox = new TALTANORMenu();
        combox.id = "hostsettingPriority";
        // Five priority levels with values 1 to 5. When the stored priority is outside that range,
        // no item is selected.
        for (int i = 1; i <= 5; i++)
        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.id = combox.id + i.ToString();
            item.action = i.ToString();
            item.name = (string)taltanor.GetGlobalResourceObject("Messages", "Text_Operating_HostSetting_Level" + i);
            item.selected = i.Equals(defaultPriority);
            combox.Add(item);
        }

        return combox;
    }
    #endregion

    #region Manage IP
    private TALTANORMenu InitManageIP(IpAddressDefinitionCollection ipList)
    {
        TALTANORMenu manageIP = new TALTANORMenu();
        manageIP.id = "managementip";
        manageIP.name = "managementip";


        // The first item has an empty action. Picking it sends an empty "managementip", and
        // SaveManagementIP then only clears the current monitoring IP.
        TALTANORMenuItem itemNone = new TALTANORMenuItem();
        itemNone.action = "";
        itemNone.name = (string)GetGlobalResourceObject("Messages", "Text_None");
        itemNone.id = manageIP.id;

        manageIP.Add(itemNone);


        // Sorts the caller's collection in place with TALTANORComparison.IPAddressDefinition, so
        // the list is shown in that order.
        ipList.Sort(new Comparison<IpAddressDefinition>(TALTANORComparison.IPAddressDefinition));

        foreach (IpAddressDefinition ipDefinition in ipList)
        {
            //IPv6 could not be becoming management IP.

            if ((ipDefinition.IpVersion == IpVersionType.IPv6))
            {
                continue;
            }

            TALTANORMenuItem item = new TALTANORMenuItem();
            // Every IP flagged Monitoring is marked selected. When more than one has the flag, it
            // is up to the client which of them it shows.
            if (ipDefinition.Monitoring)
            {
                item.selected = true;
            }

            // The action is the definition id, not the address. SaveManagementIP turns it back
            // into a Guid to find the definition.
            item.action = ipDefinition.Identifier.ToString();

            if (ipDefinition.IpAddress != null)
            {
                // A definition with no address is shown under the Text_IPAuto label.
                item.name = ipDefinition.IpAddress.ToString();
            }
            else
            {
                item.name = (string)GetGlobalResourceObject("Messages", "Text_IPAuto");
            }

            item.id = manageIP.id + ipDefinition.Identifier.ToString();

            manageIP.Add(item);
        }

        return manageIP;
    }
    #endregion

    #region Software

    /// <summary>
    /// ScenarioRelation(taned from form) convert to ScenarioRelationCollection
    /// </summary>
    private void SetSoftwareToHost()
    {
        Guid guid = TALTANORUtility.StringToGuid(Request["id"]);
        IScenarioManager manager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        ScenarioRelationCollection relations = new ScenarioRelationCollection();

        // Turns the posted "softwareinfo" string into relations and replaces the host's whole
        // software list with them in one call.
        ScenarioUtility.SetScenarioRelation(relations, Request["softwareinfo"]);
        manager.SetSoftwareAll(guid, relations);

        if (relations != null)
        {
            // Keeps only the permissions whose image and scenario point still appear in the saved
            // relations. FindAll returns a new list, so the result has to be stored back through
            // the setter to replace the session copy, and the trimmed set is then saved.
            deployFilePermissionList = deployFilePermissionList.FindAll(delegate(DeployFilePermission filePermission) 
            { 
                return relations.Exists(delegate(ScenarioRelation scenarioRelation) 
                { 
                    return scenarioRelation.ScenarioImageId == filePermission.ScenarioImageId 
                        && scenarioRelation.ScenarioPoint == filePermission.ScenarioPoint; 
                }); 
            });
            manager.UpdateFilePermission(deployFilePermissionList.ToArray());
        }
    }
    #endregion

    #region Operating page
    private void InitPage()
    {
        // Builds the whole first load of the screen (general, software, network, storage or
        // machine profile, host profile, performance monitor, custom settings and in-band
        // monitoring) into one JSON object.
        Hashtable dataSerializer = new Hashtable();

        // "tabid" is passed through as "TabIndex", so the client can open the tab it asked for.
        if (!String.IsNullOrEmpty(Request["tabid"]))
        {
            dataSerializer.Add("TabIndex", Request["tabid"]);
        }
        // Must run before InitGeneralTab, which reads modelType.
        modelType = GetModelType();
        this.InitGeneralTab(dataSerializer);

        ServerDefinition serverDefinition = GetServerDefinition();
        dataSerializer.Add("nodepath", TALTANORUtility.GetNodepath(Request["groupid"], serverDefinition.HostName, "javascript:return void(0);"));

        this.InitSoftwareTab(dataSerializer);

        this.InitNetworkTab(dataSerializer);

        Guid modelId = Guid.Empty;
        // modelId starts empty and comes back set to the model the storage tab should show. It is
        // sent as "modelid" and also picks which disks are read below.
        this.CreateModelComboboxForStorageTab(dataSerializer, ref modelId);
        dataSerializer.Add("modelid", modelId);
        // VM hosts show a machine profile in place of the storage tables.
        if (modelType.Equals(ServerGroupType.VM))
        {
            dataSerializer.Add("machineProfileInfo", this.InitMachineProfileInfo());
        }
        else
        {
            Dictionary<ProfileSource, HostDiskInformation[]> hostInfo = StorageUtility.GetHostDiskInformation(Request["id"], ProfileSource.Host, modelId);

            TALTANORTableView storageTALTANORTableViewer = StorageUtility.InitStorageTable(hostInfo[ProfileSource.Host], 11);

            dataSerializer.Add("storagelisttable", storageTALTANORTableViewer);

            TALTANORUtility.SaveDetailTableView(storageTALTANORTableViewer, "storagetable");

            dataSerializer.Add("ModelInfo", StorageUtility.InitStorageTable(hostInfo[ProfileSource.Model], 9));
            dataSerializer.Add("GroupInfo", StorageUtility.InitStorageTable(hostInfo[ProfileSource.Group], 9));
            // "haveAssigned" was added by CreateModelComboboxForStorageTab just above, only for
            // assigned hosts. Only they get the table of disks from the Unknown source.
            if (dataSerializer.ContainsKey("haveAssigned"))
            {
                dataSerializer.Add("NoSettingInfo", StorageUtility.InitStorageTable(hostInfo[ProfileSource.Unknown], 9));
            } 
            
        }
        // Datastore settings exist only for hosts under a VMServer model.
        if (modelType.Equals(ServerGroupType.VMServer))
        {
            dataSerializer.Add("datastorelist", StorageUtility.InitVMFSInfoTable(serverDefinition.Identifier, ElementType.ServerDefinition, ProfileSource.Host));
        }
       
        Guid serverId = TALTANORUtility.StringToGuid(Request["id"]);
        // Physical and VMServer hosts show the logical machine profile: its name, UUID, NIC table
        // and WWN table. When there is no profile, every field is sent empty, so the client always
        // gets the same keys.
        if (modelType.Equals(ServerGroupType.Physical) || 
            modelType.Equals(ServerGroupType.VMServer))
        {
            IProfileManager hpm = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
            MachineProfile machineProfile = hpm.GetLogicalMachineProfile(serverId);

            if (machineProfile != null)
            {
                dataSerializer.Add("profileName", string.IsNullOrEmpty(machineProfile.ProfileName) ? "" : machineProfile.ProfileName);
                Guid uuid = machineProfile.ComputerSystemProfile.Uuid;
                // An empty UUID is sent as an empty string and not as the all-zero Guid.
                if (uuid.Equals(Guid.Empty))
                {
                    dataSerializer.Add("UUID", "");
                }
                else
                {
                    dataSerializer.Add("UUID", uuid);
                }
                // The null-conditional operator passes null when a profile has no list.
                // InitNetworkInfoTable and InitWWNInfoTable then return views with no rows.
                dataSerializer.Add("networkInfoTable", this.InitNetworkInfoTable(machineProfile.NetworkProfiles?.ToArray()));
                dataSerializer.Add("WWNInfoTable", this.InitWWNInfoTable(machineProfile.StorageProfiles?.ToArray()));
            }
            else
            {
                dataSerializer.Add("profileName", "");
                dataSerializer.Add("UUID", "");
                dataSerializer.Add("networkInfoTable", this.InitNetworkInfoTable(null));
                dataSerializer.Add("WWNInfoTable", this.InitWWNInfoTable(null));
            }

            TALTANORMenu nicNo = this.CreateNICNumberComboBox();
            dataSerializer.Add("nicNumberComboBox", nicNo);
        }

        OperatingSystemType osType = OperatingSystemType.None;
        dataSerializer.Add("hostprofileinfo", this.InitHostProfileInfo(out osType, modelType));

        // The OS type is reduced to one of the three family names by GetOsType. That name also
        // decides whether the license is hidden, so Hpux and LinuxIpf hosts count as "Linux" here
        // as well.
        String grouptype = GetOsType(osType);
        dataSerializer.Add("grouptype", grouptype);

        if ("Linux".Equals(grouptype) && modelType != ServerGroupType.VMServer)
        {
            dataSerializer.Add("isHideLicense", true);
        }
        dataSerializer.Add("proformanceMonitor", GroupUitlity.initPerformanceMonitor(serverId, ElementType.ServerDefinition));
        dataSerializer.Add("customsettinglisttable", MachineUtility.initCustomSettingListTable(serverId));

        InitInBandSettingInfo(dataSerializer);

        string jsonData = JsonSerializer.GetInstance().ToJson(dataSerializer);

        // The "diskInfo" session entry is removed on every full page load, so it does not carry
        // over into the new screen.
        Session.Remove("diskInfo");

        Response.Write(jsonData);
    }

    private void SaveLogicalMachineProfile()
    {
        Hashtable dataSerializer = new Hashtable();
        // The host id comes from "hostId", not from "id" as in the other actions.
        Guid hostId = TALTANORUtility.StringToGuid(Request["hostId"]);
        Guid[] nicRowIds = new Guid[0];
        string[] nicNumbers = new string[0];
        Guid[] hbaRowIds = new Guid[0];
        string[] hbaNumbers = new string[0];

        IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        MachineProfile machineProfile = profileManager.GetLogicalMachineProfile(hostId);

        // Only a profile with a name is saved. Otherwise the reply is an empty object and nothing
        // is changed.
        if (machineProfile == null || string.IsNullOrEmpty(machineProfile.ProfileName))
        {
            Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer));
            return;
        }

        // The four arrays come in pairs by index: nicRowIds[i] goes with nicNumbers[i], and
        // hbaRowIds[i] with hbaNumbers[i]. An array that was not posted stays empty.
        if (Request["nicRowIdArray"] != null)
        {
            nicRowIds = TALTANORUtility.StringToGuidArray(Request["nicRowIdArray"]);
        }
        if (Request["NICNumberArray"] != null)
        {
            nicNumbers = TALTANORUtility.StringSplit(Request["NICNumberArray"]);
        }
        if (Request["hbaRowIdArray"] != null)
        {
            hbaRowIds = TALTANORUtility.StringToGuidArray(Request["hbaRowIdArray"]);
        }
        if (Request["HBANumberArray"] != null)
        {
            hbaNumbers = TALTANORUtility.StringSplit(Request["HBANumberArray"]);
        }

        // The numbers are applied only when both pairs have matching lengths. Otherwise the
        // profile is saved unchanged. Example: NIC row ids {A, B} with numbers {"2", ""} give A
        // the IndexId 2 and B the IndexId -1, which the table later shows as a blank.
        if (machineProfile != null && nicRowIds.Length == nicNumbers.Length && hbaRowIds.Length == hbaNumbers.Length)
        {
            foreach (NetworkProfile networkProfile in machineProfile.NetworkProfiles)
            {
                for (int i = 0; i < nicRowIds.Length; i++)
                {
                    if (nicRowIds[i].Equals(networkProfile.Identifier))
                    {
                        // An empty string means "no number" and is stored as -1. Any other text
                        // must parse as an int, or int.Parse throws.
                        networkProfile.IndexId = nicNumbers[i].Equals(string.Empty) ? -1 : int.Parse(nicNumbers[i]);
                    }
                }
            }

            foreach (StorageProfile storageProfile in machineProfile.StorageProfiles)
            {
                for (int i = 0; i < hbaRowIds.Length; i++)
                {
                    if (hbaRowIds[i].Equals(storageProfile.Identifier))
                    {
                        storageProfile.Number = hbaNumbers[i].Equals(string.Empty) ? -1 : int.Parse(hbaNumbers[i]);
                    }
                }
            }
        }

        profileManager.UpdateLogicalMachineProfile(hostId, machineProfile);
        // The profile is read back after the update, so the tables show the values as stored.
        machineProfile = profileManager.GetLogicalMachineProfile(hostId);

        dataSerializer.Add("networkInfoTable", InitNetworkInfoTable(machineProfile.NetworkProfiles?.ToArray()));
        dataSerializer.Add("WWNInfoTable", InitWWNInfoTable(machineProfile.StorageProfiles?.ToArray()));

        Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer));
    }

    private TALTANORMenu CreateNICNumberComboBox()
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "nicNumberComboBox";
        menu.name = "nicNumberComboBox";

        // The empty entry is there so a number can be unset. SaveLogicalMachineProfile stores that
        // choice as -1.
        string emptyNumber = string.Empty;
        List<string> numberList = new List<string>();
        numberList.Add(emptyNumber);

        // Values run from 1 to the limit given by HostProfileUtility.GetMaxNICNumber. They are
        // then ordered with IntComparer before the menu items are made.
        int maxNICNumber = HostProfileUtility.GetMaxNICNumber();
        for (int i = 1; i <= maxNICNumber; i++)
        {
            numberList.Add(i.ToString());
        }

        IntComparer comparer = new IntComparer();
        numberList.Sort(comparer);

        foreach (string number in numberList)
        {
            if (number.Equals(emptyNumber))
            {
                TALTANORMenuItem emptyItem = new TALTANORMenuItem();
                emptyItem.name = "";
                emptyItem.action = "";
                // The blank item gets the id "0", so it still has an id, and its action stays
                // empty.
                emptyItem.id = "0";
                menu.Add(emptyItem);
            }
            else
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.name = number;
                item.action = number;
                item.id = number;
                menu.Add(item);
            }
        }

        return menu;
    }

    private TALTANORMenu InitModelAtGroupCombobox(ServerGroupCollection serverGroupCollection, Guid modelId)
    {
        // The storage tab model combobox. Real models become items. The container group is never
        // shown under its own name; its id becomes the action of a "not assigning" item that is
        // always added last.
        TALTANORMenu combobox = new TALTANORMenu();
        combobox.id = "modelcombobox";

        String notAssigning = string.Empty;
        ServerGroup[] modellist = serverGroupCollection.ToArray();

        if (modellist != null && modellist.Length > 0)
        {
            for (int i = 0; i < modellist.Length; i++)
            {
                // With no container in the collection, the not-assigning item keeps an empty
                // action and id.
                if (modellist[i].SubType == ServerGroupSubType.Container)
                {
                    notAssigning = TALTANORUtility.GuidToString(modellist[i].Identifier);
                }
                else
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = modellist[i].Name;
                    item.id = TALTANORUtility.GuidToString(modellist[i].Identifier);

                    item.action = TALTANORUtility.GuidToString(modellist[i].Identifier);


                    // The model whose id equals modelId is selected. The not-assigning item is
                    // never selected here.
                    if (modelId.Equals(modellist[i].Identifier))
                    {
                        item.selected = true;
                    }
                    combobox.Add(item);
                }
            }
        }

        TALTANORMenuItem itemNotAssigning = new TALTANORMenuItem();
        itemNotAssigning.action = notAssigning;
        itemNotAssigning.name = Resources.Messages.Text_Not_Assigning;
        itemNotAssigning.id = notAssigning;

        combobox.Add(itemNotAssigning);

        return combobox;
    }

    private TALTANORTableView GetStorageInfoAtModel()
    {
        // The Host source is asked for, but only the disks set on the requested model are
        // returned.
        Guid modelId = TALTANORUtility.StringToGuid(Request["modelid"]);
        Dictionary<ProfileSource, HostDiskInformation[]> hostInfo = StorageUtility.GetHostDiskInformation(Request["id"], ProfileSource.Host, modelId);

        return StorageUtility.InitStorageTable(hostInfo[ProfileSource.Model], 9);
    }
    private TALTANORTableView InitNetworkInfoTable(NetworkProfile[] networkProfileArray)
    {
        TALTANORTableView tableView = new TALTANORTableView();

        if (networkProfileArray != null)
        {
            // Three columns, matching cases 0 to 2 of NetworkInfoTableModel.ConvertToCell: number,
            // address and edit link.
            NetworkInfoTableModel tableModel = new NetworkInfoTableModel(3);
            tableModel.SetObjects(networkProfileArray, this.GetNetworkRowIds(networkProfileArray));

            tableView.tableModel = tableModel;
        }

        return tableView;

    }
    private TALTANORTableView InitWWNInfoTable(StorageProfile[] storageProfileArray)
    {
        TALTANORTableView tableView = new TALTANORTableView();

        if (storageProfileArray != null)
        {
            // Three columns, matching cases 0 to 2 of StorageInfoTableModel.ConvertToCell.
            StorageInfoTableModel tableModel = new StorageInfoTableModel(3);
            tableModel.SetObjects(storageProfileArray, this.GetStorageRowIds(storageProfileArray));

            tableView.tableModel = tableModel;
        }

        return tableView;

    }
    private String[] GetNetworkRowIds(NetworkProfile[] networkProfileArray)
    {
        // One row id per profile, in the same order as the profile array passed with it to
        // SetObjects.
        List<String> rowIdList = new List<String>();

        foreach (NetworkProfile networkProfile in networkProfileArray)
        {
            rowIdList.Add(TALTANORUtility.GuidToString(networkProfile.Identifier));
        }

        return rowIdList.ToArray();
    }
    private String[] GetStorageRowIds(StorageProfile[] storageProfileArray)
    {
        // Storage row ids follow the same rule as the network ones: one GuidToString value per
        // profile, in order.
        List<String> rowIdList = new List<String>();

        foreach (StorageProfile storageProfile in storageProfileArray)
        {
            rowIdList.Add(TALTANORUtility.GuidToString(storageProfile.Identifier));
        }

        return rowIdList.ToArray();
    }
    private Hashtable InitMachineProfileInfo()
    {
        // Without "modelid" (the first load), the profile is read with no model. InitModelInfo
        // then looks up the model by the profile's ModelName and passes its id out through
        // modelId. That id then selects the datastores, virtual networks and device slots.
        Guid modelId = Guid.Empty;
        if (!string.IsNullOrEmpty(Request["modelid"]))
        {
            modelId = TALTANORUtility.StringToGuid(Request["modelid"]);
        }
        Guid hostIdentifier = TALTANORUtility.StringToGuid(Request["id"]);
        MachineProfile machineProfile = null;
        Hashtable modelListInfo = new Hashtable();
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        if (modelId == Guid.Empty)
        {
            machineProfile = vmManager.GetMachineProfile(ElementType.ServerDefinition, hostIdentifier,Guid.Empty);
            InitModelInfo(machineProfile.ComputerSystemProfile.ModelName, out modelId, "modellist", modelListInfo);
        }
        else
        {
            machineProfile = vmManager.GetMachineProfile(ElementType.ServerDefinition, hostIdentifier, modelId);
        }
        // All three lookups below use the same host id and model id, so the choices offered match
        // the chosen model.
        DiskPartitionCollection datastoreCollection = vmManager.GetDatastoreList(ElementType.ServerDefinition, hostIdentifier, modelId);
        INetworkDeviceManager networkManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        Dictionary<NetworkType, String[]> virtualSwitchNameArray = networkManager.EnumerateVirtualNetworkNameByGroupInfo(modelId, hostIdentifier);
        DeviceSlotInformation[] deviceSlotNameArray = vmManager.GetDeviceSlotInformation(ElementType.ServerDefinition, hostIdentifier, modelId);

        Hashtable dataerializer = MachineProfileUtility.InitProfileInfo(machineProfile, virtualSwitchNameArray, datastoreCollection, deviceSlotNameArray);
        // The model list and the named profile comboboxes are sent only on the first load. When
        // the user later changes the model, only the profile data is refreshed.
        if (string.IsNullOrEmpty(Request["modelid"]))
        {
            dataerializer.Add("modelInfo", modelListInfo);
            MachineProfileSetting[] machineProfileSetting = MachineProfileUtility.GetMachineProfileSettingByTagetId(ElementType.ServerDefinition, TALTANORUtility.StringToGuid(Request["id"]));
            dataerializer.Add("namedProfileAndModelProfileComboxInfo", MachineProfileUtility.GetSelectedProfileCombox(machineProfileSetting));
            // Expects MachineProfileUtility.InitProfileInfo to have stored a Guid under
            // "namedProfileIdentifier". The unboxing cast fails otherwise. That id is left out of
            // the combobox that lists named profiles without the model profile.
            dataerializer.Add("namedProfileComboxInfo", MachineProfileUtility.GetSelectedProfileExceptModelCombox(machineProfileSetting, (Guid)dataerializer["namedProfileIdentifier"]));
        }
        return dataerializer;
    }

    private Hashtable InitHostProfileInfo(out OperatingSystemType osTypeInHostProfie, ServerGroupType machineType)
    {
        Guid hostid = TALTANORUtility.StringToGuid(Request["id"]);
        Hashtable hostProfieInfo = new Hashtable();

        IProfileManager hostProfileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;

        CustomProfile hostProfile = null;

        // The host's current profile, read with no model (Guid.Empty). The OS type passed back
        // through the out parameter comes from it, so it and its OsCustomSetting are expected to
        // be present.
        hostProfile = hostProfileManager.GetHostProfileByModel(hostid, Guid.Empty);

        osTypeInHostProfie = hostProfile.OsCustomSetting.OperatingSystemType;

        hostProfieInfo = HostProfileUtility.InitProfileInfo(hostProfile, osTypeInHostProfie, ElementType.ServerDefinition, hostid);


        // Adds the model combobox and its flags to the same table before the comboboxes below are
        // built.
        InitModelInfoForHostProfile(hostProfieInfo, osTypeInHostProfie);
        hostProfieInfo.Add("ostypelistcombox", HostProfileUtility.initOSTypeComboxinOperatingView(osTypeInHostProfie, machineType));
        
        // Both profile comboboxes preselect the "profileid" that InitProfileInfo wrote into the
        // table above, so that key has to be there as a string.
        hostProfieInfo.Add("hostprofilelistcombox", HostProfileUtility.InitHostProfileListCombox(osTypeInHostProfie, TALTANORUtility.StringToGuid((string)hostProfieInfo["profileid"]), hostid, ElementType.ServerDefinition));
        hostProfieInfo.Add("hostprofileandmodellistcombox", HostProfileUtility.InitHostProfileAndModelListCombox(osTypeInHostProfie, TALTANORUtility.StringToGuid((string)hostProfieInfo["profileid"]), hostid, ElementType.ServerDefinition));

        hostProfieInfo.Add("ostypeinhostprofile", ModelUtility.ConvertOsTypeToString(osTypeInHostProfie)); 

        return hostProfieInfo;
    }

    private Hashtable InitModelInfo(String selectModelName, out Guid selectModelId, String menuName, Hashtable modelInfo)
    {

        ServerDefinition serverDefiniton = GetServerDefinition();

        int modelCount = 0;

        // A MachineId that is not empty means the host is assigned. It can then only show its
        // running model. An unassigned host lists every sub group of the request's group.
        if (serverDefiniton.MachineId != Guid.Empty)
        {
            IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            ServerGroup model = groupManager.QueryGroupById(serverDefiniton.RunningGroupId);
            modelInfo.Add("modelList", this.InitModelList(model, out selectModelId, menuName, ref modelCount, true));
            modelInfo.Add("haveAssigned",true);
        }
        else
        {
                modelInfo.Add("modelList", this.InitModelList(selectModelName, out selectModelId, menuName, ref modelCount, false));            
        }

        // The combobox is hidden when there is a single choice. That happens when an assigned host
        // runs on the container, or when the group has exactly one sub group.
        if (modelCount == 1)
        {
            modelInfo.Add("hidemodelcombobox", true);
        }

        return modelInfo;
    }

    private Hashtable InitModelInfoForHostProfile(Hashtable modelInfo, OperatingSystemType osType)
    {
        ServerDefinition serverDefiniton = GetServerDefinition();
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        ServerGroupCollection modelListAtGroup = new ServerGroupCollection();

        // An assigned host shows only its running model, passed as isAssigned = true, so no
        // not-assigning item is added. The combobox is hidden when that model is the container.
        if (serverDefiniton.MachineId != Guid.Empty)
        {
            ServerGroup model = groupManager.QueryGroupById(serverDefiniton.RunningGroupId);
            modelListAtGroup.Add(model);
            modelInfo.Add("modelList", this.InitModelListInHostProfile(modelListAtGroup, model.Identifier, true));
            modelInfo.Add("haveAssigned", true);
            if (model != null && model.SubType == ServerGroupSubType.Container)
            {
                modelInfo.Add("hidemodelcombobox", true);
            }
        }
        else
        {
            bool isHideDefaultModel = false;
            // An unassigned host gets only the group's models that fit the OS type. The combobox
            // is hidden when only the container is left.
            modelListAtGroup = groupManager.EnumerateSubGroup(
                TALTANORUtility.StringToGuid(System.Web.HttpContext.Current.Request["groupid"]));
            modelInfo.Add("modelList", this.InitModelListInHostProfile(modelListAtGroup,
                Guid.Empty, osType, false, ref isHideDefaultModel));
            modelInfo.Add("haveAssigned", false);
            if (isHideDefaultModel)
            {
                modelInfo.Add("hidemodelcombobox", true);
            }
        }

        return modelInfo;
    }

    private Object InitModelList(ServerGroup model, out Guid selectModelId, String menuName, ref int modelCount, bool hasAssigned)
    {
        ServerGroupCollection modelCollection = new ServerGroupCollection();
        modelCollection.Add(model);

        // This is a bit test, while the other checks compare SubType for equality. A running model
        // with the Container bit counts as one choice, and the combobox is hidden.
        if ((model.SubType & ServerGroupSubType.Container) == ServerGroupSubType.Container)
        {
            modelCount = 1;
        }
        return this.InitModelListComboBox(modelCollection, model.Name, out selectModelId, menuName, hasAssigned);
    }

    private TALTANORMenu InitModelList(String selectModelName, out Guid selectModelId, String menuName, ref int modelCount, bool hasAssigned)
    {
        Guid groupId = TALTANORUtility.StringToGuid(Request["groupid"]);

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerGroupCollection modelCollection = groupManager.EnumerateSubGroup(groupId);

        if (modelCollection != null)
        {
            // modelCount stays as the caller set it when the group has no sub group collection.
            modelCount = modelCollection.Count;
        }
        return this.InitModelListComboBox(modelCollection, selectModelName, out selectModelId, menuName, hasAssigned);
    }

    private TALTANORMenu InitModelListComboBox(ServerGroupCollection modelCollection, String selectModelName,
        out Guid modelIdentifier, String menuName,bool hasAssigned)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = menuName;
        menu.name = menuName;

        String notAssignHash = string.Empty;
        modelIdentifier = Guid.Empty;
        bool hasContainer = false;

        // The container group only supplies the not-assigning id, and it is picked as the model
        // only when it is the only group. Each other group becomes an item and is selected when
        // its name equals selectModelName.
        for (int i = 0; i < modelCollection.Count; i++)
        {
            if (modelCollection[i].SubType == ServerGroupSubType.Container)
            {
                Guid temp = modelCollection[i].Identifier;
                notAssignHash = temp.ToString("N");
                if (modelCollection.Count==1)
                {
                    modelIdentifier = TALTANORUtility.StringToGuid(notAssignHash);
                    hasContainer = true;
                }
            }
            else
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                Guid temp = modelCollection[i].Identifier;
                item.action = temp.ToString("N");
                item.name = modelCollection[i].Name;
                item.id = temp.ToString("N");

                if (modelCollection[i].Name == selectModelName)
                {
                    item.selected = true;
                    modelIdentifier = temp;
                }

                menu.Add(item);
            }
        }
        // When no name matched, the first real model becomes the model id. Example: models M1 and
        // M2 with a selected name that is not listed give M1's id.
        if (Guid.Empty.Equals(modelIdentifier) && menu.menuitems.Length > 0)
        {
            modelIdentifier = TALTANORUtility.StringToGuid(menu.menuitems[0].action);
        }
        // The not-assigning item is added for unassigned hosts, and for a host whose only group is
        // the container. It is selected when the first group in the collection is the container.
        if (!hasAssigned || hasContainer)
        {
            TALTANORMenuItem defalutItem = new TALTANORMenuItem();
            defalutItem.action = notAssignHash;
            defalutItem.name = Resources.Messages.Text_Not_Assigning;
            defalutItem.id = notAssignHash;
            if (modelCollection[0].SubType == ServerGroupSubType.Container)
            {
                defalutItem.selected = true;
            }
            menu.Add(defalutItem);
        }
        return menu;
    }

    private TALTANORMenu InitInbandModelListComboBox(ServerGroupCollection modelCollection, ref Guid modelIdentifier, bool enabledAlive)
    {
        TALTANORMenu menu = null;

        menu = new TALTANORMenu();
        menu.id = "InBandModelList";
        menu.name = "InBandModelList";

        String notAssignHash = string.Empty;

        // An empty modelIdentifier becomes the first group's id, and that group may be the
        // container. Example: [C, M1] with an empty id gives C, so M1 stays unselected and the
        // not-assigning item below is selected.
        if (modelCollection != null && modelCollection.Count > 0)
        {
            Guid empty = Guid.Empty;

            if (empty.Equals(modelIdentifier))
            {
                modelIdentifier = modelCollection[0].Identifier;
            }
            foreach (ServerGroup serverGroup in modelCollection)
            {
                if (serverGroup.SubType == ServerGroupSubType.Container)
                {
                    notAssignHash = TALTANORUtility.GuidToString(serverGroup.Identifier);
                }
                else
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();

                    Guid temp = serverGroup.Identifier;

                    item.action = TALTANORUtility.GuidToString(temp);
                    item.name = serverGroup.Name;
                    item.id = TALTANORUtility.GuidToString(temp);

                    if (serverGroup.Identifier.Equals(modelIdentifier))
                    {
                        item.selected = true;                        
                    }
                    menu.Add(item);
                }
            }
            
        }

        // The not-assigning item appears only when alive monitoring is on. Its action is the
        // container's id, or an empty string when the collection has no container.
        if(enabledAlive)
        {
            TALTANORMenuItem itemNotAssigning = new TALTANORMenuItem();
            itemNotAssigning.action = notAssignHash;
            itemNotAssigning.name = Resources.Messages.Text_Not_Assigning;
            itemNotAssigning.id = notAssignHash;

            if(TALTANORUtility.StringToGuid(notAssignHash) ==modelIdentifier)
            {
                itemNotAssigning.selected = true;
            }
            menu.Add(itemNotAssigning);
        }
        

        return menu;
    }

    private TALTANORMenu InitInBandModelList(ref bool enableEditModel, ref Guid selectModelId,
        Hashtable dataSerializer, bool enabledAlive)
    {

        TALTANORMenu menu = null;

        Guid groupId = TALTANORUtility.StringToGuid(Request["groupid"]);
        ServerDefinition serverDefinition = GetServerDefinition();
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerGroupCollection modelCollection = new ServerGroupCollection();

        Guid empty = Guid.Empty;
        // An assigned host may only keep its running model, so editing is turned off. When that
        // model is the container, the model row is hidden.
        if (serverDefinition != null && !empty.Equals(serverDefinition.MachineId))
        {
            ServerGroup model = groupManager.QueryGroupById(serverDefinition.RunningGroupId);
            if (model != null)
            {
                modelCollection.Add(model);
                enableEditModel = false;
                if (model.SubType == ServerGroupSubType.Container)
                {
                    dataSerializer.Add("hidemodelinbandalivemonitor", true);
                }
            }
        }
        else
        {
            // For an unassigned host the group's sub groups are listed. The model row is hidden
            // when there is only one.
            modelCollection = groupManager.EnumerateSubGroup(groupId);
            if (modelCollection !=null && modelCollection.Count == 1)
            {
                dataSerializer.Add("hidemodelinbandalivemonitor", true);
            
            }
        }            
        
        // With no models at all there is nothing to pick, so editing is turned off.
        if(modelCollection ==null ||modelCollection.Count <=0)
        {  
            enableEditModel = false;
        }
        
        menu = InitInbandModelListComboBox(modelCollection, ref selectModelId, enabledAlive);

        return menu;
    }
    private TALTANORMenu InitNICNumberListCombox(IpAddressDefinitionCollection ipDefinitionCollection)
    {
        List<int> nicList = new List<int>();
        //1. Init NIC number list that had existed.
        if (ipDefinitionCollection != null && ipDefinitionCollection.Count > 0)
        {
            foreach (IpAddressDefinition ipDefinition in ipDefinitionCollection)
            {
                if (!nicList.Contains(ipDefinition.NicNumber))
                {
                    nicList.Add(ipDefinition.NicNumber);
                }
            }
        }

        //2. Create NIC Combox Menu.
        int maxNICNumber = HostProfileUtility.GetMaxNICNumber();

        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "nicnumber";
        menu.name = "nicnumber";

        // Offers only the free numbers from 1 to the maximum. Example: a maximum of 4 with NICs 1
        // and 3 in use offers 2 and 4.
        for (int i = 1; i <= maxNICNumber; i++)
        {
            if (!nicList.Contains(i))
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.action = i.ToString();
                item.name = i.ToString();
                item.id = menu.id + i.ToString();

                menu.Add(item);
            }
        }

        return menu;
    }
    #endregion

    private ServerDefinition GetServerDefinition()
    {
        ServerDefinition serverDefinition = null;

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        // Reads the host id through HttpContext.Current, the same request as this page. Each call
        // queries the manager again, so callers in one request may each trigger a lookup.
        Guid hostid = TALTANORUtility.StringToGuid(HttpContext.Current.Request["id"]);

        serverDefinition = groupManager.QueryServerDefinitionById(hostid);

        return serverDefinition;
    }
    
    

    #region save host profile
    public TALTANORMenu InitModelListInHostProfile(ServerGroupCollection modelListAtGroup, Guid modelId, bool isAssigned)
    {
        // This overload skips OS filtering. It is used for assigned hosts, whose only entry is
        // their running model.
        return InitModelListComboboxInHostProfile(modelListAtGroup, modelId, isAssigned);
    }

    public TALTANORMenu InitModelListInHostProfile(ServerGroupCollection modelListAtGroup, Guid modelId,
        OperatingSystemType osType, bool isAssigned, ref bool isHideDefaultModel)
    {
        ServerGroupCollection modelListForOsType = new ServerGroupCollection();

        foreach (ServerGroup model in modelListAtGroup)
        {
            // A model fits when its OS type matches, or when it has none
            // (OperatingSystemType.None).
            if (model.OperatingSystemType == osType || model.OperatingSystemType == OperatingSystemType.None)
            {
                modelListForOsType.Add(model);
            }
        }

        // When only the container fits, the caller hides the combobox.
        if (modelListForOsType.Count == 1 && modelListForOsType[0].SubType == ServerGroupSubType.Container)
        {
            isHideDefaultModel = true;
        }

        return InitModelListComboboxInHostProfile(modelListForOsType, modelId, isAssigned);
    }

    public TALTANORMenu InitModelListComboboxInHostProfile(ServerGroupCollection modelListAtGroup, Guid modelId, bool isAssigned)
    {
        TALTANORMenu combobox = new TALTANORMenu();
        combobox.id = "modelcomboboxinhostprofile";
        combobox.name = "modelcomboboxinhostprofile";

        String notAssigning = string.Empty;
        ServerGroup[] modellist = modelListAtGroup.ToArray();

        if (modellist != null && modellist.Length > 0)
        {
            for (int i = 0; i < modellist.Length; i++)
            {
                // The container group is not listed under its name. Its id becomes the action of
                // the not-assigning item.
                if (modellist[i].SubType == ServerGroupSubType.Container)
                {
                    notAssigning = TALTANORUtility.GuidToString(modellist[i].Identifier);
                }
                else
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = modellist[i].Name;
                    item.id = TALTANORUtility.GuidToString(modellist[i].Identifier);
                    item.action = TALTANORUtility.GuidToString(modellist[i].Identifier);

                    if (modelId.Equals(modellist[i].Identifier))
                    {
                        item.selected = true;
                    }
                    combobox.Add(item);
                }
            }
        }

        // That item is added only for unassigned hosts whose list has a container. It is selected
        // when no model id was given.
        if (!isAssigned && notAssigning != string.Empty)
        {
            TALTANORMenuItem itemNotAssigning = new TALTANORMenuItem();
            itemNotAssigning.id = notAssigning;
            itemNotAssigning.name = Resources.Messages.Text_Not_Assigning;
            itemNotAssigning.action = notAssigning;
            if (modelId.Equals(Guid.Empty))
            {
                itemNotAssigning.selected = true;
            }
            combobox.Add(itemNotAssigning);
        }

        return combobox;
    }

    /// <summary>
    /// Set hostprofile to host or model.
    /// </summary>
    public static CustomProfile SetHostProfile(
        ElementType type, Guid targetId, Guid modelId, bool isClearLicense, Guid profileId)
    {
        // Filled by HostProfileUtility.UpdateHostProfileSetting and handed on to the manager's
        // SetHostProfile. It stays empty when a named profile is applied.
        Dictionary<string, bool> updateBios = new Dictionary<string, bool>();

        IProfileManager hostProfileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        CustomProfile hostProfile = null;

        // With a named profile, it is marked named and its name is set to the profile id string,
        // so the target takes that profile over. Otherwise the current profile for the target and
        // model is read and overwritten with the posted form values.
        if (profileId != Guid.Empty)
        {
            hostProfile = hostProfileManager.GetHostProfile(ElementType.CustomProfile, profileId);
            if (hostProfile != null && hostProfile.OsCustomSetting != null)
            {
                hostProfile.OsCustomSetting.NamedFlag = true;
                hostProfile.OsCustomSetting.Name = TALTANORUtility.GuidToString(profileId);
            }
        }
        else
        {
            hostProfile = hostProfileManager.GetHostProfileByModel(targetId, modelId);
            HostProfileUtility.UpdateBaseInfo(hostProfile);
            HostProfileUtility.UpdateHostProfileSetting(hostProfile, updateBios);
        }

        // Expects hostProfile to be non-null here. Only the product id of its OrganizedDefinition
        // is emptied, and only when that definition exists.
        if (isClearLicense)
        {
            if (hostProfile.OrganizedDefinition != null)
            {
                hostProfile.OrganizedDefinition.ProductId = string.Empty;
            }
        }

        return hostProfileManager.SetHostProfile(type, targetId, hostProfile, updateBios);
    }

    #endregion


    private ServerGroupType GetModelType()
    {
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerDefinition server = GetServerDefinition();
        // The type comes from the first sub group of the host's owner group, so every model in the
        // group is taken to share that type. A group with no sub groups gives Unknown. The host
        // itself has to exist.
        ServerGroupCollection modelCollection = manager.EnumerateSubGroup(server.OwnerGroupId);
        if (modelCollection != null && modelCollection.Count > 0)
        {
            return modelCollection[0].Type;
        }
        else
        {
            return ServerGroupType.Unknown;
        }
    }

    private Boolean HasVMModel()
    {
        // Unlike GetModelType, this uses the group from the request and returns true only when its
        // first sub group has type VM.
        Guid groupId = TALTANORUtility.StringToGuid(Request["groupid"]);
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        ServerGroupCollection modelCollection = manager.EnumerateSubGroup(groupId);

        if (modelCollection != null && modelCollection.Count > 0 && modelCollection[0].Type == ServerGroupType.VM)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private string GetOsType(OperatingSystemType osType)
    {
        // The Windows families are tested first, then Linux, Hpux and LinuxIpf, which are all
        // reported as "Linux". Example: Hpux gives "Linux". A type with none of these flags gives
        // null.
        if ((osType & OperatingSystemType.WindowsServer) == OperatingSystemType.WindowsServer
            || (osType & OperatingSystemType.WindowsIpf) == OperatingSystemType.WindowsIpf)
        {
            return "WindowsServer";
        }
        else if ((osType & OperatingSystemType.WindowsClient) == OperatingSystemType.WindowsClient)
        {
            return "WindowsClient";
        }
        else if ((osType & OperatingSystemType.Linux) == OperatingSystemType.Linux
            || (osType & OperatingSystemType.Hpux) == OperatingSystemType.Hpux
            || (osType & OperatingSystemType.LinuxIpf) == OperatingSystemType.LinuxIpf)
        {
            return "Linux";
        }
        else
        {
            return null;
        }
    }

    private IpAddressDefinitionCollection GetIpList()
    {
        IpAddressDefinitionCollection ipAddrDefinition = null;

        Guid hostid = TALTANORUtility.StringToGuid(Request["id"]);

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        // Every call asks the manager again, so callers that change definitions and then call this
        // see the new state.
        ipAddrDefinition = groupManager.EnumerateIPAddressDefinitionOfServerDefinition(hostid);

        return ipAddrDefinition;
    }

    private IpAddressDefinitionCollection[] GetNICList(IpAddressDefinitionCollection ipList)
    {

        List<IpAddressDefinitionCollection> nicListAddrColTable = new List<IpAddressDefinitionCollection>();

        // Groups IPs by NicNumber, keeping the order in which NIC numbers first appear. Each IP is
        // compared with the first member of each group. When no group matches, a new group starts
        // after the last one. Example: NIC numbers 1, 2, 1, 3 give the groups [1, 1], [2], [3]. An
        // empty or null list gives no groups.
        if (ipList != null && ipList.Count > 0)
        {
            nicListAddrColTable.Add(new IpAddressDefinitionCollection());
            nicListAddrColTable[0].Add(ipList[0]);

            for (int i = 1; i < ipList.Count; i++)
            {
                for (int j = 0; j < nicListAddrColTable.Count; j++)
                {
                    if (ipList[i].NicNumber == nicListAddrColTable[j][0].NicNumber)
                    {
                        nicListAddrColTable[j].Add(ipList[i]);
                        break;
                    }
                    else
                    {
                        if (j == nicListAddrColTable.Count - 1)
                        {
                            nicListAddrColTable.Add(new IpAddressDefinitionCollection());
                            nicListAddrColTable[1 + j].Add(ipList[i]);
                            break;
                        }
                    }
                }
            }
        }

        return nicListAddrColTable.ToArray();
    }

    /// <summary>
    /// InitIPListTable
    /// </summary>
    /// <param name="ipDefinition"></param>
    /// <returns></returns>
    private TALTANORTableView InitIPListTable(IpAddressDefinition[] ipDefinition)
    {
        // Four columns, matching cases 0 to 3 of IPListTableModel.ConvertToCell.
        IPListTableModel model = new IPListTableModel(4);

        string[] rowIds = SetIPListTableRowId(ipDefinition);
        model.SetObjects(ipDefinition, rowIds);

        TALTANORTableView view = TALTANORUtility.CreateTALTANORTableView(model);

        return view;
    }

    /// <summary>
    /// SetIPListTableRowId
    /// </summary>
    /// <param name="ipDefinitionList"></param>
    /// <returns></returns>
    private string[] SetIPListTableRowId(IpAddressDefinition[] ipDefinitionList)
    {
        List<string> rowIdList = new List<string>();

        // A null or empty array gives no row ids, which is how the empty IP table in
        // InitNetworkTab is built.
        if (ipDefinitionList != null && ipDefinitionList.Length > 0)
        {
            foreach (IpAddressDefinition ipDefinition in ipDefinitionList)
            {
                rowIdList.Add(TALTANORUtility.GuidToString(ipDefinition.Identifier));
            }
        }

        return rowIdList.ToArray();
    }
    
    private Hashtable EditNICInfo()
    {
        Hashtable dataserializer = new Hashtable();
        // Whenever the host has IPs, "nicNumber" has to be an integer. A missing value becomes an
        // empty string, and int.Parse throws on it in the loop.
        string nicno = !string.IsNullOrEmpty(Request["nicNumber"]) ? Request["nicNumber"] : string.Empty;
        Guid hostId = TALTANORUtility.StringToGuid(Request["id"]);
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        IpAddressDefinitionCollection ipList = GetIpList();
        List<IpAddressDefinition> ipDefinitioncollection = new List<IpAddressDefinition>();

        if (ipList != null && ipList.Count > 0)
        {
            foreach (IpAddressDefinition ipDefinition in ipList)
            {
                if (ipDefinition.NicNumber == int.Parse(nicno))
                {
                    ipDefinitioncollection.Add(ipDefinition);
                }
            }
        }

        // The combobox holds only the NIC being edited, so its number cannot be changed during an
        // edit.
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "nicnumber";
        menu.name = "nicnumber";

        TALTANORMenuItem item = new TALTANORMenuItem();


        item.action = nicno;
        item.name = nicno;
        item.id = menu.id + nicno;

        menu.Add(item);

        dataserializer.Add("nicnumberlist", menu);

        dataserializer.Add("iplisttable", this.InitIPListTable(ipDefinitioncollection.ToArray()));
        

        return dataserializer;
    }

    private Hashtable deleteNIC(Hashtable deleteNICHashTable)
    {
        if (!String.IsNullOrEmpty(Request["selectedNIC"]))
        {
            // "selectedNIC" is a comma-separated list of NIC numbers. Each part has to parse as an
            // int. Every IP definition on any of those NICs is deleted.
            string[] nicarray = Request["selectedNIC"].Split(new char[] { ',' });
            List<int> selectednic = new List<int>();

            foreach (string nic in nicarray)
            {
                selectednic.Add(int.Parse(nic));
            }

            Guid hostId = TALTANORUtility.StringToGuid(Request["id"]);
            IGroupManager groupmanager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            IpAddressDefinitionCollection iplist = GetIpList();

            if (iplist != null && iplist.Count > 0)
            {
                foreach (IpAddressDefinition ipdefinition in iplist)
                {
                    if (selectednic.Contains(ipdefinition.NicNumber))
                    {
                        groupmanager.DeleteIPAddressDefinition(ipdefinition.Identifier);
                    }
                }
            }
        }

        // The network tab is rebuilt in any case, so an empty selection just refreshes it.
        this.InitNetworkTab(deleteNICHashTable);

        return deleteNICHashTable;
    }

    #region ProformanceMonitor
    private void UpdateProformanceMonitor(Guid hostId)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager; 
        
        MonitoringProfile monitorProfile = groupManager.GetMonitoringProfile(ElementType.ServerDefinition, hostId);
        // A new profile starts with no extended parameters.
        if (monitorProfile == null)
        {
            monitorProfile = new MonitoringProfile();
            monitorProfile.ExtendedParameters.Clear();
        }
        // When "performanceenable" is missing, TakeOverFlag is false and the host's own profile
        // name and account are stored. When it is present, only TakeOverFlag is set to true, and
        // the stored parameters stay as they were.
        if (string.IsNullOrEmpty(Request["performanceenable"]))
        {
            monitorProfile.TakeOverFlag = false;
            GroupUitlity.SetSelectedProfileName(monitorProfile, Request["profilenameSelect"], 
                hostId, ElementType.ServerDefinition);
            monitorProfile.ExtendedParameters["SysmonPerfAccountName"] = Request["machineaccout"];
            // The password is written only when "updatemonitorpassword" is posted.
            // SysmonPerfUpdatePassword records, as "True" or "False", whether this save carries a
            // new password.
            if (!string.IsNullOrEmpty(Request["updatemonitorpassword"]))
            {
                monitorProfile.ExtendedParameters["SysmonPerfAccountPassword"] = Request["machineaccountpassword"];
                monitorProfile.ExtendedParameters["SysmonPerfUpdatePassword"] = true.ToString();
            }
            else
            {
                monitorProfile.ExtendedParameters["SysmonPerfUpdatePassword"] = false.ToString();
            }
        }
        else
        {
            monitorProfile.TakeOverFlag = true;
        }
        groupManager.SetMonitoringProfile(ElementType.ServerDefinition, hostId, monitorProfile);
    }
    #endregion

    #region Custom Setting
    public void SaveCustomSettings(Hashtable toSerializer, Guid hostId)
    {
        List<CustomProperty> customProperties = new List<CustomProperty>();

        // Rows are read from 0 up to settingCount, both included. So a count of 2 checks three
        // rows, and their fields are named customsettingtable_tbody_row_0_col_1_input and so on.
        int settingCount = TALTANORUtility.ParseStringToInt(Request["settingCount"]);
        for (int i = 0; i <= settingCount; i++)
        {
            string settingName = Request["customsettingtable_tbody_row_" + i + "_col_1_input"];
            // Rows with an empty name are skipped, even when they hold a value.
            if (!string.IsNullOrEmpty(settingName))
            {
                CustomProperty property = new CustomProperty();
                property.TargetId = hostId;
                property.TargetType = ElementType.ServerDefinition;
                property.Name = settingName;
                property.Value = Request["customsettingtable_tbody_row_" + i + "_col_2_input"];
                customProperties.Add(property);
            }
        }

        // When every row was removed, one property with a null name and value is sent, so the
        // update still carries the host as its target.
        if (customProperties.Count == 0)
        {
            CustomProperty emptyProperty = new CustomProperty();
            emptyProperty.TargetId = hostId;
            emptyProperty.TargetType = ElementType.ServerDefinition;
            emptyProperty.Name = null;
            emptyProperty.Value = null;
            customProperties.Add(emptyProperty);
        }

        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.UpdateCustomProperty(customProperties);

        // The table is rebuilt from the stored properties, not from the posted rows.
        toSerializer.Add("customsettinglisttable", MachineUtility.initCustomSettingListTable(hostId));
    }
    #endregion

    #region Save Host

    private void SaveHost()
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        Guid id = TALTANORUtility.StringToGuid(Request["id"]);

        ServerDefinition serverDefiniton = groupManager.QueryServerDefinitionById(id);

        if (serverDefiniton != null)
        {
            String productKey = Request["productkeyingeneraltab"];
            serverDefiniton.ProductKey = productKey;
            serverDefiniton.HostName = Request["hostname"];
            // Product key, host name and priority are always taken from the form. The placement
            // flags depend on the model type, which is read here.
            serverDefiniton.Priority = TALTANORUtility.ParseStringToInt(Request["hostsettingPriority"]);
            modelType = GetModelType();
            if (modelType == ServerGroupType.VMServer)
            {
                // The state id picks the base flags, and the keep policy checkbox adds
                // KeepReserved whatever its value. Example: state 3 with the box checked stores
                // Reserved | Opened | KeepReserved. CreateEmergencyHostCombox masks that back to
                // item 3, and InitGeneralTab shows the box as checked.
                serverDefiniton.OptimizedPlacementFlag = GetEmergencyHostStateFromId(
                    TALTANORUtility.ParseStringToInt(Request["emergencyhoststate"]));
                if (Request["emergencykeeppolicy"] != null)
                {
                    serverDefiniton.OptimizedPlacementFlag |= OptimizedPlacementFlag.KeepReserved;
                }
            }
            else if (modelType == ServerGroupType.VM)
            {
                // VM hosts store exactly AutoStartup or None, depending on whether the checkbox
                // was posted. All other model types get None.
                if (Request["autostartup"] == null)
                {
                    serverDefiniton.OptimizedPlacementFlag = OptimizedPlacementFlag.None;
                }
                else
                {
                    serverDefiniton.OptimizedPlacementFlag = OptimizedPlacementFlag.AutoStartup;
                }
            }
            else
            {
                serverDefiniton.OptimizedPlacementFlag = OptimizedPlacementFlag.None;
            }

            bool updatePassword = false;
            // There are three password cases. With "update" true and "updatepassword" true, an
            // empty password blanks the field without asking the manager to update it, while a
            // filled one is stored with updatePassword set. With "update" true but
            // "updatepassword" not true, the loaded password is kept. With "update" not true, the
            // password is set to null and the update is requested.
            if ("true".Equals(Request["update"]))
            {
                if ("true".Equals(Request["updatepassword"]))
                {
                    if (string.IsNullOrEmpty(Request["password"]))
                    {
                        serverDefiniton.Password = string.Empty;
                    }
                    else
                    {
                        updatePassword = true;
                        serverDefiniton.Password = Request["password"];
                    }
                }
            }
            else
            {
                updatePassword = true;
                serverDefiniton.Password = null;
            }

            groupManager.UpdateServerDefinition(serverDefiniton, updatePassword);

            // A missing tag is stored as an empty string.
            string tagValue = string.Empty;
            if (!string.IsNullOrEmpty(Request["tag"]))
            {
                tagValue = Request["tag"];
            }

            groupManager.SetTagByHostId(id, tagValue);

            Hashtable gotdata = new Hashtable();
            
            // The node path is rebuilt with the new host name, so the client can update its path
            // display.
            gotdata.Add("nodepath", TALTANORUtility.GetNodepath(Request["groupid"], serverDefiniton.HostName, "javascript:return void(0);"));
            if(!string.IsNullOrEmpty(serverDefiniton.Password))
            {
                gotdata.Add("hasSetPassword", "true");
            }
            

            Response.Write(JsonSerializer.GetInstance().ToJson(gotdata));

        }
    }
    #endregion

    #region Save Management IP

    private void SaveManagementIP()
    {
        // A chosen IP gets the monitoring flag, and the one GroupUitlity.GetMonitorIPAddress
        // reports loses it. With no choice, the current one only loses the flag.
        if (!String.IsNullOrEmpty(Request["managementip"]))
        {
            IpAddressDefinitionCollection ipList = GetIpList();
            IpAddressDefinition result = GroupUitlity.GetMonitorIPAddress(ipList);
            Guid ipDefinitionId = TALTANORUtility.StringToGuid(Request["managementip"]);

            IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            IpAddressDefinition ipDefinition = groupManager.QueryIPAddressDefinitionById(ipDefinitionId);

            this.UpdateIpAddress(result, ipDefinition);
        }
        else
        {
            IpAddressDefinitionCollection ipList = GetIpList();
            IpAddressDefinition ipMonitor = GroupUitlity.GetMonitorIPAddress(ipList);
            UpdateIpAddress(ipMonitor, null);
        }
    }

    private void UpdateIpAddress(IpAddressDefinition ipMonitor , IpAddressDefinition ipDef)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // The flag is cleared first and set second. Picking the IP that already monitors works
        // because of this order: two separate objects for the same definition are saved, and the
        // one saved last, with true, wins.
        if (ipMonitor != null)
        {
            ipMonitor.Monitoring = false;
            groupManager.UpdateIPAddressDefinition(ipMonitor);
        }
        if (ipDef != null)
        {
            ipDef.Monitoring = true;
            groupManager.UpdateIPAddressDefinition(ipDef);
        }
    }

    #endregion

    private void InitNetAppStorageComboBox(Hashtable netAppIPData, string ipAddress)
    {
        IpAddressDefinitionCollection ipList = GetIpList();
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "netappip";
        menu.name = "netappip";

        ServerDefinition server = GetServerDefinition();
        TALTANORMenuItem item = new TALTANORMenuItem();
        // The first item is the host name, which is never preselected. After it comes every
        // address of the host in sorted order, IPv6 included. An address is selected when its
        // string equals ipAddress.
        item.action = server.HostName;
        item.name = server.HostName; 
        item.id = menu.id;

        menu.Add(item);

        ipList.Sort(new Comparison<IpAddressDefinition>(TALTANORComparison.IPAddressDefinition));

        foreach (IpAddressDefinition ip in ipList)
        {
            TALTANORMenuItem itemIp = new TALTANORMenuItem();

            // A definition with no address gets an empty action and the Text_IPAuto label.
            itemIp.action = ip.IpAddress != null ? ip.IpAddress.ToString() : string.Empty;

            if (ip.IpAddress != null)
            {
                itemIp.name = ip.IpAddress.ToString();
                if (ip.IpAddress.ToString() == ipAddress)
                {
                    itemIp.selected = true;
                }
            }
            else
            {
                itemIp.name = (string)GetGlobalResourceObject("Messages", "Text_IPAuto");
            }

            itemIp.id = menu.id + ip.Identifier.ToString();
            menu.Add(itemIp);
        }
        netAppIPData.Add("netappiplist", menu);
    }

    #region NIC Setting

    private void NICSettingSubmit()
    {
        Guid hostId = TALTANORUtility.StringToGuid(Request["id"]);
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        IpAddressDefinitionCollection ipList = GetIpList();

        // Without "NICNumber" the NIC is taken to be 0.
        int NICNumber = 0;
        if (!string.IsNullOrEmpty(Request["NICNumber"]))
        {
            NICNumber = int.Parse(Request["NICNumber"]);
        }

        List<IpAddressDefinition> ipDefinitioncollection = new List<IpAddressDefinition>();

        if (ipList != null && ipList.Count > 0)
        {
            foreach (IpAddressDefinition ipDefinition in ipList)
            {
                if (ipDefinition.NicNumber == NICNumber)
                {
                    ipDefinitioncollection.Add(ipDefinition);
                }
            }
        }

        Hashtable passipcollection = new Hashtable();

        // "nicinfo" is a comma-separated list of entries. Each entry has '|'-separated fields: IP,
        // mask or prefix length, gateway, row key, NIC index and IP version "IPv4" or "IPv6". The
        // table is keyed by the row key, so a duplicate key makes Hashtable.Add throw. Entries
        // with fewer than two fields are skipped.
        if (!string.IsNullOrEmpty(Request["nicinfo"]))
        {
            string nicinformation = Request["nicinfo"];

            string[] informationlist = nicinformation.Split(new char[] { ',' });

            foreach (string information in informationlist)
            {
                string[] infoArray = information.Split(new char[] { '|' });
                if (infoArray != null && infoArray.Length > 1)
                passipcollection.Add(infoArray[3],infoArray);
            }
        }
        //delete
        foreach (IpAddressDefinition ipDefinition in ipDefinitioncollection)
        {
            // The submission is applied in three passes over this NIC. Stored definitions missing
            // from it are deleted. Matching ones are updated and taken out of the table. What is
            // left is created as new. Example: stored A and B, posted A and X: B is deleted, A
            // updated and X created.
            if (!passipcollection.ContainsKey(TALTANORUtility.GuidToString(ipDefinition.Identifier)))
            {
                groupManager.DeleteIPAddressDefinition(ipDefinition.Identifier);
            }
        }
        //update
        foreach (IpAddressDefinition ipDefinition in ipDefinitioncollection)
        {
            if (passipcollection.ContainsKey(TALTANORUtility.GuidToString(ipDefinition.Identifier)))
            {
                string[] nicStrArr = passipcollection[TALTANORUtility.GuidToString(ipDefinition.Identifier)] as string[];

                // An IPv4 entry with a mask sets NetMask and resets the prefix to 0. An IPv6 entry
                // with a prefix sets SubnetPrefixLength and clears NetMask. Any other version
                // string leaves the version as it was.
                if ("IPv4".Equals(nicStrArr[5]))
                {
                    ipDefinition.IpVersion = IpVersionType.IPv4;
                    if(!string.IsNullOrEmpty(nicStrArr[1]))
                    {
                    ipDefinition.NetMask = IPAddress.Parse(nicStrArr[1]);
                    ipDefinition.SubnetPrefixLength =0;
                    }
                }
                else if ("IPv6".Equals(nicStrArr[5]))
                {
                    ipDefinition.IpVersion = IpVersionType.IPv6;
                    if (!string.IsNullOrEmpty(nicStrArr[1]))
                    {
                        ipDefinition.SubnetPrefixLength = int.Parse(nicStrArr[1]);
                        ipDefinition.NetMask = null;
                    }
                }

                // An empty address field keeps the stored address. An empty gateway clears the
                // stored gateway on update.
                if (!string.IsNullOrEmpty(nicStrArr[0]))
                {
                    ipDefinition.IpAddress = NetworkUtility.ParseIP(nicStrArr[0]);
                }
                if (!string.IsNullOrEmpty(nicStrArr[2]))
                {
                    ipDefinition.Gateway = NetworkUtility.ParseIP(nicStrArr[2]);
                }
                else
                {
                    ipDefinition.Gateway = null;
                }

                if(!string.IsNullOrEmpty(nicStrArr[4]))
                {
                    ipDefinition.NicIndex = int.Parse(nicStrArr[4]);
                }
                
                
                groupManager.UpdateIPAddressDefinition(ipDefinition);
                // Removing the entry here leaves only the rows to create in the table for the add
                // pass.
                passipcollection.Remove(TALTANORUtility.GuidToString(ipDefinition.Identifier));
            }
        }
        //add
        if (passipcollection.Keys != null && passipcollection.Keys.Count > 0)
        {
            foreach (string key in passipcollection.Keys)
            {
                IpAddressDefinition ipDefinition = new IpAddressDefinition();
                string[] nicstrarr = passipcollection[key] as string[];
                
                // New definitions always go on the NIC being edited, whatever their row key was.
                // An empty gateway field simply leaves it unset.
                ipDefinition.NicNumber = NICNumber;

                if ("IPv4".Equals(nicstrarr[5]))
                {
                    ipDefinition.IpVersion = IpVersionType.IPv4;
                    if (!string.IsNullOrEmpty(nicstrarr[1]))
                    {
                        ipDefinition.NetMask = IPAddress.Parse(nicstrarr[1]);
                        ipDefinition.SubnetPrefixLength = 0;
                    }
                }
                else if ("IPv6".Equals(nicstrarr[5]))
                {
                    ipDefinition.IpVersion = IpVersionType.IPv6;
                    if (!string.IsNullOrEmpty(nicstrarr[1]))
                    {
                        ipDefinition.SubnetPrefixLength = int.Parse(nicstrarr[1]);
                        ipDefinition.NetMask = null;
                    }
                }

                if (!string.IsNullOrEmpty(nicstrarr[0]))
                {
                    ipDefinition.IpAddress = NetworkUtility.ParseIP(nicstrarr[0]);
                }
                if (!string.IsNullOrEmpty(nicstrarr[2]))
                {
                    ipDefinition.Gateway = NetworkUtility.ParseIP(nicstrarr[2]);
                }
                if (!string.IsNullOrEmpty(nicstrarr[4]))
                {
                    ipDefinition.NicIndex = int.Parse(nicstrarr[4]);
                }

                
                groupManager.CreateIPAddressDefinition(hostId, ipDefinition);
            }
        }
    }
    #endregion
  
    #region Datastore Setting
    private void DestorySetting(Guid targetId)
    {
        IVMManager vmmanager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        // Each name is URL-decoded only after the list has been split.
        string[] diskNames = TALTANORUtility.StringSplit(Request["disknames"]);

        for (int i = 0; i < diskNames.Length; i++)
        {
            diskNames[i] = HttpUtility.UrlDecode(diskNames[i]);
        }

        vmmanager.DeleteDatastoreSetting(diskNames, targetId, ElementType.ServerDefinition);
    }

    private void UpdateSetting(Guid targetId)
    {
        // Name, priority and destination VM set are passed to StorageUtility.GetDatastoreSettings
        // in this fixed order.
        string[] settingValues = new string[] { Request["datastoreName"], Request["priority"], Request["destinationvmset"] };
        DatastoreSetting datastoreSetting = StorageUtility.GetDatastoreSettings(targetId, settingValues, ElementType.ServerDefinition, ProfileSource.Host);

        IVMManager vmmanager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        vmmanager.UpdateDatastoreSetting(ElementType.ServerDefinition, targetId, new DatastoreSetting[] { datastoreSetting });
    }

    private Hashtable initDatastoreSettingPage(Guid targetId)
    {
        Hashtable dataserializer = new Hashtable();
        IVMManager vmmanager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        // Fills the dialog from the stored setting for the named datastore. The source label is
        // the Host profile source.
        DatastoreSetting tempSetting = vmmanager.QueryDatastoreSetting(HttpUtility.UrlDecode(Request["diskname"]), targetId, ElementType.ServerDefinition);
        dataserializer.Add("datastorename", tempSetting.Name);
        dataserializer.Add("source", StorageUtility.GetDatastoreSettingSource(ProfileSource.Host));
        dataserializer.Add("destinationvmset", tempSetting.CandidateFlag);
        dataserializer.Add("priorityList", StorageUtility.CreatePriorityCombox(tempSetting.Priority));

        return dataserializer;
    }

    private void CreateModelComboboxForStorageTab(Hashtable dataSerializer, ref Guid modelId)
    {
        Guid groupid = TALTANORUtility.StringToGuid(
            Request["groupid"]);
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        manager.QueryGroupById(groupid);
        ServerGroupCollection modelCollection = new ServerGroupCollection();
        ServerDefinition server = GetServerDefinition();
        // An assigned host (MachineId set) shows its running model. When that model is the
        // container, the model table is hidden and the combobox holds only the not-assigning item.
        // "haveAssigned" tells InitPage and savestorage to also show disks from the Unknown
        // source.
        if (server.MachineId != Guid.Empty)
        {
            ServerGroup model = manager.QueryGroupById(server.RunningGroupId);
            modelId = model.Identifier;
            if (model.SubType != ServerGroupSubType.Container)
            {
                modelCollection.Add(model);
            }
            else
            {
                dataSerializer.Add("hidemodellisttable", true);
            }
            dataSerializer.Add("modelcombobox", InitModelAtGroupCombobox(modelCollection, modelId));
            dataSerializer.Add("haveAssigned", true);
        }
        else
        {
            // An unassigned host defaults to the first sub group, or to the second one when the
            // first is the container and more than one exists. Example: [C, M1, M2] gives M1. With
            // exactly one group, the table is hidden. With none, modelId keeps the caller's value.
            modelCollection = manager.EnumerateSubGroup(groupid);
            if (modelCollection != null && modelCollection.Count > 0)
            {
                modelId = modelCollection[0].Identifier;
                if (modelCollection.Count == 1)
                {
                    dataSerializer.Add("hidemodellisttable", true);
                }
                else
                {
                    if (modelCollection[0].SubType == ServerGroupSubType.Container)
                    {
                        modelId = modelCollection[1].Identifier;
                    }
                }
            }

            dataSerializer.Add("modelcombobox", InitModelAtGroupCombobox(modelCollection, modelId));
        }
    }

    #endregion

    /// <summary>
    /// Table rows for network profiles. Column 0 is the NIC number: -1 shows as a blank and sorts
    /// as -1, so blanks come first in ascending order. Column 1 is the address. Column 2 is an edit
    /// icon that calls beforeEditNIC with the "N" format id. Any other column gives a null cell.
    /// </summary>
    private class NetworkInfoTableModel : TALTANORTableModel
    {
        public NetworkInfoTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            NetworkProfile networkProfile = obj as NetworkProfile;

            switch (column)
            {
                case 0:
                    int indexId = networkProfile.IndexId;
                    if (indexId == -1)
                    {
                        cell = TALTANORTableCell.CreateNumberCell("");
                        cell.SetSortValue(-1);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateNumberCell(indexId.ToString());
                        cell.SetSortValue(indexId);
                    }
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(networkProfile.Address);
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    string editLink = string.Format("javascript:beforeEditNIC('{0}');", networkProfile.Identifier.ToString("N"));
                    cell = TALTANORTableCell.CreateImageLinkCell("", editLink, Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                    cell.css = "center";
                    break;
            }

            return cell;
        }
    }

    /// <summary>
    /// Same layout for storage profiles. Column 0 is the HBA number, blank for -1. Column 1 shows
    /// "ExtendedAddress/Address" when an extended address exists, and Address alone otherwise.
    /// Column 2 calls beforeEditHBA.
    /// </summary>
    private class StorageInfoTableModel : TALTANORTableModel
    {
        public StorageInfoTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            StorageProfile storageProfile = obj as StorageProfile;

            switch (column)
            {
                case 0:
                    int number = storageProfile.Number;
                    if (number == -1)
                    {
                        cell = TALTANORTableCell.CreateNumberCell("");
                        cell.SetSortValue(-1);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateNumberCell(number.ToString());
                        cell.SetSortValue(number);
                    }
                    break;
                case 1:
                    string extendedAddress = storageProfile.ExtendedAddress;
                    if (!string.IsNullOrEmpty(extendedAddress))
                    {
                        // The extended address comes first and the plain address after the slash.
                        cell = TALTANORTableCell.CreateTextCell(extendedAddress + '/' + storageProfile.Address);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(storageProfile.Address);
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    string editLink = string.Format("javascript:beforeEditHBA('{0}');", storageProfile.Identifier.ToString("N"));
                    cell = TALTANORTableCell.CreateImageLinkCell("", editLink, Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                    cell.css = "center";
                    break;
            }

            return cell;
        }
    }

    /// <summary>
    /// IP rows. Column 0 is the address. Column 1 is the mask for IPv4 and the prefix length for
    /// anything else. Column 2 is the gateway. Column 3 is an editIPAddress link. Missing values
    /// show as empty text, and any object that is not an IpAddressDefinition gives a null cell.
    /// </summary>
    private class IPListTableModel : TALTANORTableModel
    {
        public IPListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            if (obj != null && obj is IpAddressDefinition)
            {
                TALTANORTableCell cell = null;
                IpAddressDefinition ipDefinition = (IpAddressDefinition)obj;

                switch (column)
                {
                    case 0:
                        cell = TALTANORTableCell.CreateTextCell(ipDefinition.IpAddress != null ? ipDefinition.IpAddress.ToString() : string.Empty);
                        break;
                    case 1:
                        if (ipDefinition.IpVersion == IpVersionType.IPv4)
                        {
                            cell = TALTANORTableCell.CreateTextCell(ipDefinition.NetMask != null ? ipDefinition.NetMask.ToString() : string.Empty);
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell(ipDefinition.SubnetPrefixLength.ToString());
                        }
                        break;
                    case 2:
                        cell = TALTANORTableCell.CreateTextCell(ipDefinition.Gateway != null ? ipDefinition.Gateway.ToString() : string.Empty);
                        break;
                    case 3:
                        string editLink = "javascript:editIPAddress('" + TALTANORUtility.GuidToString(ipDefinition.Identifier) + "');";
                        cell = TALTANORTableCell.CreateImageLinkCell("", editLink, Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                        cell.css = "center";
                        break;
                }

                return cell;
            }

            return null;
        }
    }

}
