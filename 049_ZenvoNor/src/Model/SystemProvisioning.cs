namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualMachineFormat", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualMachineFormat : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool DirectoryRecurciveField;
        
        private string DisplayNameField;
        
        private string[] ExtensionField;
        
        private bool IsConfigurableField;
        
        private bool IsConvertableField;
        
        private ZenvoNor.Model.FileExtensionType TypeField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DirectoryRecurcive {
            get {
                return this.DirectoryRecurciveField;
            }
            set {
                this.DirectoryRecurciveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayName {
            get {
                return this.DisplayNameField;
            }
            set {
                this.DisplayNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Extension {
            get {
                return this.ExtensionField;
            }
            set {
                this.ExtensionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsConfigurable {
            get {
                return this.IsConfigurableField;
            }
            set {
                this.IsConfigurableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsConvertable {
            get {
                return this.IsConvertableField;
            }
            set {
                this.IsConvertableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.FileExtensionType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
    }
#endif
}
namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SELRecord", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class SELRecord : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string EventDescriptionField;
        
        private string SensorTypeField;
        
        private System.DateTime TimeStampField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EventDescription {
            get {
                return this.EventDescriptionField;
            }
            set {
                this.EventDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SensorType {
            get {
                return this.SensorTypeField;
            }
            set {
                this.SensorTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime TimeStamp {
            get {
                return this.TimeStampField;
            }
            set {
                this.TimeStampField = value;
            }
        }
    }
#endif
}
namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SensorCategoryInformation", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class SensorCategoryInformation : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.DateTime LastReadingDateField;
        
        private ZenvoNor.Model.SensorInformation[] SensorListField;
        
        private string SensorTypeField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LastReadingDate {
            get {
                return this.LastReadingDateField;
            }
            set {
                this.LastReadingDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.SensorInformation[] SensorList {
            get {
                return this.SensorListField;
            }
            set {
                this.SensorListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SensorType {
            get {
                return this.SensorTypeField;
            }
            set {
                this.SensorTypeField = value;
            }
        }
    }
#endif
}
namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SensorInformation", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class SensorInformation : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string CurrentField;
        
        private bool ExclusionStatusField;
        
        private string LowCriticalField;
        
        private string LowerNonrecoverableField;
        
        private string NonLowCriticalField;
        
        private string NonUpperCriticalField;
        
        private System.Guid SensorIdentifierField;
        
        private string SensorNameField;
        
        private ZenvoNor.Model.SensorStatus StatusField;
        
        private string UpperCriticalField;
        
        private string UpperNonrecoverableField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Current {
            get {
                return this.CurrentField;
            }
            set {
                this.CurrentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExclusionStatus {
            get {
                return this.ExclusionStatusField;
            }
            set {
                this.ExclusionStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LowCritical {
            get {
                return this.LowCriticalField;
            }
            set {
                this.LowCriticalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LowerNonrecoverable {
            get {
                return this.LowerNonrecoverableField;
            }
            set {
                this.LowerNonrecoverableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NonLowCritical {
            get {
                return this.NonLowCriticalField;
            }
            set {
                this.NonLowCriticalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NonUpperCritical {
            get {
                return this.NonUpperCriticalField;
            }
            set {
                this.NonUpperCriticalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid SensorIdentifier {
            get {
                return this.SensorIdentifierField;
            }
            set {
                this.SensorIdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SensorName {
            get {
                return this.SensorNameField;
            }
            set {
                this.SensorNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.SensorStatus Status {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UpperCritical {
            get {
                return this.UpperCriticalField;
            }
            set {
                this.UpperCriticalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UpperNonrecoverable {
            get {
                return this.UpperNonrecoverableField;
            }
            set {
                this.UpperNonrecoverableField = value;
            }
        }
    }
#endif
}
namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class MachineSpec : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Nullable<int> CoreCountField;
        
        private System.Nullable<int> CpuClockField;
        
        private ZenvoNor.Model.ManufacturerId DummyField;
        
        private System.Nullable<int> LcpuCountField;
        
        private System.Guid MachineIdentifierField;
        
        private System.Nullable<int> ManufacturerIdField;
        
        private System.Nullable<int> MemorySizeField;
        
        private bool ModifyCpuPartsField;
        
        private bool ModifyMemoryPartsField;
        
        private string ProcessorNameField;
        
        private System.Nullable<int> SocketCountField;
        
        private System.Nullable<int> ThreadCountField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CoreCount {
            get {
                return this.CoreCountField;
            }
            set {
                this.CoreCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CpuClock {
            get {
                return this.CpuClockField;
            }
            set {
                this.CpuClockField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.ManufacturerId Dummy {
            get {
                return this.DummyField;
            }
            set {
                this.DummyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> LcpuCount {
            get {
                return this.LcpuCountField;
            }
            set {
                this.LcpuCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MachineIdentifier {
            get {
                return this.MachineIdentifierField;
            }
            set {
                this.MachineIdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ManufacturerId {
            get {
                return this.ManufacturerIdField;
            }
            set {
                this.ManufacturerIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> MemorySize {
            get {
                return this.MemorySizeField;
            }
            set {
                this.MemorySizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ModifyCpuParts {
            get {
                return this.ModifyCpuPartsField;
            }
            set {
                this.ModifyCpuPartsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ModifyMemoryParts {
            get {
                return this.ModifyMemoryPartsField;
            }
            set {
                this.ModifyMemoryPartsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProcessorName {
            get {
                return this.ProcessorNameField;
            }
            set {
                this.ProcessorNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> SocketCount {
            get {
                return this.SocketCountField;
            }
            set {
                this.SocketCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ThreadCount {
            get {
                return this.ThreadCountField;
            }
            set {
                this.ThreadCountField = value;
            }
        }
    }
#endif
}
namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ManagementLogHistoryCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="ManagementLogHistory")]
    public class ManagementLogHistoryCollection : System.Collections.Generic.List<ZenvoNor.Model.ManagementLogHistory> {
    }
#endif
}
namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineHistorySummary", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class MachineHistorySummary : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int AvailableField;
        
        private int TotalField;
        
        private ZenvoNor.Model.MachineHistorySummaryType TypeField;
        
        private int UnavailableField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Available {
            get {
                return this.AvailableField;
            }
            set {
                this.AvailableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Total {
            get {
                return this.TotalField;
            }
            set {
                this.TotalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.MachineHistorySummaryType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Unavailable {
            get {
                return this.UnavailableField;
            }
            set {
                this.UnavailableField = value;
            }
        }
    }
#endif
}
namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RegularAliveMonitoringConfiguration", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class RegularAliveMonitoringConfiguration : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool EnableAliveMonitorField;
        
        private bool EnablePingMonitorField;
        
        private bool EnablePortMonitorField;
        
        private bool EnableVmsMonitorField;
        
        private int MonitoringIntervalField;
        
        private bool MonitoringPhysicalField;
        
        private bool MonitoringVMField;
        
        private bool MonitoringVMServerField;
        
        private int PingRetryField;
        
        private int PingSendIntervalField;
        
        private int PingTimeoutField;
        
        private int PortConnectRetryField;
        
        private int PortConnectTimeoutField;
        
        private int PortMaxThreadsField;
        
        private int PortMinThreadsField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableAliveMonitor {
            get {
                return this.EnableAliveMonitorField;
            }
            set {
                this.EnableAliveMonitorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnablePingMonitor {
            get {
                return this.EnablePingMonitorField;
            }
            set {
                this.EnablePingMonitorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnablePortMonitor {
            get {
                return this.EnablePortMonitorField;
            }
            set {
                this.EnablePortMonitorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableVmsMonitor {
            get {
                return this.EnableVmsMonitorField;
            }
            set {
                this.EnableVmsMonitorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MonitoringInterval {
            get {
                return this.MonitoringIntervalField;
            }
            set {
                this.MonitoringIntervalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MonitoringPhysical {
            get {
                return this.MonitoringPhysicalField;
            }
            set {
                this.MonitoringPhysicalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MonitoringVM {
            get {
                return this.MonitoringVMField;
            }
            set {
                this.MonitoringVMField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MonitoringVMServer {
            get {
                return this.MonitoringVMServerField;
            }
            set {
                this.MonitoringVMServerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PingRetry {
            get {
                return this.PingRetryField;
            }
            set {
                this.PingRetryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PingSendInterval {
            get {
                return this.PingSendIntervalField;
            }
            set {
                this.PingSendIntervalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PingTimeout {
            get {
                return this.PingTimeoutField;
            }
            set {
                this.PingTimeoutField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PortConnectRetry {
            get {
                return this.PortConnectRetryField;
            }
            set {
                this.PortConnectRetryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PortConnectTimeout {
            get {
                return this.PortConnectTimeoutField;
            }
            set {
                this.PortConnectTimeoutField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PortMaxThreads {
            get {
                return this.PortMaxThreadsField;
            }
            set {
                this.PortMaxThreadsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PortMinThreads {
            get {
                return this.PortMinThreadsField;
            }
            set {
                this.PortMinThreadsField = value;
            }
        }

        // 035 alive monitoring: the TCP connect time (seconds) after which a port check counts as
        // blocked, and the most monitoring operations run at once
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PortBlockBorder { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxParallelOperations { get; set; }

        /// <summary>
        /// 035 alive monitoring: the settings as one "name=value,..." line for the log.
        /// </summary>
        public string ToCsv() {
            return string.Format("EnableAliveMonitor={0},EnablePingMonitor={1},EnablePortMonitor={2},EnableVmsMonitor={3},MonitoringInterval={4},MonitoringPhysical={5},MonitoringVMServer={6},MonitoringVM={7},PingTimeout={8},PingRetry={9},PingSendInterval={10},PortMinThreads={11},PortMaxThreads={12},PortConnectRetry={13},PortConnectTimeout={14},PortBlockBorder={15},MaxParallelOperations={16}",
                this.EnableAliveMonitor, this.EnablePingMonitor, this.EnablePortMonitor, this.EnableVmsMonitor, this.MonitoringInterval,
                this.MonitoringPhysical, this.MonitoringVMServer, this.MonitoringVM, this.PingTimeout, this.PingRetry, this.PingSendInterval,
                this.PortMinThreads, this.PortMaxThreads, this.PortConnectRetry, this.PortConnectTimeout, this.PortBlockBorder, this.MaxParallelOperations);
        }
    }
}
namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BmcAliveMonitoringConfiguration", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public partial class BmcAliveMonitoringConfiguration : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int BmcCommandTimeoutField;
        
        private bool BmcDefaultEnableMonitorField;
        
        private bool BmcEnableAliveMonitorField;
        
        private int BmcMonitoringIntervalField;
        
        private string BmcMonitoringPolicyField;
        
        private int BmcMonitoringRetryField;
        
        private int BmcMonitoringRetryIntervalField;
        
        private int BmcMonitoringSkipIntervalField;
        
        private int BmcMonitoringThreadsField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BmcCommandTimeout {
            get {
                return this.BmcCommandTimeoutField;
            }
            set {
                this.BmcCommandTimeoutField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BmcDefaultEnableMonitor {
            get {
                return this.BmcDefaultEnableMonitorField;
            }
            set {
                this.BmcDefaultEnableMonitorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BmcEnableAliveMonitor {
            get {
                return this.BmcEnableAliveMonitorField;
            }
            set {
                this.BmcEnableAliveMonitorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BmcMonitoringInterval {
            get {
                return this.BmcMonitoringIntervalField;
            }
            set {
                this.BmcMonitoringIntervalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BmcMonitoringPolicy {
            get {
                return this.BmcMonitoringPolicyField;
            }
            set {
                this.BmcMonitoringPolicyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BmcMonitoringRetry {
            get {
                return this.BmcMonitoringRetryField;
            }
            set {
                this.BmcMonitoringRetryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BmcMonitoringRetryInterval {
            get {
                return this.BmcMonitoringRetryIntervalField;
            }
            set {
                this.BmcMonitoringRetryIntervalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BmcMonitoringSkipInterval {
            get {
                return this.BmcMonitoringSkipIntervalField;
            }
            set {
                this.BmcMonitoringSkipIntervalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BmcMonitoringThreads {
            get {
                return this.BmcMonitoringThreadsField;
            }
            set {
                this.BmcMonitoringThreadsField = value;
            }
        }
    }
}
namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    using System;
    
    
#if DUPLICATE_JobDetail
    // duplicate of 053_ZenvoNorUniversalConnector/src/ProviderMonitoringData.cs
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="JobDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector" +
        "")]
    public class JobDetail : ZenvoNor.Model.EventHistory {
        
        private ZenvoNor.Model.EventActionCollection EventActionListField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.EventActionCollection EventActionList {
            get {
                return this.EventActionListField;
            }
            set {
                this.EventActionListField = value;
            }
        }
    }
#endif
}
namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    using System;
    
    
#if DUPLICATE_MODEL_051 // duplicates of the 053_ZenvoNorUniversalConnector/src classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HostDiskInformation", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector" +
        "")]
    public class HostDiskInformation : ZenvoNor.Model.LogicalDiskRelation {
        
        private string ConnectHostField;
        
        private int ConnectLunField;
        
        private ZenvoNor.Model.DiskArray DiskArrayField;
        
        private ZenvoNor.Model.DiskVolume DiskVolumeField;
        
        private int ErrorCodeField;
        
        private string HostAddressField;
        
        private ProfileSource ParentTypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConnectHost {
            get {
                return this.ConnectHostField;
            }
            set {
                this.ConnectHostField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConnectLun {
            get {
                return this.ConnectLunField;
            }
            set {
                this.ConnectLunField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.DiskArray DiskArray {
            get {
                return this.DiskArrayField;
            }
            set {
                this.DiskArrayField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.DiskVolume DiskVolume {
            get {
                return this.DiskVolumeField;
            }
            set {
                this.DiskVolumeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ErrorCode {
            get {
                return this.ErrorCodeField;
            }
            set {
                this.ErrorCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HostAddress {
            get {
                return this.HostAddressField;
            }
            set {
                this.HostAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ProfileSource ParentType {
            get {
                return this.ParentTypeField;
            }
            set {
                this.ParentTypeField = value;
            }
        }
    }
#endif
}
namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    using System;
    
    
#if DUPLICATE_MODEL_051 // duplicates of the 053_ZenvoNorUniversalConnector/src classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServerGroupDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector" +
        "")]
    public class ServerGroupDetail : ZenvoNor.Model.ServerGroup {
        
        private string FullPathField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FullPath {
            get {
                return this.FullPathField;
            }
            set {
                this.FullPathField = value;
            }
        }
    }
#endif
}
namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SoftwareImageDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector" +
        "")]
    public class SoftwareImageDetail : ZenvoNor.Model.ScenarioImage {
        
        private string CommandOptionField;
        
        private bool EnabledCommandOptionField;
        
        private ScenarioPoint ScenarioPointField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CommandOption {
            get {
                return this.CommandOptionField;
            }
            set {
                this.CommandOptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnabledCommandOption {
            get {
                return this.EnabledCommandOptionField;
            }
            set {
                this.EnabledCommandOptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ScenarioPoint ScenarioPoint {
            get {
                return this.ScenarioPointField;
            }
            set {
                this.ScenarioPointField = value;
            }
        }
    }
}
