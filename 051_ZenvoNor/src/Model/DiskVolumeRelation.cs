namespace ZenvoNor.Model {
    using System;

    using System.Runtime.Serialization;

    /// <summary>
    /// ディスクボリューム・ブート情報のクラス
    /// </summary>
    [DataContract]
    public class DiskVolumeRelation : ModelBase {
        /// <summary>
        /// ElementId and DiskVolumeId share this field, so the two always hold the same value.
        /// </summary>
        private Guid m_DiskVolumeId;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public DiskVolumeRelation() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementId">ブートストレージチーム他情報NO または IO装置NO</param>
        /// <param name="targetId">ブートIO他情報NO または ディスクボリュームNO</param>
        public DiskVolumeRelation(Guid elementId, Guid targetId) { 
            this.ElementId = elementId;
            this.TargetId = targetId;
        }

        /// <summary>
        /// ブートストレージチーム他情報NO または IO装置NOへのアクセサ
        /// </summary>
        [DataMember]
        override public Guid ElementId {
            get { return this.DiskVolumeId; }
            set { this.DiskVolumeId = value; }
        }

        private Guid m_TargetId;

        private int m_Lun;

        private int m_Weight;

        private int m_Limit;

        private int m_Reservation;

        /// <summary>
        /// ブートストレージチーム他情報NO または IO装置NOへのアクセサ
        /// </summary>
        [DataMember]
        public Guid DiskVolumeId {
            get { return this.m_DiskVolumeId; }
            set { this.m_DiskVolumeId = value; }
        }
        /// <summary>
        /// ブートIO他情報NO または ディスクボリュームNOへのアクセサ
        /// </summary>
        [DataMember]
        public Guid TargetId {
            get { return this.m_TargetId; }
            set { this.m_TargetId = value; }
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
        /// 重みへのアクセサ
        /// </summary>
        [DataMember]
        public int Weight {
            get { return this.m_Weight; }
            set { this.m_Weight = value; }
        }
        /// <summary>
        /// 上限値へのアクセサ
        /// </summary>
        [DataMember]
        public int Limit {
            get { return this.m_Limit; }
            set { this.m_Limit = value; }
        }
        /// <summary>
        /// 予約値へのアクセサ
        /// </summary>
        [DataMember]
        public int Reservation {
            get { return this.m_Reservation; }
            set { this.m_Reservation = value; }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="diskVolumeId">ブートストレージチーム他情報NO または IO装置NO</param>
        /// <param name="targetId">ブートIO他情報NO または ディスクボリュームNO</param>
        /// <param name="lun">Lun情報</param>
        public DiskVolumeRelation(Guid diskVolumeId, Guid targetId, int lun) : this(diskVolumeId, targetId) {
            this.Lun = lun;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="diskVolumeId">ブートストレージチーム他情報NO または IO装置NO</param>
        /// <param name="targetId">ブートIO他情報NO または ディスクボリュームNO</param>
        /// <param name="lun">Lun情報</param>
        /// <param name="weight">重み</param>
        /// <param name="limit">上限値</param>
        /// <param name="reservation">予約値</param>
        public DiskVolumeRelation(Guid diskVolumeId, Guid targetId, int lun, int weight, int limit, int reservation) : this(diskVolumeId, targetId) {
            this.Lun = lun;
            this.Weight = weight;
            this.Limit = limit;
            this.Reservation = reservation;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="diskVolumeId">ブートストレージチーム他情報NO または IO装置NO</param>
        /// <param name="targetId">ブートIO他情報NO または ディスクボリュームNO</param>
        /// <param name="weight">重み</param>
        /// <param name="limit">上限値</param>
        /// <param name="reservation">予約値</param>
        public DiskVolumeRelation(Guid diskVolumeId, Guid targetId, int weight, int limit, int reservation) : this(diskVolumeId, targetId) {
            this.Weight = weight;
            this.Limit = limit;
            this.Reservation = reservation;
        }

    }

    /// <summary>
    /// ディスクボリューム・ブート情報のコレクションのクラス
    /// </summary>
    [CollectionDataContract]
    public class DiskVolumeRelationCollection : ModelCollection<DiskVolumeRelation> {
    }
}
