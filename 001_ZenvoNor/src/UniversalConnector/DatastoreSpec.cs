namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DatastoreSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCo" +
        "nnector")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.CreateDatastoreSpec))]
    public partial class DatastoreSpec : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private System.Guid MachineIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MachineId {
            get {
                return this.MachineIdField;
            }
            set {
                this.MachineIdField = value;
            }
        }
    }
}
