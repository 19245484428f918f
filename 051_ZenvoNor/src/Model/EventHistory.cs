/*
 * Holds one serializable event history record: event numbering and type, the target element and
 * its address, provider and category details, severity, result and message, job numbering and
 * status, timestamps, and a confirmation flag. Each property except Identifier and ElementId
 * stores the value first. Then, if IgnoreDiffFlag is false at that moment, it reports the property
 * name, a type name string and the stored value through AddDiff. The JobNumber, JobIndexNumber,
 * JobSubIndexNumber and RoleKey members match those of EventAction in name and type.
 */
using System;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class EventHistory : ModelBase
    {
        /// <summary>
        /// ElementId maps onto the same field as Identifier, so both always read the same Guid and
        /// neither calls AddDiff.
        /// </summary>
        [DataMember]
        public override Guid ElementId { get { return Identifier; } set { Identifier = value; } }

        [DataMember]
        public Guid Identifier { get { return m_Identifier; } set { m_Identifier = value; } }
        [DataMember]
        public String EventNumber { get { return m_EventNumber; } set { m_EventNumber = value; if (!IgnoreDiffFlag) { AddDiff("EventNumber", "System.String", m_EventNumber); } } }
        [DataMember]
        public EventHistoryNumberType EventType { get { return m_EventType; } set { m_EventType = value; if (!IgnoreDiffFlag) { AddDiff("EventType", "EventHistoryNumberType", m_EventType); } } }
        [DataMember]
        public int EventIndex { get { return m_EventIndex; } set { m_EventIndex = value; if (!IgnoreDiffFlag) { AddDiff("EventIndex", "System.Int32", m_EventIndex); } } }
        [DataMember]
        public Guid TargetId { get { return m_TargetId; } set { m_TargetId = value; if (!IgnoreDiffFlag) { AddDiff("TargetId", "System.Guid", m_TargetId); } } }
        [DataMember]
        public String TargetInformation { get { return m_TargetInformation; } set { m_TargetInformation = value; if (!IgnoreDiffFlag) { AddDiff("TargetInformation", "System.String", m_TargetInformation); } } }
        [DataMember]
        public Guid Uuid { get { return m_Uuid; } set { m_Uuid = value; if (!IgnoreDiffFlag) { AddDiff("Uuid", "System.Guid", m_Uuid); } } }
        [DataMember]
        public String ProviderId { get { return m_ProviderId; } set { m_ProviderId = value; if (!IgnoreDiffFlag) { AddDiff("ProviderId", "System.String", m_ProviderId); } } }
        [DataMember]
        public EventHistoryProviderIdType ProviderType { get { return m_ProviderType; } set { m_ProviderType = value; if (!IgnoreDiffFlag) { AddDiff("ProviderType", "EventHistoryProviderIdType", m_ProviderType); } } }
        [DataMember]
        public String DetailId { get { return m_DetailId; } set { m_DetailId = value; if (!IgnoreDiffFlag) { AddDiff("DetailId", "System.String", m_DetailId); } } }
        [DataMember]
        public EventCategory EventCategory { get { return m_EventCategory; } set { m_EventCategory = value; if (!IgnoreDiffFlag) { AddDiff("EventCategory", "EventCategory", m_EventCategory); } } }
        [DataMember]
        public int AlertType { get { return m_AlertType; } set { m_AlertType = value; if (!IgnoreDiffFlag) { AddDiff("AlertType", "System.Int32", m_AlertType); } } }
        [DataMember]
        public int Severity { get { return m_Severity; } set { m_Severity = value; if (!IgnoreDiffFlag) { AddDiff("Severity", "System.Int32", m_Severity); } } }
        [DataMember]
        public String ProviderName { get { return m_ProviderName; } set { m_ProviderName = value; if (!IgnoreDiffFlag) { AddDiff("ProviderName", "System.String", m_ProviderName); } } }
        [DataMember]
        public String OwningName { get { return m_OwningName; } set { m_OwningName = value; if (!IgnoreDiffFlag) { AddDiff("OwningName", "System.String", m_OwningName); } } }
        [DataMember]
        public int Resulted { get { return m_Resulted; } set { m_Resulted = value; if (!IgnoreDiffFlag) { AddDiff("Resulted", "System.Int32", m_Resulted); } } }
        [DataMember]
        public String Message { get { return m_Message; } set { m_Message = value; if (!IgnoreDiffFlag) { AddDiff("Message", "System.String", m_Message); } } }
        [DataMember]
        public String JobNumber { get { return m_JobNumber; } set { m_JobNumber = value; if (!IgnoreDiffFlag) { AddDiff("JobNumber", "System.String", m_JobNumber); } } }
        [DataMember]
        public int JobIndexNumber { get { return m_JobIndexNumber; } set { m_JobIndexNumber = value; if (!IgnoreDiffFlag) { AddDiff("JobIndexNumber", "System.Int32", m_JobIndexNumber); } } }
        [DataMember]
        public int JobSubIndexNumber { get { return m_JobSubIndexNumber; } set { m_JobSubIndexNumber = value; if (!IgnoreDiffFlag) { AddDiff("JobSubIndexNumber", "System.Int32", m_JobSubIndexNumber); } } }
        [DataMember]
        public String Situation { get { return m_Situation; } set { m_Situation = value; if (!IgnoreDiffFlag) { AddDiff("Situation", "System.String", m_Situation); } } }
        [DataMember]
        public EventHistorySituation JobStatus { get { return m_JobStatus; } set { m_JobStatus = value; if (!IgnoreDiffFlag) { AddDiff("JobStatus", "EventHistorySituation", m_JobStatus); } } }
        [DataMember]
        public DateTime OccurredDate { get { return m_OccurredDate; } set { m_OccurredDate = value; if (!IgnoreDiffFlag) { AddDiff("OccurredDate", "System.DateTime", m_OccurredDate); } } }
        [DataMember]
        public DateTime AcceptDate { get { return m_AcceptDate; } set { m_AcceptDate = value; if (!IgnoreDiffFlag) { AddDiff("AcceptDate", "System.DateTime", m_AcceptDate); } } }
        [DataMember]
        public DateTime JobUpdateDate { get { return m_JobUpdateDate; } set { m_JobUpdateDate = value; if (!IgnoreDiffFlag) { AddDiff("JobUpdateDate", "System.DateTime", m_JobUpdateDate); } } }
        [DataMember]
        public String CertificationNumber { get { return m_CertificationNumber; } set { m_CertificationNumber = value; if (!IgnoreDiffFlag) { AddDiff("CertificationNumber", "System.String", m_CertificationNumber); } } }
        [DataMember]
        public String RoleKey { get { return m_RoleKey; } set { m_RoleKey = value; if (!IgnoreDiffFlag) { AddDiff("RoleKey", "System.String", m_RoleKey); } } }
        [DataMember]
        public Boolean Confirmed { get { return m_Confirmed; } set { m_Confirmed = value; if (!IgnoreDiffFlag) { AddDiff("Confirmed", "System.Boolean", m_Confirmed); } } }
        [DataMember]
        public IPAddress TargetIPAddress { get { return m_TargetIPAddress; } set { m_TargetIPAddress = value; if (!IgnoreDiffFlag) { AddDiff("TargetIPAddress", "System.Net.IPAddress", m_TargetIPAddress); } } }
        [DataMember]
        public ElementType TargetType { get { return m_TargetType; } set { m_TargetType = value; if (!IgnoreDiffFlag) { AddDiff("TargetType", "ElementType", m_TargetType); } } }

        // Fields
        private Guid m_Identifier;
        /// <summary>
        /// Strings and TargetIPAddress stay null, and Guid fields stay Guid.Empty, until assigned.
        /// </summary>
        private String m_EventNumber;
        private EventHistoryNumberType m_EventType;
        private int m_EventIndex;
        private Guid m_TargetId;
        private String m_TargetInformation;
        private Guid m_Uuid;
        private String m_ProviderId;
        private EventHistoryProviderIdType m_ProviderType;
        private String m_DetailId;
        private EventCategory m_EventCategory;
        private int m_AlertType;
        private int m_Severity;
        private String m_ProviderName;
        private String m_OwningName;
        private int m_Resulted;
        private String m_Message;
        private String m_JobNumber;
        private int m_JobIndexNumber;
        private int m_JobSubIndexNumber;
        private String m_Situation;
        private EventHistorySituation m_JobStatus;
        private DateTime m_OccurredDate;
        private DateTime m_AcceptDate;
        private DateTime m_JobUpdateDate;
        private String m_CertificationNumber;
        private String m_RoleKey;
        private Boolean m_Confirmed;
        private IPAddress m_TargetIPAddress;
        private ElementType m_TargetType;
    }
}
