using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model {
	/// <summary>
	/// ネットワークポートリレーションモデルクラス
	/// </summary>
	[DataContract]
	public class PortRelation : ModelBase {
		private Guid m_PortId;
		private Guid m_TargetId;

		/// <summary>
		/// An empty relation, filled from a row by the relation table adapters.
		/// </summary>
		public PortRelation() { }

		/// <summary>
		/// コンストラクタ 
		/// </summary>
		/// <param name="elementId">Idを示します。</param>
		/// <param name="targetId">関連先Idを示します。</param>
		public PortRelation( Guid elementId, Guid targetId ) {
			// Both IDs are set through properties that record no diff, so a new relation starts
			// with no tracked changes.
			ElementId = elementId;
			TargetId = targetId;
		}

		/// <summary>
		/// ネットワークポート（親）を一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public override Guid ElementId {

			// ElementId is the same value as PortId; setting one changes the other.
			get { return PortId; }
			set { PortId = value; }
		}
		/// <summary>
		/// ネットワークポート（親）を一意に示します。
		/// </summary>
		[DataMember]
		public Guid PortId {

			get { return m_PortId; }
			set { m_PortId = value; }
		}
		/// <summary>
		/// ネットワークポート（子）を一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public Guid TargetId {

			get { return m_TargetId; }
			set { m_TargetId = value; }
		}
	}
}
