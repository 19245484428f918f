/*
 * Pairs a machine identifier with a target identifier as a plain data contract. Neither setter
 * calls AddDiff, so changes are not diff-tracked. ElementId reads and writes MachineId, so code
 * that goes through the ModelBase ElementId member reaches the machine side of the pair.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class MachineRelation : ModelBase
    {
        private Guid m_MachineId;
        private Guid m_TargetId;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public MachineRelation() { }

        public MachineRelation(Guid elementId, Guid targetId)
        {
            // The constructor assigns through ElementId, which ends in MachineId, and then assigns
            // TargetId. The order has no effect because the two properties share no state.
            ElementId = elementId;
            TargetId = targetId;
        }

        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return MachineId;
            }
            set
            {
                MachineId = value;
            }
        }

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
            }
        }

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

    }

    [CollectionDataContract]
    public class MachineRelationCollection : ModelCollection<MachineRelation>
    {
        public MachineRelationCollection() { }
    }
}
