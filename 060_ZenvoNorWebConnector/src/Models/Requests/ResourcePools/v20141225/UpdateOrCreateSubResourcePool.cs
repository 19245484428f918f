namespace ZenvoNor.WebConnector.Models.Requests.ResourcePools.v20141225 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateSubResourcePool", Namespace="ZenvoNor.WebConnector.Models.Requests.ResourcePools.v20141225")]
    public partial class UpdateOrCreateSubResourcePool : ZenvoNor.WebConnector.Models.Requests.ResourcePools.v20141225.UpdateOrCreateResourcePoolBase {
        
        private bool OverCommitField;
        
        private ZenvoNor.WebConnector.Models.Requests.ResourcePools.v20141225.Resources ResourcesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OverCommit {
            get {
                return this.OverCommitField;
            }
            set {
                this.OverCommitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Requests.ResourcePools.v20141225.Resources Resources {
            get {
                return this.ResourcesField;
            }
            set {
                this.ResourcesField = value;
            }
        }
    }
}
