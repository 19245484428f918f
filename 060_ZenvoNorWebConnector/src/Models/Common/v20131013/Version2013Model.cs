namespace ZenvoNor.WebConnector.Models.Common.v20131013 
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="IPAddressPool", Namespace="ZenvoNor.WebConnector.Models.Common.v20131013")]
    	public class IPAddressPool : ZenvoNor.WebConnector.Models.Common.v20121020.IPAddressPool {
        
        private string NameField;
        
        private int SubnetPrefixLengthField;
        
        private string IPVersionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SubnetPrefixLength {
            get {
                return this.SubnetPrefixLengthField;
            }
            set {
                this.SubnetPrefixLengthField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string IPVersion {
            get {
                return this.IPVersionField;
            }
            set {
                this.IPVersionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="IPAddressPools", Namespace="ZenvoNor.WebConnector.Models.Common.v20131013", ItemName="IPAddressPool")]
    public class IPAddressPools : System.Collections.Generic.List<IPAddressPool> {
    }
}
