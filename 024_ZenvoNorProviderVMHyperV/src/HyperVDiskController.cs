/*
 * Builds disk controller structures that hold their volumes, either from a VM disk or from a host
 * volume. The host overload always yields exactly one volume, built from the same VolumeInfo.
 */
using System;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVDiskController : DiskControllerStructure
    {
        private HyperVDiskController(DiskController model)
            : base(model)
        { }
        internal static HyperVDiskController Convert(VMDisk disk)
        {
            HyperVDiskController controller = new HyperVDiskController(Converter.ToDiskController(disk));

            // A disk with resource type 6 gets a controller with no volumes. Otherwise the disk's
            // own volume comes first, followed by one volume per parent VHD entry, in list order.
            if (disk.ResourceType != 6)
            {
                controller.DiskVolumeCollection.Add(HyperVDiskVolume.Convert(disk));
                if (disk.ParentVHDInfo != null)
                {
                    foreach (var vinfo in disk.ParentVHDInfo)
                    {
                        controller.DiskVolumeCollection.Add(HyperVDiskVolume.Convert(vinfo));
                    }
                }
            }
            return controller;
        }
        internal static HyperVDiskController Convert(HyperVScope scope, VolumeInfo volumeInfo)
        {
            return new HyperVDiskController(Converter.ToDiskController(volumeInfo))
            {
                DiskVolumeCollection = { HyperVDiskVolume.Convert(scope, volumeInfo) }
            };
        }
    }
}
