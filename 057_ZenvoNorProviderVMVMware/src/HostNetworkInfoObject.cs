/*
 * Builds, once in the constructor, a per-switch picture of one host's network. For each standard
 * switch in the host network info, and each distributed switch that
 * DistributedVirtualSwitchBase.FindDvSwitchByHostNetworkInfo picks from the given list, it records
 * the port groups, the physical NICs, and the console and regular host virtual NICs reached
 * through those port groups. Every query method walks the standard switches first and the
 * distributed switches second and returns the first match, so a name found in both resolves to the
 * standard switch. VirtualSwitchInfo holds the NIC arrays common to both switch kinds.
 * GetRecommendPortgroupName builds on FindPortgroupByName to hand out port group names that are
 * not yet taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class HostNetworkInfoObject
    {
        /// <summary>
        /// Upper bound for the numeric suffix in GetRecommendPortgroupName. Tracing the loop, the
        /// suffixes actually tested are 1 to 998: when "base 998" is also taken, count becomes 1000
        /// and the method throws before "base 999" is checked.
        /// </summary>
        private const int MAX_RECOMM_PORTGROUP_NAME_NUM = 999;

        private VimApi.HostNetworkInfo networkInfo;
        private DistributedVirtualSwitchBase[] dvSwitches;
        private DistributedVirtualPortgroup[] dvPortgroups;
        /// <summary>
        /// Filled only by SetUpStandardVirtualSwitchInfo, with one entry per element of
        /// networkInfo.vswitch, in the same order.
        /// </summary>
        private List<StandardVirtualSwitchInfo> hostSvSwitchList;
        /// <summary>
        /// Filled only by SetUpDvSwitchInfo, with one entry per distributed switch selected for
        /// this host.
        /// </summary>
        private List<DvSwitchInfo> hostDvSwitchList;

        internal VimApi.HostNetworkInfo NetworkInfo { get { return networkInfo; } }
        /// <summary>
        /// Copies the list into a new array on every read, and every search loop below reads
        /// through it, so each search allocates a fresh array.
        /// </summary>
        internal StandardVirtualSwitchInfo[] HostSvSwitches { get { return hostSvSwitchList.ToArray(); } }
        internal DvSwitchInfo[] HostDvSwitches { get { return hostDvSwitchList.ToArray(); } }

        internal HostNetworkInfoObject(VimApi.HostNetworkInfo networkInfo, DistributedVirtualSwitchBase[] dvSwitches,
            DistributedVirtualPortgroup[] dvPortgroups)
        {
            this.networkInfo = networkInfo;
            this.dvSwitches = dvSwitches;
            this.dvPortgroups = dvPortgroups;
            this.hostSvSwitchList = new List<StandardVirtualSwitchInfo>();
            this.hostDvSwitchList = new List<DvSwitchInfo>();

            // A null network info, or one with a null or empty vswitch array, leaves the standard
            // switch list empty rather than failing.
            if (this.networkInfo != null)
            {
                if (this.networkInfo.vswitch != null && this.networkInfo.vswitch.Length > 0)
                {
                    SetUpStandardVirtualSwitchInfo();
                }
            }

            // The distributed switch setup is decided independently of the standard switch check
            // above. It runs whenever a non-empty dvSwitches array was passed.
            if (this.dvSwitches != null && dvSwitches.Length > 0)
            {
                SetUpDvSwitchInfo();
            }
        }

        //仮想スイッチごとに配下の仮想NICを取得する
        private void SetUpStandardVirtualSwitchInfo()
        {
            foreach (VimApi.HostVirtualSwitch vSwitch in networkInfo.vswitch)
            {
                VMwareLogger.Trace5.Log("vSwitch : " + vSwitch.name);
                // Returns the host port groups whose key is listed in this switch's portgroup
                // names, or an empty array. The loop below therefore never sees null.
                VimApi.HostPortGroup[] hostPortGroups = HostPortGroupObject.GetHostPortGroup(networkInfo, vSwitch);
                VimApi.PhysicalNic[] pNics = PhysicalNicObject.GetPhysicalNic(networkInfo, vSwitch);
                // Console NICs and regular NICs are collected separately because VirtualSwitchInfo
                // keeps them in separate arrays, and its searches check both.
                List<VimApi.HostVirtualNic> resultConsoleVnic = new List<VimApi.HostVirtualNic>();
                List<VimApi.HostVirtualNic> resultVNic = new List<VimApi.HostVirtualNic>();
                foreach (VimApi.HostPortGroup portGroup in hostPortGroups)
                {
                    VMwareLogger.Trace5.Log("vGroup : " + portGroup.spec.name);
                    VimApi.HostVirtualNic[] consoleVnics = HostVirtualNicObject.FindHostVirtualNicByHostPortGroup(networkInfo.consoleVnic, portGroup);
                    if (consoleVnics != null && consoleVnics.Length > 0)
                    {
                        resultConsoleVnic.AddRange(consoleVnics);
                    }

                    VimApi.HostVirtualNic[] vnics = HostVirtualNicObject.FindHostVirtualNicByHostPortGroup(networkInfo.vnic, portGroup);
                    if (vnics != null && vnics.Length > 0)
                    {
                        resultVNic.AddRange(vnics);
                    }
                }

                // Each switch is stored even when it has no port groups or NICs. In that case its
                // NIC arrays are simply empty.
                hostSvSwitchList.Add(new StandardVirtualSwitchInfo(vSwitch, resultConsoleVnic.ToArray(), pNics, resultVNic.ToArray(), hostPortGroups));
            }
        }

        //dvSwitchごとに配下の仮想NICを取得する
        private void SetUpDvSwitchInfo()
        {
            // Narrows the full dvSwitches array to the switches that match this host's network
            // info. Switches passed in but not selected get no DvSwitchInfo.
            DistributedVirtualSwitchBase[] switches = DistributedVirtualSwitchBase.FindDvSwitchByHostNetworkInfo(dvSwitches, networkInfo);
            foreach (DistributedVirtualSwitchBase dvSwitch in switches)
            {
                VMwareLogger.Trace5.Log("dvSwitch : " + dvSwitch.Name);
                // Wraps the single switch in an array so that the multi-switch filter returns only
                // this switch's port groups.
                DistributedVirtualPortgroup[] portgroup = DistributedVirtualPortgroup.FindDvPortgroupByDvSwitch(dvPortgroups, new DistributedVirtualSwitchBase[] { dvSwitch });
                VimApi.PhysicalNic[] pnics = PhysicalNicObject.GetPhysicalNic(networkInfo, dvSwitch);
                List<VimApi.HostVirtualNic> resultConsoleVnic = new List<VimApi.HostVirtualNic>();
                List<VimApi.HostVirtualNic> resultVNic = new List<VimApi.HostVirtualNic>();
                foreach (DistributedVirtualPortgroup eachPortgroup in portgroup)
                {
                    VMwareLogger.Trace5.Log("dvGroup : " + eachPortgroup.Name);
                    // The same NIC lookup is used here with a distributed port group instead of a
                    // host port group.
                    VimApi.HostVirtualNic[] consoleVnics = HostVirtualNicObject.FindHostVirtualNicByHostPortGroup(networkInfo.consoleVnic, eachPortgroup);
                    if (consoleVnics != null && consoleVnics.Length > 0)
                    {
                        resultConsoleVnic.AddRange(consoleVnics);
                    }

                    VimApi.HostVirtualNic[] vnics = HostVirtualNicObject.FindHostVirtualNicByHostPortGroup(networkInfo.vnic, eachPortgroup);
                    if (vnics != null && vnics.Length > 0)
                    {
                        resultVNic.AddRange(vnics);
                    }
                }

                // Collects distributed switch data in the same shape as the standard case, but
                // keeps the distributed port group objects instead of host port groups.
                hostDvSwitchList.Add(new DvSwitchInfo(dvSwitch, resultConsoleVnic.ToArray(), pnics, resultVNic.ToArray(), portgroup));
            }
        }

        //ポートグループを持った仮想スイッチからポートグループ名で検索する
        internal bool IsExistPortgroupByName(string name)
        {
            // Checks names case-insensitively on both switch kinds. "Not Found" is logged only
            // after all standard and distributed switches fail.
            VMwareLogger.Trace1.Log("Searching : " + name);
            foreach (StandardVirtualSwitchInfo info in HostSvSwitches)
            {
                if (info.IsExistPortgroupByName(name)) return true;
            }
            foreach (DvSwitchInfo info in HostDvSwitches)
            {
                if (info.IsExistPortgroupByName(name)) return true;
            }

            VMwareLogger.Trace1.Log("Not Found : " + name);
            return false;
        }
        /// <summary>
        /// Checks only distributed switches, so a standard port group can never match here. The key
        /// comparison is exact and case-sensitive, unlike the name search.
        /// </summary>
        internal bool IsExistPortgroupByKey(string key)
        {
            VMwareLogger.Trace1.Log("Searching : " + key);
            foreach (DvSwitchInfo info in HostDvSwitches)
            {
                if (info.IsExistPortgroupByKey(key)) return true;
            }

            VMwareLogger.Trace1.Log("Not Found : " + key);
            return false;
        }

        //指定したデバイス名のVIFを仮想スイッチ配下から検索する
        internal VimApi.HostVirtualNic FindHostVirtualNic(string deviceName)
        {
            // Within each switch, console NICs are checked before regular NICs, and device names
            // compare case-insensitively.
            VMwareLogger.Trace1.Log("Searching : " + deviceName);
            foreach (StandardVirtualSwitchInfo info in HostSvSwitches)
            {
                VimApi.HostVirtualNic vif = info.FindHostVirtualNic(deviceName);
                if (vif != null) return vif;
            }
            foreach (DvSwitchInfo info in HostDvSwitches)
            {
                VimApi.HostVirtualNic vif = info.FindHostVirtualNic(deviceName);
                if (vif != null) return vif;
            }
            VMwareLogger.Trace1.Log("Not Found : " + deviceName);
            return null;
        }

        /// <summary>
        /// Despite its name, this takes a physical NIC. It returns the regular virtual NICs of the
        /// switch that owns that physical NIC, or an empty array for a null NIC or when no switch
        /// owns it. Console NICs are not included. A non-null result is the switch's own stored
        /// array, not a copy.
        /// </summary>
        internal VimApi.HostVirtualNic[] FindAllHostVirtualNicByVnic(VimApi.PhysicalNic pnic)
        {
            if (pnic == null)
            {
                return new VimApi.HostVirtualNic[0];
            }

            var info = FindSwitchInfo(pnic);
            if (info == null)
            {
                return new VimApi.HostVirtualNic[0];
            }

            return info.Vnics;
        }

        /// <summary>
        /// Concatenates the regular virtual NICs of all switches, standard ones first, and leaves
        /// console NICs out.
        /// </summary>
        internal VimApi.HostVirtualNic[] FindAllHostVirtualNicByVnic()
        {
            List<VimApi.HostVirtualNic> list = new List<VimApi.HostVirtualNic>();
            foreach (StandardVirtualSwitchInfo info in HostSvSwitches)
            {
                list.AddRange(info.Vnics);
            }

            foreach (DvSwitchInfo info in HostDvSwitches)
            {
                list.AddRange(info.Vnics);
            }

            return list.ToArray();
        }

        //物理NICから物理NICを持った仮想スイッチを取得する
        internal VirtualSwitchInfo FindSwitchInfo(VimApi.PhysicalNic pnic)
        {
            // pnic must be non-null because its key is read before any search. Keys are compared
            // case-insensitively against each switch's physical NICs.
            VMwareLogger.Trace1.Log("Searching : " + pnic.key);
            foreach (StandardVirtualSwitchInfo info in HostSvSwitches)
            {
                if (info.IsExistPhysicalNic(pnic)) return info;
            }
            foreach (DvSwitchInfo info in HostDvSwitches)
            {
                if (info.IsExistPhysicalNic(pnic)) return info;
            }

            VMwareLogger.Trace1.Log("Not Found : " + pnic.key);
            return null;
        }

        //VIFから物理インターフェースのVIFを持った仮想スイッチを取得する
        internal VirtualSwitchInfo FindSwitchInfo(VimApi.HostVirtualNic vnic)
        {
            // vnic must be non-null. A switch matches if the key appears in either its console NIC
            // array or its regular NIC array.
            VMwareLogger.Trace1.Log("Searching : " + vnic.key);
            foreach (StandardVirtualSwitchInfo info in HostSvSwitches)
            {
                if (info.IsExistHostVirtualNic(vnic)) return info;
            }
            foreach (DvSwitchInfo info in HostDvSwitches)
            {
                if (info.IsExistHostVirtualNic(vnic)) return info;
            }

            VMwareLogger.Trace1.Log("Not Found : " + vnic.key);
            return null;
        }

        internal VirtualSwitchInfo FindSwitchInfo(string name)
        {
            // Matches the standard switch name or the distributed switch Name case-insensitively.
            // For example, "VSWITCH0" finds a standard switch named "vSwitch0".
            VMwareLogger.Trace1.Log("Searching : " + name);
            foreach (StandardVirtualSwitchInfo info in HostSvSwitches)
            {
                if (string.Compare(info.VSwitch.name, name, true) == 0) return info;
            }
            foreach (DvSwitchInfo info in HostDvSwitches)
            {
                if (string.Compare(info.DvSwitch.Name, name, true) == 0) return info;
            }

            VMwareLogger.Trace1.Log("Not Found : " + name);
            return null;
        }

        /// <summary>
        /// Maps a switch info, which may come from another instance, to this host's switch of the
        /// same kind-specific name by calling the name overload. Any other subtype, or null, gives
        /// null. The name overload searches both kinds, so a name held by both kinds returns the
        /// standard one.
        /// </summary>
        internal VirtualSwitchInfo FindSwitchInfo(VirtualSwitchInfo info)
        {
            StandardVirtualSwitchInfo sInfo = info as StandardVirtualSwitchInfo;
            if (sInfo != null) return FindSwitchInfo(sInfo.VSwitch.name);

            DvSwitchInfo dInfo = info as DvSwitchInfo;
            if (dInfo != null) return FindSwitchInfo(dInfo.DvSwitch.Name);

            return null;
        }

        //宣言で指定された名前を持ったポートグループを探索する
        internal VimApi.HostPortGroup FindPortgroupByName(string name)
        {
            // Searches only the port groups of standard switches. Distributed port groups are not
            // considered, so GetRecommendPortgroupName does not avoid their names.
            VMwareLogger.Trace1.Log("Searching : " + name);
            foreach (StandardVirtualSwitchInfo info in HostSvSwitches)
            {
                VimApi.HostPortGroup group = info.FindPortgroupByName(name);
                if (group != null) return group;
            }

            VMwareLogger.Trace1.Log("Not Found : " + name);
            return null;
        }

        /// <summary>
        /// ポートグループ重複を避けるように、候補名としてサフィックスをつけて返却する
        /// 与えられた名前と、ポートグループ上の名称と被る可能性がある
        /// </summary>
        internal string GetRecommendPortgroupName(List<string> reservedNameList, string baseName)
        {
            // A null or empty base name returns null and leaves reservedNameList unchanged.
            // Otherwise reservedNameList must be non-null.
            if (string.IsNullOrEmpty(baseName))
            {
                return null;
            }

            int count = 1;
            string recommendName = baseName;
            // The reserved-list check is case-sensitive (List.Contains), while the port group
            // check is case-insensitive. Example: base "VM Network" is reserved and a standard
            // group "VM Network 1" exists, so the loop tries "VM Network 1" (taken) and returns
            // "VM Network 2".
            while (reservedNameList.Contains(recommendName) ||
                FindPortgroupByName(recommendName) != null)
            {
                recommendName = string.Format("{0} {1}", baseName, count);
                count++;
                if (count > MAX_RECOMM_PORTGROUP_NAME_NUM)
                {
                    //現実的な用途では999まで出来れば十分なので、それを超えた場合はオーバーフロー例外
                    throw new OverflowException("MAX_RECOMM_PORTGROUP_NAME_NUM");
                }
            }

            // Reserving the chosen name means a later call with the same list and base name moves
            // on to the next suffix instead of returning this name again.
            reservedNameList.Add(recommendName);
            return recommendName;
        }
    }

    /// <summary>
    /// Holds the NIC arrays shared by both switch kinds, and provides key- and device-based lookups
    /// over them.
    /// </summary>
    internal abstract class VirtualSwitchInfo
    {
        private VimApi.HostVirtualNic[] consoleVnics;
        private VimApi.PhysicalNic[] pnics;
        private VimApi.HostVirtualNic[] vnics;

        /// <summary>
        /// Each of these getters returns the stored array itself when it is set, or a new empty
        /// array when it is null, so the search loops never see null.
        /// </summary>
        internal VimApi.HostVirtualNic[] ConsoleVnics { get { return consoleVnics == null ? new VimApi.HostVirtualNic[0] : consoleVnics; } }
        internal VimApi.PhysicalNic[] Pnics { get { return pnics == null ? new VimApi.PhysicalNic[0] : pnics; } }
        internal VimApi.HostVirtualNic[] Vnics { get { return vnics == null ? new VimApi.HostVirtualNic[0] : vnics; } }

        internal VirtualSwitchInfo(VimApi.HostVirtualNic[] consoleVnics, VimApi.PhysicalNic[] pnics, VimApi.HostVirtualNic[] vnics)
        {
            this.consoleVnics = consoleVnics;
            this.pnics = pnics;
            this.vnics = vnics;
        }

        internal bool IsExistPhysicalNic(VimApi.PhysicalNic pnic)
        {
            foreach (VimApi.PhysicalNic eachPnic in Pnics)
            {
                // Keys compare case-insensitively, and pnic must be non-null.
                if (string.Compare(eachPnic.key, pnic.key, true) == 0) return true;
            }

            return false;
        }

        internal bool IsExistHostVirtualNic(VimApi.HostVirtualNic vnic)
        {
            foreach (VimApi.HostVirtualNic eachVNic in ConsoleVnics)
            {
                if (string.Compare(eachVNic.key, vnic.key, true) == 0) return true;
            }
            foreach (VimApi.HostVirtualNic eachVNic in Vnics)
            {
                if (string.Compare(eachVNic.key, vnic.key, true) == 0) return true;
            }

            return false;
        }

        internal VimApi.HostVirtualNic FindHostVirtualNic(string deviceName)
        {
            foreach (VimApi.HostVirtualNic vif in ConsoleVnics)
            {
                // Returns the first device-name match, case-insensitively, with console NICs
                // checked before regular ones, or null.
                if (string.Compare(vif.device, deviceName, true) == 0) return vif;
            }
            foreach (VimApi.HostVirtualNic vif in Vnics)
            {
                if (string.Compare(vif.device, deviceName, true) == 0) return vif;
            }

            return null;
        }
    }

    /// <summary>
    /// Adds the standard switch object and its host port groups to the shared NIC data.
    /// </summary>
    internal class StandardVirtualSwitchInfo : VirtualSwitchInfo
    {
        private VimApi.HostVirtualSwitch vSwitch;
        private VimApi.HostPortGroup[] portgroups;

        internal VimApi.HostVirtualSwitch VSwitch { get { return vSwitch; } }
        internal VimApi.HostPortGroup[] Portgroups { get { return portgroups == null ? new VimApi.HostPortGroup[0] : portgroups; } }

        internal StandardVirtualSwitchInfo(VimApi.HostVirtualSwitch vSwitch, VimApi.HostVirtualNic[] consoleVnics, VimApi.PhysicalNic[] pnics,
            VimApi.HostVirtualNic[] vnics, VimApi.HostPortGroup[] portgroups)
            : base(consoleVnics, pnics, vnics)
        {
            this.vSwitch = vSwitch;
            this.portgroups = portgroups;
        }

        internal bool IsExistPortgroupByName(string name)
        {
            return FindPortgroupByName(name) != null ? true : false;
        }

        internal VimApi.HostPortGroup FindPortgroupByName(string name)
        {
            foreach (VimApi.HostPortGroup group in Portgroups)
            {
                // Compares against each port group's spec name, case-insensitively, and returns
                // the first match.
                if (string.Compare(group.spec.name, name, true) == 0) return group;
            }

            return null;
        }
    }

    /// <summary>
    /// Adds the distributed switch and its distributed port groups to the shared NIC data.
    /// </summary>
    internal class DvSwitchInfo : VirtualSwitchInfo
    {
        private DistributedVirtualSwitchBase dvSwitch;
        private DistributedVirtualPortgroup[] portgroups;

        internal DistributedVirtualSwitchBase DvSwitch { get { return dvSwitch; } }
        internal DistributedVirtualPortgroup[] Portgroups { get { return portgroups == null ? new DistributedVirtualPortgroup[0] : portgroups; } }
        internal DistributedVirtualPortgroup[] UplinkPortgroups
        {
            get
            {
                // Recomputed on each read by filtering Portgroups with
                // DistributedVirtualSwitchBase.HasUplinkPortgroup. The result is a new array,
                // possibly empty.
                return Array.FindAll(Portgroups, delegate(DistributedVirtualPortgroup target)
                {
                    return DistributedVirtualSwitchBase.HasUplinkPortgroup(DvSwitch, target);
                });
            }
        }

        /// <summary>
        /// Read straight from the wrapped distributed switch each time, not stored in this object.
        /// </summary>
        internal VimApi.VMwareDVSPvlanMapEntry[] PvlanIdSetting { get { return DvSwitch.PvlanIdSetting; } }

        internal DvSwitchInfo(DistributedVirtualSwitchBase dvSwitch, VimApi.HostVirtualNic[] consoleVnics,
            VimApi.PhysicalNic[] pnics, VimApi.HostVirtualNic[] vnics, DistributedVirtualPortgroup[] portgroups)
            : base(consoleVnics, pnics, vnics)
        {
            this.dvSwitch = dvSwitch;
            this.portgroups = portgroups;
        }

        internal bool IsExistPortgroupByName(string name)
        {
            foreach (DistributedVirtualPortgroup group in Portgroups)
            {
                // Name matching is case-insensitive, the same as for standard port groups.
                if (string.Compare(group.Name, name, true) == 0) return true;
            }

            return false;
        }
        internal bool IsExistPortgroupByKey(string key)
        {
            foreach (DistributedVirtualPortgroup group in Portgroups)
            {
                // Plain == comparison, so the key must match exactly, including case.
                if (group.Config.key == key) return true;
            }
            return false;
        }
    }
}
