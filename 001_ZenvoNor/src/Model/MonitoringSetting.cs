namespace ZenvoNor.Model {
    /// ----------------------------------------------------------------------<summary>
    /// MonitoringSetting
    /// </summary>
    /// ----------------------------------------------------------------------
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
        /// Interval properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Interval {
            get {
                return this.IntervalField;
            }
            set {
                this.IntervalField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// MetricId properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MetricId {
            get {
                return this.MetricIdField;
            }
            set {
                this.MetricIdField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// MonitoringProfileId properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MonitoringProfileId {
            get {
                return this.MonitoringProfileIdField;
            }
            set {
                this.MonitoringProfileIdField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// MonitoringThresholds properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MonitoringThreshold[] MonitoringThresholds {
            get {
                return this.MonitoringThresholdsField;
            }
            set {
                this.MonitoringThresholdsField = value;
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
    }
}
