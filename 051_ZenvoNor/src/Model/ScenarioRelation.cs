using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Scenario linkage information
	/// </summary>
	[DataContract]
	public class ScenarioRelation : ModelBase
	{
		#region Constructor

		/// <summary>
		/// An empty relation, filled from a row by the relation table adapters.
		/// </summary>
		public ScenarioRelation() { }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="elementId">Scenario ID</param>
		/// <param name="targetId">Target ID</param>
		public ScenarioRelation(Guid elementId, Guid targetId)
		{
			// The first argument becomes ScenarioId, because ElementId writes through to it.
			this.ElementId = elementId;
			this.TargetId = targetId;
		}

		#endregion

		#region Member Variables

		/// <summary>
		/// Scenario ID
		/// </summary>
		Guid m_ScenarioId = Guid.Empty;

		/// <summary>
		/// TargetID
		/// </summary>
		Guid m_TargetId = Guid.Empty;

		/// <summary>
		/// Scenario point
		/// </summary>
		ScenarioPoint m_ScenarioPoint = ScenarioPoint.None;

		/// <summary>
		/// Priority
		/// </summary>
		int m_Priority = 0;

		/// <summary>
		/// Scenario linkage/dependency information
		/// </summary>
		ScenarioRelationType m_Type = ScenarioRelationType.WaitExecution;

		/// <summary>
		/// Scenario image ID 
		/// </summary>
		Guid m_ScenarioImageId = Guid.Empty;

		/// <summary>
		/// Exclusive key
		/// </summary>
		string m_ExclusiveKey = string.Empty;

		#endregion

		#region Public Properties

		/// <summary>
		/// ID
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			// ElementId is the scenario ID, so every relation of one scenario shares the same
			// ElementId.
			get { return this.ScenarioId; }
			set { this.ScenarioId = value; }
		}

		/// <summary>
		/// Scenario ID
		/// </summary>
		[DataMember]
		public Guid ScenarioId
		{
			get { return m_ScenarioId; }
			// The setters on this class record no diffs, so changes to a relation never appear in
			// the change history.
			set { m_ScenarioId = value; }
		}

		/// <summary>
		/// Target ID
		/// </summary>
		[DataMember]
		public Guid TargetId
		{
			get { return m_TargetId; }
			set { m_TargetId = value; }
		}

		/// <summary>
		/// Scenario point
		/// </summary>
		[DataMember]
		public ScenarioPoint ScenarioPoint
		{
			get { return m_ScenarioPoint; }
			set { m_ScenarioPoint = value; }
		}

		/// <summary>
		/// Priority
		/// </summary>
		[DataMember]
		public int Priority
		{
			get { return m_Priority; }
			set { m_Priority = value; }
		}

		/// <summary>
		/// Scenario linkage / Dependency information
		/// </summary>
		[DataMember]
		public ScenarioRelationType Type
		{
			// The default is WaitExecution, not a None value, so a relation built with the
			// two-argument constructor is already of that type.
			get { return m_Type; }
			set { m_Type = value; }
		}

		/// <summary>
		/// Scenario image ID
		/// </summary>
		[DataMember]
		public Guid ScenarioImageId
		{
			get { return m_ScenarioImageId; }
			set { m_ScenarioImageId = value; }
		}

		/// <summary>
		/// Exclusive key
		/// </summary>
		[DataMember]
		public string ExclusiveKey
		{
			get { return m_ExclusiveKey; }
			set { m_ExclusiveKey = value; }
		}

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="scenarioId">Scenario ID</param>
		/// <param name="targetId">Target ID</param>
		/// <param name="scenarioPoint">Scenario point</param>
		/// <param name="priority">Priority</param>
		/// <param name="relationType">Scenario linkage / Dependency information</param>
		/// <param name="scenarioImageId">Scenario image ID</param>
		public ScenarioRelation(
			Guid scenarioId, Guid targetId, ScenarioPoint scenarioPoint,
			int priority, ScenarioRelationType relationType, Guid scenarioImageId)
			: this(scenarioId, targetId)
		{
			// The two-argument constructor runs first and sets the IDs; these assignments then
			// fill in the remaining fields. ExclusiveKey stays empty.
			this.ScenarioPoint = scenarioPoint;
			this.Priority = priority;
			this.Type = relationType;
			this.ScenarioImageId = scenarioImageId;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="scenarioId">Scenario ID</param>
		/// <param name="targetId">Target ID</param>
		/// <param name="scenarioPoint">Scenario point</param>
		/// <param name="priority">Priority</param>
		/// <param name="relationType">Scenario linkage / Dependency information</param>
		/// <param name="scenarioImageId">Scenario image ID</param>
		/// <param name="exclusiveKey">Exclusive key</param>
		public ScenarioRelation(
			Guid scenarioId, Guid targetId, ScenarioPoint scenarioPoint,
			int priority, ScenarioRelationType relationType, Guid scenarioImageId, string exclusiveKey)
			: this(scenarioId, targetId, scenarioPoint, priority, relationType,scenarioImageId)
		{
			// This constructor adds only the exclusive key; all other fields come through the
			// six-argument constructor. A null key is stored as given.
			this.ExclusiveKey = exclusiveKey;
		}
	}
}
