/*
 * Models one disk volume as a serializable data contract. It holds the volume's identity, display
 * name and type, a sharing flag, size and usage, the owning disk array, controller and storage
 * pool, status values, storage-dependent unique ids, consumed size, limit and reservation values,
 * and a hardware status. Every property from Name through HardwareStatus stores the new value and,
 * unless IgnoreDiffFlag is set, passes the property name, a type label and the value to AddDiff.
 * The constructor sets HardwareStatus to Ready and then calls ResetDiff. Tag, Identifier and
 * ElementId change without any report.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class DiskVolume : ModelBase
    {
        private Guid m_Identifier;
        private string m_Name;
        private DiskVolumeType m_Type;
        private bool m_SharedFlag;
        /// <summary>
        /// Size and Usage are Int32 megabyte counts, while ConsumedSize, Limit and Reservation are
        /// Int64. At one M-Byte per unit, an Int32 tops out at 2,147,483,647 MB, about 2 PiB; Int64
        /// removes that ceiling for the three long fields.
        /// </summary>
        private int m_Size;
        private int m_Usage;
        private int m_Number;
        private Guid m_DiskArrayId;
        private string m_Description;
        private Guid m_DiskControllerId;
        private ManagedStatus m_ManagedStatus;
        private ManagedSubStatus m_ManagedSubStatus;
        private string m_UniqueId;
        private Guid m_StoragePoolId;
        private long m_ConsumedSize;
        private string m_ExtendedUniqueId;
        private long m_Limit;
        private long m_Reservation;
        private bool m_LimitReport;
        private HardwareStatus m_HardwareStatus;

        /// <summary>
        /// The overriding ElementId reads and writes Identifier, so the one m_Identifier value is
        /// serialized twice, and neither setter calls AddDiff.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get { return Identifier; }
            set { Identifier = value; }
        }
        /// <summary>
        /// ディスクボリュームを一意に識別するGUID
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }
        /// <summary>
        /// 表示名
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                if (!IgnoreDiffFlag)
                {
                    // Each tracked setter writes the field before calling AddDiff and passes the
                    // field, so the report carries the value just stored. With IgnoreDiffFlag
                    // true, the value still changes but nothing is reported.
                    AddDiff("Name", typeof(String).ToString(), m_Name);
                }
            }
        }
        /// <summary>
        /// ディスクボリュームのタイプ
        /// </summary>
        [DataMember]
        public DiskVolumeType Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Type", "DiskVolumeType", m_Type);
                }
            }
        }
        /// <summary>
        /// 共有フラグ
        /// </summary>
        [DataMember]
        public bool SharedFlag
        {
            get { return m_SharedFlag; }
            set
            {
                m_SharedFlag = value;
                if (!IgnoreDiffFlag)
                {
                    // typeof(bool) is the same type as typeof(Boolean), so this label is
                    // System.Boolean, like the other flags.
                    AddDiff("SharedFlag", typeof(bool).ToString(), m_SharedFlag);
                }
            }
        }
        /// <summary>
        /// ボリューム容量の目安。M-Byte 単位
        /// </summary>
        [DataMember]
        public int Size
        {
            get { return m_Size; }
            set
            {
                // Size and Usage are stored independently; nothing here keeps Usage at or below
                // Size or rejects negative values.
                m_Size = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Size", typeof(Int32).ToString(), m_Size);
                }
            }
        }
        /// <summary>
        /// ボリュームの利用量。M-Byte 単位
        /// </summary>
        [DataMember]
        public int Usage
        {
            get { return m_Usage; }
            set
            {
                m_Usage = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Usage", typeof(Int32).ToString(), m_Usage);
                }
            }
        }
        /// <summary>
        /// ディスクボリュームの管理番号
        /// </summary>
        [DataMember]
        public int Number
        {
            get { return m_Number; }
            set
            {
                m_Number = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Number", typeof(Int32).ToString(), m_Number);
                }
            }
        }
        /// <summary>
        /// 管理元ストレージエリアのGUID
        /// </summary>
        [DataMember]
        public Guid DiskArrayId
        {
            get { return m_DiskArrayId; }
            set
            {
                m_DiskArrayId = value;
                if (!IgnoreDiffFlag)
                {
                    // DiskArrayId, DiskControllerId and StoragePoolId are bare Guids, and this
                    // class does not look up or validate the records they point to.
                    AddDiff("DiskArrayId", typeof(Guid).ToString(), m_DiskArrayId);
                }
            }
        }
        /// <summary>
        /// このリソースの説明文。途中に CLRF は入って来ない。
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return m_Description; }
            set
            {
                m_Description = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Description", typeof(String).ToString(), m_Description);
                }
            }
        }
        /// <summary>
        /// ディスクコントローラのGUID(table[Identifier])
        /// </summary>
        [DataMember]
        public Guid DiskControllerId
        {
            get { return m_DiskControllerId; }
            set
            {
                m_DiskControllerId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("DiskControllerId", typeof(Guid).ToString(), m_DiskControllerId);
                }
            }
        }
        /// <summary>
        /// 状態
        /// </summary>
        [DataMember]
        public ManagedStatus ManagedStatus
        {
            get { return m_ManagedStatus; }
            set
            {
                m_ManagedStatus = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ManagedStatus", "ManagedStatus", m_ManagedStatus);
                }
            }
        }
        /// <summary>
        /// サブ状態
        /// </summary>
        [DataMember]
        public ManagedSubStatus ManagedSubStatus
        {
            get { return m_ManagedSubStatus; }
            set
            {
                m_ManagedSubStatus = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ManagedSubStatus", "ManagedSubStatus", m_ManagedSubStatus);
                }
            }
        }
        /// <summary>
        /// ユニークID。ストレージ依存情報
        /// </summary>
        [DataMember]
        public string UniqueId
        {
            get { return m_UniqueId; }
            set
            {
                m_UniqueId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("UniqueId", typeof(String).ToString(), m_UniqueId);
                }
            }
        }
        /// <summary>
        /// ストレージプールのGUID。プールに所属しない場合は Guid.Empty
        /// </summary>
        [DataMember]
        public Guid StoragePoolId
        {
            get { return m_StoragePoolId; }
            set
            {
                // Per the summary, Guid.Empty marks a volume outside any pool. It is stored and
                // reported like any other Guid, so clearing the pool means assigning Guid.Empty,
                // which also produces an AddDiff call.
                m_StoragePoolId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("StoragePoolId", typeof(Guid).ToString(), m_StoragePoolId);
                }
            }
        }
        /// <summary>
        /// 存在量。M-Byte 単位。
        /// </summary>
        [DataMember]
        public long ConsumedSize
        {
            get { return m_ConsumedSize; }
            set
            {
                m_ConsumedSize = value;
                if (!IgnoreDiffFlag)
                {
                    // ConsumedSize, Limit and Reservation use the label System.Int64, while Size,
                    // Usage and Number report System.Int32.
                    AddDiff("ConsumedSize", typeof(Int64).ToString(), m_ConsumedSize);
                }
            }
        }
        /// <summary>
        /// 拡張ユニークID。 ストレージ依存情報
        /// </summary>
        [DataMember]
        public string ExtendedUniqueId
        {
            get { return m_ExtendedUniqueId; }
            set
            {
                m_ExtendedUniqueId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ExtendedUniqueId", typeof(String).ToString(), m_ExtendedUniqueId);
                }
            }
        }
        /// <summary>
        /// 性能配分の上限値 M-Byte 単位
        /// </summary>
        [DataMember]
        public long Limit
        {
            get { return m_Limit; }
            set
            {
                // Limit and Reservation are set separately, and no check keeps Reservation at or
                // below Limit.
                m_Limit = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Limit", typeof(Int64).ToString(), m_Limit);
                }
            }
        }
        /// <summary>
        /// 性能配分の優先値 M-Byte 単位
        /// </summary>
        [DataMember]
        public long Reservation
        {
            get { return m_Reservation; }
            set
            {
                m_Reservation = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Reservation", typeof(Int64).ToString(), m_Reservation);
                }
            }
        }
        /// <summary>
        /// デフォルト値：False、閾値以下になった場合にアラートを通知するか否かを決定。
        /// </summary>
        [DataMember]
        public bool LimitReport
        {
            get { return m_LimitReport; }
            set
            {
                // A new instance starts with false, the bool default, since the constructor leaves
                // this field alone.
                m_LimitReport = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("LimitReport", typeof(bool).ToString(), m_LimitReport);
                }
            }
        }
        /// <summary>
        /// ハードウェア状態
        /// </summary>
        [DataMember]
        public HardwareStatus HardwareStatus
        {
            get { return m_HardwareStatus; }
            set
            {
                m_HardwareStatus = value;
                if (!IgnoreDiffFlag)
                {
                    // HardwareStatus is labelled with the literal HardwareStatus, like the other
                    // enum members that pass their type name directly.
                    AddDiff("HardwareStatus", "HardwareStatus", m_HardwareStatus);
                }
            }
        }

        /// <summary>
        /// The default is assigned through the property rather than the field, so the setter may
        /// call AddDiff for it. ResetDiff runs afterwards, so that default entry is followed by the
        /// reset before any caller change. Swapping the two lines would put the reset before the
        /// assignment.
        /// </summary>
        public DiskVolume()
        {
            // When DataContractSerializer rebuilds an instance, it does not run this constructor.
            // HardwareStatus then comes only from the serialized data, or is the enum's zero value
            // if that member is absent.
            this.HardwareStatus = ZenvoNor.HardwareStatus.Ready;
            ResetDiff();
        }

        private string m_Tag;
        /// <summary>
        /// DiskVolumeを識別するためのタグ
        /// </summary>
        [DataMember]
        public string Tag
        {
            // Tag is a data member without change tracking, so setting it never calls AddDiff.
            get { return m_Tag; }
            set { m_Tag = value; }
        }
    }
}
