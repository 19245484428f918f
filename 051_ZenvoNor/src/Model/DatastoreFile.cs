/*
 * Holds the attributes of one datastore file as a data-contract entity derived from ModelBase.
 * Each tracked setter stores the new value and then, unless IgnoreDiffFlag is set, hands AddDiff
 * the property name, a type-name string and the stored value. Code that loads values without
 * recording changes therefore has to set IgnoreDiffFlag before assigning. DatastoreFileCollection
 * adds nothing beyond its ModelCollection base and the collection data contract.
 */
using System;

using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    #region DatastoreFile

    [DataContract()]
    public partial class DatastoreFile : ModelBase
    {
        /// <summary>
        /// Forwards to Identifier, so reading or writing ElementId or Identifier always touches the
        /// same m_Identifier. Both are data members, so a serialized copy carries the key twice
        /// with one value.
        /// </summary>
        [DataMember()]
        public override System.Guid ElementId
        {
            get { return Identifier; }
            set { Identifier = value; }
        }

        private System.Guid m_Identifier;

        /// <summary>
        /// This is the key property, and unlike the other setters it never calls AddDiff, so
        /// changing the key leaves no diff entry.
        /// </summary>
        [DataMember()]
        public System.Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        private string m_Name;

        [DataMember()]
        public string Name
        {
            get { return m_Name; }
            set
            {
                // The field is written before AddDiff, so the diff receives the stored value. The
                // old value is never compared, so assigning "a" twice gives two AddDiff calls.
                m_Name = value;
                if (IgnoreDiffFlag == false) AddDiff("Name", "System.String", m_Name);
            }
        }

        private DatastoreFileType m_Type;

        [DataMember()]
        public DatastoreFileType Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                // Enum and model types are passed to AddDiff by their short name, here
                // DatastoreFileType, while built-in types use full names such as System.String.
                if (IgnoreDiffFlag == false) AddDiff("Type", "DatastoreFileType", m_Type);
            }
        }

        /// <summary>
        /// Size and ActualSize are independent longs. Neither setter checks the range or the
        /// other's value, so zero or negative values are stored as given.
        /// </summary>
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
        private DateTime m_CreationTime;

        [DataMember()]
        public DateTime CreationTime
        {
            get { return m_CreationTime; }
            set
            {
                // DateTime values, including their Kind, are stored and passed to AddDiff as
                // given, with no conversion.
                m_CreationTime = value;
                if (IgnoreDiffFlag == false) AddDiff("CreationTime", "System.DateTime", m_CreationTime);
            }
        }

        private DateTime m_LastAccessTime;

        [DataMember()]
        public DateTime LastAccessTime
        {
            get { return m_LastAccessTime; }
            set
            {
                m_LastAccessTime = value;
                if (IgnoreDiffFlag == false) AddDiff("LastAccessTime", "System.DateTime", m_LastAccessTime);
            }
        }

        private DateTime m_LastUpdateTime;

        [DataMember()]
        public DateTime LastUpdateTime
        {
            get { return m_LastUpdateTime; }
            set
            {
                m_LastUpdateTime = value;
                if (IgnoreDiffFlag == false) AddDiff("LastUpdateTime", "System.DateTime", m_LastUpdateTime);
            }
        }

        private long m_ActualSize;

        [DataMember()]
        public long ActualSize
        {
            get { return m_ActualSize; }
            set
            {
                m_ActualSize = value;
                if (IgnoreDiffFlag == false) AddDiff("ActualSize", "System.Int64", m_ActualSize);
            }
        }

        private string m_Description;

        [DataMember()]
        public string Description
        {
            get { return m_Description; }
            set
            {
                m_Description = value;
                if (IgnoreDiffFlag == false) AddDiff("Description", "System.String", m_Description);
            }
        }

        private string m_RelatedName;

        [DataMember()]
        public string RelatedName
        {
            get { return m_RelatedName; }
            set
            {
                m_RelatedName = value;
                if (IgnoreDiffFlag == false) AddDiff("RelatedName", "System.String", m_RelatedName);
            }
        }

        private bool m_SnapshotFlag;

        [DataMember()]
        public bool SnapshotFlag
        {
            get { return m_SnapshotFlag; }
            set
            {
                m_SnapshotFlag = value;
                if (IgnoreDiffFlag == false) AddDiff("SnapshotFlag", "System.Boolean", m_SnapshotFlag);
            }
        }

        private DiskType m_VirtualDiskType;

        [DataMember()]
        public DiskType VirtualDiskType
        {
            get { return m_VirtualDiskType; }
            set
            {
                m_VirtualDiskType = value;
                if (IgnoreDiffFlag == false) AddDiff("VirtualDiskType", "DiskType", m_VirtualDiskType);
            }
        }

    }

    #endregion

    #region DatastoreFileCollection

    [CollectionDataContract()]
    public partial class DatastoreFileCollection : ModelCollection<DatastoreFile>
    {
    }

    #endregion

}
