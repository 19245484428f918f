namespace ZenvoNor.Core
{
    [System.Runtime.Serialization.DataContractAttribute(Name = "AlertType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Core")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum AlertType
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CommunicationAlert = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        QualityOfServiceAlert = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProcessingError = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceAlert = 5,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EnvironmentalAlert = 6,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModelChange = 7,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SecurityAlert = 8,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Alert = 484,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkStorage = 485,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name = "Resulted", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Core")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum Resulted
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AdapterOrCardError = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ApplicationSubsystemFailure = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BandwidthReduced = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionEstablishmentError = 5,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CommunicationsProtocolError = 6,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CommunicationsSubsystemFailure = 7,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConfigurationOrCustomizationError = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Congestion = 9,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CorruptData = 10,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuCyclesLimitExceeded = 11,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DataSetOrModemError = 12,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DegradedSignal = 13,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DTEDCEInterfaceError = 14,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EnclosureDoorOpen = 15,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EquipmentMalfunction = 16,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExcessiveVibration = 17,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FileFormatError = 18,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FireDetected = 19,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FloodDetected = 20,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FramingError = 21,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HvacProblem = 22,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HumidityUnacceptable = 23,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IODeviceError = 24,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InputDeviceError = 25,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LanError = 26,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NontoxicLeakDetected = 27,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LocalNodeTransmissionError = 28,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LossOfFrame = 29,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LossOfSignal = 30,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MaterialSupplyExhausted = 31,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MultiplexerProblem = 32,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OutOfMemory = 33,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OutputDeviceError = 34,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PerformanceDegraded = 35,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerProblem = 36,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PressureUnacceptable = 37,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProcessorProblemInternalMachineError = 38,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PumpFailure = 39,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        QueueSizeExceeded = 40,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReceiveFailure = 41,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReceiverFailure = 42,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RemoteNodeTransmissionError = 43,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceAtOrNearingCapacity = 44,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResponseTimeExcessive = 45,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RetransmissionRateExcessive = 46,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareError = 47,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareProgramAbnormallyTerminated = 48,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareProgramErrorIncorrectResults = 49,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StorageCapacityProblem = 50,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TemperatureUnacceptable = 51,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThresholdCrossed = 52,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TimingProblem = 53,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ToxicLeakDetected = 54,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransmitFailure = 55,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransmitterFailure = 56,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnderlyingResourceUnavailable = 57,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VersionMismatch = 58,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PreviousAlertCleared = 59,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogOnAttemptsFailed = 60,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareVirusDetected = 61,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HardwareSecurityBreached = 62,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DenialOfServiceDetected = 63,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SecurityCredentialMismatch = 64,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnauthorizedAccess = 65,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AlarmReceived = 66,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LossOfPointer = 67,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PayloadMismatch = 68,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransmissionError = 69,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExcessiveErrorRate = 70,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TraceProblem = 71,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ElementUnavailable = 72,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ElementMissing = 73,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LossOfMultipleFrame = 74,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BroadcastChannelFailure = 75,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidMessageReceived = 76,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RoutingFailure = 77,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BackplaneFailure = 78,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IdentifierDuplication = 79,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProtectionPathFailure = 80,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SyncLossOrMismatch = 81,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TerminalProblem = 82,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RealTimeClockFailure = 83,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AntennaFailure = 84,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BatteryChargingFailure = 85,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskFailure = 86,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FrequencyHoppingFailure = 87,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LossOfRedundancy = 88,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerSupplyFailure = 89,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SignalQualityProblem = 90,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BatteryDischarging = 91,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BatteryFailure = 92,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CommercialPowerProblem = 93,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FanFailure = 94,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EngineFailure = 95,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SensorFailure = 96,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FuseFailure = 97,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GeneratorFailure = 98,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LowBattery = 99,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LowFuel = 100,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LowWater = 101,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExplosiveGas = 102,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HighWinds = 103,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IceBuildup = 104,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Smoke = 105,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemoryMismatch = 106,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OutOfCpuCycles = 107,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareEnvironmentProblem = 108,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareDownloadFailure = 109,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ElementReinitialized = 110,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Timeout = 111,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LoggingProblems = 112,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LeakDetected = 113,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProtectionMechanismFailure = 114,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProtectingResourceFailure = 115,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DatabaseInconsistency = 116,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AuthenticationFailure = 117,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BreachOfConfidentiality = 118,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CableTamper = 119,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DelayedInformation = 120,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DuplicateInformation = 121,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InformationMissing = 122,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InformationModification = 123,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InformationOutOfSequence = 124,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KeyExpired = 125,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonRepudiationFailure = 126,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OutOfHoursActivity = 127,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OutOfService = 128,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProceduralError = 129,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnexpectedInformation = 130,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotResult = 411,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unsolved = 412,
        // 035 PIM: an event not handled yet
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unprocessed = 611,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name = "Severity", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Core")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum Severity
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Information = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DegradedOrWarning = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Minor = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Major = 5,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Critical = 6,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FatalOrNonRecoverable = 7,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 9,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SecurityIssue = 10,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceUnavailable = 11,
        // 035 alive monitoring: other names of FatalOrNonRecoverable and Information
        Fatal = FatalOrNonRecoverable,
        Info = Information,
        // 035 PIM: another spelling of Information
        Informational = Information,
    }
}
