namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CreateDatastoreSpec", Namespace="http://schemas.datacontract.org/2004/07/Caltetix.SystemProvisionin" +
        "g.UniversalConnector")]
    public partial class CreateDatastoreSpec : ZenvoNor.UniversalConnector.DatastoreSpec {
        
        private ZenvoNor.Model.CustomProperty[] PropertiesField;
        
        private ZenvoNor.Model.StorageProfile StorageProfileField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.CustomProperty[] Properties {
            get {
                return this.PropertiesField;
            }
            set {
                this.PropertiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.StorageProfile StorageProfile {
            get {
                return this.StorageProfileField;
            }
            set {
                this.StorageProfileField = value;
            }
        }
    }
}
