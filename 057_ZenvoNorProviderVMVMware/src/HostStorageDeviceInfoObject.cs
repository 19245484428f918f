/*
 * Static lookups over a host's storage device info: host bus adapters by device name, Fibre
 * Channel adapters by node or port world wide name, and SCSI LUNs by canonical name or key. Each
 * method first guards against null info and a null or empty source array, returning an empty array
 * or null instead of failing. The string overloads for world wide names convert the text through
 * HostHostBusAdapterObject.GetWorldWideName and hand the number to the long overloads. A negative
 * number is treated there as "no match".
 */
using System;
using System.Collections.Generic;
namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// Apply HostStorageDeviceInfo.hostBusAdapter[i] and HostStorageDeviceInfo.scsiLun[j]
    /// </summary>
    internal class HostStorageDeviceInfoObject
    {
        internal static VimApi.HostHostBusAdapter[] FindHostHostBusAdapterByDevice(VimApi.HostStorageDeviceInfo info, string device)
        {
            if (info == null)
            {
                return new VimApi.HostHostBusAdapter[0];
            }

            if (info.hostBusAdapter == null || info.hostBusAdapter.Length == 0)
            {
                return new VimApi.HostHostBusAdapter[0];
            }

            return Array.FindAll(info.hostBusAdapter, delegate(VimApi.HostHostBusAdapter target)
            {
                // Device names compare case-insensitively, and every matching adapter is returned
                // in adapter order.
                return string.Compare(target.device, device, true) == 0;
            });
        }

        internal static VimApi.HostFibreChannelHba[] FindAllHostFibreChannelHbaByNodeWWN(VimApi.HostStorageDeviceInfo info, string nodeWorldWideName)
        {
            // long.TryParseが-1を不正値として認識しないため、事前に不正値チェックを行わせる
            return FindAllHostFibreChannelHbaByNodeWWN(info, HostHostBusAdapterObject.GetWorldWideName(nodeWorldWideName));
        }

        /// <summary>
        /// Returns an empty array for null info, an empty adapter list, or a negative name. It
        /// never returns null.
        /// </summary>
        internal static VimApi.HostFibreChannelHba[] FindAllHostFibreChannelHbaByNodeWWN(VimApi.HostStorageDeviceInfo info, long nodeWorldWideName)
        {
            List<VimApi.HostFibreChannelHba> list = new List<VimApi.HostFibreChannelHba>();
            if (info == null)
            {
                return list.ToArray();
            }

            if (info.hostBusAdapter == null || info.hostBusAdapter.Length == 0)
            {
                return list.ToArray();
            }

            // A negative value, such as one produced from unusable text by the string overload,
            // returns an empty array without scanning any adapters.
            if (nodeWorldWideName < 0)
            {
                return list.ToArray();
            }

            foreach (VimApi.HostHostBusAdapter adapter in info.hostBusAdapter)
            {
                // Adapters that are not Fibre Channel HBAs are skipped by the as-cast, so mixed
                // adapter lists are fine.
                VimApi.HostFibreChannelHba fc = adapter as VimApi.HostFibreChannelHba;
                if (fc == null)
                {
                    continue;
                }

                // Exact numeric equality. Several adapters can share a node name, and all of them
                // are collected.
                if (fc.nodeWorldWideName == nodeWorldWideName)
                {
                    list.Add(fc);
                }
            }

            return list.ToArray();
        }

        internal static VimApi.HostFibreChannelHba[] FindAllHostFibreChannelHbaByPortWWN(VimApi.HostStorageDeviceInfo info, string portWorldWideName)
        {
            // Same flow as the node name overload: the text is converted first, and a negative
            // result yields an empty array.
            return FindAllHostFibreChannelHbaByPortWWN(info, HostHostBusAdapterObject.GetWorldWideName(portWorldWideName));
        }

        internal static VimApi.HostFibreChannelHba[] FindAllHostFibreChannelHbaByPortWWN(VimApi.HostStorageDeviceInfo info, long portWorldWideName)
        {
            List<VimApi.HostFibreChannelHba> list = new List<VimApi.HostFibreChannelHba>();
            if (info == null)
            {
                return list.ToArray();
            }

            if (info.hostBusAdapter == null || info.hostBusAdapter.Length == 0)
            {
                return list.ToArray();
            }

            if (portWorldWideName < 0)
            {
                return list.ToArray();
            }

            foreach (VimApi.HostHostBusAdapter adapter in info.hostBusAdapter)
            {
                VimApi.HostFibreChannelHba fc = adapter as VimApi.HostFibreChannelHba;
                if (fc == null)
                {
                    continue;
                }

                // Compares the port name instead of the node name. Otherwise this follows the node
                // name search step by step.
                if (fc.portWorldWideName == portWorldWideName)
                {
                    list.Add(fc);
                }
            }

            return list.ToArray();
        }
        /// <summary>
        /// 指定したCanonicalNameと一致する、物理デバイスを検索する
        /// </summary>
        internal static VimApi.ScsiLun[] FindAllScsiLunByCanonicalName(VimApi.HostStorageDeviceInfo info,
            string canonicalName)
        {
            if (info == null)
            {
                return new VimApi.ScsiLun[0];
            }

            if (info.scsiLun == null || info.scsiLun.Length == 0)
            {
                return new VimApi.ScsiLun[0];
            }

            // A null, empty or whitespace-only name returns an empty array instead of matching
            // LUNs whose canonical name is empty.
            if (string.IsNullOrWhiteSpace(canonicalName))
            {
                return new VimApi.ScsiLun[0];
            }

            return Array.FindAll(info.scsiLun, delegate(VimApi.ScsiLun lun)
            {
                // A LUN matches if either its raw canonicalName or the name returned by
                // ScsiLunObject.GetCanonicalName (given the raw name as its second argument)
                // equals the requested name, ignoring case.
                return (string.Compare(lun.canonicalName, canonicalName, true) == 0) ||
                (string.Compare(ScsiLunObject.GetCanonicalName(lun, lun.canonicalName),
                                canonicalName,
                                true) == 0);
            });
        }
        /// <summary>
        /// 指定したKeyと一致する、物理デバイスを検索する
        /// </summary>
        internal static VimApi.ScsiLun FindAllScsiLunByKey(VimApi.HostStorageDeviceInfo info,
         string key)
        {
            // Despite its name, this returns at most one LUN: the first whose key matches, or
            // null.
            if (info == null)
            {
                return null;
            }

            if (info.scsiLun == null || info.scsiLun.Length == 0)
            {
                return null;
            }

            return Array.Find(info.scsiLun, delegate(VimApi.ScsiLun lun)
            {
                // The two-argument string.Compare is case-sensitive, unlike the canonical name
                // search, so keys must match exactly.
                return string.Compare(lun.key, key) == 0;
            });
        }
    }
}
