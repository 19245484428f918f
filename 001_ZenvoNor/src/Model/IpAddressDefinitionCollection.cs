using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor.Model
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [CollectionDataContractAttribute(Name = "IpAddressDefinitionCollection", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName = "IpAddressDefinition")]
    public class IpAddressDefinitionCollection : System.Collections.Generic.List<IpAddressDefinition>
    {
    }
}
