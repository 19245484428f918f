/*
 * Builds disk volumes for three cases and attaches the matching partition from KvmDiskPartition: a
 * host storage pool, one backing volume of a regular VM disk chosen by index, and an optical VM
 * disk. The VM cases also get a LUN from Converter.ToLun, and regular disks take the disk's total
 * IOPS as their limit.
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
    /// ディスク(ボリューム)クラスです
    /// </summary>
    public class KvmDiskVolume : DiskVolumeStructure
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">機器モデルクラス</param>
        private KvmDiskVolume(Model.DiskVolume model)
            : base(model)
        {
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="storagePool"></param>
        /// <returns></returns>
        internal static KvmDiskVolume Convert(KvmConnection connection, LibvirtStoragePool storagePool)
        {
            var obj = new KvmDiskVolume(Converter.ToDiskVolume(storagePool));
            obj.DiskPartition = KvmDiskPartition.Convert(connection, storagePool);
            return obj;
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="location">デバイス位置</param>
        /// <param name="disk">対象ディスク</param>
        /// <param name="index"></param>
        /// <returns></returns>
        internal static KvmDiskVolume Convert(int location, LibvirtVDisk disk, int index)
        {
            var obj = new KvmDiskVolume(Converter.ToDiskVolume(location, disk, index));
            obj.Lun = Converter.ToLun(disk);
            // The cast to int requires TotalIops to fit in Int32 for the limit to keep its value.
            obj.Limit = (int)disk.TotalIops;
            obj.DiskPartition = KvmDiskPartition.Convert(disk, index);

            // Logged only after DiskPartition is set, because the message reads its Model.
            Logger.TraceAll.Log("Lun:{0} Type:{1} Disk:{2} IOPS:{3}", obj.Lun, obj.DiskPartition.Model.Type, obj.DiskPartition.Model.Name, obj.Limit);
            return obj;
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="location">デバイス位置</param>
        /// <param name="disk"></param>
        /// <returns></returns>
        internal static KvmDiskVolume Convert(int location, LibvirtVDisk disk)
        {
            var bt = new KvmDiskVolume(Converter.ToDiskVolume(location, disk));
            bt.Lun = Converter.ToLun(disk);
            // With a null or empty VolumeList, DiskPartition stays unset, which keeps
            // KvmDiskPartition.Convert(disk) from indexing VolumeList[0].
            if (disk.VolumeList != null && disk.VolumeList.Count > 0)
            {
                bt.DiskPartition = KvmDiskPartition.Convert(disk);
            }

            // Logs disk.Path rather than the partition name, since DiskPartition may be unset
            // here.
            Logger.TraceAll.Log("Lun:{0} Type:{1} Disk:{2} ", bt.Lun, bt.Model.Type, disk.Path);
            return bt;
        }
    }
}
