/// <summary>
/// Handles one console request per call. The "action" form value picks a branch in Page_Load, and
/// that branch reads further request values, calls the group, VM or profile manager fetched through
/// GetManagerByType, and puts its reply fields into a Hashtable. The table is always written as
/// JSON at the end, even when the action is unknown and the table stays empty. Power actions first
/// turn the posted host ids into machine ids with GetSelectedMachineId, and run only when
/// ValidateSelectedServerDefinition finds that every host mapped to a machine. Deletion takes a
/// separate path that splits hosts into those with a machine and those without one. The two optical
/// drive branches work as a pair: one lists drives with ids that the client echoes back, and the
/// other rebuilds the storage list from those ids.
/// </summary>
public class Portal_Action_PortalMainPageAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState {
    protected void Page_Load(object sender, System.EventArgs e) {
        System.Collections.Hashtable data = new System.Collections.Hashtable();
        string action = Request["action"];
        string[] hostIds;
        System.Collections.Generic.List<System.Guid> machineIds;
        // An absent or unmatched action reaches no case, so the response is the serialized empty
        // table.
        switch (action) {
        case "show": {
            System.Guid nodeId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["id"]);
            // The raw id string is classified separately from its Guid form, and only server
            // groups get the scale counts added below.
            bool isServerGroup = ZenvoNor.ElementType.ServerGroup == WebConsole.Web.Util.TALTANORUtility.GetTreeNodeTypeById(Request["id"]);
            // tabId is the tab page that GetSelectedTabPageId returns for this node in the
            // "portalbodytabpanel" panel.
            data.Add("tabId", WebConsole.Web.Util.TALTANORUtility.GetSelectedTabPageId(nodeId, "portalbodytabpanel"));
            data.Add("nodeId", Request["id"]);
            data.Add("isservergroup", isServerGroup);
            if (isServerGroup) {
                ZenvoNor.Model.ServerGroup group = GetServerGroup(nodeId);
                data.Add("scaleOutCount", group.ScaleOutCount);
                data.Add("scaleInCount", group.ScaleInCount);
            }
            break;
        }
        case "showServiceProfile":
            GetServiceProfileInfo(data);
            break;
        case "updateServiceProfile":
            UpdateServiceProfile();
            data.Add("result", true);
            break;
        // Adds result and hostid only when validation fails, meaning at least one selected host
        // had no machine; when every host has a machine, the reply carries no result. Example:
        // hosts "a,b" with a machine only for "a" give 2 ids against 1 machine, so the reply is
        // result true and hostid "a", the first selected id.
        case "checkhosttocreatevm":
            hostIds = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["selected"]);
            machineIds = GetSelectedMachineId(Request["selected"]);
            if (!ValidateSelectedServerDefinition(hostIds, machineIds)) {
                data.Add("result", true);
                data.Add("hostid", hostIds[0]);
            }
            break;
        // Each power branch follows the same order: split the ids, map them to machines, compare
        // the counts, and only then set result and send one command for all machines. A single
        // unmapped host blocks the whole batch.
        case "boot":
            hostIds = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["selected"]);
            machineIds = GetSelectedMachineId(Request["selected"]);
            if (ValidateSelectedServerDefinition(hostIds, machineIds)) {
                data.Add("result", true);
                StartupSelectedMachine(machineIds.ToArray());
            }
            break;
        case "suspend":
            hostIds = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["selected"]);
            machineIds = GetSelectedMachineId(Request["selected"]);
            if (ValidateSelectedServerDefinition(hostIds, machineIds)) {
                data.Add("result", true);
                SuspendSelectedMachine(machineIds.ToArray());
            }
            break;
        case "shutdown":
            hostIds = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["selected"]);
            machineIds = GetSelectedMachineId(Request["selected"]);
            if (ValidateSelectedServerDefinition(hostIds, machineIds)) {
                data.Add("result", true);
                ShutdownSelectedMachine(machineIds.ToArray());
            }
            break;
        case "reboot":
            hostIds = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["selected"]);
            machineIds = GetSelectedMachineId(Request["selected"]);
            if (ValidateSelectedServerDefinition(hostIds, machineIds)) {
                data.Add("result", true);
                RebootSelectedMachine(machineIds.ToArray());
            }
            break;
        case "delete": {
            // hostOnlyIds is filled by GetDeletedMachineId as an output list, so it must exist
            // before that call.
            System.Collections.Generic.List<System.Guid> hostOnlyIds = new System.Collections.Generic.List<System.Guid>();
            machineIds = GetDeletedMachineId(Request["selected"], hostOnlyIds);
            // result is set before deletion runs, whatever number of ids ends up in each list.
            data.Add("result", true);
            DeleteSelectedMachine(machineIds.ToArray(), hostOnlyIds.ToArray());
            break;
        }
        case "reset":
            hostIds = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["selected"]);
            machineIds = GetSelectedMachineId(Request["selected"]);
            if (ValidateSelectedServerDefinition(hostIds, machineIds)) {
                data.Add("result", true);
                ResetSelectedMachine(machineIds.ToArray());
            }
            break;
        // Builds parallel arrays in which the entries at the same index describe the same optical
        // drive: its path menu, its device name and the id the client posts back to
        // submitopticaldriver.
        case "openOpticalDriverManage": {
            System.Collections.Generic.List<WebConsole.Serialize.TALTANORMenu> driverMenus = new System.Collections.Generic.List<WebConsole.Serialize.TALTANORMenu>();
            System.Collections.Generic.List<string> deviceNames = new System.Collections.Generic.List<string>();
            WebConsole.Business.IGroupManager groupManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
            System.Guid hostId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["selected"]);
            ZenvoNor.Model.Machine machine = groupManager.GetMachineOfServerDefinition(WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["selected"]));
            WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
            int driveCount = 0;
            System.Collections.Generic.List<string> driverIds = new System.Collections.Generic.List<string>();
            // When no machine stands behind the host, the reply has no result key and no drive
            // data.
            if (machine == null) {
                break;
            }
            data.Add("result", true);
            ZenvoNor.Model.MachineDetail vmServer = vmManager.GetVMServerMachineByVMMachineId(machine.Identifier);
            // Stays Guid.Empty when no VM server is found for the machine, and that empty id is
            // then passed to both menu builders.
            System.Guid vmServerId = System.Guid.Empty;
            if (vmServer != null && vmServer.Machine != null) {
                vmServerId = vmServer.Machine.Identifier;
            }
            ZenvoNor.Model.MachineProfile machineProfile = vmManager.GetMachineProfile(ZenvoNor.ElementType.Machine, machine.Identifier, System.Guid.Empty);
            if (machineProfile != null && machineProfile.StorageProfiles != null) {
                for (int index = 0; index < machineProfile.StorageProfiles.Count; index++) {
                    // driveCount counts only optical drives and starts at 1, so the first optical
                    // drive is numbered 1 even when a disk comes before it in the list.
                    if (machineProfile.StorageProfiles[index].Type == ZenvoNor.StorageType.OpticalDrive) {
                        driveCount++;
                        driverMenus.Add(WebConsole.Web.Util.MachineProfileUtility.CreateDevicePath(driveCount, machineProfile.StorageProfiles[index].DevicePath, hostId, System.Guid.Empty, System.Guid.Empty, vmServerId));
                        deviceNames.Add(machineProfile.StorageProfiles[index].DeviceName);
                        // The id is the text of BusNumber, Position and ControllerType joined with
                        // no separator, so bus 0 and position 1 give "01" followed by the
                        // controller type text. submitopticaldriver rebuilds the same string to
                        // find each drive again, so both places must build it identically.
                        driverIds.Add(machineProfile.StorageProfiles[index].BusNumber.ToString() + machineProfile.StorageProfiles[index].Position.ToString() + machineProfile.StorageProfiles[index].ControllerType.ToString());
                    }
                }
            }
            data.Add("drivercombobox", driverMenus.ToArray());
            // The menu item list is built once for the host and serves every drive menu.
            data.Add("drivercomboboxmenuitemlist", WebConsole.Web.Util.MachineProfileUtility.GetDevicePathListItem(hostId, System.Guid.Empty, System.Guid.Empty, vmServerId, null, true));
            data.Add("devicenames", deviceNames.ToArray());
            data.Add("driverids", driverIds.ToArray());
            break;
        }
        // Rebuilds the machine's storage list. Non-optical storage is kept as read, posted new
        // drives are marked Add, listed existing drives are marked Modify and unlisted ones
        // Remove, and the whole profile then goes to ChangeMachineConfiguration.
        case "submitopticaldriver": {
            string[] driverPaths = null;
            WebConsole.Business.IGroupManager groupManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
            System.Collections.Generic.List<System.Guid> targetMachineIds = new System.Collections.Generic.List<System.Guid>();
            ZenvoNor.Model.Machine machine = groupManager.GetMachineOfServerDefinition(WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["selected"]));
            ZenvoNor.Model.MachineProfile machineProfile = new ZenvoNor.Model.MachineProfile();
            WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
            // With no machine, targetMachineIds stays empty and the profile is the blank one
            // created above.
            if (machine != null) {
                targetMachineIds.Add(machine.Identifier);
                machineProfile = vmManager.GetMachineProfile(ZenvoNor.ElementType.Machine, machine.Identifier, System.Guid.Empty);
            }
            System.Collections.Generic.List<ZenvoNor.Model.StorageProfile> otherStorages = new System.Collections.Generic.List<ZenvoNor.Model.StorageProfile>();
            System.Collections.Generic.List<ZenvoNor.Model.StorageProfile> opticalDrives = new System.Collections.Generic.List<ZenvoNor.Model.StorageProfile>();
            if (machineProfile.StorageProfiles != null) {
                foreach (ZenvoNor.Model.StorageProfile storage in machineProfile.StorageProfiles) {
                    if (storage.Type != ZenvoNor.StorageType.OpticalDrive) {
                        otherStorages.Add(storage);
                    } else {
                        opticalDrives.Add(storage);
                    }
                }
            }
            System.Collections.Generic.List<ZenvoNor.Model.StorageProfile> changedDrives = new System.Collections.Generic.List<ZenvoNor.Model.StorageProfile>();
            System.Collections.Generic.Dictionary<string, string> driverPathById = new System.Collections.Generic.Dictionary<string, string>();
            string[] driverIdEntries = null;
            // Each driverIds entry is "id|encoded path", where the id is the one that
            // openOpticalDriverManage produced.
            if (!string.IsNullOrEmpty(Request["driverIds"])) {
                driverIdEntries = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["driverIds"]);
            }
            if (driverIdEntries != null) {
                for (int index = 0; index < driverIdEntries.Length; index++) {
                    // The id is the text before the first '|', and the path is everything after
                    // it, URL-decoded. An empty path later clears the drive's path. Ids must be
                    // unique, because Dictionary.Add throws on a repeat.
                    int separator = driverIdEntries[index].IndexOf('|');
                    driverPathById.Add(driverIdEntries[index].Substring(0, separator), System.Web.HttpUtility.UrlDecode(driverIdEntries[index].Substring(separator + 1)));
                }
            }
            if (!string.IsNullOrEmpty(Request["driverPathArray"])) {
                driverPaths = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["driverPathArray"]);
            }
            if (driverPaths != null) {
                for (int index = 0; index < driverPaths.Length; index++) {
                    // Each driverPathArray entry is "encoded path|marker". Only entries whose
                    // second part is "-" become new drives, and all other entries are ignored
                    // here.
                    string[] pathParts = WebConsole.Web.Util.TALTANORUtility.StringSplit(driverPaths[index], '|');
                    if (pathParts[1] == "-") {
                        // New drives carry only the Add request, the optical type, the DvdDrive
                        // resource type and the decoded path as both DevicePath and Name.
                        ZenvoNor.Model.StorageProfile newDrive = new ZenvoNor.Model.StorageProfile();
                        newDrive.Request = ZenvoNor.ProfileRequest.Add;
                        newDrive.Type = ZenvoNor.StorageType.OpticalDrive;
                        newDrive.ResourceType = ZenvoNor.ResourceType.DvdDrive;
                        string devicePath = System.Web.HttpUtility.UrlDecode(pathParts[0]);
                        newDrive.DevicePath = devicePath;
                        newDrive.Name = devicePath;
                        changedDrives.Add(newDrive);
                    }
                }
            }
            // Every existing optical drive leaves this loop with a request: Modify when its id was
            // posted, Remove when it wasn't. Example: drives "01X" and "10X" with only "01X"
            // posted become one Modify and one Remove.
            foreach (ZenvoNor.Model.StorageProfile drive in opticalDrives) {
                string driverId = drive.BusNumber.ToString() + drive.Position.ToString() + drive.ControllerType.ToString();
                if (driverPathById.ContainsKey(driverId)) {
                    drive.Request = ZenvoNor.ProfileRequest.Modify;
                    drive.Type = ZenvoNor.StorageType.OpticalDrive;
                    drive.ResourceType = ZenvoNor.ResourceType.DvdDrive;
                    // An empty posted path sets DevicePath and Name to null rather than to an
                    // empty string.
                    if (driverPathById[driverId] == "") {
                        drive.DevicePath = null;
                        drive.Name = null;
                    } else {
                        drive.DevicePath = driverPathById[driverId];
                        drive.Name = driverPathById[driverId];
                    }
                } else {
                    drive.Request = ZenvoNor.ProfileRequest.Remove;
                    drive.Type = ZenvoNor.StorageType.OpticalDrive;
                    drive.ResourceType = ZenvoNor.ResourceType.DvdDrive;
                }
                changedDrives.Add(drive);
            }
            // The final order is non-optical storage first, then new drives, then existing optical
            // drives, because changedDrives was filled in that order.
            otherStorages.AddRange(changedDrives);
            // The list object already on the profile is cleared and refilled rather than replaced.
            machineProfile.StorageProfiles.Clear(); foreach (var item in otherStorages) machineProfile.StorageProfiles.Add(item);
            vmManager.ChangeMachineConfiguration(targetMachineIds.ToArray(), machineProfile);
            break;
        }
        case "openSnapshotManage":
            hostIds = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["selected"]);
            machineIds = GetSelectedMachineId(Request["selected"]);
            // Only the first machine id is returned, so with several hosts selected the rest are
            // ignored once validation passes.
            if (ValidateSelectedServerDefinition(hostIds, machineIds)) {
                data.Add("result", true);
                data.Add("machineId", machineIds[0]);
            }
            break;
        // Scale in and scale out reply with an empty table, so no outcome is reported back.
        case "scalein":
            ReleaseResource();
            break;
        case "scaleout":
            AssignResource();
            break;
        case "getTaltanorAppMachineName": {
            string machineName = "";
            hostIds = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["selected"]);
            // IsResource "true" makes the selected ids be read as machine ids, while any other
            // value or none uses the host-based lookup.
            if (!string.IsNullOrEmpty(Request["IsResource"]) && Request["IsResource"] == "true") {
                machineName = WebConsole.Web.Util.MachineUtility.GetMachineNameByMachineIdTypeTaltanorApp(hostIds);
            } else {
                machineName = WebConsole.Web.Util.MachineUtility.GetMachineNameByTypeTaltanorApp(hostIds);
            }
            data.Add("TaltanorAppName", machineName);
            // The selected ids and the isMachine value are echoed back unchanged alongside the
            // name.
            data.Add("ids", Request["selected"]);
            data.Add("isMachine", Request["isMachine"]);
            break;
        }
        }
        // Runs after every branch, so each request gets exactly one JSON reply.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(data));
    }
    /// <summary>
    /// Looks up the server group by id through the group manager; the "show" branch reads its scale
    /// counts.
    /// </summary>
    private ZenvoNor.Model.ServerGroup GetServerGroup(System.Guid groupId) {
        WebConsole.Business.IGroupManager groupManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
        return groupManager.QueryGroupById(groupId);
    }
    /// <summary>
    /// Fills serializerData with host details, tag, owner, actor and service dates for hostId.
    /// </summary>
    private void GetServiceProfileInfo(System.Collections.Hashtable serializerData) {
        System.Guid hostId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["hostId"]);
        WebConsole.Business.IGroupManager groupManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
        // Both the definition and its machine are read by host id, and isassigned reflects only
        // whether a machine was found.
        ZenvoNor.Model.ServerDefinition serverDefinition = groupManager.QueryServerDefinitionById(hostId);
        ZenvoNor.Model.Machine machine = groupManager.GetMachineOfServerDefinition(hostId);
        string tag = groupManager.GetTagByHostId(hostId);
        IProfileManager profileManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        ZenvoNor.Model.ServiceProfile serviceProfile = profileManager.GetServiceProfile(serverDefinition);
        serializerData.Add("isassigned", machine != null);
        serializerData.Add("hostid", WebConsole.Web.Util.TALTANORUtility.GuidToString(hostId));
        serializerData.Add("hostName", serverDefinition.HostName);
        serializerData.Add("tag", tag);
        // The stored password is never sent: any non-empty one is shown as five asterisks, and an
        // empty one as an empty string.
        serializerData.Add("password", string.IsNullOrEmpty(serverDefinition.Password) ? string.Empty : "*****");
        if (serviceProfile != null) {
            // Dates are converted with ToLocalTime to the server's local time, and a missing date
            // stays null.
            serializerData.Add("serviceStartDate", !serviceProfile.ServiceStartDate.HasValue ? serviceProfile.ServiceStartDate : new System.Nullable<System.DateTime>(serviceProfile.ServiceStartDate.Value.ToLocalTime()));
            serializerData.Add("serviceEndDate", !serviceProfile.ServiceEndDate.HasValue ? serviceProfile.ServiceEndDate : new System.Nullable<System.DateTime>(serviceProfile.ServiceEndDate.Value.ToLocalTime()));
            serializerData.Add("owner", string.IsNullOrEmpty(serviceProfile.Owner) ? string.Empty : serviceProfile.Owner);
            serializerData.Add("actor", string.IsNullOrEmpty(serviceProfile.Actor) ? string.Empty : serviceProfile.Actor);
            return;
        }
        // Without a profile, the start date defaults to the current server time and no
        // serviceEndDate key is added.
        serializerData.Add("serviceStartDate", System.DateTime.Now);
        serializerData.Add("owner", string.Empty);
        serializerData.Add("actor", string.Empty);
    }
    /// <summary>
    /// Saves the posted service profile fields for hostId, and creates the profile when none
    /// exists.
    /// </summary>
    private void UpdateServiceProfile() {
        bool passwordChanged = false;
        System.Guid hostId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["hostId"]);
        WebConsole.Business.IGroupManager groupManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
        ZenvoNor.Model.ServerDefinition serverDefinition = groupManager.QueryServerDefinitionById(hostId);
        // A definition counts as assigned when its MachineId is set. Assigned hosts keep their
        // host name, password and start date, while tag, end date, owner and actor are always
        // saved.
        bool isAssigned = serverDefinition.MachineId != System.Guid.Empty;
        groupManager.GetMachineOfServerDefinition(hostId);
        IProfileManager profileManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        ZenvoNor.Model.ServiceProfile serviceProfile = profileManager.GetServiceProfile(serverDefinition);
        if (serviceProfile == null) {
            serviceProfile = new ZenvoNor.Model.ServiceProfile();
            // A new profile has an empty Identifier, and that is what later chooses
            // CreateServiceProfile over UpdateServiceProfile.
            serviceProfile.ParentId = serverDefinition.Identifier;
        }
        if (!isAssigned) {
            serverDefinition.HostName = Request["hostname"];
            // The password is replaced only when the edit checkbox field was posted with a value.
            // passwordChanged is passed to UpdateServerDefinition together with the definition.
            if (!string.IsNullOrEmpty(Request["enableeditpasswordcheck"])) {
                passwordChanged = true;
                serverDefinition.Password = Request["password"];
            }
            groupManager.UpdateServerDefinition(serverDefinition, passwordChanged);
            serviceProfile.ServiceStartDate = WebConsole.Web.Util.TALTANORUtility.ConvertJSDateValueToUTCDateTime(Request["startTime"]);
        }
        string tag = Request["tag"];
        groupManager.SetTagByHostId(hostId, tag);
        if (!string.IsNullOrEmpty(Request["endTime"])) {
            // long.Parse throws on text that is not a whole number.
            long endTime = long.Parse(Request["endTime"]);
            System.TimeSpan endOfDay = System.TimeSpan.Parse("23:59:59.997");
            // TimeSpan ticks are 100 nanoseconds, so dividing by 10000 gives milliseconds:
            // 23:59:59.997 adds 86,399,997. A posted value at midnight therefore ends at
            // 23:59:59.997 of the same day, which makes the end date inclusive.
            endTime += endOfDay.Ticks / 10000L;
            serviceProfile.ServiceEndDate = WebConsole.Web.Util.TALTANORUtility.ConvertJSDateValueToUTCDateTime(endTime.ToString());
        } else {
            // An empty or missing endTime clears any stored end date.
            serviceProfile.ServiceEndDate = null;
        }
        serviceProfile.Owner = Request["owner"];
        serviceProfile.Actor = Request["actor"];
        if (serviceProfile.Identifier == System.Guid.Empty) {
            profileManager.CreateServiceProfile(serviceProfile);
            return;
        }
        profileManager.UpdateServiceProfile(serviceProfile);
    }
    /// <summary>
    /// Maps the split selected ids to machine ids. With ismachine "true", the ids are taken as
    /// machine ids directly; otherwise each one is treated as a host id and replaced by its
    /// machine's id. Hosts without a machine are dropped, so the result can be shorter than the
    /// input, which is what ValidateSelectedServerDefinition detects.
    /// </summary>
    private System.Collections.Generic.List<System.Guid> GetSelectedMachineId(string selected) {
        string[] selectedIds = null;
        System.Collections.Generic.List<System.Guid> machineIds = new System.Collections.Generic.List<System.Guid>();
        selectedIds = WebConsole.Web.Util.TALTANORUtility.StringSplit(selected);
        bool isMachine = false;
        if (!string.IsNullOrEmpty(Request["ismachine"])) {
            // bool.Parse accepts only "true" or "false", ignoring case, and throws on other
            // non-empty text.
            isMachine = bool.Parse(Request["ismachine"]);
        }
        WebConsole.Business.IGroupManager groupManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
        foreach (string id in selectedIds) {
            if (isMachine) {
                machineIds.Add(WebConsole.Web.Util.TALTANORUtility.StringToGuid(id));
            } else {
                ZenvoNor.Model.Machine machine = groupManager.GetMachineOfServerDefinition(WebConsole.Web.Util.TALTANORUtility.StringToGuid(id));
                if (machine != null) {
                    machineIds.Add(machine.Identifier);
                }
            }
        }
        return machineIds;
    }
    /// <summary>
    /// Splits the selected host ids by whether a machine exists. Hosts with a machine are returned,
    /// and hosts without one are appended to hostOnlyIdList. The returned list holds the host ids
    /// themselves, not the machines' ids.
    /// </summary>
    private System.Collections.Generic.List<System.Guid> GetDeletedMachineId(string selected, System.Collections.Generic.List<System.Guid> hostOnlyIdList) {
        System.Collections.Generic.List<System.Guid> runningHostIds = new System.Collections.Generic.List<System.Guid>();
        string[] selectedIds = WebConsole.Web.Util.TALTANORUtility.StringSplit(selected);
        WebConsole.Business.IGroupManager groupManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
        foreach (string id in selectedIds) {
            System.Guid hostId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(id);
            ZenvoNor.Model.Machine machine = groupManager.GetMachineOfServerDefinition(hostId);
            if (machine != null) {
                runningHostIds.Add(hostId);
            } else {
                hostOnlyIdList.Add(hostId);
            }
        }
        return runningHostIds;
    }
    /// <summary>
    /// True only when every selected id yielded a machine id. Three hosts of which two have
    /// machines give 3 against 2, and so false.
    /// </summary>
    private bool ValidateSelectedServerDefinition(string[] hostIdList, System.Collections.Generic.List<System.Guid> machineIdList) {
        return hostIdList.Length == machineIdList.Count;
    }
    private void StartupSelectedMachine(System.Guid[] machineIdList) {
        WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
        vmManager.StartupMachine(machineIdList);
    }
    private void SuspendSelectedMachine(System.Guid[] machineIdList) {
        WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
        vmManager.SuspendMachine(machineIdList);
    }
    private void ShutdownSelectedMachine(System.Guid[] machineIdList) {
        WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
        vmManager.ShutdownMachine(machineIdList);
    }
    private void RebootSelectedMachine(System.Guid[] machineIdList) {
        WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
        vmManager.RebootMachine(machineIdList);
    }
    /// <summary>
    /// Hosts with a machine are deleted through the VM manager, and bare definitions through the
    /// group manager; both lists come from GetDeletedMachineId.
    /// </summary>
    private void DeleteSelectedMachine(System.Guid[] runningHostIdList, System.Guid[] hostOnlyIdList) {
        if (runningHostIdList.Length > 0) {
            bool deleteDisk = false;
            // The VM deletion runs only when deletedisk parses as a boolean, and that value then
            // decides whether disks are removed. A missing or unparsable value skips it, while the
            // host-only definitions below are still deleted.
            if (bool.TryParse(Request["deletedisk"], out deleteDisk)) {
                WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
                vmManager.DeleteRunningVirtualMachines(System.Guid.Empty, runningHostIdList, deleteDisk);
            }
        }
        WebConsole.Business.IGroupManager groupManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
        // Each host-only definition is deleted with its own call.
        foreach (System.Guid hostId in hostOnlyIdList) {
            groupManager.DeleteServerDefinition(hostId);
        }
    }
    private void ResetSelectedMachine(System.Guid[] machineIdList) {
        WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
        // Sends the whole list to ForceResetMachine in one call.
        vmManager.ForceResetMachine(machineIdList);
    }
    /// <summary>
    /// Scales out the group posted as id, passing empty Guids and true as fixed arguments.
    /// </summary>
    private void AssignResource() {
        System.Guid groupId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["id"]);
        WebConsole.Business.IGroupManager groupManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
        groupManager.AssignResource(groupId, System.Guid.Empty, System.Guid.Empty, true, System.Guid.Empty);
    }
    /// <summary>
    /// Scales in the group posted as id, passing null and three false flags as fixed arguments.
    /// </summary>
    private void ReleaseResource() {
        System.Guid groupId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["id"]);
        WebConsole.Business.IGroupManager groupManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
        groupManager.DeleteMachineToPoolGroup(groupId, null, false, false, false);
    }
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Portal_Action_PortalMainPageAction).Name);
}
