namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="VlanSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VlanSetting : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private UsedVlanInfo[] UsedVlanInfoField;
        
        private int VlanIdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public UsedVlanInfo[] UsedVlanInfo {
            get {
                return this.UsedVlanInfoField;
            }
            set {
                this.UsedVlanInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VlanId {
            get {
                return this.VlanIdField;
            }
            set {
                this.VlanIdField = value;
            }
        }
    }
}
