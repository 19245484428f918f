/*
 * Builds disk controllers and their disk volumes from two sources. For a host storage pool the
 * controller holds one volume describing the pool. For a VM disk, an optical drive gets one volume
 * built from the disk itself, while any other disk gets one volume per entry of its VolumeList.
 */
using System;
using System.Linq;
using System.Text;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

    /// <summary>
    /// ディスクコントローラクラスです
    /// </summary>
    public class KvmDiskController : DiskControllerStructure
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">機器モデルクラス</param>
        private KvmDiskController(Model.DiskController model)
            : base(model)
        {
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="storagePool"></param>
        /// <returns></returns>
        internal static KvmDiskController Convert(KvmConnection connection, LibvirtStoragePool storagePool)
        {
            var obj = new KvmDiskController(Converter.ToDiskController(storagePool));

            //DiskVolume
            obj.DiskVolumeCollection.Add(KvmDiskVolume.Convert(connection, storagePool));
            return obj;
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="location">デバイス位置</param>
        /// <param name="disk">ディスク</param>
        /// <returns></returns>
        internal static KvmDiskController Convert(int location, LibvirtVDisk disk)
        {
            var obj = new KvmDiskController(Converter.ToDiskController(disk));

            // CDROMの場合は
            if (disk.IsOptical())
            {
                obj.DiskVolumeCollection.Add(KvmDiskVolume.Convert(location, disk));
            }
            else
            {
                // An empty VolumeList gives a controller with no volumes instead of an error, so
                // KvmPartsGroup.Set later merges nothing for it.
                if (disk.VolumeList.Count < 1)
                {
                    Logger.Debug.Log("No disk volumes found.");
                    return obj;
                }
                // Each index selects VolumeList[index] in KvmDiskVolume and KvmDiskPartition; for
                // example, a disk with two backing volumes yields two volumes sharing the same
                // location.
                for (int index = 0; index < disk.VolumeList.Count; index++)
                {
                    obj.DiskVolumeCollection.Add(KvmDiskVolume.Convert(location, disk, index));
                }
            }
            return obj;
        }
    }
}
