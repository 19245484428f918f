namespace ZenvoNor.WebConnector.Models.Common.v20140410 
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PortGroupDetail", Namespace="ZenvoNor.WebConnector.Models.Common.v20140410")]
    	public class PortGroupDetail : ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetail {
        
        private string SwitchTypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SwitchType {
            get {
                return this.SwitchTypeField;
            }
            set {
                this.SwitchTypeField = value;
            }
        }
    }
}
