using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Common.v20110902;

namespace ZenvoNor.WebConnector.Models.Common.v20131013
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "HostDesignator", Namespace = "ZenvoNor.WebConnector.Models.Common.v20131013")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class HostDesignator: ZenvoNor.WebConnector.Models.Common.v20110902.HostDesignator
    {
        
        private string VirtualViewPathField;
        
        private string ResourceViewPathField;
        
        [DataMemberAttribute()]
        public string VirtualViewPath
        {
            get
            {
                return this.VirtualViewPathField;
            }
            set
            {
                this.VirtualViewPathField = value;
            }
        }
        
        [DataMemberAttribute(Order=1)]
        public string ResourceViewPath
        {
            get
            {
                return this.ResourceViewPathField;
            }
            set
            {
                this.ResourceViewPathField = value;
            }
        }
    }
}
