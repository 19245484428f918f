namespace ZenvoNor.Model {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PartsGroup", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class PartsGroup : ModelBase {
        
        private int cpuCoresField;
        
        private int cpuSocketsField;
        
        private int cpuThreadsField;
        
        private string descriptionField;
        
        private HardwareStatus hardwareStatusField;
        
        private System.Guid identifierField;
        
        private int logicalCpusField;
        
        private ManagedStatus managedStatusField;
        
        private string nameField;
        
        private int numberField;
        
        private PowerStatus powerStatusField;
        
        private string sizeField;
        
        private bool substanceFlagField;
        
        private PartsGroupType typeField;
        
        private System.Guid uuidField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CpuCores {
            get {
                return this.cpuCoresField;
            }
            set {
                this.cpuCoresField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CpuSockets {
            get {
                return this.cpuSocketsField;
            }
            set {
                this.cpuSocketsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CpuThreads {
            get {
                return this.cpuThreadsField;
            }
            set {
                this.cpuThreadsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public HardwareStatus HardwareStatus {
            get {
                return this.hardwareStatusField;
            }
            set {
                this.hardwareStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.identifierField;
            }
            set {
                this.identifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LogicalCpus {
            get {
                return this.logicalCpusField;
            }
            set {
                this.logicalCpusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ManagedStatus ManagedStatus {
            get {
                return this.managedStatusField;
            }
            set {
                this.managedStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PowerStatus PowerStatus {
            get {
                return this.powerStatusField;
            }
            set {
                this.powerStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SubstanceFlag {
            get {
                return this.substanceFlagField;
            }
            set {
                this.substanceFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PartsGroupType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Uuid {
            get {
                return this.uuidField;
            }
            set {
                this.uuidField = value;
            }
        }
    }
}
