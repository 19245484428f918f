using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// The Duplicate class holds operating system duplication settings: OS type, owner, license and
	/// timezone. Every setter except Identifier records a diff unless IgnoreDiffFlag is set.
	/// </summary>
	[DataContract]
	public class Duplicate : ModelBase
	{
		#region Member variable

		/// <summary>
		/// Duplicate identifier
		/// </summary>
		Guid m_Identifier = Guid.Empty;

		/// <summary>
		/// Duplicate name
		/// </summary>
		string m_Name = string.Empty;

		/// <summary>
		/// OS type
		/// </summary>
		OperatingSystemType m_OperatingSystem = OperatingSystemType.None;

		/// <summary>
		/// Owner name
		/// </summary>
		string m_Owner = string.Empty;

		/// <summary>
		/// Organization name
		/// </summary>
		string m_Organization = string.Empty;

		/// <summary>
		/// Product ID
		/// </summary>
		string m_ProductId = string.Empty;

		/// <summary>
		/// License mode
		/// </summary>
		LicenseMode m_LicenseMode = LicenseMode.None;

		/// <summary>
		/// Maximum number of connections
		/// </summary>
		int m_MaxConnection = 0;

		/// <summary>
		/// Timezone
		/// </summary>
		string m_TimezoneCustomCode = string.Empty;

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
			// ElementId forwards to Identifier, so changing the key records no diff.
			get { return Identifier; }
			set { Identifier = value; }
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Duplicate identifier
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
		/// Duplicate name
		/// </summary>
		[DataMember]
		public string Name
		{
			get { return m_Name; }
			set
			{
				m_Name = value;
				if (!IgnoreDiffFlag)
					AddDiff("Name", "System.String", m_Name);
			}
		}

		/// <summary>
		/// OS type
		/// </summary>
		[DataMember]
		public OperatingSystemType OperatingSystem
		{
			get { return m_OperatingSystem; }
			set
			{
				m_OperatingSystem = value;
				if (!IgnoreDiffFlag)
					AddDiff("OperatingSystem", "OperatingSystemType", m_OperatingSystem);
			}
		}

		/// <summary>
		/// Owner name
		/// </summary>
		[DataMember]
		public string Owner
		{
			get { return m_Owner; }
			set
			{
				m_Owner = value;
				if (!IgnoreDiffFlag)
					AddDiff("Owner", "System.String", m_Owner);
			}
		}

		/// <summary>
		/// Organization name
		/// </summary>
		[DataMember]
		public string Organization
		{
			get { return m_Organization; }
			set
			{
				m_Organization = value;
				if (!IgnoreDiffFlag)
					AddDiff("Organization", "System.String", m_Organization);
			}
		}

		/// <summary>
		/// Product ID
		/// </summary>
		[DataMember]
		public string ProductId
		{
			get { return m_ProductId; }
			set
			{
				m_ProductId = value;
				if (!IgnoreDiffFlag)
					AddDiff("ProductId", "System.String", m_ProductId);
			}
		}

		/// <summary>
		/// License mode
		/// </summary>
		[DataMember]
		public LicenseMode LicenseMode
		{
			get { return m_LicenseMode; }
			set
			{
				// The diff is recorded under the short enum type name "LicenseMode".
				m_LicenseMode = value;
				if (!IgnoreDiffFlag)
					AddDiff("LicenseMode", "LicenseMode", m_LicenseMode);
			}
		}

		/// <summary>
		/// Maximum number of connections
		/// </summary>
		[DataMember]
		public int MaxConnection
		{
			get { return m_MaxConnection; }
			set
			{
				// MaxConnection defaults to 0 and accepts any int; no check links it to the chosen
				// LicenseMode.
				m_MaxConnection = value;
				if (!IgnoreDiffFlag)
					AddDiff("MaxConnection", "System.Int32", m_MaxConnection);
			}
		}

		/// <summary>
		/// Timezone
		/// </summary>
		[DataMember]
		public string TimezoneCustomCode
		{
			get { return m_TimezoneCustomCode; }
			set
			{
				// TimezoneCustomCode is kept as a free-form string and is not validated here.
				m_TimezoneCustomCode = value;
				if (!IgnoreDiffFlag)
					AddDiff("TimezoneCustomCode", "System.String", m_TimezoneCustomCode);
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
