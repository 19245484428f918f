namespace ZenvoNor
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A type of vCPU pool automatically generating policy.
    /// </summary>
    [DataContract]
    public enum VcpuAllocationType {

        /// <summary>
        /// Allocate VCPUs according to VCPU speed.
        /// </summary>
        [EnumMember]
        VcpuSpeed = 0,

        /// <summary>
        /// Allocate VCPUs according to the number of VCPUs(sockets).
        /// </summary>
        [EnumMember]
        VcpusPerCore = 1,
        [EnumMember]
        Fixed = 2,
        [EnumMember]
        Ratio = 3,
        // 036 ResourceUtility: another name of VcpuSpeed (vCPUs counted by clock)
        [EnumMember()]
        Clock = VcpuSpeed,
        // 030 resource pool monitor: another name of Fixed, and the automatic allocation of that version
        FixedAllocation = Fixed,
        [EnumMember]
        Auto = 437,
    }
}
