namespace ZenvoNor.WebConnector.Models.Responses.v20130406
{
	using System;
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Runtime.Serialization;

	/// <summary>
	/// ファイルリソース情報を定義します。
	/// </summary>
	[DataContract(Name = "File", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class File : IExtensibleDataObject
	{

		/// <summary>
		/// ファイルタイプを取得または設定します。
		/// </summary>
		/// <value>ファイルタイプ</value>
		/// <remarks>ファイルタイプ。</remarks>
		[DataMember]
		public string Type { get; set; }

		/// <summary>
		/// ファイルパスを取得または設定します。
		/// </summary>
		/// <value>ファイルパス</value>
		/// <remarks>ファイルパス。</remarks>
		[DataMember(Order = 1)]
		public string Path { get; set; }

		/// <summary>
		/// ファイルサイズを取得または設定します。
		/// </summary>
		/// <value>ファイルサイズ</value>
		/// <remarks>ファイルサイズ。</remarks>
		[DataMember(Order = 2)]
		public long Size { get; set; }

		/// <summary>
		/// 拡張データオブジェクトを取得または設定します。
		/// </summary>
		public ExtensionDataObject ExtensionData { get; set; }
	}

}
