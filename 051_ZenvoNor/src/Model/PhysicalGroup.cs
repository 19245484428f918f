/*
 * Describes a physical group as a data contract with these parts: identity and UUID, name, type,
 * serial number, capacity, description, managed status, a flag, and node type and capability.
 * Assigning Identifier or ElementId changes the identity without any diff report. Each other
 * setter stores its value and, unless IgnoreDiffFlag is set, passes the property name, a type name
 * string and the value to AddDiff.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using ZenvoNor.Model;

namespace ZenvoNor.Model
{
    [DataContract]
    public class PhysicalGroup : ModelBase
    {
        
        private Guid m_Identifier;
        private Guid m_Uuid;
        private string m_Name;
        private PhysicalGroupType m_Type;
        private string m_SerialNo;
        private int m_Capacity;
        private string m_Description;
        private ManagedStatus m_ManagedStatus;
        private bool m_SubstanceFlag;
        private NodeType m_NodeType;
        private NodeCapability m_NodeCapability;

        /// <summary>
        /// ElementId que viene de ModelBase
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // ElementId reads and writes Identifier, so the two serialized members hold the same
            // Guid.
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
        /// Uuid is a separate Guid from Identifier and stays Guid.Empty until assigned.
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
        public PhysicalGroupType Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                if (!IgnoreDiffFlag)
                    AddDiff("Type", "PhysicalGroupType", m_Type);
            }
        }

        /// <summary>
        /// SerialNo accepts null or any text; this setter only assigns the value and reports it.
        /// </summary>
        [DataMember]
        public string SerialNo
        {
            get { return m_SerialNo; }
            set
            {
                m_SerialNo = value;
                if (!IgnoreDiffFlag)
                    AddDiff("SerialNo", "System.String", m_SerialNo);
            }
        }

        [DataMember]
        public int Capacity
        {
            get { return m_Capacity; }
            // Capacity takes any int, including zero or negative values, with no range check.
            set
            {
                m_Capacity = value;
                if (!IgnoreDiffFlag)
                    AddDiff("Capacity", "System.Int32", m_Capacity);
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
        /// Enum-typed members such as NodeType pass the bare type name, not a namespace-qualified
        /// one, to AddDiff.
        /// </summary>
        [DataMember]
        public NodeType NodeType
        {
            get { return m_NodeType; }
            set
            {
                m_NodeType = value;
                if (!IgnoreDiffFlag)
                    AddDiff("NodeType", "NodeType", m_NodeType);
            }
        }

        [DataMember]
        public NodeCapability NodeCapability
        {
            get { return m_NodeCapability; }
            set 
            { 
                // Setting NodeCapability to its current value still calls AddDiff, because no
                // setter here compares the old and new values.
                m_NodeCapability = value;
                if (!IgnoreDiffFlag)
                    AddDiff("NodeCapability", "NodeCapability", m_NodeCapability);
            }
        }


    } // End of class PhysicalGroup
} // End of namespace ZenvoNor.Model
