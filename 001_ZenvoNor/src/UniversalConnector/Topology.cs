using System;

using System.Xml.Serialization;
using System.Runtime.Serialization;


namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// 最新動作情報です。
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "LatestJobInformation")]
	public class LatestJobInformation : IExtensibleDataObject
	{
		/// <summary>
		/// ExtensionDataObjectは、シリアライズの処理でNamespace完全下位呼称が変わった場合に対応するためのメンバです。
		/// </summary>
		private ExtensionDataObject extensionDataField;

		/// <summary>
		/// アクション情報の更新日時です。
		/// </summary>
		private Nullable<DateTime> actionUpdateDateField;

		/// <summary>
		/// 失敗件数です。
		/// </summary>
		private int failedJobCountField;

		/// <summary>
		/// 実行中件数です。
		/// </summary>
		private int inProcessJobCountField;

		/// <summary>
		/// 動作一覧です。
		/// </summary>
		private JobDetail[] jobListField;

		/// <summary>
		/// 動作情報の更新日時です。
		/// </summary>
		private Nullable<DateTime> jobUpdateDateField;

		/// <summary>
		/// ログ履歴です。
		/// </summary>
		private ZenvoNor.Model.ManagementLogHistory[] logListField;

		/// <summary>
		/// ログ履歴の更新日時です。
		/// </summary>
		private Nullable<DateTime> logUpdateDateField;

		/// <summary>
		/// 警告数です。
		/// </summary>
		private int warningJobCountField;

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
		/// アクション情報の更新日時です。
		/// </summary>
		/// <value>ActionUpdateDateプロパティ</value>
		/// <returns>Nullable&lt;DateTime&gt;型</returns>
		[DataMember]
		public Nullable<DateTime> ActionUpdateDate
		{
			get
			{
				return this.actionUpdateDateField;
			}
			set
			{
				this.actionUpdateDateField = value;
			}
		}

		/// <summary>
		/// 失敗件数です。
		/// </summary>
		/// <value>FailedJobCountプロパティ</value>
		/// <returns>Int32型</returns>
		[DataMember]
		public int FailedJobCount
		{
			get
			{
				return this.failedJobCountField;
			}
			set
			{
				this.failedJobCountField = value;
			}
		}

		/// <summary>
		/// 実行中件数です。
		/// </summary>
		/// <value>InProcessJobCountプロパティ</value>
		/// <returns>Int32型</returns>
		[DataMember]
		public int InProcessJobCount
		{
			get
			{
				return this.inProcessJobCountField;
			}
			set
			{
				this.inProcessJobCountField = value;
			}
		}

		/// <summary>
		/// 動作一覧です。
		/// </summary>
		/// <value>JobListプロパティ</value>
		/// <returns>JobDetail[]型</returns>
		[DataMember]
		public JobDetail[] JobList
		{
			get
			{
				return this.jobListField;
			}
			set
			{
				this.jobListField = value;
			}
		}

		/// <summary>
		/// 動作情報の更新日時です。
		/// </summary>
		/// <value>JobUpdateDateプロパティ</value>
		/// <returns>Nullable&lt;DateTime&gt;型</returns>
		[DataMember]
		public Nullable<DateTime> JobUpdateDate
		{
			get
			{
				return this.jobUpdateDateField;
			}
			set
			{
				this.jobUpdateDateField = value;
			}
		}

		/// <summary>
		/// ログ履歴です。
		/// </summary>
		/// <value>LogListプロパティ</value>
		/// <returns>ZenvoNor.Model.ManagementLogHistory[]型</returns>
		[DataMember]
		public ZenvoNor.Model.ManagementLogHistory[] LogList
		{
			get
			{
				return this.logListField;
			}
			set
			{
				this.logListField = value;
			}
		}

		/// <summary>
		/// ログ履歴の更新日時です。
		/// </summary>
		/// <value>LogUpdateDateプロパティ</value>
		/// <returns>Nullable&lt;DateTime&gt;型</returns>
		[DataMember]
		public Nullable<DateTime> LogUpdateDate
		{
			get
			{
				return this.logUpdateDateField;
			}
			set
			{
				this.logUpdateDateField = value;
			}
		}

		/// <summary>
		/// 警告数です。
		/// </summary>
		/// <value>WarningJobCountプロパティ</value>
		/// <returns>Int32型</returns>
		[DataMember]
		public int WarningJobCount
		{
			get
			{
				return this.warningJobCountField;
			}
			set
			{
				this.warningJobCountField = value;
			}
		}
	}

	/// <summary>
	/// サーバグループポリシー詳細です。
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "ServerGroupPolicyDetail")]
	public class ServerGroupPolicyDetail : IExtensibleDataObject
	{
		/// <summary>
		/// ExtensionDataObjectは、シリアライズの処理でNamespace完全下位呼称が変わった場合に対応するためのメンバです。
		/// </summary>
		private ExtensionDataObject extensionDataField;

		/// <summary>
		/// 自動追加先サーバグループの種別です。
		/// </summary>
		private ServerGroupType defaultModelTypeField;

		/// <summary>
		/// ポリシー名のリストです。
		/// </summary>
		private string[] policyNameListField;

		/// <summary>
		/// サーバグループです。
		/// </summary>
		private ZenvoNor.Model.ServerGroup serverGroupField;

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
		/// 自動追加先サーバグループの種別です。
		/// </summary>
		/// <value>DefaultModelTypeプロパティ</value>
		/// <returns>ServerGroupType型</returns>
		[DataMember]
		public ServerGroupType DefaultModelType
		{
			get
			{
				return this.defaultModelTypeField;
			}
			set
			{
				this.defaultModelTypeField = value;
			}
		}

		/// <summary>
		/// ポリシー名のリストです。
		/// </summary>
		/// <value>PolicyNameListプロパティ</value>
		/// <returns>String[]型</returns>
		[DataMember]
		public string[] PolicyNameList
		{
			get
			{
				return this.policyNameListField;
			}
			set
			{
				this.policyNameListField = value;
			}
		}

		/// <summary>
		/// サーバグループです。
		/// </summary>
		/// <value>ServerGroupプロパティ</value>
		/// <returns>ZenvoNor.Model.ServerGroup型</returns>
		[DataMember]
		public ZenvoNor.Model.ServerGroup ServerGroup
		{
			get
			{
				return this.serverGroupField;
			}
			set
			{
				this.serverGroupField = value;
			}
		}
	}

