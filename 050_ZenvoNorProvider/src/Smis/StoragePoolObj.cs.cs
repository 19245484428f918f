/*
 * Wraps one CIM_StoragePool instance with its capacity and usage properties, and follows its
 * associations to volumes, configuration capabilities and storage settings. Each enumeration
 * passes a relation element from Client.CimRelation to AssociatorsOf with the target class name.
 * GetRaidType builds on the storage setting enumeration. ComputerSystemObj.EnumerateStorageVolume
 * calls this pool's EnumerateStorageVolume for every pool of the array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;

namespace ZenvoNor.Provider.Smis
{
    using ElementType = ZenvoNor.WBEM.Storage.ElementType;
    /// <summary>
    /// RGStoragePoolのデータを格納したオブジェクトです。
    /// </summary>
    internal class StoragePoolObj : SMISObjectBase
    {
        /// <summary>SMIS上のクラス名です。</summary>
        public const string CIM_NAME = "CIM_StoragePool";

        /// <summary>プロパティ:Primordial ストレージプールであるかどうか。((Primordial=True)の場合は未サポート)</summary>
        public bool Primordial = true;

        /// <summary>プロパティ:プールのIDを表します。</summary>
        public string PoolID;
        /// <summary>プロパティ:エレメント名を表す文字列（表示上で参照される予定の名前）です。</summary>
        public string ElementName;
        /// <summary>プロパティ:プールの合計容量です。</summary>
        public ulong TotalManagedSpace; //プロパティ:プールの合計容量(割当可能プールの容量ではない)
        /// <summary>プロパティ:プールの残量です。</summary>
        public ulong RemainingManagedSpace;
        /// <summary>プロパティ:プールの利用情報を表します。</summary>
        public int Usage;
        /// <summary>プロパティ:SMIS未規定です。</summary>
        public ulong SpaceLimit;
        /// <summary>プロパティ:SMIS未規定です。</summary>
        public int SpaceLimitDetermination;
        /// <summary>プロパティ:SMIS未規定です。</summary>
        public ulong SpaceConsumed;	//消費済みの容量

        /// <summary>SMIS上のクラス名を返します。</summary>
        public override string CIM_CLASS_NAME
        {
            get { return CIM_NAME; }
        }

        public StoragePoolObj()
        {
        }

        /// <summary>
        /// StoragePool のインスタンスを取得します。プロバイダ以外から使用しないでください。
        /// </summary>
        /// <param name="client">WBEMクライアント</param>
        /// <param name="instanceName">StoragePool のインスタンス情報</param>
        /// <returns>StoragePool のインスタンス</returns>
        public static StoragePoolObj GetInstance(WbemStorageClient client, object instanceName)
        {
            return GetInstance<StoragePoolObj>(client, instanceName);
        }

        public IEnumerable<StorageVolumeObj> EnumerateStorageVolume()
        {
            // Volumes are reached through the CIM_STORAGEVOLUME relation element and returned as
            // CIM_StorageVolume instances.
            var volumes = Client.CimRelation.GetElement(ElementType.CIM_STORAGEVOLUME);
            return AssociatorsOf<StorageVolumeObj>(StorageVolumeObj.CIM_NAME_STORAGEVOLUME, volumes);
        }

        public IEnumerable<StorageConfigurationCapabilitiesObj> EnumerateStorageConfigurationCapabilities()
        {
            var capabilities = Client.CimRelation.GetElement(ElementType.CIM_STORAGECONFIGURATIONCAPABILITIES);
            return AssociatorsOf<StorageConfigurationCapabilitiesObj>(StorageConfigurationCapabilitiesObj.CIM_NAME, capabilities);
        }

        public IEnumerable<StorageSettingObj> EnumerateStorageSetting()
        {
            var storageSetting = Client.CimRelation.GetElement(ElementType.CIM_STORAGESETTING);
            return AssociatorsOf<StorageSettingObj>("CIM_StorageSetting", storageSetting);
        }
        
        /// <summary>
        /// Returns the ElementName of the first associated storage setting, or an empty string when
        /// the pool has none. The settings are copied into a list first so they can be counted and
        /// indexed, and any further settings are ignored.
        /// </summary>
        public virtual string GetRaidType()
        {
            var objs = new List<StorageSettingObj>(EnumerateStorageSetting());

            if (0 == objs.Count)
            {
                return "";
            }

            return objs[0].ElementName;
        }
        

    }
}
