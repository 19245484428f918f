using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// リンクアグリゲーション 情報リレーションです。
    /// </summary>
	[DataContract]
    public class LinkAggregationRelation : ModelBase
	{
        #region << Constructors >>

		#region << コンストラクタ >>

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public LinkAggregationRelation() { }

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        /// <param name="elementId">リンクアグリゲーションID</param>
        /// <param name="targetId">対象ID</param>
        public LinkAggregationRelation(Guid elementId, Guid targetId)
		{
			// Constructor assignments go through the public setters, so a subclass override of
			// ElementId would run here.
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
            // ElementId is an alias for LinkAggregationId, so the two cannot differ.
            get { return this.LinkAggregationId; }
            set { this.LinkAggregationId = value; }
        }

        /// <summary>
        /// リンクアグリゲーションIDを保持します。
        /// </summary>
		private Guid m_LinkAggregationId;
        /// <summary>
        /// ID属性を取得または設定します。
        /// </summary>
		[DataMember]
        public Guid LinkAggregationId
		{
			// Relation properties record no diffs, so changing them does not mark the object as
			// edited.
			get{return m_LinkAggregationId;}
			set{m_LinkAggregationId=value;}
		}
		/// <summary>
        /// 対象IDを保持します。
		/// </summary>
		private Guid m_TargetId;
        /// <summary>
        /// 対象IDを取得または設定します。
        /// </summary>
		[DataMember]
        public Guid TargetId
		{
			// TargetId is stored as given; an empty Guid is accepted.
			get{return m_TargetId;}
			set{m_TargetId=value;}
		}
        #endregion
        #endregion
    }
}
