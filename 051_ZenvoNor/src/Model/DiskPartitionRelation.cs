using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ディスクパーティション 情報リレーションです。
    /// </summary>
	[DataContract]
    public class DiskPartitionRelation : ModelBase
	{
        #region << Constructors >>

		#region << コンストラクタ >>

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public DiskPartitionRelation() { }

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        /// <param name="elementId">ID</param>
        /// <param name="targetId">対象ID</param>
        public DiskPartitionRelation(Guid elementId, Guid targetId)
		{
			// Assigning the ID through ElementId sets DiskPartitionId, because the two are one
			// field.
			this.ElementId = elementId;
			this.TargetId = targetId;
		}

        #endregion
        #endregion

        #region << Properties >>

		#region << プロパティ >>
		/// <summary>
        /// 一般的なID（各モデル毎の独自IDではない共通のID属性）を取得・設定します。
        /// このプロパティはデータベースへの登録では使用されません。
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // ElementId is an alias for DiskPartitionId, so a relation is identified by the
            // partition ID.
            get { return this.DiskPartitionId; }
            set { this.DiskPartitionId = value; }
        }

        /// <summary>
        /// ID
        /// </summary>
		private Guid m_DiskPartitionId;
        /// <summary>
        /// ID属性を取得または設定します。
        /// </summary>
		[DataMember]
        public Guid DiskPartitionId
		{
			// No diff is recorded here, so changes after construction do not mark the relation as
			// edited.
			get{return m_DiskPartitionId;}
			set{m_DiskPartitionId=value;}
		}
		/// <summary>
        /// 対象ID
		/// </summary>
		private Guid m_TargetId;
        /// <summary>
        /// 対象IDを取得または設定します。
        /// </summary>
		[DataMember]
        public Guid TargetId
		{
			// TargetId accepts any Guid, including Guid.Empty.
			get{return m_TargetId;}
			set{m_TargetId=value;}
		}
        #endregion
        #endregion
    }
}
