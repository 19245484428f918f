namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineAccessHistory", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class MachineAccessHistory : ModelBase {
        private System.Nullable<System.DateTime> ChargedField;
        
        private System.Nullable<System.DateTime> CollectSoftwareField;
        
        private System.Nullable<System.DateTime> DeleteMachineField;
        
        private System.Nullable<System.DateTime> EntryField;
        
        private System.Nullable<System.DateTime> GatheredField;
        
        private string GroupPathField;
        
        private System.Guid IdentifierField;
        
        private System.Guid MachineIdField;
        
        private string MachineNameField;
        
        private System.Guid MachineProfileIdField;
        
        private System.Guid MachineUuidField;
        
        private System.Nullable<System.DateTime> PoolField;
        
        private System.Nullable<System.DateTime> PowerOffField;
        
        private System.Nullable<System.DateTime> PowerOnField;
        
        private string ProfileNameField;
        
        private System.Nullable<System.DateTime> ReconstructField;
        
        private System.Guid ResourcePoolCompoundIdField;
        
        private string ResourcePoolNameField;
        
        private int RevisionField;
        
        private System.Nullable<System.DateTime> RevisionEndField;
        
        private int RevisionPowerOnMinutesField;
        
        private int RevisionRunningMinutesField;
        
        private System.Nullable<System.DateTime> RevisionStartField;
        
        private System.Nullable<System.DateTime> RunningField;
        
        private System.Nullable<System.DateTime> ServiceEndField;
        
        private System.Nullable<System.DateTime> ServiceStartField;
        
        private System.Nullable<System.DateTime> SuspendField;
        
        private int TotalPowerOnMinutesField;
        
        private int TotalRunningMinutesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Charged {
            get {
                return this.ChargedField;
            }
            set {
                this.ChargedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CollectSoftware {
            get {
                return this.CollectSoftwareField;
            }
            set {
                this.CollectSoftwareField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DeleteMachine {
            get {
                return this.DeleteMachineField;
            }
            set {
                this.DeleteMachineField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Entry {
            get {
                return this.EntryField;
            }
            set {
                this.EntryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Gathered {
            get {
                return this.GatheredField;
            }
            set {
                this.GatheredField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GroupPath {
            get {
                return this.GroupPathField;
            }
            set {
                this.GroupPathField = value;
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
        public System.Guid MachineId {
            get {
                return this.MachineIdField;
            }
            set {
                this.MachineIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MachineName {
            get {
                return this.MachineNameField;
            }
            set {
                this.MachineNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MachineProfileId {
            get {
                return this.MachineProfileIdField;
            }
            set {
                this.MachineProfileIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MachineUuid {
            get {
                return this.MachineUuidField;
            }
            set {
                this.MachineUuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Pool {
            get {
                return this.PoolField;
            }
            set {
                this.PoolField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> PowerOff {
            get {
                return this.PowerOffField;
            }
            set {
                this.PowerOffField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> PowerOn {
            get {
                return this.PowerOnField;
            }
            set {
                this.PowerOnField = value;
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
        public System.Nullable<System.DateTime> Reconstruct {
            get {
                return this.ReconstructField;
            }
            set {
                this.ReconstructField = value;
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
        public string ResourcePoolName {
            get {
                return this.ResourcePoolNameField;
            }
            set {
                this.ResourcePoolNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Revision {
            get {
                return this.RevisionField;
            }
            set {
                this.RevisionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> RevisionEnd {
            get {
                return this.RevisionEndField;
            }
            set {
                this.RevisionEndField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RevisionPowerOnMinutes {
            get {
                return this.RevisionPowerOnMinutesField;
            }
            set {
                this.RevisionPowerOnMinutesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RevisionRunningMinutes {
            get {
                return this.RevisionRunningMinutesField;
            }
            set {
                this.RevisionRunningMinutesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> RevisionStart {
            get {
                return this.RevisionStartField;
            }
            set {
                this.RevisionStartField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Running {
            get {
                return this.RunningField;
            }
            set {
                this.RunningField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ServiceEnd {
            get {
                return this.ServiceEndField;
            }
            set {
                this.ServiceEndField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ServiceStart {
            get {
                return this.ServiceStartField;
            }
            set {
                this.ServiceStartField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Suspend {
            get {
                return this.SuspendField;
            }
            set {
                this.SuspendField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TotalPowerOnMinutes {
            get {
                return this.TotalPowerOnMinutesField;
            }
            set {
                this.TotalPowerOnMinutesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TotalRunningMinutes {
            get {
                return this.TotalRunningMinutesField;
            }
            set {
                this.TotalRunningMinutesField = value;
            }
        }
    }
}
