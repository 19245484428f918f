namespace ZenvoNor
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The mode for WWN.
    /// </summary>
    [DataContract]
    public enum WwnMode
    {
        /// <summary>
        /// Unknown case.
        /// </summary>
        [EnumMember]
        Unknown = 0,

        /// <summary>
        /// Because It is an invalid value WWPN for WWN.
        /// </summary>
        [EnumMember]
        Wwpn = 1,

        /// <summary>
        /// Because It is an invalid value WWNN for WWN.
        /// </summary>
        [EnumMember]
        Wwnn = 2,
 
    }
}
