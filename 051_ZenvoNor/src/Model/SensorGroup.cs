/*
 * Describes a sensor group as a data contract: a machine reference, an integer sensor type, a
 * description and an array of sensors. The MachineId, SensorTypeValue and Description setters pass
 * the new value to AddDiff unless IgnoreDiffFlag is set. The Identifier and SensorList setters do
 * not.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	///----------------------------------------------------------------------
	/// <summary>
	///     Sensor Group Management Information.
	/// </summary>
	///----------------------------------------------------------------------
	[DataContract]
	public class SensorGroup : ModelBase
	{
		#region "DataMembers"
		/// <summary>
		/// ElementId has no storage of its own and reads and writes Identifier, so setting either
		/// one changes both.
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			get
			{
				return Identifier;
			}
			set
			{
				 Identifier = value;
			}
		}

		private Guid m_Identifier;
		[DataMember]
		public Guid Identifier
		{
			get { return m_Identifier; }
			set { m_Identifier = value; }
		}

		private Guid m_MachineId;
		[DataMember]
		public Guid MachineId
		{
			get { return m_MachineId; }
			set { m_MachineId = value; if (!IgnoreDiffFlag) AddDiff("MachineId", "System.Guid", m_MachineId); }
		}

		private int m_SensorTypeValue;
		[DataMember]
		public int SensorTypeValue
		{
			get { return m_SensorTypeValue; }
			set { m_SensorTypeValue = value; if (!IgnoreDiffFlag) AddDiff("SensorTypeValue", "System.Int32", m_SensorTypeValue); }
		}

		private string m_Description;
		[DataMember]
		public string Description
		{
			get { return m_Description; }
			set { m_Description = value; if (!IgnoreDiffFlag) AddDiff("Description", "System.String", m_Description); }
		}

		/// <summary>
		/// The value is cast from SensorTypeValue and keeps only its low eight bits in an unchecked
		/// context, so 300 becomes 44. The empty private setter lets deserialization assign the
		/// member while discarding the incoming value.
		/// </summary>
		[DataMember]
		public byte SensorTypeByte
		{
			get { return (byte)SensorTypeValue; }
			private set { }
		}

		/// <summary>
		/// Replacing the array records no diff.
		/// </summary>
		private Sensor[] m_SensorList;
		[DataMember]
		public Sensor[] SensorList
		{
			get { return m_SensorList; }
			set { m_SensorList = value; }
		}
		#endregion
	}
	[CollectionDataContract]
	public class SensorGroupCollection : ModelCollection<SensorGroup>
	{
	}
}
