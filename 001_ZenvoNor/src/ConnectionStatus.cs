using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// 接続状態
    /// </summary>
    [DataContract(Name = "ConnectionStatus", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ConnectionStatus
    {
        /// <summary>
        /// 不明
        /// </summary>
        [EnumMember]
        Unknown,
        /// <summary>
        /// 接続
        /// </summary>
        [EnumMember]
        Connected,
        /// <summary>
        /// 切断
        /// </summary>
        [EnumMember]
        Disconnected,
        /// <summary>
        /// 応答なし
        /// </summary>
        [EnumMember]
        NotResponding,
        /// <summary>
        /// メンテナンスモード
        /// </summary>
        [EnumMember]
        MaintenanceMode,
        /// <summary>
        /// 認証失敗
        /// </summary>
        [EnumMember]
        NotAuthenticate,
        /// <summary>
        /// 無効
        /// </summary>
        [EnumMember]
        Invalid
    }
}
