/*
 * Declares plain data-contract classes that carry sensor readings and thresholds, sensor exclusion
 * settings, machine hardware specs, paired machine access records, history counts and two sets of
 * ALIVE monitoring settings. Every class stores each value in a private field behind a get/set
 * pair that adds no checks, conversion or defaults, so whatever the serializer or a caller writes
 * is exactly what a later reader gets. Every class except the log-history list implements
 * IExtensibleDataObject, which lets DataContractSerializer keep XML members it does not recognise
 * on read and write them back on save. The types share no state and need no particular order of
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// Record for one sensor: its identifier, name, status, exclusion flag, current reading and six
    /// threshold values, with the reading and thresholds held as strings. Members carry DataMember
    /// with no Name or Order, so they go on the wire under their property names in alphabetical
    /// order; renaming a property changes the serialized contract.
    /// </summary>
    [DataContract]
    public class SensorInformation : IExtensibleDataObject
    {
        /// <summary>
        /// Field
        /// </summary>
        private ExtensionDataObject _extensionData;
        /// <summary>
        /// Field
        /// </summary>
        private string _current;
        /// <summary>
        /// Field
        /// </summary>
        private bool _exclusionStatus;
        /// <summary>
        /// Field
        /// </summary>
        private string _lowCritical;
        /// <summary>
        /// Field
        /// </summary>
        private string _lowerNonrecoverable;
        /// <summary>
        /// Field
        /// </summary>
        private string _nonLowCritical;
        /// <summary>
        /// Field
        /// </summary>
        private string _nonUpperCritical;
        /// <summary>
        /// Field
        /// </summary>
        private Guid _sensorIdentifier;
        /// <summary>
        /// Field
        /// </summary>
        private string _sensorName;
        /// <summary>
        /// Field
        /// </summary>
        private SensorStatus _status;
        /// <summary>
        /// Field
        /// </summary>
        private string _upperCritical;
        /// <summary>
        /// Field
        /// </summary>
        private string _upperNonrecoverable;

        /// <summary>
        /// Extension data
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            // ExtensionData has no DataMember attribute; the serializer fills it with unrecognised
            // elements when reading and emits them again when writing, so a newer peer's extra
            // members survive a read-modify-write round trip. Replacing or clearing this value
            // drops those members on the next save.
            get
            {
                return this._extensionData;
            }

            set
            {
                this._extensionData = value;
            }
        }

        /// <summary>
        /// Profiles-Current
        /// </summary>
        [DataMember]
        public string Current
        {
            // The reading is text, and so are all six thresholds; nothing here parses or compares
            // them. A reading of "42" and an UpperCritical of "40" stay two strings, so any range
            // test has to parse both first and decide what to do when either is null or not a
            // number.
            get
            {
                return this._current;
            }

            set
            {
                this._current = value;
            }
        }

        /// <summary>
        /// Profiles-Exclusion status
        /// </summary>
        [DataMember]
        public bool ExclusionStatus
        {
            // A bool has no null state: when the element is missing from incoming XML, the field
            // keeps its default of false, so an omitted flag and an explicit false read back the
            // same.
            get
            {
                return this._exclusionStatus;
            }

            set
            {
                this._exclusionStatus = value;
            }
        }

        /// <summary>
        /// Profiles-Lower Critical Threshold
        /// </summary>
        [DataMember]
        public string LowCritical
        {
            // No check keeps the thresholds in order. LowerNonrecoverable, LowCritical,
            // NonLowCritical, NonUpperCritical, UpperCritical and UpperNonrecoverable are each
            // stored independently, any of them may be null, and a lower limit larger than an
            // upper one is kept as given.
            get
            {
                return this._lowCritical;
            }

            set
            {
                this._lowCritical = value;
            }
        }

        /// <summary>
        /// Profiles-Lower Non-recoverable Threshold
        /// </summary>
        [DataMember]
        public string LowerNonrecoverable
        {
            get
            {
                return this._lowerNonrecoverable;
            }

            set
            {
                this._lowerNonrecoverable = value;
            }
        }

        /// <summary>
        /// Profiles-Lower Non-critical Threshold
        /// </summary>
        [DataMember]
        public string NonLowCritical
        {
            get
            {
                return this._nonLowCritical;
            }

            set
            {
                this._nonLowCritical = value;
            }
        }

        /// <summary>
        /// Profiles-Upper Non-critical Threshold
        /// </summary>
        [DataMember]
        public string NonUpperCritical
        {
            get
            {
                return this._nonUpperCritical;
            }

            set
            {
                this._nonUpperCritical = value;
            }
        }

        /// <summary>
        /// Profiles-Sensor identifier
        /// </summary>
        [DataMember]
        public Guid SensorIdentifier
        {
            // Guid is a value type, so when the element is absent the field keeps the default Guid
            // rather than becoming null; a caller cannot see from this property alone whether an
            // identifier was actually supplied.
            get
            {
                return this._sensorIdentifier;
            }

            set
            {
                this._sensorIdentifier = value;
            }
        }

        /// <summary>
        /// Profiles-Sensor name
        /// </summary>
        [DataMember]
        public string SensorName
        {
            get
            {
                return this._sensorName;
            }

            set
            {
                this._sensorName = value;
            }
        }

        /// <summary>
        /// Sensor state
        /// </summary>
        [DataMember]
        public SensorStatus Status
        {
            // Whatever SensorStatus value a caller sets is stored and returned unchanged; this
            // class performs no mapping between the status and the threshold strings.
            get
            {
                return this._status;
            }

            set
            {
                this._status = value;
            }
        }

        /// <summary>
        /// Profiles-Upper Critical Threshold
        /// </summary>
        [DataMember]
        public string UpperCritical
        {
            get
            {
                return this._upperCritical;
            }

            set
            {
                this._upperCritical = value;
            }
        }

        /// <summary>
        /// Profiles-Upper Non-recoverable Threshold
        /// </summary>
        [DataMember]
        public string UpperNonrecoverable
        {
            get
            {
                return this._upperNonrecoverable;
            }

            set
            {
                this._upperNonrecoverable = value;
            }
        }
    }

    /// <summary>
    /// Holds just SensorIdentifier and ExclusionStatus, with the same names and types as the
    /// matching members of SensorInformation, so a caller can fill one from the other member by
    /// member. The two classes share no base type, and nothing here copies between them
    /// automatically.
    /// </summary>
    [DataContract]
    public class SensorConfiguration : IExtensibleDataObject
    {
        /// <summary>
        /// Field
        /// </summary>
        private ExtensionDataObject _extensionData;
        /// <summary>
        /// Field
        /// </summary>
        private bool _exclusionStatus;
        /// <summary>
        /// Field
        /// </summary>
        private Guid _sensorIdentifier;

        /// <summary>
        /// Extension data
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            // Same round-trip store as in SensorInformation, kept per instance, so each
            // configuration object carries only the unknown members read into it.
            get
            {
                return this._extensionData;
            }

            set
            {
                this._extensionData = value;
            }
        }

        /// <summary>
        /// Profiles-Exclusion status
        /// </summary>
        [DataMember]
        public bool ExclusionStatus
        {
            // Reads back as false when the incoming message omits the element, because the field
            // is never assigned in that case.
            get
            {
                return this._exclusionStatus;
            }

            set
            {
                this._exclusionStatus = value;
            }
        }

        /// <summary>
        /// Profiles-Sensor identifier
        /// </summary>
        [DataMember]
        public Guid SensorIdentifier
        {
            // An absent identifier leaves this at the default Guid, the same as in
            // SensorInformation; nothing rejects it when the object is built or serialized.
            get
            {
                return this._sensorIdentifier;
            }

            set
            {
                this._sensorIdentifier = value;
            }
        }
    }

    /// <summary>
    /// Hardware specification of one machine, keyed by MachineIdentifier. The numeric members are
    /// nullable ints, so null stays distinct from zero; with EmitDefaultValue left at its default
    /// of true, a null is written as a nil element rather than omitted, and the two Modify flags
    /// are plain bools that cannot be null.
    /// </summary>
    [DataContract]
    public class MachineSpec : IExtensibleDataObject
    {
        /// <summary>
        /// Field
        /// </summary>
        private ExtensionDataObject _extensionData;
        /// <summary>
        /// Field
        /// </summary>
        private int? _coreCount;
        /// <summary>
        /// Field
        /// </summary>
        private int? _cpuClock;
        /// <summary>
        /// Field
        /// </summary>
        private ManufacturerId _dummy;
        /// <summary>
        /// Field
        /// </summary>
        private int? _lcpuCount;
        /// <summary>
        /// Field
        /// </summary>
        private Guid _machineIdentifier;
        /// <summary>
        /// Field
        /// </summary>
        private int? _manufacturerId;
        /// <summary>
        /// Field
        /// </summary>
        private int? _memorySize;
        /// <summary>
        /// Field
        /// </summary>
        private bool _modifyCpuParts;
        /// <summary>
        /// Field
        /// </summary>
        private bool _modifyMemoryParts;
        /// <summary>
        /// Field
        /// </summary>
        private string _processorName;
        /// <summary>
        /// Field
        /// </summary>
        private int? _socketCount;
        /// <summary>
        /// Field
        /// </summary>
        private int? _threadCount;

        /// <summary>
        /// Extension data
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            // Unknown elements from a newer contract land here on read and are written back on
            // save; keep the same instance when updating a received spec if those members must
            // survive.
            get
            {
                return this._extensionData;
            }

            set
            {
                this._extensionData = value;
            }
        }

        /// <summary>
        /// processor-Core count
        /// </summary>
        [DataMember]
        public int? CoreCount
        {
            // Holding null rather than 0 lets a reader tell a count that was not reported from a
            // reported zero. Check HasValue before reading Value, which throws
            // InvalidOperationException when the count is null.
            get
            {
                return this._coreCount;
            }

            set
            {
                this._coreCount = value;
            }
        }

        /// <summary>
        /// processor-Number of clocks
        /// </summary>
        [DataMember]
        public int? CpuClock
        {
            // The clock value is passed through as received; no unit conversion or range check
            // happens here, and null means it was not supplied.
            get
            {
                return this._cpuClock;
            }

            set
            {
                this._cpuClock = value;
            }
        }

        /// <summary>
        /// CPU correspondence
        /// </summary>
        [DataMember]
        public ManufacturerId Dummy
        {
            // Dummy is typed ManufacturerId, while the property named ManufacturerId is an int?.
            // They are separate members with separate fields, so setting one leaves the other
            // untouched and each is serialized on its own.
            get
            {
                return this._dummy;
            }

            set
            {
                this._dummy = value;
            }
        }

        /// <summary>
        /// processor-Number of logical processors
        /// </summary>
        [DataMember]
        public int? LcpuCount
        {
            // No relation is enforced among CoreCount, ThreadCount, LcpuCount and SocketCount; for
            // example, a ThreadCount smaller than CoreCount is stored as given.
            get
            {
                return this._lcpuCount;
            }

            set
            {
                this._lcpuCount = value;
            }
        }

        /// <summary>
        /// Machinespec-Machine identifier
        /// </summary>
        [DataMember]
        public Guid MachineIdentifier
        {
            get
            {
                return this._machineIdentifier;
            }

            set
            {
                this._machineIdentifier = value;
            }
        }

        /// <summary>
        /// Machinespec-Hardware Manufacturer ID
        /// </summary>
        [DataMember]
        public int? ManufacturerId
        {
            // This int? is unrelated in storage to the Dummy member of type ManufacturerId; null
            // here does not clear Dummy, and a value in Dummy does not fill this.
            get
            {
                return this._manufacturerId;
            }

            set
            {
                this._manufacturerId = value;
            }
        }

        /// <summary>
        /// Memory-Memory capacity
        /// </summary>
        [DataMember]
        public int? MemorySize
        {
            // Stored as an int? with no unit conversion, so any scaling is up to the producer and
            // consumer; null means no size was reported.
            get
            {
                return this._memorySize;
            }

            set
            {
                this._memorySize = value;
            }
        }

        /// <summary>
        /// processor-whether or not changed
        /// </summary>
        [DataMember]
        public bool ModifyCpuParts
        {
            // ModifyCpuParts and ModifyMemoryParts are plain bools, unlike the counts, so an
            // absent element and an explicit false are indistinguishable after deserialization.
            get
            {
                return this._modifyCpuParts;
            }

            set
            {
                this._modifyCpuParts = value;
            }
        }

        /// <summary>
        /// Memory-Corresponds to memory change
        /// </summary>
        [DataMember]
        public bool ModifyMemoryParts
        {
            get
            {
                return this._modifyMemoryParts;
            }

            set
            {
                this._modifyMemoryParts = value;
            }
        }

        /// <summary>
        /// processor-Processor name
        /// </summary>
        [DataMember]
        public string ProcessorName
        {
            // Free text, stored unchanged; it may be null and is not matched against CoreCount or
            // any other number.
            get
            {
                return this._processorName;
            }

            set
            {
                this._processorName = value;
            }
        }

        /// <summary>
        /// processor-Number of processors
        /// </summary>
        [DataMember]
        public int? SocketCount
        {
            // Like the other counts, a null socket count is written out as a nil element, while 0
            // is written as 0.
            get
            {
                return this._socketCount;
            }

            set
            {
                this._socketCount = value;
            }
        }

        /// <summary>
        /// processor-Thread count
        /// </summary>
        [DataMember]
        public int? ThreadCount
        {
            get
            {
                return this._threadCount;
            }

            set
            {
                this._threadCount = value;
            }
        }
    }

    /// <summary>
    /// A list of ManagementLogHistory items serialized through a collection contract, each item
    /// written as an element named ManagementLogHistory. It adds no members of its own, so it
    /// behaves like List&lt;ManagementLogHistory&gt;, keeps items in insertion order, allows
    /// duplicates and, unlike the other classes here, carries no extension data.
    /// </summary>
    [CollectionDataContract(ItemName = "ManagementLogHistory")]
    public class ManagementLogHistoryCollection : List<ManagementLogHistory>
    {
    }

    /// <summary>
    /// Pairs a MachineAccessHistory with a MachineProfile in one message. Both are references that
    /// stay null when their element is absent, so a reader must check each one before use; setting
    /// one has no effect on the other.
    /// </summary>
    [DataContract]
    public class MachineAccessHistoryDetail : IExtensibleDataObject
    {
        /// <summary>
        /// Field
        /// </summary>
        private ExtensionDataObject _extensionData;
        /// <summary>
        /// Field
        /// </summary>
        private MachineAccessHistory _machineAccessHistoryField;
        /// <summary>
        /// Field
        /// </summary>
        private MachineProfile _machineProfileField;

        /// <summary>
        /// Extension data
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            // Holds members of this pair that the current contract does not define, so they can be
            // sent back unchanged.
            get
            {
                return this._extensionData;
            }

            set
            {
                this._extensionData = value;
            }
        }

        /// <summary>
        /// Serialized under the name MachineAccessHistory; the backing field's suffix never appears
        /// on the wire, because the contract uses the property name.
        /// </summary>
        [DataMember]
        public MachineAccessHistory MachineAccessHistory
        {
            get
            {
                return this._machineAccessHistoryField;
            }

            set
            {
                this._machineAccessHistoryField = value;
            }
        }

        /// <summary>
        /// Serialized under the name MachineProfile and not derived from MachineAccessHistory; the
        /// caller sets each side of the pair separately.
        /// </summary>
        [DataMember]
        public MachineProfile MachineProfile
        {
            get
            {
                return this._machineProfileField;
            }

            set
            {
                this._machineProfileField = value;
            }
        }
    }

    /// <summary>
    /// Counts for one MachineHistorySummaryType. Total, Available and Unavailable are stored
    /// independently, so nothing guarantees that Total equals Available plus Unavailable; Total 10
    /// with Available 6 and Unavailable 3 would be kept exactly as given.
    /// </summary>
    [DataContract]
    public class MachineHistorySummary : IExtensibleDataObject
    {
        /// <summary>
        /// Field
        /// </summary>
        private ExtensionDataObject _extensionData;
        /// <summary>
        /// Field
        /// </summary>
        private int _available;
        /// <summary>
        /// Field
        /// </summary>
        private int _total;
        /// <summary>
        /// Field
        /// </summary>
        private MachineHistorySummaryType _type;
        /// <summary>
        /// Field
        /// </summary>
        private int _unavailable;

        /// <summary>
        /// Extension data
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this._extensionData;
            }

            set
            {
                this._extensionData = value;
            }
        }

        /// <summary>
        /// Count of Available
        /// </summary>
        [DataMember]
        public int Available
        {
            // Plain int with no lower bound, so a negative count is stored unchanged; a missing
            // element leaves it at 0.
            get
            {
                return this._available;
            }

            set
            {
                this._available = value;
            }
        }

        /// <summary>
        /// Count of All
        /// </summary>
        [DataMember]
        public int Total
        {
            // Not computed from the other two counts; reading it returns only what was last
            // assigned or deserialized.
            get
            {
                return this._total;
            }

            set
            {
                this._total = value;
            }
        }

        /// <summary>
        /// Type of count
        /// </summary>
        [DataMember]
        public MachineHistorySummaryType Type
        {
            // Identifies which kind of count this object holds; a caller holding several summaries
            // tells them apart by this value alone.
            get
            {
                return this._type;
            }

            set
            {
                this._type = value;
            }
        }

        /// <summary>
        /// Count of unavailable
        /// </summary>
        [DataMember]
        public int Unavailable
        {
            // Like Available, it defaults to 0 when absent and is never derived from Total.
            get
            {
                return this._unavailable;
            }

            set
            {
                this._unavailable = value;
            }
        }
    }

    /// <summary>
    /// Regular ALIVE monitor setting information
    /// </summary>
    [DataContract]
    public class RegularAliveMonitoringConfiguration : IExtensibleDataObject
    {
        /// <summary>
        /// Field
        /// </summary>
        private ExtensionDataObject _extensionData;
        /// <summary>
        /// Field
        /// </summary>
        private bool _enableAliveMonitor;
        /// <summary>
        /// Field
        /// </summary>
        private bool _enablePingMonitor;
        /// <summary>
        /// Field
        /// </summary>
        private bool _enablePortMonitor;
        /// <summary>
        /// Field
        /// </summary>
        private bool _enableVmsMonitor;
        /// <summary>
        /// Field
        /// </summary>
        private int _monitoringInterval;
        /// <summary>
        /// Field
        /// </summary>
        private bool _monitoringPhysical;
        /// <summary>
        /// Field
        /// </summary>
        private bool _monitoringVM;
        /// <summary>
        /// Field
        /// </summary>
        private bool _monitoringVMServer;
        /// <summary>
        /// Field
        /// </summary>
        private int _pingRetry;
        /// <summary>
        /// Field
        /// </summary>
        private int _pingSendInterval;
        /// <summary>
        /// Field
        /// </summary>
        private int _pingTimeout;
        /// <summary>
        /// Field
        /// </summary>
        private int _portConnectRetry;
        /// <summary>
        /// Field
        /// </summary>
        private int _portConnectTimeout;
        /// <summary>
        /// Field
        /// </summary>
        private int _portMaxThreads;
        /// <summary>
        /// Field
        /// </summary>
        private int _portMinThreads;

        /// <summary>
        /// Extension data
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            // Keeps unknown monitoring settings from a newer peer, so saving a received
            // configuration does not drop them.
            get
            {
                return this._extensionData;
            }

            set
            {
                this._extensionData = value;
            }
        }

        /// <summary>
        /// Machine ALIVE monitor ON / OFF
        /// </summary>
        [DataMember]
        public bool EnableAliveMonitor
        {
            // The enable flags are independent bools. Nothing here makes EnablePingMonitor,
            // EnablePortMonitor or EnableVmsMonitor depend on EnableAliveMonitor, so any
            // combination can be stored and sent.
            get
            {
                return this._enableAliveMonitor;
            }

            set
            {
                this._enableAliveMonitor = value;
            }
        }

        /// <summary>
        /// Ping pulse ON / OFF
        /// </summary>
        [DataMember]
        public bool EnablePingMonitor
        {
            get
            {
                return this._enablePingMonitor;
            }

            set
            {
                this._enablePingMonitor = value;
            }
        }

        /// <summary>
        /// Port monitoring ON / OFF
        /// </summary>
        [DataMember]
        public bool EnablePortMonitor
        {
            get
            {
                return this._enablePortMonitor;
            }

            set
            {
                this._enablePortMonitor = value;
            }
        }

        /// <summary>
        /// VMS monitoring ON / OFF
        /// </summary>
        [DataMember]
        public bool EnableVmsMonitor
        {
            get
            {
                return this._enableVmsMonitor;
            }

            set
            {
                this._enableVmsMonitor = value;
            }
        }

        /// <summary>
        /// Monitoring interval [sec]
        /// </summary>
        [DataMember]
        public int MonitoringInterval
        {
            // Units differ across this class: MonitoringInterval is in seconds while the ping and
            // port timings are in milliseconds. An interval of 60 here is one minute, but a
            // PingTimeout of 60 is 0.06 seconds.
            get
            {
                return this._monitoringInterval;
            }

            set
            {
                this._monitoringInterval = value;
            }
        }

        /// <summary>
        /// Physical server monitoring
        /// </summary>
        [DataMember]
        public bool MonitoringPhysical
        {
            // MonitoringPhysical, MonitoringVM and MonitoringVMServer are separate flags with no
            // exclusivity rule, so all three, or none, can be true at once.
            get
            {
                return this._monitoringPhysical;
            }

            set
            {
                this._monitoringPhysical = value;
            }
        }

        /// <summary>
        /// VM monitoring
        /// </summary>
        [DataMember]
        public bool MonitoringVM
        {
            get
            {
	            return this._monitoringVM;
            }

            set
            {
	            this._monitoringVM = value;
            }
        }

        /// <summary>
        /// VM management support server monitoring
        /// </summary>
        [DataMember]
        public bool MonitoringVMServer
        {
            get
            {
                return this._monitoringVMServer;
            }

            set
            {
                this._monitoringVMServer = value;
            }
        }

        /// <summary>
        /// Ping retransmit count
        /// </summary>
        [DataMember]
        public int PingRetry
        {
            // Stored as a plain int with no lower bound; zero or negative retry counts pass
            // through unchanged.
            get
            {
                return this._pingRetry;
            }

            set
            {
                this._pingRetry = value;
            }
        }

        /// <summary>
        /// Ping transmission interval [ms]
        /// </summary>
        [DataMember]
        public int PingSendInterval
        {
            // Milliseconds, so 500 means half a second between pings; the value is not checked
            // against PingTimeout or MonitoringInterval.
            get
            {
	            return this._pingSendInterval;
            }

            set
            {
	            this._pingSendInterval = value;
            }
        }

        /// <summary>
        /// Ping response wait time-out [ms]
        /// </summary>
        [DataMember]
        public int PingTimeout
        {
            // Milliseconds, like PingSendInterval; a timeout of 1000 is one second. No check stops
            // it from exceeding MonitoringInterval once that is converted from seconds.
            get
            {
	            return this._pingTimeout;
            }

            set
            {
	            this._pingTimeout = value;
            }
        }

        /// <summary>
        /// Port monitoring retransmit count
        /// </summary>
        [DataMember]
        public int PortConnectRetry
        {
            // Plain int with no bound, independent of PingRetry even though both count
            // retransmissions.
            get
            {
	            return this._portConnectRetry;
            }

            set
            {
	            this._portConnectRetry = value;
            }
        }

        /// <summary>
        /// Port connection timeout [ms]
        /// </summary>
        [DataMember]
        public int PortConnectTimeout
        {
            get
            {
	            return this._portConnectTimeout;
            }

            set
            {
	            this._portConnectTimeout = value;
            }
        }

        /// <summary>
        /// Maximum number of parallel connections
        /// </summary>
        [DataMember]
        public int PortMaxThreads
        {
            // No check keeps PortMinThreads at or below PortMaxThreads; a minimum of 10 with a
            // maximum of 4 is stored as given.
            get
            {
                return this._portMaxThreads;
            }

            set
            {
                this._portMaxThreads = value;
            }
        }

        /// <summary>
        /// Minimum number of parallel connections
        /// </summary>
        [DataMember]
        public int PortMinThreads
        {
            get
            {
                return this._portMinThreads;
            }

            set
            {
                this._portMinThreads = value;
            }
        }
    }

    /// <summary>
    /// BMCALIVE monitoring setting information
    /// </summary>
    [DataContract]
    public class BmcAliveMonitoringConfiguration : IExtensibleDataObject
    {
        /// <summary>
        /// Field
        /// </summary>
        private ExtensionDataObject _extensionData;
        /// <summary>
        /// Field
        /// </summary>
        private int _bmcCommandTimeout;
        /// <summary>
        /// Field
        /// </summary>
        private bool _bmcDefaultEnableMonitor;
        /// <summary>
        /// Field
        /// </summary>
        private bool _bmcEnableAliveMonitor;
        /// <summary>
        /// Field
        /// </summary>
        private int _bmcMonitoringInterval;
        /// <summary>
        /// Field
        /// </summary>
        private string _bmcMonitoringPolicy;
        /// <summary>
        /// Field
        /// </summary>
        private int _bmcMonitoringRetry;
        /// <summary>
        /// Field
        /// </summary>
        private int _bmcMonitoringRetryInterval;
        /// <summary>
        /// Field
        /// </summary>
        private int _bmcMonitoringSkipInterval;
        /// <summary>
        /// Field
        /// </summary>
        private int _bmcMonitoringThreads;

        /// <summary>
        /// Extension data
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            // Keeps unknown BMC settings so they are written back when a received configuration is
            // saved again.
            get
            {
                return this._extensionData;
            }

            set
            {
                this._extensionData = value;
            }
        }

        /// <summary>
        /// BMC Command Timeout [seconds]
        /// </summary>
        [DataMember]
        public int BmcCommandTimeout
        {
            // Seconds, by its summary; a value of 30 is half a minute. Nothing compares it with
            // the retry or interval settings.
            get
            {
                return this._bmcCommandTimeout;
            }

            set
            {
                this._bmcCommandTimeout = value;
            }
        }

        /// <summary>
        /// Default ALIVE monitor enable / disable
        /// </summary>
        [DataMember]
        public bool BmcDefaultEnableMonitor
        {
            // BmcDefaultEnableMonitor and BmcEnableAliveMonitor are separate fields; setting one
            // never changes the other.
            get
            {
                return this._bmcDefaultEnableMonitor;
            }

            set
            {
                this._bmcDefaultEnableMonitor = value;
            }
        }

        /// <summary>
        /// BMC ALIVE monitor ON / OFF
        /// </summary>
        [DataMember]
        public bool BmcEnableAliveMonitor
        {
            get
            {
	            return this._bmcEnableAliveMonitor;
            }

            set
            {
	            this._bmcEnableAliveMonitor = value;
            }
        }

        /// <summary>
        /// BMC monitoring interval [minutes]
        /// </summary>
        [DataMember]
        public int BmcMonitoringInterval
        {
            // Minutes, unlike the other BMC timings, which are in seconds: 5 here equals 300
            // seconds, so comparing it with BmcMonitoringRetryInterval or
            // BmcMonitoringSkipInterval needs a factor of 60.
            get
            {
	            return this._bmcMonitoringInterval;
            }

            set
            {
	            this._bmcMonitoringInterval = value;
            }
        }

        /// <summary>
        /// BMC monitoring policy
        /// </summary>
        [DataMember]
        public string BmcMonitoringPolicy
        {
            // Free-text policy with no validation against a fixed set of values; null and unknown
            // strings are kept as given.
            get
            {
	            return this._bmcMonitoringPolicy;
            }

            set
            {
	            this._bmcMonitoringPolicy = value;
            }
        }

        /// <summary>
        /// BMC monitoring retransmission count
        /// </summary>
        [DataMember]
        public int BmcMonitoringRetry
        {
            // Plain int with no bound; the total wait implied by retries times
            // BmcMonitoringRetryInterval is not computed or limited here.
            get
            {
	            return this._bmcMonitoringRetry;
            }

            set
            {
	            this._bmcMonitoringRetry = value;
            }
        }

        /// <summary>
        /// BMC monitoring retransmit wait time [seconds]
        /// </summary>
        [DataMember]
        public int BmcMonitoringRetryInterval
        {
            get
            {
	            return this._bmcMonitoringRetryInterval;
            }

            set
            {
	            this._bmcMonitoringRetryInterval = value;
            }
        }

        /// <summary>
        /// BMC monitoring suspension maximum time [seconds]
        /// </summary>
        [DataMember]
        public int BmcMonitoringSkipInterval
        {
            // Seconds, so 600 is ten minutes, which would be two BmcMonitoringInterval units of 5
            // minutes each; no relation between the two is enforced.
            get
            {
	            return this._bmcMonitoringSkipInterval;
            }

            set
            {
	            this._bmcMonitoringSkipInterval = value;
            }
        }

        /// <summary>
        /// Maximum number of BMC monitoring connections
        /// </summary>
        [DataMember]
        public int BmcMonitoringThreads
        {
            // Stored as given, with no minimum or maximum check; zero or negative values pass
            // through to whatever consumes them.
            get
            {
	            return this._bmcMonitoringThreads;
            }

            set
            {
	            this._bmcMonitoringThreads = value;
            }
        }
    }
}
