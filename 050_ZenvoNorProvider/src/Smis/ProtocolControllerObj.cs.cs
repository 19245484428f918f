/*
 * Wraps one CIM_ProtocolController instance, which holds LU assignment data. From it, the code
 * follows the associated volumes, storage hardware IDs and authorized privileges. Each enumeration
 * looks up a relation element in Client.CimRelation and passes it to AssociatorsOf together with
 * the target class name. No results are cached, so every call queries again.
 */
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;

namespace ZenvoNor.Provider.Smis
{
    using ElementType = ZenvoNor.WBEM.Storage.ElementType;
    /// <summary>
    /// LU割り当て情報のデータ格納オブジェクトです。
    /// </summary>
    internal class ProtocolControllerObj : SMISObjectBase
    {
        /// <summary>SMIS上のクラス名です。</summary>
        public const string CIM_NAME = "CIM_ProtocolController";

        /// <summary>プロパティ:エレメント名を表す文字列（表示上で参照される予定の名前）です。</summary>
        public string ElementName;

        /// <summary>
        /// プロパティ:名前形式を表します。10:WWN。
        /// </summary>
        public int NameFormat;

        /// <summary>SMIS上のクラス名を返します。</summary>
        public override string CIM_CLASS_NAME
        {
            get { return CIM_NAME; }
        }

        public ProtocolControllerObj()
        {
        }

        
        /// <summary>
        /// ProtocolController のインスタンスを取得します。プロバイダ以外から使用しないでください。
        /// </summary>
        /// <param name="client">WBEMクライアント</param>
        /// <param name="instanceName">ProtocolController のインスタンス情報</param>
        /// <returns>ProtocolController のインスタンス</returns>
        public static ProtocolControllerObj GetInstance(WbemStorageClient client, object instanceName)
        {
            return GetInstance<ProtocolControllerObj>(client, instanceName);
        }

        public IEnumerable<StorageVolumeObj> EnumerateStorageVolume()
        {
            // The relation element used here is the devices-part-of-config association, not the
            // storage pool relation that StoragePoolObj uses for volumes.
            var volumes = Client.CimRelation.GetElement(ElementType.CIM_DEVICESAPARTOFCONFIGPROTOCOLCONTROLLER);
            return AssociatorsOf<StorageVolumeObj>(StorageVolumeObj.CIM_NAME_STORAGEVOLUME, volumes);
        }

        public IEnumerable<StorageHardwareIDObj> EnumerateStorageHardwareID()
        {
            // Hardware IDs are reached through the controller-of relation element and returned as
            // CIM_StorageHardwareID instances.
            var hardwareID = Client.CimRelation.GetElement(ElementType.CIM_CONTROLLEROFPROTOCOLCONTROLLER);
            return AssociatorsOf<StorageHardwareIDObj>("CIM_StorageHardwareID", hardwareID);
        }

        public IEnumerable<AuthorizedPrivilegeObj> EnumerateAuthorizedPrivilege()
        {
            var authorizedPrivilege = Client.CimRelation.GetElement(ElementType.CIM_AUTHORIZEDPRIVILEGE);
            return AssociatorsOf<AuthorizedPrivilegeObj>("CIM_AuthorizedPrivilege", authorizedPrivilege);
        }
    }
}
