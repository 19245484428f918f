using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Common.v20151201 {
    #pragma warning disable 1591

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="DeploySoftwareSettings", Namespace="ZenvoNor.WebConnector.Models.Common.v20151201", ItemName="DeploySoftwareSetting")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class DeploySoftwareSettings : System.Collections.Generic.List<DeploySoftwareSetting> {
    }

    #pragma warning restore 1591
}
