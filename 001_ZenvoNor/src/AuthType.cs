using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// 認証方式
    /// </summary>
    [DataContract(Name = "AuthType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum AuthType
    {
        /// <summary>
        /// 不明
        /// </summary>
        [EnumMember]
        Unknown,
        /// <summary>
        /// 認証無し
        /// </summary>
        [EnumMember]
        None,
        /// <summary>
        /// Basic認証
        /// </summary>
        [EnumMember]
        Basic,
        /// <summary>
        /// Digest認証
        /// </summary>
        [EnumMember]
        Digest,
        /// <summary>
        /// Negotiate認証
        /// </summary>
        [EnumMember]
        Negotiate,
        /// <summary>
        /// Kerberos認証
        /// </summary>
        [EnumMember]
        Kerberos,
        /// <summary>
        /// 証明書認証
        /// </summary>
        [EnumMember]
        Certificate,
        /// <summary>
        /// RakpHmacSha1認証
        /// </summary>
        [EnumMember]
        RAKPHMAKSHA1,
        /// <summary>
        /// RakpNone認証
        /// </summary>
        [EnumMember]
        RAKPNONE,
        /// <summary>
        /// RakpHmacMd5認証
        /// </summary>
        [EnumMember]
        RAKPHMACMD5,
        /// <summary>
        /// クライアント証明書認証
        /// </summary>
        [EnumMember]
        ClientCert,
    }
}
