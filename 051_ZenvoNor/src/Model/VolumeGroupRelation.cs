using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	[DataContract]
	public class VolumeGroupRelation : ModelBase
	{
        #region <<Constructors >>
        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public VolumeGroupRelation() { }

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        /// <param name="elementId">ボリュームグループID</param>
        /// <param name="targetId">対象ID</param>
        public VolumeGroupRelation(Guid elementId, Guid targetId)
		{
			// Setting ElementId stores the VolumeGroupId, and TargetId holds the other end of the
			// relation.
			this.ElementId = elementId;
			this.TargetId = targetId;
		}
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
            // ElementId forwards to VolumeGroupId, so the two always hold the same value.
            get { return this.VolumeGroupId; }
            set { this.VolumeGroupId = value; }
            
        }
        
        /// <summary>
        /// ID
        /// </summary>
		private Guid m_VolumeGroupId;
        /// <summary>
        /// ID属性を取得または設定します。
        /// </summary>
		[DataMember]
        public Guid VolumeGroupId
		{
			// The setter records no diff, so the value is saved only through code that writes
			// relations directly.
			get{return m_VolumeGroupId;}
			set{m_VolumeGroupId=value;}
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
			get{return m_TargetId;}
			set{m_TargetId=value;}
		}
        #endregion
        #endregion
    }
}
