namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DatastoreSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class DatastoreSetting : ModelBase {
        private bool CandidateFlagField;
        
        private string DescriptionField;
        
        private DiskPartition DiskPartitionField;
        
        private System.Guid IdentifierField;
        
        private string NameField;
        
        private int PriorityField;
        
        private ZenvoNor.ProfileSource SourceField;
        
        private System.Guid TargetIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CandidateFlag {
            get {
                return this.CandidateFlagField;
            }
            set {
                this.CandidateFlagField = value;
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
        public DiskPartition DiskPartition {
            get {
                return this.DiskPartitionField;
            }
            set {
                this.DiskPartitionField = value;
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
        public int Priority {
            get {
                return this.PriorityField;
            }
            set {
                this.PriorityField = value;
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
        public System.Guid TargetId {
            get {
                return this.TargetIdField;
            }
            set {
                this.TargetIdField = value;
            }
        }
    }
}
