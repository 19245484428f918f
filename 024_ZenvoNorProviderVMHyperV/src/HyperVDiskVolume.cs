/*
 * Creates disk volume structures and attaches each one's partition, working from a host volume, a
 * VM disk or a parent VHD. HyperVDiskController and HyperVPartsGroup call these methods when they
 * fill a controller's volume list.
 */
using System;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVDiskVolume : DiskVolumeStructure
    {
        private HyperVDiskVolume(DiskVolume model)
            : base(model)
        { }
        internal static HyperVDiskVolume Convert(HyperVScope scope, VolumeInfo volumeInfo)
        {
            return new HyperVDiskVolume(Converter.ToDiskVolume(volumeInfo))
            {
                DiskPartition = HyperVDiskPartition.Convert(scope, volumeInfo)
            };
        }
        internal static HyperVDiskVolume Convert(VMDisk disk)
        {
            HyperVDiskVolume volume = new HyperVDiskVolume(Converter.ToDiskVolume(disk));
            // The disk's volume number becomes the LUN. The IOPS limit and reservation are copied
            // from the disk's VHD info.
            volume.Lun = disk.VolumeNumber;
            volume.Limit = disk.info.IOPSLimit;
            volume.Reservation = disk.info.IOPSReservation;

            // Disks of resource type 16 and physical DVD drives get no partition, so their
            // DiskPartition stays unset.
            if (disk.ResourceType != 16 && !disk.IsPhysicalDVDDrive())
            {
                volume.DiskPartition = HyperVDiskPartition.Convert(disk);
            }
            return volume;
        }
        internal static HyperVDiskVolume Convert(VHDInfo vinfo)
        {
            return new HyperVDiskVolume(Converter.ToDiskVolume(vinfo))
            {
                DiskPartition = HyperVDiskPartition.Convert(vinfo)
            };
        }
    }
}
