using System;
using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// 死活監視対象
    /// </summary>
    [Flags]
    [DataContract(Name = "AliveMonitoringTargetType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum AliveMonitoringTargetType
    {
        /// <summary>
        /// なし
        /// </summary>
        [EnumMember]
        None = 0,
        /// <summary>
        /// 不明
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// ping
        /// </summary>
        [EnumMember]
        Ping = 1,
        /// <summary>
        /// ポート死活
        /// </summary>
        [EnumMember]
        PortConnect = 2,
        /// <summary>
        /// OSステート
        /// </summary>
        [EnumMember]
        OSState = 4,
    }
}
