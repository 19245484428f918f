/*
 * Links a firewall setting to a target element and a rule number, as a plain data contract without
 * diff tracking; none of its setters call AddDiff. ElementId is another name for
 * FirewallSettingId. The two-argument constructor therefore fills FirewallSettingId and TargetId
 * and leaves RuleNumber at 0. The three-argument constructor sets all three directly.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class FirewallSettingRelation : ModelBase
    {

        private Guid m_FirewallSettingId;
        private Guid m_TargetId;
        private int m_RuleNumber;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public FirewallSettingRelation() { }

        public FirewallSettingRelation(Guid elementId, Guid targetId)
        {
            ElementId = elementId;
            TargetId = targetId;
        }

        /// <summary>
        /// ElementId and FirewallSettingId are both data members over one field, so a serialized
        /// relation carries the Guid twice. Whichever member is applied last during deserialization
        /// decides the value.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return FirewallSettingId;
            }
            set
            {
                FirewallSettingId = value;
            }
        }

        [DataMember]
        public Guid FirewallSettingId
        {
            get
            {
                return m_FirewallSettingId;
            }
            set
            {
                m_FirewallSettingId = value;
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

        [DataMember]
        public int RuleNumber
        {
            get
            {
                return m_RuleNumber;
            }
            set
            {
                m_RuleNumber = value;
            }
        }

        public FirewallSettingRelation(Guid firewallSettingId, Guid firewallProfileId, int ruleNumber)
        {
            FirewallSettingId = firewallSettingId;
            // The second argument lands in TargetId, the same property the two-argument
            // constructor fills from targetId.
            TargetId = firewallProfileId;
            RuleNumber = ruleNumber;
        }
    }

    [CollectionDataContract]
    public class FirewallSettingRelationCollection : ModelCollection<FirewallSettingRelation>
    {
        public FirewallSettingRelationCollection() { }
    }
}
