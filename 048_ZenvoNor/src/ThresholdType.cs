namespace ZenvoNor
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A type that determines which of the four thresholds it is.
    /// </summary>
    [DataContract]
    public enum ThresholdType
    {

        /// <summary>
        /// Low level warning threshold.
        /// </summary>
        [EnumMember]
        LowerWarning = 0,

        /// <summary>
        /// Low level error threshold.
        /// </summary>
        [EnumMember]
        LowerError = 1,

        /// <summary>
        /// High level warning threshold.
        /// </summary>
        [EnumMember]
        UpperWarning = 2,

        /// <summary>
        /// High level error threshold.
        /// </summary>
        [EnumMember]
        UpperError = 3,
    }
}
