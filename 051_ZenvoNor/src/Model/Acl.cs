/*
 * Holds one access-control entry as a serializable model: a Guid key plus a name, a number, a
 * direction type and a description. Name, Number, Type and Description each store the new value
 * first. Then, unless the inherited IgnoreDiffFlag is set, each passes its property name, a
 * type-name string and the stored value to AddDiff. A caller that wants to fill an entry without
 * recording changes must raise that flag before assigning.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model
{
	/// <summary>
	/// L3スイッチ(ASA)ACEモデルクラス
	/// </summary>
	[DataContract]
	public class Acl : ModelBase
	{
		/// <summary>
		/// Backs both Identifier and ElementId, and neither of their setters passes a change of it
		/// to AddDiff.
		/// </summary>
		private Guid m_Identifier;
		private string m_Name;
		private int m_Number;
		private AclType m_Type;
		private string m_Description;

		/// <summary>
		/// L3スイッチ(ASA)ACEを一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			get { return Identifier;}
			set { Identifier = value;}
		}
		/// <summary>
		/// L3スイッチ(ASA)ACEを一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public Guid Identifier
		{
			get { return m_Identifier; }
			set { m_Identifier = value; }
		}

		/// <summary>
		/// 名称を示します。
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
		/// 番号を示します。
		/// </summary>
		[DataMember]
		public int Number
		{
			get { return m_Number; }
			set
			{
				m_Number = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Number", "System.Int32", m_Number);
				}
			}
		}

		/// <summary>
		/// 種別を示します。
		/// 1::IN
		/// 2::OUT
		/// </summary>
		[DataMember]
		public AclType Type
		{
			get { return m_Type; }
			set
			{
				m_Type = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Type", "AclType", m_Type);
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
	}
}
