namespace ZenvoNor.WebConnector.Models.Base.v20121020
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [CollectionDataContractAttribute(Name="PortGroups", Namespace="ZenvoNor.WebConnector.Models.Base.v20121020", ItemName="PortGroup")]

    public class PortGroups : System.Collections.Generic.List<PortGroupDetail>
    {
    }
}
