using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model {
	/// <summary>
	/// ポリシーと適用対象との紐付け (TBL_PolicyRelation の行: PolicyId, TargetId)
	/// </summary>
	[DataContract]
	public class PolicyRelation : ModelBase {
		private Guid m_PolicyId;
		private Guid m_TargetId;
		private int m_OrderNumber;

		public PolicyRelation() { }

		/// <summary>
		/// ポリシーと対象の紐付け
		/// </summary>
		public PolicyRelation(Guid policyId, Guid targetId) {
			this.m_PolicyId = policyId;
			this.m_TargetId = targetId;
		}

		/// <summary>
		/// ポリシーと対象の紐付け (適用順序つき)
		/// </summary>
		public PolicyRelation(Guid policyId, Guid targetId, int orderNumber) : this(policyId, targetId) {
			this.m_OrderNumber = orderNumber;
		}

		/// <summary>
		/// 要素ID
		/// </summary>
		[DataMember]
		public override Guid ElementId {
			get { return this.PolicyId; }
			set { this.PolicyId = value; }
		}
		/// <summary>
		/// ポリシーID
		/// </summary>
		[DataMember]
		public Guid PolicyId {
			get { return this.m_PolicyId; }
			set { this.m_PolicyId = value; }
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
		/// 適用順序
		/// </summary>
		[DataMember]
		public int OrderNumber {
			get { return this.m_OrderNumber; }
			set { this.m_OrderNumber = value; }
		}
	}
}
