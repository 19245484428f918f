namespace ZenvoNor.Model {
    using System;

    using System.Runtime.Serialization;

    /// <summary>
    /// 物理ディスク情報のクラス
    /// </summary>
    [DataContract]
    public class LogicalDiskRelation : ModelBase {
        /// <summary>
        /// ElementId and ParentId both read and write this one field, so setting either changes the
        /// other.
        /// </summary>
        private Guid m_ParentId;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public LogicalDiskRelation() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementId">ブレードシャーシNO または ラックNO</param>
        /// <param name="diskPartitionId">ＩＳＣＳＩ物理ディスク情報NO</param>
        public LogicalDiskRelation(Guid elementId, Guid diskPartitionId) { 
            // This constructor sets only the two identifiers; DiskIndex, HbaNumber, BootDevice and
            // Lun keep their defaults of zero, null, false and zero.
            this.ElementId = elementId;
            this.DiskPartitionId = diskPartitionId;
        }

        /// <summary>
        /// ブレードシャーシNO または ラックNOへのアクセサ
        /// </summary>
        [DataMember]
        override public Guid ElementId {
            get { return this.ParentId; }
            set { this.ParentId = value; }
        }

        private Guid m_DiskPartitionId;

        private int m_DiskIndex;

        /// <summary>
        /// Kept as a string, not a number, so it is stored exactly as passed, including null.
        /// </summary>
        private string m_HbaNumber;

        private bool m_BootDevice;

        private int m_Lun;

        /// <summary>
        /// ブレードシャーシNO または ラックNOへのアクセサ
        /// </summary>
        [DataMember]
        public Guid ParentId {
            get { return this.m_ParentId; }
            set { this.m_ParentId = value; }
        }
        /// <summary>
        /// ＩＳＣＳＩ物理ディスク情報NOへのアクセサ
        /// </summary>
        [DataMember]
        public Guid DiskPartitionId {
            get { return this.m_DiskPartitionId; }
            set { this.m_DiskPartitionId = value; }
        }

        /// <summary>
        /// パーティションテーブルのディスク番号へのアクセサ
        /// </summary>
        [DataMember]
        public int DiskIndex {
            get { return this.m_DiskIndex; }
            set { this.m_DiskIndex = value; }
        }

        /// <summary>
        /// HBA番号へのアクセサ
        /// </summary>
        [DataMember]
        public string HbaNumber {
            get { return this.m_HbaNumber; }
            set { this.m_HbaNumber = value; }
        }
        /// <summary>
        /// ブート可否情報へのアクセサ
        /// </summary>
        [DataMember]
        public bool BootDevice {
            get { return this.m_BootDevice; }
            set { this.m_BootDevice = value; }
        }

        /// <summary>
        /// Lun情報へのアクセサ
        /// </summary>
        [DataMember]
        public int Lun {
            get { return this.m_Lun; }
            set { this.m_Lun = value; }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentId">ブレードシャーシNO または ラックNO</param>
        /// <param name="diskPartitionId">ＩＳＣＳＩ物理ディスク情報NO</param>
        /// <param name="diskIndex">パーティションテーブルのディスク番号</param>
        /// <param name="hbaNumber">HBA番号</param>
        /// <param name="bootDevice">ブート可否情報</param>
        /// <param name="lun">Lun情報</param>
        public LogicalDiskRelation(Guid parentId, Guid diskPartitionId, int diskIndex, string hbaNumber, bool bootDevice, int lun) {
            this.ParentId = parentId;
            this.DiskPartitionId = diskPartitionId;
            this.DiskIndex = diskIndex;
            this.HbaNumber = hbaNumber;
            this.BootDevice = bootDevice;
            this.Lun = lun;
        }

    }

    /// <summary>
    /// 物理ディスク情報のコレクションのクラス
    /// </summary>
    [CollectionDataContract]
    public class LogicalDiskRelationCollection : ModelCollection<LogicalDiskRelation> {
    }
}
