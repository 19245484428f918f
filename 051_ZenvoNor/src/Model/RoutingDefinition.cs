using System;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>ルーティング定義</summary>
	[DataContract]
	public class RoutingDefinition: ModelBase
	{
		/// <summary>データ要素の識別子</summary>
		private Guid m_Identifier;
		/// <summary>データ要素の識別子</summary>
		[DataMember]
		public override Guid ElementId { get { return Identifier; } set { Identifier = value; } }
		/// <summary>データ要素の識別子</summary>
		[DataMember]
		public Guid Identifier { get { return this.m_Identifier; } set { this.m_Identifier = value; } }

		/// <summary>関連項目の親ID</summary>
		private Guid m_ParentId;
		/// <summary>関連項目の親ID</summary>
		[DataMember]
		public Guid ParentId { get { return this.m_ParentId; } set { this.m_ParentId = value; if (!IgnoreDiffFlag) AddDiff("ParentId", typeof(Guid).FullName, this.m_ParentId); } }

		/// <summary>送信元IPアドレス</summary>
		private IPAddress m_SourceAddress;
		/// <summary>送信元IPアドレス</summary>
		[DataMember]
		public IPAddress SourceAddress { get { return this.m_SourceAddress; } set { this.m_SourceAddress = value; if (!IgnoreDiffFlag) AddDiff("SourceAddress", typeof(IPAddress).FullName, this.m_SourceAddress); } }

		/// <summary>送信先IPアドレス</summary>
		private IPAddress m_DestinationAddress;
		/// <summary>送信先IPアドレス</summary>
		[DataMember]
		public IPAddress DestinationAddress { get { return this.m_DestinationAddress; } set { this.m_DestinationAddress = value; if (!IgnoreDiffFlag) AddDiff("DestinationAddress", typeof(IPAddress).FullName, this.m_DestinationAddress); } }

		/// <summary>ネットマスク</summary>
		private IPAddress m_Netmask;
		/// <summary>ネットマスク</summary>
		[DataMember]
		public IPAddress Netmask { get { return this.m_Netmask; } set { this.m_Netmask = value; if (!IgnoreDiffFlag) AddDiff("Netmask", typeof(IPAddress).FullName, this.m_Netmask); } }

		/// <summary>転送先IPアドレス</summary>
		private IPAddress m_NextHopAddress;
		/// <summary>転送先IPアドレス</summary>
		[DataMember]
		public IPAddress NextHopAddress { get { return this.m_NextHopAddress; } set { this.m_NextHopAddress = value; if (!IgnoreDiffFlag) AddDiff("NextHopAddress", typeof(IPAddress).FullName, this.m_NextHopAddress); } }

		/// <summary>メトリック</summary>
		private Int32 m_Metric;
		/// <summary>メトリック</summary>
		[DataMember]
		public Int32 Metric { get { return this.m_Metric; } set { this.m_Metric = value; if (!IgnoreDiffFlag) AddDiff("Metric", typeof(Int32).FullName, this.m_Metric); } }
	}
}
