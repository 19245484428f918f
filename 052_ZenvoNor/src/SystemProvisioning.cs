#pragma warning disable 1591

#if DUPLICATE_ENUMS_052 // duplicates of the enums built from 001_ZenvoNor (CS_ENUMTYPES.cs, Core/MS_ENUMTYPES.cs, DataAccess/ViewType.cs, OptimalPlacement/RestrictionErrorType.cs)
namespace ZenvoNor {
    
    
    /// <summary>
    /// TeamingType
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="TeamingType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [global::System.FlagsAttribute()]
    public enum TeamingType : int {
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Aft = 1,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Alb = 2,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Rlb = 4,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Sft = 8,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Slb = 16,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Sla = 32,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Dla = 64,
    }
    
    /// <summary>
    /// ThresholdType
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ThresholdType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ThresholdType : int {
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LowerWarning = 0,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LowerError = 1,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        UpperWarning = 2,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        UpperError = 3,
    }
    
    /// <summary>
    /// TrafficHandlingType
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="TrafficHandlingType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum TrafficHandlingType : int {
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Accept = 1,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Drop = 2,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Reject = 3,
    }
    
    /// <summary>
    /// UserAccountType
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="UserAccountType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum UserAccountType : int {
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Administrators = 1,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Operators = 2,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Users = 3,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        UserSetting = 4,
    }
    
    /// <summary>
    /// VlanType
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="VlanType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum VlanType : int {
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Port = 1,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        MacAddress = 2,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Protocol = 3,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        IpSubnet = 4,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        None = 5,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Vlan = 6,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Trunk = 7,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Private = 8,
    }
    
    /// <summary>
    /// WwnMode
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="WwnMode", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum WwnMode : int {
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Wwpn = 1,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Wwnn = 2,
    }
}

