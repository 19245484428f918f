/*
 * Collects host facts from a Hyper-V server over WMI and caches them in fields of this partial
 * class: hardware UUID, OS version bucket, CPU and memory totals, physical NICs, Fibre Channel
 * WWNs, the MAC address range, default VHD paths, and virtual switches with their VLANs.
 * InitializeScope builds five ManagementScope objects from the manager's credentials, and Clear
 * sets them back to null. Switch data is built in two steps: GetVLANList reads port VLANs from WMI
 * classes chosen by IsLaterWS2012R2, then UpdateVirtualSwitch attaches them to each switch and, on
 * those later hosts, merges port-group entries read from the registry. The remaining methods map
 * model machines to VM instance GUIDs through vmtable or setting-data queries keyed on the BIOS
 * GUID.
 */
using System;
using System.Management;
using System.Security.Permissions;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// A class to manage HpperV server.
    /// </summary>
    internal partial class HyperVScope : HyperVWMIBase, IHyperVMachine
    {
        /// <summary>Get UUID from HyperV server.</summary>
        private void UpdateUUID()
        {
            // Each instance reached sets productname, so the name comes from the last instance
            // read before the loop stops. The loop stops at the first non-empty UUID string,
            // whether or not that string parses.
            using (ManagementObjectCollection moc = HyperVWMI.GetSelectedInstances(this.Win32Scope, CLASS_WIN32_COMPUTER_SYSTEM_PRODUCT))
            {
                foreach (ManagementObject mo in moc)
                {
                    using (mo)
                    {
                        this.productname = GetString(mo, PROPERTY_NAME);
                        string uuidstr = GetString(mo, PROPERTY_UUID);
                        if (!string.IsNullOrEmpty(uuidstr))
                        {
                            try
                            {
                                // The raw string is passed through Converter.GUIDOrderChange
                                // before it is parsed. If parsing fails, the general catch below
                                // ends the loop and leaves uuid unchanged, so later instances are
                                // never tried.
                                this.uuid = new Guid(Converter.GUIDOrderChange(uuidstr));
                                break; //first uuid will be used
                            }
                            catch (System.Threading.ThreadAbortException)
                            {
                                // A thread abort is rethrown so that the catch-all below does not
                                // treat it as a bad UUID.
                                throw;
                            }
                            catch (Exception)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // This tests the field, not a local variable. A value stored by an earlier successful
            // call still passes, even if this query found nothing.
            if (uuid == Guid.Empty)
            {
                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_UUID, this.hostname));
            }
        }

        /// <summary>Update OS information from HyperV server</summary>
        internal void UpdateOSInfo()
        {
            // get hostname and OS version
            using (ManagementObject mo = HyperVWMI.GetOperatingSystem(this))
            {
                osname = GetString(mo, PROPERTY_CAPTION);
                osversion = GetString(mo, PROPERTY_VERSION);
                // A trailing backslash is added so callers can append a path directly. For
                // example, a value of C: becomes C:\.
                systemDrive = GetString(mo, PROPERTY_SYSTEM_DRIVE) + @"\";
                // Local time and last boot time come from the same OS object, which is what
                // GetElapsedTime subtracts.
                this.localDateTime = GetDatetime(mo, PROPERTY_LOCAL_DATE_TIME);
                TraceAll.Log("OS Version: {0}", osversion);

                this.lastBootUpTime = GetDatetime(mo, PROPERTY_LAST_BOOT_UP_TIME);
            }

            // Refresh DynamicMemoryStatus
            CheckDynamicMemoryStatus();

            // The boot time is logged after CheckDynamicMemoryStatus runs, but the value logged is
            // the one read from the OS object above.
            TraceAll.Log("LastBootUpTime: {0} ({1})", this.lastBootUpTime, this.hostname);

            // Version(string) needs at least major.minor and throws otherwise. Example: 6.3.9600
            // is at least 6.3 and below 10.0, so it maps to Windows2012R2.
            Version currentver = new Version(OSVersion);
            Version windows2008r2Ver = new Version(6, 1);
            Version windows2012Ver = new Version(6, 2);
            Version windows2012R2Ver = new Version(6, 3);
            Version windows2016Ver = new Version(10, 0);

            // Each range is half-open, from one boundary up to but not including the next, so
            // every version at or above 6.1 falls into exactly one bucket.
            if (currentver.CompareTo(windows2008r2Ver) >= 0 && currentver.CompareTo(windows2012Ver) < 0)
            {
                this.currentOSVersion = WindowsOSVersion.Windows2008R2;
            }
            else if (currentver.CompareTo(windows2012Ver) >= 0 && currentver.CompareTo(windows2012R2Ver) < 0)
            {
                this.currentOSVersion = WindowsOSVersion.Windows2012;
            }
            else if (currentver.CompareTo(windows2012R2Ver) >= 0 && currentver.CompareTo(windows2016Ver) < 0)
            {
                this.currentOSVersion = WindowsOSVersion.Windows2012R2;
            }
            else if (currentver.CompareTo(windows2016Ver) >= 0)
            {
                // Every version from 10.0 upward, including later releases, is bucketed as
                // Windows2016.
                this.currentOSVersion = WindowsOSVersion.Windows2016;
            }else
            {
                // Versions below 6.1, such as 6.0, end up here.
                this.currentOSVersion = WindowsOSVersion.Unknown;
            }
        }

        /// <summary>Get a difference Local time to LastUp date time</summary>
        /// <returns>Time</returns>
        internal TimeSpan GetElapsedTime()
        {
            // This uses the two values cached by the last UpdateOSInfo call, so the result does
            // not advance until UpdateOSInfo runs again.
            return this.localDateTime - this.lastBootUpTime;
        }
        
        /// <summary>Check whether OS of HyperV is version 1 or not.</summary>
        /// <returns>Return true if OS of HyperV is version 1, and return false if it's not.</returns>
        internal bool IsVersion1()
        {
            // This builds the prefix 6.0 and tests it against the raw version string. Example:
            // 6.0.6002 returns true and 6.1.7601 returns false.
            string osVersionCheck = string.Format("{0}.{1}", 6u, 0u);
            return this.osversion.StartsWith(osVersionCheck);
        }

        /// <summary>Update volume list in HyperV</summary>
        internal void UpdateVolumeList()
        {
            // Mounted volumes, raw device mapping volumes and SMB datastores are each refreshed on
            // every call.
            this.volumeList = GetMountedVolumeList();
            this.rawDeviceMappingVolumeList = GetRawDeviceMappingVolumes();
            UpdateSMBDatastore();

            // A pending volume from createSettingVolumeInfo is appended only after the list has
            // been rebuilt, so the rebuild cannot discard it. It is then reset, so it is added to
            // one refresh only.
            if (!String.IsNullOrEmpty(this.createSettingVolumeInfo.Name))
            {
                this.volumeList.Add(this.createSettingVolumeInfo);
                this.createSettingVolumeInfo = new VolumeInfo();
            }
        }

        /// <summary>Update HBA list in HyperV.</summary>
        internal void UpdateHBAInfo()
        {
            // The list is replaced before querying. After a failure it holds only the HBAs added
            // before the exception, not entries from an earlier call.
            hbaList = new List<HBAInfo>();
            try
            {
                using (ManagementObjectCollection moc = HyperVWMI.GetSelectedInstances(WMIScope, CLASS_MSFC_FIBRE_PORT_HBA_ATTRIBUTES))
                {
                    foreach (ManagementObject mo in moc)
                    {
                        using (mo)
                        {
                            // The port attributes are an embedded WMI object. Ports without one
                            // are logged and skipped rather than added with empty WWNs.
                            using (ManagementBaseObject attributesObj = (ManagementBaseObject)mo[PROPERTY_ATTRIBUTES])
                            {
                                if (attributesObj == null)
                                {
                                    Debug.Log("The attributes of Fibre Port is not existed. Host Name:{0}", this.Hostname);
                                }
                                else
                                {
                                    HBAInfo hba = new HBAInfo();
                                    // WWPN and WWNN arrive as byte arrays and are converted to
                                    // names by Converter.ToWWNName.
                                    byte[] nPortWWN = (byte[])attributesObj[PROPERTY_WWPN];
                                    hba.WWPN = Converter.ToWWNName(nPortWWN);

                                    byte[] nNodeWWN = (byte[])attributesObj[PROPERTY_WWNN];
                                    hba.WWNN = Converter.ToWWNName(nNodeWWN);

                                    Debug.Log("WWPN:{0},WWNN:{1}", hba.WWPN, hba.WWNN);

                                    hbaList.Add(hba);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including the WMI class being absent on hosts without Fibre
                // Channel, is only logged, so callers never see an HBA failure.
                Debug.Log("FC Card is not supported on this Hyper-V host,WWN's collect is skipped.error:{0}", ex.Message);
            }
        }
        
        /// <summary>Update Mac address range</summary>
        internal void UpdateMacAddressRange()
        {
            try
            {
                // The fields are passed as out arguments, so GetMacBoundary writes them directly.
                // On failure they keep their prior values unless GetMacBoundary had already
                // written them.
                HyperVWMI.GetMacBoundary(out macAddressRangeMin, out macAddressRangeMax, this.Scope);
                // X012 prints each bound as 12 uppercase hex digits. For example, 255 is shown as
                // 0000000000FF.
                Debug.Log("The MAC address range : {0} - {1} ",
                string.Format("{0:X012}", macAddressRangeMin), string.Format("{0:X012}", macAddressRangeMax));
            }
            catch (Exception ex)
            {
                // A failure is only traced, so the caller carries on with whatever range the
                // fields already hold.
                TraceAll.Log("Failed to update MAC adress range boundary. Server Name:{0} Error Message:{1}", this.hostname, ex.Message);
            }
        }
        
        /// <summary>Get memory usage(MB)</summary>
        /// <returns>Memory usage(MB)</returns>
        internal int GetMemoryUsage()
        {
            using (ManagementObject mo = HyperVWMI.GetOperatingSystem(this))
            {
                // Both WMI properties are in kilobytes, so the difference divided by 1024 gives
                // megabytes. Example: (16777216 - 8388608) / 1024 = 8192 MB in use.
                return (int)((GetValue<ulong>(mo, PROPERTY_TOTAL_VISIBLE_MEMORY_SIZE) - GetValue<ulong>(mo, PROPERTY_FREE_PHYSICAL_MEMORY)) / 1024);
            }

        }
        
        /// <summary>Update CPU and Memory infromatrion.</summary>
        internal void UpdateCPUMem()
        {
            // Update CPU.

            int coun_pCPU = 0; //  Num of physical cpu.
            // The count of logical processors is summed over all processor instances.
            int coun_lCPU = 0;

            // The count of cores is summed over all processor instances.
            int count_core = 0;

            string[] cpuPropertiesToGet = new string[] {
                PROPERTY_NAME,
                PROPERTY_MAX_CLOCK_SPEED,
                PROPERTY_CURRENT_CLOCK_SPEED,
                PROPERTY_VERSION,
                PROPERTY_NUMBER_OF_CORES,
                PROPERTY_NUMBER_OF_LOGICAL_PROCESSORS
            };
            // The SelectQuery fetches only the listed properties, so any property read in the loop
            // must also appear in cpuPropertiesToGet.
            WqlObjectQuery cpuQuery = new SelectQuery(CLASS_WIN32_PROCESSOR, null, cpuPropertiesToGet);
            using (ManagementObjectCollection cpuMoc = HyperVWMI.GetInstances(this.Win32Scope,cpuQuery))
            {
                // The name, clock speeds and version are overwritten on each instance, so the last
                // processor's values remain. The counts are summed across instances.
                foreach (ManagementObject cpuMo in cpuMoc)
                {
                    using (cpuMo)
                    {
                        //Get CPU infomation.
                        CPUname = GetString(cpuMo, PROPERTY_NAME);
                        maxclockspeed = GetValue<uint>(cpuMo, PROPERTY_MAX_CLOCK_SPEED);
                        currentclockspeed = GetValue<uint>(cpuMo, PROPERTY_CURRENT_CLOCK_SPEED);
                        cpuversion = GetString(cpuMo, PROPERTY_VERSION);

                        // Update the number of CPU.
                        count_core += (int)GetValue<uint>(cpuMo, PROPERTY_NUMBER_OF_CORES);
                        coun_lCPU += (int)GetValue<uint>(cpuMo, PROPERTY_NUMBER_OF_LOGICAL_PROCESSORS);
                        // Each Win32_Processor instance counts as one physical processor. Example:
                        // two sockets with 8 cores and 16 logical processors each give 2, 16 and
                        // 32.
                        ++coun_pCPU;
                    }
                }
            }
            // The counts are stored only after the loop completes, so an exception during the
            // query leaves the previous counts in place.
            this.CPUnumberofphysicalprocessors = coun_pCPU;
            this.CPUnumberofcores = count_core;
            this.CPUnumberoflogicalprocessors = coun_lCPU;

            // Update Mem.
            ulong mem_quantity = 0;

            using (ManagementObjectCollection physicalMemMoc = HyperVWMI.GetSelectedInstances(this.Win32Scope, CLASS_WIN32_PHYSICAL_MEMORY))
            {
                foreach (ManagementObject physicalMemMo in physicalMemMoc)
                {
                    using (physicalMemMo)
                    {
                        // Capacity is in bytes per module. Example: two 8589934592-byte modules
                        // add up to 17179869184.
                        mem_quantity += GetValue<ulong>(physicalMemMo, PROPERTY_CAPACITY);
                    }
                }
            }
            this.MEMsize = mem_quantity;

            // The logical processor count is what gets logged as the CPU quantity.
            TraceAll.Log("CPU Quantity: {0}, Memory Quantity: {1}.", coun_lCPU, mem_quantity);
        }

        /// <summary>Get CPU load.</summary>
        /// <returns>CPU load</returns>
        internal ulong GetCPULoad()
        {
            //to get cpu occupancy percent. 
            string[] propToGet = new string[] {
                PROPERTY_TOTAL_RUN_TIME
            };
            // Only the aggregate _Total instance is requested, and only its total run time
            // property.
            WqlObjectQuery query = new SelectQuery(CLASS_WIN32_PERF_HVLPROCESSOR, "Name='_Total'", propToGet);

            // The performance object is read from win32scope directly, not through the Win32Scope
            // property used elsewhere.
            using (ManagementObject perfMo = HyperVWMI.GetInstance(this.win32scope,query))
            {
                // for get cpuload percent
                if (perfMo != null)
                {
                    // The value is returned as read, with no scaling. The unboxing cast requires
                    // WMI to return the property as a ulong.
                    return (ulong)perfMo[PROPERTY_TOTAL_RUN_TIME];
                }
            }
            // If no _Total instance exists, the method reports 0 instead of throwing.
            return 0;
        }

        /// <summary>Update NIC in HyperV</summary>
        private void UpdateNIC()
        {
            // Matches are collected in a local list and published as an array at the end, so a
            // failed query leaves the previous array untouched.
            List<PhysicalNicInfo> tmpniclist = new List<PhysicalNicInfo>();
            using (ManagementObjectCollection moc = HyperVWMI.GetSelectedInstances(this.Win32Scope, CLASS_WIN32_NETWORK_ADAPTER))
            {
                foreach (ManagementObject mo in moc)
                {
                    using (mo)
                    {
                        // The nullable check comes first, so adapters with no type id are skipped
                        // before GetValue reads them. Only type id 0 is kept, and adapters whose
                        // manufacturer is exactly Microsoft are excluded.
                        if (GetNullableValue<ushort>(mo, PROPERTY_ADAPTER_TYPE_ID).HasValue &&
                            GetValue<ushort>(mo, PROPERTY_ADAPTER_TYPE_ID) == 0 &&
                            GetString(mo, PROPERTY_MANUFACTURER) != "Microsoft")
                        {
                            PhysicalNicInfo nic = new PhysicalNicInfo();
                            nic.Name = GetString(mo, PROPERTY_NAME);
                            nic.Mac = GetString(mo, PROPERTY_MAC_ADDRESS);
                            Debug.Log("Found physical NIC: {0} {1}({2}).",
                                GetString(mo, PROPERTY_SERVICE_NAME),
                                nic.Name,
                                nic.Mac);
                            tmpniclist.Add(nic);
                        }
                    }
                }
            }
            // The whole array is replaced, so adapters removed from the host disappear on the next
            // refresh.
            physicalniclist = tmpniclist.ToArray();
        }

        /// <summary>Update VHD path</summary>
        /// <returns>Return true if succeeded to update VHD path, and return false if it failed.</returns>
        internal bool UpdateVHDPath()
        {
            // Only the first matching service setting instance is used.
            using (ManagementObject mo = HyperVWMI.GetSelectedInstance(
                this.Scope, CLASS_MSVM_VIRTUAL_SYSTEM_MANAGEMENT_SERVICE_SETTING_DATA))
            {
                if (mo != null)
                {
                    // A trailing backslash is added when missing, so both paths always end in one
                    // and can be joined with file names.
                    string newVHDPath = GetString(mo, PROPERTY_DEFAULT_VIRTUAL_HARD_DISK_PATH);
                    if (!newVHDPath.EndsWith(@"\"))
                    {
                        //HyperV OS1 windows2008r2
                        newVHDPath = newVHDPath + @"\";
                    }
                    if (this.defaultVHDPath != newVHDPath)
                    {
                        this.defaultVHDPath = newVHDPath;
                    }
                    TraceAll.Log("Default VHD path: {0}", newVHDPath);

                    // The external data root is normalised in the same way as the VHD path.
                    string newExternalDataPath = GetString(mo, PROPERTY_DEFAULT_EXTERNAL_DATA_ROOT);
                    if (!newExternalDataPath.EndsWith(@"\"))
                    {
                        newExternalDataPath = newExternalDataPath + @"\";
                    }
                    if (this.defaultExternalDataRoot != newExternalDataPath)
                    {
                        this.defaultExternalDataRoot = newExternalDataPath;
                    }
                    TraceAll.Log("Default external data root: {0}", newExternalDataPath);
                    // The method returns true only when the settings instance existed and both
                    // paths were stored.
                    return true;
                }
                else
                {
                    // With no settings instance, both paths are cleared to null and the method
                    // returns false. Callers must handle null paths after a false result.
                    this.defaultVHDPath = null;
                    this.defaultExternalDataRoot = null;
                }
            }
            
            return false;

        }

        /// <summary>Update VLAN info on HyperV</summary>
        private void UpdateVirtualSwitch()
        {
            // The VLAN map is built once, before switches are enumerated, and every switch looks
            // up its ports in it.
            List<VirtualSwitchData> vslist = new List<VirtualSwitchData>();
            Dictionary<String, Dictionary<string, VlanInfo>> vsInfoList = GetVLANList();

            using (ManagementObjectCollection moc = GetVirtualSwitch())
            {
                foreach (ManagementObject mo in moc)
                {
                    using (mo)
                    {
                        VirtualSwitchData virtualswitch = new VirtualSwitchData();
                        // The switch object and the whole VLAN map are handed to
                        // UpdateVLANInSwitch, which returns this switch's VLAN list.
                        virtualswitch.VLANList = UpdateVLANInSwitch(mo, vsInfoList);
                        string vsName = GetString(mo, PROPERTY_NAME);
                        virtualswitch.Name = vsName;
                        virtualswitch.ElementName = GetString(mo, PROPERTY_ELEMENT_NAME);
                        virtualswitch.Caption = GetString(mo, PROPERTY_CAPTION);
                        // Get MAC connected to virtual Switch.
                        virtualswitch.ConnectedMACAddress = this.GetConnectedMACAddress(vsName);
                        // Each switch is added even if its VLAN list or MAC lookup comes back
                        // empty.
                        vslist.Add(virtualswitch);
                    }
                }
            }
            
            //Since WS2012R2, VLAN Data is stored in registry.
            if (this.IsLaterWS2012R2)
            {
                // The list is passed by ref, but only the VLANList of each entry is changed.
                // Registry data is merged only on hosts where IsLaterWS2012R2 is true.
                UpdateVLANInRegistry(ref vslist);
            }
            
            // The field is replaced in one assignment after all switches, and any registry merge,
            // are complete.
            this.virtualswitch = vslist.ToArray();

        }

        /// <summary>Update VLAN Data from registry</summary>
        /// <param name="vslist">VirtualSwitchData</param>
        private void UpdateVLANInRegistry(ref List<VirtualSwitchData> vslist)
        {
            // This maps each registry subkey to the VLAN entries found under it.
            Dictionary<string, List<DeviceVLANData>> vmVinfo = new Dictionary<string, List<DeviceVLANData>>();
            // Get vlan data from registry.
            List<string> osub = HyperVWMI.EnumKey(this,REGISTRY_PATH_FOR_PORT_GROUP);

            foreach (string sub in osub)
            {
                // Only value names starting with PORT_GROUP_NAME_PREFIX are used. The rest of the
                // name becomes the VLAN name, for example a prefix followed by Web gives Web.
                List<string> valueName = HyperVWMI.EnumerateValues(this, sub);
                foreach (string value in valueName)
                {
                    if (value.StartsWith(PORT_GROUP_NAME_PREFIX))
                    {
                        DeviceVLANData vlaninfo = new DeviceVLANData();
                        String vlanName = value.Substring(PORT_GROUP_NAME_PREFIX.Length);
                        // The default of -1 marks a value that could not be read, and such values
                        // are skipped. Zero is classified as a native VLAN and any other ID as a
                        // normal one.
                        int vlanid = Convert.ToInt32(HyperVWMI.GetDWORDValue(this, sub, value, -1));
                        if (vlanid != -1)
                        {
                            vlaninfo.Name = vlanName;
                            vlaninfo.VLANID = vlanid;
                            vlaninfo.Type = vlanid == 0 ? VlanType.UplinkNativeVlan : VlanType.UplinkNormalVlan;
                            List<DeviceVLANData> vlanresult = null;

                            // The subkey's list is created on its first VLAN, so subkeys with no
                            // usable values never get an entry.
                            if (!vmVinfo.TryGetValue(sub, out vlanresult))
                            {
                                vlanresult = new List<DeviceVLANData>();
                                vmVinfo.Add(sub, vlanresult);
                            }
                            vlanresult.Add(vlaninfo);
                        }
                    }
                }
            }

            // Merge Vlan info from WMI WQL into registry.
            foreach (VirtualSwitchData vs in vslist)
            {
                // These are the names already present from the WMI query, used below to drop
                // duplicates coming from the registry.
                List<string> vlanElementNameList = new List<string>();
                foreach (DeviceVLANData v in vs.VLANList)
                {
                    vlanElementNameList.Add(v.Name);
                }

                List<DeviceVLANData> vlaninfolist = null;
                // The lookup key is vs.Name. Registry entries attach only to a switch whose Name
                // equals the subkey string returned by EnumKey.
                if (vmVinfo.TryGetValue(vs.Name, out vlaninfolist) &&
                    vlaninfolist != null)
                {
                    // Registry entries whose name already exists in the WMI list are dropped.
                    // Example: WMI has A and the registry has A and B, so only B is appended.
                    vlaninfolist.RemoveAll(item => vlanElementNameList.Contains(item.Name));

                    vs.VLANList.AddRange(vlaninfolist);
                }
            }
        }

        /// <summary>Get virtual switch list.</summary>
        /// <returns>Key:VS name,Value:PortName.</returns>
        private Dictionary<string,string> GetVirtualSwitchList()
        {
            //Ex:
            // Key     : Microsoft:Hyper-V:Virtual Switch:8534C4BB-5871-45DC-939A-EA5909DDCAF7
            // Value   : element name of the virtual switch
            Dictionary<string, string> vsList = new Dictionary<String, string>();
            // This maps each switch's Name to its ElementName.
            using (ManagementObjectCollection moc = GetVirtualSwitch())
            {
                foreach (ManagementObject mo in moc)
                {
                    using (mo)
                    {
                        // Dictionary.Add throws ArgumentException if two switches report the same
                        // Name.
                        vsList.Add(GetString(mo, PROPERTY_NAME),
                            GetString(mo, PROPERTY_ELEMENT_NAME));
                    }
                }
            }
            return vsList;
        }

        /// <summary>Get vlan list</summary>
        /// <returns>VirtualSwitchList Dictionary key VSName List[port,vlan]</returns>
        private Dictionary<String, Dictionary<string, VlanInfo>> GetVLANList()
        {
            Dictionary<String, Dictionary<string, VlanInfo>> virtualSwitchInfoList = new Dictionary<String, Dictionary<string, VlanInfo>>();
            // Later hosts read port allocation settings in the v2 style. Older hosts read VLAN
            // endpoint setting data and parse the switch and port out of InstanceID.
            if (this.IsLaterWS2012R2)
            {
                using (ManagementObjectCollection ethernetPortCollection = HyperVWMI.GetSelectedInstances(this.Scope, CLASS_MSVM_ETHERNET_PORT_ALLOCATION_SETTING_DATA))
                {
                    foreach (ManagementObject ethernetPortMo in ethernetPortCollection)
                    {
                        try
                        {
                            using (ethernetPortMo)
                            {
                                // Only the first HostResource path is examined. Ports without host
                                // resources are skipped.
                                string[] hostResource = (string[])ethernetPortMo[PROPERTY_HOSTRESOURCE];
                                if (hostResource != null)
                                {
                                    string creationClassName = GetPropertyFromWMIPath(hostResource[0], PROPERTY_CREATION_CLASS_NAME);
                                    // Only allocations whose host resource is a virtual ethernet
                                    // switch are kept. This filters out ports connected to other
                                    // resource types.
                                    if (creationClassName.Equals(CLASS_MSVM_VIRTUAL_ETHERNET_SWITCH))
                                    {
                                        string vsName = GetPropertyFromWMIPath(hostResource[0], PROPERTY_NAME);
                                        string portName = GetString(ethernetPortMo, PROPERTY_INSTANCEID);
                                        VlanInfo vlan = new VlanInfo();
                                        vlan.PortElementName = GetString(ethernetPortMo, PROPERTY_ELEMENT_NAME);
                                        // A port keeps VLAN ID 0 when no VLAN setting is
                                        // associated with it.
                                        vlan.VlanID = 0;
                                        // The VLAN setting is found by following the association
                                        // class from the port allocation object.
                                        using (ManagementObject vlanMo = HyperVWMI.GetRelatedInstance(
                                            this.Scope,
                                            ethernetPortMo,
                                            CLASS_MSVM_ETHERNET_SWITCH_PORT_VLAN_SETTING_DATA,
                                            CLASS_MSVM_ETHERNET_PORT_SETTING_DATA_COMPONENT))
                                        {
                                            if (vlanMo != null)
                                            {
                                                vlan.VlanID = Convert.ToInt32(vlanMo[PROPERTY_ACCESS_VLAN_ID]);
                                            }
                                        }
                                        // The switch name comes from the host resource path, and
                                        // the port key is the allocation InstanceID.
                                        this.SetVirtualSwitchList(vsName, portName, vlan, ref virtualSwitchInfoList);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors are caught per port, so one bad port, including a duplicate
                            // port key, is logged and the rest are still collected.
                            Debug.Log("Error in get EthernetPortAllecationSettingData property: {0}", ex.Message);
                        }
                    }

                }
            }
            else
            {
                // VLANProperties limits the columns fetched from the endpoint setting data.
                WqlObjectQuery selectVlanQuery = new SelectQuery(CLASS_MSVM_VLAN_ENDPOINT_SETTING_DATA, null, VLANProperties);
                using (ManagementObjectCollection moc = HyperVWMI.GetInstances(this.Scope, selectVlanQuery))
                {
                    foreach (ManagementObject vlanMo in moc)
                    {
                        try
                        {
                            using (vlanMo)
                            {
                                string portVlanId = (string)vlanMo[PROPERTY_INSTANCEID];
                                string vsKey;
                                string portKey;
                                // Entries whose InstanceID does not match the expected four-part
                                // form are logged and skipped.
                                if (!this.AnalyseID(portVlanId, out vsKey, out portKey))
                                {
                                    Debug.Log("Error in get VLANEndSettingData property: {0}", portVlanId);
                                    continue;
                                }

                                VlanInfo vlan = new VlanInfo();
                                // On this path the VLAN comes from the access VLAN property of the
                                // endpoint itself.
                                vlan.VlanID = Convert.ToInt32(vlanMo[PROPERTY_ACCESS_VLAN]);
                                // The port element name needs a separate lookup by port key,
                                // because the endpoint object does not carry it.
                                vlan.PortElementName = this.GetSwitchPortElementNameByName(portKey);

                                this.SetVirtualSwitchList(vsKey, portKey, vlan, ref virtualSwitchInfoList);
                            }
                        }
                        catch (Exception ex)
                        {
                            // As on the newer path, a failure affects only this endpoint.
                            Debug.Log("Error in get VLANEndSettingData property: {0}", ex.Message);
                        }
                    }
                }
            }
            return virtualSwitchInfoList;

        }

        /// <summary>Set virtual switch list.</summary>
        /// <param name="vs">Virtual switch name</param>
        /// <param name="port">Port name</param>
        /// <param name="vlan">VlanInfo</param>
        /// <param name="vslist">VirtualSwitchList</param>
        private void SetVirtualSwitchList(string vs, string port, VlanInfo vlan, ref Dictionary<string, Dictionary<string, VlanInfo>> vslist)
        {
            Dictionary<string, VlanInfo> portInfo = null;
            // The inner dictionary for a switch is created the first time one of its ports is
            // added.
            if (!vslist.TryGetValue(vs, out portInfo))
            {
                portInfo = new Dictionary<string, VlanInfo>();
                vslist.Add(vs, portInfo);
            }
            // A second entry with the same port key throws ArgumentException, which GetVLANList
            // catches and logs.
            portInfo.Add(port, vlan);
        }

        /// <summary>Get PortGroup Name</summary>
        /// <param name="portName">Virtualswitch Port name</param>
        /// <returns>PortGroup Name</returns>
        internal string GetPortGroupName(string portName)
        {
            // This uses the same version split as GetVLANList: allocation setting data on later
            // hosts, and the switch port object otherwise.
            if (this.IsLaterWS2012R2)
            {
                string whereCondition = Condition(PROPERTY_INSTANCEID, portName);
                // The allocation is matched by its InstanceID, which is the port key that
                // GetVLANList stores.
                using (ManagementObject mo = HyperVWMI.GetSelectedInstance(this.Scope, CLASS_MSVM_ETHERNET_PORT_ALLOCATION_SETTING_DATA, whereCondition))
                {
                    return GetString(mo, PROPERTY_ELEMENT_NAME);
                }
            }
            else
            {
                using (ManagementObject switchPortMo = GetSwitchPortByName(portName))
                {
                    // On older hosts the element name is read directly from the switch port looked
                    // up by name.
                    return switchPortMo[PROPERTY_ELEMENT_NAME].ToString();
                }
            }
        }

        /// <summary>Get virtual switch name and port name from ID.</summary>
        /// <param name="id">virtual switch name ':' port name</param>
        /// <param name="vs">Virtual switch name</param>
        /// <param name="port">Port name</param>
        /// <returns>Return true if succeeded to get virutual switch name from ID. Return false if it failed.</returns>
        private bool AnalyseID(string id,out string vs ,out string port){
            // Both out values are null whenever the method returns false.
            vs = null;
            port = null;
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }
            // The split is on both colon and backslash. Example: Microsoft:NetworkVSP:SW1\P1 gives
            // four parts, so vs is SW1 and port is P1. Any further colon or backslash changes the
            // count and the parse fails.
            string[] splitVlanID = id.Split(':','\\');
            if (splitVlanID.Length != 4 ||
                splitVlanID[0] != "Microsoft" ||
                splitVlanID[1] != "NetworkVSP")
            {
                return false;
            }
            vs = splitVlanID[2];
            port = splitVlanID[3];
            return true;
        }

        /// <summary>Check connection to HyperV</summary>
        internal void CheckConnection()
        {
            try
            {
                // The check runs against the virtual system management service class in Scope.
                HyperVWMI.CheckConnection(this.Scope, CLASS_MSVM_VIRTUAL_SYSTEM_MANAGEMENT_SERVICE);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Scopes are cleared before rethrowing, so IsConnected reports false afterwards.
                // Exception types other than these two propagate without clearing.
                Clear();
                throw;
            }
            catch (UnauthorizedAccessException)
            {
                Clear();
                throw;
            }
        }

        /// <summary>Whether scopes are crated or not</summary>
        /// <returns>If scopes are crated, return true, otherwise return flase</returns>
        internal bool IsConnected()
        {
            // Only scopeV1 is tested. This works because Clear nulls all scopes together and
            // InitializeScope sets all of them.
            return this.scopeV1 != null;
        }

        /// <summary>Clear scopes</summary>
        internal void Clear()
        {
            // The guard is on scopeV1 alone. If it is already null, the other scopes and
            // ImageManagementService are left as they are.
            if (this.scopeV1 != null)
            {
                Debug.Log("Clearing Scope: " + this.manager.HostName);
                this.scopeV1 = null;
                this.win32scope = null;
                this.scopeV2 = null;
                this.scopeLBFO = null;
                this.wmiscope = null;
                // ImageManagementService is dropped together with the scopes.
                this.ImageManagementService = null;
            }
        }

        /// <summary>Create scopes to connect WMI of HyperV</summary>
        private void InitializeScope()
        {
            // The scope objects are created here, but the ManagementScope constructor does not
            // connect, so credential errors surface only on the first query.
            Debug.Log("Creating Scope: " + this.manager.HostName);
            // If either credential is missing, both are copied from the cluster manager into
            // this.manager, so the change persists beyond this call.
            if (string.IsNullOrEmpty(this.manager.UserId) || string.IsNullOrEmpty(this.manager.Password))
            {
                ZenvoNor.Model.Manager clusterManager = DaoUtility.GetClusterManagerByHostManager(this.manager);
                if (clusterManager == null)
                {
                    // A host manager with no cluster manager is logged as corrupted data and the
                    // method throws, before any scope is created.
                    Warning.Log("Corrupted CMDB");
                    throw new OperationException(Resources.MSG_NOT_FOUND_MANAGER);
                }
                this.manager.UserId = HyperVCluster.GetUserID(clusterManager);
                this.manager.Password = clusterManager.Password;
                Debug.Log("Manager Info Set.");
            }

            ConnectionOptions connOpt = new ConnectionOptions();
            connOpt.Username = GetUserID(this.manager);
            // The stored password is passed through Encoding.Decode before it is given to WMI.
            connOpt.Password = Encoding.Decode(this.manager.Password);

            // All five namespaces on the same host share one ConnectionOptions object, so they all
            // use the same credentials.
            scopeV1 = new ManagementScope(@"\\" + manager.HostName + @"\root\virtualization", connOpt);
            win32scope = new ManagementScope(@"\\" + manager.HostName + @"\root\cimv2", connOpt);
            scopeV2 = new ManagementScope(@"\\" + manager.HostName + @"\root\virtualization\v2", connOpt);
            scopeLBFO = new ManagementScope(@"\\" + manager.HostName + @"\root\StandardCimv2", connOpt);
            wmiscope = new ManagementScope(@"\\" + manager.HostName + @"\root\wmi", connOpt);
        }

        /// <summary>Get computer object in HyperV</summary>
        /// <param name="machine">Machine object</param>
        /// <param name="r">Required information in HyperV</param>
        /// <returns>VM on HyperV</returns>
        internal HyperVVM GetVM(ZenvoNor.Model.Machine machine, RequiredVMInfo r)
        {
            Guid vmId = Guid.Empty;
            // vmtable maps the model machine UUID to the Hyper-V instance GUID. An unknown UUID
            // throws OperationException instead of querying WMI.
            if (!this.vmtable.TryGetValue(machine.Uuid, out vmId))
            {
                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VM, machine.Name));
            }
            // The WMI object is disposed as soon as the HyperVVM constructor returns.
            using (ManagementObject c = HyperVWMI.GetComputerSystem(this, vmId, machine.Name))
            {
                return new HyperVVM(c, this, r);
            }
        }

        /// <summary>
        /// This returns null when no computer system has that element name. It always requests
        /// Setting and Disk information.
        /// </summary>
        internal HyperVVM GetVMByElementName(string ElementName)
        {
            using (ManagementObject c = HyperVWMI.GetComputerSystemByElementName(this, ElementName))
            {
                if (c != null)
                {
                    return new HyperVVM(c, this, RequiredVMInfo.Setting | RequiredVMInfo.Disk);
                }

            }
            return null;
        }

        /// <summary>Get computer object in HyperV based on VM uuid and VM object.</summary>
        /// <param name="machine">VM object</param>
        /// <param name="r">Required information in HyperV</param>
        /// <returns>VM on HyperV</returns>
        internal HyperVVM GetNewVM(ZenvoNor.Model.Machine machine, RequiredVMInfo r)
        {
            // This bypasses vmtable and finds the VM by its BIOS GUID. When nothing matches,
            // Guid.Empty is passed to GetComputerSystem.
            Guid vmName = GetVMNameByUuid(machine.Uuid);
            using (ManagementObject c = HyperVWMI.GetComputerSystem(this, vmName, machine.Name))
            {
                return new HyperVVM(c, this, r);
            }
        }

        /// <summary>Get computer object in HyperV based on VM uuid and and VM name.</summary>
        /// <param name="vmId">VM id</param>
        /// <param name="name">VM name</param>
        /// <param name="r">Required information in HyperV</param>
        /// <returns>VM on HyperV</returns>
        internal HyperVVM GetNewVM(Guid vmId, string name, RequiredVMInfo r)
        {
            // Unlike the overload above, no lookup is done here: the caller supplies the instance
            // GUID and the name.
            using (ManagementObject c = HyperVWMI.GetComputerSystem(this, vmId, name))
            {
                return new HyperVVM(c, this, r);
            }
        }

        /// <summary>Get VM instance ID on HyperV.</summary>
        /// <param name="machine">VM object</param>
        /// <returns>VM instance ID</returns>
        internal Guid GetGuid(ZenvoNor.Model.Machine machine)
        {
            Guid vmid = Guid.Empty;
            // This uses the same vmtable lookup and the same not-found exception as GetVM, without
            // touching WMI.
            if (!this.vmtable.TryGetValue(machine.Uuid, out vmid))
            {
                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VM, machine.Name));
            }
            return vmid;
        }

        /// <summary>Get VM instance ID on HyperV.</summary>
        /// <param name="uuid">VM uuid</param>
        /// <returns>VM instance ID</returns>
        private Guid GetVMNameByUuid(Guid uuid)
        {
            // The UUID string is passed through Converter.GUIDOrderChange, uppercased and wrapped
            // in braces, giving the form {XXXXXXXX-...} used in the BIOS GUID condition.
            string biosid = "{" + Converter.GUIDOrderChange(uuid.ToString()).ToUpper() + "}";
            try
            {
                string whereCondition = null;
                string propName = null;

                // Later hosts filter on the virtual system type and read the system identifier.
                // Older hosts filter on the setting type and read the system name.
                if (this.IsLaterWS2012R2)
                {
                    whereCondition = Condition(
                        PROPERTY_BIOSGUID, biosid,
                        PROPERTY_VIRTUAL_SYSTEM_TYPE,VIRTUAL_SYSTEM_TYPE_CURRENT_V2);
                    propName = PROPERTY_VIRTUAL_SYSTEM_IDENTIFIER;
                }
                else
                {
                    whereCondition = Condition(
                        PROPERTY_BIOSGUID, biosid,
                        PROPERTY_SETTING_TYPE, (ushort)3);
                    propName = PROPERTY_SYSTEM_NAME;
                }

                using (ManagementObject settingObj = HyperVWMI.GetSelectedInstance(
                    this.Scope, CLASS_SETTING_DATA, whereCondition))
                {
                    if (settingObj != null)
                    {
                        // The instance GUID is parsed from whichever property was selected above.
                        string name = settingObj[propName] as string;
                        return new Guid(name);
                    }
                }
            }
            catch (ManagementException)
            {
                Debug.Log("VM({0}) not found", uuid);
            }
            // Guid.Empty means no matching setting object was found or the query raised a
            // ManagementException.
            return Guid.Empty;
        }

        /// <summary>Get VM uuid on HyperV.</summary>
        /// <param name="vmid">VM instance ID</param>
        /// <returns>VM uuid</returns>
        internal Guid GetVMUuidByName(Guid vmid)
        {
            try
            {
                ManagementObject vmMo = null;
                // This is the reverse of GetVMNameByUuid: it filters on the instance GUID and
                // reads the BIOS GUID.
                if (this.IsLaterWS2012R2)
                {
                    string whereCondition = Condition(
                        PROPERTY_VIRTUAL_SYSTEM_IDENTIFIER, vmid,
                        PROPERTY_VIRTUAL_SYSTEM_TYPE, VIRTUAL_SYSTEM_TYPE_CURRENT_V2);
                    vmMo = HyperVWMI.GetSelectedInstance(
                            this.Scope, CLASS_SETTING_DATA, whereCondition);
                }
                else
                {
                    string whereCondition = Condition(
                        PROPERTY_SYSTEM_NAME, vmid,
                        PROPERTY_SETTING_TYPE, (ushort)3);

                    vmMo = HyperVWMI.GetSelectedInstance(
                            this.Scope, CLASS_SETTING_DATA, whereCondition);
                }

                // A using block accepts a null object, so the not-found case reaches the null
                // check without an exception.
                using (vmMo)
                {
                    if (vmMo != null)
                    {
                        string name = vmMo[PROPERTY_BIOSGUID] as string;
                        // The BIOS GUID string is passed through Converter.GUIDOrderChange before
                        // it is parsed, the same conversion UpdateUUID applies to the host UUID.
                        return new Guid(Converter.GUIDOrderChange(name));
                    }
                }
            }
            catch (ManagementException)
            {
                Debug.Log("VM({0}) not found", vmid);
            }
            // Guid.Empty is returned both when the VM is not found and when the WMI query fails.
            return Guid.Empty;
        }

    }
}
