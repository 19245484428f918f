using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
	using ZenvoNor.Model;

	/// <summary>
	/// ResourceAssignmentとVlanDetailを表します。
	/// </summary>
	[DataContract]
	public class NetworkDetail
	{
		/// <summary>
		/// 割り当て情報を取得、設定します。
		/// </summary>
		[DataMember]
		public ResourceAssignment Assignment { get;  set; }

		/// <summary>
		/// VLAN情報を取得、設定します。
		/// </summary>
		[DataMember]
		public VlanDetail VlanDetail { get; set; }

		/// <summary>
		/// IPv6用割り当て情報を取得、設定します。
		/// </summary>
		[DataMember]
		public ResourceAssignment AssignmentIpv6 { get; set; }
	}
}
