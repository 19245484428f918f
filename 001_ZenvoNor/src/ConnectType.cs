using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// 接続タイプ
    /// </summary>
    [DataContract(Name = "ConnectType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ConnectType
    {
        /// <summary>
        /// IB/CMO
        /// </summary>
        [EnumMember]
        IB,
        /// <summary>
        /// OOB
        /// </summary>
        [EnumMember]
        OOB,
        /// <summary>
        /// CMO
        /// </summary>
        [EnumMember]
        CMO,
        /// <summary>
        /// Others
        /// </summary>
        [EnumMember]
        Others,
        /// <summary>
        /// P.I.M-IB
        /// </summary>
        [EnumMember]
        PIMIB,
        /// <summary>
        /// Sysmon-IB
        /// </summary>
        [EnumMember]
        SYSMONIB,
        /// <summary>
        /// IB
        /// </summary>
        [EnumMember]
        InBand,
        /// <summary>
        /// OOB
        /// </summary>
        [EnumMember]
        OutOfBand,
    }
}
