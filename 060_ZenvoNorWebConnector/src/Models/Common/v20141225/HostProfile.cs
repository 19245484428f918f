namespace ZenvoNor.WebConnector.Models.Common.v20141225 
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HostProfile", Namespace="ZenvoNor.WebConnector.Models.Common.v20141225")]
    	public class HostProfile : ZenvoNor.WebConnector.Models.Common.v20140410.HostProfile {
        
        private string OSTypeField;
        
        private string OSNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OSType {
            get {
                return this.OSTypeField;
            }
            set {
                this.OSTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string OSName {
            get {
                return this.OSNameField;
            }
            set {
                this.OSNameField = value;
            }
        }
    }
}
