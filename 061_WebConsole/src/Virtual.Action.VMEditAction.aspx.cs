/*
 * Serves the JSON endpoint behind the virtual machine edit dialog. Page_Load reads the action
 * parameter, runs one handler and serializes whatever that handler put into the shared
 * serializerData Hashtable. The show action gathers the current profile, the hosting server,
 * networks, disks, optical drives and custom properties for display. The getaddingdiskinfo,
 * getallluninfo and getpositionInfo actions return pieces needed while the form is being edited.
 * The submit action rebuilds a MachineProfile from posted fields, marks each CPU, memory, network
 * and storage entry with an Add, Modify, Remove, Connect or Disconnect request, and passes it to
 * the VM manager. Field names such as extdisktypecombobox plus a disk number, and the
 * bus-position-controller drive keys, are produced by the display handlers and read back by the
 * submit path, so both sides must change together.
 */
using System.Linq;
/// <summary>
/// Session state is required because SetExtendDisk resolves referenced disk paths through the
/// filepathlevels Hashtable kept in Session.
/// </summary>
public class Virtual_Action_VMEditAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState {
    /// <summary>
    /// Runs once per request. vmId must be set before the switch because most handlers and helpers
    /// read the field instead of taking it as a parameter. An unknown or missing action runs no
    /// handler but still writes the serialized empty Hashtable.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e) {
        // The id parameter names the virtual machine being edited; the parsed Guid is kept in the
        // vmId field for the helpers below.
        vmId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["id"]);
        switch (Request["action"]) {
        case "show":
            InitializePageInfo();
            break;
        case "getaddingdiskinfo":
            ShowNewExtDisk();
            break;
        case "getpositionInfo":
            GetPositionInfo(vmId);
            break;
        case "getallluninfo":
            GetAllLunInfo();
            break;
        case "submit":
            EditVM(vmId);
            break;
        }
        // Exactly one JSON document is written, holding every key the chosen handler added.
        // Hashtable.Add throws on a repeated key, so each key can be added only once per request.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }
    /// <summary>
    /// Collects the server, base settings, networks, disks and optical drives of the current
    /// profile. When no profile is found, only the server info, empty drive lists, the drive menu
    /// template and the custom properties are returned.
    /// </summary>
    private void InitializePageInfo() {
        serializerData.Add("nodepath", InitNodepath());
        ZenvoNor.Model.MachineDetail vmServer = GetVMSByVMId();
        InitVMSInfo(vmServer);
        ZenvoNor.Model.MachineProfile profile = GetMachineProfile();
        System.Collections.Generic.List<string> deviceNames = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<WebConsole.Serialize.TALTANORMenu> driveMenus = new System.Collections.Generic.List<WebConsole.Serialize.TALTANORMenu>();
        // Optical drives are numbered from 1, so the first drive's path menu is built with index 1
        // and the second with 2.
        int driveCount = 0;
        System.Collections.Generic.List<string> driverIds = new System.Collections.Generic.List<string>();
        if (profile != null) {
            InitVMBaseInfo(profile, vmServer.Machine.Type);
            InitNetworkInfo(profile.NetworkProfiles?.ToArray());
            InitVMDiskInfo(profile.StorageProfiles?.ToArray(), vmServer.Machine.Identifier);
            if (profile.StorageProfiles != null) {
                for (int index = 0; index < profile.StorageProfiles.Count; index++) {
                    if (profile.StorageProfiles[index].Type == ZenvoNor.StorageType.OpticalDrive) {
                        driveCount++;
                        driveMenus.Add(WebConsole.Web.Util.MachineProfileUtility.CreateDevicePath(driveCount, profile.StorageProfiles[index].DevicePath, System.Guid.Empty, System.Guid.Empty, System.Guid.Empty, vmServer.Machine.Identifier));
                        deviceNames.Add(profile.StorageProfiles[index].DeviceName);
                        // The key is the bus number, position and controller type joined as
                        // strings; for example bus 1 at position 0 gives "10" followed by the
                        // controller type's name. EditVM rebuilds the same key from the current
                        // profile to match each posted drive to its existing drive.
                        driverIds.Add(profile.StorageProfiles[index].BusNumber.ToString() + profile.StorageProfiles[index].Position.ToString() + profile.StorageProfiles[index].ControllerType.ToString());
                    }
                }
            }
        }
        serializerData.Add("drivercombobox", driveMenus.ToArray());
        // Template items for the device path combo boxes, built against the server's identifier
        // and shared by every drive row.
        serializerData.Add("drivercomboboxmenuitemlist", WebConsole.Web.Util.MachineProfileUtility.GetDevicePathListItem(System.Guid.Empty, System.Guid.Empty, System.Guid.Empty, vmServer.Machine.Identifier, null, true));
        serializerData.Add("devicenames", deviceNames.ToArray());
        serializerData.Add("driverids", driverIds.ToArray());
        WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
        // Custom properties are read per virtual machine, apart from the profile, and feed the
        // parameter table.
        ZenvoNor.Model.CustomProperty[] customProperties = vmManager.EnumerateCustomPropertyOfVirtualMachine(vmId);
        serializerData.Add("paratertablelist", WebConsole.Web.Util.MachineProfileUtility.InitParameterListTable(customProperties));
    }
    /// <summary>
    /// Adds the server name and capacity only when a server was found; otherwise these keys are
    /// absent from the JSON.
    /// </summary>
    private void InitVMSInfo(ZenvoNor.Model.MachineDetail vms) {
        if (vms != null) {
            serializerData.Add("vmservername", vms.Machine.Name);
            serializerData.Add("VmsCapacity", vms.Machine.Capacity);
        }
    }
    /// <summary>
    /// Each group of keys appears only when its sub-profile exists.
    /// </summary>
    private void InitVMBaseInfo(ZenvoNor.Model.MachineProfile vmProfile, ZenvoNor.MachineType vmsType) {
        if (vmProfile.ComputerSystemProfile != null) {
            serializerData.Add("vmname", vmProfile.ComputerSystemProfile.Name);
            serializerData.Add("costvalue", vmProfile.ComputerSystemProfile.Cost);
        }
        if (vmProfile.CpuProfile != null) {
            serializerData.Add("cpunumber", vmProfile.CpuProfile.VirtualQuantity);
            serializerData.Add("cpusharevalue", vmProfile.CpuProfile.Weight);
            serializerData.Add("cpulimit", vmProfile.CpuProfile.Limit);
            serializerData.Add("cpureservation", vmProfile.CpuProfile.Reservation);
        }
        if (vmProfile.MemoryProfile != null) {
            serializerData.Add("memorysize", vmProfile.MemoryProfile.VirtualQuantity);
            // The machine type is a flag set, so the test checks for the VMware or HyperV bit
            // rather than equality. Memory share weight is shown only for those types, matching
            // the condition SetMemoryProfile uses when reading it back.
            if ((vmsType & ZenvoNor.MachineType.VMware) == ZenvoNor.MachineType.VMware || (vmsType & ZenvoNor.MachineType.HyperV) == ZenvoNor.MachineType.HyperV) {
                serializerData.Add("memorysharevalue", vmProfile.MemoryProfile.Weight);
            }
            serializerData.Add("memoryreservation", vmProfile.MemoryProfile.Reservation);
            serializerData.Add("memorylimit", vmProfile.MemoryProfile.Limit);
        }
    }
    /// <summary>
    /// Builds the network block: parallel arrays of adapter labels and connection states, plus one
    /// combo box per adapter and one spare combo for a new adapter.
    /// </summary>
    private void InitNetworkInfo(ZenvoNor.Model.NetworkProfile[] networkProfiles) {
        System.Collections.Hashtable network = new System.Collections.Hashtable();
        System.Collections.Hashtable nicNames = new System.Collections.Hashtable();
        System.Collections.Hashtable nicStatus = new System.Collections.Hashtable();
        System.Collections.Hashtable nicDevices = new System.Collections.Hashtable();
        WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
        // The VLAN list belongs to the server hosting vmId, so every adapter combo offers the same
        // names.
        ZenvoNor.Model.MachineDetail vmServer = vmManager.GetVMServerMachineByVMMachineId(vmId);
        ZenvoNor.Model.DeviceVlanCollection deviceVlans = vmManager.EnumerateDeviceVlanByVMServerId(vmServer.Machine.Identifier);
        // A null profile array counts as empty, giving zero adapters and a single spare combo.
        foreach (ZenvoNor.Model.NetworkProfile profile in networkProfiles ?? new ZenvoNor.Model.NetworkProfile[0]) {
            if ((profile.Type & ZenvoNor.NetworkType.NetworkAdapter) == ZenvoNor.NetworkType.NetworkAdapter) {
                // Entries are keyed by IndexId minus 1 so the loop below can read them as 0-based
                // positions. A repeated IndexId makes Hashtable.Add throw ArgumentException, and
                // the readback expects IndexIds to run 1 through n without gaps.
                nicNames.Add(profile.IndexId - 1, profile.Name + "(" + profile.Address + ")");
                nicStatus.Add(profile.IndexId - 1, profile.ActiveState);
                nicDevices.Add(profile.IndexId - 1, profile.ConnectedDevice);
            }
        }
        string[] names = new string[nicNames.Count];
        bool[] states = new bool[nicStatus.Count];
        for (int index = 0; index < nicNames.Count; index++) {
            names[index] = (string)nicNames[index];
            states[index] = (bool)nicStatus[index];
        }
        network.Add("nicnames", names);
        network.Add("nicstatus", states);
        // One extra slot: with two adapters the array holds three menus named
        // virtualnetworkliscombox1 to 3, the last with no selected device so a new adapter can be
        // given a network.
        WebConsole.Serialize.TALTANORMenu[] nics = new WebConsole.Serialize.TALTANORMenu[nicNames.Count + 1];
        for (int index = 0; index < nicNames.Count; index++) {
            nics[index] = CreateNicCombox(deviceVlans, index + 1, (string)nicDevices[index]);
        }
        nics[nics.Length - 1] = CreateNicCombox(deviceVlans, nics.Length, null);
        network.Add("nics", nics);
        serializerData.Add("network", network);
    }
    /// <summary>
    /// Builds one network combo: a not-set item with an empty action first, then one item per VLAN
    /// name, selecting the item equal to ConnectedDevice.
    /// </summary>
    private WebConsole.Serialize.TALTANORMenu CreateNicCombox(ZenvoNor.Model.DeviceVlanCollection deviceVlans, int nicIndex, string ConnectedDevice) {
        WebConsole.Serialize.TALTANORMenu menu = new WebConsole.Serialize.TALTANORMenu();
        menu.id = "virtualnetworkliscombox" + nicIndex.ToString();
        menu.name = "virtualnetworkliscombox" + nicIndex.ToString();
        WebConsole.Serialize.TALTANORMenuItem notSetting = new WebConsole.Serialize.TALTANORMenuItem();
        notSetting.action = "";
        notSetting.name = Resources.Messages.Text_Not_Setting;
        menu.Add(notSetting);
        bool found = false;
        if (deviceVlans != null && deviceVlans.Count > 0) {
            foreach (ZenvoNor.Model.DeviceVlan vlan in deviceVlans) {
                WebConsole.Serialize.TALTANORMenuItem item = new WebConsole.Serialize.TALTANORMenuItem();
                item.action = vlan.Name;
                item.name = vlan.Name;
                if (ConnectedDevice == vlan.Name) {
                    item.selected = true;
                    found = true;
                }
                menu.Add(item);
            }
        }
        // If the adapter's current device is not in the VLAN list it is appended and selected, so
        // the existing setting still shows. A null or empty device leaves no item selected.
        if (!found && !string.IsNullOrEmpty(ConnectedDevice)) {
            WebConsole.Serialize.TALTANORMenuItem current = new WebConsole.Serialize.TALTANORMenuItem();
            current.action = ConnectedDevice;
            current.selected = true;
            current.name = ConnectedDevice;
            menu.Add(current);
        }
        return menu;
    }
    /// <summary>
    /// Fills the system disk and extended disk keys. Only the first SystemDisk entry is shown; with
    /// none, hassysdisk is false and the other system disk keys carry the none symbol.
    /// </summary>
    private void InitVMDiskInfo(ZenvoNor.Model.StorageProfile[] storageProfiles, System.Guid vmsid) {
        ZenvoNor.Model.StorageProfile[] systemDisks = GetDiskInfoByType(storageProfiles, ZenvoNor.StorageType.SystemDisk);
        ZenvoNor.Model.Machine machine = GetVirtualMachineById(vmId);
        // The machine record is queried again by vmId because its subtype decides the
        // differencing-clone flag, which is passed on to the system disk type combo.
        bool isDiffClone = WebConsole.Web.Util.MachineUtility.IsDiffCloneVM(machine.MachineSubType);
        // machinetype is posted back by the form on submit and compared in SetMemoryProfile, and
        // it is also sent to ShowNewExtDisk.
        serializerData.Add("machinetype", WebConsole.Web.Util.MachineUtility.GetVirtualMachineType(machine.Type));
        serializerData.Add("isdiffclonevm", isDiffClone);
        if (systemDisks != null && systemDisks.Length > 0) {
            serializerData.Add("hassysdisk", true);
            serializerData.Add("sysdisktype", WebConsole.Web.Util.MachineUtility.InitSystemDiskTypeListComboBox("sysdisktypecombobox", systemDisks[0].DiskType, machine.Type, isDiffClone));
            serializerData.Add("issysdiskindependent", WebConsole.Web.Util.StorageUtility.IsIndependentDisk(systemDisks[0].DiskType));
            serializerData.Add("sysdiskindependenttype", WebConsole.Web.Util.StorageUtility.InitDiskIndependentTypeListComboBox("sysdiskindependenttypecombobox", systemDisks[0].DiskType));
            serializerData.Add("sysdisksize", systemDisks[0].Size);
            serializerData.Add("sysdiskdatastore", string.IsNullOrEmpty(systemDisks[0].Location) ? Resources.Messages.Symbol_None : systemDisks[0].Location);
            serializerData.Add("sysdiskfile", string.IsNullOrEmpty(systemDisks[0].Name) ? Resources.Messages.Symbol_None : systemDisks[0].Name);
        } else {
            serializerData.Add("hassysdisk", false);
            serializerData.Add("sysdisktype", Resources.Messages.Symbol_None);
            serializerData.Add("issysdiskindependent", Resources.Messages.Symbol_None);
            serializerData.Add("sysdisksize", Resources.Messages.Symbol_None);
            serializerData.Add("sysdiskdatastore", Resources.Messages.Symbol_None);
            serializerData.Add("sysdiskfile", Resources.Messages.Symbol_None);
        }
        // Extended disks are passed in profile order; SetExtendDisk later indexes the current
        // ExtendedDisk entries by the same position.
        ZenvoNor.Model.StorageProfile[] extendDisks = GetDiskInfoByType(storageProfiles, ZenvoNor.StorageType.ExtendedDisk);
        InitExtDiskInfo(extendDisks, vmsid, machine.Type);
    }
    /// <summary>
    /// Filters by exact type and keeps the original order. Null or empty input gives an empty
    /// array, never null.
    /// </summary>
    private ZenvoNor.Model.StorageProfile[] GetDiskInfoByType(ZenvoNor.Model.StorageProfile[] disks, ZenvoNor.StorageType type) {
        System.Collections.Generic.List<ZenvoNor.Model.StorageProfile> result = new System.Collections.Generic.List<ZenvoNor.Model.StorageProfile>();
        if (disks != null && disks.Length > 0) {
            foreach (ZenvoNor.Model.StorageProfile disk in disks) {
                if (disk.Type == type) {
                    result.Add(disk);
                }
            }
        }
        return result.ToArray();
    }
    /// <summary>
    /// Builds the datastore menu for disk row diskNum. Only partitions with the DataStore flag are
    /// listed.
    /// </summary>
    private WebConsole.Serialize.TALTANORMenu GetDataStoreSelcet(System.Guid vmsId, string location, int diskNum) {
        ZenvoNor.Model.DiskPartitionCollection dataStores = GetVMSDataStore(vmsId);
        WebConsole.Serialize.TALTANORMenu menu = new WebConsole.Serialize.TALTANORMenu();
        menu.id = "extdatastore-select" + diskNum;
        menu.name = menu.id;
        if (dataStores != null && dataStores.Count > 0) {
            foreach (ZenvoNor.Model.DiskPartition partition in dataStores) {
                if ((partition.Type & ZenvoNor.DiskType.DataStore) == ZenvoNor.DiskType.DataStore) {
                    WebConsole.Serialize.TALTANORMenuItem item = new WebConsole.Serialize.TALTANORMenuItem();
                    item.id = partition.Identifier.ToString("N");
                    item.name = partition.Name + (string.IsNullOrEmpty(partition.DefaultDirectory) ? "" : partition.DefaultDirectory);
                    // The action is the 32-character N-format GUID followed by the partition name.
                    // SetExtendDisk drops the first 32 characters with Substring(32), so a
                    // partition named ds1 comes back as ds1.
                    item.action = partition.Identifier.ToString("N") + partition.Name;
                    // Equals returns false for a null location, so then no item is preselected.
                    if (partition.Name.Equals(location)) {
                        item.selected = true;
                    }
                    menu.Add(item);
                }
            }
        }
        return menu;
    }
    /// <summary>
    /// The breadcrumb is built from the id parameter as posted, not from the parsed vmId.
    /// </summary>
    private WebConsole.Serialize.TALTANORMenu InitNodepath() {
        return WebConsole.Web.Util.TALTANORUtility.GetNodepath(Request["id"]);
    }
    /// <summary>
    /// Looks up the server machine that hosts vmId.
    /// </summary>
    private ZenvoNor.Model.MachineDetail GetVMSByVMId() {
        WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
        return vmManager.GetVMServerMachineByVMMachineId(vmId);
    }
    /// <summary>
    /// Reads the machine record itself, whose Type and MachineSubType drive the disk choices.
    /// </summary>
    private ZenvoNor.Model.Machine GetVirtualMachineById(System.Guid id) {
        WebConsole.Business.IMachineManager machineManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IMachineManager).Name) as WebConsole.Business.IMachineManager;
        return machineManager.QueryMachine(id);
    }
    /// <summary>
    /// Asks the manager on every call. EditVM, SetNetworkProfile and SetStorageProfiles each read
    /// the current profile, so one submit makes three reads.
    /// </summary>
    private ZenvoNor.Model.MachineProfile GetMachineProfile() {
        WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
        return vmManager.GetMachineProfile(ZenvoNor.ElementType.Machine, vmId, System.Guid.Empty);
    }
    /// <summary>
    /// Lists the disk partitions of the given machine; GetDataStoreSelcet keeps only datastores.
    /// </summary>
    private ZenvoNor.Model.DiskPartitionCollection GetVMSDataStore(System.Guid id) {
        WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
        return vmManager.EnumerateDataStoreByMachineId(id);
    }
    /// <summary>
    /// Builds the submitted profile. The computer system, CPU and memory parts come from form
    /// fields, networks and fixed disks come from the helpers, and optical drives are merged here
    /// from the posted drive keys and the drives in the current profile.
    /// </summary>
    private void EditVM(System.Guid machineId) {
        WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
        ZenvoNor.Model.MachineProfile newProfile = new ZenvoNor.Model.MachineProfile();
        ZenvoNor.Model.MachineProfile currentProfile = vmManager.GetMachineProfile(ZenvoNor.ElementType.Machine, machineId, System.Guid.Empty);
        newProfile.ComputerSystemProfile = new ZenvoNor.Model.ComputerSystemProfile();
        SetVMProfile(newProfile.ComputerSystemProfile);
        newProfile.CpuProfile = new ZenvoNor.Model.ResourceAllocationBase();
        SetCpuProfile(newProfile.CpuProfile);
        newProfile.MemoryProfile = new ZenvoNor.Model.ResourceAllocationBase();
        SetMemoryProfile(newProfile.MemoryProfile);
        SetNetworkProfile(newProfile);
        SetStorageProfiles(newProfile);
        System.Collections.Generic.List<ZenvoNor.Model.StorageProfile> storages = new System.Collections.Generic.List<ZenvoNor.Model.StorageProfile>();
        System.Collections.Generic.List<ZenvoNor.Model.StorageProfile> currentDrives = new System.Collections.Generic.List<ZenvoNor.Model.StorageProfile>();
        // SetStorageProfiles fills only system and extended disks; any optical entry is dropped
        // here because the drive list is rebuilt below.
        if (newProfile.StorageProfiles != null) {
            foreach (ZenvoNor.Model.StorageProfile storage in newProfile.StorageProfiles) {
                if (storage.Type != ZenvoNor.StorageType.OpticalDrive) {
                    storages.Add(storage);
                }
            }
        }
        if (currentProfile.StorageProfiles != null) {
            foreach (ZenvoNor.Model.StorageProfile storage in currentProfile.StorageProfiles) {
                if (storage.Type == ZenvoNor.StorageType.OpticalDrive) {
                    currentDrives.Add(storage);
                }
            }
        }
        System.Collections.Generic.List<ZenvoNor.Model.StorageProfile> drives = new System.Collections.Generic.List<ZenvoNor.Model.StorageProfile>();
        System.Collections.Generic.Dictionary<string, string> driverPaths = new System.Collections.Generic.Dictionary<string, string>();
        string[] driverIdList = null;
        // driverIds lists existing drives as key|encoded path, where key is the
        // bus-position-controller string from InitializePageInfo; the decoded path may be empty.
        // Each entry must contain '|', or Substring receives -1 and throws, and each key may
        // appear once because Dictionary.Add throws on a repeat.
        if (!string.IsNullOrEmpty(Request["driverIds"])) {
            driverIdList = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["driverIds"]);
        }
        if (driverIdList != null) {
            for (int index = 0; index < driverIdList.Length; index++) {
                int separator = driverIdList[index].IndexOf('|');
                driverPaths.Add(driverIdList[index].Substring(0, separator), System.Web.HttpUtility.UrlDecode(driverIdList[index].Substring(separator + 1)));
            }
        }
        string[] devicePaths = null;
        if (!string.IsNullOrEmpty(Request["devicePath"])) {
            devicePaths = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["devicePath"]);
        }
        // devicePath lists drive rows as encoded path|marker. Only rows whose second field is "-"
        // become new drives with an Add request; existing drives are handled through driverIds.
        // Each entry needs at least two fields.
        if (devicePaths != null) {
            for (int index = 0; index < devicePaths.Length; index++) {
                string[] fields = WebConsole.Web.Util.TALTANORUtility.StringSplit(devicePaths[index], '|');
                if (fields[1] == "-") {
                    ZenvoNor.Model.StorageProfile newDrive = new ZenvoNor.Model.StorageProfile();
                    newDrive.Request = ZenvoNor.ProfileRequest.Add;
                    newDrive.Type = ZenvoNor.StorageType.OpticalDrive;
                    newDrive.ResourceType = ZenvoNor.ResourceType.DvdDrive;
                    string path = System.Web.HttpUtility.UrlDecode(fields[0]);
                    newDrive.DevicePath = path;
                    newDrive.Name = path;
                    drives.Add(newDrive);
                }
            }
        }
        // Every current optical drive gets a request. A key present in driverPaths means Modify
        // with the posted path, and an empty posted path sets DevicePath and Name to null; a
        // missing key means Remove. For example, two current drives with only the first one posted
        // give one Modify and one Remove.
        foreach (ZenvoNor.Model.StorageProfile drive in currentDrives) {
            string key = drive.BusNumber.ToString() + drive.Position.ToString() + drive.ControllerType.ToString();
            if (driverPaths.ContainsKey(key)) {
                drive.Request = ZenvoNor.ProfileRequest.Modify;
                drive.Type = ZenvoNor.StorageType.OpticalDrive;
                drive.ResourceType = ZenvoNor.ResourceType.DvdDrive;
                if (driverPaths[key] == "") {
                    drive.DevicePath = null;
                    drive.Name = null;
                } else {
                    drive.DevicePath = driverPaths[key];
                    drive.Name = driverPaths[key];
                }
            } else {
                drive.Request = ZenvoNor.ProfileRequest.Remove;
                drive.Type = ZenvoNor.StorageType.OpticalDrive;
                drive.ResourceType = ZenvoNor.ResourceType.DvdDrive;
            }
            drives.Add(drive);
        }
        // The final storage order is system disk, extended disks, new drives, then existing
        // drives.
        storages.AddRange(drives);
        // The profile's collection is cleared and refilled rather than reassigned.
        newProfile.StorageProfiles.Clear(); foreach (var item in storages) newProfile.StorageProfiles.Add(item);
        // Without parameterArray the custom setting profile is set to null; with it, the
        // properties come from SetParameterSetting for vmId.
        if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["parameterArray"])) {
            if (newProfile.CustomSettingProfile == null) {
                ZenvoNor.Model.CustomSettingProfile customSetting = new ZenvoNor.Model.CustomSettingProfile();
                customSetting.Properties = WebConsole.Web.Util.MachineProfileUtility.SetParameterSetting(vmId).ToArray();
                newProfile.CustomSettingProfile = customSetting;
            } else {
                newProfile.CustomSettingProfile.Properties = WebConsole.Web.Util.MachineProfileUtility.SetParameterSetting(vmId).ToArray();
            }
        } else {
            newProfile.CustomSettingProfile = null;
        }
        // vmId is the target here while machineId was used for the read above; Page_Load passes
        // the same value, so both refer to one machine.
        System.Guid[] machineIds = new System.Guid[]{vmId};
        vmManager.ChangeMachineConfiguration(machineIds, newProfile);
    }
    /// <summary>
    /// Merges posted adapter changes into the current network profiles. networkconnectstatus,
    /// networkdeletedinfo and networkstatuschanged are comma lists indexed by adapter slot; all
    /// three must be posted and each needs at least GetMaxNICNumber entries.
    /// </summary>
    private void SetNetworkProfile(ZenvoNor.Model.MachineProfile machineProfile) {
        ZenvoNor.Model.MachineProfile currentProfile = GetMachineProfile();
        string connectStatus = Request["networkconnectstatus"];
        string deletedInfo = Request["networkdeletedinfo"];
        string statusChanged = Request["networkstatuschanged"];
        string[] connectStates = connectStatus.Split(new char[]{','});
        string[] deletedFlags = deletedInfo.Split(new char[]{','});
        string[] changedFlags = statusChanged.Split(new char[]{','});
        System.Collections.Generic.List<ZenvoNor.Model.NetworkProfile> profiles;
        if (currentProfile.NetworkProfiles != null) {
            profiles = new System.Collections.Generic.List<ZenvoNor.Model.NetworkProfile>(currentProfile.NetworkProfiles);
        } else {
            profiles = new System.Collections.Generic.List<ZenvoNor.Model.NetworkProfile>();
        }
        string[] networkNames = GetVirtualNetworkName();
        System.Collections.Generic.List<ZenvoNor.Model.NetworkProfile> addedProfiles = new System.Collections.Generic.List<ZenvoNor.Model.NetworkProfile>();
        // Slot index maps to IndexId index + 1.
        for (int index = 0; index < networkNames.Length; index++) {
            bool matched = false;
            // Existing adapters are searched only for slots below the number of current profiles;
            // later slots go straight to the add path.
            if (profiles.Count > 0 && index < profiles.Count) {
                for (int j = 0; j < profiles.Count; j++) {
                    if ((profiles[j].Type & ZenvoNor.NetworkType.NetworkAdapter) == ZenvoNor.NetworkType.NetworkAdapter && profiles[j].IndexId == index + 1) {
                        // A delete flag overrides every other posted change for that adapter.
                        if (deletedFlags[index] == "true") {
                            profiles[j].Request = ZenvoNor.ProfileRequest.Remove;
                        } else {
                            // A changed connection state sets ActiveState and sets the request to
                            // enum value 4 when the state is "false" and to 9 otherwise. An empty
                            // network name afterwards overrides both with Modify and an inactive
                            // state.
                            if (changedFlags[index] == "true") {
                                profiles[j].ActiveState = connectStates[index] != "false";
                                profiles[j].Request = (ZenvoNor.ProfileRequest)(connectStates[index] == "false" ? 4 : 9);
                            }
                            if (string.IsNullOrEmpty(networkNames[index])) {
                                profiles[j].ConnectedDevice = string.Empty;
                                profiles[j].IndexId = index + 1;
                                profiles[j].ActiveState = false;
                                profiles[j].Request = ZenvoNor.ProfileRequest.Modify;
                            } else if (networkNames[index] != profiles[j].ConnectedDevice) {
                                profiles[j].ConnectedDevice = networkNames[index];
                                profiles[j].Request = ZenvoNor.ProfileRequest.Modify;
                            }
                        }
                        matched = true;
                        break;
                    }
                }
            }
            // Unmatched slots become new adapters only when a connection state was posted for them
            // and they are not flagged deleted. An empty name still adds an adapter, just with no
            // device and inactive.
            if (!matched && !string.IsNullOrEmpty(connectStates[index]) && deletedFlags[index] != "true") {
                ZenvoNor.Model.NetworkProfile added = new ZenvoNor.Model.NetworkProfile();
                if (!string.IsNullOrEmpty(networkNames[index])) {
                    added.Type = ZenvoNor.NetworkType.NetworkAdapter;
                    added.ConnectedDevice = networkNames[index];
                    added.IndexId = index + 1;
                    added.ActiveState = connectStates[index] != "false";
                    added.Request = ZenvoNor.ProfileRequest.Add;
                } else {
                    added.Type = ZenvoNor.NetworkType.NetworkAdapter;
                    added.ConnectedDevice = string.Empty;
                    added.IndexId = index + 1;
                    added.ActiveState = false;
                    added.Request = ZenvoNor.ProfileRequest.Add;
                }
                addedProfiles.Add(added);
            }
        }
        if (addedProfiles != null && addedProfiles.Count > 0) {
            profiles.AddRange(addedProfiles);
        }
        // The collection is cleared and refilled with the edited current adapters followed by the
        // new ones.
        machineProfile.NetworkProfiles.Clear(); foreach (var item in profiles) machineProfile.NetworkProfiles.Add(item);
    }
    /// <summary>
    /// Reads one network name per possible adapter slot, preferring the combo value over the plain
    /// virtualnetworkname field. Slots with neither stay null, which SetNetworkProfile treats as no
    /// device.
    /// </summary>
    private string[] GetVirtualNetworkName() {
        string[] names = new string[WebConsole.Web.Util.HostProfileUtility.GetMaxNICNumber()];
        for (int index = 0; index < names.Length; index++) {
            string value = Request["virtualnetworkliscombox" + (index + 1).ToString()];
            if (!string.IsNullOrEmpty(value)) {
                names[index] = value;
            } else {
                value = Request["virtualnetworkname" + (index + 1).ToString()];
                if (!string.IsNullOrEmpty(value)) {
                    names[index] = value;
                }
            }
        }
        return names;
    }
    /// <summary>
    /// Builds the storage list from the current profile: the first system disk, if any, edited by
    /// SetSystemDisk, followed by the extended disks from SetExtendDisk. Both branches replace
    /// machineProfile's list and differ only in whether a system disk leads it.
    /// </summary>
    private void SetStorageProfiles(ZenvoNor.Model.MachineProfile machineProfile) {
        ZenvoNor.Model.MachineProfile currentProfile = GetMachineProfile();
        ZenvoNor.Model.StorageProfile[] systemDisks = GetDiskInfoByType(currentProfile.StorageProfiles?.ToArray(), ZenvoNor.StorageType.SystemDisk);
        ZenvoNor.Model.StorageProfile[] extendDisks = GetDiskInfoByType(currentProfile.StorageProfiles?.ToArray(), ZenvoNor.StorageType.ExtendedDisk);
        System.Collections.Generic.List<ZenvoNor.Model.StorageProfile> storages = new System.Collections.Generic.List<ZenvoNor.Model.StorageProfile>();
        if (systemDisks != null && systemDisks.Length > 0) {
            storages.Add(SetSystemDisk(systemDisks[0]));
            storages.AddRange(SetExtendDisk(extendDisks));
            machineProfile.StorageProfiles.Clear(); foreach (var item in storages) machineProfile.StorageProfiles.Add(item);
            return;
        }
        storages.AddRange(SetExtendDisk(extendDisks));
        machineProfile.StorageProfiles.Clear(); foreach (var item in storages) machineProfile.StorageProfiles.Add(item);
    }
    /// <summary>
    /// Edits the current system disk object in place and marks it Modify.
    /// </summary>
    private ZenvoNor.Model.StorageProfile SetSystemDisk(ZenvoNor.Model.StorageProfile systemDisk) {
        if (!string.IsNullOrEmpty(Request["sysdisktypecombobox"])) {
            // Thin and Thick bits are cleared only when a new type is posted, so other DiskType
            // flags survive the replacement.
            systemDisk.DiskType &= ~ZenvoNor.DiskType.Thin;
            systemDisk.DiskType &= ~ZenvoNor.DiskType.Thick;
            systemDisk.DiskType |= (ZenvoNor.DiskType)WebConsole.Web.Util.TALTANORUtility.ConvertStringToEnum(typeof(ZenvoNor.DiskType), Request["sysdisktypecombobox"]);
        }
        // Independent bits are always cleared and set again only when the checkbox is posted, so
        // an unchecked box makes the disk non-independent.
        systemDisk.DiskType &= ~ZenvoNor.DiskType.Independent_RO;
        systemDisk.DiskType &= ~ZenvoNor.DiskType.Independent_RW;
        if (!string.IsNullOrEmpty(Request["checkbox-issystemdiskindependent"])) {
            systemDisk.DiskType |= (ZenvoNor.DiskType)WebConsole.Web.Util.TALTANORUtility.ConvertStringToEnum(typeof(ZenvoNor.DiskType), Request["sysdiskindependenttypecombobox"]);
        }
        if (!string.IsNullOrEmpty(Request["systemdisksize"])) {
            // int.Parse throws on a non-numeric size; an empty field keeps the current size.
            systemDisk.Size = int.Parse(Request["systemdisksize"]);
        }
        systemDisk.Request = ZenvoNor.ProfileRequest.Modify;
        return systemDisk;
    }
    /// <summary>
    /// Builds one StorageProfile per tabIndexs entry, using the extdiskaction entry at the same
    /// position. When an entry's first '_' part contains '-', the text after it is the disk number
    /// that suffixes each field name read below; for example x-3 reads extdisktypecombobox3.
    /// </summary>
    private ZenvoNor.Model.StorageProfile[] SetExtendDisk(ZenvoNor.Model.StorageProfile[] extendDisk) {
        System.Collections.Generic.List<ZenvoNor.Model.StorageProfile> result = new System.Collections.Generic.List<ZenvoNor.Model.StorageProfile>();
        if (!string.IsNullOrEmpty(Request["tabIndexs"])) {
            string[] tabIndexes = System.Web.HttpContext.Current.Request["tabIndexs"].Split(new char[]{','});
            string[] actions = WebConsole.Web.Util.TALTANORUtility.StringSplit(Request["extdiskaction"]);
            for (int index = 0; index < tabIndexes.Length; index++) {
                ZenvoNor.Model.StorageProfile disk = new ZenvoNor.Model.StorageProfile();
                string[] tabParts = tabIndexes[index].Split(new char[]{'_'});
                if (tabParts.Length > 0 && tabParts[0].Contains("-")) {
                    string[] idParts = tabParts[0].Split(new char[]{'-'});
                    int diskNum = WebConsole.Web.Util.TALTANORUtility.ParseStringToInt(idParts[1]);
                    disk.Type = ZenvoNor.StorageType.ExtendedDisk;
                    // disconnect, delete and modify take the current extended disk at the same
                    // position, so existing disks must come first in tabIndexs and in the order of
                    // the current profile's extended disks. add builds a new profile.
                    switch (actions[index]) {
                    case "disconnect":
                        disk = extendDisk[index];
                        disk.Request = ZenvoNor.ProfileRequest.Disconnect;
                        break;
                    case "delete":
                        disk = extendDisk[index];
                        disk.Request = ZenvoNor.ProfileRequest.Remove;
                        break;
                    case "add":
                        // When the disk selector equals extendreferenced plus the disk number, an
                        // existing disk file is connected instead of a new disk being created.
                        if ("extendreferenced" + diskNum == System.Web.HttpContext.Current.Request["extend_diskselete" + diskNum]) {
                            string diskPath = System.Web.HttpContext.Current.Request["diskpath" + diskNum];
                            string[] pathLevels = null;
                            string folder = string.Empty;
                            bool fileNameOnly = false;
                            if (!string.IsNullOrEmpty(diskPath)) {
                                // diskpath holds '|'-separated keys into the filepathlevels
                                // Hashtable in Session. The mapped parts are joined into the
                                // folder prefix, and empty keys are skipped.
                                pathLevels = diskPath.Split(new char[]{'|'});
                            } else {
                                fileNameOnly = true;
                            }
                            if (pathLevels != null) {
                                for (int level = 0; level < pathLevels.Length; level++) {
                                    if (!string.IsNullOrEmpty(pathLevels[level])) {
                                        folder = folder + ((System.Collections.Hashtable)System.Web.HttpContext.Current.Session["filepathlevels"])[pathLevels[level]];
                                    }
                                }
                            }
                            string selectedDisk = Request["selecteddiskvalue" + diskNum];
                            if (fileNameOnly) {
                                disk.Name = selectedDisk;
                            } else {
                                disk.Name = folder + selectedDisk;
                            }
                            string dataStore = Request["extdatastore-select" + diskNum];
                            // The posted value is a datastore menu action, a 32-character GUID
                            // followed by the name, so Substring(32) leaves the datastore name.
                            disk.Location = dataStore.Substring(32);
                            if (!string.IsNullOrEmpty(Request["extenddiskbusnumbercombobox" + diskNum])) {
                                string busNumber = Request["extenddiskbusnumbercombobox" + diskNum];
                                // The bus combo value is the controller type name followed by a
                                // single-digit bus number. The last character becomes BusNumber,
                                // and the rest is parsed as ControllerType ignoring case. Position
                                // is read only when a bus was posted.
                                disk.BusNumber = int.Parse(busNumber.Substring(busNumber.Length - 1));
                                disk.ControllerType = (ZenvoNor.ControllerType)System.Enum.Parse(typeof(ZenvoNor.ControllerType), busNumber.Substring(0, busNumber.Length - 1), true);
                                if (!string.IsNullOrEmpty(Request["extenddiskpositioncombobox" + diskNum])) {
                                    disk.Position = int.Parse(Request["extenddiskpositioncombobox" + diskNum]);
                                }
                            }
                            disk.Request = ZenvoNor.ProfileRequest.Connect;
                        } else {
                            ZenvoNor.DiskType diskType = ZenvoNor.DiskType.None;
                            if (!string.IsNullOrEmpty(Request["extdisktypecombobox" + diskNum])) {
                                diskType |= (ZenvoNor.DiskType)WebConsole.Web.Util.TALTANORUtility.ConvertStringToEnum(typeof(ZenvoNor.DiskType), Request["extdisktypecombobox" + diskNum]);
                            }
                            if (!string.IsNullOrEmpty(Request["checkbox-isextenddiskindependent" + diskNum])) {
                                diskType |= (ZenvoNor.DiskType)WebConsole.Web.Util.TALTANORUtility.ConvertStringToEnum(typeof(ZenvoNor.DiskType), Request["extdiskindependenttypecombobox" + diskNum]);
                            }
                            disk.DiskType = diskType;
                            // Raw mappings get the Raw flag added to the chosen Raw_Physical or
                            // Raw_Virtual flag. Their identity comes from the LUN combo value, the
                            // UniqueId|encoded device name|partition GUID|encoded name string
                            // built by GetAllLunInfo. Raw disks get no size or datastore.
                            if ((disk.DiskType & ZenvoNor.DiskType.Raw_Physical) == ZenvoNor.DiskType.Raw_Physical || (disk.DiskType & ZenvoNor.DiskType.Raw_Virtual) == ZenvoNor.DiskType.Raw_Virtual) {
                                disk.DiskType |= ZenvoNor.DiskType.Raw;
                                if (!string.IsNullOrEmpty(Request["extdisktargetluncombobox" + diskNum])) {
                                    string[] lunFields = Request["extdisktargetluncombobox" + diskNum].Split(new char[]{'|'});
                                    disk.UniqueId = lunFields[0];
                                    disk.DeviceName = System.Web.HttpUtility.UrlDecode(lunFields[1]);
                                    disk.DiskPartitionId = new System.Guid(lunFields[2]);
                                    disk.Name = System.Web.HttpUtility.UrlDecode(lunFields[3]);
                                }
                            } else {
                                if (!string.IsNullOrEmpty(Request["extenddisksize" + diskNum])) {
                                    disk.Size = int.Parse(Request["extenddisksize" + diskNum]);
                                }
                                string dataStore = Request["extdatastore-select" + diskNum];
                                disk.Location = dataStore.Substring(32);
                            }
                            // Like the referenced-disk path, the new disk is placed on the posted
                            // bus and position when they are given.
                            if (!string.IsNullOrEmpty(Request["extenddiskbusnumbercombobox" + diskNum])) {
                                string busNumber = Request["extenddiskbusnumbercombobox" + diskNum];
                                disk.BusNumber = int.Parse(busNumber.Substring(busNumber.Length - 1));
                                disk.ControllerType = (ZenvoNor.ControllerType)System.Enum.Parse(typeof(ZenvoNor.ControllerType), busNumber.Substring(0, busNumber.Length - 1), true);
                                if (!string.IsNullOrEmpty(Request["extenddiskpositioncombobox" + diskNum])) {
                                    disk.Position = int.Parse(Request["extenddiskpositioncombobox" + diskNum]);
                                }
                            }
                            disk.Request = ZenvoNor.ProfileRequest.Add;
                        }
                        break;
                    case "modify":
                        // Modify edits the existing object in place with the same flag-clearing
                        // rules as SetSystemDisk, but converts the type string with
                        // StringToExtendDiskType.
                        disk = extendDisk[index];
                        if (!string.IsNullOrEmpty(Request["extdisktypecombobox" + diskNum])) {
                            disk.DiskType &= ~ZenvoNor.DiskType.Thin;
                            disk.DiskType &= ~ZenvoNor.DiskType.Thick;
                            disk.DiskType |= WebConsole.Web.Util.MachineProfileUtility.StringToExtendDiskType(Request["extdisktypecombobox" + diskNum]);
                        }
                        disk.DiskType &= ~ZenvoNor.DiskType.Independent_RO;
                        disk.DiskType &= ~ZenvoNor.DiskType.Independent_RW;
                        if (!string.IsNullOrEmpty(Request["checkbox-isextenddiskindependent" + diskNum])) {
                            disk.DiskType |= (ZenvoNor.DiskType)WebConsole.Web.Util.TALTANORUtility.ConvertStringToEnum(typeof(ZenvoNor.DiskType), Request["extdiskindependenttypecombobox" + diskNum]);
                        }
                        if (!string.IsNullOrEmpty(Request["extenddisksize" + diskNum])) {
                            disk.Size = int.Parse(Request["extenddisksize" + diskNum]);
                        }
                        disk.Request = ZenvoNor.ProfileRequest.Modify;
                        break;
                    }
                }
                // One result per entry, so the output length equals the number of tabIndexs
                // entries.
                result.Add(disk);
            }
        }
        return result.ToArray();
    }
    /// <summary>
    /// Name and cost are overwritten from the form; cost must parse as int.
    /// </summary>
    private void SetVMProfile(ZenvoNor.Model.ComputerSystemProfile vmProfile) {
        vmProfile.Name = Request["vmname"];
        vmProfile.Cost = int.Parse(Request["costvalue"]);
        vmProfile.Request = ZenvoNor.ProfileRequest.Modify;
    }
    /// <summary>
    /// Count, limit and reservation must all parse as integers. For shares, a manual value takes
    /// precedence over the preset value; with neither posted, Weight keeps its default.
    /// </summary>
    private void SetCpuProfile(ZenvoNor.Model.ResourceAllocationBase cpuProfile) {
        cpuProfile.VirtualQuantity = int.Parse(Request["cpunumber"]);
        cpuProfile.Limit = int.Parse(Request["cpulimit"]);
        cpuProfile.Reservation = int.Parse(Request["cpureservation"]);
        if (!string.IsNullOrEmpty(Request["cpusharevaluemanually"])) {
            cpuProfile.Weight = int.Parse(Request["cpusharevaluemanually"]);
        } else if (!string.IsNullOrEmpty(Request["cpusharevaluecheck"])) {
            cpuProfile.Weight = int.Parse(Request["cpusharevaluecheck"]);
        }
        cpuProfile.Request = ZenvoNor.ProfileRequest.Modify;
    }
    /// <summary>
    /// Shares, reservation and limit are applied only when the posted machinetype equals the string
    /// GetVirtualMachineType gives for VMware or HyperV, the same string InitVMDiskInfo sent; for
    /// other types only the size is set. Unlike CPU, the preset share value is preferred here, and
    /// the manual value is then required.
    /// </summary>
    private void SetMemoryProfile(ZenvoNor.Model.ResourceAllocationBase memoryProfile) {
        memoryProfile.VirtualQuantity = int.Parse(Request["memorysize"]);
        string machineType = Request["machinetype"];
        if (!string.IsNullOrEmpty(machineType)) {
            if (machineType.Equals(WebConsole.Web.Util.MachineUtility.GetVirtualMachineType(ZenvoNor.MachineType.VMware)) || machineType.Equals(WebConsole.Web.Util.MachineUtility.GetVirtualMachineType(ZenvoNor.MachineType.HyperV))) {
                string shareValue = Request["memorysharevaluecheck"];
                if (!string.IsNullOrEmpty(shareValue)) {
                    memoryProfile.Weight = int.Parse(shareValue);
                } else {
                    memoryProfile.Weight = int.Parse(Request["memorysharevaluemanually"]);
                }
                memoryProfile.Reservation = int.Parse(Request["memoryreservation"]);
                memoryProfile.Limit = int.Parse(Request["memorylimit"]);
            }
        }
        memoryProfile.Request = ZenvoNor.ProfileRequest.Modify;
    }
    /// <summary>
    /// With at least one extended disk, adds a per-disk info list and the disk identifiers, both in
    /// profile order; otherwise only hasextdisk false is sent.
    /// </summary>
    private void InitExtDiskInfo(ZenvoNor.Model.StorageProfile[] extDiskArry, System.Guid vmsid, ZenvoNor.MachineType machineType) {
        if (extDiskArry != null && extDiskArry.Length > 0) {
            System.Collections.Generic.List<WebConsole.Web.Util.ExtendDiskInfomation> diskInfos = new System.Collections.Generic.List<WebConsole.Web.Util.ExtendDiskInfomation>();
            System.Collections.Generic.List<System.Guid> tabIds = new System.Collections.Generic.List<System.Guid>();
            WebConsole.Business.IGroupManager groupManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
            // LUN settings and device slots are fetched once and shared by every disk's info.
            // Slots are enumerated for vmId, while LUNs are for the server.
            ZenvoNor.Model.LunSetting[] lunSettings = groupManager.EnumerateLunSetting(vmsid);
            WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
            ZenvoNor.DeviceSlotInformation[] deviceSlots = vmManager.EnumerateDeviceSlots(vmId);
            for (int index = 0; index < extDiskArry.Length; index++) {
                WebConsole.Web.Util.ExtendDiskInfomation info = WebConsole.Web.Util.MachineUtility.InitExtendDiskInfo(extDiskArry, index, deviceSlots, lunSettings, machineType);
                diskInfos.Add(info);
                tabIds.Add(extDiskArry[index].Identifier);
            }
            serializerData.Add("extenddisklistinfo", diskInfos);
            serializerData.Add("hasextdisk", true);
            serializerData.Add("tabid", tabIds);
            return;
        }
        serializerData.Add("hasextdisk", false);
    }
    /// <summary>
    /// Returns the controls for one new extended disk row. tabNum suffixes each control name, and
    /// SetExtendDisk reads the same names back using the disk number taken from tabIndexs.
    /// </summary>
    private void ShowNewExtDisk() {
        int tabNum = int.Parse(Request["tabNum"]);
        System.Guid vmServerId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["vmsId"]);
        // A fresh GUID tags the new row.
        string tagFlag = System.Guid.NewGuid().ToString();
        WebConsole.Business.IVMManager vmManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
        // Slots here are enumerated for the posted server id. The bus and position combos list the
        // pairs reported as enabled, with nothing preselected.
        ZenvoNor.DeviceSlotInformation[] deviceSlots = vmManager.EnumerateDeviceSlots(vmServerId);
        System.Collections.Generic.List<WebConsole.Web.Util.ExtendDiskInfomation> diskInfos = new System.Collections.Generic.List<WebConsole.Web.Util.ExtendDiskInfomation>();
        WebConsole.Web.Util.ExtendDiskInfomation info = new WebConsole.Web.Util.ExtendDiskInfomation();
        ZenvoNor.MachineType machineType = (ZenvoNor.MachineType)WebConsole.Web.Util.TALTANORUtility.ConvertStringToEnum(typeof(ZenvoNor.MachineType), Request["machinetype"]);
        info.ExtendDiskTagFlag = tagFlag;
        info.IsExtendDiskIndependent = WebConsole.Web.Util.MachineProfileUtility.IsDiskIndependent(ZenvoNor.DiskType.None);
        info.ExtendDiskSize = string.Empty;
        info.ExtendDiskType = WebConsole.Web.Util.MachineUtility.InitNewExtendDiskTypeListComboBox("extdisktypecombobox" + tabNum, machineType);
        info.ExtendDiskModelType = WebConsole.Web.Util.StorageUtility.InitDiskIndependentTypeListComboBox("extdiskindependenttypecombobox" + tabNum, ZenvoNor.DiskType.None);
        // In this action serializerData holds no sysdiskdatastore key, so the lookup returns null
        // and no datastore is preselected.
        info.ExtendDiskDatastore = GetDataStoreSelcet(vmServerId, serializerData["sysdiskdatastore"] as string, tabNum);
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> busPositions = WebConsole.Web.Util.MachineProfileUtility.GetEnableBusNumberAndPositionDictionary(deviceSlots, null, null);
        info.ExtendDiskBusNumber = WebConsole.Web.Util.MachineProfileUtility.GetExsitedBusNumberCombobox("extenddiskbusnumbercombobox" + tabNum, string.Empty, busPositions);
        info.ExtendDiskPosition = WebConsole.Web.Util.MachineProfileUtility.GetExsitedPositionCombobox("extenddiskpositioncombobox" + tabNum, string.Empty, string.Empty, busPositions);
        diskInfos.Add(info);
        // Echoes the posted machine type string, which was converted above to choose the disk
        // types offered.
        serializerData.Add("machinetype", Request["machinetype"]);
        serializerData.Add("extenddisklistinfo", diskInfos);
        serializerData.Add("tabNum", tabNum);
    }
    /// <summary>
    /// Lists the server's LUNs whose status is Clean as menu items; the posted index is echoed
    /// unchanged.
    /// </summary>
    private void GetAllLunInfo() {
        string index = Request["index"];
        System.Guid vmServerId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["vmsId"]);
        WebConsole.Business.IGroupManager groupManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as WebConsole.Business.IGroupManager;
        ZenvoNor.Model.LunSetting[] lunSettings = groupManager.EnumerateLunSetting(vmServerId);
        System.Collections.Generic.List<WebConsole.Serialize.TALTANORMenuItem> items = new System.Collections.Generic.List<WebConsole.Serialize.TALTANORMenuItem>();
        foreach (ZenvoNor.Model.LunSetting lun in lunSettings) {
            if (lun.LunStatus == ZenvoNor.LunStatus.Clean) {
                WebConsole.Serialize.TALTANORMenuItem item = new WebConsole.Serialize.TALTANORMenuItem();
                // Size is converted from MB to GB and combined with the LUN name through a
                // two-placeholder message format.
                item.name = string.Format((string)GetGlobalResourceObject("Messages", "ErrorMachineStatus_OneParameter"), lun.Name, WebConsole.Web.Util.TALTANORUtility.ChangeUnitMBToGB((long)lun.Size) + (string)GetGlobalResourceObject("Messages", "Text_Unit_GB"));
                // The action joins UniqueId, URL-encoded device name, partition GUID and
                // URL-encoded name with '|'. Encoding keeps any '|' in the names from breaking the
                // four-field split in SetExtendDisk.
                item.action = lun.UniqueId + "|" + System.Web.HttpUtility.UrlEncode(lun.DeviceName) + "|" + lun.DiskPartitionId.ToString() + "|" + System.Web.HttpUtility.UrlEncode(lun.Name);
                items.Add(item);
            }
        }
        serializerData.Add("index", index);
        serializerData.Add("lunsetting", items);
    }
    /// <summary>
    /// Returns the bus and position data for the machine's extended disks under the extendDisk key.
    /// </summary>
    private void GetPositionInfo(System.Guid vmId) {
        serializerData.Add("extendDisk", WebConsole.Web.Util.MachineUtility.GetExtendDiskBusNumberAndPosition(vmId));
    }
    /// <summary>
    /// Set from the id parameter at the start of Page_Load.
    /// </summary>
    private System.Guid vmId = System.Guid.Empty;
    /// <summary>
    /// Holds every key of the response. ASP.NET creates a page instance for each request, so the
    /// table starts empty.
    /// </summary>
    private System.Collections.Hashtable serializerData = new System.Collections.Hashtable();
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Virtual_Action_VMEditAction).Name);
}
