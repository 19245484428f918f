/*
 * Builds disk partitions either from a host storage pool or from a VM disk's backing volumes. Pool
 * partitions collect the pool's ISO volumes as datastore files. VM-disk partitions point through
 * GetDatastore to a separate partition describing the pool that holds the volume, with its size
 * and usage taken from the pool figures.
 */
using System;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

    /// <summary>
    /// ディスクパーティションクラスです
    /// </summary>
    public class KvmDiskPartition : DiskPartitionStructure
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">機器モデルクラス</param>
        private KvmDiskPartition(Model.DiskPartition model)
            : base(model)
        {
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="storagePool"></param>
        /// <returns></returns>
        internal static KvmDiskPartition Convert(KvmConnection connection, LibvirtStoragePool storagePool)
        {
            Logger.TraceAll.Log("Data Store: {0}", storagePool.Name);
            var obj = new KvmDiskPartition(Converter.ToDiskPartition(connection.Node, storagePool));
            obj.UniqueId = Converter.ToUniqueId(storagePool);
            foreach (var vol in connection.GetVolumeList(storagePool))
            {
                // The IsNullOrEmpty check keeps Equals from being called on a null FormatType; the
                // comparison is case-sensitive, so only the exact value iso is kept.
                if (!String.IsNullOrEmpty(vol.FormatType) && vol.FormatType.Equals("iso"))
                {
                    obj.DatastoreFileCollection.Add(KvmDatastoreFile.Convert(vol));
                }
            }
            return obj;
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="disk">対象ディスク</param>
        /// <param name="index"></param>
        /// <returns></returns>
        internal static KvmDiskPartition Convert(LibvirtVDisk disk, int index)
        {
            var obj = new KvmDiskPartition(Converter.ToDiskPartition(disk, index));
            // index must lie within VolumeList; KvmDiskController passes only indexes from its
            // loop over that list.
            obj.DiskPartition = GetDatastore(disk.VolumeList[index]);
            obj.DiskPartition.UniqueId = Converter.ToUniqueId(disk.VolumeList[index]);
            obj.Model.DeviceFilePath = disk.VolumeList[index].Path;
            return obj;
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="disk"></param>
        /// <returns></returns>
        internal static KvmDiskPartition Convert(LibvirtVDisk disk)
        {
            // Reads VolumeList[0] without a check; KvmDiskVolume calls this only after confirming
            // the list is non-null and non-empty.
            return new KvmDiskPartition(Converter.ToDiskPartition(disk.VolumeList[0]))
            {
                Model = { DeviceFilePath = disk.VolumeList[0].Path },
                DiskPartition = GetDatastore(disk.VolumeList[0])
            };
        }

        /// <summary>
        /// Describes the pool holding a volume as a datastore partition, named after the pool,
        /// rather than the volume itself.
        /// </summary>
        internal static DiskPartitionStructure GetDatastore(LibvirtStorageVolume volume)
        {
            var ds = new DiskPartition();
            ds.Name = volume.PoolName;
            ds.FileSystem = FileSystemType.Datastore;
            // The OR keeps any default Type flags of the new DiskPartition and adds Storage_pool.
            ds.Type |= DiskType.Storage_pool;

            // Zero capacity is treated as unknown, so both fields get CmdbUtility.NotUpdate
            // instead of 0.
            if (0 != volume.PoolCapacity)
            {
                // Both pool figures are divided by 1024 twice; for example, a capacity of
                // 10737418240 gives Size 10240, and the result must fit in an int.
                ds.Size = (int)(volume.PoolCapacity / 1024 / 1024);
                ds.Usage = (int)(volume.PoolAllocation / 1024 / 1024);
            }
            else
            {
                ds.Size = CmdbUtility.NotUpdate;
                ds.Usage = CmdbUtility.NotUpdate;
            }
            return new DiskPartitionStructure(ds);
        }
    }
}
