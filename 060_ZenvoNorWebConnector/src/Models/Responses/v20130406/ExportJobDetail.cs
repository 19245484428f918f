namespace ZenvoNor.WebConnector.Models.Responses.v20130406
{
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Runtime.Serialization;

	/// <summary>
	/// エクスポートジョブ実行結果詳細を提供します。
	/// </summary>
	[DataContract(Name = "ExportJobDetail", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
#pragma warning disable 618
	public class ExportJobDetail : v20110902.JobDetail
#pragma warning restore 618
	{

		/// <summary>
		/// 出力先 URL のファイル ID を取得または設定します。
		/// </summary>
		/// <value>ファイルID</value>
		/// <remarks>出力先 URL のファイル ID</remarks>
		[DataMember]
		public string FileID { get; set; }
	}
}
