namespace ZenvoNor
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A type that expresses how traffic will be handle.
    /// </summary>
    [DataContract]
    public enum TrafficHandlingType {

	/// <summary>
        /// None
	/// </summary>
	[EnumMember]
	None = 0,

        /// <summary>
        /// Accepted.
        /// </summary>
        [EnumMember]
        Accept = 1,

        /// <summary>
        /// Destroy silently.
        /// </summary>
        [EnumMember]
        Drop = 2,

        /// <summary>
        /// Discarded and notify the sender of a rejection.
        /// </summary>
        [EnumMember]
        Reject = 3,
    }
}
