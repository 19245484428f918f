using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// プロトコルタイプ
    /// </summary>
    [DataContract(Name = "AccountProtocolType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum AccountProtocolType
    {
        /// <summary>
        /// 未知
        /// </summary>
        [EnumMember]
        Unknown,
        /// <summary>
        /// IPMI
        /// </summary>
        [EnumMember]
        IPMI,
        /// <summary>
        /// WSMan
        /// </summary>
        [EnumMember]
        WSMan,
        /// <summary>
        /// HTTP
        /// </summary>
        [EnumMember]
        HTTP,
        /// <summary>
        /// HTTPS
        /// </summary>
        [EnumMember]
        HTTPS,
        /// <summary>
        /// SSH
        /// </summary>
        [EnumMember]
        SSH,
        /// <summary>
        /// telnet
        /// </summary>
        [EnumMember]
        telnet,
        /// <summary>
        /// SLP
        /// </summary>
        [EnumMember]
        SLP,
        /// <summary>
        /// SNMP
        /// </summary>
        [EnumMember]
        SNMP,
        /// <summary>
        /// FTP
        /// </summary>
        [EnumMember]
        FTP,
        /// <summary>
        /// SFTP
        /// </summary>
        [EnumMember]
        SFTP,
        /// <summary>
        /// TFTP
        /// </summary>
        [EnumMember]
        TFTP,
        /// <summary>
        /// SnmpTrap
        /// </summary>
        [EnumMember]
        SNMPTrap,
        /// <summary>
        /// ESMORG
        /// </summary>
        [EnumMember]
        ESMORG,
        /// <summary>
        /// DPMORG
        /// </summary>
        [EnumMember]
        DPMORG,
        /// <summary>
        /// VOEP
        /// </summary>
        [EnumMember]
        VOEP,
        /// <summary>
        /// OsAuth
        /// </summary>
        [EnumMember]
        OsAuth,
    }
}
