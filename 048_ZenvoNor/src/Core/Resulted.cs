namespace ZenvoNor.Core
{
	using System.Runtime.Serialization;

	/// <summary>
	/// A type to identify the cause of a system problem.
	/// </summary>
	[DataContract]
	public enum Resulted
	{

		/// <summary>
		/// Unknown
		/// http://www.snmp-center.org/index.php?model=download&action=getwhatfile&fieldName=1193827333.zip&m_directory=&d_file_name=RFC3877.txt&d_real_directory=1
		/// </summary>
		[EnumMember]
		Unknown = 0,

		/// <summary>
		/// Indicates a probable cause not defined by this specification.
		/// </summary>
		[EnumMember]
		Other = 1,

		/// <summary>
		/// An equipment-related problem where an adapter, a board, a plug-in, a daughter card, an interface card, etc. is in fault.
		/// </summary>
		[EnumMember]
		AdapterOrCardError = 2,

		/// <summary>
		/// The failure of an application subsystem.
		/// </summary>
		[EnumMember]
		ApplicationSubsystemFailure = 3,

		/// <summary>
		/// Indicates that a service is performing poorly and the ratio of full bandwidth is below an acceptable level.
		/// </summary>
		[EnumMember]
		BandwidthReduced = 4,

		/// <summary>
		/// Failure in establishing the appropriate connections, data sets, etc.
		/// </summary>
		[EnumMember]
		ConnectionEstablishmentError = 5,

		/// <summary>
		/// A protocol in the communication stack has an error.
		/// </summary>
		[EnumMember]
		CommunicationsProtocolError = 6,

		/// <summary>
		/// The failure of a communications subsystem.
		/// </summary>
		[EnumMember]
		CommunicationsSubsystemFailure = 7,

		/// <summary>
		/// This describes problem configuring a device, or a device having a wrong configuration.
		/// </summary>
		[EnumMember]
		ConfigurationOrCustomizationError = 8,

		/// <summary>
		/// Equipment related problem, where congestion occurs in the network.
		/// </summary>
		[EnumMember]
		Congestion = 9,

		/// <summary>
		/// Data has been corrupted and can no longer be relied on.
		/// </summary>
		[EnumMember]
		CorruptData = 10,

		/// <summary>
		/// Cpu capacity of an equipment has been reached to its maximum.
		/// </summary>
		[EnumMember]
		CpuCyclesLimitExceeded = 11,

		/// <summary>
		/// Equipment related problem, where the data set or the modem of a device is corrupt.
		/// </summary>
		[EnumMember]
		DataSetOrModemError = 12,

		/// <summary>
		/// Equipment related problem, where the signal is received with lower than expected or acceptable quality.
		/// </summary>
		[EnumMember]
		DegradedSignal = 13,

		/// <summary>
		/// This indicates problem in the interface between data terminal equipment (DTE) and data circuit-terminating equipment (DCE) e.g.,a modem.
		/// </summary>
		[EnumMember]
		DTEDCEInterfaceError = 14,

		/// <summary>
		/// An enclosure in which the equipment resides has its door open, refrigerator door open, equipment power cover open, etc.
		/// </summary>
		[EnumMember]
		EnclosureDoorOpen = 15,

		/// <summary>
		/// Any of Equipment/ Circuitry Problems which does not have a specific alarm code (e.g. oscillator problems, configuration related problems, etc.).
		/// </summary>
		[EnumMember]
		EquipmentMalfunction = 16,

		/// <summary>
		/// A vibration in the enclosure or housing where equipment resides, exists which is more than expected.
		/// </summary>
		[EnumMember]
		ExcessiveVibration = 17,

		/// <summary>
		/// This indicates a problem with file format.
		/// </summary>
		[EnumMember]
		FileFormatError = 18,

		/// <summary>
		/// A fire is detected in the enclosure where equipment may be placed.
		/// </summary>
		[EnumMember]
		FireDetected = 19,

		/// <summary>
		/// A flood is detected in the enclosure where equipment may be placed.
		/// </summary>
		[EnumMember]
		FloodDetected = 20,

		/// <summary>
		/// This indicates a problem with a procedure that delimits the stream of bits.
		/// </summary>
		[EnumMember]
		FramingError = 21,

		/// <summary>
		/// Humidity, temperature or other environmental attributes have exceeded acceptable level.
		/// </summary>
		[EnumMember]
		HvacProblem = 22,

		/// <summary>
		/// Humidity in the enclosure or housing where equipment resides, exists which is more than expected.
		/// </summary>
		[EnumMember]
		HumidityUnacceptable = 23,

		/// <summary>
		/// Error occurring when sending data to a device.
		/// </summary>
		[EnumMember]
		IODeviceError = 24,

		/// <summary>
		/// Error occurring when receiving data from a device.
		/// </summary>
		[EnumMember]
		InputDeviceError = 25,

		/// <summary>
		/// A problem on the local area network.
		/// </summary>
		[EnumMember]
		LanError = 26,

		/// <summary>
		/// Gaseous or fluid leak in the enclosure or housing where equipment resides exists which might affect the well being of the equipment e.g., water leaking over optical iron elements
		/// </summary>
		[EnumMember]
		NontoxicLeakDetected = 27,

		/// <summary>
		/// A problem with information sent out to a remote node.
		/// </summary>
		[EnumMember]
		LocalNodeTransmissionError = 28,

		/// <summary>
		/// Equipment related problem, where a frame (header) in received bit stream is not detected.
		/// </summary>
		[EnumMember]
		LossOfFrame = 29,

		/// <summary>
		/// Equipment related problem, where signal is not received at all at the equipment port.
		/// </summary>
		[EnumMember]
		LossOfSignal = 30,

		/// <summary>
		/// Equipment detects that its consumable material such as toner, ink, developer in laser printer etc., is exhausted.
		/// </summary>
		[EnumMember]
		MaterialSupplyExhausted = 31,

		/// <summary>
		/// Equipment related problem, where multiplexer is unable to perform its intended function due to internal failure, loss of input channel, etc.
		/// </summary>
		[EnumMember]
		MultiplexerProblem = 32,

		/// <summary>
		/// Equipment unable to perform intended function or due to poor service, where memory is full or limit reached.
		/// </summary>
		[EnumMember]
		OutOfMemory = 33,

		/// <summary>
		/// A device generating data for an outside device is not operating properly.
		/// </summary>
		[EnumMember]
		OutputDeviceError = 34,

		/// <summary>
		/// There is a deterioration in service performance.
		/// </summary>
		[EnumMember]
		PerformanceDegraded = 35,

		/// <summary>
		/// There is a problem associated with supply of electrical power from battery or commercial location.
		/// </summary>
		[EnumMember]
		PowerProblem = 36,

		/// <summary>
		/// A detected pressure, vacuum or air flow at a point in time or over an interval of time in the enclosure or housing where equipment resides exists which is unexpected or unacceptable.
		/// </summary>
		[EnumMember]
		PressureUnacceptable = 37,

		/// <summary>
		/// Equipment related problem, where internal software or interface board is malfunctioning.
		/// </summary>
		[EnumMember]
		ProcessorProblemInternalMachineError = 38,

		/// <summary>
		/// The pump related for equipment is in fault.
		/// </summary>
		[EnumMember]
		PumpFailure = 39,

		/// <summary>
		/// A queue is at the size limit.
		/// </summary>
		[EnumMember]
		QueueSizeExceeded = 40,

		/// <summary>
		/// Equipment related problem, where the receiver of a device is not operational e.g., in PON link.
		/// </summary>
		[EnumMember]
		ReceiveFailure = 41,

		/// <summary>
		/// Equipment related problem, where head-end receiver the link is not operational.
		/// </summary>
		[EnumMember]
		ReceiverFailure = 42,

		/// <summary>
		/// A problem with information received from a remote node.
		/// </summary>
		[EnumMember]
		RemoteNodeTransmissionError = 43,

		/// <summary>
		/// Indications that a resource is at or approaching capacity.
		/// </summary>
		[EnumMember]
		ResourceAtOrNearingCapacity = 44,

		/// <summary>
		/// The response time degraded to unacceptable limit.
		/// </summary>
		[EnumMember]
		ResponseTimeExcessive = 45,

		/// <summary>
		/// The rate of retransmission has reached an unacceptable level.
		/// </summary>
		[EnumMember]
		RetransmissionRateExcessive = 46,

		/// <summary>
		/// There is a software indication/alert.
		/// </summary>
		[EnumMember]
		SoftwareError = 47,

		/// <summary>
		/// A software process in the system abnormally terminated due to a software program error.
		/// </summary>
		[EnumMember]
		SoftwareProgramAbnormallyTerminated = 48,

		/// <summary>
		/// A software program has a bug, due to which, it is not performing as expected.
		/// </summary>
		[EnumMember]
		SoftwareProgramErrorIncorrectResults = 49,

		/// <summary>
		/// Equipment corresponding to storage capacity is in fault.
		/// </summary>
		[EnumMember]
		StorageCapacityProblem = 50,

		/// <summary>
		/// A detected temperature in the enclosure or housing where equipment resides exists which is unexpected or unacceptable.
		/// </summary>
		[EnumMember]
		TemperatureUnacceptable = 51,

		/// <summary>
		/// This indicates a threshold to provide fault management data is crossed. e.g., number of soft retrials, number of non-repairable frames etc.
		/// </summary>
		[EnumMember]
		ThresholdCrossed = 52,

		/// <summary>
		/// The system detected excessive difference between expected timing and detected timing.
		/// </summary>
		[EnumMember]
		TimingProblem = 53,

		/// <summary>
		/// Toxic leak is detected in the enclosure or housing where equipment resides.
		/// </summary>
		[EnumMember]
		ToxicLeakDetected = 54,

		/// <summary>
		/// A transmit failure (e.g., loss of signal, hardware problem in a laser etc.) in an equipment is observed.
		/// </summary>
		[EnumMember]
		TransmitFailure = 55,

		/// <summary>
		/// A transmit problem in equipment is observed.
		/// </summary>
		[EnumMember]
		TransmitterFailure = 56,

		/// <summary>
		/// A software process cannot continue because a needed resource is not available.
		/// </summary>
		[EnumMember]
		UnderlyingResourceUnavailable = 57,

		/// <summary>
		/// Encountered software version is not the one expected. E.g., OSSs have not been upgraded to be compatible with the network element's release.
		/// </summary>
		[EnumMember]
		VersionMismatch = 58,

		/// <summary>
		/// A previously reported problem with an equipment is now cleared.
		/// </summary>
		[EnumMember]
		PreviousAlertCleared = 59,

		/// <summary>
		/// A potential intruder trying to gain unauthorized access has exceeded the preset limit for unsuccessful log on attempts.
		/// </summary>
		[EnumMember]
		LogOnAttemptsFailed = 60,

		/// <summary>
		/// A software virus is detected.
		/// </summary>
		[EnumMember]
		SoftwareVirusDetected = 61,

		/// <summary>
		/// Security of facilities or equipment is breached.
		/// </summary>
		[EnumMember]
		HardwareSecurityBreached = 62,

		/// <summary>
		/// Requests to access service was denied by the equipment for legal or security reasons. e.g., DOS attack. This also applies to the synchronous sources at the respective sink timing node if they develop a good or bad status after initial lock.
		/// </summary>
		[EnumMember]
		DenialOfServiceDetected = 63,

		/// <summary>
		/// Authenticated credentials are corrupted or are not in sync with its user.
		/// </summary>
		[EnumMember]
		SecurityCredentialMismatch = 64,

		/// <summary>
		/// Attempted unauthorized access has been detected.
		/// </summary>
		[EnumMember]
		UnauthorizedAccess = 65,

		/// <summary>
		/// An alarm signal detected. e.g. remote transmitter failure, unequipped received signal etc. In PDH interface it means presence (or absence) of a 2 Mbps signal represented by all logic ones stream.
		/// </summary>
		[EnumMember]
		AlarmReceived = 66,

		/// <summary>
		/// A pointer needed to process the traffic is different from that expected. E.g., anAU(F), TU(F) and SSF problems.
		/// </summary>
		[EnumMember]
		LossOfPointer = 67,

		/// <summary>
		/// A payload signal incompatible with the payload accepting capability of receiving device has been received, E.g., STM-1 VC-4 interface device receiving a VC-3 in a TUG3 location.
		/// </summary>
		[EnumMember]
		PayloadMismatch = 68,

		/// <summary>
		/// A loss of transmission is detected.
		/// </summary>
		[EnumMember]
		TransmissionError = 69,

		/// <summary>
		/// The threshold for transmission quality degradation has been exceeded.
		/// </summary>
		[EnumMember]
		ExcessiveErrorRate = 70,

		/// <summary>
		/// An unidentified message is detected.
		/// </summary>
		[EnumMember]
		TraceProblem = 71,

		/// <summary>
		/// As a normal output to the user, a component in the system is not available or has been removed. E.g. USB device, printer, etc.
		/// </summary>
		[EnumMember]
		ElementUnavailable = 72,

		/// <summary>
		/// An identifier associated with the information required to be processed cannot be detected.
		/// </summary>
		[EnumMember]
		ElementMissing = 73,

		/// <summary>
		/// Equipment related problem, where frame(s) in received bit stream are missing.
		/// </summary>
		[EnumMember]
		LossOfMultipleFrame = 74,

		/// <summary>
		/// The reason for the broadcast channel failure is not defined in the recommendation.
		/// </summary>
		[EnumMember]
		BroadcastChannelFailure = 75,

		/// <summary>
		/// The reason for the received message being invalid other than “Message Format Error” is not defined in the recommendation.
		/// </summary>
		[EnumMember]
		InvalidMessageReceived = 76,

		/// <summary>
		/// The reason for routing failure is not defined in the recommendation.
		/// </summary>
		[EnumMember]
		RoutingFailure = 77,

		/// <summary>
		/// A problem with the backplane interface of a device prevents it from transmitting or receiving data through the backplane for its core function.
		/// </summary>
		[EnumMember]
		BackplaneFailure = 78,

		/// <summary>
		/// This indicates that software or hardware detected identifier duplication for either an alert object, a managed object or a resource within a device.
		/// </summary>
		[EnumMember]
		IdentifierDuplication = 79,

		/// <summary>
		/// Disruption in switching to the protection link during an automatic protection switch indicates protection path failure.
		/// </summary>
		[EnumMember]
		ProtectionPathFailure = 80,

		/// <summary>
		/// This indicates that the device has lost or has different synchronization message signals compared with those expected by the synchronization messaging network.
		/// </summary>
		[EnumMember]
		SyncLossOrMismatch = 81,

		/// <summary>
		/// This indicates I/O devices associated with the device could not be installed (e.g. the device's console is unavailable).
		/// </summary>
		[EnumMember]
		TerminalProblem = 82,

		/// <summary>
		/// This indicates an error preventing the real time clock from ticking (preventing correct calendar time from being maintained).
		/// </summary>
		[EnumMember]
		RealTimeClockFailure = 83,

		/// <summary>
		/// This indicates that antenna system which is part of the support system has failed.
		/// </summary>
		[EnumMember]
		AntennaFailure = 84,

		/// <summary>
		/// This indicates a failure of battery charging procedure.
		/// </summary>
		[EnumMember]
		BatteryChargingFailure = 85,

		/// <summary>
		/// This indicates a failure disk of monitor server.
		/// </summary>
		[EnumMember]
		DiskFailure = 86,

		/// <summary>
		/// This indicates that the radio is operating in the synchronization mode when the frequency hopping is in progress.
		/// </summary>
		[EnumMember]
		FrequencyHoppingFailure = 87,

		/// <summary>
		/// This indicates that a problem is occurring with the redundant support system components.
		/// </summary>
		[EnumMember]
		LossOfRedundancy = 88,

		/// <summary>
		/// This indicates failure of a power supply subsystem.
		/// </summary>
		[EnumMember]
		PowerSupplyFailure = 89,

		/// <summary>
		/// This indicates one of that the signal quality of communication is low.
		/// </summary>
		[EnumMember]
		SignalQualityProblem = 90,

		/// <summary>
		/// This indicates state in which battery is discharging.
		/// </summary>
		[EnumMember]
		BatteryDischarging = 91,

		/// <summary>
		/// This indicates state in which battery is out of order.
		/// </summary>
		[EnumMember]
		BatteryFailure = 92,

		/// <summary>
		/// This indicate a condition of Commercial electrical power failure or out of range.
		/// </summary>
		[EnumMember]
		CommercialPowerProblem = 93,

		/// <summary>
		/// This indicates fan is out of order state.
		/// </summary>
		[EnumMember]
		FanFailure = 94,

		/// <summary>
		/// This indicates engine is out of order.
		/// </summary>
		[EnumMember]
		EngineFailure = 95,

		/// <summary>
		/// This indicates sensor is out of order. (sensor information)
		/// </summary>
		[EnumMember]
		SensorFailure = 96,

		/// <summary>
		/// This indicates that fuse is out of order.
		/// </summary>
		[EnumMember]
		FuseFailure = 97,

		/// <summary>
		/// This indicates a failure of generator.
		/// </summary>
		[EnumMember]
		GeneratorFailure = 98,

		/// <summary>
		/// This indicates that battery is out of stock.
		/// </summary>
		[EnumMember]
		LowBattery = 99,

		/// <summary>
		/// This indicates the shortage of fuel.
		/// </summary>
		[EnumMember]
		LowFuel = 100,

		/// <summary>
		/// This indicates the shortage of water.
		/// </summary>
		[EnumMember]
		LowWater = 101,

		/// <summary>
		/// This indicates is detected explosive gas leakage.
		/// </summary>
		[EnumMember]
		ExplosiveGas = 102,

		/// <summary>
		/// This indicates a incidental disaster, Such as typhoon and tornado.
		/// </summary>
		[EnumMember]
		HighWinds = 103,

		/// <summary>
		/// This indicates the accumulated snow.
		/// </summary>
		[EnumMember]
		IceBuildup = 104,

		/// <summary>
		/// This indicates detect the smoke.
		/// </summary>
		[EnumMember]
		Smoke = 105,

		/// <summary>
		/// This indicates invalid combination of memory module.
		/// </summary>
		[EnumMember]
		MemoryMismatch = 106,

		/// <summary>
		/// This indicates the action of environmental monitoring software was performed more than planned.
		/// </summary>
		[EnumMember]
		OutOfCpuCycles = 107,

		/// <summary>
		/// This indicate the environmental monitoring software or other relevant software has problems.
		/// </summary>
		[EnumMember]
		SoftwareEnvironmentProblem = 108,

		/// <summary>
		/// This indicates that it failed to download the appropriate software for environmental monitoring.
		/// </summary>
		[EnumMember]
		SoftwareDownloadFailure = 109,

		/// <summary>
		/// This indicates that the device reinitialized any of its components (repeatedly) in order to resolve another problem.
		/// </summary>
		[EnumMember]
		ElementReinitialized = 110,

		/// <summary>
		/// This indicates the action and response of environmental monitoring software was performed in time out.
		/// </summary>
		[EnumMember]
		Timeout = 111,

		/// <summary>
		/// This indicates problems with function of event log software.
		/// </summary>
		[EnumMember]
		LoggingProblems = 112,

		/// <summary>
		/// This indicates detect the leakage or excess flow of oil or liquid or cooling medium.
		/// </summary>
		[EnumMember]
		LeakDetected = 113,

		/// <summary>
		/// This indicates failure of the mechanism or resource designed to protect against unauthorized activities.
		/// </summary>
		[EnumMember]
		ProtectionMechanismFailure = 114,

		/// <summary>
		/// This indicates an internal failure of the resource used to resolve security issues.
		/// </summary>
		[EnumMember]
		ProtectingResourceFailure = 115,

		/// <summary>
		/// This indicates that consistency checking of a database found an inconsistency.
		/// </summary>
		[EnumMember]
		DatabaseInconsistency = 116,

		/// <summary>
		/// This indicates the verification procedure against illegal login was failed.
		/// </summary>
		[EnumMember]
		AuthenticationFailure = 117,

		/// <summary>
		/// Privacy is breached.
		/// </summary>
		[EnumMember]
		BreachOfConfidentiality = 118,

		/// <summary>
		/// This indicates a wiring issue for broadcasting setting. Such as that the signal desired to transmit from a transmission device is detected by an unspecified receiving device.
		/// </summary>
		[EnumMember]
		CableTamper = 119,

		/// <summary>
		/// This indicates the delayed of information arrival time.
		/// </summary>
		[EnumMember]
		DelayedInformation = 120,

		/// <summary>
		/// The data indicates duplicate information.
		/// </summary>
		[EnumMember]
		DuplicateInformation = 121,

		/// <summary>
		/// This indicates the lack of information required to process.
		/// </summary>
		[EnumMember]
		InformationMissing = 122,

		/// <summary>
		/// This indicates that something inconsistent in the information was detected.
		/// </summary>
		[EnumMember]
		InformationModification = 123,

		/// <summary>
		/// This indicates that the sequence of the information changed, was failed or timing is not correct.
		/// </summary>
		[EnumMember]
		InformationOutOfSequence = 124,

		/// <summary>
		/// The predetermined key in the certification has expired.
		/// </summary>
		[EnumMember]
		KeyExpired = 125,

		/// <summary>
		/// The system detected a non-repudiation failure.
		/// </summary>
		[EnumMember]
		NonRepudiationFailure = 126,

		/// <summary>
		/// This indicates the procedure of work was performed out of the planned time.
		/// </summary>
		[EnumMember]
		OutOfHoursActivity = 127,

		/// <summary>
		/// The system is not operating.
		/// </summary>
		[EnumMember]
		OutOfService = 128,

		/// <summary>
		/// This indicates a problem with the procedure, which was performed by protocol and operational software.
		/// </summary>
		[EnumMember]
		ProceduralError = 129,

		/// <summary>
		/// The information is not conform to predetermined rules.
		/// </summary>
		[EnumMember]
		UnexpectedInformation = 130,
	}
}
