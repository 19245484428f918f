namespace ZenvoNor
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The type of network interface card teaming.
    /// </summary>
    [DataContract]
    [Flags]
    public enum TeamingType {

	/// <summary>
        /// None
	/// </summary>
	[EnumMember]
	None = 0x00000000,

        /// <summary>
        /// Unknown
        /// </summary>
        [EnumMember]
        Unknown = 0x00000000,

        /// <summary>
        /// Active/Standby Failover Teaming.
        /// </summary>
        [EnumMember]
        Aft = 1,


        /// <summary>
        /// Switch independent Adaptive Load Balancing.
        /// </summary>
        [EnumMember]
        Alb = 2,

        /// <summary>
        /// Switch independent Recv Load Balancing.
        /// </summary>
        [EnumMember]
        Rlb = 4,

        /// <summary>
        /// Switch dependent Static IEEE 802.3ad Link Aggregation.
        /// </summary>
        [EnumMember]
        Sft = 8,

        /// <summary>
        /// Switch dependent Switch Load Balancing (Address/Address/Port).
        /// </summary>
        [EnumMember]
        Slb = 16,

        /// <summary>
        /// Switch dependent Switch Load Balancing (Address/Port).
        /// </summary>
        [EnumMember]
        Sla = 32,

        /// <summary>
        /// Switch dependent Dynamic Load Balancing.
        /// </summary>
        [EnumMember]
        Dla = 64,
    }
}
