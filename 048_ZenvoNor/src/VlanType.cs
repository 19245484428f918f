namespace ZenvoNor
{
    using System.Runtime.Serialization;

    /// <summary>
    /// VLAN type
    /// </summary>
    [DataContract]
    public enum VlanType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        [EnumMember]
        Unknown = 0,

        /// <summary>
        /// Classification by Ethernet switch port.
        /// </summary>
        [EnumMember]
        Port = 1,

        /// <summary>
        /// Classification by MAC address. 
        /// </summary>
        [EnumMember]
        MacAddress = 2,

        /// <summary>
        /// Classification by the Ethernet frame type and protocol type of the frame.
        /// </summary>
        [EnumMember]
        Protocol = 3,

        /// <summary>
        /// Classification by IP subnet.
        /// </summary>
        [EnumMember]
        IpSubnet = 4,

        /// <summary>
        /// Provider port or backbone port. (VLAN unused)
        /// </summary>
        [EnumMember]
        None = 5,

        /// <summary>
        /// Transmits and receives Ethernet frames that do not have a VLAN tag. Also transmits and receives the specified VLAN’s Ethernet frames with one layer of VLAN tagging.
        /// </summary>
        [EnumMember]
        Vlan = 6,

        /// <summary>
        /// tagged port. Transmits and receive Ethernet frames in stages based on more than two layers of VLAN tagging.
        /// </summary>
        [EnumMember]
        Trunk = 7,

        /// <summary>
        /// Private port.
        /// </summary>
        [EnumMember]
        Private = 8
    }
}
