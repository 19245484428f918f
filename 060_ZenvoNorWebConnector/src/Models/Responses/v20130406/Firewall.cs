namespace ZenvoNor.WebConnector.Models.Responses.v20130406
{
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Runtime.Serialization;

	/// <summary>
	/// ファイアウォール情報を定義します。
	/// </summary>
	[DataContract(Name = "Firewall", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class Firewall : IExtensibleDataObject
	{
		/// <summary>
		/// ホスト名を取得または設定します。
		/// </summary>
		/// <value>ホスト名</value>
		/// <remarks>ホスト名。</remarks>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// IPアドレスを取得または設定します。
		/// </summary>
		/// <value>IPアドレス</value>
		/// <remarks>IPアドレス。</remarks>
		[DataMember(Order = 1)]
		public string IPAddress { get; set; }

		/// <summary>
		/// ファイアウォール製品名を取得または設定します。
		/// </summary>
		/// <value>製品名</value>
		/// <remarks>製品名。</remarks>
		[DataMember(Order = 2)]
		public string ProductName { get; set; }

		/// <summary>
		/// 拡張データオブジェクトを取得または設定します。
		/// </summary>
		public ExtensionDataObject ExtensionData { get; set; }
	}

}
