using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Scenario image
	/// </summary>
	[DataContract]
	public partial class ScenarioImage : ModelBase
	{
		#region Member variable

		/// <summary>
		/// Image ID
		/// </summary>
		Guid m_Identifier = Guid.Empty;

		/// <summary>
		/// Scenario ID
		/// </summary>
		Guid m_ScenarioId = Guid.Empty;

		/// <summary>
		/// Image name
		/// </summary>
		string m_Name = string.Empty;

		/// <summary>
		/// Size
		/// </summary>
		int m_Size = 0;

		/// <summary>
		/// Usage rate
		/// </summary>
		int m_Usage = 0;

		/// <summary>
		/// Format type
		/// </summary>
		FormatType m_FormatType = 0;

		/// <summary>
		/// Storage host name
		/// </summary>
		string m_HostName = string.Empty;

		/// <summary>
		/// Storage location
		/// </summary>
		string m_Location = string.Empty;

		/// <summary>
		/// Directory path
		/// </summary>
		string m_Path = string.Empty;

		/// <summary>
		/// Number of generation
		/// </summary>
		int m_GenerationNumber = 0;

		/// <summary>
		/// Machine name of master server
		/// </summary>
		string m_MasterMachineName = string.Empty;

		/// <summary>
		/// Snapshot name
		/// </summary>
		string m_SnapshotName = string.Empty;

		/// <summary>
		/// Create time
		/// </summary>
		DateTime m_CreateTime = DateTime.MinValue;

		/// <summary>
		/// Description
		/// </summary>
		string m_Description = string.Empty;

		/// <summary>
		/// Fixed replica flag
		/// </summary>
		bool m_FixedReplicaFlag = false;

		/// <summary>
		/// The password of the master server
		/// </summary>
		string m_MasterMachinePassword = string.Empty;

		/// <summary>
		/// Vm mode
		/// </summary>
		bool m_VmMode = false;

		/// <summary>
		/// Universal identifier
		/// </summary>
		Guid m_UniversalIdentifier = Guid.Empty;

		/// <summary>
		/// Backup image type
		/// </summary>
		BackupImageType m_BackupImageType = BackupImageType.None;

		#endregion

		#region IModelElementProperty(has implementation), IModelElement(abstract) members

		/// <summary>
		/// ID
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			// ElementId forwards to Identifier, which serves as the image key; UniversalIdentifier
			// is a separate value with its own diff.
			get { return Identifier; }
			set { Identifier = value; }
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Image ID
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
		/// Scenario ID
		/// </summary>
		[DataMember]
		public Guid ScenarioId
		{
			get { return m_ScenarioId; }
			set
			{
				m_ScenarioId = value;
				if (!IgnoreDiffFlag)
					AddDiff("ScenarioId", "System.Guid", m_ScenarioId);
			}
		}

		/// <summary>
		/// Image name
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
		/// Size
		/// </summary>
		[DataMember]
		public int Size
		{
			get { return m_Size; }
			set
			{
				// Size and Usage are plain ints and accept any value, including negative values,
				// with no clamping.
				m_Size = value;
				if (!IgnoreDiffFlag)
					AddDiff("Size", "System.Int32", m_Size);
			}
		}

		/// <summary>
		/// Usage rate
		/// </summary>
		[DataMember]
		public int Usage
		{
			get { return m_Usage; }
			set
			{
				m_Usage = value;
				if (!IgnoreDiffFlag)
					AddDiff("Usage", "System.Int32", m_Usage);
			}
		}

		/// <summary>
		/// Format type
		/// </summary>
		[DataMember]
		public FormatType FormatType
		{
			get { return m_FormatType; }
			set
			{
				// The field starts as 0 and not as a named member, so a new image holds whatever
				// FormatType has at value 0.
				m_FormatType = value;
				if (!IgnoreDiffFlag)
					AddDiff("FormatType", "FormatType", m_FormatType);
			}
		}

		/// <summary>
		/// Storage host name
		/// </summary>
		[DataMember]
		public string HostName
		{
			get { return m_HostName; }
			set
			{
				m_HostName = value;
				if (!IgnoreDiffFlag)
					AddDiff("HostName", "System.String", m_HostName);
			}
		}

		/// <summary>
		/// Storage location
		/// </summary>
		[DataMember]
		public string Location
		{
			get { return m_Location; }
			set
			{
				m_Location = value;
				if (!IgnoreDiffFlag)
					AddDiff("Location", "System.String", m_Location);
			}
		}

		/// <summary>
		/// Directory path
		/// </summary>
		[DataMember]
		public string Path
		{
			get { return m_Path; }
			set
			{
				m_Path = value;
				if (!IgnoreDiffFlag)
					AddDiff("Path", "System.String", m_Path);
			}
		}

		/// <summary>
		/// Number of generation
		/// </summary>
		[DataMember]
		public int GenerationNumber
		{
			get { return m_GenerationNumber; }
			set
			{
				// GenerationNumber accepts any int; nothing here keeps it increasing from one
				// image to the next.
				m_GenerationNumber = value;
				if (!IgnoreDiffFlag)
					AddDiff("GenerationNumber", "System.Int32", m_GenerationNumber);
			}
		}

		/// <summary>
		/// Machine name of master server
		/// </summary>
		[DataMember]
		public string MasterMachineName
		{
			get { return m_MasterMachineName; }
			set
			{
				m_MasterMachineName = value;
				if (!IgnoreDiffFlag)
					AddDiff("MasterMachineName", "System.String", m_MasterMachineName);
			}
		}

		/// <summary>
		/// Snapshot name
		/// </summary>
		[DataMember]
		public string SnapshotName
		{
			get { return m_SnapshotName; }
			set
			{
				m_SnapshotName = value;
				if (!IgnoreDiffFlag)
					AddDiff("SnapshotName", "System.String", m_SnapshotName);
			}
		}

		/// <summary>
		/// Create time
		/// </summary>
		[DataMember]
		public DateTime CreateTime
		{
			get { return m_CreateTime; }
			set
			{
				// The default is DateTime.MinValue, so an image whose CreateTime was never set can
				// be told apart by comparing with that value.
				m_CreateTime = value;
				if (!IgnoreDiffFlag)
					AddDiff("CreateTime", "System.DateTime", m_CreateTime);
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

		/// <summary>
		/// Fixed replica flag
		/// </summary>
		[DataMember]
		public bool FixedReplicaFlag
		{
			get { return m_FixedReplicaFlag; }
			set
			{
				m_FixedReplicaFlag = value;
				if (!IgnoreDiffFlag)
					AddDiff("FixedReplicaFlag", "System.Boolean", m_FixedReplicaFlag);
			}
		}

		/// <summary>
		/// The password of the master server
		/// </summary>
		[DataMember]
		public string MasterMachinePassword
		{
			get { return m_MasterMachinePassword; }
			set
			{
				// The master server password is kept as plain text and passed to AddDiff, so the
				// diff record carries the same string.
				m_MasterMachinePassword = value;
				if (!IgnoreDiffFlag)
					AddDiff("MasterMachinePassword", "System.String", m_MasterMachinePassword);
			}
		}

		/// <summary>
		/// Vm mode
		/// </summary>
		[DataMember]
		public bool VmMode
		{
			get { return m_VmMode; }
			set
			{
				m_VmMode = value;
				if (!IgnoreDiffFlag)
					AddDiff("VmMode", "System.Boolean", m_VmMode);
			}
		}

		/// <summary>
		/// Universal identifier
		/// </summary>
		[DataMember]
		public Guid UniversalIdentifier
		{
			get { return m_UniversalIdentifier; }
			set
			{
				// Changing UniversalIdentifier is recorded as a diff, unlike changing Identifier,
				// which is never recorded.
				m_UniversalIdentifier = value;
				if (!IgnoreDiffFlag)
					AddDiff("UniversalIdentifier", "System.Guid", m_UniversalIdentifier);
			}
		}

		/// <summary>
		/// Backup image type
		/// </summary>
		[DataMember]
		public BackupImageType BackupImageType
		{
			get { return m_BackupImageType; }
			set
			{
				// The diff is recorded under the short enum type name "BackupImageType".
				m_BackupImageType = value;
				if (!IgnoreDiffFlag)
					AddDiff("BackupImageType", "BackupImageType", m_BackupImageType);
			}
		}
		#endregion
	}
}
