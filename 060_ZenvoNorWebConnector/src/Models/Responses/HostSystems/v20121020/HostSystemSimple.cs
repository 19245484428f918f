namespace ZenvoNor.WebConnector.Models.Responses.HostSystems.v20121020 {
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="HostSystemSimple", Namespace="ZenvoNor.WebConnector.Models.Responses.HostSystems.v20121020")]
    public class HostSystemSimple : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private ExtensionDataObject extensionDataField;
        
        private string UUIDField;
        
        private string PathField;
        
        private string StatusField;
        
        private string ExecuteStatusField;
        
        [DataMember()]
        public string UUID {
            get {
                return this.UUIDField;
            }
            set {
                this.UUIDField = value;
            }
        }
        
        [DataMember(Order=1)]
        public string Path {
            get {
                return this.PathField;
            }
            set {
                this.PathField = value;
            }
        }
        
        [DataMember(Order=2)]
        public string Status {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }
        
        [DataMember(Order=3)]
        public string ExecuteStatus {
            get {
                return this.ExecuteStatusField;
            }
            set {
                this.ExecuteStatusField = value;
            }
        }

        public ExtensionDataObject ExtensionData { 
            get { 
                return this.extensionDataField;
            }
            set { 
                this.extensionDataField = value;
            }
        }
    }
}
