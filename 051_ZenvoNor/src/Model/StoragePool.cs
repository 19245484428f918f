/*
 * Holds the state of one storage pool on a disk array as a data-contract entity, with a
 * StoragePoolCollection type for lists. The state covers identifiers, capacity figures, limit and
 * reservation settings, and hardware status. Most setters write the field and then call AddDiff
 * unless IgnoreDiffFlag is set, so any assignment made while the flag is off is reported as a
 * change. Identifier and the last few members are stored without any AddDiff call.
 */
using System;

using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    #region StoragePool

    [DataContract()]
    public partial class StoragePool : ModelBase
    {
        /// <summary>
        /// ElementId reads and writes Identifier, so both names expose one key value.
        /// </summary>
        [DataMember()]
        public override System.Guid ElementId
        {
            get { return Identifier; }
            set { Identifier = value; }
        }

        private System.Guid m_Identifier;

        [DataMember()]
        public System.Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// DiskArrayId refers to the owning array by Guid, while DiskArrayName further down holds a
        /// name. This class does not keep the two in step.
        /// </summary>
        private System.Guid m_DiskArrayId;

        [DataMember()]
        public System.Guid DiskArrayId
        {
            get { return m_DiskArrayId; }
            set
            {
                m_DiskArrayId = value;
                if (IgnoreDiffFlag == false) AddDiff("DiskArrayId", "System.Guid", m_DiskArrayId);
            }
        }

        /// <summary>
        /// PoolId is a string key separate from the Guid Identifier. The two are stored
        /// independently, and only PoolId changes are diffed.
        /// </summary>
        private string m_PoolId;

        [DataMember()]
        public string PoolId
        {
            get { return m_PoolId; }
            set
            {
                m_PoolId = value;
                if (IgnoreDiffFlag == false) AddDiff("PoolId", "System.String", m_PoolId);
            }
        }

        private string m_Name;

        [DataMember()]
        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                if (IgnoreDiffFlag == false) AddDiff("Name", "System.String", m_Name);
            }
        }

        /// <summary>
        /// RaidType and DiskStandardType are plain strings, not enums, so any text, null or empty
        /// value is accepted and passed to AddDiff as System.String.
        /// </summary>
        private string m_RaidType;

        [DataMember()]
        public string RaidType
        {
            get { return m_RaidType; }
            set
            {
                m_RaidType = value;
                if (IgnoreDiffFlag == false) AddDiff("RaidType", "System.String", m_RaidType);
            }
        }

        private string m_DiskStandardType;

        [DataMember()]
        public string DiskStandardType
        {
            get { return m_DiskStandardType; }
            set
            {
                m_DiskStandardType = value;
                if (IgnoreDiffFlag == false) AddDiff("DiskStandardType", "System.String", m_DiskStandardType);
            }
        }

        private StoragePoolType m_Type;

        [DataMember()]
        public StoragePoolType Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                if (IgnoreDiffFlag == false) AddDiff("Type", "StoragePoolType", m_Type);
            }
        }

        /// <summary>
        /// PhysicalSize, Size, Usage and ConsumedSize are separate longs. No setter checks one
        /// against another, so a Usage larger than Size is stored as given.
        /// </summary>
        private long m_PhysicalSize;

        [DataMember()]
        public long PhysicalSize
        {
            get { return m_PhysicalSize; }
            set
            {
                m_PhysicalSize = value;
                if (IgnoreDiffFlag == false) AddDiff("PhysicalSize", "System.Int64", m_PhysicalSize);
            }
        }

        private long m_Size;

        [DataMember()]
        public long Size
        {
            get { return m_Size; }
            set
            {
                m_Size = value;
                if (IgnoreDiffFlag == false) AddDiff("Size", "System.Int64", m_Size);
            }
        }

        private long m_Usage;

        [DataMember()]
        public long Usage
        {
            get { return m_Usage; }
            set
            {
                m_Usage = value;
                if (IgnoreDiffFlag == false) AddDiff("Usage", "System.Int64", m_Usage);
            }
        }

        private long m_ConsumedSize;

        [DataMember()]
        public long ConsumedSize
        {
            get { return m_ConsumedSize; }
            set
            {
                m_ConsumedSize = value;
                if (IgnoreDiffFlag == false) AddDiff("ConsumedSize", "System.Int64", m_ConsumedSize);
            }
        }

        /// <summary>
        /// Boolean flags are diffed as System.Boolean. Setting false on a new object still records
        /// a diff, even though false is already the field's default.
        /// </summary>
        private bool m_ExclusionStatus;

        [DataMember()]
        public bool ExclusionStatus
        {
            get { return m_ExclusionStatus; }
            set
            {
                m_ExclusionStatus = value;
                if (IgnoreDiffFlag == false) AddDiff("ExclusionStatus", "System.Boolean", m_ExclusionStatus);
            }
        }

        /// <summary>
        /// IOPSGuide is a long with no range check, so zero and negative values are stored as
        /// given.
        /// </summary>
        private long m_IOPSGuide;

        [DataMember()]
        public long IOPSGuide
        {
            get { return m_IOPSGuide; }
            set
            {
                m_IOPSGuide = value;
                if (IgnoreDiffFlag == false) AddDiff("IOPSGuide", "System.Int64", m_IOPSGuide);
            }
        }

        /// <summary>
        /// LimitEnable and ReservationEnable are independent of the totals and defaults below.
        /// Turning a flag off leaves TotalLimit, LimitDefault and the reservation values unchanged.
        /// </summary>
        private bool m_LimitEnable;

        [DataMember()]
        public bool LimitEnable
        {
            get { return m_LimitEnable; }
            set
            {
                m_LimitEnable = value;
                if (IgnoreDiffFlag == false) AddDiff("LimitEnable", "System.Boolean", m_LimitEnable);
            }
        }

        private bool m_ReservationEnable;

        [DataMember()]
        public bool ReservationEnable
        {
            get { return m_ReservationEnable; }
            set
            {
                m_ReservationEnable = value;
                if (IgnoreDiffFlag == false) AddDiff("ReservationEnable", "System.Boolean", m_ReservationEnable);
            }
        }

        private long m_TotalLimit;

        [DataMember()]
        public long TotalLimit
        {
            get { return m_TotalLimit; }
            set
            {
                m_TotalLimit = value;
                if (IgnoreDiffFlag == false) AddDiff("TotalLimit", "System.Int64", m_TotalLimit);
            }
        }

        private long m_TotalReservation;

        [DataMember()]
        public long TotalReservation
        {
            get { return m_TotalReservation; }
            set
            {
                m_TotalReservation = value;
                if (IgnoreDiffFlag == false) AddDiff("TotalReservation", "System.Int64", m_TotalReservation);
            }
        }

        /// <summary>
        /// Unlike the neighbouring long amounts, this threshold is an int. AddDiff therefore
        /// receives System.Int32, and values above 2,147,483,647 cannot be held.
        /// </summary>
        private int m_ReservationControlThreshold;

        [DataMember()]
        public int ReservationControlThreshold
        {
            get { return m_ReservationControlThreshold; }
            set
            {
                m_ReservationControlThreshold = value;
                if (IgnoreDiffFlag == false) AddDiff("ReservationControlThreshold", "System.Int32", m_ReservationControlThreshold);
            }
        }

        /// <summary>
        /// LimitDefault and ReservationDefault are stored separately from TotalLimit and
        /// TotalReservation, so setting a default does not change a total here.
        /// </summary>
        private long m_LimitDefault;

        [DataMember()]
        public long LimitDefault
        {
            get { return m_LimitDefault; }
            set
            {
                m_LimitDefault = value;
                if (IgnoreDiffFlag == false) AddDiff("LimitDefault", "System.Int64", m_LimitDefault);
            }
        }

        private long m_ReservationDefault;

        [DataMember()]
        public long ReservationDefault
        {
            get { return m_ReservationDefault; }
            set
            {
                m_ReservationDefault = value;
                if (IgnoreDiffFlag == false) AddDiff("ReservationDefault", "System.Int64", m_ReservationDefault);
            }
        }

        /// <summary>
        /// HardwareStatus is diffed with the short type name HardwareStatus, the same string as the
        /// property name.
        /// </summary>
        private HardwareStatus m_HardwareStatus;

        [DataMember()]
        public HardwareStatus HardwareStatus
        {
            get { return m_HardwareStatus; }
            set
            {
                m_HardwareStatus = value;
                if (IgnoreDiffFlag == false) AddDiff("HardwareStatus", "HardwareStatus", m_HardwareStatus);
            }
        }

        /// <summary>
        /// From here on, DiskArrayName, DiskVolumeCount, AllDiskVolumeCount and Tag write the field
        /// only. IgnoreDiffFlag is not consulted, and no AddDiff call is made.
        /// </summary>
        private string m_DiskArrayName;

        [DataMember()]
        public string DiskArrayName
        {
            get { return m_DiskArrayName; }
            set { m_DiskArrayName = value; }
        }

        /// <summary>
        /// DiskVolumeCount and AllDiskVolumeCount are set independently, and neither is computed
        /// from the other here.
        /// </summary>
        private int m_DiskVolumeCount;

        [DataMember()]
        public int DiskVolumeCount
        {
            get { return m_DiskVolumeCount; }
            set { m_DiskVolumeCount = value; }
        }

        private int m_AllDiskVolumeCount;

        [DataMember()]
        public int AllDiskVolumeCount
        {
            get { return m_AllDiskVolumeCount; }
            set { m_AllDiskVolumeCount = value; }
        }

        /// <summary>
        /// Tag is a data member, so it travels with serialized copies even though its changes are
        /// not reported.
        /// </summary>
        private string m_Tag;
        [DataMember()]
        public string Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

    }

    #endregion

    #region StoragePoolCollection

    [CollectionDataContract()]
    public partial class StoragePoolCollection : ModelCollection<StoragePool>
    {
    }

    #endregion

}
