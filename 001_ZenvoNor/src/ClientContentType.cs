using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// ユーザ区分
    /// </summary>
    [DataContract(Name = "ClientContentType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ClientContentType
    {
        /// <summary>
        /// 未設定
        /// </summary>
        [EnumMember]
        None,
        /// <summary>
        /// PC
        /// </summary>
        [EnumMember]
        PC,
        /// <summary>
        /// I-Mode
        /// </summary>
        [EnumMember]
        IMode,
    }
}
