using System.CodeDom.Compiler;
using System.Transactions;
using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Common.v20121020;

namespace ZenvoNor.WebConnector.Models.Common.v20131013
{
    [DataContractAttribute(Name = "PortGroupDetail", Namespace = "ZenvoNor.WebConnector.Models.Common.v20131013")]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PortGroupDetail: ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetail
    {
        
        private string SwitchTypeField;
        
        [DataMemberAttribute()]
        public string SwitchType
        {
            get
            {
                return this.SwitchTypeField;
            }
            set
            {
                this.SwitchTypeField = value;
            }
        }
    }
}
