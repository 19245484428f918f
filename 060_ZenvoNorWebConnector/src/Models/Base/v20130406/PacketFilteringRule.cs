#pragma warning disable 1591

namespace ZenvoNor.WebConnector.Models.Base.v20130406 {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PacketFilteringRule", Namespace="ZenvoNor.WebConnector.Models.Base.v20130406" +
        "")]
    public class PacketFilteringRule : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string ProtocolField;
        
        private string SourceIPAddressField;
        
        private int SourcePortField;
        
        private string DestinationIPAddressField;
        
        private int DestinationPortField;
        
        private string ActionField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Protocol {
            get {
                return this.ProtocolField;
            }
            set {
                this.ProtocolField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceIPAddress {
            get {
                return this.SourceIPAddressField;
            }
            set {
                this.SourceIPAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SourcePort {
            get {
                return this.SourcePortField;
            }
            set {
                this.SourcePortField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string DestinationIPAddress {
            get {
                return this.DestinationIPAddressField;
            }
            set {
                this.DestinationIPAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public int DestinationPort {
            get {
                return this.DestinationPortField;
            }
            set {
                this.DestinationPortField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string Action {
            get {
                return this.ActionField;
            }
            set {
                this.ActionField = value;
            }
        }
    }
}

#pragma warning restore 1591
