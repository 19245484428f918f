namespace ZenvoNor
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A type to identify the account type to which the username belongs.
    /// </summary>
    [DataContract]
    public enum UserAccountType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        [EnumMember]
        Unknown = 0,

        /// <summary>
        /// Administrator.
        /// </summary>
        [EnumMember]
        Administrators = 1,

        /// <summary>
        /// Operator.
        /// </summary>
        [EnumMember]
        Operators = 2,

        /// <summary>
        /// User.
        /// </summary>
        [EnumMember]
        Users = 3,

        /// <summary>
        /// User Setting.
        /// </summary>
        [EnumMember]
        UserSetting = 4
    }
}
