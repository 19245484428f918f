/*
 * Serializable role record that pairs an id and a name with the account type the role grants and a
 * free-text description. It holds data only and does not check its values.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// VPMリソースプロバイダの役割情報を表すクラスです。
	/// </summary>
	[DataContract]
	public class RoleInfo
	{
		/// <summary>
		/// 役割IDを取得または設定します。
		/// </summary>
		[DataMember]
		public Guid Identifier
		{
			get { return this.identifier; }
			set { this.identifier = value; }
		}

		private Guid identifier;

		/// <summary>
		/// 役割名を取得または設定します。
		/// </summary>
		[DataMember]
		public string RoleName
		{
			get { return this.roleName; }
			set { this.roleName = value; }
		}

		private string roleName;

		/// <summary>
		/// 役割に与えられる権限を取得または設定します。
		/// </summary>
		[DataMember]
		public UserAccountType RolePermission
		{
			get { return this.rolePermission; }
			set { this.rolePermission = value; }
		}

		/// <summary>
		/// Uses the same UserAccountType enum that operations return from Authority, such as User
		/// or Operators.
		/// </summary>
		private UserAccountType rolePermission;

		/// <summary>
		/// 役割に関する説明を取得または設定します。
		/// </summary>
		[DataMember]
		public string Description
		{
			get { return this.description; }
			set { this.description = value; }
		}

		private string description;
	}
}
