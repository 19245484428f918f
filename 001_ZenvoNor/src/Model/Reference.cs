namespace ZenvoNor.Model {
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="NetworkCustomDefinition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class NetworkCustomDefinition : ZenvoNor.Model.ModelBase {
        
        private System.Guid IdentifierField;
        
        private ZenvoNor.Model.IpAddressDefinition[] IpAddressDefinitionsField;
        
        private ZenvoNor.Model.IpVersionType IpVersionField;
        
        private ZenvoNor.Model.NameServerType NameServerTypeField;
        
        private int NicNumberField;
        
        private System.Guid ParentIdField;
        
        private System.Net.IPAddress PrimaryIpAddressField;
        
        private System.Net.IPAddress SecondaryIpAddressField;
        
        private ZenvoNor.ProfileSource SourceField;
        
        private string SourceNameField;
        
        private System.Net.IPAddress TertiaryIpAddressField;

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
        public ZenvoNor.Model.IpAddressDefinition[] IpAddressDefinitions {
            get {
                return this.IpAddressDefinitionsField;
            }
            set {
                this.IpAddressDefinitionsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.IpVersionType IpVersion {
            get {
                return this.IpVersionField;
            }
            set {
                this.IpVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.NameServerType NameServerType {
            get {
                return this.NameServerTypeField;
            }
            set {
                this.NameServerTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NicNumber {
            get {
                return this.NicNumberField;
            }
            set {
                this.NicNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                this.ParentIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress PrimaryIpAddress {
            get {
                return this.PrimaryIpAddressField;
            }
            set {
                this.PrimaryIpAddressField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress SecondaryIpAddress {
            get {
                return this.SecondaryIpAddressField;
            }
            set {
                this.SecondaryIpAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ProfileSource Source {
            get {
                return this.SourceField;
            }
            set {
                this.SourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceName {
            get {
                return this.SourceNameField;
            }
            set {
                this.SourceNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress TertiaryIpAddress {
            get {
                return this.TertiaryIpAddressField;
            }
            set {
                this.TertiaryIpAddressField = value;
            }
        }
    }
#endif
    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="IpAddressDefinition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class IpAddressDefinition : ZenvoNor.Model.ModelBase {
        
        private bool AutoAssignFlagField;
        
        private string DescriptionField;
        
        private System.Net.IPAddress GatewayField;
        
        private System.Guid IdentifierField;
        
        private System.Net.IPAddress IpAddressField;
        
        private System.Guid IpAddressPoolIdField;
        
        private ZenvoNor.Model.IpVersionType IpVersionField;
        
        private bool MonitoringField;
        
        private System.Net.IPAddress NetMaskField;
        
        private System.Net.IPAddress NetworkAddressField;
        
        private int NicIndexField;
        
        private int NicNumberField;
        
        private System.Guid ServerDefinitionIdField;
        
        private int SubnetPrefixLengthField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AutoAssignFlag {
            get {
                return this.AutoAssignFlagField;
            }
            set {
                this.AutoAssignFlagField = value;
            }
        }
        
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
        public System.Net.IPAddress Gateway {
            get {
                return this.GatewayField;
            }
            set {
                this.GatewayField = value;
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
        public System.Net.IPAddress IpAddress {
            get {
                return this.IpAddressField;
            }
            set {
                this.IpAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IpAddressPoolId {
            get {
                return this.IpAddressPoolIdField;
            }
            set {
                this.IpAddressPoolIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.IpVersionType IpVersion {
            get {
                return this.IpVersionField;
            }
            set {
                this.IpVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Monitoring {
            get {
                return this.MonitoringField;
            }
            set {
                this.MonitoringField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress NetMask {
            get {
                return this.NetMaskField;
            }
            set {
                this.NetMaskField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress NetworkAddress {
            get {
                return this.NetworkAddressField;
            }
            set {
                this.NetworkAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NicIndex {
            get {
                return this.NicIndexField;
            }
            set {
                this.NicIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NicNumber {
            get {
                return this.NicNumberField;
            }
            set {
                this.NicNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ServerDefinitionId {
            get {
                return this.ServerDefinitionIdField;
            }
            set {
                this.ServerDefinitionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SubnetPrefixLength {
            get {
                return this.SubnetPrefixLengthField;
            }
            set {
                this.SubnetPrefixLengthField = value;
            }
        }
    }
#endif
    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="OrganizedDefinition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class OrganizedDefinition : ZenvoNor.Model.ModelBase {
        
        private System.Guid IdentifierField;
        
        private ZenvoNor.Model.LicenseMode LicenseModeField;
        
        private int MaxConnectionField;
        
        private string NameField;
        
        private string OrganizationField;
        
        private string OwnerField;
        
        private System.Guid ParentIdField;
        
        private string ProductIdField;
        
        private ZenvoNor.ProfileSource SourceField;
        
        private string SourceNameField;
        
        private string TimezoneCustomCodeField;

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
        public ZenvoNor.Model.LicenseMode LicenseMode {
            get {
                return this.LicenseModeField;
            }
            set {
                this.LicenseModeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxConnection {
            get {
                return this.MaxConnectionField;
            }
            set {
                this.MaxConnectionField = value;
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
        public string Organization {
            get {
                return this.OrganizationField;
            }
            set {
                this.OrganizationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Owner {
            get {
                return this.OwnerField;
            }
            set {
                this.OwnerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                this.ParentIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductId {
            get {
                return this.ProductIdField;
            }
            set {
                this.ProductIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ProfileSource Source {
            get {
                return this.SourceField;
            }
            set {
                this.SourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceName {
            get {
                return this.SourceNameField;
            }
            set {
                this.SourceNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimezoneCustomCode {
            get {
                return this.TimezoneCustomCodeField;
            }
            set {
                this.TimezoneCustomCodeField = value;
            }
        }
    }
#endif
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="OsCustomDefinition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class OsCustomDefinition : ZenvoNor.Model.ModelBase {
        // The element's id is its Identifier (the row's key, which the reader sets), as in OrganizedDefinition.
        [System.Runtime.Serialization.DataMemberAttribute()]
        public override System.Guid ElementId {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }

        
        private string AnsFilePathField;
        
        private string DefaultAccountField;
        
        private string DefaultPasswordField;
        
        private string DomainAccountField;
        
        private string DomainPasswordField;
        
        private string DomainSuffixField;
        
        private ZenvoNor.DomainType DomainTypeField;
        
        private System.Guid IdentifierField;
        
        private int MaxConnectionField;
        
        private string NetworkNameField;
        
        private ZenvoNor.OperatingSystemType OperatingSystemTypeField;
        
        private System.Guid ParentIdField;
        
        private ZenvoNor.ProfileSource SourceField;
        
        private string SourceNameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AnsFilePath {
            get {
                return this.AnsFilePathField;
            }
            set {
                this.AnsFilePathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultAccount {
            get {
                return this.DefaultAccountField;
            }
            set {
                this.DefaultAccountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultPassword {
            get {
                return this.DefaultPasswordField;
            }
            set {
                this.DefaultPasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DomainAccount {
            get {
                return this.DomainAccountField;
            }
            set {
                this.DomainAccountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DomainPassword {
            get {
                return this.DomainPasswordField;
            }
            set {
                this.DomainPasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DomainSuffix {
            get {
                return this.DomainSuffixField;
            }
            set {
                this.DomainSuffixField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.DomainType DomainType {
            get {
                return this.DomainTypeField;
            }
            set {
                this.DomainTypeField = value;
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
        public int MaxConnection {
            get {
                return this.MaxConnectionField;
            }
            set {
                this.MaxConnectionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NetworkName {
            get {
                return this.NetworkNameField;
            }
            set {
                this.NetworkNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.OperatingSystemType OperatingSystemType {
            get {
                return this.OperatingSystemTypeField;
            }
            set {
                this.OperatingSystemTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                this.ParentIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ProfileSource Source {
            get {
                return this.SourceField;
            }
            set {
                this.SourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceName {
            get {
                return this.SourceNameField;
            }
            set {
                this.SourceNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="OsCustomSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class OsCustomSetting : ZenvoNor.Model.ModelBase {
        // The element's id is its Identifier (the row's key, which the reader sets), as in OsCustomDefinition.
        [System.Runtime.Serialization.DataMemberAttribute()]
        public override System.Guid ElementId {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }

        
        private string AnsFilePathField;
        
        private string DefaultAccountField;
        
        private string DefaultPasswordField;
        
        private string HostNameField;
        
        private System.Guid IdentifierField;
        
        private string NameField;
        
        private bool NamedFlagField;
        
        private int OperatingSystemNameCodeField;
        
        private ZenvoNor.OperatingSystemType OperatingSystemTypeField;
        
        private string ProfileNameField;
        
        private ZenvoNor.ResourcePoolType ResourcePoolTypeField;
        
        private ZenvoNor.ProfileSource SourceField;
        
        private string SourceNameField;
        
        private string TenantIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AnsFilePath {
            get {
                return this.AnsFilePathField;
            }
            set {
                this.AnsFilePathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultAccount {
            get {
                return this.DefaultAccountField;
            }
            set {
                this.DefaultAccountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultPassword {
            get {
                return this.DefaultPasswordField;
            }
            set {
                this.DefaultPasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HostName {
            get {
                return this.HostNameField;
            }
            set {
                this.HostNameField = value;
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
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NamedFlag {
            get {
                return this.NamedFlagField;
            }
            set {
                this.NamedFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int OperatingSystemNameCode {
            get {
                return this.OperatingSystemNameCodeField;
            }
            set {
                this.OperatingSystemNameCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.OperatingSystemType OperatingSystemType {
            get {
                return this.OperatingSystemTypeField;
            }
            set {
                this.OperatingSystemTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProfileName {
            get {
                return this.ProfileNameField;
            }
            set {
                this.ProfileNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ResourcePoolType ResourcePoolType {
            get {
                return this.ResourcePoolTypeField;
            }
            set {
                this.ResourcePoolTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ProfileSource Source {
            get {
                return this.SourceField;
            }
            set {
                this.SourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceName {
            get {
                return this.SourceNameField;
            }
            set {
                this.SourceNameField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="OsServiceProfile", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class OsServiceProfile : ZenvoNor.Model.ModelBase {
        // The element's id is its Identifier (the row's key, which the reader sets), as in OsCustomSetting.
        [System.Runtime.Serialization.DataMemberAttribute()]
        public override System.Guid ElementId {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }

        
        private System.Guid IdentifierField;
        
        private string NameField;
        
        private System.Guid ParentIdField;
        
        private ZenvoNor.ProfileSource SourceField;
        
        private string SourceNameField;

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
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                this.ParentIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ProfileSource Source {
            get {
                return this.SourceField;
            }
            set {
                this.SourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceName {
            get {
                return this.SourceNameField;
            }
            set {
                this.SourceNameField = value;
            }
        }
    }
    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SmartGroupCondition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class SmartGroupCondition : ZenvoNor.Model.ModelBase {
        
        private ZenvoNor.Model.SmartGroupCondition[] ConditionListField;
        
        private int ConditionOrderField;
        
        private ZenvoNor.Model.ConditionFormulaType FormulaTypeField;
        
        private string FormulaValueField;
        
        private System.Guid IdentifierField;
        
        private ZenvoNor.Model.ConditionJoinType JoinTypeField;
        
        private System.Guid ParentIdField;
        
        private ZenvoNor.Model.ConditionTargetType TargetTypeField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.SmartGroupCondition[] ConditionList {
            get {
                return this.ConditionListField;
            }
            set {
                this.ConditionListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConditionOrder {
            get {
                return this.ConditionOrderField;
            }
            set {
                this.ConditionOrderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.ConditionFormulaType FormulaType {
            get {
                return this.FormulaTypeField;
            }
            set {
                this.FormulaTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FormulaValue {
            get {
                return this.FormulaValueField;
            }
            set {
                this.FormulaValueField = value;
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
        public ZenvoNor.Model.ConditionJoinType JoinType {
            get {
                return this.JoinTypeField;
            }
            set {
                this.JoinTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                this.ParentIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.ConditionTargetType TargetType {
            get {
                return this.TargetTypeField;
            }
            set {
                this.TargetTypeField = value;
            }
        }
    }
#endif
    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PhysicalGroup", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class PhysicalGroup : ZenvoNor.Model.ModelBase {
        
        private int CapacityField;
        
        private string DescriptionField;
        
        private System.Guid IdentifierField;
        
        private ZenvoNor.Model.ManagedStatus ManagedStatusField;
        
        private string NameField;
        
        private ZenvoNor.Model.NodeCapability NodeCapabilityField;
        
        private ZenvoNor.Model.NodeType NodeTypeField;
        
        private string SerialNoField;
        
        private bool SubstanceFlagField;
        
        private ZenvoNor.Model.PhysicalGroupType TypeField;
        
        private System.Guid UuidField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Capacity {
            get {
                return this.CapacityField;
            }
            set {
                this.CapacityField = value;
            }
        }
        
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
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.ManagedStatus ManagedStatus {
            get {
                return this.ManagedStatusField;
            }
            set {
                this.ManagedStatusField = value;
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
        public ZenvoNor.Model.NodeCapability NodeCapability {
            get {
                return this.NodeCapabilityField;
            }
            set {
                this.NodeCapabilityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.NodeType NodeType {
            get {
                return this.NodeTypeField;
            }
            set {
                this.NodeTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SerialNo {
            get {
                return this.SerialNoField;
            }
            set {
                this.SerialNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SubstanceFlag {
            get {
                return this.SubstanceFlagField;
            }
            set {
                this.SubstanceFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.PhysicalGroupType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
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
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScenarioImage", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.SoftwareImageDetail))]
    public class ScenarioImage : ZenvoNor.Model.ModelBase {
        
        private ZenvoNor.Model.BackupImageType BackupImageTypeField;
        
        private System.DateTime CreateTimeField;
        
        private string DescriptionField;
        
        private bool FixedReplicaFlagField;
        
        private ZenvoNor.Model.FormatType FormatTypeField;
        
        private int GenerationNumberField;
        
        private string HostNameField;
        
        private System.Guid IdentifierField;
        
        private string LocationField;
        
        private string MasterMachineNameField;
        
        private string MasterMachinePasswordField;
        
        private string NameField;
        
        private string PathField;
        
        private System.Guid ScenarioIdField;
        
        private int SizeField;
        
        private string SnapshotNameField;
        
        private System.Guid UniversalIdentifierField;
        
        private int UsageField;
        
        private bool VmModeField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.BackupImageType BackupImageType {
            get {
                return this.BackupImageTypeField;
            }
            set {
                this.BackupImageTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CreateTime {
            get {
                return this.CreateTimeField;
            }
            set {
                this.CreateTimeField = value;
            }
        }
        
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
        public bool FixedReplicaFlag {
            get {
                return this.FixedReplicaFlagField;
            }
            set {
                this.FixedReplicaFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.FormatType FormatType {
            get {
                return this.FormatTypeField;
            }
            set {
                this.FormatTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GenerationNumber {
            get {
                return this.GenerationNumberField;
            }
            set {
                this.GenerationNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HostName {
            get {
                return this.HostNameField;
            }
            set {
                this.HostNameField = value;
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
        public string Location {
            get {
                return this.LocationField;
            }
            set {
                this.LocationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MasterMachineName {
            get {
                return this.MasterMachineNameField;
            }
            set {
                this.MasterMachineNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MasterMachinePassword {
            get {
                return this.MasterMachinePasswordField;
            }
            set {
                this.MasterMachinePasswordField = value;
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
        public string Path {
            get {
                return this.PathField;
            }
            set {
                this.PathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ScenarioId {
            get {
                return this.ScenarioIdField;
            }
            set {
                this.ScenarioIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Size {
            get {
                return this.SizeField;
            }
            set {
                this.SizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SnapshotName {
            get {
                return this.SnapshotNameField;
            }
            set {
                this.SnapshotNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid UniversalIdentifier {
            get {
                return this.UniversalIdentifierField;
            }
            set {
                this.UniversalIdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Usage {
            get {
                return this.UsageField;
            }
            set {
                this.UsageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool VmMode {
            get {
                return this.VmModeField;
            }
            set {
                this.VmModeField = value;
            }
        }
    }
#endif
    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BackupRestoreOptionDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class BackupRestoreOptionDetail : ZenvoNor.Model.ModelBase {
        
        private string BackupDescriptionField;
        
        private System.Guid BackupImageIdField;
        
        private System.Guid IdentifierField;
        
        private ZenvoNor.Model.ScenarioPoint ScenarioPointField;
        
        private System.Guid SoftWareIdField;
        
        private System.Guid TargetIdField;
        
        private ZenvoNor.Model.ScenarioImageCollection backupImageField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BackupDescription {
            get {
                return this.BackupDescriptionField;
            }
            set {
                this.BackupDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid BackupImageId {
            get {
                return this.BackupImageIdField;
            }
            set {
                this.BackupImageIdField = value;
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
        public ZenvoNor.Model.ScenarioPoint ScenarioPoint {
            get {
                return this.ScenarioPointField;
            }
            set {
                this.ScenarioPointField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid SoftWareId {
            get {
                return this.SoftWareIdField;
            }
            set {
                this.SoftWareIdField = value;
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
        public ZenvoNor.Model.ScenarioImageCollection backupImage {
            get {
                return this.backupImageField;
            }
            set {
                this.backupImageField = value;
            }
        }
    }
#endif
}
