namespace ZenvoNor.WebConnector.Models.Requests.ResourcePools.v20141225 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateResourcePool", Namespace="ZenvoNor.WebConnector.Models.Requests.ResourcePools.v20141225")]
    public partial class UpdateOrCreateResourcePool : ZenvoNor.WebConnector.Models.Requests.ResourcePools.v20141225.UpdateOrCreateResourcePoolBase {
        
        private string ParentGroupField;
        
        private ZenvoNor.WebConnector.Models.Base.v20141225.vCPU vCPUField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ParentGroup {
            get {
                return this.ParentGroupField;
            }
            set {
                this.ParentGroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.v20141225.vCPU vCPU {
            get {
                return this.vCPUField;
            }
            set {
                this.vCPUField = value;
            }
        }
    }
}
