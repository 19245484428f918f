/*
 * Disk image for a raw device mapping. It records the UUID of the mapped LUN so that
 * VMwareDiskImage can find that LUN on the host. Size comes from the disk capacity, and usage is
 * 0.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareRdmDiskImage : VMwareDiskImage
    {
        #region private field
        private string lunUuid;
        #endregion
        #region public property
        /// <summary>
        /// RDM マッピング先となる LUNのUUIDを返す。
        /// </summary>
        public string LunUuid
        {
            get { return this.lunUuid; }
        }
        #endregion
        #region private Constructor

        internal VMwareRdmDiskImage(VirtualDeviceTreeNode node, DiskType diskType, long size)
        {
            Model.Name = node.FileName;
            Model.Number = 0;
            Model.Size = (int)node.GetDiskCapacityMB();
            Model.Usage = 0;
            Model.FileSystem = FileSystemType.VmfsRaw;
            // The RDM flag and the caller's type bits are ORed into the existing type.
            Model.Type |= DiskType.VMwareRdm | diskType;

            // For dummy disks the type is masked down to the primary partition bits only, dropping
            // VMwareRdm and any other flags.
            if (node.IsDummy)
            {
                // ダミーディスクの場合は、プライマリパーティション情報のみ残す
                Model.Type &= CmdbUtility.PrimaryDiskTypes;
            }

            // The cast relies on the caller having already checked that the backing is a raw disk
            // mapping version 1.
            lunUuid = (node.Device.backing as VimApi.VirtualDiskRawDiskMappingVer1BackingInfo).lunUuid;
        }
        #endregion
        #region public static Method
        internal static VMwareRdmDiskImage Convert(VirtualDeviceTreeNode node, DiskType diskType, long fileSize)
        {
            var diskImage = new VMwareRdmDiskImage(node, diskType, fileSize);

            diskImage.datastore = node.GetManagedDatastore();

            return diskImage;
        }
        #endregion
    }
}
