using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// 情報収集優先度
    /// </summary>
    [DataContract(Name = "CollectPriority", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum CollectPriority
    {
        /// <summary>
        /// 設定ファイル
        /// </summary>
        [EnumMember]
        Default,
        /// <summary>
        /// 高
        /// </summary>
        [EnumMember]
        High,
        /// <summary>
        /// 中
        /// </summary>
        [EnumMember]
        Middle,
        /// <summary>
        /// 低
        /// </summary>
        [EnumMember]
        Low
    }
}
