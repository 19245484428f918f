using System;
using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// アカウントロールタイプ
    /// </summary>
    [Flags]
    [DataContract(Name = "AccountRoleType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum AccountRoleType
    {
        /// <summary>
        /// オペレータ
        /// </summary>
        [EnumMember]
        Operator = 0,
        /// <summary>
        /// アドミニストレータ
        /// </summary>
        [EnumMember]
        Administrator = 1,

        /// <summary>
        /// コントローラアカウント
        /// </summary>
        [EnumMember]
        Controller = 1024,
        /// <summary>
        /// ws-man用アカウント
        /// </summary>
        [EnumMember]
        WSMan = 2048,
        /// <summary>
        /// 監視エージェント用アカウント
        /// </summary>
        [EnumMember]
        SysmonPerf = 4096,
    }
}
