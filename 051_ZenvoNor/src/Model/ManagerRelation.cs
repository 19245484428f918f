using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model {
	/// <summary>
	/// 管理者と管理対象との紐付け
	/// </summary>
	[DataContract]
	public class ManagerRelation : ModelBase {
		/// <summary>
		/// None of this class's setters call AddDiff, so edits to a relation are never recorded as
		/// changes.
		/// </summary>
		private Guid m_ManagerId;
		private Guid m_TargetId;
		private String m_ManagementKey;
		#region メンバ定義
        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public ManagerRelation() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementId"></param>
        /// <param name="targetId"></param>
        public ManagerRelation(Guid elementId, Guid targetId) {
            // ElementId is ManagerId, so this sets the manager. ManagementKey stays null with this
            // overload.
            this.ElementId = elementId;
            this.TargetId = targetId;
        }

		/// <summary>
		/// 要素ID
		/// </summary>
		[DataMember]
		public override Guid ElementId {
			get { return this.ManagerId; }
			set { this.ManagerId = value; }
		}
		/// <summary>
		/// 管理者ID
		/// </summary>
		[DataMember]
		public Guid ManagerId {
			get { return this.m_ManagerId; }
			set { this.m_ManagerId = value; }
		}
		/// <summary>
		/// 対象ID
		/// </summary>
		[DataMember]
		public Guid TargetId {
			get { return this.m_TargetId; }
			set { this.m_TargetId = value; }
		}
		/// <summary>
		/// 管理キー
		/// </summary>
		[DataMember]
		public String ManagementKey {
			get { return this.m_ManagementKey; }
			set { this.m_ManagementKey = value; }
		}
		#endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="managerId"></param>
        /// <param name="targetId"></param>
        /// <param name="managementKey"></param>
		public ManagerRelation(Guid managerId, Guid targetId, String managementKey) {
			// Deserialization calls neither constructor, because DataContractSerializer creates
			// the object without running one.
			this.ManagerId = managerId;
			this.TargetId = targetId;
			this.ManagementKey = managementKey;
		}
	}
}
