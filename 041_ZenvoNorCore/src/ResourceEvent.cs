using System;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Core
{
    // AlertType, Severity and Resulted are built from 001_ZenvoNor/src/Core/MS_ENUMTYPES.cs (same members, with their data contracts).
#if DUPLICATE_ENUMS_041
    //
    // アラートタイプ
    //
    public enum AlertType
    {
        Unknown = 0,                    // Unknown
        Other = 1,                      // Other
        CommunicationAlert = 2,         // Communications Alert
        QualityOfServiceAlert = 3,      // Quality of Service Alert
        ProcessingError = 4,            // Processing Error
        DeviceAlert = 5,                // Device Alert
        EnvironmentalAlert = 6,         // Environmental Alert
        ModelChange = 7,                // Model Change
        SecurityAlert = 8               // Security Alert
    }

    //
    // 重要度
    //
    public enum Severity
    {
        Unknown = 0,                    // Unknown
        Other = 1,                      // Other
        Information = 2,                // Information
        DegradedOrWarning = 3,          // Degraded/Warning
        Minor = 4,                      // Minor
        Major = 5,                      // Major
        Critical = 6,                   // Critical
        FatalOrNonRecoverable = 7,      // Fatal/Non-Recoverable
        Success = 8,                    // Success
        Error = 9,                      // Error
        SecurityIssue = 10,             // Security Issue
        ServiceUnavailable = 11         // Service Unavailable
    }

    //
    // 結果タイプ
    //
    public enum Resulted
    {
        Unknown = 0,                            // Unknown
        Other = 1,                              // Other
        AdapterOrCardError = 2,                 // Adapter or Card Error
        ApplicationSubsystemFailure = 3,        // Application Subsystem Failure
        BandwidthReduced = 4,                   // Bandwidth Reduced
        ConnectionEstablishmentError = 5,       // Connection Establishment Error
        CommunicationsProtocolError = 6,        // Communications Protocol Error
        CommunicationsSubsystemFailure = 7,     // Communications Subsystem Failure
        ConfigurationOrCustomizationError = 8,  // Configuration or Customization Error
        Congestion = 9,                         // Congestion
        CorruptData = 10,                       // Corrupt Data
        CpuCyclesLimitExceeded = 11,            // CPU Cycles Limit Exceeded
        DataSetOrModemError = 12,               // Data Set or Modem Error
        DegradedSignal = 13,                    // Degraded Signal
        DTEDCEInterfaceError = 14,              // D.T.E./D.C.E.Interface Error
        EnclosureDoorOpen = 15,                 // Enclosure Door Open
        EquipmentMalfunction = 16,              // Equipment Malfunction
        ExcessiveVibration = 17,                // Excessive Vibration
        FileFormatError = 18,                   // File Format Error
        FireDetected = 19,                      // Fire Detected
        FloodDetected = 20,                     // Flood Detected
        FramingError = 21,                      // Framing Error
        HvacProblem = 22,                       // H.V.A.C.Problem
        HumidityUnacceptable = 23,              // Humidity Unacceptable
        IODeviceError = 24,                     // I/O Device Error
        InputDeviceError = 25,                  // Input Device Error
        LanError = 26,                          // L.A.N.Error
        NontoxicLeakDetected = 27,              // Non-toxic Leak Detected
        LocalNodeTransmissionError = 28,        // Local Node Transmission Error
        LossOfFrame = 29,                       // Loss of Frame
        LossOfSignal = 30,                      // Loss of Signal
        MaterialSupplyExhausted = 31,           // Material Supply Exhausted
        MultiplexerProblem = 32,                // Multiplexer Problem
        OutOfMemory = 33,                       // Out of Memory
        OutputDeviceError = 34,                 // Output Device Error
        PerformanceDegraded = 35,               // Performance Degraded
        PowerProblem = 36,                      // Power Problem
        PressureUnacceptable = 37,              // Pressure Unacceptable
        ProcessorProblemInternalMachineError = 38, // Processor Problem (Internal Machine Error)
        PumpFailure = 39,                       // Pump Failure
        QueueSizeExceeded = 40,                 // Queue Size Exceeded
        ReceiveFailure = 41,                    // Receive Failure
        ReceiverFailure = 42,                   // Receiver Failure
        RemoteNodeTransmissionError = 43,       // Remote Node Transmission Error
        ResourceAtOrNearingCapacity = 44,       // Resource at or Nearing Capacity
        ResponseTimeExcessive = 45,             // Response Time Excessive
        RetransmissionRateExcessive = 46,       // Retransmission Rate Excessive
        SoftwareError = 47,                     // Software Error
        SoftwareProgramAbnormallyTerminated = 48, // Software Program Abnormally Terminated
        SoftwareProgramErrorIncorrectResults = 49, // Software Program Error (Incorrect Results)
        StorageCapacityProblem = 50,            // Storage Capacity Problem
        TemperatureUnacceptable = 51,           // Temperature Unacceptable
        ThresholdCrossed = 52,                  // Threshold Crossed
        TimingProblem = 53,                     // Timing Problem
        ToxicLeakDetected = 54,                 // Toxic Leak Detected
        TransmitFailure = 55,                   // Transmit Failure
        TransmitterFailure = 56,                // Transmitter Failure
        UnderlyingResourceUnavailable = 57,     // Underlying Resource Unavailable
        VersionMismatch = 58,                   // Version Mismatch
        PreviousAlertCleared = 59,              // Previous Alert Cleared
        LogOnAttemptsFailed = 60,               // Log on Attempts Failed
        SoftwareVirusDetected = 61,             // Software Virus Detected
        HardwareSecurityBreached = 62,          // Hardware Security Breached
        DenialOfServiceDetected = 63,           // Denial of Service Detected
        SecurityCredentialMismatch = 64,        // Security Credential Mismatch
        UnauthorizedAccess = 65,                // Unauthorized Access
        AlarmReceived = 66,                     // Alarm Received
        LossOfPointer = 67,                     // Loss of Pointer
        PayloadMismatch = 68,                   // Payload Mismatch
        TransmissionError = 69,                 // Transmission Error
        ExcessiveErrorRate = 70,                // Excessive Error Rate
        TraceProblem = 71,                      // Trace Problem
        ElementUnavailable = 72,                // Element Unavailable
        ElementMissing = 73,                    // Element Missing
        LossOfMultipleFrame = 74,               // Loss of Multiple Frame
        BroadcastChannelFailure = 75,           // Broadcast Channel Failure
        InvalidMessageReceived = 76,            // Invalid Message Received
        RoutingFailure = 77,                    // Routing Failure
        BackplaneFailure = 78,                  // Backplane Failure
        IdentifierDuplication = 79,             // Identifier Duplication
        ProtectionPathFailure = 80,             // Protection Path Failure
        SyncLossOrMismatch = 81,                // Sync Loss or Mismatch
        TerminalProblem = 82,                   // Terminal Problem
        RealTimeClockFailure = 83,              // Real Time Clock Failure
        AntennaFailure = 84,                    // Antenna Failure
        BatteryChargingFailure = 85,            // Battery Charging Failure
        DiskFailure = 86,                       // Disk Failure
        FrequencyHoppingFailure = 87,           // Frequency Hopping Failure
        LossOfRedundancy = 88,                  // Loss of Redundancy
        PowerSupplyFailure = 89,                // Power Supply Failure
        SignalQualityProblem = 90,              // Signal Quality Problem
        BatteryDischarging = 91,                // Battery Discharging
        BatteryFailure = 92,                    // Battery Failure
        CommercialPowerProblem = 93,            // Commercial Power Problem
        FanFailure = 94,                        // Fan Failure
        EngineFailure = 95,                     // Engine Failure
        SensorFailure = 96,                     // Sensor Failure
        FuseFailure = 97,                       // Fuse Failure
        GeneratorFailure = 98,                  // Generator Failure
        LowBattery = 99,                        // Low Battery
        LowFuel = 100,                          // Low Fuel
        LowWater = 101,                         // Low Water
        ExplosiveGas = 102,                     // Explosive Gas
        HighWinds = 103,                        // High Winds
        IceBuildup = 104,                       // Ice Buildup
        Smoke = 105,                            // Smoke
        MemoryMismatch = 106,                   // Memory Mismatch
        OutOfCpuCycles = 107,                   // Out of CPU Cycles
        SoftwareEnvironmentProblem = 108,       // Software Environment Problem
        SoftwareDownloadFailure = 109,          // Software Download Failure
        ElementReinitialized = 110,             // Element Reinitialized
        Timeout = 111,                          // Timeout
        LoggingProblems = 112,                  // Logging Problems
        LeakDetected = 113,                     // Leak Detected
        ProtectionMechanismFailure = 114,       // Protection Mechanism Failure
        ProtectingResourceFailure = 115,        // Protecting Resource Failure
        DatabaseInconsistency = 116,            // Database Inconsistency
        AuthenticationFailure = 117,            // Authentication Failure
        BreachOfConfidentiality = 118,          // Breach of Confidentiality
        CableTamper = 119,                      // Cable Tamper
        DelayedInformation = 120,               // Delayed Information
        DuplicateInformation = 121,             // Duplicate Information
        InformationMissing = 122,               // Information Missing
        InformationModification = 123,          // Information Modification
        InformationOutOfSequence = 124,         // Information Out of Sequence
        KeyExpired = 125,                       // Key Expired
        NonRepudiationFailure = 126,            // Non-Repudiation Failure
        OutOfHoursActivity = 127,               // Out of Hours Activity
        OutOfService = 128,                     // Out of Service
        ProceduralError = 129,                  // Procedural Error
        UnexpectedInformation = 130,            // Unexpected Information
    }
#endif

    //
    // リソースイベント
    //
    public class ResourceEvent : EventBase
    {
        // プロバイダID
        private String providerId;
        public String ProviderId
        {
            get
            {
                return providerId;
            }
            set
            {
                providerId = value;
            }
        }

        // 対象
        private ITargetIdentifier target;
        public ITargetIdentifier Target
        {
            get
            {
                return target;
            }
            set
            {
                target = value;
            }
        }

        // 種別
        private EventCategory category;
        public EventCategory Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
            }
        }

        //詳細分類
        private string[] advancedCategory =
            {   AdvancedEventCategory.SurveillanceType.INVALID.ToString(),  
                AdvancedEventCategory.SubType.INVALID.ToString()     
            };
        /// <summary>
        /// Both values default to the INVALID names until they are set. The setters accept any
        /// string, not only enum names.
        /// </summary>
        public string AdvancedCategorySurveillance
        {
            get
            {
                return advancedCategory[0];
            }
            set
            {
                advancedCategory[0] = value;
            }
        }
        public string AdvancedCategorySurveillanceSub
        {
            get
            {
                return advancedCategory[1];
            }
            set
            {
                advancedCategory[1] = value;
            }
        }
        /// <summary>
        /// Stores the enum names as strings, for example SurveillanceType.INVALID becomes
        /// "INVALID". This overwrites both slots together.
        /// </summary>
        public void AdvancedCategory(AdvancedEventCategory.SurveillanceType surveillance,
                                     AdvancedEventCategory.SubType sub)
        {
            advancedCategory[0] = surveillance.ToString();
            advancedCategory[1] = sub.ToString();
        }

        // 基盤共通アラート項目
        private ResourceEventDetail detail;
        public ResourceEventDetail Detail
        {
            get
            {
                return detail;
            }
            set
            {
                detail = value;
            }
        }

        // 仮想マシン
        private bool isVM;
        public bool IsVM
        {
            get
            {
                return isVM;
            }
            set
            {
                isVM = value;
            }
        }

        private ITargetDeviceIdentifier targetDevice;
        public ITargetDeviceIdentifier TargetDevice
        {
            get
            {
                return targetDevice;
            }
            set
            {
                targetDevice = value;
            }
        }

        public PolicyInfo Policy { get; set; }

        /// <summary>
        /// When set, SendEvent only delivers if Policy is non-null. RunPolicyInfo sets this flag
        /// itself.
        /// </summary>
        public bool RunOnlyPolicyInfo { get; set; }

        // 送信
        public void SendEvent()
        {
            // In policy-only mode, an event without a Policy is dropped before any listener sees
            // it.
            if (RunOnlyPolicyInfo && Policy == null)
            {
                return;
            }

            // Listeners are fetched from the registry on every send, so a listener registered
            // after this call does not get this event. Entries that do not implement
            // IResourceEventListener are skipped silently.
            IEventListener[] events = ListenerRegistry.GetInstance(typeof(IResourceEventListener)).Listeners();
            foreach (IEventListener ev in events)
            {
                IResourceEventListener listener = ev as IResourceEventListener;
                if (listener != null)
                {
                    // The client doesn't want to send this via Queue, so we want to start a new thread
                    if (!listener.UseQueue())
                    {
                        // Each non-queue listener gets its own new thread per event, and SendEvent
                        // returns without waiting. Listeners therefore run concurrently and in no
                        // fixed order, and all of them share this same ResourceEvent instance.
                        EventSender sender = new EventSender(listener, this);
                        Thread thread = new Thread(sender.Send);
                        thread.Start();
                    }
                    // The client wants to send this via Queue
                    else
                    {
                        // Queue listeners are called synchronously on the caller's thread, in
                        // registry order. An exception thrown here propagates out of SendEvent and
                        // stops delivery to the remaining listeners.
                        listener.Happened(this);
                    }
                }
            }
        }

        /// <summary>
        /// Re-sends this event in policy-only mode, at most once. The guard means a second call, or
        /// a call on an event already in that mode, does nothing.
        /// </summary>
        public void RunPolicyInfo()
        {
            if (RunOnlyPolicyInfo)
            {
                return;
            }
            // The sequence number is cleared before re-sending, so the next AssignEventNumber call
            // draws a fresh number instead of reusing the first one.
            eventNumber = null;
            // The flag stays set after the send, so the event remains in policy-only mode from
            // then on.
            RunOnlyPolicyInfo = true;
            SendEvent();
        }

        //
        // メッセージ通番
        //
        // ResourceEventもLogのように通番を割り当てる
        private string eventNumber;
        public string EventNumber
        {
            get
            {
                return eventNumber;
            }
        }

        /// <summary>
        /// Assigns a number only once per event, since a non-null number returns early. A number is
        /// drawn only when the calling assembly defines a type that implements
        /// IResourceEventListener. Otherwise EventNumber stays null.
        /// </summary>
        public void AssignEventNumber()
        {
            if(eventNumber != null) return;

            // GetCallingAssembly refers to the immediate caller's assembly, so the same event can
            // be numbered or not depending on which assembly calls this method. Assembly.GetTypes
            // throws ReflectionTypeLoadException if any type in that assembly fails to load.
            Assembly assembly = Assembly.GetCallingAssembly();
            bool flag = false;
            Type[] types = assembly.GetTypes();
            foreach (Type t1 in types)
            {
                Type[] intrr = t1.GetInterfaces();
                foreach (Type t2 in intrr)
                {
                    if (t2 == typeof(IResourceEventListener))
                    {
                        flag = true;
                        // This break leaves only the inner loop, so the outer scan keeps running
                        // over the remaining types after a match. The result stays the same either
                        // way.
                        break;
                    }
                }
            }
            if (!flag) return;

            // The number comes from the shared ManagementLog counter for the Resource history
            // type, the same sequence that log entries use.
            eventNumber = ManagementLog.AssignEventNumber(EventHistoryNumberType.ResourceEvent);
        }

        //
        // 以下のプロパティはDB保存のために必要なもの、
        // 下位レイヤーで必要になるかもしれないので隔離
        //
        // デバイス名
        private string devicename;
        public string DeviceName
        {
            get
            {
                return devicename;
            }
            set
            {
                devicename = value;
            }
        }

        // 識別子
        private string identifier;
        public string Identifier
        {
            get
            {
                return identifier;
            }
            set
            {
                identifier = value;
            }
        }

        // 送信者のクラス
        private class EventSender
        {
            IResourceEventListener listener;
            ResourceEvent item;

            DebugLog logger;
            /// <summary>
            /// The logger is created lazily on first use. If creating it fails, logging is skipped
            /// and the failure is retried on the next call, and no exception escapes.
            /// </summary>
            bool initLog()
            {
                if (logger != null) return true;
                PvmLog_RegInfo plri = null;

                try
                {
                    logger = new DebugLog(plri,
                                          ProcID.ResourceEventSender,
                                          "ResourceEventSender%d.log",
                                          null);
                }
                catch (PvmLogException)
                {
                    return false;
                }
                return true;
            }
            void Logger(DLevel level, string msg)
            {
                if (!initLog()) return;
                // Depth 2 skips Logger itself, so the log records the name of the method that
                // called Logger.
                String name = logger.GetMethodName(2);
                try
                {
                    logger.PutDebugLog(name,
                                       level,
                                       true,
                                       msg);
                }
                catch (PvmLogException)
                {
                }
            }

            public EventSender(IResourceEventListener listener, ResourceEvent item)
            {
                this.listener = listener;
                this.item = item;
            }

            /// <summary>
            /// Runs on its own thread. Every exception from the listener is caught and logged here,
            /// because an exception left unhandled on a raw thread would terminate the process.
            /// </summary>
            public void Send()
            {
                try
                {
                    listener.Happened(item);
                }
                catch (Exception ex)
                {
                    Logger(DLevel.FATAL, " Exception! : " + ex.Message);
                    if (!String.IsNullOrEmpty(ex.StackTrace))
                    {
                        String stackTrace = ex.StackTrace;
                        // The stack trace is split on its three-space frame indentation, so each
                        // frame goes to its own log line. Empty pieces are dropped.
                        String[] stackTraces = stackTrace.Split(new String[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (String trace in stackTraces)
                        {
                            Logger(DLevel.FATAL, "      stacktrace: " + trace);
                        }
                    }
                    // The logger is disposed after each failure, so the next failure on this
                    // sender reopens it through initLog.
                    if (logger != null)
                    {
                        logger.Dispose();
                        logger = null;
                    }
                }
            }
        }
    }

    public class PolicyInfo
    {
        public string Name { get; set; }

        public bool Internal { get; set; }

        public string SettingName { get; set; }

        public IReadOnlyDictionary<string, IReadOnlyDictionary<int, object>> Arguments { get; set; }

        /// <summary>
        /// Returns null when the action or the index is absent, and also when the stored value is
        /// null. Arguments must be non-null, otherwise ContainsKey throws.
        /// </summary>
        public object FindArgument(string action, int index)
        {
            if(!Arguments.ContainsKey(action))
            {
                return null;
            }
            if(!Arguments[action].ContainsKey(index))
            {
                return null;
            }
            return Arguments[action][index];
        }
    }
}
