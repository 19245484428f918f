using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// 作動停止状態
    /// </summary>
    [DataContract(Name = "DisableEventType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum DisableEventType
    {
        /// <summary>
        /// 作動中
        /// </summary>
        [EnumMember]
        Enable,
        /// <summary>
        /// 履歴記録のみ作動中
        /// </summary>
        [EnumMember]
        OnlyRecordingLog,
        /// <summary>
        /// 作動停止中
        /// </summary>
        [EnumMember]
        Disable,
    }
}
