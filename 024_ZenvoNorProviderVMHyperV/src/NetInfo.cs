/*
 * Resolves the network name for a virtual switch port from two lookups: switch names keyed by
 * device ID, and per-switch port VLAN data keyed by port name. The constructor replaces null
 * dictionaries with empty ones so the lookups never see null. GetNetworkName chooses between the
 * port's element name and a name built from the switch name and VLAN ID, depending on the Windows
 * version.
 */
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Management;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Information class of network device that keeps virtual switch name list and vlan information
    /// </summary>
    internal class VlanInfo
    {
        /// <summary>
        /// Element name of the port. On later hosts a "PG:" prefix marks a port group name.
        /// </summary>
        internal string PortElementName;
        internal int VlanID;
    }
    internal class NetInfo
    {
        private Dictionary<string, string> vslist;  // key FullDeviceID(GUID), value ElementName(string)
        private Dictionary<string, Dictionary<string, VlanInfo>> vlanlist; // key:FullDeviceID, value stct{PortElementName, VlanId}
        internal static Logger Debug { get { return Logger.Debug; } }
        private NetInfo()
        {
        }
        /// <summary>
        /// The dictionaries are stored by reference, so later changes made by the caller are
        /// visible here.
        /// </summary>
        internal NetInfo(Dictionary<string, string> vslist, Dictionary<string, Dictionary<string, VlanInfo>> vlanlist)
        {
            if (vslist != null)
            {
                this.vslist = vslist;
            }
            else
            {
                this.vslist = new Dictionary<string, string>();
            }
            if (vlanlist != null)
            {
                this.vlanlist = vlanlist;
            }
            else
            {
                this.vlanlist = new Dictionary<string, Dictionary<string, VlanInfo>>();
            }
        }
        internal string GetNetworkName(WindowsOSVersion currentVersion, string vs, string portName)
        {
            string networkname = null;
            Dictionary<string, VlanInfo> vlaninfo = null;
            VlanInfo vinfo;

            // exist vs
            if (vslist.TryGetValue(vs, out networkname) && vlanlist.TryGetValue(vs, out vlaninfo) && vlaninfo.TryGetValue(portName, out vinfo))
            {
                // On 2008 R2 and earlier, a port whose element name equals the requested port name
                // gets the built name, and any other element name is returned as it is.
                if ((int)currentVersion <= (int)WindowsOSVersion.Windows2008R2)
                {
                    if (portName.Equals(vinfo.PortElementName))
                    {
                        return Converter.NetworkNameToTALTANOR(networkname, vinfo.VlanID);
                    }
                    return vinfo.PortElementName;
                }
                else
                {
                    // For example, "PG:Prod" returns "Prod". Otherwise the name is built from the
                    // switch name and VLAN ID.
                    if (vinfo.PortElementName.StartsWith("PG:"))
                    {
                        return vinfo.PortElementName.Substring("PG:".Length);
                    }
                    return Converter.NetworkNameToTALTANOR(networkname, vinfo.VlanID);
                }
            }
            Debug.Log(string.Format("Can not find the specified port group name. Virtual switch : {0}  Port : {1}.", vs, portName));
            return null;
        }
    }
}