#if DUPLICATE_GroupInfo
	// duplicate of 053_ZenvoNorUniversalConnector/src/GetJobList.cs
	/// <summary>
	/// グループ情報を示すデータ契約です。
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "GroupInfo")]
	public class GroupInfo : IExtensibleDataObject
	{
		/// <summary>
		/// ExtensionDataObjectは、シリアライズの処理でNamespace完全下位呼称が変わった場合に対応するためのメンバです。
		/// </summary>
		private ExtensionDataObject extensionDataField;

		/// <summary>
		/// グループ名です。
		/// </summary>
		private string NameField;

		/// <summary>
		/// ポリシー名です。
		/// </summary>
		private string PolicyNameField;

		/// <summary>
		/// ポリシー名一覧です。
		/// </summary>
		private String[] PolicyNameListField;

		/// <summary>
		/// グループの種類です。
		/// </summary>
		private ServerGroupSubType subTypeField;

		/// <summary>
		/// サブグループ情報です。
		/// </summary>
		private System.Collections.ObjectModel.ReadOnlyCollection<GroupInfo> subgroupInfoField;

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
		/// グループ名です。
		/// </summary>
		/// <value>Nameプロパティ</value>
		/// <returns>String型</returns>
		[DataMember]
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
		/// ポリシー名です。
		/// </summary>
		/// <value>PolicyNameプロパティ</value>
		/// <returns>String型</returns>
		[DataMember]
		public string PolicyName
		{
			get
			{
				return this.PolicyNameField;
			}
			set
			{
				this.PolicyNameField = value;
			}
		}

		/// <summary>
		/// ポリシー名一覧です。
		/// </summary>
		/// <value>PolicyNameListプロパティ</value>
		/// <returns>String[]型</returns>
		[DataMember]
		public String[] PolicyNameList
		{
			get
			{
				return this.PolicyNameListField;
			}
			set
			{
				this.PolicyNameListField = value;
			}
		}

		/// <summary>
		/// グループの種類です。
		/// </summary>
		/// <value>SubTypeプロパティ</value>
		/// <returns>ServerGroupSubType型</returns>
		[DataMember]
		public ServerGroupSubType SubType
		{
			get
			{
				return this.subTypeField;
			}
			set
			{
				this.subTypeField = value;
			}
		}

		/// <summary>
		/// サブグループ情報です。
		/// </summary>
		/// <value>SubgroupInfoプロパティ</value>
		/// <returns>System.Collections.ObjectModel.ReadOnlyCollection&lt;GroupInfo&gt;型</returns>
		[DataMember]
		public System.Collections.ObjectModel.ReadOnlyCollection<GroupInfo> SubgroupInfo
		{
			get
			{
				return this.subgroupInfoField;
			}
			set
			{
				this.subgroupInfoField = value;
			}
		}
	}
#endif

	/// <summary>
	/// 機器登録情報を示すデータ契約です。
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "RegisterMachineDetail")]
	public class RegisterMachineDetail : IExtensibleDataObject
	{
		/// <summary>
		/// ExtensionDataObjectは、シリアライズの処理でNamespace完全下位呼称が変わった場合に対応するためのメンバです。
		/// </summary>
		private ExtensionDataObject extensionDataField;

		/// <summary>
		/// ホスト名です。
		/// </summary>
		private string hostNameField;

		/// <summary>
		/// 機器識別子です。
		/// </summary>
		private Guid machineIdentifierField;

		/// <summary>
		/// リソースプールIdです。
		/// </summary>
		private Guid resourcePoolIdField;

		/// <summary>
		/// サーバグループIDです。
		/// </summary>
		private Guid serverGroupIdField;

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
		/// ホスト名です。
		/// </summary>
		/// <value>hostNameプロパティ</value>
		/// <returns>String型</returns>
		[DataMember]
		public string hostName
		{
			get
			{
				return this.hostNameField;
			}
			set
			{
				this.hostNameField = value;
			}
		}

		/// <summary>
		/// 機器識別子です。
		/// </summary>
		/// <value>machineIdentifierプロパティ</value>
		/// <returns>Guid型</returns>
		[DataMember]
		public Guid machineIdentifier
		{
			get
			{
				return this.machineIdentifierField;
			}
			set
			{
				this.machineIdentifierField = value;
			}
		}

		/// <summary>
		/// リソースプールIdです。
		/// </summary>
		/// <value>resourcePoolIdプロパティ</value>
		/// <returns>Guid型</returns>
		[DataMember]
		public Guid resourcePoolId
		{
			get
			{
				return this.resourcePoolIdField;
			}
			set
			{
				this.resourcePoolIdField = value;
			}
		}

		/// <summary>
		/// サーバグループIDです。
		/// </summary>
		/// <value>serverGroupIdプロパティ</value>
		/// <returns>Guid型</returns>
		[DataMember]
		public Guid serverGroupId
		{
			get
			{
				return this.serverGroupIdField;
			}
			set
			{
				this.serverGroupIdField = value;
			}
		}
	}
}
