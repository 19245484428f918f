/*
 * Holds a serializable virtual network scope: setting Name or Description records a change through
 * AddDiff unless IgnoreDiffFlag is set, while the identifiers and both lists are stored without
 * recording. ExternalId has no DataMember, so it is not serialized. Neither list getter returns
 * null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>仮想ネットワークスコープ</summary>
	[DataContract]
	public class VirtualNetworkScope: ModelBase
	{
		/// <summary>データ要素の識別子</summary>
		private Guid m_Identifier;
		/// <summary>データ要素の識別子</summary>
		[DataMember]
		public override Guid ElementId { get { return Identifier; } set { Identifier = value; } }
		/// <summary>データ要素の識別子</summary>
		[DataMember]
		public Guid Identifier { get { return this.m_Identifier; } set { this.m_Identifier = value; } }

		/// <summary>名称</summary>
		private String m_Name;
		/// <summary>名称</summary>
		[DataMember]
		public String Name { get { return this.m_Name; } set { this.m_Name = value; if (!IgnoreDiffFlag) AddDiff("Name", typeof(String).FullName, this.m_Name); } }

		/// <summary>説明</summary>
		private String m_Description;
		/// <summary>説明</summary>
		[DataMember]
		public String Description { get { return this.m_Description; } set { this.m_Description = value; if (!IgnoreDiffFlag) AddDiff("Description", typeof(String).FullName, this.m_Description); } }

		/// <summary>外部管理用のID</summary>
		private String m_ExternalId;
		/// <summary>外部管理用のID</summary>
		public String ExternalId { get { return this.m_ExternalId; } set { this.m_ExternalId = value; } }

		/// <summary>
		/// DataContractSerializer skips field initializers when deserializing, so the getter below
		/// also guards against null.
		/// </summary>
		private IList<PhysicalGroup> m_DatacenterList = new List<PhysicalGroup>();
		/// <summary>データセンターリスト</summary>
		[DataMember]
		public IList<PhysicalGroup> DatacenterList {
			get
			{
				// Also covers a caller assigning null through the public setter below.
				if (m_DatacenterList == null) {
					m_DatacenterList = new List<PhysicalGroup>();
				}
				return this.m_DatacenterList;
			}
			set { this.m_DatacenterList = value; }
		}

		private IList<OverlayVlanSetting> m_VxlanList = new List<OverlayVlanSetting>();
		/// <summary>VXLAN設定リスト</summary>
		[DataMember]
		public IList<OverlayVlanSetting> VxlanList
		{
			get
			{
				if (m_VxlanList == null) {
					m_VxlanList = new List<OverlayVlanSetting>();
				}
				return this.m_VxlanList;
			}
			// The setter is private, so callers edit the list returned by the getter instead of
			// replacing it.
			private set { this.m_VxlanList = value; }
		}

	}
}
