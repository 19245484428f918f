/*
 * Holds serializable server data in two shapes. ServerDefinition extends ModelBase: its
 * constructor assigns a default priority and then calls ResetDiff. After that, every setter except
 * Identifier's stores the value and, unless IgnoreDiffFlag is set, passes the property name, a
 * type-name string and the new value to AddDiff. ServerDependencyInfo is a plain set of
 * auto-properties describing a source and a destination definition, their machines and the
 * direction between them, with no diff reporting.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	#region ServerDefinition
	/// <summary>
	/// Every setter shown passes its own property name as the first AddDiff argument; keep that
	/// pairing when adding members so each report can be matched to its property.
	/// </summary>
	[DataContract]
	public class ServerDefinition : ModelBase
	{
		#region Field

		private Guid m_Identifier;
		private Guid m_OwnerGroupId;
		private Guid m_RunningGroupId;
		private Guid m_DedicatedGroupId;
		private Guid m_MachineId;
		private string m_HostName;
		private OperatingSystemType m_OperatingSystem;
		private string m_ProductKey;
		private bool m_UsedFlag;
		private string m_Account;
		private string m_Password;
		private int m_Priority;
		private string m_TimezoneCustomCode;
		private string m_Description;
		private RequestType m_RequestType;
		private RequestType m_PendingRequestType;
		private RequestStatus m_RequestStatus;
		private RequestStatus m_PendingRequestStatus;
		private bool m_AutoAssignFlag;
		private OptimizedPlacementFlag m_OptimizedPlacementFlag;

		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ServerDefinition()
		{
			// Assigned through the property, not the field, so the setter runs and calls AddDiff
			// with 3 unless IgnoreDiffFlag is already set; a new definition therefore starts with
			// priority 3 rather than 0.
			this.Priority = 3;
			// Comes after the default is assigned; swapping the two lines would leave the Priority
			// setter's AddDiff call, instead of ResetDiff, as the last diff step of construction.
			ResetDiff();
		}

		#region Property

		/// <summary>
		/// Element id is copy "Identifier" property.
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			// Forwards to Identifier, so both names share one field and neither reports through
			// AddDiff.
			get
			{
				return Identifier;
			}
			set
			{
				Identifier = value;
			}
		}
		/// <summary>
		/// 仮想サーバー識別子(ID_SERVER)
		/// </summary>
		[DataMember]
		public Guid Identifier
		{
			get
			{
				return m_Identifier;
			}
			set
			{
				// The only stored field set without an AddDiff call, so changing the identifier is
				// not reported.
				m_Identifier = value;
			}
		}
		/// <summary>
		/// 所有グループ識別子(ID_GROUP_OWNER)
		/// </summary>
		[DataMember]
		public Guid OwnerGroupId
		{
			get
			{
				return m_OwnerGroupId;
			}
			set
			{
				m_OwnerGroupId = value;
				// The same pattern holds for each group id below: the stored field, now holding
				// the new value, is what gets reported, and Guid.Empty is stored and reported like
				// any other value.
				if (!IgnoreDiffFlag) { AddDiff("OwnerGroupId", "System.Guid", m_OwnerGroupId); }
			}
		}
		/// <summary>
		/// 稼動中領域グループ識別子(ID_GROUP_DEPLOY)
		/// </summary>
		[DataMember]
		public Guid RunningGroupId
		{
			get
			{
				return m_RunningGroupId;
			}
			set
			{
				m_RunningGroupId = value;
				if (!IgnoreDiffFlag) { AddDiff("RunningGroupId", "System.Guid", m_RunningGroupId); }
			}
		}
		/// <summary>
		/// 専有グループ識別子(ID_GROUP_EXCLUSIVE)
		/// </summary>
		[DataMember]
		public Guid DedicatedGroupId
		{
			get
			{
				return m_DedicatedGroupId;
			}
			set
			{
				m_DedicatedGroupId = value;
				if (!IgnoreDiffFlag) { AddDiff("DedicatedGroupId", "System.Guid", m_DedicatedGroupId); }
			}
		}
		/// <summary>
		/// 物理サーバー識別子(ID_MACHINE_VIRTUAL)
		/// </summary>
		[DataMember]
		public Guid MachineId
		{
			get
			{
				return m_MachineId;
			}
			set
			{
				m_MachineId = value;
				if (!IgnoreDiffFlag) { AddDiff("MachineId", "System.Guid", m_MachineId); }
			}
		}
		/// <summary>
		/// ホスト名(NM_HOST)
		/// </summary>
		[DataMember]
		public string HostName
		{
			get
			{
				return m_HostName;
			}
			set
			{
				m_HostName = value;
				if (!IgnoreDiffFlag) { AddDiff("HostName", "System.String", m_HostName); }
			}
		}
		/// <summary>
		/// 対象OS種別(ID_OS)
		/// </summary>
		[DataMember]
		public OperatingSystemType OperatingSystem
		{
			get
			{
				return m_OperatingSystem;
			}
			set
			{
				m_OperatingSystem = value;
				if (!IgnoreDiffFlag) { AddDiff("OperatingSystem", "OperatingSystemType", m_OperatingSystem); }
			}
		}
		/// <summary>
		/// ライセンスキー(NO_LICENSE)
		/// </summary>
		[DataMember]
		public string ProductKey
		{
			get
			{
				return m_ProductKey;
			}
			set
			{
				m_ProductKey = value;
				if (!IgnoreDiffFlag) { AddDiff("ProductKey", "System.String", m_ProductKey); }
			}
		}
		/// <summary>
		/// HwProf使用フラグ(FL_USED_HWPROF)
		/// </summary>
		[DataMember]
		public bool UsedFlag
		{
			get
			{
				return m_UsedFlag;
			}
			set
			{
				m_UsedFlag = value;
				// Booleans are reported with the 'System.Boolean' type string, as AutoAssignFlag
				// is below.
				if (!IgnoreDiffFlag) { AddDiff("UsedFlag", "System.Boolean", m_UsedFlag); }
			}
		}
		/// <summary>
		/// 管理者ID(ID_OWNER)
		/// </summary>
		[DataMember]
		public string Account
		{
			get
			{
				return m_Account;
			}
			set
			{
				m_Account = value;
				if (!IgnoreDiffFlag) { AddDiff("Account", "System.String", m_Account); }
			}
		}
		/// <summary>
		/// 管理者パスワード(PWD_OWNER)
		/// </summary>
		[DataMember]
		public string Password
		{
			get
			{
				return m_Password;
			}
			set
			{
				m_Password = value;
				if (!IgnoreDiffFlag) { AddDiff("Password", "System.String", m_Password); }
			}
		}
		/// <summary>
		/// サーバー定義の優先度(CD_PRIORITY)
		/// </summary>
		[DataMember]
		public int Priority
		{
			get
			{
				return m_Priority;
			}
			set
			{
				m_Priority = value;
				// No range check: any int, including values other than the constructor's default
				// of 3, is stored and reported.
				if (!IgnoreDiffFlag) { AddDiff("Priority", "System.Int32", m_Priority); }
			}
		}
		/// <summary>
		/// 独自名称(NM_CUSTOM)
		/// </summary>
		[DataMember]
		public string TimezoneCustomCode
		{
			get
			{
				return m_TimezoneCustomCode;
			}
			set
			{
				m_TimezoneCustomCode = value;
				if (!IgnoreDiffFlag) { AddDiff("TimezoneCustomCode", "System.String", m_TimezoneCustomCode); }
			}
		}
		/// <summary>
		/// 説明(DC_SERVER_DEFINITION)
		/// </summary>
		[DataMember]
		public string Description
		{
			get
			{
				return m_Description;
			}
			set
			{
				m_Description = value;
				if (!IgnoreDiffFlag) { AddDiff("Description", "System.String", m_Description); }
			}
		}
		/// <summary>
		/// 要求種別(ID_REQU_TYPE)
		/// </summary>
		[DataMember]
		public RequestType RequestType
		{
			get
			{
				return m_RequestType;
			}
			set
			{
				m_RequestType = value;
				// RequestType and PendingRequestType share one enum and type string, so only the
				// first AddDiff argument tells their reports apart; the same holds for
				// RequestStatus and PendingRequestStatus.
				if (!IgnoreDiffFlag) { AddDiff("RequestType", "RequestType", m_RequestType); }
			}
		}
		/// <summary>
		/// 検索可能状態の要求種別
		/// </summary>
		[DataMember]
		public RequestType PendingRequestType
		{
			get { return m_PendingRequestType; }
			set
			{
				m_PendingRequestType = value;
				if (!IgnoreDiffFlag) { AddDiff("PendingRequestType", "RequestType", m_PendingRequestType); }
			}
		}
		/// <summary>
		/// 進捗状態(FL_PROGRESS1)
		/// </summary>
		[DataMember]
		public RequestStatus RequestStatus
		{
			get
			{
				return m_RequestStatus;
			}
			set
			{
				m_RequestStatus = value;
				if (!IgnoreDiffFlag) { AddDiff("RequestStatus", "RequestStatus", m_RequestStatus); }
			}
		}
		/// <summary>
		/// 検索可能状態のステータス
		/// </summary>
		[DataMember]
		public RequestStatus PendingRequestStatus
		{
			get { return m_PendingRequestStatus; }
			set
			{
				m_PendingRequestStatus = value;
				if (!IgnoreDiffFlag) { AddDiff("PendingRequestStatus", "RequestStatus", m_PendingRequestStatus); }
			}
		}
		/// <summary>
		/// 自動割り当てフラグ
		/// </summary>
		[DataMember]
		public bool AutoAssignFlag
		{
			get { return m_AutoAssignFlag; }
			set
			{
				m_AutoAssignFlag = value;
				if (!IgnoreDiffFlag) { AddDiff("AutoAssignFlag", "System.Boolean", m_AutoAssignFlag); }
			}
		}
		/// <summary>
		/// ＰＳＬＡＮフラグ
		/// </summary>
		[DataMember]
		public OptimizedPlacementFlag OptimizedPlacementFlag
		{
			get { return m_OptimizedPlacementFlag; }
			set
			{
				m_OptimizedPlacementFlag = value;
				// Here the enum type and the property share a name, so both strings read
				// 'OptimizedPlacementFlag'.
				if (!IgnoreDiffFlag) { AddDiff("OptimizedPlacementFlag", "OptimizedPlacementFlag", m_OptimizedPlacementFlag); }
			}
		}

		#endregion
	}

	#endregion

	#region ServerDependencyInfo
	/// <summary>
	/// サーバ依存関係Model
	/// </summary>
	public class ServerDependencyInfo
	{
		#region Property

		/// <summary>
		/// 送信元のサーバ定義ID
		/// </summary>
		[DataMember]
		public Guid SourceId
		{
			// Not derived from ModelBase and without diff calls, so every property here is a plain
			// stored value; each source and destination id below pairs with a machine id, name and
			// type.
			get;
			set;
		}

		/// <summary>
		/// 送り先のサーバ定義ID
		/// </summary>
		[DataMember]
		public Guid DestinationId
		{
			get;
			set;
		}
		/// <summary>
		/// 送信元の物理サーバのID
		/// </summary>
		[DataMember]
		public Guid SourceMachineId
		{
			get;
			set;
		}
		/// <summary>
		/// 送信元の物理サーバの名前
		/// </summary>
		[DataMember]
		public string SourceMachineName
		{
			// Names are stored as given alongside the ids; nothing here ties a name to its machine
			// id.
			get;
			set;
		}
		/// <summary>
		/// 送信元の物理サーバの種別
		/// </summary>
		[DataMember]
		public MachineType SourceMachineType
		{
			get;
			set;
		}
		/// <summary>
		/// 送り先の物理サーバのID
		/// </summary>
		[DataMember]
		public Guid DestinationMachineId
		{
			get;
			set;
		}
		/// <summary>
		/// 送り先の物理サーバの名前
		/// </summary>
		[DataMember]
		public string DestinationMachineName
		{
			get;
			set;
		}

		/// <summary>
		/// 送り先の物理サーバの種別
		/// </summary>
		[DataMember]
		public MachineType DestinationMachineType
		{
			get;
			set;
		}

		/// <summary>
		/// 送受信の向き
		/// </summary>
		[DataMember]
		public ObjectDirection Direction
		{
			// Direction is stored on its own; nothing here checks it against which ids are filled
			// in as source and destination.
			get;
			set;
		}

		#endregion
	}
	#endregion
}
