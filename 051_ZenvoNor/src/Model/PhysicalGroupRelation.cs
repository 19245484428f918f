using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model {
	/// <summary>
	/// 物理グループ対象紐付け
	/// </summary>
	[DataContract]
	public class PhysicalGroupRelation : ModelBase {
		/// <summary>
		/// No setter here records a change, so edits to this relation are not tracked.
		/// </summary>
		private Guid m_PhysicalGroupId;
		private Guid m_TargetId;
		#region メンバ定義
        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public PhysicalGroupRelation() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementId"></param>
        /// <param name="targetId"></param>
        public PhysicalGroupRelation(Guid elementId, Guid targetId) {
            // ElementId is the physical group ID, so this sets PhysicalGroupId. The serializer
            // needs no parameterless constructor.
            this.ElementId = elementId;
            this.TargetId = targetId;
        }

		/// <summary>
		/// 要素ID
		/// </summary>
		[DataMember]
		public override Guid ElementId {
			get { return this.PhysicalGroupId; }
			set { this.PhysicalGroupId = value; }
		}
		/// <summary>
		/// 物理グループID
		/// </summary>
		[DataMember]
		public Guid PhysicalGroupId {
			get { return this.m_PhysicalGroupId; }
			set { this.m_PhysicalGroupId = value; }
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
