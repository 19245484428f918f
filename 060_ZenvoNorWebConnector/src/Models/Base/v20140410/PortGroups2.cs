namespace ZenvoNor.WebConnector.Models.Base.v20140410
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [CollectionDataContractAttribute(Name="PortGroups2", Namespace="ZenvoNor.WebConnector.Models.Base.v20140410", ItemName="PortGroup" +
        "")]
    public class PortGroups2 : System.Collections.Generic.List<ZenvoNor.WebConnector.Models.Base.v20140410.PortGroupDetail2>
    {
    }
}
