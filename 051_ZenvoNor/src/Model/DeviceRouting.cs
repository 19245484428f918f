/*
 * Holds one route as a serializable model: four IPAddress values, an integer metric and a
 * description under a Guid key. Every property except the key stores the new value first. Then,
 * unless IgnoreDiffFlag is set, it hands the property name, a type-name string and the stored
 * value to AddDiff. Setting IgnoreDiffFlag beforehand is therefore how a route can be populated
 * without recording changes.
 */
using System;
using System.Runtime.Serialization;
using System.Net;

namespace ZenvoNor.Model
{

	/// <summary>
	/// 経路モデルクラス
	/// </summary>
	[DataContract]
	public class DeviceRouting : ModelBase
	{
		/// <summary>
		/// Shared by Identifier and ElementId; changes to it are never passed to AddDiff.
		/// </summary>
		private Guid m_Identifier;
		/// <summary>
		/// The address fields start null and stay null until set. Their setters accept null and
		/// pass it to AddDiff as is.
		/// </summary>
		private IPAddress m_SourceAddress;
		private IPAddress m_DestinationAddress;
		private IPAddress m_DestinationMask;
		private IPAddress m_RoutingGateway;
		private int m_Metric;
		private string m_Description;

		/// <summary>
		/// 経路を一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			get { return Identifier;}
			set { Identifier = value;}
		}
		/// <summary>
		/// 経路を一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public Guid Identifier
		{
			get { return m_Identifier; }
			set { m_Identifier = value; }
		}

		/// <summary>
		/// 送信元アドレスを示します。
		/// </summary>
		[DataMember]
		public IPAddress SourceAddress
		{
			get { return m_SourceAddress; }
			set
			{
				// No comparison with the old value happens here, so assigning the same address
				// twice reaches AddDiff twice.
				m_SourceAddress = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("SourceAddress", "System.Net.IPAddress", m_SourceAddress);
				}
			}
		}

		/// <summary>
		/// 送信先IPアドレスを示します。
		/// </summary>
		[DataMember]
		public IPAddress DestinationAddress
		{
			get { return m_DestinationAddress; }
			set
			{
				m_DestinationAddress = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("DestinationAddress", "System.Net.IPAddress", m_DestinationAddress);
				}
			}
		}

		/// <summary>
		/// 送信マスクを示します。
		/// </summary>
		[DataMember]
		public IPAddress DestinationMask
		{
			get { return m_DestinationMask; }
			set
			{
				m_DestinationMask = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("DestinationMask", "System.Net.IPAddress", m_DestinationMask);
				}
			}
		}

		/// <summary>
		/// ゲートウェイIPアドレスを示します。
		/// </summary>
		[DataMember]
		public IPAddress RoutingGateway
		{
			get { return m_RoutingGateway; }
			set
			{
				m_RoutingGateway = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("RoutingGateway", "System.Net.IPAddress", m_RoutingGateway);
				}
			}
		}

		/// <summary>
		/// 優先を示します。
		/// </summary>
		[DataMember]
		public int Metric
		{
			get { return m_Metric; }
			set
			{
				// Any int is accepted, including zero and negatives; nothing here checks a range
				// for the metric.
				m_Metric = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Metric", "System.Int32", m_Metric);
				}
			}
		}

		/// <summary>
		/// 説明を示します。
		/// </summary>
		[DataMember]
		public string Description
		{
			get { return m_Description; }
			set
			{
				m_Description = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Description", "System.String", m_Description);
				}
			}
		}
	}
}
