/*
 * Links one device VLAN to a target by their Guids and records a bind status for that link.
 * ElementId maps onto DeviceVlanId, and no setter reports changes through AddDiff.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class DeviceVlanRelation : ModelBase
    {
        private Guid m_DeviceVlanId;
        private Guid m_TargetId;
        private BindStatus m_ConnectionStatus;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public DeviceVlanRelation() { }

        /// <summary>
        /// Sets all three values through the properties. The order does not matter because none of
        /// the setters depend on each other.
        /// </summary>
        public DeviceVlanRelation(Guid deviceVlanId, Guid targetId, BindStatus connectionStatus)
        {
            DeviceVlanId = deviceVlanId;
            TargetId = targetId;
            ConnectionStatus = connectionStatus;
        }

        /// <summary>
        /// Sets ElementId, which stores into DeviceVlanId, and leaves ConnectionStatus at the
        /// enum's zero value.
        /// </summary>
        public DeviceVlanRelation(Guid elementId, Guid targetId)
        {
            ElementId = elementId;
            TargetId = targetId;
        }

        [DataMember]
        public override Guid ElementId
        {
            get { return DeviceVlanId; }
            set { DeviceVlanId = value; }
        }
        [DataMember]
        public Guid DeviceVlanId
        {
            get { return m_DeviceVlanId; }
            set { m_DeviceVlanId = value; }
        }
        [DataMember]
        public Guid TargetId
        {
            get { return m_TargetId; }
            set { m_TargetId = value; }
        }
        [DataMember]
        public BindStatus ConnectionStatus
        {
            get { return m_ConnectionStatus; }
            set { m_ConnectionStatus = value; }
        }
    }
}
