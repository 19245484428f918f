namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResourcePoolSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class ResourcePoolSetting : ModelBase {
        
        private System.Guid IdentifierField;
        
        private System.Guid ResourcePoolCompoundIdField;
        
        private VcpuAllocationType TypeField;
        
        private int VcpuAllocationValueField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ResourcePoolCompoundId {
            get {
                return this.ResourcePoolCompoundIdField;
            }
            set {
                this.ResourcePoolCompoundIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public VcpuAllocationType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VcpuAllocationValue {
            get {
                return this.VcpuAllocationValueField;
            }
            set {
                this.VcpuAllocationValueField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResourcePool", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class ResourcePool : ModelBase {
        
        private string AllocationConditionField;
        
        private string AllocationUnitsField;
        
        private long CapacityField;
        
        private long CurrentlyConsumedField;
        
        private bool ExcludedField;
        
        private System.Guid IdentifierField;
        
        private long MaxConsumableResourceField;
        
        private long ReservedField;
        
        private System.Guid ResourcePoolCompoundIdField;
        
        private ResourceType TypeField;
        
        private long UsedField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AllocationCondition {
            get {
                return this.AllocationConditionField;
            }
            set {
                this.AllocationConditionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AllocationUnits {
            get {
                return this.AllocationUnitsField;
            }
            set {
                this.AllocationUnitsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Capacity {
            get {
                return this.CapacityField;
            }
            set {
                this.CapacityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long CurrentlyConsumed {
            get {
                return this.CurrentlyConsumedField;
            }
            set {
                this.CurrentlyConsumedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Excluded {
            get {
                return this.ExcludedField;
            }
            set {
                this.ExcludedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long MaxConsumableResource {
            get {
                return this.MaxConsumableResourceField;
            }
            set {
                this.MaxConsumableResourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Reserved {
            get {
                return this.ReservedField;
            }
            set {
                this.ReservedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ResourcePoolCompoundId {
            get {
                return this.ResourcePoolCompoundIdField;
            }
            set {
                this.ResourcePoolCompoundIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResourceType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Used {
            get {
                return this.UsedField;
            }
            set {
                this.UsedField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MonitoringProfile", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class MonitoringProfile : ModelBase {
        
        private string DescriptionField;
        
        private bool EnabledField;
        
        private System.Guid IdentifierField;
        
        private MonitoringSetting[] MonitoringSettingsField;
        
        private string NameField;
        
        private ResourcePoolType ResourcePoolTypeField;
        
        private bool TakeOverFlagField;
        private System.Guid TargetIdField;

        private string TenantIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                this.EnabledField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MonitoringSetting[] MonitoringSettings {
            get {
                return this.MonitoringSettingsField;
            }
            set {
                this.MonitoringSettingsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResourcePoolType ResourcePoolType {
            get {
                return this.ResourcePoolTypeField;
            }
            set {
                this.ResourcePoolTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TakeOverFlag {
            get {
                return this.TakeOverFlagField;
            }
            set {
                this.TakeOverFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid TargetId {
            get {
                return this.TargetIdField;
            }
            set {
                this.TargetIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantId {
            get {
                return this.TenantIdField;
            }
            set {
                this.TenantIdField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MonitoringSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class MonitoringSetting : ModelBase {
        
        private bool EnabledField;
        
        private System.Guid IdentifierField;
        
        private int IntervalField;
        
        private int MetricIdField;
        
        private System.Guid MonitoringProfileIdField;
        
        private MonitoringThreshold[] MonitoringThresholdsField;
        
        private string NameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                this.EnabledField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Interval {
            get {
                return this.IntervalField;
            }
            set {
                this.IntervalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MetricId {
            get {
                return this.MetricIdField;
            }
            set {
                this.MetricIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MonitoringProfileId {
            get {
                return this.MonitoringProfileIdField;
            }
            set {
                this.MonitoringProfileIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MonitoringThreshold[] MonitoringThresholds {
            get {
                return this.MonitoringThresholdsField;
            }
            set {
                this.MonitoringThresholdsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MonitoringThreshold", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class MonitoringThreshold : ModelBase {
        
        private int ConsecutivePeriodField;
        
        private bool EnabledField;
        
        private string ExceededEventIdField;
        
        private System.Guid IdentifierField;
        
        private System.Guid MonitoringSettingIdField;
        
        private string RecoveryEventIdField;
        
        private bool RenotifyField;
        
        private StatisticalMethod StatisticalMethodField;
        
        private TargetNodeType TargetNodeTypeField;
        
        private float ThresholdValueField;
        
        private ThresholdType TypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConsecutivePeriod {
            get {
                return this.ConsecutivePeriodField;
            }
            set {
                this.ConsecutivePeriodField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                this.EnabledField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExceededEventId {
            get {
                return this.ExceededEventIdField;
            }
            set {
                this.ExceededEventIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MonitoringSettingId {
            get {
                return this.MonitoringSettingIdField;
            }
            set {
                this.MonitoringSettingIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecoveryEventId {
            get {
                return this.RecoveryEventIdField;
            }
            set {
                this.RecoveryEventIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Renotify {
            get {
                return this.RenotifyField;
            }
            set {
                this.RenotifyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public StatisticalMethod StatisticalMethod {
            get {
                return this.StatisticalMethodField;
            }
            set {
                this.StatisticalMethodField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TargetNodeType TargetNodeType {
            get {
                return this.TargetNodeTypeField;
            }
            set {
                this.TargetNodeTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float ThresholdValue {
            get {
                return this.ThresholdValueField;
            }
            set {
                this.ThresholdValueField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ThresholdType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EventHistory", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.JobDetail))]
    public class EventHistory : ModelBase {
        
        private System.DateTime AcceptDateField;
        
        private int AlertTypeField;
        
        private string CertificationNumberField;
        
        private bool ConfirmedField;
        
        private string DetailIdField;
        
        private EventCategory EventCategoryField;
        
        private int EventIndexField;
        
        private string EventNumberField;
        
        private EventHistoryNumberType EventTypeField;
        
        private System.Guid IdentifierField;
        
        private int JobIndexNumberField;
        
        private string JobNumberField;
        
        private EventHistorySituation JobStatusField;
        
        private int JobSubIndexNumberField;
        
        private System.DateTime JobUpdateDateField;
        
        private string MessageField;
        
        private System.DateTime OccurredDateField;
        
        private string OwningNameField;
        
        private string ProviderIdField;
        
        private string ProviderNameField;
        
        private EventHistoryProviderIdType ProviderTypeField;
        
        private int ResultedField;
        
        private string RoleKeyField;
        
        private int SeverityField;
        
        private string SituationField;
        
        private System.Net.IPAddress TargetIPAddressField;
        
        private System.Guid TargetIdField;
        
        private string TargetInformationField;
        
        private ElementType TargetTypeField;
        
        private System.Guid UuidField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime AcceptDate {
            get {
                return this.AcceptDateField;
            }
            set {
                this.AcceptDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AlertType {
            get {
                return this.AlertTypeField;
            }
            set {
                this.AlertTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CertificationNumber {
            get {
                return this.CertificationNumberField;
            }
            set {
                this.CertificationNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Confirmed {
            get {
                return this.ConfirmedField;
            }
            set {
                this.ConfirmedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DetailId {
            get {
                return this.DetailIdField;
            }
            set {
                this.DetailIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EventCategory EventCategory {
            get {
                return this.EventCategoryField;
            }
            set {
                this.EventCategoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EventIndex {
            get {
                return this.EventIndexField;
            }
            set {
                this.EventIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EventNumber {
            get {
                return this.EventNumberField;
            }
            set {
                this.EventNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EventHistoryNumberType EventType {
            get {
                return this.EventTypeField;
            }
            set {
                this.EventTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int JobIndexNumber {
            get {
                return this.JobIndexNumberField;
            }
            set {
                this.JobIndexNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JobNumber {
            get {
                return this.JobNumberField;
            }
            set {
                this.JobNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EventHistorySituation JobStatus {
            get {
                return this.JobStatusField;
            }
            set {
                this.JobStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int JobSubIndexNumber {
            get {
                return this.JobSubIndexNumberField;
            }
            set {
                this.JobSubIndexNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime JobUpdateDate {
            get {
                return this.JobUpdateDateField;
            }
            set {
                this.JobUpdateDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                this.MessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime OccurredDate {
            get {
                return this.OccurredDateField;
            }
            set {
                this.OccurredDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OwningName {
            get {
                return this.OwningNameField;
            }
            set {
                this.OwningNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProviderId {
            get {
                return this.ProviderIdField;
            }
            set {
                this.ProviderIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProviderName {
            get {
                return this.ProviderNameField;
            }
            set {
                this.ProviderNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EventHistoryProviderIdType ProviderType {
            get {
                return this.ProviderTypeField;
            }
            set {
                this.ProviderTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Resulted {
            get {
                return this.ResultedField;
            }
            set {
                this.ResultedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RoleKey {
            get {
                return this.RoleKeyField;
            }
            set {
                this.RoleKeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Severity {
            get {
                return this.SeverityField;
            }
            set {
                this.SeverityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Situation {
            get {
                return this.SituationField;
            }
            set {
                this.SituationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress TargetIPAddress {
            get {
                return this.TargetIPAddressField;
            }
            set {
                this.TargetIPAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid TargetId {
            get {
                return this.TargetIdField;
            }
            set {
                this.TargetIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TargetInformation {
            get {
                return this.TargetInformationField;
            }
            set {
                this.TargetInformationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ElementType TargetType {
            get {
                return this.TargetTypeField;
            }
            set {
                this.TargetTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Uuid {
            get {
                return this.UuidField;
            }
            set {
                this.UuidField = value;
            }
        }
    }
}
