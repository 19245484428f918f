/*
 * Holds data about a virtual hard disk file and finds the disk that a VM boots from. VHDInfo is a
 * set of fields whose DataStorePath formats the disk's location. BootSourceOrder walks its boot
 * source mapping in order and uses WMI lookups to get from a resource allocation setting path to
 * the backing disk path or storage setting object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management;


using DiskType = ZenvoNor.DiskType;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal class VHDInfo
    {
        /// <summary>The disk type bit of a differencing disk (Type).</summary>
        internal const DiskType Diff = DiskType.Differencing;
        internal string Path;
        internal VHDType VHDType;
        internal ulong FileSize;
        internal ulong Size;
        internal string ParentPath;
        internal string DataStoreHost;
        internal string DataStore;
        internal DiskType Type;
        internal string SystemDrive;

        // Physical Disk Limited
        internal VolumeInfo VolumeInfo;

        // Storage QoS
        internal int IOPSLimit;
        internal int IOPSReservation;

        /// <summary>
        /// UNC paths (starting with \\) are returned unchanged, and other paths get the host in
        /// brackets. For example, host "node1" and path "C:\vm\a.vhdx" give "[node1] C:\vm\a.vhdx",
        /// and a null or empty path gives "[node1] ".
        /// </summary>
        internal string DataStorePath {
            get {
                if (!string.IsNullOrEmpty(Path) && Path.StartsWith("\\\\")) {
                    return Path;
                }
                return string.Format("[{0}] {1}", DataStoreHost, Path);
            }
        }
    }

    internal class BootSourceOrder
    {
        /// <summary>
        /// Must be set before either lookup, because a null list throws on iteration. The values
        /// are WMI object paths.
        /// </summary>
        internal List<KeyValuePair<string, string>> BootSourceMapping;

        internal string GetVirtualSystemDiskPath(HyperVScope scope)
        {
            foreach (KeyValuePair<string, string> source in BootSourceMapping)
            {
                // Only resource allocation setting entries can lead to a disk, so other boot
                // sources are skipped.
                if (!source.Value.Contains("Msvm_ResourceAllocationSettingData"))
                {
                    continue;
                }
                using (ManagementObject rasd = new ManagementObject(scope.Scope, new ManagementPath(source.Value), null))
                {
                    // A physical disk names its host disk directly in HostResource, and the first
                    // entry is returned.
                    if (HyperVWMIBase.GetString(rasd, "ResourceSubType").Equals("Microsoft:Hyper-V:Physical Disk Drive"))
                    {
                        string[] hostResource = (string[])rasd["HostResource"];
                        if (hostResource != null)
                        {
                            return hostResource[0];
                        }
                    }
                }
                // Otherwise the virtual hard disk storage setting whose Parent is this allocation
                // setting holds the file path. It is queried in ScopeV2, while the allocation
                // setting was opened in Scope.
                string condition = HyperVWMIBase.Condition("Parent", source.Value, "ResourceSubType", "Microsoft:Hyper-V:Virtual Hard Disk");
                using (ManagementObject sasd = HyperVWMI.GetSelectedInstance(scope.ScopeV2, "Msvm_StorageAllocationSettingData", condition))
                {
                    if (sasd != null)
                    {
                        string[] hostResource = (string[])sasd["HostResource"];
                        if (hostResource != null)
                        {
                            return hostResource[0];
                        }
                    }
                }
            }
            // Null when no boot source leads to a disk.
            return null;
        }

        /// <summary>
        /// Returns the first matching storage setting object without disposing it, so the caller
        /// owns it and must dispose it. Physical disks are not considered here.
        /// </summary>
        internal ManagementObject GetVirtualSystemDisk(HyperVScope scope)
        {
            foreach (KeyValuePair<string, string> source in BootSourceMapping)
            {
                if (source.Value.Contains("Msvm_ResourceAllocationSettingData"))
                {
                    string condition = HyperVWMIBase.Condition("Parent", source.Value, "ResourceSubType", "Microsoft:Hyper-V:Virtual Hard Disk");
                    ManagementObject sasd = HyperVWMI.GetSelectedInstance(scope.ScopeV2, "Msvm_StorageAllocationSettingData", condition);
                    if (sasd != null)
                    {
                        return sasd;
                    }
                }
            }
            return null;
        }
    }
}
