using System;
using System.Linq.Expressions;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// IP address definition
	/// </summary>
	[DataContract]
	public class IpAddressDefinition : ModelBase
	{
		#region Member variable

		/// <summary>
		/// Id
		/// </summary>
		Guid m_Identifier = Guid.Empty;

		/// <summary>
		/// Server definition identifier
		/// </summary>
		Guid m_ServerDefinitionId = Guid.Empty;

		/// <summary>
		/// Nic position
		/// </summary>
		int m_NicNumber = 0;

		/// <summary>
		/// IP address number
		/// </summary>
		int m_NicIndex = 0;

		/// <summary>
		/// IP address
		/// </summary>
		IPAddress m_IpAddress = null;

		/// <summary>
		/// SubNetMask
		/// </summary>
		IPAddress m_NetMask = null;

		/// <summary>
		/// Gateway
		/// </summary>
		IPAddress m_Gateway = null;

		/// <summary>
		/// Network address
		/// </summary>
		IPAddress m_NetworkAddress = null;

		/// <summary>
		/// Flag for monitoring
		/// </summary>
		bool m_Monitoring = false;

		/// <summary>
		/// IP address version
		/// </summary>
		IpVersionType m_IpVersion = IpVersionType.None;

		/// <summary>
		/// Description
		/// </summary>
		string m_Description = string.Empty;

		/// <summary>
		/// Flag for auto-assign
		/// </summary>
		bool m_AutoAssignFlag = false;

		/// <summary>
		/// Identifier of IP address pool
		/// </summary>
		Guid m_IpAddressPoolId = Guid.Empty;

		/// <summary>
		/// The length of subnet prefix
		/// </summary>
		int m_SubnetPrefixLength = 0;

		#endregion

		#region IModelElementProperty(has implementation), IModelElement(abstract) members

		/// <summary>
		/// ID
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			// ElementId is only an alias for Identifier, so the serializer writes the same value
			// under both member names and whichever is read last wins on deserialization.
			get { return Identifier; }
			set { Identifier = value; }
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Id
		/// </summary>
		[DataMember]
		public Guid Identifier
		{
			get { return m_Identifier; }
			set
			{
				// Identifier is the one setter that records no diff, so changing the key never
				// shows up as a setting change.
				m_Identifier = value;
			}
		}

		/// <summary>
		/// Server definition identifier
		/// </summary>
		[DataMember]
		public Guid ServerDefinitionId
		{
			get { return m_ServerDefinitionId; }
			set
			{
				// The field is assigned before AddDiff runs, so the recorded diff always holds the
				// new value rather than the old one.
				m_ServerDefinitionId = value;
				// While IgnoreDiffFlag is set, assignments still change the value but leave no
				// diff behind, which suits bulk loading without producing a change record for
				// every field.
				if (!IgnoreDiffFlag)
					AddDiff("ServerDefinitionId", "System.Guid", m_ServerDefinitionId);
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
				m_NicNumber = value;
				if (!IgnoreDiffFlag)
					AddDiff("NicNumber", "System.Int32", m_NicNumber);
			}
		}

		/// <summary>
		/// IP address number
		/// </summary>
		[DataMember]
		public int NicIndex
		{
			get { return m_NicIndex; }
			set
			{
				m_NicIndex = value;
				if (!IgnoreDiffFlag)
					AddDiff("NicIndex", "System.Int32", m_NicIndex);
			}
		}

		/// <summary>
		/// IP address
		/// </summary>
		[DataMember]
		public IPAddress IpAddress
		{
			// A null address is allowed and is the default, so callers must check for null before
			// using it.
			get { return m_IpAddress; }
			set
			{
				// The IPAddress instance is stored by reference, so the diff entry and this field
				// point to the same object.
				m_IpAddress = value;
				if (!IgnoreDiffFlag)
					AddDiff("IpAddress", "System.Net.IPAddress", m_IpAddress);
			}
		}

		/// <summary>
		/// SubNetMask
		/// </summary>
		[DataMember]
		public IPAddress NetMask
		{
			get { return m_NetMask; }
			set
			{
				m_NetMask = value;
				if (!IgnoreDiffFlag)
					AddDiff("NetMask", "System.Net.IPAddress", m_NetMask);
			}
		}

		/// <summary>
		/// Gateway
		/// </summary>
		[DataMember]
		public IPAddress Gateway
		{
			get { return m_Gateway; }
			set
			{
				m_Gateway = value;
				if (!IgnoreDiffFlag)
					AddDiff("Gateway", "System.Net.IPAddress", m_Gateway);
			}
		}

		/// <summary>
		/// Network address
		/// </summary>
		[DataMember]
		public IPAddress NetworkAddress
		{
			get { return m_NetworkAddress; }
			set
			{
				m_NetworkAddress = value;
				if (!IgnoreDiffFlag)
					AddDiff("NetworkAddress", "System.Net.IPAddress", m_NetworkAddress);
			}
		}

		/// <summary>
		/// Flag for monitoring
		/// </summary>
		[DataMember]
		public bool Monitoring
		{
			get { return m_Monitoring; }
			set
			{
				m_Monitoring = value;
				if (!IgnoreDiffFlag)
					AddDiff("Monitoring", "System.Boolean", m_Monitoring);
			}
		}

		/// <summary>
		/// IP address version
		/// </summary>
		[DataMember]
		public IpVersionType IpVersion
		{
			get { return m_IpVersion; }
			set
			{
				m_IpVersion = value;
				// The type name recorded here is the short enum name, not a namespace-qualified
				// name like the System types above it.
				if (!IgnoreDiffFlag)
					AddDiff("IpVersion", "IpVersionType", m_IpVersion);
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

		/// <summary>
		/// Flag for auto-assign
		/// </summary>
		[DataMember]
		public bool AutoAssignFlag
		{
			get { return m_AutoAssignFlag; }
			set
			{
				m_AutoAssignFlag = value;
				if (!IgnoreDiffFlag)
					AddDiff("AutoAssignFlag", "System.Boolean", m_AutoAssignFlag);
			}
		}

		/// <summary>
		/// Identifier of IP address pool
		/// </summary>
		[DataMember]
		public Guid IpAddressPoolId
		{
			get { return m_IpAddressPoolId; }
			set
			{
				m_IpAddressPoolId = value;
				if (!IgnoreDiffFlag)
					AddDiff("IpAddressPoolId", "System.Guid", m_IpAddressPoolId);
			}
		}

		/// <summary>
		/// The length of subnet prefix
		/// </summary>
		[DataMember]
		public int SubnetPrefixLength
		{
			get { return m_SubnetPrefixLength; }
			set
			{
				// No range check is applied; any int, including a negative value or zero, is
				// accepted and recorded as given.
				m_SubnetPrefixLength = value;
				if (!IgnoreDiffFlag)
					AddDiff("SubnetPrefixLength", "System.Int32", m_SubnetPrefixLength);
			}
		}
		#endregion
	}
}
