namespace ZenvoNor
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Indicate Account Disabled Type.
    /// </summary>
    [DataContract]
    public enum UserDisabledType {

        /// <summary>
        /// Enabled
        /// </summary>
        [EnumMember]
        None = 0,

        /// <summary>
        /// Disabled (User setting)
        /// </summary>
        [EnumMember]
        UserSetting = 1,

        /// <summary>
        /// Disabled (Lockout)
        /// </summary>
        [EnumMember]
        Lockout = 2,
    }
}
