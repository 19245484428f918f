namespace ZenvoNor.WebConnector.Models.Responses.v20130406
{
	using System;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Runtime.Serialization;

	/// <summary>
	/// 提供するディスクアレイの情報を定義します。
	/// </summary>
	[DataContract(Name = "DiskArray", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class DiskArray : IExtensibleDataObject
	{

		/// <summary>
		/// ディスクアレイ名を取得または設定します。
		/// </summary>
		/// <value>ディスクアレイ名</value>
		/// <remarks>ディスクアレイ名。</remarks>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// ディスクアレイのシリアル番号を取得または設定します。
		/// </summary>
		/// <value>シリアル番号</value>
		/// <remarks>ディスクアレイのシリアル番号。</remarks>
		[DataMember]
		public string SerialNumber { get; set; }

		/// <summary>
		/// ディスクアレイの種類を取得または設定します。
		/// </summary>
		/// <value>ディスクアレイの種類</value>
		/// <remarks>ディスクアレイの種類。</remarks>
		[DataMember]
		public string Type { get; set; }

		/// <summary>
		/// 仮想ディスクの割り当て上限値を取得または設定します。
		/// </summary>
		/// <value>仮想ディスクの割り当て上限値</value>
		/// <remarks>仮想ディスクの割り当て上限値。</remarks>
		[DataMember(Order = 3)]
		public long LimitSize { get; set; }

		/// <summary>
		/// 仮想ディスク割り当て量を取得または設定します。
		/// </summary>
		/// <value>仮想ディスク割り当て量</value>
		/// <remarks>仮想ディスクの割り当て量。</remarks>
		[DataMember(Order = 4)]
		public long AllocatedSize { get; set; }

		/// <summary>
		/// ディスクアレイの物理容量を取得または設定します。
		/// </summary>
		/// <value>ディスクアレイの物理容量</value>
		/// <remarks>ディスクアレイの物理容量。</remarks>
		[DataMember(Order = 5)]
		public long PhysicalCapacity { get; set; }

		/// <summary>
		/// 仮想ディスクで消費しているサイズを取得または設定します。
		/// </summary>
		/// <value>仮想ディスクで消費しているサイズ</value>
		/// <remarks>仮想ディスクで消費しているサイズ。</remarks>
		[DataMember(Order = 6)]
		public long ConsumedSize { get; set; }

		/// <summary>
		/// 拡張データオブジェクトを取得または設定します。
		/// </summary>
		public ExtensionDataObject ExtensionData { get; set; }
	}

	/// <summary>
	/// ディスクアレイの提供情報を一覧で提供します。
	/// </summary>
	[CollectionDataContract(Name = "DiskArrays", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406", ItemName = "DiskArray")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class DiskArrays : List<DiskArray>
	{
	}
}
