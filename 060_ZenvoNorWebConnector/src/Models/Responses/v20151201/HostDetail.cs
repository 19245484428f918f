using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.v20151201 {
    #pragma warning disable 1591

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HostDetail", Namespace="ZenvoNor.WebConnector.Models.Responses.v20151201")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class HostDetail : ZenvoNor.WebConnector.Models.Responses.v20140410.HostDetail {
        
        private ZenvoNor.WebConnector.Models.Common.v20151201.DeploySoftwareSettings softwaresField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20151201.DeploySoftwareSettings Softwares {
            get {
                return this.softwaresField;
            }
            set {
                this.softwaresField = value;
            }
        }
    }

    #pragma warning restore 1591
}
