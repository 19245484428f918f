/*
 * Builds host proxy switch configurations for adding a host to a distributed switch, or for
 * editing which physical NICs back an existing membership. It also finds a host's proxy switch
 * entry by distributed switch name, compared case-insensitively. The builders return null instead
 * of a configuration when a required switch, UUID or backing is missing, so callers must handle
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class HostProxySwitchObject
    {
        internal static VimApi.HostProxySwitchConfig CreateAddConfigSpec(DistributedVirtualSwitchBase dvSwitch, DistributedVirtualPortgroup group, VimApi.PhysicalNic[] pNics)
        {
            // 何らかの条件を満たしてないと作成は出来ない
            if (dvSwitch == null) return null;
            // The raw UUID becomes config.uuid below, so a switch without one cannot produce an
            // add configuration.
            if (string.IsNullOrEmpty(dvSwitch.RawUuid)) return null;

            VimApi.DistributedVirtualSwitchHostMemberPnicBacking member = null;
            // With no physical NICs given, backing stays null and the add configuration carries no
            // physical uplinks.
            if (pNics != null && pNics.Length > 0)
            {
                member = new VimApi.DistributedVirtualSwitchHostMemberPnicBacking();
                List<VimApi.DistributedVirtualSwitchHostMemberPnicSpec> specs = new List<VimApi.DistributedVirtualSwitchHostMemberPnicSpec>();
                foreach (VimApi.PhysicalNic pnic in pNics)
                {
                    // Every NIC gets a spec tied to the same port group, which may be null if the
                    // caller passed none.
                    specs.Add(PhysicalNicObject.CreateDistributedVirtualSwitchHostMemberPnicSpec(group, pnic));
                }

                member.pnicSpec = specs.ToArray();
            }

            VimApi.HostProxySwitchConfig config = new VimApi.HostProxySwitchConfig();
            config.spec = new VimApi.HostProxySwitchSpec();
            config.changeOperation = VMwareEnum.ToString(HostConfigChangeOperation.add);
            config.spec.backing = member;
            config.uuid = dvSwitch.RawUuid;

            return config;
        }

        internal static VimApi.HostProxySwitchConfig CreateEditConfigSpec(VimApi.HostProxySwitch proxy, DistributedVirtualPortgroup group, VimApi.PhysicalNic[] addPnics, VimApi.PhysicalNic[] removePnics)
        {
            // 何らかの条件を満たしてないと作成は出来ない
            if (proxy == null) return null;
            if (string.IsNullOrEmpty(proxy.dvsUuid)) return null;
            if (proxy.spec == null) return null;
            // Only a physical NIC backing can be edited. A missing or different backing type gives
            // null.
            if (proxy.spec.backing as VimApi.DistributedVirtualSwitchHostMemberPnicBacking == null) return null;

            // 指定した物理NIをAdd/Removeする
            VimApi.DistributedVirtualSwitchHostMemberPnicBacking member = proxy.spec.backing as VimApi.DistributedVirtualSwitchHostMemberPnicBacking;

            // Starts from the existing NIC specs, or from an empty list when the backing has none.
            List<VimApi.DistributedVirtualSwitchHostMemberPnicSpec> specs = member.pnicSpec != null ?
                new List<VimApi.DistributedVirtualSwitchHostMemberPnicSpec>(member.pnicSpec) : new List<VimApi.DistributedVirtualSwitchHostMemberPnicSpec>();

            if (addPnics != null)
            {
                foreach (VimApi.PhysicalNic pnic in addPnics)
                {
                    // A NIC whose device name (ignoring case) already has a spec is skipped, so
                    // its existing spec, including its port group, is kept unchanged.
                    if (specs.Exists(delegate(VimApi.DistributedVirtualSwitchHostMemberPnicSpec spec)
                    {
                        return (string.Compare(spec.pnicDevice, pnic.device, true) == 0) ? true : false;
                    })) continue;

                    specs.Add(PhysicalNicObject.CreateDistributedVirtualSwitchHostMemberPnicSpec(group, pnic));
                }
            }

            // Removal runs after addition, so a NIC listed in both arrays ends up removed.
            // Example: vmnic1 in addPnics and removePnics leaves no vmnic1 spec.
            if (removePnics != null)
            {
                foreach (VimApi.PhysicalNic pnic in removePnics)
                {
                    specs.RemoveAll(delegate(VimApi.DistributedVirtualSwitchHostMemberPnicSpec spec)
                    {
                        return (string.Compare(spec.pnicDevice, pnic.device, true) == 0) ? true : false;
                    });
                }
            }

            member.pnicSpec = specs.ToArray();

            // The new spec carries only the backing. Other fields of proxy.spec are not copied
            // into the edit configuration.
            VimApi.HostProxySwitchSpec spec2 = new VimApi.HostProxySwitchSpec();
            spec2.backing = member;

            VimApi.HostProxySwitchConfig config = new VimApi.HostProxySwitchConfig();
            config.changeOperation = VMwareEnum.ToString(HostConfigChangeOperation.edit);
            config.uuid = proxy.dvsUuid;
            config.spec = spec2;

            return config;
        }

        internal static bool IsNullOrEmpty(VimApi.HostNetworkInfo networkInfo)
        {
            return networkInfo == null || networkInfo.proxySwitch == null || networkInfo.proxySwitch.Length == 0;
        }

        internal static bool HasProxySwitch(DistributedVirtualSwitchBase dvSwitch, VimApi.HostNetworkInfo networkInfo)
        {
            if (dvSwitch == null) return false;
            if (IsNullOrEmpty(networkInfo)) return false;

            // True when any proxy switch's dvsName equals the switch Name, ignoring case.
            return Array.Exists(networkInfo.proxySwitch, delegate(VimApi.HostProxySwitch proxy)
            {
                return string.Compare(dvSwitch.Name, proxy.dvsName, true) == 0;
            });
        }

        internal static VimApi.HostProxySwitch GetHostProxySwitch(VimApi.HostNetworkInfo networkInfo, DistributedVirtualSwitchBase sw)
        {
            if (IsNullOrEmpty(networkInfo)) return null;

            if (sw == null) return null;

            // Returns the first proxy switch whose dvsName matches the switch name, ignoring case,
            // or null when none matches.
            return Array.Find(networkInfo.proxySwitch, delegate(VimApi.HostProxySwitch target)
            {
                return string.Compare(target.dvsName, sw.Name, true) == 0;
            });
        }
    }
}
