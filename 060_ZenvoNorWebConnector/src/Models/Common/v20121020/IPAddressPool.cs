namespace ZenvoNor.WebConnector.Models.Common.v20121020 
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="IPAddressPool", Namespace="ZenvoNor.WebConnector.Models.Common.v20121020")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Common.v20131013.IPAddressPool))]
    	public class IPAddressPool : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string SubnetMaskField;
        
        private string DefaultGatewayField;
        
        private IPAddressRanges RangesField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SubnetMask {
            get {
                return this.SubnetMaskField;
            }
            set {
                this.SubnetMaskField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string DefaultGateway {
            get {
                return this.DefaultGatewayField;
            }
            set {
                this.DefaultGatewayField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public IPAddressRanges Ranges {
            get {
                return this.RangesField;
            }
            set {
                this.RangesField = value;
            }
        }
    }
}
