/*
 * Holds one serializable action record with its order, timing, status, progress, exception details
 * and job numbering. Every property except Identifier and ElementId stores its value and then,
 * unless IgnoreDiffFlag is set at that moment, passes the property name, a type name string and
 * the stored value to AddDiff. The flag is read on each assignment. A caller that fills the object
 * with the flag on makes no AddDiff calls, while one that assigns with it off makes one call per
 * assignment.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class EventAction : ModelBase
    {
        /// <summary>
        /// ElementId reads and writes the same field as Identifier, so both serialized members
        /// carry one value, and neither calls AddDiff.
        /// </summary>
        [DataMember]
        public override Guid ElementId { get { return Identifier; } set { Identifier = value; } }

        [DataMember]
        public Guid Identifier { get { return m_Identifier; } set { m_Identifier = value; } }
        [DataMember]
        public Guid EventHistoryId { get { return m_EventHistoryId; } set { m_EventHistoryId = value; if (!IgnoreDiffFlag) { AddDiff("EventHistoryId", "System.Guid", m_EventHistoryId); } } }
        [DataMember]
        public String EventNumber { get { return m_EventNumber; } set { m_EventNumber = value; if (!IgnoreDiffFlag) { AddDiff("EventNumber", "System.String", m_EventNumber); } } }
        [DataMember]
        public String ActionName { get { return m_ActionName; } set { m_ActionName = value; if (!IgnoreDiffFlag) { AddDiff("ActionName", "System.String", m_ActionName); } } }
        [DataMember]
        public int ActionOrder { get { return m_ActionOrder; } set { m_ActionOrder = value; if (!IgnoreDiffFlag) { AddDiff("ActionOrder", "System.Int32", m_ActionOrder); } } }
        [DataMember]
        public String PracticeCondition { get { return m_PracticeCondition; } set { m_PracticeCondition = value; if (!IgnoreDiffFlag) { AddDiff("PracticeCondition", "System.String", m_PracticeCondition); } } }
        [DataMember]
        public String Summary { get { return m_Summary; } set { m_Summary = value; if (!IgnoreDiffFlag) { AddDiff("Summary", "System.String", m_Summary); } } }
        [DataMember]
        public DateTime StartDate { get { return m_StartDate; } set { m_StartDate = value; if (!IgnoreDiffFlag) { AddDiff("StartDate", "System.DateTime", m_StartDate); } } }
        [DataMember]
        public DateTime UpdateDate { get { return m_UpdateDate; } set { m_UpdateDate = value; if (!IgnoreDiffFlag) { AddDiff("UpdateDate", "System.DateTime", m_UpdateDate); } } }
        [DataMember]
        public DateTime EndDate { get { return m_EndDate; } set { m_EndDate = value; if (!IgnoreDiffFlag) { AddDiff("EndDate", "System.DateTime", m_EndDate); } } }
        [DataMember]
        public String Information { get { return m_Information; } set { m_Information = value; if (!IgnoreDiffFlag) { AddDiff("Information", "System.String", m_Information); } } }
        [DataMember]
        public EventActionStatus ActionStatus { get { return m_ActionStatus; } set { m_ActionStatus = value; if (!IgnoreDiffFlag) { AddDiff("ActionStatus", "EventActionStatus", m_ActionStatus); } } }
        [DataMember]
        public int ProgressRate { get { return m_ProgressRate; } set { m_ProgressRate = value; if (!IgnoreDiffFlag) { AddDiff("ProgressRate", "System.Int32", m_ProgressRate); } } }
        [DataMember]
        public String ExceptionType { get { return m_ExceptionType; } set { m_ExceptionType = value; if (!IgnoreDiffFlag) { AddDiff("ExceptionType", "System.String", m_ExceptionType); } } }
        [DataMember]
        public String ExceptionSource { get { return m_ExceptionSource; } set { m_ExceptionSource = value; if (!IgnoreDiffFlag) { AddDiff("ExceptionSource", "System.String", m_ExceptionSource); } } }
        [DataMember]
        public String ExceptionMessage { get { return m_ExceptionMessage; } set { m_ExceptionMessage = value; if (!IgnoreDiffFlag) { AddDiff("ExceptionMessage", "System.String", m_ExceptionMessage); } } }
        [DataMember]
        public String JobNumber { get { return m_JobNumber; } set { m_JobNumber = value; if (!IgnoreDiffFlag) { AddDiff("JobNumber", "System.String", m_JobNumber); } } }
        [DataMember]
        public int JobIndexNumber { get { return m_JobIndexNumber; } set { m_JobIndexNumber = value; if (!IgnoreDiffFlag) { AddDiff("JobIndexNumber", "System.Int32", m_JobIndexNumber); } } }
        [DataMember]
        public int JobSubIndexNumber { get { return m_JobSubIndexNumber; } set { m_JobSubIndexNumber = value; if (!IgnoreDiffFlag) { AddDiff("JobSubIndexNumber", "System.Int32", m_JobSubIndexNumber); } } }
        [DataMember]
        public String RoleKey { get { return m_RoleKey; } set { m_RoleKey = value; if (!IgnoreDiffFlag) { AddDiff("RoleKey", "System.String", m_RoleKey); } } }

        // Fields
        private Guid m_Identifier;
        /// <summary>
        /// String fields stay null and Guid fields stay Guid.Empty until assigned.
        /// </summary>
        private Guid m_EventHistoryId;
        private String m_EventNumber;
        private String m_ActionName;
        private int m_ActionOrder;
        private String m_PracticeCondition;
        private String m_Summary;
        private DateTime m_StartDate;
        private DateTime m_UpdateDate;
        private DateTime m_EndDate;
        private String m_Information;
        private EventActionStatus m_ActionStatus;
        private int m_ProgressRate;
        private String m_ExceptionType;
        private String m_ExceptionSource;
        private String m_ExceptionMessage;
        private String m_JobNumber;
        private int m_JobIndexNumber;
        private int m_JobSubIndexNumber;
        private String m_RoleKey;
    }
}
