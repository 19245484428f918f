namespace ZenvoNor.Model {
    /// ----------------------------------------------------------------------<summary>
    /// MonitoringThreshold
    /// </summary>
    /// ----------------------------------------------------------------------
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

        /// ----------------------------------------------------------------------<summary>
        /// ConsecutivePeriod properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ConsecutivePeriod {
            get {
                return this.ConsecutivePeriodField;
            }
            set {
                this.ConsecutivePeriodField = value;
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
        /// ExceededEventId properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExceededEventId {
            get {
                return this.ExceededEventIdField;
            }
            set {
                this.ExceededEventIdField = value;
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
        /// MonitoringSettingId properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MonitoringSettingId {
            get {
                return this.MonitoringSettingIdField;
            }
            set {
                this.MonitoringSettingIdField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// RecoveryEventId properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecoveryEventId {
            get {
                return this.RecoveryEventIdField;
            }
            set {
                this.RecoveryEventIdField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Renotify properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Renotify {
            get {
                return this.RenotifyField;
            }
            set {
                this.RenotifyField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// StatisticalMethod properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public StatisticalMethod StatisticalMethod {
            get {
                return this.StatisticalMethodField;
            }
            set {
                this.StatisticalMethodField = value;
            }
        }


        /// ----------------------------------------------------------------------<summary>
        /// TargetNodeType properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TargetNodeType TargetNodeType {
            get {
                return this.TargetNodeTypeField;
            }
            set {
                this.TargetNodeTypeField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// ThresholdValue properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float ThresholdValue {
            get {
                return this.ThresholdValueField;
            }
            set {
                this.ThresholdValueField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Type properties
        /// </summary>
        /// ----------------------------------------------------------------------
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
}