namespace ZenvoNor.Core {
    
    
    /// <summary>
    /// AlertType
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="AlertType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Core")]
    public enum AlertType : int {
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 1,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        CommunicationAlert = 2,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        QualityOfServiceAlert = 3,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ProcessingError = 4,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceAlert = 5,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        EnvironmentalAlert = 6,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ModelChange = 7,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SecurityAlert = 8,
    }
    
    /// <summary>
    /// Resulted
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="Resulted", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Core")]
    public enum Resulted : int {
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 1,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        AdapterOrCardError = 2,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ApplicationSubsystemFailure = 3,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        BandwidthReduced = 4,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionEstablishmentError = 5,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        CommunicationsProtocolError = 6,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        CommunicationsSubsystemFailure = 7,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ConfigurationOrCustomizationError = 8,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Congestion = 9,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        CorruptData = 10,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        CpuCyclesLimitExceeded = 11,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DataSetOrModemError = 12,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DegradedSignal = 13,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DTEDCEInterfaceError = 14,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        EnclosureDoorOpen = 15,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        EquipmentMalfunction = 16,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ExcessiveVibration = 17,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FileFormatError = 18,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FireDetected = 19,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FloodDetected = 20,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FramingError = 21,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        HvacProblem = 22,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        HumidityUnacceptable = 23,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        IODeviceError = 24,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        InputDeviceError = 25,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LanError = 26,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        NontoxicLeakDetected = 27,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LocalNodeTransmissionError = 28,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LossOfFrame = 29,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LossOfSignal = 30,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        MaterialSupplyExhausted = 31,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        MultiplexerProblem = 32,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        OutOfMemory = 33,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        OutputDeviceError = 34,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        PerformanceDegraded = 35,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        PowerProblem = 36,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        PressureUnacceptable = 37,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ProcessorProblemInternalMachineError = 38,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        PumpFailure = 39,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        QueueSizeExceeded = 40,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ReceiveFailure = 41,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ReceiverFailure = 42,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        RemoteNodeTransmissionError = 43,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceAtOrNearingCapacity = 44,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ResponseTimeExcessive = 45,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        RetransmissionRateExcessive = 46,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareError = 47,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareProgramAbnormallyTerminated = 48,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareProgramErrorIncorrectResults = 49,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        StorageCapacityProblem = 50,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        TemperatureUnacceptable = 51,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ThresholdCrossed = 52,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        TimingProblem = 53,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ToxicLeakDetected = 54,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        TransmitFailure = 55,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        TransmitterFailure = 56,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        UnderlyingResourceUnavailable = 57,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        VersionMismatch = 58,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        PreviousAlertCleared = 59,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LogOnAttemptsFailed = 60,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareVirusDetected = 61,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        HardwareSecurityBreached = 62,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DenialOfServiceDetected = 63,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SecurityCredentialMismatch = 64,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        UnauthorizedAccess = 65,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        AlarmReceived = 66,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LossOfPointer = 67,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        PayloadMismatch = 68,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        TransmissionError = 69,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ExcessiveErrorRate = 70,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        TraceProblem = 71,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ElementUnavailable = 72,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ElementMissing = 73,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LossOfMultipleFrame = 74,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        BroadcastChannelFailure = 75,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidMessageReceived = 76,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        RoutingFailure = 77,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        BackplaneFailure = 78,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        IdentifierDuplication = 79,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ProtectionPathFailure = 80,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SyncLossOrMismatch = 81,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        TerminalProblem = 82,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        RealTimeClockFailure = 83,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        AntennaFailure = 84,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        BatteryChargingFailure = 85,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DiskFailure = 86,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FrequencyHoppingFailure = 87,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LossOfRedundancy = 88,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        PowerSupplyFailure = 89,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SignalQualityProblem = 90,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        BatteryDischarging = 91,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        BatteryFailure = 92,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        CommercialPowerProblem = 93,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FanFailure = 94,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        EngineFailure = 95,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SensorFailure = 96,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FuseFailure = 97,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        GeneratorFailure = 98,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LowBattery = 99,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LowFuel = 100,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LowWater = 101,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ExplosiveGas = 102,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        HighWinds = 103,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        IceBuildup = 104,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Smoke = 105,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        MemoryMismatch = 106,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        OutOfCpuCycles = 107,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareEnvironmentProblem = 108,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareDownloadFailure = 109,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ElementReinitialized = 110,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Timeout = 111,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LoggingProblems = 112,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LeakDetected = 113,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ProtectionMechanismFailure = 114,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ProtectingResourceFailure = 115,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DatabaseInconsistency = 116,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        AuthenticationFailure = 117,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        BreachOfConfidentiality = 118,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        CableTamper = 119,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DelayedInformation = 120,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DuplicateInformation = 121,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        InformationMissing = 122,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        InformationModification = 123,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        InformationOutOfSequence = 124,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        KeyExpired = 125,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        NonRepudiationFailure = 126,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        OutOfHoursActivity = 127,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        OutOfService = 128,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ProceduralError = 129,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        UnexpectedInformation = 130,
    }
    
    /// <summary>
    /// Severity
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="Severity", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Core")]
    public enum Severity : int {
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 1,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Information = 2,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        DegradedOrWarning = 3,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Minor = 4,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Major = 5,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Critical = 6,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        FatalOrNonRecoverable = 7,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 8,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 9,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SecurityIssue = 10,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceUnavailable = 11,
    }
}

namespace ZenvoNor.DataAccess {
    
    
    /// <summary>
    /// ViewType
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ViewType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.DataAccess")]
    public enum ViewType : int {
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        MonitoringView = 0,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceView = 1,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        GroupView = 2,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualView = 3,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ControlView = 4,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        PortalView = 5,
    }
}

namespace ZenvoNor.OptimalPlacement {
    
    
    /// <summary>
    /// RestrictionErrorType
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="RestrictionErrorType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.OptimalPlacement")]
    [global::System.FlagsAttribute()]
    public enum RestrictionErrorType : int {
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidType = 1,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ConflictType = 2,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ConflictPinAndEq = 4,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ConflictPriority = 8,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Loop = 16,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        SourceGroupIsNotFound = 32,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        TargetGroupIsNotFound = 64,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        ConflictRelation = 128,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        LegacyRestriction = 256,
    }
}

