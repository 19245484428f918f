/*
 * Holds one serializable restriction between a source Guid and a target Guid within a group, with
 * its RestrictionType, RestrictionFlag and int Priority. Each property except Identifier and
 * ElementId stores its value and then, unless IgnoreDiffFlag is set, reports the name, a type
 * string and the value to AddDiff.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class PlacementRestriction : ModelBase
    {
        [DataMember]
        public override Guid ElementId { get { return Identifier; } set { Identifier = value; } }

        [DataMember]
        public Guid Identifier { get { return m_Identifier; } set { m_Identifier = value; } }
        [DataMember]
        public Guid GroupId { get { return m_GroupId; } set { m_GroupId = value; if (!IgnoreDiffFlag) { AddDiff("GroupId", "System.Guid", m_GroupId); } } }
        /// <summary>
        /// SourceId and TargetId are not compared, so a restriction whose source equals its target
        /// is stored as given.
        /// </summary>
        [DataMember]
        public Guid SourceId { get { return m_SourceId; } set { m_SourceId = value; if (!IgnoreDiffFlag) { AddDiff("SourceId", "System.Guid", m_SourceId); } } }
        [DataMember]
        public Guid TargetId { get { return m_TargetId; } set { m_TargetId = value; if (!IgnoreDiffFlag) { AddDiff("TargetId", "System.Guid", m_TargetId); } } }
        [DataMember]
        public RestrictionType Type { get { return m_Type; } set { m_Type = value; if (!IgnoreDiffFlag) { AddDiff("Type", "RestrictionType", m_Type); } } }
        [DataMember]
        public RestrictionFlag Flag { get { return m_Flag; } set { m_Flag = value; if (!IgnoreDiffFlag) { AddDiff("Flag", "RestrictionFlag", m_Flag); } } }
        /// <summary>
        /// Priority accepts any int and is 0 until set. Nothing here orders or deduplicates
        /// restrictions by it.
        /// </summary>
        [DataMember]
        public int Priority { get { return m_Priority; } set { m_Priority = value; if (!IgnoreDiffFlag) { AddDiff("Priority", "System.Int32", m_Priority); } } }

        // Fields
        private Guid m_Identifier;
        private Guid m_GroupId;
        private Guid m_SourceId;
        private Guid m_TargetId;
        private RestrictionType m_Type;
        private RestrictionFlag m_Flag;
        private int m_Priority;
    }
}
