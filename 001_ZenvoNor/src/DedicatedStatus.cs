using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// 状態
    /// </summary>
    [DataContract(Name = "DedicatedStatus", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum DedicatedStatus
    {
        /// <summary>
        /// 不明（監視対象Switchが無い、などなど・・・）
        /// </summary>
        [EnumMember]
        Unknown,
        /// <summary>
        /// Off
        /// </summary>
        [EnumMember]
        Off,
        /// <summary>
        /// On
        /// </summary>
        [EnumMember]
        On
    }
}
