namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ManagementServerInformation", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public partial class ManagementServerInformation : ZenvoNor.Model.Manager {
        
        private string ConnectStatusField;
        
        private string DisplayNameField;
        
        private ZenvoNor.Model.GroupMachineSummary GroupSummaryField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConnectStatus {
            get {
                return this.ConnectStatusField;
            }
            set {
                this.ConnectStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayName {
            get {
                return this.DisplayNameField;
            }
            set {
                this.DisplayNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.GroupMachineSummary GroupSummary {
            get {
                return this.GroupSummaryField;
            }
            set {
                this.GroupSummaryField = value;
            }
        }
    }
}
