using System;
using System.Runtime.Serialization;

using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
	/// <summary>
	/// ソフトウェアの詳細情報を表現するクラスです。
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.DataAccess", Name = "SoftwareDetail")]
	public class SoftwareDetail : Model.Scenario
	{
		public SoftwareDetail()
		{
		}

		/// <summary>
		/// シナリオの値を写したソフトウェアの詳細情報を作成します。
		/// </summary>
		public SoftwareDetail(Model.Scenario scenario)
		{
			this.Copy<Model.Scenario>(scenario);
		}

		/// <summary>
		/// 配布の種別です（サーバ側の処理でのみ使用します）。
		/// </summary>
		public AS_DEPLOY_KIND DeployKind { get; set; }

		/// <summary>
		/// カスタムプロファイルのオブジェクトです。
		/// </summary>
		private CustomProfile CustomProfileField;

		/// <summary>
		/// 配布ファイルの権限メタを保持するオブジェクトです。
		/// </summary>
		private DeployFilePermission DeployFilePermissionField;

		/// <summary>
		/// ソフトウェアインストール対象機器にデフォルトイメージが適用されているかどうかを示すプロパティです。
		/// </summary>
		private bool IsUseDefaultImageField;

		/// <summary>
		/// ソフトウェアインストール対象機器名です。
		/// </summary>
		private string MachineNameField;

		/// <summary>
		/// 機器プロファイルのオブジェクトです。
		/// </summary>
		private MachineProfile MachineProfileField;

		/// <summary>
		/// 管理サイトを一意に表す識別子です。
		/// </summary>
		private System.Guid ManagerIdentifierField;

		/// <summary>
		/// 管理サイト名です。
		/// </summary>
		private string ManagerNameField;

		/// <summary>
		/// 優先度です。
		/// </summary>
		private int PriorityField;

		/// <summary>
		/// ソフトウェアに関連付いているソフトウェアプロファイルとカスタムプロファイルのインスタンスの関連タイプを取得します。
		/// </summary>
		private ScenarioRelationType RelationTypeField;

		/// <summary>
		/// ソフトウェアの配置先を示す値です。
		/// </summary>
		private Model.ScenarioImage ScenarioImageField;

		/// <summary>
		/// ソフトウェアポイントです。
		/// </summary>
		private ScenarioPoint ScenarioPointField;

		/// <summary>
		/// カスタムプロファイルのオブジェクトです。
		/// </summary>
		[DataMember]
		public CustomProfile CustomProfile
		{
			get
			{
				return this.CustomProfileField;
			}
			set
			{
				this.CustomProfileField = value;
			}
		}

		/// <summary>
		/// 配布ファイルの権限メタを保持するオブジェクトです。
		/// </summary>
		[DataMember]
		public DeployFilePermission DeployFilePermission
		{
			get
			{
				return this.DeployFilePermissionField;
			}
			set
			{
				this.DeployFilePermissionField = value;
			}
		}

		/// <summary>
		/// ソフトウェアインストール対象機器にデフォルトイメージが適用されているかどうかを示すプロパティです。
		/// </summary>
		[DataMember]
		public bool IsUseDefaultImage
		{
			get
			{
				return this.IsUseDefaultImageField;
			}
			set
			{
				this.IsUseDefaultImageField = value;
			}
		}

		/// <summary>
		/// ソフトウェアインストール対象機器名です。
		/// </summary>
		[DataMember]
		public string MachineName
		{
			get
			{
				return this.MachineNameField;
			}
			set
			{
				this.MachineNameField = value;
			}
		}

		/// <summary>
		/// 機器プロファイルのオブジェクトです。
		/// </summary>
		[DataMember]
		public MachineProfile MachineProfile
		{
			get
			{
				return this.MachineProfileField;
			}
			set
			{
				this.MachineProfileField = value;
			}
		}

		/// <summary>
		/// 管理サイトを一意に表す識別子です。
		/// </summary>
		[DataMember]
		public System.Guid ManagerIdentifier
		{
			get
			{
				return this.ManagerIdentifierField;
			}
			set
			{
				this.ManagerIdentifierField = value;
			}
		}

		/// <summary>
		/// 管理サイト名です。
		/// </summary>
		[DataMember]
		public string ManagerName
		{
			get
			{
				return this.ManagerNameField;
			}
			set
			{
				this.ManagerNameField = value;
			}
		}

		/// <summary>
		/// 優先度です。
		/// </summary>
		[DataMember]
		public int Priority
		{
			get
			{
				return this.PriorityField;
			}
			set
			{
				this.PriorityField = value;
			}
		}

		/// <summary>
		/// ソフトウェアに関連付いているソフトウェアプロファイルとカスタムプロファイルのインスタンスの関連タイプを取得します。
		/// </summary>
		[DataMember]
		public ScenarioRelationType RelationType
		{
			get
			{
				return this.RelationTypeField;
			}
			set
			{
				this.RelationTypeField = value;
			}
		}

		/// <summary>
		/// ソフトウェアの配置先を示す値です。
		/// </summary>
		[DataMember]
		public Model.ScenarioImage ScenarioImage
		{
			get
			{
				return this.ScenarioImageField;
			}
			set
			{
				this.ScenarioImageField = value;
			}
		}

		/// <summary>
		/// ソフトウェアポイントです。
		/// </summary>
		[DataMember]
		public ScenarioPoint ScenarioPoint
		{
			get
			{
				return this.ScenarioPointField;
			}
			set
			{
				this.ScenarioPointField = value;
			}
		}
	}

	/// <summary>
	/// ポリシーの実行順序を表すデータ契約です。
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.DataAccess", Name = "PolicyActionOrder")]
	public class PolicyActionOrder : IExtensibleDataObject
	{
		/// <summary>
		/// ExtensionDataObjectは、シリアライズの処理でNamespace完全下位呼称が変わった場合に対応するためのメンバです。
		/// </summary>
		private ExtensionDataObject extensionDataField;

		/// <summary>
		/// ポリシーパラメタコレクションです。
		/// </summary>
		private ZenvoNor.Model.PolicyParametersCollection parametersField = new ZenvoNor.Model.PolicyParametersCollection();

		/// <summary>
		/// ポリシーエンティティです。
		/// </summary>
		private ZenvoNor.Model.PolicyAction policyActionField;

		/// <summary>
		/// ExtensionDataObject は、シリアル化の処理中に Namespace URI が変更された場合に IExtensibleDataObject をサポートします。
		/// </summary>
		/// <value>ExtensionDataObjectプロパティ</value>
		/// <returns>ExtensionDataObject型</returns>
		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		/// <summary>
		/// ポリシーパラメタコレクションです。
		/// </summary>
		/// <value>Parametersプロパティ</value>
		/// <returns>ZenvoNor.Model.PolicyParametersCollection型</returns>
		[DataMember()]
		public ZenvoNor.Model.PolicyParametersCollection Parameters
		{
			get
			{
				return this.parametersField;
			}
			set
			{
				this.parametersField = value;
			}
		}

		/// <summary>
		/// ポリシーエンティティです。
		/// </summary>
		/// <value>PolicyActionプロパティ</value>
		/// <returns>ZenvoNor.Model.PolicyAction型</returns>
		[DataMember()]
		public ZenvoNor.Model.PolicyAction PolicyAction
		{
			get
			{
				return this.policyActionField;
			}
			set
			{
				this.policyActionField = value;
			}
		}
	}

	/// <summary>
	/// ツリー表示上で、１つのノードに関する情報を保持するデータ契約です。
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.DataAccess", Name = "TreeNodeItem")]
	public class TreeNodeItem : IExtensibleDataObject
	{
		public TreeNodeItem()
		{
		}

		private TreeNodeItem(System.Guid parentId, string name, System.Guid guid, string description)
		{
			this.parentIdField = parentId;
			this.NameField = name;
			this.GuidField = guid;
			this.DescriptionField = description;
		}

		/// <summary>
		/// 物理グループのノードを作成します。
		/// </summary>
		public TreeNodeItem(System.Guid parentId, string name, System.Guid guid, string description, PhysicalGroupType type, ZenvoNor.Model.GroupMachineSummary summary)
			: this(parentId, name, guid, description)
		{
			this.PhysicalGroupTypeField = type;
			this.GroupMachineSummaryField = summary;
		}

		/// <summary>
		/// サーバグループのノードを作成します。
		/// </summary>
		public TreeNodeItem(System.Guid parentId, string name, System.Guid guid, string description, ServerGroupType type, ServerGroupSubType subType, ZenvoNor.Model.GroupMachineSummary summary)
			: this(parentId, name, guid, description)
		{
			this.groupTypeField = type;
			this.ServerGroupSubTypeField = subType;
			this.GroupMachineSummaryField = summary;
		}

		/// <summary>
		/// マネージャのノードを作成します。
		/// </summary>
		public TreeNodeItem(System.Guid parentId, string name, System.Guid guid, string description, ManagerType type, ZenvoNor.Model.GroupMachineSummary summary)
			: this(parentId, name, guid, description)
		{
			this.managerTypeField = type;
			this.GroupMachineSummaryField = summary;
		}

		/// <summary>
		/// 機器のノードを作成します。
		/// </summary>
		public TreeNodeItem(System.Guid parentId, string name, System.Guid guid, string description, MachineType type, MachineSubType subType, SummaryStatus status)
			: this(parentId, name, guid, description)
		{
			this.machineTypeField = type;
			this.machineSubTypeField = subType;
			this.machineStatusField = status;
		}

		/// <summary>
		/// ExtensionDataObjectは、シリアライズの処理でNamespace完全下位呼称が変わった場合に対応するためのメンバです。
		/// </summary>
		private ExtensionDataObject extensionDataField;

		/// <summary>
		/// 説明です。
		/// </summary>
		private string DescriptionField;

		/// <summary>
		/// グループにセットされている機器サマリ数情報です。
		/// </summary>
		private ZenvoNor.Model.GroupMachineSummary GroupMachineSummaryField;

		/// <summary>
		/// サーバグループ種別です。
		/// </summary>
		private ServerGroupType groupTypeField;

		/// <summary>
		/// グローバル識別子です。
		/// </summary>
		private System.Guid GuidField;

		/// <summary>
		/// 機器の状態です。
		/// </summary>
		private SummaryStatus machineStatusField;

		/// <summary>
		/// 機器種別です。
		/// </summary>
		private MachineSubType machineSubTypeField;

		/// <summary>
		/// 機器種別です。
		/// </summary>
		private MachineType machineTypeField;

		/// <summary>
		/// 管理対象サイトの種別です。
		/// </summary>
		private ManagerType managerTypeField;

		/// <summary>
		/// 名前です。
		/// </summary>
		private string NameField;

		/// <summary>
		/// 親ノードのグローバル識別子です。
		/// </summary>
		private System.Guid parentIdField;

		//物理的なグループタイプです。
		private PhysicalGroupType PhysicalGroupTypeField;

		/// <summary>
		/// サーバグループの詳細種別です。
		/// </summary>
		private ServerGroupSubType ServerGroupSubTypeField;

		/// <summary>
		/// ExtensionDataObject は、シリアル化の処理中に Namespace URI が変更された場合に IExtensibleDataObject をサポートします。
		/// </summary>
		/// <value>ExtensionDataObjectプロパティ</value>
		/// <returns>ExtensionDataObject型</returns>
		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		/// <summary>
		/// 説明です。
		/// </summary>
		/// <value>Descriptionプロパティ</value>
		/// <returns>String型</returns>
		[DataMember()]
		public string Description
		{
			get
			{
				return this.DescriptionField;
			}
			set
			{
				this.DescriptionField = value;
			}
		}

		/// <summary>
		/// グループにセットされている機器サマリ数情報です。
		/// </summary>
		/// <value>GroupMachineSummaryプロパティ</value>
		/// <returns>ZenvoNor.Model.GroupMachineSummary型</returns>
		[DataMember()]
		public ZenvoNor.Model.GroupMachineSummary GroupMachineSummary
		{
			get
			{
				return this.GroupMachineSummaryField;
			}
			set
			{
				this.GroupMachineSummaryField = value;
			}
		}

		/// <summary>
		/// サーバグループ種別です。
		/// </summary>
		/// <value>GroupTypeプロパティ</value>
		/// <returns>ServerGroupType型</returns>
		[DataMember()]
		public ServerGroupType GroupType
		{
			get
			{
				return this.groupTypeField;
			}
			set
			{
				this.groupTypeField = value;
			}
		}

		/// <summary>
		/// グローバル識別子です。
		/// </summary>
		/// <value>Guidプロパティ</value>
		/// <returns>Guid型</returns>
		[DataMember()]
		public System.Guid Guid
		{
			get
			{
				return this.GuidField;
			}
			set
			{
				this.GuidField = value;
			}
		}

		/// <summary>
		/// 機器の状態です。
		/// </summary>
		/// <value>MachineStatusプロパティ</value>
		/// <returns>SummaryStatus型</returns>
		[DataMember()]
		public SummaryStatus MachineStatus
		{
			get
			{
				return this.machineStatusField;
			}
			set
			{
				this.machineStatusField = value;
			}
		}

		/// <summary>
		/// 機器種別です。
		/// </summary>
		/// <value>MachineSubTypeプロパティ</value>
		/// <returns>MachineSubType型</returns>
		[DataMember()]
		public MachineSubType MachineSubType
		{
			get
			{
				return this.machineSubTypeField;
			}
			set
			{
				this.machineSubTypeField = value;
			}
		}

		/// <summary>
		/// 機器種別です。
		/// </summary>
		/// <value>MachineTypeプロパティ</value>
		/// <returns>MachineType型</returns>
		[DataMember()]
		public MachineType MachineType
		{
			get
			{
				return this.machineTypeField;
			}
			set
			{
				this.machineTypeField = value;
			}
		}

		/// <summary>
		/// 管理対象サイトの種別です。
		/// </summary>
		/// <value>ManagerTypeプロパティ</value>
		/// <returns>ManagerType型</returns>
		[DataMember()]
		public ManagerType ManagerType
		{
			get
			{
				return this.managerTypeField;
			}
			set
			{
				this.managerTypeField = value;
			}
		}

		/// <summary>
		/// 名前です。
		/// </summary>
		/// <value>Nameプロパティ</value>
		/// <returns>String型</returns>
		[DataMember()]
		public string Name
		{
			get
			{
				return this.NameField;
			}
			set
			{
				this.NameField = value;
			}
		}

		/// <summary>
		/// 親ノードのグローバル識別子です。
		/// </summary>
		/// <value>ParentIdプロパティ</value>
		/// <returns>Guid型</returns>
		[DataMember()]
		public System.Guid ParentId
		{
			get
			{
				return this.parentIdField;
			}
			set
			{
				this.parentIdField = value;
			}
		}

		/// <summary>
		/// 物理グループのタイプです。
		/// </summary>
		[DataMember()]
		public PhysicalGroupType PhysicalGroupType
		{
			get
			{
				return this.PhysicalGroupTypeField;
			}
			set
			{
				this.PhysicalGroupTypeField = value;
			}
		}

		/// <summary>
		/// サーバグループの詳細種別です。
		/// </summary>
		/// <value>ServerGroupSubTypeプロパティ</value>
		/// <returns>ServerGroupSubType型</returns>
		[DataMember()]
		public ServerGroupSubType ServerGroupSubType
		{
			get
			{
				return this.ServerGroupSubTypeField;
			}
			set
			{
				this.ServerGroupSubTypeField = value;
			}
		}
	}

