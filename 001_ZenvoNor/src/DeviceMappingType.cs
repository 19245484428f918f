using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// デバイスマッピングの種類
    /// </summary>
    [DataContract(Name = "DeviceMappingType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum DeviceMappingType
    {
        /// <summary>
        /// 不明
        /// </summary>
        [EnumMember]
        Unknown,
        /// <summary>
        /// その他
        /// </summary>
        [EnumMember]
        Other,
        /// <summary>
        /// クライアント装着型デバイス
        /// </summary>
        [EnumMember]
        ClientDevice,
        /// <summary>
        /// ホスト装着型デバイス
        /// </summary>
        [EnumMember]
        HostDevice,
        /// <summary>
        /// クライアント装着型ファイル
        /// </summary>
        [EnumMember]
        ClientFileMapping,
        /// <summary>
        /// ホスト装着型ファイル
        /// </summary>
        [EnumMember]
        HostFileMapping
    }
}
