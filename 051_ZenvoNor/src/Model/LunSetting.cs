/*
 * Carries the settings of one storage LUN as a data contract for serialization. Every property is
 * a plain get/set over its own field, with no validation, defaulting or derived value. Whatever a
 * caller assigns is exactly what is serialized and read back, so any checks on names, sizes or
 * identifiers must happen before the object is filled.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ストレージ・LUN設定モデルクラスを定義します。
    /// </summary>
    [DataContract()]
    public class LunSetting
    {
        // メンバー変数を宣言します。
        private Guid m_DiskPartitionId;
        /// <summary>
        /// String fields stay null until set; nothing here replaces null with an empty string.
        /// </summary>
        private string m_Name;
        private string m_DiskArrayName;
        /// <summary>
        /// Size is a 32-bit value with no unit fixed by this class, and a negative value is stored
        /// as given.
        /// </summary>
        private Int32 m_Size;
        /// <summary>
        /// Enum fields hold the enum's zero value until assigned.
        /// </summary>
        private LunStatus m_LunStatus;
        private string m_TenantName;
        private string m_TagName;
        private DiskType m_DiskType;
        /// <summary>
        /// Guid fields hold Guid.Empty until assigned.
        /// </summary>
        private Guid m_ServerGroupId;
        private string m_UniqueId;
        private string m_AllocationUnits;
        private string m_DeviceName;

        /// <summary>
        /// LUN IDを取得、設定します。
        /// </summary>
        [DataMember()]
        public Guid DiskPartitionId
        {
            get { return m_DiskPartitionId; }
            set { m_DiskPartitionId = value; }
        }

        /// <summary>
        /// 名称を取得、設定します。
        /// </summary>
        [DataMember()]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// ブロック装置名を取得、設定します。
        /// </summary>
        [DataMember()]
        public string DiskArrayName
        {
            get { return m_DiskArrayName; }
            set { m_DiskArrayName = value; }
        }

        /// <summary>
        /// LUNサイズを取得、設定します。
        /// </summary>
        [DataMember()]
        public Int32 Size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// <summary>
        /// LUNステータスを取得、設定します。
        /// </summary>
        [DataMember()]
        public LunStatus LunStatus
        {
            get { return m_LunStatus; }
            set { m_LunStatus = value; }
        }

        /// <summary>
        /// テナント名を取得、設定します。
        /// </summary>
        [DataMember()]
        public string TenantName
        {
            get { return m_TenantName; }
            set { m_TenantName = value; }
        }

        /// <summary>
        /// LunTagを取得、設定します。
        /// </summary>
        [DataMember()]
        public string TagName
        {
            get { return m_TagName; }
            set { m_TagName = value; }
        }

        /// <summary>
        /// ディスク種別を取得、設定します。
        /// </summary>
        [DataMember()]
        public DiskType DiskType
        {
            get { return m_DiskType; }
            set { m_DiskType = value; }
        }

        /// <summary>
        /// サーバグループIDを取得、設定します。
        /// </summary>
        [DataMember()]
        public Guid ServerGroupId
        {
            get { return this.m_ServerGroupId; }
            set { this.m_ServerGroupId = value; }
        }

        /// <summary>
        /// UniqueIdを取得、設定します。
        /// </summary>
        [DataMember()]
        public String UniqueId
        {
            // UniqueId, AllocationUnits and DeviceName are free-form strings whose format is not
            // checked here.
            get { return this.m_UniqueId; }
            set { this.m_UniqueId = value; }
        }

        /// <summary>
        /// AllocationUnitsを取得、設定します。
        /// </summary>
        [DataMember()]
        public String AllocationUnits
        {
            get { return this.m_AllocationUnits; }
            set { this.m_AllocationUnits = value; }
        }

        /// <summary>
        /// DeviceNameを取得、設定します。
        /// </summary>
        [DataMember()]
        public String DeviceName
        {
            get { return this.m_DeviceName; }
            set { this.m_DeviceName = value; }
        }

    }

}
