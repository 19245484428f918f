using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Common.v20110902;

namespace ZenvoNor.WebConnector.Models.Common.v20131013
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "IPAddressDefinition", Namespace = "ZenvoNor.WebConnector.Models.Common.v20131013")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class IPAddressDefinition: ZenvoNor.WebConnector.Models.Common.v20110902.IPAddressDefinition
    {
        
        private int SubnetPrefixLengthField;
        
        private string IPVersionField;
        
        [DataMemberAttribute()]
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
        
        [DataMemberAttribute(Order=1)]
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
