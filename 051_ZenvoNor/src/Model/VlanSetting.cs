/*
 * Pairs a VLAN ID with its list of UsedVlanInfo entries. The list getter replaces a null field
 * with a stored empty list, so callers always receive a list they can read or add to.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// 使用VLAN情報データクラス
	/// </summary>
	public class VlanSetting
	{

		/// <summary>
		/// VLAN IDを取得・設定します。
		/// </summary>
		[DataMember]
		public int VlanId { get; set; }

		/// <summary>
		/// 使用ネットワーク情報を取得・設定します。
		/// </summary>
		private IList<UsedVlanInfo> m_UsedVlanInfoList = new List<UsedVlanInfo>();
		[DataMember]
		public IList<UsedVlanInfo> UsedVlanInfo
		{
			get
			{
				if (m_UsedVlanInfoList == null)
				{
					m_UsedVlanInfoList = new List<UsedVlanInfo>();
				}
				return m_UsedVlanInfoList;
			}
			set { m_UsedVlanInfoList = value; }
		}
	}
	
}
