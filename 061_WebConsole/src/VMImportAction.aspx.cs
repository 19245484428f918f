/*
 * Runs the server side of a wizard that imports a virtual machine from uploaded files, answering
 * each request with one JSON object built from the Hashtable serializerData. The request's
 * "action" picks the step. "show" resets the session profile. "nextstep" reads the chosen format's
 * files into a MachineProfile and describes its CPU, memory, NICs, disks and drives for the form.
 * "vmimport" writes the posted form values back into that profile and starts the import. Three
 * session-backed properties carry the profile, the format and the file contents between these
 * requests, so "vmimport" relies on an earlier "nextstep" in the same session. The other actions
 * return menu data for disk tabs, LUNs and bus positions.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.HtmlControls;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using WebConsole.Business;
using System.Collections;
using ZenvoNor.Model;
using ZenvoNor;
using Resources;
using System.Collections.Generic;
using log4net;
using ASP;

public partial class Virtual_Action_VMImportAction: TALTANORPage, IRequiresSessionState
{
    private static ILog logger = LogManager.GetLogger(typeof(Virtual_Action_VMImportAction).Name);
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    protected global_asax ApplicationInstance
    {
        get
        {
            return (global_asax)this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// Collects every value for the response. It is filled by whichever helpers the action calls
    /// and serialized once at the end of Page_Load, so each key can be added only once per request,
    /// because Hashtable.Add throws on a duplicate.
    /// </summary>
    private Hashtable serializerData = new Hashtable();
    /// <summary>
    /// The keys are prefixed with the class name so these entries stay apart from other pages'
    /// values in the same user session.
    /// </summary>
    private static readonly string VmInfoSessionKey = typeof(Virtual_Action_VMImportAction).Name + ".vmInfo";
    private static readonly string CurrentFormatSessionKey = typeof(Virtual_Action_VMImportAction).Name + ".currentFormat";
    private static readonly string FileContentsSessionKey = typeof(Virtual_Action_VMImportAction).Name + ".fileContents";

    /// <summary>
    /// Static in form only: each accessor reads the session of the current request, so the value
    /// belongs to one user's wizard and survives between its requests.
    /// </summary>
    private static MachineProfile vmInfo
    {
        get { return HttpContext.Current.Session[VmInfoSessionKey] as MachineProfile; }
        set { HttpContext.Current.Session[VmInfoSessionKey] = value; }
    }

    private static VirtualMachineFormat currentFormat
    {
        get { return HttpContext.Current.Session[CurrentFormatSessionKey] as VirtualMachineFormat; }
        set { HttpContext.Current.Session[CurrentFormatSessionKey] = value; }
    }

    private static FileContents[] fileContents
    {
        get { return HttpContext.Current.Session[FileContentsSessionKey] as FileContents[]; }
        set { HttpContext.Current.Session[FileContentsSessionKey] = value; }
    }

    /// <summary>
    /// Control flows through one switch on "action", and the JSON is written after it for every
    /// action. An unknown or missing action returns an empty object.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        string action = Request["action"];
        switch (action)
        {
            case "show":
                {
                    // A fresh empty profile replaces any left from an earlier import, so a later
                    // "nextstep" on a format that is not configurable works from this empty
                    // profile.
                    vmInfo = new MachineProfile();
                    string VMImportTitle = (string)GetLocalResourceObject("Text_VMImport");
                    serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], VMImportTitle, "javascript:return void(0);"));
                    serializerData.Add("importfiletype", MachineUtility.GetVMTypeListCombox(id, "importfile"));
                    break;
                }
            case "nextstep":
                {
                    //Get format
                    IProfileManager pfManager = (IProfileManager)TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name);
                    // The format and its files are stored in the session here because ImportVM
                    // needs both again in the later "vmimport" request.
                    currentFormat = MachineUtility.GetVMFormatByType(Request["importfile"]);
                    bool isOtherType = false;
                    fileContents = MachineUtility.GetFileContentsByType(currentFormat);
                    // Only configurable formats are parsed into a profile. For other formats the
                    // profile from "show" is kept, and the client is told through "isothertype".
                    if (currentFormat.IsConfigurable)
                    {
                        try
                        {
                            vmInfo = pfManager.ConvertToMachineProfileFromFile(fileContents, currentFormat.Type);
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex.Message, ex);
                            // "break" here leaves the whole switch, so on a parse failure the
                            // response carries only "wizzardback" and none of the form data below.
                            serializerData.Add("wizzardback", true);
                            break;
                        }
                        isOtherType = false;
                    }
                    else
                    {
                        isOtherType = true;
                    }

                    // Runs only after a profile is in the session, because it reads the profile's
                    // storage and network parts to fill the form.
                    InitMachineProfileInfo(vmInfo);
                    serializerData.Add("isothertype", isOtherType);
                    // With no custom settings, the parameter table is still built and sent, but
                    // from null instead of a property array.
                    if (null != vmInfo.CustomSettingProfile)
                    {
                        serializerData.Add("paratertablelist", MachineProfileUtility.InitParameterListTable(vmInfo.CustomSettingProfile.Properties?.ToArray()));
                    }
                    else
                    {
                        serializerData.Add("paratertablelist", MachineProfileUtility.InitParameterListTable(null));
                    }
                }
                break;
            case "vmimport":
                {
                    // Cost is applied first, then the general settings, then disks, so ImportVM
                    // sends a profile that holds all posted changes. ImportVM then replaces the
                    // custom settings itself.
                    UpdateCostSettingForVMImport(vmInfo);
                    MachineProfileUtility.UpdateMachineProfileSettingForVMImport(vmInfo);
                    UpdateDiskSettingForVMImport(vmInfo);
                    ImportVM();
                    break;
                }
            case "getaddingdiskinfo":
                {
                    ShowNewExtDisk();
                    break;
                }
            case "getallluninfo":
                { 
                    GetAllLunInfo();
                    break;
                }
            case "getpositionInfo":
                {
                    serializerData.Add("extendDisk", MachineUtility.GetExtendDiskBusNumberAndPosition(id));
                    break;
                }
        }

        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Looks up the target server from the "id" parameter, sends its name and capacity, then fills
    /// base, network and disk data from the profile. Optical drives get their own lists.
    /// </summary>
    private void InitMachineProfileInfo(MachineProfile vmProfile)
    {
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        IMachineManager machineManager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        MachineDetail vmServerDetail = machineManager.GetMachineDetailByMachineId(id);
        InitVMSInfo(vmServerDetail);

        List<string> deviceNameList = new List<string>();

        List<TALTANORMenu> devicepathSSCmenu = new List<TALTANORMenu>();
        int index = 0;
        List<string> driverIdList = new List<string>();
        if (null != vmProfile)
        {
            // The server type goes to InitVMBaseInfo, where it decides whether a memory share
            // value is sent.
            InitVMBaseInfo(vmProfile, vmServerDetail.Machine.Type);
            InitNetworkInfo(vmProfile.NetworkProfiles?.ToArray(), vmServerDetail);
            InitDiskInfo(vmProfile.StorageProfiles?.ToArray(), vmServerDetail);
            if (null != vmProfile.StorageProfiles)
            {
                // Only optical drives are listed here. They are numbered from 1 in list order, so
                // the first drive gets device path menu 1, and each of the three lists gets one
                // entry per drive in the same order.
                for (int i = 0; i < vmProfile.StorageProfiles.Count; i++)
                {
                    if (vmProfile.StorageProfiles[i].Type == StorageType.OpticalDrive)
                    {
                        index++;
                        devicepathSSCmenu.Add(MachineProfileUtility.CreateDevicePath(index, vmProfile.StorageProfiles[i].DevicePath, Guid.Empty,Guid.Empty,Guid.Empty, vmServerDetail.Machine.Identifier));
                        deviceNameList.Add(vmProfile.StorageProfiles[i].DeviceName);
                        // The drive id joins bus number, position and controller type with no
                        // separator. For example, bus 0, position 1 and ControllerType.Unknown
                        // give "01Unknown".
                        driverIdList.Add(vmProfile.StorageProfiles[i].BusNumber.ToString() + vmProfile.StorageProfiles[i].Position.ToString() + vmProfile.StorageProfiles[i].ControllerType.ToString());
                    }
                }
            }
        }
        // These four keys are sent even when the profile is null, as empty arrays plus the full
        // device path item list.
        serializerData.Add("drivercombobox", devicepathSSCmenu.ToArray());
        serializerData.Add("drivercomboboxmenuitemlist",MachineProfileUtility.GetDevicePathListItem(Guid.Empty,Guid.Empty,Guid.Empty, vmServerDetail.Machine.Identifier, null,true));
        serializerData.Add("devicenames", deviceNameList.ToArray());
        serializerData.Add("driverids", driverIdList.ToArray());
    }

    /// <summary>
    /// Adds nothing when no detail was found, so the client must handle missing "vmservername" and
    /// "VmsCapacity".
    /// </summary>
    private void InitVMSInfo(MachineDetail vms)
    {
        if (null != vms)
        {
            serializerData.Add("vmservername", vms.Machine.Name);
            serializerData.Add("VmsCapacity", vms.Machine.Capacity);
        }
    }

    /// <summary>
    /// Each group of keys is added only when its sub-profile exists, so the client may get CPU
    /// values without memory values, or the reverse.
    /// </summary>
    private void InitVMBaseInfo(MachineProfile vmProfile, MachineType vmsType)
    {
        if (vmProfile.ComputerSystemProfile != null)
        {
            serializerData.Add("vmname", vmProfile.ComputerSystemProfile.Name);
            serializerData.Add("costvalue", vmProfile.ComputerSystemProfile.Cost);
        }

        if (vmProfile.CpuProfile != null)
        {
            serializerData.Add("cpunumber", vmProfile.CpuProfile.VirtualQuantity);
            serializerData.Add("cpusharevalue", vmProfile.CpuProfile.Weight);
            serializerData.Add("cpulimit", vmProfile.CpuProfile.Limit);
            serializerData.Add("cpureservation", vmProfile.CpuProfile.Reservation);
        }
        if (vmProfile.MemoryProfile != null)
        {
            serializerData.Add("memorysize", vmProfile.MemoryProfile.VirtualQuantity);
            // MachineType is tested as flags, so a type with either the VMware bit or the HyperV
            // bit set gets "memorysharevalue", and other types never do.
            if ((vmsType & MachineType.VMware) == MachineType.VMware || (vmsType & MachineType.HyperV) == MachineType.HyperV)
            {
                serializerData.Add("memorysharevalue", vmProfile.MemoryProfile.Weight);
            }
            serializerData.Add("memoryreservation", vmProfile.MemoryProfile.Reservation);
            serializerData.Add("memorylimit", vmProfile.MemoryProfile.Limit);
        }
    }

    /// <summary>
    /// Sends NIC names, states and one network combobox per adapter, plus one spare combobox. Only
    /// profiles with the NetworkAdapter flag count, taken in IndexId order.
    /// </summary>
    private void InitNetworkInfo(NetworkProfile[] networkProfiles,MachineDetail vmsMachine)
    {
        Hashtable vmNetworkInfoTable = new Hashtable();
        Hashtable nicNames = new Hashtable();
        Hashtable nicStatus = new Hashtable();
        Hashtable connectedDevice = new Hashtable();
        IVMManager vmManager = (IVMManager)TALTANORUtility.GetManagerByType(typeof(IVMManager).Name);
        // The VLAN list of the host server is read once and shared by every combobox built below.
        DeviceVlanCollection deviceVlans=vmManager.EnumerateDeviceVlanByVMServerId(vmsMachine.Machine.Identifier);
        if (networkProfiles != null && networkProfiles.Length > 0)
        {
            foreach (NetworkProfile networkProfile in networkProfiles.OrderBy(p => p.IndexId))
            {
                if ((networkProfile.Type & NetworkType.NetworkAdapter) == NetworkType.NetworkAdapter)
                {
                    // Adapters are keyed by their place in IndexId order, from 0, so the loop below
                    // reads them in order whatever numbers the imported file gave them.
                    nicNames.Add(nicNames.Count, networkProfile.Name + "(" + networkProfile.Address + ")");
                    nicStatus.Add(nicStatus.Count, networkProfile.ActiveState);
                    connectedDevice.Add(connectedDevice.Count, networkProfile.ConnectedDevice);
                }
            }
        }
        // The Hashtable keys run 0..Count-1 with no gaps, so the plain index lookups below always
        // find an entry.
        string[] nicArray = new string[nicNames.Count];
        bool[] statusArray = new bool[nicStatus.Count];
        for (int i = 0; i < nicNames.Count; i++)
        {
            // Each name has the form Name(Address). For example, "nic0" with address "00-11"
            // becomes "nic0(00-11)".
            nicArray[i] = (string)nicNames[i];
            statusArray[i] = (bool)nicStatus[i];
        }
        vmNetworkInfoTable.Add("nicnames", nicArray);
        vmNetworkInfoTable.Add("nicstatus", statusArray);

        // One extra slot is kept after the adapters. With two adapters, comboboxes 1 and 2
        // preselect their connected devices and combobox 3 has nothing selected.
        TALTANORMenu[] vmsnics = new TALTANORMenu[nicNames.Count + 1];
        for (int i = 0; i < nicNames.Count; i++)
        {
            vmsnics[i] = CreateNicCombox(deviceVlans,i+1, (string)connectedDevice[i]);
        }
        // The last combobox has no connected device, so only the "not set" entry and the host
        // VLANs appear in it.
        vmsnics[vmsnics.Length - 1] = CreateNicCombox(deviceVlans,vmsnics.Length, null);
        vmNetworkInfoTable.Add("nics", vmsnics); 


        serializerData.Add("network", vmNetworkInfoTable);


    }

    /// <summary>
    /// Builds one network choice list: a "not set" entry first, then one item per host VLAN, with
    /// the item whose name matches the adapter's connected device marked selected.
    /// </summary>
    private TALTANORMenu CreateNicCombox(DeviceVlanCollection deviceVlans,int nicIndex,string ConnectedDevice)
    {
        TALTANORMenu nics = new TALTANORMenu();
        nics.id = "virtualnetworkliscombox" + nicIndex;
        nics.name = "virtualnetworkliscombox" + nicIndex;
        // The "not set" entry has an empty action, so picking it posts an empty value for this
        // NIC.
        TALTANORMenuItem notSetting = new TALTANORMenuItem();
        notSetting.action = "";
        notSetting.name = Messages.Text_Not_Setting;
        nics.Add(notSetting);
        bool selected = false;
        if (deviceVlans != null && deviceVlans.Count > 0)
        { 
            foreach (DeviceVlan vlan in deviceVlans)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.action = vlan.Name;
                item.name = vlan.Name;
                // Matching is by exact, case-sensitive string equality on the VLAN name.
                if (ConnectedDevice == vlan.Name)
                { 
                    item.selected=true;
                    selected = true;
                }
                nics.Add(item);
            }
        }
        // A connected device that no host VLAN matches is still added as a selected item, so the
        // imported value stays visible and can be posted back.
        if(!selected&&!string.IsNullOrEmpty(ConnectedDevice))
        { 
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.action = ConnectedDevice;
            item.selected=true;
            item.name = ConnectedDevice;
            nics.Add(item);
        }
        return nics;
    }
    /// <summary>
    /// Builds the disk part of the form. It sends the system disk datastore menu, the
    /// independent-mode settings and file name of the first system disk, then hands extended disks
    /// to InitExtDiskInfo.
    /// </summary>
    private void InitDiskInfo(StorageProfile[] storageProfiles, MachineDetail vmServerDetail)
    {
        StorageProfile[] sysdisks = GetDiskInfoByType(storageProfiles, StorageType.SystemDisk);

        IVMManager vmManager = (IVMManager)TALTANORUtility.GetManagerByType(typeof(IVMManager).Name);
        DiskPartitionCollection diskPartitionCollection = vmManager.EnumerateDataStoreByMachineId(TALTANORUtility.StringToGuid(Request["id"]));

        DeviceSlotInformation[] slotInfos =vmManager.GetDeviceSlotInformation(ElementType.ServerGroup, Guid.Empty, Guid.Empty);
        Hashtable diskInfohashTable = MachineProfileUtility.InitDiskInfo(storageProfiles, diskPartitionCollection, slotInfos);

        // The utility's menu for the system disk datastore is rebuilt without entries named
        // Text_TagSet, so the system disk cannot pick that entry, and the filtered menu is written
        // back under the same key.
        TALTANORMenu datastoreInfo = diskInfohashTable["systemDiskDatastore"] as TALTANORMenu;
        if (datastoreInfo.menuitems.Length != 0)
        {
            TALTANORMenu sysdisk = new TALTANORMenu();
            for (int i = 0; i < datastoreInfo.menuitems.Length; i++)
            {
                if (datastoreInfo.menuitems[i].name != Resources.Messages.Text_TagSet)
                {
                    sysdisk.Add(datastoreInfo.menuitems[i]);
                }
            }
            datastoreInfo.menuitems = sysdisk.menuitems;
        }
        diskInfohashTable["systemDiskDatastore"] = datastoreInfo;

        // Only the first system disk is used. Without one, both flags read Symbol_None and no
        // independent type combobox is sent.
        if (null != sysdisks && sysdisks.Length > 0)
        {
            diskInfohashTable.Add("issysdiskindependent", StorageUtility.IsIndependentDisk(sysdisks[0].DiskType));
            diskInfohashTable.Add("sysdiskindependenttype", StorageUtility.InitDiskIndependentTypeListComboBox("sysdiskindependenttypecombobox",sysdisks[0].DiskType));
            diskInfohashTable.Add("sysdiskfile", string.IsNullOrEmpty(sysdisks[0].Name) ? Resources.Messages.Symbol_None : sysdisks[0].Name);
        }
        else
        {
            diskInfohashTable.Add("issysdiskindependent", Resources.Messages.Symbol_None);
            diskInfohashTable.Add("sysdiskfile", Resources.Messages.Symbol_None);
        }
        serializerData.Add("machinetype", MachineUtility.GetVirtualMachineType(vmServerDetail.Machine.Type));
        serializerData.Add("diskinfo", diskInfohashTable);

        // GetDiskInfoByType never returns null, so an empty array here leads to "hasextdisk" being
        // false.
        StorageProfile[] extDisks = GetDiskInfoByType(storageProfiles, StorageType.ExtendedDisk);

        InitExtDiskInfo(extDisks, TALTANORUtility.StringToGuid(Request["id"]), vmServerDetail.Machine.Type, slotInfos);

    }

    /// <summary>
    /// Keeps the input order and returns an empty array, not null, for null or empty input or when
    /// no disk has the type.
    /// </summary>
    private StorageProfile[] GetDiskInfoByType(StorageProfile[] disks, StorageType type)
    {
        List<StorageProfile> returnTypesDisks = new List<StorageProfile>();
        if (null != disks && disks.Length > 0)
        {
            foreach (StorageProfile disk in disks)
            {
                if (disk.Type.Equals(type))
                {
                    returnTypesDisks.Add(disk);
                }
            }
        }
        return returnTypesDisks.ToArray();
    }

    /// <summary>
    /// Builds one ExtendDiskInfomation per extended disk, passing the whole array and the index i
    /// each time. "tabid" lists the disks' identifiers in the same order, so entry n of both lists
    /// belongs to one disk tab.
    /// </summary>
    private void InitExtDiskInfo(StorageProfile[] extDiskArry, Guid vmsid, MachineType machineType,DeviceSlotInformation[] slotInfos)
    { 
        if (null != extDiskArry && extDiskArry.Length > 0)
        {
            List<ExtendDiskInfomation> extDisksInfo = new List<ExtendDiskInfomation>();
            List<Guid> extDisksGuid = new List<Guid>();
            IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            LunSetting[] lunSettings=groupManager.EnumerateLunSetting(vmsid);
            TALTANORUtility.GetManagerByType(typeof(IVMManager).Name);
            // The LUN settings and slot information are fetched once before the loop and reused
            // for every disk.
            for (int i = 0; i < extDiskArry.Length; i++)
            { 
                ExtendDiskInfomation extDisk = new ExtendDiskInfomation();
                 extDisk = MachineUtility.InitExtendDiskInfo(extDiskArry, i, slotInfos, lunSettings, machineType);
                extDisksInfo.Add(extDisk);
                extDisksGuid.Add(extDiskArry[i].Identifier);
            }

            serializerData.Add("extenddisklistinfo", extDisksInfo);
            serializerData.Add("hasextdisk", true);
            serializerData.Add("tabid", extDisksGuid);
        }
        else
        {
            serializerData.Add("hasextdisk", false);        
        }
    }

    /// <summary>
    /// Returns a blank tab for a disk the user adds. Every control id ends with the posted tabNum,
    /// which makes it match the names UpdateExtendDiskTabSettingForVMImport reads back with that
    /// index.
    /// </summary>
    private void ShowNewExtDisk()
    {
        // A missing or non-numeric "tabNum" makes int.Parse throw before any JSON is written.
        int tabNum = int.Parse(Request["tabNum"]);
        Guid vmsid = TALTANORUtility.StringToGuid(Request["vmsid"]);
        // Each new tab gets a new Guid string as its tag flag. When the tab's datastore value is
        // later posted equal to this flag, the disk uses the posted tag instead of a datastore.
        Guid tabId= Guid.NewGuid();
        string tabFlag = tabId.ToString();
        IVMManager vmManager = (IVMManager)TALTANORUtility.GetManagerByType(typeof(IVMManager).Name);
        List<ExtendDiskInfomation> extDisksInfo = new List<ExtendDiskInfomation>();
        DeviceSlotInformation[] slotInfos = vmManager.EnumerateDeviceSlots(vmsid);
        ExtendDiskInfomation extDisk = new ExtendDiskInfomation();
        MachineType machineType = (MachineType)TALTANORUtility.ConvertStringToEnum(typeof(MachineType), Request["machinetype"]);
        extDisk.ExtendDiskTagFlag = tabFlag;
        extDisk.IsExtendDiskIndependent = MachineProfileUtility.IsDiskIndependent(DiskType.None);
        extDisk.ExtendDiskSize = string.Empty;
        // The disk type list depends on the machine type parsed from the "machinetype" parameter,
        // which is also echoed back unchanged below.
        extDisk.ExtendDiskType = MachineUtility.InitNewExtendDiskTypeListComboBox("extdisktypecombobox" + tabNum, machineType);
        extDisk.ExtendDiskModelType = StorageUtility.InitDiskIndependentTypeListComboBox("extdiskindependenttypecombobox" + tabNum, DiskType.None);
        // Free bus and position choices come from the host's device slots, with no slots excluded,
        // and both comboboxes start with nothing selected.
        extDisk.ExtendDiskDatastore = GetDataStoreSelcet(vmsid, serializerData["sysdiskdatastore"] as string, tabNum);
        Dictionary<string, List<string>> busNumberPosition = MachineProfileUtility.GetEnableBusNumberAndPositionDictionary(slotInfos, null, null);
        extDisk.ExtendDiskBusNumber = MachineProfileUtility.GetExsitedBusNumberCombobox("extenddiskbusnumbercombobox" + tabNum, string.Empty, busNumberPosition);
        extDisk.ExtendDiskPosition = MachineProfileUtility.GetExsitedPositionCombobox("extenddiskpositioncombobox" + tabNum, string.Empty, string.Empty, busNumberPosition);
        extDisksInfo.Add(extDisk);
        serializerData.Add("machinetype", Request["machinetype"]);
        serializerData.Add("extenddisklistinfo", extDisksInfo);
        serializerData.Add("tabNum", tabNum);
    }

    /// <summary>
    /// Lists the host's partitions that carry the DataStore flag as items of the combobox
    /// "extdatastore-select" plus diskNum, the same name read back when the disk is saved.
    /// </summary>
    private TALTANORMenu GetDataStoreSelcet(Guid vmsId, string location, int diskNum)
    {
        DiskPartitionCollection diskPartitionCollection = GetVMSDataStore(vmsId);
        TALTANORMenu extendDiskDS = new TALTANORMenu();
        extendDiskDS.id = "extdatastore-select" + diskNum;
        extendDiskDS.name = extendDiskDS.id;
        if (null != diskPartitionCollection && diskPartitionCollection.Count > 0)
        {
            foreach (DiskPartition diskPartition in diskPartitionCollection)
            {
                // DiskType is tested as flags, so partitions with other bits set as well still
                // appear.
                if ((diskPartition.Type & DiskType.DataStore) == DiskType.DataStore)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.id = diskPartition.Identifier.ToString("N");
                    // The directory is appended with no separator. For example, name "ds1" and
                    // directory "/vms" give "ds1/vms", and this text is also the posted action.
                    item.name = diskPartition.Name + (string.IsNullOrEmpty(diskPartition.DefaultDirectory) ? "" : diskPartition.DefaultDirectory);
                    item.action = item.name;
                    // Selection compares only the bare partition name with location, so the
                    // appended directory does not prevent a match. A null location selects
                    // nothing.
                    if (diskPartition.Name.Equals(location))
                    {
                        item.selected = true;
                    }
                    extendDiskDS.Add(item);
                }
            }
        }
        return extendDiskDS;
    }


    private DiskPartitionCollection GetVMSDataStore(Guid id)
    {
        IVMManager vmManager = (IVMManager)TALTANORUtility.GetManagerByType(typeof(IVMManager).Name);
        return vmManager.EnumerateDataStoreByMachineId(id);
    }

    /// <summary>
    /// Starts the import with the name from the form, the server id, the session's file contents,
    /// format type and updated profile, and a file-transfer ticket.
    /// </summary>
    private void ImportVM()
    {
        Machine vmsvm = new Machine();
        vmsvm.Name = Request["vmname"];
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        IMachineManager machineManager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        // The ticket is passed to the import and returned to the client under "ticket".
        string fileTransferTicket = machineManager.GetTicketForFileTransfer();
        IVMManager vmManager = (IVMManager)TALTANORUtility.GetManagerByType(typeof(IVMManager).Name);
        // When parameters are posted, the custom settings are replaced by the list
        // SetParameterSetting builds, and a settings object is created if none exists.
        if (!string.IsNullOrEmpty(HttpContext.Current.Request["parameterArray"]))
        { 
            if (null == vmInfo.CustomSettingProfile)
            {
                CustomSettingProfile cusSetting = new CustomSettingProfile();
                cusSetting.Properties = MachineProfileUtility.SetParameterSetting(Guid.Empty).ToArray();
                vmInfo.CustomSettingProfile = cusSetting;
            }
            else
            {
                vmInfo.CustomSettingProfile.Properties = MachineProfileUtility.SetParameterSetting(Guid.Empty).ToArray();
            }
        }
        else
        {

            // When no parameters are posted, the custom settings are dropped entirely, not kept
            // from the imported file.
            vmInfo.CustomSettingProfile = null;
        }
        vmManager.ImportVirtualMachine(vmsvm,
            id,
            null,
            fileContents,
            currentFormat.Type,
            vmInfo,
            fileTransferTicket);
        serializerData.Add("ticket", fileTransferTicket);
    }

    /// <summary>
    /// Returns LUN choices of one server for the tab named by "index", which is echoed back so the
    /// client knows which tab to fill.
    /// </summary>
    private void GetAllLunInfo()
    {
        string index = Request["index"];
        Guid vmsId = TALTANORUtility.StringToGuid(Request["vmsId"]);
        IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
        LunSetting[] lunArray=groupManager.EnumerateLunSetting(vmsId);
        List<TALTANORMenuItem> items = new List<TALTANORMenuItem>();
        foreach (LunSetting lun in lunArray)
        {
            // Only LUNs with status Clean are offered.
            if (LunStatus.Clean.Equals(lun.LunStatus))
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                // The label text comes from a global resource format with the LUN name and its
                // size converted from MB to GB, followed by the GB unit text.
                item.name = string.Format((string)GetGlobalResourceObject("Messages", "ErrorMachineStatus_OneParameter"), lun.Name, TALTANORUtility.ChangeUnitMBToGB((long)lun.Size) + (string)GetGlobalResourceObject("Messages", "Text_Unit_GB"));
                // The action packs unique id, device name, partition id and name, joined by '|'.
                // The two names are URL-encoded, which turns a '|' inside them into an escape, so
                // UpdateExtendDiskTabSettingForVMImport can split on '|' into exactly these four
                // fields in this order.
                item.action = lun.UniqueId + "|" + HttpUtility.UrlEncode(lun.DeviceName) + "|" + lun.DiskPartitionId + "|" + HttpUtility.UrlEncode(lun.Name);
                items.Add(item);
            }
        }
        serializerData.Add("index", index);
        serializerData.Add("lunsetting", items);
    }


    /// <summary>
    /// Creates the computer system part if the imported profile has none, so the cost always has a
    /// place to go.
    /// </summary>
    private void UpdateCostSettingForVMImport(MachineProfile machineProfile)
    {
        if (null == machineProfile.ComputerSystemProfile)
        {
            machineProfile.ComputerSystemProfile = new ComputerSystemProfile();
        }
        // "costvalue" must be a whole number, because int.Parse throws on an empty or non-numeric
        // value.
        machineProfile.ComputerSystemProfile.Cost = int.Parse(Request["costvalue"]);
    }

    /// <summary>
    /// Applies the posted system disk and extended disk values to a copy of the profile's storage
    /// list, then puts the result back into the profile's own collection.
    /// </summary>
    private static void UpdateDiskSettingForVMImport(MachineProfile machineProfile)
    {
        List<StorageProfile> storageProfileList;
        if (null != machineProfile.StorageProfiles && machineProfile.StorageProfiles.Count > 0)
        {
            storageProfileList = new List<StorageProfile>(machineProfile.StorageProfiles);
        }
        else
        {
            storageProfileList = new List<StorageProfile>();
        }

        // The system disk is updated before extended disks. Neither step changes the position of
        // existing entries, so the extended-disk counting by tab index sees the imported order.
        UpdateSystemDiskSettingForVMImport(storageProfileList);
        UpdateExtendDiskSettingForVMImport(storageProfileList);
        

        // The profile's collection is cleared and refilled in place rather than replaced, so the
        // updated and newly added disks end up in the same collection object.
        machineProfile.StorageProfiles.Clear(); foreach (var item in storageProfileList) machineProfile.StorageProfiles.Add(item);
    }


    /// <summary>
    /// Updates the first system disk in the list from the posted form, or appends a new system disk
    /// when the list has none.
    /// </summary>
    private static void UpdateSystemDiskSettingForVMImport(List<StorageProfile> storageProfileList)
    {
        // The base type comes from the system disk type combobox, and the independent mode bits
        // are ORed in below.
        DiskType childDiskType = (DiskType)TALTANORUtility.ConvertStringToEnum(typeof(DiskType), HttpContext.Current.Request["systemdisktypeliscombobox"]);
        // With the independent box checked, the chosen independent type is added, and
        // Independent_RW is used when none was chosen.
        if (!string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-issystemdiskindependent"]))
        {
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["sysdiskindependenttypecombobox"]))
            {
                childDiskType |= (DiskType)TALTANORUtility.ConvertStringToEnum(typeof(DiskType), HttpContext.Current.Request["sysdiskindependenttypecombobox"]);
            }
            else
            {
                childDiskType |= DiskType.Independent_RW;
            }
        }
        string datastore = null;
        string condition = null;
        // Convert.ToInt32 returns 0 for a missing value, so an absent size field sets the size to
        // 0 rather than failing.
        int systemDiskSize = Convert.ToInt32(HttpContext.Current.Request["systemdisksize"]);
        string values = HttpContext.Current.Request["systemDiskTagFlag"];
        string dataStoreStr = string.Empty;
        if (!string.IsNullOrEmpty(HttpContext.Current.Request["systemdiskdatastoreliscombobox"]))
        {
            // Keeps the text after the first 32 characters of the posted combobox value, and that
            // remainder is compared with the tag flag. For example, 32 characters followed by
            // "ds1" leaves "ds1".
            dataStoreStr = HttpContext.Current.Request["systemdiskdatastoreliscombobox"].Substring(32);
        }
        // At most one of condition and datastore is set. A remainder equal to the flag selects the
        // posted tag as the condition, any other non-empty remainder becomes the location, and an
        // empty one leaves both null.
        if (values == dataStoreStr)
        {
            condition = HttpContext.Current.Request["systemdisktag"];
        }
        else if(!string.IsNullOrEmpty(dataStoreStr))
        {
            datastore = dataStoreStr;
        }

        bool exists = false;
        if (storageProfileList.Count > 0)
        {
            // Only the first system disk is changed. Location, size and condition are overwritten
            // even when the posted values are null or 0.
            for (int i = 0; i < storageProfileList.Count; i++)
            {
                if (storageProfileList[i].Type == StorageType.SystemDisk)
                {
                    storageProfileList[i].DiskType = MachineProfileUtility.SetDiskType(storageProfileList[i].DiskType, childDiskType, 
                        DiskType.Thin, DiskType.Thick, DiskType.Independent_RW, DiskType.Independent_RO);
                    storageProfileList[i].Location = datastore;
                    storageProfileList[i].Size = systemDiskSize;
                    storageProfileList[i].Condition = condition;
                    exists = true;
                    break;
                }
            }
        }
        // A new system disk starts from DiskType.None, so only the posted type bits are set on it.
        if (!exists)
        {
            StorageProfile storageProfile = new StorageProfile();
            storageProfile.Type = StorageType.SystemDisk;
            storageProfile.DiskType = MachineProfileUtility.SetDiskType(DiskType.None, childDiskType,
                       DiskType.Thin, DiskType.Thick, DiskType.Independent_RW, DiskType.Independent_RO);
            storageProfile.Location = datastore;
            storageProfile.Size = systemDiskSize;
            storageProfile.Condition = condition;
            storageProfileList.Add(storageProfile);
        }
    }

    /// <summary>
    /// Does nothing unless the extended disk box is checked. Otherwise each comma-separated entry
    /// of "tabIndexs" names one disk tab to apply.
    /// </summary>
    private static void UpdateExtendDiskSettingForVMImport(List<StorageProfile> storageProfileList)
    {
        if (!string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-extenddisk"]))
        {
            // A missing "tabIndexs" value makes Split fail when the box is checked.
            string[] tabString = HttpContext.Current.Request["tabIndexs"].Split(new char[] { ',' });
            int index = 1;
            Guid tabIdentifier = Guid.Empty;
            for (int i = 0; null != tabString && i < tabString.Length; i++)
            {
                // Index and identifier are passed by reference and start at 1 and Guid.Empty, so
                // an entry the helper does not change keeps the values from the previous entry.
                MachineProfileUtility.GetTabIndexAndIdentifierFromInput(tabString[i], ref index, ref tabIdentifier);
                UpdateExtendDiskTabSettingForVMImport(index, tabIdentifier, storageProfileList);
            }
        }
    }

    /// <summary>
    /// Applies the form fields of tab number index to the index-th extended disk, counted from 1
    /// among extended disks only in list order, or appends a new extended disk when there are
    /// fewer. For example, in [system, ext A, optical, ext B], index 2 picks ext B.
    /// </summary>
    private static void UpdateExtendDiskTabSettingForVMImport(int index, Guid tabIdentifier, List<StorageProfile> storageProfileList)
    {
        DiskType extendDiskType = DiskType.None;
        if (string.IsNullOrEmpty(HttpContext.Current.Request["extdisktypecombobox" + index]))
        {
            // When no type is posted, the type of the matching extended disk is kept, counting
            // only extended disks in list order, as the update below does.
            int extCount = index;
            foreach (StorageProfile profile in storageProfileList)
            {
                if (profile.Type == StorageType.ExtendedDisk && (--extCount) == 0)
                {
                    extendDiskType = profile.DiskType;
                    break;
                }
            }
        }
        else
        {
            extendDiskType = MachineProfileUtility.StringToExtendDiskType(HttpContext.Current.Request["extdisktypecombobox" + index]);
        }

        if (!string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-isextenddiskindependent" + index]))
        {
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["extdiskindependenttypecombobox" + index]))
            {
                extendDiskType |= (DiskType)TALTANORUtility.ConvertStringToEnum(typeof(DiskType), HttpContext.Current.Request["extdiskindependenttypecombobox" + index]);
            }
            else
            {
                extendDiskType |= DiskType.Independent_RW;
            }
        }
        // A missing size gives 0, but a non-numeric one makes int.Parse throw.
        int extendDiskSize = 0;
        if (!string.IsNullOrEmpty(HttpContext.Current.Request["extenddisksize" + index]))
        {
            extendDiskSize = int.Parse(HttpContext.Current.Request["extenddisksize" + index]);
        }
        
        string datastore = null;
        string condition = null;
        string values = HttpContext.Current.Request["extendDiskTagFlag" + index];
        // Unlike the system disk, the posted datastore value is used whole here, matching the
        // action text built in GetDataStoreSelcet.
        string dataStoreStr = HttpContext.Current.Request["extdatastore-select" + index];
        // A value equal to the tab's flag selects the posted tag as the condition. Any other
        // non-empty value becomes the location, and both remain null when nothing is posted.
        if (values == dataStoreStr)
        {
            condition = HttpContext.Current.Request["extenddisktag" + index];
        }
        else if (!string.IsNullOrEmpty(dataStoreStr))
        {
            datastore = dataStoreStr;
        }
        string rawDeviceDir = HttpContext.Current.Request["extdisktargetluncombobox" + index];
        int busNumberIndex = 0;
        ControllerType positionIndex = ControllerType.Unknown;
        // The bus combobox value is split by the helper into a bus number and a controller type.
        // Both stay 0 and Unknown if it sets neither.
        MachineProfileUtility.GetBusNumberAndControlTypeFromInput(HttpContext.Current.Request["extenddiskbusnumbercombobox" + index], ref busNumberIndex, ref positionIndex);
        int position = 0;
        // TryParse leaves the position at 0 when the value is missing or not a number.
        int.TryParse(HttpContext.Current.Request["extenddiskpositioncombobox" + index], out position);
        int tabIndex = index;
        bool exists = false;
        if (storageProfileList.Count > 0)
        {
            for (int i = 0; i < storageProfileList.Count; i++)
            {
                if (storageProfileList[i].Type == StorageType.ExtendedDisk)
                {
                    // The counter reaches zero at the index-th extended disk, so earlier extended
                    // disks and other disk types are skipped.
                    if ((--tabIndex) == 0)
                    {
                        storageProfileList[i].DiskType = MachineProfileUtility.SetDiskType(storageProfileList[i].DiskType, extendDiskType,
                              DiskType.Thin, DiskType.Thick, DiskType.Raw_Physical, DiskType.Raw_Virtual, DiskType.Raw, DiskType.Independent_RW, DiskType.Independent_RO);
                        storageProfileList[i].Size = extendDiskSize;
                        // If the posted type carries Raw_Virtual or Raw_Physical, the disk is
                        // backed by a LUN instead of a datastore. The LUN fields are then read
                        // from the posted LUN value and Raw is added to the type.
                        if (!DiskType.Raw_Virtual.Equals(extendDiskType & DiskType.Raw_Virtual) && !DiskType.Raw_Physical.Equals(extendDiskType & DiskType.Raw_Physical))
                        {
                            storageProfileList[i].Condition = condition;
                            storageProfileList[i].Location = datastore;
                        }
                        else
                        {
                            // The value is split into the four '|'-separated fields built by
                            // GetAllLunInfo. The names are URL-decoded and the third field must
                            // parse as a Guid.
                            string[] splitStr = rawDeviceDir.Split(new char[] { '|' });
                            storageProfileList[i].UniqueId = splitStr[0];
                            storageProfileList[i].DeviceName = HttpUtility.UrlDecode(splitStr[1]);
                            storageProfileList[i].DiskPartitionId = new Guid(splitStr[2]);
                            storageProfileList[i].Name = HttpUtility.UrlDecode(splitStr[3]);
                            storageProfileList[i].Location = null;
                            storageProfileList[i].DiskType |= DiskType.Raw;
                        }

                        exists = true;
                        break;
                    }
                }
            }
        }
        // Bus number, position and controller type are set only on disks added here, and existing
        // extended disks keep their own.
        if (!exists)
        {
            StorageProfile storageProfile = new StorageProfile();
            storageProfile.Type = StorageType.ExtendedDisk;
            storageProfile.DiskType = MachineProfileUtility.SetDiskType(DiskType.None, extendDiskType,
                       DiskType.Thin, DiskType.Thick, DiskType.Raw_Physical, DiskType.Raw_Virtual, DiskType.Raw, DiskType.Independent_RW, DiskType.Independent_RO);
            storageProfile.Size = extendDiskSize;
            storageProfile.Location = datastore;
            // Location is first set to the datastore above, then cleared in the raw branch, so a
            // new LUN-backed disk ends with no location.
            if (!DiskType.Raw_Virtual.Equals(extendDiskType & DiskType.Raw_Virtual) && !DiskType.Raw_Physical.Equals(extendDiskType & DiskType.Raw_Physical))
            {
                storageProfile.Condition = condition;
            }
            else
            {
                string[] splitStr = rawDeviceDir.Split(new char[] { '|' });
                storageProfile.UniqueId = splitStr[0];
                storageProfile.DeviceName = HttpUtility.UrlDecode(splitStr[1]);
                storageProfile.DiskPartitionId = new Guid(splitStr[2]);
                storageProfile.Name = HttpUtility.UrlDecode(splitStr[3]);
                storageProfile.Location = null;
                storageProfile.DiskType |= DiskType.Raw;
            }
            storageProfile.ControllerType = positionIndex;
            storageProfile.Position = position;
            storageProfile.BusNumber = busNumberIndex;
            storageProfileList.Add(storageProfile);
        }
    }
}
