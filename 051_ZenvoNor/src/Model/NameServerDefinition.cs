using System;
using System.Linq.Expressions;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Name server configuration of server definition
	/// </summary>
	[DataContract]
	public class NameServerDefinition : ModelBase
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
		/// Type
		/// </summary>
		NameServerType m_Type = NameServerType.None;

		/// <summary>
		/// Nic position
		/// </summary>
		int m_NicNumber = 0;

		/// <summary>
		/// Primary address
		/// </summary>
		IPAddress m_PrimaryIpAddress = null;

		/// <summary>
		/// Secondary address
		/// </summary>
		IPAddress m_SecondaryIpAddress = null;

		/// <summary>
		/// Tertiary address
		/// </summary>
		IPAddress m_TertiaryIpAddress = null;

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
			// ElementId forwards to Identifier, and neither of them records a diff.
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
				m_ParentId = value;
				if (!IgnoreDiffFlag)
					AddDiff("ParentId", "System.Guid", m_ParentId);
			}
		}

		/// <summary>
		/// Type
		/// </summary>
		[DataMember]
		public NameServerType Type
		{
			get { return m_Type; }
			set
			{
				// The diff is recorded under the short enum type name "NameServerType".
				m_Type = value;
				if (!IgnoreDiffFlag)
					AddDiff("Type", "NameServerType", m_Type);
			}
		}

		/// <summary>
		/// Nic position
		/// </summary>
		[DataMember]
		public int NicNumber
		{
			get { return m_NicNumber; }
			set
			{
				// Unlike IpAddressDefinition, this class has only NicNumber and no NicIndex, so
				// name servers are tied to a NIC and not to a single address on it.
				m_NicNumber = value;
				if (!IgnoreDiffFlag)
					AddDiff("NicNumber", "System.Int32", m_NicNumber);
			}
		}

		/// <summary>
		/// Primary address
		/// </summary>
		[DataMember]
		public IPAddress PrimaryIpAddress
		{
			get { return m_PrimaryIpAddress; }
			set
			{
				// The three address slots are independent; a secondary or tertiary address can be
				// set while the primary is still null.
				m_PrimaryIpAddress = value;
				if (!IgnoreDiffFlag)
					AddDiff("PrimaryIpAddress", "System.Net.IPAddress", m_PrimaryIpAddress);
			}
		}

		/// <summary>
		/// Secondary address
		/// </summary>
		[DataMember]
		public IPAddress SecondaryIpAddress
		{
			get { return m_SecondaryIpAddress; }
			set
			{
				m_SecondaryIpAddress = value;
				if (!IgnoreDiffFlag)
					AddDiff("SecondaryIpAddress", "System.Net.IPAddress", m_SecondaryIpAddress);
			}
		}

		/// <summary>
		/// Tertiary address
		/// </summary>
		[DataMember]
		public IPAddress TertiaryIpAddress
		{
			get { return m_TertiaryIpAddress; }
			set
			{
				m_TertiaryIpAddress = value;
				if (!IgnoreDiffFlag)
					AddDiff("TertiaryIpAddress", "System.Net.IPAddress", m_TertiaryIpAddress);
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
