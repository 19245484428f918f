using ZenvoNor.Core;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
#if DUPLICATE_ProviderMonitoringData
	// duplicates of 053_ZenvoNorUniversalConnector/src/EventCatalog.cs (EventCatalog, ExecuteException) and of
	// 001_ZenvoNor/src/UniversalConnector (EventInfo, ResourceEventDetail, ResourceEvent, ResourceEventInformation, CompoundEventsInfo)
	/// <summary>
	/// リソース監視の統合管理ツールのイベントカタログに使用されるプロバイダ情報クラスです。
	/// </summary>
	public class EventCatalog
	{
		/// <summary>
		/// Plain provider record for the event catalog; it carries no DataContract, so it is not
		/// serialized as a data contract.
		/// </summary>
		private string providerId;

		private string eventId;

		/// <summary>
		/// English and Japanese texts of the same monitored item are stored side by side.
		/// </summary>
		private string eventSourceEn;

		private string eventSourceJa;

		private string eventCategory;
		/// <summary>
		/// プロバイダIDを取得または設定します。
		/// </summary>
		/// <value>プロバイダID。</value>
		public string ProviderId
		{
			get { return this.providerId; }	
			set { this.providerId = value; }
		}

		/// <summary>
		/// イベントIDを取得または設定します。
		/// </summary>
		/// <value>イベントID。</value>
		public string EventId
		{
			get { return this.eventId; }
			set { this.eventId = value; }
		}

		/// <summary>
		/// 英語イベント監視項目を取得または設定します。
		/// </summary>
		/// <value>英語イベント監視項目。</value>
		public string EventSourceEn
		{
			get { return this.eventSourceEn; }
			set { this.eventSourceEn = value; }
		}

		/// <summary>
		/// 日本語イベント監視項目を取得または設定します。
		/// </summary>
		/// <value>日本語監視項目。</value>
		public string EventSourceJa
		{
			get { return this.eventSourceJa; }
			set { this.eventSourceJa = value; }
		}
		/// <summary>
		/// 高度解析のカテゴリ、下位カテゴリを取得または設定します。
		/// </summary>
		/// <value>各プロバイダのイベントプロファイルを送信する際にプロバイダが指定するVPMイベントカタログ カテゴリ。</value>
		public string EventCategory
		{
			get { return this.eventCategory; }
			set { this.eventCategory = value; }
		}

		/// <summary>
		/// インスタンスを生成します。
		/// </summary>
		public EventCatalog()
		{ }
	}

	/// <summary>
	/// ツール実行の実行例外発生を表します。
	/// </summary>
	[Serializable]
	public class ExecuteException : Exception
	{
		/// <summary>
		/// インスタンスを生成します。
		/// </summary>
		/// <param name="message"></param>
		public ExecuteException(string message)
			:base(message)
		{

		}

	}

	/// <summary>
	/// イベント情報格納クラスします。
	/// </summary>
	[DataContract]
	public class EventInfo
	{
		private string providerId;

		private string eventId;

		private string eventSource;

		/// <summary>
		/// Unlike the strings, Category is an enum type here, while EventCatalog keeps the category
		/// as a string.
		/// </summary>
		private EventCategory category;

		/// <summary>
		/// Advanced analysis category and subcategory are kept as two separate strings.
		/// </summary>
		private string advancedCategorySurveillance;

		private string advancedCategorySurveillanceSub;

		/// <summary>
		/// プロバイダIDを取得または設定します。
		/// </summary>
		/// <value>プロバイダID。</value>
		[DataMember]
		public string ProviderId
		{
			get { return this.providerId; }
			set { this.providerId = value; }
		}

		/// <summary>
		/// イベントIDを取得または設定します。
		/// </summary>
		/// <value>イベントID。</value>
		[DataMember]
		public string EventId
		{
			get { return this.eventId; }
			set { this.eventId = value; }
		}

		/// <summary>
		/// イベント監視項目を取得または設定します。
		/// </summary>
		/// <value>監視項目。</value>
		[DataMember]
		public string EventSource
		{
			get { return this.eventSource; }
			set { this.eventSource = value; }
		}

		/// <summary>
		/// Resource Event カテゴリを取得または設定します。
		/// </summary>
		/// <value>Resource Event カテゴリ。</value>
		[DataMember]
		public EventCategory Category
		{
			get { return this.category; }
			set { this.category = value; }
		}

		/// <summary>
		/// 高度解析のカテゴリを取得または設定します。
		/// </summary>
		/// <value>高度解析のカテゴリ。</value>
		[DataMember]
		public string AdvancedCategorySurveillance
		{
			get { return this.advancedCategorySurveillance; }
			set { this.advancedCategorySurveillance = value; }
		}

		/// <summary>
		/// 高度解析の下位カテゴリを取得または設定します。
		/// </summary>
		/// <value> 高度解析の下位カテゴリ。</value>
		[DataMember]
		public string AdvancedCategorySurveillanceSub
		{
			get { return this.advancedCategorySurveillanceSub; }
			set { this.advancedCategorySurveillanceSub = value; }
		}

		/// <summary>
		/// インスタンスを生成します。
		/// </summary>
		public EventInfo()
		{ }
	}

	/// <summary>
	/// イベント情報クラスです。
	/// </summary>
	[DataContract]
	public class ResourceEventDetail
	{
		private string id;

		private AlertType alertType;

		private Severity severity;

		/// <summary>
		/// DateTime is a value type, so an unset Time serializes as DateTime.MinValue rather than
		/// null.
		/// </summary>
		private DateTime time;

		private string systemName;

		private string providerName;

		private string owningName;

		private Resulted resulted;

		/// <summary>
		/// Plural name, but it holds a single string.
		/// </summary>
		private string messages;

		/// <summary>
		/// ID
		/// </summary>
		[DataMember]
		public string Id
		{
			get { return this.id; }
			set { this.id = value; }
		}

		/// <summary>
		/// アラートの種別を取得設定する
		/// </summary>
		[DataMember]
		public AlertType AlertType
		{
			get { return this.alertType; }
			set { this.alertType = value; }
		}

		/// <summary>
		/// 重要度
		/// </summary>
		[DataMember]
		public Severity Severity
		{
			get { return this.severity; }
			set { this.severity = value; }
		}

		/// <summary>
		/// 発生日時
		/// </summary>
		[DataMember]
		public DateTime Time
		{
			get { return this.time; }
			set { this.time = value; }
		}

		/// <summary>
		/// システム名
		/// </summary>
		[DataMember]
		public string SystemName
		{
			get { return this.systemName; }
			set { this.systemName = value; }
		}

		/// <summary>
		/// プロバイダー名
		/// </summary>
		[DataMember]
		public string ProviderName
		{
			get { return this.providerName; }
			set { this.providerName = value; }
		}

		/// <summary>
		/// オーナー名
		/// </summary>
		[DataMember]
		public string OwningName
		{
			get { return this.owningName; }
			set { this.owningName = value; }
		}

		/// <summary>
		/// ResulID
		/// </summary>
		[DataMember]
		public Resulted Resulted
		{
			get { return this.resulted; }
			set { this.resulted = value; }
		}

		/// <summary>
		/// メッセージ
		/// </summary>
		[DataMember]
		public string Messages
		{
			get { return this.messages; }
			set { this.messages = value; }
		}

		public ResourceEventDetail()
		{ }
	}
	/// <summary>
	/// その他プロバイダ通知のイベント情報クラスです。
	/// </summary>
	[DataContract]
	public class ResourceEvent
	{

		private string providerId;

		private EventCategory category;

		private string advancedCategorySurveillance;

		private string advancedCategorySurveillanceSub;

		private ResourceEventDetail detail;

		/// <summary>
		/// Defaults to false when the sender does not set it.
		/// </summary>
		private bool isVM;

		/// <summary>
		/// プロバイダーID
		/// </summary>
		[DataMember]
		public string ProviderId
		{
			get { return this.providerId; }
			set { this.providerId = value; }
		}
		/// <summary>
		/// Event Resource カテゴリ
		/// </summary>
		[DataMember]
		public EventCategory Category
		{
			get { return this.category; }
			set { this.category = value; }
		}
		/// <summary>
		/// 高度解析のカテゴリ
		/// </summary>
		[DataMember]
		public string AdvancedCategorySurveillance
		{
			get { return this.advancedCategorySurveillance; }
			set { this.advancedCategorySurveillance = value; }
		}
		/// <summary>
		/// 高度解析の下位カテゴリ
		/// </summary>
		[DataMember]
		public string AdvancedCategorySurveillanceSub
		{
			get { return this.advancedCategorySurveillanceSub; }
			set { this.advancedCategorySurveillanceSub = value; }
		}
		/// <summary>
		/// 詳細情報
		/// </summary>
		[DataMember]
		public ResourceEventDetail Detail
		{
			get { return this.detail; }
			set { this.detail = value; }
		}

		/// <summary>
		/// 仮想マシンか否か
		/// </summary>
		[DataMember]
		public bool IsVM
		{
			get { return this.isVM; }
			set { this.isVM = value; }
		}

		public ResourceEvent()
		{ }
	}

	/// <summary>
	/// VPMイベント情報クラスです。
	/// </summary>
	[DataContract]
	public class ResourceEventInformation : ResourceEvent
	{
		private Guid uuid = Guid.Empty;

		/// <summary>
		/// IPAddress is a framework type and must be serializable by the data contract serializer
		/// in use for this member to round-trip.
		/// </summary>
		private System.Net.IPAddress ipAddress = null;

		private string hostName = null;

		private string macAddress = null;

		private string serverGroupName = null;

		private string managerType = null;

		private Guid pvmManagerGuid = Guid.Empty;

		/// <summary>
		/// インスタンスを生成します。
		/// </summary>
		public ResourceEventInformation()
		{ }

		/// <summary>
		/// UUIDを取得または設定します。
		/// </summary>
		/// <value>UUID。</value>
		[DataMember]
		public Guid Uuid
		{
			get { return this.uuid; }
			set { this.uuid = value; }
		}

		/// <summary>
		/// IPAddressを取得または設定します。
		/// </summary>
		/// <value>IPAddress。</value>
		[DataMember]
		public System.Net.IPAddress IpAddress
		{
			get { return this.ipAddress; }
			set { this.ipAddress = value; }
		}

		/// <summary>
		/// ホスト名を取得または設定します。
		/// </summary>
		/// <value>ホスト名。</value>
		[DataMember]
		public string HostName
		{
			get { return this.hostName; }
			set { this.hostName = value; }
		}

		/// <summary>
		/// MACアドレスを取得または設定します。
		/// </summary>
		/// <value>MACアドレス。</value>
		[DataMember]
		public string MacAddress
		{
			get { return this.macAddress; }
			set { this.macAddress = value; }
		}

		/// <summary>
		/// サーバーグループ名を取得または設定します。
		/// </summary>
		/// <value>サーバーグループ名。</value>
		[DataMember]
		public string ServerGroupName
		{
			get { return this.serverGroupName; }
			set { this.serverGroupName = value; }
		}

		/// <summary>
		/// プロバイディング機能の種類を指します。
		/// </summary>
		[DataMember]
		public string ManagerType
		{
			get { return this.managerType; }
			set { this.managerType = value; }
		}

		/// <summary> 
		/// イベント情報のPVMマネージャIDを取得、設定します。
		/// </summary> 
		[DataMember]
		public Guid MangerGuidOfPvm
		{
			get { return this.pvmManagerGuid; }
			set { this.pvmManagerGuid = value; }
		}
	}

	/// <summary>
	/// VPMリソースプロバイダのコンポジットイベント比較情報を表すクラスです。
	/// </summary>
	[DataContract]
	public class CompoundEventsInfo
	{
		/// <summary>
		/// 明細行で指定されたリソースイベント一覧を取得または設定します。
		/// </summary>
		[DataMember]
		public PolicySettingCollection ResourceEvents
		{
			get { return this.resourceEvents; }
			set { this.resourceEvents = value; }
		}

		private PolicySettingCollection resourceEvents;

		/// <summary>
		/// 明細行及びコンポジットタイプで指定されたコンポジットイベント一覧を取得または設定します。
		/// </summary>
		[DataMember]
		public PolicySettingCollection CompoundEvents
		{
			get { return this.compoundEvents; }
			set { this.compoundEvents = value; }
		}

		private PolicySettingCollection compoundEvents;

		/// <summary>
		/// コンポジットタイプで指定された待ち時間を取得または設定します。
		/// </summary>
		[DataMember]
		public int WaitTime
		{
			get { return this.waitTime; }
			set { this.waitTime = value; }
		}

		private int waitTime;

		/// <summary>
		/// 明細行で指定された発生回数を取得または設定します。
		/// </summary>
		[DataMember]
		public int HappenedCount
		{
			get { return this.happenedCount; }
			set { this.happenedCount = value; }
		}

		private int happenedCount;

		/// <summary>
		/// 明細行のコンポジットタイプ
		/// </summary>
		[DataMember]
		public PolicyEventCompositType CompositType 
		{ 
			get { return this.compositType; } 
			set { this.compositType = value; } 
		}

		private PolicyEventCompositType compositType;
	}
