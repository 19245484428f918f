/*
 * Pairs a restriction group identifier with a target identifier as a plain data contract with no
 * diff tracking, since neither setter calls AddDiff. ElementId reads and writes
 * RestrictionGroupId. The two-argument constructor fills the pair through ElementId and TargetId.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class RestrictionGroupRelation : ModelBase
    {

        private Guid m_RestrictionGroupId;
        private Guid m_TargetId;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public RestrictionGroupRelation() { }

        public RestrictionGroupRelation(Guid elementId, Guid targetId)
        {
            ElementId = elementId;
            TargetId = targetId;
        }

        /// <summary>
        /// ElementId and RestrictionGroupId are both data members over one field, so the Guid is
        /// serialized twice. Whichever is applied last during deserialization decides the value.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return RestrictionGroupId;
            }
            set
            {
                RestrictionGroupId = value;
            }
        }

        [DataMember]
        public Guid RestrictionGroupId
        {
            get
            {
                return m_RestrictionGroupId;
            }
            set
            {
                m_RestrictionGroupId = value;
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
    public class RestrictionGroupRelationCollection : ModelCollection<RestrictionGroupRelation>
    {
        public RestrictionGroupRelationCollection() { }
    }
}
