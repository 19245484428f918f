/*
 * Holds one named parameter value, with a description, under a Guid key. Each setter except the
 * key's stores the string and then, unless IgnoreDiffFlag is set, calls AddDiff with the property
 * name, "System.String" and the stored value.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model
{
	/// <summary>
	/// 汎用パラメータ定義モデルクラス
	/// </summary>
	[DataContract]
	public class GeneralParameter : ModelBase
	{
		private Guid m_Identifier;
		/// <summary>
		/// Starts as an empty string, so the getter returns "" rather than null before any
		/// assignment. The initializer bypasses the setter, so no diff is recorded for it.
		/// </summary>
		private string m_ParameterKey = string.Empty;
		private string m_Value;
		private string m_Description;

		/// <summary>
		/// 汎用パラメータ定義を一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			get { return Identifier;}
			set { Identifier = value;}
		}
		/// <summary>
		/// 汎用パラメータ定義を一意に識別するIDを示します。
		/// </summary>
		[DataMember]
		public Guid Identifier
		{
			get { return m_Identifier; }
			set { m_Identifier = value; }
		}

		/// <summary>
		/// パラメータキー名を示します。
		/// </summary>
		[DataMember]
		public string ParameterKey
		{
			get { return m_ParameterKey; }
			set
			{
				m_ParameterKey = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("ParameterKey", "System.String", m_ParameterKey);
				}
			}
		}

		/// <summary>
		/// パラメータ値を示します。
		/// </summary>
		[DataMember]
		public string Value
		{
			get { return m_Value; }
			set
			{
				m_Value = value;
				if (!IgnoreDiffFlag)
				{
					AddDiff("Value", "System.String", m_Value);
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
