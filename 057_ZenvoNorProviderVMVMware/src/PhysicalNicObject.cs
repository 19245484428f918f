/*
 * Helpers for a host's physical NICs: ordering by vmnic device number, equality and membership by
 * key, lookups by device name or MAC, link state, and the uplink spec for a distributed switch
 * member. Standard switches and host proxy switches both list their member NICs by key in a pnic
 * array. GetPhysicalNic therefore filters the host's NIC list through HasPhysicalNic for either
 * kind of switch. The distributed overload first finds the host's proxy switch through
 * HostProxySwitchObject. Null or empty inputs yield false, null or an empty array rather than an
 * exception.
 */
using System;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class PhysicalNicObject
    {
        /// <summary>
        /// Uses the same ordering as the vmk comparer but on the vmnic prefix: vmnic1 against
        /// vmnic3 gives 1 - 3 = -2. Empty names, non-vmnic names and non-numeric suffixes sort
        /// after the numbered vmnic devices.
        /// </summary>
        internal static int Compare(PhysicalNic a, PhysicalNic b)
        {
            if (string.IsNullOrEmpty(a.device)) { return +1; }
            if (string.IsNullOrEmpty(b.device)) { return -1; }

            bool a_start = a.device.ToLower().StartsWith("vmnic");
            bool b_start = b.device.ToLower().StartsWith("vmnic");

            if (!a_start && !b_start) { return 0; }
            if (!a_start) { return +1; }
            if (!b_start) { return -1; }

            string a_string = a.device.ToLower().Replace("vmnic", "");
            string b_string = b.device.ToLower().Replace("vmnic", "");

            int a_value = -1;
            if (!int.TryParse(a_string, out a_value)) { return +1; }

            int b_value = -1;
            if (!int.TryParse(b_string, out b_value)) { return -1; }

            return a_value - b_value;
        }

        internal static bool IsEqual(PhysicalNic a, PhysicalNic b)
        {
            if(a == null){return false;}
            if (b == null){ return false; }
            // Identity is the NIC key, not the device name, compared without case.
            return string.Compare(a.key, b.key, true) == 0;
        }

        internal static DistributedVirtualSwitchHostMemberPnicSpec CreateDistributedVirtualSwitchHostMemberPnicSpec(DistributedVirtualPortgroup group, PhysicalNic pnic)
        {
            // There are no null checks here, so group.Config and pnic must be set. The NIC device
            // is assigned to the uplink port group identified by the group's key.
            return new DistributedVirtualSwitchHostMemberPnicSpec()
            {
                pnicDevice = pnic.device,
                uplinkPortgroupKey = group.Config.key,
            };
        }

        internal static bool IsNullOrEmpty(HostNetworkInfo networkInfo)
        {
            return networkInfo == null || networkInfo.pnic == null || networkInfo.pnic.Length == 0;
        }

        internal static bool IsNullOrEmpty(HostVirtualSwitch sw)
        {
            return sw == null || sw.pnic == null || sw.pnic.Length == 0;
        }

        internal static bool IsNullOrEmpty(HostProxySwitch proxy)
        {
            return proxy == null || proxy.pnic == null || proxy.pnic.Length == 0;
        }

        internal static bool HasPhysicalNic(HostVirtualSwitch sw, PhysicalNic nic)
        {
            if (IsNullOrEmpty(sw)) { return false; }
            if (nic == null) { return false; }

            // The switch's pnic array holds NIC keys, so the match is against nic.key rather than
            // the device name.
            return Array.Exists(
                sw.pnic,
                name => string.Compare(name, nic.key, true) == 0);
        }

        internal static bool HasPhysicalNic(HostProxySwitch proxy, PhysicalNic nic)
        {
            if (IsNullOrEmpty(proxy)) { return false; }
            if (nic == null) { return false; }

            return Array.Exists(
                proxy.pnic,
                name => string.Compare(name, nic.key, true) == 0);
        }

        internal static PhysicalNic[] GetPhysicalNic(HostNetworkInfo networkInfo, HostVirtualSwitch sw)
        {
            if (IsNullOrEmpty(networkInfo)) { return new PhysicalNic[] { }; }
            if (sw == null) { return new PhysicalNic[0]; }

            return Array.FindAll(networkInfo.pnic,
                nic => HasPhysicalNic(sw, nic));
        }

        internal static PhysicalNic[] GetPhysicalNic(HostNetworkInfo networkInfo, DistributedVirtualSwitchBase sw)
        {
            if (IsNullOrEmpty(networkInfo)) { return new PhysicalNic[] { }; }
            // Also returns an empty array when the host reports no proxy switches, before any
            // search for the one that belongs to sw.
            if (HostProxySwitchObject.IsNullOrEmpty(networkInfo)) { return new PhysicalNic[] { }; }
            if (sw == null) { return new PhysicalNic[0]; }

            HostProxySwitch proxy = HostProxySwitchObject.GetHostProxySwitch(networkInfo, sw);
            if (IsNullOrEmpty(proxy)) { return new PhysicalNic[] { }; }
            return Array.FindAll(networkInfo.pnic,
                nic => HasPhysicalNic(proxy, nic));
        }

        internal static bool IsLinkUp(PhysicalNic nic)
        {
            if (nic == null) { return false; }
            // A NIC counts as up whenever it reports a link speed, and as down when linkSpeed is
            // null.
            return nic.linkSpeed != null;
        }

        internal static PhysicalNic FindByDevice(HostNetworkInfo networkInfo, string device)
        {
            if (IsNullOrEmpty(networkInfo)) { return null; }

            foreach (PhysicalNic nic in networkInfo.pnic)
            {
                // Returns the first NIC whose device matches without regard to case. A null device
                // matches nothing unless some NIC's device is also null.
                if (string.Compare(nic.device, device, true) == 0)
                {
                    return nic;
                }
            }

            return null;
        }

        internal static PhysicalNic FindByMacAddress(PhysicalNic[] pnics, string macAddress)
        {
            if (pnics == null || pnics.Length == 0) { return null; }
            if (string.IsNullOrEmpty(macAddress)) { return null; }

            return Array.Find(
                pnics,
                target => string.Compare(target.mac, macAddress, true) == 0);
        }
    }
}
