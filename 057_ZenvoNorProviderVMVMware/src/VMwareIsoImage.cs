/*
 * Disk image for a CD-ROM's mounted file, with the file system set to ISO/UDF and both sizes
 * unknown; Convert also records the node's datastore reference.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareIsoImage : VMwareDiskImage
    {
        #region private Constructor

        internal VMwareIsoImage(VirtualDeviceTreeNode node)
        {
            Model.Name = node.FileName;
            // -1 marks the size and usage as unknown rather than empty.
            Model.Size = -1;
            Model.Usage = -1;
            Model.DeviceFilePath = node.FileName;
            Model.FileSystem = FileSystemType.IsofsUdfCd;
        }
        #endregion
        #region public static Method
        internal static VMwareIsoImage Convert(VirtualDeviceTreeNode node)
        {
            var diskImage = new VMwareIsoImage(node);

            diskImage.datastore = node.GetManagedDatastore();

            return diskImage;
        }
        #endregion
    }
}
