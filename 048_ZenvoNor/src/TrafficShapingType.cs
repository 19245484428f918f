namespace ZenvoNor
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A type of traffic shaping.
    /// </summary>
    [DataContract]
    [Flags]
    public enum TrafficShapingType {

        /// <summary>
        /// No control.
        /// </summary>
        [EnumMember]
        None = 0,

        /// <summary>
        /// Control on arriving traffic.
        /// </summary>
        [EnumMember]
        In = 1,

        /// <summary>
        /// Control on outgoing traffic.
        /// </summary>
        [EnumMember]
        Out = 2,

        /// <summary>
        /// Control on traffic before routing (another version's name; the firewall provider
        /// configures it in the PREROUTING chain).
        /// </summary>
        [EnumMember]
        Plus = 4,
        // 028 KVM provider: other names of In and Out
        [EnumMember()]
        Inbound = In,
        [EnumMember()]
        Outbound = Out,
    }
}
