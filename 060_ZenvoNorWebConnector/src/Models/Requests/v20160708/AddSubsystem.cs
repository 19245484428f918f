namespace ZenvoNor.WebConnector.Models.Requests.v20160708 {
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AddSubsystem", Namespace="ZenvoNor.WebConnector.Models.Requests.v20160708")]
    public class AddSubsystem : ZenvoNor.WebConnector.Models.Common.v20160708.SubsystemBaseWithAuth {
    }
}
