/*
 * Disk image for a flat VMDK file. Size comes from disk capacity and usage from the file size. The
 * file system is VMFS, and the type carries PrimaryPartition plus the caller's bits. For VVOL or
 * vSAN disks it also keeps the backing object ID that VMwareDiskVolume uses as its unique ID.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareVmdkDiskImage : VMwareDiskImage
    {
        #region internal property
        internal string BackingObjectId { get; private set; }
        #endregion
        #region private Constructor

        internal VMwareVmdkDiskImage(VirtualDeviceTreeNode node, DiskType diskType, long size)
        {
            Model.Name = node.FileName;
            Model.Number = 0;
            Model.Size = (int)node.GetDiskCapacityMB();
            // Usage is the file size in MB passed by the caller, so a thin disk can show less
            // usage than its size.
            Model.Usage = (int)size;
            Model.DeviceFilePath = node.FileName;
            Model.FileSystem = FileSystemType.VMFS;
            Model.Type |= DiskType.PrimaryPartition | diskType;

            // The dummy mask is applied before the VVOL/vSAN check, so bits it removes decide
            // whether BackingObjectId gets set.
            if (node.IsDummy)
            {
                // ダミーディスクの場合は、プライマリパーティョン情報のみ残す
                Model.Type &= CmdbUtility.PrimaryDiskTypes;
            }
            // BackingObjectId stays null unless the VVOL or VSAN bit remains in the type.
            if ((Model.Type & (DiskType.VVOL | DiskType.VSAN)) > 0)
            {
                BackingObjectId = node.BackingObjectId;
            }
        }
        #endregion
        #region public static Method
        internal static VMwareVmdkDiskImage Convert(VirtualDeviceTreeNode node, DiskType diskType, long fileSize)
        {
            var diskImage = new VMwareVmdkDiskImage(node, diskType, fileSize);

            diskImage.datastore = node.GetManagedDatastore();

            return diskImage;
        }
        #endregion
    }
}
