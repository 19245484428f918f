/*
 * Wraps one storage volume (CIM_StorageVolume), which holds its size, provisioning and identity
 * properties. It can rename the volume on the array and list its allocated-from-pool associations.
 * The class declares both a logical disk and a storage volume class name, but reports only the
 * storage volume name as its CIM class.
 */
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;

namespace ZenvoNor.Provider.Smis
{
    using ElementType = ZenvoNor.WBEM.Storage.ElementType;
    /// <summary>
    /// LogicalUnitのデータを格納したオブジェクトです。
    /// </summary>
    internal class StorageVolumeObj : SMISObjectBase
    {
        /// <summary>SMIS上のクラス名です。</summary>
        public const string CIM_NAME_LOGICALDISK = "CIM_LogicalDisk";

        /// <summary>SMIS上のクラス名です。</summary>
        public const string CIM_NAME_STORAGEVOLUME = "CIM_StorageVolume";

        /// <summary>他クラスとの関連名です。</summary>
        public const string RELATION_WITH_STORAGEPOOL = "CIM_AllocatedFromStoragePool";

        #region Object Properties
        public string ElementName;

        public string Name;

        public string OtherIdentifyingInfo;
        
        [System.Obsolete]
        public ulong NumberOfBlocks;
        
        public ulong ConsumableBlocks;

        public ulong BlockSize;

        public bool ThinlyProvisioned;

        public string SystemName;

        public int DeviceID;

        public ulong SpaceConsumed;	//消費済みの容量
        #endregion

        /// <summary>SMIS上のクラス名を返します。</summary>
        public override string CIM_CLASS_NAME
        {
            // The CIM_LogicalDisk constant is not returned here; the storage volume name is.
            get { return CIM_NAME_STORAGEVOLUME; }
        }
        
        public StorageVolumeObj()
        {
        }

        /// <summary>
        /// StorageVolume のインスタンスを取得します。プロバイダ以外から使用しないでください。
        /// </summary>
        /// <param name="client">WBEMクライアント</param>
        /// <param name="instanceName">StorageVolume のインスタンス情報</param>
        /// <returns>StorageVolume のインスタンス</returns>
        public static StorageVolumeObj GetInstance(WbemStorageClient client, object instanceName)
        {
            return GetInstance<StorageVolumeObj>(client, instanceName);
        }

        /// <summary>
        /// StorageVolume の ElementName を変更します。
        /// </summary>
        /// <param name="newName">新しいボリューム名</param>
        public virtual void UpdateName(string newName)
        {
            var args = new List<IPARAMVALUE>();

            // The instance name is passed both as the SetProperty target and as the instanceName
            // argument.
            args.Add(new IPARAMVALUE("instanceName", InstanceName));
            args.Add(new IPARAMVALUE("PropertyName", "ElementName"));
            args.Add(new IPARAMVALUE("NewValue", newName));

            Client.SetProperty(InstanceName, args);

            ElementName = newName;
        }

        /// <summary>
        /// The association class name CIM_AllocatedFromStoragePool is passed as the target, so the
        /// results are association objects rather than pools.
        /// </summary>
        public IEnumerable<AllocatedFromStoragePoolObj> EnumerateAllocatedFromStoragePool()
        {
            var volumes = Client.CimRelation.GetElement(ElementType.CIM_ALLOCATEDFROMSTORAGEPOOL);
            return AssociatorsOf<AllocatedFromStoragePoolObj>(RELATION_WITH_STORAGEPOOL, volumes);
        }
    }
}
