namespace ZenvoNor.WebConnector.Models.Common.v20140410 
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PortGroupDetail2", Namespace="ZenvoNor.WebConnector.Models.Common.v20140410")]
    	public class PortGroupDetail2 : ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetail2 {
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="PortGroupDetails", Namespace="ZenvoNor.WebConnector.Models.Common.v20140410", ItemName="PortGroupDetail")]
    public class PortGroupDetails : System.Collections.Generic.List<PortGroupDetail> {
    }
}
