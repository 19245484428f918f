/*
 * Fixes 131 result codes, numbered 0 through 130 with no gaps, as a data contract enum that can
 * cross a service boundary. Each member has an explicit value, so its integer stays the same if
 * members are reordered. The serializer writes the member name, though, so renaming a member
 * changes what is sent and breaks any peer that still uses the old name. The contract name and
 * namespace are set on the attribute, so moving or renaming the C# type does not change the
 * contract.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor.Core
{
  /// <summary>
  /// The namespace string is part of the contract's identity. An enum with the same name in another
  /// namespace will not match this one on the wire.
  /// </summary>
  [DataContract(Name = "Resulted", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Core")]
  public enum Resulted
  {
    /// <summary>
    /// Unknown is 0, so it is default(Resulted): a field or array slot of this type that is never
    /// assigned reads as Unknown.
    /// </summary>
    [EnumMember] Unknown = 0,
    /// <summary>
    /// Other is 1, not 0, so a value set to Other can be told apart from one that was never
    /// assigned.
    /// </summary>
    [EnumMember] Other = 1,
    [EnumMember] AdapterOrCardError = 2,
    [EnumMember] ApplicationSubsystemFailure = 3,
    [EnumMember] BandwidthReduced = 4,
    [EnumMember] ConnectionEstablishmentError = 5,
    [EnumMember] CommunicationsProtocolError = 6,
    [EnumMember] CommunicationsSubsystemFailure = 7,
    [EnumMember] ConfigurationOrCustomizationError = 8,
    [EnumMember] Congestion = 9,
    /// <summary>
    /// From here each member carries its value in hex as a trailing comment. The hex and decimal
    /// are the same number, for example 0x0000000A is 10 and 0x00000010 is 16.
    /// </summary>
    [EnumMember] CorruptData = 10, // 0x0000000A
    [EnumMember] CpuCyclesLimitExceeded = 11, // 0x0000000B
    [EnumMember] DataSetOrModemError = 12, // 0x0000000C
    [EnumMember] DegradedSignal = 13, // 0x0000000D
    [EnumMember] DTEDCEInterfaceError = 14, // 0x0000000E
    [EnumMember] EnclosureDoorOpen = 15, // 0x0000000F
    /// <summary>
    /// Values rise by exactly one per line, so there is no free number between two members. A new
    /// member has to take the next unused value, 131, at the end rather than renumber those below
    /// it.
    /// </summary>
    [EnumMember] EquipmentMalfunction = 16, // 0x00000010
    [EnumMember] ExcessiveVibration = 17, // 0x00000011
    [EnumMember] FileFormatError = 18, // 0x00000012
    [EnumMember] FireDetected = 19, // 0x00000013
    [EnumMember] FloodDetected = 20, // 0x00000014
    [EnumMember] FramingError = 21, // 0x00000015
    [EnumMember] HvacProblem = 22, // 0x00000016
    [EnumMember] HumidityUnacceptable = 23, // 0x00000017
    [EnumMember] IODeviceError = 24, // 0x00000018
    [EnumMember] InputDeviceError = 25, // 0x00000019
    [EnumMember] LanError = 26, // 0x0000001A
    [EnumMember] NontoxicLeakDetected = 27, // 0x0000001B
    [EnumMember] LocalNodeTransmissionError = 28, // 0x0000001C
    [EnumMember] LossOfFrame = 29, // 0x0000001D
    [EnumMember] LossOfSignal = 30, // 0x0000001E
    [EnumMember] MaterialSupplyExhausted = 31, // 0x0000001F
    /// <summary>
    /// The underlying type is int, so a cast such as (Resulted)200 compiles and runs but matches no
    /// member. Enum.IsDefined(typeof(Resulted), 200) returns false.
    /// </summary>
    [EnumMember] MultiplexerProblem = 32, // 0x00000020
    [EnumMember] OutOfMemory = 33, // 0x00000021
    [EnumMember] OutputDeviceError = 34, // 0x00000022
    [EnumMember] PerformanceDegraded = 35, // 0x00000023
    [EnumMember] PowerProblem = 36, // 0x00000024
    [EnumMember] PressureUnacceptable = 37, // 0x00000025
    [EnumMember] ProcessorProblemInternalMachineError = 38, // 0x00000026
    [EnumMember] PumpFailure = 39, // 0x00000027
    [EnumMember] QueueSizeExceeded = 40, // 0x00000028
    [EnumMember] ReceiveFailure = 41, // 0x00000029
    [EnumMember] ReceiverFailure = 42, // 0x0000002A
    [EnumMember] RemoteNodeTransmissionError = 43, // 0x0000002B
    [EnumMember] ResourceAtOrNearingCapacity = 44, // 0x0000002C
    [EnumMember] ResponseTimeExcessive = 45, // 0x0000002D
    [EnumMember] RetransmissionRateExcessive = 46, // 0x0000002E
    [EnumMember] SoftwareError = 47, // 0x0000002F
    /// <summary>
    /// For an enum without [Flags], the data contract serializer writes only defined member names.
    /// Serializing an undefined value such as (Resulted)200 therefore throws rather than sending
    /// the number.
    /// </summary>
    [EnumMember] SoftwareProgramAbnormallyTerminated = 48, // 0x00000030
    [EnumMember] SoftwareProgramErrorIncorrectResults = 49, // 0x00000031
    [EnumMember] StorageCapacityProblem = 50, // 0x00000032
    [EnumMember] TemperatureUnacceptable = 51, // 0x00000033
    [EnumMember] ThresholdCrossed = 52, // 0x00000034
    [EnumMember] TimingProblem = 53, // 0x00000035
    [EnumMember] ToxicLeakDetected = 54, // 0x00000036
    [EnumMember] TransmitFailure = 55, // 0x00000037
    [EnumMember] TransmitterFailure = 56, // 0x00000038
    [EnumMember] UnderlyingResourceUnavailable = 57, // 0x00000039
    [EnumMember] VersionMismatch = 58, // 0x0000003A
    /// <summary>
    /// [EnumMember] is given no Value, so the serialized text is the member name exactly as
    /// written, case included, such as PreviousAlertCleared.
    /// </summary>
    [EnumMember] PreviousAlertCleared = 59, // 0x0000003B
    [EnumMember] LogOnAttemptsFailed = 60, // 0x0000003C
    [EnumMember] SoftwareVirusDetected = 61, // 0x0000003D
    [EnumMember] HardwareSecurityBreached = 62, // 0x0000003E
    [EnumMember] DenialOfServiceDetected = 63, // 0x0000003F
    [EnumMember] SecurityCredentialMismatch = 64, // 0x00000040
    [EnumMember] UnauthorizedAccess = 65, // 0x00000041
    [EnumMember] AlarmReceived = 66, // 0x00000042
    [EnumMember] LossOfPointer = 67, // 0x00000043
    [EnumMember] PayloadMismatch = 68, // 0x00000044
    [EnumMember] TransmissionError = 69, // 0x00000045
    [EnumMember] ExcessiveErrorRate = 70, // 0x00000046
    [EnumMember] TraceProblem = 71, // 0x00000047
    /// <summary>
    /// Reading serialized data matches on these names, not the numbers. Respelling
    /// ElementUnavailable would keep value 72 but fail on stored or incoming data that holds the
    /// old text.
    /// </summary>
    [EnumMember] ElementUnavailable = 72, // 0x00000048
    [EnumMember] ElementMissing = 73, // 0x00000049
    [EnumMember] LossOfMultipleFrame = 74, // 0x0000004A
    [EnumMember] BroadcastChannelFailure = 75, // 0x0000004B
    [EnumMember] InvalidMessageReceived = 76, // 0x0000004C
    [EnumMember] RoutingFailure = 77, // 0x0000004D
    [EnumMember] BackplaneFailure = 78, // 0x0000004E
    [EnumMember] IdentifierDuplication = 79, // 0x0000004F
    [EnumMember] ProtectionPathFailure = 80, // 0x00000050
    [EnumMember] SyncLossOrMismatch = 81, // 0x00000051
    [EnumMember] TerminalProblem = 82, // 0x00000052
    [EnumMember] RealTimeClockFailure = 83, // 0x00000053
    [EnumMember] AntennaFailure = 84, // 0x00000054
    [EnumMember] BatteryChargingFailure = 85, // 0x00000055
    [EnumMember] DiskFailure = 86, // 0x00000056
    [EnumMember] FrequencyHoppingFailure = 87, // 0x00000057
    [EnumMember] LossOfRedundancy = 88, // 0x00000058
    [EnumMember] PowerSupplyFailure = 89, // 0x00000059
    [EnumMember] SignalQualityProblem = 90, // 0x0000005A
    [EnumMember] BatteryDischarging = 91, // 0x0000005B
    [EnumMember] BatteryFailure = 92, // 0x0000005C
    [EnumMember] CommercialPowerProblem = 93, // 0x0000005D
    [EnumMember] FanFailure = 94, // 0x0000005E
    [EnumMember] EngineFailure = 95, // 0x0000005F
    [EnumMember] SensorFailure = 96, // 0x00000060
    [EnumMember] FuseFailure = 97, // 0x00000061
    [EnumMember] GeneratorFailure = 98, // 0x00000062
    [EnumMember] LowBattery = 99, // 0x00000063
    [EnumMember] LowFuel = 100, // 0x00000064
    [EnumMember] LowWater = 101, // 0x00000065
    [EnumMember] ExplosiveGas = 102, // 0x00000066
    [EnumMember] HighWinds = 103, // 0x00000067
    [EnumMember] IceBuildup = 104, // 0x00000068
    [EnumMember] Smoke = 105, // 0x00000069
    [EnumMember] MemoryMismatch = 106, // 0x0000006A
    [EnumMember] OutOfCpuCycles = 107, // 0x0000006B
    [EnumMember] SoftwareEnvironmentProblem = 108, // 0x0000006C
    [EnumMember] SoftwareDownloadFailure = 109, // 0x0000006D
    [EnumMember] ElementReinitialized = 110, // 0x0000006E
    /// <summary>
    /// Timeout is 111, or 0x6F. Because numbering starts at 0 and never skips, the position of
    /// every member in the list equals its value.
    /// </summary>
    [EnumMember] Timeout = 111, // 0x0000006F
    [EnumMember] LoggingProblems = 112, // 0x00000070
    [EnumMember] LeakDetected = 113, // 0x00000071
    [EnumMember] ProtectionMechanismFailure = 114, // 0x00000072
    [EnumMember] ProtectingResourceFailure = 115, // 0x00000073
    [EnumMember] DatabaseInconsistency = 116, // 0x00000074
    [EnumMember] AuthenticationFailure = 117, // 0x00000075
    [EnumMember] BreachOfConfidentiality = 118, // 0x00000076
    [EnumMember] CableTamper = 119, // 0x00000077
    [EnumMember] DelayedInformation = 120, // 0x00000078
    [EnumMember] DuplicateInformation = 121, // 0x00000079
    [EnumMember] InformationMissing = 122, // 0x0000007A
    [EnumMember] InformationModification = 123, // 0x0000007B
    [EnumMember] InformationOutOfSequence = 124, // 0x0000007C
    [EnumMember] KeyExpired = 125, // 0x0000007D
    [EnumMember] NonRepudiationFailure = 126, // 0x0000007E
    [EnumMember] OutOfHoursActivity = 127, // 0x0000007F
    [EnumMember] OutOfService = 128, // 0x00000080
    [EnumMember] ProceduralError = 129, // 0x00000081
    /// <summary>
    /// UnexpectedInformation is the highest value, 130 (0x82), so every valid Resulted lies in 0 to
    /// 130 and fits in a single byte if narrowed.
    /// </summary>
    [EnumMember] UnexpectedInformation = 130, // 0x00000082
  }
}
