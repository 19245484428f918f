/*
 * Ties a group id to a resource id as a data contract. ElementId is an alias of GroupId, and no
 * setter records a diff.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class ResourcePoolRelation : ModelBase
    {
        private Guid m_GroupId;
        private Guid m_ResourceId;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public ResourcePoolRelation() { }

        /// <summary>
        /// The first argument is stored through ElementId, which is GroupId.
        /// </summary>
        public ResourcePoolRelation(Guid elementId, Guid resourceId)
        {
            this.ElementId = elementId;
            this.ResourceId = resourceId;
        }

        /// <summary>
        /// Both ElementId and GroupId are data members, so the group id is serialized twice under
        /// different names.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return GroupId;
            }
            set
            {
                GroupId = value;
            }
        }

        [DataMember]
        public Guid GroupId
        {
            get
            {
                return m_GroupId;
            }
            set
            {
                m_GroupId = value;
            }
        }
        [DataMember]
        public Guid ResourceId
        {
            get
            {
                return m_ResourceId;
            }
            set
            {
                m_ResourceId = value;
            }
        }
    }
}
