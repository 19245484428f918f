namespace ZenvoNor.Core
{
	using System.Runtime.Serialization;

	/// <summary>
	/// A type to identify the cause of a system problem, as defined by ITU-T Rec. X.733: Alarm Reporting Function, September 1992 (ITU-T, 1992) and ITU-T Rec. X.736: Security Alarm Reporting Function, January 1992 (ITU-T, 1992).
	/// http://www.snmp-center.org/index.php?model=download&action=getwhatfile&fieldName=1193827333.zip&m_directory=&d_file_name=RFC3877.txt&d_real_directory=1
	/// </summary>
	[DataContract]
	public enum AlertType
	{

		#region AlertType:1-8

		/// <summary>
		/// Unknown
		/// </summary>
		[EnumMember]
        Unknown = 0,

		/// <summary>
		/// Indicates an alert type not defined by this specification.
		/// </summary>
		[EnumMember]
		Other = 1,

		/// <summary>
		/// Alert relates to a communications procedure, process, or capability.
		/// </summary>
		[EnumMember]
		CommunicationAlert = 2,

		/// <summary>
		/// Alert reflects the failure of an element to meet its quality-of-service obligations.
		/// </summary>
		[EnumMember]
		QualityOfServiceAlert = 3,

		/// <summary>
		/// Alert relates to a processing fault.
		/// </summary>
		[EnumMember]
		ProcessingError = 4,

		/// <summary>
		/// Alert reflects the failure of a physical device, and may possibly be caused by the lack of an essential supporting resource.
		/// </summary>
		[EnumMember]
		DeviceAlert = 5,

		/// <summary>
		/// Alert relates to a condition associated with an enclosure in which the physical resource is located.
		/// </summary>
		[EnumMember]
		EnvironmentalAlert = 6,

		/// <summary>
		/// Alert relates to a violation of a relationship defined in the managed system's model.
		/// </summary>
		[EnumMember]
		ModelChange = 7,

		/// <summary>
		/// Alert relates to a potential or actual security issue, including breach of confidentiality, intrusion detection, or denial of service.
		/// </summary>
		[EnumMember]
		SecurityAlert = 8,

		#endregion
	}
}
