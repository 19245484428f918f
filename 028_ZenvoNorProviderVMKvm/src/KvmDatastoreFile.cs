/*
 * Wraps a libvirt storage volume as a datastore file model through Converter.ToDatastoreFile.
 * KvmDiskPartition calls this only for pool volumes whose format type is iso, so these entries
 * list ISO images found in a storage pool.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// データストア保管ファイルクラスです
    /// </summary>
    public class KvmDatastoreFile : DatastoreFileStructure
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">機器モデルクラス</param>
        private KvmDatastoreFile(Model.DatastoreFile model)
            : base(model)
        {
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="vol"></param>
        /// <returns></returns>
        internal static KvmDatastoreFile Convert(LibvirtStorageVolume vol)
        {
            var obj = new KvmDatastoreFile(Converter.ToDatastoreFile(vol));
            return obj;
        }
    }
}
