/*
 * Carries one PhysicalGroup, the SmartGroupCondition attached to it and a parent path string as
 * data-contract members. The properties only store and return their values with no validation, and
 * the group and condition start as null.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// スマートグループ詳細データクラス
	/// </summary>
	[DataContract]
	public class SmartGroupDetail
	{
		private PhysicalGroup m_Group	= null;
		private SmartGroupCondition m_Condition = null;
		private string m_ParentPath;

		/// <summary>
		/// 物理グループを取得・設定します。
		/// </summary>
		[DataMember]
		public PhysicalGroup Group
		{
			get { return m_Group; }
			set { m_Group = value; }
		}

		/// <summary>
		/// スマートグループ条件情報を取得・設定します。
		/// </summary>
		[DataMember]
		public SmartGroupCondition Condition
		{
			get { return m_Condition; }
			set { m_Condition = value; }
		}

		/// <summary>
		/// 親スマートグループのPathを取得・設定します。
		/// </summary>
		[DataMember]
		public string ParentPath
		{
			get { return m_ParentPath; }
			set { m_ParentPath = value; }
		}
	}
}
