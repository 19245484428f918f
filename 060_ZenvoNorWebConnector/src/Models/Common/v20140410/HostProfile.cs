namespace ZenvoNor.WebConnector.Models.Common.v20140410 
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HostProfile", Namespace="ZenvoNor.WebConnector.Models.Common.v20140410")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Common.v20141225.HostProfile))]
    public class HostProfile : ZenvoNor.WebConnector.Models.Common.v20110902.HostProfile {
        
        private ZenvoNor.WebConnector.Models.Base.StringCollection FirstLogonCommandsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.StringCollection FirstLogonCommands {
            get {
                return this.FirstLogonCommandsField;
            }
            set {
                this.FirstLogonCommandsField = value;
            }
        }
    }
}
