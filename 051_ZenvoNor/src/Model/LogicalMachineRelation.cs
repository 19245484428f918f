/*
 * Pairs a logical machine id with a physical machine id as a data contract. ElementId is an alias
 * of LogicalMachineId, and no setter calls AddDiff, so edits to either id are not recorded as
 * diffs.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class LogicalMachineRelation : ModelBase
    {
        private Guid m_LogicalMachineId;
        private Guid m_PhysicalMachineId;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public LogicalMachineRelation() { }

        /// <summary>
        /// The first argument goes through ElementId and so becomes LogicalMachineId.
        /// </summary>
        public LogicalMachineRelation(Guid elementId, Guid physicalMachineId)
        {
            this.ElementId = elementId;
            this.PhysicalMachineId = physicalMachineId;
        }

        /// <summary>
        /// ElementId and LogicalMachineId both carry DataMember, so the same id appears twice when
        /// serialized.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return LogicalMachineId;
            }
            set
            {
                LogicalMachineId = value;
            }
        }

        [DataMember]
        public Guid LogicalMachineId
        {
            get
            {
                return m_LogicalMachineId;
            }
            set
            {
                m_LogicalMachineId = value;
            }
        }
        [DataMember]
        public Guid PhysicalMachineId
        {
            get
            {
                return m_PhysicalMachineId;
            }
            set
            {
                m_PhysicalMachineId = value;
            }
        }
    }
}
