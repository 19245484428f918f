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
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        Both = In|Out,
        EgressTraffic = Out,
        IN = In,
        IngressTraffic = In,
        NONE = None,
        OUT = Out,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Address = 0x00000008, // free bit 3
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reverse = 0x00000010, // free bit 4
    }
}
