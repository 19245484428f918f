/*
 * Holds one user account as a serializable model: identity, credentials, authority, parent group,
 * enable state and login tracking. Every property except the Guid key stores the new value first.
 * Then, unless IgnoreDiffFlag is set, it passes the property name, a type-name string and the
 * stored value to AddDiff. No setter derives one field from another, so related values such as
 * Disabled and DisabledType must each be assigned.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Net;

namespace ZenvoNor.Model
{
	/// <summary>
	/// ユーザーアカウントモデルクラス
	/// </summary>
	[DataContract]
	public class UserAccount : ModelBase
	{
		/// <summary>
		/// Backs Identifier and ElementId; changes to it never reach AddDiff.
		/// </summary>
		private Guid m_Identifier;
		/// <summary>
		/// Starts as an empty string so Name is "" before assignment. The initializer skips the
		/// setter and records no diff.
		/// </summary>
		private string m_Name = string.Empty;
		/// <summary>
		/// Held as the given string and, when diffing is on, passed to AddDiff exactly as assigned.
		/// </summary>
		private string m_Password;
		private UserAccountType m_Authority;
		/// <summary>
		/// Defaults to Guid.Empty, the value the ParentId summary uses for "no parent", so an
		/// account never given a parent already reads as having none.
		/// </summary>
		private Guid m_ParentId;
		private string m_Description;
		private bool m_Disabled;
		private string m_EmailAddress;
		/// <summary>
		/// Null means no time is recorded. When a null is assigned, AddDiff receives a null
		/// reference, because boxing an empty Nullable&lt;DateTime&gt; yields null.
		/// </summary>
		private DateTime? m_LoginDate;
		private CertificationType m_CertificationType;
		private DateTime? m_CertificatedDate;
		private string m_DomainName;
		private UserType m_Type;
		/// <summary>
		/// A plain counter with no increment or cap in the setter; callers compute the new count
		/// and assign it.
		/// </summary>
		private int m_InvalidLoginAttempts;
		private UserDisabledType m_DisabledType;
		/// <summary>
		/// Null until a login address is assigned; a null value is stored and forwarded unchanged.
		/// </summary>
		private IPAddress m_LoginIPAddress;

		/// <summary>
		/// ユーザーアカウントを一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			get { return Identifier;}
			set { Identifier = value;}
		}
		/// <summary>
		/// ユーザーアカウントを一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public Guid Identifier
		{
			get { return m_Identifier; }
			set { m_Identifier = value; }
		}

		/// <summary>
		/// アカウント名を示します。
		/// </summary>
		[DataMember]
		public string Name
		{
			get { return m_Name; }
			set
			{
				m_Name = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Name", "System.String", m_Name);
				}
			}
		}

		/// <summary>
		/// パスワードを示します。
		/// </summary>
		[DataMember]
		public string Password
		{
			get { return m_Password; }
			set
			{
				m_Password = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Password", "System.String", m_Password);
				}
			}
		}

		/// <summary>
		/// 権限を示します。
		/// </summary>
		[DataMember]
		public UserAccountType Authority
		{
			get { return m_Authority; }
			set
			{
				m_Authority = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Authority", "UserAccountType", m_Authority);
				}
			}
		}

		/// <summary>
		/// 親グループを一意に識別するIDを示します。指定がなければ、Guid.Emptyを設定します。
		/// </summary>
		[DataMember]
		public Guid ParentId
		{
			get { return m_ParentId; }
			set
			{
				m_ParentId = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("ParentId", "System.Guid", m_ParentId);
				}
			}
		}

		/// <summary>
		/// 説明を示します。
		/// </summary>
		[DataMember]
		public string Description
		{
			get { return m_Description; }
			set
			{
				m_Description = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Description", "System.String", m_Description);
				}
			}
		}

		/// <summary>
		/// アカウントの利用不可フラグを示します。True：利用不可、False：利用可能
		/// </summary>
		[DataMember]
		public bool Disabled
		{
			get { return m_Disabled; }
			set
			{
				// Setting Disabled here does not touch DisabledType, and each of the two records
				// its own diff.
				m_Disabled = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Disabled", "System.Boolean", m_Disabled);
				}
			}
		}

		/// <summary>
		/// メールアドレスを示します。
		/// </summary>
		[DataMember]
		public string EmailAddress
		{
			get { return m_EmailAddress; }
			set
			{
				m_EmailAddress = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("EmailAddress", "System.String", m_EmailAddress);
				}
			}
		}

		/// <summary>
		/// ログイン時刻を示します。
		/// </summary>
		[DataMember]
		public DateTime? LoginDate
		{
			get { return m_LoginDate; }
			set
			{
				m_LoginDate = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("LoginDate", "System.DateTime?", m_LoginDate);
				}
			}
		}

		/// <summary>
		/// 認証方法を示します。
		/// </summary>
		[DataMember]
		public CertificationType CertificationType
		{
			get { return m_CertificationType; }
			set
			{
				m_CertificationType = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("CertificationType", "CertificationType ", m_CertificationType);
				}
			}
		}

		/// <summary>
		/// PubKeyのアップロード日時を示します。
		/// </summary>
		[DataMember]
		public DateTime? CertificatedDate
		{
			get { return m_CertificatedDate; }
			set
			{
				m_CertificatedDate = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("CertificatedDate", "System.DateTime?", m_CertificatedDate);
				}
			}
		}

		/// <summary>
		/// ドメイン名を示します。
		/// </summary>
		[DataMember]
		public string DomainName
		{
			get { return m_DomainName; }
			set
			{
				m_DomainName = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("DomainName", "System.String", m_DomainName);
				}
			}
		}

		/// <summary>
		/// ユーザ種別を示します。
		/// </summary>
		[DataMember]
		public UserType Type
		{
			get { return m_Type; }
			set
			{
				m_Type = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Type", "UserType", m_Type);
				}
			}
		}

		/// <summary>
		/// ログイン失敗回数。
		/// </summary>
		[DataMember]
		public int InvalidLoginAttempts
		{
			get { return m_InvalidLoginAttempts; }
			set
			{
				m_InvalidLoginAttempts = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("InvalidLoginAttempts", "System.Int32", m_InvalidLoginAttempts);
				}
			}
		}

		/// <summary>
		/// アカウントを無効化した原因の種別を示します。
		/// </summary>
		[DataMember]
		public UserDisabledType DisabledType
		{
			get { return m_DisabledType; }
			set
			{
				m_DisabledType = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("DisabledType", "UserDisabledType", m_DisabledType);
				}
			}
		}

		/// <summary>
		/// ログイン処理を行ったクライアントのIPアドレスを設定します。
		/// </summary>
		[DataMember]
		public IPAddress LoginIPAddress
		{
			get { return m_LoginIPAddress; }
			set
			{
				m_LoginIPAddress = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("LoginIPAddress", "System.Net.IPAddress", m_LoginIPAddress);
				}
			}
		}
	}
}
