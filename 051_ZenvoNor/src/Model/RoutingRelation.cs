using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model {
	/// <summary>
	/// 経路リレーションモデルクラス
	/// </summary>
	[DataContract]
	public class RoutingRelation : ModelBase {
		private Guid m_DeviceRoutingId;
		private Guid m_TargetId;

		/// <summary>
		/// An empty relation, filled from a row by the relation table adapters.
		/// </summary>
		public RoutingRelation() { }

		/// <summary>
		/// コンストラクタ 
		/// </summary>
		/// <param name="elementId">Idを示します。</param>
		/// <param name="targetId">関連先Idを示します。</param>
		public RoutingRelation( Guid elementId, Guid targetId ) {
			// Both IDs go through properties that record no diff.
			ElementId = elementId;
			TargetId = targetId;
		}

		/// <summary>
		/// 経路（親）を一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public override Guid ElementId {

			// ElementId is the same value as DeviceRoutingId; setting one changes the other.
			get { return DeviceRoutingId; }
			set { DeviceRoutingId = value; }
		}
		/// <summary>
		/// 経路（親）を一意に示します。
		/// </summary>
		[DataMember]
		public Guid DeviceRoutingId {

			get { return m_DeviceRoutingId; }
			set { m_DeviceRoutingId = value; }
		}
		/// <summary>
		/// 経路（子）を一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public Guid TargetId {

			get { return m_TargetId; }
			set { m_TargetId = value; }
		}
	}
}