#if DUPLICATE_HardwarePartsStatus // duplicate of 008_ZenvoNorDataAccess/src/HardwarePartsStatus.cs
	/// <summary>
	/// ハードウェア部品の詳細の状態を表すデータ契約です。
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.DataAccess", Name = "HardwarePartsStatus")]
	public class HardwarePartsStatus : IExtensibleDataObject
	{
		/// <summary>
		/// ExtensionDataObjectは、シリアライズの処理でNamespace完全下位呼称が変わった場合に対応するためのメンバです。
		/// </summary>
		private ExtensionDataObject extensionDataField;

		/// <summary>
		/// ハードウェア部品の表示名です。
		/// </summary>
		private string HardwarePartsDisplayNameField;

		/// <summary>
		/// ハードウェア部品の名称です。
		/// </summary>
		private HardwarePartsStatusName HardwarePartsNameField;

		/// <summary>
		/// ハードウェア部品の物理的な名称です。
		/// </summary>
		private string NameField;

		/// <summary>
		/// ハードウェア部品の状態です。
		/// </summary>
		private HardwarePartsState PartsStateField;

		/// <summary>
		/// ハードウェア部品の状態表示名です。
		/// </summary>
		private string PartsStateDisplayNameField;

		/// <summary>
		/// 状態を示す文字列です。
		/// </summary>
		private string StatusField;

		/// <summary>
		/// ターゲットの機器IDです。（VMの場合は物理的に割当ているサーバのID、VM以外はターゲットの機器ID）
		/// </summary>
		private System.Guid TargetIdField;

		/// <summary>
		/// 装置動作時間です。
		/// </summary>
		private Nullable<DateTime> UpTimeField;

		/// <summary>
		/// ExtensionDataObject は、シリアル化の処理中に Namespace URI が変更された場合に IExtensibleDataObject をサポートします。
		/// </summary>
		/// <value>ExtensionDataObjectプロパティ</value>
		/// <returns>ExtensionDataObject型</returns>
		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		/// <summary>
		/// ハードウェア部品の表示名です。
		/// </summary>
		/// <value>HardwarePartsDisplayNameプロパティ</value>
		/// <returns>String型</returns>
		[DataMember()]
		public string HardwarePartsDisplayName
		{
			get
			{
				return this.HardwarePartsDisplayNameField;
			}
			set
			{
				this.HardwarePartsDisplayNameField = value;
			}
		}

		/// <summary>
		/// ハードウェア部品の名称です。
		/// </summary>
		/// <value>HardwarePartsNameプロパティ</value>
		/// <returns>HardwarePartsStatusName型</returns>
		[DataMember()]
		public HardwarePartsStatusName HardwarePartsName
		{
			get
			{
				return this.HardwarePartsNameField;
			}
			set
			{
				this.HardwarePartsNameField = value;
			}
		}

		/// <summary>
		/// ハードウェア部品の物理的な名称です。
		/// </summary>
		/// <value>Nameプロパティ</value>
		/// <returns>String型</returns>
		[DataMember()]
		public string Name
		{
			get
			{
				return this.NameField;
			}
			set
			{
				this.NameField = value;
			}
		}

		/// <summary>
		/// ハードウェア部品の状態です。
		/// </summary>
		/// <value>PartsStateプロパティ</value>
		/// <returns>HardwarePartsState型</returns>
		[DataMember()]
		public HardwarePartsState PartsState
		{
			get
			{
				return this.PartsStateField;
			}
			set
			{
				this.PartsStateField = value;
			}
		}

		/// <summary>
		/// ハードウェア部品の状態表示名です。
		/// </summary>
		/// <value>PartsStateDisplayNameプロパティ</value>
		/// <returns>String型</returns>
		[DataMember()]
		public string PartsStateDisplayName
		{
			get
			{
				return this.PartsStateDisplayNameField;
			}
			set
			{
				this.PartsStateDisplayNameField = value;
			}
		}

		/// <summary>
		/// 状態を示す文字列です。
		/// </summary>
		/// <value>Statusプロパティ</value>
		/// <returns>String型</returns>
		[DataMember()]
		public string Status
		{
			get
			{
				return this.StatusField;
			}
			set
			{
				this.StatusField = value;
			}
		}

		/// <summary>
		/// ターゲットの機器IDです。（VMの場合は物理的に割当ているサーバのID、VM以外はターゲットの機器ID）
		/// </summary>
		/// <value>TargetIdプロパティ</value>
		/// <returns>Guid型</returns>
		[DataMember()]
		public System.Guid TargetId
		{
			get
			{
				return this.TargetIdField;
			}
			set
			{
				this.TargetIdField = value;
			}
		}

		/// <summary>
		/// 装置動作時間です。
		/// </summary>
		/// <value>UpTimeプロパティ</value>
		/// <returns>Nullable&lt;DateTime&gt;型</returns>
		[DataMember()]
		public Nullable<DateTime> UpTime
		{
			get
			{
				return this.UpTimeField;
			}
			set
			{
				this.UpTimeField = value;
			}
		}
	}
#endif
}
