/*
 * Describes a load-balancer group's settings as one serializable model: the virtual server
 * address, port and protocol, the balancing and session-persistence options, real-server defaults,
 * segment and masks, client matching criteria, build state and limits. Every property except the
 * Guid key writes its backing field first. Then, unless IgnoreDiffFlag is set, it calls AddDiff
 * with the property name, a type-name string and the stored value. Enum-typed properties pass the
 * bare enum name as that string, while framework types pass full names such as
 * "System.Net.IPAddress". The class checks no property against another.
 */
using System;
using System.Runtime.Serialization;
using System.Net;

namespace ZenvoNor.Model
{

	/// <summary>
	/// 負荷分散装置グループモデルクラス
	/// </summary>
	[DataContract]
	public class LoadBalancerGroup : ModelBase
	{
		/// <summary>
		/// Shared by Identifier and ElementId; no setter for it calls AddDiff.
		/// </summary>
		private Guid m_Identifier;
		private string m_Name;
		private string m_VirtualServerName;
		private IPAddress m_VirtualIpAddress;
		/// <summary>
		/// Held as a string, unlike the int DefaultRealServerPort. The setter stores any text
		/// without parsing it.
		/// </summary>
		private string m_VirtualPort;
		/// <summary>
		/// The enum fields read as numeric 0 until assigned, whether or not 0 is a defined member
		/// of the enum.
		/// </summary>
		private ProtocolType m_VirtualProtocol;
		private LoadBalanceType m_LoadBalanceType;
		private SessionType m_SessionType;
		private string m_Cookie;
		/// <summary>
		/// Like the other int fields here, this starts at 0, and its setter takes any int including
		/// negatives.
		/// </summary>
		private int m_DefaultRealServerPort;
		private int m_DefaultRealServerCapacity;
		private IPAddress m_Segment;
		private IPAddress m_NetMask;
		private string m_Description;
		/// <summary>
		/// Both bool flags start false, so an unset group reads as having the option disabled.
		/// </summary>
		private bool m_ProtectFlag;
		private ManagedStatus m_ManagedStatus;
		private ManagedSubStatus m_ManagedSubStatus;
		private ForwardType m_ForwardType;
		private int m_PersistentTime;
		private bool m_CpuLoadCapacity;
		private IPAddress m_RangeNetMask;
		private int m_CookiePersistentTime;
		/// <summary>
		/// The client range is kept as two independent addresses. Nothing orders them or checks
		/// that From does not exceed To.
		/// </summary>
		private IPAddress m_ClientIpAddressFrom;
		private IPAddress m_ClientIpAddressTo;
		/// <summary>
		/// Stays null until assigned, and a null Uri is stored and passed to AddDiff unchanged.
		/// </summary>
		private Uri m_ClientUrl;
		private ClientContentType m_ClientContentType;
		private int m_MaxConnectionCount;

		/// <summary>
		/// 負荷分散装置グループを一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			// Reads and writes through Identifier, so both serialized members carry the same
			// m_Identifier value. During deserialization both setters write that one field.
			get { return Identifier;}
			set { Identifier = value;}
		}
		/// <summary>
		/// 負荷分散装置グループを一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public Guid Identifier
		{
			get { return m_Identifier; }
			set { m_Identifier = value; }
		}

