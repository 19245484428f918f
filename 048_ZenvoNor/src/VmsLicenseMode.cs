namespace ZenvoNor
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A type to identify License mode.
    /// </summary>
    [DataContract]
    public enum VmsLicenseMode
    {
        /// <summary>
        /// Socket or OS mode.
        /// </summary>
        [EnumMember]
        SocketOrOS = 0,

        /// <summary>
        /// OS only mode.
        /// </summary>
        [EnumMember]
        OSOnly = 1,
    }
}
