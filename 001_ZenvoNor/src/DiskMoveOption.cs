using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// データストア削除時のオプション
    /// </summary>
    [DataContract(Name = "DiskMoveOption", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum DiskMoveOption
    {
        /// <summary>
        /// 無し
        /// </summary>
        [EnumMember]
        None,
        /// <summary>
        /// VMを別のデータストアに移動しない
        /// </summary>
        [EnumMember]
        NoAction,
        /// <summary>
        /// すべてのデータを相乗り先のデータストアに移動する。
        /// </summary>
        [EnumMember]
        EvacuateAllData,
        /// <summary>
        /// アクセシビリティを確保する。
        /// </summary>
        [EnumMember]
        EnsureAccessibility,
    }
}
