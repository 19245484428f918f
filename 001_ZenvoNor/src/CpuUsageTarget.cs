using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// CPU使用率の収集方法
    /// </summary>
    [DataContract(Name = "CpuUsageTarget", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum CpuUsageTarget
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        [EnumMember]
        None = 0,
        /// <summary>
        /// Total.
        /// </summary>
        [EnumMember]
        Total = 0x01,
        /// <summary>
        /// Core.
        /// </summary>
        [EnumMember]
        Core = 0x02,
        /// <summary>
        /// Thread.
        /// </summary>
        [EnumMember]
        Thread = 0x03,
        /// <summary>
        /// Guest Demand
        /// </summary>
        [EnumMember]
        GuestDemand = 0x04
    }
}