#endif
namespace ZenvoNor.UniversalConnector {
#if DUPLICATE_ENUMS_052 // ConfigStatus: built from 001_ZenvoNor/src/UniversalConnector/ConfigStatus.cs
    
    
    /// <summary>
    /// ConfigStatus
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ConfigStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnect" +
        "or")]
    public enum ConfigStatus : int {
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Indispensable = 1,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Unestablished = 2,
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Established = 3,
    }
#endif
    
    
    /// <summary>
    /// 機器起動・AS通知種別
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum ASEventID : int {
        
        /// <summary>
        /// リプライ
        /// </summary>
        RESPONSE = 0,
        
        /// <summary>
        /// アテンション
        /// </summary>
        ATTENTION = 1,
    }
    
    /// <summary>
    /// PVMジョブ結果
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum JobResult : int {
        
        /// <summary>
        /// 正常終了
        /// </summary>
        NORMAL = 0,
        
        /// <summary>
        /// キャンセル終了
        /// </summary>
        CANCEL = 1,
        
        /// <summary>
        /// キャンセル失敗
        /// </summary>
        CANCELFAIL = 2,
        
        /// <summary>
        /// 設定失敗
        /// </summary>
        CONFIGFAIL = 3,
        
        /// <summary>
        /// 異常発生
        /// </summary>
        ERROR = 4,
        
        /// <summary>
        /// バッファサイズ計測用
        /// </summary>
        MAX = 5,
    }
    
    /// <summary>
    /// PVM機器種別
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PVMServerKind : int {
        
        /// <summary>
        /// サーバではない
        /// </summary>
        NO_SERVER = 0,
        
        /// <summary>
        /// 物理サーバ
        /// </summary>
        PHYSICALSERVER = 1,
        
        /// <summary>
        /// 仮想マシン
        /// </summary>
        VIRTUALMACHINE = 2,
    }
    
    /// <summary>
    /// PVMデバック用ログレベル
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PVM_DebugLog_mode : int {
        
        /// <summary>
        /// 全てのログ
        /// </summary>
        ALL = 0,
        
        /// <summary>
        /// 異常系ログ
        /// </summary>
        ERROR = 1,
        
        /// <summary>
        /// Warningログ
        /// </summary>
        WARNING = 2,
        
        /// <summary>
        /// INFOログ
        /// </summary>
        INFO = 3,
        
        /// <summary>
        /// TraceLevel1ログ
        /// </summary>
        TRACE1 = 4,
        
        /// <summary>
        /// TraceLevel2ログ
        /// </summary>
        TRACE2 = 5,
        
        /// <summary>
        /// TraceLevel3ログ
        /// </summary>
        TRACE3 = 6,
        
        /// <summary>
        /// TraceLevel4ログ
        /// </summary>
        TRACE4 = 7,
        
        /// <summary>
        /// TraceLevel5ログ
        /// </summary>
        TRACE5 = 8,
        
        /// <summary>
        /// ADS向けログ
        /// </summary>
        ADS = 9,
        
        /// <summary>
        /// API向けログ
        /// </summary>
        API = 10,
        
        /// <summary>
        /// AS向けログ
        /// </summary>
        AS = 11,
        
        /// <summary>
        /// CMD向けログ
        /// </summary>
        CMD = 12,
        
        /// <summary>
        /// Core向けログ
        /// </summary>
        CORE = 13,
        
        /// <summary>
        /// DPM向けログ
        /// </summary>
        DPM = 14,
        
        /// <summary>
        /// GUI向けログ
        /// </summary>
        GUI = 15,
        
        /// <summary>
        /// Netvisor向けログ
        /// </summary>
        NETVISOR = 16,
        
        /// <summary>
        /// Switch向けログ
        /// </summary>
        SWITCH = 17,
        
        /// <summary>
        /// VM向けログ
        /// </summary>
        VM = 18,
    }
    
    /// <summary>
    /// PVM通常用ログレベル
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PVM_UsualLog_mode : int {
        
        /// <summary>
        /// 全てのログ
        /// </summary>
        ALL = 0,
        
        /// <summary>
        /// 通常ログ
        /// </summary>
        NORMAL = 1,
        
        /// <summary>
        /// 詳細情報ログ
        /// </summary>
        DITALS = 2,
        
        /// <summary>
        /// ADS向けログ
        /// </summary>
        ADS = 3,
        
        /// <summary>
        /// API向けログ
        /// </summary>
        API = 4,
        
        /// <summary>
        /// AS向けログ
        /// </summary>
        AS = 5,
        
        /// <summary>
        /// CMD向けログ
        /// </summary>
        CMD = 6,
        
        /// <summary>
        /// Core向けログ
        /// </summary>
        CORE = 7,
        
        /// <summary>
        /// DPM向けログ
        /// </summary>
        DPM = 8,
        
        /// <summary>
        /// GUI向けログ
        /// </summary>
        GUI = 9,
        
        /// <summary>
        /// Netvisor向けログ
        /// </summary>
        NETVISOR = 10,
        
        /// <summary>
        /// Report向けログ
        /// </summary>
        REPORT = 11,
        
        /// <summary>
        /// Switch向けログ
        /// </summary>
        SWITCH = 12,
        
        /// <summary>
        /// VM向けログ
        /// </summary>
        VM = 13,
    }
    
    /// <summary>
    /// VC停止モード
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PVM_VCShutdown_mode : int {
        
        /// <summary>
        /// ゲストOSのシャットダウン
        /// </summary>
        Shutdown = 0,
        
        /// <summary>
        /// ゲストOSの再起動
        /// </summary>
        reboot = 1,
        
        /// <summary>
        /// ゲストOS、VMの強制電源OFF
        /// </summary>
        ForcePowerOff = 2,
    }
    
    /// <summary>
    /// PVM管理情報種別
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PVM_VI_ENUM : int {
        
        /// <summary>
        /// vCenter情報
        /// </summary>
        VC = 0,
        
        /// <summary>
        /// ServarFarm情報
        /// </summary>
        SF = 1,
        
        /// <summary>
        /// VMS情報
        /// </summary>
        VMS = 2,
        
        /// <summary>
        /// 仮想マシン情報
        /// </summary>
        VM = 3,
        
        /// <summary>
        /// 仮想マシンテンプレート情報
        /// </summary>
        TEMPLATE = 4,
        
        /// <summary>
        /// VMSプロセッサ情報
        /// </summary>
        VMSPROC = 5,
        
        /// <summary>
        /// VMSメモリ情報
        /// </summary>
        VMSMEM = 6,
        
        /// <summary>
        /// VMS仮想NIC情報
        /// </summary>
        VMSNIC = 7,
        
        /// <summary>
        /// VMSIP情報
        /// </summary>
        VMSIP = 8,
        
        /// <summary>
        /// VMSディスク情報
        /// </summary>
        VMSDISK = 9,
        
        /// <summary>
        /// VMSディスクボディ情報
        /// </summary>
        VMSDISKBODY = 10,
        
        /// <summary>
        /// 仮想マシンプロセッサ情報
        /// </summary>
        VPROC = 11,
        
        /// <summary>
        /// 仮想マシンメモリ情報
        /// </summary>
        VMEM = 12,
        
        /// <summary>
        /// 仮想マシンNIC情報
        /// </summary>
        VNIC = 13,
        
        /// <summary>
        /// 仮想マシンIP情報
        /// </summary>
        VIP = 14,
        
        /// <summary>
        /// 仮想マシンディスク情報
        /// </summary>
        VDISK = 15,
        
        /// <summary>
        /// 仮想マシンディスクボディ情報
        /// </summary>
        VDISKBODY = 16,
        
        /// <summary>
        /// Serverグループ情報
        /// </summary>
        SERVERGROUP = 17,
        
        /// <summary>
        /// VMS仮想NIC名(重複チェック用)情報
        /// </summary>
        VNICDEF = 18,
        
        /// <summary>
        /// 名称の重複チェック情報
        /// </summary>
        DUPLICATE = 19,
        
        /// <summary>
        /// WinDNSホスト情報
        /// </summary>
        WINDNSDEF = 20,
    }
    
    /// <summary>
    /// PVM管理情報種別処理結果
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PVM_VI_Result : int {
        
        /// <summary>
        /// PVM管理情報種別処理結果が正常
        /// </summary>
        SUCCESS = 0,
        
        /// <summary>
        /// PVM管理情報種別処理結果がVCログイン失敗
        /// </summary>
        VC_LOGINFAIL = 1,
        
        /// <summary>
        /// PVM管理情報種別処理結果がVCアクセス失敗
        /// </summary>
        VC_ACCESSERROR = 2,
        
        /// <summary>
        /// PVM管理情報種別処理結果がVC未発見
        /// </summary>
        VC_NOTFOUND = 3,
        
        /// <summary>
        /// PVM管理情報種別処理結果がVMS未発見
        /// </summary>
        VMS_NOTFOUND = 4,
        
        /// <summary>
        /// PVM管理情報種別処理結果がVMSアクセス失敗
        /// </summary>
        VMS_ACCESSERROR = 5,
        
        /// <summary>
        /// PVM管理情報種別処理結果がエラー
        /// </summary>
        OTHER_ERROR = 6,
    }
    
    /// <summary>
    /// VM移動モード
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PVM_VMMigrate_mode : int {
        
        /// <summary>
        /// ホットマイグレーション
        /// </summary>
        HotMigration = 0,
        
        /// <summary>
        /// コールドマイグレーション
        /// </summary>
        ColdMigration = 1,
        
        /// <summary>
        /// マイグレーション
        /// </summary>
        Migration = 2,
        
        /// <summary>
        /// RenewTemplate
        /// </summary>
        ReNew = 3,
    }
    
    /// <summary>
    /// ASメッセージ区分
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PvmASLogMsgEnum : int {
        
        /// <summary>
        /// 機器起動・AS通知
        /// </summary>
        ReportRcv = 0,
        
        /// <summary>
        /// リクエスト開始
        /// </summary>
        Request = 1,
        
        /// <summary>
        /// リクエスト結果
        /// </summary>
        Result = 2,
        
        /// <summary>
        /// 機器起動・AS通知なし（機器名）
        /// </summary>
        NoRequest_Server = 3,
        
        /// <summary>
        /// 機器起動・AS通知なし（リソース保守中）
        /// </summary>
        NoRequest_Maintenance = 4,
        
        /// <summary>
        /// 機器起動・AS通知なし（リソース作業中）
        /// </summary>
        NoRequest_InPro = 5,
        
        /// <summary>
        /// 機器起動・AS通知なし（リソース未構成）
        /// </summary>
        NoRequest_Out = 6,
        
        /// <summary>
        /// 機器起動・AS通知なし（VM未動作）
        /// </summary>
        NoRequest_VM = 7,
        
        /// <summary>
        /// 機器起動・AS通知なし（通知レベル）
        /// </summary>
        NoRequest_EventID = 8,
        
        /// <summary>
        /// 機器起動・AS通知なし（所属グループ）
        /// </summary>
        NoRequest_Group = 9,
        
        /// <summary>
        /// 機器起動・AS通知なし（ターゲットグループ）
        /// </summary>
        NoRequest_Target = 10,
        
        /// <summary>
        /// 機器起動・AS通知なし（配置ポリシー）
        /// </summary>
        NoRequest_Policy = 11,
        
        /// <summary>
        /// 機器起動・AS通知なし（配置ポリシーなし）
        /// </summary>
        NoRequest_NoPolicy = 12,
        
        /// <summary>
        /// 機器起動・AS通知なし（割り当て失敗）
        /// </summary>
        NoRequest_Pool = 13,
        
        /// <summary>
        /// 機器起動・AS通知なし（ネットワーク）
        /// </summary>
        NoRequest_Network = 14,
        
        /// <summary>
        /// 機器起動・AS通知なし（VM未検出）
        /// </summary>
        NoRequest_NoVM = 15,
        
        /// <summary>
        /// 機器起動・AS通知なし（物理サーバ未検出）
        /// </summary>
        NoRequest_NoServer = 16,
        
        /// <summary>
        /// 機器起動・AS通知なし（自動連携未設定）
        /// </summary>
        NoRequest_Alert = 17,
        
        /// <summary>
        /// 機器起動・AS通知なし（VMS未検出）
        /// </summary>
        NoRequest_NoVMS = 18,
        
        /// <summary>
        /// リクエストキャンセル
        /// </summary>
        RequestCancel = 19,
        
        /// <summary>
        /// 通常終了
        /// </summary>
        Normal = 20,
        
        /// <summary>
        /// キャンセル終了
        /// </summary>
        Cancel = 21,
        
        /// <summary>
        /// キャンセル失敗
        /// </summary>
        CancelFail = 22,
        
        /// <summary>
        /// 異常終了
        /// </summary>
        Fail = 23,
        
        /// <summary>
        /// 開始処理中
        /// </summary>
        Information = 24,
        
        /// <summary>
        /// 中間処理中
        /// </summary>
        Warning = 25,
        
        /// <summary>
        /// 終了処理中
        /// </summary>
        Error = 26,
    }
    
    /// <summary>
    /// PVMシャーシ種別
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PvmChassisType : int {
        
        /// <summary>
        /// 不明
        /// </summary>
        UNKNOWN = -1,
        
        /// <summary>
        /// ブレードサーバ
        /// </summary>
        BLADE = 1,
        
        /// <summary>
        /// ノーマルサーバ
        /// </summary>
        NORMAL = 0,
        
        /// <summary>
        /// Σサーバ
        /// </summary>
        SIGMA = 2,
        
        /// <summary>
        /// NXサーバ
        /// </summary>
        NX = 3,
        
        /// <summary>
        /// その他
        /// </summary>
        OTHER = 4,
    }
    
    /// <summary>
    /// PVMCPU
    /// </summary>
    [global::System.SerializableAttribute()]
    public struct PvmCpu {
        
        /// <summary>
        /// 型名
        /// </summary>
        public string Product;

        /// <summary>
        /// バージョン
        /// </summary>
        public string Version;

        /// <summary>
        /// 動作クロック
        /// </summary>
        public string Clock;
    }
    
    /// <summary>
    /// PVM筐体種別
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PvmFrameType : int {
        
        /// <summary>
        /// 不明
        /// </summary>
        UNKNOWN = 0,
        
        /// <summary>
        /// Path
        /// </summary>
        PATH = 1,
        
        /// <summary>
        /// 標準ラック
        /// </summary>
        NORMAL_RACK = 2,
        
        /// <summary>
        /// Σラック
        /// </summary>
        SIGMA_RACK = 3,
        
        /// <summary>
        /// サーバブロック
        /// </summary>
        SERVER_BLOCK = 4,
        
        /// <summary>
        /// ネットワークブロック
        /// </summary>
        NETWORK_BLOCK = 5,
        
        /// <summary>
        /// ストレージブロック
        /// </summary>
        STORAGE_BLOCK = 6,
        
        /// <summary>
        /// オフィスブロック
        /// </summary>
        OFFICE_BLOCK = 7,
        
        /// <summary>
        /// その他
        /// </summary>
        OTHER = 8,
    }
    
    /// <summary>
    /// PVM連携情報取得用結合モード
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PvmLinkIdMode : int {
        
        /// <summary>
        /// すべて
        /// </summary>
        ALL = 0,
        
        /// <summary>
        /// GMASIUD無し
        /// </summary>
        NOT_LINK = 1,
    }
    
    /// <summary>
    /// PVMログイン結果
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PvmLoginResult : int {
        
        /// <summary>
        /// ログイン失敗
        /// </summary>
        FAIL = 0,
        
        /// <summary>
        /// 管理者
        /// </summary>
        ADMINISTRATOR = 1,
        
        /// <summary>
        /// オペレータ
        /// </summary>
        OPERATOR = 2,
        
        /// <summary>
        /// モニタ
        /// </summary>
        MONITOR = 3,
    }
    
    /// <summary>
    /// PVMメモリ
    /// </summary>
    [global::System.SerializableAttribute()]
    public struct PvmMem {
        
        /// <summary>
        /// 名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 記憶容量
        /// </summary>
        public string BankSize;
    }
    
    /// <summary>
    /// PVMモジュールパーツ種別
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PvmModulePartType : int {
        
        /// <summary>
        /// 未知
        /// </summary>
        UNNKOWN = 0,
        
        /// <summary>
        /// CPU
        /// </summary>
        CPU = 1,
        
        /// <summary>
        /// IO
        /// </summary>
        IO = 2,
        
        /// <summary>
        /// その他
        /// </summary>
        OTHER = 3,
    }
    
    /// <summary>
    /// PVMモジュール種別
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PvmModuleType : int {
        
        /// <summary>
        /// 未知
        /// </summary>
        UNKNOWN = 0,
        
        /// <summary>
        /// プロセッサブレード
        /// </summary>
        CPU = 1,
        
        /// <summary>
        /// スイッチ・モジュール
        /// </summary>
        SWITCH = 2,
        
        /// <summary>
        /// ストレージ
        /// </summary>
        STORAGE = 3,
        
        /// <summary>
        /// ロードバランサ
        /// </summary>
        LOADBALANCE = 4,
        
        /// <summary>
        /// UPS
        /// </summary>
        UPS = 5,
        
        /// <summary>
        /// VMS
        /// </summary>
        VMS = 6,
        
        /// <summary>
        /// その他
        /// </summary>
        OTHER = 7,
    }
    
    /// <summary>
    /// PVMNIC
    /// </summary>
    [global::System.SerializableAttribute()]
    public struct PvmNic {
        
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string Mac;
    }
    
    /// <summary>
    /// ハードウェア再採取種別
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PvmReCollectKind : int {
        
        /// <summary>
        /// 全デバイス採取
        /// </summary>
        AllDevices = 0,
        
        /// <summary>
        /// ストレージ装置採取
        /// </summary>
        Storage = 1,
    }
    
    /// <summary>
    /// PVMハードウェア更新種別
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PvmResetKind : int {
        
        /// <summary>
        /// ハードウェア情報取得
        /// </summary>
        Hw = 0,
        
        /// <summary>
        /// 配置決定
        /// </summary>
        Job = 1,
    }
    
    /// <summary>
    /// PVM検索条件(条件項目)
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PvmSearchConditionDetailType : int {
        
        /// <summary>
        /// HOST名
        /// </summary>
        HostName = 0,
        
        /// <summary>
        /// 所属グループ名
        /// </summary>
        GroupName = 1,
        
        /// <summary>
        /// 電源状態
        /// </summary>
        PowerStatus = 2,
        
        /// <summary>
        /// ハードウェア状態
        /// </summary>
        HardwareStatus = 3,
        
        /// <summary>
        /// 管理状態
        /// </summary>
        ManagedStatus = 4,
        
        /// <summary>
        /// プロビジョニング状態
        /// </summary>
        PVMStatus = 5,
        
        /// <summary>
        /// MACアドレス
        /// </summary>
        MACAddress = 6,
        
        /// <summary>
        /// IPアドレス_下限
        /// </summary>
        IPAddressMin = 7,
        
        /// <summary>
        /// IPアドレス_上限
        /// </summary>
        IPAddressMax = 8,
        
        /// <summary>
        /// WWN
        /// </summary>
        WWN = 9,
        
        /// <summary>
        /// シャーシ種別
        /// </summary>
        ChassisType = 10,
        
        /// <summary>
        /// モデル名
        /// </summary>
        ModelName = 11,
        
        /// <summary>
        /// ハードウェア状態AND
        /// </summary>
        HardwareStatus_OR = 12,
        
        /// <summary>
        /// ハードウェア状態NOT
        /// </summary>
        HardwareStatus_NOT = 13,
        
        /// <summary>
        /// プロビジョニング状態AND
        /// </summary>
        PVMStatus_OR = 14,
        
        /// <summary>
        /// プロビジョニング状態NOT
        /// </summary>
        PVMStatus_NOT = 15,
    }
    
    /// <summary>
    /// PVM検索条件(検索種別)
    /// </summary>
    [global::System.SerializableAttribute()]
    public enum PvmSearchConditionType : int {
        
        /// <summary>
        /// 論理属性ネットワークコンフィグ用サーバ一覧
        /// </summary>
        SearchLogicalMachine = 0,
        
        /// <summary>
        /// 物理属性ネットワークコンフィグ用サーバ一覧
        /// </summary>
        SearchManagedMachine = 1,
        
        /// <summary>
        /// 論理属性リソース一覧
        /// </summary>
        LogicalMachineResource = 2,
        
        /// <summary>
        /// 物理属性リソース一覧
        /// </summary>
        ManagedMachineResource = 3,
        
        /// <summary>
        /// 所属グループ
        /// </summary>
        ServerGroup = 4,
        
        /// <summary>
        /// サーバ一覧・トップグループ
        /// </summary>
        TopServerGroup = 5,
        
        /// <summary>
        /// サーバ一覧・下位グループ
        /// </summary>
        SubServerGroup = 6,
        
        /// <summary>
        /// ポート設定物理サーバ一覧(物理属性用)
        /// </summary>
        PhysicalLogicalMachine = 7,
        
        /// <summary>
        /// ポート設定物理サーバ一覧(論理属性用)
        /// </summary>
        PhysicalPoolMachine = 8,
        
        /// <summary>
        /// ポート設定仮想マシン一覧(物理属性用)
        /// </summary>
        VirtualLogicalMachine = 9,
        
        /// <summary>
        /// ポート設定仮想マシン一覧(論理属性用)
        /// </summary>
        VirtualPoolMachine = 10,
        
        /// <summary>
        /// vlan設定用グループ一覧
        /// </summary>
        VLANGroup = 11,
        
        /// <summary>
        /// vlan配下のスイッチ一覧
        /// </summary>
        SwitchInVLANGroup = 12,
        
        /// <summary>
        /// vlan設定用サーバ一覧
        /// </summary>
        LogicalMachineWithSwitchPort = 13,
        
        /// <summary>
        /// DAグループ一覧
        /// </summary>
        DiskArray = 14,
        
        /// <summary>
        /// DAグループ配下のLD一覧
        /// </summary>
        LD = 15,
        
        /// <summary>
        /// スイッチグループ一覧
        /// </summary>
        Switch = 16,
        
        /// <summary>
        /// LBグループ一覧
        /// </summary>
        LoadBalancer = 17,
        
        /// <summary>
        /// Targetグループ配下のLB一覧
        /// </summary>
        LoadBalancerGroup = 18,
        
        /// <summary>
        /// 配備一覧
        /// </summary>
        Deployment = 19,
        
        /// <summary>
        /// VirtualMachine
        /// </summary>
        VirtualMachineTemplate = 20,
        
        /// <summary>
        /// vCenter一覧
        /// </summary>
        VirtualCenter = 21,
        
        /// <summary>
        /// サーバ資源グループ一覧
        /// </summary>
        ServerFarm = 22,
        
        /// <summary>
        /// VMS一覧
        /// </summary>
        VirtualMachineServer = 23,
        
        /// <summary>
        /// VMS配下の仮想サーバ一覧
        /// </summary>
        VirtualMachineInServerFarm = 24,
    }
}

#pragma warning restore 1591
