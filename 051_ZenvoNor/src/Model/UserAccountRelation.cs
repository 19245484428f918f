/*
 * Pairs a user group identifier with a target identifier as a plain data contract. Neither setter
 * calls AddDiff, so changes are not diff-tracked. ElementId reads and writes UserGroupId rather
 * than a separate field. The two-argument constructor sets the pair through ElementId and
 * TargetId.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class UserAccountRelation : ModelBase
    {

        private Guid m_UserGroupId;
        private Guid m_TargetId;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public UserAccountRelation() { }

        public UserAccountRelation(Guid elementId, Guid targetId)
        {
            ElementId = elementId;
            TargetId = targetId;
        }

        /// <summary>
        /// ElementId and UserGroupId are both data members over one field, so the Guid is
        /// serialized twice.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return UserGroupId;
            }
            set
            {
                UserGroupId = value;
            }
        }

        [DataMember]
        public Guid UserGroupId
        {
            get
            {
                return m_UserGroupId;
            }
            set
            {
                m_UserGroupId = value;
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
    public class UserAccountRelationCollection : ModelCollection<UserAccountRelation>
    {
        public UserAccountRelationCollection() { }
    }
}
