namespace ZenvoNor.WebConnector.Models.Responses.v20131013
{
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using ZenvoNor.WebConnector.Models.Common.v20131013;

	/// <summary>
	/// 物理ホスト型詳細情報
	/// </summary>
	[DataContract(Name = "HostDetail", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20131013")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class HostDetail : v20130406.HostDetailBase
	{
		/// <summary>
		/// マシンプロファイルを取得または設定します。
		/// </summary>
		/// <value>マシンプロファイル</value>
		[DataMember]
#pragma warning disable 618
		public MachineProfile MachineProfile { get; set; }
#pragma warning restore 618
		/// <summary>
		/// ネットワークプロファイルを取得または設定します。
		/// </summary>
		/// <value>ネットワークプロファイル</value>
		[DataMember]
#pragma warning disable 618
		public NetworkProfiles NetworkProfiles { get; set; }
#pragma warning restore 618

		/// <summary>
		/// ホストシステムの HOST オブジェクトを指すキー情報を取得または設定します。
		/// </summary>
		/// <value>ホストシステムの HOST オブジェクトを指すキー情報</value>
		[DataMember(Order = 2)]
		public HostDesignator HostSystem { get; set; }

		/// <summary>
		/// 格納先のデータストアを取得または設定します。
		/// </summary>
		/// <value>格納先のデータストア</value>
		[DataMember(Order = 3)]
		public string Datastore { get; set; }

	}
}
