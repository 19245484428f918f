/*
 * Links an ACL identifier to a target identifier with an integer Bound, and exposes AclId as
 * ElementId. None of its setters call AddDiff, so nothing it holds ever appears in
 * GetUpdateString.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class AclRelation : ModelBase
     {
        private Guid m_AclId;
        private Guid m_TargetId;
        private int m_Bound;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public AclRelation() { }

        /// <summary>
        /// Sets both ids through the two-id constructor first, then Bound; the two-id form leaves
        /// Bound at 0.
        /// </summary>
        public AclRelation(Guid aclId, Guid targetId, int bound)
            : this(aclId, targetId)
        {
            this.Bound = bound;
        }
        /// <summary>
        /// Assigns through ElementId, which stores into AclId.
        /// </summary>
        public AclRelation(Guid elementId, Guid targetId)
        {
            this.ElementId = elementId;
            this.TargetId = targetId;
        }

        /// <summary>
        /// An alias of AclId: setting either changes the other.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return this.AclId;
            }
            set
            {
                this.AclId = value;
            }
        }

        [DataMember]
        public Guid AclId
        {
            get
            {
                return this.m_AclId;
            }
            set
            {
                this.m_AclId = value;
            }
        }

        [DataMember]
        public Guid TargetId
        {
            get
            {
                return this.m_TargetId;
            }

            set
            {
                this.m_TargetId = value;
            }
        }

        [DataMember]
        public int Bound
        {
            get
            {
                return this.m_Bound;
            }
            set
            {
                this.m_Bound = value;
            }
        }
        
    }
}
