using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// コントロールタイプ
    /// </summary>
    [DataContract(Name = "BandControlType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum BandControlType
    {
        /// <summary>
        /// 未設定
        /// </summary>
        [EnumMember]
        None,
        /// <summary>
        /// 無効
        /// </summary>
        [EnumMember]
        Disable,
        /// <summary>
        /// 有効
        /// </summary>
        [EnumMember]
        Enable
    }
}
