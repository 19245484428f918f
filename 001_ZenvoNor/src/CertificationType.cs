using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// 認証タイプ
    /// </summary>
    [DataContract(Name = "CertificationType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum CertificationType
    {
        /// <summary>
        /// ローカルユーザ
        /// </summary>
        [EnumMember]
        LocalUser,
        /// <summary>
        /// システム連携(LDAP)
        /// </summary>
        [EnumMember]
        SystemLDAP,
        /// <summary>
        /// ユーザ個別連携(LDAP)
        /// </summary>
        [EnumMember]
        UserLDAP,
    }
}
