namespace ZenvoNor.WebConnector.Models.Responses.v20121020
{
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Runtime.Serialization;

	[DataContract(Name = "LogicalNetworkBase", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20121020")]
#pragma warning disable 618
	[KnownType(typeof(LogicalNetwork))]
#pragma warning restore 618
	[KnownType(typeof(v20130406.LogicalNetwork))]
	[KnownType(typeof(v20131013.LogicalNetwork))]
	[KnownType(typeof(v20140410.LogicalNetwork))]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class LogicalNetworkBase : v20120304.LogicalNetworkBase
	{
		/// <summary>
		/// ネットワークで管理する機器のタイプを取得または設定します。
		/// </summary>
		/// <value>機器のタイプ</value>
		/// <remarks>
		/// ネットワークで管理する機器のタイプ
		/// </remarks>
		[DataMember]
		public string Scope { get; set; }
	}
}
