using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>配置ファイルパーミッション</summary>
	[DataContract]
	public class DeployFilePermission: ModelBase
	{
		/// <summary>データ要素の識別子</summary>
		private Guid m_Identifier;
		/// <summary>データ要素の識別子</summary>
		[DataMember]
		public override Guid ElementId { get { return Identifier; } set { Identifier = value; } }
		/// <summary>データ要素の識別子</summary>
		[DataMember]
		public Guid Identifier { get { return this.m_Identifier; } set { this.m_Identifier = value; } }

		/// <summary>シナリオ識別子</summary>
		private Guid m_ScenarioImageId;
		/// <summary>シナリオ識別子</summary>
		[DataMember]
		public Guid ScenarioImageId { get { return this.m_ScenarioImageId; } set { this.m_ScenarioImageId = value; if (!IgnoreDiffFlag) AddDiff("ScenarioImageId", typeof(Guid).FullName, this.m_ScenarioImageId); } }

		/// <summary>ターゲットマシン識別子</summary>
		private Guid m_TargetId;
		/// <summary>ターゲットマシン識別子</summary>
		[DataMember]
		public Guid TargetId { get { return this.m_TargetId; } set { this.m_TargetId = value; if (!IgnoreDiffFlag) AddDiff("TargetId", typeof(Guid).FullName, this.m_TargetId); } }

		/// <summary>シナリオポイント</summary>
		private ScenarioPoint m_ScenarioPoint;
		/// <summary>シナリオポイント</summary>
		[DataMember]
		public ScenarioPoint ScenarioPoint { get { return this.m_ScenarioPoint; } set { this.m_ScenarioPoint = value; if (!IgnoreDiffFlag) AddDiff("ScenarioPoint", "ScenarioPoint", this.m_ScenarioPoint); } }

		/// <summary>優先順位</summary>
		private Int32 m_Priority;
		/// <summary>優先順位</summary>
		[DataMember]
		public Int32 Priority { get { return this.m_Priority; } set { this.m_Priority = value; if (!IgnoreDiffFlag) AddDiff("Priority", typeof(Int32).FullName, this.m_Priority); } }

		/// <summary>配置ファイルの配置パス</summary>
		private String m_DeployPath;
		/// <summary>配置ファイルの配置パス</summary>
		[DataMember]
		public String DeployPath { get { return this.m_DeployPath; } set { this.m_DeployPath = value; if (!IgnoreDiffFlag) AddDiff("DeployPath", typeof(String).FullName, this.m_DeployPath); } }

		/// <summary>配置ファイル操作対象</summary>
		private DeployFileType m_OperationType;
		/// <summary>配置ファイル操作対象</summary>
		[DataMember]
		public DeployFileType OperationType { get { return this.m_OperationType; } set { this.m_OperationType = value; if (!IgnoreDiffFlag) AddDiff("OperationType", "DeployFileType", this.m_OperationType); } }

		/// <summary>配置ファイルOS種別</summary>
		private OperatingSystemType m_OperatingSystemType;
		/// <summary>配置ファイルOS種別</summary>
		[DataMember]
		public OperatingSystemType OperatingSystemType { get { return this.m_OperatingSystemType; } set { this.m_OperatingSystemType = value; if (!IgnoreDiffFlag) AddDiff("OperatingSystemType", "OperatingSystemType", this.m_OperatingSystemType); } }

		/// <summary>配置ファイルユーザー名</summary>
		private String m_UserName;
		/// <summary>配置ファイルユーザー名</summary>
		[DataMember]
		public String UserName { get { return this.m_UserName; } set { this.m_UserName = value; if (!IgnoreDiffFlag) AddDiff("UserName", typeof(String).FullName, this.m_UserName); } }

		/// <summary>ファイルのパーミッション情報</summary>
		private Int32 m_FilePermission;
		/// <summary>ファイルのパーミッション情報</summary>
		[DataMember]
		public Int32 FilePermission { get { return this.m_FilePermission; } set { this.m_FilePermission = value; if (!IgnoreDiffFlag) AddDiff("FilePermission", typeof(Int32).FullName, this.m_FilePermission); } }

		/// <summary>ディレクトリのパーミッション情報</summary>
		private Int32 m_DirectoryPermission;
		/// <summary>ディレクトリのパーミッション情報</summary>
		[DataMember]
		public Int32 DirectoryPermission { get { return this.m_DirectoryPermission; } set { this.m_DirectoryPermission = value; if (!IgnoreDiffFlag) AddDiff("DirectoryPermission", typeof(Int32).FullName, this.m_DirectoryPermission); } }

	}
}
