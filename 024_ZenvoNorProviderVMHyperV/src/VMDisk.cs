/*
 * Describes one disk attached to a VM and the volume behind it. VMDisk holds the disk's own VHD
 * data, its parent and AVHD lists, and its controller position. From these it derives a display
 * name, a combined file size, and whether it stands for a physical DVD drive. VolumeInfo holds the
 * backing volume's sizes in bytes and reports them in whole mebibytes.
 */
using System;
using System.Collections.Generic;
using System.Management;

using Microsoft.Win32.SafeHandles;

using DiskType = ZenvoNor.DiskType;
using ControllerType = ZenvoNor.ControllerType;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal class VMDisk
    {
        internal ushort ResourceType;
        internal string Name;
        /// <summary>
        /// Created by the constructor, so it is never null unless reassigned.
        /// </summary>
        internal VHDInfo info;
        internal List<VHDInfo> ParentVHDInfo;
        internal List<VHDInfo> AVHDInfo;

        internal ControllerType ControllerType;
        internal ushort ControllerID;
        /// <summary>
        /// The getter reads DeviceID and the setter writes DeviceID, so a value written here
        /// comes back on read.
        /// </summary>
        internal ushort VolumeNumber {
            get { return DeviceID; }
            set { DeviceID = value; }
        }
        internal Guid Uuid;
        internal ushort DeviceID;
        internal uint Signature;
        internal VMDisk()
        {
            info = new VHDInfo();
        }
        /// <summary>
        /// With no controller, the VHD path is the name. Otherwise the name is the controller type
        /// name, the controller number and the device number; for example, controller 0 and device
        /// 1 give the type name followed by "0-1".
        /// </summary>
        internal string GetDiskName()
        {
            if (ControllerType == ControllerType.None)
            {
                return info.Path;
            }
            return string.Format("{0}{1}-{2}", ControllerType, ControllerID, DeviceID);
        }
        /// <summary>
        /// Adds every AVHDInfo FileSize to the disk's own. For example, files of 10 and 20 plus a
        /// base of 100 give 130. ParentVHDInfo is not included.
        /// </summary>
        internal ulong GetAllDiffSize()
        {
            ulong allsize = 0;
            if (AVHDInfo != null)
            {
                foreach (VHDInfo info in AVHDInfo)
                {
                    allsize += info.FileSize;
                }
            }
            allsize += this.info.FileSize;
            return allsize;
        }
        internal bool IsPhysicalDVDDrive()
        {
            // find it as physical DVD drive
            if ((Name == "Microsoft:Hyper-V:Virtual CD/DVD Disk") || (Name == "Microsoft Virtual CD/DVD Disk"))
            {
                // The path is not an empty when a virtual drive in the Hyper V manager.
                // Not the "ISO extension", it is used in the specification of physical DVD drive
                if (info != null && !string.IsNullOrEmpty(info.Path)
                    && !info.Path.EndsWith(".iso", StringComparison.OrdinalIgnoreCase)
                    && !info.Path.EndsWith(string.Format("{0}{1}", ".iso", HyperVWMIBase.FILE_MISSING_SUFFIX), StringComparison.OrdinalIgnoreCase))
                {
                    // Reached only for a CD/DVD device whose path is set but does not end in .iso,
                    // with or without the missing-file suffix, compared case-insensitively.
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Adds no members, so only its type sets it apart from VMDisk.
    /// </summary>
    internal class SCSIController : VMDisk { }

    internal struct VolumeInfo
    {
        internal string Name;
        /// <summary>
        /// Converts to whole mebibytes by integer division, so 1,572,864 bytes gives 1 and zero
        /// bytes gives 0.
        /// </summary>
        internal ulong TotalSize {
            get
            {
                if (TotalSizeByte.Equals(0))
                    return TotalSizeByte;

                return TotalSizeByte / 1024 / 1024;
            }
        }
        internal ulong TotalSizeByte;
        /// <summary>
        /// Applies the same conversion as TotalSize to FreespaceByte.
        /// </summary>
        internal ulong Freespace {
            get
            {
                if (FreespaceByte.Equals(0))
                    return FreespaceByte;

                return FreespaceByte / 1024 / 1024;
            }
        }
        internal ulong FreespaceByte;
        internal bool BootVolume;
        internal CSVStatus FaultState;
        internal bool isRawDeviceMapping;
        internal string UniqueId;
        internal string DeviceID;
        internal ushort SCSIPort;
        internal uint SCSIBus;
        internal ushort SCSITargetId;
        internal ushort SCSILogicalUnit;
        internal string RemoteHostName;
        internal string MountPoint;
        internal FileSystemType FileSystemType;
        internal bool IsoAvailable;
        internal List<Model.DatastoreFile> DatastoreFiles;
        internal bool SkipDatastoreFile;
    }
}