#endif

	/// <summary>
	/// 実行予定情報クラスします。
	/// </summary>
	[DataContract]
	public class JobDetail : EventHistory
	{
		/// <summary>
		/// アクション一覧
		/// </summary>
		[DataMember]
		public EventActionCollection EventActionList
		{
			get { return this.eventActionList; }
			set { this.eventActionList = value; }
		}
		private EventActionCollection eventActionList = new EventActionCollection();

		/// <summary>
		/// Copies every listed history field one by one; a field added to EventHistory is not
		/// copied unless added here.
		/// </summary>
		public JobDetail(EventHistory eventHistory)
		{
			base.ElementId = eventHistory.ElementId;
			base.Identifier = eventHistory.Identifier;
			base.EventNumber = eventHistory.EventNumber;
			base.TargetId = eventHistory.TargetId;
			base.TargetInformation = eventHistory.TargetInformation;
			base.Uuid = eventHistory.Uuid;
			base.ProviderId = eventHistory.ProviderId;
			base.DetailId = eventHistory.DetailId;
			base.EventCategory = eventHistory.EventCategory;
			base.AlertType = eventHistory.AlertType;
			base.Severity = eventHistory.Severity;
			base.ProviderName = eventHistory.ProviderName;
			base.OwningName = eventHistory.OwningName;
			base.Resulted = eventHistory.Resulted;
			base.Message = eventHistory.Message;
			base.JobNumber = eventHistory.JobNumber;
			base.Situation = eventHistory.Situation;
			base.OccurredDate = eventHistory.OccurredDate;
			base.AcceptDate = eventHistory.AcceptDate;
			base.JobUpdateDate = eventHistory.JobUpdateDate;
			base.CertificationNumber = eventHistory.CertificationNumber;
			base.RoleKey = eventHistory.RoleKey;
		}
	}
}
