using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Virtual network resource definition
	/// </summary>
	[DataContract]
	public class VirtualNetworkDefinition : ModelBase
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
		/// Nic position
		/// </summary>
		int m_NicIndex = 0;

		/// <summary>
		/// Virtual network name
		/// </summary>
		string m_VirtualNetworkName = string.Empty;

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
			// ElementId forwards to Identifier and shares its rule: changes to the key are never
			// recorded as diffs.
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
		/// Nic position
		/// </summary>
		[DataMember]
		public int NicIndex
		{
			get { return m_NicIndex; }
			set
			{
				// NicIndex is stored as given, with no check against the number of NICs on the
				// parent server definition.
				m_NicIndex = value;
				if (!IgnoreDiffFlag)
					AddDiff("NicIndex", "System.Int32", m_NicIndex);
			}
		}

		/// <summary>
		/// Virtual network name
		/// </summary>
		[DataMember]
		public string VirtualNetworkName
		{
			get { return m_VirtualNetworkName; }
			set
			{
				m_VirtualNetworkName = value;
				if (!IgnoreDiffFlag)
					AddDiff("VirtualNetworkName", "System.String", m_VirtualNetworkName);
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
