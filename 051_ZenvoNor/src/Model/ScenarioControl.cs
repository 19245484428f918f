/*
 * Holds serializable scenario data in three shapes. Scenario extends ModelBase and, in most
 * setters, hands the property name, a type-name string and the new value to the inherited AddDiff
 * unless the inherited IgnoreDiffFlag is set. ScenarioAssignment also extends ModelBase, but its
 * setters only store values, and its ElementId is mapped onto TargetId. ScenarioSetting groups a
 * list of Scenario objects under a scenario point, source and source id. Both members that hold an
 * object or list rebuild an empty instance when their field is null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	#region Scenario
	/// <summary>
	/// Identifier, and through it ElementId, plus AccessHistory are the only members whose setters
	/// skip AddDiff; every other setter reports after storing, so a change to the identifier itself
	/// never reaches the diff calls.
	/// </summary>
	[DataContract]
	public class Scenario : ModelBase
	{
		#region Field

		private Guid m_Identifier;
		private Guid m_Uuid;
		private string m_Name;
		private string m_Location;
		private ScenarioType m_Type;
		private Guid m_DuplicateId;
		private int m_Cost;
		private string m_ManagedName;
		private string m_Description;
		private ManagedStatus m_ManagedStatus;
		private TargetScope m_TargetScope;
		private ScenarioPolicy m_ScenarioPolicy;
		private Guid m_MachineId;
		private Guid m_ScenarioImageId;
		private string m_Path;
		private ManagedSubStatus m_ManagedSubStatus;
		private ResourcePoolType m_ResourcePoolType;
		private string m_TenantId;
		private Guid m_UniversalIdentifier;
		/// <summary>
		/// Starts non-null, but the AccessHistory setter accepts null, which is why the getter
		/// checks again.
		/// </summary>
		private ScenarioAccessHistory m_AccessHistory = new ScenarioAccessHistory();

		#endregion

		#region Method

		/// <summary>
		/// 複数操作対象時のアクセス情報を扱う場合に指定する
		/// </summary>
		[DataMember]
		public ScenarioAccessHistory AccessHistory
		{
			get
			{
				// DataContractSerializer does not run field initializers when it creates an
				// instance, and a caller may assign null, so the getter creates an empty history
				// on demand; reads therefore never yield null, and such a read also replaces the
				// stored null.
				if (m_AccessHistory == null)
				{
					m_AccessHistory = new ScenarioAccessHistory();
				}
				return m_AccessHistory;
			}
			set
			{
				m_AccessHistory = value;
			}
		}

		#endregion
		#region Property

		/// <summary>
		/// Element id is copy "Identifier" property.
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			// Reads and writes go straight through Identifier, so ElementId and Identifier can
			// never disagree, and setting either one skips AddDiff.
			get
			{
				return Identifier;
			}
			set
			{
				Identifier = value;
			}
		}
		/// <summary>
		/// システム連携ID(ID_SYS_COOPERATE)
		/// </summary>
		[DataMember]
		public Guid Identifier
		{
			get
			{
				return m_Identifier;
			}
			set
			{
				m_Identifier = value;
			}
		}
		/// <summary>
		/// UUID(UUID)
		/// </summary>
		[DataMember]
		public Guid Uuid
		{
			get
			{
				return m_Uuid;
			}
			set
			{
				m_Uuid = value;
				// The value argument is the field after assignment, so the new value is reported.
				// In every setter of this class the first string matches the property name and the
				// second names its type, with System types fully qualified ('System.Guid') and
				// enums by short name ('ScenarioType'). Keep the same three-part call when adding
				// properties.
				if (!IgnoreDiffFlag) { AddDiff("Uuid", "System.Guid", m_Uuid); }
			}
		}
		/// <summary>
		/// シナリオ名(NM_SCENARIO)
		/// </summary>
		[DataMember]
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
				if (!IgnoreDiffFlag) { AddDiff("Name", "System.String", m_Name); }
			}
		}
		/// <summary>
		/// シナリオ格納先(ST_PATH_SCENARIO)
		/// </summary>
		[DataMember]
		public string Location
		{
			get
			{
				return m_Location;
			}
			set
			{
				m_Location = value;
				if (!IgnoreDiffFlag) { AddDiff("Location", "System.String", m_Location); }
			}
		}
		/// <summary>
		/// シナリオ種別(FL_SCENARIO)
		/// </summary>
		[DataMember]
		public ScenarioType Type
		{
			get
			{
				return m_Type;
			}
			set
			{
				m_Type = value;
				if (!IgnoreDiffFlag) { AddDiff("Type", "ScenarioType", m_Type); }
			}
		}
		/// <summary>
		/// 複製元シナリオ識別子(ID_SCENARIO_DUPLICATE)
		/// </summary>
		[DataMember]
		public Guid DuplicateId
		{
			get
			{
				return m_DuplicateId;
			}
			set
			{
				m_DuplicateId = value;
				if (!IgnoreDiffFlag) { AddDiff("DuplicateId", "System.Guid", m_DuplicateId); }
			}
		}
		/// <summary>
		/// シナリオのコスト(VL_COST)
		/// </summary>
		[DataMember]
		public int Cost
		{
			get
			{
				return m_Cost;
			}
			set
			{
				m_Cost = value;
				// Cost is an int reported as 'System.Int32'; there is no range check here, so a
				// negative or zero cost is stored and reported as given.
				if (!IgnoreDiffFlag) { AddDiff("Cost", "System.Int32", m_Cost); }
			}
		}
		/// <summary>
		/// システム独自管理名(NM_MANAGED)
		/// </summary>
		[DataMember]
		public string ManagedName
		{
			get
			{
				return m_ManagedName;
			}
			set
			{
				m_ManagedName = value;
				if (!IgnoreDiffFlag) { AddDiff("ManagedName", "System.String", m_ManagedName); }
			}
		}
		/// <summary>
		/// 説明(DC_SCENARIO)
		/// </summary>
		[DataMember]
		public string Description
		{
			get
			{
				return m_Description;
			}
			set
			{
				m_Description = value;
				if (!IgnoreDiffFlag) { AddDiff("Description", "System.String", m_Description); }
			}
		}
		/// <summary>
		/// システム独自管理情報のステータス(ST_MANAGED)
		/// </summary>
		[DataMember]
		public ManagedStatus ManagedStatus
		{
			get
			{
				return m_ManagedStatus;
			}
			set
			{
				m_ManagedStatus = value;
				if (!IgnoreDiffFlag) { AddDiff("ManagedStatus", "ManagedStatus", m_ManagedStatus); }
			}
		}
		/// <summary>
		/// ターゲットスコープ(ID_TARGET_SCOPE)
		/// </summary>
		[DataMember]
		public TargetScope TargetScope
		{
			get
			{
				return m_TargetScope;
			}
			set
			{
				m_TargetScope = value;
				if (!IgnoreDiffFlag) { AddDiff("TargetScope", "TargetScope", m_TargetScope); }
			}
		}
		/// <summary>
		/// シナリオのポリシー(FL_POLICY)
		/// </summary>
		[DataMember]
		public ScenarioPolicy ScenarioPolicy
		{
			get
			{
				return m_ScenarioPolicy;
			}
			set
			{
				m_ScenarioPolicy = value;
				if (!IgnoreDiffFlag) { AddDiff("ScenarioPolicy", "ScenarioPolicy", m_ScenarioPolicy); }
			}
		}
		/// <summary>
		/// 仮想サーバー識別子(ID_SERVER)
		/// </summary>
		[DataMember]
		public Guid MachineId
		{
			get
			{
				return m_MachineId;
			}
			set
			{
				m_MachineId = value;
				if (!IgnoreDiffFlag) { AddDiff("MachineId", "System.Guid", m_MachineId); }
			}
		}
		/// <summary>
		/// シナリオイメージ識別子(ID_SCENARIO_IMAGE)
		/// </summary>
		[DataMember]
		public Guid ScenarioImageId
		{
			get
			{
				return m_ScenarioImageId;
			}
			set
			{
				m_ScenarioImageId = value;
				if (!IgnoreDiffFlag) { AddDiff("ScenarioImageId", "System.Guid", m_ScenarioImageId); }
			}
		}
		/// <summary>
		/// シナリオパス(ST_PATH_MC_SCENARIO)
		/// </summary>
		[DataMember]
		public string Path
		{
			get
			{
				return m_Path;
			}
			set
			{
				m_Path = value;
				if (!IgnoreDiffFlag) { AddDiff("Path", "System.String", m_Path); }
			}
		}
		/// <summary>
		/// システム独自管理情報のサブステータス
		/// </summary>
		[DataMember]
		public ManagedSubStatus ManagedSubStatus
		{
			get { return m_ManagedSubStatus; }
			set
			{
				m_ManagedSubStatus = value;
				if (!IgnoreDiffFlag) { AddDiff("ManagedSubStatus", "ManagedSubStatus", m_ManagedSubStatus); }
			}
		}
		/// <summary>
		/// リソースプール種別
		/// </summary>
		[DataMember]
		public ResourcePoolType ResourcePoolType
		{
			get { return m_ResourcePoolType; }
			set
			{
				m_ResourcePoolType = value;
				if (!IgnoreDiffFlag) { AddDiff("ResourcePoolType", "ResourcePoolType", m_ResourcePoolType); }
			}
		}
		/// <summary>
		/// テナント識別子
		/// </summary>
		[DataMember]
		public string TenantId
		{
			get { return m_TenantId; }
			set
			{
				m_TenantId = value;
				if (!IgnoreDiffFlag) { AddDiff("TenantId", "System.String", m_TenantId); }
			}
		}
		/// <summary>
		/// 全体で一意となるID
		/// </summary>
		[DataMember]
		public Guid UniversalIdentifier
		{
			get { return m_UniversalIdentifier; }
			set
			{
				m_UniversalIdentifier = value;
				if (!IgnoreDiffFlag) { AddDiff("UniversalIdentifier", "System.Guid", m_UniversalIdentifier); }
			}
		}

		#endregion
	}

	#endregion

	#region ScenarioAssignment
	/// <summary>
	/// Unlike Scenario, none of these setters call AddDiff, so changes to an assignment are only
	/// stored, never reported; ElementId is mapped onto TargetId rather than a separate field.
	/// </summary>
	[DataContract]
	public class ScenarioAssignment : ModelBase
	{
		#region Field

		private Guid m_TargetId;
		private string m_TargetName;
		private ProfileSource m_Source;
		private int m_Priority;
		private ScenarioPoint m_ScenarioPoint;
		private string m_TargetPath;
		private Guid m_ParentId;

		#endregion

		#region Property

		/// <summary>
		/// ターゲット識別子(ID_SERVER_SCENARIO or ID_VM_SCENARIO)
		/// </summary>
		[DataMember]
		public Guid TargetId
		{
			get
			{
				return m_TargetId;
			}
			set
			{
				m_TargetId = value;
			}
		}
		/// <summary>
		/// ターゲット名(NM_SERVER_DEFINITION or NM_VM)
		/// </summary>
		[DataMember]
		public string TargetName
		{
			get
			{
				return m_TargetName;
			}
			set
			{
				m_TargetName = value;
			}
		}
		/// <summary>
		/// シナリオ契機(FL_SOURCE)
		/// </summary>
		[DataMember]
		public ProfileSource Source
		{
			get
			{
				return m_Source;
			}
			set
			{
				m_Source = value;
			}
		}
		/// <summary>
		/// 優先順位(CD_PRIORITY)
		/// </summary>
		[DataMember]
		public int Priority
		{
			get
			{
				return m_Priority;
			}
			set
			{
				m_Priority = value;
			}
		}
		[DataMember]
		public ScenarioPoint ScenarioPoint
		{
			get
			{
				return m_ScenarioPoint;
			}
			set
			{
				m_ScenarioPoint = value;
			}
		}
		[DataMember]
		public string TargetPath
		{
			get
			{
				return m_TargetPath;
			}
			set
			{
				m_TargetPath = value;
			}
		}
		[DataMember]
		public Guid ParentId
		{
			get
			{
				return m_ParentId;
			}
			set
			{
				m_ParentId = value;
			}
		}
		/// <summary>
		/// Same mapping pattern as Scenario.ElementId but onto TargetId, so setting ElementId
		/// changes the target the assignment points at.
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			get
			{
				return TargetId;
			}
			set
			{
				TargetId = value;
			}
		}

		#endregion
	}

	#endregion

	#region ScenarioSetting

	/// <summary>
	/// Plain data contract outside ModelBase, so it does no diff reporting; its auto-properties
	/// store values as given.
	/// </summary>
	[DataContract]
	public class ScenarioSetting
	{
		#region Property

		[DataMember]
		public ScenarioPoint ScenarioPoint
		{
			get;
			set;
		}
		[DataMember]
		public ProfileSource Source
		{
			get;
			set;
		}
		[DataMember]
		public Guid SourceId
		{
			get;
			set;
		}
		/// <summary>
		/// The initializer covers normal construction; the getter below covers instances created by
		/// deserialization.
		/// </summary>
		private List<Scenario> m_Scenarios = new List<Scenario>();
		[DataMember]
		public IList<Scenario> Scenarios
		{
			get
			{
				// Lets callers add to Scenarios without a null check, even right after
				// deserialization has left the field unset.
				if (m_Scenarios == null)
				{
					m_Scenarios = new List<Scenario>();
				}
				return m_Scenarios;
			}
			set
			{
				// The setter never keeps the caller's collection: it copies each element into a
				// new List, so later changes to the passed collection do not show here, while the
				// Scenario objects themselves are shared references. Null yields an empty list;
				// for example, assigning an array of two scenarios gives a two-item list, with
				// duplicates kept.
				m_Scenarios = new List<Scenario>();
				if (value != null)
				{
					foreach (var item in value)
					{
						m_Scenarios.Add(item);
					}
				}
			}
		}

		#endregion
	}

	#endregion
}
