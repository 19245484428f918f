using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>サービス設定</summary>
	[DataContract]
	public class OsServiceSetting: ModelBase
	{
		/// <summary>データ要素の識別子</summary>
		private Guid m_Identifier;
		/// <summary>データ要素の識別子</summary>
		[DataMember]
		public override Guid ElementId { get { return Identifier; } set { Identifier = value; } }
		/// <summary>データ要素の識別子</summary>
		[DataMember]
		public Guid Identifier { get { return this.m_Identifier; } set { this.m_Identifier = value; } }

		/// <summary>マシン識別子</summary>
		private Guid m_MachineId;
		/// <summary>マシン識別子</summary>
		[DataMember]
		public Guid MachineId { get { return this.m_MachineId; } set { this.m_MachineId = value; if (!IgnoreDiffFlag) AddDiff("MachineId", typeof(Guid).FullName, this.m_MachineId); } }

		/// <summary>サービス名</summary>
		private String m_Name;
		/// <summary>サービス名</summary>
		[DataMember]
		public String Name { get { return this.m_Name; } set { this.m_Name = value; if (!IgnoreDiffFlag) AddDiff("Name", typeof(String).FullName, this.m_Name); } }

		/// <summary>サービス表示名</summary>
		private String m_DisplayName;
		/// <summary>サービス表示名</summary>
		[DataMember]
		public String DisplayName { get { return this.m_DisplayName; } set { this.m_DisplayName = value; if (!IgnoreDiffFlag) AddDiff("DisplayName", typeof(String).FullName, this.m_DisplayName); } }

		/// <summary>起動タイプ</summary>
		private ServiceStartupType m_StartupType;
		/// <summary>起動タイプ</summary>
		[DataMember]
		public ServiceStartupType StartupType { get { return this.m_StartupType; } set { this.m_StartupType = value; if (!IgnoreDiffFlag) AddDiff("StartupType", "ServiceStartupType", this.m_StartupType); } }

		/// <summary>サービスが起動起動完了し動作状態になるまで待つか</summary>
		private Boolean m_WaitForStartup;
		/// <summary>サービスが起動起動完了し動作状態になるまで待つか</summary>
		[DataMember]
		public Boolean WaitForStartup { get { return this.m_WaitForStartup; } set { this.m_WaitForStartup = value; if (!IgnoreDiffFlag) AddDiff("WaitForStartup", typeof(Boolean).FullName, this.m_WaitForStartup); } }

	}
}
