namespace ZenvoNor.WebConnector.Models.Responses.v20130406
{
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using Standard = ZenvoNor.WebConnector.Models.Common.v20110902;

	/// <summary>
	/// 物理ホスト型基本情報
	/// </summary>
	[DataContract(Name = "HostDetailBase", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406")]
#pragma warning disable 618
	[KnownType(typeof(HostDetail))]
#pragma warning restore 618
	[KnownType(typeof(v20131013.HostDetail))]
	[KnownType(typeof(v20140410.HostDetail))]
	[KnownType(typeof(v20151201.HostDetail))]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
#pragma warning disable 618
	public class HostDetailBase : v20110902.HostDetailBase
#pragma warning restore 618
	{
		/// <summary>
		/// 仮想マシンビュー表示相対パスを取得または設定します。
		/// </summary>
		/// <value>仮想マシンビュー表示相対パス</value>
		[DataMember]
		public string VirtualViewPath { get; set; }

		/// <summary>
		/// リソースビュー表示相対パスを取得または設定します。
		/// </summary>
		/// <value>リソースビュー表示相対パス</value>
		[DataMember(Order = 1)]
		public string ResourceViewPath { get; set; }
	}

	/// <summary>
	/// 物理ホスト型詳細情報
	/// </summary>
	[DataContract(Name = "HostDetail", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class HostDetail : HostDetailBase
	{
		/// <summary>
		/// マシンプロファイルを取得または設定します。
		/// </summary>
		/// <value>マシンプロファイル</value>
		[DataMember]
#pragma warning disable 618
		public Standard.MachineProfile MachineProfile { get; set; }
#pragma warning restore 618

		/// <summary>
		/// ネットワークプロファイルを取得または設定します。
		/// </summary>
		/// <value>ネットワークプロファイル</value>
		[DataMember]
#pragma warning disable 618
		public Standard.NetworkProfiles NetworkProfiles { get; set; }
#pragma warning restore 618
	}
}
