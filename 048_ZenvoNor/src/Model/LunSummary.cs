namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LunSummary", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class LunSummary : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int CapacityField;
        
        private int CurrentlyConsumedField;
        
        private int LunCountField;
        
        private long LunSizeField;
        
        private string LunTagField;
        
        private int ReservedField;
        
        private int UsedField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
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
        public int CurrentlyConsumed {
            get {
                return this.CurrentlyConsumedField;
            }
            set {
                this.CurrentlyConsumedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LunCount {
            get {
                return this.LunCountField;
            }
            set {
                this.LunCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long LunSize {
            get {
                return this.LunSizeField;
            }
            set {
                this.LunSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LunTag {
            get {
                return this.LunTagField;
            }
            set {
                this.LunTagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Reserved {
            get {
                return this.ReservedField;
            }
            set {
                this.ReservedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Used {
            get {
                return this.UsedField;
            }
            set {
                this.UsedField = value;
            }
        }
    }
}
