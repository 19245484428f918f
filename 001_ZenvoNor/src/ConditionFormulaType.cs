using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// 比較演算子
    /// </summary>
    [DataContract(Name = "ConditionFormulaType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ConditionFormulaType
    {
        /// <summary>
        /// 指定なし
        /// </summary>
        [EnumMember]
        None = 0,
        /// <summary>
        /// から始まる
        /// </summary>
        [EnumMember]
        BeginWith = 1,
        /// <summary>
        /// で終わる
        /// </summary>
        [EnumMember]
        EndsWith = 2,
        /// <summary>
        /// と等しい
        /// </summary>
        [EnumMember]
        Equal = 3,
        /// <summary>
        /// と等しくない
        /// </summary>
        [EnumMember]
        NotEqual = 4,
        /// <summary>
        /// と一致しない
        /// </summary>
        [EnumMember]
        NotMatch = 5,
        /// <summary>
        /// と一致する
        /// </summary>
        [EnumMember]
        Match = 6,
        /// <summary>
        /// 以下
        /// </summary>
        [EnumMember]
        LessEqual = 7,
        /// <summary>
        /// 以上
        /// </summary>
        [EnumMember]
        GreaterEqual = 8,
        /// <summary>
        /// 含む
        /// </summary>
        [EnumMember]
        Any = 9,
        /// <summary>
        /// 含まない
        /// </summary>
        [EnumMember]
        NotAny = 10,
        /// <summary>
        /// 空
        /// </summary>
        [EnumMember]
        Empty = 11,
        /// <summary>
        /// 空でない
        /// </summary>
        [EnumMember]
        NotEmpty = 12,
    }
}
