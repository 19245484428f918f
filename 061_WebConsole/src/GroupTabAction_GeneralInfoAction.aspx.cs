/*
 * Serves the JSON behind a server group's general-information tab: the group id comes from the
 * "id" request field, and the "action" field picks one branch of a large switch. Each branch calls
 * group, machine, VM, profile or scenario manager interfaces to change hosts and machines, and
 * stores reply values in the shared serializerData map. Branches that return early write that map
 * as JSON at once. Branches that break fall through to the initial-display code, which adds the
 * host table and the pool table, saves both views under fixed keys for later refresh requests, and
 * writes everything in one response. The nested table models turn host, pool-machine and group
 * objects into the cells of those tables. Call order matters: groupId is set first in Page_Load,
 * and modelType is filled only by GetModelType.
 */
using System;
using System.Collections;
using System.Net;
using System.Text;
using System.Web;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Collections.Generic;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Serialize.TagCloud;
using WebConsole.Web.Util;
using ZenvoNor;
using ZenvoNor.Model;
using log4net;
using Resources;

public partial class Operating_Action_GroupTabAction_GeneralInfoAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Per-request map of JSON keys to values; the whole map becomes the response. Values go in
    /// with Hashtable.Add, so adding the same key twice in one request throws ArgumentException;
    /// each branch and the initial-display code use distinct keys for that reason.
    /// </summary>
    private Hashtable serializerData = new Hashtable();
    private static readonly ILog logger = LogManager.GetLogger(typeof(Operating_Action_GroupTabAction_GeneralInfoAction).Name);
    /// <summary>
    /// Set at the very start of Page_Load from the "id" field. initHostListTable, the table
    /// builders, ReleaseMachineSumit and AddHostToCurrentGroup read it, so they are only valid once
    /// Page_Load has run that first line.
    /// </summary>
    private Guid groupId;
    /// <summary>
    /// Holds the enum default until GetModelType assigns the first sub-group's type. Only the
    /// "show" branch calls GetModelType, just before it passes this field to InitBaseInfoTable.
    /// </summary>
    private ServerGroupType modelType;

    /// <summary>
    /// Page Load
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Parsed before anything else because the group lookup, the sub-group test and most
        // helpers depend on this id.
        groupId = TALTANORUtility.StringToGuid(Request["id"]);

        // Used later for the base-info table, the shortened group name, and the group identifier
        // in "submit_releaseDB".
        ServerGroup selectGroup = GetSelectedGroup(groupId);
        string[] selected = null;
        List<Guid> selectedGuid = null;

        // The sub-group count decides whether the "model" column (index 6) is hidden in both the
        // host and pool tables.
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerGroupCollection regionGroups = groupManager.EnumerateSubGroup(groupId);
        bool isDefaultModelGroup = false;
        // True only when exactly one sub-group comes back. Zero sub-groups, two sub-groups or a
        // null collection all leave it false.
        if (regionGroups != null && regionGroups.Count == 1)
        {
            isDefaultModelGroup = true;
        }

        // With no action, the switch is skipped and only the initial-display tables are built.
        string act = Request["action"];
        if (act != null)
        {
            switch (act)
            {
                case "regularlyupdate":
                    // Returns just the auto-refresh data built from the saved table views, without
                    // adding the full tables again.
                    Response.Write(JsonSerializer.GetInstance().ToJson(RegularlyUpdate(isDefaultModelGroup)));
                    return;
                case "show":
                    // Must come before InitBaseInfoTable below, because GetModelType is what sets
                    // the modelType field passed there.
                    serializerData.Add("modeltype", GetModelType(groupId));

                    IProfileManager profileManager =
                        TALTANORUtility.GetManagerByType(typeof (IProfileManager).Name) as IProfileManager;
                    CustomProfile customProfiles =
                        profileManager.GetHostProfile(ElementType.ServerGroup, groupId);
                    // Stays None when the group has no host profile or the profile carries no OS
                    // setting.
                    OperatingSystemType osType = OperatingSystemType.None;
                    if (customProfiles != null && customProfiles.OsCustomSetting != null)
                    {
                        osType = customProfiles.OsCustomSetting.OperatingSystemType;
                    }

                    serializerData.Add("baseinformationtable", InitBaseInfoTable(selectGroup, osType, modelType));
                    // The host page-size combo is seeded from the row count saved with the host
                    // table view, while the pool combo below takes its value from the
                    // "poolpagesize" request field.
                    serializerData.Add("machineDisplayCountCombBox", TALTANORUtility.CreatePageSizeSelectComboBox("machineDisplayCountCombBox", TALTANORUtility.GetTablePositionFromSession("machineinformationtable", "maxrows"), "Operting", "Group.Host.PageSizes"));
                    serializerData.Add("poolDisplayCountCombBox", TALTANORUtility.CreatePageSizeSelectComboBox("poolDisplayCountCombBox", Request["poolpagesize"], "Operting", "Group.Machine.PageSizes"));
                    // Falls through, so the reply holds both the base-info data and the full host
                    // and pool tables.
                    break;
                case "addhosttogroup":
                    // After the host is created, the break lets the initial-display code rebuild
                    // the tables so they include the new host.
                    AddHostToCurrentGroup();
                    break;
                case "deletehostsubmit":
                    // Ids come from the "rowsid" field rather than "selected"; the rebuilt tables
                    // after the break no longer show the deleted hosts.
                    Guid[] hostGuidArray = GetSelectedHostsGuids();
                    DeleteHostFromCurrentGroup(hostGuidArray);
                    break;
                case "deleteVM":
                    // This branch reads "vmids". When the list is empty, nothing is deleted and
                    // the reply is an empty JSON object.
                    selectedGuid = GroupUitlity.GetSelectedMachinelist(Request["vmids"]);
                    if (selectedGuid.Count > 0)
                    {
                        DeleteVM(selectedGuid);
                        serializerData.Add("result", "true");
                        // Refreshes only the host table, with its page size taken from
                        // "machinepagesize" rather than from the saved view.
                        initHostListTable(serializerData, isDefaultModelGroup);
                    }
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                case "master":
                    // Replies with flags only: "hostselectflag" false when nothing is selected,
                    // and "havenomachine" when the selected server definition has no machine; an
                    // empty object means both checks passed.
                    if (string.IsNullOrEmpty(Request["selected"]))
                    {
                        serializerData.Add("hostselectflag", "false");
                    }
                    else
                    {
                        Machine machine = GetSelectedMachine();
                        if (machine == null)
                        {
                            serializerData.Add("havenomachine", "true");
                        }
                    }
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                case "assign":
                    {
                        // Same machine-existence check as "master", but without the
                        // empty-selection test.
                        Machine machine = GetSelectedMachine();
                        if (machine == null)
                        {
                            serializerData.Add("havenomachine", "true");
                        }
                        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    }
                    return;
                case "replace":
                    {
                        // Identical to "assign": only reports whether the selected server
                        // definition is bound to a machine.
                        Machine machine = GetSelectedMachine();
                        if (machine == null)
                        {
                            serializerData.Add("havenomachine", "true");
                        }
                        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    }
                    return;
                case "constructchange":
                    {
                        string hostIds = Request["selected"];
                        // True only when none of the selected host ids maps to a machine; the
                        // lookup stops at the first host that has one.
                        serializerData.Add("norunningmachine", HasNoMachine(hostIds));
                        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    }
                    return;
                case "change":
                    {
                        Machine machine = GetSelectedMachine();
                        // With a bound machine, replies with its name and a table of the pool
                        // groups that contain it; without one, the reply is empty.
                        if (machine != null)
                        {
                            ServerGroupCollection availablePool = GetPoolGroupList(machine.Identifier);
                            serializerData.Add("change", machine.Name);
                            serializerData.Add("groupInfoTable",
                                               GroupUitlity.InitGroupListTable(availablePool));
                        }
                        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    }
                    return;
                case "distribute":
                    // Echoes the parsed selection back to the client as "hostIds" without changing
                    // anything.
                    selectedGuid = GroupUitlity.GetSelectedMachinelist(Request["selected"]);
                    serializerData.Add("hostIds", selectedGuid);
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                case "deletemachine":
                    // Only reports whether the selection parsed to at least one id; this branch
                    // performs no deletion itself.
                    selectedGuid = GroupUitlity.GetSelectedMachinelist(Request["selected"]);
                    if (selectedGuid.Count > 0)
                    {
                        serializerData.Add("result", "true");
                    }
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                case "jobreset":
                    // The raw split count and the machine-id list are both taken from the same
                    // "selected" string so the check below can compare them.
                    selected = TALTANORUtility.StringSplit(Request["selected"]);
                    selectedGuid = GroupUitlity.GetSelectedMachineId(Request["selected"]);
                    // Acts only when every raw entry produced a machine id. For example, three
                    // entries yielding two ids skips the reset and adds no "result" key, but the
                    // tables are still returned after the break.
                    if (ValidateSelectedServerDefinition(selected, selectedGuid))
                    {
                        JobReset(selectedGuid.ToArray());
                        serializerData.Add("result", "true");
                    }
                    break;
                // Same count check as "jobreset", followed by a hardware-status reset.
                case "errorreset":
                    selected = TALTANORUtility.StringSplit(Request["selected"]);
                    selectedGuid = GroupUitlity.GetSelectedMachineId(Request["selected"]);
                    if (ValidateSelectedServerDefinition(selected, selectedGuid))
                    {
                        ErrorReset(selectedGuid.ToArray());
                        serializerData.Add("result", "true");
                    }
                    break;
                // Same count check, then a reboot request for the matched machines.
                case "rebootmachine":
                    selected = TALTANORUtility.StringSplit(Request["selected"]);
                    selectedGuid = GroupUitlity.GetSelectedMachineId(Request["selected"]);
                    if (ValidateSelectedServerDefinition(selected, selectedGuid))
                    {
                        RebootSelectedMachine(selectedGuid.ToArray());
                        serializerData.Add("result", "true");
                    }
                    break;
                // Same count check, then a suspend request.
                case "suspendmachine":
                    selected = TALTANORUtility.StringSplit(Request["selected"]);
                    selectedGuid = GroupUitlity.GetSelectedMachineId(Request["selected"]);
                    if (ValidateSelectedServerDefinition(selected, selectedGuid))
                    {
                        SuspendSelectedMachine(selectedGuid.ToArray());
                        serializerData.Add("result", "true");
                    }
                    break;
                // Same count check, then a power-on request.
                case "poweron":
                    selected = TALTANORUtility.StringSplit(Request["selected"]);
                    selectedGuid = GroupUitlity.GetSelectedMachineId(Request["selected"]);
                    if (ValidateSelectedServerDefinition(selected, selectedGuid))
                    {
                        StartupSelectedMachine(selectedGuid.ToArray());
                        serializerData.Add("result", "true");
                    }
                    break;
                // Same count check, then a shutdown request.
                case "poweroff":
                    selected = TALTANORUtility.StringSplit(Request["selected"]);
                    selectedGuid = GroupUitlity.GetSelectedMachineId(Request["selected"]);
                    if (ValidateSelectedServerDefinition(selected, selectedGuid))
                    {
                        ShutdownSelectedMachine(selectedGuid.ToArray());
                        serializerData.Add("result", "true");
                    }
                    break;
                case "movevm":
                    {
                        // Replies with the parsed machine ids under "vmid" only when at least one
                        // was found.
                        List<Guid> machineIds = GroupUitlity.GetSelectedMachineId(Request["selected"]);
                        if (machineIds != null && machineIds.Count > 0)
                        {
                            serializerData.Add("vmid", machineIds);
                        }
                        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    }
                    return;
                case "refreshMachine":
                    // Asks for a runtime data refresh, then falls through so the reply carries the
                    // tables as they are now.
                    RefreshMachine();
                    break;
                case "ignore":
                    // Clears maintenance mode. "result" is added before the status check, so a
                    // rejected request replies with both "result" and "maintenance".
                    selected = TALTANORUtility.StringSplit(Request["selected"]);
                    selectedGuid = GroupUitlity.GetSelectedMachineId(Request["selected"]);
                    if (ValidateSelectedServerDefinition(selected, selectedGuid))
                    {
                        serializerData.Add("result", "true");
                        // Passes only if every selected machine carries the Self maintenance-owner
                        // flag; otherwise the client gets "maintenance" and no tables.
                        if (ValidateSelectedMachineStatus(selectedGuid.ToArray(), "off"))
                        {
                            MaintenanceSelectedMachine(selectedGuid.ToArray(), MaintenanceStatus.Off);
                        }
                        else
                        {
                            serializerData.Add("maintenance", "true");
                            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                            return;
                        }
                    }
                    break;
                case "maintenance":
                    // Sets maintenance mode; the mirror image of "ignore".
                    selected = TALTANORUtility.StringSplit(Request["selected"]);
                    selectedGuid = GroupUitlity.GetSelectedMachineId(Request["selected"]);
                    if (ValidateSelectedServerDefinition(selected, selectedGuid))
                    {
                        serializerData.Add("result", "true");
                        // Passes only if no selected machine carries the Self maintenance-owner
                        // flag yet.
                        if (ValidateSelectedMachineStatus(selectedGuid.ToArray(), "on"))
                        {
                            MaintenanceSelectedMachine(selectedGuid.ToArray(), MaintenanceStatus.On);
                        }
                        else
                        {
                            serializerData.Add("maintenance", "true");
                            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                            return;
                        }
                    }
                    break;
                case "openOpticalDriverManage":
                {
                    // Gathers, in parallel lists, a device-path menu entry, a device name and a
                    // position key for each optical drive of the machine bound to the selected
                    // server definition.
                    List<TALTANORMenu> pathName = new List<TALTANORMenu>();
                    List<string> devNameName = new List<string>();
                    IGroupManager groupManagers = TALTANORUtility.GetManagerByType(typeof (IGroupManager).Name) as IGroupManager;
                    Guid serDefineId = TALTANORUtility.StringToGuid(Request["selected"]);

                    Machine selectedMachine = groupManagers.GetMachineOfServerDefinition(TALTANORUtility.StringToGuid(Request["selected"]));
                    IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof (IVMManager).Name) as IVMManager;
                    // Stays empty unless the machine is found and the VM manager reports a host
                    // machine for it; the value is passed into every device-path entry built
                    // below.
                    Guid serverId = Guid.Empty;
                    MachineDetail selectVMHostDetail;
                    if (selectedMachine != null)
                    {
                        selectVMHostDetail = vmManager.GetVMServerMachineByVMMachineId(selectedMachine.Identifier);
                        if (selectVMHostDetail != null && selectVMHostDetail.Machine != null)
                        {
                            serverId = selectVMHostDetail.Machine.Identifier;
                        }
                    }

                    int driverCount = 0;
                    List<string> driverIdList = new List<string>();
                    if (selectedMachine != null)
                    {
                        // "result" and the drive lists are added only when a machine is found;
                        // otherwise the client receives an empty object.
                        serializerData.Add("result", true);
                        {
                            MachineProfile profile = vmManager.GetMachineProfile(ElementType.Machine,
                                                                                 selectedMachine.Identifier,
                                                                                 Guid.Empty);
                            if (profile.StorageProfiles != null)
                            {
                                for (int opticStorageProfileIndex = 0;
                                     opticStorageProfileIndex < profile.StorageProfiles.Count;
                                     opticStorageProfileIndex++)
                                {
                                    if (!(profile.StorageProfiles[opticStorageProfileIndex].Type ==
                                          StorageType.OpticalDrive))
                                    {
                                        continue;
                                    }
                                    // Numbering counts only optical drives. A storage list of
                                    // [disk, optical, optical] gives the two drives numbers 1 and
                                    // 2.
                                    driverCount++;
                                    pathName.Add(
                                        MachineProfileUtility.CreateDevicePath(driverCount,
                                                                               profile.StorageProfiles[
                                                                                   opticStorageProfileIndex].DevicePath,
                                                                               serDefineId, Guid.Empty, Guid.Empty,
                                                                               serverId));
                                    devNameName.Add(
                                        profile.StorageProfiles[opticStorageProfileIndex].DeviceName);
                                    // The key is bus number, position and controller type
                                    // concatenated with no separator. "submitopticaldriver"
                                    // rebuilds the same string to match each submitted drive back
                                    // to its profile entry.
                                    driverIdList.Add(profile.StorageProfiles[opticStorageProfileIndex].BusNumber.ToString() +
                                                     profile.StorageProfiles[opticStorageProfileIndex].Position.ToString() +
                                                     profile.StorageProfiles[opticStorageProfileIndex].ControllerType.ToString());
                                }
                            }
                            serializerData.Add("drivercombobox", pathName.ToArray());
                            // The full menu of device paths the client can choose from, built with
                            // the same ids as the per-drive entries.
                            serializerData.Add("drivercomboboxmenuitemlist",
                                               MachineProfileUtility.GetDevicePathListItem(serDefineId, Guid.Empty,
                                                                                           Guid.Empty, serverId,
                                                                                           null, true));
                            serializerData.Add("devicenames", devNameName.ToArray());
                            serializerData.Add("driverids", driverIdList.ToArray());
                        }
                    }
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                }
                    return;
                case "submitopticaldriver":
                {
                    // Rebuilds the selected machine's storage profile list. Non-optical entries
                    // are kept as they are, each existing optical drive is marked Modify or
                    // Remove, and new drives are marked Add. The whole list is then submitted in
                    // one configuration change.
                    IGroupManager groupManage = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

                    Machine selectedMachine = groupManage.GetMachineOfServerDefinition(TALTANORUtility.StringToGuid(Request["selected"]));
                    IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
                    List<Guid> machineIdArray = new List<Guid>();
                    // When no machine is found this empty profile is used, and the update runs
                    // only if its StorageProfiles is non-null.
                    MachineProfile machineProfile = new MachineProfile();
                    if (selectedMachine != null)
                    {
                        machineIdArray.Add(selectedMachine.Identifier);
                        machineProfile = vmManager.GetMachineProfile(ElementType.Machine, selectedMachine.Identifier, Guid.Empty);
                    }
                    // Despite its name, this list collects every non-optical storage entry; they
                    // are resubmitted unchanged at the front of the final list.
                    List<ZenvoNor.Model.StorageProfile> opticalDrivers = new List<ZenvoNor.Model.StorageProfile>();
                    List<ZenvoNor.Model.StorageProfile> modifyOrRemoveDrivers = new List<ZenvoNor.Model.StorageProfile>();
                    string[] pathArray = null;
                    if (machineProfile.StorageProfiles != null)
                    {
                        foreach (ZenvoNor.Model.StorageProfile storageProfile in machineProfile.StorageProfiles)
                        {
                            if (storageProfile.Type != StorageType.OpticalDrive)
                            {
                                opticalDrivers.Add(storageProfile);
                            }
                            else
                            {
                                // Existing optical drives; each is matched against the submitted
                                // keys below to decide between Modify and Remove.
                                modifyOrRemoveDrivers.Add(storageProfile);
                            }
                        }

                        {
                            List<ZenvoNor.Model.StorageProfile> addOpticalDrivers = new List<ZenvoNor.Model.StorageProfile>();
                            
                            // Maps each submitted drive key to its URL-decoded device path.
                            Dictionary<string, string> driverMaps = new Dictionary<string, string>();
                            {
                                string[] ids = null;
                                if (!string.IsNullOrEmpty(Request["driverIds"]))
                                {
                                    // Each entry has the form "key|encodedPath" and must contain a
                                    // '|'. For example, "abc|d%20e" maps key "abc" to "d e".
                                    // Dictionary.Add throws on a repeated key.
                                    ids = TALTANORUtility.StringSplit(Request["driverIds"]);
                                }
                                if (ids != null)
                                {
                                    for (int opticDriverIndex = 0; opticDriverIndex < ids.Length; opticDriverIndex++)
                                    {
                                        int index = ids[opticDriverIndex].IndexOf('|');
                                        driverMaps.Add(ids[opticDriverIndex].Substring(0, index), HttpUtility.UrlDecode(ids[opticDriverIndex].Substring(index+1)));
                                    }
                                }

                                if (!string.IsNullOrEmpty(Request["driverPathArray"]))
                                {
                                    pathArray = TALTANORUtility.StringSplit(Request["driverPathArray"]);
                                }
                                if (pathArray != null)
                                {
                                    for (int opticDriverPathIndex = 0; opticDriverPathIndex < pathArray.Length; opticDriverPathIndex++)
                                    {
                                        // A second field of "-" marks a drive the user added. Its
                                        // URL-decoded first field becomes both the path and the
                                        // name, so "d%20e|-" adds a drive named "d e". Entries
                                        // with any other second field are ignored here.
                                        string[] info = TALTANORUtility.StringSplit(pathArray[opticDriverPathIndex], '|');
                                        if (info[1] == "-")
                                        {
                                            ZenvoNor.Model.StorageProfile profileTemp = new ZenvoNor.Model.StorageProfile();
                                            profileTemp.Request = ProfileRequest.Add;
                                            profileTemp.Type = StorageType.OpticalDrive;
                                            profileTemp.ResourceType = ResourceType.DvdDrive;
                                            string dvdDevicePath = HttpUtility.UrlDecode(info[0]);
                                            profileTemp.DevicePath = dvdDevicePath;
                                            profileTemp.Name = dvdDevicePath;
                                            addOpticalDrivers.Add(profileTemp);
                                        }
                                    }
                                }

                                foreach (ZenvoNor.Model.StorageProfile profile in modifyOrRemoveDrivers)
                                {
                                    // Same concatenation as in "openOpticalDriverManage", so keys
                                    // the client received there match here.
                                    string webKey = profile.BusNumber.ToString() + profile.Position.ToString() + profile.ControllerType.ToString();
                                    if (driverMaps.ContainsKey(webKey))
                                    {
                                        profile.Request = ProfileRequest.Modify;
                                        profile.Type = StorageType.OpticalDrive;
                                        profile.ResourceType = ResourceType.DvdDrive;
                                        // An empty submitted path keeps the drive but clears both
                                        // path and name to null.
                                        if (driverMaps[webKey] == "")
                                        {
                                            profile.DevicePath = null;
                                            profile.Name = null;
                                        }
                                        else
                                        {
                                            profile.DevicePath = driverMaps[webKey];
                                            profile.Name = driverMaps[webKey];
                                        }
                                    }
                                    else
                                    {
                                        // Optical drives whose key was not submitted are sent with
                                        // a Remove request.
                                        profile.Request = ProfileRequest.Remove;
                                        profile.Type = StorageType.OpticalDrive;
                                        profile.ResourceType = ResourceType.DvdDrive;
                                    }
                                    addOpticalDrivers.Add(profile);
                                }

                                // Final order: unchanged non-optical entries first, then new
                                // drives, then the modified or removed optical drives.
                                opticalDrivers.AddRange(addOpticalDrivers);

                                // The profile's own collection is emptied and refilled so the same
                                // profile object carries the new list into the configuration
                                // change.
                                machineProfile.StorageProfiles.Clear(); foreach (var item in opticalDrivers) machineProfile.StorageProfiles.Add(item);

                                vmManager.ChangeMachineConfiguration(machineIdArray.ToArray(), machineProfile);

                            }
                        }
                    }
                }
                    // Falls through so the reply also carries the refreshed host and pool tables.
                    break;
                case "newallocate":
                {
                    // Flags "newallocate" only when the group has at least one VM-type sub-group.
                    ZenvoNor.Model.ServerGroupCollection vmSubGroups = GetVMSubGroup();
                    if (vmSubGroups != null && vmSubGroups.Count != 0)
                    {
                       serializerData.Add("newallocate", "true");
                    }
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                }
                    return;
                case "submit_change":
                    // Moves the machine of the selected server definition into the chosen group,
                    // then returns the tables.
                    ChangeMachineSumit();
                    break;
                case "submit_redistribute":
                    // Starts software distribution for the selected machines; nothing happens when
                    // "selected" is empty.
                    RedistributeMachineSumit();
                    break;
                case "submit_release":
                    // Releases the selected machines from this group, using the force and system
                    // options taken from the request.
                    ReleaseMachineSumit();
                    break;
                case "releasecheck":
                    // Only checks that the selection parsed to at least one id.
                    selectedGuid = GroupUitlity.GetSelectedMachinelist(Request["selected"]);
                    if (selectedGuid.Count > 0)
                    {
                        serializerData.Add("result", "true");
                    }
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                case "submit_releaseDB":
                    // Relies on the group fetched at the top of Page_Load.
                    ReleaseMachineFromDB(selectGroup.Identifier);
                    break;
                case "deletePoolMachine":
                    // Pool entries are "machineId+groupId" pairs, as produced by RowId for the
                    // pool table.
                    DeleteSelectedMachineToSystem();
                    break;
                case "poweronpool":
                    // The pool variants use the raw GUID list directly: no count check and no
                    // "result" key.
                    StartupSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]));
                    break;
                case "rebootmachinepool":
                    RebootSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]));
                    break;
                case "suspendmachinepool":
                    SuspendSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]));
                    break;
                case "poweroffpool":
                    ShutdownSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]));
                    break;
                case "jobresetpool":
                    JobReset(TALTANORUtility.StringToGuidArray(Request["selected"]));
                    break;
                case "errorresetpool":
                    ErrorReset(TALTANORUtility.StringToGuidArray(Request["selected"]));
                    break;
                case "ignorepool":
                    // The selection is parsed separately for the check and for the action; a
                    // rejected request returns only the "maintenance" flag.
                    if (ValidateSelectedMachineStatus(TALTANORUtility.StringToGuidArray(Request["selected"]), "off"))
                    {
                        MaintenanceSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]), MaintenanceStatus.Off);
                    }
                    else
                    {
                        serializerData.Add("maintenance", "true");
                        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                        return;
                    }
                    break;
                case "maintenancepool":
                    // Same as "ignorepool", but turns maintenance on and requires that no machine
                    // already has the Self flag.
                    if (ValidateSelectedMachineStatus(TALTANORUtility.StringToGuidArray(Request["selected"]), "on"))
                    {
                        MaintenanceSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]), MaintenanceStatus.On);
                    }
                    else
                    {
                        serializerData.Add("maintenance", "true");
                        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                        return;
                    }
                    break;
                case "getTaltanorAppMachineName":
                    {
                        // The presence of "ismachineid", with any value, selects lookup by machine
                        // id; otherwise the entries go to the other lookup. The group id and
                        // "actionType" are echoed, and the tables follow after the break.
                        string[] machineIds = TALTANORUtility.StringSplit(Request["selected"]);
                        if (Request["ismachineid"] != null)
                            serializerData.Add("TaltanorAppName", MachineUtility.GetMachineNameByMachineIdTypeTaltanorApp(machineIds));
                        else
                            serializerData.Add("TaltanorAppName", MachineUtility.GetMachineNameByTypeTaltanorApp(machineIds));
                        serializerData.Add("Sscid", Request["id"]);
                        serializerData.Add("actionType", Request["actionType"]);
                        break;
                    }
                case "recoverCheck":
                    // Replies with the selected machine ids under "machineIds", or an empty object
                    // when none parse.
                    RecoverCheck(serializerData);
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                case "backuprestore":
                    selectedGuid = GroupUitlity.GetSelectedMachineId(Request["selected"]);
                    // Exactly one id loads its backup/restore settings and image list. Several ids
                    // only echo the ids and the action. Zero ids reply with "result" false, so
                    // "result" holds either an id array or false.
                    if (selectedGuid.Count == 1)
                    {
                        // Any value other than "backup", including a missing one, is treated as a
                        // restore.
                        if (Request["backuprestoretype"] == "backup")
                            BackupRestoreSelectedMachine(serializerData, selectedGuid.ToArray(), ScenarioPoint.OnBackupImage, ScenarioType.Backup);
                        else
                            BackupRestoreSelectedMachine(serializerData, selectedGuid.ToArray(), ScenarioPoint.OnRestoreImage, ScenarioType.Restore);
                        serializerData.Add("result", selectedGuid.ToArray());
                        serializerData.Add("action", Request["backuprestoretype"]);
                    }
                    else if (selectedGuid.Count > 1)
                    {
                        serializerData.Add("result", selectedGuid.ToArray());
                        serializerData.Add("action", Request["backuprestoretype"]);
                    }
                    else
                    {
                        serializerData.Add("result", false);
                    }
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                case "backupSubmit":
                    // After the backup request, the host table is rebuilt so the reply shows the
                    // current state.
                    BackupSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]));
                    serializerData.Add("result", true);
                    initHostListTable(serializerData, isDefaultModelGroup);
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                case "restoreSubmit":
                    // Same flow as "backupSubmit", with a restore request.
                    RestoreSelectedMachine(TALTANORUtility.StringToGuidArray(Request["selected"]));
                    serializerData.Add("result", true);
                    initHostListTable(serializerData, isDefaultModelGroup);
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                case "searchbytag":
                    {
                        // The page size comes from the row count saved with the host table view,
                        // and the search uses the tags posted under the tag cloud's
                        // ".selectedtags" field.
                        int machinePageSize = TALTANORUtility.GetCurrentPageSize(TALTANORUtility.GetTablePositionFromSession("machineinformationtable", "maxrows"), "Operting", "Group.Host.PageSizes");
                        HostInformation[] machineList = TagCloudUtility.SearchMachine<HostInformation>(serializerData, TALTANORUtility.StringToGuid(Request["id"]), Request[TagCloudUtility.TAGCLOUD_ID + ".selectedtags"], machinePageSize, TagCloudUtility.NodeType.operationsGroupNode).ToArray();
                        TALTANORTableView machinetableView = InitMachineInfoTable(machinePageSize, isDefaultModelGroup, machineList);
                        serializerData.Add("machineinformationtable", machinetableView);
                        serializerData.Add("defaultModelGroup", isDefaultModelGroup);
                        serializerData.Add("shortGroupName", GetShortGroupName(selectGroup));
                        // The filtered view replaces the saved host table, so later auto-refresh
                        // requests compare against the search results.
                        TALTANORUtility.SaveDetailTableView(machinetableView, "machineinformationtable", true);
                        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                        return;
                    }
                default:
                    break;
            }
        }

        // 初期表示処理
        int machinePageSize2 = TALTANORUtility.GetCurrentPageSize(TALTANORUtility.GetTablePositionFromSession("machineinformationtable", "maxrows"), "Operting", "Group.Host.PageSizes");
        // Initial display. The host page size comes from the saved view, while the pool page size
        // comes from the "poolpagesize" request field.
        int poolPageSize = TALTANORUtility.GetCurrentPageSize(Request["poolpagesize"], "Operting", "Group.Machine.PageSizes");
        HostInformation[] hostInfo = GetAllHostInformation(groupId);
        TALTANORTableView vtableView = InitMachineInfoTable(machinePageSize2, isDefaultModelGroup, hostInfo);
        serializerData.Add("machineinformationtable", vtableView);
        // Saved under the same key RegularlyUpdate reads back, which is what later auto-refresh
        // requests compare against.
        TALTANORUtility.SaveDetailTableView(vtableView, "machineinformationtable", true);

        serializerData.Add("shortGroupName", GetShortGroupName(selectGroup));

        TALTANORTableView pooltableView = InitPoolInfoTable(poolPageSize, isDefaultModelGroup);
        serializerData.Add("poolinformationtable", pooltableView);
        // The pool view is saved too, for the pool half of RegularlyUpdate.
        TALTANORUtility.SaveDetailTableView(pooltableView, "poolinformationtable", true);
        serializerData.Add("defaultModelGroup", isDefaultModelGroup);
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Returns the group name shortened by the tag cloud droplet's ellipsis rule, for display in
    /// the tab.
    /// </summary>
    private object GetShortGroupName(ServerGroup selectGroup)
    {
        TALTANORTagCloudDroplet mTagCloudDroplet = new TALTANORTagCloudDroplet();
        return mTagCloudDroplet.SetEllipsis(selectGroup.Name);
    }

    /// <summary>
    /// Rebuilds only the host table, using the "machinepagesize" request field, and saves it under
    /// the same key as the initial display.
    /// </summary>
    private void initHostListTable(Hashtable serializerData, bool isDefaultModelGroup)
    {
        int machinePageSize = TALTANORUtility.GetCurrentPageSize(Request["machinepagesize"], "Operting", "Group.Host.PageSizes");
        HostInformation[] hostInfo = GetAllHostInformation(groupId);
        TALTANORTableView machinetableView = InitMachineInfoTable(machinePageSize, isDefaultModelGroup, hostInfo);
        serializerData.Add("machineinformationtable", machinetableView);
        TALTANORUtility.SaveDetailTableView(machinetableView, "machineinformationtable", true);
    }

    /// <summary>
    /// Deletes running VMs only when "deletedisk" parses as a Boolean. Boolean.TryParse accepts
    /// "true" or "false" without regard to case, and that value is passed on as the disk-deletion
    /// flag. A missing or unparsable value skips the deletion entirely.
    /// </summary>
    private void DeleteVM(List<Guid> machineIds)
    {

        bool deleteAll = false;
        if (Boolean.TryParse(Request["deletedisk"], out deleteAll))
        {
             IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
             vmManager.DeleteRunningVirtualMachines(Guid.Empty,machineIds.ToArray(),deleteAll);
        }
       
    }

    /// <summary>
    /// Adds "machineIds" only when at least one id is parsed from "selected".
    /// </summary>
    private void RecoverCheck(Hashtable serializerData)
    {
        List<Guid> selectedGuid = GroupUitlity.GetSelectedMachineId(Request["selected"]);
        if (selectedGuid.Count > 0)
        {
            serializerData.Add("machineIds", selectedGuid);
        }
    }

    /// <summary>
    /// This is used to refresh machine runtime info and powered status
    /// </summary>
    private void RefreshMachine()
    {
        // Requests a refresh of the basic machine data set at default priority. The call is
        // skipped for a null or empty selection.
        List<Guid> selectedGuid = GroupUitlity.GetSelectedMachineId(Request["selected"]);
        if (selectedGuid != null && selectedGuid.Count > 0)
        {
            IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            machineManager.RefreshMachine(selectedGuid.ToArray(), CollectTargetMap.MachineBasicSets, CollectPriority.Default, true);
        }
    }

    /// <summary>
    /// Looks up the group by id through the group manager and returns it.
    /// </summary>
    private ServerGroup GetSelectedGroup(Guid groupId)
    {
        ServerGroup returnGroup = null;
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        returnGroup = groupManager.QueryGroupById(groupId);
        return returnGroup;
    }

    /// <summary>
    /// Besides returning the enum name, this stores the first sub-group's type in the modelType
    /// field. Any non-empty list counts here, unlike the exactly-one test for isDefaultModelGroup.
    /// With no sub-groups, it returns the name of Unknown and leaves the field unchanged.
    /// </summary>
    private string GetModelType(Guid groupId)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerGroupCollection regionGroups = groupManager.EnumerateSubGroup(groupId);
        if (regionGroups != null && regionGroups.Count > 0)
        {
            modelType = regionGroups[0].Type;
            return Enum.GetName(typeof(ServerGroupType), regionGroups[0].Type);
        }
        return Enum.GetName(typeof(ServerGroupType), ServerGroupType.Unknown);
    }

    /// <summary>
    /// Returns the server definitions that belong to the given group, as reported by the group
    /// manager.
    /// </summary>
    private ServerDefinitionCollection GetAllServerDefinition(Guid groupId)
    {
        ServerDefinitionCollection serverDefintionList = null;
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        serverDefintionList = groupManager.EnumerateServerDefinitionOfGroup(groupId);
        return serverDefintionList;
    }

    /// <summary>
    /// The null-conditional call returns null when the manager does, and InitPoolInfoTable checks
    /// for that.
    /// </summary>
    private List<MachineDetail> GetAllPoolMachine(Guid groupId)
    {
        List<MachineDetail> returnList = null;
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        returnList = groupManager.EnumeratePoolMachineDetailByServerGroupId(groupId, Guid.Empty)?.ToList();
        return returnList;
    }

    /// <summary>
    /// The empty collection created first is replaced by whatever the manager returns.
    /// </summary>
    private ServerGroupCollection GetPoolGroupList(Guid machineId)
    {
        ServerGroupCollection poolGroupList = new ServerGroupCollection();
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        poolGroupList = groupManager.EnumeratePoolGroupOfMachine(machineId);
        return poolGroupList;
    }

    /// <summary>
    /// Reads the parent group from the "id" request field again rather than from groupId.
    /// </summary>
    private ZenvoNor.Model.ServerGroupCollection GetVMSubGroup()
    {
        ZenvoNor.Model.ServerGroupCollection returnList = null;
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Guid parentGroupId = TALTANORUtility.StringToGuid(Request["id"]);
        returnList = groupManager.EnumerateSubGroupByType(parentGroupId, ZenvoNor.ServerGroupType.VM);
        return returnList;
    }

    #region initTable method
    /// <summary>
    /// The model keeps the page, the OS type and the model type; its ConvertToRows builds the rows
    /// from the group set here.
    /// </summary>
    private TALTANORObjectTableView InitBaseInfoTable(ServerGroup selectGroup, OperatingSystemType osTypeInHostProfile, ServerGroupType modelType)
    {
        BaseInfoTableModel baseInfoTableModel = new BaseInfoTableModel(this, osTypeInHostProfile, modelType);
        baseInfoTableModel.SetObject(selectGroup);
        return new TALTANORObjectTableView() { tableModel = baseInfoTableModel };
    }

    /// <summary>
    /// Builds the nine-column host table with row ids from the host list, a row-count limit
    /// resolved against the saved view, and an IP-aware sorter on the address column.
    /// </summary>
    private TALTANORTableView InitMachineInfoTable(int maxRow, bool isDefaultModelGroup, HostInformation[] hostInfo)
    {
        TALTANORTableView headView = new TALTANORTableView();
        List<int> hideColumn = new List<int>();
        if (isDefaultModelGroup)
        {
            // Column 6 is the model-name column, which has no use when the group has a single
            // sub-group.
            hideColumn.Add(6);
        }
        MachinTableModel machinTableModel = new MachinTableModel(this, groupId, 9, hideColumn);
        machinTableModel.SetObjects(hostInfo,
                                    GroupUitlity.GetHostRowIds(hostInfo));
        headView =
            TALTANORUtility.CreateTALTANORTableView(
                machinTableModel, TALTANORUtility.GetTableMaxrows("machineinformationtable", maxRow));
        TALTANORTableRowSorter tableRowSorter = new TALTANORTableRowSorter();
        tableRowSorter.SetModel(headView.tableModel);
        // Column 3 holds IP addresses, so it gets a comparator that orders them as addresses; the
        // other columns rely on the sort values set per cell.
        tableRowSorter.SetComparator(new IPAddressComparator(), 3);
        headView.tableModel.SetSorter(tableRowSorter);
        TALTANORUtility.SetTablePostion(headView, "machineinformationtable", 0, true);
        return headView;
    }

    /// <summary>
    /// Passes the shared response map along with the group id to the tag-cloud helper.
    /// </summary>
    private HostInformation[] GetAllHostInformation(Guid groupId)
    {
        
        return TagCloudUtility.GetHostList(groupId,serializerData).ToArray();
    }

    /// <summary>
    /// Builds the seven-column pool table. Its row-count limit is used as passed, unlike the host
    /// table, which goes through the saved view.
    /// </summary>
    private TALTANORTableView InitPoolInfoTable(int maxRow, bool isDefaultModelGroup)
    {
        List<MachineDetail> machines = GetAllPoolMachine(groupId);
        TALTANORTableView headView = new TALTANORTableView();
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        List<int> hideColumn = new List<int>();
        if (isDefaultModelGroup)
        {
            // In PoolTableModel, column 6 is the owning group-name column.
            hideColumn.Add(6);
        }
        PoolTableModel poolTableModel = new PoolTableModel(this, groupManager, 7, hideColumn);
        // A null machine list leaves the model without rows; the table view is still created.
        if (machines != null)
        {
            poolTableModel.SetObjects(machines.ToArray(), RowId(machines));
        }
        headView = TALTANORUtility.CreateTALTANORTableView(poolTableModel, maxRow);
        //Sort by default column 0, ascendant
        headView.tableModel.Sort(0, true);
        return headView;
    }
    #endregion

    /// <summary>
    /// Each row id is "machineId+serverGroupId". For example, machine a and group b give "a+b",
    /// which GetSelectedMachineModelId splits back into a pair.
    /// </summary>
    private string[] RowId(List<MachineDetail> machines)
    {
        List<string> rowId = new List<string>();
        foreach (MachineDetail machine in machines)
        {
            rowId.Add(machine.Machine.Identifier.ToString() + "+" + machine.ServerGroupId.ToString());
        }
        return rowId.ToArray();
    }


    /// <summary>
    /// Treats "selected" as a single server definition id and returns its bound machine, or
    /// whatever the manager returns when there is none.
    /// </summary>
    private Machine GetSelectedMachine()
    {
        Machine returnMachine = null;
        Guid serverDefinitionId = TALTANORUtility.StringToGuid(Request["selected"]);
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        returnMachine = machineManager.GetMachineByServerDefinitionId(serverDefinitionId);
        return returnMachine;
    }

    /// <summary>
    /// The pool group comes from the "id" field, and each selected entry must be a
    /// "machineId+groupId" pair.
    /// </summary>
    private void DeleteSelectedMachineToSystem()
    {
        Guid poolGroupId = TALTANORUtility.StringToGuid(Request["id"]);
        List<KeyValuePair<Guid, Guid>> machineModelPairId = GetSelectedMachineModelId(Request["selected"]);
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.DeleteResourceFromPool(poolGroupId, machineModelPairId.ToArray());
    }

    /// <summary>
    /// Resets the execution status of the given machines through the group manager.
    /// </summary>
    private void JobReset(Guid[] machineId)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.ResetExecuteStatus(machineId);
    }

    /// <summary>
    /// Resets the hardware status of the given machines through the group manager.
    /// </summary>
    private void ErrorReset(Guid[] machineId)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.ResetHardwareStatus(machineId);
    }

    /// <summary>
    /// The four power helpers each pass the id array straight to one machine-manager call.
    /// </summary>
    private void RebootSelectedMachine(Guid[] machineId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.RebootMachine(machineId);
    }

    private void SuspendSelectedMachine(Guid[] machineId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.SuspendMachine(machineId);
    }

    private void StartupSelectedMachine(Guid[] machineId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.StartupMachine(machineId);
    }

    private void ShutdownSelectedMachine(Guid[] machineId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.ShutdownMachine(machineId);
    }

    /// <summary>
    /// Applies the given maintenance status to every listed machine in one group-manager call.
    /// </summary>
    private void MaintenanceSelectedMachine(Guid[] machineId, MaintenanceStatus status)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.SetMaintenanceMode(machineId, status);
    }

    /// <summary>
    /// Only the first machine's settings are examined; the dictionary must hold an entry for
    /// machineIds[0], or the indexer throws. A null dictionary adds "getInfoError", and a null
    /// entry adds the default profile-source text; both stop early.
    /// </summary>
    private void BackupRestoreSelectedMachine(Hashtable serializerData, Guid[] machineIds, ScenarioPoint scenarioPoint, ScenarioType scenarioType)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        Dictionary<Guid, ScenarioSetting> scenarioSettings = machineManager.EnumerateBackupRestoreSettingByMachineIds(machineIds, scenarioPoint);
        if (scenarioSettings == null)
        {
            serializerData.Add("getInfoError", Resources.Messages.Text_GetInfoError);
            return;
        }
        if (scenarioSettings[machineIds[0]] == null)
        {
            serializerData.Add("profilesource", Resources.Messages.Text_ProfileSourceDefault);
            return;
        }
        string profileSource = GroupUitlity.GetProfileSourceToString(scenarioSettings[machineIds[0]].Source);
        serializerData.Add("profilesource", profileSource);

        Scenario s = null;
        bool result = false;
        // Each scenario missing any bit of scenarioType sets the mismatch flag, and the first
        // scenario that has all of them is kept. For example, with [Backup, Restore] and
        // scenarioType Restore, the flag is set and the Restore scenario is kept.
        foreach (Scenario scenario in scenarioSettings[machineIds[0]].Scenarios)
        {
            if ((scenario.Type & scenarioType) != scenarioType)
            {
                result = true;
            }
            else
            {
                if (s == null)
                    s = scenario;
            }
        }
        string managerName = string.Empty;
        // The manager name and location come from the kept scenario, or are empty strings when
        // none matched.
        if (s != null && s.ExtendedParameters.ContainsKey("ManagerName"))
        {
            managerName = s.ExtendedParameters["ManagerName"];
        }
        serializerData.Add("DPMServerName", managerName);
        string location = s == null ? "" : s.Path;
        serializerData.Add("location", location);
        // The mismatch message is formatted with the Backup or Restore word, depending on the
        // requested type.
        if (result)
        {
            string message = string.Empty;
            if (scenarioType.Equals(ZenvoNor.ScenarioType.Restore))
            {
                message = string.Format(Resources.Messages.Text_BackupRestoreMessage, Resources.Messages.Text_Restore);
            }
            else if (scenarioType.Equals(ZenvoNor.ScenarioType.Backup))
            {
                message = string.Format(Resources.Messages.Text_BackupRestoreMessage, Resources.Messages.Text_Backup);
            }
            serializerData.Add("backuprestoremessage", message);
        }

        //If selected only one machine, show restore image dialog
        if (machineIds.Length == 1)
        {
            IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            ScenarioImageCollection imageList = scenarioManager.EnumerateBackupImageByMachineId(machineIds[0]);
            serializerData.Add("imagelisttable", ScenarioUtility.InitRestoreImageListTable(imageList));
        }
    }

    /// <summary>
    /// With a chosen image name, only the first machine id is mapped to it; the other ids are
    /// passed without a mapping.
    /// </summary>
    private void RestoreSelectedMachine(Guid[] machineId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        if (!string.IsNullOrEmpty(Request["selectedImageName"]))
        {
            Dictionary<string, string> selectImageNames = new Dictionary<string, string>();
            selectImageNames.Add(TALTANORUtility.GuidToString(machineId[0]), Request["selectedImageName"]);
            machineManager.RestoreMachineWithImage(machineId, null, selectImageNames);
        }
        else
        {
            machineManager.RestoreMachine(machineId, null);
        }
    }

    /// <summary>
    /// Same shape as the restore helper: a non-empty description is attached to the first machine
    /// id only.
    /// </summary>
    private void BackupSelectedMachine(Guid[] machineId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        if (!string.IsNullOrEmpty(Request["backupDescription"]))
        {
            Dictionary<string, string> machineDescriptions = new Dictionary<string, string>();
            machineDescriptions.Add(TALTANORUtility.GuidToString(machineId[0]), Request["backupDescription"]);
            machineManager.BackupMachineWithDescription(machineId, null, machineDescriptions);
        }
        else
        {
            machineManager.BackupMachine(machineId, null);
        }
    }

    /// <summary>
    /// Converts each split entry of the selection string into a GUID with the shared parser, in
    /// input order.
    /// </summary>
    private List<Guid> GetSelectedId(string selected)
    {
        string[] splitedArray = null;
        List<Guid> returnIds = new List<Guid>();
        splitedArray = TALTANORUtility.StringSplit(selected);
        foreach (string serverDefinitionId in splitedArray)
        {
            Guid serverDefinitionGuid = TALTANORUtility.StringToGuid(serverDefinitionId);
            returnIds.Add(serverDefinitionGuid);
        }
        return returnIds;
    }

    /// <summary>
    /// Each entry must contain a '+', since the second part is read unconditionally; "a+b" gives
    /// the pair (a, b).
    /// </summary>
    private List<KeyValuePair<Guid, Guid>> GetSelectedMachineModelId(string selected)
    {
        string[] splitedArray = null;
        List<KeyValuePair<Guid, Guid>> returnIds = new List<KeyValuePair<Guid, Guid>>();
        splitedArray = TALTANORUtility.StringSplit(selected);
        foreach (string serverDefinitionId in splitedArray)
        {
            string[] splitPair = serverDefinitionId.Split(new char[] { '+' });
            KeyValuePair<Guid, Guid> currentPair = new KeyValuePair<Guid, Guid>(TALTANORUtility.StringToGuid(splitPair[0]), TALTANORUtility.StringToGuid(splitPair[1]));
            returnIds.Add(currentPair);
        }
        return returnIds;
    }

    /// <summary>
    /// True when the counts match. For example, three raw entries and three machine ids pass, while
    /// three entries and two ids fail.
    /// </summary>
    private bool ValidateSelectedServerDefinition(string[] hostIdList, List<Guid> machineIdList)
    {
        return hostIdList.Length == machineIdList.Count;
    }

    /// <summary>
    /// Queries every machine first, then checks them in order. "on" fails if any machine already
    /// has the Self owner flag, and "off" fails if any machine lacks it. Any other string, or an
    /// empty id list, returns true.
    /// </summary>
    private bool ValidateSelectedMachineStatus(Guid[] machineIdList, string maintenanceAction)
    {
        List<Machine> machineList = new List<Machine>();
        IMachineManager machineManager =
            TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        foreach (Guid id in machineIdList)
        {
            Machine m = machineManager.QueryMachine(id);
            machineList.Add(m);
        }
        for (int i = 0; i < machineList.Count; i++)
        {
            if (maintenanceAction == "on" && (machineList[i].MaintenanceOwner & MaintenanceOwner.Self) == MaintenanceOwner.Self)
            {
                return false;
            }
            else if (maintenanceAction == "off" && ((machineList[i].MaintenanceOwner & MaintenanceOwner.Self) != MaintenanceOwner.Self))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Moves the machine behind the selected server definition from the group in "id" to the group
    /// in "selectedgroupid".
    /// </summary>
    private void ChangeMachineSumit()
    {
        Guid serverGroupId = TALTANORUtility.StringToGuid(Request["selectedgroupid"]);
        Guid poolGroupId = TALTANORUtility.StringToGuid(Request["id"]);
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerDefinition changedServerDefinition = groupManager.QueryServerDefinitionById(TALTANORUtility.StringToGuid(Request["selected"]));
        groupManager.ChangeResourceGroup(poolGroupId, serverGroupId, changedServerDefinition.MachineId);
    }

    /// <summary>
    /// The "option" field must be present whenever "selected" is non-empty. Only the exact string
    /// "true" turns on image sync. One id uses the single-machine call, and several use the batch
    /// call with an empty scenario collection.
    /// </summary>
    private void RedistributeMachineSumit()
    {
        if (!string.IsNullOrEmpty(Request["selected"]))
        {
            List<Guid> changedHostId = GroupUitlity.GetSelectedMachineId(Request["selected"]);
            IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            bool syncImage = Request["option"].Equals("true")?true:false;
            if (changedHostId.Count == 1)
            {
                scenarioManager.DistributeSoftwareToMachine(changedHostId[0], syncImage);
            }
            else if (changedHostId.Count > 1)
            {
                scenarioManager.DistributeSoftwareToMachines(changedHostId.ToArray(),
                                                             new ScenarioCollection(), syncImage, null);
            }
        }
    }

    /// <summary>
    /// Options are read by presence, not by value. With "forcerelease" and "system" the call gets
    /// (false, true, auto); with "forcerelease" alone, (true, true, auto); without "forcerelease",
    /// every flag is false.
    /// </summary>
    private void ReleaseMachineSumit()
    {
        List<Guid> changedHostId = GroupUitlity.GetSelectedMachineId(Request["selected"]);
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        if(!string.IsNullOrEmpty(Request["forcerelease"]))
        {
            bool releaseAlutomatically = !string.IsNullOrEmpty(Request["releaselogicalmachine"]);
            if (!string.IsNullOrEmpty(Request["system"]))
            {
                groupManager.DeleteMachineToPoolGroup(groupId, changedHostId.ToArray(), false, true, releaseAlutomatically);
            }
            else
            {
                groupManager.DeleteMachineToPoolGroup(groupId, changedHostId.ToArray(), true, true, releaseAlutomatically);
            }
        }
        else
        {
            groupManager.DeleteMachineToPoolGroup(groupId, changedHostId.ToArray(), false, false, false);
        }
    }

    /// <summary>
    /// Any non-empty "system" value sets the flag, and each selected machine is updated with its
    /// own call.
    /// </summary>
    private void ReleaseMachineFromDB(Guid serverGroupIdentifier)
    {
        List<Guid> changedHostId = GroupUitlity.GetSelectedMachineId(Request["selected"]);
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        bool system = false;
        if (!string.IsNullOrEmpty(Request["system"]))
        {
            system = true;
        }
        foreach (Guid machineId in changedHostId)
        {
            groupManager.UpdateRunningMachineToPool(serverGroupIdentifier, machineId, system);
        }
    }

    /// <summary>
    /// Each table is rebuilt only when its saved current page has rows; otherwise a null view goes
    /// to the comparison. The pool result is merged into the map returned for the host table, and
    /// the rebuilt views are not saved.
    /// </summary>
    private Hashtable RegularlyUpdate(bool isDefaultModelGroup)
    {
        string key = "machineinformationtable";
        TALTANORTableRow[] rows = TALTANORUtility.GetCurrentPageRows(key);
        TALTANORTableView table = TALTANORUtility.GetDetailTableView(key);

        TALTANORTableView machinetableView = null;
        // Fetched before the row check, so the host lookup runs even when the host table ends up
        // not rebuilt.
        HostInformation[] hostInfo = GetAllHostInformation(groupId);
        if (rows != null && rows.Length > 0)
        {
            // Reuses the saved view's row count so the comparison works on pages of the same size.
            machinetableView = InitMachineInfoTable(table.maxRows, isDefaultModelGroup, hostInfo);
        }
        Hashtable machineData = TALTANORUtility.GetAutoUpdateInfo(key, machinetableView, rows);

        key = "poolinformationtable";
        rows = TALTANORUtility.GetCurrentPageRows(key);
        table = TALTANORUtility.GetDetailTableView(key);
        TALTANORTableView pooltableView = null;
        if (rows != null && rows.Length > 0)
        {
            pooltableView = InitPoolInfoTable(table.maxRows, isDefaultModelGroup);
        }

        TALTANORUtility.GetAutoUpdateInfo(key, pooltableView, rows, machineData);
        machineData.Add("defaultModelGroup", isDefaultModelGroup);
        return machineData;
    }

    /// <summary>
    /// An empty or all-unbound list returns true, and the loop stops at the first host that has a
    /// machine.
    /// </summary>
    private bool HasNoMachine(string hostIds)
    {

        bool flag = true;
        Guid[] hostGuid = TALTANORUtility.StringToGuidArray(hostIds);
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        foreach (Guid guid in hostGuid)
        {
            Machine machine = machineManager.GetMachineByServerDefinitionId(guid);
            if (machine != null)
            {
                flag = false;
                break;
            }
        }
        return flag;
    }

    /// <summary>
    /// Builds one server definition template and asks the group manager to create hostCount hosts
    /// from it, with optional network settings and a tag.
    /// </summary>
    private void AddHostToCurrentGroup()
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerDefinition serverDefinition = new ServerDefinition();
        IpAddressDefinition ipAddressDefinition = new IpAddressDefinition();
        serverDefinition.HostName = Request["hostname"];
        serverDefinition.OwnerGroupId = groupId;
        int hostCount = 1;

        // Only the exact string "true" enables the count field, and Int32.Parse throws on a
        // missing or non-numeric "hostCount".
        if ("true".Equals(Request["selectchechbox"]))
        {
            hostCount = Int32.Parse(Request["hostCount"]);
        }

        // With the network box unchecked, a null address definition is sent. With it checked but
        // neither IPv4 nor IPv6 chosen, a definition with only the NIC fields and the optional
        // monitoring flag set is sent.
        if ("true".Equals(Request["networkcheckbox"]))
        {
            if ("IPv4".Equals(Request["IPModeSetting"]))
            {
                ipAddressDefinition.IpVersion = IpVersionType.IPv4;
                if (!String.IsNullOrEmpty(Request["hoststartIP"]))
                {
                    // IPAddress.Parse throws FormatException on malformed input; each field is
                    // parsed only when it is non-empty.
                    ipAddressDefinition.IpAddress = IPAddress.Parse(Request["hoststartIP"]);
                }
                if (!String.IsNullOrEmpty(Request["hostsubnetmask"]))
                {
                    ipAddressDefinition.NetMask = IPAddress.Parse(Request["hostsubnetmask"]);
                }
                if (!String.IsNullOrEmpty(Request["hostdefaultgateway"]))
                {
                    ipAddressDefinition.Gateway = IPAddress.Parse(Request["hostdefaultgateway"]);
                }
            }

            if ("IPv6".Equals(Request["IPModeSetting"]))
            {
                ipAddressDefinition.IpVersion = IpVersionType.IPv6;
                if (!String.IsNullOrEmpty(Request["hoststartIPv6"]))
                {
                    ipAddressDefinition.IpAddress = NetworkUtility.ParseIP(Request["hoststartIPv6"]);
                }
                if (!String.IsNullOrEmpty(Request["hostsubnetprefixlength"]))
                {
                    // int.Parse throws on a non-numeric prefix length.
                    ipAddressDefinition.SubnetPrefixLength = int.Parse(Request["hostsubnetprefixlength"]);
                }
                if (!String.IsNullOrEmpty(Request["hostdefaultgatewayIPv6"]))
                {
                    ipAddressDefinition.Gateway = NetworkUtility.ParseIP(Request["hostdefaultgatewayIPv6"]);
                }
            }
            ipAddressDefinition.NicNumber = 1;
            ipAddressDefinition.NicIndex = 1;
            if ("true".Equals(Request["manageIPcheckbox"]))
            {
                ipAddressDefinition.Monitoring = true;
            }
        }
        else
        {
            ipAddressDefinition = null;
        }

        // An empty tag is sent as null rather than as an empty string.
        string tag = null;
        if (!String.IsNullOrEmpty(Request["tag"]))
        {
            tag = Request["tag"];
        }

        groupManager.CreateHost(groupId, serverDefinition, hostCount, ipAddressDefinition, tag);
    }

    /// <summary>
    /// Empty GUIDs are skipped, and each remaining host is deleted with its own call.
    /// </summary>
    private void DeleteHostFromCurrentGroup(Guid[] hostGuidArray)
    {
        if ((hostGuidArray != null) && (hostGuidArray.Length > 0))
        {
            for (int guidIndex = 0; guidIndex < hostGuidArray.Length; guidIndex++)
            {
                if (!hostGuidArray[guidIndex].Equals(Guid.Empty))
                {
                    IGroupManager groupManager = null; ;
                    groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                    groupManager.DeleteServerDefinition(hostGuidArray[guidIndex]);
                }
            }
        }
    }

    /// <summary>
    /// A missing "rowsid" is treated as an empty string. When the split yields no entries, a
    /// zero-length array is returned without calling the converter.
    /// </summary>
    private Guid[] GetSelectedHostsGuids()
    {
        string hostGuidString = null;
        string[] hostGuidStringArray = null;

        hostGuidString = Request["rowsid"];
        if (String.IsNullOrEmpty(hostGuidString))
        {
            hostGuidString = "";
        }

        hostGuidStringArray = TALTANORUtility.StringSplit(hostGuidString);

        List<String> tmpList = new List<String>();
        for (int index = 0; index < hostGuidStringArray.Length; index++)
        {
            tmpList.Add(hostGuidStringArray[index]);
        }

        Guid[] hostGuidArray = new Guid[tmpList.Count];
        if (tmpList.Count > 0)
        {
            hostGuidArray = TALTANORUtility.StringArrayToGuidArray(tmpList.ToArray());
        }

        return hostGuidArray;
    }

    /// <summary>
    /// Produces the base-info rows in a fixed order: name, priority, machine type, OS type, one or
    /// more policy rows, usage method and description. Each row has a label cell and a value cell.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;
        private OperatingSystemType osType;
        private ServerGroupType modelType;

        public BaseInfoTableModel(TALTANORPage page, OperatingSystemType osTypeInHostProfile, ServerGroupType modelType)
        {
            this.page = page;
            this.osType = osTypeInHostProfile;
            this.modelType = modelType;
        }

        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            ServerGroup infoPane = obj as ServerGroup;
            // Only the first row sets 50% column widths.
            TALTANORTableRow row1 = new TALTANORTableRow(1);
            TALTANORTableCell cell1 = new TALTANORTableCell();
            TALTANORTableCell cell12 = new TALTANORTableCell();
            cell1.text = (string)page.GetGlobalResourceObject("Messages", "Text_Name");
            cell1.type = "text";
            cell12.text = infoPane.Name;
            cell12.type = "text";
            cell1.width = "50%";
            cell12.width = "50%";
            row1.cells = new TALTANORTableCell[2] { cell1, cell12 };

            TALTANORTableRow row2 = new TALTANORTableRow(1);
            TALTANORTableCell cell2 = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Priority"));
            TALTANORTableCell cell21 = TALTANORTableCell.CreateTextCell(infoPane.Priority.ToString());
            row2.cells = new TALTANORTableCell[2] { cell2, cell21 };

            TALTANORTableRow rowModelType = new TALTANORTableRow(1);
            TALTANORTableCell cellModelType = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_MachineType"));
            // The machine type comes from the model type given by the page, not from the group
            // object.
            TALTANORTableCell cell22 = TALTANORTableCell.CreateTextCell(WebConsole.Web.Util.TALTANORUtility.GetStringMachineType(modelType));
            rowModelType.cells = new TALTANORTableCell[2] { cellModelType, cell22 };

            TALTANORTableRow rowOSType = new TALTANORTableRow(1);
            TALTANORTableCell cellOsType = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_OSType"));
            TALTANORTableCell cell23 = TALTANORTableCell.CreateTextCell(WebConsole.Web.Util.TALTANORUtility.GetStringOperatingSystemType(osType));
            rowOSType.cells = new TALTANORTableCell[2] { cellOsType, cell23 };

            IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            // Policies are queried from the group manager each time the rows are built.
            Policy[] policies = groupManager.EnumeratePolicyOfGroup(infoPane.Identifier).ToArray();
            int policyNum = policies.Length;
            List<TALTANORTableRow> policyRows = new List<TALTANORTableRow>();
            // With no policies, one placeholder row labelled "#1" with an empty value is shown.
            // Two policies give labels ending in "#1" and "#2". A null policy entry shows an empty
            // value.
            if (policyNum == 0)
            {
                TALTANORTableRow policyRow = new TALTANORTableRow(1);
                TALTANORTableCell policyNameCel = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_PolicyName") + "#" + "1");
                TALTANORTableCell policyNameValueCel = TALTANORTableCell.CreateTextCell("");
                policyRow.cells = new TALTANORTableCell[2] { policyNameCel, policyNameValueCel };
                policyRows.Add(policyRow);
            }
            else
            {
                for (int policyIndex = 0; policyIndex < policyNum; policyIndex++)
                {
                    TALTANORTableRow policyRow = new TALTANORTableRow(1);
                    TALTANORTableCell policyNameCel = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_PolicyName") + "#" + (policyIndex + 1));
                    TALTANORTableCell policyNameValueCel = null;
                    if (policies[policyIndex] != null)
                    {
                        policyNameValueCel = TALTANORTableCell.CreateTextCell(policies[policyIndex].Name);
                    }
                    else
                    {
                        policyNameValueCel = TALTANORTableCell.CreateTextCell("");
                    }
                    policyRow.cells = new TALTANORTableCell[2] { policyNameCel, policyNameValueCel };
                    policyRows.Add(policyRow);
                }
            }
            TALTANORTableRow usageMethod = new TALTANORTableRow(1);
            // This label comes from the page's local resources, unlike the others, which come from
            // the global Messages resources.
            TALTANORTableCell osUsageMethodCell = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_UseMethod"));
            TALTANORTableCell osUsageMethodValueCell = TALTANORTableCell.CreateTextCell(WebConsole.Web.Util.TALTANORUtility.ConvertEnumTypeToString(infoPane.PoolServerSearchMode));
            usageMethod.cells = new TALTANORTableCell[2] { osUsageMethodCell, osUsageMethodValueCell };

            TALTANORTableRow descriptionRow = new TALTANORTableRow(1);
            TALTANORTableCell cell3 = new TALTANORTableCell();
            TALTANORTableCell cell32 = new TALTANORTableCell();
            cell3.text = (string)page.GetGlobalResourceObject("Messages", "Text_Description");
            cell3.type = "text";
            cell32.text = infoPane.Description;
            cell32.type = "text";
            descriptionRow.cells = new TALTANORTableCell[2] { cell3, cell32 };

            List<TALTANORTableRow> rs = new List<TALTANORTableRow>();
            rs.Add(row1);
            rs.Add(row2);
            rs.Add(rowModelType);
            rs.Add(rowOSType);
            rs.AddRange(policyRows);
            rs.Add(usageMethod);
            rs.Add(descriptionRow);
            return rs.ToArray();
        }
    }

    /// <summary>
    /// Maps each host record onto nine columns: name link, status, power, IP, runtime machine,
    /// priority, model, performance link and properties link. The machine can be null for a host
    /// that is only defined.
    /// </summary>
    private class MachinTableModel : AbstractHostListTableModel
    {
        private TALTANORPage page;
        private Guid groupId = new Guid();

        public MachinTableModel(TALTANORPage page, Guid groupId, int columnCount, List<int> hideColumn)
            : base(columnCount, hideColumn)
        {
            this.groupId = groupId;
            this.page = page;
        }

        public override WebConsole.Serialize.TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();

            HostInformation grid = obj as HostInformation;
            ServerDefinition serverDefinition = grid.serverDefinition;
            Machine machine = grid.machine;
            ServerGroup model = grid.model;

            switch (column)
            {
                case 0:
                    // Ids use the "N" format, 32 hex digits without hyphens; the same parameters
                    // are sent for the view and for its action page.
                    string applicationPath = "javascript:openSettingView('Operating/MachineDetail.aspx','Operating/Action/MachineDetailAction.aspx',{parameters:{'action' : 'showhost','id': '" + serverDefinition.Identifier.ToString("N") + "','groupid':'" + groupId.ToString("N") + "'},actionParameters:{'action' : 'showhost','id': '" + serverDefinition.Identifier.ToString("N") + "','groupid':'" + groupId.ToString("N") + "'}})";
                    string imgUrl = MachineUtility.GetHostIcon(machine);
                    cell = TALTANORTableCell.CreateImageLinkCell(serverDefinition.HostName, applicationPath, imgUrl, serverDefinition.HostName);
                    cell.SetSortValue(serverDefinition.HostName);
                    break;

                // An unknown status is plain text, and any other status gets an image with a
                // tooltip. A host without a machine shows the define-only text, which is also its
                // sort value.
                case 1:
                    string statusInfo = "";
                    if (machine != null)
                    {
                        //status 
                        statusInfo = MachineUtility.GetStringMachineSummaryStatus(machine);
                        if (statusInfo.Equals(Resources.Messages.Text_MachineStatus_Unknown))
                        {
                            cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(statusInfo);
                        }
                        else
                        {
                            String imgTitle = MachineUtility.GetMachineSummaryStatusTooltip(machine);
                            cell = WebConsole.Serialize.TALTANORTableCell.CreateImageTextCell(statusInfo, MachineUtility.GetMachineSummaryStatusImg(machine), imgTitle, imgTitle);
                        }

                    }
                    else
                    {
                        statusInfo = Resources.Messages.Text_DefineOnly;
                        cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(statusInfo);
                    }
                    cell.SetSortValue(statusInfo);
                    break;
                case 2:
                    // A host without a machine shows an empty power cell.
                    string powerInfo = "";
                    if (machine != null)
                    {
                        powerInfo = MachineUtility.GetPowerStatusOfMachine(machine);
                        if (powerInfo.Equals(Resources.Messages.Text_PowerStatus_Unknown))
                        {
                            cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(powerInfo);
                        }
                        else
                        {
                            string imgpath = MachineUtility.GetMachinePowerStatusImg(machine);
                            cell = WebConsole.Serialize.TALTANORTableCell.CreateImageTextCell(powerInfo, imgpath, powerInfo);
                        }
                    }
                    else
                    {
                        cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(powerInfo);
                    }
                    cell.SetSortValue(powerInfo);
                    break;

                case 3:
                    cell = CreateIPAddressCell(grid.ipAddressDefinition);
                    break;

                case 4:
                    // The unit name is preferred over the machine name, and the link opens the
                    // machine in the resource perspective.
                    string runtime = "";
                    if (machine != null)
                    {
                        if (!string.IsNullOrEmpty(machine.UnitName))
                        {
                            runtime = machine.UnitName;
                        }
                        else
                        {
                            runtime = machine.Name;
                        }
                        cell = TALTANORTableCell.CreateLinkCell(runtime, WebConsole.Web.Util.TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Resource", machine.Identifier, machine.Identifier));
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(runtime);
                        
                    }
                    cell.SetSortValue(runtime);
                    break;

                case 5:
                    // The label key is built from the priority, so priority 3 reads
                    // "Text_Operating_HostSetting_Level3". Sorting uses the raw priority value.
                    cell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Operating_HostSetting_Level" + serverDefinition.Priority));
                    cell.SetSortValue(serverDefinition.Priority);
                    break;
                case 6:
                    // Container sub-groups and missing models both show an empty name.
                    string modelName = null;
                    if (model != null)
                    {
                        if (model.SubType != ServerGroupSubType.Container)
                        {
                            modelName = model.Name;
                        }
                        else
                        {
                            modelName = "";
                        }

                        cell = TALTANORTableCell.CreateTextCell(modelName);
                    }
                    else
                    {
                        modelName = "";
                        cell = TALTANORTableCell.CreateTextCell(modelName);
                    }
                    cell.SetSortValue(modelName);

                    break;
                case 7:
                    // The performance link is offered only for hosts bound to a machine; others
                    // show the centered "none" symbol.
                    if (machine != null)
                    {
                        cell.type = "image";
                        cell.onclick = "javascript:openSettingView('Operating/PerformanceGraph.aspx','Operating/Action/PerformanceGraphAction.aspx',{parameters:{'mode':'hostSum','hostid':'" + serverDefinition.Identifier.ToString("N") + "','groupid':'" + groupId.ToString("N") + "'},actionParameters:{'mode':'hostSum','hostid':'" + serverDefinition.Identifier.ToString("N") + "','groupid':'" + groupId.ToString("N") + "'}})";
                        cell.src = Resources.Images.Img_ShowPerfInfo;
                        cell.alt = Resources.Messages.MenuItem_Performance_HostSummary;
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
                        cell.css = "center";
                    }
                    break;
                case 8:
                    // The properties link is added for every host, bound or not.
                    cell.type = "image";
                    cell.onclick = "javascript:openSettingView('Operating/HostSetting.aspx','Operating/Action/HostSettingAction.aspx',{parameters:{'action':'show','id':'" + serverDefinition.Identifier.ToString("N") + "',from:'group','groupid':'" + groupId.ToString("N") + "'},actionParameters:{'action':'show','id':'" + serverDefinition.Identifier.ToString("N") + "','groupid':'" + groupId.ToString("N") + "'}})";
                    cell.src = Resources.Images.Img_Property;
                    cell.alt = Resources.Messages.Text_Property;
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// Maps each pool machine onto seven columns: name link, status, power, machine type, MAC
    /// address, running/shared state and owning group name.
    /// </summary>
    private class PoolTableModel : TALTANORTableModel
    {
        private IGroupManager groupManager;
        private IMachineManager machineManager;
        private TALTANORPage page;
        public PoolTableModel(TALTANORPage page, IGroupManager groupManager, int columnCount, List<int> hideColumn)
            : base(columnCount, hideColumn)
        {
            this.page = page;
            this.groupManager = groupManager;
            machineManager =
                WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();

            MachineDetail mdt = obj as MachineDetail;
            Machine bmac = mdt.Machine;
            switch (column)
            {
                case 0:
                    string imgurl = WebConsole.Web.Util.MachineUtility.GetMachineIcon(bmac);
                    string applicationPath = WebConsole.Web.Util.TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Resource", bmac.Identifier, bmac.Identifier);
                    string nodeName = "";
                    // The unit name is preferred over the machine name, as in the host table.
                    if (!string.IsNullOrEmpty(bmac.UnitName))
                    {
                        nodeName = bmac.UnitName;
                    }
                    else
                    {
                        nodeName = bmac.Name;
                    }
                    cell = WebConsole.Serialize.TALTANORTableCell.CreateImageLinkCell(nodeName, applicationPath, imgurl, nodeName);
                    cell.SetSortValue(nodeName);
                    break;

                case 1:
                    string statusInfo = WebConsole.Web.Util.MachineUtility.GetStringMachineSummaryStatus(bmac);
                    if (statusInfo.Equals(Resources.Messages.Text_MachineStatus_Unknown))
                    {
                        cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(statusInfo);
                    }
                    else
                    {
                        String imgTitle = WebConsole.Web.Util.MachineUtility.GetMachineSummaryStatusTooltip(bmac);
                        cell = WebConsole.Serialize.TALTANORTableCell.CreateImageTextCell(statusInfo, WebConsole.Web.Util.MachineUtility.GetMachineSummaryStatusImg(bmac), imgTitle, imgTitle);
                    }
                    cell.SetSortValue(statusInfo);
                    break;

                case 2:
                    string powerInfo = WebConsole.Web.Util.MachineUtility.GetPowerStatusOfMachine(bmac);
                    if (powerInfo.Equals(Resources.Messages.Text_PowerStatus_Unknown))
                    {
                        cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(powerInfo);
                    }
                    else
                    {
                        string imgpath = WebConsole.Web.Util.MachineUtility.GetMachinePowerStatusImg(bmac);
                        cell = WebConsole.Serialize.TALTANORTableCell.CreateImageTextCell(powerInfo, imgpath, powerInfo);
                    }
                    cell.SetSortValue(powerInfo);
                    break;

                case 3:
                    string machineType = WebConsole.Web.Util.MachineUtility.GetStringMachineType(bmac);
                    cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(machineType);
                    cell.SetSortValue(machineType);
                    break;

                case 4:
                    // The MAC address is fetched from the group manager each time this cell is
                    // built.
                    string macAddress = groupManager.GetMachinePrimaryMacAddress(bmac.Identifier);
                    cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(macAddress);
                    cell.SetSortValue(macAddress);
                    break;

                case 5:
                    // Pool group names are joined with the comma symbol. Two pools named A and B
                    // give "A", the comma symbol, then "B".
                    string groupName = mdt.OwnerGroupName;
                    StringBuilder sharedGroupName = new StringBuilder();
                    ServerGroupCollection poolGroup = groupManager.EnumeratePoolGroupOfMachine(bmac.Identifier);
                    for (int poolGroupIndex = 0; poolGroupIndex < poolGroup.Count; poolGroupIndex++)
                    {
                        sharedGroupName.Append(poolGroup[poolGroupIndex].Name);
                        if (poolGroupIndex != poolGroup.Count - 1)
                        {
                            sharedGroupName.Append(Resources.Messages.Symbol_Comma);
                        }
                    }
                    // A running machine shows "running", with its owning group in the title, and
                    // the shared list is appended when it belongs to any pool. A stopped machine
                    // shows "shared" only when it is in more than one pool, and the "none" symbol
                    // otherwise.
                    if (bmac.RunningStatus == RunningStatus.On)
                    {
                        cell.text = (string)page.GetLocalResourceObject("Text_Running");
                        cell.title = string.Format((string)page.GetLocalResourceObject("Text_Running_Title"), groupName);
                        if (poolGroup.Count > 0)
                        {
                            cell.title += string.Format((string)page.GetLocalResourceObject("Text_Shared_Title"), sharedGroupName);
                        }
                    }
                    else if (poolGroup.Count > 1)
                    {
                        cell.text = (string)page.GetLocalResourceObject("Text_Shared");
                        cell.title = string.Format((string)page.GetLocalResourceObject("Text_Shared_Title"), sharedGroupName);
                    }
                    else
                    {
                        cell.text = Resources.Messages.Symbol_None;
                    }
                    // Sorting uses the displayed text, so all "running" rows group together.
                    cell.SetSortValue(cell.text);
                    break;
                case 6:
                    string groupNameValue = null;
                    if (mdt != null)
                    {
                        // Container sub-groups show an empty group name, matching the model column
                        // of the host table.
                        if (mdt.ServerGroupSubType != ServerGroupSubType.Container)
                        {
                            groupNameValue = mdt.ServerGroupName;
                        }
                        else
                        {
                            groupNameValue = "";
                        }

                        cell = TALTANORTableCell.CreateTextCell(groupNameValue);
                    }
                    else
                    {
                        groupNameValue = "";
                        cell = TALTANORTableCell.CreateTextCell(groupNameValue);
                    }
                    cell.SetSortValue(groupNameValue);

                    break;
            }
            return cell;
        }
    }
}
