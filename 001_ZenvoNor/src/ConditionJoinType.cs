using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// 抽出条件演算子
    /// </summary>
    [DataContract(Name = "ConditionJoinType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ConditionJoinType
    {
        /// <summary>
        /// 指定なし
        /// </summary>
        [EnumMember]
        None = 0,
        /// <summary>
        /// 全て
        /// </summary>
        [EnumMember]
        And = 1,
        /// <summary>
        /// どれか
        /// </summary>
        [EnumMember]
        Or = 2,
    }
}
