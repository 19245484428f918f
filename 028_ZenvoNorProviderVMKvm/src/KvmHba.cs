/*
 * Builds host bus adapter parts that each own one disk controller. For a host connection it
 * creates one adapter per storage pool with that pool's controller, volume and partition; for a VM
 * disk it creates one adapter at the given device location. Adapters from different VM disks may
 * share a name, and KvmPartsGroup.Set merges those.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// ホストバスアダプタクラスです
    /// </summary>
    public class KvmHba : PartsStructure
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">機器モデルクラス</param>
        private KvmHba(Model.Parts model)
            : base(model)
        {
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        internal static List<KvmHba> Convert(KvmConnection connection)
        {
            var list = new List<KvmHba>();
            // A connection that reports no pools yields an empty list.
            foreach (var pool in connection.GetPoolList())
            {
                var obj = new KvmHba(Converter.ToPartsHba(pool));
                obj.DiskController = KvmDiskController.Convert(connection, pool);
                list.Add(obj);
            }
            return list;
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="location">デバイス位置</param>
        /// <param name="disk">ディスク</param>
        /// <returns></returns>
        internal static KvmHba Convert(int location, LibvirtVDisk disk)
        {
            var self = new KvmHba(Converter.ToPartsHba(disk));
            self.DiskController = KvmDiskController.Convert(location, disk);
            return self;
        }
    }
}
