namespace ZenvoNor.WebConnector.Models.Requests.v20160708 {
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateSubsystem", Namespace="ZenvoNor.WebConnector.Models.Requests.v20160708")]
    public class UpdateSubsystem : ZenvoNor.WebConnector.Models.Common.v20160708.SubsystemBaseWithAuth {
        
        private string IdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeleteSubsystem", Namespace="ZenvoNor.WebConnector.Models.Requests.v20160708")]
    public class DeleteSubsystem : ZenvoNor.WebConnector.Models.Common.v20160708.SubsystemBase {
        
        private string IdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
    }
}
