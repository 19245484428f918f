/*
 * Answers which host VMkernel virtual NICs belong to a given standard or distributed port group,
 * picks them by MAC prefix, and orders them by device name. Standard groups match when the NIC's
 * port key is among the group's port keys. Distributed groups match on the portgroup key inside
 * the NIC's distributed port spec. The Find methods only filter arrays with these tests, and they
 * return an empty array instead of null. All key and name comparisons ignore case.
 */
using System;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class HostVirtualNicObject
    {
        /// <summary>
        /// True only when every link from the nic down to the distributed port's portgroup key is
        /// non-null and the key is non-empty. The distributed overload of HasVirtualNic relies on
        /// this check before it dereferences that chain.
        /// </summary>
        internal static bool IsConnectedDvPortgroup(HostVirtualNic nic)
        {
            if (nic != null)
            {
                if (nic.spec != null)
                {
                    if (nic.spec.distributedVirtualPort != null)
                    {
                        if (!string.IsNullOrEmpty(nic.spec.distributedVirtualPort.portgroupKey))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        internal static bool HasVirtualNic(HostPortGroup group, HostVirtualNic nic)
        {
            if (HostPortGroupObject.IsNullOrEmptyPort(group)) { return false; }
            if (nic == null) { return false; }

            // Each port key in the group is compared with nic.port without regard to case.
            return Array.Exists(
                group.port,
                port => string.Compare(port.key, nic.port, true) == 0);
        }

        internal static bool HasVirtualNic(DistributedVirtualPortgroup group, HostVirtualNic nic)
        {
            if (group == null) { return false; }
            if (IsConnectedDvPortgroup(nic) == false) { return false; }

            return string.Compare(group.Config.key, nic.spec.distributedVirtualPort.portgroupKey, true) == 0;
        }

        internal static HostVirtualNic[] FindHostVirtualNicByHostPortGroup(HostVirtualNic[] vnics, HostPortGroup group)
        {
            if (vnics == null || vnics.Length == 0) { return new HostVirtualNic[0]; }
            if (HostPortGroupObject.IsNullOrEmptyPort(group)) { return new HostVirtualNic[0]; }

            return Array.FindAll(
                vnics,
                vnic => HasVirtualNic(group, vnic));
        }

        internal static HostVirtualNic[] FindHostVirtualNicByHostPortGroup(HostVirtualNic[] vnics, DistributedVirtualPortgroup group)
        {
            if (vnics == null || vnics.Length == 0) { return new HostVirtualNic[0]; }
            if (group == null) { return new HostVirtualNic[0]; }

            return Array.FindAll(
                vnics,
                vnic => HasVirtualNic(group, vnic));
        }

        internal static HostVirtualNic[] FindHostVirtualNicByOui(HostVirtualNic[] vnics, string[] oui)
        {
            if (vnics == null) { return new HostVirtualNic[0]; }
            if (oui == null) { return new HostVirtualNic[0]; }

            // The MAC is lowercased but the prefixes are not, so only lowercase entries can match:
            // oui "00:50:56" keeps MAC "00:50:56:AB:CD:EF". Every element must have a non-null
            // spec, and a NIC with an empty MAC is skipped.
            return Array.FindAll(
                vnics,
                target => string.IsNullOrEmpty(target.spec.mac) ? false : Array.Exists(oui, target.spec.mac.ToLower().StartsWith));
        }

        /// <summary>
        /// Empty device names sort last, then names not starting with vmk, then names whose
        /// remainder is not a number. Among numbered names the order is numeric, not lexical: vmk2
        /// against vmk10 gives 2 - 10 = -8, so vmk2 comes first.
        /// </summary>
        internal static int Compare(HostVirtualNic a, HostVirtualNic b)
        {
            if (string.IsNullOrEmpty(a.device)) { return +1; }
            if (string.IsNullOrEmpty(b.device)) { return -1; }

            bool a_start = a.device.ToLower().StartsWith("vmk");
            bool b_start = b.device.ToLower().StartsWith("vmk");

            if (!a_start && !b_start) { return 0; }
            if (!a_start) { return +1; }
            if (!b_start) { return -1; }

            string a_string = a.device.ToLower().Replace("vmk", "");
            string b_string = b.device.ToLower().Replace("vmk", "");

            int a_value = -1;
            if (!int.TryParse(a_string, out a_value)) { return +1; }

            int b_value = -1;
            if (!int.TryParse(b_string, out b_value)) { return -1; }

            return a_value - b_value;
        }
    }
}
