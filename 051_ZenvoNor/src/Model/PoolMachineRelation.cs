using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Relation info of machine and server pool
	/// </summary>
	[DataContract]
	public class PoolMachineRelation : ModelBase
	{
		#region Constructor

		/// <summary>
		/// An empty relation, filled from a row by the relation table adapters.
		/// </summary>
		public PoolMachineRelation() { }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="elementId">Server pool ID</param>
		/// <param name="machineId">Machine ID</param>
		public PoolMachineRelation(Guid elementId, Guid machineId)
		{
			// The first argument becomes the server pool ID, because ElementId writes through to
			// ServerGroupId.
			this.ElementId = elementId;
			this.MachineId = machineId;
		}

		#endregion

		#region Member Variable

		/// <summary>
		/// Server pool identifier
		/// </summary>
		Guid m_ServerGroupId = Guid.Empty;

		/// <summary>
		/// Machine ID
		/// </summary>
		Guid m_MachineId = Guid.Empty;

		#endregion

		#region Public Properties

		/// <summary>
		/// ID
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			// ElementId is the pool ID and not a key of its own, so many relations can share one
			// ElementId, one for each machine.
			get { return this.ServerGroupId; }
			set { this.ServerGroupId = value; }
		}

		/// <summary>
		/// Server pool ID
		/// </summary>
		[DataMember]
		public Guid ServerGroupId
		{
			get { return m_ServerGroupId; }
			// The setters on this class record no diffs, so changes to a relation never appear in
			// the change history.
			set { m_ServerGroupId = value; }
		}

		/// <summary>
		/// Machine ID
		/// </summary>
		[DataMember]
		public Guid MachineId
		{
			get { return m_MachineId; }
			set { m_MachineId = value; }
		}

		#endregion
	}
}
