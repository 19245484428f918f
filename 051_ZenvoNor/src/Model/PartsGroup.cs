/*
 * Describes a parts group as a data contract with these parts: identity and UUID, name, type, size
 * text, hardware, power and managed status, a number, a flag and four CPU counts. Each property
 * except Identifier and ElementId stores the new value. Unless IgnoreDiffFlag is set, it then
 * reports the value through AddDiff with the property name and a type name string.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	[DataContract]
	public class PartsGroup : ModelBase
	{
		private Guid m_Identifier;
		private Guid m_Uuid;
		private string m_Name;
		private PartsGroupType m_Type;
		private string m_Description;
		private string m_Size;
		private HardwareStatus m_HardwareStatus;
		private PowerStatus m_PowerStatus;
		private ManagedStatus m_ManagedStatus;
		private int m_Number;
		private bool m_SubstanceFlag;
		private int m_CpuSockets;
		private int m_CpuThreads;
		private int m_CpuCores;
		private int m_LogicalCpus;

		/// <summary>
		/// ElementId que viene de ModelBase
		/// </summary>
		[DataMember]
		public override Guid ElementId
		{
			// Forwards to Identifier, which records no diff, so a change to the element id is
			// never passed to AddDiff.
			get { return this.Identifier; }
			set { this.Identifier = value; }
		}

		[DataMember]
		public Guid Identifier
		{
			get { return m_Identifier; }
			set { m_Identifier = value; }
		}

		/// <summary>
		/// Uuid is kept separately from Identifier and, unlike it, is reported to AddDiff when set.
		/// </summary>
		[DataMember]
		public Guid Uuid
		{
			get { return m_Uuid; }
			set 
			{ 
				m_Uuid = value;
				if (!IgnoreDiffFlag)
					AddDiff("Uuid", "System.Guid", m_Uuid);
			}
		}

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

		[DataMember]
		public PartsGroupType Type
		{
			get { return m_Type; }
			set 
			{ 
				m_Type = value;
				if (!IgnoreDiffFlag)
					AddDiff("Type", "PartsGroupType", m_Type);
			}
		}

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
		/// Size is a string with no format or range check here.
		/// </summary>
		[DataMember]
		public string Size
		{
			get { return m_Size; }
			set 
			{ 
				m_Size = value;
				if (!IgnoreDiffFlag)
					AddDiff("Size", "System.String", m_Size);
			}
		}

		[DataMember]
		public HardwareStatus HardwareStatus
		{
			get { return m_HardwareStatus; }
			set 
			{ 
				m_HardwareStatus = value;
				if (!IgnoreDiffFlag)
					AddDiff("HardwareStatus", "HardwareStatus", m_HardwareStatus);
			}
		}

		[DataMember]
		public PowerStatus PowerStatus
		{
			get { return m_PowerStatus; }
			set 
			{ 
				m_PowerStatus = value;
				if (!IgnoreDiffFlag)
					AddDiff("PowerStatus", "PowerStatus", m_PowerStatus);
			}
		}

		[DataMember]
		public ManagedStatus ManagedStatus
		{
			get { return m_ManagedStatus; }
			set 
			{ 
				m_ManagedStatus = value;
				if (!IgnoreDiffFlag)
					AddDiff("ManagedStatus", "ManagedStatus", m_ManagedStatus);
			}
		}

		[DataMember]
		public int Number
		{
			get { return m_Number; }
			set 
			{ 
				m_Number = value;
				if (!IgnoreDiffFlag)
					AddDiff("Number", "System.Int32", m_Number);
			}
		}

		[DataMember]
		public bool SubstanceFlag
		{
			get { return m_SubstanceFlag; }
			set 
			{ 
				m_SubstanceFlag = value;
				if (!IgnoreDiffFlag)
					AddDiff("SubstanceFlag", "System.Boolean", m_SubstanceFlag);
			}
		}
		/// <summary>
		/// The four CPU counts are stored independently. Nothing here checks them against each
		/// other, so LogicalCpus need not equal sockets times cores times threads, and zero or
		/// negative values are accepted.
		/// </summary>
		[DataMember]
		public int CpuSockets
		{
			get { return m_CpuSockets; }
			set 
			{ 
				m_CpuSockets = value;
				if (!IgnoreDiffFlag)
					AddDiff("CpuSockets", "System.Int32", m_CpuSockets);
			}
		}
		[DataMember]
		public int CpuThreads
		{
			get { return m_CpuThreads; }
			set 
			{ 
				m_CpuThreads = value;
				if (!IgnoreDiffFlag)
					AddDiff("CpuThreads", "System.Int32", m_CpuThreads);
			}
		}
		/// <summary>
		/// CPUのコア情報
		/// </summary>
		[DataMember]
		public int CpuCores
		{
			get { return m_CpuCores; }
			set 
			{ 
				// Setting CpuCores to 8 stores 8 and, with IgnoreDiffFlag false, calls
				// AddDiff("CpuCores", "System.Int32", 8).
				m_CpuCores = value;
				if (!IgnoreDiffFlag)
					AddDiff("CpuCores", "System.Int32", m_CpuCores);
			}
		}
		[DataMember]
		public int LogicalCpus
		{
			get { return m_LogicalCpus; }
			set 
			{ 
				m_LogicalCpus = value;
				// The value reaches AddDiff only after it is stored, as with every tracked
				// property here, and it is sent even when unchanged.
				if (!IgnoreDiffFlag)
					AddDiff("LogicalCpus", "System.Int32", m_LogicalCpus);
			}
		}


	} // End of class PartsGroup
} // End of namespace ZenvoNor.Model