		/// <summary>
		/// 負荷分散装置グループ名を示します。
		/// </summary>
		[DataMember]
		public string Name
		{
			get { return m_Name; }
			set
			{
				// The field is written before AddDiff runs, so AddDiff receives the new value; the
				// old value is not captured here.
				m_Name = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Name", "System.String", m_Name);
				}
			}
		}

		/// <summary>
		/// バーチャルサーバ名を示します。
		/// </summary>
		[DataMember]
		public string VirtualServerName
		{
			get { return m_VirtualServerName; }
			set
			{
				m_VirtualServerName = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("VirtualServerName", "System.String", m_VirtualServerName);
				}
			}
		}

		/// <summary>
		/// IPアドレスを示します。
		/// </summary>
		[DataMember]
		public IPAddress VirtualIpAddress
		{
			get { return m_VirtualIpAddress; }
			set
			{
				m_VirtualIpAddress = value;
				if (!IgnoreDiffFlag)
				{
					// A null address is accepted, stored and forwarded to AddDiff as is.
					AddDiff("VirtualIpAddress", "System.Net.IPAddress", m_VirtualIpAddress);
				}
			}
		}

		/// <summary>
		/// ポート番号を示します。
		/// </summary>
		[DataMember]
		public string VirtualPort
		{
			get { return m_VirtualPort; }
			set
			{
				m_VirtualPort = value;
				if (!IgnoreDiffFlag)
				{
					// The raw string goes to AddDiff, so "80" and " 80" are different recorded
					// values.
					AddDiff("VirtualPort", "System.String", m_VirtualPort);
				}
			}
		}

		/// <summary>
		/// 転送プロトコルを示します。
		/// </summary>
		[DataMember]
		public ProtocolType VirtualProtocol
		{
			get { return m_VirtualProtocol; }
			set
			{
				m_VirtualProtocol = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("VirtualProtocol", "ProtocolType", m_VirtualProtocol);
				}
			}
		}

		/// <summary>
		/// 負荷分散装置種別を示します。
		/// </summary>
		[DataMember]
		public LoadBalanceType LoadBalanceType
		{
			get { return m_LoadBalanceType; }
			set
			{
				m_LoadBalanceType = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("LoadBalanceType", "LoadBalanceType", m_LoadBalanceType);
				}
			}
		}

		/// <summary>
		/// セッション種別を示します。
		/// 1::新規セッション
		/// 2::既存セッション
		/// </summary>
		[DataMember]
		public SessionType SessionType
		{
			get { return m_SessionType; }
			set
			{
				m_SessionType = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("SessionType", "SessionType", m_SessionType);
				}
			}
		}

		/// <summary>
		/// クッキーキー名を示します。
		/// </summary>
		[DataMember]
		public string Cookie
		{
			get { return m_Cookie; }
			set
			{
				m_Cookie = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Cookie", "System.String", m_Cookie);
				}
			}
		}

		/// <summary>
		/// デフォルト実サーバポートを示します。
		/// </summary>
		[DataMember]
		public int DefaultRealServerPort
		{
			get { return m_DefaultRealServerPort; }
			set
			{
				m_DefaultRealServerPort = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("DefaultRealServerPort", "System.Int32", m_DefaultRealServerPort);
				}
			}
		}

		/// <summary>
		/// デフォルト実サーバ容量を示します。
		/// </summary>
		[DataMember]
		public int DefaultRealServerCapacity
		{
			get { return m_DefaultRealServerCapacity; }
			set
			{
				m_DefaultRealServerCapacity = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("DefaultRealServerCapacity", "System.Int32", m_DefaultRealServerCapacity);
				}
			}
		}

		/// <summary>
		/// セグメントを示します。
		/// </summary>
		[DataMember]
		public IPAddress Segment
		{
			get { return m_Segment; }
			set
			{
				m_Segment = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Segment", "System.Net.IPAddress", m_Segment);
				}
			}
		}

		/// <summary>
		/// ネットマスクを示します。
		/// </summary>
		[DataMember]
		public IPAddress NetMask
		{
			get { return m_NetMask; }
			set
			{
				m_NetMask = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("NetMask", "System.Net.IPAddress", m_NetMask);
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

		/// <summary>
		/// 稼動保護設定の有効化を示します。True：有効　False：無効
		/// </summary>
		[DataMember]
		public bool ProtectFlag
		{
			get { return m_ProtectFlag; }
			set
			{
				m_ProtectFlag = value;
				if (!IgnoreDiffFlag)
				{
					// No comparison with the current flag happens here, so setting the same value
					// again still reaches AddDiff.
					AddDiff("ProtectFlag", "System.Boolean", m_ProtectFlag);
				}
			}
		}

		/// <summary>
		/// 構築状態を示します。
		/// </summary>
		[DataMember]
		public ManagedStatus ManagedStatus
		{
			get { return m_ManagedStatus; }
			set
			{
				m_ManagedStatus = value;
				if (!IgnoreDiffFlag)
				{
					// ManagedStatus and ManagedSubStatus are set independently; changing one
					// leaves the other as it was.
					AddDiff("ManagedStatus", "ManagedStatus", m_ManagedStatus);
				}
			}
		}

		/// <summary>
		/// 構築状態のサブステータスを示します。
		/// </summary>
		[DataMember]
		public ManagedSubStatus ManagedSubStatus
		{
			get { return m_ManagedSubStatus; }
			set
			{
				m_ManagedSubStatus = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("ManagedSubStatus", "ManagedSubStatus", m_ManagedSubStatus);
				}
			}
		}

		/// <summary>
		/// 転送モードを示します。
		/// 1::直接
		/// 2::間接
		/// </summary>
		[DataMember]
		public ForwardType ForwardType
		{
			get { return m_ForwardType; }
			set
			{
				m_ForwardType = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("ForwardType", "ForwardType", m_ForwardType);
				}
			}
		}

		/// <summary>
		/// セッション持続時間を示します。
		/// </summary>
		[DataMember]
		public int PersistentTime
		{
			get { return m_PersistentTime; }
			set
			{
				m_PersistentTime = value;
				if (!IgnoreDiffFlag)
				{
					// A plain int with no unit conversion or bound; 0 is also the value before any
					// assignment.
					AddDiff("PersistentTime", "System.Int32", m_PersistentTime);
				}
			}
		}

		/// <summary>
		/// CPU負荷量加味の有効化を示します。True：有効　False：無効
		/// </summary>
		[DataMember]
		public bool CpuLoadCapacity
		{
			get { return m_CpuLoadCapacity; }
			set
			{
				m_CpuLoadCapacity = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("CpuLoadCapacity", "System.Boolean", m_CpuLoadCapacity);
				}
			}
		}

		/// <summary>
		/// 範囲ネットマスクを示します。
		/// </summary>
		[DataMember]
		public IPAddress RangeNetMask
		{
			get { return m_RangeNetMask; }
			set
			{
				m_RangeNetMask = value;
				if (!IgnoreDiffFlag)
				{
					// Stored separately from NetMask, and neither setter reads the other.
					AddDiff("RangeNetMask", "System.Net.IPAddress", m_RangeNetMask);
				}
			}
		}

		/// <summary>
		/// クッキー持続時間を示します。
		/// </summary>
		[DataMember]
		public int CookiePersistentTime
		{
			get { return m_CookiePersistentTime; }
			set
			{
				m_CookiePersistentTime = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("CookiePersistentTime", "System.Int32", m_CookiePersistentTime);
				}
			}
		}

		/// <summary>
		/// クライアントIPアドレス開始アドレスを示します。
		/// </summary>
		[DataMember]
		public IPAddress ClientIpAddressFrom
		{
			get { return m_ClientIpAddressFrom; }
			set
			{
				m_ClientIpAddressFrom = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("ClientIpAddressFrom", "System.Net.IPAddress", m_ClientIpAddressFrom);
				}
			}
		}

		/// <summary>
		/// クライアントIPアドレス終了アドレスを示します。
		/// </summary>
		[DataMember]
		public IPAddress ClientIpAddressTo
		{
			get { return m_ClientIpAddressTo; }
			set
			{
				m_ClientIpAddressTo = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("ClientIpAddressTo", "System.Net.IPAddress", m_ClientIpAddressTo);
				}
			}
		}

		/// <summary>
		/// クライアントURLを示します。
		/// </summary>
		[DataMember]
		public Uri ClientUrl
		{
			get { return m_ClientUrl; }
			set
			{
				m_ClientUrl = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("ClientUrl", "System.Uri", m_ClientUrl);
				}
			}
		}

		/// <summary>
		/// クライアントコンテンツ種別を示します。
		/// </summary>
		[DataMember]
		public ClientContentType ClientContentType
		{
			get { return m_ClientContentType; }
			set
			{
				m_ClientContentType = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("ClientContentType", "ClientContentType", m_ClientContentType);
				}
			}
		}

		/// <summary>
		/// 最大同時接続数を示します。
		/// </summary>
		[DataMember]
		public int MaxConnectionCount
		{
			get { return m_MaxConnectionCount; }
			set
			{
				m_MaxConnectionCount = value;
				if (!IgnoreDiffFlag)
				{
					// Like every diff-recording setter here, this records whatever int it gets,
					// with no lower or upper bound.
					AddDiff("MaxConnectionCount", "System.Int32", m_MaxConnectionCount);
				}
			}
		}
	}
}
