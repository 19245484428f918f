namespace ZenvoNor.Core
{
	using System.Runtime.Serialization;

	/// <summary>
	/// The level of the problem.
	/// This is the descriptor of the severity, based on the common schema.
	/// </summary>
	[DataContract]
	public enum Severity
	{
		/// <summary>
		/// Unknown
		/// http://www.snmp-center.org/index.php?model=download&action=getwhatfile&fieldName=1193827333.zip&m_directory=&d_file_name=RFC3877.txt&d_real_directory=1
		/// </summary>
		[EnumMember]
        Unknown = 0,

		/// <summary>
		/// Other.
		/// </summary>
		[EnumMember]
		Other = 1,

		/// <summary>
		/// Information.
		/// </summary>
		[EnumMember]
		Information = 2,

		/// <summary>
		/// Degraded/Warning.
		/// </summary>
		[EnumMember]
		DegradedOrWarning = 3,

		/// <summary>
		/// Minor.
		/// </summary>
		[EnumMember]
		Minor = 4,

		/// <summary>
		/// Major.
		/// </summary>
		[EnumMember]
		Major = 5,

		/// <summary>
		/// Critical.
		/// </summary>
		[EnumMember]
		Critical = 6,

		/// <summary>
		/// Fatal/Non-Recoverable.
		/// </summary>
		[EnumMember]
		FatalOrNonRecoverable = 7,

		/// <summary>
		/// Successful.
		/// </summary>
		[EnumMember]
		Success = 8,

		/// <summary>
		/// Error.
		/// </summary>
		[EnumMember]
		Error = 9,

		/// <summary>
		/// Security Issue.
		/// </summary>
		[EnumMember]
		SecurityIssue = 10,

		/// <summary>
		/// Service Unavailable.
		/// </summary>
		[EnumMember]
		ServiceUnavailable = 11,
	}
}
