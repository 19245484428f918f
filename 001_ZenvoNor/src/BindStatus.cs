using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// バインド状態
    /// </summary>
    [DataContract(Name = "BindStatus", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum BindStatus
    {
        /// <summary>
        /// バインド解除
        /// </summary>
        [EnumMember]
        UnBinding,
        /// <summary>
        /// 不明
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// バインド中
        /// </summary>
        [EnumMember]
        Binding,
        /// <summary>
        /// バインド処理中
        /// </summary>
        [EnumMember]
        BindingProcess,
        /// <summary>
        /// バインド解除処理中
        /// </summary>
        [EnumMember]
        CancelingProcess,
        /// <summary>
        /// エラー発生
        /// </summary>
        [EnumMember]
        Error,

    }
}
