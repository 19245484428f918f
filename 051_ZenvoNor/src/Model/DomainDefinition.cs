using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Domain configuration of server definition
	/// </summary>
	[DataContract]
	public class DomainDefinition : ModelBase
	{
		#region Member variable

		/// <summary>
		/// Identifier
		/// </summary>
		Guid m_Identifier = Guid.Empty;

		/// <summary>
		/// Server definition identifier
		/// </summary>
		Guid m_ParentId = Guid.Empty;

		/// <summary>
		/// Work group name
		/// </summary>
		string m_WorkgroupName = string.Empty;

		/// <summary>
		/// Domain name
		/// </summary>
		string m_DomainName = string.Empty;

		/// <summary>
		/// Account name
		/// </summary>
		string m_Account = string.Empty;

		/// <summary>
		/// Password
		/// </summary>
		string m_Password = string.Empty;

		/// <summary>
		/// Suffix
		/// </summary>
		string m_Suffix = string.Empty;

		/// <summary>
		/// Description
		/// </summary>
		string m_Description = string.Empty;

		#endregion

		#region IModelElementProperty(has implementation), IModelElement(abstract) members

		/// <summary>
		/// ID
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			// ElementId forwards to Identifier, so setting either one replaces the key without
			// adding a diff entry.
			get { return Identifier; }
			set { Identifier = value; }
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Identifier
		/// </summary>
		[DataMember]
		public Guid Identifier
		{
			get { return m_Identifier; }
			set
			{
				m_Identifier = value;
			}
		}

		/// <summary>
		/// Server definition identifier
		/// </summary>
		[DataMember]
		public Guid ParentId
		{
			get { return m_ParentId; }
			set
			{
				// ParentId links this record to its server definition; changing it is recorded as
				// a diff, unlike changing Identifier.
				m_ParentId = value;
				if (!IgnoreDiffFlag)
					AddDiff("ParentId", "System.Guid", m_ParentId);
			}
		}

		/// <summary>
		/// Work group name
		/// </summary>
		[DataMember]
		public string WorkgroupName
		{
			get { return m_WorkgroupName; }
			set
			{
				// WorkgroupName and DomainName are independent fields; nothing here stops both
				// from being set at once.
				m_WorkgroupName = value;
				if (!IgnoreDiffFlag)
					AddDiff("WorkgroupName", "System.String", m_WorkgroupName);
			}
		}

		/// <summary>
		/// Domain name
		/// </summary>
		[DataMember]
		public string DomainName
		{
			get { return m_DomainName; }
			set
			{
				m_DomainName = value;
				if (!IgnoreDiffFlag)
					AddDiff("DomainName", "System.String", m_DomainName);
			}
		}

		/// <summary>
		/// Account name
		/// </summary>
		[DataMember]
		public string Account
		{
			get { return m_Account; }
			set
			{
				m_Account = value;
				if (!IgnoreDiffFlag)
					AddDiff("Account", "System.String", m_Account);
			}
		}

		/// <summary>
		/// Password
		/// </summary>
		[DataMember]
		public string Password
		{
			get { return m_Password; }
			set
			{
				// The password is stored as plain text and also passed to AddDiff, so the change
				// record carries the same string.
				m_Password = value;
				if (!IgnoreDiffFlag)
					AddDiff("Password", "System.String", m_Password);
			}
		}

		/// <summary>
		/// Suffix
		/// </summary>
		[DataMember]
		public string Suffix
		{
			get { return m_Suffix; }
			set
			{
				m_Suffix = value;
				if (!IgnoreDiffFlag)
					AddDiff("Suffix", "System.String", m_Suffix);
			}
		}

		/// <summary>
		/// Description
		/// </summary>
		[DataMember]
		public string Description
		{
			get { return m_Description; }
			set
			{
				m_Description = value;
				if (!IgnoreDiffFlag)
					AddDiff("Description", "System.String", m_Description);
			}
		}
		#endregion
	}
}
