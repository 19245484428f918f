/*
 * Static helpers over host network objects: null-or-empty checks, traffic-shaping checks, a
 * network type flag test, and membership of a host port group in a switch. GetHostPortGroup
 * selects the host port groups whose key is listed in a switch's portgroup names, compared
 * case-insensitively. It returns an empty array instead of null when the network info or the
 * switch is missing.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class HostPortGroupObject
    {
        internal static bool IsNullOrEmpty(VimApi.HostNetworkInfo networkInfo)
        {
            return networkInfo == null || networkInfo.portgroup == null || networkInfo.portgroup.Length == 0;
        }
        internal static bool IsNullOrEmpty(VimApi.HostVirtualSwitch sw)
        {
            return sw == null || sw.portgroup == null || sw.portgroup.Length == 0;
        }
        internal static bool IsNullOrEmptyPort(VimApi.HostPortGroup group)
        {
            return group == null || group.port == null || group.port.Length == 0;
        }
        internal static bool IsEnableTrafficShaping(VimApi.HostNetworkPolicy policy)
        {
            // A missing policy or shaping policy counts as disabled, not as an error.
            if (HasTrafficShaping(policy) == false) return false;

            return policy.shapingPolicy.enabled;
        }
        internal static bool IsConsoleAndVmkPort(VimApi.HostPortGroup group)
        {
            NetworkType networkType = VMwareDeviceVlan.ConvertNetworkType(group);
            // True when the converted type has the Management flag, the vMotion flag, or both. Any
            // other flags alone give false.
            return (networkType & (NetworkType.Management | NetworkType.vMotion)) != 0;
        }

        internal static bool HasTrafficShaping(VimApi.HostNetworkPolicy policy)
        {
            return policy != null && policy.shapingPolicy != null;
        }

        internal static bool HasHostPortGroup(VimApi.HostVirtualSwitch sw, VimApi.HostPortGroup group)
        {
            if (IsNullOrEmpty(sw)) return false;

            if (group == null) return false;

            // The switch's portgroup list holds key strings. A group belongs to the switch when
            // its key equals any of them, ignoring case.
            return Array.Exists(sw.portgroup, delegate(string name)
            {
                return string.Compare(name, group.key, true) == 0;
            });
        }

        internal static VimApi.HostPortGroup[] GetHostPortGroup(VimApi.HostNetworkInfo networkInfo, VimApi.HostVirtualSwitch sw)
        {
            if (IsNullOrEmpty(networkInfo)) return new VimApi.HostPortGroup[0];

            if (sw == null) return new VimApi.HostPortGroup[0];

            return Array.FindAll(networkInfo.portgroup, delegate(VimApi.HostPortGroup group)
            {
                return HasHostPortGroup(sw, group);
            });
        }
    }
}
