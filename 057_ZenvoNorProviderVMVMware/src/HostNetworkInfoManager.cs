/*
 * Wraps one snapshot of a host's network configuration and answers questions about it: which
 * physical NICs are free or bound to which virtual switch, which VMkernel device sits on a given
 * port, and which switch or port-group names are still unused. The constructor derives name lists
 * and a NIC-to-switch map from the snapshot once, and later queries read those caches or rescan
 * the snapshot arrays. The switch and port-group name lists grow as names are recommended, so
 * successive recommendations from one instance skip names it already handed out. Nothing is
 * re-read from the host, so a changed configuration needs a new instance.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    using System;
    using System.Collections.Generic;
    using VimApi;
    using ZenvoNor.Provider;

    internal class HostNetworkInfoManager
    {
        /// <summary>
        /// Snapshot passed to the constructor; its vnic, pnic, vswitch and portgroup arrays are
        /// read on every rescan, and any of them may be null.
        /// </summary>
        private VimApi.HostNetworkInfo netInfo;

        /// <summary>
        /// Names of existing virtual switches, plus every name returned by the search loop in
        /// GetRecommendSwitchName, so a later call treats those names as taken.
        /// </summary>
        private List<String> swNames;
        /// <summary>
        /// Port-group names taken from each group's spec, plus every name CreatePortGroupName has
        /// handed out.
        /// </summary>
        private List<String> pGroupNames;
        /// <summary>
        /// Keys of ports whose type equals PortGroupType.host, collected across all port groups and
        /// exposed through VMkernelNames.
        /// </summary>
        private List<String> vmKernelNames;
        /// <summary>
        /// Device names of all physical NICs in sorted string order; GetPhysicalNic indexes into
        /// this order.
        /// </summary>
        private List<String> deviceNames;
        /// <summary>
        /// Maps each physical NIC device name to the switch whose bridge uses it, or to null when
        /// no switch does.
        /// </summary>
        private Dictionary<string, HostVirtualSwitch> deviceSwitchMap;

        private const string SWITCH_PREFIX = "vSwitch";
        private const string VMKERNEL_PREFIX = "VMkernel";
        private const string SERVICE_CONSOLE_PREFIX = "Service Console";
        private const string VM_PORTGROUP_PREFIX = "Virtual Machine Network";
        /// <summary>
        /// Upper bound for the numeric suffix when searching for a free switch or port-group name;
        /// once it is passed, the search throws.
        /// </summary>
        private const int MAX_SWITCH = 999;

        internal String[] VMkernelNames
        {
            get
            {
                // Returns a copy, so callers cannot alter the cached list.
                return vmKernelNames.ToArray();
            }
        }

        internal HostNetworkInfoManager(VimApi.HostNetworkInfo info)
        {
            // A null snapshot is rejected up front, because every query reads its arrays.
            if (info == null)
            {
                throw new OperationException(Resource.VimApiUnexpectedNullError);
            }

            netInfo = info;
            swNames = GetVirtualSwithcNames(netInfo.vswitch);
            pGroupNames = GetPortGroupName(netInfo.portgroup);
            vmKernelNames = GetVMkernelName(netInfo.portgroup);
            deviceNames = GetSortedPhysicalNic(netInfo.pnic);
            // GetDeviceSwitchMap seeds its map from deviceNames, so this call must stay after
            // GetSortedPhysicalNic.
            deviceSwitchMap = GetDeviceSwitchMap(netInfo.vswitch);
        }

        /// <summary>
        /// Returns the device of the first virtual NIC attached to exactly this port key, or null
        /// when the key is empty, there are no virtual NICs or none matches.
        /// </summary>
        internal string GetExistVMkernelDeviceName(string portKey)
        {
            if (string.IsNullOrEmpty(portKey))
            {
                return null;
            }
            if (netInfo.vnic == null)
            {
                return null;
            }
            foreach (HostVirtualNic vnic in netInfo.vnic)
            {
                if (vnic.port == portKey)
                {
                    return vnic.device;
                }
            }
            return null;
        }

        /// <summary>
        /// Accepts any of several port keys, and the NIC's MAC address must also begin with one of
        /// the prefixes in InitializeVMServer.OuiList. A NIC on a matching port with no spec, an
        /// empty MAC or another prefix is skipped, and the first NIC passing both tests wins.
        /// </summary>
        internal string GetExistVMkernelDeviceName(string[] portKeys)
        {
            if (portKeys == null || portKeys.Length == 0)
            {
                return null;
            }
            if (netInfo.vnic == null)
            {
                return null;
            }

            foreach (HostVirtualNic vnic in netInfo.vnic)
            {
                if (Array.Exists(portKeys, target => vnic.port == target))
                {
                    if (vnic.spec != null && !string.IsNullOrEmpty(vnic.spec.mac))
                    {
                        if (Array.Exists(InitializeVMServer.OuiList, oui => vnic.spec.mac.StartsWith(oui)))
                        {
                            return vnic.device;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Lists the devices of physical NICs that no switch bridge references, in the snapshot's
        /// own order rather than sorted. Null entries in the NIC array are skipped, and the used
        /// set is recomputed from the switches on each call.
        /// </summary>
        internal string[] GetFreePhysicalNics()
        {
            List<String> usedNics = GetUsedPhysicalNic(netInfo.vswitch);

            if (netInfo.pnic == null)
            {
                return new String[0];
            }

            List<String> freeNics = new List<String>();
            foreach (PhysicalNic pnic in netInfo.pnic)
            {
                if (pnic != null && !usedNics.Contains(pnic.device))
                {
                    freeNics.Add(pnic.device);
                }
            }
            return freeNics.ToArray();
        }

        /// <summary>
        /// Returns the NIC at a position in the sorted device list, or null for an index outside
        /// it. With devices nic0, nic2 and nic10, index 1 is nic10, because the sort compares
        /// strings, not numbers.
        /// </summary>
        internal String GetPhysicalNic(int index)
        {
            if (index < 0 || index >= deviceNames.Count)
            {
                return null;
            }
            return deviceNames[index];
        }

        /// <summary>
        /// Reports whether the device is absent from the free list. A name that matches no physical
        /// NIC on the host therefore also yields true, and a null name throws
        /// OperationInternalException.
        /// </summary>
        internal bool IsPhysicalNicInUse(String deviceName)
        {
            if (deviceName == null)
            {
                throw new OperationInternalException("deviceName is null.");
            }

            String[] freeNics = GetFreePhysicalNics();
            return (!Array.Exists<String>(freeNics, new Predicate<String>(deviceName.Equals)));
        }

        /// <summary>
        /// Checks against the existing names plus any names this instance has already recommended.
        /// </summary>
        internal bool IsPortGroupNameInUse(String pgName)
        {
            return pGroupNames.Contains(pgName);
        }

        /// <summary>
        /// With no switches known, it returns vSwitch0 directly. Otherwise it scans vSwitch0 to
        /// vSwitch999 for the first unused name, records it and returns it. For example, existing
        /// vSwitch0 and vSwitch2 give vSwitch1, and the next call gives vSwitch3.
        /// </summary>
        internal String GetRecommendSwitchName()
        {
            if (swNames.Count <= 0)
            {
                return "vSwitch0";
            }

            //「vSwitch」で始まる名前が使われていなくて、最も小さい値のインデックスを探す
            for (int i = 0; i <= MAX_SWITCH; i++)
            {
                string nameCandidate = SWITCH_PREFIX + i.ToString();
                if (!swNames.Contains(nameCandidate))
                {
                    swNames.Add(nameCandidate);
                    return nameCandidate;
                }
            }

            throw new OperationException(Resource.VimApiTooManySwitches);
        }

        internal String GetRecommendVMkernelName()
        {
            return CreatePortGroupName(VMKERNEL_PREFIX);
        }

        /// <summary>
        /// Returns the name of the switch bridged to the NIC, or null when the NIC is not in the
        /// map or is bound to no switch.
        /// </summary>
        internal string GetSwitchNameByPhysicalNic(string pnic)
        {
            if (!deviceSwitchMap.ContainsKey(pnic) || deviceSwitchMap[pnic] == null)
            {
                return null;
            }
            return deviceSwitchMap[pnic].name;
        }

        /// <summary>
        /// Finds the first switch with the given name and reports whether any of its port groups
        /// holds a port of type host. An unknown name, or no switches at all, gives false.
        /// </summary>
        internal bool ExistsVMkernel(string switchName)
        {
            if (netInfo.vswitch == null || netInfo.vswitch.Length <= 0)
            {
                return false;
            }

            foreach (HostVirtualSwitch vswitch in netInfo.vswitch)
            {
                if (vswitch.name == switchName)
                {
                    return ExistsPortGroup(vswitch.portgroup, PortGroupType.host);
                }
            }
            return false;
        }

        internal string GetVMkernelDeviceName(string switchName)
        {
            return null;
        }

        internal String GetRecommendServiceConsoleName()
        {
            return CreatePortGroupName(SERVICE_CONSOLE_PREFIX);
        }

        internal String GetRecommendVMPortGroupName()
        {
            return CreatePortGroupName(VM_PORTGROUP_PREFIX);
        }

        /// <summary>
        /// Returns the bare prefix if no port group carries it yet. Otherwise it tries the prefix
        /// plus a space and 2, 3 and so on up to 999. For example, with VMkernel and VMkernel 2
        /// taken, the result is VMkernel 3. The returned name is recorded, so a later call skips
        /// it.
        /// </summary>
        private string CreatePortGroupName(string prefix)
        {
            if (pGroupNames.Count <= 0 || !pGroupNames.Contains(prefix))
            {
                pGroupNames.Add(prefix);
                return prefix;
            }

            // prefix で始まる名前が使われていなくて、最も小さい値のインデックスを探す
            for (int i = 2; i <= MAX_SWITCH; i++)
            {
                string nameCandidate = prefix + " " + i.ToString();
                if (!pGroupNames.Contains(nameCandidate))
                {
                    pGroupNames.Add(nameCandidate);
                    return nameCandidate;
                }
            }

            throw new OperationException(Resource.VimApiTooManyVMkernelPortGroups);
        }

        /// <summary>
        /// 使用済みの物理NICのデバイス名リストを取得する
        /// </summary>
        private List<String> GetUsedPhysicalNic(HostVirtualSwitch[] vswitch)
        {
            if (vswitch == null)
            {
                return new List<String>();
            }

            List<String> nicDevices = new List<String>();

            // A bond bridge contributes each non-empty entry of its device array, and a simple
            // bridge contributes its single device. Switches without a spec or bridge, and other
            // bridge kinds, add nothing; a NIC named by two switches appears twice.
            foreach (HostVirtualSwitch sw in vswitch)
            {
                if (sw.spec == null)
                {
                    continue;
                }
                if (sw.spec.bridge == null)
                {
                    continue;
                }
                if (sw.spec.bridge is HostVirtualSwitchBondBridge)
                {
                    HostVirtualSwitchBondBridge bridge = (HostVirtualSwitchBondBridge)sw.spec.bridge;
                    if (bridge.nicDevice != null)
                    {
                        foreach (string nic in bridge.nicDevice)
                        {
                            if (nic != null && nic != "")
                            {
                                nicDevices.Add(nic);
                            }
                        }
                    }
                }
                else if (sw.spec.bridge is HostVirtualSwitchSimpleBridge)
                {
                    HostVirtualSwitchSimpleBridge bridge = (HostVirtualSwitchSimpleBridge)sw.spec.bridge;
                    if (bridge.nicDevice != null)
                    {
                        if (bridge.nicDevice != "")
                        {
                            nicDevices.Add(bridge.nicDevice);
                        }
                    }
                }
            }
            return nicDevices;
        }

        /// <summary>
        /// Collects switch names in snapshot order, skipping null entries and keeping duplicates.
        /// </summary>
        private List<String> GetVirtualSwithcNames(HostVirtualSwitch[] vswitch)
        {
            if (vswitch == null)
            {
                return new List<String>();
            }

            List<String> names = new List<String>();
            foreach (HostVirtualSwitch sw in vswitch)
            {
                if (sw == null)
                {
                    continue;
                }
                names.Add(sw.name);
            }
            return names;
        }

        /// <summary>
        /// Checks every port group whose key is in groupNames and returns true at the first port
        /// whose type string equals the enum member's name, such as host for PortGroupType.host.
        /// </summary>
        private bool ExistsPortGroup(string[] groupNames, PortGroupType type)
        {
            if (groupNames == null || netInfo.portgroup == null || netInfo.portgroup.Length <= 0)
            {
                return false;
            }

            foreach (HostPortGroup pgroup in netInfo.portgroup)
            {
                if (Array.Exists(groupNames, pgroup.key.Equals))
                {
                    if (pgroup.port != null)
                    {
                        foreach (VimApi.HostPortGroupPort port in pgroup.port)
                        {
                            if (port.type == type.ToString())
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Groups without a spec are left out, so their names do not block a recommended name.
        /// </summary>
        private List<string> GetPortGroupName(HostPortGroup[] groups)
        {
            if (groups == null)
            {
                return new List<string>();
            }

            List<string> pNames = new List<string>();
            foreach (HostPortGroup pgroup in groups)
            {
                if (pgroup == null || pgroup.spec == null)
                {
                    continue;
                }

                pNames.Add(pgroup.spec.name);
            }
            return pNames;
        }

        private List<string> GetVMkernelName(HostPortGroup[] groups)
        {
            if (groups == null)
            {
                return new List<string>();
            }

            List<string> pNames = new List<string>();
            foreach (HostPortGroup pgroup in groups)
            {
                if (pgroup == null || pgroup.port == null)
                {
                    continue;
                }

                foreach (HostPortGroupPort port in pgroup.port)
                {
                    // The enum name is compared as text, so only ports reporting exactly host are
                    // kept.
                    if (port.type != PortGroupType.host.ToString())
                    {
                        continue;
                    }

                    pNames.Add(port.key);
                }
            }
            return pNames;
        }

        /// <summary>
        /// デバイス名をキーにして、ソートしたデバイス名のリストを取得する
        /// </summary>
        private List<string> GetSortedPhysicalNic(PhysicalNic[] nics)
        {
            if (nics == null)
            {
                return new List<string>();
            }

            List<string> result = new List<string>(nics.Length);
            foreach (PhysicalNic nic in nics)
            {
                result.Add(nic.device);
            }
            // Uses the default string sort, so the order is lexical rather than numeric.
            result.Sort();
            return result;
        }

        /// <summary>
        /// Every known device starts mapped to null, so NICs with no switch are still found by key.
        /// Each switch's bridge then overwrites the entries for its NICs. If two switches bridge
        /// the same NIC, the later one in the array wins, and a bridge NIC missing from the
        /// physical list is added as a new key.
        /// </summary>
        private Dictionary<string, HostVirtualSwitch> GetDeviceSwitchMap(HostVirtualSwitch[] vswitchs)
        {
            Dictionary<string, HostVirtualSwitch> map = new Dictionary<string, HostVirtualSwitch>(deviceNames.Count);
            foreach (string deviceName in deviceNames)
            {
                map.Add(deviceName, null);
            }

            if (vswitchs == null)
            {
                return map;
            }

            foreach (HostVirtualSwitch vswitch in vswitchs)
            {
                if (vswitch.spec == null || vswitch.spec.bridge == null)
                {
                    continue;
                }
                if (vswitch.spec.bridge is HostVirtualSwitchBondBridge)
                {
                    HostVirtualSwitchBondBridge bridge = (HostVirtualSwitchBondBridge)vswitch.spec.bridge;
                    if (bridge.nicDevice != null)
                    {
                        foreach (string nic in bridge.nicDevice)
                        {
                            if (nic != null && nic != "")
                            {
                                map[nic] = vswitch;
                            }
                        }
                    }
                }
                else if (vswitch.spec.bridge is HostVirtualSwitchSimpleBridge)
                {
                    HostVirtualSwitchSimpleBridge bridge = (HostVirtualSwitchSimpleBridge)vswitch.spec.bridge;
                    if (bridge.nicDevice != null)
                    {
                        if (bridge.nicDevice != "")
                        {
                            map[bridge.nicDevice] = vswitch;
                        }
                    }
                }
            }

            return map;
        }
    }
}
