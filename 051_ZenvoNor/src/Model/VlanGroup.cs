/*
 * Holds one VLAN group as a serializable model: a Guid key, a name, a numeric id, a description
 * and a tag flag. Every property except the key stores the value first. Then, unless
 * IgnoreDiffFlag is set, it calls AddDiff with the property name, a type-name string and the
 * stored value.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{

	/// <summary>
	/// VLANグループモデルクラス
	/// </summary>
	[DataContract()]
	public class VlanGroup : ModelBase
	{
		/// <summary>
		/// Shared by Identifier and ElementId, whose setters never call AddDiff.
		/// </summary>
		private Guid m_Identifier;
		private string m_Name;
		/// <summary>
		/// Described by its summary as the VLAN ID. It is a plain int, 0 until set, and its setter
		/// checks no range.
		/// </summary>
		private int m_NicNumber;
		private string m_Description;
		/// <summary>
		/// False by default, so a group whose TagType was never assigned reads as the False variant
		/// named in the TagType summary.
		/// </summary>
		private bool m_TagType;

		/// <summary>
		/// VLANを一意に識別するIDを示します。
		/// </summary>
		[DataMember()]
		public override Guid ElementId
		{
			get { return Identifier;}
			set { Identifier = value;}
		}

		/// <summary>
		/// VLANを一意に識別するIDを示します。
		/// </summary>
		[DataMember()]
		public Guid Identifier
		{
			get { return m_Identifier; }
			set { m_Identifier = value; }
		}

		/// <summary>
		/// VLAN名を示します。
		/// </summary>
		[DataMember()]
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
		/// VLAN IDを示します。
		/// </summary>
		[DataMember()]
		public int NicNumber
		{
			get { return m_NicNumber; }
			set
			{
				m_NicNumber = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("NicNumber", "System.Int32", m_NicNumber);
				}
			}
		}

		/// <summary>
		/// 説明を示します。
		/// </summary>
		[DataMember()]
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
		/// Tagの種類を示します。
		/// True::Tag
		/// False::IntracellularTag
		/// </summary>
		[DataMember()]
		public bool TagType
		{
			get { return m_TagType; }
			set
			{
				m_TagType = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("TagType", "System.Boolean", m_TagType);
				}
			}
		}
	}
}
