/*
 * Converts standard and distributed virtual switches into network device structures, and attaches
 * port group VLANs, private VLANs and the MAC addresses of connected physical NICs. Distributed
 * switch conversion is cached on dsp.StructureObject. When a cached switch is met again, the
 * cached structure is returned after the new NIC MACs are merged in, so one structure collects the
 * uplinks of every host. The distributed Convert walks every host network system of the switch and
 * then the switch's own portgroups, and AddDvPortgroup keeps a portgroup from being added twice.
 * Host-level conversion ignores exceptions per switch, so a switch that fails is left out of the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

using ZenvoNor.Provider.VM;
using VimApi;
using ZenvoNor.Model;
using VMwareNs = ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware {
    /// <summary>
    /// VMware 用仮想スイッチ変換クラス。
    /// </summary>
    public class VMwareSwitch : VirtualSwitchStructure {
        /// <summary>
        /// This list is created only by the distributed constructor; it stays null for standard
        /// switches, so AddDvPortgroup returns false for them.
        /// </summary>
        List<DistributedVirtualPortgroup> dvPortgroupList;
        private VMwareSwitch(HostVirtualSwitch vsw, HostVirtualNic[] consoleVnic, PhysicalNic[] pnics, HostVirtualNic[] vnics) {
            Model.Type = NetworkDeviceType.VirtualSwitch;
            Model.FunctionType = FunctionType.None;
            Model.Name = vsw.name;
            Model.IpAddress = IPAddress.None;
            Model.MacAddress = null;
            Model.ModelName = "VMware vswitch";
            Model.Number = 0;
            Model.ManagedStatus = ManagedStatus.Managed;
            UpdateConnectedAddress(this, consoleVnic, pnics, vnics);
        }
        private VMwareSwitch(DistributedVirtualSwitchBase dsp, HostVirtualNic[] consoleVnic, PhysicalNic[] pnics, HostVirtualNic[] vnics) {
            dvPortgroupList = new List<DistributedVirtualPortgroup>();
            Model.Type = NetworkDeviceType.DvSwitch;
            Model.FunctionType = FunctionType.None;
            Model.Name = dsp.Name;
            Model.Uuid = dsp.Uuid;
            Model.IpAddress = IPAddress.None;
            Model.MacAddress = null;
            Model.ModelName = ConvertToModelName(dsp);
            Model.Number = 0;
            Model.ManagedStatus = ManagedStatus.Managed;
            UpdateConnectedAddress(this, consoleVnic, pnics, vnics);
        }
        /// <summary>
        /// Without config or product info the generic name is used. Otherwise the name is "vendor
        /// name version Build-build".
        /// </summary>
        internal static string ConvertToModelName(DistributedVirtualSwitchBase dvSwitch) {
            if (dvSwitch == null || dvSwitch.Config == null || dvSwitch.Config.productInfo == null) {
                return "VMware dvswitch";
            }
            DistributedVirtualSwitchProductSpec info = dvSwitch.Config.productInfo;
            return String.Format("{0} {1} {2} Build-{3}", info.vendor, info.name, info.version, info.build);
        }
        /// <summary>
        /// Only the physical NICs contribute. Empty MACs are skipped, and the rest are uppercased
        /// and sorted.
        /// </summary>
        private static string[] GetMacAddress(HostVirtualNic[] consoleVnic, PhysicalNic[] pnics, HostVirtualNic[] vnics) {
            List<string> result = new List<string>();
            if (pnics != null && pnics.Length > 0) {
                foreach (PhysicalNic nic in pnics) {
                    string mac = GetMacAddress(nic);
                    if (string.IsNullOrEmpty(mac)) continue;
                    result.Add(mac);
                }
            }
            result.Sort();
            return result.ToArray();
        }
        private static string GetMacAddress(HostVirtualNic vnic) {
            if (vnic == null || vnic.spec == null || String.IsNullOrEmpty(vnic.spec.mac)) return null;
            return vnic.spec.mac;
        }
        private static string GetMacAddress(PhysicalNic pnic) {
            if (pnic == null || String.IsNullOrEmpty(pnic.mac)) return null;
            return pnic.mac.ToUpper();
        }
        /// <summary>
        /// Merges the new MACs into ConnectedAddress. With no new MACs, a null address becomes an
        /// empty string and an existing one is kept. Otherwise, old entries missing from the new
        /// list are appended after it. Example: existing "AA,BB" and new [BB,CC] give "BB,CC,AA".
        /// </summary>
        private static void UpdateConnectedAddress(VMwareSwitch structure, HostVirtualNic[] consoleVnic, PhysicalNic[] pnics, HostVirtualNic[] vnics) {
            ZenvoNor.Model.NetworkDevice dev = structure.Model;
            List<string> macs = new List<string>(GetMacAddress(consoleVnic, pnics, vnics));
            if (macs.Count == 0) {
                if (String.IsNullOrEmpty(dev.ConnectedAddress)) {
                    dev.ConnectedAddress = String.Empty;
                }
                return;
            }
            if (String.IsNullOrEmpty(dev.ConnectedAddress)) {
                dev.ConnectedAddress = String.Join(",", macs.ToArray());
                Logger.Information.Trace5(dev.ConnectedAddress);
                return;
            }
            string[] currentMacList = dev.ConnectedAddress.Split(',');
            foreach (string macRaw in currentMacList) {
                string mac = macRaw.Trim();
                // The match is exact and case-sensitive after trimming.
                if (!macs.Exists(mac.Equals)) macs.Add(mac);
            }
            dev.ConnectedAddress = String.Join(",", macs.ToArray());
            Logger.Information.Trace5(dev.ConnectedAddress);
        }
        /// <summary>
        /// Any switch whose conversion throws is skipped without logging, and the rest are still
        /// returned.
        /// </summary>
        internal static VMwareSwitch[] Convert( HostSystem host, HostNetworkInfoObject networkInfo) {
            Logger.Information.Trace5("called : " + host.Name);
            List<VMwareSwitch> vswitches = new List<VMwareSwitch>();
            foreach (StandardVirtualSwitchInfo stdInfo in networkInfo.HostSvSwitches) {
                try {
                    vswitches.Add(Convert(stdInfo));
                }
                catch (Exception) {}
            }
            foreach (DvSwitchInfo dvInfo in networkInfo.HostDvSwitches) {
                try {
                    vswitches.Add(Convert(dvInfo.DvSwitch));
                }
                catch (Exception) {}
            }
            return vswitches.ToArray();
        }
        internal static VMwareSwitch Convert( StandardVirtualSwitchInfo swInfo) {
            Logger.Information.Trace1("called : " + swInfo.VSwitch.name);
            VMwareSwitch vswitch = new VMwareSwitch(swInfo.VSwitch, swInfo.ConsoleVnics, swInfo.Pnics, swInfo.Vnics);
            // Each port group of the standard switch becomes a VLAN that is attached to this
            // switch.
            foreach (HostPortGroup gp in swInfo.Portgroups) {
                VMwareDeviceVlan portVlan = VMwareDeviceVlan.Convert(swInfo.VSwitch, gp);
                portVlan.AddToSwitch(vswitch);
            }
            return vswitch;
        }
        internal static VMwareSwitch Convert(DistributedVirtualSwitchBase dsp) {
            Logger.Information.Trace1("called : " + dsp.Name);
            if(dsp.StructureObject != null) return (VMwareSwitch)dsp.StructureObject;
            
            // Builds the structure, or reuses the cached one, without NIC info at first.
            VMwareSwitch model = VMwareSwitch.Convert(dsp, null, null, null);
            // Portgroups are processed only when the switch has some; otherwise the structure is
            // cached with none.
            if (dsp.DvPortgroupObjects != null && dsp.DvPortgroupObjects.Length > 0) 
            {
                foreach (HostNetworkSystem netSys in dsp.HostNetworkSystemObjects) 
                {
                    HostNetworkInfoObject netInfo = new HostNetworkInfoObject(
                        netSys.NetworkInfo, new DistributedVirtualSwitchBase[] { dsp }, dsp.DvPortgroupObjects);
                    foreach (DvSwitchInfo group in netInfo.HostDvSwitches) 
                    {
                        // Each host's switch info passes through the private Convert, which merges
                        // that host's NIC MACs into the structure when one is already cached.
                        model = VMwareSwitch.Convert(
                            group.DvSwitch, group.ConsoleVnics, group.Pnics, group.Vnics);
                        foreach (DistributedVirtualPortgroup gp in group.Portgroups) 
                        {
                            VMwareDeviceVlan portVlan = 
                                VMwareDeviceVlan.Convert(gp, 
                                group.ConsoleVnics, group.Vnics, group.PvlanIdSetting, group.DvSwitch);
                            // The VLAN is attached only when the portgroup was not already added.
                            if (model.AddDvPortgroup(gp)) 
                            {
                                portVlan.AddToSwitch(model);
                            }
                        }
                    }
                }
                // The switch-wide portgroups come last, so a portgroup already added with host NIC
                // info is not replaced by its NIC-less form.
                foreach (DistributedVirtualPortgroup gp in dsp.DvPortgroupObjects) 
                {
                    VMwareDeviceVlan portVlan = 
                        VMwareDeviceVlan.Convert(gp, null, null, dsp.PvlanIdSetting, dsp);
                    if (model.AddDvPortgroup(gp)) 
                    {
                        portVlan.AddToSwitch(model);
                    }
                }
            }
            // Cached only after all portgroups are attached.
            dsp.StructureObject = model;
            return model;
        }
        private static VMwareSwitch Convert( 
            DistributedVirtualSwitchBase dsp, HostVirtualNic[] consoleVnic, PhysicalNic[] pnics, HostVirtualNic[] vnics) {
            Logger.Information.Trace5("called : " + dsp.Name);
            if(dsp.StructureObject != null){
                // For a cached switch, only the MACs are merged; its private VLANs are not added
                // again.
                UpdateConnectedAddress((VMwareSwitch)dsp.StructureObject, consoleVnic, pnics, vnics);
                return (VMwareSwitch)dsp.StructureObject;
            }
            
            VMwareSwitch vsp = new VMwareSwitch(dsp, consoleVnic, pnics, vnics);
            Logger.Information.Trace5("created : " + dsp.Uuid);
            dsp.StructureObject = vsp;
            // Private VLANs are added only on first creation. Config is cast to
            // VMwareDVSConfigInfo, and each pvlanConfig entry is converted.
            if (dsp.HasVlanSettings ) 
            {
                foreach(VMwareDVSPvlanMapEntry plan in (dsp.Config as VMwareDVSConfigInfo).pvlanConfig) 
                {
                    VMwarePrivateVlan vvlan = VMwarePrivateVlan.Convert(plan);
                    vsp.PrivateVlanCollection.Add(vvlan);
                }
            }
            return vsp;            
        }
        /// <summary>
        /// Portgroups are compared by managed object reference. The method returns true only when
        /// the portgroup is newly added.
        /// </summary>
        internal bool AddDvPortgroup(DistributedVirtualPortgroup group) {
            if (dvPortgroupList == null) return false;
            foreach (DistributedVirtualPortgroup added in dvPortgroupList) {
                if (added.MorEquals(group.Self)) return false;
            }
            dvPortgroupList.Add(group);
            return true;
        }
    }
}
