namespace ZenvoNor.WebConnector.Models.Responses.v20130406
{
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using ZenvoNor.WebConnector.Models.Common.v20121020;
	using ZenvoNor.WebConnector.Models.Common.v20130406;

	/// <summary>
	/// 論理ネットワーク情報 (vCenter・Hostの情報を含む) を提供します。
	/// </summary>
	[DataContract(Name = "LogicalNetwork", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class LogicalNetwork : v20121020.LogicalNetworkBase
	{
		/// <summary>
		/// ポートグループの詳細情報を取得または設定します。
		/// </summary>
		/// <value>ポートグループの詳細情報</value>
		[DataMember]
		public PortGroupDetail PortGroup { get; set; }

		/// <summary>
		/// IPアドレス払い出しプールを取得または設定します。
		/// </summary>
		/// <value>IPアドレスの払い出しで使用するプール情報</value>
		[DataMember(Order = 1)]
		public IPAddressPool IPAddressPool { get; set; }

		/// <summary>
		/// ネットワークに紐付けるファイアウォールの情報を取得または設定します。
		/// </summary>
		/// <value>ネットワークに紐付けるファイアウォールの情報</value>
		[DataMember(Order = 2)]
		public FirewallSetting FirewallSetting { get; set; }
	}
}
