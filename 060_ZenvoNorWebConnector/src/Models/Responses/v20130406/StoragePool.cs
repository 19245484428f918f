namespace ZenvoNor.WebConnector.Models.Responses.v20130406
{
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using ZenvoNor.WebConnector.Models.Base;

	/// <summary>
	/// 容量プールの提供情報
	/// </summary>
	[DataContract(Name = "StoragePool", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class StoragePool : IExtensibleDataObject
	{

		/// <summary>
		/// 容量プール名を取得または設定します。
		/// </summary>
		/// <value>容量プール名</value>
		/// <remarks>容量プール名。</remarks>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// プールタイプを取得または設定します。
		/// </summary>
		/// <value>プールタイプ</value>
		/// <remarks>プールタイプ。</remarks>
		[DataMember]
		public string PoolType { get; set; }

		/// <summary>
		/// ディスクタイプを取得または設定します。
		/// </summary>
		/// <value>ディスクタイプ</value>
		/// <remarks>ディスクタイプ。</remarks>
		[DataMember(Order = 2)]
		public string DiskType { get; set; }

		/// <summary>
		/// RAID を取得または設定します。
		/// </summary>
		/// <value>RAID</value>
		/// <remarks>RAID。</remarks>
		[DataMember(Order = 3)]
		public string RAID { get; set; }

		/// <summary>
		/// 仮想ディスクの割り当て上限量を取得または設定します。
		/// </summary>
		/// <value>仮想ディスクの割り当て上限量</value>
		/// <remarks>仮想ディスクの割り当て上限量。</remarks>
		[DataMember(Order = 4)]
		public long LimitSize { get; set; }

		/// <summary>
		/// 仮想ディスクの割り当て済み容量を取得または設定します。
		/// </summary>
		/// <value>仮想ディスクの割り当て済み容量</value>
		/// <remarks>仮想ディスクの割り当て済み容量。</remarks>
		[DataMember(Order = 5)]
		public long AllocatedSize { get; set; }

		/// <summary>
		/// 容量プールの物理容量を取得または設定します。
		/// </summary>
		/// <value>容量プールの物理容量</value>
		/// <remarks>容量プールの物理容量。</remarks>
		[DataMember(Order = 6)]
		public long PhysicalCapacity { get; set; }

		/// <summary>
		/// 仮想ディスクで消費しているサイズを取得または設定します。
		/// </summary>
		/// <value>仮想ディスクで消費しているサイズ</value>
		/// <remarks>仮想ディスクで消費しているサイズ。</remarks>
		[DataMember(Order = 7)]
		public long ConsumedSize { get; set; }

		/// <summary>
		/// 構成ディスク数を取得または設定します。
		/// </summary>
		/// <value>構成ディスク数</value>
		/// <remarks>構成ディスク数。</remarks>
		[DataMember(Order = 8)]
		public int DiskVolumeCount { get; set; }

		/// <summary>
		/// ディスクアレイのTAG情報を取得または設定します。
		/// </summary>
		/// <value>ディスクアレイのタグ情報</value>
		/// <remarks>ディスクアレイのTAG情報。</remarks>
		[DataMember(Order = 9)]
		public StringCollection Tags { get; set; }

		/// <summary>
		/// 拡張データオブジェクトを取得または設定します。
		/// </summary>
		public ExtensionDataObject ExtensionData { get; set; }
	}
}
