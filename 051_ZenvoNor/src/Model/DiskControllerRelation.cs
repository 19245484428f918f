using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	[DataContract]
	public class DiskControllerRelation : ModelBase
	{
        #region << Constructors >>
		#region << コンストラクタ >>
        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public DiskControllerRelation() { }

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        /// <param name="elementId">ディスクコントローラID</param>
        /// <param name="targetId">対象ID</param>
        public DiskControllerRelation(Guid elementId, Guid targetId)
		{
			// The DiskControllerId is set through the ElementId alias, so both properties return
			// the same value afterwards.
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
            // ElementId is an alias for DiskControllerId, so serialising both writes the same
            // value twice.
            get { return this.DiskControllerId; }
            set { this.DiskControllerId = value; }
        }

        /// <summary>
        /// ディスクコントローラID
        /// </summary>
		private Guid m_DiskControllerId;
        /// <summary>
        /// ID属性を取得または設定します。
        /// </summary>
		[DataMember]
        public Guid DiskControllerId
		{
			// A relation records no change tracking, unlike the DiskController model itself.
			get{return m_DiskControllerId;}
			set{m_DiskControllerId=value;}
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
			// TargetId is not checked, and duplicate pairs are not prevented here.
			get{return m_TargetId;}
			set{m_TargetId=value;}
		}
        #endregion
        #endregion
    }
}
