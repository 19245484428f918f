/*
 * Answers the create-VM dialog's requests for one virtual machine server, picking the branch from
 * the "action" request field; every request must carry that server's id in "vmsid". The read
 * actions ("show", the bus, extended-disk and LUN lookups, and the named-profile refresh) build
 * Hashtables of combobox menus and values and write them to the response as JSON. "clone" writes
 * nothing: it clones the chosen template or, when no template is chosen, builds a MachineProfile
 * from the posted form fields and creates an empty machine. The menu builders name their controls
 * (virtualnetworkliscombox plus an index, extenddisk fields plus a tab index) with the same names
 * the save path reads back, so both sides must change together. The vmManager field is assigned at
 * the start of Page_Load and read by several helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Web;
using System.Web.SessionState;
using System.Web.Services;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

using WebConsole.Web.Util;
using WebConsole.Business;
using Resources;

using log4net;

using ASP;
using DeviceVlan = ZenvoNor.Model.DeviceVlan;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using Machine = ZenvoNor.Model.Machine;

public partial class Virtual_Action_CreateVMbyTemplateAction : TALTANORPage, IRequiresSessionState
{
    private static ILog logger = LogManager.GetLogger(typeof(Virtual_Action_CreateVMbyTemplateAction).Name);
    /// <summary>
    /// Assigned at the top of each Page_Load; GetVMServerName, InitVmfsList and InitTemplateList
    /// read it, so they can only run after that assignment.
    /// </summary>
    private IVMManager vmManager = null;

    /// <summary>
    /// Dispatches on the "action" field. The read branches write one JSON object per request;
    /// "clone" and any unrecognised action write no response body.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

        string vmsIdString = Request["vmsid"];
        // The Guid constructor throws when vmsid is missing or malformed, so no branch runs
        // without a valid server id.
        Guid vmsId = new Guid(vmsIdString);

        // Stays empty unless GetVMServerName sets it; only the "show" branch fills and sends it.
        string vmsType = "";
        string action = Request["action"];
        switch (action)
        {
            case "show":

                // Each key becomes a property name in the JSON object the client reads, so
                // renaming a key breaks the client.
                Hashtable serializerData = new Hashtable();
                string text = (string)GetLocalResourceObject("Text_CreateVMbyTemplate");
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(vmsIdString, text, "javascript:return void(0);"));
                // This call must come before the "vmstype" entry below, because it fills vmsType
                // through its ref parameter.
                serializerData.Add("vmservername", GetVMServerName(vmsId, ref vmsType));
                serializerData.Add("vmstype", vmsType);
                serializerData.Add("vmfslist", InitVmfsList(vmsId));
                serializerData.Add("templatelist", InitTemplateList(vmsId));
                serializerData.Add("machineProfileInfo", InitMachineProfile(vmsId));
                serializerData.Add("profilelist", InitNamedProfileList());
                serializerData.Add("osname", HostProfileUtility.initOSNameByType(OperatingSystemType.None, 0));
                serializerData.Add("drivercombobox", MachineProfileUtility.GetDevicePathListItem(Guid.Empty, Guid.Empty, Guid.Empty, vmsId,null,false));
                serializerData.Add("paratertablelist", MachineProfileUtility.InitParameterListTable(null));

                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                break;

            case "clone":
                // Nothing is sent back here, so a failure surfaces only as an exception from the
                // calls below.
                string vmname = Request["vmname"];
                // Stays Guid.Empty when "templatelist" is empty. The template menu's first item
                // has an empty action, so choosing it leads to the empty-VM branch.
                Guid templateId = Guid.Empty; //template id
                if (!string.IsNullOrEmpty(Request["templatelist"]))
                {
                    templateId = new Guid(Request["templatelist"]);
                }
                // The datastore menu's "None" item carries Guid.Empty in "N" format, so choosing
                // it and leaving the field out both give Guid.Empty.
                Guid vmfs = Guid.Empty;//vmfs id
                if (!string.IsNullOrEmpty(Request["vmfslist"]))
                {
                    vmfs = new Guid(Request["vmfslist"]);
                }

                Guid noTemplate = Guid.Empty;
                // Guid.Empty means no template was chosen. In that case the VM is built from the
                // posted profile fields rather than cloned, and the chosen datastore is not passed
                // on.
                if (noTemplate.Equals(templateId))
                {
                    //Create an empty VM
                    SaveMachineProfile(vmname, vmsId);
                }
                else
                {
                    vmManager.CloneVirtualMachine(vmname, templateId, vmsId, vmfs);
                }
                break;
            case "getbusnumberandpostioninfo":
                // Returns the bus number and position data the client uses to fill an extended
                // disk's bus and position comboboxes.
                Hashtable busNoAndPModel = new Hashtable();
                busNoAndPModel.Add("extendDisk", MachineUtility.GetExtendDiskBusNumberAndPosition(vmsId));
                Response.Write(JsonSerializer.GetInstance().ToJson(busNoAndPModel));
                break;
            case "getextenddiskInfo":
                Hashtable extendDiskInfoModel = new Hashtable();
                // ShowNewExtDisk reads its own "extendDiskNum" and "vmsId" fields and adds its two
                // keys to this table.
                ShowNewExtDisk(extendDiskInfoModel);
                Response.Write(JsonSerializer.GetInstance().ToJson(extendDiskInfoModel));
                break;
            case "getallluninfo":
                Hashtable lunSetting = new Hashtable();
                // The index is sent back unchanged so the client can tell which extended-disk tab
                // the returned LUN list belongs to.
                string index = Request["index"];
                lunSetting.Add("index", index);
                lunSetting.Add("lunsetting", InitExtendDiskTargetLun(vmsId));
                Response.Write(JsonSerializer.GetInstance().ToJson(lunSetting));
                break;
            case "refreshNamedMachineProfile":
                Hashtable machineProfileHashtable = new Hashtable();
                #region
                // The datastores and device slots are read before the profile lookup, so the disk
                // section below can offer the slots still free on this server.
                DiskPartitionCollection diskPartitionCollection = vmManager.EnumerateDataStoreByMachineId(vmsId);
                DeviceSlotInformation[] device = vmManager.EnumerateDeviceSlots(vmsId);

                IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
                MachineProfile machineProfile = profileManager.GetNamedMachineProfileById(TALTANORUtility.StringToGuid(Request["profileId"]));

                IMachineManager manager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
                Machine machine = manager.QueryMachine(vmsId);

                // When no named profile matches profileId, only "lunsetting" is returned. The
                // base, network and disk keys are then absent, and the client has to cope with
                // that.
                if (machineProfile != null)
                {
                    InitVMBaseInfo(machineProfile, machine.Type, machineProfileHashtable);
                    InitNetworkInfobyMachineProfile(machineProfile.NetworkProfiles?.ToArray(), vmsId, machineProfileHashtable);
                    machineProfileHashtable.Add("diskInfo", InitDiskInfoForCopyMachineProfile(machineProfile.StorageProfiles?.ToArray(), diskPartitionCollection, device));
                }
                machineProfileHashtable.Add("lunsetting", InitExtendDiskTargetLun(vmsId));
                #endregion
                Response.Write(JsonSerializer.GetInstance().ToJson(machineProfileHashtable));
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Rebuilds the disk section of the form from a named profile's storage profiles. SystemDisk
    /// entries are kept aside, and ExtendedDisk entries become tabs numbered from 1 in list order;
    /// other storage types are ignored. For example, [System, Extended, Optical, Extended] gives
    /// extended tabs 1 and 2 and one system disk. If there are several SystemDisk entries, the last
    /// one is used.
    /// </summary>
    private Hashtable InitDiskInfoForCopyMachineProfile(StorageProfile[] storageProfiles, DiskPartitionCollection diskPartitionList, DeviceSlotInformation[] slotInfos)
    {
        StorageProfile systemDiskProfile = null;
        Hashtable htb = new Hashtable();
        List<ExtendDiskInfo> extendDiskInfos = new List<ExtendDiskInfo>();

        int extendId = 0;
        //It is the enable bus number and position
        Dictionary<string, List<string>> deviceInfo = MachineProfileUtility.GetEnableBusNumberAndPositionDictionary(slotInfos, storageProfiles, null);
        if (storageProfiles != null && storageProfiles.Length > 0)
        {
            foreach (StorageProfile storageProfile in storageProfiles)
            {
                if (storageProfile.Type == StorageType.SystemDisk)
                {
                    systemDiskProfile = storageProfile;
                    continue;
                }

                if (storageProfile.Type == StorageType.ExtendedDisk)
                {
                    extendId += 1;
                    extendDiskInfos.Add(MachineProfileUtility.InitExtendDiskInfoForCreateVM(extendId, storageProfile, diskPartitionList,deviceInfo,true));
                }
            }
        }

        // The tab limit comes from the "Common" section's ExtendDisk.Max setting and falls back to
        // 6.
        htb.Add("extendDiskMaxTabNum", CustomConfigManager.Instance.GetIntValue("Common", "ExtendDisk.Max", 6));

        // Ensures at least one extended-disk tab, numbered 1 and built from a null profile, so the
        // client always has a tab to render.
        if (extendDiskInfos.Count == 0)
        {
            extendId += 1;
            extendDiskInfos.Add(MachineProfileUtility.InitExtendDiskInfoForCreateVM(extendId, null, diskPartitionList, deviceInfo, true));
        }
        htb.Add("extendDiskInfo", extendDiskInfos);

        if (systemDiskProfile != null)
        {
            htb.Add("systemDiskType", MachineProfileUtility.InitDiskTypeListComboBox("systemdisktypeliscombobox", systemDiskProfile.DiskType, DiskType.SystemDisk));
            htb.Add("isSystemDiskIndependent", MachineProfileUtility.IsDiskIndependent(systemDiskProfile.DiskType));
            // A size of zero or less is sent as an empty string, so the size field shows blank
            // instead of 0.
            if (systemDiskProfile.Size > 0)
            {
                htb.Add("systemDiskSize", systemDiskProfile.Size);
            }
            else
            {
                htb.Add("systemDiskSize", "");
            }
            htb.Add("systemDiskDatastore", MachineProfileUtility.InitDatastoreListComboBoxForCreateVM("systemdiskdatastoreliscombobox", diskPartitionList));
        }
        else
        {
            // Only this branch sends "systemDiskSource" and "systemIsEmpty", which tell the client
            // the profile had no system disk.
            htb.Add("systemDiskSource", "");
            htb.Add("systemDiskType", MachineProfileUtility.InitDiskTypeListComboBox("systemdisktypeliscombobox", DiskType.None, DiskType.SystemDisk));
            htb.Add("isSystemDiskIndependent", MachineProfileUtility.IsDiskIndependent(DiskType.None));
            htb.Add("systemDiskSize", "");
            htb.Add("systemDiskDatastore", MachineProfileUtility.InitDatastoreListComboBoxForCreateVM("systemdiskdatastoreliscombobox", diskPartitionList));
            htb.Add("systemIsEmpty", "true");
        }

        return htb;
    }

    /// <summary>
    /// Copies the profile's cost, CPU and memory figures into the table. Each group is added only
    /// when its sub-profile is non-null, so missing groups produce no keys at all.
    /// </summary>
    private void InitVMBaseInfo(MachineProfile vmProfile, MachineType vmsType, System.Collections.Hashtable serializerData)
    {
        if (vmProfile.ComputerSystemProfile != null)
        {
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
            // This is a flag test, so a machine type that also carries other flags still matches.
            // For any type without the VMware or HyperV flag, the memory share key is left out.
            if ((vmsType & MachineType.VMware) == MachineType.VMware || (vmsType & MachineType.HyperV) == MachineType.HyperV)
            {
                serializerData.Add("memorysharevalue", vmProfile.MemoryProfile.Weight);
            }

            serializerData.Add("memoryreservation", vmProfile.MemoryProfile.Reservation);
            serializerData.Add("memorylimit", vmProfile.MemoryProfile.Limit);
        }
    }

    /// <summary>
    /// Builds one NIC combobox for each network-adapter profile, preselected with that profile's
    /// connected device, and then one extra empty combobox for adding another NIC.
    /// </summary>
    private void InitNetworkInfobyMachineProfile(NetworkProfile[] networkProfiles, Guid vmsId, System.Collections.Hashtable serializerData)
    {
        System.Collections.Hashtable htbHostProfiles = new System.Collections.Hashtable();

        System.Collections.Hashtable validnicSettings = new System.Collections.Hashtable();
        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        DeviceVlanCollection deviceVlans = manager.EnumerateDeviceVlanByVMServerId(vmsId);

        foreach (NetworkProfile networkprofile in networkProfiles)
        {
            if ((networkprofile.Type & NetworkType.NetworkAdapter) == NetworkType.NetworkAdapter)
            {
                // The key is IndexId minus 1, so adapters numbered 1..n are looked up below by
                // 0..n-1. Hashtable.Add throws if two adapters share an IndexId. A key absent from
                // the table reads as null, which leaves that combobox with no preselection.
                validnicSettings.Add(networkprofile.IndexId - 1, networkprofile.ConnectedDevice);
            }
        }
        // This has one slot per adapter plus one. For example, adapters with IndexId 1 and 2 give
        // comboboxes 1 and 2 preselected and combobox 3 empty.
        TALTANORMenu[] nicsCombox = new TALTANORMenu[validnicSettings.Count + 1];
        for (int i = 0; i < validnicSettings.Count; i++)
        {
            nicsCombox[i] = CreateNicCombox(deviceVlans, i + 1, (string)validnicSettings[i]);
        }
        // The trailing combobox is numbered Length, which is count + 1, and has no connected
        // device.
        nicsCombox[nicsCombox.Length - 1] = CreateNicCombox(deviceVlans, nicsCombox.Length, null);

        htbHostProfiles.Add("nics", nicsCombox);
        serializerData.Add("network", htbHostProfiles);
    }

    /// <summary>
    /// Builds a complete MachineProfile from the posted form and asks the VM manager to create an
    /// empty machine. The int.Parse calls throw on a missing or non-numeric field, so those fields
    /// are required. Storage profiles are collected in a fixed order: the system disk first, then
    /// extended disks, then optical drives.
    /// </summary>
    private void SaveMachineProfile(string vmName, Guid vmsId)
    {
        Machine machine = new Machine();
        machine.Name = vmName;
        // The OS id is parsed from the "osname" field and passed to CreateEmptyVirtualMachine
        // separately from the profile.
        int osId = TALTANORUtility.ParseStringToInt(Request["osname"]);

        MachineProfile machineProfile = new MachineProfile();
        machineProfile.ComputerSystemProfile = new ComputerSystemProfile();
        machineProfile.ComputerSystemProfile.Identifier = TALTANORUtility.StringToGuid(Request["profileListCombobox"]);
        machineProfile.ComputerSystemProfile.Cost = int.Parse(Request["costvalue"]);
        machineProfile.ComputerSystemProfile.CostSource = ProfileSource.Unknown;

        machineProfile.CpuProfile = new ResourceAllocationBase();
        machineProfile.CpuProfile.VirtualQuantity = int.Parse(Request["cpucount"]);

        // A negative value in the share field means the manual value is used instead. For example,
        // "-1" with a manual value of "1500" gives a weight of 1500. The memory share below
        // follows the same rule.
        int weightCPU = int.Parse(Request["cpusharevaluecheck"]);
        if (weightCPU < 0)
        {
            weightCPU = int.Parse(Request["cpusharevaluemanually"]);
        }
        int limitCPU = 0;
        // If "checkbox-cpulimit" is posted, the limit stays 0; otherwise "cpulimit" is parsed. The
        // memory limit below is always parsed.
        if (string.IsNullOrEmpty(Request["checkbox-cpulimit"]))
        {
            limitCPU = int.Parse(Request["cpulimit"]);
        }

        machineProfile.CpuProfile.Weight = weightCPU;
        machineProfile.CpuProfile.Limit = limitCPU;
        machineProfile.CpuProfile.Reservation = int.Parse(Request["cpureservation"]);

        machineProfile.MemoryProfile = new ResourceAllocationBase();
        machineProfile.MemoryProfile.VirtualQuantity = int.Parse(Request["memorysize"]);

        int weightMemory = int.Parse(HttpContext.Current.Request["memorysharevaluecheck"]);
        if (weightMemory < 0)
        {
            weightMemory = int.Parse(HttpContext.Current.Request["memorysharevaluemanually"]);
        }

        machineProfile.MemoryProfile.Weight = weightMemory;
        machineProfile.MemoryProfile.Reservation = int.Parse(Request["memoryreservation"]);
        machineProfile.MemoryProfile.Limit = int.Parse(Request["memorylimit"]);

        List<NetworkProfile> networkProfileList = new List<NetworkProfile>();
        // Blank entries are skipped but keep their position. A network chosen only in combobox 3
        // still gets IndexId 3, which matches the numbering CreateNicCombox uses.
        string[] virtualNetworkNames = GetVirtualNetworkName();
        for (int index = 0; index < virtualNetworkNames.Length; index++)
        {
            if (!string.IsNullOrEmpty(virtualNetworkNames[index]))
            {
                NetworkProfile networkProfile = new NetworkProfile();
                networkProfile.Type = NetworkType.NetworkAdapter;
                networkProfile.ConnectedDevice = virtualNetworkNames[index];
                networkProfile.IndexId = index + 1;
                networkProfile.Request = ProfileRequest.Add;
                networkProfileList.Add(networkProfile);
            }
        }
        // Replaces whatever the profile's network list holds with the adapters built above.
        machineProfile.NetworkProfiles.Clear(); foreach (var item in networkProfileList) machineProfile.NetworkProfiles.Add(item);

        List<StorageProfile> storageProfileList = new List<StorageProfile>();
        //Update the disk setting
        UpdateSystemDiskSetting(storageProfileList);
        UpdateExtendDiskSetting(storageProfileList);

        if (Request["driverListCombobx"] != null)
        {
            // Each driver entry is URL-decoded and becomes a DVD drive whose path and name are
            // that decoded value. Its request is None, so it carries no add or connect marker.
            foreach (string driver in TALTANORUtility.StringSplit(Request["driverListCombobx"]))
            {
                string decodeDriver = HttpUtility.UrlDecode(driver);
                StorageProfile storageProfile = new StorageProfile();
                storageProfile.Type = StorageType.OpticalDrive;
                storageProfile.DevicePath = decodeDriver;
                storageProfile.Name = decodeDriver;
                storageProfile.Request = ProfileRequest.None;
                storageProfile.ResourceType = ResourceType.DvdDrive;
                storageProfileList.Add(storageProfile);
            }
        }

        machineProfile.StorageProfiles.Clear(); foreach (var item in storageProfileList) machineProfile.StorageProfiles.Add(item);

        // Custom settings are attached only when "parameterArray" is posted. Otherwise
        // CustomSettingProfile is set to null, so the machine gets none.
        if (!string.IsNullOrEmpty(HttpContext.Current.Request["parameterArray"]))
        {
            if (machineProfile.CustomSettingProfile == null)
            {
                CustomSettingProfile customSettingProfile = new CustomSettingProfile();
                customSettingProfile.Properties = MachineProfileUtility.SetParameterSetting(Guid.Empty).ToArray();
                machineProfile.CustomSettingProfile = customSettingProfile;
            }
            else
            {
                machineProfile.CustomSettingProfile.Properties = MachineProfileUtility.SetParameterSetting(Guid.Empty).ToArray();
            }

        }
        else
        {
            machineProfile.CustomSettingProfile = null;
        }

        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        vmManager.CreateEmptyVirtualMachine(machine, vmsId, machineProfile, osId);

    }

    /// <summary>
    /// Returns an array sized to the maximum NIC count, where slot i holds the value of
    /// "virtualnetworkliscombox(i+1)". Fields that were not posted or are empty stay null. For
    /// example, with a maximum of 4 and only combobox 2 set, the result is [null, name, null,
    /// null].
    /// </summary>
    private String[] GetVirtualNetworkName()
    {
        string[] virtualNetworkNames = new string[HostProfileUtility.GetMaxNICNumber()];
        for (int index = 0; index < virtualNetworkNames.Length; index++)
        {
            string comboName = Request["virtualnetworkliscombox" + (index + 1)];
            if (!string.IsNullOrEmpty(comboName))
            {
                virtualNetworkNames[index] = comboName;
            }
        }
        return virtualNetworkNames;
    }

    /// <summary>
    /// Adds one storage profile per entry in the comma-separated "tabIndexs" field, but only when
    /// both that field and "checkbox-extenddisk" are posted. For each entry, the text before the
    /// first '_' must contain '-', and the number after the '-' becomes the suffix for every field
    /// read. For example, "x-2_y" reads extenddisktypeliscombobox2, extenddisksize2 and so on.
    /// </summary>
    private void UpdateExtendDiskSetting(List<StorageProfile> storageProfileList)
    {
        if (!string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-extenddisk"]) && !string.IsNullOrEmpty(Request["tabIndexs"]))
        {
            string[] tabIndexs = HttpContext.Current.Request["tabIndexs"].Split(',');
            for (int i = 0; i < tabIndexs.Length; i++)
            {
                StorageProfile storageProfile = new StorageProfile();
                String[] tabIndexArray = tabIndexs[i].Split('_');
                // An entry whose first part has no '-' still adds a StorageProfile with default
                // values, because the Add at the end of the loop is outside this check.
                if (tabIndexArray.Length > 0 && tabIndexArray[0].Contains("-"))
                {
                    string[] strIndex = tabIndexArray[0].Split('-');
                    int index = TALTANORUtility.ParseStringToInt(strIndex[1]);
                    storageProfile.Type = StorageType.ExtendedDisk;
                    DiskType diskType = DiskType.None;
                    if (!string.IsNullOrEmpty(Request["extenddisktypeliscombobox" + index]))
                    {
                        // The chosen disk type and the independent checkbox are combined as flags,
                        // so a disk can be both a chosen type and Independent_RW.
                        diskType = diskType | (DiskType)TALTANORUtility.ConvertStringToEnum(typeof(DiskType), Request["extenddisktypeliscombobox" + index]);
                    }

                    if (!string.IsNullOrEmpty(Request["checkbox-isextenddiskindependent" + index]))
                    {
                        diskType = diskType | DiskType.Independent_RW;
                    }
                    storageProfile.DiskType = diskType;

                    // A raw physical or raw virtual disk also gets the Raw flag. It takes its
                    // identity from the LUN field instead of a datastore and size.
                    if (DiskType.Raw_Physical.Equals(storageProfile.DiskType & DiskType.Raw_Physical) || DiskType.Raw_Virtual.Equals(storageProfile.DiskType & DiskType.Raw_Virtual))
                    {
                        storageProfile.DiskType = storageProfile.DiskType | DiskType.Raw;
                        if (!string.IsNullOrEmpty(Request["extdisktargetluncombobox" + index]))
                        {
                            // This splits the value built in InitExtendDiskTargetLun: unique id,
                            // URL-encoded device name, partition GUID, URL-encoded name, in that
                            // order. The two encoded parts are decoded so names that contain '|'
                            // survive the split.
                            string[] lunInfo = Request["extdisktargetluncombobox" + index].Split('|');
                            storageProfile.UniqueId = lunInfo[0];
                            storageProfile.DeviceName = HttpUtility.UrlDecode(lunInfo[1]);
                            storageProfile.DiskPartitionId = new Guid(lunInfo[2]);
                            storageProfile.Name = HttpUtility.UrlDecode(lunInfo[3]);
                        }
                    }
                    else
                    {
                        // For a referenced disk, the path is built by looking up each non-empty
                        // '|'-separated key of "diskpath" in the session's "filepathlevels" table
                        // and concatenating the results in order, then appending the selected disk
                        // value. For example, "a|b" with file f gives table[a] + table[b] + f.
                        if (("extendreferenced" + index) == HttpContext.Current.Request["extend_diskselete" + index])
                        {
                            string hashDiskPath = HttpContext.Current.Request["diskpath" + index];
                            string[] diskpathArray = null;
                            string realPath = string.Empty;
                            if (!string.IsNullOrEmpty(hashDiskPath))
                            {
                                diskpathArray = hashDiskPath.Split('|');
                            }

                            if (diskpathArray != null)
                            {
                                for (int j = 0; j < diskpathArray.Length; j++)
                                {
                                    if (!string.IsNullOrEmpty(diskpathArray[j]))
                                    {
                                        realPath += ((Hashtable)HttpContext.Current.Session["filepathlevels"])[diskpathArray[j]];
                                    }
                                }
                            }
                            string selectedDiskvalue = Request["selecteddiskvalue" + index];
                            storageProfile.Name = realPath + selectedDiskvalue;
                            storageProfile.ResourceType = ResourceType.DiskDrive;
                            storageProfile.Type = StorageType.ExtendedDisk;
                        }
                        if (!string.IsNullOrEmpty(Request["extenddisksize" + index]))
                        {
                            storageProfile.Size = int.Parse(Request["extenddisksize" + index]);
                        }

                        string diskpartitionId = Request["extenddiskdatastoreliscombobox" + index];
                        // Location is the datastore value after its first 32 characters. A value
                        // shorter than 32 characters makes Substring throw, and a value of exactly
                        // 32 characters gives an empty Location.
                        string diskPartitionId = diskpartitionId.Substring(32);
                        storageProfile.Location = diskPartitionId;
                    }
                    //extenddiskbusnumbercombobox2SCSI1,SCSI0
                    if (!string.IsNullOrEmpty(Request["extenddiskbusnumbercombobox" + index]))
                    {
                        // The last character is read as the bus number and the rest as the
                        // controller type name, which is parsed case-insensitively. For example,
                        // "SCSI1" gives bus 1 on SCSI. Only one digit is read, so bus numbers
                        // above 9 cannot be expressed.
                        string busnumberAndController = Request["extenddiskbusnumbercombobox" + index];
                        storageProfile.BusNumber = int.Parse(busnumberAndController.Substring(busnumberAndController.Length - 1));
                        storageProfile.ControllerType = (ControllerType)Enum.Parse(typeof(ControllerType), busnumberAndController.Substring(0, busnumberAndController.Length - 1), true);

                        // The position is read only when a bus number was posted, so a position
                        // without a bus is ignored.
                        if (!string.IsNullOrEmpty(Request["extenddiskpositioncombobox" + index]))
                        {
                            storageProfile.Position = int.Parse(Request["extenddiskpositioncombobox" + index]);
                        }
                    }

                    // A referenced existing disk is marked Connect; every other extended disk,
                    // including a raw LUN, is marked Add.
                    if (("extendreferenced" + index) == HttpContext.Current.Request["extend_diskselete" + index])
                    {
                        storageProfile.Request = ProfileRequest.Connect;
                    }
                    else
                    {
                        storageProfile.Request = ProfileRequest.Add;
                    }
                }
                storageProfileList.Add(storageProfile);
            }

        }
    }

    /// <summary>
    /// Always adds exactly one SystemDisk profile. Fields that were not posted leave it with type
    /// None plus any independent flag, size 0, and a null location and condition.
    /// </summary>
    private void UpdateSystemDiskSetting(List<StorageProfile> storageProfileList)
    {
        DiskType diskType = DiskType.None;
        if (!string.IsNullOrEmpty(HttpContext.Current.Request["systemdisktypeliscombobox"]))
        {
            diskType = (DiskType)TALTANORUtility.ConvertStringToEnum(typeof(DiskType), HttpContext.Current.Request["systemdisktypeliscombobox"]);
        }

        if (!string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-issystemdiskindependent"]))
        {
            diskType = diskType | DiskType.Independent_RW;
        }
        
        string systemDiskDataStore = null;

        int diskSize = 0;
        if (!string.IsNullOrEmpty(HttpContext.Current.Request["systemdisksize"]))
        {
            // Convert.ToInt32 throws on a non-numeric size; a missing or empty size keeps 0.
            diskSize = Convert.ToInt32(HttpContext.Current.Request["systemdisksize"]);
        }

        string condition = null;
        string dataStoreCondition = HttpContext.Current.Request["systemDiskTagFlag"];
        string systemDiskDataStoreId = HttpContext.Current.Request["systemdiskdatastoreliscombobox"];
        // When the tag flag equals the chosen datastore value, the system disk is placed by the
        // "systemdisktag" condition and not by a datastore. If both fields are absent, null equals
        // null, so the condition path is taken and may read a null tag.
        if (dataStoreCondition == systemDiskDataStoreId)
        {
            condition = HttpContext.Current.Request["systemdisktag"];
        }
        else if (!string.IsNullOrEmpty(systemDiskDataStoreId) && systemDiskDataStoreId.Length > 32)
        {
            systemDiskDataStore = systemDiskDataStoreId.Substring(32);
        }

        StorageProfile storageProfile = new StorageProfile();
        // A referenced system disk takes its name from the session path table the same way the
        // extended disks do.
        if ("referenced" == HttpContext.Current.Request["diskselected"])
        {
            #region referenced system disk
            string hashDiskPath = HttpContext.Current.Request["diskpath"];
            string[] diskpathArray = null;
            string realPath = string.Empty;
            if (!string.IsNullOrEmpty(hashDiskPath))
            {
                diskpathArray = hashDiskPath.Split('|');
            }

            if (diskpathArray != null)
            {
                for (int i = 0; i < diskpathArray.Length; i++)
                {
                    if (!string.IsNullOrEmpty(diskpathArray[i]))
                    {
                        realPath += ((Hashtable)HttpContext.Current.Session["filepathlevels"])[diskpathArray[i]];
                    }
                }
            }
            string selectedDiskvalue = HttpContext.Current.Request["selecteddiskvalue"];
            storageProfile.Name = realPath + selectedDiskvalue;
            storageProfile.ResourceType = ResourceType.DiskDrive;
            #endregion
        }
        storageProfile.Type = StorageType.SystemDisk;
        storageProfile.DiskType = MachineProfileUtility.SetDiskType(DiskType.None, diskType, DiskType.Thin, DiskType.Thick, DiskType.Independent_RW,DiskType.Independent_RO);
        storageProfile.Location = systemDiskDataStore;
        storageProfile.Size = diskSize;
        storageProfile.Condition = condition;
        storageProfileList.Add(storageProfile);
    }

    /// <summary>
    /// Builds the controls for one new extended-disk tab. Each control name ends with the posted
    /// tab number, so UpdateExtendDiskSetting can read the fields back with the same index. The
    /// bus/position choices come only from the server's current device slots, with no profile
    /// involved.
    /// </summary>
    private void ShowNewExtDisk(Hashtable serializerData)
    {
        int extendDiskNumber = int.Parse(Request["extendDiskNum"]);
        Guid vmsId = TALTANORUtility.StringToGuid(Request["vmsId"]);
        //It is the getallcomponent of the device slots
        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        DeviceSlotInformation[] deviceInfo = manager.EnumerateDeviceSlots(vmsId);
        ExtendDiskInfomation htb = new ExtendDiskInfomation();
        htb.IsExtendDiskIndependent = MachineProfileUtility.IsDiskIndependent(DiskType.None);
        htb.ExtendDiskSize = string.Empty;
        htb.ExtendDiskType = MachineProfileUtility.InitDiskTypeListComboBox("extenddisktypeliscombobox" + extendDiskNumber, DiskType.None, DiskType.ExtendedDisk);
        htb.ExtendDiskDatastore = GetDataStoreSelcet(vmsId, extendDiskNumber);
        Dictionary<string, List<string>> diskslotInfo = MachineProfileUtility.GetEnableBusNumberAndPositionDictionary(deviceInfo, null, null);
        htb.ExtendDiskBusNumber = MachineProfileUtility.GetExsitedBusNumberCombobox("extenddiskbusnumbercombobox" + extendDiskNumber, string.Empty, diskslotInfo);
        htb.ExtendDiskPosition = MachineProfileUtility.GetExsitedPositionCombobox("extenddiskpositioncombobox" + extendDiskNumber, string.Empty, string.Empty, diskslotInfo);

        serializerData.Add("extendDiskInfo", htb);
        serializerData.Add("extendDiskNum", extendDiskNumber);
    }

    /// <summary>
    /// Get the DataStores
    /// </summary>
    /// <param name="vmsId"></param>
    /// <returns></returns>
    private TALTANORMenu GetDataStoreSelcet(Guid vmsId, int diskNum)
    {
        // The disk number is appended to the combobox name so each tab's datastore field posts
        // under its own name.
        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        DiskPartitionCollection dataCollection = manager.EnumerateDataStoreByMachineId(vmsId);
        return MachineProfileUtility.InitDatastoreListComboBoxForCreateVM("extenddiskdatastoreliscombobox" + diskNum, dataCollection);
    }

    /// <summary>
    /// Get the VMS Name
    /// </summary>
    /// <param name="vmsId"></param>
    /// <returns></returns>
    private string GetVMServerName(Guid vmsId,ref string machineType)
    {
        // Get vm type.

        ZenvoNor.Model.Machine machine = vmManager.QueryMachine(vmsId);
        if (machine != null)
        {
            // HyperV is tested before Kvm, so a type with both flags reports "HyperV". Any other
            // type leaves machineType unchanged, which is empty as called from Page_Load.
            if ((machine.Type & MachineType.HyperV) == MachineType.HyperV)
            {
                machineType = "HyperV";
            }
            else if ((machine.Type & MachineType.Kvm) == MachineType.Kvm)
            {
                machineType = "Kvm";
            }

            return machine.Name;
        }
        // An unknown server gives an empty name, and the machine type is left unset.
        return "";
    }

    /// <summary>
    /// Get the vm available data stores
    /// </summary>
    /// <param name="vmsId"></param>
    /// <returns></returns>
    private TALTANORMenu InitVmfsList(Guid vmsId)
    {
        // The menu id "vmfslist" is also the form field name the "clone" branch reads.
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "vmfslist";
        menu.name = "vmfslist";

        TALTANORMenuItem noneitem = new TALTANORMenuItem();
        // The "None" entry's action is Guid.Empty in 32-digit "N" form, which the clone branch
        // parses back to Guid.Empty.
        noneitem.action = Guid.Empty.ToString("N");
        noneitem.name = Resources.Messages.Text_None;
        noneitem.id = menu.id + Guid.Empty.ToString();
        menu.Add(noneitem);

        DiskPartitionCollection dataCollection = vmManager.EnumerateDataStoreByMachineId(vmsId);
        if (dataCollection != null)
        {
            DiskPartition[] dataArray = dataCollection.ToArray();
            // Datastores are sorted by name. Null entries are skipped below, so a null never
            // becomes a menu item.
            TALTANORUtility.Sort(dataArray, "Name", false);

            foreach (DiskPartition store in dataArray)
            {
                if (store != null)
                {

                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = store.Name;
                    // The action uses "N" format, which the "clone" branch parses back with new
                    // Guid. The item id uses the default hyphenated format and is only used to
                    // tell items apart.
                    item.action = store.Identifier.ToString("N");
                    item.id = menu.id + store.Identifier.ToString();
                    menu.Add(item);
                }
            }
        }

        return menu;
    }

    /// <summary>
    /// Template list.
    /// </summary>
    private TALTANORMenu InitTemplateList(Guid vmsId)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "templatelist";
        menu.name = "templatelist";

        TALTANORMenuItem noneitem = new TALTANORMenuItem();
        noneitem.name = Resources.Messages.Text_Not_Setting;
        // The empty action posts an empty "templatelist", which Page_Load treats as "no template"
        // and handles by creating an empty VM.
        noneitem.action = "";
        menu.Add(noneitem);

        SoftwareDetail[] appliances = vmManager.EnumerateAvailableTemplateByVMServerId(vmsId);
        TALTANORUtility.Sort(appliances, "Name", false);
        if (appliances != null)
        {
            foreach (SoftwareDetail appliance in appliances)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.name = appliance.Name;
                item.action = appliance.Identifier.ToString("N");
                item.id = menu.id + appliance.Identifier.ToString();
                menu.Add(item);
            }
        }
        return menu;
    }

    /// <summary>
    /// Named machine profile list.
    /// </summary>
    private TALTANORMenu InitNamedProfileList()
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "namedProfileList";
        menu.name = "namedProfileList";

        TALTANORMenuItem noneitem = new TALTANORMenuItem();
        noneitem.action = "";
        noneitem.name = (string)GetGlobalResourceObject("Messages", "Text_Not_Setting");
        menu.Add(noneitem);

        IProfileManager manager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        MachineProfile[] machineProfiles = manager.EnumerateNamedMachineProfile();
        for (int i = 0; i < machineProfiles.Length; i++)
        {
            // Only profiles whose ResourcePoolType is None are offered. The loop reads
            // ComputerSystemProfile of every profile, so each one must have it set.
            if (machineProfiles[i].ComputerSystemProfile.ResourcePoolType == ResourcePoolType.None)
            {
                TALTANORMenuItem machineProfileItem = new TALTANORMenuItem();
                machineProfileItem.name = machineProfiles[i].ProfileName;
                machineProfileItem.action = TALTANORUtility.GuidToString(machineProfiles[i].Identifier);
                menu.Add(machineProfileItem);
            }
        }
        return menu;
    }

    /// <summary>
    /// Supplies the "show" response with a single empty NIC combobox and the default disk section,
    /// since a new machine starts from no profile.
    /// </summary>
    private Hashtable InitMachineProfile(Guid vmsId)
    {
        System.Collections.Hashtable machineProfileInfo = new System.Collections.Hashtable();

        InitNetworkInfo(vmsId, machineProfileInfo);
        machineProfileInfo.Add("diskInfo", InitDiskInfo(vmsId));

        return machineProfileInfo;

    }

    /// <summary>
    /// Init network info
    /// </summary>
    /// <param name="VMSId"></param>
    private System.Collections.Hashtable InitNetworkInfo(Guid VMSId, System.Collections.Hashtable machineProfileInfo)
    {
        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        DeviceVlanCollection deviceVlans = manager.EnumerateDeviceVlanByVMServerId(VMSId);

        TALTANORMenu nicsCombox = new TALTANORMenu();

        // Creates only NIC combobox 1 with nothing preselected. Further comboboxes are built on
        // the client or through the profile refresh.
        nicsCombox = CreateNicCombox(deviceVlans, 1, null);

        machineProfileInfo.Add("nics", nicsCombox);

        return machineProfileInfo;
    }

    /// <summary>
    /// The id and name are "virtualnetworkliscombox" plus the index, which is the field
    /// GetVirtualNetworkName reads back. The first item has an empty action, which the save path
    /// treats as "no network".
    /// </summary>
    private TALTANORMenu CreateNicCombox(DeviceVlanCollection deviceVlans, int nicIndex, String ConnectedDevice)
    {
        TALTANORMenu networkCombox = new TALTANORMenu();

        networkCombox.id = "virtualnetworkliscombox" + nicIndex;
        networkCombox.name = "virtualnetworkliscombox" + nicIndex;

        TALTANORMenuItem noneitem = new TALTANORMenuItem();
        noneitem.action = "";
        noneitem.name = Resources.Messages.Text_Not_Setting;
        networkCombox.Add(noneitem);
        bool selectedflag = false;
        if (deviceVlans != null && deviceVlans.Count > 0)
        {
            foreach (DeviceVlan vlan in deviceVlans)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();

                item.action = vlan.Name;
                item.name = vlan.Name;

                // A VLAN is preselected when its name equals ConnectedDevice exactly, so the match
                // is case-sensitive.
                if (ConnectedDevice == vlan.Name)
                {
                    item.selected = true;
                    selectedflag = true;
                }

                networkCombox.Add(item);
            }
        }
        // A connected device that is not among this server's VLANs is still added as a selected
        // item, so the profile's value is shown and posted back unchanged.
        if (!selectedflag && !string.IsNullOrEmpty(ConnectedDevice))
        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.action = ConnectedDevice;
            item.selected = true;
            item.name = ConnectedDevice;
            networkCombox.Add(item);
        }
        return networkCombox;
    }

    /// <summary>
    /// Init disk source.
    /// </summary>
    /// <param name="vmsId"></param>
    /// <returns></returns>
    private System.Collections.Hashtable InitDiskInfo(Guid vmsId)
    {
        System.Collections.Hashtable htb = new System.Collections.Hashtable();

        List<ExtendDiskInfo> extendDiskInfos = new List<ExtendDiskInfo>();

        //It is the getallcomponent of the device slots
        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        DiskPartitionCollection diskPartitionList = manager.EnumerateDataStoreByMachineId(vmsId);
        DeviceSlotInformation[] device = manager.EnumerateDeviceSlots(vmsId);
        int extendId = 0;
        //It is the enable bus number and position
        Dictionary<string, List<string>> deviceInfo = MachineProfileUtility.GetEnableBusNumberAndPositionDictionary(device, null, null);
        htb.Add("extendDiskMaxTabNum", CustomConfigManager.Instance.GetIntValue("Common", "ExtendDisk.Max", 6));
        // The list is always empty at this point, so exactly one default tab numbered 1 is always
        // added.
        if (extendDiskInfos.Count == 0)
        {
            extendId += 1;
            extendDiskInfos.Add(MachineProfileUtility.InitExtendDiskInfoForCreateVM(extendId, null, diskPartitionList,deviceInfo,true));
        }
        htb.Add("extendDiskInfo", extendDiskInfos);
        // Unlike the profile-based version, this sends no "systemDiskSize", so the client's size
        // field keeps its own default.
        htb.Add("systemDiskType", MachineProfileUtility.InitDiskTypeListComboBox("systemdisktypeliscombobox", DiskType.None, DiskType.SystemDisk));
        htb.Add("isSystemDiskIndependent", MachineProfileUtility.IsDiskIndependent(DiskType.None));
        htb.Add("systemDiskDatastore", MachineProfileUtility.InitDatastoreListComboBoxForCreateVM("systemdiskdatastoreliscombobox", diskPartitionList));

        return htb;
    }

    /// <summary>
    /// Offers only LUNs whose status is Clean. Each item's label is built from a message resource
    /// with the LUN's name and its size converted to GB. The action joins the unique id,
    /// URL-encoded device name, partition GUID and URL-encoded name with '|', which
    /// UpdateExtendDiskSetting splits in the same order.
    /// </summary>
    private TALTANORMenuItem[] InitExtendDiskTargetLun(Guid vmsId)
    {
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        LunSetting[] globalLunSettings = manager.EnumerateLunSetting(vmsId);

        List<TALTANORMenuItem> menuItems = new List<TALTANORMenuItem>();
        foreach (LunSetting lun in globalLunSettings)
        {
            if (LunStatus.Clean.Equals(lun.LunStatus))
            {
                TALTANORMenuItem lunItem = new TALTANORMenuItem();
                lunItem.name = string.Format((string)GetGlobalResourceObject("Messages", "ErrorMachineStatus_OneParameter"),
                    lun.Name, TALTANORUtility.ChangeUnitMBToGB(lun.Size) + (string)GetGlobalResourceObject("Messages", "Text_Unit_GB"));

                lunItem.action = lun.UniqueId + "|" + System.Web.HttpUtility.UrlEncode(lun.DeviceName) + "|" + lun.DiskPartitionId.ToString() + "|" + System.Web.HttpUtility.UrlEncode(lun.Name);
                menuItems.Add(lunItem);
            }
        }

        return menuItems.ToArray();
    }
}
