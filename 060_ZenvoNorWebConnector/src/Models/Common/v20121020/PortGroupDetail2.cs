namespace ZenvoNor.WebConnector.Models.Common.v20121020 
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PortGroupDetail2", Namespace="ZenvoNor.WebConnector.Models.Common.v20121020")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetail2))]
    	public class PortGroupDetail2 : PortGroupDetail {
        
        private string LogicalNetworkField;
        
        private string GroupField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LogicalNetwork {
            get {
                return this.LogicalNetworkField;
            }
            set {
                this.LogicalNetworkField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string Group {
            get {
                return this.GroupField;
            }
            set {
                this.GroupField = value;
            }
        }
    }
}
