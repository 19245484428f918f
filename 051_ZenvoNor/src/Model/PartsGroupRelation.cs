using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model {
	/// <summary>
	/// 部品グループ対象紐付け
	/// </summary>
	[DataContract]
	public class PartsGroupRelation : ModelBase {
		/// <summary>
		/// No setter here records a change, so edits to this relation are not tracked.
		/// </summary>
		private Guid m_PartsGroupId;
		private Guid m_TargetId;
		#region メンバ定義
        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public PartsGroupRelation() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementId"></param>
        /// <param name="targetId"></param>
        public PartsGroupRelation(Guid elementId, Guid targetId) {
            // ElementId is the parts group ID, so this sets PartsGroupId. The serializer needs no
            // parameterless constructor.
            this.ElementId = elementId;
            this.TargetId = targetId;
        }

		/// <summary>
		/// 要素ID
		/// </summary>
		[DataMember]
		public override Guid ElementId {
			get { return this.PartsGroupId; }
			set { this.PartsGroupId = value; }
		}
		/// <summary>
		/// 部品グループID
		/// </summary>
		[DataMember]
		public Guid PartsGroupId {
			get { return this.m_PartsGroupId; }
			set { this.m_PartsGroupId = value; }
		}
		/// <summary>
		/// 対象ID
		/// </summary>
		[DataMember]
		public Guid TargetId {
			get { return this.m_TargetId; }
			set { this.m_TargetId = value; }
		}
		#endregion
	}
}
