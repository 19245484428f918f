namespace ZenvoNor.WebConnector.Models.Base.v20131013
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="IPAddressPool", Namespace="ZenvoNor.WebConnector.Models.Base.v20131013")]
    public class IPAddressPool : ZenvoNor.WebConnector.Models.Base.v20121020.IPAddressPool
    {
        
        private string NameField;
        
        private int SubnetPrefixLengthField;
        
        private string IPVersionField;
        
        [DataMember()]
        public string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }
        
        [DataMember()]
        public int SubnetPrefixLength
        {
            get
            {
                return this.SubnetPrefixLengthField;
            }
            set
            {
                this.SubnetPrefixLengthField = value;
            }
        }
        
        [DataMember(Order=2)]
        public string IPVersion
        {
            get
            {
                return this.IPVersionField;
            }
            set
            {
                this.IPVersionField = value;
            }
        }
    }
}
