namespace ZenvoNor.Model {
    /// ----------------------------------------------------------------------<summary>
    /// MonitoringProfile
    /// </summary>
    /// ----------------------------------------------------------------------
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

        private System.String TenantIdField;

        /// ----------------------------------------------------------------------<summary>
        /// Description properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Enabled properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                this.EnabledField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Identifier properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// MonitoringSettings properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MonitoringSetting[] MonitoringSettings {
            get {
                return this.MonitoringSettingsField;
            }
            set {
                this.MonitoringSettingsField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Name properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// ResourcePoolType properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResourcePoolType ResourcePoolType {
            get {
                return this.ResourcePoolTypeField;
            }
            set {
                this.ResourcePoolTypeField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// TakeOverFlag properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TakeOverFlag {
            get {
                return this.TakeOverFlagField;
            }
            set {
                this.TakeOverFlagField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// TargetId properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid TargetId {
            get {
                return this.TargetIdField;
            }
            set {
                this.TargetIdField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// TenantId properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.String TenantId
        {
            get
            {
                return this.TenantIdField;
            }
            set
            {
                this.TenantIdField = value;
            }
        }
    }
}
