using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model {
	/// <summary>
	/// ネットワークデバイスリレーションモデルクラス
	/// </summary>
	[DataContract]
	public class NetworkDeviceRelation : ModelBase {
		private Guid m_NetworkDeviceId;
		private Guid m_TargetId;

		/// <summary>
		/// An empty relation, filled from a row by the relation table adapters.
		/// </summary>
		public NetworkDeviceRelation() { }

		/// <summary>
		/// コンストラクタ 
		/// </summary>
		/// <param name="elementId">Idを示します。</param>
		/// <param name="targetId">関連先Idを示します。</param>
		public NetworkDeviceRelation( Guid elementId, Guid targetId ) {
			// Both IDs go through properties that record no diff.
			ElementId = elementId;
			TargetId = targetId;
		}

		/// <summary>
		/// ネットワークデバイス（親）を一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public override Guid ElementId {
			// ElementId is the same value as NetworkDeviceId; setting one changes the other.
			get { return NetworkDeviceId; }
			set { NetworkDeviceId = value;}
		}
		/// <summary>
		/// ネットワークデバイス（親）を一意に示します。
		/// </summary>
		[DataMember]
		public Guid NetworkDeviceId {

			get { return m_NetworkDeviceId; }
			set { m_NetworkDeviceId = value; }
		}
		/// <summary>
		/// ネットワークデバイス（子）を一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public Guid TargetId {

			get { return m_TargetId; }
			set { m_TargetId = value; }
		}
	}
}
