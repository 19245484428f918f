using System;
using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// カスタマイズテンプレートデータベースのカスタムプロパティの利用可能範囲
    /// </summary>
    [Flags]
    [DataContract(Name = "CustomPropertyType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum CustomPropertyType
    {
        /// <summary>
        /// なし
        /// </summary>
        [EnumMember]
        None = 0,
        /// <summary>
        /// スタートアップパラメータ変数値
        /// </summary>
        [EnumMember]
        CommandVariable = 1,
        /// <summary>
        /// 仮装化管理属性
        /// </summary>
        [EnumMember]
        Virtualization = 2,
        /// <summary>
        /// 予約カスタムプロパティ３
        /// </summary>
        [EnumMember]
        Reserved3 = 4,
        /// <summary>
        /// 予約カスタムプロパティ４
        /// </summary>
        [EnumMember]
        Reserved4 = 8,
        /// <summary>
        /// 予約カスタムプロパティ５
        /// </summary>
        [EnumMember]
        Reserved5 = 16,
        /// <summary>
        /// 予約カスタムプロパティ６
        /// </summary>
        [EnumMember]
        Reserved6 = 32,
        /// <summary>
        /// 予約カスタムプロパティ７
        /// </summary>
        [EnumMember]
        Reserved7 = 64,
        /// <summary>
        /// 予約カスタムプロパティ８
        /// </summary>
        [EnumMember]
        Reserved8 = 128,

    }
}
