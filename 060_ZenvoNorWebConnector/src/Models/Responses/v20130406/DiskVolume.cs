namespace ZenvoNor.WebConnector.Models.Responses.v20130406
{
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Runtime.Serialization;

	/// <summary>
	/// ディスクの提供情報を定義します。
	/// </summary>
	[DataContract(Name = "DiskVolume", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406")]
#pragma warning disable 618
	[KnownType(typeof(v20141225.DiskVolume))]
#pragma warning restore 618
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
#pragma warning disable 618
	public class DiskVolume : IExtensibleDataObject
#pragma warning restore 618
	{

		/// <summary>
		/// ディスク名を取得または設定します。
		/// </summary>
		/// <value>ディスク名</value>
		/// <remarks>ディスク名。</remarks>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// ディスク番号を取得または設定します。
		/// </summary>
		/// <value>ディスク番号</value>
		/// <remarks>ディスク番号。</remarks>
		[DataMember]
		public int Number { get; set; }

		/// <summary>
		/// ディスクアレイ固有IDを取得または設定します。
		/// </summary>
		/// <value>ディスクアレイ固有ID</value>
		/// <remarks>ディスクアレイ固有ID。</remarks>
		[DataMember]
		public string UniqueId { get; set; }

		/// <summary>
		/// 格納する共有プールを取得または設定します。
		/// </summary>
		/// <value>格納する共有プール</value>
		/// <remarks>格納する共有プール。</remarks>
		[DataMember(Order = 3)]
		public string StoragePool { get; set; }

		/// <summary>
		/// マルチパスそのものを表す項目を取得または設定します。
		/// </summary>
		/// <value>マルチパスそのものを表す項目</value>
		/// <remarks>マルチパスそのものを表す項目。</remarks>
		[DataMember(Order = 4)]
		public bool Shared { get; set; }

		/// <summary>
		/// 使用済みフラグを取得または設定します。
		/// </summary>
		/// <value>使用済みフラグ(true:使用済み、false:未使用)</value>
		/// <remarks>使用済みフラグ。</remarks>
		[DataMember(Order = 5)]
		public bool Used { get; set; }

		/// <summary>
		/// ディスクサイズを取得または設定します。
		/// </summary>
		/// <value>ディスクサイズ(単位:MByte)</value>
		/// <remarks>ディスクサイズ。</remarks>
		[DataMember(Order = 6)]
		public long Size { get; set; }

		/// <summary>
		/// 拡張データオブジェクトを取得または設定します。
		/// </summary>
		public ExtensionDataObject ExtensionData { get; set; }
	}
}
