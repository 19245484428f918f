/*
 * Holds one ordered, typed parameter record linked by the EventActionId Guid. Properties other
 * than Identifier and ElementId hand their name, a type name string and the stored value to
 * AddDiff whenever IgnoreDiffFlag is false at assignment. Identifier and ElementId share one field
 * and record nothing.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class EventActionParameter : ModelBase
    {
        [DataMember]
        public override Guid ElementId { get { return Identifier; } set { Identifier = value; } }

        [DataMember]
        public Guid Identifier { get { return m_Identifier; } set { m_Identifier = value; } }
        [DataMember]
        public Guid EventActionId { get { return m_EventActionId; } set { m_EventActionId = value; if (!IgnoreDiffFlag) { AddDiff("EventActionId", "System.Guid", m_EventActionId); } } }
        /// <summary>
        /// ParameterOrder is stored as given and is 0 until set. Duplicates or gaps among
        /// parameters are not checked here.
        /// </summary>
        [DataMember]
        public int ParameterOrder { get { return m_ParameterOrder; } set { m_ParameterOrder = value; if (!IgnoreDiffFlag) { AddDiff("ParameterOrder", "System.Int32", m_ParameterOrder); } } }
        [DataMember]
        public String ParameterType { get { return m_ParameterType; } set { m_ParameterType = value; if (!IgnoreDiffFlag) { AddDiff("ParameterType", "System.String", m_ParameterType); } } }
        [DataMember]
        public String Information { get { return m_Information; } set { m_Information = value; if (!IgnoreDiffFlag) { AddDiff("Information", "System.String", m_Information); } } }

        // Fields
        private Guid m_Identifier;
        private Guid m_EventActionId;
        private int m_ParameterOrder;
        private String m_ParameterType;
        private String m_Information;
    }
}
