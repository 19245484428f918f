/*
 * Turns storage descriptions into partition structures. A host volume becomes a datastore
 * partition that carries its datastore files. A VM disk or parent VHD becomes a partition whose
 * nested DiskPartition points at the datastore it lives on. GetDatastore builds that nested
 * partition from VHD info, deriving the file system, boot flag and size figures.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVDiskPartition : DiskPartitionStructure
    {
        private HyperVDiskPartition(DiskPartition model)
            : base(model)
        { }
        internal static HyperVDiskPartition Convert(HyperVScope scope, VolumeInfo volumeInfo)
        {
            Logger.TraceAll.Log("Data Store: {0}", volumeInfo.Name);
            HyperVDiskPartition partition = new HyperVDiskPartition(Converter.ToDiskPartition(scope, volumeInfo));
            // The skip flag is passed through as it is. The loop below copies any listed files
            // whatever the flag's value, and a null file list leaves the collection empty.
            partition.SkipDatastoreFile = volumeInfo.SkipDatastoreFile;

            if (volumeInfo.DatastoreFiles != null)
            {
                foreach (DatastoreFile datastoreFile in volumeInfo.DatastoreFiles)
                {
                    partition.DatastoreFileCollection.Add(new DatastoreFileStructure(datastoreFile));
                }
            }
            return partition;
        }
        internal static HyperVDiskPartition Convert(VMDisk disk)
        {
            Logger.TraceAll.Log("VM Disk: {0} on {1}", disk.info.Path, disk.info.DataStoreHost);
            HyperVDiskPartition partition = new HyperVDiskPartition(Converter.ToDiskPartition(disk));

            // Physical disks are recognised by resource type 22 or by the Hyper-V physical disk
            // drive name. They get a nested partition only when they map a raw device, and that
            // partition is built from the host volume with a null scope. A physical disk without
            // raw mapping keeps DiskPartition unset.
            if (disk.ResourceType == 22
                || disk.Name.Equals("Microsoft:Hyper-V:Physical Disk Drive"))
            {
                if (disk.info.VolumeInfo.isRawDeviceMapping)
                {
                    partition.DiskPartition = Convert(null, disk.info.VolumeInfo);
                }
            }
            else
            {
                // Every other disk resolves its datastore from its VHD info.
                partition.DiskPartition = GetDatastore(disk.info);
            }
            return partition;
        }
        internal static HyperVDiskPartition Convert(VHDInfo vinfo)
        {
            Logger.TraceAll.Log("VM Parent Disk: {0} on {1}", vinfo.Path, vinfo.DataStoreHost);
            return new HyperVDiskPartition(Converter.ToDiskPartition(vinfo))
            {
                DiskPartition = GetDatastore(vinfo)
            };
        }

        private static DiskPartitionStructure GetDatastore(VHDInfo vinfo)
        {
            // Returns null, which leaves the caller's DiskPartition unset, when the VHD has no
            // datastore name and is not a raw device mapping.
            if (string.IsNullOrEmpty(vinfo.DataStore) && !vinfo.VolumeInfo.isRawDeviceMapping)
            {
                Logger.Warning.Log("Datastore not found for " + vinfo.Path);
                return null;
            }
            DiskPartition part = new DiskPartition();
            part.Name = vinfo.DataStore;
            // A datastore name that begins with two backslashes is a UNC share path and is
            // recorded as CIFS. For example, \\host\share gives Cifs_unspecified, while D:\VMs
            // gives Ntfs.
            if (vinfo.DataStore.StartsWith(@"\\"))
            {
                part.FileSystem = FileSystemType.Cifs_unspecified;
            }
            else
            {
                part.FileSystem = FileSystemType.Ntfs;
            }
            part.Type |= DiskType.Common;
            // When the volume has a name, real figures are known. Size is TotalSize and usage is
            // TotalSize minus Freespace; for example, 500 and 120 give size 500 and usage 380, in
            // the units the volume reports.
            if (vinfo.VolumeInfo.Name != null)
            {
                Logger.TraceAll.Log("VolumeInfo:"+vinfo.VolumeInfo.Name);
                if (vinfo.VolumeInfo.BootVolume)
                {
                    part.Type |= DiskType.Boot;
                }
                part.Size = Converter.Parse(vinfo.VolumeInfo.TotalSize);
                part.Usage = Converter.Parse(vinfo.VolumeInfo.TotalSize - vinfo.VolumeInfo.Freespace);
                Logger.Trace.Log("size:" + part.Size +" usage:"+part.Usage);
            }
            else
            {
                // Without volume details, the boot flag comes from matching the end of the
                // datastore name against the system drive, ignoring case. For example, datastore
                // C: with system drive c: is marked as boot.
                if (vinfo.SystemDrive != null && vinfo.DataStore.EndsWith(vinfo.SystemDrive, StringComparison.OrdinalIgnoreCase))
                {
                    part.Type |= DiskType.Boot;
                }
                // Size and usage get the NotUpdate marker instead of a measured value.
                part.Size = CmdbUtility.NotUpdate;
                part.Usage = CmdbUtility.NotUpdate;
            }
            return new DiskPartitionStructure(part);
        }
    }
}
