namespace ZenvoNor.WebConnector.Models.Responses.v20160708 {
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Subsystem", Namespace="ZenvoNor.WebConnector.Models.Responses.v20160708")]
    public class Subsystem : ZenvoNor.WebConnector.Models.Common.v20160708.SubsystemBaseWithAuth {
        
        private string ProductNameField;
        
        private string ProductVersionField;

        private string ConnectionStatusField;
        
        private System.Nullable<bool> SlaveField;

        private string IdField;
        
        private string ParentIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductName {
            get {
                return this.ProductNameField;
            }
            set {
                this.ProductNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductVersion {
            get {
                return this.ProductVersionField;
            }
            set {
                this.ProductVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string ConnectionStatus {
            get {
                return this.ConnectionStatusField;
            }
            set {
                this.ConnectionStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Nullable<bool> Slave {
            get {
                return this.SlaveField;
            }
            set {
                this.SlaveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                this.ParentIdField = value;
            }
        }
    }
}
