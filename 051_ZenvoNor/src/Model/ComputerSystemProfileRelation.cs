/*
 * Links a computer system profile id to a target id as a data contract. ElementId is an alias of
 * ComputerSystemProfileId, and none of the setters call AddDiff, so changes to either id are never
 * logged as diffs.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class ComputerSystemProfileRelation : ModelBase
    {
        private Guid m_ComputerSystemProfileId;
        private Guid m_TargetId;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public ComputerSystemProfileRelation() { }

        /// <summary>
        /// Sets the profile id through ElementId, which writes the same field as
        /// ComputerSystemProfileId.
        /// </summary>
        public ComputerSystemProfileRelation(Guid elementId, Guid targetId)
        {
            this.ElementId = elementId;
            this.TargetId = targetId;
        }

        /// <summary>
        /// Both ElementId and ComputerSystemProfileId carry DataMember, so the one id is serialized
        /// under two names.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return ComputerSystemProfileId;
            }
            set
            {
                ComputerSystemProfileId = value;
            }
        }

        [DataMember]
        public Guid ComputerSystemProfileId
        {
            get
            {
                return m_ComputerSystemProfileId;
            }
            set
            {
                m_ComputerSystemProfileId = value;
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
}
