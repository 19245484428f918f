namespace ZenvoNor.WebConnector.Models.Requests.v20160708 {
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateGroup", Namespace="ZenvoNor.WebConnector.Models.Requests.v20160708")]
    public class UpdateOrCreateGroup : ZenvoNor.WebConnector.Models.Requests.v20130406.UpdateOrCreateGroup {
        
        private ZenvoNor.WebConnector.Models.Common.v20160708.AliveMonitor AliveMonitorField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20160708.AliveMonitor AliveMonitor {
            get {
                return this.AliveMonitorField;
            }
            set {
                this.AliveMonitorField = value;
            }
        }
    }
}
