using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Common.v20110902;

namespace ZenvoNor.WebConnector.Models.Common.v20131013
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "NetworkProfile", Namespace = "ZenvoNor.WebConnector.Models.Common.v20131013")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class NetworkProfile: ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfileBase
    {
        
        private string MACAddressField;
        
        private IPAddressDefinitions IPAddressesField;
        
        [DataMemberAttribute()]
        public string MACAddress
        {
            get
            {
                return this.MACAddressField;
            }
            set
            {
                this.MACAddressField = value;
            }
        }
        
        [DataMemberAttribute(Order=1)]
        public IPAddressDefinitions IPAddresses
        {
            get
            {
                return this.IPAddressesField;
            }
            set
            {
                this.IPAddressesField = value;
            }
        }
    }
}
